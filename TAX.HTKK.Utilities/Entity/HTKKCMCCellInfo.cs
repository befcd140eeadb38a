using System.Xml;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// Một ô tĩnh của sheet (Section Dynamic="0"/Cells/Cell) hoặc của phần Header/Footer của bảng động.
    /// </summary>
    public class HTKKCMCCellInfo
    {
        private string _code;
        private string _tag;

        public string Path { get; set; } = "";
        public string Controltype { get; set; } = "";
        public string Value { get; set; } = "";
        public string DefaultValue { get; set; } = "";
        public string Encode { get; set; } = "";
        public string Formula { get; set; } = "";
        public string Name { get; set; } = "";
        public string ControlName { get; set; } = "";
        public string PathInfo { get; set; } = "";
        public int HelpContextID { get; set; }

        /// <summary>Vị trí ô trên sheet nhập (Cell@CellID).</summary>
        public HTKKCMCCellBasicInfo CellTemplate { get; set; } = new HTKKCMCCellBasicInfo();
        /// <summary>Vị trí ô trên sheet in (Cell@CellID2); null nếu không có.</summary>
        public HTKKCMCCellBasicInfo CellReport { get; set; }
        /// <summary>Ô con nhận giá trị phụ thuộc (Cell@ChildCell); null nếu không có.</summary>
        public HTKKCMCCellBasicInfo ChildCell { get; set; }
        /// <summary>Ô cha chứa mã chọn (Cell@ParentCell); null nếu không có.</summary>
        public HTKKCMCCellBasicInfo ParentCell { get; set; }
        /// <summary>Ô nhận mã của giá trị chọn trong danh sách (Cell@SelectedValue); null nếu không có.</summary>
        public HTKKCMCCellBasicInfo CellSelectedValue { get; set; }

        public HTKKCMCValidate Validate { get; set; } = new HTKKCMCValidate();
        public HTKKCMCDataLocation Location { get; set; } = new HTKKCMCDataLocation();

        /// <summary>Mã ô "K_12" theo vị trí hiện tại trên sheet nhập.</summary>
        public string indexString
        {
            get { return CellTemplate == null ? "" : CellTemplate.indexString; }
        }

        /// <summary>Mã nhận diện ô (mặc định là mã ô), so với ParentCell của ô khác.</summary>
        public string Code
        {
            get { return _code ?? indexString; }
            set { _code = value; }
        }

        /// <summary>Mã nhận diện ô (mặc định là mã ô), so với CellSelectedValue của ô khác.</summary>
        public string Tag
        {
            get { return _tag ?? indexString; }
            set { _tag = value; }
        }

        public HTKKCMCCellInfo Clone()
        {
            HTKKCMCCellInfo copy = (HTKKCMCCellInfo)MemberwiseClone();
            copy.CellTemplate = CellTemplate == null ? null : CellTemplate.Clone();
            copy.CellReport = CellReport == null ? null : CellReport.Clone();
            copy.ChildCell = ChildCell == null ? null : ChildCell.Clone();
            copy.ParentCell = ParentCell == null ? null : ParentCell.Clone();
            copy.CellSelectedValue = CellSelectedValue == null ? null : CellSelectedValue.Clone();
            copy.Validate = Validate == null ? null : Validate.Clone();
            copy.Location = Location == null ? null : Location.Clone();
            return copy;
        }

        /// <summary>
        /// Dịch ô có dòng (sheet nhập) &gt; fromRow đi delta dòng, cùng vị trí của ô trên sheet in (các dòng chèn/xóa
        /// trên sheet nhập cũng có trên sheet in); các ô liên kết trên sheet nhập dịch theo dòng của chính chúng.
        /// </summary>
        public void Increment(long fromRow, int delta)
        {
            if (CellTemplate != null && CellTemplate.RowIndex > fromRow)
            {
                CellTemplate.RowIndex += delta;
                if (CellReport != null && CellReport.RowIndex > 0) CellReport.RowIndex += delta;
            }
            foreach (HTKKCMCCellBasicInfo pos in new HTKKCMCCellBasicInfo[] { ChildCell, ParentCell, CellSelectedValue })
            {
                if (pos != null && pos.RowIndex > fromRow)
                    pos.RowIndex += delta;
            }
        }

        /// <summary>Đọc một phần tử Cell của file Sections.</summary>
        public static HTKKCMCCellInfo FromXml(XmlNode node)
        {
            HTKKCMCCellInfo cell = new HTKKCMCCellInfo();
            cell.Path = HTKKCMCXML.GetAttribute(node, "Path");
            cell.Controltype = HTKKCMCXML.GetAttribute(node, "Controltype");
            cell.Value = HTKKCMCXML.GetAttribute(node, "Value");
            cell.DefaultValue = HTKKCMCXML.GetAttribute(node, "DefaultValue");
            cell.Encode = HTKKCMCXML.GetAttribute(node, "Encode");
            cell.Formula = HTKKCMCXML.GetAttribute(node, "Formula");
            cell.Name = HTKKCMCXML.GetAttribute(node, "Name");
            cell.ControlName = HTKKCMCXML.GetAttribute(node, "ControlName", cell.Path);
            cell.PathInfo = HTKKCMCXML.GetAttribute(node, "PathInfo", cell.Path);
            int help;
            if (int.TryParse(HTKKCMCXML.GetAttribute(node, "HelpContextID"), out help)) cell.HelpContextID = help;
            if (node.Attributes["Code"] != null) cell.Code = node.Attributes["Code"].Value;
            if (node.Attributes["Tag"] != null) cell.Tag = node.Attributes["Tag"].Value;

            cell.CellTemplate = HTKKCMCXML.GetCellPosition(node, "CellID") ?? new HTKKCMCCellBasicInfo();
            cell.CellTemplate.Path = cell.Path;
            cell.CellTemplate.Value = cell.Value;
            cell.CellReport = HTKKCMCXML.GetCellPosition(node, "CellID2");
            cell.ChildCell = HTKKCMCXML.GetCellPosition(node, "ChildCell");
            cell.ParentCell = HTKKCMCXML.GetCellPosition(node, "ParentCell");
            cell.CellSelectedValue = HTKKCMCXML.GetCellPosition(node, "SelectedValue");
            if (cell.CellSelectedValue != null)
                cell.CellSelectedValue.SelectedValue = HTKKCMCXML.GetAttribute(node, "SelectedValue");
            cell.Validate = HTKKCMCXML.GetValidate(node);
            cell.Location.Path = cell.Path;
            cell.Location.CaptionPath = HTKKCMCXML.GetAttribute(node, "CaptionPath", cell.Path);
            return cell;
        }
    }
}
