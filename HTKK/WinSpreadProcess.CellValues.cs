/*
 * Moves values between FarPoint Spread sheets and the program's own data objects, and sets how
 * those sheets look and behave. Cell addresses arrive as "Letters_Row" strings such as "C_2",
 * which WinSetValue, WinGetText and WinSetBackColor split on '_' and turn into zero-based indexes.
 * The header, tax-code and data-dictionary writers all pass their values through WinSetValue. The
 * dynamic-data paths insert a row and copy the row above into it before writing, and
 * InsertDataRows fills many inserted rows by copying in doubling blocks. GetDataFromExcelFile
 * reads rows of an imported sheet until a stop marker in column B and reports where the next block
 * starts. Most methods catch exceptions and only log them through HTKKFile.Log, so a failure
 * part-way leaves earlier writes in place and the caller is not told.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using System.Globalization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Core;

namespace HTKK
{
    public partial class WinSpreadProcess
    {
        #region BaseForm
        /// <summary>
        /// <para>call progressForm</para>
        /// </summary>
        /// <param name="form"></param>
        public static void StartForm(ProgressForm form)
        {
            // ShowDialog blocks until the progress form closes; only Cancel and Abort produce a
            // message, and any other result passes without one.
            DialogResult resulted = form.ShowDialog();
            if (resulted == DialogResult.Cancel) MessageBox.Show("Operation has been cancelled");
            // The Abort message reads the exception from form.Result.Error; StartForm has no
            // catch, so a null Result or Error here surfaces to the caller as an exception.
            if (resulted == DialogResult.Abort) MessageBox.Show("Exception:" + Environment.NewLine + form.Result.Error.Message);
        }
        #endregion

        #region WinSpreadProcess
        /// <summary>
        /// get Data From Config File
        /// </summary>
        /// <param name="xmlConfigHeader"></param>
        public static void WinSetDataHeader(SheetView sView, HTKKHeaderInfo headerInfo, XmlDocument xmlConfigHeader, string dataFile)
        {
            try
            {
                // The XPath picks Cells elements under any Section whose DataFile attribute equals
                // dataFile; the value is pasted between single quotes, so it must not itself
                // contain a single quote.
                XmlNodeList nodeList = xmlConfigHeader.SelectNodes("/Sections/Section/Cells[@DataFile='" + dataFile + "']");
                if (nodeList != null && nodeList.Count > 0)
                {
                    // Only the first matching Cells element is used; any further matches are
                    // ignored.
                    XmlNodeList childNodes = nodeList[0].ChildNodes;
                    foreach (XmlNode childNode in childNodes)
                    {
                        // Every child is expected to carry PropertyInfo and CellID attributes; a
                        // child lacking one throws, the catch logs it, and the remaining children
                        // are not written.
                        string propertyInfo = childNode.Attributes["PropertyInfo"].Value;
                        string cellID = childNode.Attributes["CellID"].Value;
                        // The header property named by PropertyInfo is read from headerInfo,
                        // turned into text with ToString, and written through WinSetValue to the
                        // "Letters_Row" address in CellID.
                        string propertyValue = HTKKProperty.GetPropertyValue(headerInfo, propertyInfo).ToString();
                        WinSetValue(sView, cellID, propertyValue);
                    }
                }
            }
            catch (Exception ex)
            {
                // Cells written before the failure keep their new values.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Gán giá trị mã số thuế vào vị trí merge
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="maSoThue">giá trị</param>
        public static void WinSetDataMaSoThue(SheetView sView, string maSoThue)
        {
            try
            {
                // A null or empty tax code leaves the sheet untouched.
                if (!string.IsNullOrEmpty(maSoThue))
                {
                    char[] dataChar = maSoThue.ToCharArray();

                    // Danh sách các cell sẽ bắn dữ liệu vào
                    string[] cellIndex = new string[] { };

                    // Nếu là 10 ký tự thì hard code các col => không row
                    if (dataChar.Length == 10)
                    {
                        // 10 kí tự thì có 10 cột
                        cellIndex = new string[] { "C_2", "D_2", "E_2", "F_2", "G_2", "H_2", "I_2", "J_2", "K_2", "L_2" };
                    }
                    else
                    {
                        // 13 kí tự thì có 13 cột
                        cellIndex = new string[] { "C_2", "D_2", "E_2", "F_2", "G_2", "H_2", "I_2", "J_2", "K_2", "L_2", "N_2", "O_2", "P_2" };
                    }

                    // The 10-character layout fills C through L on row 2; any other length takes
                    // the 13-character layout, which continues at N, O and P and leaves column M
                    // empty between the two parts. A code shorter than its layout throws at the
                    // first missing character, the catch logs it and the cells already written
                    // stay; characters beyond the layout are ignored.
                    for (int i = 0; i < cellIndex.Length; i++)
                    {
                        // Each character goes into its own cell as a one-character string; for a
                        // 10-character code the fourth character lands in "F_2", row index 1.
                        WinSetValue(sView, cellIndex[i], dataChar[i].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Gán giá trị vào cell trên sheet(địa chỉ là chuỗi)
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="cellIndex"></param>
        /// <param name="value"></param>
        public static void WinSetValue(SheetView sView, string cellIndex, string value)
        {
            try
            {
                // The address is "ColumnLetters_RowNumber" with a 1-based row, e.g. "C_2"; an
                // address that does not split into exactly two parts is skipped with no message.
                string[] rowCol = cellIndex.Split('_');
                if (rowCol.Length == 2)
                {
                    // r là row => trừ 1 do tính trong spread tính từ 0
                    int r = int.Parse(rowCol[1]) - 1;
                    // c là column => trừ 1 do tính trong spread tính từ 0
                    int c = HTKKFile.ColumnLettersToIndex(rowCol[0]) - 1;

                    // Nếu cả row và col khác 0 thì được gán (trừ trường hợp 00_0)
                    if (r >= 0 & c >= 0)
                    {
                        // The row number and the index from ColumnLettersToIndex are each reduced
                        // by 1, so "C_2" writes row index 1; a result below zero, as with a row
                        // part of "0", skips the write, and a non-numeric row part makes int.Parse
                        // throw, which the catch logs.
                        sView.Cells[r, c].Value = value;
                    }
                }
            }
            catch (Exception ex)
            {
                // Because failures are only logged, loops such as those in WinSetValueToSpread
                // carry on with the next cell.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Binding get index excel
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="cellIndex"></param>
        /// <param name="value"></param>
        public static void WinSetValueByIndex(SheetView sView, string cellIndex, string value)
        {
            try
            {
                // Same parsing as WinSetValue except the column part is also a 1-based number, so
                // "3_5" writes row index 4, column index 2.
                string[] rowCol = cellIndex.Split('_');
                if (rowCol.Length == 2)
                {
                    // r là row => trừ 1 do tính trong spread tính từ 0
                    int r = int.Parse(rowCol[1]) - 1;
                    // c là column => trừ 1 do tính trong spread tính từ 0
                    int c = int.Parse(rowCol[0]) - 1;

                    // Nếu cả row và col khác 0 thì được gán (trừ trường hợp 00_0)
                    if (r >= 0 & c >= 0)
                    {
                        sView.Cells[r, c].Value = value;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// chèn mã số thuế vào header
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="value"></param>
        public static void FillMstHeader(SheetView sView, string value)
        {
            try
            {
                // A null value throws here and is logged before anything is cleared.
                char[] dataChar = value.ToCharArray();
                int len = dataChar.Length;
                int rowPos = 1;// vị trí row cần insert
                int colPos = 2;// vị trí col cần insert
                int dataPos = 0;// vị trí ký tự trong mst
                // The 14 cells of row index 1 from column index 2 through 15 are cleared first, so
                // a shorter code or an unsupported length never leaves characters of the previous
                // code behind.
                for (int i = 0; i < 14; i++)// xóa ô mst trước đó
                {
                    sView.Cells[1, (2 + i)].Value = "";
                }
                // A 10-character code goes into columns 2 through 11, one character per column;
                // lengths other than 10 and 13 only clear the row.
                if (len == 10)
                {
                    for (int j = 0; j < len; j++)
                    {
                        sView.Cells[rowPos, colPos].Value = dataChar[dataPos];
                        colPos++;
                        dataPos++;

                    }
                }
                if (len == 13)
                {
                    for (int j = 0; j < len; j++)
                    {
                        // For 13 characters the first ten fill columns 2 through 11; at j = 10
                        // colPos is 12 but the write goes to 13 and colPos jumps to 14, so column
                        // 12 stays blank and the last two characters land in 14 and 15, matching
                        // the gap at column M in WinSetDataMaSoThue.
                        if (j == 10)
                        {
                            sView.Cells[rowPos, colPos + 1].Value = dataChar[dataPos];
                            colPos += 2;
                            dataPos++;
                        }
                        else
                        {
                            sView.Cells[rowPos, colPos].Value = dataChar[dataPos];
                            colPos++;
                            dataPos++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }


        /// <summary>
        /// Gán giá trị trong file dữ liệu vào file xml
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="sheetInfo"></param>
        /// <param name="dictData"></param>
        public static void WinSetValueToSpread(SheetView sView, HTKKSheetInfo sheetInfo, Dictionary<string, List<DictInfo>> dictData)
        {
            try
            {
                // With null or empty data nothing is written, but the row and column trimming at
                // the end still runs.
                if (dictData != null && dictData.Count > 0)
                {
                    // "0" means a fixed layout: every non-empty value is written to its own
                    // address and no rows are added; any other DynamicData value takes the
                    // row-inserting path.
                    if (sheetInfo.DynamicData == "0")
                    {
                        foreach (KeyValuePair<string, List<DictInfo>> item in dictData)
                        {
                            List<DictInfo> dictInfoList = item.Value;
                            if (dictInfoList.Count > 0)
                            {
                                foreach (DictInfo cell in dictInfoList)
                                {
                                    if (!string.IsNullOrEmpty(cell.Value))
                                    {
                                        WinSetValue(sView, cell.Key, cell.Value);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // ii counts entries so the first entry is written into the sheet's
                        // existing rows and only later entries cause an insert.
                        int ii = 0;
                        foreach (KeyValuePair<string, List<DictInfo>> item in dictData)
                        {
                            if (ii == 0)
                            {
                                List<DictInfo> dictInfoList = item.Value;
                                if (dictInfoList.Count > 0)
                                {
                                    foreach (DictInfo cell in dictInfoList)
                                    {
                                        if (!string.IsNullOrEmpty(cell.Value))
                                        {
                                            WinSetValue(sView, cell.Key, cell.Value);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The entry key is a row index held as a string; a row is inserted
                                // at that index and the row above it is copied in from column
                                // index 1 across 100 columns before values are written, so key
                                // "15" inserts at index 15 and copies row index 14 into it.
                                sView.AddRows(int.Parse(item.Key), 1);
                                sView.CopyRange(int.Parse(item.Key) - 1, 1, int.Parse(item.Key), 1, 1, 100, false); //C# 

                                List<DictInfo> dictInfoList = item.Value;
                                if (dictInfoList.Count > 0)
                                {
                                    foreach (DictInfo cell in dictInfoList)
                                    {
                                        // Unlike the first entry, empty values are written here
                                        // too, replacing whatever the copy brought into those
                                        // cells.
                                        WinSetValue(sView, cell.Key, cell.Value);
                                    }
                                }
                            }
                            ii++;
                        }
                    }
                }
                // Shrinks the sheet to one row and one column past the last non-empty ones,
                // removing spare blank rows and columns; this also runs when dictData is null or
                // empty.
                sView.Rows.Count = sView.NonEmptyRowCount + 1;
                sView.Columns.Count = sView.NonEmptyColumnCount + 1;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Gán giá trị trong file dữ liệu vào file xml cho form 859, 860 (keys: rownum)
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="sheetInfo"></param>
        /// <param name="dictData"></param>
        public static void WinSetValueToSpread(SheetView sView, HTKKSheetInfo sheetInfo, SortedDictionary<int, List<DictInfo>> dictData)
        {
            // Follows the same two paths as the string-keyed overload, but the keys are integers
            // and the row and column counts are not trimmed afterwards.
            try
            {
                if (dictData != null && dictData.Count > 0)
                {
                    if (sheetInfo.DynamicData == "0")
                    {
                        // SortedDictionary enumerates keys in ascending order, so values are
                        // written top to bottom.
                        foreach (KeyValuePair<int, List<DictInfo>> item in dictData)
                        {
                            List<DictInfo> dictInfoList = item.Value;
                            if (dictInfoList.Count > 0)
                            {
                                foreach (DictInfo cell in dictInfoList)
                                {
                                    if (!string.IsNullOrEmpty(cell.Value))
                                    {
                                        WinSetValue(sView, cell.Key, cell.Value);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        int ii = 0;
                        foreach (KeyValuePair<int, List<DictInfo>> item in dictData)
                        {
                            if (ii == 0)
                            {
                                List<DictInfo> dictInfoList = item.Value;
                                if (dictInfoList.Count > 0)
                                {
                                    foreach (DictInfo cell in dictInfoList)
                                    {
                                        if (!string.IsNullOrEmpty(cell.Value))
                                        {
                                            WinSetValue(sView, cell.Key, cell.Value);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Here the key is taken as a 1-based row number: a row is inserted
                                // at index key − 1 and row index key − 2 is copied into it from
                                // column 0 across 100 columns, so key 20 inserts at index 19 and
                                // copies row index 18. Because inserts happen in ascending order,
                                // a key refers to the row's position after the earlier inserts.
                                sView.AddRows((item.Key - 1), 1);
                                sView.CopyRange(item.Key - 2, 0, (item.Key - 1), 0, 1, 100, false);

                                List<DictInfo> dictInfoList = item.Value;
                                if (dictInfoList.Count > 0)
                                {
                                    foreach (DictInfo cell in dictInfoList)
                                    {
                                        WinSetValue(sView, cell.Key, cell.Value);
                                    }
                                }
                            }
                            ii++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Get text from row and columns
        /// </summary>
        /// <param name="sView">Spreadsheet excel</param>
        /// <param name="cellIndex">Column - Row</param>
        /// <returns>string</returns>
        public static string WinGetText(SheetView sView, string cellIndex)
        {
            try
            {
                // cắt chuỗi cell
                string[] cellArr = cellIndex.Split('_');
                // "C_5" reads row index 4 and the column one below what ColumnLettersToIndex
                // returns for "C".
                return sView.GetText((int.Parse(cellArr[1]) - 1), HTKKFile.ColumnLettersToIndex(cellArr[0]) - 1);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            // A malformed address, such as one without '_' or with a non-numeric row, is logged
            // and yields an empty string, which the caller cannot tell apart from an empty cell.
            return string.Empty;
        }

        /// <summary>
        /// cai dat spread
        /// </summary>
        public static void WinSetupSpread(FpSpread winFpSpread)
        {
            try
            {
                // Cancelling every SubEditorOpening event keeps Spread from opening a sub-editor
                // for any cell; each call adds one more such handler to the control.
                winFpSpread.SubEditorOpening += (Sender, Args) => { Args.Cancel = true; };
                winFpSpread.Skin = DefaultSpreadSkins.Classic;
                winFpSpread.AllowCellOverflow = true;
                winFpSpread.AllowEditOverflow = true;
                winFpSpread.AllowColumnMove = false;
                winFpSpread.AllowRowMove = false;
                winFpSpread.AllowDragDrop = false;
                winFpSpread.AllowSheetMove = false;
                // Cells stay in edit mode permanently, and typing replaces the cell's content
                // instead of appending to it.
                winFpSpread.EditModePermanent = true;
                winFpSpread.EditModeReplace = true;
                winFpSpread.TextTipPolicy = FarPoint.Win.Spread.TextTipPolicy.Floating;
                winFpSpread.BorderStyle = System.Windows.Forms.BorderStyle.None;
                winFpSpread.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
                winFpSpread.ColumnSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
                winFpSpread.TabStrip.Editable = false;
                winFpSpread.TabStripInsertTab = false;
                winFpSpread.SetCursor((FarPoint.Win.Spread.CursorType)3, Cursors.Default);
                winFpSpread.SkipMouseProcessing = true;
                winFpSpread.VerticalScrollBarSmallChange = 1;
                winFpSpread.HorizontalScrollBarSmallChange = 1;
                winFpSpread.VisualStyles = (FarPoint.Win.VisualStyles)2;
                winFpSpread.InterfaceRenderer = null;
                winFpSpread.FocusRenderer = null;
                // The tab strip is always shown while its tabs cannot be renamed or added, set
                // just above, so the user can switch sheets but not change them.
                winFpSpread.TabStripPolicy = FarPoint.Win.Spread.TabStripPolicy.Always;
                // Set mặc định cấm sử dụng công thức
                winFpSpread.AllowUserFormulas = false;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// For each table, adds default rows to the table object to match the template rows on the
        /// sheet, then has fpSpReindexingTableTemplate reindex that table.
        /// </summary>
        public static void GetDataToTable(SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                for (int i = 0; i < sInfo.Tables.Count; i++)
                {
                    int dem = 0;
                    // The do-while always adds at least one row, then keeps adding while the cell
                    // dem rows below DataLocationTemplateRowStart in column iColumnSTT holds the
                    // marker text; marker text at start + 1 and start + 2 but not start + 3 gives
                    // three added rows.
                    do
                    {
                        dem++;
                        sInfo.Tables[i].addNewDefaultRow(0);

                    } while (sView.Cells[sInfo.Tables[i].Location.DataLocationTemplateRowStart + dem, sInfo.Tables[i].iColumnSTT].Text == "aa");

                    // Reindexing runs once per table after its rows are added; the try wraps the
                    // whole loop, so an exception in one table also skips every later table.
                    fpSpReindexingTableTemplate(sView, sInfo.Tables[i]);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// cai dat the hien spreadsheet khi view du lieu
        /// </summary>
        public static void WinSetupSpreadSheet(SheetView sView)
        {
            try
            {
                // Grid lines of type None with an empty colour, plus hidden row and column
                // headers, leave only the cells' own borders visible.
                GridLine horLine = new GridLine(GridLineType.None, System.Drawing.Color.Empty);
                GridLine verLine = new GridLine(GridLineType.None, System.Drawing.Color.Empty);
                sView.HorizontalGridLine = horLine;
                sView.VerticalGridLine = verLine;
                sView.RowHeader.Visible = false;
                sView.ColumnHeader.Visible = false;

                // Locked cells only resist editing while the sheet is protected, so Protect is set
                // and every column up to the last non-empty one is locked, making those columns
                // read-only; columns beyond NonEmptyColumnCount keep their own lock state.
                sView.Protect = true;
                Column col;
                for (int i = 0; i < sView.NonEmptyColumnCount; i++)
                {
                    col = sView.Columns[i];

                    col.Locked = true;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }


        /// <summary>
        /// cai dat the hien spreadsheet khi view du lieu
        /// </summary>
        public static void WinSetupSpreadReportSheet(SheetView sView)
        {
            try
            {
                // Applies the same grid, header and locking setup as WinSetupSpreadSheet, then
                // rewrites cell borders inside the non-empty area.
                GridLine horLine = new GridLine(GridLineType.None, System.Drawing.Color.Empty);
                GridLine verLine = new GridLine(GridLineType.None, System.Drawing.Color.Empty);
                sView.HorizontalGridLine = horLine;
                sView.VerticalGridLine = verLine;
                sView.RowHeader.Visible = false;
                sView.ColumnHeader.Visible = false;

                sView.Protect = true;
                for (int i = 0; i < sView.NonEmptyColumnCount; i++)
                {
                    Column col = sView.Columns[i];
                    col.Locked = true;
                }
                int endRow = sView.NonEmptyRowCount;
                int endCol = sView.NonEmptyColumnCount;

                // The style model is cast to DefaultSheetStyleModel; any other model type throws
                // here, and the catch logs it after the locking above has already been applied.
                FarPoint.Win.Spread.Model.DefaultSheetStyleModel dfStyleModel = (FarPoint.Win.Spread.Model.DefaultSheetStyleModel)sView.Models.Style;
                FarPoint.Win.Spread.StyleInfo stylecell = null;
                for (int i = 0; i < endRow; i++)
                {
                    for (int j = 0; j < endCol; j++)
                    {
                        // GetCompositeInfo merges the cell's style with the row, column and sheet
                        // defaults, so a border set at any of those levels is seen here.
                        stylecell = dfStyleModel.GetCompositeInfo(i, j, -1, null);
                        if (stylecell.Border is FarPoint.Win.ComplexBorder)
                        {
                            FarPoint.Win.ComplexBorder border = (FarPoint.Win.ComplexBorder)stylecell.Border;
                            if (border != null)
                            {
                                // A ComplexBorder with any side wider than zero becomes a
                                // LineBorder of width 1 on exactly those sides; a top of width 2
                                // with a bottom of 0 gives a LineBorder with only the top flag
                                // set. The colour is taken from the bottom side in every case.
                                if (border.Bottom.Width > 0 || border.Left.Width > 0 || border.Top.Width > 0 || border.Right.Width > 0)
                                {
                                    bool BLeft = false;
                                    bool BRight = false;
                                    bool BTop = false;
                                    bool BBottom = false;

                                    if (border.Bottom.Width > 0) BBottom = true;
                                    if (border.Left.Width > 0) BLeft = true;
                                    if (border.Top.Width > 0) BTop = true;
                                    if (border.Right.Width > 0) BRight = true;
                                    sView.Cells[i, j].Border = new FarPoint.Win.LineBorder(border.Bottom.Color, 1, BLeft, BTop, BRight, BBottom);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Xóa row trong bảng xml file nếu số row nhiều hơn 1
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="listCount"></param>
        /// <param name="rowIndex"></param>
        /// <param name="rowConfig"></param>
        /// <param name="activeSheetIndex"></param>
        public static void WinRemoveRow(SheetView sView, Dictionary<int, int> listCount, int rowIndex, int rowConfig, int activeSheetIndex)
        {
            try
            {
                // rowIndex is 1-based, so the Spread row removed is rowIndex − 1.
                sView.Rows.Remove(rowIndex - 1, 1);
                // The counter for activeSheetIndex drops by one; if that key is missing, the row
                // is already gone when the KeyNotFoundException is thrown and logged, and no
                // counter is created.
                listCount[activeSheetIndex] = listCount[activeSheetIndex] - 1;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }


        /// <summary>
        /// Binding get index excel
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="cellIndex"></param>
        public static void WinSetBackColor(SheetView sView, string cellIndex)
        {
            try
            {
                // cắt chuỗi cell
                string[] cellArr = cellIndex.Split('_');

                // The StyleInfo only carries the colour; the cell at the "Letters_Row" address
                // ends up with a white background, and a malformed address is logged instead.
                StyleInfo stInfor = new StyleInfo();
                stInfor.BackColor = System.Drawing.Color.White;
                sView.Cells[int.Parse(cellArr[1]) - 1, HTKKFile.ColumnLettersToIndex(cellArr[0]) - 1].BackColor = stInfor.BackColor;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Insert dữ liệu vào Excel
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="frRow"></param>
        /// <param name="frCol"></param>
        /// <param name="toRow"></param>
        /// <param name="toCol"></param>
        /// <param name="rowCount"></param>
        /// <param name="colCount"></param>
        public static void InsertDataRows(SheetView sView, int frRow, int frCol, int toRow, int toCol, int rowCount, int colCount)
        {
            // Zero rows does nothing; this method has no try, so Spread exceptions reach the
            // caller.
            if (rowCount == 0) return;

            // rowCount blank rows are inserted at frRow, and row frRow − 1 is the template copied
            // into all of them.
            sView.Rows.Add(frRow, rowCount);
            // number is floor(log2(rowCount)); each pass copies 2^i rows starting at the template,
            // so the filled block doubles: with frRow = toRow = 10 and rowCount = 5, number is 2,
            // pass 0 copies row 9 to 10, and pass 1 copies rows 9–10 to 11–12.
            int number = (int)Math.Floor(Math.Log(rowCount, 2));
            for (int i = 0; i < number; i++)
            {
                sView.CopyRange(frRow - 1, frCol, (int)(toRow + Math.Pow(2, i) - 1), toCol, (int)Math.Pow(2, i), colCount + 2, false); //C# 
            }
            // The last copy fills the remaining rowCount − 2^number + 1 rows at toRow + 2^number −
            // 1; in the example 2 rows from index 9 go to 13–14, completing 10–14. With rowCount 1
            // the loop is skipped and this copy alone fills toRow. Every copy spans colCount + 2
            // columns.
            sView.CopyRange(frRow - 1, frCol, (int)(toRow + Math.Pow(2, number) - 1), toCol, rowCount - (int)Math.Pow(2, number) + 1, colCount + 2, false);//C# 
        }

        /// <summary>
        /// GetDataFromExcelFile
        /// </summary>
        /// <param name="winFpSpread"></param>
        /// <param name="rowInfo"></param>
        /// <param name="DataLocationTaiBangKeRowStart"></param>
        /// <param name="flagStop"></param>
        /// <param name="rowStartNext"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public static List<HTKKCMCRowValue> GetDataFromExcelFile(FpSpread winFpSpread, HTKKCMCRowInfo rowInfo, int DataLocationTaiBangKeRowStart, string flagStop, out int rowStartNext, out string status)
        {
            // rowStartNext starts as the given start row, so a scan that finds no stop marker
            // reports that same value back; status stays empty unless a format check fails.
            rowStartNext = DataLocationTaiBangKeRowStart;
            status = "";
            List<HTKKCMCRowValue> rowValueContainers;
            HTKKCMCRowValue rowValue;
            // One is subtracted from this index wherever it is used, giving the column where stop
            // markers are looked for.
            int iColTemp = HTKKFile.ColumnLettersToIndex("B");

            try
            {
                rowValueContainers = new List<HTKKCMCRowValue>();
                int i = DataLocationTaiBangKeRowStart;
                // The loop starts at DataLocationTaiBangKeRowStart − 1, turning the 1-based start
                // row into a Spread row index, and runs to the last non-empty row.
                for (i--; i <= (winFpSpread.ActiveSheet.NonEmptyRowCount - 1); i++)
                {
                    // Contains is a substring test on the column-B text, so any text that is part
                    // of flagStop ends the data rows; a row whose column-B cell is empty also
                    // matches, since every string contains the empty string.
                    if (flagStop.Contains(winFpSpread.ActiveSheet.Cells[i, (iColTemp - 1)].Text))
                    {
                        for (int r = i + 1; r <= (winFpSpread.ActiveSheet.NonEmptyRowCount - 1); r++)
                        {
                            // For menu "03" the rows after the stop row are searched for the first
                            // non-empty column-B cell equal to one of the eight total-row tags,
                            // and that cell's zero-based row index becomes rowStartNext.
                            if (WinSettings.MenuID == "03")
                            {
                                if (!HTKKFormater.isNullString(winFpSpread.ActiveSheet.Cells[r, (iColTemp - 1)].Text.Trim()))
                                {
                                    bool flagstop = false;
                                    switch (winFpSpread.ActiveSheet.Cells[r, (iColTemp - 1)].Text.Trim())
                                    {
                                        case HTKKConstant.STRING_TAG_03KK_BANKE2_TOTAL_BR1:
                                            rowStartNext = r;
                                            flagstop = true;
                                            break;
                                        case HTKKConstant.STRING_TAG_03KK_BANKE2_TOTAL_BR2:
                                            rowStartNext = r;
                                            flagstop = true;
                                            break;
                                        case HTKKConstant.STRING_TAG_03KK_BANKE2_TOTAL_BR3:
                                            rowStartNext = r;
                                            flagstop = true;
                                            break;
                                        case HTKKConstant.STRING_TAG_03KK_BANKE2_TOTAL_BR4:
                                            rowStartNext = r;
                                            flagstop = true;
                                            break;
                                        case HTKKConstant.STRING_TAG_03KK_BANKE2_TOTAL_BR5:
                                            rowStartNext = r;
                                            flagstop = true;
                                            break;
                                        case HTKKConstant.STRING_TAG_03KK_BANKE2_TOTAL_BR6:
                                            rowStartNext = r;
                                            flagstop = true;
                                            break;
                                        case HTKKConstant.STRING_TAG_03KK_BANKE2_TOTAL_BR7:
                                            rowStartNext = r;
                                            flagstop = true;
                                            break;
                                        case HTKKConstant.STRING_TAG_03KK_BANKE2_TOTAL_BR8:
                                            rowStartNext = r;
                                            flagstop = true;
                                            break;
                                    }
                                    if (flagstop)
                                    {
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // Otherwise each pass looks at row r − 1, so the first pass
                                // re-checks the stop row itself; when its text is found in
                                // flagStop, rowStartNext becomes r + 2, the stop row index plus 3,
                                // before the per-menu offsets. A stop row at index 50 gives 53, or
                                // 52 for "68" and 55 for "95".
                                if (!HTKKFormater.isNullString(winFpSpread.ActiveSheet.Cells[(r - 1), (iColTemp - 1)].Text.Trim()))
                                    if (flagStop.IndexOf(winFpSpread.ActiveSheet.Cells[(r - 1), (iColTemp - 1)].Text.Trim()) > -1)
                                    {
                                        rowStartNext = r + 2;

                                        if (WinSettings.MenuID == "68")
                                        {
                                            rowStartNext = rowStartNext - 1;
                                        }

                                        if (WinSettings.MenuID == "95") rowStartNext = rowStartNext + 2;
                                        if (WinSettings.MenuID == "M6") rowStartNext = rowStartNext + 3;
                                        if (WinSettings.MenuID == "79") rowStartNext = rowStartNext + 2;
                                        if (WinSettings.MenuID == "T8") rowStartNext = rowStartNext + 3;
                                        if (WinSettings.MenuID == "L4" || WinSettings.MenuID == "N7" || WinSettings.MenuID == "L8") rowStartNext = rowStartNext - 1;
                                        if (WinSettings.MenuID == "D1") rowStartNext = rowStartNext + 3;
                                        break;
                                    }
                            }
                        }
                        // Reaching the stop row always ends the outer loop, so rows after it are
                        // never read as data, whether or not a next start was found.
                        break;
                    }

                    // Each row before the stop marker becomes one HTKKCMCRowValue; cells whose
                    // CellBangKe is null add nothing, so positions in RowValue follow only the
                    // mapped cells.
                    rowValue = new HTKKCMCRowValue();
                    for (int j = 0; j < rowInfo.Cells.Count; j++)
                    {
                        if (rowInfo.Cells[j].CellBangKe != null)
                        {
                            if (WinSettings.MenuID == "95")
                            {
                                // For menu "95" with a start row above 40, a cell whose index j
                                // appears among the semicolon-separated entries of this list
                                // stores an empty string instead of the sheet value.
                                string s = "#02TH;3;5;6;7;10;11;12;13;14;15;16;17;18;19";
                                bool iSkip = DataLocationTaiBangKeRowStart > 40 ? s.Split(';').Contains(j.ToString()) : false;

                                if (iSkip)
                                {
                                    rowValue.RowValue.Add("");
                                    continue;
                                }
                            }

                            // ColIndex is a 1-based column; a value below 1 means there is no
                            // source column, and an empty string is stored.
                            if (rowInfo.Cells[j].CellBangKe.ColIndex >= 1)
                            {
                                // Control type "14": text containing "/" is kept as it stands;
                                // otherwise a positive numeric value is read as an OLE Automation
                                // date and written as dd/MM/yyyy, while blank, zero or negative
                                // values store an empty string.
                                if (rowInfo.Cells[j].Controltype == "14")
                                {
                                    string ss = "";
                                    if (!HTKKFormater.isNullString(winFpSpread.ActiveSheet.Cells[i, (rowInfo.Cells[j].CellBangKe.ColIndex - 1)].Text.Trim()))
                                    {
                                        if (winFpSpread.ActiveSheet.Cells[i, (rowInfo.Cells[j].CellBangKe.ColIndex - 1)].Text.IndexOf("/") > -1)
                                            ss = winFpSpread.ActiveSheet.Cells[i, (rowInfo.Cells[j].CellBangKe.ColIndex - 1)].Text.Trim();
                                        else
                                        {
                                            if (ConvertHelpers.ConvertToDouble(winFpSpread.ActiveSheet.Cells[i, (rowInfo.Cells[j].CellBangKe.ColIndex - 1)].Value) > 0)
                                            {
                                                ss = DateTime.FromOADate(Convert.ToDouble(winFpSpread.ActiveSheet.Cells[i, (rowInfo.Cells[j].CellBangKe.ColIndex - 1)].Value, CultureInfo.InvariantCulture)).ToString("dd/MM/yyyy");

                                            }
                                        }
                                    }

                                    rowValue.RowValue.Add(ss);
                                }
                                else
                                {
                                    string ss = winFpSpread.ActiveSheet.Cells[i, (rowInfo.Cells[j].CellBangKe.ColIndex - 1)].Text.Trim();
                                    // Control type "16": when the shown text contains "E", the raw
                                    // Value's string is used instead, cut at its last ".0", so
                                    // "1234.0" becomes "1234".
                                    if (rowInfo.Cells[j].Controltype == "16")
                                    {
                                        if (ss.IndexOf("E") > -1)
                                        {
                                            string sss = winFpSpread.ActiveSheet.Cells[i, (rowInfo.Cells[j].CellBangKe.ColIndex - 1)].Value.ToString();
                                            if (sss.LastIndexOf(".0") > -1)
                                            {
                                                sss = sss.Substring(0, sss.LastIndexOf(".0"));
                                            }
                                            rowValue.RowValue.Add(sss);

                                            // If the stored value holds '.' or ',' while the
                                            // cell's DefaultValue holds neither, status gets the
                                            // cell address, the column letters for ColIndex
                                            // followed by the 1-based row i + 1, and an exception
                                            // is thrown; the catch returns null, so status is how
                                            // the caller locates the rejected cell.
                                            if ((sss.ToString().IndexOf(".") > -1 || sss.ToString().IndexOf(",") > -1) && rowInfo.Cells[j].DefaultValue.IndexOf(".") == -1 && rowInfo.Cells[j].DefaultValue.IndexOf(",") == -1)
                                            {
                                                status = HTKKFile.ColumnIndexToLetters(rowInfo.Cells[j].CellBangKe.ColIndex) + (i + 1);
                                                throw new Exception("Valid format");
                                            }
                                        }
                                        else
                                        {
                                            rowValue.RowValue.Add(ss);
                                            // The same separator check applies to values whose
                                            // text has no "E".
                                            if ((ss.ToString().IndexOf(".") > -1 || ss.ToString().IndexOf(",") > -1) && rowInfo.Cells[j].DefaultValue.IndexOf(".") == -1 && rowInfo.Cells[j].DefaultValue.IndexOf(",") == -1)
                                            {
                                                status = HTKKFile.ColumnIndexToLetters(rowInfo.Cells[j].CellBangKe.ColIndex) + (i + 1);
                                                throw new Exception("Valid format");
                                            }
                                        }
                                    }
                                    else
                                        rowValue.RowValue.Add(ss);
                                }
                            }
                            else
                                rowValue.RowValue.Add("");
                        }
                    }
                    rowValueContainers.Add(rowValue);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                // Any exception, the format check included, discards the rows read so far and
                // returns null, while rowStartNext and status keep whatever was set before it.
                return null;
            }
            return rowValueContainers;
        }
        #endregion
    }
}
