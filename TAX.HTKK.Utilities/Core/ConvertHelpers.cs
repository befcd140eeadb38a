using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Entity;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// Đổi kiểu an toàn (có giá trị mặc định), đổi mã Unicode sang TCVN3 cho mã vạch,
    /// lấy giá trị ô bảng tính để lưu.
    /// </summary>
    public static class ConvertHelpers
    {
        /// <summary>
        /// Kiểu ô của phụ lục 01-1/KHBS, khóa "sheet___row___col" (Functions.FormatKey), giữ lại khi dựng lại bảng.
        /// </summary>
        public static Dictionary<string, CellTypeKHBS> _dicCellType_01_1_KHBS = new Dictionary<string, CellTypeKHBS>();

        #region Đổi kiểu
        public static int ConvertToInt(object value, int defaultValue = 0)
        {
            if (value == null) return defaultValue;
            if (value is int) return (int)value;
            if (value is bool) return (bool)value ? 1 : 0;
            string str = value.ToString().Trim();
            int result;
            if (int.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out result)) return result;
            double d;
            if (double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && d >= int.MinValue && d <= int.MaxValue)
                return (int)d;
            return defaultValue;
        }

        /// <summary>Dùng như phương thức mở rộng: "12".ConvertToInt(0).</summary>
        public static int ConvertToInt(this string value, int defaultValue)
        {
            return ConvertToInt((object)value, defaultValue);
        }

        /// <summary>Giá trị số lưu trong ô/tệp (dấu thập phân "."); sai hoặc rỗng → 0.</summary>
        public static double ConvertToDouble(object value)
        {
            if (value == null) return 0;
            if (value is double) return (double)value;
            if (value is IConvertible && !(value is string))
            {
                try { return Convert.ToDouble(value, CultureInfo.InvariantCulture); }
                catch { return 0; }
            }
            double result;
            return double.TryParse(value.ToString().Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        /// <summary>Như ConvertToDouble nhưng bỏ dấu phân cách hàng nghìn "," và khoảng trắng ("1,234,567.5").</summary>
        public static double ConvertToDouble1(object value)
        {
            if (value == null) return 0;
            if (!(value is string)) return ConvertToDouble(value);
            return ConvertToDouble(((string)value).Replace(",", "").Replace(" ", ""));
        }

        /// <summary>Số viết với dấu thập phân decimalSeparator; sai → 0.</summary>
        public static double ToNumber(string value, string decimalSeparator)
        {
            if (string.IsNullOrEmpty(value)) return 0;
            NumberFormatInfo nfi = new NumberFormatInfo();
            nfi.NumberDecimalSeparator = string.IsNullOrEmpty(decimalSeparator) ? "." : decimalSeparator;
            nfi.NumberGroupSeparator = nfi.NumberDecimalSeparator == "," ? "." : ",";
            double result;
            return double.TryParse(value.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, nfi, out result) ? result : 0;
        }

        public static bool ConvertToBool(object value)
        {
            if (value == null) return false;
            if (value is bool) return (bool)value;
            string str = value.ToString().Trim().ToLowerInvariant();
            return str == "true" || str == "1" || str == "x";
        }

        public static string ConvertToString(object value)
        {
            if (value == null) return "";
            if (value is double) return ((double)value).ToString(CultureInfo.InvariantCulture);
            if (value is decimal) return ((decimal)value).ToString(CultureInfo.InvariantCulture);
            return value.ToString();
        }

        public static string ToStringOrDefault(object value, string defaultValue)
        {
            return value == null ? defaultValue : value.ToString();
        }

        /// <summary>Null, chuỗi rỗng/khoảng trắng, hoặc bằng emptyValue.</summary>
        public static bool IsNullOrEmpty(object value, string emptyValue)
        {
            if (value == null) return true;
            string str = value.ToString().Trim();
            return str.Length == 0 || str == emptyValue;
        }

        /// <summary>Dùng cả như phương thức mở rộng: value.IsNulOrEmpty().</summary>
        public static bool IsNulOrEmpty(this string value)
        {
            return value == null || value.Trim().Length == 0;
        }

        /// <summary>Chuỗi ngày theo mẫu format ("dd/MM/yyyy", "MM/yyyy"...); sai → DateTime.MinValue.</summary>
        public static DateTime ConvertToDateTime(string value, string format)
        {
            DateTime date;
            if (!string.IsNullOrEmpty(value) && DateTime.TryParseExact(value.Trim(), format, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return date;
            return DateTime.MinValue;
        }

        /// <summary>Chuỗi ngày dd/MM/yyyy (hoặc d/M/yyyy); sai → DateTime.MinValue.</summary>
        public static DateTime ConvertToDateTime(string value)
        {
            DateTime date;
            if (!string.IsNullOrEmpty(value) && DateTime.TryParseExact(value.Trim(), new[] { "dd/MM/yyyy", "d/M/yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return date;
            return DateTime.MinValue;
        }

        public static string ConvertDateTimeToStr(DateTime date, string format)
        {
            return date.ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>Ngày đầu quý quy của năm tài chính nam (năm tài chính bắt đầu ngày ngayBD tháng thangBD).</summary>
        public static DateTime GetNgayDauQuy(int quy, int nam, int ngayBD, int thangBD)
        {
            if (quy < 1) quy = 1;
            if (quy > 4) quy = 4;
            return new DateTime(nam, thangBD < 1 || thangBD > 12 ? 1 : thangBD, 1).AddMonths((quy - 1) * 3).AddDays(Math.Max(ngayBD, 1) - 1);
        }

        /// <summary>Ngày cuối quý quy của năm tài chính nam.</summary>
        public static DateTime GetNgayCuoiQuy(int quy, int nam, int ngayBD, int thangBD)
        {
            return GetNgayDauQuy(quy, nam, ngayBD, thangBD).AddMonths(3).AddDays(-1);
        }
        #endregion

        #region TCVN3
        private const string UNICODE_CHARS =
            "àáảãạăằắẳẵặâầấẩẫậđèéẻẽẹêềếểễệìíỉĩịòóỏõọôồốổỗộơờớởỡợùúủũụưừứửữựỳýỷỹỵ" +
            "ĂÂĐÊÔƠƯ" +
            "ÀÁẢÃẠẰẮẲẴẶẦẤẨẪẬÈÉẺẼẸỀẾỂỄỆÌÍỈĨỊÒÓỎÕỌỒỐỔỖỘỜỚỞỠỢÙÚỦŨỤỪỨỬỮỰỲÝỶỸỴ";
        private const string TCVN3_CHARS =
            "\u00B5\u00B8\u00B6\u00B7\u00B9\u00A8\u00BB\u00BE\u00BC\u00BD\u00C6\u00A9\u00C7\u00CA\u00C8\u00C9\u00CB\u00AE" +
            "\u00CC\u00D0\u00CE\u00CF\u00D1\u00AA\u00D2\u00D5\u00D3\u00D4\u00D6\u00D7\u00DD\u00D8\u00DC\u00DE" +
            "\u00DF\u00E3\u00E1\u00E2\u00E4\u00AB\u00E5\u00E8\u00E6\u00E7\u00E9\u00AC\u00EA\u00ED\u00EB\u00EC\u00EE" +
            "\u00EF\u00F3\u00F1\u00F2\u00F4\u00AD\u00F5\u00F8\u00F6\u00F7\u00F9\u00FA\u00FD\u00FB\u00FC\u00FE" +
            "\u00A1\u00A2\u00A7\u00A3\u00A4\u00A5\u00A6" +
            // TCVN3 không có chữ hoa mang dấu thanh: dùng mã chữ thường tương ứng
            "\u00B5\u00B8\u00B6\u00B7\u00B9\u00BB\u00BE\u00BC\u00BD\u00C6\u00C7\u00CA\u00C8\u00C9\u00CB" +
            "\u00CC\u00D0\u00CE\u00CF\u00D1\u00D2\u00D5\u00D3\u00D4\u00D6\u00D7\u00DD\u00D8\u00DC\u00DE" +
            "\u00DF\u00E3\u00E1\u00E2\u00E4\u00E5\u00E8\u00E6\u00E7\u00E9\u00EA\u00ED\u00EB\u00EC\u00EE" +
            "\u00EF\u00F3\u00F1\u00F2\u00F4\u00F5\u00F8\u00F6\u00F7\u00F9\u00FA\u00FD\u00FB\u00FC\u00FE";

        /// <summary>Đổi chuỗi tiếng Việt Unicode (dựng sẵn) sang bảng mã TCVN3 (ABC) để in mã vạch.</summary>
        public static string UNICODETOTCVN(string value)
        {
            if (string.IsNullOrEmpty(value)) return value;
            string str = value.Normalize(NormalizationForm.FormC);
            StringBuilder sb = new StringBuilder(str.Length);
            foreach (char ch in str)
            {
                int idx = UNICODE_CHARS.IndexOf(ch);
                sb.Append(idx >= 0 ? TCVN3_CHARS[idx] : ch);
            }
            return sb.ToString();
        }
        #endregion

        #region Giá trị ô bảng tính (row, col tính từ 0)
        /// <summary>
        /// Giá trị ô để lưu vào tệp tờ khai: ô đánh dấu → "True"/"False"; ô số → số dạng "1234.5";
        /// còn lại → chữ hiển thị của ô.
        /// </summary>
        public static string ConvertCellValueToText(SheetView sView, int row, int col)
        {
            Cell cell = sView.Cells[row, col];
            object value = cell.Value;
            if (value == null) return "";
            if (value is bool) return ((bool)value) ? "True" : "False";
            if (value is double || value is decimal || value is float || value is int || value is long)
                return Convert.ToDecimal(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            if (cell.CellType is FarPoint.Win.Spread.CellType.NumberCellType || cell.CellType is FarPoint.Win.Spread.CellType.CurrencyCellType)
                return value.ToString().Trim();
            return cell.Text == null ? "" : cell.Text.Trim();
        }

        /// <summary>
        /// Như ConvertCellValueToText, theo loại ô của mẫu: "2" đánh dấu, "16"/"33" số, "14" ngày, "19" tháng/năm.
        /// </summary>
        public static string ConvertCellValueToTextWithControlType(SheetView sView, int row, int col, string controlType)
        {
            Cell cell = sView.Cells[row, col];
            switch (controlType)
            {
                case "2":
                    return ConvertToBool(cell.Value) ? "True" : "False";
                case "16":
                case "33":
                    if (cell.Value == null || cell.Value.ToString().Trim().Length == 0) return "";
                    return ConvertToDouble(cell.Value is string ? ((string)cell.Value).Trim() : cell.Value).ToString(CultureInfo.InvariantCulture);
                case "14":
                    return HTKKFormater.toDateDDMMYYYY(cell.Text, true);
                case "19":
                    return HTKKFormater.toDateMMYYYY(cell.Text, true);
                default:
                    return ConvertCellValueToText(sView, row, col);
            }
        }

        /// <summary>
        /// Giá trị một ô của bảng kê Excel người dùng nhập vào: ngày → "dd/MM/yyyy" (loại "14") hoặc "MM/yyyy" (loại "19"),
        /// số → "1234.5", đánh dấu (loại "2") → "True"/"False", còn lại → chữ của ô đã bỏ khoảng trắng hai đầu.
        /// </summary>
        public static string GetValueImportExcel(SheetView sView, int row, int col, string controlType)
        {
            Cell cell = sView.Cells[row, col];
            object value = cell.Value;
            if (value == null) return "";
            if (value is DateTime)
                return ((DateTime)value).ToString(controlType == "19" ? "MM/yyyy" : "dd/MM/yyyy", CultureInfo.InvariantCulture);
            if (controlType == "2") return ConvertToBool(value) ? "True" : "False";
            if (value is double || value is decimal || value is float || value is int || value is long)
            {
                double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                if (controlType == "14") return DateTime.FromOADate(d).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                return d.ToString(CultureInfo.InvariantCulture);
            }
            string text = (cell.Text ?? value.ToString()).Trim();
            if (controlType == "14") return HTKKFormater.toDateDDMMYYYY(text, true);
            if (controlType == "19") return HTKKFormater.toDateMMYYYY(text, true);
            return text;
        }
        #endregion
    }
}
