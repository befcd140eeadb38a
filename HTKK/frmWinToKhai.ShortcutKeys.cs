/*
 * Handles the form's function-key shortcuts on the declaration grid by overriding ProcessCmdKey,
 * which WinForms calls before the focused control sees a key. F2 empties the cell linked to a
 * combo box cell, F1 opens the help topic for the active cell, and F3 is forwarded for one menu.
 * F5 and F6 add or remove a table row, and F7 and F8 add or remove a repeated table block. Each
 * edit updates the sheet's table metadata in WinSettings.ToKhaiInfo, then reindexes templates,
 * recalculates formulas and notifies WinDoWorkEvent.KeyPress, in that order. Template coordinates
 * are 1-based while spread indices are 0-based, hence the constant +1 and -1 shifts.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Principal;

using System.Reflection;

using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Entity;

using TAX.HTKK.Business;

using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// A true result consumes the key; false lets it continue through normal processing. Keys
        /// not handled below still pass through the sheet and table lookups before falling out with
        /// false.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // The outer try logs any failure and reports the key as unhandled, so a bad template
            // lookup does not throw out of key processing.
            try
            {
                // JIRA 120 - Kiểm tra ô combobox, nếu giá trị chọn thì bỏ trống.
                if (keyData == Keys.F2)
                {
                    // F2 has its own try, so a failure here is only logged and the method still
                    // goes on to the table lookup and the later key checks. F2 itself is never
                    // consumed.
                    try
                    {
                        // The active sheet, row and column are read once here as 0-based spread
                        // indices.
                        int sIndex = winFpSpread.ActiveSheetIndex;
                        int currActiveRowIndex = winFpSpread.ActiveSheet.ActiveRowIndex;
                        int currActiveColIndex = winFpSpread.ActiveSheet.ActiveColumnIndex;
                        // Set when a table data cell was cleared, so the row loop below can stop
                        // after its inner column loop.
                        bool bReturn = false;

                        ComboBoxCellType combotype = new ComboBoxCellType();
                        // A null cell type skips all of the F2 work.
                        ICellType cType = winFpSpread.Sheets[sIndex].Cells[currActiveRowIndex, currActiveColIndex].CellType;
                        if (cType != null)
                        {
                            // The type is recognised by its ToString text, so any type name
                            // containing ComboBoxCellType passes.
                            if (cType.ToString() == "ComboBoxCellType" || cType.ToString().Contains("ComboBoxCellType"))
                            {
                                // Sheet metadata is looked up by the spread's active sheet index,
                                // so SheetInfos must be ordered like the spread's sheets.
                                HTKKCMCSheetInfo currSheetInfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex];
                                for (int i = 0; i < currSheetInfo.StaticCells.Count; i++)
                                {
                                    // Template RowIndex and ColIndex are 1-based, so the 0-based
                                    // active row and column get +1. For example, active row 4 and
                                    // column 2 match a template cell at row 5, column 3.
                                    if (currSheetInfo.StaticCells[i].CellTemplate.RowIndex == winFpSpread.ActiveSheet.ActiveRow.Index + 1 &
                                     currSheetInfo.StaticCells[i].CellTemplate.ColIndex == winFpSpread.ActiveSheet.ActiveColumn.Index + 1)
                                    {
                                        // Only a matching static cell that names a target is acted
                                        // on. A match without CellSelectedValue keeps scanning the
                                        // remaining static cells.
                                        if (currSheetInfo.StaticCells[i].CellSelectedValue != null)
                                        {
                                            // CellSelectedValue holds the 1-based position of the
                                            // cell that receives the combo's chosen value. That
                                            // cell is emptied, not the combo cell itself.
                                            winFpSpread.ActiveSheet.Cells[currSheetInfo.StaticCells[i].CellSelectedValue.RowIndex - 1, currSheetInfo.StaticCells[i].CellSelectedValue.ColIndex - 1].Text = "";
                                            break;
                                        }
                                    }
                                }

                                // The search continues into each table's header, footer and data
                                // rows even after a static cell matched, because the earlier break
                                // only left the static-cell loop.
                                for (int iTable = 0; iTable < currSheetInfo.Tables.Count; iTable++)
                                {
                                    HTKKCMCTableInfo tableInfo = currSheetInfo.Tables[iTable];
                                    HTKKCMCDataLocation _dataLocation = tableInfo.Location;
                                    HTKKCMCRowInfo _rowInfo = tableInfo.RowsInfo;
                                    // _startRow is the 1-based spread row of the table's first
                                    // data row, and data row i sits at _startRow + i.
                                    int _startRow = _dataLocation.DataLocationTemplateRowStart;
                                    List<HTKKCMCRowValue> _rowValue = tableInfo.RowsValues;

                                    // Xử lý Header
                                    if (tableInfo.Header.StaticCells.Count > 0)
                                    {
                                        for (int i = 0; i < tableInfo.Header.StaticCells.Count; i++)
                                        {
                                            HTKKCMCCellInfo cell = tableInfo.Header.StaticCells[i];
                                            if (cell.CellTemplate.RowIndex == winFpSpread.ActiveSheet.ActiveRow.Index + 1
                                                & cell.CellTemplate.ColIndex == winFpSpread.ActiveSheet.ActiveColumn.Index + 1)
                                            {
                                                winFpSpread.ActiveSheet.Cells[cell.CellSelectedValue.RowIndex - 1, cell.CellSelectedValue.ColIndex - 1].Text = "";
                                                // This break ends only the header loop, so the
                                                // footer and data rows of this table are still
                                                // checked.
                                                break;
                                            }
                                        }
                                    }

                                    // Xử lý Footer
                                    if (tableInfo.Footer.StaticCells.Count > 0)
                                    {
                                        for (int i = 0; i < tableInfo.Footer.StaticCells.Count; i++)
                                        {
                                            HTKKCMCCellInfo cell = tableInfo.Footer.StaticCells[i];
                                            if (cell.CellTemplate.RowIndex == winFpSpread.ActiveSheet.ActiveRow.Index + 1
                                                & cell.CellTemplate.ColIndex == winFpSpread.ActiveSheet.ActiveColumn.Index + 1)
                                            {
                                                winFpSpread.ActiveSheet.Cells[cell.CellSelectedValue.RowIndex - 1, cell.CellSelectedValue.ColIndex - 1].Text = "";
                                                break;
                                            }
                                        }
                                    }
                                    // Xử lý bảng
                                    for (int i = 0; i < _rowValue.Count; i++)
                                    {

                                        // All data rows share the column layout in RowsInfo.Cells.
                                        // A hit needs the row to lie within the table's rows and
                                        // the active column to equal one template column.
                                        for (int j = 0; j < _rowInfo.Cells.Count; j++)
                                        {
                                            if (((_startRow + i) == winFpSpread.ActiveSheet.ActiveRow.Index + 1) &
                                                (_rowInfo.Cells[j].CellTemplate.ColIndex == winFpSpread.ActiveSheet.ActiveColumn.Index + 1))
                                            {
                                                // The target column is stored as letters and
                                                // converted to a 1-based index. For example, start
                                                // row 10, i = 2 and target column C clear spread
                                                // cell (11, 2).
                                                winFpSpread.ActiveSheet.Cells[(_startRow + i) - 1, HTKKFile.ColumnLettersToIndex(_rowInfo.Cells[j].indexColumnSelectedValue) - 1].Text = "";
                                                bReturn = true;
                                                break;
                                            }
                                        }

                                        // Leaves the row loop once the column loop has cleared a
                                        // cell.
                                        if (bReturn)
                                        {
                                            break;
                                        }
                                    }

                                }
                            }
                        }

                    }
                    catch (Exception _ex)
                    {
                        // Errors are logged under the current method's name and swallowed.
                        HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, _ex);
                    }
                }

                // Metadata for the active sheet, used by every key below. An indexing error here
                // lands in the outer catch and returns false.
                HTKKCMCSheetInfo sInfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex];

                // Trợ giúp
                if (keyData == Keys.F1)
                {
                    // F1 looks first at the sheet's static cells. The first cell whose template
                    // position equals the active cell wins.
                    for (int i = 0; i < sInfo.StaticCells.Count; i++)
                    {
                        if (sInfo.StaticCells[i].CellTemplate.RowIndex == winFpSpread.ActiveSheet.ActiveRow.Index + 1 &
                            sInfo.StaticCells[i].CellTemplate.ColIndex == winFpSpread.ActiveSheet.ActiveColumn.Index + 1)
                        {
                            // Path.GetFullPath resolves HTKK.chm against the process's current
                            // working directory, not the executable's folder.
                            string hpath = Path.GetFullPath("HTKK.chm");
                            HelpUtil.HelpPath = hpath;
                            HelpUtil.HtmFolder = "HTKK";
                            // Each cell carries its own HelpContextID, and returning true keeps F1
                            // from reaching the grid.
                            HelpUtil.Show(this, sInfo.StaticCells[i].HelpContextID);
                            return true;
                        }
                    }

                    // With no static match, each table's header cells and then its data rows are
                    // tried, in table order.
                    for (int iTable = 0; iTable < sInfo.Tables.Count; iTable++)
                    { 
                        HTKKCMCTableInfo tableInfo = sInfo.Tables[iTable];
                        HTKKCMCDataLocation _dataLocation = tableInfo.Location;
                        HTKKCMCRowInfo _rowInfo = tableInfo.RowsInfo;
                        int _startRow = _dataLocation.DataLocationTemplateRowStart;

                        List<HTKKCMCRowValue> _rowValue = tableInfo.RowsValues;

                        // Xử lý Header
                        if (tableInfo.Header.StaticCells.Count > 0)
                        {
                            for (int i = 0; i < tableInfo.Header.StaticCells.Count; i++)
                            {
                                HTKKCMCCellInfo cell = tableInfo.Header.StaticCells[i];
                                if (cell.CellTemplate.RowIndex == winFpSpread.ActiveSheet.ActiveRow.Index + 1
                                    & cell.CellTemplate.ColIndex == winFpSpread.ActiveSheet.ActiveColumn.Index + 1)
                                {
                                    string hpath = Path.GetFullPath("HTKK.chm");
                                    HelpUtil.HelpPath = hpath;
                                    HelpUtil.HtmFolder = "HTKK";
                                    HelpUtil.Show(this, cell.HelpContextID);
                                    return true;
                                }
                            }
                        }

                        // Xử lý bảng
                        for (int i = 0; i < _rowValue.Count; i++)
                        {

                            for (int j = 0; j < _rowInfo.Cells.Count; j++)
                            {
                                // A data row hits when its 1-based row (start + i) is the active
                                // row and a template column equals the active column.
                                if (((_startRow + i) == winFpSpread.ActiveSheet.ActiveRow.Index + 1) &
                                    (_rowInfo.Cells[j].CellTemplate.ColIndex == winFpSpread.ActiveSheet.ActiveColumn.Index + 1))
                                {
                                    string hpath = Path.GetFullPath("HTKK.chm");
                                    HelpUtil.HelpPath = hpath;
                                    HelpUtil.HtmFolder = "HTKK";
                                    HelpUtil.Show(this, _rowInfo.Cells[j].HelpContextID);
                                    return true;
                                }
                            }
                        }
                    }
                }

                // F3 is intercepted only for menu B8. For other menus it falls through and is not
                // consumed.
                if ((WinSettings.MenuID.Equals("B8")))
                {
                    if (keyData == Keys.F3)
                    {
                        // The handler receives 1-based coordinates, a null argument and the key.
                        WinDoWorkEvent.KeyPress(this.winFpSpread, this.winFpSpread.ActiveSheetIndex,
                           this.winFpSpread.ActiveSheet.ActiveRow.Index + 1,
                           this.winFpSpread.ActiveSheet.ActiveColumn.Index + 1,
                           null, keyData);

                        return true;
                    }
                }
                // GetTableIndex maps the 1-based active cell to the table that contains it. A
                // negative result means the cell is in no table, so none of the row or table keys
                // act.
                int iCurTable = sInfo.GetTableIndex(this.winFpSpread.ActiveSheet.ActiveRow.Index + 1, this.winFpSpread.ActiveSheet.ActiveColumn.Index + 1);
                if (iCurTable < 0) return false;

                // Chức năng F5, thêm mới dòng
                if (keyData == Keys.F5 && pnF5.Visible)
                {
                    // F5 acts only while its panel is shown. For these menus, tables 1 and 2
                    // cannot grow by F5, and the key is returned unhandled.
                    if (WinSettings.MenuID.Equals("G1") || WinSettings.MenuID.Equals("G4") || WinSettings.MenuID.Equals("N5") || WinSettings.MenuID.Equals("H5") || WinSettings.MenuID.Equals("O7"))
                    {
                        if (iCurTable == 1 || iCurTable == 2)
                        {
                            return false;
                        }
                    }
                    // For L9, F5 never adds rows.
                    if (WinSettings.MenuID.Equals("L9"))
                    {
                        return false;
                    }
                    // For menu 99, only the first table is blocked.
                    if (WinSettings.MenuID.Equals("99"))
                    {
                        if (iCurTable == 0)
                        {
                            return false;
                        }
                    }

                    if (WinSettings.MenuID.Equals("D4"))
                    {
                        if (iCurTable == 0 && winFpSpread.ActiveSheetIndex == 0)
                        {
                            // For D4, the first table on the first sheet is capped at two rows.
                            // With two or more already present, a notice is shown and the key is
                            // consumed without inserting.
                            if (sInfo.Tables[iCurTable].RowsValues.Count >= 2)
                            {
                                frmMessage localFrmMessage = new frmMessage("0585", "3", "1", "Thông báo");
                                localFrmMessage.ShowDialog();
                                return true;
                            }
                        }
                    }

                    // Contains is a substring test on the ~-separated list, so any MenuID text
                    // found inside it matches. For those menus the cursor moves to column 0 of its
                    // row before inserting.
                    if (("01~03~94~96~97~90~").Contains(WinSettings.MenuID))
                        winFpSpread.ActiveSheet.SetActiveCell(winFpSpread.ActiveSheet.ActiveRow.Index, 0);

                    int lastRowInsert = 0;

                    // The change flags are set before the insert, so they remain set even if a
                    // later step throws.
                    this.isDataChanged = true;

                    // The THKhbs flag skips the second- and third-to-last sheets. For example,
                    // with 6 sheets, edits on sheets 3 and 4 do not set it.
                    if (winFpSpread.ActiveSheetIndex != winFpSpread.Sheets.Count - 2 && winFpSpread.ActiveSheetIndex != winFpSpread.Sheets.Count - 3)
                        this.isDataChangedCallTHKhbs = true;

                    // A single row with RowDisplay "0" is a hidden placeholder. Instead of
                    // inserting, it is shown, marked as displayed and refilled with each column's
                    // default value.
                    if (sInfo.Tables[iCurTable].RowsValues.Count == 1 && sInfo.Tables[iCurTable].RowsValues[0].RowDisplay == "0")
                    {
                        winFpSpread.ActiveSheet.Rows[sInfo.Tables[iCurTable].Location.DataLocationTemplateRowStart - 1].Visible = true;
                        sInfo.Tables[iCurTable].RowsValues[0].RowDisplay = "1";
                        for (int i = 0; i < sInfo.Tables[iCurTable].RowsInfo.Cells.Count; i++)
                        {
                            WinSpreadProcess.fpSpBindDataCell(winFpSpread.ActiveSheet,
                            sInfo.Tables[iCurTable].Location.DataLocationTemplateRowStart,
                            sInfo.Tables[iCurTable].RowsInfo.Cells[i].CellTemplate.ColIndex,
                            sInfo.Tables[iCurTable].RowsInfo.Cells[i].Controltype,
                            sInfo.Tables[iCurTable].RowsInfo.Cells[i].DefaultValue);
                            // This is the 1-based placeholder row, and each pass assigns the same
                            // value. It stays 0 if RowsInfo has no cells.
                            lastRowInsert = sInfo.Tables[iCurTable].Location.DataLocationTemplateRowStart;
                        }
                    }
                    else
                    {
                        // Rows above the data area, or past start + count, are moved to the last
                        // data row. For example, start 10 with 3 rows (10 to 12): active 5 or 14
                        // becomes 12, while 13 is kept.
                        int iCurActiveRow = winFpSpread.ActiveSheet.ActiveCell.Row.Index + 1;

                        // Kiem tra van de F5 o TOKHAI D
                        if (iCurActiveRow < sInfo.Tables[iCurTable].Location.DataLocationTemplateRowStart)
                            iCurActiveRow = sInfo.Tables[iCurTable].Location.DataLocationTemplateRowStart +
                                              sInfo.Tables[iCurTable].RowsValues.Count - 1;
                        else if (iCurActiveRow > sInfo.Tables[iCurTable].Location.DataLocationTemplateRowStart + sInfo.Tables[iCurTable].RowsValues.Count)
                            iCurActiveRow = sInfo.Tables[iCurTable].Location.DataLocationTemplateRowStart +
                                             sInfo.Tables[iCurTable].RowsValues.Count - 1;

                        // InsertTableRow receives the sheet metadata and table index. This method
                        // does not touch RowsValues itself in this branch.
                        WinSpreadProcess.InsertTableRow(winFpSpread.ActiveSheet,
                                                        iCurActiveRow, -1,
                                                        iCurActiveRow,
                                                        -1,
                                                        -1,
                                                       sInfo, iCurTable);
                        lastRowInsert = iCurActiveRow + 1; // +1 bởi do dòng được thêm vào 
                    }

                    // Reindexing runs before UpdateFormula and the KeyPress notification, the same
                    // order used by F6, F7 and F8.
                    WinSpreadProcess.fpSpReindexingTableTemplate(winFpSpread.ActiveSheet, sInfo.Tables[iCurTable]);
                    WinDoWorkEvent.UpdateFormula(winFpSpread, winFpSpread.ActiveSheetIndex);

                    WinDoWorkEvent.KeyPress(this.winFpSpread, this.winFpSpread.ActiveSheetIndex,
                        this.winFpSpread.ActiveSheet.ActiveRow.Index + 1,
                        this.winFpSpread.ActiveSheet.ActiveColumn.Index + 1,
                        null, keyData);
                    //Set giá trị dòng 01-1/KHBS
                    if (winFpSpread.ActiveSheet.SheetName == "01-1/KHBS")
                    {
                        // Receives the 1-based row worked out above.
                        SetDefaultManualRow_01_1_KHBS(winFpSpread.ActiveSheet, iCurTable, lastRowInsert);
                    }
                }


                // Created for every key that gets this far. F6 and F8 fill it before deleting and
                // hand it to revertHeaderIfDeleteF6 afterwards. An F5 that inserted a row also
                // arrives here, matches no later key and ends with false.
                Dictionary<int, List<string>> headerInfoF8 = new Dictionary<int, List<string>>();

                // Chức năng F6, xóa dòng hiện thời
                if (keyData == Keys.F6 && pnF5.Visible)
                {
                    // As with F5, the flags are set before any checks, so they stay set even when
                    // a later check cancels the delete.
                    this.isDataChanged = true;

                    if (winFpSpread.ActiveSheetIndex != winFpSpread.Sheets.Count - 2 && winFpSpread.ActiveSheetIndex != winFpSpread.Sheets.Count - 3)
                        this.isDataChangedCallTHKhbs = true;

                    // currentRow is where the cursor goes after the delete. saveCurrentRow keeps
                    // the original 0-based row that RemoveDataRows is given.
                    int currentRow = winFpSpread.ActiveSheet.ActiveRow.Index;
                    int currentCol = winFpSpread.ActiveSheet.ActiveColumn.Index;
                    int saveCurrentRow = winFpSpread.ActiveSheet.ActiveRow.Index;

                    //Lưu thông tin header nếu xóa dòng
                    headerInfoF8 = saveHeaderIfDeleteF6F8(winFpSpread,
                        WinSettings.ToKhaiInfo, winFpSpread.ActiveSheetIndex, currentRow + 1);

                    // With more than one row, deleting the last data row moves the cursor up one.
                    // For example, start 10 with 3 rows gives a last index of 11, so currentRow
                    // becomes 10.
                    if (sInfo.Tables[iCurTable].RowsValues.Count > 1)
                    {
                        if (winFpSpread.ActiveSheet.ActiveRow.Index == sInfo.Tables[iCurTable].Location.DataLocationTemplateRowStart - 1 +
                                                                      sInfo.Tables[iCurTable].RowsValues.Count - 1)
                        {
                            currentRow = winFpSpread.ActiveSheet.ActiveRow.Index - 1;
                        }
                        else
                        {
                            currentRow = winFpSpread.ActiveSheet.ActiveRow.Index;
                        }
                    }

                    //Kiem tra xoá dòng có Để trống nếu k có doanh thu hàng hóa dv chịu thuế
                    if (WinSettings.MenuID == "G2")
                    {
                        String value = "";
                        int tempCode = HTKKFile.ColumnLettersToIndex("AC");
                        // G2 reads column AC of the first sheet, not the active sheet, at the
                        // active row index. A text of "0" shows notice 0527 and cancels the
                        // delete.
                        value = winFpSpread.Sheets[0].Cells[winFpSpread.ActiveSheet.ActiveRow.Index, tempCode - 1].Text;
                        if (value.Equals("0"))
                        {
                            frmMessage localFrmMessage = new frmMessage("0527", "3", "1", "Thông báo");
                            localFrmMessage.ShowDialog();
                            return true;
                        }
                    }

                    // On the table's template start row, when the first template cell defaults to
                    // NA, the row is reset rather than removed. Every cell after the first gets
                    // its default, and the method returns before reindexing and before the saved
                    // header info is given back.
                    if (winFpSpread.ActiveSheet.ActiveRow.Index + 1 == sInfo.Tables[iCurTable].Location.TableTemplateRowStart
                        && sInfo.Tables[iCurTable].RowsInfo.Cells[0].DefaultValue.Equals("NA"))
                    {
                        for (int i = 1; i < sInfo.Tables[iCurTable].RowsInfo.Cells.Count; i++)
                        {
                            WinSpreadProcess.fpSpBindDataCell(winFpSpread.ActiveSheet,
                          winFpSpread.ActiveSheet.ActiveRow.Index + 1,
                          sInfo.Tables[iCurTable].RowsInfo.Cells[i].CellTemplate.ColIndex,
                          sInfo.Tables[iCurTable].RowsInfo.Cells[i].Controltype,
                          sInfo.Tables[iCurTable].RowsInfo.Cells[i].DefaultValue);
                        }
                        // Bỏ thực hiện tiếp khi gặp dòng để trống.
                        return true;

                    }

                    // The last remaining row is not removed. Its cells are reset to defaults, so
                    // the table keeps one row.
                    if (sInfo.Tables[iCurTable].RowsValues.Count == 1)
                    {
                        // Bind lại data.
                        string sCodeRemoveFormat = HTKKFile.getCellFormat(WinSettings.MenuID, winFpSpread.ActiveSheetIndex, iCurTable, 2);
                        // Codes 2 and 3 give ~-delimited column-letter lists for this menu, sheet
                        // and table, searched as "~C~" and so on.
                        string sCodeResetValidate = HTKKFile.getCellFormat(WinSettings.MenuID, winFpSpread.ActiveSheetIndex, iCurTable, 3);

                        for (int i = 0; i < sInfo.Tables[iCurTable].RowsInfo.Cells.Count; i++)
                        {
                            WinSpreadProcess.fpSpBindDataCell(winFpSpread.ActiveSheet,
                                     winFpSpread.ActiveSheet.ActiveRow.Index + 1,
                                     sInfo.Tables[iCurTable].RowsInfo.Cells[i].CellTemplate.ColIndex,
                                     sInfo.Tables[iCurTable].RowsInfo.Cells[i].Controltype,
                                     sInfo.Tables[iCurTable].RowsInfo.Cells[i].DefaultValue);

                            // Xử lý messagebox của spread
                            if (sCodeRemoveFormat != null)
                            {
                                // A column listed under code 2 only has its validation background
                                // removed. For example, column 3 becomes "C" and is found as
                                // "~C~". If the code 2 list is null, neither cleanup runs.
                                if (sCodeRemoveFormat.IndexOf("~" + HTKKFile.ColumnIndexToLetters(sInfo.Tables[iCurTable].RowsInfo.Cells[i].CellTemplate.ColIndex) + "~") > -1)
                                {
                                    // Xử lý BackGroundColor
                                    HTKKFile.RemoveValidateBackGround(winFpSpread.ActiveSheet,
                                                                    winFpSpread.ActiveSheet.ActiveRow.Index,
                                                                    sInfo.Tables[iCurTable].RowsInfo.Cells[i].CellTemplate.ColIndex - 1);
                                }
                                else
                                {
                                    // Columns not in the code 2 list lose all validation unless
                                    // they appear in the code 3 list, or when that list is empty.
                                    String sCurCell = HTKKFile.ColumnIndexToLetters(sInfo.Tables[iCurTable].RowsInfo.Cells[i].CellTemplate.ColIndex);

                                    //Nếu không chứa trong sCodeResetValidate => xóa tất cả validate
                                    if (HTKKFormater.isNullString(sCodeResetValidate) ||
                                        sCodeResetValidate.IndexOf("~" + HTKKFile.ColumnIndexToLetters(sInfo.Tables[iCurTable].RowsInfo.Cells[i].CellTemplate.ColIndex) + "~") == -1)
                                    {
                                        // Xử lý set lại tất cả validate
                                        HTKKFile.RemoveValidate(winFpSpread.ActiveSheet,
                                                               winFpSpread.ActiveSheet.ActiveRow.Index,
                                                               sInfo.Tables[iCurTable].RowsInfo.Cells[i].CellTemplate.ColIndex - 1, false);
                                    }
                                }
                            }

                        }
                    }

                    if (sInfo.Tables[iCurTable].RowsValues.Count > 1)
                    {
                        // The active cell first takes the value of the cell just below it. Index +
                        // 2 is the 1-based next row and Index + 1 the 1-based column.
                        winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveRow.Index,
                            winFpSpread.ActiveSheet.ActiveColumn.Index].Value =
                            GeneralFunctions.GetValue(winFpSpread.ActiveSheet,
                                                      winFpSpread.ActiveSheet.ActiveRow.Index + 2,
                                                      winFpSpread.ActiveSheet.ActiveColumn.Index + 1);


                        // The metadata row is removed by its offset within the table. For example,
                        // start 10 and active index 11 (row 12) remove RowsValues[2]. This runs
                        // before the spread rows are removed.
                        sInfo.Tables[iCurTable].RowsValues.RemoveAt(
                            winFpSpread.ActiveSheet.ActiveRow.Index + 1 -
                            sInfo.Tables[iCurTable].Location.DataLocationTemplateRowStart);

                        // The cursor is parked on row 0 during the removal and put back on
                        // currentRow afterwards.
                        winFpSpread.ActiveSheet.SetActiveCell(0, currentCol);

                        //After bỏ dòng bảng kê
                        if (WinSettings.MenuID == "D1")
                        {
                            // For D1 sheets 5, 6 and 7, the parked cursor goes instead to
                            // currentRow, one column to the right.
                            if (winFpSpread.ActiveSheetIndex == 7 || winFpSpread.ActiveSheetIndex == 6 || winFpSpread.ActiveSheetIndex == 5)
                            {
                                winFpSpread.ActiveSheet.SetActiveCell(currentRow, currentCol + 1);
                            }
                        }

                        // saveCurrentRow is the original row, so the user's row is deleted even
                        // when currentRow was moved up.
                        WinSpreadProcess.RemoveDataRows(winFpSpread.ActiveSheet, saveCurrentRow, 1, sInfo);


                        winFpSpread.ActiveSheet.SetActiveCell(currentRow, currentCol);
                    }

                    // Both the reset and the delete paths reach here: reindex, recalculate,
                    // notify, then restore the saved header info.
                    WinSpreadProcess.fpSpReindexingTableTemplate(winFpSpread.ActiveSheet, sInfo.Tables[iCurTable]);
                    WinDoWorkEvent.UpdateFormula(winFpSpread, winFpSpread.ActiveSheetIndex);

                    WinDoWorkEvent.KeyPress(this.winFpSpread, this.winFpSpread.ActiveSheetIndex,
                        this.winFpSpread.ActiveSheet.ActiveRow.Index + 1,
                        this.winFpSpread.ActiveSheet.ActiveColumn.Index + 1,
                        null, keyData);

                    //Hoàn trả data info nếu thao tác ctrl z
                    revertHeaderIfDeleteF6(winFpSpread, WinSettings.ToKhaiInfo, winFpSpread.ActiveSheetIndex, headerInfoF8);

                    headerInfoF8.Clear();

                    // Once this point is reached, F6 is always consumed.
                    return true;
                }

                // Chức năng F7, Thêm Table
                if (keyData == Keys.F7 && pnF7.Visible)
                {
                    bool isExistHeader = false;
                    if (sInfo.Tables[iCurTable].Header != null)
                        if (sInfo.Tables[iCurTable].Header.StaticCells.Count > 0)
                        {
                            isExistHeader = true;
                        }
                    if (sInfo.Tables[iCurTable].Footer != null)
                        if (sInfo.Tables[iCurTable].Footer.StaticCells.Count > 0)
                        {
                            isExistHeader = true;
                        }

                    // F7 works only on tables that have header or footer static cells. For others
                    // the key is consumed and nothing happens.
                    if (!isExistHeader) return true;
                    this.isDataChanged = true;

                    if (winFpSpread.ActiveSheetIndex != winFpSpread.Sheets.Count - 2 && winFpSpread.ActiveSheetIndex != winFpSpread.Sheets.Count - 3)
                        this.isDataChangedCallTHKhbs = true;

                    if (("01~03~94~96~97~90~").Contains(WinSettings.MenuID))
                        winFpSpread.ActiveSheet.SetActiveCell(winFpSpread.ActiveSheet.ActiveRow.Index, 0);

                    // G9 uses InsertTableNew and skips UpdateFormula. Other menus insert, reindex
                    // the whole sheet and recalculate.
                    if (WinSettings.MenuID != "G9")
                    {
                        WinSpreadProcess.InsertTable(winFpSpread.ActiveSheet, iCurTable, sInfo);
                        WinSpreadProcess.fpSpReindexingSheetTemplate(winFpSpread.ActiveSheet, sInfo);
                        WinDoWorkEvent.UpdateFormula(winFpSpread, winFpSpread.ActiveSheetIndex);
                    }
                    else
                    {
                        WinSpreadProcess.InsertTableNew(winFpSpread.ActiveSheet, iCurTable, sInfo);
                        WinSpreadProcess.fpSpReindexingSheetTemplate(winFpSpread.ActiveSheet, sInfo);
                    }

                    WinDoWorkEvent.KeyPress(this.winFpSpread, this.winFpSpread.ActiveSheetIndex,
                        this.winFpSpread.ActiveSheet.ActiveRow.Index + 1,
                        this.winFpSpread.ActiveSheet.ActiveColumn.Index + 1,
                        null, keyData);

                    return true;
                }
                // Chức năng F8, Xóa Table

                if (keyData == Keys.F8 && pnF7.Visible)
                {


                    bool isExistHeader = false;
                    if (sInfo.Tables[iCurTable].Header != null)
                        if (sInfo.Tables[iCurTable].Header.StaticCells.Count > 0)
                        {
                            isExistHeader = true;
                        }
                    if (sInfo.Tables[iCurTable].Footer != null)
                        if (sInfo.Tables[iCurTable].Footer.StaticCells.Count > 0)
                        {
                            isExistHeader = true;
                        }

                    // F8 uses the same header-or-footer test as F7.
                    if (!isExistHeader) return true;

                    // The flags and the header snapshot, taken at the table's first 1-based data
                    // row, are set before the removal rules below.
                    this.isDataChanged = true;

                    if (winFpSpread.ActiveSheetIndex != winFpSpread.Sheets.Count - 2 && winFpSpread.ActiveSheetIndex != winFpSpread.Sheets.Count - 3)
                        this.isDataChangedCallTHKhbs = true;

                    //Lưu thông tin header nếu xóa dòng
                    headerInfoF8 = saveHeaderIfDeleteF6F8(winFpSpread,
                        WinSettings.ToKhaiInfo, winFpSpread.ActiveSheetIndex,
                        sInfo.Tables[iCurTable].Location.DataLocationTemplateRowStart);

                    if (WinSettings.MenuID == "G9")
                    {
                        // G9 removes through RemoveTableF8New and returns its result, so the key
                        // is consumed only when that call returns true.
                        bool resultG9 = GeneralFunctions.RemoveTableF8New(winFpSpread.ActiveSheet, sInfo, iCurTable, true);
                        WinDoWorkEvent.UpdateFormula(winFpSpread, winFpSpread.ActiveSheetIndex);

                        //Hoàn trả data info nếu thao tác ctrl z
                        revertHeaderIfDeleteF6(winFpSpread, WinSettings.ToKhaiInfo, winFpSpread.ActiveSheetIndex, headerInfoF8);

                        headerInfoF8.Clear();

                        return resultG9;
                    }

                    // The first table is removable only when another table shares its name.
                    // Otherwise false is returned and the key passes on.
                    if (iCurTable == 0 && sInfo.Tables.Count(delegate(HTKKCMCTableInfo item)
                        { return item.TableName == sInfo.Tables[iCurTable].TableName; }) == 1)
                        return false;

                    else if (iCurTable > 0)
                    {
                        // A later table is removable only when it has the same name as the table
                        // before it, that is, when it repeats that block.
                        if (sInfo.Tables[iCurTable].TableName != sInfo.Tables[iCurTable - 1].TableName)
                        {
                            return false;
                        }
                    }

                    // The active row and column are kept before the cursor is parked on row 0 for
                    // the removal.
                    int currentRow = winFpSpread.ActiveSheet.ActiveRow.Index;
                    int currentCol = winFpSpread.ActiveSheet.ActiveColumn.Index;

                    winFpSpread.ActiveSheet.SetActiveCell(0, currentCol);

                    // Removing the last table (not the first) puts the cursor into the previous
                    // table: at its template start when it has rows, otherwise at the same offset.
                    // For example, previous start 20, current start 30 and active row 32 give
                    // offset 2, so 0-based row 21.
                    if (iCurTable == sInfo.Tables.Count - 1 && iCurTable > 0)
                    {
                        if (sInfo.Tables[iCurTable - 1].RowsValues.Count > 0)
                        {
                            currentRow = sInfo.Tables[iCurTable - 1].Location.TableTemplateRowStart - 1;
                        }
                        else
                        {
                            int tmptial = winFpSpread.ActiveSheet.ActiveRow.Index + 1 - sInfo.Tables[iCurTable].Location.TableTemplateRowStart;
                            currentRow = (sInfo.Tables[iCurTable - 1].Location.TableTemplateRowStart - 1) + tmptial;
                        }
                    }
                    else
                    {
                        // Otherwise the cursor goes to the 0-based row where the removed table
                        // began.
                        currentRow = sInfo.Tables[iCurTable].Location.TableTemplateRowStart - 1;
                    }

                    WinSpreadProcess.RemoveTable(winFpSpread.ActiveSheet, iCurTable, sInfo);


                    // The whole sheet is reindexed here, not just one table, as with F7.
                    WinSpreadProcess.fpSpReindexingSheetTemplate(winFpSpread.ActiveSheet, sInfo);
                    WinDoWorkEvent.UpdateFormula(winFpSpread, winFpSpread.ActiveSheetIndex);

                    // The cursor is restored only after the reindex and the formula update.
                    winFpSpread.ActiveSheet.SetActiveCell(currentRow, currentCol);

                    WinDoWorkEvent.KeyPress(this.winFpSpread, this.winFpSpread.ActiveSheetIndex,
                        this.winFpSpread.ActiveSheet.ActiveRow.Index + 1,
                        this.winFpSpread.ActiveSheet.ActiveColumn.Index + 1,
                        null, keyData);

                    //Hoàn trả data info nếu thao tác ctrl z
                    revertHeaderIfDeleteF6(winFpSpread, WinSettings.ToKhaiInfo, winFpSpread.ActiveSheetIndex, headerInfoF8);

                    headerInfoF8.Clear();

                    return true;
                }

                // Reached by keys not handled above, by an F1 with no matching cell, and by an F5
                // after it inserted.
                return false;
            }
            catch (Exception ex)
            {
                // Any error ends handling with false, so the key goes on to normal processing.
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return false;
            }
        }
     }
}
