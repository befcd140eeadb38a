using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using HTKKSerializer;
using HTKKDanhmuc;

namespace HTKK
{
    public partial class WinSpreadProcess
    {
        /// <summary>
        /// Combobox từ danh mục: hiển thị tên (Value), giữ mã (Key) trong ItemData.
        /// </summary>
        public static void WinInsertCombox(SheetView sView, int iRow, int iCol, Dictionary<string, string> dic)
        {
            InsertComboxDictionary(sView, iRow, iCol, dic, false, false);
        }

        /// <summary>
        /// Combobox hiển thị mã (Key) của danh mục, giữ tên (Value) trong ItemData.
        /// </summary>
        public static void WinInsertComboxKey(SheetView sView, int iRow, int iCol, Dictionary<string, string> dic)
        {
            InsertComboxDictionary(sView, iRow, iCol, dic, true, false);
        }

        /// <summary>
        /// Combobox như WinInsertCombox nhưng cho phép gõ giá trị không có trong danh mục.
        /// </summary>
        public static void WinInsertComboxEdit(SheetView sView, int iRow, int iCol, Dictionary<string, string> dic)
        {
            InsertComboxDictionary(sView, iRow, iCol, dic, false, true);
        }

        /// <summary>
        /// Shared body of the three public wrappers. iRow and iCol count from 1, and any value
        /// below 1 leaves the cell untouched. The shown text goes to Items and the paired value
        /// goes to ItemData.
        /// </summary>
        private static void InsertComboxDictionary(SheetView sView, int iRow, int iCol, Dictionary<string, string> dic, bool showKey, bool editable)
        {
            try
            {
                if (iCol >= 1 && iRow >= 1)
                {
                    // A null catalogue still installs an empty combobox instead of throwing.
                    if (dic == null) dic = new Dictionary<string, string>();
                    ComboBoxCellType cb = new ComboBoxCellType();
                    // Keys and Values of the same unchanged dictionary enumerate in matching
                    // order, so Items[i] always pairs with ItemData[i].
                    cb.Items = showKey ? dic.Keys.ToArray() : dic.Values.ToArray();
                    cb.ItemData = showKey ? dic.Values.ToArray() : dic.Keys.ToArray();
                    cb.Editable = editable;
                    cb.MaxDrop = 10;
                    cb.ListWidth = 500;
                    sView.Cells[iRow - 1, iCol - 1].CellType = cb;
                    // The cell starts blank, with no item selected.
                    sView.Cells[iRow - 1, iCol - 1].Text = "";
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the caller gets no signal that the cell kept its old
                // type.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Trả lại màu nền mặc định của 1 ô (iRow, iCol tính từ 1) và bỏ ghi chú lỗi.
        /// </summary>
        public static void ResetColorCellDefault(SheetView sView, Color colorDefault, int iRow, int iCol)
        {
            try
            {
                HTKKFile.RemoveValidate(sView, iRow - 1, iCol - 1);
                // Color.Black means "no default colour". The validation note is still removed, but
                // the back colour is left as it is.
                if (colorDefault != Color.Black)
                    sView.Cells[iRow - 1, iCol - 1].BackColor = colorDefault;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Trả lại màu mặc định cho mọi ô tĩnh và ô bảng của sheet, tab về màu trắng.
        /// </summary>
        public static void ResetColorSheetDefault(FpSpread winFpSpread, HTKKCMCToKhaiInfo toKhaiInfo, int sheetIndex)
        {
            try
            {
                HTKKCMCSheetInfo sInfo = toKhaiInfo.SheetInfos[sheetIndex];
                SheetView sView = winFpSpread.Sheets[sheetIndex];
                // Both indexers run before this check, so an out-of-range sheetIndex ends in the
                // catch and is only logged.
                if (sInfo == null) return;

                foreach (HTKKCMCCellInfo cell in sInfo.StaticCells)
                {
                    if (cell.Validate != null)
                        ResetColorCellDefault(sView, cell.Validate.ColorDefault, cell.CellTemplate.RowIndex, cell.CellTemplate.ColIndex);
                }
                foreach (HTKKCMCTableInfo table in sInfo.Tables)
                {
                    // Table row r maps to the 1-based sheet row DataLocationTemplateRowStart + r.
                    // ResetColorCellDefault converts it to a zero-based index.
                    for (int r = 0; r < table.RowsValues.Count; r++)
                    {
                        foreach (HTKKCMCTableCellInfo cell in table.RowsInfo.Cells)
                        {
                            if (cell.Validate != null)
                                ResetColorCellDefault(sView, cell.Validate.ColorDefault, table.Location.DataLocationTemplateRowStart + r, cell.CellTemplate.ColIndex);
                        }
                    }
                }
                // The tab turns white only when every cell reset succeeded. An exception part-way
                // leaves the tab colour unchanged.
                winFpSpread.TabStrip[sheetIndex].BackColor = Color.White;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Danh sách phụ lục của tờ khai trên lưới chọn phụ lục (màn hình kỳ kê khai): dòng i-1 là Sheet[i],
        /// phụ lục đã kê khai (dicSheet = 1) được tích và khóa, phụ lục KHBS không hiện.
        /// </summary>
        public static void BindDataToPhuLucSpread(SheetView sView, XmlNodeList elemList, CheckBox chkAll, Dictionary<string, int> dicSheet = null)
        {
            try
            {
                // An explicit dicSheet wins, then WinSettings.DicSheet. With neither, every
                // appendix starts unchecked.
                if (dicSheet == null) dicSheet = WinSettings.DicSheet ?? new Dictionary<string, int>();
                // Node 0 has no row. Node i fills row i-1, so there is one row fewer than nodes.
                sView.RowCount = elemList.Count - 1;
                bool all = true;
                for (int i = 1; i < elemList.Count; i++)
                {
                    string shName = elemList[i].Attributes["SheetName"] == null ? "" : elemList[i].Attributes["SheetName"].Value;
                    string caption = elemList[i].Attributes["Caption"] == null ? shName : elemList[i].Attributes["Caption"].Value;
                    int value;
                    bool daKeKhai = dicSheet.TryGetValue(shName, out value) && value == 1;

                    CheckBoxCellType chk = new CheckBoxCellType();
                    chk.Caption = caption;
                    sView.Cells[i - 1, 0].CellType = chk;
                    sView.Cells[i - 1, 0].Value = daKeKhai;
                    sView.Cells[i - 1, 0].Locked = daKeKhai;
                    // A row shows only when its node has an Active attribute and the sheet name
                    // does not contain "KHBS".
                    sView.Rows[i - 1].Visible = elemList[i].Attributes["Active"] != null && !shName.Contains("KHBS");
                    // Hidden rows never clear the select-all flag.
                    if (sView.Rows[i - 1].Visible && !daKeKhai) all = false;
                }
                // With no rows the select-all box stays unchecked, even though all is still true.
                chkAll.Checked = all && sView.RowCount > 0;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Tờ khai (menu 37) có phát sinh nghĩa vụ thuế TNCN: có chỉ tiêu số (Controltype 16) trên tờ khai chính khác 0.
        /// </summary>
        public static bool CheckNghiaVuNTTNCN(FpSpread winFpSpread)
        {
            try
            {
                // Only sheet 0 is examined. The first non-zero value returns at once.
                HTKKCMCSheetInfo sInfo = WinSettings.ToKhaiInfo.SheetInfos[0];
                SheetView sView = winFpSpread.Sheets[0];
                foreach (HTKKCMCCellInfo cell in sInfo.StaticCells.Where(c => c.Controltype == "16"))
                {
                    if (ConvertHelpers.ConvertToDouble(sView.Cells[cell.CellTemplate.RowIndex - 1, cell.CellTemplate.ColIndex - 1].Text) != 0)
                        return true;
                }
                foreach (HTKKCMCTableInfo table in sInfo.Tables)
                {
                    for (int r = 0; r < table.RowsValues.Count; r++)
                    {
                        foreach (HTKKCMCTableCellInfo cell in table.RowsInfo.Cells.Where(c => c.Controltype == "16"))
                        {
                            // Table row r is sheet row DataLocationTemplateRowStart + r;
                            // subtracting 1 gives the zero-based index.
                            if (ConvertHelpers.ConvertToDouble(sView.Cells[table.Location.DataLocationTemplateRowStart + r - 1, cell.CellTemplate.ColIndex - 1].Text) != 0)
                                return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            // Also reached after a logged exception, so a failure reads as "no obligation".
            return false;
        }

        /// <summary>
        /// Bảng kê 310AC-01 (sheet thứ 3 của BC26/AC, menu 68): tính lại theo lớp nghiệp vụ của tờ khai (Refresh_2).
        /// </summary>
        public static void reloadBc26AcPl310(FpSpread winFpSpread)
        {
            // Both the grid and the sheet metadata need at least three sheets; otherwise nothing
            // is refreshed.
            if (WinSettings.MenuID == "68" && winFpSpread.Sheets.Count > 2 && WinSettings.ToKhaiInfo.SheetInfos.Count > 2
                && WinSettings.ToKhaiInfo.SheetInfos[2] != null)
                WinDoWorkEvent.RefreshSheet(winFpSpread, 2, 0);
        }

        /// <summary>
        /// Các mục của danh mục mới (dạng danhmuc, từ 10/2019) dùng cho hàm nameFunction trong kỳ kê khai;
        /// isActive: chỉ các mục NNT đã đăng ký (dmconfig của NNT, nếu không có thì mặc định).
        /// </summary>
        public static List<item> GetDanhMucItem(string nameFunction, bool isActive)
        {
            List<item> lstItem = new List<item>();
            try
            {
                // GetDMKSBVMT and menus 86/87 read catalogue group "100_13"; everything else reads
                // "100_7".
                string menuId = (nameFunction == "GetDMKSBVMT" || WinSettings.MenuID == "86" || WinSettings.MenuID == "87") ? "100_13" : "100_7";
                int indexValidityChild = (nameFunction == "GetDMThueTieuThuDB" || nameFunction == "GetDichVuThueTieuThuDB") ? 1 : 0;
                // Only the start date arrNgay[0] selects the catalogue files.
                DateTime[] arrNgay = getTuNgayDenNgay(WinSettings.TTPeriodInfo.KieuKy);
                Serializer s = new Serializer();
                foreach (PathDm path in GetCatalogueFileNameNew(arrNgay[0], menuId, WinSettings.TTPeriodInfo.KieuKy, indexValidityChild))
                {
                    danhmuc dm = s.Deserialize<danhmuc>(File.ReadAllText(path.inputIni));
                    if (dm == null || dm.items == null) continue;
                    // A config at tmpPath takes precedence over defaultPath.
                    string cfPath = File.Exists(path.tmpPath) ? path.tmpPath : path.defaultPath;
                    // The config is read only when isActive is set; otherwise every item of every
                    // catalogue is returned.
                    dmconfig cf = isActive && File.Exists(cfPath) ? s.Deserialize<dmconfig>(File.ReadAllText(cfPath)) : null;
                    dmcf dmc = cf == null || cf.dmcfs == null ? null : cf.dmcfs.FirstOrDefault(c => c.type == dm.type);
                    foreach (item it in dm.items)
                    {
                        // A non-empty active list in the dmcf of the same type decides by exact
                        // "~id~" membership. For example, active "~01~05~" keeps id "05" but not
                        // "5". Without such a list, the item's own check flag decides.
                        if (!isActive
                            || (dmc != null && !HTKKFormater.isNullString(dmc.active) ? dmc.active.IndexOf("~" + it.id + "~") > -1 : ConvertHelpers.ConvertToBool(it.check)))
                            lstItem.Add(it);
                    }
                }
            }
            catch (Exception ex)
            {
                // Items collected before the failure are still returned.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return lstItem;
        }
    }
}
