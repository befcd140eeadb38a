using System;
using System.Globalization;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// Tính khoảng cách ngày, tháng và năm tài chính; đổi qua lại ngày và chuỗi theo mẫu "YYYY", "MMYYYY", "DDMMYYYY".
    /// </summary>
    public class DateUtils
    {
        /// <summary>Số ngày từ fromDate đến toDate (âm nếu toDate trước fromDate).</summary>
        public static int GetSoNgay(DateTime fromDate, DateTime toDate)
        {
            return (toDate.Date - fromDate.Date).Days;
        }

        /// <summary>Số tháng từ tuThang đến denThang, cả hai dạng "MMyyyy" (âm nếu denThang trước tuThang).</summary>
        public static int GetSoThang(string tuThang, string denThang)
        {
            return MonthNumber(denThang) - MonthNumber(tuThang);
        }

        /// <summary>Năm bắt đầu của năm tài chính đang diễn ra (năm tài chính bắt đầu ngày ngayBatDau tháng thangBatDau).</summary>
        public static int GetNamHienTai(int thangBatDau, int ngayBatDau)
        {
            DateTime now = DateTime.Now;
            if (thangBatDau < 1 || thangBatDau > 12 || ngayBatDau < 1 || ngayBatDau > DateTime.DaysInMonth(now.Year, thangBatDau))
                return now.Year;
            DateTime start = new DateTime(now.Year, thangBatDau, ngayBatDau);
            return now.Date < start ? now.Year - 1 : now.Year;
        }

        /// <summary>Chuỗi → ngày theo mẫu "YYYY", "MMYYYY" (MM/yyyy) hoặc "DDMMYYYY" (dd/MM/yyyy); null nếu sai.</summary>
        public object ToDate(string value, string format)
        {
            if (string.IsNullOrEmpty(value)) return null;
            DateTime date;
            if (DateTime.TryParseExact(value.Trim(), ToNetFormat(format), CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return date;
            return null;
        }

        /// <summary>Ngày → chuỗi theo mẫu "YYYY", "MMYYYY" (MM/yyyy) hoặc "DDMMYYYY" (dd/MM/yyyy).</summary>
        public string ToString(DateTime date, string format)
        {
            return date.ToString(ToNetFormat(format), CultureInfo.InvariantCulture);
        }

        private static string ToNetFormat(string format)
        {
            switch ((format ?? "").ToUpperInvariant())
            {
                case "YYYY": return "yyyy";
                case "MMYYYY": return "MM/yyyy";
                default: return "dd/MM/yyyy";
            }
        }

        private static int MonthNumber(string mmyyyy)
        {
            mmyyyy = (mmyyyy ?? "").Replace("/", "").Trim();
            if (mmyyyy.Length < 6) mmyyyy = mmyyyy.PadLeft(6, '0');
            int month, year;
            int.TryParse(mmyyyy.Substring(0, mmyyyy.Length - 4), out month);
            int.TryParse(mmyyyy.Substring(mmyyyy.Length - 4), out year);
            return year * 12 + month;
        }
    }
}
