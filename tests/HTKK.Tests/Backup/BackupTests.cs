using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using HTKK.Forms;
using HTKK.Tests.Support;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using Xunit;

namespace HTKK.Tests.Backup
{
    /// <summary>
    /// Hệ thống → Sao lưu (100_2), Phục hồi (100_3), Chuyển đổi dữ liệu phiên bản cũ (100_12) as a user runs them from the
    /// main window: the file dialog (Mono's, answered by the test's timer), the progress form, the zip, the program's message
    /// (frmMessage; a failed restore ends in WinSpreadProcess.StartForm's "Exception:" box); the converted file opened by menu 01.
    /// </summary>
    public class BackupTests
    {
        private const string MstA = "0100109106", MstB = "0301234562";
        private const string Declaration = "01_GTGT_00_062021_250.xml";

        [Fact]
        public void BackupThenRestoreBringsBackADeletedDeclaration()
        {
            string root = ProgramRun.NewLayout();
            SaveDeclaration(MstA, "Header.xml", "Công ty A", "1000");
            SaveDeclaration(MstB, "Header.xml", "Công ty B", "0");
            SaveDeclaration(MstB, Declaration, "Công ty B", "2500000");
            string zip = Path.Combine(root, "Backup.zip"), deleted = Path.Combine(root, "DataFiles", MstB, Declaration);
            string backupMessage = null, restoreMessage = null;

            int step = 0;
            RunMainWindow(MstA, main =>
            {
                switch (step)
                {
                    case 0: step++; ClickMenu(main, "100_2"); break;
                    case 1: if (AnswerFileDialog(zip)) step++; break;
                    case 2: if ((backupMessage = PressMessage()) != null) step++; break;
                    case 3:
                        if (ProgressOpen()) break;
                        File.Delete(deleted);
                        step++; ClickMenu(main, "100_3"); break;
                    case 4: if (AnswerFileDialog(zip)) step++; break;
                    case 5: if ((restoreMessage = PressMessage()) != null) step++; break;
                    case 6: return !ProgressOpen();
                }
                return false;
            });

            Assert.Equal(HTKKFile.GetMessage("0007"), backupMessage);
            Assert.Equal(HTKKFile.GetMessage("0008"), restoreMessage);
            Assert.True(File.Exists(deleted), "the restore did not bring the declaration back");
            Assert.Equal("2500000", HTKKFile.GetValueByAttributes(deleted, "/Sections/Section/Cells/Cell[@CellID='K_20']"));
            Assert.Equal("Công ty B", HTKKFile.GetValueByAttributes(deleted, "/Sections/Section/Cells/Cell[@CellID='E_8']"));
            Assert.Equal("1000", HTKKFile.GetValueByAttributes(Path.Combine(root, "DataFiles", MstA, "Header.xml"), "/Sections/Section/Cells/Cell[@CellID='K_20']"));
        }

        [Fact]
        public void RestoreRefusesADamagedZipWithTheProgramsMessage()
        {
            string root = ProgramRun.NewLayout();
            SaveDeclaration(MstA, Declaration, "Công ty A", "1000");
            string zip = Path.Combine(root, "Backup.zip");
            using (var z = new Ionic.Zip.ZipFile()) { z.AddDirectory(Path.Combine(root, "DataFiles")); z.Save(zip); }
            byte[] bytes = File.ReadAllBytes(zip);
            File.WriteAllBytes(zip, bytes.Take(bytes.Length / 2).ToArray()); // a copy broken off half way
            SaveDeclaration(MstA, Declaration, "Công ty A", "2000");
            string refusal = null;

            int step = 0;
            RunMainWindow(MstA, main =>
            {
                switch (step)
                {
                    case 0: step++; ClickMenu(main, "100_3"); break;
                    case 1: if (AnswerFileDialog(zip)) step++; break;
                    case 2: if ((refusal = PressMessage()) != null) step++; break;
                    case 3: return !ProgressOpen();
                }
                return false;
            });

            Assert.NotNull(refusal);
            Assert.StartsWith("Exception:", refusal);
            Assert.DoesNotContain(HTKKFile.GetMessage("0008"), refusal);
            Assert.Equal("2000", HTKKFile.GetValueByAttributes(Path.Combine(root, "DataFiles", MstA, Declaration), "/Sections/Section/Cells/Cell[@CellID='K_20']"));
        }

