/*
 * Grows and shrinks table regions on FarPoint Spread sheets and keeps the sheet metadata
 * (HTKKCMCSheetInfo and its HTKKCMCTableInfo list) in step with the rows. Most row-insert helpers
 * add blank rows and then fill them from a template row by copying in doubling batches. Some of
 * them also shift the metadata row offsets. ClearData trims a sheet back to its templates,
 * rebuilds its sheet info from the menu XML and clears its editable cells. RemoveTable and
 * InsertTable remove or duplicate whole table blocks. The spread rows and the metadata offsets
 * have to move by the same amount, or the stored row indexes point at the wrong rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Text.RegularExpressions;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using System.Drawing;
using TAX.HTKK.Business;
namespace HTKK
{
    public partial class WinSpreadProcess
    {
        /// <summary>
        /// Loads the Item elements of an XML file in the interface folder and splits each Value
        /// attribute on "###" into a key and a value, so "A###B" gives key "A" and value "B". A
        /// duplicate key makes Add throw, and so does a value without "###" (kv has one element) or
        /// a missing attribute. Every such failure is logged and the method returns null, so
        /// callers get either a full dictionary or null.
        /// </summary>
        public static Dictionary<string, string> DMLoaiTienDk()
        {
            try
            {
                Dictionary<string, string> dics = new Dictionary<string, string>();
                //Load file DM Loai tien
                string filePath = HTKKConfig.INTERFACE_INI + "\\" + "DM_LOAI_TIEN_DK" + ".xml";
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(filePath);
                XmlNodeList optionNodes = xmlDoc.GetElementsByTagName("Item");
                foreach (XmlNode node in optionNodes)
                {
                    string values = node.Attributes["Value"].Value;
                    string[] kv = Regex.Split(values, "###");
                    string key = kv[0];
                    string value = kv[1];
                    dics.Add(key, value);
                }
                return dics;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }
        /// <summary>
        /// Thêm Row (Dùng cho Insert Table trong chỉ tiêu dạng bảng 
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="frRow"></param>
        /// <param name="frCol"></param>
        /// <param name="toRow"></param>
        /// <param name="toCol"></param>
        /// <param name="rowCount"></param>
        /// <param name="colCount"></param>
        public static void InsertTableRows(SheetView sView, int frRow, int frCol, int toRow, int toCol, int rowCount, int colCount)
        {
            // A zero count returns at once. Math.Log of 0 is negative infinity, so the batch count
            // below would have no meaning.
            if (rowCount == 0)
            {
                return;
            }
            // The blank rows are inserted at toRow first, so the copies below land on empty rows
            // and do not overwrite existing ones.
            sView.Rows.Add(toRow, rowCount);
            // n is floor(log2(rowCount)), so the rows are filled with n+1 CopyRange calls rather
            // than one call per row. For rowCount = 5, n = 2: i=0 copies 1 row to toRow, i=1
            // copies 2 rows to toRow+1, and the final call copies 5-4+1 = 2 rows to toRow+3. That
            // fills toRow through toRow+4. Each batch reads 2^i rows starting at frRow-1, so the
            // batches only repeat the template when frRow-1 is the row just above toRow, letting
            // later batches read rows already filled.
            int n = (int)Math.Floor(Math.Log((double)rowCount, 2));
            for (int i = 0; i < n; i++)
            {
                sView.CopyRange(frRow - 1, frCol, (int)(toRow + Math.Pow(2, i) - 1), toCol, (int)Math.Pow(2, i), colCount, false);
            }
            // The loop has filled 2^n - 1 rows, and this call copies the remaining rowCount - 2^n
            // + 1. For rowCount = 1, n is 0, the loop is skipped and this single call copies one
            // row to toRow.
            sView.CopyRange(frRow - 1, frCol, (int)(toRow + Math.Pow(2, n) - 1), toCol, rowCount - (int)(Math.Pow(2, n)) + 1, colCount, false);
        }
        /// <summary>
        /// Thêm Row (Dùng cho Insert Table trong chỉ tiêu dạng bảng 
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="frRow"></param>
        /// <param name="frCol"></param>
        /// <param name="toRow"></param>
        /// <param name="toCol"></param>
        /// <param name="rowCount"></param>
        /// <param name="colCount"></param>
        public static void InsertTableRows(SheetView sView, int frRow, int frCol, int toRow, int toCol, int rowCount, int colCount, HTKKCMCSheetInfo sCMCInfo)
        {
            if (rowCount == 0)
            {
                return;
            }
            sView.Rows.Add(toRow, rowCount);
            // Uses the same doubling fill as the overload without sheet info. See the worked count
            // there.
            int n = (int)Math.Floor(Math.Log((double)rowCount, 2));
            for (int i = 0; i < n; i++)
            {
                sView.CopyRange(frRow - 1, frCol, (int)(toRow + Math.Pow(2, i) - 1), toCol, (int)Math.Pow(2, i), colCount, false);
            }
            sView.CopyRange(frRow - 1, frCol, (int)(toRow + Math.Pow(2, n) - 1), toCol, rowCount - (int)(Math.Pow(2, n)) + 1, colCount, false);
            // After the spread rows exist, the sheet info is told about the rowCount rows inserted
            // at frRow, so its static cell rows follow the grid.
            sCMCInfo.IncrementStaticCell(frRow, rowCount);
            foreach (HTKKCMCTableInfo tb in sCMCInfo.Tables)
            {
                // Only tables whose data template starts below frRow are shifted. The table that
                // holds frRow keeps its start row, because the rows were added inside or after it.
                if (tb.Location.DataLocationTemplateRowStart > frRow) tb.Increment(rowCount);
            }
        }
        /// <summary>
        /// Thêm Row (Dùng cho Large Data (300)
        //    Thuyết minh Huỷ, Điều chỉnh (63))
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="frRow"></param>
        /// <param name="frCol"></param>
        /// <param name="toRow"></param>
        /// <param name="toCol"></param>
        /// <param name="rowCount"></param>
        /// <param name="colCount"></param>
        public static void InsertTableRowsLargeData(SheetView sView, int frRow, int frCol, int toRow, int toCol, int rowCount, int colCount, HTKKCMCSheetInfo sCMCInfo)
        {
            if (rowCount == 0)
            {
                return;
            }
            // The rows are added but no CopyRange runs, so they get no template content here. Only
            // the metadata shift below is applied.
            sView.Rows.Add(toRow, rowCount);
            sCMCInfo.IncrementStaticCell(frRow, rowCount);
            foreach (HTKKCMCTableInfo tb in sCMCInfo.Tables)
            {
                if (tb.Location.DataLocationTemplateRowStart > frRow) tb.Increment(rowCount);
            }
        }
        /// <summary>
        /// Thêm Row (Dùng cho bind Spread From Row (XML) Area (519))
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="frRow"></param>
        /// <param name="frCol"></param>
        /// <param name="toRow"></param>
        /// <param name="toCol"></param>
        /// <param name="rowCount"></param>
        /// <param name="colCount"></param>
        public static void InsertTableRowsSpreadForm(SheetView sView, int frRow, int frCol, int toRow, int toCol, int rowCount, int colCount, HTKKCMCSheetInfo sCMCInfo, bool isSupportBindArray)
        {
            if (rowCount == 0)
            {
                return;
            }

            sView.Rows.Add(toRow, rowCount);
            // The entries are compared against the sheet name joined directly to the current menu
            // ID.
            string[] s = "05-1BK-QTT-TNCN33;05-2BK-QTT-TNCN33;05-3BK-QTT-TNCN33;05-DS-TNCN39;BC26/AC68;02TH95;01-1/BK-XSBHĐC31".Split(';');
            // The template copy is skipped only when all three hold: the key is listed, more than
            // 500 rows are added, and isSupportBindArray is true. Every other case uses the
            // doubling fill. This variant does not update any sheet info offsets.
            if (!s.Contains(sCMCInfo.SheetName + WinSettings.ToKhaiInfo.MenuID) || rowCount <= 500 || !isSupportBindArray)
            {
                int n = (int)Math.Floor(Math.Log((double)rowCount, 2));
                for (int i = 0; i < n; i++)
                {
                    sView.CopyRange(frRow - 1, frCol, (int)(toRow + Math.Pow(2, i) - 1), toCol, (int)Math.Pow(2, i), colCount, false);
                }
                sView.CopyRange(frRow - 1, frCol, (int)(toRow + Math.Pow(2, n) - 1), toCol, rowCount - (int)(Math.Pow(2, n)) + 1, colCount, false);
            }
        }
        /// <summary>
        /// Inserts one data row at frRow into table iCurTable. It first shifts the metadata by one
        /// row: static cells, tables starting below frRow, and every table's footer. It then adds
        /// the spread row, copies row frRow-1 into it, and resets the new row's cells to their
        /// template defaults. Last, it registers the row with the table at position frRow -
        /// DataLocationTemplateRowStart + 1, so a data start of 10 and frRow 12 gives 3. Any
        /// exception is logged and swallowed, which can leave the metadata shifted without the
        /// spread row.
        /// </summary>
        public static void InsertTableRow(SheetView sView, int frRow, int frCol, int toRow, int toCol, int colCount, HTKKCMCSheetInfo sInfo, int iCurTable)
        {
            try
            {
                //Update lại SheetStaticCell
                sInfo.IncrementStaticCell(frRow, 1);
                foreach (HTKKCMCTableInfo tb in sInfo.Tables)
                {
                    if (tb.Location.DataLocationTemplateRowStart > frRow) tb.Increment(1);
                    // IncrementFooter is called for every table with frRow. Unlike the start
                    // offset above, it is not limited to tables below frRow.
                    tb.IncrementFooter(frRow, 1);
                }

                //addrange
                sView.Rows.Add(frRow, 1);

                //Copy dòng 
                sView.CopyRange(frRow - 1, frCol, toRow, toCol, 1, colCount, false);
                //Reset cell 
                for (int i = 0; i < sInfo.Tables[iCurTable].RowsInfo.Cells.Count; i++)
                {
                    //Reset Color
                    if (sView.Cells[frRow, sInfo.Tables[iCurTable].RowsInfo.Cells[i].CellTemplate.ColIndex - 1].BackColor == Color.Pink
                        || sView.Cells[frRow, sInfo.Tables[iCurTable].RowsInfo.Cells[i].CellTemplate.ColIndex - 1].BackColor == Color.Yellow)
                        sView.Cells[frRow, sInfo.Tables[iCurTable].RowsInfo.Cells[i].CellTemplate.ColIndex - 1].ResetBackColor();
                    //reset note
                    sView.Cells[frRow, sInfo.Tables[iCurTable].RowsInfo.Cells[i].CellTemplate.ColIndex - 1].ResetNote();
                    // Pink or yellow backgrounds and notes copied from the source row are cleared
                    // first, and then each cell is rebound to its default value. The binder takes
                    // 1-based coordinates, hence frRow + 1 and the raw ColIndex, while the Cells
                    // indexer uses zero-based ColIndex - 1.
                    fpSpBindDataCell(sView, frRow + 1, sInfo.Tables[iCurTable].RowsInfo.Cells[i].CellTemplate.ColIndex, sInfo.Tables[iCurTable].RowsInfo.Cells[i].Controltype, sInfo.Tables[iCurTable].RowsInfo.Cells[i].DefaultValue);
                }
                // The position is 1-based within the table: a row inserted at the data template
                // start gives position 1.
                sInfo.Tables[iCurTable].addNewDefaultRow(frRow - sInfo.Tables[iCurTable].Location.DataLocationTemplateRowStart + 1);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Uses the same doubling fill as InsertTableRows, but inserts the blank rows at frRow
        /// while the copies land from toRow. The batches repeat the template only when toRow equals
        /// frRow. No sheet metadata is changed here.
        /// </summary>
        public static void InsertTableRowData(SheetView sView, int frRow, int frCol, int toRow, int toCol, int rowCount, int colCount)
        {
            sView.Rows.Add(frRow, rowCount);
            int n = (int)Math.Floor(Math.Log((double)rowCount, 2));
            for (int i = 0; i < n; i++)
            {
                sView.CopyRange(frRow - 1, frCol, (int)(toRow + Math.Pow(2, i) - 1), toCol, (int)Math.Pow(2, i), colCount, false);
            }
            sView.CopyRange(frRow - 1, frCol, (int)(toRow + Math.Pow(2, n) - 1), toCol, rowCount - (int)(Math.Pow(2, n)) + 1, colCount, false);
        }
        /// <summary>
        /// Các hàm trong quá trình thực thi cho From1
        /// </summary>
        /// <param name="winFpSpread"></param>
        /// <param name="activeSheet"></param>
        /// <param name="isShowMess"></param>
        public static void ClearData(FpSpread winFpSpread, int activeSheet, bool isShowMess)
        {
            try
            {
                string message = "";

                // The message code is chosen from the spread's own active sheet index, not from
                // the activeSheet argument.
                if (winFpSpread.ActiveSheetIndex == 0)
                    message = "0030";
                else
                    message = "0035";
                frmMessage msg = new frmMessage(message, "5", "2", "Thông báo");
                // Layout is resumed so the modal dialog can show over a live grid. It is suspended
                // again right after, so the clearing below runs with layout suspended.
                if (isShowMess)
                {
                    winFpSpread.ResumeLayout();
                    msg.ShowDialog();
                }
                if (!winFpSpread.IsLayoutSuspended)
                    winFpSpread.SuspendLayout();
                // Clearing goes ahead when the user confirms, or at once when no message is shown.
                // The dialog object is created in both cases, but only its Yes answer matters when
                // it was shown.
                if (msg.Yes || !isShowMess)
                {
                    XmlNodeList list = null;
                    XmlDocument xDoc = new XmlDocument();
                    // The menu node is copied into a fresh document, and its Sheet elements later
                    // rebuild this sheet's info from scratch.
                    xDoc.LoadXml(WinSettings.xmlMenuNode.OuterXml);
                    list = xDoc.GetElementsByTagName("Sheet");

                    int curSheetIndex = activeSheet;
                    //Delete dong, Giu 1 bang
                    ResetColorSheetDefault(winFpSpread, WinSettings.ToKhaiInfo, activeSheet);
                    List<HTKKCMCTableInfo> listTable = WinSettings.ToKhaiInfo.SheetInfos[activeSheet].Tables;
                    winFpSpread.Sheets[activeSheet].SetActiveCell(0, 0);

                    // First pass, over tables without a header: all data rows but one are removed
                    // from the spread, and the stored row values are cleared. The first table and
                    // later tables take the same path. A table with 4 stored rows loses 3 spread
                    // rows.
                    for (int i = 0; i < listTable.Count; i++)
                    {
                        HTKKCMCTableInfo tb = listTable[i];
                        if (tb.Header == null)
                        {
                            if (i == 0)
                            {
                                RemoveDataRows(winFpSpread.Sheets[activeSheet], tb.Location.DataLocationTemplateRowStart, tb.RowsValues.Count - 1, WinSettings.ToKhaiInfo.SheetInfos[activeSheet]);
                                tb.RowsValues.Clear();
                            }
                            if (i > 0)
                            {
                                RemoveDataRows(winFpSpread.Sheets[activeSheet], tb.Location.DataLocationTemplateRowStart, tb.RowsValues.Count - 1, WinSettings.ToKhaiInfo.SheetInfos[activeSheet]);
                                tb.RowsValues.Clear();
                            }
                        }
                    }

                    // Second pass, over tables with a header, walks from last to first. If a call
                    // removes table i from the list, the lower indexes still to visit keep naming
                    // the same tables.
                    for (int i = listTable.Count - 1; i >= 0; i--)
                    {
                        HTKKCMCTableInfo tb = listTable[i];
                        if (tb.Header != null && tb.Header.StaticCells.Count > 0)
                        {
                            // A headed table with static cells is deleted whole unless its TableID
                            // is "1". Table "1" is kept and only trimmed to one data row, so the
                            // sheet always keeps its first table.
                            if (tb.TableID != "1")
                            {
                                int l = tb.Location.TableTemplateRowStart;
                                GeneralFunctions.DeleteTableF8(winFpSpread.ActiveSheet, WinSettings.ToKhaiInfo.SheetInfos[activeSheet], i, l - 1, 0, true);
                            }
                            else
                            {
                                GeneralFunctions.RemoveDataRows(winFpSpread.ActiveSheet, i, tb.Location.DataLocationTemplateRowStart - 1, tb.RowsValues.Count - 1, WinSettings.ToKhaiInfo.SheetInfos[activeSheet]);
                            }
                        }
                        else
                        {
                            // A headed table without static cells is never deleted, only trimmed.
                            // Tables without a header were handled in the first pass.
                            if (tb.Header != null && tb.Header.StaticCells.Count == 0)
                            {
                                GeneralFunctions.RemoveDataRows(winFpSpread.ActiveSheet, i, tb.Location.DataLocationTemplateRowStart - 1, tb.RowsValues.Count - 1, WinSettings.ToKhaiInfo.SheetInfos[activeSheet]);
                            }
                        }
                    }
                    //Xoa cac bien trong toKhai
                    HTKKCMCSheetInfo sCur = WinSettings.ToKhaiInfo.SheetInfos[curSheetIndex];
                    // sCur keeps the old sheet info so that preserved values can be copied into
                    // the rebuilt one.
                    HTKKCMCSheetInfo sNew = WinFnProcess.GetHTKKSheetInfo(WinSettings.ToKhaiInfo, list, curSheetIndex, true, WinSettings.TTPeriodInfo);
                    WinSettings.ToKhaiInfo.SheetInfos[curSheetIndex] = sNew;
                    // Only static cells with control type "0" or "14" are restored or cleared. All
                    // other cells keep whatever the rebuilt info and the spread hold.
                    for (int i = 0; i < WinSettings.ToKhaiInfo.SheetInfos[curSheetIndex].StaticCells.Count; i++)
                    {
                        int iRow = WinSettings.ToKhaiInfo.SheetInfos[curSheetIndex].StaticCells[i].CellTemplate.RowIndex;
                        int iCol = WinSettings.ToKhaiInfo.SheetInfos[curSheetIndex].StaticCells[i].CellTemplate.ColIndex;
                        if (WinSettings.ToKhaiInfo.SheetInfos[curSheetIndex].StaticCells[i].Controltype == "0"
                            || WinSettings.ToKhaiInfo.SheetInfos[curSheetIndex].StaticCells[i].Controltype == "14")
                        {
                            bool isExistInPreList = false;
                            //Lay lai gia tri cu cua chi tieu (neu co)
                            for (int j = 0; j < sCur.StaticCells.Count; j++)
                            {
                                // Cells are matched by Path. A matching old cell whose Validate is
                                // not marked for reset passes on its Validate and Value. Any match
                                // skips the spread reset, even when the value is not carried over.
                                if (sCur.StaticCells[j].Path == WinSettings.ToKhaiInfo.SheetInfos[curSheetIndex].StaticCells[i].Path)
                                {
                                    //So sanh voi gia tri default, neu khac => reset
                                    if (!sCur.StaticCells[j].Validate.IsReset)
                                    {
                                        WinSettings.ToKhaiInfo.SheetInfos[curSheetIndex].StaticCells[i].Validate = sCur.StaticCells[j].Validate;
                                        WinSettings.ToKhaiInfo.SheetInfos[curSheetIndex].StaticCells[i].Value = sCur.StaticCells[j].Value;
                                    }
                                    isExistInPreList = true;
                                    break;
                                }
                            }
                            if (isExistInPreList) continue;
                            // Cells on hidden rows, locked cells, and for menu "53" the P and H
                            // columns are left untouched. Every other cell loses its formula and
                            // is set to "". Template rows and columns are 1-based, hence the -1.
                            if (!winFpSpread.Sheets[activeSheet].Rows[iRow - 1].Visible)
                                continue;

                            //Neu la o khoa thi bo qua
                            if (winFpSpread.Sheets[activeSheet].Cells[iRow - 1, iCol - 1].Locked) 
                                continue;

                            if (WinSettings.MenuID == "53" && (iCol == HTKKFile.ColumnLettersToIndex("P") || iCol == HTKKFile.ColumnLettersToIndex("H"))) continue;

                            //Reset Formula
                            winFpSpread.Sheets[activeSheet].Cells[iRow - 1, iCol - 1].ResetFormula();
                            //Reset lại giá trị của Spread
                            winFpSpread.Sheets[activeSheet].Cells[iRow - 1, iCol - 1].Value = "";
                        }
                    }

                    //Process cho Workbook Link
                    ProcessSheet(curSheetIndex, winFpSpread, WinSettings.ToKhaiInfo.SheetInfos);

                    // Linked workbook sheets are processed first, and then the form-specific clear
                    // hook runs for the active sheet.
                    WinDoWorkEvent.ClearData(winFpSpread, activeSheet);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so a failure part way leaves the sheet
                // partly cleared.
                HTKKFile.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Removes table itable's block, which is its template rows plus all data rows, starting at
        /// the 1-based TableTemplateRowStart. With TableLength 3 and 2 data rows, 5 rows go. Each
        /// later table is renumbered to i, which becomes its 1-based position once RemoveAt shifts
        /// it down: removing index 1 of 4 gives IDs "2" and "3" at new indexes 1 and 2. A header
        /// cell with default "NA" and the STT cell show the new number. Offsets and footers move up
        /// by the removed count.
        /// </summary>
        public static void RemoveTable(SheetView sView, int itable, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                HTKKCMCTableInfo tb = sInfo.Tables[itable];
                sView.Rows.Remove(tb.Location.TableTemplateRowStart - 1, tb.TableLength + tb.RowsValues.Count);
                for (int i = itable + 1; i < sInfo.Tables.Count; i++)
                {
                    sInfo.Tables[i].TableID = i.ToString();
                    if (sInfo.Tables[i].Header.StaticCells.Count > 0 && ConvertHelpers.ConvertToString(sInfo.Tables[i].Header.StaticCells[0].DefaultValue).Equals("NA"))
                    {
                        sInfo.Tables[i].Header.StaticCells[0].Value = sInfo.Tables[i].TableID;
                    }
                    if (sInfo.Tables[i].CellTableSTT != null)
                    {
                        sInfo.Tables[i].CellTableSTT.Value = i.ToString();
                    }
                    sInfo.Tables[i].Increment((tb.TableLength + tb.RowsValues.Count) * -1);
                    sInfo.Tables[i].IncrementFooter((tb.TableLength + tb.RowsValues.Count) * -1);
                }
                sInfo.IncrementStaticCell(tb.Location.DataLocationTemplateRowStart, (tb.TableLength + tb.RowsValues.Count) * -1);
                // The table is removed from the list only after the loop, because the loop and the
                // static cell shift still read tb's length and row count.
                sInfo.Tables.RemoveAt(itable);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Copies table itable's template block directly below itself. With row cells, the block is
        /// TableLength + 1 rows, the template plus one data row. Without them it is TableLength
        /// rows. For TableTemplateRowStart 5 and TableLength 3 with row cells, 4 rows are added at
        /// zero-based 8 and rows 4–7 are copied there. No metadata is changed here.
        /// </summary>
        public static void InsertTableInSpread(SheetView sView, int itable, HTKKCMCSheetInfo sCMCInfo)
        {
            try
            {
                HTKKCMCTableInfo newTb = sCMCInfo.Tables[itable];
                if (newTb.RowsInfo.Cells.Count > 0)
                {
                    sView.Rows.Add(newTb.Location.TableTemplateRowStart + newTb.TableLength, newTb.TableLength + 1);
                    sView.CopyRange(newTb.Location.TableTemplateRowStart - 1, -1, newTb.Location.TableTemplateRowStart + newTb.TableLength, -1, newTb.TableLength + 1, -1, false);
                }
                else
                {
                    sView.Rows.Add(newTb.Location.TableTemplateRowStart + newTb.TableLength - 1, newTb.TableLength);
                    sView.CopyRange(newTb.Location.TableTemplateRowStart - 1, -1, newTb.Location.TableTemplateRowStart + newTb.TableLength - 1, -1, newTb.TableLength, -1, false);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Same as InsertTableInSpread, but measured from the report template start row instead of
        /// the entry template start.
        /// </summary>
        public static void InsertTableInSpreadReport(SheetView sView, int itable, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                HTKKCMCTableInfo newTb = sInfo.Tables[itable];

                if (newTb.RowsInfo.Cells.Count > 0)
                {
                    sView.Rows.Add(newTb.Location.TableReportRowStart + newTb.TableLength, newTb.TableLength + 1);
                    sView.CopyRange(newTb.Location.TableReportRowStart - 1, -1, newTb.Location.TableReportRowStart + newTb.TableLength, -1, newTb.TableLength + 1, -1, false);
                }
                else
                {
                    sView.Rows.Add(newTb.Location.TableReportRowStart + newTb.TableLength - 1, newTb.TableLength);
                    sView.CopyRange(newTb.Location.TableReportRowStart - 1, -1, newTb.Location.TableReportRowStart + newTb.TableLength - 1, -1, newTb.TableLength, -1, false);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Duplicates table itable directly below itself. It copies the whole block, builds a new
        /// table info from it, numbers it, shifts its offsets, trims its data to one row, renumbers
        /// and shifts the later tables, then resets the new table's header, data row and footer
        /// cells to their defaults. Errors are logged and swallowed.
        /// </summary>
        public static void InsertTable(SheetView sView, int itable, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                HTKKCMCTableInfo tb = sInfo.Tables[itable];

                // The copied block is the template plus all current data rows. With start 10,
                // length 3 and 2 data rows, 5 rows are added at zero-based 14, and zero-based rows
                // 9–13 are copied into them.
                sView.Rows.Add(tb.Location.TableTemplateRowStart + tb.TableLength + tb.RowsValues.Count - 1, tb.TableLength + tb.RowsValues.Count);
                sView.CopyRange(tb.Location.TableTemplateRowStart - 1, -1, tb.Location.TableTemplateRowStart + tb.TableLength + tb.RowsValues.Count - 1, -1, tb.TableLength + tb.RowsValues.Count, -1, false);

                HTKKCMCTableInfo newTb = new HTKKCMCTableInfo(tb, 1);

                sInfo.Tables.Insert(itable + 1, newTb);
                string tbID;
                // For menu "G9", the new ID is the source ID plus one, and a non-numeric ID counts
                // as 0, giving "1". Otherwise the new ID is its 1-based list position, so itable 0
                // gives "2".
                if (WinSettings.MenuID == "G9")
                {
                    tbID = sInfo.Tables[itable].TableID;
                    sInfo.Tables[itable + 1].TableID = (ConvertHelpers.ConvertToInt(tbID, 0) + 1) + "";
                    if (sInfo.Tables[itable + 1].CellTableSTT != null)
                    {
                        sInfo.Tables[itable + 1].CellTableSTT.Value = (ConvertHelpers.ConvertToInt(tbID, 0) + 1) + "";
                    }
                    if (sInfo.Tables[itable + 1].CellTableReportSTT != null)
                    {
                        sInfo.Tables[itable + 1].CellTableReportSTT.Value = (ConvertHelpers.ConvertToInt(tbID, 0) + 1) + "";
                    }
                }
                else
                {
                    sInfo.Tables[itable + 1].TableID = (itable + 2) + "";
                    if (sInfo.Tables[itable + 1].CellTableSTT != null) sInfo.Tables[itable + 1].CellTableSTT.Value = (itable + 2) + "";
                    if (sInfo.Tables[itable + 1].CellTableReportSTT != null) sInfo.Tables[itable + 1].CellTableReportSTT.Value = (itable + 2) + "";
                }

                // The new table's offsets move down by the whole copied block, while its footer
                // moves by TableLength + 1.
                newTb.Increment(tb.TableLength + tb.RowsValues.Count);
                newTb.IncrementFooter(tb.TableLength + 1);
                // When the default display flag is "0", the new table's first data row is hidden
                // and marked hidden in its row values too.
                if (sInfo.Tables[itable + 1].RowsInfo.RowDefaultDisplay == "0")
                {
                    sView.Rows[sInfo.Tables[itable + 1].Location.DataLocationTemplateRowStart - 1].Visible = false;
                    sInfo.Tables[itable + 1].RowsValues[0].RowDisplay = "0";
                }

                // The copy brought along all of the source table's data rows. Every row after the
                // first is removed, so the new table starts with one data row.
                if (tb.RowsValues.Count > 1)
                {
                    sView.Rows.Remove(sInfo.Tables[itable + 1].Location.DataLocationTemplateRowStart, tb.RowsValues.Count - 1);
                }
                //Số thứ tự 
                string tbName = sInfo.Tables[itable + 1].TableName;
                // Later tables are renumbered and shifted. Outside "G9", each one's ID and STT
                // become its 1-based position i + 1. Under "G9", only tables whose name matches
                // the new table's take the previous table's ID plus one.
                for (int i = itable + 2; i < sInfo.Tables.Count; i++)
                {
                    if (sInfo.Tables[i].CellTableSTT != null)
                    {
                        if (WinSettings.MenuID == "G9")
                        {
                            string tbName1 = sInfo.Tables[i].TableName;
                            if (tbName1 == tbName)
                            {
                                tbID = sInfo.Tables[i - 1].TableID;
                                sInfo.Tables[i].TableID = (ConvertHelpers.ConvertToInt(tbID, 0) + 1) + "";
                            }
                        }
                        else
                            sInfo.Tables[i].TableID = (i + 1) + "";
                    }

                    if (WinSettings.MenuID == "G9")
                    {
                        string tbName1 = sInfo.Tables[i].TableName;
                        if (tbName1 == tbName)
                        {
                            if (sInfo.Tables[i].CellTableSTT != null)
                            {
                                tbID = sInfo.Tables[i - 1].TableID;
                                sInfo.Tables[i].TableID = (ConvertHelpers.ConvertToInt(tbID, 0) + 1) + "";
                            }
                        }
                    }
                    else
                    {
                        if (sInfo.Tables[i].CellTableSTT != null) sInfo.Tables[i].CellTableSTT.Value = (i + 1) + "";
                    }
                    // Every later table moves down by the new table's size, whether or not it was
                    // renumbered.
                    sInfo.Tables[i].Increment(newTb.TableLength + newTb.RowsValues.Count);
                }
                //addRes
                sInfo.IncrementStaticCell(tb.Location.DataLocationTemplateRowStart, newTb.TableLength + newTb.RowsValues.Count);
                //Cell header
                if (sInfo.Tables[itable + 1].Header != null)
                {
                    // A header cell with default "NA" gets the first header cell's value plus one,
                    // so "3" becomes "4". Every other header cell is reset to its default in both
                    // the info and the spread.
                    for (int i = 0; i < sInfo.Tables[itable + 1].Header.StaticCells.Count; i++)
                    {
                        if (sInfo.Tables[itable + 1].Header.StaticCells[i].DefaultValue == "NA")
                            sInfo.Tables[itable + 1].Header.StaticCells[i].Value = (ConvertHelpers.ConvertToDouble(sInfo.Tables[itable + 1].Header.StaticCells[0].Value) + 1) + "";
                        else
                        {
                            sInfo.Tables[itable + 1].Header.StaticCells[i].Value = sInfo.Tables[itable + 1].Header.StaticCells[i].DefaultValue;
                            fpSpBindDataCell(sView, sInfo.Tables[itable + 1].Header.StaticCells[i].CellTemplate.RowIndex, sInfo.Tables[itable + 1].Header.StaticCells[i].CellTemplate.ColIndex, sInfo.Tables[itable + 1].Header.StaticCells[i].Controltype, sInfo.Tables[itable + 1].Header.StaticCells[i].DefaultValue ?? "");
                        }
                    }
                }
                //Row
                for (int i = 0; i < sInfo.Tables[itable + 1].RowsInfo.Cells.Count; i++)
                {

                    // The new table's single data row is rebound to the defaults, using its
                    // 1-based data start row.
                    fpSpBindDataCell(sView, sInfo.Tables[itable + 1].Location.DataLocationTemplateRowStart, sInfo.Tables[itable + 1].RowsInfo.Cells[i].CellTemplate.ColIndex, sInfo.Tables[itable + 1].RowsInfo.Cells[i].Controltype, sInfo.Tables[itable + 1].RowsInfo.Cells[i].DefaultValue);
                }
                //Footer
                if (sInfo.Tables[itable + 1].Footer != null)
                {
                    // Footer cells follow the same rule as header cells: "NA" takes the first
                    // footer value plus one, and every other cell gets its default.
                    for (int i = 0; i < sInfo.Tables[itable + 1].Footer.StaticCells.Count; i++)
                    {
                        if (sInfo.Tables[itable + 1].Footer.StaticCells[i].DefaultValue == "NA")
                            sInfo.Tables[itable + 1].Footer.StaticCells[i].Value = (ConvertHelpers.ConvertToDouble(sInfo.Tables[itable + 1].Footer.StaticCells[0].Value) + 1) + "";
                        else
                        {
                            sInfo.Tables[itable + 1].Footer.StaticCells[i].Value = sInfo.Tables[itable + 1].Footer.StaticCells[i].DefaultValue;
                            fpSpBindDataCell(sView, sInfo.Tables[itable + 1].Footer.StaticCells[i].CellTemplate.RowIndex, sInfo.Tables[itable + 1].Footer.StaticCells[i].CellTemplate.ColIndex, sInfo.Tables[itable + 1].Footer.StaticCells[i].Controltype, sInfo.Tables[itable + 1].Footer.StaticCells[i].DefaultValue ?? "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
    }
}
