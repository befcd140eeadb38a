using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using HTKK.Tests.Support;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using Xunit;
using ZXing;
using ZXing.Common;
using static HTKK.Tests.Declaration.Declaration01GTGTTests;

namespace HTKK.Tests.Print
{
    /// <summary>
    /// "In" on a saved 01/GTGT (menu 01, 06/2021, with appendix 01-5/GTGT) as a user does it: the editor's cmdPrint_Click
    /// (WinDoWorkEvent.WinDoWorkPrint builds the barcode strings) opens frmHTKKPrintOption in the editor's panel, whose
    /// "In" prints the report template filled with the declaration through SpreadPrint2 on the default printer (cups-pdf,
    /// README), and whose page list is checked by StringToList.lstPages.
    /// </summary>
    public class PrintTests
    {
        [Fact]
        public void InPrintsTheSavedDeclarationsPagesWithItsValuesAndPageNumbers()
        {
            NewLayoutWithHeader();
            // One second back, so a PDF stamped in the same second as the press still counts.
            DateTime before = DateTime.Now.AddSeconds(-1);
            bool closed = false;
            RunPrintOption(option =>
            {
                // "In" is pressed on the first tick only. Later ticks just wait for the form to
                // dispose, and returning true ends the run.
                if (!closed && !option.IsDisposed) { closed = true; Press(option, "btnIn"); return false; }
                return option.IsDisposed; // the form closes itself once the job is sent
            });

            string pdf = WaitForPdf(before);
            Assert.True(pdf != null, "no PDF came out of the printer in " + PdfFolder());
            // -layout keeps each row's cells on one line in order, which the patterns below rely
            // on. "-" sends the text to standard output.
            string text = Run("pdftotext", "-layout \"" + pdf + "\" -");
            Assert.Contains("TỜ KHAI THUẾ GIÁ TRỊ GIA TĂNG", text);
            Assert.Contains("Tháng 06 năm 2021", text);
            Assert.Contains("Công ty TNHH Hoa Sen", text);
            // Amounts print with '.' between thousands: 1000000 shows as "1.000.000".
            Assert.Matches(@"\[22\]\s+1\.000\.000", text);
            Assert.Matches(@"\[23\]\s+50\.000\.000\s+\[24\]\s+5\.000\.000", text);
            Assert.Matches(@"\[36\]\s+4\.000\.000", text);
            Assert.Matches(@"CT001\s+15/06/2021\s+Kho bạc Hoàn Kiếm\s+1\.500\.000", text);
            Assert.Contains(HTKKFile.GetMessage("0201"), text); // the budget-code footer of the main sheet
            Assert.Contains("Trang 1/2", text);
            Assert.Contains("Trang 2/2", text);
        }

        [Fact]
        public void APageListPrintsOnlyTheChosenPage()
        {
            NewLayoutWithHeader();
            DateTime before = DateTime.Now.AddSeconds(-1);
            bool pressed = false;
            RunPrintOption(option =>
            {
                // This runs on every tick, so the page list is typed and "In" pressed only once.
                if (pressed || option.IsDisposed) return option.IsDisposed;
                pressed = true;
                option.Controls.Find("txtTrangIn", true)[0].Text = "2";
                Press(option, "btnIn");
                return false;
            });

            string pdf = WaitForPdf(before);
            Assert.True(pdf != null, "no PDF came out of the printer in " + PdfFolder());
            string text = Run("pdftotext", "-layout \"" + pdf + "\" -");
            Assert.Contains("Trang 2/2", text);
            Assert.DoesNotContain("Trang 1/2", text);
            // The "Pages:" line of pdfinfo, with its six-character label cut off, so "Pages:
            // 1" gives "1".
            Assert.Equal("1", Run("pdfinfo", "\"" + pdf + "\"").Split('\n').First(l => l.StartsWith("Pages:")).Substring(6).Trim());
        }

