/*
 * Clears stored data for a form, either for every sheet at once or for just the active sheet, and
 * passes sheet-level events to form-specific handlers found by name. WinDoWorkDelete first chooses
 * between those two paths. The whole-form path deletes each sheet's data file. The single-sheet
 * path strips extra table rows and restores default cell values. It then nulls the sheet's entry
 * in WinSettings.ToKhaiInfo.SheetInfos, calls RefreshSheet and deletes the sheet's data file.
 * Afterwards it reapplies locks and formulas on the first sheet for several menu IDs.
 * RefreshSheet, getItemsDm, SheetTabClick and ClearData each fetch a method through GetMethod,
 * fill its arguments by parameter name from WinSettings state and invoke it on
 * WinSettings.InstanceClass, logging any exception instead of throwing.
 */
using FarPoint.Win.Spread;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        /// <summary>
        /// Xóa dữ liệu của các sheet hoc xóa các dòng của sheet
        /// </summary>
        /// <param name="winFpSpread"></param>
        /// <param name="listSheet"></param>
        /// <param name="activeSheet"></param>
        public static void WinDoWorkDelete(FpSpread winFpSpread, Dictionary<string, int> listSheet, int activeSheet)
        {
            // Everything runs inside one try block. An exception logs and stops at that point, and
            // steps already done, such as files deleted or entries nulled, stay done.
            try
            {
                // CE ends up true when only the active sheet is cleared, and false when the data
                // files of all sheets are deleted.
                bool CE;
                // Holds the data file path. In the single-sheet branches it is computed before the
                // sheet entry is nulled, because it is read from that entry.
                string path;

                //Test k251
                if (activeSheet != 0
                    && WinSettings.MenuID != "33"
                    && WinSettings.MenuID != "B9"
                    && WinSettings.MenuID != "B8"
                    && WinSettings.MenuID != "37"
                    && WinSettings.MenuID != "N7" && (WinSettings.MenuID != "T8" || activeSheet != 3))
                {
                    // CE is true only if the KHBS sub-condition is false and the active sheet is
                    // not named KHBS, 01-KHBS or 01-1/KHBS. The sub-condition needs all three:
                    // LoaiToKhai is "B", the menu ID is absent from the list and KieuKHBS is not
                    // "3". The list check is a substring search of the comma-joined text, not a
                    // split on commas.
                    CE =
                        //CASE_K251
                        !(WinSettings.TTPeriodInfo.LoaiToKhai == "B"
                        && !("30,I5,K9,K1,M7,K6,K8,73,55,71,31".Contains(WinSettings.MenuID))
                        && WinSettings.ToKhaiInfo.KieuKHBS != "3")
                        &&
                        winFpSpread.ActiveSheet.SheetName != "KHBS"
                        &&
                        winFpSpread.ActiveSheet.SheetName != "01-KHBS"
                        &&
                        winFpSpread.ActiveSheet.SheetName != "01-1/KHBS";
                }
                else
                {
                    // This branch is reached for sheet 0, for the listed menu IDs, and for menu T8
                    // when the active sheet is 3, so all data files are removed.
                    CE = false;
                }

                if (!CE)
                {
                    // Walks every sheet slot and deletes the data file that belongs to it.
                    for (int i = 0; i < WinSettings.ToKhaiInfo.SheetInfos.Count; i++)
                    {
                        // A null slot has no sheet info to build a file name from, so it is
                        // skipped.
                        if (WinSettings.ToKhaiInfo.SheetInfos[i] == null)
                        {
                            continue;
                        }

                        //Xóa file DATA khi xóa bảng kê
                        path = GetFileNameBySheet(WinSettings.TTPeriodInfo,
                                                  WinSettings.ToKhaiInfo.SheetInfos[i].DataFile,
                                                  HTKKConfig.DATAFILES + @"\" + WinSettings.HTKKHeaderInfo.mst + @"\",
                                                  WinSettings.ToKhaiInfo.VersionXML);

                        // A slot is set to null only when its file existed and was deleted. Slots
                        // without a file on disk keep their sheet info.
                        if (System.IO.File.Exists(path))
                        {
                            HTKKFile.DeleteFile(path);
                            WinSettings.ToKhaiInfo.SheetInfos[i] = null;
                        }
                    }
                }
                else
                {
                    //xoa dulieu F7 sheet 1 - quyet toan thue K1 
                    if (WinSettings.MenuID == "G9")
                    {
                        // The G9 branch drops the sheet from DicSheet by its current name. That
                        // name is read from SheetInfos, so this step must come before the slot is
                        // nulled further down.
                        WinSettings.DicSheet.Remove(WinSettings.ToKhaiInfo.SheetInfos[activeSheet].SheetName);
                        //Xóa file DATA khi xóa bảng kê
                        path = GetFileNameBySheet(WinSettings.TTPeriodInfo,
                                                  WinSettings.ToKhaiInfo.SheetInfos[activeSheet].DataFile,
                                                  HTKKConfig.DATAFILES + @"\" + WinSettings.HTKKHeaderInfo.mst + @"\",
                                                  WinSettings.ToKhaiInfo.VersionXML);

                        // OSheetInfo keeps a reference to the sheet info, so the table work below
                        // can still use it after the slot in SheetInfos is cleared.
                        HTKKCMCSheetInfo OSheetInfo = WinSettings.ToKhaiInfo.SheetInfos[activeSheet];
                        WinSpreadProcess.ResetColorSheetDefault(winFpSpread, WinSettings.ToKhaiInfo, activeSheet);
                        //Xóa bảng F7
                        List<HTKKCMCTableInfo> tablesF7 = OSheetInfo.Tables.Where(x => x.Header != null && x.Header.StaticCells.Count > 0 && x.TableID == "1").ToList();
                        // tablesF7 is a separate list made by ToList, so changes DeleteTableGroup
                        // makes to OSheetInfo.Tables do not disturb this loop. Each table is
                        // looked up again by name in the live list before it is deleted.
                        for (int i = tablesF7.Count - 1; i >= 0; i--)
                        {
                            HTKKCMCTableInfo OTableInfo = OSheetInfo.Tables.FirstOrDefault(x => x.TableName == tablesF7[i].TableName);
                            GeneralFunctions.DeleteTableGroup(winFpSpread.ActiveSheet, OSheetInfo, OTableInfo.TableName);
                        }

                        //Xóa các bảng F5 - không xóa bảng tĩnh
                        List<HTKKCMCTableInfo> tablesF5 = OSheetInfo.Tables.Where(x => x.Header == null || x.Header.StaticCells.Count == 0).ToList();
                        // These are tables with no header or no static cells. Each one is cut back
                        // to a single data row, and that row is reset to its defaults.
                        for (int i = tablesF5.Count - 1; i >= 0; i--)
                        {
                            //Resert dòng dữ liệu
                            int tableIndex = OSheetInfo.Tables.FindIndex(x => x.TableName == tablesF5[i].TableName);
                            // If no table carries that name, FindIndex returns -1 and the indexer
                            // throws. The outer catch then logs it and the rest of the deletion is
                            // skipped.
                            HTKKCMCTableInfo OTableInfo = OSheetInfo.Tables[tableIndex];
                            // Template row numbers are one-based, which is why firstRow - 1 is
                            // used as the grid row below.
                            int firstRow = OSheetInfo.Tables[tableIndex].Location.DataLocationTemplateRowStart;

                            // Only tables with more than one row are trimmed. For example, with 5
                            // rows, 4 are removed starting at the first data row, and 1 remains.
                            if (OSheetInfo.Tables[tableIndex].RowsValues.Count > 1)
                            {
                                GeneralFunctions.RemoveDataRows(winFpSpread.ActiveSheet, tableIndex, firstRow - 1, OSheetInfo.Tables[tableIndex].RowsValues.Count - 1, OSheetInfo);
                            }

                            //Resert value
                            foreach (HTKKCMCTableCellInfo ocell in OSheetInfo.Tables[tableIndex].RowsInfo.Cells)
                            {
                                // Writes each cell's default value into the remaining row.
                                // ColIndex is also one-based, hence the -1.
                                winFpSpread.ActiveSheet.Cells[firstRow - 1, ocell.CellTemplate.ColIndex - 1].Value = ocell.DefaultValue;
                            }
                        }

                        // Clearing the slot marks the sheet as having no data. RefreshSheet is
                        // then called with action type 2, and the file is deleted afterwards.
                        WinSettings.ToKhaiInfo.SheetInfos[activeSheet] = null;
                        RefreshSheet(winFpSpread, activeSheet, 2);

                        // The file is deleted only after the grid and the sheet info have been
                        // reset.
                        if (System.IO.File.Exists(path))
                        {
                            HTKKFile.DeleteFile(path);
                        }
                    }
                    else
                    {
                        // The general single-sheet branch also removes the DicSheet entry and
                        // computes the path before the sheet's slot is cleared.
                        WinSettings.DicSheet.Remove(WinSettings.ToKhaiInfo.SheetInfos[activeSheet].SheetName);
                        //Xóa file DATA khi xóa bảng kê
                        path = GetFileNameBySheet(WinSettings.TTPeriodInfo,
                                                  WinSettings.ToKhaiInfo.SheetInfos[activeSheet].DataFile,
                                                  HTKKConfig.DATAFILES + @"\" + WinSettings.HTKKHeaderInfo.mst + @"\",
                                                  WinSettings.ToKhaiInfo.VersionXML);

                        // Keeps the sheet info alive after its slot is nulled below, for the same
                        // reason as in the G9 branch.
                        HTKKCMCSheetInfo OSheetInfo = WinSettings.ToKhaiInfo.SheetInfos[activeSheet];
                        WinSpreadProcess.ResetColorSheetDefault(winFpSpread, WinSettings.ToKhaiInfo, activeSheet);
                        //Xóa các bảng F5
                        for (int i = 0; i < OSheetInfo.Tables.Count; i++)
                        {
                            HTKKCMCTableInfo OTableInfo = OSheetInfo.Tables[i];

                            // A table whose name repeats the previous table's name is an extra
                            // copy. It is removed instead of being reset.
                            if (i > 0)
                            {
                                if (OSheetInfo.Tables[i].TableName == OSheetInfo.Tables[i - 1].TableName)
                                {
                                    WinSpreadProcess.RemoveTable(winFpSpread.ActiveSheet, i, OSheetInfo);
                                    // Stepping i back makes the loop look at the same index again.
                                    // The loop can only finish if RemoveTable takes the entry out
                                    // of OSheetInfo.Tables.
                                    i--;
                                    continue;
                                }
                            }

                            // Unlike the G9 branch, this helper receives the one-based template
                            // row start without -1. It removes all rows except one.
                            WinSpreadProcess.RemoveDataRows(winFpSpread.ActiveSheet, i, OSheetInfo.Tables[i].Location.DataLocationTemplateRowStart, OTableInfo.RowsValues.Count - 1, OSheetInfo);

                            // Writes each cell's default value, with its control type, into every
                            // remaining row. The helper takes the template's own one-based row and
                            // column numbers.
                            for (int j = 0; j < OSheetInfo.Tables[i].RowsValues.Count; j++)
                            {
                                for (int clsi = 0; clsi < OSheetInfo.Tables[i].RowsInfo.Cells.Count; clsi++)
                                {
                                    WinSpreadProcess.fpSpBindDataCell(winFpSpread.ActiveSheet,
                                        OSheetInfo.Tables[i].Location.DataLocationTemplateRowStart + j,
                                        OSheetInfo.Tables[i].RowsInfo.Cells[clsi].CellTemplate.ColIndex,
                                        OSheetInfo.Tables[i].RowsInfo.Cells[clsi].Controltype,
                                        OSheetInfo.Tables[i].RowsInfo.Cells[clsi].DefaultValue);
                                }
                            }
                        }

                        // The sheet is cleared, then refreshed with action type 2, and then its
                        // data file is deleted, the same order as in the G9 branch.
                        WinSettings.ToKhaiInfo.SheetInfos[activeSheet] = null;
                        RefreshSheet(winFpSpread, activeSheet, 2);

                        if (System.IO.File.Exists(path))
                        {
                            HTKKFile.DeleteFile(path);
                        }
                    }
                }

                //Xu ly xoa 73
                if (activeSheet == 1 && WinSettings.MenuID == "73")
                {
                    // For menu 73, clearing sheet 1 or sheet 2 resets the same AW cell on the
                    // first sheet. Grid row index 72 gets the formula BF72.
                    winFpSpread.Sheets[0].Cells[72, HTKKFile.ColumnLettersToIndex("AW") - 1].Formula =
                        "BF" + (72);
                }
                if (activeSheet == 2 && WinSettings.MenuID == "73")
                {
                    winFpSpread.Sheets[0].Cells[72, HTKKFile.ColumnLettersToIndex("AW") - 1].Formula =
                        "BF" + (72);
                }

                //Xu ly xoa 55 s1
                if (activeSheet == 1 && WinSettings.MenuID == "55")
                {
                    int countRows = 0;
                    countRows = WinSettings.ToKhaiInfo.SheetInfos[0].Tables[0].RowsValues.Count - 1;

                    HTKKCMCSheetInfo OSheetInfo = WinSettings.ToKhaiInfo.SheetInfos[0];

                    HTKKCMCTableInfo OTableInfo = OSheetInfo.Tables[0];
                    // dataIndex is the zero-based grid row of the first data row in the first
                    // sheet's first table.
                    int dataIndex = OTableInfo.Location.DataLocationTemplateRowStart - 1;

                    for (int i = 0; i < OTableInfo.RowsValues.Count; i++)
                    {
                        // Puts a rounded sum back into column CF on each data row. For example,
                        // with dataIndex 9 and i 0, grid row 9 gets ROUND(Y10+AX10+BW10,0),
                        // because spreadsheet rows count from one.
                        winFpSpread.Sheets[0].Cells[dataIndex + i, HTKKFile.ColumnLettersToIndex("CF") - 1].Formula =
                        "ROUND(" + "Y" + (dataIndex + i + 1) + "+" + "AX" + (dataIndex + i + 1) + "+" + "BW" + (dataIndex + i + 1) + ",0)";
                    }
                }

                //Xu ly xoa 55 s2
                if (activeSheet == 2 && WinSettings.MenuID == "55")
                {
                    int countRows = 0;
                    countRows = WinSettings.ToKhaiInfo.SheetInfos[0].Tables[0].RowsValues.Count - 1;

                    HTKKCMCSheetInfo OSheetInfo = WinSettings.ToKhaiInfo.SheetInfos[0];

                    HTKKCMCTableInfo OTableInfo = OSheetInfo.Tables[0];
                    int dataIndex = OTableInfo.Location.DataLocationTemplateRowStart - 1;

                    for (int i = 0; i < OTableInfo.RowsValues.Count; i++)
                    {
                        // Sheet 2 gets the same CF formulas on the first sheet as sheet 1 does.
                        winFpSpread.Sheets[0].Cells[dataIndex + i, HTKKFile.ColumnLettersToIndex("CF") - 1].Formula =
                        "ROUND(" + "Y" + (dataIndex + i + 1) + "+" + "AX" + (dataIndex + i + 1) + "+" + "BW" + (dataIndex + i + 1) + ",0)";
                    }
                }

                //Xu ly xoa T5
                if (activeSheet == 1 && WinSettings.MenuID == "T5")
                {
                    int countRows = 0;
                    countRows = WinSettings.ToKhaiInfo.SheetInfos[0].Tables[0].RowsValues.Count - 1;

                    HTKKCMCSheetInfo OSheetInfo = WinSettings.ToKhaiInfo.SheetInfos[0];

                    HTKKCMCTableInfo OTableInfo = OSheetInfo.Tables[0];
                    int dataIndex = OTableInfo.Location.DataLocationTemplateRowStart - 1;

                    for (int i = 0; i < OTableInfo.RowsValues.Count; i++)
                    {
                    }
                }
                //Xu ly xoa 29
                if (activeSheet == 1 && WinSettings.MenuID == "29")
                {
                    // For menu 29, column O on grid rows 56 to 58 is locked again. Those are
                    // spreadsheet rows 57 to 59.
                    winFpSpread.Sheets[0].Cells[56, HTKKFile.ColumnLettersToIndex("O") - 1].Locked = true;
                    winFpSpread.Sheets[0].Cells[57, HTKKFile.ColumnLettersToIndex("O") - 1].Locked = true;
                    winFpSpread.Sheets[0].Cells[58, HTKKFile.ColumnLettersToIndex("O") - 1].Locked = true;

                    // Each formula uses column K on its own row. Grid row 56 is row 57, so it
                    // reads K57.
                    winFpSpread.Sheets[0].Cells[56, HTKKFile.ColumnLettersToIndex("O") - 1].Formula =
                        "ROUND(K57*0.05,0)";
                    winFpSpread.Sheets[0].Cells[57, HTKKFile.ColumnLettersToIndex("O") - 1].Formula =
                        "ROUND(K58*0.05,0)";
                    winFpSpread.Sheets[0].Cells[58, HTKKFile.ColumnLettersToIndex("O") - 1].Formula =
                        "ROUND(K59*0.05,0)";
                }

                //Xu ly xoa 71
                if (activeSheet == 1 && WinSettings.MenuID == "71")
                {
                    // For menu 71, column Z is locked on grid rows 42 to 45, which are spreadsheet
                    // rows 43 to 46.
                    winFpSpread.Sheets[0].Cells[42, HTKKFile.ColumnLettersToIndex("Z") - 1].Locked = true;
                    winFpSpread.Sheets[0].Cells[43, HTKKFile.ColumnLettersToIndex("Z") - 1].Locked = true;
                    winFpSpread.Sheets[0].Cells[44, HTKKFile.ColumnLettersToIndex("Z") - 1].Locked = true;
                    winFpSpread.Sheets[0].Cells[45, HTKKFile.ColumnLettersToIndex("Z") - 1].Locked = true;

                    // Each Z formula takes column Q on its own row times a fixed percentage,
                    // rounded to a whole number.
                    winFpSpread.Sheets[0].Cells[42, HTKKFile.ColumnLettersToIndex("Z") - 1].Formula =
                        "ROUND(Q43*1/100,0)";
                    winFpSpread.Sheets[0].Cells[43, HTKKFile.ColumnLettersToIndex("Z") - 1].Formula =
                        "ROUND(Q44*5/100,0)";
                    winFpSpread.Sheets[0].Cells[44, HTKKFile.ColumnLettersToIndex("Z") - 1].Formula =
                        "ROUND(Q45*3/100,0)";
                    winFpSpread.Sheets[0].Cells[45, HTKKFile.ColumnLettersToIndex("Z") - 1].Formula =
                        "ROUND(Q46*2/100,0)";
                }

                //Xu ly xoa 38
                if (activeSheet == 1 && WinSettings.MenuID == "38")
                {
                    SheetView oSheetView = winFpSpread.Sheets[0];
                    HTKKCMCSheetInfo sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[0];
                    HTKKCMCTableInfo ootableInfos = sheetInfo.Tables[0];

                    // firstRow and lastRow are zero-based grid rows of the first table's data. The
                    // formula block below is placed relative to lastRow, so it follows the table
                    // as rows are added.
                    int firstRow = ootableInfos.Location.DataLocationTemplateRowStart - 1;
                    int lastRow = firstRow + ootableInfos.RowsValues.Count - 1;
                    string f = "";

                    // Here i is a one-based spreadsheet row, and i - 1 is its grid row. For
                    // example, template start 20 with 3 rows gives lastRow 21. Rows R31 to R34
                    // then get formulas on K31 to K34.
                    for (int i = lastRow + 10; i < lastRow + 14; i++)
                    {
                        // Each of the four rows matches exactly one branch, so f is always set
                        // before it is written.
                        if (i == lastRow + 10)
                        {
                            f = "ROUND(K" + i + "*0.005,0)";
                        }
                        if (i == lastRow + 11)
                        {
                            f = "ROUND(K" + i + "*0.02,0)";
                        }
                        if (i == lastRow + 12)
                        {
                            f = "ROUND(K" + i + "*0.015,0)";
                        }
                        if (i == lastRow + 13)
                        {
                            f = "ROUND(K" + i + "*0.01,0)";
                        }
                        oSheetView.Cells[i - 1, HTKKFile.ColumnLettersToIndex("R") - 1].Formula = f;
                    }

                }
                //Xu ly xoa 28
                if (activeSheet == 2 && WinSettings.MenuID == "28")
                {
                    SheetView oSheetView = winFpSpread.Sheets[0];
                    HTKKCMCSheetInfo sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[0];

                    // For menu 28 on sheet 2, columns P and X are locked on grid rows 91, 93, 95
                    // and 97. Those are spreadsheet rows 92, 94, 96 and 98.
                    oSheetView.Cells[91, HTKKFile.ColumnLettersToIndex("P") - 1].Locked = true;
                    oSheetView.Cells[93, HTKKFile.ColumnLettersToIndex("P") - 1].Locked = true;
                    oSheetView.Cells[95, HTKKFile.ColumnLettersToIndex("P") - 1].Locked = true;
                    oSheetView.Cells[97, HTKKFile.ColumnLettersToIndex("P") - 1].Locked = true;

                    oSheetView.Cells[91, HTKKFile.ColumnLettersToIndex("X") - 1].Locked = true;
                    oSheetView.Cells[93, HTKKFile.ColumnLettersToIndex("X") - 1].Locked = true;
                    oSheetView.Cells[95, HTKKFile.ColumnLettersToIndex("X") - 1].Locked = true;
                    oSheetView.Cells[97, HTKKFile.ColumnLettersToIndex("X") - 1].Locked = true;

                    // Locks column W on every data row of tables 1 through Count - 2. The last
                    // table is not included in this loop.
                    for (int clsi = 1; clsi < sheetInfo.Tables.Count - 1; clsi++)
                    {
                        HTKKCMCTableInfo ootableInfos = sheetInfo.Tables[clsi];
                        int firstRow = ootableInfos.Location.DataLocationTemplateRowStart - 1;
                        string[] f = new string[ootableInfos.RowsInfo.Cells.Count];

                        for (int i = 0; i < ootableInfos.RowsValues.Count; i++)
                        {
                            oSheetView.Cells[firstRow + i, HTKKFile.ColumnLettersToIndex("W") - 1].Locked = true;
                        }
                    }

                    ////Xu ly cot Mien_giam
                    int ionMIENGIAM_STT;
                    int ionTHUE_SUAT_YEU_CAU;
                    ionMIENGIAM_STT = HTKKFile.ColumnLettersToIndex("L");
                    ionTHUE_SUAT_YEU_CAU = HTKKFile.ColumnLettersToIndex("T");

                    // Column P on each locked row gets column L on the same row times a factor.
                    // For example, grid row 91 reads L92.
                    oSheetView.Cells[91, HTKKFile.ColumnLettersToIndex("P") - 1].Formula = "ROUND(L92*0.01,0)";
                    oSheetView.Cells[93, HTKKFile.ColumnLettersToIndex("P") - 1].Formula = "ROUND(L94*0.05,0)";
                    oSheetView.Cells[95, HTKKFile.ColumnLettersToIndex("P") - 1].Formula = "ROUND(L96*0.03,0)";
                    oSheetView.Cells[97, HTKKFile.ColumnLettersToIndex("P") - 1].Formula = "ROUND(L98*0.02,0)";

                    // Column X does the same with column T on the same rows.
                    oSheetView.Cells[91, HTKKFile.ColumnLettersToIndex("X") - 1].Formula = "ROUND(T92*0.005,0)";
                    oSheetView.Cells[93, HTKKFile.ColumnLettersToIndex("X") - 1].Formula = "ROUND(T94*0.02,0)";
                    oSheetView.Cells[95, HTKKFile.ColumnLettersToIndex("X") - 1].Formula = "ROUND(T96*0.015,0)";
                    oSheetView.Cells[97, HTKKFile.ColumnLettersToIndex("X") - 1].Formula = "ROUND(T98*0.01,0)";

                    // Sets the W formula for every data row of tables 1 onward. Which formula is
                    // used depends on the table index, and tables past index 3 get none.
                    for (int clsi = 1; clsi < sheetInfo.Tables.Count; clsi++)
                    {
                        HTKKCMCTableInfo ootableInfos = sheetInfo.Tables[clsi];

                        int firstRow = ootableInfos.Location.DataLocationTemplateRowStart - 1;
                        int lastRow = firstRow + ootableInfos.RowsValues.Count - 1;
                        List<HTKKCMCRowValue> orowValues = ootableInfos.RowsValues;

                        for (int i = 0; i < orowValues.Count; i++)
                        {
                            if (clsi == 1)
                            {
                                // For example, template start 100 gives firstRow 99. Grid row 99
                                // then gets ROUND(P100* U100 / 100, 0).
                                oSheetView.Cells[firstRow + i, HTKKFile.ColumnLettersToIndex("W") - 1].Formula = "ROUND(" + "P" + (firstRow + i + 1) + "* U" + (firstRow + i + 1) + " / 100, 0)";
                            }
                            if (clsi == 2)
                            {
                                oSheetView.Cells[firstRow + i, HTKKFile.ColumnLettersToIndex("W") - 1].Formula =
                                "ROUND(" + "M" + (firstRow + i + 1) + "*" + "Q" + (firstRow + i + 1) + "*" + "U" + (firstRow + i + 1) + "/100,0)";
                            }
                            if (clsi == 3)
                            {
                                oSheetView.Cells[firstRow + i, HTKKFile.ColumnLettersToIndex("W") - 1].Formula =
                                                             "ROUND(" + "M" + (firstRow + i + 1) + "*" + "Q" + (firstRow + i + 1) + ",0)";
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Logs the exception under this method's name and returns normally, so callers
                // cannot tell that the deletion stopped partway.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Tinh toan lai cot, dong
        /// </summary>
        /// <param name="winFpSpread"></param>
        /// <param name="activeSheet"></param>
        /// <param name="actionType"></param>
        public static void RefreshSheet(FpSpread winFpSpread, int activeSheet, int actionType)
        {
            try
            {
                // Picks the handler by sheet number. For example, activeSheet 2 looks for
                // Refresh_2. When no such method is found, the refresh does nothing.
                var dw = GetMethod("Refresh_" + activeSheet);
                if (dw is null) return;
                var dwi = dw.GetParameters();
                var dwp = new object[dwi.Length];
                for (var dc = 0; dc < dwi.Length; dc++)
                {
                    // Arguments are matched by parameter name, not by position. Any parameter with
                    // another name is passed as null.
                    switch (dwi[dc].Name)
                    {
                        case "winFpSpread":
                            dwp[dc] = winFpSpread;
                            break;
                        case "actionType":
                            dwp[dc] = actionType;
                            break;
                        case "ToKhaiInfo":
                            dwp[dc] = WinSettings.ToKhaiInfo;
                            break;
                        case "PeriodInfo":
                            dwp[dc] = WinSettings.TTPeriodInfo;
                            break;
                    }
                }

                // The handler runs on WinSettings.InstanceClass. An exception thrown inside it
                // arrives wrapped by reflection and is logged below.
                dw.Invoke(WinSettings.InstanceClass, dwp);
            }
            catch (Exception ex)
            {
                // Failures are logged only. The caller carries on as if the refresh had succeeded.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Lấy danh sách mục của danh mục
        /// </summary>
        /// <param name="loaiDm"></param>
        /// <param name="dicParam"></param>
        public static List<HTKKDanhmuc.item> getItemsDm(string loaiDm, Dictionary<string, object> dicParam = null)
        {
            List<HTKKDanhmuc.item> d = null;
            try
            {
                // The list source is chosen by name, GetItemDm_ followed by loaiDm. null is
                // returned when no such method exists.
                var dw = GetMethod("GetItemDm_" + loaiDm);
                if (dw is null) return null;
                var dwi = dw.GetParameters();
                var dwp = new object[dwi.Length];
                for (var dc = 0; dc < dwi.Length; dc++)
                {
                    // dicParam is the only argument filled in, and it may itself be null. Any
                    // other parameter of the handler receives null.
                    switch (dwi[dc].Name)
                    {
                        case "dicParam":
                            dwp[dc] = dicParam;
                            break;
                    }
                }

                // The handler's return value must be a List of HTKKDanhmuc.item. Otherwise the
                // cast throws and d stays null.
                d = (List<HTKKDanhmuc.item>)dw.Invoke(WinSettings.InstanceClass, dwp);
                return d;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            // Reached only after an exception, so callers get null on every failure as well as
            // when no handler exists.
            return d;
        }

        /// <summary>
        /// Kiem tra truoc khi chuyen tab
        /// </summary>
        /// <param name="winFpSpread"></param>
        /// <param name="activeSheet"></param>
        public static void SheetTabClick(FpSpread winFpSpread, int activeSheet)
        {
            try
            {
                // Unlike the other dispatchers, the handler name does not include the sheet
                // number. activeSheet is not passed on to it.
                var dw = GetMethod("SheetTabClick");
                if (dw is null) return;
                var dwi = dw.GetParameters();
                var dwp = new object[dwi.Length];
                for (var dc = 0; dc < dwi.Length; dc++)
                {
                    // Only winFpSpread and ToKhaiInfo are bound. Any other parameter of the
                    // handler stays null.
                    switch (dwi[dc].Name)
                    {
                        case "winFpSpread":
                            dwp[dc] = winFpSpread;
                            break;
                        case "ToKhaiInfo":
                            dwp[dc] = WinSettings.ToKhaiInfo;
                            break;
                    }
                }

                dw.Invoke(WinSettings.InstanceClass, dwp);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Xóa dữ liệu của sheet
        /// </summary>
        /// <param name="winFpSpread"></param>
        /// <param name="activeSheet"></param>
        public static void ClearData(FpSpread winFpSpread, int activeSheet)
        {
            try
            {
                // Picks the handler by sheet number. For example, activeSheet 1 looks for
                // ClearData_1. When none is found, nothing is cleared.
                var dw = GetMethod("ClearData_"+ activeSheet);
                if (dw is null) return;
                var dwi = dw.GetParameters();
                var dwp = new object[dwi.Length];
                for (var dc = 0; dc < dwi.Length; dc++)
                {
                    // Arguments are bound by parameter name, the same way RefreshSheet binds them,
                    // minus actionType and PeriodInfo.
                    switch (dwi[dc].Name)
                    {
                        case "winFpSpread":
                            dwp[dc] = winFpSpread;
                            break;
                        case "ToKhaiInfo":
                            dwp[dc] = WinSettings.ToKhaiInfo;
                            break;
                    }
                }

                dw.Invoke(WinSettings.InstanceClass, dwp);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

    }
}
