using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace TAX.HTKK.Business
{
    /// <summary>
    /// Các hàm dùng chung của tầng nghiệp vụ: chuỗi, ngày, kỳ kê khai, hạn nộp, đường dẫn file.
    /// Nhiều hàm là extension method vì chương trình gọi cả dạng GeneralFunctions.X(a, ...) lẫn a.X(...).
    /// </summary>
    public static partial class GeneralFunctions
    {
        /// <summary>Biến dùng chung giữa các màn hình (key_action, NgayTB03BLP, ...)</summary>
        public static Dictionary<string, string> dicVar = new Dictionary<string, string>();

        private static readonly string[] FormatNgay = { "dd/MM/yyyy", "d/M/yyyy", "ddMMyyyy", "yyyy-MM-dd", "dd/MM/yyyy HH:mm:ss" };

        #region Chuỗi

        /// <summary>"AA_38" -> {cột, dòng} tính từ 0</summary>
        public static int[] ArrayCellId(string cellId)
        {
            string[] arr = cellId.Trim().Split('_');
            return new int[] { HTKKFile.ColumnLettersToIndex(arr[0]) - 1, int.Parse(arr[1]) - 1 };
        }

        public static bool IsNumeric(this string value)
        {
            double d;
            return !string.IsNullOrEmpty(value) && double.TryParse(value.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out d);
        }

        /// <summary>Ghép mã và tên: "ma - ten"; thiếu một vế thì trả vế còn lại</summary>
        public static string FormatKey2(this string key, string value, string separator)
        {
            if (string.IsNullOrEmpty(key)) return value ?? "";
            if (string.IsNullOrEmpty(value)) return key;
            return key + separator + value;
        }

        /// <summary>Bỏ tiền tố (vd "ma - ") ở đầu chuỗi</summary>
        public static string ReplaceFromStart(string value, string prefix)
        {
            if (value == null) return "";
            if (!string.IsNullOrEmpty(prefix) && value.StartsWith(prefix)) return value.Substring(prefix.Length);
            return value;
        }

        public static string ListToString(List<string> list, string separator)
        {
            return list == null ? "" : string.Join(separator, list);
        }

        /// <summary>Tách chuỗi, bỏ phần tử rỗng</summary>
        public static List<string> SplitString(this string value, string separator)
        {
            if (string.IsNullOrEmpty(value)) return new List<string>();
            return value.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).Where(x => x.Length > 0).ToList();
        }

        /// <summary>Tách chuỗi, giữ phần tử rỗng (dòng dữ liệu "v1###v2###...": vị trí có nghĩa)</summary>
        public static List<string> SplitString2(string value, string separator)
        {
            if (value == null) return new List<string>();
            return value.Split(new string[] { separator }, StringSplitOptions.None).ToList();
        }

        /// <summary>Một trong hai mã là phần cuối của mã kia (mã tỉnh 2 hay 3 ký tự)</summary>
        public static bool EndsWith2(string value1, string value2)
        {
            if (string.IsNullOrEmpty(value1) || string.IsNullOrEmpty(value2)) return false;
            return value1.EndsWith(value2) || value2.EndsWith(value1);
        }

        /// <summary>Danh sách không có giá trị nào</summary>
        public static bool CheckInListEmpty(List<string> list)
        {
            return list == null || list.All(x => string.IsNullOrEmpty(x) || x.Trim().Length == 0);
        }

        /// <summary>"ddMMyyyy" / "yyyy-MM-dd" / ngày giờ -> "dd/MM/yyyy"</summary>
        public static string FormartDateStr(string value)
        {
            if (string.IsNullOrEmpty(value)) return "";
            DateTime dt;
            if (DateTime.TryParseExact(value.Trim(), FormatNgay, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                return dt.ToString("dd/MM/yyyy");
            return value;
        }

        /// <summary>Chỉ cho nhập chữ số (và '/' với ô ngày: kieu 1) vào ô đang sửa</summary>
        public static void CompareKeycode(KeyPressEventArgs e, int kieu)
        {
            try
            {
                if (e == null || char.IsControl(e.KeyChar) || char.IsDigit(e.KeyChar)) return;
                if (kieu == 1 && e.KeyChar == '/') return;
                e.Handled = true;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>Tham chiếu sang sheet khác trong công thức: "='01-1/KHBS'!D15" -> "01-1/KHBS#15#D"</summary>
        public static string GetCellValild(string formula)
        {
            if (string.IsNullOrEmpty(formula)) return "";
            Match m = Regex.Match(formula.Trim(), @"^=?\s*'?([^'!]+)'?!\$?([A-Za-z]+)\$?(\d+)\s*$");
            if (!m.Success) return "";
            return m.Groups[1].Value + "#" + m.Groups[3].Value + "#" + m.Groups[2].Value.ToUpper();
        }

        #endregion

        #region Số, validate

        public static int getMaxLen(string maxLen)
        {
            int n;
            return int.TryParse(("" + maxLen).Trim(), out n) ? n : 0;
        }

        public static double getMinNumber(string minValue)
        {
            double d;
            return double.TryParse(("" + minValue).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out d) ? d : -99999999999999;
        }

        public static double getMaxNumber(string maxValue)
        {
            double d;
            return double.TryParse(("" + maxValue).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out d) ? d : 99999999999999;
        }

        #endregion

        #region Quý, năm tài chính

        public static int QuarterToFirstMonth(int quy)
        {
            return quy * 3 - 2;
        }

        public static int QuarterToLastMonth(int quy)
        {
            return quy * 3;
        }

        /// <summary>Ngày đầu quý theo năm tài chính bắt đầu ngày ngayBD tháng thangBD</summary>
        public static DateTime GetNgayDauQuy(int quy, int nam, int ngayBD, int thangBD)
        {
            if (thangBD < 1 || thangBD > 12) thangBD = 1;
            if (ngayBD < 1 || ngayBD > 28) ngayBD = 1;
            return new DateTime(nam, thangBD, ngayBD).AddMonths((quy - 1) * 3);
        }

        public static DateTime GetNgayCuoiQuy(int quy, int nam, int ngayBD, int thangBD)
        {
            return GetNgayDauQuy(quy, nam, ngayBD, thangBD).AddMonths(3).AddDays(-1);
        }

        public static DateTime NgayCuoiNamTaiChinh(int nam, int thangBD, int ngayBD)
        {
            return GetNgayDauQuy(1, nam, ngayBD, thangBD).AddYears(1).AddDays(-1);
        }

        /// <summary>Quý và năm tài chính chứa tháng thangKy của năm nam; ngayBDNamTC dạng "dd/MM"</summary>
        public static List<string> GetQuyByNamTC(int thangKy, int nam, string ngayBDNamTC)
        {
            List<string> lst = new List<string>();
            try
            {
                int thangBD = 1;
                if (!string.IsNullOrEmpty(ngayBDNamTC) && ngayBDNamTC.Split('/').Length > 1)
                    thangBD = ConvertHelpers.ConvertToInt(ngayBDNamTC.Split('/')[1], 1);
                if (thangBD < 1 || thangBD > 12) thangBD = 1;
                int lech = (thangKy - thangBD + 12) % 12;
                lst.Add((lech / 3 + 1).ToString());
                lst.Add((thangKy >= thangBD ? nam : nam - 1).ToString());
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return lst;
        }

        #endregion

        #region Kỳ kê khai, hạn nộp

        private static DateTime ToDate(string value)
        {
            DateTime dt;
            if (!string.IsNullOrEmpty(value) && DateTime.TryParseExact(value.Trim(), FormatNgay, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                return dt;
            return DateTime.MinValue;
        }

        /// <summary>Ngày đầu kỳ kê khai: tháng / quý / năm / ngày / từ ngày</summary>
        public static DateTime GetNgayDauKyKeKhai(HTKKCMCTTinChungInfo ttChung, HTKKPeriodInfo period)
        {
            try
            {
                int nam = ConvertHelpers.ConvertToInt(period.Nam, DateTime.Now.Year);
                switch (period.KieuKy)
                {
                    case "M":
                        return new DateTime(nam, ConvertHelpers.ConvertToInt(period.Thang, 1), 1);
                    case "Q":
                        return GetNgayDauQuy(ConvertHelpers.ConvertToInt(period.Quy, 1), nam, 1, 1);
                    case "D":
                        if (ToDate(period.Ngay) != DateTime.MinValue) return ToDate(period.Ngay);
                        break;
                }
                if (ToDate(period.TuNgay) != DateTime.MinValue) return ToDate(period.TuNgay);
                if (ttChung != null && ToDate(ttChung.kyKKhaiTuNgay) != DateTime.MinValue) return ToDate(ttChung.kyKKhaiTuNgay);
                if (!string.IsNullOrEmpty(period.TuThang)) return ToDate("01/" + period.TuThang.Trim());
                return new DateTime(nam, 1, 1);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return DateTime.MinValue;
            }
        }

        /// <summary>Ngày cuối kỳ kê khai</summary>
        public static DateTime GetNgayCuoiKyKeKhai(HTKKCMCTTinChungInfo ttChung, HTKKPeriodInfo period)
        {
            try
            {
                int nam = ConvertHelpers.ConvertToInt(period.Nam, DateTime.Now.Year);
                switch (period.KieuKy)
                {
                    case "M":
                        return new DateTime(nam, ConvertHelpers.ConvertToInt(period.Thang, 1), 1).AddMonths(1).AddDays(-1);
                    case "Q":
                        return GetNgayCuoiQuy(ConvertHelpers.ConvertToInt(period.Quy, 1), nam, 1, 1);
                    case "D":
                        if (ToDate(period.Ngay) != DateTime.MinValue) return ToDate(period.Ngay);
                        break;
                }
                if (ToDate(period.DenNgay) != DateTime.MinValue) return ToDate(period.DenNgay);
                if (ttChung != null && ToDate(ttChung.kyKKhaiDenNgay) != DateTime.MinValue) return ToDate(ttChung.kyKKhaiDenNgay);
                if (!string.IsNullOrEmpty(period.DenThang)) return ToDate("01/" + period.DenThang.Trim()).AddMonths(1).AddDays(-1);
                return new DateTime(nam, 12, 31);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Hạn nộp tờ khai (Luật Quản lý thuế): tháng - ngày 20 tháng sau; quý - ngày cuối tháng đầu quý sau
        /// (trước 07/2020: ngày 30); năm - ngày cuối tháng thứ 3 sau năm tài chính; theo lần phát sinh - 10 ngày.
        /// Hạn rơi vào thứ bảy, chủ nhật thì lùi sang ngày làm việc kế tiếp.
        /// </summary>
        public static DateTime GetHanNopToKhai(HTKKPeriodInfo period, HTKKHeaderInfo header)
        {
            DateTime han;
            try
            {
                int nam = ConvertHelpers.ConvertToInt(period.Nam, DateTime.Now.Year);
                switch (period.KieuKy)
                {
                    case "M":
                        han = new DateTime(nam, ConvertHelpers.ConvertToInt(period.Thang, 1), 20).AddMonths(1);
                        break;
                    case "Q":
                        DateTime dauQuySau = GetNgayCuoiQuy(ConvertHelpers.ConvertToInt(period.Quy, 1), nam, 1, 1).AddDays(1);
                        han = dauQuySau < new DateTime(2020, 7, 1) ? dauQuySau.AddDays(29) : dauQuySau.AddMonths(1).AddDays(-1);
                        break;
                    case "Y":
                        int thangBD = 1, ngayBD = 1;
                        if (header != null && !string.IsNullOrEmpty(header.NgayBatDauNamTaiChinh) && header.NgayBatDauNamTaiChinh.Split('/').Length > 1)
                        {
                            ngayBD = ConvertHelpers.ConvertToInt(header.NgayBatDauNamTaiChinh.Split('/')[0], 1);
                            thangBD = ConvertHelpers.ConvertToInt(header.NgayBatDauNamTaiChinh.Split('/')[1], 1);
                        }
                        DateTime cuoiNam = NgayCuoiNamTaiChinh(nam, thangBD, ngayBD);
                        han = new DateTime(cuoiNam.Year, cuoiNam.Month, 1).AddMonths(4).AddDays(-1);
                        break;
                    default:
                        han = GetNgayCuoiKyKeKhai(null, period).AddDays(10);
                        break;
                }
                while (han.DayOfWeek == DayOfWeek.Saturday || han.DayOfWeek == DayOfWeek.Sunday) han = han.AddDays(1);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                han = DateTime.MinValue;
            }
            return han;
        }

        /// <summary>Số ngày chậm nộp: từ sau hạn nộp đến ngày lập KHBS (mặc định hôm nay); không âm</summary>
        public static int SoNgayNopCham(HTKKPeriodInfo period, HTKKHeaderInfo header = null)
        {
            try
            {
                DateTime han = GetHanNopToKhai(period, header);
                if (han == DateTime.MinValue) return 0;
                DateTime ngayLap = ToDate(period.NgayLapKHBS);
                if (ngayLap == DateTime.MinValue) ngayLap = DateTime.Today;
                int soNgay = (ngayLap.Date - han.Date).Days;
                return soNgay > 0 ? soNgay : 0;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return 0;
            }
        }

        #endregion

        #region File, danh mục, phiên bản

        /// <summary>Tên file Sections: folder\dataFile_version.ext (version bỏ dấu chấm; không có version: dataFile.ext)</summary>
        public static string GetXMLFileName(string folder, string dataFile, string version, string extension)
        {
            string ver = (version ?? "").Replace(".", "").Trim();
            string path = folder ?? "";
            if (path.Length > 0 && !path.EndsWith("\\") && !path.EndsWith("/")) path += "\\";
            return path + dataFile + (ver.Length > 0 ? "_" + ver : "") + "." + extension;
        }

        /// <summary>Các mốc hiệu lực của danh mục tài nguyên (MMyyyy)</summary>
        private static readonly string[] MocDanhMuc = { "052008", "042010", "072010", "022014", "072016", "012019", "092019" };

        /// <summary>
        /// [0] danh mục chung (tài nguyên) Catalogue_MMyyyy_01.xml, [1] danh mục thuế TTĐB Catalogue_TTDB_MMyyyy_01.xml,
        /// MMyyyy là mốc hiệu lực gần nhất không sau kỳ; thư mục INTERFACE_INI
        /// </summary>
        public static string[] GetCatalogueFileName(DateTime dtPeriod)
        {
            string moc = MocDanhMuc[0];
            foreach (string m in MocDanhMuc)
            {
                if (new DateTime(int.Parse(m.Substring(2)), int.Parse(m.Substring(0, 2)), 1) <= dtPeriod) moc = m;
            }
            return new string[]
            {
                HTKKConfig.INTERFACE_INI + "\\Catalogue_" + moc + "_01.xml",
                HTKKConfig.INTERFACE_INI + "\\Catalogue_TTDB_" + moc + "_01.xml"
            };
        }

        private static readonly Dictionary<string, Dictionary<string, string>> _dmTieuMuc = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>Tên tiểu mục theo mã, từ danh mục DM_MaTM.xml (Item MaTM/TenTM, hiệu lực StartDate/EndDate nếu có)</summary>
        public static string GetTenTmByMaTm(string maTieuMuc, DateTime ngayApDung)
        {
            try
            {
                if (string.IsNullOrEmpty(maTieuMuc)) return "";
                XmlDocument doc = new XmlDocument();
                doc.Load(HTKKConfig.INTERFACE_INI + "\\DM_MaTM.xml");
                foreach (XmlNode item in doc.GetElementsByTagName("Item"))
                {
                    if (item.Attributes["MaTM"] == null || item.Attributes["MaTM"].Value.Trim() != maTieuMuc.Trim()) continue;
                    DateTime tu = item.Attributes["StartDate"] == null ? DateTime.MinValue : ToDate(item.Attributes["StartDate"].Value);
                    DateTime den = item.Attributes["EndDate"] == null ? DateTime.MinValue : ToDate(item.Attributes["EndDate"].Value);
                    if (ngayApDung < tu || (den != DateTime.MinValue && ngayApDung > den)) continue;
                    return item.Attributes["TenTM"] == null ? "" : item.Attributes["TenTM"].Value;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return "";
        }

        /// <summary>Mã tiểu mục của hàng hóa theo MapMCT_TieuMuc.xml: /Root/Map[@ID=loaiHangHoa]/*[@MaHangHoa]/@MaTieuMuc</summary>
        public static string GetMaTieuMucByMaHH(string maHangHoa, string loaiHangHoa)
        {
            try
            {
                if (!_dmTieuMuc.ContainsKey(loaiHangHoa))
                {
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    XmlDocument doc = new XmlDocument();
                    doc.Load("MapMCT_TieuMuc.xml");
                    foreach (XmlNode node in doc.SelectNodes("/Root/Map[@ID='" + loaiHangHoa + "']/*[@MaHangHoa]"))
                    {
                        dic[node.Attributes["MaHangHoa"].Value.Trim()] = node.Attributes["MaTieuMuc"] == null ? "" : node.Attributes["MaTieuMuc"].Value.Trim();
                    }
                    _dmTieuMuc[loaiHangHoa] = dic;
                }
                string ma;
                return _dmTieuMuc[loaiHangHoa].TryGetValue(maHangHoa.Trim(), out ma) ? ma : "";
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }

        /// <summary>Giá trị (@Value) của ô có CellID trong file dữ liệu Sections đã lưu</summary>
        public static string GetValueInXml(string fileName, string cellId)
        {
            try
            {
                if (!File.Exists(fileName)) return "";
                XmlDocument doc = new XmlDocument();
                doc.Load(fileName);
                XmlNode cell = doc.SelectSingleNode("//Cell[@CellID='" + cellId + "']");
                return cell == null || cell.Attributes["Value"] == null ? "" : cell.Attributes["Value"].Value;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }

        /// <summary>Ngày hiệu lực (dd/MM/yyyy) đọc ở thuộc tính của Menu hoặc của nút Validity</summary>
        public static DateTime getDateEffectByAttributes(XmlNode menuNode, string attributeName)
        {
            try
            {
                if (menuNode == null) return DateTime.MinValue;
                XmlAttribute att = menuNode.Attributes[attributeName];
                if (att == null && menuNode.SelectSingleNode("Validity") != null) att = menuNode.SelectSingleNode("Validity").Attributes[attributeName];
                return att == null ? DateTime.MinValue : ToDate(att.Value);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Chọn trong các phiên bản của tờ khai (VersionToKhai.XML) bản có hiệu lực ở đầu kỳ kê khai.
        /// true khi bản đó khác bản đang dùng (menuNode được thay, form phải nạp lại).
        /// </summary>
        public static bool checkVersionDateEffect(ref XmlNode menuNode, HTKKPeriodInfo period, XmlNodeList versionNodes)
        {
            try
            {
                if (versionNodes == null || versionNodes.Count == 0) return false;
                DateTime dauKy = GetNgayDauKyKeKhai(null, period);
                XmlNode chon = null;
                foreach (XmlNode node in versionNodes)
                {
                    DateTime tu = getDateEffectByAttributes(node, "StartDate");
                    DateTime den = getDateEffectByAttributes(node, "EndDate");
                    if (dauKy >= tu && (den == DateTime.MinValue || dauKy <= den)
                        && (chon == null || tu > getDateEffectByAttributes(chon, "StartDate")))
                        chon = node;
                }
                if (chon == null) return false;
                string verCu = menuNode == null || menuNode.Attributes["VersionXML"] == null ? "" : menuNode.Attributes["VersionXML"].Value;
                string verMoi = chon.Attributes["VersionXML"] == null ? "" : chon.Attributes["VersionXML"].Value;
                if (menuNode != null && verCu == verMoi) return false;
                menuNode = chon;
                return true;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return false;
            }
        }

        /// <summary>Chọn phiên bản tờ khai có VersionXML (bỏ dấu chấm) bằng versionXML; true khi tìm thấy</summary>
        public static bool checkVersionEffectByVerXml(ref XmlNode menuNode, XmlNodeList versionNodes, string versionXML)
        {
            try
            {
                if (versionNodes == null) return false;
                string ver = (versionXML ?? "").Replace(".", "");
                foreach (XmlNode node in versionNodes)
                {
                    if (node.Attributes["VersionXML"] != null && node.Attributes["VersionXML"].Value.Replace(".", "") == ver)
                    {
                        menuNode = node;
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return false;
        }

        #endregion

        #region Thông tin người nộp thuế

        private static readonly Dictionary<string, HTKKCMCTTinChungInfo> _dicHeader = new Dictionary<string, HTKKCMCTTinChungInfo>();

        /// <summary>
        /// Thông tin cơ quan thuế của NNT (đọc Header.xml qua HTKKFactory). docLai = false dùng bản đã đọc trước đó nếu có.
        /// </summary>
        public static HTKKCMCTTinChungInfo GetHeaderInfo(string mst, bool docLai)
        {
            try
            {
                if (!docLai && _dicHeader.ContainsKey(mst)) return _dicHeader[mst];
                HTKKHeaderInfo header = new HTKKHeaderInfo();
                header.mst = mst;
                HTKKFactory.GetInstanceHTKKHeader().SetPropertyHeader(ref header, mst);
                HTKKCMCTTinChungInfo info = new HTKKCMCTTinChungInfo();
                info.mst = mst;
                info.maCQTCapCuc = header.maCQTCapCuc ?? "";
                info.tenCQTCapCuc = header.tenCQTCapCuc ?? "";
                info.maCQTNoiNop = header.maCQTNoiNop ?? "";
                info.tenCQTNoiNop = header.tenCQTNoiNop ?? "";
                _dicHeader[mst] = info;
                return info;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return new HTKKCMCTTinChungInfo();
            }
        }

        /// <summary>
        /// Thông tin NNT đủ để kê khai: MST hợp lệ, tên, địa chỉ, tỉnh, huyện, CQT cấp cục và CQT quản lý.
        /// </summary>
        public static bool CheckThongTinNNT(HTKKHeaderInfo header)
        {
            if (header == null || !ValidateBase.CheckMaSoThue(header.mst)) return false;
            string[] batBuoc =
            {
                header.tenNNT, header.dchiNNT,
                string.IsNullOrEmpty(header.maTinhNNT) ? header.tenTinhNNT : header.maTinhNNT,
                string.IsNullOrEmpty(header.maHuyenNNT) ? header.tenHuyenNNT : header.maHuyenNNT,
                string.IsNullOrEmpty(header.maCQTCapCuc) ? header.tenCQTCapCuc : header.maCQTCapCuc,
                string.IsNullOrEmpty(header.maCQTNoiNop) ? header.tenCQTNoiNop : header.maCQTNoiNop
            };
            return batBuoc.All(x => !string.IsNullOrEmpty(x) && x.Trim().Length > 0);
        }

        #endregion
    }
}
