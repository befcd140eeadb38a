using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using HTKK.Tests.Support;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using TAX.HTKK.ComputeHash;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using Xunit;
using static HTKK.Tests.Declaration.Declaration01GTGTTests;
using Step = System.Func<HTKK.frmWinToKhai, FarPoint.Win.Spread.FpSpread, bool>;

namespace HTKK.Tests.Exchange
{
    /// <summary>
    /// Kết xuất (frmWinSelectExport: XML, Excel), Nhập từ XML and Tải bảng kê (frmWinHTKKOpenFile) of the sample declaration
    /// 01/GTGT (month 06/2021, appendix 01-5/GTGT) as a user runs them in the editor, driven as Declaration01GTGTTests
    /// drives it, one action after another; file dialogs and messages are answered by the test's timer.
    /// </summary>
    public class ExchangeTests
    {
        private const string Ns = "http://kekhaithue.gdt.gov.vn/TKhaiThue";

        [Fact]
        public void KetXuatXmlPassesItsXsdWithTheTypedValuesAndNhapTuXmlShowsThemInAnEmptyDeclaration()
        {
            string root = NewLayoutWithHeader();
            Exporter export = Export(root);

            Assert.Equal("101-0100109106000-01_GTGT-M062021-L00", export.Proposed);
            XmlDocument doc = new XmlDocument();
            XmlReaderSettings settings = new XmlReaderSettings { ValidationType = System.Xml.ValidationType.Schema };
            settings.Schemas.Add(Ns, Path.Combine(root, "XmlSchema", "01_GTGT_250.xsd"));
            // Any schema error throws, so the document fails the test as soon as it is loaded.
            settings.ValidationEventHandler += (s, e) => throw new Exception("XSD: " + e.Message);
            using (XmlReader reader = XmlReader.Create(export.File, settings)) doc.Load(reader);
            // The period is written as mm/yyyy and the signing date as yyyy-mm-dd.
            Assert.Equal(new[] { "0100109106", "06/2021", "C", "01", "2021-06-30", "Nguyễn Văn An" },
                Values(doc, "TTinChung/TTinTKhaiThue/", "NNT/mst", "TKhaiThue/KyKKhaiThue/kyKKhai", "TKhaiThue/loaiTKhai", "TKhaiThue/maTKhai", "TKhaiThue/ngayKy", "TKhaiThue/nguoiKy"));
            // [39] is the appendix total (4.000.000): [40a] = [36] - [22] - [39] is not above 0.
            Assert.Equal(new[] { "1000000", "50000000", "8000000", "4000000", "0" },
                Values(doc, "CTieuTKhaiChinh/", "ct22", "GiaTriVaThueGTGTHHDVMuaVao/ct23", "HHDVBRaChiuTSuat10/ct33", "ct39", "ct40a"));
            Assert.Equal(new[] { "CT001", "2021-06-15", "0013", "KBNN Quận Hoàn Kiếm", "1500000", "CT002", "2500000", "4000000" },
                Values(doc, "PLuc/PL01_5_GTGT/BangKeThueDaNop/", "ChiTiet[1]/soChungTu", "ChiTiet[1]/ngayNopThue", "ChiTiet[1]/maNoiNopThue", "ChiTiet[1]/noiNopThue",
                    "ChiTiet[1]/soTienThueDaNop", "ChiTiet[2]/soChungTu", "ChiTiet[2]/soTienThueDaNop", "../tongSoTienThueDaNop"));
            // The keyed hash of the declaration as written (HSoKhaiThue without TTinDVu, in the skeleton's namespace-free form).
            XmlDocument content = new XmlDocument();
            content.LoadXml(File.ReadAllText(export.File).Replace(" xmlns=\"" + Ns + "\"", "").Replace(" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", ""));
            XmlNode declaration = content.SelectSingleNode("/HSoThueDTu/HSoKhaiThue"), service = declaration.SelectSingleNode("TTinChung/TTinDVu");
            string hash = service.SelectSingleNode("ttinNhaCCapDVu").InnerText;
            // The hash is read before TTinDVu is removed, because it is computed over the
            // declaration without that node. The Replace calls above must match the written
            // attribute text exactly, or the namespaces stay in and the hash comparison fails.
            service.ParentNode.RemoveChild(service);
            Assert.Equal(HashGenerator.GenerateKey(declaration.OuterXml, "HASH_KEY_PLACEHOLDER"), hash);

            // The file read back into an empty declaration of the same period (the first one was not saved).
            string message = null;
            string[] shown = null;
            RunDeclaration("06/2021", false, Steps(Import(export.File, m => message = m),
                Do(s => shown = Texts(s, 0, "F_13", "F_23", "F_29", "D_39", "D_40").Concat(Texts(s, 1, "B_9", "C_9", "D_9", "G_9", "F_9", "B_10", "F_10", "B_12", "F_12")).ToArray())));

            Assert.Equal(HTKKFile.GetMessage("0291"), message);
            // Values are shown as the editor formats them: "1000000" becomes "1.000.000" and
            // "2021-06-15" becomes "15/06/2021". The treasury code read from G_9 comes after its
            // name in this list.
            Assert.Equal(new[] { "1.000.000", "8.000.000", "4.000.000", "30/06/2021", "Nguyễn Văn An",
                                 "CT001", "15/06/2021", "KBNN Quận Hoàn Kiếm", "0013", "1.500.000", "CT002", "2.500.000", "Tổng cộng", "4.000.000" }, shown);
        }

