/*
 * Fills a table on the second-to-last sheet with adjustment rows built from the header tables of
 * one source sheet, comparing each against the LanTruoc copy of that sheet. Each source table is
 * keyed by its MCT code, an optional tax code, and the MaTinh, MaHuyen, MaCQTCapCuc and
 * MaCQTChiCuc codes. The first pass walks the live source tables. For each key it either adds the
 * current amount into a target row that already has that key, or appends a row holding the change
 * from the LanTruoc amount. The second pass walks the LanTruoc tables and appends a row with the
 * negated LanTruoc amount for a key the target still lacks, when the live amount differs. Both
 * passes share one running row counter, and the target sheet is reindexed once at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class frmWinToKhai
    {
        /// <summary>
        /// Does nothing unless mapCt's SheetIndex equals sheetIndexToDieuChinh, so only the
        /// matching mapping node is processed; toTableIndex picks the table on the target sheet
        /// that receives the rows.
        /// </summary>
        private void CollectionDetailSoThuePhaiNopTungTinhHeader_01_KHBS(XmlNode mapCt, int sheetIndexToDieuChinh, int toTableIndex)
        {
            // An exception outside the per-table loops, such as a non-numeric SheetIndex
            // attribute, is logged by the catch at the end, and the method returns with whatever
            // rows were already written.
            try
            {
                // The target is always the second-to-last entry of SheetInfos; with 5 sheet infos
                // it is index 3. The same index selects both the sheet info and
                // winFpSpread.Sheets, so the two lists must stay in the same order.
                int stdProcessGhi_ToKhaiKhauTru_KHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                HTKKCMCSheetInfo tgtSheetInfoKhauTru_KHBS = WinSettings.ToKhaiInfo.SheetInfos[stdProcessGhi_ToKhaiKhauTru_KHBS];
                ICellType spreadDisableCellType2 = null;

                // Column letters are turned into column numbers that the code treats as 1-based,
                // since every Cells access below subtracts 1. The key compare lists and both row
                // writers rely on these same columns, so changing one letter moves both what is
                // written and what is matched.
                int so_tep = HTKKFile.ColumnLettersToIndex("B");
                int ten_tep = HTKKFile.ColumnLettersToIndex("E");
                int ma_chi_tieu_as400 = HTKKFile.ColumnLettersToIndex("BA");
                int noi_dung_as400 = HTKKFile.ColumnLettersToIndex("BC");
                int hang_hoa_dich_vu_ke_khai = HTKKFile.ColumnLettersToIndex("M");
                int so_QDPB_HMDD = HTKKFile.ColumnLettersToIndex("BB");
                int so_TK_to_khai_tam_nghi = HTKKFile.ColumnLettersToIndex("P");
                int so_tien_truy_thu_PT = HTKKFile.ColumnLettersToIndex("AO");
                int so_tien_truy_thu_NT = HTKKFile.ColumnLettersToIndex("T");
                int so_tien_khau_tru_PT = HTKKFile.ColumnLettersToIndex("AP");
                int so_tien_khau_tru_NT = HTKKFile.ColumnLettersToIndex("X");
                int so_con_phải_thu_phat_tru_PT = HTKKFile.ColumnLettersToIndex("AQ");
                int dinh_khoan = HTKKFile.ColumnLettersToIndex("AB");
                int SA7_so_con_phai_thu_PT_theo_tinh = HTKKFile.ColumnLettersToIndex("AR");
                int so_phat_cham_nop = HTKKFile.ColumnLettersToIndex("AF");
                int so_tien_thuc_te_phat_PT = HTKKFile.ColumnLettersToIndex("AU");
                int noi_dung_dieu_chinh = HTKKFile.ColumnLettersToIndex("AU");
                int nguyen_nhan_giam = HTKKFile.ColumnLettersToIndex("AV");
                int giam_khac = HTKKFile.ColumnLettersToIndex("AW");
                // A missing SheetIndex gives -1, so the work is skipped unless the caller also
                // passes -1.
                int sheetIndex = mapCt.Attributes["SheetIndex"] == null ? -1 : Convert.ToInt32(mapCt.Attributes["SheetIndex"].Value);

                // Each missing attribute becomes an empty string. Only MSTPath is tested for
                // emptiness later, where an empty value turns off the optional tax-code key; the
                // other paths are matched as given against header cell PathLocation values.
                string sheetName = mapCt.Attributes["SheetName"] == null ? "" : mapCt.Attributes["SheetName"].Value.ToString().Trim();
                string tablePath = mapCt.Attributes["TablePath"] == null ? "" : mapCt.Attributes["TablePath"].Value.ToString().Trim();
                string mct = mapCt.Attributes["MCT"] == null ? "" : mapCt.Attributes["MCT"].Value.ToString().Trim();
                string mctpath = mapCt.Attributes["MCTPath"] == null ? "" : mapCt.Attributes["MCTPath"].Value.ToString().Trim();
                string SA6_maTCTPath = mapCt.Attributes["MaTCTPath"] == null ? "" : mapCt.Attributes["MaTCTPath"].Value.ToString().Trim();
                string SA6_mstpath = mapCt.Attributes["MSTPath"] == null ? "" : mapCt.Attributes["MSTPath"].Value.ToString().Trim();
                string SA6_tenTinhPath = mapCt.Attributes["TenTinhPath"] == null ? "" : mapCt.Attributes["TenTinhPath"].Value.ToString().Trim();
                string SA6_maTinhPath = mapCt.Attributes["MaTinhPath"] == null ? "" : mapCt.Attributes["MaTinhPath"].Value.ToString().Trim();
                string SA6_tenHuyenPath = mapCt.Attributes["TenHuyenPath"] == null ? "" : mapCt.Attributes["TenHuyenPath"].Value.ToString().Trim();
                string SA6_maHuyenPath = mapCt.Attributes["MaHuyenPath"] == null ? "" : mapCt.Attributes["MaHuyenPath"].Value.ToString().Trim();
                string SA6_tenCQTCapCucPath = mapCt.Attributes["TenCQTCapCucPath"] == null ? "" : mapCt.Attributes["TenCQTCapCucPath"].Value.ToString().Trim();
                string SA6_maCQTCapCucPath = mapCt.Attributes["MaCQTCapCucPath"] == null ? "" : mapCt.Attributes["MaCQTCapCucPath"].Value.ToString().Trim();
                string SA6_tenCQTChiCucPath = mapCt.Attributes["TenCQTChiCucPath"] == null ? "" : mapCt.Attributes["TenCQTChiCucPath"].Value.ToString().Trim();
                string SA6_maCQTChiCucPath = mapCt.Attributes["MaCQTChiCucPath"] == null ? "" : mapCt.Attributes["MaCQTChiCucPath"].Value.ToString().Trim();
                // sheetName and loaiThue are only handed on to ThongTinThemChoKHBSMoi for each new
                // row.
                string loaiThue = mapCt.Attributes["LoaiThue"] == null ? "" : mapCt.Attributes["LoaiThue"].Value.Trim();
                if (sheetIndex == sheetIndexToDieuChinh)
                {
                    if (WinSettings.ToKhaiInfo.SheetInfos[sheetIndex] != null)
                    {
                        // The LanTruoc copy of the sheet is read separately from the live spread;
                        // a null result leaves an empty list, so the second pass then has nothing
                        // to walk.
                        HTKKCMCSheetInfo sheetInfoLanTruoc = WinFnProcess.ReadSheet_LanTruoc(sheetIndex);

                        // Only LanTruoc tables whose first SignValues entry is non-empty are kept;
                        // tables with null SignValues or a blank first entry take part in neither
                        // the amount lookup nor the decrease rows.
                        var tableInfosLanTruoc = sheetInfoLanTruoc != null ? sheetInfoLanTruoc.Tables.Where(t => t.Header.SignValues != null && !string.IsNullOrEmpty(t.Header.SignValues[0])).ToList() : new List<HTKKCMCTableInfo>();

                        // svTarget holds the cell values of the table that tableTarget describes
                        // by template positions. Rows inserted into svTarget are what
                        // GetRowIndexInSViewByCompares searches later, so rows written by the
                        // first pass are visible to both passes.
                        FarPoint.Win.Spread.SheetView svTarget = winFpSpread.Sheets[stdProcessGhi_ToKhaiKhauTru_KHBS];
                        var tableTarget = WinSettings.ToKhaiInfo.SheetInfos[stdProcessGhi_ToKhaiKhauTru_KHBS].Tables[toTableIndex];
                        // DataLocationTemplateRowStart is used as a 1-based row number: the row
                        // written for counter k is zero-based row targetTableStartRowIndex + k -
                        // 1. With a start of 12 and k = 0, values land in zero-based row 11, the
                        // template row itself.
                        var targetTableStartRowIndex = tableTarget.Location.DataLocationTemplateRowStart;
                        FarPoint.Win.Spread.SheetView svSrc = winFpSpread.Sheets[sheetIndex];
                        var tableSrcs = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables;
                        // toTableDataCountIndex counts the entries already placed in the target
                        // table and is shared by both passes. With one row in RowsValues it starts
                        // at 0, so the first new entry fills that row without an insert, and each
                        // later entry inserts one row.
                        int toTableDataCountIndex = tableTarget.RowsValues.Count - 1;

                        // Cộng dồn số tiền vào dòng tương ứng nếu đã có, nếu chưa có thì thêm dòng mới với phần chênh lệch so với lần trước
                        foreach (var tableSrc in tableSrcs)
                        {
                            // The inner try lets one failing source table, for example one lacking
                            // a Tinh or Huyen header cell, log its error while the loop goes on
                            // with the next table.
                            try
                            {
                                int tableSrc_startRowIndex = tableSrc.Location.DataLocationTemplateRowStart;
                                // Header static cells are found by PathLocation. The cell under
                                // PATH_MCT_TO_KHAI_DIEU_CHINH holds the amount being compared, and
                                // a table without it is skipped just below.
                                var cellMCTToKhaiDieuChinh = tableSrc.Header.StaticCells.FirstOrDefault(c => c.CellTemplate.PathLocation.Equals(HTKKConstsXML.PATH_MCT_TO_KHAI_DIEU_CHINH));
                                int cellMCTToKhaiDieuChinhIndex = tableSrc.Header.StaticCells.FindIndex(c => c.CellTemplate.PathLocation.Equals(HTKKConstsXML.PATH_MCT_TO_KHAI_DIEU_CHINH));
                                // The tax-code cell is looked up only when MSTPath was given.
                                // Otherwise cellMaThueKu and maThue stay null, and the optional
                                // key entry is left out of matching.
                                var cellMaThueKu = string.IsNullOrEmpty(SA6_mstpath) ? null : tableSrc.Header.StaticCells.FirstOrDefault(c => c.CellTemplate.PathLocation.Equals(SA6_mstpath));
                                int cellMaThueKuIndex = string.IsNullOrEmpty(SA6_mstpath) ? -1 : tableSrc.Header.StaticCells.FindIndex(c => c.CellTemplate.PathLocation.Equals(SA6_mstpath));
                                var cellMaTCT = tableSrc.Header.StaticCells.FirstOrDefault(c => c.CellTemplate.PathLocation.Equals(SA6_maTCTPath));
                                int cellMaTCTIndex = tableSrc.Header.StaticCells.FindIndex(c => c.CellTemplate.PathLocation.Equals(SA6_maTCTPath));
                                var cellTenTinh = tableSrc.Header.StaticCells.FirstOrDefault(c => c.CellTemplate.PathLocation.Equals(SA6_tenTinhPath));
                                int cellTenTinhIndex = tableSrc.Header.StaticCells.FindIndex(c => c.CellTemplate.PathLocation.Equals(SA6_tenTinhPath));
                                var cellMaTinh = tableSrc.Header.StaticCells.FirstOrDefault(c => c.CellTemplate.PathLocation.Equals(SA6_maTinhPath));
                                int cellMaTinhIndex = tableSrc.Header.StaticCells.FindIndex(c => c.CellTemplate.PathLocation.Equals(SA6_maTinhPath));
                                var cellTenHuyen = tableSrc.Header.StaticCells.FirstOrDefault(c => c.CellTemplate.PathLocation.Equals(SA6_tenHuyenPath));
                                int cellTenHuyenIndex = tableSrc.Header.StaticCells.FindIndex(c => c.CellTemplate.PathLocation.Equals(SA6_tenHuyenPath));
                                var cellMaHuyen = tableSrc.Header.StaticCells.FirstOrDefault(c => c.CellTemplate.PathLocation.Equals(SA6_maHuyenPath));
                                int cellMaHuyenIndex = tableSrc.Header.StaticCells.FindIndex(c => c.CellTemplate.PathLocation.Equals(SA6_maHuyenPath));
                                var cellTenCQTCapCuc = tableSrc.Header.StaticCells.FirstOrDefault(c => c.CellTemplate.PathLocation.Equals(SA6_tenCQTCapCucPath));
                                int cellTenCQTCapCucIndex = tableSrc.Header.StaticCells.FindIndex(c => c.CellTemplate.PathLocation.Equals(SA6_tenCQTCapCucPath));
                                var cellMaCQTCapCuc = tableSrc.Header.StaticCells.FirstOrDefault(c => c.CellTemplate.PathLocation.Equals(SA6_maCQTCapCucPath));
                                int cellMaCQTCapCucIndex = tableSrc.Header.StaticCells.FindIndex(c => c.CellTemplate.PathLocation.Equals(SA6_maCQTCapCucPath));
                                var cellTenCQTChiCuc = tableSrc.Header.StaticCells.FirstOrDefault(c => c.CellTemplate.PathLocation.Equals(SA6_tenCQTChiCucPath));
                                int cellTenCQTChiCucIndex = tableSrc.Header.StaticCells.FindIndex(c => c.CellTemplate.PathLocation.Equals(SA6_tenCQTChiCucPath));
                                var cellMaCQTChiCuc = tableSrc.Header.StaticCells.FirstOrDefault(c => c.CellTemplate.PathLocation.Equals(SA6_maCQTChiCucPath));
                                int cellMaCQTChiCucIndex = tableSrc.Header.StaticCells.FindIndex(c => c.CellTemplate.PathLocation.Equals(SA6_maCQTChiCucPath));

                                if (cellMCTToKhaiDieuChinh == null)
                                {
                                    continue;
                                }
                                ICellType cellType = svTarget.Cells[0, 0].CellType;

                                List<int> sourceColsIndex = new List<int>();
                                sourceColsIndex.Add(cellMaTCT.CellTemplate.ColIndex);
                                if (cellMaThueKu != null)
                                    sourceColsIndex.Add(cellMaThueKu.CellTemplate.ColIndex);
                                sourceColsIndex.Add(cellMaTinh.CellTemplate.ColIndex);
                                sourceColsIndex.Add(cellMaHuyen.CellTemplate.ColIndex);
                                sourceColsIndex.Add(cellMaCQTCapCuc.CellTemplate.ColIndex);
                                sourceColsIndex.Add(cellMaCQTChiCuc.CellTemplate.ColIndex);
                                if (svSrc != null)
                                {
                                    // Template RowIndex and ColIndex are 1-based, hence the -1 on
                                    // each read. The MCT code is taken from the live spread cell
                                    // rather than from the header's stored value.
                                    var srcTKMCT = cellMaTCT != null ? Convert.ToString(svSrc.Cells[cellMaTCT.CellTemplate.RowIndex - 1, cellMaTCT.CellTemplate.ColIndex - 1].Value) : "";
                                    // A code for which GetTenTieuMucTuMa gives no name is not
                                    // processed further. The name later fills both the name column
                                    // and the combined "code - name" text.
                                    var tenMCT = GetTenTieuMucTuMa(srcTKMCT);
                                    if (tenMCT != null && !string.IsNullOrEmpty(tenMCT.ToString()))
                                    {
                                        // This is the current amount for the table. A null cell
                                        // value converts to 0, while text that is not a number
                                        // throws and is logged by the per-table catch.
                                        double tienThuKuLienQuanMCT = Convert.ToDouble(svSrc.Cells[cellMCTToKhaiDieuChinh.CellTemplate.RowIndex - 1, cellMCTToKhaiDieuChinh.CellTemplate.ColIndex - 1].Value);// tìm tiền thu cũ liên quan MCT
                                        object maThue = cellMaThueKu == null ? null : svSrc.Cells[cellMaThueKu.CellTemplate.RowIndex - 1, cellMaThueKu.CellTemplate.ColIndex - 1].Value;
                                        object tenTinh = svSrc.Cells[cellTenTinh.CellTemplate.RowIndex - 1, cellTenTinh.CellTemplate.ColIndex - 1].Value;
                                        object tenHuyen = svSrc.Cells[cellTenHuyen.CellTemplate.RowIndex - 1, cellTenHuyen.CellTemplate.ColIndex - 1].Value;
                                        object tenCQTCapCuc = svSrc.Cells[cellTenCQTCapCuc.CellTemplate.RowIndex - 1, cellTenCQTCapCuc.CellTemplate.ColIndex - 1].Value;
                                        object tenCQTChiCuc = svSrc.Cells[cellTenCQTChiCuc.CellTemplate.RowIndex - 1, cellTenCQTChiCuc.CellTemplate.ColIndex - 1].Value;
                                        object maTinh = svSrc.Cells[cellMaTinh.CellTemplate.RowIndex - 1, cellMaTinh.CellTemplate.ColIndex - 1].Value;
                                        object maHuyen = svSrc.Cells[cellMaHuyen.CellTemplate.RowIndex - 1, cellMaHuyen.CellTemplate.ColIndex - 1].Value;
                                        object maCQTCapCuc = svSrc.Cells[cellMaCQTCapCuc.CellTemplate.RowIndex - 1, cellMaCQTCapCuc.CellTemplate.ColIndex - 1].Value;
                                        object maCQTChiCuc = svSrc.Cells[cellMaCQTChiCuc.CellTemplate.RowIndex - 1, cellMaCQTChiCuc.CellTemplate.ColIndex - 1].Value;

                                        // All four name cells must hold a value; if any is null
                                        // the table adds nothing, even when its amount changed.
                                        // Null code values are still allowed and are written as
                                        // empty strings later.
                                        if (tenTinh == null || tenHuyen == null || tenCQTCapCuc == null || tenCQTChiCuc == null)
                                        {
                                            continue;
                                        }
                                        // The three lists are parallel and follow the same order:
                                        // MCT, optional tax code, MaTinh, MaHuyen, MaCQTCapCuc,
                                        // MaCQTChiCuc. sourceCompareColsIndex names target
                                        // columns, sourceCompareColValues names header paths for
                                        // the LanTruoc lookup, and sourceCompareCols holds the
                                        // live values. The target columns are exactly where the
                                        // new-row writer below stores these codes, so a row
                                        // written here is found again by the same key.
                                        List<int> sourceCompareColsIndex = new List<int>();//cột làm bộ so khớp
                                        sourceCompareColsIndex.Add(ma_chi_tieu_as400);
                                        // The tax-code entry is added to all three lists or to
                                        // none, which keeps them the same length: five entries
                                        // when maThue is null, six otherwise.
                                        if (maThue != null)
                                            sourceCompareColsIndex.Add(hang_hoa_dich_vu_ke_khai);
                                        sourceCompareColsIndex.Add(so_tien_truy_thu_PT);
                                        sourceCompareColsIndex.Add(so_tien_khau_tru_PT);
                                        sourceCompareColsIndex.Add(so_con_phải_thu_phat_tru_PT);
                                        sourceCompareColsIndex.Add(SA7_so_con_phai_thu_PT_theo_tinh);
                                        List<string> sourceCompareColValues = new List<string>();//gia tri so khớp
                                        sourceCompareColValues.Add(SA6_maTCTPath);
                                        if (maThue != null)
                                            sourceCompareColValues.Add(SA6_mstpath);
                                        sourceCompareColValues.Add(SA6_maTinhPath);
                                        sourceCompareColValues.Add(SA6_maHuyenPath);
                                        sourceCompareColValues.Add(SA6_maCQTCapCucPath);
                                        sourceCompareColValues.Add(SA6_maCQTChiCucPath);
                                        List<string> sourceCompareCols = new List<string>();//các cột cần so khớp
                                        sourceCompareCols.Add(srcTKMCT == null ? "" : srcTKMCT.ToString());
                                        if (maThue != null)
                                            sourceCompareCols.Add(maThue.ToString());
                                        sourceCompareCols.Add(maTinh == null ? "" : maTinh.ToString());
                                        sourceCompareCols.Add(maHuyen == null ? "" : maHuyen.ToString());
                                        sourceCompareCols.Add(maCQTCapCuc == null ? "" : maCQTCapCuc.ToString());
                                        sourceCompareCols.Add(maCQTChiCuc == null ? "" : maCQTChiCuc.ToString());
                                        // GetTableByHeader looks for the LanTruoc table with the
                                        // same header values. When none is found the LanTruoc
                                        // amount stays 0, so the whole current amount counts as
                                        // new.
                                        var tableTemp = GeneralFunctions.GetTableByHeader(tableInfosLanTruoc, sourceCompareColValues, sourceCompareCols);
                                        double sotienThuKuLienQuanMCT = 0;
                                        if (tableTemp != null)
                                        {
                                            var cellMCTToKhaiDieuChinhCu = tableTemp.Header.StaticCells.FirstOrDefault(c => c.CellTemplate.PathLocation.Equals(cellMCTToKhaiDieuChinh.CellTemplate.PathLocation));
                                            if (cellMCTToKhaiDieuChinhCu != null)
                                            {
                                                // FormatValueLanTruocStatic is given the current
                                                // cell along with the stored LanTruoc text before
                                                // that text is parsed. An empty result keeps the
                                                // LanTruoc amount at 0.
                                                var val = FormatValueLanTruocStatic(cellMCTToKhaiDieuChinh, cellMCTToKhaiDieuChinhCu.Value);
                                                if (!string.IsNullOrEmpty(val))
                                                    sotienThuKuLienQuanMCT = Convert.ToDouble(val);
                                            }
                                        }
                                        // Matching rows come back as numbers that the code treats
                                        // as 1-based, hence existTarget[0] - 1. Only the first
                                        // match is updated when several rows share a key.
                                        var existTarget = GeneralFunctions.GetRowIndexInSViewByCompares(svTarget, tableTarget, sourceCompareColsIndex, sourceCompareCols);

                                        if (existTarget.Count > 0)
                                        {
                                            // For an existing row, the full current amount is
                                            // added to the so_phat_cham_nop column, not the change
                                            // from LanTruoc, and a blank cell is replaced by the
                                            // amount. For example, a row holding 200 with a
                                            // current amount of 300 ends at 500.
                                            var valTemp = svTarget.Cells[existTarget[0] - 1, so_phat_cham_nop - 1].Value;
                                            svTarget.Cells[existTarget[0] - 1, so_phat_cham_nop - 1].Value = (valTemp != null && !string.IsNullOrEmpty(valTemp.ToString().Trim())) ? (Convert.ToDouble(valTemp) + tienThuKuLienQuanMCT) : tienThuKuLienQuanMCT;
                                        }
                                        else
                                        {
                                            // With no matching row and no change since LanTruoc,
                                            // nothing is written: LanTruoc 500 against current 500
                                            // is skipped. A key with no LanTruoc table compares 0
                                            // with the current amount, so it is added unless that
                                            // amount is 0.
                                            if (sotienThuKuLienQuanMCT == tienThuKuLienQuanMCT)
                                            {
                                                continue;
                                            }
                                            // Counter 0 reuses the existing first row. Each later
                                            // entry first calls InsertTableRow with
                                            // targetTableStartRowIndex + k - 1, the same number
                                            // the cell writes below use as their zero-based row.
                                            if (toTableDataCountIndex > 0)
                                            {
                                                WinSpreadProcess.InsertTableRow(svTarget, targetTableStartRowIndex + toTableDataCountIndex - 1, -1, targetTableStartRowIndex + toTableDataCountIndex - 1, -1, -1, tgtSheetInfoKhauTru_KHBS, toTableIndex);
                                            }
                                            // ThongTinThemChoKHBSMoi is given the row as
                                            // targetTableStartRowIndex + k, with no -1. It also
                                            // receives the noi_dung_dieu_chinh, nguyen_nhan_giam
                                            // and giam_khac columns, sheetName and loaiThue, and
                                            // it runs before the key cells are filled.
                                            ThongTinThemChoKHBSMoi(svTarget, targetTableStartRowIndex + toTableDataCountIndex, noi_dung_dieu_chinh, sheetIndex, nguyen_nhan_giam, sheetName, giam_khac, loaiThue);
                                            // The new row repeats the key: the combined code and
                                            // name, the MCT code and name, the tax code, then a
                                            // name and code pair each for Tinh, Huyen, CQTCapCuc
                                            // and CQTChiCuc. Later tables with the same key then
                                            // match this row and add into it.
                                            svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, ten_tep - 1].Value = GeneralFunctions.FormatKey2(srcTKMCT, tenMCT.ToString(), " - ");
                                            svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, ma_chi_tieu_as400 - 1].Value = srcTKMCT;
                                            svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, noi_dung_as400 - 1].Value = tenMCT;
                                            svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, hang_hoa_dich_vu_ke_khai - 1].Value = maThue;
                                            // The tax code goes into two cells:
                                            // hang_hoa_dich_vu_ke_khai, which key matching reads,
                                            // and so_QDPB_HMDD. A null maThue leaves both as null.
                                            svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, so_QDPB_HMDD - 1].Value = maThue;
                                            // Null names and codes are written as empty strings so
                                            // the row cells hold text.
                                            svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, so_TK_to_khai_tam_nghi - 1].Value = tenTinh != null ? tenTinh : "";
                                            svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, so_tien_truy_thu_PT - 1].Value = maTinh != null ? maTinh : "";
                                            svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, so_tien_truy_thu_NT - 1].Value = tenHuyen != null ? tenHuyen : "";
                                            svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, so_tien_khau_tru_PT - 1].Value = maHuyen != null ? maHuyen : "";
                                            svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, so_tien_khau_tru_NT - 1].Value = tenCQTCapCuc != null ? tenCQTCapCuc : "";
                                            svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, so_con_phải_thu_phat_tru_PT - 1].Value = maCQTCapCuc != null ? maCQTCapCuc : "";
                                            svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, dinh_khoan - 1].Value = tenCQTChiCuc != null ? tenCQTChiCuc : "";
                                            svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, SA7_so_con_phai_thu_PT_theo_tinh - 1].Value = maCQTChiCuc != null ? maCQTChiCuc : "";

                                            // The new row carries current minus LanTruoc. LanTruoc
                                            // 500 and current 800 give 300; current 200 gives
                                            // -300.
                                            svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, so_phat_cham_nop - 1].Value = tienThuKuLienQuanMCT - sotienThuKuLienQuanMCT;
                                            // The counter rises only after a row is written, so
                                            // the next entry from either pass goes directly below
                                            // this one.
                                            toTableDataCountIndex++;
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // The error is logged under this method's name and the loop
                                // continues with the next source table; rows already written stay
                                // in place.
                                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                            }
                        }

                        // Các dòng của lần trước không còn ở lần này thì thêm dòng giảm tương ứng
                        if (tableInfosLanTruoc != null && tableInfosLanTruoc.Count > 0)
                        {
                            // The second pass walks the kept LanTruoc tables and writes a row with
                            // the negated LanTruoc amount for each key that has no target row
                            // after the first pass and whose live amount differs.
                            foreach (var item in tableInfosLanTruoc)
                            {
                                var tableSrc = item;
                                try
                                {

                                    // Values in this pass come from the stored header cell values
                                    // of the LanTruoc table, not from the spread, and a missing
                                    // cell reads as an empty string.
                                    if (tableSrc != null && tableSrc.Header != null && tableSrc.Header.StaticCells != null && tableSrc.Header.StaticCells.Count > 0)
                                    {
                                        var cellMCTLanTruoc = tableSrc.Header.StaticCells.FirstOrDefault(c => c.CellTemplate.PathLocation.Equals(HTKKConstsXML.PATH_MCT_TO_KHAI_DIEU_CHINH));
                                        var cellMCT = tableSrc.Header.StaticCells.FirstOrDefault(c => c.CellTemplate.PathLocation.Equals(SA6_maTCTPath));
                                        var cellMaThue2 = string.IsNullOrEmpty(SA6_mstpath) ? null : tableSrc.Header.StaticCells.FirstOrDefault(c => c.CellTemplate.PathLocation.Equals(SA6_mstpath));
                                        var cell1 = tableSrc.Header.StaticCells.FirstOrDefault(c => c.CellTemplate.PathLocation.Equals(SA6_tenTinhPath));
                                        var cell2 = tableSrc.Header.StaticCells.FirstOrDefault(c => c.CellTemplate.PathLocation.Equals(SA6_maTinhPath));
                                        var cell3 = tableSrc.Header.StaticCells.FirstOrDefault(c => c.CellTemplate.PathLocation.Equals(SA6_tenHuyenPath));
                                        var cell4 = tableSrc.Header.StaticCells.FirstOrDefault(c => c.CellTemplate.PathLocation.Equals(SA6_maHuyenPath));
                                        var cell5 = tableSrc.Header.StaticCells.FirstOrDefault(c => c.CellTemplate.PathLocation.Equals(SA6_tenCQTCapCucPath));
                                        var cell6 = tableSrc.Header.StaticCells.FirstOrDefault(c => c.CellTemplate.PathLocation.Equals(SA6_maCQTCapCucPath));
                                        var cell7 = tableSrc.Header.StaticCells.FirstOrDefault(c => c.CellTemplate.PathLocation.Equals(SA6_tenCQTChiCucPath));
                                        var cell8 = tableSrc.Header.StaticCells.FirstOrDefault(c => c.CellTemplate.PathLocation.Equals(SA6_maCQTChiCucPath));

                                        var cVal1 = cellMCTLanTruoc == null ? "" : cellMCTLanTruoc.Value;
                                        var cVal2 = cellMCT == null ? "" : cellMCT.Value;
                                        var cVal3 = cellMaThue2 == null ? "" : cellMaThue2.Value;
                                        var cVal4 = cell1 == null ? "" : cell1.Value;
                                        var cVal5 = cell2 == null ? "" : cell2.Value;
                                        var cVal6 = cell3 == null ? "" : cell3.Value;
                                        var cVal7 = cell4 == null ? "" : cell4.Value;
                                        var cVal8 = cell5 == null ? "" : cell5.Value;
                                        var cVal9 = cell6 == null ? "" : cell6.Value;
                                        var cVal10 = cell7 == null ? "" : cell7.Value;
                                        var cVal11 = cell8 == null ? "" : cell8.Value;

                                        // A LanTruoc table with no MCT code, or with any of the
                                        // four names blank after trimming, is skipped.
                                        if (string.IsNullOrEmpty(cVal2))
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            if (string.IsNullOrEmpty(cVal4.Trim()) || string.IsNullOrEmpty(cVal6.Trim()) || string.IsNullOrEmpty(cVal8.Trim()) || string.IsNullOrEmpty(cVal10.Trim()))
                                            {
                                                continue;
                                            }
                                        }
                                        string tenMCT = GetTenTieuMucTuMa(cVal2);
                                        double sotienThuMCTCu = 0;
                                        // The LanTruoc amount is parsed as stored, without the
                                        // FormatValueLanTruocStatic step used in the first pass;
                                        // an empty value gives 0.
                                        if (!string.IsNullOrEmpty(cVal1))
                                            sotienThuMCTCu = Convert.ToDouble(cVal1);

                                        // These are the same parallel key lists as in the first
                                        // pass, with the tax code included only when the LanTruoc
                                        // table has a non-empty one. Because the values come from
                                        // the stored header, a key matches a first-pass row only
                                        // if the stored and live codes are the same text.
                                        List<int> sourceColsIndex = new List<int>();//cột làm bộ so khớp
                                        sourceColsIndex.Add(ma_chi_tieu_as400);
                                        if (!string.IsNullOrEmpty(cVal3))
                                            sourceColsIndex.Add(hang_hoa_dich_vu_ke_khai);
                                        sourceColsIndex.Add(so_tien_truy_thu_PT);
                                        sourceColsIndex.Add(so_tien_khau_tru_PT);
                                        sourceColsIndex.Add(so_con_phải_thu_phat_tru_PT);
                                        sourceColsIndex.Add(SA7_so_con_phai_thu_PT_theo_tinh);
                                        List<string> sourceCompareColValues = new List<string>();//gia tri so khớp
                                        sourceCompareColValues.Add(SA6_maTCTPath);
                                        if (!string.IsNullOrEmpty(cVal3))
                                            sourceCompareColValues.Add(SA6_mstpath);
                                        sourceCompareColValues.Add(SA6_maTinhPath);
                                        sourceCompareColValues.Add(SA6_maHuyenPath);
                                        sourceCompareColValues.Add(SA6_maCQTCapCucPath);
                                        sourceCompareColValues.Add(SA6_maCQTChiCucPath);
                                        List<string> sourceCompareCols = new List<string>();//các cột cần so khớp
                                        sourceCompareCols.Add(cVal2);
                                        if (!string.IsNullOrEmpty(cVal3))
                                            sourceCompareCols.Add(cVal3);
                                        sourceCompareCols.Add(cVal5);
                                        sourceCompareCols.Add(cVal7);
                                        sourceCompareCols.Add(cVal9);
                                        sourceCompareCols.Add(cVal11);

                                        // The search covers rows added by the first pass as well
                                        // as rows that were already in the table.
                                        var existTarget = GeneralFunctions.GetRowIndexInSViewByCompares(svTarget, tableTarget, sourceColsIndex, sourceCompareCols);

                                        // A key that already has a target row is covered, so no
                                        // decrease row is written for it.
                                        if (existTarget.Count > 0)
                                        {
                                            continue;
                                        }

                                        //Nếu không có lần trươc thì tự tạo
                                        double sotienThuMCTHienTai = 0;
                                        if (svSrc != null)
                                        {
                                            // DetectIndexTableHeaderBySview looks for a live
                                            // source table with the same key and the LanTruoc
                                            // table's TablePath. If none is found the key is
                                            // skipped. If one is found, its amount is read from
                                            // the live cell whose path matches the LanTruoc amount
                                            // cell.
                                            var tableSrcHientai = DetectIndexTableHeaderBySview(svSrc, tableSrcs, sourceCompareColValues, sourceCompareCols, tableSrc.TablePath);
                                            if (tableSrcHientai != null)
                                            {
                                                var cellMCTToKhaiCu = tableSrcHientai.Header.StaticCells.FirstOrDefault(c => c.CellTemplate.PathLocation.Equals(cellMCTLanTruoc.CellTemplate.PathLocation));// ve tiều mục điều chỉnh
                                                // A null cell value converts to 0 here as well,
                                                // which counts as a change against a non-zero
                                                // LanTruoc amount.
                                                sotienThuMCTHienTai = Convert.ToDouble(svSrc.Cells[cellMCTToKhaiCu.CellTemplate.RowIndex - 1, cellMCTToKhaiCu.CellTemplate.ColIndex - 1].Value);
                                            }
                                            else
                                            {
                                                continue;
                                            }
                                            // Equal amounts mean no change and nothing is written.
                                            // Only when svSrc is null does the code reach the
                                            // writer without this check.
                                            if (sotienThuMCTCu == sotienThuMCTHienTai)
                                            {
                                                continue;
                                            }

                                        }

                                        // Placement follows the same counter rule as the first
                                        // pass, so decrease rows come after every row added there.
                                        if (toTableDataCountIndex > 0)
                                        {
                                            WinSpreadProcess.InsertTableRow(svTarget, targetTableStartRowIndex + toTableDataCountIndex - 1, -1, targetTableStartRowIndex + toTableDataCountIndex - 1, -1, -1, tgtSheetInfoKhauTru_KHBS, toTableIndex);
                                        }
                                        // The row is filled from the stored LanTruoc values in the
                                        // same columns as a first-pass row, so it can be matched
                                        // by the same key.
                                        ThongTinThemChoKHBSMoi(svTarget, targetTableStartRowIndex + toTableDataCountIndex, noi_dung_dieu_chinh, sheetIndex, nguyen_nhan_giam, sheetName, giam_khac, loaiThue);
                                        svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, ten_tep - 1].Value = GeneralFunctions.FormatKey2(cVal2, tenMCT, " - ");
                                        svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, noi_dung_as400 - 1].Value = tenMCT;
                                        svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, ma_chi_tieu_as400 - 1].Value = cVal2;
                                        svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, hang_hoa_dich_vu_ke_khai - 1].Value = cVal3;
                                        svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, so_QDPB_HMDD - 1].Value = cVal3;
                                        svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, so_TK_to_khai_tam_nghi - 1].Value = cVal4;
                                        svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, so_tien_truy_thu_PT - 1].Value = cVal5;
                                        svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, so_tien_truy_thu_NT - 1].Value = cVal6;
                                        svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, so_tien_khau_tru_PT - 1].Value = cVal7;
                                        svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, so_tien_khau_tru_NT - 1].Value = cVal8;
                                        svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, so_con_phải_thu_phat_tru_PT - 1].Value = cVal9;
                                        svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, dinh_khoan - 1].Value = cVal10;
                                        svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, SA7_so_con_phai_thu_PT_theo_tinh - 1].Value = cVal11;

                                        // The amount is the negated LanTruoc amount, not the
                                        // difference from the current amount: LanTruoc 500 gives
                                        // -500 whatever the live value is.
                                        svTarget.Cells[targetTableStartRowIndex + toTableDataCountIndex - 1, so_phat_cham_nop - 1].Value = (-1) * sotienThuMCTCu;
                                        toTableDataCountIndex++;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failing LanTruoc table is logged and the remaining
                                    // LanTruoc tables are still processed.
                                    HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                                }
                            }
                        }

                        // Reindexing runs once, after both passes, over the whole target sheet
                        // info, and it runs even when neither pass wrote a row.
                        GeneralFunctions.fpSpReindexingSheetTemplate(svTarget, WinSettings.ToKhaiInfo.SheetInfos[stdProcessGhi_ToKhaiKhauTru_KHBS]);

                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and the method returns. Rows already written or inserted in
                // svTarget are not undone, and reindexing is skipped if the error came before it.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
