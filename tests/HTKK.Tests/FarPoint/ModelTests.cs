/*
 * Checks the spreadsheet model without a form. Formulas read from an Excel workbook recalculate on
 * edit and survive a save and reopen, inserted and removed rows shift formulas and their
 * references, and a combo cell maps between its shown items and its stored item data. Each test
 * instance gets its own temporary folder, created in the constructor and deleted with all its
 * contents by Dispose.
 */
using System;
using System.IO;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace HTKK.Tests.FarPoint
{
    public class ModelTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "htkk-fp-" + Guid.NewGuid().ToString("N"));

        public ModelTests() { Directory.CreateDirectory(dir); }
        public void Dispose() { Directory.Delete(dir, true); }

        /// <summary>A template like the program's: a data sheet with a total, and a sheet using that total.</summary>
        private string MakeWorkbook()
        {
            HSSFWorkbook book = new HSSFWorkbook();
            ISheet data = book.CreateSheet("Data");
            data.CreateRow(0).CreateCell(0).SetCellValue(10);
            data.CreateRow(1).CreateCell(0).SetCellValue(20);
            data.CreateRow(2).CreateCell(0).SetCellFormula("A1+A2");
            // Data!A3 is 10 + 20 = 30, so this cell is 30 * 2 = 60.
            book.CreateSheet("Tong").CreateRow(0).CreateCell(0).SetCellFormula("Data!A3*2");
            // Evaluating before writing stores each formula's result in the file alongside the
            // formula.
            book.GetCreationHelper().CreateFormulaEvaluator().EvaluateAll();
            string path = Path.Combine(dir, "template.xls");
            using (FileStream fs = File.Create(path)) book.Write(fs);
            return path;
        }

        [Fact]
        public void ChangedValueRecalculatesTheFormulasAndSurvivesSaveAndReopen()
        {
            FpSpread spread = new FpSpread();
            Assert.True(spread.OpenExcel(MakeWorkbook(), (ExcelOpenFlags)1024));
            Assert.Equal(2, spread.Sheets.Count);
            Assert.Equal(30.0, spread.Sheets[0].Cells[2, 0].Value);

            // A1 becomes 15, so A3 is 15 + 20 = 35 and the other sheet's cell is 35 * 2 = 70.
            spread.Sheets[0].Cells[0, 0].Text = "15";
            Assert.Equal(35.0, spread.Sheets[0].Cells[2, 0].Value);
            Assert.Equal(70.0, spread.Sheets[1].Cells[0, 0].Value);

            string saved = Path.Combine(dir, "saved.xls");
            spread.SaveExcel(saved);
            FpSpread reopened = new FpSpread();
            Assert.True(reopened.OpenExcel(saved, ExcelOpenFlags.NoFlagsSet));
            Assert.Equal("Tong", reopened.Sheets[1].SheetName);
            Assert.Equal(15.0, reopened.Sheets[0].Cells[0, 0].Value);
            Assert.Equal("A1+A2", reopened.Sheets[0].Cells[2, 0].Formula);
            Assert.Equal(70.0, reopened.Sheets[1].Cells[0, 0].Value);
            // Three bytes are not a workbook, and OpenExcel reports that by returning false.
            Assert.False(reopened.OpenExcel(new MemoryStream(new byte[] { 1, 2, 3 }), ExcelOpenFlags.DataOnly));
        }

        [Fact]
        public void InsertedRowsMoveTheFormulasBelowAndTheirReferences()
        {
            SheetView sheet = new SheetView();
            sheet.Cells[0, 0].Value = 1.0;
            sheet.Cells[1, 0].Value = 2.0;
            sheet.Cells[2, 0].Formula = "SUM(A1:A2)";
            sheet.Cells[4, 1].Formula = "A3*2";

            // Two rows go in at index 1. Row 0 stays, old rows 1 and 2 move to 3 and 4, and the
            // SUM range spanning the gap grows to A1:A4. The formula at row 4 moves to row 6, with
            // A3 becoming A5.
            sheet.Rows.Add(1, 2);

            Assert.Equal("", sheet.Cells[2, 0].Formula);
            Assert.Equal("SUM(A1:A4)", sheet.Cells[4, 0].Formula);
            Assert.Equal("A5*2", sheet.Cells[6, 1].Formula);
            // A2 is one of the inserted rows, so the sum is 1 + 5 + 0 + 2 = 8 and the moved
            // formula gives 8 * 2 = 16.
            sheet.Cells[1, 0].Value = 5.0;
            Assert.Equal(8.0, sheet.Cells[4, 0].Value);
            Assert.Equal(16.0, sheet.Cells[6, 1].Value);

            // Deleting row 0 moves the sum up to row 3 and shrinks its range by one row.
            sheet.Rows.Remove(0, 1);
            Assert.Equal("SUM(A1:A3)", sheet.Cells[3, 0].Formula);
        }

        [Fact]
        public void ComboCellShowsTheItemOfItsItemData()
        {
            SheetView sheet = new SheetView();
            // Items and ItemData are parallel: item data "02" at index 1 shows "Hải Phòng", and
            // choosing "Hà Nội" stores "01".
            sheet.Cells[0, 0].CellType = new ComboBoxCellType { Items = new[] { "Hà Nội", "Hải Phòng" }, ItemData = new[] { "01", "02" } };

            sheet.Cells[0, 0].Value = "02";
            Assert.Equal("Hải Phòng", sheet.Cells[0, 0].Text);
            sheet.Cells[0, 0].Text = "Hà Nội";
            Assert.Equal("01", sheet.Cells[0, 0].Value);
        }
    }
}
