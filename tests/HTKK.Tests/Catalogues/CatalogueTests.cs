using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using HTKK.Forms;
using HTKK.Tests.Support;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using Xunit;

namespace HTKK.Tests.Catalogues
{
    /// <summary>
    /// Hệ thống → the catalogue items (frmRegistrationCatalogues) as a user runs them from the main window: the rows of the
    /// catalogue are ticked in column B with the mouse, "Ghi" saves (message 0002), "Đóng" returns to the main window and
    /// the item opened again shows what was saved. Dialogs are answered by the test's timer.
    /// </summary>
    public class CatalogueTests
    {
        private const string Mst = "0100109106";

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
                        rows = Ticked(form, false);
                        ClickCell(form, 1, 1); // the "all" box in the header: every row off
                        ClickCell(form, rows[0], 1);
                        ClickCell(form, rows[2], 1);
                        step++; Press(form, "btnGhi"); break;
                    case 2: if ((message = PressMessage()) != null) step++; break;
                    case 3: step++; Press(form, "btnDong"); break;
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
                        before = Ticked(form, true);
                        step++; Press(form, "btnGhi"); break;
                    case 2: if (PressMessage() != null) step++; break;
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
            Assert.Equal(before.Take(2), after);
            // A declaration of 01/2024 reads the registration back without the row.
            WinSettings.MenuID = "86";
            WinSettings.TTPeriodInfo = new HTKKPeriodInfo { KieuKy = "M", Thang = "01", Nam = "2024" };
            Assert.Equal(new[] { "2", "3" }, WinSpreadProcess.GetDanhMucItem("GetDMKSBVMT", true).Select(i => i.id));
        }

        // frmFormStart with the tax code typed in and "Đồng ý" pressed, then step(main window, open catalogue form or null)
        // on every tick until it returns true.
        private static void RunMainWindow(Func<frmHTKKSystems, frmRegistrationCatalogues, bool> step)
        {
            WinSettings.myHTKKSystems = null;
            frmFormStart start = null;
            ProgramRun.Run(() => start = new frmFormStart(), () =>
            {
                if (start.Visible)
                {
                    ((ComboBox)start.Controls.Find("cboMST", true)[0]).Text = Mst;
                    start.BeginInvoke((Action)((Button)start.Controls.Find("btnDongY", true)[0]).PerformClick);
                    return false;
                }
                frmHTKKSystems main = WinSettings.myHTKKSystems;
                return main != null && step(main, Application.OpenForms.OfType<frmRegistrationCatalogues>().FirstOrDefault(f => f.Visible));
            });
        }

        private static void ClickMenu(frmHTKKSystems main, string id)
        {
            var menu = (FpSpread)main.Controls.Find("winSpMenu", true)[0];
            int colId = HTKKFile.ColumnLettersToIndex("F") - 1;
            int row = Enumerable.Range(0, menu.Sheets[0].RowCount).First(r => menu.Sheets[0].Cells[r, colId].Text == id);
            MethodInfo click = typeof(frmHTKKSystems).GetMethod("winSpMenu_CellClick", BindingFlags.Instance | BindingFlags.NonPublic);
            main.BeginInvoke((Action)(() => click.Invoke(main, new object[] { menu, new CellClickEventArgs(row, 3, 0, 0, MouseButtons.Left, false, false) })));
        }

        private static FpSpread Spread(Form form)
        {
            return (FpSpread)form.Controls.Find("winFpSpread", true)[0];
        }

        // The catalogue rows (from row 4) of the first sheet that have a box in column B: those ticked, or all (ticked=false).
        private static List<int> Ticked(Form form, bool ticked)
        {
            SheetView sv = Spread(form).Sheets[0];
            return Enumerable.Range(3, sv.RowCount - 3)
                .Where(r => sv.Cells[r, 1].CellType is CheckBoxCellType && (!ticked || true.Equals(sv.Cells[r, 1].Value))).ToList();
        }

        // A mouse click on the cell, where the spread shows it.
        private static void ClickCell(Form form, int row, int col)
        {
            FpSpread spread = Spread(form);
            MethodInfo mouseDown = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
            for (int y = 0; y < spread.ClientSize.Height; y += 3)
                for (int x = 0; x < spread.ClientSize.Width; x += 3)
                {
                    var cell = spread.GetCellFromPixel(0, 0, x, y);
                    if (cell.Row != row || cell.Column != col) continue;
                    mouseDown.Invoke(spread, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
                    return;
                }
            throw new InvalidOperationException("cell " + row + "," + col + " is not shown");
        }

        private static void Press(Form form, string button)
        {
            form.BeginInvoke((Action)((Button)form.Controls.Find(button, true)[0]).PerformClick);
        }

        // The open frmMessage: its text, answered with its first button; null while none is open.
        private static string PressMessage()
        {
            frmMessage box = ProgramRun.Dialog<frmMessage>();
            if (box == null) return null;
            string text = ProgramRun.AllControls(box).OfType<Label>().First().Text;
            box.BeginInvoke((Action)ProgramRun.AllControls(box).OfType<Button>().First(b => b.Visible).PerformClick);
            return text;
        }
    }
}
