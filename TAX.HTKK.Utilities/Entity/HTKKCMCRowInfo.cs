using System.Collections.Generic;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>Mô tả các cột của một dòng bảng động (phần tử RowInfo).</summary>
    public class HTKKCMCRowInfo
    {
        public List<HTKKCMCTableCellInfo> Cells { get; set; } = new List<HTKKCMCTableCellInfo>();

        /// <summary>
        /// Đường dẫn (tương đối với TablePath) của nút dòng trong file XML kết xuất; null = các nút TablePath lặp lại chính là các dòng.
        /// </summary>
        public string RowPath { get; set; }

        public CMCRowType RowType { get; set; } = CMCRowType.SingleRow;

        /// <summary>"0" = dòng mặc định của bảng bị ẩn.</summary>
        public string RowDefaultDisplay { get; set; } = "1";

        public HTKKCMCRowInfo Clone()
        {
            HTKKCMCRowInfo copy = (HTKKCMCRowInfo)MemberwiseClone();
            copy.Cells = Cells.ConvertAll(c => c.Clone());
            return copy;
        }
    }
}
