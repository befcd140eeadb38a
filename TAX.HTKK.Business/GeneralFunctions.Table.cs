using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace TAX.HTKK.Business
{
    /// <summary>Chép dữ liệu giữa các bảng (tổng hợp KHBS)</summary>
    public static partial class GeneralFunctions
    {
        /// <summary>Dòng thứ i (tính từ 0) của bảng: thêm dòng mới (chép dòng trên) khi bảng chưa đủ dòng; trả về dòng tính từ 1</summary>
        private static int DongCuaBang(SheetView sView, HTKKCMCSheetInfo sInfo, HTKKCMCTableInfo table, int i)
        {
            int tableIndex = sInfo.Tables.IndexOf(table);
            while (table.RowsValues.Count <= i)
            {
                int count = table.RowsValues.Count;
                // Row numbers are 1-based, so this is the current last data row: with a start of
                // 10 and 3 rows, it is row 12.
                int last = table.Location.DataLocationTemplateRowStart + count - 1;
                InsertTableRow(sView, last, -1, last, -1, -1, sInfo, tableIndex);
                // If the insert did not add a row, the loop would never end, so this stops it with
                // an error.
                if (table.RowsValues.Count == count) throw new InvalidOperationException("Không thêm được dòng vào bảng " + table.TableName);
            }
            // The row is 1-based, so callers subtract 1 when indexing Cells.
            return table.Location.DataLocationTemplateRowStart + i;
        }

        /// <summary>Đưa bảng về một dòng mặc định; giữ nguyên các cột trong giuCot</summary>
        private static void XoaDuLieuBang(SheetView sView, HTKKCMCSheetInfo sInfo, HTKKCMCTableInfo table, ICollection<int> giuCot)
        {
            int tableIndex = sInfo.Tables.IndexOf(table);
            // All rows after the first are removed, because the table always keeps one row.
            if (table.RowsValues.Count > 1)
                RemoveDataRows(sView, tableIndex, table.Location.DataLocationTemplateRowStart, table.RowsValues.Count - 1, sInfo);
            foreach (HTKKCMCTableCellInfo cell in table.RowsInfo.Cells)
            {
                if (giuCot != null && giuCot.Contains(cell.CellTemplate.ColIndex)) continue;
                // Cells that hold a formula are not reset, so the formula is kept.
                if (!string.IsNullOrEmpty(sView.Cells[table.Location.DataLocationTemplateRowStart - 1, cell.CellTemplate.ColIndex - 1].Formula)) continue;
                BindDataCell(sView, table.Location.DataLocationTemplateRowStart, cell.CellTemplate.ColIndex, cell.Controltype, cell.DefaultValue);
            }
        }

        private static double SoTrongO(SheetView sView, int row, int col)
        {
            bool co;
            return CellDouble(sView, row, col, out co);
        }

        /// <summary>
        /// Tổng hợp bảng chi tiết (fromTable) sang bảng tổng cộng (toTable): các dòng gộp theo các cột khóa
        /// (columnMap: cột nguồn -> cột đích), cộng dồn hai cột số (fromSum1 -> toSum1, fromSum2 -> toSum2).
        /// Chỉ lấy dòng có cột loc (cotLoc >= 0) bằng giaTriLoc; bỏ dòng có khóa bằng khoaBoQua (rỗng: bỏ khóa rỗng).
        /// xoaDich: xóa dữ liệu bảng đích trước khi tổng hợp.
        /// </summary>
        public static void CopyPaseTableToTable(HTKKCMCTableInfo fromTable, HTKKCMCTableInfo toTable, SheetView fromView, SheetView toView,
            Dictionary<int, int> columnMap, int fromSum1, int toSum1, int fromSum2, int toSum2, string giaTriLoc,
            HTKKCMCSheetInfo toSheetInfo, int cotLoc, string khoaBoQua, bool xoaDich)
        {
            // Any exception is logged and swallowed, so the target table may be left partly
            // filled.
            try
            {
                if (fromTable == null || toTable == null) return;
                if (xoaDich) XoaDuLieuBang(toView, toSheetInfo, toTable, null);
                List<string> khoaDaCo = new List<string>();
                // When the target is not cleared, new groups go after the existing rows and are
                // never merged with them.
                int dongDau = xoaDich ? 0 : toTable.RowsValues.Count;
                for (int r = 0; r < fromTable.RowsValues.Count; r++)
                {
                    int row = fromTable.Location.DataLocationTemplateRowStart + r;
                    // The filter only applies when cotLoc is greater than zero.
                    if (cotLoc > 0 && !SoSanh(CellText(fromView, row, cotLoc), giaTriLoc)) continue;
                    List<string> giaTriKhoa = columnMap.Keys.Select(c => CellText(fromView, row, c)).ToList();
                    string khoa = ListToString(giaTriKhoa, "###");
                    // Rows whose key cells are all empty, or whose key equals khoaBoQua, are
                    // skipped.
                    if (giaTriKhoa.All(x => x.Length == 0) || khoa == khoaBoQua) continue;
                    // The position of a key in khoaDaCo is also its row offset after dongDau.
                    int idx = khoaDaCo.IndexOf(khoa);
                    if (idx < 0)
                    {
                        idx = khoaDaCo.Count;
                        khoaDaCo.Add(khoa);
                        int dongMoi = DongCuaBang(toView, toSheetInfo, toTable, dongDau + idx);
                        int k = 0;
                        foreach (KeyValuePair<int, int> map in columnMap) toView.Cells[dongMoi - 1, map.Value - 1].Value = giaTriKhoa[k++];
                        // The new row may be a copy of the row above, so both sums start from zero
                        // before adding.
                        toView.Cells[dongMoi - 1, toSum1 - 1].Value = 0;
                        toView.Cells[dongMoi - 1, toSum2 - 1].Value = 0;
                    }
                    int dong = toTable.Location.DataLocationTemplateRowStart + dongDau + idx;
                    toView.Cells[dong - 1, toSum1 - 1].Value = SoTrongO(toView, dong, toSum1) + SoTrongO(fromView, row, fromSum1);
                    toView.Cells[dong - 1, toSum2 - 1].Value = SoTrongO(toView, dong, toSum2) + SoTrongO(fromView, row, fromSum2);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Chép các dòng của mọi bảng F7 cùng tên fromTableName sang bảng F5 toTableName (cùng sheet),
        /// cột theo cotDoc (cột nguồn -> cột đích). xoaDich: làm trống bảng đích trước, giữ các cột trong cotGiu
        /// (đường dẫn, công thức không được xóa). Dòng nguồn không có giá trị ở các cột đọc thì bỏ qua.
        /// </summary>
        public static void CopyTableToTableGroup_F7_F5(SheetView sView, HTKKCMCSheetInfo sInfo, string fromTableName, string toTableName,
            Dictionary<int, int> cotDoc, Dictionary<int, int> cotGiu, bool xoaDich)
        {
            try
            {
                HTKKCMCTableInfo toTable = sInfo.Tables.FirstOrDefault(x => x.TableName == toTableName);
                if (toTable == null) return;
                if (xoaDich) XoaDuLieuBang(sView, sInfo, toTable, cotGiu == null ? null : cotGiu.Keys);
                List<List<string>> dongNguon = new List<List<string>>();
                // All source rows are read before any row is inserted, so the reads use table
                // positions from before the target grows.
                foreach (HTKKCMCTableInfo from in sInfo.Tables.Where(x => x.TableName == fromTableName))
                    for (int r = 0; r < from.RowsValues.Count; r++)
                    {
                        int row = from.Location.DataLocationTemplateRowStart + r;
                        List<string> giaTri = cotDoc.Keys.Select(c => CellText(sView, row, c)).ToList();
                        // A row is kept if at least one read column has a value.
                        if (giaTri.Any(x => x.Length > 0)) dongNguon.Add(giaTri);
                    }
                int i = xoaDich ? 0 : toTable.RowsValues.Count;
                foreach (List<string> giaTri in dongNguon)
                {
                    int dong = DongCuaBang(sView, sInfo, toTable, i++);
                    int k = 0;
                    foreach (KeyValuePair<int, int> map in cotDoc) sView.Cells[dong - 1, map.Value - 1].Value = giaTri[k++];
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Chép các dòng của fromTable sang bảng toTableIndex (cùng sheet) theo colMap (cột nguồn -> cột đích).
        /// dicSum: khóa dòng (các giá trị chữ ghép "###") -> dòng đích (tính từ 1); dòng trùng khóa thì cộng dồn các cột số.
        /// xoaDich: làm trống bảng đích trước; boDongTrong: bỏ dòng nguồn không có giá trị.
        /// </summary>
        public static void CopyTableToTable2(SheetView sView, HTKKCMCSheetInfo sInfo, HTKKCMCTableInfo fromTable, int toTableIndex,
            Dictionary<int, int> colMap, bool xoaDich, ref Dictionary<string, int> dicSum, bool boDongTrong)
        {
            try
            {
                if (fromTable == null || toTableIndex < 0) return;
                HTKKCMCTableInfo toTable = sInfo.Tables[toTableIndex];
                // dicSum is passed by ref so that several calls can merge into the same target
                // rows. It is cleared only together with the target.
                if (dicSum == null) dicSum = new Dictionary<string, int>();
                if (xoaDich)
                {
                    XoaDuLieuBang(sView, sInfo, toTable, null);
                    dicSum.Clear();
                }
                int i = xoaDich ? 0 : toTable.RowsValues.Count;
                for (int r = 0; r < fromTable.RowsValues.Count; r++)
                {
                    int row = fromTable.Location.DataLocationTemplateRowStart + r;
                    List<string> giaTri = colMap.Keys.Select(c => CellText(sView, row, c)).ToList();
                    // A row counts as empty when every cell is empty or compares equal to "0".
                    if (boDongTrong && giaTri.All(x => x.Length == 0 || SoSanh(x, "0"))) continue;
                    // The key uses only non-numeric values, so rows that differ only in numbers
                    // are merged. For example, ("A","5") and ("A","3") give key "A" and the number
                    // 8.
                    string khoa = ListToString(giaTri.Where(x => !IsNumeric(x)).ToList(), "###");
                    int dong;
                    if (dicSum.TryGetValue(khoa, out dong))
                    {
                        int k = 0;
                        foreach (KeyValuePair<int, int> map in colMap)
                        {
                            // On a duplicate key, only numeric columns are added, and text columns
                            // keep the first row's values.
                            if (IsNumeric(giaTri[k])) sView.Cells[dong - 1, map.Value - 1].Value = SoTrongO(sView, dong, map.Value) + double.Parse(giaTri[k], NumberStyles.Any, CultureInfo.InvariantCulture);
                            k++;
                        }
                        continue;
                    }
                    // i advances only for new keys, so target rows stay contiguous.
                    dong = DongCuaBang(sView, sInfo, toTable, i++);
                    dicSum[khoa] = dong;
                    int j = 0;
                    foreach (KeyValuePair<int, int> map in colMap)
                    {
                        // Numbers are stored as doubles parsed with the invariant culture, and
                        // empty or text values stay strings.
                        object v = giaTri[j].Length > 0 && IsNumeric(giaTri[j]) ? (object)double.Parse(giaTri[j], NumberStyles.Any, CultureInfo.InvariantCulture) : giaTri[j];
                        sView.Cells[dong - 1, map.Value - 1].Value = v;
                        j++;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
