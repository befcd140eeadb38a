/*
 * Handles the declaration form's spreadsheet and window events: clicking and leaving cells,
 * arrow-key movement, closing, the tax-office combo boxes and a save under a switched period type.
 * CellClick and LeaveCell work as a pair through the shared fields cellOld and isErrCellOld. When
 * LeaveCell rejects a date or month-year entry, it records the cell and sets the flag, and the
 * next CellClick moves the active cell back there instead of passing the click on. Both handlers
 * look up cell metadata in the same order (sheet static cells, then the table header, then the
 * footer and template data rows) and turn zero-based spread coordinates into the one-based ones
 * WinDoWorkEvent uses. Formulas on the last sheet that point at a row can be captured by
 * saveHeaderIfDeleteF6F8 and written back by revertHeaderIfDeleteF6.
 */
using System;
using System.Reflection;
using FarPoint.Win.Spread;
using System.Windows.Forms;
using System.Collections.Generic;
//Using project
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Entity;
using System.ComponentModel;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// Prepares a cell when it is clicked: it may toggle locks, clears the formula of an
        /// editable cell and gives Controltype "14" cells a date mask. It then either returns the
        /// user to a cell that failed validation or forwards the click to WinDoWorkEvent.CellClick
        /// with one-based coordinates.
        /// </summary>
        private void winFpSpread_CellClick(object sender, CellClickEventArgs e)
        {
            // Any exception is logged under this method's name and swallowed, so a failed click
            // never reaches the grid.
            try
            {
                string oldText = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                // This applies only to menu "33" on the sheet with this exact name. The lock state
                // of T, U and V follows the boolean in column S of the same row, and it is
                // refreshed on every click at or right of column T.
                if (WinSettings.MenuID == "33" && winFpSpread.ActiveSheet.SheetName == "05-1BK-QTT-TNCN")
                {
                    // ColumnLettersToIndex is reduced by one because Cells is indexed from zero.
                    // e.Row is also zero-based, so "> 20" starts at the 22nd visible row.
                    if (e.Column >= HTKKFile.ColumnLettersToIndex("T") - 1 && e.Row > 20)
                    {
                        // ConvertToBool decides the lock: a true S value unlocks T to V so they
                        // can be typed into, and anything else locks them.
                        object obj = winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex("S") - 1].Value;
                        if (ConvertHelpers.ConvertToBool(obj))
                        {
                            winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex("T") - 1].Locked = false;
                            winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex("U") - 1].Locked = false;
                            winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex("V") - 1].Locked = false;
                        }
                        else
                        {
                            winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex("T") - 1].Locked = true;
                            winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex("U") - 1].Locked = true;
                            winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex("V") - 1].Locked = true;
                        }
                    }
                }

                // A locked cell gets no formula reset, no mask and no forwarding, which leaves
                // read-only cells untouched.
                if (winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Locked) return;
                // Clearing the formula lets the user type a literal value over a cell that was
                // computed.
                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].ResetFormula();

                // This mask is built on every click but only assigned when the cell's Controltype
                // is "14". It gives two-digit day, two-digit month and four-digit year slots, with
                // '.' shown for unfilled positions.
                FarPoint.Win.Spread.CellType.MaskCellType maskType = new FarPoint.Win.Spread.CellType.MaskCellType();
                maskType.Mask = "00/00/0000";
                maskType.MaskChar = '.';

                // Sheet-level static cells are checked first, and the table lookup runs only when
                // none matches.
                HTKKCMCCellInfo cellInfo = WinFnProcess.GetStaticCell(e.Row, e.Column,
                                                WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].StaticCells);
                // A matched static cell that is not type "14" keeps its current cell type.
                if (cellInfo != null)
                {
                    if (cellInfo.Controltype == "14")
                    {
                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].CellType = maskType;
                    }
                }
                else
                {
                    //Lay vi tri row bat dau cua table.
                    int tableIndex = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].GetTableIndex(winFpSpread.ActiveSheet.ActiveRow.Index + 1, winFpSpread.ActiveSheet.ActiveColumn.Index + 1);
                    // GetTableIndex is given the active cell plus one, not e.Row, because it works
                    // on one-based positions. A negative result means the cell lies outside every
                    // table, and the mask is not applied.
                    if (tableIndex >= 0)
                    {
                        //Lấy về table index
                        HTKKCMCTableInfo tableInfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[tableIndex];
                        // The header's static cells are tried before the footer and the data rows,
                        // and a header match ends the search.
                        cellInfo = WinFnProcess.GetStaticCell(e.Row, e.Column,
                                                        WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[tableIndex].Header.StaticCells);
                        if (cellInfo != null)
                        {
                            if (cellInfo.Controltype == "14")
                            {
                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].CellType = maskType;
                            }
                        }
                        else
                        {
                            // The footer check and the data-row check below both run when the
                            // header has no match, so either one can apply the mask.
                            cellInfo = WinFnProcess.GetStaticCell(e.Row, e.Column,
                                                            WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[tableIndex].Footer.StaticCells);
                            if (cellInfo != null)
                            {
                                if (cellInfo.Controltype == "14")
                                {
                                    winFpSpread.ActiveSheet.Cells[e.Row, e.Column].CellType = maskType;
                                }
                            }

                            // Both bounds are compared on one-based rows and include both ends.
                            // With DataLocationTemplateRowStart 10 and three RowsValues, visible
                            // rows 10 to 13 (e.Row 9 to 12) qualify.
                            if ((e.Row + 1) >= tableInfo.Location.DataLocationTemplateRowStart & (e.Row + 1) <= (tableInfo.Location.DataLocationTemplateRowStart + tableInfo.RowsValues.Count))
                            {
                                // Each template cell whose one-based ColIndex equals the clicked
                                // column is checked, so every matching template with type "14"
                                // sets the mask.
                                for (int i = 0; i < tableInfo.RowsInfo.Cells.Count; i++)
                                    //Lay duoc vi tri cot
                                    if (tableInfo.RowsInfo.Cells[i].CellTemplate.ColIndex == (e.Column + 1))
                                    {
                                        if (tableInfo.RowsInfo.Cells[i].Controltype == "14")
                                        {
                                            winFpSpread.ActiveSheet.Cells[e.Row, e.Column].CellType = maskType;
                                        }
                                    }
              
                            }
                        }
                    }
                }

                // cellOld is filled on first use so the snap-back below always has a cell to
                // return to.
                if (cellOld == null) cellOld = winFpSpread.ActiveSheet.Cells[e.Row, e.Column];
                // LeaveCell sets isErrCellOld after a rejected entry. The click is then swallowed:
                // the active cell returns to the faulty cell and edit mode stays on until a later
                // LeaveCell clears the flag.
                if (isErrCellOld)
                {
                    winFpSpread.ActiveSheet.SetActiveCell(cellOld.Row.Index, cellOld.Column.Index);
                    winFpSpread.EditModePermanent = true;
                    return;
                }
                {
                    // WinDoWorkEvent receives one-based row and column, hence the +1 on both.
                    WinDoWorkEvent.CellClick(winFpSpread, winFpSpread.ActiveSheetIndex, e.Row + 1, e.Column + 1);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }


        /// <summary>
        /// Checks and normalises the value of the cell being left, based on its Controltype: "14"
        /// is checked as a date, "19" through CheckFormatMMyyyy, and "16" gets a default when
        /// empty. A failed check sets isErrCellOld and cellOld and returns early. That skips both
        /// the flag reset and WinDoWorkEvent.LeaveCell, so the error stays set until the cell is
        /// left successfully.
        /// </summary>
        private void winFpSpread_LeaveCell(object sender, LeaveCellEventArgs e)
        {
            try
            {
                // chuoi holds the raw entry and chuoiformat the formatter's output; an empty
                // output for a non-empty entry counts as rejection.
                string chuoi = "";
                // cellOld is filled on first use, as in CellClick, so the snap-back target is
                // never null.
                if (cellOld == null) cellOld = winFpSpread.ActiveSheet.Cells[e.Row, e.Column];
                //==========================kiem tra khi chuoi nhap man hinh la ngày thang nam=================
                HTKKCMCCellInfo cellInfo = WinFnProcess.GetStaticCell(e.Row, e.Column,
                                                WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].StaticCells);
                string chuoiformat;
                // The lookup order matches CellClick: sheet static cells first, then table header,
                // then footer and data rows.
                if (cellInfo != null)
                {
                    if (cellInfo.Controltype == "14")
                    {
                        // For static cells the entry is read from cellInfo.Value, the model value,
                        // not from the grid text.
                        chuoi = cellInfo.Value;
                        chuoiformat = WinDoWorkEvent.CheckFormatDateOnChange(chuoi);
                        if (!HTKKFormater.isNullString(chuoi))
                        {
                            // An empty entry skips the check altogether. Only a non-empty entry
                            // that the formatter cannot turn into a date is rejected, and e.Cancel
                            // keeps the focus in the cell.
                            if (HTKKFormater.isNullString(chuoiformat))
                            {
                                //Loi chuoi
                                isErrCellOld = true;
                                cellOld = winFpSpread.ActiveSheet.Cells[e.Row, e.Column];
                                e.Cancel = true;
                                return;
                            }
                            else
                            {
                                //Neu chuoi dung khuon dang thi set lai cell.value de CreateXML hoat dong
                                //Khong dung Cells.Value hoat dong duoc
                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = chuoiformat;
                                // The model value is updated as well, so later reads of
                                // cellInfo.Value see the formatted date.
                                cellInfo.Value = chuoiformat;
                            }
                        }
                    }
                    // This test follows the "14" block as a separate if, not an else. A "19" cell
                    // is handled here whatever happened above, as long as the "14" branch did not
                    // return.
                    if (cellInfo.Controltype == "19")
                    {
                        // CheckFormatMMyyyy receives the grid, the sheet index, the event args and
                        // a new empty dictionary, and its result is written to the cell even when
                        // empty.
                        chuoiformat = WinDoWorkEvent.CheckFormatMMyyyy(winFpSpread, winFpSpread.ActiveSheetIndex, e, new Dictionary<int, int>());
                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = chuoiformat;
                        // An empty result flags the error without setting e.Cancel. The leave
                        // still completes, and the next CellClick sends the user back to this
                        // cell.
                        if (HTKKFormater.isNullString(chuoiformat))
                        {
                            //Loi chuoi
                            isErrCellOld = true;
                            cellOld = winFpSpread.ActiveSheet.Cells[e.Row, e.Column];
                            return;
                        }

                    }
                    else if (cellInfo.Controltype == "16")
                    {
                        // A "16" cell is filled only when both the model value and the grid text
                        // are empty. It gets DefaultValue, or "0" when no default is set.
                        if (string.IsNullOrEmpty(cellInfo.Value) && String.IsNullOrEmpty(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text))
                            winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = String.IsNullOrEmpty(cellInfo.DefaultValue) ? "0" : cellInfo.DefaultValue;
                    }
                }
                else
                {
                    //Lay vi tri row bat dau cua table.
                    int tableIndex = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].GetTableIndex(winFpSpread.ActiveSheet.ActiveRow.Index + 1, winFpSpread.ActiveSheet.ActiveColumn.Index + 1);
                    // A negative table index means the cell is outside every table, so nothing is
                    // checked; the flag is still reset and the leave forwarded.
                    if (tableIndex >= 0)
                    {
                        //Lấy về table index
                        HTKKCMCTableInfo tableInfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[tableIndex];
                        cellInfo = WinFnProcess.GetStaticCell(e.Row, e.Column,
                                                        WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[tableIndex].Header.StaticCells);
                        if (cellInfo != null)
                        {
                            // Header date cells follow the static-cell rule, but only the grid
                            // text is updated here, not cellInfo.Value.
                            if (cellInfo.Controltype == "14")
                            {
                                chuoi = cellInfo.Value;
                                chuoiformat = WinDoWorkEvent.CheckFormatDateOnChange(chuoi);
                                if (!HTKKFormater.isNullString(chuoi))
                                {
                                    if (HTKKFormater.isNullString(chuoiformat))
                                    {
                                        //Loi chuoi
                                        isErrCellOld = true;
                                        cellOld = winFpSpread.ActiveSheet.Cells[e.Row, e.Column];
                                        e.Cancel = true;
                                        return;
                                    }
                                    else
                                    {
                                        //Neu chuoi dung khuon dang thi set lai cell.value de CreateXML hoat dong
                                        //Khong dung Cells.Value hoat dong duoc
                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = chuoiformat;
                                    }
                                }
                                else
                                {
                                    // When the entry is empty, whatever CheckFormatDateOnChange
                                    // returned for it is written to the grid text.
                                    winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = chuoiformat;
                                }
                            }
                            else if (cellInfo.Controltype == "16")
                            {
                                // Unlike the static-cell case, only the model value is tested
                                // before the default or "0" is written to the grid.
                                if (string.IsNullOrEmpty(cellInfo.Value))
                                    winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = String.IsNullOrEmpty(cellInfo.DefaultValue) ? "0" : cellInfo.DefaultValue;
                            }
                        }
                        else
                        {
                            cellInfo = WinFnProcess.GetStaticCell(e.Row, e.Column,
                                                            WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[tableIndex].Footer.StaticCells);
                            if (cellInfo != null)
                            {
                                if (cellInfo.Controltype == "14")
                                {
                                    chuoi = cellInfo.Value;
                                    chuoiformat = WinDoWorkEvent.CheckFormatDateOnChange(chuoi);
                                    if (!HTKKFormater.isNullString(chuoi))
                                    {
                                        if (HTKKFormater.isNullString(chuoiformat))
                                        {
                                            //Loi chuoi
                                            isErrCellOld = true;
                                            cellOld = winFpSpread.ActiveSheet.Cells[e.Row, e.Column];
                                            e.Cancel = true;
                                            return;
                                        }
                                        else
                                        {
                                            //Neu chuoi dung khuon dang thi set lai cell.value de CreateXML hoat dong
                                            //Khong dung Cells.Value hoat dong duoc
                                            winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = chuoiformat;
                                        }
                                    }
                                }
                                else if (cellInfo.Controltype == "16")
                                {
                                    // For footer "16" cells the default goes into cellInfo.Value,
                                    // not into the grid text.
                                    if (string.IsNullOrEmpty(cellInfo.Value))
                                        cellInfo.Value = string.IsNullOrEmpty(cellInfo.DefaultValue) ? "0" : cellInfo.DefaultValue;
                                }
                            }

                            // Same inclusive one-based range as in CellClick: start 10 with three
                            // RowsValues accepts visible rows 10 to 13.
                            if ((e.Row + 1) >= tableInfo.Location.DataLocationTemplateRowStart & (e.Row + 1) <= (tableInfo.Location.DataLocationTemplateRowStart + tableInfo.RowsValues.Count))
                            {
                                for (int i = 0; i < tableInfo.RowsInfo.Cells.Count; i++)
                                    //Lay duoc vi tri cot
                                    if (tableInfo.RowsInfo.Cells[i].CellTemplate.ColIndex == (e.Column + 1))
                                    {
                                        if (tableInfo.RowsInfo.Cells[i].Controltype == "14")
                                        {
                                            // In data rows the entry comes from the grid text,
                                            // because these cells are matched through a column
                                            // template rather than a static cell with its own
                                            // Value.
                                            chuoi = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                            chuoiformat = WinDoWorkEvent.CheckFormatDateOnChange(chuoi);
                                            if (!HTKKFormater.isNullString(chuoi))
                                            {
                                                if (HTKKFormater.isNullString(chuoiformat))
                                                {
                                                    //Loi chuoi
                                                    isErrCellOld = true;
                                                    cellOld = winFpSpread.ActiveSheet.Cells[e.Row, e.Column];
                                                    e.Cancel = true;
                                                    return;
                                                }
                                                else
                                                {
                                                    //Neu chuoi dung khuon dang thi set lai cell.value de CreateXML hoat dong
                                                    //Khong dung Cells.Value hoat dong duoc
                                                    winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = chuoiformat;
                                                }
                                            }
                                        }
                                        // This is a separate if after the "14" block, so its
                                        // else-if for "16" is tested against the same template
                                        // cell. A "19" rejection here also flags the error without
                                        // cancelling the leave.
                                        if (tableInfo.RowsInfo.Cells[i].Controltype == "19")
                                        {
                                            chuoiformat = WinDoWorkEvent.CheckFormatMMyyyy(winFpSpread, winFpSpread.ActiveSheetIndex, e, new Dictionary<int, int>());
                                            winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = chuoiformat;
                                            if (HTKKFormater.isNullString(chuoiformat))
                                            {
                                                //Loi chuoi
                                                isErrCellOld = true;
                                                cellOld = winFpSpread.ActiveSheet.Cells[e.Row, e.Column];
                                                return;
                                            }

                                        }
                                        else if (tableInfo.RowsInfo.Cells[i].Controltype == "16")
                                        {
                                            // Value is converted to a string before the emptiness
                                            // test, so a null Value counts as empty and receives
                                            // DefaultValue or "0".
                                            if (string.IsNullOrEmpty(ConvertHelpers.ConvertToString(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value)))
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value = String.IsNullOrEmpty(tableInfo.RowsInfo.Cells[i].DefaultValue) ? "0" : tableInfo.RowsInfo.Cells[i].DefaultValue;
                                        }
                                    }
                            }
                        }
                    }
                }



                // Reached only when every check passed. It clears the error so CellClick forwards
                // clicks again, then passes one-based old and new coordinates on.
                isErrCellOld = false;
                //Lẻo vào hàm khác sử lý
                WinDoWorkEvent.LeaveCell(winFpSpread, winFpSpread.ActiveSheetIndex, e.Row + 1, e.Column + 1, e.NewRow + 1, e.NewColumn + 1);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }


        /// <summary>
        /// For menu "30" while the period type is "Q", saves the sheet with KieuKy switched to "Y"
        /// and restores "Q" afterwards. The switch matters because GetFileNameBySheet and the save
        /// read WinSettings.TTPeriodInfo.
        /// </summary>
        private void btn_custom_Click(object sender, EventArgs e)
        {
            try
            {
                if (WinSettings.MenuID == "30" && WinSettings.TTPeriodInfo.KieuKy == "Q")
                {
                    WinSettings.TTPeriodInfo.KieuKy = "Y";
                    // The path is built from HTKKConfig.DATAFILES and the taxpayer's mst, and only
                    // the existence of the resulting file is tested.
                    string fileName = WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, WinSettings.ToKhaiInfo.SheetInfos[0].DataFile,
                                                HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", WinSettings.ToKhaiInfo.VersionXML);
                    frmMessage frmConfirm;
                    frmMessage frmResult;
                    // An existing file is overwritten only after the user confirms, while a new
                    // file is saved without asking. In both cases the result dialog is chosen by
                    // the return value of WinDoWorkSave.
                    if (System.IO.File.Exists(fileName))
                    {
                        frmConfirm = new frmMessage("0372", "5", "2", "Thông báo");
                        frmConfirm.ShowDialog();
                        if (frmConfirm.Yes)
                        {
                            if (WinDoWorkEvent.WinDoWorkSave(winFpSpread))
                                frmResult = new frmMessage("0370", "3", "1", "Thông báo");
                            else
                                frmResult = new frmMessage("0003", "3", "1", "Thông báo");
                            frmResult.ShowDialog();
                        }
                    }
                    else
                    {
                        if (WinDoWorkEvent.WinDoWorkSave(winFpSpread))
                            frmResult = new frmMessage("0370", "3", "1", "Thông báo");
                        else
                            frmResult = new frmMessage("0003", "3", "1", "Thông báo");
                        frmResult.ShowDialog();
                    }
                    // Restoring "Q" here leaves the period type as it was for the rest of the form
                    // after a normal run.
                    WinSettings.TTPeriodInfo.KieuKy = "Q";
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

        }

        /// <summary>
        /// Tam luu cell cuoi
        /// </summary>
        private void SetActiveCellToObject(int sheetIndex)
        {
            // Stores the zero-based row and column of a sheet's active cell in its SheetInfos
            // entry, so GetActiveCellFromObject can return them later.
            WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].ActiveRowIndex = winFpSpread.Sheets[sheetIndex].ActiveCell.Row.Index;
            WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].ActiveColIndex = winFpSpread.Sheets[sheetIndex].ActiveCell.Column.Index;
        }
        private int[] GetActiveCellFromObject(int sheetIndex)
        {
            // The pair is returned as { row, column }, in the zero-based form
            // SetActiveCellToObject stored.
            return new int[] { WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].ActiveRowIndex, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].ActiveColIndex };
        }


        private void winFpSpread_DialogKey(object sender, DialogKeyEventArgs e)
        {

        }

        private void winFpSpread_TopChange(object sender, TopChangeEventArgs e)
        {
        }

        private void frmWinToKhai_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Removing the handler before adding it keeps exactly one KeyDown subscription,
            // however many KeyPress events arrive, so KeyDown does not run several times per key.
            this.KeyDown -= new KeyEventHandler(frmWinToKhai_KeyDown);
            this.KeyDown += new KeyEventHandler(frmWinToKhai_KeyDown);
        }

        /// <summary>
        /// Turns off edit mode on Ctrl+PageDown and Ctrl+PageUp. It moves the active cell one row
        /// for Down and Up, but only while the current row is above 0 and below NonEmptyRowCount.
        /// </summary>
        private void frmWinToKhai_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if ((e.Control && e.KeyCode == Keys.Next) || (e.Control && e.KeyCode == Keys.Prior))
                {
                    winFpSpread.EditMode = false;
                }
                // With NonEmptyRowCount 30, Down moves from rows 1 to 29; row 0 and rows from 30
                // on are left alone.
                if (e.KeyCode == System.Windows.Forms.Keys.Down)
                    if (winFpSpread.ActiveSheet.ActiveCell.Row.Index > 0 && winFpSpread.ActiveSheet.ActiveCell.Row.Index < winFpSpread.ActiveSheet.NonEmptyRowCount)
                    {
                        winFpSpread.ActiveSheet.SetActiveCell(winFpSpread.ActiveSheet.ActiveCell.Row.Index + 1, winFpSpread.ActiveSheet.ActiveCell.Column.Index);
                    }

                if (e.KeyCode == System.Windows.Forms.Keys.Up)
                    if (winFpSpread.ActiveSheet.ActiveCell.Row.Index > 0 && winFpSpread.ActiveSheet.ActiveCell.Row.Index < winFpSpread.ActiveSheet.NonEmptyRowCount)
                    {
                        winFpSpread.ActiveSheet.SetActiveCell(winFpSpread.ActiveSheet.ActiveCell.Row.Index - 1, winFpSpread.ActiveSheet.ActiveCell.Column.Index);
                    }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        //Bao thay doi file
        private void frmWinToKhai_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The prompt appears only when data changed, the menu is not "57" and isDeleteEvent is
            // false. Yes saves through cmdSave_Click and then lets the form close, Cancel aborts
            // the close, and any other answer discards the changes and closes.
            if (isDataChanged && !WinSettings.MenuID.Equals("57") && !isDeleteEvent)
            {
                frmMessage frm = new frmMessage("0013", "6", "2", "Cảnh báo");
                frm.ShowDialog();
                if (frm.Yes == true)
                {
                    //Khi quyet dinh luu thi luu lai truoc khi dong de tinh cac chi tieu
                    cmdSave_Click(sender, e);
                    isDataChanged = false;
                    isDataChangedCallTHKhbs = false;
                }
                else if (frm.Cancel == true)
                {
                    e.Cancel = true;
                    frm.Hide();
                }
                else
                {
                    isDataChanged = false;
                    isDataChangedCallTHKhbs = false;
                }
            }
        }

        /// <summary>
        /// Records the current active cell on every mouse move. For menu "A4" it also publishes
        /// that cell in dicVar under "CELL_CURRENT".
        /// </summary>
        private void winFpSpread_MouseMove(object sender, MouseEventArgs e)
        {
            cellActiveWhileTab = winFpSpread.ActiveSheet.ActiveCell;
            if (WinSettings.MenuID == "A4")
            {
                // Dictionary.Add throws on an existing key, so any previous entry is removed
                // first.
                if (WinSettings.TTPeriodInfo.dicVar.ContainsKey("CELL_CURRENT"))
                    WinSettings.TTPeriodInfo.dicVar.Remove("CELL_CURRENT");
                WinSettings.TTPeriodInfo.dicVar.Add("CELL_CURRENT", cellActiveWhileTab);
            }
        }

        /// <summary>
        /// Rebuilds the second-level tax office combo from the office chosen in cbbCQTCuc, but only
        /// while panelCQT is visible.
        /// </summary>
        private void cbbCQTCuc_SelectedValueChanged(object sender, EventArgs e)
        {
            try
            {
                //Lấy lại mã thuế cấp cục
                if (panelCQT.Visible)
                {
                    string key = "";
                    // A null SelectedValue throws here, and the catch below logs it, leaving
                    // cbbCQTChiCuc as it was.
                    key = cbbCQTCuc.SelectedValue.ToString();
                    Dictionary<string, string> dicCQT = new Dictionary<string, string>();
                    // The blank pair is added first, so the rebuilt list starts with an empty
                    // choice ahead of the offices returned for the key.
                    HTKKFile.AddOrUpdateDicStr(dicCQT, "", "");
                    foreach (KeyValuePair<string, string> o in HTKKWinDictionaryDiaDanh.getCoQuanThueQuanLybyMaCoQuanThueCapCuc(key))
                    {
                        HTKKFile.AddOrUpdateDicStr(dicCQT, o.Key, o.Value);
                    }
                    // The combo binds to the dictionary's KeyValuePair items, showing Value and
                    // returning Key as the selected value.
                    cbbCQTChiCuc.DataSource = new BindingSource(dicCQT, null);
                    cbbCQTChiCuc.DisplayMember = "Value";
                    cbbCQTChiCuc.ValueMember = "Key";
                    cbbCQTChiCuc.Refresh();
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Collects formulas on the last sheet that refer to row iRow of sheet sheetIndex. The
        /// result maps each one-based row of the last sheet to its formulas in columns 0, 1 and 2.
        /// </summary>
        private Dictionary<int, List<string>> saveHeaderIfDeleteF6F8(FpSpread winFpSpread, HTKKCMCToKhaiInfo ToKhaiInfo, int sheetIndex, int iRow)
        {
            SheetView ViewSheetHeader = winFpSpread.Sheets[winFpSpread.Sheets.Count - 1];
            HTKKCMCSheetInfo SheetInfoHeader = ToKhaiInfo.SheetInfos[ToKhaiInfo.SheetInfos.Count - 1];
            int RowStart = 12;
            int nRow = ViewSheetHeader.NonEmptyRowCount;
            Dictionary<int, List<string>> dic = new Dictionary<int, List<string>>();
            // ArrayCellId returns the position with the column first and the row second, which is
            // why index 1 is used as the row and index 0 as the column.
            int[] ArrRow = TAX.HTKK.Business.GeneralFunctions.ArrayCellId("BA_1");
            string value1 = ViewSheetHeader.Cells[ArrRow[1], ArrRow[0]].Text.Trim();
            // Unless that cell reads exactly "1" after trimming, nothing is collected and an empty
            // dictionary comes back.
            if (value1 != "1")
            {
                return dic;
            }
            // i is a one-based row, read as i - 1. The scan starts at row 12 and includes
            // NonEmptyRowCount, so with NonEmptyRowCount 20 it checks one-based rows 12 to 20.
            for (int i = RowStart; i <= nRow; i++)
            {


                string strFormula = ViewSheetHeader.Cells[i - 1, 0].Formula;
                if (string.IsNullOrEmpty(strFormula))
                    continue;
                // The resolved reference is split on '#' into exactly three parts: a sheet name, a
                // row number and column letters. Any other shape is skipped.
                string[] ValidFormula = TAX.HTKK.Business.GeneralFunctions.GetCellValild(strFormula).Split(new char[] { '#' });
                // Only references to the given sheet count, and only while that sheet is visible.
                if (ValidFormula.Length == 3 && winFpSpread.Sheets[sheetIndex].SheetName
                    == ValidFormula[0] && winFpSpread.Sheets[sheetIndex].Visible)
                {
                    int iCol = HTKKFile.ColumnLettersToIndex(ValidFormula[2]);
                    // int.Parse throws on a non-numeric row part. Nothing here catches it, so the
                    // exception reaches the caller.
                    int iRowOld = int.Parse(ValidFormula[1]);

                    // Example: with iRow 20 and a column-0 formula resolving to the target sheet's
                    // name, "20" and some column, the formulas of that row's columns 0 to 2 are
                    // stored under its one-based number. Each i is visited once, so Add never
                    // meets a duplicate key.
                    if (iRow == iRowOld)
                    {
                        List<string> listTmp = new List<string>();
                        string strFormula1 = ViewSheetHeader.Cells[i - 1, 1].Formula;
                        string strFormula2 = ViewSheetHeader.Cells[i - 1, 2].Formula;
                        listTmp.Add(strFormula);
                        listTmp.Add(strFormula1);
                        listTmp.Add(strFormula2);
                        dic.Add(i, listTmp);
                    }

                }
            }

            return dic;
        }

        /// <summary>
        /// Writes back formulas captured by saveHeaderIfDeleteF6F8 onto the last sheet. Each key is
        /// a one-based row, written at key - 1, and its three formulas go to columns 0, 1 and 2.
        /// </summary>
        private void revertHeaderIfDeleteF6(FpSpread winFpSpread, HTKKCMCToKhaiInfo ToKhaiInfo, int sheetIndex, Dictionary<int, List<string>> dic)
        {
            // An empty dictionary, such as the one returned when the flag cell is not "1", leaves
            // the sheet untouched.
            if (dic.Count == 0) return;
            SheetView ViewSheetHeader = winFpSpread.Sheets[winFpSpread.Sheets.Count - 1];
            HTKKCMCSheetInfo SheetInfoHeader = ToKhaiInfo.SheetInfos[ToKhaiInfo.SheetInfos.Count - 1];
            int iRow;
            foreach (KeyValuePair<int, List<string>> t in dic)
            {
                iRow = t.Key;
                // Entries without exactly three formulas are skipped, so a partial entry never
                // fills only some of the columns.
                if (t.Value.Count != 3) continue;
                ViewSheetHeader.Cells[iRow - 1, 0].Formula = t.Value[0];
                ViewSheetHeader.Cells[iRow - 1, 1].Formula = t.Value[1];
                ViewSheetHeader.Cells[iRow - 1, 2].Formula = t.Value[2];


            }
        }
    }
}
