/*
 * Sets up and fills FarPoint Spread cells from a string control-type code. Given a code, it
 * chooses one cell builder (a combo box fed by a dictionary, a checkbox, a number, date,
 * month-year or quarter-year cell, a button, or text) and applies it to one cell. The two template
 * methods share most codes but map some of them differently. fpSpFormatTableCellTemplate takes
 * plain row, column and style arguments instead of an HTKKCMCCellInfo. The bind methods write a
 * value into a cell that is already formatted, converting it by the same style code. Row and
 * column arguments are one-based: every direct sheet access here subtracts one, and most methods
 * log and swallow exceptions through HTKKFile.Log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FarPoint.Win.Spread;
using System.Windows.Forms;
using System.Drawing;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Utilities.Core;
using System.Reflection;
using TAX.HTKK.Utilities.Entity;
using Core = TAX.HTKK.Utilities.Core;
using Entity = TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class  WinSpreadProcess
    {
        /// <summary>
        /// Format cell tren to khai
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="cellInfo"></param>
        public static void fpSpFormatCellTemplate(SheetView sView, HTKKCMCCellInfo cellInfo)
        {
            // The whole body is wrapped so that any exception is logged and the cell is left as it
            // was, without reaching the caller. This includes a missing key in one of the nested
            // dictionaries or a failure while loading a catalogue.
            try
            {
                // CellTemplate positions are one-based, so each sheet access uses iRow - 1 and
                // iCol - 1; a template cell at row 1, column 1 is Cells[0, 0].
                int iRow = cellInfo.CellTemplate.RowIndex;
                int iCol = cellInfo.CellTemplate.ColIndex;
                string style = cellInfo.Controltype;
                string values = cellInfo.Value; 
                string defaultValue = cellInfo.DefaultValue;
                // Black is treated as "no colour set". In that case the validate object takes the
                // cell's current background instead, so a template that leaves the colour at Black
                // picks up whatever the sheet already shows.
                if (cellInfo.Validate.ColorDefault == Color.Black)
                    cellInfo.Validate.ColorDefault = sView.Cells[iRow - 1, iCol - 1].BackColor;

                // A formula containing "HEADER" in any letter case marks the cell as not
                // resettable before any formatting is applied. Cells without such a formula keep
                // whatever IsReset they arrived with.
                if (sView.Cells[iRow - 1, iCol - 1].Formula.ToUpper().IndexOf("HEADER") > -1)
                {
                    cellInfo.Validate.IsReset = false;
                }
                Entity.HTKKCMCValidate validate = cellInfo.Validate; 
                // Each case pairs a code with one dictionary source and one inserter. Codes 8, 29,
                // 18, 10 and 25 go through WinInsertComboxKey, and 98 goes through
                // WinInsertComboxEdit. The other list codes use WinInsertCombox.
                switch (style)
                {
                    case "11":
                        //DM_NganhNgheCoDoanhThuCaoNhat
                        WinInsertCombox(sView, iRow, iCol, Core.HTKKWinDictionaryDiaDanh.DMNganhNgheCoDoanhThuCaoNhat);
                        break;
                    case "8":
                        //12_CapCuc_co_quan_thue
                        WinInsertComboxKey(sView, iRow, iCol, Core.HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc);
                        break;
                    case "9":
                        //12_Co_quan_thue
                        WinInsertCombox(sView, iRow, iCol, Core.HTKKWinDictionaryDiaDanh.CoQuanThueQuanLy);
                        break;
                    case "23":
                        //DieuKienSanXuat
                        WinInsertCombox(sView, iRow, iCol, DMTaiNguyen());
                        break;
                    case "2":
                        //Chung
                        InsertCheckbox(sView, iRow, iCol, values);
                        break;
                    case "29":
                        // Codes 29 and 10 load the same catalogue file, so both produce the same
                        // list.
                        WinInsertComboxKey(sView, iRow, iCol,
                            Functions.getDictionary("Catalogue_DM_Lydo_GH_TT16.xml"));
                        break;
                    case "18":
                        WinInsertComboxKey(sView, iRow, iCol,
                            Functions.getDictionary("Catalogue_FirstDayQuarter.xml"));
                        break;
                    case "59":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMMucLePhiMonBaiCT22"));
                        break;
                    case "10":
                        WinInsertComboxKey(sView, iRow, iCol,
                            Functions.getDictionary("Catalogue_DM_Lydo_GH_TT16.xml"));
                        break;
                    case "25":
                        WinInsertComboxKey(sView, iRow, iCol,
                            DMLoaiTemRuou());
                        break;
                    case "16":
                        InsertNumberCell(sView, iRow, iCol, values, validate, defaultValue);
                        break;
                    case "33":
                        InsertQYear(sView, iRow, iCol, values, validate, 0);
                        break;
                    case "15":
                        InsertButton(sView, iRow, iCol, values);
                        break;
                    case "5":
                        // Code 5 chooses between two province dictionaries. Only the five listed
                        // MenuID values get TinhTP_VN, and every other menu gets TinhTP.
                        if (WinSettings.MenuID == "G1" || WinSettings.MenuID == "G4" || WinSettings.MenuID == "N5" || WinSettings.MenuID == "H5" || WinSettings.MenuID == "O7" )
                        {
                            WinInsertCombox(sView, iRow, iCol, Core.HTKKWinDictionaryDiaDanh.TinhTP_VN);
                        }
                        else
                        {
                            WinInsertCombox(sView, iRow, iCol, Core.HTKKWinDictionaryDiaDanh.TinhTP);
                        }
                        break;
                    case "6":
                        // Codes 6 and 7 take the "ALL" entry of a nested dictionary. If that key
                        // is absent, the dictionary indexer throws KeyNotFoundException, which is
                        // logged and leaves the cell unformatted.
                        WinInsertCombox(sView, iRow, iCol, Core.HTKKWinDictionaryDiaDanh.dicQuanHuyenByTinhTP["ALL"]);
                        break;
                    case "7":
                        WinInsertCombox(sView, iRow, iCol, Core.HTKKWinDictionaryDiaDanh.dicPhuongXaByQuanHuyen["ALL"]);
                        break;
                    case "54":
                        WinInsertCombox(sView, iRow, iCol, Core.HTKKWinDictionaryDiaDanh.GioiTinh);
                        break;
                    case "37":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMNganhNgheKD"));
                        break;
                    case "38":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMNhomNganhNgheKD"));
                        break;
                    case "53":
                        WinInsertCombox(sView, iRow, iCol, GetDMYKienKiemToan());
                        break;
                    case "56":
                        WinInsertCombox(sView, iRow, iCol, GetDMQuocGia());
                        break;
                    case "67":
                        WinInsertCombox(sView, iRow, iCol, GetDMQuocTichFull());
                        break;
                    case "4":
                        WinInsertCombox(sView, iRow, iCol, GetDMQuocGiaVietNamKhac());
                        break;
                    case "61":
                        WinInsertCombox(sView, iRow, iCol,GetDMNoiCap());
                        break;
                    case "70":
                        WinInsertCombox(sView, iRow, iCol, GetDMCacNuocLangGieng());
                        break;
                    case "80":
                        WinInsertCombox(sView, iRow, iCol, DMThueSuat());
                        break;
                    case "36":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMThan"));
                        break;
                    case "71":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMXangDau"));
                        break;
                    case "72":
                        WinInsertCombox(sView, iRow, iCol, DMMo());
                        break;
                    case "86":
                        WinInsertCombox(sView, iRow, iCol, DMPHLPNG(""));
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
                    case "74":
                        WinInsertCombox(sView, iRow, iCol, GetDMLoaiDiaDiem());
                        break;
                    case "75":
                        WinInsertCombox(sView, iRow, iCol, GetDMMienPhiMonBai());
                        break;
                    case "79":
                        WinInsertCombox(sView, iRow, iCol, GetDMMaChiTieuKHBS());
                        break;
                    case "77":
                        WinInsertCombox(sView, iRow, iCol, GetDMToKhaiPhuLucKHBS());
                        break;
                    case "78":
                        WinInsertCombox(sView, iRow, iCol, GetDMTieuMucKHBS(null));
                        break;
                    case "57":
                        WinInsertCombox(sView, iRow, iCol, GetDMPPLK());
                        break;
                    case "65":
                        WinInsertCombox(sView, iRow, iCol, GetDMPPLKND132());
                        break;
                    case "66":
                        WinInsertCombox(sView, iRow, iCol, GetDMTM());
                        break;
                    case "83":
                        WinInsertCombox(sView, iRow, iCol, GetDMHangHoaGTGT());
                        break;
                    case "84":
                        // Codes 84 and 85 call the same loader and differ only in the argument
                        // passed, "71" here and "01" for 85.
                        WinInsertCombox(sView, iRow, iCol, GetDMThueSuatGTGT("71"));
                        break;
                    case "85":
                        WinInsertCombox(sView, iRow, iCol, GetDMThueSuatGTGT("01"));
                        break;
                    case "48":
                        WinInsertCombox(sView, iRow, iCol, Core.HTKKWinDictionaryDiaDanh.LoaiHoanThue);
                        break;
                    case "91":
                        WinInsertCombox(sView, iRow, iCol, GetDMNganhCoThuNhapCap());
                        break;
                    case "92":
                        WinInsertCombox(sView, iRow, iCol, GetDMChuong());
                        break;
                    case "93":
                        WinInsertCombox(sView, iRow, iCol, GetDMNganHang());
                        break;
                    case "98":
                        // Code 98 is the only code in this switch that uses the Edit variant of
                        // the combo inserter.
                        WinInsertComboxEdit(sView, iRow, iCol, GetDMNganHangKBNN());
                        break;
                    case "49":
                        WinInsertCombox(sView, iRow, iCol, Core.HTKKWinDictionaryDiaDanh.LyDoHoanThue);
                        break;
                    default:

                        #region 26_diadanh or other
                        #region diadanh
                        // Codes "26" and "0" become text cells. A null style also reaches this
                        // default branch, fails both tests and falls through to DefaultCellFomat,
                        // as does any unmatched code of three characters or fewer, such as "99".
                        if (style == "26" || style == "0")
                        {//26-diadanh
                            // A null Path is normalised to empty so that ToUpper is never called
                            // on null. An empty path then selects the plain text cell.
                            string path = (cellInfo.Path == null) ? String.Empty : cellInfo.Path;
                            // The match ignores case through ToUpper, so any path containing
                            // "lydokhac" uses the KHBS text variant.
                            if (!String.IsNullOrEmpty(path) && path.ToUpper().Contains("LYDOKHAC"))//ly do khac
                                InsertTextCellKHBS(sView, iRow, iCol, values, validate);
                            else
                                InsertTextCell(sView, iRow, iCol, values, validate);
                        }
                        #endregion
                        #region other
                        else
                            if (style != null && style.Length > 3)
                            {
                                // This is reached only for non-null codes longer than three
                                // characters. Codes starting with "DC_" pass the whole code to
                                // GetDMDungChung, so "DC_KyKhaiBoSungQuy_NEW" becomes a combo. A
                                // longer code without the prefix, such as "ABCD", matches nothing
                                // and leaves the cell untouched, not even default-formatted.
                                if (style.Substring(0, 3) == "DC_")
                                {

                                    // DC_KyKhaiBoSungQuy_NEW
                                    WinInsertCombox(sView, iRow, iCol, GetDMDungChung(style));
                                }
                            }
                            else
                                DefaultCellFomat(sView, cellInfo);
                        #endregion
                        #endregion
                        break;
                }
            }
            catch (Exception ex)
            {
                // The exception is recorded under this method's name and not rethrown, so callers
                // cannot tell that formatting failed.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }


        /// <summary>
        /// Format table cell tren to khai
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="iRow"></param>
        /// <param name="iCol"></param>
        /// <param name="style"></param>
        /// <param name="values"></param>
        /// <param name="validate"></param>
        /// <param name="defaultValue"></param>
        public static void fpSpFormatTableCellTemplate(SheetView sView, int iRow, int iCol, string style, string values, Entity.HTKKCMCValidate validate, string defaultValue)
        {
            // Any exception from a loader or inserter is logged and swallowed, as in
            // fpSpFormatCellTemplate. Unlike that method, this one does not touch the validate
            // colour or the HEADER formula, so the caller supplies validate already prepared.
            try
            {
                // Several codes map differently from fpSpFormatCellTemplate. Here 4 uses QuocTich,
                // 10 uses LyDoGiaHan through WinInsertCombox instead of a catalogue file, and 61
                // uses the NoiCap dictionary. Codes 5, 6 and 7 have no case here and fall to
                // DefaultTableCellFomat.
                switch (style)
                {
                    case "11":
                        //DM_NganhNgheCoDoanhThuCaoNhat
                        WinInsertCombox(sView, iRow, iCol, Core.HTKKWinDictionaryDiaDanh.DMNganhNgheCoDoanhThuCaoNhat);
                        break;
                    case "8":
                        //12_CapCuc_co_quan_thue
                        WinInsertComboxKey(sView, iRow, iCol, Core.HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc);
                        break;
                    case "9":
                        //12_Co_quan_thue
                        WinInsertCombox(sView, iRow, iCol, Core.HTKKWinDictionaryDiaDanh.CoQuanThueQuanLy);
                        break;
                    case "4":
                        //p4
                        WinInsertCombox(sView, iRow, iCol, Core.HTKKWinDictionaryDiaDanh.QuocTich);
                        break;
                    case "70":
                        WinInsertCombox(sView, iRow, iCol, GetDMCacNuocLangGieng());
                        break;
                    case "74":                        
                        WinInsertCombox(sView, iRow, iCol, GetDMLoaiDiaDiem());
                        break;
                    case "75":
                        WinInsertCombox(sView, iRow, iCol,GetDMMienPhiMonBai());
                        break;
                    case "79":
                        WinInsertCombox(sView, iRow, iCol,GetDMMaChiTieuKHBS());
                        break;
                    case "77":
                        WinInsertCombox(sView, iRow, iCol,GetDMToKhaiPhuLucKHBS());
                        break;
                    case "78":
                        WinInsertCombox(sView, iRow, iCol,GetDMTieuMucKHBS(null));
                        break;
                    case "3":
                        WinInsertCombox(sView, iRow, iCol, Core.HTKKWinDictionaryDiaDanh.QuanHe);
                        break;
                    case "10":
                        WinInsertCombox(sView, iRow, iCol, Core.HTKKWinDictionaryDiaDanh.LyDoGiaHan);
                        break;
                    case "54"://GioiTinh
                        WinInsertCombox(sView, iRow, iCol, Core.HTKKWinDictionaryDiaDanh.GioiTinh);
                        break;
                    case "55"://LoaiGiayToTuyThan
                        WinInsertCombox(sView, iRow, iCol, Core.HTKKWinDictionaryDiaDanh.LoaiGiayToTuyThan);
                        break;
                    case "64":
                        WinInsertCombox(sView, iRow, iCol, Core.HTKKWinDictionaryDiaDanh.LinhVucHD);
                        break;
                    case "61":
                        WinInsertCombox(sView, iRow, iCol, Core.HTKKWinDictionaryDiaDanh.NoiCap);
                        break;
                    case "20":
                        // Codes 20 and 62 produce the same list from DMKhoangSan with an empty
                        // argument.
                        WinInsertCombox(sView, iRow, iCol, DMKhoangSan(""));
                        break;
                    case "62":
                        WinInsertCombox(sView, iRow, iCol, DMKhoangSan(""));
                        break;
                    case "53":
                        WinInsertCombox(sView, iRow, iCol, GetDMYKienKiemToan());
                        break;
                    case "56":
                        WinInsertCombox(sView, iRow, iCol, GetDMQuocGia());
                        break;
                    case "67":
                        WinInsertCombox(sView, iRow, iCol, GetDMQuocTichFull());
                        break;
                    case "57":
                        WinInsertCombox(sView, iRow, iCol, GetDMPPLK());
                        break;
                    case "65":
                        WinInsertCombox(sView, iRow, iCol, GetDMPPLKND132());
                        break;
                    case "66":
                        WinInsertCombox(sView, iRow, iCol, GetDMTM());
                        break;
                    case "83":
                        WinInsertCombox(sView, iRow, iCol, GetDMHangHoaGTGT());
                        break;
                    case "84":
                        WinInsertCombox(sView, iRow, iCol, GetDMThueSuatGTGT("71"));
                        break;
                    case "85":
                        WinInsertCombox(sView, iRow, iCol, GetDMThueSuatGTGT("01"));
                        break;
                    case "23":
                        //DieuKienSanXuat
                        WinInsertCombox(sView, iRow, iCol, DMTaiNguyen());
                        break;
                    case "21":
                        // The dictionary starts empty and is filled by DMKhoangSanDonVi through a
                        // ref parameter, which may also replace it. The combo receives whatever
                        // the variable holds after that call.
                        Dictionary<string, string> dic = new Dictionary<string, string>(); 
                        DMKhoangSanDonVi(ref dic, "");

                        WinInsertCombox(sView, iRow, iCol, dic);
                        break;
                    case "22":
                        WinInsertCombox(sView, iRow, iCol, DMPhiLephi());
                        break;

                    case "88":
                        WinInsertCombox(sView, iRow, iCol, DMPhiLephiTt63());
                        break;

                    case "86":
                        WinInsertCombox(sView, iRow, iCol, DMPHLPNG(""));
                        break;
                    case "51":
                        WinInsertCombox(sView, iRow, iCol, Core.HTKKWinDictionaryDiaDanh.KyPhatSinhHoanThue);
                        break;

                    case "90":
                        WinInsertCombox(sView, iRow, iCol, GetMaTieuMuc());
                        break;

                    case "91":
                        WinInsertCombox(sView, iRow, iCol, GetDMNganhCoThuNhapCap());
                        break;
                    case "92":
                        WinInsertCombox(sView, iRow, iCol, GetDMChuong());
                        break;
                    case "93":
                        WinInsertCombox(sView, iRow, iCol, GetDMNganHang());
                        break;
                    case "98":
                        WinInsertComboxEdit(sView, iRow, iCol, GetDMNganHangKBNN());
                        break;
                    case "50":
                        // The entries are re-inserted into a new dictionary sorted by key with the
                        // default string comparer, so the combo receives them in key order rather
                        // than in the source dictionary's order.
                        WinInsertCombox(sView, iRow, iCol,
                        Core.HTKKWinDictionaryDiaDanh.KhoanNopNSSHoanThue.OrderBy(p => p.Key).ToDictionary(p => p.Key, p => p.Value));
                        break;

                    case "2"://Chung
                        InsertCheckbox(sView, iRow, iCol, values);
                        break;
                    case "14"://Chung
                        // Code 14 builds a date cell here, but the cell-info template switch has
                        // no case for it and sends it to its default branch instead.
                        InsertDateCell(sView, iRow, iCol, values);
                        break;
                    case "19":
                        InsertMonthYearCell(sView, iRow, iCol, values);
                        break;

                    case "16":
                        InsertNumberCell(sView, iRow, iCol, values, validate, defaultValue);
                        break;
                    case "33":
                        InsertQYear(sView, iRow, iCol, values, validate, 0);
                        break;

                    // Code 27 is handled exactly like 16, so both produce a number cell with the
                    // same validate and default value.
                    case "27":// amount
                        InsertNumberCell(sView, iRow, iCol, values, validate, defaultValue);
                        break;

                    case "15":
                        InsertButton(sView, iRow, iCol, values);
                        break;
                    #region 26_diadanh or other 17_text
                    #region diadanh
                    // Codes 26 and 17 share CellTextFomat. The region directives around this case
                    // only group the source and do not change which case runs.
                    case "26":
                    case "17":
                        {
                            CellTextFomat(sView, iRow, iCol, values, validate);
                        }
                        #endregion
                        #region other
                        break;
                    default:
                        // The rule matches the cell-info version. Only codes longer than three
                        // characters that start with "DC_" get a shared-catalogue combo, other
                        // long codes are ignored, and null or short codes such as "5" get
                        // DefaultTableCellFomat.
                        if (style != null && style.Length > 3)//Nếu là mã DM dùng chung
                        {
                            if (style.Substring(0, 3) == "DC_")
                            {
                                WinInsertCombox(sView, iRow, iCol, GetDMDungChung(style));

                            }
                        }
                        else
                            DefaultTableCellFomat(sView, iRow, iCol, values, validate);
                        break;
                    #endregion
                }
                #endregion
            }
            catch (Exception ex)
            {
                // The failure is logged under this method's name and swallowed, so the cell may be
                // left partly formatted.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Dinh dang cell xuat bao cao
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="iRow"></param>
        /// <param name="iCol"></param>
        /// <param name="style"></param>
        /// <param name="values"></param>
        public static void fpSpFormatCellReport(SheetView sView, int iRow, int iCol, string style, string values)
        {
            // Only checkbox code "2" and date code "14" are formatted for reports. Every other
            // code leaves the cell exactly as it is.
            try
            {
                switch (style)
                {
                    case "2"://Chung
                        InsertCheckboxReport(sView, iRow, iCol, values);
                        break;
                    case "14"://Chung
                        InsertDateCell(sView, iRow, iCol, values);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, which is the same as in the template
                // formatters.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Dinh dang cell
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="iRow"></param>
        /// <param name="iCol"></param>
        /// <param name="style"></param>
        /// <param name="values"></param>
        public static void fpSpBindDataCell(SheetView sView, int iRow, int iCol, string style, string values)
        {
            try
            {
                // Trimming happens only for non-empty input, so null stays null and reaches the
                // switch unchanged.
                if (!String.IsNullOrEmpty(values))
                    values = values.Trim();

                // Positions of zero or below are skipped entirely, including the row-height
                // adjustment at the end, because the sheet is addressed with iRow - 1 and iCol -
                // 1.
                if (iRow > 0 && iCol > 0)
                {
                    switch (style)
                    {
                        case "2":
                            // The checkbox is checked for "TRUE" or "X" in any case, or exactly
                            // "1". For example, " x " is trimmed to "x" and gives true, while "0"
                            // or "yes" gives false. A null value makes ToUpper throw, and the
                            // catch below then logs it and leaves the cell unchanged.
                            if (values.ToUpper() == "TRUE" || values.ToUpper() == "X" || values == "1")
                                sView.Cells[iRow - 1, iCol - 1].Value = true;
                            else
                                sView.Cells[iRow - 1, iCol - 1].Value = false;
                            break;
                        // Codes 7, 6 and 5 share one body that writes the string to Text without
                        // conversion.
                        case "7":
                            // Báo cáo do trường không cho nhập vào combobox
                            sView.Cells[iRow - 1, iCol - 1].Text = values;
                            break;
                        case "6":
                            // Báo cáo do trường không cho nhập vào combobox
                            sView.Cells[iRow - 1, iCol - 1].Text = values;
                            break;
                        case "5":
                            // Báo cáo do trường không cho nhập vào combobox
                            sView.Cells[iRow - 1, iCol - 1].Text = values;
                            break;
                        case "14":
                            // The formula is cleared only when the cell is unlocked and the new
                            // value is non-empty. An incoming date therefore replaces a
                            // calculation in an editable cell, while locked cells and empty values
                            // keep their formula. InsertDateCell runs in every case.
                            if (!(sView.Cells[iRow - 1, iCol - 1].Locked == true || string.IsNullOrEmpty(values)))
                            {
                                if (!string.IsNullOrEmpty(sView.Cells[iRow - 1, iCol - 1].Formula))
                                {
                                    sView.Cells[iRow - 1, iCol - 1].ResetFormula();
                                }
                            }
                            InsertDateCell(sView, iRow, iCol, values);
                            break;
                        case "33":
                            // A non-empty quarter-year value is stored as a number from
                            // ConvertToDouble. An empty or null value is stored as it is rather
                            // than as zero.
                            if (!string.IsNullOrEmpty(values))
                            {
                                sView.Cells[iRow - 1, iCol - 1].Value = Core.ConvertHelpers.ConvertToDouble(values);
                            }
                            else
                            {
                                sView.Cells[iRow - 1, iCol - 1].Value = values;
                            }
                            break;
                        case "19":
                            InsertMonthYearCell(sView, iRow, iCol, values);
                            break;
                        default:
                            // The same formula rule as the date case applies. A typed value
                            // replaces a formula only in unlocked cells, and only when the value
                            // is not empty.
                            if (!(sView.Cells[iRow - 1, iCol - 1].Locked == true || string.IsNullOrEmpty(values)))
                            {
                                if (!string.IsNullOrEmpty(sView.Cells[iRow - 1, iCol - 1].Formula))
                                {
                                    sView.Cells[iRow - 1, iCol - 1].ResetFormula();
                                }
                            }
                            // The cell type is recognised by its class name, so only cells whose
                            // type is named NumberCellType or CurrencyCellType receive a double
                            // from ConvertToDouble. A null CellType, or any other type name, takes
                            // the Text branch with the raw string.
                            if (sView.Cells[iRow - 1, iCol - 1].CellType != null
                                && (sView.Cells[iRow - 1, iCol - 1].CellType.GetType().Name == "NumberCellType"
                                    || sView.Cells[iRow - 1, iCol - 1].CellType.GetType().Name == "CurrencyCellType")
                                    )
                            {
                                sView.Cells[iRow - 1, iCol - 1].Value = Core.ConvertHelpers.ConvertToDouble(values);
                            }
                            else
                            {
                                sView.Cells[iRow - 1, iCol - 1].Text = values;
                            }
                            break;
                    }
                    // Row height is rechecked only after a non-empty value, because wrapped text
                    // may need more room. With a preferred height of 20, heights from 15 to 25 are
                    // kept, while 14 or 26 is reset to 20, which avoids resizing for small
                    // differences.
                    if (!String.IsNullOrEmpty(values))
                    {
                        Row row = sView.Rows[iRow - 1];
                        float fChieuCao = row.GetPreferredHeight();
                        if (row.Height < fChieuCao - 5f || row.Height > fChieuCao + 5f) // +-5 la gia tri cua ham GetPreferredHeight, khau hao bot di
                            row.Height = fChieuCao;
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors from conversion or sheet access are logged and swallowed, so the caller
                // continues with the next cell.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Dinh dang cell xuat bao cao
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="iRow"></param>
        /// <param name="iCol"></param>
        /// <param name="style"></param>
        /// <param name="values"></param>
        public static void fpSpBindDataCellReport(SheetView sView, int iRow, int iCol, string style, string values)
        {
            try
            {

                // The same one-based guard applies as in fpSpBindDataCell, but values are not
                // trimmed here.
                if (iRow > 0 && iCol > 0)
                {
                    switch (style)
                    {
                        case "2":
                            // Only "true" in any case becomes "x", and every other value,
                            // including "1" or "x", becomes an empty string. A null value throws
                            // from ToLower and goes to the catch, which rethrows.
                            if (values.ToLower() == "true")
                                sView.Cells[iRow - 1, iCol - 1].Value = "x";
                            else
                                sView.Cells[iRow - 1, iCol - 1].Value = "";
                            break;
                        default:
                            // Values for every other code are stored as the raw string, with no
                            // numeric or date conversion.
                            sView.Cells[iRow - 1, iCol - 1].Value = values;
                            break;
                    }
                }

            }
            catch (Exception ex)
            {
                // Unlike the other methods here, this one logs and then rethrows, so a report
                // export stops at the first cell that fails.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Binding gia tri vao cell
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="iRow"></param>
        /// <param name="iCol"></param>
        /// <param name="style"></param>
        /// <param name="values"></param>
        public static void fpSpBindDataCellControl(SheetView sView, int iRow, int iCol, string style, string values)
        {
            // The style argument is not used. The string goes straight into Value with no
            // trimming, conversion or positive-index check, and any failure is logged and
            // swallowed.
            try
            {
                sView.Cells[iRow - 1, iCol - 1].Value = values;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
