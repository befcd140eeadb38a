using System.Xml;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// Một cột của dòng bảng động (Section Dynamic="1"/RowInfo/Cell). Các tham chiếu tới cột khác
    /// (indexColumnSelectedValue, ChildValue, ParentValue) là chữ cột ("K"), null nếu không có.
    /// </summary>
    public class HTKKCMCTableCellInfo
    {
        private string _code;
        private string _tag;

        public string Path { get; set; } = "";
        public string Controltype { get; set; } = "";
        public string DefaultValue { get; set; } = "";
        public string Encode { get; set; } = "";
        public string Name { get; set; } = "";
        public string PathInfo { get; set; } = "";
        public string PathMonHoc { get; set; } = "";
        public int HelpContextID { get; set; }

        /// <summary>Cột nhận mã của giá trị chọn (RowInfo/Cell@SelectedValue).</summary>
        public string indexColumnSelectedValue { get; set; }
        /// <summary>Cột con nhận giá trị phụ thuộc (RowInfo/Cell@ChildCell).</summary>
        public string ChildValue { get; set; }
        /// <summary>Cột cha chứa mã chọn (RowInfo/Cell@ParentCell).</summary>
        public string ParentValue { get; set; }

        /// <summary>Vị trí cột trên sheet nhập (dòng = dòng dữ liệu đầu của bảng).</summary>
        public HTKKCMCCellBasicInfo CellTemplate { get; set; } = new HTKKCMCCellBasicInfo();
        /// <summary>Vị trí cột trên sheet in; null nếu không có.</summary>
        public HTKKCMCCellBasicInfo CellReport { get; set; }
        /// <summary>Vị trí cột trong file bảng kê Excel tải lên; null nếu không có.</summary>
        public HTKKCMCCellBasicInfo CellBangKe { get; set; }

        public HTKKCMCValidate Validate { get; set; } = new HTKKCMCValidate();

        /// <summary>Vị trí của bảng chứa cột này.</summary>
        public HTKKCMCDataLocation Template { get; set; } = new HTKKCMCDataLocation();

        public string CellPath { get { return Path; } set { Path = value; } }

        /// <summary>Chữ cột của ô ("K").</summary>
        public string IndexColumn
        {
            get { return CellTemplate == null || CellTemplate.ColIndex <= 0 ? "" : Core.HTKKFile.ColumnIndexToLetters(CellTemplate.ColIndex); }
        }

        /// <summary>Mã nhận diện cột (mặc định chữ cột), so với ParentValue của cột khác.</summary>
        public string Code
        {
            get { return _code ?? IndexColumn; }
            set { _code = value; }
        }

        /// <summary>Mã nhận diện cột (mặc định chữ cột), so với indexColumnSelectedValue của cột khác.</summary>
        public string Tag
        {
            get { return _tag ?? IndexColumn; }
            set { _tag = value; }
        }

        public HTKKCMCTableCellInfo Clone()
        {
            HTKKCMCTableCellInfo copy = (HTKKCMCTableCellInfo)MemberwiseClone();
            copy.CellTemplate = CellTemplate == null ? null : CellTemplate.Clone();
            copy.CellReport = CellReport == null ? null : CellReport.Clone();
            copy.CellBangKe = CellBangKe == null ? null : CellBangKe.Clone();
            copy.Validate = Validate == null ? null : Validate.Clone();
            return copy;
        }

        /// <summary>Đọc một phần tử RowInfo/Cell của file Sections.</summary>
        public static HTKKCMCTableCellInfo FromXml(XmlNode node, HTKKCMCDataLocation tableLocation)
        {
            HTKKCMCTableCellInfo cell = new HTKKCMCTableCellInfo();
            cell.Path = HTKKCMCXML.GetAttribute(node, "Path");
            cell.Controltype = HTKKCMCXML.GetAttribute(node, "Controltype");
            cell.DefaultValue = HTKKCMCXML.GetAttribute(node, "DefaultValue");
            cell.Encode = HTKKCMCXML.GetAttribute(node, "Encode");
            cell.Name = HTKKCMCXML.GetAttribute(node, "Name");
            cell.PathInfo = HTKKCMCXML.GetAttribute(node, "PathInfo", cell.Path);
            cell.PathMonHoc = HTKKCMCXML.GetAttribute(node, "PathMonHoc", cell.Path);
            int help;
            if (int.TryParse(HTKKCMCXML.GetAttribute(node, "HelpContextID"), out help)) cell.HelpContextID = help;
            if (node.Attributes["Code"] != null) cell.Code = node.Attributes["Code"].Value;
            if (node.Attributes["Tag"] != null) cell.Tag = node.Attributes["Tag"].Value;

            cell.indexColumnSelectedValue = HTKKCMCXML.GetColumnLetters(node, "SelectedValue");
            cell.ChildValue = HTKKCMCXML.GetColumnLetters(node, "ChildCell");
            cell.ParentValue = HTKKCMCXML.GetColumnLetters(node, "ParentCell");

            cell.CellTemplate = HTKKCMCXML.GetCellPosition(node, "CellID") ?? new HTKKCMCCellBasicInfo();
            cell.CellTemplate.Path = cell.Path;
            cell.CellReport = HTKKCMCXML.GetCellPosition(node, "CellID2");
            cell.CellBangKe = HTKKCMCXML.GetCellPosition(node, "CellBangKe");
            cell.Validate = HTKKCMCXML.GetValidate(node);
            cell.Template = tableLocation;
            return cell;
        }
    }
}
