namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>Kết quả kiểm tra một ô: ô, giá trị của ô, mã và nội dung thông báo lỗi.</summary>
    public class ReturnMessageInfo
    {
        public string CellIndex { get; set; } = "";
        public string ValueCellIndex { get; set; } = "";
        public string MessageError { get; set; } = "";
        public string ValueMessageError { get; set; } = "";
    }
}
