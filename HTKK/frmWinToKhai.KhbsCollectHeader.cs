/*
 * Fills rows of one table on the last sheet of the spread by comparing header groups of one source
 * sheet against the tables of KHBS_LanTruoc, driven by the attributes of a single XML mapping
 * node. A first pass walks each header table of the source sheet, reads the cells named in TCTPath
 * from the grid, finds the KHBS_LanTruoc table with the same key values, and writes a row only
 * when the MCTPath cell value differs between the two. A second pass walks the KHBS_LanTruoc
 * tables, skips any whose key is already listed in the target table, and writes a row for each
 * remaining changed value. Both passes share the nextRow offset: the first written row reuses the
 * template row, each later row is inserted below it, and the advanced offset is returned so calls
 * can be chained.
 */
namespace HTKK
{
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.CellType;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Xml;
    using TAX.HTKK.Business;
    using TAX.HTKK.Utilities.Core;
    using TAX.HTKK.Utilities.Entity;

    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// Returns nextRow advanced by the number of rows written, so a caller can pass the result
        /// into the next call for the same target table. Row n of this call lands at 1-based row
        /// DataLocationTemplateRowStart + nextRow of the target table. Any exception is logged, and
        /// the offset counted so far is returned.
        /// </summary>
        private int CollectionDynamicHeader01_1_KHBS(XmlNode mapCt, int ToTableindex, int nextRow, HTKKCMCSheetInfo KHBS_LanTruoc)
        {
            // Declared outside the try so the catch handlers can still put the sheet name and
            // indicator code into the log message.
            string sheetName = "";
            string maChiTieu = "";
            try
            {
                // Without a mapping node nothing is read or written, so the offset comes back
                // unchanged.
                if (mapCt == null)
                {
                    return nextRow;
                }
                // Every attribute is optional. A missing string attribute becomes an empty string,
                // and a missing SheetIndex becomes -1.
                int intsheetindex = (mapCt.Attributes["SheetIndex"] == null) ? -1 : Convert.ToInt32(mapCt.Attributes["SheetIndex"].Value);
                sheetName = (mapCt.Attributes["SheetName"] == null) ? "" : mapCt.Attributes["SheetName"].Value.ToString().Trim();
                string tablePath = (mapCt.Attributes["TablePath"] == null) ? "" : mapCt.Attributes["TablePath"].Value.ToString().Trim();
                maChiTieu = (mapCt.Attributes["MCT"] == null) ? "" : mapCt.Attributes["MCT"].Value.ToString().Trim();
                string mctPath = (mapCt.Attributes["MCTPath"] == null) ? "" : mapCt.Attributes["MCTPath"].Value.ToString().Trim();
                // TCTPath can hold several control names joined by "###". They are split at each
                // use and together form the key that identifies a header group.
                string tctPath = (mapCt.Attributes["TCTPath"] == null) ? "" : mapCt.Attributes["TCTPath"].Value.ToString().Trim();
                string maTCTPath = (mapCt.Attributes["MaTCTPath"] == null) ? "" : mapCt.Attributes["MaTCTPath"].Value.ToString().Trim();
                string loaiThue = (mapCt.Attributes["LoaiThue"] == null) ? "" : mapCt.Attributes["LoaiThue"].Value.Trim();
                string strCaption = (mapCt.Attributes["Caption"] == null) ? "" : mapCt.Attributes["Caption"].Value.ToString().Trim();
                string dvtPath = (mapCt.Attributes["DVTPath"] != null) ? mapCt.Attributes["DVTPath"].Value.ToString().Trim() : "";
                string maDVTPath = (mapCt.Attributes["MaDVTPath"] != null) ? mapCt.Attributes["MaDVTPath"].Value.ToString().Trim() : "";
                string loaiChiTieu = (mapCt.Attributes["LoaiChiTieu"] != null) ? mapCt.Attributes["LoaiChiTieu"].Value.ToString().Trim() : "";
                string strManual = (mapCt.Attributes["Manual"] != null) ? mapCt.Attributes["Manual"].Value.ToString().Trim() : "";
                string prefixPath = (mapCt.Attributes["PrefixPath"] != null) ? mapCt.Attributes["PrefixPath"].Value.ToString().Trim() : "";
                string strPrefix = (mapCt.Attributes["Prefix"] != null) ? mapCt.Attributes["Prefix"].Value.ToString().Trim() : "";
                // Convert.ToInt32 throws on a non-numeric NopThua. The outer catch logs that, and
                // the method returns nextRow unchanged because no row has been written yet.
                int intNopThua = (mapCt.Attributes["NopThua"] != null) ? Convert.ToInt32(mapCt.Attributes["NopThua"].Value.ToString().Trim()) : 0;
                // ColumnLettersToIndex gives 1-based column numbers, since every Cells access
                // below subtracts 1. The digits in the variable names do not match the letters, so
                // go by the letters: for example, intCol8 is column H and intCol24 is column BY.
                int intCol2 = HTKKFile.ColumnLettersToIndex("B");
                int intCol8 = HTKKFile.ColumnLettersToIndex("H");
                int intCol24 = HTKKFile.ColumnLettersToIndex("BY");
                int intCol25 = HTKKFile.ColumnLettersToIndex("P");
                int intCol16 = HTKKFile.ColumnLettersToIndex("R");
                int intCol28 = HTKKFile.ColumnLettersToIndex("V");
                int intCol41 = HTKKFile.ColumnLettersToIndex("Z");
                int intCol52 = HTKKFile.ColumnLettersToIndex("AD");
                int intCol37 = HTKKFile.ColumnLettersToIndex("AH");
                int intCol50 = HTKKFile.ColumnLettersToIndex("CA");
                int intCol30 = HTKKFile.ColumnLettersToIndex("BR");
                int intCol26 = HTKKFile.ColumnLettersToIndex("BS");
                int intCol27 = HTKKFile.ColumnLettersToIndex("BT");
                int intCol7 = HTKKFile.ColumnLettersToIndex("G");
                int intCol40 = HTKKFile.ColumnLettersToIndex("BV");
                int intCol45 = HTKKFile.ColumnLettersToIndex("BX");
                int intCol32 = HTKKFile.ColumnLettersToIndex("BW");
                int intCol34 = HTKKFile.ColumnLettersToIndex("BD");
                int intCol35 = HTKKFile.ColumnLettersToIndex("BN");
                int intCol44 = HTKKFile.ColumnLettersToIndex("BO");
                int intCol15 = HTKKFile.ColumnLettersToIndex("BM");
                int intCol42 = HTKKFile.ColumnLettersToIndex("BQ");
                int intCol43 = HTKKFile.ColumnLettersToIndex("BL");
                int intCol55 = HTKKFile.ColumnLettersToIndex("CE");
                HTKKCMCSheetInfo os = WinSettings.ToKhaiInfo.SheetInfos[intsheetindex];
                // Only KHBS_LanTruoc tables with a positive template start row take part in
                // matching. With no KHBS_LanTruoc, list is null and the second pass is skipped.
                List<HTKKCMCTableInfo> list = (KHBS_LanTruoc != null) ? KHBS_LanTruoc.Tables.Where<HTKKCMCTableInfo>((t => t.Location.DataLocationTemplateRowStart > 0)).ToList<HTKKCMCTableInfo>() : null;
                // oldview is the grid sheet at the same index as the source sheet info. Header
                // values for the first pass are read from it, not from the stored header Values.
                SheetView oldview = (os == null) ? null : winFpSpread.Sheets[intsheetindex];
                // Only tables with a template start row, a positive template length and a header
                // are header candidates, so plain static tables on the source sheet are ignored.
                List<HTKKCMCTableInfo> tbParents = (os == null) ? null : os.Tables.Where<HTKKCMCTableInfo>((t => ((t.Location.DataLocationTemplateRowStart > 0) && (t.Location.DataLocationTemplateLength > 0)) && (t.Header != null))).ToList<HTKKCMCTableInfo>();
                if (tbParents != null)
                {
                    for (int intindextb = 0; intindextb < tbParents.Count<HTKKCMCTableInfo>(); intindextb++)
                    {
                        // Each header table has its own try, so a failure in one is logged and the
                        // loop goes on with the next table without advancing nextRow.
                        try
                        {
                            HTKKCMCTableInfo tbParent = tbParents[intindextb];
                            if ((tbParent == null) || (tbParent.Header == null) || (tbParent.Header.StaticCells == null) || (tbParent.Header.StaticCells.Count == 0))
                            {
                                continue;
                            }
                            List<HTKKCMCCellInfo> listDataCells = new List<HTKKCMCCellInfo>();
                            List<int> listDataCellIndexs = new List<int>();
                            List<string> arrpath = GeneralFunctions.SplitString(tctPath, "###");
                            foreach (string path in arrpath)
                            {
                                // The cell list and the index list are built in the same order as
                                // the TCTPath names. A name with no matching static cell adds a
                                // null entry and an index of -1.
                                HTKKCMCCellInfo dataCell = tbParent.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == path));
                                int datacellindex = tbParent.Header.StaticCells.FindIndex((cellIndex => cellIndex.ControlName == path));
                                listDataCells.Add(dataCell);
                                listDataCellIndexs.Add(datacellindex);
                            }
                            // If the first TCTPath name is not a static cell of this table, the
                            // table is not a header group for this mapping and is skipped.
                            if ((listDataCells.Count == 0) || ((listDataCells.Count > 0) && (listDataCells[0] == null)))
                            {
                                continue;
                            }
                            List<string> listDKHValue = new List<string>();
                            if (oldview != null)
                            {
                                foreach (HTKKCMCCellInfo dCell in listDataCells)
                                {
                                    // CellTemplate RowIndex and ColIndex are 1-based, hence the -1
                                    // on each. The grid value is passed through
                                    // FormatValueDieuChinhStatic so it compares in the same form
                                    // as the key values stored in KHBS_LanTruoc.
                                    object cellValue = oldview.Cells[dCell.CellTemplate.RowIndex - 1, dCell.CellTemplate.ColIndex - 1].Value;
                                    string formattedValue = FormatValueDieuChinhStatic(dCell, cellValue);
                                    listDKHValue.Add(formattedValue);
                                }
                            }
                            object prefixCellValue = null;
                            // The prefix cell is looked up by PrefixPath. It takes part in
                            // matching only when PrefixPath is set, the cell exists, and its grid
                            // value is non-null.
                            HTKKCMCCellInfo datacellwithprefixpath = tbParent.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == prefixPath));
                            int prefixCellIndex = tbParent.Header.StaticCells.FindIndex((cellIndex => cellIndex.ControlName == prefixPath));
                            if (!string.IsNullOrEmpty(prefixPath) && (datacellwithprefixpath != null))
                            {
                                prefixCellValue = (oldview == null) ? null : oldview.Cells[datacellwithprefixpath.CellTemplate.RowIndex - 1, datacellwithprefixpath.CellTemplate.ColIndex - 1].Value;
                                // The path name and its value are appended together, which keeps
                                // arrpath and listDKHValue the same length and in the same order.
                                // GetTableByHeader needs that pairing to match a KHBS_LanTruoc
                                // table.
                                if (((prefixCellValue != null) && !arrpath.Contains(prefixPath)))
                                {
                                    arrpath.Add(prefixPath);
                                }
                                if (prefixCellValue != null)
                                {
                                    listDKHValue.Add(prefixCellValue.ToString());
                                }
                            }
                            // Finds the KHBS_LanTruoc table whose header has the same values for
                            // these control names. A null result means the group has no
                            // counterpart there.
                            HTKKCMCTableInfo tableParentInfo = GeneralFunctions.GetTableByHeader(list, arrpath, listDKHValue);
                            int prefixCellIndexH = (tableParentInfo == null) ? -1 : tableParentInfo.Header.StaticCells.FindIndex((f => f.ControlName == prefixPath));
                            HTKKCMCCellInfo cellMaCQT = tbParent.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == maTCTPath));
                            int intIndexcellMaCQT = tbParent.Header.StaticCells.FindIndex((f => f.ControlName == maTCTPath));
                            HTKKCMCCellInfo cellMCTToKhaiDieuChinh = tbParent.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == mctPath));
                            int intIndexcellMCTToKhaiDieuChinh = tbParent.Header.StaticCells.FindIndex((f => f.ControlName == mctPath));
                            HTKKCMCCellInfo cellLoaiToKhai = tbParent.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == maDVTPath));
                            int intIndexcellLoaiToKhai = tbParent.Header.StaticCells.FindIndex((f => f.ControlName == maDVTPath));
                            HTKKCMCCellInfo cellGCNKhauTru = tbParent.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == dvtPath));
                            int intIndexcellGCNKhauTru = tbParent.Header.StaticCells.FindIndex((f => f.ControlName == dvtPath));
                            // The value of the MaTCTPath cell in the grid. Without a grid or
                            // without that cell it is an empty string, and that empty string is
                            // written into column BY.
                            string strMaCQT = ((oldview != null) && (cellMaCQT != null)) ? Convert.ToString(oldview.Cells[cellMaCQT.CellTemplate.RowIndex - 1, cellMaCQT.CellTemplate.ColIndex - 1].Value) : "";
                            // The target is always the last sheet of the declaration, and
                            // ToTableindex picks its table. The template start row is the base
                            // that nextRow is added to.
                            int intindexsheetCT = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                            SheetView viewCT = winFpSpread.Sheets[intindexsheetCT];
                            HTKKCMCTableInfo tableCT = WinSettings.ToKhaiInfo.SheetInfos[intindexsheetCT].Tables[ToTableindex];
                            int intCTRowStart = tableCT.Location.DataLocationTemplateRowStart;
                            ICellType typeview = viewCT.Cells[0, 0].CellType;
                            TextCellType textCellType = new TextCellType();
                            string strValueLanTruoc = "";
                            // With a matching KHBS_LanTruoc table, the value for comparison comes
                            // from its static cell with the same control name as the MCTPath cell.
                            // If that cell is missing, the value stays empty.
                            if (tableParentInfo != null)
                            {
                                HTKKCMCCellInfo sConvert = tableParentInfo.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == cellMCTToKhaiDieuChinh.ControlName));
                                if (sConvert != null)
                                {
                                    strValueLanTruoc = FormatValueLanTruocStatic(cellMCTToKhaiDieuChinh, sConvert.Value);
                                }
                            }
                            else
                            {
                                // With no matching table, an empty string is formatted instead. A
                                // group that is new in the grid is then compared against the
                                // formatted empty value.
                                strValueLanTruoc = FormatValueLanTruocStatic(cellMCTToKhaiDieuChinh, strValueLanTruoc);
                            }
                            object valueDieuChinh = null;
                            string strValueDieuChinh = "";
                            if (oldview != null)
                            {
                                // For control type "16" the raw cell value is taken so numbers
                                // stay numeric. Every other type uses the displayed text, trimmed.
                                if (cellMCTToKhaiDieuChinh.Controltype == "16")
                                {
                                    valueDieuChinh = oldview.Cells[cellMCTToKhaiDieuChinh.CellTemplate.RowIndex - 1, cellMCTToKhaiDieuChinh.CellTemplate.ColIndex - 1].Value;
                                }
                                else
                                {
                                    valueDieuChinh = oldview.Cells[cellMCTToKhaiDieuChinh.CellTemplate.RowIndex - 1, cellMCTToKhaiDieuChinh.CellTemplate.ColIndex - 1].Text.Trim();
                                }
                            }
                            strValueDieuChinh = FormatValueDieuChinhStatic(cellMCTToKhaiDieuChinh, valueDieuChinh);
                            bool isChanged = false;
                            // A row counts as changed when at least one side is non-empty and the
                            // two differ after trimming and ignoring case. Case-only differences
                            // such as "abc" and "ABC " therefore count as unchanged.
                            if ((!string.IsNullOrEmpty(strValueLanTruoc) || !string.IsNullOrEmpty(strValueDieuChinh)) && ((strValueLanTruoc == null) || (strValueLanTruoc.ToLower().Trim() != strValueDieuChinh.ToLower().Trim())))
                            {
                                // When both strings are numeric they are compared as doubles. For
                                // example, "1000" and "1000.0" differ as text, but both convert to
                                // 1000, so isChanged is false. Any non-numeric side makes the
                                // textual difference decide.
                                isChanged = !((strValueLanTruoc != null) && (strValueDieuChinh != null) && GeneralFunctions.IsNumeric(strValueLanTruoc) && GeneralFunctions.IsNumeric(strValueDieuChinh)) || (Convert.ToDouble(strValueLanTruoc) != Convert.ToDouble(strValueDieuChinh));
                            }
                            // Unchanged groups write nothing, and nextRow stays where it was.
                            if (!isChanged)
                            {
                                continue;
                            }
                            // At offset 0 the existing template row is filled in place. Each later
                            // row is first inserted at zero-based row start + nextRow - 1. For
                            // example, with start 10 and nextRow 2, zero-based row 11 is inserted
                            // and then written.
                            if (nextRow > 0)
                            {
                                GeneralFunctions.InsertTableRow(viewCT, (intCTRowStart + nextRow) - 1, -1, (intCTRowStart + nextRow) - 1, -1, -1, WinSettings.ToKhaiInfo.SheetInfos[intindexsheetCT], ToTableindex);
                            }
                            // Receives the new 1-based row together with the BS, BT and BV column
                            // numbers, the source sheet index and name, and LoaiThue. It runs
                            // before the key and value columns are written.
                            this.ThongTinThemChoKHBSMoi(viewCT, intCTRowStart + nextRow, intCol26, intsheetindex, intCol27, sheetName, intCol40, loaiThue);
                            // Builds the key text from the group values joined by " - ". Example:
                            // values "A" and "B" plus prefix value "X" give "A - B - X", and the
                            // Replace below strips " - X" to leave "A - B".
                            string strKey = GeneralFunctions.ListToString(listDKHValue, " - ");
                            if (!string.IsNullOrEmpty(prefixPath) && ((datacellwithprefixpath != null) && (prefixCellValue != null) && !string.IsNullOrEmpty(prefixCellValue.ToString())))
                            {
                                // Replace removes every occurrence of " - " plus the prefix value,
                                // not only the trailing one that was appended above.
                                strKey = strKey.Replace(" - " + prefixCellValue.ToString(), "");
                            }
                            // Column H holds the key, BY the MaTCTPath value, P the Caption
                            // attribute and BX the MCT attribute. The second pass checks for
                            // existing rows using BY, H and P.
                            viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol8 - 1].Value = strKey;
                            viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol24 - 1].Value = strMaCQT;
                            viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol25 - 1].Value = strCaption;
                            viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol45 - 1].Value = maChiTieu;
                            // Copies the cell type of the source MCTPath cell onto column V of the
                            // new row. FormatCol4567 then formats columns R, V, Z and AD of that
                            // row.
                            GeneralFunctions.UpsertCellType(intindexsheetCT, intCTRowStart + nextRow, intCol28, oldview, cellMCTToKhaiDieuChinh.CellTemplate.RowIndex, cellMCTToKhaiDieuChinh.CellTemplate.ColIndex);
                            FormatCol4567(intindexsheetCT, intCTRowStart + nextRow, intCol28, viewCT, intCol16, intCol28, intCol41, intCol52);
                            if (cellMCTToKhaiDieuChinh.Controltype == "16")
                            {
                                // Column R holds the KHBS_LanTruoc value. For type "16" it is
                                // stored as a double, and a non-numeric value becomes 0.0.
                                viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol16 - 1].Value = GeneralFunctions.IsNumeric(strValueLanTruoc) ? ((object)Convert.ToDouble(strValueLanTruoc)) : ((object)0.0);
                            }
                            else
                            {
                                viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol16 - 1].Value = strValueLanTruoc;
                            }
                            if (cellMCTToKhaiDieuChinh.Controltype == "16")
                            {
                                // Column V holds the grid value. For type "16" a null or
                                // non-numeric value becomes the integer 0.
                                viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol28 - 1].Value = ((valueDieuChinh != null) && GeneralFunctions.IsNumeric(valueDieuChinh.ToString())) ? valueDieuChinh : ((object)0);
                            }
                            else
                            {
                                viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol28 - 1].Value = valueDieuChinh;
                            }
                            XmlNode tableSource = null;
                            // Looks for the value first in the matched KHBS_LanTruoc header, then
                            // falls back to the source grid and table. The result goes into column
                            // BR.
                            string intTieuMuc = this.FindTieuMucInTableHeader(tableParentInfo, intsheetindex, tablePath, mctPath, ref tableSource);
                            if (string.IsNullOrEmpty(intTieuMuc))
                            {
                                intTieuMuc = this.FindTieuMucInSview(oldview, tbParent, ref tableSource);
                            }
                            viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol30 - 1].Value = intTieuMuc;
                            viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol55 - 1].Value = intNopThua;
                            // This is a substring test against the comma-separated text, so a
                            // MenuID such as "C7" qualifies. For those menus, columns AH and CA
                            // copy the grid values of the DVTPath and MaDVTPath cells.
                            if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                            {
                                viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol37 - 1].Value = oldview.Cells[cellGCNKhauTru.CellTemplate.RowIndex - 1, cellGCNKhauTru.CellTemplate.ColIndex - 1].Value;
                                viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol50 - 1].Value = oldview.Cells[cellLoaiToKhai.CellTemplate.RowIndex - 1, cellLoaiToKhai.CellTemplate.ColIndex - 1].Value;
                            }
                            viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol32 - 1].Value = cellMCTToKhaiDieuChinh.Controltype;
                            viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol34 - 1].Value = loaiChiTieu;
                            // An empty Manual attribute is written as "0".
                            viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol35 - 1].Value = string.IsNullOrEmpty(strManual) ? "0" : strManual;
                            // Column Z copies whatever the row's BM cell holds at this point, so
                            // this must come after the calls above that fill the row.
                            viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol41 - 1].Value = viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol15 - 1].Value;
                            // Column BL is cleared first, so that a row with no prefix still ends
                            // up empty there.
                            viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol43 - 1].Value = "";
                            // The Prefix attribute takes precedence. Otherwise the grid value of
                            // the PrefixPath cell is used, or an empty string when there is no
                            // such cell.
                            string prefixValue = !string.IsNullOrEmpty(strPrefix) ? strPrefix : ((datacellwithprefixpath != null) ? Convert.ToString(oldview.Cells[datacellwithprefixpath.CellTemplate.RowIndex - 1, datacellwithprefixpath.CellTemplate.ColIndex - 1].Value) : "");
                            if (!string.IsNullOrEmpty(prefixValue))
                            {
                                viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol43 - 1].Value = prefixValue;
                            }
                            // For indicator type "2" the key in H is left as is. For any other
                            // type the prefix is put in front of the key with FormatKey2, unless
                            // the key already starts with it.
                            if (!string.IsNullOrEmpty(prefixValue) && (loaiChiTieu != "2"))
                            {
                                string strLastKeyCT = viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol8 - 1].Text.Trim();
                                if (!strLastKeyCT.StartsWith(prefixValue))
                                {
                                    viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol8 - 1].Value = GeneralFunctions.FormatKey2(prefixValue, strLastKeyCT, " - ");
                                }
                            }
                            // UpdateCtForDoiTac receives the indicator type and the 1-based row,
                            // after the key and prefix columns are final.
                            this.UpdateCtForDoiTac(loaiChiTieu, intCTRowStart + nextRow);
                            // Column BQ holds the TablePath and MCTPath combined by FomartKey.
                            viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol42 - 1].Value = Functions.FomartKey(tablePath, mctPath);
                            // When LoaiThue is set, the V cell's type is changed through
                            // ChangeCellTypeHoachToan. SetLoaiTienStatic is then called on the
                            // source grid with this mapping node.
                            if (!string.IsNullOrEmpty(loaiThue))
                            {
                                this.ChangeCellTypeHoachToan(intCTRowStart + nextRow, intCol28);
                                if (oldview != null)
                                {
                                    this.SetLoaiTienStatic(oldview, WinSettings.ToKhaiInfo.SheetInfos[intsheetindex], mapCt, "");
                                }
                            }
                            GeneralFunctions.SetRowHeight(viewCT, intCTRowStart + nextRow);
                            // The offset advances only after every write for this row has
                            // succeeded. A row whose writes throw part-way is logged without
                            // advancing nextRow.
                            nextRow++;
                        }
                        catch (Exception exception)
                        {
                            HTKKFile.Log(MethodBase.GetCurrentMethod().Name + "header lỗi ở sheet " + sheetName + " MCT " + maChiTieu, exception);
                        }
                    }
                }
                // The second pass covers KHBS_LanTruoc header groups. The key values come from the
                // stored header Values rather than from the grid.
                if ((list != null) && (list.Count > 0))
                {
                    foreach (HTKKCMCTableInfo tableHeaderKHBS in list)
                    {
                        try
                        {
                            if (((tableHeaderKHBS != null) && (tableHeaderKHBS.Header != null)) && ((tableHeaderKHBS.Header.StaticCells != null) && (tableHeaderKHBS.Header.StaticCells.Count > 0)))
                            {
                                List<HTKKCMCCellInfo> headderDataCells = new List<HTKKCMCCellInfo>();
                                List<int> headderDataCellIndexs = new List<int>();
                                // The path list is rebuilt for each table because the prefix name
                                // may be appended to it further down.
                                List<string> pathKHBS = GeneralFunctions.SplitString(tctPath, "###");
                                foreach (string path in pathKHBS)
                                {
                                    HTKKCMCCellInfo headerDataCell = tableHeaderKHBS.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == path));
                                    int headerdatacellindex = tableHeaderKHBS.Header.StaticCells.FindIndex((cellIndex => cellIndex.ControlName == path));
                                    headderDataCells.Add(headerDataCell);
                                    headderDataCellIndexs.Add(headerdatacellindex);
                                }
                                // Skipped when the first TCTPath name is not a static cell of this
                                // KHBS_LanTruoc table.
                                if ((headderDataCells.Count == 0) || ((headderDataCells.Count > 0) && (headderDataCells[0] == null)))
                                {
                                    continue;
                                }
                                List<string> listHeaderValueKHBS = new List<string>();
                                foreach (HTKKCMCCellInfo hCell in headderDataCells)
                                {
                                    // Values are taken as stored in the KHBS_LanTruoc header, with
                                    // no formatting, and form the key that is looked up in column
                                    // H.
                                    string headerValue = hCell.Value;
                                    listHeaderValueKHBS.Add(headerValue);
                                }
                                // A group whose key values the helper reports as empty is not
                                // listed.
                                if (GeneralFunctions.CheckInListEmpty(listHeaderValueKHBS))
                                {
                                    continue;
                                }
                                string strKeyKHBS = GeneralFunctions.ListToString(listHeaderValueKHBS, " - ");
                                int prefixCellIndexKHBS = (tableHeaderKHBS == null) ? -1 : tableHeaderKHBS.Header.StaticCells.FindIndex((f => f.ControlName == prefixPath));
                                HTKKCMCCellInfo cellMCQuanLyThuKHBS = tableHeaderKHBS.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == maTCTPath));
                                int intIndexcellMCQuanLyThuKHBS = tableHeaderKHBS.Header.StaticCells.FindIndex((f => f.ControlName == maTCTPath));
                                HTKKCMCCellInfo cellMCT_KHBS_LanTruoc = tableHeaderKHBS.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == mctPath));
                                int intIndexcellMCT_KHBS_LanTruoc = tableHeaderKHBS.Header.StaticCells.FindIndex((f => f.ControlName == mctPath));
                                HTKKCMCCellInfo cellLoaiToKhaiKHBS = tableHeaderKHBS.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == maDVTPath));
                                int intIndexCellLoaiToKhaiKHBS = tableHeaderKHBS.Header.StaticCells.FindIndex((f => f.ControlName == maDVTPath));
                                HTKKCMCCellInfo cellGCNKhauTruKHBS = tableHeaderKHBS.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == dvtPath));
                                int intIndexcellGCNKhauTruKHBS = tableHeaderKHBS.Header.StaticCells.FindIndex((f => f.ControlName == dvtPath));
                                HTKKCMCCellInfo cellMaCQTKHBS = tableHeaderKHBS.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == prefixPath));
                                int intIndexcellMaCQTKHBS = tableHeaderKHBS.Header.StaticCells.FindIndex((f => f.ControlName == prefixPath));
                                // The KHBS_LanTruoc MaTCTPath value, or an empty string. It
                                // decides below whether existence is checked by column BY or by
                                // key.
                                string strMaCQTKHBS = (cellMCQuanLyThuKHBS != null) ? cellMCQuanLyThuKHBS.Value : "";
                                // Without an MCTPath cell there is no value to compare, so the
                                // table is skipped. The count test is always true here because of
                                // the guard above.
                                if ((cellMCT_KHBS_LanTruoc == null) && (tableHeaderKHBS.Header.StaticCells.Count > 0))
                                {
                                    continue;
                                }
                                // Same target sheet and table as in the first pass. The row base
                                // is read again here because earlier inserts do not change the
                                // template start.
                                int intindexsheetCTX = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                                SheetView viewCTX = winFpSpread.Sheets[intindexsheetCTX];
                                HTKKCMCTableInfo tableCTX = WinSettings.ToKhaiInfo.SheetInfos[intindexsheetCTX].Tables[ToTableindex];
                                int intCTRowStartX = tableCTX.Location.DataLocationTemplateRowStart;
                                ICellType typeview = viewCTX.Cells[0, 0].CellType;
                                TextCellType textCellType = new TextCellType();
                                // A row is written only when the group is not already in the
                                // target table. With a MaTCTPath value, the check looks for it in
                                // BY together with the caption in P. Without one, it looks for the
                                // key in H together with the caption. Groups written by the first
                                // pass are therefore not written again.
                                if ((!string.IsNullOrEmpty(strMaCQTKHBS) && !this.checkExitsTrongsView(viewCTX, tableCTX, intCol24, strMaCQTKHBS, intCol25, strCaption)) || (string.IsNullOrEmpty(strMaCQTKHBS) && !this.checkExitsTrongsView(viewCTX, tableCTX, intCol8, strKeyKHBS, intCol25, strCaption)))
                                {
                                    string strValueLanTruocKHBS = "";
                                    if (cellMCT_KHBS_LanTruoc != null)
                                    {
                                        // The KHBS_LanTruoc side of the comparison is the stored
                                        // header value of the MCTPath cell, formatted.
                                        strValueLanTruocKHBS = FormatValueLanTruocStatic(cellMCT_KHBS_LanTruoc, cellMCT_KHBS_LanTruoc.Value);
                                    }
                                    object valueDieuChinhKHBS = null;
                                    string strValueDieuChinhKHBS = "";
                                    string strMCTKHBS_LanTruoc = "";
                                    // The prefix value is added to the key lists only when
                                    // PrefixPath is set and the prefix cell exists. Adding it
                                    // keeps pathKHBS and listHeaderValueKHBS paired for the lookup
                                    // below.
                                    if (!string.IsNullOrEmpty(prefixPath) && (cellMaCQTKHBS != null))
                                    {
                                        strMCTKHBS_LanTruoc = cellMaCQTKHBS.Value;
                                        if (strMCTKHBS_LanTruoc != null)
                                        {
                                            if (!pathKHBS.Contains(prefixPath))
                                            {
                                                pathKHBS.Add(prefixPath);
                                            }
                                            listHeaderValueKHBS.Add(strMCTKHBS_LanTruoc);
                                        }
                                    }
                                    // Looks for a header group in the source grid that carries the
                                    // same key values, limited to the candidate tables of the
                                    // first pass. Without a grid there is no match.
                                    HTKKCMCTableInfo detectedHeader = (oldview == null) ? null : this.DetectIndexTableHeaderBySview(oldview, tbParents, pathKHBS, listHeaderValueKHBS, tableHeaderKHBS.TablePath);
                                    if (detectedHeader != null)
                                    {
                                        HTKKCMCCellInfo cellMCTKHBS;
                                        if (detectedHeader != null)
                                        {
                                            // The grid cell with the same control name as the
                                            // KHBS_LanTruoc MCTPath cell. Its position gives the
                                            // value to compare.
                                            cellMCTKHBS = detectedHeader.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == cellMCT_KHBS_LanTruoc.ControlName));
                                        }
                                        else
                                        {
                                            cellMCTKHBS = null;
                                        }
                                        if (oldview != null)
                                        {
                                            // As in the first pass, type "16" reads the raw value
                                            // and every other type reads the trimmed text.
                                            if (cellMCT_KHBS_LanTruoc.Controltype == "16")
                                            {
                                                valueDieuChinhKHBS = oldview.Cells[cellMCTKHBS.CellTemplate.RowIndex - 1, cellMCTKHBS.CellTemplate.ColIndex - 1].Value;
                                            }
                                            else
                                            {
                                                valueDieuChinhKHBS = oldview.Cells[cellMCTKHBS.CellTemplate.RowIndex - 1, cellMCTKHBS.CellTemplate.ColIndex - 1].Text.Trim();
                                            }
                                        }
                                    }
                                    // With no matching grid group, the value is still null when it
                                    // is formatted. The row is then changed whenever the
                                    // KHBS_LanTruoc value is non-empty.
                                    strValueDieuChinhKHBS = FormatValueDieuChinhStatic(cellMCT_KHBS_LanTruoc, valueDieuChinhKHBS);
                                    bool isChangedKHBS = false;
                                    if ((!string.IsNullOrEmpty(strValueLanTruocKHBS) || !string.IsNullOrEmpty(strValueDieuChinhKHBS)) && ((strValueLanTruocKHBS == null) || (strValueLanTruocKHBS.ToLower().Trim() != strValueDieuChinhKHBS.ToLower().Trim())))
                                    {
                                        // Same numeric rule as the first pass: two numeric strings
                                        // equal as doubles, such as "5" and "5.00", count as
                                        // unchanged.
                                        isChangedKHBS = !((strValueLanTruocKHBS != null) && (strValueDieuChinhKHBS != null) && GeneralFunctions.IsNumeric(strValueLanTruocKHBS) && GeneralFunctions.IsNumeric(strValueDieuChinhKHBS)) || (Convert.ToDouble(strValueLanTruocKHBS) != Convert.ToDouble(strValueDieuChinhKHBS));
                                    }
                                    if (!isChangedKHBS)
                                    {
                                        continue;
                                    }
                                    // Continues the shared offset. If the first pass wrote rows,
                                    // each row here is inserted below them.
                                    if (nextRow > 0)
                                    {
                                        GeneralFunctions.InsertTableRow(viewCTX, (intCTRowStartX + nextRow) - 1, -1, (intCTRowStartX + nextRow) - 1, -1, -1, WinSettings.ToKhaiInfo.SheetInfos[intindexsheetCTX], ToTableindex);
                                    }
                                    this.ThongTinThemChoKHBSMoi(viewCTX, intCTRowStartX + nextRow, intCol26, intsheetindex, intCol27, sheetName, intCol40, loaiThue);
                                    // The key is rebuilt because the prefix value may have been
                                    // appended. It is then stripped again, so column H matches the
                                    // key form used in the existence check.
                                    strKeyKHBS = GeneralFunctions.ListToString(listHeaderValueKHBS, " - ");
                                    if (!string.IsNullOrEmpty(prefixPath) && ((cellMaCQTKHBS != null) && !string.IsNullOrEmpty(strMCTKHBS_LanTruoc)))
                                    {
                                        strKeyKHBS = strKeyKHBS.Replace(" - " + strMCTKHBS_LanTruoc, "");
                                    }
                                    viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol8 - 1].Value = strKeyKHBS;
                                    viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol24 - 1].Value = strMaCQTKHBS;
                                    viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol25 - 1].Value = strCaption;
                                    viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol45 - 1].Value = maChiTieu;
                                    // When a grid group was found, the MCTPath cell type is copied
                                    // from the grid. If the copy does not happen, or there is no
                                    // grid group, the columns are formatted from the KHBS_LanTruoc
                                    // cell info instead.
                                    if ((oldview != null) && (detectedHeader != null))
                                    {
                                        bool cellTypeUpserted = GeneralFunctions.UpsertCellType(intindexsheetCTX, intCTRowStartX + nextRow, intCol28, oldview, cellMCT_KHBS_LanTruoc.CellTemplate.RowIndex, cellMCT_KHBS_LanTruoc.CellTemplate.ColIndex);
                                        if (cellTypeUpserted)
                                        {
                                            FormatCol4567(intindexsheetCTX, intCTRowStartX + nextRow, intCol28, viewCTX, intCol16, intCol28, intCol41, intCol52);
                                        }
                                        else
                                        {
                                            GeneralFunctions.FormatCol4567KHBSBySinfoStatic(cellMCT_KHBS_LanTruoc, viewCTX, intCTRowStartX + nextRow, intCol16, intCol28, intCol41, intCol52);
                                        }
                                    }
                                    else
                                    {
                                        GeneralFunctions.FormatCol4567KHBSBySinfoStatic(cellMCT_KHBS_LanTruoc, viewCTX, intCTRowStartX + nextRow, intCol16, intCol28, intCol41, intCol52);
                                    }
                                    // Column R gets the KHBS_LanTruoc value, stored as a double
                                    // for type "16", with a non-numeric value giving 0.0.
                                    if (cellMCT_KHBS_LanTruoc.Controltype == "16")
                                    {
                                        viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol16 - 1].Value = GeneralFunctions.IsNumeric(strValueLanTruocKHBS) ? ((object)Convert.ToDouble(strValueLanTruocKHBS)) : ((object)0.0);
                                    }
                                    else
                                    {
                                        viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol16 - 1].Value = strValueLanTruocKHBS;
                                    }
                                    // Column V is written as 0 for type "16" and as an empty
                                    // string for every other type. The grid value read above only
                                    // takes part in the change test.
                                    if (cellMCT_KHBS_LanTruoc.Controltype == "16")
                                    {
                                        viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol28 - 1].Value = 0;
                                    }
                                    else
                                    {
                                        viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol28 - 1].Value = "";
                                    }
                                    XmlNode tableSourceKHBS = null;
                                    // In this pass the value comes only from the KHBS_LanTruoc
                                    // header, with no grid fallback.
                                    string intTieuMucKHBS = this.FindTieuMucInTableHeader(tableHeaderKHBS, intsheetindex, tablePath, mctPath, ref tableSourceKHBS);
                                    viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol30 - 1].Value = intTieuMucKHBS;
                                    viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol55 - 1].Value = intNopThua;
                                    viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol32 - 1].Value = cellMCT_KHBS_LanTruoc.Controltype;
                                    viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol34 - 1].Value = loaiChiTieu;
                                    viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol35 - 1].Value = string.IsNullOrEmpty(strManual) ? "0" : strManual;
                                    viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol41 - 1].Value = viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol15 - 1].Value;
                                    // Column BL stays empty in this pass, and the key in H gets no
                                    // prefix.
                                    viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol43 - 1].Value = "";
                                    this.UpdateCtForDoiTac(loaiChiTieu, intCTRowStartX + nextRow);
                                    viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol42 - 1].Value = Functions.FomartKey(tablePath, mctPath);
                                    // LoaiThue handling is the same as in the first pass,
                                    // including the call on the source grid.
                                    if (!string.IsNullOrEmpty(loaiThue))
                                    {
                                        this.ChangeCellTypeHoachToan(intCTRowStartX + nextRow, intCol28);
                                        if (oldview != null)
                                        {
                                            this.SetLoaiTienStatic(oldview, WinSettings.ToKhaiInfo.SheetInfos[intsheetindex], mapCt, "");
                                        }
                                    }
                                    GeneralFunctions.SetRowHeight(viewCTX, intCTRowStartX + nextRow);
                                    // Advanced only after the row is fully written, so the
                                    // returned offset counts rows from both passes.
                                    nextRow++;
                                }
                            }
                        }
                        catch (Exception exception)
                        {
                            // A failure in one KHBS_LanTruoc table is logged with the source sheet
                            // name and MCT, and the loop moves on to the next table.
                            HTKKFile.Log(MethodBase.GetCurrentMethod().Name + "header lỗi ở sheet " + sheetName + " MCT " + maChiTieu, exception);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Catches failures outside the per-table loops, such as reading the attributes or
                // sheet info, and returns the offset reached so far.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name + "header lỗi ở sheet " + sheetName + " MCT " + maChiTieu, exception);
            }
            // The offset at which the next call should start writing in the same target table.
            return nextRow;
        }
    }
}
