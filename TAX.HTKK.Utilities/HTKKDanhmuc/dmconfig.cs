using System.Collections.Generic;
using System.Xml.Serialization;

namespace HTKKDanhmuc
{
    /// <summary>
    /// Cấu hình hiển thị/đăng ký danh mục: &lt;dmconfig&gt;&lt;dmcfs&gt;&lt;dmcf&gt;...&lt;/dmcf&gt;&lt;/dmcfs&gt;&lt;/dmconfig&gt;
    /// (mặc định trong InterfaceIni, bản NNT đã đăng ký trong DataFiles\&lt;mst&gt;).
    /// </summary>
    public class dmconfig
    {
        public List<dmcf> dmcfs { get; set; } = new List<dmcf>();

        /// <summary>Nội dung XML của cấu hình (để ghi lại file).</summary>
        public string ToXML()
        {
            return new HTKKSerializer.Serializer().Serialize(this);
        }
    }

    /// <summary>
    /// Cấu hình một loại danh mục: type (= danhmuc.type), start (dòng bắt đầu trên sheet), checkbox (cột chọn),
    /// active (các id đã chọn, dạng "~id~id~"), cells (cột hiển thị từng thuộc tính của item).
    /// </summary>
    public class dmcf
    {
        public string type { get; set; } = "";
        public string active { get; set; } = "";
        public string start { get; set; } = "";
        public string checkbox { get; set; } = "";
        public List<cell> cells { get; set; } = new List<cell>();
    }

    /// <summary>
    /// Cột hiển thị: field = tên thuộc tính của item, col = chữ cột, ctltype = kiểu ô ("16" = số).
    /// Ghi dạng thuộc tính &lt;cell field="" col="" ctltype=""/&gt; (WinFnProcess.ConvertCatalogue_BVMT_CF đọc @field).
    /// </summary>
    public class cell
    {
        [XmlAttribute]
        public string field { get; set; } = "";
        [XmlAttribute]
        public string col { get; set; } = "";
        [XmlAttribute]
        public string ctltype { get; set; } = "";
    }
}
