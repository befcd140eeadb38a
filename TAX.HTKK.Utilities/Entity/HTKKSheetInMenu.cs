namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>Một phần tử Sheet của menu tờ khai: thứ tự trong menu, file dữ liệu, tên sheet, trạng thái, phiên bản XML.</summary>
    public class HTKKSheetInMenu
    {
        public int stt { get; set; }
        public string dataFile { get; set; } = "";
        public string sheetName { get; set; } = "";
        public string Active { get; set; } = "";
        public string version { get; set; } = "";
    }
}
