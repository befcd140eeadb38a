using System;
using System.Collections.Generic;
using System.Reflection;
using TAX.HTKK.Utilities.Core;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// Một sheet (phụ lục) của tờ khai: thông tin từ phần tử Sheet của Menu.xml và nội dung (ô tĩnh, bảng động)
    /// đọc từ file Sections mẫu hoặc file dữ liệu đã lưu (GetDetailSheetInfo).
    /// </summary>
    public class HTKKCMCSheetInfo
    {
        public string SheetID { get; set; } = "";
        public string SheetName { get; set; } = "";
        public string OldSheetName { get; set; } = "";
        public string Caption { get; set; } = "";
        public string DataFile { get; set; } = "";
        public string Active { get; set; } = "";
        public short SheetIndex { get; set; }
        public string ShowSearchButton { get; set; } = "";
        public string ShowTaiBangKeButton { get; set; } = "";
        public string strPrintBarcode { get; set; } = "";
        public string XMLnode { get; set; } = "";
        /// <summary>Cột (1-based) "điều chỉnh số liệu" hiện khi khai bổ sung; -1 nếu không có.</summary>
        public int CoDieuChinhSoLieu { get; set; } = -1;
        public string RowTTDLT { get; set; } = "";
        public string RowBreakPage { get; set; } = "";

        /// <summary>Nội dung đọc từ file dữ liệu đã lưu (true) hay từ file mẫu (false).</summary>
        public bool IsReadDataFile { get; set; }
        /// <summary>Sheet đã qua kiểm tra dữ liệu không lỗi.</summary>
        public bool isValidData { get; set; } = true;
        /// <summary>Sheet có dữ liệu khác giá trị mặc định (đặt khi cập nhật giá trị trước khi lưu/kết xuất).</summary>
        public bool CoDuLieu { get; set; }
        public bool IsEmptySheet { get { return !CoDuLieu; } }

        public int ActiveRowIndex { get; set; }
        public int ActiveColIndex { get; set; }

        public List<HTKKCMCCellInfo> StaticCells { get; set; } = new List<HTKKCMCCellInfo>();
        public List<HTKKCMCTableInfo> Tables { get; set; } = new List<HTKKCMCTableInfo>();

        public HTKKCMCSheetInfo()
        {
        }

        /// <summary>Bản sao độc lập (ô tĩnh, bảng và dòng dữ liệu được sao mới).</summary>
        public HTKKCMCSheetInfo(HTKKCMCSheetInfo sheetInfo)
        {
            SheetID = sheetInfo.SheetID;
            SheetName = sheetInfo.SheetName;
            OldSheetName = sheetInfo.OldSheetName;
            Caption = sheetInfo.Caption;
            DataFile = sheetInfo.DataFile;
            Active = sheetInfo.Active;
            SheetIndex = sheetInfo.SheetIndex;
            ShowSearchButton = sheetInfo.ShowSearchButton;
            ShowTaiBangKeButton = sheetInfo.ShowTaiBangKeButton;
            strPrintBarcode = sheetInfo.strPrintBarcode;
            XMLnode = sheetInfo.XMLnode;
            CoDieuChinhSoLieu = sheetInfo.CoDieuChinhSoLieu;
            RowTTDLT = sheetInfo.RowTTDLT;
            RowBreakPage = sheetInfo.RowBreakPage;
            IsReadDataFile = sheetInfo.IsReadDataFile;
            isValidData = sheetInfo.isValidData;
            CoDuLieu = sheetInfo.CoDuLieu;
            ActiveRowIndex = sheetInfo.ActiveRowIndex;
            ActiveColIndex = sheetInfo.ActiveColIndex;
            StaticCells = sheetInfo.StaticCells.ConvertAll(c => c.Clone());
            Tables = sheetInfo.Tables.ConvertAll(t => t.Clone());
        }

        /// <summary>Nạp ô tĩnh và bảng động của sheet từ file Sections (mẫu hoặc dữ liệu đã lưu).</summary>
        public void GetDetailSheetInfo(string xmlFile)
        {
            try
            {
                HTKKCMCXML xml = new HTKKCMCXML(xmlFile);
                StaticCells = xml.GetStaticCells();
                Tables = xml.GetTables();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                StaticCells = new List<HTKKCMCCellInfo>();
                Tables = new List<HTKKCMCTableInfo>();
            }
        }

        /// <summary>Bảng theo id (Section@id) và tên bảng; null nếu không có.</summary>
        public HTKKCMCTableInfo GetTable(string tableID, string tableName)
        {
            return Tables.Find(t => t.TableID == tableID && t.TableName == tableName);
        }

        /// <summary>Chỉ số bảng chứa dòng row (1-based) trên sheet nhập (kể cả phần đầu/cuối); -1 nếu không thuộc bảng nào.</summary>
        public int GetTableIndex(int row, int col)
        {
            for (int i = 0; i < Tables.Count; i++)
            {
                HTKKCMCTableInfo table = Tables[i];
                if (table == null) continue;
                int first = table.Location.TableTemplateRowStart > 0 ? table.Location.TableTemplateRowStart : table.Location.DataLocationTemplateRowStart;
                int last = first + table.TableLength + (table.Location.DataLocationTemplateRowStart > 0 ? table.RowsValues.Count : 0) - 1;
                foreach (HTKKCMCCellInfo cell in table.Footer.StaticCells)
                    last = Math.Max(last, cell.CellTemplate.RowIndex);
                if (first > 0 && row >= first && row <= last)
                    return i;
            }
            return -1;
        }

        /// <summary>Cột bảng động tại ô (row, col) 1-based nếu ô nằm trong vùng dòng dữ liệu; null nếu không.</summary>
        public HTKKCMCTableCellInfo GetTableCellInfo(int row, int col)
        {
            foreach (HTKKCMCTableInfo table in Tables)
            {
                if (table == null) continue;
                int start = table.Location.DataLocationTemplateRowStart;
                if (start > 0 && row >= start && row < start + table.RowsValues.Count)
                {
                    HTKKCMCTableCellInfo cell = table.RowsInfo.Cells.Find(c => c.CellTemplate.ColIndex == col);
                    if (cell != null) return cell;
                }
            }
            return null;
        }

        /// <summary>Dịch các ô tĩnh của sheet nằm dưới dòng fromRow (1-based) đi delta dòng (khi chèn/xóa dòng).</summary>
        public void IncrementStaticCell(long fromRow, int delta)
        {
            foreach (HTKKCMCCellInfo cell in StaticCells)
                cell.Increment(fromRow, delta);
        }
    }
}
