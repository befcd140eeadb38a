using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using HTKK.Forms;
using HTKK.Tests.Support;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using Xunit;
using static HTKK.Tests.Declaration.Declaration01GTGTTests;

namespace HTKK.Tests.Help
{
    /// <summary>
    /// Trợ giúp as a user runs it from the main window: a sample schedule (102_x) is copied from InterfaceTemplates\excel
    /// to the temporary folder and handed to the system (xdg-open, here a stand-in script on PATH that records what it was
    /// given); a missing template gives message 0433. Hỗ trợ kê khai (104_1) opens and closes back to the main window.
    /// The layout's copy may hold the templates in InterfaceTemplates/Excel as well as /excel: under MONO_IOMAP a copy of
    /// the two folders merges them, and the program's File.Copy finds a template in either.
    /// </summary>
    public class HelpTests : IDisposable
    {
        /// <summary>
        /// Kept so that Dispose can restore it.
        /// </summary>
        private readonly string path = Environment.GetEnvironmentVariable("PATH");
        private readonly string bin, opened;

        public HelpTests()
        {
            bin = Path.Combine(Path.GetTempPath(), "htkk-xdg-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(bin);
            opened = Path.Combine(bin, "opened.txt");
            // The script appends its first argument to opened.txt, one line per call. Opened()
            // reads those lines back.
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" >> \"" + opened + "\"\n");
            // The script needs the execute bit to run as a command. WaitForExit ensures it has the
            // bit before the test starts.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("chmod", "+x " + Path.Combine(bin, "xdg-open")) { UseShellExecute = false }).WaitForExit();
            // Put first on PATH, so this xdg-open is found before any installed one. The variable
            // is process-wide until Dispose restores it.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PATH", path);
            Directory.Delete(bin, true);
        }

        [Fact]
        public void SampleScheduleIsCopiedToTheTemporaryFolderAndHandedToTheSystem()
        {
            string root = ProgramRun.NewLayout();
            string copy = Path.Combine(Path.GetTempPath(), "Bang_Ke_05_1_QTT.xls");
            // Removed first, so the byte comparison cannot pass on a copy left by an earlier run.
            File.Delete(copy);
            bool clicked = false;
            ProgramRun.RunMainWindow(Mst, main =>
            {
                if (!clicked) { clicked = true; ClickMenu(main, "102_4"); }
                // The run ends as soon as the script has recorded a call.
                return Opened().Length > 0;
            });

            Assert.Equal(new[] { copy }, Opened());
            // Single() requires the template in exactly one of the excel folders.
            Assert.Equal(File.ReadAllBytes(Templates(root, "Bang_Ke_05_1_QTT.xls").Single()), File.ReadAllBytes(copy));
        }

        [Fact]
        public void MissingTemplateGivesMessage0433AndHandsNothingOver()
        {
            string root = ProgramRun.NewLayout();
            // Deleted from every folder variant, so the program can find no copy.
            foreach (string template in Templates(root, "Bang_Ke_01NTNN.xls")) File.Delete(template);
            string message = null;
            int step = 0;
            ProgramRun.RunMainWindow(Mst, main =>
            {
                // Only a visible dialog counts.
                frmMessage dialog = Application.OpenForms.OfType<frmMessage>().FirstOrDefault(f => f.Visible);
                switch (step)
                {
                    case 0: step++; ClickMenu(main, "102_3"); break;
                    case 1:
                        if (dialog == null) break;
                        message = string.Join("\n", ProgramRun.AllControls(dialog).Select(c => c.Text));
                        // The click is posted with BeginInvoke, so it runs after this tick's
                        // handler has returned.
                        step++; dialog.BeginInvoke((Action)ProgramRun.AllControls(dialog).OfType<Button>().First(b => b.Visible).PerformClick); break;
                    case 2: return dialog == null;
                }
                return false;
            });

            Assert.Contains(HTKKFile.GetMessage("0433"), message);
            Assert.Empty(Opened());
        }

        [Fact]
        public void HoTroKeKhaiListsTheDeclarationsAndClosesBackToTheMainWindow()
        {
            ProgramRun.NewLayout();
            string[] rows = null;
            bool mainShown = false;
            int step = 0;
            ProgramRun.RunMainWindow(Mst, main =>
            {
                switch (step)
                {
                    case 0: step++; ClickMenu(main, "104_1"); break;
                    case 1:
                        frmHoTroKeKhai form = ProgramRun.Dialog<frmHoTroKeKhai>();
                        if (form == null) break;
                        // Each row as "name|version".
                        rows = ((ListView)form.Controls.Find("lvToKhai", true)[0]).Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text + "|" + i.SubItems[2].Text).ToArray();
                        step++; ProgramRun.Press(form, "btnDong"); break;
                    case 2:
                        if (ProgramRun.Dialog<frmHoTroKeKhai>() != null) break;
                        mainShown = main.Visible;
                        return true;
                }
                return false;
            });

            // The version listed for 01/GTGT is the VersionXML of menu 01.
            Assert.Contains("Tờ khai thuế GTGT khấu trừ (01/GTGT)|" + WinSettings.xmlDocMenu.SelectSingleNode("/Root/Menu[@ID='01']/@VersionXML").Value, rows);
            // The exit and guide entries of the menu are not declarations and must not be listed.
            Assert.DoesNotContain(rows, r => r.StartsWith("Thoát") || r.StartsWith("Hướng dẫn"));
            Assert.True(mainShown);
        }

        // The template in the layout's InterfaceTemplates\excel folder, whatever the case of the folder's name.
        private static string[] Templates(string root, string name)
        {
            // The names are compared in lower case, so "Excel" and "excel" both match.
            return Directory.GetDirectories(Path.Combine(root, "InterfaceTemplates"))
                .Where(d => Path.GetFileName(d).ToLowerInvariant() == "excel")
                .Select(d => Path.Combine(d, name)).Where(File.Exists).ToArray();
        }

        private string[] Opened()
        {
            return File.Exists(opened) ? File.ReadAllLines(opened) : new string[0];
        }
    }
}
