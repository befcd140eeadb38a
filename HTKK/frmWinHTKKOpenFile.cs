/*
 * Lets the user pick an Excel workbook and load its rows into tables on the active sheet of a
 * spreadsheet control handed in by the caller, either appending to the rows already there or
 * replacing them. The load button turns off calculation, suspends layout and runs TaiBangKe
 * through a ProgressForm's DoWork handler; afterwards it refreshes object values, resumes layout
 * and closes the dialog. TaiBangKe first reads the workbook into a hidden FpSpread, checks header
 * markers for some menu IDs, and then imports one table per loop pass: it parses rows, makes room
 * for them on the sheet, binds each cell, updates the table model and reindexes. When the import
 * finishes, ResetValueCombobox blanks code/caption cell pairs that isValidMa finds missing from
 * their catalog. Closing the dialog reports back to the main declaration window.
 */
using FarPoint.Win.Spread;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

using System.Xml.Linq;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using System.Diagnostics;
using System.ComponentModel;
using System.Xml.XPath;

namespace HTKK
{
    public class frmWinHTKKOpenFile : Form
    {
        /// <summary>
        /// Target spreadsheet supplied by the caller; every import writes into its ActiveSheet and
        /// reads ActiveSheetIndex to find the matching sheet and table settings in
        /// WinSettings.ToKhaiInfo.
        /// </summary>
        private FpSpread winFpSpread;
        /// <summary>
        /// When checked, imported rows are added after the existing ones; otherwise the other
        /// button is checked and existing rows are replaced.
        /// </summary>
        private System.Windows.Forms.RadioButton rdThemDuLieu;
        private System.Windows.Forms.RadioButton rdThemXoaDuLieuDaCo;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox txtFileNameLoading;
        private System.Windows.Forms.Button btnDong;
        private System.Windows.Forms.Button btnTaiDuLieu;
        private System.Windows.Forms.Button btnBrow;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label3;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Only stores the spread reference; nothing is read from it until the user presses the
        /// load button.
        /// </summary>
        public frmWinHTKKOpenFile(FpSpread winFpSpread)
        {
            InitializeComponent();
            this.winFpSpread = winFpSpread;
        }

        /// <summary>
        /// The chosen path goes only into the text box; if the dialog is cancelled, whatever path
        /// was there before is kept and used by the load.
        /// </summary>
        private void btnBrow_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDlg = new OpenFileDialog();
            openFileDlg.DefaultExt = "xlsx";
            openFileDlg.Filter = "Excel file (*.xls, *.xlsx)|*.xls; *.xlsx";
            openFileDlg.AddExtension = true;
            openFileDlg.RestoreDirectory = true;
            openFileDlg.Title = "Chọn bảng kê";
            DialogResult result = openFileDlg.ShowDialog();
            if (result == DialogResult.OK)
            {
                this.txtFileNameLoading.Text = openFileDlg.FileName;
            }
        }

        private void btnDong_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs as the ProgressForm's work; the append-or-replace choice given to TaiBangKe comes
        /// from rdThemDuLieu at the moment the work runs.
        /// </summary>
        void form_DoWorkTaiBangKe(ProgressForm sender, DoWorkEventArgs e)
        {
            bool themDuLieu = (bool)e.Argument;
            TaiBangKe(this.winFpSpread, this.txtFileNameLoading.Text, this.rdThemDuLieu.Checked);
        }

