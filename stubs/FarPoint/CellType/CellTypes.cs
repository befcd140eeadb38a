// Stand-in for FarPoint Spread for Windows Forms: cell types (FarPoint.Win.Spread.CellType). A cell type turns the
// cell's value into the text shown (Format) and typed text back into a value (Parse).
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>What every cell type does: value to text and text to value.</summary>
    public interface ICellType
    {
        string Format(object value);
        object Parse(string text);
    }

    /// <summary>The common base of the cell types.</summary>
    public abstract class BaseCellType : ICellType
    {
        /// <summary>Set by the control while an editor of this cell type is open; CancelEditing closes it unsaved.</summary>
        internal Action CancelEditor;

        public virtual string Format(object value)
        {
            return value == null ? "" : Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        public virtual object Parse(string text)
        {
            return string.IsNullOrEmpty(text) ? null : text;
        }

        /// <summary>Whether (x, y) in the cell rectangle belongs to the cell type (a button part); null when not.</summary>
        public virtual object IsReservedLocation(Graphics g, int x, int y, Rectangle rc, Appearance appearance, object value, float zoomFactor)
        {
            return null;
        }

        /// <summary>The cursor shown over a reserved location (see IsReservedLocation).</summary>
        public virtual Cursor GetReservedCursor(object o)
        {
            return null;
        }

        /// <summary>Closes the open editor of this cell type without keeping what was typed.</summary>
        public void CancelEditing()
        {
            CancelEditor?.Invoke();
        }

        public override string ToString()
        {
            return GetType().Name;
        }
    }

    /// <summary>The default cell type: numbers, dates and text shown as the Excel format of the cell (FormatString) says.</summary>
    public class GeneralCellType : BaseCellType
    {
        /// <summary>Set when the cell's format is a number format (decimals in NumberDecimalDigits).</summary>
        public NumberFormatInfo NumberFormat { get; set; }
        /// <summary>Set when the cell's format is a date format.</summary>
        public DateTimeFormatInfo DateTimeFormat { get; set; }
        /// <summary>The Excel format string ("#,##0", "dd/mm/yyyy", ...), or null for General.</summary>
        public string FormatString { get; set; }
        public Picture BackgroundImage { get; set; }
        /// <summary>Long text is wrapped onto several lines.</summary>
        public bool WordWrap { get; set; }

        private static readonly object formatterLock = new object();
        private static NPOI.SS.UserModel.DataFormatter formatter;
        private static CultureInfo formatterCulture;

        public override string Format(object value)
        {
            if (value == null) return "";
            double d;
            if (!string.IsNullOrEmpty(FormatString) && FormatString != "General" && FormatString != "@" && !(value is string) && NumberText.TryDouble(value, out d))
                lock (formatterLock)
                {
                    if (formatter == null || formatterCulture != CultureInfo.CurrentCulture)
                    {
                        formatterCulture = CultureInfo.CurrentCulture;
                        formatter = new NPOI.SS.UserModel.DataFormatter(formatterCulture);
                    }
                    return formatter.FormatRawCellContents(d, -1, FormatString);
                }
            if (value is double || value is float || value is decimal)
                return Convert.ToDouble(value).ToString("G15", CultureInfo.CurrentCulture);
            return base.Format(value);
        }

        public override object Parse(string text)
        {
            if (text == null || FormatString == "@") return text;
            double d;
            string t = text.Trim();
            // A number is kept as a number, unless it is a code that would lose digits (leading zeros, over 15 digits).
            bool code = (t.Length > 1 && t[0] == '0' && char.IsDigit(t[1])) || t.Count(char.IsDigit) > 15;
            if (t.Length > 0 && !code && double.TryParse(t, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out d))
                return d;
            return text;
        }
    }

    /// <summary>Plain text.</summary>
    public class TextCellType : BaseCellType
    {
        public int MaxLength { get; set; } = 255;
        public bool WordWrap { get; set; }
        public bool Multiline { get; set; }
        public ScrollBars ScrollBars { get; set; }

        public override object Parse(string text)
        {
            if (text != null && MaxLength > 0 && text.Length > MaxLength) text = text.Substring(0, MaxLength);
            return text;
        }
    }

    /// <summary>A number with fixed decimals, an optional thousands separator and a negative format.</summary>
    public class NumberCellType : BaseCellType
    {
        public int DecimalPlaces { get; set; } = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalDigits;
        public string DecimalSeparator { get; set; } = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        public string Separator { get; set; } = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
        public bool ShowSeparator { get; set; }
        public NegativeFormat NegativeFormat { get; set; }
        public double MinimumValue { get; set; } = -99999999999999;
        public double MaximumValue { get; set; } = 99999999999999;

        public override string Format(object value)
        {
            return NumberText.Format(value, DecimalPlaces, DecimalSeparator, ShowSeparator ? Separator : null, NegativeFormat, null);
        }

        public override object Parse(string text)
        {
            return NumberText.Parse(text, DecimalSeparator, Separator, null);
        }
    }

    /// <summary>A money amount: a number cell with a currency symbol.</summary>
    public class CurrencyCellType : BaseCellType
    {
        public int DecimalPlaces { get; set; } = CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits;
        public string DecimalSeparator { get; set; } = CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
        public string Separator { get; set; } = CultureInfo.CurrentCulture.NumberFormat.CurrencyGroupSeparator;
        public bool ShowSeparator { get; set; }
        public bool ShowCurrencySymbol { get; set; } = true;
        public string CurrencySymbol { get; set; } = CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
        public NegativeFormat NegativeFormat { get; set; }
        public decimal MinimumValue { get; set; } = -99999999999999m;
        public decimal MaximumValue { get; set; } = 99999999999999m;

        public override string Format(object value)
        {
            return NumberText.Format(value, DecimalPlaces, DecimalSeparator, ShowSeparator ? Separator : null, NegativeFormat, ShowCurrencySymbol ? CurrencySymbol : null);
        }

        public override object Parse(string text)
        {
            object v = NumberText.Parse(text, DecimalSeparator, Separator, CurrencySymbol);
            return v == null ? null : (object)Convert.ToDecimal(v);
        }
    }

    /// <summary>Text typed into a mask: '0' a digit, '9' an optional digit, 'L'/'?' a letter, 'A'/'a' a letter or digit, '#' a digit or sign; other characters are literals.</summary>
    public class MaskCellType : BaseCellType
    {
        public string Mask { get; set; } = "";
        /// <summary>The character shown in a position not filled in.</summary>
        public char MaskChar { get; set; } = '_';

        internal static bool IsPlaceholder(char m)
        {
            return "09#LlAa?&C".IndexOf(m) >= 0;
        }

        public override string Format(object value)
        {
            string s = base.Format(value);
            if (s.Length == 0 || string.IsNullOrEmpty(Mask)) return s;
            int slots = 0;
            foreach (char m in Mask) if (IsPlaceholder(m)) slots++;
            if (s.Length != slots || s.Length == Mask.Length) return s;
            // The bare characters (without the literals): put the literals back in.
            char[] res = Mask.ToCharArray();
            int k = 0;
            for (int i = 0; i < res.Length; i++) if (IsPlaceholder(res[i])) res[i] = s[k++];
            return new string(res);
        }

        public override object Parse(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            // Nothing but literals and unfilled positions: empty.
            bool empty = true;
            for (int i = 0; i < text.Length; i++)
            {
                bool literal = i < Mask.Length && !IsPlaceholder(Mask[i]) && Mask[i] == text[i];
                if (!literal && text[i] != MaskChar && text[i] != ' ') { empty = false; break; }
            }
            return empty ? null : text;
        }
    }

    /// <summary>A date (and time) shown in UserDefinedFormat, or the short date pattern.</summary>
    public class DateTimeCellType : BaseCellType
    {
        public string UserDefinedFormat { get; set; }

        public override string Format(object value)
        {
            double d;
            if (value is DateTime) return ((DateTime)value).ToString(Pattern, CultureInfo.CurrentCulture);
            if (value != null && !(value is string) && NumberText.TryDouble(value, out d)) return DateTime.FromOADate(d).ToString(Pattern, CultureInfo.CurrentCulture);
            return base.Format(value);
        }

        public override object Parse(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            DateTime dt;
            if (DateTime.TryParseExact(text, Pattern, CultureInfo.CurrentCulture, DateTimeStyles.None, out dt)
                || DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out dt))
                return dt;
            return text;
        }

        private string Pattern
        {
            get { return string.IsNullOrEmpty(UserDefinedFormat) ? CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern : UserDefinedFormat; }
        }
    }

    /// <summary>A check box; the value is a bool.</summary>
    public class CheckBoxCellType : BaseCellType
    {
        /// <summary>Text drawn beside the box.</summary>
        public string Caption { get; set; } = "";

        public override string Format(object value)
        {
            if (value == null) return "";
            return ToBool(value) ? "True" : "False";
        }

        public override object Parse(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            return ToBool(text);
        }

        internal static bool ToBool(object value)
        {
            if (value is bool) return (bool)value;
            string s = Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
            double d;
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d != 0;
            return s.Equals("true", StringComparison.OrdinalIgnoreCase) || s.Equals("x", StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>A drop-down list: Items are shown; when ItemData is given the value is the ItemData of the chosen item.</summary>
    public class ComboBoxCellType : BaseCellType
    {
        public string[] Items { get; set; } = new string[0];
        public string[] ItemData { get; set; } = new string[0];
        public bool Editable { get; set; }
        public int MaxDrop { get; set; } = 8;
        public int ListWidth { get; set; }

        public override string Format(object value)
        {
            if (value == null) return "";
            string s = Convert.ToString(value, CultureInfo.CurrentCulture);
            int i = ItemData == null ? -1 : Array.IndexOf(ItemData, s);
            return i >= 0 && Items != null && i < Items.Length ? Items[i] : s;
        }

        public override object Parse(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            int i = Items == null ? -1 : Array.IndexOf(Items, text);
            return i >= 0 && ItemData != null && i < ItemData.Length ? ItemData[i] : text;
        }
    }

    /// <summary>A push button drawn in the cell (TwoState: it stays down, the value is a bool).</summary>
    public class ButtonCellType : BaseCellType
    {
        public string Text { get; set; } = "";
        public bool TwoState { get; set; }
        public int ShadowSize { get; set; } = 1;
        public Color TextColor { get; set; } = SystemColors.ControlText;

        public override string Format(object value)
        {
            return Text;
        }

        public override object Parse(string text)
        {
            if (!TwoState) return null;
            return CheckBoxCellType.ToBool(text ?? "");
        }
    }

    /// <summary>Number text shared by the number and currency cell types.</summary>
    internal static class NumberText
    {
        internal static bool TryDouble(object value, out double d)
        {
            d = 0;
            if (value == null || value is bool) return false;
            if (value is string) return double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)
                    || double.TryParse((string)value, NumberStyles.Float, CultureInfo.CurrentCulture, out d);
            if (value is DateTime) { d = ((DateTime)value).ToOADate(); return true; }
            try { d = Convert.ToDouble(value, CultureInfo.InvariantCulture); return true; }
            catch (Exception) { return false; }
        }

        internal static string Format(object value, int decimals, string decimalSeparator, string groupSeparator, NegativeFormat negative, string symbol)
        {
            double d;
            if (value == null) return "";
            if (!TryDouble(value, out d)) return Convert.ToString(value, CultureInfo.CurrentCulture);
            if (decimals < 0) decimals = 0;
            d = Math.Round(d, Math.Min(decimals, 15), MidpointRounding.AwayFromZero);
            string s = Math.Abs(d).ToString("F" + decimals, CultureInfo.InvariantCulture);
            string intPart = s, frac = "";
            int dot = s.IndexOf('.');
            if (dot >= 0) { intPart = s.Substring(0, dot); frac = s.Substring(dot + 1); }
            if (!string.IsNullOrEmpty(groupSeparator))
                for (int i = intPart.Length - 3; i > 0; i -= 3) intPart = intPart.Insert(i, groupSeparator);
            s = intPart + (frac.Length > 0 ? decimalSeparator + frac : "");
            if (symbol != null) s = symbol + s;
            if (d < 0) s = negative == NegativeFormat.Parentheses ? "(" + s + ")" : "-" + s;
            return s;
        }

        internal static object Parse(string text, string decimalSeparator, string groupSeparator, string symbol)
        {
            if (text == null) return null;
            string t = text.Trim();
            if (!string.IsNullOrEmpty(symbol)) t = t.Replace(symbol, "");
            bool negative = t.StartsWith("(") && t.EndsWith(")");
            if (negative) t = t.Substring(1, t.Length - 2);
            if (!string.IsNullOrEmpty(groupSeparator) && groupSeparator != decimalSeparator) t = t.Replace(groupSeparator, "");
            if (!string.IsNullOrEmpty(decimalSeparator) && decimalSeparator != ".") t = t.Replace(decimalSeparator, ".");
            double d;
            if (t.Length == 0 || !double.TryParse(t.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return null;
            return negative ? -d : d;
        }
    }
}
