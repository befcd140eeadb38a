/*
 * Builds and fills FarPoint Spread workbooks for a declaration form and for its reports, sharing
 * state through the static WinSettings fields (MenuID, TTPeriodInfo, ToKhaiInfo, DicSheet).
 * fpSpDisplayTemplate walks every sheet except the last, passes working sheets to ProcessSheet and
 * hides the rest. It then hides the header sheet and, for a supplementary declaration, either
 * hides the KHBS sheet or fills it. fpSpDisplayReport runs a similar per-sheet pass for reports.
 * Under menu "57" it first calls fpSpDisplayReportHoTroIn05QTT, which rebuilds both the sheet list
 * and the sheets, one per selected row. Each method logs any exception under its own name and
 * rethrows it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using System.Reflection;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    /// <summary>
    /// Xu ly Spread
    /// </summary>
    public partial class WinSpreadProcess
    {
        //=================DISPLAY TEMPLATE=================
        public static void fpSpDisplayTemplate(FpSpread winFpSpread, List<HTKKCMCSheetInfo> sheetInfos)
        {
            try
            {
                // Runs once before any sheet is built, so whatever it prepares is in place for
                // every ProcessSheet call below.
                WinDoWorkEvent.PreBindData(winFpSpread);
                // The bound is Count - 1, so the last sheet is never processed here. sheetInfos is
                // indexed by the same i, so it needs at least Sheets.Count - 1 entries.
                for (short i = 0; i < winFpSpread.Sheets.Count - 1; i++)//Ngoai tru 1 sheet ghi chu, 1 sheet header
                {
                    // A null entry means the sheet has no template info, so it is hidden instead
                    // of built.
                    if (sheetInfos[i] != null)
                    {
                        // Whether a sheet is built is decided from its SheetName alone; sheets
                        // that are not working are hidden.
                        if (WinFnProcess.IsWorking(sheetInfos[i].SheetName))
                        {
                            ProcessSheet(i, winFpSpread, sheetInfos);
                        }
                        else winFpSpread.Sheets[i].Visible = false;
                    }
                    else winFpSpread.Sheets[i].Visible = false;
                }

                //ghi chu
                if (winFpSpread.Sheets[winFpSpread.Sheets.Count - 1].SheetName.ToLower() == "header") winFpSpread.Sheets[winFpSpread.Sheets.Count - 1].Visible = false;

                //An KHBS
                if (WinSettings.TTPeriodInfo.LoaiToKhai.Equals("B"))
                {
                    //Neu khong phat sinh KHBS
                    if (WinSettings.ToKhaiInfo.KieuKHBS.Equals(""))
                    {
                        // The KHBS sheet is expected second to last; its name is checked before
                        // hiding so a different sheet in that slot stays visible.
                        if (winFpSpread.Sheets[winFpSpread.Sheets.Count - 2].SheetName.ToLower() == "khbs")
                            winFpSpread.Sheets[winFpSpread.Sheets.Count - 2].Visible = false;
                    }

                    //Neu phat sinh KHBS
                    if (!WinSettings.ToKhaiInfo.KieuKHBS.Equals(""))
                    {
                        // Any KHBS type renames the first sheet to mark the declaration as an
                        // adjustment.
                        winFpSpread.Sheets[0].SheetName = "Tờ khai điều chỉnh";
                        //phat sinh KHBS (khac loai 3)
                        if (WinSettings.ToKhaiInfo.KieuKHBS != "3")
                        {
                            //Tinh lai so ngay nop cham
                            if (WinSettings.MenuID == "21")
                            {
                                // ArrayCellId yields [column, row], hence the swapped indexes in
                                // Cells[row, column]. The P_53 cell text is compared with the
                                // taxpayer tax code.
                                if (winFpSpread.Sheets[0].Cells[GeneralFunctions.ArrayCellId("P_53")[1], GeneralFunctions.ArrayCellId("P_53")[0]].Text == WinSettings.TTinChung.mst)
                                {
                                    // Late days = (kyKKhai + 6 months) - DenNgay, truncated to
                                    // whole days. If DenNgay falls 16 days before that six-month
                                    // point, the result is 16. Both strings must be dd/MM/yyyy or
                                    // ParseExact throws.
                                    WinSettings.TTPeriodInfo.SoNgayNopChamKHBS = (int)(DateTime.ParseExact(WinSettings.TTPeriodInfo.kyKKhai, "dd/MM/yyyy", CultureInfo.CurrentCulture, DateTimeStyles.None).AddMonths(6) - DateTime.ParseExact(WinSettings.TTPeriodInfo.DenNgay, "dd/MM/yyyy", CultureInfo.CurrentCulture, DateTimeStyles.None)).TotalDays;
                                }
                                else
                                {
                                    // When P_53 does not match the tax code, a fixed 10 days is
                                    // used instead.
                                    WinSettings.TTPeriodInfo.SoNgayNopChamKHBS = 10;
                                }
                            }
                            // Row index 4 is the fifth row. ColumnLettersToIndex is used as
                            // 1-based here, so "BG" minus 1 gives the zero-based column.
                            winFpSpread.Sheets[winFpSpread.Sheets.Count - 2].Cells[4, HTKKFile.ColumnLettersToIndex("BG") - 1].Value = WinSettings.TTPeriodInfo.NgayLapKHBS;
                            // These sheet infos come from WinSettings.ToKhaiInfo, not from the
                            // sheetInfos parameter. Fresh entry (not read from a data file or XML)
                            // builds the KHBS data. Data read from a file only has its late days
                            // refreshed. Any other case leaves the sheet as loaded.
                            if (WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.Sheets.Count - 2] != null && !WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.Sheets.Count - 2].IsReadDataFile && !WinSettings.isReadDataXML)
                            {
                                WinDoWorkEvent.SetUpDataKhbs(winFpSpread, WinSettings.TTPeriodInfo, true, null);
                            }
                            else if (WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.Sheets.Count - 2] != null && WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.Sheets.Count - 2].IsReadDataFile)
                            {
                                // The late days are recomputed from the period rather than kept
                                // from the loaded file.
                                int tmpSoNgayNopCham = GeneralFunctions.SoNgayNopCham(WinSettings.TTPeriodInfo);
                                // The same count is written as text into column BD of the fifth
                                // row.
                                winFpSpread.Sheets[winFpSpread.Sheets.Count - 2].Cells[4, HTKKFile.ColumnLettersToIndex("BD") - 1].Value = tmpSoNgayNopCham.ToString();

                                // The template cell mapped to the late-days path also receives the
                                // number. The lookup must succeed, because the next lines use its
                                // CellTemplate.
                                HTKKCMCCellInfo cell = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.Sheets.Count - 2].StaticCells.Find(cell1 => cell1.Path.Equals("PL01_KHBS/PhatChamNop/soNgayNopCham"));
                                // ResetFormula comes before the assignment so the written number
                                // is not replaced by the cell's formula on recalculation. Template
                                // indexes are 1-based, hence the -1.
                                winFpSpread.Sheets[winFpSpread.Sheets.Count - 2].Cells[cell.CellTemplate.RowIndex - 1, cell.CellTemplate.ColIndex - 1].ResetFormula();
                                winFpSpread.Sheets[winFpSpread.Sheets.Count - 2].Cells[cell.CellTemplate.RowIndex - 1, cell.CellTemplate.ColIndex - 1].Value = tmpSoNgayNopCham;
                            }
                        }
                        else//phat sinh KHBS loai 3
                        {
                            // This index is derived from the sheet info count, whereas the branch
                            // above derives it from the spread's sheet count.
                            int khbsIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                            // AA_36 is read from the KHBS sheet below as the source for the ct3a_2
                            // result cell.
                            int[] cell_36 = GeneralFunctions.ArrayCellId("AA_36");

                            // ct3a_1 receives the KHBS creation date and ct3a_2 the copied result.
                            HTKKCMCCellInfo intKHBS = WinSettings.ToKhaiInfo.SheetInfos[khbsIndex].StaticCells.Find(cell => cell.Path.Equals("PL01_KHBS/Muc_A/Muc_I/Muc_3/ct3a_1"));
                            HTKKCMCCellInfo intKHBSResult = WinSettings.ToKhaiInfo.SheetInfos[khbsIndex].StaticCells.Find(cell => cell.Path.Equals("PL01_KHBS/Muc_A/Muc_I/Muc_3/ct3a_2"));

                            HTKKCMCSheetInfo tmpSheet = WinSettings.ToKhaiInfo.SheetInfos[khbsIndex];
                            
                            // A blank creation date is not written, so the cell keeps what it
                            // already holds.
                            if (!string.IsNullOrEmpty(WinSettings.TTPeriodInfo.NgayLapKHBS))
                            {
                                winFpSpread.Sheets[khbsIndex].Cells[intKHBS.CellTemplate.RowIndex - 1, intKHBS.CellTemplate.ColIndex - 1].Value = WinSettings.TTPeriodInfo.NgayLapKHBS;
                            }
                            
                            // The result is copied only after SetUpDataKhbs has run, so it
                            // reflects the freshly built KHBS data.
                            if (WinSettings.ToKhaiInfo.SheetInfos[khbsIndex] != null && !WinSettings.ToKhaiInfo.SheetInfos[khbsIndex].IsReadDataFile && !WinSettings.isReadDataXML)
                            {
                                WinDoWorkEvent.SetUpDataKhbs(winFpSpread, WinSettings.TTPeriodInfo, true, WinSettings.HTKKHeaderInfo);
                                winFpSpread.Sheets[khbsIndex].Cells[intKHBSResult.CellTemplate.RowIndex - 1, intKHBSResult.CellTemplate.ColIndex - 1].Value = winFpSpread.Sheets[khbsIndex].Cells[cell_36[1], cell_36[0]].Value;
                            }
                            else if (WinSettings.ToKhaiInfo.SheetInfos[khbsIndex].IsReadDataFile)
                            {
                                // When the data came from a file, the date flows the other way:
                                // from the sheet back into the settings. A blank cell leaves the
                                // setting unchanged.
                                string tmpNgayLap = winFpSpread.Sheets[khbsIndex].Cells[intKHBS.CellTemplate.RowIndex - 1, intKHBS.CellTemplate.ColIndex - 1].Text.Trim();
                                if (!string.IsNullOrEmpty(tmpNgayLap)) WinSettings.TTPeriodInfo.NgayLapKHBS = tmpNgayLap;
                            }
                        }
                    }
                }

                // Whole-workbook setup runs only after every sheet has been built and bound.
                WinSetupSpread(winFpSpread);

                // Stops the user from adding sheets through the tab strip.
                winFpSpread.TabStripInsertTab = false; //Khong cho tao Sheet
            }
            catch (Exception ex)
            {
                // Logs under the method name, then rethrows to the caller.
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Builds one sheet in a fixed order: display the template, set up the sheet, bind template
        /// data, auto-bind, then size rows and columns. Automatic calculation and layout stay off
        /// throughout; the finally block restores both even when a step throws.
        /// </summary>
        public static void ProcessSheet(int sheetIndex, FpSpread winFpSpread, List<HTKKCMCSheetInfo> sheetInfos)
        {
            try
            {
                var _sheetView = winFpSpread.Sheets[sheetIndex];
                // Turning off AutoCalculation keeps each cell write during binding from triggering
                // a recalculation.
                _sheetView.AutoCalculation = false;
                // thao tác
                winFpSpread.SuspendLayout();
                // Menu "G9" uses the alternative display routine; every other menu uses the
                // standard one.
                if (WinSettings.MenuID != "G9")
                    fpSpViewDisplayTemplate(_sheetView, sheetInfos[sheetIndex]);
                else
                    fpSpViewDisplayTemplateNew(_sheetView, sheetInfos[sheetIndex]);
                //Set up FPspread
                WinSetupSpreadSheet(winFpSpread.Sheets[sheetIndex]);
                //Bind data
                fpSpBindDataTemplate(winFpSpread.Sheets[sheetIndex], sheetInfos[sheetIndex]);
                // Receives the whole spread plus the index, not just this sheet, so it can reach
                // other sheets.
                WinDoWorkEvent.AutoBindData(winFpSpread, sheetIndex);

                // Sizing is applied after binding, so it sees the bound content.
                setSpread_WH(winFpSpread.Sheets[sheetIndex], sheetInfos[sheetIndex]);
                HTKKFile.LogRun("Tester", "Start calculation");
                // For menu "73", the AW73 cell on the first sheet gets a formula depending on
                // which sheet is processed. Sheets run in ascending order, so if both sheets 1 and
                // 2 are working, the BF82 formula from sheet 2 is the one that remains.
                if (WinSettings.MenuID == "73")
                {
                    if (sheetIndex == 1)
                    {
                        winFpSpread.Sheets[0].Cells[72, HTKKFile.ColumnLettersToIndex("AW") - 1].Formula = "BF73";
                    }

                    if (sheetIndex == 2)
                    {
                        winFpSpread.Sheets[0].Cells[72, HTKKFile.ColumnLettersToIndex("AW") - 1].Formula = "BF82";
                    }
                }

                HTKKFile.LogRun("Tester", "End calculation");
            }
            catch (Exception ex)
            {
                // Forces a garbage collection before logging and rethrowing.
                GC.Collect();
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                throw ex;
            }
            finally
            {
                // Runs on success and on failure, so layout and calculation are never left
                // suspended by this method.
                winFpSpread.ResumeLayout();
                winFpSpread.Sheets[sheetIndex].AutoCalculation = true;
            }
        }

        //=================DISPLAY REPORT=================
        public static void fpSpDisplayReport(FpSpread winFpSpread, List<HTKKCMCSheetInfo> SheetInfos)
        {
            // Report sheets are displayed, set up, bound and recalculated one by one. The active
            // sheet then goes back to the first, and export settings get the same sheet info list
            // used for binding.
            try
            {
                // Layout is resumed only in the catch block below.
                winFpSpread.SuspendLayout();
                if (WinSettings.MenuID == "57")
                {
                    // Both names share one list until the ref call below points tempSheetInfos at
                    // the rebuilt list; SheetInfos keeps the original.
                    List<HTKKCMCSheetInfo> tempSheetInfos = SheetInfos;
                    fpSpDisplayReportHoTroIn05QTT(winFpSpread, ref tempSheetInfos);
                    // Loops over all sheets, including the trailing sheet restored by the rebuild.
                    // The Count > i guard skips sheets without an info entry.
                    for (short i = 0; i < winFpSpread.Sheets.Count; i++)
                    {
                        if (tempSheetInfos.Count > i && tempSheetInfos[i] != null)
                        {
                            // On this branch calculation is paused during binding and then forced
                            // once with RecalculateAll before being re-enabled.
                            winFpSpread.Sheets[i].AutoCalculation = false; // giảm xử lý định dạng cho từng ô
                            //Display & Bind data
                            fpSpViewDisplayReport(winFpSpread.Sheets[i], tempSheetInfos[i]);
                            //Set up FPspread
                            WinSetupSpreadReportSheet(winFpSpread.Sheets[i]);

                            fpSpBindDataReport(winFpSpread.Sheets[i], tempSheetInfos[i]);
                            winFpSpread.Sheets[i].RecalculateAll();
                            winFpSpread.Sheets[i].AutoCalculation = true;
                        }
                    }
                    //===
                    winFpSpread.ActiveSheetIndex = 0;
                    WinSetupSpread(winFpSpread);

                    // Export settings receive the rebuilt list, matching the sheets that now
                    // exist.
                    WinDoWorkEvent.SetFPSpreadExp(winFpSpread, tempSheetInfos);
                }
                else
                {
                    // No AutoCalculation toggling on this branch; each bound sheet still gets one
                    // full recalculation.
                    for (short i = 0; i < winFpSpread.Sheets.Count; i++)
                    {
                        if (SheetInfos.Count > i && SheetInfos[i] != null)
                        {
                            //Display & Bind data
                            fpSpViewDisplayReport(winFpSpread.Sheets[i], SheetInfos[i]);
                            //Set up FPspread
                            WinSetupSpreadReportSheet(winFpSpread.Sheets[i]);
                            fpSpBindDataReport(winFpSpread.Sheets[i], SheetInfos[i]);
                            winFpSpread.Sheets[i].RecalculateAll();
                        }
                    }


                    //===
                    winFpSpread.ActiveSheetIndex = 0;
                    WinSetupSpread(winFpSpread);

                    WinDoWorkEvent.SetFPSpreadExp(winFpSpread, SheetInfos);
                }
            }
            catch (Exception ex)
            {
                winFpSpread.ResumeLayout();
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Replaces the caller's sheet info list with one entry per selected row of the first
        /// table. Each entry is filled from a mapping template and a saved data file. The workbook
        /// is then resized to one cloned sheet per entry, plus the original last sheet.
        /// </summary>
        public static void fpSpDisplayReportHoTroIn05QTT(FpSpread winFpSpread, ref List<HTKKCMCSheetInfo> SheetInfos)
        {
            try
            {
                // Resets the sheet-name dictionary so names from a previous run cannot collide
                // with the Add calls below.
                WinSettings.DicSheet = new Dictionary<string, int>();
                int so_thang_kk = (ConvertHelpers.ConvertToDateTime(WinSettings.TTinChung.kyKKhaiDenThang, "MM/yyyy").Year - ConvertHelpers.ConvertToDateTime(WinSettings.TTinChung.kyKKhaiTuThang, "MM/yyyy").Year) * 12 + ConvertHelpers.ConvertToDateTime(WinSettings.TTinChung.kyKKhaiDenThang, "MM/yyyy").Month - ConvertHelpers.ConvertToDateTime(WinSettings.TTinChung.kyKKhaiTuThang, "MM/yyyy").Month + 1;
                // Numbers the selected rows; the number is appended to the sheet name.
                int count = 0;
                List<HTKKCMCSheetInfo> sInfo = SheetInfos;
                // The ref parameter is pointed at a new list, so the caller sees only the rebuilt
                // entries.
                SheetInfos = new List<HTKKCMCSheetInfo>();
                // Rows of the first table of the first sheet info drive the rebuild.
                HTKKCMCTableInfo tableH = sInfo[0].Tables[0];
                for (int r = 0; r < tableH.RowsValues.Count; r++)
                {
                    List<string> arrValueHtIn = tableH.RowsValues[r].RowValue;
                    // Column 0 holds a boolean flag; only flagged rows produce a sheet.
                    if (ConvertHelpers.ConvertToBool(arrValueHtIn[0]))
                    {
                        count++;
                        HTKKCMCSheetInfo sIn = new HTKKCMCSheetInfo();
                        HTKKCMCSheetInfo shIn05 = new HTKKCMCSheetInfo();
                        // Each selected row reloads the same mapping template, so every entry
                        // starts from fresh cell definitions.
                        string PathIn = WinSettings.ToKhaiInfo.InterfaceTemplateXml + "05_MAP_02_QTT_TNCN_216.xml";
                        // The data file is located under the tax code's folder, by a name built
                        // from the year and the from/to months with their slashes removed.
                        string myXMLfile = GeneralFunctions.GetXMLFileName(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst, string.Format("05_1_QTT_TNCN_{0}_{1}_{2}", WinSettings.TTPeriodInfo.Nam, WinSettings.TTPeriodInfo.TuThang.Replace(@"/", ""), WinSettings.TTPeriodInfo.DenThang.Replace(@"/", "")), "242", "xml");
                        sIn.GetDetailSheetInfo(PathIn);
                        shIn05.GetDetailSheetInfo(myXMLfile);
                        // Keeps data-file rows whose own flag is true and whose seventh column
                        // equals the first column of the selected row.
                        List<HTKKCMCRowValue> arrValue05 = shIn05.Tables[0].RowsValues.Where(n => ConvertHelpers.ConvertToBool(n.RowValue[0]) && n.RowValue[6].ToString().Equals(arrValueHtIn[0])).ToList();
                        if (arrValue05 != null && arrValue05.Count > 0)
                        {
                            // Only the first matching data-file row is considered.
                            List<string> arrValue05tmp = arrValue05[0].RowValue;
                            double cl26_01 = ConvertHelpers.ConvertToDouble1(arrValueHtIn[6]);
                            for (int s = 0; s < sIn.StaticCells.Count; s++)
                            {
                                // Keys combine the column letters and row, so a cell reported at
                                // column W, row 42 matches "W_42". Several keys share a source
                                // column (W_42 and W_43, W_56 and W_57, W_66 and W_67).
                                switch (HTKKFile.ColumnIndexToLetters(sIn.StaticCells[s].CellReport.ColIndex) + "_" + sIn.StaticCells[s].CellReport.RowIndex)
                                {
                                    case "D_6":
                                        sIn.StaticCells[s].Value = arrValueHtIn[1];
                                        break;
                                    case "E_6":
                                        sIn.StaticCells[s].Value = arrValueHtIn[2];
                                        break;
                                    case "W_42":
                                        sIn.StaticCells[s].Value = arrValueHtIn[4];
                                        break;
                                    case "W_43":
                                        sIn.StaticCells[s].Value = arrValueHtIn[4];
                                        break;
                                    case "W_44":
                                        sIn.StaticCells[s].Value = arrValueHtIn[5];
                                        break;
                                    case "W_45":
                                        sIn.StaticCells[s].Value = arrValueHtIn[6];
                                        break;
                                    case "W_47":
                                        sIn.StaticCells[s].Value = arrValueHtIn[7];
                                        break;
                                    case "W_48":
                                        // W_48 is the sum of row columns 8 through 12. For values
                                        // 1, 2, 3, 4 and 5 it becomes 15.
                                        sIn.StaticCells[s].Value = ConvertHelpers.ConvertToString(ConvertHelpers.ConvertToDouble1(arrValueHtIn[8]) + ConvertHelpers.ConvertToDouble(arrValueHtIn[9])
                                            + ConvertHelpers.ConvertToDouble(arrValueHtIn[10]) + ConvertHelpers.ConvertToDouble(arrValueHtIn[11]) + ConvertHelpers.ConvertToDouble(arrValueHtIn[12]));
                                        break;
                                    case "W_49":
                                        sIn.StaticCells[s].Value = arrValueHtIn[8];
                                        break;
                                    case "W_50":
                                        sIn.StaticCells[s].Value = arrValueHtIn[9];
                                        break;
                                    case "W_51":
                                        sIn.StaticCells[s].Value = arrValueHtIn[10];
                                        break;
                                    case "W_52":
                                        sIn.StaticCells[s].Value = arrValueHtIn[11];
                                        break;
                                    case "W_53":
                                        sIn.StaticCells[s].Value = arrValueHtIn[12];
                                        break;
                                    case "W_54":
                                        sIn.StaticCells[s].Value = arrValueHtIn[13];
                                        break;
                                    case "W_55":
                                        sIn.StaticCells[s].Value = arrValueHtIn[14];
                                        break;
                                    case "W_56":
                                        sIn.StaticCells[s].Value = arrValueHtIn[15];
                                        break;
                                    case "W_57":
                                        sIn.StaticCells[s].Value = arrValueHtIn[15];
                                        break;
                                    // W_61 and W_65 keep whatever value the template already gave
                                    // them.
                                    case "W_61":
                                        break;
                                    case "W_62":
                                        sIn.StaticCells[s].Value = arrValueHtIn[16];
                                        break;
                                    case "W_64":
                                        sIn.StaticCells[s].Value = arrValueHtIn[17];
                                        break;
                                    case "W_65":
                                        break;
                                    case "W_66":
                                        sIn.StaticCells[s].Value = arrValueHtIn[18];
                                        break;
                                    case "W_67":
                                        sIn.StaticCells[s].Value = arrValueHtIn[18];
                                        break;
                                    // Any other static cell is blanked.
                                    default:
                                        sIn.StaticCells[s].Value = "";
                                        break;
                                }
                            }

                        }
                        //================
                        sIn.SheetName = winFpSpread.Sheets[0].SheetName + count.ToString();
                        // Add throws on a duplicate name; the running count keeps names distinct
                        // within one call.
                        WinSettings.DicSheet.Add(sIn.SheetName, 1);
                        // The entry is added even when no data-file row matched; its static cells
                        // then keep the template values.
                        SheetInfos.Add(sIn);
                    }
                }
                // The global sheet info list now matches the sheets about to be created.
                WinSettings.ToKhaiInfo.SheetInfos = SheetInfos;

                SheetView bg = winFpSpread.Sheets[0].Clone();
                // The last sheet is saved before the count change below can drop it.
                SheetView cm = winFpSpread.Sheets[winFpSpread.Sheets.Count - 1].Clone();

                // One sheet per entry plus one for the saved last sheet. At least one selected row
                // is required, since entry 0 is read next.
                winFpSpread.Sheets.Count = SheetInfos.Count + 1;
                winFpSpread.Sheets[0].SheetName = SheetInfos[0].SheetName;

                int[] cell13 = GeneralFunctions.ArrayCellId("R_13");
                // Slots 1 to n-1 get clones of the first sheet named after their entries; slot n
                // gets the saved last sheet.
                for (int i = 1; i <= SheetInfos.Count; i++)
                {
                    // The clone is taken from the first sheet after its rename but before its R_13
                    // cell is changed.
                    SheetView sv = winFpSpread.Sheets[0].Clone();//tao moi sheet an
                    if (i < SheetInfos.Count)
                    {
                        sv.SheetName = SheetInfos[i].SheetName;
                        winFpSpread.Sheets[i] = sv;
                        //fix bug doi nam 06/12/2017
                        winFpSpread.Sheets[i].Cells[cell13[1], cell13[0]].Formula = "";
                        winFpSpread.Sheets[i].Cells[cell13[1], cell13[0]].Text = WinSettings.TTPeriodInfo.Nam;
                    }
                    else
                    {
                        winFpSpread.Sheets[i] = cm;
                    }
                }
                // The first sheet gets the same R_13 treatment as the clones, applied after
                // cloning.
                winFpSpread.Sheets[0].Cells[cell13[1], cell13[0]].Formula = "";
                winFpSpread.Sheets[0].Cells[cell13[1], cell13[0]].Text = WinSettings.TTPeriodInfo.Nam;
            }
            catch (Exception ex)
            {
                // Logs under the method name, then rethrows to the caller.
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }
    }
}
