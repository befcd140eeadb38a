namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// Vị trí một ô trên sheet (chỉ số dòng/cột bắt đầu từ 1), dạng mã "K_12" = cột K, dòng 12 trong file Sections.
    /// Dùng cho CellTemplate, CellReport, ChildCell, ParentCell, CellSelectedValue, CellTableSTT.
    /// </summary>
    public class HTKKCMCCellBasicInfo
    {
        public int RowIndex { get; set; }
        public int ColIndex { get; set; }
        public string Value { get; set; } = "";
        public string SelectedValue { get; set; } = "";
        public string Path { get; set; } = "";

        public string PathLocation { get { return Path; } set { Path = value; } }
        public string PathName { get { return Path; } set { Path = value; } }
        public string CellPath { get { return Path; } set { Path = value; } }

        public HTKKCMCCellBasicInfo()
        {
        }

        /// <summary>Khởi tạo từ mã ô "K_12" (cột chữ + "_" + dòng).</summary>
        public HTKKCMCCellBasicInfo(string cellId)
        {
            int[] pos = ParseCellID(cellId);
            if (pos != null)
            {
                ColIndex = pos[0];
                RowIndex = pos[1];
            }
        }

        /// <summary>Mã ô dạng "K_12" theo vị trí hiện tại.</summary>
        public string indexString
        {
            get { return ColIndex > 0 ? Core.HTKKFile.ColumnIndexToLetters(ColIndex) + "_" + RowIndex : ""; }
        }

        /// <summary>So sánh với mã ô/mã chỉ tiêu (HTKKCMCCellInfo.Code, Tag) theo mã "K_12".</summary>
        public static implicit operator string(HTKKCMCCellBasicInfo cell)
        {
            return cell == null ? null : cell.indexString;
        }

        public HTKKCMCCellBasicInfo Clone()
        {
            return (HTKKCMCCellBasicInfo)MemberwiseClone();
        }

        /// <summary>Tách "K_12" thành {cột, dòng} (1-based); null nếu không đúng dạng.</summary>
        public static int[] ParseCellID(string cellId)
        {
            if (string.IsNullOrEmpty(cellId)) return null;
            int idx = cellId.LastIndexOf('_');
            if (idx <= 0) return null;
            int row;
            if (!int.TryParse(cellId.Substring(idx + 1).Trim(), out row)) return null;
            int col = Core.HTKKFile.ColumnLettersToIndex(cellId.Substring(0, idx).Trim());
            if (col <= 0) return null;
            return new int[] { col, row };
        }
    }
}
