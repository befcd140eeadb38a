/*
 * Sets up the FarPoint Spread cell editors for a tax form sheet. fpSpFormatTableCell is the
 * dispatcher: it reads a cell's control-type code and installs a dropdown, a text cell or a
 * template format, then corrects the row height. The other helpers each install one cell type
 * (button, checkbox, date or month-year mask, text, number, currency) or rebuild a cell type from
 * the type the template already carries. The helpers take 1-based row and column numbers and
 * subtract 1 when indexing sView.Cells. Every method that touches the sheet catches its own
 * exceptions and logs them under the method name instead of rethrowing, so a failing cell leaves
 * the sheet partly formatted rather than stopping the caller.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class WinSpreadProcess
    {
        #region " Hàm dùng chung"

        /// <summary>
        /// Chooses the editor for one table cell from cellInfo.Controltype. Numeric codes map to
        /// fixed dropdown sources: dictionaries, DM* helpers or GetDanhMuc lookups by name. "0"
        /// clears the cell into a text cell. "2" and any code of three characters or fewer go to
        /// fpSpFormatTableCellTemplate. After the switch, the row's height is snapped to its
        /// preferred height. Any exception, such as a missing "ALL" key, is logged, and the height
        /// correction is skipped.
        /// </summary>
        public static void fpSpFormatTableCell(SheetView sView, int iDataLocationTemplateRowStart, HTKKCMCTableCellInfo cellInfo)
        {
            try
            {
                int iRow = iDataLocationTemplateRowStart;
                int iCol = cellInfo.CellTemplate.ColIndex;
                string strtype = cellInfo.Controltype;
                string value = cellInfo.CellTemplate.Value;
                string defaultValue = cellInfo.DefaultValue;
                HTKKCMCValidate validate = cellInfo.Validate;
                int ToKhaiVAT = 0;
                // ToKhaiVAT is set only for column BE on rows 39 and 40.
                if ((iRow == 39 || iRow == 40) && iCol == HTKKFile.ColumnLettersToIndex("BE")) ToKhaiVAT = 1;
                // Black is read as "no colour set". The default colour is taken from the cell's
                // current background before any cell type is installed, so it reflects the
                // template's own fill.
                if (cellInfo.Validate.ColorDefault == Color.Black) cellInfo.Validate.ColorDefault = sView.Cells[iRow - 1, iCol - 1].BackColor;
                switch (strtype)
                {
                    case "3":
                        WinInsertComboxKey(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.QuanHe);
                        break;
                    case "4":
                        WinInsertComboxKey(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.QuocTich);
                        break;
                    case "5":
                        // These five menu IDs take their province list from TinhTP_VN. Every other
                        // menu uses TinhTP.
                        if (WinSettings.MenuID == "G1" || WinSettings.MenuID == "G4" || WinSettings.MenuID == "N5" || WinSettings.MenuID == "H5" || WinSettings.MenuID == "O7")
                        {
                            WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.TinhTP_VN);
                        }
                        else
                        {
                            WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.TinhTP);
                        }
                        break;
                    case "6":
                        // Reading the "ALL" entry throws if the key is absent. The catch below
                        // then logs the error, and the row height step is not reached.
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.dicQuanHuyenByTinhTP["ALL"]);
                        break;
                    case "7":
                        // Same "ALL" lookup as the case above, on the ward dictionary keyed by
                        // district.
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.dicPhuongXaByQuanHuyen["ALL"]);
                        break;
                    case "8":
                        WinInsertComboxKey(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc);
                        break;
                    case "9":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.CoQuanThueQuanLy);
                        break;
                    case "10":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.LyDoGiaHan);
                        break;
                    case "54":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.GioiTinh);
                        break;
                    case "55":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.LoaiGiayToTuyThan);
                        break;
                    case "64":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.LinhVucHD);
                        break;
                    case "61":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.NoiCap);
                        break;
                    case "11":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.DMNganhNgheCoDoanhThuCaoNhat);
                        break;
                    case "12":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.PhuongPhapXacDinhGia);
                        break;
                    case "25":
                        // Codes "25", "28", "73" and "80" to "89" take their lists from local DM*
                        // builder methods rather than from the shared dictionaries.
                        WinInsertComboxKey(sView, iRow, iCol, DMLoaiTemRuou());
                        break;
                    case "28":
                        WinInsertCombox(sView, iRow, iCol, DMGhiChuTemRuou());
                        break;
                    case "73":
                        WinInsertCombox(sView, iRow, iCol, DMLoaiTienTe());
                        break;
                    case "80":
                        WinInsertCombox(sView, iRow, iCol, DMThueSuat());
                        break;
                    case "81":
                        WinInsertCombox(sView, iRow, iCol, DMLoaiDat());
                        break;
                    case "82":
                        WinInsertCombox(sView, iRow, iCol, DMHangDat());
                        break;
                    case "87":
                        WinInsertCombox(sView, iRow, iCol, DMNnkdNtnn());
                        break;
                    case "89":
                        WinInsertCombox(sView, iRow, iCol, DMLoaiTienDk());
                        break;
                    case "20":
                        // Each GetDanhMuc call names the catalog it loads by a method-name string.
                        // A new code here needs a string that GetDanhMuc recognises.
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMKhoangSan"));
                        break;
                    case "62":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMKSBVMT"));
                        break;
                    case "21":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMDonVi"));
                        break;
                    case "41":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMTTDBDonVi"));
                        break;
                    case "32":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMHoaDon"));
                        break;
                    case "76":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMHoaDonDT"));
                        break;
                    case "34":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetHTHoaDon"));
                        break;
                    case "35":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMThueBVMT"));
                        break;
                    case "36":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMThan"));
                        break;
                    case "71":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMXangDau"));
                        break;
                    case "37":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMNganhNgheKD"));
                        break;
                    case "38":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMNhomNganhNgheKD"));
                        break;
                    case "39":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMThueTieuThuDB"));
                        break;
                    case "42":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDichVuThueTieuThuDB"));
                        break;
                    case "40":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMBienLaiPhi"));
                        break;
                    case "46":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMHopDong"));
                        break;
                    case "68":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMHopDong1"));
                        break;
                    case "69":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetPhuongXaTheoCQT"));
                        break;
                    case "72":
                        WinInsertCombox(sView, iRow, iCol, DMMo());
                        break;
                    case "86":
                        // DMPHLPNG receives an empty argument here.
                        WinInsertCombox(sView, iRow, iCol, DMPHLPNG(""));
                        break;
                    case "44":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMMucDich"));
                        break;
                    case "45":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMTrangThai"));
                        break;
                    case "43":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMLoaiThongTinThayDoi"));
                        break;
                    case "58":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMLoaiThongTinThayDoiBLP"));
                        break;
                    case "59":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMMucLePhiMonBaiCT22"));
                        break;
                    case "60":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMMucLePhiMonBaiCT23"));
                        break;
                    case "47":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMGhiChu"));
                        break;
                    case "0":
                        // InsertTextCell installs a text cell and empties it. The template value
                        // passed in is not written into the cell.
                        InsertTextCell(sView, iRow, iCol, value, validate);
                        break;
                    case "2":
                        fpSpFormatTableCellTemplate(sView, iRow, iCol, strtype, value, validate, defaultValue);
                        break;
                    default:
                        // Codes longer than three characters get a dropdown only when they start
                        // with "DC_"; for example, "DC_X" gets the shared list for that code. A
                        // longer code without the prefix, such as "ABCD", leaves the cell
                        // untouched. Codes of three characters or fewer, including "DC_" itself
                        // and a null code, fall through to the template formatter.
                        if (strtype?.Length > 3)
                        {
                            if (strtype.Substring(0, 3) == "DC_")
                            {
                                WinInsertCombox(sView, iRow, iCol, GetDMDungChung(strtype));
                            }
                        }
                        else fpSpFormatTableCellTemplate(sView, iRow, iCol, strtype, value, validate, defaultValue);
                        break;
                }
                // Only a height more than 5 points away from the preferred height is reset. With a
                // preferred height of 30, a row 20 high becomes 30, while a row 27 high stays as
                // it is. This keeps small manual adjustments.
                Row currRow = sView.Rows[iRow];
                float preferedHeight = currRow.GetPreferredHeight();
                if (currRow.Height < preferedHeight - 5 || currRow.Height > preferedHeight + 5) currRow.Height = preferedHeight;

            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the caller goes on to the next cell.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Turns a cell into a flat, blue-text push button. TwoState is false, so the button
        /// springs back after a click. A null caption throws on Contains and is only logged.
        /// </summary>
        public static void InsertButton(SheetView sView, int iRow, int iCol, string strCaption)
        {
            try
            {
                FarPoint.Win.Spread.CellType.ButtonCellType btntype = new FarPoint.Win.Spread.CellType.ButtonCellType();
                btntype.TwoState = false;
                // A caption containing the marker "TaiBangKe" keeps the rest of its text:
                // "TaiBangKeOpen" becomes "Open". Without the marker, the caption argument is
                // ignored and the cell's existing text becomes the button label.
                if (strCaption.Contains("TaiBangKe"))
                {
                    strCaption = strCaption.Replace("TaiBangKe", "");
                }
                else
                {
                    strCaption = sView.Cells[iRow - 1, iCol - 1].Text;
                }
                btntype.Text = strCaption;
                btntype.ShadowSize = 0;
                btntype.TextColor = System.Drawing.Color.Blue;
                sView.Cells[iRow - 1, iCol - 1].CellType = btntype;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Installs a checkbox cell and stores the given string as its value. The cell type is set
        /// first, so the value is held by the checkbox editor.
        /// </summary>
        public static void InsertCheckbox(SheetView sView, int iRow, int iCol, string value)
        {
            try
            {
                FarPoint.Win.Spread.CellType.CheckBoxCellType checktype = new FarPoint.Win.Spread.CellType.CheckBoxCellType();
                sView.Cells[iRow - 1, iCol - 1].CellType = checktype;
                sView.Cells[iRow - 1, iCol - 1].Value = value;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Report form of a checkbox. The cell type is not changed. Only the exact, case-sensitive
        /// string "True" prints "x". Any other value, including "true" or null, leaves the cell
        /// text empty.
        /// </summary>
        public static void InsertCheckboxReport(SheetView sView, int iRow, int iCol, string value)
        {
            try
            {
                if (value == "True")
                {
                    sView.Cells[iRow - 1, iCol - 1].Text = "x";
                }
                else sView.Cells[iRow - 1, iCol - 1].Text = "";
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Installs a dd/mm/yyyy input mask with '.' shown for unfilled digit slots. Both branches
        /// set the same mask and differ only in the text written.
        /// </summary>
        public static void InsertDateCell(SheetView sView, int iRow, int iCol, string value)
        {
            try
            {
                string formatedValue = HTKKFormater.toDateDDMMYYYY(value, false);
                // When the formatter yields nothing, the raw value is written unchanged. The user
                // still sees the text that could not be parsed, unlike InsertMonthYearCell, which
                // clears it.
                if (!HTKKFormater.isNullString(formatedValue))
                {
                    MaskCellType celltype = new MaskCellType();
                    celltype.Mask = "00/00/0000";
                    celltype.MaskChar = '.';
                    sView.Cells[iRow - 1, iCol - 1].CellType = celltype;
                    sView.Cells[iRow - 1, iCol - 1].Text = formatedValue;
                }
                else
                {
                    MaskCellType celltype = new MaskCellType();
                    celltype.Mask = "00/00/0000";
                    celltype.MaskChar = '.';
                    sView.Cells[iRow - 1, iCol - 1].CellType = celltype;
                    sView.Cells[iRow - 1, iCol - 1].Text = value;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Installs a text cell whose length limit comes from validate.MaxLen through getMaxLen,
        /// then clears the cell text.
        /// </summary>
        public static void InsertTextCell(SheetView sView, int iRow, int iCol, string value, HTKKCMCValidate validate)
        {
            try
            {
                TextCellType celltype = new TextCellType();
                int MaxLen = GeneralFunctions.getMaxLen(validate.MaxLen);
                celltype.MaxLength = MaxLen;
                // A limit of exactly 7 keeps the cell single-line. Every other limit allows
                // wrapping across lines.
                if (MaxLen != 7)
                {/// Số tiền không cho xuất hiện dòng xuống mới trong ô
                    celltype.WordWrap = true;
                    celltype.Multiline = true;
                }
                sView.Cells[iRow - 1, iCol - 1].CellType = celltype;
                sView.Cells[iRow - 1, iCol - 1].Text = "";
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Text cell for the KHBS case: unlike InsertTextCell, it always wraps, whatever the length
        /// limit, and shows a vertical scrollbar for long text. The text is cleared after the type
        /// is installed.
        /// </summary>
        public static void InsertTextCellKHBS(SheetView sView, int iRow, int iCol, string value, HTKKCMCValidate validate)
        {
            try
            {
                TextCellType celltype = new TextCellType();
                int MaxLen = GeneralFunctions.getMaxLen(validate.MaxLen);
                celltype.MaxLength = MaxLen;
                celltype.WordWrap = true;
                celltype.Multiline = true;
                celltype.ScrollBars = ScrollBars.Vertical;
                sView.Cells[iRow - 1, iCol - 1].CellType = celltype;
                sView.Cells[iRow - 1, iCol - 1].Text = "";
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Installs an mm/yyyy mask with '.' placeholders. A null value is passed to the formatter
        /// as an empty string.
        /// </summary>
        public static void InsertMonthYearCell(SheetView sView, int iRow, int iCol, string value)
        {
            try
            {
                string formatedValue = HTKKFormater.toDateMMYYYY(string.IsNullOrEmpty(value) ? "" : value, false);
                if (!HTKKFormater.isNullString(formatedValue))
                {
                    MaskCellType celltype = new MaskCellType();
                    celltype.Mask = "00/0000";
                    celltype.MaskChar = '.';
                    sView.Cells[iRow - 1, iCol - 1].CellType = celltype;
                    sView.Cells[iRow - 1, iCol - 1].Text = formatedValue;
                }
                else
                {
                    // If the value cannot be formatted as month and year, the cell is left empty
                    // rather than showing the raw input.
                    MaskCellType celltype = new MaskCellType();
                    celltype.Mask = "00/0000";
                    celltype.MaskChar = '.';
                    sView.Cells[iRow - 1, iCol - 1].CellType = celltype;
                    sView.Cells[iRow - 1, iCol - 1].Text = "";
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Rebuilds an editable cell type from the type already on the cell. The check is done by
        /// the type's ToString() text. No type at all, or an unrecognised type, becomes a wrapping
        /// text cell limited by validate.MaxLen. The value argument is not used.
        /// </summary>
        public static void DefaultTableCellFomat(SheetView sView, int iRow, int iCol, string value, HTKKCMCValidate validate)
        {
            try
            {
                ICellType celltype = sView.Cells[iRow - 1, iCol - 1].CellType;
                if (celltype == null)
                {
                    TextCellType newTextCell = new TextCellType();
                    newTextCell.WordWrap = true;
                    newTextCell.MaxLength = GeneralFunctions.getMaxLen(validate.MaxLen);
                    sView.Cells[iRow - 1, iCol - 1].CellType = newTextCell;
                }
                else
                {
                    // A GeneralCellType is turned into a number cell when it carries a
                    // NumberFormat, or into a date cell when it carries a DateTimeFormat. If it
                    // carries neither, it is left as it is.
                    if (celltype.ToString() == "GeneralCellType")
                    {
                        GeneralCellType generalCell;
                        generalCell = (GeneralCellType)sView.Cells[iRow - 1, iCol - 1].CellType;
                        NumberCellType newNumberCell = new NumberCellType();
                        if (generalCell.NumberFormat != null)
                        {
                            // The thousands separator is shown only if the original format string
                            // contains a comma. For example, "#,##0.00" turns it on, while "0.00"
                            // leaves it off. The decimal places come from
                            // NumberFormat.NumberDecimalDigits.
                            if (generalCell.FormatString.IndexOf(',') != -1)
                            {
                                newNumberCell.ShowSeparator = true;
                            }
                            else newNumberCell.ShowSeparator = false;
                            // Negative numbers are shown in parentheses. The bounds come from the
                            // validate rule through getMaxNumber and getMinNumber.
                            newNumberCell.NegativeFormat = NegativeFormat.Parenthesis;
                            newNumberCell.MaximumValue = (double)GeneralFunctions.getMaxNumber(validate.MaxValue);
                            newNumberCell.MinimumValue = (double)GeneralFunctions.getMinNumber(validate.MinValue);
                            newNumberCell.DecimalPlaces = generalCell.NumberFormat.NumberDecimalDigits;
                            sView.Cells[iRow - 1, iCol - 1].CellType = newNumberCell;
                        }
                        else if (generalCell.DateTimeFormat != null)
                        {
                            DateTimeCellType newDateTimeCell = new DateTimeCellType();
                            sView.Cells[iRow - 1, iCol - 1].CellType = newDateTimeCell;
                        }
                    }
                    else if (celltype.ToString() == "DateTimeCellType")
                    {
                        // An existing date cell is replaced by a fresh DateTimeCellType with
                        // default settings, which drops any format the template had set.
                        DateTimeCellType newDateTimeCell = new DateTimeCellType();
                        sView.Cells[iRow - 1, iCol - 1].CellType = newDateTimeCell;
                    }
                    else
                    {
                        TextCellType newTextCell = new TextCellType();
                        newTextCell.WordWrap = true;
                        newTextCell.MaxLength = GeneralFunctions.getMaxLen(validate.MaxLen);
                        sView.Cells[iRow - 1, iCol - 1].CellType = newTextCell;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Unconditionally replaces the cell's type with a wrapping text cell limited by
        /// validate.MaxLen. It does not look at the current type; the value argument is not used.
        /// </summary>
        public static void CellTextFomat(SheetView sView, int iRow, int iCol, string value, HTKKCMCValidate validate)
        {
            try
            {
                TextCellType newTextCell = new TextCellType();
                newTextCell.WordWrap = true;
                newTextCell.MaxLength = GeneralFunctions.getMaxLen(validate.MaxLen);
                sView.Cells[iRow - 1, iCol - 1].CellType = newTextCell;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Like DefaultTableCellFomat, but row and column come from cellInfo.CellTemplate, and date
        /// cells get a dd/MM/yyyy display format. After a numeric conversion, the cell's formula is
        /// also copied back into cellInfo.Formula.
        /// </summary>
        public static void DefaultCellFomat(SheetView sView, HTKKCMCCellInfo cellInfo)
        {
            try
            {
                int iRow = cellInfo.CellTemplate.RowIndex;
                int iCol = cellInfo.CellTemplate.ColIndex;
                int breakRow;
                if (iRow == 251) breakRow = 0;
                string strtype = cellInfo.Controltype;
                string value = cellInfo.Value;
                ICellType celltype = sView.Cells[iRow - 1, iCol - 1].CellType;
                if (celltype != null)
                {
                    // An existing NumberCellType also enters this branch. generalCell stays null
                    // for it, so neither inner branch runs and the cell keeps its current number
                    // type.
                    if (celltype.ToString() == "GeneralCellType" || celltype.ToString() == "NumberCellType")
                    {
                        GeneralCellType generalCell = null;
                        if (celltype.ToString() == "GeneralCellType")
                        {
                            generalCell = (GeneralCellType)sView.Cells[iRow - 1, iCol - 1].CellType;
                        }
                        NumberCellType newNumberCell = new NumberCellType();
                        if (generalCell != null && generalCell.NumberFormat != null)
                        {
                            if (generalCell.FormatString.IndexOf(',') != -1)
                            {
                                newNumberCell.ShowSeparator = true;
                            }
                            else newNumberCell.ShowSeparator = false;
                            newNumberCell.NegativeFormat = NegativeFormat.Parenthesis;
                            // Bounds come from cellInfo.Validate. A null Validate throws here and
                            // is logged, leaving the new number type uninstalled.
                            newNumberCell.MaximumValue = (double)GeneralFunctions.getMaxNumber(cellInfo.Validate.MaxValue);
                            newNumberCell.MinimumValue = (double)GeneralFunctions.getMinNumber(cellInfo.Validate.MinValue);
                            newNumberCell.DecimalPlaces = generalCell.NumberFormat.NumberDecimalDigits;
                            sView.Cells[iRow - 1, iCol - 1].CellType = newNumberCell;
                            // The formula is read after the new type is installed and stored on
                            // cellInfo, so callers holding cellInfo can see it.
                            cellInfo.Formula = sView.Cells[iRow - 1, iCol - 1].Formula;
                        }
                        else if (generalCell != null && generalCell.DateTimeFormat != null)
                        {
                            DateTimeCellType newDateTimeCell = new DateTimeCellType();
                            // Both date paths set the dd/MM/yyyy display format, so dates show day
                            // first, matching the masked date cells.
                            newDateTimeCell.UserDefinedFormat = "dd/MM/yyyy";
                            sView.Cells[iRow - 1, iCol - 1].CellType = newDateTimeCell;
                        }
                    }
                    else if (celltype.ToString() == "DateTimeCellType")
                    {
                        DateTimeCellType newDateTimeCell = new DateTimeCellType();
                        newDateTimeCell.UserDefinedFormat = "dd/MM/yyyy";
                        sView.Cells[iRow - 1, iCol - 1].CellType = newDateTimeCell;
                    }
                    else
                    {
                        TextCellType newTextCell = new TextCellType();
                        newTextCell.WordWrap = true;
                        newTextCell.MaxLength = GeneralFunctions.getMaxLen(cellInfo.Validate.MaxLen);
                        sView.Cells[iRow - 1, iCol - 1].CellType = newTextCell;
                    }
                }
                else
                {
                    // A cell with no type at all becomes a wrapping text cell, the same as the
                    // fallback for unrecognised types.
                    TextCellType newTextCell = new TextCellType();
                    newTextCell.WordWrap = true;
                    newTextCell.MaxLength = GeneralFunctions.getMaxLen(cellInfo.Validate.MaxLen);
                    sView.Cells[iRow - 1, iCol - 1].CellType = newTextCell;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Returns the largest number with MaxLen digits, that is 10^n − 1 for n from 1 to 14: "3"
        /// gives 999, "14" gives 99999999999999. Any other string, including null, "0", "15" or "
        /// 3", falls to long.MaxValue.
        /// </summary>
        public static long getNumberByMaxLen(string MaxLen)
        {
            long maxNumber = 0;
            switch (MaxLen)
            {
                case "1":
                    maxNumber = 9;
                    break;
                case "2":
                    maxNumber = 99;
                    break;
                case "3":
                    maxNumber = 999;
                    break;
                case "4":
                    maxNumber = 9999;
                    break;
                case "5":
                    maxNumber = 99999;
                    break;
                case "6":
                    maxNumber = 999999;
                    break;
                case "7":
                    maxNumber = 9999999;
                    break;
                case "8":
                    maxNumber = 99999999;
                    break;
                case "9":
                    maxNumber = 999999999;
                    break;
                case "10":
                    maxNumber = 9999999999;
                    break;
                case "11":
                    maxNumber = 99999999999;
                    break;
                case "12":
                    maxNumber = 999999999999;
                    break;
                case "13":
                    maxNumber = 9999999999999;
                    break;
                case "14":
                    maxNumber = 99999999999999;
                    break;
                default:
                    maxNumber = long.MaxValue;
                    break;
            }
            return maxNumber;
        }

        /// <summary>
        /// Installs a numeric cell with separators and parenthesised negatives. Its precision and
        /// separator style are inferred from the text of defaultValue, and its bounds come from
        /// validate. A value is written only when the cell already holds a formula.
        /// </summary>
        public static void InsertNumberCell(SheetView sView, int iRow, int iCol, string value, HTKKCMCValidate validate, string defaultValue)
        {
            try
            {
                int sovanve2 = 0;
                if (iRow == 23 && iCol == HTKKFile.ColumnLettersToIndex("D")) sovanve2 = iRow;
                // && binds tighter than ||, so either condition alone is enough: a maximum above
                // 999999999999999 or a minimum below −999999999999999. Either one sends the cell
                // to InsertCurrencyCell, whose bounds are decimal, and the number cell is never
                // built.
                if (!HTKKFormater.isNullString(validate.MaxValue) && ConvertHelpers.ToNumber(validate.MaxValue, ".") > 999999999999999 ||
                    !HTKKFormater.isNullString(validate.MinValue) && ConvertHelpers.ToNumber(validate.MinValue, ".") < -999999999999999)
                {
                    InsertCurrencyCell(sView, iRow, iCol, value, validate, defaultValue);
                    return;
                }
                int decimalPlaces = 0;
                NumberCellType celltype = new NumberCellType();
                celltype.ShowSeparator = true;
                celltype.NegativeFormat = NegativeFormat.Parenthesis;
                // An empty default, or "0", means no decimals, with ',' as the decimal mark and
                // '.' for grouping.
                if (HTKKFormater.isNullString(defaultValue) || defaultValue == "0")
                {
                    decimalPlaces = 0;
                    celltype.DecimalSeparator = ",";
                    celltype.Separator = ".";
                }
                else
                {
                    // The number of characters after the last '.' gives the decimal places, and
                    // the separator style switches to '.' for decimals and ',' for grouping. For
                    // example, "0.00" gives 2 places. A '.' is checked before ',', so "1,000.5"
                    // gives 1 place with '.' decimals.
                    if (defaultValue.IndexOf(".") > -1)
                    {
                        decimalPlaces = defaultValue.Substring(defaultValue.LastIndexOf(".") + 1).Length;
                        celltype.DecimalSeparator = ".";
                        celltype.Separator = ",";
                    }
                    else if (defaultValue.IndexOf(",") > -1)
                    {
                        decimalPlaces = defaultValue.Substring(defaultValue.LastIndexOf(",") + 1).Length;
                        celltype.DecimalSeparator = ",";
                        celltype.Separator = ".";
                    }
                }
                celltype.MinimumValue = (double)GeneralFunctions.getMinNumber(validate.MinValue);
                celltype.MaximumValue = (double)GeneralFunctions.getMaxNumber(validate.MaxValue);
                celltype.DecimalPlaces = decimalPlaces;
                sView.Cells[iRow - 1, iCol - 1].CellType = celltype;
                // Only formula cells get a starting value. The order is the supplied value, then
                // defaultValue, then "0". The first two are parsed by ConvertToDouble1 and written
                // back as text. Cells without a formula are left as they are.
                if (!HTKKFormater.isNullString(sView.Cells[iRow - 1, iCol - 1].Formula))
                {
                    if (!HTKKFormater.isNullString(value)) sView.Cells[iRow - 1, iCol - 1].Value = ConvertHelpers.ConvertToDouble1(value).ToString();
                    else if (!HTKKFormater.isNullString(defaultValue)) sView.Cells[iRow - 1, iCol - 1].Value = ConvertHelpers.ConvertToDouble1(defaultValue).ToString();
                    else sView.Cells[iRow - 1, iCol - 1].Value = "0";
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Same setup as InsertNumberCell, but on a CurrencyCellType, with the currency symbol
        /// hidden and bounds cast to decimal. It is used for ranges wider than 15 digits. No
        /// negative format is set, so negatives use the cell type's default display.
        /// </summary>
        public static void InsertCurrencyCell(SheetView sView, int iRow, int iCol, string value, HTKKCMCValidate validate, string defaultValue)
        {
            try
            {
                int sovanve2 = 0;
                if (iRow == 23 && iCol == HTKKFile.ColumnLettersToIndex("D")) sovanve2 = iRow;
                int decimalPlaces = 0;
                CurrencyCellType celltype = new CurrencyCellType();
                celltype.ShowSeparator = true;
                celltype.ShowCurrencySymbol = false;
                // The separator and decimal-place rules are the same as in InsertNumberCell. An
                // empty or "0" default means 0 places with ',' decimals; otherwise the places are
                // counted after the last '.' or ','.
                if (HTKKFormater.isNullString(defaultValue) || defaultValue == "0")
                {
                    decimalPlaces = 0;
                    celltype.DecimalSeparator = ",";
                    celltype.Separator = ".";
                }
                else
                {
                    if (defaultValue.IndexOf(".") > -1)
                    {
                        decimalPlaces = defaultValue.Substring(defaultValue.LastIndexOf(".") + 1).Length;
                        celltype.DecimalSeparator = ".";
                        celltype.Separator = ",";
                    }
                    else if (defaultValue.IndexOf(",") > -1)
                    {
                        decimalPlaces = defaultValue.Substring(defaultValue.LastIndexOf(",") + 1).Length;
                        celltype.DecimalSeparator = ",";
                        celltype.Separator = ".";
                    }
                }
                celltype.MinimumValue = (decimal)GeneralFunctions.getMinNumber(validate.MinValue);
                celltype.MaximumValue = (decimal)GeneralFunctions.getMaxNumber(validate.MaxValue);
                celltype.DecimalPlaces = decimalPlaces;
                sView.Cells[iRow - 1, iCol - 1].CellType = celltype;
                // As in InsertNumberCell, a value is written only into cells that hold a formula,
                // falling back from value to defaultValue to "0".
                if (!HTKKFormater.isNullString(sView.Cells[iRow - 1, iCol - 1].Formula))
                {
                    if (!HTKKFormater.isNullString(value)) sView.Cells[iRow - 1, iCol - 1].Value = ConvertHelpers.ConvertToDouble1(value).ToString();
                    else if (!HTKKFormater.isNullString(defaultValue)) sView.Cells[iRow - 1, iCol - 1].Value = ConvertHelpers.ConvertToDouble1(defaultValue).ToString();
                    else sView.Cells[iRow - 1, iCol - 1].Value = "0";
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        #endregion
    }
}
