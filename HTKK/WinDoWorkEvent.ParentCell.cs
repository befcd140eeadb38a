/*
 * Fills linked cells on a declaration sheet. A cell that names a ParentCell (or ParentValue in
 * table rows) points to a code cell, and optionally to a selected-value cell found by Tag; their
 * values are handed to helper methods that set the code and then the name. ProcessParentCell walks
 * the sheet's static cells first, then each table's header static cells, every row's value array,
 * and the footer static cells, in that order. The two GetValueFromSelectedCell overloads copy a
 * child cell's value into a target cell according to the target's Controltype, through place-name
 * lookups or reverse dictionary lookups. Errors are logged per cell or per row, and the pass goes
 * on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {        public static void ProcessParentCell(HTKKCMCSheetInfo sInfo)
        {
            try
            {
                #region Static Cell
                // Only cells that reference a parent take part; the rest of StaticCells is used
                // just as a lookup pool for the searches below.
                List<HTKKCMCCellInfo> staticParentNameCell = sInfo.StaticCells.Where(cell => cell.ParentCell != null).ToList();

                foreach (var childentNameCell in staticParentNameCell)
                {
                    try
                    {
                        if (childentNameCell.ParentCell == null)
                            continue;
                        // The code target is the first static cell whose Code equals the child's
                        // ParentCell; if none exists, both steps below are skipped.
                        var mapValueCell = sInfo.StaticCells.FirstOrDefault(c => c.Code == childentNameCell.ParentCell);
                        if (mapValueCell != null && childentNameCell.CellSelectedValue != null)
                        {
                            // The source value comes from the cell whose Tag matches
                            // CellSelectedValue, so Tag and Code are separate keys into the same
                            // list.
                            var childValueCell = sInfo.StaticCells.FirstOrDefault(c => c.Tag == childentNameCell.CellSelectedValue);
                            if (childValueCell != null)
                            {
                                // The code is filled only while the target still holds its
                                // DefaultValue, so a code already changed from the default is left
                                // as is; an empty source value is also ignored.
                                if (mapValueCell.Value == mapValueCell.DefaultValue && !string.IsNullOrEmpty(childValueCell.Value))
                                {
                                    GetParentCodeFromChildCell(mapValueCell, childentNameCell.Controltype, childValueCell.Value);
                                }
                            }
                        }
                        // The name step runs after the code step, so it reads mapValueCell.Value
                        // after GetParentCodeFromChildCell has been called on it.
                        if (mapValueCell != null && childentNameCell.ParentCell != null)
                        {
                            // This is the first static cell sharing the child's own Code, which is
                            // the child itself when codes are unique.
                            var parentNameCell = sInfo.StaticCells.FirstOrDefault(c => c.Code == childentNameCell.Code);
                            if (parentNameCell != null && !string.IsNullOrEmpty(mapValueCell.Value))
                            {
                                GetParentNameFromChildCell(parentNameCell, childentNameCell.Controltype, mapValueCell.Value);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure here is logged and only this cell is skipped; the loop moves
                        // on to the next linked cell.
                        HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                    }
                }
                #endregion

                #region Table Cell
                for (int i = 0; i < sInfo.Tables.Count; i++)
                {
                    var tInfo = sInfo.Tables[i];
                    // Each table's header is matched only against its own header cells, never
                    // against sheet-level or footer cells.
                    var tableStaticParentNameCell = tInfo.Header.StaticCells.Where(cell => cell.ParentCell != null).ToList();

                    #region Header
                    foreach (var childentNameCell in tableStaticParentNameCell)
                    {
                        try
                        {
                            if (childentNameCell.ParentCell == null)
                                continue;
                            var mapValueCell = tInfo.Header.StaticCells.FirstOrDefault(c => c.Code == childentNameCell.ParentCell);
                            if (mapValueCell != null && childentNameCell.CellSelectedValue != null)
                            {
                                var childValueCell = tInfo.Header.StaticCells.FirstOrDefault(c => c.Tag == childentNameCell.CellSelectedValue);
                                if (childValueCell != null)
                                {
                                    if (mapValueCell.Value == mapValueCell.DefaultValue)
                                    {
                                        GetParentCodeFromChildCell(mapValueCell, childentNameCell.Controltype, childValueCell.Value);
                                    }
                                }
                            }
                            if (mapValueCell != null && childentNameCell.ParentCell != null)
                            {
                                var parentNameCell = tInfo.Header.StaticCells.FirstOrDefault(c => c.Code == childentNameCell.Code);
                                if (parentNameCell != null)
                                {
                                    GetParentNameFromChildCell(parentNameCell, childentNameCell.Controltype, mapValueCell.Value);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                        }
                    }
                    #endregion

                    #region Rows
                    // Row cells have no objects of their own: column indices found in
                    // RowsInfo.Cells are used as positions in each row's RowValue, so RowValue
                    // must follow the same column order as RowsInfo.Cells.
                    for (int j = 0; j < tInfo.RowsValues.Count; j++)
                    {
                        try
                        {
                            // ParentValue holds the Code of the code column,
                            // indexColumnSelectedValue the Tag of the column holding the selected
                            // value, and IndexColumn the Code of the column that receives the
                            // name.
                            var tableParentName = tInfo.RowsInfo.Cells.Where(x => x.ParentValue != null).ToList();
                            foreach (var childentNameCell in tableParentName)
                            {
                                if (string.IsNullOrEmpty(childentNameCell.ParentValue))
                                    continue;
                                // Example: with columns [A, B, C] and ParentValue "B",
                                // mapValueIndex is 1, so the code is written into RowValue[1]; a
                                // missing code gives -1 and skips both steps.
                                var mapValueIndex = tInfo.RowsInfo.Cells.FindIndex(c => c.Code == childentNameCell.ParentValue);
                                var indexSelectedValue = "";
                                if (mapValueIndex >= 0 && !string.IsNullOrEmpty(childentNameCell.indexColumnSelectedValue))
                                {
                                    var indexSelectedValueIndex = tInfo.RowsInfo.Cells.FindIndex(c => c.Tag == childentNameCell.indexColumnSelectedValue);
                                    if (indexSelectedValueIndex >= 0 && !string.IsNullOrEmpty(tInfo.RowsValues[j].RowValue[indexSelectedValueIndex]))
                                    {
                                        indexSelectedValue = tInfo.RowsValues[j].RowValue[indexSelectedValueIndex];
                                        // Receives the whole row plus the target column index, so
                                        // the helper writes into this row's value array rather
                                        // than into a cell object.
                                        GetParentCodeFromChildCellInTable(tInfo.RowsValues[j], childentNameCell.Controltype, mapValueIndex, tInfo.RowsValues[j].RowValue[indexSelectedValueIndex]);
                                    }
                                }
                                if (mapValueIndex >= 0 && childentNameCell.ParentValue != null)
                                {
                                    // The name column is found by matching the Code against
                                    // IndexColumn, not by the cell's own Code as in the
                                    // static-cell passes.
                                    var parentNameIndex = tInfo.RowsInfo.Cells.FindIndex(c => c.Code == childentNameCell.IndexColumn);
                                    if (parentNameIndex >= 0 && !string.IsNullOrEmpty(indexSelectedValue))
                                    {
                                        GetParentNameFromChildCellInTable(tInfo.RowsValues[j], childentNameCell.Controltype, parentNameIndex, indexSelectedValue);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception drops the remaining linked columns for this row only;
                            // the next row starts again with the full list.
                            HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                        }
                    }
                    #endregion

                    #region Footer                    
                    // The footer repeats the sheet-level logic, including both emptiness checks,
                    // within this table's footer cells.
                    var tableFooterParentNameCell = tInfo.Footer.StaticCells.Where(cell => cell.ParentCell != null).ToList();
                    foreach (var childentNameCell in tableFooterParentNameCell)
                    {
                        try
                        {
                            if (childentNameCell.ParentCell == null)
                                continue;
                            var mapValueCell = tInfo.Footer.StaticCells.FirstOrDefault(c => c.Code == childentNameCell.ParentCell);
                            if (mapValueCell != null && childentNameCell.CellSelectedValue != null)
                            {
                                var childValueCell = tInfo.Footer.StaticCells.FirstOrDefault(c => c.Tag == childentNameCell.CellSelectedValue);
                                if (childValueCell != null)
                                {
                                    if (mapValueCell.Value == mapValueCell.DefaultValue && !string.IsNullOrEmpty(childValueCell.Value))
                                    {
                                        GetParentCodeFromChildCell(mapValueCell, childentNameCell.Controltype, childValueCell.Value);
                                    }
                                }
                            }
                            if (mapValueCell != null && childentNameCell.ParentCell != null)
                            {
                                var parentNameCell = tInfo.Footer.StaticCells.FirstOrDefault(c => c.Code == childentNameCell.Code);
                                if (parentNameCell != null && !string.IsNullOrEmpty(mapValueCell.Value))
                                {
                                    GetParentNameFromChildCell(parentNameCell, childentNameCell.Controltype, mapValueCell.Value);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                        }
                    }
                    #endregion
                }
                #endregion
            }
            catch (Exception ex)
            {
                // This catches failures outside the per-item blocks, such as a missing Header,
                // Footer or RowsInfo; in that case the remaining tables are not processed.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// This overload writes into StaticCell whenever its Controltype matches, whatever value
        /// the target already holds; any other Controltype leaves it unchanged.
        /// </summary>
        public static void GetValueFromSelectedCell(HTKKCMCCellInfo StaticCell, HTKKCMCCellInfo ChildCell)
        {
            string currentValue = StaticCell.Value;
            string childValue = ChildCell.Value;
            try
            {
                #region mapping giá trị từ DM_Property_new

                if (StaticCell.Controltype == "8")
                {
                    // The second argument is true only when the current declaration's FolderName,
                    // lowercased, equals "header".
                    StaticCell.Value = HTKKWinDictionaryDiaDanh.GetTenCoQuanThueCapCuc(childValue, WinSettings.ToKhaiInfo.FolderName.ToLower() == "header");
                }
                else if (StaticCell.Controltype == "9")
                {
                    StaticCell.Value = HTKKWinDictionaryDiaDanh.GetTenCoQuanThueQuanLy(childValue);
                }
                else if (StaticCell.Controltype == "35")
                {
                    // Reverse lookup: the dictionary is searched for the child value, and the
                    // target gets the first key holding it. For example, with an entry "K1" →
                    // "abc" and childValue "abc", StaticCell.Value becomes "K1"; if no entry
                    // matches, the value is left unchanged.
                    var dic = WinSpreadProcess.GetDanhMuc("GetDMThueBVMT");
                    if (dic.ContainsValue(childValue))
                    {
                        foreach (var item in dic)
                        {
                            if (item.Value.Equals(childValue))
                            {
                                StaticCell.Value = item.Key;
                                break;
                            }
                        }
                    }
                }                
                #endregion

                #region mapping giá trị từ bảng mã XML
                else if (StaticCell.Controltype == "29")
                {
                    // Same reverse lookup, against a catalogue loaded from an XML file through
                    // Functions.getDictionary.
                    var dic = Functions.getDictionary("Catalogue_DM_Lydo_GH_TT16.xml");
                    if (dic.ContainsValue(childValue))
                    {
                        foreach (var item in dic)
                        {
                            if (item.Value.Equals(childValue))
                            {
                                StaticCell.Value = item.Key;
                                break;
                            }
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // The exception is logged under this method's name, and StaticCell keeps whatever
                // value it had when the failure occurred.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// This overload takes the basic cell info as the source and performs the same Controltype
        /// mapping, but only when the guard below passes.
        /// </summary>
        public static void GetValueFromSelectedCell(HTKKCMCCellInfo StaticCell, HTKKCMCCellBasicInfo ChildCell)
        {
            string currentValue = StaticCell.Value;
            string childValue = ChildCell.Value;
            try
            {
                // The mapping runs only when IsNulOrEmpty reports a child value present and an
                // empty target, so a target that already holds a value is not overwritten here.
                if (!childValue.IsNulOrEmpty() && currentValue.IsNulOrEmpty())
                {
                    #region mapping giá trị từ DM_Property_new

                    if (StaticCell.Controltype == "8")
                    {
                        StaticCell.Value = HTKKWinDictionaryDiaDanh.GetTenCoQuanThueCapCuc(childValue, WinSettings.ToKhaiInfo.FolderName.ToLower() == "header");
                    }
                    else if (StaticCell.Controltype == "9")
                    {
                        StaticCell.Value = HTKKWinDictionaryDiaDanh.GetTenCoQuanThueQuanLy(childValue);
                    }
                    else if (StaticCell.Controltype == "35")
                    {
                        // For Controltype 35 the key is chosen from the GetDMThueBVMT list by
                        // matching its values, as in the other overload.
                        var dic = WinSpreadProcess.GetDanhMuc("GetDMThueBVMT");
                        if (dic.ContainsValue(childValue))
                        {
                            foreach (var item in dic)
                            {
                                if (item.Value.Equals(childValue))
                                {
                                    StaticCell.Value = item.Key;
                                    break;
                                }
                            }
                        }
                    }                    
                #endregion

                #region mapping giá trị từ bảng mã XML
                    else if (StaticCell.Controltype == "29")
                    {
                        // For Controltype 29 the catalogue file is read on each call; the first
                        // key whose value equals childValue becomes the target's value.
                        var dic = Functions.getDictionary("Catalogue_DM_Lydo_GH_TT16.xml");
                        if (dic.ContainsValue(childValue))
                        {
                            foreach (var item in dic)
                            {
                                if (item.Value.Equals(childValue))
                                {
                                    StaticCell.Value = item.Key;
                                    break;
                                }
                            }
                        }
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Logged as in the other overload; a null ChildCell or StaticCell throws before
                // the try, so it is not caught here.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
