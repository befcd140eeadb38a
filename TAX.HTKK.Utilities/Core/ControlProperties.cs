namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// Tên, vị trí và trạng thái hiển thị của một control (dùng để sắp xếp lại các control trên panel).
    /// Là struct: mỗi lần thêm vào danh sách là một bản sao độc lập.
    /// </summary>
    public struct ControlProperties
    {
        public string Name { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public bool Visible { get; set; }
    }
}
