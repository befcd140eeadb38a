namespace HTKK
{
    /// <summary>Kỳ sáu tháng (K): kỳ/năm, kỳ 01 hoặc 02.</summary>
    public class UcKy : UcKyTraCuu
    {
        /// <summary>
        /// Two-digit period, then a four-digit year; the same mask as UcQuy and UcThang.
        /// </summary>
        public UcKy() : base("Từ kỳ:", "Đến kỳ:", "00/0000")
        {
            this.Name = "UcKy";
        }
    }
}
