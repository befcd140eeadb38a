/*
 * Edits and reads the declaration grid held in a FarPoint SheetView and keeps it in step with its
 * sheet model (HTKKCMCSheetInfo with its tables, header/footer cells and static cells). Row and
 * table edits first add or remove spreadsheet rows. They then shift the row positions stored in
 * the model through Increment, IncrementFooter and IncrementStaticCell, and adjust each table's
 * RowsValues list so its count matches the data rows shown. Reindexing rewrites table and row
 * sequence numbers afterwards. Formatting helpers set lock state and combo, number and mask cell
 * types, and record cell types in the static ConvertHelpers._dicCellType_01_1_KHBS dictionary.
 * Value readers turn a cell into text for XML export, the data file, barcode or Excel import by
 * control type, and search helpers compare values numerically when both sides parse.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace TAX.HTKK.Business
{
    /// <summary>
    /// Thao tác trên lưới tờ khai: thêm/xóa dòng, bảng (F5-F8), đánh lại số thứ tự, khóa ô, kiểu ô, đọc giá trị ô.
    /// Dòng, cột truyền vào tính từ 1 (như CellTemplate) trừ khi ghi khác.
    /// </summary>
    public static partial class GeneralFunctions
    {
        #region Dòng, bảng

        /// <summary>Xóa rowCount dòng từ dòng frRow (tính từ 0) của bảng tableIndex; dời các bảng, ô tĩnh phía dưới</summary>
        public static void RemoveDataRows(SheetView sView, int tableIndex, int frRow, int rowCount, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                // A zero or negative count returns before the grid or the model is touched.
                if (rowCount <= 0) return;
                // frRow is a 0-based grid index, while the model stores 1-based rows, hence the
                // frRow + 1 comparisons below.
                sView.Rows.Remove(frRow, rowCount);
                foreach (HTKKCMCTableInfo table in sInfo.Tables)
                {
                    // Only tables whose first data row lies below the first removed row (1-based
                    // frRow + 1) get -rowCount through Increment. The table being trimmed starts
                    // at or above that row and keeps its start.
                    if (table.Location.DataLocationTemplateRowStart > frRow + 1) table.Increment(rowCount * -1);
                    // Footer cells are shifted per table, with frRow letting IncrementFooter
                    // decide which footer cells sit below the removed rows.
                    if (table.Footer != null && table.Footer.StaticCells.Count > 0) table.IncrementFooter(frRow, rowCount * -1);
                }
                // Static cells outside tables get the same negative shift, measured from frRow.
                sInfo.IncrementStaticCell(frRow, rowCount * -1);
                List<HTKKCMCRowValue> rows = sInfo.Tables[tableIndex].RowsValues;
                // Converts the 0-based grid row into an index in RowsValues. Example: data
                // starting at row 12 and frRow 12 (grid row 13) give idx 1, the second value row.
                int idx = frRow - sInfo.Tables[tableIndex].Location.DataLocationTemplateRowStart + 1;
                // Removes at the same index each time because later entries slide down. The bounds
                // check stops early instead of throwing when fewer value rows exist than grid rows
                // removed.
                for (int i = 0; i < rowCount && idx >= 0 && idx < rows.Count; i++) rows.RemoveAt(idx);
            }
            catch (Exception ex)
            {
                // Errors are logged under the method name and not rethrown, so the caller
                // continues.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>Thêm một dòng vào bảng iCurTable tại frRow (chép định dạng từ dòng frRow, gán giá trị mặc định)</summary>
        public static void InsertTableRow(SheetView sView, int frRow, int frCol, int toRow, int toCol, int colCount, HTKKCMCSheetInfo sInfo, int iCurTable)
        {
            try
            {
                // Model positions are moved before the grid row is added. Static cells, tables and
                // footers at or below frRow (0-based position of the new row) move down one.
                sInfo.IncrementStaticCell(frRow, 1);
                foreach (HTKKCMCTableInfo tb in sInfo.Tables)
                {
                    // A table's 1-based start greater than the 0-based frRow means it starts at or
                    // after the new row. Example: frRow 15 creates 1-based row 16, and tables
                    // starting at row 16 or later shift.
                    if (tb.Location.DataLocationTemplateRowStart > frRow) tb.Increment(1);
                    // IncrementFooter runs for every table, and frRow lets it pick which footer
                    // cells move.
                    tb.IncrementFooter(frRow, 1);
                }
                sView.Rows.Add(frRow, 1);
                // Copies one row of colCount columns from the row above the new one (0-based frRow
                // - 1) to toRow/toCol. With dataOnly false, formatting comes along with the data.
                sView.CopyRange(frRow - 1, frCol, toRow, toCol, 1, colCount, false);
                foreach (HTKKCMCTableCellInfo cell in sInfo.Tables[iCurTable].RowsInfo.Cells)
                {
                    Cell c = sView.Cells[frRow, cell.CellTemplate.ColIndex - 1];
                    // Pink and yellow back colours copied from the source row are cleared; any
                    // other colour is kept.
                    if (c.BackColor == Color.Pink || c.BackColor == Color.Yellow) c.ResetBackColor();
                    c.ResetNote();
                    // BindDataCell takes 1-based positions, hence frRow + 1, and writes each
                    // column's default value.
                    BindDataCell(sView, frRow + 1, cell.CellTemplate.ColIndex, cell.Controltype, cell.DefaultValue);
                }
                // Passes the 1-based position of the new row inside the table. Example: data start
                // 12 and frRow 14 (row 15) give 3.
                sInfo.Tables[iCurTable].addNewDefaultRow(frRow - sInfo.Tables[iCurTable].Location.DataLocationTemplateRowStart + 1);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>Ghi giá trị vào ô theo loại điều khiển (2 check box, 14 ngày, 19 tháng/năm, số, chữ)</summary>
        private static void BindDataCell(SheetView sView, int iRow, int iCol, string controlType, string value)
        {
            // Null becomes empty and the value is trimmed before use, so every branch below sees a
            // non-null string.
            value = (value ?? "").Trim();
            // Non-positive row or column means the cell has no position, and nothing is written.
            if (iRow <= 0 || iCol <= 0) return;
            Cell c = sView.Cells[iRow - 1, iCol - 1];
            // The formula is dropped only when an unlocked cell receives a non-empty value. Locked
            // formula cells and empty defaults keep their formula.
            if (!c.Locked && value.Length > 0 && !string.IsNullOrEmpty(c.Formula)) c.ResetFormula();
            switch (controlType)
            {
                case "2":
                    // "true" or "x" in any case, or "1", gives true. Anything else, including an
                    // empty string, gives false.
                    c.Value = value.ToUpper() == "TRUE" || value.ToUpper() == "X" || value == "1";
                    break;
                case "14":
                    c.Text = FormartDateStr(value);
                    break;
                case "33":
                    // An empty value is stored as an empty string rather than a number, so the
                    // cell shows nothing.
                    if (value.Length > 0) c.Value = ConvertHelpers.ConvertToDouble(value); else c.Value = value;
                    break;
                default:
                    // Control type "19" and all unlisted types land here. Number and currency
                    // cells get a double, and other cell types get the text as is.
                    if (c.CellType is NumberCellType || c.CellType is CurrencyCellType) c.Value = ConvertHelpers.ConvertToDouble(value);
                    else c.Text = value;
                    break;
            }
        }

        /// <summary>Đánh lại số thứ tự các bảng (CellTableSTT = TableID) và số thứ tự dòng của từng bảng</summary>
        public static void fpSpReindexingSheetTemplate(SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                foreach (HTKKCMCTableInfo table in sInfo.Tables)
                {
                    // Tables without a table STT cell are skipped entirely, including their row
                    // renumbering.
                    if (table.CellTableSTT == null) continue;
                    // TableID is written both to the grid cell (1-based position) and to the model
                    // cell, so later row labels built from CellTableSTT.Value match the grid.
                    sView.Cells[table.CellTableSTT.RowIndex - 1, table.CellTableSTT.ColIndex - 1].Value = table.TableID;
                    table.CellTableSTT.Value = table.TableID;
                    fpSpReindexingTableTemplate(sView, table);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>Đánh lại số thứ tự dòng của bảng: "1, 2, ..", "&lt;STT bảng&gt;.n" hoặc "a, b, c..."</summary>
        public static void fpSpReindexingTableTemplate(SheetView sView, HTKKCMCTableInfo tableInfo)
        {
            try
            {
                // A negative iColumnSTT means the table has no sequence column, and its rows are
                // left untouched.
                if (tableInfo.iColumnSTT < 0) return;
                string[] sttAbc = "a~b~c~d~đ~e~g~h~i~k~l~m~n~o~p~q~r~s~t~u~v~x~y".Split('~');
                // One grid row per value row, starting at the table's first data row.
                for (int r = 0; r < tableInfo.RowsValues.Count; r++)
                {
                    Cell c = sView.Cells[tableInfo.Location.DataLocationTemplateRowStart + r - 1, tableInfo.iColumnSTT - 1];
                    // The formula is removed first so the text written next is not replaced by a
                    // computed value.
                    c.ResetFormula();
                    // With no table STT cell, rows are labelled 1, 2, 3... A table STT value of
                    // "abc" gives letter labels, and rows past the last letter reuse it. Otherwise
                    // the label is table number dot row, e.g. table "2" row 3 gives "2.3".
                    if (tableInfo.CellTableSTT == null) c.Text = (r + 1).ToString();
                    else if (tableInfo.CellTableSTT.Value == "abc") c.Text = sttAbc[Math.Min(r, sttAbc.Length - 1)];
                    else c.Text = tableInfo.CellTableSTT.Value + "." + (r + 1);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>F7: thêm một bảng mới (bản sao rỗng) ngay sau bảng itable</summary>
        public static void InsertTableF7(SheetView sView, HTKKCMCSheetInfo sInfo, int itable)
        {
            try
            {
                HTKKCMCTableInfo tb = sInfo.Tables[itable];
                HTKKCMCTableInfo newTb = new HTKKCMCTableInfo(tb, 1);
                // The new table goes right after the source table, so every later table's list
                // index grows by one.
                sInfo.Tables.Insert(itable + 1, newTb);
                // TableID is the new table's 1-based position: for itable 0 it becomes "2".
                newTb.TableID = (itable + 2).ToString();
                if (newTb.CellTableSTT != null) newTb.CellTableSTT.Value = newTb.TableID;
                // Moves the copy below the source by the source's full height, TableLength plus
                // its data row count. Example: TableLength 3 with 2 data rows shifts it 5 rows.
                newTb.Increment(tb.TableLength + tb.RowsValues.Count);
                // The copy's footer gets its own offset of TableLength + 1, separate from the
                // shift above.
                newTb.IncrementFooter(tb.TableLength + 1);
                // Later tables with an STT cell are renumbered to their 1-based position, and
                // every later table moves down by the new table's height.
                for (int i = itable + 2; i < sInfo.Tables.Count; i++)
                {
                    if (sInfo.Tables[i].CellTableSTT != null)
                    {
                        sInfo.Tables[i].TableID = (i + 1).ToString();
                        sInfo.Tables[i].CellTableSTT.Value = (i + 1).ToString();
                    }
                    sInfo.Tables[i].Increment(newTb.TableLength + newTb.RowsValues.Count);
                }
                // Static cells at or below the source table's data start move down by the new
                // table's height.
                sInfo.IncrementStaticCell(tb.Location.DataLocationTemplateRowStart, newTb.TableLength + newTb.RowsValues.Count);

                // 0-based index of the first grid row after the source table. Example: template
                // start 10, TableLength 3 and 2 data rows span rows 10-14, giving 14 (1-based row
                // 15).
                int rowCopyTo = tb.Location.TableTemplateRowStart + tb.TableLength + tb.RowsValues.Count - 1;
                // Inserts TableLength + 1 rows: the template rows plus one data row.
                sView.Rows.Add(rowCopyTo, tb.TableLength + 1);
                // Copies the source table's template rows and first data row, formatting included,
                // into the inserted rows.
                sView.CopyRange(tb.Location.TableTemplateRowStart - 1, -1, rowCopyTo, -1, tb.TableLength + 1, -1, false);
                // When the default display is "0", the single data row is hidden in the grid and
                // flagged in the model.
                if (newTb.RowsInfo.RowDefaultDisplay == "0")
                {
                    sView.Rows[newTb.Location.DataLocationTemplateRowStart - 1].Visible = false;
                    newTb.RowsValues[0].RowDisplay = "0";
                }
                // Header and footer cell lists are handled the same way; a missing header or
                // footer is skipped.
                foreach (List<HTKKCMCCellInfo> cells in new[] { newTb.Header == null ? null : newTb.Header.StaticCells, newTb.Footer == null ? null : newTb.Footer.StaticCells })
                {
                    if (cells == null) continue;
                    foreach (HTKKCMCCellInfo cell in cells)
                    {
                        // A cell whose default is "NA" takes the list's first cell value plus one,
                        // e.g. "2" becomes "3". The new value is set on the model only, not
                        // written to the grid.
                        if (cell.DefaultValue == "NA")
                            cell.Value = (ConvertHelpers.ConvertToDouble(cells[0].Value) + 1).ToString();
                        else
                        {
                            // Other header and footer cells return to their default value in both
                            // model and grid.
                            cell.Value = cell.DefaultValue;
                            BindDataCell(sView, cell.CellTemplate.RowIndex, cell.CellTemplate.ColIndex, cell.Controltype, cell.DefaultValue ?? "");
                        }
                    }
                }
                // The new table's data row gets each column's default value.
                foreach (HTKKCMCTableCellInfo cell in newTb.RowsInfo.Cells)
                    BindDataCell(sView, newTb.Location.DataLocationTemplateRowStart, cell.CellTemplate.ColIndex, cell.Controltype, cell.DefaultValue);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>F8: xóa bảng itable (các dòng từ frRow, tính từ 0), dời các bảng, ô tĩnh phía dưới, đánh lại STT bảng</summary>
        public static void DeleteTableF8(SheetView sView, HTKKCMCSheetInfo sInfo, int itable, int frRow, int frCol, bool reIndex)
        {
            try
            {
                // An out-of-range index returns without any change.
                if (itable < 0 || itable >= sInfo.Tables.Count) return;
                HTKKCMCTableInfo tb = sInfo.Tables[itable];
                // Height of the table in grid rows: TableLength plus its data rows. It is used for
                // the grid removal and every shift below.
                int soDong = tb.TableLength + tb.RowsValues.Count;
                // frRow is the 0-based first grid row of the table, supplied by the caller.
                sView.Rows.Remove(frRow, soDong);
                // Tables after the removed one take TableID i, which is their 1-based position
                // once the removal is done. Example: deleting index 1 of 4 renames the tables at 2
                // and 3 to "2" and "3".
                for (int i = itable + 1; i < sInfo.Tables.Count; i++)
                {
                    HTKKCMCTableInfo sau = sInfo.Tables[i];
                    sau.TableID = i.ToString();
                    // A first header cell whose default is "NA" gets the new TableID as its value.
                    if (sau.Header != null && sau.Header.StaticCells.Count > 0 && ConvertHelpers.ConvertToString(sau.Header.StaticCells[0].DefaultValue).Equals("NA"))
                        sau.Header.StaticCells[0].Value = sau.TableID;
                    if (sau.CellTableSTT != null) sau.CellTableSTT.Value = i.ToString();
                    // Each later table and its footer move up by the removed height.
                    sau.Increment(soDong * -1);
                    sau.IncrementFooter(soDong * -1);
                }
                // Static cells at or below the removed table's data start move up too.
                sInfo.IncrementStaticCell(tb.Location.DataLocationTemplateRowStart, soDong * -1);
                // The model entry is removed only after the loop, which relies on the original
                // indexes.
                sInfo.Tables.RemoveAt(itable);
                // Callers removing several tables pass false and reindex once at the end.
                if (reIndex) fpSpReindexingSheetTemplate(sView, sInfo);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>F8 kiểu mới: xóa bảng itable khi nó không phải bảng duy nhất của nhóm (cùng TableName); false khi không xóa</summary>
        public static bool RemoveTableF8New(SheetView sView, HTKKCMCSheetInfo sInfo, int itable, bool reIndex)
        {
            try
            {
                if (itable < 0 || itable >= sInfo.Tables.Count) return false;
                HTKKCMCTableInfo tb = sInfo.Tables[itable];
                // The last remaining table of a TableName group is never removed; false tells the
                // caller nothing happened.
                if (sInfo.Tables.Count(x => x.TableName == tb.TableName) <= 1) return false;
                // Converts the 1-based template start to the 0-based frRow that DeleteTableF8
                // expects.
                DeleteTableF8(sView, sInfo, itable, tb.Location.TableTemplateRowStart - 1, 0, reIndex);
                return true;
            }
            catch (Exception ex)
            {
                // Any error is logged and reported as not removed.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return false;
            }
        }

        /// <summary>Xóa cả nhóm bảng tableName về một bảng một dòng với giá trị mặc định</summary>
        public static void DeleteTableGroup(SheetView sView, HTKKCMCSheetInfo sInfo, string tableName)
        {
            try
            {
                // The first table with this TableName is kept and reset. Other groups are
                // untouched.
                int first = sInfo.Tables.FindIndex(x => x.TableName == tableName);
                if (first < 0) return;
                // Walks backwards so the indexes of tables not yet visited stay valid while later
                // ones are deleted. Reindexing is deferred to the end.
                for (int i = sInfo.Tables.Count - 1; i > first; i--)
                {
                    if (sInfo.Tables[i].TableName == tableName)
                        DeleteTableF8(sView, sInfo, i, sInfo.Tables[i].Location.TableTemplateRowStart - 1, 0, false);
                }
                HTKKCMCTableInfo tb = sInfo.Tables[first];
                // The 1-based data start used as a 0-based frRow points at the second data row.
                // Example: start 12 is grid row 13, so Count - 1 rows from there leave only the
                // first.
                if (tb.RowsValues.Count > 1)
                    RemoveDataRows(sView, first, tb.Location.DataLocationTemplateRowStart, tb.RowsValues.Count - 1, sInfo);
                // The remaining first data row gets each column's default in the grid.
                foreach (HTKKCMCTableCellInfo cell in tb.RowsInfo.Cells)
                    BindDataCell(sView, tb.Location.DataLocationTemplateRowStart, cell.CellTemplate.ColIndex, cell.Controltype, cell.DefaultValue);
                // The model's first value row is replaced with defaults to match the grid.
                if (tb.RowsValues.Count > 0) tb.RowsValues[0] = GetRowValueDefault(tb.RowsInfo);
                // The whole sheet is renumbered once, after all group tables are gone.
                fpSpReindexingSheetTemplate(sView, sInfo);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        #endregion

        #region Định dạng, khóa ô

        /// <summary>Đặt chiều cao dòng; không truyền chiều cao thì lấy chiều cao vừa nội dung</summary>
        public static void SetRowHeight(SheetView sView, int row, float height = -1)
        {
            try
            {
                // row is 1-based.
                Row r = sView.Rows[row - 1];
                // A positive height is applied as given and ends the call.
                if (height > 0) { r.Height = height; return; }
                float vua = r.GetPreferredHeight();
                // The fitted height is applied only when the current height differs from it by
                // more than 5. Example: 20 against a preferred 23 stays; 20 against 30 becomes 30.
                if (r.Height < vua - 5 || r.Height > vua + 5) r.Height = vua;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>Khóa (isLock) / mở ô; khóa kèm xóaGiaTri thì xóa luôn giá trị đã nhập</summary>
        public static void LockUnLockCol(SheetView sView, int row, int col, bool isLock, bool xoaGiaTri = false)
        {
            try
            {
                Cell c = sView.Cells[row - 1, col - 1];
                c.Locked = isLock;
                // The value is cleared only when locking, when asked, and when the cell has no
                // formula, so computed cells keep their formula.
                if (isLock && xoaGiaTri && string.IsNullOrEmpty(c.Formula)) c.Value = null;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Applies LockUnLockCol to each column of the same row; errors are caught per cell inside
        /// LockUnLockCol.
        /// </summary>
        public static void LockUnLockCols(SheetView sView, int row, List<int> cols, bool isLock, bool xoaGiaTri)
        {
            foreach (int col in cols) LockUnLockCol(sView, row, col, isLock, xoaGiaTri);
        }

        /// <summary>
        /// Khóa vùng ẩn: ô tĩnh, ô dòng bảng nằm trên dòng hoặc cột đang ẩn thì khóa (không tới được bằng bàn phím),
        /// ô hiện giữ trạng thái khóa của mẫu. sheetIndex = -1: mọi sheet; row = -1: mọi dòng (tính từ 1).
        /// </summary>
        public static void checkLockUnLockCells(HTKKCMCToKhaiInfo toKhaiInfo, FpSpread winFpSpread, int sheetIndex, int row)
        {
            try
            {
                // The loop runs only over sheets present in both the model and the spread control.
                for (int s = 0; s < toKhaiInfo.SheetInfos.Count && s < winFpSpread.Sheets.Count; s++)
                {
                    HTKKCMCSheetInfo sInfo = toKhaiInfo.SheetInfos[s];
                    // A non-negative sheetIndex limits the work to that one sheet; null sheet
                    // models are skipped.
                    if ((sheetIndex >= 0 && s != sheetIndex) || sInfo == null) continue;
                    SheetView sView = winFpSpread.Sheets[s];
                    // Collects 1-based (row, column) pairs of every input cell: static cells plus
                    // each data row times each table column.
                    List<int[]> cells = new List<int[]>();
                    foreach (HTKKCMCCellInfo cell in sInfo.StaticCells)
                        if (cell.CellTemplate != null) cells.Add(new[] { cell.CellTemplate.RowIndex, cell.CellTemplate.ColIndex });
                    foreach (HTKKCMCTableInfo tb in sInfo.Tables)
                        for (int r = 0; r < tb.RowsValues.Count; r++)
                            foreach (HTKKCMCTableCellInfo cell in tb.RowsInfo.Cells)
                                cells.Add(new[] { tb.Location.DataLocationTemplateRowStart + r, cell.CellTemplate.ColIndex });
                    foreach (int[] rc in cells)
                    {
                        // Positions outside the grid are skipped, and a positive row restricts the
                        // pass to that single row.
                        if (rc[0] <= 0 || rc[1] <= 0 || rc[0] > sView.RowCount || rc[1] > sView.ColumnCount || (row > 0 && rc[0] != row)) continue;
                        Cell c = sView.Cells[rc[0] - 1, rc[1] - 1];
                        // Cells on a hidden row or column are locked. Visible cells are not
                        // unlocked here, so they keep whatever lock state they already have.
                        if (!sView.Rows[rc[0] - 1].Visible || !sView.Columns[rc[1] - 1].Visible) c.Locked = true;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>Đặt combobox (chữ hiển thị = tên, hoặc "mã - tên" khi hienMa; ItemData = mã) cho ô</summary>
        public static void InsertCombobox(SheetView sView, int row, int col, Dictionary<string, string> items, bool hienMa = false)
        {
            try
            {
                // Without items, the combo is still set but has no entries.
                ComboBoxCellType combo = new ComboBoxCellType();
                if (items != null)
                {
                    // Items and ItemData are both taken from the same dictionary enumeration, so
                    // display entry i pairs with key i.
                    combo.Items = items.Select(x => hienMa ? FormatKey2(x.Key, x.Value, " - ") : x.Value).ToArray();
                    combo.ItemData = items.Keys.ToArray();
                }
                // Not editable, so the user can only pick an entry from the list.
                combo.Editable = false;
                sView.Cells[row - 1, col - 1].CellType = combo;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>Ô số: định dạng "0" / "0,00" cho số chữ số thập phân, giới hạn theo validate</summary>
        public static void InsertNumberCell(SheetView sView, int row, int col, string value, HTKKCMCValidate validate, string format)
        {
            try
            {
                NumberCellType number = new NumberCellType();
                // Decimal places are the characters after the comma in format. Example: "0,00"
                // gives 4 - 1 - 1 = 2; no comma gives 0.
                number.DecimalPlaces = format != null && format.IndexOf(',') >= 0 ? format.Length - format.IndexOf(',') - 1 : 0;
                // Comma is the decimal mark and dot the thousands separator, so 1234.5 displays as
                // 1.234,5.
                number.DecimalSeparator = ",";
                number.Separator = ".";
                number.ShowSeparator = true;
                if (validate != null)
                {
                    number.MinimumValue = getMinNumber(validate.MinValue);
                    number.MaximumValue = getMaxNumber(validate.MaxValue);
                }
                Cell c = sView.Cells[row - 1, col - 1];
                c.CellType = number;
                // The value is stored as a double after the cell type is set, so it is shown with
                // the new format.
                c.Value = ConvertHelpers.ConvertToDouble(value);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Builds the lookup key for the shared cell type dictionary from sheet index, row and
        /// column, joined by Functions.FormatKey with "___".
        /// </summary>
        private static string KeyCellType(int sheetIndex, int row, int col)
        {
            return Functions.FormatKey(new List<string> { sheetIndex.ToString(), row.ToString(), col.ToString() }, "___");
        }

        /// <summary>Ghi nhớ kiểu ô (sheetIndex, row, col) = kiểu của ô (srcRow, srcCol) trên sheet nguồn; false khi ô nguồn không có kiểu</summary>
        public static bool UpsertCellType(int sheetIndex, int row, int col, SheetView srcView, int srcRow, int srcCol)
        {
            try
            {
                // The shared static dictionary is created on first use; all sheets write into this
                // one instance.
                if (ConvertHelpers._dicCellType_01_1_KHBS == null) ConvertHelpers._dicCellType_01_1_KHBS = new Dictionary<string, CellTypeKHBS>();
                // Source row and column are 1-based.
                ICellType type = srcView.Cells[srcRow - 1, srcCol - 1].CellType;
                if (type == null) return false;
                // Overwrites any entry already stored for the same sheet, row and column.
                ConvertHelpers._dicCellType_01_1_KHBS[KeyCellType(sheetIndex, row, col)] = new CellTypeKHBS { iCellType = type };
                return true;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return false;
            }
        }

        /// <summary>Ghi nhớ kiểu của mọi ô nhập (ô tĩnh, ô dòng bảng) của sheet</summary>
        public static void SaveAllCellTypeOfSheet(SheetView sView, HTKKCMCSheetInfo sInfo, int sheetIndex)
        {
            try
            {
                // Null sheet or model returns without recording anything.
                if (sView == null || sInfo == null) return;
                // Static cells record their own type at their own position.
                foreach (HTKKCMCCellInfo cell in sInfo.StaticCells)
                    UpsertCellType(sheetIndex, cell.CellTemplate.RowIndex, cell.CellTemplate.ColIndex, sView, cell.CellTemplate.RowIndex, cell.CellTemplate.ColIndex);
                foreach (HTKKCMCTableInfo tb in sInfo.Tables)
                    for (int r = 0; r < tb.RowsValues.Count; r++)
                        foreach (HTKKCMCTableCellInfo cell in tb.RowsInfo.Cells)
                        {
                            // Data rows are 1-based from the table's data start, one entry per row
                            // and column.
                            int row = tb.Location.DataLocationTemplateRowStart + r;
                            UpsertCellType(sheetIndex, row, cell.CellTemplate.ColIndex, sView, row, cell.CellTemplate.ColIndex);
                        }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>Kiểu ô theo loại điều khiển và giá trị mặc định ("0,00" -> 2 số lẻ)</summary>
        private static ICellType CellTypeTheoControl(string controlType, string defaultValue)
        {
            // Control type "2" is a check box, "14" a day/month/year mask, and "19" a month/year
            // mask; "16" and "33" are numbers, and anything else is text.
            switch (controlType)
            {
                case "2": return new CheckBoxCellType();
                case "14": return new MaskCellType { Mask = "00/00/0000", MaskChar = '.' };
                case "19": return new MaskCellType { Mask = "00/0000", MaskChar = '.' };
                case "16":
                case "33":
                    NumberCellType n = new NumberCellType();
                    // Decimal places come from the default value. Example: "0,00" gives 2, and "0"
                    // or null gives 0.
                    n.DecimalPlaces = defaultValue != null && defaultValue.IndexOf(',') >= 0 ? defaultValue.Length - defaultValue.IndexOf(',') - 1 : 0;
                    return n;
                default: return new TextCellType();
            }
        }

        /// <summary>Định dạng 4 cột KHBS (số đã kê khai, số điều chỉnh: kiểu của chỉ tiêu; chênh lệch: số) theo ô dòng bảng</summary>
        public static void FormatCol4567KHBSBySinfo(HTKKCMCTableCellInfo cellInfo, SheetView sView, int row, int col4, int col5, int col6, int col7)
        {
            // Does nothing for a null cell info; otherwise picks the type from the column's
            // control type and default.
            if (cellInfo != null) FormatCol4567(CellTypeTheoControl(cellInfo.Controltype, cellInfo.DefaultValue), sView, row, col4, col5, col6, col7);
        }

        /// <summary>Như FormatCol4567KHBSBySinfo, theo ô tĩnh</summary>
        public static void FormatCol4567KHBSBySinfoStatic(this HTKKCMCCellInfo cellInfo, SheetView sView, int row, int col4, int col5, int col6, int col7)
        {
            // Same as FormatCol4567KHBSBySinfo, written as an extension on a static cell.
            if (cellInfo != null) FormatCol4567(CellTypeTheoControl(cellInfo.Controltype, cellInfo.DefaultValue), sView, row, col4, col5, col6, col7);
        }

        private static void FormatCol4567(ICellType type, SheetView sView, int row, int col4, int col5, int col6, int col7)
        {
            try
            {
                // For numbers, only the first two columns have their values converted, and all
                // four columns get the same type instance.
                if (type is NumberCellType)
                {
                    foreach (int col in new[] { col4, col5 })
                    {
                        object v = sView.Cells[row - 1, col - 1].Value;
                        // Commas become dots before parsing with the invariant culture. Example:
                        // "1,5" becomes 1.5; empty or non-numeric text becomes 0.
                        string s = v == null ? "" : v.ToString().Replace(",", ".");
                        sView.Cells[row - 1, col - 1].Value = s.Trim().Length > 0 && IsNumeric(s) ? double.Parse(s, CultureInfo.InvariantCulture) : 0;
                    }
                    foreach (int col in new[] { col4, col5, col6, col7 }) sView.Cells[row - 1, col - 1].CellType = type;
                    return;
                }
                // For non-numeric types, only the first two columns take the item's type and have
                // their values adapted.
                foreach (int col in new[] { col4, col5 })
                {
                    Cell c = sView.Cells[row - 1, col - 1];
                    c.CellType = type;
                    string text = c.Value == null ? "" : c.Value.ToString().Trim();
                    // Text "1" or "true" in any case becomes a real true, so the check box shows
                    // ticked.
                    if (type is CheckBoxCellType && (text == "1" || text.ToLower() == "true")) c.Value = true;
                    // A 10-character text containing "-" is read as yyyy-MM-dd and rewritten as
                    // ddMMyyyy digits to fit the date mask.
                    if (type is MaskCellType && text.Length == 10 && text.IndexOf("-") >= 0)
                        c.Value = DateTime.ParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture).ToString("ddMMyyyy");
                }
                // The last two columns always become whole numbers, whatever the item type.
                sView.Cells[row - 1, col6 - 1].CellType = new NumberCellType { DecimalPlaces = 0 };
                sView.Cells[row - 1, col7 - 1].CellType = new NumberCellType { DecimalPlaces = 0 };
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        #endregion

        #region Giá trị ô

        /// <summary>
        /// Returns the raw cell value at a 1-based position, which may be null.
        /// </summary>
        public static object GetValue(SheetView sView, int row, int col)
        {
            return sView.Cells[row - 1, col - 1].Value;
        }

        /// <summary>
        /// Prefers Value, formatted with the invariant culture so doubles use a dot; a null Value
        /// falls back to the display text.
        /// </summary>
        private static string CellText(SheetView sView, int row, int col)
        {
            Cell c = sView.Cells[row - 1, col - 1];
            return c.Value == null ? (c.Text ?? "").Trim() : Convert.ToString(c.Value, CultureInfo.InvariantCulture).Trim();
        }

        /// <summary>
        /// "true", "1" and "x" in any case count as ticked; empty counts as not ticked.
        /// </summary>
        private static bool CellBool(SheetView sView, int row, int col)
        {
            string v = CellText(sView, row, col).ToLower();
            return v == "true" || v == "1" || v == "x";
        }

        /// <summary>
        /// coGiaTri separates an empty cell (false, result 0) from a cell holding zero (true,
        /// result 0).
        /// </summary>
        private static double CellDouble(SheetView sView, int row, int col, out bool coGiaTri)
        {
            string v = CellText(sView, row, col);
            coGiaTri = v.Length > 0;
            return coGiaTri ? ConvertHelpers.ConvertToDouble(v) : 0;
        }

        /// <summary>
        /// The cell counts as a number when its control type is "16" or "33", or its cell type is
        /// number or currency.
        /// </summary>
        private static bool LaSo(SheetView sView, int row, int col, string controlType)
        {
            ICellType t = sView.Cells[row - 1, col - 1].CellType;
            return controlType == "16" || controlType == "33" || t is NumberCellType || t is CurrencyCellType;
        }

        /// <summary>Số chữ số lẻ: theo giá trị mặc định ("0" / "0,00") nếu có, không thì theo kiểu ô</summary>
        private static int SoLe(SheetView sView, int row, int col, string defaultValue)
        {
            // Only defaults like "0", "0,0" or "0,000" decide the places. Example: "0,000" gives 5
            // - 1 - 1 = 3.
            if (!string.IsNullOrEmpty(defaultValue) && System.Text.RegularExpressions.Regex.IsMatch(defaultValue.Trim(), @"^0(,0+)?$"))
                return defaultValue.IndexOf(',') >= 0 ? defaultValue.Trim().Length - defaultValue.IndexOf(',') - 1 : 0;
            // Otherwise the places come from the cell's number or currency type, and 0 for any
            // other type.
            ICellType t = sView.Cells[row - 1, col - 1].CellType;
            if (t is NumberCellType) return ((NumberCellType)t).DecimalPlaces;
            if (t is CurrencyCellType) return ((CurrencyCellType)t).DecimalPlaces;
            return 0;
        }

        /// <summary>
        /// A DateTime value is formatted dd/MM/yyyy directly; anything else goes through
        /// FormartDateStr on the cell text.
        /// </summary>
        private static string NgayTrongO(SheetView sView, int row, int col)
        {
            object v = sView.Cells[row - 1, col - 1].Value;
            if (v is DateTime) return ((DateTime)v).ToString("dd/MM/yyyy");
            return FormartDateStr(CellText(sView, row, col));
        }

        /// <summary>Giá trị ô để ghi XML kết xuất: check box 1/0, ngày yyyy-MM-dd, số dấu chấm thập phân, chữ</summary>
        public static string GetValueExportXML(SheetView sView, string controlType, int row, int col, string defaultValue, string sheetName)
        {
            try
            {
                // A non-positive position yields an empty string.
                if (row <= 0 || col <= 0) return "";
                switch (controlType)
                {
                    case "2":
                        return CellBool(sView, row, col) ? "1" : "0";
                    case "14":
                        DateTime dt;
                        string ngay = NgayTrongO(sView, row, col);
                        // A date that does not parse as dd/MM/yyyy is exported as an empty string.
                        return DateTime.TryParseExact(ngay, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt) ? dt.ToString("yyyy-MM-dd") : "";
                    case "19":
                        // Month/year is exported exactly as displayed.
                        return sView.Cells[row - 1, col - 1].Text.Trim();
                }
                if (LaSo(sView, row, col, controlType))
                {
                    bool coGiaTri;
                    double d = CellDouble(sView, row, col, out coGiaTri);
                    // An empty type "33" cell exports as empty, while other empty numeric cells
                    // export as 0.
                    if (!coGiaTri && controlType == "33") return "";
                    int soLe = SoLe(sView, row, col, defaultValue);
                    // Example: 2 places turns 3.456 into "3.46". With 0 places Math.Round rounds
                    // halves to even, so 2.5 gives "2" and 3.5 gives "4".
                    return soLe > 0 ? d.ToString("0." + new string('0', soLe), CultureInfo.InvariantCulture) : Math.Round(d).ToString(CultureInfo.InvariantCulture);
                }
                string text = sView.Cells[row - 1, col - 1].Text.Trim();
                // For control type "26", dashes are stripped from the text.
                if (controlType == "26") text = text.Replace("-", "");
                return text;
            }
            catch (Exception ex)
            {
                // The sheet name is added to the log entry to locate the failing cell.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name + " " + sheetName, ex);
                return "";
            }
        }

        /// <summary>Giá trị ô để lưu file dữ liệu: check box True/False, ngày dd/MM/yyyy, số dạng bất biến, chữ</summary>
        public static string GetValueCustom(SheetView sView, int row, int col, string controlType)
        {
            try
            {
                // A non-positive position gives an empty string.
                if (row <= 0 || col <= 0) return "";
                // Check boxes are saved as "True" or "False".
                if (controlType == "2") return CellBool(sView, row, col) ? "True" : "False";
                if (controlType == "14") return NgayTrongO(sView, row, col);
                if (controlType == "19") return sView.Cells[row - 1, col - 1].Text.Trim();
                if (LaSo(sView, row, col, controlType))
                {
                    bool coGiaTri;
                    double d = CellDouble(sView, row, col, out coGiaTri);
                    // An empty numeric cell saves as empty, not 0. Numbers use the invariant
                    // culture, e.g. 1234.5 gives "1234.5".
                    return coGiaTri ? d.ToString(CultureInfo.InvariantCulture) : "";
                }
                return sView.Cells[row - 1, col - 1].Text.Trim();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }

        /// <summary>Giá trị ô cho mã vạch: như GetValueCustom, check box "x"/""</summary>
        public static string GetValueCustomMV(SheetView sView, int row, int col, string controlType)
        {
            // The position check is made here because CellBool reads the cell directly; a ticked
            // box gives "x" and anything else gives empty.
            if (controlType == "2") return row > 0 && col > 0 && CellBool(sView, row, col) ? "x" : "";
            return GetValueCustom(sView, row, col, controlType);
        }

        /// <summary>Giá trị ô của bảng Excel nhập vào (rỗng thì lấy mặc định)</summary>
        public static string GetValueImport(SheetView sView, string controlType, int row, int col, string defaultValue)
        {
            try
            {
                // An invalid position or an empty cell gives the default value, or empty when the
                // default is null.
                if (row <= 0 || col <= 0 || CellText(sView, row, col).Length == 0) return defaultValue ?? "";
                if (controlType == "2") return CellBool(sView, row, col) ? "True" : "False";
                if (controlType == "14") return NgayTrongO(sView, row, col);
                if (controlType == "16" || controlType == "33")
                {
                    bool coGiaTri;
                    // Only control types "16" and "33" are converted to numbers here, whatever the
                    // cell type.
                    return CellDouble(sView, row, col, out coGiaTri).ToString(CultureInfo.InvariantCulture);
                }
                // Other types return the trimmed value or text from CellText.
                return CellText(sView, row, col);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return defaultValue ?? "";
            }
        }

        #endregion

        #region Tìm dòng, bảng

        /// <summary>Các dòng (tính từ 1) của bảng có giá trị cột col bằng value</summary>
        public static List<int> GetRowIndexInSViewByCompare(this SheetView sView, HTKKCMCTableInfo table, int col, string value)
        {
            // Wraps the single column and value into lists for GetRowIndexInSViewByCompares.
            return GetRowIndexInSViewByCompares(sView, table, new List<int> { col }, new List<string> { value });
        }

        /// <summary>Các dòng (tính từ 1) của bảng có giá trị từng cột cols[i] bằng values[i]</summary>
        public static List<int> GetRowIndexInSViewByCompares(this SheetView sView, HTKKCMCTableInfo table, List<int> cols, List<string> values)
        {
            // The list is returned even after an error, holding whatever rows were found before
            // it.
            List<int> rows = new List<int>();
            try
            {
                int start = table.Location.DataLocationTemplateRowStart;
                // Scans only the table's data rows, from its 1-based data start for
                // RowsValues.Count rows.
                for (int r = start; r < start + table.RowsValues.Count; r++)
                {
                    bool dung = true;
                    // Stops at the first mismatch; a column without a matching value is compared
                    // against an empty string.
                    for (int i = 0; i < cols.Count && dung; i++)
                        dung = SoSanh(CellText(sView, r, cols[i]), i < values.Count ? values[i] : "");
                    // With an empty cols list, every data row matches.
                    if (dung) rows.Add(r);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return rows;
        }

        /// <summary>Các dòng (tính từ 1) của bảng có một trong các cột cols bằng value</summary>
        public static List<int> GetRowIndexInSViewByCompares2(this SheetView sView, HTKKCMCTableInfo table, List<int> cols, string value)
        {
            List<int> rows = new List<int>();
            // Collects matches column by column; the result is then deduplicated and sorted
            // ascending.
            foreach (int col in cols) rows.AddRange(GetRowIndexInSViewByCompare(sView, table, col, value));
            return rows.Distinct().OrderBy(x => x).ToList();
        }

        /// <summary>Phần tử có trong cả hai danh sách</summary>
        public static List<int> GetValuesExistsCompare(List<int> list1, List<int> list2)
        {
            if (list1 == null || list2 == null) return new List<int>();
            // Keeps list1's order and drops duplicates; a null list gives an empty result.
            return list1.Where(list2.Contains).Distinct().ToList();
        }

        private static bool SoSanh(string a, string b)
        {
            // Null becomes empty and both sides are trimmed before comparing.
            a = (a ?? "").Trim();
            b = (b ?? "").Trim();
            if (a == b) return true;
            double x, y;
            // Strings that differ still match when both parse to the same double. Example: "1,000"
            // and "1000" are equal, because the comma is read as a thousands separator.
            return double.TryParse(a, NumberStyles.Any, CultureInfo.InvariantCulture, out x) && double.TryParse(b, NumberStyles.Any, CultureInfo.InvariantCulture, out y) && x == y;
        }

        /// <summary>Bảng đầu tiên có các ô header (theo ControlName, Path hoặc CellTemplate.PathLocation) mang đúng các giá trị</summary>
        public static HTKKCMCTableInfo GetTableByHeader(List<HTKKCMCTableInfo> tables, List<string> paths, List<string> values)
        {
            if (tables == null) return null;
            // Every path must find a header cell by ControlName, Path or PathLocation whose value
            // matches; a missing cell fails the table. Empty paths match the first table that has
            // a header.
            return tables.FirstOrDefault(tb => tb != null && tb.Header != null && paths.Select((p, i) =>
            {
                HTKKCMCCellInfo cell = tb.Header.StaticCells.FirstOrDefault(c => c.ControlName == p || c.Path == p || (c.CellTemplate != null && c.CellTemplate.PathLocation == p));
                return cell != null && SoSanh(cell.Value, i < values.Count ? values[i] : "");
            }).All(x => x));
        }

        /// <summary>Các dòng giá trị của bảng có các cột (theo CellPath/Path) mang đúng các giá trị</summary>
        public static List<HTKKCMCRowValue> GetRowValueInTable(HTKKCMCTableInfo table, List<string> paths, List<string> values)
        {
            // Maps each path to its column index in the table by CellPath or Path.
            List<int> idx = paths.Select(p => table.RowsInfo.Cells.FindIndex(c => c.CellPath == p || c.Path == p)).ToList();
            // Any unknown path gives an empty result rather than a partial match.
            if (idx.Any(i => i < 0)) return new List<HTKKCMCRowValue>();
            // A row shorter than a needed column index does not match.
            return table.RowsValues.Where(row => idx.Select((k, i) => k < row.RowValue.Count && SoSanh(row.RowValue[k], i < values.Count ? values[i] : "")).All(x => x)).ToList();
        }

        /// <summary>Các bảng có TablePath cho trước chứa dòng mang đúng các giá trị khóa</summary>
        public static List<HTKKCMCTableInfo> GetTableByKeyBody(List<HTKKCMCTableInfo> tables, List<string> paths, List<string> values, string tablePath)
        {
            if (tables == null) return new List<HTKKCMCTableInfo>();
            // Only tables with exactly this TablePath are checked, and a null list gives an empty
            // result.
            return tables.Where(tb => tb != null && tb.TablePath == tablePath && GetRowValueInTable(tb, paths, values).Count > 0).ToList();
        }

        /// <summary>Dòng giá trị mặc định của bảng</summary>
        public static HTKKCMCRowValue GetRowValueDefault(HTKKCMCRowInfo rowInfo)
        {
            if (rowInfo == null) return null;
            HTKKCMCRowValue row = new HTKKCMCRowValue();
            // One value per column, with a null default stored as an empty string.
            row.RowValue = rowInfo.Cells.Select(c => c.DefaultValue ?? "").ToList();
            return row;
        }

        /// <summary>Dòng có dữ liệu khác mặc định (phải kiểm tra, kết xuất); false với dòng trống</summary>
        public static bool HaveToValidateRow(HTKKCMCRowInfo rowInfo, string[] values)
        {
            if (rowInfo == null || values == null) return false;
            // Compares only up to the shorter of the value array and the column list.
            for (int i = 0; i < values.Length && i < rowInfo.Cells.Count; i++)
            {
                string v = (values[i] ?? "").Trim();
                string d = (rowInfo.Cells[i].DefaultValue ?? "").Trim();
                if (rowInfo.Cells[i].Controltype == "2")
                {
                    // Check boxes differ only when one side is ticked and the other is not, using
                    // the same truthy strings as CellBool.
                    if ((v.ToLower() == "true" || v == "1" || v.ToLower() == "x") != (d.ToLower() == "true" || d == "1" || d.ToLower() == "x")) return true;
                    continue;
                }
                // An empty value counts as default. The second comparison turns commas into dots,
                // so "2,5" matches a default of "2.5".
                if (v.Length == 0 || SoSanh(v, d) || SoSanh(v.Replace(",", "."), d.Replace(",", "."))) continue;
                return true;
            }
            // Every column matched its default, so the row counts as empty.
            return false;
        }

        #endregion
    }
}
