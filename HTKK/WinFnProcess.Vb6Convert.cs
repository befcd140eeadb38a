/*
 * Converts one data file saved by the older VB6-era application into the XML layout the current
 * application loads. It first works out the appendix (Phu_luc_id), its version and the new
 * DataFile for the old file. It does this from the Map entries of ConverDataFile.xml and the
 * Validity sheets of WinSettings.xmlDocMenu, then loads the matching template from the interface
 * template folder. Static sections get cell values copied through the CELL_NEW/CELL_OLD map,
 * dynamic tables are rebuilt row by row, and cell references further down are shifted by the rows
 * added. The counters fix_row_number, fix_row_number_plus and so_tb_ltt carry row offsets from one
 * section to the next, so sections are handled strictly in document order. The result is written
 * under the taxpayer's DATAFILES folder, and failures add an entry to listFileError instead of
 * escaping the method.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Linq;

using TAX.HTKK.Utilities.Core;

using DrawingC = System.Drawing;
using FarPoint.Win.Spread;

namespace HTKK
{
    public partial class WinFnProcess
    {
        /// <summary>
        /// listFileError receives at most one message per call: the file name padded to 50
        /// characters followed by a reason, with no line break added. It stays empty when the file
        /// is skipped on purpose (no underscore in the name, a Header_01 name, or no template for
        /// the resolved version), so an empty result does not prove that a file was written.
        /// </summary>
        public static void ConverDataVb6(string pathDataFileOld, out string listFileError)
        {
            // fileName is assigned only after the name is parsed, so an exception thrown before
            // that produces an error entry with a blank padded name.
            string fileName = "";
            listFileError = "";

            string loadFileName = pathDataFileOld;
            string DataFileOld = string.Empty;
            string DataFile = string.Empty;
            string Phu_luc_id = string.Empty;
            string Phu_luc_version = string.Empty;
            string pathdataFileNew = string.Empty;
            string Sheets_Validities = string.Empty;
            // fix_row_number_plus holds the highest old row number reached in a dynamic table, or
            // DataRow minus the rows added. Static sections handled later use it to decide whether
            // the accumulated fix_row_number offset is subtracted from a cell's row.
            int fix_row_number_plus = 0;
            // Membership in this list is tested with IndexOf on the whole string, so an id counts
            // as listed whenever its text occurs anywhere in it.
            string MaMauTiepNhanHSXuatRa = "01;94;96;97;03"; // Mẫu XML của phụ lục A1 xuất ra mã 03, các phụ lục khác xuất ra mã 01(Hợp lệ)
            try
            {
                // Lay tên file
                int posLast = pathDataFileOld.LastIndexOf(Path.DirectorySeparatorChar);
                // Takes the text after the last directory separator (the whole path when there is
                // none, since LastIndexOf then returns -1) and removes every ".xml" occurrence, so
                // "C:\data\AB_CD_11.xml" gives "AB_CD_11".
                string strfilename = loadFileName.Substring(posLast + 1, pathDataFileOld.Length - posLast - 1).Replace(".xml", "");
                fileName = strfilename;

                // Both kinds of name are skipped silently, with no error entry and no output.
                if (strfilename.IndexOf("_") == -1) return;
                if (strfilename.IndexOf("Header_01") > -1) return;

                // Tìm DataFileOld và DataFile tương ứng
                string ver = strfilename;
                // A leading "bs" segment is dropped before matching, so "bs2_AB_CD" gives ver
                // "AB_CD". Replace removes every occurrence of that segment plus underscore.
                // strfilename keeps the prefix and is still used for KHBS detection and the output
                // name.
                if (strfilename.IndexOf("bs") == 0)
                    ver = strfilename.Replace(strfilename.Split('_')[0] + "_", "");
                XmlDataDocument map = new XmlDataDocument();
                XmlDocument doc_components = new XmlDocument();
                // ConverDataFile.xml supplies the /Root/Map entries read below:
                // DataFileOld/DataFile pairs for resolving the file, and CELL_NEW/CELL_OLD pairs
                // and ROW_NCKT_HTKK for moving values.
                doc_components.LoadXml(HTKKFile.LoadFile("ConverDataFile.xml"));
                // The freshly created XmlDataDocument is replaced by the shared menu document.
                // Each Validity sheet's grandparent carries the ID, VersionXML and VersionKHBS
                // attributes read below.
                map = WinSettings.xmlDocMenu;
                XmlNodeList list_sheets = map.SelectNodes("/Root/Menu/Validity/Sheet");
                XmlNodeList nlst_tktg = null;
                // All four values are still empty here, so this first lookup always runs; an
                // explicit Map entry is tried before the looser menu search that follows.
                if (HTKKFormater.isNullString(DataFile) || HTKKFormater.isNullString(DataFile) || HTKKFormater.isNullString(Phu_luc_id) || HTKKFormater.isNullString(Phu_luc_version))
                {
                    nlst_tktg = doc_components.SelectNodes("/Root/Map");
                    foreach (XmlNode node in nlst_tktg)
                    {
                        // The first Map whose DataFileOld is a prefix of ver wins. The outer break
                        // ends the search even when no menu sheet matches its DataFile, which
                        // leaves Phu_luc_id empty and hands over to the fallback below.
                        if (node.Attributes["DataFileOld"] != null && ver.IndexOf(node.Attributes["DataFileOld"].Value) == 0)
                        {
                            DataFileOld = node.Attributes["DataFileOld"] == null ? "" : node.Attributes["DataFileOld"].Value;
                            DataFile = node.Attributes["DataFile"] == null ? "" : node.Attributes["DataFile"].Value;
                            foreach (XmlNode node_child in list_sheets)
                            {
                                // Appending "_" to both sides makes this a whole-segment prefix
                                // test: DataFile "AB_CD" matches a sheet "AB" but not a sheet "A".
                                if (node_child.Attributes["DataFile"] != null && (DataFile + "_").IndexOf(node_child.Attributes["DataFile"].Value.ToString() + "_") == 0)
                                {
                                    // The version has its dots removed because it becomes part of
                                    // file names below, so "2.0.1" turns into "201".
                                    Phu_luc_id = node_child.ParentNode.ParentNode.Attributes["ID"] == null ? "" : node_child.ParentNode.ParentNode.Attributes["ID"].Value;
                                    Phu_luc_version = node_child.ParentNode.ParentNode.Attributes["VersionXML"] == null ? "" : node_child.ParentNode.ParentNode.Attributes["VersionXML"].Value.Replace(".", "");
                                    // Names containing KHBS take VersionKHBS instead, and that
                                    // version also selects the template file loaded later.
                                    if (strfilename.IndexOf("KHBS") >= 0)
                                        Phu_luc_version = node_child.ParentNode.ParentNode.Attributes["VersionKHBS"] == null ? "" : node_child.ParentNode.ParentNode.Attributes["VersionKHBS"].Value.Replace(".", "");
                                    break;
                                }
                            }
                            break;
                        }
                    }
                }

                // Fallback that searches the menu sheets directly when the Map lookup left any
                // value empty. Here DataFileOld and DataFile become the same text, so the output
                // name keeps the old prefix.
                if (HTKKFormater.isNullString(DataFile) || HTKKFormater.isNullString(DataFile) || HTKKFormater.isNullString(Phu_luc_id) || HTKKFormater.isNullString(Phu_luc_version))
                {
                    foreach (XmlNode sheet in list_sheets)
                    {
                        // A sheet qualifies when its non-empty DataFile plus "_" starts ver and is
                        // not "KHBS". The first qualifying sheet that also passes the suffix
                        // checks below is taken.
                        if (sheet.Attributes["DataFile"] != null && ver.IndexOf(sheet.Attributes["DataFile"].Value + "_") == 0 && !HTKKFormater.isNullString(sheet.Attributes["DataFile"].Value) && !sheet.Attributes["DataFile"].Value.Equals("KHBS"))
                        {
                            // sheetAfv is what follows the DataFile segment: ver "AB_Q1_2013" with
                            // sheet "AB" gives "Q1_2013".
                            string sheetAfv = ver.Replace(sheet.Attributes["DataFile"].Value + "_", ""); // Tim xem phan sau dataFile la Sheet gi

                            // The suffix is accepted when it starts with one of the listed
                            // prefixes or DK, is at most two characters long, or its first two
                            // characters convert to a non-zero number. So "Q1_2013" and "12_X"
                            // pass, "XY_1" does not, and the search moves to the next sheet.
                            if (!sheetAfv.StartsWith("DT") && !sheetAfv.StartsWith("CTDC") && !sheetAfv.StartsWith("LNDC") && !sheetAfv.StartsWith("L") && !sheetAfv.StartsWith("KTN") && !sheetAfv.StartsWith("CD") && !sheetAfv.StartsWith("Q")
                                && sheetAfv.Length > 2 && ConvertHelpers.ConvertToInt(sheetAfv.Substring(0, 2), 0) == 0 && !sheetAfv.StartsWith("DK"))
                            {
                                continue;
                            }
                            // A DK suffix is accepted only for a sheet whose own DataFile contains
                            // DK.
                            if (sheetAfv.StartsWith("DK") && sheet.Attributes["DataFile"].Value.IndexOf("DK") == -1)
                            {
                                continue;
                            }

                            DataFileOld = sheet.Attributes["DataFile"] == null ? "" : sheet.Attributes["DataFile"].Value;
                            DataFile = sheet.Attributes["DataFile"] == null ? "" : sheet.Attributes["DataFile"].Value;
                            Phu_luc_id = sheet.ParentNode.ParentNode.Attributes["ID"] == null ? "" : sheet.ParentNode.ParentNode.Attributes["ID"].Value;
                            Phu_luc_version = sheet.ParentNode.ParentNode.Attributes["VersionXML"] == null ? "" : sheet.ParentNode.ParentNode.Attributes["VersionXML"].Value.Replace(".", "");
                            if (strfilename.IndexOf("KHBS") >= 0)
                                Phu_luc_version = sheet.ParentNode.ParentNode.Attributes["VersionKHBS"] == null ? "" : sheet.ParentNode.ParentNode.Attributes["VersionKHBS"].Value.Replace(".", "");
                            break;
                        }
                    }
                }
                // If any value is still missing, the old file cannot be placed. One error entry is
                // recorded and nothing is written.
                if (HTKKFormater.isNullString(DataFile) || HTKKFormater.isNullString(DataFile) || HTKKFormater.isNullString(Phu_luc_id) || HTKKFormater.isNullString(Phu_luc_version))
                {
                    listFileError += fileName.PadRight(50, ' ') + "Không tìm thấy phiên bản tờ khai trên ứng dụng mới.";
                    return;
                }
                // Tìm kiếm các ô tương đương giữa phiên bản cũ và mới
                nlst_tktg = doc_components.SelectNodes("/Root/Map[@DataFile='" + DataFile + "']");


                // Thêm số dòng tính từ đầu sheet Phu luc A1
                // 20.08.2013
                int numrow_move = 0;
                // nlst_tktg now holds only the Map entries whose DataFile equals the resolved one.
                // For appendix 01, the first ROW_NCKT_HTKK found becomes numrow_move, which is
                // added to old row numbers to reach new ones. For every other appendix it stays 0.
                if (Phu_luc_id == "01")
                {

                    foreach (XmlNode node in nlst_tktg)
                    {
                        if (node.Attributes["ROW_NCKT_HTKK"] != null)
                        {
                            numrow_move = ConvertHelpers.ConvertToInt(node.Attributes["ROW_NCKT_HTKK"].Value, 0);
                            break;
                        }
                    }
                }

                // Keys are new cell IDs and values are old cell IDs, both in "Column_Row" form.
                // Entries with either side absent or empty are left out, and a repeated CELL_NEW
                // goes through AddOrUpdateDicStr.
                Dictionary<string, string> arrMap_new_old = new Dictionary<string, string>();
                foreach (XmlNode node in nlst_tktg)
                {
                    if (node.Attributes["CELL_NEW"] != null && node.Attributes["CELL_OLD"] != null && !HTKKFormater.isNullString(node.Attributes["CELL_NEW"].Value) && !HTKKFormater.isNullString(node.Attributes["CELL_OLD"].Value))
                    {
                        HTKKFile.AddOrUpdateDicStr(arrMap_new_old, node.Attributes["CELL_NEW"].Value, node.Attributes["CELL_OLD"].Value);
                    }
                }
                Sheets_Validities = strfilename.Substring(strfilename.IndexOf(DataFileOld)); // chuoi so sánh với giá trị Source Code trong WinSettings

                // Sheets_Validities ends as the file name with "DataFileOld_" removed; only this
                // assignment's value remains.
                Sheets_Validities = strfilename.Replace(DataFileOld + "_", "");

                pathdataFileNew = HTKKConfig.INTERFACE_TEMPLATES + "\\Xml\\" + DataFile + "_" + Phu_luc_version + ".xml"; // cùng thư mục với GetInterfaceTemplateXml (Linux phân biệt chữ hoa)


                XmlDocument xml_temp = new XmlDocument();
                // A missing template ends the call with no error entry and no output file.
                if (!File.Exists(pathdataFileNew)) return;
                xml_temp.Load(pathdataFileNew);
                XmlDocument xml_data_old = new XmlDocument();
                // The old file is only read; every change below goes into xml_temp, the template
                // held in memory, which is the document finally saved.
                xml_data_old.Load(pathDataFileOld);

                // Old sections are paired with new ones by their Dynamic flag and cell IDs, not by
                // their position in the file.
                XmlNodeList NewSections = xml_temp.SelectNodes("/Sections/Section");
                XmlNodeList OldSections = xml_data_old.SelectNodes("/Sections/Section");

                // để thêm số dòng lúc tính toán tại phụ lục nào đó tính xong  dùng tạm biến doq thêm vao bien fix_row_number
                int fix_row_number = 0;
                // so_tb_ltt counts, across all dynamic sections, the old rows that each produce a
                // cloned table. It feeds the row offset applied after each cloned section.
                int so_tb_ltt = 0;


                // The sections are copied to a list first because the dynamic branch inserts
                // cloned sections and removes the original; the clones themselves are never
                // visited by this loop.
                foreach (XmlNode NewSection in NewSections.Cast<XmlNode>().ToList())
                {

                    // Every section needs a Dynamic attribute. Without one an exception is thrown
                    // and the catch reports a conversion error.
                    if (NewSection.Attributes["Dynamic"].Value == "0")//chỉ copy dữ liệu những phụ lục có Dynamic là 0
                    {
                        // arrFix_row collects every cell of every static old section. It is
                        // rebuilt for each static new section, so all of them search the same
                        // pool.
                        List<XmlNode> arrFix_row = new List<XmlNode>();
                        // các ô của những phụ lục tĩnh trong file cũ
                        foreach (XmlNode OldSection in OldSections)
                        {
                            if (OldSection.Attributes["Dynamic"].Value == "0")
                            {
                                foreach (XmlNode cells_row in OldSection)
                                {
                                    foreach (XmlNode cell in cells_row)
                                    {
                                        arrFix_row.Add(cell);
                                    }
                                }
                            }
                        }


                        // Only the first child of a static section holds its cells. Each cell's
                        // Value is overwritten in place when an old value is found and otherwise
                        // keeps the template's value.
                        XmlNodeList cells = NewSection.ChildNodes[0].ChildNodes;
                        foreach (XmlNode cell in cells)
                        {
                            #region xử lý riêng các trường hợp đặc biệt

                            // Sửa cho đúng địa chỉ trụ sở chính cấp huyện 19/08/2013

                            if (Phu_luc_id == "30" && DataFile.IndexOf("01_1_TTS") > -1)
                            {
                                if (cell.Attributes["CellID"].Value == "B_15")
                                {
                                    // phu luc Xác nhận trụ sở trạng thái của Phụ lục 01-TTS sẽ không oke vì sai dữ liệu VB6 nhập VD: B15 nhưng VB6 không nhập dữ liệu
                                    // Trong VB6 phần đó để ở dạng sai --> HTKK khi convert phải fix lỗi bằng tay

                                    cell.Attributes["Value"].Value = "VB6";
                                }
                            }

                            string cellOld = "";
                            string cellOldValue = "";
                            // số lần phải bắt đầu tính + thêm dòng các phụ lục do sheet mã mã cũ và mã mã mới chỉ số cột sai khác nhau
                            string cell_id_new = cell.Attributes["CellID"].Value;

                            // cellOld is the lookup key for arrMap_new_old. Cells whose row
                            // exceeds fix_row_number_plus have the rows added by earlier dynamic
                            // tables subtracted. With numrow_move 0 and fix_row_number 3, "C_20"
                            // becomes "C_17" when 17 is above fix_row_number_plus, otherwise it
                            // stays "C_20". IDs without "_" leave cellOld empty.
                            if (cell_id_new.IndexOf("_") > -1)
                            {
                                if (ConvertHelpers.ConvertToInt(cell_id_new.Split('_')[1], 0) + numrow_move - fix_row_number > fix_row_number_plus)
                                {
                                    cellOld = cell_id_new.Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(cell_id_new.Split('_')[1], 0) + numrow_move - fix_row_number).ToString();
                                }
                                else
                                {
                                    cellOld = cell_id_new.Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(cell_id_new.Split('_')[1], 0) + numrow_move).ToString();
                                }
                            }


                            // An absent key leaves cellOldValue null.
                            arrMap_new_old.TryGetValue(cellOld, out cellOldValue);
                            // Mapped cell: the old static cell is located through its CELL_OLD ID
                            // instead of the new cell's own ID.
                            if (!HTKKFormater.isNullString(cellOldValue))
                            {
                                for (int indexArrFixRow = 0; indexArrFixRow < arrFix_row.Count; indexArrFixRow++)
                                {
                                    string fxRow_cell_id = arrFix_row[indexArrFixRow].Attributes["CellID"].Value.ToString();
                                    // Both sides are brought to one frame before comparing: the
                                    // old cell's row plus numrow_move against the CELL_OLD row
                                    // minus numrow_move plus fix_row_number. With numrow_move 2
                                    // and fix_row_number 0, CELL_OLD "D_10" gives "D_8", which
                                    // matches old cell "D_6".
                                    string fxRow_id = fxRow_cell_id.Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(fxRow_cell_id.Split('_')[1], 0) + numrow_move).ToString();

                                    string[] numrow_move1 = cellOldValue.Split('_');
                                    string numrow_move11 = numrow_move1[0] + "_" + (ConvertHelpers.ConvertToInt(numrow_move1[1], 0) - numrow_move + fix_row_number).ToString();
                                    if (numrow_move11 == fxRow_id)
                                    {
                                        string new_value = (arrFix_row[indexArrFixRow].Attributes["Value"].Value);
                                        // For this DataFile only, a value holding "{key}" is
                                        // replaced by the CoQuanThueQuanLy entry for the text
                                        // after the first "{" with "}" removed.
                                        if (new_value.IndexOf("{") > -1 && DataFile == "01_1_BC26_AC")
                                        {
                                            string key_chuyen_doi = new_value.Split('{')[1].Replace("}", "");
                                            new_value = HTKKWinDictionaryDiaDanh.CoQuanThueQuanLy[key_chuyen_doi];
                                        }

                                        // A " - " found after the first character keeps only the
                                        // text after its first occurrence, so "12 - Name" becomes
                                        // "Name". A " - " at index 0 is left alone.
                                        if (new_value.IndexOf(" - ") > 0) new_value = new_value.Substring(new_value.IndexOf(" - ") + 3);

                                        // Runs of nine spaces are treated as separators. With two
                                        // or more runs (more than two parts), only the text before
                                        // the first run is kept; a single run leaves the value
                                        // unchanged.
                                        if (new_value.IndexOf("         ") > -1)
                                        {
                                            if (Regex.Split(new_value, "         ").Length > 2)
                                            {
                                                new_value = Regex.Split(new_value, "         ")[0];
                                            }
                                        }
                                        // The break means the first old cell matching the ID
                                        // supplies the value, and later cells with the same ID are
                                        // ignored.
                                        cell.Attributes["Value"].Value = new_value;
                                        break;
                                    }
                                }

                            }
                            else
                            {
                                // Unmapped cell: the old cell's row plus numrow_move must equal
                                // the new CellID, so with numrow_move 0 the IDs must be identical.
                                // Only the " - " rule is applied on this path.
                                for (int indexArrFixRow = 0; indexArrFixRow < arrFix_row.Count; indexArrFixRow++)
                                {
                                    string fxRow_cell_id = arrFix_row[indexArrFixRow].Attributes["CellID"].Value.ToString();
                                    string fxRow_id = fxRow_cell_id.Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(fxRow_cell_id.Split('_')[1], 0) + numrow_move).ToString();
                                    if (cell.Attributes["CellID"].Value == fxRow_id)
                                    {
                                        string new_value = (arrFix_row[indexArrFixRow].Attributes["Value"].Value);

                                        if (new_value.IndexOf(" - ") > 0) new_value = new_value.Substring(new_value.IndexOf(" - ") + 3);
                                        cell.Attributes["Value"].Value = new_value;
                                        break;
                                    }
                                }
                            }
                            #endregion

                        }
                    }
                    else // copy dữ liệu những phụ lục có Dynamic khác 0 VD: Phụ lục kém động
                    {
                        #region Xử lý bảng động

                        // Dynamic section: DataRow comes from the template's
                        // DataLocationTemplateRowStart, RowInfo holds the row template, and
                        // Header, when present, changes how old rows are matched and counted
                        // below.
                        XmlNode node_location = null;
                        XmlNode node_header = null;
                        int DataRow = 0;

                        // Only the DataLocationTemplateRowStart entry under Location is read;
                        // without one DataRow stays 0.
                        foreach (XmlNode info in NewSection.ChildNodes)
                        {
                            if (info.Name == "Location")
                            {
                                foreach (XmlNode node_info in info.ChildNodes)
                                {
                                    if (node_info.Name == "DataLocationTemplateRowStart")
                                        DataRow = ConvertHelpers.ConvertToInt(node_info.InnerText, 0);
                                }
                            }
                            if (info.Name == "RowInfo")
                                node_location = info;
                            if (info.Name == "Header")
                                node_header = info;

                        }

                        // The first template cell is used to find the old table: the Header's
                        // first cell when there is a Header, otherwise the first RowInfo cell,
                        // whose CellID is a column only.
                        XmlNode node_first_cell = null;
                        if (node_header != null)
                            node_first_cell = node_header.FirstChild;
                        else
                            node_first_cell = node_location.FirstChild;

                        XmlNode node_snapToken = null;
                        // Each old section is checked against the cells of its first child row.
                        // The break only leaves the inner loop, so when several sections match,
                        // the last one in document order is used.
                        foreach (XmlNode OldSection in OldSections)
                        {
                            XmlNode cells_header = null;
                            if (OldSection.HasChildNodes)
                                cells_header = OldSection.FirstChild;
                            if (cells_header != null && cells_header.HasChildNodes)
                            {
                                foreach (XmlNode cell in cells_header.ChildNodes)
                                {
                                    if (node_header != null)
                                    {
                                        if (cell.Attributes["CellID"].Value == node_first_cell.Attributes["CellID"].Value)
                                        {
                                            node_snapToken = cells_header.ParentNode;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // Example: RowInfo's first cell "B", DataRow 12 and
                                        // numrow_move 2 look for an old first-row cell "B_10".
                                        string cell_id_new = node_first_cell.Attributes["CellID"].Value.ToString() + "_" + (DataRow - numrow_move).ToString();
                                        if (cell.Attributes["CellID"].Value == cell_id_new)
                                        {
                                            node_snapToken = cells_header.ParentNode;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // fix nguyen nhân phụ lục lấy sai dũ liệu so với VB6
                        XmlNodeList rows = null;
                        // No matching old table, or one without rows, leaves this template section
                        // exactly as loaded.
                        if (node_snapToken != null && node_snapToken.HasChildNodes) rows = node_snapToken.ChildNodes;
                        else
                        {
                            continue;
                        }

                        // fix_row_numbersss counts data rows written into the clones of this
                        // section and is not reset per clone. last_row holds the highest old row
                        // number consumed so far, which lets each clone resume after the rows the
                        // previous one used.
                        int fix_row_numbersss = 0;
                        int last_row = 0;
                        List<XmlNode> newRow = new List<XmlNode>();

                        // All clones are created in this first pass before any is filled, so a
                        // clone can reposition the one after it.
                        foreach (XmlNode row in rows)
                        {
                            // A row adds one clone of the template section in these cases: the
                            // appendix id is in MaMauTiepNhanHSXuatRa and the row's last cell has
                            // Value "x" or PageBreak "1", or the id is not listed and the section
                            // has a Header.
                            if (!((row.LastChild.Attributes["Value"].Value != "x" || MaMauTiepNhanHSXuatRa.IndexOf(Phu_luc_id) <= -1) && (row.LastChild.Attributes["PageBreak"] == null || !(row.LastChild.Attributes["PageBreak"].Value == "1") || MaMauTiepNhanHSXuatRa.IndexOf(Phu_luc_id) <= -1) && (node_header == null || MaMauTiepNhanHSXuatRa.IndexOf(Phu_luc_id) != -1)))
                            {
                                so_tb_ltt++;
                                XmlNode xkkk = NewSection.Clone();
                                newRow.Add(xkkk);
                            }
                        }

                        // A header table with no qualifying rows ends the whole conversion with an
                        // error entry before anything is saved.
                        if ((node_header != null) && (newRow.Count == 0)) // Mùi cấu hình sai Tờ khai TNDN TT130
                        {
                            listFileError += fileName.PadRight(50, ' ') + "Không có nhà máy thủy điện.";
                            return;
                        }

                        // Without clones, the else branch below writes all old rows into this one
                        // section instead.
                        if (newRow.Count > 0)
                        {
                            // Each clone is filled in turn. A counted row copies its values into
                            // the clone's Header, and the second counted row closes the clone and
                            // prepares the position of the next one.
                            for (int i = 0; i < newRow.Count; i++)
                            {
                                // DataRow, node_location and node_header are re-read from the
                                // clone. Header writes below therefore go into the clone, and the
                                // last clone's DataRow is the one used for shifting afterwards.
                                foreach (XmlNode info in newRow[i].ChildNodes)
                                {
                                    if (info.Name == "Location")
                                    {
                                        foreach (XmlNode node_info in info.ChildNodes)
                                        {
                                            if (node_info.Name == "DataLocationTemplateRowStart")
                                                DataRow = ConvertHelpers.ConvertToInt(node_info.InnerText, 0);
                                        }
                                    }
                                    if (info.Name == "RowInfo")
                                        node_location = info;
                                    if (info.Name == "Header")
                                        node_header = info;

                                }

                                // phu luc kem dong
                                int STT = 0;
                                string dnh = "";
                                string dd = "";

                                // rows is the same old node list for every clone; only last_row
                                // keeps clones from reading the same rows twice.
                                foreach (XmlNode row in rows)
                                {
                                    // dd is the row part of the first cell's CellID. Rows whose
                                    // number does not exceed last_row are skipped, and
                                    // fix_row_number_plus follows the latest row handled.
                                    dd = row.FirstChild.Attributes["CellID"].Value.ToString().Split('_')[1];
                                    if (ConvertHelpers.ConvertToInt(dd, 0) > last_row)
                                    {
                                        last_row = ConvertHelpers.ConvertToInt(dd, 0);
                                        fix_row_number_plus = last_row;
                                        // Same test as the counting pass, except that for an id
                                        // not in the list every row with cells counts, whether or
                                        // not there is a Header.
                                        if (!((row.LastChild.Attributes["Value"].Value != "x" || MaMauTiepNhanHSXuatRa.IndexOf(Phu_luc_id) <= -1) && (row.LastChild.Attributes["PageBreak"] == null || !(row.LastChild.Attributes["PageBreak"].Value == "1") || MaMauTiepNhanHSXuatRa.IndexOf(Phu_luc_id) <= -1) && (MaMauTiepNhanHSXuatRa.IndexOf(Phu_luc_id) != -1 || !row.HasChildNodes)))
                                        {

                                            STT++;
                                            // Each old cell is matched to the clone's header cell
                                            // with the same column and the old row plus
                                            // fix_row_numbersss. Every match gets the value
                                            // cleaned by the " - " and nine-space rules, so with
                                            // fix_row_numbersss 3, old "C_8" fills header cell
                                            // "C_11".
                                            if (node_header != null)
                                            foreach (XmlNode cell in row.ChildNodes)
                                            {
                                                string cell_id_new = "";
                                                foreach (XmlNode cells_header in node_header.ChildNodes)
                                                {
                                                    //Fixed: Bug nhầm cột trên Mẫu 04-2/KK-TNCN
                                                    cell_id_new = cell.Attributes["CellID"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(cell.Attributes["CellID"].Value.ToString().Split('_')[1], 0) + fix_row_numbersss).ToString();
                                                    //Fixed: Bug nhầm cột trên Mẫu 04-2/KK-TNCN
                                                    if (cells_header.Attributes["CellID"].Value.ToString() == cell_id_new)
                                                    {
                                                        string new_value = (cell.Attributes["Value"].Value);
                                                        if (new_value.IndexOf(" - ") > 0) new_value = new_value.Substring(new_value.IndexOf(" - ") + 3);
                                                        if (new_value.IndexOf("         ") > -1)
                                                        {
                                                            if (Regex.Split(new_value, "         ").Length > 2)
                                                            {
                                                                new_value = Regex.Split(new_value, "         ")[0];
                                                            }
                                                        }
                                                        cells_header.Attributes["Value"].Value = new_value;
                                                    }
                                                }
                                            }

                                            // Tờ khai TNDN TT 130 có 2 bảng kê cúng liên kết với nhau
                                            if (STT == 2)
                                            {
                                                // On the second counted row the next clone, if there
                                                // is one, is moved below the rows written so far.
                                                // Each start row in its Location grows by 3 +
                                                // fix_row_numbersss + fix_row_number, so 12 with 4
                                                // and 0 becomes 19.
                                                if (i < newRow.Count - 1)
                                                {
                                                    XmlNode newsection = newRow[i + 1];
                                                    XmlNode newnode_location = null;
                                                    XmlNode newnode_snapToken = null;
                                                    XmlNode newnode_header = null;
                                                    XmlNode newnode_snapToken1 = null;
                                                    XmlNode newnode_header1 = null;
                                                    foreach (XmlNode info in newsection.ChildNodes)
                                                    {
                                                        if (info.Name == "Location")
                                                        {
                                                            foreach (XmlNode node_info in info.ChildNodes)
                                                            {
                                                                if (node_info.Name == "TableTemplateRowStart")
                                                                    newnode_location = node_info;
                                                                if (node_info.Name == "TableReportRowStart")
                                                                    newnode_snapToken = node_info;
                                                                if (node_info.Name == "DataLocationTemplateRowStart")
                                                                    newnode_header = node_info;
                                                                if (node_info.Name == "DataLocationReportRowStart")
                                                                    newnode_snapToken1 = node_info;
                                                            }
                                                        }
                                                        if (info.Name == "RowInfo")
                                                            node_location = info;
                                                        if (info.Name == "Header")
                                                            newnode_header1 = info;

                                                    }
                                                    // Each of the four start rows moves only when the
                                                    // clone's Location contains it; absent ones keep
                                                    // their template values.
                                                    if (newnode_location != null)
                                                        newnode_location.InnerText = (3 + fix_row_numbersss + fix_row_number + ConvertHelpers.ConvertToInt(newnode_location.InnerText, 0)).ToString();//cong them so dong cua oke
                                                    if (newnode_snapToken != null)
                                                        newnode_snapToken.InnerText = (3 + fix_row_numbersss + fix_row_number + ConvertHelpers.ConvertToInt(newnode_snapToken.InnerText, 0)).ToString();
                                                    if (newnode_header != null)
                                                        newnode_header.InnerText = (3 + fix_row_numbersss + fix_row_number + ConvertHelpers.ConvertToInt(newnode_header.InnerText, 0)).ToString();
                                                    if (newnode_snapToken1 != null)
                                                        newnode_snapToken1.InnerText = (3 + fix_row_numbersss + fix_row_number + ConvertHelpers.ConvertToInt(newnode_snapToken1.InnerText, 0)).ToString();

                                                    string col_id = "";
                                                    // The next clone's header cells are all put on the
                                                    // row just above its new
                                                    // DataLocationTemplateRowStart (18 in the example).
                                                    // They then take the values of this row's cells
                                                    // whose row plus fix_row_numbersss lands on that
                                                    // row.
                                                    if (newnode_header1 != null)
                                                    {
                                                        foreach (XmlNode cells_header1 in newnode_header1.ChildNodes)
                                                        {
                                                            col_id = cells_header1.Attributes["CellID"].Value.ToString().Split('_')[0];
                                                            cells_header1.Attributes["CellID"].Value = col_id + "_" + (ConvertHelpers.ConvertToInt(newnode_header.InnerText, 0) - 1).ToString();
                                                        }

                                                        foreach (XmlNode cell in row.ChildNodes)
                                                        {
                                                            foreach (XmlNode cells_header1 in newnode_header1.ChildNodes)
                                                            {
                                                                string cell_id_new = cell.Attributes["CellID"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(cell.Attributes["CellID"].Value.ToString().Split('_')[1], 0) + fix_row_numbersss).ToString();
                                                                if (cells_header1.Attributes["CellID"].Value.ToString() == cell_id_new)
                                                                {
                                                                    cells_header1.Attributes["Value"].Value = cell.Attributes["Value"].Value;
                                                                }
                                                            }
                                                        }
                                                    }

                                                    // TableSTTLocation moves to that same row and
                                                    // TableReportSTTLocation to one below
                                                    // TableReportRowStart. Both attributes,
                                                    // TableReportRowStart and
                                                    // DataLocationTemplateRowStart must exist here, or
                                                    // the catch reports a conversion error.
                                                    col_id = newsection.Attributes["TableSTTLocation"].Value.ToString().Split('_')[0];
                                                    newsection.Attributes["TableSTTLocation"].Value = col_id + "_" + (ConvertHelpers.ConvertToInt(newnode_header.InnerText, 0) - 1).ToString();
                                                    col_id = newsection.Attributes["TableReportSTTLocation"].Value.ToString().Split('_')[0];
                                                    newsection.Attributes["TableReportSTTLocation"].Value = col_id + "_" + (int.Parse(newnode_snapToken.InnerText) + 1).ToString();

                                                }
                                                // Resetting STT and leaving the row loop finishes
                                                // this clone; the next clone resumes after last_row.
                                                STT = 0;
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            // Any other row is a data row. Its cell values, after
                                            // the nine-space rule, are joined with "###" into one
                                            // text, so "A", "10", "B" give "A###10###B".
                                            if (!(STT == 2))
                                            {
                                                // Sửa bug Mẫu 01-4/KK-TNCN bỏ qua những dòng cuối cùng nếu loại dòng là có ND55
                                                dnh = "";
                                                string firt_cell2 = row.FirstChild.Attributes["CellID"].Value.Split('_')[1];
                                                string firt_cell1 = node_header != null ? node_header.FirstChild.Attributes["CellID"].Value.Split('_')[1] : "";
                                                foreach (XmlNode cell in row.ChildNodes)
                                                {
                                                    string new_value = (cell.Attributes["Value"].Value);
                                                    if (new_value.IndexOf("         ") > -1)
                                                    {
                                                        if (Regex.Split(new_value, "         ").Length > 2)
                                                        {
                                                            new_value = Regex.Split(new_value, "         ")[0];
                                                        }
                                                    }
                                                    dnh += new_value + "###";
                                                }

                                                // Each data row raises fix_row_numbersss by one, and
                                                // later header matching looks that many rows further
                                                // down.
                                                fix_row_numbersss = fix_row_numbersss + 1;
                                                dnh = dnh.Substring(0, dnh.LastIndexOf("###"));
                                                // The joined text goes into the clone's last child,
                                                // which is then copied after itself. The next data
                                                // row overwrites that copy, so each row keeps its
                                                // own node and one spare copy trails at the end.
                                                XmlNode lastrows = newRow[i].LastChild;
                                                lastrows.InnerText = dnh;
                                                if (lastrows.Attributes["RowDisplay"] != null)
                                                    lastrows.Attributes["RowDisplay"].Value = "1";
                                                // The copy carries RowDisplay "1" whenever the
                                                // attribute exists, so every written row shows.
                                                XmlNode newp_node = lastrows.Clone();
                                                newRow[i].InsertAfter(newp_node, lastrows);
                                            }
                                        }

                                    }
                                }

                                // Removes the spare trailing copy. Because fix_row_numbersss is
                                // shared by all clones of this section, this also runs for a later
                                // clone once an earlier clone has added rows.
                                if (fix_row_numbersss > 0) newRow[i].RemoveChild(newRow[i].LastChild);
                            }


                            // nếu thêm dòng trong sheet có công thức tính toán nhiều trong 1row tương đối phức tạp
                            //vd: 03 - BCTH_TT130_2013
                            if (so_tb_ltt == 0)
                                fix_row_number = fix_row_number + fix_row_numbersss - 1;
                            else
                                fix_row_number = fix_row_number + so_tb_ltt * 2 + fix_row_numbersss - 1 - 2;

                            // sửa bug detail mmap old new lỗi bởi 1/2
                            // nếu đây là tờ khai kém động hoặc ...fix luôn
                            foreach (XmlNode New in NewSection.ParentNode.ChildNodes)
                            {
                                // fix_row_number has just grown by the rows this section added:
                                // fix_row_numbersss - 1 when so_tb_ltt is 0, otherwise so_tb_ltt *
                                // 2 + fix_row_numbersss - 3, so so_tb_ltt 2 and 5 rows give 6. The
                                // shift below covers Header and Cells entries in the sections now
                                // under the parent, this one included but not the detached clones.
                                foreach (XmlNode nd in New.ChildNodes)
                                {
                                    if (nd.Name == "Header" || nd.Name == "Cells")
                                    {
                                        foreach (XmlNode cn in nd.ChildNodes)
                                        {
                                            string hang = cn.Attributes["CellID"].Value.ToString().Split('_')[1];
                                            // Only entries whose row number exceeds DataRow -
                                            // fix_row_number move. With DataRow 15 and
                                            // fix_row_number 6, rows above 9 move, and "D_12"
                                            // becomes "D_18".
                                            if (DataRow - fix_row_number < ConvertHelpers.ConvertToInt(hang, 0))
                                            {
                                                // CellID and CellID2 must both exist here; CellID3,
                                                // ChildCell, SelectedValue and ParentCell are
                                                // shifted only when present.
                                                cn.Attributes["CellID"].Value = cn.Attributes["CellID"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(cn.Attributes["CellID"].Value.ToString().Split('_')[1], 0) + fix_row_number).ToString();
                                                cn.Attributes["CellID2"].Value = cn.Attributes["CellID2"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(cn.Attributes["CellID2"].Value.ToString().Split('_')[1], 0) + fix_row_number).ToString();
                                                if (cn.Attributes["CellID3"] != null)
                                                    cn.Attributes["CellID3"].Value = cn.Attributes["CellID3"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(cn.Attributes["CellID3"].Value.ToString().Split('_')[1], 0) + fix_row_number).ToString();
                                                if (cn.Attributes["ChildCell"] != null)
                                                    cn.Attributes["ChildCell"].Value = cn.Attributes["ChildCell"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(cn.Attributes["ChildCell"].Value.ToString().Split('_')[1], 0) + fix_row_number).ToString();
                                                if (cn.Attributes["SelectedValue"] != null)
                                                    cn.Attributes["SelectedValue"].Value = cn.Attributes["SelectedValue"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(cn.Attributes["SelectedValue"].Value.ToString().Split('_')[1], 0) + fix_row_number).ToString();
                                                if (cn.Attributes["ParentCell"] != null)
                                                    cn.Attributes["ParentCell"].Value = cn.Attributes["ParentCell"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(cn.Attributes["ParentCell"].Value.ToString().Split('_')[1], 0) + fix_row_number).ToString();
                                                // The table's STT locations move once for every
                                                // qualifying Header cell, not once per table.
                                                if (nd.Name == "Header")
                                                {
                                                    string sap = "";
                                                    if (New.Attributes["TableSTTLocation"] != null)
                                                    {
                                                        sap = New.Attributes["TableSTTLocation"].Value.ToString().Split('_')[0];
                                                        New.Attributes["TableSTTLocation"].Value = sap + "_" + (ConvertHelpers.ConvertToInt(New.Attributes["TableSTTLocation"].Value.ToString().Split('_')[1], 0) + fix_row_number).ToString();
                                                    }
                                                    if (New.Attributes["TableReportSTTLocation"] != null)
                                                    {
                                                        New.Attributes["TableReportSTTLocation"].Value = sap + "_" + (int.Parse(New.Attributes["TableReportSTTLocation"].Value.ToString().Split('_')[1]) + fix_row_number).ToString();
                                                    }

                                                }

                                            }
                                        }
                                    }
                                }

                            }

                            // Clones are inserted right after the template section from last to
                            // first, so S c2, then S c1 c2, then S c0 c1 c2. The template section
                            // is removed afterwards.
                            int index = newRow.Count - 1;
                            while (index >= 0)
                            {
                                NewSection.ParentNode.InsertAfter(newRow[index], NewSection);
                                index--;
                            }
                            NewSection.ParentNode.RemoveChild(NewSection);

                        }
                        else
                        {
                            // Dynamic table without clones: all old rows become lines of this one
                            // section. fix_row_number is set, not added, to the old row count
                            // minus one, and fix_row_number_plus is raised to DataRow -
                            // fix_row_number when that is larger.
                            fix_row_number = rows.Count - 1;
                            if (fix_row_number_plus < DataRow - fix_row_number)
                                fix_row_number_plus = DataRow - fix_row_number;
                            // Each old row, even one without cells, produces one joined line in
                            // this section.
                            foreach (XmlNode row in rows)
                            {
                                string dnh = "";
                                // The section's second child supplies the column list. For each
                                // template column the first old cell in the row with that column
                                // is used, otherwise the column's own Value, otherwise an empty
                                // field.
                                XmlNodeList cn1 = NewSection.ChildNodes[1].ChildNodes;
                                if (cn1 != null)
                                {
                                    foreach (XmlNode cn in cn1)
                                    {
                                        bool flagError = false;
                                        // An old CellID needs "_" after at least one character,
                                        // and its column part is compared with the template
                                        // column's CellID.
                                        foreach (XmlNode cell in row)
                                        {
                                            //Fixed: Bug nhầm cột trên Mẫu 03-2/KK-TNCN 
                                            //Fixed: BUG (SAI LỆCH CỘT) XUẤT RA NGUỒN VB6 SANG - MẪU 03-6/KK-TNCN 
                                            if (cn.Attributes["CellID"] != null && cell.Attributes["CellID"] != null && cell.Attributes["CellID"].Value.IndexOf("_") > 0 && cn.Attributes["CellID"].Value == cell.Attributes["CellID"].Value.Split('_')[0])
                                            {
                                                // Values are cleaned with the " - " and nine-space
                                                // rules and have "###" removed so they cannot add
                                                // separators. Example: columns A, B, C, old cells
                                                // A_20 "X" and C_20 "1 - Y", and B's default "0"
                                                // give "X###0###Y".
                                                string new_value = (cell.Attributes["Value"].Value);
                                                if (new_value.IndexOf(" - ") > 0) new_value = new_value.Substring(new_value.IndexOf(" - ") + 3);

                                                if (new_value.IndexOf("         ") > -1)
                                                {
                                                    if (Regex.Split(new_value, "         ").Length > 2)
                                                    {
                                                        new_value = Regex.Split(new_value, "         ")[0];
                                                    }
                                                }
                                                dnh = dnh + new_value.Replace("###", "") + "###";
                                                flagError = true;
                                                break;
                                            }
                                        }

                                        if (!flagError)
                                        {
                                            // A default Value gets only the nine-space rule and
                                            // "###" removal. A column with no Value still adds an
                                            // empty field, so the field count always equals the
                                            // column count.
                                            if (cn.Attributes["Value"] != null)
                                            {
                                                string new_value = (cn.Attributes["Value"].Value);
                                                if (new_value.IndexOf("         ") > -1)
                                                {
                                                    if (Regex.Split(new_value, "         ").Length > 2)
                                                    {
                                                        new_value = Regex.Split(new_value, "         ")[0];
                                                    }
                                                }
                                                dnh = dnh + new_value.Replace("###", "") + "###";
                                            }
                                            else
                                                dnh += "###";
                                        }
                                    }

                                    // As in the cloned case, the last child receives the joined
                                    // row and is copied after itself; the spare copy left after
                                    // the final row is removed after the loop.
                                    dnh = dnh.Substring(0, dnh.LastIndexOf("###"));
                                    XmlNode lastrow = NewSection.LastChild;
                                    lastrow.InnerText = dnh;
                                    XmlNode newp_node = lastrow.Clone();
                                    NewSection.InsertAfter(newp_node, lastrow);
                                }

                            }
                            // Xoa node row info
                            NewSection.RemoveChild(NewSection.LastChild);


                            // nếu dùng chung code này cho phụ lục khác thì thêm số dòng vào header luôn cho đủ
                            // rồi thiết kế lại code code 2 cái header dòng khác nhau
                            foreach (XmlNode New in NewSection.ParentNode.ChildNodes)
                            {
                                // Other sections are moved down by fix_row_number. A Location is
                                // shifted only when its DataLocationTemplateRowStart exceeds
                                // DataRow, so this section keeps its own start row.
                                foreach (XmlNode nd in New.ChildNodes)
                                {
                                    if (nd.Name == "Location")
                                        if (nd.SelectNodes("DataLocationTemplateRowStart")[0] != null && ConvertHelpers.ConvertToInt(nd.SelectNodes("DataLocationTemplateRowStart")[0].InnerText, 0) > DataRow)
                                        {
                                            // Every Location value that converts to a positive
                                            // number is increased, so 30 becomes 34 when
                                            // fix_row_number is 4; zero or non-numeric entries are
                                            // kept.
                                            foreach (XmlNode info in nd.ChildNodes)
                                            {

                                                if (ConvertHelpers.ConvertToInt(info.InnerXml, 0) > 0)  //Phu luc PL06_1/KK_NTTTNCN chuyển đổi được
                                                    info.InnerXml = (ConvertHelpers.ConvertToInt(info.InnerXml, 0) + fix_row_number).ToString();
                                            }
                                        }
                                    if (nd.Name == "Header" || nd.Name == "Cells")
                                    {
                                        foreach (XmlNode cn in nd.ChildNodes)
                                        {
                                            if (cn.Attributes["CellID"] != null && cn.Attributes["CellID"].Value.IndexOf("_") > -1)
                                            {
                                                string hang = cn.Attributes["CellID"].Value.ToString().Split('_')[1];
                                                // Only cells whose row is strictly greater than
                                                // DataRow are shifted by fix_row_number, each
                                                // attribute only when present.
                                                if (DataRow < ConvertHelpers.ConvertToInt(hang, 0))
                                                {
                                                    if (cn.Attributes["CellID"] != null && cn.Attributes["CellID"].Value.IndexOf("_") > -1)
                                                        cn.Attributes["CellID"].Value = cn.Attributes["CellID"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(cn.Attributes["CellID"].Value.ToString().Split('_')[1], 0) + fix_row_number).ToString();
                                                    if (cn.Attributes["CellID2"] != null && cn.Attributes["CellID2"].Value.IndexOf("_") > -1)
                                                        cn.Attributes["CellID2"].Value = cn.Attributes["CellID2"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(cn.Attributes["CellID2"].Value.ToString().Split('_')[1], 0) + fix_row_number).ToString();
                                                    if (cn.Attributes["CellID3"] != null)
                                                        cn.Attributes["CellID3"].Value = cn.Attributes["CellID3"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(cn.Attributes["CellID3"].Value.ToString().Split('_')[1], 0) + fix_row_number).ToString();
                                                    if (cn.Attributes["ChildCell"] != null)
                                                        cn.Attributes["ChildCell"].Value = cn.Attributes["ChildCell"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(cn.Attributes["ChildCell"].Value.ToString().Split('_')[1], 0) + fix_row_number).ToString();
                                                    if (cn.Attributes["SelectedValue"] != null)
                                                        cn.Attributes["SelectedValue"].Value = cn.Attributes["SelectedValue"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(cn.Attributes["SelectedValue"].Value.ToString().Split('_')[1], 0) + fix_row_number).ToString();
                                                    if (cn.Attributes["ParentCell"] != null)
                                                        cn.Attributes["ParentCell"].Value = cn.Attributes["ParentCell"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(cn.Attributes["ParentCell"].Value.ToString().Split('_')[1], 0) + fix_row_number).ToString();
                                                    // For a Header cell both STT locations are shifted.
                                                    // Both attributes must exist on the section here,
                                                    // and as above the shift repeats once per qualifying
                                                    // header cell.
                                                    if (nd.Name == "Header")
                                                    {
                                                        string sap = "";
                                                        sap = New.Attributes["TableSTTLocation"].Value.ToString().Split('_')[0];
                                                        New.Attributes["TableSTTLocation"].Value = sap + "_" + (ConvertHelpers.ConvertToInt(New.Attributes["TableSTTLocation"].Value.ToString().Split('_')[1], 0) + fix_row_number).ToString();
                                                        New.Attributes["TableReportSTTLocation"].Value = sap + "_" + (int.Parse(New.Attributes["TableReportSTTLocation"].Value.ToString().Split('_')[1]) + fix_row_number).ToString();


                                                    }

                                                }
                                            }
                                        }
                                    }

                                }

                            }


                        }
                        #endregion

                    }

                }

                // --- Lưu file vào thư mục Data ---

                xml_temp.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);
                // The root first gets the running application's version. The default output name
                // is the old name with DataFileOld replaced by DataFile, plus "_" and the version,
                // so "AB_Q1_2013" with DataFile "AB2" and version "201" gives
                // "AB2_Q1_2013_201.xml". The rules below may replace this path.
                pathdataFileNew = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + strfilename.Replace(DataFileOld, DataFile) + "_" + Phu_luc_version.Replace(".", "") + ".xml";
                // Appendix ids found in this list as substrings, or equal to 35, 60 or 61, get a
                // different sheet part in the name.
                if ("66;10;67;18;09;65;68;13;14;62;38".IndexOf(Phu_luc_id) > -1 || Phu_luc_id == "35" || Phu_luc_id == "60" || Phu_luc_id == "61")//sua loi file loay có Q, file convert lai ko co
                {
                    // For ids in this subset the sheet part is dropped and the name becomes
                    // DataFile_version.xml.
                    if ("66;67;09;10;60;61;G2;".IndexOf(Phu_luc_id) > -1) // trừ 2 cái này thì mới đổi

                        pathdataFileNew = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + DataFile + "_" + Phu_luc_version.Replace(".", "") + ".xml";
                    else
                    {
                        // Otherwise the text after "DataFile_" in the path changes: a leading "T"
                        // is removed, and anything else gets a "Q" in front. So "AB_T1_201.xml"
                        // becomes "AB_1_201.xml", and "AB_1_201.xml" becomes "AB_Q1_201.xml".
                        string sheetnew_id = pathdataFileNew.Substring(pathdataFileNew.IndexOf(DataFile));
                        sheetnew_id = sheetnew_id.Replace(DataFile + "_", "");
                        if (sheetnew_id.StartsWith("T"))
                        {
                            pathdataFileNew = pathdataFileNew.Replace(sheetnew_id, sheetnew_id.Substring(1));
                        }
                        else
                        {
                            pathdataFileNew = pathdataFileNew.Replace(sheetnew_id, "Q" + sheetnew_id);
                        }
                    }


                }


                //23-12-2013 in them vao vi tri

                if (Phu_luc_id == "63")
                {
                    // For appendix 63, a file name longer than 27 characters is rebuilt as its
                    // first 13 characters, then "CSM_", then the next 16 characters; anything
                    // after the 29th character is dropped.
                    string[] pls = pathdataFileNew.Split('\\');
                    string file_name = pls[pathdataFileNew.Split('\\').Length - 1];
                    int pos = file_name.Length;
                    if (pos > 27)
                    {
                        string lastname = file_name.Substring(0, 13) + "CSM_" + file_name.Substring(13, 16);
                        pathdataFileNew = pathdataFileNew.Replace(file_name, lastname);
                    }
                }

                // Add thêm các phụ lục quý, nếu tờ khai xuất ra là quý(HKK-XML HTKK)

                if ("A1,H1,A3,H3,A8,H8,A9,H9".Contains(Phu_luc_id))
                {
                    // For ids matched here with Contains, so any substring of the list, the name
                    // becomes the old name with "DataFileOld_" replaced by "DataFile_Q". This
                    // overrides every rule above.
                    pathdataFileNew = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + strfilename.Replace(DataFileOld + "_", DataFile + "_Q") + "_" + Phu_luc_version.Replace(".", "") + ".xml";
                }



                // XmlTextWriter creates or truncates the target file, and the using block closes
                // it before the method returns. The DATAFILES folder for the tax code must already
                // exist, otherwise the catch reports an error.
                using (XmlTextWriter sw = new XmlTextWriter(pathdataFileNew, System.Text.Encoding.UTF8))
                {
                    sw.Formatting = Formatting.Indented;
                    xml_temp.Save(sw);
                }

            }
            catch (Exception ex)
            {
                // Any exception, such as a malformed old file or an absent attribute, becomes the
                // single conversion-error entry. When it occurs before the save, no output file is
                // written.
                listFileError += fileName.PadRight(50, ' ') + "Lỗi chuyển đổi.";
                // The exception goes to HTKKFile.Log and the old path to LogRun, both under this
                // method's name.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                HTKKFile.LogRun(System.Reflection.MethodBase.GetCurrentMethod().Name, "Loi conver TK: " + pathDataFileOld);
            }
        }
    }
}
