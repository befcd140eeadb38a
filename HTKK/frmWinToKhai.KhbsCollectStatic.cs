/*
 * Builds the rows of a supplementary-declaration (KHBS) table on the last sheet of the spread and
 * keeps that table's locking and comboboxes in step. CollectionStatic01_1_KHBS takes one mapping
 * XML node for a static indicator. It compares the indicator's current value on its source sheet
 * with the value stored in the earlier declaration (KHBS_LanTruoc). When they differ, it writes a
 * row holding both values and returns an advanced row counter, so callers must feed each call's
 * result into the next. LockUnlock_01_1_KHBS later reads the type flag in column BN of every row
 * to lock columns, then calls InsertComboboxCt3_01_1_KHBS for each table. All methods share
 * winFpSpread, WinSettings.ToKhaiInfo and, for sub-items, _mapMctTieuMuc.
 */
namespace HTKK
{
    using FarPoint.Win;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.CellType;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Windows.Forms;
    using System.Threading;
    using System.Xml;
    using TAX.HTKK.Utilities.Entity;
    using TAX.HTKK.Utilities.Core;
    using TAX.HTKK.Business;


    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// Returns the count of rows already written into table toTableindex. The row it fills is
        /// the 1-based row table01RowIndex + nextRow. The first pass compares the live value with
        /// the earlier declaration. The second pass adds a row for an earlier value whose current
        /// counterpart is treated as zero or empty. Each row added increments the counter; an early
        /// return hands it back unchanged from that point.
        /// </summary>
        private int CollectionStatic01_1_KHBS(System.Xml.XmlNode mapCt, int toTableindex, int nextRow, HTKKCMCSheetInfo KHBS_LanTruoc)
        {
            try
            {
                // With no mapping node there is nothing to compare, so the counter is returned
                // untouched.
                if (mapCt == null) return nextRow;

                // Absent attributes fall back to -1, empty strings or 0; a non-numeric SheetIndex
                // or NopThua makes Convert.ToInt32 throw, which lands in the catch below and
                // returns nextRow unchanged.
                int sheetIndex = mapCt.Attributes["SheetIndex"] != null ? Convert.ToInt32(mapCt.Attributes["SheetIndex"].Value) : -1;
                string sheetName = mapCt.Attributes["SheetName"] != null ? mapCt.Attributes["SheetName"].Value.ToString().Trim() : "";

                string maCT = mapCt.Attributes["MCT"] != null ? mapCt.Attributes["MCT"].Value.ToString().Trim() : "";
                string mctPath = mapCt.Attributes["MCTPath"] != null ? mapCt.Attributes["MCTPath"].Value.ToString().Trim() : "";
                string chithitieu = mapCt.Attributes["Caption"] != null ? mapCt.Attributes["Caption"].Value.ToString().Trim() : "";
                string LoaiThue = mapCt.Attributes["LoaiThue"] != null ? mapCt.Attributes["LoaiThue"].Value.Trim() : "";
                string dvtPath = mapCt.Attributes["DVTPath"] != null ? mapCt.Attributes["DVTPath"].Value.ToString().Trim() : "";
                string maDVTPath = mapCt.Attributes["MaDVTPath"] != null ? mapCt.Attributes["MaDVTPath"].Value.ToString().Trim() : "";
                string LoaiChiTieu = mapCt.Attributes["LoaiChiTieu"] != null ? mapCt.Attributes["LoaiChiTieu"].Value.ToString().Trim() : "";
                string manual = mapCt.Attributes["Manual"] != null ? mapCt.Attributes["Manual"].Value.ToString().Trim() : "";
                int nopThua = mapCt.Attributes["NopThua"] != null ? Convert.ToInt32(mapCt.Attributes["NopThua"].Value.ToString().Trim()) : 0;
                string tctPath = mapCt.Attributes["TCTPath"] != null ? mapCt.Attributes["TCTPath"].Value.ToString().Trim() : "";


                // Each letter column is turned into a number that the code always decrements
                // before indexing Cells, so these act as 1-based column numbers (letter "A" would
                // address Cells[..., 0]).
                int indexCheckthuancl = HTKKFile.ColumnLettersToIndex("B");
                int indexColCtieu = HTKKFile.ColumnLettersToIndex("H");
                int indexColShl = HTKKFile.ColumnLettersToIndex("BY");
                int indexColChiTieu = HTKKFile.ColumnLettersToIndex("P");
                int indexColMachiTieu = HTKKFile.ColumnLettersToIndex("R");
                int indexDataCell = HTKKFile.ColumnLettersToIndex("V");
                int indexCellMachiTieu = HTKKFile.ColumnLettersToIndex("Z");
                int indexcolMapMaCtieu = HTKKFile.ColumnLettersToIndex("AD");
                int indexcolChiTieuchuaCo = HTKKFile.ColumnLettersToIndex("BR");
                int indexColloaichitieu = HTKKFile.ColumnLettersToIndex("BS");
                int indexColdvt = HTKKFile.ColumnLettersToIndex("BT");
                int indexColMaChiTieu = HTKKFile.ColumnLettersToIndex("G");
                int indexColDvt = HTKKFile.ColumnLettersToIndex("BV");
                int indexColNT = HTKKFile.ColumnLettersToIndex("BX"); //cột máy chứa mã chỉ tiêu nhóm ngoại tệ/ CtietNT
                int indexColTypeCtieu = HTKKFile.ColumnLettersToIndex("BW");
                int indexcol10_1 = HTKKFile.ColumnLettersToIndex("AH");
                int indexcol10_2 = HTKKFile.ColumnLettersToIndex("CA");
                int indexcol10_3 = HTKKFile.ColumnLettersToIndex("BD");
                int indexcol10_4 = HTKKFile.ColumnLettersToIndex("BN");
                int indexcol10_5 = HTKKFile.ColumnLettersToIndex("BO");
                int indexcol10_STT = HTKKFile.ColumnLettersToIndex("BM");
                int indexcolUserSave = HTKKFile.ColumnLettersToIndex("BQ");

                int indexCellSoThueTTHoanTienNopCham = HTKKFile.ColumnLettersToIndex("CE");

                // The KHBS table is always taken from the last sheet of the declaration, whatever
                // sheet the indicator itself lives on.
                int tableOfSheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                FarPoint.Win.Spread.SheetView sheetView = winFpSpread.Sheets[tableOfSheetIndex];

                HTKKCMCTableInfo tableInfoDauvao = WinSettings.ToKhaiInfo.SheetInfos[tableOfSheetIndex].Tables[toTableindex];
                // Template start row is 1-based; for example start 10 with nextRow 2 fills row 12,
                // which is Cells index 11.
                int table01RowIndex = tableInfoDauvao.Location.DataLocationTemplateRowStart;
                ICellType CellTypeMau = sheetView.Cells[0, 0].CellType;

                object value = null;
                string valuedc = "";
                string valuelt = "";
                string valueMcTieuMuc = "";
                string valueTM = "";
                string valueCTTM = "";

                //tim o chua chi tieu can nhap
                #region
                HTKKCMCSheetInfo sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex];
                // sView is the source sheet where the indicator's current value is read; the first
                // pass only runs when both its info and view exist.
                FarPoint.Win.Spread.SheetView sView = sheetInfo == null ? null : this.winFpSpread.Sheets[sheetIndex];
                if (sheetInfo != null && sView != null)
                {
                    // The indicator is found by its MCT name among the source sheet's static
                    // cells; if absent, the method returns before the second pass as well, so no
                    // row is added at all.
                    HTKKCMCCellInfo cell = sheetInfo.StaticCells.FirstOrDefault(x => x.Name == maCT);
                    if (cell == null)
                    {
                        return nextRow;
                    }
                    // Sub-item cells are looked up on the source sheet, while the _KHBS names are
                    // searched in the target table's row template; indexTieuMuc below 0 later
                    // stops the sub-item values from being written.
                    HTKKCMCCellInfo cellCheckTieuMuc = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].StaticCells.FirstOrDefault(x => x.Name == "D0120_TM");
                    int indexTieuMuc = tableInfoDauvao.RowsInfo.Cells.FindIndex(x => x.Name == "D0120_TM_KHBS");
                    HTKKCMCCellInfo cellCheckCtTm = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].StaticCells.FirstOrDefault(x => x.Name == "Js0004_CTTM");
                    int indexCtTm = tableInfoDauvao.RowsInfo.Cells.FindIndex(x => x.Name == "GVT1_4_TM_KHBS");
                    // CellTemplate positions are 1-based, hence the -1 on both row and column.
                    valueTM = cellCheckTieuMuc == null ? "" : sView.Cells[cellCheckTieuMuc.CellTemplate.RowIndex - 1, cellCheckTieuMuc.CellTemplate.ColIndex - 1].Text.Trim();
                    valueCTTM = cellCheckCtTm == null ? "" : sView.Cells[cellCheckCtTm.CellTemplate.RowIndex - 1, cellCheckCtTm.CellTemplate.ColIndex - 1].Text.Trim();

