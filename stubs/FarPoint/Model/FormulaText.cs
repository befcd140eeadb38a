// Stand-in for FarPoint Spread for Windows Forms: formula text. Formulas are kept in A1 form; this turns them to and
// from R1C1 (ReferenceStyle.R1C1), moves their references when rows/columns are inserted or removed, and offsets the
// relative references of a copied formula.
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace FarPoint.Win.Spread.Model
{
    internal static class FormulaText
    {
        private const string SheetPart = @"(?:(?<sh>'(?:[^']|'')+'|[A-Za-z_\u00C0-\uFFFF][\w\.]*)!)?";
        private static readonly Regex A1Ref = new Regex(@"(?<![\w\.\$'!:])" + SheetPart
            + @"(?<c1>\$?[A-Za-z]{1,3})(?<r1>\$?\d+)(?::(?<c2>\$?[A-Za-z]{1,3})(?<r2>\$?\d+))?(?![\w\(!])", RegexOptions.Compiled);
        private static readonly Regex R1C1Ref = new Regex(@"(?<![\w\.\$'!:])" + SheetPart
            + @"[Rr](?<r1>\[-?\d+\]|\d+)?[Cc](?<c1>\[-?\d+\]|\d+)?(?::[Rr](?<r2>\[-?\d+\]|\d+)?[Cc](?<c2>\[-?\d+\]|\d+)?)?(?![\w\(!])", RegexOptions.Compiled);
        private static readonly Regex Quoted = new Regex("\"(?:[^\"]|\"\")*\"", RegexOptions.Compiled);

        /// <summary>A cell reference: 0-based row and column, each relative or absolute ($).</summary>
        internal struct Ref
        {
            internal int Row, Col;
            internal bool RowAbs, ColAbs;
        }

        /// <summary>Column letters of a 0-based column index (0 = A).</summary>
        internal static string ColumnName(int col)
        {
            string s = "";
            for (col++; col > 0; col = (col - 1) / 26) s = (char)('A' + (col - 1) % 26) + s;
            return s;
        }

        private static int ColumnIndex(string letters)
        {
            int n = 0;
            foreach (char ch in letters.ToUpperInvariant()) n = n * 26 + (ch - 'A' + 1);
            return n - 1;
        }

        private static Ref ParseA1(string col, string row)
        {
            Ref r = new Ref();
            r.ColAbs = col.StartsWith("$"); r.RowAbs = row.StartsWith("$");
            r.Col = ColumnIndex(col.TrimStart('$'));
            r.Row = int.Parse(row.TrimStart('$')) - 1;
            return r;
        }

        private static string A1(Ref r)
        {
            return (r.ColAbs ? "$" : "") + ColumnName(r.Col) + (r.RowAbs ? "$" : "") + (r.Row + 1);
        }

        /// <summary>Sheet name of a reference prefix ("'My sheet'" or "header"), unquoted.</summary>
        internal static string SheetOf(string prefix)
        {
            if (string.IsNullOrEmpty(prefix)) return null;
            return prefix.StartsWith("'") ? prefix.Substring(1, prefix.Length - 2).Replace("''", "'") : prefix;
        }

        /// <summary>Applies map to every A1 reference (outside string literals); map gets the sheet (null = own sheet)
        /// and the two ends (second is null for a single cell) and returns the new ends, or false for #REF!.</summary>
        internal delegate bool RefMap(string sheet, ref Ref first, ref Ref? second);

        internal static string MapA1(string formula, RefMap map)
        {
            if (string.IsNullOrEmpty(formula)) return formula;
            return EachOutsideQuotes(formula, part => A1Ref.Replace(part, m =>
            {
                Ref a = ParseA1(m.Groups["c1"].Value, m.Groups["r1"].Value);
                Ref? b = m.Groups["c2"].Success ? ParseA1(m.Groups["c2"].Value, m.Groups["r2"].Value) : (Ref?)null;
                string sh = m.Groups["sh"].Success ? m.Groups["sh"].Value : null;
                if (!map(SheetOf(sh), ref a, ref b)) return (sh != null ? sh + "!" : "") + "#REF!";
                return (sh != null ? sh + "!" : "") + A1(a) + (b.HasValue ? ":" + A1(b.Value) : "");
            }));
        }

        /// <summary>The formula with its references to the sheets named in names (keys, any case) made to the names given.</summary>
        internal static string RenameSheets(string formula, System.Collections.Generic.IDictionary<string, string> names)
        {
            if (string.IsNullOrEmpty(formula) || names.Count == 0) return formula;
            return EachOutsideQuotes(formula, part => A1Ref.Replace(part, m =>
            {
                string to;
                if (!m.Groups["sh"].Success || !names.TryGetValue(SheetOf(m.Groups["sh"].Value), out to)) return m.Value;
                return "'" + to.Replace("'", "''") + "'" + m.Value.Substring(m.Groups["sh"].Length);
            }));
        }

        private static string EachOutsideQuotes(string formula, Func<string, string> f)
        {
            StringBuilder sb = new StringBuilder();
            int pos = 0;
            foreach (Match q in Quoted.Matches(formula))
            {
                sb.Append(f(formula.Substring(pos, q.Index - pos))).Append(q.Value);
                pos = q.Index + q.Length;
            }
            return sb.Append(f(formula.Substring(pos))).ToString();
        }

        /// <summary>A1 formula of the cell (row, col) in R1C1 form.</summary>
        internal static string ToR1C1(string formula, int row, int col)
        {
            if (string.IsNullOrEmpty(formula)) return formula;
            return EachOutsideQuotes(formula, part => A1Ref.Replace(part, m =>
            {
                string sh = m.Groups["sh"].Success ? m.Groups["sh"].Value + "!" : "";
                string s = sh + R1C1(ParseA1(m.Groups["c1"].Value, m.Groups["r1"].Value), row, col);
                if (m.Groups["c2"].Success) s += ":" + R1C1(ParseA1(m.Groups["c2"].Value, m.Groups["r2"].Value), row, col);
                return s;
            }));
        }

        private static string R1C1(Ref r, int row, int col)
        {
            return "R" + (r.RowAbs ? (r.Row + 1).ToString() : r.Row == row ? "" : "[" + (r.Row - row) + "]")
                 + "C" + (r.ColAbs ? (r.Col + 1).ToString() : r.Col == col ? "" : "[" + (r.Col - col) + "]");
        }

        /// <summary>R1C1 formula of the cell (row, col) in A1 form.</summary>
        internal static string FromR1C1(string formula, int row, int col)
        {
            if (string.IsNullOrEmpty(formula)) return formula;
            return EachOutsideQuotes(formula, part => R1C1Ref.Replace(part, m =>
            {
                string sh = m.Groups["sh"].Success ? m.Groups["sh"].Value + "!" : "";
                string s = sh + A1(FromR1C1Part(m.Groups["r1"].Value, m.Groups["c1"].Value, row, col));
                if (m.Groups["r2"].Success || m.Groups["c2"].Success || m.Value.Contains(":"))
                    s += ":" + A1(FromR1C1Part(m.Groups["r2"].Value, m.Groups["c2"].Value, row, col));
                return s;
            }));
        }

        private static Ref FromR1C1Part(string r, string c, int row, int col)
        {
            Ref res = new Ref();
            res.RowAbs = r.Length > 0 && !r.StartsWith("[");
            res.ColAbs = c.Length > 0 && !c.StartsWith("[");
            res.Row = r.Length == 0 ? row : res.RowAbs ? int.Parse(r) - 1 : row + int.Parse(r.Trim('[', ']'));
            res.Col = c.Length == 0 ? col : res.ColAbs ? int.Parse(c) - 1 : col + int.Parse(c.Trim('[', ']'));
            return res;
        }

        /// <summary>Moves the references to the sheet named sheetName (and the unprefixed ones when ownSheet) after
        /// count rows (or columns) were inserted at index (count &gt; 0) or removed from index (count &lt; 0).</summary>
        internal static string Shift(string formula, bool ownSheet, string sheetName, bool rows, int index, int count)
        {
            return MapA1(formula, (string sheet, ref Ref a, ref Ref? b) =>
            {
                bool mine = sheet == null ? ownSheet : string.Equals(sheet, sheetName, StringComparison.OrdinalIgnoreCase);
                if (!mine) return true;
                if (!b.HasValue)
                {
                    int p = rows ? a.Row : a.Col;
                    if (count > 0) { if (p >= index) p += count; }
                    else if (p >= index - count) p += count;
                    else if (p >= index) return false;
                    Set(ref a, rows, p);
                    return true;
                }
                Ref e = b.Value;
                int s1 = rows ? a.Row : a.Col, s2 = rows ? e.Row : e.Col;
                if (count > 0)
                {
                    if (s1 >= index) s1 += count;
                    if (s2 >= index) s2 += count;
                }
                else
                {
                    int end = index - count;
                    s1 = s1 >= end ? s1 + count : s1 >= index ? index : s1;
                    s2 = s2 >= end ? s2 + count : s2 >= index ? index - 1 : s2;
                    if (s2 < s1) return false;
                }
                Set(ref a, rows, s1); Set(ref e, rows, s2);
                b = e;
                return true;
            });
        }

        private static void Set(ref Ref r, bool rows, int p)
        {
            if (rows) r.Row = p; else r.Col = p;
        }

        /// <summary>The formula of a cell copied dr rows and dc columns away: its relative references move with it.</summary>
        internal static string Offset(string formula, int dr, int dc)
        {
            if (dr == 0 && dc == 0) return formula;
            return MapA1(formula, (string sheet, ref Ref a, ref Ref? b) =>
            {
                if (!Move(ref a, dr, dc)) return false;
                if (b.HasValue) { Ref e = b.Value; if (!Move(ref e, dr, dc)) return false; b = e; }
                return true;
            });
        }

        private static bool Move(ref Ref r, int dr, int dc)
        {
            if (!r.RowAbs) r.Row += dr;
            if (!r.ColAbs) r.Col += dc;
            return r.Row >= 0 && r.Col >= 0;
        }
    }
}
