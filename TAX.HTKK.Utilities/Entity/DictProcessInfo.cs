namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>Tác vụ nền chờ chạy cho một sheet (giá trị của WinSettings.DictRunWorkerAsync).</summary>
    public class DictProcessInfo
    {
    }
}
