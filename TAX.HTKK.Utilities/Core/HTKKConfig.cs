namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// Cấu hình chung của chương trình: các thư mục (tương đối so với thư mục chạy = thư mục chứa exe),
    /// phiên bản, định dạng ngày và thông tin nhà cung cấp dịch vụ ghi vào tờ khai kết xuất.
    /// </summary>
    public static class HTKKConfig
    {
        // Thư mục dữ liệu người nộp thuế: DATAFILES\<mst>\...
        public const string DATAFILES = "../DataFiles";
        // Thư mục danh mục (Catalogue_*.xml, DM_*.xml)
        public const string INTERFACE_INI = "../InterfaceIni";
        // Thư mục mẫu tờ khai: Excel\, Xml\
        public const string INTERFACE_TEMPLATES = "../InterfaceTemplates";
        // Thư mục mẫu báo cáo in: Excel\
        public const string REPORT_TEMPLATES = "../ReportTemplates";
        // Thư mục lược đồ XSD dùng kiểm tra tờ khai kết xuất
        public const string XMLSCHEMA = "../XmlSchema";
        // Thư mục mặc định khi kết xuất tờ khai (xml, xls)
        public const string PATH_TEMP = "../Temp";
        // Thư mục lưu các phiên bản dữ liệu cũ: HISTORY\<version>\
        public const string HISTORY = "../History";
        // Thư mục ghi nhật ký (HTKKFile.Log, LogRun, lỗi kiểm tra dữ liệu lớn)
        public const string LOG = "../Log";

        // Phiên bản ứng dụng (pbanDVu, Sections@Version)
        public const string VERSION = "5.2.0";
        // Tên lớp nghiệp vụ theo phiên bản: <Class> + APP_PREFIX + <VersionXML bỏ dấu chấm>
        public const string APP_PREFIX = "_";

        public const string FORMAT_DATE_DDMMYYYY = "dd/MM/yyyy";

        // TTinChung/TTinDVu của tờ khai kết xuất
        public const string MA_DICH_VU = "HTKK";
        public const string TEN_DICH_VU = "HTKK";
        public const string THONG_TIN_NHA_CUNG_CAP = "";
    }
}