        [Fact]
        public void KetXuatExcelWritesTheSheetsAsXlsxAndXlsWithTheValuesAndRestoresTheEditorsCells()
        {
            string root = NewLayoutWithHeader();
            Exporter xlsx = new Exporter(Path.Combine(root, "Temp", "tk.xlsx"), "radKetXuatExcel"), xls = new Exporter(Path.Combine(root, "Temp", "tk.xls"), "radKetXuatExcel");
            object[] after = null;
            RunDeclaration("06/2021", true, Steps(Fill, xlsx.Run, xls.Run,
                Do(s => after = new object[] { Cell(s, 0, "F_12").CellType, Cell(s, 0, "D_39").CellType, Cell(s, 1, "C_9").CellType, Text(s, 0, "D_39"), Text(s, 1, "C_9"), Text(s, 0, "F_13") })));

            Assert.Equal(HTKKFile.GetMessage("0153"), xlsx.Message);
            Assert.Equal("01_GTGT_2021", xlsx.Proposed);
            foreach (IWorkbook book in new IWorkbook[] { new XSSFWorkbook(xlsx.File), new HSSFWorkbook(File.OpenRead(xls.File)) })
            {
                // Amounts come back as numbers and dates as text; F12 holds no value, because in
                // the editor it is a checkbox cell.
                Assert.Equal(new object[] { 1000000.0, 8000000.0, 4000000.0, "30/06/2021", "Nguyễn Văn An", null }, Cells(book.GetSheetAt(0), "F13", "F23", "F29", "D39", "D40", "F12"));
                Assert.Equal(new object[] { "CT001", "15/06/2021", "KBNN Quận Hoàn Kiếm", "0013", 1500000.0, "CT002", 2500000.0, 4000000.0 },
                    Cells(book.GetSheetAt(1), "B9", "C9", "D9", "G9", "F9", "B10", "F10", "F12"));
            }
            // After both exports the editor's cells keep their checkbox and mask types and their
            // formatted texts.
            Assert.Equal(new[] { typeof(CheckBoxCellType), typeof(MaskCellType), typeof(MaskCellType) }, after.Take(3).Select(t => t.GetType()));
            Assert.Equal(new object[] { "30/06/2021", "15/06/2021", "1.000.000" }, after.Skip(3));
        }

