/*
 * Adds rows to the KHBS sheet (the second-to-last sheet) from the per-province tax figure of one
 * allocation sheet. It acts only when that sheet is the one being adjusted and its mapping has
 * PhanBoTheoTSC = "1". If the current sheet is loaded, the sub-item code and amount come from its
 * placeholder cells. They are matched against existing KHBS rows on the code, the tax id and the
 * administrative codes. A matching row has the amount added to its AF cell; otherwise a new row
 * holds the difference from the previous return's amount. Without the current sheet, the previous
 * return's amount is added as a new row with its sign reversed. The sheet is then reindexed, and
 * any exception is logged, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using System.Xml.Linq;
using System.Management;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// Chỉ tập trung vào trường hợp in lần đầu, vì sau khi ghi vô tờ khai bổ sung rồi, không có mảng `_lastResultBS`
        /// </summary>
        private void CollectionDetailSoThuePhaiNopTungTinh_Static_01_KHBS(XmlNode mapCt, int sheetIndexToDieuChinh, int toTableIndex)
        {
            try
            {
                int indexSheetKHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                HTKKCMCSheetInfo sheetInfoKH = WinSettings.ToKhaiInfo.SheetInfos[indexSheetKHBS];
                // Every cell access below subtracts 1 from these values, so they are used as
                // 1-based column numbers and turned into zero-based FarPoint columns at the point
                // of use.
                int MaTMColIndex = HTKKFile.ColumnLettersToIndex("B");
                int TenTMColIndex = HTKKFile.ColumnLettersToIndex("E");
                // BA holds the plain sub-item code and is the first match column; BC holds the
                // display form built from the adjustment content and the sub-item name.
                int ubndVanBanXacDinhColIndex = HTKKFile.ColumnLettersToIndex("BA");
                int ubndVanBanXacDinhKHBSColIndex = HTKKFile.ColumnLettersToIndex("BC");
                // M and BB both receive the tax id, and only M takes part in row matching.
                int tenNNTColIndex = HTKKFile.ColumnLettersToIndex("M");
                int tenNNTXacNhanColIndex = HTKKFile.ColumnLettersToIndex("BB");
                int tenTinhColIndex = HTKKFile.ColumnLettersToIndex("P");
                int tenCQTColIndex = HTKKFile.ColumnLettersToIndex("AO");
                int tenHuyenColIndex = HTKKFile.ColumnLettersToIndex("T");
                int maHuyenColIndex = HTKKFile.ColumnLettersToIndex("AP");
                int maCQTColIndex = HTKKFile.ColumnLettersToIndex("X");
                int maCQTXacNhanColIndex = HTKKFile.ColumnLettersToIndex("AQ");
                int tenCQTNoiNopColIndex = HTKKFile.ColumnLettersToIndex("AB");
                int maCQTNoiNopColIndex = HTKKFile.ColumnLettersToIndex("AR");
                // AF is the amount column: it is accumulated into for a matched row and set to a
                // difference or a negated amount for a new row.
                int sotienKhaiLanDauColIndex = HTKKFile.ColumnLettersToIndex("AF");
                int ubndVanBanXacDinhKHColIndex = HTKKFile.ColumnLettersToIndex("AU");
                int thongTinKHBSColIndex = HTKKFile.ColumnLettersToIndex("AU");
                int statusBSColIndex = HTKKFile.ColumnLettersToIndex("AV");
                int loaiToKhaiColIndex = HTKKFile.ColumnLettersToIndex("AW");
                // BD holds the adjustment content and becomes a match column only when the mapping
                // has a non-empty PrefixPath.
                int noiDungDieuChinhColIndex = HTKKFile.ColumnLettersToIndex("BD");


                int sheetIndex = mapCt.Attributes["SheetIndex"] == null ? -1 : Convert.ToInt32(mapCt.Attributes["SheetIndex"].Value);
                string sheetName = mapCt.Attributes["SheetName"] == null ? "" : mapCt.Attributes["SheetName"].Value.ToString().Trim();
                string mctType = mapCt.Attributes["MCT"] == null ? "" : mapCt.Attributes["MCT"].Value.ToString().Trim();
                string mctPath = mapCt.Attributes["MCTPath"] == null ? "" : mapCt.Attributes["MCTPath"].Value.ToString().Trim();
                string tctPath = mapCt.Attributes["TCTPath"] == null ? "" : mapCt.Attributes["TCTPath"].Value.ToString().Trim();
                string maTctPath = mapCt.Attributes["MaTCTPath"] == null ? "" : mapCt.Attributes["MaTCTPath"].Value.ToString().Trim();
                string loaiThue = mapCt.Attributes["LoaiThue"] == null ? "" : mapCt.Attributes["LoaiThue"].Value.Trim();
                string suaPhanBo = _mapMct != null && _mapMct.Attributes["SuaPhanBo"] != null ? _mapMct.Attributes["SuaPhanBo"].Value : "";
                string prefixPath = mapCt.Attributes["PrefixPath"] == null ? "" : mapCt.Attributes["PrefixPath"].Value.Trim();
                string phanBoTheoTSC = mapCt.Attributes["PhanBoTheoTSC"] == null ? "" : mapCt.Attributes["PhanBoTheoTSC"].Value.ToString().Trim();
                // The whole body runs only for the sheet under adjustment with the flag exactly
                // "1". In every other case the method returns without touching the spread.
                if (sheetIndex == sheetIndexToDieuChinh && !string.IsNullOrEmpty(phanBoTheoTSC) && phanBoTheoTSC == "1")
                {
                    // This is the previous return's view of the same sheet. It may be null, and
                    // each use below checks for that first.
                    HTKKCMCSheetInfo sheetInfoSheetLanTruoc = WinFnProcess.ReadSheet_LanTruoc(sheetIndex);
                    var sheetView = winFpSpread.Sheets[indexSheetKHBS];
                    /// Chỉ tìm `Table Info` từ sheet KHBS
                    HTKKCMCTableInfo tpTableInfoKHBS = WinSettings.ToKhaiInfo.SheetInfos[indexSheetKHBS].Tables[toTableIndex];
                    // The data start row from the template is used as a 1-based row: row writes
                    // use rowIndexDataStart + sheetSotheDataRows - 1 as the zero-based index.
                    int rowIndexDataStart = tpTableInfoKHBS.Location.DataLocationTemplateRowStart;
                    // This counts the table's data rows minus one. For example, 3 RowsValues give
                    // 2, and rows are then written at zero-based index rowIndexDataStart + 1.
                    int sheetSotheDataRows = tpTableInfoKHBS.RowsValues.Count - 1;

                    // These columns are compared with columnValuesKHBS position by position, so
                    // both lists must keep the same order: code, tax id, province code, district
                    // code, cap cuc code, noi nop code, then optional content. New rows write
                    // these same values into these same columns, so later calls find and
                    // accumulate into them.
                    var columnIndexIdentityKHBS = new List<int>();
                    columnIndexIdentityKHBS.Add(ubndVanBanXacDinhColIndex);
                    columnIndexIdentityKHBS.Add(tenNNTColIndex);
                    columnIndexIdentityKHBS.Add(tenCQTColIndex);
                    columnIndexIdentityKHBS.Add(maHuyenColIndex);
                    columnIndexIdentityKHBS.Add(maCQTXacNhanColIndex);
                    columnIndexIdentityKHBS.Add(maCQTNoiNopColIndex);
                    if (!string.IsNullOrEmpty(prefixPath)) columnIndexIdentityKHBS.Add(noiDungDieuChinhColIndex);

                    var rowIndexLanTrInSheetKH = new List<int>();

                    // Thông tin mã, tên Tiểu mục
                    HTKKCMCSheetInfo sheetInfoLT = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex];
                    SheetView objFpSpreadLT = sheetInfoLT != null ? winFpSpread.Sheets[sheetIndex] : null;
                    if (sheetInfoLT != null && objFpSpreadLT != null)
                    {
                        // Placeholders are found by the template text in static cells. The
                        // {L_Tieu_Muc} cell is read as the amount, the {L_TM_CODE} cell as the
                        // sub-item code, and the {KHBS_CODE4} static value as the adjustment
                        // content. FirstOrDefault yields null when a placeholder is absent.
                        var txtCdKHBSMaTMoc = sheetInfoLT.StaticCells.FirstOrDefault(p => p.Value.Contains("{L_Tieu_Muc}"));
                        var txtCdKHBSTenTMoc = sheetInfoLT.StaticCells.FirstOrDefault(p => p.Value.Contains("{L_TM_CODE}"));

                        var txtCdKHBSNoiDungDieuChinh = sheetInfoLT.StaticCells.FirstOrDefault(p => p.Value.Contains("{NoiDungDieuChinh_"));

                        var cValueNoiDungDieuChinh = sheetInfoLT.StaticCells.FirstOrDefault(p => p.Value.Contains("{KHBS_CODE4}"));
                        // Without a {L_TM_CODE} placeholder there is no code to match, so this
                        // path adds nothing.
                        if (txtCdKHBSTenTMoc != null)
                        {
                            var cellTypeSouce = sheetView.Cells[0, 0].CellType;

                            if (rowIndexLanTrInSheetKH.Count == 0)
                            {
                                rowIndexLanTrInSheetKH.Add(txtCdKHBSTenTMoc.CellTemplate.ColIndex);
                                if (cValueNoiDungDieuChinh != null) rowIndexLanTrInSheetKH.Add(cValueNoiDungDieuChinh.CellTemplate.ColIndex);
                            }

                            /// Sổ Thuế Phải Nộp Trong Kỳ
                            string txtCdKHBSMaTMocValue = txtCdKHBSTenTMoc != null ? Convert.ToString(objFpSpreadLT.Cells[txtCdKHBSTenTMoc.CellTemplate.RowIndex - 1, txtCdKHBSTenTMoc.CellTemplate.ColIndex - 1].Value) : "";
                            // An empty code, an unknown code or a lookup failure yields "", which
                            // skips the row entirely.
                            string txtCdKHBSTenTMocValue = GetTenTieuMucTuMa(txtCdKHBSMaTMocValue);
                            if (txtCdKHBSTenTMocValue != null && !string.IsNullOrEmpty(txtCdKHBSTenTMocValue.ToString()))
                            {
                                // CellTemplate positions are 1-based, hence the -1. A null cell
                                // converts to 0, while non-numeric text throws and is handled by
                                // the catch at the end of the method.
                                double txtCdKHBSValue = Convert.ToDouble(objFpSpreadLT.Cells[txtCdKHBSMaTMoc.CellTemplate.RowIndex - 1, txtCdKHBSMaTMoc.CellTemplate.ColIndex - 1].Value);

                                // Taxpayer header values serve twice: as match values for existing
                                // rows and as the contents written into a new row.
                                string mstKHBS = WinSettings.HTKKHeaderInfo.mst;
                                string tenTinhKHBS = WinSettings.HTKKHeaderInfo.tenTinhNNT;
                                string tenHuyenKHBS = WinSettings.HTKKHeaderInfo.tenHuyenNNT;
                                string tenCQTCapCucKHBS = WinSettings.HTKKHeaderInfo.tenCQTCapCuc;
                                string tenCQTNoiNopKHBS = WinSettings.HTKKHeaderInfo.tenCQTNoiNop;

                                string maTinhKHBS = WinSettings.HTKKHeaderInfo.maTinhNNT;
                                string maHuyenKHBS = WinSettings.HTKKHeaderInfo.maHuyenNNT;
                                string maCQTCapCucKHBS = WinSettings.HTKKHeaderInfo.maCQTCapCuc;
                                string maCQTNoiNopKHBS = WinSettings.HTKKHeaderInfo.maCQTNoiNop;

                                string underlineKHBSPathLT = "";
                                // When the {KHBS_CODE4} placeholder is absent, the content stays
                                // "" and no content value joins the match list.
                                if (cValueNoiDungDieuChinh != null)
                                    underlineKHBSPathLT = cValueNoiDungDieuChinh.Value;

                                /// Chỉ cho phép sửa Nội dung điều chỉnh, Số thuế, chỉ việc thêm dòng nếu Số phải nộp thêm khác 0
                                if (!string.IsNullOrEmpty(txtCdKHBSValue.ToString()))
                                {
                                    // Null header fields become "" before matching, and each entry
                                    // lines up with the column at the same position in
                                    // columnIndexIdentityKHBS.
                                    var columnValuesKHBS = new List<string>();
                                    columnValuesKHBS.Add(txtCdKHBSMaTMocValue == null ? "" : txtCdKHBSMaTMocValue.ToString());
                                    columnValuesKHBS.Add(mstKHBS == null ? "" : mstKHBS.ToString());
                                    columnValuesKHBS.Add(maTinhKHBS == null ? "" : maTinhKHBS.ToString());
                                    columnValuesKHBS.Add(maHuyenKHBS == null ? "" : maHuyenKHBS.ToString());
                                    columnValuesKHBS.Add(maCQTCapCucKHBS == null ? "" : maCQTCapCucKHBS.ToString());
                                    columnValuesKHBS.Add(maCQTNoiNopKHBS == null ? "" : maCQTNoiNopKHBS.ToString());
                                    if (cValueNoiDungDieuChinh != null)
                                    {
                                        columnValuesKHBS.Add(underlineKHBSPathLT);
                                    }

                                    // This defaults to 0 when there is no previous sheet or no
                                    // {KHBS_HEADER4} cell, so the new row then carries the full
                                    // current amount.
                                    double txtCdKHBSSLTriceTrongSheetKHBS = 0;
                                    if (sheetInfoSheetLanTruoc != null)
                                    {
                                        var cValueHeaderLastKey = sheetInfoSheetLanTruoc.StaticCells.FirstOrDefault(p => p.Value.Contains("{KHBS_HEADER4}"));
                                        if (cValueHeaderLastKey != null) txtCdKHBSSLTriceTrongSheetKHBS = Convert.ToDouble(cValueHeaderLastKey.Value);
                                    }

                                    // The returned row numbers are used with -1 below, so they are
                                    // 1-based. Only the first match is updated.
                                    List<int> rowIndexSViewAvailable = GeneralFunctions.GetRowIndexInSViewByCompares(
                                            sheetView, tpTableInfoKHBS, columnIndexIdentityKHBS, columnValuesKHBS);

                                    // A matching row accumulates: an AF of 500 plus an amount of
                                    // 200 gives 700, and a blank AF becomes 200. No row is added,
                                    // so sheetSotheDataRows is unchanged.
                                    if (rowIndexSViewAvailable.Count > 0)
                                    {
                                        var tempValue = sheetView.Cells[rowIndexSViewAvailable[0] - 1, sotienKhaiLanDauColIndex - 1].Value;
                                        sheetView.Cells[rowIndexSViewAvailable[0] - 1, sotienKhaiLanDauColIndex - 1].Value = (tempValue != null && !string.IsNullOrEmpty(tempValue.ToString().Trim())) ? (Convert.ToDouble(tempValue) + txtCdKHBSValue) : txtCdKHBSValue;
                                    }
                                    else
                                    {
                                        // Thêm new record In Sheet
                                        // Tạo Dòng mới nếu số thuế phải nộp thêm != Số phải nộp lần trước
                                        if (txtCdKHBSValue != txtCdKHBSSLTriceTrongSheetKHBS)
                                        {
                                            // A new row is only created when the amount differs
                                            // from the previous one. If the table already has data
                                            // rows, a row is inserted at the last one. With
                                            // sheetSotheDataRows = 0 the existing row at
                                            // rowIndexDataStart is filled instead.
                                            if (sheetSotheDataRows > 0)
                                            {
                                                WinSpreadProcess.InsertTableRow(sheetView,
                                                   rowIndexDataStart + sheetSotheDataRows - 1, -1,
                                                   rowIndexDataStart + sheetSotheDataRows - 1, -1, -1,
                                                   sheetInfoKH, toTableIndex);
                                            }

                                            // This helper gets the 1-based row number, while the
                                            // writes below use the zero-based index
                                            // rowIndexDataStart + sheetSotheDataRows - 1. Both
                                            // address the same row. The helper also receives the
                                            // AU, AV and AW columns, the sheet and the tax type.
                                            ThongTinThemChoKHBSMoi(sheetView, rowIndexDataStart + sheetSotheDataRows,
                                                thongTinKHBSColIndex, sheetIndex, statusBSColIndex, sheetName, loaiToKhaiColIndex, loaiThue);

                                            // {L_TM_CODE}
                                            if (string.IsNullOrEmpty(underlineKHBSPathLT))
                                                sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, TenTMColIndex - 1].Value = GeneralFunctions.FormatKey2(txtCdKHBSMaTMocValue, txtCdKHBSTenTMocValue.ToString(), " - ");
                                            else
                                            {
                                                // With adjustment content, the E cell becomes
                                                // content, code and name joined by " - "; without
                                                // it, FormatKey2 joins only code and name.
                                                var lstCharSplitTenTM = new List<string>();
                                                lstCharSplitTenTM.Add(underlineKHBSPathLT);
                                                lstCharSplitTenTM.Add(txtCdKHBSMaTMocValue);
                                                lstCharSplitTenTM.Add(txtCdKHBSTenTMocValue.ToString());
                                                string stringValueInsertTemp = GeneralFunctions.ListToString(lstCharSplitTenTM, " - ");
                                                sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, TenTMColIndex - 1].Value = stringValueInsertTemp;
                                            }

                                            //// Mã Tiểu mục LanTruoc
                                            string maTMocTemp = !string.IsNullOrEmpty(underlineKHBSPathLT) ? GeneralFunctions.FormatKey2(underlineKHBSPathLT, txtCdKHBSTenTMocValue, " - ") : txtCdKHBSTenTMocValue;

                                            // BA keeps the bare code because it is the first match
                                            // column; BC gets the content-prefixed name, or the
                                            // name alone when there is no content.
                                            sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, ubndVanBanXacDinhColIndex - 1].Value = txtCdKHBSMaTMocValue;
                                            sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, ubndVanBanXacDinhKHBSColIndex - 1].Value = maTMocTemp;

                                            sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, tenNNTColIndex - 1].Value = mstKHBS;
                                            sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, tenNNTXacNhanColIndex - 1].Value = mstKHBS;

                                            sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, tenTinhColIndex - 1].Value = tenTinhKHBS == null ? "" : tenTinhKHBS;
                                            // AO receives the province code, not a name, because
                                            // AO is a match column and must equal the value in
                                            // columnValuesKHBS.
                                            sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, tenCQTColIndex - 1].Value = maTinhKHBS == null ? "" : maTinhKHBS;

                                            sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, tenHuyenColIndex - 1].Value = tenHuyenKHBS == null ? "" : tenHuyenKHBS;
                                            sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, maHuyenColIndex - 1].Value = maHuyenKHBS == null ? "" : maHuyenKHBS;

                                            // The cap cuc office name is looked up again from its
                                            // code rather than taken from the header name.
                                            tenCQTCapCucKHBS = HTKKWinDictionaryDiaDanh.GetTenCoQuanThueCapCuc(maCQTCapCucKHBS, false);
                                            sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, maCQTColIndex - 1].Value = tenCQTCapCucKHBS == null ? "" : tenCQTCapCucKHBS;
                                            sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, maCQTXacNhanColIndex - 1].Value = maCQTCapCucKHBS == null ? "" : maCQTCapCucKHBS;

                                            sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, tenCQTNoiNopColIndex - 1].Value = tenCQTNoiNopKHBS == null ? "" : tenCQTNoiNopKHBS;
                                            sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, maCQTNoiNopColIndex - 1].Value = maCQTNoiNopKHBS == null ? "" : maCQTNoiNopKHBS;

                                            var tP1 = sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, sotienKhaiLanDauColIndex - 1].Value;

                                            // The new row carries only the change. For example, a
                                            // current amount of 1,200 against a previous 1,000
                                            // stores 200, and with no previous value it stores
                                            // 1,200.
                                            sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, sotienKhaiLanDauColIndex - 1].Value = txtCdKHBSValue - txtCdKHBSSLTriceTrongSheetKHBS;

                                            // BD must receive the same content that joins the
                                            // match values, so the row can be found on a later
                                            // call.
                                            sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, noiDungDieuChinhColIndex - 1].Value = underlineKHBSPathLT;

                                            // The local count advances so the next insertion in
                                            // this call lands below the row just filled.
                                            sheetSotheDataRows++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // The fallback path needs the previous return; without it nothing is
                        // added.
                        if (sheetInfoSheetLanTruoc != null)
                        {
                            // In the previous sheet, {L_Tieu_Muc} gives the amount,
                            // {FS_TAX_PER_TITLE} the sub-item code and {KHBS_CODE4} the adjustment
                            // content.
                            var txtSoTienLT = sheetInfoSheetLanTruoc.StaticCells.FirstOrDefault(p => p.Value.Contains("{L_Tieu_Muc}"));
                            var txtMaTMLT = sheetInfoSheetLanTruoc.StaticCells.FirstOrDefault(p => p.Value.Contains("{FS_TAX_PER_TITLE}"));
                            var txtNoiDungLT = sheetInfoSheetLanTruoc.StaticCells.FirstOrDefault(p => p.Value.Contains("{KHBS_CODE4}"));

                            double sotienLT = 0;

                            // If either placeholder is absent, reading its Value throws; the catch
                            // logs it and nothing is written.
                            var txtSoTienLTValue = txtSoTienLT.Value;
                            var txtMaTMLTValue = txtMaTMLT.Value;

                            var mstKHBS = WinSettings.HTKKHeaderInfo.mst;
                            var tenTinhKHBS = WinSettings.HTKKHeaderInfo.tenTinhNNT;
                            var maTinhKHBS = WinSettings.HTKKHeaderInfo.maTinhNNT;
                            var tenHuyenKHBS = WinSettings.HTKKHeaderInfo.tenHuyenNNT;
                            var maHuyenKHBS = WinSettings.HTKKHeaderInfo.maHuyenNNT;
                            var tenCQTCapCucKHBS = WinSettings.HTKKHeaderInfo.tenCQTCapCuc;
                            var maCQTCapCucKHBS = WinSettings.HTKKHeaderInfo.maCQTCapCuc;
                            var tenCQTNoiNopKHBS = WinSettings.HTKKHeaderInfo.tenCQTNoiNop;
                            string maCQTNoiNopKHBS = WinSettings.HTKKHeaderInfo.maCQTNoiNop;
                            string noiDungDC = "";
                            if (!string.IsNullOrEmpty(prefixPath))
                                noiDungDC = txtNoiDungLT.Value;

                            // An unknown code gives "", and then no row is considered.
                            var checkoutNameTieuMuc = GetTenTieuMucTuMa(txtMaTMLTValue);
                            if (!string.IsNullOrEmpty(checkoutNameTieuMuc))
                            {
                                // These are the same match values in the same order as in the
                                // current-sheet path, but here header nulls are passed through as
                                // they are.
                                var columnValuesKHBS = new List<string>();
                                columnValuesKHBS.Add(txtMaTMLTValue);
                                columnValuesKHBS.Add(mstKHBS);
                                columnValuesKHBS.Add(maTinhKHBS);
                                columnValuesKHBS.Add(maHuyenKHBS);
                                columnValuesKHBS.Add(maCQTCapCucKHBS);
                                columnValuesKHBS.Add(maCQTNoiNopKHBS);
                                if (!string.IsNullOrEmpty(prefixPath)) columnValuesKHBS.Add(noiDungDC);

                                // The raw cell text goes through FormatValueLanTruocStatic before
                                // parsing, and an empty result leaves the amount at 0.
                                txtSoTienLTValue = FormatValueLanTruocStatic(txtSoTienLT, txtSoTienLTValue);

                                if (!string.IsNullOrEmpty(txtSoTienLTValue)) sotienLT = Convert.ToDouble(txtSoTienLTValue);

                                List<int> rowIndexSViewAvailableLT = GeneralFunctions.GetRowIndexInSViewByCompares(
                                    sheetView, tpTableInfoKHBS, columnIndexIdentityKHBS, columnValuesKHBS);

                                // An existing matching row is left unchanged in this path; only a
                                // missing one is created.
                                if (rowIndexSViewAvailableLT.Count <= 0)
                                {
                                    // A zero previous amount creates no row.
                                    if (sotienLT != 0)
                                    {
                                        if (sheetSotheDataRows > 0)
                                        {
                                            WinSpreadProcess.InsertTableRow(sheetView,
                                               rowIndexDataStart + sheetSotheDataRows - 1, -1,
                                               rowIndexDataStart + sheetSotheDataRows - 1, -1, -1,
                                               sheetInfoKH, toTableIndex);
                                        }
                                        ThongTinThemChoKHBSMoi(sheetView, rowIndexDataStart + sheetSotheDataRows,
                                        thongTinKHBSColIndex, sheetIndex, statusBSColIndex, sheetName, loaiToKhaiColIndex, loaiThue);

                                        /// Mo ta Tieu muc
                                        if (string.IsNullOrEmpty(noiDungDC))
                                            sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, TenTMColIndex - 1].Value = GeneralFunctions.FormatKey2(txtMaTMLTValue, checkoutNameTieuMuc, " - ");
                                        else
                                        {
                                            var lstCharSplitTenTM = new List<string>();
                                            lstCharSplitTenTM.Add(noiDungDC);
                                            lstCharSplitTenTM.Add(txtMaTMLTValue);
                                            lstCharSplitTenTM.Add(checkoutNameTieuMuc);
                                            string tenTieuMucTemp = GeneralFunctions.ListToString(lstCharSplitTenTM, " - ");
                                            sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, TenTMColIndex - 1].Value = tenTieuMucTemp;
                                        }

                                        ///Ma 
                                        string maTieuMucTemp = !string.IsNullOrEmpty(noiDungDC) ? GeneralFunctions.FormatKey2(noiDungDC, checkoutNameTieuMuc, " - ") : checkoutNameTieuMuc;

                                        // BA keeps the bare code so later matching works; BC gets
                                        // content plus name, or the name alone.
                                        sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, ubndVanBanXacDinhColIndex - 1].Value = txtMaTMLTValue;
                                        sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, ubndVanBanXacDinhKHBSColIndex - 1].Value = maTieuMucTemp;

                                        sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, tenNNTColIndex - 1].Value = mstKHBS;
                                        sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, tenNNTXacNhanColIndex - 1].Value = mstKHBS;

                                        sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, tenTinhColIndex - 1].Value = tenTinhKHBS;
                                        sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, tenCQTColIndex - 1].Value = maTinhKHBS;

                                        sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, tenHuyenColIndex - 1].Value = tenHuyenKHBS;
                                        sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, maHuyenColIndex - 1].Value = maHuyenKHBS;

                                        tenCQTCapCucKHBS = HTKKWinDictionaryDiaDanh.GetTenCoQuanThueCapCuc(maCQTCapCucKHBS, false);
                                        sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, maCQTColIndex - 1].Value = tenCQTCapCucKHBS;
                                        sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, maCQTXacNhanColIndex - 1].Value = maCQTCapCucKHBS;

                                        sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, tenCQTNoiNopColIndex - 1].Value = tenCQTNoiNopKHBS;
                                        sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, maCQTNoiNopColIndex - 1].Value = maCQTNoiNopKHBS;

                                        // The previous amount is reversed: 300 declared before
                                        // becomes -300 here.
                                        sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, sotienKhaiLanDauColIndex - 1].Value = -1 * sotienLT;
                                        sheetView.Cells[rowIndexDataStart + sheetSotheDataRows - 1, noiDungDieuChinhColIndex - 1].Value = noiDungDC;

                                        // The count advances so a later insertion in this call
                                        // goes below this row.
                                        sheetSotheDataRows++;
                                    }
                                }
                            }
                        }
                    }

                    // Row numbering on the KHBS sheet is rebuilt after either path, including when
                    // no row was added.
                    GeneralFunctions.fpSpReindexingSheetTemplate(sheetView, WinSettings.ToKhaiInfo.SheetInfos[indexSheetKHBS]);
                }

            }
            catch (Exception exx)
            {
                // The error is logged under this method's name and not rethrown. Rows already
                // inserted or edited before the failure remain, and the caller cannot tell that it
                // failed.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, exx);
            }
        }

        /// <summary>
        /// Resolves a sub-item code to its name for the start of the declaration period. Both paths
        /// above treat the "" it returns for an empty code or any error as an unknown code.
        /// </summary>
        public string GetTenTieuMucTuMa(string maTieuMuc)
        {
            try
            {
                if (string.IsNullOrEmpty(maTieuMuc)) return "";
                // The period's first day comes from the shared header and period settings, and the
                // name is looked up by code together with this date.
                DateTime date = GeneralFunctions.GetNgayDauKyKeKhai(WinSettings.TTinChung, WinSettings.TTPeriodInfo);
                return GeneralFunctions.GetTenTmByMaTm(maTieuMuc, date);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }
    }
}
