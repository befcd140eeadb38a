/*
 * Prepares and opens a tax declaration form, and finds related XML data files by how their names
 * are built. OpenToKhai parses a copy of WinSettings.xmlMenuNode. It reads the first Sheet element
 * as the supplement sheet and the last as the main sheet, and fills WinSettings.DicSheet with the
 * sheets to show. For type "B" it also loads the earlier supplement's sheet data and the GetMCT
 * cell map, then fills the TTinChung period dates and shows frmWinToKhai modally. All state passes
 * through static WinSettings fields, so the order of calls matters. Most methods catch exceptions,
 * log them through HTKKFile.Log and return an empty or null result.
 */
using System;
using System.Data;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Security;
using System.Drawing;

using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Entity;
using System.Windows.Forms;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Business;

namespace HTKK
{
    public partial class WinFnProcess
    {

        /// <summary>
        /// Builds the header by joining fixed-width fields in order: a two-letter prefix, version,
        /// form code, tax code, period, session, barcode sequence number, barcode total,
        /// fiscal-year start and form start date. PadLeft and PadRight only widen values, so an
        /// over-long value shifts every field after it. On any exception, including a null
        /// LoaiToKhai, the result is an empty string.
        /// </summary>
        public static string GetHeaderStringBarcode(string sttMaVach, string tongsomavach, HTKKPeriodInfo periodInfo)
        {
            string barcodeStr = string.Empty;

            try
            {
                // Only an exact "C" gives "aa"; every other type, including "B", gives "bs".
                if (periodInfo.LoaiToKhai.Equals("C"))
                    barcodeStr += "aa";
                else
                    barcodeStr += "bs";

              
                barcodeStr += WinSettings.ToKhaiInfo.Version;
                barcodeStr += WinSettings.ToKhaiInfo.MaToKhai;
                // Pads with trailing spaces to 13 characters; a 10-character code gains 3 spaces,
                // and a longer code is kept whole.
                barcodeStr += WinSettings.TTinChung.mst.PadRight(13, ' ');
                // Pads with trailing '0' characters, so a 4-character period becomes 6 characters
                // with "00" appended.
                barcodeStr += WinSettings.TTinChung.kyKKhai.PadRight(6, '0');
                barcodeStr += HTKKFile.GetSession(6);
                // Zero-pads to 3 digits: "1" becomes "001" and "12" becomes "012"; "1234" stays as
                // it is.
                barcodeStr += sttMaVach.PadLeft(3, '0');
                barcodeStr += tongsomavach.PadLeft(3, '0');
                barcodeStr += WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh;
                barcodeStr += WinSettings.ToKhaiInfo.StartDate;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                // Clears any partly built string, so callers never receive half a header.
                barcodeStr = string.Empty;
            }

            return barcodeStr;
        }

