using System.Collections.Generic;

namespace HTKKDanhmuc
{
    /// <summary>
    /// Đường dẫn một danh mục theo hiệu lực: file danh mục (inputIni), cấu hình mặc định (defaultPath, InterfaceIni),
    /// cấu hình NNT đã đăng ký (tmpPath, DataFiles\&lt;mst&gt;) và các file bảng giá tính thuế địa phương (giaTinh).
    /// </summary>
    public class PathDm
    {
        public string inputIni { get; set; }
        public string defaultPath { get; set; }
        public string tmpPath { get; set; }
        public List<string> giaTinh { get; set; }

        public PathDm(string inputIni, string defaultPath, string tmpPath, List<string> giaTinh)
        {
            this.inputIni = inputIni;
            this.defaultPath = defaultPath;
            this.tmpPath = tmpPath;
            this.giaTinh = giaTinh ?? new List<string>();
        }

        public PathDm(string inputIni, string defaultPath)
            : this(inputIni, defaultPath, "", null)
        {
        }
    }
}
