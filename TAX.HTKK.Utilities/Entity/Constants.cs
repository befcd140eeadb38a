/*
 * Groups the one-letter period-type codes as compile-time string constants, nested so callers
 * write Constants.KyKeKhai.Quy.
 */
namespace TAX.HTKK.Utilities.Entity
{
    public class Constants
    {
        /// <summary>Mã kiểu kỳ kê khai (HTKKPeriodInfo.KieuKy).</summary>
        public static class KyKeKhai
        {
            public const string Ngay = "D";
            public const string Thang = "M";
            public const string Quy = "Q";
            public const string Nam = "Y";
        }
    }
}
