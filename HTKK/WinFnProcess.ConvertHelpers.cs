/*
 * Migrates saved tax-return data files in the taxpayer's folder under HTKKConfig.DATAFILES to
 * newer template layouts. The conversion methods find each data file by a name pattern and load it
 * as XML. They add missing nodes copied from the new template and move row numbers in cell
 * addresses. They then save the result under a new file name and move the old file into a BK
 * subfolder. Cell addresses are strings of the form prefix_row, and several helpers split them on
 * '_' to read or shift the row. Most methods catch every exception, log it through HTKKFile.Log
 * and return a fallback value or nothing.
 */
using System;
using System.Xml;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Business;
using System.Reflection;
using System.IO;
namespace HTKK
{
    public partial class WinFnProcess
    {
        /// <summary>
        /// Shifts template cell addresses for fixed sections that follow a dynamic section holding
        /// more rows than it displays. For each Dynamic="1" section except the last, the offset is
        /// the RowData count minus the RowDisplay of its first RowData (1 when absent). Each item
        /// with a Path in any later Dynamic="0" section is then matched to the template cell whose
        /// CellID equals that Path. That cell's row moves by the offset, and the new address is
        /// written to both the template cell and the data item. Both documents change in place, and
        /// errors are not caught here.
        /// </summary>
        public static void FixRowStatic(XmlDocument xmlTemplate, ref XmlDocument xmlDataFile)
        {
            // Null documents leave everything unchanged.
            if (xmlTemplate == null || xmlDataFile == null)
                return;
            XmlNodeList listSections = xmlDataFile.SelectNodes("/Sections/Section");
            // The last section is never handled as dynamic, since no section follows it to be
            // shifted.
            for (int i = 0; i < listSections.Count - 1; i++)
            {
                XmlNode objSection = listSections[i];
                if (objSection.Attributes["Dynamic"] != null && objSection.Attributes["Dynamic"].Value == "1")
                {
                    XmlNodeList listRowData = objSection.SelectNodes("RowData");

                    XmlNodeList listLocationTemplateRowStart = objSection.SelectNodes("Location/DataLocationTemplateRowStart");
                    // Only the first DataLocationTemplateRowStart is read; a dynamic section
                    // without one, or with non-numeric text, throws.
                    int iLocationTemplateRowStart = Convert.ToInt32(listLocationTemplateRowStart[0].InnerText);

                    XmlNodeList listLocationReportRowStart = objSection.SelectNodes("Location/DataLocationReportRowStart");
                    int iLocationReportRowStart = Convert.ToInt32(listLocationReportRowStart[0].InnerText);

                    int numberSkip = 1;
                    if (listRowData.Count > 0)
                        numberSkip = listRowData[0].Attributes["RowDisplay"] != null ? Convert.ToInt32(listRowData[0].Attributes["RowDisplay"].Value) : 1;

                    // Example: 5 RowData nodes with RowDisplay="1" give an offset of 4; a single
                    // RowData gives 0 and the section is skipped.
                    int iOffSet = listRowData.Count - numberSkip;

                    if (iOffSet <= 0)
                        continue;

                    // Offsets from several dynamic sections add up, because every later fixed
                    // section is visited again for each dynamic section before it.
                    for (int j = i + 1; j < listSections.Count; j++)
                    {
                        XmlNode objSectionFixed = listSections[j];
                        if (objSectionFixed.Attributes["Dynamic"] != null && objSectionFixed.Attributes["Dynamic"].Value == "0")
                        {
                            foreach (XmlNode dnode in objSectionFixed.ChildNodes)
                            {
                                foreach (XmlNode item in dnode.ChildNodes)
                                {
                                    string sPath = item.Attributes["Path"] != null ? item.Attributes["Path"].Value : "";
                                    if (string.IsNullOrEmpty(sPath))
                                        continue;

                                    // The full template cell list is queried again for every item.
                                    XmlNodeList listCells = xmlTemplate.SelectNodes("/Sections/Section/Cells/Cell");
                                    if (listCells == null || listCells.Count == 0)
                                        continue;

                                    // The template CellID is compared with the data item's Path,
                                    // so an item moves only when its Path equals the cell's
                                    // current address.
                                    XmlNode node = listCells.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["CellID"] != null && x.Attributes["CellID"].Value == sPath);
                                    if (node != null)
                                    {
                                        string cellId = node.Attributes["CellID"].Value;
                                        string[] arrAddress = cellId.Split('_');
                                        // Addresses without '_' keep their CellID. Example with
                                        // template row start 20 and offset 4: C_30 becomes C_34,
                                        // while C_10 stays C_10 because it lies above the dynamic
                                        // rows.
                                        if (arrAddress.Count() > 1)//path=Cells
                                        {
                                            int row = Convert.ToInt32(arrAddress[1]);
                                            int newRow = row + iOffSet;
                                            if (row < iLocationTemplateRowStart)
                                            {
                                                newRow = row;
                                            }

                                            string sNewPath = arrAddress[0] + "_" + newRow;
                                            // Because the template CellID is rewritten, a later
                                            // lookup by the old address no longer finds this cell.
                                            node.Attributes["CellID"].Value = sNewPath;
                                            // The data item must carry a CellID attribute; a
                                            // missing one throws.
                                            item.Attributes["CellID"].Value = sNewPath;
                                        }


                                        // CellID2 is shifted the same way but measured against the
                                        // report row start instead of the template row start; the
                                        // matched template cell must have a CellID2 attribute.
                                        string cellIdOld = node.Attributes["CellID2"].Value;
                                        string[] arrAddressOld = cellIdOld.Split('_');
                                        if (arrAddressOld.Count() > 1)//path=Cells
                                        {
                                            int row = Convert.ToInt32(arrAddressOld[1]);
                                            int newRow = row + iOffSet;
                                            if (row < iLocationReportRowStart)
                                            {
                                                newRow = row;
                                            }

                                            string sNewPath = arrAddressOld[0] + "_" + newRow;
                                            node.Attributes["CellID2"].Value = sNewPath;
                                            item.Attributes["CellID2"].Value = sNewPath;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns how many rows the old cell sits below the new one: the row part after '_' in the
        /// old CellID minus that of the new CellID. Example: new A_12 and old A_15 give 3. A null
        /// node or a missing or empty CellID gives 0. An address without '_' or with a non-numeric
        /// row is logged and also gives 0.
        /// </summary>
        public static int TinhOffset(XmlNode itemNew, XmlNode itemOld)
        {
            try
            {
                int offSetFixRows = 0;
                if (itemOld != null && itemNew != null)
                {
                    string cellIdNew = itemNew.Attributes["CellID"] == null ? "" : itemNew.Attributes["CellID"].Value;
                    string cellIdOld = itemOld.Attributes["CellID"] == null ? "" : itemOld.Attributes["CellID"].Value;
                    if (!string.IsNullOrEmpty(cellIdNew) && !string.IsNullOrEmpty(cellIdOld))
                    {
                        string[] arcellIdNew = cellIdNew.Split('_');
                        string[] arcellIdOld = cellIdOld.Split('_');
                        offSetFixRows = Convert.ToInt32(arcellIdOld[1]) - Convert.ToInt32(arcellIdNew[1]);
                    }
                }
                return offSetFixRows;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return 0;
            }
        }

        /// <summary>
        /// Adds offset to the row part of a prefix_row address when attrName contains CellID, which
        /// also covers CellID2; other attributes come back unchanged. Example: B_10 with offset 3
        /// gives B_13. A value with no '_' or a non-numeric row, or a null attrName, is logged and
        /// returned as given.
        /// </summary>
        public static string SetOffsetForCellIdOld(string attrValue, string attrName, int offset)
        {
            try
            {
                if (attrName.IndexOf("CellID") >= 0)
                {
                    string[] address = attrValue.Split('_');
                    int row = Convert.ToInt32(address[1]);
                    row += offset;
                    return address[0] + "_" + row;
                }
                return attrValue;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return attrValue;
            }
        }

        /// <summary>
        /// Renames the taxpayer's 05_TNDN_TT80 data files that lack a CN1 or CN2 marker, taking the
        /// marker from the cell whose Path is path_AA_22. The content is saved unchanged under the
        /// new name, and the old file goes to BK. When the name contains bs, the KHBS files sharing
        /// its first three characters get the same marker from this file, without reading their own
        /// cells. Any error ends the whole pass and is logged.
        /// </summary>
        public static void RenameDatafileIfError()
        {
            try
            {
                // WinSettings.HTKKHeaderInfo.mst names the taxpayer folder; BK is created first so
                // the moves below have a target.
                string sBK = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\BK";
                if (!Directory.Exists(sBK))
                    Directory.CreateDirectory(sBK);

                DirectoryInfo info = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                foreach (FileInfo file in info.GetFiles("*05_TNDN_TT80*.xml"))
                {
                    if (file.Name.IndexOf("CN1") < 0 && file.Name.IndexOf("CN2") < 0)
                    {
                        XmlDocument xmlDataFile = new XmlDocument();
                        xmlDataFile.Load(file.FullName);
                        XmlNodeList lstCells = xmlDataFile.SelectNodes("/Sections/Section/Cells/Cell");
                        // Files with no cells are skipped.
                        if (lstCells != null && lstCells.Count == 0)
                            continue;

                        XmlNode node = lstCells.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["Path"] != null && x.Attributes["Path"].Value == "path_AA_22");
                        if (node != null)
                        {
                            // The marker is CN followed by the cell Value; names already holding
                            // CN1 or CN2 were filtered out above, so a converted file is not
                            // renamed again.
                            string newPath = "CN" + node.Attributes["Value"].Value;
                            string[] tachChuoi = file.Name.Split('_');
                            string stenNew = "";
                            // The marker becomes a new segment before the second-to-last '_'
                            // segment. Example with Value 1: X_05_TNDN_TT80_Y.xml splits into five
                            // parts and becomes X_05_TNDN_CN1_TT80_Y.xml.
                            for (int j = 0; j < tachChuoi.Length; j++)
                            {
                                if (j == tachChuoi.Length - 2)
                                {
                                    stenNew = stenNew + newPath + "_";
                                }
                                stenNew = stenNew + tachChuoi[j] + "_";
                            }


                            // Drops the '_' appended after the last segment.
                            stenNew = stenNew.Substring(0, stenNew.Length - 1);
                            using (XmlTextWriter writer = new XmlTextWriter(file.DirectoryName + "\\" + stenNew, System.Text.Encoding.UTF8))
                            {
                                writer.Formatting = Formatting.Indented;
                                xmlDataFile.Save(writer);
                                try
                                {
                                    string addressMove = file.DirectoryName + "\\BK\\" + file.Name;
                                    // Directory.Move also moves a single file; a failure here is
                                    // ignored, so the old file can stay beside the new one.
                                    Directory.Move(file.FullName, addressMove);
                                }
                                catch { }
                            }

                            if (file.Name.IndexOf("bs") >= 0)
                            {
                                string sPre = file.Name.Substring(0, 3);

                                // Only KHBS files starting with the same three characters as this
                                // file are taken.
                                foreach (FileInfo file2 in info.GetFiles(file.Name.Substring(0, 3) + "*KHBS*05_TNDN_TT80*.xml"))
                                {
                                    if (file2.Name.IndexOf("CN1") < 0 && file2.Name.IndexOf("CN2") < 0)
                                    {
                                        XmlDocument xmlDataFile2 = new XmlDocument();
                                        xmlDataFile2.Load(file2.FullName);

                                        string[] tachChuoi2 = file2.Name.Split('_');
                                        string stenNew2 = "";
                                        for (int j = 0; j < tachChuoi2.Length; j++)
                                        {
                                            if (j == tachChuoi2.Length - 2)
                                            {
                                                stenNew2 = stenNew2 + newPath + "_";
                                            }
                                            stenNew2 = stenNew2 + tachChuoi2[j] + "_";
                                        }

                                        stenNew2 = stenNew2.Substring(0, stenNew2.Length - 1);
                                        using (XmlTextWriter writer = new XmlTextWriter(file2.DirectoryName + "\\" + stenNew2, System.Text.Encoding.UTF8))
                                        {
                                            writer.Formatting = Formatting.Indented;
                                            xmlDataFile2.Save(writer);
                                            try
                                            {
                                                string addressMove = file2.DirectoryName + "\\BK\\" + file2.Name;
                                                Directory.Move(file2.FullName, addressMove);
                                            }
                                            catch { }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Writes restartTo into the Restart attribute of the ConvertVersion.xml Item whose Name
        /// equals dataFileName. A restartFrom of 0 does nothing, and a missing file is left alone.
        /// The file is saved even when no Item matches. An Item without a Name attribute throws,
        /// and the error is only logged.
        /// </summary>
        public static void UpdateRestartConvertData(string dataFileName, int restartFrom, int restartTo)
        {
            try
            {
                if (restartFrom == 0)
                    return;
                string filePath = HTKKConfig.INTERFACE_INI + "\\ConvertVersion.xml";
                XmlDocument xmlDataFile = new XmlDocument();
                if (File.Exists(filePath))
                {
                    xmlDataFile.Load(filePath);

                    XmlNodeList nodeList = xmlDataFile.GetElementsByTagName("Item");
                    XmlNode itemXml = nodeList.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["Name"].Value == dataFileName);
                    if (itemXml != null && itemXml.Attributes["Restart"] != null)
                        itemXml.Attributes["Restart"].Value = restartTo.ToString();

                    using (XmlTextWriter writer = new XmlTextWriter(filePath, System.Text.Encoding.UTF8))
                    {
                        writer.Formatting = Formatting.Indented;
                        xmlDataFile.Save(writer);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Fits each old RowData into the new row layout. Positions in listIndexAddNew exist only
        /// in the new layout and take their value from the first RowData of elemNew. Every other
        /// position takes the next old value in order. Rows go through
        /// GeneralFunctions.SplitString2 and ListToString with the ### separator. elemOld is
        /// changed in place and returned; on an error, such as fewer old values than kept
        /// positions, it is logged and null is returned.
        /// </summary>
        public static XmlNode InsertRowsValue(XmlNode elemNew, XmlNode elemOld, List<int> listIndexAddNew)
        {
            try
            {
                #region [Khong co thay doi]
                // No new positions means the old node comes back untouched.
                if (listIndexAddNew.Count == 0)
                    return elemOld;
                #endregion

                #region [Co thay doi cap nhat du lieu]

                XmlNode rowInfoDataNew = elemNew.ChildNodes.Cast<XmlNode>().FirstOrDefault(x => x.Name == "RowData");
                List<XmlNode> lstNodeRowOld = elemOld.ChildNodes.Cast<XmlNode>().Where(x => x.Name == "RowData").ToList();
                foreach (XmlNode xNodeRowOld in lstNodeRowOld)
                {
                    // The new row is split again for every old row, though it does not change
                    // between passes.
                    List<string> lstRowNew = GeneralFunctions.SplitString2(rowInfoDataNew.InnerText, "###");
                    List<string> lstRowOld = GeneralFunctions.SplitString2(xNodeRowOld.InnerText, "###");
                    List<string> lstRowNewFinal = new List<string>();
                    int q = 0;
                    // Example: new row a###b###c###d, old row 1###2###3, positions {2}: result
                    // 1###2###c###3, with as many values as the new row; q counts the old values
                    // used.
                    for (int p = 0; p < lstRowNew.Count; p++)
                    {
                        if (!listIndexAddNew.Contains(p))
                        {
                            lstRowNewFinal.Add(lstRowOld[q]);
                            q++;
                        }
                        else
                            lstRowNewFinal.Add(lstRowNew[p]);
                    }
                    xNodeRowOld.InnerText = GeneralFunctions.ListToString(lstRowNewFinal, "###");
                }
                return elemOld;
                #endregion
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Lists positions of cells in the new node that the old node lacks. Children are paired by
        /// index: for each RowInfo child of elemNew, the elemOld child at the same index is
        /// searched for a cell with the same trimmed CellID. The position of each unmatched cell
        /// within its RowInfo is added. Cells with an empty or missing CellID are never added but
        /// still count toward the position. The list has the form InsertRowsValue takes; on an
        /// error, the positions gathered so far are returned.
        /// </summary>
        public static List<int> GetViTriThayDoi(XmlNode elemNew, XmlNode elemOld)
        {
            List<int> listIndexAddNew = new List<int>();
            try
            {
                // okStt counts every child of elemNew, RowInfo or not, so it stays aligned with
                // elemOld's children by index.
                int okStt = 0;
                foreach (XmlNode dnode in elemNew.ChildNodes)
                {
                    if (dnode != null && dnode.Name == "RowInfo")
                    {
                        // Positions restart at 0 for each RowInfo, so positions from several
                        // RowInfo children share one list.
                        int j = 0;//bien dem
                        foreach (XmlNode item in dnode.ChildNodes)
                        {
                            string cellIdNew = item.Attributes["CellID"] != null ? item.Attributes["CellID"].Value.Trim() : "";
                            if (!string.IsNullOrEmpty(cellIdNew))
                            {
                                // elemOld needs a child at every index used here; otherwise the
                                // indexer gives null and the error ends the scan.
                                XmlNode NodeChildOld = elemOld.ChildNodes[okStt].ChildNodes.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["CellID"] != null && x.Attributes["CellID"].Value.Trim() == cellIdNew);
                                if (NodeChildOld == null || (NodeChildOld != null && NodeChildOld.Attributes["CellID"] == null))
                                {
                                    listIndexAddNew.Add(j);
                                }
                            }
                            j++;
                        }
                    }
                    okStt++;
                }
                return listIndexAddNew;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return listIndexAddNew;
            }
        }

        /// <summary>
        /// Converts 01 DNHT data files whose names contain any '~'-separated part of dataFileName
        /// from versionXmlOld to versionXml. When the first child of the second section has exactly
        /// 23 children, template children 23 to 32 are appended to it. Addresses in later sections
        /// then move 23 rows down: CellID2 rows in sections 2, 4, 5 and 7, and the numeric text of
        /// children 1 and 3 in sections 3 and 6. Each file is stamped with WinSettings.VersionApp,
        /// saved under the new version name and moved to BK. Any error ends the run after logging
        /// the file path.
        /// </summary>
        public static void ConverDataVersion01DNHT(string dataFileName, string versionXmlOld, string versionXml)
        {
            string sPath = string.Empty, sFileName = string.Empty, sFileNameNew = string.Empty, dataFileNameNew = string.Empty, timePath = string.Empty, sFileTemplate = string.Empty, sBK = string.Empty;
            try
            {
                string[] strList = dataFileName.Split('~');
                DirectoryInfo info = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                sBK = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\BK";
                if (!Directory.Exists(sBK))
                    Directory.CreateDirectory(sBK);
                foreach (string strItem in strList)
                {                    
                    foreach (FileInfo file in info.GetFiles("*" + strItem + "*.xml"))
                    {
                        // Files with KHBS in the name are left out here.
                        if (file.Name.Contains("KHBS"))
                            continue;
                        {
                            sFileName = file.Name;
                            sPath = file.FullName;
                            sFileNameNew = sFileName.Replace(strItem + "_", "");

                            // c is the converted name; if the name does not end in
                            // _versionXmlOld.xml, c equals the current name and the existence
                            // check below skips the file.
                            string c = sFileName.Replace("_" + versionXmlOld + ".xml", "_" + versionXml + ".xml");
                            string b = file.DirectoryName + "\\BK\\" + sFileName;

                            // The template path uses the whole dataFileName, not the current part.
                            string a = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\" + dataFileName + "_" + versionXml + ".xml";
                            // An existing converted file means this one was handled before, so it
                            // is skipped.
                            if (File.Exists(file.DirectoryName + "\\" + c))
                                continue;

                            XmlDocument xTemplate = new XmlDocument();

                            // A missing template ends the whole method, leaving any remaining
                            // files unconverted.
                            if (!File.Exists(a))
                                return;
                            xTemplate.Load(a);


                            XmlNodeList nodeListTemplate = xTemplate.SelectNodes("/Sections/Section");

                            XmlDocument xDataFile = new XmlDocument();
                            xDataFile.Load(sPath);
                            XmlNodeList nodeListData = xDataFile.SelectNodes("/Sections/Section");
                            XmlNode xNodeData = nodeListData.Item(1);

                            // Only this layout gets new cells and shifted addresses; other files
                            // are still restamped and renamed below.
                            if (xNodeData.ChildNodes.Item(0).ChildNodes.Count == 23)
                            {
                                #region [XSEC_N01_1_DC]
                                XmlNode xmlNodeTemplate = nodeListTemplate.Item(1).ChildNodes[0];
                                XmlNodeList childrenNodeTemplate = xmlNodeTemplate.ChildNodes;

                                for (int i = 0; i <= 9; i++)
                                {
                                    // Template children 23 to 32 are copied, so the template node
                                    // needs at least 33 children; a null item throws and ends the
                                    // run.
                                    XmlNode item = childrenNodeTemplate.Item(i + 23);

                                    XmlNode newItem = item.Clone();

                                    // ImportNode is needed because a node from the template
                                    // document cannot be inserted into the data document directly.
                                    XmlNode insertedNode = xDataFile.ImportNode(newItem, true);

                                    xNodeData.ChildNodes.Item(0).InsertAfter(insertedNode, xNodeData.ChildNodes.Item(0).LastChild);
                                } 
                                #endregion

                                //shiff CellID
                                XmlNode node = null;
                                string oldAddress = "";

                                #region [XSEC_N01_2]
                                xNodeData = nodeListData.Item(2);
                                // From here xmlNodeTemplate points into the data document, not the
                                // template.
                                xmlNodeTemplate = xNodeData.ChildNodes[0];
                                childrenNodeTemplate = xmlNodeTemplate.ChildNodes;

                                node = null;
                                for (int i = 0; i <= 11; i++)
                                {
                                    node = childrenNodeTemplate.Item(i);
                                    oldAddress = node.Attributes["CellID2"].Value;

                                    if (!oldAddress.Equals(""))
                                    {
                                        string[] newFixAddress = oldAddress.Split('_');
                                        // Example: CellID2 D_15 becomes D_38; empty addresses stay
                                        // empty.
                                        node.Attributes["CellID2"].Value = newFixAddress[0] + "_" + (ConvertHelpers.ConvertToInt(newFixAddress[1], 0) + 23);
                                    }
                                } 
                                #endregion

                                #region [XSEC_N01_3]
                                xNodeData = nodeListData.Item(3);
                                xmlNodeTemplate = xNodeData.ChildNodes[0];
                                childrenNodeTemplate = xmlNodeTemplate.ChildNodes;

                                node = childrenNodeTemplate.Item(1);
                                oldAddress = node.InnerXml;
                                if (!oldAddress.Equals(""))
                                {
                                    // Here the cell text itself is a row number. Example: 40
                                    // becomes 63.
                                    node.InnerXml = ConvertHelpers.ConvertToString(ConvertHelpers.ConvertToInt(oldAddress, 0) + 23);
                                }

                                node = childrenNodeTemplate.Item(3);
                                oldAddress = node.InnerXml;
                                if (!oldAddress.Equals(""))
                                {
                                    node.InnerXml = ConvertHelpers.ConvertToString(ConvertHelpers.ConvertToInt(oldAddress, 0) + 23);
                                } 
                                #endregion

                                #region [XSEC_N01_4]
                                xNodeData = nodeListData.Item(4);
                                xmlNodeTemplate = xNodeData.ChildNodes[0];
                                childrenNodeTemplate = xmlNodeTemplate.ChildNodes;

                                for (int i = 0; i <= 1; i++)
                                {
                                    node = childrenNodeTemplate.Item(i);
                                    oldAddress = node.Attributes["CellID2"].Value;
                                    if (!oldAddress.Equals(""))
                                    {
                                        string[] newFixAddress = oldAddress.Split('_');
                                        node.Attributes["CellID2"].Value = newFixAddress[0] + "_" + (ConvertHelpers.ConvertToInt(newFixAddress[1], 0) + 23);
                                    }
                                } 
                                #endregion

                                #region [XSEC_N01_5]
                                xNodeData = nodeListData.Item(5);
                                xmlNodeTemplate = xNodeData.ChildNodes[0];
                                childrenNodeTemplate = xmlNodeTemplate.ChildNodes;

                                for (int i = 0; i <= 11; i++)
                                {
                                    node = childrenNodeTemplate.Item(i);
                                    oldAddress = node.Attributes["CellID2"].Value;

                                    if (!oldAddress.Equals(""))
                                    {
                                        string[] newFixAddress = oldAddress.Split('_');
                                        node.Attributes["CellID2"].Value = newFixAddress[0] + "_" + (ConvertHelpers.ConvertToInt(newFixAddress[1], 0) + 23);
                                    }
                                } 
                                #endregion

                                #region [XSEC_N01_6]
                                xNodeData = nodeListData.Item(6);
                                xmlNodeTemplate = xNodeData.ChildNodes[0];
                                childrenNodeTemplate = xmlNodeTemplate.ChildNodes;

                                node = childrenNodeTemplate.Item(1);
                                oldAddress = node.InnerXml;
                                if (!oldAddress.Equals(""))
                                {
                                    node.InnerXml = ConvertHelpers.ConvertToString(ConvertHelpers.ConvertToInt(oldAddress, 0) + 23);
                                }

                                node = childrenNodeTemplate.Item(3);
                                oldAddress = node.InnerXml;
                                if (!oldAddress.Equals(""))
                                {
                                    node.InnerXml = ConvertHelpers.ConvertToString(ConvertHelpers.ConvertToInt(oldAddress, 0) + 23);
                                } 
                                #endregion

                                #region [XSEC_N01_7]
                                //Fixed CellID2
                                xNodeData = nodeListData.Item(7);
                                xmlNodeTemplate = xNodeData.ChildNodes[0];
                                childrenNodeTemplate = xmlNodeTemplate.ChildNodes;

                                node = null;
                                for (int i = 0; i <= 4; i++)
                                {
                                    node = childrenNodeTemplate.Item(i);
                                    oldAddress = node.Attributes["CellID2"].Value;
                                    if (!oldAddress.Equals(""))
                                    {
                                        string[] newFixAddress = oldAddress.Split('_');
                                        node.Attributes["CellID2"].Value = newFixAddress[0] + "_" + (ConvertHelpers.ConvertToInt(newFixAddress[1], 0) + 23);
                                    }
                                } 
                                #endregion
                            }

                            // Version is set to the running application version, not to
                            // versionXml.
                            xDataFile.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);

                            dataFileNameNew = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + c;
                            using (XmlTextWriter writer = new XmlTextWriter(dataFileNameNew, System.Text.Encoding.UTF8))
                            {
                                writer.Formatting = Formatting.Indented;
                                xDataFile.Save(writer);
                            }

                            // The original moves to BK only after the new file is written; a file
                            // of the same name already in BK makes the move throw and ends the
                            // run.
                            Directory.Move(sPath, b);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                // sPath names the file being processed when the error happened.
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "Loi conver TK: " + sPath);
            }
        }

        /// <summary>
        /// Follows the same flow as ConverDataVersion01DNHT for 04 GTGT files, but the only change
        /// is structural. When the first child of the third section has exactly 9 children, a copy
        /// of the tenth child of the matching template node is appended. No addresses are shifted.
        /// Files are still restamped, saved under the new version name and moved to BK. A missing
        /// template returns early, and any error ends the run after logging the path.
        /// </summary>
        public static void ConverDataVersion04GTGT(string dataFileName, string versionXmlOld, string versionXml)
        {
            string sPath = string.Empty, sFileName = string.Empty, sFileNameNew = string.Empty, dataFileNameNew = string.Empty, sBK = string.Empty;
            try
            {
                string[] strList = dataFileName.Split('~');
                DirectoryInfo info = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                sBK = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\BK";
                if (!Directory.Exists(sBK))
                    Directory.CreateDirectory(sBK);

                foreach (string strItem in strList)
                {
                    foreach (FileInfo file in info.GetFiles("*" + strItem + "*.xml"))
                    {
                        if (file.Name.Contains("KHBS"))
                            continue;

                        sFileName = file.Name;
                        sPath = file.FullName;
                        sFileNameNew = sFileName.Replace(strItem + "_", "");
                        string sTempFileName = sFileName.Replace("_" + versionXmlOld + ".xml", "_" + versionXml + ".xml");
                        string sOldFileDir = file.DirectoryName + "\\BK\\" + sFileName;
                        string sTemplatePath = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\" + dataFileName + "_" + versionXml + ".xml";

                        // Skipped when the converted file already exists, which also covers names
                        // without the old version suffix.
                        if (File.Exists(file.DirectoryName + "\\" + sTempFileName))
                            continue;

                        XmlDocument xTemplate = new XmlDocument();
                        if (!File.Exists(sTemplatePath))
                            return;
                        xTemplate.Load(sTemplatePath);
                        XmlNodeList nodeListTemplate = xTemplate.SelectNodes("/Sections/Section");

                        XmlDocument xDataFile = new XmlDocument();
                        xDataFile.Load(sPath);
                        XmlNodeList nodeListData = xDataFile.SelectNodes("/Sections/Section");
                        XmlNode xNodeData = nodeListData.Item(2);

                        if (xNodeData.ChildNodes.Item(0).ChildNodes.Count == 9)
                        {
                            XmlNode xmlNodeTemplate = nodeListTemplate.Item(2).ChildNodes[0];
                            XmlNodeList lstNodeTemplate = xmlNodeTemplate.ChildNodes;

                            // Index 9 is the first template child past the 9 the data node already
                            // has.
                            XmlNode xmlNodeOrg = lstNodeTemplate.Item(9);
                            XmlNode xmlNodeRowInfoClone = xmlNodeOrg.Clone();
                            XmlNode insertedNode = xDataFile.ImportNode(xmlNodeRowInfoClone, true);

                            xNodeData.ChildNodes.Item(0).InsertAfter(insertedNode, xNodeData.ChildNodes.Item(0).LastChild);
                        }

                       
                        xDataFile.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);
                        dataFileNameNew = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + sTempFileName;
                        using (XmlTextWriter writer = new XmlTextWriter(dataFileNameNew, System.Text.Encoding.UTF8))
                        {
                            writer.Formatting = Formatting.Indented;
                            xDataFile.Save(writer);
                        }

                        Directory.Move(sPath, sOldFileDir);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "Loi conver TK: " + sPath);
            }
        }
    }
}
