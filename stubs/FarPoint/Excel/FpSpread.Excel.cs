// Stand-in for FarPoint Spread for Windows Forms: FpSpread.OpenExcel and SaveExcel, reading and writing Excel
// workbooks (.xls through NPOI's HSSF, .xlsx through XSSF) into and from the spread's sheets.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using FarPoint.Excel;
using FarPoint.Win.Spread.CellType;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using NCellType = NPOI.SS.UserModel.CellType;
using NBorderStyle = NPOI.SS.UserModel.BorderStyle;
using NHAlign = NPOI.SS.UserModel.HorizontalAlignment;
using NVAlign = NPOI.SS.UserModel.VerticalAlignment;

namespace FarPoint.Win.Spread
{
    public partial class FpSpread
    {
        public bool OpenExcel(string fileName)
        {
            return OpenExcel(fileName, ExcelOpenFlags.NoFlagsSet);
        }

        public bool OpenExcel(string fileName, ExcelOpenFlags flags)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return OpenExcel(stream, flags);
        }

        /// <summary>Replaces the sheets of the spread with those of the workbook: values, formulas, sheet names and
        /// visibility, and (unless DataOnly) cell formats as cell types, styles, locked cells, spans, row heights,
        /// column widths, hidden rows and columns, protection and print settings. False when it is no workbook.</summary>
        public bool OpenExcel(Stream stream, ExcelOpenFlags flags)
        {
            IWorkbook book;
            List<SheetView> loaded = new List<SheetView>();
            try
            {
                book = WorkbookFactory.Create(stream);
                ExcelReader reader = new ExcelReader(book, (flags & ExcelOpenFlags.DataOnly) != 0);
                for (int i = 0; i < book.NumberOfSheets; i++) loaded.Add(reader.Read(i));
            }
            catch (Exception)
            {
                return false;
            }
            Sheets.Clear();
            foreach (SheetView s in loaded) Sheets.Add(s);
            if (loaded.Count > 0)
            {
                ActiveSheetIndex = Math.Min(Math.Max(0, book.ActiveSheetIndex), loaded.Count - 1);
                // The results saved in the file stand until a value changes, or are computed again now.
                if ((flags & ExcelOpenFlags.DoNotRecalculateAfterLoad) == 0) loaded[0].RecalculateAll();
                else foreach (SheetView s in loaded) s.calcDirty = false;
            }
            return true;
        }

        public bool SaveExcel(string fileName)
        {
            return SaveExcel(fileName, ExcelSaveFlags.NoFlagsSet);
        }

