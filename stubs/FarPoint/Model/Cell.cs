// Stand-in for FarPoint Spread for Windows Forms: cells, rows and columns of a sheet and their collections. A Cell,
// Row or Column object is a view on the sheet's data at its index (or range); setting a property on a range sets it
// on every cell of the range.
using System;
using System.Drawing;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
    /// <summary>A cell, or a block of cells (Cells[r1, c1, r2, c2]).</summary>
    public class Cell
    {
        private readonly SheetView sheet;
        private readonly int row, col, row2, col2;

        internal Cell(SheetView sheet, int row, int col, int row2, int col2)
        {
            if (row < 0 || col < 0 || row2 < row || col2 < col) throw new ArgumentOutOfRangeException("row/column");
            this.sheet = sheet; this.row = row; this.col = col; this.row2 = row2; this.col2 = col2;
        }

        private void Each(Action<int, int> set)
        {
            for (int r = row; r <= row2; r++)
                for (int c = col; c <= col2; c++) set(r, c);
            sheet.Changed(false);
        }

        private StyleInfo Own(int r, int c)
        {
            CellData d = sheet.Data(r, c);
            return d.Style ?? (d.Style = new StyleInfo());
        }

        public Row Row { get { return new Row(sheet, row, row); } }
        public Column Column { get { return new Column(sheet, col, col); } }

        /// <summary>The value (for a formula cell: its last result).</summary>
        public object Value
        {
            get { return sheet.GetValue(row, col); }
            set { for (int r = row; r <= row2; r++) for (int c = col; c <= col2; c++) sheet.SetValue(r, c, value); }
        }

        /// <summary>The value as the cell type shows it; setting it parses the text with the cell type.</summary>
        public string Text
        {
            get { return sheet.GetText(row, col); }
            set { for (int r = row; r <= row2; r++) for (int c = col; c <= col2; c++) sheet.SetText(r, c, value); }
        }

        /// <summary>The formula (without '='), in the sheet's reference style; "" when none.</summary>
        public string Formula
        {
            get { return sheet.GetFormula(row, col); }
            set { for (int r = row; r <= row2; r++) for (int c = col; c <= col2; c++) sheet.SetFormula(r, c, value); }
        }

        public void ResetFormula()
        {
            Formula = null;
        }

        /// <summary>The cell type of the cell (or else of its row, or else of its column); null when none is set.</summary>
        public ICellType CellType
        {
            get
            {
                CellData d = sheet.GetData(row, col);
                return d?.Style?.CellType ?? sheet.GetAxis(true, row)?.Style?.CellType ?? sheet.GetAxis(false, col)?.Style?.CellType;
            }
            set { Each((r, c) => Own(r, c).CellType = value); }
        }

        public bool Locked
        {
            get { return sheet.Composite(row, col).Locked; }
            set { Each((r, c) => Own(r, c).Locked = value); }
        }

        public bool CanFocus
        {
            get { return sheet.Composite(row, col).CanFocus; }
            set { Each((r, c) => Own(r, c).CanFocus = value); }
        }

        public Color BackColor
        {
            get { return sheet.Composite(row, col).BackColor; }
            set { Each((r, c) => Own(r, c).BackColor = value); }
        }

        public void ResetBackColor()
        {
            BackColor = Color.Empty;
        }

        public Color ForeColor
        {
            get { return sheet.Composite(row, col).ForeColor; }
            set { Each((r, c) => Own(r, c).ForeColor = value); }
        }

        public Font Font
        {
            get { return sheet.Composite(row, col).Font; }
            set { Each((r, c) => Own(r, c).Font = value); }
        }

        public CellHorizontalAlignment HorizontalAlignment
        {
            get { return sheet.Composite(row, col).HorizontalAlignment; }
            set { Each((r, c) => Own(r, c).HorizontalAlignment = value); }
        }

        public CellVerticalAlignment VerticalAlignment
        {
            get { return sheet.Composite(row, col).VerticalAlignment; }
            set { Each((r, c) => Own(r, c).VerticalAlignment = value); }
        }

        public IBorder Border
        {
            get { return sheet.Composite(row, col).Border; }
            set { Each((r, c) => Own(r, c).Border = value); }
        }

        /// <summary>The note of the cell ("" when it has none).</summary>
        public string Note
        {
            get { return sheet.GetData(row, col)?.Note ?? ""; }
            set { Each((r, c) => sheet.Data(r, c).Note = string.IsNullOrEmpty(value) ? null : value); }
        }

        public NoteStyle NoteStyle
        {
            get { return sheet.GetData(row, col)?.NoteStyle ?? NoteStyle.PopupNote; }
            set { Each((r, c) => sheet.Data(r, c).NoteStyle = value); }
        }

        public void ResetNote()
        {
            Each((r, c) => { CellData d = sheet.GetData(r, c); if (d != null) { d.Note = null; d.NoteStyle = NoteStyle.PopupNote; } });
        }

        public object Tag
        {
            get { return sheet.GetData(row, col)?.Tag; }
            set { Each((r, c) => sheet.Data(r, c).Tag = value); }
        }

        /// <summary>Number of columns the cell spreads over (1 = no span).</summary>
        public int ColumnSpan
        {
            get { return sheet.GetData(row, col)?.ColumnSpan ?? 1; }
            set { sheet.Data(row, col).ColumnSpan = Math.Max(1, value); sheet.Changed(false); }
        }

        /// <summary>Number of rows the cell spreads over (1 = no span).</summary>
        public int RowSpan
        {
            get { return sheet.GetData(row, col)?.RowSpan ?? 1; }
            set { sheet.Data(row, col).RowSpan = Math.Max(1, value); sheet.Changed(false); }
        }
    }

    /// <summary>A row, or a block of rows (Rows[r1, r2]); index -1 is the default row (Rows.Default).</summary>
    public class Row : AxisItem
    {
        internal Row(SheetView sheet, int index, int index2) : base(sheet, true, index, index2) { }

        public float Height { get { return Size; } set { Size = value; } }

        /// <summary>The height the row needs to show the texts of its cells in full.</summary>
        public float GetPreferredHeight()
        {
            return sheet.GetPreferredRowHeight(index);
        }
    }

    /// <summary>A column, or a block of columns (Columns[c1, c2]); index -1 is the default column (Columns.Default).</summary>
    public class Column : AxisItem
    {
        internal Column(SheetView sheet, int index, int index2) : base(sheet, false, index, index2) { }

        public float Width { get { return Size; } set { Size = value; } }
    }

    /// <summary>What rows and columns share: size, visibility and style.</summary>
    public abstract class AxisItem
    {
        internal readonly SheetView sheet;
        internal readonly bool rows;
        internal readonly int index, index2;

        internal AxisItem(SheetView sheet, bool rows, int index, int index2)
        {
            if (index < -1 || index2 < index) throw new ArgumentOutOfRangeException("index");
            this.sheet = sheet; this.rows = rows; this.index = index; this.index2 = index2;
        }

        private AxisData Get() { return sheet.GetAxis(rows, index) ?? sheet.DefaultAxis(rows); }

        private void Each(Action<AxisData> set)
        {
            for (int i = index; i <= index2; i++) set(sheet.Axis(rows, i));
            sheet.Changed(false);
        }

        private StyleInfo Style(AxisData a) { return a.Style ?? (a.Style = new StyleInfo()); }

        public int Index { get { return index; } }

        internal float Size
        {
            get { AxisData a = Get(); return a.Size >= 0 ? a.Size : sheet.DefaultAxis(rows).Size; }
            set { Each(a => a.Size = value); }
        }

        public bool Visible
        {
            get { return Get().Visible; }
            set { Each(a => a.Visible = value); }
        }

        public bool Resizable
        {
            get { return Get().Resizable; }
            set { Each(a => a.Resizable = value); }
        }

        public bool Locked
        {
            get { StyleInfo s = Get().Style; return s != null && s.LockedSet ? s.Locked : sheet.DefaultStyle.Locked; }
            set { Each(a => Style(a).Locked = value); }
        }

        public Color BackColor
        {
            get { return Get().Style?.BackColor ?? Color.Empty; }
            set { Each(a => Style(a).BackColor = value); }
        }

        public Color ForeColor
        {
            get { return Get().Style?.ForeColor ?? Color.Empty; }
            set { Each(a => Style(a).ForeColor = value); }
        }

        public Font Font
        {
            get { return Get().Style?.Font; }
            set { Each(a => Style(a).Font = value); }
        }

        public ICellType CellType
        {
            get { return Get().Style?.CellType; }
            set { Each(a => Style(a).CellType = value); }
        }

        public CellHorizontalAlignment HorizontalAlignment
        {
            get { return Get().Style?.HorizontalAlignment ?? CellHorizontalAlignment.General; }
            set { Each(a => Style(a).HorizontalAlignment = value); }
        }

        public CellVerticalAlignment VerticalAlignment
        {
            get { return Get().Style?.VerticalAlignment ?? CellVerticalAlignment.General; }
            set { Each(a => Style(a).VerticalAlignment = value); }
        }
    }

    /// <summary>The cells of a sheet: Cells[row, column], Cells[r1, c1, r2, c2].</summary>
    public class CellCollection
    {
        private readonly SheetView sheet;
        internal CellCollection(SheetView sheet) { this.sheet = sheet; }

        public Cell this[int row, int column] { get { return new Cell(sheet, row, column, row, column); } }
        public Cell this[int row, int column, int row2, int column2] { get { return new Cell(sheet, row, column, row2, column2); } }
        public Cell Get(int row, int column) { return this[row, column]; }
        public Cell Get(int row, int column, int row2, int column2) { return this[row, column, row2, column2]; }
    }

    /// <summary>The rows of a sheet.</summary>
    public class RowCollection
    {
        private readonly SheetView sheet;
        internal RowCollection(SheetView sheet) { this.sheet = sheet; }

        public int Count { get { return sheet.RowCount; } set { sheet.RowCount = value; } }
        public Row this[int index] { get { return new Row(sheet, index, index); } }
        public Row this[int index, int index2] { get { return new Row(sheet, index, index2); } }
        public Row Get(int index) { return this[index]; }
        public Row Default { get { return new Row(sheet, -1, -1); } }
        /// <summary>Inserts count blank rows before index; the cells, spans and formula references below move down.</summary>
        public void Add(int index, int count) { sheet.AddRows(index, count); }
        /// <summary>Removes count rows from index; the cells below move up and references to removed cells become #REF!.</summary>
        public void Remove(int index, int count) { sheet.RemoveRows(index, count); }
    }

    /// <summary>The columns of a sheet.</summary>
    public class ColumnCollection
    {
        private readonly SheetView sheet;
        internal ColumnCollection(SheetView sheet) { this.sheet = sheet; }

        public int Count { get { return sheet.ColumnCount; } set { sheet.ColumnCount = value; } }
        public Column this[int index] { get { return new Column(sheet, index, index); } }
        public Column this[int index, int index2] { get { return new Column(sheet, index, index2); } }
        public Column Get(int index) { return this[index]; }
        public Column Default { get { return new Column(sheet, -1, -1); } }
        public void Add(int index, int count) { sheet.AddColumns(index, count); }
        public void Remove(int index, int count) { sheet.RemoveColumns(index, count); }
    }
}
