namespace TAX.HTKK.Utilities.Entity
{
    public class WinGlobals
    {
        /// <summary>Định dạng ngày lưu trong dữ liệu tờ khai.</summary>
        public const string FormatDateSave_dd_mm_yyyy = "dd/MM/yyyy";
    }
}
