// Stand-in for FarPoint Spread for Windows Forms: FpSpread printing (owner-drawn pages), page breaks and Search.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Text.RegularExpressions;

namespace FarPoint.Win.Spread
{
    public partial class FpSpread
    {
        private readonly Dictionary<SheetView, Rectangle> lastPrintRect = new Dictionary<SheetView, Rectangle>();

        /// <summary>Gives a sheet its print settings.</summary>
        public void SetPrintInfo(PrintInfo printInfo, int sheetIndex)
        {
            Sheets[sheetIndex].PrintInfo = printInfo;
        }

        /// <summary>Number of pages a sheet prints on when each page is drawn in the given rectangle (hundredths of an inch).</summary>
        public int GetOwnerPrintPageCount(Graphics g, Rectangle rect, int sheetIndex)
        {
            SheetView sv = Sheets[sheetIndex];
            lastPrintRect[sv] = rect;
            return new PageLayout(this, sv, rect).Pages.Count;
        }

        /// <summary>Number of pages a sheet prints on, on the default printer's paper in the sheet's orientation.</summary>
        public int GetPrintPageCount(int sheetIndex)
        {
            SheetView sv = Sheets[sheetIndex];
            return new PageLayout(this, sv, DefaultPageRect(sv)).Pages.Count;
        }

        /// <summary>
        /// First rows of the printed pages of a sheet after the first page (all of them, or only the breaks set with
        /// SetRowPageBreak when includeAutomatic is false).
        /// </summary>
        public int[] GetRowPageBreaks(int sheetIndex, bool includeAutomatic)
        {
            SheetView sv = Sheets[sheetIndex];
            Rectangle rect;
            if (!lastPrintRect.TryGetValue(sv, out rect)) rect = DefaultPageRect(sv);
            List<int> starts = new List<int>();
            List<List<int>> pages = new PageLayout(this, sv, rect).Pages;
            for (int p = 1; p < pages.Count; p++)
                if (pages[p].Count > 0 && (includeAutomatic || sv.GetRowPageBreak(pages[p][0]))) starts.Add(pages[p][0]);
            return starts.ToArray();
        }

        /// <summary>Draws page 'page' (1-based) of a sheet's print area in the rectangle given, with its header and footer.</summary>
        public void OwnerPrintDraw(Graphics g, Rectangle rect, int sheetIndex, int page)
        {
            SheetView sv = Sheets[sheetIndex];
            PageLayout lay = new PageLayout(this, sv, rect);
            if (page < 1 || page > lay.Pages.Count) return;
            lay.Draw(g, page);
        }

        private static Rectangle DefaultPageRect(SheetView sv)
        {
            Rectangle r = new Rectangle(0, 0, 827, 1169); // A4
            try
            {
                PrinterSettings ps = new PrinterSettings();
                if (ps.IsValid) r = new Rectangle(0, 0, ps.DefaultPageSettings.PaperSize.Width, ps.DefaultPageSettings.PaperSize.Height);
            }
            catch (Exception) { } // no printer set up: A4
            if (sv.PrintInfo != null && sv.PrintInfo.Orientation == PrintOrientation.Landscape) r = new Rectangle(0, 0, r.Height, r.Width);
            return r;
        }

        /// <summary>How a sheet's print area falls on pages drawn in one rectangle.</summary>
        private class PageLayout
        {
            private const float PixelToPage = 100f / 96f;
            private readonly FpSpread spread;
            private readonly SheetView sv;
            private readonly PrintInfo pi;
            private readonly Rectangle rect;
            private readonly List<RowCol> cols = new List<RowCol>();
            private readonly float colHeaderHeight, rowHeaderWidth, scale;
            private readonly RectangleF content;
            public readonly List<List<int>> Pages = new List<List<int>>();