                    value = null;
                    valuedc = "";
                    valuelt = "";
                    valueMcTieuMuc = "";
                    HTKKCMCCellInfo cellKHBSpre = null;
                    #region Set giá trị tiểu mục kỳ này
                    // Only the first mapping row whose MaCtieuChaChua equals this indicator's code
                    // is used; with no mapping document the sub-item logic is skipped.
                    XmlNode _tieuimuc_today = _mapMctTieuMuc != null ? _mapMctTieuMuc.ChildNodes.Cast<XmlNode>()
                                                                  .FirstOrDefault(row => row.Attributes["MaCtieuChaChua"].Value.Trim() == maCT) : null;
                    if (_tieuimuc_today != null)
                    {
                        valueMcTieuMuc = _tieuimuc_today.Attributes["MaTieuMuc"].Value.Trim();
                        // An empty MaTieuMuc in the mapping means the sub-item code must be read
                        // from the sheet itself through TimTieuMucStatic.
                        if (string.IsNullOrEmpty(valueMcTieuMuc))
                            valueMcTieuMuc = TimTieuMucStatic(_tieuimuc_today, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex], sView);
                    }
                    #endregion

                    #region  Set giá trị tiểu mục kỳ trước
                    // Sub-item code recorded for this indicator in the earlier declaration, used
                    // to decide whether the earlier value belongs to the same sub-item.
                    string valueMaTtieuKhbsLanTruoc = TimTieuMucStaticLanTruoc(_tieuimuc_today, KHBS_LanTruoc);

                    // For indicators with a TCTPath and a sub-item mapping, the earlier value is
                    // taken only when the earlier sub-item equals the current one; otherwise
                    // cellKHBSpre stays null and the row is treated as having no earlier value.
                    // Without TCTPath, matching is by indicator name alone.
                    if (!string.IsNullOrEmpty(tctPath) && _tieuimuc_today != null && !string.IsNullOrEmpty(valueMaTtieuKhbsLanTruoc))
                        cellKHBSpre = KHBS_LanTruoc != null ? (!string.IsNullOrEmpty(valueMaTtieuKhbsLanTruoc) && valueMaTtieuKhbsLanTruoc == valueMcTieuMuc
                                                                                                             ? KHBS_LanTruoc.StaticCells.FirstOrDefault(y => y.Name == maCT) : null) : null;
                    else
                        cellKHBSpre = KHBS_LanTruoc != null ? KHBS_LanTruoc.StaticCells.FirstOrDefault(y => y.Name == maCT) : null;
                    #endregion
                    if (sView != null && cell != null)
                    {
                        // Control type "16" is read through Value to keep the stored object; every
                        // other type is read as trimmed display text.
                        if (cell.Controltype == "16")
                            value = sView.Cells[cell.CellTemplate.RowIndex - 1, cell.CellTemplate.ColIndex - 1].Value;
                        else
                            value = sView.Cells[cell.CellTemplate.RowIndex - 1, cell.CellTemplate.ColIndex - 1].Text.Trim();
                    }
                    // Both sides are normalised by their format helpers before comparing, so
                    // display differences do not force a row.
                    valuedc = FormatValueDieuChinhStatic(cell, value);
                    valuedc = valuedc.Trim();
                    valuelt = FormatValueLanTruocStatic(cell, cellKHBSpre != null ? cellKHBSpre.Value : "");
                    valuelt = valuelt.Trim();
                    // A row is skipped only when an earlier value exists and matches as text or as
                    // numbers; for example "1000" and "1000.00" both convert to 1000 and are
                    // equal. With no earlier cell, a row is always added, even for an empty
                    // current value.
                    if ((cellKHBSpre != null && valuelt == valuedc) || ((cellKHBSpre != null && (GeneralFunctions.IsNumeric(valuelt) && GeneralFunctions.IsNumeric(valuedc))) && Convert.ToDouble(valuelt) == Convert.ToDouble(valuedc)))
                        return nextRow;

                    #region //Thêm dòng mới
                    // The first row (nextRow 0) reuses the template row already in the table;
                    // later rows need InsertTableRow anchored on the previous row before they can
                    // be filled.
                    if (nextRow > 0)
                    {                     
                        GeneralFunctions.InsertTableRow(sheetView, table01RowIndex + nextRow - 1, -1, table01RowIndex + nextRow - 1, -1, -1, WinSettings.ToKhaiInfo.SheetInfos[tableOfSheetIndex], toTableindex);
                    }
                    //add thông tin cho KHBS mới
                    ThongTinThemChoKHBSMoi(sheetView, table01RowIndex + nextRow, indexColloaichitieu, sheetIndex, indexColdvt, sheetName, indexColDvt, LoaiThue);

                    TextCellType ctObj0 = new TextCellType();
                    ThongTinThemChoKHBSMoi(sheetView, table01RowIndex + nextRow, indexColloaichitieu, sheetIndex, indexColdvt, sheetName, indexColDvt, LoaiThue);

                    // The caption gets the sub-item suffix only when both TCTPath and a sub-item
                    // code exist, e.g. caption "X" with code "1701" becomes "X - Tiểu mục 1701";
                    // the second pass builds the same text to detect duplicates.
                    if (string.IsNullOrEmpty(tctPath) || string.IsNullOrEmpty(valueMcTieuMuc))
                        sheetView.Cells[table01RowIndex + nextRow - 1, indexColCtieu - 1].Value = chithitieu;
                    else
                        sheetView.Cells[table01RowIndex + nextRow - 1, indexColCtieu - 1].Value = chithitieu + " - Tiểu mục " + valueMcTieuMuc;
                    // The indicator code goes into columns BY, P and BX; column P is the one the
                    // duplicate check reads and the one InsertComboboxCt3_01_1_KHBS later turns
                    // into a combobox.
                    sheetView.Cells[table01RowIndex + nextRow - 1, indexColShl - 1].Value = maCT;
                    sheetView.Cells[table01RowIndex + nextRow - 1, indexColChiTieu - 1].Value = maCT;
                    sheetView.Cells[table01RowIndex + nextRow - 1, indexColNT - 1].Value = maCT;



                    // Column R holds the earlier value: for type "16" a double, or 0 when absent
                    // or non-numeric; for other types the formatted text, or empty.
                    if (cell != null && cell.Controltype == "16")
                        sheetView.Cells[table01RowIndex + nextRow - 1, indexColMachiTieu - 1].Value = cellKHBSpre != null && GeneralFunctions.IsNumeric(valuelt) ? Convert.ToDouble(valuelt) : 0;
                    else
                        sheetView.Cells[table01RowIndex + nextRow - 1, indexColMachiTieu - 1].Value = cellKHBSpre != null ? valuelt : "";

                    // Column V holds the current value, forced to 0 for type "16" when it is null
                    // or not numeric.
                    if (cell != null && cell.Controltype == "16")
                        sheetView.Cells[table01RowIndex + nextRow - 1, indexDataCell - 1].Value = value != null && GeneralFunctions.IsNumeric(value.ToString()) ? value : 0;
                    else
                        sheetView.Cells[table01RowIndex + nextRow - 1, indexDataCell - 1].Value = value;



                    // BR keeps the current sub-item code and CE the NopThua flag from the mapping
                    // node.
                    sheetView.Cells[table01RowIndex + nextRow - 1, indexcolChiTieuchuaCo - 1].Value = valueMcTieuMuc;
                    sheetView.Cells[table01RowIndex + nextRow - 1, indexCellSoThueTTHoanTienNopCham - 1].Value = nopThua;
                    // Sub-item values are copied only for tax-typed indicators whose target row
                    // template has the D0120_TM_KHBS cell.
                    if (!string.IsNullOrEmpty(LoaiThue) && indexTieuMuc >= 0)
                    {
                        sheetView.Cells[table01RowIndex + nextRow - 1, indexcol10_1 - 1].Value = valueTM;
                        sheetView.Cells[table01RowIndex + nextRow - 1, indexcol10_2 - 1].Value = valueCTTM;
                    }
                    sheetView.Cells[table01RowIndex + nextRow - 1, indexColTypeCtieu - 1].Value = cell != null ? cell.Controltype : "";
                    sheetView.Cells[table01RowIndex + nextRow - 1, indexcol10_3 - 1].Value = LoaiChiTieu;
                    // BN gets the Manual attribute or "0"; LockUnlock_01_1_KHBS reads this column,
                    // locking H/P/R/V for "1" and Z for "2", so this value decides which cells
                    // stay editable.
                    sheetView.Cells[table01RowIndex + nextRow - 1, indexcol10_4 - 1].Value = string.IsNullOrEmpty(manual) ? ("0") : manual;
                    // Column Z is filled from the row's own BM cell on the same row.
                    sheetView.Cells[table01RowIndex + nextRow - 1, indexCellMachiTieu - 1].Value = sheetView.Cells[table01RowIndex + nextRow - 1, indexcol10_STT - 1].Value;

                    // The source cell's template position is passed with the new row's data
                    // column, tying the row's data cell to the source indicator's cell.
                    if (cell != null)
                        GeneralFunctions.UpsertCellType(tableOfSheetIndex, table01RowIndex + nextRow, indexDataCell, sView, cell.CellTemplate.RowIndex, cell.CellTemplate.ColIndex);

                    // định dạng lại cho cột 4 5 6 7
                    FormatCol4567(tableOfSheetIndex, table01RowIndex + nextRow, indexDataCell, sheetView, indexColMachiTieu, indexDataCell, indexCellMachiTieu, indexcolMapMaCtieu);

                    /* Update CT trong các View, ảnh hưởng đến tb1 và xổ rộng*/

                    UpdateCtForDoiTac(LoaiChiTieu, table01RowIndex + nextRow);

                    /* Update Ma chi tiêu phần ẩn */
                    sheetView.Cells[table01RowIndex + nextRow - 1, indexcolUserSave - 1].Value = mctPath; /*----> Map ChiTieu*/
                               
                    //Format lại dòng mới cho đúng theo loại tiền : nguyên tệ - quy đổi - nhóm ngoại tệ
                    if (!string.IsNullOrEmpty(LoaiThue))
                    {
                        // Tax-typed rows get their data cell type adjusted, and SetLoaiTienStatic
                        // is run with the source sheet and mapping node; the second pass does only
                        // the first of these.
                        ChangeCellTypeHoachToan(table01RowIndex + nextRow, indexDataCell);
                        SetLoaiTienStatic(sView, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex], mapCt, "");
                    }

                    GeneralFunctions.SetRowHeight(sheetView, table01RowIndex + nextRow);


                    // Advancing the counter makes the next row, in this call or the next, go below
                    // this one.
                    nextRow++;
                    #endregion
                }
                #endregion

                #region Xử lý chỉ tiêu bị rớt ở kỳ trước

                // Second pass: reached when the first pass added a row or did not run. It covers
                // an earlier value whose current counterpart is taken as zero, e.g. when the
                // sub-item changed since the earlier declaration.
                if (KHBS_LanTruoc != null)
                {
                    value = null; valuedc = "";

                    XmlNode _tieuimuc_today = _mapMctTieuMuc != null ? _mapMctTieuMuc.ChildNodes.Cast<XmlNode>()
                                                                  .FirstOrDefault(row => row.Attributes["MaCtieuChaChua"].Value.Trim() == maCT) : null;                   
                    // From here valueMcTieuMuc means the earlier declaration's sub-item code, so
                    // the caption and BR column refer to that sub-item.
                    valueMcTieuMuc = TimTieuMucStaticLanTruoc(_tieuimuc_today, KHBS_LanTruoc);                   
                    HTKKCMCCellInfo cellKHBSpre = KHBS_LanTruoc != null ? KHBS_LanTruoc.StaticCells.FirstOrDefault(y => y.Name == maCT) : null;
                    HTKKCMCCellInfo cellTieuMucLanTruoc = KHBS_LanTruoc != null ? KHBS_LanTruoc.StaticCells.FirstOrDefault(y => y.Name == "D0120_TM") : null;
                    HTKKCMCCellInfo cellCtTmLanTruoc = KHBS_LanTruoc != null ? KHBS_LanTruoc.StaticCells.FirstOrDefault(y => y.Name == "Js0004_CTTM") : null;

                    // Sub-item values come from the earlier declaration's stored cells, not from
                    // the sheet.
                    valueTM = cellTieuMucLanTruoc == null ? "" : cellTieuMucLanTruoc.Value;
                    valueCTTM = cellCtTmLanTruoc == null ? "" : cellCtTmLanTruoc.Value;

                    // The current side is "0" for type "16" and empty otherwise, i.e. the
                    // indicator is treated as absent now.
                    if (cellKHBSpre != null && cellKHBSpre.Controltype == "16") value = "0"; else value = "";

                    valuedc = value.ToString().Trim();


                    string chiTieuCheck = chithitieu;
                    if (!string.IsNullOrEmpty(tctPath) && !string.IsNullOrEmpty(valueMcTieuMuc))
                        chiTieuCheck = chithitieu + " - Tiểu mục " + valueMcTieuMuc;
                    chiTieuCheck = chiTieuCheck.Trim();
                    // If the table already has a row with this caption and code, such as the one
                    // the first pass just wrote for the same sub-item, nothing more is added.
                    if (checkExitsTrongsView(sheetView, tableInfoDauvao, indexColCtieu, chiTieuCheck, indexColChiTieu, maCT))
                        return nextRow;
                    // With no earlier cell, valuelt is "" and equals the empty current side, so
                    // the check below returns without a row.
                    valuelt = cellKHBSpre == null ? "" : FormatValueLanTruocStatic(cellKHBSpre, cellKHBSpre != null ? cellKHBSpre.Value : "");
                    valuelt = valuelt.Trim();

                    //nếu Giá trị khongkhácnhau,  hoặc đều là số và bằng nhau thì không cần nhập mới
                    if (valuelt == valuedc ||
                        (!string.IsNullOrEmpty(valuelt) && GeneralFunctions.IsNumeric(valuelt) && GeneralFunctions.IsNumeric(valuedc) && Convert.ToDouble(valuelt) == Convert.ToDouble(valuedc)))
                        return nextRow;

                    #region //Thêm dòng mới
                    if (nextRow > 0)
                    {
                        GeneralFunctions.InsertTableRow(sheetView, table01RowIndex + nextRow - 1, -1, table01RowIndex + nextRow - 1, -1, -1, WinSettings.ToKhaiInfo.SheetInfos[tableOfSheetIndex], toTableindex);
                    }
                    //add thông tin cho KHBS mới
                    ThongTinThemChoKHBSMoi(sheetView, table01RowIndex + nextRow, indexColloaichitieu, sheetIndex, indexColdvt, sheetName, indexColDvt, LoaiThue);

                    TextCellType ctObj = new TextCellType();
                    ThongTinThemChoKHBSMoi(sheetView, table01RowIndex + nextRow, indexColloaichitieu, sheetIndex, indexColdvt, sheetName, indexColDvt, LoaiThue);

                    if (string.IsNullOrEmpty(tctPath) || string.IsNullOrEmpty(valueMcTieuMuc))
                        sheetView.Cells[table01RowIndex + nextRow - 1, indexColCtieu - 1].Value = chithitieu;
                    else
                        sheetView.Cells[table01RowIndex + nextRow - 1, indexColCtieu - 1].Value = chithitieu + " - Tiểu mục " + valueMcTieuMuc;
                    sheetView.Cells[table01RowIndex + nextRow - 1, indexColShl - 1].Value = maCT;
                    sheetView.Cells[table01RowIndex + nextRow - 1, indexColChiTieu - 1].Value = maCT;
                    sheetView.Cells[table01RowIndex + nextRow - 1, indexColNT - 1].Value = maCT;
                    // The same column layout as the first pass, but the type and numeric handling
                    // follow the earlier declaration's cell.
                    if (cellKHBSpre != null && cellKHBSpre.Controltype == "16")
                        sheetView.Cells[table01RowIndex + nextRow - 1, indexColMachiTieu - 1].Value = cellKHBSpre != null && GeneralFunctions.IsNumeric(valuelt) ? Convert.ToDouble(valuelt) : 0;
                    else
                        sheetView.Cells[table01RowIndex + nextRow - 1, indexColMachiTieu - 1].Value = cellKHBSpre != null ? valuelt : "";

                    if (cellKHBSpre != null && cellKHBSpre.Controltype == "16")
                        sheetView.Cells[table01RowIndex + nextRow - 1, indexDataCell - 1].Value = (GeneralFunctions.IsNumeric(value.ToString())) ? value : 0;
                    else
                        sheetView.Cells[table01RowIndex + nextRow - 1, indexDataCell - 1].Value = value != null ? value : "";

                    sheetView.Cells[table01RowIndex + nextRow - 1, indexcolChiTieuchuaCo - 1].Value = valueMcTieuMuc;
                    sheetView.Cells[table01RowIndex + nextRow - 1, indexCellSoThueTTHoanTienNopCham - 1].Value = nopThua;
                    // Here the sub-item values are gated on the earlier declaration having a
                    // D0120_TM cell rather than on the target template.
                    if (!string.IsNullOrEmpty(LoaiThue) && cellTieuMucLanTruoc != null)
                    {
                        sheetView.Cells[table01RowIndex + nextRow - 1, indexcol10_1 - 1].Value = valueTM;
                        sheetView.Cells[table01RowIndex + nextRow - 1, indexcol10_2 - 1].Value = valueCTTM;
                    }
                    sheetView.Cells[table01RowIndex + nextRow - 1, indexColTypeCtieu - 1].Value = cellKHBSpre != null ? cellKHBSpre.Controltype : "";
                    sheetView.Cells[table01RowIndex + nextRow - 1, indexcol10_3 - 1].Value = LoaiChiTieu;
                    sheetView.Cells[table01RowIndex + nextRow - 1, indexcol10_4 - 1].Value = string.IsNullOrEmpty(manual) ? ("0") : manual;
                    sheetView.Cells[table01RowIndex + nextRow - 1, indexCellMachiTieu - 1].Value = sheetView.Cells[table01RowIndex + nextRow - 1, indexcol10_STT - 1].Value;

                    // Formatting is driven by the earlier cell's info because there may be no live
                    // source cell for this row.
                    if (cellKHBSpre != null)
                        GeneralFunctions.FormatCol4567KHBSBySinfoStatic(cellKHBSpre, sheetView, table01RowIndex + nextRow, indexColMachiTieu, indexDataCell, indexCellMachiTieu, indexcolMapMaCtieu);

                    /* Update CT trong các View, ảnh hưởng đến tb1 và xổ rộng*/
                    UpdateCtForDoiTac(LoaiChiTieu, table01RowIndex + nextRow);

                    /* Update Ma chi tiêu phần ẩn */
                    sheetView.Cells[table01RowIndex + nextRow - 1, indexcolUserSave - 1].Value = mctPath; /*----> Map ChiTieu*/

                    //Format lại dòng mới cho đúng theo loại tiền : nguyên tệ - quy đổi - nhóm ngoại tệ
                    if (!string.IsNullOrEmpty(LoaiThue))
                    {
                        ChangeCellTypeHoachToan(table01RowIndex + nextRow, indexDataCell);
                    }

                    GeneralFunctions.SetRowHeight(sheetView, table01RowIndex + nextRow);

                    nextRow++;
                    #endregion
                }

                #endregion

                // Only reached when neither pass returned early, i.e. the second pass added a row
                // or did not run.
                AnHienSoThueThuHoiHoanTienNopCham_01_KHBS();
            }
            catch (Exception ex)
            {
                // Errors are logged under this method's name and swallowed; the caller gets
                // nextRow as counted up to the failure.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            return nextRow;
        }

        /// <summary>
        /// Marks one 1-based row as a required indicator: locks columns H, P, R and V, then writes
        /// 1 into BN, the flag that LockUnlock_01_1_KHBS reads as "1".
        /// </summary>
        public void SetDefaultManualRow_01_1_KHBS(SheetView sView, int tableIndex, int row)
        {
            try
            {
                int colCtieu = HTKKFile.ColumnLettersToIndex("H");
                int colMaCtieu = HTKKFile.ColumnLettersToIndex("P");
                int colKyTruoc = HTKKFile.ColumnLettersToIndex("R");
                int colKyNay = HTKKFile.ColumnLettersToIndex("V");
                int colTypeChiTieu = HTKKFile.ColumnLettersToIndex("BN");
                List<int> listColLockss = new List<int>();
                listColLockss.Add(colCtieu);
                listColLockss.Add(colMaCtieu);
                listColLockss.Add(colKyTruoc);
                listColLockss.Add(colKyNay);
                //lock cột
                GeneralFunctions.LockUnLockCols(sView, row, listColLockss, false, false);
                sView.Cells[row - 1, colTypeChiTieu - 1].Value = 1; //chỉ tiêu bắt buộc
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Reapplies locks across every table on the last sheet from each row's BN flag, then
        /// rebuilds each table's column-P comboboxes.
        /// </summary>
        public void LockUnlock_01_1_KHBS()
        {
            try
            {
                int colCtieu = HTKKFile.ColumnLettersToIndex("H");
                int colMaCtieu = HTKKFile.ColumnLettersToIndex("P");
                int colKyTruoc = HTKKFile.ColumnLettersToIndex("R");
                int colKyNay = HTKKFile.ColumnLettersToIndex("V");
                int colNopCham = HTKKFile.ColumnLettersToIndex("Z");
                int colTypeChiTieu = HTKKFile.ColumnLettersToIndex("BN");
                // As in CollectionStatic01_1_KHBS, the KHBS tables are always on the last sheet.
                int tableOfSheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                FarPoint.Win.Spread.SheetView sheetView = winFpSpread.Sheets[tableOfSheetIndex];
                //lay gia tri ve cac bang tien trinh
                List<HTKKCMCTableInfo> listTables = WinSettings.ToKhaiInfo.SheetInfos[tableOfSheetIndex].Tables;
                //Lock cac chi tieu trong file template mac dinh.

                List<int> listColLocks = new List<int>();
                listColLocks.Add(colCtieu);
                listColLocks.Add(colMaCtieu);
                listColLocks.Add(colKyTruoc);
                listColLocks.Add(colKyNay);

                for (int i = 0; i < listTables.Count; i++)
                {
                    int table01RowIndex = listTables[i].Location.DataLocationTemplateRowStart;
                    // Rows are walked from the template start for as many entries as RowsValues
                    // holds, reading the BN flag as text.
                    for (int j = 0; j < listTables[i].RowsValues.Count; j++)
                    {
                        string typeChiTieu = sheetView.Cells[table01RowIndex + j - 1, colTypeChiTieu - 1].Text.Trim();
                        // Flag "1" locks caption, code, earlier value and current value; flag "2"
                        // locks only column Z; any other flag leaves the row as it is.
                        if (typeChiTieu == "1")
                        {
                            GeneralFunctions.LockUnLockCols(sheetView, table01RowIndex + j, listColLocks, false, false);
                        }
                        if (typeChiTieu == "2")
                        {
                            GeneralFunctions.LockUnLockCol(sheetView, table01RowIndex + j, colNopCham, false, false);
                        }

                    }
                    // Comboboxes are rebuilt per table after its rows are locked, using the
                    // table's index in the sheet's table list.
                    InsertComboboxCt3_01_1_KHBS(i);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// combobox kh ct3 toiu ung voi combobox A
        /// </summary>
        public void InsertComboboxCt3_01_1_KHBS(int tableIndex)
        {
            try
            {
                int colPhanA03 = HTKKFile.ColumnLettersToIndex("BS");
                int colCt = HTKKFile.ColumnLettersToIndex("P");
                int tableOfSheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                FarPoint.Win.Spread.SheetView sheetView = winFpSpread.Sheets[tableOfSheetIndex];

                // An index outside the last sheet's table list does nothing.
                if (tableIndex < WinSettings.ToKhaiInfo.SheetInfos[tableOfSheetIndex].Tables.Count)
                {
                    HTKKCMCTableInfo table01Info = WinSettings.ToKhaiInfo.SheetInfos[tableOfSheetIndex].Tables[tableIndex];

                    if (table01Info == null || table01Info.Header.StaticCells.Count == 0)
                        return;

                    // The row of the header cell at position 1 holds, in column BS, the selector
                    // that picks the code list.
                    int hearRoworxealt = table01Info.Header.StaticCells[1].CellTemplate.RowIndex;

                    string value = sheetView.Cells[hearRoworxealt - 1, colPhanA03 - 1].Text.Trim();
                    // An empty selector or an empty list returns without touching the rows;
                    // non-numeric text makes Int32.Parse throw, which is logged below.
                    if (string.IsNullOrEmpty(value)) return;
                    Dictionary<string, string> dicLoaiChiTieu = GetDMMaChiTieuTheoPhuLucKHBS(Int32.Parse(value));
                    if (dicLoaiChiTieu.Count == 0)
                        return;
                    int table01RowIndex = table01Info.Location.DataLocationTemplateRowStart;
                    for (int i = 0; i < table01Info.RowsValues.Count; i++)
                    {
                        //tạo lại combobox
                        Functions.InsertCombobox(sheetView, table01RowIndex + i, colCt, dicLoaiChiTieu, false);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged under this method's name and not rethrown, so a failed rebuild
                // leaves the existing comboboxes.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

    }

}