        [Fact]
        public void TheBarcodeHoldsTheDeclarationAndReadsBackFromItsSymbols()
        {
            NewLayoutWithHeader();
            string[] built = null;
            Dictionary<string, string> perSheet = null;
            string[] symbols = null;
            RunPrintOption(option =>
            {
                built = ((string[])Field(option, "arrBarcode")).ToArray(); // "In" fills in the copy count in place
                perSheet = (Dictionary<string, string>)Field(option, "dicBarcodeEachSheet");
                // As "In" cuts it for the 2 pages of the declaration (frmHTKKPrintOption.GetArrayBarcodeForPrint), with the
                // pages it counted for each sheet (one each, as the printed PDF shows).
                ((Dictionary<string, int>)Field(option, "dicTotalPagesASheet")).Add("0", 1);
                ((Dictionary<string, int>)Field(option, "dicTotalPagesASheet")).Add("1", 1);
                symbols = (string[])typeof(frmHTKKPrintOption).GetMethod("GetArrayBarcodeForPrint", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(option, new object[] { 2 });
                return true;
            });

            // WinDoWorkEvent.GetPrefix: original declaration, version 5.2.5, menu 01, MST on 13, month and year, session, ###$$$.
            Assert.Matches("^aa52501" + Mst + "   062021.{6}###\\$\\$\\$$", built[0]);
            // Financial-year start and form start date, then each sheet's encoded cells, in TCVN3 (one byte a character).
            Assert.StartsWith("01/0101/01/2015<S01><S>~1000000~50000000~5000000~5000000~", built[1]);
            Assert.Contains("~20000000~1000000~80000000~8000000~", built[1]);
            Assert.EndsWith("</S></S01><S01-5><S>CT001~15/06/2021~Kho b¹c Hoµn KiÕm~~1500000~</S><S>1500000</S></S01-5>", built[1]);
            Assert.Equal(built[1], perSheet["0"] + perSheet["1"]);

            // Two symbols: numbered 001 and 002 of 002, the text cut between them, each ending with '#'.
            Assert.Equal(2, symbols.Length);
            // "$$$" becomes the symbol count and "###" each symbol's number, so the first symbol's
            // prefix ends "001002".
            string prefix = built[0].Replace("$$$", "002");
            Assert.StartsWith(prefix.Replace("###", "001"), symbols[0]);
            Assert.StartsWith(prefix.Replace("###", "002"), symbols[1]);
            // Each symbol without its prefix and trailing '#'. Joined together they must give
            // built[1] exactly, so no character is lost or repeated at a cut.
            Assert.Equal(built[1], string.Concat(symbols.Select(s => s.Substring(prefix.Length, s.Length - prefix.Length - 1))));
            Assert.All(symbols, s => Assert.EndsWith("#", s));

            // Each symbol drawn as SpreadPrint2 draws it (TBarCode BCDraw, 1000 x 420 device pixels) reads back the same.
            foreach (string symbol in symbols)
                Assert.Equal(symbol, DrawAndRead(symbol));
        }

        [Fact]
        public void APageListBeyondTheLastPageIsRefusedWithTheProgramsMessage()
        {
            NewLayoutWithHeader();
            string refusal = null;
            int step = 0;
            RunPrintOption(option =>
            {
                switch (step)
                {
                    case 0:
                        step++;
                        option.Controls.Find("txtTrangIn", true)[0].Text = "1,3"; // the declaration prints on 2 pages
                        Press(option, "btnIn");
                        return false;
                    default:
                        // The first message text is kept. The run ends only once that message has
                        // closed.
                        refusal = refusal ?? PressMessage("btnOK");
                        return refusal != null && ProgramRun.Dialog<frmMessage>() == null;
                }
            });

            Assert.Equal(HTKKFile.GetMessage("0456"), refusal);
        }

        /// <summary>
        /// A reversed range counts upward. A page beyond the total, or a page listed twice
        /// (directly or inside a range), gives null.
        /// </summary>
        [Theory]
        [InlineData("1,3-5", 5, new[] { 1, 3, 4, 5 })]
        [InlineData("4-2", 5, new[] { 2, 3, 4 })]
        [InlineData("6", 5, null)]
        [InlineData("1-3,3", 5, null)]
        [InlineData("2,2", 5, null)]
        public void ThePageListRule(string pages, int total, int[] expected)
        {
            List<int> list = StringToList.lstPages(pages, total);
            Assert.Equal(expected, list == null ? null : list.ToArray());
        }

        // ---- the program run ----

        // Menu 01, 06/2021 with appendix 01-5/GTGT, the main sheet and one appendix row typed, "Ghi" (saved), then "In";
        // step(print-option form) on every tick until it returns true; then the editor is closed (RunDeclaration).
        private static void RunPrintOption(Func<frmHTKKPrintOption, bool> step)
        {
            frmHTKKPrintOption option = null;
            int stage = 0;
            RunDeclaration("06/2021", true, (editor, spread) =>
            {
                switch (stage)
                {
                    case 0:
                        stage++;
                        FillMain(editor);
                        // Row 9 of the appendix fills columns B, C, D and F. Column E is left
                        // empty and shows as "~~" in the barcode text.
                        Type(editor, 1, "B_9", "CT001"); Type(editor, 1, "C_9", "15/06/2021");
                        Type(editor, 1, "D_9", "Kho bạc Hoàn Kiếm"); Type(editor, 1, "F_9", "1500000");
                        Press(editor, "cmdSave");
                        return false;
                    case 1:
                        // This stage waits until the save message appears, then answers it.
                        string saved = PressMessage("btnOK");
                        if (saved == null) return false;
                        Assert.Equal(HTKKFile.GetMessage("0002"), saved);
                        stage++;
                        return false;
                    case 2:
                        // Print is pressed only after the save message has closed.
                        if (ProgramRun.Dialog<frmMessage>() != null) return false;
                        stage++;
                        Press(editor, "cmdPrint");
                        return false;
                    case 3:
                        // A message at this point means printing was refused. Its text goes into
                        // the failure.
                        if (ProgramRun.Dialog<frmMessage>() != null) throw new Exception("print refused: " + PressMessage("btnOK"));
                        // The option form opens inside the editor's panel, not as a window of its
                        // own.
                        option = editor.panelChild.Controls.OfType<frmHTKKPrintOption>().FirstOrDefault(f => f.Visible);
                        if (option != null) stage++;
                        return false;
                    default:
                        return step(option);
                }
            });
        }

        private static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        // ---- the printer's output ----

        // The cups-pdf output folder (its "Out" setting, ${HOME}/PDF by default).
        private static string PdfFolder()
        {
            // With HOME unset, "${HOME}/PDF" becomes "/PDF".
            string home = Environment.GetEnvironmentVariable("HOME") ?? "", user = Environment.UserName;
            string conf = "/etc/cups/cups-pdf.conf", folder = "${HOME}/PDF";
            if (File.Exists(conf))
                foreach (string line in File.ReadAllLines(conf))
                    if (line.StartsWith("Out ")) folder = line.Substring(4).Trim();
            return folder.Replace("${HOME}", home).Replace("${USER}", user);
        }

        // The first PDF written after the given time (cups-pdf writes it once the job has gone through the filters).
        private static string WaitForPdf(DateTime after)
        {
            Stopwatch wait = Stopwatch.StartNew();
            while (wait.Elapsed < TimeSpan.FromSeconds(60))
            {
                if (Directory.Exists(PdfFolder()))
                {
                    // Empty files are skipped because cups-pdf may have created the file without
                    // writing it yet. The oldest new PDF is taken. Polling runs every 250 ms for
                    // up to 60 s, and null means none appeared.
                    FileInfo pdf = new DirectoryInfo(PdfFolder()).GetFiles("*.pdf").Where(f => f.LastWriteTime >= after && f.Length > 0)
                        .OrderBy(f => f.LastWriteTime).FirstOrDefault();
                    if (pdf != null)
                    {
                        System.Threading.Thread.Sleep(500); // written whole
                        return pdf.FullName;
                    }
                }
                System.Threading.Thread.Sleep(250);
            }
            return null;
        }

        private static string Run(string program, string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo(program, arguments)
            {
                UseShellExecute = false, RedirectStandardOutput = true, StandardOutputEncoding = System.Text.Encoding.UTF8
            };
            using (Process p = Process.Start(start))
            {
                // Output is read to the end before waiting. Waiting first could block a child
                // whose output pipe is full.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        // A symbol drawn by the TBarCode stand-in on a page at SpreadPrint2's place, then read with ZXing.
        private static string DrawAndRead(string text)
        {
            using (Bitmap page = BarcodeTests.Draw(text))
            {
                BarcodeReader reader = new BarcodeReader
                {
                    Options = new DecodingOptions { PossibleFormats = new[] { BarcodeFormat.PDF_417 }, TryHarder = true, CharacterSet = "ISO-8859-1" }
                };
                Result read = reader.Decode(page);
                // Null when ZXing finds no symbol, which the caller's Equal then reports.
                return read == null ? null : read.Text;
            }
        }
    }
}
