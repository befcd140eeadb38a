/*
 * Loads catalogue lookup lists for the declaration period and sets up number and combo-box cells
 * in a spreadsheet view. The period comes from the shared WinSettings.TTPeriodInfo fields (period
 * kind, year, month or quarter, optional from/to values). getTuNgayDenNgay turns those fields into
 * a start/end date pair. For a few function names, isGetDmMoi decides whether the period reaches a
 * fixed cut-off date. GetDanhMuc then either resolves catalogue paths through
 * GetCatalogueFileNameNew and GetPathDmGiaTinh and passes them to WinDoWorkEvent.GetCatalogueNew,
 * or picks an older catalogue file for WinDoWorkEvent.GetCatalogue. Most methods log an exception
 * and return null, while the two path builders log it and rethrow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Business;
using System.Xml;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Web.Services.Protocols;
using System.IO;
using HTKKSerializer;
using HTKKDanhmuc;


namespace HTKK {
    public partial class WinSpreadProcess {
		
        //chen o textbox so co loi validate -->ko yeu cau o muc chi tieu
		public static void InsertQYear(SheetView sView, int iRow, int iCol, string value, HTKKCMCValidate validate, int decimalPlaces) {
            // Writes a number cell at a 1-based row and column, so each index is lowered by one
            // for the 0-based Cells indexer. For example, iRow 3 and iCol 2 write cell [2, 1]. Any
            // exception, including a null validate, is only logged, and the cell is left as it
            // was.
            try {
                NumberCellType numCell_Common = new NumberCellType();
                // Grouping and the decimal separator are switched off, so the value is shown as a
                // plain digit string with no thousands marks.
                numCell_Common.ShowSeparator = false;
                numCell_Common.NegativeFormat = NegativeFormat.None;
                numCell_Common.DecimalSeparator = "";
                numCell_Common.Separator = "....";
                // The allowed range comes from the validate object's MinValue and MaxValue,
                // converted by GeneralFunctions.
                numCell_Common.MinimumValue = GeneralFunctions.getMinNumber(validate.MinValue);
                numCell_Common.MaximumValue = GeneralFunctions.getMaxNumber(validate.MaxValue);
                numCell_Common.DecimalPlaces = decimalPlaces;

                // The cell type is assigned before the value, so the value is stored in a cell
                // that already has the number rules set above.
                sView.Cells[iRow - 1, iCol - 1].CellType = numCell_Common;
                sView.Cells[iRow - 1, iCol - 1].Value = value;
            } catch (Exception ex) {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        public static void WinInsertCombox(SheetView sView, int iRow, int iCol, string[] Values) {
            try {
                // Only positive 1-based coordinates are accepted. A zero or negative row or column
                // silently does nothing instead of reaching index -1.
                if (iCol >= 1 && iRow >= 1) {                    
                    ComboBoxCellType cb = new ComboBoxCellType();
                    // The caller's array becomes the list items. At most 10 rows show in the
                    // drop-down, and the list is 500 wide.
                    cb.Items = Values;
                    cb.MaxDrop = 10;
                    cb.ListWidth = 500;
                    sView.Cells[iRow - 1, iCol - 1].CellType = cb;
                    // The text is cleared so the cell starts with no item chosen.
                    sView.Cells[iRow - 1, iCol - 1].Text = "";                   
                }
            } catch (Exception ex) {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }                                              

        public static Dictionary<string, string> DMTaiNguyen() {
            // Builds a code-to-name dictionary from the period's catalogue file. The month for the
            // period date depends on the period kind: monthly uses Thang, quarterly uses the
            // quarter's first month (Quy 3 gives 3*3-2 = 7), and yearly uses 12. Any other kind
            // leaves month at 0, so new DateTime throws and the method returns null.
            try {
                Dictionary<string, string> dicName = new Dictionary<string, string>();
                DateTime dtPeriod;
                string taxPeriod = "";
                int month = 0;
                if (WinSettings.TTPeriodInfo.KieuKy == Constants.KyKeKhai.Thang) {
                    month = Int32.Parse(WinSettings.TTPeriodInfo.Thang);
                } else if (WinSettings.TTPeriodInfo.KieuKy == Constants.KyKeKhai.Quy) {
                    month = (Int32.Parse(WinSettings.TTPeriodInfo.Quy) * 3) - 2;
                } else if (WinSettings.TTPeriodInfo.KieuKy == Constants.KyKeKhai.Nam) {
                    month = 12;
                }
                int year = Int32.Parse(WinSettings.TTPeriodInfo.Nam);
                dtPeriod = new DateTime(year, month, 1);

                // For yearly periods in the listed years, the name from GetCatalogueFileName is
                // redirected to another catalogue file by string replace. If the name does not
                // contain the searched text, Replace leaves it unchanged.
                if (WinSettings.TTPeriodInfo.KieuKy == Constants.KyKeKhai.Nam) {
                    string nam = WinSettings.TTPeriodInfo.Nam;
                    if (nam.Equals("2008")) {
                        taxPeriod = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0].Replace("Catalogue_052008_01", "CatalogueQTTN_2008_01");
                    } else if (nam.Equals("2010")) {
                        taxPeriod = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0].Replace("Catalogue_072010_01", "CatalogueQTTN_2010_01");
                    } else if (nam.Equals("2014")) {
                        taxPeriod = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0].Replace("Catalogue_022014_01", "CatalogueQTTN_2014_01");
                    } else if (nam.Equals("2016")) {
                        taxPeriod = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0].Replace("Catalogue_072016_01", "CatalogueQTTN_2016_01");
                    } else if (nam.Equals("2019")) {
                        taxPeriod = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0].Replace("Catalogue_012019_01", "Catalogue_092019_01");
                    }else {
                        taxPeriod = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0];
                    }
                } else {
                    taxPeriod = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0];
                }

                //giá nạo cát, cát sỏi nếu >=2019q4 xử lý lấy từ danhmuc.xml
                if (isGetDmMoi(dtPeriod, "23") || (WinSettings.TTPeriodInfo.Nam.Equals("2019") && WinSettings.TTPeriodInfo.KieuKy == Constants.KyKeKhai.Nam)) {
                    Serializer serializer = new Serializer();
                    string strContent = File.ReadAllText(taxPeriod);
                    danhmuc danhmuc = serializer.Deserialize<danhmuc>(strContent);
                    if (danhmuc != null && danhmuc.items.Count > 0) {
                        List<item> lstItem = danhmuc.items;
                        for (int i = 0; i < lstItem.Count; i++) {
                            item item = lstItem[i];
                            // The array follows the field order of the older ###-separated rows,
                            // but only the id, ma and ten fields are used below.
                            string[] arrName = new string[] { item.id, item.ma, item.ten, item.dvt, item.thuesuat, "0", "1" };
                            string id = arrName[0];
                            string code = arrName[1];
                            string items = arrName[2];

                            // Only the item with code V5 is kept. A second V5 item would make Add
                            // throw, and the whole method would then return null.
                            if (code.Equals("V5")) {
                                dicName.Add(code, items);
                            }
                        }
                    }
                } else {
                    // With a null XmlResolver, external DTDs and entities are not fetched while
                    // the file loads.
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(taxPeriod);
                    XmlNodeList xmlnodes = xmlDoc.GetElementsByTagName("Cell");
                    foreach (XmlNode xmlnode in xmlnodes) {
                        string tmp = xmlnode.Attributes["Value"].Value;
                        // Each Value attribute is split on "###". Fields 0 to 2 are id, code and
                        // name, and the last field is a flag: only rows ending in "1" are
                        // considered. A row with fewer than three fields throws, and the method
                        // returns null.
                        string[] arrName = Regex.Split(tmp, "###");
                        string id = arrName[0];
                        string code = arrName[1];
                        string name = arrName[2];
                        if (arrName[arrName.Length - 1].Equals("1")) {
                            // A row is kept when its id is at least 404 and its code starts with
                            // "07", when its id is exactly 469, or when its id is below 404 and
                            // its code starts with "09". A non-numeric id converts to 0, so it
                            // passes only with prefix "09". For example, id 500 with code 0701 is
                            // kept, but id 300 with code 0701 is not. A code shorter than two
                            // characters throws in Substring.
                            if ((ConvertHelpers.ConvertToInt(id, 0) >= 404 && code.Substring(0, 2).Equals("07")) || (ConvertHelpers.ConvertToInt(id, 0) == 469) || (ConvertHelpers.ConvertToInt(id, 0) < 404 && code.Substring(0, 2).Equals("09"))) {
                                dicName.Add(code, name);
                            }
                        }

                    }
                }
                return dicName;
            } catch (Exception ex) {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                // Callers get null, not an empty dictionary, after any failure, including
                // duplicate codes.
                return null;
            }
        }

        public static DateTime[] getTuNgayDenNgay(string kieuKy) {
            // Returns [start, end] for the given period kind, read from TTPeriodInfo. For an
            // unknown kind, both slots stay at DateTime.MinValue. Any parse failure returns null.
            DateTime[] arrNgay = new DateTime[2];
            try {
                DateTime dtime;
                string s = "";
                string strnam = WinSettings.TTPeriodInfo.Nam;
                if (kieuKy == Constants.KyKeKhai.Thang) {
                    string strthang = WinSettings.TTPeriodInfo.Thang;
                    // For a monthly period, Thang "02" and Nam "2023" give a start of 01/02/2023.
                    dtime = DateTime.ParseExact("01/" + strthang + "/" + strnam, WinGlobals.FormatDateSave_dd_mm_yyyy,CultureInfo.CurrentCulture);
                    arrNgay[0] = dtime;

                    //sua lai, lay tong so ngay thang hien tai

                    DateTime dtFirst = new DateTime(dtime.Year, dtime.Month, 1);
                    // Moving to the first of the next month and stepping back one day gives the
                    // month's last day whatever its length. For February 2023 this gives
                    // 28/02/2023.
                    dtFirst = dtFirst.AddMonths(1);
                    dtime = dtFirst.AddDays(-1);


                    arrNgay[1] = dtime;
                } else if (kieuKy == Constants.KyKeKhai.Nam) {
                    // For a yearly period, the start is taken in this order: TuNgay as written,
                    // then TuThang prefixed with "01/", then 1 January of Nam. TuNgay is parsed
                    // with HTKKConfig.FORMAT_DATE_DDMMYYYY, and the other strings with
                    // WinGlobals.FormatDateSave_dd_mm_yyyy.
                    s = WinSettings.TTPeriodInfo.TuNgay;
                    if (!HTKKFormater.isNullString(s)) {
                        dtime = DateTime.ParseExact(s, HTKKConfig.FORMAT_DATE_DDMMYYYY, CultureInfo.CurrentCulture);
                    } else {
                        s = WinSettings.TTPeriodInfo.TuThang;
                        if (!HTKKFormater.isNullString(s)) {
                            dtime = DateTime.ParseExact("01/" + s, WinGlobals.FormatDateSave_dd_mm_yyyy, CultureInfo.CurrentCulture);
                        } else {
                            dtime = DateTime.ParseExact("01/01/" + strnam, WinGlobals.FormatDateSave_dd_mm_yyyy, CultureInfo.CurrentCulture);
                        }
                    }
                    arrNgay[0] = dtime;

                    // The end is taken in this order: DenNgay as written, then the last day of the
                    // DenThang month, then 31 December of Nam.
                    s = WinSettings.TTPeriodInfo.DenNgay;
                    if (!HTKKFormater.isNullString(s)) {
                        dtime = DateTime.ParseExact(s, WinGlobals.FormatDateSave_dd_mm_yyyy, CultureInfo.CurrentCulture);
                    } else {
                        s = WinSettings.TTPeriodInfo.DenThang;
                        if (!HTKKFormater.isNullString(s)) {
                            dtime = DateTime.ParseExact("01/" + s, WinGlobals.FormatDateSave_dd_mm_yyyy, CultureInfo.CurrentCulture);

                            DateTime dtFirst = new DateTime(dtime.Year, dtime.Month, 1);
                            dtFirst = dtFirst.AddMonths(1);
                            dtime = dtFirst.AddDays(-1);
                        } else {
                            dtime = DateTime.ParseExact("01/12/" + strnam, WinGlobals.FormatDateSave_dd_mm_yyyy, CultureInfo.CurrentCulture);

                            DateTime dtFirst = new DateTime(dtime.Year, dtime.Month, 1);
                            dtFirst = dtFirst.AddMonths(1);
                            dtime = dtFirst.AddDays(-1);
                        }
                    }
                    arrNgay[1] = dtime;
                } else if (kieuKy == Constants.KyKeKhai.Ngay) {
                    // For a single-day period, start and end are the same date built from Ngay,
                    // Thang and Nam.
                    string ngay = WinSettings.TTPeriodInfo.Ngay;
                    string strthang = WinSettings.TTPeriodInfo.Thang;

                    dtime = DateTime.ParseExact(ngay + "/" + strthang + "/" + strnam, WinGlobals.FormatDateSave_dd_mm_yyyy, CultureInfo.CurrentCulture);
                    arrNgay[0] = dtime;
                    arrNgay[1] = dtime;
                } else if (kieuKy == Constants.KyKeKhai.Quy) {
                    // For a quarterly period, explicit dates are used only when both TuNgay and
                    // DenNgay are filled. Otherwise the quarter's bounds come from
                    // GeneralFunctions, and a non-numeric Quy or Nam converts to 0 first.
                    if (!HTKKFormater.isNullString(WinSettings.TTPeriodInfo.TuNgay) && !HTKKFormater.isNullString(WinSettings.TTPeriodInfo.DenNgay)) {
                        dtime = DateTime.ParseExact(WinSettings.TTPeriodInfo.TuNgay, WinGlobals.FormatDateSave_dd_mm_yyyy, CultureInfo.CurrentCulture);
                        arrNgay[0] = dtime;
                        dtime = DateTime.ParseExact(WinSettings.TTPeriodInfo.DenNgay, WinGlobals.FormatDateSave_dd_mm_yyyy, CultureInfo.CurrentCulture);
                        arrNgay[1] = dtime;
                    } else {

                        string strquy = WinSettings.TTPeriodInfo.Quy;
                        dtime = GeneralFunctions.GetNgayDauQuy(ConvertHelpers.ConvertToInt(strquy, 0), ConvertHelpers.ConvertToInt(strnam, 0), 1, 1);
                        arrNgay[0] = dtime;
                        dtime = GeneralFunctions.GetNgayCuoiQuy(ConvertHelpers.ConvertToInt(strquy, 0), ConvertHelpers.ConvertToInt(strnam, 0), 1, 1);
                        arrNgay[1] = dtime;
                    }
                }

            } catch (Exception ex) {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
            return arrNgay;
        }


        /// <summary>
        /// Reads Menu.xml from the working directory and walks the child entries of the Menu
        /// element with the given ID. Each child has StartDate and optional EndDate attributes. The
        /// method returns one PathDm per entry that applies to the period.
        /// </summary>
        public static List<PathDm> GetCatalogueFileNameNew(DateTime dtPeriod, string menuId, string kieuKy,int indexValidityChild) {
            try {
                List<PathDm> lstReturn = new List<PathDm>();
                string strPath = "Menu.xml";
                int year = dtPeriod.Year;

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(strPath);
                // menuId is pasted into the XPath. If nothing matches, xmlnodes is null, and the
                // foreach below throws a NullReferenceException, which is logged and rethrown.
                XmlNode xmlnodes = xmlDoc.SelectSingleNode("Root/Menu[@ID='" + menuId + "']");

                //lay ngay ke khai tu ngay, den ngay
                DateTime[] arrNgay = getTuNgayDenNgay(kieuKy);


                // Any old value is removed first, because Dictionary.Add throws on an existing
                // key. The pair is stored before the null check, so a failed date computation
                // leaves null under this key.
                if (WinSettings.TTPeriodInfo.dicVar.ContainsKey("DATE_KY_KE_KHAI")) {
                    WinSettings.TTPeriodInfo.dicVar.Remove("DATE_KY_KE_KHAI");
                }
                WinSettings.TTPeriodInfo.dicVar.Add("DATE_KY_KE_KHAI",arrNgay);


                if (arrNgay == null) return null;

                foreach (XmlNode xmlnode in xmlnodes) {
                    string ngayBatDau = xmlnode.Attributes["StartDate"].Value;
                    string ngayKetThuc = xmlnode.Attributes["EndDate"] != null ? xmlnode.Attributes["EndDate"].Value : null;
                    // Entries without an EndDate are skipped entirely, even if they start inside
                    // the period.
                    if (HTKKFormater.isNullString(ngayKetThuc)) {
                        continue;
                    }

                    DateTime dateStart = DateTime.ParseExact(ngayBatDau, HTKKConfig.FORMAT_DATE_DDMMYYYY, CultureInfo.CurrentCulture);
                    DateTime dateEnd = DateTime.ParseExact(ngayKetThuc, HTKKConfig.FORMAT_DATE_DDMMYYYY, CultureInfo.CurrentCulture);

                    // For menu 77 when the declared year equals the cut-off year, every entry that
                    // starts on or after the cut-off is included, whether or not it overlaps the
                    // period dates.
                    if ((WinSettings.MenuID == "77" && (ConvertHelpers.ToNumber(WinSettings.TTPeriodInfo.Nam, ".") == DateTime.ParseExact("01/10/2019", HTKKConfig.FORMAT_DATE_DDMMYYYY,CultureInfo.CurrentCulture).Year)) && (dateStart >= DateTime.ParseExact("01/10/2019", HTKKConfig.FORMAT_DATE_DDMMYYYY, CultureInfo.CurrentCulture))) {

                        // indexValidityChild picks which child element supplies InterfaceIni. The
                        // PathDm gets the interface file, a default copy under ../InterfaceIni, a
                        // per-taxpayer copy under ../DataFiles/<mst>/, and the price-table files
                        // from GetPathDmGiaTinh for "100_14".
                        string inputInit = xmlnode.ChildNodes[indexValidityChild].Attributes["InterfaceIni"].Value;
                        string defaultPath = "../InterfaceIni/" + xmlnode.Attributes["DataFile"].Value;
                        List<string> lstGiaTinh = GetPathDmGiaTinh(DateTime.ParseExact(ngayBatDau, HTKKConfig.FORMAT_DATE_DDMMYYYY, CultureInfo.CurrentCulture), "100_14", kieuKy, indexValidityChild);
                        string tmpPath = "../DataFiles/" + WinSettings.HTKKHeaderInfo.mst + "/" + xmlnode.Attributes["DataFile"].Value;
                        lstReturn.Add(new PathDm(inputInit, defaultPath, tmpPath, lstGiaTinh));
                    } else {
                        // An entry applies when the period start falls inside it, or when it
                        // starts inside the period. For a period 01/07–30/09, an entry 01/09–31/12
                        // matches by the second test, and an entry 01/01–30/06 matches neither.
                        if ((arrNgay[0] >= dateStart && arrNgay[0] <= dateEnd) || (dateStart >= arrNgay[0] && dateStart <= arrNgay[1])) {
                            // Load danh mục mới từ 10/2019
                            if (dateStart >= DateTime.ParseExact("01/10/2019", HTKKConfig.FORMAT_DATE_DDMMYYYY, CultureInfo.CurrentCulture)) { // áp dụng chung cho tất cả menu --> lấy danh mục mới nhất

                                string inputInit = xmlnode.ChildNodes[indexValidityChild].Attributes["InterfaceIni"].Value;
                                string defaultPath = "../InterfaceIni/" + xmlnode.Attributes["DataFile"].Value;
                                List<string> lstGiaTinh = GetPathDmGiaTinh(DateTime.ParseExact(ngayBatDau, HTKKConfig.FORMAT_DATE_DDMMYYYY, CultureInfo.CurrentCulture), "100_14", kieuKy, indexValidityChild);
                                string tmpPath = "../DataFiles/" + WinSettings.HTKKHeaderInfo.mst + "/" + xmlnode.Attributes["DataFile"].Value;
                                lstReturn.Add(new PathDm(inputInit, defaultPath, tmpPath, lstGiaTinh));
                            } else {
                                // Load danh mục cũ trước 10/2019
                                if (WinSettings.MenuID != "77" || (ConvertHelpers.ToNumber(WinSettings.TTPeriodInfo.Nam, ".") < DateTime.ParseExact("01/10/2019", HTKKConfig.FORMAT_DATE_DDMMYYYY, CultureInfo.CurrentCulture).Year)) {
                                    string inputInit = xmlnode.ChildNodes[indexValidityChild].Attributes["InterfaceIni"].Value;
                                    string defaultPath = "../DataFiles/" + WinSettings.HTKKHeaderInfo.mst + "/" + xmlnode.ChildNodes[indexValidityChild].Attributes["DataFile"].Value + ".xml";
                                    lstReturn.Add(new PathDm(inputInit, defaultPath));
                                }
                            }
                        }
                    }

                }
                return lstReturn;
            } catch (Exception ex) {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name,ex);
                // Failures are logged and passed up. GetDanhMuc catches them and returns null.
                throw ex;
            }
        }
        public static List<string> GetPathDmGiaTinh(DateTime dateStart, string menuId, string kieuKy,int indexValidityChild) {
            // For "100_14", reads HieuLucBangGia.xml and selects the Map element whose ID is the
            // first three characters of maCQTCapCuc. Any other menuId uses the Menu element in
            // Menu.xml. A maCQTCapCuc shorter than three characters throws, and the exception is
            // logged and rethrown.
            List<string> lstStr = new List<string>();
            try {
                string strPath = "Menu.xml";
                if (menuId.Equals("100_14")) {
                    strPath = "HieuLucBangGia.xml";
                }
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(strPath);
                XmlNode xmlnodes = xmlDoc.SelectSingleNode("Root/Menu[@ID='" + menuId + "']");
                if (menuId.Equals("100_14")) {
                    xmlnodes = xmlDoc.SelectSingleNode("Root/Map[@ID='" + WinSettings.HTKKHeaderInfo.maCQTCapCuc.Substring(0, 3) + "']");
                }

                // The period dates used for the overlap test come from TTPeriodInfo, not from the
                // dateStart argument.
                DateTime[] arrNgay = getTuNgayDenNgay(kieuKy);
                if (arrNgay == null) return null;
                string nameFile;
                foreach (XmlNode xmlnode in xmlnodes) {
                    DateTime ngayxml = new DateTime();
                    string ngayBatDau = xmlnode.Attributes["StartDate"].Value;
                    string ngayKetThuc = xmlnode.Attributes["EndDate"] != null ? xmlnode.Attributes["EndDate"].Value : null;
                    if (HTKKFormater.isNullString(ngayKetThuc)) {
                        continue;
                    }

                    DateTime dateStart1 = DateTime.ParseExact(ngayBatDau, "dd/MM/yyyy", CultureInfo.CurrentCulture);
                    DateTime dateEnd1 = DateTime.ParseExact(ngayKetThuc, "dd/MM/yyyy", CultureInfo.CurrentCulture);
                    // This uses the same overlap rule as GetCatalogueFileNameNew, but with a fixed
                    // dd/MM/yyyy pattern.
                    if ((arrNgay[0] >= dateStart1 && arrNgay[0] <= dateEnd1) || (dateStart1 >= arrNgay[0] && dateStart1 <= arrNgay[1])) {
                        // Entries without the selected child are skipped instead of failing on the
                        // index.
                        if (xmlnode.ChildNodes.Count > indexValidityChild) {                            
                            nameFile = xmlnode.ChildNodes[indexValidityChild].Attributes["InterfaceIni"].Value;
                            // The name gets "_" plus the three-character code, "_" plus StartDate
                            // without slashes, inserted before ".xml". For example, "Gia.xml" with
                            // code ABC and StartDate 05/03/2021 becomes "Gia_ABC_05032021.xml".
                            // Replace affects every ".xml" in the name.
                            lstStr.Add(nameFile.Replace(".xml", "_" + WinSettings.HTKKHeaderInfo.maCQTCapCuc.Substring(0, 3) + "_" + ngayBatDau.Replace("/", "") + ".xml"));
                        }
                    }
                }
            }catch (Exception ex) {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name,ex);
                throw ex;
            }
            return lstStr;
        }


        /// <summary>
        /// GetDanhMuc
        /// </summary>
        /// <param name="nameFunction"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetDanhMuc(string nameFunction) {
            // Returns the code-to-name dictionary for the catalogue named by nameFunction, or null
            // on any failure. The period date is TuNgay for a single-day period when it is filled.
            // Otherwise it is the first day of a month chosen by kind: Thang, 12 for yearly, the
            // quarter's first month, or 1 when Quy is empty or the kind is unknown.
            try {
                Dictionary<string, string> dicName = new Dictionary<string, string>();
                DateTime dtPeriod;
                string taxPeriod = "";
                int month = 1;
                string stringDate = "";
                
                if (WinSettings.TTPeriodInfo.KieuKy == Constants.KyKeKhai.Ngay) {
                    month = Int32.Parse(WinSettings.TTPeriodInfo.Thang);
                    stringDate = WinSettings.TTPeriodInfo.TuNgay;
                } else if (WinSettings.TTPeriodInfo.KieuKy == Constants.KyKeKhai.Thang) {
                    month = Int32.Parse(WinSettings.TTPeriodInfo.Thang);
                } else if (WinSettings.TTPeriodInfo.KieuKy == Constants.KyKeKhai.Nam) {
                    month = 12;
                } else if (WinSettings.TTPeriodInfo.KieuKy == Constants.KyKeKhai.Quy) {
                    if (!HTKKFormater.isNullString(WinSettings.TTPeriodInfo.Quy))                        
                        month = GeneralFunctions.QuarterToFirstMonth(ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Quy, 0));
                }
                int year = Int32.Parse(WinSettings.TTPeriodInfo.Nam);
                if (!HTKKFormater.isNullString(stringDate)) {
                    dtPeriod = DateTime.ParseExact(stringDate,HTKKConfig.FORMAT_DATE_DDMMYYYY, CultureInfo.CurrentCulture);
                } else {
                    dtPeriod = new DateTime(year, month, 1);
                }

                // On the newer branch, IS_DM_MOI is set to "1" only if it is missing. Nothing here
                // removes it, so it stays set for later calls.
                if (isGetDmMoi(dtPeriod, nameFunction)) { // load danh mục mới nhất
                    if (!WinSettings.TTPeriodInfo.dicVar.ContainsKey("IS_DM_MOI"))
                        WinSettings.TTPeriodInfo.dicVar.Add("IS_DM_MOI", "1");

                    string menuId ="100_7";
                    int indexValidityChild = 0;
                    // Menu 100_7 is the default. 100_13 is used for GetDMKSBVMT or menus 86 and
                    // 87, and the two excise function names read the second validity child (index
                    // 1).
                    if (nameFunction == "GetDMKSBVMT" || WinSettings.MenuID == "86" || WinSettings.MenuID == "87") {  // GetDMKSBVMT or PhiBVMT
                        menuId = "100_13";
                    }
                    if (nameFunction == "GetDMThueTieuThuDB" || nameFunction == "GetDichVuThueTieuThuDB") {
                        indexValidityChild = 1;
                    }
                    List<PathDm> lstPath = GetCatalogueFileNameNew(dtPeriod, menuId, WinSettings.TTPeriodInfo.KieuKy, indexValidityChild);
                    dicName = WinDoWorkEvent.GetCatalogueNew(lstPath, nameFunction);
                } else {       //load danh mục cũ từ file XML                 
                    string filePath = "";
                    string nameFil = "";
                    DateTime dateEnd1;
                    string stringDate1;
                    if (nameFunction == "GetDMHoaDon") // for hoa don                   
                        filePath = HTKKConfig.INTERFACE_INI + "\\"+ "Catalogue_loai_HD.xml";
                    else if (nameFunction == "GetDMHoaDonDT") // for hoa don dien tu                   
                        filePath = HTKKConfig.INTERFACE_INI + "\\" + "Catalogue_loai_HDDT.xml";
                    else if (nameFunction == "GetHTHoaDon" || nameFunction == "GetDMThueBVMT" || nameFunction == "GetDMThan" || nameFunction == "GetDMXangDau"
                            || nameFunction == "GetDMNhomNganhNgheKD" || nameFunction == "GetDMHopDong" || nameFunction == "GetDMHopDong1" || nameFunction == "GetDMMucDich"
                            || nameFunction == "GetDMTrangThai" || nameFunction == "GetDMGhiChu" || nameFunction=="GetPhuongXaTheoCQT" || nameFunction == "GetDMMo") //from tong cuc 
                        filePath = "";
                    else if (nameFunction == "GetDMNganhNgheKD") // for nganh nghe kinh doanh cua lanh su
                        filePath = HTKKConfig.INTERFACE_INI + "\\" + "Catalogue_nganhnghe.xml";
                    else if (nameFunction == "GetDMBienLaiPhi") // dm bien lai phi
                        filePath = HTKKConfig.INTERFACE_INI + "\\" + "Catalogue_loai_BLP.xml";
                    else if (nameFunction == "GetDMDonVi") // dm don vi trien khai du an
                        filePath = HTKKConfig.INTERFACE_INI + "\\" + "Catalogue_29122007_2.xml";
                    else if (nameFunction == "GetDMTTDBDonVi") // don vi tinh thue dac biet
                        filePath = HTKKConfig.INTERFACE_INI + "\\" + "Catalogue_29122007.xml";
                    else if (nameFunction == "GetDMLoaiThongTinThayDoi") // loai thong tin thay doi
                        filePath = HTKKConfig.INTERFACE_INI + "\\" + "Catalogue_loai_ThongTinThayDoi.xml";
                    else if (nameFunction == "GetDMLoaiThongTinThayDoiBLP") // loai thong tin thay doi cho bien lai phi
                        filePath = HTKKConfig.INTERFACE_INI + "\\" + "Catalogue_loai_ThongTinThayDoiBLP.xml";
                    else if (nameFunction == "GetDMMucLePhiMonBaiCT22") // dm muc le phi mon bai ct22
                        filePath = HTKKConfig.INTERFACE_INI + "\\" + "Catalogue_Muc_Phi_Mon_Bai_ct22.xml";
                    else if (nameFunction == "GetDMMucLePhiMonBaiCT23") // dm muc le phi mon bai ct23
                        filePath = HTKKConfig.INTERFACE_INI + "\\" + "Catalogue_Muc_Phi_Mon_Bai_ct23.xml";
                    else if (nameFunction == "GetDMThueTieuThuDB" ||  nameFunction =="GetDichVuThueTieuThuDB") {
                        // These two names use the second path returned by GetCatalogueFileName
                        // rather than the first.
                        filePath = GeneralFunctions.GetCatalogueFileName(dtPeriod)[1];
                    } else {
                        // Yearly periods reuse the same year-based file redirects as DMTaiNguyen.
                        // For 2019, a path is set only for menus 77 and 87. Any other menu leaves
                        // filePath empty.
                        if (WinSettings.TTPeriodInfo.KieuKy == Constants.KyKeKhai.Nam) {
                            string nam = WinSettings.TTPeriodInfo.Nam;
                            if (nam.Equals("2008")) {
                                filePath = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0].Replace("Catalogue_052008_01", "CatalogueQTTN_2008_01");
                            } else if (nam.Equals("2010")) {
                                filePath = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0].Replace("Catalogue_072010_01", "CatalogueQTTN_2010_01");
                            } else if (nam.Equals("2014")) {
                                filePath = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0].Replace("Catalogue_022014_01", "CatalogueQTTN_2014_01");
                            } else if (nam.Equals("2016")) {
                                filePath = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0].Replace("Catalogue_072016_01", "CatalogueQTTN_2016_01");
                            } else if (nam.Equals("2019")) {
                                if (WinSettings.MenuID == "77" || WinSettings.MenuID == "87") {// phi va le phi qua cua hang xang dau
                                    if (!HTKKFormater.isNullString(WinSettings.TTPeriodInfo.DenNgay)) {
                                        dateEnd1 = DateTime.ParseExact(WinSettings.TTPeriodInfo.DenNgay, WinGlobals.FormatDateSave_dd_mm_yyyy, CultureInfo.CurrentCulture);
                                    } else {
                                        stringDate1 = WinSettings.TTPeriodInfo.DenThang;
                                        dateEnd1 = DateTime.ParseExact("01/" + stringDate1, WinGlobals.FormatDateSave_dd_mm_yyyy, CultureInfo.CurrentCulture);

                                        DateTime dtFirst = new DateTime(dateEnd1.Year, dateEnd1.Month, 1).AddMonths(1);
                                        dateEnd1 = dtFirst.AddDays(-1);
                                    }
                                    DateTime dateStartTemp = DateTime.ParseExact("01/10/2019", WinGlobals.FormatDateSave_dd_mm_yyyy, CultureInfo.CurrentCulture);
                                    // The older 2019 file is chosen only when the period end lies
                                    // in or after the cut-off year and on or before the cut-off
                                    // date itself.
                                    if (dateEnd1.Year >= dateStartTemp.Year && dateEnd1 <= dateStartTemp) {
                                        filePath = "../InterfaceIni/" + "Catalogue_012019_01.xml";
                                    }
                                }
                            } else {
                                filePath = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0];
                            }
                        } else // for thang, quy, ngay
                            filePath = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0];
                    }
                    // Only the file name is kept, and only when the path ends in ".xml" and
                    // contains a backslash. A copy of that name under DATAFILES\<mst>\ wins when
                    // it exists.
                    if (filePath.EndsWith(".xml") && filePath.IndexOf("\\") > -1) {
                        nameFil = filePath.Split('\\')[filePath.Split('\\').Length - 1];
                    }
                    string pathin = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + nameFil;
                    // When nameFil is empty, pathin names the taxpayer folder. File.Exists returns
                    // false for a directory, so filePath is used instead.
                    if (File.Exists(pathin)) dicName = WinDoWorkEvent.GetCatalogue(pathin, nameFunction);
                    else dicName = WinDoWorkEvent.GetCatalogue(filePath, nameFunction);
                }

                return dicName;
            } catch (Exception ex) {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        public static bool isGetDmMoi(DateTime dtPeriod,string nameFunction) {
            // Only five function names can switch to the newer catalogue. Any other name returns
            // false immediately.
            bool bol_check = false;
            if (nameFunction != "GetDMKhoangSan" && nameFunction != "GetDMKSBVMT" && nameFunction != "GetDMThueTieuThuDB"
               && nameFunction != "GetDichVuThueTieuThuDB" && nameFunction != "23") return false;
            

            DateTime dateStartTemp = DateTime.ParseExact("01/10/2019", HTKKConfig.FORMAT_DATE_DDMMYYYY,CultureInfo.CurrentCulture);

            
            // The period end is taken in this order: DenThang as its first day, then DenNgay, then
            // 1 January of Nam. All are parsed with HTKKConfig.FORMAT_DATE_DDMMYYYY.
            string stringDate = WinSettings.TTPeriodInfo.DenThang;
            if (HTKKFormater.isNullString(stringDate)) {
                stringDate = WinSettings.TTPeriodInfo.DenNgay;
            } else {
                stringDate = "01/" + stringDate;
            }
            if (HTKKFormater.isNullString(stringDate)) {
                stringDate = "01/01/" + WinSettings.TTPeriodInfo.Nam;
            }
            DateTime dateEndTemp = DateTime.ParseExact(stringDate,HTKKConfig.FORMAT_DATE_DDMMYYYY,CultureInfo.CurrentCulture);

            if (WinSettings.TTPeriodInfo.KieuKy == Constants.KyKeKhai.Nam) {
                // For a yearly period, the end is moved to the last day of its month. Menu 77 in
                // the cut-off year is always newer. Otherwise a later year is newer, or the same
                // year when the end reaches the cut-off.
                DateTime dtFirstEnd = new DateTime(dateEndTemp.Year, dateEndTemp.Month, 1);
                dtFirstEnd = dtFirstEnd.AddMonths(1);
                dateEndTemp = dtFirstEnd.AddDays(-1);

                if (WinSettings.MenuID == "77" && (Double)dtPeriod.Year == (Double)dateStartTemp.Year) {
                    return true;
                } else if (((Double)dtPeriod.Year > (Double)dateStartTemp.Year)
                        || (((Double)dtPeriod.Year == (Double)dateStartTemp.Year) && (dateEndTemp >= dateStartTemp))) { // năm từ 2020
                    return true;
                }
            } else if (WinSettings.TTPeriodInfo.KieuKy == Constants.KyKeKhai.Thang) {
                // For a monthly period, the result is true for a later year, or for the cut-off
                // year when the month is at least the cut-off month and the period end reaches the
                // cut-off.
                if (((Double)dtPeriod.Year > (Double)dateStartTemp.Year) 
                    || (((Double)dtPeriod.Year == (Double)dateStartTemp.Year) && ((Double)dtPeriod.Month >= (Double)dateStartTemp.Month) && (dateEndTemp >= dateStartTemp))) // tháng từ 10/2019 trở lên
                    return true;
            } else if (WinSettings.TTPeriodInfo.KieuKy == Constants.KyKeKhai.Quy) {
                // For a quarterly period, the start is TuNgay when filled, otherwise dtPeriod. The
                // result is true when the period spans the cut-off or starts after it.
                DateTime dtePeriodStart = HTKKFormater.isNullString(WinSettings.TTPeriodInfo.TuNgay) ? dtPeriod : DateTime.ParseExact(WinSettings.TTPeriodInfo.TuNgay, HTKKConfig.FORMAT_DATE_DDMMYYYY, CultureInfo.CurrentCulture);
                if ((dtePeriodStart <= dateStartTemp && dateEndTemp >= dateStartTemp) || (dtePeriodStart > dateStartTemp)) // quý 4 năm 2019
                    return true;
            } else {
                // Single-day and other kinds compare only dtPeriod with the cut-off.
                if (dtPeriod >= DateTime.ParseExact("01/10/2019", HTKKConfig.FORMAT_DATE_DDMMYYYY, CultureInfo.CurrentCulture))// ngay từ 10/2019
                    return true;
            }

            // Reaching here means no rule matched, and bol_check is still false.
            return bol_check;
        }

    }
}
