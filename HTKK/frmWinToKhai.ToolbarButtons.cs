/*
 * Handles the toolbar actions of the declaration form: deleting the active sheet, exiting with a
 * save prompt, running the data check, adding appendices, importing an XML declaration and filling
 * the search box. Every handler works on the shared winFpSpread grid and on WinSettings state:
 * MenuID, the period info and ToKhaiInfo.SheetInfos. The handlers coordinate through the form
 * flags isDataChanged, isDataChangedCallTHKhbs and isDataValid. Deletes, imports and adding
 * appendices raise isDataChanged, the check handler revalidates only when data changed or was last
 * found invalid, and exit asks to save while isDataChanged is set. Most handlers catch exceptions
 * and pass them to HTKKFile.Log instead of showing them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Text.RegularExpressions;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.XPath;
using System.Reflection;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Excel;
using HTKK.Forms.Controls;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.CodeDom.Compiler;
using System.Drawing;
using Ionic.Zip;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// Deletes the active sheet's data after a confirmation. First a chain of per-MenuID guards
        /// runs, and each shows a message and returns before anything is touched when the current
        /// sheet may not be deleted, so a blocked delete never asks for confirmation. After
        /// deletion the form either closes or goes back to sheet 0 and hides sheets that no longer
        /// have data. For type 3 KHBS supplements it then reruns the KHBS aggregation.
        /// </summary>
        private void cmdDelete_Click(object sender, EventArgs e)
        {
            try
            {
                #region Tờ khai G5
                //check sheet
                if (WinSettings.MenuID == "G5")
                {
                    // ArrayCellId gives a pair whose element 1 is used as the row and element 0 as
                    // the column in the Cells lookups below. These cells are always read from
                    // sheet 0, whatever sheet is active.
                    int[] Table01Chk = GeneralFunctions.ArrayCellId("B_6"); //CHECKBOX TẢN PHẨM SXXK
                    int[] Table02Chk = GeneralFunctions.ArrayCellId("B_8"); //CHECKBOX TB-PP SDNLLGX VÀ CTTB-PP
                    int[] Table03Chk = GeneralFunctions.ArrayCellId("B_10"); //CHECKBOX PHẾ LIỆU SXXK
                    int[] Table04Chk = GeneralFunctions.ArrayCellId("B_13"); //CHECKBOX TẢN THẤT TRONG ĐỊNH MỨC
                    int[] Table05Chk = GeneralFunctions.ArrayCellId("B_15"); //CHECKBOX TẢN THẤT VƯỢT ĐỊNH MỨC
                    int[] Table06Chk = GeneralFunctions.ArrayCellId("B_17"); //CHECKBOX TẢN THẤT CHƯA NHẬP

                    // Convert.ToBoolean turns a null cell value into false, so an untouched
                    // checkbox counts as unchecked.
                    bool Table01IsChkVal = Convert.ToBoolean(winFpSpread.Sheets[0].Cells[Table01Chk[1], Table01Chk[0]].Value);
                    bool Table02IsChkVal = Convert.ToBoolean(winFpSpread.Sheets[0].Cells[Table02Chk[1], Table02Chk[0]].Value);
                    bool Table03IsChkVal = Convert.ToBoolean(winFpSpread.Sheets[0].Cells[Table03Chk[1], Table03Chk[0]].Value);
                    bool Table04IsChkVal = Convert.ToBoolean(winFpSpread.Sheets[0].Cells[Table04Chk[1], Table04Chk[0]].Value);
                    bool Table05IsChkVal = Convert.ToBoolean(winFpSpread.Sheets[0].Cells[Table05Chk[1], Table05Chk[0]].Value);
                    bool Table06IsChkVal = Convert.ToBoolean(winFpSpread.Sheets[0].Cells[Table06Chk[1], Table06Chk[0]].Value);

                    //kiểm tra dữ liệu sheet 1
                    if (Table03IsChkVal == true && winFpSpread.ActiveSheetIndex == 1)
                    {
                        TAX.HTKK.Utilities.Control.frmMessage frmMess = new TAX.HTKK.Utilities.Control.frmMessage("0562", "3", "1", "Thông báo");
                        frmMess.ShowDialog();
                        return;
                    }
                    // The negated OR is true only when B_13 is ticked and the other five are all
                    // clear. For example, with only B_13 ticked it is
                    // !(false||false||false||false||false||false), which is true, so sheet 2 is
                    // blocked. Ticking B_6 as well makes it false and lets the delete go on.
                    if (!(Table01IsChkVal || Table02IsChkVal || Table03IsChkVal || Table04IsChkVal != true || Table05IsChkVal || Table06IsChkVal) && winFpSpread.ActiveSheetIndex == 2)
                    {
                        TAX.HTKK.Utilities.Control.frmMessage frmMess = new TAX.HTKK.Utilities.Control.frmMessage("0563", "3", "1", "Thông báo");
                        frmMess.ShowDialog();
                        return;
                    }
                }
                #endregion
                #region Tờ khai G7
                //check sheet
                if (WinSettings.MenuID == "G7")
                {
                    int[] Table01Chk = GeneralFunctions.ArrayCellId("Q_10"); //checkbox buôn bán tại CK
                    int[] Table02Chk = GeneralFunctions.ArrayCellId("Q_12"); //checkbox buôn bán quốc tế

                    bool Table01IsChkVal = Convert.ToBoolean(winFpSpread.Sheets[0].Cells[Table01Chk[1], Table01Chk[0]].Value);
                    bool Table02IsChkVal = Convert.ToBoolean(winFpSpread.Sheets[0].Cells[Table02Chk[1], Table02Chk[0]].Value);
                    //kiểm tra dữ liệu sheet 1
                    if ((winFpSpread.ActiveSheetIndex == 1 && Table01IsChkVal) || (Table02IsChkVal && winFpSpread.ActiveSheetIndex == 2))
                    {
                        TAX.HTKK.Utilities.Control.frmMessage frmMess = new TAX.HTKK.Utilities.Control.frmMessage("0537", "3", "1", "Thông báo");
                        frmMess.ShowDialog();
                        return;
                    }
                }
                #endregion

                #region ĐK thuộc kỳ tháng 12 tờ 31
                if ((WinSettings.MenuID == "31" || WinSettings.MenuID == "G8") && winFpSpread.ActiveSheetIndex == 1)
                {
                    // Quarter 4 of a quarterly period or month 12 of a monthly period blocks
                    // deleting sheet 1. Any other KieuKy value never matches here.
                    if ((WinSettings.TTPeriodInfo.KieuKy == "Q" && ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Quy, 0) == 4) || (WinSettings.TTPeriodInfo.KieuKy == "M" && ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) == 12))
                    {
                        TAX.HTKK.Utilities.Control.frmMessage frmMess = new TAX.HTKK.Utilities.Control.frmMessage("0368", "3", "1", "Thông báo");
                        frmMess.ShowDialog();
                        return;
                    }
                }
                #endregion

                // From here each MenuID group lists the sheet indexes it protects. A match shows
                // that group's message and returns, and the groups are checked one after another,
                // so a MenuID in several groups is tested against each of them.
                if (WinSettings.MenuID.Equals("78") || WinSettings.MenuID.Equals("53") || WinSettings.MenuID.Equals("A1") || WinSettings.MenuID.Equals("A3"))
                {
                    if (winFpSpread.ActiveSheetIndex == 1)
                    {
                        TAX.HTKK.Utilities.Control.frmMessage frmMess = new TAX.HTKK.Utilities.Control.frmMessage("0475", "3", "3", "Thông báo");
                        frmMess.ShowDialog();
                        return;
                    }
                    if (WinSettings.MenuID.Equals("A3"))
                    {
                        if (winFpSpread.ActiveSheetIndex == 2)
                        {
                            TAX.HTKK.Utilities.Control.frmMessage frmMess = new TAX.HTKK.Utilities.Control.frmMessage("0479", "3", "3", "Thông báo");
                            frmMess.ShowDialog();
                            return;
                        }
                    }
                }
                if (WinSettings.MenuID.Equals("A2") || WinSettings.MenuID.Equals("A5"))
                {
                    if (winFpSpread.ActiveSheetIndex == 1 || winFpSpread.ActiveSheetIndex == 4)
                    {
                        TAX.HTKK.Utilities.Control.frmMessage frmMess = new TAX.HTKK.Utilities.Control.frmMessage("0485", "3", "3", "Thông báo");
                        frmMess.ShowDialog();
                        return;
                    }
                }
                if (WinSettings.MenuID.Equals("A6"))
                {
                    if (winFpSpread.ActiveSheetIndex == 1)
                    {
                        TAX.HTKK.Utilities.Control.frmMessage frmMess = new TAX.HTKK.Utilities.Control.frmMessage("0486", "3", "3", "Thông báo");
                        frmMess.ShowDialog();
                        return;
                    }
                }
                if (WinSettings.MenuID.Equals("A7"))
                {
                    if (winFpSpread.ActiveSheetIndex == 1)
                    {
                        TAX.HTKK.Utilities.Control.frmMessage frmMess = new TAX.HTKK.Utilities.Control.frmMessage("0484", "3", "3", "Thông báo");
                        frmMess.ShowDialog();
                        return;
                    }
                }
                if (WinSettings.MenuID.Equals("B3"))
                {
                    if (winFpSpread.ActiveSheetIndex == 1 || winFpSpread.ActiveSheetIndex == 4)
                    {
                        TAX.HTKK.Utilities.Control.frmMessage frmMess = new TAX.HTKK.Utilities.Control.frmMessage("0491", "3", "3", "Thông báo");
                        frmMess.ShowDialog();
                        return;
                    }
                }
                if (WinSettings.MenuID.Equals("B5"))
                {
                    if (winFpSpread.ActiveSheetIndex == 1 || winFpSpread.ActiveSheetIndex == 4)
                    {
                        TAX.HTKK.Utilities.Control.frmMessage frmMess = new TAX.HTKK.Utilities.Control.frmMessage("0493", "3", "3", "Thông báo");
                        frmMess.ShowDialog();
                        return;
                    }
                }
                if (WinSettings.MenuID.Equals("B4"))
                {
                    if (winFpSpread.ActiveSheetIndex == 1)
                    {
                        TAX.HTKK.Utilities.Control.frmMessage frmMess = new TAX.HTKK.Utilities.Control.frmMessage("0492", "3", "3", "Thông báo");
                        frmMess.ShowDialog();
                        return;
                    }
                }
                if (WinSettings.MenuID.Equals("C1") || WinSettings.MenuID.Equals("C2"))
                {
                    if (winFpSpread.ActiveSheetIndex == 1)
                    {
                        TAX.HTKK.Utilities.Control.frmMessage frmMess = new TAX.HTKK.Utilities.Control.frmMessage("0498", "3", "3", "Thông báo");
                        frmMess.ShowDialog();
                        return;
                    }
                }
                // C2 is also in the group above for sheet 1, so its sheets 1 and 2 are both
                // blocked with the same message.
                if (WinSettings.MenuID.Equals("C2"))
                {
                    if (winFpSpread.ActiveSheetIndex == 2)
                    {
                        TAX.HTKK.Utilities.Control.frmMessage frmMess = new TAX.HTKK.Utilities.Control.frmMessage("0498", "3", "3", "Thông báo");
                        frmMess.ShowDialog();
                        return;
                    }
                }
                // For C3, C4 and C5 only sheet 0 and sheets from index 3 upward get past this
                // guard.
                if (WinSettings.MenuID.Equals("C3") || WinSettings.MenuID.Equals("C4") || WinSettings.MenuID.Equals("C5"))
                {
                    if (winFpSpread.ActiveSheetIndex == 1 || winFpSpread.ActiveSheetIndex == 2)
                    {
                        TAX.HTKK.Utilities.Control.frmMessage frmMess = new TAX.HTKK.Utilities.Control.frmMessage("0499", "3", "3", "Thông báo");
                        frmMess.ShowDialog();
                        return;
                    }
                }

                // The condition below decides the confirmation text, and the identical condition
                // after the Yes answer decides whether the delete ends by closing the form. The
                // two copies must stay the same, or the message shown would not match what
                // happens.
                string messageId = "";
                // It holds for sheet 0, for the listed MenuIDs, for T8 sheet 3, for any sheet
                // named KHBS, 01-KHBS or 01-1/KHBS, and for supplementary (B) declarations outside
                // the listed codes unless KieuKHBS is 3. Contains on the comma-joined text is a
                // substring test, so an ID that appears anywhere inside that text counts as
                // listed.
                if (winFpSpread.ActiveSheetIndex == 0 || WinSettings.MenuID == "33" || WinSettings.MenuID == "B9" || WinSettings.MenuID == "B8" || WinSettings.MenuID == "37" || WinSettings.MenuID == "N7"
                        || (WinSettings.MenuID == "T8" && winFpSpread.ActiveSheetIndex == 3)
                        || (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && !"30,I5,K9,K1,M7,K6,K8,73,55,71,31".Contains(WinSettings.MenuID) && WinSettings.ToKhaiInfo.KieuKHBS != "3")
                        || (winFpSpread.ActiveSheet.SheetName == "KHBS" ||  winFpSpread.ActiveSheet.SheetName == "01-KHBS") || winFpSpread.ActiveSheet.SheetName == "01-1/KHBS")
                    messageId = "0012";
                else messageId = "0032";
                TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage(messageId, "5", "2", "Thông báo");
                frm.ShowDialog();
                // Nothing is deleted unless the user answers Yes; any other answer returns with
                // the data unchanged.
                if (frm.Yes)
                {
                    
                    // WinDoWorkDelete receives the sheet dictionary and the active index, so that
                    // index must still point at the sheet the user confirmed.
                    WinDoWorkEvent.WinDoWorkDelete(winFpSpread, WinSettings.DicSheet, winFpSpread.ActiveSheetIndex);
                    
                    frmHTKKSystems frmHTKK = new frmHTKKSystems();
                    if (winFpSpread.ActiveSheetIndex == 0 || WinSettings.MenuID == "33" || WinSettings.MenuID == "B9" || WinSettings.MenuID == "B8" || WinSettings.MenuID == "37" || WinSettings.MenuID == "N7"
                        || (WinSettings.MenuID == "T8" && winFpSpread.ActiveSheetIndex == 3)
                        || (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && !"30,I5,K9,K1,M7,K6,K8,73,55,71,31".Contains(WinSettings.MenuID) && WinSettings.ToKhaiInfo.KieuKHBS != "3")
                        || (winFpSpread.ActiveSheet.SheetName == "KHBS" || winFpSpread.ActiveSheet.SheetName == "01-KHBS") || winFpSpread.ActiveSheet.SheetName == "01-1/KHBS")
                    {
                        isDeleteEvent = true;
                        Close();
                    }
                    else
                    {
                        // Otherwise the form stays open on sheet 0. The tab-click handler is
                        // invoked directly with tab 0, so the same handling as a user click on
                        // that tab runs.
                        winFpSpread.ActiveSheetIndex = 0;
                        winFpSpread_SheetTabClick(winFpSpread, new SheetTabClickEventArgs(0));
                        // Starting at 1 keeps sheet 0 visible. Each later sheet whose SheetInfos
                        // entry is null is hidden and its tab reset to white. The empty catch lets
                        // the loop continue when a lookup throws, such as when SheetInfos has
                        // fewer entries than the grid has sheets.
                        for (int j = 1; j < winFpSpread.Sheets.Count; j++)
                        {
                            try
                            {
                                if (WinSettings.ToKhaiInfo.SheetInfos[j] == null)
                                {
                                    winFpSpread.Sheets[j].Visible = false;
                                    winFpSpread.TabStrip[j].BackColor = System.Drawing.Color.White;
                                }
                            }
                            catch (Exception ex)
                            {

                            }
                        }
                    }

                    // For a type 3 KHBS supplement the KHBS summary is rebuilt at once.
                    // isClickTongHopSNNC is cleared before the call and isDataChangedCallTHKhbs
                    // afterwards, so after the rebuild the KHBS data is marked current while the
                    // declaration is still marked changed.
                    if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
                    {
                        //Tự động tổng hợp lại KHBS
                        isClickTongHopSNNC = false;
                        btnTongHopKHBS_Click(sender, e);
                        isDataChangedCallTHKhbs = false;
                        isDataChanged = true;
                    }

                    isDataChanged = true;
                }
                else return;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Closes the form, first asking to save when there are unsaved changes; MenuID 57 closes
        /// without asking. Yes saves through cmdSave_Click and then closes. Cancel keeps the form
        /// open. Any other answer discards the changes and closes. Both change flags are cleared on
        /// Yes and on No before Close runs.
        /// </summary>
        private void cmdExit_Click(object sender, EventArgs e)
        {
            try
            {

                if (isDataChanged && !WinSettings.MenuID.Equals("57"))
                {
                    var frmMess = new TAX.HTKK.Utilities.Control.frmMessage("0013", "6", "2", "Cảnh báo");
                    frmMess.ShowDialog();

                    if (frmMess.Yes)
                    {
                        cmdSave_Click(sender, e);
                        isDataChanged = false;
                        isDataChangedCallTHKhbs = false;                      
                    }
                    else if (frmMess.Cancel)
                    {
                        // Cancel returns before Close, leaving the form and its unsaved changes as
                        // they were.
                        frmMess.Hide();
                        return;
                    }
                    else
                    {
                        isDataChanged = false;
                        isDataChangedCallTHKhbs = false;                      
                    }
                }

                this.Close();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }

        }
        /// <summary>
        /// Runs the data check and reports the result. The result is read from the tab colours on
        /// the grid, where a pink tab means that sheet has errors. The full check is rerun only
        /// when the last result was invalid or data changed since then; otherwise the colours from
        /// the previous run are read again and the same message appears without revalidating.
        /// </summary>
        private void cmdKiemTra_Click(object sender, EventArgs e)
        {
            bool isClean = true;
            try
            {                
                winFpSpread.SuspendLayout();
                    // Validate_01_KHBS runs right after the general check, and the two always run
                    // or are skipped together.
                    if (!isDataValid || isDataChanged)
                    {                        
                        WinDoWorkEvent.WinDoWorkKiemTra(winFpSpread);
                        Validate_01_KHBS();
                    }
                    for (int i = 0; i < winFpSpread.Sheets.Count; i++)
                    {
                        if (winFpSpread.TabStrip[i].BackColor == Color.Pink)
                        {
                            isClean = false;
                            break;
                        }
                    }
                    // For a type 3 KHBS supplement the second-to-last SheetInfos entry is also
                    // consulted. With 5 entries that is index 3, and if its isValidData is false
                    // the declaration fails even when no tab is pink.
                    if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
                    {
                        if (!WinSettings.ToKhaiInfo.SheetInfos[WinSettings.ToKhaiInfo.SheetInfos.Count - 2].isValidData)
                        {
                            isClean = false;
                        }
                    }

                    if (!isClean)
                    {
                        // The error log is read before the dialog is chosen. The detailed dialog,
                        // which shows the log text, is used only when showErrorBigData reports a
                        // large declaration and the log is non-empty. Otherwise a plain message is
                        // shown.
                        string str = HTKKFile.readLogErrorBigData();
                        isDataValid = false;
                        if (showErrorBigData() && !HTKKFormater.isNullString(str))
                        {
                            HTKK.Forms.Controls.frmMessageForm frmMess = new HTKK.Forms.Controls.frmMessageForm("0158", "3", "Chi tiết lỗi", str);
                            frmMess.ShowDialog();
                        }
                        else
                        {
                            TAX.HTKK.Utilities.Control.frmMessage frmMess = new TAX.HTKK.Utilities.Control.frmMessage("0158", "3", "1", "Thông báo");
                            frmMess.ShowDialog();
                        }   

                    }
                    else
                    {
                        // Recording success lets a later click with no changes skip revalidation.
                        isDataValid = true;
                        TAX.HTKK.Utilities.Control.frmMessage frmMess = new TAX.HTKK.Utilities.Control.frmMessage("0157", "3", "1", "Thông báo");
                        frmMess.ShowDialog();
                    }
                winFpSpread.ResumeLayout();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }

        }
        /// <summary>
        /// Reports whether a declaration is large enough for the detailed error dialog. It is true
        /// when any listed table of the checked sheets for MenuID 31, G8, 33 or L8 holds more than
        /// 500 rows: 501 rows gives true, exactly 500 gives false. A missing sheet or table throws,
        /// is logged, and the method returns false.
        /// </summary>
        private bool showErrorBigData()
        {
            bool result = false;
            try
            {
                if (WinSettings.MenuID == "31")//Bảng kê khấu trừ thuế GTGT phát sinh
                {
                    if (WinSettings.ToKhaiInfo.SheetInfos[1].Tables[0].RowsValues.Count > 500 ||
                        WinSettings.ToKhaiInfo.SheetInfos[1].Tables[1].RowsValues.Count > 500 ||
                        WinSettings.ToKhaiInfo.SheetInfos[1].Tables[2].RowsValues.Count > 500)
                    {
                        result = true;
                    }
                }
                else if (WinSettings.MenuID == "G8")//Bảng kê khấu trừ thuế GTGT phát sinh
                {
                    if (WinSettings.ToKhaiInfo.SheetInfos[1].Tables[0].RowsValues.Count > 500 ||
                        WinSettings.ToKhaiInfo.SheetInfos[1].Tables[1].RowsValues.Count > 500 ||
                        WinSettings.ToKhaiInfo.SheetInfos[1].Tables[2].RowsValues.Count > 500 ||
                        WinSettings.ToKhaiInfo.SheetInfos[1].Tables[3].RowsValues.Count > 500)
                    {
                        result = true;
                    }
                }
                else if (WinSettings.MenuID == "33")// Tờ khai 05/TNCN (Dành cho cá nhân khấu trừ thuế)
                {
                    if (WinSettings.ToKhaiInfo.SheetInfos[1].Tables[0].RowsValues.Count > 500 ||
                        WinSettings.ToKhaiInfo.SheetInfos[2].Tables[0].RowsValues.Count > 500 ||
                        WinSettings.ToKhaiInfo.SheetInfos[3].Tables[0].RowsValues.Count > 500)
                    {
                        result = true;
                    }
                }
                else if (WinSettings.MenuID == "B9" || WinSettings.MenuID == "N7" || (WinSettings.MenuID == "L8"
                    && (WinSettings.ToKhaiInfo.SheetInfos[1].Tables[0].RowsValues.Count > 500 ||
                    WinSettings.ToKhaiInfo.SheetInfos[2].Tables[0].RowsValues.Count > 500 ||
                    WinSettings.ToKhaiInfo.SheetInfos[3].Tables[0].RowsValues.Count > 500)))
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
            return result;
        }
        #region SelectPhuLuc
        /// <summary>
        /// Opens the appendix selection form inside panelChild. Both change flags are raised as
        /// soon as it opens, before the user picks anything, so exiting afterwards asks to save.
        /// </summary>
        private void btnThemPhuLuc_Click(object sender, EventArgs e)
        {
            winFpSpread.SuspendLayout();
            //Mở giao diện
            frmWinSelectPhuLuc frmWin = new frmWinSelectPhuLuc(winFpSpread);
            isDataChanged = true;
            isDataChangedCallTHKhbs = true;
            FormProcess.AddControl(frmWin, WinSettings.myWinToKhai.panelChild);
            winFpSpread.ResumeLayout();
        }

        #endregion

        #region import từ excel,xml

        /// <summary>
        /// Replaces the declaration's data with an XML file the user picks. It snapshots every
        /// SheetInfos entry, validates the file against the declaration's XSD when one is set,
        /// rebuilds the sheet infos and imports. If the import fails, the snapshot is put back.
        /// Except after an XSD rejection or an exception, every sheet is reindexed against its
        /// sheet info at the end, including when the dialog is cancelled.
        /// </summary>
        private void cmdImportXML_Click(object sender, EventArgs e)
        {
            try
            {
                // The backup keeps one entry per index, null where the sheet has no info, so
                // restoring puts each sheet back at its own position. Each non-null entry is built
                // with the HTKKCMCSheetInfo constructor from the current one.
                List<HTKKCMCSheetInfo> sheetBackup = new List<HTKKCMCSheetInfo>();
                for (int i = 0; i < WinSettings.ToKhaiInfo.SheetInfos.Count; i++)
                {
                    if (WinSettings.ToKhaiInfo.SheetInfos[i] != null)
                    {
                        HTKKCMCSheetInfo sheetBackupItem = new HTKKCMCSheetInfo(WinSettings.ToKhaiInfo.SheetInfos[i]);
                        sheetBackup.Add(sheetBackupItem);
                    }
                    else
                    {
                        // A placeholder is added and then overwritten with null, which keeps the
                        // list's count equal to i + 1 after each step.
                        HTKKCMCSheetInfo sheetBackupItem = new HTKKCMCSheetInfo();
                        sheetBackup.Add(sheetBackupItem);
                        sheetBackup[i] = null;
                    }
                }
                winFpSpread.SuspendLayout();
                OpenFileDialog dialog = new OpenFileDialog();
                dialog.DefaultExt = "xml";
                dialog.Filter = "XML file (*.xml)|*.xml";
                dialog.AddExtension = true;
                dialog.RestoreDirectory = true;
                dialog.Title = "Chọn tờ khai để tải vào chương trình";
                DialogResult result = dialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    FileNameLoading = dialog.FileName;
                    // Any log_valid.txt left from an earlier run in the mst folder under DATAFILES
                    // is deleted before validation.
                    string fileLog = HTKKConfig.DATAFILES + @"\" + WinSettings.HTKKHeaderInfo.mst + @"\log_valid.txt";
                    if (File.Exists(fileLog))
                    {
                        HTKKFile.DeleteFile(fileLog);
                    }
                    // With no XsdFileName the file is accepted without schema validation. With
                    // one, ValidateXmlAgainstXsd must return true; otherwise the user is told and
                    // the method returns before any sheet data is removed.
                    if (string.IsNullOrEmpty(WinSettings.ToKhaiInfo.XsdFileName) || (!string.IsNullOrEmpty(WinSettings.ToKhaiInfo.XsdFileName) && WinDoWorkEvent.ValidateXmlAgainstXsd(FileNameLoading, WinSettings.ToKhaiInfo.XsdFileName)))
                    {
                      
                    }
                    else
                    {
                        winFpSpread.ResumeLayout();
                        TAX.HTKK.Utilities.Control.frmMessage frmMess = new TAX.HTKK.Utilities.Control.frmMessage("0278", "3", "3", "Thông báo");
                        frmMess.ShowDialog();
                        return;
                    }

                    // The current sheet data is dropped and new sheet infos are built before
                    // importing. That is why the backup is needed when the import fails.
                    WinSettings.ToKhaiInfo.RemoveAllSheet();

                    WinFnProcess.GetHTKKSheetInfos(WinSettings.ToKhaiInfo, true, WinSettings.TTPeriodInfo);
                    if (WinDoWorkEvent.WinDoWorkImportFormXml(winFpSpread, FileNameLoading))
                    {
                        // isReadDataXML is true only while the form reloads and the import is
                        // finished, and is cleared after the success message.
                        WinSettings.isReadDataXML = true;
                        frmToKhai_ReLoad();

                        // The ~ delimiters make this a whole-code match. B8 finds ~B8~, while a
                        // MenuID such as B matches nothing because ~B~ is not in the text.
                        if (("~B8~37~33~B9~N7~").IndexOf("~" + WinSettings.MenuID + "~") > -1)
                        {
                            AddFullPLImportXML();
                        }
                        WinDoWorkEvent.FinishImportXML(winFpSpread, WinSettings.ToKhaiInfo);
                        if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
                        {
                            RevertFromXml();
                        }
                        TAX.HTKK.Utilities.Control.frmMessage frmMess = new TAX.HTKK.Utilities.Control.frmMessage("0291", "3", "", "Thông báo");
                        frmMess.ShowDialog();
                        isDataChanged = true;
                        isDataChangedCallTHKhbs = true;
                        WinSettings.isReadDataXML = false;
                    }
                    else
                    {
                        // The backup list itself becomes SheetInfos. Each non-null slot is then
                        // replaced by a new HTKKCMCSheetInfo built from it, and null slots stay
                        // null.
                        WinSettings.ToKhaiInfo.SheetInfos = sheetBackup;
                        for (int i = 0; i < WinSettings.ToKhaiInfo.SheetInfos.Count; i++)
                        {
                            if (sheetBackup[i] != null)
                                WinSettings.ToKhaiInfo.SheetInfos[i] = new HTKKCMCSheetInfo(sheetBackup[i]);
                        }
                    }
                }

                // Grid sheet i is paired with SheetInfos[i], so the grid must have at least as
                // many sheets as there are sheet infos.
                for (int i = 0; i < WinSettings.ToKhaiInfo.SheetInfos.Count; i++)
                {
                    GeneralFunctions.fpSpReindexingSheetTemplate(winFpSpread.Sheets[i], WinSettings.ToKhaiInfo.SheetInfos[i]);
                }
                winFpSpread.ResumeLayout();
            }
            catch (Exception ex)
            {
                // ResumeLayout is called here as well because the exception skipped the call
                // above.
                winFpSpread.ResumeLayout();
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }



        #endregion

        #region Tim Kiem

        /// <summary>
        /// Fills the search-field combobox with labels and stores in dicTimKiemValue the column
        /// index each label searches. The columns are chosen by MenuID and, for 33 and B9, by the
        /// sheet index. The local variables only carry column numbers; the label added with each
        /// one says what that column holds. For G2 it also fills cbbCQTCuc from
        /// Catalogue_Tinh_Thanh.xml.
        /// </summary>
        public void InitTimKiem(int sheetIndex)
        {
            cbbTimKiem.Items.Clear();
            cbbTimKiem.DataSource = null;
            // A new dictionary is made on each call. Add would throw on a repeated label, and each
            // branch adds distinct labels.
            dicTimKiemValue = new Dictionary<string, int>();
            int description = 0;
            int MST = 0;
            int CMND = 0;
            int NNT_Name = 0;
            int NNT_MST = 0;

            if (WinSettings.MenuID == "33")
            {
                switch (sheetIndex)
                {
                    case 1:
                        description = 4;
                        MST = 5;
                        CMND = 6;
                        dicTimKiemValue.Add("Họ và tên", description);
                        dicTimKiemValue.Add("Mã số thuế", MST);
                        dicTimKiemValue.Add("Số CMND/Hộ chiếu", CMND);
                        break;
                    case 2:
                        description = 3;
                        MST = 4;
                        CMND = 5;
                        dicTimKiemValue.Add("Họ và tên", description);
                        dicTimKiemValue.Add("Mã số thuế", MST);
                        dicTimKiemValue.Add("Số CMND/Hộ chiếu", CMND);
                        break;
                    case 3: //Tờ khai 05/TNCN (Dành cho cá nhân khấu trừ thuế) Danh sách cá nhân ủy quyền
                        description = 4;
                        MST = 5;
                        CMND = 6;
                        NNT_Name = 8;
                        NNT_MST = 11;
                        dicTimKiemValue.Add("Họ và tên NNT", description);
                        dicTimKiemValue.Add("Mã số thuế NNT", MST);
                        dicTimKiemValue.Add("Họ và tên NPT", CMND);
                        dicTimKiemValue.Add("Mã số thuế NPT", NNT_Name);
                        dicTimKiemValue.Add("Số CMND/Hộ chiếu NNT", NNT_MST);
                        break;
                    // A sheet without its own case falls to the default, where every label maps to
                    // column 0 because the locals were never set. B9 behaves the same way.
                    default:
                        dicTimKiemValue.Add("Họ và tên", description);
                        dicTimKiemValue.Add("Mã số thuế", MST);
                        dicTimKiemValue.Add("Số CMND/Hộ chiếu", CMND);
                        break;
                }
            }
            else if (WinSettings.MenuID == "B9")
            {
                switch (sheetIndex)
                {
                    case 1:
                        description = 4;
                        MST = 5;
                        CMND = 8;
                        dicTimKiemValue.Add("Họ và tên", description);
                        dicTimKiemValue.Add("Mã số thuế", MST);
                        dicTimKiemValue.Add("Số CMND/CCCD/SĐDCN Hộ chiếu", CMND);
                        break;
                    case 2:
                        description = 4;
                        MST = 5;
                        CMND = 8;
                        dicTimKiemValue.Add("Họ và tên", description);
                        dicTimKiemValue.Add("Mã số thuế", MST);
                        dicTimKiemValue.Add("Số CMND/Hộ chiếu", CMND);
                        break;
                    case 3:
                        description = 3;
                        MST = 5;
                        CMND = 7;
                        NNT_Name = 11;
                        NNT_MST = 15;
                        dicTimKiemValue.Add("Họ và tên NNT", description);
                        dicTimKiemValue.Add("Mã số thuế NNT", MST);
                        dicTimKiemValue.Add("Họ và tên NPT", CMND);
                        dicTimKiemValue.Add("Mã số thuế NPT", NNT_Name);
                        dicTimKiemValue.Add("Số giấy tờ", NNT_MST);
                        break;
                    default:
                        dicTimKiemValue.Add("Họ và tên", description);
                        dicTimKiemValue.Add("Mã số thuế", MST);
                        dicTimKiemValue.Add("Số CMND/Hộ chiếu", CMND);
                        break;
                }
            }
            else if (WinSettings.MenuID == "G2")
            {
                // G2 uses the same labels for every sheet and gets its columns from spreadsheet
                // letters through ColumnLettersToIndex.
                description = HTKKFile.ColumnLettersToIndex("F");
                MST = HTKKFile.ColumnLettersToIndex("I");
                CMND = HTKKFile.ColumnLettersToIndex("O");
                NNT_Name = HTKKFile.ColumnLettersToIndex("S");
                dicTimKiemValue.Add("Mã DAĐT", description);
                dicTimKiemValue.Add("Tên dự án đầu tư", MST);
                dicTimKiemValue.Add("MST chủ dự án đầu tư", CMND);
                dicTimKiemValue.Add("Số văn bản ban hành DAĐT", NNT_Name);
            }
            else
            {
                description = 4;
                MST = 5;
                CMND = 6;
                dicTimKiemValue.Add("Họ và tên", description);
                dicTimKiemValue.Add("Mã số thuế", MST);
                dicTimKiemValue.Add("Số CMND/Hộ chiếu", CMND);
            }

            cbbTimKiem.Items.Clear();
            foreach (KeyValuePair<string, int> kvp in dicTimKiemValue)
                this.cbbTimKiem.Items.Add(kvp.Key);
            // Every branch adds at least three labels, so index 0 always exists.
            this.cbbTimKiem.SelectedIndex = 0;
            if(WinSettings.MenuID.Equals("G2"))
            {
                #region combobox CQT
                this.cbbCQTCuc.Items.Clear();
                this.cbbCQTChiCuc.Items.Clear();
                Dictionary<string, string> itemCucHQTinh = new Dictionary<string, string>();
                // A blank entry is put in first so the list starts with an empty choice.
                HTKKFile.AddOrUpdateDicStr(itemCucHQTinh, "", "");
                string pathFileCuc = HTKKConfig.INTERFACE_INI + @"\Catalogue_Tinh_Thanh.xml";
                XmlDocument docCuc = new XmlDocument();
                // Without the catalogue file the method returns here, leaving both CQT comboboxes
                // cleared and cbbCQTCuc without a new data source.
                if (!File.Exists(pathFileCuc))
                    return;
                docCuc.Load(pathFileCuc);
                XmlNodeList childHTCuc = docCuc.GetElementsByTagName("Item");
                foreach (XmlNode nodeChild in childHTCuc)
                {
                    // Each Item's Value attribute is split on ###. Only entries with more than
                    // three parts whose first part is 1 are used, keyed by part 3 with part 1 as
                    // the value. For example, 1###A###B###C gives key C and value A, while
                    // 0###A###B###C or 1###A###B is skipped. A missing Value attribute throws, and
                    // with no try block here the exception leaves this method.
                    string attributeValueCuc = nodeChild.Attributes["Value"].Value;
                    var values = Regex.Split(attributeValueCuc, "###");
                    if (values.Length > 3 && values[0] == "1")
                    {
                        string keyCC = values[3];
                        string valueCC = (values[1]);
                        HTKKFile.AddOrUpdateDicStr(itemCucHQTinh, keyCC, valueCC);
                    }
                }

                // The dictionary is bound through a BindingSource, so the combobox shows each key
                // (part 3) and gives the matching part 1 as SelectedValue.
                this.cbbCQTCuc.DataSource = new BindingSource(itemCucHQTinh, null);
                this.cbbCQTCuc.DisplayMember = "Key";
                this.cbbCQTCuc.ValueMember = "Value";
                this.cbbCQTCuc.Refresh();
                #endregion
            }
        }

        #endregion
    }

}
