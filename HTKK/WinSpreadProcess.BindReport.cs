/*
 * Fills a report SheetView from an HTKKCMCSheetInfo. Sheet-level static cells come first. Then,
 * for each table, it writes the header static cells and the table number, then the data rows
 * (visibility, values and row numbers), then the footer static cells. Every cell value goes
 * through WinDoWorkEvent.SetCellExport at its report row and column. Listed sheets whose table has
 * more than 500 rows are handed to BindDataLargeReport instead of the row loop. Any exception is
 * logged and rethrown.
 */
using System;
using TAX.HTKK.Utilities.Entity;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Core;
using FarPoint.Win.Spread.CellType;
using System.Linq;
using System.Reflection;

namespace HTKK
{
   public partial class WinSpreadProcess
    {
       public static void fpSpBindDataReport(SheetView sView, HTKKCMCSheetInfo sInfo)
       {
           try
           {
               int rTable, rRow, rCell;
               for (int iStaticCells = 0; iStaticCells < sInfo.StaticCells.Count; iStaticCells++)
               {
                   // Static cells without a CellReport have no report position, so they are not
                   // written at all; these sheet-level cells pass no table to SetCellExport.
                   if (sInfo.StaticCells[iStaticCells].CellReport != null)
                       WinDoWorkEvent.SetCellExport(sView, sInfo.StaticCells[iStaticCells].CellReport.RowIndex, sInfo.StaticCells[iStaticCells].CellReport.ColIndex, sInfo.StaticCells[iStaticCells].Controltype, sInfo.StaticCells[iStaticCells].Value, sInfo.StaticCells[iStaticCells].DefaultValue, sInfo.SheetIndex, null);
               }

               for (int iTable = 0; iTable < sInfo.Tables.Count; iTable++)
               {
                   rTable = iTable;
                   //STT
                   if (sInfo.Tables[iTable].Header.StaticCells.Count > 0)
                   {
                       for (int iSTable = 0; iSTable < sInfo.Tables[iTable].Header.StaticCells.Count; iSTable++)
                       {
                           rCell = iSTable;
                           WinDoWorkEvent.SetCellExport(sView, sInfo.Tables[iTable].Header.StaticCells[iSTable].CellReport.RowIndex, sInfo.Tables[iTable].Header.StaticCells[iSTable].CellReport.ColIndex, sInfo.Tables[iTable].Header.StaticCells[iSTable].Controltype, sInfo.Tables[iTable].Header.StaticCells[iSTable].Value, sInfo.Tables[iTable].Header.StaticCells[iSTable].DefaultValue, sInfo.SheetIndex, null);
                       }

                       // iColumnSTTReport is one-based, so the table number goes into zero-based
                       // column iColumnSTTReport - 1. For example, with DataLocationReportRowStart
                       // 10 and iColumnSTTReport 2, the first table writes "1" into Cells[9,1].
                       // This only happens when the header has static cells.
                       if (sInfo.Tables[iTable].iColumnSTTReport > 0)
                           sView.Cells[sInfo.Tables[iTable].Location.DataLocationReportRowStart - 1, sInfo.Tables[iTable].iColumnSTTReport - 1].Value = (iTable + 1).ToString();
                   }
                   // The lookup key is the sheet name joined directly to the menu ID, and it must
                   // equal one of these semicolon-separated entries exactly.
                   string sApplyLarge = "05-1BK-QTT-TNCN33;05-2BK-QTT-TNCN33;05-3BK-QTT-TNCN33;05-DS-TNCN39;BC26/AC68;02TH95;01-1/BK-XSBHĐC31";
                   // Both conditions are needed: a listed sheet with 500 rows or fewer still goes
                   // through the ordinary row loop below.
                   if (sApplyLarge.Split(';').Contains(sInfo.SheetName + WinSettings.ToKhaiInfo.MenuID) && sInfo.Tables[iTable].RowsValues.Count > 500)
                   {
                       // Layout is suspended and automatic calculation is turned off so the bulk
                       // write does not relayout or recalculate after every cell; both are
                       // switched back on afterwards.
                       sView.FpSpread.SuspendLayout();
                       sView.AutoCalculation = false;
                       BindDataLargeReport(sView, sInfo, iTable, null);
                       sView.AutoCalculation = true;
                       sView.FpSpread.ResumeLayout();
                   }
                   else
                   {
                       // Row iRow sits at zero-based sheet row DataLocationReportRowStart - 1 +
                       // iRow. A RowDisplay of exactly "1" shows the row; any other value hides
                       // it.
                       for (int iRow = 0; iRow < sInfo.Tables[iTable].RowsValues.Count; iRow++)
                       {
                           rRow = iRow;

                           //Display Row
                           if (sInfo.Tables[iTable].RowsValues[iRow].RowDisplay == "1")
                               sView.Rows[sInfo.Tables[iTable].Location.DataLocationReportRowStart - 1 + iRow].Visible = true;
                           else
                               sView.Rows[sInfo.Tables[iTable].Location.DataLocationReportRowStart - 1 + iRow].Visible = false;

                           //Rows Value
                           for (int iRowInfos = 0; iRowInfos < sInfo.Tables[iTable].RowsInfo.Cells.Count; iRowInfos++)
                           {
                               rCell = iRowInfos;
                               // Only cell definitions whose report column converts to a number
                               // above zero are written; the others have no place on the report.
                               if (ConvertHelpers.ConvertToDouble(sInfo.Tables[iTable].RowsInfo.Cells[iRowInfos].CellReport.ColIndex) > 0d)
                               {
                                   // The row here is passed without the -1 used for direct Rows
                                   // and Cells indexing in this method. RowValue is read at the
                                   // same index as RowsInfo.Cells, so values line up with cell
                                   // definitions by position.
                                   WinDoWorkEvent.SetCellExport(
                                               sView,
                                               sInfo.Tables[iTable].Location.DataLocationReportRowStart + iRow,
                                               sInfo.Tables[iTable].RowsInfo.Cells[iRowInfos].CellReport.ColIndex,
                                               sInfo.Tables[iTable].RowsInfo.Cells[iRowInfos].Controltype,
                                               sInfo.Tables[iTable].RowsValues[iRow].RowValue[iRowInfos],
                                               sInfo.Tables[iTable].RowsInfo.Cells[iRowInfos].DefaultValue,
                                               sInfo.SheetIndex,
                                               sInfo.Tables[iTable]
                                               );
                               }
                           }

                           // For menu IDs "30" and "J3", and for "03" with data file
                           // "03_9_TD_TNDN", row values are written but the row-number step below
                           // is skipped.
                           if (WinSettings.MenuID.Equals("30") || (WinSettings.MenuID.Equals("03") && sInfo.DataFile == "03_9_TD_TNDN") || WinSettings.MenuID.Equals("J3"))
                           {
                               continue;
                           }
                           if (sInfo.Tables[iTable].iColumnSTTReport > -1)
                           {
                               //STT
                               if (sInfo.Tables[iTable].CellTableReportSTT != null)
                               {
                                   // With a table STT cell, the number is prefixed: a Value of "2"
                                   // on the third row gives the text "2.3". Without one, the plain
                                   // row number "3" is stored as Value.
                                   sView.Cells[sInfo.Tables[iTable].Location.DataLocationReportRowStart + iRow - 1, sInfo.Tables[iTable].iColumnSTTReport - 1].Text = sInfo.Tables[iTable].CellTableReportSTT.Value + "." + (iRow + 1).ToString();
                               }
                               else
                                   sView.Cells[sInfo.Tables[iTable].Location.DataLocationReportRowStart + iRow - 1, sInfo.Tables[iTable].iColumnSTTReport - 1].Value = (iRow + 1).ToString();
                           }
                       }
                   }

                   //Footer
                   for (int iFooter = 0; iFooter < sInfo.Tables[iTable].Footer.StaticCells.Count; iFooter++)
                   {
                       // Footer cells are written after the rows on both the large and the
                       // ordinary path, with the table passed as context.
                       WinDoWorkEvent.SetCellExport(sView, sInfo.Tables[iTable].Footer.StaticCells[iFooter].CellReport.RowIndex, sInfo.Tables[iTable].Footer.StaticCells[iFooter].CellReport.ColIndex, sInfo.Tables[iTable].Footer.StaticCells[iFooter].Controltype, sInfo.Tables[iTable].Footer.StaticCells[iFooter].Value, sInfo.Tables[iTable].Footer.StaticCells[iFooter].DefaultValue, sInfo.SheetIndex, sInfo.Tables[iTable]);
                   }
               }
           }
           catch(Exception ex)
           {
               // The failure is logged under this method's name and then rethrown, so callers
               // still see the exception.
               HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
               throw ex;
           }
       }
    }
}
