/*
 * Handles the KHBS part of the form. Each method recomputes its sheet indices from
 * SheetInfos.Count: the last sheet is the KHBS appendix sheet (PL) and the one before it is the
 * KHBS TK sheet. The code fills combo boxes, builds key-to-caption dictionaries from the
 * MapMCT.xml node for the current MenuID, reacts to cell edits by copying or recomputing values on
 * the TK sheet, and loads and shows appendix sheets from the menu XML. Spreadsheet positions come
 * from 1-based cell templates, so every lookup subtracts 1. Failures are logged through
 * HTKKFile.Log and swallowed, so callers see no exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;



namespace HTKK
{
    public partial class frmWinToKhai : System.Windows.Forms.Form
    {
        /// <summary>
        /// Puts a combo box filled from dicTieuMucKHBS into column C of every data row of three
        /// fixed tables on the TK sheet. The tables are handled in order A1_2, A4, A5.
        /// </summary>
        public void UpdateTieuMucFor_01_KHBS()
        {
            try
            {
                int indexSheet = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;

                List<HTKKCMCTableInfo> tables = WinSettings.ToKhaiInfo.SheetInfos[indexSheet].Tables;
                // FindIndex gives -1 for a missing path. Indexing tables with -1 then throws, and
                // the catch at the end skips this table and every table after it.
                int _01_KHBS_IDX_TABLE_A1_2 = tables.FindIndex(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_I/Muc_1/ChiTiet");
                int _01_KHBS_IDX_TABLE_A4 = tables.FindIndex(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_II/ChiTiet");
                int _01_KHBS_IDX_TABLE_A5 = tables.FindIndex(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_III/ChiTiet");

                SheetView sheet = winFpSpread.Sheets[indexSheet];
                int columnTieuMuc = HTKKFile.ColumnLettersToIndex("C");
                //_01_KHBS_IDX_TABLE_A1_2
                var tmp = tables[_01_KHBS_IDX_TABLE_A1_2];

                var rowStart = tmp.Location.DataLocationTemplateRowStart;


                // One combo per entry of RowsValues, counted from the template start row. For
                // example, a start of 20 with 3 rows gives rows 20, 21 and 22.
                for (int i = 0; i < tmp.RowsValues.Count; i++)
                {
                    GeneralFunctions.InsertCombobox(sheet, rowStart + i, columnTieuMuc, dicTieuMucKHBS, true);
                }
                //_01_KHBS_IDX_TABLE_A4
                var tmp4 = tables[_01_KHBS_IDX_TABLE_A4];

                var rowStart4 = tmp4.Location.DataLocationTemplateRowStart;

                for (int i = 0; i < tmp4.RowsValues.Count; i++)
                {
                    GeneralFunctions.InsertCombobox(sheet, rowStart4 + i, columnTieuMuc, dicTieuMucKHBS, true);
                }
                //_01_KHBS_IDX_TABLE_A5
                var tmp5 = tables[_01_KHBS_IDX_TABLE_A5];

                var rowStart5 = tmp5.Location.DataLocationTemplateRowStart;

                for (int i = 0; i < tmp5.RowsValues.Count; i++)
                {
                    GeneralFunctions.InsertCombobox(sheet, rowStart5 + i, columnTieuMuc, dicTieuMucKHBS, true);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }

        }

        /// <summary>
        /// Builds a key-to-caption list from the MapMCT.xml node of the current menu. Only child
        /// nodes aimed at the PL sheet contribute. Dynamic 0 nodes add their own caption. Dynamic 1
        /// nodes copy the choices of a combo box found in another sheet's table.
        /// </summary>
        public Dictionary<string, string> GetDMTenChiTieuKHBS()
        {
            try
            {
                int indexSheetPLKHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                int indexSheetTKKHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;

                Dictionary<string, string> ddList = new Dictionary<string, string>();
                XmlNode node = WinFnProcess.GetMCT01("MapMCT.xml", WinSettings.ToKhaiInfo.MenuID);
                // A missing menu node yields an empty dictionary. An exception outside the
                // per-node handler yields null, so callers must handle both.
                if (node == null)
                    return ddList;


                foreach (XmlNode nodeMap in node.ChildNodes)
                {
                    try
                    {
                        int dynamic = nodeMap.Attributes["Dynamic"] == null ? -1 : Convert.ToInt32(nodeMap.Attributes["Dynamic"].Value);
                        // Nested ternary: with no ToSheetIndex the value is -1, "01-1" maps to the
                        // last sheet, and any other value maps to the second-to-last sheet.
                        int toSheetIdx = nodeMap.Attributes["ToSheetIndex"] != null ? nodeMap.Attributes["ToSheetIndex"].Value.Trim() == "01-1" ? indexSheetPLKHBS : indexSheetTKKHBS : -1;
                        // This ends the whole scan, not just this node, so nodes after the first
                        // one lacking Dynamic or ToSheetIndex are never read.
                        if (dynamic < 0 || toSheetIdx < 0)
                        {
                            break;
                        }
                        if (indexSheetPLKHBS == toSheetIdx)
                        {
                            if (dynamic == 0)
                            {

                                string caption = nodeMap.Attributes["Caption"] == null ? "" : nodeMap.Attributes["Caption"].Value.ToString().Trim();
                                string mctPath = nodeMap.Attributes["MCTPath"] == null ? "" : nodeMap.Attributes["MCTPath"].Value.ToString().Trim();
                                string value = nodeMap.Attributes["MCT"] == null ? "" : nodeMap.Attributes["MCT"].Value.ToString().Trim();
                                // When several nodes produce the same key, the first one wins and
                                // later captions are dropped.
                                string key = Functions.FomartKey(value, mctPath);
                                if (!ddList.ContainsKey(key))
                                    ddList.Add(key, caption);
                            }

                            if (dynamic == 1)
                            {
                                string caption = nodeMap.Attributes["Caption"] == null ? "" : nodeMap.Attributes["Caption"].Value.ToString().Trim();
                                string tablePath = nodeMap.Attributes["TablePath"] == null ? "" : nodeMap.Attributes["TablePath"].Value.ToString().Trim();
                                string value = nodeMap.Attributes["MCT"] == null ? "" : nodeMap.Attributes["MCT"].Value.ToString().Trim();
                                int toTableSheetIndex = nodeMap.Attributes["SheetIndex"] == null ? -1 : Convert.ToInt32(nodeMap.Attributes["SheetIndex"].Value);
                                string tctPath = nodeMap.Attributes["TCTPath"] == null ? "" : nodeMap.Attributes["TCTPath"].Value;

                                // Nodes with no SheetIndex or no TCTPath cannot point at a source
                                // cell, so they are skipped without stopping the scan.
                                if (toTableSheetIndex < 0 || string.IsNullOrEmpty(tctPath))
                                {
                                    continue;
                                }

                                SheetView sheet = winFpSpread.Sheets[toTableSheetIndex];
                                var table = WinSettings.ToKhaiInfo.SheetInfos[toTableSheetIndex].Tables
                                    .FirstOrDefault(x => x.TablePath == tablePath);

                                if (table != null)
                                {
                                    var row = table.Location.DataLocationTemplateRowStart;
                                    // If no cell has this path, tablerowcol is null. The next line
                                    // then throws, and the handler below logs it and moves on to
                                    // the next node.
                                    var tablerowcol = table.RowsInfo.Cells.FirstOrDefault(x => x.Path.Equals(tctPath));

                                    // Reads the cell type at the table's template row; the -1
                                    // turns the 1-based template row and column into spreadsheet
                                    // indices.
                                    var cell = sheet.GetCellType(row - 1, tablerowcol.CellTemplate.ColIndex - 1);
                                    ComboBoxCellType combobox = new ComboBoxCellType();
                                    // The cell counts as a combo only when its runtime type name
                                    // equals ComboBoxCellType's exactly.
                                    if (cell.GetType().FullName == combobox.GetType().FullName)
                                    {
                                        string[] lstShow = ((ComboBoxCellType)cell).Items;
                                        string[] lstHide = ((ComboBoxCellType)cell).ItemData;

                                        // A combo without ItemData adds nothing to the dictionary.
                                        // Its display items go into the listTenChiTieuKHBS field
                                        // instead, and a later matching node overwrites them.
                                        if (lstHide.Count() == 0)
                                            listTenChiTieuKHBS = lstShow;
                                        else
                                        {
                                            for (int j = 0; j < lstShow.Count(); j++)
                                            {
                                                // The try sits inside the loop, so when ItemData is
                                                // shorter than Items, the failing index is logged
                                                // and the loop still continues.
                                                try
                                                {
                                                    // The key is built in two steps: the item's hidden
                                                    // value combined with MCT, and that result combined
                                                    // with the table path.
                                                    string key = Functions.FomartKey(lstHide[j], value);
                                                    key = Functions.FomartKey(key, tablePath);

                                                    // Empty keys, empty display texts and keys already
                                                    // present are skipped.
                                                    if (!ddList.ContainsKey(key) && !string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(lstShow[j]))
                                                        ddList.Add(key, lstShow[j]);
                                                }
                                                catch (Exception e)
                                                {
                                                    HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, e);
                                                }
                                            }
                                        }

                                    }
                                }
                            }

                        }
                    }
                    catch (Exception e)
                    {
                        HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, e);
                    }
                }
                return ddList;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Lists the manually entered indicators of one source sheet. A node is taken only if it
        /// targets the PL sheet, has Manual "1" and its SheetIndex equals sheetIndex. Unlike
        /// GetDMTenChiTieuKHBS, there is no per-node handler, so one non-numeric Dynamic or
        /// SheetIndex makes the whole call return null.
        /// </summary>
        public Dictionary<string, string> GetDMMaChiTieuTheoPhuLucKHBS(int sheetIndex)
        {
            try
            {

                int indexSheetPLKHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                int indexSheetTKKHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;

                Dictionary<string, string> ddList = new Dictionary<string, string>();
                XmlNode node = WinFnProcess.GetMCT01("MapMCT.xml", WinSettings.ToKhaiInfo.MenuID);
                if (node == null)
                    return ddList;

                foreach (XmlNode nodeMap in node.ChildNodes)
                {
                    int dynamic = nodeMap.Attributes["Dynamic"] == null ? -1 : Convert.ToInt32(nodeMap.Attributes["Dynamic"].Value);
                    int toSheetIdx = nodeMap.Attributes["ToSheetIndex"] != null ? nodeMap.Attributes["ToSheetIndex"].Value.Trim() == "01-1" ? indexSheetPLKHBS : indexSheetTKKHBS : -1;
                    int sheet_Index = nodeMap.Attributes["SheetIndex"] == null ? -1 : Convert.ToInt32(nodeMap.Attributes["SheetIndex"].Value);
                    string manual = nodeMap.Attributes["Manual"] == null ? "" : nodeMap.Attributes["Manual"].Value.Trim();
                    // A missing attribute does not stop the scan here; the node just fails this
                    // filter.
                    if (indexSheetPLKHBS == toSheetIdx && manual == "1" && sheet_Index == sheetIndex)
                    {
                        if (dynamic == 0)
                        {

                            string caption = nodeMap.Attributes["Caption"] == null ? "" : nodeMap.Attributes["Caption"].Value.ToString().Trim();
                            string mctPath = nodeMap.Attributes["MCTPath"] == null ? "" : nodeMap.Attributes["MCTPath"].Value.ToString().Trim();

                            // Dynamic 0 entries are keyed by MCTPath alone. Empty paths, empty
                            // captions and repeated paths are skipped.
                            if (!ddList.ContainsKey(mctPath) && !string.IsNullOrEmpty(mctPath) && !string.IsNullOrEmpty(caption))
                                ddList.Add(mctPath, caption);
                        }

                        if (dynamic == 1)
                        {
                            string caption = nodeMap.Attributes["Caption"] == null ? "" : nodeMap.Attributes["Caption"].Value.ToString().Trim();
                            string tablePath = nodeMap.Attributes["TablePath"] == null ? "" : nodeMap.Attributes["TablePath"].Value.ToString().Trim();
                            string tclPath = nodeMap.Attributes["MCTPath"] == null ? "" : nodeMap.Attributes["MCTPath"].Value.ToString().Trim();

                            // Here the table path is the first FomartKey argument, whereas
                            // GetDMTenChiTieuKHBS passes it second.
                            string key = Functions.FomartKey(tablePath, tclPath);
                            if (!ddList.ContainsKey(key) && !string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(caption))
                                ddList.Add(key, caption);
                        }

                    }
                }

                return ddList;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Handles a cell change on the TK sheet. iCol and iRow are compared with template
        /// positions minus 1, so they are 0-based spreadsheet indices.
        /// </summary>
        public void CellChange_Event_01_KHBS(int iCol, int iRow)
        {
            try
            {
                int _01_KHBS_IDX_SHEET_TK = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;

                HTKKCMCCellInfo cellNhap = WinSettings.ToKhaiInfo.SheetInfos[_01_KHBS_IDX_SHEET_TK].StaticCells.Find(cell => cell.Path.Equals("PL01_KHBS/Muc_A/Muc_I/Muc_3/ct3a_2"));

                SheetView sheet_TK = winFpSpread.Sheets[_01_KHBS_IDX_SHEET_TK];
                HTKKCMCSheetInfo tkSheetInfo = WinSettings.ToKhaiInfo.SheetInfos[_01_KHBS_IDX_SHEET_TK];
                // Only an edit of ct3a_2 triggers TinhSoTienPhatNopCham. If ct3a_2 is missing,
                // cellNhap is null and the whole handler ends in the catch.
                if (iCol == cellNhap.CellTemplate.ColIndex - 1 && iRow == cellNhap.CellTemplate.RowIndex - 1)
                {
                    TinhSoTienPhatNopCham();
                }
                // Runs after every change, whichever cell was edited.
                AnHienSoThueThuHoiHoanTienNopCham_01_KHBS();

                var lateTime = tkSheetInfo.StaticCells.FirstOrDefault(x => x.Path == "PL01_KHBS/Muc_B/Muc_I/ct_3_ngay");
                var lateMoney = tkSheetInfo.StaticCells.FirstOrDefault(x => x.Path == "PL01_KHBS/Muc_B/Muc_II/ct_1");
                var refundMoney = tkSheetInfo.StaticCells.FirstOrDefault(x => x.Path == "PL01_KHBS/Muc_B/Muc_I/ct_1");

                // A null lateTime throws here, and the catch then also skips
                // AnHienSoNgayVaSoTienNopCham_01_KHBS. An edit of ct_3_ngay recomputes the days
                // first and the amount second. Edits of either money cell recompute only the
                // amount.
                if (iRow == lateTime.CellTemplate.RowIndex - 1 && iCol == lateTime.CellTemplate.ColIndex - 1)
                {
                    TinhSoNgayNhanDuocTienHoanThue_01_KHBS(sheet_TK, true);
                    TinhSoTienChamNop_01_KHBS(sheet_TK, true);
                }
                else if (iRow == refundMoney.CellTemplate.RowIndex - 1 && iCol == refundMoney.CellTemplate.ColIndex - 1)
                {
                    TinhSoTienChamNop_01_KHBS(sheet_TK, true);
                }
                else if (iRow == lateMoney.CellTemplate.RowIndex - 1 && iCol == lateMoney.CellTemplate.ColIndex - 1)
                {
                    TinhSoTienChamNop_01_KHBS(sheet_TK, true);
                }

                // Runs last, after any recalculation above.
                AnHienSoNgayVaSoTienNopCham_01_KHBS();

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Copies the value of the cell named by AA_36 into ct3a_2 on the TK sheet.
        /// </summary>
        public void TinhSoNgayNopCham()
        {
            try
            {
                int _01_KHBS_IDX_SHEET_TK = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;

                // The returned array is used as [0] = column and [1] = row when reading.
                int[] _01_KHBS_NGAY_NOP_CHAM = GeneralFunctions.ArrayCellId("AA_36");
                HTKKCMCCellInfo cellNgayPhatNopCham = WinSettings.ToKhaiInfo.SheetInfos[_01_KHBS_IDX_SHEET_TK].StaticCells.Find(cell => cell.Path.Equals("PL01_KHBS/Muc_A/Muc_I/Muc_3/ct3a_2"));
                winFpSpread.Sheets[_01_KHBS_IDX_SHEET_TK].Cells[cellNgayPhatNopCham.CellTemplate.RowIndex - 1, cellNgayPhatNopCham.CellTemplate.ColIndex - 1].Value = winFpSpread.Sheets[_01_KHBS_IDX_SHEET_TK].Cells[_01_KHBS_NGAY_NOP_CHAM[1], _01_KHBS_NGAY_NOP_CHAM[0]].Value;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }

        }

        /// <summary>
        /// Fills the value tied to ct3a_2 on the TK sheet. For most menus it is copied from the
        /// cell named by AA_38. For the listed menus it is rebuilt by copying the TongCong10 table
        /// into the ChiTietSoTienChamNop table.
        /// </summary>
        public void TinhSoTienPhatNopCham()
        {
            try
            {
                int _01_KHBS_IDX_SHEET_TK = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                HTKKCMCSheetInfo tkSheetInfo = WinSettings.ToKhaiInfo.SheetInfos[_01_KHBS_IDX_SHEET_TK];
                FarPoint.Win.Spread.SheetView sheetTK = winFpSpread.Sheets[_01_KHBS_IDX_SHEET_TK];

                // This is a substring test on the comma-joined list, not a match against whole
                // items. A MenuID such as "C" also takes the else branch.
                if (!"I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                {
                    int[] _01_KHBS_TIEN_PHAT_NOP_CHAM = GeneralFunctions.ArrayCellId("AA_38");
                    var soTienNopCham = tkSheetInfo.StaticCells.Find(cell => cell.Path.Equals("PL01_KHBS/Muc_A/Muc_I/Muc_3/ct3b"));

                    // When ct3b is absent, nothing is written and no error is logged.
                    if (soTienNopCham != null)
                        sheetTK.Cells[soTienNopCham.CellTemplate.RowIndex - 1, soTienNopCham.CellTemplate.ColIndex - 1].Value = sheetTK.Cells[_01_KHBS_TIEN_PHAT_NOP_CHAM[1], _01_KHBS_TIEN_PHAT_NOP_CHAM[0]].Value;

                }
                else
                {
                    int COL_AW = HTKKFile.ColumnLettersToIndex("AW");
                    int COL_U = HTKKFile.ColumnLettersToIndex("U");
                    int COL_AV = HTKKFile.ColumnLettersToIndex("AV");
                    int COL_E = HTKKFile.ColumnLettersToIndex("E");
                    int COL_M = HTKKFile.ColumnLettersToIndex("M");
                    int COL_AN = HTKKFile.ColumnLettersToIndex("AN");

                    List<HTKKCMCTableInfo> tables = tkSheetInfo.Tables;
                    HTKKCMCTableInfo tableTotalA1_3 = tables.FirstOrDefault(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_I/Muc_1/TongCong10");
                    // If this table is missing, the index is -1, and the copy or the Tables lookup
                    // below throws, so the error is logged and nothing more runs.
                    int index_chitetsotienchamnop = tables.FindIndex(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_I/Muc_3/ChiTietSoTienChamNop");

                    // mapping cột giữa table total
                    Dictionary<int, int> dicMapTable = new Dictionary<int, int>();
                    // These are three column pairs passed to CopyTableToTable2: U with M, AW with
                    // E, and AV with AN. Adding a repeated key would throw.
                    dicMapTable.Add(COL_U, COL_M);
                    dicMapTable.Add(COL_AW, COL_E);
                    dicMapTable.Add(COL_AV, COL_AN);

                    Dictionary<string, int> dicSum = new Dictionary<string, int>();
                    // dicSum starts empty and is passed by ref. This method does not read it
                    // afterwards.
                    GeneralFunctions.CopyTableToTable2(sheetTK, tkSheetInfo, tableTotalA1_3, index_chitetsotienchamnop, dicMapTable, true, ref dicSum, true);

                    // Runs after the copy, on the same target table, so it sees the rows the copy
                    // produced.
                    GeneralFunctions.fpSpReindexingTableTemplate(sheetTK, WinSettings.ToKhaiInfo.SheetInfos[_01_KHBS_IDX_SHEET_TK].Tables[index_chitetsotienchamnop]);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Loads every appendix sheet named in the current menu XML that is not already working.
        /// The sheet info in SheetInfos is replaced, the sheet is rendered and made visible, and
        /// its name is recorded in DicSheet. Sheet node order is assumed to match the indices of
        /// SheetInfos and winFpSpread.Sheets.
        /// </summary>
        public void AddFullPLImportXML()
        {
            try
            {
                XmlNodeList sheetPLNodeLst = null;

                XmlDocument domDoc = new XmlDocument();
                // Reparsing OuterXml into a new document keeps GetElementsByTagName inside this
                // menu's subtree, and the search never touches WinSettings.xmlMenuNode itself.
                domDoc.LoadXml(WinSettings.xmlMenuNode.OuterXml);

                sheetPLNodeLst = domDoc.GetElementsByTagName("Sheet");
                // This is the number of trailing Sheet nodes left out: 2 when KieuKHBS is "3",
                // otherwise 1.
                int _01_KHBS_IDX_SHEET_PLKHBS = WinSettings.ToKhaiInfo.KieuKHBS == "3" ? 2 : 1;
                // Node 0 is always skipped. For example, with 6 Sheet nodes, KieuKHBS "3" gives i
                // = 1..3, and any other value gives i = 1..4.
                for (int i = 1; i < sheetPLNodeLst.Count - _01_KHBS_IDX_SHEET_PLKHBS; i++)
                {
                    if (!WinFnProcess.IsWorking(sheetPLNodeLst[i].Attributes["SheetName"].Value))
                    {

                        HTKKCMCSheetInfo sheetPL = WinFnProcess.GetHTKKSheetInfo(WinSettings.ToKhaiInfo, sheetPLNodeLst, i, true, WinSettings.TTPeriodInfo);
                        // The new info must be stored before ProcessSheet, because ProcessSheet
                        // takes the SheetInfos list and index i rather than the new sheet info.
                        WinSettings.ToKhaiInfo.SheetInfos[i] = sheetPL;
                        WinSpreadProcess.ProcessSheet(i, winFpSpread, WinSettings.ToKhaiInfo.SheetInfos);
                        winFpSpread.Sheets[i].Visible = true;

                        // Dictionary.Add throws for a name already present. The outer catch then
                        // ends the loop, so later sheets stay unloaded.
                        WinSettings.DicSheet.Add(sheetPLNodeLst[i].Attributes["SheetName"].Value, 2);
                    }
                    else
                    {
                        continue;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
    }
}
