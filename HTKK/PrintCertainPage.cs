/*
 * Prints or previews only chosen pages of a spreadsheet control, numbering pages continuously
 * across its sheets in order. Before each page, the QueryPageSettings handler walks forward
 * through sheets and pages, counting each page, until the count hits a requested number, and sets
 * landscape from that sheet's orientation. The PrintPage handler then draws that page with a "Page
 * n/total" footer, records where the next search should resume, and stops once as many pages as
 * requested have been drawn. The two handlers communicate only through the counter fields, so they
 * depend on the print document calling them alternately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using TAX.HTKK.Utilities.Core;
using FarPoint.Win.Spread;
using System.Reflection;

namespace HTKK
{
    public class PrintCertainPage
    {
        /// <summary>
        /// Static, so every instance shares it and each constructor replaces it.
        /// </summary>
        public static PrintDocument printDoc;
        private FpSpread winFpSpread;
        private PrintInfo portraitPI, landscapePI;
        /// <summary>
        /// Requested page numbers, 1-based across all sheets, compared with pageCount.
        /// </summary>
        private List<int> pagesRequired;
        #region Các biến phục vụ cho việc check số trang và sheet
        /// <summary>
        /// Page within the current sheet that QueryPageSettings stopped on; PrintPage draws it.
        /// </summary>
        private int number = 1;
        /// <summary>
        /// Page within currentSheet where the next search resumes, set by PrintPage.
        /// </summary>
        private int currentNumber = 1;
        /// <summary>
        /// Pages drawn so far; printing ends when it reaches pagesRequired.Count.
        /// </summary>
        private int totalPrint = 0;
        private int totalPage = 0;
        /// <summary>
        /// Page count of the sheet being searched or drawn.
        /// </summary>
        private int count = 0;
        private int pagePrint = 0;
        private int pageCheck = 1;
        /// <summary>
        /// Running page number across sheets; it also advances past pages that are not requested.
        /// </summary>
        private int pageCount = 0;
        private int pageQueryCount = 0;
        private int numberOfSheet = 0;
        private int currentSheet = 0;
        #endregion

        /// <summary>
        /// Prepares only the print document and the two presets; the spreadsheet and page list are
        /// supplied by the other constructor.
        /// </summary>
        public PrintCertainPage()
        {
            printDoc = new PrintDocument();
            portraitPI = new PrintInfo();
            landscapePI = new PrintInfo();
            // Portrait pages get a 150 footer height, landscape pages 100.
            setPropertiesPI(portraitPI, PrintOrientation.Portrait, 150);
            setPropertiesPI(landscapePI, PrintOrientation.Landscape, 100);
        }

        /// <summary>
        /// Hàm thiết lập trước các thuộc tính cho các PrintInfo.
        /// </summary>
        private void setPropertiesPI(PrintInfo _printInfo, PrintOrientation _orientation, int footerHeight)
        {
            try
            {
                _printInfo.PdfWriteMode = PdfWriteMode.New;
                _printInfo.PdfWriteTo = PdfWriteTo.File;

                _printInfo.ShowBorder = false;
                _printInfo.ShowColumnHeader = PrintHeader.Hide;
                _printInfo.ShowRowHeader = PrintHeader.Hide;

                _printInfo.Orientation = _orientation;

                _printInfo.SmartPrintPagesTall = 1;
                _printInfo.SmartPrintPagesWide = 1;
                _printInfo.Preview = true;

                _printInfo.FooterHeight = footerHeight;

                _printInfo.Margin = new PrintMargin(_printInfo.Margin.Left, _printInfo.Margin.Top, _printInfo.Margin.Right, _printInfo.Margin.Bottom, _printInfo.Margin.Header, _printInfo.Margin.Footer);
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the PrintInfo may stay partly configured.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        public PrintCertainPage(FpSpread _winFpSpread, string printerName, List<int> _pagesRequired, int _totalPage)
        {
            try
            {
                printDoc = new PrintDocument();
                portraitPI = new PrintInfo();
                landscapePI = new PrintInfo();

                winFpSpread = _winFpSpread;
                totalPage = _totalPage;
                printDoc.PrinterSettings.PrinterName = printerName;

                pagesRequired = _pagesRequired;

                setPropertiesPI(portraitPI, PrintOrientation.Portrait, 150);
                setPropertiesPI(landscapePI, PrintOrientation.Landscape, 100);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Gọi hàm này để thực hiện in.
        /// </summary>
        public void Printing()
        {
            try
            {
                printDoc.PrintPage += new PrintPageEventHandler(printDoc_PrintPage);
                printDoc.QueryPageSettings += new QueryPageSettingsEventHandler(printDoc_QueryPageSettings);

                for (int i = 0; i < winFpSpread.Sheets.Count; i++)
                {
                    if (winFpSpread.Sheets[i].PrintInfo.Orientation == PrintOrientation.Portrait)
                    {
                        // Every portrait sheet gets the same PrintInfo object, so setting a footer
                        // later on one sheet changes it for all portrait sheets; landscape sheets
                        // likewise share one.
                        winFpSpread.Sheets[i].PrintInfo = portraitPI;
                    }
                    else if (winFpSpread.Sheets[i].PrintInfo.Orientation == PrintOrientation.Landscape)
                    {
                        winFpSpread.Sheets[i].PrintInfo = landscapePI;
                    }
                }
                // Print raises QueryPageSettings and then PrintPage for each page until
                // HasMorePages is false.
                printDoc.Print();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Gọi hàm này để thực hiện in.
        /// </summary>
        public void PrintPreview()
        {
            PrintPreviewDialog pDialog = new PrintPreviewDialog();

            // BeginPrint resets the counters so that each rendering of the preview starts again
            // from the first sheet.
            printDoc.BeginPrint += new PrintEventHandler(printDoc_BeginPrint);
            printDoc.PrintPage += new PrintPageEventHandler(printDoc_PrintPage);
            printDoc.QueryPageSettings += new QueryPageSettingsEventHandler(printDoc_QueryPageSettings);

            try
            {
                for (int i = 0; i < winFpSpread.Sheets.Count; i++)
                {
                    if (winFpSpread.Sheets[i].PrintInfo.Orientation == PrintOrientation.Portrait)
                    {
                        winFpSpread.Sheets[i].PrintInfo = portraitPI;
                    }
                    else if (winFpSpread.Sheets[i].PrintInfo.Orientation == PrintOrientation.Landscape)
                    {
                        winFpSpread.Sheets[i].PrintInfo = landscapePI;
                    }
                }
                pDialog.Document = printDoc;
                pDialog.WindowState = FormWindowState.Maximized;
                pDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Hàm print page, gồm các ghi chú và footer của FPSpread
        /// </summary>
        private void printDoc_PrintPage(object sender, PrintPageEventArgs e)
        {
            // The same rectangle is used both to count owner-drawn pages and to draw them.
            Rectangle pageBounds = new Rectangle(80, 100, e.PageBounds.Width - 50, e.PageBounds.Height - 50);
            // Starts from the sheet that QueryPageSettings settled on.
            for (int sheetIndex = numberOfSheet; sheetIndex < winFpSpread.Sheets.Count; sheetIndex++)
            {
                bool isBreakFor = false;
                for (int pageIndex = number; pageIndex <= count; pageIndex++)
                {
                    count = winFpSpread.GetOwnerPrintPageCount(e.Graphics, pageBounds, numberOfSheet);
                    pagePrint = number;
                    // Clamps to the first page when the owner-drawn page count is smaller; e.g.
                    // number 3 with count 2 draws page 1.
                    if (pagePrint > count) pagePrint = 1;
                    if (pagesRequired.Contains(pageCount))
                    {
                        winFpSpread.Sheets[numberOfSheet].PrintInfo.Footer = "Page " + pageCount + "/" + totalPage;
                        winFpSpread.OwnerPrintDraw(e.Graphics, pageBounds, numberOfSheet, pagePrint);
                        isBreakFor = true;
                        // If pages remain in this sheet, the next search resumes on the following
                        // page: after page 2 of 4, currentNumber becomes 3.
                        if (pagePrint < count)
                        {
                            pageCheck++;
                            currentNumber = number;
                            currentNumber++;
                        }
                        else pageCheck = 1;
                        totalPrint++;
                        break;
                    }
                }
                if (isBreakFor)
                {
                    break;
                }
            }
            // With pagesRequired {2, 5}, the first drawn page leaves totalPrint at 1 and more
            // pages follow; after the second, printing ends.
            if (totalPrint < pagesRequired.Count)
            {
                e.HasMorePages = true;
                // The sheet's last page was drawn, so the next search starts on page 1 of the
                // following sheet.
                if (!(pagePrint < count))
                {
                    currentSheet = numberOfSheet;
                    currentSheet++;
                    currentNumber = 1;
                }
            }
            else e.HasMorePages = false;
        }
        private void printDoc_BeginPrint(object sender, PrintEventArgs e)
        {
            number = 1;
            currentNumber = 1;
            totalPrint = 0;
            count = 0;
            pagePrint = 0;
            pageCheck = 1;
            pageCount = 0;
            pageQueryCount = 0;
            numberOfSheet = 0;
            currentSheet = 0;
        }
        private void printDoc_QueryPageSettings(object sender, QueryPageSettingsEventArgs e)
        {
            try
            {
                numberOfSheet = currentSheet;
                for (; numberOfSheet < winFpSpread.Sheets.Count; numberOfSheet++)
                {
                    bool isBreakFor = false;
                    // Uses the plain print page count here, whereas PrintPage counts owner-drawn
                    // pages.
                    count = winFpSpread.GetPrintPageCount(numberOfSheet);
                    number = currentNumber;
                    for (; number <= count; number++)
                    {
                        // Example: the first sheet has 3 pages and 4 is requested; pageCount runs
                        // 1, 2, 3 without a match, then page 1 of the second sheet makes it 4, and
                        // that sheet's orientation sets landscape.
                        pageCount++;
                        if (pagesRequired.Contains(pageCount))
                        {
                            if (winFpSpread.Sheets[numberOfSheet].PrintInfo.Orientation == PrintOrientation.Portrait)
                            {
                                e.PageSettings.Landscape = false;
                                isBreakFor = true;
                                break;
                            }
                            else
                            {
                                e.PageSettings.Landscape = true;
                                isBreakFor = true;
                                break;
                            }
                        }
                        else if (pageCheck >= count && count == 1)
                        {
                            break;
                        }
                    }
                    if (isBreakFor)
                    {
                        break;
                    }
                    // The next sheet is searched from its first page.
                    currentNumber = 1;
                }
            }
            catch (Exception ex)
            {
                // If no requested page is found, numberOfSheet ends equal to the sheet count and
                // the page settings stay unchanged.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
