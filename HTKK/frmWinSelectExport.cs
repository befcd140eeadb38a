/*
 * Lets the user export a spreadsheet grid supplied by the caller either as XML or as an Excel
 * workbook. The export button closes this dialog, asks for a target path with a save dialog, and
 * works directly on the caller's grid. For Excel, the grid is reshaped through WinDoWorkEvent
 * before saving and restored afterwards. For XML, the text written by
 * WinDoWorkEvent.WinDoWorkExportXML and a check of the first declaration row decide which message
 * is shown. The static PathSave is shared between the XML branch of the export handler and the two
 * DoWork methods, and closing the form reports back to the parent declaration window.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.ComponentModel;
using System.IO;
using System.Linq;

using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Business;


using FarPoint.Excel;
using FarPoint.Win.Spread;
using System.Reflection;
using System.Windows.Forms.VisualStyles;
using System.Diagnostics;
using System.Xml.Serialization;


namespace HTKK
{
    public partial class frmWinSelectExport : Form
    {
        /// <summary>
        /// The caller's grid, not a copy: the Excel branch reshapes it and restores it in place, so
        /// any exit path must leave it restored and with layout resumed.
        /// </summary>
        private FpSpread winFpSpread = null;
        static XmlDocument xmlExportContent = null;
        /// <summary>
        /// Static, so every instance of this form shares it; only the XML branch of btnExport_Click
        /// assigns it, and both DoWork methods save to whatever path it holds at that time.
        /// </summary>
        static string PathSave = String.Empty;
        public frmWinSelectExport(FpSpread _winFpSpread)
        {
            InitializeComponent();
            winFpSpread = _winFpSpread;
            // Pairs with the SuspendLayout calls made while exporting, so the grid redraws
            // normally while this dialog is open.
            winFpSpread.ResumeLayout();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Matches a ProgressForm DoWork handler shape; e.Argument must be a boxed bool, and the
        /// cast runs outside the try, so a wrong argument throws to the caller instead of being
        /// logged.
        /// </summary>
        private void form_DoWorkExportExcel(ProgressForm sender, DoWorkEventArgs e)
        {
            bool ReadOnly = (bool)e.Argument;
            try
            {
                if (!Directory.Exists(HTKKConfig.PATH_TEMP))
                    Directory.CreateDirectory(HTKKConfig.PATH_TEMP);
                // DataOnly writes cell values without formatting, unlike the flags used by the
                // interactive Excel export.
                winFpSpread.SaveExcel(PathSave, ExcelSaveFlags.DataOnly);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Exceptions from folder creation or the export are logged and swallowed, and the returned
        /// XML text is discarded, so the caller cannot tell whether the file was written.
        /// </summary>
        private void form_DoWorkExportXML(ProgressForm sender, DoWorkEventArgs e)
        {
            bool ReadOnly = (bool)e.Argument;
            try
            {
                if (!Directory.Exists(HTKKConfig.PATH_TEMP))
                    Directory.CreateDirectory(HTKKConfig.PATH_TEMP);
                string content = WinDoWorkEvent.WinDoWorkExportXML(winFpSpread, PathSave);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                winFpSpread.SuspendLayout();
                // The dialog closes before the save dialog appears, which raises FormClosed and
                // notifies the parent; the method then keeps running and still reads this form's
                // radio buttons.
                this.Close();
                //Excute kết xuất excel
                SaveFileDialog saveSpreadSheet = new SaveFileDialog();
                saveSpreadSheet.AddExtension = true;
                saveSpreadSheet.RestoreDirectory = true;
                // A failure to create the temp folder is only logged; the save dialog still opens
                // with it as the initial directory.
                if (!Directory.Exists(HTKKConfig.PATH_TEMP))
                {
                    try
                    {
                        Directory.CreateDirectory(HTKKConfig.PATH_TEMP);
                    }
                    catch (Exception ex3)
                    {
                        HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex3);
                    }
                }
                saveSpreadSheet.InitialDirectory = HTKKConfig.PATH_TEMP;
                if (radKetXuatExcel.Checked)
                {
                    saveSpreadSheet.Title = "Tệp Excel kết xuất tới thư mục " + HTKKConfig.PATH_TEMP;
                    saveSpreadSheet.FileName = WinDoWorkEvent.GetFileNameExcel(WinSettings.ToKhaiInfo, WinSettings.TTPeriodInfo, WinSettings.HTKKHeaderInfo);
                    saveSpreadSheet.DefaultExt = "xlsx";
                    saveSpreadSheet.Filter = "(*.xls)|*.xls|(*.xlsx)|*.xlsx";

                    if (saveSpreadSheet.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            winFpSpread.SuspendLayout();
                            
                            HTKKFile.LogRun("Export Excel", "Start Process data");
                            // For menu B9 the grid is saved without the pre-export reshaping, but
                            // the restore step below still runs.
                            if (WinSettings.MenuID != "B9")
                            {
                                WinDoWorkEvent.SetFPSpreadExpExcel(winFpSpread, winFpSpread, WinSettings.ToKhaiInfo.SheetInfos);      
                            }

                            HTKKFile.LogRun("Export Excel", "Start save data");
                            // The flag depends only on whether the path contains ".xlsx":
                            // "tk.xlsx" is saved in OOXML format, while "tk.xls" is saved in the
                            // older format with custom row headers.
                            if (saveSpreadSheet.FileName.Contains(".xlsx"))
                                winFpSpread.SaveExcel(saveSpreadSheet.FileName, ExcelSaveFlags.UseOOXMLFormat);
                            else
                                winFpSpread.SaveExcel(saveSpreadSheet.FileName, ExcelSaveFlags.SaveCustomRowHeaders);

                            HTKKFile.LogRun("Export Excel", "Start Restore data");
                            // Restoring right after the save keeps the grid on screen the same as
                            // before the export; the catch block repeats this so a failed save
                            // also leaves the grid restored.
                            WinDoWorkEvent.SetFPSpreadExpExcelAfterExport(winFpSpread, winFpSpread, WinSettings.ToKhaiInfo.SheetInfos);
                            HTKKFile.LogRun("Export Excel", "End");
                            winFpSpread.ResumeLayout();
                            frmMessage frm = new frmMessage("0153",
                                                           "3",
                                                           "1",
                                                           "Thông báo");
                            frm.ShowDialog();
                        }
                        catch (Exception ex)
                        {
                            winFpSpread.ResumeLayout();
                            HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                            WinDoWorkEvent.SetFPSpreadExpExcelAfterExport(winFpSpread, winFpSpread, WinSettings.ToKhaiInfo.SheetInfos);
                        }
                    }  
                    // The dialog is disposed here only when the Excel branch ran; because the two
                    // radio buttons share one panel, at most one branch runs.
                    saveSpreadSheet.Dispose();
                    saveSpreadSheet = null;
                }
                //Excute kết xuất xml
                if (radKetXuatXML.Checked)
                {
                    saveSpreadSheet.Title = "Tệp XML kết xuất tới thư mục " + HTKKConfig.PATH_TEMP;
                    saveSpreadSheet.FileName = WinDoWorkEvent.getFileName(WinSettings.ToKhaiInfo, WinSettings.TTPeriodInfo, WinSettings.HTKKHeaderInfo);
                    saveSpreadSheet.Filter = "Xml file (*.xml)|*.xml";

                    if (saveSpreadSheet.ShowDialog() == DialogResult.OK)
                    {

                        // Stored in the static field so the DoWork handlers export to the same
                        // path.
                        PathSave = saveSpreadSheet.FileName;
                        winFpSpread.SuspendLayout();

                        GC.Collect();
                        GC.WaitForPendingFinalizers();

                        string content = "";
                        content = WinDoWorkEvent.WinDoWorkExportXML(winFpSpread, PathSave);


                        winFpSpread.ResumeLayout();

                        // An empty or null result means nothing usable was produced, so message
                        // 0280 is shown and no validation is attempted.
                        if (String.IsNullOrEmpty(content))
                        {
                            frmMessage frm3 = new frmMessage("0280",
                                                           "3",
                                                           "1",
                                                           "Thông báo");
                            frm3.ShowDialog();
                        }
                        else
                        {
                            bool Error = false;
                            // Takes the first sheet, its first table and its first row; if any
                            // level is empty, Error stays false and the success message is shown.
                            HTKKCMCSheetInfo objSheetTab1 = WinSettings.ToKhaiInfo.SheetInfos.Count > 0 ? WinSettings.ToKhaiInfo.SheetInfos[0] : null;
                            if (objSheetTab1 != null)
                            {
                                HTKKCMCTableInfo objTableTab1 = objSheetTab1.Tables.Count > 0 ? objSheetTab1.Tables[0] : null;
                                if (objTableTab1 != null)
                                {
                                    HTKKCMCRowValue rowValue = objTableTab1.RowsValues.Count > 0 ? objTableTab1.RowsValues[0] : null;
                                    if (rowValue != null)
                                    {
                                        // Error is set when HaveToValidateRow returns false for
                                        // the first row's values under that table's row
                                        // definitions.
                                        if (!GeneralFunctions.HaveToValidateRow(objTableTab1.RowsInfo, rowValue.RowValue.ToArray()))
                                        {
                                            Error = true;
                                        }
                                    }
                                }
                            }
                            // A failed row check raises message 0460 only when the declaration
                            // type is not "B"; type "B" gets the normal success message 0279.
                            if (Error && WinSettings.TTinChung.loaiTKhai != "B")
                            {
                                frmMessage frm2 = new frmMessage("0460",
                                                "3",
                                                "1",
                                                "Thông báo");
                                frm2.ShowDialog();
                            }
                            else
                            {
                                frmMessage frm = new frmMessage("0279",
                                                   "3",
                                                   "1",
                                                   "Thông báo");
                                frm.ShowDialog();
                            }
                        }
                    }
                }
                // Catches paths that never reached a ResumeLayout, such as a cancelled save
                // dialog, so the caller's grid is not left with layout suspended.
                if (winFpSpread.IsLayoutSuspended) winFpSpread.ResumeLayout();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                // Closing again after an error is harmless when the form has already closed at the
                // start of the handler.
                this.Close();
            }
            
        }

        private void frmWinSelectExport_Load(object sender, EventArgs e)
        {
        }

        private void frmWinSelectExport_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // Lets the parent declaration window restore its child panel; because of the early
                // Close, this runs before any export work starts, and failures are only logged.
                FormProcess.ChildFormClosed(WinSettings.myWinToKhai, WinSettings.myWinToKhai.panelChild);
                
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

        }

    }
}
