/*
 * Keeps a FarPoint spreadsheet grid and its layout description (sheet infos holding tables,
 * headers, footers and static cells with template positions) in step while tables are copied, rows
 * are removed and data is imported from another workbook. Template row and column positions are
 * 1-based and become 0-based grid indices by subtracting one, so every grid change must be matched
 * by shifting the positions stored in later tables and static cells. Import runs through
 * setValueSpreadImpToForm, which rebuilds the sheet infos from the menu XML and calls
 * setValueImportExcel for each visible sheet. setValueImportExcel calls TaiBangKe for each table
 * before it reads static cells, and the shifts made by each TaiBangKe call decide where later
 * tables and cells are read. Shared state lives in WinSettings (menu id, current declaration info,
 * sheet dictionary), and most methods catch their exceptions rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using TAX.HTKK.Business;
using TAX.HTKK.ComputeHash;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using System.Management;
using System.Reflection;
using System.Linq.Expressions;

namespace HTKK
{
    public partial class WinSpreadProcess
    {
        /// <summary>
        /// Inserts a copy of table itable directly below it, in both sInfo.Tables and the grid,
        /// then renumbers the tables after it and resets the copy's header, first data row and
        /// footer to their default values.
        /// </summary>
        public static void InsertTableNew(FarPoint.Win.Spread.SheetView sView, int itable, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                HTKKCMCTableInfo workingTableInfo = sInfo.Tables[itable];
                HTKKCMCTableInfo newTable = new HTKKCMCTableInfo(workingTableInfo, 1);

                // Inserting at itable + 1 moves every later table up one index, and the
                // renumbering loop below relies on that. A later exception is only logged, so the
                // list can then hold the new table without matching grid rows.
                sInfo.Tables.Insert(itable + 1, newTable);
                string tableId;

                // For menu "G9" the copy's id is the source table's TableID read as an integer
                // plus one. For other menus it is the 1-based position, so copying table 0 gives
                // "2". The same text goes into the STT and report STT cells when they exist.
                if (WinSettings.MenuID == "G9")
                {
                    tableId = sInfo.Tables[itable].TableID;
                    sInfo.Tables[itable + 1].TableID = (ConvertHelpers.ConvertToInt(tableId, 0) + 1) + "";
                    if (sInfo.Tables[itable + 1].CellTableSTT != null)
                    {
                        sInfo.Tables[itable + 1].CellTableSTT.Value = (ConvertHelpers.ConvertToInt(tableId, 0) + 1 )+ "";
                    }
                    if (sInfo.Tables[itable + 1].CellTableReportSTT != null)
                    {
                        sInfo.Tables[itable + 1].CellTableReportSTT.Value = (ConvertHelpers.ConvertToInt(tableId, 0) + 1) + "";
                    }                    
                }
                else
                {
                    sInfo.Tables[itable + 1].TableID = (itable + 2) + "";
                    if (sInfo.Tables[itable + 1].CellTableSTT != null) { sInfo.Tables[itable + 1].CellTableSTT.Value = (itable + 2) + ""; }
                    if (sInfo.Tables[itable + 1].CellTableReportSTT != null) { sInfo.Tables[itable + 1].CellTableReportSTT.Value = (itable + 2) + ""; }                    
                }
                // The copy sits below the whole source table, so its positions are shifted by the
                // source's fixed rows plus its data rows: with TableLength 3 and 2 data rows, the
                // shift is 5. The copy's footer is shifted by TableLength + 1 instead.
                newTable.Increment(workingTableInfo.TableLength + workingTableInfo.RowsValues.Count);
                newTable.IncrementFooter(workingTableInfo.TableLength + 1);
                var tableName = sInfo.Tables[itable + 1].TableName;
                // Every table after the copy is renumbered. For "G9", only tables with an STT cell
                // whose TableName equals the copy's take the previous table's id plus one, so
                // consecutive copies of one table keep counting upward while other tables keep
                // their ids. For other menus, each table with an STT cell takes its 1-based
                // position i + 1 as its id, and that number also goes into its STT cell.
                for (var i = itable + 2; i < sInfo.Tables.Count; i++)
                {
                    if (sInfo.Tables[i].CellTableSTT != null)
                    {
                        if (WinSettings.MenuID == "G9")
                        {
                            var tempTableName = sInfo.Tables[i].TableName;
                            if (tempTableName == tableName)
                            {
                                tableId = sInfo.Tables[i - 1].TableID;
                                sInfo.Tables[i].TableID = (ConvertHelpers.ConvertToInt(tableId, 0) + 1) + "";
                            }
                        }
                        else sInfo.Tables[i].TableID = (i + 1) + "";
                    }

                    if (WinSettings.MenuID == "G9")
                    {
                        var tempTableName = sInfo.Tables[i].TableName;
                        if (tempTableName == tableName)
                        {
                            if (sInfo.Tables[i].CellTableSTT != null)
                            {
                                tableId = sInfo.Tables[i - 1].TableID;
                                sInfo.Tables[i].TableID = (ConvertHelpers.ConvertToInt(tableId, 0) + 1) + "";
                            }
                        }
                    }
                    else
                    {
                        if (sInfo.Tables[i].CellTableSTT != null) sInfo.Tables[i].CellTableSTT.Value = (i + 1) + "";
                    }

                    // Later tables move down by the copy's own height: its fixed rows plus the
                    // data rows its constructor gave it.
                    sInfo.Tables[i].Increment(newTable.TableLength + newTable.RowsValues.Count);
                }
                // The sheet's static cells are shifted by the same height, counted from the source
                // table's data start row.
                sInfo.IncrementStaticCell(workingTableInfo.Location.DataLocationTemplateRowStart, (newTable.TableLength + newTable.RowsValues.Count));

                // Rows.Add takes a 0-based index, so the new rows start right under the source
                // table. With TableTemplateRowStart 10, TableLength 3 and 2 data rows, 4 rows are
                // inserted at index 14. CopyRange then copies TableLength + 1 rows, starting at
                // the source's first row and passing -1 for the column arguments, into the
                // inserted rows.
                sView.Rows.Add((workingTableInfo.Location.TableTemplateRowStart + workingTableInfo.TableLength + workingTableInfo.RowsValues.Count) - 1, (workingTableInfo.TableLength + 1));
                sView.CopyRange(workingTableInfo.Location.TableTemplateRowStart - 1, -1, (workingTableInfo.Location.TableTemplateRowStart + workingTableInfo.TableLength + workingTableInfo.RowsValues.Count) - 1, -1, (workingTableInfo.TableLength + 1), -1, false);
                // When the row template is hidden by default, the copy's first data row is hidden
                // in the grid and flagged in its first RowsValues entry. This needs at least one
                // entry; otherwise the exception ends the method through the catch.
                if (sInfo.Tables[itable + 1].RowsInfo.RowDefaultDisplay == "0")
                {
                    sView.Rows[sInfo.Tables[itable + 1].Location.DataLocationTemplateRowStart - 1].Visible = false;
                    sInfo.Tables[itable + 1].RowsValues[0].RowDisplay = "0";
                }


                // Header static cells return to their defaults and are written to the grid. A cell
                // whose default is "NA" instead gets the first header cell's value plus one as a
                // number, so "3" becomes "4", and that cell is not written to the grid here.
                if (sInfo.Tables[itable + 1].Header != null)
                {
                    for (var i = 0; i < sInfo.Tables[itable + 1].Header.StaticCells.Count; i++)
                    {
                        if (sInfo.Tables[itable + 1].Header.StaticCells[i].DefaultValue == "NA")
                            sInfo.Tables[itable + 1].Header.StaticCells[i].Value =
                                ConvertHelpers.ConvertToDouble(sInfo.Tables[itable + 1].Header.StaticCells[0].Value) + 1 + "";
                        else
                        {
                            sInfo.Tables[itable + 1].Header.StaticCells[i].Value = sInfo.Tables[itable + 1].Header.StaticCells[i].DefaultValue;
                            fpSpBindDataCell(sView, sInfo.Tables[itable + 1].Header.StaticCells[i].CellTemplate.RowIndex, sInfo.Tables[itable + 1].Header.StaticCells[i].CellTemplate.ColIndex , sInfo.Tables[itable + 1].Header.StaticCells[i].Controltype, sInfo.Tables[itable + 1].Header.StaticCells[i].DefaultValue ?? "");
                        }
                    }
                }
                // The copy's first data row gets each column's default value. The row is passed as
                // DataLocationTemplateRowStart without the minus one, in the same form as the
                // header and footer template positions.
                for (var i = 0; i < sInfo.Tables[itable + 1].RowsInfo.Cells.Count; i++)
                {
                    fpSpBindDataCell(sView, sInfo.Tables[itable + 1].Location.DataLocationTemplateRowStart, sInfo.Tables[itable + 1].RowsInfo.Cells[i].CellTemplate.ColIndex , sInfo.Tables[itable + 1].RowsInfo.Cells[i].Controltype, sInfo.Tables[itable + 1].RowsInfo.Cells[i].DefaultValue);
                }
                // Footer static cells follow the same rule as the header: "NA" defaults become the
                // first footer cell's value plus one, and the rest are reset and written.
                if (sInfo.Tables[itable + 1].Footer != null)
                {
                    for (var i = 0; i < sInfo.Tables[itable + 1].Footer.StaticCells.Count; i++)
                    {
                        if (sInfo.Tables[itable + 1].Footer.StaticCells[i].DefaultValue == "NA")
                            sInfo.Tables[itable + 1].Footer.StaticCells[i].Value =
                                ConvertHelpers.ConvertToDouble(sInfo.Tables[itable + 1].Footer.StaticCells[0].Value) + 1 + "";
                        else
                        {
                            sInfo.Tables[itable + 1].Footer.StaticCells[i].Value = sInfo.Tables[itable + 1].Footer.StaticCells[i].DefaultValue;
                            fpSpBindDataCell(sView, sInfo.Tables[itable + 1].Footer.StaticCells[i].CellTemplate.RowIndex, sInfo.Tables[itable + 1].Footer.StaticCells[i].CellTemplate.ColIndex , sInfo.Tables[itable + 1].Footer.StaticCells[i].Controltype, sInfo.Tables[itable + 1].Footer.StaticCells[i].DefaultValue ?? "");
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Writes one stored row into the grid at 0-based row DataLocationTemplateRowStart + iRow -
        /// 1, so iRow 0 is the table's first data row; with a start of 12 and iRow 2, it writes
        /// index 13. Entry i of RowValue goes to the i-th cell template, so RowValue needs at least
        /// as many entries as RowsInfo.Cells.
        /// </summary>
        public static void SetValueRow(FarPoint.Win.Spread.SheetView sView, HTKKCMCTableInfo tableInfo, int iRow, HTKKCMCRowValue RowValue)
        {
            for (var i = 0; i < tableInfo.RowsInfo.Cells.Count; i++)
            {
                // Cells whose type prints as NumberCellType receive the value through
                // ConvertToDouble so they hold a number; all other cells receive the raw string.
                if (sView.Cells[tableInfo.Location.DataLocationTemplateRowStart + iRow - 1, tableInfo.RowsInfo.Cells[i].CellTemplate.ColIndex - 1].CellType.ToString() == "NumberCellType")
                {
                    sView.Cells[tableInfo.Location.DataLocationTemplateRowStart + iRow - 1, tableInfo.RowsInfo.Cells[i].CellTemplate.ColIndex - 1].Value = ConvertHelpers.ConvertToDouble(RowValue.RowValue[i]);
                }
                else
                {
                    sView.Cells[tableInfo.Location.DataLocationTemplateRowStart + iRow - 1, tableInfo.RowsInfo.Cells[i].CellTemplate.ColIndex - 1].Value = RowValue.RowValue[i];
                }
            }
            // The row height is reset only when it differs from the preferred height by more than
            // 5. With a preferred height of 20, a height of 17 is kept and 14 becomes 20.
            FarPoint.Win.Spread.Row row = sView.Rows[tableInfo.Location.DataLocationTemplateRowStart + iRow - 1];
            float preferredHeight = row.GetPreferredHeight();
            if (row.Height < preferredHeight - 5 || row.Height > preferredHeight + 5) row.Height = preferredHeight;
        }
        /// <summary>
        /// Deletes rowCount grid rows starting at 0-based index frRow and shifts the stored
        /// positions to match. It leaves every RowsValues list unchanged, so callers remove the
        /// matching entries themselves. A zero or negative rowCount does nothing, and exceptions
        /// are dropped without logging.
        /// </summary>
        public static void RemoveDataRows(FarPoint.Win.Spread.SheetView sView, int frRow, int rowCount, HTKKCMCSheetInfo sInfo)
        {

            try
            {
                if (rowCount > 0)
                {
                    sView.Rows.Remove(frRow, rowCount);
                    foreach (HTKKCMCTableInfo table in sInfo.Tables)
                    {
                        // frRow + 1 is the 1-based number of the first removed row, so only tables
                        // whose data starts below it move up. With frRow 9, a table starting at 11
                        // moves, while one starting at 10 does not.
                        if (table.Location.DataLocationTemplateRowStart > frRow + 1)
                        {
                            table.Increment(rowCount * -1);
                        }
                        // Every table that has footer cells hands its footer to IncrementFooter
                        // together with frRow and the negative count, rather than being filtered
                        // here by where the table starts.
                        if (table.Footer != null && table.Footer.StaticCells.Count > 0)
                        {
                            table.IncrementFooter(frRow, rowCount * -1);
                        }
                    }
                    sInfo.IncrementStaticCell(frRow, rowCount * -1);
                }
            }
            catch (Exception ex)
            {

            }

        }
        /// <summary>
        /// Does the same removal as the other overload, but without footer shifting. It also drops
        /// the last rowCount entries of the given table's RowsValues, whichever grid rows were
        /// removed: with 5 entries and rowCount 2, indices 4 and 3 go. If rowCount exceeds the
        /// entry count, RemoveAt fails after the grid rows are already gone, and the exception is
        /// dropped.
        /// </summary>
        public static void RemoveDataRows(FarPoint.Win.Spread.SheetView sView, int tableIndex, int frRow, int rowCount, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                if (rowCount > 0)
                {
                    
                    sView.Rows.Remove(frRow, rowCount);
                    foreach (HTKKCMCTableInfo table in sInfo.Tables)
                    {
                        if (table.Location.DataLocationTemplateRowStart > frRow + 1)
                        {
                            table.Increment(rowCount * -1);
                        }
                    }
                    sInfo.IncrementStaticCell(frRow, rowCount * -1);
                    int RowValueCount = sInfo.Tables[tableIndex].RowsValues.Count - 1;
                    for (int i = RowValueCount; i > RowValueCount - rowCount; i--)
                    {
                        sInfo.Tables[tableIndex].RowsValues.RemoveAt(i);
                    }
                }
            }
            catch (Exception ex)
            {

            }


        }
        public static string WriteContentTableDatafile(FarPoint.Win.Spread.SheetView sView, XmlNode SectionNode, HTKKCMCTableInfo tableInfo)
        {
            String strOut = "";
            try
            {
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
            return strOut;
        }
        /// <summary>
        /// Checks a cell's current grid value against each rule present in its Validate settings:
        /// Bang as exact text, then LonHon, MinValue and MaxLen through ValidateBase. Each failing
        /// rule marks the cell with a note carrying MessageID and the comment indicator style.
        /// Notes are only added here, never cleared.
        /// </summary>
        public static void fpSpValidateDataCell(FarPoint.Win.Spread.SheetView sView, HTKKCMCTableCellInfo cellInfo)
        {
            try
            {
                if (cellInfo.Validate != null)
                {
                    // A cell with no value makes Value.ToString throw, so the catch logs it and
                    // the remaining rules are not checked.
                    if (cellInfo.Validate.Bang != null)
                        if (sView.Cells[cellInfo.CellTemplate.RowIndex - 1, cellInfo.CellTemplate.ColIndex - 1].Value.ToString() != cellInfo.Validate.Bang.ToString())
                        {
                            sView.SetNote(cellInfo.CellTemplate.RowIndex - 1, cellInfo.CellTemplate.ColIndex - 1, cellInfo.Validate.MessageID);
                            sView.Cells[cellInfo.CellTemplate.RowIndex - 1, cellInfo.CellTemplate.ColIndex - 1].NoteStyle = FarPoint.Win.Spread.NoteStyle.CommentIndicator;
                        }
                    if (cellInfo.Validate.LonHon != null)
                        if (!ValidateBase.ValidateLonHon(sView.Cells[cellInfo.CellTemplate.RowIndex - 1, cellInfo.CellTemplate.ColIndex - 1].Value.ToString(), cellInfo.Validate.LonHon.ToString()))
                        {
                            sView.SetNote(cellInfo.CellTemplate.RowIndex - 1, cellInfo.CellTemplate.ColIndex - 1, cellInfo.Validate.MessageID);
                            sView.Cells[cellInfo.CellTemplate.RowIndex - 1, cellInfo.CellTemplate.ColIndex - 1].NoteStyle = FarPoint.Win.Spread.NoteStyle.CommentIndicator;
                        }
                    if (cellInfo.Validate.MinValue != null)
                        if (!ValidateBase.ValidateMinValue(sView.Cells[cellInfo.CellTemplate.RowIndex - 1, cellInfo.CellTemplate.ColIndex - 1].Value.ToString(), cellInfo.Validate.MinValue.ToString()))
                        {
                            sView.SetNote(cellInfo.CellTemplate.RowIndex - 1, cellInfo.CellTemplate.ColIndex - 1, cellInfo.Validate.MessageID);
                            sView.Cells[cellInfo.CellTemplate.RowIndex - 1, cellInfo.CellTemplate.ColIndex - 1].NoteStyle = FarPoint.Win.Spread.NoteStyle.CommentIndicator;
                        }
                    if (cellInfo.Validate.MaxLen != null)
                        if (!ValidateBase.ValidateMaxLen(sView.Cells[cellInfo.CellTemplate.RowIndex - 1, cellInfo.CellTemplate.ColIndex - 1].Value.ToString(), cellInfo.Validate.MaxLen))
                        {
                            sView.SetNote(cellInfo.CellTemplate.RowIndex - 1, cellInfo.CellTemplate.ColIndex - 1, cellInfo.Validate.MessageID);
                            sView.Cells[cellInfo.CellTemplate.RowIndex - 1, cellInfo.CellTemplate.ColIndex - 1].NoteStyle = FarPoint.Win.Spread.NoteStyle.CommentIndicator;
                        }
                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Hàm thực hiện việc lấy số dòng và số cột phù hợp với nội dung text cần hiển thị
        /// </summary>
        /// <param name="sView">Bảng tính</param>
        public static void setSpread_WH(FarPoint.Win.Spread.SheetView sView, HTKKCMCSheetInfo sheetInfo)
        {
            // Cuts the sheet down to its non-empty area and turns the last column and the last row
            // into 1-pixel, dark, locked borders.
            try
            {
                if (sheetInfo != null)
                {
                    int row = 0;
                    int col = 0;

                    col = (int)sView.NonEmptyColumnCount;
                    row = (int)sView.NonEmptyRowCount;
                    sView.GrayAreaBackColor = System.Drawing.ColorTranslator.FromHtml("#F0F0F0");
                    sView.Columns.Count = (int)col;
                    sView.Rows.Count = row;
                    sView.Columns[col - 1].BackColor = System.Drawing.ColorTranslator.FromHtml("#2E2E2E");
                    sView.Columns[col - 1].Width = 1;
                    sView.Columns[col - 1].Locked = true;

                    sView.Rows[row - 1].BackColor = System.Drawing.ColorTranslator.FromHtml("#2E2E2E");
                    sView.Rows[row - 1].Height = 1;
                    sView.Rows[row - 1].Locked = true;

                    // The last column is scanned from the bottom up, and only the lowest cell
                    // reading "eof" is cleared, so the marker text does not show in the border
                    // column.
                    for (int i = row - 1; i >= 0; i--)
                    {
                        if (sView.Cells[i, col - 1].Text == "eof")
                        {
                            sView.Cells[i, col - 1].Value = "";
                            break;
                        }
                    }

                    // Protect makes the locked border row and column read-only; the active cell is
                    // first moved to the top-left.
                    sView.SetActiveCell(0, 0);
                    sView.Protect = true;

                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

        }

        /// <summary>
        /// Builds the report sheets. For each form sheet except the last, a sheet whose info exists
        /// and passes WinFnProcess.IsWorking gets its name, setup, trimmed size and static values,
        /// and every other sheet is hidden. Form sheets, report sheets and sheetInfos are matched
        /// by index, so all three must be in the same order and have at least Sheets.Count - 1
        /// entries.
        /// </summary>
        public static void fpSpDisplayExp(FarPoint.Win.Spread.FpSpread winFpForm, FarPoint.Win.Spread.FpSpread winFpExp, List<HTKKCMCSheetInfo> sheetInfos)
        {
            try
            {
                for (short i = 0; i < winFpForm.Sheets.Count - 1; i++)
                {
                    if (sheetInfos[i] != null)
                    {
                        if (WinFnProcess.IsWorking(sheetInfos[i].SheetName))
                        {
                            winFpExp.Sheets[i].SheetName = sheetInfos[i].SheetName;
                            WinSetupSpreadSheet(winFpExp.Sheets[i]);
                            setSpreadExp(winFpExp.Sheets[i], sheetInfos[i]);
                            setValueReport(winFpForm.Sheets[i], winFpExp.Sheets[i], sheetInfos[i]);
                        }
                        else
                        {
                            winFpExp.Sheets[i].Visible = false;
                        }
                    }
                    else winFpExp.Sheets[i].Visible = false;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Collects "eof" marker cells by scanning from row NonEmptyRowCount down to index 6 across
        /// all used columns. It then sets the column and row counts to the largest marker column
        /// and row index. A count equal to an index cuts off the marker column and row themselves:
        /// markers at row 40 and column 12 leave rows 0 to 39 and columns 0 to 11. With no marker
        /// found, both counts become 0.
        /// </summary>
        public static void setSpreadExp(FarPoint.Win.Spread.SheetView sView, HTKKCMCSheetInfo sheetInfos)
        {
            try
            {
                if (sheetInfos != null)
                {
                    int row = 0;
                    int col = 0;
                    int tmplCol = sView.NonEmptyColumnCount;
                    int tmplRow = sView.NonEmptyRowCount;
                    int iCount = 0;
                    string cValue = "";
                    List<FarPoint.Win.Spread.Cell> cResult = new List<FarPoint.Win.Spread.Cell>();
                    for (int i = tmplRow; i > 5; i--)
                    {
                        for (int j = 0; j < tmplCol; j++)
                        {
                            cValue = sView.Cells[i, j].Text;
                            if (cValue != null)
                            {
                                if (cValue.Trim() == "eof")
                                {
                                    cResult.Add(sView.Cells[i, j]);
                                    iCount++;
                                }
                                // The test is for exactly 2 and only leaves the column loop, so
                                // the row loop keeps moving upward and further markers can still
                                // be collected.
                                if (iCount == 2) break;
                            }
                        }
                    }
                    for (int i = 0; i < cResult.Count; i++)
                    {
                        if (cResult[i].Column.Index > col) col = cResult[i].Column.Index;
                        if (cResult[i].Row.Index > row) row = cResult[i].Row.Index;
                    }
                    sView.Columns.Count = col;
                    sView.Rows.Count = row;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Writes each static cell's stored Value into the report sheet at its CellReport position,
        /// passing the cell's control type to the binding.
        /// </summary>
        public static void setValueReport(FarPoint.Win.Spread.SheetView sViewForm, FarPoint.Win.Spread.SheetView sViewReport, HTKKCMCSheetInfo sheetInfos)
        {
            try
            {
                List<HTKKCMCCellInfo> staticCells = sheetInfos.StaticCells;
                for (int i = 0; i < staticCells.Count; i++)
                {
                    HTKKCMCCellBasicInfo CellTemplate = staticCells[i].CellTemplate;
                    HTKKCMCCellBasicInfo CellReport = staticCells[i].CellReport;
                    fpSpBindDataCell(sViewReport, CellReport.RowIndex, CellReport.ColIndex, staticCells[i].Controltype, staticCells[i].Value);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Rebuilds every sheet info from the menu XML and fills the form from an imported
        /// workbook. DicSheet.Add below throws on an existing key, so the first loop removes the
        /// names of the old infos; names of null entries are not removed. The method returns false
        /// only for exceptions that reach this catch, because setValueImportExcel logs its own.
        /// </summary>
        public static bool setValueSpreadImpToForm(FarPoint.Win.Spread.FpSpread fpSpreadForm, FarPoint.Win.Spread.FpSpread fpSpreadImp, List<HTKKCMCSheetInfo> sheetInfos)
        {
            try
            {
                for (int indexForm = 0; indexForm < WinSettings.ToKhaiInfo.SheetInfos.Count; indexForm++)
                {
                    if (WinSettings.ToKhaiInfo.SheetInfos[indexForm] != null) if (WinSettings.DicSheet.ContainsKey(WinSettings.ToKhaiInfo.SheetInfos[indexForm].SheetName)) WinSettings.DicSheet.Remove(WinSettings.ToKhaiInfo.SheetInfos[indexForm].SheetName);
                    WinSettings.ToKhaiInfo.SheetInfos[indexForm] = null;
                }
                System.Xml.XmlNodeList xmlListSheet = null;
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(WinSettings.xmlMenuNode.OuterXml);
                xmlListSheet = xmlDoc.GetElementsByTagName("Sheet");
                List<HTKKSheetInMenu> sheetInMenu = WinDoWorkEvent.getAllSheetInMenu(xmlListSheet);

                // Import sheet i, form sheet i, XML Sheet element i and SheetInfos[i] are matched
                // by index, and the last sheet is skipped by the Count - 1 bound. A hidden import
                // sheet hides the matching form sheet and leaves its info null.
                for (int i = 0; i < fpSpreadImp.Sheets.Count - 1; i++)
                {

                    if (fpSpreadImp.Sheets[i].Visible == true)
                    {
                        HTKKCMCSheetInfo sInfo = WinFnProcess.GetHTKKSheetInfo(WinSettings.ToKhaiInfo, xmlListSheet, i, true, WinSettings.TTPeriodInfo);
                        WinSettings.ToKhaiInfo.SheetInfos[i] = sInfo;
                        // Each loaded sheet is registered in DicSheet under its XML SheetName with
                        // the value 2.
                        WinSettings.DicSheet.Add(xmlListSheet[i].Attributes["SheetName"].Value, 2);
                        setValueImportExcel(fpSpreadForm.Sheets[i], fpSpreadImp.Sheets[i], WinSettings.ToKhaiInfo.SheetInfos[i]);
                        fpSpreadForm.Sheets[i].Visible = true;
                    }
                    else fpSpreadForm.Sheets[i].Visible = false;
                }
                return true;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return false;
            }
        }
        /// <summary>
        /// Copies one imported sheet's data into sheetInfo, tables first and then static cells. For
        /// menu "39", the import is refused with a message, and no data is copied, when the tax
        /// code or the period in fixed cells of the imported sheet is empty or differs from
        /// WinSettings.TTinChung.
        /// </summary>
        public static void setValueImportExcel(FarPoint.Win.Spread.SheetView sViewForm, FarPoint.Win.Spread.SheetView sViewImport, HTKKCMCSheetInfo sheetInfo)
        {
            try
            {
                #region Kiểm tra mã số thuế và kỳ tính thuế trước khi import
                if (WinSettings.MenuID == "39")
                {
                    // Row index 8 is the ninth grid row, and the column comes from the letter D.
                    string maSoThue = sViewImport.Cells[8, HTKKFile.ColumnLettersToIndex("D") - 1].Text.Trim();
                    if (HTKKFormater.isNullString(maSoThue))
                    {
                        TAX.HTKK.Utilities.Control.frmMessage fImport = new TAX.HTKK.Utilities.Control.frmMessage("0141", "3", "1", "Thông báo");
                        fImport.ShowDialog();
                        return;
                    }

                    // Only a 14-character code has its hyphens removed before the comparison, so a
                    // code with one hyphen becomes 13 characters. Codes of any other length are
                    // compared exactly as typed.
                    if (maSoThue.Length == 14)
                        maSoThue = maSoThue.Replace("-", "");
                    if (maSoThue != WinSettings.TTinChung.mst)
                    {
                        TAX.HTKK.Utilities.Control.frmMessage fImport = new TAX.HTKK.Utilities.Control.frmMessage("0141", "3", "1", "Thông báo");
                        fImport.ShowDialog();
                        return;
                    }

                    // The period is read from row index 4, column E, and compared as trimmed text,
                    // so the same period written in another format is rejected.
                    string kyKekhai = sViewImport.Cells[4, HTKKFile.ColumnLettersToIndex("E") - 1].Text.Trim();
                    if (HTKKFormater.isNullString(kyKekhai))
                    {
                        TAX.HTKK.Utilities.Control.frmMessage fImport = new TAX.HTKK.Utilities.Control.frmMessage("0142", "3", "1", "Thông báo");
                        fImport.ShowDialog();
                        return;
                    }

                    if (kyKekhai != WinSettings.TTinChung.kyKKhai)
                    {
                        TAX.HTKK.Utilities.Control.frmMessage fImport = new TAX.HTKK.Utilities.Control.frmMessage("0142", "3", "1", "Thông báo");
                        fImport.ShowDialog();
                        return;
                    }
                }
                #endregion
                // Tables are loaded in list order. Each TaiBangKe call shifts later tables and the
                // static cells, which sets where the next table and the static cells are read.
                List<HTKKCMCTableInfo> tables = sheetInfo.Tables;
                if (tables.Count > 0)
                {
                    for (int i = 0; i < tables.Count; i++)
                    {
                        TaiBangKe(sViewForm, sViewImport, sheetInfo, i);
                    }
                }
                List<HTKKCMCCellInfo> staticCells = sheetInfo.StaticCells;
                for (int i = 0; i < staticCells.Count; i++)
                {
                    HTKKCMCCellBasicInfo CellTemplate = staticCells[i].CellTemplate;
                    // Each static cell has its own try, so a failing read is logged and the
                    // remaining cells are still imported.
                    try
                    {
                        string value = GeneralFunctions.GetValueImport(sViewImport, staticCells[i].Controltype, CellTemplate.RowIndex, CellTemplate.ColIndex, staticCells[i].DefaultValue); ;
                        #region Fix Lỗi Import thiếu dữ liệu checkbox và Text Link
                        // For menu "B2", a checkbox cell (control type "2") maps the imported
                        // text: missing or "" gives "False", "x" or "0" gives "True", "X" gives
                        // "False", and any other text leaves the stored value unchanged. Control
                        // type "15" is never overwritten, and all other types take the imported
                        // value even when it is empty.
                        if ((WinSettings.MenuID == "B2"))
                        {
                            if (staticCells[i].Controltype == "2") // Fix lỗi checkbox tại phần mi
                            {
                                if (value == null)
                                {
                                    staticCells[i].Value = "False";
                                }
                                else
                                {
                                    switch (value.ToString())
                                    {
                                        case "x":
                                            staticCells[i].Value = "True";
                                            break;
                                        case "0":
                                            staticCells[i].Value = "True";
                                            break;
                                        case "":
                                            staticCells[i].Value = "False";
                                            break;
                                        case "X":
                                            staticCells[i].Value = "False";
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                if (staticCells[i].Controltype == "15")
                                {
                                }
                                else
                                {
                                    staticCells[i].Value = value;
                                }
                            }
                        }
                        else
                        {
                            // For all other menus, a blank imported cell keeps the cell's current
                            // value.
                            if (!String.IsNullOrEmpty(value))
                                staticCells[i].Value = value;
                        }
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                    }
                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Replaces a table's stored rows with rows read from the imported sheet, starting at the
        /// table's data start row, then shifts the static cells and later tables. The shift is the
        /// row count minus one: reading 4 rows moves everything below down by 3, and reading 0 rows
        /// moves it up by 1.
        /// </summary>
        public static void TaiBangKe(FarPoint.Win.Spread.SheetView sViewForm, FarPoint.Win.Spread.SheetView sViewImport, HTKKCMCSheetInfo sheetInfos, int iTable)
        {
            // Thay the lan luot voi so dong du lieu tren to khai
            HTKKCMCTableInfo tableInfo = sheetInfos.Tables[iTable];
            tableInfo.RowsValues.Clear();
            List<HTKKCMCRowValue> rowValueList = new List<HTKKCMCRowValue>();
            rowValueList = GetDataFromExcelTmp(sViewImport, tableInfo.RowsInfo, tableInfo.Location.DataLocationTemplateRowStart);
            tableInfo.RowsValues.AddRange(rowValueList);
            sheetInfos.IncrementStaticCell(tableInfo.Location.DataLocationTemplateRowStart, (rowValueList.Count - 1));
            foreach (HTKKCMCTableInfo table in sheetInfos.Tables)
            {
                // Only tables starting below this one move. The comparison uses this table's
                // unshifted start row, because this table itself is not shifted.
                if (table.Location.DataLocationTemplateRowStart > tableInfo.Location.DataLocationTemplateRowStart) table.Increment((rowValueList.Count - 1));
            }
        }

        /// <summary>
        /// Removes data rows whose grid cells all still equal their defaults, keeping each table's
        /// row list, its grid rows and the table numbering in step.
        /// </summary>
        public static void DelNullRow(FarPoint.Win.Spread.SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                //Xóa những dòng trống
                for (int iSheetSrc = 0; iSheetSrc < WinSettings.ToKhaiInfo.SheetInfos.Count - 1; iSheetSrc++)
                {
                    for (int iTable = 0; iTable < sInfo.Tables.Count; iTable++)
                    {

                        HTKKCMCRowInfo rowInfo = sInfo.Tables[iTable].RowsInfo;
                        List<HTKKCMCRowValue> RowsValue = sInfo.Tables[iTable].RowsValues;
                        for (int iRow = 0; iRow < RowsValue.Count; iRow++)
                        {
                            List<String> RowValue = RowsValue[iRow].RowValue;
                            bool bNull = true;
                            // idx is the 0-based grid row of this data row.
                            int idx = sInfo.Tables[iTable].Location.DataLocationTemplateRowStart - 1 + iRow;
                            for (int iValue = 0; iValue < RowValue.Count; iValue++)
                            {
                                String strDefault = rowInfo.Cells[iValue].DefaultValue;
                                // Columns whose default is "NA" take no part in the emptiness
                                // test.
                                if (strDefault == "NA") continue;
                                String strValue = ConvertHelpers.ConvertToString(sView.Cells[idx, rowInfo.Cells[iValue].CellTemplate.ColIndex - 1].Value);
                                // Control type "16" values are compared after ConvertToDouble, so
                                // equal numbers written in different text forms count as
                                // unchanged.
                                if (rowInfo.Cells[iValue].Controltype == "16")
                                {
                                    strDefault = ConvertHelpers.ConvertToDouble(rowInfo.Cells[iValue].DefaultValue).ToString();
                                    strValue = ConvertHelpers.ConvertToDouble(strValue).ToString();

                                }
                                if (!strValue.Equals(strDefault))
                                {
                                    bNull = false;
                                    break;
                                }
                            }
                            if (bNull)
                            {
                                // A table with more than one row loses this row from its list and
                                // from the grid and is renumbered. iRow steps back because the
                                // next row has moved into this index.
                                if (sInfo.Tables[iTable].RowsValues.Count > 1)
                                {
                                    sInfo.Tables[iTable].RowsValues.RemoveAt(iRow);
                                    // This RemoveDataRows overload leaves RowsValues unchanged,
                                    // which is why the entry is removed by hand just before the
                                    // call.
                                    RemoveDataRows(sView, idx, 1, sInfo);
                                    fpSpReindexingTableTemplate(sView, sInfo.Tables[iTable]);
                                    iRow--;
                                }
                                else if (sInfo.Tables[iTable].TableID != "1")
                                {
                                    // A table that is down to one empty row is removed whole
                                    // unless its TableID is "1", so a table with id "1" keeps its
                                    // last row. iTable steps back and the row loop ends, because
                                    // the next table now has this index.
                                    RemoveTable(sView, iTable, sInfo);
                                    fpSpReindexingSheetTemplate(sView, sInfo);
                                    iTable--;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

        }
        /// <summary>
        /// Replaces the first table's rows with rowsValues. InsertTableRows is asked for
        /// rowsValues.Count rows, and RemoveDataRows then removes as many grid rows as the old list
        /// held, starting at grid index DataLocationTemplateRowStart. Each value is then written
        /// through fpSpBindDataCell, the values are stored, and rows still equal to their defaults
        /// are dropped by DelNullRow.
        /// </summary>
        public static void InserRowTKDkNPT(FarPoint.Win.Spread.SheetView sView, HTKKCMCSheetInfo sInfo, List<HTKKCMCRowValue> rowsValues)
        {
            try
            {
                HTKKCMCTableInfo tInfo = sInfo.Tables[0];

                InsertTableRows(sView, tInfo.Location.DataLocationTemplateRowStart, -1, tInfo.RowsValues.Count + tInfo.Location.DataLocationTemplateRowStart - 1, -1, rowsValues.Count, -1, sInfo);
                RemoveDataRows(sView, tInfo.Location.DataLocationTemplateRowStart, tInfo.RowsValues.Count, sInfo);

                // After the clear, RowsValues.Count is 0. Values are therefore bound at
                // DataLocationTemplateRowStart + iRows, and the list is filled by the plain append
                // branch below.
                tInfo.RowsValues.Clear();

                for (int iRows = 0; iRows < rowsValues.Count; iRows++)
                {
                    for (int iCols = 0; iCols < tInfo.RowsInfo.Cells.Count; iCols++)
                    {
                        try
                        {
                            // Each value row needs at least RowsInfo.Cells.Count entries; a
                            // failing cell is logged and the rest continue.
                            fpSpBindDataCell(sView, tInfo.Location.DataLocationTemplateRowStart + iRows + tInfo.RowsValues.Count, tInfo.RowsInfo.Cells[iCols].CellTemplate.ColIndex, tInfo.RowsInfo.Cells[iCols].Controltype, rowsValues[iRows].RowValue[iCols]);


                        }
                        catch (Exception ex)
                        {
                            HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                        }
                    }
                }
                if (tInfo.RowsValues.Count > 1)
                    tInfo.RowsValues.InsertRange(tInfo.RowsValues.Count - 1, rowsValues);
                else tInfo.RowsValues.InsertRange(tInfo.RowsValues.Count, rowsValues);
                // DelNullRow works on the whole sheet, so empty rows in other tables are removed
                // as well.
                DelNullRow(sView, sInfo);

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }

}