        /// <summary>Writes the spread's sheets to a workbook: .xls, or .xlsx with UseOOXMLFormat; DataOnly writes values
        /// and formulas only. (FarPoint's SaveCustomRowHeaders writes row header labels the program set; the sheets
        /// here have none, so it adds nothing.)</summary>
        public bool SaveExcel(string fileName, ExcelSaveFlags flags)
        {
            IWorkbook book = (flags & ExcelSaveFlags.UseOOXMLFormat) != 0 ? (IWorkbook)new XSSFWorkbook() : new HSSFWorkbook();
            new ExcelWriter(book, (flags & ExcelSaveFlags.DataOnly) != 0).Write(Sheets.ToList());
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                book.Write(stream);
            return true;
        }
    }

    /// <summary>Reads the sheets of a workbook into SheetViews.</summary>
    internal class ExcelReader
    {
        private readonly IWorkbook book;
        private readonly bool dataOnly;
        private readonly Dictionary<short, StyleInfo> styles = new Dictionary<short, StyleInfo>();
        private readonly Dictionary<string, Font> fonts = new Dictionary<string, Font>();

        internal ExcelReader(IWorkbook book, bool dataOnly)
        {
            this.book = book;
            this.dataOnly = dataOnly;
        }

        internal SheetView Read(int index)
        {
            ISheet xs = book.GetSheetAt(index);
            SheetView sv = new SheetView(xs.SheetName);
            sv.Visible = !book.IsSheetHidden(index) && !book.IsSheetVeryHidden(index);
            sv.AutoCalculation = false;
            int rows = xs.PhysicalNumberOfRows == 0 ? 0 : xs.LastRowNum + 1, cols = 0;
            for (int r = 0; r < rows; r++)
            {
                IRow row = xs.GetRow(r);
                if (row == null) continue;
                cols = Math.Max(cols, (int)row.LastCellNum);
                if (!dataOnly && row.ZeroHeight) sv.Rows[r].Visible = false;
                if (!dataOnly && row.IsFormatted && row.RowStyle != null) sv.Axis(true, r).Style = Style(row.RowStyle).Clone();
                if (!dataOnly) sv.Axis(true, r).Size = Pixels(row.HeightInPoints);
                foreach (ICell cell in row) ReadCell(sv, cell);
            }
            List<CellRangeAddress> merged = Enumerable.Range(0, xs.NumMergedRegions).Select(xs.GetMergedRegion).ToList();
            foreach (CellRangeAddress m in merged)
            {
                rows = Math.Max(rows, m.LastRow + 1);
                cols = Math.Max(cols, m.LastColumn + 1);
            }
            sv.RowCount = Math.Max(rows, 1);
            sv.ColumnCount = Math.Max(cols, 1);
            if (!dataOnly)
            {
                sv.DefaultAxis(true).Size = Pixels(xs.DefaultRowHeightInPoints);
                for (int c = 0; c < sv.ColumnCount; c++)
                {
                    sv.Columns[c].Width = (float)Math.Round(xs.GetColumnWidthInPixels(c));
                    if (xs.IsColumnHidden(c)) sv.Columns[c].Visible = false;
                }
                foreach (CellRangeAddress m in merged)
                {
                    sv.Cells[m.FirstRow, m.FirstColumn].RowSpan = m.LastRow - m.FirstRow + 1;
                    sv.Cells[m.FirstRow, m.FirstColumn].ColumnSpan = m.LastColumn - m.FirstColumn + 1;
                }
                sv.Protect = xs.Protect;
                if (!xs.DisplayGridlines)
                    sv.HorizontalGridLine = sv.VerticalGridLine = new GridLine(GridLineType.None, Color.Empty);
                ReadPrint(index, xs, sv.PrintInfo, sv);
            }
            sv.AutoCalculation = true;
            sv.ActiveRowIndex = 0;
            sv.ActiveColumnIndex = 0;
            return sv;
        }

        private static float Pixels(float points)
        {
            return (float)Math.Round(points * 96 / 72);
        }

        private void ReadCell(SheetView sv, ICell cell)
        {
            int r = cell.RowIndex, c = cell.ColumnIndex;
            NCellType type = cell.CellType;
            if (type == NCellType.Formula)
            {
                try { sv.Data(r, c).Formula = cell.CellFormula; }
                catch (Exception) { /* a formula NPOI cannot render keeps its saved result only */ }
                type = cell.CachedFormulaResultType;
            }
            object value = null;
            switch (type)
            {
                case NCellType.Numeric:
                    // A date comes in as the sheet shows it, in its own format ("12/06/2021" for dd/mm/yyyy); Excel's built-in
                    // short date (format 14) in the system's order, day first where this program is used.
                    value = DateUtil.IsCellDateFormatted(cell)
                        ? (object)new DataFormatter().FormatRawCellContents(cell.NumericCellValue, cell.CellStyle.DataFormat,
                            cell.CellStyle.DataFormat == 14 ? "dd/mm/yyyy" : cell.CellStyle.GetDataFormatString())
                        : cell.NumericCellValue;
                    break;
                case NCellType.String: value = cell.StringCellValue; break;
                case NCellType.Boolean: value = cell.BooleanCellValue; break;
                case NCellType.Error: value = FormulaError.ForInt(cell.ErrorCellValue).String; break;
            }
            if (value != null) sv.Data(r, c).Value = value;
            if (!dataOnly && cell.CellStyle != null)
            {
                StyleInfo st = Style(cell.CellStyle).Clone();
                st.CellType = CellTypeOf(cell.CellStyle);
                sv.Data(r, c).Style = st;
            }
        }

        /// <summary>The cell type of an Excel cell style: a GeneralCellType with the style's format (none for General),
        /// its decimals (NumberFormat) or date pattern (DateTimeFormat), and its wrapping.</summary>
        private static ICellType CellTypeOf(ICellStyle style)
        {
            string format = style.GetDataFormatString();
            GeneralCellType g = new GeneralCellType { WordWrap = style.WrapText };
            if (string.IsNullOrEmpty(format) || format == "General") return g;
            g.FormatString = format;
            if (format == "@") return g;
            if (DateUtil.IsADateFormat(style.DataFormat, format))
            {
                DateTimeFormatInfo dt = (DateTimeFormatInfo)CultureInfo.CurrentCulture.DateTimeFormat.Clone();
                dt.ShortDatePattern = format.Replace("m", "M").Replace("MM:", "mm:").Replace(";@", "").Replace("\\", "");
                g.DateTimeFormat = dt;
            }
            else
            {
                NumberFormatInfo nf = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
                string first = format.Split(';')[0];
                int dot = first.IndexOf('.');
                nf.NumberDecimalDigits = dot < 0 ? 0 : first.Skip(dot + 1).TakeWhile(ch => ch == '0' || ch == '#').Count();
                g.NumberFormat = nf;
            }
            return g;
        }

        /// <summary>The look of an Excel cell style (colours, font, alignment, borders, locked), one per style index.</summary>
        private StyleInfo Style(ICellStyle cs)
        {
            StyleInfo st;
            if (styles.TryGetValue(cs.Index, out st)) return st;
            st = new StyleInfo();
            st.Locked = cs.IsLocked;
            if (cs.FillPattern == FillPattern.SolidForeground) st.BackColor = ColorOf(cs.FillForegroundColorColor as XSSFColor, cs.FillForegroundColor, Color.Empty);
            IFont f = cs.GetFont(book);
            if (f != null)
            {
                st.Font = FontOf(f);
                st.ForeColor = ColorOf((f as XSSFFont)?.GetXSSFColor(), f.Color, Color.Empty);
            }
            st.HorizontalAlignment = cs.Alignment == NHAlign.Left ? CellHorizontalAlignment.Left
                : cs.Alignment == NHAlign.Center || cs.Alignment == NHAlign.CenterSelection ? CellHorizontalAlignment.Center
                : cs.Alignment == NHAlign.Right ? CellHorizontalAlignment.Right : CellHorizontalAlignment.General;
            st.VerticalAlignment = cs.VerticalAlignment == NVAlign.Top ? CellVerticalAlignment.Top
                : cs.VerticalAlignment == NVAlign.Center ? CellVerticalAlignment.Center : CellVerticalAlignment.Bottom;
            XSSFCellStyle xcs = cs as XSSFCellStyle;
            if (cs.BorderLeft != NBorderStyle.None || cs.BorderTop != NBorderStyle.None || cs.BorderRight != NBorderStyle.None || cs.BorderBottom != NBorderStyle.None)
                st.Border = new ComplexBorder(
                    Side(cs.BorderLeft, ColorOf(xcs?.LeftBorderXSSFColor, cs.LeftBorderColor, Color.Black)),
                    Side(cs.BorderTop, ColorOf(xcs?.TopBorderXSSFColor, cs.TopBorderColor, Color.Black)),
                    Side(cs.BorderRight, ColorOf(xcs?.RightBorderXSSFColor, cs.RightBorderColor, Color.Black)),
                    Side(cs.BorderBottom, ColorOf(xcs?.BottomBorderXSSFColor, cs.BottomBorderColor, Color.Black)));
            styles[cs.Index] = st;
            return st;
        }

        private static ComplexBorderSide Side(NBorderStyle b, Color color)
        {
            ComplexBorderSideStyle s;
            switch (b)
            {
                case NBorderStyle.None: s = ComplexBorderSideStyle.None; break;
                case NBorderStyle.Medium: s = ComplexBorderSideStyle.MediumLine; break;
                case NBorderStyle.Thick: s = ComplexBorderSideStyle.ThickLine; break;
                case NBorderStyle.Double: s = ComplexBorderSideStyle.DoubleLine; break;
                case NBorderStyle.Dashed: case NBorderStyle.MediumDashed: case NBorderStyle.DashDot: case NBorderStyle.MediumDashDot:
                    s = ComplexBorderSideStyle.DashedLine; break;
                case NBorderStyle.Dotted: case NBorderStyle.Hair: s = ComplexBorderSideStyle.DottedLine; break;
                default: s = ComplexBorderSideStyle.ThinLine; break;
            }
            return new ComplexBorderSide(s, color);
        }

        private Color ColorOf(XSSFColor xcolor, short index, Color automatic)
        {
            byte[] rgb = xcolor?.RGB;
            if (rgb == null && book is HSSFWorkbook && index != HSSFColor.Automatic.Index)
            {
                HSSFColor hc = ((HSSFWorkbook)book).GetCustomPalette().GetColor(index);
                rgb = hc?.RGB;
            }
            return rgb != null && rgb.Length >= 3 ? Color.FromArgb(rgb[rgb.Length - 3], rgb[rgb.Length - 2], rgb[rgb.Length - 1]) : automatic;
        }

        private Font FontOf(IFont f)
        {
            FontStyle style = (f.IsBold ? FontStyle.Bold : 0) | (f.IsItalic ? FontStyle.Italic : 0)
                | (f.Underline != FontUnderlineType.None ? FontStyle.Underline : 0) | (f.IsStrikeout ? FontStyle.Strikeout : 0);
            string key = f.FontName + "|" + f.FontHeightInPoints + "|" + style;
            Font font;
            if (!fonts.TryGetValue(key, out font))
                fonts[key] = font = new Font(f.FontName, (float)Math.Max(1, f.FontHeightInPoints), style);
            return font;
        }

        private void ReadPrint(int index, ISheet xs, PrintInfo pi, SheetView sv)
        {
            IPrintSetup ps = xs.PrintSetup;
            pi.Orientation = ps.Landscape ? PrintOrientation.Landscape : PrintOrientation.Portrait;
            if (ps.Scale > 0) pi.ZoomFactor = ps.Scale / 100f;
            pi.Margin = new PrintMargin(Hundredths(xs, MarginType.LeftMargin), Hundredths(xs, MarginType.TopMargin),
                Hundredths(xs, MarginType.RightMargin), Hundredths(xs, MarginType.BottomMargin),
                Hundredths(xs, MarginType.HeaderMargin), Hundredths(xs, MarginType.FooterMargin));
            if (xs.HorizontallyCenter) pi.Centering = Centering.Horizontal;
            string area = book.GetPrintArea(index);
            if (!string.IsNullOrEmpty(area))
            {
                // "Sheet1!$A$1:$H$40" (several areas: the first).
                AreaReference a = new AreaReference(area.Split(',')[0], book.SpreadsheetVersion);
                pi.RowStart = a.FirstCell.Row; pi.RowEnd = a.LastCell.Row;
                pi.ColStart = a.FirstCell.Col; pi.ColEnd = a.LastCell.Col;
            }
            // Excel breaks after a row; the sheet's page starts at the next one.
            foreach (int b in xs.RowBreaks) sv.SetRowPageBreak(b + 1, true);
        }

        private static int Hundredths(ISheet xs, MarginType m)
        {
            return (int)Math.Round(xs.GetMargin(m) * 100);
        }
    }

    /// <summary>Writes SheetViews into a workbook.</summary>
    internal class ExcelWriter
    {
        private readonly IWorkbook book;
        private readonly bool dataOnly;
        private readonly Dictionary<string, ICellStyle> styles = new Dictionary<string, ICellStyle>();
        private readonly Dictionary<string, IFont> fonts = new Dictionary<string, IFont>();
        private readonly int maxRows, maxCols;

        internal ExcelWriter(IWorkbook book, bool dataOnly)
        {
            this.book = book;
            this.dataOnly = dataOnly;
            maxRows = book.SpreadsheetVersion.MaxRows;
            maxCols = book.SpreadsheetVersion.MaxColumns;
        }

        internal void Write(List<SheetView> sheets)
        {
            List<ISheet> created = new List<ISheet>();
            foreach (SheetView sv in sheets)
            {
                string name = sv.SheetName ?? "";
                try { WorkbookUtil.ValidateSheetName(name); }
                catch (ArgumentException) { name = WorkbookUtil.CreateSafeSheetName(name); }
                if (name.Length == 0 || book.GetSheet(name) != null) name = "Sheet" + (book.NumberOfSheets + 1);
                created.Add(book.CreateSheet(name));
                if (!sv.Visible) book.SetSheetHidden(book.NumberOfSheets - 1, SheetState.Hidden);
            }
            // Cells after all sheets exist, so that formulas referring to other sheets can be read.
            for (int i = 0; i < sheets.Count; i++) WriteSheet(sheets[i], created[i]);
        }

        private void WriteSheet(SheetView sv, ISheet xs)
        {
            foreach (KeyValuePair<long, CellData> p in sv.cells.OrderBy(p => p.Key))
            {
                int r = SheetView.RowOf(p.Key), c = SheetView.ColOf(p.Key);
                if (r >= maxRows || c >= maxCols) continue;
                CellData d = p.Value;
                ICell cell = (xs.GetRow(r) ?? xs.CreateRow(r)).CreateCell(c);
                if (d.Formula != null)
                {
                    try { cell.SetCellFormula(d.Formula); }
                    catch (Exception) { /* a formula Excel cannot read is saved as its value */ }
                }
                object v = d.Formula != null ? sv.GetValue(r, c) : d.Value;
                // A drop-down list is written as the item it shows (FarPoint keeps the item's text unless told to keep its ItemData).
                if (v != null && sv.GetCellType(r, c) is ComboBoxCellType) v = sv.GetCellType(r, c).Format(v);
                SetValue(cell, v);
                ICellStyle style = dataOnly ? (v is DateTime ? StyleFor(null, "dd/mm/yyyy") : null) : StyleFor(sv.Composite(r, c), FormatOf(sv.GetCellType(r, c), v));
                if (style != null) cell.CellStyle = style;
                if (!dataOnly && (d.RowSpan > 1 || d.ColumnSpan > 1))
                    xs.AddMergedRegion(new CellRangeAddress(r, Math.Min(r + d.RowSpan, maxRows) - 1, c, Math.Min(c + d.ColumnSpan, maxCols) - 1));
            }
            if (dataOnly) return;
            xs.DefaultRowHeightInPoints = sv.DefaultAxis(true).Size * 72 / 96;
            foreach (KeyValuePair<int, AxisData> p in sv.rowData.Where(p => p.Key < maxRows))
            {
                IRow row = xs.GetRow(p.Key) ?? xs.CreateRow(p.Key);
                if (p.Value.Size >= 0) row.HeightInPoints = p.Value.Size * 72 / 96;
                if (!p.Value.Visible) row.ZeroHeight = true;
                if (p.Value.PageBreak && p.Key > 0) xs.SetRowBreak(p.Key - 1);
            }
            for (int c = 0; c < Math.Min(sv.ColumnCount, maxCols); c++)
            {
                Column col = sv.Columns[c];
                xs.SetColumnWidth(c, Math.Min(255 * 256, (int)Math.Round(col.Width / 7.0 * 256)));
                if (!col.Visible) xs.SetColumnHidden(c, true);
            }
            if (sv.HorizontalGridLine != null && sv.HorizontalGridLine.Type == GridLineType.None) xs.DisplayGridlines = false;
            PrintInfo pi = sv.PrintInfo;
            if (pi != null)
            {
                xs.PrintSetup.Landscape = pi.Orientation == PrintOrientation.Landscape;
                xs.SetMargin(MarginType.LeftMargin, pi.Margin.Left / 100.0);
                xs.SetMargin(MarginType.TopMargin, pi.Margin.Top / 100.0);
                xs.SetMargin(MarginType.RightMargin, pi.Margin.Right / 100.0);
                xs.SetMargin(MarginType.BottomMargin, pi.Margin.Bottom / 100.0);
                if ((pi.Centering & Centering.Horizontal) != 0) xs.HorizontallyCenter = true;
            }
            if (sv.Protect) xs.ProtectSheet("");
        }

        private static void SetValue(ICell cell, object v)
        {
            if (v == null) return;
            if (v is string) cell.SetCellValue((string)v);
            else if (v is bool) cell.SetCellValue((bool)v);
            else if (v is DateTime) cell.SetCellValue((DateTime)v);
            else
            {
                try { cell.SetCellValue(Convert.ToDouble(v, CultureInfo.InvariantCulture)); }
                catch (Exception) { cell.SetCellValue(Convert.ToString(v, CultureInfo.InvariantCulture)); }
            }
        }

        /// <summary>The Excel format that shows the value as the cell type does.</summary>
        private static string FormatOf(ICellType type, object v)
        {
            NumberCellType n = type as NumberCellType;
            if (n != null) return (n.ShowSeparator ? "#,##0" : "0") + (n.DecimalPlaces > 0 ? "." + new string('0', n.DecimalPlaces) : "")
                    + (n.NegativeFormat == NegativeFormat.Parentheses ? ";(" + (n.ShowSeparator ? "#,##0" : "0") + (n.DecimalPlaces > 0 ? "." + new string('0', n.DecimalPlaces) : "") + ")" : "");
            CurrencyCellType cur = type as CurrencyCellType;
            if (cur != null) return (cur.ShowSeparator ? "#,##0" : "0") + (cur.DecimalPlaces > 0 ? "." + new string('0', cur.DecimalPlaces) : "");
            GeneralCellType g = type as GeneralCellType;
            if (g != null && !string.IsNullOrEmpty(g.FormatString)) return g.FormatString;
            if (type is TextCellType) return "@";
            if (type is DateTimeCellType || v is DateTime)
            {
                string f = (type as DateTimeCellType)?.UserDefinedFormat;
                return string.IsNullOrEmpty(f) ? "dd/mm/yyyy" : f.Replace("M", "m");
            }
            return null;
        }

        private ICellStyle StyleFor(StyleInfo st, string format)
        {
            string key = format + "|" + (st == null ? "" : st.BackColor.ToArgb() + "|" + st.ForeColor.ToArgb() + "|" + st.Font + "|" + st.HorizontalAlignment
                + "|" + st.VerticalAlignment + "|" + st.Locked + "|" + BorderKey(st.Border) + "|" + Wraps(st.CellType));
            ICellStyle cs;
            if (styles.TryGetValue(key, out cs)) return cs;
            cs = book.CreateCellStyle();
            if (format != null) cs.DataFormat = book.CreateDataFormat().GetFormat(format);
            if (st != null)
            {
                cs.IsLocked = st.Locked;
                cs.WrapText = Wraps(st.CellType);
                if (!st.BackColor.IsEmpty)
                {
                    cs.FillPattern = FillPattern.SolidForeground;
                    if (cs is XSSFCellStyle) ((XSSFCellStyle)cs).SetFillForegroundColor(new XSSFColor(new[] { st.BackColor.R, st.BackColor.G, st.BackColor.B }));
                    else cs.FillForegroundColor = PaletteIndex(st.BackColor);
                }
                if (st.Font != null || !st.ForeColor.IsEmpty) cs.SetFont(FontFor(st.Font, st.ForeColor));
                cs.Alignment = st.HorizontalAlignment == CellHorizontalAlignment.Left ? NHAlign.Left : st.HorizontalAlignment == CellHorizontalAlignment.Center ? NHAlign.Center
                    : st.HorizontalAlignment == CellHorizontalAlignment.Right ? NHAlign.Right : NHAlign.General;
                cs.VerticalAlignment = st.VerticalAlignment == CellVerticalAlignment.Top ? NVAlign.Top : st.VerticalAlignment == CellVerticalAlignment.Center ? NVAlign.Center : NVAlign.Bottom;
                SetBorder(cs, st.Border);
            }
            styles[key] = cs;
            return cs;
        }

        private static bool Wraps(ICellType t)
        {
            return (t as TextCellType)?.WordWrap ?? (t as GeneralCellType)?.WordWrap ?? false;
        }

        private static string BorderKey(IBorder b)
        {
            ComplexBorder cb = b as ComplexBorder;
            if (cb != null) return string.Join(",", new[] { cb.Left, cb.Top, cb.Right, cb.Bottom }.Select(s => s.Style + ":" + s.Color.ToArgb()));
            LineBorder lb = b as LineBorder;
            return lb == null ? "" : lb.Color.ToArgb() + ":" + lb.Thickness + lb.Left + lb.Top + lb.Right + lb.Bottom;
        }

        private void SetBorder(ICellStyle cs, IBorder b)
        {
            ComplexBorder cb = b as ComplexBorder;
            LineBorder lb = b as LineBorder;
            if (cb != null)
            {
                cs.BorderLeft = Style(cb.Left); cs.LeftBorderColor = PaletteIndex(cb.Left.Color);
                cs.BorderTop = Style(cb.Top); cs.TopBorderColor = PaletteIndex(cb.Top.Color);
                cs.BorderRight = Style(cb.Right); cs.RightBorderColor = PaletteIndex(cb.Right.Color);
                cs.BorderBottom = Style(cb.Bottom); cs.BottomBorderColor = PaletteIndex(cb.Bottom.Color);
            }
            else if (lb != null)
            {
                NBorderStyle s = lb.Thickness >= 3 ? NBorderStyle.Thick : lb.Thickness == 2 ? NBorderStyle.Medium : NBorderStyle.Thin;
                short color = PaletteIndex(lb.Color);
                if (lb.Left) { cs.BorderLeft = s; cs.LeftBorderColor = color; }
                if (lb.Top) { cs.BorderTop = s; cs.TopBorderColor = color; }
                if (lb.Right) { cs.BorderRight = s; cs.RightBorderColor = color; }
                if (lb.Bottom) { cs.BorderBottom = s; cs.BottomBorderColor = color; }
            }
        }

        private static NBorderStyle Style(ComplexBorderSide s)
        {
            switch (s.Style)
            {
                case ComplexBorderSideStyle.None: return NBorderStyle.None;
                case ComplexBorderSideStyle.MediumLine: return NBorderStyle.Medium;
                case ComplexBorderSideStyle.ThickLine: return NBorderStyle.Thick;
                case ComplexBorderSideStyle.DoubleLine: return NBorderStyle.Double;
                case ComplexBorderSideStyle.DashedLine: return NBorderStyle.Dashed;
                case ComplexBorderSideStyle.DottedLine: return NBorderStyle.Dotted;
                default: return NBorderStyle.Thin;
            }
        }

        /// <summary>The nearest colour of the workbook's palette (indexed colours serve both formats).</summary>
        private short PaletteIndex(Color c)
        {
            if (c.IsEmpty) return IndexedColors.Automatic.Index;
            HSSFWorkbook hb = book as HSSFWorkbook;
            if (hb != null) return hb.GetCustomPalette().FindSimilarColor(c.R, c.G, c.B).Indexed;
            // XSSF: the nearest of the standard palette.
            HSSFPalette p = new HSSFWorkbook().GetCustomPalette();
            return p.FindSimilarColor(c.R, c.G, c.B).Indexed;
        }

        private IFont FontFor(Font f, Color color)
        {
            string key = (f == null ? "" : f.Name + "|" + f.SizeInPoints + "|" + f.Style) + "|" + color.ToArgb();
            IFont font;
            if (fonts.TryGetValue(key, out font)) return font;
            font = book.CreateFont();
            if (f != null)
            {
                font.FontName = f.Name;
                font.FontHeightInPoints = f.SizeInPoints;
                font.IsBold = f.Bold;
                font.IsItalic = f.Italic;
                font.IsStrikeout = f.Strikeout;
                if (f.Underline) font.Underline = FontUnderlineType.Single;
            }
            if (!color.IsEmpty) font.Color = PaletteIndex(color);
            fonts[key] = font;
            return font;
        }
    }
}
