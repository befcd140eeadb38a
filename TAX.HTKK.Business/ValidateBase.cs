using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace TAX.HTKK.Business
{
    /// <summary>
    /// Các hàm kiểm tra giá trị ô. WinValidateToKhai gọi theo tên (WinSettings.DictTypeValidate: T001..T012)
    /// với (giá trị, điều kiện); điều kiện khoảng dạng "min;max". Số nhập theo kiểu Việt Nam (1.234.567,89).
    /// </summary>
    public class ValidateBase
    {
        private static readonly NumberFormatInfo SoVN = new NumberFormatInfo { NumberDecimalSeparator = ",", NumberGroupSeparator = "." };

        /// <summary>Đọc số: kiểu Việt Nam (dấu chấm hàng nghìn, phẩy thập phân), rồi kiểu bất biến</summary>
        private static bool ToDouble(string value, out double d)
        {
            d = 0;
            if (string.IsNullOrEmpty(value)) return false;
            // Spaces inside the number are dropped, so "1 000 000" reads as 1000000.
            value = value.Trim().Replace(" ", "");
            // An accounting negative in parentheses is read as minus: "(1.000)" gives -1000.
            if (value.StartsWith("(") && value.EndsWith(")")) value = "-" + value.Trim('(', ')');
            // A comma, or dots only in groups of three ("1.234", "-12.345.678"), means Vietnamese
            // style, so "1.234" is 1234, never 1.234. "1.5" has no such groups and is read
            // invariant as 1.5.
            bool kieuVN = value.IndexOf(',') >= 0 || Regex.IsMatch(value, @"^-?\d{1,3}(\.\d{3})+$");
            return kieuVN ? double.TryParse(value, NumberStyles.Number, SoVN, out d)
                          : double.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out d);
        }

        /// <summary>
        /// An empty range means no limit (true, with the full double range). Either side may be
        /// blank: "0;" sets only a minimum. A single value with no ';', '~' or '|' gives false.
        /// </summary>
        private static bool Khoang(string range, out double min, out double max)
        {
            min = double.MinValue;
            max = double.MaxValue;
            if (string.IsNullOrEmpty(range) || range.Trim().Length == 0) return true;
            string[] arr = range.Split(new[] { ';', '~', '|' });
            if (arr.Length < 2) return false;
            if (arr[0].Trim().Length > 0 && !ToDouble(arr[0], out min)) return false;
            if (arr[1].Trim().Length > 0 && !ToDouble(arr[1], out max)) return false;
            return true;
        }

        /// <summary>T001: số nguyên (trong khoảng nếu có)</summary>
        public static bool ValidateInt(string value, string range)
        {
            double d;
            // The whole-number test runs on the parsed value, so "1.000" passes as 1000 and "1,5"
            // fails.
            return ToDouble(value, out d) && d == Math.Truncate(d) && ValidateNumberBetween(value, range);
        }

        /// <summary>T002: số trong khoảng "min;max"</summary>
        public static bool ValidateNumberBetween(string value, string range)
        {
            double d, min, max;
            // Both bounds are inclusive.
            return ToDouble(value, out d) && Khoang(range, out min, out max) && d >= min && d <= max;
        }

        /// <summary>
        /// T003: giá trị bằng biểu thức (các ô đã được thay bằng giá trị), vd "1.000+2.000";
        /// biểu thức mở đầu bằng phép so sánh (&gt;=, &lt;, &lt;&gt; ...) thì so giá trị với phần còn lại.
        /// </summary>
        public static bool ValidateFormula(string value, string range)
        {
            try
            {
                double d;
                if (!ToDouble(value, out d) || string.IsNullOrEmpty(range)) return false;
                // Numbers in the expression are rewritten invariant for DataTable.Compute, so
                // "1.000+2,5" becomes "1000+2.5".
                string bieuThuc = Regex.Replace(range.Trim().TrimStart('='), @"\d[\d\.,]*", m =>
                {
                    double so;
                    return ToDouble(m.Value, out so) ? so.ToString("R", CultureInfo.InvariantCulture) : m.Value;
                });
                // The operator is matched on the range before '=' is stripped. For "==", bieuThuc
                // has already lost both '=' signs, so nothing is cut from it.
                Match op = Regex.Match(range.Trim(), @"^(>=|<=|<>|!=|>|<|==)");
                string giaTri = d.ToString("R", CultureInfo.InvariantCulture);
                if (op.Success)
                {
                    string phai = op.Value == "==" ? bieuThuc : bieuThuc.Substring(op.Length);
                    // DataTable expressions know only "<>" and "=", so "!=" and "==" are mapped to
                    // them.
                    string phep = op.Value == "!=" ? "<>" : op.Value == "==" ? "=" : op.Value;
                    // The right side is wrapped in parentheses so that ">=a+b" compares with the
                    // whole sum.
                    return Convert.ToBoolean(new DataTable().Compute(giaTri + phep + "(" + phai + ")", null));
                }
                double kq = Convert.ToDouble(new DataTable().Compute(bieuThuc, null), CultureInfo.InvariantCulture);
                // Equal to two decimals: 100.004 matches an expression giving 100.
                return Math.Abs(kq - d) < 0.005;
            }
            catch (Exception ex)
            {
                // A bad expression or any other failure in Compute counts as not valid.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return false;
            }
        }

        /// <summary>T004: số thực (trong khoảng nếu có)</summary>
        public static bool ValidateDouble(string value, string range)
        {
            return ValidateNumberBetween(value, range);
        }

        /// <summary>T005: độ dài chuỗi không quá range, hoặc trong khoảng "min;max"</summary>
        public static bool ValidateStringChecklength(string value, string range)
        {
            int len = (value ?? "").Trim().Length;
            double min, max, maxLen;
            // A plain number is a maximum length, counted after Trim. Anything else goes through
            // Khoang, so an empty range lets every length pass.
            if (ToDouble(range, out maxLen)) return len <= maxLen;
            return Khoang(range, out min, out max) && len >= min && len <= max;
        }

        /// <summary>T006: địa chỉ thư điện tử (nhiều địa chỉ cách nhau ';')</summary>
        public static bool ValidateEmail(string value, string range)
        {
            if (string.IsNullOrEmpty(value)) return false;
            return value.Split(';').Where(x => x.Trim().Length > 0)
                .All(x => Regex.IsMatch(x.Trim(), @"^[A-Za-z0-9._%+\-]+@[A-Za-z0-9.\-]+\.[A-Za-z]{2,}$"));
        }

        /// <summary>T007: mã số thuế</summary>
        public static bool ValidateMaSoThue(string value, string range)
        {
            return CheckMaSoThue(value);
        }

        /// <summary>T008: số CMND (9 chữ số) hoặc CCCD (12 chữ số)</summary>
        public static bool ValidateCMTND(string value, string range)
        {
            return !string.IsNullOrEmpty(value) && Regex.IsMatch(value.Trim(), @"^(\d{9}|\d{12})$");
        }

        /// <summary>T009: bằng giá trị so sánh (số so theo giá trị, chữ so nguyên văn)</summary>
        public static bool ValidateBangNhau(string value, string range)
        {
            double a, b;
            // Two numbers are compared as values within 0.005, so "1.000" equals "1000". Anything
            // else is compared as trimmed text, case-sensitive.
            if (ToDouble(value, out a) && ToDouble(range, out b)) return Math.Abs(a - b) < 0.005;
            return (value ?? "").Trim() == (range ?? "").Trim();
        }

        /// <summary>T010: lớn hơn giá trị so sánh</summary>
        public static bool ValidateLonHon(string value, string range)
        {
            double a, b;
            return ToDouble(value, out a) && ToDouble(range, out b) && a > b;
        }

        /// <summary>T011: nhỏ hơn giá trị so sánh</summary>
        public static bool ValidateNhoHon(string value, string range)
        {
            double a, b;
            return ToDouble(value, out a) && ToDouble(range, out b) && a < b;
        }

        /// <summary>Không nhỏ hơn giá trị tối thiểu</summary>
        public static bool ValidateMinValue(string value, string minValue)
        {
            double a, b;
            return ToDouble(value, out a) && ToDouble(minValue, out b) && a >= b;
        }

        /// <summary>Độ dài không quá maxLen</summary>
        public static bool ValidateMaxLen(string value, string maxLen)
        {
            double n;
            // A maxLen that is not a number sets no limit. Unlike T005, the length here is counted
            // untrimmed.
            return !ToDouble(maxLen, out n) || (value ?? "").Length <= n;
        }

        /// <summary>T012: các ô có giá trị trùng nhau (mỗi ô trong nhóm trùng được trả về để báo lỗi)</summary>
        public static List<ReturnMessageInfo> ValidateDuplicate(List<ReturnMessageInfo> listInfo)
        {
            if (listInfo == null) return new List<ReturnMessageInfo>();
            // Blank cells are never reported. Cells count as duplicates only under the same
            // message, with the value trimmed and upper-cased, so " ab" and "AB" match.
            return listInfo.Where(x => !string.IsNullOrEmpty(x.ValueCellIndex))
                .GroupBy(x => x.MessageError + "|" + x.ValueCellIndex.Trim().ToUpper())
                .Where(g => g.Count() > 1).SelectMany(g => g).ToList();
        }

        private static readonly int[] TrongSoMST = { 31, 29, 23, 19, 17, 13, 7, 5, 3 };

        /// <summary>
        /// Mã số thuế: 10 chữ số, chữ số thứ 10 là số kiểm tra = 10 - (31N1+29N2+23N3+19N4+17N5+13N6+7N7+5N8+3N9) mod 11;
        /// hoặc 13 chữ số = 10 chữ số đó + 3 chữ số đơn vị phụ thuộc (001-999), có thể viết "##########-###".
        /// </summary>
        public static bool CheckMaSoThue(string mst)
        {
            if (string.IsNullOrEmpty(mst)) return false;
            Match m = Regex.Match(mst.Trim(), @"^(\d{10})(-?(\d{3}))?$");
            if (!m.Success) return false;
            // Suffix "000" is not a dependent-unit number and is rejected.
            if (m.Groups[3].Success && m.Groups[3].Value == "000") return false;
            string goc = m.Groups[1].Value;
            int tong = 0;
            // The regex guarantees ten digits, so each goc[i] - '0' is 0..9.
            for (int i = 0; i < 9; i++) tong += (goc[i] - '0') * TrongSoMST[i];
            // Example "1234567893": the weighted sum of 123456789 is 513, 513 mod 11 = 7, 10 - 7 =
            // 3. A remainder of 0 gives 10, which no digit can equal.
            int kiemTra = 10 - tong % 11;
            return kiemTra < 10 && kiemTra == goc[9] - '0';
        }
    }
}
