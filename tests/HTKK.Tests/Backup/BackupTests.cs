/*
 * Drives the backup, restore and old-data conversion menu items of the main window the way a user
 * would, then checks the files they leave behind. Each test first writes declarations with
 * SaveDeclaration, then runs ProgramRun.RunMainWindow with a callback that is called on every tick
 * until it returns true. The callback uses an int step as a small state machine: it moves to the
 * next step only once the window or box it waits for is there, and otherwise tries again on the
 * next tick. Helpers such as Mst, ClickMenu, Press, Handler, Text and Spread come from
 * Declaration01GTGTTests through the using static. PressMessage and ProgressOpen here read and
 * answer dialogs and the progress form.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using HTKK.Tests.Support;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using Xunit;
using static HTKK.Tests.Declaration.Declaration01GTGTTests;

namespace HTKK.Tests.Backup
{
    /// <summary>
    /// Hệ thống → Sao lưu (100_2), Phục hồi (100_3), Chuyển đổi dữ liệu phiên bản cũ (100_12) as a user runs them from the
    /// main window: the file dialog (Mono's, answered by the test's timer), the progress form, the zip, the program's message
    /// (frmMessage; a failed restore ends in WinSpreadProcess.StartForm's "Exception:" box); the converted file opened by menu 01.
    /// </summary>
    public class BackupTests
    {
        /// <summary>
        /// A second taxpayer. The main window runs under Mst, so this taxpayer's files change only
        /// through the backup and the restore.
        /// </summary>
        private const string MstB = "0301234562";
        /// <summary>
        /// The same name the 01/GTGT editor gives a 06/2021 declaration (MainFile in
        /// Declaration01GTGTTests). The conversion test expects its output under this name too.
        /// </summary>
        private const string Declaration = "01_GTGT_00_062021_250.xml";

        [Fact]
        public void BackupThenRestoreBringsBackADeletedDeclaration()
        {
            // Mst gets only a header with K_20 = 1000. This lets the last assertion show that the
            // restore left the other taxpayer's data as it was.
            string root = ProgramRun.NewLayout();
            SaveDeclaration(Mst, "Header.xml", "Công ty A", "1000");
            SaveDeclaration(MstB, "Header.xml", "Công ty B", "0");
            SaveDeclaration(MstB, Declaration, "Công ty B", "2500000");
            // The backup is written to zip and later read back from it. The deleted path is the
            // one declaration the test removes between the backup and the restore.
            string zip = Path.Combine(root, "Backup.zip"), deleted = Path.Combine(root, "DataFiles", MstB, Declaration);
            string backupMessage = null, restoreMessage = null;

            // Each case either waits (break with step unchanged) or does its action and advances.
            // ClickMenu and the box clicks are queued with BeginInvoke, so their effect shows only
            // on a later tick.
            int step = 0;
            ProgramRun.RunMainWindow(Mst, main =>
            {
                switch (step)
                {
                    case 0: step++; ClickMenu(main, "100_2"); break;
                    // Stays in this step until ProgramRun.AnswerFileDialog gives non-null for the
                    // zip path.
                    case 1: if (ProgramRun.AnswerFileDialog(zip) != null) step++; break;
                    // The text of the box is kept for the assertions. PressMessage() answers yes,
                    // or the only button.
                    case 2: if ((backupMessage = PressMessage()) != null) step++; break;
                    case 3:
                        // The declaration is deleted only after the backup's progress form has
                        // closed, so the deletion cannot happen while the backup is still running.
                        if (ProgressOpen()) break;
                        File.Delete(deleted);
                        step++; ClickMenu(main, "100_3"); break;
                    case 4: if (ProgramRun.AnswerFileDialog(zip) != null) step++; break;
                    case 5: if ((restoreMessage = PressMessage()) != null) step++; break;
                    // The run ends once the restore's progress form is gone, so the restored files
                    // are in place before the assertions read them.
                    case 6: return !ProgressOpen();
                }
                return false;
            });

            // Message codes are looked up through HTKKFile.GetMessage, so the check follows the
            // program's own text for 0007 (backup) and 0008 (restore).
            Assert.Equal(HTKKFile.GetMessage("0007"), backupMessage);
            Assert.Equal(HTKKFile.GetMessage("0008"), restoreMessage);
            Assert.True(File.Exists(deleted), "the restore did not bring the declaration back");
            // Both cells come back with the values SaveDeclaration wrote for the second taxpayer:
            // 2500000 in K_20 and the name in E_8.
            Assert.Equal("2500000", HTKKFile.GetValueByAttributes(deleted, "/Sections/Section/Cells/Cell[@CellID='K_20']"));
            Assert.Equal("Công ty B", HTKKFile.GetValueByAttributes(deleted, "/Sections/Section/Cells/Cell[@CellID='E_8']"));
            Assert.Equal("1000", HTKKFile.GetValueByAttributes(Path.Combine(root, "DataFiles", Mst, "Header.xml"), "/Sections/Section/Cells/Cell[@CellID='K_20']"));
        }

        [Fact]
        public void RestoreRefusesADamagedZipWithTheProgramsMessage()
        {
            string root = ProgramRun.NewLayout();
            SaveDeclaration(Mst, Declaration, "Công ty A", "1000");
            string zip = Path.Combine(root, "Backup.zip");
            // The zip is built directly with Ionic.Zip from the DataFiles folder, holding K_20 =
            // 1000. It is then cut to half its bytes.
            using (var z = new Ionic.Zip.ZipFile()) { z.AddDirectory(Path.Combine(root, "DataFiles")); z.Save(zip); }
            byte[] bytes = File.ReadAllBytes(zip);
            File.WriteAllBytes(zip, bytes.Take(bytes.Length / 2).ToArray()); // a copy broken off half way
            // The value is changed after the zip was made. If the restore had written even part of
            // the zip's copy (1000) before failing, the last assertion would catch it.
            SaveDeclaration(Mst, Declaration, "Công ty A", "2000");
            string refusal = null;

            int step = 0;
            ProgramRun.RunMainWindow(Mst, main =>
            {
                switch (step)
                {
                    case 0: step++; ClickMenu(main, "100_3"); break;
                    case 1: if (ProgramRun.AnswerFileDialog(zip) != null) step++; break;
                    case 2: if ((refusal = PressMessage()) != null) step++; break;
                    // The run ends once the box is answered and no progress form is visible.
                    case 3: return !ProgressOpen();
                }
                return false;
            });

            Assert.NotNull(refusal);
            // A failed restore is reported with a text beginning "Exception:", not with the
            // success message 0008.
            Assert.StartsWith("Exception:", refusal);
            Assert.DoesNotContain(HTKKFile.GetMessage("0008"), refusal);
            Assert.Equal("2000", HTKKFile.GetValueByAttributes(Path.Combine(root, "DataFiles", Mst, Declaration), "/Sections/Section/Cells/Cell[@CellID='K_20']"));
        }

        [Fact]
        public void AnOldBackupConvertsIntoADeclarationTheEditorOpens()
        {
            // The complete header is needed because the converted declaration is later opened
            // through menu 01 and its period form.
            string root = NewLayoutWithHeader();
            // An old (VB6) backup: <mst>\<data file>_<period>.xml without the version, cells by CellID with their Value;
            // and a declaration the new program no longer has.
            string zip = Path.Combine(root, "HTKK_old.zip");
            using (var z = new Ionic.Zip.ZipFile())
            {
                // The entry name lacks the _250 suffix the program's own files carry. The test
                // expects the converted file with that suffix, and its three cells shown in the
                // editor.
                z.AddEntry(Mst + "/01_GTGT_00_062021.xml", "<Sections><Section Dynamic=\"0\"><Cells>" +
                    "<Cell CellID=\"F_13\" Value=\"1500000\" /><Cell CellID=\"D_16\" Value=\"20000000\" /><Cell CellID=\"F_16\" Value=\"2000000\" />" +
                    "</Cells></Section></Sections>");
                // This declaration has no counterpart in the program. The test expects its name in
                // log_convert.txt.
                z.AddEntry(Mst + "/02_TNDN_2019.xml", "<Sections><Section Dynamic=\"0\"><Cells><Cell CellID=\"F_13\" Value=\"1\" /></Cells></Section></Sections>");
                z.Save(zip);
            }
            string question = null;
            string[] shown = null;
            // The system's opener (xdg-open) stands in as a script on PATH that notes the file it was handed.
            string path = Environment.GetEnvironmentVariable("PATH"), opened = Path.Combine(root, "opened.txt");
            // The script appends its first argument as one line to opened.txt. The test later
            // expects exactly one line: the full path of the conversion log.
            File.WriteAllText(Path.Combine(root, "xdg-open"), "#!/bin/sh\necho \"$1\" >> \"" + opened + "\"\n");
            // The script must be executable before it is put on PATH. WaitForExit makes sure chmod
            // has finished first.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("chmod", "+x " + Path.Combine(root, "xdg-open")) { UseShellExecute = false }).WaitForExit();
            // The folder goes first on PATH so this script is found before any system opener. ':'
            // is the Unix path separator.
            Environment.SetEnvironmentVariable("PATH", root + ":" + path);

            int step = 0;
            // Step 5 waits on WinSettings.myWinToKhai, so a value left by an earlier test must not
            // count as this test's editor.
            WinSettings.myWinToKhai = null;
            try
            {
                ProgramRun.RunMainWindow(Mst, main =>
                {
                    switch (step)
                    {
                        case 0: step++; ClickMenu(main, "100_12"); break;
                        case 1: if (ProgramRun.AnswerFileDialog(zip) != null) step++; break;
                        case 2: if ((question = PressMessage()) != null) step++; break; // "see the log?" — Đồng ý
                        case 3:
                            // Menu 01 is clicked only after the conversion's progress form has
                            // closed, so the converted declaration exists when the editor loads.
                            if (ProgressOpen()) break;
                            step++; ClickMenu(main, "01"); break;
                        case 4: // the period form: Tháng 06, Năm 2021, ngành nghề as offered, "Đồng ý"
                            // Setting the masked boxes' Text does not raise Leave, so each Leave
                            // handler is called directly through Handler, as the cursor leaving
                            // the box would.
                            frmHTKKPeriod period = Application.OpenForms.OfType<frmHTKKPeriod>().FirstOrDefault(f => f.Visible);
                            if (period == null) break;
                            ((MaskedTextBox)period.Controls.Find("mskMonth", true)[0]).Text = "06";
                            Handler(period, "mskMonth_Leave");
                            ((MaskedTextBox)period.Controls.Find("mskYear", true)[0]).Text = "2021";
                            Handler(period, "mskYear_Leave");
                            Press(period, "btnDongY");
                            step++; break;
                        case 5:
                            if (WinSettings.myWinToKhai == null || !WinSettings.myWinToKhai.Visible) break;
                            // The editor shows money with '.' as the thousands separator, so a
                            // file value of 1500000 reads "1.500.000".
                            shown = new[] { "F_13", "D_16", "F_16" }.Select(id => Text(Spread(WinSettings.myWinToKhai), 0, id)).ToArray();
                            Press(WinSettings.myWinToKhai, "cmdExit");
                            step++; break;
                        case 6:
                            PressMessage(); // closing without saving: "Có"
                            // The run ends once the editor is hidden after the close was
                            // confirmed.
                            return !WinSettings.myWinToKhai.Visible;
                    }
                    return false;
                });
            }
            finally
            {
                // PATH and the static editor reference are reset even when the run throws, so
                // later tests neither find the script nor see this editor.
                Environment.SetEnvironmentVariable("PATH", path);
                WinSettings.myWinToKhai = null;
            }

            string log = Path.Combine(root, "DataFiles", Mst, "log_convert.txt");
            Assert.Equal(HTKKFile.GetMessage("0457"), question);
            Assert.Contains("02_TNDN_2019", File.ReadAllText(log));
            // Only one call to the opener is expected, and it gets the log's full path: the yes
            // answer to the 0457 question opens the log.
            Assert.Equal(new[] { Path.GetFullPath(log) }, File.ReadAllLines(opened));
            Assert.True(File.Exists(Path.Combine(root, "DataFiles", Mst, "01_GTGT_00_062021_250.xml")), "no converted declaration");
            // The conversion must remove its DataFilesOld working folder once it is done.
            Assert.False(Directory.Exists(Path.Combine(root, "DataFilesOld")), "the temporary folder was left");
            Assert.Equal(new[] { "1.500.000", "20.000.000", "2.000.000" }, shown); // [22], [23], [24] in the editor
        }

        // A declaration as the program saves it: the Sections file in DataFiles\<mst>\, values in the Cell@Value of its cells.
        private static void SaveDeclaration(string mst, string fileName, string name, string amount)
        {
            // Files are written under HTKKConfig.DATAFILES, and the assertions read them back from
            // root's DataFiles. The Version attribute takes HTKKConfig.VERSION.
            string folder = Path.Combine(HTKKConfig.DATAFILES, mst);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, fileName),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Sections Version=\"" + HTKKConfig.VERSION + "\">\n  <Section Dynamic=\"0\">\n    <Cells>\n" +
                "      <Cell CellID=\"E_8\" CellID2=\"E_8\" Path=\"HSoThueDTu/HSoKhaiThue/TTinChung/NNT/tenNNT\" Value=\"" + name + "\" Controltype=\"1\" />\n" +
                "      <Cell CellID=\"K_20\" CellID2=\"K_20\" Path=\"HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/ct21\" Value=\"" + amount + "\" Controltype=\"4\" />\n" +
                "    </Cells>\n  </Section>\n</Sections>\n");
        }

        // The message shown (frmMessage, or the MessageBox of WinSpreadProcess.StartForm) is read and answered on its own
        // thread (the workers show theirs from the progress form's thread); null while none is open.
        private static string PressMessage(bool yes = true)
        {
            // Two kinds of box are accepted: the program's frmMessage, and Mono's MessageBoxForm,
            // matched by type name because its type is not public.
            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && (f is frmMessage || f.GetType().Name == "MessageBoxForm"));
            if (box == null) return null;
            string text = box is frmMessage
                ? ProgramRun.AllControls(box).OfType<Label>().First().Text
                : (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
            // On Mono's box the first button is taken. On frmMessage it is btnYes or btnNo as
            // asked, or btnOK. First throws if none of these is present.
            Button button = ProgramRun.AllControls(box).OfType<Button>().First(b => !(box is frmMessage) || b.Name == (yes ? "btnYes" : "btnNo") || b.Name == "btnOK");
            // The click is queued on the box's own thread and runs after this returns, so the text
            // is read while the box is still open.
            box.BeginInvoke((Action)button.PerformClick);
            return text;
        }

        private static bool ProgressOpen()
        {
            // True while any ProgressForm is visible. The tests use it to wait for the background
            // work of backup, restore or conversion to finish.
            return Application.OpenForms.OfType<ProgressForm>().Any(f => f.Visible);
        }
    }
}
