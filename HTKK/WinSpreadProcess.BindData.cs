/*
 * Fills FarPoint Spread sheets from declaration data held in HTKKCMCSheetInfo objects, and
 * renumbers their sequence-number (STT) columns. fpSpBindDataTemplate is the entry point: it
 * writes static, header and footer cells one by one, and for long tables on the listed sheets it
 * hands off to BindDataLarge. BindDataLarge and BindDataLargeReport fill whole blocks of values at
 * once through SetArray, with layout suspended and auto-calculation off. BindDataLargeExport turns
 * checkbox and date columns into plain text cells, and BindDataLargeAfterExport puts back checkbox
 * and mask cell types over the same ranges. The reindexing methods rewrite STT labels after rows
 * or sheets change; they log errors and swallow them, while the binding methods log and rethrow.
 */
using System;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using System.Web.Services;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Utilities.Core;
using System.Reflection;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class WinSpreadProcess
    {
        /// <summary>
        /// Binds one sheet in this order: sheet rename, selected-cell processing, sheet-level
        /// static cells, then for each table its header cells, its data rows and its footer cells.
        /// Template coordinates are 1-based, and direct sView indexing subtracts one. Any exception
        /// is logged under this method's name and rethrown to the caller.
        /// </summary>
        public static void fpSpBindDataTemplate(SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                // Keeps the sheet's current name in OldSheetName before renaming, so the earlier
                // name is still available after the rename.
                sInfo.OldSheetName = sView.SheetName;
                sView.SheetName = sInfo.SheetName;
                WinDoWorkEvent.ProcessSelectedCell(sInfo);
                int i, tabIndex;

                // Static cells pass their template RowIndex and ColIndex as they are, so
                // fpSpBindDataCell receives the same 1-based positions used elsewhere in this
                // method.
                for (i = 0; i < sInfo.StaticCells.Count; i++)
                {
                    fpSpBindDataCell(sView, sInfo.StaticCells[i].CellTemplate.RowIndex, sInfo.StaticCells[i].CellTemplate.ColIndex, sInfo.StaticCells[i].Controltype, sInfo.StaticCells[i].Value);
                }

                for (tabIndex = 0; tabIndex < sInfo.Tables.Count; tabIndex++)
                {
                    for (i = 0; i < sInfo.Tables[tabIndex].Header.StaticCells.Count; i++)
                    {
                        fpSpBindDataCell(sView, sInfo.Tables[tabIndex].Header.StaticCells[i].CellTemplate.RowIndex, sInfo.Tables[tabIndex].Header.StaticCells[i].CellTemplate.ColIndex, sInfo.Tables[tabIndex].Header.StaticCells[i].Controltype, sInfo.Tables[tabIndex].Header.StaticCells[i].Value);
                    }
                    HTKKFile.LogRun("DevUserA", "Step 1");

                    //Bọn bogg ghi rõ tờ 05-1BK-QTT-TNCN33,05-2BK-QTT-TNCN33 và tờ 05-3BK-QTT-TNCN33 dùng ký hiệu ";" để tách cột, tờ 05-DS-TNCN39 giống dấu ";" nên sẽ phân biệt thêm điều kiện trường hợp tờ này
                    string[] lst = "05-1BK-QTT-TNCN33;05-2BK-QTT-TNCN33;05-3BK-QTT-TNCN33;05-DS-TNCN39;BC26/AC68;02TH95;01-1/BK-XSBHĐC31".Split(';');

                    // The lookup key is the sheet name joined to the declaration menu ID. For
                    // example, sheet "05-1BK-QTT-TNCN" under menu "33" gives "05-1BK-QTT-TNCN33".
                    // Only the listed sheets with more than 500 rows use the bulk path; every
                    // other table is bound cell by cell.
                    if (lst.Contains(sInfo.SheetName + WinSettings.ToKhaiInfo.MenuID) && sInfo.Tables[tabIndex].RowsValues.Count > 500)
                    {
                        BindDataLarge(sView, sInfo, tabIndex, null);
                    }
                    else
                    {
                        // Each row is drawn only when the table has a positive template start row.
                        // Row i sits at 0-based sheet row DataLocationTemplateRowStart + i - 1.
                        for (i = 0; i < sInfo.Tables[tabIndex].RowsValues.Count; i++)
                        {
                            if (sInfo.Tables[tabIndex].Location.DataLocationTemplateRowStart > 0)
                            {
                                // A RowDisplay of "1" shows the row, and any other value,
                                // including empty, hides it.
                                if (sInfo.Tables[tabIndex].RowsValues[i].RowDisplay == "1") sView.Rows[sInfo.Tables[tabIndex].Location.DataLocationTemplateRowStart + i - 1].Visible = true;
                                else sView.Rows[sInfo.Tables[tabIndex].Location.DataLocationTemplateRowStart + i - 1].Visible = false;

                                // Value j of the row goes to the column of RowsInfo cell j, so
                                // each RowValue must hold at least as many entries as
                                // RowsInfo.Cells. The row passed here is
                                // DataLocationTemplateRowStart + i, in the same 1-based numbering
                                // as the static cells.
                                for (int j = 0; j < sInfo.Tables[tabIndex].RowsInfo.Cells.Count; j++)
                                {
                                    fpSpBindDataCell(sView, sInfo.Tables[tabIndex].Location.DataLocationTemplateRowStart + i, sInfo.Tables[tabIndex].RowsInfo.Cells[j].CellTemplate.ColIndex, sInfo.Tables[tabIndex].RowsInfo.Cells[j].Controltype, sInfo.Tables[tabIndex].RowsValues[i].RowValue[j]);
                                }

                                //Cột STT thông tin DL -- bắt đầu từ hàng i -> record từ sInfo->RowValues
                                if ((WinSettings.MenuID == "01" || WinSettings.MenuID == "I5") && sInfo.SheetName == "PL 01-2/TĐ-GTGT" && sView.Cells[sInfo.Tables[tabIndex].Location.DataLocationTemplateRowStart + i - 1, sInfo.Tables[tabIndex].iColumnSTT - 1].Text.isNullString() == false) continue;
                                // Menu "30" leaves the STT column as the template has it. For the
                                // PL 01-2/TĐ-GTGT sheet under menus "01" and "I5", the line above
                                // also skips any row whose STT cell already has text.
                                if (WinSettings.MenuID != "30")
                                    if (sInfo.Tables[tabIndex].CellTableSTT != null)
                                    {
                                        // The marker value "abc" numbers rows with letters instead
                                        // of digits.
                                        if (sInfo.Tables[tabIndex].CellTableSTT.Value == "abc")
                                        {
                                            //Đánh stt theo alphabel cho 02/QTT-TNCN
                                            string dataSTTAbc = "a~b~c~d~đ~e~g~h~i~k~l~m~n~o~p~q~r~s~t~u~v~x~y";
                                            // The list has 23 letters, and the index is capped at
                                            // 22. Rows 0 to 22 get their own letter, and every
                                            // later row gets the last one, "y".
                                            string[] arrSTTAbc = dataSTTAbc.Split('~').ToArray();

                                            // The formula is cleared first so that the letter
                                            // written next stays as plain text and is not
                                            // recalculated.
                                            sView.Cells[sInfo.Tables[tabIndex].Location.DataLocationTemplateRowStart + i - 1, sInfo.Tables[tabIndex].iColumnSTT - 1].ResetFormula();
                                            sView.Cells[sInfo.Tables[tabIndex].Location.DataLocationTemplateRowStart + i - 1, sInfo.Tables[tabIndex].iColumnSTT - 1].Text = arrSTTAbc[i >= 22 ? 22 : i];
                                        }
                                        else
                                        {
                                            // A numeric prefix gives labels like "2.1", "2.2": the
                                            // table's STT value, a dot, then the 1-based row
                                            // number.
                                            sView.Cells[sInfo.Tables[tabIndex].Location.DataLocationTemplateRowStart + i - 1, sInfo.Tables[tabIndex].iColumnSTT - 1].Text = sInfo.Tables[tabIndex].CellTableSTT.Value + "." + (i + 1);
                                        }
                                    }
                                    else sView.Cells[sInfo.Tables[tabIndex].Location.DataLocationTemplateRowStart + i - 1, sInfo.Tables[tabIndex].iColumnSTT - 1].Text = (i + 1).ToString();
                            }
                        }
                    }
                    // Footer cells are bound after the data rows, once for each table.
                    for (i = 0; i < sInfo.Tables[tabIndex].Footer.StaticCells.Count; i++)
                    {
                        fpSpBindDataCell(sView, sInfo.Tables[tabIndex].Footer.StaticCells[i].CellTemplate.RowIndex, sInfo.Tables[tabIndex].Footer.StaticCells[i].CellTemplate.ColIndex, sInfo.Tables[tabIndex].Footer.StaticCells[i].Controltype, sInfo.Tables[tabIndex].Footer.StaticCells[i].Value);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                // The exception is rethrown after logging, so callers still see the failure.
                throw ex;
            }
        }

        /// <summary>
        /// Writes a table's rows into the report layout with a single SetArray, using each cell's
        /// CellReport column instead of its template column. Passing rowValues appends those rows
        /// below the table's existing RowsValues. Passing null writes the table's own RowsValues
        /// from the report start row.
        /// </summary>
        public static void BindDataLargeReport(SheetView sView, HTKKCMCSheetInfo sInfo, int i, List<HTKKCMCRowValue> rowValues)
        {
            try
            {
                // Layout and auto-calculation are turned off during the bulk write, and the
                // finally block turns them back on even when the write fails.
                sView.FpSpread.SuspendLayout();
                sView.AutoCalculation = false;

                int colIndexFixed = sInfo.Tables[i].RowsInfo.Cells[0].CellTemplate.ColIndex - sInfo.Tables[i].iColumnSTT;
                List<HTKKCMCRowValue> rowValuesTmp = null;
                int rowsOffset = 0;
                int RowsCount = 0;

                if (rowValues != null)
                {
                    // In append mode the write position moves down by the number of rows the table
                    // already holds.
                    rowsOffset = sInfo.Tables[i].RowsValues.Count;
                    rowValuesTmp = rowValues;
                    RowsCount = rowValuesTmp.Count;
                }
                else
                {
                    rowValuesTmp = sInfo.Tables[i].RowsValues;
                    RowsCount = rowValuesTmp.Count;
                }

                HTKKCMCRowInfo RowsInfoTmp = sInfo.Tables[i].RowsInfo;
                int indexStart = 0;
                GC.Collect();
                GC.WaitForPendingFinalizers();

                int colNonEmpty = 0;
                // The array is as wide as the sheet's non-empty column count, so its columns line
                // up with sheet columns from column 0.
                int colNE = sView.NonEmptyColumnCount;

                object[,] arrValue = new object[RowsCount, colNE];
                for (int index1 = 0; index1 < RowsCount; index1++)
                {
                    List<string> rowValue = rowValuesTmp[indexStart + index1].RowValue;

                    int cellIndexJ = 0, rowValuesCount = rowValue.Count;

                    int index2 = colNonEmpty;
                    for (; index2 < colNE; index2++)
                    {
                        // Only sheet columns that some row cell reports into receive a value. On
                        // each match the next cell in RowsInfo order is used, which means the
                        // cells must be listed in increasing report-column order. For example,
                        // with report columns 2 and 4, array column 1 takes value 0 and array
                        // column 3 takes value 1.
                        if (sInfo.Tables[i].RowsInfo.Cells.Where(p => p.CellReport.ColIndex == index2 + 1).Count() > 0)
                        {
                            HTKKCMCCellBasicInfo cellBasicInfo = sInfo.Tables[i].RowsInfo.Cells[cellIndexJ].CellReport;

                            if (cellBasicInfo.ColIndex > 0)
                            {
                                // Dropdown values ("16") are stored as doubles. Checkbox values
                                // ("2") become "x" when they read TRUE, 1 or X in any letter case,
                                // and "" otherwise. Every other type is copied as text.
                                if (RowsInfoTmp.Cells[cellIndexJ].Controltype == "16") //dropdown
                                    arrValue[index1, cellBasicInfo.ColIndex - 1] = ConvertHelpers.ConvertToDouble(rowValue[cellIndexJ]);
                                else if (RowsInfoTmp.Cells[cellIndexJ].Controltype == "2")
                                {
                                    if (rowValue[cellIndexJ].ToUpper() == "TRUE" || rowValue[cellIndexJ].ToUpper() == "1" || rowValue[cellIndexJ].ToUpper() == "X")
                                        arrValue[index1, cellBasicInfo.ColIndex - 1] = "x";
                                    else arrValue[index1, cellBasicInfo.ColIndex - 1] = "";
                                }
                                else
                                {
                                    arrValue[index1, cellBasicInfo.ColIndex - 1] = rowValue[cellIndexJ];
                                }
                            }
                            cellIndexJ++;
                        }
                    }
                    // Column 0 is overwritten with the 1-based row number, whatever a mapped cell
                    // put there.
                    arrValue[index1, 0] = Convert.ToString(indexStart + index1 + 1);
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }

                // The whole block is written in one call starting at sheet column 0. The row is
                // DataLocationReportRowStart + rowsOffset, converted to 0-based.
                sView.SetArray(sInfo.Tables[i].Location.DataLocationReportRowStart + rowsOffset - 1, 0, arrValue);
                arrValue = null;

                HTKKFile.LogRun("DevUserA", "Out loop");
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                sView.AutoCalculation = true;
                sView.FpSpread.ResumeLayout();
            }
        }

        /// <summary>
        /// Fills a template table in blocks of 10,000 rows. Each block is one object array written
        /// with SetArray and then recalculated. rowValues has the same append-or-own-rows meaning
        /// as in BindDataLargeReport. For menus "31" and "33" the method then adjusts the height of
        /// rows that hold long text.
        /// </summary>
        public static void BindDataLarge(SheetView sView, HTKKCMCSheetInfo sInfo, int i, List<HTKKCMCRowValue> rowValues)
        {
            try
            {
                sView.FpSpread.SuspendLayout();
                sView.AutoCalculation = false;

                // colIndexFixed is the gap between the STT column and the first data column. For
                // example, with STT in column 1 and the first data cell in column 2, the gap is 1:
                // the row number goes to array column 0 and value 0 goes to array column 1.
                int colIndexFixed = sInfo.Tables[i].RowsInfo.Cells[0].CellTemplate.ColIndex - sInfo.Tables[i].iColumnSTT;
                List<HTKKCMCRowValue> rowValuesTmp = null;
                int rowsOffset = 0;
                int RowsCount = 0;

                if (rowValues != null)
                {
                    rowsOffset = sInfo.Tables[i].RowsValues.Count;
                    rowValuesTmp = rowValues;
                    RowsCount = rowValuesTmp.Count;
                }
                else
                {
                    rowValuesTmp = sInfo.Tables[i].RowsValues;
                    RowsCount = rowValuesTmp.Count;
                }

                HTKKCMCRowInfo RowsInfoTmp = sInfo.Tables[i].RowsInfo;
                int indexStart = 0, j = 0, jj, index;

                // The number of blocks is the row count divided by 10,000, rounded up. For 25,000
                // rows that gives 3 blocks: [0,10000), [10000,20000) and [20000,25000). With zero
                // rows it is forced to 1, which writes one empty array.
                int RowsCountTimes = RowsCount % 10000 > 0 ? (RowsCount / 10000) + 1 : (RowsCount / 10000);
                if (RowsCountTimes == 0) RowsCountTimes = 1;

                for (j = 0; j < RowsCountTimes; j++)
                {
                    HTKKFile.LogRun("DevUserA", "Start loop " + j + " - RowsCount: " + 10000);
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    // jj is the exclusive end of the block, capped at the total row count, so the
                    // last block may hold fewer than 10,000 rows.
                    jj = (j + 1) * 10000;
                    int RowsCount1 = 0;
                    if (jj > RowsCount)
                    {
                        jj = RowsCount;
                    }
                    indexStart = j * 10000;
                    RowsCount1 = jj - indexStart;
                    // The array is wide enough for the STT column, any gap columns and one column
                    // for each row cell.
                    object[,] arrValue = new object[RowsCount1, sInfo.Tables[i].RowsInfo.Cells.Count + colIndexFixed];
                    for (index = 0; index < RowsCount1; index++)
                    {
                        List<string> rowValue = rowValuesTmp[indexStart + index].RowValue;

                        int jLoop = rowValue.Count;
                        // For sheet "05-1BK-QTT-TNCN" the last value of each row is left out of
                        // the array.
                        if (sInfo.SheetName == "05-1BK-QTT-TNCN")
                            jLoop = rowValue.Count - 1;
                        for (int k = 0; k < jLoop; k++)
                        {
                            // Dropdown values become doubles. Checkbox values become real
                            // booleans, true for TRUE, 1 or X in any case and false otherwise.
                            // Other values stay as strings.
                            if (RowsInfoTmp.Cells[k].Controltype == "16") //dropdown
                                arrValue[index, k + colIndexFixed] = ConvertHelpers.ConvertToDouble(rowValue[k]);
                            else if (RowsInfoTmp.Cells[k].Controltype == "2")
                            {
                                if (rowValue[k].ToUpper() == "TRUE" || rowValue[k].ToUpper() == "1" || rowValue[k].ToUpper() == "X")
                                    arrValue[index, k + colIndexFixed] = true;
                                else arrValue[index, k + colIndexFixed] = false;
                            }
                            else
                            {
                                arrValue[index, k + colIndexFixed] = rowValue[k];
                            }
                        }
                        // Array column 0 gets the 1-based position of the row within the list
                        // being written.
                        arrValue[index, 0] = Convert.ToString(indexStart + index + 1);

                    }
                    // The start column, ColIndex - 1 - colIndexFixed, works out to iColumnSTT - 1,
                    // so array column 0 falls in the STT column. Each block starts 10,000 rows
                    // below the previous one.
                    sView.SetArray(sInfo.Tables[i].Location.DataLocationTemplateRowStart + rowsOffset + indexStart - 1, sInfo.Tables[i].RowsInfo.Cells[0].CellTemplate.ColIndex - 1 - colIndexFixed, arrValue);
                    HTKKFile.LogRun("SetArray", "Process loop " + j);
                    // Auto-calculation is off, so formulas are recalculated explicitly after each
                    // block.
                    sView.Recalculate();
                    GC.Collect();
                    // A full collection runs between blocks so the previous block's array can be
                    // released before the next one is allocated.
                    GC.WaitForPendingFinalizers();

                    arrValue = null;
                    HTKKFile.LogRun("AutoCaculation", "End loop " + j);
                }
                HTKKFile.LogRun("DevUserA", "Out loop");

                #region Chiều cao 05-TKN-TNCN
                // Rows are resized only for menus "31" and "33", over the template rows this call
                // covered.
                if (WinSettings.MenuID == "31" || WinSettings.MenuID == "33")
                {
                    int rowIndexBegin = sInfo.Tables[i].Location.DataLocationTemplateRowStart;
                    for (; rowIndexBegin < sInfo.Tables[i].Location.DataLocationTemplateRowStart + RowsCount; rowIndexBegin++)
                    {
                        int maxColIndex = 0;
                        // The widest text starts as column D. Rows whose column D is empty are
                        // left unchanged.
                        maxColIndex = HTKKFile.ColumnLettersToIndex("D") - 1;
                        string cellValueMax = sView.Cells[rowIndexBegin - 1, maxColIndex].Text;
                        if (cellValueMax.isNullString())
                            continue;

                        // Under menu "33", columns C and F are compared as well, and whichever of
                        // C, D and F has the longest text is kept.
                        if (WinSettings.MenuID == "33")
                        {
                            string tmpText = sView.Cells[rowIndexBegin - 1, HTKKFile.ColumnLettersToIndex("C") - 1].Text;
                            if (tmpText.isNullString() == false)
                            {
                                if (tmpText.Length > cellValueMax.Length)
                                {
                                    maxColIndex = HTKKFile.ColumnLettersToIndex("C") - 1;
                                    cellValueMax = tmpText;
                                }
                            }

                            tmpText = sView.Cells[rowIndexBegin - 1, HTKKFile.ColumnLettersToIndex("F") - 1].Text;
                            if (tmpText.isNullString() == false)
                            {
                                if (tmpText.Length > cellValueMax.Length)
                                {
                                    maxColIndex = HTKKFile.ColumnLettersToIndex("F") - 1;
                                    cellValueMax = tmpText;
                                }
                            }
                        }

                        Row row = sView.Rows[rowIndexBegin - 1];
                        float ratio = row.GetPreferredHeight();
                        // Only rows whose longest text runs over 20 characters grow. The new
                        // height is the preferred height plus five times the preferred-to-current
                        // height ratio. For example, preferred 40 and current 20 give a ratio of
                        // 2, so the height becomes 40 + 10 = 50.
                        if (cellValueMax.Length > 20)
                        {
                            float heightTmp = ratio / row.Height;
                            ratio = ratio + (heightTmp * 5);
                            row.Height = ratio;
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                sView.AutoCalculation = true;
                sView.FpSpread.ResumeLayout();
            }
        }

        /// <summary>
        /// Rewrites only the checkbox ("2"), day-month-year date ("14") and month-year ("19")
        /// columns as plain text, one column and one 10,000-row block at a time. It uses the same
        /// block arithmetic and append offset as BindDataLarge. Unlike BindDataLarge, it neither
        /// suspends layout nor turns off auto-calculation.
        /// </summary>
        public static void BindDataLargeExport(SheetView sView, HTKKCMCSheetInfo sInfo, int i, List<HTKKCMCRowValue> rowValues)
        {
            try
            {
                int colIndexFixed = sInfo.Tables[i].RowsInfo.Cells[0].CellTemplate.ColIndex - sInfo.Tables[i].iColumnSTT;
                List<HTKKCMCRowValue> rowValuesTmp = null;
                int rowsOffset = 0;
                int RowsCount = 0;

                if (rowValues != null)
                {
                    rowsOffset = sInfo.Tables[i].RowsValues.Count;
                    rowValuesTmp = rowValues;
                    RowsCount = rowValuesTmp.Count;
                }
                else
                {
                    rowValuesTmp = sInfo.Tables[i].RowsValues;
                    RowsCount = rowValuesTmp.Count;
                }

                HTKKCMCRowInfo RowsInfoTmp = sInfo.Tables[i].RowsInfo;
                int indexStart = 0, j = 0, jj = 10000, index;
                int RowsCountTimes = RowsCount % 10000 > 0 ? (RowsCount / 10000) + 1 : (RowsCount / 10000);
                if (RowsCountTimes == 0) RowsCountTimes = 1;


                for (j = 0; j < RowsCountTimes; j++)
                {

                    GC.Collect();
                    GC.WaitForPendingFinalizers();

                    jj = (j + 1) * 10000;
                    int RowsCount1 = 0;
                    if (jj > RowsCount)
                    {
                        jj = RowsCount;
                    }
                    indexStart = j * 10000;
                    RowsCount1 = jj - indexStart;


                    for (int k1 = 0; k1 < RowsInfoTmp.Cells.Count; k1++)
                    {

                        // Columns of any other control type are left untouched by this pass.
                        if (RowsInfoTmp.Cells[k1].Controltype == "2" || RowsInfoTmp.Cells[k1].Controltype == "14" || RowsInfoTmp.Cells[k1].Controltype == "19") // datetime - mm/yyy - checkbox
                        {
                            object[,] arrValue = new object[RowsCount1, 1];
                            for (index = 0; index < RowsCount1; index++)
                            {
                                List<string> rowValue = rowValuesTmp[indexStart + index].RowValue;
                                switch (RowsInfoTmp.Cells[k1].Controltype)
                                {
                                    case "2":
                                        // Checkboxes become "x" or "". Dates are turned into text
                                        // by HTKKFormater, in day/month/year or month/year form.
                                        if (rowValue[k1].ToUpper() == "TRUE" || rowValue[k1].ToUpper() == "1" || rowValue[k1].ToUpper() == "X")
                                            arrValue[index, 0] = "x";
                                        else arrValue[index, 0] = "";
                                        break;
                                    case "14":
                                        arrValue[index, 0] = HTKKFormater.toDateDDMMYYYY(rowValue[k1]);
                                        break;
                                    case "19":
                                        arrValue[index, 0] = HTKKFormater.toDateMMYYYY(rowValue[k1]);
                                        break;
                                }
                            }

                            HTKKCMCTableCellInfo cellInfo = RowsInfoTmp.Cells[k1];
                            Cell cellBigin = sView.Cells[sInfo.Tables[i].Location.DataLocationTemplateRowStart + rowsOffset + indexStart - 1, cellInfo.CellTemplate.ColIndex - 1];
                            Cell cellEnd = sView.Cells[sInfo.Tables[i].Location.DataLocationTemplateRowStart + rowsOffset + indexStart - 1, cellInfo.CellTemplate.ColIndex - 1, sInfo.Tables[i].Location.DataLocationTemplateRowStart + rowsOffset + jj - 1, cellInfo.CellTemplate.ColIndex - 1];
                            switch (RowsInfoTmp.Cells[k1].Controltype)
                            {
                                case "2":
                                case "14":
                                case "19":
                                    // The range is switched to TextCellType before the values are
                                    // written, so the formatted strings stay as text and are not
                                    // read as checkbox states or masks.
                                    cellEnd.CellType = new TextCellType();
                                    sView.SetArray(sInfo.Tables[i].Location.DataLocationTemplateRowStart + rowsOffset + indexStart - 1, sInfo.Tables[i].RowsInfo.Cells[k1].CellTemplate.ColIndex - 1, arrValue);
                                    break;
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Undoes the text conversion of BindDataLargeExport over the same columns and row blocks.
        /// It writes the values back, and puts checkbox cells back to CheckBoxCellType and date
        /// cells back to masked inputs.
        /// </summary>
        public static void BindDataLargeAfterExport(SheetView sView, HTKKCMCSheetInfo sInfo, int i, List<HTKKCMCRowValue> rowValues)
        {
            try
            {
                int colIndexFixed = sInfo.Tables[i].RowsInfo.Cells[0].CellTemplate.ColIndex - sInfo.Tables[i].iColumnSTT;
                List<HTKKCMCRowValue> rowValuesTmp = null;
                int rowsOffset = 0;
                int RowsCount = 0;

                if (rowValues != null)
                {
                    rowsOffset = sInfo.Tables[i].RowsValues.Count;
                    rowValuesTmp = rowValues;
                    RowsCount = rowValuesTmp.Count;
                }
                else
                {
                    rowValuesTmp = sInfo.Tables[i].RowsValues;
                    RowsCount = rowValuesTmp.Count;
                }

                HTKKCMCRowInfo RowsInfoTmp = sInfo.Tables[i].RowsInfo;
                int indexStart = 0, j = 0, jj = 10000, index;
                int RowsCountTimes = RowsCount % 10000 > 0 ? (RowsCount / 10000) + 1 : (RowsCount / 10000);
                if (RowsCountTimes == 0) RowsCountTimes = 1;

                for (j = 0; j < RowsCountTimes; j++)
                {

                    GC.Collect();
                    GC.WaitForPendingFinalizers();

                    jj = (j + 1) * 10000;
                    int RowsCount1 = 0;
                    if (jj > RowsCount)
                    {
                        jj = RowsCount;
                    }
                    indexStart = j * 10000;
                    RowsCount1 = jj - indexStart;


                    for (int k1 = 0; k1 < RowsInfoTmp.Cells.Count; k1++)
                    {
                        if (RowsInfoTmp.Cells[k1].Controltype == "2" || RowsInfoTmp.Cells[k1].Controltype == "14" || RowsInfoTmp.Cells[k1].Controltype == "19") // datetime - mm/yyy - checkbox
                        {
                            object[,] arrValue = new object[RowsCount1, 1];
                            for (index = 0; index < RowsCount1; index++)
                            {
                                List<string> rowValue = rowValuesTmp[indexStart + index].RowValue;
                                switch (RowsInfoTmp.Cells[k1].Controltype)
                                {
                                    case "2":
                                        // Checkbox values are written as the strings "True" and
                                        // "False" for the restored CheckBoxCellType, using the
                                        // same TRUE/1/X test as the other binders.
                                        if (rowValue[k1].ToUpper() == "TRUE" || rowValue[k1].ToUpper() == "1" || rowValue[k1].ToUpper() == "X")
                                            arrValue[index, 0] = "True";
                                        else arrValue[index, 0] = "False";
                                        break;
                                    case "14":
                                        arrValue[index, 0] = HTKKFormater.toDateDDMMYYYY(rowValue[k1]);
                                        break;
                                    case "19":
                                        arrValue[index, 0] = HTKKFormater.toDateMMYYYY(rowValue[k1]);
                                        break;
                                }
                            }

                            HTKKCMCTableCellInfo cellInfo = RowsInfoTmp.Cells[k1];
                            Cell cellBigin = sView.Cells[sInfo.Tables[i].Location.DataLocationTemplateRowStart + rowsOffset + indexStart - 1, cellInfo.CellTemplate.ColIndex - 1];
                            Cell cellEnd = sView.Cells[sInfo.Tables[i].Location.DataLocationTemplateRowStart + rowsOffset + indexStart - 1, cellInfo.CellTemplate.ColIndex - 1, sInfo.Tables[i].Location.DataLocationTemplateRowStart + rowsOffset + jj - 1, cellInfo.CellTemplate.ColIndex - 1];
                            switch (RowsInfoTmp.Cells[k1].Controltype)
                            {
                                case "2":
                                    cellEnd.CellType = new CheckBoxCellType();
                                    break;
                                case "14":
                                    MaskCellType dt = new MaskCellType();
                                    // Full dates use the mask 00/00/0000, and month-year values
                                    // use 00/0000. Both show '.' in positions not yet filled.
                                    dt.Mask = "00/00/0000";
                                    dt.MaskChar = '.';
                                    cellEnd.CellType = dt;
                                    break;
                                case "19":
                                    MaskCellType mmyy = new MaskCellType();
                                    mmyy.Mask = "00/0000";
                                    mmyy.MaskChar = '.';
                                    cellEnd.CellType = mmyy;
                                    break;
                            }
                            // The cell type is set before SetArray, so the values land in cells
                            // that already carry the restored type.
                            sView.SetArray(sInfo.Tables[i].Location.DataLocationTemplateRowStart + rowsOffset + indexStart - 1, sInfo.Tables[i].RowsInfo.Cells[k1].CellTemplate.ColIndex - 1, arrValue);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }

        private static void SetArrayToSpread(SheetView sView, int row, int col, object[,] arrValue)
        {
            int r = arrValue.GetLength(0);

            if (r > 10000)
            {
                int rt = r % 10000 > 0 ? (r / 10000) + 1 : (r / 10000);
                for (int i = 0; i < rt; i++)
                {
                    int j1 = (i + 1) * 10000;
                    if (j1 > r)
                    {
                        j1 = r;
                    }
                    row = row + j1 - i * 10000;
                }
            }
        }

        /// <summary>
        /// For each table that has an STT title cell, writes the table's TableID into that cell and
        /// into CellTableSTT.Value, then renumbers the table's rows. Row labels therefore take the
        /// form "TableID.n". Errors are logged and not rethrown.
        /// </summary>
        public static void fpSpReindexingSheetTemplate(SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                for (int tableIndex = 0; tableIndex < sInfo.Tables.Count; tableIndex++)
                {
                    if (sInfo.Tables[tableIndex].CellTableSTT != null)
                    {
                        sView.Cells[sInfo.Tables[tableIndex].CellTableSTT.RowIndex - 1, sInfo.Tables[tableIndex].CellTableSTT.ColIndex - 1].Value = sInfo.Tables[tableIndex].TableID;
                        // Updating the stored value as well as the cell lets
                        // fpSpReindexingTableTemplate read the new prefix in the very next call.
                        sInfo.Tables[tableIndex].CellTableSTT.Value = sInfo.Tables[tableIndex].TableID;

                        fpSpReindexingTableTemplate(sView, sInfo.Tables[tableIndex]);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Does the same as fpSpReindexingSheetTemplate for the report layout, using
        /// CellTableReportSTT and the report rows.
        /// </summary>
        public static void fpSpReindexingSheetReport(SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                for (int tableIndex = 0; tableIndex < sInfo.Tables.Count; tableIndex++)
                {
                    if (sInfo.Tables[tableIndex].CellTableReportSTT != null)
                    {
                        sView.Cells[sInfo.Tables[tableIndex].CellTableReportSTT.RowIndex - 1, sInfo.Tables[tableIndex].CellTableReportSTT.ColIndex - 1].Value = sInfo.Tables[tableIndex].TableID;
                        sInfo.Tables[tableIndex].CellTableReportSTT.Value = sInfo.Tables[tableIndex].TableID;

                        fpSpReindexingTableReport(sView, sInfo.Tables[tableIndex]);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Reset lại Index, khi add tờ hoặc xóa tờ
        /// </summary>
        public static void fpSpReindexingTableTemplate(SheetView sView, HTKKCMCTableInfo tableInfo)
        {
            try
            {
                // Relabels one STT cell for each entry in RowsValues, starting at the template
                // start row. A negative iColumnSTT means the table has no STT column, and every
                // row is skipped.
                for (int r = 0; r < tableInfo.RowsValues.Count; r++)
                {
                    if (tableInfo.iColumnSTT < 0) continue;
                    if (tableInfo.CellTableSTT != null)
                    {
                        if (tableInfo.CellTableSTT.Value == "abc")
                        {
                            #region STT alphabel
                            string dataSTTAbc = "a~b~c~d~đ~e~g~h~i~k~l~m~n~o~p~q~r~s~t~u~v~x~y";
                            string[] arrSTTAbc = dataSTTAbc.Split('~').ToArray();

                            sView.Cells[tableInfo.Location.DataLocationTemplateRowStart + r - 1, tableInfo.iColumnSTT - 1].ResetFormula();
                            // Letter labels follow the same 23-entry list and cap as in binding:
                            // row 22 and every row after it gets "y".
                            sView.Cells[tableInfo.Location.DataLocationTemplateRowStart + r - 1, tableInfo.iColumnSTT - 1].Text = arrSTTAbc[r >= 22 ? 22 : r];
                            #endregion
                        }
                        else
                        {
                            // Clearing the formula first means the label written next is not
                            // replaced when the sheet recalculates.
                            sView.Cells[tableInfo.Location.DataLocationTemplateRowStart + r - 1, tableInfo.iColumnSTT - 1].ResetFormula();
                            // For example, an STT value of "3" labels row r = 0 as "3.1".
                            sView.Cells[tableInfo.Location.DataLocationTemplateRowStart + r - 1, tableInfo.iColumnSTT - 1].Text = tableInfo.CellTableSTT.Value + "." + (r + 1);
                        }
                    }
                    else
                    {
                        sView.Cells[tableInfo.Location.DataLocationTemplateRowStart + r - 1, tableInfo.iColumnSTT - 1].ResetFormula();
                        sView.Cells[tableInfo.Location.DataLocationTemplateRowStart + r - 1, tableInfo.iColumnSTT - 1].Text = (r + 1).ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Writes the integers 1 to count down the STT column with a single SetArray. Unlike the
        /// other renumbering methods, it uses no prefix or letters.
        /// </summary>
        public static void fpSpQuickReindexingTableTemplate(SheetView sView, HTKKCMCTableInfo tableInfo, int count)
        {
            try
            {
                object[,] arrValue = new object[count, 1];
                for (int r = 0; r < count; r++)
                {
                    arrValue[r, 0] = r + 1;
                }
                // Formulas are cleared over the column range first, so the numbers written next
                // are kept as plain values.
                sView.Cells[tableInfo.Location.DataLocationTemplateRowStart - 1, tableInfo.iColumnSTT - 1, tableInfo.Location.DataLocationTemplateRowStart + count - 1, tableInfo.iColumnSTT - 1].Formula = "";
                sView.SetArray(tableInfo.Location.DataLocationTemplateRowStart - 1, tableInfo.iColumnSTT - 1, arrValue);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Relabels the report STT column using the report start row and iColumnSTTReport. Labels
        /// are "value.n" when a report STT cell exists and the plain row number otherwise. No
        /// formula is reset here.
        /// </summary>
        public static void fpSpReindexingTableReport(SheetView sView, HTKKCMCTableInfo tableInfo)
        {
            try
            {
                for (int r = 0; r < tableInfo.RowsValues.Count; r++)
                {
                    if (tableInfo.CellTableReportSTT != null)
                        sView.Cells[tableInfo.Location.DataLocationReportRowStart + r - 1, tableInfo.iColumnSTTReport - 1].Text = tableInfo.CellTableReportSTT.Value + "." + (r + 1);
                    else sView.Cells[tableInfo.Location.DataLocationReportRowStart + r - 1, tableInfo.iColumnSTTReport - 1].Text = (r + 1).ToString();
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
