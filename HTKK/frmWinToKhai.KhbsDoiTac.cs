/*
 * Rebuilds derived cells on one row of the form's last spread sheet according to a category code
 * from "1" to "4". It first clears five output cells, then reads a description cell and strips a
 * leading "code - " prefix, where the code comes from another cell on the same row. Each category
 * then copies codes and descriptions into its own set of columns. Any exception is logged, not
 * rethrown, so callers get no failure signal.
 */
using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Business;

namespace HTKK
{
    public partial class frmWinToKhai : System.Windows.Forms.Form
    {


        #region Event method

        /// <summary>
        /// Categories are matched as the strings "1" to "4"; any other value leaves the row with
        /// only the cleared cells. Every access subtracts one from both the row and column numbers,
        /// so this code treats both as one-based.
        /// </summary>
        public void UpdateCtForDoiTac(string loaiChiTieu, int row_01_1_KHBS)
        {
            try
            {
                //info đt
                int colLoaiDT = HTKKFile.ColumnLettersToIndex("B");
                int colDescDT = HTKKFile.ColumnLettersToIndex("H");
                int colMaSoDT = HTKKFile.ColumnLettersToIndex("BY");
                int colTenNNT_DT = HTKKFile.ColumnLettersToIndex("P");
                int colTenNNT_Code_DT = HTKKFile.ColumnLettersToIndex("R");
                int colTenSBS = HTKKFile.ColumnLettersToIndex("V");
                int colTenSBS_Code = HTKKFile.ColumnLettersToIndex("Z");
                int colMaTinh = HTKKFile.ColumnLettersToIndex("AD");
                int colMaTinh_Code = HTKKFile.ColumnLettersToIndex("AH");
                int colMaSoThue = HTKKFile.ColumnLettersToIndex("CA");
                //info ct
                int colCheck1 = HTKKFile.ColumnLettersToIndex("BR");
                int colCheck2 = HTKKFile.ColumnLettersToIndex("BS");
                int colLoaiCT = HTKKFile.ColumnLettersToIndex("BT");
                int colDescTenNNT = HTKKFile.ColumnLettersToIndex("G");
                int colTinh = HTKKFile.ColumnLettersToIndex("BV");
                int colTenNNT_CT = HTKKFile.ColumnLettersToIndex("BX");
                int colMaNNT_CT = HTKKFile.ColumnLettersToIndex("BW");
                int colTenSBS_CT = HTKKFile.ColumnLettersToIndex("BD");
                int colTenDL = HTKKFile.ColumnLettersToIndex("BN");
                int colMaDL_CT = HTKKFile.ColumnLettersToIndex("BO");
                int colMaDL = HTKKFile.ColumnLettersToIndex("BM");
                int colTenTinh = HTKKFile.ColumnLettersToIndex("BE");
                int colMaTinh_CT = HTKKFile.ColumnLettersToIndex("BF");
                int colGhiChu = HTKKFile.ColumnLettersToIndex("BG");
                int colTenNNT = HTKKFile.ColumnLettersToIndex("BH");
                int colDTSBS = HTKKFile.ColumnLettersToIndex("BI");
                int colDTDL = HTKKFile.ColumnLettersToIndex("BJ");
                int colDesTinh = HTKKFile.ColumnLettersToIndex("BK");
                int colMaTinhQL = HTKKFile.ColumnLettersToIndex("BL");
                // The target is the sheet at the last position of SheetInfos, which must line up
                // with winFpSpread.Sheets; an empty list gives index -1 and the exception is
                // logged.
                int sheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                SheetView sheetView = winFpSpread.Sheets[sheetIndex];
                // These five cells are cleared before branching so values from an earlier category
                // do not linger; categories 2 and 4 never write BE, BF, BI, BJ or BK, so those
                // cells stay empty.
                sheetView.Cells[row_01_1_KHBS - 1, colTenTinh - 1].Value = "";
                sheetView.Cells[row_01_1_KHBS - 1, colMaTinh_CT - 1].Value = "";
                sheetView.Cells[row_01_1_KHBS - 1, colDTSBS - 1].Value = "";
                sheetView.Cells[row_01_1_KHBS - 1, colDTDL - 1].Value = "";
                sheetView.Cells[row_01_1_KHBS - 1, colDesTinh - 1].Value = "";

                // Bắt đầu v4.9
                String tenSBS = sheetView.Cells[row_01_1_KHBS - 1, colDescDT - 1].Text.ToString().Trim();
                object ObjMa = sheetView.Cells[row_01_1_KHBS - 1, colMaTinhQL - 1].Value;
                string ma = ObjMa == null ? "" : ObjMa.ToString().Trim();
                // Example: ma "01" and text "01 - Ha Noi" give "Ha Noi", since the length passed
                // is the total minus 3 minus the code length. With an empty code or no matching
                // prefix, the full text is kept.
                if (ma != null && !string.IsNullOrEmpty(ma) && tenSBS.StartsWith(ma + " - "))
                    tenSBS = tenSBS.Substring(ma.Length + " - ".Length, tenSBS.Length - (" - ".Length + ma.Length));
                // Kết thúc v4.9

                if (loaiChiTieu == "1")//Loại 1
                {
                    // Category 1 copies column BY's raw value to BE and puts the stripped name in
                    // BF.
                    sheetView.Cells[row_01_1_KHBS - 1, colTenTinh - 1].Value = sheetView.Cells[row_01_1_KHBS - 1, colMaSoDT - 1].Value;
                    sheetView.Cells[row_01_1_KHBS - 1, colMaTinh_CT - 1].Value = tenSBS;
                    string ma01_1 = sheetView.Cells[row_01_1_KHBS - 1, colTenNNT_CT - 1].Text.Trim();
                    sheetView.Cells[row_01_1_KHBS - 1, colGhiChu - 1].Value = ma01_1;
                    string des01_1 = sheetView.Cells[row_01_1_KHBS - 1, colTenNNT_DT - 1].Text.Trim();
                    // The code taken from BX, followed by " - ", is passed with P's trimmed text
                    // to ReplaceFromStart, and the result goes to BH.
                    sheetView.Cells[row_01_1_KHBS - 1, colTenNNT - 1].Value = GeneralFunctions.ReplaceFromStart(des01_1, ma01_1 + " - ");

                    // Bắt đầu v4.9
                    sheetView.Cells[row_01_1_KHBS - 1, colMaTinhQL - 1].Value = ma;
                    // Kết thúc v4.9
                }
                if (loaiChiTieu == "2")//Loại 2
                {
                    // Category 2 copies raw Values, not trimmed text, and leaves BL unchanged.
                    sheetView.Cells[row_01_1_KHBS - 1, colGhiChu - 1].Value = sheetView.Cells[row_01_1_KHBS - 1, colTenNNT_CT - 1].Value;
                    sheetView.Cells[row_01_1_KHBS - 1, colTenNNT - 1].Value = sheetView.Cells[row_01_1_KHBS - 1, colDescDT - 1].Value;
                }
                if (loaiChiTieu == "3")//Loại 3
                {
                    // Category 3 follows category 1 but writes into BI and BJ instead of BE and
                    // BF.
                    sheetView.Cells[row_01_1_KHBS - 1, colDTSBS - 1].Value = sheetView.Cells[row_01_1_KHBS - 1, colMaSoDT - 1].Value;
                    sheetView.Cells[row_01_1_KHBS - 1, colDTDL - 1].Value = tenSBS;
                    string ma04_1 = sheetView.Cells[row_01_1_KHBS - 1, colTenNNT_CT - 1].Text.Trim();
                    sheetView.Cells[row_01_1_KHBS - 1, colGhiChu - 1].Value = ma04_1;
                    string des = sheetView.Cells[row_01_1_KHBS - 1, colTenNNT_DT - 1].Text.Trim() as string;
                    sheetView.Cells[row_01_1_KHBS - 1, colTenNNT - 1].Value = GeneralFunctions.ReplaceFromStart(des, ma04_1 + " - ");

                    // Bắt đầu v4.9
                    sheetView.Cells[row_01_1_KHBS - 1, colMaTinhQL - 1].Value = ma;
                    // Kết thúc v4.9
                }
                if (loaiChiTieu == "4")//Loại 4
                {
                    // Category 4 fills BG and BH in the same way as categories 1 and 3, but writes
                    // no code or name columns.
                    string ma04_2 = sheetView.Cells[row_01_1_KHBS - 1, colTenNNT_CT - 1].Text.Trim();
                    sheetView.Cells[row_01_1_KHBS - 1, colGhiChu - 1].Value = ma04_2;
                    string des = sheetView.Cells[row_01_1_KHBS - 1, colTenNNT_DT - 1].Text.Trim() as string;
                    sheetView.Cells[row_01_1_KHBS - 1, colTenNNT - 1].Value = GeneralFunctions.ReplaceFromStart(des, ma04_2 + " - ");
                    // Bắt đầu v4.9
                    sheetView.Cells[row_01_1_KHBS - 1, colMaTinhQL - 1].Value = GeneralFunctions.FormatKey2(ma, tenSBS, " - ");
                    // Kết thúc v4.9
                }
            }
            catch (Exception ex)
            {
                // Because the cells are cleared before any copying, a failure partway through can
                // leave the row partly updated.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        #endregion
    }
}