        /// <summary>
        /// Imports the workbook at fileName into the active sheet of winFpSpread. The caller
        /// suspends the spread's layout before this runs, so every early return below calls
        /// ResumeLayout first and then shows a numbered message. Tables are imported in a loop
        /// whose order and titles depend on WinSettings.MenuID.
        /// </summary>
        private void TaiBangKe(FarPoint.Win.Spread.FpSpread winFpSpread, string fileName, bool themDuLieu)
        {
            TAX.HTKK.Utilities.Control.frmMessage messages;
            //Kiem tra file name co dung khong
            if (HTKKFormater.isNullString(fileName))
            {
                winFpSpread.ResumeLayout();
                // An empty path shows message 0023 and stops before the file or the spread is
                // touched.
                messages = new TAX.HTKK.Utilities.Control.frmMessage("0023", "3", "1", "Thông báo");
                messages.ShowDialog();
                return;
            }

            //Kiểm tra file có đang được sử dụng không
            FileInfo f = new FileInfo(fileName);
            // If HTKKFile.IsFileLocked reports the file as locked, message 0105 is shown and
            // nothing is read.
            if (HTKKFile.IsFileLocked(f))
            {
                winFpSpread.ResumeLayout();
                messages = new TAX.HTKK.Utilities.Control.frmMessage("0105", "3", "1", "Thông báo");
                messages.ShowDialog();
                return;
            }

            // Hidden staging spread: the workbook is opened here, not in the visible spread, so a
            // load that fails leaves the user's data as it was. BeginInit/EndInit bracket its
            // setup as for a designer-built control.
            FpSpread winFpSpreadBK = new FpSpread();
            ((System.ComponentModel.ISupportInitialize)(winFpSpreadBK)).BeginInit();
            winFpSpreadBK.Name = "winFpSpreadBK";
            ((System.ComponentModel.ISupportInitialize)(winFpSpreadBK)).EndInit();
            try
            {
                bool rs;
                // The stream is opened with FileMode.Open and closed by the using block right
                // after OpenExcel, before any parsing; the DataOnly flag asks the library for cell
                // data without the workbook's formatting.
                using (FileStream stream = new FileStream(fileName, FileMode.Open))
                {
                    rs = winFpSpreadBK.OpenExcel(stream, FarPoint.Excel.ExcelOpenFlags.DataOnly);
                }
                // A false result from OpenExcel and any exception while opening both end in the
                // same message 0105; only the exception is also logged.
                if (!rs)
                {
                    winFpSpread.ResumeLayout();
                    messages = new TAX.HTKK.Utilities.Control.frmMessage("0105", "3", "1", "Thông báo");
                    messages.ShowDialog();
                    return;
                }
            }
            catch (Exception ex)
            {
                winFpSpread.ResumeLayout();
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                messages = new TAX.HTKK.Utilities.Control.frmMessage("0105", "3", "1", "Thông báo");
                messages.ShowDialog();
                return;
            }
            // All further reads use the workbook's first sheet.
            winFpSpreadBK.ActiveSheetIndex = 0;
            // For menu 33 the workbook must carry the expected column markers before anything is
            // imported. Cells[4, …] is the fifth row because Cells is zero-based. Active sheet 1
            // needs "[17]" in column L and "[18]" in column M; sheet 2 needs "[17]" in L and an
            // empty M; sheet 3 needs "[21]" in column W at zero-based row 38. Any other active
            // sheet leaves flagCheck false and is rejected with message 0452.
            if (WinSettings.MenuID == "33")
            {
                bool flagCheck = false;
                if (winFpSpread.ActiveSheetIndex == 1)
                {
                    string maChiTieu_08 = winFpSpreadBK.Sheets[winFpSpreadBK.ActiveSheetIndex].Cells[4, HTKKFile.ColumnLettersToIndex("L") - 1].Text.Trim();
                    string maChiTieu_09 = winFpSpreadBK.Sheets[winFpSpreadBK.ActiveSheetIndex].Cells[4, HTKKFile.ColumnLettersToIndex("M") - 1].Text.Trim();
                    if (!HTKKFormater.isNullString(maChiTieu_08) && maChiTieu_08 == "[17]" && !HTKKFormater.isNullString(maChiTieu_09) && maChiTieu_09 == "[18]")
                        flagCheck = true;
                }
                if (winFpSpread.ActiveSheetIndex == 2)
                {
                    string maChiTieu_08 = winFpSpreadBK.Sheets[winFpSpreadBK.ActiveSheetIndex].Cells[4, HTKKFile.ColumnLettersToIndex("L") - 1].Text.Trim();
                    string maChiTieu_09 = winFpSpreadBK.Sheets[winFpSpreadBK.ActiveSheetIndex].Cells[4, HTKKFile.ColumnLettersToIndex("M") - 1].Text.Trim();
                    if (!HTKKFormater.isNullString(maChiTieu_08) && maChiTieu_08 == "[17]" && HTKKFormater.isNullString(maChiTieu_09))
                        flagCheck = true;
                }
                if (winFpSpread.ActiveSheetIndex == 3)
                {
                    string maChiTieu_14 = winFpSpreadBK.Sheets[winFpSpreadBK.ActiveSheetIndex].Cells[38, HTKKFile.ColumnLettersToIndex("W") - 1].Text.Trim();
                    if (!HTKKFormater.isNullString(maChiTieu_14) && maChiTieu_14 == "[21]")
                        flagCheck = true;
                }
                if (!flagCheck)
                {
                    winFpSpread.ResumeLayout();
                    messages = new TAX.HTKK.Utilities.Control.frmMessage("0452", "3", "1", "Thông báo");
                    messages.ShowDialog();
                    return;
                }
            }

            // The stopwatch is only used to time the import phases written to the run log.
            HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, " start import - " + DateTime.Now.ToString("hh:mm:ss"));
            Stopwatch stopWatch = Stopwatch.StartNew();
            stopWatch.Reset();
            stopWatch.Start();

            //tat cac phuong thuc tinh toan, kiem tra cua Spread
            winFpSpread.ActiveSheet.AutoCalculation = false;
            // Selects which table of the active sheet receives the first batch of rows; it is 0
            // except for menus G5 and G7 on sheet 5 and D4 on sheet 3, where the import starts at
            // the second table.
            int tableIndex = 0;
            if (WinSettings.MenuID == "G7" || WinSettings.MenuID == "D4" || WinSettings.MenuID == "G5")
            {
                if (WinSettings.MenuID == "G5")
                {
                    if (winFpSpread.ActiveSheetIndex == 5)
                    {
                        tableIndex = 1;
                    }
                }
                if (WinSettings.MenuID == "G7")
                {
                    if (winFpSpread.ActiveSheetIndex == 5)
                    {
                        tableIndex = 1;
                    }
                }
                if (WinSettings.MenuID == "D4")
                {
                    if (winFpSpread.ActiveSheetIndex == 3)
                    {
                        tableIndex = 1;
                    }
                }
            }

            // Caption text handed to WinSpreadProcess.GetDataFromExcelFile together with the start
            // row for each table; the checks below are independent, so for a given menu ID the
            // last match wins. The end-of-pass routing further down changes it again as later
            // tables are read.
            string title = "aa";
            if (WinSettings.MenuID == "95")
            {
                title = "II. Đăng ký thay đổi về người phụ thuộc";
            }
            if (WinSettings.MenuID == "68")
            {
                title = "II";
            }
            if (WinSettings.MenuID == "79")
            {
                title = "Tổng";
            }
            if (WinSettings.MenuID == "T8")
            {
                title = "Tổng";
            }
            if (WinSettings.MenuID == "31")
            {
                title = "Tổng cộng";
            }
            if (WinSettings.MenuID == "G8")
            {
                title = "Tổng cộng";
            }
            if (WinSettings.MenuID == "03")
            {
                title = "aa";
            }
            if (WinSettings.MenuID == "M6")
            {
                title = "II. Người phụ thuộc đăng ký thuế bằng giấy khai sinh:";
            }
            if (WinSettings.MenuID == "L4")
            {
                title = "II,III";
            }
            if (WinSettings.MenuID == "N7" && winFpSpread.ActiveSheetIndex == 1)
            {
                title = "II. Thông tin chung nhà cung cấp nước ngoài";
            }
            if (WinSettings.MenuID == "N7" && winFpSpread.ActiveSheetIndex == 3)
            {
                title = "II. Thông tin tài khoản nhà cung cấp nước ngoài";
            }
            if (WinSettings.MenuID == "L8" && tableIndex < 6)
            {
                title = "Tổng cộng,I,II,III,IV,V";
            }
            if (WinSettings.MenuID == "D1")
            {
                title = "II. Hàng hóa, dịch vụ bán ra trong kỳ";
            }

