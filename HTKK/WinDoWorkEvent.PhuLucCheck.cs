/*
 * Validates which appendix rows a user ticked in a spread, and formats report cells for the KHBS
 * sheets. CheckChonPlBctc reads checkbox values from column 0 of the spread's first sheet through
 * IsChecked and AnyChecked. It applies rules chosen by the period's menuID and year, and stops at
 * the first failed rule through Reject, which shows a message and returns false. CellFormatImport
 * forwards a cell event by reflection to a method on WinSettings.InstanceClass.
 * FormatReport_01_1_KHBS looks up a prepared cell type via GetKhbsCellType, puts it on the report
 * cell and rewrites the caller's control type, value and default value through ref parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        /// <summary>
        /// Caption shared by every dialog this file opens, both the confirmation and each
        /// rejection.
        /// </summary>
        private const string NoticeCaption = "Thông báo";

        /// <summary>
        /// Returns true when the ticked rows fit the rules for the period's menuID, false after
        /// showing the message for the first rule broken. The menu blocks are independent if
        /// statements checked in order, so a menuId is tested against every block it falls into.
        /// Row numbers are row indexes on the first sheet, not appendix numbers.
        /// </summary>
        public static bool CheckChonPlBctc(HTKKPeriodInfo periodInfo, FpSpread winFpSpread)
        {
            // Stays true to the end: a false result only comes from an early return, and any
            // exception is logged in the catch and still yields true.
            bool result = true;
            try
            {
                string menuId = periodInfo.menuID;
                string nam = periodInfo.Nam;

                // Each of these tests is a substring search on the comma-separated list, not a
                // split-and-compare on whole codes.
                if ("69,19,22".Contains(menuId))
                {
                    // Rows 1 and 2 both ticked only asks for confirmation here; answering yes lets
                    // the later checks run instead of accepting at once.
                    if (IsChecked(winFpSpread, 1) && IsChecked(winFpSpread, 2))
                    {
                        frmMessage confirm = new frmMessage("0314", "2", "2", NoticeCaption);
                        confirm.ShowDialog();
                        if (!confirm.Yes)
                        {
                            return false;
                        }
                    }
                }

                if ("78,53,54,58,A1,H1,A8,H8".Contains(menuId))
                {
                    // For these menus the same pair is a hard rejection, and row 0 must always be
                    // ticked.
                    if (IsChecked(winFpSpread, 1) && IsChecked(winFpSpread, 2))
                        return Reject("0395", "3");
                    if (!IsChecked(winFpSpread, 0))
                        return Reject("0475", "3");
                }

                if ("A2,A5".Contains(menuId))
                {
                    if (IsChecked(winFpSpread, 1) && IsChecked(winFpSpread, 2))
                        return Reject("0395", "3");
                    if (!IsChecked(winFpSpread, 0))
                        return Reject("0485", "3");
                    if (!IsChecked(winFpSpread, 3))
                        return Reject("0485", "3");
                }

                if ("B3".Contains(menuId))
                {
                    if (IsChecked(winFpSpread, 1) && IsChecked(winFpSpread, 2))
                        return Reject("0395", "3");
                    if (!IsChecked(winFpSpread, 0))
                        return Reject("0491", "3");
                    // Rows 1 and 2 are alternatives: exactly one of them must be ticked, since
                    // both is rejected just above and neither is rejected here.
                    if (!IsChecked(winFpSpread, 1) && !IsChecked(winFpSpread, 2))
                        return Reject("0491", "3");
                    if (!IsChecked(winFpSpread, 3))
                        return Reject("0491", "3");
                }

                if ("B4".Contains(menuId))
                {
                    if (IsChecked(winFpSpread, 1) && IsChecked(winFpSpread, 2))
                        return Reject("0395", "3");
                    if (!IsChecked(winFpSpread, 0))
                        return Reject("0492", "3");
                    if (!IsChecked(winFpSpread, 1) && !IsChecked(winFpSpread, 2))
                        return Reject("0492", "3");
                }

                if ("B5".Contains(menuId))
                {
                    if (IsChecked(winFpSpread, 1) && IsChecked(winFpSpread, 2))
                        return Reject("0395", "3");
                    if (!IsChecked(winFpSpread, 0))
                        return Reject("0493", "3");
                    if (!IsChecked(winFpSpread, 1) && !IsChecked(winFpSpread, 2))
                        return Reject("0493", "3");
                    if (!IsChecked(winFpSpread, 3))
                        return Reject("0493", "3");
                }

                if ("A6".Contains(menuId))
                {
                    if (IsChecked(winFpSpread, 1) && IsChecked(winFpSpread, 2))
                        return Reject("0395", "3");
                    if (!IsChecked(winFpSpread, 0))
                        return Reject("0486", "3");
                    if (!IsChecked(winFpSpread, 1) && !IsChecked(winFpSpread, 2))
                        return Reject("0478", "3");
                }

                if ("A7".Contains(menuId))
                {
                    if (!IsChecked(winFpSpread, 0))
                        return Reject("0484", "3");
                }

                // Here rows 0 and 1 are both required rather than alternatives.
                if ("A3,H3,A9,H9".Contains(menuId))
                {
                    if (!IsChecked(winFpSpread, 0))
                        return Reject("0475", "3");
                    if (!IsChecked(winFpSpread, 1))
                        return Reject("0479", "3");
                }

                if ("C1".Contains(menuId))
                {
                    if (IsChecked(winFpSpread, 1) && IsChecked(winFpSpread, 2))
                        return Reject("0395", "3");
                    if (!IsChecked(winFpSpread, 0))
                        return Reject("0498", "3");
                    if (!IsChecked(winFpSpread, 1) && !IsChecked(winFpSpread, 2))
                        return Reject("0498", "3");
                }

                if ("C2".Contains(menuId))
                {
                    if (!IsChecked(winFpSpread, 0))
                        return Reject("0498", "3");
                    if (!IsChecked(winFpSpread, 1))
                        return Reject("0498", "3");
                }

                if ("C3,C4,C5".Contains(menuId))
                {
                    if (!IsChecked(winFpSpread, 0))
                        return Reject("0499", "3");
                    if (!IsChecked(winFpSpread, 1))
                        return Reject("0499", "3");
                }

                // Menu "03" uses an exact comparison and year-dependent rules. For example, year
                // 2016 rejects row 10, rows 15 to 18 and rows 23 and 24. Year 2019 allows either
                // the group of rows 15 to 18 or the group of rows 19 to 22, but not both, and
                // rejects row 11.
                if (menuId.Equals("03"))
                {
                    int year = ConvertHelpers.ConvertToInt(nam, 0);

                    // Row 14 is refused up to 2015 and row 10 from 2016 onward, so every year
                    // rejects exactly one of the two.
                    if (year <= 2015)
                    {
                        if (IsChecked(winFpSpread, 14))
                            return Reject("0415", "3");
                    }
                    else
                    {
                        if (IsChecked(winFpSpread, 10))
                            return Reject("0414", "3");
                    }

                    // Rows 15 to 18 are only accepted for years 2017 to 2019.
                    if (year < 2017 || year > 2019)
                    {
                        if (AnyChecked(winFpSpread, 18, 15, 16, 17))
                            return Reject("0482", "");
                    }

                    if (year == 2019)
                    {
                        bool firstGroupChecked = AnyChecked(winFpSpread, 18, 15, 16, 17);
                        bool secondGroupChecked = AnyChecked(winFpSpread, 19, 20, 21, 22);
                        if (firstGroupChecked && secondGroupChecked)
                            return Reject("0525", "");
                    }

                    if (year >= 2017)
                    {
                        if (IsChecked(winFpSpread, 11))
                            return Reject("0483", "");
                    }

                    // Row 23 is only accepted for 2020, and row 24 from 2019 onward.
                    if (year != 2020)
                    {
                        if (IsChecked(winFpSpread, 23))
                            return Reject("0503", "");
                    }

                    if (year < 2019)
                    {
                        if (IsChecked(winFpSpread, 24))
                            return Reject("0528", "");
                    }
                }

                if (menuId == "73" || menuId == "55")
                {
                    int year = ConvertHelpers.ConvertToInt(nam, 0);

                    // Row 0 is only accepted for 2020.
                    if (year != 2020)
                    {
                        if (IsChecked(winFpSpread, 0))
                            return Reject("0503", "");
                    }

                    // Row 1 is only accepted for 2021, and even then it is refused for menu "55"
                    // when KieuKy is "Y".
                    if (year != 2021)
                    {
                        if (IsChecked(winFpSpread, 1))
                            return Reject("0541", "");
                    }
                    else if (menuId == "55" && periodInfo.KieuKy == "Y")
                    {
                        if (IsChecked(winFpSpread, 1))
                            return Reject("0542", "");
                    }
                }

                if (menuId == "T5")
                {
                    int year = ConvertHelpers.ConvertToInt(nam, 0);

                    // Row 0 is only accepted for 2021, and in 2021 it is refused when KieuKy is
                    // "D".
                    if (year != 2021)
                    {
                        if (IsChecked(winFpSpread, 0))
                            return Reject("0541", "");
                    }
                    else if (periodInfo.KieuKy == "D")
                    {
                        if (IsChecked(winFpSpread, 0))
                            return Reject("0616", "");
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return result;
        }

        /// <summary>
        /// A cell counts as ticked only when its value is a boolean true; null or any non-bool
        /// value reads as unticked. Only column 0 of sheet 0 is ever read.
        /// </summary>
        private static bool IsChecked(FpSpread spread, int row)
        {
            return spread.Sheets[0].Cells[row, 0].Value as bool? == true;
        }

        /// <summary>
        /// Stops at the first ticked row, so the order of the rows only affects how many cells are
        /// read, not the result.
        /// </summary>
        private static bool AnyChecked(FpSpread spread, params int[] rows)
        {
            foreach (int row in rows)
            {
                if (IsChecked(spread, row))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Shows the message modally and always returns false, which lets callers write "return
        /// Reject(...)" to fail the whole check.
        /// </summary>
        private static bool Reject(string messageId, string iconType)
        {
            frmMessage message = new frmMessage(messageId, "3", iconType, NoticeCaption);
            message.ShowDialog();
            return false;
        }

        /// <summary>
        /// Forwards the event to the method that GetMethod returns, filling each parameter by its
        /// name. A parameter whose name is not listed below keeps a null argument. Any exception
        /// from the lookup or the invoked method is logged, not rethrown.
        /// </summary>
        public static void CellFormatImport(FpSpread winFpSpread, int sheetIndex, long iRow, long iCol)
        {
            try
            {
                MethodInfo method = GetMethod("CellFormatImport");
                // With no target method the event is silently ignored.
                if (method == null) return;

                ParameterInfo[] parameters = method.GetParameters();
                object[] arguments = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    switch (parameters[i].Name)
                    {
                        case "winFpSpread":
                            arguments[i] = winFpSpread;
                            break;
                        case "ToKhaiInfo":
                            arguments[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            arguments[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            arguments[i] = WinSettings.TTPeriodInfo;
                            break;
                        case "sheetIndex":
                            arguments[i] = sheetIndex;
                            break;
                        case "iRow":
                            // iRow and iCol are passed as long values, so the target parameters
                            // must accept a boxed long for Invoke to succeed.
                            arguments[i] = iRow;
                            break;
                        case "iCol":
                            arguments[i] = iCol;
                            break;
                    }
                }
                method.Invoke(WinSettings.InstanceClass, arguments);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// iRow_Report and iCol_Report are 1-based, as shown by the minus one when the cell is
        /// written. The caller reads the results back through the ref parameters, which stay
        /// unchanged when the method returns early. Any exception, such as from a missing map node
        /// or table cell, is logged and leaves the ref values as they were at that point.
        /// </summary>
        public static void FormatReport_01_1_KHBS(SheetView sview_Report, int iRow_Report, int iCol_Report, ref string controlType_Report, ref string value, ref string defaultValue_Report, int sheetIndex_KHBS = 0, HTKKCMCTableInfo tableSInfo = null)
        {
            ReportCellFilter filter = new ReportCellFilter();
            filter.iRow_Report = iRow_Report;
            filter.iCol_Report = iCol_Report;
            try
            {
                HTKKCMCSheetInfo sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex_KHBS];
                // Without the sheet or the prepared cell-type dictionary there is nothing to look
                // up, so the cell keeps its current type.
                if (sheetInfo == null || ConvertHelpers._dicCellType_01_1_KHBS == null) return;

                XmlNode mapNode = WinFnProcess.GetMCT01("MapMCT.xml", WinSettings.ToKhaiInfo.MenuID);
                // Formatting applies when the menu is in this list, when the map node carries a
                // LoaiTienPath attribute, or when the sheet is one of the two KHBS sheets; any one
                // is enough.
                bool applies = "I7,I4,C7,I8,C8".Contains(WinSettings.MenuID)
                    || mapNode.Attributes["LoaiTienPath"] != null
                    || sheetInfo.SheetName == "01-1/KHBS"
                    || sheetInfo.SheetName == "01-KHBS";
                if (!applies) return;

                ICellType cellType;
                // For a table, the report row is shifted back to its template row. For example,
                // template start 10 and report start 25 give an offset of 15, so report row 30
                // maps to template row 15.
                if (tableSInfo != null)
                {
                    int templateRowStart = tableSInfo.Location.DataLocationTemplateRowStart;
                    int reportRowStart = tableSInfo.Location.DataLocationReportRowStart;
                    int rowOffset = reportRowStart - templateRowStart;
                    int templateRow = filter.iRow_Report - rowOffset;

                    HTKKCMCTableCellInfo tableCell = tableSInfo.RowsInfo.Cells.FirstOrDefault(filter.IsTableCellMatch);
                    int templateCol = tableCell.CellTemplate.ColIndex;
                    cellType = GetKhbsCellType(sheetIndex_KHBS, templateRow, templateCol);
                }
                else
                {
                    // Static cells hold their own template position, so no row shift is needed; a
                    // report cell with no static match is left alone.
                    HTKKCMCCellInfo staticCell = sheetInfo.StaticCells.FirstOrDefault(filter.IsStaticCellMatch);
                    if (staticCell == null) return;

                    int templateRow = staticCell.CellTemplate.RowIndex;
                    int templateCol = staticCell.CellTemplate.ColIndex;
                    cellType = GetKhbsCellType(sheetIndex_KHBS, templateRow, templateCol);
                }

                // A missing dictionary entry means this cell has no prepared type.
                if (cellType == null) return;

                // The cell type is set before the type switch, so a type not matched below is
                // still applied while the ref values stay unchanged.
                sview_Report.Cells[filter.iRow_Report - 1, filter.iCol_Report - 1].CellType = cellType;

                Type type = cellType.GetType();
                // Exact type comparisons are used, so a subclass of any of these cell types
                // matches none of the branches.
                if (type == typeof(NumberCellType))
                {
                    ApplyDecimalFormat(((NumberCellType)cellType).DecimalPlaces, ref controlType_Report, ref value, ref defaultValue_Report);
                    return;
                }
                if (type == typeof(CurrencyCellType))
                {
                    ApplyDecimalFormat(((CurrencyCellType)cellType).DecimalPlaces, ref controlType_Report, ref value, ref defaultValue_Report);
                    return;
                }
                if (type == typeof(TextCellType))
                {
                    controlType_Report = "0";
                    return;
                }
                if (type == typeof(MaskCellType))
                {
                    controlType_Report = "14";
                    return;
                }
                if (type == typeof(CheckBoxCellType))
                {
                    controlType_Report = "2";
                    return;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Builds the lookup key from sheet, template row and template column, joined by
        /// Functions.FormatKey with "___". Returns null when no entry exists, which the caller
        /// treats as nothing to format.
        /// </summary>
        private static ICellType GetKhbsCellType(int sheetIndex, int row, int col)
        {
            List<string> keyParts = new List<string>();
            keyParts.Add(sheetIndex.ToString());
            keyParts.Add(row.ToString());
            keyParts.Add(col.ToString());
            string key = Functions.FormatKey(keyParts, "___");

            if (ConvertHelpers._dicCellType_01_1_KHBS.ContainsKey(key))
            {
                CellTypeKHBS khbsCellType = ConvertHelpers._dicCellType_01_1_KHBS[key];
                return khbsCellType.iCellType;
            }
            return null;
        }

        /// <summary>
        /// Builds a default like "0," followed by one zero per decimal place, collapses it to "0"
        /// when there are none, and rounds value to the same count. For example, 2 places give
        /// "0,00" and 2 digits, while 0 places give "0" and 0 digits. A negative count also gives
        /// "0".
        /// </summary>
        private static void ApplyDecimalFormat(int decimalPlaces, ref string controlType_Report, ref string value, ref string defaultValue_Report)
        {
            defaultValue_Report = "0,";
            for (int i = 0; i < decimalPlaces; i++)
            {
                defaultValue_Report = defaultValue_Report + "0";
            }
            if (defaultValue_Report.Length == 2)
            {
                defaultValue_Report = "0";
            }

            controlType_Report = "16";
            // For any positive decimalPlaces this equals decimalPlaces, because the default is two
            // characters plus one zero per place.
            int digits = defaultValue_Report.Length > 2 ? defaultValue_Report.Length - 2 : 0;
            if (!string.IsNullOrEmpty(value))
            {
                value = Math.Round(Convert.ToDouble(value), digits).ToString();
            }
        }
    }
}