        [Fact]
        public void TaiBangKeReplacesOrAppendsTheAppendixRowsClearsTreasuriesNotInTheCatalogueAndRefusesAScheduleInTheWrongLayout()
        {
            string root = NewLayoutWithHeader();
            string schedule = Schedule(root, "bk.xlsx", new object[] { "CT101", "10/06/2021", "KBNN Quận Ba Đình", "Chi cục Thuế Quận Ba Đình", 1200000, "0012" },
                                                        new object[] { "CT102", new DateTime(2021, 6, 12), "KBNN Quận Đống Đa", "", 800000, "9999" },
                                                        new object[] { "CT104", new DateTime(2021, 7, 3).ToOADate(), "", "", 500000, "" });
            // The amount typed as text with thousands separators.
            string wrong = Schedule(root, "sai.xls", new object[] { "CT103", "10/06/2021", "", "", "1.200.000", "" });
            string[] replaced = null, appended = null, kept = null;
            string formula = null, refused = null;
            RunDeclaration("06/2021", true, Steps(
                Do((s, f) => { Type(f, 1, "B_9", "CT001"); Type(f, 1, "F_9", "1500000"); }),
                LoadSchedule(schedule, false),
                Do(s => { replaced = Texts(s, 1, "B_9", "C_9", "D_9", "G_9", "F_9", "B_10", "C_10", "D_10", "G_10", "C_11", "B_13", "F_13"); formula = s.Sheets[1].Cells[12, 5].Formula; }),
                LoadSchedule(schedule, true),
                Do(s => appended = Texts(s, 1, "B_12", "B_13", "A_14", "B_16", "F_16")),
                LoadSchedule(wrong, false, m => refused = m),
                Do((s, f) => Type(f, 1, "F_9", "2000000")), // the appendix still adds up after the refusal
                Do(s => kept = Texts(s, 1, "B_9", "F_16"))));

            // Row 10's treasury and code 9999 are both cleared, the third row's date comes from
            // the double cell, and the total is 1.200.000 + 800.000 + 500.000 = 2.500.000. CT001,
            // typed before the load, is gone.
            Assert.Equal(new[] { "CT101", "10/06/2021", "KBNN Quận Ba Đình", "0012", "1.200.000", "CT102", "12/06/2021", "", "", "03/07/2021", "Tổng cộng", "2.500.000" }, replaced);
            // Cells[12, 5] is F13, the total row below the three loaded rows.
            Assert.Equal("SUM(F9:F11)", formula);
            // Appending writes the same three rows again from row 12, so the sixth row is numbered
            // 6 and the total doubles to 5.000.000.
            Assert.Equal(new[] { "CT101", "CT102", "6", "Tổng cộng", "5.000.000" }, appended);
            Assert.Equal("Dữ liệu bảng kê không đúng định dạng tại cell F9", refused);
            // B_9 is still CT101 after the refusal, and the total is 5.000.000 - 1.200.000 +
            // 2.000.000 = 5.800.000.
            Assert.Equal(new[] { "CT101", "5.800.000" }, kept);
        }

