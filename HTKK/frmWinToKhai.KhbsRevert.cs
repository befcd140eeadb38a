/*
 * RevertFromXml fills the last sheet of winFpSpread from the XML map held in _mapMct. For each
 * table on that sheet, it reads a code, a caption and the BF, BJ and BL columns of every data row,
 * then looks for one map node that matches on MCT, Caption and DataSheetIndex. When several nodes
 * match, GetTablePathFromPrefix_01_1_KHBS supplies a TablePath to narrow the set, using either the
 * BL text or its " - " separated parts. Each matched node goes to the dynamic or the static revert
 * helper, and the table is reindexed. After all tables, the remaining revert, lock and setup steps
 * run in a fixed order. Errors are logged at the row, table and method level, so one bad row or
 * table does not stop the others.
 */
using System;
using System.Xml;
using System.Web;
using System.Linq;
using System.Windows.Forms;
using System.Collections;
using System.Data;
using System.Security.Cryptography.Xml;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;

using HTKK.Forms;

using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Business;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace HTKK
{
    public partial class frmWinToKhai : System.Windows.Forms.Form
    {
        /// <summary>
        /// Needs _mapMct to be loaded, or it returns after its initial lookups and makes no
        /// changes. The last entry of SheetInfos is taken as the sheet to fill. If SheetInfos is
        /// empty, the index is -1, the outer catch logs the exception, and nothing is filled.
        /// </summary>
        public void RevertFromXml()
        {
            try
            {
                #region "Phan doi frm 01/KHBS len frm GNT khi ket nhap tu file XML"
                // Every cell access below subtracts 1 from these column numbers and from the
                // template row numbers, so both are treated as one-based.
                int mctCol = HTKKFile.ColumnLettersToIndex("BT");
                int sheetIndexCol = HTKKFile.ColumnLettersToIndex("BS");
                int mctColAmt = HTKKFile.ColumnLettersToIndex("BG");
                int mucLucColAmt = HTKKFile.ColumnLettersToIndex("BH");
                int sduColAmt = HTKKFile.ColumnLettersToIndex("BL");
                int tieumucColAmt = HTKKFile.ColumnLettersToIndex("BF");
                int diaBanColAmt = HTKKFile.ColumnLettersToIndex("BJ");

                int khbsSheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                FarPoint.Win.Spread.SheetView sheet = winFpSpread.Sheets[khbsSheetIndex];
                List<HTKKCMCTableInfo> tables = WinSettings.ToKhaiInfo.SheetInfos[khbsSheetIndex].Tables;
                // The sheet and its tables are fetched before this check, so an empty SheetInfos
                // list fails before the null map can be seen.
                if (_mapMct == null) return;

                #region "Dinh dau 1: Neu co khai bao o sheet 1 phan bo cho so ban thi danh dau"
                // Runs once, before any table is processed, so the whole sheet is marked before
                // rows are matched.
                DanhDauNeuCoPhanBo(sheet, _mapMct);
                #endregion "END Dinh dau 1: Neu co khai bao o sheet 1 phan bo cho so ban thi danh dau"
                foreach (HTKKCMCTableInfo khbsTable in tables)
                {
                    try
                    {
                        #region "Lay du lieu dong tinh"
                        // A table with no static header cells is skipped. StaticCells[1] below
                        // needs at least two cells, and with only one the table-level catch logs
                        // the exception and moves on.
                        if (khbsTable.Header.StaticCells.Count == 0)
                        {
                            continue;
                        }
                        //Lay MCT
                        int dataHeaderRowIndex = khbsTable.Header.StaticCells[1].CellTemplate.RowIndex; //Dòng chứa mã chỉ tiêu
                        int dynDataRowStartIndex = khbsTable.Location.DataLocationTemplateRowStart;

                        //Lay chi so sheetIndex XML
                        string strSheetIndex = sheet.Cells[dataHeaderRowIndex - 1, mctCol - 1].Text.Trim();
                        // The text in column BT of the header row decides which map sheet this
                        // table belongs to. An empty result skips the table.
                        string sheetName = GetSheetNameOrSheetIndexFromMaHoSo_01_1_KHBS(strSheetIndex);
                        // Defaults to "0". It keeps that value when the lookup returns "0" itself
                        // or when no map child has a matching SheetName.
                        string sheetIndex_XML = "0";
                        if (string.IsNullOrEmpty(sheetName)) continue;

                        if (sheetName == "0")
                            sheetIndex_XML = sheetName;
                        else
                        {
                            // Looks up the map child whose trimmed SheetName equals the lookup
                            // result and takes its SheetIndex as the DataSheetIndex that row nodes
                            // must carry.
                            string mapSheetName = GetSheetNameOrSheetIndexFromMaHoSo_01_1_KHBS(strSheetIndex);
                            XmlNode xml_tbl = (XmlNode)_mapMct.ChildNodes.Cast<XmlNode>().FirstOrDefault(a => a.Attributes["SheetName"].Value.Trim() == mapSheetName);
                            if (xml_tbl != null) sheetIndex_XML = xml_tbl.Attributes["SheetIndex"].Value.Trim();
                        }

                        // Can only be empty when the matched child has an empty SheetIndex
                        // attribute.
                        if (string.IsNullOrEmpty(sheetIndex_XML))
                            continue;

                        // Writes the resolved index into column BS of the header row.
                        sheet.Cells[dataHeaderRowIndex - 1, sheetIndexCol - 1].Value = sheetIndex_XML;

                        // Row i of RowsValues lives on sheet row dynDataRowStartIndex + i. This
                        // one-based number is also what the revert helpers receive.
                        for (int i = 0; i < khbsTable.RowsValues.Count; i++)
                        {
                            try
                            {

                                // Column BG holds the code (MCT) and column BH holds the caption
                                // used to match map nodes.
                                string MCT_XML = sheet.Cells[dynDataRowStartIndex + i - 1, mctColAmt - 1].Text.Trim();
                                string caption_XML = sheet.Cells[dynDataRowStartIndex + i - 1, mucLucColAmt - 1].Text.Trim();
                                string MucLuc = "", TieuMuc = "", DiaBan_MaSoMuonTK = "";
                                List<string> dataList = new List<string>();

                                // BF, BJ and BL are only used to pick between several nodes that
                                // share the same code and caption.
                                string strTieuMuc = sheet.Cells[dynDataRowStartIndex + i - 1, tieumucColAmt - 1].Text.Trim();
                                string strDiaBan = sheet.Cells[dynDataRowStartIndex + i - 1, diaBanColAmt - 1].Text.Trim();
                                string strMucLuc = sheet.Cells[dynDataRowStartIndex + i - 1, sduColAmt - 1].Text.Trim();
                                // For MenuID "N8" both keys stay empty, so a row matches only when
                                // its code and caption alone give a single node.
                                if (WinSettings.MenuID != "N8")
                                {
                                    #region "Phan bo cho dia ban muon tra khau tru"
                                    // The whole BL text becomes the key when BL is filled and
                                    // either BF or BJ is filled too.
                                    if (!string.IsNullOrEmpty(strMucLuc) && (!string.IsNullOrEmpty(strTieuMuc) || !string.IsNullOrEmpty(strDiaBan)))
                                    {
                                        DiaBan_MaSoMuonTK = strMucLuc;
                                    }
                                    // Otherwise, BL text containing " - " is split into parts so
                                    // that longer and longer prefixes can be tried later.
                                    if (string.IsNullOrEmpty(DiaBan_MaSoMuonTK) && !string.IsNullOrEmpty(strMucLuc) && strMucLuc.Contains(" - "))
                                    {
                                        List<string> _lst_dataDiaBan = GeneralFunctions.SplitString(strMucLuc, " - ");
                                        if (_lst_dataDiaBan.Count > 0) dataList = _lst_dataDiaBan;
                                    }
                                    #endregion "END Phan bo cho dia ban muon tra khau tru"
                                }

                                // Rows without a code or caption have nothing to match and are
                                // skipped.
                                if (string.IsNullOrEmpty(MCT_XML) || string.IsNullOrEmpty(caption_XML) || _mapMct == null) continue;

                                string ma = "";
                                // A caption ending in " - Tiểu mục <x>" with BL empty is cut back.
                                // For example, "Abc - Tiểu mục 1234" gives ma = "1234" and caption
                                // "Abc". If the last word is not part of that exact suffix,
                                // LastIndexOf returns -1, Substring throws, and the row-level
                                // catch skips the row.
                                if (caption_XML.Contains(" - Tiểu mục") && string.IsNullOrEmpty(strMucLuc))
                                {
                                    string[] data_ = caption_XML.Split(' ');
                                    ma = data_[data_.Count() - 1];
                                    caption_XML = caption_XML.Substring(0, caption_XML.LastIndexOf(" - Tiểu mục " + ma)).Trim();
                                }

                                //Tim node trong map
                                XmlNode map_node = null;
                                IEnumerable<System.Xml.XmlNode> nodes = null;
                                string caption = "";

                                #region "Map du lieu"
                                // This first pass matches nodes exactly on code, caption and sheet
                                // index. The query is deferred, so every Count() call below scans
                                // _mapMct again.
                                nodes = _mapMct.ChildNodes.Cast<XmlNode>().Where
                                        (
                                            a => a.Attributes["MCT"] != null
                                                && a.Attributes["MCT"].Value == MCT_XML
                                                && a.Attributes["Caption"] != null
                                                && a.Attributes["Caption"].Value == caption_XML
                                                && a.Attributes["DataSheetIndex"] != null
                                                && a.Attributes["DataSheetIndex"].Value == sheetIndex_XML
                                        );

                                // When the whole BL key is known and the match is not unique, a
                                // table path is requested and the query is rebuilt with TablePath
                                // added. Only a single result is accepted.
                                if (!string.IsNullOrEmpty(DiaBan_MaSoMuonTK) && nodes.Count() > 1)
                                {
                                    String tablePath = GetTablePathFromPrefix_01_1_KHBS(nodes, Int32.Parse(sheetIndex_XML), DiaBan_MaSoMuonTK);
                                    if (!string.IsNullOrEmpty(tablePath))
                                    {
                                        nodes = _mapMct.ChildNodes.Cast<XmlNode>().Where
                                        (
                                            a => a.Attributes["TablePath"] != null
                                                && a.Attributes["TablePath"].Value.Trim() == tablePath
                                                && a.Attributes["MCT"] != null
                                                && a.Attributes["MCT"].Value == MCT_XML
                                                && a.Attributes["Caption"] != null
                                                && a.Attributes["Caption"].Value == caption_XML
                                                && a.Attributes["DataSheetIndex"] != null
                                                && a.Attributes["DataSheetIndex"].Value == sheetIndex_XML
                                        );
                                        if (nodes != null && nodes.Count() == 1) map_node = (System.Xml.XmlNode)nodes.FirstOrDefault();
                                    }
                                }
                                // Tries prefixes built from the parts, stopping at the first one
                                // that leaves exactly one node. Parts ["A","B","C"] give "A", then
                                // "A - B", then "A - B - C". Once a found path leaves zero nodes,
                                // GetTablePathFromPrefix_01_1_KHBS sees fewer than two nodes, so
                                // later prefixes return "".
                                if (map_node == null && dataList.Count > 0 && nodes.Count() > 1)
                                {
                                    String data_new = "";
                                    foreach (string data_item in dataList)
                                    {
                                        string data = data_item;
                                        data_new = !string.IsNullOrEmpty(data_new) ? data_new + " - " + data : data;
                                        String tablePath = GetTablePathFromPrefix_01_1_KHBS(nodes, Int32.Parse(sheetIndex_XML), data_new);
                                        if (!string.IsNullOrEmpty(tablePath))
                                        {
                                            nodes = _mapMct.ChildNodes.Cast<XmlNode>().Where
                                            (
                                                a => a.Attributes["TablePath"] != null
                                                    && a.Attributes["TablePath"].Value.Trim() == tablePath
                                                    && a.Attributes["MCT"] != null
                                                    && a.Attributes["MCT"].Value == MCT_XML
                                                    && a.Attributes["Caption"] != null
                                                    && a.Attributes["Caption"].Value == caption_XML
                                                    && a.Attributes["DataSheetIndex"] != null
                                                    && a.Attributes["DataSheetIndex"].Value == sheetIndex_XML
                                            );
                                            if (nodes != null && nodes.Count() == 1)
                                            {
                                                map_node = (System.Xml.XmlNode)nodes.FirstOrDefault();
                                                break;
                                            }
                                        }
                                    }
                                }
                                // Second pass: if the first pass did not end with exactly one
                                // node, the caption is rebuilt with FormatKey2 from the code and
                                // caption. The same whole-key and prefix narrowing is then
                                // repeated against that caption.
                                if (map_node == null && (nodes == null || nodes != null && nodes.Count() != 1))
                                {
                                    caption = GeneralFunctions.FormatKey2(MCT_XML, caption_XML, " - ");
                                    nodes = _mapMct.ChildNodes.Cast<XmlNode>().Where
                                    (
                                        a => a.Attributes["MCT"] != null
                                            && a.Attributes["MCT"].Value == MCT_XML
                                            && a.Attributes["Caption"] != null
                                            && a.Attributes["Caption"].Value == caption
                                            && a.Attributes["DataSheetIndex"] != null
                                            && a.Attributes["DataSheetIndex"].Value == sheetIndex_XML
                                    );

                                    if (!string.IsNullOrEmpty(DiaBan_MaSoMuonTK) && nodes.Count() > 1)
                                    {
                                        String tablePath = GetTablePathFromPrefix_01_1_KHBS(nodes, Int32.Parse(sheetIndex_XML), DiaBan_MaSoMuonTK);
                                        if (!string.IsNullOrEmpty(tablePath))
                                        {
                                            nodes = _mapMct.ChildNodes.Cast<XmlNode>().Where
                                            (
                                                a => a.Attributes["TablePath"] != null
                                                    && a.Attributes["TablePath"].Value.Trim() == tablePath
                                                    && a.Attributes["MCT"] != null
                                                    && a.Attributes["MCT"].Value == MCT_XML
                                                    && a.Attributes["Caption"] != null
                                                    && a.Attributes["Caption"].Value == caption
                                                    && a.Attributes["DataSheetIndex"] != null
                                                    && a.Attributes["DataSheetIndex"].Value == sheetIndex_XML
                                            );
                                            if (nodes != null && nodes.Count() == 1) map_node = (System.Xml.XmlNode)nodes.FirstOrDefault();
                                        }
                                    }
                                    if (map_node == null && dataList.Count > 0 && nodes.Count() > 1)
                                    {
                                        String data_new = "";
                                        foreach (string data_item in dataList)
                                        {
                                            string data = data_item;
                                            data_new = !string.IsNullOrEmpty(data_new) ? data_new + " - " + data : data;
                                            String tablePath = GetTablePathFromPrefix_01_1_KHBS(nodes, Int32.Parse(sheetIndex_XML), data_new);
                                            if (!string.IsNullOrEmpty(tablePath))
                                            {
                                                nodes = _mapMct.ChildNodes.Cast<XmlNode>().Where
                                                (
                                                    a => a.Attributes["TablePath"] != null
                                                        && a.Attributes["TablePath"].Value.Trim() == tablePath
                                                        && a.Attributes["MCT"] != null
                                                        && a.Attributes["MCT"].Value == MCT_XML
                                                        && a.Attributes["Caption"] != null
                                                        && a.Attributes["Caption"].Value == caption
                                                        && a.Attributes["DataSheetIndex"] != null
                                                        && a.Attributes["DataSheetIndex"].Value == sheetIndex_XML
                                                );
                                                if (nodes != null && nodes.Count() == 1)
                                                {
                                                    map_node = (System.Xml.XmlNode)nodes.FirstOrDefault();
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                // Rows still without one node are left unfilled.
                                if (map_node == null && (nodes == null || nodes != null && nodes.Count() != 1))
                                {
                                    continue;
                                }
                                // Covers the case where a query returned a single node without
                                // going through the narrowing branches.
                                if (map_node == null && (nodes != null && nodes.Count() == 1)) map_node = (System.Xml.XmlNode)nodes.FirstOrDefault();
                                #endregion

                                // A missing Dynamic attribute gives -1 and takes the static path.
                                // A non-numeric value throws and the row-level catch skips the
                                // row.
                                int dynamic_khbs = map_node.Attributes["Dynamic"] == null ? -1 : Convert.ToInt32(map_node.Attributes["Dynamic"].Value);
                                if (dynamic_khbs == 1)
                                {
                                    //Tinh dong
                                    RevertDynamicHeaderFromXml_01_1_KHBS(map_node, dynDataRowStartIndex + i);
                                    // The header is reverted before the data for the same node and
                                    // row.
                                    RevertDynamicFromXml_01_1_KHBS(map_node, dynDataRowStartIndex + i);
                                }
                                else
                                {
                                    //Tinh
                                    RevertStaticFromXml_01_1_KHBS(map_node, dynDataRowStartIndex + i, ma);
                                }
                            }
                            catch (System.Exception Err)
                            {
                                // Logs the failure and goes on with the next row of the same
                                // table.
                                HTKKFile.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, Err);
                            }
                        }

                        // Reindexes once per table, after all of its rows have been reverted.
                        WinSpreadProcess.fpSpReindexingTableTemplate(sheet, khbsTable);
                        #endregion "END Lay du lieu dong tinh"
                    }
                    catch (System.Exception Err)
                    {
                        // A failing table is logged, and the remaining tables are still processed.
                        HTKKFile.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, Err);
                    }
                }

                #region "Lay du lieu PL01_TM_KHBS"
                // These steps run only after every table on the sheet has been handled, in this
                // order.
                RevertDynamicFromXml_01_KHBS();
                #endregion "END Lay du lieu PL01_TM_KHBS"

                RevertPhanBo_01_KHBS();
                LockUnlock_01_1_KHBS();
                WinDoWorkEvent.SetUpDataKhbs(winFpSpread, WinSettings.TTPeriodInfo, true, WinSettings.HTKKHeaderInfo);

                // Set only when the whole sequence above finishes. Any exception that reaches the
                // outer catch leaves it unchanged.
                isClickTongHopKHBS = true;
                #endregion "END Phan doi frm 01/KHBS len frm GNT khi ket nhap tu file XML"
            }
            catch (Exception Err)
            {
                HTKKFile.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, Err);
            }
        }

        /// <summary>
        /// Returns a table path that can single out one node among several candidates, or "" when
        /// none is found. Exceptions, such as sheetIndex being out of range, are logged and also
        /// give "".
        /// </summary>
        public string GetTablePathFromPrefix_01_1_KHBS(IEnumerable<System.Xml.XmlNode> nodes, Int32 sheetIndex, string prefix)
        {
            try
            {
                // A missing prefix or fewer than two candidates means there is nothing to choose
                // between, so "" is returned.
                if(!string.IsNullOrEmpty(prefix) && nodes != null && nodes.Count() > 1)
                {
                    foreach (System.Xml.XmlNode node in nodes)
                    {
                        // The node checks run inside the table loop, so a sheet with no tables
                        // never reaches them and yields "".
                        foreach (HTKKCMCTableInfo _table in WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables)
                        {
                            String str_prefix = node.Attributes["Prefix"] == null ? "" : node.Attributes["Prefix"].Value.Trim();
                            // The first node, in query order, whose own Prefix equals the key
                            // wins, and its own TablePath is returned.
                            if (!string.IsNullOrEmpty(str_prefix) && str_prefix == prefix)
                            {
                                return node.Attributes["TablePath"] == null ? "" : node.Attributes["TablePath"].Value.Trim();
                            }
                            // Otherwise a node with a PrefixPath is matched by content. The table
                            // cell whose template TablePath equals PrefixPath gives the column to
                            // search.
                            String prefixPath = node.Attributes["PrefixPath"] == null ? "" : node.Attributes["PrefixPath"].Value.Trim();
                            if (!string.IsNullOrEmpty(prefixPath))
                            {
                                HTKKCMCTableCellInfo cellInfo = _table.RowsInfo.Cells.FirstOrDefault(a => a.Template.TablePath == prefixPath);
                                if (cellInfo != null)
                                {
                                    //Dung cellInfo.CellTemplate.ColIndex cho to khai bo sung ko co ComboBox
                                    List<Int32> list_RowIndex_InSView = GeneralFunctions.GetRowIndexInSViewByCompare(winFpSpread.Sheets[sheetIndex], _table, cellInfo.CellTemplate.ColIndex, prefix);
                                    if (list_RowIndex_InSView.Count > 0)
                                    {
                                        // Returns the table's TablePath, not the node's. The
                                        // caller then filters all map nodes by that path.
                                        return _table.TablePath;
                                    }
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception Err)
            {
                HTKKFile.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, Err);
            }
            return "";
        }
    }
}
