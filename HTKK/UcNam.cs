namespace HTKK
{
    /// <summary>Kỳ năm (Y, KTN_Y, CD_Y, DT_Y); cũng là kỳ của mục "Tất cả".</summary>
    public class UcNam : UcKyTraCuu
    {
        /// <summary>
        /// Year only: both boxes take four digits with no separator.
        /// </summary>
        public UcNam() : base("Từ năm:", "Đến năm:", "0000")
        {
            this.Name = "UcNam";
        }
    }
}
