// Stand-in for FarPoint Spread for Windows Forms: formula calculation. The sheets of a spread are mirrored into an
// in-memory NPOI workbook (values and formulas, kept in step as values change) and NPOI's evaluator computes the
// formulas; the results are written back as the cells' values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NCellType = NPOI.SS.UserModel.CellType;

namespace FarPoint.Win.Spread.Model
{
    internal class CalcMirror
    {
        private static int structureStamp;
        private static readonly object calcLock = new object();

        private readonly List<SheetView> sheets;
        private readonly List<string> names;
        private readonly int stamp;
        private readonly HSSFWorkbook book = new HSSFWorkbook();
        private readonly IFormulaEvaluator evaluator;
        private readonly Dictionary<SheetView, ISheet> map = new Dictionary<SheetView, ISheet>();
        private readonly List<KeyValuePair<SheetView, ICell>> formulas = new List<KeyValuePair<SheetView, ICell>>();

        /// <summary>Formulas were set or moved, or rows/columns/sheets changed: mirrors are built again.</summary>
        internal static void StructureChanged()
        {
            System.Threading.Interlocked.Increment(ref structureStamp);
        }

        /// <summary>The sheets a formula of this sheet can reach: those of its spread, or itself alone.</summary>
        internal static List<SheetView> Group(SheetView sheet)
        {
            return sheet.FpSpread != null && sheet.FpSpread.Sheets.Contains(sheet) ? sheet.FpSpread.Sheets.ToList() : new List<SheetView> { sheet };
        }

        /// <summary>Recalculates when a value changed since the last calculation and the sheet calculates automatically.</summary>
        internal static void EnsureCalculated(SheetView sheet)
        {
            if (!sheet.AutoCalculation || !sheet.calcDirty && !Group(sheet).Any(s => s.calcDirty)) return;
            Calculate(sheet);
        }

        /// <summary>Evaluates every formula of the sheet's spread and stores the results.</summary>
        internal static void Calculate(SheetView sheet)
        {
            lock (calcLock)
            {
                List<SheetView> group = Group(sheet);
                CalcMirror m = sheet.mirror;
                if (m == null || m.stamp != structureStamp || !m.sheets.SequenceEqual(group)
                    || !m.names.SequenceEqual(group.Select(s => s.SheetName)))
                {
                    m = new CalcMirror(group);
                    foreach (SheetView s in group) s.mirror = m;
                }
                m.Evaluate();
                foreach (SheetView s in group) s.calcDirty = false;
            }
        }

        private CalcMirror(List<SheetView> group)
        {
            sheets = group;
            names = group.Select(s => s.SheetName).ToList();
            stamp = structureStamp;
            // A sheet name Excel does not take ("PL 01-5/GTGT") gets a safe one in the mirror, and the formulas follow it.
            Dictionary<string, string> renamed = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (SheetView s in group)
            {
                string name = s.SheetName ?? "";
                try { WorkbookUtil.ValidateSheetName(name); }
                catch (ArgumentException) { name = WorkbookUtil.CreateSafeSheetName(name); }
                if (name.Length == 0 || book.GetSheet(name) != null) name = "Sheet_" + book.NumberOfSheets;
                map[s] = book.CreateSheet(name);
                if (name != (s.SheetName ?? "") && !renamed.ContainsKey(s.SheetName ?? "")) renamed[s.SheetName ?? ""] = name;
            }
            foreach (SheetView s in group)
                foreach (KeyValuePair<long, CellData> p in s.cells)
                {
                    ICell cell = CellAt(map[s], SheetView.RowOf(p.Key), SheetView.ColOf(p.Key), p.Value.Value != null || p.Value.Formula != null);
                    if (cell == null) continue;
                    Put(cell, p.Value.Value);
                }
            // Formulas after all sheets and values exist, so that references to other sheets resolve.
            foreach (SheetView s in group)
                foreach (KeyValuePair<long, CellData> p in s.cells.Where(p => p.Value.Formula != null))
                {
                    ICell cell = CellAt(map[s], SheetView.RowOf(p.Key), SheetView.ColOf(p.Key), true);
                    if (cell == null) continue;
                    try
                    {
                        cell.SetCellFormula(FormulaText.RenameSheets(p.Value.Formula, renamed));
                        formulas.Add(new KeyValuePair<SheetView, ICell>(s, cell));
                    }
                    catch (Exception)
                    {
                        // A formula NPOI cannot read keeps its last value.
                    }
                }
            evaluator = book.GetCreationHelper().CreateFormulaEvaluator();
        }

        private static ICell CellAt(ISheet sheet, int row, int col, bool create)
        {
            if (row > 65535 || col > 255) return null;
            IRow r = sheet.GetRow(row) ?? (create ? sheet.CreateRow(row) : null);
            return r == null ? null : r.GetCell(col) ?? (create ? r.CreateCell(col) : null);
        }

        /// <summary>Keeps the mirror in step with a value set in a sheet.</summary>
        internal void SetValue(SheetView sheet, int row, int col, object value)
        {
            ISheet s;
            if (!map.TryGetValue(sheet, out s)) return;
            lock (calcLock)
            {
                ICell cell = CellAt(s, row, col, value != null);
                if (cell == null || cell.CellType == NCellType.Formula) return;
                Put(cell, value);
                // Only the formulas that depend on the cell are evaluated again.
                evaluator.NotifyUpdateCell(cell);
            }
        }

        private static void Put(ICell cell, object v)
        {
            double d;
            string text = v as string;
            if (v == null || text == "") cell.SetBlank();
            else if (v is bool) cell.SetCellValue((bool)v);
            else if (v is DateTime) cell.SetCellValue(((DateTime)v).ToOADate());
            else if (text != null)
            {
                // Numbers typed as text count as numbers, except codes with leading zeros.
                string t = text.Trim();
                bool leadingZero = t.Length > 1 && t[0] == '0' && char.IsDigit(t[1]);
                if (!leadingZero && double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) cell.SetCellValue(d);
                else cell.SetCellValue(text);
            }
            else
            {
                try { cell.SetCellValue(Convert.ToDouble(v, CultureInfo.InvariantCulture)); }
                catch (Exception) { cell.SetCellValue(Convert.ToString(v, CultureInfo.InvariantCulture)); }
            }
        }

        private void Evaluate()
        {
            foreach (KeyValuePair<SheetView, ICell> f in formulas)
            {
                object result;
                try
                {
                    CellValue cv = evaluator.Evaluate(f.Value);
                    if (cv == null) result = 0.0;
                    else if (cv.CellType == NCellType.Numeric) result = cv.NumberValue;
                    else if (cv.CellType == NCellType.String) result = cv.StringValue;
                    else if (cv.CellType == NCellType.Boolean) result = cv.BooleanValue;
                    else if (cv.CellType == NCellType.Error) result = FormulaError.ForInt(cv.ErrorValue).String;
                    else result = 0.0;
                }
                catch (Exception)
                {
                    continue;
                }
                CellData d = f.Key.GetData(f.Value.RowIndex, f.Value.ColumnIndex);
                if (d != null) d.Value = result;
            }
        }
    }
}
