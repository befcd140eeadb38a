/*
 * Shows a spreadsheet control on a real form and drives it as a user would: one test types into
 * the in-place editor, and the other sends mouse downs along the tab strip. Both build the control
 * through ShowSpread, which must run first so the control has a handle and a laid-out client area.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using Xunit;

namespace HTKK.Tests.FarPoint
{
    /// <summary>The FarPoint stand-in's control on a form under Xvfb: in-place editing and sheet tabs.</summary>
    [Collection("WinForms")]
    public class ControlTests
    {
        private static FpSpread ShowSpread(Form form, int sheets)
        {
            // The tab strip is always shown, so the tab test has a strip to click even though one
            // of its three sheets is hidden.
            FpSpread spread = new FpSpread { Dock = DockStyle.Fill, TabStripPolicy = TabStripPolicy.Always };
            form.Size = new Size(600, 300);
            form.Controls.Add(spread);
            spread.Sheets.Count = sheets;
            foreach (SheetView sv in spread.Sheets) { sv.RowCount = 20; sv.ColumnCount = 6; }
            form.Show();
            // Pending messages are processed here so the control is created and laid out before
            // the tests read ClientSize or open the editor.
            Application.DoEvents();
            return spread;
        }

        [Fact]
        public void EditInTheInPlaceEditorSetsTheValueAndRaisesChangeForTheCell()
        {
            using (Form form = new Form())
            {
                FpSpread spread = ShowSpread(form, 1);
                SheetView sheet = spread.ActiveSheet;
                sheet.Cells[3, 2].CellType = new NumberCellType { DecimalPlaces = 0 };
                sheet.SetActiveCell(3, 2);
                int row = -1, column = -1;
                object valueInChange = null;
                // The handler reads the cell itself, so the last assertion proves the value was
                // already stored when Change fired.
                spread.Change += (s, e) => { row = e.Row; column = e.Column; valueInChange = sheet.Cells[e.Row, e.Column].Value; };

                spread.EditMode = true;
                Assert.NotNull(spread.EditingControl);
                spread.EditingControl.Text = "1234";
                // Leaving edit mode commits the editor's text, and the number cell turns "1234"
                // into the numeric value 1234.
                spread.EditMode = false;

                Assert.Null(spread.EditingControl);
                Assert.Equal(3, row);
                Assert.Equal(2, column);
                Assert.Equal(1234.0, System.Convert.ToDouble(valueInChange));
            }
        }

        [Fact]
        public void ClickOnASheetTabRaisesSheetTabClickAndShowsThatSheet()
        {
            using (Form form = new Form())
            {
                FpSpread spread = ShowSpread(form, 3);
                spread.Sheets[1].SheetName = "PL01-1";
                spread.Sheets[2].Visible = false; // a hidden sheet (the program's "header") has no tab
                int tabClicked = -1, activeInHandler = -1;
                spread.SheetTabClick += (s, e) => { tabClicked = e.SheetTabIndex; activeInHandler = spread.ActiveSheetIndex; };

                // Mouse downs along the tab strip, from its right end, until the second sheet shows.
                MethodInfo mouseDown = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
                // Six pixels above the bottom edge falls in the tab strip. The loop steps x left
                // by three pixels from the right end and stops once sheet 1 is active or x passes
                // 0.
                int y = spread.ClientSize.Height - 6;
                for (int x = spread.ClientSize.Width - 1; x >= 0 && spread.ActiveSheetIndex != 1; x -= 3)
                    mouseDown.Invoke(spread, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });

                Assert.Equal(1, tabClicked);
                // The handler still saw sheet 0 as active, so SheetTabClick is raised before the
                // sheet switches.
                Assert.Equal(0, activeInHandler);
                Assert.Equal(1, spread.ActiveSheetIndex);
                Assert.Equal("PL01-1", spread.ActiveSheet.SheetName);
            }
        }
    }
}
