/*
 * Copies grouped rows from a second spreadsheet (the list) into the repeated tables of a
 * declaration sheet, and lays out declaration and report templates in FarPoint sheet views.
 * GetDataFromExcelFileGroupF7 drives the import. GetInfoTableCoTaiBangKe picks the target table,
 * and Deletetables can clear earlier groups first. For each list row, GetValueColMaTenByGroup
 * reads the group code and name, GetTableInGroup or GetCountTables with InsertTableF7 picks or
 * creates the group's table, SetValueToHeader labels it and GetValueAndFormat converts each mapped
 * cell. Rows and columns in the sheet-info model are one-based and are reduced by one before
 * indexing spreadsheet cells. The display methods expand repeated tables and rows from that model
 * and format their cells.
 */
using System;
using System.Reflection;
using System.Data;
using TAX.HTKK.Utilities.Core;
using System.Xml;
using TAX.HTKK.Utilities.Entity;
using System.Collections.Generic;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Business;
using FarPoint.Win.Spread;
using System.Linq;


namespace HTKK
{
    public partial class WinSpreadProcess
    {
        /// <summary>
        /// Fills the declaration's active sheet from the list's active sheet and returns true once
        /// any mapped cell has been written. With themDuLieu false, earlier group tables are
        /// cleared first; with true, new rows are added to what is already there. status receives
        /// the cell reference that GetValueAndFormat flags for a decimal value.
        /// </summary>
        public static bool GetDataFromExcelFileGroupF7(FpSpread ToKhaiWinFpSpread, FpSpread BangKeWinFpSpread, HTKKCMCSheetInfo ToKhaisInfo, XmlNode xmlRootNode, int DataLocationTaiBangKeRowStart, int rowStartNext,
                                                        bool themDuLieu, ref string status)
        {
            // Layout is paused on both spreads while tables and rows are inserted and cells
            // written; ResumeLayout follows the reindexing step after the row loop.
            ToKhaiWinFpSpread.SuspendLayout();
            BangKeWinFpSpread.SuspendLayout();
            // The active sheet index is captured before any edits and handed to Deletetables.
            int fpSpreadToKhaiActiveSheetIndex = ToKhaiWinFpSpread.ActiveSheetIndex;
            rowStartNext = DataLocationTaiBangKeRowStart;
            int tableIndex_toKhai_co_BK = 0;
            int TableLocationDataTemplateRowStart = 0;
            bool haveDataInBangKe = false;

            try
            {
                // A negative result skips the whole import, so the method returns false.
                tableIndex_toKhai_co_BK = GetInfoTableCoTaiBangKe(xmlRootNode, ToKhaisInfo);
                if (tableIndex_toKhai_co_BK >= 0)
                {
                    // When not adding, tables after the base one are removed and the base table's
                    // values are reset, so the first group can reuse it.
                    if (themDuLieu == false) //các trường hợp KHÔNG thêm dữ liệu vào tờ khai. Chỉ xóa và điền dữ liệu của bảng kê vào tờ khai GROUP (7)
                        Deletetables(ToKhaiWinFpSpread.Sheets[ToKhaiWinFpSpread.ActiveSheetIndex], ToKhaisInfo, tableIndex_toKhai_co_BK, fpSpreadToKhaiActiveSheetIndex);

                    // This RowsInfo supplies the list-to-declaration column mapping for every
                    // group, including groups written into tables inserted below.
                    HTKKCMCRowInfo toKhai_RowsInfo = ToKhaisInfo.Tables[tableIndex_toKhai_co_BK].RowsInfo;
                    int BangKeRowCount = DataLocationTaiBangKeRowStart;
                    // Tracks the one-based first data row of the table currently being filled. It
                    // is reassigned whenever a group table is found, inserted or extended.
                    TableLocationDataTemplateRowStart = ToKhaisInfo.Tables[tableIndex_toKhai_co_BK].Location.DataLocationTemplateRowStart;
                    // DataLocationTaiBangKeRowStart is one-based, so the loop starts at its
                    // zero-based row and runs to the last non-empty row. Example: a start of 8
                    // with 20 non-empty rows visits zero-based rows 7 through 19.
                    for (int BangKeRowIndex = BangKeRowCount - 1; BangKeRowIndex <= BangKeWinFpSpread.Sheets[BangKeWinFpSpread.ActiveSheetIndex].NonEmptyRowCount - 1; BangKeRowIndex++)
                    {
                        // A failure on one list row is logged, and the loop goes on with the next
                        // row.
                        try
                        {
                            // Tìm kiếm dòng đầu tiên có Cột mã và tên trong bảng kê nhóm Group(7)
                            string BangKeValueColMa = "";
                            string BangKeValueColTen = "";
                            int toKhaiColMa = -1;
                            int toKhaiColTen = -1;

                            #region GetValueColMaTenByGroup
                            // Fills the code and name from this list row, together with the
                            // one-based declaration columns they belong in. The values stay empty
                            // and the columns stay -1 when the template defines no grouping cell.
                            GetValueColMaTenByGroup(BangKeWinFpSpread.Sheets[BangKeWinFpSpread.ActiveSheetIndex], xmlRootNode,
                                BangKeRowIndex, ref BangKeValueColMa, ref BangKeValueColTen, ref toKhaiColMa, ref toKhaiColTen);
                            // Rows with neither a code nor a name are skipped.
                            if (string.IsNullOrEmpty(BangKeValueColMa) && string.IsNullOrEmpty(BangKeValueColTen))
                                continue;

                            #endregion

                            // A value and a declaration column are both needed. Without a grouping
                            // cell in the template, every row is skipped here.
                            if ((!string.IsNullOrEmpty(BangKeValueColMa) || !string.IsNullOrEmpty(BangKeValueColTen))
                                && (toKhaiColMa >= 0 || toKhaiColTen >= 0))
                            {
                                int row_BK_find_Insert = -1;

                                // Looks for an existing group table whose header already holds
                                // this code or name.
                                row_BK_find_Insert = GetTableInGroup(ToKhaiWinFpSpread.Sheets[ToKhaiWinFpSpread.ActiveSheetIndex], ToKhaisInfo,
                                    BangKeValueColMa, BangKeValueColTen, TableLocationDataTemplateRowStart, toKhaiColMa, toKhaiColTen);

                                // No table matches, so the group needs either the untouched base
                                // table or a newly inserted one.
                                if (row_BK_find_Insert < 0)
                                {
                                    bool haveRow = false;
                                    // One-based row of the base table's first header static cell.
                                    // Its code or name cell shows whether the base table is
                                    // already used by a group.
                                    int toKhaiRowHeaderFindStr = ToKhaisInfo.Tables[tableIndex_toKhai_co_BK].Header.StaticCells[0].CellTemplate.RowIndex;
                                    if (!string.IsNullOrEmpty(BangKeValueColTen))
                                    {
                                        object obj = ToKhaiWinFpSpread.Sheets[ToKhaiWinFpSpread.ActiveSheetIndex].Cells[toKhaiRowHeaderFindStr - 1, toKhaiColTen - 1].Value;
                                        haveRow = (obj != null && !string.IsNullOrEmpty(obj.ToString()));
                                    }
                                    // When both values exist, the code cell decides, because this
                                    // check overwrites the result of the name check.
                                    if (!string.IsNullOrEmpty(BangKeValueColMa))
                                    {
                                        object obj = ToKhaiWinFpSpread.Sheets[ToKhaiWinFpSpread.ActiveSheetIndex].Cells[toKhaiRowHeaderFindStr - 1, toKhaiColMa - 1].Value;
                                        haveRow = (obj != null && !string.IsNullOrEmpty(obj.ToString()));
                                    }
                                    // GetCountTables returns 0 only when one header table exists
                                    // and its header is empty; that table is then reused.
                                    // Otherwise it returns the header-table count. Example: with
                                    // two group tables, InsertTableF7 gets 1 and the code then
                                    // reads Tables[2], relying on the insert having added that
                                    // entry.
                                    row_BK_find_Insert = GetCountTables(ToKhaisInfo, haveRow);
                                    if (row_BK_find_Insert > 0)
                                    {
                                        GeneralFunctions.InsertTableF7(ToKhaiWinFpSpread.Sheets[ToKhaiWinFpSpread.ActiveSheetIndex], ToKhaisInfo, row_BK_find_Insert - 1);

                                        TableLocationDataTemplateRowStart = ToKhaisInfo.Tables[row_BK_find_Insert].Location.DataLocationTemplateRowStart;
                                    }
                                }
                                // Ghi giá trị hai cột mã và tên vào tiêu đề bảng (Group(7))
                                SetValueToHeader(ToKhaiWinFpSpread.Sheets[ToKhaiWinFpSpread.ActiveSheetIndex], ToKhaisInfo, row_BK_find_Insert,
                                    BangKeValueColMa, BangKeValueColTen, TableLocationDataTemplateRowStart, toKhaiColMa, toKhaiColTen);
                                // Re-read after SetValueToHeader so the target data row belongs to
                                // the chosen table, also when GetTableInGroup found an existing
                                // one.
                                TableLocationDataTemplateRowStart = ToKhaisInfo.Tables[row_BK_find_Insert].Location.DataLocationTemplateRowStart;

                                // Builds a snapshot of the table's first data row, with null
                                // values turned into empty strings.
                                List<string> ToKhaiValues = new List<string>();
                                int indexCol = 0;
                                foreach (HTKKCMCTableCellInfo temp in ToKhaisInfo.Tables[row_BK_find_Insert].RowsInfo.Cells)
                                {
                                    try
                                    {
                                        object COLValue;
                                        // The first column takes its template default instead of
                                        // the sheet value.
                                        if (indexCol == 0) COLValue = temp.DefaultValue; else
                                            COLValue = ToKhaiWinFpSpread.Sheets[ToKhaiWinFpSpread.ActiveSheetIndex].Cells[TableLocationDataTemplateRowStart - 1, temp.CellTemplate.ColIndex - 1].Value;
                                        ToKhaiValues.Add(COLValue == null ? "" : COLValue.ToString().Trim());
                                        indexCol++;
                                    }
                                    catch (Exception ex) { HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex); }
                                }

                                // When HaveToValidateRow accepts the snapshot, the list row goes
                                // into a new row after the table's current data rows instead of
                                // into its first data row.
                                bool exMatchRows = GeneralFunctions.HaveToValidateRow(toKhai_RowsInfo, ToKhaiValues.ToArray());

                                if (exMatchRows)
                                {
                                    // Example: a first data row of 20 with 3 row values gives row
                                    // 23. It is inserted at zero-based index 22, right after rows
                                    // 20 to 22.
                                    TableLocationDataTemplateRowStart += ToKhaisInfo.Tables[row_BK_find_Insert].RowsValues.Count;
                                    GeneralFunctions.InsertTableRow(ToKhaiWinFpSpread.Sheets[ToKhaiWinFpSpread.ActiveSheetIndex], TableLocationDataTemplateRowStart - 1, -1,
                                                                    TableLocationDataTemplateRowStart - 1, -1, -1, ToKhaisInfo, row_BK_find_Insert);
                                }

                                // Only cells with a CellBangKe mapping are copied. Each is
                                // converted by GetValueAndFormat and written as text into the
                                // target row. A failure on one cell is logged and the other cells
                                // are still copied.
                                for (int j = 0; j < toKhai_RowsInfo.Cells.Count; j++)
                                {
                                    try
                                    {

                                        if (toKhai_RowsInfo.Cells[j].CellBangKe != null)
                                        {
                                            string stringValue = GetValueAndFormat(BangKeWinFpSpread.Sheets[BangKeWinFpSpread.ActiveSheetIndex], toKhai_RowsInfo,
                                                BangKeRowIndex, j, ref status);
                                            ToKhaiWinFpSpread.Sheets[ToKhaiWinFpSpread.ActiveSheetIndex].Cells[
                                                TableLocationDataTemplateRowStart - 1,
                                                toKhai_RowsInfo.Cells[j].CellTemplate.ColIndex - 1].Value = stringValue;
                                            // Set on any successful write, so the result is true
                                            // if any cell of any row was copied.
                                            haveDataInBangKe = true;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                                    }
                                }
                            }
                        }
                        catch (Exception ex) { HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex); }
                    }
                    // Runs once, after all inserts and writes for every list row.
                    GeneralFunctions.fpSpReindexingSheetTemplate(ToKhaiWinFpSpread.Sheets[ToKhaiWinFpSpread.ActiveSheetIndex], ToKhaisInfo);
                    BangKeWinFpSpread.ResumeLayout();
                    ToKhaiWinFpSpread.ResumeLayout();
                }
            }
            catch (Exception ex) { HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex); }
            // Returns false when no Section is marked, when no row had a group value, or when an
            // exception outside the per-row handling stopped the import.
            return haveDataInBangKe;
        }

        /// <summary>
        /// Removes tables from the end of the list down towards tableIndex0. It then removes the
        /// extra data rows of table tableIndex0 and resets its first data row and its header cells
        /// to their template defaults.
        /// </summary>
        public static void Deletetables(SheetView ToKhaisView, HTKKCMCSheetInfo sInfo, int tableIndex0, int sheetIndex)
        {
            // Delete from end table down to tableIndex0
            int tableCount = sInfo.Tables.Count;
            // Walking backwards keeps lower indices valid while higher tables are removed. The
            // guard reads the current Count, so a table is removed only while at least one entry
            // still follows it in the list.
            for (int itableIndex = tableCount - 1; itableIndex >= tableIndex0; itableIndex--)
            {
                if (itableIndex < sInfo.Tables.Count - 1 && sInfo.Tables[itableIndex] != null)
                {
                    // The table is removed starting at its one-based template row, converted to
                    // zero-based.
                    int ToKhaiRowTemplateIndex = sInfo.Tables[itableIndex].Location.TableTemplateRowStart;
                    GeneralFunctions.DeleteTableF8(ToKhaisView, sInfo, itableIndex, ToKhaiRowTemplateIndex - 1, 0, false);
                }
            }

            // Xóa các row dữ liệu của bảng còn lại
            if (sInfo.Tables[tableIndex0].RowsValues.Count > 1)
            {
                // Rows below the first data row are removed. The count passed comes from
                // Tables[0], which is the same table when tableIndex0 is 0, the only value
                // GetInfoTableCoTaiBangKe returns.
                int ToKhaiRowDataStartIndex = sInfo.Tables[tableIndex0].Location.DataLocationTemplateRowStart;
                GeneralFunctions.RemoveDataRows(ToKhaisView, tableIndex0, ToKhaiRowDataStartIndex - 1, sInfo.Tables[0].RowsValues.Count - 1, sInfo);
            }

            // Xóa value ô của Row Data
            if (sInfo.Tables[tableIndex0].RowsValues.Count > 0)
            {
                //Dòng data phần tử dầu tiên của tờ khai
                int Row_ToKhaiAdd = sInfo.Tables[tableIndex0].Location.DataLocationTemplateRowStart;
                // Only the first data row is reset; each mapped column gets its template default.
                foreach (HTKKCMCTableCellInfo temp in sInfo.Tables[tableIndex0].RowsInfo.Cells)
                    ToKhaisView.Cells[Row_ToKhaiAdd - 1, temp.CellTemplate.ColIndex - 1].Value = temp.DefaultValue;
            }

            // Xóa value ô của title
            if (sInfo.Tables[tableIndex0].Header != null && sInfo.Tables[tableIndex0].Header.StaticCells != null)
                foreach (HTKKCMCCellInfo temp in sInfo.Tables[tableIndex0].Header.StaticCells)
                    ToKhaisView.Cells[temp.CellTemplate.RowIndex - 1, temp.CellTemplate.ColIndex - 1].Value = temp.DefaultValue;
            // End Delete table
        }
        /// <summary>
        /// Writes the group code and name into the row directly above the table's first data row,
        /// at the one-based columns from GetValueColMaTenByGroup. Example: a first data row of 20
        /// and a code column of 3 write zero-based cell (18, 2). Columns of 0 or less, including
        /// -1, are skipped.
        /// </summary>
        public static void SetValueToHeader(SheetView ToKhaisView, HTKKCMCSheetInfo sInfo, int tableIndex, string BangKeValueColMa,
                                            string BangKeValueColTen, int ToKhaiRow, int toKhaiColMa, int toKhaiColTen)
        {
            // One-based header row; the extra -1 at each write turns it into a zero-based index.
            int ToKhaiTableHeaderRow = sInfo.Tables[tableIndex].Location.DataLocationTemplateRowStart - 1;
            if (toKhaiColMa > 0)
                ToKhaisView.Cells[ToKhaiTableHeaderRow - 1, toKhaiColMa - 1].Value = BangKeValueColMa;
            if (toKhaiColTen > 0)
                ToKhaisView.Cells[ToKhaiTableHeaderRow - 1, toKhaiColTen - 1].Value = BangKeValueColTen;
        }

        /// <summary>
        /// Counts tables whose header has a static-cell list. Example: one such table gives 0 when
        /// haveRow is false and 1 when it is true; three such tables give 3 either way.
        /// </summary>
        public static int GetCountTables(HTKKCMCSheetInfo sInfo, bool haveRow)
        {
            int count = 0;
            foreach (HTKKCMCTableInfo t in sInfo.Tables)
            {
                if (t.Header != null && t.Header.StaticCells != null) count++;
            }
            return count == 1 && !haveRow ? 0 : count;
        }

        /// <summary>
        /// Turns one list cell into the text written into the declaration, choosing the handling by
        /// the control type of rowInfo.Cells[BangKeCol]. BangKeRow is a zero-based list row, and
        /// the list column is the one-based CellBangKe.ColIndex. The caller only passes cells whose
        /// CellBangKe is set.
        /// </summary>
        public static string GetValueAndFormat(SheetView BangKesView, HTKKCMCRowInfo rowInfo, int BangKeRow, int BangKeCol, ref string status)
        {
            string stringValue = "";
            // Control type "14" is a date. Text containing "/" is kept as typed after trimming.
            // Otherwise a positive numeric value is read as an OLE Automation date serial and
            // formatted day/month/year. Anything else gives an empty string.
            if (rowInfo.Cells[BangKeCol].Controltype == "14")
            {
                #region ControlType.CtrDate
                string dateStr = "";
                if (!HTKKFormater.isNullString(BangKesView.Cells[BangKeRow, rowInfo.Cells[BangKeCol].CellBangKe.ColIndex - 1].Text.Trim()))
                {
                    if (BangKesView.Cells[BangKeRow, rowInfo.Cells[BangKeCol].CellBangKe.ColIndex - 1].Text.IndexOf("/") > -1)
                        dateStr = BangKesView.Cells[BangKeRow, rowInfo.Cells[BangKeCol].CellBangKe.ColIndex - 1].Text.Trim();
                    else
                        if (ConvertHelpers.ConvertToDouble(BangKesView.Cells[BangKeRow, rowInfo.Cells[BangKeCol].CellBangKe.ColIndex - 1].Value) > 0)
                    {
                        // The invariant culture keeps this conversion independent of the machine's
                        // decimal separator.
                        dateStr = DateTime.FromOADate(Convert.ToDouble(BangKesView.Cells[BangKeRow, rowInfo.Cells[BangKeCol].CellBangKe.ColIndex - 1].Value, System.Globalization.CultureInfo.InvariantCulture)).ToString("dd/MM/yyyy");
                    }
                }
                stringValue = dateStr;
                #endregion
            }
            else
            {
                // Trimmed display text, returned for every control type other than "14" and "16".
                string CtrlValue = BangKesView.Cells[BangKeRow, rowInfo.Cells[BangKeCol].CellBangKe.ColIndex - 1].Text.Trim();
                // Control type "16" is numeric, so the raw Value is used instead of the display
                // text.
                if (rowInfo.Cells[BangKeCol].Controltype == "16")
                {
                    #region ControlType.CtrDouble
                    object fldValue = BangKesView.Cells[BangKeRow, rowInfo.Cells[BangKeCol].CellBangKe.ColIndex - 1].Value;
                    // A null value becomes "0".
                    string result = (fldValue != null && fldValue != (object)"") ? fldValue.ToString() : "0";
                    if (result.EndsWith(".0"))
                    {
                        // Drops a trailing ".0", so "1500.0" becomes "1500" while "12.5" is left
                        // unchanged.
                        result = result.Substring(0, result.LastIndexOf(".0"));
                    }
                    stringValue = result;
                    // A value that still contains "." or "," is flagged when the column's default
                    // value has neither. status then gets the column letters plus the zero-based
                    // row index, and the value is still returned. Each flag overwrites status, so
                    // only the last flagged cell is kept.
                    if ((result.ToString().IndexOf(".") > -1 || result.ToString().IndexOf(",") > -1) && (rowInfo.Cells[BangKeCol].DefaultValue.IndexOf(".") == -1 && rowInfo.Cells[BangKeCol].DefaultValue.IndexOf(",") == -1))
                    {
                        status = HTKKFile.ColumnIndexToLetters(rowInfo.Cells[BangKeCol].CellBangKe.ColIndex - 1) + BangKeRow.ToString();
                    }
                    #endregion
                }
                else
                    stringValue = CtrlValue;
            }
            return stringValue;
        }

        /// <summary>
        /// Reads the group code and name for one list row. The list columns come as letters from
        /// the first Section/Header/Cell node carrying BKMaGroupByCol and the first carrying
        /// BKTenGroupByCol. The declaration columns come from those same nodes' CellID. A ref
        /// output is left untouched when its attribute is missing, so callers must preset it.
        /// </summary>
        public static void GetValueColMaTenByGroup(SheetView BKsView, XmlNode xmlRootNode, int BKiRow, ref string BangKeValueColMa, ref string BangKeValueColTen,
                                            ref int toKhaiColMa, ref int toKhaiColTen)
        {
            XmlNode xmlNodeMa = null;
            XmlNode xmlNodeTen = null;
            string ma_bkColName = "";
            string ten_bkColName = "";

            #region Ma
            XmlNodeList lstCellsMa = xmlRootNode.SelectNodes("Section/Header/Cell");
            if (lstCellsMa != null)
            {
                // Only the first cell node with the attribute counts; later ones are ignored.
                xmlNodeMa = lstCellsMa.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["BKMaGroupByCol"] != null);
                ma_bkColName = xmlNodeMa != null ? xmlNodeMa.Attributes["BKMaGroupByCol"].Value : "";
            }
            #endregion
            #region Ten
            XmlNodeList lstCellsTen = xmlRootNode.SelectNodes("Section/Header/Cell");
            if (lstCellsTen != null)
            {
                xmlNodeTen = lstCellsTen.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["BKTenGroupByCol"] != null);
                ten_bkColName = xmlNodeTen != null ? xmlNodeTen.Attributes["BKTenGroupByCol"].Value : "";
            }
            #endregion

            if (!string.IsNullOrEmpty(ma_bkColName)) //Đây là trường hợp cột mã (bk) chọn vào tổ khai (tt) GROUP( 7)
            {
                // The letters become a one-based index that is reduced by one for the sheet. A
                // null cell value yields an empty string.
                BangKeValueColMa = BKsView.Cells[BKiRow, HTKKFile.ColumnLettersToIndex(ma_bkColName) - 1].Value != null ? BKsView.Cells[BKiRow, HTKKFile.ColumnLettersToIndex(ma_bkColName) - 1].Value.ToString().Trim() : "";
            }
            if (!string.IsNullOrEmpty(ten_bkColName))//Đây là trường hợp cột tên (bk) chọn vào tổ khai (tt) GROUP( 7)
            {
                BangKeValueColTen = BKsView.Cells[BKiRow, HTKKFile.ColumnLettersToIndex(ten_bkColName) - 1].Value != null ? BKsView.Cells[BKiRow, HTKKFile.ColumnLettersToIndex(ten_bkColName) - 1].Value.ToString().Trim() : "";
            }

            if (xmlNodeMa != null)
            {
                // The part of CellID before the first underscore is read as column letters.
                // toKhaiColMa keeps the one-based index, and callers subtract 1 when they index
                // cells.
                string[] cell = xmlNodeMa.Attributes["CellID"].Value.Trim().Split('_');
                toKhaiColMa = HTKKFile.ColumnLettersToIndex(cell[0]);
            }
            if (xmlNodeTen != null)
            {
                string[] cell = xmlNodeTen.Attributes["CellID"].Value.Trim().Split('_');
                toKhaiColTen = HTKKFile.ColumnLettersToIndex(cell[0]);
            }
        }

        /// <summary>
        /// Returns the index of the first table whose header row (the row above its first data row)
        /// holds the code in the code column or the name in the name column. It returns -1 when no
        /// table matches. Within each table the code is tested before the name. Only the sheet
        /// value is trimmed before the exact comparison.
        /// </summary>
        public static int GetTableInGroup(SheetView ToKhaisView, HTKKCMCSheetInfo sInfo, string BangKeValueColMa, string BangKeValueColTen,
                                                                int ToKhaiRow, int toKhaiColMa, int toKhaiColTen)
        {
            List<HTKKCMCTableInfo> lstTables = sInfo.Tables;
            for (int tableIndex = 0; tableIndex < lstTables.Count; tableIndex++)
            {
                int ToKhaiTableHeaderRow = lstTables[tableIndex].Location.DataLocationTemplateRowStart - 1;
                // Empty values are never compared, so a row with only a name is matched by name
                // alone.
                if (!string.IsNullOrEmpty(BangKeValueColMa))
                {
                    object obj = ToKhaisView.Cells[ToKhaiTableHeaderRow - 1, toKhaiColMa - 1].Value;
                    if (obj != null && BangKeValueColMa == obj.ToString().Trim())
                    {
                        return tableIndex;
                    }
                }
                if (!string.IsNullOrEmpty(BangKeValueColTen))
                {
                    object obj = ToKhaisView.Cells[ToKhaiTableHeaderRow - 1, toKhaiColTen - 1].Value;
                    if (obj != null && BangKeValueColTen == obj.ToString().Trim())
                    {
                        return tableIndex;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// The table index never affects the Section test. The result is 0 when the sheet has at
        /// least one table and any Section has TaiBangKe equal to "1" after trimming, and -1
        /// otherwise.
        /// </summary>
        public static int GetInfoTableCoTaiBangKe(XmlNode xmlRootNode, HTKKCMCSheetInfo sInfo)
        {
            int tableIndex_toKhai_co_BK = -1;
            for (int toKhaiTableIndex = 0; toKhaiTableIndex < sInfo.Tables.Count; toKhaiTableIndex++)
            {
                // Ends the outer loop once a marked Section has been found.
                if (tableIndex_toKhai_co_BK >= 0)
                    break;
                XmlNodeList sections = xmlRootNode.SelectNodes("Section");

                if (sections.Count > 0)
                {
                    for (int index = 0; index < sections.Count; index++)
                    {
                        XmlNode node = sections[index];

                        // A Section without the attribute is passed over.
                        if (node.Attributes["TaiBangKe"] != null && node.Attributes["TaiBangKe"].Value.Trim() == "1")
                        {
                            tableIndex_toKhai_co_BK = toKhaiTableIndex;
                            break;
                        }
                    }
                }

            }
            return tableIndex_toKhai_co_BK;
        }

        /// <summary>
        /// Reads consecutive rows, starting at the template's first data row, until column B
        /// (zero-based 1) shows the text "aa". It returns one HTKKCMCRowValue per row read before
        /// that. Each row gets one converted value per cell whose template column is at least 1, in
        /// RowsInfo order, so RowValue can be shorter than RowsInfo.Cells. Any failure logs the
        /// error and returns null.
        /// </summary>
        public static List<HTKKCMCRowValue> GetDataFromExcelTmp(SheetView sViewImport, HTKKCMCRowInfo rowInfo, int DataLocationTemplateRowStart)
        {
            List<HTKKCMCRowValue> lstRowValue = null;
            try
            {
                lstRowValue = new List<HTKKCMCRowValue>();
                HTKKCMCRowValue rowValue;
                string stringHTKKCMCSoChungTu = "";
                int rowIndex = DataLocationTemplateRowStart - 1;
                // The marker row itself is not added; the loop ends after reading it.
                while (stringHTKKCMCSoChungTu != "aa")
                {
                    stringHTKKCMCSoChungTu = sViewImport.Cells[rowIndex, 1].Text;
                    if (stringHTKKCMCSoChungTu != "aa")
                    {
                        rowValue = new HTKKCMCRowValue();
                        for (int cellIndex = 0; cellIndex < rowInfo.Cells.Count; cellIndex++)
                        {
                            if (rowInfo.Cells[cellIndex].CellTemplate != null)
                                if (rowInfo.Cells[cellIndex].CellTemplate.ColIndex >= 1)
                                {
                                    // The conversion depends on the cell's control type and is
                                    // done by ConvertHelpers.
                                    string stringValue = ConvertHelpers.GetValueImportExcel(sViewImport, rowIndex, rowInfo.Cells[cellIndex].CellTemplate.ColIndex - 1, rowInfo.Cells[cellIndex].Controltype);
                                    rowValue.RowValue.Add(stringValue);
                                }
                        }
                        lstRowValue.Add(rowValue);
                    }
                    rowIndex++;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
            return lstRowValue;
        }

        /// <summary>
        /// Hiển thị định dạng mẫu của tờ khai trong sheetview
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="sInfo"></param>
        public static void fpSpViewDisplayTemplate(SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            // Works in two passes. First, each table with TableID "1" is inserted again once for
            // every other table sharing its TableName. Then each table's header, STT cell, data
            // cells, extra data rows and footer are formatted, followed by the sheet's own static
            // cells. An exception is logged, and the view keeps whatever was done before it.
            try
            {

                #region Cột điều chỉnh số liệu kỹ thuật
                // The one-based adjustment column CoDieuChinhSoLieu is shown only for declaration
                // type "B" and hidden for every other type.
                if (WinSettings.TTPeriodInfo.LoaiToKhai.Equals("B"))
                {
                    if (sInfo.CoDieuChinhSoLieu >= 0)
                    {
                        sView.Columns[sInfo.CoDieuChinhSoLieu - 1].Visible = true;
                    }
                }
                else
                {
                    if (sInfo.CoDieuChinhSoLieu >= 0)
                    {
                        sView.Columns[sInfo.CoDieuChinhSoLieu - 1].Visible = false;
                    }
                }
                #endregion Cột điều chỉnh số liệu kỹ thuật

                #region Insert table value

                for (int i = 0; i < sInfo.Tables.Count; i++)
                {
                    if (sInfo.Tables[i] == null)
                        continue;
                    else if (sInfo.Tables[i].TableID == "1")
                    {
                        // One InsertTableInSpread call is made per sibling table, each passing
                        // index i of the TableID "1" table. Example: two same-named siblings give
                        // two calls.
                        for (int y = 0; y < sInfo.Tables.Count; y++)
                            if (sInfo.Tables[i].TableID != sInfo.Tables[y].TableID && sInfo.Tables[i].TableName == sInfo.Tables[y].TableName)
                                InsertTableInSpread(sView, i, sInfo);
                    }
                }

                #endregion

                #region Format cell template

                for (int i = 0; i < sInfo.Tables.Count; i++)
                    if (sInfo.Tables[i] == null)
                        continue;
                    else
                    {
                        for (int j = 0; j < sInfo.Tables[i].Header.StaticCells.Count; j++)
                        {
                            fpSpFormatCellTemplate(sView, sInfo.Tables[i].Header.StaticCells[j]);
                        }

                        // When an STT cell exists, its stored value is written straight into the
                        // sheet.
                        if (sInfo.Tables[i].CellTableSTT != null) sView.Cells[sInfo.Tables[i].CellTableSTT.RowIndex - 1, sInfo.Tables[i].CellTableSTT.ColIndex - 1].Value = sInfo.Tables[i].CellTableSTT.Value;

                        if (sInfo.Tables[i].RowsInfo.Cells.Count >= 0)
                        {
                            for (int j = 0; j < sInfo.Tables[i].RowsInfo.Cells.Count; j++)
                            {
                                fpSpFormatTableCell(sView,
                                     sInfo.Tables[i].Location.DataLocationTemplateRowStart,
                                     sInfo.Tables[i].RowsInfo.Cells[j]);
                            }

                            if (sInfo.Tables[i].RowsValues.Count > 0)
                            {
                                // RowDisplay "0" on the first row value hides the template data
                                // row.
                                if (sInfo.Tables[i].RowsValues[0].RowDisplay == "0")
                                {
                                    sView.Rows[sInfo.Tables[i].Location.DataLocationTemplateRowStart - 1].Visible = false;
                                }
                            }
                        }

                        // The template row already holds the first row value, so Count - 1 more
                        // rows are inserted at it. Example: 4 row values add 3 rows.
                        if (sInfo.Tables[i].RowsValues.Count > 1)
                            InsertTableRowsSpreadForm(sView,
                                sInfo.Tables[i].Location.DataLocationTemplateRowStart, -1,
                                sInfo.Tables[i].Location.DataLocationTemplateRowStart, -1,
                                sInfo.Tables[i].RowsValues.Count - 1, -1, sInfo, false);

                        for (int j = 0; j < sInfo.Tables[i].Footer.StaticCells.Count; j++)
                        {
                            fpSpFormatCellTemplate(sView, sInfo.Tables[i].Footer.StaticCells[j]);
                        }
                    }

                // Static cells outside any table are formatted last.
                for (int i = 0; i < sInfo.StaticCells.Count; i++)
                {
                    fpSpFormatCellTemplate(sView, sInfo.StaticCells[i]);
                }

                #endregion
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        public static void fpSpViewDisplayTemplateNew(SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            // Performs the same steps as fpSpViewDisplayTemplate, but in a single pass: each
            // TableID "1" table's copies are inserted right before that table is formatted, so
            // insertion and formatting alternate table by table.
            try
            {
                #region Cột điều chỉnh số liệu kỹ thuật
                if (WinSettings.TTPeriodInfo.LoaiToKhai.Equals("B"))
                {
                    if (sInfo.CoDieuChinhSoLieu >= 0)
                    {
                        sView.Columns[sInfo.CoDieuChinhSoLieu - 1].Visible = true;
                    }
                }
                else
                {
                    if (sInfo.CoDieuChinhSoLieu >= 0)
                    {
                        sView.Columns[sInfo.CoDieuChinhSoLieu - 1].Visible = false;
                    }
                }
                #endregion Cột điều chỉnh số liệu kỹ thuật
                # region Insert table value and format cell template

                List<HTKKCMCTableInfo> lstTable;
                for (int i = 0; i < sInfo.Tables.Count; i++)
                {
                    if (sInfo.Tables[i] == null)
                        continue;

                    if (sInfo.Tables[i].TableID == "1")
                    {
                        // Siblings are tables with a different TableID and the same TableName.
                        // InsertTableInSpread runs once per sibling, with index i.
                        lstTable = sInfo.Tables.Where(h => h.TableID != sInfo.Tables[i].TableID && h.TableName == sInfo.Tables[i].TableName).ToList();
                        if (lstTable.Count > 0)
                        {
                            foreach (HTKKCMCTableInfo table in lstTable)
                            {
                                InsertTableInSpread(sView, i, sInfo);
                            }
                        }
                    }

                    for (int j = 0; j < sInfo.Tables[i].Header.StaticCells.Count; j++)
                    {
                        fpSpFormatCellTemplate(sView, sInfo.Tables[i].Header.StaticCells[j]);
                    }

                    if (sInfo.Tables[i].CellTableSTT != null) sView.Cells[sInfo.Tables[i].CellTableSTT.RowIndex - 1, sInfo.Tables[i].CellTableSTT.ColIndex - 1].Value = sInfo.Tables[i].CellTableSTT.Value;

                    if (sInfo.Tables[i].RowsInfo.Cells.Count >= 0)
                    {
                        for (int j = 0; j < sInfo.Tables[i].RowsInfo.Cells.Count; j++)
                        {
                            fpSpFormatTableCell(sView,
                                 sInfo.Tables[i].Location.DataLocationTemplateRowStart,
                                 sInfo.Tables[i].RowsInfo.Cells[j]);
                        }

                        if (sInfo.Tables[i].RowsValues.Count > 0)
                        {
                            if (sInfo.Tables[i].RowsValues[0].RowDisplay == "0")
                            {
                                sView.Rows[sInfo.Tables[i].Location.DataLocationTemplateRowStart - 1].Visible = false;
                            }
                        }
                    }

                    if (sInfo.Tables[i].RowsValues.Count > 1)
                        InsertTableRowsSpreadForm(sView,
                            sInfo.Tables[i].Location.DataLocationTemplateRowStart, -1,
                            sInfo.Tables[i].Location.DataLocationTemplateRowStart, -1,
                            sInfo.Tables[i].RowsValues.Count - 1, -1, sInfo, false);

                    for (int j = 0; j < sInfo.Tables[i].Footer.StaticCells.Count; j++)
                    {
                        fpSpFormatCellTemplate(sView, sInfo.Tables[i].Footer.StaticCells[j]);
                    }
                }

                for (int i = 0; i < sInfo.StaticCells.Count; i++)
                {
                    fpSpFormatCellTemplate(sView, sInfo.StaticCells[i]);
                }

                #endregion
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Hiển thị định dạng mẫu của báo cáo trong sheetview
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="sInfo"></param>
        public static void fpSpViewDisplayReport(SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            // For the report layout, each TableID "1" table is inserted again through
            // InsertTableInSpreadReport, once per same-named sibling. Then each table with more
            // than one row value gets Count - 1 extra rows at its report data row, and its report
            // STT cell is filled. Unlike the template methods, the exception is rethrown after
            // logging, so callers see the failure.
            try
            {

                #region Insert table value

                for (int i = 0; i < sInfo.Tables.Count; i++)
                {
                    if (sInfo.Tables[i].TableID == "1")
                    {
                        for (int y = 0; y < sInfo.Tables.Count; y++)
                            if (sInfo.Tables[i].TableID != sInfo.Tables[y].TableID && sInfo.Tables[i].TableName == sInfo.Tables[y].TableName)
                                InsertTableInSpreadReport(sView, i, sInfo);
                    }
                }

                #endregion

                #region Format cell template
                for (int i = 0; i < sInfo.Tables.Count; i++)
                {
                    // Uses the report locations, DataLocationReportRowStart and
                    // CellTableReportSTT, instead of the template ones.
                    if (sInfo.Tables[i].RowsValues.Count > 1)
                        InsertTableRowsSpreadForm(sView,

                            sInfo.Tables[i].Location.DataLocationReportRowStart, -1,
                            sInfo.Tables[i].Location.DataLocationReportRowStart, -1,
                            sInfo.Tables[i].RowsValues.Count - 1, -1, sInfo, false);

                    if (sInfo.Tables[i].CellTableReportSTT != null)
                    {
                        sView.Cells[sInfo.Tables[i].CellTableReportSTT.RowIndex - 1, sInfo.Tables[i].CellTableReportSTT.ColIndex - 1].Value = sInfo.Tables[i].CellTableReportSTT.Value;
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }
    }
}
