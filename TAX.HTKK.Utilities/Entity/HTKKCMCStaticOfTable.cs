using System.Collections.Generic;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>Phần đầu (Header) hoặc cuối (Footer) của bảng động: các ô tĩnh đi theo bảng.</summary>
    public class HTKKCMCStaticOfTable
    {
        public List<HTKKCMCCellInfo> StaticCells { get; set; } = new List<HTKKCMCCellInfo>();

        /// <summary>Số dòng sheet mà phần này chiếm (0 nếu không có ô).</summary>
        public int Length { get; set; }

        /// <summary>Giá trị các ô mang Encode="1" (các ô đưa vào mã vạch), theo thứ tự; null nếu không có ô nào.</summary>
        public List<string> SignValues
        {
            get
            {
                List<string> values = new List<string>();
                foreach (HTKKCMCCellInfo cell in StaticCells)
                    if (cell.Encode == "1") values.Add(cell.Value ?? "");
                return values.Count > 0 ? values : null;
            }
        }

        public HTKKCMCStaticOfTable Clone()
        {
            return new HTKKCMCStaticOfTable { StaticCells = StaticCells.ConvertAll(c => c.Clone()), Length = Length };
        }

        /// <summary>Dịch các ô có dòng &gt; fromRow đi delta dòng.</summary>
        public void Increment(int fromRow, int delta)
        {
            foreach (HTKKCMCCellInfo cell in StaticCells)
                cell.Increment(fromRow, delta);
        }
    }
}
