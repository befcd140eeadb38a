namespace HTKKDanhmuc
{
    /// <summary>
    /// Một mục danh mục (&lt;item&gt; của &lt;danhmuc&gt;). Các thuộc tính được đọc bằng reflection theo dmcf/cell@field
    /// và gọi ToString(): mặc định "".
    /// </summary>
    public class item
    {
        public string id { get; set; } = "";
        public string ma { get; set; } = "";
        public string ten { get; set; } = "";
        public string dvt { get; set; } = "";
        public string thuesuat { get; set; } = "";
        public string matieumuc { get; set; } = "";
        /// <summary>Mức thu tối thiểu (danh mục phí BVMT; WinFnProcess.ConvertCatalogue_BVMT_CF tìm cột này).</summary>
        public string giatoithieu { get; set; } = "";
        /// <summary>Giá tính thuế (bảng giá tính thuế của địa phương).</summary>
        public string giatinhthue { get; set; } = "";
        /// <summary>"true" = mục được chọn mặc định.</summary>
        public string check { get; set; } = "";
        /// <summary>"true" = dòng tiêu đề (in đậm).</summary>
        public string bold { get; set; } = "";
    }
}
