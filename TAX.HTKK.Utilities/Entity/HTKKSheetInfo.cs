namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>Sheet đang kiểm tra/ghi dữ liệu: chỉ số sheet và loại dữ liệu ("0" = ô tĩnh, "1" = bảng động).</summary>
    public class HTKKSheetInfo
    {
        public int SheetIndex { get; set; }
        public string DynamicData { get; set; } = "0";
    }
}
