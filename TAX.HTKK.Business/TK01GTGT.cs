using System;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace TAX.HTKK.Business
{
    /// <summary>
    /// Nghiệp vụ của tờ khai 01/GTGT (menu 01, Menu@Class="TK_01_GTGT"), tạo bởi WinDoWorkEvent.GetInstance.
    /// WinDoWorkEvent gọi các hàm nghiệp vụ theo tên (AutoBindData_i, UpdateFormula_i, ... với i là chỉ số sheet),
    /// truyền tham số theo tên (winFpSpread, ToKhaiInfo, PeriodInfo, ...), và bỏ qua hàm không có.
    /// Sheet 0: tờ khai 01/GTGT; sheet 1: phụ lục 01-5/GTGT (bảng kê số thuế đã nộp, ô Tổng cộng dưới bảng).
    /// </summary>
    public class TK01GTGT
    {
        /// <summary>Ô [01a] tên hoạt động sản xuất kinh doanh (tiểu mục hạch toán chọn ở màn hình kỳ kê khai) trên tờ khai.</summary>
        private const string CELL_HOAT_DONG_SXKD = "D_3";
        /// <summary>Ô chỉ tiêu [39] trên tờ khai: bằng ô Tổng cộng của phụ lục 01-5/GTGT khi phụ lục được mở.</summary>
        private const string CELL_CT39 = "F_29";
        /// <summary>Ô Tổng cộng của bảng kê phụ lục 01-5/GTGT.</summary>
        private const string PATH_TONG_SO_THUE_DA_NOP = "PL01_5_GTGT/tongSoTienThueDaNop";

        public TK01GTGT()
        {
        }

        /// <summary>
        /// Sau khi nạp tờ khai: ghi tên hoạt động sản xuất kinh doanh vào ô [01a], tên của mã đã chọn (TieuMucHachToanVal) trong
        /// danh mục của màn hình kỳ kê khai; Tra cứu chỉ biết mã (từ tên file dữ liệu), màn hình kỳ kê khai biết cả tên.
        /// </summary>
        public void AutoBindData_0(FpSpread winFpSpread, HTKKPeriodInfo PeriodInfo)
        {
            try
            {
                string tenHoatDong = PeriodInfo.NganhNgheKinhDoanh ?? "";
                XmlDocument catalogue = new XmlDocument();
                catalogue.Load(HTKKConfig.INTERFACE_INI + "\\Catalogue_DM_NNKD.xml");
                foreach (XmlNode item in catalogue.GetElementsByTagName("Item"))
                {
                    string[] value = Regex.Split(item.Attributes["Value"].Value, "###");
                    if (value.Length >= 3 && value[0] == "01_GTGT_240" && value[1] == PeriodInfo.TieuMucHachToanVal) tenHoatDong = value[2];
                }
                int[] colRow = GeneralFunctions.ArrayCellId(CELL_HOAT_DONG_SXKD);
                winFpSpread.Sheets[0].Cells[colRow[1], colRow[0]].Text = tenHoatDong;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>Sau khi nạp phụ lục 01-5/GTGT (các dòng đã lưu được chèn vào bảng): ô Tổng cộng cộng đủ các dòng.</summary>
        public void AutoBindData_1(FpSpread winFpSpread, HTKKCMCToKhaiInfo ToKhaiInfo)
        {
            UpdateFormula_1(winFpSpread, ToKhaiInfo);
        }

        /// <summary>Sau khi tải bảng kê (Tải bảng kê, Tải tờ khai): ô Tổng cộng của phụ lục 01-5/GTGT cộng đủ các dòng đã tải.</summary>
        public void FinishImportExcel(FpSpread winFpSpread, HTKKCMCToKhaiInfo ToKhaiInfo)
        {
            UpdateFormula_1(winFpSpread, ToKhaiInfo);
        }

        /// <summary>
        /// Sau khi thêm/xóa dòng (F5, F6) ở phụ lục 01-5/GTGT: ô Tổng cộng dưới bảng kê cộng lại cột số tiền trên đúng các dòng hiện có,
        /// và chỉ tiêu [39] của tờ khai lấy theo ô Tổng cộng đó.
        /// </summary>
        public void UpdateFormula_1(FpSpread winFpSpread, HTKKCMCToKhaiInfo ToKhaiInfo)
        {
            try
            {
                HTKKCMCSheetInfo sInfo = ToKhaiInfo.SheetInfos[1];
                if (sInfo == null || sInfo.Tables.Count == 0) return;
                HTKKCMCTableInfo table = sInfo.Tables[0];
                HTKKCMCCellInfo total = sInfo.StaticCells.Find(c => c.Path == PATH_TONG_SO_THUE_DA_NOP);
                HTKKCMCTableCellInfo soTien = table.RowsInfo.Cells.Find(c => c.Path == "soTienThueDaNop");
                if (total == null || soTien == null || table.RowsValues.Count == 0) return;
                string col = HTKKFile.ColumnIndexToLetters(soTien.CellTemplate.ColIndex);
                int first = table.Location.DataLocationTemplateRowStart;
                int last = first + table.RowsValues.Count - 1;
                winFpSpread.Sheets[1].Cells[total.CellTemplate.RowIndex - 1, total.CellTemplate.ColIndex - 1].Formula = "SUM(" + col + first + ":" + col + last + ")";
                int[] ct39 = GeneralFunctions.ArrayCellId(CELL_CT39);
                winFpSpread.Sheets[0].Cells[ct39[1], ct39[0]].Formula = "'" + winFpSpread.Sheets[1].SheetName + "'!" + HTKKFile.ColumnIndexToLetters(total.CellTemplate.ColIndex) + total.CellTemplate.RowIndex;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }

    /// <summary>
    /// Lớp theo phiên bản mà màn hình chọn kỳ tạo: Class + HTKKConfig.APP_PREFIX + VersionXML bỏ dấu chấm
    /// ("TK_01_GTGT_250", GetInstance bỏ '_'); dùng chung nghiệp vụ của TK01GTGT.
    /// </summary>
    public class TK01GTGT250 : TK01GTGT
    {
    }
}
