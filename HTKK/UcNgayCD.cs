namespace HTKK
{
    /// <summary>Kỳ ngày xuất bán của tờ khai dầu thô, condensate (CD, DT).</summary>
    public class UcNgayCD : UcKyTraCuu
    {
        /// <summary>
        /// Same labels and mask as UcNgay; only the type and the Name set below differ.
        /// </summary>
        public UcNgayCD() : base("Từ ngày:", "Đến ngày:", "00/00/0000")
        {
            this.Name = "UcNgayCD";
        }
    }
}
