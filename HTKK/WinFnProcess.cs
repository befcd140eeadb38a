/*
 * Loads a tax-form Excel template into a FarPoint spread, fills in the shared header values, and
 * builds per-form and per-sheet settings from menu XML. GetToKhaiInfo reads a menu node into an
 * HTKKCMCToKhaiInfo, including versions, folder, template paths and schema file name, then calls
 * GetHTKKSheetInfos. GetHTKKSheetInfos calls GetHTKKSheetInfo once for each Sheet element that
 * WinSettings.DicSheet lists. GetHTKKSheetInfo picks a saved data XML or a template XML to
 * describe that sheet, depending on LoaiToKhai, KieuKHBS and the menu ID. WinLoadFromFile opens
 * the template and then calls WinLoadTTinChungInfo. All of these read and write static WinSettings
 * members, so GetToKhaiInfo has to run before the sheet lookups that depend on the values it
 * stores.
 */
using System;
using System.IO;
using System.Xml;
using System.Linq;
using System.Data;
using System.Reflection;
using System.Diagnostics;
using System.Windows.Forms;
using System.Management;
using System.Collections.Generic;

using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Business;

namespace HTKK
{
    public partial class WinFnProcess
    {
        /// <summary>
        /// Both template opens in WinLoadFromFile pass this same flag value, so the main template
        /// and the KHBS template are read with the same options.
        /// </summary>
        private const ExcelOpenFlags TemplateOpenFlags = (ExcelOpenFlags)1024;