        [Fact]
        public void AnInvalidDocumentIsNotExportedAndAFileOfAnotherTaxCodeDeclarationOrPeriodOrAnInvalidOneIsNotImported()
        {
            string root = NewLayoutWithHeader();
            string text = File.ReadAllText(ExportedDeclaration(root));
            string[] files = new[] { "<mst>0101234567</mst>", "<maTKhai>02</maTKhai>", "05/2021", "<ct22>một triệu</ct22>" }.Select((changed, i) =>
            {
                string file = Path.Combine(root, "Temp", i + ".xml");
                // Each file changes exactly one thing in the exported text: the tax code, the
                // declaration code, every occurrence of the period, or ct22 turned to words.
                File.WriteAllText(file, text.Replace(new[] { "<mst>" + Mst + "</mst>", "<maTKhai>01</maTKhai>", "06/2021", "<ct22>1000000</ct22>" }[i], changed));
                return file;
            }).ToArray();
            // A taxpayer header from an older version, with an e-mail address the form's schema does not accept.
            string header = Path.Combine(root, "DataFiles", Mst, "Header.xml");
            // The header is changed only after the exported file was made, so just the final
            // export carries the extra element.
            File.WriteAllText(header, File.ReadAllText(header).Replace("</Cells>", "<Cell Path=\"NNT/emailNNT\" Value=\"hoasen.vn\" /></Cells>"));
            Exporter export = new Exporter(Path.Combine(root, "Temp", "invalid.xml"), "radKetXuatXML");
            string[] messages = new string[files.Length];
            string kept = null;
            // The amount is typed before any import, so afterwards it shows whether an import
            // changed the editor.
            List<Step> steps = new List<Step> { Do((s, f) => Type(f, 0, "F_13", "7000000")) };
            steps.AddRange(files.Select((file, i) => Import(file, m => messages[i] = m)));
            steps.AddRange(new[] { Do(s => kept = Text(s, 0, "F_13")), export.Run });
            RunDeclaration("06/2021", false, Steps(steps.ToArray()));

            Assert.Equal(HTKKFile.GetMessage("0279"), export.Message);
            Assert.False(File.Exists(export.File));
            // The element the schema refused is written to the taxpayer's log_valid.txt.
            Assert.Contains("emailNNT", File.ReadAllText(Path.Combine(root, "DataFiles", Mst, "log_valid.txt")));
            // A wrong tax code and a wrong period give the same message.
            Assert.Equal(new[] { "0437", "0350", "0437", "0278" }.Select(HTKKFile.GetMessage), messages);
            // The value typed before the refused imports is still shown, so none of them changed
            // the editor.
            Assert.Equal("7.000.000", kept);
        }

        // A filled 01/GTGT of 06/2021 with its appendix exported to XML (not saved); the file's path.
        internal static string ExportedDeclaration(string root)
        {
            return Export(root).File;
        }

        private static Exporter Export(string root)
        {
            Exporter export = new Exporter(Path.Combine(root, "Temp", "tk.xml"), "radKetXuatXML");
            RunDeclaration("06/2021", true, Steps(Fill, export.Run));
            Assert.Equal(HTKKFile.GetMessage("0280"), export.Message);
            return export;
        }

        // The actions run one after another, each on the timer's ticks until it returns true.
        internal static Step Steps(params Step[] steps)
        {
            int i = 0;
            // A step is called again on later ticks until it returns true, and only then does i
            // move on; the whole sequence returns true once the last step has. The counter lives
            // in this closure, so a sequence that has finished cannot be run again, since steps[i]
            // would then be out of range.
            return (form, spread) => steps[i](form, spread) && ++i == steps.Length;
        }

        // An action done in one tick.
        internal static Step Do(Action<FpSpread> act)
        {
            return (form, spread) => { act(spread); return true; };
        }

        private static Step Do(Action<FpSpread, frmWinToKhai> act)
        {
            return (form, spread) => { act(spread, form); return true; };
        }

        /// <summary>"Kết xuất" as a user runs it, one timer tick at a time.</summary>
        private class Exporter
        {
            public readonly string File, Kind;
            public string Proposed, Message;
            private int step;

            public Exporter(string file, string kind)
            {
                File = file;
                Kind = kind;
                // Inside this class File names the field, not System.IO.File.
                Directory.CreateDirectory(Path.GetDirectoryName(file));
            }

