using TAX.HTKK.Utilities.Entity;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>Thông tin người nộp thuế đã khai ở màn hình "Thông tin doanh nghiệp" (menu 100_1).</summary>
    public interface IHTKKHeader
    {
        /// <summary>Nạp lại headerInfo của mã số thuế mst từ DataFiles\&lt;mst&gt;\Header.xml (không có file: chỉ có mst, còn lại "").</summary>
        void SetPropertyHeader(ref HTKKHeaderInfo headerInfo, string mst);
    }
}