            // DataLocationTaiBangKeRowStart is the workbook row where the current table is read
            // from; rowStartNext is returned by the reader so the next table continues where the
            // previous one stopped, and 0 means use the table's configured start row. status
            // becomes non-empty when the reader hits a badly formatted cell.
            int DataLocationTaiBangKeRowStart = 0;
            int rowStartNext = 0;
            string status = "";
            SheetView sheetView = null;
            // Each pass imports one table. The menu-specific routing at the end of the pass either
            // advances tableIndex and loops again or breaks, and any menu without a rule breaks
            // after the first table.
            for (; ; )
            {
                // Live model of the target table: its RowsValues list mirrors the rows already on
                // the sheet and is cleared or extended below, so its Count is also used to place
                // new rows.
                HTKKCMCTableInfo tableInfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[tableIndex];
                if (rowStartNext == 0) DataLocationTaiBangKeRowStart = tableInfo.Location.DataLocationTaiBangKeRowStart;
                else DataLocationTaiBangKeRowStart = rowStartNext;
                //Đọc dữ liệu từ bảng kê
                List<HTKKCMCRowValue> rowsValues = null;
                stopWatch.Stop();
                //tach bang F7
                bool checkThemBangF7 = false;
                HTKKCMCSheetInfo objSheetInfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex];
                // Invoke runs this block on the thread that owns the form. It loads the /Sections
                // node of the interface XML for the active sheet's data file and lets
                // GetDataFromExcelFileGroupF7 take over the whole import. When that call returns
                // true it has already bound the data, so the block finishes the same way as the
                // end of this method, rowsValues stays null, and the null check below returns.
                this.Invoke(new MethodInvoker(() =>
                {
                    XmlNode root = new HTKKCMCXML((GeneralFunctions.GetXMLFileName(WinSettings.ToKhaiInfo.InterfaceTemplateXml, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].DataFile, WinSettings.ToKhaiInfo.VersionXML, "xml"))).XDocument.SelectSingleNode("/Sections");
                    checkThemBangF7 = WinSpreadProcess.GetDataFromExcelFileGroupF7(winFpSpread, winFpSpreadBK, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex], root, DataLocationTaiBangKeRowStart, rowStartNext, themDuLieu, ref status);
                    if (checkThemBangF7)
                    {
                        this.ResetValueCombobox(winFpSpread);
                        WinDoWorkEvent.FinishImportExcel(winFpSpread, WinSettings.ToKhaiInfo);
                        winFpSpread.ActiveSheet.AutoCalculation = true;
                    }
                }
                ));
                if (!checkThemBangF7)
                    rowsValues = WinSpreadProcess.GetDataFromExcelFile(winFpSpreadBK, tableInfo.RowsInfo, DataLocationTaiBangKeRowStart, title, out rowStartNext, out status);
                // An empty but non-null result is topped up with one default row from
                // GetRowValueDefault when one exists; a null result means there is nothing to
                // import.
                if (rowsValues != null && rowsValues.Count == 0)
                {
                    HTKKCMCRowValue rowValuesDefault = GeneralFunctions.GetRowValueDefault(tableInfo.RowsInfo);
                    if (rowValuesDefault != null) rowsValues.Add(rowValuesDefault);
                }

                // A format error stops the whole import and names the cell in the message; tables
                // already imported in earlier passes stay on the sheet.
                if (!HTKKFormater.isNullString(status))
                {
                    winFpSpread.ActiveSheet.AutoCalculation = true;
                    winFpSpread.ResumeLayout();
                    var messages_a = "Dữ liệu bảng kê không đúng định dạng tại cell " + status;
                    TAX.HTKK.Utilities.Control.frmMessage messages_ = new TAX.HTKK.Utilities.Control.frmMessage("", "" + messages_a + "", "3", "1", "Thông báo");
                    messages_.ShowDialog();
                    return;
                }

                // With no rows the method returns quietly, re-enabling calculation but skipping
                // ResetValueCombobox and FinishImportExcel.
                if (rowsValues == null || rowsValues.Count == 0)
                {
                    winFpSpread.ActiveSheet.AutoCalculation = true;
                    return;
                }
                // For menu B1, 90000 or more rows raise warning 0626, and choosing Cancel there
                // abandons the import before any rows are inserted.
                if (WinSettings.ToKhaiInfo.MenuID == "B1" && rowsValues.Count >= 90000)
                {
                    TAX.HTKK.Utilities.Control.frmMessage messages_new = new TAX.HTKK.Utilities.Control.frmMessage("0626", "6", "2", "Cảnh báo");
                    messages_new.ShowDialog();
                    if (messages_new.Cancel)
                    {
                        winFpSpread.ActiveSheet.AutoCalculation = true;
                        winFpSpread.ResumeLayout();
                        return;
                    }
                }
                #region them du lieu

                long time = stopWatch.ElapsedMilliseconds;
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "rowsValues - " + time);

                stopWatch.Reset();
                stopWatch.Start();

                // Keys are the sheet name followed by the menu ID; for example, sheet "05-DS-TNCN"
                // under menu "39" gives "05-DS-TNCN39". Listed tables with more than 500 imported
                // rows use the bulk binding and quick reindexing paths below.
                string[] arrBangT15 = { "05-1BK-QTT-TNCN33",
                                        "05-2BK-QTT-TNCN33",
                                        "05-3BK-QTT-TNCN33",
                                        "05-DS-TNCN39",
                                        "BC26/AC68", "02TH95", "01-1/BK-XSBHĐC31" };
                // Append mode. If the table holds exactly one row and HaveToValidateRow says that
                // row needs no validation, it is treated as an empty placeholder: one fewer row is
                // inserted and the placeholder is cleared from the model so imported data
                // overwrites it. Example: a placeholder row and 10 imported rows insert 9 sheet
                // rows, RowsValues becomes empty, and binding starts at the template start row.
                if (themDuLieu)
                {
                    int rowValuesDefault = 0;
                    if (tableInfo.RowsValues.Count == 1)
                        if (!GeneralFunctions.HaveToValidateRow(tableInfo.RowsInfo, tableInfo.RowsValues.FirstOrDefault().RowValue.ToArray()))
                        {
                            rowValuesDefault = 1;
                        }
                    // The test runs before InsertTableRows and again after it because the model
                    // must still contain the placeholder when its count is used to place the
                    // insertion; clearing it first would shift the position.
                    WinSpreadProcess.InsertTableRows(winFpSpread.ActiveSheet, tableInfo.Location.DataLocationTemplateRowStart, -1, tableInfo.RowsValues.Count + tableInfo.Location.DataLocationTemplateRowStart - 1, -1, rowsValues.Count - rowValuesDefault, -1, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex]);
                    if (tableInfo.RowsValues.Count == 1)
                        if (!GeneralFunctions.HaveToValidateRow(tableInfo.RowsInfo, tableInfo.RowsValues.FirstOrDefault().RowValue.ToArray()))
                        {
                            tableInfo.RowsValues.Clear();
                        }
                }
                else
                {
                    // Replace mode. Rows for the new data are inserted first, using the old row
                    // count to find the end of the table; then RemoveDataRows deletes the old rows
                    // from the template start and the model is cleared. After this, binding starts
                    // at the template start row.
                    WinSpreadProcess.InsertTableRows(winFpSpread.ActiveSheet, tableInfo.Location.DataLocationTemplateRowStart, -1, tableInfo.RowsValues.Count + tableInfo.Location.DataLocationTemplateRowStart - 1, -1, rowsValues.Count, -1, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex]);

                    WinSpreadProcess.RemoveDataRows(winFpSpread.ActiveSheet, tableInfo.Location.DataLocationTemplateRowStart, tableInfo.RowsValues.Count, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex]);
                    tableInfo.RowsValues.Clear();
                    // Resets the sheet's tab colour to white once its old data is gone.
                    winFpSpread.TabStrip[winFpSpread.ActiveSheetIndex].BackColor = Color.White;
                }
                stopWatch.Stop();
                time = stopWatch.ElapsedMilliseconds;

                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "InsertTableRows - " + time);

                stopWatch.Reset();
                stopWatch.Start();

                // Captured on every pass that reaches binding, so it is set by the time the loop
                // ends and calculation is restored through it.
                sheetView = winFpSpread.ActiveSheet;
                var tableIndex_ = tableIndex;
                if (arrBangT15.Contains(objSheetInfo.SheetName + WinSettings.ToKhaiInfo.MenuID) && rowsValues.Count > 500)
                {
                    // Bulk path for large listed tables: layout is suspended and calculation kept
                    // off while BindDataLarge writes all rows at once.
                    sheetView.FpSpread.SuspendLayout();
                    sheetView.AutoCalculation = false;
                    WinSpreadProcess.BindDataLarge(sheetView, objSheetInfo, tableIndex_, rowsValues);
                }
                else
                {
                    // Cell-by-cell path: each value goes to sheet row template start + row index +
                    // rows already in the model, at the column given by the cell's
                    // CellTemplate.ColIndex.
                    var columnsCount = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[tableIndex].RowsInfo.Cells.Count;

                    for (int rowsValues_index = 0; rowsValues_index < rowsValues.Count; rowsValues_index++)
                    {
                        for (int CellIndex = 0; CellIndex < columnsCount; CellIndex++)
                        {
                            try
                            {
                                // Control type "16" values are cleaned before binding. If the
                                // cell's DefaultValue has no comma, both "," and "." are stripped,
                                // so "1,234.5" becomes "12345"; if DefaultValue has a comma and
                                // the value has "%", only the "%" is removed, so "12.5%" becomes
                                // "12.5".
                                if (tableInfo.RowsInfo.Cells[CellIndex].Controltype == "16" &&
                                    tableInfo.RowsInfo.Cells[CellIndex].DefaultValue.IndexOf(",") < 0)
                                    rowsValues[rowsValues_index].RowValue[CellIndex] = rowsValues[rowsValues_index].RowValue[CellIndex].Replace(",", "").Replace(".", "");
                                else if (tableInfo.RowsInfo.Cells[CellIndex].Controltype == "16" &&
                                    (tableInfo.RowsInfo.Cells[CellIndex].DefaultValue.IndexOf(",") >= 0)
                                    && rowsValues[rowsValues_index].RowValue[CellIndex].Contains("%"))
                                {
                                    rowsValues[rowsValues_index].RowValue[CellIndex] = rowsValues[rowsValues_index].RowValue[CellIndex].Replace("%", "");
                                }
                                // The cell's default colour is restored before the new value is
                                // bound.
                                WinSpreadProcess.ResetColorCellDefault(winFpSpread.ActiveSheet, tableInfo.RowsInfo.Cells[CellIndex].Validate.ColorDefault, tableInfo.Location.DataLocationTemplateRowStart + rowsValues_index + tableInfo.RowsValues.Count, tableInfo.RowsInfo.Cells[CellIndex].CellTemplate.ColIndex);

                                WinSpreadProcess.fpSpBindDataCell(winFpSpread.ActiveSheet, (tableInfo.Location.DataLocationTemplateRowStart + rowsValues_index + tableInfo.RowsValues.Count), tableInfo.RowsInfo.Cells[CellIndex].CellTemplate.ColIndex, tableInfo.RowsInfo.Cells[CellIndex].Controltype, rowsValues[rowsValues_index].RowValue[CellIndex]);
                                // Menu 68 gets an extra formatting step on each imported cell.
                                if (WinSettings.MenuID == "68")
                                    WinDoWorkEvent.CellFormatImport(winFpSpread, winFpSpread.ActiveSheetIndex, (tableInfo.Location.DataLocationTemplateRowStart + rowsValues_index + tableInfo.RowsValues.Count), tableInfo.RowsInfo.Cells[CellIndex].CellTemplate.ColIndex);
                            }
                            catch (Exception ex)
                            {
                                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                            }
                        }
                    }
                }
                winFpSpread.ActiveSheet.AutoCalculation = true;
                stopWatch.Stop();
                time = stopWatch.ElapsedMilliseconds;
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "fpSpBindDataCell - " + time);
                stopWatch.Reset();
                stopWatch.Start();

                // Keeps the model in step with the sheet: with more than one existing entry the
                // new rows go in before the last entry, so the last entry stays last (3 existing
                // rows put the import at index 2); otherwise they are added at the end.
                if (tableInfo.RowsValues.Count > 1)
                    tableInfo.RowsValues.InsertRange(tableInfo.RowsValues.Count - 1, rowsValues);
                else tableInfo.RowsValues.InsertRange(tableInfo.RowsValues.Count, rowsValues);

                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "InsertRange - " + time);

                stopWatch.Stop();
                time = stopWatch.ElapsedMilliseconds;

                stopWatch.Reset();
                stopWatch.Start();
                // Row indexes in the table template are rebuilt after binding; the quick variant
                // used for bulk imports is given the final row count.
                if (arrBangT15.Contains(objSheetInfo.SheetName + WinSettings.ToKhaiInfo.MenuID) && rowsValues.Count > 500)
                {
                    WinSpreadProcess.fpSpQuickReindexingTableTemplate(winFpSpread.ActiveSheet, tableInfo, tableInfo.RowsValues.Count);
                    HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "fpSpReindexingTableTemplate - " + time);
                }
                else
                {
                    WinSpreadProcess.fpSpReindexingTableTemplate(winFpSpread.ActiveSheet, tableInfo);
                    HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "fpSpReindexingTableTemplate - " + time);
                }

                stopWatch.Stop();
                time = stopWatch.ElapsedMilliseconds;
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "Stop   import - " + DateTime.Now.ToString("hh:mm:ss"));
                #endregion them du lieu

                // End-of-pass routing. For menus 95, M6 and 68, table 0 is followed by table 1
                // when the sheet has more than one table. On the next pass these menus match
                // nothing below and fall to the final break.
                if (WinSettings.MenuID == "95" && tableIndex == 0)
                {
                    if (tableIndex < objSheetInfo.Tables.Count - 1)
                    {
                        tableIndex += 1;
                        continue;
                    }
                }
                if (WinSettings.MenuID == "M6" && tableIndex == 0)
                {
                    if (tableIndex < objSheetInfo.Tables.Count - 1)
                    {
                        tableIndex += 1;
                        continue;
                    }
                }
                if (WinSettings.MenuID == "68" && tableIndex == 0)
                {
                    if (tableIndex < objSheetInfo.Tables.Count - 1)
                    {
                        tableIndex += 1;
                        continue;
                    }
                }
                // Menu 79 on the sheet whose SheetIndex is 1 imports tables 0 through 3 with the
                // same title before breaking; on other sheets it stops after one table.
                if (WinSettings.MenuID == "79")
                {
                    if (objSheetInfo.SheetIndex == 1)
                    {
                        if (tableIndex == 0)
                        {
                            tableIndex += 1;
                            continue;
                        }
                        if (tableIndex == 1)
                        {
                            tableIndex += 1;
                            continue;
                        }
                        if (tableIndex == 2)
                        {
                            tableIndex += 1;
                            continue;
                        }
                    }
                }
                // Menu T8 imports every table of the sheet in order.
                if (WinSettings.MenuID == "T8")
                {
                    if (tableIndex < objSheetInfo.Tables.Count - 1)
                    {
                        tableIndex += 1;
                        continue;
                    }
                }
                // These branches do not use continue, but the loop repeats anyway because they do
                // not break: menu 31 imports tables 0–2, G8 tables 0–3 and L4 tables 0–2.
                if (WinSettings.MenuID == "31" && tableIndex < 2)
                {
                    tableIndex += 1;
                    title = "Tổng cộng";
                }
                else if (WinSettings.MenuID == "G8" && tableIndex < 3)
                {
                    tableIndex += 1;
                    title = "Tổng cộng";
                }
                else if (WinSettings.MenuID == "N7" && winFpSpread.ActiveSheetIndex == 1)
                {
                    if (tableIndex < objSheetInfo.Tables.Count - 1)
                    {
                        tableIndex += 1;
                        title = "II. Thông tin chung nhà cung cấp nước ngoài";
                        continue;
                    }
                    break;
                }
                else if (WinSettings.MenuID == "N7" && winFpSpread.ActiveSheetIndex == 3)
                {
                    if (tableIndex < objSheetInfo.Tables.Count - 1)
                    {
                        tableIndex += 1;
                        title = "II. Thông tin tài khoản nhà cung cấp nước ngoài";
                        continue;
                    }
                    break;
                }
                else if (WinSettings.MenuID == "L4" && tableIndex < 2)
                {
                    tableIndex += 1;
                    title = "II,III";
                }
                else if (WinSettings.MenuID == "03")
                {
                    if (tableIndex == 0)
                    {
                        tableIndex += 1;
                        title = "aa";
                        continue;
                    }
                    if (tableIndex == 1)
                    {
                        tableIndex += 1;
                        title = "bb";
                        continue;
                    }
                    if (tableIndex == 2)
                    {
                        tableIndex += 1;
                        title = "cc";
                        continue;
                    }
                    if (tableIndex == 3)
                    {
                        tableIndex += 1;
                        title = "dd";
                        continue;
                    }
                    if (tableIndex == 4)
                    {
                        tableIndex += 1;
                        title = "ee";
                        continue;
                    }
                    if (tableIndex == 5)
                    {
                        tableIndex += 1;
                        title = "ff";
                        continue;
                    }
                    if (tableIndex == 6)
                    {
                        tableIndex += 1;
                        title = "gg";
                        continue;
                    }
                    if (tableIndex == 7)
                    {
                        tableIndex += 1;
                        title = "hh";
                        continue;
                    }
                    break;
                }
                else if (WinSettings.MenuID == "L8" && tableIndex < 5)
                {
                    tableIndex += 1;
                    title = "Tổng cộng,I,II,III,IV,V";
                    if (tableIndex == 1)
                        rowStartNext = rowStartNext + 5;
                }
                else if (WinSettings.MenuID == "D1" && tableIndex == 0 && winFpSpread.ActiveSheetIndex == 7)
                {
                    tableIndex += 1;
                    title = "II. Hàng hóa, dịch vụ bán ra trong kỳ";
                }
                else
                {
                    break;
                }
            }
            // Dat thuoc tinh AutoCalculation de bat lai che do tinh toan
            sheetView.FpSpread.Sheets[0].AutoCalculation = true;
            // Combobox pairs are checked against their catalogs before FinishImportExcel runs its
            // post-import handling.
            this.ResetValueCombobox(winFpSpread);
            WinDoWorkEvent.FinishImportExcel(winFpSpread, WinSettings.ToKhaiInfo);
            HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "All Done - " + DateTime.Now.ToString("hh:mm:ss"));
        }

        /// <summary>
        /// Reads ValidCombobox.xml from the working directory. For each Item whose ID equals the
        /// current MenuID and whose SheetIndex equals the active sheet, it finds the referenced
        /// cells. If an Item has no SheetIndex it gets -1 and never matches. For table-based items
        /// with both CtPath and CtPathMa, each model row's pair is checked with isValidMa, and both
        /// cells are blanked when it fails. An error in one Item is logged and the loop moves on to
        /// the next Item.
        /// </summary>
        private void ResetValueCombobox(FpSpread winFpSpread)
        {
            try
            {
                int sheetIndex = winFpSpread.ActiveSheetIndex;
                string valueCtMaLoad = "";
                string valueCtTenLoad = "";
                string docpath = "";
                int i = 0;
                string dynamicLoadFromDM = "";
                string menuId = "";
                string pathCtToKhaiCheck = "";
                string pathCtMaToKhaiCheck = "";
                HTKKCMCSheetInfo sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex];

                XmlDocument doc = new XmlDocument();
                doc.Load(@"ValidCombobox.xml");
                XmlNodeList nodeItem = doc.SelectNodes(@"/Sections/Section/Items/Item");


                if (nodeItem == null || nodeItem.Count == 0) return;
                foreach (XmlNode node in nodeItem)
                {
                    try
                    {
                        dynamicLoadFromDM = node.Attributes["Dynamic"] != null ? node.Attributes["Dynamic"].Value.Trim() : "";
                        i = node.Attributes["SheetIndex"] != null ? Convert.ToInt32(node.Attributes["SheetIndex"].Value.Trim()) : -1;
                        menuId = node.Attributes["ID"] != null ? node.Attributes["ID"].Value.Trim() : "";
                        pathCtToKhaiCheck = node.Attributes["CtPath"] != null ? node.Attributes["CtPath"].Value.Trim() : "";
                        pathCtMaToKhaiCheck = node.Attributes["CtPathMa"] != null ? node.Attributes["CtPathMa"].Value.Trim() : "";
                        docpath = node.Attributes["TablePath"] != null ? node.Attributes["TablePath"].Value.Trim() : "";
                        if (menuId.Equals(WinSettings.MenuID) && i == sheetIndex)
                        {
                            // Dynamic "0" means the value lives in a static cell; its text is only
                            // read here, and no cell is changed.
                            if (dynamicLoadFromDM.Equals("0"))//luu o cell
                            {
                                HTKKCMCCellInfo cell = sheetInfo.StaticCells.Find(cellSearch => cellSearch.Path.Equals(pathCtToKhaiCheck));
                                if (cell != null)
                                {
                                    valueCtTenLoad = winFpSpread.ActiveSheet.Cells[cell.CellSelectedValue.RowIndex - 1,
                                        cell.CellSelectedValue.ColIndex - 1].Text;
                                }
                            }
                            else//luu o bang
                            {
                                // Otherwise the item applies to the table whose TablePath equals
                                // the item's TablePath attribute, and each row currently in the
                                // model is visited.
                                for (int countTable = 0; countTable < sheetInfo.Tables.Count; countTable++)
                                {
                                    HTKKCMCTableInfo table = sheetInfo.Tables[countTable];
                                    if (docpath.Equals(table.TablePath))
                                    {
                                        HTKKCMCDataLocation tableLocation = table.Location;
                                        HTKKCMCRowInfo tableRowsInfo = table.RowsInfo;
                                        int rowStart = tableLocation.DataLocationTemplateRowStart;
                                        List<HTKKCMCRowValue> rowsValue = table.RowsValues;

                                        for (int countRow = 0; countRow < rowsValue.Count; countRow++)
                                        {
                                            HTKKCMCTableCellInfo cellValueMa = tableRowsInfo.Cells.Find(cell => cell.Path.Equals(pathCtToKhaiCheck));
                                            HTKKCMCTableCellInfo cellValueCaption = tableRowsInfo.Cells.Find(cell => cell.Path.Equals(pathCtMaToKhaiCheck));
                                            if (cellValueMa != null)
                                            {
                                                // Without CtPathMa the caption is only read from the
                                                // column named by indexColumnSelectedValue; nothing
                                                // is cleared.
                                                if (pathCtMaToKhaiCheck.Equals(""))
                                                {
                                                    valueCtTenLoad = winFpSpread.ActiveSheet.Cells[rowStart + countRow - 1,
                                                    HTKKFile.ColumnLettersToIndex(cellValueMa.indexColumnSelectedValue) - 1].Text;
                                                }
                                                else
                                                {
                                                    // The -1 converts the stored template row and column
                                                    // into Cells' zero-based indexes; the caption comes
                                                    // from the CtPathMa cell and the code from the
                                                    // CtPath cell.
                                                    valueCtTenLoad = winFpSpread.ActiveSheet.Cells[rowStart + countRow - 1, cellValueCaption.CellTemplate.ColIndex - 1].Text;
                                                    valueCtMaLoad = winFpSpread.ActiveSheet.Cells[rowStart + countRow - 1, cellValueMa.CellTemplate.ColIndex - 1].Text;
                                                    // The catalog check uses the control type of the
                                                    // CtPath cell; on a mismatch both cells of the row
                                                    // are emptied so the user must choose again.
                                                    if (!isValidMa(valueCtTenLoad, valueCtMaLoad, cellValueMa.Controltype))
                                                    {
                                                        winFpSpread.ActiveSheet.Cells[rowStart + countRow - 1, cellValueCaption.CellTemplate.ColIndex - 1].Text = "";
                                                        winFpSpread.ActiveSheet.Cells[rowStart + countRow - 1, cellValueMa.CellTemplate.ColIndex - 1].Text = "";
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception fe)
                    {
                        HTKKFile.Log(MethodBase.GetCurrentMethod().Name, fe);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Checks a code/caption pair against the catalog chosen by controlType. For most types the
        /// first argument is looked up as the key and the second must equal the stored value. For
        /// types "3" and "76" the roles are swapped. A missing key or null catalog returns false.
        /// Unknown control types and any exception return true, so only a definite mismatch leads
        /// to cells being cleared.
        /// </summary>
        private bool isValidMa(string ma, string ten, string controlType)
        {
            try
            {
                bool flag = false;
                Dictionary<string, string> dm = new Dictionary<string, string>();

                if (controlType.Equals("68"))//loai hop dong
                {
                    dm = WinSpreadProcess.GetDanhMuc("GetDMHopDong1");
                    if (dm != null)
                    {
                        if (dm.TryGetValue(ma, out string vv))
                        {
                            if (ten.Equals(vv)) return true;
                        }
                    }
                }
                else if (controlType.Equals("44"))//muc dich mua
                {
                    dm = WinSpreadProcess.GetDanhMuc("GetDMMucDich");
                    if (dm != null)
                    {
                        if (dm.TryGetValue(ma, out string vv))
                        {
                            if (ten.Equals(vv)) return true;
                        }
                    }
                }
                else if (controlType.Equals("45"))//trang thai
                {
                    dm = WinSpreadProcess.GetDanhMuc("GetDMTrangThai");
                    if (dm != null)
                    {
                        if (dm.TryGetValue(ma, out string vv))
                        {
                            if (ten.Equals(vv)) return true;
                        }
                    }
                }
                else if (controlType.Equals("3"))
                {
                    dm = HTKKWinDictionaryDiaDanh.QuanHe;
                    if (dm != null)
                    {
                        if (dm.TryGetValue(ten, out string vv))
                        {
                            if (ma.Equals(vv)) return true;
                        }
                    }
                }
                else if (controlType.IndexOf("DC_") > -1)//lay dm dung chung
                {
                    dm = WinSpreadProcess.GetDMDungChung(controlType);
                    if (dm != null)
                    {
                        if (dm.TryGetValue(ma, out string vv))
                        {
                            if (ten.Equals(vv)) return true;
                        }
                    }
                }
                else if (controlType.Equals("87"))
                {
                    dm = WinSpreadProcess.DMNnkdNtnn();
                    if (dm != null)
                    {
                        if (dm.TryGetValue(ma, out string vv))
                        {
                            if (ten.Equals(vv)) return true;
                        }
                    }
                }
                else if (controlType.Equals("76"))
                {
                    // Catalog values here are compared only by the text before the first '-',
                    // trimmed; a stored value "X - Y" matches "X".
                    dm = WinSpreadProcess.GetDanhMuc("GetDMHoaDonDT");
                    if (dm != null)
                    {
                        if (dm.TryGetValue(ten, out string vv))
                        {
                            if (!vv.Equals(""))
                            {
                                string val = vv.Split('-')[0].Trim();
                                if (ma.Equals(val)) return true;
                            }
                        }
                    }
                }
                else if (controlType.Equals("73"))
                {
                    // Same prefix rule as above, but keyed by the first argument with the second
                    // compared to the prefix; types "56", "93" and "98" below work the same way.
                    dm = WinSpreadProcess.DMLoaiTienTe();
                    if (dm != null)
                    {
                        if (dm.TryGetValue(ma, out string vv))
                        {
                            if (!vv.Equals(""))
                            {
                                string val = vv.Split('-')[0].Trim();
                                if (ten.Equals(val)) return true;
                            }
                        }
                    }
                }
                else if (controlType.Equals("56"))
                {
                    dm = WinSpreadProcess.GetDMQuocGia();
                    if (dm != null)
                    {
                        if (dm.TryGetValue(ma, out string vv))
                        {
                            if (!vv.Equals(""))
                            {
                                string val = vv.Split('-')[0].Trim();
                                if (ten.Equals(val)) return true;
                            }
                        }
                    }
                }
                else if (controlType.Equals("93"))
                {
                    dm = WinSpreadProcess.GetDMNganHang();
                    if (dm != null)
                    {
                        if (dm.TryGetValue(ma, out string vv))
                        {
                            if (!vv.Equals(""))
                            {
                                string val = vv.Split('-')[0].Trim();
                                if (ten.Equals(val)) return true;
                            }
                        }
                    }
                }
                else if (controlType.Equals("98"))
                {
                    dm = WinSpreadProcess.GetDMNganHangKBNN();
                    if (dm != null)
                    {
                        if (dm.TryGetValue(ma, out string vv))
                        {
                            if (!vv.Equals(""))
                            {
                                string val = vv.Split('-')[0].Trim();
                                if (ten.Equals(val)) return true;
                            }
                        }
                    }
                }
                else
                {
                    return true;
                }
                return flag;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return true;
            }
        }

        /// <summary>
        /// Order matters: calculation is turned off and layout suspended before the progress form
        /// runs TaiBangKe, and both are restored afterwards. UpdateObjectValue is then called with
        /// an empty filter dictionary before the dialog closes. On an exception the layout is still
        /// resumed, the error logged, and the dialog closed.
        /// </summary>
        private void btnTaiDuLieu_Click(object sender, EventArgs e)
        {
            try
            {
                HTKKFile.LogRun("start tai bang ke", DateTime.Now.ToString("hh:mm:ss"));
                this.winFpSpread.ActiveSheet.AutoCalculation = false;
                winFpSpread.SuspendLayout();
                ProgressForm form = new ProgressForm("Đang tải dữ liệu...");
                // The append/replace mode is not taken from this Argument; the DoWork handler
                // reads it from the radio button.
                form.Argument = false;
                form.DoWork += new ProgressForm.DoWorkEventHandler(form_DoWorkTaiBangKe);
                WinSpreadProcess.StartForm(form);
                this.winFpSpread.ActiveSheet.AutoCalculation = true;
                Dictionary<int, int> tableFilterHTKK = new Dictionary<int, int>();
                WinDoWorkEvent.UpdateObjectValue(winFpSpread, tableFilterHTKK);
                winFpSpread.ResumeLayout();
                form.Dispose();
                this.Close();
            }
            catch (Exception ex)
            {
                winFpSpread.ResumeLayout();
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                this.Close();
            }
        }

        private void frmWinHTKKOpenFile_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Tells the main declaration window that this child panel closed; any error there is
        /// logged so closing the dialog cannot throw.
        /// </summary>
        private void frmWinHTKKOpenFile_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                FormProcess.ChildFormClosed(WinSettings.myWinToKhai, WinSettings.myWinToKhai.panelChild);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Standard designer disposal of the components container, then the base Form cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout. "Replace existing data" is the checked option by default. The
        /// form has no border or control box, so it is closed through btnDong or by a finished
        /// load.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmWinHTKKOpenFile));
            this.rdThemDuLieu = new System.Windows.Forms.RadioButton();
            this.rdThemXoaDuLieuDaCo = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnBrow = new System.Windows.Forms.Button();
            this.txtFileNameLoading = new System.Windows.Forms.TextBox();
            this.btnDong = new System.Windows.Forms.Button();
            this.btnTaiDuLieu = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // rdThemDuLieu
            // 
            this.rdThemDuLieu.AutoSize = true;
            this.rdThemDuLieu.Location = new System.Drawing.Point(7, 7);
            this.rdThemDuLieu.Name = "rdThemDuLieu";
            this.rdThemDuLieu.Size = new System.Drawing.Size(172, 17);
            this.rdThemDuLieu.TabIndex = 0;
            this.rdThemDuLieu.Text = "Thêm dữ liệu vào dữ liệu đã có";
            this.rdThemDuLieu.UseVisualStyleBackColor = true;
            // 
            // rdThemXoaDuLieuDaCo
            // 
            this.rdThemXoaDuLieuDaCo.AutoSize = true;
            this.rdThemXoaDuLieuDaCo.Checked = true;
            this.rdThemXoaDuLieuDaCo.Location = new System.Drawing.Point(7, 30);
            this.rdThemXoaDuLieuDaCo.Name = "rdThemXoaDuLieuDaCo";
            this.rdThemXoaDuLieuDaCo.Size = new System.Drawing.Size(193, 17);
            this.rdThemXoaDuLieuDaCo.TabIndex = 1;
            this.rdThemXoaDuLieuDaCo.TabStop = true;
            this.rdThemXoaDuLieuDaCo.Text = "Thêm dữ liệu mới, xóa dữ liệu đã có";
            this.rdThemXoaDuLieuDaCo.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.btnBrow);
            this.panel1.Controls.Add(this.txtFileNameLoading);
            this.panel1.Controls.Add(this.rdThemDuLieu);
            this.panel1.Controls.Add(this.rdThemXoaDuLieuDaCo);
            this.panel1.Location = new System.Drawing.Point(5, 27);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(354, 84);
            this.panel1.TabIndex = 2;
            // 
            // btnBrow
            // 
            this.btnBrow.Location = new System.Drawing.Point(302, 52);
            this.btnBrow.Name = "btnBrow";
            this.btnBrow.Size = new System.Drawing.Size(44, 25);
            this.btnBrow.TabIndex = 3;
            this.btnBrow.Text = "...";
            this.btnBrow.UseVisualStyleBackColor = true;
            this.btnBrow.Click += new System.EventHandler(this.btnBrow_Click);
            // 
            // txtFileNameLoading
            // 
            this.txtFileNameLoading.Location = new System.Drawing.Point(7, 53);
            this.txtFileNameLoading.Name = "txtFileNameLoading";
            this.txtFileNameLoading.Size = new System.Drawing.Size(288, 20);
            this.txtFileNameLoading.TabIndex = 2;
            // 
            // btnDong
            // 
            this.btnDong.Location = new System.Drawing.Point(272, 118);
            this.btnDong.Name = "btnDong";
            this.btnDong.Size = new System.Drawing.Size(80, 25);
            this.btnDong.TabIndex = 5;
            this.btnDong.Text = "Đó&ng";
            this.btnDong.UseVisualStyleBackColor = true;
            this.btnDong.Click += new System.EventHandler(this.btnDong_Click);
            // 
            // btnTaiDuLieu
            // 
            this.btnTaiDuLieu.Location = new System.Drawing.Point(186, 118);
            this.btnTaiDuLieu.Name = "btnTaiDuLieu";
            this.btnTaiDuLieu.Size = new System.Drawing.Size(80, 25);
            this.btnTaiDuLieu.TabIndex = 4;
            this.btnTaiDuLieu.Text = "&Tải dữ liệu";
            this.btnTaiDuLieu.UseVisualStyleBackColor = true;
            this.btnTaiDuLieu.Click += new System.EventHandler(this.btnTaiDuLieu_Click);
            // 
            // panel2
            // 
            this.panel2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel2.BackgroundImage")));
            this.panel2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel2.Controls.Add(this.label3);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(364, 21);
            this.panel2.TabIndex = 27;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(1, 3);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Thêm dữ liệu";
            // 
            // frmWinHTKKOpenFile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(364, 151);
            this.ControlBox = false;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.btnDong);
            this.Controls.Add(this.btnTaiDuLieu);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimizeBox = false;
            this.Name = "frmWinHTKKOpenFile";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Thêm dữ liệu";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmWinHTKKOpenFile_FormClosed);
            this.Load += new System.EventHandler(this.frmWinHTKKOpenFile_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
