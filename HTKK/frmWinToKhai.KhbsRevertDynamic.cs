/*
 * Rebuilds one dynamic row of the KHBS sheet, which is the last sheet of winFpSpread, from a
 * mapping node and from values already saved in hidden columns of that row. It reads the mapping
 * attributes and the saved texts, then finds the matching table and cell template in the
 * declaration sheet given by SheetIndex; when that sheet's info is null it uses ReadSheet_LanTruoc
 * instead. Where a TCTPath is given and the sheet is loaded, it tries to pin down one data row by
 * comparing key columns, and uses that row to find the TieuMuc value and to copy the cell type. It
 * then fills the visible columns of the KHBS row from the hidden ones, choosing the pair by
 * LoaiChiTieu, and stores the caption, key, TieuMuc, NopThua and control type. Any exception is
 * logged and swallowed, so a failure part way leaves the row partly written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Media;
using System.Windows.Forms;
using System.Reflection;
using System.Security;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Core;

using System.Data;

using TAX.HTKK.Business;


namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// row_01_1_KHBS is used as a 1-based row number: every cell access below subtracts 1 from
        /// it and from each column index.
        /// </summary>
        public void RevertDynamicFromXml_01_1_KHBS(XmlNode mapCt, int row_01_1_KHBS)
        {
            try
            {

                // A missing attribute gives -1 for SheetIndex, 0 for NopThua and an empty string
                // for the others; SheetIndex and NopThua go through Convert.ToInt32, so
                // non-numeric text throws and ends in the catch block.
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

                string valueTieuMuc = "";
                // The lookup key is the parent part of MCTPath plus "/TieuMuc (*)": for MCTPath
                // "A/B/C" it is "A/B/TieuMuc (*)", and with no '/' at all it is just "/TieuMuc
                // (*)".
                XmlNode mapMaTieuMuc = _mapMctTieuMuc == null ? null : _mapMctTieuMuc.ChildNodes.Cast<XmlNode>().FirstOrDefault(r => r.Attributes["MCTPath"] != null
                && r.Attributes["MCTPath"].Value.Trim() == ((MCTPath.IndexOf('/') >= 0 ? MCTPath.Substring(0, MCTPath.LastIndexOf('/')) : "") + "/TieuMuc (*)"));
                if (mapMaTieuMuc != null && mapMaTieuMuc.Attributes["MaTieuMuc"] != null)
                    valueTieuMuc = mapMaTieuMuc.Attributes["MaTieuMuc"].Value.Trim();


                // Letters are turned into column indexes that the code treats as 1-based. col_Cv
                // and col_LoaiChiTieu both resolve to column BD.
                int col_Far = HTKKFile.ColumnLettersToIndex("B"); ;
                int col_Tkh = HTKKFile.ColumnLettersToIndex("H");
                int col_ThucNop = HTKKFile.ColumnLettersToIndex("BY");
                int col_MoTaCT = HTKKFile.ColumnLettersToIndex("P");
                int col_69MoTa = HTKKFile.ColumnLettersToIndex("R");
                int col_Value = HTKKFile.ColumnLettersToIndex("V");
                int col_Id = HTKKFile.ColumnLettersToIndex("Z");
                int col_Identify69 = HTKKFile.ColumnLettersToIndex("AD");
                int col_SoTien = HTKKFile.ColumnLettersToIndex("AH");
                int col_NopThua = HTKKFile.ColumnLettersToIndex("CA");
                int col_TieuMuc = HTKKFile.ColumnLettersToIndex("BR");
                int col_MaTieuMuc = HTKKFile.ColumnLettersToIndex("BS");
                int col_MCTPath = HTKKFile.ColumnLettersToIndex("BT");
                int col_72 = HTKKFile.ColumnLettersToIndex("G");
                int col_DVTPath = HTKKFile.ColumnLettersToIndex("BV");
                int col_MaDVTPath = HTKKFile.ColumnLettersToIndex("BX");
                int colSheetIndex = HTKKFile.ColumnLettersToIndex("BW");
                int col_LoaiChiTieu = HTKKFile.ColumnLettersToIndex("BD");
                int col_Manual = HTKKFile.ColumnLettersToIndex("BN");
                int col_71 = HTKKFile.ColumnLettersToIndex("BO");
                int col_MaHT = HTKKFile.ColumnLettersToIndex("BM");
                int col_Cv = HTKKFile.ColumnLettersToIndex("BD");

                // Columns BE through BL hold the saved values of the row; they are read as text
                // below and copied into the visible columns by LoaiChiTieu.
                int col70Value = HTKKFile.ColumnLettersToIndex("BE");

                int col69Value = HTKKFile.ColumnLettersToIndex("BF");

                int col71Value = HTKKFile.ColumnLettersToIndex("BG");

                int colValue = HTKKFile.ColumnLettersToIndex("BH");

                int colMoTaCT = HTKKFile.ColumnLettersToIndex("BI");
                int col69MoTa = HTKKFile.ColumnLettersToIndex("BJ");
                int col71MoTa = HTKKFile.ColumnLettersToIndex("BK");

                int colSeq = HTKKFile.ColumnLettersToIndex("BL");
                int col_NopThua_54 = HTKKFile.ColumnLettersToIndex("BQ");
                int colCurrency = HTKKFile.ColumnLettersToIndex("CE");


                // The backup view is the last sheet in SheetInfos, and every write in this method
                // goes to that sheet.
                int backupSheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;

                SheetView backupSView = winFpSpread.Sheets[backupSheetIndex];
                // These texts are taken before any write to the row, so the key comparisons below
                // use the saved values, not ones changed later in this method.
                String text69Value = backupSView.Cells[row_01_1_KHBS - 1, col69Value - 1].Text.Trim();
                String text70Value = backupSView.Cells[row_01_1_KHBS - 1, col70Value - 1].Text.Trim();
                String textValue = backupSView.Cells[row_01_1_KHBS - 1, colValue - 1].Text.Trim();
                String text71Value = backupSView.Cells[row_01_1_KHBS - 1, col71Value - 1].Text.Trim();
                String text69MoTaCT = backupSView.Cells[row_01_1_KHBS - 1, col69MoTa - 1].Text.Trim();
                String textMoTaCT = backupSView.Cells[row_01_1_KHBS - 1, colMoTaCT - 1].Text.Trim();
                String textSeq = backupSView.Cells[row_01_1_KHBS - 1, colSeq - 1].Text.Trim();
                String text71MoTaCT = backupSView.Cells[row_01_1_KHBS - 1, col71MoTa - 1].Text.Trim();
                String textCellValue = backupSView.Cells[row_01_1_KHBS - 1, col_Value - 1].Text.Trim();




                var toKhaiSheetInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex];
                // toKhaiSView stays null when the sheet info is null, and that turns off the row
                // search and the UpsertCellType branch further down.
                var tracuuSheetInfo = toKhaiSheetInfo == null ? WinFnProcess.ReadSheet_LanTruoc(sheetIndex) : null;

                var toKhaiSView = toKhaiSheetInfo == null ? null : winFpSpread.Sheets[sheetIndex];

                var tableInfo = toKhaiSheetInfo != null ?
                    toKhaiSheetInfo.Tables.FirstOrDefault(r => r.Location.TablePath == tablePath)
                    : tracuuSheetInfo.Tables.FirstOrDefault(r => r.Location.TablePath == tablePath);

                // The cell is matched on its template CellPath against MCTPath; if there is no
                // table or no such cell, the method returns before writing anything.
                var cellInfo = tableInfo == null ? null : tableInfo.RowsInfo.Cells.FirstOrDefault(r => r.CellTemplate.CellPath == MCTPath);
                if (cellInfo == null) return;

                int DataLocationTemplateRowStart = tableInfo == null ? -1 : tableInfo.Location.DataLocationTemplateRowStart;
                int rowIndex = -1;

                // The row search needs TCTPath, the table and a loaded sheet view; otherwise the
                // else branch only looks for a TieuMuc value.
                if (!String.IsNullOrEmpty(TCTPath) && tableInfo != null && toKhaiSView != null)
                {
                    List<HTKKCMCTableCellInfo> compares = new List<HTKKCMCTableCellInfo>();
                    // TCTPath may list several cell paths separated by "###", and each one gives a
                    // key column through its template ColIndex.
                    foreach (string compare in GeneralFunctions.SplitString(TCTPath, "###"))
                        compares.Add(tableInfo.RowsInfo.Cells.FirstOrDefault(r => r.CellTemplate.CellPath == compare));

                    var colDataMaTcs = new List<int>();
                    foreach (var item in compares)
                    {
                        var compare = item;
                        colDataMaTcs.Add(compare.CellTemplate.ColIndex);
                    }
                    // With more than one key column, rows matched on textSeq over the keys and
                    // rows whose value column matches textCellValue are passed to
                    // GetValuesExistsCompare, and a row is taken only if exactly one index comes
                    // back.
                    if (colDataMaTcs.Count > 1)
                    { 
                        var rowIndexInStSheet2 = GeneralFunctions.GetRowIndexInSViewByCompares2(toKhaiSView, tableInfo, colDataMaTcs, textSeq);
                        var rowIndexInStSheet1 = GeneralFunctions.GetRowIndexInSViewByCompare(toKhaiSView, tableInfo, cellInfo.CellTemplate.ColIndex, textCellValue);
                        var indexOfTrue = GeneralFunctions.GetValuesExistsCompare(rowIndexInStSheet2, rowIndexInStSheet1);
                        if (indexOfTrue.Count == 1)
                            rowIndex = indexOfTrue[0];
                    }
                    else
                    {
                        if (colDataMaTcs.Count > 0)
                        {
                            // With one key column the text compared is text69Value, else
                            // text69MoTaCT, else textSeq; for example, empty text69Value and "X"
                            // in text69MoTaCT compare "X".
                            var rowIndexInStSheet2 = GeneralFunctions.GetRowIndexInSViewByCompare(toKhaiSView, tableInfo, colDataMaTcs[0],
                                !string.IsNullOrEmpty(text69Value) ? text69Value : 
                                    !string.IsNullOrEmpty(text69MoTaCT) ? text69MoTaCT : textSeq
                                );
                            // No match or more than one match leaves rowIndex at -1, which later
                            // makes the cell type come from the template start row.
                            if (rowIndexInStSheet2.Count == 1)
                                rowIndex = rowIndexInStSheet2[0];
                        }
                    }
                    // TimTieuMucDynamicInTable is used only when the mapping gave no MaTieuMuc but
                    // has a MaTieuMucPath and a single row was found.
                    if (mapMaTieuMuc != null && string.IsNullOrEmpty(valueTieuMuc) && rowIndex >= 0 && mapMaTieuMuc.Attributes["MaTieuMucPath"] != null
                        && toKhaiSView != null && tableInfo != null
                        )
                    {
                        valueTieuMuc = TimTieuMucDynamicInTable(mapMaTieuMuc, toKhaiSView, tableInfo, rowIndex);
                    }
                }
                else
                {
                    // FindIndexTieuMuc may replace mapMaTieuMuc and valueTieuMuc through ref and
                    // returns the column to scan, or a negative value when there is none.
                    int indexCotTieuMuc = FindIndexTieuMuc(tableInfo, sheetIndex, tablePath, MCTPath, ref mapMaTieuMuc, ref valueTieuMuc);

                    if (String.IsNullOrEmpty(valueTieuMuc) && indexCotTieuMuc >= 0)
                    {
                        // The scan stops at the first row of RowsValues with a non-empty value in
                        // that column.
                        foreach (HTKKCMCRowValue row in tableInfo.RowsValues)
                        {
                            valueTieuMuc = row.RowValue[indexCotTieuMuc];
                            if (!String.IsNullOrEmpty(valueTieuMuc)) { break; }
                        }
                    }
                }


                // ThongTinThemChoKHBSMoi writes further details of the row, using the MaTieuMuc,
                // MCTPath and DVTPath column positions together with the sheet index, name and
                // LoaiThue.
                ThongTinThemChoKHBSMoi(backupSView, row_01_1_KHBS,
                    col_MaTieuMuc, sheetIndex
                    , col_MCTPath, sheetName, col_DVTPath, LoaiThue);



                backupSView.Cells[row_01_1_KHBS - 1, col_Cv - 1].Value = LoaiChiTieu;
                // An empty or missing Manual attribute is stored as "0".
                backupSView.Cells[row_01_1_KHBS - 1, col_Manual - 1].Value = String.IsNullOrEmpty(Manual) ? "0" : Manual;


                // LoaiChiTieu picks the source pair for H and BY: "1" uses BF and BE, "2" uses BH
                // and BG, "3" uses BJ and BI, "4" uses BL and BK; any other value leaves both
                // columns unchanged here.
                if (LoaiChiTieu == "1")
                {
                    backupSView.Cells[row_01_1_KHBS - 1, col_Tkh - 1].Value = backupSView.Cells[row_01_1_KHBS - 1, col69Value - 1].Value;
                    backupSView.Cells[row_01_1_KHBS - 1, col_ThucNop - 1].Value = backupSView.Cells[row_01_1_KHBS - 1, col70Value - 1].Value;
                }
                if (LoaiChiTieu == "2")
                {
                    backupSView.Cells[row_01_1_KHBS - 1, col_Tkh - 1].Value = backupSView.Cells[row_01_1_KHBS - 1, colValue - 1].Value;
                    backupSView.Cells[row_01_1_KHBS - 1, col_ThucNop - 1].Value = backupSView.Cells[row_01_1_KHBS - 1, col71Value - 1].Value;
                }

                if (LoaiChiTieu == "3")
                {
                    backupSView.Cells[row_01_1_KHBS - 1, col_Tkh - 1].Value = backupSView.Cells[row_01_1_KHBS - 1, col69MoTa - 1].Value;
                    backupSView.Cells[row_01_1_KHBS - 1, col_ThucNop - 1].Value = backupSView.Cells[row_01_1_KHBS - 1, colMoTaCT - 1].Value;
                }

                if (LoaiChiTieu == "4")
                {
                    // For type 4 the BL value is converted to text and trimmed before it goes into
                    // column H.
                    string valueSoTien = backupSView.Cells[row_01_1_KHBS - 1, colSeq - 1].Value.ToString().Trim();
                    backupSView.Cells[row_01_1_KHBS - 1, col_Tkh - 1].Value = valueSoTien;
                    backupSView.Cells[row_01_1_KHBS - 1, col_ThucNop - 1].Value = backupSView.Cells[row_01_1_KHBS - 1, col71MoTa - 1].Value;
                }

                backupSView.Cells[row_01_1_KHBS - 1, col_MoTaCT - 1].Value = Caption;
                backupSView.Cells[row_01_1_KHBS - 1, col_MaDVTPath - 1].Value = MCT;
                // BQ receives the key that FomartKey builds from the table path and the cell path.
                backupSView.Cells[row_01_1_KHBS - 1, col_NopThua_54 - 1].Value = Functions.FomartKey(tablePath, MCTPath);


                // With a loaded sheet and a positive template start row, the cell type is copied
                // from the found source row, or from DataLocationTemplateRowStart when none was
                // found; otherwise the format comes from the cell template through
                // FormatCol4567KHBSBySinfo.
                if (toKhaiSView != null && DataLocationTemplateRowStart > 0)
                {
                    GeneralFunctions.UpsertCellType(backupSheetIndex, row_01_1_KHBS, col_Value, toKhaiSView, rowIndex < 0 ? DataLocationTemplateRowStart : rowIndex, cellInfo.CellTemplate.ColIndex);

                    FormatCol4567(backupSheetIndex, row_01_1_KHBS, col_Value, backupSView, col_69MoTa, col_Value, col_Id, col_Identify69);
                }
                else
                {
                    GeneralFunctions.FormatCol4567KHBSBySinfo(cellInfo, backupSView, row_01_1_KHBS, col_69MoTa, col_Value, col_Id, col_Identify69);
                }



                backupSView.Cells[row_01_1_KHBS - 1, col_TieuMuc - 1].Value = valueTieuMuc;
                backupSView.Cells[row_01_1_KHBS - 1, colCurrency - 1].Value = NopThua;
                // Column BW receives the control type of the matched cell, not a sheet index,
                // despite the variable name.
                backupSView.Cells[row_01_1_KHBS - 1, colSheetIndex - 1].Value = cellInfo.Controltype;

                // Column Z is set to the value already present in column BM of the same row.
                backupSView.Cells[row_01_1_KHBS - 1, col_Id - 1].Value = backupSView.Cells[row_01_1_KHBS - 1, col_MaHT - 1].Value;

                // For types other than "2" and "4" with a non-empty textSeq, column H is
                // overwritten with textSeq and text69Value joined by FormatKey2 with " - ",
                // replacing what types "1" and "3" wrote above.
                if (LoaiChiTieu != "4" && LoaiChiTieu != "2" && !string.IsNullOrEmpty(textSeq))
                {
                    backupSView.Cells[row_01_1_KHBS - 1, col_Tkh - 1].Value = GeneralFunctions.FormatKey2(textSeq, text69Value, " - ");
                }

                


                // A non-empty LoaiThue changes the cell type of the value column, and
                // SetLoaiTienStatic also runs when the declaration sheet is loaded.
                if (!String.IsNullOrEmpty(LoaiThue))
                {
                    ChangeCellTypeHoachToan(row_01_1_KHBS, col_Value);
                    if (toKhaiSView != null)
                        SetLoaiTienStatic(toKhaiSView, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex], mapCt, "");
                }



                // The row height is set last, after every cell of the row has its final content.
                GeneralFunctions.SetRowHeight(backupSView, row_01_1_KHBS);

            }
            catch (Exception ex)
            {

                // The error is logged under this method's name and not rethrown, so the caller
                // goes on as if the row had been restored.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

    }
}
