namespace HTKK
{
    /// <summary>Kỳ tháng (M, M_Y, KTN).</summary>
    public class UcThang : UcKyTraCuu
    {
        /// <summary>
        /// The mask takes any two digits as the month; 01–12 is not enforced here.
        /// </summary>
        public UcThang() : base("Từ tháng:", "Đến tháng:", "00/0000")
        {
            this.Name = "UcThang";
        }
    }
}