            // The mouse passes over the grid (the editor notes the active cell), "Kết xuất" (the check runs), the kind chosen
            // (radKetXuatXML / radKetXuatExcel), "Kết xuất" of the export form, the file named in the save dialog, the message read.
            public bool Run(frmWinToKhai form, FpSpread spread)
            {
                switch (step)
                {
                    case 0:
                        typeof(frmWinToKhai).GetMethod("winFpSpread_MouseMove", BindingFlags.Instance | BindingFlags.NonPublic)
                            .Invoke(form, new object[] { spread, new MouseEventArgs(MouseButtons.None, 0, 10, 10, 0) });
                        Press(form, "cmdExport");
                        break;
                    case 1:
                        // A message box in place of the export form means the check refused the
                        // declaration; its text goes into the exception.
                        if (ProgramRun.Dialog<frmMessage>() != null) throw new Exception("the check refused: " + PressMessage("btnOK"));
                        if (form.Controls.Find("btnExport", true).Length == 0) return false;
                        ((RadioButton)form.Controls.Find(Kind, true)[0]).Checked = true;
                        Press(form, "btnExport");
                        break;
                    case 2:
                        // Proposed is assigned even when the dialog has not appeared yet, so it
                        // holds the proposed file name only once this case has moved on.
                        if ((Proposed = ProgramRun.AnswerFileDialog(File)) == null) return false;
                        break;
                    default:
                        // The step stays here once the message is read, so each Exporter runs one
                        // export; the Excel test uses one instance per file for that reason.
                        return (Message = PressMessage("btnOK")) != null;
                }
                step++;
                return false;
            }
        }

        // The declaration filled, signed by, and two rows of 01-5/GTGT if open: the first paid into a treasury chosen from
        // the catalogue (its code follows in column G).
        private static bool Fill(frmWinToKhai form, FpSpread spread)
        {
            FillMain(form);
            Type(form, 0, "D_39", "30/06/2021"); Type(form, 0, "D_40", "Nguyễn Văn An");
            // With the appendix closed, only the main sheet is filled.
            if (WinSettings.ToKhaiInfo.SheetInfos[1] == null) return true;
            Type(form, 1, "B_9", "CT001"); Type(form, 1, "C_9", "15/06/2021"); Type(form, 1, "D_9", "KBNN Quận Hoàn Kiếm");
            Type(form, 1, "E_9", "Chi cục Thuế Quận Hoàn Kiếm"); Type(form, 1, "F_9", "1500000");
            Key(form, 1, "B_9", Keys.F5);
            Type(form, 1, "B_10", "CT002"); Type(form, 1, "C_10", "20/06/2021"); Type(form, 1, "F_10", "2500000");
            return true;
        }

        // "Nhập từ XML", the file named in the open dialog, the message read and handed on.
        internal static Step Import(string file, Action<string> answered)
        {
            int step = 0;
            return (form, spread) =>
            {
                if (step == 0) { Press(form, "cmdImportXML"); step++; return false; }
                if (step == 1) { if (ProgramRun.AnswerFileDialog(file) != null) step++; return false; }
                // The step ends only once a message has been answered; the callback runs once.
                string message = PressMessage("btnOK");
                if (message != null) answered(message);
                return message != null;
            };
        }

        // On the appendix tab: "Tải bảng kê", "..." and the file chosen in the open dialog, append or replace, "Tải dữ liệu";
        // done when the program's progress window and the schedule form have closed (a message shown meanwhile is answered).
        private static Step LoadSchedule(string file, bool append, Action<string> answered = null)
        {
            int step = 0;
            return (form, spread) =>
            {
                switch (step)
                {
                    case 0:
                        Tab(form, 1);
                        Press(form, "btnTaiBangKe");
                        break;
                    case 1:
                        if (form.Controls.Find("btnBrow", true).Length == 0) return false;
                        Press(form, "btnBrow");
                        break;
                    case 2:
                        if (ProgramRun.AnswerFileDialog(file) == null) return false;
                        break;
                    case 3:
                        // The path shown in the form is the sign that the dialog's answer has
                        // reached it; until then the choice of mode waits.
                        if (form.Controls.Find("txtFileNameLoading", true)[0].Text != file) return false;
                        ((RadioButton)form.Controls.Find(append ? "rdThemDuLieu" : "rdThemXoaDuLieuDaCo", true)[0]).Checked = true;
                        Press(form, "btnTaiDuLieu");
                        break;
                    default:
                        string message = PressMessage("btnOK");
                        // A message keeps the step polling, since the progress window or the
                        // schedule form may still be open.
                        if (message != null) { answered(message); return false; }
                        return !Application.OpenForms.OfType<ProgressForm>().Any(f => f.Visible) && form.Controls.Find("btnTaiDuLieu", true).Length == 0;
                }
                step++;
                return false;
            };
        }

