/*
 * Carries the options picked for one declaration period: mostly strings that start as "", five int
 * and bool fields that start at 0 and false, and a name-keyed dicVar for further values.
 */
using System.Collections.Generic;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// Thông tin kỳ kê khai chọn trên màn hình chọn kỳ (frmHTKKPeriod).
    /// Các chuỗi mặc định "" vì chương trình so sánh bằng .Equals/.Length mà không kiểm tra null.
    /// </summary>
    public class HTKKPeriodInfo
    {
        /// <summary>
        /// The setters do not reject null, so these strings stay non-null only until a caller
        /// assigns null explicitly.
        /// </summary>
        public string Nam { get; set; } = "";
        public string KieuKy { get; set; } = "";
        public string kyKKhai { get; set; } = "";
        public string Thang { get; set; } = "";
        public string TuNgay { get; set; } = "";
        public string DenNgay { get; set; } = "";
        public string VersionXML { get; set; } = "";
        public string Quy { get; set; } = "";
        public string menuID { get; set; } = "";
        public string Ngay { get; set; } = "";
        public string TuThang { get; set; } = "";
        public string DenThang { get; set; } = "";
        /// <summary>
        /// Codes and names are kept as separate pairs (maCQTQuanLy/tenCQTQuanLy,
        /// maCQTCapCuc/tenCQTCapCuc, MaTinh/TenTinh, MaQuyetToan/TenQuyetToan,
        /// DonViTinhMa/DonViTinhTen), and nothing here keeps a pair consistent, so changing one
        /// means changing its partner.
        /// </summary>
        public string maCQTQuanLy { get; set; } = "";
        public string tenCQTQuanLy { get; set; } = "";
        public string maCQTCapCuc { get; set; } = "";
        public string tenCQTCapCuc { get; set; } = "";
        public string MaTinh { get; set; } = "";
        public string TenTinh { get; set; } = "";
        public string TieuMucHachToanVal { get; set; } = "";
        public string MaQuyetToan { get; set; } = "";
        public string TenQuyetToan { get; set; } = "";
        public string SoLan { get; set; } = "";
        public string LoaiToKhai { get; set; } = "";
        public string NganhNgheKinhDoanh { get; set; } = "";
        public string MaHSDuAnDT { get; set; } = "";
        public string NgayLapKHBS { get; set; } = "";
        public string KieuKyHoanThue { get; set; } = "";
        public string LanXuatBan { get; set; } = "";
        public string DonViTinhMa { get; set; } = "";
        public string DonViTinhTen { get; set; } = "";
        public string DoanhNghiepHoatDongLienTuc { get; set; } = "";
        public string ThuHo { get; set; } = "";
        public string ToChucKhaiThay { get; set; } = "";
        public string NgayChiaCTLN { get; set; } = "";
        public string SoTB { get; set; } = "";
        public string NgayTb { get; set; } = "";

        /// <summary>
        /// Because of the value-type defaults, an unset field cannot be told apart from an explicit
        /// 0 or false; dicVar holds object values, so readers must cast or convert what they get
        /// back.
        /// </summary>
        public int SoNgayNopChamKHBS { get; set; }
        public int ToChucCNDNVonChuyenNhuong { get; set; }
        public int ToKhaiPhatSinh { get; set; }
        public bool CTDC { get; set; }
        public bool LNDC { get; set; }

        /// <summary>Biến mở rộng của kỳ kê khai (CoSoMoiThanhLap, NgayThanhLap, DATE_KY_KE_KHAI, IS_DM_MOI, CELL_CURRENT ...).</summary>
        public Dictionary<string, object> dicVar { get; set; } = new Dictionary<string, object>();
    }
}
