/*
 * Builds the supplementary-declaration (KHBS) part of the declaration spreadsheet, which lives in
 * the last two sheets, found by counting back from the end of WinSettings.ToKhaiInfo.SheetInfos
 * (index Count-1 and Count-2). SetHeaderKHBSMoi writes the period text and taxpayer fields into
 * both sheets, then calls SetThongTinChungNguoiKyNgayKyKHBS, which copies the agent, certificate,
 * signer and signing-date text from sheet 0 into both signature blocks. TongHopKhbsMoi rebuilds
 * the tables of the last sheet: it clears old tables and rows, then builds one table per entry of
 * dicToKhaiPhuLucKHBS with rows taken from the child nodes of _mapMct, and ends with manual-row
 * defaults, empty-table removal, reindexing, locking and the column 7/8/9 copy. Cell addresses
 * such as "O_6" become index pairs through GeneralFunctions.ArrayCellId, used here with element
 * [1] as row and [0] as column. Each method logs exceptions through HTKKFile.Log and does not
 * rethrow, so a failure leaves earlier writes in place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.Xml;
using FarPoint.Win.Spread;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class frmWinToKhai : System.Windows.Forms.Form
    {
        /// <summary>
        /// Fills the headers of both KHBS sheets: the first parameter gets the template code,
        /// period text, submission count, taxpayer name and tax code, and the second gets the same
        /// fields at its own addresses plus the tax agent's name, code, contract number and
        /// contract date.
        /// </summary>
        private void SetHeaderKHBSMoi(SheetView sView_01_1_KHBS, SheetView sView_01_KHBS)
        {
            try
            {
                // Each ArrayCellId result is indexed below as [1] for the row and [0] for the
                // column of the target cell.
                int[] arrCtNganHangAddress = GeneralFunctions.ArrayCellId("O_6");
                int[] arrNgayNopKHBSAddress = GeneralFunctions.ArrayCellId("O_10");
                int[] arrSoLanNopKHBSAddress = GeneralFunctions.ArrayCellId("O_12");
                int[] arrTenNNTAddress = GeneralFunctions.ArrayCellId("O_14");
                int[] arrMaSoNNTAddress = GeneralFunctions.ArrayCellId("O_16");
                int[] arrPK01_1_Ma_Tien_Ngan_HangAddress = GeneralFunctions.ArrayCellId("M_74");
                int[] arrPK01_1_Ma_Hoat_DongAddress = GeneralFunctions.ArrayCellId("M_76");
                int[] arrPK01_1_TChieu_Ma_Tien_Ngan_HangAddress = GeneralFunctions.ArrayCellId("X_74");
                int[] arrPK01_1_TChieu_Ma_Hoat_DongAddress = GeneralFunctions.ArrayCellId("X_76");
                int[] arrPK01_ctNganHangAddress = GeneralFunctions.ArrayCellId("L_6");
                int[] arrPK01_Ma_Tien_Ngan_HangAddress = GeneralFunctions.ArrayCellId("L_8");
                int[] arrPK01_ngayNopKHBSAddress = GeneralFunctions.ArrayCellId("L_10");
                int[] arrPK01_soLanNopKHBSAddress = GeneralFunctions.ArrayCellId("L_12");
                int[] arrPK01_tenNNTAddress = GeneralFunctions.ArrayCellId("L_14");
                int[] arrPK01_maSoNNTAddress = GeneralFunctions.ArrayCellId("L_16");
                int[] arrPK01_TenDL_ThueAddress = GeneralFunctions.ArrayCellId("L_18");
                int[] arrPK01_MaDL_ThueAddress = GeneralFunctions.ArrayCellId("L_20");
                int[] arrPK01_SoHDAddress = GeneralFunctions.ArrayCellId("L_22");
                int[] arrPK01_NgayHDAddress = GeneralFunctions.ArrayCellId("L_24");

                int[] arrPK01_1_TChieu_NgayKyAddress = GeneralFunctions.ArrayCellId("J_137");
                int[] arrPK01_1_TChieu_NguoiKyAddress = GeneralFunctions.ArrayCellId("J_139");
                int[] arrPK01_1_NgayKyAddress = GeneralFunctions.ArrayCellId("U_137");
                int[] arrPK01_1_NguoiKyAddress = GeneralFunctions.ArrayCellId("U_139");

                // The period text depends on kieuKy; a code matching none of the checks leaves it
                // empty, so the period cells are cleared. For example kieuKy "Q", quy "3" and a
                // year value Y give "Quý 3 năm Y".
                string kyKhaiKHBS = "";
                if (WinSettings.TTinChung.kieuKy == "Y")
                {
                    // For a yearly period the month range is preferred over the day range when
                    // both are set, and with neither only the year is shown.
                    if (!string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiTuThang))
                        kyKhaiKHBS = "Năm " + WinSettings.TTinChung.nam + " (Từ tháng " + WinSettings.TTinChung.kyKKhaiTuThang + " Đến tháng " + WinSettings.TTinChung.kyKKhaiDenThang + ")";
                    else if (!string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiTuNgay))
                        kyKhaiKHBS = "Năm " + WinSettings.TTinChung.nam + " (Từ ngày " + WinSettings.TTinChung.kyKKhaiTuNgay + " Đến ngày " + WinSettings.TTinChung.kyKKhaiDenNgay + ")";
                    else
                        kyKhaiKHBS = "Năm " + WinSettings.TTinChung.nam;
                }
                // "Năm".ToLower() turns the word to lower case so it reads mid-sentence; the same
                // holds for "Tháng" below. These checks are separate ifs, but each tests a
                // different code, so at most one of them sets the text.
                if (WinSettings.TTinChung.kieuKy == "M")
                    kyKhaiKHBS = "Tháng " + WinSettings.TTinChung.thang + " " + "Năm".ToLower() + " " + WinSettings.TTinChung.nam;
                if (WinSettings.TTinChung.kieuKy == "Q")
                    kyKhaiKHBS = "Quý " + WinSettings.TTinChung.quy + " " + "Năm".ToLower() + " " + WinSettings.TTinChung.nam;
                if (WinSettings.TTinChung.kieuKy == "D")
                    kyKhaiKHBS = "Từng lần phát sinh ngày " + WinSettings.TTinChung.ngay + " " + "Tháng".ToLower() + " " + WinSettings.TTinChung.thang + " " +
                        "Năm".ToLower() + " " + WinSettings.TTinChung.nam;
                // The "D_D" and "K" codes produce the same from-date/to-date text.
                if (WinSettings.TTinChung.kieuKy == "D_D")
                    kyKhaiKHBS = "Từ ngày " + WinSettings.TTinChung.kyKKhaiTuNgay + " Đến ngày " + WinSettings.TTinChung.kyKKhaiDenNgay;
                if (WinSettings.TTinChung.kieuKy == "K")
                    kyKhaiKHBS = "Từ ngày " + WinSettings.TTinChung.kyKKhaiTuNgay + " Đến ngày " + WinSettings.TTinChung.kyKKhaiDenNgay;

                // The template code comes from the MauToKhai attribute of the _mapMct field; when
                // the node or the attribute is missing an empty string is written rather than
                // throwing.
                sView_01_1_KHBS.Cells[arrCtNganHangAddress[1], arrCtNganHangAddress[0]].Value = _mapMct != null && _mapMct.Attributes["MauToKhai"] != null ? _mapMct.Attributes["MauToKhai"].Value : "";
                sView_01_1_KHBS.Cells[arrNgayNopKHBSAddress[1], arrNgayNopKHBSAddress[0]].Value = kyKhaiKHBS;
                sView_01_1_KHBS.Cells[arrSoLanNopKHBSAddress[1], arrSoLanNopKHBSAddress[0]].Value = WinSettings.TTinChung.soLan;
                sView_01_1_KHBS.Cells[arrTenNNTAddress[1], arrTenNNTAddress[0]].Value = WinSettings.TTinChung.tenNNT;
                sView_01_1_KHBS.Cells[arrMaSoNNTAddress[1], arrMaSoNNTAddress[0]].Value = WinSettings.TTinChung.mst;

                // Phụ lục 01-KHBS
                sView_01_KHBS.Cells[arrPK01_ctNganHangAddress[1], arrPK01_ctNganHangAddress[0]].Value = _mapMct != null && _mapMct.Attributes["MauToKhai"] != null ? _mapMct.Attributes["MauToKhai"].Value : "";
                // The same period text, count and taxpayer values go to the second sheet, so both
                // headers always match after this call.
                sView_01_KHBS.Cells[arrPK01_ngayNopKHBSAddress[1], arrPK01_ngayNopKHBSAddress[0]].Value = kyKhaiKHBS;
                sView_01_KHBS.Cells[arrPK01_soLanNopKHBSAddress[1], arrPK01_soLanNopKHBSAddress[0]].Value = WinSettings.TTinChung.soLan;
                sView_01_KHBS.Cells[arrPK01_tenNNTAddress[1], arrPK01_tenNNTAddress[0]].Value = WinSettings.TTinChung.tenNNT;
                sView_01_KHBS.Cells[arrPK01_maSoNNTAddress[1], arrPK01_maSoNNTAddress[0]].Value = WinSettings.TTinChung.mst;

                // The agent fields are written only to the second sheet; the first sheet's
                // addresses above carry no agent data.
                sView_01_KHBS.Cells[arrPK01_TenDL_ThueAddress[1], arrPK01_TenDL_ThueAddress[0]].Value = WinSettings.TTinChung.tenDLyThue;
                sView_01_KHBS.Cells[arrPK01_MaDL_ThueAddress[1], arrPK01_MaDL_ThueAddress[0]].Value = WinSettings.TTinChung.mstDLyThue;
                sView_01_KHBS.Cells[arrPK01_SoHDAddress[1], arrPK01_SoHDAddress[0]].Value = WinSettings.TTinChung.soHDongDLyThue;
                sView_01_KHBS.Cells[arrPK01_NgayHDAddress[1], arrPK01_NgayHDAddress[0]].Value = WinSettings.TTinChung.ngayKyHDDLyThue;

                // The signature block is filled last, from the current sheet-0 cells, so it
                // reflects what the user has typed on the main form at this moment.
                SetThongTinChungNguoiKyNgayKyKHBS();
            }
            catch (Exception ex)
            {
                // Any exception, such as an index outside the sheet or an unexpected WinSettings
                // state, is only logged; cells written before it keep their new values.
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Copies agent name, practice certificate, signer and signing date from sheet 0 into the
        /// signature areas of the last two sheets, and can fill in the header signer on the way; it
        /// is called from both SetHeaderKHBSMoi and TongHopKhbsMoi.
        /// </summary>
        public void SetThongTinChungNguoiKyNgayKyKHBS()
        {
            try
            {
                // The two KHBS sheets are located by position from the end, so this works only
                // while they remain the last two sheets of the declaration.
                int svKhbsIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                SheetView svpK01_1_KHBS = this.winFpSpread.Sheets[svKhbsIndex];
                int svPK01_1_KHBSIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                SheetView svPK01_KHBS = this.winFpSpread.Sheets[svPK01_1_KHBSIndex];
                // Sheet 0 is the main declaration sheet whose cells hold the source values.
                SheetView svViewTK = this.winFpSpread.Sheets[0];

                // These XML paths are compared with CellTemplate.PathName of the static cells of
                // sheet 0 to find which cell holds each value.
                string pathTenNVienDLyThue = "HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/DLyThue/NVienDLy/tenNVienDLyThue";
                string pathNguoiKy = "HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/nguoiKy";
                string pathChungChiHNghe = "HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/DLyThue/NVienDLy/cchiHNghe";
                string pathNgayKy = "HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/ngayKy";

                // List.Find returns null when no static cell has the path; each value is then
                // treated as an empty string below.
                var ctTenNVKKhai = WinSettings.ToKhaiInfo.SheetInfos[0].StaticCells.Find(t => t.CellTemplate.PathName == pathTenNVienDLyThue);
                var ngUkyKKhai = WinSettings.ToKhaiInfo.SheetInfos[0].StaticCells.Find(t => t.CellTemplate.PathName == pathNguoiKy);
                var ctChhni = WinSettings.ToKhaiInfo.SheetInfos[0].StaticCells.Find(t => t.CellTemplate.PathName == pathChungChiHNghe);
                var ngayKyKKhai = WinSettings.ToKhaiInfo.SheetInfos[0].StaticCells.Find(t => t.CellTemplate.PathName == pathNgayKy);

                // CellTemplate RowIndex and ColIndex are 1-based while the spreadsheet cell
                // indexer is 0-based, hence the -1; a template at row 40, column 5 is read from
                // Cells[39, 4]. Text is trimmed so padded input does not carry over.
                var tenDLyKKhai = ctTenNVKKhai == null ? "" : svViewTK.Cells[ctTenNVKKhai.CellTemplate.RowIndex - 1, ctTenNVKKhai.CellTemplate.ColIndex - 1].Text.Trim();
                var nguoiKyKKhai = ngUkyKKhai == null ? "" : svViewTK.Cells[ngUkyKKhai.CellTemplate.RowIndex - 1, ngUkyKKhai.CellTemplate.ColIndex - 1].Text.Trim();

                var chList = ctChhni == null ? "" : svViewTK.Cells[ctChhni.CellTemplate.RowIndex - 1, ctChhni.CellTemplate.ColIndex - 1].Text.Trim();
                var ngayKyKKhais = ngayKyKKhai == null ? "" : svViewTK.Cells[ngayKyKKhai.CellTemplate.RowIndex - 1, ngayKyKKhai.CellTemplate.ColIndex - 1].Text.Trim();

                // The signer found on sheet 0 fills HTKKHeaderInfo and TTinChung only when the
                // header has no signer yet; an existing header signer is kept, although the KHBS
                // cells below always receive the sheet-0 text.
                if (string.IsNullOrEmpty(WinSettings.HTKKHeaderInfo.nguoiKy) && !string.IsNullOrEmpty(nguoiKyKKhai))
                {
                    WinSettings.HTKKHeaderInfo.nguoiKy = nguoiKyKKhai;
                    WinSettings.TTinChung.nguoiKy = nguoiKyKKhai;
                }

                // Signature-block addresses on the last sheet (Count-1).
                int[] arrPK01_1_TenDLAddress = GeneralFunctions.ArrayCellId("N_18");
                int[] arrPK01_1_ChungChiAddress = GeneralFunctions.ArrayCellId("N_20");
                int[] arrPK01_1_NguoiKyAddress = GeneralFunctions.ArrayCellId("R_18");
                int[] arrPK01_1_NgayKyAddress = GeneralFunctions.ArrayCellId("R_20");

                // Signature-block addresses on the sheet before it (Count-2).
                int[] arrPK01_TenDLAddress = GeneralFunctions.ArrayCellId("O_39");
                int[] arrPK01_ChungChiAddress = GeneralFunctions.ArrayCellId("O_40");
                int[] arrPK01_NguoiKyAddress = GeneralFunctions.ArrayCellId("U_39");
                int[] arrPK01_NgayKyAddress = GeneralFunctions.ArrayCellId("U_40");

                //Phần chữ ký của phụ lục 01-1/KHBS
                svpK01_1_KHBS.Cells[arrPK01_1_TenDLAddress[1], arrPK01_1_TenDLAddress[0]].Value = tenDLyKKhai;
                // The same four values go to both sheets, so their signature areas stay identical.
                svpK01_1_KHBS.Cells[arrPK01_1_ChungChiAddress[1], arrPK01_1_ChungChiAddress[0]].Value = chList;
                svpK01_1_KHBS.Cells[arrPK01_1_NguoiKyAddress[1], arrPK01_1_NguoiKyAddress[0]].Value = nguoiKyKKhai;
                svpK01_1_KHBS.Cells[arrPK01_1_NgayKyAddress[1], arrPK01_1_NgayKyAddress[0]].Value = ngayKyKKhais;

                //Phần chữ ký của phụ lục 01-KHBS
                svPK01_KHBS.Cells[arrPK01_TenDLAddress[1], arrPK01_TenDLAddress[0]].Value = tenDLyKKhai;
                svPK01_KHBS.Cells[arrPK01_ChungChiAddress[1], arrPK01_ChungChiAddress[0]].Value = chList;
                svPK01_KHBS.Cells[arrPK01_NguoiKyAddress[1], arrPK01_NguoiKyAddress[0]].Value = nguoiKyKKhai;
                svPK01_KHBS.Cells[arrPK01_NgayKyAddress[1], arrPK01_NgayKyAddress[0]].Value = ngayKyKKhais;

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Tổng hợp KHBS
        /// </summary>
        private void TongHopKhbsMoi()
        {
            try
            {
                // ColumnLettersToIndex results are used with -1 before indexing cells, so these
                // column numbers are 1-based.
                int colSTT = HTKKFile.ColumnLettersToIndex("B");           //B
                int colCT2 = HTKKFile.ColumnLettersToIndex("H");           //H
                int colTenPhuLucKHBS = HTKKFile.ColumnLettersToIndex("BS");    //BS
                int colFormulaCT6 = HTKKFile.ColumnLettersToIndex("AD");   //AD
                int colFomularCT7 = HTKKFile.ColumnLettersToIndex("AH");   //AH
                int colCT10_PathName = HTKKFile.ColumnLettersToIndex("BV");//BV
                int colCT7_PathName = HTKKFile.ColumnLettersToIndex("BN");     //BN
                int colCT6_PathName = HTKKFile.ColumnLettersToIndex("BT");     //BT
                //Lay sheet
                int svKHBSIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                // sInfo and svKHBS describe the same last sheet, one as the template model and one
                // as the visible grid; every table operation below takes both so the two stay in
                // step.
                HTKKCMCSheetInfo sInfo = WinSettings.ToKhaiInfo.SheetInfos[svKHBSIndex];
                SheetView svKHBS = this.winFpSpread.Sheets[svKHBSIndex];
                int sViewPK01_1_KHBSIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                SheetView svPK01_1_KHBS = this.winFpSpread.Sheets[sViewPK01_1_KHBSIndex];
                HTKKCMCSheetInfo sInfoPk01_1 = WinSettings.ToKhaiInfo.SheetInfos[sViewPK01_1_KHBSIndex];
                // Only for MenuID "O1" is the number of late-submission days computed from the
                // period and header info and written to cell AA_36 of the Count-2 sheet.
                if (WinSettings.MenuID == "O1")
                {
                    int f = GeneralFunctions.SoNgayNopCham(WinSettings.TTPeriodInfo, WinSettings.HTKKHeaderInfo);
                    ////Số ngày nộp chậm
                    int[] arrSNNChamAddress = GeneralFunctions.ArrayCellId("AA_36");
                    int svPK01_1_Colums = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                    svPK01_1_KHBS.Cells[arrSNNChamAddress[1], arrSNNChamAddress[0]].Value = f;
                }

                //Xoa table rong
                int t = "I7,I4,C7,I8,C8".Contains(WinSettings.MenuID)
                    ? sInfo.Tables.Count - 4
                    : sInfo.Tables.Count - 1;
                // Removes old tables from the end toward the start so that removing table i does
                // not shift tables still to be visited. For menus in the list, a substring test
                // such as "I7", the last four tables are skipped (t = Count-4), otherwise only the
                // last one; with six tables a listed menu visits only indexes 1 and 0. The guard
                // re-reads the current table count on every pass.
                for (int i = t - 1; i >= 0; i--)
                {
                    if (i < sInfo.Tables.Count - 1)
                    {
                        if (sInfo.Tables[i] != null)
                        {
                            int tableRowStart = sInfo.Tables[i].Location.TableTemplateRowStart;
                            GeneralFunctions.RemoveTableF8New(svKHBS, sInfo, i, true);
                        }
                    }
                }

                #region clear table data
                // When the first table holds several rows, all but its first row are removed; with
                // 4 rows, 3 are removed starting at the first data row.
                if (sInfo.Tables[0].RowsValues.Count > 1)
                {
                    int rowDataStart = sInfo.Tables[0].Location.DataLocationTemplateRowStart;
                    GeneralFunctions.RemoveDataRows(svKHBS, 0, rowDataStart - 1, sInfo.Tables[0].RowsValues.Count - 1,
                        sInfo);
                }

                // The remaining first row has each template cell reset to its DefaultValue,
                // leaving an empty base table for the first appendix.
                if (sInfo.Tables[0].RowsValues.Count > 0)
                {
                    int rowDataStart = sInfo.Tables[0].Location.DataLocationTemplateRowStart;
                    //Đặt giá trị mặc định cho dòng 1 của table
                    foreach (
                        HTKKCMCTableCellInfo rowCell in sInfo.Tables[0].RowsInfo.Cells)
                    {
                        svKHBS.Cells[rowDataStart - 1, rowCell.CellTemplate.ColIndex - 1].Value =
                            rowCell.DefaultValue;
                    }
                }
                #endregion
                // Both lookups are reloaded on every summary; entries of dicToKhaiPhuLucKHBS are
                // pairs of sheet index (as a string) and appendix name, one per table that is
                // built.
                dicToKhaiPhuLucKHBS = WinSpreadProcess.GetDMToKhaiPhuLucKHBS();
                dicTieuMucKHBS = WinSpreadProcess.GetDMTieuMucKHBS(this.winFpSpread);

                // Default currency type and signature block are set before collection so collected
                // rows start from refreshed header data.
                SetDefaultLoaiTienStatic();
                SetThongTinChungNguoiKyNgayKyKHBS();

                //Dan trinh tong hop
                var listTables = WinSettings.ToKhaiInfo.SheetInfos[svKHBSIndex].Tables;
                // tableRowsCount is the index of the table being built in the last sheet and also,
                // plus one, the sequence number shown in its header.
                int tableRowsCount = 0;
                int sheetIndex = 0;
                // Writes the state-budget allocation flag from _mapMct before any rows are
                // collected.
                DanhDauNeuCoPhanBo(svKHBS, _mapMct);
                // loaiThue keeps the last non-empty LoaiThue attribute seen over all nodes of all
                // appendices and is handed to TinhTongCt7_8_9 at the end.
                string loaiThue = "";
                foreach (var header in dicToKhaiPhuLucKHBS)
                {
                    // A key that is not an integer throws here, which ends the whole summary
                    // through the catch below.
                    sheetIndex = Convert.ToInt32(header.Key);
                    // The data read for this sheet index is passed to every collector for this
                    // appendix.
                    var pk01_1_KHBS = WinFnProcess.ReadSheet_LanTruoc(sheetIndex);
                    // stt numbers the rows within one table; each collector receives it and
                    // returns the updated count, so numbering continues across nodes.
                    int stt = 0;
                                        
                    #region Insert Table
                    // The first appendix reuses the table already present; every later one inserts
                    // a new table after the previous one, so the number of tables equals the
                    // number of appendices.
                    if (tableRowsCount > 0)
                        GeneralFunctions.InsertTableF7(svKHBS, sInfo, tableRowsCount - 1);
                    #endregion

                    #region Tạo combobox, textbox

                    // listTables is the same list as sInfo.Tables, so the table just inserted is
                    // available at index tableRowsCount. The header gets sequence number, appendix
                    // name, sheet index in column BS and file code in column BT.
                    SetSheetNameToTableHeader(svKHBS, listTables[tableRowsCount], header, colCT2, colTenPhuLucKHBS,
                        colSTT, tableRowsCount + 1, colCT6_PathName);

                    foreach (XmlNode node in _mapMct.ChildNodes)
                    {
                        // Missing attributes become -1 for numbers and an empty string for text,
                        // which the skip test below treats as not applicable.
                        int dynamic = node.Attributes["Dynamic"] != null ? Convert.ToInt32(node.Attributes["Dynamic"].Value) : -1;
                        // ToSheetIndex "01-1" maps to the last sheet index; any other value maps
                        // to the Count-2 sheet index.
                        int toSheetIndex = node.Attributes["ToSheetIndex"] != null ? (node.Attributes["ToSheetIndex"].Value.Trim() == "01-1" ? svKHBSIndex : sViewPK01_1_KHBSIndex) : -1;
                        int sheetIndexThueTieuMuc = node.Attributes["SheetIndex"] != null ? Convert.ToInt32(node.Attributes["SheetIndex"].Value) : -1;
                        String sLoaiThue = node.Attributes["LoaiThue"] != null ? node.Attributes["LoaiThue"].Value : "";
                        String mct = node.Attributes["MCT"] != null ? node.Attributes["MCT"].Value.ToString().Trim() : "";
                        String mctPath = node.Attributes["MCTPath"] != null ? node.Attributes["MCTPath"].Value.ToString().Trim() : "";
                        String manual = node.Attributes["Manual"] != null ? node.Attributes["Manual"].Value.ToString().Trim() : "";
                        String tenTinhPath = node.Attributes["TenTinhPath"] != null ? node.Attributes["TenTinhPath"].Value.ToString().Trim() : "";
                        if (!string.IsNullOrEmpty(tenTinhPath))
                        {
                            
                        }
                        else
                        {
                            // LoaiThue is taken before the skip test, so even nodes that are
                            // skipped update it.
                            if (!string.IsNullOrEmpty(sLoaiThue))
                                loaiThue = sLoaiThue;
                            // Nodes without Dynamic, ToSheetIndex or MCT, and nodes marked Manual
                            // "1", produce no rows.
                            if ((dynamic < 0 || toSheetIndex < 0) || string.IsNullOrEmpty(mct) || manual == "1")
                            {
                                continue;
                            }

                            // A node contributes only to the appendix whose sheet index equals its
                            // SheetIndex attribute.
                            if (sheetIndex == sheetIndexThueTieuMuc)
                            {
                                // Dynamic 1 nodes add a header section and then their dynamic
                                // rows; dynamic 0 nodes add static rows; nodes aimed at the
                                // Count-2 sheet are not collected here.
                                if (dynamic == 1 && toSheetIndex == svKHBSIndex)
                                {
                                    stt = CollectionDynamicHeader01_1_KHBS(node, tableRowsCount, stt, pk01_1_KHBS);
                                    stt = CollectionDynamic01_1_KHBS(node, tableRowsCount, stt, pk01_1_KHBS);
                                }
                                if (dynamic == 0 && toSheetIndex == svKHBSIndex)
                                {
                                    stt = CollectionStatic01_1_KHBS(node, tableRowsCount, stt, pk01_1_KHBS);
                                }
                            }
                        }
                    }
                    #endregion

                    // The finished table is reindexed before moving on, so the next insert sees
                    // current row positions.
                    GeneralFunctions.fpSpReindexingTableTemplate(svKHBS, WinSettings.ToKhaiInfo.SheetInfos[svKHBSIndex].Tables[tableRowsCount]);
                    tableRowsCount++;
                }

                //Check nếu nhập thủ công
                CheckNeuNhapThuCong_01_1_KHBS();

                //Xóa table data của PL01_1 nếu null
                IEnumerable<HTKKCMCTableInfo> query = WinSettings.ToKhaiInfo.SheetInfos[svKHBSIndex].Tables.Where(
                    x => x.TablePath == "PL01_1_KHBS/Muc_A/DSachHSo/BKeHSo");
                // Tables with the path PL01_1_KHBS/Muc_A/DSachHSo/BKeHSo are passed for removal
                // when empty.
                RemoveTableF7IfNull(svKHBS, sInfo, query.ToList());

                //Reset lai status bang
                GeneralFunctions.fpSpReindexingSheetTemplate(svKHBS, WinSettings.ToKhaiInfo.SheetInfos[svKHBSIndex]);

                //Thay đổi trạng thái panel thông tin
                LockUnlock_01_1_KHBS();

                //Tính công thức cột 7, 8 và 9
                TinhTongCt7_8_9(loaiThue);
            }
            catch (Exception ex)
            {
                // A failure part way leaves the tables built so far in the sheet.
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Đánh dấu nếu có phân bổ ngân sách nhà nước
        /// </summary>
        /// <param name="sView_01_1_KHBS"></param>
        /// <param name="_mapMct"></param>
        public void DanhDauNeuCoPhanBo(SheetView sView_01_1_KHBS, XmlNode _mapMct)
        {
            try
            {
                // Writes 1 to cell BP_38 only when the CoPhanBo attribute, trimmed, is exactly
                // "1"; a missing, empty or any other value writes 0. The parameter _mapMct hides
                // the field of the same name. A null node throws on Attributes, which is caught
                // and logged with the cell left unchanged.
                int[] arrPk01_1_BNgan_Sach_NNCoPHCAd = GeneralFunctions.ArrayCellId("BP_38");
                String pkNsNnNhaNuocCoPhanChia = _mapMct.Attributes["CoPhanBo"] != null ? _mapMct.Attributes["CoPhanBo"].Value.ToString().Trim() : "";
                var pk01_1_BNgan_Sach_NNCoPHC = sView_01_1_KHBS.Cells[arrPk01_1_BNgan_Sach_NNCoPHCAd[1], arrPk01_1_BNgan_Sach_NNCoPHCAd[0]];
                pk01_1_BNgan_Sach_NNCoPHC.Value = string.IsNullOrEmpty(pkNsNnNhaNuocCoPhanChia) || pkNsNnNhaNuocCoPhanChia != "1" ? 0 : 1;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Kiểm tra, nếu cột tên nhập thủ công là có giá trị thì lấy mặc định các giá trị của dòng đó
        /// </summary>
        public void CheckNeuNhapThuCong_01_1_KHBS()
        {
            try
            {
                int colNameManual = HTKKFile.ColumnLettersToIndex("BN");
                // Works on the last sheet, whose tables were built in the order of
                // dicToKhaiPhuLucKHBS.
                int sViewPK01Index = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                List<HTKKCMCTableInfo> listTables = WinSettings.ToKhaiInfo.SheetInfos[sViewPK01Index].Tables;
                HTKKCMCSheetInfo sInfo = WinSettings.ToKhaiInfo.SheetInfos[sViewPK01Index];
                SheetView svTKKHBS = this.winFpSpread.Sheets[sViewPK01Index];
                var tableRowsCount = 0;

                // The nth appendix entry is paired with the nth table, the same pairing
                // TongHopKhbsMoi used when building them.
                foreach (var pk in dicToKhaiPhuLucKHBS)
                {

                    //Lay data tieu muc theo phu luc
                    var dicMaChiTieu = GetDMMaChiTieuTheoPhuLucKHBS(int.Parse(pk.Key));
                    // Indexing throws if the sheet has fewer tables than appendix entries, and the
                    // catch stops processing of all later tables.
                    var table = listTables[tableRowsCount];
                    //Có dữ liệu tờ khai mới thực hiện xử lý mặc định
                    if (dicMaChiTieu.Count > 0 && table.RowsValues.Count > 0)
                    {
                        //Đặt giá trị mặc định cho các dòng
                        var rowDataStart = table.Location.DataLocationTemplateRowStart;
                        // Each existing data row gets manual-entry defaults, addressed by template
                        // data start plus the row offset.
                        for (int i = 0; i < table.RowsValues.Count; i++)
                        {
                            SetDefaultManualRow_01_1_KHBS(svTKKHBS, tableRowsCount, rowDataStart + i);
                        }
                        //Tạo combobox cột ct3 (tiểu mục)                    
                        InsertComboboxCt3_01_1_KHBS(tableRowsCount);
                    }
                    // The counter advances even for skipped appendices so the pairing with tables
                    // stays aligned.
                    tableRowsCount++;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Xoa phụ lục rỗng
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="sInfos"></param>
        /// <param name="sheetIndex"></param>
        public void DeletePhuLucRong_01_1_KHBS(SheetView sView, List<HTKKCMCSheetInfo> sInfos, int sheetIndex)
        {
            // Deletes tables whose first data row has an empty code in column H, scanning from the
            // last table backward so deletions do not shift the unvisited ones. For menus in the
            // list the last three tables are never checked; with five tables only indexes 1 and 0
            // are. Tables without rows are left alone.
            try
            {
                //xoa table rong
                int colSTT = HTKKFile.ColumnLettersToIndex("H");  //H
                List<HTKKCMCTableInfo> listTables = sInfos[sheetIndex].Tables;
                var tableCountStart = "I7,I4,C7,I8,C8".Contains(WinSettings.MenuID)
                    ? listTables.Count - 3
                    : listTables.Count;

                for (var i = tableCountStart - 1; i >= 0; i--)
                {
                    if (listTables[i].RowsValues.Count > 0)
                    {
                        int dataLocationTemplateRowStart =
                                listTables[i].Location.DataLocationTemplateRowStart;

                        // DataLocationTemplateRowStart is 1-based, so the first data row is read
                        // at that value minus 1.
                        var ma = sView.Cells[dataLocationTemplateRowStart - 1, colSTT - 1].Text.Trim();

                        if (string.IsNullOrEmpty(ma))
                            GeneralFunctions.DeleteTableF8(sView, sInfos[sheetIndex], i,
                                dataLocationTemplateRowStart - 1, 0, false);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Đặt độ cao của dòng table chi tiết
        /// </summary>
        /// <param name="sheetIndex"></param>
        public void SetHeightOfTable_01_KHBS(int sheetIndex)
        {
            // Sets each data row of every table in the given sheet to the preferred height the
            // grid computes for its content, for example after long text wraps.
            try
            {
                var ctNormal = new FarPoint.Win.Spread.CellType.TextCellType();
                var svKHBS = this.winFpSpread.Sheets[sheetIndex];
                var colIndexCt3 = HTKKFile.ColumnLettersToIndex("C");
                var colIndexSTT = HTKKFile.ColumnLettersToIndex("B");

                var listTables = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables;
                foreach (var t in listTables)
                {
                    // rowDataStart is 0-based here, the form the grid's preferred-height call
                    // takes.
                    var rowDataStart = t.Location.DataLocationTemplateRowStart - 1;
                    for (var i = 0; i < t.RowsValues.Count; i++)
                    {
                        float preferredRowHeight = svKHBS.GetPreferredRowHeight(rowDataStart + i);

                        // For the table named KHBS_01_TABLE_2 the height measured on row r is
                        // passed with row number r+1; all other tables pass r.
                        if (t.TableName == "KHBS_01_TABLE_2")
                        {
                            GeneralFunctions.SetRowHeight(svKHBS, rowDataStart + i + 1, preferredRowHeight);
                        }
                        else
                            GeneralFunctions.SetRowHeight(svKHBS, rowDataStart + i, preferredRowHeight);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Tính tổng cột 7, 8 và 9 của bảng kê
        /// </summary>
        /// <param name="loaiThue">Loại thuế: "0", "1" hoặc "2"</param>
        public void TinhTongCt7_8_9(String loaiThue)
        {
            // Only menus in the list are handled; for them, loaiThue "0", "1" or "2" copies
            // KHBS_01_1_TABLE_1 into TABLE_2, TABLE_3 or TABLE_4 respectively, and any other value
            // copies nothing.
            try
            {
                //Lay sheet
                var svKHBSIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                SheetView svKHBSView = this.winFpSpread.Sheets[svKHBSIndex];
                var svKHBSInfo = WinSettings.ToKhaiInfo.SheetInfos[svKHBSIndex];
                if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                {
                    int colFomularCT7_8 = HTKKFile.ColumnLettersToIndex("AD");   //AD
                    int colFomularCT9 = HTKKFile.ColumnLettersToIndex("AH");   //AH
                    int colCT10_PathName = HTKKFile.ColumnLettersToIndex("CA");//CA
                    int colCT7_PathName = HTKKFile.ColumnLettersToIndex("BV");//BV

                    // Column BV is the single column passed as the one to read during the copy.
                    Dictionary<int, int> dsNeedRead = new Dictionary<int, int>();
                    dsNeedRead.Add(colCT7_PathName, colCT7_PathName);

                    //Mảng cột = 0 => không cho xóa pathName
                    Dictionary<int, int> dsReadUnRemovePathState = new Dictionary<int, int>();
                    dsReadUnRemovePathState.Add(colFomularCT9, colFomularCT9);
                    dsReadUnRemovePathState.Add(colCT10_PathName, colCT10_PathName);
                    dsReadUnRemovePathState.Add(colFomularCT7_8, colFomularCT7_8);

                    var tableBreak = -1;

                    if (loaiThue == "0")
                    {
                        tableBreak = svKHBSInfo.Tables.Count - 4;
                        GeneralFunctions.CopyTableToTableGroup_F7_F5(svKHBSView, svKHBSInfo, "KHBS_01_1_TABLE_1", "KHBS_01_1_TABLE_2", dsNeedRead, dsReadUnRemovePathState, true);
                    }

                    if (loaiThue == "1")
                    {
                        tableBreak = svKHBSInfo.Tables.Count - 3;
                        GeneralFunctions.CopyTableToTableGroup_F7_F5(svKHBSView, svKHBSInfo, "KHBS_01_1_TABLE_1", "KHBS_01_1_TABLE_3", dsNeedRead, dsReadUnRemovePathState, true);
                    }

                    if (loaiThue == "2")
                    {
                        tableBreak = svKHBSInfo.Tables.Count - 2;
                        GeneralFunctions.CopyTableToTableGroup_F7_F5(svKHBSView, svKHBSInfo, "KHBS_01_1_TABLE_1", "KHBS_01_1_TABLE_4", dsNeedRead, dsReadUnRemovePathState, true);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Writes a table's header row: sequence number, appendix name, sheet index and the file
        /// code looked up from the menu XML. The row comes from the second static header cell's
        /// 1-based RowIndex; a header with fewer than two static cells throws and is only logged.
        /// </summary>
        private void SetSheetNameToTableHeader(SheetView sView, HTKKCMCTableInfo table, KeyValuePair<string, string> header, int colCt2, int colSheetIndex_01_1_KHBS, int colStt, int stt, int colMaHoSo)
        {
            try
            {
                int rowHeader = table.Header.StaticCells[1].CellTemplate.RowIndex;
                sView.Cells[rowHeader - 1, colStt - 1].Text = stt.ToString();
                sView.Cells[rowHeader - 1, colCt2 - 1].Text = header.Value;
                sView.Cells[rowHeader - 1, colSheetIndex_01_1_KHBS - 1].Text = header.Key;
                sView.Cells[rowHeader - 1, colMaHoSo - 1].Text = GetMaHoSo_01_1_KHBS(Convert.ToInt32(header.Key), header.Value);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Lấy mã hồ sơ theo menu Id và sheetName
        /// </summary>
        /// <returns></returns>
        public string GetMaHoSo_01_1_KHBS(int sheetIndex, string sheetName)
        {
            // Looks up a file code by sheet name among all Sheet elements of the menu XML;
            // GetElementsByTagName matches at any depth. The XML is reparsed into a new document
            // on each call, so the shared menu node is only read.
            try
            {
                XmlNodeList listSheets = null;
                var xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(WinSettings.xmlMenuNode.OuterXml);
                listSheets = xmlDoc.GetElementsByTagName("Sheet");
                if (listSheets == null) return "";
                var chxSheets =
                    listSheets.Cast<XmlNode>()
                        .FirstOrDefault(x => x.Attributes["SheetName"] != null && x.Attributes["SheetName"].Value == sheetName);
                // The first Sheet whose SheetName matches wins, provided it has a MaHoSo
                // attribute.
                if (chxSheets != null && chxSheets.Attributes["MaHoSo"] != null) return chxSheets.Attributes["MaHoSo"].Value;
                // With no usable name match, sheet index 0 falls back to the first Sheet element's
                // code and any other index gets an empty string; for example index 0 with an
                // unknown name returns the code of the first Sheet.
                return sheetIndex == 0
                    ? listSheets.Count > 0 && listSheets[0].Attributes["MaHoSo"] != null
                        ? listSheets[0].Attributes["MaHoSo"].Value
                        : ""
                    : "";
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
            return "";
        }

        /// <summary>
        /// Reverse lookup of GetMaHoSo_01_1_KHBS: finds the first Sheet element whose MaHoSo equals
        /// the argument and returns its SheetName, or "" when there is no match or no SheetName.
        /// </summary>
        public string GetSheetNameOrSheetIndexFromMaHoSo_01_1_KHBS(string maHoSo)
        {
            try
            {
                XmlNodeList listSheets = null;
                var xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(WinSettings.xmlMenuNode.OuterXml);
                listSheets = xmlDoc.GetElementsByTagName("Sheet");
                if (listSheets == null) return "";
                var chxSheets = listSheets.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["MaHoSo"] != null && x.Attributes["MaHoSo"].Value == maHoSo);
                if (chxSheets != null && chxSheets.Attributes["SheetName"] != null)
                {
                    //Nếu là sheet đầu tiên thì trả về chỉ số 0
                    for (var i = 0; i < listSheets.Count; i++)
                        if (chxSheets.Attributes["SheetName"].Value == listSheets[0].Attributes["SheetName"].Value)
                            return "0";
                    // Reached only when the matched name differs from the first Sheet element's
                    // name; a match whose name equals it returns "0" instead.
                    return chxSheets.Attributes["SheetName"].Value;
                }
                return "";
            }
            catch (Exception ex)
            {
                // On any parse or lookup failure the error is logged and an empty string returned,
                // the same result as no match.
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return "";
            }
        }
    }
}
