/*
 * Prints or previews a multi-sheet FarPoint spreadsheet report page by page, stamping PDF417
 * barcodes and a page label on each page, and offers static helpers that prepare the report spread
 * before printing. The constructor prunes sheets, copies printer margins and sizes the barcode
 * split, and PrintPreview then attaches the handlers and either prints directly or opens a preview
 * dialog. BeginPrint resets the counters, QueryPageSettings picks each page's orientation from the
 * current sheet, and PrintPage draws that page and advances the shared sheet, page and barcode
 * cursors. The static methods inThongTinDL, SetupPageBreak and setMlNs hide rows, set page breaks
 * and captions, and write footers from WinSettings state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Printing;
using FarPoint.Win.Spread;
using System.Drawing;
using System.Xml;
using TAX.HTKK.Utilities.Core;
using TBARCODE5Lib;
using CoolPrintPreview;
using System.IO;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    /// <summary>
    /// Holds one print job's cursor state. The paper-size fields are static, so the last
    /// constructed instance sets the printable rectangles for every instance.
    /// </summary>
    public class SpreadPrint2
    {
        /// <summary>
        /// Document whose events this class handles. The constructor writes the printer name into
        /// its settings and reads its paper size and margins.
        /// </summary>
        public PrintDocument printDoc;
        /// <summary>
        /// Spread being printed. The constructor removes unwanted sheets before storing it, so
        /// sheet indexes here are positions after pruning.
        /// </summary>
        private FpSpread winFpSpread;

        /// <summary>
        /// Zero-based index of the sheet whose page is printed next. QueryPageSettings reads it
        /// before each page and PrintPage advances it.
        /// </summary>
        private int currentSheet;
        /// <summary>
        /// One-based page number within currentSheet. It returns to 1 each time PrintPage moves on
        /// to the next sheet.
        /// </summary>
        private int currentPageOfSheet;
        /// <summary>
        /// Total page count passed in by the caller. It is used only for the page label and the
        /// barcode split, and is never recomputed from the spread.
        /// </summary>
        private int totalPage;
        /// <summary>
        /// One-based page number across the whole job, matched against lstPagePrint to decide
        /// whether a page is drawn.
        /// </summary>
        private int currentPage;
        /// <summary>
        /// Barcode payloads for the whole job, consumed in order through currentIdxBarcode. It may
        /// be null, in which case no barcodes are drawn.
        /// </summary>
        private string[] arrBarcode;
        /// <summary>
        /// Maps a print position to the sheet's index before pruning. The constructor fills it in
        /// ascending order.
        /// </summary>
        private Dictionary<int, int> dicSheet = new Dictionary<int, int>();
        /// <summary>
        /// Barcode COM control, set to PDF417 and reused for every barcode; only its Text changes
        /// between draws.
        /// </summary>
        private TBarCode5Class barcode5;
        /// <summary>
        /// Index of the next unused entry in arrBarcode. It increases across pages and does not
        /// restart per page.
        /// </summary>
        private int currentIdxBarcode;
        /// <summary>
        /// Number of barcode slots per page: arrBarcode.Length divided by the total page count,
        /// rounded up.
        /// </summary>
        private int numBarcodeEachPage;

        /// <summary>
        /// One-based page numbers to output. When it is null or empty, every page is output.
        /// </summary>
        List<int> lstPagePrint = new List<int>();

        /// <summary>
        /// True sends the document straight to the printer; false opens the preview dialog instead.
        /// </summary>
        bool isPrint = false;

        /// <summary>
        /// Paper dimensions shared by all instances through the static properties below. The
        /// constructor sets them, swapping width and height for landscape.
        /// </summary>
        private static int landscapeWidth;
        private static int landscapeHeight;
        private static int portraitWidth;
        private static int portraitHeight;

        public static int LandscapeWidth
        {
            get { return landscapeWidth; }
            set { landscapeWidth = value; }
        }
        public static int LandscapeHeight
        {
            get { return landscapeHeight; }
            set { landscapeHeight = value; }
        }
        public static int PortraitWidth
        {
            get { return portraitWidth; }
            set { portraitWidth = value; }
        }
        public static int PortraitHeight
        {
            get { return portraitHeight; }
            set { portraitHeight = value; }
        }

        /// <summary>
        /// Printable area for portrait pages. It keeps a 30-unit left offset, a 60-unit horizontal
        /// allowance and a top offset of 85, and gives up 240 units of height to leave room for
        /// barcodes and the page label. For A4 paper of 827 x 1169 (hundredths of an inch) this is
        /// (30, 85, 767, 929).
        /// </summary>
        public static Rectangle rectPortrait
        {
            get
            {
                return new System.Drawing.Rectangle(30, 85, (portraitWidth - 60), (portraitHeight - 240));
            }
        }
        

        /// <summary>
        /// Printable area for landscape pages, built from the swapped dimensions and giving up only
        /// 120 units of height. For A4 it is (30, 85, 1109, 707).
        /// </summary>
        public static Rectangle rectLandscape
        {
            get
            {
                return new System.Drawing.Rectangle(30, 85, landscapeWidth - 60, landscapeHeight - (int)Math.Round(120.0, 0));
            }
        }
        /// <summary>
        /// Prepares the job but does not print. It prunes and re-margins the spread's sheets,
        /// creates the barcode control and derives the barcodes per page. Any exception is logged
        /// and swallowed, so a failure part-way leaves later fields at their defaults.
        /// </summary>
        public SpreadPrint2(FpSpread _winFpSpread,
            PrintDocument _printDoc,
            string _printerName,
            string[] _arrBarcode,
            int _totalPage,
            List<int> _lstPagePrint, bool _isPrint)
        {
            try
            {
                totalPage = _totalPage;
                currentPage = 1;
                printDoc = _printDoc;
                printDoc.PrinterSettings.PrinterName = _printerName;
                // Landscape uses the paper's width as its height and its height as its width, so
                // both orientations share one PaperSize reading.
                LandscapeHeight = printDoc.PrinterSettings.DefaultPageSettings.PaperSize.Width;
                PortraitWidth = printDoc.PrinterSettings.DefaultPageSettings.PaperSize.Width;
                LandscapeWidth = printDoc.PrinterSettings.DefaultPageSettings.PaperSize.Height;
                PortraitHeight = printDoc.PrinterSettings.DefaultPageSettings.PaperSize.Height;

                List<int> lstSheetTemp = new List<int>();

                // Walks backwards so that RemoveAt(i) does not shift the indexes of sheets not yet
                // visited.
                for (int i = _winFpSpread.Sheets.Count - 1; i >= 0; i--)
                {
                    // A sheet is removed when it is hidden, or when it has no SheetInfos entry
                    // that is non-null and non-empty and its name is not "header". SheetInfos is
                    // indexed by the same position as the spread's sheets.
                    if ((!(i < WinSettings.ToKhaiInfo.SheetInfos.Count && WinSettings.ToKhaiInfo.SheetInfos[i] != null && WinSettings.ToKhaiInfo.SheetInfos[i].IsEmptySheet == false) && _winFpSpread.Sheets[i].SheetName.ToLower() != "header") || !_winFpSpread.Sheets[i].Visible)
                    {
                        _winFpSpread.Sheets.RemoveAt(i);

                    }
                    else
                    {
                        // Replaces the four page margins with the printer's default margins while
                        // keeping the sheet's own header and footer margins.
                        _winFpSpread.Sheets[i].PrintInfo.Margin = new PrintMargin(printDoc.PrinterSettings.DefaultPageSettings.Margins.Left, printDoc.PrinterSettings.DefaultPageSettings.Margins.Top, printDoc.PrinterSettings.DefaultPageSettings.Margins.Right, printDoc.PrinterSettings.DefaultPageSettings.Margins.Bottom, _winFpSpread.Sheets[i].PrintInfo.Margin.Header, _winFpSpread.Sheets[i].PrintInfo.Margin.Footer);
                        lstSheetTemp.Add(i);
                    }
                }

                // lstSheetTemp was filled from the highest index down, so reading it backwards
                // gives ascending order. For example, kept sheets 4, 2 and 0 map positions 0, 1
                // and 2 to 0, 2 and 4.
                for (int i = 0; i < lstSheetTemp.Count; i++)
                {
                    dicSheet.Add(i, lstSheetTemp[(lstSheetTemp.Count - 1) - (i)]);
                }


                winFpSpread = _winFpSpread;
                currentSheet = 0;
                currentPageOfSheet = 1;
                arrBarcode = _arrBarcode;

                // Logs each barcode payload before printing starts.
                if (arrBarcode != null)
                {
                    for(int i=0;i<arrBarcode.Length;i++)
                    {
                        HTKKFile.LogRun("arrBarcode", arrBarcode[i]);
                    }
                }

                currentPage = 1;
                lstPagePrint = _lstPagePrint;
                isPrint = _isPrint;

                // If creating or licensing the COM control throws COMException, the control file
                // is registered and the same setup is tried once more. A second failure falls
                // through to the outer catch and leaves barcode5 null.
                try
                {
                    barcode5 = new TBarCode5Class();
                    barcode5.BarCode = TBARCODE5Lib.tag_BarCType.eBC_PDF417;
                    barcode5.LicenseMe("YOUR_LICENSEE_NAME", TBARCODE5Lib.tag_licKind.eLicKindDeveloper, 10000, "YOUR_LICENSE_KEY", TBARCODE5Lib.tag_licProduct.eLicProd2D);
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    HTKKFile.RegisterDll("TBarCode5.ocx");
                    barcode5 = new TBarCode5Class();
                    barcode5.BarCode = TBARCODE5Lib.tag_BarCType.eBC_PDF417;
                    barcode5.LicenseMe("YOUR_LICENSEE_NAME", TBARCODE5Lib.tag_licKind.eLicKindDeveloper, 10000, "YOUR_LICENSE_KEY", TBARCODE5Lib.tag_licProduct.eLicProd2D);
                }

                currentIdxBarcode = 0;
                // Rounds up so that every barcode gets a slot. For 7 barcodes over 3 pages, 7 % 3
                // = 1, so 7 / 3 + 1 = 3 per page. A total page count of zero throws
                // DivideByZeroException here, which is logged by the outer catch.
                if (arrBarcode == null)
                    numBarcodeEachPage = 0;
                else numBarcodeEachPage = (arrBarcode.Length % _totalPage == 0 ?
                    arrBarcode.Length / _totalPage : (arrBarcode.Length / _totalPage) + 1);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Attaches the page handlers and starts output. The handlers are added on each call, and
        /// exceptions from printing or the dialog are logged, not rethrown.
        /// </summary>
        public void PrintPreview(frmHTKKPrintOption parent)
        {
            try
            {
                printDoc.QueryPageSettings += printDoc_QueryPageSettings;
                printDoc.BeginPrint += printDoc_BeginPrint;
                printDoc.PrintPage += printDoc_PrintPage;
                if (isPrint)
                    printDoc.Print();
                else
                {
                    CoolPrintPreviewDialog printPrvDlg = new CoolPrintPreviewDialog();
                    printPrvDlg.Document = printDoc;
                    printPrvDlg.WindowState = FormWindowState.Maximized;
                    printPrvDlg.ShowDialog(parent);
                }
            }
            catch (Exception e)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, e);
            }
        }
        /// <summary>
        /// Runs at the start of every print or render pass over the document, so each pass begins
        /// again at the first sheet, first page and first barcode instead of continuing from where
        /// the last pass stopped.
        /// </summary>
        private void printDoc_BeginPrint(object sender, PrintEventArgs e)
        {
            currentSheet = 0;
            currentPageOfSheet = 1;
            currentPage = 1;
            currentIdxBarcode = 0;
        }
        /// <summary>
        /// Raised before each page. It sets the page orientation from the current sheet's PrintInfo
        /// so that PrintPage sees the right e.PageSettings.Landscape. An out-of-range currentSheet
        /// is logged and the default orientation stays.
        /// </summary>
        public void printDoc_QueryPageSettings(object sender, QueryPageSettingsEventArgs e)
        {
            try
            {
                if (winFpSpread.Sheets[currentSheet].PrintInfo.Orientation == PrintOrientation.Landscape)
                {
                    e.PageSettings.Landscape = true;
                }
                else
                {
                    e.PageSettings.Landscape = false;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Draws one page, or skips unwanted pages by advancing the cursors and calling itself
        /// again with the same event args. The cursors must advance in step with OwnerPrintDraw's
        /// paging, which is why pageOfSheet is measured with the same rectangle used for drawing.
        /// </summary>
        private void printDoc_PrintPage(object sender, PrintPageEventArgs e)
        {
            try
            {
                // Trên máy in (không phải xem trước) libgdiplus (Mono) chỉ đặt chữ đúng chỗ khi đơn vị là point: trang đo bằng 1/100 inch vẽ bằng point (x 0,72)
                if (!printDoc.PrintController.IsPreview)
                {
                    e.Graphics.PageUnit = GraphicsUnit.Point;
                    e.Graphics.Transform = new System.Drawing.Drawing2D.Matrix(0.72f, 0, 0, 0.72f, 0, 0);
                }
                // The rectangles are read once per page because each read recomputes them from the
                // static paper sizes.
                Rectangle rectanglePortrait = rectPortrait;
                Rectangle rectangleLandscape = rectLandscape;

                Rectangle r;

                if (!e.PageSettings.Landscape)
                    r = rectanglePortrait;
                else r = rectangleLandscape;
                // Number of pages the current sheet splits into when laid out in r. It decides
                // when currentPageOfSheet rolls over to the next sheet.
                int pageOfSheet = winFpSpread.GetOwnerPrintPageCount(e.Graphics, r, currentSheet);

                // A page is drawn when no filter is given or when the filter lists its global page
                // number. For example, with lstPagePrint {2, 3}, page 1 goes to the else branch
                // and is skipped.
                if (lstPagePrint == null || lstPagePrint.Count == 0 ||
                    (lstPagePrint.Count > 0 && lstPagePrint.Contains(currentPage)))
                {
                    #region Barcode

                    // Horizontal layout for the barcode row. xStart is where the last slot begins,
                    // moved right for landscape, width is each barcode's width, and xEach adds a
                    // growing gap between slots.
                    int xStart = 3500;
                    int xEach = 150;
                    int width = 1000;

                    if (e.PageSettings.Landscape)
                    {
                        xStart = 5000;
                    }


                    string strPrintX = string.Empty;
                    // Draws this page's share of barcodes. When arrBarcode is null,
                    // numBarcodeEachPage is 0, so the loop body never touches the array.
                    for (int idxBarcode = 0; idxBarcode < numBarcodeEachPage; idxBarcode++)
                    {
                        // For menu IDs found in this delimited list every slot is skipped, as are
                        // all sheets after the first for menu "33". A skipped slot does not
                        // advance currentIdxBarcode, so those payloads stay for later pages. The
                        // "~" on both sides keeps a short ID from matching inside a longer one.
                        if (("~L1~L2~L3~L4~L5~L6~L7~L8~L9~T2~T3~T4~T5~T6~T7~T8~T9~H2~H4~D1~D2~D3~D4~D5~I1~I2~I3~I4~I7~I9~J1~J5~J6~J7~J8~J9~M8~M9~K2~K3~K4~K7~G5~G6~G7~G8~G9~99~N2~N8~B8~B9~C6~C7~I8~C8~C9~D6~J2~J3~J4~D7~D8~D9~E1~E2~E3~E9~E4~E5~E6~E7~E8~K5~N3~N4~N5~N6~N7~03~96~97~94~79~90~01~72~H5~H6~O1~O2~O3~O4~O5~O6~O7~").IndexOf("~" + WinSettings.TTPeriodInfo.menuID + "~") > -1)
                            continue;
                        else if (currentSheet > 0 && WinSettings.TTPeriodInfo.menuID == "33")
                            continue;

                        // Past the end of arrBarcode, an empty string is used, so the last page
                        // may have blank slots.
                        strPrintX += currentIdxBarcode < arrBarcode.Length ? arrBarcode[currentIdxBarcode] : string.Empty;

                        // Places slot idx so that slots end at xStart and are spread by xEach.
                        // With 3 slots in portrait: idx 0 gives 3500 - 2*1000 = 1500, idx 1 gives
                        // 3500 - 1000 + 150 = 2650, and idx 2 gives 3500 + 300 = 3800. Both
                        // branches give the same result at idx 0.
                        int x = (idxBarcode == 0 ? (xStart - (((numBarcodeEachPage - 1) - idxBarcode)) * width) :
                                                                    (xStart - (((numBarcodeEachPage - 1) - idxBarcode)) * width) + xEach * idxBarcode);

                        barcode5.Text = currentIdxBarcode < arrBarcode.Length ? arrBarcode[currentIdxBarcode] : string.Empty;

                        // The COM control draws through a raw device context. ReleaseHdc must run
                        // before the Graphics is used again, which is why it directly follows
                        // BCDraw.
                        IntPtr hDc = e.Graphics.GetHdc();
                        barcode5.BCDraw(hDc, x, 50, width, 420);
                        e.Graphics.ReleaseHdc();
                        currentIdxBarcode++;
                    }
                    // Writes the concatenated payloads of this page in a 3-point white font inside
                    // a 28-unit strip at the left edge, so the text is not visible on white paper.
                    e.Graphics.DrawString(strPrintX, new Font("Times New Roman", 3, FontStyle.Regular), Brushes.White, new RectangleF(1, 1, 28, e.PageBounds.Height - 2));
                    #endregion

                    #region Muc luc ngan sach
                    // Rebuilds sheet 0's footer on every drawn page unless the menu ID is "70".
                    if (WinSettings.MenuID != "70")
                    {
                        // The first item gets bold, italic and underline through FarPoint's footer
                        // codes (/fz size, /fn font name, /fb /fi /fu flags). Each item then ends
                        // with /n and a reset to plain 8-point text, so items print one per line.
                        string[] items = WinDoWorkEvent.getMucLucNganSach();

                        FarPoint.Win.Spread.PrintInfo pn = winFpSpread.Sheets[0].PrintInfo;
                        String strFootpage;
                        if (items != null && items.Length > 0)
                        {
                            strFootpage = items[0];
                            string fVal = "/fz\"8\"/fn\"Times New Roman\"/fb1/fi1/fu1";
                            strFootpage = fVal + strFootpage + "/n/fz\"8\"/fn\"Times New Roman\"/fb0/fi0/fu0";
                            if (items != null && items.Length > 0)
                            {
                                for (int i = 1; i < items.Length; i++)
                                {
                                    // The loop bound keeps i below items.Length, so every item
                                    // takes the else branch and gets the line-break suffix.
                                    if (i == items.Length)
                                    {
                                        strFootpage += items[i];
                                    }
                                    else
                                    {
                                        strFootpage += (items[i] + "/n/fz\"8\"/fn\"Times New Roman\"/fb0/fi0/fu0");
                                    }

                                }
                            }

                            // When items is null or empty the footer is left as it was, but the
                            // additions below still apply.
                            pn.Footer = strFootpage;
                        }

                        string tabName = WinSettings.ToKhaiInfo.KieuKHBS;
                        // On the first sheet, for declaration type "B" with KieuKHBS "1" or "2",
                        // message 0226 is appended to the footer when no sheet is named KHBS in
                        // any letter case. A null KieuKHBS makes Equals throw, and the page is
                        // then logged and abandoned.
                        if (currentSheet == 0 && WinSettings.TTPeriodInfo.LoaiToKhai == "B" && (tabName.Equals("1") || tabName.Equals("2")))
                        {
                            bool hasTabKHBS = false;
                            for (int tab = winFpSpread.Sheets.Count - 1; tab >= 0; tab--)
                            {
                                if (winFpSpread.Sheets[tab].SheetName.ToUpper() == "KHBS")
                                {
                                    hasTabKHBS = true;
                                    break;
                                }
                            }
                            if (!hasTabKHBS)
                            {
                                pn.Footer = pn.Footer + "/n/fz\"8\"/fn\"Times New Roman\"/fb0/fi0/fu0" + HTKKFile.GetMessage("0226");
                            }
                        }

                        pn.ShowBorder = false;
                        // Resets sheet 0's page margins to the printer defaults, keeps its header
                        // and footer margins, and writes the PrintInfo back, because changes to
                        // the obtained PrintInfo are applied through SetPrintInfo.
                        pn.Margin = new PrintMargin(printDoc.PrinterSettings.DefaultPageSettings.Margins.Left, printDoc.PrinterSettings.DefaultPageSettings.Margins.Top, printDoc.PrinterSettings.DefaultPageSettings.Margins.Right, printDoc.PrinterSettings.DefaultPageSettings.Margins.Bottom, pn.Margin.Header, pn.Margin.Footer);
                        pn.Centering = FarPoint.Win.Spread.Centering.Horizontal;
                        winFpSpread.SetPrintInfo(pn, 0);
                    }
                    #endregion

                    // Draws only the current page of the current sheet into r. Spread content,
                    // barcodes and the label share one Graphics, so the earlier PageUnit and
                    // transform apply to all of them.
                    winFpSpread.OwnerPrintDraw(e.Graphics,
                        r,
                        currentSheet, currentPageOfSheet);

                    // Places the page label just below the printable rectangle, near its right
                    // edge. For A4 portrait, r is 767 x 929, so the label box starts at (717,
                    // 1029); landscape moves it up to 80 below and 100 in from the right.
                    int offsetPage = 100;
                    if (e.PageSettings.Landscape)
                    {
                        offsetPage = 80;
                        e.Graphics.DrawString(
                            "Trang " + currentPage.ToString() + "/" + totalPage.ToString(),
                            new Font("Times New Roman", 8, FontStyle.Regular),
                            Brushes.Black,
                            new RectangleF(r.Width - 100,
                                r.Height + offsetPage,
                                100, 10));
                    }
                    else
                    {
                        e.Graphics.DrawString(
                            "Trang " + currentPage.ToString() + "/" + totalPage.ToString(),
                            new Font("Times New Roman", 8, FontStyle.Regular),
                            Brushes.Black,
                            new RectangleF(r.Width - 50,
                                r.Height + offsetPage,
                                100, 10));
                    }

                    // Moves to the next sheet after its last page, otherwise to the next page of
                    // the same sheet.
                    if (currentPageOfSheet == pageOfSheet)
                    {
                        currentSheet++;
                        currentPageOfSheet = 1;
                    }
                    else
                    {
                        currentPageOfSheet++;
                    }
                    currentPage++;
                    // Output ends when currentSheet reaches the last sheet index, or when no
                    // requested page number is at or beyond the next page. For example, with 3
                    // sheets, output stops after the last page of sheet 1; with lstPagePrint {2},
                    // it stops after page 2.
                    if (currentSheet >= winFpSpread.Sheets.Count - 1 || (lstPagePrint != null && lstPagePrint.Count > 0 && !lstPagePrint.Exists(p => p >= currentPage)))
                        e.HasMorePages = false;
                    else e.HasMorePages = true;

                }
                else
                {
                    // Skipped page: the cursors advance exactly as for a drawn page so that page
                    // numbers and sheet positions stay aligned with the filter.
                    if (currentPageOfSheet == pageOfSheet)
                    {
                        currentSheet++;
                        currentPageOfSheet = 1;
                    }
                    else
                    {
                        currentPageOfSheet++;
                    }
                    currentPage++;

                    if (currentSheet >= winFpSpread.Sheets.Count - 1 || (lstPagePrint != null && lstPagePrint.Count > 0 && !lstPagePrint.Exists(p => p >= currentPage)))
                        e.HasMorePages = false;
                    else e.HasMorePages = true;
                    // Recursion lets a single PrintPage event reach the next wanted page without
                    // emitting a blank page. Each skipped page adds one stack frame.
                    if (e.HasMorePages)
                        printDoc_PrintPage(sender, e);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Hides rows in the report spread depending on WinSettings. It hides agent rows when there
        /// is no agent tax code, and for menus A4, I4, I7 and C7 it hides sections when their
        /// condition fails. Any exception is logged and rethrown.
        /// </summary>
        public static void inThongTinDL(FpSpread reportSpread)
        {
            try
            {
                string spreadInCMC = "";
                // Menu IDs for which agent rows are hidden even on sheets without data. The '#' on
                // both sides makes the Contains check match whole IDs only.
                string strListTKChuaCoDuLieu = "#B3#B4#B5#A2#A5#A6#A7#C1#C2#C3#C4#C5#";
                                
                // The agent rows are hidden only when the agent tax code in the header is empty.
                if (HTKKFormater.isNullString(WinSettings.HTKKHeaderInfo.mstDLyThue))
                {
                    #region In thông tin đại lý thuế
                    string[] sheetTKDLT;
                    int indexSpread = -1;
                    // indexSpread rises in step with indexSheet, so SheetInfos position n is
                    // applied to spread sheet n.
                    for (int indexSheet = 0; indexSheet < WinSettings.ToKhaiInfo.SheetInfos.Count; indexSheet++)
                    {
                        indexSpread = indexSpread + 1;
                        if (WinSettings.ToKhaiInfo.SheetInfos[indexSheet] !=null &&
                            (WinSettings.ToKhaiInfo.SheetInfos[indexSheet].CoDuLieu || indexSheet == 0 || strListTKChuaCoDuLieu.Contains("#" + WinSettings.MenuID + "#")))
                        {
                            // RowTTDLT holds a one-based inclusive row range as "start_end". For
                            // example, "12_15" hides zero-based rows 11 to 14, which are one-based
                            // rows 12 to 15. A value of "_" or an empty value means nothing to
                            // hide.
                            spreadInCMC = WinSettings.ToKhaiInfo.SheetInfos[indexSheet].RowTTDLT;
                            if (!HTKKFormater.isNullString(spreadInCMC) && !spreadInCMC.Equals("_"))
                            {
                                sheetTKDLT = spreadInCMC.Split('_');

                                for (int i = int.Parse(sheetTKDLT[0]) - 1; i < int.Parse(sheetTKDLT[1]); i++)
                                {
                                    reportSpread.Sheets[indexSpread].SetRowVisible(i, false);
                                }
                            }
                        }
                    }
                    #endregion
                }

                #region 01/TAIN Tờ khai thuế TNDN
                if (WinSettings.MenuID == "A4")
                {
                    #region In thông tin DA DTU
                    if (reportSpread.Sheets[0].Visible)
                    {
                        #region F41
                        // Looks up the static cell by its XML path. When the cell exists but its
                        // value is empty, one-based rows 28 to 39 of the first sheet are hidden as
                        // one row range.
                        HTKKCMCCellInfo cell = WinSettings.ToKhaiInfo.SheetInfos[0].StaticCells.Find(item => item.Path.Equals("HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/maHoSoKhaiDuAnDauTu"));
                        string[] sheetTT = "28_39".Split('_');

                        if (!ConvertHelpers.IsNullOrEmpty(cell, ""))
                        {
                            if (ConvertHelpers.IsNullOrEmpty(cell.Value, ""))
                            {
                                FarPoint.Win.Spread.Row row = reportSpread.Sheets[0].Rows[ConvertHelpers.ConvertToInt(sheetTT[0], 0) - 1, ConvertHelpers.ConvertToInt(sheetTT[1], 0) - 1];
                                row.Visible = false;
                            }
                        }
                        #endregion
                    }
                    #endregion
                }
                #endregion

                #region I4 - I7
                if (WinSettings.MenuID == "I4" || WinSettings.MenuID == "I7")
                {
                    if (reportSpread.Sheets[0].Visible)
                    {
                        int nam = ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Nam, 0);
                        int thang = ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0);
                        // Outside the hard-coded year and month window, the row two above table
                        // 2's first data row and each of that table's data rows are hidden. The -1
                        // turns the table's one-based start row into a zero-based index.
                        if (nam < 2023 || nam > 2025 || (nam == 2023 && thang < 12))
                        {
                            #region Ẩn phần chưa có hiệu lực
                            HTKKCMCTableInfo table = WinSettings.ToKhaiInfo.SheetInfos[0].Tables[2];
                            int rowTableDATU = table.Location.DataLocationReportRowStart - 1;
                            reportSpread.Sheets[0].Rows[rowTableDATU - 2].Visible = false;
                            for (int i = 0; i < table.RowsValues.Count; i++)
                            {
                                reportSpread.Sheets[0].Rows[rowTableDATU + i].Visible = false;
                            }
                            #endregion
                        }
                    }
                }
                #endregion

                #region C7
                if (WinSettings.MenuID == "C7")
                {
                    if (reportSpread.Sheets[0].Visible)
                    {
                        DateTime tuNgay = ConvertHelpers.ConvertToDateTime(WinSettings.TTPeriodInfo.TuNgay, "dd/MM/yyyy");
                        DateTime denNgay = ConvertHelpers.ConvertToDateTime(WinSettings.TTPeriodInfo.DenNgay, "dd/MM/yyyy");
                        DateTime dtFrom = ConvertHelpers.ConvertToDateTime("01/12/2023", "dd/MM/yyyy");
                        DateTime dtTo = ConvertHelpers.ConvertToDateTime("31/12/2025", "dd/MM/yyyy");
                        // The period counts as effective when either end falls inside the window
                        // or when it spans the whole window. A period entirely before or after the
                        // window fails all three tests, and table 2's section is then hidden as
                        // for I4 and I7.
                        bool coHieuLuc = (tuNgay >= dtFrom && tuNgay <= dtTo)
                            || (denNgay >= dtFrom && denNgay <= dtTo)
                            || (tuNgay < dtFrom && denNgay > dtTo);
                        if (!coHieuLuc)
                        {
                            #region Ẩn phần chưa có hiệu lực
                            HTKKCMCTableInfo table = WinSettings.ToKhaiInfo.SheetInfos[0].Tables[2];
                            int rowTableDATU = table.Location.DataLocationReportRowStart - 1;
                            reportSpread.Sheets[0].Rows[rowTableDATU - 2].Visible = false;
                            for (int i = 0; i < table.RowsValues.Count; i++)
                            {
                                reportSpread.Sheets[0].Rows[rowTableDATU + i].Visible = false;
                            }
                            #endregion
                        }
                    }
                }
                #endregion

            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Adjusts page breaks and per-period captions on the report spread before printing. Rules
        /// come from ConfigPrinter.xml, from the sheet names and from the menu ID. Exceptions are
        /// logged and not rethrown, so a failing rule stops the remaining rules silently.
        /// </summary>
        public static void SetupPageBreak(FpSpread reportSpread)
        {
            try
            {
                int[] arr = reportSpread.GetRowPageBreaks(0, true);

                int rowBreak = -1;
                int val = 0;
                XmlDocument xml = new XmlDocument();
                // With XmlResolver set to null the loader does not fetch external entities or DTDs
                // referenced by the file.
                xml.XmlResolver = null;
                xml.LoadXml(HTKKFile.LoadFile("ConfigPrinter.xml"));

                // Selects the Menu element whose ID matches the current menu. Each child element
                // is one break rule, and missing attributes default to 0 or to an empty string.
                XmlNodeList root = xml.SelectNodes("/Root/Menu[@ID='" + WinSettings.MenuID + "']");
                if (root.Count > 0 && root[0].HasChildNodes)
                {
                    foreach (XmlNode n in root[0].ChildNodes)
                    {
                        int iSheet = n.Attributes["Index"] == null ? 0 : ConvertHelpers.ConvertToInt(n.Attributes["Index"].Value, 0);
                        string pathStaticCell = n.Attributes["PathStaticCell"] == null ? "" : n.Attributes["PathStaticCell"].Value;
                        int tren = n.Attributes["RowTren"] == null ? 0 : ConvertHelpers.ConvertToInt(n.Attributes["RowTren"].Value, 0);
                        int duoi = n.Attributes["RowDuoi"] == null ? 0 : ConvertHelpers.ConvertToInt(n.Attributes["RowDuoi"].Value, 0);
                        int rowBreak2 = n.Attributes["RowBreak"] == null ? 0 : ConvertHelpers.ConvertToInt(n.Attributes["RowBreak"].Value, 0);
                        arr = reportSpread.GetRowPageBreaks(iSheet, true);

                        if (arr.Length > 0 && WinSettings.ToKhaiInfo.SheetInfos[iSheet] != null)
                        {
                            // val is the row just after the sheet's last existing page break. A
                            // sheet with no breaks yields an empty array and is skipped.
                            val = arr[arr.Length - 1] + 1;


                            HTKKCMCCellInfo cell = WinSettings.ToKhaiInfo.SheetInfos[iSheet].StaticCells.Find(item => item.Path != null && item.Path.Equals(pathStaticCell));
                            if (cell != null)
                            {
                                // Adds a break when val falls within RowTren to RowDuoi rows of
                                // the anchor cell. For example, with anchor row 40, RowTren -3,
                                // RowDuoi 2, RowBreak -1 and a last break at 38: val 39 lies in
                                // 37..42, so rowBreak is 39 and the break goes on row index 38.
                                if (val >= cell.CellReport.RowIndex + tren &&
                                    val <= cell.CellReport.RowIndex + duoi)
                                {
                                    rowBreak = cell.CellReport.RowIndex + rowBreak2;
                                    reportSpread.Sheets[iSheet].SetRowPageBreak(rowBreak - 1, true);
                                }
                            }
                        }
                    }
                }

                /*--- Set khoảng cách break page cho Phu luc KHBS----------*/
                int indexSpread = -1;
                // Same position-for-position pairing of SheetInfos and spread sheets as in
                // inThongTinDL. Null entries and hidden sheets are skipped.
                for (int indexSheet = 0; indexSheet < WinSettings.ToKhaiInfo.SheetInfos.Count; indexSheet++)
                {
                    indexSpread++;
                    if (WinSettings.ToKhaiInfo.SheetInfos[indexSheet] == null)
                    {
                        continue;
                    }
                    else if (!reportSpread.Sheets[indexSpread].Visible)
                    {
                        continue;
                    }

                    if (reportSpread.Sheets[indexSpread].SheetName.ToLower() == "khbs")
                    {
                        // On a sheet named khbs, the break goes seven rows above the lyDoKhac
                        // cell. If that cell is not found, cell is null, the access throws, and
                        // the outer catch ends the method.
                        HTKKCMCCellInfo cell = WinSettings.ToKhaiInfo.SheetInfos[indexSheet].StaticCells.Find(item => item.Path != null && item.Path.Equals("PL01_KHBS/NOIDUNGGIAITHICH/lyDoKhac"));
                        int rowIndex = cell.CellReport.RowIndex;
                        reportSpread.Sheets[indexSpread].SetRowPageBreak(rowIndex - 7, true);
                    }
                    // Menu "57" adds a break at row index 64 on every sheet visited. Menu "58"
                    // sets one of two fixed breaks on sheet 0 based on DoanhNghiepHoatDongLienTuc,
                    // and repeating it per loop pass sets the same break again.
                    if (WinSettings.MenuID.Equals("57"))
                    {
                        reportSpread.Sheets[indexSpread].SetRowPageBreak(64, true);
                    }
                    if (WinSettings.MenuID.Equals("58"))
                    {
                        if (WinSettings.TTPeriodInfo.DoanhNghiepHoatDongLienTuc == "LT")
                        {
                            reportSpread.Sheets[0].SetRowPageBreak(171, true);
                        }
                        else
                        {
                            reportSpread.Sheets[0].SetRowPageBreak(251, true);
                        }
                    }
                }
                #region 02 - GTGT
                // Sets cell B_1 of sheet 6 to a caption picked by period type and period. If no
                // window matches, _value stays empty and the cell is cleared.
                if (WinSettings.MenuID.Equals("D1"))
                {
                    if (WinSettings.ToKhaiInfo.SheetInfos[6] != null)
                    {


                        #region 02/GTGT 2013
                        // ArrayCellId returns the cell's coordinates, and they are used below with
                        // [1] as the row and [0] as the column.
                        int[] _cellIdX = TAX.HTKK.Business.GeneralFunctions.ArrayCellId("B_1");
                        string _value = "";
                        #region tháng

                        if (WinSettings.TTPeriodInfo.KieuKy == "M")
                        {
                            if (WinSettings.TTPeriodInfo.Nam.Equals("2023") &&
                                ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) >= 6 &&
                                ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 12)
                            {
                                _value = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15";
                            }
                            else if (WinSettings.TTPeriodInfo.Nam.Equals("2024") &&
                                ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) >= 1 &&
                                ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 6)
                            {
                                _value = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 110/2023/QH15";
                            }
                        }

                        #endregion

                        #region quý
                        else if (WinSettings.TTPeriodInfo.KieuKy == "Q")
                        {
                            // Quarterly periods: any quarter other than "1" in the earlier year
                            // gives the first caption, and quarter "1" or "2" in the later year
                            // gives the second.
                            if (WinSettings.TTPeriodInfo.Nam.Equals("2023") && WinSettings.TTPeriodInfo.Quy != "1")
                            {
                                _value = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15";
                            }
                            else if (WinSettings.TTPeriodInfo.Nam.Equals("2024") &&
                                (WinSettings.TTPeriodInfo.Quy == "1" ||
                                WinSettings.TTPeriodInfo.Quy == "2"))
                            {
                                _value = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 110/2023/QH15";
                            }
                        }
                        #endregion
                        reportSpread.Sheets[6].Cells[_cellIdX[1], _cellIdX[0]].Text = _value;
                        #endregion
                    }
                }
                #endregion

                #region 04 - TNCN
                // Same caption rule for sheet 2, with separate month windows when ThuHo is "TH".
                if (WinSettings.MenuID.Equals("D4"))
                {
                    if (WinSettings.ToKhaiInfo.SheetInfos[2] != null)
                    {
                        #region 04/TNCNX 2013
                        int[] _cellIdX = TAX.HTKK.Business.GeneralFunctions.ArrayCellId("B_1");
                        string _value = "";
                        // Outside the "TH" case, monthly and daily periods use different starting
                        // months in the earlier year, and quarterly periods follow the same rule
                        // as menu D1.
                        if (WinSettings.TTPeriodInfo.ThuHo != "TH")
                        {
                            #region tháng
                            if (WinSettings.TTPeriodInfo.KieuKy == "M")
                            {
                                if (WinSettings.TTPeriodInfo.Nam.Equals("2023") &&
                                    ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) >= 6 &&
                                    ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 12)
                                {
                                    _value = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15";
                                }
                                else if (WinSettings.TTPeriodInfo.Nam.Equals("2024") &&
                                    ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) >= 1 &&
                                    ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 6)
                                {
                                    _value = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 110/2023/QH15";
                                }
                            }
                            #endregion
                            #region ngày
                            else if (WinSettings.TTPeriodInfo.KieuKy == "D")
                            {
                                if (WinSettings.TTPeriodInfo.Nam.Equals("2023") &&
                                    ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) >= 7 &&
                                    ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 12)
                                {
                                    _value = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15";
                                }
                                else if (WinSettings.TTPeriodInfo.Nam.Equals("2024") &&
                                    ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) >= 1 &&
                                    ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 6)
                                {
                                    _value = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 110/2023/QH15";
                                }
                            }
                            #endregion
                            #region quý
                            else if (WinSettings.TTPeriodInfo.KieuKy == "Q")
                            {
                                if (WinSettings.TTPeriodInfo.Nam.Equals("2023") &&
                                    WinSettings.TTPeriodInfo.Quy != "1")
                                {
                                    _value = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15";
                                }
                                else if (WinSettings.TTPeriodInfo.Nam.Equals("2024") &&
                                    (WinSettings.TTPeriodInfo.Quy == "1" ||
                                    WinSettings.TTPeriodInfo.Quy == "2"))
                                {
                                    _value = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 110/2023/QH15";
                                }
                            }
                            #endregion
                        }
                        else
                        {
                            #region Thêm hoặc mới
                            if (WinSettings.TTPeriodInfo.KieuKy == "D" || WinSettings.TTPeriodInfo.KieuKy == "M")
                            {
                                if (WinSettings.TTPeriodInfo.Nam.Equals("2023") &&
                                    ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) >= 7 &&
                                    ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 12)
                                {
                                    _value = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15";
                                }
                                else if (WinSettings.TTPeriodInfo.Nam.Equals("2024") &&
                                    ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) >= 1 &&
                                    ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 6)
                                {
                                    _value = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 110/2023/QH15";
                                }
                            }
                                
                            else if (WinSettings.TTPeriodInfo.KieuKy == "Q")
                            {
                                // In the "TH" case, quarterly periods need a quarter other than
                                // "1" or "2" in the earlier year for the first caption, so quarter
                                // "2" yields no caption.
                                if (WinSettings.TTPeriodInfo.Nam.Equals("2023") &&
                                    WinSettings.TTPeriodInfo.Quy != "1" &&
                                    WinSettings.TTPeriodInfo.Quy != "2")
                                {
                                    _value = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15";
                                }
                                else if (WinSettings.TTPeriodInfo.Nam.Equals("2024") &&
                                    (WinSettings.TTPeriodInfo.Quy == "1" ||
                                    WinSettings.TTPeriodInfo.Quy == "2"))
                                {
                                    _value = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 110/2023/QH15";
                                }
                            }
                            #endregion
                        }
                        reportSpread.Sheets[2].Cells[_cellIdX[1], _cellIdX[0]].Text = _value;
                        #endregion
                    }
                }
                #endregion
                // Same caption rule for sheet 4 of menu G5. Daily and monthly periods share one
                // month window, and quarters "3" and "4" of the earlier year give the first
                // caption.
                if (WinSettings.MenuID.Equals("G5"))
                {
                    if (WinSettings.ToKhaiInfo.SheetInfos[4] != null)
                    {
                        #region G5/TNCN 
                        int[] _cellIdX = TAX.HTKK.Business.GeneralFunctions.ArrayCellId("B_1");
                        string _value = "";
                        #region ngày | tháng
                        if (WinSettings.TTPeriodInfo.KieuKy == "D" || WinSettings.TTPeriodInfo.KieuKy == "M")
                        {
                            if (WinSettings.TTPeriodInfo.Nam.Equals("2023") &&
                                ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) >= 7 &&
                                ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 12)
                            {
                                _value = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15";
                            }
                            else if (WinSettings.TTPeriodInfo.Nam.Equals("2024") &&
                                ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) >= 1 &&
                                ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 6)
                            {
                                _value = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 110/2023/QH15";
                            }
                        }
                        #endregion
                        #region quý
                        else if (WinSettings.TTPeriodInfo.KieuKy == "Q")
                        {
                            if (WinSettings.TTPeriodInfo.Nam.Equals("2023") &&
                                (WinSettings.TTPeriodInfo.Quy == "3" ||
                                WinSettings.TTPeriodInfo.Quy == "4"))
                            {
                                _value = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15";
                            }
                            else if (WinSettings.TTPeriodInfo.Nam.Equals("2024") &&
                                (WinSettings.TTPeriodInfo.Quy == "1" ||
                                WinSettings.TTPeriodInfo.Quy == "2"))
                            {
                                _value = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 110/2023/QH15";
                            }
                        }
                        #endregion
                        reportSpread.Sheets[4].Cells[_cellIdX[1], _cellIdX[0]].Text = _value;
                        #endregion
                    }
                }
                // Caption for sheet 4 of menu G7. Date-range periods ("D_D") are checked against a
                // window split into an earlier part and a later part, starting at dtFrom01_2024.
                if (WinSettings.MenuID.Equals("G7"))
                {
                    if (WinSettings.ToKhaiInfo.SheetInfos[4] != null)
                    {
                        #region G7/TNCN 
                        int[] _cellIdX = TAX.HTKK.Business.GeneralFunctions.ArrayCellId("B_1");
                        string _value = "";
                        #region ngày | tháng
                        if (WinSettings.TTPeriodInfo.KieuKy == "D_D")
                        {
                            DateTime dtFrom07_2023 = new DateTime(2023, 07, 01);
                            DateTime dtTo06_2024 = new DateTime(2024, 06, 30);
                            DateTime dtFrom01_2024 = new DateTime(2024, 01, 01);
                            // From and to dates default to the current time unless the period
                            // strings are longer than 8 characters. The same length test below
                            // then keeps such defaults from selecting a caption.
                            DateTime tuNgay = DateTime.Now;
                            DateTime denNgay = DateTime.Now;
                            if (!string.IsNullOrEmpty(WinSettings.TTPeriodInfo.TuNgay) && WinSettings.TTPeriodInfo.TuNgay.Length > 8)
                            {
                                tuNgay = ConvertHelpers.ConvertToDateTime(WinSettings.TTPeriodInfo.TuNgay, "dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(WinSettings.TTPeriodInfo.DenNgay) && WinSettings.TTPeriodInfo.DenNgay.Length > 8)
                            {
                                denNgay = ConvertHelpers.ConvertToDateTime(WinSettings.TTPeriodInfo.DenNgay, "dd/MM/yyyy");
                            }
                            // Goes on only when the range overlaps the whole window: either end is
                            // inside it, or the range covers it.
                            if (((DateTime.Compare(tuNgay, dtTo06_2024) <= 0
                                && DateTime.Compare(dtFrom07_2023, tuNgay) <= 0)
                                || (DateTime.Compare(denNgay, dtTo06_2024) <= 0
                                && DateTime.Compare(dtFrom07_2023, denNgay) <= 0)
                                || (DateTime.Compare(tuNgay, dtFrom07_2023) <= 0
                                && DateTime.Compare(dtTo06_2024, denNgay) <= 0))
                                && WinSettings.TTPeriodInfo.TuNgay.Length > 8
                                && WinSettings.TTPeriodInfo.DenNgay.Length > 8)
                            {
                                // When the end date is in the later part, a start date also in the
                                // later part gives the second caption, and a start date before it
                                // gives the combined caption.
                                if (DateTime.Compare(denNgay, dtTo06_2024) <= 0 && DateTime.Compare(dtFrom01_2024, denNgay) <= 0)
                                {
                                    if (DateTime.Compare(tuNgay, dtTo06_2024) <= 0 && DateTime.Compare(dtFrom01_2024, tuNgay) <= 0)
                                    {
                                        _value = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 110/2023/QH15";
                                    }
                                    else
                                    {
                                        _value = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15  VÀ NGHỊ QUYẾT SỐ 110/2023/QH15";
                                    }
                                }
                                else
                                {
                                    // When the end date is past the window, a start before the
                                    // later part gives the combined caption. Otherwise a start
                                    // inside the later part gives the second caption, and any
                                    // remaining case gives the first.
                                    if (DateTime.Compare(tuNgay, dtFrom01_2024) < 0 && DateTime.Compare(dtTo06_2024, denNgay) < 0)
                                    {
                                        _value = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15  VÀ NGHỊ QUYẾT SỐ 110/2023/QH15";
                                    }
                                    else if (DateTime.Compare(tuNgay, dtFrom01_2024) >= 0)
                                    {
                                        _value = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 110/2023/QH15";
                                    }
                                    else
                                        _value = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15";
                                }
                            }
                        }
                        // Separate if rather than else-if, but because KieuKy cannot be both "D_D"
                        // and "M", only one branch sets _value.
                        if (WinSettings.TTPeriodInfo.KieuKy == "M")
                        {
                            if (WinSettings.TTPeriodInfo.Nam.Equals("2023") &&
                                ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) >= 7 &&
                                ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 12)
                            {
                                _value = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15";
                            }
                            else if (WinSettings.TTPeriodInfo.Nam.Equals("2024") &&
                                ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) >= 1 &&
                                ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 6)
                            {
                                _value = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 110/2023/QH15";
                            }
                        }
                        #endregion
                        #region quý
                        else if (WinSettings.TTPeriodInfo.KieuKy == "Q")
                        {
                            if (WinSettings.TTPeriodInfo.Nam.Equals("2023") &&
                                (WinSettings.TTPeriodInfo.Quy == "3" ||
                                WinSettings.TTPeriodInfo.Quy == "4"))
                            {
                                _value = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15";
                            }
                            else if (WinSettings.TTPeriodInfo.Nam.Equals("2024") &&
                                (WinSettings.TTPeriodInfo.Quy == "1" ||
                                WinSettings.TTPeriodInfo.Quy == "2"))
                            {
                                _value = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 110/2023/QH15";
                            }
                        }
                        #endregion
                        reportSpread.Sheets[4].Cells[_cellIdX[1], _cellIdX[0]].Text = _value;
                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Writes the item-list footer, printer margins and horizontal centering into each sheet of
        /// a report spread whose SheetInfos entry is non-null and whose SheetName is a key of
        /// WinSettings.DicSheet. It returns at once when getMucLucNganSach gives null.
        /// </summary>
        public static void setMlNs(FpSpread winFpSpreadReport, PrintDocument printDoc)
        {
            try
            {
                string[] items = WinDoWorkEvent.getMucLucNganSach();
                if (items == null) return;

                for (int indexSpread = 0; indexSpread < winFpSpreadReport.Sheets.Count; indexSpread++)
                {
                    // Only sheets with a SheetInfos entry at the same position are considered, so
                    // extra spread sheets are left unchanged.
                    if(indexSpread < WinSettings.ToKhaiInfo.SheetInfos.Count)
                    {
                    if (WinSettings.ToKhaiInfo.SheetInfos[indexSpread] != null && WinSettings.DicSheet.ContainsKey(WinSettings.ToKhaiInfo.SheetInfos[indexSpread].SheetName))
                    {

                        FarPoint.Win.Spread.PrintInfo pn = winFpSpreadReport.Sheets[indexSpread].PrintInfo;
                        String strFootpage;
                        // Uses the same footer encoding as PrintPage: the first item emphasised,
                        // then every item followed by a line break and plain 8-point text.
                        if (items != null && items.Length > 0)
                        {
                            strFootpage = items[0];
                            string fVal = "/fz\"8\"/fn\"Times New Roman\"/fb1/fi1/fu1";
                            strFootpage = fVal + strFootpage + "/n/fz\"8\"/fn\"Times New Roman\"/fb0/fi0/fu0";
                            if (items != null && items.Length > 0)
                            {
                                for (int i = 1; i < items.Length; i++)
                                {
                                    if (i == items.Length)
                                    {
                                        strFootpage += items[i];
                                    }
                                    else
                                    {
                                        strFootpage += (items[i] + "/n/fz\"8\"/fn\"Times New Roman\"/fb0/fi0/fu0");
                                    }

                                }
                            }

                            pn.Footer = strFootpage;
                        }

                        string tabName = WinSettings.ToKhaiInfo.KieuKHBS;
                        // Only the first sheet can get message 0226, under the same
                        // declaration-type and missing-KHBS test used in PrintPage.
                        if (indexSpread == 0 && WinSettings.TTPeriodInfo.LoaiToKhai == "B" && (tabName.Equals("1") || tabName.Equals("2")))
                        {
                            bool hasTabKHBS = false;
                            for (int tab = winFpSpreadReport.Sheets.Count - 1; tab >= 0; tab--)
                            {
                                if (winFpSpreadReport.Sheets[tab].SheetName.ToUpper() == "KHBS")
                                {
                                    hasTabKHBS = true;
                                    break;
                                }
                            }
                            if (!hasTabKHBS)
                            {
                                pn.Footer = pn.Footer + "/n/fz\"8\"/fn\"Times New Roman\"/fb0/fi0/fu0" + HTKKFile.GetMessage("0226");
                            }
                        }


                        pn.ShowBorder = false;
                        // Page margins come from the given PrintDocument's default margins, while
                        // the sheet keeps its own header and footer margins.
                        pn.Margin = new PrintMargin(printDoc.PrinterSettings.DefaultPageSettings.Margins.Left, printDoc.PrinterSettings.DefaultPageSettings.Margins.Top, printDoc.PrinterSettings.DefaultPageSettings.Margins.Right, printDoc.PrinterSettings.DefaultPageSettings.Margins.Bottom, pn.Margin.Header, pn.Margin.Footer);
                        pn.Centering = FarPoint.Win.Spread.Centering.Horizontal;
                        // Writes the modified PrintInfo back to the same sheet index it was read
                        // from.
                        winFpSpreadReport.SetPrintInfo(pn, indexSpread);
                    }
                        }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