            public PageLayout(FpSpread spread, SheetView sv, Rectangle rect)
            {
                this.spread = spread;
                this.sv = sv;
                this.rect = rect;
                pi = sv.PrintInfo ?? new PrintInfo();
                int r0 = pi.RowStart >= 0 ? pi.RowStart : 0, c0 = pi.ColStart >= 0 ? pi.ColStart : 0;
                int r1 = pi.RowEnd >= 0 ? pi.RowEnd : sv.NonEmptyRowCount - 1, c1 = pi.ColEnd >= 0 ? pi.ColEnd : sv.NonEmptyColumnCount - 1;
                if (pi.RowEnd < 0 || pi.ColEnd < 0)
                    // The used range takes in the whole of the spans that start in it.
                    foreach (KeyValuePair<long, CellData> kv in sv.cells)
                    {
                        int r = SheetView.RowOf(kv.Key), c = SheetView.ColOf(kv.Key);
                        if (r < r0 || r > r1 || c < c0 || c > c1) continue;
                        if (pi.RowEnd < 0) r1 = Math.Max(r1, r + kv.Value.RowSpan - 1);
                        if (pi.ColEnd < 0) c1 = Math.Max(c1, c + kv.Value.ColumnSpan - 1);
                    }
                r1 = Math.Min(r1, sv.RowCount - 1);
                c1 = Math.Min(c1, sv.ColumnCount - 1);

                PrintMargin m = pi.Margin ?? new PrintMargin();
                float footer = Math.Max(m.Bottom, FooterHeight() + m.Footer), header = Math.Max(m.Top, HeaderHeight() + m.Header);
                content = RectangleF.FromLTRB(rect.Left + m.Left, rect.Top + header, rect.Right - m.Right, rect.Bottom - footer);
                if (content.Width <= 0 || content.Height <= 0) content = rect; // margins wider than the rectangle

                bool showCol = pi.ShowColumnHeader == PrintHeader.Show || pi.ShowColumnHeader == PrintHeader.Inherit && sv.ColumnHeader.Visible;
                bool showRow = pi.ShowRowHeader == PrintHeader.Show || pi.ShowRowHeader == PrintHeader.Inherit && sv.RowHeader.Visible;
                colHeaderHeight = showCol ? sv.ColumnHeader.Rows.Get(0).Height : 0;
                rowHeaderWidth = showRow ? sv.RowHeader.Columns.Get(0).Width : 0;
                float x = rowHeaderWidth;
                for (int c = c0; c <= c1; c++)
                    if (ColumnShown(sv, c)) { cols.Add(new RowCol(c, x, sv.Columns[c].Width)); x += sv.Columns[c].Width; }

                // Pixels to page units at the sheet's zoom; the columns are fitted to one page wide.
                float s = PixelToPage * (pi.ZoomFactor > 0 ? pi.ZoomFactor : 1f);
                // Columns are never split across pages: when the shown columns are wider than the
                // printable width, the whole page is scaled down until they fit one page wide.
                // Spread instead prints the columns that do not fit on further pages.
                if (x > 0 && x * s > content.Width) s = content.Width / x;
                scale = s;

                float avail = content.Height / scale - colHeaderHeight, y = 0;
                List<int> pageRows = new List<int>();
                for (int r = r0; r <= r1; r++)
                {
                    if (!RowShown(sv, r)) continue;
                    float h = sv.Rows[r].Height;
                    bool forced = sv.GetRowPageBreak(r) && pageRows.Count > 0;
                    if (forced || pageRows.Count > 0 && y + h > avail)
                    {
                        Pages.Add(pageRows);
                        pageRows = new List<int>();
                        y = 0;
                    }
                    pageRows.Add(r);
                    y += h;
                }
                if (pageRows.Count > 0 || Pages.Count == 0) Pages.Add(pageRows);
            }