        /// <summary>
        /// Finds the sibling file one level before the given one. Both the file stem and the number
        /// after the last underscore are compared. For "...\X_A_3.xml" the stem is "...\X" and the
        /// method looks for a file containing that stem whose suffix is 2. It returns the first
        /// match's full path in Directory.GetFiles order. If there is no match or an error occurs,
        /// it returns an empty string.
        /// </summary>
        public static string getfileNameLanTruoc_KHBS(string fullNameDataFileToKhaiChinh)
        {
            string path = string.Empty;
            try
            {
                // LastIndexOf returns -1 when there is no backslash, which makes Substring throw
                // and send control to the catch.
                string folderpath = fullNameDataFileToKhaiChinh.Substring(0, fullNameDataFileToKhaiChinh.LastIndexOf('\\'));
                string[] files = Directory.GetFiles(folderpath, "*.xml");
                // Cuts at the last underscore and then cuts again at the next one, removing two
                // underscore-separated segments.
                string guifileKhaiChinh = fullNameDataFileToKhaiChinh.Substring(0, fullNameDataFileToKhaiChinh.LastIndexOf('_'));
                guifileKhaiChinh = guifileKhaiChinh.Substring(0, guifileKhaiChinh.LastIndexOf('_'));
                // The index is taken from the original string, which still holds in the shortened
                // one because ".xml" lies after the last underscore.
                string capkhai = fullNameDataFileToKhaiChinh.Replace(".xml", "").Substring(fullNameDataFileToKhaiChinh.LastIndexOf('_') + 1);
                for (int i = 0; i < files.Length; i++)
                {
                    if (files[i].IndexOf(guifileKhaiChinh) >= 0)
                    {
                        string capkhai_s = files[i].Replace(".xml", "").Substring(files[i].LastIndexOf('_') + 1);
                        // A matching file whose suffix is not an integer makes int.Parse throw.
                        // That ends the whole search and yields an empty string.
                        if (int.Parse(capkhai) == int.Parse(capkhai_s) + 1)
                        {
                            path = files[i];
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                path = string.Empty;
            }
            return path;
        }

        /// <summary>
        /// Same stem and suffix rules as getfileNameLanTruoc_KHBS, but the suffix must be equal,
        /// not one less. It returns only the file name, without folder or ".xml". The input file
        /// meets these rules itself, so its own name can come back when it is listed first.
        /// </summary>
        public static string getfileNameKHBS(string fullNameDataFileToKhaiChinh)
        {
            string path = string.Empty;
            try
            {
                string folderpath = fullNameDataFileToKhaiChinh.Substring(0, fullNameDataFileToKhaiChinh.LastIndexOf('\\'));
                string[] files = Directory.GetFiles(folderpath, "*.xml");
                string guifileKhaiChinh = fullNameDataFileToKhaiChinh.Substring(0, fullNameDataFileToKhaiChinh.LastIndexOf('_'));
                guifileKhaiChinh = guifileKhaiChinh.Substring(0, guifileKhaiChinh.LastIndexOf('_'));
                string capkhai = fullNameDataFileToKhaiChinh.Replace(".xml", "").Substring(fullNameDataFileToKhaiChinh.LastIndexOf('_') + 1);
                for (int i = 0; i < files.Length; i++)
                {
                    if (files[i].IndexOf(guifileKhaiChinh) >= 0)
                    {
                        string capkhai_s = files[i].Replace(".xml", "").Substring(files[i].LastIndexOf('_') + 1);
                        if (int.Parse(capkhai) == int.Parse(capkhai_s))
                        {
                            path = Path.GetFileName(files[i]).Replace(".xml", "");
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                path = string.Empty;
            }
            return path;
        }

        /// <summary>
        /// Returns, as a string, the highest number N among files in the same folder named
        /// "bsN_..." that contain the input's stem. For input "...\X_A_1.xml" the stem is "X_A",
        /// and a file "bs3_X_A_1.xml" counts as 3. The result is "0" when nothing matches or an
        /// exception is logged.
        /// </summary>
        public static string GetSoLanKeKhai(string fullNameDataFileToKhaiChinh, string strFileNameExtend)
        {
            int nSoLanKeKhai = 0;
            try
            {
                string fileChilName = "";
                string pathFileKhai = string.Empty;
                string fileName = fullNameDataFileToKhaiChinh.Substring(fullNameDataFileToKhaiChinh.LastIndexOf('\\') + 1);
                string strNameFileNoneExtend = fileName.Substring(0, fileName.LastIndexOf('_'));
                // Removes every "bs_" occurrence, so a supplement file and its main file lead to
                // the same stem.
                if (strNameFileNoneExtend.Contains("bs_"))
                {
                    strNameFileNoneExtend = strNameFileNoneExtend.Replace("bs_", "");
                }

                string folderpath = fullNameDataFileToKhaiChinh.Substring(0, fullNameDataFileToKhaiChinh.LastIndexOf('\\'));
                string[] files = Directory.GetFiles(folderpath, "*.xml");
                for (int i = 0; i < files.Length; i++)
                {
                    fileChilName = files[i].Substring(files[i].LastIndexOf('\\') + 1);
                    // The stem must appear after position 0 and the name must start with "BS" in
                    // any case, so files without the prefix never count.
                    if (fileChilName.IndexOf(strNameFileNoneExtend) > 0 && fileChilName.Substring(0, 2).ToUpper().Equals("BS"))
                    {
                        // Takes the text before the first underscore and drops "BS", leaving only
                        // the number.
                        string so = fileChilName.Substring(0, fileChilName.IndexOf('_'));
                        so = so.ToUpper();
                        so = so.Replace("BS", "");
                        // 0 is passed as the fallback, so a non-numeric prefix cannot raise the
                        // maximum.
                        int temp = ConvertHelpers.ConvertToInt(so, 0);
                        if (nSoLanKeKhai < temp)
                            nSoLanKeKhai = temp;
                    }
                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }

            return nSoLanKeKhai.ToString();
        }

        /// <summary>
        /// Đưa Dữ Liệu Vào CellMapToCell
        /// </summary>
        /// <param name="pathFile"></param>
        /// <param name="IDTokhai"></param>
        public static void GetMCT(string pathFile, string IDTokhai)
        {
            // Fills WinSettings.KHBS from the first "/Root/Map" element whose ID equals IDTokhai
            // and which has no "type" attribute. There is one entry per child element. Nothing
            // here is caught, so a missing file or a missing attribute throws to the caller.
            XmlDocument doc = new XmlDocument();
            doc.Load(pathFile);
            XmlNodeList nodeList = doc.DocumentElement.SelectNodes("/Root/Map");

            for (int i = 0; i < nodeList.Count; i++)
            {
                // The list is replaced on every pass, so after a match it holds only that map's
                // cells. If no map matches, it is left empty. If there are no Map elements, it is
                // left unchanged.
                WinSettings.KHBS = new List<HTKKCMCKHBS>();
                // Maps without a "type" attribute belong here; those with one are read by
                // GetMCT01. A Map without an ID attribute throws on .Value.
                if (IDTokhai == nodeList[i].Attributes["ID"].Value && nodeList[i].Attributes["type"] == null)
                {
                    HTKKCMCKHBS kHBS;

                    foreach (XmlNode childnode in nodeList[i])
                    {
                        kHBS = new HTKKCMCKHBS();

                        string strCellID = childnode.Attributes["CellID"].Value;
                        // CellID has the form "letters_row". For example, "C_12" gives the column
                        // index of "C" and row 12; a value without '_' throws on split[1].
                        string[] split = strCellID.Split('_');
                        kHBS.Cell.ColIndex = HTKKFile.ColumnLettersToIndex(split[0]);
                        kHBS.Cell.RowIndex = Convert.ToInt32(split[1]);

                        kHBS.MaChiTieu = childnode.Attributes["MCT"].Value;
                        kHBS.TenChiTieu = childnode.Attributes["Caption"].Value;
                        kHBS.DieuChinhTang = childnode.Attributes["DieuChinhTang"].Value;
                        WinSettings.KHBS.Add(kHBS);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Đưa Dữ Liệu Vào OnMCT01
        /// </summary>
        /// <param name="pathFile"></param>
        /// <param name="IDTokhai"></param>
        public static XmlNode GetMCT01(string pathFile, string IDTokhai)
        {
            // Returns the first "/Root/Map" element with the given ID that has a "type" attribute,
            // or null if none exists. A null IDTokhai, or a Map lacking ID, throws to the caller.
            XmlDocument doc = new XmlDocument();
            doc.Load(pathFile);
            XmlNodeList nodeList = doc.DocumentElement.SelectNodes("/Root/Map");

            var result = nodeList.Cast<XmlNode>().FirstOrDefault(x => IDTokhai.Equals(x.Attributes["ID"].Value) && x.Attributes["type"] != null);

            return (result != null) ? result : null;
        }


        #region ***Mở Tờ Khai***
        /// <summary>
        /// Builds the sheet selection and period data for the chosen form, then shows it modally.
        /// The sheet list lives in WinSettings.DicSheet, keyed by sheet name with value 2 for every
        /// sheet added here. For declaration type "B" it also prepares WinSettings.KHBS,
        /// KHBS_LanTruoc and ToKhaiInfo_BoSungLanTruoc. Any exception is logged and the form is not
        /// shown.
        /// </summary>
        public static void OpenToKhai(Form frmForm, SheetView sView, bool isCoLayThemPhuLuc, HTKKPeriodInfo periodInfo)
        {
            string strBSSheetName = string.Empty;
            string strBSDataFile = string.Empty;
            string strKhaiSheetName = string.Empty;
            string strKhaiDataFile = string.Empty;

            string strBSVersionXML = string.Empty;
            string strVersionKHBS = string.Empty;
            try
            {
                // Tìm Kiếm tờ khai
                XmlDocument tempDoc = new XmlDocument();
                // Works on a parsed copy of the menu node's XML; the Sheet list and the ParentNode
                // walks below read that copy.
                tempDoc.LoadXml(WinSettings.xmlMenuNode.OuterXml);
                // Sheets come back in document order: index 0 is used as the supplement sheet and
                // the last index as the main sheet. With no Sheet elements, elemList[0] is null
                // and the handler logs and returns.
                XmlNodeList elemList = tempDoc.GetElementsByTagName("Sheet");


                //Lay Thong Tin Tờ Khai Bổ Sung
                XmlNode node = elemList[0];
                strBSDataFile = (node.Attributes["DataFile"] == null) ? "" : node.Attributes["DataFile"].Value;

                // A VersionXML on the period overrides the attribute on the sheet's grandparent
                // element.
                if (periodInfo.VersionXML != null && periodInfo.VersionXML != "")
                    strBSVersionXML = periodInfo.VersionXML;
                else
                    strBSVersionXML = (node.ParentNode.ParentNode.Attributes["VersionXML"] == null) ? "" : node.ParentNode.ParentNode.Attributes["VersionXML"].Value;
                strVersionKHBS = (node.ParentNode.ParentNode.Attributes["VersionKHBS"] == null) ? "" : node.ParentNode.ParentNode.Attributes["VersionKHBS"].Value;

                strBSSheetName = (node.Attributes["SheetName"] == null) ? "" : node.Attributes["SheetName"].Value;

                //Lay Thong Tin Tờ Khai Chinh
                node = elemList[elemList.Count - 1];
                strKhaiDataFile = (node.Attributes["DataFile"] == null) ? "" : node.Attributes["DataFile"].Value;
                strKhaiSheetName = (node.Attributes["SheetName"] == null) ? "" : node.Attributes["SheetName"].Value;

                //Lay duong dan cua File To Khai Chinh
                string strFileNameExtend = GetDataFileNameExtend(periodInfo);
                // This path comes from the first Sheet's DataFile and the folder DATAFILES\<mst>\,
                // not from the main sheet's DataFile.
                string pathToKhaiChinh = WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, strBSDataFile, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", strBSVersionXML);

                //Lay duong dan cua file KHBS
                string strBSFileName;
                // IndexOf on the tilde-joined list is a substring test: any MenuID found anywhere
                // in the text, including an empty one, takes the "New" resolver. That resolver
                // receives the resolved path, while the other one receives the raw DataFile name.
                if ("N7~M1~M2~C6~C7~T5~H4~O1~O2~O3~O4~O5~O6".IndexOf(WinSettings.MenuID) >= 0)
                    strBSFileName = WinDoWorkEvent.GetFileNameLoadKhbsNew(WinSettings.TTPeriodInfo, pathToKhaiChinh, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", true);
                else
                    strBSFileName = WinDoWorkEvent.GetFileNameLoadKhbs(WinSettings.TTPeriodInfo, strBSDataFile, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", true);

                // The first branch takes type "B" unless KieuKHBS is "3". A missing KieuKHBS
                // attribute also lands here.
                if (periodInfo.LoaiToKhai == "B" && (WinSettings.xmlMenuNode.Attributes["KieuKHBS"] == null || WinSettings.xmlMenuNode.Attributes["KieuKHBS"].Value != "3")) //Tờ Khai Bổ Sung
                {
                    // With the attribute present and non-empty, DicSheet is rebuilt. With it
                    // present but empty, extra sheets are appended only when isCoLayThemPhuLuc is
                    // set. With it absent, DicSheet is left untouched.
                    if (WinSettings.xmlMenuNode.Attributes["KieuKHBS"] != null)
                        if (!WinSettings.xmlMenuNode.Attributes["KieuKHBS"].Value.Equals(""))
                        {
                            // Contains on the comma-joined list is also a substring test, not an
                            // exact ID comparison.
                            if ("30,I5,K9,K1,M7,K6,K8,73,55,71,31".Contains(WinSettings.MenuID))
                            {
                                List<string> lstPhuLuc = GetPhuLucThemMoi(sView, elemList);
                                if (lstPhuLuc.Count > 0)
                                {
                                    // A new dictionary is created only when extra sheets exist.
                                    // Insertion order is supplement sheet, then the extra sheets,
                                    // then the main sheet.
                                    WinSettings.DicSheet = new Dictionary<string, int>();
                                    WinSettings.DicSheet.Add(strBSSheetName, 2);
                                    foreach (string item in lstPhuLuc)
                                    {
                                        string sheetName = item;
                                        WinSettings.DicSheet.Add(sheetName, 2);
                                    }
                                }
                                // Without extra sheets this adds to the existing DicSheet. If the
                                // name is already a key, Add throws and the form is not shown.
                                WinSettings.DicSheet.Add(strKhaiSheetName, 2);
                            }
                            else
                            {
                                WinSettings.DicSheet = new Dictionary<string, int>();
                                WinSettings.DicSheet.Add(strBSSheetName, 2);
                                WinSettings.DicSheet.Add(strKhaiSheetName, 2);

                            }
                        }
                        else
                        {
                            if (isCoLayThemPhuLuc)
                            {
                                List<string> lstPhuLuc = GetPhuLucThemMoi(sView, elemList);

                                foreach (string item in lstPhuLuc)
                                {
                                    string sheetName = item;
                                    WinSettings.DicSheet.Add(sheetName, 2);
                                }
                            }
                        }

                    //Lay Map Thong Tin Tai va Ghi KH BS
                    GetMCT("MapMCT.xml", strBSDataFile);
                    //Load du lieu tờ khai chính
                    string pathTokhaiChinh = string.Empty;
                    // Repeats the call that set strBSFileName, with the flag true.
                    if ("N7~M1~M2~C6~C7~T5~H4~O1~O2~O3~O4~O5~O6".IndexOf(WinSettings.MenuID) >= 0)
                        pathTokhaiChinh = WinDoWorkEvent.GetFileNameLoadKhbsNew(WinSettings.TTPeriodInfo, pathToKhaiChinh, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", true);
                    else
                        pathTokhaiChinh = WinDoWorkEvent.GetFileNameLoadKhbs(WinSettings.TTPeriodInfo, strBSDataFile, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", true);

                    string pathBS = string.Empty;
                    // Same resolver as above with the last flag false; its file feeds
                    // ToKhaiInfo_BoSungLanTruoc.
                    if ("N7~M1~M2~C6~C7~T5~H4~O1~O2~O3~O4~O5~O6".IndexOf(WinSettings.MenuID) >= 0)
                        pathBS = WinDoWorkEvent.GetFileNameLoadKhbsNew(WinSettings.TTPeriodInfo, pathToKhaiChinh, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", false);
                    else
                        pathBS = WinDoWorkEvent.GetFileNameLoadKhbs(WinSettings.TTPeriodInfo, strBSDataFile, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", false);
                    short sheetIndex = 0;
                    // Describes the first Sheet element, with details read from pathTokhaiChinh.
                    // CoDieuChinhSoLieu is -1 when absent, and a non-numeric value makes int.Parse
                    // throw.
                    WinSettings.KHBS_LanTruoc = new HTKKCMCSheetInfo
                    {
                        SheetID = (elemList[sheetIndex].Attributes["ID"] == null ? "" : elemList[sheetIndex].Attributes["ID"].Value),
                        SheetName = (elemList[sheetIndex].Attributes["SheetName"] == null ? "" : elemList[sheetIndex].Attributes["SheetName"].Value),
                        Caption = (elemList[sheetIndex].Attributes["Caption"] == null ? "" : elemList[sheetIndex].Attributes["Caption"].Value),
                        DataFile = strBSDataFile,
                        Active = (elemList[sheetIndex].Attributes["Active"] == null ? "" : elemList[sheetIndex].Attributes["Active"].Value),
                        SheetIndex = sheetIndex,
                        ShowSearchButton = (elemList[sheetIndex].Attributes["ShowSearchButton"] == null ? "" : elemList[sheetIndex].Attributes["ShowSearchButton"].Value),
                        ShowTaiBangKeButton = (elemList[sheetIndex].Attributes["ShowTaiBangKeButton"] == null ? "" : elemList[sheetIndex].Attributes["ShowTaiBangKeButton"].Value),
                        strPrintBarcode = (elemList[sheetIndex].Attributes["PrintBarCode"] == null ? "" : elemList[sheetIndex].Attributes["PrintBarCode"].Value),
                        XMLnode = elemList[sheetIndex].Attributes["XMLnode"] == null ? "" : elemList[sheetIndex].Attributes["XMLnode"].Value,
                        CoDieuChinhSoLieu = (elemList[sheetIndex].Attributes["CoDieuChinhSoLieu"] == null ? -1 : int.Parse(elemList[sheetIndex].Attributes["CoDieuChinhSoLieu"].Value)),
                        RowTTDLT = (elemList[sheetIndex].Attributes["RowTTDLT"] == null ? "" : elemList[sheetIndex].Attributes["RowTTDLT"].Value)
                    };
                    WinSettings.KHBS_LanTruoc.GetDetailSheetInfo(pathTokhaiChinh);

                    // Holds a single blank sheet entry, filled from pathBS.
                    WinSettings.ToKhaiInfo_BoSungLanTruoc = new HTKKCMCToKhaiInfo();
                    WinSettings.ToKhaiInfo_BoSungLanTruoc.SheetInfos.Add(new HTKKCMCSheetInfo());
                    WinSettings.ToKhaiInfo_BoSungLanTruoc.SheetInfos[0].GetDetailSheetInfo(pathBS);
                }
                else if (periodInfo.LoaiToKhai == "B" && WinSettings.xmlMenuNode.Attributes["KieuKHBS"].Value == "3")
                {
                    // The list is built whatever isCoLayThemPhuLuc is, but it is used only when
                    // that flag is set.
                    List<string> lstPhuLuc = GetPhuLucThemMoi(sView, elemList);

                    if (isCoLayThemPhuLuc)
                    {
                        if (lstPhuLuc.Count > 0)
                        {
                            foreach (string item in lstPhuLuc)
                            {
                                string sheetName = item;
                                WinSettings.DicSheet.Add(sheetName, 2);
                            }
                        }
                    }
                    //Nếu là biểu phí
                    WinSettings.DicSheet.Add(strKhaiSheetName, 2);
                    node = elemList[elemList.Count - 2];
                    strKhaiDataFile = (node.Attributes["DataFile"] == null) ? "" : node.Attributes["DataFile"].Value;
                    strKhaiSheetName = (node.Attributes["SheetName"] == null) ? "" : node.Attributes["SheetName"].Value;

                    WinSettings.DicSheet.Add(strKhaiSheetName, 2);
                }
                else
                {
                    // Any type other than "B" only appends the extra sheets the user requested.
                    if (isCoLayThemPhuLuc)
                    {
                        List<string> lstPhuLuc = GetPhuLucThemMoi(sView, elemList);

                        foreach (string item in lstPhuLuc)
                        {
                            string sheetName = item;
                            WinSettings.DicSheet.Add(sheetName, 2);
                        }

                    }
                }


                // ToKhaiInfo is rebuilt and bound to TTinChung before the date block, which reads
                // and writes those TTinChung fields.
                WinSettings.ToKhaiInfo = GetToKhaiInfo(WinSettings.xmlMenuNode, periodInfo);

                BindToKhaiInfoToTTinChung();
                // Exact comparisons: only these five menu IDs get period-day normalisation.
                if (periodInfo.menuID == "G5" || periodInfo.menuID == "G7" || periodInfo.menuID == "G8" || periodInfo.menuID == "G6" || periodInfo.menuID == "L1")
                {
                    // When either day is empty, both are recomputed from the month fields, falling
                    // back to the period's computed first and last days.
                    if (string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiTuNgay) || string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiDenNgay))
                    {
                        DateTime ngaydauky = GeneralFunctions.GetNgayDauKyKeKhai(WinSettings.TTinChung, WinSettings.TTPeriodInfo);
                        DateTime ngaycuoiky = GeneralFunctions.GetNgayCuoiKyKeKhai(WinSettings.TTinChung, WinSettings.TTPeriodInfo);


                        // The start day is "01/" plus the month text escaped by
                        // SecurityElement.Escape; with no month text it is the period's first day.
                        string tuNgay = !string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiTuThang) ? "01/" + SecurityElement.Escape(WinSettings.TTinChung.kyKKhaiTuThang) : SecurityElement.Escape(ngaydauky.ToString("dd/MM/yyyy"));
                        // The month text is parsed as "01/" + text with CurrentCulture, where '/'
                        // in the format stands for that culture's date separator. Malformed text
                        // throws FormatException, which the outer handler logs.
                        DateTime denNgayNoEdit = (string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiDenThang) ? DateTime.MinValue : DateTime.ParseExact("01/" + WinSettings.TTinChung.kyKKhaiDenThang, "dd/MM/yyyy", CultureInfo.CurrentCulture));
                        // The last day of the month is found by going to the first of the next
                        // month and stepping back one day. For month 04 that is 01/05 minus one
                        // day, giving 30/04.
                        DateTime denNgay = (string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiDenThang) ? DateTime.MinValue : denNgayNoEdit.AddMonths(1).AddDays(-1));
                        // DateTime.MinValue is only a placeholder; when there is no end month, the
                        // period's computed last day is formatted instead.
                        string denNgayformat = !string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiDenThang) ? denNgay.ToString("dd/MM/yyyy") : SecurityElement.Escape(ngaycuoiky.ToString("dd/MM/yyyy"));

                        WinSettings.TTinChung.kyKKhaiTuNgay = tuNgay;
                        WinSettings.TTinChung.kyKKhaiDenNgay = denNgayformat;
                    }
                    else
                    {
                        // Both days are already set here, but they are overwritten whenever a
                        // month field is present, so month fields take precedence.
                        if (!string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiTuThang) || !string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiDenThang))
                        {
                            DateTime ngaydauky = GeneralFunctions.GetNgayDauKyKeKhai(WinSettings.TTinChung, WinSettings.TTPeriodInfo);
                            DateTime ngaycuoiky = GeneralFunctions.GetNgayCuoiKyKeKhai(WinSettings.TTinChung, WinSettings.TTPeriodInfo);

                            string tuNgay = !string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiTuThang) ? "01/" + SecurityElement.Escape(WinSettings.TTinChung.kyKKhaiTuThang) : SecurityElement.Escape(ngaydauky.ToString("dd/MM/yyyy"));
                            DateTime denNgayNoEdit = (string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiDenThang) ? DateTime.MinValue : DateTime.ParseExact("01/" + WinSettings.TTinChung.kyKKhaiDenThang, "dd/MM/yyyy", CultureInfo.CurrentCulture));
                            DateTime denNgay = (string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiDenThang) ? DateTime.MinValue : denNgayNoEdit.AddMonths(1).AddDays(-1));

                            string denNgayformat = !string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiDenThang) ? denNgay.ToString("dd/MM/yyyy") : SecurityElement.Escape(ngaycuoiky.ToString("dd/MM/yyyy"));
                          


                            WinSettings.TTinChung.kyKKhaiTuNgay = tuNgay;
                            WinSettings.TTinChung.kyKKhaiDenNgay = denNgayformat;
                        }
                    }
                }


                // The form is created before the calling windows are hidden; ShowDialog blocks
                // until it closes.
                frmWinToKhai frm = new frmWinToKhai(WinSettings.xmlMenuNode);

                if (frmForm != null)
                {
                    // From the period-selection form, both that form and the main system window
                    // are hidden. panelPeriod is shrunk to 1x1, moved to the window's far corner
                    // and made invisible. This method does not restore any of them.
                    if (frmForm is frmHTKKPeriod)
                    {
                        frmForm.Hide();
                        WinSettings.myHTKKSystems.panelPeriod.Size = new Size(1, 1);
                        WinSettings.myHTKKSystems.panelPeriod.Location = new Point(WinSettings.myHTKKSystems.Width, WinSettings.myHTKKSystems.Height);
                        WinSettings.myHTKKSystems.panelPeriod.Visible = false;
                        WinSettings.myHTKKSystems.Hide();
                    }
                    if (frmForm is frmTraCuuToKhai)
                    {
                        // From the lookup form, only the main system window is hidden.
                        WinSettings.myHTKKSystems.Visible = false;
                    }
                }
                frm.ShowDialog();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion


        /// <summary>
        /// Returns the earlier supplement's data for the sheet at sheetIndex, or null when its
        /// resolved data file does not exist. Exceptions are not caught here and reach the caller.
        /// </summary>
        public static HTKKCMCSheetInfo ReadSheet_LanTruoc(int sheetIndex)
        {
            XmlDocument tempDoc = new XmlDocument();
            tempDoc.LoadXml(WinSettings.xmlMenuNode.OuterXml);
            XmlNodeList elemList = tempDoc.GetElementsByTagName("Sheet");

            XmlNode node = elemList[sheetIndex];
            string strDataFile = (node.Attributes["DataFile"] == null) ? "" : node.Attributes["DataFile"].Value;

            string dataFileName = "";

            // Same substring test on the menu list as in OpenToKhai. In this branch the main file
            // is resolved first with GetFileNameBySheetNew, and its path is passed on to the "New"
            // KHBS resolver.
            if ("N7~M1~M2~C6~C7~T5~H4~O1~O2~O3~O4~O5~O6".IndexOf(WinSettings.MenuID) >= 0)
            {
                string strVersionXML = "";
                if (WinSettings.TTPeriodInfo.VersionXML != null && WinSettings.TTPeriodInfo.VersionXML != "")
                    strVersionXML = WinSettings.TTPeriodInfo.VersionXML;
                else
                    strVersionXML = (node.ParentNode.ParentNode.Attributes["VersionXML"] == null) ? "" : node.ParentNode.ParentNode.Attributes["VersionXML"].Value;

                string fileKhai = WinDoWorkEvent.GetFileNameBySheetNew(WinSettings.TTPeriodInfo, strDataFile, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", strVersionXML);
                dataFileName = WinDoWorkEvent.GetFileNameLoadKhbsNew(WinSettings.TTPeriodInfo, fileKhai, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", false);
            }
            else
                dataFileName = WinDoWorkEvent.GetFileNameLoadKhbs(WinSettings.TTPeriodInfo, strDataFile, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", false);

            // The existence check comes before the sheet object is built, so a missing file costs
            // no attribute parsing.
            if (!File.Exists(dataFileName))
                return null;

            // CoDieuChinhSoLieu defaults to -1 when absent and throws on non-numeric text, as in
            // OpenToKhai.
            HTKKCMCSheetInfo sheet = new HTKKCMCSheetInfo()
            {
                SheetID = (elemList[sheetIndex].Attributes["ID"] == null ? "" : elemList[sheetIndex].Attributes["ID"].Value),
                SheetName = (elemList[sheetIndex].Attributes["SheetName"] == null ? "" : elemList[sheetIndex].Attributes["SheetName"].Value),
                Caption = (elemList[sheetIndex].Attributes["Caption"] == null ? "" : elemList[sheetIndex].Attributes["Caption"].Value),
                DataFile = strDataFile,
                Active = (elemList[sheetIndex].Attributes["Active"] == null ? "" : elemList[sheetIndex].Attributes["Active"].Value),
                SheetIndex = (short)sheetIndex,
                ShowSearchButton = (elemList[sheetIndex].Attributes["ShowSearchButton"] == null ? "" : elemList[sheetIndex].Attributes["ShowSearchButton"].Value),
                ShowTaiBangKeButton = (elemList[sheetIndex].Attributes["ShowTaiBangKeButton"] == null ? "" : elemList[sheetIndex].Attributes["ShowTaiBangKeButton"].Value),
                strPrintBarcode = (elemList[sheetIndex].Attributes["PrintBarCode"] == null ? "" : elemList[sheetIndex].Attributes["PrintBarCode"].Value),
                XMLnode = elemList[sheetIndex].Attributes["XMLnode"] == null ? "" : elemList[sheetIndex].Attributes["XMLnode"].Value,
                CoDieuChinhSoLieu = (elemList[sheetIndex].Attributes["CoDieuChinhSoLieu"] == null ? -1 : int.Parse(elemList[sheetIndex].Attributes["CoDieuChinhSoLieu"].Value)),
                RowTTDLT = (elemList[sheetIndex].Attributes["RowTTDLT"] == null ? "" : elemList[sheetIndex].Attributes["RowTTDLT"].Value)
            };
            sheet.GetDetailSheetInfo(dataFileName);
            return sheet;
        }

        /// <summary>
        /// Lists extra appendix sheets, skipping index 0 and any sheet without an Active attribute;
        /// the attribute's value is not checked. With sView null it returns sheets already in
        /// DicSheet. With a grid it returns sheets not yet in DicSheet whose checkbox cell is true.
        /// </summary>
        private static List<string> GetPhuLucThemMoi(SheetView sView, XmlNodeList elemList)
        {
            List<string> result = new List<string>();

            try
            {
                for (int i = 1; i < elemList.Count; i++)
                {
                    string shName = ((elemList[i].Attributes["SheetName"] == null) ? null : elemList[i].Attributes["SheetName"].Value);
                    // Every name containing "01-KHBS" or "01-1/KHBS" also contains "KHBS", so the
                    // first test decides. A missing SheetName leaves shName null, the Contains
                    // call throws, and the method returns an empty list.
                    if (elemList[i].Attributes["Active"] != null && !shName.Contains("KHBS") && !shName.Contains("01-KHBS") && !shName.Contains("01-1/KHBS"))
                    {
                        if (sView == null && WinSettings.DicSheet.ContainsKey(shName))
                        {
                            result.Add(shName);
                        }
                        else if (sView != null && !WinSettings.DicSheet.ContainsKey(shName) && sView.Cells[i - 1, 0].Value != null)
                        {
                            // A cell value that is not a bool makes the cast throw; the catch then
                            // discards every name already collected.
                            if ((bool)sView.Cells[i - 1, 0].Value)
                                result.Add(shName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);

                result = new List<string>();
            }

            return result;
        }

        /// <summary>
        /// Maps appendix sheet names to 1 when a data file exists for them, or to 2 when it does
        /// not and bPhuLucKeKhaiVisible is false. When that flag is true, a sheet without a file is
        /// left out. The first sheet under the menu's first child always gets 1. On any exception,
        /// including a duplicate sheet name, it returns null rather than an empty dictionary.
        /// </summary>
        public static Dictionary<string, int> GetPhuLucDaKeKhai(bool bPhuLucKeKhaiVisible, string strFileNameExtend)
        {
            Dictionary<string, int> Dicresult = new Dictionary<string, int>();
            try
            {
                XmlDocument tempDoc = new XmlDocument();
                tempDoc.LoadXml(WinSettings.xmlMenuNode.OuterXml);
                // A document element not named "Menu" leaves rootnode null, and the next access
                // throws into the catch.
                XmlNode rootnode = tempDoc.SelectSingleNode("/Menu");

                string versionXML = WinSettings.TTPeriodInfo.VersionXML;

                XmlNode node = rootnode.FirstChild.ChildNodes[0];
                string strBSDataFile = (node.Attributes["DataFile"] == null) ? "" : node.Attributes["DataFile"].Value;
                // This starting value only matters for the unconditional first entry; the loop
                // overwrites it for every other sheet.
                string strKhaiDataFile = (node.Attributes["DataFile"] == null) ? "" : node.Attributes["DataFile"].Value;
                string strKhaiSheetName = (node.Attributes["SheetName"] == null) ? "" : node.Attributes["SheetName"].Value;

                Dicresult.Add(strKhaiSheetName, 1);

                for (int i = 1; i < rootnode.FirstChild.ChildNodes.Count; i++)
                {
                    node = rootnode.FirstChild.ChildNodes[i];
                    string id = (node.Attributes["ID"] == null) ? "" : node.Attributes["ID"].Value;
                    strKhaiDataFile = (node.Attributes["DataFile"] == null) ? "" : node.Attributes["DataFile"].Value;
                    strKhaiSheetName = (node.Attributes["SheetName"] == null) ? "" : node.Attributes["SheetName"].Value;

                    // KHBS sheets and "27MT-TNCN" are never listed. The single '&' evaluates both
                    // sides, but gives the same result as '&&'.
                    if (!strKhaiSheetName.Contains("KHBS") && !strKhaiSheetName.Contains("01-KHBS") && !strKhaiSheetName.Contains("01-1/KHBS") & strKhaiSheetName != "27MT-TNCN")
                    {
                        // These three sheet names are skipped when the period kind is "D".
                        if ((strKhaiSheetName == "PL 01-1/TTĐB" || strKhaiSheetName == "01-2/TTĐB" || strKhaiSheetName == "01-3/TTĐB") && WinSettings.TTPeriodInfo.KieuKy == "D")
                        {
                            continue;
                        }

                        //kiem tra ton tai tep
                        string pathtokhai_ps = WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, strKhaiDataFile, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", versionXML);
                        // For every menu other than N7, a second candidate path drops each "bs1_"
                        // from the name. N7 is an exact comparison here, unlike the substring
                        // lists elsewhere.
                        string pathtokhai_ps_tempSAOD = (WinSettings.MenuID != "N7") ? pathtokhai_ps.Replace("bs1_", "") : pathtokhai_ps;
                        string pathkhchinh = WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, strBSDataFile, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", versionXML);

                        // An existing sheet file gives 1. Otherwise the stripped path gives 1 only
                        // while the first sheet's own file is absent. Failing both, the sheet gets
                        // 2 only when appendices are hidden.
                        if (File.Exists(pathtokhai_ps))
                            Dicresult.Add(strKhaiSheetName, 1);
                        else if (File.Exists(pathtokhai_ps_tempSAOD) && !File.Exists(pathkhchinh))
                            Dicresult.Add(strKhaiSheetName, 1);
                        else if (!bPhuLucKeKhaiVisible)
                            Dicresult.Add(strKhaiSheetName, 2);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                Dicresult = null;
            }
            return Dicresult;
        }

    }
}
