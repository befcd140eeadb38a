/*
 * Turns stored declaration values into cells of a FarPoint spreadsheet sheet and then sizes the
 * row to fit. The cell-type code chooses the handling: "2" is a check mark, "14" is a
 * day/month/year date, "19" is a month/year date, "15" is a button and "16" is a number.
 * SetCellExport writes formatted plain text, with thousands grouping and negatives shown in
 * parentheses. SetCellExportExcel writes plain text for checks, dates and buttons.
 * SetCellAfterExportExcel puts checkbox, mask and button cell types on cells. SetFPSpreadExp looks
 * up a handler by name and invokes it with the global settings objects; every method logs
 * exceptions instead of throwing them.
 */
using System;
using System.Collections.Generic;
using TAX.HTKK.Utilities.Core;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.Linq;
using System.Globalization;
using TAX.HTKK.Utilities.Entity;
using System.Reflection;

namespace HTKK
{
    /// <summary>
    /// Lop ghi nhan cac su kien liên quan đến tờ khai thue
    /// </summary>
    public partial class WinDoWorkEvent
    {
        #region "Form Tờ khai thue"

        #region "Form Excel"
        /// <summary>
        /// Thực hiện nạp dữ liệu vào Cell trên FarPoint Excel View
        /// </summary>
        /// <param name="iRow">vị trí cell (dòng)</param>
        /// <param name="iCol">vị trí cell (cột)</param>
        /// <param name="value">Giá trị</param>
        public static void SetCellExport(FarPoint.Win.Spread.SheetView sview, int iRow, int iCol, string cellType, string value, string defaultValue, int sheetIndex = 0, HTKKCMCTableInfo tableSInfo = null)
        {
            try
            {
                // FormatReport_01_1_KHBS runs first and may rewrite cellType, value and
                // defaultValue through ref, so the switch below works on the adjusted values, not
                // the caller's.
                FormatReport_01_1_KHBS(sview, iRow, iCol, ref cellType, ref value, ref defaultValue, sheetIndex, tableSInfo);
                string strData = value;
                int iRounded = 0;
                if (iRow == 48 && iCol == HTKKFile.ColumnLettersToIndex("W")) iRounded = 1;
                FarPoint.Win.Spread.CellType.TextCellType txt = new FarPoint.Win.Spread.CellType.TextCellType();
                txt.WordWrap = true;
                txt.MaxLength = 500;
                // The formula is cleared and a wrapping text cell type (up to 500 characters) is
                // set so the cell shows the formatted string as literal text rather than a formula
                // result or typed value.
                sview.Cells[iRow - 1, iCol - 1].Formula = "";
                sview.Cells[iRow - 1, iCol - 1].CellType = txt;
                switch (cellType)
                {
                    case "2":
                        // Check cells become "x" for "TRUE", "1" or "X" (letter case ignored) and
                        // empty otherwise; a null value throws here and the exception is only
                        // logged.
                        strData = ((strData.ToUpper() == "TRUE" || strData == "1" || strData.ToUpper() == "X") ? "x" : "");
                        break;
                    case "14":
                        strData = HTKKFormater.toDateDDMMYYYY(strData, false);
                        break;
                    case "19":
                        strData = HTKKFormater.toDateMMYYYY(strData, false);
                        break;
                    case "16"://dinh dang cho cell Number
                        // A number that is zero while printing (WinSettings.isActionPrint) goes to
                        // the else branch, which blanks the cell and returns without touching row
                        // height; otherwise the value is formatted by one of three rules below.
                        if (ConvertHelpers.ConvertToDouble(strData) != 0 || !WinSettings.isActionPrint)
                        {
                            string numFix = "";

                            //Lay cach thuc format dinh dang so
                            if (WinSettings.MenuID == "78" && WinSettings.TTPeriodInfo.DonViTinhMa == "NT" && iRow != 38)
                            {
                                //Nguyen te thi ok ok
                                CultureInfo culture = CultureInfo.CreateSpecificCulture("da-DK");
                                // Menu "78" in the "NT" unit (except row 38) always uses two
                                // decimals with the da-DK culture, which groups with "." and uses
                                // "," as decimal mark: 1234.5 becomes "1.234,50", and -1234.5
                                // becomes "(1.234,50)".
                                numFix = "{0:0,0.00}";
                                strData = string.Format(culture, numFix, ConvertHelpers.ConvertToDouble(strData));
                                if (strData.IndexOf("-") == 0) strData = "(" + strData.Substring(1) + ")";
                            }
                            else
                            {

                                if (HTKKFormater.isNullString(defaultValue) || defaultValue == "0")
                                {
                                    // Rule when there is no default or the default is "0":
                                    // integers grouped by the el-GR culture, which also uses "."
                                    // for thousands; a zero value writes "0" and returns early.
                                    CultureInfo culture = CultureInfo.CreateSpecificCulture("el-GR");
                                    // Nếu giá trị 0 hoặc ko có giá trị thì return luôn
                                    if (ConvertHelpers.ConvertToDouble1(strData) == 0)
                                    {
                                        sview.Cells[iRow - 1, iCol - 1].Text = "0";
                                        return;
                                    }
                                    // Rounds to a whole number first, then formats with "0,0".
                                    // That pattern forces at least two digits, which the next two
                                    // lines undo: 5 gives "05" and becomes "5", while -5 gives
                                    // "-05" and becomes "(5)".
                                    strData = Math.Round(ConvertHelpers.ConvertToDouble(strData), 0).ToString();
                                    strData = string.Format(culture, "{0:0,0}", ConvertHelpers.ConvertToDouble1(strData));
                                    if (strData.Length <= 2 && strData.IndexOf("0") == 0) strData = strData.Substring(1);
                                    if (strData.Length <= 3 && (strData.IndexOf("-0") == 0 || strData.IndexOf("(0") == 0)) strData = "(" + strData.Substring(2) + ")";
                                    // Any remaining leading minus is turned into parentheses, e.g.
                                    // -1234 gives "-1.234" and becomes "(1.234)".
                                    if (strData.IndexOf("-") == 0) strData = "(" + strData.Substring(1) + ")";
                                }
                                else
                                {
                                    // A default containing "." supplies the decimal count as the
                                    // characters after its last "." and is itself written when the
                                    // value is zero.
                                    if (defaultValue.IndexOf(".") > -1)
                                    {
                                        // Nếu giá trị 0 hoặc ko có giá trị thì return luôn
                                        if (ConvertHelpers.ConvertToDouble1(strData) == 0)
                                        {
                                            sview.Cells[iRow - 1, iCol - 1].Text = defaultValue;
                                            return;
                                        }

                                        // Example: default "0.000" gives 3 decimals, pattern
                                        // "{0:0,0.000}", so 1234.5678 is shown as "1.234,568"
                                        // under da-DK.
                                        iRounded = defaultValue.Substring(defaultValue.LastIndexOf(".") + 1).Length;
                                        CultureInfo culture = CultureInfo.CreateSpecificCulture("da-DK");
                                        numFix = "{0:0,0." + HTKKFile.GetStrByLengh("0", iRounded) + "}";
                                        strData = string.Format(culture, numFix, ConvertHelpers.ConvertToDouble(strData));
                                        if (strData.IndexOf("-") == 0) strData = "(" + strData.Substring(1) + ")";
                                    }
                                    else if (defaultValue.IndexOf(",") > -1)
                                    {
                                        // Nếu giá trị 0 hoặc ko có giá trị thì return luôn
                                        if (ConvertHelpers.ConvertToDouble1(strData) == 0)
                                        {
                                            sview.Cells[iRow - 1, iCol - 1].Text = defaultValue;
                                            return;
                                        }

                                        // A default containing "," gives the decimal count from
                                        // its last "," part, e.g. "0,00" gives 2 decimals. The
                                        // formatted text is then trimmed of leading zeros and a
                                        // zero fraction.
                                        iRounded = defaultValue.Substring(defaultValue.LastIndexOf(",") + 1).Length;

                                        CultureInfo culture = CultureInfo.CreateSpecificCulture("da-DK");
                                        numFix = "{0:0,0." + HTKKFile.GetStrByLengh("0", iRounded) + "}";
                                        strData = string.Format(culture, numFix, ConvertHelpers.ConvertToDouble(strData));
                                        // When the whole-number part is zero the leading padding
                                        // is collapsed, e.g. 0.5 formats as "00,50" and becomes
                                        // "0,50".
                                        if (ConvertHelpers.ConvertToDouble(strData.Split(',')[0].Replace(".","")) ==0)
                                        {
                                            strData = "0," + strData.Split(',')[1];
                                        }
                                        else
                                        {
                                            // Otherwise leading zeros are stripped and the
                                            // default's zero fraction is removed, e.g. 5 formats
                                            // as "05,00", which becomes "5,00" and then "5". In
                                            // the same way, 1234 shown as "1.234,00" becomes
                                            // "1.234", while "1.234,50" keeps its fraction.
                                            strData = strData.TrimStart('0').Replace("," + defaultValue.Split(',')[1],"");
                                        }
                             
                                        if (strData.IndexOf("-") == 0) strData = "(" + strData.Substring(1) + ")";

                                        // The text written here is written again after the switch,
                                        // so the menu "38" rule below can still change it.
                                        sview.Cells[iRow - 1, iCol - 1].Text = strData;
                                    }
                                }
                            }
                        }
                        else
                        {
                            sview.Cells[iRow - 1, iCol - 1].Text = "";
                            return;
                        }

                        break;
                }
                // For menu "38", a value whose part after the first comma is zero loses that part.
                // For example, "(1.234,00)" splits into "(1.234" and "00)", the ")" is removed to
                // test "00", and the closing parenthesis is then restored to give "(1.234)".
                if (!String.IsNullOrEmpty(strData) && strData.IndexOf(",") > 0)
                {
                    if (WinSettings.MenuID == "38")
                    {
                        if (ConvertHelpers.ConvertToInt(strData.Split(',')[1].Replace(")", ""), 0) == 0)
                        {
                            strData = strData.Split(',')[0];
                            if (strData.StartsWith("(")) strData += ")";
                        }
                    }
                }

                sview.Cells[iRow - 1, iCol - 1].Text = strData;

                // Row height is compared with the height FarPoint prefers for the row's current
                // content; each menu applies its own rule below.
                FarPoint.Win.Spread.Row curRow = sview.Rows[iRow - 1];
                float currentRowPreferredHeight = curRow.GetPreferredHeight();
                if (WinSettings.MenuID == "68") // Giải trình truong hop lap ket qua KD HDong
                {
                    // Menu "68" grows rows holding text over 30 characters, adding five times the
                    // preferred-to-current height ratio: preferred 40 and current 20 give a ratio
                    // of 2, so the new height is 40 + 10 = 50.
                    if (strData.Length > 30)
                    {
                        float pixelPerCharacter = currentRowPreferredHeight / curRow.Height;
                        currentRowPreferredHeight += pixelPerCharacter * 5;
                        curRow.Height = currentRowPreferredHeight;
                    }
                }
                else if (WinSettings.MenuID == "33" && (iRow == 61 || iRow == 62))
                {
                }
                else if (WinSettings.MenuID == "N7")//thuế GTGT của DN cung ứng DVụ XK
                {
                    // Menu "N7" only ever enlarges a row, adding eight times the ratio, e.g.
                    // preferred 30 and current 15 give 30 + 16 = 46. Menu "33" rows 61 and 62 keep
                    // their height, and all other menus take the preferred height, which can also
                    // shrink the row.
                    if (curRow.Height < currentRowPreferredHeight)
                    {
                        float pixelPerCharacter = currentRowPreferredHeight / curRow.Height;
                        currentRowPreferredHeight += pixelPerCharacter * 8;
                        curRow.Height = currentRowPreferredHeight;
                    }
                }
                else
                    curRow.Height = currentRowPreferredHeight;

            }
            catch (Exception ex)
            {
                // Any failure is logged with the method name and swallowed, so the cell keeps
                // whatever was written before the exception.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Thực hiện nạp dữ liệu vào Cell trên FarPoint Excel View
        /// </summary>
        /// <param name="iRow">vị trí cell (dòng)</param>
        /// <param name="iCol">vị trí cell (cột)</param>
        /// <param name="value">Giá trị</param>
        public static void SetCellExportExcel(FarPoint.Win.Spread.SheetView sview, int iRow, int iCol, string cellType, string value, string defaultValue)
        {
            try
            {
                // Unlike SetCellExport, values here are not passed through FormatReport_01_1_KHBS
                // and number cells ("16") are left as they are.
                string strData = value;

                switch (cellType)
                {
                    case "2":
                        strData = ((strData.ToUpper() == "TRUE" || strData == "1" || strData.ToUpper() == "X") ? "x" : "");
                        // Check and date cells get a fresh text cell type before the converted
                        // string is written, so the sheet holds plain text rather than checkbox or
                        // mask cells.
                        sview.Cells[iRow - 1, iCol - 1].CellType = new FarPoint.Win.Spread.CellType.TextCellType();
                        sview.Cells[iRow - 1, iCol - 1].Text = strData;
                        break;
                    case "14":
                        strData = HTKKFormater.toDateDDMMYYYY(strData, false);
                        sview.Cells[iRow - 1, iCol - 1].CellType = new FarPoint.Win.Spread.CellType.TextCellType();
                        sview.Cells[iRow - 1, iCol - 1].Text = strData;
                        break;
                    case "19":
                        strData = HTKKFormater.toDateMMYYYY(strData, false);
                        sview.Cells[iRow - 1, iCol - 1].CellType = new FarPoint.Win.Spread.CellType.TextCellType();
                        sview.Cells[iRow - 1, iCol - 1].Text = strData;
                        break;
                    case "15":
                        sview.Cells[iRow - 1, iCol - 1].CellType = new FarPoint.Win.Spread.CellType.TextCellType();
                        // Button cells ("15") are emptied by setting Value to an empty string on a
                        // text cell.
                        sview.Cells[iRow - 1, iCol - 1].Value = "";
                        break;
                    case "16": break;
                }
                //Chiều cao của hàng
                FarPoint.Win.Spread.Row curRow = sview.Rows[iRow - 1];
                float currentRowPreferredHeight = curRow.GetPreferredHeight();
                // The height is only reset when it is more than 5 away from the preferred height,
                // e.g. a height of 20 is kept when the preferred height is 23 but becomes 30 when
                // it is 30.
                if (curRow.Height < currentRowPreferredHeight - 5 || curRow.Height > currentRowPreferredHeight + 5)
                    curRow.Height = currentRowPreferredHeight;

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Thực hiện nạp dữ liệu vào Cell trên FarPoint Excel View
        /// </summary>
        /// <param name="iRow">vị trí cell (dòng)</param>
        /// <param name="iCol">vị trí cell (cột)</param>
        /// <param name="value">Giá trị</param>
        public static void SetCellAfterExportExcel(FarPoint.Win.Spread.SheetView sview, int iRow, int iCol, string cellType, string value, string defaultValue)
        {
            try
            {
                string strData = value;                
                switch (cellType)
                {
                    case "2":
                        // The checkbox receives the raw value text; no "x" conversion is done
                        // here.
                        sview.Cells[iRow - 1, iCol - 1].CellType = new FarPoint.Win.Spread.CellType.CheckBoxCellType();
                        sview.Cells[iRow - 1, iCol - 1].Text = value;
                        break;
                    case "14":
                        FarPoint.Win.Spread.CellType.MaskCellType dateCellType = new FarPoint.Win.Spread.CellType.MaskCellType();
                        // The mask allows digits in the dd/mm/yyyy layout and shows '.' in
                        // unfilled positions; code "19" below uses the mm/yyyy layout the same
                        // way.
                        dateCellType.Mask = "00/00/0000";
                        dateCellType.MaskChar = '.';
                        sview.Cells[iRow - 1, iCol - 1].CellType = dateCellType;
                        sview.Cells[iRow - 1, iCol - 1].Text = value;
                        break;
                    case "19":
                        FarPoint.Win.Spread.CellType.MaskCellType dateMMCellType = new FarPoint.Win.Spread.CellType.MaskCellType();
                        dateMMCellType.Mask = "00/0000";
                        dateMMCellType.MaskChar = '.';
                        sview.Cells[iRow - 1, iCol - 1].CellType = dateMMCellType;
                        sview.Cells[iRow - 1, iCol - 1].Text = value;
                        break;
                    case "15":
                        // The button shows defaultValue as its caption with blue text and no
                        // shadow, and TwoState false keeps it from staying pressed; the cell value
                        // itself is not set.
                        FarPoint.Win.Spread.CellType.ButtonCellType buttonCellType = new FarPoint.Win.Spread.CellType.ButtonCellType();
                        buttonCellType.TwoState = false;
                        buttonCellType.Text = defaultValue;
                        buttonCellType.ShadowSize = 0;
                        buttonCellType.TextColor = System.Drawing.Color.Blue;
                        sview.Cells[iRow - 1, iCol - 1].CellType = buttonCellType;
                        break;
                }
                //Chiều cao của hàng
                FarPoint.Win.Spread.Row curRow = sview.Rows[iRow - 1];
                float currentRowPreferredHeight = curRow.GetPreferredHeight();
                if (curRow.Height < currentRowPreferredHeight - 5 || curRow.Height > currentRowPreferredHeight + 5)
                    curRow.Height = currentRowPreferredHeight;

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion

        #endregion

        public static void SetFPSpreadExp(FarPoint.Win.Spread.FpSpread winFpExp, List<HTKKCMCSheetInfo> sheetInfos)
        {
            try
            {

                // GetMethod resolves a method named "SetFPSpreadExp" by name; when none is found
                // the call does nothing.
                MethodInfo method = GetMethod("SetFPSpreadExp");
                if (method != null)
                {
                    // The target method must accept these six arguments in this exact order
                    // (spread, sheet list, period info, declaration info, common info, header
                    // info), or Invoke throws and the exception is only logged.
                    object[] parametersArray = new object[] { winFpExp,
                                                                    sheetInfos ,
                                                                    WinSettings.TTPeriodInfo ,
                                                                    WinSettings.ToKhaiInfo ,
                                                                    WinSettings.TTinChung ,
                                                                    WinSettings.HTKKHeaderInfo };
                    // The method is invoked on WinSettings.InstanceClass; exceptions thrown inside
                    // it surface here wrapped by reflection and are logged by the catch below.
                    method.Invoke(WinSettings.InstanceClass, parametersArray);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
