/*
 * A print-options dialog that prints or previews the tax declaration open in the main window. On
 * load it lists the installed printers, selects the default one and sets one copy. Both the print
 * and preview handlers load the report templates into a private spreadsheet, fill it from the
 * shared WinSettings sheet data, reset page breaks, hide sheets that should not print, apply the
 * chosen printer's default margins and paper size, and count pages per sheet. The print handler
 * then cuts the barcode text into one string per page with GetArrayBarcodeForPrint and prints once
 * per copy. Preview sends no barcodes. Both handlers raise WinSettings.isActionPrint only while
 * they run and put back the sheet-info list captured at entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using System.Drawing.Printing;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class frmHTKKPrintOption : Form
    {
        /// <summary>
        /// The caller's spreadsheet; here it is used only to resume its layout when this dialog
        /// closes.
        /// </summary>
        private FpSpread winFpSpreadForm;
        /// <summary>
        /// Element 0 is a header template holding "$$$" (total page count) and "###" (page number)
        /// placeholders, and element 1 is the main barcode text; a one-element array is printed
        /// unchanged.
        /// </summary>
        private string[] arrBarcode;

        private ComboBox cbbChonMayIn;
        private Label lblChonMayIn;
        private Label lblTrangIn;
        private Label lblSoBanIn;

        private TextBox txtSoBanIn;
        private TextBox txtTrangIn;
        private Panel pnPrintOption;
        private Button btnIn;

        private Button btnXemTruoc;
        private Button btnDong;
        private Panel pnButton;
        private CheckBox ckInThongTinDieuChinh;
        private Panel panel1;
        private Label label3;
        /// <summary>
        /// Print source for both handlers, filled from the report templates on each click; it is
        /// not placed on the form.
        /// </summary>
        private FpSpread winFpSpreadReport = new FpSpread();

        private List<HTKKCMCSheetInfo> TmpSheetInfo = new List<HTKKCMCSheetInfo>();
        /// <summary>
        /// Barcode text per sheet, keyed "0", "1", and so on; exactly one entry selects the
        /// single-stream split in GetArrayBarcodeForPrint.
        /// </summary>
        private Dictionary<string, string> dicBarcodeEachSheet = new Dictionary<string, string>();
        /// <summary>
        /// Page count per counted sheet, keyed by a running counter rather than the sheet index; it
        /// is rebuilt on each click and read by GetArrayBarcodeForPrint, so pages must be counted
        /// before barcodes are built.
        /// </summary>
        private Dictionary<string, int> dicTotalPagesASheet = new Dictionary<string, int>();

        public frmHTKKPrintOption(string[] _arrBarcode,
            FpSpread _winFpSpreadForm,
            Dictionary<string, string> dicBarcodeEachSheet)
        {
            // Designer controls must exist before the constructor stores its arguments, because
            // the Load handler fills them later.
            this.InitializeComponent();

            ((ISupportInitialize)(this.winFpSpreadReport)).BeginInit();
            // BeginInit/EndInit bracket the setup so the spread applies its initialization as one
            // batch.
            this.winFpSpreadReport.Name = "winFpSpreadReport";
            ((ISupportInitialize)(this.winFpSpreadReport)).EndInit();

            arrBarcode = _arrBarcode;
            winFpSpreadForm = _winFpSpreadForm;

            // The caller's dictionary is kept by reference, not copied.
            this.dicBarcodeEachSheet = dicBarcodeEachSheet;
            dicTotalPagesASheet = new Dictionary<string, int>();
        }
        
        private void btnIn_Click(object sender, EventArgs e)
        {
            // Cleared in the finally block, so it also resets on the early return when no printer
            // is chosen.
            WinSettings.isActionPrint = true;
            List<HTKKCMCSheetInfo> tmpListSheetInfo = new List<HTKKCMCSheetInfo>();
            // Only the references are captured; reassigning them after the run puts back these
            // lists if callees replaced them, but changes made inside the same lists stay.
            tmpListSheetInfo = WinSettings.ToKhaiInfo.SheetInfos;
            Dictionary<string, int> tmpDicSheet = new Dictionary<string, int>();
            tmpDicSheet = WinSettings.DicSheet;
            try
            {
                int pageCountFinds = 0;
                int lastPageSheet0 = 0;
                // The combo text is checked rather than SelectedItem, because the Load handler
                // sets the default printer through SelectedText.
                if (cbbChonMayIn.Text == "")
                {
                    frmMessage msg = new frmMessage("0026", "3", "1", "Cảnh báo");
                    msg.ShowDialog();
                    return;
                }
                bool success = WinFnProcess.WinLoadFromFile(winFpSpreadReport, WinSettings.ToKhaiInfo.ReportTemplates);
                // Copies the declaration's entered data into the freshly loaded template sheets
                // before page breaks and page counts are computed.
                WinSpreadProcess.fpSpDisplayReport(winFpSpreadReport, WinSettings.ToKhaiInfo.SheetInfos);
                SpreadPrint2.inThongTinDL(winFpSpreadReport);
                // dat lai ngat trang
                SpreadPrint2.SetupPageBreak(winFpSpreadReport);
                dicTotalPagesASheet = new Dictionary<string, int>();
                int tmpFindsPage = 0;

                // This document is shared by every copy's SpreadPrint2; only menu "70" has setMlNs
                // applied to it before printing.
                PrintDocument pdoc = new PrintDocument();
                if (WinSettings.MenuID == "70")
                {
                    SpreadPrint2.setMlNs(winFpSpreadReport, pdoc);
                }
                // Sheets past the end of SheetInfos, with a null entry, or whose name is missing
                // from DicSheet keep their visibility but add no pages to the count.
                for (int index = 0; index < winFpSpreadReport.Sheets.Count; index++)
                {
                    if (index < WinSettings.ToKhaiInfo.SheetInfos.Count)
                    {
                        if (WinSettings.ToKhaiInfo.SheetInfos[index] != null)
                        {
                            if (WinSettings.DicSheet.ContainsKey(WinSettings.ToKhaiInfo.SheetInfos[index].SheetName))
                            {
                                // A sheet without data is hidden unless it is the first sheet, the
                                // menu's ParentID is "101_6", or the menu is "57". For example, an
                                // empty third sheet under menu "01" is hidden and skipped.
                                if(!WinSettings.ToKhaiInfo.SheetInfos[index].CoDuLieu
                                    && index != 0
                                    && (WinSettings.xmlMenuNode.Attributes["ParentID"]==null ?"" : WinSettings.xmlMenuNode.Attributes["ParentID"].Value) != "101_6"
                                    && !(WinSettings.MenuID == "57"))
                                {
                                    winFpSpreadReport.Sheets[index].Visible = false;
                                    continue;
                                }

                                // A KHBS sheet is printed only when ThayDoiThuePhaiNopKHBS finds a
                                // nonzero adjustment on it.
                                if (!ThayDoiThuePhaiNopKHBS(winFpSpreadReport, index)
                                    && WinSettings.ToKhaiInfo.SheetInfos[index].SheetName == "KHBS")
                                {
                                    winFpSpreadReport.Sheets[index].Visible = false;
                                    continue;
                                }

                                PageSetup pageSetup = new PageSetup(winFpSpreadReport, index, false, false);

                                // A separate document named after the chosen printer supplies that
                                // printer's default margins and paper size for this sheet.
                                var doc = new PrintDocument();
                                doc.PrinterSettings.PrinterName = cbbChonMayIn.Text;
                                // The outer margins come from the printer, while the sheet's own
                                // header and footer margins are kept.
                                winFpSpreadReport.Sheets[index].PrintInfo.Margin =
                                    new PrintMargin(doc.PrinterSettings.DefaultPageSettings.Margins.Left,
                                        doc.PrinterSettings.DefaultPageSettings.Margins.Top,
                                        doc.PrinterSettings.DefaultPageSettings.Margins.Right,
                                        doc.PrinterSettings.DefaultPageSettings.Margins.Bottom,
                                        winFpSpreadReport.Sheets[index].PrintInfo.Margin.Header,
                                        winFpSpreadReport.Sheets[index].PrintInfo.Margin.Footer);

                                // The paper width fills both the portrait width and the landscape
                                // height, with the sides swapped; for an A4 size of 827 x 1169
                                // hundredths of an inch, PortraitWidth and LandscapeHeight become
                                // 827. These are static, so the last counted sheet's printer
                                // values remain set.
                                int width = doc.PrinterSettings.DefaultPageSettings.PaperSize.Width;
                                SpreadPrint2.LandscapeHeight =
                                SpreadPrint2.PortraitWidth = width;

                                int height = doc.PrinterSettings.DefaultPageSettings.PaperSize.Height;
                                SpreadPrint2.LandscapeWidth =
                                SpreadPrint2.PortraitHeight = height;

                                winFpSpreadReport.Sheets[index].PrintInfo.Centering = Centering.Horizontal;


                                Rectangle marginBounds;
                                // The measuring rectangle follows the sheet's own orientation, so
                                // mixed portrait and landscape sheets are counted with different
                                // bounds.
                                if (winFpSpreadReport.Sheets[index].PrintInfo.Orientation == PrintOrientation.Landscape)
                                {
                                    marginBounds = SpreadPrint2.rectLandscape;
                                }
                                else { marginBounds = SpreadPrint2.rectPortrait; }

                                Graphics g = CreateGraphics();
                                // Pages are counted with this form's Graphics and the chosen
                                // bounds, after the page breaks set above.
                                int count4 = winFpSpreadReport.GetOwnerPrintPageCount(g, marginBounds, index);

                                // The counter key only advances for counted sheets, so if sheets 0
                                // and 2 are counted they are stored as "0" and "1", matching the
                                // keys of dicBarcodeEachSheet.
                                dicTotalPagesASheet.Add(tmpFindsPage.ToString(), count4);
                                tmpFindsPage++;

                                pageCountFinds = pageCountFinds + (count4);
                                // The first sheet's page count is kept separately for menu "33",
                                // whose barcode covers only that sheet.
                                if (index == 0)
                                    lastPageSheet0 = (count4);
                            }
                        }
                    }
                }
                string[] tmp = null;

                // Menu "33" spreads the barcode over the first sheet's pages; every other menu
                // spreads it over all counted pages.
                if (WinSettings.TTPeriodInfo.menuID == "33")
                {
                    tmp = GetArrayBarcodeForPrint(lastPageSheet0);
                }
                else
                {
                    tmp = GetArrayBarcodeForPrint(pageCountFinds);
                }
                // An empty copies box shows warning "0033". Non-numeric text makes int.Parse
                // throw, so the catch logs it and closes the dialog.
                if (txtSoBanIn.Text != "")
                {
                    for (int i = 0; i < int.Parse(txtSoBanIn.Text); i++)
                    {
                        if (txtTrangIn.Text != "")
                        {
                            List<int> listPage = new List<int>();
                            // lstPages checks the page text against the total page count; a null
                            // result means the entry was rejected, and warning "0456" is then
                            // shown once for every copy.
                            listPage = StringToList.lstPages(txtTrangIn.Text, pageCountFinds);
                            if (listPage != null)
                            {
                                // A new SpreadPrint2 per copy receives the page barcodes, the
                                // total page count and the optional page list; the final true is
                                // the only argument that differs from the preview path.
                                SpreadPrint2 f = new SpreadPrint2(winFpSpreadReport, pdoc, cbbChonMayIn.Text, tmp, pageCountFinds, listPage, true);
                                f.PrintPreview(this);
                            }
                            else
                            {
                                frmMessage msg = new frmMessage("0456", "3", "1", "Cảnh báo");
                                msg.ShowDialog();
                            }
                        }
                        else
                        {
                            SpreadPrint2 f = new SpreadPrint2(winFpSpreadReport, pdoc, cbbChonMayIn.Text, tmp, pageCountFinds, null, true);
                            f.PrintPreview(this);
                        }
                    }
                    // The dialog closes only after all copies have been sent.
                    Close();
                }
                else
                {
                    frmMessage msg = new frmMessage("0033", "3", "1", "Cảnh báo");
                    msg.ShowDialog();
                }

                // Puts back the lists captured at entry. The early return above skips this, but
                // that path has changed nothing yet.
                WinSettings.ToKhaiInfo.SheetInfos = tmpListSheetInfo;
                WinSettings.DicSheet = tmpDicSheet;
            }
            catch (Exception ex)
            {
                // On any failure the shared lists are put back and the error is logged before the
                // dialog closes.
                WinSettings.ToKhaiInfo.SheetInfos = tmpListSheetInfo;
                WinSettings.DicSheet = tmpDicSheet;
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                this.Close();
            }
            finally
            {
                WinSettings.isActionPrint = false;
            }
        }

        private void btnDong_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Prepares the report like btnIn_Click but prints no barcodes and leaves the dialog open
        /// afterwards. It puts back only SheetInfos, not DicSheet, and does so in the finally
        /// block, so the early return is covered too.
        /// </summary>
        private void btnXemTruoc_Click(object sender, EventArgs e)
        {
            WinSettings.isActionPrint = true;
            List<HTKKCMCSheetInfo> tmpListSheetInfo = new List<HTKKCMCSheetInfo>();
            tmpListSheetInfo = WinSettings.ToKhaiInfo.SheetInfos;
            try
            {
                int pageCountFinds = 0;
                int lastPageSheet0 = 0;
                if (cbbChonMayIn.Text == "")
                {
                    frmMessage msg = new frmMessage("0026", "3", "1", "Cảnh báo");
                    msg.ShowDialog();
                    return;
                }
                bool success = WinFnProcess.WinLoadFromFile(winFpSpreadReport, WinSettings.ToKhaiInfo.ReportTemplates);
                WinSpreadProcess.fpSpDisplayReport(winFpSpreadReport, WinSettings.ToKhaiInfo.SheetInfos);
                // Only the first sheet is recalculated before preview; the print path has no such
                // call.
                winFpSpreadReport.Sheets[0].Recalculate();
                SpreadPrint2.inThongTinDL(winFpSpreadReport);
                // dat lai ngat trang
                SpreadPrint2.SetupPageBreak(winFpSpreadReport);

                int tmpFindsPage = 0;
                dicTotalPagesASheet = new Dictionary<string, int>();

                PrintDocument pdoc = new PrintDocument();
                // Unlike printing, setMlNs is applied for every menu here.
                SpreadPrint2.setMlNs(winFpSpreadReport, pdoc);
                for (int index = 0; index < winFpSpreadReport.Sheets.Count; index++)
                {
                    // Borders are normalised on every sheet, including sheets later hidden or not
                    // listed in SheetInfos.
                    correctBorder1(winFpSpreadReport.Sheets[index]);
                    if (index < WinSettings.ToKhaiInfo.SheetInfos.Count)
                    {
                        if (WinSettings.ToKhaiInfo.SheetInfos[index] != null)
                        if (WinSettings.DicSheet.ContainsKey(WinSettings.ToKhaiInfo.SheetInfos[index].SheetName))
                        {
                            // ThayDoiThuePhaiNopKHBS returns true only for a sheet named exactly
                            // "KHBS", and this condition already excludes that name in any letter
                            // case. Every sheet that reaches the inner test is therefore hidden,
                            // which matches the print path's rule except that KHBS sheets fall
                            // through to the next check.
                            if (!WinSettings.ToKhaiInfo.SheetInfos[index].CoDuLieu && index != 0 &&
                                !(WinSettings.ToKhaiInfo.SheetInfos[index].SheetName.ToUpper() == "KHBS")
                                && (WinSettings.xmlMenuNode.Attributes["ParentID"] == null ? "" : WinSettings.xmlMenuNode.Attributes["ParentID"].Value) != "101_6"
                                && !(WinSettings.MenuID == "57"))
                            {
                                if (!ThayDoiThuePhaiNopKHBS(winFpSpreadReport, index))
                                {
                                    winFpSpreadReport.Sheets[index].Visible = false;
                                    continue;
                                }
                            }

                            if (!ThayDoiThuePhaiNopKHBS(winFpSpreadReport, index)
                                && WinSettings.ToKhaiInfo.SheetInfos[index].SheetName == "KHBS")
                            {
                                winFpSpreadReport.Sheets[index].Visible = false;
                                continue;
                            }

                            // No PageSetup and no horizontal centering are applied here, unlike
                            // the print path; margins and paper sizes are set the same way.
                            var doc = new PrintDocument();
                            doc.PrinterSettings.PrinterName = cbbChonMayIn.Text;
                            winFpSpreadReport.Sheets[index].PrintInfo.Margin =
                                new PrintMargin(doc.PrinterSettings.DefaultPageSettings.Margins.Left,
                                    doc.PrinterSettings.DefaultPageSettings.Margins.Top,
                                    doc.PrinterSettings.DefaultPageSettings.Margins.Right,
                                    doc.PrinterSettings.DefaultPageSettings.Margins.Bottom,
                                    winFpSpreadReport.Sheets[index].PrintInfo.Margin.Header,
                                    winFpSpreadReport.Sheets[index].PrintInfo.Margin.Footer);

                            int width = doc.PrinterSettings.DefaultPageSettings.PaperSize.Width;
                            SpreadPrint2.LandscapeHeight =
                            SpreadPrint2.PortraitWidth = width;

                            int height = doc.PrinterSettings.DefaultPageSettings.PaperSize.Height;
                            SpreadPrint2.LandscapeWidth =
                            SpreadPrint2.PortraitHeight = height;

                            Rectangle marginBounds;
                            if (winFpSpreadReport.Sheets[index].PrintInfo.Orientation == PrintOrientation.Landscape)
                            {
                                marginBounds = SpreadPrint2.rectLandscape;
                            }
                            else { marginBounds = SpreadPrint2.rectPortrait; }

                            Graphics g = CreateGraphics();
                            int count4 = winFpSpreadReport.GetOwnerPrintPageCount(g, marginBounds, index);

                            dicTotalPagesASheet.Add(tmpFindsPage.ToString(), count4);
                            tmpFindsPage++;

                            pageCountFinds = pageCountFinds + (count4);
                            if (index == 0)
                                lastPageSheet0 = (count4);
                        }
                    }
                }
                // Stays null, so the preview carries no barcode strings; the page counts collected
                // above serve only the page-list check and SpreadPrint2.
                string[] tmp = null;
                if (txtTrangIn.Text != "")
                {
                    List<int> listPage = new List<int>();
                    listPage = StringToList.lstPages(txtTrangIn.Text, pageCountFinds);
                    if (listPage != null)
                    {
                        SpreadPrint2 f = new SpreadPrint2(winFpSpreadReport, pdoc, cbbChonMayIn.Text, tmp, pageCountFinds, listPage, false);
                        // inThongTinDL runs again after SpreadPrint2 is constructed and before the
                        // preview is shown.
                        SpreadPrint2.inThongTinDL(winFpSpreadReport);
                        f.PrintPreview(this);
                    }
                    else
                    {
                        frmMessage msg = new frmMessage("0456", "3", "1", "Cảnh báo");
                        msg.ShowDialog();
                    }
                }
                else
                {
                    SpreadPrint2 f = new SpreadPrint2(winFpSpreadReport, pdoc, cbbChonMayIn.Text, tmp, pageCountFinds, null, false);
                    f.PrintPreview(this);
                }
            }
            catch (Exception ex)
            {
                // After logging, the dialog closes; the finally block still puts back SheetInfos
                // and clears the print flag.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                this.Close();
            }
            finally
            {
                WinSettings.ToKhaiInfo.SheetInfos = tmpListSheetInfo;
                WinSettings.isActionPrint = false;
            }
        }

        /// <summary>
        /// Replaces a four-sided thin solid border with a single line border so each cell draws one
        /// uniform frame. For example, a cell with 1-pixel solid sides whose bottom is black
        /// becomes a black 1-pixel LineBorder, and any other side colors are dropped. The cast
        /// assumes the sheet uses DefaultSheetStyleModel; any other model throws, and the caller
        /// logs it and closes.
        /// </summary>
        private void correctBorder1(SheetView sv)
        {
            // Only the top-left block up to the last non-empty row and column is scanned.
            int rows = sv.NonEmptyRowCount;
            int columns = sv.NonEmptyColumnCount;
            DefaultSheetStyleModel sheetModel = (DefaultSheetStyleModel)sv.Models.Style;
            ComplexBorder complexBorder;
            StyleInfo compositeInfo = null;
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    // The composite style merges cell, row, column and sheet styles, so borders
                    // inherited from a row or column are found too.
                    compositeInfo = sheetModel.GetCompositeInfo(row, column, -1, null);
                    if (compositeInfo.Border is ComplexBorder)
                    {
                        complexBorder = (ComplexBorder)compositeInfo.Border;
                        if (complexBorder.Bottom.Width == 1 && complexBorder.Bottom.DashStyle == System.Drawing.Drawing2D.DashStyle.Solid
                            && complexBorder.Left.Width == 1 && complexBorder.Left.DashStyle == System.Drawing.Drawing2D.DashStyle.Solid
                            && complexBorder.Top.Width == 1 && complexBorder.Top.DashStyle == System.Drawing.Drawing2D.DashStyle.Solid
                             && complexBorder.Right.Width == 1 && complexBorder.Right.DashStyle == System.Drawing.Drawing2D.DashStyle.Solid)
                            sv.Cells[row, column].Border = new LineBorder(complexBorder.Bottom.Color, 1);                    
                    }
                }
            }
        }

        private void frmHTKKPrintOption_Load(object sender, EventArgs e)
        {
            // Each printer name is checked for default status by building PrinterSettings for it;
            // SelectedText writes the default printer's name into the combo text, which the print
            // handlers read.
            foreach (var x in PrinterSettings.InstalledPrinters)
            {
                cbbChonMayIn.Items.Add(x);
                PrinterSettings settings = new PrinterSettings() { PrinterName = x.ToString() };
                if (settings.IsDefaultPrinter)
                    cbbChonMayIn.SelectedText = x.ToString();
            }
            txtSoBanIn.Text = "1";
            string MaToKhai = WinSettings.ToKhaiInfo.MaToKhai;

            // The adjustment checkbox is shown only for declaration code "33".
            if (MaToKhai.Equals("33"))
            {
                ckInThongTinDieuChinh.Visible = true;
            }
            else {
                ckInThongTinDieuChinh.Visible = false;
            }
        }

        private void txtSoBanIn_TextChanged(object sender, EventArgs e)
        {
        }

        // Ham tra ve mot mang cac chuoi ky tu barcode, moi phan tu mang se dc in ra tren mot trang hoa don
        protected string[] GetArrayBarcodeForPrint(int totalPage)
        {
            try
            {
                string[] arrayBarcodeForPrint = null;
                if (arrBarcode.Length == 1)
                {
                    arrayBarcodeForPrint = arrBarcode;
                    return arrayBarcodeForPrint;
                }

                int TongSoBanIn = 0;
                int textLength = 0;
                // Each page gets at most the ceiling of the text length over the page count; a
                // totalPage of 0 throws DivideByZeroException, which is logged and rethrown below.
                int lenghtText = arrBarcode[1].Length;
                int lengthInPage = (((lenghtText % totalPage) != 0) ? ((lenghtText / totalPage) + 1) : (lenghtText / totalPage));
                int numberPage;
                // Splits each page further until a piece is at most 960 characters. For example,
                // 5000 characters over 2 pages gives 2500; this becomes 1250 with numberPage 2 and
                // then 834 with numberPage 3, where the loop stops.
                for (numberPage = 1, textLength = lengthInPage; textLength > 960; numberPage++, textLength = ((lengthInPage % numberPage) != 0) ? ((lengthInPage / numberPage) + 1) : (lengthInPage / numberPage)) ; //Cat chuoi ra thanh nhieu chuoi con, moi chuoi con co do dai khong vuot qua 960 ki tu
                // Each printed page carries numberPage barcodes, so the example above yields 2 × 3
                // = 6 strings.
                TongSoBanIn = totalPage * numberPage;
                arrayBarcodeForPrint = new string[TongSoBanIn];
                //replace $$$ bang tong so ban in...
                arrBarcode[0] = arrBarcode[0].Replace("$$$", TongSoBanIn.ToString().PadLeft(3, '0'));
                // The "$$$" placeholder was just replaced by the total, zero-padded to three
                // digits, for example "006". These two offsets track the position reached in the
                // main text and in the current sheet's text.
                int startMainText = 0;
                int startMainTextForBarCodeEachSheet = 0;
                // With a single sheet, the main text is cut into consecutive textLength slices,
                // and the last string takes the remainder. In the example, five strings of 834
                // characters are followed by one of 830, each headed by its padded number "001" to
                // "006" and ending with '#'.
                if (dicBarcodeEachSheet != null && dicBarcodeEachSheet.Count == 1)
                {
                    for (int index = 0; index < TongSoBanIn; index++)
                    {
                        string barcodeString = arrBarcode[0].Replace("###", (index + 1).ToString().PadLeft(3, '0'));
                        if (index < TongSoBanIn - 1)
                            arrayBarcodeForPrint[index] = barcodeString + arrBarcode[1].Substring(startMainText, textLength) + '#';
                        else
                            arrayBarcodeForPrint[index] = barcodeString + arrBarcode[1].Substring(startMainText) + '#';
                        startMainText = startMainText + textLength;
                    }
                    return arrayBarcodeForPrint;
                }
                else
                {
                    // Works out a slice length for each sheet. A sheet whose text fits in
                    // textLength gets one slice of textLength; a longer sheet is sized from its
                    // counted pages, looked up under the same counter key.
                    Dictionary<string, int> dicLenghtEachSheet = new Dictionary<string, int>();
                    int tmpTotalPage = 0;
                    foreach (string keys in dicBarcodeEachSheet.Keys)
                    {
                        int tmpLenghtText = dicBarcodeEachSheet[keys].Length;
                        if (tmpLenghtText <= textLength)
                        {
                            dicLenghtEachSheet.Add(keys, textLength);
                            tmpTotalPage++;
                        }
                        else
                        {
                            // Tính số thứ tự keyname (là số trang) mà sheet kH01 nằm trên
                            int pagesSheetName = 0;
                            dicTotalPagesASheet.TryGetValue(keys, out pagesSheetName);

                            // Both branches give the floor of the text length divided by
                            // textLength, for example 1700 / 834 = 2.
                            int tmpSheetNameLengthInPage = ((tmpLenghtText % textLength) == 0) ? (tmpLenghtText / textLength) : ((tmpLenghtText / textLength));
                            if (pagesSheetName > 0)
                            {
                                // When that floor equals the sheet's page count, the remainder is
                                // spread over the slices. For 1700 characters, textLength 834 and
                                // 2 pages: 1700 % 834 = 32, 32 / 2 + 1 = 17, so the slices are 851
                                // characters, capped at the sheet's length.
                                if (tmpSheetNameLengthInPage == pagesSheetName)
                                {
                                    tmpTotalPage = tmpTotalPage + (tmpSheetNameLengthInPage);
                                    int tmpModText = tmpLenghtText % textLength;
                                    int tmpDiv = tmpModText / tmpSheetNameLengthInPage + 1;
                                    int tmpWrite = tmpDiv + textLength;
                                    if (tmpWrite > tmpLenghtText)
                                        tmpWrite = tmpLenghtText;
                                    dicLenghtEachSheet.Add(keys, tmpWrite);
                                }
                                else
                                {
                                    // Otherwise the slice length is the ceiling of the text over
                                    // the page count, for example 1700 over 3 pages gives 567. A
                                    // sheet with no counted pages gets no entry.
                                    tmpTotalPage = tmpTotalPage + (pagesSheetName);
                                    int lenghtBcWrite = ((tmpLenghtText % pagesSheetName) == 0) ? (tmpLenghtText / pagesSheetName) : (tmpLenghtText / pagesSheetName) + 1;
                                    dicLenghtEachSheet.Add(keys, lenghtBcWrite);
                                }
                            }
                        }
                    }
                    // Walks the sheets in key order "0", "1", ..., emitting one string per page; a
                    // missing sheet key yields empty text.
                    int keyForDicLengthEachSheet = 0;
                    bool isCallOneTime = false;
                    for (int index = 0; index < TongSoBanIn; index++)
                    {

                        string barcodeString = arrBarcode[0].Replace("###", (index + 1).ToString().PadLeft(3, '0'));
                        string tmpDicBarcodeEachSheet = dicBarcodeEachSheet.ContainsKey(keyForDicLengthEachSheet.ToString()) ? dicBarcodeEachSheet[keyForDicLengthEachSheet.ToString()] : string.Empty;
                        if (index < TongSoBanIn - 1)
                        {
                            int tmpTextLength = dicLenghtEachSheet.ContainsKey(keyForDicLengthEachSheet.ToString()) ? dicLenghtEachSheet[keyForDicLengthEachSheet.ToString()] : 0;
                            // The first time the last sheet is reached, its slice length is
                            // recomputed from the strings left. For example, 900 characters at
                            // index 4 of 6 gives 900 / 3 + 1 = 301.
                            if (keyForDicLengthEachSheet == (dicLenghtEachSheet.Count - 1) && !isCallOneTime)
                            {
                                tmpTextLength = (tmpDicBarcodeEachSheet.Length / (TongSoBanIn - index + 1)) + 1;
                                isCallOneTime = true;
                            }
                            // A full slice is taken when it fits; reaching the end of the sheet's
                            // text moves on to the next sheet and resets the offset.
                            if (startMainTextForBarCodeEachSheet + tmpTextLength <= (tmpDicBarcodeEachSheet.Length))
                            {
                                arrayBarcodeForPrint[index] = barcodeString + tmpDicBarcodeEachSheet.Substring(startMainTextForBarCodeEachSheet, tmpTextLength) + '#';
                                startMainTextForBarCodeEachSheet = startMainTextForBarCodeEachSheet + tmpTextLength;
                                if (startMainTextForBarCodeEachSheet >= tmpDicBarcodeEachSheet.Length)
                                {
                                    keyForDicLengthEachSheet++;
                                    startMainTextForBarCodeEachSheet = 0;
                                }
                            }
                            else
                            {
                                // When the slice would overrun, the rest of the sheet's text is
                                // taken and the walk moves to the next sheet.
                                arrayBarcodeForPrint[index] = barcodeString + tmpDicBarcodeEachSheet.Substring(startMainTextForBarCodeEachSheet, (tmpDicBarcodeEachSheet.Length - startMainTextForBarCodeEachSheet)) + '#';
                                keyForDicLengthEachSheet++;
                                startMainTextForBarCodeEachSheet = 0;
                            }
                        }
                        else
                            arrayBarcodeForPrint[index] = barcodeString + tmpDicBarcodeEachSheet.Substring(startMainTextForBarCodeEachSheet) + '#';
                    }
                }
                return arrayBarcodeForPrint;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                // The failure is logged here and passed on, so btnIn_Click's catch also logs it
                // and closes the dialog.
                throw ex;
            }
        }

        private void frmHTKKPrintOption_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // Resumes layout on the caller's spreadsheet and tells FormProcess that this child
                // of the main declaration window has closed; failures are only logged.
                winFpSpreadForm.ResumeLayout();
                FormProcess.ChildFormClosed(WinSettings.myWinToKhai, WinSettings.myWinToKhai.panelChild);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Returns true when a visible sheet named exactly "KHBS" shows any nonzero adjustment, and
        /// false for every other sheet. Any exception, such as a static cell that is not found or
        /// fewer than two tables, is logged and gives false, so the KHBS sheet is hidden.
        /// </summary>
        private bool ThayDoiThuePhaiNopKHBS(FpSpread winFpSpread, int sheetIndex)
        {
            try
            {
                // One is subtracted from the value returned for column "BH" before it is used as a
                // cell column.
                int columIndexBH = HTKKFile.ColumnLettersToIndex("BH");
                if (WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].SheetName == "KHBS" && winFpSpread.Sheets[sheetIndex].Visible)
                {
                    SheetView kh01 = winFpSpread.Sheets[sheetIndex];
                    for (int tindex = 0; tindex < WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables.Count; tindex++)
                    {
                        HTKKCMCTableInfo table = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables[tindex];
                        int rowStart = table.Location.DataLocationTemplateRowStart;
                        // Checks each data row of each table in column BH. For example, a table
                        // starting at template row 10 with 3 rows checks rows 10 to 12.
                        for (int index = 0; index < table.RowsValues.Count; index++)
                        {
                            if (ConvertHelpers.ConvertToDouble(kh01.Cells[rowStart + index, columIndexBH - 1].Value) != 0)
                                return true;
                        }
                    }
                    // Menu "01" checks the two static cells with paths PathBH17 and PathBH18;
                    // other menus check the ct6 total cell.
                    if (WinSettings.MenuID == "01")
                    {
                        HTKKCMCCellInfo tmpCellBh17 = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].StaticCells.Find(cell => cell.Path != null && cell.Path.Equals("PathBH17"));
                        if (ConvertHelpers.ConvertToDouble(tmpCellBh17.Value) != 0)
                            return true;

                        HTKKCMCCellInfo tmpCellBh18 = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].StaticCells.Find(cell => cell.Path != null && cell.Path.Equals("PathBH18"));
                        if (ConvertHelpers.ConvertToDouble(tmpCellBh18.Value) != 0)
                            return true;
                    }
                    else
                    {
                        HTKKCMCCellInfo tmpCell = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].StaticCells.Find(cell => cell.Path != null && cell.Path.Equals("PL01_KHBS/NDUNGKHAIBOSUNGDIEUCHINH/TongHopDCTangGiamPNop/ct6"));
                        if (ConvertHelpers.ConvertToDouble(tmpCell.Value) != 0)
                            return true;
                    }

                    // Phan bo sung tang, giam nop
                    List<HTKKCMCRowValue> rowValue = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables[0].RowsValues;
                    List<HTKKCMCRowValue> rowValue1 = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables[1].RowsValues;
                    // More than one row in either of the first two tables counts as a change
                    // without checking its values.
                    if (rowValue.Count > 1 || rowValue1.Count>1)
                        return true;

                    // Element 5 of the first row is compared as text, so only the exact string "0"
                    // counts as zero.
                    if (rowValue[0].RowValue[5] != "0")
                    {
                        return true;
                    }
                    if (rowValue1[0].RowValue[5] != "0")
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return false;
            }
        }

    }
}
