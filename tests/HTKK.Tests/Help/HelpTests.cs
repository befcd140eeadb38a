using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using HTKK.Forms;
using HTKK.Tests.Support;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using Xunit;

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
        private const string Mst = "0100109106";
        private readonly string path = Environment.GetEnvironmentVariable("PATH");
        private readonly string bin, opened;

        public HelpTests()
        {
            bin = Path.Combine(Path.GetTempPath(), "htkk-xdg-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(bin);
            opened = Path.Combine(bin, "opened.txt");
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" >> \"" + opened + "\"\n");
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("chmod", "+x " + Path.Combine(bin, "xdg-open")) { UseShellExecute = false }).WaitForExit();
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
            File.Delete(copy);
            bool clicked = false;
            RunMainWindow(main =>
            {
                if (!clicked) { clicked = true; ClickMenu(main, "102_4"); }
                return Opened().Length > 0;
            });

            Assert.Equal(new[] { copy }, Opened());
            Assert.Equal(File.ReadAllBytes(Templates(root, "Bang_Ke_05_1_QTT.xls").Single()), File.ReadAllBytes(copy));
        }

        [Fact]
        public void MissingTemplateGivesMessage0433AndHandsNothingOver()
        {
            string root = ProgramRun.NewLayout();
            foreach (string template in Templates(root, "Bang_Ke_01NTNN.xls")) File.Delete(template);
            string message = null;
            int step = 0;
            RunMainWindow(main =>
            {
                frmMessage dialog = Application.OpenForms.OfType<frmMessage>().FirstOrDefault(f => f.Visible);
                switch (step)
                {
                    case 0: step++; ClickMenu(main, "102_3"); break;
                    case 1:
                        if (dialog == null) break;
                        message = string.Join("\n", ProgramRun.AllControls(dialog).Select(c => c.Text));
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
            RunMainWindow(main =>
            {
                switch (step)
                {
                    case 0: step++; ClickMenu(main, "104_1"); break;
                    case 1:
                        frmHoTroKeKhai form = ProgramRun.Dialog<frmHoTroKeKhai>();
                        if (form == null) break;
                        rows = ((ListView)form.Controls.Find("lvToKhai", true)[0]).Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text + "|" + i.SubItems[2].Text).ToArray();
                        step++; ProgramRun.Press(form, "btnDong"); break;
                    case 2:
                        if (ProgramRun.Dialog<frmHoTroKeKhai>() != null) break;
                        mainShown = main.Visible;
                        return true;
                }
                return false;
            });

            Assert.Contains("Tờ khai thuế GTGT khấu trừ (01/GTGT)|" + WinSettings.xmlDocMenu.SelectSingleNode("/Root/Menu[@ID='01']/@VersionXML").Value, rows);
            Assert.DoesNotContain(rows, r => r.StartsWith("Thoát") || r.StartsWith("Hướng dẫn"));
            Assert.True(mainShown);
        }

        // The template in the layout's InterfaceTemplates\excel folder, whatever the case of the folder's name.
        private static string[] Templates(string root, string name)
        {
            return Directory.GetDirectories(Path.Combine(root, "InterfaceTemplates"))
                .Where(d => Path.GetFileName(d).ToLowerInvariant() == "excel")
                .Select(d => Path.Combine(d, name)).Where(File.Exists).ToArray();
        }

        private string[] Opened()
        {
            return File.Exists(opened) ? File.ReadAllLines(opened) : new string[0];
        }

        // frmFormStart with the tax code typed in and "Đồng ý" pressed, then step(main window) on each tick until true.
        private static void RunMainWindow(Func<frmHTKKSystems, bool> step)
        {
            frmFormStart start = null;
            bool started = false;
            try
            {
                ProgramRun.Run(() => start = new frmFormStart(), () =>
                {
                    if (!started)
                    {
                        started = true;
                        ((ComboBox)start.Controls.Find("cboMST", true)[0]).Text = Mst;
                        start.BeginInvoke((Action)((Button)start.Controls.Find("btnDongY", true)[0]).PerformClick);
                        return false;
                    }
                    frmHTKKSystems main = WinSettings.myHTKKSystems;
                    return main != null && main.Visible && step(main);
                }, 30);
            }
            finally
            {
                WinSettings.myHTKKSystems = null; // closed with the loop: the next start must not take it for a running program
            }
        }

        // The user clicks the item's row in the menu tree; the handler runs in the message loop (its dialogs are modal).
        private static void ClickMenu(frmHTKKSystems main, string id)
        {
            var menu = (FpSpread)main.Controls.Find("winSpMenu", true)[0];
            int colId = HTKKFile.ColumnLettersToIndex("F") - 1;
            int row = Enumerable.Range(0, menu.Sheets[0].RowCount).First(r => menu.Sheets[0].Cells[r, colId].Text == id);
            MethodInfo click = typeof(frmHTKKSystems).GetMethod("winSpMenu_CellClick", BindingFlags.Instance | BindingFlags.NonPublic);
            main.BeginInvoke((Action)(() => click.Invoke(main, new object[] { menu, new CellClickEventArgs(row, 3, 0, 0, MouseButtons.Left, false, false) })));
        }
    }
}
