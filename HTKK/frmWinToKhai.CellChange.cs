/*
 * Handles each edit in the declaration grid: it marks the data as changed, turns a chosen display
 * text into its code and writes that code into a linked cell, refills dependent drop-downs, and
 * then runs the shared recalculation. The edited position is first looked up among the active
 * sheet's static cells; if none matches, the edit is resolved against the table under the active
 * cell, first its header cells, then its footer cells and data rows. Cell infos store one-based
 * positions, so each direct grid access subtracts 1, while WinInsertCombox, GetTableCellInfo and
 * WinDoWorkEvent.CellChange are given one-based numbers. The form fields maTinhTP, maQuanHuyen and
 * cellOld carry values from one edit to the next, and an exception is logged and ends the handling
 * of that edit.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System;
using System.Linq;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using FarPoint.Win.Spread;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        //--------------------------Start Code tu dong tinh toan trong excel----------------
        private void winFpSpread_CellChange(object sender, ChangeEventArgs e)
        {
            // The whole handler runs inside one try block. An exception thrown by any lookup,
            // indexer or settings access below jumps to the catch at the end, so the recalculation
            // and the KHBS sheet handlers are then skipped for this edit.
            try
            {
                // strDate first holds the text of a date cell and is later reused in the data-row
                // branches to hold the key found by a reverse lookup. It starts empty so those
                // branches can test whether a key was found.
                string strDate = "";
                // Every edit marks the form's data as changed, whichever branch handles it
                // afterwards.
                isDataChanged = true;

                // message carries the code produced by whichever branch matches the control type.
                // In the header path it is written out once at the end, so it starts empty for
                // control types that never set a code.
                string message = string.Empty;

                // The KHBS-related flag is raised for edits on every sheet except the
                // second-to-last and third-to-last. With five sheets, edits on indexes 2 and 3
                // leave it alone, while edits on indexes 0, 1 and 4 set it.
                if (winFpSpread.ActiveSheetIndex != winFpSpread.Sheets.Count - 2 && winFpSpread.ActiveSheetIndex != winFpSpread.Sheets.Count - 3) isDataChangedCallTHKhbs = true;

                // Looks for a static cell definition at the edited position in the active sheet's
                // settings. A null result sends the edit to the table path in the else branch.
                HTKKCMCCellInfo cStatic = WinFnProcess.GetStaticCell(e.Row, e.Column, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].StaticCells);

                if (cStatic != null)
                {
                    // Control type 8 treats the displayed text as a key of CoQuanThueCapCuc. The
                    // value stored under that key is the code that is written into the linked cell
                    // and used to build the child list.
                    if (cStatic.Controltype == "8")//coquanthuecapcuc
                    {
                        // Text that is not a key of the dictionary is left as typed, and nothing
                        // else is changed for this cell.
                        if (HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.ContainsKey(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text))
                        {
                            // TryGetValue after the ContainsKey test only fetches the stored
                            // value, which becomes the code in message.
                            HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.TryGetValue(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text, out message);
                            // A key whose stored value is empty clears the edited cell instead of
                            // writing a code.
                            if (String.IsNullOrEmpty(message))
                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                            else
                            {
                                if (cStatic.CellSelectedValue != null)
                                {
                                    // The code goes into the CellSelectedValue column, but on the
                                    // row of the active cell rather than on a row taken from the
                                    // cell info.
                                    winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, cStatic.CellSelectedValue.ColIndex - 1].Text = message;
                                }

                                // The child drop-down is rebuilt only when the cell info names a
                                // ChildCell.
                                if (cStatic.ChildCell != null)
                                {
                                    // Refills the child drop-down with the entries tied to the
                                    // chosen code. WinInsertCombox takes the one-based position as
                                    // stored, while the direct cell access on the next line
                                    // subtracts 1 from both numbers.
                                    WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, cStatic.ChildCell.RowIndex, cStatic.ChildCell.ColIndex, HTKKWinDictionaryDiaDanh.getCoQuanThueQuanLybyMaCoQuanThueCapCuc(message));
                                    // The child cell is then blanked, so a value picked for the
                                    // previous parent does not stay next to the new parent.
                                    winFpSpread.ActiveSheet.Cells[cStatic.ChildCell.RowIndex - 1, cStatic.ChildCell.ColIndex - 1].Text = "";
                                }
                            }
                        }
                    }
                    else if (cStatic.Controltype == "9")//coquanthuequanly
                    {
                        // Control type 9 only acts when it has a parent cell and that cell, read
                        // at its one-based position minus 1, holds one of the values of
                        // CoQuanThueCapCuc. These values are the codes the type-8 branch writes.
                        if (cStatic.ParentCell != null && HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.ContainsValue(winFpSpread.ActiveSheet.Cells[cStatic.ParentCell.RowIndex - 1, cStatic.ParentCell.ColIndex - 1].Text))
                        {
                            // getMaCoQuanThueQuanLy receives the parent code and the edited text
                            // and returns the code to store.
                            message = HTKKWinDictionaryDiaDanh.getMaCoQuanThueQuanLy(winFpSpread.ActiveSheet.Cells[cStatic.ParentCell.RowIndex - 1, cStatic.ParentCell.ColIndex - 1].Text, winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text);
                            if (cStatic.CellSelectedValue != null)
                            {
                                // Here the target row comes from CellSelectedValue itself, unlike
                                // the type-8 branch, which uses the row of the active cell.
                                winFpSpread.ActiveSheet.Cells[cStatic.CellSelectedValue.RowIndex - 1, cStatic.CellSelectedValue.ColIndex - 1].Text = message;

                            }
                            // An empty code clears the text the user chose, so the grid never
                            // shows a name without a code.
                            if (String.IsNullOrEmpty(message)) winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                        }
                    }
                    // The static cell's Value is copied after the branches above. It therefore
                    // holds the cell text as it stands after any clearing they did.
                    cStatic.Value = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;

                    // Control type 14 is a date cell. Its text is normalised by
                    // CheckFormatDateOnChange.
                    if (cStatic.Controltype == "14")
                    {
                        strDate = cStatic.Value;
                        // The check runs on every edit of the cell, but its result is only used
                        // when the typed text is not empty.
                        string newDate = WinDoWorkEvent.CheckFormatDateOnChange(strDate);
                        // An empty date cell is accepted as it is, and no error is recorded.
                        if (!HTKKFormater.isNullString(strDate))
                        {
                            // An empty result from the check means the text could not be read as a
                            // date. The error flag is set and the cell is kept in cellOld, which
                            // gets the same cell again after the recalculation.
                            if (HTKKFormater.isNullString(newDate))
                            {
                                isErrCellOld = true;
                                cellOld = winFpSpread.ActiveSheet.Cells[e.Row, e.Column];
                            }
                            else
                            {
                                // A readable date replaces the typed text in both the grid and the
                                // static cell's Value, so the two stay the same.
                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = newDate;
                                cStatic.Value = newDate;
                            }
                        }
                    }
                }
                else
                {
                    // #SO CONTROLTYPE PHAI THAY DOI KHI CO THAY DOI
                    //VALUE CELLS
                    HTKKCMCTableInfo tblInfo;
                    // The table index is found from the active row and column plus 1, the
                    // one-based numbering the sheet settings use. A negative result means the cell
                    // lies in no table, and nothing more is mapped before the recalculation.
                    int indexTable = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].GetTableIndex(winFpSpread.ActiveSheet.ActiveRow.Index + 1, winFpSpread.ActiveSheet.ActiveColumn.Index + 1);
                    if (indexTable >= 0)
                    {
                        tblInfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[indexTable];
                        // The header static cells of the found table are tried first. If none
                        // matches, the else branch handles footer cells and data rows.
                        cStatic = WinFnProcess.GetStaticCell(e.Row, e.Column, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[indexTable].Header.StaticCells);

                        if (cStatic != null)
                        {
                            // Value is copied before the lookups, so it holds the typed text even
                            // when a branch below writes to other cells.
                            cStatic.Value = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                            // Control type 72 finds a code by searching DMMo for the first entry
                            // whose value equals the text. With no match, FirstOrDefault returns a
                            // default pair whose key is null, and the emptiness test skips it.
                            if (cStatic.Controltype == "72")
                            {
                                Dictionary<string, string> dic = WinSpreadProcess.DMMo();
                                KeyValuePair<string, string> fd = dic.FirstOrDefault(p => p.Value == winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text);
                                if (!string.IsNullOrEmpty(fd.Key))
                                {
                                    // The key is written on the edited row in the
                                    // CellSelectedValue column. This branch expects
                                    // CellSelectedValue to be set.
                                    winFpSpread.ActiveSheet.Cells[e.Row, cStatic.CellSelectedValue.ColIndex - 1].Text = fd.Key;
                                }
                            }
                            // Control type 77 does the same reverse lookup, using the list from
                            // GetDMToKhaiPhuLucKHBS.
                            if (cStatic.Controltype == "77")
                            {
                                Dictionary<string, string> dic = WinSpreadProcess.GetDMToKhaiPhuLucKHBS();
                                KeyValuePair<string, string> fd = dic.FirstOrDefault(p => p.Value == winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text);
                                if (!string.IsNullOrEmpty(fd.Key))
                                {
                                    winFpSpread.ActiveSheet.Cells[e.Row, cStatic.CellSelectedValue.ColIndex - 1].Text = fd.Key;
                                }
                            }

                            // Control type 5 looks the text up as a key of dicTinhTP. A failed
                            // lookup resets message to empty, so no stale code is written at the
                            // end of the header path.
                            if (cStatic.Controltype == "5")
                            {
                                if (!HTKKWinDictionaryDiaDanh.dicTinhTP.TryGetValue(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text, out message)) message = string.Empty;
                                // The steps for a dependent cell run only when the cell info names
                                // a ChildCell.
                                if (cStatic.ChildCell != null)
                                {
                                    // The child drop-down is refilled only when a province code
                                    // was found, but the child cell is blanked in either case.
                                    if (!String.IsNullOrEmpty(message))
                                        WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, cStatic.ChildCell.RowIndex, cStatic.ChildCell.ColIndex, HTKKWinDictionaryDiaDanh.dicQuanHuyenByTinhTP[message]);
                                    winFpSpread.ActiveSheet.Cells[cStatic.ChildCell.RowIndex - 1, cStatic.ChildCell.ColIndex - 1].Text = "";
                                    // Looks up the child's own static cell, using the child's
                                    // stored row index minus 1 and its column index as stored. A
                                    // match must have CellSelectedValue set, and the code cell it
                                    // points to is blanked along with the child's text.
                                    HTKKCMCCellInfo Child = WinFnProcess.GetStaticCell(cStatic.ChildCell.RowIndex - 1, cStatic.ChildCell.ColIndex, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].StaticCells);
                                    if (Child != null)
                                    {
                                        winFpSpread.ActiveSheet.Cells[Child.CellSelectedValue.RowIndex - 1, Child.CellSelectedValue.ColIndex - 1].Text = "";
                                    }
                                }

                            }

                            // Control type 6 reads the province code from the parent cell into the
                            // form field maTinhTP. With no parent cell, the value left by an
                            // earlier edit is used.
                            if (cStatic.Controltype == "6")// quan huyen
                            {
                                if (cStatic.ParentCell != null)
                                {
                                    maTinhTP = winFpSpread.ActiveSheet.Cells[cStatic.ParentCell.RowIndex - 1, cStatic.ParentCell.ColIndex - 1].Text;
                                }
                                // The district code from getMaQuanHuyen becomes message. It is
                                // written to the CellSelectedValue cell at the end of the header
                                // path.
                                message = HTKKWinDictionaryDiaDanh.getMaQuanHuyen(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text, maTinhTP);
                                if (cStatic.ChildCell != null)
                                {
                                    // The ward list for the child is built from the province code
                                    // and the chosen district text, and then the child cell is
                                    // blanked.
                                    WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, cStatic.ChildCell.RowIndex, cStatic.ChildCell.ColIndex, HTKKWinDictionaryDiaDanh.getPhuongXa(maTinhTP, winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text));
                                    winFpSpread.ActiveSheet.Cells[cStatic.ChildCell.RowIndex - 1, cStatic.ChildCell.ColIndex - 1].Text = "";
                                }
                            }
                            // Control type 7 works the same way one level down. maQuanHuyen comes
                            // from the parent cell, or is kept from an earlier edit.
                            if (cStatic.Controltype == "7")
                            {
                                if (cStatic.ParentCell != null)
                                {
                                    maQuanHuyen = winFpSpread.ActiveSheet.Cells[cStatic.ParentCell.RowIndex - 1, cStatic.ParentCell.ColIndex - 1].Text;
                                }
                                // getMaPhuongXa turns the ward text and the district code into the
                                // ward code held in message.
                                message = HTKKWinDictionaryDiaDanh.getMaPhuongXa(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text, maQuanHuyen);
                            }

                            else if (cStatic.Controltype != null && cStatic.Controltype.Length > 3 && cStatic.Controltype.Substring(0, 3) == "DC_")
                            {
                                // A control type that starts with DC_ and has at least one more
                                // character names a shared list, and the whole type string is
                                // passed to GetDMDungChung. The key of the first entry whose value
                                // equals the text becomes message. With no match, message keeps
                                // what it held.
                                foreach (KeyValuePair<string, string> fd in WinSpreadProcess.GetDMDungChung(cStatic.Controltype))
                                {
                                    if (winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text == fd.Value)
                                    {
                                        message = fd.Key;
                                        // break keeps the first matching entry when several
                                        // entries share the same value.
                                        break;
                                    }
                                }
                            }

                            // Types 8 and 9 repeat the static-cell logic for table header cells.
                            // This chain starts anew after the 7 and DC_ checks, which cannot
                            // match the same type.
                            if (cStatic.Controltype == "8")//coquanthuecapcuc
                            {
                                if (HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.ContainsKey(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text))
                                {
                                    // As in the static branch, the value stored under the
                                    // displayed key is the code, and an empty one clears the cell.
                                    HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.TryGetValue(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text, out message);
                                    if (String.IsNullOrEmpty(message))
                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                    else
                                    {
                                        if (cStatic.CellSelectedValue != null)
                                        {
                                            winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, cStatic.CellSelectedValue.ColIndex - 1].Text = message;
                                        }

                                        if (cStatic.ChildCell != null)
                                        {
                                            // The child drop-down is rebuilt from the new code and
                                            // the child cell is cleared, as in the static version.
                                            WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, cStatic.ChildCell.RowIndex, cStatic.ChildCell.ColIndex, HTKKWinDictionaryDiaDanh.getCoQuanThueQuanLybyMaCoQuanThueCapCuc(message));
                                            winFpSpread.ActiveSheet.Cells[cStatic.ChildCell.RowIndex - 1, cStatic.ChildCell.ColIndex - 1].Text = "";
                                        }
                                    }
                                }
                            }
                            else if (cStatic.Controltype == "9")//coquanthuequanly
                            {
                                // The parent must hold one of the CoQuanThueCapCuc codes before a
                                // managing office code is looked up.
                                if (cStatic.ParentCell != null && HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.ContainsValue(winFpSpread.ActiveSheet.Cells[cStatic.ParentCell.RowIndex - 1, cStatic.ParentCell.ColIndex - 1].Text))
                                {
                                    message = HTKKWinDictionaryDiaDanh.getMaCoQuanThueQuanLy(winFpSpread.ActiveSheet.Cells[cStatic.ParentCell.RowIndex - 1, cStatic.ParentCell.ColIndex - 1].Text, winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text);
                                    if (cStatic.CellSelectedValue != null)
                                    {
                                        // The code is written on the active cell's row in the
                                        // CellSelectedValue column. An empty code then clears the
                                        // edited text.
                                        winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, cStatic.CellSelectedValue.ColIndex - 1].Text = message;
                                    }
                                    if (String.IsNullOrEmpty(message)) winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                }
                            }
                            else if (cStatic.Controltype == "56")//quocgia
                            {
                                // Control type 56 takes the key of the first country entry whose
                                // value equals the text as the code.
                                foreach (KeyValuePair<string, string> fd in WinSpreadProcess.GetDMQuocGia())
                                {
                                    if (fd.Value == winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text)
                                    {
                                        message = fd.Key;
                                        break;
                                    }
                                }
                            }
                            // Each matched header cell that has a CellSelectedValue gets message
                            // written at that cell's one-based position minus 1. For types that
                            // set no code, such as 72 and 77, message still holds the empty
                            // initial value. For 8 and 9 it holds the code found above, written
                            // again at the stored row.
                            if (cStatic.CellSelectedValue != null)
                                winFpSpread.ActiveSheet.Cells[cStatic.CellSelectedValue.RowIndex - 1, cStatic.CellSelectedValue.ColIndex - 1].Text = message;
                        }
                        else
                        {
                            // Footer static cells only have their Value refreshed here. The
                            // data-row handling below runs in either case and acts only when the
                            // row lies inside the data range.
                            cStatic = WinFnProcess.GetStaticCell(e.Row, e.Column, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[indexTable].Footer.StaticCells);
                            if (cStatic != null)
                            {
                                cStatic.Value = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                            }

                            // cTemp is the table cell definition at the one-based position. Its
                            // control type and its column letters for the code, parent and child
                            // cells drive the branches below.
                            HTKKCMCTableCellInfo cTemp = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].GetTableCellInfo(e.Row + 1, e.Column + 1);
                            // Data rows are numbered one-based from DataLocationTemplateRowStart,
                            // and there are RowsValues.Count of them. With a start of 10 and 3
                            // rows, one-based rows 10 to 12 pass, which are e.Row 9 to 11.
                            if (e.Row + 1 >= tblInfo.Location.DataLocationTemplateRowStart & e.Row + 1 < tblInfo.Location.DataLocationTemplateRowStart + tblInfo.RowsValues.Count)
                            {
                                // Finds which column of the row template was edited. Its position
                                // i is also the slot in RowValue that stores the text.
                                for (int i = 0; i < tblInfo.RowsInfo.Cells.Count; i++)
                                {
                                    if (tblInfo.RowsInfo.Cells[i].CellTemplate.ColIndex == e.Column + 1)
                                    {
                                        // When the edited cell carried a formula, the formula is
                                        // removed, so the cell keeps the typed text as its
                                        // content.
                                        if (!HTKKFormater.isNullString(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Formula))
                                        {
                                            winFpSpread.ActiveSheet.Cells[e.Row, e.Column].ResetFormula();
                                        }
                                        // Stores the text in the table model. With a start row of
                                        // 10 and e.Row 10, the one-based row 11 maps to
                                        // RowsValues[1].
                                        tblInfo.RowsValues[e.Row + 1 - tblInfo.Location.DataLocationTemplateRowStart].RowValue[i] = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;

                                        // The checks below are separate ifs on cTemp.Controltype,
                                        // so every one is tested on each edit, and only DC_ types
                                        // match two of them. Control type 3 maps the text through
                                        // QuanHe and writes the result on the active row.
                                        if (cTemp.Controltype == "3") //QUANHEVOICHUHO
                                        {
                                            if (cTemp.indexColumnSelectedValue != null)
                                            {
                                                // A failed lookup leaves message null or empty. The
                                                // cell is then cleared; otherwise the code goes to
                                                // the code column.
                                                HTKKWinDictionaryDiaDanh.QuanHe.TryGetValue(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text, out message);
                                                if (String.IsNullOrEmpty(message))
                                                    winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                else
                                                {
                                                    // ColumnLettersToIndex turns the stored column
                                                    // letters into an index, which is lowered by 1 for
                                                    // the grid. A result of 3 addresses grid column 2.
                                                    winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = message;
                                                }
                                            }
                                        }
                                        // Control type 4 maps a nationality through QuocTich and
                                        // writes its code to the code column of the active row.
                                        if (cTemp.Controltype == "4") //QUOCTICH
                                        {
                                            if (cTemp.indexColumnSelectedValue != null)
                                            {
                                                HTKKWinDictionaryDiaDanh.QuocTich.TryGetValue(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text, out message);
                                                if (String.IsNullOrEmpty(message))
                                                    winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                else
                                                {
                                                    winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = message;
                                                    if (cTemp.ChildValue != null)
                                                    {
                                                        // For a known nationality code, the child column on
                                                        // this row, given as the one-based e.Row + 1, gets
                                                        // the provinces that getTinhTP returns for that
                                                        // code. WinInsertComboxKey is used to fill it.
                                                        WinSpreadProcess.WinInsertComboxKey(winFpSpread.ActiveSheet, e.Row + 1, HTKKFile.ColumnLettersToIndex(cTemp.ChildValue), HTKKWinDictionaryDiaDanh.getTinhTP(message));
                                                    }
                                                }
                                            }
                                        }

                                        // Control type 5 in a data row: text that is not a
                                        // dicTinhTP key clears the cell. A known province writes
                                        // its code and loads its districts into the child column's
                                        // drop-down on the same row.
                                        if (cTemp.Controltype == "5")//TINHTP
                                        {
                                            HTKKWinDictionaryDiaDanh.dicTinhTP.TryGetValue(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text, out message);
                                            if (String.IsNullOrEmpty(message))
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                            else
                                            {
                                                if (cTemp.indexColumnSelectedValue != null)
                                                {
                                                    winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = message;
                                                }
                                                if (cTemp.ChildValue != null)
                                                {
                                                    WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, e.Row + 1, HTKKFile.ColumnLettersToIndex(cTemp.ChildValue), HTKKWinDictionaryDiaDanh.dicQuanHuyenByTinhTP[message]);

                                                }
                                            }
                                        }
                                        // Control type 6 reads the province code from the parent
                                        // column of the active row into maTinhTP, or keeps the one
                                        // from an earlier edit. The district code is stored in the
                                        // form field maQuanHuyen, where a later type-7 edit
                                        // without a parent column will find it.
                                        if (cTemp.Controltype == "6")//QUANHUYEN
                                        {
                                            if (cTemp.ParentValue != null)
                                            {
                                                maTinhTP = winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(cTemp.ParentValue) - 1].Text;
                                            }
                                            maQuanHuyen = HTKKWinDictionaryDiaDanh.getMaQuanHuyen(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text, maTinhTP);
                                            // An empty district code means the text did not match,
                                            // and the cell is cleared. The code column and child
                                            // list are left as they were.
                                            if (String.IsNullOrEmpty(maQuanHuyen))
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                            else
                                            {
                                                if (cTemp.indexColumnSelectedValue != null)
                                                {
                                                    winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = maQuanHuyen;
                                                }
                                                if (cTemp.ChildValue != null)
                                                {
                                                    // The ward list for the child column is built from
                                                    // the province code and the district text.
                                                    WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, e.Row + 1, HTKKFile.ColumnLettersToIndex(cTemp.ChildValue), HTKKWinDictionaryDiaDanh.getPhuongXa(maTinhTP, winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text));

                                                }
                                            }

                                        }
                                        // Control type 7 takes the district code from the parent
                                        // column, or from maQuanHuyen as left by an earlier edit.
                                        // It writes the ward code from getMaPhuongXa, and an empty
                                        // result clears the cell.
                                        if (cTemp.Controltype == "7")//PHUONGXA
                                        {
                                            if (cTemp.ParentValue != null)
                                            {
                                                maQuanHuyen = winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(cTemp.ParentValue) - 1].Text;
                                            }
                                            message = HTKKWinDictionaryDiaDanh.getMaPhuongXa(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text, maQuanHuyen);
                                            if (String.IsNullOrEmpty(message))
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                            else
                                            {
                                                if (cTemp.indexColumnSelectedValue != null)
                                                {
                                                    winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = message;
                                                }

                                            }
                                        }
                                        // Control type 8 in a data row writes the code and fills
                                        // the child column with the managing offices for it. It
                                        // does not blank the child cell, as the static version
                                        // does.
                                        if (cTemp.Controltype == "8")//coquanthuecapcuc
                                        {
                                            HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.TryGetValue(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text, out message);
                                            if (String.IsNullOrEmpty(message))
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                            else
                                            {
                                                if (cTemp.indexColumnSelectedValue != null)
                                                {
                                                    winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = message;
                                                }
                                                if (cTemp.ChildValue != null)
                                                {
                                                    WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, e.Row + 1, HTKKFile.ColumnLettersToIndex(cTemp.ChildValue), HTKKWinDictionaryDiaDanh.getCoQuanThueQuanLybyMaCoQuanThueCapCuc(message));
                                                }
                                            }
                                        }
                                        // Control type 9 scans all of CoQuanThueQuanLy without
                                        // stopping, so each entry whose value matches is written
                                        // in turn and the last one stays. With no match, message
                                        // keeps its earlier value, normally the empty initial one,
                                        // and the cell is cleared.
                                        if (cTemp.Controltype == "9")//coquanthuequanly
                                        {
                                            foreach (KeyValuePair<string, string> fd in HTKKWinDictionaryDiaDanh.CoQuanThueQuanLy)
                                            {
                                                if (fd.Value == winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text)
                                                {
                                                    message = fd.Key;
                                                    if (cTemp.indexColumnSelectedValue != null)
                                                    {
                                                        winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = message;
                                                    }
                                                }
                                            }
                                            if (String.IsNullOrEmpty(message))
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                        }
                                        // Control type 20 resets message, then takes the key of
                                        // the first entry in the GetDMKhoangSan list whose value
                                        // equals the text. Text that matches no entry clears the
                                        // cell.
                                        if (cTemp.Controltype == "20")//KHOANGSANDVT
                                        {
                                            message = "";
                                            foreach (KeyValuePair<string, string> fd in WinSpreadProcess.DMKhoangSan("GetDMKhoangSan"))
                                            {
                                                if (fd.Value == winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text)
                                                {
                                                    message = fd.Key;
                                                    break;

                                                }
                                            }
                                            if (String.IsNullOrEmpty(message))
                                            {
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                            }
                                            else
                                            {
                                                //set gia tri code cho nganh
                                                if (!String.IsNullOrEmpty(cTemp.indexColumnSelectedValue))
                                                {
                                                    // The code column gets the whole key unless the key
                                                    // has more than three parts separated by
                                                    // underscores. In that case only the third part is
                                                    // written: a key shaped A_B_C_D gives C, while A_B_C
                                                    // is written whole.
                                                    string temp = "";
                                                    if (!String.IsNullOrEmpty(message))
                                                    {
                                                        temp = message;
                                                        if (message.Split('_').Length > 3)
                                                        {
                                                            temp = message.Split('_')[2];
                                                        }
                                                    }
                                                    winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = temp;
                                                }
                                                //set gia tri dvt
                                                if (!String.IsNullOrEmpty(message) && !String.IsNullOrEmpty(cTemp.ChildValue))
                                                {
                                                    // DMKhoangSanDonVi is given an empty dictionary by
                                                    // reference. Its result is indexed by the found key
                                                    // to get the unit text for the child column.
                                                    Dictionary<string, string> dicKS = new Dictionary<string, string>();
                                                    string dvtKS = WinSpreadProcess.DMKhoangSanDonVi(ref dicKS, "GetDMKhoangSan")[message];
                                                    winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.ChildValue) - 1].Text = dvtKS;
                                                }
                                            }
                                        }

                                        // Control type 62 repeats the type 20 steps with the
                                        // GetDMKSBVMT list, but writes the whole key to the code
                                        // column.
                                        if (cTemp.Controltype == "62")//KHOANGSAN BVMT
                                        {
                                            message = "";
                                            foreach (KeyValuePair<string, string> fd in WinSpreadProcess.DMKhoangSan("GetDMKSBVMT"))
                                            {
                                                if (fd.Value == winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text)
                                                {
                                                    message = fd.Key;
                                                    break;
                                                }
                                            }
                                            if (String.IsNullOrEmpty(message))
                                            {
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                            }
                                            else
                                            {
                                                if (!String.IsNullOrEmpty(cTemp.indexColumnSelectedValue))
                                                {
                                                    winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = message;
                                                }
                                                if (!String.IsNullOrEmpty(cTemp.ChildValue))
                                                {
                                                    Dictionary<string, string> dicKS = new Dictionary<string, string>();
                                                    // The unit text comes from the same GetDMKSBVMT
                                                    // list, indexed by the found key.
                                                    string dvtKS = WinSpreadProcess.DMKhoangSanDonVi(ref dicKS, "GetDMKSBVMT")[message];
                                                    winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.ChildValue) - 1].Text = dvtKS;
                                                }
                                            }
                                        }

                                        // Control type 23 takes the key of the first DMTaiNguyen
                                        // entry whose value matches. Unknown text clears the cell,
                                        // and a known one writes its key to the code column.
                                        if (cTemp.Controltype == "23")//TAINGUYEN
                                        {
                                            message = "";
                                            foreach (KeyValuePair<string, string> fd in WinSpreadProcess.DMTaiNguyen())
                                            {
                                                if (fd.Value == winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text)
                                                {
                                                    message = fd.Key;
                                                    break;
                                                }
                                            }
                                            if (String.IsNullOrEmpty(message))
                                            {
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                            }
                                            else if (!String.IsNullOrEmpty(cTemp.indexColumnSelectedValue))
                                            {
                                                winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = message;
                                            }
                                        }

                                        // Control type 22 maps a fee name to its key. With no
                                        // match, both the edited cell and the child column are
                                        // cleared, so this case expects ChildValue to be set.
                                        if (cTemp.Controltype == "22")//PHI LE PHI
                                        {
                                            message = "";
                                            foreach (KeyValuePair<string, string> fd in WinSpreadProcess.DMPhiLephi())
                                            {
                                                if (fd.Value == winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text)
                                                {
                                                    message = fd.Key;
                                                    break;
                                                }
                                            }
                                            if (String.IsNullOrEmpty(message))
                                            {
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.ChildValue) - 1].Text = "";
                                            }
                                            else
                                            {
                                                if (!String.IsNullOrEmpty(cTemp.indexColumnSelectedValue))
                                                {
                                                    winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = message;
                                                }
                                                if (!String.IsNullOrEmpty(cTemp.ChildValue))
                                                {
                                                    // The child column gets the entry that
                                                    // DMPhiLephi_TieuMuc holds under the same key.
                                                    winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.ChildValue) - 1].Text = WinSpreadProcess.DMPhiLephi_TieuMuc()[message];
                                                }
                                            }
                                        }

                                        // Control type 88 repeats the type 22 steps, using
                                        // DMPhiLephiTt63 for the key and DMPhiLephiTt63_TieuMuc
                                        // for the child column.
                                        if (cTemp.Controltype == "88")//PHI LE PHI TT63
                                        {
                                            message = "";
                                            foreach (KeyValuePair<string, string> fd in WinSpreadProcess.DMPhiLephiTt63())
                                            {
                                                if (fd.Value == winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text)
                                                {
                                                    message = fd.Key;
                                                    break;
                                                }
                                            }
                                            if (String.IsNullOrEmpty(message))
                                            {
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.ChildValue) - 1].Text = "";
                                            }
                                            else
                                            {
                                                if (!String.IsNullOrEmpty(cTemp.indexColumnSelectedValue))
                                                {
                                                    winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = message;
                                                }
                                                if (!String.IsNullOrEmpty(cTemp.ChildValue))
                                                {
                                                    winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.ChildValue) - 1].Text = WinSpreadProcess.DMPhiLephiTt63_TieuMuc()[message];
                                                }
                                            }
                                        }

                                        // Control type 86 matches the text against the list from
                                        // DMPHLPNG with an empty argument. It then loads the full
                                        // item for the found key.
                                        if (cTemp.Controltype == "86")//PHLPNG
                                        {
                                            message = "";
                                            foreach (KeyValuePair<string, string> fd in WinSpreadProcess.DMPHLPNG(""))
                                            {
                                                if (fd.Value == winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text)
                                                {
                                                    message = fd.Key;
                                                    break;
                                                }
                                            }
                                            // The item is fetched before the emptiness test, so
                                            // GetItemDMPHLPNGById is also called with an empty
                                            // key. Its result is used only when a key was found.
                                            HTKKDanhmuc.item itemPHLPNG = WinSpreadProcess.GetItemDMPHLPNGById(message);
                                            if (String.IsNullOrEmpty(message))
                                            {
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.ChildValue) - 1].Text = "";
                                            }
                                            else
                                            {
                                                if (!String.IsNullOrEmpty(cTemp.indexColumnSelectedValue))
                                                {
                                                    // The code column gets the item's ma field rather
                                                    // than the key itself, and the child column gets its
                                                    // matieumuc field.
                                                    winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = itemPHLPNG.ma;
                                                }
                                                if (!String.IsNullOrEmpty(cTemp.ChildValue))
                                                {
                                                    winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.ChildValue) - 1].Text = itemPHLPNG.matieumuc;
                                                }
                                            }
                                        }

                                        // Control type 25 reads the cell text as a key of
                                        // DMLoaiTemRuou. message is set only when
                                        // indexColumnSelectedValue is given, so without it even a
                                        // known key leads to the cell being cleared.
                                        if (cTemp.Controltype == "25")//Loai tem ruou
                                        {
                                            string maTem = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                            if (WinSpreadProcess.DMLoaiTemRuou().ContainsKey(maTem))
                                            {
                                                if (!String.IsNullOrEmpty(cTemp.indexColumnSelectedValue) && !String.IsNullOrEmpty(maTem))
                                                {
                                                    message = WinSpreadProcess.DMLoaiTemRuou()[maTem];
                                                    winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = message;
                                                }
                                            }
                                            if (String.IsNullOrEmpty(message))
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                            else if (!String.IsNullOrEmpty(cTemp.ChildValue))
                                            {
                                                // For a known key, the child column gets the key
                                                // itself, while the code column got the value stored
                                                // under it.
                                                winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.ChildValue) - 1].Text = maTem;
                                            }
                                        }

                                        // Types 28, 73, 80, 72, 81, 82, 87, 89, 35, 50, 51, 90,
                                        // 91, 92, 93, 98 and the second DC_ check share one
                                        // pattern, and each needs indexColumnSelectedValue. When
                                        // the text is a value of the list, the key of the first
                                        // entry with that value goes to the code column. Text that
                                        // is no value of the list leaves both cells as they are.
                                        if (cTemp.Controltype == "28")//Ghi chu tem ruou
                                        {
                                            if (!String.IsNullOrEmpty(cTemp.indexColumnSelectedValue))
                                            {
                                                message = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                Dictionary<string, string> dic = WinSpreadProcess.DMGhiChuTemRuou();
                                                if (dic.ContainsValue(message))
                                                {
                                                    // strDate is reused to hold the found key. It is
                                                    // empty afterwards only when the matching entry's
                                                    // key is empty, and that clears the edited cell.
                                                    strDate = "";
                                                    foreach (KeyValuePair<string, string> fd in dic)
                                                    {
                                                        if (fd.Value.Equals(message))
                                                        {
                                                            strDate = fd.Key;
                                                            break;
                                                        }
                                                    }
                                                    if (String.IsNullOrEmpty(strDate))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                    {
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = strDate;
                                                    }
                                                }
                                            }
                                        }

                                        // Control type 73 applies the reverse lookup to
                                        // DMLoaiTienTe.
                                        if (cTemp.Controltype == "73")//Loai tien te
                                        {
                                            if (!String.IsNullOrEmpty(cTemp.indexColumnSelectedValue))
                                            {
                                                message = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                Dictionary<string, string> dic = WinSpreadProcess.DMLoaiTienTe();
                                                if (dic.ContainsValue(message))
                                                {
                                                    strDate = "";
                                                    foreach (KeyValuePair<string, string> fd in dic)
                                                    {
                                                        if (fd.Value.Equals(message))
                                                        {
                                                            strDate = fd.Key;
                                                            break;
                                                        }
                                                    }
                                                    if (String.IsNullOrEmpty(strDate))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                    {
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = strDate;
                                                    }
                                                }
                                            }
                                        }

                                        // Control type 80 applies the reverse lookup to
                                        // DMThueSuat.
                                        if (cTemp.Controltype == "80")//Thue suat
                                        {
                                            if (!String.IsNullOrEmpty(cTemp.indexColumnSelectedValue))
                                            {
                                                message = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                Dictionary<string, string> dic = WinSpreadProcess.DMThueSuat();
                                                if (dic.ContainsValue(message))
                                                {
                                                    strDate = "";
                                                    foreach (KeyValuePair<string, string> fd in dic)
                                                    {
                                                        if (fd.Value.Equals(message))
                                                        {
                                                            strDate = fd.Key;
                                                            break;
                                                        }
                                                    }
                                                    if (String.IsNullOrEmpty(strDate))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                    {
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = strDate;
                                                    }
                                                }
                                            }
                                        }

                                        // Control type 72 in a data row applies the reverse lookup
                                        // to DMMo, the list the header branch for this type also
                                        // uses.
                                        if (cTemp.Controltype == "72")//DM Mo
                                        {
                                            if (!String.IsNullOrEmpty(cTemp.indexColumnSelectedValue))
                                            {
                                                message = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                Dictionary<string, string> dic = WinSpreadProcess.DMMo();
                                                if (dic.ContainsValue(message))
                                                {
                                                    strDate = "";
                                                    foreach (KeyValuePair<string, string> fd in dic)
                                                    {
                                                        if (fd.Value.Equals(message))
                                                        {
                                                            strDate = fd.Key;
                                                            break;
                                                        }
                                                    }
                                                    if (String.IsNullOrEmpty(strDate))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                    {
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = strDate;
                                                    }
                                                }
                                            }
                                        }

                                        // Control type 81 applies the reverse lookup to DMLoaiDat.
                                        if (cTemp.Controltype == "81")//Loai dat
                                        {
                                            if (!String.IsNullOrEmpty(cTemp.indexColumnSelectedValue))
                                            {
                                                message = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                Dictionary<string, string> dic = WinSpreadProcess.DMLoaiDat();
                                                if (dic.ContainsValue(message))
                                                {
                                                    strDate = "";
                                                    foreach (KeyValuePair<string, string> fd in dic)
                                                    {
                                                        if (fd.Value.Equals(message))
                                                        {
                                                            strDate = fd.Key;
                                                            break;
                                                        }
                                                    }
                                                    if (String.IsNullOrEmpty(strDate))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                    {
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = strDate;
                                                    }
                                                }
                                            }
                                        }

                                        // Control type 82 applies the reverse lookup to DMHangDat.
                                        if (cTemp.Controltype == "82")//Hang dat
                                        {
                                            if (!String.IsNullOrEmpty(cTemp.indexColumnSelectedValue))
                                            {
                                                message = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                Dictionary<string, string> dic = WinSpreadProcess.DMHangDat();
                                                if (dic.ContainsValue(message))
                                                {
                                                    strDate = "";
                                                    foreach (KeyValuePair<string, string> fd in dic)
                                                    {
                                                        if (fd.Value.Equals(message))
                                                        {
                                                            strDate = fd.Key;
                                                            break;
                                                        }
                                                    }
                                                    if (String.IsNullOrEmpty(strDate))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                    {
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = strDate;
                                                    }
                                                }
                                            }
                                        }

                                        // Control type 87 applies the reverse lookup to
                                        // DMNnkdNtnn.
                                        if (cTemp.Controltype == "87")//NNKD NTNN
                                        {
                                            if (!String.IsNullOrEmpty(cTemp.indexColumnSelectedValue))
                                            {
                                                message = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                Dictionary<string, string> dic = WinSpreadProcess.DMNnkdNtnn();
                                                if (dic.ContainsValue(message))
                                                {
                                                    strDate = "";
                                                    foreach (KeyValuePair<string, string> fd in dic)
                                                    {
                                                        if (fd.Value.Equals(message))
                                                        {
                                                            strDate = fd.Key;
                                                            break;
                                                        }
                                                    }
                                                    if (String.IsNullOrEmpty(strDate))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                    {
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = strDate;
                                                    }
                                                }
                                            }
                                        }

                                        // Control type 89 applies the reverse lookup to
                                        // DMLoaiTienDk.
                                        if (cTemp.Controltype == "89")//Loai tien dk
                                        {
                                            if (!String.IsNullOrEmpty(cTemp.indexColumnSelectedValue))
                                            {
                                                message = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                Dictionary<string, string> dic = WinSpreadProcess.DMLoaiTienDk();
                                                if (dic.ContainsValue(message))
                                                {
                                                    strDate = "";
                                                    foreach (KeyValuePair<string, string> fd in dic)
                                                    {
                                                        if (fd.Value.Equals(message))
                                                        {
                                                            strDate = fd.Key;
                                                            break;
                                                        }
                                                    }
                                                    if (String.IsNullOrEmpty(strDate))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                    {
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = strDate;
                                                    }
                                                }
                                            }
                                        }

                                        // For DC_ types, this block runs before the general DC_
                                        // block further down. It goes on only when the text is
                                        // among the values of DMLoaiTienDk, and then takes the key
                                        // from the GetDMDungChung list named by the control type.
                                        if (cTemp.Controltype != null && cTemp.Controltype.Length > 3 && cTemp.Controltype.Substring(0, 3) == "DC_")
                                        {
                                            if (!String.IsNullOrEmpty(cTemp.indexColumnSelectedValue))
                                            {
                                                message = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                if (WinSpreadProcess.DMLoaiTienDk().ContainsValue(message))
                                                {
                                                    strDate = "";
                                                    foreach (KeyValuePair<string, string> fd in WinSpreadProcess.GetDMDungChung(cTemp.Controltype))
                                                    {
                                                        if (fd.Value.Equals(message))
                                                        {
                                                            strDate = fd.Key;
                                                            break;
                                                        }
                                                    }
                                                    if (String.IsNullOrEmpty(strDate))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                    {
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = strDate;
                                                    }
                                                }
                                            }
                                        }

                                        // Control type 35 applies the reverse lookup to the list
                                        // that GetDanhMuc returns for GetDMThueBVMT.
                                        if (cTemp.Controltype == "35")//Thue BVMT
                                        {
                                            if (!String.IsNullOrEmpty(cTemp.indexColumnSelectedValue))
                                            {
                                                message = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                Dictionary<string, string> dic = WinSpreadProcess.GetDanhMuc("GetDMThueBVMT");
                                                if (dic.ContainsValue(message))
                                                {
                                                    strDate = "";
                                                    foreach (KeyValuePair<string, string> fd in dic)
                                                    {
                                                        if (fd.Value.Equals(message))
                                                        {
                                                            strDate = fd.Key;
                                                            break;
                                                        }
                                                    }
                                                    if (String.IsNullOrEmpty(strDate))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                    {
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = strDate;
                                                    }
                                                }
                                            }
                                        }

                                        // Control type 50 applies the reverse lookup to
                                        // KhoanNopNSSHoanThue.
                                        if (cTemp.Controltype == "50")//DM khoan nop
                                        {
                                            if (!String.IsNullOrEmpty(cTemp.indexColumnSelectedValue))
                                            {
                                                message = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                Dictionary<string, string> dic = HTKKWinDictionaryDiaDanh.KhoanNopNSSHoanThue;
                                                if (dic.ContainsValue(message))
                                                {
                                                    strDate = "";
                                                    foreach (KeyValuePair<string, string> fd in dic)
                                                    {
                                                        if (fd.Value.Equals(message))
                                                        {
                                                            strDate = fd.Key;
                                                            break;
                                                        }
                                                    }
                                                    if (String.IsNullOrEmpty(strDate))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                    {
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = strDate;

                                                    }
                                                }
                                            }
                                        }

                                        // Control type 51 applies the reverse lookup to
                                        // KyPhatSinhHoanThue.
                                        if (cTemp.Controltype == "51")//DM ky hoan thue
                                        {
                                            if (!String.IsNullOrEmpty(cTemp.indexColumnSelectedValue))
                                            {
                                                message = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                Dictionary<string, string> dic = HTKKWinDictionaryDiaDanh.KyPhatSinhHoanThue;
                                                if (dic.ContainsValue(message))
                                                {
                                                    strDate = "";
                                                    foreach (KeyValuePair<string, string> fd in dic)
                                                    {
                                                        if (fd.Value.Equals(message))
                                                        {
                                                            strDate = fd.Key;
                                                            break;
                                                        }
                                                    }
                                                    if (String.IsNullOrEmpty(strDate))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                    {
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = strDate;

                                                    }
                                                }
                                            }
                                        }
                                        // Control type 90 applies the reverse lookup to the list
                                        // from GetMaTieuMuc.
                                        if (cTemp.Controltype == "90")//DM Ma Tieu Muc
                                        {
                                            if (!String.IsNullOrEmpty(cTemp.indexColumnSelectedValue))
                                            {
                                                message = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                Dictionary<string, string> dic = WinSpreadProcess.GetMaTieuMuc();
                                                if (dic.ContainsValue(message))
                                                {
                                                    strDate = "";
                                                    foreach (KeyValuePair<string, string> fd in dic)
                                                    {
                                                        if (fd.Value.Equals(message))
                                                        {
                                                            strDate = fd.Key;
                                                            break;
                                                        }
                                                    }
                                                    if (String.IsNullOrEmpty(strDate))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                    {
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = strDate;

                                                    }
                                                }
                                            }
                                        }

                                        // Control type 91 applies the reverse lookup to the list
                                        // from GetDMNganhCoThuNhapCap.
                                        if (cTemp.Controltype == "91")//DM Nganh co thu nhap cao
                                        {
                                            if (!String.IsNullOrEmpty(cTemp.indexColumnSelectedValue))
                                            {
                                                message = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                Dictionary<string, string> dic = WinSpreadProcess.GetDMNganhCoThuNhapCap();
                                                if (dic.ContainsValue(message))
                                                {
                                                    strDate = "";
                                                    foreach (KeyValuePair<string, string> fd in dic)
                                                    {
                                                        if (fd.Value.Equals(message))
                                                        {
                                                            strDate = fd.Key;
                                                            break;
                                                        }
                                                    }
                                                    if (String.IsNullOrEmpty(strDate))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                    {
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = strDate;

                                                    }
                                                }
                                            }
                                        }

                                        // Control type 92 applies the reverse lookup to the list
                                        // from GetDMChuong.
                                        if (cTemp.Controltype == "92")//DM Chuong
                                        {
                                            if (!String.IsNullOrEmpty(cTemp.indexColumnSelectedValue))
                                            {
                                                message = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                Dictionary<string, string> dic = WinSpreadProcess.GetDMChuong();
                                                if (dic.ContainsValue(message))
                                                {
                                                    strDate = "";
                                                    foreach (KeyValuePair<string, string> fd in dic)
                                                    {
                                                        if (fd.Value.Equals(message))
                                                        {
                                                            strDate = fd.Key;
                                                            break;
                                                        }
                                                    }
                                                    if (String.IsNullOrEmpty(strDate))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                    {
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = strDate;

                                                    }
                                                }
                                            }
                                        }

                                        // Control type 93 applies the reverse lookup to the list
                                        // from GetDMNganHang.
                                        if (cTemp.Controltype == "93")//DM Nganh Hang
                                        {
                                            if (!String.IsNullOrEmpty(cTemp.indexColumnSelectedValue))
                                            {
                                                message = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                Dictionary<string, string> dic = WinSpreadProcess.GetDMNganHang();
                                                if (dic.ContainsValue(message))
                                                {
                                                    strDate = "";
                                                    foreach (KeyValuePair<string, string> fd in dic)
                                                    {
                                                        if (fd.Value.Equals(message))
                                                        {
                                                            strDate = fd.Key;
                                                            break;
                                                        }
                                                    }
                                                    if (String.IsNullOrEmpty(strDate))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                    {
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = strDate;

                                                    }
                                                }
                                            }
                                        }

                                        // Control type 98 differs from the others in the pattern:
                                        // the found key is written to the code column even when it
                                        // is empty. An empty key therefore clears both the edited
                                        // cell and its code.
                                        if (cTemp.Controltype == "98")//DM Mang ngan hang kbnn
                                        {
                                            if (!String.IsNullOrEmpty(cTemp.indexColumnSelectedValue))
                                            {
                                                message = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                Dictionary<string, string> dic = WinSpreadProcess.GetDMNganHangKBNN();
                                                if (dic.ContainsValue(message))
                                                {
                                                    strDate = "";
                                                    foreach (KeyValuePair<string, string> fd in dic)
                                                    {
                                                        if (fd.Value.Equals(message))
                                                        {
                                                            strDate = fd.Key;
                                                            break;
                                                        }
                                                    }
                                                    if (String.IsNullOrEmpty(strDate))
                                                    {
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    }
                                                    winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = strDate;

                                                }
                                            }
                                        }

                                        // The general DC_ block looks the text up in the shared
                                        // list named by the whole control type. For DC_ types it
                                        // runs after the block above, and when both find a key
                                        // they write the same column.
                                        if (cTemp.Controltype != null && cTemp.Controltype.Length > 3 && cTemp.Controltype.Substring(0, 3) == "DC_")//DM Dung chung
                                        {
                                            if (!String.IsNullOrEmpty(cTemp.indexColumnSelectedValue))
                                            {
                                                message = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                Dictionary<string, string> dic = WinSpreadProcess.GetDMDungChung(cTemp.Controltype);
                                                if (dic.ContainsValue(message))
                                                {
                                                    strDate = "";
                                                    foreach (KeyValuePair<string, string> fd in dic)
                                                    {
                                                        if (fd.Value.Equals(message))
                                                        {
                                                            strDate = fd.Key;
                                                            break;
                                                        }
                                                    }
                                                    if (String.IsNullOrEmpty(strDate))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                    {
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cTemp.indexColumnSelectedValue) - 1].Text = strDate;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // After all the mapping, the shared recalculation runs with the one-based sheet
                // row and column, so it sees the codes and cleared cells written above.
                WinDoWorkEvent.CellChange(winFpSpread, winFpSpread.ActiveSheetIndex, e.Row + 1, e.Column + 1);

                // On a normal pass, cellOld ends up as the edited cell, whether or not the date
                // check flagged it.
                cellOld = winFpSpread.ActiveSheet.Cells[e.Row, e.Column];
                // hanlde event 01-KHBS

                if (winFpSpread.ActiveSheet.SheetName == "01-1/KHBS")
                {
                    // Edits on the sheet named 01-1/KHBS get their own handler. It is called with
                    // the column first and the row second, both zero-based.
                    CellChange_Event_01_1_KHBS(e.Column, e.Row);
                }

                if (winFpSpread.ActiveSheet.SheetName == "01-KHBS")
                {
                    // The 01-KHBS sheet has its own handler, with the same column-then-row order.
                    // At most one of the two handlers runs, since a sheet has only one name.
                    CellChange_Event_01_KHBS(e.Column, e.Row);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged under this method's name and not rethrown. The cells
                // stay as far as the handler got before the failure.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        //------------------------End Code tu dong tinh toan trong excel----------------
    }
}
