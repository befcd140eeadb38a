/*
 * Loads a Sections XML file and converts between its nodes and the sheet model in both directions.
 * Reading goes GetStaticCells for Dynamic="0" sections and GetTables → ReadTable → SetLengths for
 * Dynamic="1" sections, which builds each table's location, header/footer cells, columns and
 * RowData rows. Then it derives the header, footer and fixed lengths from the cell rows. Writing
 * goes BindDataTableToTableNode (or InsertTableNode for a repeated table), which updates the
 * section's id, Location, header/footer cells via BindStaticCells, column CellIDs and RowData text
 * read by ReadRowValues. Positions in the file are 1-based and become 0-based only when a
 * SheetView is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Core;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// Một file Sections (mẫu InterfaceTemplates\Xml\&lt;DataFile&gt;_&lt;ver&gt;.xml hoặc file dữ liệu DataFiles\&lt;mst&gt;\*.xml):
    /// &lt;Sections Version&gt;
    ///   &lt;Section Dynamic="0"&gt;&lt;Cells&gt;&lt;Cell CellID="K_12" CellID2 ChildCell ParentCell SelectedValue Path Value Controltype DefaultValue Encode .../&gt;&lt;/Cells&gt;&lt;/Section&gt;
    ///   &lt;Section Dynamic="1" id TableName TablePath iColumnSTT CellTableSTT&gt;
    ///     &lt;Location&gt;&lt;TableTemplateRowStart/&gt;&lt;DataLocationTemplateRowStart/&gt;...&lt;/Location&gt;
    ///     &lt;Header&gt;&lt;Cell .../&gt;&lt;/Header&gt; &lt;RowInfo RowPath&gt;&lt;Cell CellID="C_21" .../&gt;&lt;/RowInfo&gt; &lt;Footer&gt;&lt;Cell .../&gt;&lt;/Footer&gt;
    ///     &lt;RowData RowDisplay="1"&gt;v1###v2###...&lt;/RowData&gt; (một phần tử cho mỗi dòng)
    ///   &lt;/Section&gt;
    /// &lt;/Sections&gt;
    /// Vị trí trong file là vị trí hiện tại trên sheet (1-based) lúc lưu.
    /// </summary>
    public class HTKKCMCXML
    {
        /// <summary>
        /// Joins a row's column values in RowData text; ReadRowValues replaces this sequence inside
        /// a value with a space so that ReadTable's split yields exactly one piece per column.
        /// </summary>
        public const string ROW_SEPARATOR = "###";

        /// <summary>
        /// Queried by GetStaticCells and GetTables; InsertTableNode imports template sections from
        /// other documents into it.
        /// </summary>
        public XmlDocument XDocument { get; set; }

        public HTKKCMCXML(string path)
        {
            XDocument = new XmlDocument();
            // With no resolver, external resources referenced by the file (DTDs, external
            // entities) are not fetched while loading.
            XDocument.XmlResolver = null;
            // The file is opened read-only and closed after Load; a missing or malformed file
            // throws out of the constructor, since nothing here catches it.
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                XDocument.Load(fs);
            }
        }

        /// <summary>
        /// Ghi dữ liệu bảng <paramref name="table"/> (đọc trên sheet) vào nút Section của bảng: id, Location,
        /// vị trí và giá trị ô phần đầu/cuối, vị trí cột RowInfo và các dòng RowData.
        /// <paramref name="rootTable"/> là bảng gốc cùng tên; không ghi dòng nào nếu bảng gốc không có dòng.
        /// </summary>
        public void BindDataTableToTableNode(SheetView sView, XmlNode section, HTKKCMCTableInfo table, HTKKCMCTableInfo rootTable)
        {
            // Any exception is logged and swallowed, so the section can be left partly updated,
            // for example with its old RowData removed and no new rows written.
            try
            {
                SetAttribute(section, "id", table.TableID);

                // A missing Location is created; SetChildText then only adds children for positive
                // positions, so unknown positions stay absent instead of being written as 0.
                XmlNode location = section.SelectSingleNode("Location");
                if (location == null)
                    location = section.AppendChild(section.OwnerDocument.CreateElement("Location"));
                SetChildText(location, "TableTemplateRowStart", table.Location.TableTemplateRowStart);
                SetChildText(location, "DataLocationTemplateRowStart", table.Location.DataLocationTemplateRowStart);
                SetChildText(location, "TableReportRowStart", table.Location.TableReportRowStart);
                SetChildText(location, "DataLocationReportRowStart", table.Location.DataLocationReportRowStart);

                // Header and Footer nodes are optional; BindStaticCells returns at once when the
                // node is missing.
                BindStaticCells(sView, section.SelectSingleNode("Header"), table.Header);
                BindStaticCells(sView, section.SelectSingleNode("Footer"), table.Footer);

                XmlNode rowInfo = section.SelectSingleNode("RowInfo");
                if (rowInfo != null)
                {
                    XmlNodeList cellNodes = rowInfo.SelectNodes("Cell");
                    // Column nodes and column infos are paired by position; extra items on either
                    // side are left as they are.
                    for (int j = 0; j < cellNodes.Count && j < table.RowsInfo.Cells.Count; j++)
                    {
                        HTKKCMCTableCellInfo cell = table.RowsInfo.Cells[j];
                        // The CellID takes the form that GetCellPosition parses, column letters
                        // then "_" then the current first data row, so a table moved on the sheet
                        // is saved with its new row.
                        if (cell.CellTemplate != null && cell.CellTemplate.ColIndex > 0 && table.Location.DataLocationTemplateRowStart > 0)
                            SetAttribute(cellNodes[j], "CellID", HTKKFile.ColumnIndexToLetters(cell.CellTemplate.ColIndex) + "_" + table.Location.DataLocationTemplateRowStart);
                        if (cell.CellReport != null && cell.CellReport.ColIndex > 0 && table.Location.DataLocationReportRowStart > 0)
                            SetAttribute(cellNodes[j], "CellID2", HTKKFile.ColumnIndexToLetters(cell.CellReport.ColIndex) + "_" + table.Location.DataLocationReportRowStart);
                    }
                }

                // Thay các dòng cũ bằng dữ liệu hiện tại
                XmlNodeList oldRows = section.SelectNodes("RowData");
                // The insertion point is taken before the old rows are removed, so new rows land
                // where the old ones were, before whatever followed the last RowData; with no
                // following sibling they are appended.
                XmlNode insertBefore = oldRows.Count > 0 ? oldRows[oldRows.Count - 1].NextSibling : null;
                foreach (XmlNode oldRow in oldRows)
                    section.RemoveChild(oldRow);
                // Old rows are already gone at this point, so an empty root table or a table with
                // no columns leaves the section without RowData; ReadTable then builds one default
                // row on reload.
                if (rootTable == null || rootTable.RowsValues.Count <= 0 || table.RowsInfo.Cells.Count == 0)
                    return;

                // One RowData per entry of RowsValues; the count comes from the table, the values
                // mostly from the sheet.
                for (int i = 0; i < table.RowsValues.Count; i++)
                {
                    List<string> values = ReadRowValues(sView, table, i);
                    XmlElement rowData = section.OwnerDocument.CreateElement("RowData");
                    // An empty RowDisplay is saved as "1", matching ReadTable's default for a
                    // missing attribute.
                    rowData.SetAttribute("RowDisplay", string.IsNullOrEmpty(table.RowsValues[i].RowDisplay) ? "1" : table.RowsValues[i].RowDisplay);
                    rowData.InnerText = string.Join(ROW_SEPARATOR, values.ToArray());
                    if (insertBefore != null) section.InsertBefore(rowData, insertBefore);
                    else section.AppendChild(rowData);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Thêm sau <paramref name="section"/> một Section mới (bản sao của Section mẫu <paramref name="templateSection"/>) chứa
        /// dữ liệu bảng <paramref name="table"/> (bảng lặp cùng TableName, khác id); section trỏ sang nút vừa thêm.
        /// </summary>
        public void InsertTableNode(SheetView sView, ref XmlNode section, XmlNode templateSection, HTKKCMCTableInfo table, HTKKCMCTableInfo rootTable)
        {
            // A node from another XmlDocument cannot be inserted directly, so it is deep-imported;
            // a node of this document is cloned so the template itself stays unchanged.
            XmlNode newSection = templateSection.OwnerDocument == XDocument
                ? templateSection.Clone()
                : XDocument.ImportNode(templateSection, true);
            // Filled before insertion; section must already have a parent, which receives the new
            // node.
            BindDataTableToTableNode(sView, newSection, table, rootTable);
            section.ParentNode.InsertAfter(newSection, section);
            // Moving the ref lets a caller insert a series of repeated tables one after another in
            // order.
            section = newSection;
        }

        // Giá trị dòng i của bảng đọc trên sheet; nếu bảng không nằm trên sheet thì lấy từ RowsValues.
        private static List<string> ReadRowValues(SheetView sView, HTKKCMCTableInfo table, int i)
        {
            List<string> values = new List<string>();
            // Converts to a 0-based sheet row: with a data start of 15, row i=2 is sheet index 16,
            // the 17th row on the sheet.
            int row = table.Location.DataLocationTemplateRowStart + i - 1;
            for (int j = 0; j < table.RowsInfo.Cells.Count; j++)
            {
                HTKKCMCTableCellInfo cell = table.RowsInfo.Cells[j];
                string value = null;
                // The sheet is read only when the view exists and both row and column fall inside
                // it; otherwise the stored RowValue is used, and a column missing from it gives
                // "".
                if (sView != null && row >= 0 && cell.CellTemplate != null && cell.CellTemplate.ColIndex > 0
                    && row < sView.RowCount && cell.CellTemplate.ColIndex <= sView.ColumnCount)
                    value = ConvertHelpers.ConvertCellValueToText(sView, row, cell.CellTemplate.ColIndex - 1);
                else if (j < table.RowsValues[i].RowValue.Count)
                    value = table.RowsValues[i].RowValue[j];
                // Null becomes "" and any embedded separator becomes a space, keeping the column
                // count stable on the next read.
                values.Add((value ?? "").Replace(ROW_SEPARATOR, " "));
            }
            return values;
        }

        // Cập nhật vị trí và giá trị các ô Header/Footer (ghép theo thứ tự, hoặc theo Path nếu số ô khác nhau).
        private static void BindStaticCells(SheetView sView, XmlNode parent, HTKKCMCStaticOfTable part)
        {
            if (parent == null || part == null) return;
            XmlNodeList cellNodes = parent.SelectNodes("Cell");
            // Cells are matched by index when both counts agree; otherwise by the node's Path
            // attribute, and nodes with no Path or no matching cell are skipped.
            bool byIndex = cellNodes.Count == part.StaticCells.Count;
            for (int k = 0; k < cellNodes.Count; k++)
            {
                HTKKCMCCellInfo cell = null;
                if (byIndex) cell = part.StaticCells[k];
                else
                {
                    string path = GetAttribute(cellNodes[k], "Path");
                    if (!string.IsNullOrEmpty(path)) cell = part.StaticCells.Find(c => c.Path == path);
                }
                // Cells without a template column leave their node untouched.
                if (cell == null || cell.CellTemplate == null || cell.CellTemplate.ColIndex <= 0) continue;

                // Starts from the stored Value and replaces it with the sheet text, formatted by
                // control type, when the 1-based position falls inside the view.
                string value = cell.Value;
                int row = cell.CellTemplate.RowIndex - 1, col = cell.CellTemplate.ColIndex - 1;
                if (sView != null && row >= 0 && row < sView.RowCount && col < sView.ColumnCount)
                    value = ConvertHelpers.ConvertCellValueToTextWithControlType(sView, row, col, cell.Controltype);
                SetAttribute(cellNodes[k], "CellID", cell.CellTemplate.indexString);
                // CellID2 is written only when the report position has both a column and a row.
                if (cell.CellReport != null && cell.CellReport.ColIndex > 0 && cell.CellReport.RowIndex > 0)
                    SetAttribute(cellNodes[k], "CellID2", cell.CellReport.indexString);
                SetAttribute(cellNodes[k], "Value", value ?? "");
            }
        }

        private static void SetAttribute(XmlNode node, string name, string value)
        {
            // Creates the attribute when it is missing; a null value is stored as "".
            XmlAttribute attr = node.Attributes[name];
            if (attr == null)
            {
                attr = node.OwnerDocument.CreateAttribute(name);
                node.Attributes.Append(attr);
            }
            attr.Value = value ?? "";
        }

        private static void SetChildText(XmlNode parent, string name, int value)
        {
            XmlNode child = parent.SelectSingleNode(name);
            if (child == null)
            {
                // An existing child is always overwritten, even with 0, but a new child is created
                // only for a positive value.
                if (value <= 0) return;
                child = parent.AppendChild(parent.OwnerDocument.CreateElement(name));
            }
            child.InnerText = value.ToString();
        }

        #region Đọc file Sections

        /// <summary>Giá trị thuộc tính, hoặc defaultValue nếu không có/rỗng.</summary>
        public static string GetAttribute(XmlNode node, string name, string defaultValue = "")
        {
            // An empty attribute counts as missing, so ReadTable's GetAttribute(section, "id",
            // GetAttribute(section, "TableID")) falls back when id="" as well.
            if (node == null || node.Attributes == null || node.Attributes[name] == null) return defaultValue;
            string value = node.Attributes[name].Value;
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        /// <summary>Vị trí ô từ thuộc tính dạng "K_12" (hoặc chỉ chữ cột "K"); null nếu không có.</summary>
        public static HTKKCMCCellBasicInfo GetCellPosition(XmlNode node, string attribute)
        {
            string id = GetAttribute(node, attribute).Trim();
            if (id.Length == 0) return null;
            // Without "_" the whole text is taken as column letters and only ColIndex is set;
            // letters mapping to 0 or less give null.
            if (id.IndexOf('_') < 0)
            {
                int col = HTKKFile.ColumnLettersToIndex(id);
                return col > 0 ? new HTKKCMCCellBasicInfo { ColIndex = col } : null;
            }
            // pos[0] is the column and pos[1] the row; a CellID that ParseCellID rejects gives
            // null.
            int[] pos = HTKKCMCCellBasicInfo.ParseCellID(id);
            return pos == null ? null : new HTKKCMCCellBasicInfo { ColIndex = pos[0], RowIndex = pos[1] };
        }

        /// <summary>Chữ cột từ thuộc tính dạng "K_12" hoặc "K"; null nếu không có.</summary>
        public static string GetColumnLetters(XmlNode node, string attribute)
        {
            string id = GetAttribute(node, attribute).Trim();
            if (id.Length == 0) return null;
            // "K_12" gives "K"; "K" is returned whole.
            int idx = id.IndexOf('_');
            return idx < 0 ? id : id.Substring(0, idx);
        }

        /// <summary>
        /// Missing attributes become ""; Required is set only by the exact text "1".
        /// </summary>
        public static HTKKCMCValidate GetValidate(XmlNode node)
        {
            return new HTKKCMCValidate
            {
                MinValue = GetAttribute(node, "MinValue"),
                MaxValue = GetAttribute(node, "MaxValue"),
                MaxLen = GetAttribute(node, "MaxLen"),
                Bang = GetAttribute(node, "Bang"),
                LonHon = GetAttribute(node, "LonHon"),
                MessageID = GetAttribute(node, "MessageID"),
                TypeValidate = GetAttribute(node, "TypeValidate"),
                Required = GetAttribute(node, "Required") == "1"
            };
        }

        /// <summary>Các ô tĩnh của mọi Section Dynamic="0".</summary>
        public List<HTKKCMCCellInfo> GetStaticCells()
        {
            List<HTKKCMCCellInfo> cells = new List<HTKKCMCCellInfo>();
            // Only Section elements directly under the root Sections element with Dynamic='0' are
            // read, in document order; sections with any other Dynamic value are read by neither
            // this method nor GetTables.
            foreach (XmlNode section in XDocument.SelectNodes("/Sections/Section[@Dynamic='0']"))
                foreach (XmlNode node in section.SelectNodes("Cells/Cell"))
                    cells.Add(HTKKCMCCellInfo.FromXml(node));
            return cells;
        }

        /// <summary>Các bảng động (Section Dynamic="1") theo thứ tự trong file.</summary>
        public List<HTKKCMCTableInfo> GetTables()
        {
            List<HTKKCMCTableInfo> tables = new List<HTKKCMCTableInfo>();
            foreach (XmlNode section in XDocument.SelectNodes("/Sections/Section[@Dynamic='1']"))
                tables.Add(ReadTable(section));
            return tables;
        }

        private static HTKKCMCTableInfo ReadTable(XmlNode section)
        {
            HTKKCMCTableInfo table = new HTKKCMCTableInfo();
            // Prefers id, then TableID, then "".
            table.TableID = GetAttribute(section, "id", GetAttribute(section, "TableID"));
            table.TableName = GetAttribute(section, "TableName");
            table.TablePath = GetAttribute(section, "TablePath");
            table.Path = table.TablePath;
            // Accepts a column number such as "3" or column letters; empty gives 0.
            table.iColumnSTT = ColumnIndex(GetAttribute(section, "iColumnSTT"));
            table.iColumnSTTReport = ColumnIndex(GetAttribute(section, "iColumnSTTReport"));
            table.CellTableSTT = GetCellPosition(section, "CellTableSTT");
            table.CellTableReportSTT = GetCellPosition(section, "CellTableReportSTT");
            // The STT text defaults to the table id; the report STT cell always copies the
            // input-sheet STT text when that cell exists.
            if (table.CellTableSTT != null) table.CellTableSTT.Value = GetAttribute(section, "CellTableSTTValue", table.TableID);
            if (table.CellTableReportSTT != null) table.CellTableReportSTT.Value = table.CellTableSTT != null ? table.CellTableSTT.Value : table.TableID;

            HTKKCMCDataLocation loc = table.Location;
            // Without a Location node the positions keep the values they were constructed with and
            // may be filled below from the first column or from SetLengths.
            XmlNode location = section.SelectSingleNode("Location");
            if (location != null)
            {
                loc.TableTemplateRowStart = ChildInt(location, "TableTemplateRowStart");
                loc.TableReportRowStart = ChildInt(location, "TableReportRowStart");
                loc.DataLocationTemplateRowStart = ChildInt(location, "DataLocationTemplateRowStart");
                loc.DataLocationReportRowStart = ChildInt(location, "DataLocationReportRowStart");
                loc.DataLocationTaiBangKeRowStart = ChildInt(location, "DataLocationTaiBangKeRowStart");
                loc.DataLocationTemplateLength = ChildInt(location, "DataLocationTemplateLength");
                loc.DataLocationCaption = ChildText(location, "DataLocationCaption");
                loc.DataLocationType = ChildText(location, "DataLocationType");
            }
            loc.TablePath = table.TablePath;
            loc.Path = table.TablePath;
            loc.CaptionPath = GetAttribute(section, "CaptionPath");

            foreach (XmlNode node in section.SelectNodes("Header/Cell"))
                table.Header.StaticCells.Add(HTKKCMCCellInfo.FromXml(node));
            foreach (XmlNode node in section.SelectNodes("Footer/Cell"))
                table.Footer.StaticCells.Add(HTKKCMCCellInfo.FromXml(node));

            XmlNode rowInfo = section.SelectSingleNode("RowInfo");
            if (rowInfo != null)
            {
                // RowPath falls back to the section's RowPath and then to null.
                table.RowsInfo.RowPath = GetAttribute(rowInfo, "RowPath", GetAttribute(section, "RowPath", null));
                table.RowsInfo.RowDefaultDisplay = GetAttribute(rowInfo, "RowDefaultDisplay", "1");
                // Both "MultiRow" and "1" mark a multi-row table.
                table.IsMultiRow = GetAttribute(rowInfo, "RowType") == "MultiRow" || GetAttribute(rowInfo, "RowType") == "1";
                table.RowsInfo.RowType = table.IsMultiRow ? CMCRowType.MultiRow : CMCRowType.SingleRow;
                foreach (XmlNode node in rowInfo.SelectNodes("Cell"))
                    table.RowsInfo.Cells.Add(HTKKCMCTableCellInfo.FromXml(node, loc));
            }
            // A missing data start is taken from the first column's template row, so that column
            // must have a CellTemplate.
            if (loc.DataLocationTemplateRowStart <= 0 && table.RowsInfo.Cells.Count > 0)
                loc.DataLocationTemplateRowStart = table.RowsInfo.Cells[0].CellTemplate.RowIndex;

            foreach (XmlNode node in section.SelectNodes("RowData"))
            {
                HTKKCMCRowValue row = new HTKKCMCRowValue();
                // Splitting with None keeps empty values; for 3 columns, "a###b" gives a, b and
                // the third column's DefaultValue, while extra pieces are ignored.
                string[] values = node.InnerText.Split(new string[] { ROW_SEPARATOR }, StringSplitOptions.None);
                for (int j = 0; j < table.RowsInfo.Cells.Count; j++)
                    row.RowValue.Add(j < values.Length ? values[j] : (table.RowsInfo.Cells[j].DefaultValue ?? ""));
                row.RowDisplay = GetAttribute(node, "RowDisplay", "1");
                table.RowsValues.Add(row);
            }
            // A table with columns but no RowData still gets one default row, hidden only when
            // RowDefaultDisplay is "0".
            if (table.RowsValues.Count == 0 && table.RowsInfo.Cells.Count > 0)
            {
                HTKKCMCRowValue row = table.getDefaultRowValue();
                row.RowDisplay = table.RowsInfo.RowDefaultDisplay == "0" ? "0" : "1";
                table.RowsValues.Add(row);
            }

            // Runs after the rows are read because the data end depends on the row count.
            SetLengths(table);
            return table;
        }

        // Số dòng phần đầu/cuối và số dòng cố định của bảng (TableLength), tính theo vị trí các ô.
        private static void SetLengths(HTKKCMCTableInfo table)
        {
            // Example: header cells on rows 10–11, data start 12 with 3 rows (data end 14), footer
            // cell on row 16; then first=10, last=16, Header.Length=2, Footer.Length=16−14=2 and
            // TableLength=16−10+1−3=4.
            HTKKCMCDataLocation loc = table.Location;
            int dataStart = loc.DataLocationTemplateRowStart;
            int dataEnd = dataStart > 0 ? dataStart + table.RowsValues.Count - 1 : 0;
            int first = int.MaxValue, last = 0;
            foreach (HTKKCMCCellInfo cell in table.Header.StaticCells.Concat(table.Footer.StaticCells))
            {
                // Cells with no row position do not widen the span.
                if (cell.CellTemplate.RowIndex <= 0) continue;
                first = Math.Min(first, cell.CellTemplate.RowIndex);
                last = Math.Max(last, cell.CellTemplate.RowIndex);
            }
            if (table.CellTableSTT != null && table.CellTableSTT.RowIndex > 0)
            {
                first = Math.Min(first, table.CellTableSTT.RowIndex);
                last = Math.Max(last, table.CellTableSTT.RowIndex);
            }
            if (dataStart > 0)
            {
                first = Math.Min(first, dataStart);
                last = Math.Max(last, dataEnd);
            }
            // The table start is derived only when the file did not give one.
            if (loc.TableTemplateRowStart <= 0 && first != int.MaxValue) loc.TableTemplateRowStart = first;

            // Without a data start, each part's length is just the row span of its own cells.
            table.Header.Length = dataStart > 0 ? Math.Max(0, dataStart - loc.TableTemplateRowStart) : RowSpan(table.Header.StaticCells);
            table.Footer.Length = dataStart > 0 ? Math.Max(0, last - dataEnd) : RowSpan(table.Footer.StaticCells);
            // A table with no positioned cell and no data start has no fixed rows.
            if (first == int.MaxValue)
                table.TableLength = 0;
            else
                table.TableLength = Math.Max(0, last - loc.TableTemplateRowStart + 1 - (dataStart > 0 ? table.RowsValues.Count : 0));
        }

        /// <summary>
        /// Inclusive span of the cells' positive template rows: rows 5 and 7 give 3, no positioned
        /// cell gives 0.
        /// </summary>
        private static int RowSpan(List<HTKKCMCCellInfo> cells)
        {
            int first = int.MaxValue, last = 0;
            foreach (HTKKCMCCellInfo cell in cells)
            {
                if (cell.CellTemplate.RowIndex <= 0) continue;
                first = Math.Min(first, cell.CellTemplate.RowIndex);
                last = Math.Max(last, cell.CellTemplate.RowIndex);
            }
            return first == int.MaxValue ? 0 : last - first + 1;
        }

        private static int ColumnIndex(string value)
        {
            int index;
            if (string.IsNullOrEmpty(value)) return 0;
            if (int.TryParse(value, out index)) return index;
            return HTKKFile.ColumnLettersToIndex(value);
        }

        /// <summary>
        /// A missing or non-numeric child gives 0, which the callers treat as "not set".
        /// </summary>
        private static int ChildInt(XmlNode parent, string name)
        {
            int value;
            return int.TryParse(ChildText(parent, name), out value) ? value : 0;
        }

        /// <summary>
        /// A missing child gives ""; text is trimmed so surrounding whitespace in the file does not
        /// break parsing.
        /// </summary>
        private static string ChildText(XmlNode parent, string name)
        {
            XmlNode child = parent.SelectSingleNode(name);
            return child == null ? "" : child.InnerText.Trim();
        }

        #endregion
    }
}