        /// <summary>
        /// Walks the public properties of HTKKCMCTTinChungInfo, takes their values from
        /// WinSettings.TTinChung, and writes each mapped one into the active sheet.
        /// </summary>
        public static void WinLoadTTinChungInfo(string maSothue, FpSpread winFpSpread)
        {
            try
            {
                // Every write below goes through ActiveSheet, so making the last sheet active is
                // what sends the values to the last sheet.
                winFpSpread.ActiveSheetIndex = winFpSpread.Sheets.Count - 1;
                foreach (System.Reflection.PropertyInfo propInfo in typeof(HTKKCMCTTinChungInfo).GetProperties())
                {
                    // Only properties named as keys in DictTTinChung are written; the dictionary
                    // value is the cell index handed to WinSetValueByIndex.
                    if (WinSettings.DictTTinChung.ContainsKey(propInfo.Name))
                    {
                        // A null property value makes ToString throw, and the catch below then
                        // logs the error and skips the remaining properties and the recalculation.
                        object value = propInfo.GetValue(WinSettings.TTinChung, null);
                        // The "mst" value goes through FillMstHeader instead of a single indexed
                        // cell write.
                        if (propInfo.Name == "mst")
                            WinSpreadProcess.FillMstHeader(winFpSpread.ActiveSheet, value.ToString());
                        else
                            WinSpreadProcess.WinSetValueByIndex(winFpSpread.ActiveSheet, WinSettings.DictTTinChung[propInfo.Name], value.ToString());
                    }
                }

                // Recalculation runs on sheet 0 only after all writes, so formulas there see the
                // new values.
                if (winFpSpread != null && winFpSpread.Sheets.Count > 0)
                    winFpSpread.Sheets[0].RecalculateAll();
            }
            catch (Exception ex)
            {
                // Errors are only logged here, and the caller gets no signal that the fill stopped
                // part way.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Returns the result of opening the main template. The optional KHBS sheet swap and the
        /// header fill do not change that result, and any exception shows message "0105" and
        /// returns false.
        /// </summary>
        public static bool WinLoadFromFile(FpSpread winFpSpread, string TemplateFile)
        {
            try
            {
                // Load Template  
                bool res = false;

                // Removes controls hosted on the spread before a new workbook is opened into it.
                winFpSpread.Controls.Clear();
                // The stopwatch covers the template open and the optional KHBS sheet swap, and the
                // elapsed milliseconds go to LogRun.
                Stopwatch sw = Stopwatch.StartNew();
                sw.Reset();
                sw.Start();
                res = winFpSpread.OpenExcel(TemplateFile, TemplateOpenFlags);
                // The KHBS sheets are replaced only when KieuKHBS is "3" and LoaiToKhai is "B",
                // and only if the main open succeeded.
                if (WinSettings.ToKhaiInfo.KieuKHBS == "3" && WinSettings.TTPeriodInfo.LoaiToKhai == "B")//26/3/2015
                {
                    if (res)
                    {
                        string KHBS_Path = "";
                        FpSpread f2 = new FpSpread();
                        // This is String.Contains on the joined list, so any MenuID that is a
                        // substring of it matches, for example "I7".
                        if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                            KHBS_Path = TemplateFile.Replace(WinSettings.ToKhaiInfo.FolderName, "KHBS_TT80_DVT");
                        else
                            KHBS_Path = TemplateFile.Replace(WinSettings.ToKhaiInfo.FolderName, "KHBS_TT80");
                        // The version suffix is swapped with dots removed. With VersionXML "2.0.1"
                        // and VersionKBSXML "2.0.2", a path ending in "FOLDER\TK_201.xls" becomes
                        // "KHBS_TT80\TK_202.xls".
                        KHBS_Path = KHBS_Path.Replace(WinSettings.ToKhaiInfo.VersionXML.Replace(".", "") + ".xls", WinSettings.ToKhaiInfo.VersionKBSXML.Replace(".", "") + ".xls");
                        // When the KHBS template is missing, the main template is kept unchanged
                        // and res stays true.
                        if (File.Exists(KHBS_Path))
                        {
                            bool b = f2.OpenExcel(KHBS_Path, TemplateOpenFlags);
                            if (b)
                            {
                                // The KHBS file's second sheet replaces the second-to-last sheet
                                // and its first sheet replaces the third-to-last. The last sheet,
                                // which WinLoadTTinChungInfo fills, is left alone, and this needs
                                // at least three sheets in the main template and two in the KHBS
                                // file.
                                winFpSpread.Sheets[winFpSpread.Sheets.Count - 2] = f2.Sheets[1];
                                winFpSpread.Sheets[winFpSpread.Sheets.Count - 3] = f2.Sheets[0];
                                f2 = null;
                            }
                        }
                    }
                }
                sw.Stop();
                long elapsed = sw.ElapsedMilliseconds;
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "Load Template - " + elapsed);
                // The non-short-circuit & evaluates both sides. The else branch runs both for the
                // "HEADER" folder and when the open failed.
                if (res & WinSettings.ToKhaiInfo.FolderName != "HEADER")
                {
                    WinLoadTTinChungInfo(WinSettings.HTKKHeaderInfo.mst, winFpSpread);
                }
                else
                {
                    // Cell indexes are zero-based, so this is the second row and twentieth column
                    // of the first sheet.
                    winFpSpread.Sheets[0].Cells[1, 19].Text = WinSettings.HTKKHeaderInfo.mst;
                }
                return res;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                // The message box is modal, so the false return reaches the caller only after the
                // user closes it.
                frmMessage msg = new frmMessage("0105", "3", "3", "Thông báo");
                msg.ShowDialog();
                return false;
            }
        }

        /// <summary>
        /// Linear search returning the first cell whose template position matches, or null. The
        /// template stores one-based positions while the arguments are zero-based, so iRow 0 and
        /// iCol 2 match RowIndex 1 and ColIndex 3.
        /// </summary>
        public static HTKKCMCCellInfo GetStaticCell(int iRow, int iCol, List<HTKKCMCCellInfo> ListStaticCells)
        {
            HTKKCMCCellInfo cell = null;
            try
            {
                foreach (HTKKCMCCellInfo c in ListStaticCells)
                {
                    if (c.CellTemplate.RowIndex == iRow + 1 && c.CellTemplate.ColIndex == iCol + 1)
                    {
                        cell = c;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // A null element in the list makes the property access throw, which is logged and
                // reported as no match.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
            return cell;
        }

        /// <summary>
        /// Builds the settings for the i-th Sheet element in three steps: copy the attributes,
        /// choose which XML file describes the sheet, then load the cell details from a template or
        /// from saved data. IsReadDataFile records which of the two was used. Along the way it can
        /// also set TieuMucHachToanVal and NgayLapKHBS on periodInfo.
        /// </summary>
        public static HTKKCMCSheetInfo GetHTKKSheetInfo(HTKKCMCToKhaiInfo ToKhaiInfo, XmlNodeList elemList, int i, bool getTemplate, HTKKPeriodInfo periodInfo)
        {
            try
            {
                // DataFile serves two purposes: it builds the saved-data file name, and it names
                // the template XML when no saved data is used.
                string DataFile = elemList[i].Attributes["DataFile"] == null ? "" : elemList[i].Attributes["DataFile"].Value;
                // Missing attributes become empty strings, except CoDieuChinhSoLieu, which
                // defaults to -1 and goes through int.Parse when present. SheetIndex is the
                // element position i.
                HTKKCMCSheetInfo SheetInfo = new HTKKCMCSheetInfo()
                {
                    SheetID = elemList[i].Attributes["ID"] == null ? "" : elemList[i].Attributes["ID"].Value,
                    SheetName = elemList[i].Attributes["SheetName"] == null ? "" : elemList[i].Attributes["SheetName"].Value,
                    Caption = elemList[i].Attributes["Caption"] == null ? "" : elemList[i].Attributes["Caption"].Value,
                    DataFile = DataFile,
                    Active = elemList[i].Attributes["Active"] == null ? "" : elemList[i].Attributes["Active"].Value,
                    SheetIndex = short.Parse(i.ToString()),
                    ShowSearchButton = elemList[i].Attributes["ShowSearchButton"] == null ? "" : elemList[i].Attributes["ShowSearchButton"].Value,
                    ShowTaiBangKeButton = elemList[i].Attributes["ShowTaiBangKeButton"] == null ? "" : elemList[i].Attributes["ShowTaiBangKeButton"].Value,
                    strPrintBarcode = elemList[i].Attributes["PrintBarCode"] == null ? "" : elemList[i].Attributes["PrintBarCode"].Value,
                    XMLnode = elemList[i].Attributes["XMLnode"] == null ? "" : elemList[i].Attributes["XMLnode"].Value,
                    CoDieuChinhSoLieu = elemList[i].Attributes["CoDieuChinhSoLieu"] == null ? -1 : int.Parse(elemList[i].Attributes["CoDieuChinhSoLieu"].Value),
                    RowTTDLT = elemList[i].Attributes["RowTTDLT"] == null ? "" : elemList[i].Attributes["RowTTDLT"].Value,
                    RowBreakPage = elemList[i].Attributes["RowBreakPage"] == null ? "" : elemList[i].Attributes["RowBreakPage"].Value
                };
                // Set only when the lookup for the comma-listed menus falls all the way back to a
                // template XML. It later forces IsReadDataFile to false even though that file
                // exists.
                bool changeFileNameFrom27To28 = false;
                string XmlFile = "";
                // Computed for every sheet because the GetFileNameLoadKhbsNew lookups below take
                // this name instead of DataFile.
                string fileName = WinDoWorkEvent.GetFileNameBySheetNew(WinSettings.TTPeriodInfo, DataFile, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", ToKhaiInfo.VersionXML);
                // Menu "100_1" always uses Header.xml from the taxpayer's folder under DATAFILES.
                if (ToKhaiInfo.MenuID.Equals("100_1"))
                {
                    XmlFile = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + "Header.xml";
                }
                else if (periodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS.Equals(""))
                {
                    // The doubled negation means MenuID occurs in the tilde list. An empty MenuID
                    // also counts, because IndexOf of an empty string returns 0.
                    if (!("N7~M1~M2~C6~C7~T5~H4~O1~O2~O3~O4~O5~O6".IndexOf(WinSettings.MenuID) < 0))
                    {
                        // The first lookup passes true. If that file does not exist, the lookups
                        // below retry with other arguments.
                        XmlFile = WinDoWorkEvent.GetFileNameLoadKhbsNew(WinSettings.TTPeriodInfo, fileName, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", true);
                    }
                    else
                        XmlFile = WinDoWorkEvent.GetFileNameLoadKhbs(WinSettings.TTPeriodInfo, DataFile, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", true);
                    if (!File.Exists(XmlFile))
                    {
                        // Here the test is inverted: every MenuID not found in "N7~" retries
                        // through GetFileNameLoadKhbsNew with false, while N7 falls back to its
                        // template XML at VersionKBSXML.
                        if ("N7~".IndexOf(WinSettings.MenuID) < 0)
                            XmlFile = WinDoWorkEvent.GetFileNameLoadKhbsNew(WinSettings.TTPeriodInfo, fileName, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", false);
                        else
                            XmlFile = GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, DataFile, ToKhaiInfo.VersionKBSXML, "xml");
                    }
                }
                else if (periodInfo.LoaiToKhai == "B" && "30,I5,K9,K1,M7,K6,K8,73,55,71,31".Contains(WinSettings.MenuID) && i > 0)
                {
                    // Reached for "B" only when KieuKHBS is non-empty, because the branch above
                    // took the empty case. The MenuID must also be in the comma list and the sheet
                    // must not be the first. The order tried is the true lookup, then the false
                    // lookup, then the template XML.
                    if (!("N7~M1~M2~C6~C7~T5~H4~O1~O2~O3~O4~O5~O6".IndexOf(WinSettings.MenuID) < 0))
                    {
                        XmlFile = WinDoWorkEvent.GetFileNameLoadKhbsNew(WinSettings.TTPeriodInfo, fileName, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", true);
                    }
                    else
                        XmlFile = WinDoWorkEvent.GetFileNameLoadKhbs(WinSettings.TTPeriodInfo, DataFile, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", true);
                    if (!File.Exists(XmlFile))
                    {
                        if (!("N7~M1~M2~C6~C7~T5~H4~O1~O2~O3~O4~O5~O6".IndexOf(WinSettings.MenuID) < 0))
                            XmlFile = WinDoWorkEvent.GetFileNameLoadKhbsNew(WinSettings.TTPeriodInfo, fileName, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", false);
                        else
                            XmlFile = WinDoWorkEvent.GetFileNameLoadKhbs(WinSettings.TTPeriodInfo, DataFile, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", false);
                        // As a last resort the template XML is used, at VersionKBSXML when
                        // DataFile contains "KHBS" and at VersionXML otherwise.
                        if (!File.Exists(XmlFile))
                        {
                            if (DataFile.Contains("KHBS"))
                                XmlFile = GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, DataFile, ToKhaiInfo.VersionKBSXML, "xml");
                            else
                                XmlFile = GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, DataFile, ToKhaiInfo.VersionXML, "xml");
                            // Marks XmlFile as a template so it is not treated as the taxpayer's
                            // saved data below.
                            changeFileNameFrom27To28 = true;
                        }
                    }
                }
                else if (periodInfo.LoaiToKhai == "T")
                {
                    // For "T", the same true lookup is tried first; if it finds nothing, non-N7
                    // menus fall back to the per-sheet data file name.
                    if (!("N7~M1~M2~C6~C7~T5~H4~O1~O2~O3~O4~O5~O6".IndexOf(WinSettings.MenuID) < 0))
                        XmlFile = WinDoWorkEvent.GetFileNameLoadKhbsNew(WinSettings.TTPeriodInfo, fileName, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", true);
                    else
                        XmlFile = WinDoWorkEvent.GetFileNameLoadKhbs(WinSettings.TTPeriodInfo, DataFile, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", true);
                    if (!File.Exists(XmlFile))
                    {
                        // This fallback uses VersionXML, while N7 goes straight to its template
                        // XML at VersionKBSXML.
                        if (WinSettings.MenuID != "N7")
                            XmlFile = WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, DataFile, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", ToKhaiInfo.VersionXML);
                        else
                            XmlFile = GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, DataFile, ToKhaiInfo.VersionKBSXML, "xml");
                    }
                }
                else
                {
                    // Every remaining case uses the per-sheet data file name. That includes "B"
                    // with a non-empty KieuKHBS on the first sheet, or with a menu outside the
                    // comma list.
                    XmlFile = WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, DataFile, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", ToKhaiInfo.VersionXML);
                }
                // When getTemplate is set, the chosen XmlFile is ignored and the sheet is always
                // described from its template XML.
                if (getTemplate)
                {
                    // Sheet IDs "KHBS", "01-KHBS" and "01-1-KHBS" use VersionKBSXML, and all other
                    // sheets use VersionXML.
                    string version = ToKhaiInfo.VersionXML;
                    if (SheetInfo.SheetID.Equals("KHBS"))
                        version = ToKhaiInfo.VersionKBSXML;
                    if (SheetInfo.SheetID.Equals("01-KHBS"))
                        version = ToKhaiInfo.VersionKBSXML;
                    if (SheetInfo.SheetID.Equals("01-1-KHBS"))
                        version = ToKhaiInfo.VersionKBSXML;

                    //03/06/TT80
                    if (SheetInfo.SheetID.Equals("01-KHBS"))
                    {
                        // The two TT80 sheet IDs use fixed template names, with the "_DVT" variant
                        // chosen by the same substring test as in WinLoadFromFile.
                        if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                            SheetInfo.GetDetailSheetInfo(GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_TT80_DVT", version, "xml"));
                        else
                            SheetInfo.GetDetailSheetInfo(GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_TT80", version, "xml"));
                    }
                    else if (SheetInfo.SheetID.Equals("01-1-KHBS"))
                    {
                        if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                            SheetInfo.GetDetailSheetInfo(GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_1_TT80_DVT", version, "xml"));
                        else
                            SheetInfo.GetDetailSheetInfo(GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_1_TT80", version, "xml"));
                    }
                    else
                    {
                        SheetInfo.GetDetailSheetInfo(GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, DataFile, version, "xml"));
                    }
                    // Marks the details as template content, not saved taxpayer data.
                    SheetInfo.IsReadDataFile = false;
                }
                else if (File.Exists(XmlFile))
                {
                    // The details count as saved data unless the file came from the template
                    // fallback above.
                    SheetInfo.IsReadDataFile = true;
                    if (changeFileNameFrom27To28)
                        SheetInfo.IsReadDataFile = false;
                    SheetInfo.GetDetailSheetInfo(XmlFile);
                    // The file is opened a second time as a document only to read attributes of
                    // the root Sections element.
                    HTKKCMCXML XmlObject = new HTKKCMCXML(XmlFile);
                    XmlNode XmlSection = XmlObject.XDocument.SelectSingleNode("/Sections");
                    // Only the first sheet, and only while bTimKiem is set, can supply
                    // tieuMucHachToan. It is copied only when the current value is empty, so an
                    // existing value wins.
                    if (i == 0 & WinSettings.bTimKiem)
                    {
                        if (periodInfo.TieuMucHachToanVal == "")
                            if (!(XmlSection.Attributes["tieuMucHachToan"] == null))
                                periodInfo.TieuMucHachToanVal = XmlSection.Attributes["tieuMucHachToan"].Value;
                    }
                    // The KHBS date is taken from the first KHBS sheet read while it is still
                    // empty, using cell Path1, or PathB47 for menus "01" and "I5". Both period
                    // objects get the same value, and it may be empty.
                    if (HTKKFormater.isNullString(periodInfo.NgayLapKHBS) && SheetInfo.SheetID.Contains("KHBS") && periodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS != "3")
                    {
                        string SingedDate = HTKKFile.GetValueByAttributes(XmlFile, "/Sections/Section/Cells/Cell[@Path='Path1']");

                        if (WinSettings.MenuID == "01" || WinSettings.MenuID == "I5")
                            SingedDate = HTKKFile.GetValueByAttributes(XmlFile, "/Sections/Section/Cells/Cell[@Path='PathB47']");

                        periodInfo.NgayLapKHBS = SingedDate;
                        WinSettings.TTPeriodInfo.NgayLapKHBS = SingedDate;
                    }

                    // For KieuKHBS "3", the date comes from the sheet named "01-KHBS" and is
                    // stored only when non-empty. The branch above can store an empty value
                    // instead.
                    if (HTKKFormater.isNullString(periodInfo.NgayLapKHBS) && SheetInfo.SheetName == "01-KHBS" && periodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
                    {
                        string SingedDate = HTKKFile.GetValueByAttributes(XmlFile, "/Sections/Section/Cells/Cell[@Path='PL01_KHBS/Muc_A/Muc_I/Muc_3/ct3a_1']");
                        if (!string.IsNullOrEmpty(SingedDate))
                        {
                            periodInfo.NgayLapKHBS = SingedDate;
                            WinSettings.TTPeriodInfo.NgayLapKHBS = SingedDate;
                        }
                    }
                }
                else
                {
                    // No saved data and no fallback file exists, so the sheet is built from
                    // earlier data or from a template.
                    if (periodInfo.LoaiToKhai == "B")
                    {
                        SheetInfo.IsReadDataFile = false;
                        // This KieuKHBS check reads the attribute straight from
                        // WinSettings.xmlMenuNode, not from ToKhaiInfo.
                        if ((WinSettings.xmlMenuNode.Attributes["KieuKHBS"] == null ? "" : WinSettings.xmlMenuNode.Attributes["KieuKHBS"].Value) != "3")
                        {
                            // The first sheet is replaced entirely by a copy of
                            // WinSettings.KHBS_LanTruoc, which discards the attributes read above.
                            if (i == 0)
                                SheetInfo = new HTKKCMCSheetInfo(WinSettings.KHBS_LanTruoc);
                            else
                            {
                                SheetInfo.GetDetailSheetInfo(GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, DataFile, ToKhaiInfo.VersionKBSXML, "xml"));
                            }
                        }
                        else
                        {
                            //26/3/2015
                            if (!SheetInfo.SheetID.Contains("KHBS"))
                            {
                                // A sheet without "KHBS" in its ID copies the earlier sheet at the
                                // same index when ReadSheet_LanTruoc returns one. Otherwise it
                                // uses the template at VersionXML.
                                HTKKCMCSheetInfo vSheetInfo = ReadSheet_LanTruoc((short)i);
                                if (vSheetInfo != null)
                                    SheetInfo = new HTKKCMCSheetInfo(vSheetInfo);
                                else
                                {
                                    SheetInfo.GetDetailSheetInfo(GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, DataFile, ToKhaiInfo.VersionXML, "xml"));
                                }
                            }
                            else
                            {
                                // This uses the same TT80 template mapping as the getTemplate
                                // branch, but always at VersionKBSXML.
                                if (SheetInfo.SheetID.Equals("01-KHBS"))
                                {
                                    if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                                        SheetInfo.GetDetailSheetInfo(GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_TT80_DVT", ToKhaiInfo.VersionKBSXML, "xml"));
                                    else
                                        SheetInfo.GetDetailSheetInfo(GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_TT80", ToKhaiInfo.VersionKBSXML, "xml"));
                                }
                                else if (SheetInfo.SheetID.Equals("01-1-KHBS"))
                                {
                                    if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                                        SheetInfo.GetDetailSheetInfo(GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_1_TT80_DVT", ToKhaiInfo.VersionKBSXML, "xml"));
                                    else
                                        SheetInfo.GetDetailSheetInfo(GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_1_TT80", ToKhaiInfo.VersionKBSXML, "xml"));
                                }
                                else
                                {
                                    SheetInfo.GetDetailSheetInfo(GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, DataFile, ToKhaiInfo.VersionKBSXML, "xml"));
                                }
                            }
                        }
                    }
                    else
                    {
                        // For a type other than "B" with no file found, the template at VersionXML
                        // describes the sheet and no saved data is marked.
                        SheetInfo.GetDetailSheetInfo(GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, DataFile, ToKhaiInfo.VersionXML, "xml"));
                        SheetInfo.IsReadDataFile = false;
                    }
                }

                // Any exception makes this return null, and GetHTKKSheetInfos then stores that
                // null like a skipped sheet.
                return SheetInfo;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Builds the form settings from one menu node and copies KieuKHBS and the versions into
        /// WinSettings. It finishes by appending sheet settings. If an exception occurs, it returns
        /// whatever was filled in up to that point.
        /// </summary>
        public static HTKKCMCToKhaiInfo GetToKhaiInfo(XmlNode xmlNode, HTKKPeriodInfo periodInfo)
        {
            HTKKCMCToKhaiInfo _ToKhaiInfo = new HTKKCMCToKhaiInfo();
            try
            {
                _ToKhaiInfo = new HTKKCMCToKhaiInfo();
                XmlDocument xmlDocument = new XmlDocument();
                // The node is copied into its own document so that "/Menu" is evaluated with the
                // node as root. The loop below therefore runs only when the node is a Menu
                // element, and at most once.
                xmlDocument.LoadXml(xmlNode.OuterXml);

                // ID is the only attribute read without a null check. If it is missing, the catch
                // logs the error and an empty info object is returned.
                _ToKhaiInfo.MenuID = xmlNode.Attributes["ID"].Value;
                _ToKhaiInfo.ParentID = xmlNode.Attributes["ParentID"] == null ? "" : xmlNode.Attributes["ParentID"].Value;
                _ToKhaiInfo.SignNode = xmlNode.Attributes["SignNode"] == null ? "" : xmlNode.Attributes["SignNode"].Value;
                _ToKhaiInfo.NopTheoTinhCQT = xmlNode.Attributes["NopTheoTinhCQT"] == null ? "" : xmlNode.Attributes["NopTheoTinhCQT"].Value;

                XmlNodeList xmlList = xmlDocument.SelectNodes("/Menu");
                string XsdSchema = string.Empty;

                foreach (XmlNode node in xmlList)
                {
                    //Thông tin tờ khai
                    string Caption = node.Attributes["Caption"].Value;
                    _ToKhaiInfo.Caption = Caption;
                    string MoTaBieuMau = node.Attributes["MoTaBieuMau"] == null ? "" : node.Attributes["MoTaBieuMau"].Value;
                    _ToKhaiInfo.MoTaBieuMau = MoTaBieuMau;
                    string MaFile = node.Attributes["MaFile"] == null ? "" : node.Attributes["MaFile"].Value;
                    _ToKhaiInfo.MaFile = MaFile;
                    string MaToKhai = node.Attributes["MaToKhai"] == null ? "" : node.Attributes["MaToKhai"].Value;
                    _ToKhaiInfo.MaToKhai = MaToKhai;

                    _ToKhaiInfo.UseDate = node.Attributes["UseDate"] == null ? "" : node.Attributes["UseDate"].Value;//MonthYear
                    // The value is stored in WinSettings.ToKhaiInfo as well, because
                    // GetHTKKSheetInfo reads KieuKHBS from there and not from the object built
                    // here.
                    WinSettings.ToKhaiInfo.KieuKHBS = _ToKhaiInfo.KieuKHBS = node.Attributes["KieuKHBS"] == null ? "" : node.Attributes["KieuKHBS"].Value;//Them param "KieuKHBS" 13/02/2015
                    //Các phiên bản
                    if (!string.IsNullOrEmpty(periodInfo.VersionXML))
                        _ToKhaiInfo.VersionXML = periodInfo.VersionXML;

                    // Empty when the menu has no VersionXML attribute. This value is the one
                    // copied into WinSettings below.
                    string VersionXML = node.Attributes["VersionXML"] == null ? "" : node.Attributes["VersionXML"].Value;
                    _ToKhaiInfo.VersionXML = VersionXML;
                    string VersionKBSXML = node.Attributes["VersionKHBS"] == null ? "" : node.Attributes["VersionKHBS"].Value;
                    _ToKhaiInfo.VersionKBSXML = VersionKBSXML;
                    string TenToKhai = node.Attributes["TenToKhai"] == null ? "" : node.Attributes["TenToKhai"].Value;
                    _ToKhaiInfo.TenToKhai = TenToKhai;

                    //Thông tin bắt buộc
                    XsdSchema = node.Attributes["XsdSchema"] == null ? string.Empty : node.Attributes["XsdSchema"].Value;
                    //Thông tin chung
                    xmlList = xmlDocument.SelectNodes("/Menu/Validity");
                    // With several Validity children, the values of the last one remain.
                    foreach (XmlNode nodeChildren in xmlList)
                    {
                        _ToKhaiInfo.FolderName = nodeChildren.Attributes["FolderName"] == null ? "" : nodeChildren.Attributes["FolderName"].Value;
                        _ToKhaiInfo.StartDate = nodeChildren.Attributes["StartDate"] == null ? "" : nodeChildren.Attributes["StartDate"].Value;
                        _ToKhaiInfo.EndDate = nodeChildren.Attributes["EndDate"] == null ? "" : nodeChildren.Attributes["EndDate"].Value;
                    }

                    // Menu "100_1" gets no data-file suffix or export file name.
                    if (_ToKhaiInfo.MenuID != "100_1")
                    {
                        _ToKhaiInfo.DataFileNameSaveExtend = GetDataFileNameExtend(periodInfo);
                        _ToKhaiInfo.FileNameExport = GetFileNameToSave(_ToKhaiInfo, periodInfo, WinSettings.HTKKHeaderInfo);
                    }

                    _ToKhaiInfo.InterfaceIni = HTKKConfig.INTERFACE_INI + @"\" + _ToKhaiInfo.FolderName;
                    _ToKhaiInfo.InterfaceTemplateExcel = GetInterfaceTemplateExcel(_ToKhaiInfo);
                    _ToKhaiInfo.InterfaceTemplateValidate = GetInterfaceTemplateValidate(_ToKhaiInfo);
                    _ToKhaiInfo.InterfaceTemplateXml = GetInterfaceTemplateXml(_ToKhaiInfo);
                    _ToKhaiInfo.InterfaceTemplateKBSXml = GetInterfaceTemplateKBSXml(_ToKhaiInfo);
                    _ToKhaiInfo.ReportTemplates = GetReportTemplatesExcel(_ToKhaiInfo);

                    // Copying the versions into WinSettings here is what makes them available to
                    // GetHTKKSheetInfos and WinLoadFromFile.
                    _ToKhaiInfo.Version = HTKKConfig.VERSION;
                    WinSettings.TTPeriodInfo.VersionXML = _ToKhaiInfo.VersionXML;
                    WinSettings.ToKhaiInfo.VersionXML = _ToKhaiInfo.VersionXML;
                    WinSettings.ToKhaiInfo.VersionKBSXML = _ToKhaiInfo.VersionKBSXML;

                    // The KHBS schema is used when LoaiToKhai is not "C", MenuID is not found in
                    // the list, and KieuKHBS is non-empty. With XMLSCHEMA "X", XsdSchema "A" and
                    // VersionKBSXML "2.0.1", the result is "X\KHBS_A_201.xsd". An empty XsdSchema
                    // gives an empty name.
                    if (!periodInfo.LoaiToKhai.Equals("C") && "31;30;39;33;28;M2".IndexOf(WinSettings.MenuID) == -1 && _ToKhaiInfo.KieuKHBS != "")
                    {
                        _ToKhaiInfo.XsdFileName = string.IsNullOrEmpty(XsdSchema) ? string.Empty : string.Format(@"{0}\KHBS_{1}_{2}.xsd", HTKKConfig.XMLSCHEMA, XsdSchema, _ToKhaiInfo.VersionKBSXML.Replace(".", ""));
                    }
                    else
                    {
                        _ToKhaiInfo.XsdFileName = string.IsNullOrEmpty(XsdSchema) ? string.Empty : string.Format(@"{0}\{1}_{2}.xsd", HTKKConfig.XMLSCHEMA, XsdSchema, _ToKhaiInfo.VersionXML.Replace(".", ""));
                    }
                    // Sheet settings are read from WinSettings.xmlMenuNode, not from the xmlNode
                    // argument, and are appended to this object's SheetInfos.
                    GetHTKKSheetInfos(_ToKhaiInfo, false, periodInfo);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            return _ToKhaiInfo;
        }
        
        /// <summary>
        /// Adds one SheetInfos entry per Sheet element, using null for sheets that IsWorking
        /// rejects, so list positions match element positions. Entries are appended, so a second
        /// call on the same object adds a second set.
        /// </summary>
        public static void GetHTKKSheetInfos(HTKKCMCToKhaiInfo toKhaiInfo, bool getTemplate, HTKKPeriodInfo periodInfo)
        {
            try
            {
                XmlNodeList elemList = null;
                XmlDocument xmlDoc = new XmlDocument();

                xmlDoc.LoadXml(WinSettings.xmlMenuNode.OuterXml);

                // GetElementsByTagName finds Sheet elements at any depth under the menu, in
                // document order, which is the order of i.
                elemList = xmlDoc.GetElementsByTagName("Sheet");
                for (int i = 0; i < elemList.Count; i++)
                {
                    // A Sheet element without a SheetName attribute throws here. The catch then
                    // leaves SheetInfos holding only the entries added before it.
                    if (IsWorking(elemList[i].Attributes["SheetName"].Value))//25/08/TT80
                    {
                        HTKKCMCSheetInfo sheetInfo = GetHTKKSheetInfo(toKhaiInfo, elemList, i, getTemplate, periodInfo);
                        toKhaiInfo.SheetInfos.Add(sheetInfo);
                    }
                    else toKhaiInfo.SheetInfos.Add(null);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// A sheet is used only when its exact name is a key in WinSettings.DicSheet.
        /// </summary>
        public static bool IsWorking(string sheetName)
        {
            if (WinSettings.DicSheet.ContainsKey(sheetName))
                return true;
            else
                return false;
        }
    }
}
