/*
 * Repairs tax data files kept as XML on disk by loading each file (given directly or returned by
 * GetAllPathDatafile for a process code and period), editing cells, attributes or "###"-joined row
 * values under /Sections/Section, and writing the document back as indented UTF-8. Row values are
 * located by column position: a column's index is the position of the RowInfo child whose Path
 * names it, and the same index is used in every RowData split. Most methods save only after a flag
 * records a change; the file-name fixers also move, rewrite and copy files. Every method logs
 * exceptions through HTKKFile.Log instead of throwing, so a failure part-way can leave some files
 * edited and others untouched.
 */
namespace HTKK
{
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.CellType;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Data.SqlTypes;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;
    using TAX.HTKK.Business;
    using TAX.HTKK.ComputeHash;
    using TAX.HTKK.Utilities.Control;
    using TAX.HTKK.Utilities.Core;

    public partial class WinFnProcess
    {
        /// <summary>
        /// Writes value into column colIndex of every RowData node in place, so the caller's XML
        /// document changes; the ref parameter itself is never reassigned. Returns true only when
        /// at least one row held a different value, for example "a###b###c" with colIndex 1 and
        /// value "x" becomes "a###x###c" and returns true, while value "b" leaves the text and
        /// returns false. After an exception it returns whatever the flag held at that moment.
        /// </summary>
        public static bool SetToAllRowData(ref IEnumerable<XmlNode> RowData, int colIndex, string value)
        {
            bool blnReturn = false;

            try
            {
                List<string> lstCols;

                //Logic
                foreach (XmlNode row in RowData)
                {
                    lstCols = GeneralFunctions.SplitString2(row.InnerText, "###");

                    // Rows with too few columns for colIndex keep their values.
                    if (lstCols.Count > colIndex)
                    {
                        if (lstCols[colIndex] != value)
                        {
                            lstCols[colIndex] = value;
                            blnReturn = true;
                        }
                    }

                    // Each row's text is rebuilt from the list whether or not a value changed.
                    row.InnerText = GeneralFunctions.ListToString(lstCols, "###");
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }

            return blnReturn;
        }

        /// <summary>
        /// Reads MCTPath, Attribute and ValueStatic from itemConfig, where a missing attribute
        /// becomes an empty string. It then sets the attribute named by Attribute to ValueStatic on
        /// every Cell whose trimmed Path equals MCTPath, and overwrites the file when any cell
        /// matched.
        /// </summary>
        public static void SetAttributeDataStatic(string id, XmlNode itemConfig, int sheetIndexConfig, FileInfo file)
        {
            try
            {
                string MCTPath = itemConfig.Attributes["MCTPath"] != null ? itemConfig.Attributes["MCTPath"].Value.Trim() : "";
                string AttributePath = itemConfig.Attributes["Attribute"] != null ? itemConfig.Attributes["Attribute"].Value.Trim() : "";
                string ValueStatic = itemConfig.Attributes["ValueStatic"] != null ? itemConfig.Attributes["ValueStatic"].Value.Trim() : "";
                // Without MCTPath there is nothing to match, so the file is not even opened.
                if (string.IsNullOrEmpty(MCTPath)) return;
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(file.FullName);
                XmlNodeList xNodes = xDoc.SelectNodes("/Sections/Section/Cells/Cell");
                if(xNodes == null || xNodes.Count == 0) return;

                // Both sides are trimmed, so surrounding whitespace in the file's Path or the
                // config value does not prevent a match.
                IEnumerable<XmlNode> lst = xNodes.Cast<XmlNode>().Where(x => x.Attributes["Path"] != null && x.Attributes["Path"].Value.Trim() == MCTPath);
                if (lst == null || lst.Count() == 0) return;

                bool isChange = false;
                foreach (XmlNode item in lst)
                {
                    // An existing attribute is overwritten. Otherwise a new one is created through
                    // the cell's own document, because an attribute must come from the document
                    // that will hold it.
                    if (item.Attributes[AttributePath] != null)
                        item.Attributes[AttributePath].Value = ValueStatic;
                    else
                    {
                        XmlDocument doc = item.OwnerDocument;
                        XmlAttribute attr = doc.CreateAttribute(AttributePath);
                        attr.Value = ValueStatic;
                        item.Attributes.Append(attr);
                    }
                    // Set for each matched cell even when it already held ValueStatic, so any
                    // match causes a rewrite.
                    isChange = true;                    
                }

                if (isChange)
                {
                    // Writing to the file's own path replaces the original file with the edited
                    // document.
                    using (XmlTextWriter xtw = new XmlTextWriter(file.FullName, Encoding.UTF8))
                    {
                        xtw.Formatting = Formatting.Indented;
                        xDoc.Save(xtw);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }        

        /// <summary>
        /// Removes Cells that share an identical Path and keeps the first in document order. For
        /// each Cell with a non-empty Path, all Cells carrying that Path are collected, and every
        /// one after the first is removed from the parent of the cell being visited. For example,
        /// three cells with Path "p" leave only the first. The file is rewritten only when
        /// duplicates were found.
        /// </summary>
        public static void DeleteCellSameSInfoStatic(FileInfo file)
        {
            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(file.FullName);
                XmlNodeList xCells = xDoc.SelectNodes("/Sections/Section/Cells/Cell");
                if(xCells == null || xCells.Count == 0) return;

                bool isChange = false;
                foreach (XmlNode item in xCells)
                {
                    string path = item.Attributes["Path"] != null ? item.Attributes["Path"].Value : "";
                    if (string.IsNullOrEmpty(path)) continue;

                    // The raw Path value is compared without trimming, so paths that differ only
                    // by whitespace count as distinct here, unlike SetAttributeDataStatic.
                    List<XmlNode>  xLst = xCells.Cast<XmlNode>().Where(x => x.Attributes["Path"] != null
                                                                                    && x.Attributes["Path"].Value == path).ToList();
                    if (xLst != null && xLst.Count() > 1)
                    {
                        // Starts at 1 so the first cell with the path is kept.
                        for (int i = 1; i < xLst.Count; i++ )
                        {
                            if(xLst != null && xLst[i] != null && item.ParentNode != null)
                                item.ParentNode.RemoveChild(xLst[i]);
                        }
                        isChange = true;
                    }
                }

                if(isChange)
                {
                    using (XmlTextWriter xtw = new XmlTextWriter(file.FullName, Encoding.UTF8))
                    {
                        xtw.Formatting = Formatting.Indented;
                        xDoc.Save(xtw);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }


        #region Fix data file sai config 

        /// <summary>
        /// For each file of this process code and period, finds in each Header child of every
        /// Section the cell whose trimmed Path is "path_tieu_muc". It renumbers the cell's CellID
        /// as "T_" followed by a counter that starts at 23 and grows by 74 per header handled, and
        /// sets Value and DefaultValue to "1052". The first header gets T_23, the second T_97 and
        /// the third T_171.
        /// </summary>
        public static void FixDatafileConfig_03_3C_TNDN_TT80()
        {
            try
            {
                string ProcessCode = "03_3C_TNDN_TT80";
                string Period = "251";
                List<FileInfo> lstFileInfo = GetAllPathDatafile(ProcessCode, Period);
                foreach (FileInfo fileInfo in lstFileInfo)
                {
                    XmlDocument xDoc = new XmlDocument();
                    // The text comes from HTKKFile.LoadFile and is parsed with LoadXml, but the
                    // result is saved straight to the file path.
                    xDoc.LoadXml(HTKKFile.LoadFile(fileInfo.FullName));
                    XmlNodeList xSec = xDoc.SelectNodes("/Sections/Section");
                    if (xSec == null || xSec.Count == 0) continue;
                    // Declared per file, so numbering restarts at T_23 in each file.
                    int i = 23;
                    int j = 74;
                    bool ischange = false;
                    foreach (XmlNode sec in xSec)
                    {
                        foreach (XmlNode child in sec.ChildNodes)
                            if (child.Name == "Header")
                            {
                                // Sections are walked child by child, so several Header children
                                // in one section each receive their own number.
                                XmlNode xCell = child.ChildNodes.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["Path"] != null && x.Attributes["Path"].Value.Trim() == "path_tieu_muc");
                                if (xCell == null)
                                    continue;
                                // A change is detected only from CellID: it counts when the
                                // current CellID lacks the digits of the counter. "T_23" at
                                // counter 23 counts as unchanged, and so does "T_123", since it
                                // contains "23". Value and DefaultValue are still overwritten in
                                // memory, but the file is saved only if some CellID lacked its
                                // number.
                                if (xCell.Attributes["CellID"].Value.IndexOf(i.ToString()) < 0) ischange = true;
                                xCell.Attributes["CellID"].Value = "T_" + i;
                                xCell.Attributes["Value"].Value = "1052";
                                xCell.Attributes["DefaultValue"].Value = "1052";
                                // The counter advances only for headers where the cell was found,
                                // because the continue above skips this line.
                                i = i + j;
                            }
                    }
                    if (ischange)
                        using (XmlTextWriter xtw = new XmlTextWriter(fileInfo.FullName, Encoding.UTF8))
                        {
                            xtw.Formatting = Formatting.Indented;
                            xDoc.Save(xtw);
                        }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// In sections whose TablePath is this table, locates the columns with Path "ct17", "ct21"
        /// and "path_21" from RowInfo. In each row where path_21 is "0" and ct17 or ct21 is not
        /// "0", it copies ct17 if that is non-zero and ct21 otherwise. With ct17 "0", ct21 "500"
        /// and path_21 "0", the result is "500"; with ct17 "300", ct21 "500" and path_21 "0", the
        /// result is "300".
        /// </summary>
        public static void FixDataFile_01_6_CSSX_GTGT_TT80()
        {
            try
            {
                string ProcessCode = "01_6_GTGT_CSSX_TT80";
                string Period = "251";
                string TableXmlPath = @"Pluc_01_6_GTGT_CSSX/NoiDungBangPhanBo";
                List<FileInfo> lstFileInfo = GetAllPathDatafile(ProcessCode, Period);
                foreach (FileInfo fileInfo in lstFileInfo)
                {
                    XmlDocument xDoc = new XmlDocument();
                    xDoc.LoadXml(HTKKFile.LoadFile(fileInfo.FullName));
                    XmlNodeList xSec = xDoc.SelectNodes("/Sections/Section");
                    if (xSec == null || xSec.Count == 0) continue;
                    bool isChange = false;
                    foreach (XmlNode sec in xSec)
                    {
                        if (sec.Attributes["TablePath"] != null && sec.Attributes["TablePath"].Value.Trim() == TableXmlPath)
                        {
                            // Enumerating a section yields its child nodes. The query is lazy and
                            // is run again each time it is counted or looped.
                            IEnumerable<XmlNode> lstRowData = sec.Cast<XmlNode>().Where(x => x.Name == "RowData");
                            if (lstRowData == null || lstRowData.Count() == 0) continue;
                            XmlNode rowInfo = sec.Cast<XmlNode>().FirstOrDefault(x => x.Name == "RowInfo");
                           
                            // Indexes are taken from RowInfo positions as the scan reaches them,
                            // so ct17 and ct21 must come before path_21 in RowInfo to be known
                            // when path_21 is handled.
                            int iIdx17 = -1, iIdx21 = -1;
                            for (int i = 0; i < rowInfo.ChildNodes.Count; i++)
                            {
                                if (rowInfo.ChildNodes[i] != null && rowInfo.ChildNodes[i].Attributes["Path"] != null && rowInfo.ChildNodes[i].Attributes["Path"].Value.Trim() == "ct17") iIdx17 = i;
                                if (rowInfo.ChildNodes[i] != null && rowInfo.ChildNodes[i].Attributes["Path"] != null && rowInfo.ChildNodes[i].Attributes["Path"].Value.Trim() == "ct21") iIdx21 = i;
                                if(rowInfo.ChildNodes[i] != null && rowInfo.ChildNodes[i].Attributes["Path"] != null && rowInfo.ChildNodes[i].Attributes["Path"].Value.Trim() == "path_21")
                                {
                                    // If either column is not yet known, this continue moves the
                                    // scan to the next RowInfo child, so no rows of the section
                                    // are updated at this column.
                                    if (iIdx17 < 0 || iIdx21 < 0) continue;

                                    foreach (XmlNode row in lstRowData)
                                    {
                                        List<string> lstAttributeValue = GeneralFunctions.SplitString2(row.InnerText, "###");
                                        // Only the path_21 index is range-checked; ct17 and ct21
                                        // were found at earlier positions, so their indexes are
                                        // smaller and also in range.
                                        if (lstAttributeValue.Count > i)
                                        {
                                            string s17 = lstAttributeValue[iIdx17];
                                            string s21 = lstAttributeValue[iIdx21];
                                            string sOld = lstAttributeValue[i];
                                            // Values are compared as exact strings, so "0.0" or "
                                            // 0" does not count as zero.
                                            if(sOld=="0" && (s17!="0" || s21!="0"))
                                            {
                                                lstAttributeValue[i] = s17!="0"?s17:s21;
                                                isChange = true;
                                            }
                                        }
                                        // Every row is rewritten, including rows that were too
                                        // short or unchanged.
                                        row.InnerText = GeneralFunctions.ListToString(lstAttributeValue, "###");
                                    }
                                }
                            }
                        }
                    }
                    if (isChange)
                        using (XmlTextWriter xtw = new XmlTextWriter(fileInfo.FullName, Encoding.UTF8))
                        {
                            xtw.Formatting = Formatting.Indented;
                            xDoc.Save(xtw);
                        }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Reads CreateDataFileKHBSMiss.xml from the working directory. For each Item whose
        /// IsConvert is "0", it scans the data files for that DataFile and VersionXML and, for each
        /// matching "bs" file, copies two templates into the taxpayer's data folder under names
        /// derived from that file. The item is then marked IsConvert "1" and the config is saved,
        /// so later runs skip items already handled.
        /// </summary>
        public static void Createa_PL_KHBS()
        {
            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load("CreateDataFileKHBSMiss.xml");
                XmlNodeList xItems = xDoc.SelectNodes("/Sections/Section/Items/Item");
                if (xItems == null || xItems.Count == 0) return;

                foreach(XmlNode itemConfig in xItems)
                {
                    // The underscore prefix makes the name split below land on the underscore
                    // before the DataFile code.
                    string dataFile = "_" + (itemConfig.Attributes["DataFile"] != null ? itemConfig.Attributes["DataFile"].Value.Trim() : "");
                    string versionXML = itemConfig.Attributes["VersionXML"] != null ? itemConfig.Attributes["VersionXML"].Value.Trim() : "";
                    string versionKHBS = itemConfig.Attributes["VersionKHBS"] != null ? itemConfig.Attributes["VersionKHBS"].Value.Trim() : "";
                    string isConvert = itemConfig.Attributes["IsConvert"] != null ? itemConfig.Attributes["IsConvert"].Value.Trim() : "";
                    string sPL_01_KHBS = itemConfig.Attributes["PL_01_KHBS"] != null ? itemConfig.Attributes["PL_01_KHBS"].Value.Trim() : "";
                    string sPL_01_1_KHBS = itemConfig.Attributes["PL_01_1_KHBS"] != null ? itemConfig.Attributes["PL_01_1_KHBS"].Value.Trim() : "";

                    if (isConvert.Equals("0"))
                    {
                        List<FileInfo> lstFileInfo = GetAllPathDatafile(dataFile, versionXML);
                        foreach (FileInfo fileInfo in lstFileInfo)
                        {
                            // Only files whose name starts with "bs", ends with VersionXML plus
                            // ".xml", and contains none of "_VIEW", "_TT80" or "_KHBS" are used.
                            if (fileInfo.Name.StartsWith("bs") && fileInfo.Name.IndexOf("_VIEW") < 0 && fileInfo.Name.EndsWith(versionXML+".xml") && fileInfo.Name.IndexOf("_TT80") < 0  && fileInfo.Name.IndexOf("_KHBS") < 0)
                            {
                                // With DataFile "X", VersionXML "400", PL_01_KHBS "P" and
                                // VersionKHBS "500", the name "bsA_X_B_400.xml" gives firstName
                                // "bsA" and lastName "B_400.xml", since the +1 skips the
                                // underscore after X. The first target becomes "bsA_P_B_400.xml"
                                // and then "bsA_P_B_500.xml".
                                string firstName = fileInfo.Name.Substring(0, fileInfo.Name.IndexOf(dataFile));
                                string lastName = fileInfo.Name.Substring(fileInfo.Name.IndexOf(dataFile)+dataFile.Length+1);
                                string fileNameConvert = ""; string fileNameConvert2 = "";
                                fileNameConvert = firstName + "_" + sPL_01_KHBS + "_" + lastName;
                                // Replace swaps every "_" plus VersionXML occurrence in the name,
                                // not only the trailing one.
                                fileNameConvert =fileNameConvert.Replace("_" + versionXML, "_" + versionKHBS);
                                fileNameConvert2 = firstName + "_" + sPL_01_1_KHBS + "_" + lastName;
                                fileNameConvert2 =fileNameConvert2.Replace("_" + versionXML, "_" + versionKHBS);
                                
                                // Existing targets are left as they are, so running again does not
                                // overwrite edited files.
                                if(!File.Exists(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + fileNameConvert))
                                {
                                    string sourceFileName = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\KHBS_01_TT80_"+ versionKHBS + ".xml";
                                    string destFileName =  HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + fileNameConvert;
                                    File.Copy(sourceFileName, destFileName);                                    
                                }
                                if (!File.Exists(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + fileNameConvert2))
                                {
                                    string sourceFileName = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\KHBS_01_1_TT80_"+ versionKHBS + ".xml";
                                    string destFileName =  HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + fileNameConvert2;
                                    File.Copy(sourceFileName, destFileName);                                    
                                }

                            }
                        }
                        // Marked converted once the scan finishes, whether or not any file
                        // matched.
                        itemConfig.Attributes["IsConvert"].Value = "1";
                    }
                }
                // The config file is rewritten every run, even when no item was converted.
                using (XmlTextWriter xtw = new XmlTextWriter("CreateDataFileKHBSMiss.xml", Encoding.UTF8))
                {
                    xtw.Formatting = Formatting.Indented;
                    xDoc.Save(xtw);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// For the table in each file of this process code and period, locates the columns
        /// "path_ma_tieu_muc" and "path_ten_tieu_muc" and forces them to "1052". When the RowInfo
        /// scan reaches either column, each row in which any known column differs from "1052" has
        /// the current column set to "1052". With ma at index 2 and ten at index 5, a row holding
        /// "999" and "abc" first gets ma set at i=2, then ten set at i=5, ending with both at
        /// "1052".
        /// </summary>
        public static void FixDataFile_03_8_TNDN_TT80()
        {
            try
            {
                //path_ma_tieu_muc //path_ten_tieu_muc
                string ProcessCode = "03_8_TNDN_TT80";
                string Period = "251";
                string TableXmlPath = @"PLuc_03_8_TNDN/PhanBoThueTNDN/NoiDungBangPhanBo";
                string DefaultValue = "1052";
                List<FileInfo> lstFileInfo = GetAllPathDatafile(ProcessCode, Period);
                foreach (FileInfo fileInfo in lstFileInfo)
                {
                    XmlDocument xDoc = new XmlDocument();
                    xDoc.LoadXml(HTKKFile.LoadFile(fileInfo.FullName));
                    XmlNodeList xSec = xDoc.SelectNodes("/Sections/Section");
                    if (xSec == null || xSec.Count == 0) continue;
                    bool isChange = false;
                    foreach (XmlNode sec in xSec)
                    {
                        if (sec.Attributes["TablePath"] != null && sec.Attributes["TablePath"].Value.Trim() == TableXmlPath)
                        {
                            IEnumerable<XmlNode> lstRowData = sec.Cast<XmlNode>().Where(x => x.Name == "RowData");
                            if (lstRowData == null || lstRowData.Count() == 0) continue;
                            XmlNode rowInfo = sec.Cast<XmlNode>().FirstOrDefault(x => x.Name == "RowInfo");

                            int iIdxMaTieuMuc = -1, iIdxTenTieuMuc = -1;
                            for (int i = 0; i < rowInfo.ChildNodes.Count; i++)
                            {
                                if (rowInfo.ChildNodes[i] != null && rowInfo.ChildNodes[i].Attributes["Path"] != null && rowInfo.ChildNodes[i].Attributes["Path"].Value.Trim() == "path_ma_tieu_muc") iIdxMaTieuMuc = i;
                                if (rowInfo.ChildNodes[i] != null && rowInfo.ChildNodes[i].Attributes["Path"] != null && rowInfo.ChildNodes[i].Attributes["Path"].Value.Trim() == "path_ten_tieu_muc") iIdxTenTieuMuc = i;
                                // Handles a row update only at the positions of the two columns,
                                // using whichever indexes the scan has found so far.
                                if(iIdxMaTieuMuc == i || iIdxTenTieuMuc == i)
                                {
                                    foreach (XmlNode row in lstRowData)
                                    {
                                        List<string> lstAttributeValue = GeneralFunctions.SplitString2(row.InnerText, "###");
                                        // An index not yet found is -1, and a found index is at
                                        // most i, so this guard covers both reads.
                                        if (lstAttributeValue.Count > i)
                                        {
                                            // A missing column reads as empty and is excluded from
                                            // the check below by its index test.
                                            string sMTM = iIdxMaTieuMuc >= 0 ? lstAttributeValue[iIdxMaTieuMuc] : "";
                                            string sTTM = iIdxTenTieuMuc >= 0 ? lstAttributeValue[iIdxTenTieuMuc] : "";
                                            string sOld = lstAttributeValue[i];
                                            if ((iIdxMaTieuMuc >= 0 && sMTM != DefaultValue) || (iIdxTenTieuMuc >= 0 && sTTM != DefaultValue))
                                            {
                                                lstAttributeValue[i] = DefaultValue;
                                                isChange = true;
                                            }
                                        }
                                        // Rows are rewritten even when nothing in them changed.
                                        row.InnerText = GeneralFunctions.ListToString(lstAttributeValue, "###");
                                    }
                                }
                            }
                        }
                    }
                    if (isChange)
                        using (XmlTextWriter xtw = new XmlTextWriter(fileInfo.FullName, Encoding.UTF8))
                        {
                            xtw.Formatting = Formatting.Indented;
                            xDoc.Save(xtw);
                        }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// For each file of this process code and period, looks in the first child of every Section
        /// for a cell whose CellID is exactly "V_21" and renames that CellID to "H_21". Only the
        /// first such cell per section is changed, and the file is saved only if a rename happened.
        /// </summary>
        public static void FixDataFile_01_DNHUY()
        {
            try
            {
                string ProcessCode = "01_DNHUY_TT80";
                string Period = "252";
                
                List<FileInfo> lstFileInfo = GetAllPathDatafile(ProcessCode, Period);
                foreach (FileInfo fileInfo in lstFileInfo)
                {
                    XmlDocument xDoc = new XmlDocument();
                    xDoc.LoadXml(HTKKFile.LoadFile(fileInfo.FullName));
                    XmlNodeList xSec = xDoc.SelectNodes("/Sections/Section");
                    if (xSec == null || xSec.Count == 0) continue;
                    bool isChange = false;
                    foreach (XmlNode sec in xSec)
                    {
                        // If a Section has no child, FirstChild is null, and the exception ends
                        // the whole run through the catch.
                        XmlNode xCell = sec.FirstChild.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["CellID"] != null && x.Attributes["CellID"].Value == "V_21");
                        if (xCell != null)
                        {
                            xCell.Attributes["CellID"].Value = "H_21";
                            isChange = true;
                        }
                    }
                    if (isChange)
                        using (XmlTextWriter xtw = new XmlTextWriter(fileInfo.FullName, Encoding.UTF8))
                        {
                            xtw.Formatting = Formatting.Indented;
                            xDoc.Save(xtw);
                        }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// For both process codes in turn, treats a file as needing a fix when the first child of
        /// one of its Sections has a cell whose Value is "01/GTGT". Such a file is moved into the
        /// BK subfolder, or deleted if a backup already exists there. Its in-memory document is
        /// saved under the name with "02_GTGT_TT80" replaced by "01_GTGT_TT80", and a KHBS template
        /// is copied beside each related "02_GTGT_TT80" file.
        /// </summary>
        public static void FixFileNameKHBS_01_GTGT_TT80()
        {
            try
            {                
                string ProcessCode = "KHBS_01_02_GTGT_TT80~KHBS_01_1_02_GTGT_TT80";
                string Period = "251";
                foreach (string pc in ProcessCode.Split('~'))
                {
                    List<FileInfo> lstFileInfo = GetAllPathDatafile(pc, Period);
                    foreach (FileInfo fileInfo in lstFileInfo)
                    {
                        XmlDocument xDoc = new XmlDocument();
                        xDoc.LoadXml(HTKKFile.LoadFile(fileInfo.FullName));
                        XmlNodeList xSec = xDoc.SelectNodes("/Sections/Section");
                        if (xSec == null || xSec.Count == 0) continue;
                        bool isFix = false;
                        foreach (XmlNode sec in xSec)
                        {
                            // Only the first child of each section is searched, and the scan stops
                            // at the first section that has the marker.
                            XmlNode xCell = sec.FirstChild.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["Value"] != null && x.Attributes["Value"].Value == "01/GTGT");
                            if (xCell != null)
                            {
                                isFix = true; break;
                            }
                        }
                        if (isFix)
                        {

                            // Directory.Move on a file path moves the file into the BK folder,
                            // keeping its name.
                            string newFileName = fileInfo.DirectoryName + "\\BK\\" + fileInfo.Name;
                            if (!File.Exists(newFileName))
                                Directory.Move(fileInfo.FullName, newFileName);
                            else
                                File.Delete(fileInfo.FullName);

                            // The document was loaded before the move, so it is written from
                            // memory. FullName still holds the original path, and Replace acts on
                            // every occurrence, including any in directory names.
                            string newFileName2 = fileInfo.FullName.Replace("02_GTGT_TT80", "01_GTGT_TT80");
                            using (XmlTextWriter xtw = new XmlTextWriter(newFileName2, Encoding.UTF8))
                            {
                                xtw.Formatting = Formatting.Indented;
                                xDoc.Save(xtw);
                            }

                            // arr[0] is the name up to its first underscore. For example,
                            // "bsX_KHBS_01_02_GTGT_TT80_a.xml" gives "bsX", and the search code
                            // becomes "bsX_02_GTGT_TT80".
                            string[] arr = fileInfo.Name.Split('_');
                            string designedChecname = arr[0] + "_" + "02_GTGT_TT80";
                            List<FileInfo> lstFileInfo_01 = GetAllPathDatafile(designedChecname, Period);
                            foreach (FileInfo fileInfo_01 in lstFileInfo_01)
                            {
                                // Neither process code contains the other, so each pass runs
                                // exactly one of the two branches.
                                if (pc.IndexOf("KHBS_01_02_GTGT_TT80") >= 0)
                                {
                                    // Every occurrence of arr[0] gets the suffix, so
                                    // "bsX_02_GTGT_TT80_a.xml" becomes
                                    // "bsX_KHBS_01_02_GTGT_TT80_a.xml".
                                    string newFileName_01 = fileInfo_01.DirectoryName + "\\" + fileInfo_01.Name.Replace(arr[0], arr[0] + "_KHBS_01");
                                    // An existing target is kept, and the copy below is also told
                                    // not to overwrite.
                                    if (File.Exists(newFileName_01)) continue;

                                    string sourceFileName = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\KHBS_01_TT80_268.xml";
                                    File.Copy(sourceFileName, newFileName_01, false);

                                }
                                if (pc.IndexOf("KHBS_01_1_02_GTGT_TT80") >= 0)
                                {
                                    string newFileName_01 = fileInfo_01.DirectoryName + "\\" + fileInfo_01.Name.Replace(arr[0], arr[0] + "_KHBS_01_1");
                                    if (File.Exists(newFileName_01)) continue;

                                    string sourceFileName = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\KHBS_01_1_TT80_268.xml";
                                    File.Copy(sourceFileName, newFileName_01, false);
                                }                                
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Applies the same pattern to the TTDB codes. A file with the "02/TTĐB" marker is backed
        /// up and saved again under the name with KHBS_01_TTDB_TT80 replaced by
        /// KHBS_01_02_TTDB_TT80, or KHBS_01_1_TTDB_TT80 replaced by KHBS_01_1_02_TTDB_TT80. Related
        /// files are found with prefix plus "_01_TTDB_TT80" under period "261" instead of the
        /// loop's period, and the templates used carry the 261 version.
        /// </summary>
        public static void FixFileNameKHBS_02_TTDB_TT80()
        {
            try
            {
                string ProcessCode = "KHBS_01_TTDB_TT80~KHBS_01_1_TTDB_TT80";
                string Period = "251";
                foreach (string pc in ProcessCode.Split('~'))
                {
                    List<FileInfo> lstFileInfo = GetAllPathDatafile(pc, Period);
                    foreach (FileInfo fileInfo in lstFileInfo)
                    {
                        XmlDocument xDoc = new XmlDocument();
                        xDoc.LoadXml(HTKKFile.LoadFile(fileInfo.FullName));
                        XmlNodeList xSec = xDoc.SelectNodes("/Sections/Section");
                        if (xSec == null || xSec.Count == 0) continue;
                        bool isFix = false;
                        foreach (XmlNode sec in xSec)
                        {
                            // Only the first child of each section is checked, and the string must
                            // match exactly.
                            XmlNode xCell = sec.FirstChild.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["Value"] != null && x.Attributes["Value"].Value == "02/TTĐB");
                            if (xCell != null)
                            {
                                isFix = true; break;
                            }
                        }
                        if (isFix)
                        {
                            
                            string newFileName = fileInfo.DirectoryName + "\\BK\\" + fileInfo.Name;
                            if (!File.Exists(newFileName))
                                Directory.Move(fileInfo.FullName, newFileName);
                            else
                                File.Delete(fileInfo.FullName);

                            string newFileName2 = "";
                            // Neither code string occurs inside the other, so at most one of the
                            // two replacements applies to a file.
                            if (fileInfo.FullName.IndexOf("KHBS_01_TTDB_TT80") >= 0)
                                newFileName2 = fileInfo.FullName.Replace("KHBS_01_TTDB_TT80", "KHBS_01_02_TTDB_TT80");
                            if (fileInfo.FullName.IndexOf("KHBS_01_1_TTDB_TT80") >= 0)
                                newFileName2 = fileInfo.FullName.Replace("KHBS_01_1_TTDB_TT80", "KHBS_01_1_02_TTDB_TT80");
                            using (XmlTextWriter xtw = new XmlTextWriter(newFileName2, Encoding.UTF8))
                            {
                                xtw.Formatting = Formatting.Indented;
                                xDoc.Save(xtw);
                            }

                            string[] arr = fileInfo.Name.Split('_');
                            string designedChecname = arr[0] + "_" + "01_TTDB_TT80";
                            // The related files are searched under period "261", not the "251"
                            // used for the KHBS files.
                            List<FileInfo> lstFileInfo_01 = GetAllPathDatafile(designedChecname, "261");
                            foreach (FileInfo fileInfo_01 in lstFileInfo_01)
                            {
                                if (pc.IndexOf("KHBS_01_TTDB_TT80") >= 0)
                                {
                                    string newFileName_01 = fileInfo_01.DirectoryName + "\\" + fileInfo_01.Name.Replace(arr[0], arr[0] + "_KHBS_01");
                                    // For example, "bsX_01_TTDB_TT80_a.xml" first becomes
                                    // "bsX_KHBS_01_01_TTDB_TT80_a.xml". The first match of
                                    // "01_TTDB_TT80" begins at the second "01", so the name ends
                                    // as "bsX_KHBS_01_TTDB_TT80_a.xml".
                                    newFileName_01 = newFileName_01.Replace("01_TTDB_TT80", "TTDB_TT80");
                                    if (File.Exists(newFileName_01)) continue;

                                    string sourceFileName = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\KHBS_01_TT80_261.xml";
                                    File.Copy(sourceFileName, newFileName_01, false);

                                }
                                if (pc.IndexOf("KHBS_01_1_TTDB_TT80") >= 0)
                                {
                                    string newFileName_01 = fileInfo_01.DirectoryName + "\\" + fileInfo_01.Name.Replace(arr[0], arr[0] + "_KHBS_01_1");
                                    // In the same way, "bsX_01_TTDB_TT80_a.xml" becomes
                                    // "bsX_KHBS_01_1_TTDB_TT80_a.xml".
                                    newFileName_01 = newFileName_01.Replace("01_TTDB_TT80", "TTDB_TT80");
                                    // An existing target is kept, so runs after the first copy
                                    // nothing again.
                                    if (File.Exists(newFileName_01)) continue;

                                    string sourceFileName = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\KHBS_01_1_TT80_261.xml";
                                    File.Copy(sourceFileName, newFileName_01, false);
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        #endregion

    }
}
