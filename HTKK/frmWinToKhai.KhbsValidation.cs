/*
 * Validates and tidies the supplementary-declaration appendix, which every method that picks its
 * own sheet finds as the second-to-last sheet (SheetInfos.Count - 2). Validate_01_KHBS checks one
 * required classification cell and hands the section B/I checks to CheckB_I_PL_01_KHBS. It then
 * compares two dates and colours the sheet tab by the worst problem found. RevertPhanBo_01_KHBS,
 * SuaCotHuyenPhanBo_PL_01_KHBS and SuaCot7PhanBo_PL_01_KHBS walk the data rows of tables named
 * KHBS_01_TABLE_2, filling blank index cells or setting per-row lock and combo state.
 * RemoveTableF7IfNull removes table blocks holding only default values, and uses
 * RemoveAllValueToDefault to reset the one block it keeps. Every method catches and logs its own
 * exceptions, so callers never see a failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Business;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
                /// <summary>
        /// Tinh toan lai phan bo KHBS
        /// </summary>
        public void RevertPhanBo_01_KHBS()
        {
            try
            {
                // ColumnLettersToIndex gives positions that are one higher than the zero-based
                // Cells indices, which is why every Cells access below subtracts 1; column E holds
                // the value tested for blank.
                int colInds = HTKKFile.ColumnLettersToIndex("E"); // cot so thu tu
                int colIncomeLocalIndex = HTKKFile.ColumnLettersToIndex("BA"); // cot co quan thu thue
                int colIncomeLocalCodeIndex = HTKKFile.ColumnLettersToIndex("BC"); // cot co quan thu thue
                int colManagementAreaCodeIndex = HTKKFile.ColumnLettersToIndex("BD"); // cot may quan ly
                // The same offset indexes both winFpSpread.Sheets and SheetInfos, so the spread
                // sheet and its layout info refer to the same appendix.
                int sheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                FarPoint.Win.Spread.SheetView fsSv = winFpSpread.Sheets[sheetIndex];
                // Only tables with exactly this name are processed; if none match, nothing on the
                // sheet changes.
                var tables = from x in WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables where x.TableName == "KHBS_01_TABLE_2" select x;
                foreach (var table in tables)
                {
                    // This inner try means a failure in one table's rows is logged and the
                    // reindexing call below still runs for that table.
                    try
                    {
                        int dataLocationRowStart = table.Location.DataLocationTemplateRowStart;
                        // One pass per stored data row; the spread row is
                        // DataLocationTemplateRowStart + dataIndex - 1, so a start of 20 and
                        // dataIndex 2 read zero-based row 21.
                        for (int dataIndex = 0; dataIndex < table.RowsValues.Count; dataIndex++)
                        {
                            object stt = fsSv.Cells[dataLocationRowStart + dataIndex - 1, colInds - 1].Value;
                            // Code and name are read as displayed text and trimmed, so formatting
                            // in the cell affects the split below.
                            string localTaxCode = fsSv.Cells[dataLocationRowStart + dataIndex - 1, colIncomeLocalCodeIndex - 1].Text.ToString().Trim();
                            string localTaxName = fsSv.Cells[dataLocationRowStart + dataIndex - 1, colIncomeLocalIndex - 1].Text.ToString().Trim();
                            // đoạn code dưới đây chỉ thực hiện trong trường hợp mã số thuế trống, cho mã số thuế = mã số thuế việt nam
                            if (stt == null || String.IsNullOrEmpty(stt.ToString().Trim()))
                            {
                                // macqt stays empty unless the code splits into more than one
                                // part, so rows without the " - " separator get an empty value
                                // written to column BD.
                                string macqt = "";
                                string mact = "";
                                // When SplitString yields several parts, the first part becomes
                                // macqt and the index value is rebuilt from that part, the name
                                // from column BA and the last part; any middle parts are dropped.
                                var maCqtSplitList = GeneralFunctions.SplitString(localTaxCode, " - ");
                                if(maCqtSplitList.Count > 1)
                                {
                                    macqt = maCqtSplitList[0];
                                    mact = GeneralFunctions.ListToString(new List<string>() { macqt, localTaxName, maCqtSplitList[maCqtSplitList.Count - 1] }, " - ");
                                }
                                else
                                {
                                    // With a single part, FormatKey2 builds the index value from
                                    // the name and the code using the same " - " separator.
                                    mact = GeneralFunctions.FormatKey2(localTaxName, localTaxCode, " - ");
                                }

                                // Only rows whose E cell was null or blank reach these writes;
                                // rows that already have a value keep it and their BD cell.
                                fsSv.Cells[dataLocationRowStart + dataIndex - 1, colInds - 1].Value = mact;
                                fsSv.Cells[dataLocationRowStart + dataIndex - 1, colManagementAreaCodeIndex - 1].Value = macqt;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                    }
                    // Reindexing runs after every matching table, even one whose row loop threw.
                    WinSpreadProcess.fpSpReindexingTableTemplate(fsSv, table);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
                /// <summary>
        /// validate khbs 01
        /// </summary>
        public void Validate_01_KHBS()
        {
            try
            {
                // Runs only when KieuKHBS is "3" and LoaiToKhai is "B"; in any other case nothing
                // is checked and the tab colour is left as it was.
                if (WinSettings.ToKhaiInfo.KieuKHBS == "3" && WinSettings.TTPeriodInfo.LoaiToKhai == "B")
                {
                    // The result is used as [column, row] and indexes Cells directly without
                    // subtracting 1.
                    int[] phanLoaiKhoanBP = GeneralFunctions.ArrayCellId("L_8");
                    int nSheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 2; 
                    FarPoint.Win.Spread.SheetView sView = winFpSpread.Sheets[nSheetIndex];
                    var sInfo = WinSettings.ToKhaiInfo.SheetInfos[nSheetIndex];

                    // Severity for the tab colour: 1 means a required cell is empty (yellow), 2
                    // means a pink error; later steps only ever set 2, so pink wins over yellow.
                    int nModifiedMucB = 0; //0: tat ca phan tu trong Muc B chua bi tac dong; 1: Co phan tu bi tac dong
                    // The message file is opened by a path relative to the working directory; the
                    // texts fetched from it are attached to the marked cells.
                    XMLMessage lstThongBao = new XMLMessage(@"../Project/Message.xml");
                    string errorBatBuocNhap = lstThongBao.GetMessage("0596");

                    // A null, empty or whitespace-only classification counts as missing; otherwise
                    // the cell's earlier mark is removed so a corrected value clears it.
                    object loaiKhoanBPVal = sView.Cells[phanLoaiKhoanBP[1], phanLoaiKhoanBP[0]].Value;
                    if (loaiKhoanBPVal == null || String.IsNullOrEmpty(loaiKhoanBPVal.ToString().Trim()))
                    {
                        HTKKFile.SetNodeBackGroundYellow(sView, phanLoaiKhoanBP[1], phanLoaiKhoanBP[0], errorBatBuocNhap);
                        nModifiedMucB = 1;
                    }
                    else
                    {
                        HTKKFile.RemoveValidate(sView, phanLoaiKhoanBP[1], phanLoaiKhoanBP[0]);
                    }

                    //Voi Muc B Muc I
                    bool isModified = CheckB_I_PL_01_KHBS(sView, sInfo, errorBatBuocNhap);
                    // True means section B/I has content but at least one of its cells is still
                    // empty.
                    if (isModified)
                    {
                        nModifiedMucB = 2;
                    }

                    String ThongBaoThoiGianThemMoi = lstThongBao.GetMessage("0632");

                    // Both paths must exist in StaticCells; if either lookup returns null the
                    // dereference below throws, the catch logs it, and the tab colour is not
                    // updated.
                    var HTKKCell1 = sInfo.StaticCells.FirstOrDefault(x => x.Path == "PL01_KHBS/Muc_B/Muc_I/ct_2_ngay");//2 ngay
                    var HTKKCell3 = sInfo.StaticCells.FirstOrDefault(x => x.Path == "PL01_KHBS/Muc_B/Muc_I/ct_3_ngay");//3 ngay
                    string thoiGianTu = sView.Cells[HTKKCell1.CellTemplate.RowIndex - 1, HTKKCell1.CellTemplate.ColIndex - 1].Text.Trim();
                    string thoiGianToi = sView.Cells[HTKKCell3.CellTemplate.RowIndex - 1, HTKKCell3.CellTemplate.ColIndex - 1].Text.Trim();
                    // The order check happens only when both dates are filled; a half-filled pair
                    // passes here.
                    if (!String.IsNullOrEmpty(thoiGianTu) && !String.IsNullOrEmpty(thoiGianToi))
                    {
                        // Text that does not match dd/MM/yyyy throws FormatException, which ends
                        // the whole validation through the outer catch.
                        DateTime timeFrom = DateTime.ParseExact(thoiGianTu, "dd/MM/yyyy", System.Globalization.CultureInfo.CurrentCulture);
                        DateTime timeTo = DateTime.ParseExact(thoiGianToi, "dd/MM/yyyy", System.Globalization.CultureInfo.CurrentCulture);
                        // Compare is greater than zero only when the start is strictly later than
                        // the end; equal dates are accepted.
                        if (DateTime.Compare(timeFrom, timeTo) > 0)
                        {
                            // The end-date cell, not the start-date cell, carries the pink mark
                            // and message.
                            HTKKFile.SetNodeBackGroundPink(sView, HTKKCell3.CellTemplate.RowIndex - 1, HTKKCell3.CellTemplate.ColIndex - 1, ThongBaoThoiGianThemMoi, 0);
                            nModifiedMucB = 2;
                        }
                    }

                    // Xoa du lieu cot Ten cqt, co quan => tb cqt
                    CheckCotHuyenPhanBo_PL_01_KHBS(sView, _mapMct);

                    // Because the checks only raise the level, a yellow classification error is
                    // hidden by any pink error in the same run.
                    if (nModifiedMucB == 2)
                        winFpSpread.TabStrip[nSheetIndex].BackColor = Color.Pink; //Mau hong
                    else if (nModifiedMucB == 1)
                        winFpSpread.TabStrip[nSheetIndex].BackColor = Color.Yellow; //Mau vang
                    else
                        winFpSpread.TabStrip[nSheetIndex].BackColor = Color.White;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Counts, for each passed table, the non-default values in selected columns of its first
        /// data row, then deletes or resets every table whose count is zero.
        /// </summary>
        public void RemoveTableF7IfNull(SheetView sView, HTKKCMCSheetInfo sInfo, List<HTKKCMCTableInfo> tables)
        {
            try
            {
                // Ktra neu co gia tri null => xoa
                if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                    return;


                List<int> rowDelete = new List<int>();
                // These instances are only used for their runtime types, to tell number and
                // currency cells from other cell types.
                NumberCellType cellType1 = new NumberCellType();
                CurrencyCellType cellType2 = new CurrencyCellType();

                for (int i = 0; i < tables.Count; i++)
                {
                    int countData = 0;

                    try
                    {
                        int dataLocationStart = tables[i].Location.DataLocationTemplateRowStart;

                        // Only column positions 1–7 of KHBS_01_1_TABLE_1 and 1–11 of
                        // KHBS_01_TABLE_2 are counted; a table with any other name always ends
                        // with zero and is queued for removal.
                        for (int c = 0; c < tables[i].RowsInfo.Cells.Count; c++)
                        {
                            try
                            {
                                var cell = tables[i].RowsInfo.Cells[c];
                                if (cell == null)
                                    continue;

                                // Voi bang tinh thue, dat cuoc, tinh phi them muc A va Bang phan bo khai bo sung (Co chi tieu 1,2,3,4
                                if ((tables[i].TableName == "KHBS_01_1_TABLE_1" && (c >= 1 && c <= 7)) ||
                                    (tables[i].TableName == "KHBS_01_TABLE_2" && (c >= 1 && c <= 11)))
                                {
                                    // Only the first data row (DataLocationTemplateRowStart - 1)
                                    // is inspected, so values in later rows do not keep a table.
                                    ICellType ct = sView.Cells[dataLocationStart - 1, cell.CellTemplate.ColIndex - 1].CellType;
                                    object obj = sView.Cells[dataLocationStart - 1, cell.CellTemplate.ColIndex - 1].Value;

                                    if ((ct != null && ct.GetType() == cellType1.GetType())
                                        || (ct != null && ct.GetType() == cellType2.GetType()))
                                    {
                                        // For numeric cells without a default, a null or zero
                                        // value is skipped; an empty-string value is neither
                                        // skipped here nor counted below.
                                        if (String.IsNullOrEmpty(cell.DefaultValue) && (obj == null || (!String.IsNullOrEmpty(obj.ToString()))
                                            && Convert.ToDouble(obj) == 0))
                                            continue;

                                        // A numeric cell counts when it differs from a non-empty
                                        // default, or is non-zero when there is no default; with
                                        // default "0" a value of 5 counts, while with no default a
                                        // value of 0 does not.
                                        if ((!String.IsNullOrEmpty(cell.DefaultValue) && Convert.ToDouble(obj) != Convert.ToDouble(cell.DefaultValue))
                                            || (String.IsNullOrEmpty(cell.DefaultValue) && obj != null && !String.IsNullOrEmpty(obj.ToString()) && Convert.ToDouble(obj) != 0))
                                            countData++;
                                    }
                                    else
                                    {
                                        // Other cell types count when their string form differs
                                        // from the default text; a null value never counts.
                                        if (obj != null && obj.ToString() != cell.DefaultValue)
                                            countData++;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // A conversion failure, such as non-numeric text in a number cell,
                                // is logged and that cell is simply not counted.
                                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                    }

                    if (countData == 0)
                        rowDelete.Add(i);
                }

                if (rowDelete.Count == 0)
                    return;

                // Queued tables are handled from last to first, so removing a later block does not
                // shift the indices or start rows of earlier ones still waiting.
                for (int r = rowDelete.Count - 1; r >= 0; r--)
                {
                    int indexTemp = rowDelete[r];
                    var tableF7 = tables[indexTemp];
                    // Ktra neu table 1 c co gia tri thi khong xoa table 1 c
                    if (indexTemp == 0 && tableF7.TableID == "1" &&
                        ((tables[indexTemp].TableName == "KHBS_01_1_TABLE_1" && sInfo.Tables.Count == 2) ||
                        (tables[indexTemp].TableName == "KHBS_01_TABLE_2" && sInfo.Tables.Count == 4)))
                    {
                        RemoveAllValueToDefault(sView, tableF7);
                        continue;
                    }

                    // Voi bang tinh thue table1 hoac a.2 khbs
                    if (tables[rowDelete[r]].TableName == "KHBS_01_1_TABLE_1")
                        indexTemp = indexTemp;
                    else
                        indexTemp = indexTemp + 1;

                    // The template start row is converted to zero-based before being handed to
                    // DeleteTableF8.
                    int tableStart = tables[rowDelete[r]].Location.TableTemplateRowStart;


                    GeneralFunctions.DeleteTableF8(sView, sInfo, indexTemp, tableStart - 1, 0, true);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// xoa tat ca du lieu trong bang f7
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="table"></param>
        public void RemoveAllValueToDefault(SheetView sView, HTKKCMCTableInfo table)
        {
            try
            {
                // bang tu luc 
                if (table.RowsValues.Count > 0)
                {
                    // xoa giu tren 1 dong trong bang
                    int dataLocation = table.Location.DataLocationTemplateRowStart;
                    foreach (var objCell in table.RowsInfo.Cells)
                    {
                        sView.Cells[dataLocation - 1, objCell.CellTemplate.ColIndex - 1].Value = objCell.DefaultValue;
                    }
                }

                // bang co list thong gia tri tu staticcell
                foreach (var objStaticCel in table.Header.StaticCells)
                {
                    // Header static cells are always reset, whether or not the table has data
                    // rows.
                    sView.Cells[objStaticCel.CellTemplate.RowIndex - 1, objStaticCel.CellTemplate.ColIndex - 1].Value = objStaticCel.DefaultValue;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// validate Phan b muc B, Muc I
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="sInfo"></param>
        /// <param name="errorBatBuocNhap"></param>
        public bool CheckB_I_PL_01_KHBS(SheetView sView, HTKKCMCSheetInfo sInfo, string errorBatBuocNhap)
        {
            // Stays false unless the section holds content and a required cell in it is empty; an
            // exception before the marking pass also leaves it false.
            bool isModified = false;
            try
            {
                // The section is every static cell whose row lies between the ct_1 row and the
                // ct_3_ngay row inclusive, in any column; a missing path throws and is logged.
                var HTKKCell1 = sInfo.StaticCells.FirstOrDefault(x => x.Path == "PL01_KHBS/Muc_B/Muc_I/ct_1"); // ten muc B
                var HTKKCell2 = sInfo.StaticCells.FirstOrDefault(x => x.Path == "PL01_KHBS/Muc_B/Muc_I/ct_3_ngay");//Thời gian, cuối cùng của muc b
                // All earlier marks in the range are cleared first, so a section the user has
                // emptied ends with no marks at all.
                foreach (var HTKKCell in sInfo.StaticCells)
                {
                    if (HTKKCell.CellTemplate.RowIndex >= HTKKCell1.CellTemplate.RowIndex && HTKKCell.CellTemplate.RowIndex <= HTKKCell2.CellTemplate.RowIndex)
                    {
                        HTKKFile.RemoveValidate(sView, HTKKCell.CellTemplate.RowIndex - 1, HTKKCell.CellTemplate.ColIndex - 1);
                    }
                }

                // The section counts as filled as soon as one cell differs from its default; the
                // loop breaks on the first such cell.
                bool isValidatePhanBo = false;
                foreach (var HTKKCell in sInfo.StaticCells)
                {
                    if (HTKKCell.CellTemplate.RowIndex >= HTKKCell1.CellTemplate.RowIndex && HTKKCell.CellTemplate.RowIndex <= HTKKCell2.CellTemplate.RowIndex)
                    {
                        FarPoint.Win.Spread.Cell fsCell = sView.Cells[HTKKCell.CellTemplate.RowIndex - 1, HTKKCell.CellTemplate.ColIndex - 1];

                        // jira 4648
                        if (HTKKCell.Controltype == "16")//so tien
                        {
                            if (HTKKCell != null && ((!String.IsNullOrEmpty(HTKKCell.DefaultValue) && Convert.ToDouble(fsCell.Value) != Convert.ToDouble(HTKKCell.DefaultValue))
                                || (String.IsNullOrEmpty(HTKKCell.DefaultValue) && Convert.ToDouble(fsCell.Value) != 0)))
                            {
                                isValidatePhanBo = true;
                                break;
                            }
                        }
                        else if (HTKKCell.Controltype != "16")
                        {
                            // Other cells compare trimmed text with the default text exactly, so
                            // any typed character makes the section filled.
                            if (HTKKCell != null && fsCell.Text.Trim() != HTKKCell.DefaultValue)
                            {
                                isValidatePhanBo = true;
                                break;
                            }
                        }
                    }
                }

                // The check is all or nothing: once the section is filled, every numeric cell
                // equal to 0 and every other cell with blank text gets the required-entry mark.
                foreach (var HTKKCell in sInfo.StaticCells)
                {
                    if (isValidatePhanBo)
                    {
                        if (HTKKCell.CellTemplate.RowIndex >= HTKKCell1.CellTemplate.RowIndex && HTKKCell.CellTemplate.RowIndex <= HTKKCell2.CellTemplate.RowIndex)
                        {
                            FarPoint.Win.Spread.Cell fsCell = sView.Cells[HTKKCell.CellTemplate.RowIndex - 1, HTKKCell.CellTemplate.ColIndex - 1];

                            // jira 4648
                            if (HTKKCell.Controltype == "16")//so tien
                            {
                                if (HTKKCell != null && Convert.ToDouble(fsCell.Value) == 0)
                                {
                                    HTKKFile.SetNodeBackGroundPink(sView, HTKKCell.CellTemplate.RowIndex - 1, HTKKCell.CellTemplate.ColIndex - 1, errorBatBuocNhap, 0);
                                    isModified = true;
                                }
                            }
                            else if (HTKKCell.Controltype != "16")
                            {
                                if (HTKKCell != null && string.IsNullOrEmpty(fsCell.Text.Trim()))
                                {
                                    HTKKFile.SetNodeBackGroundPink(sView, HTKKCell.CellTemplate.RowIndex - 1, HTKKCell.CellTemplate.ColIndex - 1, errorBatBuocNhap, 0);
                                    isModified = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }

            return isModified;
        }
        /// <summary>
        /// hàm dùng set thuộc tính khóa mở cell cho 3 cot ======================================
        /// </summary>
        /// <param name="sView_01_KHBS"></param>
        public void SuaCotHuyenPhanBo_PL_01_KHBS(SheetView sView_01_KHBS, XmlNode mapCt)
        {
            try
            {
                // The SuaPhanBo flag comes from the _mapMct field; a missing node or attribute
                // yields "", which turns the method off.
                string isEditPhanBo = _mapMct != null && _mapMct.Attributes["SuaPhanBo"] != null ? _mapMct.Attributes["SuaPhanBo"].Value : "";
                // Row states are set only when editing the allocation is enabled and KieuKHBS is
                // "3".
                if (isEditPhanBo == "1" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
                {
                    int colLocalIncomeCodeIndex = HTKKFile.ColumnLettersToIndex("P"); // mã cqt
                    int colLocalIncomeDescIndex = HTKKFile.ColumnLettersToIndex("T"); // tên cqt
                    int colLocalProvCityCodeIndex = HTKKFile.ColumnLettersToIndex("AP"); // mã huyện
                    int colLocalDistrictCodeIndex = HTKKFile.ColumnLettersToIndex("AO");// mã tỉnh
                    int colLocalDistrictDescIndex = HTKKFile.ColumnLettersToIndex("AQ");// ten huyện
                    int sheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                    var sInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex];
                    var tables = from x in sInfo.Tables where x.TableName == "KHBS_01_TABLE_2" select x;
                    foreach (var table in tables)
                    {
                        int dataLocationRowStart = table.Location.DataLocationTemplateRowStart;
                        for (int dataIndex = 0; dataIndex < table.RowsValues.Count; dataIndex++)
                        {
                            // The validation marks on columns P and T are cleared for each row
                            // before its lock state is decided.
                            HTKKFile.RemoveValidate(sView_01_KHBS, dataLocationRowStart + dataIndex - 1, colLocalIncomeCodeIndex - 1);//add theo jira 6027, khi mo phan bo thi mo khoa cua phan vua sua
                            HTKKFile.RemoveValidate(sView_01_KHBS, dataLocationRowStart + dataIndex - 1, colLocalIncomeDescIndex - 1);

                            // The branch below depends on the trimmed texts of column AQ and
                            // column AP.
                            string cqtcode = sView_01_KHBS.Cells[dataLocationRowStart + dataIndex - 1, colLocalDistrictDescIndex - 1].Text.Trim();
                            string locallocality = sView_01_KHBS.Cells[dataLocationRowStart + dataIndex - 1, colLocalProvCityCodeIndex - 1].Text.Trim();

                            //add phan bo nuoc ngoai
                            if (cqtcode == "82500")
                            {
                                // LockUnLockCol and InsertCombobox take the row and column without
                                // the -1 that Cells indexing uses.
                                GeneralFunctions.LockUnLockCol(sView_01_KHBS, dataLocationRowStart + dataIndex, colLocalIncomeCodeIndex, false);
                                GeneralFunctions.LockUnLockCol(sView_01_KHBS, dataLocationRowStart + dataIndex, colLocalIncomeDescIndex, false);
                            }
                            else
                            {

                                // A blank AP or "0" counts as empty, and the decision moves on to
                                // column AO.
                                if (string.IsNullOrEmpty(locallocality) || locallocality == "0")
                                {
                                    string maTinh = sView_01_KHBS.Cells[dataLocationRowStart + dataIndex - 1, colLocalDistrictCodeIndex - 1].Text.Trim();
                                    if (!String.IsNullOrEmpty(maTinh) && maTinh != "0")
                                    {
                                        // Keeps the dicQuanHuyen entries whose key starts with the
                                        // two characters in AO; for example, AO "01" keeps only
                                        // keys beginning "01".
                                        Dictionary<String, String> listCqt = HTKKWinDictionaryDiaDanh.dicQuanHuyen.Where(x => x.Key.Substring(0, 2) == maTinh).ToDictionary(x => x.Key, x => x.Value);

                                        // The combo box and lock flags are set only when at least
                                        // one entry matches; otherwise the row gets nothing beyond
                                        // the cleared marks.
                                        if (listCqt != null && listCqt.Count() > 0)
                                        {
                                            GeneralFunctions.InsertCombobox(sView_01_KHBS, dataLocationRowStart + dataIndex, colLocalIncomeDescIndex, listCqt);
                                            GeneralFunctions.LockUnLockCol(sView_01_KHBS, dataLocationRowStart + dataIndex, colLocalIncomeCodeIndex, true);
                                            GeneralFunctions.LockUnLockCol(sView_01_KHBS, dataLocationRowStart + dataIndex, colLocalIncomeDescIndex, false);
                                        }
                                    }
                                    else
                                    {
                                        // With AO also empty, a non-empty AQ gives P and T false,
                                        // while an empty AQ sends both columns the extra true
                                        // flag.
                                        if (!string.IsNullOrEmpty(cqtcode))
                                        {
                                            GeneralFunctions.LockUnLockCol(sView_01_KHBS, dataLocationRowStart + dataIndex, colLocalIncomeCodeIndex, false);
                                            GeneralFunctions.LockUnLockCol(sView_01_KHBS, dataLocationRowStart + dataIndex, colLocalIncomeDescIndex, false);
                                        }
                                        else
                                        {
                                            GeneralFunctions.LockUnLockCol(sView_01_KHBS, dataLocationRowStart + dataIndex, colLocalIncomeCodeIndex, true, true);
                                            GeneralFunctions.LockUnLockCol(sView_01_KHBS, dataLocationRowStart + dataIndex, colLocalIncomeDescIndex, true, true);
                                        }
                                    }
                                }
                                else
                                {
                                    // Here AO is not checked for blank, so the combo box is
                                    // inserted even when no key matches, and both P and T get
                                    // true.
                                    string maTinh = sView_01_KHBS.Cells[dataLocationRowStart + dataIndex - 1, colLocalDistrictCodeIndex - 1].Text.Trim();
                                    Dictionary<String, String> listCqt = HTKKWinDictionaryDiaDanh.dicQuanHuyen.Where(x => x.Key.Substring(0, 2) == maTinh).ToDictionary(x => x.Key, x => x.Value); GeneralFunctions.InsertCombobox(sView_01_KHBS, dataLocationRowStart + dataIndex, colLocalIncomeDescIndex, listCqt);
                                    GeneralFunctions.LockUnLockCol(sView_01_KHBS, dataLocationRowStart + dataIndex, colLocalIncomeCodeIndex, true);
                                    GeneralFunctions.LockUnLockCol(sView_01_KHBS, dataLocationRowStart + dataIndex, colLocalIncomeDescIndex, true);
                                }
                            }


                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Sets the lock flag of column AF in every data row of KHBS_01_TABLE_2 tables, based on
        /// whether column P in the same row is filled; it uses the same SuaPhanBo and KieuKHBS gate
        /// as the method above.
        /// </summary>
        public void SuaCot7PhanBo_PL_01_KHBS(SheetView sView_01_KHBS, XmlNode mapCt)
        {
            try
            {
                string isEditPhanBo = _mapMct != null && _mapMct.Attributes["SuaPhanBo"] != null ? _mapMct.Attributes["SuaPhanBo"].Value : "";
                if (isEditPhanBo == "1" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
                {
                    int colLocalIncomeCodeIndex = HTKKFile.ColumnLettersToIndex("P"); // mã cqt
                    int colManagerDistanceIndex = HTKKFile.ColumnLettersToIndex("AF"); // mã khoang cach
                    int sheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                    var sInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex];
                    var tables = from x in sInfo.Tables where x.TableName == "KHBS_01_TABLE_2" select x;
                    foreach (var table in tables)
                    {
                        int dataLocationRowStart = table.Location.DataLocationTemplateRowStart;
                        for (int dataIndex = 0; dataIndex < table.RowsValues.Count; dataIndex++)
                        {
                            // An empty P text sends true for AF and any text sends false; the row
                            // passed to LockUnLockCol omits the -1 used for Cells.
                            string maCqt = sView_01_KHBS.Cells[dataLocationRowStart + dataIndex - 1, colLocalIncomeCodeIndex - 1].Text.Trim();
                            if (string.IsNullOrEmpty(maCqt))
                                GeneralFunctions.LockUnLockCol(sView_01_KHBS, dataLocationRowStart + dataIndex, colManagerDistanceIndex, true);
                            else
                                GeneralFunctions.LockUnLockCol(sView_01_KHBS, dataLocationRowStart + dataIndex, colManagerDistanceIndex, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
