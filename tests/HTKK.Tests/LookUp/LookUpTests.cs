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

namespace HTKK.Tests.LookUp
{
    /// <summary>
    /// Tra cứu (menu 104, frmTraCuuToKhai) as a user runs it: frmFormStart with a tax code, the main window's menu opens the
    /// look-up, a declaration type (01/GTGT by month, period control UcThang) and a range are chosen, "Tra cứu" lists the
    /// saved declarations of DataFiles\&lt;mst&gt; (originals and supplements), "Mở" opens the selected one in the editor, a
    /// ticked one is deleted by "Xóa" after the program's confirmation. Dialogs are answered by the test's timer.
    /// </summary>
    public class LookUpTests
    {
        [Fact]
        public void TwoMonthsAndASupplementAreListedByRangeAndOneIsDeleted()
        {
            string folder = Path.Combine(NewLayoutWithHeader(), "DataFiles", Mst);
            // The period 052021 in a file name is listed as 05/2021.
            Save(folder, "01_GTGT_00_052021_250.xml", "F_33=8000000");
            Save(folder, "01_GTGT_00_062021_250.xml", "F_36=3000000");
            // The bs1_ file is listed as supplement 1 of May, right after the May original.
            Save(folder, "bs1_01_GTGT_00_052021_250.xml", "F_33=9000000");
            string[] all = null, june = null, afterDelete = null;
            string question = null;
            int drawnBefore = 0, drawnTicked = 0, drawnUnticked = 0;
            int step = 0;
            RunLookUp((form, grid) =>
            {
                switch (step)
                {
                    // Both months: the originals and the supplement.
                    case 0: step++; Search(form, "05/2021", "06/2021"); break;
                    case 1: step++; all = Rows(grid); Search(form, "06/2021", "06/2021"); break;
                    case 2: step++; june = Rows(grid); Search(form, "05/2021", "06/2021"); break;
                    case 3:
                        step++;
                        // The user ticks the first row and the name cell, unticks it and the name cell again, ticks the June row
                        // (its box then shows the tick) and the name cell, then "Xóa": only the June row is deleted.
                        int name = grid.Columns["Column2"].Index;
                        // Row 2's box before any tick, as the baseline for the counts below.
                        drawnBefore = Drawn(grid, 2);
                        // The pairs are (column, row). Each click on the name cell moves the
                        // current cell off the check box, so the grid commits the tick or untick.
                        foreach (int[] cell in new[] { new[] { 1, 0 }, new[] { name, 0 }, new[] { 1, 0 }, new[] { name, 0 }, new[] { 1, 2 }, new[] { name, 2 } })
                            Click(grid, cell[0], cell[1]);
                        drawnTicked = Drawn(grid, 2);
                        // Row 0 was ticked and then unticked, so it must draw the same as an empty
                        // box.
                        drawnUnticked = Drawn(grid, 0);
                        Press(form, "btnDelete");
                        break;
                    // The program's confirmation, 0094, is answered Yes.
                    case 4: if ((question = PressMessage("btnYes")) != null) step++; break;
                    case 5:
                        if (ProgramRun.Dialog<frmMessage>() != null) break;
                        // The list is shown again after the delete: both May rows remain.
                        afterDelete = Rows(grid);
                        return true;
                }
                return false;
            });

            // The last column is F_33 formatted with dots as thousands separators. June sets only
            // F_36, so it shows 0.
            Assert.Equal(new[] { "05/2021||8.000.000", "05/2021|1|9.000.000", "06/2021||0" }, all);
            Assert.Equal(new[] { "06/2021||0" }, june);
            Assert.True(drawnTicked > drawnBefore, "the tick is not drawn");
            Assert.Equal(drawnBefore, drawnUnticked);
            Assert.Equal(HTKKFile.GetMessage("0094"), question);
            Assert.False(File.Exists(Path.Combine(folder, "01_GTGT_00_062021_250.xml")));
            Assert.True(File.Exists(Path.Combine(folder, "01_GTGT_00_052021_250.xml")));
            Assert.Equal(new[] { "05/2021||8.000.000", "05/2021|1|9.000.000" }, afterDelete);
        }

        [Fact]
        public void MoOpensTheSelectedDeclarationInTheEditorWithItsValues()
        {
            string folder = Path.Combine(NewLayoutWithHeader(), "DataFiles", Mst);
            Save(folder, "01_GTGT_00_052021_250.xml", "F_23=8000000", "F_33=8000000");
            Save(folder, "01_GTGT_00_062021_250.xml", "F_23=2000000", "F_33=2000000");
            string shown = null, activity = null;
            frmWinToKhai editor = null;
            int step = 0;
            RunLookUp((form, grid) =>
            {
                switch (step)
                {
                    case 0: step++; Search(form, "05/2021", "06/2021"); break;
                    case 1:
                        step++;
                        // Only two rows are listed: row 0 is May and row 1 is June.
                        grid.CurrentCell = grid.Rows[1].Cells[0]; // the June row
                        Press(form, "btnOpen");
                        break;
                    case 2:
                        if ((editor = WinSettings.myWinToKhai) == null || !editor.Visible) break;
                        step++;
                        shown = Text(Spread(editor), 0, "F_23");
                        activity = Text(Spread(editor), 0, "D_3");
                        Press(editor, "cmdExit");
                        break;
                    case 3:
                        frmMessage dialog = ProgramRun.Dialog<frmMessage>();
                        // Closing the editor may ask a question (No) or only inform (OK);
                        // whichever button is visible is pressed.
                        if (dialog != null) { PressMessage(dialog.Controls.Find("btnNo", true).Any(b => b.Visible) ? "btnNo" : "btnOK"); break; }
                        return !editor.Visible;
                }
                return false;
            });

            // F_23 of the June file, 2000000, shown with thousands separators.
            Assert.Equal("2.000.000", shown); // [33] of June
            Assert.Equal("Hoạt động sản xuất kinh doanh thông thường", activity); // [01a]: the name of activity 00 of the file name
        }

