using System;
using System.Reflection;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Core;

namespace TAX.HTKK.Utilities.Control
{
    /// <summary>
    /// Thiết lập trang in cho một sheet báo cáo: in hay không in tiêu đề hàng/cột và đường viền quanh trang,
    /// chọn hướng giấy khi mẫu chưa định (ngang nếu bảng rộng hơn khổ A4 dọc quá 20%).
    /// Lề, căn giữa và chân trang do nơi gọi đặt tiếp.
    /// </summary>
    public class PageSetup
    {
        // Bề rộng in được của khổ A4 dọc (lề 1 inch mỗi bên), tính theo điểm ảnh màn hình 96 dpi
        private const float PORTRAIT_PRINTABLE_WIDTH = 6.27f * 96f;

        public PageSetup(FpSpread spread, int sheetIndex, bool showHeaders, bool showBorder)
        {
            try
            {
                SheetView sheet = spread.Sheets[sheetIndex];
                PrintInfo printInfo = sheet.PrintInfo ?? new PrintInfo();
                printInfo.ShowColumnHeader = showHeaders ? PrintHeader.Show : PrintHeader.Hide;
                printInfo.ShowRowHeader = showHeaders ? PrintHeader.Show : PrintHeader.Hide;
                printInfo.ShowBorder = showBorder;
                if (printInfo.Orientation == PrintOrientation.Auto)
                {
                    printInfo.Orientation = PrintWidth(sheet, printInfo) > PORTRAIT_PRINTABLE_WIDTH * 1.2f
                        ? PrintOrientation.Landscape : PrintOrientation.Portrait;
                }
                spread.SetPrintInfo(printInfo, sheetIndex);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>Tổng bề rộng các cột hiện trong vùng in.</summary>
        private static float PrintWidth(SheetView sheet, PrintInfo printInfo)
        {
            int c0 = printInfo.ColStart >= 0 ? printInfo.ColStart : 0;
            int c1 = Math.Min(printInfo.ColEnd >= 0 ? printInfo.ColEnd : sheet.NonEmptyColumnCount - 1, sheet.ColumnCount - 1);
            float width = 0;
            for (int c = c0; c <= c1; c++)
                if (sheet.Columns[c].Visible) width += sheet.Columns[c].Width;
            return width;
        }
    }
}
