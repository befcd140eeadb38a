// Stand-in for FarPoint Spread for Windows Forms: FarPoint.Win.Spread.Model (reference style, cell ranges, the style model).
namespace FarPoint.Win.Spread.Model
{
    /// <summary>How formula references are written: A1 ("B3") or R1C1 ("R3C2", "R[1]C[-1]").</summary>
    public enum ReferenceStyle { A1, R1C1 }

    /// <summary>A block of cells.</summary>
    public class CellRange
    {
        public CellRange(int row, int column, int rowCount, int columnCount)
        {
            Row = row; Column = column; RowCount = rowCount; ColumnCount = columnCount;
        }
        public int Row { get; }
        public int Column { get; }
        public int RowCount { get; }
        public int ColumnCount { get; }
    }

    /// <summary>The models behind a sheet.</summary>
    public class SheetViewModels
    {
        private readonly SheetView sheet;
        internal SheetViewModels(SheetView sheet) { this.sheet = sheet; }
        public DefaultSheetStyleModel Style { get { return new DefaultSheetStyleModel(sheet); } }
    }

    /// <summary>The style model of a sheet.</summary>
    public class DefaultSheetStyleModel
    {
        private readonly SheetView sheet;
        internal DefaultSheetStyleModel(SheetView sheet) { this.sheet = sheet; }

        /// <summary>The style that applies to the cell (row, column): its own settings, completed by those of its row,
        /// its column and the sheet (the level and the object to fill are not used: a new StyleInfo is returned).</summary>
        public StyleInfo GetCompositeInfo(int row, int column, int level, StyleInfo into)
        {
            return sheet.Composite(row, column);
        }
    }
}
