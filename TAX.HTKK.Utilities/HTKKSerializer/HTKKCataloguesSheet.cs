namespace HTKKSerializer
{
    /// <summary>Một Sheet của menu danh mục (thuộc tính ID, SheetName, Caption, Active, TemplateFolder, Folder, DataFile, InterfaceIni).</summary>
    public class HTKKCataloguesSheet
    {
        public string ID { get; set; } = "";
        public string SheetName { get; set; } = "";
        public string Caption { get; set; } = "";
        public string Active { get; set; } = "";
        public string TemplateFolder { get; set; } = "";
        public string Folder { get; set; } = "";
        public string DataFile { get; set; } = "";
        public string InterfaceIni { get; set; } = "";
    }
}
