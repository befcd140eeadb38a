namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// Vị trí một bảng động (phần tử Location của Section Dynamic="1"): các dòng bắt đầu (1-based) trên sheet nhập
    /// (Template), sheet in (Report) và bảng kê tải lên (TaiBangKe).
    /// </summary>
    public class HTKKCMCDataLocation
    {
        public int TableTemplateRowStart { get; set; }
        public int TableReportRowStart { get; set; }
        public int DataLocationTemplateRowStart { get; set; }
        public int DataLocationReportRowStart { get; set; }
        public int DataLocationTaiBangKeRowStart { get; set; }
        public int DataLocationTemplateLength { get; set; }
        public string DataLocationCaption { get; set; } = "";
        public string DataLocationType { get; set; } = "";
        public string TablePath { get; set; } = "";
        public string Path { get; set; } = "";
        public string CaptionPath { get; set; } = "";

        public HTKKCMCDataLocation Clone()
        {
            return (HTKKCMCDataLocation)MemberwiseClone();
        }
    }
}