        [Fact]
        public void AnOldBackupConvertsIntoADeclarationTheEditorOpens()
        {
            string root = ProgramRun.NewLayout();
            SaveHeader(MstA);
            // An old (VB6) backup: <mst>\<data file>_<period>.xml without the version, cells by CellID with their Value;
            // and a declaration the new program no longer has.
            string zip = Path.Combine(root, "HTKK_old.zip");
            using (var z = new Ionic.Zip.ZipFile())
            {
                z.AddEntry(MstA + "/01_GTGT_00_062021.xml", "<Sections><Section Dynamic=\"0\"><Cells>" +
                    "<Cell CellID=\"F_13\" Value=\"1500000\" /><Cell CellID=\"D_16\" Value=\"20000000\" /><Cell CellID=\"F_16\" Value=\"2000000\" />" +
                    "</Cells></Section></Sections>");
                z.AddEntry(MstA + "/02_TNDN_2019.xml", "<Sections><Section Dynamic=\"0\"><Cells><Cell CellID=\"F_13\" Value=\"1\" /></Cells></Section></Sections>");
                z.Save(zip);
            }
            string question = null;
            string[] shown = null;
            // The system's opener (xdg-open) stands in as a script on PATH that notes the file it was handed.
            string path = Environment.GetEnvironmentVariable("PATH"), opened = Path.Combine(root, "opened.txt");
            File.WriteAllText(Path.Combine(root, "xdg-open"), "#!/bin/sh\necho \"$1\" >> \"" + opened + "\"\n");
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("chmod", "+x " + Path.Combine(root, "xdg-open")) { UseShellExecute = false }).WaitForExit();
            Environment.SetEnvironmentVariable("PATH", root + ":" + path);

            int step = 0;
            WinSettings.myWinToKhai = null;
            try
            {
                RunMainWindow(MstA, main =>
                {
                    switch (step)
                    {
                        case 0: step++; ClickMenu(main, "100_12"); break;
                        case 1: if (AnswerFileDialog(zip)) step++; break;
                        case 2: if ((question = PressMessage()) != null) step++; break; // "see the log?" — Đồng ý
                        case 3:
                            if (ProgressOpen()) break;
                            step++; ClickMenu(main, "01"); break;
                        case 4: // the period form: Tháng 06, Năm 2021, ngành nghề as offered, "Đồng ý"
                            frmHTKKPeriod period = Application.OpenForms.OfType<frmHTKKPeriod>().FirstOrDefault(f => f.Visible);
                            if (period == null) break;
                            ((MaskedTextBox)period.Controls.Find("mskMonth", true)[0]).Text = "06";
                            Leave(period, "mskMonth_Leave");
                            ((MaskedTextBox)period.Controls.Find("mskYear", true)[0]).Text = "2021";
                            Leave(period, "mskYear_Leave");
                            period.BeginInvoke((Action)((Button)period.Controls.Find("btnDongY", true)[0]).PerformClick);
                            step++; break;
                        case 5:
                            if (WinSettings.myWinToKhai == null || !WinSettings.myWinToKhai.Visible) break;
                            SheetView sheet = ((FpSpread)WinSettings.myWinToKhai.Controls.Find("winFpSpread", true)[0]).Sheets[0];
                            shown = new[] { "F_13", "D_16", "F_16" }.Select(id => GeneralFunctions.ArrayCellId(id)).Select(c => sheet.Cells[c[1], c[0]].Text).ToArray();
                            var close = (Button)WinSettings.myWinToKhai.Controls.Find("cmdExit", true)[0];
                            WinSettings.myWinToKhai.BeginInvoke((Action)close.PerformClick);
                            step++; break;
                        case 6:
                            PressMessage(); // closing without saving: "Có"
                            return !WinSettings.myWinToKhai.Visible;
                    }
                    return false;
                });
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                WinSettings.myWinToKhai = null;
            }

            string log = Path.Combine(root, "DataFiles", MstA, "log_convert.txt");
            Assert.Equal(HTKKFile.GetMessage("0457"), question);
            Assert.Contains("02_TNDN_2019", File.ReadAllText(log));
            Assert.Equal(new[] { Path.GetFullPath(log) }, File.ReadAllLines(opened));
            Assert.True(File.Exists(Path.Combine(root, "DataFiles", MstA, "01_GTGT_00_062021_250.xml")), "no converted declaration");
            Assert.False(Directory.Exists(Path.Combine(root, "DataFilesOld")), "the temporary folder was left");
            Assert.Equal(new[] { "1.500.000", "20.000.000", "2.000.000" }, shown); // [22], [23], [24] in the editor
        }

