namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// Một điều kiện kiểm tra ô: mã loại (T001..T012, khóa của WinSettings.DictTypeValidate), ô cần kiểm tra ("K_12"),
    /// biểu thức/khoảng so sánh, các ô được tham chiếu trong biểu thức (nối bằng ",") và mã thông báo lỗi.
    /// </summary>
    public class ValidateInfo
    {
        public string TypeValidate { get; set; } = "";
        public string CellIndex { get; set; } = "";
        public string Range { get; set; } = "";
        public string ListCellRange { get; set; } = "";
        public string MessageError { get; set; } = "";
    }
}
