using System.Collections.Generic;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>Giá trị một dòng của bảng động (phần tử RowData, các giá trị nối bằng "###"), theo thứ tự RowInfo.Cells.</summary>
    public class HTKKCMCRowValue
    {
        public List<string> RowValue { get; set; } = new List<string>();

        /// <summary>"1" = dòng hiển thị, "0" = dòng ẩn.</summary>
        public string RowDisplay { get; set; } = "1";

        public HTKKCMCRowValue Clone()
        {
            return new HTKKCMCRowValue { RowValue = new List<string>(RowValue), RowDisplay = RowDisplay };
        }
    }
}
