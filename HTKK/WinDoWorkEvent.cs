/*
 * Reads the values users typed into a FarPoint spread back into the in-memory declaration
 * (WinSettings.ToKhaiInfo) and sets each sheet's CoDuLieu flag when any cell differs from its
 * template default. It also removes empty data rows and empty optional tables from both the spread
 * and the model, builds barcode strings for printing, and checks dd/MM/yyyy date text.
 * UpdateObjectValue is the main pass, and it calls CheckFormatDdmmyyyy on every date cell it
 * meets. That check may record a warning level of 2 for the sheet in the caller's levelWarning
 * dictionary. WinDoWorkPrint reads the CoDuLieu flags that UpdateObjectValue sets, so the flags
 * should be current before printing. All methods log exceptions and swallow them instead of
 * rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    /// <summary>
    /// Lớp dùng để xử lý sự kiện.
    /// </summary>
    public partial class WinDoWorkEvent
    {
        /// <summary>
        /// Cập nhật giá trị cho object bên trong ToKhai.
        /// </summary>
        /// <param name="winFpSpread">Spread chứa các sheet của tờ khai.</param>
        /// <param name="levelWarning">Mức cảnh báo theo từng sheet.</param>
        public static void UpdateObjectValue(
            FpSpread winFpSpread, Dictionary<int, int> levelWarning)
        {
            // A single try covers every sheet, so an exception part-way through leaves earlier
            // sheets updated and later sheets untouched; the exception is only logged.
            try
            {
                int activeSheet;

                // The same index is used for SheetInfos and for winFpSpread.Sheets, so the model's
                // sheet order must match the spread's sheet order.
                for (activeSheet = 0; activeSheet < WinSettings.ToKhaiInfo.SheetInfos.Count; activeSheet++)
                {
                    // Sheet slots that hold null are skipped; they get no CoDuLieu reset and their
                    // spread sheet is not read.
                    HTKKCMCSheetInfo sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[activeSheet];

                    if (sheetInfo != null)
                    {
                        // Cap nhat lai gia tri
                        WinSettings.ToKhaiInfo.SheetInfos[activeSheet].CoDuLieu = false;

                        #region Cap nhat StaicCells

                        // Template positions are 1-based, which is why every spread access below
                        // subtracts 1 from RowIndex and ColIndex.
                        List<HTKKCMCCellInfo> staticCells = sheetInfo.StaticCells;
                        string newTextValue;

                        // Each static cell is read from the spread and stored in info.Value, may
                        // mark the sheet as having data, and may then be copied into
                        // WinSettings.TTinChung.
                        for (int i = 0; i < staticCells.Count; i++)
                        {
                            HTKKCMCCellInfo info = staticCells[i];

                            // kiem tra neu row, col cua sheet lơn hon row, col cua sheet template thi khong dua vao
                            if (info.CellTemplate.RowIndex > winFpSpread.Sheets[activeSheet].NonEmptyRowCount
                                || info.CellTemplate.ColIndex > winFpSpread.Sheets[activeSheet].NonEmptyColumnCount)
                            {
                                // Cells whose 1-based template position lies past the sheet's
                                // non-empty area are skipped entirely, so their stored Value and
                                // the TTinChung copy keep their old contents. Example: with
                                // NonEmptyRowCount 10, RowIndex 10 reads row 9, while RowIndex 11
                                // is skipped.
                                continue;
                            }

                            // Neu controltype la 14 thi format lai noi dung cua cell...
                            if (info.Controltype == "14")
                            {
                                //Chuyển sang format dd/mm/yyyy 22/12/3012
                                newTextValue = WinDoWorkEvent.CheckFormatDdmmyyyy(winFpSpread, activeSheet,
                                    info.CellTemplate.RowIndex - 1, info.CellTemplate.ColIndex - 1, levelWarning);
                                // A date cell is normalized and written back before its value is
                                // read, so info.Value gets the padded form. For example, "1/2/20"
                                // becomes "01/02/2020".
                                winFpSpread.Sheets[activeSheet].Cells[info.CellTemplate.RowIndex - 1,
                                    info.CellTemplate.ColIndex - 1].Text = newTextValue;
                            }

                            // ...sau đó mới lấy giá trị từ cell đó lưu vào ToKhaiInfo.
                            info.Value = ConvertHelpers.ConvertCellValueToText(winFpSpread.Sheets[activeSheet],
                                            info.CellTemplate.RowIndex - 1, info.CellTemplate.ColIndex - 1);

                            #region Kiểm tra dữ liệu để phục vụ lưu HoSoKhaiThue

                            // Hidden rows and these specific supplementary-declaration paths never
                            // set CoDuLieu. Their value is still stored, and they still pass
                            // through the save switch below.
                            if (!winFpSpread.Sheets[activeSheet].Rows[info.CellTemplate.RowIndex - 1].Visible ||
                                info.Path == "PL01_KHBS/NDUNGKHAIBOSUNGDIEUCHINH/TongHopDCTangGiamPNop/ct2" ||
                                info.Path == "PL01_KHBS/NDUNGKHAIBOSUNGDIEUCHINH/TongHopDCTangGiamPNop/ct40/ct2" ||
                                info.Path == "PL01_KHBS/NDUNGKHAIBOSUNGDIEUCHINH/TongHopDCTangGiamPNop/ct43/ct2" ||
                                info.Path == "PL01_KHBS/NDUNGKHAIBOSUNGDIEUCHINH/TongHopDCTangGiamPNop/ct43/ct3"||
                                info.Path == "PL01_KHBS/NDUNGKHAIBOSUNGDIEUCHINH/TongHopDCTangGiamPNop/ct3")
                            {
                                // Dòng ẩn hoặc chỉ tiêu không cần kiểm tra dữ liệu
                            }
                            else if (info.Controltype == "16")
                            {
                                // For numeric cells, only a positive number counts as data; zero
                                // and negative values leave CoDuLieu unchanged.
                                if (ConvertHelpers.ConvertToDouble(info.Value) > 0)
                                    WinSettings.ToKhaiInfo.SheetInfos[activeSheet].CoDuLieu = true;
                            }
                            else if (info.Controltype == "2")
                            {
                                //với tờ khai 44, 42 mà mã được chọn là Đủ điều kiện thì không cần kiểm tra
                                if ((WinSettings.MenuID == "44" || WinSettings.MenuID == "42") 
                                    && info.Encode == "0")
                                {
                                }
                                else if ((!HTKKFormater.isNullString(info.DefaultValue)
                                    && (ConvertHelpers.ConvertToBool(info.DefaultValue) != ConvertHelpers.ConvertToBool(info.Value)))
                                    || (HTKKFormater.isNullString(info.DefaultValue) && ConvertHelpers.ConvertToBool(info.Value)))
                                {
                                    // A checkbox counts as data when its boolean differs from a
                                    // non-empty default, or when it has no default and is checked.
                                    // On menus 44 and 42, a cell whose Encode is "0" never sets
                                    // the flag.
                                    WinSettings.ToKhaiInfo.SheetInfos[activeSheet].CoDuLieu = true;
                                }
                            }
                            else if (info.Controltype == "14")
                            {
                                //Chuyển sang format dd/mm/yyyy 22/12/3012
                                newTextValue = WinDoWorkEvent.CheckFormatDdmmyyyy(winFpSpread, activeSheet,
                                    info.CellTemplate.RowIndex - 1, info.CellTemplate.ColIndex - 1, levelWarning);
                                // Date cells reach this branch only because the first check above
                                // already rewrote them. The check runs a second time on the
                                // normalized text, and date cells never set CoDuLieu in this
                                // chain.
                                winFpSpread.Sheets[activeSheet].Cells[info.CellTemplate.RowIndex - 1,
                                    info.CellTemplate.ColIndex - 1].Text = newTextValue;
                            }
                            else if (info.Controltype != "15")
                            {
                                // On menu 03, column-3 cells of sheets whose DataFile occurs as a
                                // substring of this list are skipped. The test is IndexOf, so any
                                // substring of the list also matches.
                                if (WinSettings.MenuID == "03" && info.CellTemplate.ColIndex == 3
                                    && "03_2A_TNDN;03_2B_TNDN".IndexOf(WinSettings.ToKhaiInfo.SheetInfos[activeSheet].DataFile) > -1)
                                {
                                    // This continue also skips the save switch, so these cells are
                                    // never copied into TTinChung.
                                    continue;
                                }

                                // For every other control type except "15", data means the text
                                // differs from a non-empty default, or is non-empty when there is
                                // no default. Type "15" cells never set the flag.
                                if ((!HTKKFormater.isNullString(info.DefaultValue) && !info.DefaultValue.Equals(info.Value))
                                    || (HTKKFormater.isNullString(info.DefaultValue) && !HTKKFormater.isNullString(info.Value)))
                                    WinSettings.ToKhaiInfo.SheetInfos[activeSheet].CoDuLieu = true;
                            }

                            #endregion Kiểm tra dữ liệu để phục vụ lưu HoSoKhaiThue


                            #region Lưu
                            // Known header paths are copied into the shared WinSettings.TTinChung.
                            // Two different paths feed ngayKy and nguoiKy, so whichever of them
                            // comes later in the list overwrites the other.
                            switch (info.Path)
                            {
                                case "HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/ngayKy":
                                    WinSettings.TTinChung.ngayKy = info.Value;
                                    break;
                                case "HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/nguoiKy":
                                    WinSettings.TTinChung.nguoiKy = info.Value;
                                    break;
                                case "HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/DLyThue/NVienDLy/tenNVienDLyThue":
                                    WinSettings.TTinChung.tenNVienDLyThue = info.Value;
                                    break;
                                case "HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/DLyThue/NVienDLy/cchiHNghe":
                                    WinSettings.TTinChung.cchiHNghe = info.Value;
                                    break;

                                case "HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/ngayKy":
                                    WinSettings.TTinChung.ngayKy = info.Value;
                                    break;
                                case "HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/nguoiKy":
                                    WinSettings.TTinChung.nguoiKy = info.Value;
                                    break;
                                case "HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/NNT/phuongXa":
                                    WinSettings.TTinChung.phuongXa = info.Value;
                                    break;
                                case "HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/NNT/dchiNNT":
                                    WinSettings.TTinChung.dchiNNT = info.Value;
                                    break;
                                case "HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/NNT/maHuyenNNT":
                                    WinSettings.TTinChung.maHuyenNNT = info.Value;
                                    break;
                                case "HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/NNT/tenHuyenNNT":
                                    WinSettings.TTinChung.tenHuyenNNT = info.Value;
                                    break;
                                case "HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/NNT/maTinhNNT":
                                    WinSettings.TTinChung.maTinhNNT = info.Value;
                                    break;
                                case "HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/NNT/tenTinhNNT":
                                    WinSettings.TTinChung.tenTinhNNT = info.Value;
                                    break;
                                case "HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/NNT/dthoaiNNT":
                                    WinSettings.TTinChung.dthoaiNNT = info.Value;
                                    break;
                                case "HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/NNT/faxNNT":
                                    WinSettings.TTinChung.faxNNT = info.Value;
                                    break;
                                case "HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/NNT/emailNNT":
                                    WinSettings.TTinChung.emailNNT = info.Value;
                                    break;
                            }
                            #endregion Lưu
                        }

                        #endregion Cap nhat StaicCells


                        #region Tables...

                        // The table list is re-read from sheetInfo after any table is removed,
                        // because the removal helpers change sheetInfo.Tables.
                        List<HTKKCMCTableInfo> tables = sheetInfo.Tables;

                        for (int t = 0; t < tables.Count; t++)
                        {
                            // noValue stays true only while no header or footer cell of this table
                            // holds data. It decides below whether an empty table may be removed.
                            bool noValue = true;

                            HTKKCMCTableInfo info = tables[t];

                            #region Header

                            ///update header nếu có
                            if (info.Header.Length > 0)
                            {
                                // Header cells are handled like static cells, but numeric cells
                                // count when they are non-zero, so negative amounts also mark data
                                // here.
                                for (int i = 0; i < info.Header.StaticCells.Count; i++)
                                {
                                  
                                    // The value is stored before the column-2 skip below, so
                                    // column-2 header cells are saved but never mark data.
                                    info.Header.StaticCells[i].Value = ConvertHelpers.ConvertCellValueToTextWithControlType(
                                        winFpSpread.Sheets[activeSheet],
                                        info.Header.StaticCells[i].CellTemplate.RowIndex - 1, info.Header.StaticCells[i].CellTemplate.ColIndex - 1,
                                        info.Header.StaticCells[i].Controltype);

                                    //bỏ qua cột 2 ?
                                    if (info.Header.StaticCells[i].CellTemplate.ColIndex == 2) continue;

                                    // A numeric header cell that is non-zero marks the sheet as
                                    // having data and clears noValue.
                                    if (info.Header.StaticCells[i].Controltype == "16")
                                    {
                                        if (ConvertHelpers.ConvertToDouble(info.Header.StaticCells[i].Value) != 0)
                                        {
                                            WinSettings.ToKhaiInfo.SheetInfos[activeSheet].CoDuLieu = true;
                                            noValue = false;
                                        }
                                    }
                                    else if (info.Header.StaticCells[i].Controltype == "2")
                                    {
                                        // The checkbox rule is the same as for static cells: the
                                        // boolean differs from a non-empty default, or there is no
                                        // default and the box is checked.
                                        if ((!HTKKFormater.isNullString(info.Header.StaticCells[i].DefaultValue)
                                            && (ConvertHelpers.ConvertToBool(info.Header.StaticCells[i].DefaultValue) != ConvertHelpers.ConvertToBool(info.Header.StaticCells[i].Value)))
                                            || (HTKKFormater.isNullString(info.Header.StaticCells[i].DefaultValue) && ConvertHelpers.ConvertToBool(info.Header.StaticCells[i].Value)))
                                        {
                                            WinSettings.ToKhaiInfo.SheetInfos[activeSheet].CoDuLieu = true;
                                            noValue = false;
                                        }
                                    }
                                    else if (info.Header.StaticCells[i].Controltype == "14")
                                    {
                                        //Chuyển sang format dd/mm/yyyy 22/12/3012
                                        newTextValue = WinDoWorkEvent.CheckFormatDdmmyyyy(winFpSpread, activeSheet,
                                            info.Header.StaticCells[i].CellTemplate.RowIndex - 1, info.Header.StaticCells[i].CellTemplate.ColIndex - 1, levelWarning);
                                        // The normalized date is written to the cell, but Value
                                        // was read earlier, before this rewrite. The comparison
                                        // below therefore uses the text as it was before
                                        // normalization.
                                        winFpSpread.Sheets[activeSheet].Cells[info.Header.StaticCells[i].CellTemplate.RowIndex - 1,
                                            info.Header.StaticCells[i].CellTemplate.ColIndex - 1].Text = newTextValue;

                                        if ((!HTKKFormater.isNullString(info.Header.StaticCells[i].DefaultValue) && !info.Header.StaticCells[i].DefaultValue.Equals(info.Header.StaticCells[i].Value))
                                            || (HTKKFormater.isNullString(info.Header.StaticCells[i].DefaultValue) && !HTKKFormater.isNullString(info.Header.StaticCells[i].Value)))
                                        {
                                            WinSettings.ToKhaiInfo.SheetInfos[activeSheet].CoDuLieu = true;
                                            noValue = false;
                                        }
                                    }
                                    else
                                    {
                                        // All remaining header types use the plain rule: the text
                                        // differs from a non-empty default, or is non-empty when
                                        // there is no default.
                                        if ((!HTKKFormater.isNullString(info.Header.StaticCells[i].DefaultValue) && !info.Header.StaticCells[i].DefaultValue.Equals(info.Header.StaticCells[i].Value))
                                            || (HTKKFormater.isNullString(info.Header.StaticCells[i].DefaultValue) && !HTKKFormater.isNullString(info.Header.StaticCells[i].Value)))
                                        {
                                            WinSettings.ToKhaiInfo.SheetInfos[activeSheet].CoDuLieu = true;
                                            noValue = false;
                                        }
                                    }
                                }
                            }

                            #endregion Header


                            #region Footer

                            ///update footer nếu có
                            if (info.Footer.Length > 0)
                            {
                                // Footer cells have no column-2 skip and no numeric or checkbox
                                // special case; every footer cell uses the plain text comparison.
                                for (int i = 0; i < info.Footer.StaticCells.Count; i++)
                                {

                                    info.Footer.StaticCells[i].Value = ConvertHelpers.ConvertCellValueToTextWithControlType(
                                        winFpSpread.Sheets[activeSheet],
                                        info.Footer.StaticCells[i].CellTemplate.RowIndex - 1, info.Footer.StaticCells[i].CellTemplate.ColIndex - 1,
                                        info.Footer.StaticCells[i].Controltype);

                                    if (info.Footer.StaticCells[i].Controltype == "14")
                                    {
                                        //Chuyển sang format dd/mm/yyyy 22/12/3012
                                        newTextValue = WinDoWorkEvent.CheckFormatDdmmyyyy(winFpSpread, activeSheet,
                                            info.Footer.StaticCells[i].CellTemplate.RowIndex - 1, info.Footer.StaticCells[i].CellTemplate.ColIndex - 1, levelWarning);
                                        // As in the header, the date is rewritten after Value was
                                        // read, so the comparison uses the raw text.
                                        winFpSpread.Sheets[activeSheet].Cells[info.Footer.StaticCells[i].CellTemplate.RowIndex - 1,
                                            info.Footer.StaticCells[i].CellTemplate.ColIndex - 1].Text = newTextValue;
                                    }

                                    // Any footer cell that differs from its default marks the
                                    // sheet as having data and clears noValue.
                                    if ((!HTKKFormater.isNullString(info.Footer.StaticCells[i].DefaultValue)
                                        && !info.Footer.StaticCells[i].DefaultValue.Equals(info.Footer.StaticCells[i].Value))
                                        || (HTKKFormater.isNullString(info.Footer.StaticCells[i].DefaultValue)
                                        && !HTKKFormater.isNullString(info.Footer.StaticCells[i].Value)))
                                    {
                                        WinSettings.ToKhaiInfo.SheetInfos[activeSheet].CoDuLieu = true;
                                        noValue = false;
                                    }
                                }
                            }
                            #endregion Footer

                            //remove sheet nếu bỏ qua header/bảng theo yêu cầu
                            if (info.Header.StaticCells.Count > 0 && info.RowsInfo.Cells.Count == 0 && noValue != false
                                && (sheetInfo.Tables[t].TableID != "1"))
                            {
                                // A table is removed when it has header cells, defines no row
                                // cells, has no header or footer data, and its TableID is not "1".
                                // The table is removed from the sheet and from sheetInfo, and then
                                // the sheet's template positions are reindexed.
                                WinSpreadProcess.RemoveTable(winFpSpread.Sheets[activeSheet], t, sheetInfo);
                                WinSpreadProcess.fpSpReindexingSheetTemplate(winFpSpread.Sheets[activeSheet], sheetInfo);
                                // Duyệt lại các bảng từ đầu
                                tables = sheetInfo.Tables;
                                // Setting t to -1 and then continuing makes the loop's t++ restart
                                // at table 0, because removal shifts the indexes of the remaining
                                // tables.
                                t = -1;
                                continue;
                            }

                            #region Rowinfo

                            // Xóa dãy dòng rỗng ở Table
                            HTKKCMCRowInfo rowInfo = info.RowsInfo;

                            // The same variable is reused for each data cell so that its cell type
                            // can be checked for a date mask.
                            FarPoint.Win.Spread.Cell cell = null;

                            ///Hai For lồng nhau để lấy dữ liệu trong bảng k/khai ra  

                            for (int iRow = 0; iRow < info.RowsValues.Count; iRow++)
                            {
                                // noValueDefault stays true while no cell in this row holds a
                                // non-empty value that differs from its default. An all-default
                                // row is treated as empty.
                                bool noValueDefault = true;

                                // Each RowsValues entry is one data row. Its position on the sheet
                                // is DataLocationTemplateRowStart - 1 + iRow.
                                HTKKCMCRowValue values = info.RowsValues[iRow];
                                List<String> list = values.RowValue;
                                // Only value slots that have a matching RowsInfo cell definition
                                // are refreshed and compared; extra slots keep their old text.
                                for (int iCell = 0; iCell < list.Count; iCell++)
                                {
                                    if (info.RowsInfo.Cells.Count > iCell)
                                    {
                                        /// 2009 31/12 thêm điều kiện cho numofrows? nếu ko có file mẫu 02-GTGT tháng 12-2009 văng lỗi
                                        if (info.Location.DataLocationTemplateRowStart - 1 + iRow > winFpSpread.Sheets[activeSheet].NonEmptyRowCount
                                            || info.RowsInfo.Cells[iCell].CellTemplate.ColIndex - 1 > winFpSpread.Sheets[activeSheet].NonEmptyColumnCount)
                                            continue;

                                        //nếu dữ liệu sheet ko có (có thể bị xóa từ file mẫu) thì  không lấy 
                                        //phải như vậy vì nếu ở bảng kê hóa đơn cũ row=0 => dataloca
                                        list[iCell] = ConvertHelpers.ConvertCellValueToText(winFpSpread.Sheets[activeSheet],
                                                           info.Location.DataLocationTemplateRowStart - 1 + iRow,
                                                           info.RowsInfo.Cells[iCell].CellTemplate.ColIndex - 1);


                                        //với từng ô có dd/MM/yyyy, nếu ô mẫu Ok, ô dữ liệu Err do vô tình xóa, thay số... sẽ gây lỗi
                                        cell = winFpSpread.Sheets[activeSheet].Cells[info.Location.DataLocationTemplateRowStart - 1 + iRow,
                                            info.RowsInfo.Cells[iCell].CellTemplate.ColIndex - 1];
                                        // A cell counts as a date only when its type string is
                                        // "MaskCellType" and its mask is exactly "00/00/0000";
                                        // those cells are normalized in place.
                                        if (cell.CellType.ToString() == "MaskCellType")
                                        {
                                            MaskCellType maskType = cell.CellType as MaskCellType;
                                            if (maskType.Mask == ("00/00/0000"))
                                            {
                                                //Chuyển sang format dd/mm/yyyy 22/12/3012
                                                newTextValue = WinDoWorkEvent.CheckFormatDdmmyyyy(winFpSpread, activeSheet,
                                                    info.Location.DataLocationTemplateRowStart - 1 + iRow, info.RowsInfo.Cells[iCell].CellTemplate.ColIndex - 1, levelWarning);
                                                // list[iCell] was read before this rewrite, so the
                                                // default comparison below sees the text as typed.
                                                cell.Text = newTextValue;
                                            }
                                        }

                                        // A default of "NA" turns off the data check for this
                                        // column; the value is still stored.
                                        string defaultValue = ConvertHelpers.ConvertToString(rowInfo.Cells[iCell].DefaultValue);
                                        if (iCell < list.Count)
                                        {
                                            if (!defaultValue.Equals("NA"))
                                            {
                                                #region Convert to String

                                                // A numeric default is turned into the double's
                                                // string form so that it can be compared as text
                                                // with the cell value.
                                                if (rowInfo.Cells[iCell].Controltype == "16")
                                                {
                                                    defaultValue = ConvertHelpers.ConvertToDouble(rowInfo.Cells[iCell].DefaultValue).ToString();
                                                }
                                                else if (rowInfo.Cells[iCell].Controltype == "2")
                                                {
                                                    // A checkbox default is mapped to "True" or "False"
                                                    // so that it matches the text read from a checkbox
                                                    // cell.
                                                    defaultValue = ConvertHelpers.ConvertToBool(defaultValue) ? "True" : "False";
                                                }

                                                #endregion

                                                // Only a non-empty value outside column 2 can mark a
                                                // row as having data. An empty cell never counts,
                                                // even when its default is non-empty.
                                                if (!string.IsNullOrEmpty(list[iCell])
                                                && defaultValue != null
                                                && !defaultValue.Equals(list[iCell])
                                                && rowInfo.Cells[iCell].CellTemplate.ColIndex != 2
                                                )
                                                {
                                                    // A single differing cell is enough to keep the row
                                                    // and mark the sheet as having data.
                                                    noValueDefault = false;
                                                    WinSettings.ToKhaiInfo.SheetInfos[activeSheet].CoDuLieu = true;
                                                }
                                            }
                                        }
                                    }
                                }

                                // An all-default row is deleted while the table still has more
                                // than one row. Otherwise it may cause the whole table to be
                                // removed.
                                if (noValueDefault)
                                {
                                    // r is the spread row of this data row, derived from the
                                    // table's 1-based data start.
                                    int r = sheetInfo.Tables[t].Location.DataLocationTemplateRowStart - 1 + iRow;
                                    if (sheetInfo.Tables[t].RowsValues.Count > 1)
                                    {
                                        // The row is removed from the model and from the spread,
                                        // and the table's template positions are reindexed to
                                        // match.
                                        sheetInfo.Tables[t].RowsValues.RemoveAt(iRow);
                                        WinSpreadProcess.RemoveDataRows(winFpSpread.Sheets[activeSheet], r, 1, sheetInfo);
                                        WinSpreadProcess.fpSpReindexingTableTemplate(
                                            winFpSpread.Sheets[activeSheet], sheetInfo.Tables[t]);
                                        // iRow is decremented so that the row which moved into
                                        // this index is examined on the next pass.
                                        iRow--;
                                    }

                                    
                                    // This removal check runs for any table other than "1" once it
                                    // is down to one row. That last row must not need validation
                                    // according to GeneralFunctions.HaveToValidateRow, and the
                                    // table must define row cells.
                                    if (sheetInfo.Tables[t].TableID != "1"
                                        && sheetInfo.Tables[t].RowsValues.Count == 1
                                        && !GeneralFunctions.HaveToValidateRow(sheetInfo.Tables[t].RowsInfo, sheetInfo.Tables[t].RowsValues[0].RowValue.ToArray())
                                        && sheetInfo.Tables[t].RowsInfo.Cells.Count > 0
                                        )
                                    {
                                        // The table is removed only if its header and footer also
                                        // held no data.
                                        if (noValue)
                                        {
                                            WinSpreadProcess.RemoveTable(winFpSpread.Sheets[activeSheet], t, sheetInfo);
                                            //reindex lại \yêu cầu đánh lại số thứ tự template trên sheet
                                            WinSpreadProcess.fpSpReindexingSheetTemplate(winFpSpread.Sheets[activeSheet], sheetInfo);
                                            // Duyệt lại các bảng từ đầu
                                            tables = sheetInfo.Tables;
                                            // Setting t to -1 and breaking out of the row loop
                                            // lets t++ restart the table scan at 0 after the
                                            // removal.
                                            t = -1;
                                            // The break leaves the row loop immediately, because
                                            // the table being scanned no longer exists.
                                            break;
                                        }

                                    }
                                }
                                else
                                {
                                    /// update giá trị  HTKKCMCRowValue   
                                    WinSettings.ToKhaiInfo.SheetInfos[activeSheet].CoDuLieu = true;
                                }

                            }

                            #endregion Rowinfo

                        }
                    #endregion Table
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged under the method's own name, and processing stops for all
                // remaining sheets.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }   

        /// <summary>
        /// Viết tắt các method gọi chức năng in.
        /// </summary>
        public static void WinDoWorkPrint(FpSpread winFpSpread, HTKKPeriodInfo periodInfo)
        {
            // lastValue is updated with each sheet index added to the barcode.
            int lastValue = 0;
            string firstBarcode = "";

            try
            {
                // The array handed to the print form holds two entries: the prefix first, then the
                // full concatenated barcode.
                List<string> barcodeInValues = new List<string>();
                // GetPrefix uses the same declaration, period and header information as
                // GetPrefixFirstBarcode below.
                barcodeInValues.Add(WinDoWorkEvent.GetPrefix(WinSettings.ToKhaiInfo, periodInfo, WinSettings.HTKKHeaderInfo));
                // firstBarcode is put in front of sheet 0's data to start the full barcode string.
                firstBarcode = WinDoWorkEvent.GetPrefixFirstBarcode(WinSettings.ToKhaiInfo, periodInfo, WinSettings.HTKKHeaderInfo);

                Dictionary<string, string> barcodeList = new Dictionary<string, string>();
                // Keys in barcodeList are "0" for sheet 0, then "1", "2" and so on for each later
                // sheet that has data. Keys never repeat, so Add does not throw.
                int numberSheetTokhai = 1;
                //Tờ 01
                string barcodeID = firstBarcode + WinDoWorkEvent.WinDoWorkGetBarcodeFromSheet(winFpSpread.Sheets[0], WinSettings.ToKhaiInfo.SheetInfos[0]);
                // The sheet-0 entry is converted to TCVN on its own, while barcodeID keeps the raw
                // text until it is converted at the end.
                barcodeList.Add("0", ConvertHelpers.UNICODETOTCVN(barcodeID));
                // On menu 33, only sheet 0 goes into the barcode.
                if (periodInfo.menuID != "33")
                {
                    for (int iSheet = 1; iSheet < WinSettings.ToKhaiInfo.SheetInfos.Count; iSheet++)
                    {
                        // On menu 37, a sheet is included when CoDuLieu is set. On other menus, a
                        // sheet is included when its SheetName is a key in WinSettings.DicSheet.
                        if (WinSettings.ToKhaiInfo.SheetInfos[iSheet] != null)
                            if ((periodInfo.menuID != "37" && WinSettings.DicSheet.ContainsKey(WinSettings.ToKhaiInfo.SheetInfos[iSheet].SheetName))
                                 || (periodInfo.menuID == "37" && WinSettings.ToKhaiInfo.SheetInfos[iSheet].CoDuLieu == true))
                            {
                                string tmpStrSheet = string.Empty;
                                lastValue = iSheet;
                                // Every included sheet is appended to barcodeID, but only sheets
                                // with data get their own barcodeList entry. Example: if sheets 1
                                // and 2 are included and only sheet 2 has data, barcodeID holds
                                // sheets 0, 1 and 2, and barcodeList holds "0" and "1" (sheet 2).
                                tmpStrSheet = WinDoWorkEvent.WinDoWorkGetBarcodeFromSheet(
                                    winFpSpread.Sheets[iSheet], WinSettings.ToKhaiInfo.SheetInfos[iSheet]);
                                barcodeID = barcodeID + tmpStrSheet;
                                // Each per-sheet string is converted on its own, after its raw
                                // form has been appended to barcodeID.
                                tmpStrSheet = ConvertHelpers.UNICODETOTCVN(tmpStrSheet);
                                if (WinSettings.ToKhaiInfo.SheetInfos[iSheet].CoDuLieu == true)
                                {
                                    // Entries are numbered in sheet order, skipping sheets without
                                    // data.
                                    barcodeList.Add(numberSheetTokhai.ToString(), tmpStrSheet);
                                    numberSheetTokhai++;
                                }
                            }
                    }
                }
                // The whole concatenated barcode is converted to TCVN once, here, after every
                // sheet has been appended.
                barcodeID = ConvertHelpers.UNICODETOTCVN(barcodeID);
                // The final barcode text is written to the log.
                HTKKFile.Log("BACODE: " + barcodeID);

                barcodeInValues.Add(barcodeID);

                // The print option form receives the prefix and barcode array, the spread, and the
                // per-sheet barcode dictionary.
                frmHTKKPrintOption frmPrint = new frmHTKKPrintOption(barcodeInValues.ToArray(), winFpSpread, barcodeList);
                // The form is hosted inside the declaration window's child panel, not shown as a
                // separate window.
                FormProcess.AddControl(frmPrint, WinSettings.myWinToKhai.panelChild);
            }
            catch (Exception ex)
            {
                // On an exception, the print form is not opened and the error is only logged.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        #region Check Format Date (Ngày tháng)

        /// <summary>
        /// Kiểm tra dữ liệu khi TextChanged ở control NgayTháng
        /// </summary>
        /// <param name="sDate"></param>
        /// <returns></returns>
        public static string CheckFormatDateOnChange(string sDate)
        {
            // The input is returned unchanged when it is blank, or when an exception occurs before
            // result is reassigned.
            string result = sDate;
            // checkResult collects every failed rule; the message is shown once at the end, not at
            // each failure.
            bool checkResult = true;

            try
            {
                string[] strDate;
                string dd = "";
                string mm = "";
                string yy = "";

                //Rule: Chỉ cho phép nhập số
                if (!sDate.Trim().Equals("") || sDate.Trim().Length > 0)
                {
                    // The text must have at least three '/'-separated parts. Fewer parts throw an
                    // index exception, which is logged, and the original text is returned without
                    // a message.
                    strDate = sDate.Split(new char[] { '/' });
                    dd = strDate[0];
                    mm = strDate[1];
                    // Dots are stripped from the year part, so "2020." becomes "2020".
                    yy = strDate[2].Replace(".", "");

                    // A day from 1 to 31 is padded to two digits, for example "5" becomes "05";
                    // any other day fails the check.
                    if (ConvertHelpers.ConvertToInt(dd, 0) >= 1 && ConvertHelpers.ConvertToInt(dd, 0) <= 31)
                    {
                        dd = dd.PadLeft(2, '0');
                    }
                    else
                    {
                        checkResult = false;
                    }

                    // A month from 1 to 12 is padded to two digits; any other month fails the
                    // check.
                    if (ConvertHelpers.ConvertToInt(mm, 0) >= 1 && ConvertHelpers.ConvertToInt(mm, 0) <= 12)
                    {
                        mm = mm.PadLeft(2, '0');

                    }
                    else
                    {
                        checkResult = false;

                    }

                    // A year from 0 to 999 gets 2000 added, so "20" becomes "2020". A year from
                    // 1000 to 1899 is rejected, and 1900 to 9999 is kept as typed.
                    if (ConvertHelpers.ConvertToInt(yy, 0) >= 0 && ConvertHelpers.ConvertToInt(yy, 0) <= 9999)
                    {
                        if (ConvertHelpers.ConvertToInt(yy, 0) >= 0 && ConvertHelpers.ConvertToInt(yy, 0) <= 999)
                        {
                            yy = ConvertHelpers.ConvertToString(2000 + ConvertHelpers.ConvertToInt(yy, 0));
                        }

                        if (ConvertHelpers.ConvertToInt(yy, 0) < 1900)
                        {
                            checkResult = false;
                        }
                    }
                    else
                    {
                        checkResult = false;
                    }

                    // The rebuilt string is parsed exactly as dd/MM/yyyy, which also rejects
                    // impossible dates such as 31/02/2020. tmpDate stays MinValue when parsing
                    // fails.
                    result = dd + "/" + mm + "/" + yy;
                    DateTime tmpDate = DateTime.MinValue;
                    DateTime.TryParseExact(result, "dd/MM/yyyy", CultureInfo.CurrentCulture
                        , DateTimeStyles.None, out tmpDate);
                    if (tmpDate == DateTime.MinValue)
                    {
                        checkResult = false;
                    }
                }

                // On any failed rule, message "0403" is shown modally and an empty string is
                // returned, so the caller's control is cleared.
                if (!checkResult)
                {
                    frmMessage frmMessage = new frmMessage("0403"
                       , "3", "1", "Thông báo");
                    frmMessage.ShowDialog();

                    result = "";

                }


            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return result;
        }

        /// <summary>
        /// Kiểm tra ngày tháng
        /// </summary>
        /// <param name="winFpSpread"></param>
        /// <param name="activeSheet"></param>
        /// <param name="iRow"></param>
        /// <param name="iCol"></param>
        /// <returns></returns>
        public static string CheckFormatDdmmyyyy(FpSpread winFpSpread, int activeSheet, int iRow, int iCol, Dictionary<int, int> levelWarning)
        {
            // The cell text is read once here; every failure path returns this original text, so a
            // caller that writes the result back leaves invalid input as it was.
            string text = winFpSpread.Sheets[activeSheet].Cells[iRow, iCol].Text;
            string result = text;

            try
            {
                string[] date;
                string dd = "";
                string mm = "";
                string yy = "";

                //Rule: Chỉ cho phép nhập số
                if (!text.Trim().Equals("") || text.Trim().Length > 0)
                {
                    // Fewer than three '/'-separated parts throw; the exception is caught and
                    // logged, and the original text comes back with no pink mark.
                    date = text.Split(new char[] { '/' });
                    dd = date[0];
                    mm = date[1];
                    yy = date[2].Replace(".", "");

                    // Checks stop at the first rule that fails. Each failure marks the cell and
                    // returns immediately.
                    if (ConvertHelpers.ConvertToInt(dd, 0) >= 1 && ConvertHelpers.ConvertToInt(dd, 0) <= 31)
                    {
                        dd = dd.PadLeft(2, '0');
                    }
                    else
                    {
                        // The cell is highlighted with message 0403 as its note, and the sheet's
                        // isValidData is cleared. This method never sets isValidData back to true.
                        HTKKFile.SetNodeBackGroundPink(winFpSpread.Sheets[activeSheet]
                            , iRow, iCol, HTKKFile.GetMessage("0403"), 0);
                        WinSettings.ToKhaiInfo.SheetInfos[activeSheet].isValidData = false;
                        //Đánh số lớp cảnh báo
                        int tmp;
                        // Either branch leaves levelWarning[activeSheet] equal to 2, overwriting
                        // any level already recorded for the sheet.
                        if (levelWarning.TryGetValue(activeSheet, out tmp))
                        {
                            levelWarning[activeSheet] = 2;
                        }
                        else
                        {
                            levelWarning.Add(activeSheet, 2);
                        }
                        return result;
                    }

                    // The month must be 1 to 12; failures are handled the same way as a bad day.
                    if (ConvertHelpers.ConvertToInt(mm, 0) >= 1 && ConvertHelpers.ConvertToInt(mm, 0) <= 12)
                    {
                        mm = mm.PadLeft(2, '0');
                    }
                    else
                    {
                        HTKKFile.SetNodeBackGroundPink(winFpSpread.Sheets[activeSheet]
                            , iRow, iCol, HTKKFile.GetMessage("0403"), 0);
                        WinSettings.ToKhaiInfo.SheetInfos[activeSheet].isValidData = false;
                        //Đánh số lớp cảnh báo
                        int tmp;
                        if (levelWarning.TryGetValue(activeSheet, out tmp))
                        {
                            levelWarning[activeSheet] = 2;
                        }
                        else
                        {
                            levelWarning.Add(activeSheet, 2);
                        }
                        return result;
                    }
                    // Year rules match CheckFormatDateOnChange: 0 to 999 gets 2000 added, and
                    // anything below 1900 or above 9999 fails.
                    if (ConvertHelpers.ConvertToInt(yy, 0) >= 0 && ConvertHelpers.ConvertToInt(yy, 0) <= 9999)
                    {
                        if (ConvertHelpers.ConvertToInt(yy, 0) >= 0 && ConvertHelpers.ConvertToInt(yy, 0) <= 999)
                        {
                            yy = ConvertHelpers.ConvertToString(2000 + ConvertHelpers.ConvertToInt(yy, 0));
                        }

                        // This check catches years from 1000 to 1899, because smaller years were
                        // already moved into the 2000s.
                        if (ConvertHelpers.ConvertToInt(yy, 0) < 1900)
                        {
                            HTKKFile.SetNodeBackGroundPink(winFpSpread.Sheets[activeSheet]
                                , iRow, iCol, HTKKFile.GetMessage("0403"), 0);
                            WinSettings.ToKhaiInfo.SheetInfos[activeSheet].isValidData = false;
                            //Đánh số lớp cảnh báo
                            int tmp;
                            if (levelWarning.TryGetValue(activeSheet, out tmp))
                            {
                                levelWarning[activeSheet] = 2;
                            }
                            else
                            {
                                levelWarning.Add(activeSheet, 2);
                            }
                            return result;
                        }
                    }
                    else
                    {
                        HTKKFile.SetNodeBackGroundPink(winFpSpread.Sheets[activeSheet]
                            , iRow, iCol, HTKKFile.GetMessage("0403"), 0);
                        WinSettings.ToKhaiInfo.SheetInfos[activeSheet].isValidData = false;
                        //Đánh số lớp cảnh báo
                        int tmp;
                        if (levelWarning.TryGetValue(activeSheet, out tmp))
                        {
                            levelWarning[activeSheet] = 2;
                        }
                        else
                        {
                            levelWarning.Add(activeSheet, 2);
                        }
                        return result;
                    }

                    // The normalized text, for example "01/02/2020" from "1/2/20", is what callers
                    // write back into the cell.
                    result = dd + "/" + mm + "/" + yy;
                    DateTime tmpDate = DateTime.MinValue;
                    DateTime.TryParseExact(result, "dd/MM/yyyy", CultureInfo.CurrentCulture
                        , DateTimeStyles.None, out tmpDate);
                    // An exact dd/MM/yyyy parse in the current culture rejects day and month
                    // combinations that do not exist, for example 30/02/2020.
                    if (tmpDate == DateTime.MinValue)
                    {
                        HTKKFile.SetNodeBackGroundPink(winFpSpread.Sheets[activeSheet]
                            , iRow, iCol, HTKKFile.GetMessage("0403"), 0);
                        WinSettings.ToKhaiInfo.SheetInfos[activeSheet].isValidData = false;
                        //Đánh số lớp cảnh báo
                        int tmp;
                        if (levelWarning.TryGetValue(activeSheet, out tmp))
                        {

                            levelWarning[activeSheet] = 2;

                        }
                        else
                        {
                            levelWarning.Add(activeSheet, 2);
                        }
                        return result;
                    }

                    // A valid date clears the cell's validation mark.
                    HTKKFile.RemoveValidate(winFpSpread.Sheets[activeSheet]
                        , iRow, iCol, false);
                }
                else
                {
                    // For an empty cell, the mark is cleared only when its note is the 0403 date
                    // message, so notes left by other checks stay.
                    if (winFpSpread.Sheets[activeSheet].Cells[iRow, iCol].Note.Equals(HTKKFile.GetMessage("0403")))
                        HTKKFile.RemoveValidate(winFpSpread.Sheets[activeSheet]
                        , iRow, iCol, false);
                }


            }
            catch (Exception ex)
            {
                // Exceptions are logged and the current result is returned, which is normally the
                // original cell text.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return result;
        }

        #endregion Check Format Date (Ngày tháng)
    }
}
