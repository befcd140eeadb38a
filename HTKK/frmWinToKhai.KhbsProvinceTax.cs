/*
 * Builds rows in a KHBS table for one sheet by comparing, key by key, the amounts now entered on
 * that sheet with the amounts in the previously read version of it. A row is appended to a table
 * on the second-to-last sheet for each key whose totals differ. The first pass walks the current
 * sheet's rows. The second pass walks the previous version's rows, so keys no longer on the sheet
 * also get a row. A key is made of the maTieuMuc code, an optional MST, the maTinh, maHuyen,
 * maCQTCapCuc and maCQTChiCuc codes and an optional prefix value, and a key already in the target
 * table is not added again. Key columns are located through path attributes of the mapping node,
 * and the target sheet is reindexed after both passes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Linq;
using FarPoint.Excel;





using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Business;

using System.Linq.Expressions;



namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// Does nothing unless the mapping node's SheetIndex equals sheetIndexToDieuChinh. mapCt
        /// supplies the paths that locate each key column, and toTableIndex picks the table that
        /// receives the rows. Every exception is logged, not rethrown, so the caller never sees a
        /// failure.
        /// </summary>
        private void CollectionDetailSoThuePhaiNopTungTinh_01_KHBS(XmlNode mapCt, int sheetIndexToDieuChinh, int toTableIndex)
        {
            // The target sheet is chosen by position: with five sheet infos it is index 3. Both
            // the sheet info and the spread sheet view at this index are used, so the two
            // collections must stay in the same order.
            int indexOfTB_ToKhai_KHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;

            HTKKCMCSheetInfo sheetInfo1 = WinSettings.ToKhaiInfo.SheetInfos[indexOfTB_ToKhai_KHBS];

            // Each variable holds the index of the letter passed in its call, not of the letter in
            // its name: colAP is column BA, colAC is column M, colAX is column AF. Every Cells
            // access below subtracts 1 from these values.
            int colG = HTKKFile.ColumnLettersToIndex("B");
            int colJ = HTKKFile.ColumnLettersToIndex("E");
            int colAP = HTKKFile.ColumnLettersToIndex("BA");
            int colAR = HTKKFile.ColumnLettersToIndex("BC");

            int colAC = HTKKFile.ColumnLettersToIndex("M");
            int colAS = HTKKFile.ColumnLettersToIndex("BB");
            int colAH = HTKKFile.ColumnLettersToIndex("P");
            int colAQ = HTKKFile.ColumnLettersToIndex("AO");
            int colAK = HTKKFile.ColumnLettersToIndex("T");
            int colAT = HTKKFile.ColumnLettersToIndex("AP");
            int colAN = HTKKFile.ColumnLettersToIndex("X");
            int colAU = HTKKFile.ColumnLettersToIndex("AQ");
            int colAE = HTKKFile.ColumnLettersToIndex("AB");
            int colAY = HTKKFile.ColumnLettersToIndex("AR");
            int colAX = HTKKFile.ColumnLettersToIndex("AF");
            int colBG = HTKKFile.ColumnLettersToIndex("AU");

            // colBK, colBN and colBC (columns AU, AV, AW) are only handed to
            // ThongTinThemChoKHBSMoi. colAA (column BD) receives the prefix value and is a key
            // column when PrefixPath is set.
            int colBK = HTKKFile.ColumnLettersToIndex("AU");
            int colBN = HTKKFile.ColumnLettersToIndex("AV");
            int colBC = HTKKFile.ColumnLettersToIndex("AW");
            int colAA = HTKKFile.ColumnLettersToIndex("BD");

            try
            {
                // Missing attributes fall back to -1 or an empty string. With SheetIndex absent,
                // the method does nothing unless the caller also passes -1.
                int sheetIndex = mapCt.Attributes["SheetIndex"] == null ? -1 : Convert.ToInt32(mapCt.Attributes["SheetIndex"].Value);
                string sheetName = mapCt.Attributes["SheetName"] == null ? "" : mapCt.Attributes["SheetName"].Value.ToString().Trim();

                string tablePath = mapCt.Attributes["TablePath"] == null ? "" : mapCt.Attributes["TablePath"].Value.ToString().Trim();
                string mct = mapCt.Attributes["MCT"] == null ? "" : mapCt.Attributes["MCT"].Value.ToString().Trim();
                string MCTPath = mapCt.Attributes["MCTPath"] == null ? "" : mapCt.Attributes["MCTPath"].Value.ToString().Trim();
                string maTCTPath = mapCt.Attributes["MaTCTPath"] == null ? "" : mapCt.Attributes["MaTCTPath"].Value.ToString().Trim();
                string MSTPath = mapCt.Attributes["MSTPath"] == null ? "" : mapCt.Attributes["MSTPath"].Value.ToString().Trim();
                string tenTinhPath = mapCt.Attributes["TenTinhPath"] == null ? "" : mapCt.Attributes["TenTinhPath"].Value.ToString().Trim();
                string maTinhPath = mapCt.Attributes["MaTinhPath"] == null ? "" : mapCt.Attributes["MaTinhPath"].Value.ToString().Trim();
                string tenHuyenPath = mapCt.Attributes["TenHuyenPath"] == null ? "" : mapCt.Attributes["TenHuyenPath"].Value.ToString().Trim();
                string maHuyenPath = mapCt.Attributes["MaHuyenPath"] == null ? "" : mapCt.Attributes["MaHuyenPath"].Value.ToString().Trim();
                string tenCQTCapCucPath = mapCt.Attributes["TenCQTCapCucPath"] == null ? "" : mapCt.Attributes["TenCQTCapCucPath"].Value.ToString().Trim();
                string maCQTCapCucPath = mapCt.Attributes["MaCQTCapCucPath"] == null ? "" : mapCt.Attributes["MaCQTCapCucPath"].Value.ToString().Trim();
                string tenCQTChiCucPath = mapCt.Attributes["TenCQTChiCucPath"] == null ? "" : mapCt.Attributes["TenCQTChiCucPath"].Value.ToString().Trim();
                string maCQTChiCucPath = mapCt.Attributes["MaCQTChiCucPath"] == null ? "" : mapCt.Attributes["MaCQTChiCucPath"].Value.ToString().Trim();
                string loaiThue = mapCt.Attributes["LoaiThue"] == null ? "" : mapCt.Attributes["LoaiThue"].Value.Trim();
                // SuaPhanBo is read from the _mapMct field, not from mapCt. It sets how strict the
                // name checks are in both passes: an empty value needs all four name cells, "1"
                // needs only the CQTCapCuc name, and any other value needs none.
                string suaPhanBo = _mapMct != null && _mapMct.Attributes["SuaPhanBo"] != null ? _mapMct.Attributes["SuaPhanBo"].Value : "";
                string prefixPath = mapCt.Attributes["PrefixPath"] == null ? "" : mapCt.Attributes["PrefixPath"].Value.Trim();

                // All work happens inside this branch. Calls for other sheets reach the end with
                // no effect.
                if (sheetIndex == sheetIndexToDieuChinh)
                {
                    #region Sheet đang xét

                    #region 1. So luong ke khai bao sung phai khac 0 hoac so sanh voi td bo sung

                    // Holds the previous version of the same sheet. When it is null, every
                    // previous total counts as 0 and the second pass is skipped.
                    HTKKCMCSheetInfo sheetInfo0 = WinFnProcess.ReadSheet_LanTruoc(sheetIndex);

                    FarPoint.Win.Spread.SheetView sheetView1 = winFpSpread.Sheets[(indexOfTB_ToKhai_KHBS)];
                    HTKKCMCTableInfo table1 = WinSettings.ToKhaiInfo.SheetInfos[indexOfTB_ToKhai_KHBS].Tables[toTableIndex];

                    // rowDataMaxIndex starts as the target table's row count minus one and grows
                    // by one per appended row. Together with startRowTableData, it fixes where the
                    // next row is written.
                    int startRowTableData = table1.Location.DataLocationTemplateRowStart;
                    int rowDataMaxIndex = table1.RowsValues.Count - 1;

                    // spview is null when the sheet has no sheet info. Then the first pass skips
                    // every row, and the second pass takes the current total as 0.
                    FarPoint.Win.Spread.SheetView spview = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex] == null ? null : winFpSpread.Sheets[sheetIndex];
                    // Only tables whose DataLocationType is "0" take part. This list is both
                    // walked here and summed by TinhSumColMultiTableInSview.
                    List<HTKKCMCTableInfo> sinfos = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex] == null ? new List<HTKKCMCTableInfo>() : WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables.Where(x => x.Location.DataLocationType == "0").ToList();

                    foreach (HTKKCMCTableInfo table in sinfos)
                    {
                        int startRow = table.Location.DataLocationTemplateRowStart;

                        //cot ma tieu muc
                        HTKKCMCTableCellInfo staticCellMa = table.RowsInfo.Cells.FirstOrDefault(x => x.CellTemplate.ColIndex == 2);

                        var indexMa = table.RowsInfo.Cells.FindIndex(x => x.CellTemplate.ColIndex == 2);

                        // The MST column is looked up only when MSTPath is set, and through
                        // GetInfoFromPath224. The other key columns are matched through
                        // GetStringCodeFromCellPath224.
                        HTKKCMCTableCellInfo staticCellMST = !string.IsNullOrEmpty(MSTPath) ? table.RowsInfo.Cells.FirstOrDefault(x => _mapCtCot.GetInfoFromPath224(x.PathMonHoc) == MSTPath) : null;

                        int indexMST = !string.IsNullOrEmpty(MSTPath) ? table.RowsInfo.Cells.FindIndex(x => _mapCtCot.GetInfoFromPath224(x.PathMonHoc) == MSTPath) : -1;

                        // The code sits in template column 2 and the amount in template column 6.
                        // Both are found by fixed position, not by path.
                        HTKKCMCTableCellInfo staticCellSoTien = table.RowsInfo.Cells.FirstOrDefault(x => x.CellTemplate.ColIndex == 6);
                        var indexSoTien = table.RowsInfo.Cells.FindIndex(x => x.CellTemplate.ColIndex == 6);

                        HTKKCMCTableCellInfo staticCellMaTinh = table.RowsInfo.Cells.FirstOrDefault(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == maTinhPath);
                        var indexMaTinh = table.RowsInfo.Cells.FindIndex(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == maTinhPath);

                        HTKKCMCTableCellInfo staticCellTenTinh = table.RowsInfo.Cells.FirstOrDefault(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == tenTinhPath);
                        var indexTenTinh = table.RowsInfo.Cells.FindIndex(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == tenTinhPath);

                        HTKKCMCTableCellInfo staticCellMaHuyen = table.RowsInfo.Cells.FirstOrDefault(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == maHuyenPath);
                        var indexMaHuyen = table.RowsInfo.Cells.FindIndex(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == maHuyenPath);

                        HTKKCMCTableCellInfo staticCellTenHuyen = table.RowsInfo.Cells.FirstOrDefault(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == tenHuyenPath);
                        var indexTenHuyen = table.RowsInfo.Cells.FindIndex(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == tenHuyenPath);

                        HTKKCMCTableCellInfo staticCellMaCQTCapCuc = table.RowsInfo.Cells.FirstOrDefault(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == maCQTCapCucPath);
                        var indexMaCQTCapCuc = table.RowsInfo.Cells.FindIndex(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == maCQTCapCucPath);

                        HTKKCMCTableCellInfo staticCellTenCQTCapCuc = table.RowsInfo.Cells.FirstOrDefault(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == tenCQTCapCucPath);
                        var indexTenCQTCapCuc = table.RowsInfo.Cells.FindIndex(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == tenCQTCapCucPath);

                        HTKKCMCTableCellInfo staticCellMaCQTChiCuc = table.RowsInfo.Cells.FirstOrDefault(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == maCQTChiCucPath);
                        var indexMaCQTChiCuc = table.RowsInfo.Cells.FindIndex(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == maCQTChiCucPath);

                        HTKKCMCTableCellInfo staticCellTenCQTChiCuc = table.RowsInfo.Cells.FirstOrDefault(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == tenCQTChiCucPath);
                        var indexTenCQTChiCuc = table.RowsInfo.Cells.FindIndex(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == tenCQTChiCucPath);

                        HTKKCMCTableCellInfo staticCellKyHieuCTN = table.RowsInfo.Cells.FirstOrDefault(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == prefixPath);
                        var indexKyHieuCTN = table.RowsInfo.Cells.FindIndex(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == prefixPath);

                        // A table with no column 2 has no code to key on, so the whole table is
                        // skipped.
                        if (staticCellMa == null)
                        {
                            continue;
                        }

                        FarPoint.Win.Spread.CellType.ICellType dynCell = (sheetView1.Cells[0, 0].CellType);

                        // Each row has its own try, so a failing row is logged and the loop goes
                        // on. If a path-matched name or code column is absent from this table,
                        // reading it below throws, and that row is dropped.
                        for (int rindex = 0; rindex < table.RowsValues.Count; rindex++)
                        {
                            try
                            {
                                if (spview == null)
                                {
                                    //skip
                                    continue;
                                }


                                // Rows flagged by CheckTruongHopDacBietPhanBo_01_KHBSS_InView stay
                                // out of the comparison.
                                if (CheckTruongHopDacBietPhanBo_01_KHBSS_InView(spview, sheetIndex, startRow + rindex))
                                {
                                    //skip
                                    continue;
                                }

                                // Template rows and columns are one-based while Cells is
                                // zero-based, hence the -1 on both. For startRow 5, rindex 0 and
                                // column 2, the code is read from Cells[4, 1].
                                string maTieuMuc = staticCellMa != null ? Convert.ToString(spview.Cells[startRow + rindex - 1, staticCellMa.CellTemplate.ColIndex - 1].Value) : "";

                                var ttm = GetTenTieuMucTuMa(maTieuMuc);

                                // A code that GetTenTieuMucTuMa returns null or empty for is
                                // skipped, so it never reaches the target table.
                                if (ttm == null || (ttm != null && string.IsNullOrEmpty(ttm.ToString())))
                                {
                                    //skip
                                    continue;
                                }

                                // This read only has to convert. The value is replaced below by
                                // the sum over every row with the same key.
                                double soTienPhaiBu = Convert.ToDouble(spview.Cells[startRow + rindex - 1, staticCellSoTien.CellTemplate.ColIndex - 1].Value);

                                // mst stays null when the table has no MST column, and null also
                                // keeps MST out of the key below.
                                object mst = staticCellMST != null ? spview.Cells[startRow + rindex - 1, staticCellMST.CellTemplate.ColIndex - 1].Value : null;
                                object tenTinh = spview.Cells[startRow + rindex - 1, staticCellTenTinh.CellTemplate.ColIndex - 1].Value;
                                object tenHuyen = spview.Cells[startRow + rindex - 1, staticCellTenHuyen.CellTemplate.ColIndex - 1].Value;
                                object tenCQTCapCuc = spview.Cells[startRow + rindex - 1, staticCellTenCQTCapCuc.CellTemplate.ColIndex - 1].Value;
                                object tenCQTChiCuc = spview.Cells[startRow + rindex - 1, staticCellTenCQTChiCuc.CellTemplate.ColIndex - 1].Value;

                                object maTinh = spview.Cells[startRow + rindex - 1, staticCellMaTinh.CellTemplate.ColIndex - 1].Value;
                                object maHuyen = spview.Cells[startRow + rindex - 1, staticCellMaHuyen.CellTemplate.ColIndex - 1].Value;
                                object maCQTCapCuc = spview.Cells[startRow + rindex - 1, staticCellMaCQTCapCuc.CellTemplate.ColIndex - 1].Value;
                                object maCQTChiCuc = spview.Cells[startRow + rindex - 1, staticCellMaCQTChiCuc.CellTemplate.ColIndex - 1].Value;

                                string ctnValue = "";

                                // The prefix is taken from the trimmed Text, not Value, so it is
                                // always a string. It stays "" when no cell matched PrefixPath.
                                if (staticCellKyHieuCTN != null)
                                    ctnValue = spview.Cells[startRow + rindex - 1, staticCellKyHieuCTN.CellTemplate.ColIndex - 1].Text.Trim();

                                if (string.IsNullOrEmpty(soTienPhaiBu.ToString()))
                                {
                                    //skip
                                    continue;
                                }

                                // Here a name counts as missing only when its cell Value is null;
                                // an empty string passes.
                                if (suaPhanBo == "" && (tenTinh == null || tenHuyen == null || tenCQTCapCuc == null || tenCQTChiCuc == null))
                                {
                                    //skip
                                    continue;
                                }
                                else if (suaPhanBo == "1" && tenCQTCapCuc == null)
                                {
                                    //skip
                                    continue;
                                }

                                #region convert value to strings for comparing

                                // Four parallel lists describe one key. compareCols holds the key
                                // columns on the current sheet, mapCtCols the matching columns on
                                // the target sheet, mapCtcompareValues the paths used on the
                                // previous version's tables, and compareValues the row's own
                                // values. Each list is filled in the order code, MST if present,
                                // maTinh, maHuyen, maCQTCapCuc, maCQTChiCuc, then prefix, so entry
                                // i names the same field in every list.
                                List<int> compareCols = new List<int>();
                                compareCols.Clear();

                                compareCols.Add(staticCellMa.CellTemplate.ColIndex);
                                if (mst != null)
                                    compareCols.Add(staticCellMST.CellTemplate.ColIndex);

                                compareCols.Add(staticCellMaTinh.CellTemplate.ColIndex);
                                compareCols.Add(staticCellMaHuyen.CellTemplate.ColIndex);
                                compareCols.Add(staticCellMaCQTCapCuc.CellTemplate.ColIndex);
                                compareCols.Add(staticCellMaCQTChiCuc.CellTemplate.ColIndex);

                                if (staticCellKyHieuCTN != null)
                                    compareCols.Add(staticCellKyHieuCTN.CellTemplate.ColIndex);

                                // On the target sheet the key lives in columns BA, M, AO, AP, AQ,
                                // AR and BD. These are the same columns written when a row is
                                // appended, which lets later lookups find it.
                                List<int> mapCtCols = new List<int>();
                                mapCtCols.Add(colAP);

                                if (mst != null)
                                    mapCtCols.Add(colAC);

                                mapCtCols.Add(colAQ);
                                mapCtCols.Add(colAT);
                                mapCtCols.Add(colAU);
                                mapCtCols.Add(colAY);

                                if (!string.IsNullOrEmpty(prefixPath))
                                    mapCtCols.Add(colAA);


                                List<string> mapCtcompareValues = new List<string>();

                                // The first path is MaTCTPath; MCTPath is passed separately to
                                // TinhSumColMultiTableInSinfo.
                                mapCtcompareValues.Add(maTCTPath);

                                if (mst != null)
                                    mapCtcompareValues.Add(MSTPath);

                                mapCtcompareValues.Add(maTinhPath);
                                mapCtcompareValues.Add(maHuyenPath);
                                mapCtcompareValues.Add(maCQTCapCucPath);
                                mapCtcompareValues.Add(maCQTChiCucPath);

                                if (!string.IsNullOrEmpty(prefixPath))
                                    mapCtcompareValues.Add(prefixPath);

                                List<string> compareValues = new List<string>();
                                // A null cell becomes "", so its slot is still filled and the
                                // lists stay aligned.
                                compareValues.Add(maTieuMuc != null ? maTieuMuc.ToString() : "");

                                if (mst != null)
                                    compareValues.Add(mst.ToString());

                                compareValues.Add(maTinh != null ? maTinh.ToString() : "");
                                compareValues.Add(maHuyen != null ? maHuyen.ToString() : "");
                                compareValues.Add(maCQTCapCuc != null ? maCQTCapCuc.ToString() : "");
                                compareValues.Add(maCQTChiCuc != null ? maCQTChiCuc.ToString() : "");

                                if (staticCellKyHieuCTN != null)
                                {
                                    compareValues.Add(ctnValue);
                                }
                                #endregion


                                // Sums every type-"0" row sharing this key. For example, two rows
                                // of 100 and 50 with the same code and CQT codes give 150. Each of
                                // those rows reaches this line, but the lookup below skips the key
                                // once the target table holds a row for it.
                                soTienPhaiBu = TinhSumColMultiTableInSview(spview, sinfos, compareCols, compareValues, table.TablePath, staticCellSoTien.CellTemplate.ColIndex);

                                // The previous version's total for the same key, summed over all
                                // its tables, or 0 when no previous version was read.
                                double soTienDaNop = sheetInfo0 == null ? 0 : TinhSumColMultiTableInSinfo(sheetInfo0.Tables, mapCtcompareValues, compareValues, table.TablePath, MCTPath);

                                //tinh tiep trong kh
                                var foundRows = GeneralFunctions.GetRowIndexInSViewByCompares(sheetView1, table1, mapCtCols, compareValues);

                                // A key already present in the target table is not added again.
                                // That row may come from an earlier row of this pass or from an
                                // earlier call, and existing rows are never changed here.
                                if (foundRows.Count > 0)
                                {
                                    //skip
                                    continue;
                                }

                                // Only a changed total produces a row. With 150 now and 100
                                // before, a row holding 50 is appended; equal totals add nothing.
                                if (soTienDaNop != soTienPhaiBu)
                                {
                                    // Row placement works as follows. With startRowTableData 10
                                    // and one existing row, rowDataMaxIndex is 0 and the target is
                                    // Cells row 9. If that row's column E text is empty, it is
                                    // filled in place. Otherwise rowDataMaxIndex becomes 1, and a
                                    // row is inserted at index 10 and filled there.
                                    string ngayThang = sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colJ - 1].Text.Trim();

                                    if (rowDataMaxIndex == 0 && !string.IsNullOrEmpty(ngayThang))
                                        rowDataMaxIndex++;

                                    if (rowDataMaxIndex > 0) //insert row
                                    {
                                        // InsertTableRow receives the target sheet info and
                                        // toTableIndex along with the row position.
                                        WinSpreadProcess.InsertTableRow(sheetView1, startRowTableData + rowDataMaxIndex - 1, -1, startRowTableData + rowDataMaxIndex - 1, -1, -1, sheetInfo1, toTableIndex);
                                    }

                                    // ThongTinThemChoKHBSMoi gets the row number without the -1
                                    // used by the direct Cells writes. It also gets columns AU, AV
                                    // and AW, the sheet index, SheetName and LoaiThue.
                                    ThongTinThemChoKHBSMoi(sheetView1, startRowTableData + rowDataMaxIndex, colBK, sheetIndex, colBN, sheetName, colBC, loaiThue);

                                    // Column E shows "code - name", or "prefix - code - name" when
                                    // a prefix value exists.
                                    if (string.IsNullOrEmpty(ctnValue))
                                        sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colJ - 1].Value = GeneralFunctions.FormatKey2(maTieuMuc, ttm.ToString(), " - ");
                                    else
                                    {
                                        var lstctn = new List<string>();
                                        lstctn.Add(ctnValue);
                                        lstctn.Add(maTieuMuc);
                                        lstctn.Add(ttm.ToString());

                                        var nndView = GeneralFunctions.ListToString(lstctn, " - ");

                                        sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colJ - 1].Value = nndView;
                                    }

                                    // Column BC gets the name alone, or "prefix - name" when a
                                    // prefix value exists.
                                    string tenTieuMuc = !string.IsNullOrEmpty(ctnValue) ? GeneralFunctions.FormatKey2(ctnValue, ttm, " - ") : ttm;

                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAR - 1].Value = tenTieuMuc;

                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAP - 1].Value = maTieuMuc;
                                    // The same MST is written to columns M and BB. In this pass it
                                    // is null when the table has no MST column.
                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAC - 1].Value = mst;
                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAS - 1].Value = mst;

                                    // Null names and codes are written as "", so later lookups
                                    // compare them as empty strings.
                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAH - 1].Value = tenTinh != null ? tenTinh : "";
                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAQ - 1].Value = maTinh != null ? maTinh : "";

                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAK - 1].Value = tenHuyen != null ? tenHuyen : "";
                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAT - 1].Value = maHuyen != null ? maHuyen : "";

                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAN - 1].Value = tenCQTCapCuc != null ? tenCQTCapCuc : "";
                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAU - 1].Value = maCQTCapCuc != null ? maCQTCapCuc : "";
                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAE - 1].Value = tenCQTChiCuc != null ? tenCQTChiCuc : "";
                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAY - 1].Value = maCQTChiCuc != null ? maCQTChiCuc : "";



                                    // Column AF gets current minus previous: positive when the
                                    // total rose, negative when it fell.
                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAX - 1].Value = soTienPhaiBu - soTienDaNop;
                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAA - 1].Value = ctnValue;

                                    // Moves the write position down one row. From now on the
                                    // column E check no longer applies, since it only acts while
                                    // the counter is 0.
                                    rowDataMaxIndex++;
                                }
                            }
                            catch (Exception e)
                            {
                                // Only the failing row is abandoned. Rows already written stay,
                                // and rowDataMaxIndex keeps its value.
                                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, e);
                            }
                        }
                    }

                    // kiem tra nhung dong xuat hien neu td truoc khong co thi se bo sung - td cu khong
                    if (sheetInfo0 != null)
                    {
                        // The second pass walks the previous version's rows, so a key that
                        // disappeared from the current sheet still gets a row. Keys already
                        // handled by the first pass are found in the target table and skipped.
                        // This pass has no per-row try: an exception here ends it at the outer
                        // catch, which also skips the reindexing.
                        foreach (var td in sheetInfo0.Tables)
                        {
                            if (td != null && td.RowsValues.Count > 0)
                            {
                                foreach (var r in td.RowsValues)
                                {
                                    // Applies the same special-case filter as the first pass, but
                                    // to the stored row instead of the view.
                                    if (CheckTruongHopDacBietPhanBo_01_KHBSS_InTable(sheetIndex, td, r))
                                        continue;

                                    // These positions index td.RowsInfo.Cells, and so r.RowValue,
                                    // not sheet columns. A missing column gives -1, and its value
                                    // falls back to "".
                                    HTKKCMCTableCellInfo cellSoTien = td.RowsInfo.Cells.FirstOrDefault(x => x.CellTemplate.ColIndex == 6);
                                    var cellSoTienIndex = td.RowsInfo.Cells.FindIndex(x => x.CellTemplate.ColIndex == 6);

                                    int cellMSTIndex = !string.IsNullOrEmpty(MSTPath) ? td.RowsInfo.Cells.FindIndex(x => _mapCtCot.GetInfoFromPath224(x.PathMonHoc) == MSTPath) : -1;

                                    //cot ma tieu muc
                                    var cellMaIndex = td.RowsInfo.Cells.FindIndex(x => x.CellTemplate.ColIndex == 2);

                                    // cellTenCQTIndex and cellMaCQTIndex locate the TenTinhPath
                                    // and MaTinhPath columns, so tenCQT and maCQT hold those
                                    // values.
                                    var cellTenCQTIndex = td.RowsInfo.Cells.FindIndex(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == tenTinhPath);
                                    var cellMaCQTIndex = td.RowsInfo.Cells.FindIndex(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == maTinhPath);

                                    var cellTenHuyenIndex = td.RowsInfo.Cells.FindIndex(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == tenHuyenPath);
                                    var cellMaHuyenIndex = td.RowsInfo.Cells.FindIndex(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == maHuyenPath);

                                    var cellTenCQTCapCucIndex = td.RowsInfo.Cells.FindIndex(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == tenCQTCapCucPath);
                                    var cellMaCQTCapCucIndex = td.RowsInfo.Cells.FindIndex(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == maCQTCapCucPath);

                                    var cellTenCQTChiCucIndex = td.RowsInfo.Cells.FindIndex(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == tenCQTChiCucPath);
                                    var cellMaCQTChiCucIndex = td.RowsInfo.Cells.FindIndex(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == maCQTChiCucPath);

                                    int cellCTNIndex = -1;

                                    if (!string.IsNullOrEmpty(prefixPath))
                                        cellCTNIndex = td.RowsInfo.Cells.FindIndex(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == prefixPath);

                                    //read row value
                                    string maTieuMuc = cellMaIndex >= 0 ? r.RowValue[cellMaIndex] : "";
                                    // mst is "" when there is no MST column. In this pass an empty
                                    // MST also leaves MST out of the key, whereas the first pass
                                    // tests for null.
                                    string mst = cellMSTIndex >= 0 ? r.RowValue[cellMSTIndex] : "";

                                    string tenCQT = cellTenCQTIndex >= 0 ? r.RowValue[cellTenCQTIndex] : "";
                                    string maCQT = cellMaCQTIndex >= 0 ? r.RowValue[cellMaCQTIndex] : "";
                                    string tenHuyen = cellTenHuyenIndex >= 0 ? r.RowValue[cellTenHuyenIndex] : "";
                                    string maHuyen = cellMaHuyenIndex >= 0 ? r.RowValue[cellMaHuyenIndex] : "";
                                    string tenCQTCapCuc = cellTenCQTCapCucIndex >= 0 ? r.RowValue[cellTenCQTCapCucIndex] : "";
                                    string maCQTCapCuc = cellMaCQTCapCucIndex >= 0 ? r.RowValue[cellMaCQTCapCucIndex] : "";
                                    string tenCQTChiCuc = cellTenCQTChiCucIndex >= 0 ? r.RowValue[cellTenCQTChiCucIndex] : "";
                                    string maCQTChiCuc = cellMaCQTChiCucIndex >= 0 ? r.RowValue[cellMaCQTChiCucIndex] : "";
                                    string ctnValue = "";

                                    if (!string.IsNullOrEmpty(prefixPath))
                                        ctnValue = cellCTNIndex >= 0 ? r.RowValue[cellCTNIndex] : "";


                              
                                    //find in view
                                    HTKKCMCTableCellInfo staticCellMST = !string.IsNullOrEmpty(MSTPath) ? td.RowsInfo.Cells.FirstOrDefault(x => _mapCtCot.GetInfoFromPath224(x.PathMonHoc) == MSTPath) : null;
                                    // These cell infos come from the previous table td, but their
                                    // ColIndex values are used on the current sheet view below.
                                    // Both versions therefore need the same column layout.
                                    HTKKCMCTableCellInfo staticCellMa = td.RowsInfo.Cells.FirstOrDefault(x => x.CellTemplate.ColIndex == 2);
                                    HTKKCMCTableCellInfo staticCellTenTinh = td.RowsInfo.Cells.FirstOrDefault(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == tenTinhPath);
                                    HTKKCMCTableCellInfo staticCellMaTinh = td.RowsInfo.Cells.FirstOrDefault(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == maTinhPath);

                                    HTKKCMCTableCellInfo staticCellTenHuyen = td.RowsInfo.Cells.FirstOrDefault(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == tenHuyenPath);
                                    HTKKCMCTableCellInfo staticCellMaHuyen = td.RowsInfo.Cells.FirstOrDefault(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == maHuyenPath);

                                    HTKKCMCTableCellInfo staticCellTenCQTCapCuc = td.RowsInfo.Cells.FirstOrDefault(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == tenCQTCapCucPath);
                                    HTKKCMCTableCellInfo staticCellMaCQTCapCuc = td.RowsInfo.Cells.FirstOrDefault(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == maCQTCapCucPath);

                                    HTKKCMCTableCellInfo staticCellTenCQTChiCuc = td.RowsInfo.Cells.FirstOrDefault(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == tenCQTChiCucPath);
                                    HTKKCMCTableCellInfo staticCellMaCQTChiCuc = td.RowsInfo.Cells.FirstOrDefault(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == maCQTChiCucPath);

                                    HTKKCMCTableCellInfo staticCellKyHieuCTN = td.RowsInfo.Cells.FirstOrDefault(x => _mapCtCot.GetStringCodeFromCellPath224(x.PathMonHoc) == prefixPath);

                                    //dispose if not enough values from tax agent
                                    if (string.IsNullOrEmpty(maTieuMuc))
                                    {
                                        // A row without a code is skipped. When the table header
                                        // also has no static cells, the skip is logged together
                                        // with MCTPath.
                                        if (td.Header.StaticCells.Count == 0)
                                            HTKKFile.Log(sheetName + " body xem lai path MCT: " + MCTPath);


                                        continue;
                                    }
                                    else
                                    {
                                        // Same name rules as the first pass, but on strings: an
                                        // empty or whitespace-only name counts as missing.
                                        if (suaPhanBo == "" && (string.IsNullOrEmpty(tenCQT.Trim()) || string.IsNullOrEmpty(tenHuyen.Trim()) || string.IsNullOrEmpty(tenCQTCapCuc.Trim()) || string.IsNullOrEmpty(tenCQTChiCuc.Trim())))
                                        {
                                            continue;
                                        }
                                        else if (suaPhanBo == "1" && string.IsNullOrEmpty(tenCQTCapCuc.Trim()))
                                        {
                                            continue;
                                        }
                                    }

                                    // Unlike the first pass, an unknown code is not skipped here.
                                    // strName may be null or empty and is still written.
                                    string strName = GetTenTieuMucTuMa(maTieuMuc);

                                    #region convert value to strings for comparing

                                    // In this pass compareCols holds the target-sheet columns, the
                                    // role mapCtCols had in the first pass. scompareCols below
                                    // holds the current-sheet columns.
                                    List<int> compareCols = new List<int>();
                                    compareCols.Add(colAP);
                                    if (!string.IsNullOrEmpty(mst)) compareCols.Add(colAC);

                                    compareCols.Add(colAQ);
                                    compareCols.Add(colAT);
                                    compareCols.Add(colAU);
                                    compareCols.Add(colAY);

                                    if (!string.IsNullOrEmpty(prefixPath))
                                        compareCols.Add(colAA);


                                    List<string> mapCtcompareValues = new List<string>();

                                    mapCtcompareValues.Add(maTCTPath);

                                    if (!string.IsNullOrEmpty(mst))
                                        mapCtcompareValues.Add(MSTPath);

                                    mapCtcompareValues.Add(maTinhPath);
                                    mapCtcompareValues.Add(maHuyenPath);
                                    mapCtcompareValues.Add(maCQTCapCucPath);
                                    mapCtcompareValues.Add(maCQTChiCucPath);

                                    if (!string.IsNullOrEmpty(prefixPath))
                                        mapCtcompareValues.Add(prefixPath);

                                    List<string> compareValues = new List<string>();

                                    compareValues.Add(maTieuMuc);

                                    if (!string.IsNullOrEmpty(mst))
                                        compareValues.Add(mst);

                                    compareValues.Add(maCQT);
                                    compareValues.Add(maHuyen);
                                    compareValues.Add(maCQTCapCuc);
                                    compareValues.Add(maCQTChiCuc);

                                    if (!string.IsNullOrEmpty(prefixPath))
                                        compareValues.Add(ctnValue);

                                    #endregion

                                    // Sums every previous row with this key, so several stored
                                    // rows for one key are added together before the comparison.
                                    double soTienDaNop = sheetInfo0 == null ? 0 : TinhSumColMultiTableInSinfo(sheetInfo0.Tables, mapCtcompareValues, compareValues, td.TablePath, MCTPath);



                                    //tinh tiep trong kh
                                    var foundRows = GeneralFunctions.GetRowIndexInSViewByCompares(sheetView1, table1, compareCols, compareValues);

                                    // Skips keys already appended, either by the first pass or by
                                    // an earlier row of this pass.
                                    if (foundRows.Count > 0)
                                    {
                                        continue;
                                    }


                                    // Stays 0 when the sheet has no view, so every non-zero
                                    // previous total yields a row that cancels it.
                                    double soTienPhaiNop = 0;

                                    if (spview != null)
                                    {
                                        List<int> scompareCols = new List<int>();
                                        scompareCols.Add(staticCellMa.CellTemplate.ColIndex);
                                        if (!string.IsNullOrEmpty(mst))
                                            scompareCols.Add(staticCellMST.CellTemplate.ColIndex);

                                        scompareCols.Add(staticCellMaTinh.CellTemplate.ColIndex);
                                        scompareCols.Add(staticCellMaHuyen.CellTemplate.ColIndex);
                                        scompareCols.Add(staticCellMaCQTCapCuc.CellTemplate.ColIndex);
                                        scompareCols.Add(staticCellMaCQTChiCuc.CellTemplate.ColIndex);

                                        if (staticCellKyHieuCTN != null)
                                            scompareCols.Add(staticCellKyHieuCTN.CellTemplate.ColIndex);

                                        // Uses the same summing helper as the first pass. A key no
                                        // longer on the current sheet sums to 0.
                                        soTienPhaiNop = TinhSumColMultiTableInSview(spview, sinfos, scompareCols, compareValues, td.TablePath, cellSoTien.CellTemplate.ColIndex);
                                    }



                                    // Equal totals, including both being 0, need no row.
                                    if (soTienDaNop == soTienPhaiNop)
                                    {
                                        continue;
                                    }

                                    // Placement and filling follow the first pass. Column AF again
                                    // gets current minus previous, so a key removed from the sheet
                                    // with 200 filed before gets -200.
                                    string ngayThang = sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colJ - 1].Text.Trim();

                                    if (rowDataMaxIndex == 0 && !string.IsNullOrEmpty(ngayThang))
                                        rowDataMaxIndex++;

                                    if (rowDataMaxIndex > 0) //insert row
                                    {
                                        WinSpreadProcess.InsertTableRow(sheetView1, startRowTableData + rowDataMaxIndex - 1, -1, startRowTableData + rowDataMaxIndex - 1, -1, -1, sheetInfo1, toTableIndex);
                                    }

                                    // Same call as in the first pass: the row number without the
                                    // -1, plus the extra columns and sheet details.
                                    ThongTinThemChoKHBSMoi(sheetView1, startRowTableData + rowDataMaxIndex, colBK, sheetIndex, colBN, sheetName, colBC, loaiThue);

                                    if (string.IsNullOrEmpty(ctnValue))
                                        sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colJ - 1].Value = GeneralFunctions.FormatKey2(maTieuMuc, strName, " - ");
                                    else
                                    {
                                        var lstctn = new List<string>();
                                        lstctn.Add(ctnValue);
                                        lstctn.Add(maTieuMuc);
                                        lstctn.Add(strName);

                                        var nndView = GeneralFunctions.ListToString(lstctn, " - ");

                                        sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colJ - 1].Value = nndView;
                                    }

                                    // Column BC again gets the name alone, or "prefix - name" when
                                    // a prefix value exists.
                                    string tenTieuMuc = !string.IsNullOrEmpty(ctnValue) ? GeneralFunctions.FormatKey2(ctnValue, strName, " - ") : strName;

                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAR - 1].Value = tenTieuMuc;
                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAP - 1].Value = maTieuMuc;
                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAC - 1].Value = mst;
                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAS - 1].Value = mst;

                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAH - 1].Value = tenCQT;
                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAQ - 1].Value = maCQT;

                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAK - 1].Value = tenHuyen;
                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAT - 1].Value = maHuyen;

                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAN - 1].Value = tenCQTCapCuc;
                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAU - 1].Value = maCQTCapCuc;

                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAE - 1].Value = tenCQTChiCuc;
                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAY - 1].Value = maCQTChiCuc;

                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAX - 1].Value = soTienPhaiNop - soTienDaNop;
                                    sheetView1.Cells[startRowTableData + rowDataMaxIndex - 1, colAA - 1].Value = ctnValue;

                                    // Moves the write position down one row, continuing after any
                                    // rows the first pass appended.
                                    rowDataMaxIndex++;
                                }
                            }
                        }
                    }

                    // Reindexes the target sheet against its sheet info once, after both passes
                    // have inserted their rows.
                    GeneralFunctions.fpSpReindexingSheetTemplate(sheetView1, WinSettings.ToKhaiInfo.SheetInfos[indexOfTB_ToKhai_KHBS]);
                    #endregion

                    #endregion                    
                }
                
            }
            catch (Exception ex)
            {
                // Catches failures from the setup and from the second pass. If the failure
                // happened before this point, the method returns without reindexing.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
