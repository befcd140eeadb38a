/*
 * Writes a tax form sheet's values into an in-memory copy of an XML template and saves it under a
 * per-tax-code data folder. It also builds a "~"-separated barcode string from cells flagged
 * Encode="1", signs a user-chosen XML file with a certificate, and fills an export spreadsheet.
 * The save and barcode paths both pick a template from the global WinSettings state (menu ID,
 * KieuKHBS, sheet ID and version strings). Both then walk the children of /Sections, handling
 * static sections (Dynamic="0") apart from table sections. GetBarcodeFromTable flattens one table
 * for the barcode path. The export path writes static cells, then each table's header, rows and
 * footer, and then invokes "SetFPSpreadExp" by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FarPoint.Win.Spread;
using System.IO;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Business;
using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using TAX.HTKK.ComputeHash;
using System.Reflection;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {

        /// <summary>
        /// Picks a template file, fills its section nodes from the view and sInfo, stamps the root
        /// Version attribute, then writes the document as indented UTF-8. A failure inside one cell
        /// or section is logged and skipped, so the rest still saves. A failure outside those loops
        /// (template load, path building, writing) is logged and rethrown to the caller.
        /// </summary>
        public static void WinDoWorkSheetSave(SheetView sView, HTKKCMCSheetInfo sInfo)
        {

            try
            {
                // Template path is InterfaceTemplateXml + base name, then optionally "_" + a
                // version with its dots removed, then ".xml". For example, DataFile "TK01" with
                // VersionXML "2.0.1" gives "...TK01_201.xml".
                string FileName = "";
                // Menu "100_1" uses an unversioned template named only by DataFile.
                if (WinSettings.ToKhaiInfo.MenuID.Equals("100_1"))
                {
                    FileName = WinSettings.ToKhaiInfo.InterfaceTemplateXml + sInfo.DataFile + ".xml";
                }
                else
                {
                    // Declaration type "C", or the sheet named "Tờ khai", takes the VersionXML
                    // template. Every other sheet falls through to the KieuKHBS rules below.
                    if (WinSettings.TTPeriodInfo.LoaiToKhai.Equals("C") || sInfo.SheetName.Equals("Tờ khai"))
                    {
                        FileName = WinSettings.ToKhaiInfo.InterfaceTemplateXml + sInfo.DataFile + "_" + WinSettings.ToKhaiInfo.VersionXML.Replace(".", "") + ".xml";
                    }
                    else
                    {
                        // With KieuKHBS "3", the two KHBS sheet IDs map to fixed TT80 template
                        // names, versioned by VersionKBSXML. Any other sheet keeps DataFile with
                        // VersionXML.
                        if (WinSettings.ToKhaiInfo.KieuKHBS == "3")
                        {
                            if (sInfo.SheetID.Equals("01-KHBS"))
                                if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                                {
                                    FileName = WinSettings.ToKhaiInfo.InterfaceTemplateXml + "KHBS_01_TT80_DVT" + "_" + WinSettings.ToKhaiInfo.VersionKBSXML.Replace(".", "") + ".xml";
                                }
                                else
                                {
                                    FileName = WinSettings.ToKhaiInfo.InterfaceTemplateXml + "KHBS_01_TT80" + "_" + WinSettings.ToKhaiInfo.VersionKBSXML.Replace(".", "") + ".xml";
                                }
                            else if (sInfo.SheetID.Equals("01-1-KHBS"))
                                if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                                {
                                    FileName = WinSettings.ToKhaiInfo.InterfaceTemplateXml + "KHBS_01_1_TT80_DVT" + "_" + WinSettings.ToKhaiInfo.VersionKBSXML.Replace(".", "") + ".xml";
                                }
                                else
                                {
                                    FileName = WinSettings.ToKhaiInfo.InterfaceTemplateXml + "KHBS_01_1_TT80" + "_" + WinSettings.ToKhaiInfo.VersionKBSXML.Replace(".", "") + ".xml";
                                }
                            else
                            {
                                FileName = WinSettings.ToKhaiInfo.InterfaceTemplateXml + sInfo.DataFile + "_" + WinSettings.ToKhaiInfo.VersionXML.Replace(".", "") + ".xml";
                            }
                        }
                        else
                        {
                            // For the listed menus, a sheet not named "KHBS" uses VersionXML. The
                            // KHBS sheet, and every sheet under other menus, uses VersionKBSXML.
                            if ("30,I5,K9,K1,M7,K6,K8,73,55,71,31".Contains(WinSettings.MenuID)
                                && !sInfo.SheetName.Equals("KHBS"))
                            {
                                FileName = WinSettings.ToKhaiInfo.InterfaceTemplateXml + sInfo.DataFile + "_" + WinSettings.ToKhaiInfo.VersionXML.Replace(".", "") + ".xml";
                            }
                            else
                            {
                                FileName = WinSettings.ToKhaiInfo.InterfaceTemplateXml + sInfo.DataFile + "_" + WinSettings.ToKhaiInfo.VersionKBSXML.Replace(".", "") + ".xml";
                            }
                        }
                    }

                }
                // The template is loaded and edited in memory. It is saved to xmlFileSave further
                // down.
                HTKKCMCXML TemplateXML = new HTKKCMCXML(FileName);
                string sSheetName = sInfo.SheetName;

                // The children are copied into a List so the loop walks a fixed snapshot of the
                // sections taken before any binding edits the document.
                XmlNodeList myNodeList = TemplateXML.XDocument.SelectSingleNode("/Sections").ChildNodes;
                List<XmlNode> lstNodeList = new List<XmlNode>();
                for (int y = 0; y < myNodeList.Count; y++)
                {
                    lstNodeList.Add(myNodeList[y]);
                }

                for (int x = 0; x < lstNodeList.Count; x++)
                {
                    try
                    {
                        XmlNode mySection = lstNodeList[x];
                        // Children that are not elements named "Section" (comments, other tags)
                        // are skipped.
                        if (mySection.Name == "Section")
                        {
                            #region dynamic sectioncell
                            //-- Set value for static cell section
                            if (mySection.Attributes["Dynamic"].Value == "0")
                            {

                                // If a static section has no "Cells" child, this throws. The catch
                                // around the section logs the error and moves on to the next
                                // section.
                                XmlNodeList myCellList = mySection.SelectSingleNode("Cells").ChildNodes;
                                foreach (XmlNode myCell in myCellList)
                                {
                                    try
                                    {
                                        if (myCell.Attributes["Path"] != null)
                                        {
                                            string cellpath = myCell.Attributes["Path"].Value;
                                            // Scans every static cell for a matching Path.
                                            // Reference attributes are rewritten on each match,
                                            // but the scan stops only at the first match with a
                                            // non-empty value. So with duplicate paths a later
                                            // entry can rewrite the references, and an empty value
                                            // never clears the template's existing Value.
                                            for (int y = 0; y < sInfo.StaticCells.Count; y++)
                                            {
                                                try
                                                {
                                                    if (cellpath == sInfo.StaticCells[y].Path)
                                                    {
                                                        // Reads the displayed value at the template row and
                                                        // column, interpreted according to the cell's
                                                        // control type.
                                                        string myvalue = GeneralFunctions.GetValueCustom(sView, sInfo.StaticCells[y].CellTemplate.RowIndex, sInfo.StaticCells[y].CellTemplate.ColIndex, sInfo.StaticCells[y].Controltype);
                                                        // CellID becomes the letters returned for the
                                                        // column, an underscore, then the raw RowIndex. The
                                                        // template cell must already carry this attribute;
                                                        // otherwise the error is logged and the scan
                                                        // continues.
                                                        myCell.Attributes["CellID"].Value = HTKKFile.ColumnIndexToLetters(sInfo.StaticCells[y].CellTemplate.ColIndex) + "_" + sInfo.StaticCells[y].CellTemplate.RowIndex;
                                                        // The report, child, selected-value and parent
                                                        // references are written in the same letters_row
                                                        // form, and only when they are set.
                                                        if (sInfo.StaticCells[y].CellReport != null) myCell.Attributes["CellID2"].Value = HTKKFile.ColumnIndexToLetters(sInfo.StaticCells[y].CellReport.ColIndex) + "_" + sInfo.StaticCells[y].CellReport.RowIndex;
                                                        if (sInfo.StaticCells[y].ChildCell != null) myCell.Attributes["ChildCell"].Value = HTKKFile.ColumnIndexToLetters(sInfo.StaticCells[y].ChildCell.ColIndex) + "_" + sInfo.StaticCells[y].ChildCell.RowIndex;
                                                        if (sInfo.StaticCells[y].CellSelectedValue != null) myCell.Attributes["SelectedValue"].Value = HTKKFile.ColumnIndexToLetters(sInfo.StaticCells[y].CellSelectedValue.ColIndex) + "_" + sInfo.StaticCells[y].CellSelectedValue.RowIndex;
                                                        if (sInfo.StaticCells[y].ParentCell != null) myCell.Attributes["ParentCell"].Value = HTKKFile.ColumnIndexToLetters(sInfo.StaticCells[y].ParentCell.ColIndex) + "_" + sInfo.StaticCells[y].ParentCell.RowIndex;
                                                        // An empty value leaves the template's own Value
                                                        // untouched and keeps scanning for another entry
                                                        // with the same path.
                                                        if (!HTKKFormater.isNullString(myvalue))
                                                        {
                                                            myCell.Attributes["Value"].Value = myvalue;
                                                            break;
                                                        }
                                                    }
                                                }
                                                catch (Exception exx)
                                                {
                                                    // Logs the error and tries the next static-cell
                                                    // candidate.
                                                    HTKKFile.Log(MethodBase.GetCurrentMethod().Name, exx);
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                                    }
                                }
                            }
                            else //-- Set value for dynamic section
                            {
                                #region process table data

                                // Dynamic sections are tied to a table through their id and
                                // TableName attributes.
                                string sectionid = mySection.Attributes["id"].Value;
                                string tableName = mySection.Attributes["TableName"].Value;
                                //-- Get table value
                                HTKKCMCTableInfo tblinfo = sInfo.GetTable(sectionid, tableName);
                                //table info clone, su dung khi start data location row start > 0

                                HTKKCMCTableInfo tblinfoClone = tblinfo.Clone();
                                // When the table has a CellTableSTT or any header/footer static
                                // cells, the clone's data start row is replaced by the template's
                                // Location/DataLocationTemplateRowStart. The text is parsed with 0
                                // as the fallback. The original tblinfo keeps the sheet's own row
                                // position.
                                if (tblinfoClone.CellTableSTT != null || tblinfoClone.Header.StaticCells.Count > 0 || tblinfoClone.Footer.StaticCells.Count > 0)
                                {
                                    //--Start row data: => update new location
                                    XmlNode myLocation = mySection.SelectSingleNode("Location");
                                    if (myLocation != null)
                                    {
                                        XmlNode startRow = myLocation.SelectSingleNode("DataLocationTemplateRowStart");
                                        if (startRow != null)
                                        {
                                            tblinfoClone.Location.DataLocationTemplateRowStart = ConvertHelpers.ConvertToInt(startRow.InnerText.Trim(), 0);
                                        }
                                    }
                                }
                                // Copy taken before binding, so it stays an unbound pattern for
                                // the extra same-named tables inserted below.
                                XmlNode myDoctpl = mySection.Clone();
                                // When the test holds, binding receives the clone carrying the
                                // template row start as its second table. Otherwise it receives
                                // tblinfo twice.
                                if (tblinfo.CellTableSTT != null || tblinfoClone.Header.StaticCells.Count > 0 || tblinfoClone.Footer.StaticCells.Count > 0)
                                {
                                    TemplateXML.BindDataTableToTableNode(sView, mySection, tblinfo, tblinfoClone);
                                }
                                else TemplateXML.BindDataTableToTableNode(sView, mySection, tblinfo, tblinfo);
                                //--Bo sung phan table detail-child
                                for (int y = 0; y < sInfo.Tables.Count; y++)
                                {
                                    //Chi truong hop sectionid <> tableid & trung table name
                                    if (tableName == sInfo.Tables[y].TableName & sectionid != sInfo.Tables[y].TableID)
                                    {
                                        // Each other table with the same TableName but a different
                                        // TableID is added to this section, built from the unbound
                                        // copy. The single & evaluates both comparisons, which has
                                        // no side effect here.
                                        TemplateXML.InsertTableNode(sView, ref mySection, myDoctpl, sInfo.Tables[y], tblinfoClone);
                                    }
                                }
                                #endregion
                            }
                            #endregion
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure in one section is logged, and the loop continues with the next
                        // section.
                        HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                    }
                }

                // Set after all sections are bound, so the saved root always carries the current
                // ToKhaiInfo.Version.
                TemplateXML.XDocument.DocumentElement.SetAttribute("Version", WinSettings.ToKhaiInfo.Version);

                string xmlFileSave = "";
                // Output goes under DATAFILES\<mst>\. Menu "100_1" writes DataFile.xml directly;
                // other menus get their name from GetFileNameBySheet, using period info and
                // VersionXML.
                if (WinSettings.ToKhaiInfo.MenuID.Equals("100_1"))
                {
                    xmlFileSave = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + sInfo.DataFile + ".xml";
                }
                else
                {
                    xmlFileSave = GetFileNameBySheet(WinSettings.TTPeriodInfo, sInfo.DataFile, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", WinSettings.ToKhaiInfo.VersionXML);
                }

                // The writer truncates or creates the file at that path. The using block closes
                // the handle even if Save throws.
                using (System.Xml.XmlTextWriter writer = new XmlTextWriter(xmlFileSave, Encoding.UTF8))
                {
                    writer.Formatting = Formatting.Indented;
                    TemplateXML.XDocument.Save(writer);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                // Rethrown after logging so the caller can see that the save failed.
                throw ex;
            }
        }

        /// <summary>
        /// Returns "&lt;S{SheetID}&gt;...&lt;/S{SheetID}&gt;". Each static section with encoded
        /// cells adds "&lt;S&gt;v1~v2&lt;/S&gt;", and each dynamic section adds "&lt;S&gt;" +
        /// GetBarcodeFromTable(...) + "&lt;/S&gt;". On any error it logs and returns null.
        /// </summary>
        public static string WinDoWorkGetBarcodeFromSheet(SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                string result = "<S" + sInfo.SheetID + ">";
                // The default is DataFile_VersionXML, and only KHBS sheets are redirected. Under
                // KieuKHBS "3" the two KHBS IDs get the same TT80 names as the save path.
                // Otherwise a DataFile containing "KHBS" switches to VersionKBSXML.
                string xmlFile = string.Format("{0}{1}_{2}.xml", WinSettings.ToKhaiInfo.InterfaceTemplateXml, sInfo.DataFile, WinSettings.ToKhaiInfo.VersionXML.Replace(".", ""));
                if (WinSettings.ToKhaiInfo.KieuKHBS == "3")
                {
                    if (sInfo.SheetID == "01-1-KHBS")
                        if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                        {
                            xmlFile = string.Format("{0}{1}_{2}.xml", WinSettings.ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_1_TT80_DVT", WinSettings.ToKhaiInfo.VersionKBSXML.Replace(".", ""));
                        }
                        else
                        {
                            xmlFile = string.Format("{0}{1}_{2}.xml", WinSettings.ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_1_TT80", WinSettings.ToKhaiInfo.VersionKBSXML.Replace(".", ""));
                        }
                    else if (sInfo.SheetID == "01-KHBS")
                        if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                        {
                            xmlFile = string.Format("{0}{1}_{2}.xml", WinSettings.ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_TT80_DVT", WinSettings.ToKhaiInfo.VersionKBSXML.Replace(".", ""));
                        }
                        else
                        {
                            xmlFile = string.Format("{0}{1}_{2}.xml", WinSettings.ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_TT80", WinSettings.ToKhaiInfo.VersionKBSXML.Replace(".", ""));
                        }
                }
                else
                {
                    if (sInfo.DataFile.IndexOf("KHBS") > -1)
                        xmlFile = string.Format("{0}{1}_{2}.xml", WinSettings.ToKhaiInfo.InterfaceTemplateXml, sInfo.DataFile, WinSettings.ToKhaiInfo.VersionKBSXML.Replace(".", ""));
                }
                HTKKCMCXML TemplateXML = new HTKKCMCXML(xmlFile);
                string sSheetName = sInfo.SheetName;
                XmlNodeList myNodeList = TemplateXML.XDocument.SelectSingleNode("/Sections").ChildNodes;
                List<XmlNode> lstNodeList = new List<XmlNode>();
                for (int y = 0; y < myNodeList.Count; y++)
                {
                    lstNodeList.Add(myNodeList[y]);
                }

                for (int x = 0; x < lstNodeList.Count; x++)
                {
                    XmlNode mySection = lstNodeList[x];
                    if (mySection.Name == "Section")
                    {
                        #region
                        //-- Set value for static cell section
                        if (mySection.Attributes["Dynamic"].Value == "0")
                        {
                            // Only Cell elements with Encode="1" contribute. A static section with
                            // none adds nothing, not even "<S></S>".
                            XmlNodeList myCellList = mySection.SelectSingleNode("Cells").SelectNodes("Cell[@Encode='1']");
                            if (myCellList.Count > 0)
                            {
                                result += "<S>";
                                foreach (XmlNode myCell in myCellList)
                                {
                                    string sValue = "";
                                    // A cell with no Path, or with no matching static cell, adds
                                    // an empty string with no separator, so its slot vanishes. For
                                    // example, values "A", missing, "B" give "A~B~".
                                    string cellpath = myCell.Attributes["Path"] != null ? myCell.Attributes["Path"].Value : "";
                                    if (!string.IsNullOrEmpty(cellpath))
                                    {
                                        HTKKCMCCellInfo myCellX = sInfo.StaticCells.Find(c => c.Path == cellpath);
                                        if (myCellX != null)
                                        {
                                            // Each found cell adds its view value (read through
                                            // GetValueCustomMV, unlike the save path) followed by
                                            // "~".
                                            sValue = GeneralFunctions.GetValueCustomMV(sView, myCellX.CellTemplate.RowIndex, myCellX.CellTemplate.ColIndex, myCellX.Controltype) + "~";
                                        }
                                    }

                                    result += sValue;
                                }
                                // Drops the trailing separator, so "A~B~" becomes "A~B". If every
                                // cell was skipped, the text ends in "<S>" and nothing is removed.
                                if (result.Length > 0 && result[result.Length - 1] == '~') result = result.Substring(0, result.Length - 1);
                                result += "</S>";
                            }
                        }
                        else //-- Set value for dynamic section
                        {
                            string sectionid = mySection.Attributes["id"].Value;
                            string tableName = mySection.Attributes["TableName"].Value;
                            //-- Get table value
                            HTKKCMCTableInfo tblinfo = sInfo.GetTable(sectionid, tableName);
                            //trường hợp truyền barcode
                            result += "<S>" + GetBarcodeFromTable(sView, mySection, tblinfo, tblinfo,sInfo) + "</S>";
                        }
                        #endregion
                    }
                }
                // Mirrors the opening tag; for example, SheetID "01" gives "<S01>...</S01>".
                result += "</S" + sInfo.SheetID + ">";
                return result;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Concatenates the encoded header cells, then each data row's encoded RowInfo cells, then
        /// the encoded footer cells, each followed by "~". It then maps "True" to "x" and "False"
        /// to empty, and cuts the last character. On any error it logs and returns an empty string.
        /// </summary>
        public static string GetBarcodeFromTable(SheetView sView, XmlNode xmlTableNode, HTKKCMCTableInfo tableInfo, HTKKCMCTableInfo rootTableInfo, HTKKCMCSheetInfo sInfo)
        {
            try
            {

                string result = string.Empty;
                //Gan gia tri tren header
                if (xmlTableNode.SelectSingleNode("Header") != null)
                {
                    XmlNodeList myCellList = xmlTableNode.SelectSingleNode("Header").SelectNodes("Cell[@Encode='1']");

                    if (myCellList != null)
                    {
                        for (int i = 0; i < myCellList.Count; i++)
                        {
                            string sCellValue = "";
                            string cellpath = myCellList[i].Attributes["Path"] != null ? myCellList[i].Attributes["Path"].Value : "";
                            if (!string.IsNullOrEmpty(cellpath))
                            {
                                // Header values come from the stored Value on the table info, not
                                // from the view. A matched cell with an empty value still yields
                                // "~", keeping its slot; an unmatched path yields nothing.
                                HTKKCMCCellInfo myStaticCellInfo = tableInfo.Header.StaticCells.Find(x => x.Path == cellpath);
                                if (myStaticCellInfo != null)
                                {
                                    string value1 = myStaticCellInfo.Value;
                                    sCellValue = !string.IsNullOrEmpty(value1) ? value1 + "~" : "~";
                                }
                            }
                            result += sCellValue;
                        }

                    }
                }
                //Gan gia tri cho rowinfo
                XmlNodeList myCellInfoList = xmlTableNode.SelectNodes("RowInfo/Cell[@Encode='1']");
                List<HTKKCMCRowValue> lstRows = tableInfo.RowsValues;
                // RowsValues sets the row count, but values are re-read from the view. Data row i
                // sits at view row DataLocationTemplateRowStart + i.
                for (int i = 0; i < tableInfo.RowsValues.Count; i++)
                {
                    List<string> rowValue = tableInfo.RowsValues[i].RowValue;
                    // Under menu "57", a row whose first value does not convert to true is left
                    // out entirely.
                    if (WinSettings.MenuID == "57" && !ConvertHelpers.ConvertToBool(rowValue[0]))
                    {
                        continue;
                    }
                    //cell in row
                    for (int j = 0; j < myCellInfoList.Count; j++)
                    {
                        string sCellValue1 = "";
                        string cellpath = myCellInfoList[j].Attributes["Path"] != null ? myCellInfoList[j].Attributes["Path"].Value : "";
                        if (!string.IsNullOrEmpty(cellpath))
                        {
                            // A Path with no RowInfo match leaves cellInfo null, so this line
                            // throws. The catch then returns an empty string for the whole table.
                            HTKKCMCTableCellInfo cellInfo = tableInfo.RowsInfo.Cells.Find(x => x.Path == cellpath);
                            sCellValue1 = GeneralFunctions.GetValueCustom(sView, tableInfo.Location.DataLocationTemplateRowStart + i, cellInfo.CellTemplate.ColIndex, cellInfo.Controltype) + "~";
                        }
                        result += sCellValue1;
                    }
                }
                //Gan gia tri cho footer
                if (xmlTableNode.SelectSingleNode("Footer") != null)
                {
                    XmlNodeList myCellList = xmlTableNode.SelectSingleNode("Footer").SelectNodes("Cell[@Encode='1']");

                    if (myCellList != null)
                    {
                        for (int i = 0; i < myCellList.Count; i++)
                        {
                            string sCellValue = "";
                            string cellpath = myCellList[i].Attributes["Path"] != null ? myCellList[i].Attributes["Path"].Value : "";
                            if (!string.IsNullOrEmpty(cellpath))
                            {
                                HTKKCMCCellInfo cellInfo = tableInfo.Footer.StaticCells.Find(x => x.Path == cellpath);
                                // Footer values are read live from the view. As with rows, an
                                // unmatched path throws and the whole call returns an empty
                                // string.
                                sCellValue = GeneralFunctions.GetValueCustom(sView, cellInfo.CellTemplate.RowIndex, cellInfo.CellTemplate.ColIndex, cellInfo.Controltype) + "~";
                            }
                            result += sCellValue;
                        }
                    }
                }

                // Rewrites boolean text; for example, "True~False~5~" becomes "x~~5~".
                if (result.Contains("True") || result.Contains("False"))
                {
                    result = result.Replace("True", "x").Replace("False", "");
                }

                // Removes the final character, normally the trailing "~", so "x~~5~" gives "x~~5".
                // A result of length 0 or 1 gives an empty string, so a lone "~" returns "".
                return result.Length - 1 > 0 ? result.Substring(0, result.Length - 1) : string.Empty;

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return string.Empty;
            }

        }

        /// <summary>
        /// Prompts for a certificate until one matches the logged-in tax code and is currently
        /// valid. It then lets the user pick a tax-return XML, appends a signature, and offers to
        /// save a copy. Errors are logged and not rethrown.
        /// </summary>
        public static void WinDoWorkSignXml()
        {
            try
            {
                X509Certificate2 pCertificate = CA.CA_NORLELIO.GetCertificate();
                //check certificate
                while (pCertificate != null)
                {
                    if (string.IsNullOrEmpty(WinSettings.HTKKHeaderInfo.mst) | WinSettings.HTKKHeaderInfo.mst != CA.CA_NORLELIO.GetMaSoThueOfCA(pCertificate))
                    {
                        MessageBox.Show("Mã số thuế đăng nhập khác với mã số thuế của CA. Hãy kiểm tra lại.", "Thông báo");
                        pCertificate = CA.CA_NORLELIO.GetCertificate();
                        continue;
                    }
                    // Validity is checked against the local clock at this moment.
                    if (!CA.CA_NORLELIO.CheckValidDate(pCertificate, DateTime.Now))
                    {
                        MessageBox.Show("CA đã hết hiệu lực. Hãy kiểm tra lại.", "Thông báo");
                        pCertificate = CA.CA_NORLELIO.GetCertificate();
                        continue;
                    }
                    break;
                }
                if (pCertificate == null)
                {
                    return;
                }


                OpenFileDialog xmlOFD = new OpenFileDialog();
                xmlOFD.Filter = "Xml file (.xml) |*.xml";
                xmlOFD.Multiselect = false;
                xmlOFD.Title = "Chọn file cần ký";
                // Cancelling the open dialog ends the method. A file without HSoKhaiThue, or one
                // already holding CKyDTu, reopens the dialog. A suitable file is signed once, and
                // the loop then ends whether or not the save dialog is confirmed.
                while (true)
                {
                    if (xmlOFD.ShowDialog() == DialogResult.OK)
                    {
                        CA.XmlDsigEnveloping ms = new CA.XmlDsigEnveloping(true);
                        string filePath = xmlOFD.FileName;
                        // Builds the suggested output name; for example, "C:\x\tk.xml" gives "tk",
                        // and the save dialog proposes "tk_signed.xml".
                        string fileName = filePath.Substring(filePath.LastIndexOf('\\') + 1).Replace(".xml", "");
                        XmlDocument doc = new XmlDocument();
                        // With no resolver, Load does not fetch external DTDs or entities.
                        doc.XmlResolver = null;
                        doc.Load(filePath);
                        XmlNodeList hsothueList = doc.GetElementsByTagName("HSoKhaiThue");
                        if (hsothueList.Count > 0)
                        {

                            XmlNodeList nodeSigned = doc.GetElementsByTagName("CKyDTu");
                            if (nodeSigned.Count > 0)
                            {
                                MessageBox.Show("File bạn chọn là file đã ký. Hãy chọn lại.", "Thông báo");
                                continue;
                            }
                            XmlDocument tmpDoc = new XmlDocument();
                            // Marks the first HSoKhaiThue element with id "_NODE_TO_SIGN" on the
                            // same document that is passed to SignXml.
                            XmlAttribute att = doc.CreateAttribute("id");
                            att.Value = "_NODE_TO_SIGN";
                            XmlNode chungtu = hsothueList[0];
                            chungtu.Attributes.Append(att);
                            tmpDoc.LoadXml(chungtu.OuterXml);
                            // SignXml returns XML text. Its first CKyDTu element is imported into
                            // doc and appended as the last child of the root.
                            String sSignedDataBase64 = ms.SignXml(doc, pCertificate, "CKyDTu");
                            XmlDocument chuKyTmpDoc = new XmlDocument();
                            chuKyTmpDoc.LoadXml(sSignedDataBase64);
                            XmlNode chuky = doc.ImportNode(chuKyTmpDoc.GetElementsByTagName("CKyDTu")[0], true);
                            doc.DocumentElement.AppendChild(chuky);
                            SaveFileDialog xmlSFD = new SaveFileDialog();
                            xmlSFD.Title = "Lưu file";
                            xmlSFD.DefaultExt = "xml";
                            xmlSFD.Filter = "Xml file (.xml) |*.xml";
                            xmlSFD.FileName = fileName + "_signed.xml";
                            if (xmlSFD.ShowDialog() == DialogResult.OK)
                            {
                                // With PreserveWhitespace true, Save does not indent the output,
                                // so the signed content is written without reformatting.
                                doc.PreserveWhitespace = true;
                                doc.Save(xmlSFD.FileName);
                                MessageBox.Show("Ký điện tử thành công.", "Thông báo");
                            }
                            break;
                        }
                        else
                        {
                            MessageBox.Show("File xml dữ liệu không đúng cấu trúc. Hãy chọn lại.", "Thông báo");
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }



        /// <summary>
        /// Writes sheetInfos[i] into winFpExp.Sheets[i], skipping null entries, so the two must
        /// line up by index. Static cells go first, then each table's header, rows and footer, then
        /// the reflected SetFPSpreadExp call. Errors are logged and not rethrown, so the grid may
        /// be left partly filled.
        /// </summary>
        public static void SetFPSpreadExpExcel(FpSpread winFpForm, FpSpread winFpExp, List<HTKKCMCSheetInfo> sheetInfos)
        {
            try
            {
                //Set default value
                for (int i = 0; i < sheetInfos.Count; i++)
                {
                    if (sheetInfos[i] != null)
                    {
                        SheetView myView = winFpExp.Sheets[i];
                        // Unprotected so that every cell write below can land.
                        myView.Protect = false;
                        List<HTKKCMCCellInfo> myCells = sheetInfos[i].StaticCells;
                        for (int j = 0; j < myCells.Count; j++)
                        {
                            SetCellExportExcel(myView, myCells[j].CellTemplate.RowIndex, myCells[j].CellTemplate.ColIndex, myCells[j].Controltype, myCells[j].Value, myCells[j].DefaultValue);
                        }
                        List<HTKKCMCTableInfo> myTables = sheetInfos[i].Tables;
                        for (int j = 0; j < myTables.Count; j++)
                        {
                            for (int k = 0; k < myTables[j].Header.StaticCells.Count; k++)
                            {
                                SetCellExportExcel(myView, myTables[j].Header.StaticCells[k].CellTemplate.RowIndex, myTables[j].Header.StaticCells[k].CellTemplate.ColIndex, myTables[j].Header.StaticCells[k].Controltype, myTables[j].Header.StaticCells[k].Value, myTables[j].Header.StaticCells[k].DefaultValue);
                            }
                            var sInfo = sheetInfos[i];
                            // The key is SheetName concatenated with MenuID, matched exactly
                            // against the ';'-split list. For example, sheet "05-DS-TNCN" under
                            // menu "39" gives "05-DS-TNCN39". Listed sheets with more than 500
                            // rows go through BindDataLargeExport with layout suspended and
                            // auto-calculation off.
                            if ("05-1BK-QTT-TNCN33;05-2BK-QTT-TNCN33;05-3BK-QTT-TNCN33;05-DS-TNCN39;BC26/AC68;02TH95;01-1/BK-XSBHĐC31".Split(';').Contains(sInfo.SheetName + WinSettings.ToKhaiInfo.MenuID)
                                && sInfo.Tables[j].RowsValues.Count > 500)
                            {

                                myView.FpSpread.SuspendLayout();
                                myView.AutoCalculation = false;
                                WinSpreadProcess.BindDataLargeExport(myView, sInfo, j, null);
                                // Auto-calculation and layout are restored after the bulk bind.
                                myView.AutoCalculation = true;
                                myView.FpSpread.ResumeLayout();
                            }
                            else
                            {
                                // Row k goes to view row DataLocationTemplateRowStart + k, and
                                // RowInfo cell l takes RowValue[l]. Each RowValue must therefore
                                // hold at least as many entries as RowsInfo.Cells.
                                for (int k = 0; k < myTables[j].RowsValues.Count; k++)
                                {
                                    for (int l = 0; l < myTables[j].RowsInfo.Cells.Count; l++)
                                    {
                                        SetCellExportExcel(myView, myTables[j].Location.DataLocationTemplateRowStart + k, myTables[j].RowsInfo.Cells[l].CellTemplate.ColIndex, myTables[j].RowsInfo.Cells[l].Controltype, myTables[j].RowsValues[k].RowValue[l], myTables[j].RowsInfo.Cells[l].DefaultValue);
                                    }
                                }
                            }

                            for (int k = 0; k < myTables[j].Footer.StaticCells.Count; k++)
                            {
                                SetCellExportExcel(myView, myTables[j].Footer.StaticCells[k].CellTemplate.RowIndex, myTables[j].Footer.StaticCells[k].CellTemplate.ColIndex, myTables[j].Footer.StaticCells[k].Controltype, myTables[j].Footer.StaticCells[k].Value, myTables[j].Footer.StaticCells[k].DefaultValue);
                            }
                        }
                    }
                }
                // If a method named "SetFPSpreadExp" is found, it is invoked on
                // WinSettings.InstanceClass with the export grid, the sheet infos and the settings
                // objects. If it is not found, this step is skipped.
                var metod = GetMethod("SetFPSpreadExp");

                if (metod != null)
                {
                    metod.Invoke(WinSettings.InstanceClass, new object[] {
                        winFpExp,
                        sheetInfos,
                        WinSettings.TTPeriodInfo,
                        WinSettings.ToKhaiInfo,
                        WinSettings.TTinChung,
                        WinSettings.HTKKHeaderInfo
                    });
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);

            }
        }
    }
}
