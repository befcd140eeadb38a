namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>Cặp mã - nội dung (mã thông báo lỗi và nội dung thông báo của một ô).</summary>
    public class DictInfo
    {
        public string Key { get; set; } = "";
        public string Value { get; set; } = "";
    }
}