            public void Draw(Graphics g, int page)
            {
                List<RowCol> rows = new List<RowCol>();
                float y = colHeaderHeight;
                foreach (int r in Pages[page - 1]) { rows.Add(new RowCol(r, y, sv.Rows[r].Height)); y += sv.Rows[r].Height; }
                float width = cols.Count == 0 ? rowHeaderWidth : cols[cols.Count - 1].Pos + cols[cols.Count - 1].Size;
                float ox = content.Left, oy = content.Top;
                if ((pi.Centering & Centering.Horizontal) != 0) ox += Math.Max(0, (content.Width - width * scale) / 2);
                if ((pi.Centering & Centering.Vertical) != 0) oy += Math.Max(0, (content.Height - y * scale) / 2);

                GraphicsState st = g.Save();
                g.IntersectClip(content);
                g.TranslateTransform(ox, oy);
                g.ScaleTransform(scale, scale);
                spread.DrawCells(g, sv, rows, cols, false, false);
                using (Pen line = new Pen(Color.Black, 0))
                using (Font f = new Font("Arial", 8f))
                {
                    if (colHeaderHeight > 0) DrawHeaderCells(g, sv, cols, false, 0, colHeaderHeight, f, line);
                    if (rowHeaderWidth > 0) DrawHeaderCells(g, sv, rows, true, 0, rowHeaderWidth, f, line);
                    if (pi.ShowBorder) g.DrawRectangle(line, 0, 0, width, y);
                }
                g.Restore(st);

                PrintMargin m = pi.Margin ?? new PrintMargin();
                DrawHeaderFooter(g, pi.Header, rect.Top + m.Header, page);
                DrawHeaderFooter(g, pi.Footer, content.Bottom + Math.Max(4, m.Bottom - FooterHeight() - m.Footer), page);
            }

            private float HeaderHeight() { return TextBlockHeight(pi.Header); }
            private float FooterHeight() { return TextBlockHeight(pi.Footer); }

            private float TextBlockHeight(string text)
            {
                float h = 0;
                foreach (List<Segment> line in ParseHeaderFooter(text, 1, 1))
                {
                    float lh = 0;
                    foreach (Segment s in line) lh = Math.Max(lh, s.Font.Size * 100f / 72f * 1.2f);
                    h += lh;
                    foreach (Segment s in line) s.Font.Dispose();
                }
                return h;
            }

            private void DrawHeaderFooter(Graphics g, string text, float top, int page)
            {
                float y = top;
                foreach (List<Segment> line in ParseHeaderFooter(text, page, Pages.Count))
                {
                    float w = 0, lh = 0;
                    foreach (Segment s in line) { w += g.MeasureString(s.Text, s.Font).Width; lh = Math.Max(lh, s.Font.Size * 100f / 72f * 1.2f); }
                    float x = line.Count > 0 && line[0].Align == 'c' ? rect.Left + (rect.Width - w) / 2
                            : line.Count > 0 && line[0].Align == 'r' ? rect.Right - w : content.Left;
                    foreach (Segment s in line)
                    {
                        g.DrawString(s.Text, s.Font, Brushes.Black, x, y);
                        x += g.MeasureString(s.Text, s.Font).Width;
                        s.Font.Dispose();
                    }
                    y += lh;
                }
            }
        }

        private class Segment
        {
            public string Text;
            public Font Font;
            public char Align;
        }