        // A schedule (.xls or .xlsx) laid out as the appendix sheet: its rows from row 9, columns B..G (a number where given as
        // int, a date cell shown as dd/mm/yyyy where given as DateTime, in Excel's built-in short date (format 14) where given
        // as double).
        private static string Schedule(string root, string name, params object[][] rows)
        {
            string file = Path.Combine(root, "Temp", name);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            IWorkbook book = name.EndsWith(".xlsx") ? (IWorkbook)new XSSFWorkbook() : new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("01-5_GTGT");
            // Row index 6 is sheet row 7; it carries the column B heading of the appendix layout.
            sheet.CreateRow(6).CreateCell(1).SetCellValue("Số chứng từ nộp thuế");
            for (int r = 0; r < rows.Length; r++)
            {
                // Row index 8 is sheet row 9, where the appendix rows begin; column A numbers them
                // from 1 and the given values start in B.
                IRow row = sheet.CreateRow(8 + r);
                row.CreateCell(0).SetCellValue(r + 1);
                for (int c = 0; c < rows[r].Length; c++)
                {
                    if (rows[r][c] is int) row.CreateCell(c + 1).SetCellValue((int)rows[r][c]);
                    else if (rows[r][c] is DateTime)
                    {
                        ICell date = row.CreateCell(c + 1);
                        date.SetCellValue((DateTime)rows[r][c]);
                        date.CellStyle = book.CreateCellStyle();
                        date.CellStyle.DataFormat = book.CreateDataFormat().GetFormat("dd/mm/yyyy");
                    }
                    else if (rows[r][c] is double)
                    {
                        ICell date = row.CreateCell(c + 1);
                        date.SetCellValue((double)rows[r][c]);
                        date.CellStyle = book.CreateCellStyle();
                        date.CellStyle.DataFormat = 14;
                    }
                    else row.CreateCell(c + 1).SetCellValue((string)rows[r][c]);
                }
            }
            using (FileStream stream = File.Create(file)) book.Write(stream);
            return file;
        }

        private static string[] Texts(FpSpread spread, int sheet, params string[] cellIds)
        {
            return cellIds.Select(c => Text(spread, sheet, c)).ToArray();
        }

        // The texts at the paths under HSoKhaiThue/<under> of the declaration's namespace.
        private static string[] Values(XmlDocument doc, string under, params string[] paths)
        {
            XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("t", Ns);
            // ".." stays without the prefix, so "../tongSoTienThueDaNop" resolves to a sibling of
            // BangKeThueDaNop. A path with no node gives null.
            return paths.Select(p => doc.SelectSingleNode("/t:HSoThueDTu/t:HSoKhaiThue/" + string.Join("/", (under + p).Split('/').Select(s => s == ".." ? s : "t:" + s)), ns))
                .Select(n => n == null ? null : n.InnerText).ToArray();
        }

        // The cells of an Excel sheet: a number as double, text as string, null for no cell or an empty one.
        private static object[] Cells(ISheet sheet, params string[] a1s)
        {
            // For example "F12" is row index 11, column index 5. Formula cells are read by their
            // cached number.
            return a1s.Select(a1 => new NPOI.SS.Util.CellReference(a1)).Select(r => sheet.GetRow(r.Row)?.GetCell(r.Col)).Select(c =>
                c == null || c.CellType == CellType.Blank || (c.CellType == CellType.String && c.StringCellValue == "") ? null
                : c.CellType == CellType.Numeric || c.CellType == CellType.Formula ? (object)c.NumericCellValue : c.StringCellValue).ToArray();
        }
    }
}
