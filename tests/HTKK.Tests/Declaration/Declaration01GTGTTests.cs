/*
 * Drives the 01/GTGT declaration editor as a user would and provides the helpers other test
 * classes reach through using static. OpenPeriod runs frmFormStart with the tax code, waits for
 * the main window, clicks menu 01, fills in the period form and presses "Đồng ý". After that it
 * hands each tick to a step callback. RunDeclaration builds on it: it waits for
 * WinSettings.myWinToKhai, gives the editor and its grid to the test's step until that returns
 * true, then closes the editor, answering any box. Cell ids such as "F_13" are turned into indices
 * by GeneralFunctions.ArrayCellId, read as [1] = row and [0] = column. The form's private event
 * handlers are called by reflection because setting values in code does not raise them. Button and
 * menu clicks are queued with BeginInvoke so a modal dialog they open does not block the tick.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using HTKK.Forms;
using HTKK.Forms.Controls;
using HTKK.Tests.Support;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using Xunit;

namespace HTKK.Tests.Declaration
{
    /// <summary>
    /// Kê khai → Tờ khai thuế GTGT khấu trừ (01/GTGT, menu 01) as a user runs it: frmFormStart with a tax code whose header
    /// is complete, the main window's menu opens the period form (frmHTKKPeriod), its "Đồng ý" opens the editor
    /// (frmWinToKhai on 01_GTGT_250.xls) where cells are typed, F5/F6 add and remove rows of appendix 01-5/GTGT, and
    /// "Kiểm tra", "Ghi", "Xóa", "Đóng" work on DataFiles\&lt;mst&gt;\01_GTGT_00_&lt;MMyyyy&gt;_250.xml. Dialogs are answered
    /// by the test's timer.
    /// </summary>
    public class Declaration01GTGTTests
    {
        /// <summary>
        /// Internal so that the backup and catalogue tests run under the same tax code.
        /// NewLayoutWithHeader saves the header for it.
        /// </summary>
        internal const string Mst = "0100109106";
        /// <summary>
        /// The names follow 01_GTGT_00_&lt;MMyyyy&gt;_250.xml for the 06/2021 period these tests
        /// use, and the same pattern for appendix 01-5.
        /// </summary>
        private const string MainFile = "01_GTGT_00_062021_250.xml", AppendixFile = "01_5_GTGT_00_062021_250.xml";

        [Fact]
        public void AMonthWithTwoAppendixRowsIsCheckedSavedAndReopenedWithItsValuesAndTotals()
        {
            string root = NewLayoutWithHeader();
            string checkMessage = null, saveMessage = null;
            string[] reopened = null;
            int step = 0;
            // The appendix is ticked on the period form, so sheet 1 of the grid is appendix
            // 01-5/GTGT.
            RunDeclaration("06/2021", true, (form, spread) =>
            {
                switch (step)
                {
                    case 0:
                        step++;
                        FillMain(form);
                        // Row 9 is the appendix's first data row. F5 pressed on it adds row 10,
                        // which is typed next.
                        Type(form, 1, "B_9", "CT001"); Type(form, 1, "C_9", "15/06/2021"); Type(form, 1, "F_9", "1500000");
                        Key(form, 1, "B_9", Keys.F5);
                        Type(form, 1, "B_10", "CT002"); Type(form, 1, "C_10", "20/06/2021"); Type(form, 1, "F_10", "1000000");
                        Press(form, "cmdKiemTra");
                        break;
                    case 1: if ((checkMessage = PressMessage("btnOK")) != null) step++; break;
                    // The message box was answered through BeginInvoke and may still be up on this
                    // tick. "Ghi" is pressed only once it has gone.
                    case 2: if (ProgramRun.Dialog<frmMessage>() == null) { step++; Press(form, "cmdSave"); } break;
                    case 3: if ((saveMessage = PressMessage("btnOK")) != null) step++; break;
                    case 4: if (ProgramRun.Dialog<frmMessage>() == null) { step++; Press(form, "cmdExit"); } break;
                    case 5: return !form.Visible;
                }
                return false;
            });
            // The second run opens the saved month without ticking the appendix. Its step returns
            // true at once, so RunDeclaration closes the editor right after the values are read.
            RunDeclaration("06/2021", false, (form, spread) =>
            {
                // Cells[11, 5] is F12, the appendix total under the two rows, read as a formula
                // and not as text.
                reopened = new[] { Text(spread, 0, "F_13"), Text(spread, 0, "F_23"), Text(spread, 0, "D_20"), Text(spread, 0, "F_25"), Text(spread, 0, "F_29"),
                                   Text(spread, 0, "F_31"), Text(spread, 1, "B_9"), Text(spread, 1, "B_10"), Text(spread, 1, "F_12"), spread.Sheets[1].Cells[11, 5].Formula };
                return true;
            });

            Assert.Equal(HTKKFile.GetMessage("0157"), checkMessage);
            Assert.Equal(HTKKFile.GetMessage("0002"), saveMessage);
            Assert.True(File.Exists(Path.Combine(root, "DataFiles", Mst, MainFile)));
            Assert.True(File.Exists(Path.Combine(root, "DataFiles", Mst, AppendixFile)));
            // [22], [33], [27] = [29]+[30]+[32], [36] = [35]-[25], [39] = the appendix total, [40a] = [36]-[22]-[39]; the two rows and their total.
            Assert.Equal(new[] { "1.000.000", "8.000.000", "100.000.000", "4.000.000", "2.500.000", "500.000", "CT001", "CT002", "2.500.000", "SUM(F9:F10)" }, reopened);
            var saved = new System.Xml.XmlDocument();
            saved.Load(Path.Combine(root, "DataFiles", Mst, MainFile));
            // The file holds plain numbers without separators, while the grid shows "2.500.000".
            // [39] = 1500000 + 1000000 = 2500000, and [40a] = 4000000 − 1000000 − 2500000 =
            // 500000.
            Assert.Equal(new[] { "2500000", "500000" }, new[] { "F_29", "F_31" }.Select(c => saved.SelectSingleNode("//Cell[@CellID='" + c + "']/@Value").Value));
        }

        [Fact]
        public void CheckMarksAWrongEntryWithTheProgramsMessage()
        {
            NewLayoutWithHeader();
            string checkMessage = null, overNote = null, textNote = null, requiredNote = null, overLimit = null;
            string[] hovered = null;
            Color overColor = Color.Empty;
            int step = 0;
            RunDeclaration("06/2021", true, (form, spread) =>
            {
                switch (step)
                {
                    case 0:
                        step++;
                        FillMain(form);
                        Type(form, 0, "F_35", "5000000");    // [42] refund asked above [41] (0)
                        Type(form, 0, "F_17", "năm triệu");  // text in the money cell [25]
                        Type(form, 1, "C_9", "15/06/2021"); // appendix row without its document number
                        Type(form, 1, "F_9", "1500000");
                        TypeInEditor(form, 0, "D_19", "1234567890123456789"); // [26] above the money cells' limit
                        // Read right after the editor has ended. The test expects "0", so the grid
                        // does not keep the over-limit entry.
                        overLimit = Text(spread, 0, "D_19");
                        Press(form, "cmdKiemTra");
                        break;
                    case 1: if ((checkMessage = PressMessage("btnOK")) != null) step++; break;
                    case 2:
                        // The notes and colours are read only after the check's message box has
                        // closed.
                        if (ProgramRun.Dialog<frmMessage>() != null) break;
                        overColor = Cell(spread, 0, "F_35").BackColor;
                        overNote = Cell(spread, 0, "F_35").Note;
                        textNote = Cell(spread, 0, "F_17").Note;
                        requiredNote = Cell(spread, 1, "B_9").Note;
                        // The pointer rests on [42], then on its label: the note shows beside the cell, then goes.
                        Tab(form, 0);
                        // Hover scrolls the row to the top and moves the pointer onto the cell.
                        // The label it finds is compared with the cell's Note.
                        Label tip = Hover(spread, "F_35");
                        hovered = new[] { tip != null ? tip.Text : null, Hover(spread, "B_35") == null ? "gone" : "still shown" };
                        return true;
                }
                return false;
            });

            Assert.Equal(HTKKFile.GetMessage("0158"), checkMessage);
            // The check colours the wrong refund cell [42] pink and puts message 0701 in its note.
            Assert.Equal(Color.Pink, overColor);
            Assert.Contains(HTKKFile.GetMessage("0701"), overNote);
            Assert.Contains(HTKKFile.GetMessage("0359"), textNote);
            // Both the text typed into a money cell and the missing document number get message
            // 0359 in their notes.
            Assert.Contains(HTKKFile.GetMessage("0359"), requiredNote);
            Assert.Equal("0", overLimit);
            Assert.Equal(new[] { overNote, "gone" }, hovered);
        }

        [Fact]
        public void XoaDeletesTheSavedDeclarationAfterTheConfirmation()
        {
            string root = NewLayoutWithHeader();
            string file = Path.Combine(root, "DataFiles", Mst, MainFile);
            string question = null;
            bool savedBefore = false;
            int step = 0;
            RunDeclaration("06/2021", false, (form, spread) =>
            {
                switch (step)
                {
                    case 0: step++; FillMain(form); Press(form, "cmdSave"); break;
                    case 1: if (PressMessage("btnOK") != null) step++; break;
                    // The file's existence is recorded just before "Xóa", so its absence
                    // afterwards comes from the deletion.
                    case 2: if (ProgramRun.Dialog<frmMessage>() == null) { step++; savedBefore = File.Exists(file); Press(form, "cmdDelete"); } break;
                    // btnYes answers the 0012 question and confirms the deletion.
                    case 3: if ((question = PressMessage("btnYes")) != null) step++; break;
                    case 4: return !form.Visible;
                }
                return false;
            });

            Assert.True(savedBefore);
            Assert.Equal(HTKKFile.GetMessage("0012"), question);
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void ThePeriodFormRefusesAPeriodInTheFuture()
        {
            NewLayoutWithHeader();
            // Next month from today, in the MM/yyyy form OpenPeriod splits into month and year.
            string future = DateTime.Today.AddMonths(1).ToString("MM/yyyy");
            string refusal = null;
            bool editorOpened = false;
            OpenPeriod(future, false, period =>
            {
                // The editor must never appear. The flag is set on any tick that sees one.
                if (WinSettings.myWinToKhai != null) editorOpened = true;
                if (refusal == null) refusal = PressMessage("btnOK");
                // Ends once the refusal was read and its box has closed.
                return refusal != null && ProgramRun.Dialog<frmMessage>() == null;
            });

            Assert.Equal(HTKKFile.GetMessage("0044"), refusal);
            Assert.False(editorOpened);
        }

        [Fact]
        public void AnAppendixAddedByThemPhuLucTakesF5AndF6AtOnceWithTheTotalFollowingAndXoaRemovesIt()
        {
            NewLayoutWithHeader();
            string[] afterF5 = null, afterF6 = null;
            string question = null;
            bool hintAfterXoa = true;
            int step = 0;
            RunDeclaration("06/2021", false, (form, spread) =>
            {
                switch (step)
                {
                    // "Thêm phụ lục" opens frmWinSelectPhuLuc. The next step waits for it.
                    case 0: step++; Press(form, "btnThemPhuLuc"); break;
                    case 1:
                        var choose = Application.OpenForms.OfType<frmWinSelectPhuLuc>().FirstOrDefault();
                        if (choose == null) break;
                        step++;
                        ((CheckedListBox)choose.Controls.Find("lstPhuLuc", true)[0]).SetItemChecked(0, true); // PL 01-5/GTGT
                        Press(choose, "btnDongY");
                        break;
                    case 2:
                        // Waits until the new appendix's sheet is the active one before typing.
                        if (spread.ActiveSheetIndex != 1) break;
                        step++;
                        // The new tab is active: no tab click before the keys.
                        Type(form, 1, "B_9", "CT001"); Type(form, 1, "F_9", "1500000");
                        Key(form, 1, "B_9", Keys.F5);
                        Type(form, 1, "B_10", "CT002"); Type(form, 1, "F_10", "2500000");
                        Key(form, 1, "B_10", Keys.F5);
                        Type(form, 1, "B_11", "CT003"); Type(form, 1, "F_11", "3000000");
                        // After two F5 presses the rows are 9–11 and the total moves to row 13:
                        // 1500000 + 2500000 + 3000000 = 7000000. Sheet 0's F_29 follows the total.
                        afterF5 = new[] { Text(spread, 1, "A_11"), Text(spread, 1, "B_13"), Text(spread, 1, "F_13"), Text(spread, 0, "F_29") };
                        Key(form, 1, "B_9", Keys.F6);
                        // F6 on row 9 removes CT001. The rows shift up, the count drops to 2, and
                        // the total at row 12 becomes 2500000 + 3000000 = 5500000.
                        afterF6 = new[] { Text(spread, 1, "A_10"), Text(spread, 1, "B_9"), Text(spread, 1, "B_12"), Text(spread, 1, "F_12"), Text(spread, 0, "F_29") };
                        Press(form, "cmdDelete");
                        break;
                    // btnYes answers the 0032 question for removing the appendix.
                    case 3: if ((question = PressMessage("btnYes")) != null) step++; break;
                    case 4:
                        if (ProgramRun.Dialog<frmMessage>() != null) break;
                        // The pnF5 panel must be hidden once the appendix is gone.
                        hintAfterXoa = form.Controls.Find("pnF5", true)[0].Visible;
                        return true;
                }
                return false;
            });

            Assert.Equal(new[] { "3", "Tổng cộng", "7.000.000", "7.000.000" }, afterF5);
            Assert.Equal(new[] { "2", "CT002", "Tổng cộng", "5.500.000", "5.500.000" }, afterF6);
            Assert.Equal(HTKKFile.GetMessage("0032"), question);
            Assert.False(hintAfterXoa);
        }

        // The runtime layout with a complete taxpayer header saved for the tax code (as menu 100_1 saves it).
        internal static string NewLayoutWithHeader()
        {
            string root = ProgramRun.NewLayout();
            Directory.CreateDirectory(Path.Combine(root, "DataFiles", Mst));
            // Header cells are matched by Path and given values. The XML is written as a plain
            // string, so a value must not contain quotes or '<'.
            string[][] cells =
            {
                new[] { "NNT/tenNNT", "Công ty TNHH Hoa Sen" }, new[] { "NNT/dchiNNT", "Số 12 phố Tràng Tiền" },
                new[] { "NNT/tenTinhNNT", "Thành phố Hà Nội" }, new[] { "NNT/maTinhNNT", "101" },
                new[] { "NNT/tenHuyenNNT", "Quận Hoàn Kiếm" }, new[] { "NNT/maHuyenNNT", "10105" },
                new[] { "CQT/tenCQTCapCuc", "101 - Cục Thuế Thành phố Hà Nội" }, new[] { "CQT/maCQTCapCuc", "10100" },
                new[] { "CQT/tenCQTNoiNop", "Chi cục Thuế Quận Hoàn Kiếm" }, new[] { "CQT/maCQTNoiNop", "10105" },
                new[] { "NNT/NgayBatDauNamTaiChinh", "01/01" }
            };
            File.WriteAllText(Path.Combine(root, "DataFiles", Mst, "Header.xml"),
                "<Sections Version=\"5.2.0\"><Section Dynamic=\"0\"><Cells>" + string.Concat(cells.Select(c => "<Cell Path=\"" + c[0] + "\" Value=\"" + c[1] + "\" />")) + "</Cells></Section></Sections>");
            return root;
        }

        // The period form of menu 01 with the month (MM/yyyy) typed, appendix 01-5/GTGT ticked if asked, "Đồng ý" pressed;
        // then step(period form) on every tick.
        internal static void OpenPeriod(string month, bool appendix, Func<frmHTKKPeriod, bool> step)
        {
            // Cleared first so a later check for an editor cannot see one left by an earlier test.
            WinSettings.myWinToKhai = null;
            frmFormStart start = null;
            frmHTKKPeriod period = null;
            int stage = 0;
            try
            {
                // ProgramRun.Run builds frmFormStart and calls the tick function until it returns
                // true. Stages 0–2 return false, so only step can end the run.
                ProgramRun.Run(() => start = new frmFormStart(), () =>
                {
                    switch (stage)
                    {
                        case 0:
                            stage++;
                            ((ComboBox)start.Controls.Find("cboMST", true)[0]).Text = Mst;
                            // The click is queued on the form's thread, so the main window it
                            // opens is looked for on later ticks.
                            start.BeginInvoke((Action)((Button)start.Controls.Find("btnDongY", true)[0]).PerformClick);
                            return false;
                        case 1:
                            // Waits until the main window is shown before clicking the menu.
                            if (WinSettings.myHTKKSystems == null || !WinSettings.myHTKKSystems.Visible) return false;
                            stage++;
                            ClickMenu(WinSettings.myHTKKSystems, "01");
                            return false;
                        case 2:
                            period = Application.OpenForms.OfType<frmHTKKPeriod>().FirstOrDefault(f => f.Visible);
                            if (period == null) return false;
                            stage++;
                            // Typed into Tháng and Năm, then the cursor leaves them.
                            ((MaskedTextBox)period.Controls.Find("mskMonth", true)[0]).Text = month.Substring(0, 2);
                            Handler(period, "mskMonth_Leave");
                            ((MaskedTextBox)period.Controls.Find("mskYear", true)[0]).Text = month.Substring(3);
                            Handler(period, "mskYear_Leave");
                            // Ticks the first cell of the appendix list on the period form.
                            if (appendix) ((FpSpread)period.Controls.Find("axfpsPhuLuc", true)[0]).Sheets[0].Cells[0, 0].Value = true;
                            Press(period, "btnDongY");
                            return false;
                        default:
                            // From stage 3 on, every tick goes to the caller's step with the
                            // period form found in stage 2.
                            return step(period);
                    }
                });
            }
            finally
            {
                // The static references are cleared even when the run throws, so the next test
                // starts without this run's windows.
                WinSettings.myHTKKSystems = null;
                WinSettings.myWinToKhai = null;
            }
        }

        // The editor opened for the month; step(editor, its grid) on every tick until it returns true, then the editor is
        // closed ("Đóng", unsaved changes not saved) if still open: the program's windows end as the user leaves them.
        internal static void RunDeclaration(string month, bool appendix, Func<frmWinToKhai, FpSpread, bool> step)
        {
            // done marks that step has returned true. closing makes sure "Đóng" is pressed only
            // once while the close and its boxes take several ticks.
            bool done = false, closing = false;
            OpenPeriod(month, appendix, period =>
            {
                frmWinToKhai form = WinSettings.myWinToKhai;
                if (!done)
                {
                    // With no editor and a message box up, the period form has refused the period.
                    // The test fails at once with the box's text instead of waiting.
                    if (form == null && ProgramRun.Dialog<frmMessage>() != null) throw new Exception("the period form refused: " + PressMessage("btnOK"));
                    done = form != null && step(form, (FpSpread)form.Controls.Find("winFpSpread", true)[0]);
                    return false;
                }
                frmMessage dialog = ProgramRun.Dialog<frmMessage>();
                // Boxes raised while closing get btnNo when it is visible, so unsaved changes are
                // not saved. Otherwise they get btnOK.
                if (dialog != null) { PressMessage(dialog.Controls.Find("btnNo", true).Any(b => b.Visible) ? "btnNo" : "btnOK"); return false; }
                if (form.Visible && !closing) { closing = true; Press(form, "cmdExit"); }
                // The run ends once the editor is hidden.
                return !form.Visible;
            });
        }

        // [22], [24] [25] of purchases, [30] [31] and [32] [33] of sales.
        internal static void FillMain(frmWinToKhai form)
        {
            Type(form, 0, "F_13", "1000000");
            Type(form, 0, "D_16", "50000000"); Type(form, 0, "F_16", "5000000"); Type(form, 0, "F_17", "5000000");
            Type(form, 0, "D_22", "20000000"); Type(form, 0, "F_22", "1000000");
            Type(form, 0, "D_23", "80000000"); Type(form, 0, "F_23", "8000000");
        }

        // A cell typed as a user does: its sheet's tab chosen, the cell edited, then the grid's Change event.
        internal static void Type(frmWinToKhai form, int sheet, string cellId, string text)
        {
            FpSpread spread = Spread(form);
            int[] colRow = GeneralFunctions.ArrayCellId(cellId);
            Tab(form, sheet);
            spread.ActiveSheet.SetActiveCell(colRow[1], colRow[0]);
            // Setting Text in code raises no change event, so the form's private
            // winFpSpread_CellChange handler is called directly. The program then reacts as it
            // does to a user's edit.
            spread.ActiveSheet.Cells[colRow[1], colRow[0]].Text = text;
            typeof(frmWinToKhai).GetMethod("winFpSpread_CellChange", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(form, new object[] { spread, new ChangeEventArgs(colRow[1], colRow[0]) });
        }

        // A cell typed in the grid's own editor: the edit begins on the cell, the text is typed, the edit ends.
        internal static void TypeInEditor(frmWinToKhai form, int sheet, string cellId, string text)
        {
            FpSpread spread = Spread(form);
            int[] colRow = GeneralFunctions.ArrayCellId(cellId);
            Tab(form, sheet);
            spread.ActiveSheet.SetActiveCell(colRow[1], colRow[0]);
            // Unlike Type, the text passes through the grid's editing control. Whatever the grid
            // does when the edit ends applies to the value.
            spread.EditMode = true;
            spread.EditingControl.Text = text;
            spread.EditMode = false;
        }

        // The pointer moved onto the cell (its row scrolled to the top of the view); the note shown in the grid then, or null.
        internal static Label Hover(FpSpread spread, string cellId)
        {
            int[] colRow = GeneralFunctions.ArrayCellId(cellId);
            // The top row is set to the row just above the cell, so the cell's row is in view near
            // the top.
            spread.SetViewportTopRow(0, colRow[1] - 1);
            // Pixels are scanned in steps of 3: first down the middle for the row, then across
            // that row for the column. First throws if the cell is not shown.
            int y = Enumerable.Range(0, spread.ClientSize.Height / 3).Select(i => i * 3).First(i => spread.GetCellFromPixel(0, 0, spread.ClientSize.Width / 2, i).Row == colRow[1]);
            int x = Enumerable.Range(0, spread.ClientSize.Width / 3).Select(i => i * 3).First(i => spread.GetCellFromPixel(0, 0, i, y).Column == colRow[0]);
            typeof(Control).GetMethod("OnMouseMove", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(spread, new object[] { new MouseEventArgs(MouseButtons.None, 0, x, y, 0) });
            // The note the grid shows on hover is taken as the first visible Label among its child
            // controls. Null means no note is shown.
            return spread.Controls.OfType<Label>().FirstOrDefault(l => l.Visible);
        }

        // A key (F5, F6) pressed in the cell.
        internal static void Key(frmWinToKhai form, int sheet, string cellId, Keys key)
        {
            int[] colRow = GeneralFunctions.ArrayCellId(cellId);
            Tab(form, sheet);
            Spread(form).ActiveSheet.SetActiveCell(colRow[1], colRow[0]);
            // ProcessCmdKey is called with an empty Message and the key, so the form's own
            // handling of F5 and F6 runs on the active cell.
            typeof(frmWinToKhai).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(form, new object[] { new Message(), key });
        }

        internal static void Tab(frmWinToKhai form, int sheet)
        {
            FpSpread spread = Spread(form);
            // Setting ActiveSheetIndex does not run the form's tab-click handler, so it is called
            // here. This is skipped when the sheet is already active.
            if (spread.ActiveSheetIndex == sheet) return;
            spread.ActiveSheetIndex = sheet;
            typeof(frmWinToKhai).GetMethod("winFpSpread_SheetTabClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(form, new object[] { spread, new SheetTabClickEventArgs(sheet) });
        }

        internal static Cell Cell(FpSpread spread, int sheet, string cellId)
        {
            int[] colRow = GeneralFunctions.ArrayCellId(cellId);
            return spread.Sheets[sheet].Cells[colRow[1], colRow[0]];
        }

        internal static string Text(FpSpread spread, int sheet, string cellId)
        {
            return Cell(spread, sheet, cellId).Text;
        }

        internal static FpSpread Spread(Form form)
        {
            return (FpSpread)form.Controls.Find("winFpSpread", true)[0];
        }

        internal static void Handler(Form form, string name)
        {
            form.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });
        }

        internal static void ClickMenu(frmHTKKSystems main, string id)
        {
            var menu = (FpSpread)main.Controls.Find("winSpMenu", true)[0];
            int colId = HTKKFile.ColumnLettersToIndex("F") - 1;
            // The menu row is found by matching the text in column F of the menu grid to id. First
            // throws when no row has that id.
            int row = Enumerable.Range(0, menu.Sheets[0].RowCount).First(r => menu.Sheets[0].Cells[r, colId].Text == id);
            MethodInfo click = typeof(frmHTKKSystems).GetMethod("winSpMenu_CellClick", BindingFlags.Instance | BindingFlags.NonPublic);
            // The click goes to column 3 of that row and is queued with BeginInvoke, so a form the
            // menu opens modally does not block the current tick.
            main.BeginInvoke((Action)(() => click.Invoke(main, new object[] { menu, new CellClickEventArgs(row, 3, 0, 0, MouseButtons.Left, false, false) })));
        }

        // The button is pressed after the tick returns: it may open a modal dialog.
        internal static void Press(Form form, string button)
        {
            form.BeginInvoke((Action)((Button)form.Controls.Find(button, true)[0]).PerformClick);
        }

        // The open frmMessage answered with its button (btnOK, btnYes, btnNo); its message, or null when none is open.
        internal static string PressMessage(string button)
        {
            frmMessage dialog = ProgramRun.Dialog<frmMessage>();
            if (dialog == null) return null;
            // The text is read before the click is queued. First throws if the dialog has no Label
            // or no button with that name.
            string text = ProgramRun.AllControls(dialog).OfType<Label>().First().Text;
            Button b = ProgramRun.AllControls(dialog).OfType<Button>().First(x => x.Name == button);
            dialog.BeginInvoke((Action)b.PerformClick);
            return text;
        }
    }
}
