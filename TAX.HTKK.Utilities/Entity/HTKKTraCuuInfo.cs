using System.Collections.Generic;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// Tra cứu tờ khai (frmTraCuuToKhai). Dùng cho hai loại bản ghi:
    /// - loại tờ khai đọc từ Map.xml: ID, Caption, LoaiTK = kiểu kỳ (M, Q, Y, D, D_D, K ...), Day/Month/Year ("0" = không theo kỳ),
    ///   DataFile, ThueKhauTru/ThuePhaiNop (Path ô chỉ tiêu), NopTheoTinhCQT;
    /// - một tờ khai đã lưu trong DataFiles\&lt;mst&gt;: ngoài các thông tin trên, LoaiTK = loại tờ khai (C chính thức, B bổ sung,
    ///   T thay thế), KieuKy = kiểu kỳ, các thông tin kỳ, Lan (lần bổ sung), FileName, ListDateNumber = {ngày đầu, ngày cuối kỳ} dạng yyyyMMdd.
    /// </summary>
    public class HTKKTraCuuInfo
    {
        public string ID { get; set; } = "";
        public string Caption { get; set; } = "";
        public string LoaiTK { get; set; } = "";
        public string KieuKy { get; set; } = "";
        public string Day { get; set; } = "";
        public string Month { get; set; } = "";
        public string Year { get; set; } = "";
        public string LanXuatBan { get; set; } = "";
        public string STT { get; set; } = "";
        public string CheckValue { get; set; } = "";
        public string NopTheoTinhCQT { get; set; } = "";
        public string TuNgay { get; set; } = "";
        public string DenNgay { get; set; } = "";
        public string TuThang { get; set; } = "";
        public string DenThang { get; set; } = "";
        public string Thang { get; set; } = "";
        public string Quy { get; set; } = "";
        public string Ngay { get; set; } = "";
        public string NgayLapKHBS { get; set; } = "";
        public string DoanhNghiepHoatDongLienTuc { get; set; } = "";
        public string TieuMucHachToan { get; set; } = "";
        public string tenCQTQuanLy { get; set; } = "";
        public string maCQTQuanLy { get; set; } = "";
        public string KieuKyHoanThue { get; set; } = "";
        public string ThuHo { get; set; } = "";
        public string MaHSDuAnDT { get; set; } = "";
        public string KyKeKhai { get; set; } = "";
        public string VersionXML { get; set; } = "";
        public string VersionAPP { get; set; } = "";
        public string Lan { get; set; } = "";
        public string DonViTinhMa { get; set; } = "";
        public string DonViTinhTen { get; set; } = "";
        public string maTinh { get; set; } = "";
        public string tenTinh { get; set; } = "";
        public string maCQTCapCuc { get; set; } = "";
        public string tenCQTCapCuc { get; set; } = "";
        public string DataFile { get; set; } = "";
        public string FileName { get; set; } = "";
        public string KyTinhThueShow { get; set; } = "";
        public string ThueKhauTru { get; set; } = "";
        public string ThuePhaiNop { get; set; } = "";

        public int ToChucCNDNVonChuyenNhuong { get; set; }
        public List<int> ListDateNumber { get; set; } = new List<int>();
        public Dictionary<string, string> dicVar { get; set; } = new Dictionary<string, string>();

        public HTKKTraCuuInfo Clone()
        {
            HTKKTraCuuInfo copy = (HTKKTraCuuInfo)MemberwiseClone();
            copy.ListDateNumber = new List<int>(ListDateNumber);
            copy.dicVar = new Dictionary<string, string>(dicVar);
            return copy;
        }
    }
}
