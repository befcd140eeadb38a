using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Core;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// Một bảng động của sheet (Section Dynamic="1"): vị trí, phần đầu/cuối, mô tả cột và các dòng dữ liệu.
    /// Bảng chiếm TableLength dòng cố định (đầu + cuối) cộng RowsValues.Count dòng dữ liệu, bắt đầu từ
    /// Location.TableTemplateRowStart; dòng dữ liệu đầu là Location.DataLocationTemplateRowStart (1-based).
    /// </summary>
    public class HTKKCMCTableInfo
    {
        public string TableID { get; set; } = "";
        public string TableName { get; set; } = "";
        public string TablePath { get; set; } = "";
        public string Path { get; set; } = "";

        /// <summary>Số dòng cố định (phần đầu + phần cuối) của bảng.</summary>
        public int TableLength { get; set; }
        /// <summary>Cột (1-based) chứa số thứ tự dòng trên sheet nhập / sheet in.</summary>
        public int iColumnSTT { get; set; }
        public int iColumnSTTReport { get; set; }
        public int ValueState { get; set; }
        public bool IsMultiRow { get; set; }

        public HTKKCMCDataLocation Location { get; set; } = new HTKKCMCDataLocation();
        public HTKKCMCStaticOfTable Header { get; set; } = new HTKKCMCStaticOfTable();
        public HTKKCMCStaticOfTable Footer { get; set; } = new HTKKCMCStaticOfTable();
        public HTKKCMCRowInfo RowsInfo { get; set; } = new HTKKCMCRowInfo();
        public List<HTKKCMCRowValue> RowsValues { get; set; } = new List<HTKKCMCRowValue>();

        /// <summary>Ô ghi số thứ tự của bảng (Section@CellTableSTT) trên sheet nhập / sheet in; null nếu không có.</summary>
        public HTKKCMCCellBasicInfo CellTableSTT { get; set; }
        public HTKKCMCCellBasicInfo CellTableReportSTT { get; set; }

        /// <summary>Thông tin mở rộng của bảng (ID, Value, ListCellInfo2 ...).</summary>
        public Dictionary<string, object> Row { get; set; } = new Dictionary<string, object>();
        public DataTable Detail { get; set; }

        /// <summary>Tên bảng (TableName).</summary>
        public string iTableName { get { return TableName; } set { TableName = value; } }
        public string Controlname { get { return TableName; } set { TableName = value; } }

        public HTKKCMCTableInfo()
        {
        }

        /// <summary>
        /// Tạo bảng mới cùng cấu trúc với <paramref name="table"/> (cùng vị trí, phần đầu/cuối đặt lại về giá trị mặc định)
        /// với <paramref name="rowCount"/> dòng mặc định; người gọi dịch vị trí bằng Increment/IncrementFooter.
        /// </summary>
        public HTKKCMCTableInfo(HTKKCMCTableInfo table, int rowCount)
        {
            CopyFrom(table);
            foreach (HTKKCMCCellInfo cell in Header.StaticCells) cell.Value = cell.DefaultValue;
            foreach (HTKKCMCCellInfo cell in Footer.StaticCells) cell.Value = cell.DefaultValue;
            RowsValues = new List<HTKKCMCRowValue>();
            for (int i = 0; i < rowCount; i++)
                RowsValues.Add(getDefaultRowValue());
            Row = new Dictionary<string, object>();
            Detail = null;
        }

        private void CopyFrom(HTKKCMCTableInfo table)
        {
            TableID = table.TableID;
            TableName = table.TableName;
            TablePath = table.TablePath;
            Path = table.Path;
            TableLength = table.TableLength;
            iColumnSTT = table.iColumnSTT;
            iColumnSTTReport = table.iColumnSTTReport;
            ValueState = table.ValueState;
            IsMultiRow = table.IsMultiRow;
            Location = table.Location.Clone();
            Header = table.Header.Clone();
            Footer = table.Footer.Clone();
            RowsInfo = table.RowsInfo.Clone();
            foreach (HTKKCMCTableCellInfo cell in RowsInfo.Cells) cell.Template = Location;
            CellTableSTT = table.CellTableSTT == null ? null : table.CellTableSTT.Clone();
            CellTableReportSTT = table.CellTableReportSTT == null ? null : table.CellTableReportSTT.Clone();
        }

        /// <summary>Bản sao độc lập của bảng, kể cả các dòng dữ liệu.</summary>
        public HTKKCMCTableInfo Clone()
        {
            HTKKCMCTableInfo copy = new HTKKCMCTableInfo();
            copy.CopyFrom(this);
            copy.RowsValues = RowsValues.ConvertAll(r => r.Clone());
            copy.Row = new Dictionary<string, object>(Row);
            copy.Detail = Detail == null ? null : Detail.Copy();
            return copy;
        }

        /// <summary>
        /// Dịch bảng đi delta dòng: vị trí trên sheet nhập và sheet in, phần đầu, các cột, ô STT.
        /// Phần cuối dịch riêng bằng IncrementFooter.
        /// </summary>
        public void Increment(int delta)
        {
            if (Location.TableTemplateRowStart > 0) Location.TableTemplateRowStart += delta;
            if (Location.DataLocationTemplateRowStart > 0) Location.DataLocationTemplateRowStart += delta;
            if (Location.TableReportRowStart > 0) Location.TableReportRowStart += delta;
            if (Location.DataLocationReportRowStart > 0) Location.DataLocationReportRowStart += delta;
            Header.Increment(0, delta);
            foreach (HTKKCMCTableCellInfo cell in RowsInfo.Cells)
            {
                if (cell.CellTemplate != null && cell.CellTemplate.RowIndex > 0) cell.CellTemplate.RowIndex += delta;
                if (cell.CellReport != null && cell.CellReport.RowIndex > 0) cell.CellReport.RowIndex += delta;
            }
            if (CellTableSTT != null && CellTableSTT.RowIndex > 0) CellTableSTT.RowIndex += delta;
            if (CellTableReportSTT != null && CellTableReportSTT.RowIndex > 0) CellTableReportSTT.RowIndex += delta;
        }

        /// <summary>Dịch toàn bộ phần cuối của bảng đi delta dòng.</summary>
        public void IncrementFooter(int delta)
        {
            Footer.Increment(0, delta);
        }

        /// <summary>Dịch các ô phần cuối nằm dưới dòng fromRow (1-based) đi delta dòng.</summary>
        public void IncrementFooter(int fromRow, int delta)
        {
            Footer.Increment(fromRow, delta);
        }

        /// <summary>Dòng mặc định: giá trị DefaultValue của từng cột.</summary>
        public HTKKCMCRowValue getDefaultRowValue()
        {
            HTKKCMCRowValue row = new HTKKCMCRowValue();
            foreach (HTKKCMCTableCellInfo cell in RowsInfo.Cells)
                row.RowValue.Add(cell.DefaultValue ?? "");
            row.RowDisplay = "1";
            return row;
        }

        /// <summary>Chèn một dòng mặc định vào vị trí index (0-based trong bảng).</summary>
        public void addNewDefaultRow(int index)
        {
            if (index < 0) index = 0;
            if (index > RowsValues.Count) index = RowsValues.Count;
            RowsValues.Insert(index, getDefaultRowValue());
        }

        /// <summary>Dòng chỉ chứa giá trị mặc định (coi là dòng trống)?</summary>
        public bool IsEqualDefaultValue(HTKKCMCRowValue rowValue)
        {
            if (rowValue == null) return true;
            for (int i = 0; i < RowsInfo.Cells.Count; i++)
            {
                string value = i < rowValue.RowValue.Count ? rowValue.RowValue[i] : "";
                if (!SameValue(RowsInfo.Cells[i], value ?? "", RowsInfo.Cells[i].DefaultValue ?? ""))
                    return false;
            }
            return true;
        }

        /// <summary>Chuỗi giá trị mặc định của một dòng, cùng dạng với GetRowData.</summary>
        public string GetRowDataDefault()
        {
            List<string> values = new List<string>();
            foreach (HTKKCMCTableCellInfo cell in RowsInfo.Cells)
                values.Add(NormalizeValue(cell, cell.DefaultValue ?? ""));
            return string.Join("###", values.ToArray());
        }

        /// <summary>Chuỗi giá trị dòng thứ i (0-based) của bảng đọc trên sheet, các giá trị nối bằng "###".</summary>
        public string GetRowData(SheetView sView, int i)
        {
            List<string> values = new List<string>();
            try
            {
                int row = Location.DataLocationTemplateRowStart + i - 1;
                foreach (HTKKCMCTableCellInfo cell in RowsInfo.Cells)
                    values.Add(NormalizeValue(cell, ConvertHelpers.ConvertCellValueToText(sView, row, cell.CellTemplate.ColIndex - 1)));
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return string.Join("###", values.ToArray());
        }

        // Số (16) so theo giá trị, ô chọn (2) theo True/False, còn lại theo chuỗi.
        private static string NormalizeValue(HTKKCMCTableCellInfo cell, string value)
        {
            if (cell.Controltype == "16")
                return ConvertHelpers.ConvertToDouble(value).ToString();
            if (cell.Controltype == "2")
                return ConvertHelpers.ConvertToBool(value) ? "True" : "False";
            return (value ?? "").Trim();
        }

        private static bool SameValue(HTKKCMCTableCellInfo cell, string value, string defaultValue)
        {
            return NormalizeValue(cell, value) == NormalizeValue(cell, defaultValue);
        }
    }
}
