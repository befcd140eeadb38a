using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using HTKK.Tests.Support;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using Xunit;
using static HTKK.Tests.Declaration.Declaration01GTGTTests;

namespace HTKK.Tests.Catalogues
{
    /// <summary>
    /// Hệ thống → the catalogue items (frmRegistrationCatalogues) as a user runs them from the main window: the rows of the
    /// catalogue are ticked in column B with the mouse, "Ghi" saves (message 0002), "Đóng" returns to the main window and
    /// the item opened again shows what was saved. Dialogs are answered by the test's timer.
    /// </summary>
    public class CatalogueTests
    {
        [Theory]
        [InlineData("100_13", "Catalogue_BVMT_092019_CF.xml")] // from 10/2019: the registration is dmcf/active of the config
        [InlineData("100_10", "Catalogue_072016_01.xml")]      // older catalogue: the last flag of each Cell@Value
        public void TwoRegisteredRowsAreSavedAndShownAgainWhenTheItemIsOpenedAgain(string menuId, string savedFile)
        {
            string root = ProgramRun.NewLayout();
            List<int> rows = null, reopened = null;
            string message = null;
            int step = 0;
            RunMainWindow((main, form) =>
            {
                switch (step)
                {
                    case 0: step++; ClickMenu(main, menuId); break;
                    case 1:
                        if (form == null) break;
                        // Every row that has a box, ticked or not. rows[0] and rows[2] below need
                        // at least three such rows in the catalogue.
                        rows = Ticked(form, false);
                        ClickCell(form, 1, 1); // the "all" box in the header: every row off
                        // The first and third rows are ticked with the second left off, so the
                        // result shows which rows were saved, not just a leading run.
                        ClickCell(form, rows[0], 1);
                        ClickCell(form, rows[2], 1);
                        step++; Press(form, "btnGhi"); break;
                    case 2: if ((message = PressMessage("btnOK")) != null) step++; break;
                    case 3: step++; Press(form, "btnDong"); break;
                    // Reopened only once the old form is gone. Otherwise `form` in step 5 could
                    // still be the first instance.
                    case 4: if (form == null && main.Visible) { step++; ClickMenu(main, menuId); } break;
                    case 5:
                        if (form == null) break;
                        reopened = Ticked(form, true);
                        step++; Press(form, "btnDong"); break;
                    case 6: return form == null && main.Visible;
                }
                return false;
            });

            Assert.Equal(HTKKFile.GetMessage("0002"), message);
            Assert.True(File.Exists(Path.Combine(root, "DataFiles", Mst, savedFile)));
            // Only the two clicked rows come back ticked, in row order.
            Assert.Equal(new[] { rows[0], rows[2] }, reopened);
        }

        [Fact]
        public void ARowWithoutItsCodeIsLeftOutOfTheRegistration()
        {
            string root = ProgramRun.NewLayout();
            // The BVMT catalogue of the layout with a third row that lacks its code (id), and a taxpayer of Cục Thuế 101.
            File.WriteAllText(Path.Combine(root, "InterfaceIni", "Catalogue_BVMT_092019_01.xml"),
                "<danhmuc><type>BVMT</type><items>" +
                "<item><id>2</id><ma>I1</ma><ten>Đá khối</ten><dvt>m3</dvt><giatoithieu>90000</giatoithieu><check>true</check></item>" +
                "<item><id>3</id><ma>I2</ma><ten>Cát vàng</ten><dvt>m3</dvt><giatoithieu>5000</giatoithieu><check>true</check></item>" +
                "<item><ma>I3</ma><ten>Đất sét</ten><dvt>m3</dvt><giatoithieu>2000</giatoithieu><check>true</check></item>" +
                "</items></danhmuc>");
            Directory.CreateDirectory(Path.Combine(root, "DataFiles", Mst));
            File.WriteAllText(Path.Combine(root, "DataFiles", Mst, "Header.xml"),
                "<Sections><Section Dynamic=\"0\"><Cells><Cell Path=\"maCQTCapCuc\" Value=\"10100\" /></Cells></Section></Sections>");
            List<int> before = null, after = null;
            int step = 0;
            RunMainWindow((main, form) =>
            {
                switch (step)
                {
                    case 0: step++; ClickMenu(main, "100_13"); break;
                    case 1:
                        if (form == null) break;
                        // All three rows show ticked before saving, including the one without an
                        // id.
                        before = Ticked(form, true);
                        step++; Press(form, "btnGhi"); break;
                    case 2: if (PressMessage("btnOK") != null) step++; break;
                    case 3: step++; Press(form, "btnDong"); break;
                    case 4: if (form == null && main.Visible) { step++; ClickMenu(main, "100_13"); } break;
                    case 5:
                        if (form == null) break;
                        after = Ticked(form, true);
                        step++; Press(form, "btnDong"); break;
                    case 6: return form == null && main.Visible;
                }
                return false;
            });

            Assert.Equal(3, before.Count); // all three shown ticked until saved
            // After saving and reopening, only the two rows that have an id remain.
            Assert.Equal(before.Take(2), after);
            // A declaration of 01/2024 reads the registration back without the row.
            WinSettings.MenuID = "86";
            WinSettings.TTPeriodInfo = new HTKKPeriodInfo { KieuKy = "M", Thang = "01", Nam = "2024" };
            // The row without an id is absent from the registration as read back.
            Assert.Equal(new[] { "2", "3" }, WinSpreadProcess.GetDanhMucItem("GetDMKSBVMT", true).Select(i => i.id));
        }

        // The main window (ProgramRun.RunMainWindow); step(main window, open catalogue form or null) on every tick until true.
        private static void RunMainWindow(Func<frmHTKKSystems, frmRegistrationCatalogues, bool> step)
        {
            // Only a visible catalogue form is passed, so a closed form reads as null.
            ProgramRun.RunMainWindow(Mst, main => step(main, Application.OpenForms.OfType<frmRegistrationCatalogues>().FirstOrDefault(f => f.Visible)));
        }

        // The catalogue rows (from row 4) of the first sheet that have a box in column B: those ticked, or all (ticked=false).
        private static List<int> Ticked(Form form, bool ticked)
        {
            SheetView sv = Spread(form).Sheets[0];
            // Rows from index 3 to the last, e.g. RowCount 8 gives 3 to 7. A RowCount below 3
            // makes the count negative and throws.
            return Enumerable.Range(3, sv.RowCount - 3)
                .Where(r => sv.Cells[r, 1].CellType is CheckBoxCellType && (!ticked || true.Equals(sv.Cells[r, 1].Value))).ToList();
        }

        // A mouse click on the cell, where the spread shows it.
        private static void ClickCell(Form form, int row, int col)
        {
            FpSpread spread = Spread(form);
            // OnMouseDown is protected, so it is invoked by reflection to make the spread handle
            // the press as from the mouse.
            MethodInfo mouseDown = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
            // The client area is scanned in 3-pixel steps. A cell narrower than the step can be
            // missed, and a cell out of view throws below.
            for (int y = 0; y < spread.ClientSize.Height; y += 3)
                for (int x = 0; x < spread.ClientSize.Width; x += 3)
                {
                    // Only viewport (0, 0) is searched.
                    var cell = spread.GetCellFromPixel(0, 0, x, y);
                    if (cell.Row != row || cell.Column != col) continue;
                    mouseDown.Invoke(spread, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
                    return;
                }
            throw new InvalidOperationException("cell " + row + "," + col + " is not shown");
        }
    }
}
