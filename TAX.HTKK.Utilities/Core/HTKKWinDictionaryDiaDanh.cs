using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// Danh mục địa danh, cơ quan thuế và các danh mục chọn trong ô bảng tính, đọc một lần từ thư mục
    /// HTKKConfig.INTERFACE_INI. Mỗi tệp gồm các nút &lt;Item Value="ma###ten[###maCha]"/&gt;
    /// (hoặc &lt;Item Ma="" Ten=""/&gt;).
    /// Chiều của từ điển theo cách dùng: danh mục chọn theo chữ (QuanHe, QuocTich, dicTinhTP, CoQuanThueCapCuc,
    /// getTinhTP) là tên → mã; các danh mục còn lại là mã → tên.
    /// </summary>
    public static class HTKKWinDictionaryDiaDanh
    {
        public const string FILE_TINH_TP = "Catalogue_Tinh_Thanh.xml";            // ma###ten (mã tỉnh 3 số; 999 = Khác/nước ngoài)
        public const string FILE_QUAN_HUYEN = "Catalogue_Quan_Huyen.xml";         // ma###ten###maTinh
        public const string FILE_PHUONG_XA = "Catalogue_Phuong_Xa.xml";           // ma###ten###maHuyen
        public const string FILE_CQT_CAP_CUC = "Catalogue_CQT_Cap_Cuc.xml";       // ma###ten (ma 5 số, 3 số đầu = mã cục)
        public const string FILE_CQT_QUAN_LY = "Catalogue_CQT_Quan_Ly.xml";       // ma###ten (3 số đầu = mã cục quản lý cấp trên)
        public const string FILE_TRUONG_HOP_QT = "Catalogue_Truong_Hop_Quyet_Toan.xml"; // menuID###ma###ten
        public const string MA_TINH_KHAC = "999";

        private static readonly Dictionary<string, object> _cache = new Dictionary<string, object>();

        #region Địa danh
        /// <summary>Tên tỉnh/thành phố → mã (gồm cả mục "Khác").</summary>
        public static Dictionary<string, string> dicTinhTP { get { return Cached("dicTinhTP", () => Invert(Read(FILE_TINH_TP))); } }

        /// <summary>Mã tỉnh → tên (gồm cả mục "Khác").</summary>
        public static Dictionary<string, string> TinhTP { get { return Cached("TinhTP", () => ToDic(Read(FILE_TINH_TP))); } }

        /// <summary>Mã tỉnh → tên, chỉ các tỉnh Việt Nam.</summary>
        public static Dictionary<string, string> TinhTP_VN { get { return Cached("TinhTP_VN", () => ToDic(Read(FILE_TINH_TP).Where(r => r[0] != MA_TINH_KHAC))); } }

        /// <summary>Mã quận/huyện → tên.</summary>
        public static Dictionary<string, string> dicQuanHuyen { get { return Cached("dicQuanHuyen", () => ToDic(Read(FILE_QUAN_HUYEN))); } }

        /// <summary>Mã tỉnh (hoặc "ALL") → (mã quận/huyện → tên).</summary>
        public static Dictionary<string, Dictionary<string, string>> dicQuanHuyenByTinhTP { get { return Cached("dicQuanHuyenByTinhTP", () => GroupByParent(Read(FILE_QUAN_HUYEN))); } }

        /// <summary>Mã phường/xã → tên.</summary>
        public static Dictionary<string, string> dicPhuongXa { get { return Cached("dicPhuongXa", () => ToDic(Read(FILE_PHUONG_XA))); } }

        /// <summary>Mã quận/huyện (hoặc "ALL") → (mã phường/xã → tên).</summary>
        public static Dictionary<string, Dictionary<string, string>> dicPhuongXaByQuanHuyen { get { return Cached("dicPhuongXaByQuanHuyen", () => GroupByParent(Read(FILE_PHUONG_XA))); } }

        /// <summary>
        /// Tỉnh/thành phố chọn được theo quốc gia/quốc tịch (tên → mã): Việt Nam ("01", "VN" hoặc rỗng) → các tỉnh
        /// Việt Nam; nước khác → mục "Khác".
        /// </summary>
        public static Dictionary<string, string> getTinhTP(string maQuocGia)
        {
            bool vietNam = string.IsNullOrEmpty(maQuocGia) || maQuocGia == "01" || maQuocGia.ToUpperInvariant() == "VN";
            return dicTinhTP.Where(p => (p.Value != MA_TINH_KHAC) == vietNam).ToDictionary(p => p.Key, p => p.Value);
        }

        /// <summary>Mã quận/huyện theo tên, trong tỉnh tinhTP (tên hoặc mã tỉnh); "" nếu không có.</summary>
        public static string getMaQuanHuyen(string tenQuanHuyen, string tinhTP)
        {
            if (dicQuanHuyen.ContainsKey(tenQuanHuyen ?? "")) return tenQuanHuyen;
            Dictionary<string, string> list;
            if (!dicQuanHuyenByTinhTP.TryGetValue(ResolveCode(tinhTP, dicTinhTP), out list)) list = dicQuanHuyen;
            return list.FirstOrDefault(p => p.Value == tenQuanHuyen).Key ?? "";
        }

        /// <summary>Phường/xã (mã → tên) của quận/huyện quanHuyen (tên hoặc mã) thuộc tỉnh tinhTP (tên hoặc mã).</summary>
        public static Dictionary<string, string> getPhuongXa(string tinhTP, string quanHuyen)
        {
            string maHuyen = getMaQuanHuyen(quanHuyen, tinhTP);
            Dictionary<string, string> list;
            if (!string.IsNullOrEmpty(maHuyen) && dicPhuongXaByQuanHuyen.TryGetValue(maHuyen, out list))
                return new Dictionary<string, string>(list);
            return new Dictionary<string, string>();
        }

        /// <summary>Mã phường/xã theo tên, trong quận/huyện quanHuyen (tên hoặc mã); "" nếu không có.</summary>
        public static string getMaPhuongXa(string tenPhuongXa, string quanHuyen)
        {
            if (dicPhuongXa.ContainsKey(tenPhuongXa ?? "")) return tenPhuongXa;
            string maHuyen = dicQuanHuyen.ContainsKey(quanHuyen ?? "") ? quanHuyen : dicQuanHuyen.FirstOrDefault(p => p.Value == quanHuyen).Key;
            Dictionary<string, string> list;
            if (maHuyen == null || !dicPhuongXaByQuanHuyen.TryGetValue(maHuyen, out list)) list = dicPhuongXa;
            return list.FirstOrDefault(p => p.Value == tenPhuongXa).Key ?? "";
        }
        #endregion

        #region Cơ quan thuế
        /// <summary>"101 - Cục Thuế ..." → mã cơ quan thuế cấp cục ("10100").</summary>
        public static Dictionary<string, string> CoQuanThueCapCuc
        {
            get
            {
                return Cached("CoQuanThueCapCuc", () =>
                {
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    foreach (string[] r in Read(FILE_CQT_CAP_CUC))
                    {
                        string key = (r[0].Length >= 3 ? r[0].Substring(0, 3) : r[0]) + " - " + r[1];
                        if (!dic.ContainsKey(key)) dic.Add(key, r[0]);
                    }
                    return dic;
                });
            }
        }

        /// <summary>Mã cơ quan thuế quản lý (chi cục/cục) → tên.</summary>
        public static Dictionary<string, string> CoQuanThueQuanLy { get { return Cached("CoQuanThueQuanLy", () => ToDic(Read(FILE_CQT_QUAN_LY))); } }

        /// <summary>Các cơ quan thuế quản lý (mã → tên) thuộc cục có mã maCapCuc (cùng 3 số đầu).</summary>
        public static Dictionary<string, string> getCoQuanThueQuanLybyMaCoQuanThueCapCuc(string maCapCuc)
        {
            string prefix = Prefix(maCapCuc);
            return CoQuanThueQuanLy.Where(p => Prefix(p.Key) == prefix).ToDictionary(p => p.Key, p => p.Value);
        }

        /// <summary>Mã cơ quan thuế quản lý theo tên, trong cục capCuc (chữ hiển thị "101 - ..." hoặc mã cục); "" nếu không có.</summary>
        public static string getMaCoQuanThueQuanLy(string capCuc, string tenCoQuanThueQuanLy)
        {
            string maCapCuc = ResolveCode(capCuc, CoQuanThueCapCuc);
            Dictionary<string, string> list = getCoQuanThueQuanLybyMaCoQuanThueCapCuc(maCapCuc);
            if (list.Count == 0) list = CoQuanThueQuanLy;
            return list.FirstOrDefault(p => p.Value == tenCoQuanThueQuanLy).Key ?? "";
        }

        /// <summary>
        /// Tên cơ quan thuế cấp cục theo mã (so 3 số đầu). isHeader: trả về chữ hiển thị "101 - Cục Thuế ..."
        /// (như lưu trong thông tin người nộp thuế), ngược lại chỉ phần tên. "" nếu không có.
        /// </summary>
        public static string GetTenCoQuanThueCapCuc(string maCapCuc, bool isHeader)
        {
            if (string.IsNullOrEmpty(maCapCuc)) return "";
            KeyValuePair<string, string> found = CoQuanThueCapCuc.FirstOrDefault(p => p.Value == maCapCuc);
            if (found.Key == null) found = CoQuanThueCapCuc.FirstOrDefault(p => Prefix(p.Value) == Prefix(maCapCuc));
            if (found.Key == null) return "";
            if (isHeader) return found.Key;
            int idx = found.Key.IndexOf(" - ");
            return idx >= 0 ? found.Key.Substring(idx + 3) : found.Key;
        }

        /// <summary>Tên cơ quan thuế quản lý theo mã; "" nếu không có.</summary>
        public static string GetTenCoQuanThueQuanLy(string ma)
        {
            string ten;
            return ma != null && CoQuanThueQuanLy.TryGetValue(ma, out ten) ? ten : "";
        }
        #endregion

        #region Danh mục chọn khác
        /// <summary>Tên → mã.</summary>
        public static Dictionary<string, string> QuanHe { get { return Cached("QuanHe", () => Invert(Read("Catalogue_Quan_He.xml"))); } }
        /// <summary>Tên → mã.</summary>
        public static Dictionary<string, string> QuocTich { get { return Cached("QuocTich", () => Invert(Read("Catalogue_Quoc_Tich.xml"))); } }
        public static Dictionary<string, string> QuocTichFull { get { return Cached("QuocTichFull", () => ToDic(Read("Catalogue_Quoc_Tich_full.xml"))); } }
        public static Dictionary<string, string> QuocGia { get { return Cached("QuocGia", () => ToDic(Read("Catalogue_Quoc_Gia_full.xml"))); } }
        public static Dictionary<string, string> QuocTichLangGieng { get { return Cached("QuocTichLangGieng", () => ToDic(Read("Catalogue_Quoc_Gia_Lang_Gieng.xml"))); } }
        public static Dictionary<string, string> GioiTinh { get { return Cached("GioiTinh", () => ToDic(Read("Catalogue_Gioi_Tinh.xml"))); } }
        public static Dictionary<string, string> LinhVucHD { get { return Cached("LinhVucHD", () => ToDic(Read("Catalogue_Linh_Vuc_HD.xml"))); } }
        public static Dictionary<string, string> LoaiGiayToTuyThan { get { return Cached("LoaiGiayToTuyThan", () => ToDic(Read("Catalogue_Loai_Giay_To_Tuy_Than.xml"))); } }
        public static Dictionary<string, string> NoiCap { get { return Cached("NoiCap", () => ToDic(Read("Catalogue_Noi_Cap.xml"))); } }
        public static Dictionary<string, string> LyDoGiaHan { get { return Cached("LyDoGiaHan", () => ToDic(Read("Catalogue_Ly_Do_Gia_Han.xml"))); } }
        public static Dictionary<string, string> DMNganhNgheCoDoanhThuCaoNhat { get { return Cached("DMNganhNgheCoDoanhThuCaoNhat", () => ToDic(Read("DM_NganhCoDoanhThuCao.xml"))); } }
        public static Dictionary<string, string> PhuongPhapXacDinhGia { get { return Cached("PhuongPhapXacDinhGia", () => ToDic(Read("Catalogue_Phuong_Phap_Xac_Dinh_Gia.xml"))); } }
        public static Dictionary<string, string> KhoanNopNSSHoanThue { get { return Cached("KhoanNopNSSHoanThue", () => ToDic(Read("Catalogue_Khoan_Nop_NSNN_Hoan_Thue.xml"))); } }
        public static Dictionary<string, string> KyPhatSinhHoanThue { get { return Cached("KyPhatSinhHoanThue", () => ToDic(Read("Catalogue_Ky_Phat_Sinh_Hoan_Thue.xml"))); } }
        public static Dictionary<string, string> LoaiHoanThue { get { return Cached("LoaiHoanThue", () => ToDic(Read("Catalogue_Loai_Hoan_Thue.xml"))); } }
        public static Dictionary<string, string> LyDoHoanThue { get { return Cached("LyDoHoanThue", () => ToDic(Read("Catalogue_Ly_Do_Hoan_Thue.xml"))); } }

        /// <summary>
        /// Trường hợp quyết toán của tờ khai menuID: khóa "ten [ma]", giá trị "ten" (người gọi cắt mã ra từ khóa).
        /// </summary>
        public static Dictionary<string, string> GetDataTruongHopQuyetToan(string menuID)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (string[] r in Read(FILE_TRUONG_HOP_QT))
            {
                if (r.Length < 3 || r[0] != menuID) continue;
                string key = r[2] + " [" + r[1] + "]";
                if (!dic.ContainsKey(key)) dic.Add(key, r[2]);
            }
            return dic;
        }
        #endregion

        #region Đọc tệp
        private static T Cached<T>(string name, Func<T> load) where T : class
        {
            lock (_cache)
            {
                object value;
                if (!_cache.TryGetValue(name, out value))
                {
                    value = load();
                    _cache[name] = value;
                }
                return (T)value;
            }
        }

        /// <summary>Các dòng của tệp danh mục, mỗi dòng là các trường tách bởi "###" (ít nhất mã và tên).</summary>
        private static List<string[]> Read(string fileName)
        {
            List<string[]> rows = new List<string[]>();
            try
            {
                string path = Path.Combine(HTKKConfig.INTERFACE_INI, fileName);
                if (!File.Exists(path))
                {
                    HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "Không có danh mục " + path);
                    return rows;
                }
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                foreach (XmlNode node in doc.GetElementsByTagName("Item"))
                {
                    string[] fields;
                    if (node.Attributes["Value"] != null)
                        fields = Regex.Split(node.Attributes["Value"].Value, "###");
                    else if (node.Attributes["Ma"] != null && node.Attributes["Ten"] != null)
                        fields = new[] { node.Attributes["Ma"].Value, node.Attributes["Ten"].Value };
                    else
                        continue;
                    if (fields.Length > 1) rows.Add(fields.Select(f => f.Trim()).ToArray());
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name + " " + fileName, ex);
            }
            return rows;
        }

        private static Dictionary<string, string> ToDic(IEnumerable<string[]> rows)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (string[] r in rows)
                if (!dic.ContainsKey(r[0])) dic.Add(r[0], r[1]);
            return dic;
        }

        private static Dictionary<string, string> Invert(IEnumerable<string[]> rows)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (string[] r in rows)
                if (!dic.ContainsKey(r[1])) dic.Add(r[1], r[0]);
            return dic;
        }

        private static Dictionary<string, Dictionary<string, string>> GroupByParent(List<string[]> rows)
        {
            Dictionary<string, Dictionary<string, string>> dic = new Dictionary<string, Dictionary<string, string>>();
            dic["ALL"] = ToDic(rows);
            foreach (string[] r in rows.Where(r => r.Length > 2))
            {
                Dictionary<string, string> child;
                if (!dic.TryGetValue(r[2], out child)) dic[r[2]] = child = new Dictionary<string, string>();
                if (!child.ContainsKey(r[0])) child.Add(r[0], r[1]);
            }
            return dic;
        }

        private static string ResolveCode(string nameOrCode, Dictionary<string, string> nameToCode)
        {
            string code;
            if (nameOrCode != null && nameToCode.TryGetValue(nameOrCode, out code)) return code;
            return nameOrCode ?? "";
        }

        private static string Prefix(string code)
        {
            if (string.IsNullOrEmpty(code)) return "";
            return code.Length >= 3 ? code.Substring(0, 3) : code;
        }
        #endregion
    }
}
