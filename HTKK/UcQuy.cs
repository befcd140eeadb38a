namespace HTKK
{
    /// <summary>Kỳ quý (Q): quý/năm, quý từ 01 đến 04.</summary>
    public class UcQuy : UcKyTraCuu
    {
        /// <summary>
        /// The mask takes any two digits; the quarter range 01–04 is not enforced here.
        /// </summary>
        public UcQuy() : base("Từ quý:", "Đến quý:", "00/0000")
        {
            this.Name = "UcQuy";
        }
    }
}
