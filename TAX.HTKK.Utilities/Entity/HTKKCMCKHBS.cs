namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>Một chỉ tiêu điều chỉnh của bản khai bổ sung (KHBS): ô trên tờ khai, mã, tên và chiều điều chỉnh ("1" = tăng).</summary>
    public class HTKKCMCKHBS
    {
        public HTKKCMCCellBasicInfo Cell { get; set; } = new HTKKCMCCellBasicInfo();
        public string MaChiTieu { get; set; } = "";
        public string TenChiTieu { get; set; } = "";
        public string DieuChinhTang { get; set; } = "";
    }
}
