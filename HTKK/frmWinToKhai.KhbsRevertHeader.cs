/*
 * Fills one row of the KHBS sheet, the last sheet of winFpSpread, from a mapping XML node that
 * describes an item on another sheet. Both methods read the node's attributes with empty or zero
 * defaults. Each resolves the source sheet from its live SheetInfos entry or, when that entry is
 * null, from ReadSheet_LanTruoc, and looks for a MaTieuMuc value through _mapMctTieuMuc or a sheet
 * search. They then write the item's codes, captions and chosen texts into fixed columns of the
 * row, copy the source cell's type and formatting, and set the row height. The first method
 * locates a matching table row; the second uses a sheet-level static cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// Fills the KHBS row numbered row_01_1_KHBS, counted from one, for an item that sits in a
        /// table of the source sheet. The source row is found by matching values already in the
        /// KHBS row. Whether that row is found decides if the cell type is copied from the live
        /// table or the formatting comes from the header static cell.
        /// </summary>
        public void RevertDynamicHeaderFromXml_01_1_KHBS(XmlNode mapCt, int row_01_1_KHBS)
        {
            try
            {
                int sheetIndex = mapCt.Attributes["SheetIndex"] == null ? -1 : Convert.ToInt32(mapCt.Attributes["SheetIndex"].Value);
                string sheetName = mapCt.Attributes["SheetName"] == null ? "" : mapCt.Attributes["SheetName"].Value.ToString().Trim();
                string tablePath = mapCt.Attributes["TablePath"] == null ? "" : mapCt.Attributes["TablePath"].Value.ToString().Trim();
                string MCT = mapCt.Attributes["MCT"] == null ? "" : mapCt.Attributes["MCT"].Value.ToString().Trim();
                string MCTPath = mapCt.Attributes["MCTPath"] == null ? "" : mapCt.Attributes["MCTPath"].Value.ToString().Trim();
                string TCTPath = mapCt.Attributes["TCTPath"] == null ? "" : mapCt.Attributes["TCTPath"].Value.ToString().Trim();
                string MaTCTPath = mapCt.Attributes["MaTCTPath"] == null ? "" : mapCt.Attributes["MaTCTPath"].Value.ToString().Trim();
                string LoaiThue = mapCt.Attributes["LoaiThue"] == null ? "" : mapCt.Attributes["LoaiThue"].Value.Trim();
                string Caption = mapCt.Attributes["Caption"] == null ? "" : mapCt.Attributes["Caption"].Value.ToString().Trim();
                string DVTPath = mapCt.Attributes["DVTPath"] != null ? mapCt.Attributes["DVTPath"].Value.ToString().Trim() : "";
                string MaDVTPath = mapCt.Attributes["MaDVTPath"] != null ? mapCt.Attributes["MaDVTPath"].Value.ToString().Trim() : "";
                string LoaiChiTieu = mapCt.Attributes["LoaiChiTieu"] != null ? mapCt.Attributes["LoaiChiTieu"].Value.ToString().Trim() : "";
                string Manual = mapCt.Attributes["Manual"] != null ? mapCt.Attributes["Manual"].Value.ToString().Trim() : "";
                // NopThua must be an integer string when present; otherwise Convert.ToInt32 throws
                // and the catch logs it before any cell is written.
                int NopThua = mapCt.Attributes["NopThua"] != null ? Convert.ToInt32(mapCt.Attributes["NopThua"].Value.ToString().Trim()) : 0;
                string MaTieuMuc = "";
                // The mapping entry is matched on the pair LoaiThue and MCT against each child's
                // LoaiThue and MTM attributes, with both sides built by the same FomartKey call,
                // and the first match wins. Every child of _mapMctTieuMuc is expected to carry
                // both attributes, since a missing one throws when its Value is read.
                XmlNode mtm = _mapMctTieuMuc == null ? null : _mapMctTieuMuc.ChildNodes.Cast<XmlNode>().FirstOrDefault(t =>
                    Functions.FomartKey(t.Attributes["LoaiThue"].Value.ToString(), t.Attributes["MTM"].Value.ToString()) == Functions.FomartKey(LoaiThue, MCT)
                );
                // A MaTieuMuc attribute found here takes priority: the dynamic-cell search and the
                // row scan below run only while MaTieuMuc is still empty.
                if (mtm != null && mtm.Attributes["MaTieuMuc"] != null) MaTieuMuc = mtm.Attributes["MaTieuMuc"].Value.Trim();
                // The code treats these column indexes as counted from one, because every cell
                // access below subtracts 1 from both the column and row_01_1_KHBS. BD_KBHC and BD
                // name the same column.
                var B = HTKKFile.ColumnLettersToIndex("B");
                var H = HTKKFile.ColumnLettersToIndex("H");
                var BY = HTKKFile.ColumnLettersToIndex("BY");
                var P = HTKKFile.ColumnLettersToIndex("P");
                var R = HTKKFile.ColumnLettersToIndex("R");
                var V = HTKKFile.ColumnLettersToIndex("V");
                var Z = HTKKFile.ColumnLettersToIndex("Z");
                var AD = HTKKFile.ColumnLettersToIndex("AD");
                var AH = HTKKFile.ColumnLettersToIndex("AH");
                var CA = HTKKFile.ColumnLettersToIndex("CA");
                var BR = HTKKFile.ColumnLettersToIndex("BR");
                var BS = HTKKFile.ColumnLettersToIndex("BS");
                var BT = HTKKFile.ColumnLettersToIndex("BT");
                var G = HTKKFile.ColumnLettersToIndex("G");
                var BV = HTKKFile.ColumnLettersToIndex("BV");
                var BX = HTKKFile.ColumnLettersToIndex("BX");
                var BW = HTKKFile.ColumnLettersToIndex("BW");
                var BD_KBHC = HTKKFile.ColumnLettersToIndex("BD");
                var BN_KBHC = HTKKFile.ColumnLettersToIndex("BN");
                var BO_KBHC = HTKKFile.ColumnLettersToIndex("BO");
                var BM_KBHC = HTKKFile.ColumnLettersToIndex("BM");
                var BD = HTKKFile.ColumnLettersToIndex("BD");
                var BE = HTKKFile.ColumnLettersToIndex("BE");
                var BF = HTKKFile.ColumnLettersToIndex("BF");
                var BG = HTKKFile.ColumnLettersToIndex("BG");
                var BH = HTKKFile.ColumnLettersToIndex("BH");
                var BI = HTKKFile.ColumnLettersToIndex("BI");
                var BJ = HTKKFile.ColumnLettersToIndex("BJ");
                var BK = HTKKFile.ColumnLettersToIndex("BK");
                var BL = HTKKFile.ColumnLettersToIndex("BL");
                var BQ = HTKKFile.ColumnLettersToIndex("BQ");
                var CE = HTKKFile.ColumnLettersToIndex("CE");

                // The KHBS sheet is taken at the index of the last SheetInfos entry, so spread
                // sheets are expected to follow SheetInfos order.
                var LastSheetInfo = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                var FpSheetKHBS = winFpSpread.Sheets[LastSheetInfo];
                // These reads capture the row's text before any write below. The row is expected
                // to be prefilled with candidate texts in column pairs BF/BE, BH/BG, BJ/BI and
                // BL/BK, and with a key in V; LoaiChiTieu later picks one pair.
                var LoaiHoachToan = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BF - 1].Text.Trim();
                var LoaiChiTieu_TaskProgress = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BE - 1].Text.Trim();
                var LoaiChiTieu_A = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BH - 1].Text.Trim();
                var LoaiChiTieu_UploadExcel = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BG - 1].Text.Trim();
                var LoaiChiTieu_BinhThuong = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BJ - 1].Text.Trim();
                var LoaiChiTieu_CX = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BI - 1].Text.Trim();
                var LoaiChiTieu_E3985 = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BL - 1].Text.Trim();
                var LoaiChiTieu_E3985A = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BK - 1].Text.Trim();
                var TieuMucKey = FpSheetKHBS.Cells[row_01_1_KHBS - 1, V - 1].Text.Trim();

                // A null SheetInfos entry sends the code to the sheet info read by
                // ReadSheet_LanTruoc. In that case _sheetView stays null, and every search that
                // needs the live view is skipped.
                var _sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex];
                HTKKCMCSheetInfo _sheetinfoLanTruoc = null;
                if (_sheetInfo == null) _sheetinfoLanTruoc = WinFnProcess.ReadSheet_LanTruoc(sheetIndex);
                var _sheetView = _sheetInfo == null ? null : winFpSpread.Sheets[sheetIndex];

                // A live sheet matches the table by Location.Path, while the fallback sheet info
                // matches by DataLocationCaption, both compared with tablePath.
                var tableInfo = _sheetInfo != null ? _sheetInfo.Tables.FirstOrDefault(t => t.Location.Path == tablePath) : _sheetinfoLanTruoc.Tables.FirstOrDefault(t => t.Location.DataLocationCaption == tablePath);
                // The header cell whose CaptionPath equals MaTCTPath supplies the column searched
                // for TieuMucKey and the source of formatting.
                var staticCell = tableInfo == null ? null : tableInfo.Header.StaticCells.FirstOrDefault(t => t.Location.CaptionPath == MaTCTPath);
                // A missing table or header cell returns before anything is written, so past this
                // point tableInfo is never null.
                if (staticCell == null) return;
                int tableRowHeaderStart = tableInfo == null ? -1 : tableInfo.Location.DataLocationTemplateRowStart;
                int rowIndexFinded = -1;
                #region >>>5.1 Search trong DynamicCell dựa vào TCT, MCT, LoaiThue
                // This search needs a live sheet view and a non-empty TCTPath; otherwise control
                // goes to the 5.2 branch.
                if (!string.IsNullOrEmpty(TCTPath) && tableInfo != null && _sheetView != null)
                {
                    var LstCellsFind = new List<HTKKCMCCellInfo>();
                    // TCTPath may list several header caption paths separated by "###". Each path
                    // must match a header static cell, because a null match throws when its
                    // CellTemplate is read below.
                    var lstTenFind = TCTPath.SplitString("###");
                    foreach (var fi in lstTenFind)
                    {
                        var TenPath = fi;
                        var staticCell2 = tableInfo.Header.StaticCells.FirstOrDefault(t => t.Location.CaptionPath == TenPath);
                        LstCellsFind.Add(staticCell2);
                    }
                    List<int> LstColId = new List<int>();
                    foreach (var item in LstCellsFind)
                    {
                        var staticCell2 = item;
                        LstColId.Add(staticCell2.CellTemplate.ColIndex);
                    }
                    // With several text columns, rows matching LoaiChiTieu_E3985 across those
                    // columns are combined with rows whose MCT column holds TieuMucKey. A row is
                    // accepted only when exactly one results; none or several leave rowIndexFinded
                    // at -1.
                    if (LstColId.Count > 1)
                    {
                        List<int> LstRowFind1 = _sheetView.GetRowIndexInSViewByCompares2(tableInfo, LstColId, LoaiChiTieu_E3985); ///Tìm trong TCT thỏa điều kiện 
                        List<int> LstRowFind2 = _sheetView.GetRowIndexInSViewByCompare(tableInfo, staticCell.CellTemplate.ColIndex, TieuMucKey); ///MCT thỏa điều kiện
                        List<int> LstRowsExists = GeneralFunctions.GetValuesExistsCompare(LstRowFind1, LstRowFind2);
                        if (LstRowsExists.Count == 1) rowIndexFinded = LstRowsExists[0];
                    }
                    else
                    {
                        if (LstColId.Count > 0)
                        {
                            // With one text column, the compared value is the first non-empty one
                            // of LoaiHoachToan (BF), LoaiChiTieu_BinhThuong (BJ) and
                            // LoaiChiTieu_E3985 (BL). For example, an empty BF with text in BJ
                            // searches for BJ's text. Here too only a single matching row is
                            // accepted.
                            var lstRowIndexTieuMucCacheTruc = _sheetView.GetRowIndexInSViewByCompare(tableInfo, LstColId[0], !string.IsNullOrEmpty(LoaiHoachToan) ? LoaiHoachToan : !string.IsNullOrEmpty(LoaiChiTieu_BinhThuong) ? LoaiChiTieu_BinhThuong : LoaiChiTieu_E3985);
                            if (lstRowIndexTieuMucCacheTruc.Count == 1) rowIndexFinded = lstRowIndexTieuMucCacheTruc[0];
                        }
                    }
                    // When the mapping entry gave no MaTieuMuc but names a MaTieuMucPath, the code
                    // is read from the table row just found.
                    if (mtm != null && string.IsNullOrEmpty(MaTieuMuc) && rowIndexFinded >= 0 && mtm.Attributes["MaTieuMucPath"] != null && _sheetView != null && tableInfo != null)
                    {
                        //Tìm tiểu mục từ dynamicCell
                        MaTieuMuc = TimTieuMucDynamicInTable(mtm, _sheetView, tableInfo, rowIndexFinded);
                    }
                }
                #endregion
                #region >>>5.2 Search trong staticCell dựa vào MTM
                else
                {
                    // Reached when TCTPath is empty or no live view exists. FindIndexTieuMuc can
                    // replace mtm and MaTieuMuc through ref and returns a column index; a result
                    // below 0 skips the scan.
                    var fIndexTieuMuc = FindIndexTieuMuc(tableInfo, sheetIndex, tablePath, MCTPath, ref mtm, ref MaTieuMuc);
                    if (string.IsNullOrEmpty(MaTieuMuc) && fIndexTieuMuc >= 0)
                    {
                        // Takes the first non-empty value in that column across RowsValues. For
                        // rows holding "", "" and "X" there, MaTieuMuc becomes "X".
                        foreach (var rowValue in tableInfo.RowsValues)
                        {
                            MaTieuMuc = rowValue.RowValue[fIndexTieuMuc];
                            if (!string.IsNullOrEmpty(MaTieuMuc))
                            {
                                break;
                            }
                        }
                    }
                }
                #endregion
                // Passes the sheet index, sheet name and LoaiThue along with the BS, BT and BV
                // columns of this row.
                ThongTinThemChoKHBSMoi(FpSheetKHBS, row_01_1_KHBS, BS, sheetIndex, BT, sheetName, BV, LoaiThue);
                FpSheetKHBS.Cells[row_01_1_KHBS - 1, BD - 1].Value = LoaiChiTieu;
                // Manual defaults to "0" when the attribute is missing or empty.
                FpSheetKHBS.Cells[row_01_1_KHBS - 1, BN_KBHC - 1].Value = string.IsNullOrEmpty(Manual) ? "0" : Manual;

                // LoaiChiTieu picks which prefilled pair feeds H and BY: "1" uses BF and BE, "2"
                // uses BH and BG, "3" uses BJ and BI, and "4" uses BL and BK. Any other value
                // leaves H and BY as they were.
                if (LoaiChiTieu == "1")
                {
                    FpSheetKHBS.Cells[row_01_1_KHBS - 1, H - 1].Value = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BF - 1].Value;
                    FpSheetKHBS.Cells[row_01_1_KHBS - 1, BY - 1].Value = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BE - 1].Value;
                }
                if (LoaiChiTieu == "2")
                {
                    FpSheetKHBS.Cells[row_01_1_KHBS - 1, H - 1].Value = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BH - 1].Value;
                    FpSheetKHBS.Cells[row_01_1_KHBS - 1, BY - 1].Value = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BG - 1].Value;
                }
                if (LoaiChiTieu == "3")
                {
                    FpSheetKHBS.Cells[row_01_1_KHBS - 1, H - 1].Value = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BJ - 1].Value;
                    FpSheetKHBS.Cells[row_01_1_KHBS - 1, BY - 1].Value = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BI - 1].Value;
                }
                if (LoaiChiTieu == "4")
                {
                    // Unlike the other branches, this one copies the BL value as a trimmed string
                    // rather than as the raw cell value.
                    var LoaiHoachToan_ = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BL - 1].Value.ToString().Trim();
                    FpSheetKHBS.Cells[row_01_1_KHBS - 1, H - 1].Value = LoaiHoachToan_;
                    FpSheetKHBS.Cells[row_01_1_KHBS - 1, BY - 1].Value = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BK - 1].Value;
                }

                FpSheetKHBS.Cells[row_01_1_KHBS - 1, P - 1].Value = Caption;
                FpSheetKHBS.Cells[row_01_1_KHBS - 1, BX - 1].Value = MCT;
                // BQ stores tablePath and MCTPath combined through FomartKey, the same key form
                // used for the mapping lookup.
                FpSheetKHBS.Cells[row_01_1_KHBS - 1, BQ - 1].Value = Functions.FomartKey(tablePath, MCTPath);

                // The cell type is copied from the found table row only for an index above 0.
                // Otherwise the formatting of R, V, Z and AD comes from the header static cell, so
                // a match at index 0 also takes that path.
                if (_sheetView != null && rowIndexFinded > 0)
                {
                    GeneralFunctions.UpsertCellType(LastSheetInfo, row_01_1_KHBS, V, _sheetView, rowIndexFinded < 0 ? tableRowHeaderStart : rowIndexFinded, staticCell.CellTemplate.ColIndex);
                    FormatCol4567(LastSheetInfo, row_01_1_KHBS, V, FpSheetKHBS, R, V, Z, AD);
                }
                else staticCell.FormatCol4567KHBSBySinfoStatic(FpSheetKHBS, row_01_1_KHBS, R, V, Z, AD);

                FpSheetKHBS.Cells[row_01_1_KHBS - 1, BR - 1].Value = MaTieuMuc;
                FpSheetKHBS.Cells[row_01_1_KHBS - 1, CE - 1].Value = NopThua;

                FpSheetKHBS.Cells[row_01_1_KHBS - 1, BW - 1].Value = staticCell.Controltype;
                // Z is written after the formatting calls, so the BM value is what Z holds in the
                // end, whatever the formatting did.
                FpSheetKHBS.Cells[row_01_1_KHBS - 1, Z - 1].Value = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BM_KBHC - 1].Value;

                // For types other than "2" and "4", a non-empty BL text replaces the H value
                // chosen above with FormatKey2 built from the BL text, the BF text and the " - "
                // separator. With LoaiChiTieu "1" and a non-empty BL, the BF copy written earlier
                // is therefore overwritten.
                if (LoaiChiTieu != "4" && LoaiChiTieu != "2" && !string.IsNullOrEmpty(LoaiChiTieu_E3985))
                {
                    FpSheetKHBS.Cells[row_01_1_KHBS - 1, H - 1].Value = LoaiChiTieu_E3985.FormatKey2(LoaiHoachToan, " - ");
                }
                // With a LoaiThue, the V cell of the KHBS row gets the ChangeCellTypeHoachToan
                // cell type. On a live sheet, SetLoaiTienStatic is also applied to the source
                // sheet using the whole mapping node.
                if (!string.IsNullOrEmpty(LoaiThue))
                {
                    ChangeCellTypeHoachToan(row_01_1_KHBS, V);
                    if (_sheetView != null) SetLoaiTienStatic(_sheetView, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex], mapCt, "");
                }
                // The row height is set last, after every text of the row is in place.
                GeneralFunctions.SetRowHeight(FpSheetKHBS, row_01_1_KHBS);
            }
            catch (Exception ex)
            {
                // Failures are only logged under this method's name; cells written before the
                // exception stay written.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Fills the KHBS row for an item held in a sheet-level static cell instead of a table row.
        /// A non-empty maTieuMuc from the caller takes priority, and the mapping lookup and sheet
        /// searches run only when it is empty.
        /// </summary>
        public void RevertStaticFromXml_01_1_KHBS(XmlNode mapCt, int row_01_1_KHBS, string maTieuMuc)
        {
            try
            {
                int sheetIndex = mapCt.Attributes["SheetIndex"] == null ? -1 : Convert.ToInt32(mapCt.Attributes["SheetIndex"].Value);
                string sheetName = mapCt.Attributes["SheetName"] == null ? "" : mapCt.Attributes["SheetName"].Value.ToString().Trim();
                string tablePath = mapCt.Attributes["TablePath"] == null ? "" : mapCt.Attributes["TablePath"].Value.ToString().Trim();
                string MCT = mapCt.Attributes["MCT"] == null ? "" : mapCt.Attributes["MCT"].Value.ToString().Trim();
                string MCTPath = mapCt.Attributes["MCTPath"] == null ? "" : mapCt.Attributes["MCTPath"].Value.ToString().Trim();
                string TCTPath = mapCt.Attributes["TCTPath"] == null ? "" : mapCt.Attributes["TCTPath"].Value.ToString().Trim();
                string MaTCTPath = mapCt.Attributes["MaTCTPath"] == null ? "" : mapCt.Attributes["MaTCTPath"].Value.ToString().Trim();
                string LoaiThue = mapCt.Attributes["LoaiThue"] == null ? "" : mapCt.Attributes["LoaiThue"].Value.Trim();
                string Caption = mapCt.Attributes["Caption"] == null ? "" : mapCt.Attributes["Caption"].Value.ToString().Trim();
                string DVTPath = mapCt.Attributes["DVTPath"] != null ? mapCt.Attributes["DVTPath"].Value.ToString().Trim() : "";
                string MaDVTPath = mapCt.Attributes["MaDVTPath"] != null ? mapCt.Attributes["MaDVTPath"].Value.ToString().Trim() : "";
                string LoaiChiTieu = mapCt.Attributes["LoaiChiTieu"] != null ? mapCt.Attributes["LoaiChiTieu"].Value.ToString().Trim() : "";
                string Manual = mapCt.Attributes["Manual"] != null ? mapCt.Attributes["Manual"].Value.ToString().Trim() : "";
                int NopThua = mapCt.Attributes["NopThua"] != null ? Convert.ToInt32(mapCt.Attributes["NopThua"].Value.ToString().Trim()) : 0;
                XmlNode mtm = null;
                // mtm is looked up only when the caller gave no maTieuMuc; otherwise it stays
                // null.
                if (string.IsNullOrEmpty(maTieuMuc)) mtm = _mapMctTieuMuc == null ? null : _mapMctTieuMuc.ChildNodes.Cast<XmlNode>().FirstOrDefault(t =>
                    Functions.FomartKey(t.Attributes["LoaiThue"].Value.ToString(), t.Attributes["MTM"].Value.ToString()) == Functions.FomartKey(LoaiThue, MCT)
                );
                if (string.IsNullOrEmpty(maTieuMuc) && mtm != null && mtm.Attributes["MaTieuMuc"] != null)
                    maTieuMuc = mtm.Attributes["MaTieuMuc"].Value.Trim();
                var B = HTKKFile.ColumnLettersToIndex("B");
                var H = HTKKFile.ColumnLettersToIndex("H");
                var BY = HTKKFile.ColumnLettersToIndex("BY");
                var P = HTKKFile.ColumnLettersToIndex("P");
                var R = HTKKFile.ColumnLettersToIndex("R");
                var V = HTKKFile.ColumnLettersToIndex("V");
                var Z = HTKKFile.ColumnLettersToIndex("Z");
                var AD = HTKKFile.ColumnLettersToIndex("AD");
                var AH = HTKKFile.ColumnLettersToIndex("AH");
                var CA = HTKKFile.ColumnLettersToIndex("CA");
                var BR = HTKKFile.ColumnLettersToIndex("BR");
                var BS = HTKKFile.ColumnLettersToIndex("BS");
                var BT = HTKKFile.ColumnLettersToIndex("BT");
                var G = HTKKFile.ColumnLettersToIndex("G");
                var BV = HTKKFile.ColumnLettersToIndex("BV");
                var BX = HTKKFile.ColumnLettersToIndex("BX");
                var BW = HTKKFile.ColumnLettersToIndex("BW");
                var BD_KBHC = HTKKFile.ColumnLettersToIndex("BD");
                var BN_KBHC = HTKKFile.ColumnLettersToIndex("BN");
                var BO_KBHC = HTKKFile.ColumnLettersToIndex("BO");
                var BM_KBHC = HTKKFile.ColumnLettersToIndex("BM");
                var BD = HTKKFile.ColumnLettersToIndex("BD");
                var BE = HTKKFile.ColumnLettersToIndex("BE");
                var BF = HTKKFile.ColumnLettersToIndex("BF");
                var BG = HTKKFile.ColumnLettersToIndex("BG");
                var BH = HTKKFile.ColumnLettersToIndex("BH");
                var BI = HTKKFile.ColumnLettersToIndex("BI");
                var BJ = HTKKFile.ColumnLettersToIndex("BJ");
                var BK = HTKKFile.ColumnLettersToIndex("BK");
                var BL = HTKKFile.ColumnLettersToIndex("BL");
                var BQ = HTKKFile.ColumnLettersToIndex("BQ");
                var CE = HTKKFile.ColumnLettersToIndex("CE");

                // The same KHBS sheet and prefilled-column reads as in the table method, taken
                // before any write.
                var LastSheetInfo = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                var FpSheetKHBS = winFpSpread.Sheets[LastSheetInfo];
                var LoaiHoachToan = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BF - 1].Text.Trim();
                var LoaiChiTieu_TaskProgress = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BE - 1].Text.Trim();
                var LoaiChiTieu_A = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BH - 1].Text.Trim();
                var LoaiChiTieu_UploadExcel = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BG - 1].Text.Trim();
                var LoaiChiTieu_BinhThuong = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BJ - 1].Text.Trim();
                var LoaiChiTieu_CX = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BI - 1].Text.Trim();
                var LoaiChiTieu_E3985 = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BL - 1].Text.Trim();
                var LoaiChiTieu_E3985A = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BK - 1].Text.Trim();
                var TieuMucKey = FpSheetKHBS.Cells[row_01_1_KHBS - 1, V - 1].Text.Trim();

                var _sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex];
                HTKKCMCSheetInfo _sheetinfoLanTruoc = null;
                if (_sheetInfo == null) _sheetinfoLanTruoc = WinFnProcess.ReadSheet_LanTruoc(sheetIndex);
                var _sheetView = _sheetInfo == null ? null : winFpSpread.Sheets[sheetIndex];

                // There is no early return here. A null staticCell throws once one of its members
                // is read, which leaves the row partly filled and logs the error.
                var staticCell = _sheetInfo != null ? _sheetInfo.StaticCells.FirstOrDefault(t => t.Location.Path == tablePath) : _sheetinfoLanTruoc.StaticCells.FirstOrDefault(t => t.Location.DataLocationCaption == tablePath);
                // The live search runs only with a view, an mtm carrying MaTieuMucPath and no code
                // yet. The else branch also covers a live sheet whose mtm is null or lacks
                // MaTieuMucPath; there _sheetinfoLanTruoc is null and is passed as such.
                if (_sheetView != null && mtm != null && string.IsNullOrEmpty(maTieuMuc) && mtm.Attributes["MaTieuMucPath"] != null)
                {
                    maTieuMuc = TimTieuMucStatic(mtm, _sheetInfo, _sheetView);
                }
                else
                {
                    if (string.IsNullOrEmpty(maTieuMuc)) maTieuMuc = TimTieuMucStaticLanTruoc(mtm, _sheetinfoLanTruoc);
                }
                ThongTinThemChoKHBSMoi(FpSheetKHBS, row_01_1_KHBS, BS, sheetIndex, BT, sheetName, BV, LoaiThue);
                FpSheetKHBS.Cells[row_01_1_KHBS - 1, BD - 1].Value = LoaiChiTieu;
                FpSheetKHBS.Cells[row_01_1_KHBS - 1, BN_KBHC - 1].Value = string.IsNullOrEmpty(Manual) ? "0" : Manual;
                // Same column-pair choice as the table method, except that type "4" copies BL's
                // raw value.
                if (LoaiChiTieu == "1")
                {
                    FpSheetKHBS.Cells[row_01_1_KHBS - 1, H - 1].Value = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BF - 1].Value;
                    FpSheetKHBS.Cells[row_01_1_KHBS - 1, BY - 1].Value = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BE - 1].Value;
                }
                if (LoaiChiTieu == "2")
                {
                    FpSheetKHBS.Cells[row_01_1_KHBS - 1, H - 1].Value = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BH - 1].Value;
                    FpSheetKHBS.Cells[row_01_1_KHBS - 1, BY - 1].Value = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BG - 1].Value;
                }
                if (LoaiChiTieu == "3")
                {
                    FpSheetKHBS.Cells[row_01_1_KHBS - 1, H - 1].Value = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BJ - 1].Value;
                    FpSheetKHBS.Cells[row_01_1_KHBS - 1, BY - 1].Value = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BI - 1].Value;
                }
                if (LoaiChiTieu == "4")
                {
                    FpSheetKHBS.Cells[row_01_1_KHBS - 1, H - 1].Value = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BL - 1].Value;
                    FpSheetKHBS.Cells[row_01_1_KHBS - 1, BY - 1].Value = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BK - 1].Value;
                }
                // Here P receives MCT instead of Caption, and BQ gets MCTPath alone rather than a
                // key combined with tablePath.
                FpSheetKHBS.Cells[row_01_1_KHBS - 1, P - 1].Value = MCT;
                FpSheetKHBS.Cells[row_01_1_KHBS - 1, BX - 1].Value = MCT;
                FpSheetKHBS.Cells[row_01_1_KHBS - 1, BQ - 1].Value = MCTPath;
                if (_sheetView != null)
                {
                    // The cell type comes from the static cell's own template row and column,
                    // since no table row is searched.
                    GeneralFunctions.UpsertCellType(LastSheetInfo, row_01_1_KHBS, V, _sheetView, staticCell.CellTemplate.RowIndex, staticCell.CellTemplate.ColIndex);
                    FormatCol4567(LastSheetInfo, row_01_1_KHBS, V, FpSheetKHBS, R, V, Z, AD);
                }
                else staticCell.FormatCol4567KHBSBySinfoStatic(FpSheetKHBS, row_01_1_KHBS, R, V, Z, AD);
                FpSheetKHBS.Cells[row_01_1_KHBS - 1, BR - 1].Value = maTieuMuc;
                FpSheetKHBS.Cells[row_01_1_KHBS - 1, CE - 1].Value = NopThua;
                FpSheetKHBS.Cells[row_01_1_KHBS - 1, BW - 1].Value = staticCell.Controltype;
                // Z is written after the formatting, as in the table method. No BL override of H
                // follows in this method.
                FpSheetKHBS.Cells[row_01_1_KHBS - 1, Z - 1].Value = FpSheetKHBS.Cells[row_01_1_KHBS - 1, BM_KBHC - 1].Value;
                if (!string.IsNullOrEmpty(LoaiThue))
                {
                    ChangeCellTypeHoachToan(row_01_1_KHBS, V);
                    if (_sheetView != null) SetLoaiTienStatic(_sheetView, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex], mapCt, "");
                }
                GeneralFunctions.SetRowHeight(FpSheetKHBS, row_01_1_KHBS);
            }
            catch (Exception ex)
            {
                // Failures are only logged; cells written before the exception stay written.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
