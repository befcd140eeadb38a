/*
 * Event handlers and helpers for the period form fill in the period's end fields, keep
 * WinSettings.TTPeriodInfo in step with the controls, and reload appendix data when the
 * declaration identity changes. A settlement-case rule read from DM_TruongHopQuyetToan.xml decides
 * whether the end date and end month are filled and locked, or are derived as a 12-month span from
 * the start. Changes to the declaration type or the amendment number update TTPeriodInfo first.
 * Each such change then recomputes strFileNameExtend, refreshes WinSettings.DicSheet and rebinds
 * the appendix spread from elemList. Investment-project codes come from a per-taxpayer XML file
 * cached in dataCboDADT, and several combos ignore keyboard input.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using FarPoint.Win.Spread.Model;
using System.Text.RegularExpressions;
using System.Globalization;

namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        /// <summary>
        /// Locks or unlocks the end-date and end-month fields by the settlement case in
        /// TTPeriodInfo.MaQuyetToan. Nothing happens when no case is chosen or the matching Item
        /// has no DongDenThang attribute. Any exception is logged and swallowed.
        /// </summary>
        public void CheckDongDenThangTheoQuyetToan()
        {
            try
            {
                if (string.IsNullOrEmpty(WinSettings.TTPeriodInfo.MaQuyetToan))
                    return;
                XmlNode node = GetNodeTruongHopQuyetToan(WinSettings.MenuID, WinSettings.TTPeriodInfo.MaQuyetToan);
                if (node != null && node.Attributes["DongDenThang"] != null)
                {
                    string dongDenThang = node.Attributes["DongDenThang"].Value.Trim();
                    string tron12Thang = node.Attributes["Tron12ThangLT"].Value.Trim();
                    // When DongDenThang is "1", the visible end fields are always disabled. They
                    // are filled with the year end only when Tron12ThangLT is "0". Otherwise they
                    // are left for CheckNextDenThangTheoQuyetToan, which fills them when the value
                    // is "1".
                    if (dongDenThang.Equals("1"))
                    {
                        if (tron12Thang.Equals("0"))
                        {
                            if (mskDenNgay.Visible)
                            {
                                // This is a substring test on the comma list using the form's
                                // menuID field, not WinSettings.MenuID. Listed menus end at the
                                // fiscal year end; all others end on 31/12 of the year in mskYear.
                                if ("N8,C6,C7,T5,H4".Contains(menuID))
                                {
                                    // NgayBatDauNamTaiChinh is read as "dd/MM" and defaults to
                                    // "01/01". str[0] is the day and str[1] the month, passed as
                                    // (year, month, day). For "01/04" and year 2023, the start
                                    // becomes 01/04/2023 and the end comes from
                                    // NgayCuoiNamTaiChinh(2023, 4, 1).
                                    String ngayThangNamTC = string.IsNullOrEmpty(WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh) ? "01/01" : WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh;
                                    String[] str = ngayThangNamTC.Split('/');
                                    mskTuNgay.Text = ngayThangNamTC + "/" + mskYear.Text;
                                    DateUtils dateUtil = new DateUtils();
                                    mskDenNgay.Text = dateUtil.ToString(GeneralFunctions.NgayCuoiNamTaiChinh(ConvertHelpers.ConvertToInt(mskYear.Text, 0), ConvertHelpers.ConvertToInt(str[1], 0), ConvertHelpers.ConvertToInt(str[0], 0)), "DDMMYYYY");
                                }
                                else
                                    mskDenNgay.Text = "31/12/" + mskYear.Text;
                            }
                            // The end month is fixed to December of the same year.
                            if (mskDenThang.Visible)
                                mskDenThang.Text = "12/" + mskYear.Text;
                        }
                        if (mskDenNgay.Visible)
                            mskDenNgay.Enabled = false;
                        if (mskDenThang.Visible)
                            mskDenThang.Enabled = false;
                    }
                    else
                    {
                        // Any DongDenThang other than "1" makes the visible end fields editable
                        // again. Hidden fields keep their Enabled state.
                        if (mskDenNgay.Visible)
                            mskDenNgay.Enabled = true;
                        if (mskDenThang.Visible)
                            mskDenThang.Enabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// When Tron12ThangLT is "1", this derives a 12-month period from the start fields. The end
        /// date is start plus 12 months minus one day, so 01/04/2023 gives 31/03/2024. The end
        /// month is start plus 11 months, so 04/2023 gives 03/2024. Text that ParseExact cannot
        /// read throws into the catch and leaves the end field unchanged.
        /// </summary>
        public void CheckNextDenThangTheoQuyetToan()
        {
            try
            {
                if (string.IsNullOrEmpty(WinSettings.TTPeriodInfo.MaQuyetToan))
                    return;
                XmlNode node = GetNodeTruongHopQuyetToan(WinSettings.MenuID, WinSettings.TTPeriodInfo.MaQuyetToan);
                if (node != null && node.Attributes["Tron12ThangLT"] != null)
                {
                    string tron12Thang = node.Attributes["Tron12ThangLT"].Value.Trim();
                    if (tron12Thang.Equals("1"))
                    {
                        if (mskDenNgay.Visible)
                        {
                            if (!string.IsNullOrEmpty(mskTuNgay.Text))
                            {
                                DateTime dt = DateTime.ParseExact(mskTuNgay.Text, "dd/MM/yyyy", CultureInfo.CurrentCulture);
                                // AddMonths clamps to the last valid day, so 29/02/2024 becomes
                                // 28/02/2025 and then 27/02/2025.
                                mskDenNgay.Text = dt.AddMonths(12).AddDays(-1).ToString("dd/MM/yyyy");
                            }
                        }
                        if (mskDenThang.Visible)
                        {
                            if (!string.IsNullOrEmpty(mskTuThang.Text))
                            {
                                DateTime dt = DateTime.ParseExact(mskTuThang.Text, "MM/yyyy", CultureInfo.CurrentCulture);
                                mskDenThang.Text = dt.AddMonths(11).ToString("MM/yyyy");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Rereads DM_TruongHopQuyetToan.xml from the INTERFACE_INI folder on each call. Returns
        /// the first Item whose trimmed MenuId and MaQT equal WinSettings.MenuID and
        /// TTPeriodInfo.MaQuyetToan, or null if none matches. A missing file, bad XML or an Item
        /// lacking either attribute throws, is logged, and also yields null.
        /// </summary>
        public XmlNode GetNodeTruongHopQuyetToan(string menuId, string maQuyetToan)
        {
            try
            {
                XmlDataDocument xmldoc = new XmlDataDocument();
                // With no resolver, DTDs and external entities named in the file are not fetched.
                xmldoc.XmlResolver = null;
                FileStream fs = new FileStream(HTKKConfig.INTERFACE_INI + "\\DM_TruongHopQuyetToan.xml", FileMode.Open, FileAccess.Read);
                xmldoc.Load(fs);
                XmlNodeList elemList = xmldoc.GetElementsByTagName("Item");
                XmlNode table = elemList.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["MenuId"].Value.Trim() == WinSettings.MenuID && x.Attributes["MaQT"].Value.Trim() == WinSettings.TTPeriodInfo.MaQuyetToan);
                return table;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Marks every key down as handled, so keys such as the arrows don't change the selection.
        /// Other KeyDown handlers below use the same body.
        /// </summary>
        private void cboNganhKD_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        private void cboTinh_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        private void cboCQTCuc_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        private void cboCQTChiCuc_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        private void cboTruongHopQT_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }
             
        /// <summary>
        /// Index 0 maps LoaiToKhai to "C" and index 1 to "T". Any other index, including -1, maps
        /// to "". TTPeriodInfo is updated before GetDataFileNameExtend, which receives it, so the
        /// suffix is built from the new values.
        /// </summary>
        private void cboLoaiToKhai_SelectedIndexChanged(object sender, EventArgs e)
        {
            WinSettings.TTPeriodInfo.LoaiToKhai = cboLoaiToKhai.SelectedIndex == 0 ? "C" : (cboLoaiToKhai.SelectedIndex == 1 ? "T" : "");
            if (cboLoaiToKhai.SelectedIndex != 0)
            {
                pnLan1.Visible = true;
                // Today's date is zero-padded, so 5 March 2024 gives "05/03/2024". Assigning a new
                // value also raises mskNgayLapKHBS1_TextChanged.
                mskNgayLapKHBS1.Text = DateTime.Now.Day.ToString().PadLeft(2, '0') + "/"
                                       + DateTime.Now.Month.ToString().PadLeft(2, '0') + "/" + DateTime.Now.Year;
                WinSettings.TTPeriodInfo.NgayLapKHBS = mskNgayLapKHBS1.Text.Trim();
                WinSettings.TTPeriodInfo.SoLan = txtLan1.Text.Trim();
            }
            else
            {
                // Index 0 hides both panels and clears SoLan and NgayLapKHBS, so no earlier
                // amendment number or date stays in TTPeriodInfo.
                pnLan1.Visible = false;
                pnNgayLap1.Visible = false;
                WinSettings.TTPeriodInfo.SoLan = "";
                WinSettings.TTPeriodInfo.NgayLapKHBS = "";
            }

            lblNgayLapKHBS1.Text = cboLoaiToKhai.SelectedIndex == 1 ? "Thay thế" : "Ngày lập KHBS";
            strFileNameExtend = WinFnProcess.GetDataFileNameExtend(WinSettings.TTPeriodInfo);

            //Load lại dữ liệu đã kê khai cho các phụ lục kê khai nếu có
            WinSettings.DicSheet = WinFnProcess.GetPhuLucDaKeKhai(
                pnVT2_PhuLucKeKhai.Visible
                , strFileNameExtend);

            // Rebinds the first sheet of the appendix spread from elemList and the select-all
            // check box, after DicSheet has been reloaded.
            WinSpreadProcess.BindDataToPhuLucSpread(axfpsPhuLuc.Sheets[0]
                , elemList
                , chkChonPhuLucKeKhaiAll, null);
        }
      
        /// <summary>
        /// Runs only when WinSettings.MenuID occurs inside "N7~", since IndexOf searches for a
        /// substring. It shows pnRDLanDauBoXung1 instead of pnRDLanDauBoXung. The panel sits one
        /// pixel below the top of pnQuyetToan_LienTuc and is two pixels taller than pnNgayLap1.
        /// </summary>
        public void checkSuDungLoaiToKhai()
        {
            if (!"N7~".IndexOf(WinSettings.MenuID).Equals(-1))
            {
                pnRDLanDauBoXung1.Visible = true;
                pnRDLanDauBoXung.Visible = false;
                pnRDLanDauBoXung1.Location = new Point(pnRDLanDauBoXung1.Location.X, pnQuyetToan_LienTuc.Location.Y + 1);
                pnRDLanDauBoXung1.Size = new Size(pnRDLanDauBoXung1.Size.Width, pnNgayLap1.Size.Height + 2);
                // This raises cboLoaiToKhai_SelectedIndexChanged only if the index actually
                // changes. The explicit reload below also covers an index that was already 0.
                cboLoaiToKhai.SelectedIndex = 0;

                strFileNameExtend = WinFnProcess.GetDataFileNameExtend(WinSettings.TTPeriodInfo);

                //Load lại dữ liệu đã kê khai cho các phụ lục kê khai nếu có
                WinSettings.DicSheet = WinFnProcess.GetPhuLucDaKeKhai(
                    pnVT2_PhuLucKeKhai.Visible
                    , strFileNameExtend);

                WinSpreadProcess.BindDataToPhuLucSpread(axfpsPhuLuc.Sheets[0], elemList, chkChonPhuLucKeKhaiAll, null);
            }
        }
      
        /// <summary>
        /// Each keystroke stores the trimmed amendment number, recomputes the suffix from
        /// TTPeriodInfo and reloads and rebinds the appendices. Errors are logged and swallowed.
        /// </summary>
        private void txtLan1_TextChanged(object sender, EventArgs e)
        {
            try
            {
                WinSettings.TTPeriodInfo.SoLan = txtLan1.Text.Trim();
                strFileNameExtend = WinFnProcess.GetDataFileNameExtend(WinSettings.TTPeriodInfo);

                //Load lại dữ liệu đã kê khai cho các phụ lục kê khai nếu có
                WinSettings.DicSheet = WinFnProcess.GetPhuLucDaKeKhai(
                    pnVT2_PhuLucKeKhai.Visible
                    , strFileNameExtend);

                WinSpreadProcess.BindDataToPhuLucSpread(axfpsPhuLuc.Sheets[0]
                        , elemList
                        , chkChonPhuLucKeKhaiAll, null);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

        }

        private void mskNgayLapKHBS1_TextChanged(object sender, EventArgs e)
        {
            // Also runs when the date is set in code by cboLoaiToKhai_SelectedIndexChanged.
            WinSettings.TTPeriodInfo.NgayLapKHBS = mskNgayLapKHBS1.Text.Trim();
        }

        private void cboLoaiToKhai_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Discards typed characters, so the declaration type changes only through the list.
            e.Handled = true;
        }

        private void mskTuThang_TextChanged(object sender, EventArgs e)
        {
           // Each change of the start month reruns the 12-month end calculation.
           CheckNextDenThangTheoQuyetToan();
        }

        //Begin thông tin dự án đầu tư.
        private void getTTDuAnDT()
        {
            // Runs only for menus "D2" and "99". dataCboDADT is cleared outside the try, so it
            // stays empty if loading fails later.
            if (WinSettings.MenuID != "D2" && WinSettings.MenuID != "99") return;
            dataCboDADT.Clear();
            try
            {
                // The path is DATAFILES, then the mst value from HTKKHeaderInfo, then
                // DK_Ma_du_an_DT_100.xml.
                string strUser = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;
                string fileDADT = strUser + "\\DK_Ma_du_an_DT_100.xml";
                int iColumnStart = HTKKFile.ColumnLettersToIndex("F");
                int iColumnEnd = HTKKFile.ColumnLettersToIndex("I");
                if (File.Exists(fileDADT))
                {
                    XmlDataDocument objXmlDocument = new XmlDataDocument();
                    objXmlDocument.XmlResolver = null;
                    using (FileStream fsReadXml = new FileStream(fileDADT, FileMode.Open, FileAccess.Read))
                    objXmlDocument.Load(fsReadXml);
                    XmlNodeList nodes = objXmlDocument.GetElementsByTagName("RowData");
                    foreach (XmlNode node in nodes)
                    {
                        string rowData = node.InnerText;
                        // Each RowData text splits on "###". Field 0 is a flag read as bool, field
                        // 1 is the code, and field 3 is the text shown after the label. Only
                        // flagged rows are kept, and the first row wins for a repeated code. A row
                        // with fewer than four fields throws, which skips the remaining rows and
                        // the binding below.
                        string[] cols = Regex.Split(rowData, "###");
                        bool isData = ConvertHelpers.ConvertToBool(cols[0]);
                        string ma_du_an = cols[1];
                        string muc_da = cols[3];
                        if (!dataCboDADT.ContainsKey(ma_du_an) && isData) dataCboDADT.Add(ma_du_an, muc_da);
                    }
                }

                // Binds a new list of the collected codes. Text and label are blanked, so no
                // project starts selected.
                cbMaHSDNHT_DADT.DataSource = dataCboDADT.Keys.ToList();
                cbMaHSDNHT_DADT.Text = "";
                lblChuDADT.Text = "Tên dự án đầu tư: ";
            }
            catch (Exception ex)
            {
                
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Lấy mã Cqt quản lý DADT
        /// </summary>
        private string getMaCQTQuanLyDADT(string maDADT)
        {
            // Finds the first row whose field 1 equals maDADT exactly and returns field 18,
            // ignoring the field 0 flag. Returns "" when the file is missing, nothing matches or
            // an index is out of range.
            try
            {
                string strUser = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;
                string fileDADT = strUser + "\\DK_Ma_du_an_DT_100.xml";
                string rslt = "";
                if (File.Exists(fileDADT))
                {
                    XmlDataDocument objXmlDocument = new XmlDataDocument();
                    objXmlDocument.XmlResolver = null;
                    using (FileStream fsReadXml = new FileStream(fileDADT, FileMode.Open, FileAccess.Read))
                    objXmlDocument.Load(fsReadXml);
                    XmlNodeList nodes = objXmlDocument.GetElementsByTagName("RowData");
                    foreach (XmlNode node in nodes)
                    {
                        string rowData = node.InnerText;
                        string[] cols = Regex.Split(rowData, "###");
                        bool isData = ConvertHelpers.ConvertToBool(cols[0]);
                        string ma_du_an = cols[1];
                        if (ma_du_an.Equals(maDADT))
                        {
                            rslt = cols[18];// maCQTQuanLyDADT là thông tin cột 18
                            break;
                        }
                    }
                }
                return rslt;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }
        /// <summary>
        /// Round-tripping through a double drops leading zeros, so "000123" becomes "123". A value
        /// converting to 0, such as "000", clears the box. The label then shows the text mapped to
        /// the resulting code, or nothing when that code is not a key.
        /// </summary>
        private void cbMaHSDNHT_DADT_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!cbMaHSDNHT_DADT.Text.Equals(""))
                {
                    //bỏ bớt số 0 ở đầu chuỗi khi lựa chọn từ combox
                    if (ConvertHelpers.ConvertToDouble(cbMaHSDNHT_DADT.Text) == 0)
                    {
                        cbMaHSDNHT_DADT.Text = "";
                    }
                    else cbMaHSDNHT_DADT.Text = ConvertHelpers.ConvertToString( ConvertHelpers.ConvertToDouble(cbMaHSDNHT_DADT.Text));
                }
                lblChuDADT.Text = "Tên dự án đầu tư: " + (dataCboDADT.ContainsKey(cbMaHSDNHT_DADT.Text) ? dataCboDADT[cbMaHSDNHT_DADT.Text] : "");
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void cbMaHSDNHT_DADT_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }
        //End thông tin dự án đầu tư.
        private void txtMst_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only digits and control characters such as Backspace pass. Char.IsDigit also accepts
            // non-ASCII decimal digits.
            if (!Char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void cboLoaiTien_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Discards typed characters in cboLoaiTien.
            e.Handled = true;
        }

        private void cboLoaiTien_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Rebuilds the appendix spread only while pnLoaiTien is visible and the selection
                // differs from TTPeriodInfo.DonViTinhMa. A null SelectedValue throws and is
                // logged.
                if (pnLoaiTien.Visible)
                {
                    if (!cboLoaiTien.SelectedValue.Equals(WinSettings.TTPeriodInfo.DonViTinhMa))
                    {
                        LoadPhuLucSpread();
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Format Ngay_TB
        /// </summary>
        private void mskNgayTb_Leave(object sender, EventArgs e)
        {
            try
            {
                // Stripping "/" and the "_" prompt characters shows whether anything was typed. An
                // empty mask is left as is; otherwise the text is rewritten as dd/MM/yyyy by
                // FormatDdmmyyyy.
                if (!HTKKFormater.isNullString(mskNgayTb.Text.Replace("/", "").Replace("_", "")))
                {
                    string ngayTb = HTKKFormater.FormatDdmmyyyy(mskNgayTb.Text);
                    mskNgayTb.Text = ngayTb;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the components container only on an explicit Dispose. The base Form then
            // disposes its controls and handle.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