        // A declaration as the program saves it: the Sections file in DataFiles\<mst>\, values in the Cell@Value of its cells.
        private static void SaveDeclaration(string mst, string fileName, string name, string amount)
        {
            string folder = Path.Combine(HTKKConfig.DATAFILES, mst);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, fileName),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Sections Version=\"" + HTKKConfig.VERSION + "\">\n  <Section Dynamic=\"0\">\n    <Cells>\n" +
                "      <Cell CellID=\"E_8\" CellID2=\"E_8\" Path=\"HSoThueDTu/HSoKhaiThue/TTinChung/NNT/tenNNT\" Value=\"" + name + "\" Controltype=\"1\" />\n" +
                "      <Cell CellID=\"K_20\" CellID2=\"K_20\" Path=\"HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/ct21\" Value=\"" + amount + "\" Controltype=\"4\" />\n" +
                "    </Cells>\n  </Section>\n</Sections>\n");
        }

        // A complete taxpayer header, as menu 100_1 saves it (the declarations refuse an incomplete one).
        private static void SaveHeader(string mst)
        {
            string[] cells = { "NNT/tenNNT", "Công ty A", "NNT/dchiNNT", "1 Tràng Tiền", "NNT/tenTinhNNT", "Thành phố Hà Nội", "NNT/maTinhNNT", "101",
                               "NNT/tenHuyenNNT", "Quận Hoàn Kiếm", "NNT/maHuyenNNT", "10105", "CQT/tenCQTCapCuc", "Cục Thuế Thành phố Hà Nội",
                               "CQT/maCQTCapCuc", "10100", "CQT/tenCQTNoiNop", "Chi cục Thuế Quận Hoàn Kiếm", "CQT/maCQTNoiNop", "10105" };
            Directory.CreateDirectory(Path.Combine(HTKKConfig.DATAFILES, mst));
            File.WriteAllText(Path.Combine(HTKKConfig.DATAFILES, mst, "Header.xml"), "<Sections><Section Dynamic=\"0\"><Cells>" +
                string.Concat(Enumerable.Range(0, cells.Length / 2).Select(i => "<Cell Path=\"" + cells[2 * i] + "\" Value=\"" + cells[2 * i + 1] + "\" />")) +
                "</Cells></Section></Sections>");
        }

        private static void Leave(Form form, string handler)
        {
            form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });
        }

        // frmFormStart with the tax code typed in and "Đồng ý" pressed, then step(main window) on every tick until it returns true.
        private static void RunMainWindow(string mst, Func<frmHTKKSystems, bool> step)
        {
            frmFormStart start = null;
            bool started = false, shown = false;
            ProgramRun.Run(() => start = new frmFormStart(), () =>
            {
                if (!started)
                {
                    started = true;
                    ((ComboBox)start.Controls.Find("cboMST", true)[0]).Text = mst;
                    start.BeginInvoke((Action)((Button)start.Controls.Find("btnDongY", true)[0]).PerformClick);
                    return false;
                }
                frmHTKKSystems main = WinSettings.myHTKKSystems;
                shown |= main != null && main.Visible; // the editor hides it later
                return shown && step(main);
            }, 30);
        }

        // The user clicks the item's row in the menu tree (the call returns at once; the item's dialogs run in their own loop).
        private static void ClickMenu(frmHTKKSystems main, string id)
        {
            var menu = (FpSpread)main.Controls.Find("winSpMenu", true)[0];
            int colId = HTKKFile.ColumnLettersToIndex("F") - 1;
            int row = Enumerable.Range(0, menu.Sheets[0].RowCount).First(r => menu.Sheets[0].Cells[r, colId].Text == id);
            MethodInfo click = typeof(frmHTKKSystems).GetMethod("winSpMenu_CellClick", BindingFlags.Instance | BindingFlags.NonPublic);
            main.BeginInvoke((Action)(() => click.Invoke(main, new object[] { menu, new CellClickEventArgs(row, 3, 0, 0, MouseButtons.Left, false, false) })));
        }

        // Mono's Save/Open file dialog: the file name typed in its "File name" box and its Save/Open button pressed.
        private static bool AnswerFileDialog(string path)
        {
            Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().FullName == "System.Windows.Forms.CommonDialog+DialogForm");
            if (dialog == null) return false;
            ProgramRun.AllControls(dialog).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            ((Button)dialog.AcceptButton).PerformClick();
            return true;
        }

        // The message shown (frmMessage, or the MessageBox of WinSpreadProcess.StartForm) is read and answered on its own
        // thread (the workers show theirs from the progress form's thread); null while none is open.
        private static string PressMessage(bool yes = true)
        {
            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && (f is frmMessage || f.GetType().Name == "MessageBoxForm"));
            if (box == null) return null;
            string text = box is frmMessage
                ? ProgramRun.AllControls(box).OfType<Label>().First().Text
                : (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
            Button button = ProgramRun.AllControls(box).OfType<Button>().First(b => !(box is frmMessage) || b.Name == (yes ? "btnYes" : "btnNo") || b.Name == "btnOK");
            box.BeginInvoke((Action)button.PerformClick);
            return text;
        }

        private static bool ProgressOpen()
        {
            return Application.OpenForms.OfType<ProgressForm>().Any(f => f.Visible);
        }
    }
}
