/*
 * Runs the print command and the sheet-tab switching of the declaration form. cmdPrint_Click may
 * first re-run the KHBS aggregation (btnTongHopKHBS_Click). It then recalculates and validates
 * through WinDoWorkEvent, applies presence rules on SheetInfos for some MenuID values, and scans
 * the tab colours for pink before it prints or shows message "0005". winFpSpread_SheetTabClick
 * decides per MenuID and tab index whether btnTaiBangKe and pnTimKiem are visible, then refreshes
 * the F5/F7 panels through DisplayF5F7 and rearranges the button panel. The handlers share the
 * flags isDataChanged, isDataChangedCallTHKhbs and WinSettings.isActionPrint; btnTaiBangKe_Click
 * sets the first two so the next print recalculates and re-aggregates.
 */
#region

using System.Web.Services;
using Ionic.Zip;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using Microsoft.Win32;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Control;
using System.Linq;
using System.Reflection;
using System.Drawing;

#endregion

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        #region private method

        /// <summary>
        /// Print handler; pink tab colour is the signal of invalid sheets, so validation steps
        /// colour tabs and the final loop reads them before deciding whether to print.
        /// </summary>
        private void cmdPrint_Click(object sender, EventArgs e)
        {
            // The spread's description is set to "NotCheck" while recalculating and must be
            // restored afterwards; the finally block puts this saved value back on every exit,
            // including the early returns.
            string acc = winFpSpread.AccessibleDefaultActionDescription;
            try
            {
                // Held true for the whole handler; the finally block resets it to false even after
                // the early returns that skip the explicit resets.
                WinSettings.isActionPrint = true;

                bool isValid = true;
                bool isSpecial = false;
                // Wrapping MenuID in '#' forces a whole-token match: "B3" becomes "#B3#" and
                // matches, while a shorter id such as "B" becomes "#B#" and does not match inside
                // "#B3#".
                string specialMenu = "#B3#B4#B5#A2#A5#A6#A7#C1#C2#C3#C4#C5#";
                if (specialMenu.Contains("#" + WinSettings.MenuID + "#"))
                {
                    // Special menus always take the recalculation branch below, even when the data
                    // is already valid and unchanged.
                    isSpecial = true;
                }

                //Neu chua tong hop file khbs thi tong hop
                if (WinSettings.ToKhaiInfo.KieuKHBS == "3"
                    && !isClickTongHopKHBS
                    && WinSettings.TTPeriodInfo.LoaiToKhai == "B"
                    && !File.Exists(WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo,
                                                                      WinSettings.ToKhaiInfo.SheetInfos[0].DataFile,
                                                                      HTKKConfig.DATAFILES + "\\" +
                                                                      WinSettings.HTKKHeaderInfo.mst + "\\",
                                                                      WinSettings.ToKhaiInfo.VersionXML)))
                {
                    // The first case re-aggregates when KHBS type is "3" on a "B" declaration,
                    // aggregation was not clicked yet and the data file for the first sheet does
                    // not exist; isClickTongHopSNNC is cleared before the aggregation handler
                    // runs.
                    isClickTongHopSNNC = false;
                    btnTongHopKHBS_Click(sender, e);
                }
                else if (isDataChangedCallTHKhbs
                         && WinSettings.TTPeriodInfo.LoaiToKhai == "B"
                         && WinSettings.ToKhaiInfo.KieuKHBS == "3")
                {
                    // The second case re-aggregates after data changed; clearing the flag
                    // afterwards means later prints skip aggregation until btnTaiBangKe_Click sets
                    // it again.
                    isClickTongHopSNNC = false;
                    btnTongHopKHBS_Click(sender, e);
                    isDataChangedCallTHKhbs = false;
                }

                //Thêm thông tin chung về người ký và ngày ký trước khi in
                if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
                {
                    // Signer and signing date are filled before validation and printing, so the
                    // printed KHBS carries them.
                    SetThongTinChungNguoiKyNgayKyKHBS();
                }

                //Neu bao cao dau ra bi thay doi ty bang tay thi chay ham tinh toan
                winFpSpread.AccessibleDefaultActionDescription = "NotCheck";
                // Recalculates only when the last check failed, data changed since then, or the
                // menu is special; otherwise the KHBS case is rechecked in the else branch without
                // recalculation.
                if (!isDataValid || isDataChanged || isSpecial)
                {
                    WinDoWorkEvent.WinDoWorkKiemTra(winFpSpread);

                    if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
                    {
                        // For KHBS the last two sheets are revalidated; each invalid one gets a
                        // pink tab, which the scan further down turns into a refusal to print.
                        // SheetInfos must hold at least two entries here.
                        Validate_01_KHBS();
                        if (
                            !WinSettings.ToKhaiInfo.SheetInfos[WinSettings.ToKhaiInfo.SheetInfos.Count - 1].
                                 isValidData)
                        {
                            isValid = false;
                            winFpSpread.TabStrip[
                                WinSettings.ToKhaiInfo.SheetInfos.Count - 1].BackColor =
                                Color.Pink;
                        }
                        if (
                            !WinSettings.ToKhaiInfo.SheetInfos[WinSettings.ToKhaiInfo.SheetInfos.Count - 2].
                                 isValidData)
                        {
                            isValid = false;
                            winFpSpread.TabStrip[
                                WinSettings.ToKhaiInfo.SheetInfos.Count - 2].BackColor =
                                Color.Pink;
                        }
                    }
                }
                else if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
                {
                    //Danh dau lai va kiem tra tung sheet
                    Validate_01_KHBS();
                    // Same last-two-sheet check as above, run when no recalculation was needed, so
                    // KHBS sheets are always re-marked before printing.
                    if (
                        !WinSettings.ToKhaiInfo.SheetInfos[WinSettings.ToKhaiInfo.SheetInfos.Count - 1].isValidData)
                    {
                        isValid = false;
                        winFpSpread.TabStrip[WinSettings.ToKhaiInfo.SheetInfos.Count - 1].BackColor =
                            Color.Pink;
                    }
                    if (
                        !WinSettings.ToKhaiInfo.SheetInfos[WinSettings.ToKhaiInfo.SheetInfos.Count - 2].isValidData)
                    {
                        isValid = false;
                        winFpSpread.TabStrip[WinSettings.ToKhaiInfo.SheetInfos.Count - 2].BackColor =
                            Color.Pink;
                    }
                }

                //Bạn chưa chọn bảng kê nào (nếu user không chọn bk nào)
                if (WinSettings.MenuID.Equals("57"))
                {
                    // If the "CHECK_CHON" key is absent, obj stays null and that null is what
                    // ConvertToBool receives.
                    object obj = null;
                    WinSettings.ToKhaiInfo.dicObject.TryGetValue("CHECK_CHON", out obj);
                    if (!ConvertHelpers.ConvertToBool(obj))
                    {
                        frmMessage NotValidData = new frmMessage("0449", "3", "3", "Thông báo");
                        NotValidData.ShowDialog();
                        WinSettings.isActionPrint = false;
                        return;
                    }
                }
				//Báo lỗi khi sheetInfo null
				if (WinSettings.MenuID.Equals("78") || WinSettings.MenuID.Equals("A1"))
				{
					// For menus 78 and A1 exactly one of sheets 2 and 3 must be present: both null
					// or both set shows "0478" and stops; SheetInfos needs at least four entries.
					if ((WinSettings.ToKhaiInfo.SheetInfos[2] == null && WinSettings.ToKhaiInfo.SheetInfos[3] == null)
						|| (WinSettings.ToKhaiInfo.SheetInfos[2] != null && WinSettings.ToKhaiInfo.SheetInfos[3] != null))
					{
						frmMessage NotValidData = new frmMessage("0478", "3", "3", "Thông báo");
						NotValidData.ShowDialog();
						return;
					}
				}
				if (WinSettings.MenuID.Equals("C1"))
				{
					// Menu C1 needs sheet 1 plus at least one of sheets 2 or 3; for example sheet
					// 1 and sheet 3 present passes, sheet 1 alone fails with "0498".
					if (WinSettings.ToKhaiInfo.SheetInfos[1] != null && (WinSettings.ToKhaiInfo.SheetInfos[2] != null || WinSettings.ToKhaiInfo.SheetInfos[3] != null))
					{
						//continute
					}
					else
					{
						frmMessage NotValidData = new frmMessage("0498", "3", "3", "Thông báo");
						NotValidData.ShowDialog();
						return;
					}
				}
				if (WinSettings.MenuID.Equals("C2"))
				{
					// Menu C2 needs both sheet 1 and sheet 2, otherwise "0498" is shown and
					// printing stops.
					if (WinSettings.ToKhaiInfo.SheetInfos[1] != null && WinSettings.ToKhaiInfo.SheetInfos[2] != null)
					{
						//continute
					}
					else
					{
						frmMessage NotValidData = new frmMessage("0498", "3", "3", "Thông báo");
						NotValidData.ShowDialog();
						return;
					}
				}
				if (WinSettings.MenuID.Equals("C3") || WinSettings.MenuID.Equals("C4") || WinSettings.MenuID.Equals("C5"))
				{
					// Menus C3 to C5 apply the same two-sheet rule as C2 but report "0499".
					if (WinSettings.ToKhaiInfo.SheetInfos[1] != null && WinSettings.ToKhaiInfo.SheetInfos[2] != null)
					{
						//continute
					}
					else
					{
						frmMessage NotValidData = new frmMessage("0499", "3", "3", "Thông báo");
						NotValidData.ShowDialog();
						return;
					}
				}
                // Any pink tab counts, including tabs coloured by earlier validation passes, since
                // nothing here resets the colours.
                for (int i = 0; i < winFpSpread.Sheets.Count; i++)
                {
                    if (winFpSpread.TabStrip[i].BackColor == Color.Pink)
                    {
                        isValid = false;
                        break;
                    }
                }

                // Menu 35 returns right after the message while other menus fall through to the
                // restore lines; in both cases nothing is printed.
                if (WinSettings.MenuID == "35" && !isValid)
                {
                    frmMessage NotValidData = new frmMessage("0005", "3", "3", "Thông báo");
                    NotValidData.ShowDialog();
                    WinSettings.isActionPrint = false;
                    return;
                }
                else if (!isValid)
                {
                    frmMessage NotValidData = new frmMessage("0005", "3", "3", "Thông báo");
                    NotValidData.ShowDialog();
                }
                else
                {
                    // Printing happens only when no tab is pink; layout is resumed first, and
                    // focus moves to the child panel afterwards.
                    pnWinSpread.ResumeLayout();
                    WinDoWorkEvent.WinDoWorkPrint(winFpSpread, WinSettings.TTPeriodInfo);
                    ActiveControl = WinSettings.myWinToKhai.panelChild;
                }
                winFpSpread.AccessibleDefaultActionDescription = acc;
                WinSettings.isActionPrint = false;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so a failed print leaves the form open with
                // flags restored by finally.
                WinSettings.isActionPrint = false;
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
            finally
            {
                winFpSpread.AccessibleDefaultActionDescription = acc;
                WinSettings.isActionPrint = false;
            }
        }

        private void cbbTimKiem_SelectedValueChanged(object sender, EventArgs e)
        {
            // Only stores 21 in the shared index field.
            index = 21;
        }

        /// <summary>
        /// Opens the file-loading control inside the child panel.
        /// </summary>
        private void btnTaiBangKe_Click(object sender, EventArgs e)
        {
            try
            {
                FormProcess.AddControl(new frmWinHTKKOpenFile(winFpSpread), WinSettings.myWinToKhai.panelChild);
                // Both flags are set as soon as the loader control is added, not after a file is
                // actually loaded, so the next print always recalculates and, for KHBS,
                // re-aggregates.
                isDataChanged = true;
                isDataChangedCallTHKhbs = true;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Sets button visibility per MenuID and clicked tab, then refreshes the dependent panels;
        /// menus not listed and menu 70 leave the visibility from the previous tab unchanged.
        /// </summary>
        internal void winFpSpread_SheetTabClick(object sender, SheetTabClickEventArgs e)
        {
            try
            {
                // On a "B" declaration the second-to-last sheet hides the load button for every
                // menu, before any menu rule is checked.
                if ((WinSettings.TTPeriodInfo.LoaiToKhai == "B") && (e.SheetTabIndex == winFpSpread.Sheets.Count - 2))
                {
                    btnTaiBangKe.Visible = false;
                }
                else
                {
                    if (WinSettings.ToKhaiInfo.MenuID == "70")
                    {
                       
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "38")
                    {
                        if (e.SheetTabIndex == 0)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "G5")
                    {
                        if (e.SheetTabIndex == 1 || e.SheetTabIndex == 2 || e.SheetTabIndex == 3 || e.SheetTabIndex == 4 || e.SheetTabIndex == 5)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "B9")
                    {
                        // Menu B9 also shows the search panel on tabs 1 to 3, and hides both
                        // controls on every other tab.
                        if (e.SheetTabIndex == 1 || e.SheetTabIndex == 2 || e.SheetTabIndex == 3)
                        {
                            pnTimKiem.Visible = true;
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            pnTimKiem.Visible = false;
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "N7")
                    {
                        if (e.SheetTabIndex == 0  || e.SheetTabIndex == 1 || e.SheetTabIndex == 2 || e.SheetTabIndex == 3)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "N2")
                    {
                        if (e.SheetTabIndex == 1)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "33" || WinSettings.ToKhaiInfo.MenuID == "57")
                    {
                        //Thêm button tìm kiếm
                        if (e.SheetTabIndex == 1 || e.SheetTabIndex == 2 || e.SheetTabIndex == 3)
                        {
                            // Menus 33 and 57 show both the search panel and the load button on
                            // tabs 1 to 3.
                            pnTimKiem.Visible = true;
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            pnTimKiem.Visible = false;
                            
                            if (e.SheetTabIndex == 3) 
                                btnTaiBangKe.Visible = true; 
                            else 
                                btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "31")
                    {
                        if (e.SheetTabIndex == 1)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "G8")
                    {
                        if (e.SheetTabIndex == 1)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "L4")
                    {
                        if (e.SheetTabIndex == 1)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "79")
                    {
                        if (e.SheetTabIndex == 1 || e.SheetTabIndex == 2)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "T8")
                    {
                        if (e.SheetTabIndex == 1 || e.SheetTabIndex == 3)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "03")
                    {
                        // Menu 03 shows the load button only on tab 12.
                        if (e.SheetTabIndex == 12)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "G7")
                    {
                        if (e.SheetTabIndex == 2 || e.SheetTabIndex == 3 || e.SheetTabIndex == 4 || e.SheetTabIndex == 5)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "D1")
                    {
                        // Menu D1 shows the load button on tabs 5 to 7 only.
                        if (e.SheetTabIndex == 5 || e.SheetTabIndex == 6 || e.SheetTabIndex == 7)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "D4")
                    {
                        if (e.SheetTabIndex == 1 || e.SheetTabIndex == 2 || e.SheetTabIndex == 3)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "L8")
                    {
                        if (e.SheetTabIndex == 1)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "C8")
                    {
                        if (e.SheetTabIndex == 1)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                }
                
                // Panels are refreshed after visibility changes so that ArrangeHorizonPanel lays
                // out pnButon with the final set of visible controls.
                DisplayF5F7(e.SheetTabIndex);
                InitTimKiem(e.SheetTabIndex);
                ArrangeHorizonPanel(pnButon);

                // Row and column indexes of the cell remembered at tab time are 0-based and passed
                // as 1-based by adding one; for example row 0, column 2 is sent as 1 and 3.
                WinDoWorkEvent.CellChangeBeforClickTab(winFpSpread, winFpSpread.ActiveSheetIndex,
                                                       cellActiveWhileTab.Row.Index + 1,
                                                       cellActiveWhileTab.Column.Index + 1);

                //Xử lý đặc thù bảng kê 310AC-01
                if (e.SheetTabIndex == 2)
                {
                    // Runs for tab index 2 on every menu, not only one declaration type.
                    WinSpreadProcess.reloadBc26AcPl310(winFpSpread);
                }

                if (WinSettings.ToKhaiInfo.KieuKHBS == "3" && WinSettings.TTPeriodInfo.LoaiToKhai == "B")
                {
                    // For KHBS type "3" on a "B" declaration, resizes the table height when the
                    // second-to-last sheet is shown, the same sheet that hides the load button
                    // above.
                    if (e.SheetTabIndex == WinSettings.ToKhaiInfo.SheetInfos.Count - 2)
                        SetHeightOfTable_01_KHBS(WinSettings.ToKhaiInfo.SheetInfos.Count - 2);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// pnF5 is shown when any table of the sheet has row cells, and pnF7 when any table has
        /// static header or footer cells; with no tables both are hidden. iSheetIndex must be a
        /// valid SheetInfos index, otherwise the exception is logged and the panels keep their
        /// previous state.
        /// </summary>
        private void DisplayF5F7(int iSheetIndex)
        {
            try
            {
                bool flag = false;
                bool flag2 = false;

                if (WinSettings.ToKhaiInfo.SheetInfos[iSheetIndex].Tables != null)
                    if (WinSettings.ToKhaiInfo.SheetInfos[iSheetIndex].Tables.Count > 0)
                    {
                       
                        // f5
                        for (int i = 0; i < WinSettings.ToKhaiInfo.SheetInfos[iSheetIndex].Tables.Count; i++)
                        {
                            // RowsInfo itself is dereferenced without a null check; only its Cells
                            // collection is tested.
                            if (WinSettings.ToKhaiInfo.SheetInfos[iSheetIndex].Tables[i].RowsInfo.Cells != null)
                                if (WinSettings.ToKhaiInfo.SheetInfos[iSheetIndex].Tables[i].RowsInfo.Cells.Count > 0)
                                {
                                    flag = true;
                                    break;
                                }
                        }
                        pnF5.Visible = flag;

                        // The scan stops at the first table with a static header or footer cell; a
                        // header match breaks out before that table's footer is checked.
                        for (int i = 0; i < WinSettings.ToKhaiInfo.SheetInfos[iSheetIndex].Tables.Count; i++)
                        {
                            //f7
                            if (WinSettings.ToKhaiInfo.SheetInfos[iSheetIndex].Tables[i].Header != null)
                                if (WinSettings.ToKhaiInfo.SheetInfos[iSheetIndex].Tables[i].Header.StaticCells.Count > 0)
                                {
                                    flag2 = true;
                                    break;
                                }
                            if (WinSettings.ToKhaiInfo.SheetInfos[iSheetIndex].Tables[i].Footer != null)
                                if (WinSettings.ToKhaiInfo.SheetInfos[iSheetIndex].Tables[i].Footer.StaticCells.Count > 0)
                                {
                                    flag2 = true;
                                    break;
                                }
                        }
                        pnF7.Visible = flag2;
                    }
                    else
                    {
                        pnF5.Visible = false;
                        pnF7.Visible = false;
                    }
                else
                {
                    pnF5.Visible = false;
                    pnF7.Visible = false;
                }

                // Both visible puts pnF7 90 pixels to the right of pnF5; a single visible panel
                // goes to the origin; when neither is visible the locations are left untouched.
                if (pnF5.Visible && pnF7.Visible)
                {
                    pnF5.Location = new Point(0, 0);
                    pnF7.Location = new Point(90, 0);
                }
                else if (pnF7.Visible)
                {
                    pnF7.Location = new Point(0, 0);
                }
                else if (pnF5.Visible)
                {
                    pnF5.Location = new Point(0, 0);
                }

                // For menus "100_1", "100_5" or an empty MenuID, pnF5 is shown with the info label
                // whatever the tables contain, overriding the result above.
                if (WinSettings.MenuID == "100_1" || WinSettings.MenuID == "100_5" || WinSettings.MenuID == "")
                {
                    lblInfo.Text = "Ký hiệu * là bắt buộc nhập";
                    lblInfo.Location = new Point(4, 5);
                    // Height is set right after Size, so the label ends up 79 wide and 40 high.
                    this.lblInfo.Size = new System.Drawing.Size(79, 13);
                    lblInfo.Height = 40;
                    // Clearing removes every earlier child of pnF5, leaving lblInfo as its only
                    // content.
                    pnF5.Controls.Clear();
                    pnF5.Controls.Add(lblInfo);
                    pnF5.Visible = true;
                    pnF5.Location = new Point(0, 0);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        #endregion
    }
}
