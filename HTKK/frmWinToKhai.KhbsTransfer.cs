/*
 * Copies tax amounts from the rows of the last spreadsheet sheet into one table on the sheet
 * before it, and provides helpers that keep the linked columns of a 01_1 KHBS row in step.
 * ChuyenTu_01_1_KHBS_Sang_01_KHBS resets the target table and then scans every source table. For
 * each distinct code and CA value pair it writes one row, whose amount is the total from
 * TinhSoThuePhaiNopCho01_1_Khbs. The ChonChiTieu methods and GetItemMapMct look up nodes of the
 * MapMCT.xml map to fill caption, code, Dynamic and SheetIndex columns, and GetMaTieuMuc reads the
 * _mapMctTieuMuc map. Sheet positions come from SheetInfos.Count, so SheetInfos and
 * winFpSpread.Sheets must list sheets in the same order. Row and column numbers are 1-based and
 * are reduced by 1 at each cell access, except for the [0,0] cell used as a plain cell-type
 * template.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FarPoint.Win.Spread;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Business;
using TAX.HTKK.ComputeHash;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// Rebuilds table toTableIndex on the second-to-last sheet from the source rows whose BV
        /// text equals loaiThue. The target table is first cut back to one row and reset to its
        /// template defaults. Each qualifying (BR code, CA value) pair then gets one row, and the
        /// table is renumbered at the end. Errors are logged and not thrown, so a failed transfer
        /// leaves the target partly filled.
        /// </summary>
        private void ChuyenTu_01_1_KHBS_Sang_01_KHBS(int toTableIndex, string loaiThue)
        {
            try
            {
                #region Initialize column index of table

                // The source is the last sheet; its SheetInfos entry gives the table layout and
                // winFpSpread.Sheets at the same index gives the cells.
                var sheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;

                var sViewHcHcSg0131 = winFpSpread.Sheets[sheetIndex];

                // ColumnLettersToIndex results are used as 1-based column numbers, since every
                // access below subtracts 1. Columns named _KHBS are read from the source sheet,
                // except AV (colDonViTien_KHBS), which is written on the target sheet like the _01
                // columns.
                var col3Ma_KHBS = HTKKFile.ColumnLettersToIndex("BR");
                var colLoaiThue_KHBS = HTKKFile.ColumnLettersToIndex("BV");
                var colMaTm_KHBS = HTKKFile.ColumnLettersToIndex("AH");
                var colTienThue_KHBS = HTKKFile.ColumnLettersToIndex("CA");
                var col1_KHBS = HTKKFile.ColumnLettersToIndex("AD");
                var col2_KHBS = HTKKFile.ColumnLettersToIndex("BS");
                var col3_KHBS = HTKKFile.ColumnLettersToIndex("BX");
                var col2Ma_KHBS = HTKKFile.ColumnLettersToIndex("BQ");
                var colMaTm_01 = HTKKFile.ColumnLettersToIndex("C");
                var colLoaiThue_01 = HTKKFile.ColumnLettersToIndex("AT");
                var colTienThue_01 = HTKKFile.ColumnLettersToIndex("O");
                var colDonViTien_01 = HTKKFile.ColumnLettersToIndex("AU");
                var colTenTm_01 = HTKKFile.ColumnLettersToIndex("U");
                var colDonViTien_KHBS = HTKKFile.ColumnLettersToIndex("AV");

                var table_KHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;

                HTKKCMCTableInfo htkkCmcTableInfo = WinSettings.ToKhaiInfo.SheetInfos[table_KHBS].Tables[toTableIndex];

                var sView_KHBS = winFpSpread.Sheets[table_KHBS];
                // rowIndex is the 1-based first data row of the target table; the n-th pair
                // written lands at 0-based row rowIndex + solanChuyen - 1.
                var rowIndex = htkkCmcTableInfo.Location.DataLocationTemplateRowStart;

                // Asks RemoveDataRows to drop all but one data row of the target table, so each
                // new transfer starts from a single template row. With one row or fewer, nothing
                // is removed.
                if (htkkCmcTableInfo.RowsValues.Count > 1)
                {
                    WinSpreadProcess.RemoveDataRows(winFpSpread.Sheets[table_KHBS], toTableIndex, htkkCmcTableInfo.Location.DataLocationTemplateRowStart - 1, htkkCmcTableInfo.RowsValues.Count - 1, WinSettings.ToKhaiInfo.SheetInfos[table_KHBS]);
                }

                var iRow_KHBS = htkkCmcTableInfo.Location.DataLocationTemplateRowStart;

                // Resets the row or rows still counted in RowsValues to each template cell's
                // DefaultValue, so values from an earlier transfer do not survive in the kept row.
                for (int r = 0; r < htkkCmcTableInfo.RowsValues.Count; r++)
                {
                    foreach (HTKKCMCTableCellInfo cell in htkkCmcTableInfo.RowsInfo.Cells)
                    {
                        sView_KHBS.Cells[(iRow_KHBS + r) - 1, cell.CellTemplate.ColIndex - 1].Value = cell.DefaultValue;
                    }
                }

                #endregion

                // This is a substring test on a comma-separated string, so any MenuID contained in
                // it, such as "C7", makes the scan skip the last three tables of the source sheet.
                var rowCount = ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                    ? WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables.Count - 3
                    : WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables.Count;

                // lstMaTieuMucCheck holds the maTieuMuc + CA keys that already have a target row;
                // solanChuyen counts the rows written and sets where the next one goes.
                var lstMaTieuMucCheck = new List<string>();

                int solanChuyen = 0;

                // These instances exist only so their runtime types can be compared with the
                // source cell's CellType.
                var cellNumberCheck = new NumberCellType();
                var cellCurCheck = new CurrencyCellType();

                for (var ix = 0; ix < rowCount; ix++)
                {
                    HTKKCMCTableInfo htkkCmcTableInfo01 = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables[ix];

                    int startIrow01 = htkkCmcTableInfo01.Location.DataLocationTemplateRowStart;

                    for (int i = 0; i < htkkCmcTableInfo01.RowsValues.Count; i++)
                    {
                        try
                        {
                            // Reads 0-based row startIrow01 + i - 1, which is data row i of table
                            // ix. CA (maDonViTien) is part of the duplicate key, and AH (maTien01)
                            // is copied to the target as it is.
                            var maTieuMuc = sViewHcHcSg0131.Cells[(startIrow01 + i) - 1, col3Ma_KHBS - 1].Text.Trim();
                            var loaiThueKhbs = sViewHcHcSg0131.Cells[(startIrow01 + i) - 1, colLoaiThue_KHBS - 1].Text.Trim();
                            var maTien01 = sViewHcHcSg0131.Cells[(startIrow01 + i) - 1, colMaTm_KHBS - 1].Text.Trim();
                            var maDonViTien = sViewHcHcSg0131.Cells[(startIrow01 + i) - 1, colTienThue_KHBS - 1].Text.Trim();
                            // The CellType of the amount column AD sets the rounding precision and
                            // is later copied to the target amount cell. If the cell has no type,
                            // GetType throws, the inner catch logs it and this row is skipped.
                            var CellCheck = sViewHcHcSg0131.Cells[startIrow01 + i - 1, col1_KHBS - 1].CellType;

                            int decimalPlaces = 0;

                            if (CellCheck.GetType() == cellNumberCheck.GetType())
                            {
                                decimalPlaces = ((NumberCellType)CellCheck).DecimalPlaces;
                            }

                            if (CellCheck.GetType() == cellCurCheck.GetType())
                            {
                                decimalPlaces = ((CurrencyCellType)CellCheck).DecimalPlaces;
                            }

                            // A row that has a tax type in BV but no code in BR borrows a code. It
                            // takes the BR text of the first row in the same table whose BS, BQ
                            // and BX values match, and writes it back into its own BR cell.
                            // Because of that write-back, the later sums also count this row. The
                            // returned row numbers are used as 1-based.
                            if (!string.IsNullOrEmpty(loaiThueKhbs) && string.IsNullOrEmpty(maTieuMuc))
                            {
                                var col2Value = sViewHcHcSg0131.Cells[(startIrow01 + i) - 1, col2_KHBS - 1].Text.Trim();
                                var col2MaValue = sViewHcHcSg0131.Cells[(startIrow01 + i) - 1, col2Ma_KHBS - 1].Text.Trim();
                                var col3Value = sViewHcHcSg0131.Cells[(startIrow01 + i) - 1, col3_KHBS - 1].Text.Trim();

                                var lstColIndex = new List<int> { col2_KHBS, col2Ma_KHBS, col3_KHBS };

                                var lstCompareValue = new List<string> { col2Value, col2MaValue, col3Value };

                                List<int> ListRowCount = GeneralFunctions.GetRowIndexInSViewByCompares(sViewHcHcSg0131, htkkCmcTableInfo01, lstColIndex, lstCompareValue);

                                foreach (int j in ListRowCount)
                                {
                                    var maTieuMucKhbs = sViewHcHcSg0131.Cells[(j) - 1, col3Ma_KHBS - 1].Text.Trim();

                                    if (!string.IsNullOrEmpty(maTieuMucKhbs))
                                    {
                                        maTieuMuc = maTieuMucKhbs;
                                        sViewHcHcSg0131.Cells[(startIrow01 + i) - 1, col3Ma_KHBS - 1].Text = maTieuMuc;
                                        break;
                                    }
                                }
                            }

                            string ckeckDuplicate = maTieuMuc + maDonViTien;

                            // Only rows with a code and with a BV value equal to loaiThue are
                            // transferred; a non-empty maTieuMuc already makes the key non-empty.
                            if (!string.IsNullOrEmpty(ckeckDuplicate) && !string.IsNullOrEmpty(maTieuMuc) && !string.IsNullOrEmpty(loaiThueKhbs) && loaiThueKhbs == loaiThue)
                            {
                                // The total covers all matching source rows, not only this one, so
                                // later rows with the same key recompute the same figure.
                                var tienThue = TinhSoThuePhaiNopCho01_1_Khbs(maTieuMuc, loaiThue, maDonViTien);

                                // A pair whose total rounds to zero at the source cell's precision
                                // is not written; for example, with 0 decimal places a total of
                                // 0.4 rounds to 0 and is skipped.
                                if (Math.Round(tienThue, decimalPlaces) == 0)
                                {
                                    continue;
                                }

                                if (!lstMaTieuMucCheck.Contains(ckeckDuplicate))
                                {
                                    // The first pair uses the row left by the reset. Each later
                                    // pair first inserts a row at its position. For example, with
                                    // rowIndex 5 the first pair goes to 0-based row 4, and the
                                    // second inserts at row 5 and writes there.
                                    if (solanChuyen > 0)
                                    {
                                        GeneralFunctions.InsertTableRow(sView_KHBS, rowIndex + solanChuyen - 1, -1, rowIndex + solanChuyen - 1, -1, -1, WinSettings.ToKhaiInfo.SheetInfos[table_KHBS], toTableIndex);
                                    }
                                    // The name for the code is looked up against the start date of
                                    // the declaration period.
                                    DateTime ngayDauKy = GeneralFunctions.GetNgayDauKyKeKhai(WinSettings.TTinChung, WinSettings.TTPeriodInfo);
                                    string tenTM = GeneralFunctions.GetTenTmByMaTm(maTieuMuc, ngayDauKy);

                                    // Column C shows the code and name joined by " - ", while AT
                                    // holds the bare code. The else branch finds this row again by
                                    // AT and AV, so these two columns must be written.
                                    sView_KHBS.Cells[(rowIndex + solanChuyen - 1), colMaTm_01 - 1].Value = GeneralFunctions.FormatKey2(maTieuMuc, tenTM, " - ");
                                    sView_KHBS.Cells[(rowIndex + solanChuyen - 1), colLoaiThue_01 - 1].Value = maTieuMuc;
                                    sView_KHBS.Cells[(rowIndex + solanChuyen - 1), colTienThue_01 - 1].Value = tienThue;
                                    sView_KHBS.Cells[(rowIndex + solanChuyen - 1), colDonViTien_01 - 1].Value = tenTM;
                                    sView_KHBS.Cells[(rowIndex + solanChuyen - 1), colTenTm_01 - 1].Value = maTien01;
                                    sView_KHBS.Cells[(rowIndex + solanChuyen - 1), colDonViTien_KHBS - 1].Value = maDonViTien;
                                    lstMaTieuMucCheck.Add(ckeckDuplicate);

                                    // Copying the source cell type makes the target amount use the
                                    // same number format and decimal places as the source.
                                    sView_KHBS.Cells[(rowIndex + solanChuyen - 1), colTienThue_01 - 1].CellType = CellCheck;

                                    // SetRowHeight receives the 1-based row number of the row just
                                    // written.
                                    GeneralFunctions.SetRowHeight(sView_KHBS, (rowIndex + solanChuyen), 30);

                                    solanChuyen++;
                                }
                                else
                                {
                                    // The key already has a row, so that row is found by its AT
                                    // code and AV value and its amount in O is overwritten with a
                                    // freshly computed total.
                                    var lstColIndex = new List<int>();
                                    lstColIndex.Add(colLoaiThue_01);
                                    lstColIndex.Add(colDonViTien_KHBS);

                                    var lstCompareValue = new List<string>();
                                    lstCompareValue.Add(maTieuMuc);
                                    lstCompareValue.Add(maDonViTien);

                                    var tienThueDuockhop = TinhSoThuePhaiNopCho01_1_Khbs(maTieuMuc, loaiThue, maDonViTien);

                                    List<int> ListRowCount = GeneralFunctions.GetRowIndexInSViewByCompares(sView_KHBS,
                                                                                                 htkkCmcTableInfo,
                                                                                                 lstColIndex,
                                                                                                 lstCompareValue);

                                    // Only the first matching row is updated; if none matches,
                                    // nothing is written.
                                    if (ListRowCount.Count > 0)
                                    {
                                        var idong = ListRowCount[0];
                                        sView_KHBS.Cells[(ListRowCount[0] - 1), colTienThue_01 - 1].Value = tienThueDuockhop;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one source row is logged and the scan goes on with the
                            // next row.
                            HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                        }
                    }
                }

                #region Reindexing new table

                // Renumbers the target table after the rows were inserted.
                GeneralFunctions.fpSpReindexingTableTemplate(sView_KHBS, WinSettings.ToKhaiInfo.SheetInfos[table_KHBS].Tables[toTableIndex]);
                #endregion
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Sums column AD over the rows of every table on the last sheet whose BR equals maTieuMuc
        /// and whose BV equals loaiThue. When maDonViTien is non-empty, CA must also equal it.
        /// Unlike the transfer loop, no tables are excluded by MenuID. For example, three matching
        /// rows with AD values 100, 250 and empty give 350. If any exception occurs, it is logged
        /// and -1 is returned.
        /// </summary>
        private Double TinhSoThuePhaiNopCho01_1_Khbs(string maTieuMuc, string loaiThue, string maDonViTien)
        {
            try
            {
                var col1_KHBS = HTKKFile.ColumnLettersToIndex("AD");
                var col3Ma_KHBS = HTKKFile.ColumnLettersToIndex("BR");
                var col_loaiThue_KHBS = HTKKFile.ColumnLettersToIndex("BV");

                var colDonViTien_KHBS = HTKKFile.ColumnLettersToIndex("CA");

                var sheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;

                double tienThue = 0;

                for (int t = 0; t < WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables.Count; t++)
                {
                    HTKKCMCTableInfo htkkCmcTableInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables[t];
                    var sViewHcHcSg0131 = winFpSpread.Sheets[sheetIndex];

                    var startRow = htkkCmcTableInfo.Location.DataLocationTemplateRowStart;

                    for (int i = 0; i < htkkCmcTableInfo.RowsValues.Count; i++)
                    {
                        var loai_THue_01_KHBS = sViewHcHcSg0131.Cells[(startRow + i) - 1, col_loaiThue_KHBS - 1].Text.Trim();
                        double tien_THue = Convert.ToDouble(sViewHcHcSg0131.Cells[(startRow + i) - 1, col1_KHBS - 1].Value);
                        var maTm_KHBS = sViewHcHcSg0131.Cells[(startRow + i) - 1, col3Ma_KHBS - 1].Text.Trim();
                        var donViTien_KHBS = sViewHcHcSg0131.Cells[(startRow + i) - 1, colDonViTien_KHBS - 1].Text.Trim();


                        // An empty maDonViTien means CA is ignored, so rows with any CA value
                        // count toward the total.
                        if (string.IsNullOrEmpty(maDonViTien))
                        {
                            if (maTm_KHBS == maTieuMuc && loai_THue_01_KHBS == loaiThue)
                            {
                                tienThue = tienThue + tien_THue;
                            }
                        }
                        else
                        {
                            if (maTm_KHBS == maTieuMuc && loai_THue_01_KHBS == loaiThue && donViTien_KHBS == maDonViTien)
                            {
                                tienThue = tienThue + tien_THue;
                            }
                        }
                    }
                }

                return tienThue;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return -1;
            }
        }

        /// <summary>
        /// Writes the given sheet index, sheet name and tax-type value into one row; row and column
        /// numbers are 1-based.
        /// </summary>
        private void ThongTinThemChoKHBSMoi(SheetView sView, int row, int colSheetIndex, int sheetIndex, int colSheetName, string sheetname, int colLoaiThue, string valueLoaiThue)
        {
            try
            {
                sView.Cells[row - 1, colSheetIndex - 1].Value = sheetIndex;
                sView.Cells[row - 1, colSheetName - 1].Value = sheetname;
                sView.Cells[row - 1, colLoaiThue - 1].Value = valueLoaiThue;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Returns true when any data row of table holds both compare values, after trimming and
        /// string conversion, in colCheck and colCheck2. Null cells never match. For example, "A "
        /// in colCheck and "1" in colCheck2 match valueCompare "A" and valueCompare2 "1". A null
        /// compare value throws on Trim, which is logged, and false is returned.
        /// </summary>
        private bool checkExitsTrongsView(SheetView sView, HTKKCMCTableInfo table, int colCheck, string valueCompare, int colCheck2, string valueCompare2)
        {
            try
            {
                int startIrow = table.Location.DataLocationTemplateRowStart;

                for (int i = 0; i < table.RowsValues.Count; i++)
                {
                    if (sView.Cells[startIrow + i - 1, colCheck - 1].Value != null && Convert.ToString(sView.Cells[startIrow + i - 1, colCheck - 1].Value).Trim() == valueCompare.Trim() && sView.Cells[startIrow + i - 1, colCheck2 - 1].Value != null && Convert.ToString(sView.Cells[startIrow + i - 1, colCheck2 - 1].Value).Trim() == valueCompare2.Trim())
                        return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return false;
            }
        }

        #region Cell value change 01_1 KHBS

        public void CellChange_Event_01_1_KHBS(int iCol, int iRow)
        {

            try
            {
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion

        #region neu nhap vao text tao new combobox 01_1_KHBS

        /// <summary>
        /// Switches the col2 cell of a row between its list entry and plain text, keeping the old
        /// entry in backup columns. The check cell in colNhapText_KHBS decides the direction.
        /// Saving writes to the active sheet while restoring reads from sView, so the two agree
        /// only when sView is the active sheet.
        /// </summary>
        public void NeuClickNhapText_01_1_KHBS(SheetView sView, int iRow, int colNhapText_KHBS, int colCol2_KHBS_Backup, int colMa2_KHBS_Backup, int col2_KHBS, int colMa2_KHBS)
        {
            try
            {
                // Convert.ToBoolean gives false for a null value, so an empty check cell takes the
                // save-and-clear branch.
                var nhapText = Convert.ToBoolean(winFpSpread.ActiveSheet.Cells[iRow - 1, colNhapText_KHBS - 1].Value);

                if (!nhapText)
                {
                    // Saves the col2 value, its cell type and the colMa2 code into the backup
                    // columns before clearing them; the cell type is saved so the restore branch
                    // can bring back the original editor.
                    winFpSpread.ActiveSheet.Cells[iRow - 1, colCol2_KHBS_Backup - 1].Value = sView.Cells[iRow - 1, col2_KHBS - 1].Value;
                    winFpSpread.ActiveSheet.Cells[iRow - 1, colCol2_KHBS_Backup - 1].CellType = sView.Cells[iRow - 1, col2_KHBS - 1].CellType;
                    winFpSpread.ActiveSheet.Cells[iRow - 1, colMa2_KHBS_Backup - 1].Value = sView.Cells[iRow - 1, colMa2_KHBS - 1].Value;
                    winFpSpread.ActiveSheet.Cells[iRow - 1, col2_KHBS - 1].Value = "";
                    // The cell type of cell [0,0] serves as the plain cell type for free text.
                    winFpSpread.ActiveSheet.Cells[iRow - 1, col2_KHBS - 1].CellType = sView.Cells[0, 0].CellType;
                    winFpSpread.ActiveSheet.Cells[iRow - 1, colMa2_KHBS - 1].Value = "";
                }
                else
                {
                    winFpSpread.ActiveSheet.Cells[iRow - 1, col2_KHBS - 1].Value = sView.Cells[iRow - 1, colCol2_KHBS_Backup - 1].Value;
                    winFpSpread.ActiveSheet.Cells[iRow - 1, col2_KHBS - 1].CellType = sView.Cells[iRow - 1, colCol2_KHBS_Backup - 1].CellType;
                    winFpSpread.ActiveSheet.Cells[iRow - 1, colMa2_KHBS - 1].Value = sView.Cells[iRow - 1, colMa2_KHBS_Backup - 1].Value;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        #endregion
    

        #region Chọn chỉ tiêu 03 dựa trên chỉ tiêu 02 trước 01_1 KHBS

        /// <summary>
        /// Fills the col2 cell of a row from the value in the col3ID cell. A key containing "___"
        /// is split by DeserializeKey into a table path [0] and an MCT code [1], with underscores
        /// removed. The MapMCT node for that MCT then names a source sheet and table, and col2 gets
        /// either a list of that table's PERFORMCOLY1 texts or that column's cell type. Dynamic and
        /// SheetIndex from the node are stored in the same row of the last sheet. Returns the node,
        /// or null on an empty value or an error.
        /// </summary>
        public XmlNode ChonChiTieu03Truoc_01_1_KHBS(SheetView sView, int iRow, int col3ID_KHBS, int col2_KHBS, int cellDynamic, int colSheetIndex)
        {
            var sSheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;

            var sview = winFpSpread.Sheets[sSheetIndex];

            XmlNode item = null;

            try
            {
                var col3Value = sView.Cells[(iRow) - 1, (col3ID_KHBS) - 1].Text.Trim();

                if (!string.IsNullOrEmpty(col3Value))
                {

                    var mapMct = WinFnProcess.GetMCT01("MapMCT.xml", WinSettings.ToKhaiInfo.MenuID);
                    if (mapMct != null && col3Value.Contains("___"))
                    {
                        string[] deserializeKey = Functions.DeserializeKey(col3Value);
                        string tablePath = deserializeKey[0];
                        string mct = deserializeKey[1].Replace("_", "");

                        // If no node has this MCT, item is null, the next attribute read throws,
                        // and the catch logs it so the method returns null.
                        item = mapMct.ChildNodes.Cast<XmlNode>().FirstOrDefault(node => node.Attributes["MCT"].Value == mct);

                        // lay sheet source temp
                        int sheetSourceIndex = Convert.ToInt32(item.Attributes["SheetIndex"].Value);
                        string TCTPath = item.Attributes["TCTPath"].Value;
                        int dynamic = Convert.ToInt32(item.Attributes["Dynamic"].Value);

                        SheetView sheetViewSource = winFpSpread.Sheets[sheetSourceIndex];

                        HTKKCMCTableInfo tableSourceTemp = WinSettings.ToKhaiInfo.SheetInfos[sheetSourceIndex].Tables.FirstOrDefault(node => node.Path == tablePath);

                        if (tableSourceTemp != null)
                        {
                            var startOfIndex = tableSourceTemp.Location.DataLocationTemplateRowStart;

                            HTKKCMCTableCellInfo performcoly1 = tableSourceTemp.RowsInfo.Cells.FirstOrDefault(x => x.Name == "PERFORMCOLY1");

                            // The cell type of the first data row of PERFORMCOLY1 decides the form
                            // of col2: a text cell gives a list, and any other type is copied as
                            // it is.
                            var perforCell1 = sheetViewSource.Cells[(startOfIndex) - 1, (performcoly1.CellTemplate.ColIndex) - 1].CellType;

                            var ct1 = new TextCellType();

                            if (perforCell1.GetType().FullName == ct1.GetType().FullName)
                            {
                                // Keys are the texts after Functions.RemoveUnikey and removal of
                                // spaces, so texts that become equal this way collapse into the
                                // first one. The stored value is the original trimmed text.
                                var lstText01 = new Dictionary<string, string>();

                                for (int a = 0; a < tableSourceTemp.RowsValues.Count; a++)
                                {
                                    var col2Temple01 = sheetViewSource.Cells[(startOfIndex + a) - 1, (performcoly1.CellTemplate.ColIndex) - 1].Text.Trim();

                                    var unikey2 = Functions.RemoveUnikey(col2Temple01).Replace(" ", "");

                                    if (!lstText01.ContainsKey(unikey2))
                                        lstText01.Add(unikey2, col2Temple01);
                                }

                                Functions.InsertCombobox(sview, iRow, col2_KHBS, lstText01, false);
                            }
                            else
                                sView.Cells[(iRow) - 1, (col2_KHBS) - 1].CellType = perforCell1;
                        }
                        // Dynamic and SheetIndex are stored even when the node's table path was
                        // not found on the source sheet.
                        sview.Cells[(iRow) - 1, (cellDynamic) - 1].Value = dynamic;
                        sview.Cells[(iRow) - 1, (colSheetIndex) - 1].Value = sheetSourceIndex;
                    }
                    else
                    {
                        // Without "___" the value itself is the MCT code, and its Caption is shown
                        // as plain text using the [0,0] cell type.
                        item = mapMct.ChildNodes.Cast<XmlNode>().FirstOrDefault(node => node.Attributes["MCT"].Value == col3Value);
                        sView.Cells[(iRow) - 1, (col2_KHBS) - 1].Text = item.Attributes["Caption"].Value;
                        sView.Cells[(iRow) - 1, (col2_KHBS) - 1].CellType = sView.Cells[0, 0].CellType;
                        int dynamic = Convert.ToInt32(item.Attributes["Dynamic"].Value);
                        int sheetIndex = Convert.ToInt32(item.Attributes["SheetIndex"].Value);
                        sview.Cells[(iRow) - 1, (cellDynamic) - 1].Value = dynamic;
                        sview.Cells[(iRow) - 1, (colSheetIndex) - 1].Value = sheetIndex;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            return item;
        }

        #endregion

        #region Chọn chỉ tiêu 02 dựa trên chỉ tiêu 03 trước 01_1 KHBS

        /// <summary>
        /// Fills the col3 side of a row from the value in the col2ID cell, matched against the
        /// Column01 attribute of the MapMCT nodes. A key containing "___" must split into exactly
        /// three parts. Part [0] goes to colMa2, part [1] without underscores goes to col3Ma, and
        /// part [2] is a table path. Caption goes to col3, and Dynamic and SheetIndex go to the
        /// last sheet's row. Returns the node, or null on an empty value, a wrong part count or an
        /// error.
        /// </summary>
        public XmlNode ChonChiTieu02Truoc_01_1_KHBS(SheetView sView, int iRow, int colMa2_KHBS, int col2_KHBS, int col3_KHBS, int col3Ma_KHBS, int col2ID_KHBS, int cellDynamic, int colSheetIndex)
        {
            var sSheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;

            var sview = winFpSpread.Sheets[sSheetIndex];

            XmlNode item = null;

            try
            {
                var col2Value = sView.Cells[(iRow) - 1, (col2ID_KHBS) - 1].Text.Trim();

                if (!string.IsNullOrEmpty(col2Value))
                {
                    var mapMCT = WinFnProcess.GetMCT01("MapMCT.xml", WinSettings.ToKhaiInfo.MenuID);

                    var lstValueTm = mapMCT.Attributes["ChonMCTTruoc"].Value;

                    if (col2Value.Contains("___"))
                    {
                        string[] deserializeKey = Functions.DeserializeKey(col2Value);

                        // A key that does not split into three parts returns null before any cell
                        // is written.
                        if (deserializeKey.Count() != 3)
                            return item;

                        string tablePath = deserializeKey[2];
                        string mct = deserializeKey[1].Replace("_", "");

                        // The codes are written before the node lookup, so they stay in place even
                        // if the lookup then fails.
                        sView.Cells[(iRow) - 1, (col3Ma_KHBS) - 1].Text = mct;
                        sView.Cells[(iRow) - 1, (colMa2_KHBS) - 1].Text = deserializeKey[0];
                        if (mapMCT != null)
                        {
                            item = mapMCT.ChildNodes.Cast<XmlNode>().FirstOrDefault(node => node.Attributes["Column01"].Value == col2Value);
                            int sheetIndex = Convert.ToInt32(item.Attributes["SheetIndex"].Value);
                            string TCTPath = item.Attributes["TCTPath"].Value;
                            int dynamic = Convert.ToInt32(item.Attributes["Dynamic"].Value);
                            sView.Cells[(iRow) - 1, (col3_KHBS) - 1].Text = item.Attributes["Caption"].Value.Trim();
                            sview.Cells[(iRow) - 1, (cellDynamic) - 1].Value = dynamic;
                            sview.Cells[(iRow) - 1, (colSheetIndex) - 1].Value = sheetIndex;
                        }
                    }
                    else
                    {
                        item = mapMCT.ChildNodes.Cast<XmlNode>().FirstOrDefault(node => node.Attributes["Column01"].Value == col2Value);
                        int dynamic = Convert.ToInt32(item.Attributes["Dynamic"].Value);
                        int sheetIndex = Convert.ToInt32(item.Attributes["SheetIndex"].Value);
                        sView.Cells[(iRow) - 1, (col3_KHBS) - 1].Text = item.Attributes["Caption"].Value.Trim();
                        // For a key without "___", the whole value is also the code stored in
                        // col3Ma.
                        sView.Cells[(iRow) - 1, (col3Ma_KHBS) - 1].Text = col2Value;
                        sview.Cells[(iRow) - 1, (cellDynamic) - 1].Value = dynamic;
                        sview.Cells[(iRow) - 1, (colSheetIndex) - 1].Value = sheetIndex;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            return item;
        }

        #endregion

        /// <summary>
        /// Returns the MaTieuMuc attribute of the first _mapMctTieuMuc node whose SheetIndex equals
        /// SheetIndex as a decimal string, such as "3" for 3, and whose MCTPath equals MCTPath.
        /// Returns "" when the map is null, no node matches or an exception is logged.
        /// </summary>
        public string GetMaTieuMuc(int SheetIndex, string MCTPath)
        {
            try
            {
                if (_mapMctTieuMuc != null)
                {
                    XmlNode item = _mapMctTieuMuc.ChildNodes.Cast<XmlNode>().FirstOrDefault(node => node.Attributes["SheetIndex"].Value == SheetIndex.ToString() && node.Attributes["MCTPath"].Value == MCTPath);

                    string tieuMuc = item != null ? item.Attributes["MaTieuMuc"].Value.ToString() : "";
                    return tieuMuc;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            return "";
        }

        /// <summary>
        /// Finds a MapMCT node for a value. A value containing "___" is matched whole against
        /// Column03, and any other value against Column01. Returns null for an empty value, when no
        /// node matches, or when an exception is logged.
        /// </summary>
        public XmlNode GetItemMapMct(XmlNode mapMct, string valueCol3ID)
        {
            int sSheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
            SheetView sView = winFpSpread.Sheets[sSheetIndex];
            XmlNode item = null;

            try
            {
                if (!string.IsNullOrEmpty(valueCol3ID))
                {
                    if (mapMct != null && valueCol3ID.Contains("___"))
                    {
                        string[] deserializeKey = Functions.DeserializeKey(valueCol3ID);
                        string tablePath = deserializeKey[0];
                        string MCTPath = deserializeKey[1];

                        if (mapMct != null)
                            item = mapMct.ChildNodes.Cast<XmlNode>().FirstOrDefault(node => node.Attributes["Column03"].Value == valueCol3ID);
                    }
                    else
                        item = mapMct.ChildNodes.Cast<XmlNode>().FirstOrDefault(node => node.Attributes["Column01"].Value == valueCol3ID);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }

            return item;
        }
    }
}
