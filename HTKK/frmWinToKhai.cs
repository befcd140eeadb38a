/*
 * Loads a tax declaration template workbook into a FarPoint spread and manages keyboard, scrolling
 * and edit behaviour while the user fills it in. The constructor may start a progress indicator
 * process, Load runs frmToKhai_ReLoad, and ReLoad's finally block kills every process with that
 * name whether loading succeeded or not. Scroll bar handlers work in pairs: MouseDown suspends
 * layout and saves the active cell, and MouseUp restores that cell and resumes layout only if
 * layout is still suspended. While a cell is being edited, winFpSpread_KeyPress is attached to the
 * editing control; it turns Enter into Tab and routes keys for control types "14" and "19" through
 * GeneralFunctions.CompareKeycode.
 */
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using TAX.HTKK.Business;
using System.Diagnostics;
using TAX.HTKK.Utilities.Entity;
using Ionic.Zip;
using TAX.HTKK.ComputeHash;
using TAX.HTKK.Utilities.Core;
using System.Linq;
using TAX.HTKK.Utilities.Control;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// Together with isDataValid, this flag decides in form_DoWorkKiemTra whether the check
        /// runs again: it is skipped only when the data is already valid and unchanged since.
        /// </summary>
        bool isDataChanged = false;
        bool isDeleteEvent = false;
        bool isDataValid = false;
        bool isClickTongHopSNNC = false;
        bool isClickTongHopKHBS = false;
        bool isDataChangedCallTHKhbs = false;

        static Dictionary<string, int> dicTimKiemValue;

        string maTinhTP = "";
        string maQuanHuyen = "";

        Dictionary<string, string> selectValueOld = new Dictionary<string, string>();
        Row ar;
        Cell ac;
        Cell cellOld;
        Cell cellActiveWhileTab;
        bool isErrCellOld;
        string[] listTenChiTieuKHBS;
        int totalRow;

        int index = 21;
        int indexDADT = 20;
        int startRowTimKiem = 21;
        int startRowTimKiemDADT = 20;

        List<string> result = new List<string>();
        List<ControlProperties> listControlProperties = new List<ControlProperties>();

        int chonMCTTruocKHBS = 0;
        Dictionary<string, string> dicToKhaiPhuLucKHBS = new Dictionary<string, string>();
        Dictionary<string, string> dicTieuMucKHBS = new Dictionary<string, string>();

        XmlNode _mapMct = null;
        XmlNode _mapMctTieuMuc = null;

        private System.ComponentModel.IContainer components = null;

        private OpenFileDialog opfdlg;
        private FpSpread winFpSpread;
        private SheetView winFpSpread_Sheet1;
        private Panel pnWinSpread;
        private Panel pnTimKiem;
        private Button btnTimKiem;
        private TextBox txtTimKiem;
        private ComboBox cbbTimKiem;
        private Button cmdClear;
        private Button cmdLoadToKhai;
        private Button cmdSave;
        private Button cmdPrint;
        private Button cmdDelete;
        private Button cmdKiemTra;
        private Button btnThemPhuLuc;
        private Button cmdExport;
        private Button cmdImportXML;
        private Button cmdExit;
        private Button btnTaiBangKe;
        private Button btnTongHopKHBS;
        private Panel pnButon;
        private Panel pnF7;
        private Label label1;
        private Label label2;
        private Label lblInfo;
        private Button btnCustom;
        public Panel panelChild;
        private Panel pnF5;
        private Label lblThemDong;
        private Label lblXoaDong;
        private Panel pnInsert;
        private Panel panelCQT;
        private ComboBox cbbCQTChiCuc;
        private Label label3;
        private Label lbCQTCapCuc;
        private ComboBox cbbCQTCuc;

        /// <summary>
        /// The indicator executable is looked up relative to the working directory and only started
        /// if it exists, before the controls are built, so it shows during the slow template load;
        /// frmToKhai_ReLoad kills it afterwards.
        /// </summary>
        public frmWinToKhai(XmlNode _xmlNode)
        {
            // Mở ProgressIndicatorTest.exe nếu có - tránh đơ, lag
            if (File.Exists("ProgressIndicatorTest.exe"))
                Process.Start("ProgressIndicatorTest.exe");
            InitializeComponent();
        }
        private void frmToKhai_Load(object sender, EventArgs e)
        {
            try
            {
                FormProcess.ChildFormClosed(this, panelChild);
                frmToKhai_ReLoad();

                // Ctrl+PageUp is bound to the next sheet and Ctrl+PageDown to the previous one,
                // and Enter is mapped to no action. Both the ancestor-of-focused and focused maps
                // get the same bindings, so they apply whether the spread itself or one of its
                // child controls has focus.
                InputMap im = winFpSpread.GetInputMap(InputMapMode.WhenAncestorOfFocused);
                im.Put(new Keystroke(Keys.PageUp, Keys.Control), SpreadActions.MoveToNextSheet);
                im.Put(new Keystroke(Keys.PageDown, Keys.Control), SpreadActions.MoveToPreviousSheet);
                im.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.None);

                im = winFpSpread.GetInputMap(InputMapMode.WhenFocused);
                im.Put(new Keystroke(Keys.PageUp, Keys.Control), SpreadActions.MoveToNextSheet);
                im.Put(new Keystroke(Keys.PageDown, Keys.Control), SpreadActions.MoveToPreviousSheet);
                im.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.None);

                WinSettings.myWinToKhai = this;

                winFpSpread.MouseWheel += new MouseEventHandler(winFpSpread_MouseWheel);

                // Pressing the vertical scroll bar suspends layout, saves the active cell of the
                // current sheet and parks the active cell in column 0 of the same row. The
                // IsLayoutSuspended check keeps a second press from overwriting the saved cell
                // before MouseUp restores it.
                winFpSpread.VerticalScrollBar.MouseDown += (sender1, e1) =>
                {
                    if (winFpSpread.IsLayoutSuspended == false)
                    {
                        winFpSpread.SuspendLayout();
                        SetActiveCellToObject(winFpSpread.ActiveSheetIndex);
                        winFpSpread.ActiveSheet.SetActiveCell(winFpSpread.ActiveSheet.ActiveRowIndex, 0);
                    }
                };

                // A wheel turn over the scroll bar resumes layout inside the same handler, so
                // unlike MouseDown it leaves nothing for MouseUp to restore; it only moves the
                // active cell to column 0 of its row.
                winFpSpread.VerticalScrollBar.MouseWheel += (sender1, e1) =>
                {
                    if (winFpSpread.IsLayoutSuspended == false)
                    {
                        winFpSpread.SuspendLayout();
                        ac = winFpSpread.ActiveSheet.ActiveCell;
                        scrollCurrent = ac.Row.Index;
                        winFpSpread.ActiveSheet.SetActiveCell(scrollCurrent, 0);
                        winFpSpread.ResumeLayout();
                    }
                };

                winFpSpread.VerticalScrollBar.MouseUp += (sender1, e1) =>
                {
                    // Acts only when a MouseDown left layout suspended; it reads back the saved
                    // row and column for the active sheet, reselects that cell and resumes layout,
                    // ending the pair.
                    if (winFpSpread.IsLayoutSuspended)
                    {
                        int[] activeCellTemp = GetActiveCellFromObject(winFpSpread.ActiveSheetIndex);
                        winFpSpread.ActiveSheet.SetActiveCell(activeCellTemp[0], activeCellTemp[1]);
                        winFpSpread.ResumeLayout();
                    }
                };

                // Same suspend, save and park-in-column-0 sequence as for the vertical bar,
                // restored by the horizontal MouseUp handler below.
                winFpSpread.HorizontalScrollBar.MouseDown += (sender1, e1) =>
                {
                    if (winFpSpread.IsLayoutSuspended == false)
                    {
                        winFpSpread.SuspendLayout();
                        SetActiveCellToObject(winFpSpread.ActiveSheetIndex);
                        winFpSpread.ActiveSheet.SetActiveCell(winFpSpread.ActiveSheet.ActiveRowIndex, 0);
                    }
                };

                winFpSpread.HorizontalScrollBar.MouseWheel += (sender1, e1) =>
                {
                    if (winFpSpread.IsLayoutSuspended == false)
                    {
                        winFpSpread.SuspendLayout();
                        ac = winFpSpread.ActiveSheet.ActiveCell;
                        scrollCurrent = ac.Row.Index;
                        winFpSpread.ActiveSheet.SetActiveCell(scrollCurrent, 0);
                        winFpSpread.ResumeLayout();
                    }
                };

                winFpSpread.HorizontalScrollBar.MouseUp += (sender1, e1) =>
                {
                    if (winFpSpread.IsLayoutSuspended)
                    {
                        int[] activeCellTemp = GetActiveCellFromObject(winFpSpread.ActiveSheetIndex);
                        winFpSpread.ActiveSheet.SetActiveCell(activeCellTemp[0], activeCellTemp[1]);
                        winFpSpread.ResumeLayout();
                    }
                };

                // The first warning needs period variables that contain the key "IS_DM_MOI" and
                // menu "06", "77" or "28"; menus "86" and "87" get the second warning
                // unconditionally.
                if (WinSettings.TTPeriodInfo.dicVar != null && WinSettings.TTPeriodInfo.dicVar.Count > 0 && WinSettings.TTPeriodInfo.dicVar.ContainsKey("IS_DM_MOI"))
                {
                    if (WinSettings.MenuID == "06" || WinSettings.MenuID == "77" || WinSettings.MenuID == "28")
                    {
                        frmMessage msgDMMoi = new frmMessage("0497", "3", "1", "Cảnh báo");
                        msgDMMoi.ShowDialog();
                    }
                }
                if (WinSettings.MenuID == "86" || WinSettings.MenuID == "87")
                {
                    frmMessage msgDM = new frmMessage("0500", "3", "1", "Cảnh báo");
                    msgDM.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the form stays open even if part of the
                // setup above did not run.
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        private void frmToKhai_ReLoad()
        {
            try
            {
                // StartNew already starts the timer; Reset and Start restart it at zero, and the
                // elapsed time for the whole reload is logged below.
                Stopwatch sw = Stopwatch.StartNew();
                sw.Reset();
                sw.Start();

                // Both panels are hidden while loading and only re-shown after the template is in
                // place, depending on the menu.
                pnTimKiem.Visible = false;
                panelCQT.Visible = false;
                InitTimKiem(0);
                LoadButton();
                LoadToKhai();
                winFpSpread.ButtonDrawMode = ButtonDrawModes.Always;

                // The first sheet is made active before DisplayF5F7 so the row insert/delete hint
                // panels match sheet 0.
                winFpSpread.ActiveSheetIndex = 0;
                DisplayF5F7(winFpSpread.ActiveSheetIndex);
                sw.Stop();

                long Runtime = sw.ElapsedMilliseconds;
                HTKKFile.LogRun(MethodInfo.GetCurrentMethod().Name, "All_Load - " + Runtime.ToString());

                // The search panel is shown for menu "57"; menu "G2" shows the tax office panel as
                // well.
                pnTimKiem.Visible = WinSettings.MenuID.Equals("57");

                if (WinSettings.MenuID.Equals("G2"))
                {
                    pnTimKiem.Visible = true;
                    panelCQT.Visible = true;
                    // The tax office panel sits at x=12 and the search panel at 20 plus its width,
                    // leaving an 8 pixel gap; for a 300 pixel wide panel the search panel starts
                    // at x=320.
                    panelCQT.Location = new Point(12, 5);
                    pnTimKiem.Location = new Point(20 + panelCQT.Size.Width, 5);
                }

                this.Text = "Hỗ trợ kê khai thuế -  Phiên bản " + WinSettings.VersionApp;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
            finally
            {
                // Runs even after an exception, so the progress indicator is closed on every path
                // out of the reload.
                Process[] myProc = Process.GetProcessesByName("ProgressIndicatorTest");
                foreach (Process proc in myProc)
                {
                    proc.Kill();
                }
            }
        }
        private void LoadToKhai()
        {
            try
            {
                FileInfo to_khai_file_info = new FileInfo(WinSettings.ToKhaiInfo.InterfaceTemplateExcel);
                // A locked template file ends the load: the user is told, the form closes and the
                // spread is never filled.
                if (HTKKFile.IsFileLocked(to_khai_file_info))
                {
                    frmMessage msg = new frmMessage("0105", "3", "1", "Thông báo");
                    msg.ShowDialog();
                    this.Close();
                    return;
                }
                // Layout is suspended so loading and formatting every sheet does not repaint the
                // spread step by step.
                winFpSpread.SuspendLayout();

                bool blnLoadFile = WinFnProcess.WinLoadFromFile(winFpSpread, WinSettings.ToKhaiInfo.InterfaceTemplateExcel);
                WinSpreadProcess.fpSpDisplayTemplate(winFpSpread, WinSettings.ToKhaiInfo.SheetInfos);
                // For the header template, and only if the file loaded, the tax code is written
                // into row index 1, column index 19 of the first sheet, which are zero-based
                // spread indexes.
                if (blnLoadFile && WinSettings.ToKhaiInfo.FolderName == "HEADER")
                {
                    winFpSpread.Sheets[0].Cells[1, 19].Text = WinSettings.HTKKHeaderInfo.mst;
                }
                winFpSpread.ResumeLayout();
                // These steps run after ResumeLayout and depend on the loaded sheets; the lock
                // pass is called with -1, -1 for both positions.
                Default_01_1_KHBS();

                ArrangeHorizonPanel(pnButon);
                // Mở khóa và Khóa ZONE
                GeneralFunctions.checkLockUnLockCells(WinSettings.ToKhaiInfo, winFpSpread, -1, -1);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        private void form_DoWorkDelete(ProgressForm sender, DoWorkEventArgs e)
        {
            // Work handler for a ProgressForm that deletes on the sheet that was active when the
            // work ran.
            WinDoWorkEvent.WinDoWorkDelete(winFpSpread, WinSettings.DicSheet, winFpSpread.ActiveSheetIndex);
        }
        /// <summary>
        /// Show Scroll tip để biết row đang ở vị trí bao nhiêu
        /// </summary>
        private void fpSpread1_ScrollTipFetch(object sender, FarPoint.Win.Spread.ScrollTipFetchEventArgs e)
        {
            // e.Row is shown as the spread reports it.
            e.ShowTip = true;
            e.TipText = "Di chuyển đến dòng " + e.Row.ToString();
        }
        private void form_DoWorkKiemTra(ProgressForm sender, DoWorkEventArgs e)
        {
            // isShowMsg is read from the argument but the check below depends only on the form's
            // two data flags.
            bool isShowMsg = (bool)e.Argument;
            if (isDataValid == false || isDataChanged)
            {
                WinDoWorkEvent.WinDoWorkKiemTra(winFpSpread);
            }
        }
        private void form_DoWorkReindexTable(ProgressForm sender, DoWorkEventArgs e)
        {
            // A missing or non-numeric argument becomes 0, so the first table of the active sheet
            // is reindexed. This local index hides the field of the same name.
            int index = ConvertHelpers.ConvertToInt(e.Argument, 0);
            WinSpreadProcess.fpSpReindexingTableTemplate(winFpSpread.ActiveSheet, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[index]);
        }
        private void fpSpread1_EditModeStarting(object sender, EditModeStartingEventArgs e)
        {
        }
        // Khi bắt đầu edit
        private void winFpSpread_EditModeOn(object sender, EventArgs e)
        {
            // Attached to the editing control rather than the spread, so it sees keys typed inside
            // the cell editor.
            KeyPressEventHandler keyPressHandle = new KeyPressEventHandler(winFpSpread_KeyPress);
            winFpSpread.EditingControl.KeyPress += keyPressHandle;
        }
        // Khi kết thúc edit
        private void winFpSpread_EditModeOff(object sender, EventArgs e)
        {
            // A fresh delegate still removes the handler added in EditModeOn, because C# delegates
            // compare equal when target and method match.
            KeyPressEventHandler keyPressHandle = new KeyPressEventHandler(winFpSpread_KeyPress);
            winFpSpread.EditingControl.KeyPress -= keyPressHandle;

            string text = winFpSpread.ActiveSheet.ActiveCell.Text;
            if (!string.IsNullOrEmpty(text))
            {
                // Row heights are adjusted only for non-empty text in rows with index below 900.
                if (winFpSpread.ActiveSheet.ActiveRow.Index < 900)
                {
                    Row Row = winFpSpread.ActiveSheet.ActiveRow;
                    float preferredHeight = Row.GetPreferredHeight();
                        // On the KHBS sheet rows only grow to fit. On other sheets the height is
                        // reset when it is more than 5 away from the preferred height: with a
                        // preferred height of 30, heights from 25 to 35 stay and 24 or 36 become
                        // 30.
                        if (winFpSpread.ActiveSheet.SheetName.Equals("KHBS"))
                        {
                            if (Row.Height < preferredHeight)
                                Row.Height = preferredHeight;
                        }
                        else if (Row.Height < preferredHeight - 5 || Row.Height > preferredHeight + 5)
                            Row.Height = preferredHeight;
                }
            }
        }
        private void winFpSpread_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter outside a combo editor is consumed and replaced by a Tab, so committing a cell
            // moves to the next one; the sender is told apart by its full type name.
            if (e.KeyChar == (char)Keys.Enter && sender.GetType().ToString() != "FarPoint.Win.FpCombo")
            {
                e.Handled = true;
                SendKeys.Send("{TAB}");
            }
            else
            {
                // Indexes are captured before any lookup and passed at the end to
                // WinDoWorkEvent.KeyPress, which receives every key except the Enter handled
                // above.
                int sheetIndex = winFpSpread.ActiveSheetIndex;
                int rowIndex = winFpSpread.ActiveSheet.ActiveRowIndex;
                int colIndex = winFpSpread.ActiveSheet.ActiveColumnIndex;

                // Sheet-level static cells are checked first; only if the cell is not one of them
                // is it looked up in a table, then in that table's header, then its footer, then
                // its data columns.
                HTKKCMCCellInfo staticCell = WinFnProcess.GetStaticCell(rowIndex, colIndex, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].StaticCells);
                if (staticCell != null)
                {
                    if (staticCell.Controltype == "14" || staticCell.Controltype == "19")
                    {
                        // Xử lý trong hàm này có bắt lỗi
                        GeneralFunctions.CompareKeycode(e, 1);
                    }
                }
                else
                {
                    // The spread's indexes are zero-based while the template layout is one-based,
                    // hence the +1 on row and column.
                    int tableIndex = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].GetTableIndex(winFpSpread.ActiveSheet.ActiveRow.Index + 1, winFpSpread.ActiveSheet.ActiveColumn.Index + 1);
                    if (tableIndex >= 0)
                    {
                        HTKKCMCTableInfo tmpTableInfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[tableIndex];
                        staticCell = WinFnProcess.GetStaticCell(rowIndex, colIndex, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[tableIndex].Header.StaticCells);
                        if (staticCell != null)
                        {
                            if (staticCell.Controltype == "14" || staticCell.Controltype == "19")
                            {
                                // Xử lý trong hàm này có bắt lỗi
                                GeneralFunctions.CompareKeycode(e, 1);
                            }
                        }
                        else
                        {
                            staticCell = WinFnProcess.GetStaticCell(rowIndex, colIndex, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[tableIndex].Footer.StaticCells);
                            if (staticCell != null)
                            {
                                if (staticCell.Controltype == "14" || staticCell.Controltype == "19")
                                {
                                    // Xử lý trong hàm này có bắt lỗi
                                    GeneralFunctions.CompareKeycode(e, 1);
                                }
                            }
                            // Kiểm tra vị trí của cell sau khi chỉnh sữa trên bảng kê có phải là combox hay ko ?
                            if (rowIndex + 1 >= tmpTableInfo.Location.DataLocationTemplateRowStart && (rowIndex + 1 <= (tmpTableInfo.Location.DataLocationTemplateRowStart + tmpTableInfo.RowsValues.Count)))
                            {
                                // Kiểm tra column cell có phải là Combox hoặc check box ?
                                for (int i = 0; i < tmpTableInfo.RowsInfo.Cells.Count; i++)
                                {
                                    // The column of each row template cell is compared one-based;
                                    // every matching cell of type "14" or "19" gets the key check.
                                    if (tmpTableInfo.RowsInfo.Cells[i].CellTemplate.ColIndex == colIndex + 1)
                                    {
                                        if (tmpTableInfo.RowsInfo.Cells[i].Controltype == "14" || tmpTableInfo.RowsInfo.Cells[i].Controltype == "19")
                                        {
                                            // Xử lý trong hàm này có bắt lỗi
                                            GeneralFunctions.CompareKeycode(e, 1);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Đưa xử lý vào trong hàm này => tránh phát sinh lỗi
                WinDoWorkEvent.KeyPress(winFpSpread, sheetIndex, rowIndex, colIndex, e, Keys.None);
            }
        }
    }
}
