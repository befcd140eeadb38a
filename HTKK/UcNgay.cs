namespace HTKK
{
    /// <summary>Kỳ ngày (D, D_D, D_Y).</summary>
    public class UcNgay : UcKyTraCuu
    {
        /// <summary>
        /// Day, month and four-digit year, separated by slashes.
        /// </summary>
        public UcNgay() : base("Từ ngày:", "Đến ngày:", "00/00/0000")
        {
            this.Name = "UcNgay";
        }
    }
}
