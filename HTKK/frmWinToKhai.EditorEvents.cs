/*
 * Handles the editing events of the winFpSpread grid and sets up the form's toolbar buttons. Typed
 * edits and combo selections are checked against the declaration metadata in
 * WinSettings.ToKhaiInfo, which supplies control types, defaults and table row ranges from sheet
 * static cells, table header and footer cells, and row templates. Blank type "16" cells get
 * defaults, failing type "14" date text is cleared, and a combo value already used in another row
 * of the same table is rejected; every edit is then passed to cellChange and WinDoWorkEvent. Grid
 * calls use 0-based rows and columns while the metadata is 1-based, so many lines add or subtract
 * 1. The search button filters rows or steps through matches, and LoadButton sets button
 * visibility from Button.XML by menu ID.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// Runs on each edit of a grid cell. It clears the cell's formula, marks the data as
        /// changed, then looks up the cell's metadata in this order: sheet static cells; otherwise
        /// the table under the active cell, trying its header static cells, then its footer static
        /// cells, then its data-row templates. Control type "16" gets a default when blank, and
        /// control type "14" is emptied when its text fails the date check. It always ends by
        /// calling cellChange and WinDoWorkEvent.CellEditchange.
        /// </summary>
        private void winFpSpread_editchange(object sender, EditorNotifyEventArgs e)
        {
            // Clearing the formula makes the typed entry the cell's own content instead of a
            // formula result.
            winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Formula = "";
            string cellText = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
            isDataChanged = true;
            HTKKCMCCellInfo staticCell = WinFnProcess.GetStaticCell(e.Row, e.Column, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].StaticCells);
            // isDataChangedCallTHKhbs is set on every sheet except the second-to-last and
            // third-to-last; with 5 sheets, edits on sheets 2 and 3 leave it untouched.
            if (winFpSpread.ActiveSheetIndex != winFpSpread.Sheets.Count - 2 && winFpSpread.ActiveSheetIndex != winFpSpread.Sheets.Count - 3)
            {
                isDataChangedCallTHKhbs = true;
            }
            if (staticCell != null)
            {
                // A blank cell of this type gets the configured DefaultValue, or "0" when none is
                // set, so it is not left empty.
                if (staticCell.Controltype == "16")
                {
                    if (string.IsNullOrEmpty(ConvertHelpers.ConvertToString(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value)))
                    {
                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = ((!string.IsNullOrEmpty(staticCell.DefaultValue)) ? staticCell.DefaultValue : "0");
                    }
                }
                else if (staticCell.Controltype == "14")
                {
                    // Only this sheet-level branch strips "//" first. Text with exactly two
                    // slashes is rejoined as third+second+first with dots removed, e.g. "1/2/3"
                    // becomes "321" and "1.5/2/3" becomes "3215"; any other shape gives an empty
                    // string. When ConvertToInt yields 0 for that string and it is not literally
                    // "0", the cell value is emptied.
                    cellText = cellText.Replace("//", "");
                    string reversedDate = (cellText.Count((char f) => f == '/') == 2) ? (cellText.Split('/')[2] + cellText.Split('/')[1] + cellText.Split('/')[0]) : "";
                    reversedDate = reversedDate.Replace(".", "");
                    if (ConvertHelpers.ConvertToInt(reversedDate) == 0 && !reversedDate.Equals("0"))
                    {
                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value = "";
                    }
                }
            }
            else
            {
                // The table lookup is 1-based and uses the grid's active row and column rather
                // than e.Row and e.Column; a negative index means the cell is in no table, and no
                // further checks run.
                int tableIndex = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].GetTableIndex(winFpSpread.ActiveSheet.ActiveRow.Index + 1, winFpSpread.ActiveSheet.ActiveColumn.Index + 1);
                if (tableIndex >= 0)
                {
                    HTKKCMCTableInfo tableInfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[tableIndex];
                    // Header static cells follow the same rules as sheet static cells, except that
                    // date text is not stripped of "//" before the check.
                    staticCell = WinFnProcess.GetStaticCell(e.Row, e.Column, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[tableIndex].Header.StaticCells);
                    if (staticCell != null)
                    {
                        if (staticCell.Controltype == "16")
                        {
                            if (string.IsNullOrEmpty(ConvertHelpers.ConvertToString(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value)))
                            {
                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = ((!string.IsNullOrEmpty(staticCell.DefaultValue)) ? staticCell.DefaultValue : "0");
                            }
                        }
                        else if (staticCell.Controltype == "14")
                        {
                            // Same date check as above, applied to the unstripped text.
                            string reversedDate = (cellText.Count((char f) => f == '/') == 2) ? (cellText.Split('/')[2] + cellText.Split('/')[1] + cellText.Split('/')[0]) : "";
                            reversedDate = reversedDate.Replace(".", "");
                            if (ConvertHelpers.ConvertToInt(reversedDate) == 0 && !reversedDate.Equals("0"))
                            {
                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value = "";
                            }
                        }
                    }
                    else
                    {
                        // Footer cells are tried only when no header static cell matched. For a
                        // blank type "16" footer cell, the default goes into staticCell.Value on
                        // the metadata object, not into the grid cell.
                        staticCell = WinFnProcess.GetStaticCell(e.Row, e.Column, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[tableIndex].Footer.StaticCells);
                        if (staticCell != null)
                        {
                            if (staticCell.Controltype == "16")
                            {
                                if (string.IsNullOrEmpty(ConvertHelpers.ConvertToString(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value)))
                                {
                                    staticCell.Value = ((!string.IsNullOrEmpty(staticCell.DefaultValue)) ? staticCell.DefaultValue : "0");
                                }
                            }
                            else if (staticCell.Controltype == "14")
                            {
                                string reversedDate = (cellText.Count((char f) => f == '/') == 2) ? (cellText.Split('/')[2] + cellText.Split('/')[1] + cellText.Split('/')[0]) : "";
                                reversedDate = reversedDate.Replace(".", "");
                                if (ConvertHelpers.ConvertToInt(reversedDate) == 0 && !reversedDate.Equals("0"))
                                {
                                    winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value = "";
                                }
                            }
                        }
                        // With DataLocationTemplateRowStart 10 and 3 entries in RowsValues, edited
                        // 1-based rows 10 through 13 pass. This check runs whether or not a footer
                        // static cell was found.
                        if (e.Row + 1 >= tableInfo.Location.DataLocationTemplateRowStart && e.Row + 1 <= tableInfo.Location.DataLocationTemplateRowStart + tableInfo.RowsValues.Count)
                        {
                            // Every row template whose 1-based ColIndex matches the edited column
                            // is applied; the loop does not stop at the first match.
                            for (int i = 0; i < tableInfo.RowsInfo.Cells.Count; i++)
                            {
                                if (tableInfo.RowsInfo.Cells[i].CellTemplate.ColIndex != e.Column + 1)
                                {
                                    continue;
                                }
                                if (tableInfo.RowsInfo.Cells[i].Controltype == "16")
                                {
                                    if (string.IsNullOrEmpty(ConvertHelpers.ConvertToString(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value)))
                                    {
                                        // The row-template default is written to the cell's Value,
                                        // whereas the static-cell branches write Text.
                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value = ((!string.IsNullOrEmpty(tableInfo.RowsInfo.Cells[i].DefaultValue)) ? tableInfo.RowsInfo.Cells[i].DefaultValue : "0");
                                    }
                                }
                                else if (tableInfo.RowsInfo.Cells[i].Controltype == "14")
                                {
                                    string reversedDate = (cellText.Count((char f) => f == '/') == 2) ? (cellText.Split('/')[2] + cellText.Split('/')[1] + cellText.Split('/')[0]) : "";
                                    reversedDate = reversedDate.Replace(".", "");
                                    if (ConvertHelpers.ConvertToInt(reversedDate) == 0 && !reversedDate.Equals("0"))
                                    {
                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value = "";
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // These calls run for every edit, even when no metadata matched; WinDoWorkEvent
            // receives 1-based coordinates.
            cellChange(e.Row, e.Column);
            WinDoWorkEvent.CellEditchange(winFpSpread, winFpSpread.ActiveSheetIndex, e.Row + 1, e.Column + 1);
        }

        /// <summary>
        /// Runs when a combo list closes. Empty cell text skips all processing. Otherwise
        /// cellChange runs, and under MenuID "G9" focus moves to column 0 of the active row. Any
        /// exception is logged and swallowed.
        /// </summary>
        private void winFpSpread_ComboCloseUp(object sender, EditorNotifyEventArgs e)
        {
            if (string.IsNullOrEmpty(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text))
            {
                return;
            }
            try
            {
                cellChange(e.Row, e.Column);
                if (WinSettings.MenuID == "G9")
                {
                    winFpSpread.ActiveSheet.SetActiveCell(winFpSpread.ActiveSheet.ActiveRow.Index, 0);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Runs when a combo selection changes. It skips a repeat of the last value seen for the
        /// cell and skips sheet static cells. Then, by the table cell's control type, it looks on
        /// sheet 0 for the same value in another row of the related table; on a match it blanks the
        /// cell and its paired column and shows a message. Exceptions, such as a null cell Value or
        /// a table name that Find does not return, are caught and logged.
        /// </summary>
        private void winFpSpread_ComboSelChange(object sender, EditorNotifyEventArgs e)
        {
            if (string.IsNullOrEmpty(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text))
            {
                return;
            }
            try
            {
                string oldSelectedValue = "";
                // The key joins the row and column numbers as text, e.g. row 4, column 7 gives
                // "47". When the key is missing, oldSelectedValue is left null.
                selectValueOld.TryGetValue(e.Row + e.Column.ToString(), out oldSelectedValue);
                // Reselecting the stored value ends here, except under menuID "91" and "79", where
                // the checks run again on every selection.
                if (oldSelectedValue == winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text && WinSettings.TTPeriodInfo.menuID != "91" && WinSettings.TTPeriodInfo.menuID != "79")
                {
                    return;
                }
                // The new text is stored before the checks below, so a value blanked by a
                // duplicate check still counts as the last one seen.
                HTKKFile.AddOrUpdateDicStr(selectValueOld, e.Row + e.Column.ToString(), winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text);
                if (WinFnProcess.GetStaticCell(e.Row, e.Column, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].StaticCells) != null)
                {
                    return;
                }
                // The metadata lookup is 1-based, hence the +1 on row and column.
                HTKKCMCTableCellInfo tableCellInfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].GetTableCellInfo(e.Row + 1, e.Column + 1);
                if (tableCellInfo.Controltype == "39")
                {
                    // This branch and the ones below always work on sheet 0, whatever sheet is
                    // active. They compare the edited cell's Value string with each row's Text.
                    SheetView sheetView = winFpSpread.Sheets[0];
                    string selectedValue = sheetView.Cells[e.Row, e.Column].Value.ToString();
                    string[] tableNames = new string[4]
                    {
                        "01_TTDB_I",
                        "01_TTDB_III_A",
                        "01_TTDB_III_B",
                        "01_TTDB_III_C"
                    };
                    // Reads 0-based row 33 in column N; a null value converts to false.
                    // ColumnLettersToIndex gives a 1-based column number, so each use subtracts 1.
                    // When the value is true, column AD of the edited row is set to "0".
                    bool flag = Convert.ToBoolean(sheetView.Cells[33, HTKKFile.ColumnLettersToIndex("N") - 1].Value);
                    if (flag)
                    {
                        sheetView.Cells[e.Row, HTKKFile.ColumnLettersToIndex("AD") - 1].Text = "0";
                    }
                    // Each named table is scanned over its 1-based data rows from start to
                    // start+count-1; start 20 with 5 rows scans rows 20 through 24. A match counts
                    // only when it is in another row and the edited row lies inside that same
                    // table. The break ends the scan of the current table only, so the remaining
                    // tables are still scanned.
                    for (int i = 0; i < tableNames.Length; i++)
                    {
                        string tableName = tableNames[i];
                        HTKKCMCToKhaiInfo toKhaiInfo = WinSettings.ToKhaiInfo;
                        HTKKCMCSheetInfo sheetInfo = toKhaiInfo.SheetInfos[0];
                        List<HTKKCMCTableInfo> tables = sheetInfo.Tables;
                        HTKKCMCTableInfo tableInfo = tables.Find((HTKKCMCTableInfo f) => f.iTableName == tableName);
                        int dataLocationTemplateRowStart = tableInfo.Location.DataLocationTemplateRowStart;
                        int dataRowEnd = dataLocationTemplateRowStart + tableInfo.RowsValues.Count - 1;
                        string rowValue = string.Empty;
                        for (int rowNumber = dataLocationTemplateRowStart; rowNumber <= dataRowEnd; rowNumber++)
                        {
                            // The grid row index is the 1-based row number minus 1.
                            rowValue = sheetView.Cells[rowNumber - 1, e.Column].Text;
                            if (rowValue.Equals(selectedValue) && rowNumber - 1 != e.Row && e.Row + 1 >= dataLocationTemplateRowStart && e.Row + 1 <= dataRowEnd)
                            {
                                sheetView.Cells[e.Row, e.Column].Text = "";
                                // The paired column named by indexColumnSelectedValue is blanked
                                // together with the combo cell.
                                sheetView.Cells[e.Row, HTKKFile.ColumnLettersToIndex(tableCellInfo.indexColumnSelectedValue) - 1].Text = "";
                                new frmMessage("0261", "3", "1", "Thông báo").ShowDialog();
                                break;
                            }
                        }
                    }
                }
                // Types "58" and "43" scan only the first table of sheet 0 and do not check that
                // the edited row lies inside it. On a match they show the message first, then
                // blank the cell, its paired column and column AA.
                if (tableCellInfo.Controltype == "58")
                {
                    HTKKCMCToKhaiInfo toKhaiInfo = WinSettings.ToKhaiInfo;
                    SheetView sheetView = winFpSpread.Sheets[0];
                    string selectedValue = sheetView.Cells[e.Row, e.Column].Value.ToString();
                    HTKKCMCSheetInfo sheetInfo = toKhaiInfo.SheetInfos[0];
                    HTKKCMCTableInfo tableInfo = sheetInfo.Tables[0];
                    int dataLocationTemplateRowStart = tableInfo.Location.DataLocationTemplateRowStart;
                    int dataRowEnd = dataLocationTemplateRowStart + tableInfo.RowsValues.Count - 1;
                    string rowValue = string.Empty;
                    for (int rowNumber = dataLocationTemplateRowStart; rowNumber <= dataRowEnd; rowNumber++)
                    {
                        rowValue = sheetView.Cells[rowNumber - 1, e.Column].Text;
                        if (rowValue.Equals(selectedValue) && rowNumber - 1 != e.Row)
                        {
                            new frmMessage("0445", "3", "1", "Thông báo").ShowDialog();
                            sheetView.Cells[e.Row, e.Column].Text = "";
                            sheetView.Cells[e.Row, HTKKFile.ColumnLettersToIndex(tableCellInfo.indexColumnSelectedValue) - 1].Text = "";
                            sheetView.Cells[e.Row, HTKKFile.ColumnLettersToIndex("AA") - 1].Text = "";
                            break;
                        }
                    }
                }
                if (tableCellInfo.Controltype == "43")
                {
                    HTKKCMCToKhaiInfo toKhaiInfo = WinSettings.ToKhaiInfo;
                    SheetView sheetView = winFpSpread.Sheets[0];
                    string selectedValue = sheetView.Cells[e.Row, e.Column].Value.ToString();
                    HTKKCMCSheetInfo sheetInfo = toKhaiInfo.SheetInfos[0];
                    HTKKCMCTableInfo tableInfo = sheetInfo.Tables[0];
                    int dataLocationTemplateRowStart = tableInfo.Location.DataLocationTemplateRowStart;
                    int dataRowEnd = dataLocationTemplateRowStart + tableInfo.RowsValues.Count - 1;
                    string rowValue = string.Empty;
                    for (int rowNumber = dataLocationTemplateRowStart; rowNumber <= dataRowEnd; rowNumber++)
                    {
                        rowValue = sheetView.Cells[rowNumber - 1, e.Column].Text;
                        if (rowValue.Equals(selectedValue) && rowNumber - 1 != e.Row)
                        {
                            new frmMessage("0445", "3", "1", "Thông báo").ShowDialog();
                            sheetView.Cells[e.Row, e.Column].Text = "";
                            sheetView.Cells[e.Row, HTKKFile.ColumnLettersToIndex(tableCellInfo.indexColumnSelectedValue) - 1].Text = "";
                            sheetView.Cells[e.Row, HTKKFile.ColumnLettersToIndex("AA") - 1].Text = "";
                            break;
                        }
                    }
                }
                // Same scan as type "39", over the single table "01_TTDB_II" and without touching
                // column AD.
                if (tableCellInfo.Controltype == "42")
                {
                    SheetView sheetView = winFpSpread.Sheets[0];
                    string selectedValue = sheetView.Cells[e.Row, e.Column].Value.ToString();
                    string[] tableNames = new string[1]
                    {
                        "01_TTDB_II"
                    };
                    for (int i = 0; i < tableNames.Length; i++)
                    {
                        string tableName = tableNames[i];
                        HTKKCMCToKhaiInfo toKhaiInfo = WinSettings.ToKhaiInfo;
                        HTKKCMCSheetInfo sheetInfo = toKhaiInfo.SheetInfos[0];
                        List<HTKKCMCTableInfo> tables = sheetInfo.Tables;
                        HTKKCMCTableInfo tableInfo = tables.Find((HTKKCMCTableInfo f) => f.iTableName == tableName);
                        int dataLocationTemplateRowStart = tableInfo.Location.DataLocationTemplateRowStart;
                        int dataRowEnd = dataLocationTemplateRowStart + tableInfo.RowsValues.Count - 1;
                        string rowValue = string.Empty;
                        for (int rowNumber = dataLocationTemplateRowStart; rowNumber <= dataRowEnd; rowNumber++)
                        {
                            rowValue = sheetView.Cells[rowNumber - 1, e.Column].Text;
                            if (rowValue.Equals(selectedValue) && rowNumber - 1 != e.Row && e.Row + 1 >= dataLocationTemplateRowStart && e.Row + 1 <= dataRowEnd)
                            {
                                new frmMessage("0261", "3", "1", "Thông báo").ShowDialog();
                                sheetView.Cells[e.Row, e.Column].Text = "";
                                sheetView.Cells[e.Row, HTKKFile.ColumnLettersToIndex(tableCellInfo.indexColumnSelectedValue) - 1].Text = "";
                                break;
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

        private void winFpSpread_ComboCloseDown(object sender, EditorNotifyEventArgs e)
        {
        }

        /// <summary>
        /// Forwards a click only when the cell's type is exactly ButtonCellType or
        /// CheckBoxCellType; subclasses fail the GetType comparison. The coordinates passed on are
        /// 0-based, unlike those given to CellEditchange.
        /// </summary>
        private void winFpSpread_ButtonClicked(object sender, EditorNotifyEventArgs e)
        {
            ButtonCellType buttonCellType = new ButtonCellType();
            CheckBoxCellType checkBoxCellType = new CheckBoxCellType();
            if (winFpSpread.ActiveSheet.Cells[e.Row, e.Column].CellType.GetType() == buttonCellType.GetType() || winFpSpread.ActiveSheet.Cells[e.Row, e.Column].CellType.GetType() == checkBoxCellType.GetType())
            {
                WinDoWorkEvent.ButtonClick(winFpSpread, e.Row, e.Column);
            }
        }

        /// <summary>
        /// Search button handler. Under MenuID "G2" it filters the table by hiding rows that do not
        /// match. For other menus it moves to the next match of txtTimKiem in the column chosen in
        /// cbbTimKiem, and each click resumes from the row after the previous hit.
        /// </summary>
        private void btnTimKiem_Click(object sender, EventArgs e)
        {
            if (WinSettings.MenuID.Equals("G2"))
            {
                string maCQTCuc = "";
                string maCQTChiCuc = "";
                string searchColumnText = "";
                string searchText = "";
                int rowCount = 0;
                int activeSheetIndex = winFpSpread.ActiveSheetIndex;
                // The rows to filter start at grid row startRowTimKiemDADT, and there are as many
                // of them as table 0 of the active sheet holds in RowsValues.
                rowCount = WinSettings.ToKhaiInfo.SheetInfos[activeSheetIndex].Tables[0].RowsValues.Count;
                totalRow = startRowTimKiemDADT + rowCount;
                maCQTCuc = cbbCQTCuc.SelectedValue.ToString();
                if (!maCQTCuc.Equals(""))
                {
                    // The second-level code is read only when the first-level one is set, so a
                    // blank cbbCQTCuc also leaves maCQTChiCuc empty.
                    maCQTChiCuc = cbbCQTChiCuc.SelectedValue.ToString();
                }
                searchText = txtTimKiem.Text.Trim();
                // Every row is shown first, so each search filters the full list rather than the
                // previous result.
                for (int i = 0; i < rowCount; i++)
                {
                    winFpSpread.Sheets[activeSheetIndex].Rows[startRowTimKiemDADT + i].Visible = true;
                }
                // Column W must equal the cbbCQTCuc code and, when one is set, column X must equal
                // the cbbCQTChiCuc code. Among the rows that pass, a row is hidden when the search
                // text is non-empty and not contained, case-sensitively, in the chosen column. An
                // empty search text keeps every row that passes the code filters.
                if (!maCQTCuc.Equals("") && !maCQTChiCuc.Equals(""))
                {
                    for (int j = 0; j < rowCount; j++)
                    {
                        string rowMaCQTCuc = "";
                        string rowMaCQTChiCuc = "";
                        rowMaCQTCuc = winFpSpread.Sheets[activeSheetIndex].Cells[startRowTimKiemDADT + j, HTKKFile.ColumnLettersToIndex("W") - 1].Text;
                        rowMaCQTChiCuc = winFpSpread.Sheets[activeSheetIndex].Cells[startRowTimKiemDADT + j, HTKKFile.ColumnLettersToIndex("X") - 1].Text;
                        // dicTimKiemValue maps the cbbTimKiem text to a 1-based column number.
                        searchColumnText = winFpSpread.Sheets[activeSheetIndex].Cells[startRowTimKiemDADT + j, dicTimKiemValue[cbbTimKiem.Text] - 1].Text;
                        if (!maCQTCuc.Equals(rowMaCQTCuc) || !maCQTChiCuc.Equals(rowMaCQTChiCuc))
                        {
                            winFpSpread.Sheets[activeSheetIndex].Rows[startRowTimKiemDADT + j].Visible = false;
                        }
                        else if (!searchText.Equals("") && !searchColumnText.Contains(searchText))
                        {
                            winFpSpread.Sheets[activeSheetIndex].Rows[startRowTimKiemDADT + j].Visible = false;
                        }
                    }
                }
                else if (!maCQTCuc.Equals(""))
                {
                    for (int j = 0; j < rowCount; j++)
                    {
                        string rowMaCQTCuc = "";
                        string rowMaCQTChiCuc = "";
                        rowMaCQTCuc = winFpSpread.Sheets[activeSheetIndex].Cells[startRowTimKiemDADT + j, HTKKFile.ColumnLettersToIndex("W") - 1].Text;
                        rowMaCQTChiCuc = winFpSpread.Sheets[activeSheetIndex].Cells[startRowTimKiemDADT + j, HTKKFile.ColumnLettersToIndex("X") - 1].Text;
                        searchColumnText = winFpSpread.Sheets[activeSheetIndex].Cells[startRowTimKiemDADT + j, dicTimKiemValue[cbbTimKiem.Text] - 1].Text;
                        if (!maCQTCuc.Equals(rowMaCQTCuc))
                        {
                            winFpSpread.Sheets[activeSheetIndex].Rows[startRowTimKiemDADT + j].Visible = false;
                        }
                        else if (!searchText.Equals("") && !searchColumnText.Contains(searchText))
                        {
                            winFpSpread.Sheets[activeSheetIndex].Rows[startRowTimKiemDADT + j].Visible = false;
                        }
                    }
                }
                else if (!maCQTChiCuc.Equals(""))
                {
                    for (int j = 0; j < rowCount; j++)
                    {
                        string rowMaCQTCuc = "";
                        string rowMaCQTChiCuc = "";
                        rowMaCQTCuc = winFpSpread.Sheets[activeSheetIndex].Cells[startRowTimKiemDADT + j, HTKKFile.ColumnLettersToIndex("W") - 1].Text;
                        rowMaCQTChiCuc = winFpSpread.Sheets[activeSheetIndex].Cells[startRowTimKiemDADT + j, HTKKFile.ColumnLettersToIndex("X") - 1].Text;
                        searchColumnText = winFpSpread.Sheets[activeSheetIndex].Cells[startRowTimKiemDADT + j, dicTimKiemValue[cbbTimKiem.Text] - 1].Text;
                        if (!maCQTChiCuc.Equals(rowMaCQTChiCuc))
                        {
                            winFpSpread.Sheets[activeSheetIndex].Rows[startRowTimKiemDADT + j].Visible = false;
                        }
                        else if (!searchText.Equals("") && !searchColumnText.Contains(searchText))
                        {
                            winFpSpread.Sheets[activeSheetIndex].Rows[startRowTimKiemDADT + j].Visible = false;
                        }
                    }
                }
                else
                {
                    // With no code filter, only the text match decides visibility.
                    for (int j = 0; j < rowCount; j++)
                    {
                        searchColumnText = winFpSpread.Sheets[activeSheetIndex].Cells[startRowTimKiemDADT + j, dicTimKiemValue[cbbTimKiem.Text] - 1].Text;
                        if (!searchText.Equals("") && !searchColumnText.Contains(searchText))
                        {
                            winFpSpread.Sheets[activeSheetIndex].Rows[startRowTimKiemDADT + j].Visible = false;
                        }
                    }
                }
            }
            else if (HTKKFormater.isNullString(txtTimKiem.Text))
            {
                new frmMessage("0160", "3", "1", "Thông báo").ShowDialog();
            }
            else
            {
                int rowCount = 0;
                int activeSheetIndex = winFpSpread.ActiveSheetIndex;
                rowCount = WinSettings.ToKhaiInfo.SheetInfos[activeSheetIndex].Tables[0].RowsValues.Count;
                // totalRow sets the search span: Search covers rows index through index + totalRow
                // in a single column.
                totalRow = startRowTimKiem + rowCount;
                int row = 0;
                int column = 0;
                string result = "";
                winFpSpread.Sheets[activeSheetIndex].ClearSelection();
                // The search runs from row index onward in one column; a row above -1 means a hit.
                result = winFpSpread.Search(activeSheetIndex, txtTimKiem.Text.Trim(), false, false, false, false, index, dicTimKiemValue[cbbTimKiem.Text] - 1, index + totalRow, dicTimKiemValue[cbbTimKiem.Text] - 1, ref row, ref column);
                if (row > -1)
                {
                    ar = winFpSpread.Sheets[activeSheetIndex].Rows[row];
                    // index moves past the hit, so the next click finds the following match. The
                    // hit row's STT column becomes active, the selection spans as many columns as
                    // the first entry of RowsValues has values, and the view scrolls to that row.
                    index = row + 1;
                    winFpSpread.Sheets[activeSheetIndex].SetActiveCell(row, WinSettings.ToKhaiInfo.SheetInfos[activeSheetIndex].Tables[0].iColumnSTT - 1);
                    winFpSpread.Sheets[activeSheetIndex].AddSelection(row, WinSettings.ToKhaiInfo.SheetInfos[activeSheetIndex].Tables[0].iColumnSTT - 1, 1, WinSettings.ToKhaiInfo.SheetInfos[activeSheetIndex].Tables[0].RowsValues[0].RowValue.Count);
                    winFpSpread.SetViewportTopRow(0, row);
                }
                else if (index > 21)
                {
                    frmMessage frmMessage = new frmMessage("0459", "5", "2", "Thông báo");
                    frmMessage.ShowDialog();
                    if (frmMessage.Yes)
                    {
                        winFpSpread.Sheets[activeSheetIndex].ClearSelection();
                        index = 21;
                        btnTimKiem_Click(sender, e);
                    }
                }
                else
                {
                    // A search from row 21 found nothing, so the message is shown and index stays
                    // at 21 for the next click.
                    new frmMessage("0160", "3", "", "Thông báo").ShowDialog();
                    index = 21;
                }
            }
        }

        /// <summary>
        /// Sets toolbar button visibility. When Button.XML exists in the working directory, each
        /// Button element whose ID equals ToKhaiInfo.MenuID shows a button only for an attribute
        /// value of "1"; any other value, or a missing attribute, hides it. Menu-specific rules
        /// then adjust the result, and the panel is arranged last.
        /// </summary>
        private void LoadButton()
        {
            if (File.Exists("Button.XML"))
            {
                XmlDataDocument xmlDataDocument = new XmlDataDocument();
                // A null XmlResolver stops the load from resolving external resources such as DTDs
                // or external entities.
                xmlDataDocument.XmlResolver = null;
                FileStream inStream = new FileStream("Button.XML", FileMode.Open, FileAccess.Read);
                xmlDataDocument.Load(inStream);
                XmlNodeList buttonNodes = xmlDataDocument.GetElementsByTagName("Button");
                for (int i = 0; i < buttonNodes.Count; i++)
                {
                    // An element without an ID attribute throws here. When several elements match,
                    // the last one processed decides each button.
                    if (buttonNodes[i].Attributes["ID"].Value != WinSettings.ToKhaiInfo.MenuID)
                    {
                        continue;
                    }
                    string showFlag = (buttonNodes[i].Attributes["ThemPhuLuc"] != null) ? buttonNodes[i].Attributes["ThemPhuLuc"].Value : "";
                    if (showFlag == "1")
                    {
                        btnThemPhuLuc.Visible = true;
                    }
                    else
                    {
                        btnThemPhuLuc.Visible = false;
                    }
                    showFlag = ((buttonNodes[i].Attributes["Ghi"] != null) ? buttonNodes[i].Attributes["Ghi"].Value : "");
                    if (showFlag == "1")
                    {
                        cmdSave.Visible = true;
                    }
                    else
                    {
                        cmdSave.Visible = false;
                    }
                    showFlag = ((buttonNodes[i].Attributes["Xoa"] != null) ? buttonNodes[i].Attributes["Xoa"].Value : "");
                    if (showFlag == "1")
                    {
                        cmdDelete.Visible = true;
                    }
                    else
                    {
                        cmdDelete.Visible = false;
                    }
                    showFlag = ((buttonNodes[i].Attributes["TaiToKhai"] != null) ? buttonNodes[i].Attributes["TaiToKhai"].Value : "");
                    if (showFlag == "1")
                    {
                        cmdLoadToKhai.Visible = true;
                    }
                    else
                    {
                        cmdLoadToKhai.Visible = false;
                    }
                    showFlag = ((buttonNodes[i].Attributes["NhapLai"] != null) ? buttonNodes[i].Attributes["NhapLai"].Value : "");
                    if (showFlag == "1")
                    {
                        cmdClear.Visible = true;
                    }
                    else
                    {
                        cmdClear.Visible = false;
                    }
                    showFlag = ((buttonNodes[i].Attributes["In"] != null) ? buttonNodes[i].Attributes["In"].Value : "");
                    if (showFlag == "1")
                    {
                        cmdPrint.Visible = true;
                    }
                    else
                    {
                        cmdPrint.Visible = false;
                    }
                    showFlag = ((buttonNodes[i].Attributes["KiemTra"] != null) ? buttonNodes[i].Attributes["KiemTra"].Value : "");
                    if (showFlag == "1")
                    {
                        cmdKiemTra.Visible = true;
                    }
                    else
                    {
                        cmdKiemTra.Visible = false;
                    }
                    showFlag = ((buttonNodes[i].Attributes["KetXuat"] != null) ? buttonNodes[i].Attributes["KetXuat"].Value : "");
                    if (showFlag == "1")
                    {
                        cmdExport.Visible = true;
                    }
                    else
                    {
                        cmdExport.Visible = false;
                    }
                    showFlag = ((buttonNodes[i].Attributes["NhapTuXML"] != null) ? buttonNodes[i].Attributes["NhapTuXML"].Value : "");
                    if (showFlag == "1")
                    {
                        cmdImportXML.Visible = true;
                    }
                    else
                    {
                        cmdImportXML.Visible = false;
                    }
                    showFlag = ((buttonNodes[i].Attributes["Dong"] != null) ? buttonNodes[i].Attributes["Dong"].Value : "");
                    if (showFlag == "1")
                    {
                        cmdExit.Visible = true;
                    }
                    else
                    {
                        cmdExit.Visible = false;
                    }
                    showFlag = ((buttonNodes[i].Attributes["TaiBangKe"] != null) ? buttonNodes[i].Attributes["TaiBangKe"].Value : "");
                    if (showFlag == "1")
                    {
                        btnTaiBangKe.Visible = true;
                    }
                    else
                    {
                        btnTaiBangKe.Visible = false;
                    }
                    showFlag = ((buttonNodes[i].Attributes["TaiBangKe"] != null) ? buttonNodes[i].Attributes["TaiBangKe"].Value : "");
                    if (showFlag == "1")
                    {
                        btnTaiBangKe.Visible = true;
                    }
                    else
                    {
                        btnTaiBangKe.Visible = false;
                    }
                    // With LoaiToKhai "B" and a non-empty KieuKHBS, btnTongHopKHBS is shown unless
                    // WinSettings.MenuID is in the "~" list, and btnThemPhuLuc is hidden again
                    // unless MenuID is in the second list. IndexOf and Contains match substrings,
                    // so an empty MenuID counts as listed. This test uses WinSettings.MenuID,
                    // while the ID match above uses ToKhaiInfo.MenuID.
                    if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS != "" && "I5~K1~K6~K8~K9~M7~N1~N9~".IndexOf(WinSettings.MenuID) < 0)
                    {
                        btnTongHopKHBS.Visible = true;
                        if (!"30,I5,K9,K1,M7,K6,K8,73,55,71,31".Contains(WinSettings.MenuID))
                        {
                            btnThemPhuLuc.Visible = false;
                        }
                    }
                    else
                    {
                        btnTongHopKHBS.Visible = false;
                    }
                }
                // For MenuID "N7" with LoaiToKhai "B", every XML-driven button except cmdExit is
                // hidden; btnTongHopKHBS keeps the state set above.
                if (WinSettings.ToKhaiInfo.MenuID == "N7" && WinSettings.TTPeriodInfo.LoaiToKhai == "B")
                {
                    btnThemPhuLuc.Visible = false;
                    cmdSave.Visible = false;
                    cmdDelete.Visible = false;
                    cmdLoadToKhai.Visible = false;
                    cmdClear.Visible = false;
                    cmdPrint.Visible = false;
                    cmdKiemTra.Visible = false;
                    cmdExport.Visible = false;
                    cmdImportXML.Visible = false;
                    btnTaiBangKe.Visible = false;
                }
            }
            // These rules run whether or not Button.XML exists. MenuID "95" forces btnTaiBangKe
            // visible over the XML setting.
            if (WinSettings.MenuID == "30" && WinSettings.TTPeriodInfo.KieuKy == "Q")
            {
                btnCustom.Visible = true;
            }
            if (WinSettings.ToKhaiInfo.MenuID == "95")
            {
                btnTaiBangKe.Visible = true;
            }
            // Called after all visibility changes, so the panel layout reflects the final set of
            // visible buttons.
            ArrangeHorizonPanel(pnButon);
        }
    }
}
