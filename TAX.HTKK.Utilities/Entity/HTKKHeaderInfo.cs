/*
 * A flat holder for taxpayer and tax-agent details, with no logic of its own: every property is a
 * string that starts as "", so the format and validity of each value rest with whoever fills it.
 */
namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// Thông tin người nộp thuế (màn hình "Thông tin doanh nghiệp", menu 100_1, thư mục HEADER).
    /// Nạp từ DataFiles\&lt;mst&gt;\Header.xml bởi IHTKKHeader.SetPropertyHeader. Các chuỗi mặc định "".
    /// </summary>
    public class HTKKHeaderInfo
    {
        /// <summary>
        /// HTKKProperty.GetPropertyValue matches these names exactly and returns "" for a missing
        /// one, so renaming a property quietly empties any lookup by the old name rather than
        /// failing.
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
        public string nganhNgheKD { get; set; } = "";
        public string NgayBatDauNamTaiChinh { get; set; } = "";
        public string maCQTCapCuc { get; set; } = "";
        public string tenCQTCapCuc { get; set; } = "";
        public string maCQTNoiNop { get; set; } = "";
        public string tenCQTNoiNop { get; set; } = "";
        public string nguoiKy { get; set; } = "";
        public string SoTKNganHang { get; set; } = "";
        public string TenDonViChuQuan { get; set; } = "";
        public string MaSoThueDonViChuQuan { get; set; } = "";
        /// <summary>
        /// From here the DLyThue fields repeat the address and contact set used above (mst, dchi,
        /// maHuyen, tenHuyen, maTinh, tenTinh, dthoai, fax, email), then add contract and staff
        /// fields.
        /// </summary>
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
    }
}
