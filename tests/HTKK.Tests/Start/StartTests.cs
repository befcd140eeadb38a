/*
 * Walks through the first start as a user would and records what the program shows. frmFormStart
 * runs in its own message loop on an STA thread, and a 200 ms timer stands in for the user. On
 * each tick the timer first answers any visible frmMessage and keeps its text. Otherwise it moves
 * a step counter forward: enter the refused code, enter the new code once the refusal has been
 * seen, inspect the main window, then click 100_4. Results are only stored in locals on the UI
 * thread and are asserted after the join, so a failed assertion never runs inside the message
 * loop.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using HTKK.Forms;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using Xunit;

namespace HTKK.Tests.Start
{
    /// <summary>
    /// The start as the program runs it (under Xvfb): frmFormStart refuses a malformed tax code with the program's
    /// message, a new code opens the main window with the menu tree and "mst : name" in the status bar, a group row
    /// expands on click, and "Thoát" (100_4) ends the message loop. Dialogs are answered by a timer of the test.
    /// </summary>
    public class StartTests
    {
        private const string BadMst = "0100109107", NewMst = "0100109106";

        [Fact]
        public void NewTaxCodeOpensTheMainWindowAndThoatEndsTheProgram()
        {
            // NewLayout makes the copy's Project folder the working directory, so the relative
            // "../DataFiles/<mst>" below resolves inside that copy.
            Support.ProgramRun.NewLayout();
            // These statics outlive each run; clearing them makes frmFormStart act as on a first
            // start, with no main window already running.
            WinSettings.myHTKKSystems = null;
            WinSettings.chuyenMSTKhac = false;
            string folder = Path.Combine("..", "DataFiles", NewMst);
            // Deleting the folder first means folderMade can only be true if this run created it.
            if (Directory.Exists(folder)) Directory.Delete(folder, true);

            string refusal = null, status = null;
            bool folderMade = false, hiddenBefore = false, shownAfter = false, loopEnded = false;
            Exception error = null;

            var ui = new Thread(() =>
            {
                try
                {
                    var start = new frmFormStart();
                    var cbo = (ComboBox)start.Controls.Find("cboMST", true)[0];
                    var ok = (Button)start.Controls.Find("btnDongY", true)[0];
                    int step = 0;
                    var timer = new System.Windows.Forms.Timer { Interval = 200 };
                    timer.Tick += (s, e) =>
                    {
                        // Dialogs are checked before any step, so a modal message is closed before
                        // the next action. The message's text is the text of all its nested
                        // controls joined together.
                        Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is frmMessage && f.Visible);
                        if (dialog != null)
                        {
                            refusal = string.Join("\n", AllControls(dialog).Select(c => c.Text));
                            AllControls(dialog).OfType<Button>().First().PerformClick();
                            return;
                        }
                        if (step == 0)
                        {
                            // BeginInvoke lets this tick return first; the click, and any modal
                            // message it raises, then runs from the message queue instead of
                            // inside the timer handler.
                            step = 1; cbo.Text = BadMst; start.BeginInvoke((Action)ok.PerformClick);
                        }
                        else if (step == 1 && refusal != null)
                        {
                            step = 2; cbo.Text = NewMst; start.BeginInvoke((Action)ok.PerformClick);
                        }
                        else if (step == 2 && WinSettings.myHTKKSystems != null && WinSettings.myHTKKSystems.Visible)
                        {
                            // Moving to step 3 makes every later tick a no-op.
                            step = 3;
                            frmHTKKSystems main = WinSettings.myHTKKSystems;
                            status = main.toolStripStatusMST.Text;
                            folderMade = Directory.Exists(folder);
                            var menu = (FpSpread)main.Controls.Find("winSpMenu", true)[0];
                            int colId = HTKKFile.ColumnLettersToIndex("F") - 1;
                            // Finds the first row whose column F holds the id; First throws if the
                            // id is missing, and the catch records that as error.
                            int Row(string id) => Enumerable.Range(0, menu.Sheets[0].RowCount).First(r => menu.Sheets[0].Cells[r, colId].Text == id);
                            hiddenBefore = !menu.Sheets[0].Rows[Row("100_4")].Visible;
                            Click(main, menu, Row("100"));
                            shownAfter = menu.Sheets[0].Rows[Row("100_4")].Visible;
                            // The timer stops before the 100_4 click because that click is
                            // expected to end the message loop; loopEnded is set only if
                            // Application.Run returns.
                            timer.Stop();
                            Click(main, menu, Row("100_4"));
                        }
                    };
                    start.Shown += (s, e) => timer.Start(); // Mono's timers need this thread's message queue
                    Application.Run(start);
                    loopEnded = true;
                }
                catch (Exception ex) { error = ex; }
            });
            // Windows Forms needs an STA thread. As a background thread, a loop that hangs past
            // the Join timeout does not keep the test process alive.
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            bool finished = ui.Join(TimeSpan.FromSeconds(90));
            try
            {
                Assert.True(finished, "the program did not end");
                Assert.Null(error);
                Assert.Contains(HTKKFile.GetMessage("0047"), refusal);
                Assert.StartsWith(NewMst + " : ", status);
                Assert.True(folderMade);
                Assert.True(hiddenBefore && shownAfter, "clicking Hệ thống did not expand it");
                Assert.True(loopEnded);
            }
            finally
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Calls the form's private cell-click handler through reflection, as a left click on
        /// column 3 of the given row. If the handler were renamed, GetMethod would return null and
        /// Invoke would throw.
        /// </summary>
        private static void Click(frmHTKKSystems main, FpSpread menu, int row)
        {
            typeof(frmHTKKSystems).GetMethod("winSpMenu_CellClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(main, new object[] { menu, new CellClickEventArgs(row, 3, 0, 0, MouseButtons.Left, false, false) });
        }

        /// <summary>
        /// Depth-first: each control comes before its descendants, so controls nested in panels are
        /// included.
        /// </summary>
        private static Control[] AllControls(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c))).ToArray();
        }
    }
}
