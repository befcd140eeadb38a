using FarPoint.Win.Spread.CellType;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>Kiểu ô đã lưu của một ô phụ lục 01-1/KHBS (ConvertHelpers._dicCellType_01_1_KHBS, khóa "sheet___dòng___cột").</summary>
    public class CellTypeKHBS
    {
        public ICellType iCellType { get; set; }
    }
}
