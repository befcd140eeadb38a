// Stand-in for FarPoint Spread for Windows Forms: the sheet (SheetView) and its data model. Cells, rows and columns
// are kept sparsely; formulas are kept in A1 form and evaluated through NPOI (Model/Calc.cs).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    /// <summary>What a cell holds.</summary>
    internal class CellData
    {
        internal object Value;
        internal string Formula;
        internal string Note;
        internal NoteStyle NoteStyle;
        internal object Tag;
        internal int ColumnSpan = 1, RowSpan = 1;
        internal StyleInfo Style;

        internal CellData Clone()
        {
            CellData d = (CellData)MemberwiseClone();
            d.Style = Style?.Clone();
            return d;
        }
    }

    /// <summary>What a row or column holds (Size -1 = the default size).</summary>
    internal class AxisData
    {
        internal float Size = -1;
        internal bool Visible = true, Resizable = true, PageBreak;
        internal StyleInfo Style;

        internal AxisData Clone()
        {
            AxisData a = (AxisData)MemberwiseClone();
            a.Style = Style?.Clone();
            return a;
        }
    }

    /// <summary>The header or footer band of a sheet: its own rows and columns (sizes), visibility and style.</summary>
    public class SheetHeader
    {
        internal readonly SheetView area;

        internal SheetHeader(int rows, int columns, float rowHeight, float columnWidth)
        {
            area = new SheetView(true);
            area.RowCount = rows; area.ColumnCount = columns;
            area.DefaultAxis(true).Size = rowHeight; area.DefaultAxis(false).Size = columnWidth;
        }

        public bool Visible { get; set; } = true;
        public StyleInfo DefaultStyle { get { return area.DefaultStyle; } set { area.DefaultStyle = value; } }
        public RowCollection Rows { get { return area.Rows; } }
        public ColumnCollection Columns { get { return area.Columns; } }
    }

    /// <summary>A sheet of the spread: cells with values, formulas, cell types and styles; rows and columns; the active
    /// cell and selection; settings for formulas, protection, look and printing.</summary>
    public class SheetView : ISupportInitialize
    {
        internal Dictionary<long, CellData> cells;
        internal Dictionary<int, AxisData> rowData, colData;
        internal AxisData defaultRow, defaultColumn;
        internal List<CellRange> selections;
        private List<CellRange> spans;
        private int[] nonEmpty;
        internal bool calcDirty;
        internal CalcMirror mirror;
        private readonly bool isHeader;
        private int rowCount, columnCount;
        private string sheetName;
        private ReferenceStyle referenceStyle;

        public SheetView()
        {
            Reset();
        }

        public SheetView(string sheetName) : this()
        {
            SheetName = sheetName;
        }

        internal SheetView(bool isHeader)
        {
            this.isHeader = isHeader;
            Reset();
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        /// <summary>Back to an empty sheet with the default settings.</summary>
        public void Reset()
        {
            cells = new Dictionary<long, CellData>();
            rowData = new Dictionary<int, AxisData>();
            colData = new Dictionary<int, AxisData>();
            defaultRow = new AxisData { Size = 20 };
            defaultColumn = new AxisData { Size = 60 };
            selections = new List<CellRange>();
            rowCount = 500; columnCount = 26;
            sheetName = sheetName ?? "Sheet1";
            Visible = true;
            AutoCalculation = true;
            Protect = true;
            referenceStyle = ReferenceStyle.A1;
            DefaultStyle = new StyleInfo();
            ActiveRowIndex = 0; ActiveColumnIndex = 0;
            PrintInfo = new PrintInfo();
            HorizontalGridLine = new GridLine(GridLineType.Flat, Color.LightGray);
            VerticalGridLine = new GridLine(GridLineType.Flat, Color.LightGray);
            GrayAreaBackColor = SystemColors.ControlDark;
            if (!isHeader)
            {
                ColumnHeader = new SheetHeader(1, columnCount, 20, 60);
                RowHeader = new SheetHeader(rowCount, 1, 20, 40);
                ColumnFooter = new SheetHeader(1, columnCount, 20, 60) { Visible = false };
                FilterBar = new SheetHeader(1, columnCount, 20, 60) { Visible = false };
            }
            ColumnFooterSheetCornerStyle = new StyleInfo();
            FilterBarHeaderStyle = new StyleInfo();
            SheetCornerStyle = new StyleInfo();
            CalcMirror.StructureChanged();
            FpSpread?.OnSheetReset(this);
            Changed(true);
        }

        #region settings
        public string SheetName
        {
            get { return sheetName; }
            set { sheetName = value; Changed(true); }
        }

        public bool Visible { get; set; }
        /// <summary>The spread the sheet is in (set by FpSpread.Sheets).</summary>
        public FpSpread FpSpread { get; internal set; }
        /// <summary>Formulas are recalculated as soon as a value they use changes.</summary>
        public bool AutoCalculation { get; set; }
        /// <summary>Locked cells cannot be edited while Protect is on.</summary>
        public bool Protect { get; set; }
        /// <summary>Formula text is read and written in A1 or R1C1 form.</summary>
        public ReferenceStyle ReferenceStyle
        {
            get { return referenceStyle; }
            set { referenceStyle = value; }
        }
        public StyleInfo DefaultStyle { get; set; }
        public SheetHeader ColumnHeader { get; private set; }
        public SheetHeader RowHeader { get; private set; }
        public SheetHeader ColumnFooter { get; private set; }
        public SheetHeader FilterBar { get; private set; }
        public StyleInfo ColumnFooterSheetCornerStyle { get; set; }
        public StyleInfo FilterBarHeaderStyle { get; set; }
        public StyleInfo SheetCornerStyle { get; set; }
        public GridLine HorizontalGridLine { get; set; }
        public GridLine VerticalGridLine { get; set; }
        public Color GrayAreaBackColor { get; set; }
        public Color LockBackColor { get; set; }
        public Color LockForeColor { get; set; }
        public Color NullBackColor { get; set; }
        public Color NullForeColor { get; set; }
        public Color SelectionBackColor { get; set; }
        public Color SelectionForeColor { get; set; }
        public PrintInfo PrintInfo { get; set; }
        public SheetViewModels Models { get { return new SheetViewModels(this); } }
        #endregion

        #region rows, columns, cells
        public int RowCount
        {
            get { return rowCount; }
            set { SetCount(true, Math.Max(0, value)); }
        }

        public int ColumnCount
        {
            get { return columnCount; }
            set { SetCount(false, Math.Max(0, value)); }
        }

        public CellCollection Cells { get { return new CellCollection(this); } }
        public RowCollection Rows { get { return new RowCollection(this); } }
        public ColumnCollection Columns { get { return new ColumnCollection(this); } }

        internal static long Key(int row, int col) { return ((long)row << 32) | (uint)col; }
        internal static int RowOf(long key) { return (int)(key >> 32); }
        internal static int ColOf(long key) { return (int)(key & 0xFFFFFFFF); }

        internal CellData GetData(int row, int col)
        {
            CellData d;
            return cells.TryGetValue(Key(row, col), out d) ? d : null;
        }

        internal CellData Data(int row, int col)
        {
            CellData d;
            if (!cells.TryGetValue(Key(row, col), out d)) cells[Key(row, col)] = d = new CellData();
            return d;
        }

        internal AxisData DefaultAxis(bool rows) { return rows ? defaultRow : defaultColumn; }

        internal AxisData GetAxis(bool rows, int i)
        {
            if (i < 0) return DefaultAxis(rows);
            AxisData a;
            return (rows ? rowData : colData).TryGetValue(i, out a) ? a : null;
        }

        internal AxisData Axis(bool rows, int i)
        {
            if (i < 0) return DefaultAxis(rows);
            Dictionary<int, AxisData> map = rows ? rowData : colData;
            AxisData a;
            if (!map.TryGetValue(i, out a)) map[i] = a = new AxisData();
            return a;
        }

        /// <summary>The settings that apply to a cell: its own, else its row's, else its column's, else the sheet's.</summary>
        internal StyleInfo Composite(int row, int col)
        {
            StyleInfo s = new StyleInfo();
            s.Under(GetData(row, col)?.Style).Under(GetAxis(true, row)?.Style).Under(GetAxis(false, col)?.Style).Under(DefaultStyle);
            return s;
        }

        /// <summary>Notes a change: calc = a value or formula changed (formulas need recalculating).</summary>
        internal void Changed(bool calc)
        {
            if (calc) calcDirty = true;
            spans = null;
            nonEmpty = null;
            FpSpread?.OnModelChanged(this);
        }

        private void SetCount(bool rows, int n)
        {
            if (rows) rowCount = n; else columnCount = n;
            // What lies beyond the new end is dropped.
            foreach (long k in cells.Keys.Where(k => (rows ? RowOf(k) : ColOf(k)) >= n).ToList()) cells.Remove(k);
            Dictionary<int, AxisData> map = rows ? rowData : colData;
            foreach (int i in map.Keys.Where(i => i >= n).ToList()) map.Remove(i);
            if (!isHeader)
            {
                if (rows) RowHeader.area.RowCount = n;
                else { ColumnHeader.area.ColumnCount = n; ColumnFooter.area.ColumnCount = n; FilterBar.area.ColumnCount = n; }
            }
            CalcMirror.StructureChanged();
            Changed(true);
        }

        /// <summary>Index after the last row holding a value, formula or note.</summary>
        public int NonEmptyRowCount { get { return NonEmpty()[0]; } }

        /// <summary>Index after the last column holding a value, formula or note.</summary>
        public int NonEmptyColumnCount { get { return NonEmpty()[1]; } }

        private int[] NonEmpty()
        {
            int[] n = nonEmpty;
            if (n != null) return n;
            n = new int[2];
            foreach (KeyValuePair<long, CellData> p in cells)
                if (HasData(p.Value))
                {
                    n[0] = Math.Max(n[0], RowOf(p.Key) + 1);
                    n[1] = Math.Max(n[1], ColOf(p.Key) + 1);
                }
            return nonEmpty = n;
        }

        private static bool HasData(CellData d)
        {
            return d.Value != null || d.Formula != null || d.Note != null;
        }

        public void AddRows(int row, int count) { Shift(true, row, count); }
        public void RemoveRows(int row, int count) { Shift(true, row, -count); }
        public void AddColumns(int column, int count) { Shift(false, column, count); }
        public void RemoveColumns(int column, int count) { Shift(false, column, -count); }

        /// <summary>Inserts (count &gt; 0) or removes (count &lt; 0) rows or columns at index: moves the cells, spans,
        /// row/column settings and the formula references of every sheet of the spread that point below/right.</summary>
        private void Shift(bool rows, int index, int count)
        {
            if (count == 0) return;
            int total = rows ? rowCount : columnCount;
            if (index < 0 || index > total || (count < 0 && index - count > total)) throw new ArgumentOutOfRangeException("index");
            int end = index - count;
            Dictionary<long, CellData> moved = new Dictionary<long, CellData>();
            foreach (KeyValuePair<long, CellData> p in cells)
            {
                int r = RowOf(p.Key), c = ColOf(p.Key);
                int pos = rows ? r : c;
                CellData d = p.Value;
                if (count < 0 && pos >= index && pos < end) continue;
                // A span that crosses the place grows (insert) or shrinks (remove).
                int span = rows ? d.RowSpan : d.ColumnSpan;
                if (pos < index && pos + span > index)
                {
                    span = count > 0 ? span + count : Math.Max(1, span - (Math.Min(pos + span, end) - index));
                    if (rows) d.RowSpan = span; else d.ColumnSpan = span;
                }
                if (pos >= index) pos += count;
                moved[rows ? Key(pos, c) : Key(r, pos)] = d;
            }
            cells = moved;
            Dictionary<int, AxisData> map = rows ? rowData : colData;
            Dictionary<int, AxisData> movedAxis = new Dictionary<int, AxisData>();
            foreach (KeyValuePair<int, AxisData> p in map)
            {
                if (count < 0 && p.Key >= index && p.Key < end) continue;
                movedAxis[p.Key >= index ? p.Key + count : p.Key] = p.Value;
            }
            if (rows) { rowData = movedAxis; rowCount += count; }
            else { colData = movedAxis; columnCount += count; }
            if (!isHeader)
            {
                if (rows) RowHeader.area.RowCount = rowCount;
                else { ColumnHeader.area.ColumnCount = columnCount; ColumnFooter.area.ColumnCount = columnCount; FilterBar.area.ColumnCount = columnCount; }
            }
            foreach (SheetView s in CalcMirror.Group(this))
            {
                foreach (CellData d in s.cells.Values)
                    if (d.Formula != null) d.Formula = FormulaText.Shift(d.Formula, s == this, sheetName, rows, index, count);
                if (s != this) s.calcDirty = true;
            }
            CalcMirror.StructureChanged();
            Changed(true);
        }

        /// <summary>Copies rowCount x columnCount cells from (fromRow, fromColumn) to (toRow, toColumn); -1 for the
        /// columns (or rows) takes whole rows (columns). Relative formula references move with the copy. dataOnly
        /// copies values and formulas only; otherwise styles, cell types, notes, spans and row/column settings too.</summary>
        public void CopyRange(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, bool dataOnly)
        {
            bool wholeRows = fromColumn < 0 || columnCount < 0, wholeColumns = fromRow < 0 || rowCount < 0;
            if (wholeRows) { fromColumn = 0; toColumn = 0; columnCount = this.columnCount; }
            if (wholeColumns) { fromRow = 0; toRow = 0; rowCount = this.rowCount; }
            int dr = toRow - fromRow, dc = toColumn - fromColumn;
            List<KeyValuePair<long, CellData>> source = cells
                .Where(p => RowOf(p.Key) >= fromRow && RowOf(p.Key) < fromRow + rowCount && ColOf(p.Key) >= fromColumn && ColOf(p.Key) < fromColumn + columnCount)
                .Select(p => new KeyValuePair<long, CellData>(p.Key, p.Value.Clone())).ToList();
            Dictionary<int, AxisData> axisSource = null;
            if (!dataOnly && (wholeRows || wholeColumns))
                axisSource = (wholeRows ? rowData : colData).Where(p => wholeRows ? p.Key >= fromRow && p.Key < fromRow + rowCount : p.Key >= fromColumn && p.Key < fromColumn + columnCount)
                    .ToDictionary(p => p.Key, p => p.Value.Clone());
            // The target block is emptied, then filled.
            for (int r = 0; r < rowCount; r++)
                for (int c = 0; c < columnCount; c++)
                {
                    CellData d = GetData(toRow + r, toColumn + c);
                    if (d == null) continue;
                    if (dataOnly) { d.Value = null; d.Formula = null; }
                    else cells.Remove(Key(toRow + r, toColumn + c));
                }
            foreach (KeyValuePair<long, CellData> p in source)
            {
                int r = RowOf(p.Key) + dr, c = ColOf(p.Key) + dc;
                if (r < 0 || c < 0) continue;
                CellData d = p.Value;
                if (d.Formula != null) d.Formula = FormulaText.Offset(d.Formula, dr, dc);
                if (dataOnly) { CellData t = Data(r, c); t.Value = d.Value; t.Formula = d.Formula; }
                else cells[Key(r, c)] = d;
            }
            if (axisSource != null)
                foreach (KeyValuePair<int, AxisData> p in axisSource)
                    (wholeRows ? rowData : colData)[p.Key + (wholeRows ? dr : dc)] = p.Value;
            CalcMirror.StructureChanged();
            Changed(true);
        }

        /// <summary>Sets the values of a block of cells from (row, column) on.</summary>
        public void SetArray(int row, int column, object[,] values)
        {
            for (int i = 0; i < values.GetLength(0); i++)
                for (int j = 0; j < values.GetLength(1); j++)
                    SetValue(row + i, column + j, values[i, j]);
        }

        public void SetNote(int row, int column, string note) { Cells[row, column].Note = note; }
        /// <summary>The value of a cell as its cell type shows it.</summary>
        public string GetText(int row, int column)
        {
            return GetCellType(row, column).Format(GetValue(row, column));
        }
        public void SetRowVisible(int row, bool visible) { Rows[row].Visible = visible; }
        /// <summary>A printed page starts at row (pageBreak true).</summary>
        public void SetRowPageBreak(int row, bool pageBreak) { Axis(true, row).PageBreak = pageBreak; }
        public bool GetRowPageBreak(int row) { return GetAxis(true, row)?.PageBreak ?? false; }

        /// <summary>The spanned block the cell belongs to, or null when it is in none.</summary>
        public CellRange GetSpanCell(int row, int column)
        {
            if (spans == null)
                spans = cells.Where(p => p.Value.RowSpan > 1 || p.Value.ColumnSpan > 1)
                    .Select(p => new CellRange(RowOf(p.Key), ColOf(p.Key), p.Value.RowSpan, p.Value.ColumnSpan)).ToList();
            return spans.FirstOrDefault(s => row >= s.Row && row < s.Row + s.RowCount && column >= s.Column && column < s.Column + s.ColumnCount);
        }

        /// <summary>Replaces the style of a cell with a copy of style.</summary>
        public void SetStyleInfo(int row, int column, StyleInfo style)
        {
            Data(row, column).Style = style?.Clone();
            Changed(false);
        }

        /// <summary>The cell type that applies to a cell (the general cell type when none is set).</summary>
        public ICellType GetCellType(int row, int column)
        {
            return Composite(row, column).CellType ?? general;
        }

        private static readonly GeneralCellType general = new GeneralCellType();

        /// <summary>The height that shows the texts of the row's cells in full (wrapped where the cell type wraps).</summary>
        public float GetPreferredRowHeight(int row)
        {
            float h = 0;
            using (Bitmap bmp = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bmp))
                for (int c = 0; c < columnCount; c++)
                {
                    CellData d = GetData(row, c);
                    if (d == null || d.RowSpan > 1) continue;
                    string text = GetText(row, c);
                    if (text.Length == 0) continue;
                    StyleInfo st = Composite(row, c);
                    Font font = st.Font ?? Control.DefaultFont;
                    float width = 0;
                    for (int k = c; k < c + d.ColumnSpan && k < columnCount; k++) width += Columns[k].Width;
                    TextCellType tc = st.CellType as TextCellType;
                    bool wrap = (tc != null && (tc.WordWrap || tc.Multiline)) || (st.CellType as GeneralCellType)?.WordWrap == true || text.Contains("\n");
                    SizeF size = wrap ? g.MeasureString(text, font, Math.Max(1, (int)width - 4)) : g.MeasureString(text, font);
                    h = Math.Max(h, (float)Math.Ceiling(size.Height) + 4);
                }
            return h > 0 ? h : defaultRow.Size;
        }
        #endregion

        #region values, texts, formulas
        internal object GetValue(int row, int col)
        {
            CellData d = GetData(row, col);
            if (d == null) return null;
            if (d.Formula != null) CalcMirror.EnsureCalculated(this);
            return d.Value;
        }

        /// <summary>Sets a value (a formula in the cell stays and gives the value again when recalculated).</summary>
        internal void SetValue(int row, int col, object value)
        {
            if (row < 0 || col < 0) throw new ArgumentOutOfRangeException("row/column");
            CellData d = value == null ? GetData(row, col) : Data(row, col);
            if (d == null) return;
            d.Value = value;
            mirror?.SetValue(this, row, col, value);
            Changed(true);
        }

        internal void SetText(int row, int col, string text)
        {
            SetValue(row, col, GetCellType(row, col).Parse(text));
        }

        internal string GetFormula(int row, int col)
        {
            string f = GetData(row, col)?.Formula;
            if (f == null) return "";
            return referenceStyle == ReferenceStyle.R1C1 ? FormulaText.ToR1C1(f, row, col) : f;
        }

        /// <summary>Sets a formula (in the sheet's reference style, '=' optional); null or "" removes it.</summary>
        internal void SetFormula(int row, int col, string formula)
        {
            if (formula != null) formula = formula.Trim().TrimStart('=');
            if (string.IsNullOrEmpty(formula)) formula = null;
            else if (referenceStyle == ReferenceStyle.R1C1) formula = FormulaText.FromR1C1(formula, row, col);
            CellData d = formula == null ? GetData(row, col) : Data(row, col);
            if (d == null || d.Formula == formula) return;
            d.Formula = formula;
            CalcMirror.StructureChanged();
            Changed(true);
        }

        /// <summary>Recalculates the formulas of the spread's sheets.</summary>
        public void Recalculate() { CalcMirror.Calculate(this); }
        /// <summary>
        /// In this stub, RecalculateAll does exactly what Recalculate does: it evaluates every
        /// formula of the spread's sheets again, whether or not anything changed. In Spread,
        /// Recalculate covers only the formulas that need recalculating, and RecalculateAll covers
        /// all of them.
        /// </summary>
        public void RecalculateAll() { CalcMirror.Calculate(this); }
        #endregion

        #region active cell, selection
        public int ActiveRowIndex { get; set; }
        public int ActiveColumnIndex { get; set; }
        public Cell ActiveCell { get { return Cells[ActiveRowIndex, ActiveColumnIndex]; } }
        public Row ActiveRow { get { return Rows[ActiveRowIndex]; } }
        public Column ActiveColumn { get { return Columns[ActiveColumnIndex]; } }

        public void SetActiveCell(int row, int column)
        {
            ActiveRowIndex = row; ActiveColumnIndex = column;
            Changed(false);
        }

        public void ClearSelection()
        {
            selections.Clear();
            Changed(false);
        }

        public CellRange[] GetSelections()
        {
            return selections.ToArray();
        }

        public void AddSelection(int row, int column, int rowCount, int columnCount)
        {
            selections.Add(new CellRange(row, column, rowCount, columnCount));
            Changed(false);
        }
        #endregion

        /// <summary>An independent copy of the sheet (not in any spread).</summary>
        public SheetView Clone()
        {
            SheetView s = (SheetView)MemberwiseClone();
            s.FpSpread = null;
            s.mirror = null;
            s.calcDirty = true;
            s.spans = null;
            s.nonEmpty = null;
            s.cells = cells.ToDictionary(p => p.Key, p => p.Value.Clone());
            s.rowData = rowData.ToDictionary(p => p.Key, p => p.Value.Clone());
            s.colData = colData.ToDictionary(p => p.Key, p => p.Value.Clone());
            s.defaultRow = defaultRow.Clone(); s.defaultColumn = defaultColumn.Clone();
            s.selections = new List<CellRange>(selections);
            s.DefaultStyle = DefaultStyle.Clone();
            s.PrintInfo = PrintInfo.Clone();
            if (!isHeader)
            {
                s.ColumnHeader = CloneHeader(ColumnHeader); s.RowHeader = CloneHeader(RowHeader);
                s.ColumnFooter = CloneHeader(ColumnFooter); s.FilterBar = CloneHeader(FilterBar);
            }
            return s;
        }

        private static SheetHeader CloneHeader(SheetHeader h)
        {
            SheetHeader c = new SheetHeader(0, 0, 0, 0) { Visible = h.Visible };
            SheetView a = h.area.Clone();
            c.area.cells = a.cells; c.area.rowData = a.rowData; c.area.colData = a.colData;
            c.area.defaultRow = a.defaultRow; c.area.defaultColumn = a.defaultColumn; c.area.DefaultStyle = a.DefaultStyle;
            c.area.rowCount = a.rowCount; c.area.columnCount = a.columnCount;
            return c;
        }

        public override string ToString()
        {
            return sheetName;
        }
    }
}
