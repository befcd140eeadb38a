/*
 * Loads a saved declaration's XML back into an in-memory sheet description. Static cells are
 * filled first, by XPath. Then each table whose TableID is "1" is expanded into one copy per
 * matching XML node, with its rows read from the data nodes. As rows are added, later tables,
 * footers and the sheet's static cells are shifted down by the rows gained, so their positions
 * stay in step with the grown layout. How far things shift depends on WinSettings.MenuID, the
 * sheet ID or name, and the supplementary-declaration settings. The rebuilt copies replace
 * sInfo.Tables at the end.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using TAX.HTKK.Business;
using TAX.HTKK.ComputeHash;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        #region Xu ly file xml
        /// <summary>
        /// Fills sInfo in place from sheetNode. checkKHBS turns on the BI5 copy rule for static
        /// cells. Callers must read sInfo.Tables again afterwards, because it is replaced by a new
        /// list.
        /// </summary>
        public static void ProcessXMLNode(HTKKCMCSheetInfo sInfo, XmlNode sheetNode, bool checkKHBS)
        {
            try
            {
                // A static cell is read only when it has a non-empty Path and a CellTemplate.
                // Other cells keep whatever Value they already had.
                for (int i = 0; i < sInfo.StaticCells.Count; i++)
                {
                    if (sInfo.StaticCells[i].Path != null)
                    {
                        if (sInfo.StaticCells[i].Path.Length > 0)
                        {
                            if (sInfo.StaticCells[i].CellTemplate != null)
                            {
                                // Which of the two continuity sections is loaded depends on
                                // DoanhNghiepHoatDongLienTuc: "LT" skips the non-continuous cells,
                                // and "KL" skips the continuous ones. Any other setting reads both
                                // sections.
                                if (sInfo.StaticCells[i].Path.IndexOf("CDKT_HoatDongKhongLienTuc") >= 0 && WinSettings.TTPeriodInfo.DoanhNghiepHoatDongLienTuc == "LT")
                                {
                                    // Hoat dong lien tuc > Hoat dong ko lien tuc chi la title thi ko luu gia tri
                                    continue;
                                }
                                if (sInfo.StaticCells[i].Path.IndexOf("CDKT_HoatDongLienTuc") >= 0 && WinSettings.TTPeriodInfo.DoanhNghiepHoatDongLienTuc == "KL")
                                {
                                    // Hoat dong ko lien tuc > Hoat dong lien tuc chi la title thi ko luu gia tri
                                    continue;
                                }
                                // Everything up to and including the first '/' is dropped, because
                                // the first path segment names the root that sheetNode already
                                // stands for; for example "A/B/C" becomes "B/C". A path with no
                                // '/' gives IndexOf -1, and Remove(0, 0) leaves it unchanged.
                                var xNode = sheetNode.SelectSingleNode(sInfo.StaticCells[i].Path.Remove(0, sInfo.StaticCells[i].Path.IndexOf('/') + 1));
                                if (xNode != null)
                                {
                                    // ReChangeValue runs before the value is read, so any rewrite
                                    // it makes to the node for that control type is what gets
                                    // stored. Header, footer and static cells store InnerXml,
                                    // which keeps markup and escapes; row cells below store
                                    // InnerText.
                                    if (sInfo.StaticCells[i].Controltype != null)
                                        ReChangeValue(xNode, sInfo.StaticCells[i].Controltype);
                                    sInfo.StaticCells[i].Value = xNode.InnerXml;
                                }
                                // For supplementary declarations, cell BI5 (column letters from
                                // ColIndex joined with the row number) takes the value of the cell
                                // just before it in the StaticCells list. That is list order, not
                                // necessarily the cell to its left, and BI5 must not be the first
                                // entry.
                                if (checkKHBS && HTKKFile.ColumnIndexToLetters(sInfo.StaticCells[i].CellTemplate.ColIndex) + sInfo.StaticCells[i].CellTemplate.RowIndex == "BI5" && sInfo.StaticCells[i].CellTemplate.RowIndex == 5)
                                    sInfo.StaticCells[i].Value = sInfo.StaticCells[i - 1].Value;
                            }
                        }
                    }
                }
                // Lay bang chinh
                int iTables = sInfo.Tables.Count;
                // The loop runs backwards, so removing an entry does not shift the indexes still
                // to be visited. Afterwards only tables with TableID "1" remain, and each of them
                // is rebuilt below.
                for (int i = iTables - 1; i >= 0; i--)
                {
                    if (sInfo.Tables[i].TableID != "1")
                    {
                        sInfo.Tables.Remove(sInfo.Tables[i]);
                    }
                }
                // newTablesInfo collects every copy built from every remaining table. iAllLength
                // is the running row offset for copies of the current table. iAllChildLength
                // counts the rows the first copy pushes into later tables. multilTable records
                // whether more than one copy was made.
                List<HTKKCMCTableInfo> newTablesInfo = new List<HTKKCMCTableInfo>();
                iTables = sInfo.Tables.Count;
                int iAllLength = 0;
                int iAllChildLength = 0;
                bool multilTable = false;
                for (int i = 0; i < iTables; i++)
                {
                    iAllLength = 0;
                    iAllChildLength = 0;
                    multilTable = false;
                    sInfo.Tables[i].RowsValues.Clear();
                    // Phan data table
                    XmlNodeList nodes = sheetNode.SelectNodes(sInfo.Tables[i].TablePath.Remove(0, sInfo.Tables[i].TablePath.IndexOf('/') + 1));
                    int totalTableNode;
                    // Without a RowPath the table is treated as a single copy, even if several
                    // nodes match. If nodes is empty, nodes[0] returns null rather than throwing,
                    // which is why the node lookups below check for null.
                    if (sInfo.Tables[i].RowsInfo.RowPath != null)
                        totalTableNode = nodes.Count;
                    else
                        totalTableNode = 1;
                    if (totalTableNode > 1)
                        multilTable = true;
                    int iCountTableHasData = 0;
                    for (int iNode = 0; iNode < totalTableNode; iNode++)
                    {
                        // Each copy starts from the template table and is numbered from 1. Both
                        // TableID and CellTableSTT carry that number, so the second copy gets "2".
                        HTKKCMCTableInfo tableInfo = new HTKKCMCTableInfo(sInfo.Tables[i], 2);
                        tableInfo.RowsValues.Clear();
                        tableInfo.TableID = (iNode + 1).ToString();
                        if (tableInfo.CellTableSTT != null)
                            tableInfo.CellTableSTT.Value = (iNode + 1).ToString();
                        // Phan header table
                        for (int j = 0; j < tableInfo.Header.StaticCells.Count; j++)
                        {
                            if (tableInfo.Header.StaticCells[j].Path != null)
                            {
                                if (tableInfo.Header.StaticCells[j].Path.Length > 0)
                                {
                                    if (tableInfo.Header.StaticCells[j].CellTemplate != null)
                                    {
                                        string xPath = tableInfo.Header.StaticCells[j].Path;
                                        // nodes[iNode] is null when no table node matched; every
                                        // header cell then falls through to the STT or
                                        // product-name fallbacks.
                                        var xNode = nodes[iNode] != null ? nodes[iNode].SelectSingleNode(xPath) : null;
                                        if (xNode != null)
                                        {
                                            if (tableInfo.Header.StaticCells[j].Controltype != null)
                                                ReChangeValue(xNode, tableInfo.Header.StaticCells[j].Controltype);
                                            tableInfo.Header.StaticCells[j].Value = xNode.InnerXml;
                                        }
                                        else if (tableInfo.Header.StaticCells[j].CellTemplate.ColIndex == tableInfo.iColumnSTT)
                                        {
                                            tableInfo.Header.StaticCells[j].Value =
                                                (iNode + 1).ToString();
                                            if (tableInfo.CellTableSTT != null)
                                                tableInfo.CellTableSTT.Value = (iNode + 1).ToString();
                                        }
                                        else if (WinSettings.MenuID == "N8" && sInfo.SheetID == "03-3D")
                                        {
                                            var spNode = "congNghe_sanPham/ten";
                                            if (xPath.Contains(spNode) && nodes[iNode] != null)
                                            {
                                                var spxNode = nodes[iNode].SelectNodes(spNode)[ConvertHelpers.ConvertToInt(xPath.Substring(xPath.Length - 1, 1), 0)];
                                                if (spxNode != null)
                                                {
                                                    if (tableInfo.Header.StaticCells[j].Controltype != null)
                                                        ReChangeValue(spxNode, tableInfo.Header.StaticCells[j].Controltype);
                                                    tableInfo.Header.StaticCells[j].Value = spxNode.InnerXml;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else if (tableInfo.Header.StaticCells[j].CellTemplate.ColIndex == tableInfo.iColumnSTT)
                                tableInfo.Header.StaticCells[j].Value = (iNode + 1).ToString();
                        }
                        // Phan row table
                        XmlNodeList nodesRowData = null;
                        // Row nodes come from one of three places. A non-empty RowPath selects
                        // them under this copy's node. An empty RowPath gives no rows. A null
                        // RowPath takes them from the parent of the table node.
                        if (sInfo.Tables[i].RowsInfo.RowPath != null)
                        {
                            if (sInfo.Tables[i].RowsInfo.RowPath.Length > 0)
                                nodesRowData = nodes[iNode].SelectNodes(tableInfo.RowsInfo.RowPath);
                            else
                                nodesRowData = null;
                        }
                        else
                        {
                            if (nodes[iNode] != null)
                            {
                                // For B2, the rows are the DSachCNDangkyMST children of the table
                                // node's parent.
                                if (WinSettings.MenuID == "B2")
                                {
                                    nodesRowData = nodes[iNode].ParentNode.SelectNodes("DSachCNDangkyMST");
                                }
                                else if (WinSettings.MenuID == "M6" || "~T9~T8~L4~L3~H2~N3~D1~B9~N8~N7~01~03~94~96~97~J2~".IndexOf("~" + WinSettings.MenuID + "~") > -1)
                                {
                                    if (sInfo.Tables[i].TablePath != null)
                                    {
                                        string[] parse = sInfo.Tables[i].TablePath.Split('/');
                                        nodesRowData = nodes[iNode].ParentNode.SelectNodes(parse[parse.Length - 1]); ;
                                    }
                                    else
                                    {
                                        nodesRowData = nodes[iNode].ParentNode.ChildNodes;
                                    }
                                }
                                else if (sInfo.SheetID == "01-KHBS" || sInfo.SheetID == "01-1-KHBS")
                                {
                                    if (sInfo.Tables[i].TablePath != null)
                                    {
                                        string[] parse = sInfo.Tables[i].TablePath.Split('/');
                                        nodesRowData = nodes[iNode].ParentNode.SelectNodes(parse[parse.Length - 1]);
                                    }
                                    else
                                    {
                                        nodesRowData = nodes[iNode].ParentNode.ChildNodes;
                                    }
                                }
                                else if (WinSettings.MenuID == "G5")
                                {
                                    if (sInfo.Tables[i].TablePath != null)
                                    {
                                        string[] parse = sInfo.Tables[i].TablePath.Split('/');
                                        nodesRowData = nodes[iNode].ParentNode.SelectNodes(parse[parse.Length - 1]);
                                    }
                                    else
                                    {
                                        nodesRowData = nodes[iNode].ParentNode.ChildNodes;
                                    }
                                }
                                else
                                {
                                    if (sInfo.Tables[i].TablePath != null)
                                    {
                                        string[] parse = sInfo.Tables[i].TablePath.Split('/');
                                        nodesRowData = nodes[iNode].ParentNode.SelectNodes(parse[parse.Length - 1]);
                                    }
                                    else
                                    {
                                        nodesRowData = nodes[iNode].ParentNode.ChildNodes;
                                    }
                                }
                            }
                        }
                        // ind counts every data node, including rows dropped later. A missing STT
                        // cell gets "copy.row": for example, the third node of the first copy
                        // gives "1.3".
                        int ind = 0;
                        if (nodesRowData != null)
                        {
                            foreach (XmlNode dataNode in nodesRowData)
                            {
                                ind++;
                                HTKKCMCRowValue rowValue = new HTKKCMCRowValue();
                                // Each cell template adds exactly one value, in template order.
                                // The value is the node's text if the node is found; otherwise it
                                // is the STT fallback for the STT column, or the cell's
                                // DefaultValue.
                                for (int j = 0; j < tableInfo.RowsInfo.Cells.Count; j++)
                                {
                                    if (tableInfo.RowsInfo.Cells[j].Path != null)
                                        if (tableInfo.RowsInfo.Cells[j].Path.Length > 0)
                                        {
                                            var xNode = dataNode.SelectSingleNode(tableInfo.RowsInfo.Cells[j].Path);
                                            if (xNode != null)
                                            {
                                                if (tableInfo.RowsInfo.Cells[j].Controltype != null)
                                                    ReChangeValue(xNode, tableInfo.RowsInfo.Cells[j].Controltype);
                                                rowValue.RowValue.Add(xNode.InnerText);
                                            }
                                            else if (tableInfo.RowsInfo.Cells[j].CellTemplate.ColIndex == tableInfo.iColumnSTT)
                                                rowValue.RowValue.Add((iNode + 1).ToString() + "." + ind.ToString());
                                            else
                                                rowValue.RowValue.Add(tableInfo.RowsInfo.Cells[j].DefaultValue);
                                        }
                                        else
                                            rowValue.RowValue.Add(tableInfo.RowsInfo.Cells[j].DefaultValue);
                                    else if (tableInfo.RowsInfo.Cells[j].CellTemplate.ColIndex == tableInfo.iColumnSTT)
                                        rowValue.RowValue.Add((iNode + 1).ToString() + "." + ind.ToString());
                                    else
                                        rowValue.RowValue.Add(tableInfo.RowsInfo.Cells[j].DefaultValue);
                                }
                                // A row is kept only when the template table's IsEqualDefaultValue
                                // says it differs from the defaults, so rows that only echo
                                // defaults add no lines.
                                if (rowValue.RowValue.Count == tableInfo.RowsInfo.Cells.Count)
                                    if (!sInfo.Tables[i].IsEqualDefaultValue(rowValue))
                                        tableInfo.RowsValues.Add(rowValue);
                            }
                        }
                        // Default
                        if (tableInfo.RowsValues.Count == 0 && tableInfo.RowsInfo.Cells.Count > 0)
                        {
                            // When no data rows survive, one default row is kept, provided the
                            // table has row cells at all.
                            tableInfo.RowsValues.Add(tableInfo.getDefaultRowValue());
                        }
                        //Tinh toan dong hang
                        if (tableInfo.RowsValues.Count - 1 > 0)
                        {
                            // The template is laid out with one row, so the footer moves down by
                            // the number of extra rows; for example, 4 rows shift it by 3.
                            tableInfo.IncrementFooter(tableInfo.RowsValues.Count - 1);
                        }
                        // Phan footer table
                        for (int j = 0; j < tableInfo.Footer.StaticCells.Count; j++)
                        {
                            if (tableInfo.Footer.StaticCells[j].Path != null)
                                if (tableInfo.Footer.StaticCells[j].Path.Length > 0)
                                {
                                    if (tableInfo.Footer.StaticCells[j].CellTemplate != null)
                                    {
                                        string xPath = tableInfo.Footer.StaticCells[j].Path;
                                        var xNode = nodes[iNode] != null ? nodes[iNode].SelectSingleNode(xPath) : null;
                                        if (xNode != null)
                                        {
                                            if (tableInfo.Footer.StaticCells[j].Controltype != null)
                                                ReChangeValue(xNode, tableInfo.Footer.StaticCells[j].Controltype);
                                            tableInfo.Footer.StaticCells[j].Value = xNode.InnerXml;
                                        }
                                    }
                                }
                        }
                        // Xu ly cac bang sau de tinh lai diem bat dau
                        if (i < (iTables - 1))
                        {
                            // Every later table is pushed down by the rows this copy gained. For
                            // H2, G9 and H4, when RowsInfo has a RowPath that is not "" (this
                            // includes null), the first copy shifts by count - 1 and each later
                            // copy by count + 1; for example, 3 rows gives +2 for copy 0 and +4
                            // for copy 1. Only the first copy's shift is added to iAllChildLength.
                            for (int j = i + 1; j < iTables; j++)
                            {
                                if (WinSettings.MenuID == "H2" || WinSettings.MenuID == "G9" || WinSettings.MenuID == "H4")
                                {
                                    if (tableInfo.RowsInfo != null && tableInfo.RowsInfo.RowPath != "")
                                    {
                                        if (iNode == 0)
                                        {
                                            sInfo.Tables[j].Increment(tableInfo.RowsValues.Count - 1);
                                            sInfo.Tables[j].IncrementFooter(tableInfo.RowsValues.Count - 1);
                                            iAllChildLength += tableInfo.RowsValues.Count - 1;
                                        }
                                        else
                                        {
                                            sInfo.Tables[j].Increment(tableInfo.RowsValues.Count + 1);
                                            sInfo.Tables[j].IncrementFooter(tableInfo.RowsValues.Count + 1);
                                        }
                                    }
                                    else
                                    {
                                        sInfo.Tables[j].Increment(tableInfo.RowsValues.Count - 1);
                                        sInfo.Tables[j].IncrementFooter(tableInfo.RowsValues.Count - 1);
                                    }
                                }
                                else if (sInfo.SheetID == "01-KHBS" || sInfo.SheetID == "01-1-KHBS")
                                {
                                    if (iNode == 0)
                                    {
                                        sInfo.Tables[j].Increment(tableInfo.RowsValues.Count - 1);
                                        iAllChildLength += tableInfo.RowsValues.Count - 1;
                                    }
                                    else
                                        sInfo.Tables[j].Increment(tableInfo.RowsValues.Count + 1);
                                }
                                else
                                {
                                    // For every other menu, later tables move by the extra rows of
                                    // each copy. Their footers are not shifted.
                                    sInfo.Tables[j].Increment(tableInfo.RowsValues.Count - 1);
                                }
                            }
                        }
                        // Copy 0 stays at the template position. Each later copy first adds
                        // TableLength and is then placed. For example, with TableLength 2 and a
                        // first copy of 3 rows, iAllLength is 3 after copy 0, so copy 1 is placed
                        // at +5.
                        if (iNode != 0)
                            iAllLength += tableInfo.TableLength;
                        tableInfo.Increment(iAllLength);
                        tableInfo.IncrementFooter(iAllLength);
                        newTablesInfo.Add(tableInfo);

                        // Rows are added to the offset after placement, so the offset only moves
                        // the copies that follow. When TableLength is 0, one row is taken as
                        // already covered by the template. A table with no row cells counts one
                        // row less.
                        if (tableInfo.RowsValues.Count > 0)
                        {
                            if (tableInfo.TableLength > 0)
                                iAllLength += tableInfo.RowsValues.Count;
                            else
                                iAllLength += tableInfo.RowsValues.Count - 1;

                            if (tableInfo.RowsInfo.Cells.Count == 0) iAllLength--;

                            // Only copies that have rows and header cells are counted. This count
                            // is later taken off the total static-cell shift.
                            if (tableInfo.Header.StaticCells.Count > 0)
                                iCountTableHasData++;
                        }
                    }
                    // For supplementary declarations of kind "3", static cells relative to the
                    // table's template start row are shifted by iAllLength only when iAllLength
                    // differs from the adjusted count. MenuID is matched as text inside the comma
                    // list. Otherwise 01-KHBS uses iAllLength and 01-1/KHBS uses iAllLength - 1.
                    if (WinSettings.ToKhaiInfo.KieuKHBS == "3" && (sInfo.SheetName == "01-1/KHBS" || sInfo.SheetName == "01-KHBS"))
                    {
                        if (iCountTableHasData > 1)
                            iCountTableHasData--;
                        if (iAllLength - iCountTableHasData != 0)
                        {
                            if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                            {
                                sInfo.IncrementStaticCell(sInfo.Tables[i].Location.DataLocationTemplateRowStart, iAllLength);
                            }
                            else
                            {
                                if (sInfo.SheetName == "01-KHBS")
                                {
                                    sInfo.IncrementStaticCell(sInfo.Tables[i].Location.DataLocationTemplateRowStart, iAllLength);
                                }
                                else sInfo.IncrementStaticCell(sInfo.Tables[i].Location.DataLocationTemplateRowStart, iAllLength - 1);
                            }
                        }
                    }
                    else
                    {
                        // For these menus the shift is iAllLength minus one less than the number
                        // of copies with data. Multi-copy tables also add iAllChildLength. For
                        // example, 2 copies with data and iAllLength 8 give a shift of 7.
                        if (WinSettings.MenuID == "H2" || WinSettings.MenuID == "G9" || WinSettings.MenuID == "H4" || WinSettings.MenuID == "N8")
                        {
                            if (multilTable)
                            {
                                if (iCountTableHasData > 1)
                                    iCountTableHasData--;
                                sInfo.IncrementStaticCell(sInfo.Tables[i].Location.DataLocationTemplateRowStart, iAllLength - iCountTableHasData + iAllChildLength);
                            }
                            else
                            {
                                if (iCountTableHasData > 1)
                                    iCountTableHasData--;
                                sInfo.IncrementStaticCell(sInfo.Tables[i].Location.DataLocationTemplateRowStart, iAllLength - iCountTableHasData);
                            }
                        }
                        else if (WinSettings.MenuID == "D1")
                        {
                            // D1 also removes the template's TableLength when more than one copy
                            // has data. For example, a count of 3 with TableLength 2 becomes 3 - 2
                            // - 1 = 0, so the shift is iAllLength.
                            if (iCountTableHasData > 1)
                            {
                                iCountTableHasData -= sInfo.Tables[i].TableLength;
                                iCountTableHasData--;
                            }
                            sInfo.IncrementStaticCell(sInfo.Tables[i].Location.DataLocationTemplateRowStart, iAllLength - iCountTableHasData);
                        }
                        else
                        {
                            // For all other menus, the shift is iAllLength minus one less than the
                            // number of copies with data. With only one copy having data, one row
                            // is still subtracted.
                            if (iCountTableHasData > 1)
                                iCountTableHasData--;
                            sInfo.IncrementStaticCell(sInfo.Tables[i].Location.DataLocationTemplateRowStart, iAllLength - iCountTableHasData);
                        }
                    }
                }
                // The copies, numbered per template table, become the sheet's tables. Offsets
                // applied to them above stay with them.
                sInfo.Tables = newTablesInfo;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown. sInfo may then already have values
                // filled and its extra tables removed without the new list having been assigned.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion
    }
}
