/*
 * Holds the shared header fields of a tax declaration as a flat set of string auto-properties with
 * no logic of its own. A reflection reader fetches each property by a key name and converts it
 * with ToString, so the set of property names is the contract with that key dictionary.
 */
namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// Thông tin chung của tờ khai (TTinChung). WinFnProcess.WinLoadTTinChungInfo đọc các thuộc tính bằng reflection
    /// theo khóa của WinSettings.DictTTinChung và gọi value.ToString(): mọi thuộc tính là chuỗi, mặc định "".
    /// </summary>
    public class HTKKCMCTTinChungInfo
    {
        /// <summary>
        /// Each property starts as an empty string; assigning null to any of them would make the
        /// reflection reader's ToString call throw.
        /// </summary>
        public string maDVu { get; set; } = "";
        public string tenDVu { get; set; } = "";
        public string pbanDVu { get; set; } = "";
        public string ttinNhaCCapDVu { get; set; } = "";
        public string maTKhai { get; set; } = "";
        public string tenTKhai { get; set; } = "";
        public string moTaBMau { get; set; } = "";
        public string pbanTKhaiXML { get; set; } = "";
        public string loaiTKhai { get; set; } = "";
        public string soLan { get; set; } = "";
        public string kieuKy { get; set; } = "";
        public string kyKKhai { get; set; } = "";
        /// <summary>
        /// The period bounds are kept as plain text; nothing here parses or checks their format, so
        /// any string passes through unchanged.
        /// </summary>
        public string kyKKhaiTuNgay { get; set; } = "";
        public string kyKKhaiDenNgay { get; set; } = "";
        public string kyKKhaiTuThang { get; set; } = "";
        public string kyKKhaiDenThang { get; set; } = "";
        public string maCQTNoiNop { get; set; } = "";
        public string tenCQTNoiNop { get; set; } = "";
        public string ngayLapTKhai { get; set; } = "";
        public string nguoiKy { get; set; } = "";
        public string ngayKy { get; set; } = "";
        public string nganhNgheKD { get; set; } = "";
        /// <summary>
        /// mst and the NNT-suffixed properties from tenNNT to emailNNT, except phuongXa, each have
        /// a DLyThue-suffixed counterpart further down; soHDongDLyThue through cchiHNghe have no
        /// counterpart here.
        /// </summary>
        public string mst { get; set; } = "";
        public string tenNNT { get; set; } = "";
        public string dchiNNT { get; set; } = "";
        public string phuongXa { get; set; } = "";
        public string maHuyenNNT { get; set; } = "";
        public string tenHuyenNNT { get; set; } = "";
        public string maTinhNNT { get; set; } = "";
        public string tenTinhNNT { get; set; } = "";
        public string dthoaiNNT { get; set; } = "";
        public string faxNNT { get; set; } = "";
        public string emailNNT { get; set; } = "";
        /// <summary>
        /// These three names start with a capital letter, unlike their neighbours; keep the exact
        /// spelling, since the lookup matches dictionary keys against property names.
        /// </summary>
        public string SoTKNganHang { get; set; } = "";
        public string TenDonViChuQuan { get; set; } = "";
        public string MaSoThueDonViChuQuan { get; set; } = "";
        public string mstDLyThue { get; set; } = "";
        public string tenDLyThue { get; set; } = "";
        public string dchiDLyThue { get; set; } = "";
        public string maHuyenDLyThue { get; set; } = "";
        public string tenHuyenDLyThue { get; set; } = "";
        public string maTinhDLyThue { get; set; } = "";
        public string tenTinhDLyThue { get; set; } = "";
        public string dthoaiDLyThue { get; set; } = "";
        public string faxDLyThue { get; set; } = "";
        public string emailDLyThue { get; set; } = "";
        public string soHDongDLyThue { get; set; } = "";
        public string ngayKyHDDLyThue { get; set; } = "";
        public string tenNVienDLyThue { get; set; } = "";
        public string cchiHNghe { get; set; } = "";
        public string maCQTCapCuc { get; set; } = "";
        public string tenCQTCapCuc { get; set; } = "";
        /// <summary>
        /// thang, quy, nam and ngay are separate strings from kyKKhai; nothing here keeps them
        /// consistent with it, so each one must be set on its own.
        /// </summary>
        public string thang { get; set; } = "";
        public string quy { get; set; } = "";
        public string nam { get; set; } = "";
        public string maDonViTinh { get; set; } = "";
        public string tenDonViTinh { get; set; } = "";
        public string ngay { get; set; } = "";
        public string ngayLapTKhaiBS { get; set; } = "";
    }
}
