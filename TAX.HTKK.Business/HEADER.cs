namespace TAX.HTKK.Business
{
    /// <summary>
    /// Nghiệp vụ của màn hình thông tin người nộp thuế (menu 100_1, Menu@Class="HEADER"), tạo bởi WinDoWorkEvent.GetInstance.
    /// WinDoWorkEvent gọi các hàm nghiệp vụ theo tên (CellChange_i, ExportXML_i, ...) và bỏ qua hàm không có,
    /// nên lớp chỉ cần hàm tạo không tham số; các quy tắc riêng của màn hình sẽ thêm vào đây.
    /// </summary>
    public class HEADER
    {
        public HEADER()
        {
        }
    }
}
