using System;
using System.Collections.Generic;

namespace HTKKSerializer
{
    /// <summary>Một hiệu lực (Validity) của menu danh mục: ngày bắt đầu, mẫu Excel, file dữ liệu và các sheet danh mục.</summary>
    public class HTKKCatalogues
    {
        public DateTime StartDate { get; set; }
        public string InterfaceTemplate { get; set; } = "";
        public string DataFile { get; set; } = "";
        public List<HTKKCataloguesSheet> catalogSheets { get; set; } = new List<HTKKCataloguesSheet>();
    }
}
