using System;
using System.Globalization;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// Kiểm tra và định dạng chuỗi ngày, tháng, năm, số nhập trên các màn hình.
    /// </summary>
    public static class HTKKFormater
    {
        /// <summary>
        /// "d/M/yyyy" takes single-digit day and month. The ISO date-time form lets XML values be
        /// read; their time part is dropped by callers that reformat.
        /// </summary>
        private static readonly string[] _dateFormats = { "dd/MM/yyyy", "d/M/yyyy", "ddMMyyyy", "yyyy-MM-dd", "dd-MM-yyyy", "yyyy-MM-ddTHH:mm:ss" };
        private static readonly string[] _monthFormats = { "MM/yyyy", "M/yyyy", "MMyyyy", "yyyy-MM" };

        /// <summary>Chuỗi null, rỗng hoặc chỉ có khoảng trắng.</summary>
        public static bool isNullString(this string str)
        {
            return str == null || str.Trim().Length == 0;
        }

        /// <summary>Đổi chuỗi dd/MM/yyyy sang ngày; valid = false (và trả về DateTime.MinValue) nếu sai.</summary>
        public static DateTime ConvertToDateTime(string str, out bool valid)
        {
            DateTime date = DateTime.MinValue;
            // TryParseExact with DateTimeStyles.None rejects surrounding spaces, hence the Trim.
            valid = !isNullString(str) && DateTime.TryParseExact(str.Trim(), _dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
            if (!valid) return DateTime.MinValue;
            return date;
        }

        /// <summary>"ddMMyyyy" → "dd/MM/yyyy"; chuỗi khác giữ nguyên.</summary>
        public static string FormatStringToDate(string str)
        {
            if (isNullString(str)) return "";
            str = str.Trim();
            // Any 8 characters without '/' are cut as ddMMyyyy, digits or not: "31012024" gives
            // "31/01/2024".
            if (str.Length != 8 || str.IndexOf('/') >= 0) return str;
            return str.Substring(0, 2) + "/" + str.Substring(2, 2) + "/" + str.Substring(4, 4);
        }

        /// <summary>
        /// Chuẩn hóa ngày gõ tắt trên ô nhập có mặt nạ ("1/2/24", "1_/02/2024") thành "dd/MM/yyyy".
        /// Chuỗi không đủ ba phần ngày/tháng/năm được trả lại như cũ.
        /// </summary>
        public static string FormatDdmmyyyy(string str)
        {
            if (isNullString(str)) return "";
            string[] parts = str.Split('/');
            if (parts.Length != 3) return str;
            string dd = parts[0].Trim(' ', '_', '.');
            string mm = parts[1].Trim(' ', '_', '.');
            string yy = parts[2].Trim(' ', '_', '.');
            if (dd.Length == 0 || mm.Length == 0 || yy.Length == 0) return str;
            int year;
            // Only years under 100 get 2000 added: "24" gives 2024, while "124" stays "124".
            // Non-numeric years are kept as typed.
            if (int.TryParse(yy, out year) && yy.Length < 4) yy = (year < 100 ? 2000 + year : year).ToString();
            // Day and month are padded but not range-checked: "1/2/24" gives "01/02/2024".
            return dd.PadLeft(2, '0') + "/" + mm.PadLeft(2, '0') + "/" + yy;
        }

        /// <summary>
        /// Chuẩn hóa một ngày đã lưu (dd/MM/yyyy, ddMMyyyy, yyyy-MM-dd) thành "dd/MM/yyyy".
        /// Không đọc được: trả về chuỗi gốc nếu keepInvalid, ngược lại trả về "".
        /// </summary>
        public static string toDateDDMMYYYY(string str, bool keepInvalid = false)
        {
            if (isNullString(str)) return "";
            DateTime date;
            if (DateTime.TryParseExact(str.Trim(), _dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
            // The original, untrimmed string is returned.
            return keepInvalid ? str : "";
        }

        /// <summary>Chuẩn hóa tháng/năm (MM/yyyy, MMyyyy, yyyy-MM) thành "MM/yyyy"; như toDateDDMMYYYY khi sai.</summary>
        public static string toDateMMYYYY(string str, bool keepInvalid = false)
        {
            if (isNullString(str)) return "";
            DateTime date;
            if (DateTime.TryParseExact(str.Trim(), _monthFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return date.ToString("MM/yyyy", CultureInfo.InvariantCulture);
            return keepInvalid ? str : "";
        }

        /// <summary>Ngày dạng số yyyyMMdd; phần thiếu lấy đầu kỳ: "yyyy" → yyyy0101, "MM/yyyy" → yyyyMM01.</summary>
        public static int FormatStringToDateNumberBegin(string str)
        {
            DateTime[] range = GetDateRange(str);
            // 0 when the text is no date, month or year.
            return range == null ? 0 : ToDateNumber(range[0]);
        }

        /// <summary>Ngày dạng số yyyyMMdd; phần thiếu lấy cuối kỳ: "yyyy" → yyyy1231, "MM/yyyy" → ngày cuối tháng.</summary>
        public static int FormatStringToDateNumberEnd(string str)
        {
            DateTime[] range = GetDateRange(str);
            return range == null ? 0 : ToDateNumber(range[1]);
        }

        public static bool IsYear(string str)
        {
            int year;
            // Exactly four digits from 1900 to 9999.
            return !isNullString(str) && str.Trim().Length == 4 && int.TryParse(str.Trim(), out year) && year >= 1900 && year <= 9999;
        }

        public static bool IsMonth(string str)
        {
            int month;
            // Length is not checked, so "007" is month 7.
            return !isNullString(str) && int.TryParse(str.Trim(), out month) && month >= 1 && month <= 12;
        }

        public static bool IsNumber(string str)
        {
            decimal number;
            // Read invariant, unlike ValidateBase: "1,234.5" passes, Vietnamese "1.234,5" does
            // not.
            return !isNullString(str) && decimal.TryParse(str.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out number);
        }

        private static int ToDateNumber(DateTime date)
        {
            // 31/01/2024 gives 20240131. The numbers sort like the dates, so they can be compared
            // as ints.
            return date.Year * 10000 + date.Month * 100 + date.Day;
        }

        private static DateTime[] GetDateRange(string str)
        {
            if (isNullString(str)) return null;
            str = str.Trim();
            DateTime date;
            // Full dates are tried first, then month/year, then a bare year. "012024" is six
            // characters, matches no date format, and reads as January 2024.
            if (DateTime.TryParseExact(str, _dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return new[] { date, date };
            if (DateTime.TryParseExact(str, _monthFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return new[] { date, date.AddMonths(1).AddDays(-1) };
            if (IsYear(str))
            {
                int year = int.Parse(str);
                return new[] { new DateTime(year, 1, 1), new DateTime(year, 12, 31) };
            }
            return null;
        }
    }
}
