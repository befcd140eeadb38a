/*
 * Fills the second-to-last sheet of the supplementary declaration form, which holds the summary of
 * allocated tax. Each path works out its sheet positions from the count of sheets in
 * WinSettings.ToKhaiInfo. For menu IDs found in "I7,I4,C7,I8,C8",
 * TinhSoThuePhaiNopKhauTruHoan_01_KHBS copies three detail sections into this sheet and totals
 * them. For all other menu IDs, CollectionDynamicPhanBo_01_KHBS rebuilds it. It clears the
 * per-annex blocks, then adds one block per annex listed by GetDMPhuLucPhanBoKHBS from the _mapMct
 * XML, and fills each block from that annex's nodes. Errors in every method are logged and
 * swallowed, so a failure leaves the sheet partly updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.Data;
using System.ComponentModel;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win;
using FarPoint.Win.Spread.Model;
using System.Management;

using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Business;
using TAX.HTKK.ComputeHash;


using Ionic.Zip;

using System.Security.Cryptography;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// Copies the three detail tables (sections I/1, II and III) into the summary sheet. For
        /// the listed menu IDs it also copies each one into its matching total table.
        /// </summary>
        private void TinhSoThuePhaiNopKhauTruHoan_01_KHBS()
        {
            try
            {
                // The summary sheet is always the second-to-last sheet. With 5 sheets its index is
                // 3, and the last sheet, index 4, is the supplementary explanation sheet.
                int tongHopSheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;

                SheetView tongHopSheet = this.winFpSpread.Sheets[tongHopSheetIndex];
                HTKKCMCSheetInfo sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[tongHopSheetIndex];

                //A
                int colA = HTKKFile.ColumnLettersToIndex("C");
                // Spreadsheet column letters are converted to indexes once here; only colB, colG
                // and colH are passed on below.
                int colC = HTKKFile.ColumnLettersToIndex("AT");
                //B
                int colB = HTKKFile.ColumnLettersToIndex("O");
                int colD = HTKKFile.ColumnLettersToIndex("AU");
                //C
                int colG = HTKKFile.ColumnLettersToIndex("U");
                int colH = HTKKFile.ColumnLettersToIndex("AV");

                List<HTKKCMCTableInfo> tables = sheetInfo.Tables;

                // FindIndex gives -1 when no table has the path; any exception that follows is
                // caught and logged below.
                int table1Index = tables.FindIndex(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_I/Muc_1/ChiTiet");
                int table3Index = tables.FindIndex(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_II/ChiTiet");
                int table5Index = tables.FindIndex(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_III/ChiTiet");

                // The second argument tells the transfer which of the three sections, 0, 1 or 2,
                // the table index belongs to.
                ChuyenTu_01_1_KHBS_Sang_01_KHBS(table1Index, "0");
                ChuyenTu_01_1_KHBS_Sang_01_KHBS(table3Index, "1");
                ChuyenTu_01_1_KHBS_Sang_01_KHBS(table5Index, "2");

                // String.Contains on the joined list, so the test passes when MenuID is any
                // substring of "I7,I4,C7,I8,C8".
                if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                {
                    HTKKCMCTableInfo tongCong10TableInfo = tables.FirstOrDefault(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_I/Muc_1/TongCong10");
                    HTKKCMCTableInfo tongCong12TableInfo = tables.FirstOrDefault(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_II/TongCong12");
                    HTKKCMCTableInfo tongCong13TableInfo = tables.FirstOrDefault(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_III/TongCong13");

                    // Column O maps to itself; it is the only entry in the column map passed to
                    // each copy.
                    Dictionary<int, int> exColumnMap = new Dictionary<int, int>();

                    exColumnMap.Add(colB, colB);

                    // Each detail table is copied into its own total table on the same sheet,
                    // using column AV and column U as the paired column arguments.
                    GeneralFunctions.CopyPaseTableToTable(tables[table1Index], tongCong10TableInfo, tongHopSheet, tongHopSheet, exColumnMap, colH, colH, colG, colG, "", sheetInfo, -1, "", true);
                    GeneralFunctions.CopyPaseTableToTable(tables[table3Index], tongCong12TableInfo, tongHopSheet, tongHopSheet, exColumnMap, colH, colH, colG, colG, "", sheetInfo, -1, "", true);
                    GeneralFunctions.CopyPaseTableToTable(tables[table5Index], tongCong13TableInfo, tongHopSheet, tongHopSheet, exColumnMap, colH, colH, colG, colG, "", sheetInfo, -1, "", true);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged under this method's name and not rethrown.
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }


        /// <summary>
        /// Returns annex ids mapped to sheet names for the annexes that belong on the summary
        /// sheet. The map is read from the child nodes of _mapMct.
        /// </summary>
        public Dictionary<string, string> GetDMPhuLucPhanBoKHBS()
        {
            try
            {
                // The last sheet is the one that ToSheetIndex "01-1" points to.
                int KhaiBoSungSheet = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                int sheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;

                Dictionary<string, string> lstSoHopDong_SheetName = new Dictionary<string, string>();

                // With no map loaded the result is an empty dictionary, not null.
                if (_mapMct != null)
                {
                    foreach (System.Xml.XmlNode node in _mapMct.ChildNodes)
                    {
                        // A node without SheetIndex gets id -1.
                        int idMaster = node.Attributes["SheetIndex"] == null ? -1 : Convert.ToInt32(node.Attributes["SheetIndex"].Value);
                        string sheetNamePath = node.Attributes["SheetName"] == null ? "" : node.Attributes["SheetName"].Value;
                        // ToSheetIndex "01-1" resolves to the last sheet, any other value to the
                        // summary sheet, and a missing attribute to -1. Only the summary-sheet
                        // case passes the next test.
                        int mysheetIndex = node.Attributes["ToSheetIndex"] != null ? node.Attributes["ToSheetIndex"].Value.Trim() == "01-1" ? KhaiBoSungSheet : sheetIndex : -1;
                        if (sheetIndex == mysheetIndex)
                        {
                            // The first node for an id wins, and later duplicates are ignored.
                            // Nodes with an empty or missing SheetName are skipped.
                            if (!lstSoHopDong_SheetName.ContainsKey(idMaster.ToString()) && !string.IsNullOrEmpty(sheetNamePath))
                            {
                                lstSoHopDong_SheetName.Add(idMaster.ToString(), sheetNamePath);
                            }
                        }
                    }
                }

                return lstSoHopDong_SheetName;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                // On failure the caller gets null instead of a dictionary.
                return null;
            }
        }

        /// <summary>
        /// Dung cho muc 01
        /// </summary>
        private void CollectionDynamicPhanBo_01_KHBS()
        {
            // Skipped for the menu IDs that TinhSoThuePhaiNopKhauTruHoan_01_KHBS treats specially.
            try
            {
                if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                    return;

                int colPhuLucSo = HTKKFile.ColumnLettersToIndex("B");
                int colHopDongSo = HTKKFile.ColumnLettersToIndex("E");
                int col_I_II_III_phanbo = HTKKFile.ColumnLettersToIndex("AU");
                int col_I_II_III_phanbo_1 = HTKKFile.ColumnLettersToIndex("AU");
                int col_I_II_III_phanbo_2 = HTKKFile.ColumnLettersToIndex("AV");
                int col_I_II_III_phanbo_3 = HTKKFile.ColumnLettersToIndex("AW");
                //Tờ khai chinh
                int sheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;

                int KhaiBoSungSheet = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;

                //TongHopSheet
                HTKKCMCSheetInfo sheetInfoTongHop = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex];
                SheetView worksheetTongHop = this.winFpSpread.Sheets[sheetIndex];
                // Table 1 is the first annex block. Tables before and after the block range are
                // left alone.
                int firstTongHopTable = 1;

                // The last two tables are excluded. With 6 tables, toTable is 4, and the loop
                // removes tables 3, 2 and 1 in that order.
                int toTable = sheetInfoTongHop.Tables.Count - 2;

                //Xóa block table của kê "Thông tin chi tiết"
                for (int tableIndex = toTable - 1; tableIndex >= 1; tableIndex--)
                {
                    // The loop runs backwards so removing a table does not shift the indexes still
                    // to be visited. The count is checked again because it shrinks as tables go.
                    if (tableIndex < sheetInfoTongHop.Tables.Count - 1)
                    {
                        if (sheetInfoTongHop.Tables[tableIndex] != null)
                        {
                            int tableRowStart = sheetInfoTongHop.Tables[tableIndex].Location.TableTemplateRowStart;
                            GeneralFunctions.RemoveTableF8New(worksheetTongHop, sheetInfoTongHop, tableIndex, true);
                        }
                    }
                }

                //Remove data row in "Thông tin chi tiết " 
                if (sheetInfoTongHop.Tables[firstTongHopTable].RowsValues.Count > 1)
                {
                    int dataStart = sheetInfoTongHop.Tables[firstTongHopTable].Location.DataLocationTemplateRowStart;
                    GeneralFunctions.RemoveDataRows(worksheetTongHop, firstTongHopTable, dataStart - 1, sheetInfoTongHop.Tables[firstTongHopTable].RowsValues.Count - 1, sheetInfoTongHop);
                }

                //clear default data in table
                if (sheetInfoTongHop.Tables[firstTongHopTable].RowsValues.Count > 0)
                {
                    int dataStart = sheetInfoTongHop.Tables[firstTongHopTable].Location.DataLocationTemplateRowStart;
                    foreach (HTKKCMCTableCellInfo cellInfoT in sheetInfoTongHop.Tables[firstTongHopTable].RowsInfo.Cells)
                    {
                        worksheetTongHop.Cells[dataStart - 1, cellInfoT.CellTemplate.ColIndex - 1].Value = cellInfoT.DefaultValue;
                    }
                }

                int iCount = 0;
                int ToSheetOrder = 0;
                // Each annex adds one block. The first reuses the cleared table, and every later
                // one is inserted with InsertTableF7 at position iCount before it is filled.
                foreach (KeyValuePair<string, string> myDictionary in GetDMPhuLucPhanBoKHBS())
                {
                    ToSheetOrder = Convert.ToInt32(myDictionary.Key);
                    if (iCount > 0)
                        GeneralFunctions.InsertTableF7(worksheetTongHop, sheetInfoTongHop, iCount);

                    IEnumerable<HTKKCMCTableInfo> query = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables.Where(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_I/Muc_2/DSachPLuc/BKePLuc");

                    // The block to fill is the table whose index equals the number of annex-list
                    // tables. After the second block is added the count is 2, so table 2 is used.
                    firstTongHopTable = query.Count();

                    HTKKCMCTableInfo tableInfoT = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables[firstTongHopTable];

                    // Writes the annex's number and sheet name into the block header.
                    SetSheetNameToTableHeader(worksheetTongHop, tableInfoT, myDictionary, colHopDongSo, col_I_II_III_phanbo_1, colPhuLucSo, (firstTongHopTable + 1), col_I_II_III_phanbo);

                    foreach (XmlNode thKhaiNode in this._mapMct.ChildNodes)
                    {
                        // The same sheet resolution as in GetDMPhuLucPhanBoKHBS, so only nodes of
                        // this annex that map to the summary sheet are processed.
                        int mysheetIndex = thKhaiNode.Attributes["ToSheetIndex"] != null ? thKhaiNode.Attributes["ToSheetIndex"].Value.Trim() == "01-1" ? KhaiBoSungSheet : sheetIndex : -1;

                        string myidMaster = thKhaiNode.Attributes["SheetIndex"] != null ? thKhaiNode.Attributes["SheetIndex"].Value.Trim() : "";
                        string myTenTinhPath = thKhaiNode.Attributes["TenTinhPath"] != null ? thKhaiNode.Attributes["TenTinhPath"].Value.ToString().Trim() : "";
                        string myPhanBoTheoTSC = thKhaiNode.Attributes["PhanBoTheoTSC"] != null ? thKhaiNode.Attributes["PhanBoTheoTSC"].Value.ToString().Trim() : "";

                        // Int32.Parse throws on an empty SheetIndex, and the catch below would
                        // then end the whole rebuild.
                        if (ToSheetOrder == Int32.Parse(myidMaster) && mysheetIndex == sheetIndex)
                        {
                            // Nodes with TenTinhPath fill a per-province header and detail rows.
                            // Nodes with only PhanBoTheoTSC use the static fill instead, and nodes
                            // with neither are ignored.
                            if (thKhaiNode.Attributes["TenTinhPath"] != null)
                            {
                                CollectionDetailSoThuePhaiNopTungTinhHeader_01_KHBS(thKhaiNode, Int32.Parse(myidMaster), (firstTongHopTable));
                                CollectionDetailSoThuePhaiNopTungTinh_01_KHBS(thKhaiNode, Int32.Parse(myidMaster), (firstTongHopTable));
                            }
                            else
                            {
                                if (thKhaiNode.Attributes["PhanBoTheoTSC"] != null)
                                    CollectionDetailSoThuePhaiNopTungTinh_Static_01_KHBS(thKhaiNode, Int32.Parse(myidMaster), (firstTongHopTable));
                            }
                        }
                    }
                    iCount += 1;
                }
                //Xóa các table F7 tại sheet01-1a
                IEnumerable<HTKKCMCTableInfo> query1 = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables.Where(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_I/Muc_2/DSachPLuc/BKePLuc");
                // Passes the current annex-list tables to RemoveTableF7IfNull before the templates
                // are reindexed.
                RemoveTableF7IfNull(worksheetTongHop, sheetInfoTongHop, query1.ToList());


                // The table templates are reindexed before the sheet template, so the row
                // positions stay in step with the inserts and removals.
                foreach (HTKKCMCTableInfo item in query1.ToList())
                    GeneralFunctions.fpSpReindexingTableTemplate(worksheetTongHop, item);

                GeneralFunctions.fpSpReindexingSheetTemplate(worksheetTongHop, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex]);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
    }
}
