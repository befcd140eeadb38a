using System.Windows.Forms;

namespace HTKK
{
    public partial class frmHTKKPeriod
    {
        /// <summary>
        /// Kiểu bố cục kỳ kê khai của tờ khai (thuộc tính PeriodTypeValue của menu, gán trong ControlInit).
        /// </summary>
        private string periodTypeValue = string.Empty;

        /// <summary>
        /// Menu cha của tờ khai (thuộc tính ParentID, gán trong ControlInit).
        /// </summary>
        private string parentMenuID = string.Empty;

        /// <summary>
        /// Khung trên cùng của màn hình (panel "f" của designer) mà Resize() sắp xếp.
        /// </summary>
        private Panel flow
        {
            // This returns the designer panel itself, so any change made through flow acts on f.
            get { return f; }
        }
    }
}
