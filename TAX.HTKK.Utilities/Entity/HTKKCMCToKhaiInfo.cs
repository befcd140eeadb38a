using System.Collections.Generic;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// Tờ khai đang mở: thuộc tính của phần tử Menu (Menu.xml) và các đường dẫn mẫu, cùng danh sách sheet
    /// (phần tử null = phụ lục không kê khai).
    /// </summary>
    public class HTKKCMCToKhaiInfo
    {
        public string MenuID { get; set; } = "";
        public string ParentID { get; set; } = "";
        public string SignNode { get; set; } = "";
        public string NopTheoTinhCQT { get; set; } = "";
        public string Caption { get; set; } = "";
        public string MoTaBieuMau { get; set; } = "";
        public string MaFile { get; set; } = "";
        public string MaToKhai { get; set; } = "";
        public string UseDate { get; set; } = "";
        public string KieuKHBS { get; set; } = "";
        public string VersionXML { get; set; } = "";
        public string VersionKBSXML { get; set; } = "";
        public string VersionXMLOld { get; set; } = "";
        public string TenToKhai { get; set; } = "";
        public string FolderName { get; set; } = "";
        public string StartDate { get; set; } = "";
        public string EndDate { get; set; } = "";
        public string DataFileNameSaveExtend { get; set; } = "";
        public string FileNameExport { get; set; } = "";
        public string InterfaceIni { get; set; } = "";
        public string InterfaceTemplateExcel { get; set; } = "";
        public string InterfaceTemplateValidate { get; set; } = "";
        public string InterfaceTemplateXml { get; set; } = "";
        public string InterfaceTemplateKBSXml { get; set; } = "";
        public string ReportTemplates { get; set; } = "";
        public string Version { get; set; } = "";
        public string XsdFileName { get; set; } = "";

        public List<HTKKCMCSheetInfo> SheetInfos { get; set; } = new List<HTKKCMCSheetInfo>();

        /// <summary>Biến mở rộng của tờ khai (CHECK_CHON ...).</summary>
        public Dictionary<string, object> dicObject { get; set; } = new Dictionary<string, object>();

        /// <summary>Bỏ toàn bộ sheet của tờ khai.</summary>
        public void RemoveAllSheet()
        {
            SheetInfos.Clear();
        }
    }
}
