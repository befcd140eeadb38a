using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

using FarPoint.Win.Spread;

using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        /// <summary>
        /// Kiểm tra tờ khai (Kiểm tra, và trước Ghi / In / Kết xuất): cập nhật giá trị từ lưới, chạy luật kiểm tra của
        /// từng ô (WinValidateToKhai.WinValidateSheet với ValidateBase), tô hồng ô và tab có lỗi, đặt isValidData của
        /// từng sheet, firstSheetErr = sheet lỗi đầu tiên, ghi danh sách lỗi cho HTKKFile.readLogErrorBigData.
        /// </summary>
        public static void WinDoWorkKiemTra(FpSpread winFpSpread)
        {
            // Reset so that firstSheetErr stays -1 when every sheet passes; otherwise it is the
            // lowest index of an invalid sheet.
            firstSheetErr = -1;
            // The loop switches ActiveSheetIndex for each sheet, so the user's sheet is saved here
            // and put back in finally.
            int activeSheet = winFpSpread.ActiveSheetIndex;
            StringBuilder log = new StringBuilder();
            try
            {
                // Bỏ đánh dấu lỗi của lần kiểm tra trước
                foreach (KeyValuePair<int, Dictionary<string, List<DictInfo>>> sheetErr in WinSettings.WinListMessageErorr)
                {
                    // Marks of the previous run are removed before the dictionary is cleared,
                    // because the dictionary is the only record of which cells were marked.
                    foreach (string cellId in sheetErr.Value.Keys)
                    {
                        // Index 1 is passed before index 0, the same order used by
                        // SetNodeBackGroundPink below.
                        int[] colRow = GeneralFunctions.ArrayCellId(cellId);
                        HTKKFile.RemoveValidate(winFpSpread.Sheets[sheetErr.Key], colRow[1], colRow[0]);
                    }
                }
                WinSettings.WinListMessageErorr.Clear();

                Dictionary<int, int> levelWarning = new Dictionary<int, int>();
                // UpdateObjectValue fills levelWarning per sheet index; level 2 makes a sheet
                // invalid even with no cell error.
                UpdateObjectValue(winFpSpread, levelWarning);

                // Bounded by both counts, so extra sheet infos or extra grid sheets are skipped.
                for (int i = 0; i < WinSettings.ToKhaiInfo.SheetInfos.Count && i < winFpSpread.Sheets.Count; i++)
                {
                    HTKKCMCSheetInfo sInfo = WinSettings.ToKhaiInfo.SheetInfos[i];
                    if (sInfo == null) continue;

                    winFpSpread.ActiveSheetIndex = i;
                    WinValidateToKhai.WinValidateSheet(new HTKKSheetInfo { SheetIndex = i }, GetListValidate(winFpSpread.Sheets[i], sInfo), winFpSpread);

                    Dictionary<string, List<DictInfo>> errors;
                    // A missing entry or an empty dictionary both count as no error.
                    bool coLoi = WinSettings.WinListMessageErorr.TryGetValue(i, out errors) && errors.Count > 0;
                    if (coLoi)
                    {
                        foreach (KeyValuePair<string, List<DictInfo>> cellErr in errors)
                        {
                            // Several messages for one cell go into the cell note on separate
                            // lines; the log joins them with "; ".
                            string message = string.Join("\n", cellErr.Value.Select(x => x.Value));
                            int[] colRow = GeneralFunctions.ArrayCellId(cellErr.Key);
                            HTKKFile.SetNodeBackGroundPink(winFpSpread.Sheets[i], colRow[1], colRow[0], message, 0);
                            // The cell id is logged without the underscore, so "B_12" is written
                            // as "B12".
                            log.AppendLine(sInfo.SheetName + " - " + cellErr.Key.Replace("_", "") + ": " + message.Replace("\n", "; "));
                        }
                    }

                    int level;
                    // Sheets absent from levelWarning keep level 0.
                    levelWarning.TryGetValue(i, out level);
                    sInfo.isValidData = !coLoi && level != 2;
                    winFpSpread.TabStrip[i].BackColor = sInfo.isValidData ? Color.White : Color.Pink;
                    if (!sInfo.isValidData && firstSheetErr == -1) firstSheetErr = i;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown; sheets after the failing one keep their
                // previous isValidData.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                // Runs even after an exception, so the active sheet is always restored and the
                // partial log is still written.
                winFpSpread.ActiveSheetIndex = activeSheet;
                HTKKFile.writeLogErrorBigData(log.ToString());
            }
        }

        /// <summary>
        /// Luật kiểm tra của sheet, lấy từ HTKKCMCValidate của ô tĩnh và ô bảng (dòng đang hiện):
        /// Bang → T009, LonHon → T010, MinValue/MaxValue → T002 ("min~max"), MaxLen → T005 (ô có dữ liệu),
        /// TypeValidate (mã luật; phạm vi MaxLen với T005, "min~max" với luật khác) khi ô có dữ liệu hoặc Required
        /// (Required không có TypeValidate: T005); ô trống có luật báo 0359 (WinValidateToKhai).
        /// </summary>
        private static List<ValidateInfo> GetListValidate(SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            List<ValidateInfo> list = new List<ValidateInfo>();
            foreach (HTKKCMCCellInfo cell in sInfo.StaticCells)
                AddValidate(list, sView, cell.Validate, cell.CellTemplate.RowIndex, cell.CellTemplate.ColIndex);
            foreach (HTKKCMCTableInfo table in sInfo.Tables)
                for (int r = 0; r < table.RowsValues.Count; r++)
                    foreach (HTKKCMCTableCellInfo cell in table.RowsInfo.Cells)
                        AddValidate(list, sView, cell.Validate, table.Location.DataLocationTemplateRowStart + r, cell.CellTemplate.ColIndex);
            return list;
        }

        private static void AddValidate(List<ValidateInfo> list, SheetView sView, HTKKCMCValidate validate, int iRow, int iCol)
        {
            // Rows and columns are 1-based; cells with no rule, outside the sheet or on a hidden
            // row get no rule.
            if (validate == null || iRow < 1 || iCol < 1 || iRow > sView.RowCount || !sView.Rows[iRow - 1].Visible) return;
            // Id is column letters, '_', row: the form the regex in NewValidate picks out of
            // ranges.
            string cellId = HTKKFile.ColumnIndexToLetters(iCol) + "_" + iRow;
            // A rule with no MessageID reports "0158".
            string messageId = HTKKFormater.isNullString(Convert.ToString(validate.MessageID)) ? "0158" : Convert.ToString(validate.MessageID);
            string bang = Convert.ToString(validate.Bang), lonHon = Convert.ToString(validate.LonHon);
            string min = Convert.ToString(validate.MinValue), max = Convert.ToString(validate.MaxValue), maxLen = Convert.ToString(validate.MaxLen);

            bool coDuLieu = !HTKKFormater.isNullString(sView.Cells[iRow - 1, iCol - 1].Text);
            // Either bound may be empty; min "0" with no max gives "0~".
            string khoang = HTKKFormater.isNullString(min) && HTKKFormater.isNullString(max) ? "" : min + "~" + max;
            string type = Convert.ToString(validate.TypeValidate);
            // Required with no TypeValidate is checked as T005.
            if (HTKKFormater.isNullString(type) && validate.Required) type = "T005";
            // The typed rule runs only when the cell has text or is Required, so empty optional
            // cells skip it.
            bool theoLoai = !HTKKFormater.isNullString(type) && (coDuLieu || validate.Required);

            if (theoLoai) list.Add(NewValidate(type, cellId, type == "T005" ? maxLen : khoang, messageId));
            if (!HTKKFormater.isNullString(bang)) list.Add(NewValidate("T009", cellId, bang, messageId));
            if (!HTKKFormater.isNullString(lonHon)) list.Add(NewValidate("T010", cellId, lonHon, messageId));
            // T002 is not added when a typed rule other than T005 already carries the same min~max
            // range.
            if (khoang.Length > 0 && !(theoLoai && type != "T005")) list.Add(NewValidate("T002", cellId, khoang, messageId));
            // A separate T005 is added only for cells with text and only when the typed rule is
            // not T005 already, so MaxLen is never checked twice.
            if (!HTKKFormater.isNullString(maxLen) && coDuLieu && !(theoLoai && type == "T005"))
                list.Add(NewValidate("T005", cellId, maxLen, messageId));
        }

        private static ValidateInfo NewValidate(string typeValidate, string cellId, string range, string messageId)
        {
            return new ValidateInfo
            {
                TypeValidate = typeValidate,
                CellIndex = cellId,
                Range = range,
                ListCellRange = string.Join(",", Regex.Matches(range, @"\b[A-Z]{1,3}_\d+\b").Cast<Match>().Select(m => m.Value)),
                MessageError = messageId
            };
        }
    }
}
