/*
 * Drives supplementary 01/GTGT declarations end to end through the program's own windows, using
 * helpers imported from Declaration01GTGTTests. NewLayoutWithOriginal first saves an original for
 * 06/2021 through the editor. OpenPeriod starts the main window, opens menu 01 and fills the
 * period form for a supplement. Run builds on it: it waits for WinSettings.myWinToKhai, calls the
 * test's editor step on every tick until that step returns true, then answers leftover dialogs and
 * exits the editor. Each test keeps a step counter in its callback, so one timer tick performs at
 * most one action.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using HTKK.Tests.Support;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using Xunit;
using static HTKK.Tests.Declaration.Declaration01GTGTTests;

namespace HTKK.Tests.Supplement
{
    /// <summary>
    /// A supplementary 01/GTGT (menu 01, KieuKHBS 2) as a user makes it: the period form with "Bổ sung", its number and
    /// date, then the editor on the saved declaration with sheet 01/KHBS, where "Tổng hợp KHBS" lists the indicators that
    /// differ from the previous declaration (MapMCT.xml), the days late and the late-payment interest, and "Ghi" writes
    /// bs&lt;n&gt;_… beside the original. Dialogs are answered by the test's timer.
    /// </summary>
    public class SupplementTests
    {
        [Fact]
        public void TheSummaryListsTheRaisedAndTheLoweredIndicatorsWithTheDaysLateAndIsSavedBesideTheOriginal()
        {
            // The original holds [31] 1.000.000 and [33] 8.000.000, which are the values the
            // supplement's changes are compared against.
            string root = NewLayoutWithOriginal();
            string summaryMessage = null, saveMessage = null;
            string[][] increases = null, decreases = null;
            string[] total = null, late = null;
            int step = 0;
            Run("1", "15/09/2021", (form, spread) =>
            {
                switch (step)
                {
                    case 0:
                        step++;
                        Type(form, 0, "F_22", "500000");   // [31] lowered from 1.000.000
                        Type(form, 0, "F_23", "9000000");  // [33] raised from 8.000.000
                        Press(form, "btnTongHopKHBS");
                        break;
                    case 1:
                        // A null from PressMessage leaves step at 1, so the next tick tries again
                        // until the summary message appears.
                        if ((summaryMessage = PressMessage("btnOK")) == null) break;
                        step++;
                        // The KHBS sheet is taken as the second-to-last sheet of the spread, and
                        // its table layout from the last SheetInfo.
                        int khbs = spread.Sheets.Count - 2;
                        HTKKCMCSheetInfo info = WinSettings.ToKhaiInfo.SheetInfos.Last();
                        increases = Rows(spread, khbs, info.Tables[0]);
                        decreases = Rows(spread, khbs, info.Tables[1]);
                        // iii is the first row after the decrease table. With its single asserted
                        // row, iii is the template start plus 1. The totals are on row iii, the
                        // days late on iii+3, and the interest on iii+4.
                        int iii = info.Tables[1].Location.DataLocationTemplateRowStart + info.Tables[1].RowsValues.Count;
                        total = new[] { "C", "D", "E", "F" }.Select(c => Text(spread, khbs, c + "_" + iii)).ToArray();
                        late = new[] { Text(spread, khbs, "D_" + (iii + 3)), Text(spread, khbs, "D_" + (iii + 4)), Cell(spread, khbs, "BE_" + (iii + 4)).Formula };
                        Press(form, "cmdSave");
                        break;
                    // Returning true hands control back to Run, which closes the editor without
                    // saving again.
                    case 2: if ((saveMessage = PressMessage("btnOK")) != null) return true; break;
                }
                return false;
            });

            Assert.Equal(HTKKFile.GetMessage("0222"), summaryMessage);
            Assert.Equal(HTKKFile.GetMessage("0002"), saveMessage);
            // I (tax payable up): [33] and what follows from it; II (down): [31]. Code, declared, adjusted, difference.
            Assert.Equal(new[] { "28", "33", "35", "36", "40a", "40" }, increases.Select(r => r[1]).ToArray());
            // increases[1] is the [33] row; Skip(1) drops its STT column.
            Assert.Equal(new[] { "33", "8.000.000", "9.000.000", "1.000.000" }, increases[1].Skip(1).ToArray());
            // The decrease table has exactly one row, and its difference is shown in parentheses
            // as a negative.
            Assert.Equal(new[] { new[] { "1", "31", "1.000.000", "500.000", "(500.000)" } }, decreases);
            Assert.Equal(new[] { "[40]", "9.000.000", "9.500.000", "500.000" }, total);
            // Due 20/07/2021, supplement of 15/09/2021: 57 days, interest 0,03 %/day on the 500.000 of tax added.
            Assert.Equal(new[] { "57", "8.550" }, late.Take(2).ToArray());
            // The interest cell is a formula that multiplies the 57 days by cell BH.
            Assert.Contains("57*BH", late[2]);
            // The original stays untouched. The supplement and its KHBS are saved beside it with
            // the bs1_ prefix taken from supplement number 1.
            foreach (string file in new[] { "01_GTGT_00_062021_250.xml", "bs1_01_GTGT_00_062021_250.xml", "bs1_KHBS_01_GTGT_00_062021_250.xml" })
                Assert.True(File.Exists(Path.Combine(root, "DataFiles", Mst, file)), file);
        }

        [Fact]
        public void ASupplementForAPeriodWithNoOriginalIsRefused()
        {
            // Only the header is set up, so no original 01/GTGT exists for 06/2021.
            NewLayoutWithHeader();
            string refusal = null;
            bool editorOpened = false;
            OpenPeriod("1", "15/09/2021", period =>
            {
                if (WinSettings.myWinToKhai != null) editorOpened = true;
                if (refusal == null) refusal = PressMessage("btnOK");
                // The test ends only after the refusal is captured and no modal frmMessage remains
                // open.
                return refusal != null && ProgramRun.Dialog<frmMessage>() == null;
            });

            Assert.Equal(HTKKFile.GetMessage("0107"), refusal);
            Assert.False(editorOpened);
        }

        [Fact]
        public void TheSecondSupplementIsCheckedComparedWithTheFirstAndSummarisedByGhi()
        {
            string root = NewLayoutWithOriginal();
            string checkMessage = null;
            // The supplements run in order: number 1 on 15/09/2021 sets [33] to 9.000.000, then
            // number 2 on 20/10/2021 sets it to 9.200.000, so the second is compared with the
            // first.
            foreach (var s in new[] { new[] { "1", "15/09/2021", "9000000" }, new[] { "2", "20/10/2021", "9200000" } })
            {
                // The counter is reset for each supplement because each Run starts a new message
                // loop.
                int step = 0;
                Run(s[0], s[1], (form, spread) =>
                {
                    switch (step)
                    {
                        case 0: step++; Type(form, 0, "F_23", s[2]); Press(form, "cmdKiemTra"); break;
                        case 1: if ((checkMessage = PressMessage("btnOK")) != null) step++; break;
                        // Saving waits until the check's message has closed.
                        case 2: if (ProgramRun.Dialog<frmMessage>() == null) { step++; Press(form, "cmdSave"); } break;
                        default:
                            PressMessage("btnOK"); // 0222 (the summary Ghi makes), then 0002
                            // The step finishes only once the KHBS file for this supplement number
                            // exists, so every message in between gets answered.
                            return File.Exists(Path.Combine(root, "DataFiles", Mst, "bs" + s[0] + "_KHBS_01_GTGT_00_062021_250.xml"));
                    }
                    return false;
                });
            }

            // checkMessage is overwritten by the second supplement, so this assertion checks that
            // run.
            Assert.Equal(HTKKFile.GetMessage("0157"), checkMessage);
            HTKKCMCSheetInfo second = new HTKKCMCSheetInfo();
            // Reads the saved KHBS XML back instead of the sheet, which checks what was actually
            // written.
            second.GetDetailSheetInfo(Path.Combine(root, "DataFiles", Mst, "bs2_KHBS_01_GTGT_00_062021_250.xml"));
            // [33]: 9.000.000 in the first supplement, 9.200.000 now; due 20/07/2021, dated 20/10/2021: 92 days.
            Assert.Contains(second.Tables[0].RowsValues, r => r.RowValue[1] == "33" && r.RowValue[3] == "9000000" && r.RowValue[5] == "200000");
            Assert.Equal("92", second.StaticCells.First(c => c.Path == "PL01_KHBS/PhatChamNop/soNgayNopCham").Value);
            // No row of the decrease table carries a code, because nothing was lowered.
            Assert.DoesNotContain(second.Tables[1].RowsValues, r => r.RowValue[1] != "");
        }

        // The runtime layout with the header and an original 01/GTGT of 06/2021 saved in the editor: [31] 1.000.000, [33] 8.000.000.
        private static string NewLayoutWithOriginal()
        {
            string root = NewLayoutWithHeader();
            bool typed = false;
            RunDeclaration("06/2021", false, (form, spread) =>
            {
                // The values are typed once and the declaration saved. After that, each tick tries
                // to answer the save message, and the run ends once one is answered.
                if (!typed)
                {
                    typed = true;
                    Type(form, 0, "D_22", "20000000"); Type(form, 0, "F_22", "1000000");
                    Type(form, 0, "D_23", "80000000"); Type(form, 0, "F_23", "8000000");
                    Press(form, "cmdSave");
                    return false;
                }
                return PressMessage("btnOK") != null;
            });
            // The original is saved without a bs prefix; the supplements are saved beside it.
            Assert.True(File.Exists(Path.Combine(root, "DataFiles", Mst, "01_GTGT_00_062021_250.xml")));
            return root;
        }

        // Menu 01 for 06/2021, supplement number lan dated ngayLap; the editor's step runs on every tick until it returns true,
        // then the editor is closed without saving again.
        private static void Run(string lan, string ngayLap, Func<frmWinToKhai, FpSpread, bool> step)
        {
            bool done = false, closing = false;
            OpenPeriod(lan, ngayLap, period =>
            {
                frmWinToKhai form = WinSettings.myWinToKhai;
                if (!done)
                {
                    // A message while the editor is still missing means the period form refused.
                    // The exception ends the loop, and ProgramRun.Run rethrows it on the test
                    // thread.
                    if (form == null && ProgramRun.Dialog<frmMessage>() != null) throw new Exception("the period form refused: " + PressMessage("btnOK"));
                    // The step is only called once the editor exists, and it is called again on
                    // each tick until it returns true.
                    done = form != null && step(form, Spread(form));
                    return false;
                }
                frmMessage dialog = ProgramRun.Dialog<frmMessage>();
                // Where a question offers "No", the test chooses it, so closing does not save
                // again; any other message is acknowledged.
                if (dialog != null) { PressMessage(dialog.Controls.Find("btnNo", true).Any(b => b.Visible) ? "btnNo" : "btnOK"); return false; }
                // cmdExit is pressed once; the closing flag keeps later ticks from pressing it
                // again while the editor is shutting down.
                if (form.Visible && !closing) { closing = true; Press(form, "cmdExit"); }
                return !form.Visible;
            });
        }

        // The main window's menu 01, the period form with 06/2021, "Bổ sung", its number and date, "Đồng ý"; then step(period
        // form) on every tick.
        private static void OpenPeriod(string lan, string ngayLap, Func<frmHTKKPeriod, bool> step)
        {
            // Clearing the editor reference first means an editor left over from an earlier run is
            // not taken for this one.
            WinSettings.myWinToKhai = null;
            frmHTKKPeriod period = null;
            bool clicked = false;
            try
            {
                ProgramRun.RunMainWindow(Mst, main =>
                {
                    // Once the period form has been found and filled, every later tick goes to the
                    // caller's step.
                    if (period != null) return step(period);
                    if (!clicked) { clicked = true; ClickMenu(main, "01"); return false; }
                    period = Application.OpenForms.OfType<frmHTKKPeriod>().FirstOrDefault(f => f.Visible);
                    if (period == null) return false;
                    ((MaskedTextBox)period.Controls.Find("mskMonth", true)[0]).Text = "06";
                    // Setting Text does not raise Leave, so each field's Leave handler is called
                    // directly, in the order a user would leave them.
                    Handler(period, "mskMonth_Leave");
                    ((MaskedTextBox)period.Controls.Find("mskYear", true)[0]).Text = "2021";
                    Handler(period, "mskYear_Leave");
                    ((RadioButton)period.Controls.Find("OptBosung", true)[0]).Checked = true;
                    ((TextBox)period.Controls.Find("txtLan", true)[0]).Text = lan;
                    ((MaskedTextBox)period.Controls.Find("mskNgayLapKHBS", true)[0]).Text = ngayLap;
                    Handler(period, "mskNgayLapKHBS_Leave");
                    Press(period, "btnDongY");
                    return false;
                });
            }
            finally
            {
                // The editor closed with the loop, so the static reference is cleared for the next
                // run.
                WinSettings.myWinToKhai = null;
            }
        }

        // The table's rows as shown: STT, code, declared, adjusted, difference.
        private static string[][] Rows(FpSpread spread, int sheet, HTKKCMCTableInfo table)
        {
            // Reads RowsValues.Count rows starting at the table's template row.
            int start = table.Location.DataLocationTemplateRowStart;
            return Enumerable.Range(start, table.RowsValues.Count)
                .Select(r => new[] { "A", "C", "D", "E", "F" }.Select(c => Text(spread, sheet, c + "_" + r)).ToArray()).ToArray();
        }
    }
}
