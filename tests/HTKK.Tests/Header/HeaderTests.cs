using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using HTKK.Tests.Support;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using Xunit;
using static HTKK.Tests.Declaration.Declaration01GTGTTests;

namespace HTKK.Tests.Header
{
    /// <summary>
    /// Hệ thống → Thông tin doanh nghiệp (menu 100_1) as a user runs it: frmFormStart with a new tax code, the main window's
    /// menu opens the header form (frmWinToKhai on HEADER.xls), the cells are typed and the catalogue combos chosen,
    /// "Ghi" writes DataFiles\&lt;mst&gt;\Header.xml and "Đóng" returns to the main window showing "mst : name"; an incomplete
    /// header is refused by "Kiểm tra" and "Ghi". Dialogs are answered by the test's timer.
    /// </summary>
    public class HeaderTests
    {
        private const string Name = "Công ty TNHH Hoa Sen";
        /// <summary>
        /// Zero-based column index: A = 0, so T = 19.
        /// </summary>
        private const int ColT = 19; // input column T

        [Fact]
        public void TheSavedHeaderShowsInTheStatusBarAndIsLoadedAgain()
        {
            string root = ProgramRun.NewLayout();
            string saved = null, status = null;
            int step = 0;
            // The lambda runs on every tick. step moves on only once the awaited dialog or window
            // state is present, so each case may span many ticks.
            RunHeaderForm((main, form) =>
            {
                switch (step)
                {
                    case 0: step++; Fill(form, Name, ""); Press(form, "cmdSave"); break;
                    // A null result means no dialog has appeared yet, and the case is tried again
                    // on the next tick.
                    case 1: if ((saved = PressMessage("btnOK")) != null) step++; break;
                    // Đóng is pressed only after the message has closed, not while the modal
                    // dialog is still up.
                    case 2: if (ProgramRun.Dialog<frmMessage>() == null) { step++; Press(form, "cmdExit"); } break;
                    case 3:
                        // The status bar is read only once the header form is hidden and the main
                        // window is showing again.
                        if (form.Visible || !main.Visible) break;
                        status = main.toolStripStatusMST.Text;
                        return true;
                }
                return false;
            });

            Assert.Equal(HTKKFile.GetMessage("0002"), saved);
            Assert.True(File.Exists(Path.Combine(root, "DataFiles", Mst, "Header.xml")));
            Assert.Equal(Mst + " : " + Name, status);
            // What the next start (frmFormStart) loads for this tax code.
            HTKKHeaderInfo header = null;
            HTKKFactory.GetInstanceHTKKHeader().SetPropertyHeader(ref header, Mst);
            // The combo choices come back as the province's name plus the codes the program stored
            // for the chosen items.
            Assert.Equal(new[] { Name, "Thành phố Hà Nội", "101", "10105", "10100", "10105" },
                         new[] { header.tenNNT, header.tenTinhNNT, header.maTinhNNT, header.maHuyenNNT, header.maCQTCapCuc, header.maCQTNoiNop });
            Assert.True(GeneralFunctions.CheckThongTinNNT(header));
        }

        [Fact]
        public void AnEmptyNameAndAMalformedAgentTaxCodeAreRefused()
        {
            string root = ProgramRun.NewLayout();
            string checkMessage = null, saveQuestion = null, nameNote = null, agentNote = null;
            Color nameColor = Color.Empty;
            int step = 0;
            RunHeaderForm((main, form) =>
            {
                // Read again on every tick, since the form's sheet is used from within the steps.
                SheetView sv = Spread(form).Sheets[0];
                switch (step)
                {
                    // The empty name and this agent tax code are the two faults the checks below
                    // expect.
                    case 0: step++; Fill(form, "", "0100109107"); Press(form, "cmdKiemTra"); break;
                    case 1:
                        if ((checkMessage = PressMessage("btnOK")) == null) break;
                        // Kiểm tra marks a faulty cell pink and adds a note to it. Row 2 holds the
                        // name and row 19 the agent's tax code.
                        nameColor = sv.Cells[2, ColT].BackColor;
                        nameNote = sv.Cells[2, ColT].Note;
                        agentNote = sv.Cells[19, ColT].Note;
                        step++; break;
                    case 2: if (ProgramRun.Dialog<frmMessage>() == null) { step++; Press(form, "cmdSave"); } break;
                    // Ghi on a faulty header asks message 0015; answering No saves nothing.
                    case 3: if ((saveQuestion = PressMessage("btnNo")) != null) step++; break;
                    case 4: if (ProgramRun.Dialog<frmMessage>() == null) { step++; Press(form, "cmdExit"); } break;
                    case 5: return !form.Visible; // nothing saved: the empty tax code folder is removed and frmFormStart shown
                }
                return false;
            });

            Assert.Equal(HTKKFile.GetMessage("0158"), checkMessage);
            Assert.Equal(Color.Pink, nameColor);
            Assert.Contains(HTKKFile.GetMessage("0359"), nameNote);
            Assert.Contains(HTKKFile.GetMessage("0047"), agentNote);
            Assert.Equal(HTKKFile.GetMessage("0015"), saveQuestion);
            Assert.False(File.Exists(Path.Combine(root, "DataFiles", Mst, "Header.xml")));
            // The header held in memory must still fail the check.
            Assert.False(GeneralFunctions.CheckThongTinNNT(WinSettings.HTKKHeaderInfo));
        }

        // frmFormStart with the new tax code, the main window, menu 100_1; then step(main, header form) on every tick.
        private static void RunHeaderForm(Func<frmHTKKSystems, frmWinToKhai, bool> step)
        {
            // Cleared first, so that the wait below sees only a header form opened by this run.
            WinSettings.myWinToKhai = null;
            bool clicked = false;
            try
            {
                ProgramRun.RunMainWindow(Mst, main =>
                {
                    // The menu is clicked on the first tick only; later ticks wait for the form to
                    // appear.
                    if (!clicked) { clicked = true; ClickMenu(main, "100_1"); return false; }
                    return WinSettings.myWinToKhai != null && step(main, WinSettings.myWinToKhai);
                });
            }
            finally
            {
                WinSettings.myWinToKhai = null; // the windows are gone: what runs next starts without them, as the program does
            }
        }

        // Types the header as a user does: texts into the cells, the catalogue items chosen in the combos (ComboCloseUp).
        private static void Fill(frmWinToKhai form, string name, string agentMst)
        {
            SheetView sv = Spread(form).Sheets[0];
            // The tax code entered in frmFormStart is already in row 1.
            Assert.Equal(Mst, sv.Cells[1, ColT].Text);
            sv.Cells[2, ColT].Text = name;
            sv.Cells[3, ColT].Text = "Số 12 phố Tràng Tiền";
            Choose(form, 5, "Thành phố Hà Nội");
            Choose(form, 6, "Quận Hoàn Kiếm");
            Choose(form, 13, "101 - Cục Thuế Thành phố Hà Nội");
            Choose(form, 14, "Chi cục Thuế Quận Hoàn Kiếm");
            sv.Cells[19, ColT].Text = agentMst;
        }

        private static void Choose(frmWinToKhai form, int row, string item)
        {
            FpSpread spread = Spread(form);
            // The cell is made active before its text is set and the close-up handler is called
            // with its row and column, as when the user drops the combo down on it.
            spread.ActiveSheet.SetActiveCell(row, ColT);
            spread.ActiveSheet.Cells[row, ColT].Text = item;
            typeof(frmWinToKhai).GetMethod("winFpSpread_ComboCloseUp", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(form, new object[] { spread, new EditorNotifyEventArgs(null, row, ColT) });
        }
    }
}