        [Fact]
        public void AnEmptyPeriodGivesTheProgramsMessage()
        {
            string folder = Path.Combine(NewLayoutWithHeader(), "DataFiles", Mst);
            Save(folder, "01_GTGT_00_052021_250.xml", "F_33=8000000");
            string message = null;
            string[] rows = null;
            int step = 0;
            RunLookUp((form, grid) =>
            {
                switch (step)
                {
                    // No period is typed, so Tra cứu is pressed with empty years.
                    case 0: step++; Press(form, "btnTraCuu"); break; // "Tất cả": years not typed
                    case 1: if ((message = PressMessage("btnOK")) != null) step++; break;
                    case 2:
                        if (ProgramRun.Dialog<frmMessage>() != null) break;
                        rows = Rows(grid);
                        return true;
                }
                return false;
            });

            Assert.Equal(HTKKFile.GetMessage("0017"), message);
            // After the message nothing is listed.
            Assert.Empty(rows);
        }

        // A saved 01/GTGT (the Sections template of the form) with the cells given as "CellID=value":
        // F_23 [33] tax on sales at 10%, F_33 [40] tax payable, F_36 [43] tax carried forward.
        private static void Save(string folder, string name, params string[] cells)
        {
            var doc = new System.Xml.XmlDocument();
            // folder is DataFiles\<mst>, so two levels up is the layout root.
            doc.Load(Path.Combine(folder, "..", "..", "InterfaceTemplates", "Xml", "01_GTGT_250.xml"));
            doc.DocumentElement.SetAttribute("Version", "5.2.0"); // as the program saves it
            foreach (string[] cell in cells.Select(c => c.Split('=')))
                ((System.Xml.XmlElement)doc.SelectSingleNode("//Cell[@CellID='" + cell[0] + "']")).SetAttribute("Value", cell[1]);
            doc.Save(Path.Combine(folder, name));
        }

        // frmFormStart with the tax code, the main window's "Tra cứu" (menu 104); then step(look-up, its grid) on every tick.
        private static void RunLookUp(Func<frmTraCuuToKhai, DataGridView, bool> step)
        {
            bool clicked = false;
            try
            {
                ProgramRun.RunMainWindow(Mst, main =>
                {
                    // The menu is clicked on the first tick only.
                    if (!clicked) { clicked = true; ClickMenu(main, "104"); return false; }
                    // Hidden with the main window while a declaration opened from it is in the editor.
                    frmTraCuuToKhai form = Application.OpenForms.OfType<frmTraCuuToKhai>().FirstOrDefault();
                    // step runs only while the look-up form exists.
                    return form != null && step(form, (DataGridView)Find(form, "grv_listTable"));
                });
            }
            finally
            {
                WinSettings.myWinToKhai = null;
            }
        }

        // 01/GTGT chosen, the period range typed into the period control's "Từ" and "Đến" boxes, then "Tra cứu".
        private static void Search(Form form, string begin, string end)
        {
            ((ComboBox)Find(form, "DropLoaiToKhai")).SelectedValue = "01";
            // The type combo is chosen by value, "01", before the period boxes are filled.
            Find(form, "txtBegin").Text = begin;
            Find(form, "txtEnd").Text = end;
            Press(form, "btnTraCuu");
        }

        // Each listed row as "Kỳ tính thuế|Lần bổ sung|Thuế phải nộp".
        private static string[] Rows(DataGridView grid)
        {
            // FormattedValue is the text the grid shows, so numbers arrive already formatted.
            return grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Column1"].FormattedValue + "|" + r.Cells["lanBS"].FormattedValue + "|" + r.Cells["Column4"].FormattedValue).ToArray();
        }

        // The dark pixels the grid draws in the tick box of the row (a ticked box has more than an empty one).
        private static int Drawn(DataGridView grid, int row)
        {
            // Column 1 holds the tick box, the same column the clicks above use.
            System.Drawing.Rectangle cell = grid.GetCellDisplayRectangle(1, row, false);
            using (var shot = new System.Drawing.Bitmap(grid.Width, grid.Height))
            {
                // The whole grid is drawn off screen; a pixel with brightness below 0.5 counts as
                // dark.
                grid.DrawToBitmap(shot, new System.Drawing.Rectangle(0, 0, grid.Width, grid.Height));
                int dark = 0;
                for (int x = cell.Left; x < cell.Right; x++)
                    for (int y = cell.Top; y < cell.Bottom; y++)
                        if (shot.GetPixel(x, y).GetBrightness() < 0.5f) dark++;
                return dark;
            }
        }

        // A click of the user on the cell through the grid's own mouse handling (the check box sits in the cell's middle).
        private static void Click(DataGridView grid, int column, int row)
        {
            System.Drawing.Rectangle cell = grid.GetCellDisplayRectangle(column, row, false);
            // The middle of the cell, where the check box is drawn.
            var args = new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0);
            // The protected handlers are called through reflection in the order of a real click:
            // down, up, click.
            foreach (string handler in new[] { "OnMouseDown", "OnMouseUp", "OnMouseClick" })
                typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { args });
        }

        private static Control Find(Control parent, string name)
        {
            // [0] throws when no control of that name exists anywhere under the parent.
            return parent.Controls.Find(name, true)[0];
        }
    }
}
