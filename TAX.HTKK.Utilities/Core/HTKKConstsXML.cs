namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// Đường dẫn chỉ tiêu cố định trong mẫu XML tờ khai.
    /// </summary>
    public static class HTKKConstsXML
    {
        // Ô đầu bảng của phụ lục KHBS chứa mã chỉ tiêu của tờ khai được điều chỉnh (CellTemplate.PathLocation)
        public const string PATH_MCT_TO_KHAI_DIEU_CHINH = "maCTieuTKhaiDChinh";
    }
}
