/*
 * Handles several jobs on the declaration form: laying out a panel's controls from its right edge,
 * stepping a text search down one spreadsheet column, clearing the active sheet, and building the
 * supplementary-declaration appendix from differences between current values and those of the
 * previous supplementary filing. The summary button takes one of two paths depending on
 * WinSettings.ToKhaiInfo.KieuKHBS. For values other than "3" it rebuilds the two tables of the
 * last sheet from per-cell increases and decreases. For "3" it runs a fixed chain of
 * recalculations over the last two sheets. Default_01_1_KHBS prepares those sheets and assigns the
 * _mapMct map that the chain later reads; clearing reruns it. Search position lives in the index,
 * totalRow and result fields, so each search call resumes where the previous one stopped.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using Application = System.Windows.Forms.Application;
using ComboBox = System.Windows.Forms.ComboBox;
using DateTimePicker = System.Windows.Forms.DateTimePicker;
using FontStyle = System.Drawing.FontStyle;
using frmMessage = TAX.HTKK.Utilities.Control.frmMessage;
using Hashtable = System.Collections.Hashtable;
using MessageBox = System.Windows.Forms.MessageBox;
using TextBox = System.Windows.Forms.TextBox;
using Timer = System.Windows.Forms.Timer;
using HTKKFile = TAX.HTKK.Utilities.Core.HTKKFile;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// Works in one of two modes, depending on whether listControlProperties is empty. The
        /// first call records each control's name, X and visibility and sorts the records by X.
        /// Later calls only refresh visibility, matched by name. Either way, visible controls are
        /// then packed against the panel's right edge in their recorded left-to-right order.
        /// Because the list persists across calls, the first call fixes which controls take part
        /// and in what order, even after controls have moved.
        /// </summary>
        private void ArrangeHorizonPanel(Panel pn) // Sắp xếp, hiển thị/ không hiển thị các Control 
        {
            int visibleControl = 0; // Số lượng các Control hiển thị

            ControlProperties item = new ControlProperties();
            // In this first pass every control adds to visibleControl whatever its Visible flag,
            // so on the first call the panel is hidden only if it has no controls at all.
            if (listControlProperties.Count == 0)
            {
                //load
                foreach (var i in pn.Controls)
                {
                    Control c = (Control) i;
                    item.Name = c.Name;
                    item.X = c.Location.X;
                    item.Visible = c.Visible;
                    listControlProperties.Add(item); // Lưu trữ trong danh sách
                    visibleControl++;
                }

                // Sắp xếp lại thứ tự Control dựa trên toạ độ trục X
                for (int i = 0; i < listControlProperties.Count - 1; i++)
                {
                    for (int j = i + 1; j < listControlProperties.Count; j++)
                    {
                        // Exchange sort, ascending by the X recorded on the first call, so index 0
                        // ends up as the leftmost control.
                        if (listControlProperties[i].X > listControlProperties[j].X)
                        {
                            item = listControlProperties[i];
                            listControlProperties[i] = listControlProperties[j];
                            listControlProperties[j] = item;
                        }
                    }
                }
            }
            else
            {
                // Tìm kiếm theo Tên Control, sau đó thay đổi trạng thái đang hiển thị/không hiển thị
                for (var i = 0; i < listControlProperties.Count; i++)
                {
                    foreach (var j in pn.Controls)
                    {
                        Control c = (Control) j;
                        // Records are matched to controls by Name only; a control added to the
                        // panel after the first call has no record and is never positioned or
                        // counted.
                        if (c.Name == listControlProperties[i].Name)
                        {
                            // The record is read out, changed and written back to its list slot,
                            // so the list holds the updated visibility.
                            item = listControlProperties[i];
                            item.Visible = c.Visible;
                            listControlProperties[i] = item;
                            if (c.Visible) visibleControl++;
                        }
                    }
                }
            }

            // Nothing to show: the panel is hidden and the control positions are left as they
            // were.
            if (visibleControl == 0) // Không có điều khiển nào, ẩn Panel
            {
                pn.Visible = false;
                return;
            }

            pn.Visible = true;
            // Placement runs from the rightmost record to the leftmost, subtracting each control's
            // width plus a 2-pixel gap from posX. For example, a panel 300 wide with visible
            // controls 80 wide (left) and 100 wide (right) puts the right one at X=198 and the
            // left one at X=116. Hidden controls take no space, and Y is kept.
            var posX = pn.Width; // Vị trí bắt đầu trên trục X
            var offsetX = 0; // Khoảng cách giữa các Control liên tiếp
            for (var i = listControlProperties.Count - 1; i >= 0; i--)
            {
                if (!listControlProperties[i].Visible) continue;
                foreach (var j in pn.Controls)
                {
                    Control c = (Control) j;
                    if (c.Name != listControlProperties[i].Name) continue;
                    offsetX = 2 + c.Width; // khoảng cách cố định giữa control tiếp theo
                    posX -= offsetX; // Tính tọa độ tiếp theo để giữ khoảng cách như trên
                    c.Location = new Point(posX, c.Location.Y);
                }
            }
        }

        /// <summary>
        /// Finds the next row, from the field index onward, whose cell in column iColumn contains
        /// the search box text ignoring case. It highlights that row and leaves index on the row
        /// after it, so the next call continues from there. When the scan reaches totalRow without
        /// a hit, it either shows a message (if there were no earlier hits) or clears result and
        /// starts again from row 21. Repeated searches therefore cycle through the matches.
        /// </summary>
        private void TimKiem(int iColumn)
        {
            try
            {
                while (true)
                {
                    // Stops the scan when index is already past the last row, for example when an
                    // earlier call left it beyond totalRow.
                    if (index > totalRow) break;
                    // IndexOf on lower-cased copies gives a case-insensitive substring test; an
                    // empty search box matches the first row checked.
                    if (winFpSpread.ActiveSheet.Cells[index, iColumn].Text.ToLower().IndexOf(txtTimKiem.Text.ToLower()) !=
                        -1)
                    {
                        // For menu "57" the hit moves focus to the first sheet and to column T of
                        // the matched row instead of the searched column; 1 is subtracted from
                        // ColumnLettersToIndex's result to get the grid column.
                        if (WinSettings.MenuID.Equals("57"))
                        {
                            winFpSpread.ActiveSheetIndex = 0;
                            winFpSpread.ActiveSheet.SetActiveCell(index, HTKKFile.ColumnLettersToIndex("T") - 1);
                        }
                        else
                            winFpSpread.ActiveSheet.SetActiveCell(index, iColumn);

                        // ar keeps the highlighted row. result gets one entry per hit, and its
                        // count is what later tells the end-of-scan code whether any match has
                        // been found.
                        ar = winFpSpread.ActiveSheet.ActiveRow;
                        winFpSpread.ActiveSheet.ActiveRow.BackColor = Color.DarkCyan;
                        result.Add(txtTimKiem.Text);
                        // The resume point for the next call is the row after the hit.
                        index = winFpSpread.ActiveSheet.ActiveRow.Index + 1;

                        break;
                    }

                    index++;

                    // At the last row the check uses a case-sensitive Contains. If it matches,
                    // continue returns to the top of the loop, where the case-insensitive test
                    // handles that row; otherwise the scan has run out of rows.
                    if (index == totalRow && winFpSpread.ActiveSheet.Cells[index, iColumn].Text.Contains(txtTimKiem.Text))
                    {
                        continue;
                    }
                    else if (index == totalRow &&
                             !winFpSpread.ActiveSheet.Cells[index, iColumn].Text.Contains(txtTimKiem.Text))
                    {
                        // No hit in the whole pass: a message dialog is shown and the start is
                        // reset to row 21 before leaving the loop.
                        if (result.Count == 0)
                        {
                            var frmMsg = new frmMessage("0160", "3", "", "Thông báo");
                            frmMsg.ShowDialog();
                            index = 21;
                            break;
                        }

                        // Earlier hits exist: they are forgotten and the loop goes on from row 21,
                        // so the next match found is the first one again.
                        if (result.Count != 0)
                        {
                            result.Clear();
                            index = 21;
                        }
                    }
                }

                // After a hit, index already points at the following row; once it has reached or
                // passed totalRow, the start is reset to 21 so the next search wraps.
                if (index < totalRow) return;
                index = 21;
            }
            catch (Exception ex)
            {
                // Any exception is logged and the search ends without a message to the user.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Clears the active sheet, then restores the form's defaults. The "key_action" = "CLEAR"
        /// entry sits in the shared GeneralFunctions.dicVar only while ClearData runs, so code that
        /// reads that dictionary during the clear sees it. The entry is removed before defaults are
        /// reapplied.
        /// </summary>
        private void cmdClear_Click(object sender, EventArgs e)
        {
            winFpSpread.SuspendLayout();
            WinDoWorkEvent.UpdateObjectValue(winFpSpread, new Dictionary<int, int>());
            HTKKFile.AddOrUpdateDicStr(GeneralFunctions.dicVar, "key_action", "CLEAR");
            WinSpreadProcess.ClearData(winFpSpread, winFpSpread.ActiveSheetIndex, true);
            // Both flags mark the form as changed. In this file, isDataChangedCallTHKhbs is set
            // back to false only at the end of the type "3" summary in btnTongHopKHBS_Click.
            isDataChanged = true;
            isDataChangedCallTHKhbs = true;
            selectValueOld = new Dictionary<string, string>();
            GeneralFunctions.dicVar.Remove("key_action");
            winFpSpread.ResumeLayout();
            // Runs after ResumeLayout; it does work only for KieuKHBS "3" with LoaiToKhai "B".
            Default_01_1_KHBS();
        }

        /// <summary>
        /// Builds the supplementary appendix. For KieuKHBS other than "3", it empties the first two
        /// tables of the last sheet and reloads the supplementary data. It then compares each
        /// tracked cell of sheet 0 with the previous filing's value and sends each nonzero
        /// difference to one of the two tables. Finally it grows the grid rows to fit what was
        /// collected. For "3", it hands the work to TongHopKhbsMoi and then reruns the
        /// recalculation chain on the last two sheets.
        /// </summary>
        private void btnTongHopKHBS_Click(object sender, EventArgs e)
        {
            try
            {
                winFpSpread.SuspendLayout();
                // Any value other than "3", including null, takes this path.
                if (WinSettings.ToKhaiInfo.KieuKHBS != "3")
                {
                    #region  Điền dữ liệu query vào phụ lục

                    var i = 0;
                    var j = 0;
                    // The appendix is taken to be the last sheet; its SheetInfo entry and its grid
                    // sheet share this index.
                    var indexOfFpSacReadWrite_Mo = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                    var tenMauChuKy = GeneralFunctions.ArrayCellId("BI_5");

                    // update data
                    var phuLucInfo = WinSettings.ToKhaiInfo.SheetInfos[indexOfFpSacReadWrite_Mo];

                    WinSettings.ToKhaiInfo.SheetInfos[indexOfFpSacReadWrite_Mo] = phuLucInfo;
                    // RemoveDataRows gets RowsValues.Count - 1, so each table shrinks back to a
                    // single row. This has to happen before RowsValues is cleared below, because
                    // the count is read from it.
                    WinSpreadProcess.RemoveDataRows(winFpSpread.Sheets[indexOfFpSacReadWrite_Mo],
                        phuLucInfo.Tables[0].Location.DataLocationTemplateRowStart,
                        phuLucInfo.Tables[0].RowsValues.Count - 1, phuLucInfo);
                    WinSpreadProcess.RemoveDataRows(winFpSpread.Sheets[indexOfFpSacReadWrite_Mo],
                        phuLucInfo.Tables[1].Location.DataLocationTemplateRowStart,
                        phuLucInfo.Tables[1].RowsValues.Count - 1, phuLucInfo);
                    // The remaining row of each table is then blanked with six values: three empty
                    // texts and three zeros.
                    var row = new HTKKCMCRowValue
                    {
                        RowValue = new List<string> {"", "", "", "0", "0", "0"}
                    };
                    WinSpreadProcess.SetValueRow(winFpSpread.Sheets[indexOfFpSacReadWrite_Mo], phuLucInfo.Tables[0], 0,
                        row);
                    WinSpreadProcess.SetValueRow(winFpSpread.Sheets[indexOfFpSacReadWrite_Mo], phuLucInfo.Tables[1], 0,
                        row);
                    // clear data of angenris
                    phuLucInfo.Tables[0].RowsValues.Clear();
                    // With both lists empty, rows added by TongHopKHBS are the only content. i and
                    // j are the running counters for Tables[0] and Tables[1], passed by ref so the
                    // called method can advance them.
                    phuLucInfo.Tables[1].RowsValues.Clear();
                    #endregion

                    // Đổ dữ liệu từ DB ra và update dữ liệu phụ lục
                    if (((Button) sender).Name != "btnTongHopKHBS") WinDoWorkEvent.SetUpDataKhbs(winFpSpread, WinSettings.TTPeriodInfo, false, WinSettings.HTKKHeaderInfo);
                    else WinDoWorkEvent.SetUpDataKhbs(winFpSpread, WinSettings.TTPeriodInfo, true, WinSettings.HTKKHeaderInfo);
                    // Update số liệu trên tờ khai 
                    for (var index = 0; index < WinSettings.KHBS.Count; index++)
                    {
                        // Every KHBS entry is checked against every static cell of KHBS_LanTruoc,
                        // and a pair matches when row and column are equal. The same position
                        // index1 is then used in the first sheet of ToKhaiInfo_BoSungLanTruoc, so
                        // both static cell lists must be in the same order.
                        for (var index1 = 0; index1 < WinSettings.KHBS_LanTruoc.StaticCells.Count; index1++)
                        {
                            if (WinSettings.KHBS_LanTruoc.StaticCells[index1].CellTemplate.ColIndex == WinSettings.KHBS[index].Cell.ColIndex && WinSettings.KHBS_LanTruoc.StaticCells[index1].CellTemplate.RowIndex == WinSettings.KHBS[index].Cell.RowIndex)
                            {
                                // valNEW is the current value on sheet 0 at the template position
                                // shifted down by one in row and column; valOLD is the previous
                                // supplementary filing's value at the same static position.
                                var valNEW = ConvertHelpers.ConvertToDouble(winFpSpread.Sheets[0].Cells[WinSettings.KHBS_LanTruoc.StaticCells[index1].CellTemplate.RowIndex - 1, WinSettings.KHBS_LanTruoc.StaticCells[index1].CellTemplate.ColIndex - 1].Value);
                                var valOLD = ConvertHelpers.ConvertToDouble(WinSettings.ToKhaiInfo_BoSungLanTruoc.SheetInfos[0].StaticCells[index1].Value);

                                // có sự chênh lệch giữa bảng kê và Phu luc
                                if (WinSettings.KHBS[index].DieuChinhTang == "1")
                                {
                                    //điều chỉnh tăng
                                    if (valNEW - valOLD < 0)
                                    {
                                        // The direction picks the table. For DieuChinhTang "1", a
                                        // drop goes to Tables[0] and a rise to Tables[1]; for any
                                        // other value this is reversed. Example: "1" with old 100
                                        // and new 150 gives +50, so the row goes to Tables[1] with
                                        // counter j. Equal values add no row.
                                        TongHopKHBS(phuLucInfo.Tables[0], ref i, valNEW, valOLD, phuLucInfo, indexOfFpSacReadWrite_Mo, index,0);
                                    }
                                    else if (valNEW - valOLD > 0)
                                    {
                                        TongHopKHBS(phuLucInfo.Tables[1], ref j, valNEW, valOLD, phuLucInfo, indexOfFpSacReadWrite_Mo, index,1);
                                    }
                                }
                                else
                                {
                                    //điều chỉnh giảm
                                    if (valNEW - valOLD < 0)
                                    {
                                        TongHopKHBS(phuLucInfo.Tables[1], ref j, valNEW, valOLD, phuLucInfo, indexOfFpSacReadWrite_Mo, index,1);
                                    }
                                    else if (valNEW - valOLD > 0)
                                    {
                                        TongHopKHBS(phuLucInfo.Tables[0], ref i, valNEW, valOLD, phuLucInfo, indexOfFpSacReadWrite_Mo, index,0);
                                    }
                                }
                            }
                            

                            // update số lãi của tiền thuế khi tăng khi giảm. phần cell tùy biến
                            // ==================================================================
                            // 01/KHBS / 02
                            double valThueTang = 0;
                            double valThueTangBS = 0;
                            int soThongBao = 0; 

                            double valThueGiam = 0;
                            double valThueGiamBS = 0;
                            int soThongBaoGiam = 0;
                            // This block runs for every static cell in every pass of the outer
                            // KHBS loop, not only for matched pairs. For KieuKHBS "1", it copies
                            // static positions 23 and 26 into three appendix cells each: old
                            // value, new value, and new minus old.
                            if (WinSettings.ToKhaiInfo.KieuKHBS.Equals("1"))
                            {
                                // update số lãi tiền thuế
                                if (index1 == 23)
                                {
                                    valThueTang = ConvertHelpers.ConvertToDouble(WinSettings.ToKhaiInfo_BoSungLanTruoc.SheetInfos[0].StaticCells[index1].Value);
                                    valThueTangBS = ConvertHelpers.ConvertToDouble(winFpSpread.Sheets[0].Cells[WinSettings.KHBS_LanTruoc.StaticCells[index1].CellTemplate.RowIndex - 1, WinSettings.KHBS_LanTruoc.StaticCells[index1].CellTemplate.ColIndex - 1].Value);
                                    // ArrayCellId yields the column at [0] and the row at [1], as
                                    // the Cells[row, col] indexing shows; values are written as
                                    // strings.
                                    this.winFpSpread.Sheets[indexOfFpSacReadWrite_Mo].Cells[GeneralFunctions.ArrayCellId("BJ_5")[1], GeneralFunctions.ArrayCellId("BJ_5")[0]].Value = valThueTang.ToString();
                                    this.winFpSpread.Sheets[indexOfFpSacReadWrite_Mo].Cells[GeneralFunctions.ArrayCellId("BK_5")[1], GeneralFunctions.ArrayCellId("BK_5")[0]].Value = valThueTangBS.ToString();
                                    // BL_5 gets new minus old. For example, old 1000 and new 1200
                                    // gives 200; a lower new value gives a negative result.
                                    this.winFpSpread.Sheets[indexOfFpSacReadWrite_Mo].Cells[GeneralFunctions.ArrayCellId("BL_5")[1], GeneralFunctions.ArrayCellId("BL_5")[0]].Value = (valThueTangBS - valThueTang).ToString();
                                }
                                // update số lãi vi phạ
                                else if (index1 == 26)
                                {
                                    valThueGiam = ConvertHelpers.ConvertToDouble(WinSettings.ToKhaiInfo_BoSungLanTruoc.SheetInfos[0].StaticCells[index1].Value);
                                    valThueGiamBS = ConvertHelpers.ConvertToDouble(winFpSpread.Sheets[0].Cells[WinSettings.KHBS_LanTruoc.StaticCells[index1].CellTemplate.RowIndex - 1, WinSettings.KHBS_LanTruoc.StaticCells[index1].CellTemplate.ColIndex - 1].Value);
                                    // The same three-cell write for position 26, into BJ_6, BK_6
                                    // and BL_6.
                                    this.winFpSpread.Sheets[indexOfFpSacReadWrite_Mo].Cells[GeneralFunctions.ArrayCellId("BJ_6")[1], GeneralFunctions.ArrayCellId("BJ_6")[0]].Value = valThueGiam.ToString();
                                    this.winFpSpread.Sheets[indexOfFpSacReadWrite_Mo].Cells[GeneralFunctions.ArrayCellId("BK_6")[1], GeneralFunctions.ArrayCellId("BK_6")[0]].Value = valThueGiamBS.ToString();
                                    this.winFpSpread.Sheets[indexOfFpSacReadWrite_Mo].Cells[GeneralFunctions.ArrayCellId("BL_6")[1], GeneralFunctions.ArrayCellId("BL_6")[0]].Value = (valThueGiamBS - valThueGiam).ToString();
                                }
                            }
                            // 01/KHBS / 03
                            else if (WinSettings.ToKhaiInfo.KieuKHBS.Equals("2"))
                            {
                                // update số lãi tiền thuế
                                var strPathCell = WinSettings.ToKhaiInfo.SheetInfos[indexOfFpSacReadWrite_Mo].StaticCells[18].Path;
                                // For KieuKHBS "2", the appendix's static cell 18 is the target.
                                // When its position equals that of the current KHBS_LanTruoc
                                // static cell, the old value, the new value and their difference
                                // go to appendix static cells 15, 16 and 18. Each is written into
                                // the SheetInfo model as a string and into the grid as a number,
                                // so the two stay in step.
                                var soThucNopCell = winFpSpread.Sheets[indexOfFpSacReadWrite_Mo].Cells[WinSettings.ToKhaiInfo.SheetInfos[indexOfFpSacReadWrite_Mo].StaticCells[18].CellTemplate.RowIndex - 1,
                                              WinSettings.ToKhaiInfo.SheetInfos[indexOfFpSacReadWrite_Mo].StaticCells[18].CellTemplate.ColIndex - 1];
                                // Số thuế thực nộp trong phụ lục 01-kkbbs
                                if ((GeneralFunctions.ArrayCellId(strPathCell)[0] == WinSettings.KHBS_LanTruoc.StaticCells[index1].CellTemplate.ColIndex - 1 &&
                                    GeneralFunctions.ArrayCellId(strPathCell)[1] == WinSettings.KHBS_LanTruoc.StaticCells[index1].CellTemplate.RowIndex - 1))
                                {
                                    var valThue = ConvertHelpers.ConvertToDouble(WinSettings.ToKhaiInfo_BoSungLanTruoc.SheetInfos[0].StaticCells[index1].Value);
                                    // The new value is read from sheet 0 at the position named by
                                    // static cell 18's path, not from the appendix sheet.
                                    var valThueBS = ConvertHelpers.ConvertToDouble(winFpSpread.Sheets[0].Cells[GeneralFunctions.ArrayCellId(strPathCell)[1], GeneralFunctions.ArrayCellId(strPathCell)[0]].Value);
                                    WinSettings.ToKhaiInfo.SheetInfos[indexOfFpSacReadWrite_Mo].StaticCells[15].Value = valThue.ToString();
                                    winFpSpread.Sheets[indexOfFpSacReadWrite_Mo].Cells[WinSettings.ToKhaiInfo.SheetInfos[indexOfFpSacReadWrite_Mo].StaticCells[15].CellTemplate.RowIndex - 1, WinSettings.ToKhaiInfo.SheetInfos[indexOfFpSacReadWrite_Mo].StaticCells[15].CellTemplate.ColIndex - 1].Value = valThue;
                                    WinSettings.ToKhaiInfo.SheetInfos[indexOfFpSacReadWrite_Mo].StaticCells[16].Value = valThueBS.ToString();
                                    winFpSpread.Sheets[indexOfFpSacReadWrite_Mo].Cells[WinSettings.ToKhaiInfo.SheetInfos[indexOfFpSacReadWrite_Mo].StaticCells[16].CellTemplate.RowIndex - 1, WinSettings.ToKhaiInfo.SheetInfos[indexOfFpSacReadWrite_Mo].StaticCells[16].CellTemplate.ColIndex - 1].Value = valThueBS;
                                    // chenhLech is new minus old; it overwrites static cell 18,
                                    // the same cell whose path was used for the match.
                                    var chenhLech = valThueBS - valThue;
                                    WinSettings.ToKhaiInfo.SheetInfos[indexOfFpSacReadWrite_Mo].StaticCells[18].Value = chenhLech.ToString();
                                    winFpSpread.Sheets[indexOfFpSacReadWrite_Mo].Cells[WinSettings.ToKhaiInfo.SheetInfos[indexOfFpSacReadWrite_Mo].StaticCells[18].CellTemplate.RowIndex - 1, WinSettings.ToKhaiInfo.SheetInfos[indexOfFpSacReadWrite_Mo].StaticCells[18].CellTemplate.ColIndex - 1].Value = chenhLech;
                                }                               
                            }
                            // ==================================================================
                        }
                    }
                  
                    #region update table total row

                    // Each appendix table now gets grid rows for what was collected. An empty
                    // table receives one row of its template defaults with RowDisplay "1", so it
                    // still shows a row. A table with n > 1 rows gets n - 1 rows inserted at its
                    // template start.
                    var indexTable = 0;
                    foreach (var table in phuLucInfo.Tables)
                    {
                        if (table.RowsValues.Count == 0)
                        {
                            var rowValues = new List<string>();
                            var rowInfo = table.RowsInfo;
                            for (var countRowValue = 0; countRowValue < rowInfo.Cells.Count; countRowValue++)
                            {
                                rowValues.Add(rowInfo.Cells[countRowValue].DefaultValue);
                            }
                            table.RowsValues.Add(new HTKKCMCRowValue()
                            {
                                RowValue = rowValues,
                                RowDisplay = "1"
                            });
                        }

                        if (table.RowsValues.Count > 1)
                        {
                            // Example: three rows in a table starting at row 10 inserts two rows.
                            // IncrementStaticCell then shifts static cells from row 10 by two, and
                            // every table starting below row 10 moves down by two. Tables handled
                            // later in this loop are therefore written at their shifted rows.
                            WinSpreadProcess.InsertTableRowData(winFpSpread.Sheets[indexOfFpSacReadWrite_Mo], table.Location.DataLocationTemplateRowStart, -1,
                                table.Location.DataLocationTemplateRowStart, -1,
                                table.RowsValues.Count - 1, -1);

                            phuLucInfo.IncrementStaticCell((long)table.Location.DataLocationTemplateRowStart,
                                table.RowsValues.Count - 1);

                            foreach (var table2 in phuLucInfo.Tables)
                            {
                                if (table2.Location.DataLocationTemplateRowStart > table.Location.DataLocationTemplateRowStart)
                                    table2.Increment(table.RowsValues.Count - 1);
                            }

                            for (var index = 0; index < table.RowsValues.Count; index++)
                            {
                                // Rows are written after this table's shifts are done, so each
                                // value lands at the updated position.
                                WinSpreadProcess.SetValueRow(winFpSpread.Sheets[indexOfFpSacReadWrite_Mo], table, index, table.RowsValues[index]);
                            }
                            // reset lại display mục D
                            WinSpreadProcess.fpSpReindexingTableTemplate(winFpSpread.Sheets[indexOfFpSacReadWrite_Mo], phuLucInfo.Tables[indexTable]);
                        }
                        else
                            WinSpreadProcess.SetValueRow(winFpSpread.Sheets[indexOfFpSacReadWrite_Mo], table, 0,
                                table.RowsValues[0]);
                        // indexTable follows the foreach position, so
                        // phuLucInfo.Tables[indexTable] is the current table.
                        indexTable++;
                    }

                    #endregion

                    // Both branches set isClickTongHopKHBS. The layout is resumed before the modal
                    // message so the grid is redrawn behind it.
                    isClickTongHopKHBS = true;
                    isDataChanged = true;
                    winFpSpread.ResumeLayout();
                    var frmMsg = new frmMessage("0222", "3", "", "Thông báo");
                    frmMsg.ShowDialog();
                }
                // Neu là 03/KHBS
                else
                {
                    // Type "3": the last sheet is the new appendix and the second-last is the one
                    // held in the _Old variables. Grid sheet and SheetInfo use the same index for
                    // each.
                    var indexOfSheet_PL01_KHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                    var fpSpread_01_KHBS = winFpSpread.Sheets[indexOfSheet_PL01_KHBS];
                    var sheetInfo_01_KHBS = WinSettings.ToKhaiInfo.SheetInfos[indexOfSheet_PL01_KHBS];
                    var indexOfSheet_PL01_KHBS_Old = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                    var fpSpread_Old_01_KHBS = winFpSpread.Sheets[indexOfSheet_PL01_KHBS_Old];
                    var sheetInfo_Old_01_KHBS = WinSettings.ToKhaiInfo.SheetInfos[indexOfSheet_PL01_KHBS_Old];
                    // TongHopKhbsMoi fills the data first; the steps below recalculate on top of
                    // it in a fixed order.
                    TongHopKhbsMoi();

                    #region copy từ Q276

                    TinhSoThuePhaiNopKhauTruHoan_01_KHBS();

                    // dicTieuMucKHBS is refreshed from the grid after the tax amounts are computed
                    // and before the allocation data is collected.
                    dicTieuMucKHBS = WinSpreadProcess.GetDMTieuMucKHBS(winFpSpread);

                    CollectionDynamicPhanBo_01_KHBS();

                    // Reads _mapMct, which in this file is assigned only in Default_01_1_KHBS.
                    SuaCotHuyenPhanBo_PL_01_KHBS(fpSpread_Old_01_KHBS, _mapMct);

                    AnHienSoThueThuHoiHoanTienNopCham_01_KHBS();

                    // The late days are computed before the late penalty amount.
                    TinhSoNgayNopCham();

                    TinhSoTienPhatNopCham();

                    // Cell types are changed on both sheets before SaveAllCellTypeOfSheet stores
                    // them, so the saved state includes these changes.
                    ChangeCellTypeNhieuLoaiTien(fpSpread_01_KHBS, sheetInfo_01_KHBS);
                    ChangeCellTypeNhieuLoaiTien(fpSpread_Old_01_KHBS, sheetInfo_Old_01_KHBS);

                    AnHienSoNgayVaSoTienNopCham_01_KHBS();

                    GeneralFunctions.SaveAllCellTypeOfSheet(fpSpread_01_KHBS, sheetInfo_01_KHBS, indexOfSheet_PL01_KHBS);
                    GeneralFunctions.SaveAllCellTypeOfSheet(fpSpread_Old_01_KHBS, sheetInfo_Old_01_KHBS, indexOfSheet_PL01_KHBS_Old);

                    #endregion

                    // Row heights of the second-last sheet are set after all recalculation.
                    // isDataChangedCallTHKhbs is cleared only here, in this branch.
                    SetHeightOfTable_01_KHBS(WinSettings.ToKhaiInfo.SheetInfos.Count - 2);
                    isClickTongHopKHBS = true;
                    isDataChangedCallTHKhbs = false;
                    winFpSpread.ResumeLayout();
                    var frmMsg = new frmMessage("0222", "3", "", "Thông báo");
                    frmMsg.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Prepares the two KHBS sheets when KieuKHBS is "3" and LoaiToKhai is "B"; otherwise it
        /// does nothing. It reloads the lookup dictionaries and the _mapMct maps, then sets
        /// headers, row heights, locks and cell types, and recomputes the late-payment figures on
        /// the second-last sheet. Cell types of both sheets are saved last.
        /// </summary>
        private void Default_01_1_KHBS()
        {
            try
            {
                if (WinSettings.ToKhaiInfo.KieuKHBS == "3" && WinSettings.TTPeriodInfo.LoaiToKhai == "B")
                {
                    var indexOfColumn_B = HTKKFile.ColumnLettersToIndex("B");

                    var indexOfColumn_AD = HTKKFile.ColumnLettersToIndex("H");

                    var indexOfColumn_BS = HTKKFile.ColumnLettersToIndex("P");

                    var indexOfColumn_Mota = HTKKFile.ColumnLettersToIndex("BS");

                    var indexOfColumn_MSoTienPhai = HTKKFile.ColumnLettersToIndex("AD");

                    var indexOfColumn_BV_TuDien = HTKKFile.ColumnLettersToIndex("AH");

                    var indexOfColumn_BT = HTKKFile.ColumnLettersToIndex("BV");

                    var indexOfColumn_BT_Goc = HTKKFile.ColumnLettersToIndex("BT");

                    var indexOfFpSacReadWrite_Mo = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                    var sheetMo = winFpSpread.Sheets[indexOfFpSacReadWrite_Mo];
                    var sheetInfoMo = WinSettings.ToKhaiInfo.SheetInfos[indexOfFpSacReadWrite_Mo];

                    var indexOfFpSacReadWrite_Old = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                    var sheetOdd = winFpSpread.Sheets[indexOfFpSacReadWrite_Old];
                    var sheetInfoOdd = WinSettings.ToKhaiInfo.SheetInfos[indexOfFpSacReadWrite_Old];

                    dicToKhaiPhuLucKHBS = WinSpreadProcess.GetDMToKhaiPhuLucKHBS();

                    dicTieuMucKHBS = WinSpreadProcess.GetDMTieuMucKHBS(winFpSpread);

                    // The add-appendix button is shown only when there are more than three sheets
                    // and the menu is neither "B9" nor "B8".
                    if (WinSettings.ToKhaiInfo.SheetInfos.Count > 3)
                    {
                        if (WinSettings.MenuID == "B9" || WinSettings.MenuID == "B8")
                        {
                            btnThemPhuLuc.Visible = false;
                        }
                        else btnThemPhuLuc.Visible = true;
                    }
                    else btnThemPhuLuc.Visible = false;

                    // LOAD CONTROL VPN3005-5395
                    _mapMct = WinFnProcess.GetMCT01("MapMCT.xml", WinSettings.ToKhaiInfo.MenuID);
                    // Both maps come from XML files, selected by the declaration's MenuID.
                    // UpdateXmlFileMapMCTSpecial receives both by ref and so may replace either
                    // one.
                    _mapMctTieuMuc = WinFnProcess.GetMCT01("MapMCT_TieuMuc.xml", WinSettings.ToKhaiInfo.MenuID);
                    UpdateXmlFileMapMCTSpecial(ref _mapMct, ref _mapMctTieuMuc);

                    SetHeaderKHBSMoi(sheetMo, sheetOdd);

                    //tao Header 03
                    SetHeightOfRow_01_KHBS();//||||CM TAG  VPN3005-5395

                    LockUnlock_01_1_KHBS();

                    //cho phép sửa 

                    SuaCotHuyenPhanBo_PL_01_KHBS(sheetOdd, _mapMct);
                    ReSetControltypeAndConfig();//||||CM TAG  VPN3005-5395
                    SetDefaultLoaiTienStatic();

                    ChangeCellTypeNhieuLoaiTien(sheetMo, sheetInfoMo);
                    ChangeCellTypeNhieuLoaiTien(sheetOdd, sheetInfoOdd);
                    // ẩn 
                    AnHienSoThueThuHoiHoanTienNopCham_01_KHBS();

                    // Both late-payment calculations run on the second-last sheet, with false,
                    // before rows are shown or hidden.
                    TinhSoNgayNhanDuocTienHoanThue_01_KHBS(sheetOdd, false);//||||CM TAG  VPN3005-5395

                    TinhSoTienChamNop_01_KHBS(sheetOdd, false);//||||CM TAG  VPN3005-5395

                    //ẩn hiện hàng     
                    AnHienSoNgayVaSoTienNopCham_01_KHBS();

                    // Cell types are saved last, after every change above.
                    GeneralFunctions.SaveAllCellTypeOfSheet(sheetMo, sheetInfoMo, indexOfFpSacReadWrite_Mo);
                    GeneralFunctions.SaveAllCellTypeOfSheet(sheetOdd, sheetInfoOdd, indexOfFpSacReadWrite_Old);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

        }
        #region VPN3005-5395 Convert layout

        /// <summary>
        /// Đặt độ cao của dòng/ hàng cho tờ khai
        /// </summary>	
        public void SetHeightOfRow_01_KHBS()
        {
            try
            {
                // Works on the second-last sheet. Each data row of the three Muc_A detail tables,
                // found by TablePath, is set to height 30, one row per RowsValues entry counted
                // from the table's template start.
                var index = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                var fpSpread = winFpSpread.Sheets[index];
                var tables = WinSettings.ToKhaiInfo.SheetInfos[index].Tables;
                var tableMucAI1 = tables.FirstOrDefault(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_I/Muc_1/ChiTiet");
                var tableMuc_AII = tables.FirstOrDefault(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_II/ChiTiet");
                var tableMuc_AIII = tables.FirstOrDefault(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_III/ChiTiet");

                // If a TablePath is not found, FirstOrDefault gives null and the next access
                // throws. The catch logs the exception, and the tables after that one are left
                // unchanged.
                var startRowIndexMuc_I1 = tableMucAI1.Location.DataLocationTemplateRowStart;
                for (var i = 0; i < tableMucAI1.RowsValues.Count; i++)
                {
                    GeneralFunctions.SetRowHeight(fpSpread, startRowIndexMuc_I1 + i, 30);
                }

                var startRowIndexMucII = tableMuc_AII.Location.DataLocationTemplateRowStart;
                for (var i = 0; i < tableMuc_AII.RowsValues.Count; i++)
                {
                    GeneralFunctions.SetRowHeight(fpSpread, startRowIndexMucII + i, 30);
                }

                var startRowIndexMucIII = tableMuc_AIII.Location.DataLocationTemplateRowStart;
                for (var i = 0; i < tableMuc_AIII.RowsValues.Count; i++)
                {
                    GeneralFunctions.SetRowHeight(fpSpread, startRowIndexMucIII + i, 30);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion
    }
}
