/*
 * Reconciles the last two spreadsheet sheets, the PL01_KHBS sheet at Count - 2 and the PL01_1_KHBS
 * sheet at Count - 1, with the other sheets of the declaration. WinSettings.ToKhaiInfo.SheetInfos
 * and winFpSpread.Sheets are used as parallel lists sharing one index. The form field _mapMct
 * holds the XML mapping from a code to the source cell. ReSetControltypeAndConfig walks the rows
 * of the last sheet and copies each mapped source cell's type into the row. It then calls
 * ChangeCellTypeHoachToan and SetLoaiTienStatic to spread that cell type and the currency text to
 * the total cells. Every method catches its own exceptions and logs them, so a failure part-way
 * leaves the cells edited up to that point.
 */
namespace HTKK
{
  using System;
  using FarPoint.Win.Spread;
  using System.Linq;
  using System.Windows.Forms;
  using System.Xml.XPath;
  using System.Xml;
  using TAX.HTKK.Business;
  using TAX.HTKK.Utilities.Core;
  using TAX.HTKK.Utilities.Entity;
  using System.Reflection;
  using FarPoint.Win.Spread.CellType;
  
  public partial class frmWinToKhai : Form
  {
    #region common

    /// <summary>
    /// Rebuilds the displayed code in column C for each data row of the three detail tables
    /// (Muc_I/Muc_1, Muc_II, Muc_III) on the sheet at Count - 2, from the hidden item number in AT
    /// and the group in AU.
    /// </summary>
    public void RevertDynamicFromXml_01_KHBS()
    {
      try
      {

        // ColumnLettersToIndex gives a one-based column, so every cell access below subtracts 1;
        // template row starts are one-based in the same way.
        int col_MCT_01_KHBS = HTKKFile.ColumnLettersToIndex("C");
        int col_sttItemST_01_KHBS = HTKKFile.ColumnLettersToIndex("AT");
        int col_sttItemMT_01_KHBS = HTKKFile.ColumnLettersToIndex("O");
        int col_NhomItem_01_KHBS = HTKKFile.ColumnLettersToIndex("AU");
        int sheetIndex_01_KHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
        var sView01_KHBS = winFpSpread.Sheets[sheetIndex_01_KHBS];
        //mục i, ii,iii
        var tables01_KHBS = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex_01_KHBS].Tables;
        // FindIndex returns -1 for an absent path; the indexer below then throws and the catch
        // block logs it, so none of the tables are processed.
        int tableIndexI_KHBS = tables01_KHBS.FindIndex(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_I/Muc_1/ChiTiet");
        int tableIndexII_KHBS = tables01_KHBS.FindIndex(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_II/ChiTiet");
        int tableIndexIII_KHBS = tables01_KHBS.FindIndex(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_III/ChiTiet");
        var mtI_KHBS = tables01_KHBS[tableIndexI_KHBS];
        var mtII_KHBS = tables01_KHBS[tableIndexII_KHBS];
        var mtIII_KHBS = tables01_KHBS[tableIndexIII_KHBS];
        // Row r of the table sits at zero-based sheet row DataLocationTemplateRowStart + r - 1;
        // with a start of 12, row r = 0 is sheet row 11.
        int rowMCT_01_KHBS = mtI_KHBS.Location.DataLocationTemplateRowStart;

        for (var r = 0; r < mtI_KHBS.RowsValues.Count; r++)
        {
          // The same per-row steps are repeated for each table; only the start row and the row
          // count differ.
          var nhomItem_01_KHBs = sView01_KHBS.Cells[rowMCT_01_KHBS + r - 1, col_NhomItem_01_KHBS - 1].Text.Trim();
          var sttItemST_01_KHBS = sView01_KHBS.Cells[rowMCT_01_KHBS + r - 1, col_sttItemST_01_KHBS - 1].Text.Trim();
          string sttItemMT_01_KHBS;
          // The group is joined on only when both parts are present; an empty number or group
          // leaves the number as it is, so an empty number writes an empty code.
          if (string.IsNullOrEmpty(nhomItem_01_KHBs) || string.IsNullOrEmpty(sttItemST_01_KHBS))
            sttItemMT_01_KHBS = sttItemST_01_KHBS;
          else
            sttItemMT_01_KHBS = GeneralFunctions.FormatKey2(sttItemST_01_KHBS, nhomItem_01_KHBs, " - ");
          // Writes the result into column C, which overwrites whatever was displayed there.
          sView01_KHBS.Cells[rowMCT_01_KHBS + r - 1, col_MCT_01_KHBS - 1].Text = sttItemMT_01_KHBS;
          // SetRowHeight takes the one-based row, so it gets row + r without the - 1 used for the
          // Cells indexer.
          GeneralFunctions.SetRowHeight(sView01_KHBS, rowMCT_01_KHBS + r, 30);
        }


        // Muc_II is handled like Muc_I, starting from its own template row.
        int rowMCT_01_KHBS_II = mtII_KHBS.Location.DataLocationTemplateRowStart;

        for (var r = 0; r < mtII_KHBS.RowsValues.Count; r++)
        {
          var nhomItem_01_KHBs = sView01_KHBS.Cells[rowMCT_01_KHBS_II + r - 1, col_NhomItem_01_KHBS - 1].Text.Trim();
          var sttItemST_01_KHBS = sView01_KHBS.Cells[rowMCT_01_KHBS_II + r - 1, col_sttItemST_01_KHBS - 1].Text.Trim();
          string sttItemMT_01_KHBS;
          if (string.IsNullOrEmpty(nhomItem_01_KHBs) || string.IsNullOrEmpty(sttItemST_01_KHBS))
            sttItemMT_01_KHBS = sttItemST_01_KHBS;
          else
            sttItemMT_01_KHBS = GeneralFunctions.FormatKey2(sttItemST_01_KHBS, nhomItem_01_KHBs, " - ");
          sView01_KHBS.Cells[rowMCT_01_KHBS_II + r - 1, col_MCT_01_KHBS - 1].Text = sttItemMT_01_KHBS;
          GeneralFunctions.SetRowHeight(sView01_KHBS, rowMCT_01_KHBS_II + r, 30);
        }

        // Muc_III is handled the same way.
        int rowMCT_01_KHBS_III = mtIII_KHBS.Location.DataLocationTemplateRowStart;
        for (var r = 0; r < mtIII_KHBS.RowsValues.Count; r++)
        {
          var nhomItem_01_KHBs = sView01_KHBS.Cells[rowMCT_01_KHBS_III + r - 1, col_NhomItem_01_KHBS - 1].Text.Trim();
          var sttItemST_01_KHBS = sView01_KHBS.Cells[rowMCT_01_KHBS_III + r - 1, col_sttItemST_01_KHBS - 1].Text.Trim();
          string sttItemMT_01_KHBS;
          if (string.IsNullOrEmpty(nhomItem_01_KHBs) || string.IsNullOrEmpty(sttItemST_01_KHBS))
            sttItemMT_01_KHBS = sttItemST_01_KHBS;
          else
            sttItemMT_01_KHBS = GeneralFunctions.FormatKey2(sttItemST_01_KHBS, nhomItem_01_KHBs, " - ");
          sView01_KHBS.Cells[rowMCT_01_KHBS_III + r - 1, col_MCT_01_KHBS - 1].Text = sttItemMT_01_KHBS;
          GeneralFunctions.SetRowHeight(sView01_KHBS, rowMCT_01_KHBS_III + r, 30);
        }
      }
      catch (Exception ex)
      {
        // Logs the failure under the method's own name instead of passing it on to the caller.
        HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
      }
    }

    /// <summary>
    /// For each row of the last sheet that carries a code in column BQ, looks the code up in
    /// _mapMct and formats the row's group column V from the mapped source cell. It then stores the
    /// node's NopThua flag in column CE of that row.
    /// </summary>
    public void ReSetControltypeAndConfig()
    {
      try
      {
        int colMCT = HTKKFile.ColumnLettersToIndex("BQ");
        int colSTT = HTKKFile.ColumnLettersToIndex("R");
        int colNhomItem = HTKKFile.ColumnLettersToIndex("V");
        int colMTNhom = HTKKFile.ColumnLettersToIndex("Z");
        int colMTThanhLan = HTKKFile.ColumnLettersToIndex("AD");
        int colIsConfig = HTKKFile.ColumnLettersToIndex("CE");
        // Works on the last sheet; the last entry of its Tables list is skipped by the loop bound
        // of Count - 1.
        var sheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
        var sInfo = (WinSettings.ToKhaiInfo.SheetInfos[sheetIndex]);
        var sView = this.winFpSpread.Sheets[sheetIndex];
        var tables = sInfo.Tables;

        for (int i = 0; i < tables.Count - 1; i++)
        {
          var row = tables[i].Location.DataLocationTemplateRowStart;
          for (var r = 0; r < tables[i].RowsValues.Count; r++)
          {
          #region cau hinh
            // A row with an empty code has nothing to map and is skipped, so its CE value is not
            // written either.
            var sttValue = sView.Cells[row + r - 1, colMCT - 1].Text.Trim();
            if (string.IsNullOrEmpty(sttValue))
              continue;
            var mapMctAnother = GetItemMapMct(this._mapMct, sttValue);
            if (mapMctAnother != null)
            {
              // Each attribute that is absent falls back to an empty string or 0. SheetIndex then
              // defaults to the first sheet, and Dynamic defaults to the static branch.
              var mctPath = mapMctAnother.Attributes["MCTPath"] != null ? mapMctAnother.Attributes["MCTPath"].Value : "";
              var sheetIndexAnother = mapMctAnother.Attributes["SheetIndex"] != null ? Convert.ToInt32(mapMctAnother.Attributes["SheetIndex"].Value) : 0;
              var dynamic = mapMctAnother.Attributes["Dynamic"] != null ? Convert.ToInt32(mapMctAnother.Attributes["Dynamic"].Value) : 0;
              var tablePath = mapMctAnother.Attributes["TablePath"] != null ? mapMctAnother.Attributes["TablePath"].Value : "";
              var loaiThue = mapMctAnother.Attributes["LoaiThue"] != null ? mapMctAnother.Attributes["LoaiThue"].Value.Trim() : "";
              // Convert.ToInt32 throws on a value that is not a number, and the catch block then
              // stops the whole pass, leaving the remaining rows unprocessed.
              var nopThua = mapMctAnother.Attributes["NopThua"] != null ? Convert.ToInt32(mapMctAnother.Attributes["NopThua"].Value.ToString().Trim()) : 0;
              var cellTypeDefault = sView.Cells[0, 0].CellType;
              var sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndexAnother];
              // sheetView is null only when the sheet info at that index is null; that case takes
              // the else branches, which read the source sheet through
              // WinFnProcess.ReadSheet_LanTruoc.
              var sheetView = sheetInfo == null ? null : winFpSpread.Sheets[sheetIndexAnother];
              // Dynamic == 1 means the mapped source lies inside a table identified by TablePath;
              // any other value means a static cell on the sheet.
              if (dynamic == 1)
              {
                #region MT la bang dong
                if ((sheetInfo != null) && (sheetView != null))
                {
                  var tableDCMtInfo = sheetInfo.Tables.FirstOrDefault(x => x.TablePath == tablePath);
                  if (tableDCMtInfo != null)
                  {
                    // A match among the table's row cells uses the table's first data template row
                    // as the source row. A match in the table header uses that header cell's own
                    // row.
                    var startRowIndexDataMT = tableDCMtInfo.Location.DataLocationTemplateRowStart;
                    var staticCellMtDataInfo = tableDCMtInfo.RowsInfo.Cells.FirstOrDefault(x => x.Path == mctPath);
                    if (staticCellMtDataInfo != null)
                    {
                      // Copies the source cell's type onto row + r, column V of this sheet, then
                      // FormatCol4567 formats the related columns R, V, Z and AD of the same row.
                      GeneralFunctions.UpsertCellType(sheetIndex, row + r, colNhomItem, sheetView, startRowIndexDataMT, staticCellMtDataInfo.CellTemplate.ColIndex);
                      FormatCol4567(sheetIndex, row + r, colNhomItem, sView, colSTT, colNhomItem, colMTNhom, colMTThanhLan);
                    }
                    else
                    {
                      // Used only when mctPath is not among the table's row cells.
                      var dsStaticCellInfo = tableDCMtInfo.Header.StaticCells.FirstOrDefault(x => x.Path == mctPath);
                      if (dsStaticCellInfo != null)
                      {
                        GeneralFunctions.UpsertCellType(sheetIndex, row + r, colNhomItem, sheetView, dsStaticCellInfo.CellTemplate.RowIndex, dsStaticCellInfo.CellTemplate.ColIndex);
                        FormatCol4567(sheetIndex, row + r, colNhomItem, sView, colSTT, colNhomItem, colMTNhom, colMTThanhLan);
                      }
                    }
                    // A non-empty LoaiThue also copies the new type of column V onto the total
                    // cells through ChangeCellTypeHoachToan. It then mirrors the source sheet's
                    // currency text into the KHBS sheets.
                    if (!String.IsNullOrEmpty(loaiThue))
                    {
                      ChangeCellTypeHoachToan(row + r, colNhomItem);
                      SetLoaiTienStatic(sheetView, sheetInfo, mapMctAnother, "");
                    }
                  }
                }
                else //MT la bang ke truoc
                {
                      // This branch formats the row only when the table read back by
                      // ReadSheet_LanTruoc has at least one row of values.
                      var sheetInfoBK = WinFnProcess.ReadSheet_LanTruoc(sheetIndexAnother);
                  var tableInfoData = sheetInfoBK?.Tables.FirstOrDefault(x => x.TablePath == tablePath);
                  if ((tableInfoData != null) && (tableInfoData.RowsValues.Count > 0))
                  {
                    var theCellt = tableInfoData.RowsInfo.Cells.FirstOrDefault(x => x.Path == mctPath);
                    if (theCellt != null)
                    {
                      // Here the columns are formatted from the cell description alone, without
                      // copying a cell type from a live sheet.
                      GeneralFunctions.FormatCol4567KHBSBySinfo(theCellt, sView, row + r, colSTT, colNhomItem, colMTNhom, colMTThanhLan);
                    }
                    else
                    {
                      var dsStaticCellInfo = tableInfoData.Header.StaticCells.FirstOrDefault(x => x.Path == mctPath);
                      GeneralFunctions.FormatCol4567KHBSBySinfoStatic(dsStaticCellInfo, sView, row + r, colSTT, colNhomItem, colMTNhom, colMTThanhLan);
                    }
                  }
                }
                #endregion
              }
              else
              {
                #region MT là static
                // Static source: cellS is used without a null check, so a path missing from
                // StaticCells throws and ends the pass through the catch block.
                if ((sheetInfo != null) && (sheetView != null))
                {
                  var cellS = sheetInfo.StaticCells.FirstOrDefault(x => x.Path == mctPath);
                  GeneralFunctions.UpsertCellType(sheetIndex, row + r, colNhomItem, sheetView, cellS.CellTemplate.RowIndex, cellS.CellTemplate.ColIndex);
                  FormatCol4567(sheetIndex, row + r, colNhomItem, sView, colSTT, colNhomItem, colMTNhom, colMTThanhLan);

                  if (!String.IsNullOrEmpty(loaiThue))
                  {
                    ChangeCellTypeHoachToan(row + r, colNhomItem);
                    SetLoaiTienStatic(sheetView, WinSettings.ToKhaiInfo.SheetInfos[sheetIndexAnother], mapMctAnother, "");
                  }
                }
                else
                {
                  // Reads the sheet through WinFnProcess.ReadSheet_LanTruoc when it is not loaded
                  // here; nothing is formatted if that call returns null.
                  var sheetInfoBK = WinFnProcess.ReadSheet_LanTruoc(sheetIndexAnother);
                  if (sheetInfoBK != null)
                  {
                    var theCell = sheetInfoBK.StaticCells.FirstOrDefault(x => x.Path == mctPath);
                    GeneralFunctions.FormatCol4567KHBSBySinfoStatic(theCell, sView, row + r, colSTT, colNhomItem, colMTNhom, colMTThanhLan);
                  }
                }
                #endregion
              }
              // Stored for every row with a mapping node, whichever branch ran above.
              sView.Cells[row + r - 1, colIsConfig - 1].Value = nopThua;
            }
                  #endregion
                }
        }
      }
      catch (Exception ex)
      {
        HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
      }
    }

    /// <summary>
    /// Reformats the number cells of each table row according to that row's currency code. VND rows
    /// get whole-number format "0", and every other code gets "0,00".
    /// </summary>
    public void ChangeCellTypeNhieuLoaiTien(SheetView sView, HTKKCMCSheetInfo sInfo)
    {
      try
      {
        // String.Contains does a substring test, so the method runs only when MenuID occurs inside
        // this comma-joined list.
        if (!"I7,I4,C7,I8,C8".Contains(WinSettings.MenuID)) return;
        foreach (var table in sInfo.Tables)
        {
          // Only tables whose row template has a ma_DonViTien cell are reformatted; other tables
          // are left alone.
          var rowIndex = table.Location.DataLocationTemplateRowStart;
          //Ma Don vi Tien truong cung
          var cellMaDonViTien = table.RowsInfo.Cells.FirstOrDefault(x => x.Path == "ma_DonViTien");
          if (cellMaDonViTien != null)
          {
            for (var r = 0; r < table.RowsValues.Count; r++)
            {
              // A row whose currency cell has no value is left unchanged.
              var maDonViTien = sView.Cells[rowIndex + r - 1, cellMaDonViTien.CellTemplate.ColIndex - 1].Value;
              if (maDonViTien != null)
              {
                // Target cells are those with Controltype "16", plus ct04 and ct05 of table
                // KHBS_01_1_TABLE_1 whatever their type. Cells without a value are skipped so that
                // no empty number is written.
                if (maDonViTien.ToString() == "VND")
                {
                  foreach (var cells in table.RowsInfo.Cells)
                  {
                    var cell = cells;
                    if ((cell.Controltype == "16") || (table.TableName == "KHBS_01_1_TABLE_1" && (cell.Path == "ct04" || cell.Path == "ct05")))
                    {
                      var valnumberVND = sView.Cells[rowIndex + r - 1, cell.CellTemplate.ColIndex - 1].Value;
                      if (valnumberVND != null)
                      {
                        GeneralFunctions.InsertNumberCell(sView, rowIndex + r, cell.CellTemplate.ColIndex, valnumberVND.ToString(), cell.Validate, "0");
                      }
                    }
                  }
                }
                else
                {
                  // Same cell selection as above, with the two-decimal format.
                  foreach (var cells in table.RowsInfo.Cells)
                  {
                    var cell = cells;
                    if ((cell.Controltype == "16") || (table.TableName == "KHBS_01_1_TABLE_1" && (cell.Path == "ct04" || cell.Path == "ct05")))
                    {
                      var valnumberVND = sView.Cells[rowIndex + r - 1, cell.CellTemplate.ColIndex - 1].Value;
                      if (valnumberVND != null)
                      {
                        GeneralFunctions.InsertNumberCell(sView, rowIndex + r, cell.CellTemplate.ColIndex, valnumberVND.ToString(), cell.Validate, "0,00");
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
      }
    }

    /// <summary>
    /// Copies the cell type found at the given one-based cell on the last sheet to six total cells,
    /// tongCong_7..9 on that sheet and ct10..12 on the sheet at Count - 2. It also copies it to
    /// column O of every data row of the three Muc tables there.
    /// </summary>
    public void ChangeCellTypeHoachToan(int rowMCT_01_1_KHBS, int colMCT_01_1_KHBS)
    {
      try
      {
        // Count - 1 is the PL01_1_KHBS sheet and Count - 2 the PL01_KHBS sheet, matching the paths
        // searched below.
        int sheetIndex_01_KHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
        var sView01_KHBS = winFpSpread.Sheets[sheetIndex_01_KHBS];
        var sField = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex_01_KHBS]; //chi tieu mapping rieng
        int col_MCT_01_KHBS = HTKKFile.ColumnLettersToIndex("O");
        int sheetIndex_01_K1KHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
        var sView01_K1KHBS = winFpSpread.Sheets[sheetIndex_01_K1KHBS];
        var sField_K1 = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex_01_K1KHBS]; //chi tieu mapping rieng
        // The condition is the opposite of the one in ChangeCellTypeNhieuLoaiTien: the copy runs
        // only for menus outside the list.
        if (!"I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
        {
          var pathCt07_01_1_KHBS = "PL01_1_KHBS/Muc_A/DSachHSo/TongCong/tongCong_7";
          var pathCt08_01_1_KHBS = "PL01_1_KHBS/Muc_A/DSachHSo/TongCong/tongCong_8";
          var pathCt09_01_1_KHBS = "PL01_1_KHBS/Muc_A/DSachHSo/TongCong/tongCong_9";
          var pathCt10_01_KHBS = "PL01_KHBS/Muc_A/Muc_I/Muc_1/tongCong_ct10";
          var pathCt11_01_KHBS = "PL01_KHBS/Muc_A/Muc_I/Muc_2/DSachPLuc/tongCong_ct11";
          var pathCt12_01_KHBS = "PL01_KHBS/Muc_A/Muc_II/tongCong_ct12";
          //tim chi tieu 07,08,09 PL01-1/KHBS
          var cellTC07_01_1_KHBS = sField.StaticCells.Find(cell => cell.Path == pathCt07_01_1_KHBS);
          var cellTC08_01_1_KHBS = sField.StaticCells.Find(cell => cell.Path == pathCt08_01_1_KHBS);
          var cellTC09_01_1_KHBS = sField.StaticCells.Find(cell => cell.Path == pathCt09_01_1_KHBS);
          //tim chi tieu 10,11,12 PL01/KHBS
          var cellTC10_01_KHBS = sField_K1.StaticCells.Find(cell => cell.Path == pathCt10_01_KHBS);
          var cellTC11_01_KHBS = sField_K1.StaticCells.Find(cell => cell.Path == pathCt11_01_KHBS);
          var cellTC12_01_KHBS = sField_K1.StaticCells.Find(cell => cell.Path == pathCt12_01_KHBS);
          // ReSetControltypeAndConfig passes row + r and column V, so this is the type it has just
          // set on that row. As each mapped row is processed, it replaces the type set by the row
          // before.
          var MCT_01_1_KHBS_CtType = sView01_KHBS.Cells[rowMCT_01_1_KHBS - 1, colMCT_01_1_KHBS - 1].CellType;
          sView01_KHBS.Cells[cellTC07_01_1_KHBS.CellTemplate.RowIndex - 1, cellTC07_01_1_KHBS.CellTemplate.ColIndex - 1].CellType = MCT_01_1_KHBS_CtType;
          sView01_KHBS.Cells[cellTC08_01_1_KHBS.CellTemplate.RowIndex - 1, cellTC08_01_1_KHBS.CellTemplate.ColIndex - 1].CellType = MCT_01_1_KHBS_CtType;
          sView01_KHBS.Cells[cellTC09_01_1_KHBS.CellTemplate.RowIndex - 1, cellTC09_01_1_KHBS.CellTemplate.ColIndex - 1].CellType = MCT_01_1_KHBS_CtType;
          // A total path missing from StaticCells gives null here, and the access throws into the
          // catch block, so the cells after it are left unchanged.
          sView01_K1KHBS.Cells[cellTC10_01_KHBS.CellTemplate.RowIndex - 1, cellTC10_01_KHBS.CellTemplate.ColIndex - 1].CellType = MCT_01_1_KHBS_CtType;
          sView01_K1KHBS.Cells[cellTC11_01_KHBS.CellTemplate.RowIndex - 1, cellTC11_01_KHBS.CellTemplate.ColIndex - 1].CellType = MCT_01_1_KHBS_CtType;
          sView01_K1KHBS.Cells[cellTC12_01_KHBS.CellTemplate.RowIndex - 1, cellTC12_01_KHBS.CellTemplate.ColIndex - 1].CellType = MCT_01_1_KHBS_CtType;

          var tables01_KHBS = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex_01_K1KHBS].Tables;
          var mtI_KHBS = tables01_KHBS.FirstOrDefault(x => x.TablePath == @"PL01_KHBS/Muc_A/Muc_I/Muc_1/ChiTiet");
          var mtII_KHBS = tables01_KHBS.FirstOrDefault(x => x.TablePath == @"PL01_KHBS/Muc_A/Muc_II/ChiTiet");
          var mtIII_KHBS = tables01_KHBS.FirstOrDefault(x => x.TablePath == @"PL01_KHBS/Muc_A/Muc_III/ChiTiet");

          // rowIndexI is advanced once per value row, so each row of the table gets the type in
          // column O.
          var rowIndexI = mtI_KHBS.Location.DataLocationTemplateRowStart;
          for (var r = 0; r < mtI_KHBS.RowsValues.Count; r++)
          {
            sView01_K1KHBS.Cells[rowIndexI - 1, col_MCT_01_KHBS - 1].CellType = MCT_01_1_KHBS_CtType;
            rowIndexI++;
          }

          var rowIndexII = mtII_KHBS.Location.DataLocationTemplateRowStart;
          for (var r = 0; r < mtII_KHBS.RowsValues.Count; r++)
          {
            sView01_K1KHBS.Cells[rowIndexII - 1, col_MCT_01_KHBS - 1].CellType = MCT_01_1_KHBS_CtType;
            rowIndexII++;
          }

          var rowIndexIII = mtIII_KHBS.Location.DataLocationTemplateRowStart;
          for (var r = 0; r < mtIII_KHBS.RowsValues.Count; r++)
          {
            sView01_K1KHBS.Cells[rowIndexIII - 1, col_MCT_01_KHBS - 1].CellType = MCT_01_1_KHBS_CtType;
            rowIndexIII++;
          }
        }
      }
      catch (Exception ex)
      {
        HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
      }
    }

    /// <summary>
    /// Applies the mapping's LoaiTienPath to every non-null sheet whose name does not contain
    /// "KHBS". For each one it copies the currency text from that path into the two KHBS currency
    /// cells.
    /// </summary>
    public void SetDefaultLoaiTienStatic()
    {
      try
      {
        // Without a mapping document or a LoaiTienPath attribute there is nothing to copy, and no
        // sheet is touched.
        if (this._mapMct == null) return;
        var pathLoaiTienMap = _mapMct.Attributes["LoaiTienPath"] != null ? _mapMct.Attributes["LoaiTienPath"].Value.Trim() : "";
        if (String.IsNullOrEmpty(pathLoaiTienMap)) return;
        var sheets = WinSettings.ToKhaiInfo.SheetInfos;
        for (int i = 0; i < sheets.Count; i++)
        {
          // Sheets with KHBS in the name are skipped; the inline note says they have no currency
          // control.
          if ((sheets[i] != null) && !sheets[i].SheetName.Contains("KHBS")) //KHBS chua có control loai tien vs check return miss config
          {
            SetLoaiTienStatic(winFpSpread.Sheets[i], sheets[i], null, pathLoaiTienMap);
          }
        }
      }
      catch (Exception ex)
      {
        HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
      }
    }

    /// <summary>
    /// Reads the currency text from the pathLoaiTienMap cell of the given sheet and writes it to
    /// the fixed currency cells of both KHBS sheets. Returns false when no path can be found or the
    /// cell is absent; otherwise it returns true, even when nothing is written.
    /// </summary>
    public bool SetLoaiTienStatic(SheetView sViewToDieuChinh, HTKKCMCSheetInfo sInfoToDieuChinh, XmlNode mapCt, string pathLoaiTienMap)
    {
      try
      {
        if (!"I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
        {
          // An explicit pathLoaiTienMap wins; the LoaiTienPath attribute of mapCt is read only
          // when the argument is empty.
          if ((mapCt == null) && (String.IsNullOrEmpty(pathLoaiTienMap))) return false; //phục vụ làm moi
          if (String.IsNullOrEmpty(pathLoaiTienMap))
            pathLoaiTienMap = mapCt.Attributes["LoaiTienPath"] != null ? mapCt.Attributes["LoaiTienPath"].Value : "";
          if (String.IsNullOrEmpty(pathLoaiTienMap))
            return false;
          // The path is looked up among the sheet's static cells only, not among its table cells.
          var cellLoaiTienToDieuChinh = sInfoToDieuChinh.StaticCells.Find(cell => cell.Path == pathLoaiTienMap);
          if (cellLoaiTienToDieuChinh == null)
            return false;
          var text = sViewToDieuChinh.Cells[cellLoaiTienToDieuChinh.CellTemplate.RowIndex - 1, cellLoaiTienToDieuChinh.CellTemplate.ColIndex - 1].Text.Trim();
          // ArrayCellId gives a [column, row] pair that is used directly, without the - 1 applied
          // to template positions.
          var cellMCT_07_KHBS = GeneralFunctions.ArrayCellId("BQ_39"); // lay cell loai tien tren PL01/KHBS
          var cellMCT_K1_KHBS = GeneralFunctions.ArrayCellId("AA_37");
          int sheetIndex_01_KHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
          var sView01_KHBS = winFpSpread.Sheets[sheetIndex_01_KHBS];
          int sheetIndex_01_K1KHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
          var sView01_K1KHBS = winFpSpread.Sheets[sheetIndex_01_K1KHBS];
          if (!String.IsNullOrEmpty(text))
          {
            // An empty source leaves the KHBS currency cells as they were, so earlier text is
            // kept.
            sView01_KHBS.Cells[cellMCT_07_KHBS[1], cellMCT_07_KHBS[0]].Text = text;
            sView01_K1KHBS.Cells[cellMCT_K1_KHBS[1], cellMCT_K1_KHBS[0]].Text = text;
          }
        }
        // Menus in the list skip all of the above and still return true.
        return true;
      }
      catch (Exception ex)
      {
        HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
        return false;
      }
    }

    /// <summary>
    /// Sets a lock or visibility state on every static cell below tongCong_ct13 on the 01-KHBS
    /// sheet, depending on whether ct13 holds zero.
    /// </summary>
    public void AnHienSoThueThuHoiHoanTienNopCham_01_KHBS()
    {
      try
      {
        var sheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
        var sInfo_01_KHBS = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex];
        // The sheet at Count - 2 must carry exactly this name; any other declaration leaves the
        // cells unchanged.
        if(sInfo_01_KHBS.SheetName != "01-KHBS") return;
        TAX.HTKK.Utilities.Entity.HTKKCMCCellInfo cell = sInfo_01_KHBS.StaticCells.Find(delegate (HTKKCMCCellInfo c) { return c.Path.Equals("PL01_KHBS/Muc_A/Muc_III/tongCong_ct13"); });
        if (cell == null) return;
        var sView_01_KHBS = winFpSpread.Sheets[sheetIndex];
        var cell13Value = Convert.ToDouble(sView_01_KHBS.Cells[cell.CellTemplate.RowIndex - 1, cell.CellTemplate.ColIndex - 1].Value);
        foreach (var cell1 in sInfo_01_KHBS.StaticCells)
        {
          if (cell1.CellTemplate.RowIndex > cell.CellTemplate.RowIndex)
          {
            // Both flags equal cell13Value == 0: ct13 = 0 passes true, true, and ct13 = 1500
            // passes false, false. Only static cells whose template row is greater than ct13's row
            // are changed.
            GeneralFunctions.LockUnLockCol(sView_01_KHBS, cell1.CellTemplate.RowIndex, cell1.CellTemplate.ColIndex, 0 != cell13Value ? false : true, 0 != cell13Value ? false : true);
          }
        }
      }
      catch (Exception ex)
      {
        HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
      }
    }

    #endregion
  }
}