        /// <summary>
        /// Splits a header/footer text into lines of segments. Codes: /n new line, /fz"size", /fn"font", /fb1 /fb0 bold,
        /// /fi1 /fi0 italic, /fu1 /fu0 underline, /l /c /r alignment, /p page number, /pc page count, // a slash.
        /// </summary>
        private static List<List<Segment>> ParseHeaderFooter(string text, int page, int pageCount)
        {
            // Only the codes named above are read. Any other code, such as Spread's date and time
            // codes, is printed as literal text, starting with its slash.
            List<List<Segment>> lines = new List<List<Segment>>();
            if (string.IsNullOrEmpty(text)) return lines;
            List<Segment> line = new List<Segment>();
            string family = "Arial";
            float size = 10f;
            FontStyle style = FontStyle.Regular;
            char align = 'l';
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            Action flush = () =>
            {
                if (sb.Length > 0) line.Add(new Segment { Text = sb.ToString(), Font = new Font(family, size, style), Align = align });
                sb.Clear();
            };
            Func<int, string> quoted = at =>
            {
                if (at >= text.Length || text[at] != '"') return null;
                int end = text.IndexOf('"', at + 1);
                return end < 0 ? null : text.Substring(at + 1, end - at - 1);
            };
            int i = 0;
            while (i < text.Length)
            {
                if (text[i] != '/' || i + 1 >= text.Length) { sb.Append(text[i++]); continue; }
                string rest = text.Substring(i + 1);
                if (rest.StartsWith("/")) { sb.Append('/'); i += 2; }
                else if (rest.StartsWith("n")) { flush(); lines.Add(line); line = new List<Segment>(); i += 2; }
                else if (rest.StartsWith("fz") || rest.StartsWith("fn"))
                {
                    string v = quoted(i + 3);
                    if (v == null) { sb.Append('/'); i++; continue; }
                    flush();
                    float f;
                    if (rest[1] == 'z') { if (float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f) && f > 0) size = f; }
                    else family = v;
                    i += 3 + v.Length + 2;
                }
                else if ((rest.StartsWith("fb") || rest.StartsWith("fi") || rest.StartsWith("fu")) && rest.Length > 2 && (rest[2] == '0' || rest[2] == '1'))
                {
                    flush();
                    FontStyle bit = rest[1] == 'b' ? FontStyle.Bold : rest[1] == 'i' ? FontStyle.Italic : FontStyle.Underline;
                    style = rest[2] == '1' ? style | bit : style & ~bit;
                    i += 4;
                }
                else if (rest.StartsWith("pc")) { sb.Append(pageCount); i += 3; }
                else if (rest.StartsWith("p")) { sb.Append(page); i += 2; }
                else if (rest.StartsWith("l") || rest.StartsWith("c") || rest.StartsWith("r")) { flush(); align = rest[0]; i += 2; }
                else { sb.Append('/'); i++; }
            }
            flush();
            lines.Add(line);
            return lines;
        }

        /// <summary>
        /// Looks for a text in a block of cells of a sheet, row by row (column by column when searchOrder is true).
        /// Returns the text of the cell found with its row and column, or "" with -1, -1.
        /// </summary>
        public string Search(int sheetIndex, string searchString, bool matchCase, bool exactMatch, bool useWildCards, bool searchOrder,
                             int rowStart, int columnStart, int rowEnd, int columnEnd, ref int rowFound, ref int columnFound)
        {
            rowFound = -1;
            columnFound = -1;
            SheetView sv = Sheets[sheetIndex];
            if (string.IsNullOrEmpty(searchString)) return "";
            string pattern = useWildCards ? Regex.Escape(searchString).Replace("\\*", ".*").Replace("\\?", ".") : Regex.Escape(searchString);
            if (exactMatch) pattern = "^" + pattern + "$";
            Regex re = new Regex(pattern, matchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
            rowEnd = Math.Min(rowEnd, sv.RowCount - 1);
            columnEnd = Math.Min(columnEnd, sv.ColumnCount - 1);
            int outerFrom = searchOrder ? columnStart : rowStart, outerTo = searchOrder ? columnEnd : rowEnd;
            int innerFrom = searchOrder ? rowStart : columnStart, innerTo = searchOrder ? rowEnd : columnEnd;
            for (int a = Math.Max(0, outerFrom); a <= outerTo; a++)
                for (int b = Math.Max(0, innerFrom); b <= innerTo; b++)
                {
                    int r = searchOrder ? b : a, c = searchOrder ? a : b;
                    string text = sv.GetText(r, c);
                    if (!string.IsNullOrEmpty(text) && re.IsMatch(text))
                    {
                        rowFound = r;
                        columnFound = c;
                        return text;
                    }
                }
            return "";
        }
    }
}
