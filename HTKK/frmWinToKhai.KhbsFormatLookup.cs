/*
 * Matches stored declaration tables against a FarPoint sheet by key values, converts cell values
 * to comparable text according to their control type, finds TieuMuc codes, and sets cell types in
 * a KHBS sheet. The two Detect methods compare sheet text or stored row values with key values
 * given as parallel lists of paths and values. The FormatValue methods produce the text those
 * comparisons use. The TieuMuc lookups share the node chosen from _mapMctTieuMuc: FindIndexTieuMuc
 * or FindTieuMucInTableHeader pick it by reference, and the other methods read its MaTieuMucPath.
 * Every method logs exceptions and returns null, "" or -1 instead of throwing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using Ionic.Zip;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;
using System.Management;
using TBARCODE5Lib;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// Returns every table in which each non-empty key value occurs in the cell for its path in
        /// at least one stored row. paths and values are parallel lists. An empty value counts as
        /// matched. Returns null when nothing matches or when an exception is caught, so callers
        /// must check for null rather than an empty list.
        /// </summary>
        public List<HTKKCMCTableInfo> DetectTableByKeyBodyBySview(SheetView sView, List<HTKKCMCTableInfo> tables, List<string> paths, List<string> values, string tablePath)
        {
            try
            {
                List<HTKKCMCTableInfo> tablesDetect = new List<HTKKCMCTableInfo>();
                int iIndex = 0;

                // Shortcut: if exactly one table is multi-row and it has no header, that table is
                // returned without looking at the values at all.
                List<HTKKCMCTableInfo> tbMulti = tables.Where((x) => (x.IsMultiRow == true) || (x.RowsInfo.RowType == CMCRowType.MultiRow)).ToList();
                if (tbMulti != null && tbMulti.Count() == 1 && (tbMulti[0].Header == null || tbMulti[0].Header.Length == 0))
                {
                    return tbMulti.ToList();
                }

                foreach (var table in tables)
                {
                    // Tables on another path are skipped, but iIndex is still advanced so that it
                    // keeps pointing at the current table's position in tables.
                    if (!string.IsNullOrEmpty(tablePath) && table.TablePath != tablePath)
                    {
                        iIndex++;
                        continue;
                    }

                    int iExistCell = 0;

                    // Each path adds at most one to iExistCell. A non-empty value whose path has
                    // no cell in the row template adds nothing, so that table cannot reach
                    // paths.Count. Example: paths has two entries and values is ["A", ""]. If "A"
                    // is found in any row, the count is 1; the empty value adds 1 more; 2 equals
                    // paths.Count, so the table is accepted.
                    for (int i = 0; i < paths.Count; i++)
                    {
                        if (!string.IsNullOrEmpty(values[i]))
                        {
                            int cellIndex = table.RowsInfo.Cells.FindIndex(x => x.PathInfo == paths[i]);

                            if (cellIndex < 0)
                                continue;

                            string controlType = table.RowsInfo.Cells[cellIndex].Controltype;

                            for (int j = 0; j < table.RowsValues.Count; j++)
                            {
                                // For control type 14, which is formatted as a date elsewhere in
                                // this code, the slashes are removed from the key before
                                // comparing. A key written with slashes therefore matches stored
                                // text written without them.
                                if (controlType == "14")
                                {
                                    if (table.RowsValues[j].RowValue[cellIndex] == values[i].Replace("/", ""))
                                    {
                                        iExistCell++;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (table.RowsValues[j].RowValue[cellIndex] == values[i])
                                    {
                                        iExistCell++;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            iExistCell++;
                            continue;
                        }
                    }

                    // The iExistCell > 0 test means an empty paths list never selects a table.
                    if (iExistCell > 0 && iExistCell == paths.Count)
                    {
                        if (iIndex >= 0 && iIndex < tables.Count)
                            tablesDetect.Add(tables[iIndex]);
                    }

                    iIndex++;
                }

                if (tablesDetect.Count > 0)
                    return tablesDetect;
                return null;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            return null;
        }

        /// <summary>
        /// Returns the first table whose header static cells, read from the sheet at their template
        /// positions, match all the key values. Returns null when no table matches or when an
        /// exception is caught.
        /// </summary>
        public HTKKCMCTableInfo DetectIndexTableHeaderBySview(SheetView sView, List<HTKKCMCTableInfo> tables, List<string> paths, List<string> values, string tablePath)
        {
            try
            {
                int iIndex = 0;

                List<HTKKCMCTableInfo> tbHeader = tables.Where((x) => (x.IsMultiRow == false) || (x.RowsInfo.RowType != CMCRowType.MultiRow)).ToList();
                // Shortcut: exactly one table passes the non-multi-row filter, and its Header is
                // non-null with zero length. That table is returned without any comparison.
                if (tbHeader != null && tbHeader.Count() == 1 && tbHeader[0].Header != null && tbHeader[0].Header.Length == 0)
                {
                    return tbHeader.First();
                }

                foreach (var table in tables)
                {
                    if (!string.IsNullOrEmpty(tablePath) && table.TablePath != tablePath)
                    {
                        iIndex++;
                        continue;
                    }

                    int iExistCell = 0;

                    for (int i = 0; i < paths.Count; i++)
                    {
                        string cellText = "";

                        // A path with no header static cell is skipped without being counted, so
                        // that table cannot match.
                        HTKKCMCCellInfo header = table.Header.StaticCells.FirstOrDefault(x => x.PathInfo == paths[i]);

                        if (header == null)
                            continue;

                        // Template row and column indexes are 1-based while sheet cells are
                        // 0-based, hence the -1 on both.
                        cellText = sView.Cells[header.CellTemplate.RowIndex - 1, header.CellTemplate.ColIndex - 1].Text.Trim(); ;

                        if (header.Controltype == "16")
                        {
                            if (!string.IsNullOrEmpty(values[i]) && cellText == values[i])
                            {
                                iExistCell++;
                                continue;
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(values[i]) && !string.IsNullOrEmpty(cellText) && Convert.ToDouble(cellText) == 0)
                                    iExistCell++;
                            }
                        }
                        else
                        {
                            if (cellText == values[i])
                            {
                                iExistCell++;
                                continue;
                            }
                        }
                    }

                    // Breaking here leaves iIndex on the matching table. If no table matches, the
                    // loop ends with iIndex equal to tables.Count, and the bounds check below
                    // returns null.
                    if (iExistCell > 0 && iExistCell == paths.Count)
                    {
                        break;
                    }

                    iIndex++;
                }

                if (iIndex >= 0 && iIndex < tables.Count)
                    return tables[iIndex];
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            return null;
        }

        /// <summary>
        /// Removes one trailing ".0" only. For example, "150.0" becomes "150", while "150.50" and
        /// "1.00" are left unchanged.
        /// </summary>
        private static string TrimTrailingZeroDecimal(string s)
        {
            return s.EndsWith(".0") ? s.Substring(0, s.Length - 2) : s;
        }

        /// <summary>
        /// Turns a value into the text used when comparing adjusted-declaration cells. The choice
        /// depends on the cell's control type and, for numbers, on whether DefaultValue contains a
        /// comma. FormatValueDieuChinhStatic applies the same rules to static cells, so the two
        /// must change together.
        /// </summary>
        public string FormatValueDieuChinh(HTKKCMCTableCellInfo cellInfo, object value)
        {
            try
            {
                string text = "";

                if (cellInfo != null && cellInfo.Controltype == "16")
                {
                    // When DefaultValue contains a comma, a numeric value goes through double and
                    // back to text. The result therefore follows the current culture's number
                    // format.
                    if (value != null && value.ToString().Trim() != "" && cellInfo.DefaultValue != null && cellInfo.DefaultValue.IndexOf(",") >= 0)
                        text = Convert.ToDouble(value).ToString().Trim();
                    else
                    {
                        // A null, blank or zero value gives "0". Otherwise, a DefaultValue without
                        // a comma keeps the trimmed text with a trailing ".0" removed ("150.0"
                        // gives "150"), and a null DefaultValue uses the double round trip.
                        if (value == null || string.IsNullOrEmpty(value.ToString().Trim()) || Convert.ToDouble(value) == 0)
                            text = "0";
                        else
                            text = cellInfo.DefaultValue != null && cellInfo.DefaultValue.IndexOf(",") < 0 ? TrimTrailingZeroDecimal(value.ToString().Trim()) : Convert.ToDouble(value).ToString().Trim();
                    }
                }
                else
                {
                    // Date reformatting applies only when the value has no slash. A value that
                    // already contains "/" falls through and is returned as trimmed text.
                    if (cellInfo != null && cellInfo.Controltype == "14" && value != null && value.ToString().Trim() != "" && value.ToString().IndexOf("/") < 0)
                        text = GeneralFunctions.FormartDateStr(value.ToString().Trim());
                    else
                    {
                        // Convert.ToBoolean accepts a bool or the strings "True" and "False".
                        // Other strings such as "1" throw, and the method then returns "".
                        if (cellInfo != null && cellInfo.Controltype == "2" && value != null && value.ToString().Trim() != "")
                            text = Convert.ToBoolean(value) ? "True" : "False";

                        else if (value != null)
                            text = value.ToString().Trim();
                        else
                            text = "";
                    }
                }

                return text;
            }
            catch (Exception ex)
            {
                // Any conversion failure lands here, so a non-numeric value for type 16 yields ""
                // rather than "0".
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            return "";
        }

        /// <summary>
        /// Same rules as FormatValueDieuChinh, for HTKKCMCCellInfo static cells instead of table
        /// cells.
        /// </summary>
        public string FormatValueDieuChinhStatic(HTKKCMCCellInfo cellInfo, object value)
        {
            try
            {
                string text = "";

                if (cellInfo != null && cellInfo.Controltype == "16")
                {
                    if (value != null && value.ToString().Trim() != "" && cellInfo.DefaultValue != null && cellInfo.DefaultValue.IndexOf(",") >= 0)
                        text = Convert.ToDouble(value).ToString().Trim();
                    else
                    {
                        if (value == null || string.IsNullOrEmpty(value.ToString().Trim()) || Convert.ToDouble(value) == 0)
                            text = "0";
                        else
                            text = cellInfo.DefaultValue != null && cellInfo.DefaultValue.IndexOf(",") < 0 ? TrimTrailingZeroDecimal(value.ToString().Trim()) : Convert.ToDouble(value).ToString().Trim();
                    }
                }
                else
                {
                    if (cellInfo != null && cellInfo.Controltype == "14" && value != null && value.ToString().Trim() != "" && value.ToString().IndexOf("/") < 0)
                        text = GeneralFunctions.FormartDateStr(value.ToString().Trim());
                    else
                    {
                        if (cellInfo != null && cellInfo.Controltype == "2" && value != null && value.ToString().Trim() != "")
                            text = Convert.ToBoolean(value) ? "True" : "False";

                        else if (value != null)
                            text = value.ToString().Trim();
                        else
                            text = "";
                    }
                }

                return text;
            }

            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            return "";
        }

        /// <summary>
        /// Normalizes a previous-declaration string value for comparison. A null value throws at
        /// Trim and returns "". Unlike FormatValueDieuChinh, date text is reformatted even when it
        /// already contains a slash. Numeric text is kept as given unless it is blank or zero:
        /// "0.00" becomes "0", but "150.0" stays "150.0".
        /// </summary>
        public string FormatValueLanTruoc(HTKKCMCTableCellInfo cellInfo, string value)
        {
            try
            {
                value = value.Trim();

                if (cellInfo != null && cellInfo.Controltype == "14" && !string.IsNullOrEmpty(value))
                    value = GeneralFunctions.FormartDateStr(value);
                if (cellInfo != null && ((cellInfo.Controltype == "16" && string.IsNullOrEmpty(value)) || (cellInfo.Controltype == "16" && !string.IsNullOrEmpty(value) && Convert.ToDouble(value) == 0)))
                    value = "0";

                return value;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            return "";
        }

        /// <summary>
        /// Static-cell counterpart of FormatValueLanTruoc, with the same rules.
        /// </summary>
        public string FormatValueLanTruocStatic(HTKKCMCCellInfo cellInfo, string value)
        {
            try
            {
                value = value.Trim();

                if (cellInfo != null && cellInfo.Controltype == "14" && !string.IsNullOrEmpty(value))
                    value = GeneralFunctions.FormartDateStr(value);
                if (cellInfo != null && ((cellInfo.Controltype == "16" && string.IsNullOrEmpty(value)) || (cellInfo.Controltype == "16" && !string.IsNullOrEmpty(value) && Convert.ToDouble(value) == 0)))
                    value = "0";

                return value;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            return "";
        }

        /// <summary>
        /// Picks the TieuMuc map node for this sheet, table path and MCT path and returns it
        /// through mapTieuMuc. A fixed MaTieuMuc on that node goes out through maTieuMuc, and the
        /// method then returns -1. Otherwise it returns the index of the row-template cell named by
        /// MaTieuMucPath, which is -1 when the node, the attribute or the cell is missing.
        /// </summary>
        public int FindIndexTieuMuc(HTKKCMCTableInfo tableToKhaiDieuChinh, int sheetIndex, string tablePath, string MCTPath, ref XmlNode mapTieuMuc, ref string maTieuMuc)
        {
            try
            {
                int iIndexTieuMucInTableToKhai = -1;
                // A null table returns before either ref argument is assigned, so the caller's
                // previous mapTieuMuc and maTieuMuc stay as they were.
                if (tableToKhaiDieuChinh == null)
                    return iIndexTieuMucInTableToKhai;
                // The map node matches when its MCTPath attribute is absent, empty, or equal to
                // MCTPath. A child node lacking a sheetIndex or tablePath attribute throws a
                // NullReferenceException, which is logged, and -1 is returned.
                maTieuMuc = "";
                // Lấy xml định nghĩa mã tiểu mục trong table header
                mapTieuMuc = _mapMctTieuMuc != null ? _mapMctTieuMuc.ChildNodes.Cast<XmlNode>().FirstOrDefault(x =>
                x.Attributes["sheetIndex"].Value == sheetIndex.ToString() &&
                x.Attributes["tablePath"].Value == tablePath
                    && (x.Attributes["MCTPath"] == null || string.IsNullOrEmpty(x.Attributes["MCTPath"].Value) || x.Attributes["MCTPath"].Value == MCTPath)) : null;

                if (mapTieuMuc != null)
                {
                    maTieuMuc = mapTieuMuc.Attributes["MaTieuMuc"] != null ? mapTieuMuc.Attributes["MaTieuMuc"].Value.Trim() : "";
                }

                // The cell index is needed only when the map gives no fixed code. The caller then
                // reads the code from each row at that index.
                if (string.IsNullOrEmpty(maTieuMuc))
                {
                    string maTieuMucPath = mapTieuMuc != null && mapTieuMuc.Attributes["MaTieuMucPath"] != null ? mapTieuMuc.Attributes["MaTieuMucPath"].Value : "";
                    // Tìm vị trí của field mã tiểu mục trong dòng của table tờ khai
                    if (!string.IsNullOrEmpty(maTieuMucPath))
                        iIndexTieuMucInTableToKhai = tableToKhaiDieuChinh.RowsInfo.Cells.FindIndex((x) => x.PathInfo == maTieuMucPath);
                }

                return iIndexTieuMucInTableToKhai;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return -1;
            }
        }

        /// <summary>
        /// Uses the same map-node lookup as FindIndexTieuMuc. A fixed MaTieuMuc wins. Otherwise the
        /// code is the stored Value of the header static cell named by MaTieuMucPath, not text read
        /// from the sheet.
        /// </summary>
        public string FindTieuMucInTableHeader(HTKKCMCTableInfo table, int sheetIndex, string tablePath, string MCTPath, ref XmlNode mapTieuMuc)
        {
            try
            {
                string maTieuMucValue = "";
                // Lấy xml định nghĩa mã tiểu mục trong table header
                mapTieuMuc = _mapMctTieuMuc != null ? _mapMctTieuMuc.ChildNodes.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["sheetIndex"].Value == sheetIndex.ToString() &&
                    x.Attributes["tablePath"].Value == tablePath
                    && (x.Attributes["MCTPath"] == null || string.IsNullOrEmpty(x.Attributes["MCTPath"].Value) || x.Attributes["MCTPath"].Value == MCTPath)) : null;

                if (mapTieuMuc != null)
                {
                    maTieuMucValue = mapTieuMuc.Attributes["MaTieuMuc"] != null ? mapTieuMuc.Attributes["MaTieuMuc"].Value.Trim() : "";
                }

                // When table is null, only a fixed code from the map can be returned.
                if (string.IsNullOrEmpty(maTieuMucValue) && table != null)
                {
                    string maTieuMucPath = mapTieuMuc != null && mapTieuMuc.Attributes["MaTieuMucPath"] != null ? mapTieuMuc.Attributes["MaTieuMucPath"].Value : "";
                    // Tìm field mã tiểu mục trên header table tờ khai

                    if (!string.IsNullOrEmpty(maTieuMucPath))
                    {
                        HTKKCMCCellInfo tblCellMaTieuMuc = table.Header.StaticCells.FirstOrDefault(x => x.PathInfo == maTieuMucPath);

                        if (tblCellMaTieuMuc != null)
                            maTieuMucValue = tblCellMaTieuMuc.Value;
                    }
                }

                return maTieuMucValue;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }

        /// <summary>
        /// Reads the TieuMuc code from the sheet at the template position of the header cell named
        /// by the map node's MaTieuMucPath. The node must already have been found, for example by
        /// FindTieuMucInTableHeader; the method does not reassign it.
        /// </summary>
        public string FindTieuMucInSview(SheetView sView, HTKKCMCTableInfo table, ref XmlNode mapTieuMuc)
        {
            try
            {
                string maTieuMucValue = "";
                
                if(mapTieuMuc == null) return maTieuMucValue;

                string maTieuMucPath = mapTieuMuc != null && mapTieuMuc.Attributes["MaTieuMucPath"] != null ? mapTieuMuc.Attributes["MaTieuMucPath"].Value : "";

                // Tìm field mã tiểu mục trên header table tờ khai

                if (!string.IsNullOrEmpty(maTieuMucPath))
                {
                    HTKKCMCCellInfo tblCellMaTieuMuc = table.Header.StaticCells.FirstOrDefault(x => x.PathInfo == maTieuMucPath);

                    if (tblCellMaTieuMuc != null)
                        maTieuMucValue = sView.Cells[tblCellMaTieuMuc.CellTemplate.RowIndex - 1, tblCellMaTieuMuc.CellTemplate.ColIndex - 1].Text.Trim();
                }

                return maTieuMucValue;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }

        /// <summary>
        /// Looks up the cell type recorded for a KHBS cell under the key of sheet index, row and
        /// column joined with "___" in ConvertHelpers._dicCellType_01_1_KHBS. Returns null when no
        /// entry exists.
        /// </summary>
        public ICellType GetCellType(int sheetIndex_KHBS, int row_KHBS, int col_KHBS)
        {
            try
            {
                string sKey = Functions.FormatKey(new List<string>() { sheetIndex_KHBS.ToString(), row_KHBS.ToString(), col_KHBS.ToString() }, "___");

                if (ConvertHelpers._dicCellType_01_1_KHBS.ContainsKey(sKey))
                    return ConvertHelpers._dicCellType_01_1_KHBS[sKey].iCellType;

                return null;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            return null;
        }

        /// <summary>
        /// Applies the recorded cell type of a KHBS cell to columns col4 to col7 on the same row.
        /// Row and column arguments are 1-based. Nothing changes when no cell type is recorded
        /// under the key.
        /// </summary>
        public void FormatCol4567(int sheetIndex_KHBS, int row_KHBS, int col_KHBS, SheetView sView_KHBS, int col4, int col5, int col6, Int32 col7)
        {
            try
            {
                // These instances serve as type samples for the exact GetType comparisons below.
                // numbercelltype is also assigned to columns 6 and 7 in the non-numeric branch.
                NumberCellType numbercelltype = new NumberCellType();
                numbercelltype.DecimalPlaces = 0;
                CurrencyCellType currenccelltype = new CurrencyCellType();
                CheckBoxCellType checkboxcelltype = new CheckBoxCellType();
                MaskCellType maskcelltype = new MaskCellType();

                string sKey = Functions.FormatKey(new List<string>() { sheetIndex_KHBS.ToString(), row_KHBS.ToString(), col_KHBS.ToString() }, "___");

                if (ConvertHelpers._dicCellType_01_1_KHBS.ContainsKey(sKey))
                {
                    ICellType types = ConvertHelpers._dicCellType_01_1_KHBS[sKey].iCellType;
                    object obj4 = sView_KHBS.Cells[row_KHBS - 1, col4 - 1].Value;
                    object obj5 = sView_KHBS.Cells[row_KHBS - 1, col5 - 1].Value;

                    // The comparison is on the exact runtime type, so a subclass of NumberCellType
                    // or CurrencyCellType takes the other branch.
                    if (types.GetType() == numbercelltype.GetType() || types.GetType() == currenccelltype.GetType())
                    {
                        // Commas are replaced by dots before the numeric check, so "1,5" is tested
                        // as "1.5". A null, blank or non-numeric value is written as 0 before the
                        // numeric type is applied.
                        if (obj4 != null)
                            obj4 = obj4.ToString().Replace(",", ".");
                        if (obj5 != null)
                            obj5 = obj5.ToString().Replace(",", ".");

                        sView_KHBS.Cells[row_KHBS - 1, col4 - 1].Value = (obj4 != null && !string.IsNullOrEmpty(obj4.ToString().Trim())
                                                                            && GeneralFunctions.IsNumeric(obj4.ToString()) ? Convert.ToDouble(obj4) : 0);

                        sView_KHBS.Cells[row_KHBS - 1, col5 - 1].Value = (obj5 != null && !string.IsNullOrEmpty(obj5.ToString().Trim())
                                                                            && GeneralFunctions.IsNumeric(obj5.ToString()) ? Convert.ToDouble(obj5) : 0);

                        sView_KHBS.Cells[row_KHBS - 1, col4 - 1].CellType = types;
                        sView_KHBS.Cells[row_KHBS - 1, col5 - 1].CellType = types;
                        sView_KHBS.Cells[row_KHBS - 1, col6 - 1].CellType = types;
                        sView_KHBS.Cells[row_KHBS - 1, col7 - 1].CellType = types;
                    }
                    else
                    {
                        sView_KHBS.Cells[row_KHBS - 1, col4 - 1].CellType = types;
                        sView_KHBS.Cells[row_KHBS - 1, col5 - 1].CellType = types;

                        // For checkbox cells, text "1" or "true" (in any case) is written back as
                        // the boolean true, so the box shows as checked.
                        if (types.GetType() == checkboxcelltype.GetType() &&
                            (sView_KHBS.Cells[row_KHBS - 1, col4 - 1].Text.Trim() == "1" ||
                             sView_KHBS.Cells[row_KHBS - 1, col4 - 1].Text.Trim().ToLower() == "true"))
                        {
                            sView_KHBS.Cells[row_KHBS - 1, col4 - 1].Value = true;
                        }
                        if (types.GetType() == checkboxcelltype.GetType() &&
                            (sView_KHBS.Cells[row_KHBS - 1, col5 - 1].Text.Trim() == "1" ||
                             sView_KHBS.Cells[row_KHBS - 1, col5 - 1].Text.Trim().ToLower() == "true"))
                        {
                            sView_KHBS.Cells[row_KHBS - 1, col5 - 1].Value = true;
                        }

                        // A 10-character value containing "-" is parsed as yyyy-MM-dd and
                        // rewritten as ddMMyyyy. A dashed value in any other layout makes
                        // ParseExact throw, and the remaining steps, including the types for
                        // columns 6 and 7, are then skipped.
                        if (types.GetType() == maskcelltype.GetType())
                        {
                            string stringValue, newStringValue;
                            if (sView_KHBS.Cells[row_KHBS - 1, col4 - 1].Value != null)
                            {
                                stringValue = sView_KHBS.Cells[row_KHBS - 1, col4 - 1].Value.ToString().Trim();
                                if (stringValue.Length == 10 && stringValue.IndexOf("-") >= 0)
                                {
                                    newStringValue = DateTime.ParseExact(stringValue, "yyyy-MM-dd", null).ToString("ddMMyyyy");
                                    sView_KHBS.Cells[row_KHBS - 1, col4 - 1].Value = newStringValue;
                                }
                            }
                            if (sView_KHBS.Cells[row_KHBS - 1, col5 - 1].Value != null)
                            {
                                stringValue = sView_KHBS.Cells[row_KHBS - 1, col5 - 1].Value.ToString().Trim();
                                if (stringValue.Length == 10 && stringValue.IndexOf("-") >= 0)
                                {
                                    newStringValue = DateTime.ParseExact(stringValue, "yyyy-MM-dd", null).ToString("ddMMyyyy");
                                    sView_KHBS.Cells[row_KHBS - 1, col5 - 1].Value = newStringValue;
                                }
                            }
                        }

                        // In this branch columns 6 and 7 always get a whole-number type, whatever
                        // type columns 4 and 5 received.
                        sView_KHBS.Cells[row_KHBS - 1, col6 - 1].CellType = numbercelltype;
                        sView_KHBS.Cells[row_KHBS - 1, col7 - 1].CellType = numbercelltype;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Returns the sheet text of the TieuMuc cell on one data row of a multi-row table. The row
        /// argument is 1-based, and the column comes from the cell in the row template named by
        /// MaTieuMucPath. Returns "" when the node, the path or the cell is missing.
        /// </summary>
        public string TimTieuMucDynamicInTable(XmlNode mapTieuMuc, SheetView sView, HTKKCMCTableInfo table, int row)
        {
            try
            {
                if(mapTieuMuc == null) return "";

                var maTieuMucPath = mapTieuMuc.Attributes["MaTieuMucPath"] != null
                                        ? mapTieuMuc.Attributes["MaTieuMucPath"].Value
                                        : "";

                if (string.IsNullOrEmpty(maTieuMucPath))
                    return "";

                var maTieuMucCell = table.RowsInfo.Cells.FirstOrDefault(x => x.PathInfo == maTieuMucPath);

                if (maTieuMucCell != null)
                {
                    string maTieuMucText = sView.Cells[row - 1, maTieuMucCell.CellTemplate.ColIndex - 1].Text.Trim();

                    return maTieuMucText;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            return "";
        }

        /// <summary>
        /// Reads the TieuMuc code from a sheet-level static cell, not from a table header. Unlike
        /// the other lookups, this one trims MaTieuMucPath before matching.
        /// </summary>
        public string TimTieuMucStatic(XmlNode mapTieuMuc, HTKKCMCSheetInfo sInfo, SheetView sView)
        {
            try
            {
                if (mapTieuMuc == null) return "";

                var maTieuMucPath = mapTieuMuc.Attributes["MaTieuMucPath"] == null ? "" : mapTieuMuc.Attributes["MaTieuMucPath"].Value.Trim();

                if (string.IsNullOrEmpty(maTieuMucPath))
                    return "";

                var maTieuMucCell = sInfo.StaticCells.Find(x => x.PathInfo == maTieuMucPath);

                if (maTieuMucCell != null)
                {
                    string maTieuMucText = sView.Cells[maTieuMucCell.CellTemplate.RowIndex - 1, maTieuMucCell.CellTemplate.ColIndex - 1].Text.Trim();

                    return maTieuMucText;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            return "";

        }

        /// <summary>
        /// Returns the stored Value of the sheet-level static cell named by MaTieuMucPath, without
        /// reading the sheet. Returns "" when the node, the path or the cell is missing.
        /// </summary>
        public string TimTieuMucStaticLanTruoc(XmlNode mapTieuMuc, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                if (mapTieuMuc == null) return "";

                var maTieuMucPath = mapTieuMuc.Attributes["MaTieuMucPath"] != null ? mapTieuMuc.Attributes["MaTieuMucPath"].Value : "";

                if (string.IsNullOrEmpty(maTieuMucPath))
                    return "";

                var maTieuMucCell = sInfo.StaticCells.FirstOrDefault(x => x.PathInfo == maTieuMucPath);

                if (maTieuMucCell != null)
                {
                    return maTieuMucCell.Value;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            return "";
        }
    }
}
