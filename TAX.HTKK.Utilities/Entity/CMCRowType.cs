namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>Kiểu dòng của bảng động: một dòng dữ liệu hay nhiều dòng (RowInfo@RowType).</summary>
    public enum CMCRowType
    {
        SingleRow = 0,
        MultiRow = 1
    }
}
