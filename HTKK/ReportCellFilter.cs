using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    /// <summary>
    /// Tìm ô của tờ khai ứng với ô (iRow_Report, iCol_Report, tính từ 1) trên bản in (CellReport).
    /// </summary>
    public class ReportCellFilter
    {
        public int iRow_Report;
        public int iCol_Report;

        /// <summary>Cột bảng có cột in trùng iCol_Report.</summary>
        public bool IsTableCellMatch(HTKKCMCTableCellInfo cell)
        {
            // Only the column is compared, so any printed row of that column matches.
            return cell != null && cell.CellReport != null && cell.CellReport.ColIndex == iCol_Report;
        }

        /// <summary>Ô tĩnh có vị trí in trùng (iRow_Report, iCol_Report).</summary>
        public bool IsStaticCellMatch(HTKKCMCCellInfo cell)
        {
            // Both coordinates must match; a cell without CellReport never matches.
            return cell != null && cell.CellReport != null && cell.CellReport.RowIndex == iRow_Report && cell.CellReport.ColIndex == iCol_Report;
        }
    }
}
