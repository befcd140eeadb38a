namespace TAX.HTKK.Business
{
    /// <summary>
    /// Nghiệp vụ của tờ khai 01/GTGT (menu 01, Menu@Class="TK_01_GTGT"), tạo bởi WinDoWorkEvent.GetInstance.
    /// WinDoWorkEvent gọi các hàm nghiệp vụ theo tên (CellChange_i, UpdateFormula_i, ...) và bỏ qua hàm không có,
    /// nên lớp chỉ cần hàm tạo không tham số; các quy tắc riêng của tờ khai sẽ thêm vào đây.
    /// </summary>
    public class TK01GTGT
    {
        public TK01GTGT()
        {
        }
    }

    /// <summary>
    /// Lớp theo phiên bản mà màn hình chọn kỳ tạo: Class + HTKKConfig.APP_PREFIX + VersionXML bỏ dấu chấm
    /// ("TK_01_GTGT_210", GetInstance bỏ '_'); dùng chung nghiệp vụ của TK01GTGT.
    /// </summary>
    public class TK01GTGT210 : TK01GTGT
    {
    }
}
