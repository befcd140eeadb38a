/*
 * Sums one numeric column across several table blocks on a sheet, and tests a special case tied to
 * one menu and sheet. One sum reads the spread grid through row indexes from GeneralFunctions; the
 * other reads stored row values from tables filtered by key values. The two checks apply the same
 * "loai" equals "03" test, one to grid text and one to a stored row. Both read WinSettings, and
 * both log and return false on any exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Net.Sockets;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using System.Security.Cryptography.X509Certificates;

using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        #region Multiple table in 1 sheet

        /// <summary>
        /// Only tables whose TablePath equals tablePath are summed. Row indexes and colSum are
        /// 1-based, so row 10 with colSum 5 reads Cells[9, 4]. There is no try/catch here, so a
        /// non-numeric cell throws to the caller.
        /// </summary>
        public double TinhSumColMultiTableInSview(SheetView sView, List<HTKKCMCTableInfo> tables, List<int> colChecks, List<string> valueCompares, string tablePath, int colSum)
        {
            double ret = 0;

            if (tables.Count == 0) return ret;
            List<int> rowIndexs;

            foreach (HTKKCMCTableInfo table in tables)
            {
                // A tablePath that matches no table leaves the result at 0.
                if (table.TablePath != tablePath) continue;

                //Get row index
                rowIndexs = GeneralFunctions.GetRowIndexInSViewByCompares(sView, table, colChecks, valueCompares);
                //Sum
                if (rowIndexs.Count <= 0) continue;
                foreach (int rowIndex in rowIndexs)
                {
                    //Cộng tiền vào bảng cộng dồn
                    ret += Convert.ToDouble(sView.Cells[rowIndex - 1, colSum - 1].Value);
                }
            }
            return ret;
        }

        /// <summary>
        /// Unlike the grid version, this sums stored row values, and any exception is logged and
        /// yields 0.
        /// </summary>
        public double TinhSumColMultiTableInSinfo(List<HTKKCMCTableInfo> tables, List<string> listPath, List<string> listValues, string tablePath, string MCTPath)
        {
            double ret;

            int colSumIndex;
            List<HTKKCMCRowValue> rows;//Danh sách các dòng giá trị

            try
            {

                ret = 0;

                if (tables.Count == 0) return ret;

                //Lấy danh sách các bảng có chỉ tiêu khóa bằng giá trị của dòng
                List<HTKKCMCTableInfo> findTables = GeneralFunctions.GetTableByKeyBody(tables, listPath, listValues, tablePath);

                foreach (HTKKCMCTableInfo table in findTables)
                {
                    //Lấy index của ô cần tính tổng trong table
                    colSumIndex = table == null ? -1 : table.RowsInfo.Cells.FindIndex(ce => ce.CellPath == MCTPath);

                    //lấy nguyên dòng ra
                    rows = table == null ? null : GeneralFunctions.GetRowValueInTable(table, listPath, listValues);

                    //Từ danh sách dòng đó lấy lên giá trị rồi cộng
                    if (rows == null) continue;
                    foreach (HTKKCMCRowValue row in rows)
                    {
                        // A null row or missing column adds nothing, so one bad row does not stop
                        // the total.
                        ret += (row == null || colSumIndex < 0) ? 0 : Convert.ToDouble(row.RowValue[colSumIndex]);
                    }
                }

                return ret;
            }
            catch (Exception error)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, error);
                return 0;
            }
        }

        #endregion

        #region Đặc biệt phân bổ 01/KHBSS

        /// <summary> 
        /// Xét trường hợp đặc biệt của 01_KHBSS
        /// </summary>
        /// <param name="sheetIndex">Index of sheet</param>
        /// <param name="iRow">Row Index in Spread</param>
        public bool CheckTruongHopDacBietPhanBo_01_KHBSS_InView(FarPoint.Win.Spread.SheetView sView, int sheetIndex, int iRow)
        {
            try
            {
                // Both the menu and the sheet index must match. Otherwise the result is false
                // without reading the grid.
                if (WinSettings.MenuID == "N8" && sheetIndex == 12)
                {
                    // Only the first table of the sheet is searched, taking the first cell whose
                    // path contains "loai".
                    HTKKCMCTableCellInfo cell = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables[0].
                        RowsInfo.Cells.FirstOrDefault(r => r.CellPath.Contains("loai"));

                    if (cell == null) return false;

                    // ColIndex and iRow are 1-based, hence the -1 on both. Surrounding spaces are
                    // trimmed before the comparison.
                    if (sView.Cells[iRow - 1, cell.CellTemplate.ColIndex - 1].Text.Trim() == "03")
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception error)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, error);
                return false;
            }
        }

        /// <summary>
        /// Xét trường hợp đặc biệt của 01_KHBSS
        /// </summary>
        public bool CheckTruongHopDacBietPhanBo_01_KHBSS_InTable(int sheetIndex, HTKKCMCTableInfo table, HTKKCMCRowValue row)
        {
            try
            {
                if (WinSettings.MenuID == "N8" && sheetIndex == 12)
                {
                    // Uses the same "loai" lookup as the grid check, but by position within the
                    // row's stored values.
                    int loaiCellIndex = table.RowsInfo.Cells.FindIndex(r => r.CellPath.Contains("loai"));

                    // With no "loai" cell the value is empty, so the comparison fails and false is
                    // returned.
                    string loai = loaiCellIndex >= 0 ? row.RowValue[loaiCellIndex] : "";

                    if (loai.Trim() == "03")
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception error)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, error);
                return false;
            }
        }
        #endregion
    }
}
