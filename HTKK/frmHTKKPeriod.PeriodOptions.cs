/*
 * Drives the period-selection panel of the declaration form. ControlInit reads a menu XML node
 * into the shared fields menuID, strKieuKy and periodTypeValue, fills cboNganhKD from a catalogue
 * file and sets up the axfpsPhuLuc grid. The check-box and radio handlers then use those fields to
 * fill default period values and to show or hide panels, so ControlInit must run before any
 * handler. After visibility changes, Resize re-stacks the panels and sizes both the form and the
 * host period panel. CheckedChanged and OptBosung_CheckedChanged catch and log exceptions;
 * ControlInit and OptChinhthuc_CheckedChanged let them propagate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Management;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using TAX.HTKK.Business;
using TAX.HTKK.ComputeHash;
using System.Text.RegularExpressions;
using TAX.HTKK.Utilities.Core;
using FarPoint.Win.Spread;

namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        /// <summary>
        /// Handles a period-kind check box becoming ticked. It fills default day, month, quarter,
        /// half-year or year values into the masked boxes for that kind and adjusts which panels
        /// show. It then applies the version rules and the rules that depend on the year. Unticking
        /// returns at once, so only the box that becomes checked does any work.
        /// </summary>
        private void CheckedChanged(Object sender, EventArgs e)
        {
            try
            {
                // A sender that is not a CheckBox leaves this fresh, unchecked box in place, so
                // the check below returns early for it.
                CheckBox ctr = new CheckBox();
                if (sender is CheckBox)
                    ctr = (CheckBox)sender;
                if (!ctr.Checked) return;

                // Passes the ticked box's name so the check-box panel is reset around it before
                // any default values are written.
                ResetpnVT1_1CheckBox(ctr.Name, ctr.Checked, pnVT1_1CheckBox);
                #region Set default
                //set default value for Kể từ pnVT1_2NgayThangQuyNam
                int countNgayThang = 0;
                foreach (CheckBox item in this.pnVT1_1CheckBox.Controls)
                    if (item.Visible)
                        countNgayThang++;

                // The day/month/quarter/year panel is reset here, before the branch for the ticked
                // kind fills it again.
                ResetpnVT1_2NgayThangQuyNam();

                // After the reset, menu 28 enables chkToChucKhaiThay again and menu G5 hides it.
                if (menuID.Equals("28"))
                {
                    this.chkToChucKhaiThay.Enabled = true;
                }
                if (menuID.Equals("G5"))
                {
                    this.chkToChucKhaiThay.Visible = false;
                }
                #endregion

                // Giao dien TKQUY/TKNAM/TKLANPS/TKXB/TKKY
                if (ctr.Name.Equals("chkTKQuy") && ctr.Checked)
                {
                    // chkTKQuy branch: for menus G5, L2 and G7 the from/to date panel is shown
                    // with the same detail flags. The quarter and year are then picked from the
                    // current month.
                    if (this.menuID == "G5")
                    {
                        pnVT1_3TuNgayDenNgay.Visible = true;
                        this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
                    }

                    if (this.menuID == "L2")
                    {
                        pnVT1_3TuNgayDenNgay.Visible = true;
                        this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
                    }

                    if (this.menuID == "G7")
                    {
                        pnVT1_3TuNgayDenNgay.Visible = true;
                        ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
                    }

                    // With period type 12 the quarter containing the current month is chosen. For
                    // example, month 5 falls in 4..6 and gives index 1, the second quarter of the
                    // current year.
                    if (this.periodTypeValue.Equals("12"))
                    {
                        if (DateTime.Now.Month <= 12 && DateTime.Now.Month > 9)
                        {
                            cbbQuy.SelectedIndex = 3;
                            mskYear.Text = DateTime.Now.Year.ToString();
                        }
                        if (DateTime.Now.Month <= 9 && DateTime.Now.Month > 6)
                        {
                            cbbQuy.SelectedIndex = 2;
                            mskYear.Text = DateTime.Now.Year.ToString();
                        }
                        if (DateTime.Now.Month <= 6 && DateTime.Now.Month > 3)
                        {
                            cbbQuy.SelectedIndex = 1;
                            mskYear.Text = DateTime.Now.Year.ToString();
                        }
                        if (DateTime.Now.Month <= 3 && DateTime.Now.Month > 0)
                        {
                            cbbQuy.SelectedIndex = 0;
                            mskYear.Text = DateTime.Now.Year.ToString();
                        }
                    }
                    else
                    {//Neu la khu vuc 3 thi di tu quy (-1) den quy hien tai
                        // Any other period type chooses the quarter before the current one. Month
                        // 5 gives index 0, and months 1 to 3 give index 3 with the year set back
                        // by one, so January selects the fourth quarter of the previous year.
                        if (DateTime.Now.Month <= 12 && DateTime.Now.Month > 9)
                        {
                            cbbQuy.SelectedIndex = 2;
                            mskYear.Text = DateTime.Now.Year.ToString();
                        }
                        if (DateTime.Now.Month <= 9 && DateTime.Now.Month > 6)
                        {
                            cbbQuy.SelectedIndex = 1;
                            mskYear.Text = DateTime.Now.Year.ToString();
                        }
                        if (DateTime.Now.Month <= 6 && DateTime.Now.Month > 3)
                        {
                            cbbQuy.SelectedIndex = 0;
                            mskYear.Text = DateTime.Now.Year.ToString();
                        }
                        if (DateTime.Now.Month <= 3 && DateTime.Now.Month > 0)
                        {
                            cbbQuy.SelectedIndex = 3;
                            mskYear.Text = (DateTime.Now.Year - 1).ToString();
                        }
                    }

                    // Period type 11 works in days: the quarter and year texts are parsed and
                    // turned into the first and last day of that quarter, written as dd/MM/yyyy. A
                    // non-numeric text makes int.Parse throw, and the catch at the end logs it.
                    if (this.periodTypeValue.Equals("11"))
                    {
                        int _quy = 0, _nam = 0;
                        DateTime _ngaydauquy, _ngaycuoiquy;
                        _quy = int.Parse(cbbQuy.Text);
                        _nam = int.Parse(mskYear.Text);
                        _ngaydauquy = GeneralFunctions.GetNgayDauQuy(_quy, _nam, 1, 1);
                        _ngaycuoiquy = GeneralFunctions.GetNgayCuoiQuy(_quy, _nam, 1, 1);
                        mskTuNgay.Text = _ngaydauquy.ToString("dd/MM/yyyy");
                        mskDenNgay.Text = _ngaycuoiquy.ToString("dd/MM/yyyy");
                    }
                    else
                    {
                        // Other period types work in months: the selected index plus one is the
                        // quarter number, and its first and last months are padded to two digits.
                        // For example, a first month of 7 gives "07/" followed by the year.
                        mskTuThang.Text = GeneralFunctions.QuarterToFirstMonth(this.cbbQuy.SelectedIndex + 1).ToString().PadLeft(2, '0') + "/" + mskYear.Text;
                        mskDenThang.Text = GeneralFunctions.QuarterToLastMonth(this.cbbQuy.SelectedIndex + 1).ToString().PadLeft(2, '0') + "/" + mskYear.Text;
                    }
                    // cboNganhKD's source list is reloaded only after the quarter and year fields
                    // are set.
                    loadDMNN_01GTGT();
                }
                // Giao dien TKTHANG/TKLANPS/TKXB/TKKY 
                if (ctr.Name.Equals("chkTkhaiThang") && ctr.Checked)
                {
                    // chkTkhaiThang branch: the default is the month before defaultMonth. Month 1
                    // wraps to 12 of the previous year, so defaultMonth 1 with year Y gives month
                    // 12 of year Y-1.
                    int thang = defaultMonth, nam = defaultYear;
                    if (thang == 1)
                    {
                        thang = 12;
                        nam--;
                    }
                    else
                    {
                        thang--;
                    }
                    // The month is padded to two digits, so 3 is shown as 03.
                    mskMonth.Text = thang.ToString().PadLeft(2, '0');
                    mskYear.Text = nam.ToString();
                    if (this.menuID == "L2")
                    {
                        pnVT1_3TuNgayDenNgay.Visible = false;
                        ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
                    }

                    // Kind 33 shows pnVT2_PhuLucKeKhai for this box; kind 20 instead fills a day
                    // range covering the whole chosen month.
                    if (strKieuKy == "33")
                    {
                        if (this.chkTkhaiThang.Checked)
                        {
                            this.pnVT2_PhuLucKeKhai.Visible = true;
                        }
                    }

                    else if (strKieuKy == "20")
                    {
                        mskTuNgay.Text = "01/" + thang.ToString().PadLeft(2, '0') + "/" + nam.ToString();
                        // The last day is found by going to the first of the next month and
                        // stepping back one day. Month 2 gives 28 or 29 by leap year, and month 12
                        // rolls into January of the next year before stepping back to 31.
                        DateTime date = new DateTime(nam, thang, 1).AddMonths(1);
                        date = date.AddDays(-1);
                        mskDenNgay.Text = date.ToString("dd/MM/yyyy");
                    }
                    loadDMNN_01GTGT();
                }
                if (ctr.Name.Equals("chkTKLanPS") && ctr.Checked)
                {
                    // chkTKLanPS branch: the default day, month and year are copied as they stand,
                    // with no shift to an earlier period.
                    mskMonth.Text = defaultMonth.ToString().PadLeft(2, '0');
                    mskYear.Text = defaultYear.ToString().PadLeft(2, '0');
                    mskDay.Text = defaultDay.ToString().PadLeft(2, '0');

                    if (strKieuKy == "33")
                    {
                        if (this.chkTKLanPS.Checked)
                        {
                            // Kind 33 hides pnVT2_PhuLucKeKhai for this box, so the layout is
                            // recomputed at once.
                            this.pnVT2_PhuLucKeKhai.Visible = false;
                            Resize();
                        }
                    }
                    if (menuID == "T5")
                    {
                        ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
                        pnTruongHopQT.Visible = false;
                    }
                }
                if (ctr.Name.Equals("chkTKhaiLanXB") && ctr.Checked)
                {
                    // chkTKhaiLanXB takes the same unshifted defaults as chkTKLanPS.
                    mskMonth.Text = defaultMonth.ToString().PadLeft(2, '0');
                    mskYear.Text = defaultYear.ToString().PadLeft(2, '0');
                    mskDay.Text = defaultDay.ToString().PadLeft(2, '0');
                }
                if (ctr.Name.Equals("ckNam") && ctr.Checked)
                {
                    if (ctr.Checked)
                    {
                        if (strKieuKy == "37")
                        {
                        }
                    }
                    // ckNam branch: several rules below can each rewrite the year. They run in
                    // order and the last match wins, so for menu T5 the year always ends as
                    // defaultYear minus one.
                    if (strKieuKy == "35")
                    {
                        // Sets the previous calendar year with a month range from 01 to 12 of that
                        // year.
                        mskYear.Text = (DateTime.Now.Year - 1).ToString();
                        mskTuThang.Text = "01/" + mskYear.Text;
                        mskDenThang.Text = "12/" + mskYear.Text;
                    }
                    if (strKieuKy == "42")
                    {
                        mskYear.Text = (DateTime.Now.Year - 1).ToString();
                        mskTuThang.Text = "01/" + mskYear.Text;
                        mskDenThang.Text = "12/" + mskYear.Text;
                    }
                    if (this.periodTypeValue.Equals("3"))
                    {
                        mskYear.Text = (defaultYear - 1).ToString();
                    }
                    else if (this.periodTypeValue.Equals("8"))
                    {
                        mskYear.Text = (DateTime.Now.Year - 1).ToString();
                        mskTuThang.Text = "01/" + mskYear.Text;
                        mskDenThang.Text = "12/" + mskYear.Text;
                    }
                    else if (this.periodTypeValue.Equals("12"))
                    {
                        mskYear.Text = defaultYear.ToString();
                    }
                    if (menuID == "T5")
                    {
                        pnVT1_3TuNgayDenNgay.Visible = true;
                        ShowDetailpnVT1_3TuNgayDenNgay(false, true, true, false, false);
                        mskYear.Text = (defaultYear - 1).ToString();
                        pnTruongHopQT.Visible = true;
                    }
                }
                if (ctr.Name.Equals("chkTKKy") && ctr.Checked)
                {
                    // chkTKKy branch: kind 7 picks the half-year containing the current month and
                    // fills its day range. Months 7 to 12 select index 1, and months 1 to 6 select
                    // index 0.
                    if (strKieuKy == "7")
                    {
                        if (DateTime.Now.Month <= 12 && DateTime.Now.Month > 6)
                        {
                            cbbKy.SelectedIndex = 1;
                            mskYear.Text = DateTime.Now.Year.ToString();
                            mskTuNgay.Text = "01/07" + mskYear.Text;
                            // The end day comes from DaysInMonth, which gives 31 for December and
                            // 30 for June.
                            mskDenNgay.Text = DateTime.DaysInMonth(DateTime.Now.Year, 12).ToString() + "/12/" + mskYear.Text;
                        }
                        if (DateTime.Now.Month <= 6 && DateTime.Now.Month > 0)
                        {
                            cbbKy.SelectedIndex = 0;
                            mskYear.Text = DateTime.Now.Year.ToString();
                            mskTuNgay.Text = "01/01" + mskYear.Text;
                            mskDenNgay.Text = DateTime.DaysInMonth(DateTime.Now.Year, 6).ToString() + "/06/" + mskYear.Text;
                        }
                    }
                    // Kind 42 chooses the half-year index and current year in the same way but
                    // leaves the day range untouched.
                    if (strKieuKy == "42")
                    {
                        if (DateTime.Now.Month <= 12 && DateTime.Now.Month > 6)
                        {
                            cbbKy.SelectedIndex = 1;
                            mskYear.Text = DateTime.Now.Year.ToString();
                        }
                        if (DateTime.Now.Month <= 6 && DateTime.Now.Month > 0)
                        {
                            cbbKy.SelectedIndex = 0;
                            mskYear.Text = DateTime.Now.Year.ToString();
                        }
                    }
                }
                // For these menus the from/to range is emptied, and its labels and masks follow
                // chkTuThangDenThang. When it is checked they use the month form (two-digit month,
                // mask 00/0000); otherwise they use the quarter form (one-digit quarter, mask
                // 0/0000).
                if (menuID == "A4" || menuID == "99" || menuID == "H6")
                {
                    mskTuThang.Text = "";
                    mskDenThang.Text = "";
                    if (chkTuThangDenThang.Checked)
                    {
                        lblTuThang.Text = "Từ tháng";
                        lblDenThang.Text = "Đến tháng";
                        mskTuThang.Mask = "00/0000";
                        mskDenThang.Mask = "00/0000";
                    }
                    else
                    {
                        lblTuThang.Text = "Từ quý";
                        lblDenThang.Text = "Đến quý";
                        mskTuThang.Mask = "0/0000";
                        mskDenThang.Mask = "0/0000";
                    }
                }
                // SetDefaultView runs before the menu-specific rule below, so that rule has the
                // final say on pnVT2_PhuLucKeKhai for those menus.
                SetDefaultView();
                // T8[03/GTGT/05/TTDB/XK,03/GTGT/05/TTDB/NK]
                if (menuID == "79" || menuID == "T8")
                {
                    // For menus 79 and T8, pnVT2_PhuLucKeKhai follows only chkTKLanPS: it is
                    // hidden when that box is ticked and shown otherwise.
                    if (chkTKLanPS.Checked)
                    {
                        this.pnVT2_PhuLucKeKhai.Visible = false;
                    }
                    else
                    {
                        this.pnVT2_PhuLucKeKhai.Visible = true;
                    }
                }
                // The grid is loaded only after the panel's visibility has been settled above.
                if (this.pnVT2_PhuLucKeKhai.Visible)
                {
                    this.LoadPhuLucSpread();
                }
                // 65 : Tờ khai thuế tài nguyên bồi thường,sự cố nguồn thu phát sinh kỳ trước không liên tục
                if (menuID == "65" || menuID == "13")
                {
                    // For these menus the date range is locked while chkTKKy is the ticked box,
                    // and editable for any other ticked box. Nothing changes if either date box is
                    // hidden.
                    if (mskTuNgay.Visible && mskDenNgay.Visible)
                    {
                        if (ctr.Name.Equals("chkTKKy") && ctr.Checked)
                        {
                            mskTuNgay.Enabled = false;
                            mskDenNgay.Enabled = false;
                        }
                        else
                        {
                            mskTuNgay.Enabled = true;
                            mskDenNgay.Enabled = true;
                        }
                    }
                }

                // Setting OptChinhthuc.Checked raises its CheckedChanged handler only if the radio
                // was not already checked, because WinForms fires that event only on a change.
                UpdatePeriodByVerSion();
                OptChinhthuc.Checked = true;
                // ConvertToInt falls back to 0, so an empty or unparsable year counts as earlier
                // than 2021. In that case cbMaHSDNHT_DADT is disabled and cleared; from 2021 on it
                // is enabled. A hidden box is left alone either way.
                if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2021)
                {
                    if (cbMaHSDNHT_DADT.Visible)
                    {
                        cbMaHSDNHT_DADT.Enabled = false;
                        cbMaHSDNHT_DADT.Text = "";
                    }
                }
                else
                {
                    if (cbMaHSDNHT_DADT.Visible)
                    {
                        cbMaHSDNHT_DADT.Enabled = true;
                    }
                }

                // The same year rule applies to the text-box form, txtMaHSDNHT_DADT.
                if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2021)
                {
                    if (txtMaHSDNHT_DADT.Visible)
                    {
                        txtMaHSDNHT_DADT.Enabled = false;
                        txtMaHSDNHT_DADT.Text = "";
                    }
                }
                else
                {
                    if (txtMaHSDNHT_DADT.Visible)
                    {
                        txtMaHSDNHT_DADT.Enabled = true;
                    }
                }

                chkToChucCaNhanDoanhNghiepChuyenNhuong_CheckedChanged();
            }
            catch (Exception ex)
            {
                // A failure anywhere in the handler is logged under this method's name and not
                // rethrown, so fields set before the failure keep their new values.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void Close_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Recomputes the layout in four steps. Panels are arranged internally, then placed top to
        /// bottom with each Y taken from the panel placed just before it. Menu-specific panels are
        /// then slotted in, and finally the form and the host period panel are sized from the
        /// result. All of this runs between BeginControlUpdate and EndControlUpdate on the main
        /// window.
        /// </summary>
        private void Resize()
        {
            FormProcess.BeginControlUpdate(WinSettings.myHTKKSystems);
            // Kind 9 arranges pnVT1_5DanhMucNghe first and pins it to pnVT1's top-left corner. For
            // other kinds it is arranged later and stacked below pnVT1_4LanDauBoXung.
            if (this.strKieuKy.Equals("9"))
            {
                this.ArrangeVerticalPanel(this.pnVT1_5DanhMucNghe);
                this.pnVT1_5DanhMucNghe.Location = new Point(this.pnVT1.Location.X, this.pnVT1.Location.Y);
            }
            this.ArrangeHorizonPanel(this.pnPPhapNopThue);
            this.ArrangeHorizonPanel(this.pnVT1_1CheckBox);

            this.ArrangeHorizonPanel(this.pnVT1_2NgayThangQuyNam);
            this.ArrangeHorizonPanel(this.pnVT1_3TuNgayDenNgay);
            this.ArrangeVerticalPanel(this.pnVT1_2NgayThangQuyNam);
            if (!this.strKieuKy.Equals("9"))
            {
                this.ArrangeVerticalPanel(this.pnVT1_5DanhMucNghe);
            }
            this.ArrangeVerticalPanel(pnVT1_4LanDauBoXung);
            if (menuID == "95") //  95 : Tờ khai phí TBVMT nước thải 31/7/8/13
            {
                this.ArrangeVerticalPanel(pnRDLanDauBoXung);
            }
            // Each panel's Y is derived from the previous panel's Y, so these assignments must
            // stay in this order.
            pnPPhapNopThue.Location = new Point(this.pnVT1.Location.X + 7, this.pnVT1_5DanhMucNghe.Location.Y + 1);
            pnTinhCQT.Location = new Point(this.pnVT1.Location.X, this.pnPPhapNopThue.Location.Y + 1);
            pnMSTCaNhanToChuc.Location = new Point(this.pnVT1.Location.X, this.pnTinhCQT.Location.Y + 1);
            pnVT1_1CheckBox.Location = new Point(this.pnVT1.Location.X, this.pnMSTCaNhanToChuc.Location.Y + 1);
            // For menus 99 and H6, pnLoaiKyHoan takes the row just below pnTinhCQT.
            if (menuID == "99" || menuID == "H6")
            {
                pnLoaiKyHoan.Location = new Point(pnVT1.Location.X, pnTinhCQT.Location.Y + 1);
            }

            // Centres the panel horizontally in pnVT1 using (parent width minus child width) / 2.
            // Widths of 360 and 300 give an offset of 30; after FormInit both widths are 360,
            // which gives 0.
            int xdef = (this.pnVT1.Width - this.pnVT1_2NgayThangQuyNam.Width) / 2;
            this.pnVT1_2NgayThangQuyNam.Location = new Point(this.pnVT1.Location.X + xdef, pnVT1_1CheckBox.Location.Y + 1);

            int xdet = (this.pnVT1.Width - this.pnVT1_3TuNgayDenNgay.Width) / 2;
            // The date panel is centred the same way and then shifted right by ctrPadR.
            this.pnVT1_3TuNgayDenNgay.Location = new Point(this.pnVT1.Location.X + xdet + ctrPadR, this.pnVT1_2NgayThangQuyNam.Location.Y + 1);

            this.pnVT1_4LanDauBoXung.Location = new Point(this.pnVT1_4LanDauBoXung.Location.X, this.pnVT1_3TuNgayDenNgay.Location.Y + 1);
            if (!this.strKieuKy.Equals("9"))
            {
                this.pnVT1_5DanhMucNghe.Location = new Point(this.pnVT1_5DanhMucNghe.Location.X, this.pnVT1_4LanDauBoXung.Location.Y + 1);
            }
            if (menuID == "02" || menuID == "D2")
            {
                // For menus 02 and D2, pnMaHSDNHT sits just above pnVT1_4LanDauBoXung's Y.
                this.pnMaHSDNHT.Location = new Point(this.pnMaHSDNHT.Location.X, this.pnVT1_4LanDauBoXung.Location.Y - 1);
            }
            #region panel pnMst shift
            // Wrapping the code in tildes means only whole codes match. O1 is found, but a
            // fragment such as O is not, because "~O~" does not occur in the list.
            if (!"~O1~O2~O3~O4~O5~".IndexOf("~" + menuID + "~").Equals(-1))
            {
                pnMst.Location = new Point(this.pnVT1_2NgayThangQuyNam.Location.X - 30, pnVT1_2NgayThangQuyNam.Location.Y + 1);
                // pnVT1_4LanDauBoXung is moved to sit right under pnMst, using pnMst's height.
                this.pnVT1_4LanDauBoXung.Location = new Point(this.pnMst.Location.X, this.pnMst.Location.Y + this.pnMst.Height + 1);
            }
            #endregion
            #region panel LoaiTien
            // For these menus, pnLoaiTien is placed according to the menu, and pnVT1_4LanDauBoXung
            // is then put just below it.
            if (!"~K2~K3~J7~E6~E7~D7~".IndexOf("~" + menuID + "~").Equals(-1))
            {

                if ("J7" == menuID)
                {
                    this.pnLoaiTien.Location = new Point(this.pnVT1_2NgayThangQuyNam.Location.X - 30, this.pnVT1_2NgayThangQuyNam.Location.Y + 1);
                }
                else if ("E6" == menuID || "E7" == menuID || "D7" == menuID)
                {
                    this.pnLoaiTien.Location = new Point(this.pnVT1_5DanhMucNghe.Location.X + 40, this.pnVT1_5DanhMucNghe.Location.Y + this.pnVT1_5DanhMucNghe.Height + 1);
                }
                else
                {
                    this.pnLoaiTien.Location = new Point(this.pnVT1_3TuNgayDenNgay.Location.X - 30, this.pnVT1_3TuNgayDenNgay.Location.Y + 1);
                }
                this.pnVT1_4LanDauBoXung.Location = new Point(this.pnLoaiTien.Location.X, this.pnLoaiTien.Location.Y + this.pnLoaiTien.Height + 1);
            }
            #endregion
            #region panel pnMaHSDNHT
            if (menuID == "A4" || menuID == "99")
            {
                // For menus A4 and 99, pnVT1_5DanhMucNghe and pnMaHSDNHT are pulled up to the date
                // panel's row.
                pnVT1_5DanhMucNghe.Location = new Point(this.pnVT1_5DanhMucNghe.Location.X, this.pnVT1_3TuNgayDenNgay.Location.Y + 1);
                pnMaHSDNHT.Location = new Point(this.pnMaHSDNHT.Location.X, this.pnVT1_3TuNgayDenNgay.Location.Y + 2);
            }
            //13/RD de ngang toi
            if (menuID == "B8")
            {
                // For menu B8 the notice panel is shown and placed on the date panel's row, at
                // pnMaHSDNHT's X.
                ShowDetailpnSoTb(true);
                pnThongBao.Location = new Point(this.pnMaHSDNHT.Location.X, this.pnVT1_3TuNgayDenNgay.Location.Y + 2);
            }
            if (menuID == "71" || menuID == "D4")
            {
                pnThuHo.Location = new Point(this.pnThuHo.Location.X, this.pnVT1_4LanDauBoXung.Location.Y - 1);
            }
            #endregion
            // The outer panel and the flow container are arranged only after all of their children
            // have been placed.
            this.ArrangeVerticalPanel(this.pnVT1);
            this.ArrangeVerticalPanel(this.flow);
            if (menuID == "95") //95 : Tờ khai phí TBVMT nước thải 31/7/8/13
            {
                this.ArrangeHorizonPanel(this.pnRDLanDauBoXung);
                this.pnRDLanDauBoXung.Location = new Point(this.pnVT1_2NgayThangQuyNam.Location.X, this.pnRDLanDauBoXung.Location.Y);
            }
            // The form's width is pnVT1's width plus ctrPadR plus 4. Its height is the flow height
            // plus pnDenNgay's Y plus the header height plus 4.
            this.Size = new Size(this.pnVT1.Size.Width + ctrPadR + 4, this.flow.Size.Height + this.pnDenNgay.Location.Y + this.pbHeader.Height + 4);
            flow.Width = this.Size.Width - 4;
            // The first computed width is stored in widthPeriod and reused on every later call.
            // The host panel's width therefore stays fixed, while its height follows the flow.
            if (widthPeriod == 0)
            {
                widthPeriod = this.Size.Width;
                WinSettings.myHTKKSystems.panelPeriod.Width = this.Size.Width;
            }
            else
            {
                WinSettings.myHTKKSystems.panelPeriod.Width = widthPeriod;
            }
            WinSettings.myHTKKSystems.panelPeriod.Height = this.flow.Height + this.pbHeader.Height + 4;
            FormProcess.EndControlUpdate(WinSettings.myHTKKSystems);
        }

        #region Custom implementations
        /// <summary>
        /// Handles the OptChinhthuc radio. It hides pnLan and pnNgayLap and decides whether
        /// pnVT2_PhuLucKeKhai shows, based on the period kind, the menu and the size of elemList.
        /// It then re-arranges pnVT1_4LanDauBoXung, sets isCheckOptions and applies the version
        /// rules.
        /// </summary>
        private void OptChinhthuc_CheckedChanged(object sender, EventArgs e)
        {
            pnLan.Visible = false;
            pnNgayLap.Visible = false;
            if (menuID == "B8")
            {
                // For menu B8, the notice number and date are editable only while OptChinhthuc is
                // not checked, and they are cleared when it becomes checked.
                txtSoTb.Enabled = !OptChinhthuc.Checked;
                mskNgayTb.Enabled = !OptChinhthuc.Checked;
                if (OptChinhthuc.Checked)
                {
                    txtSoTb.Text = "";
                    mskNgayTb.Text = "";
                }
            }
            //99,A4,G4,N5,H5: Ke khai bo sung có mang thông tin ke khai lan  dau 
            if (strKieuKy == "12" || strKieuKy == "21" || strKieuKy == "6"
                || strKieuKy == "18" || strKieuKy == "24" || strKieuKy == "2" || strKieuKy == "29" || strKieuKy == "8"
                || strKieuKy == "30" || strKieuKy == "31" || strKieuKy == "36" || strKieuKy == "13")
            {
                // For this group of kinds the panel is shown and loaded only for menu H4. Kind 33,
                // handled below, ties the panel to chkTkhaiThang instead.
                if (menuID == "H4")
                {
                    //H4
                    pnVT2_PhuLucKeKhai.Visible = true;
                    this.LoadPhuLucSpread();
                }
                else
                    pnVT2_PhuLucKeKhai.Visible = false;
            }
            else if (strKieuKy == "33")
            {
                if (chkTkhaiThang.Checked)
                {
                    pnVT2_PhuLucKeKhai.Visible = true;
                    this.LoadPhuLucSpread();
                }
                else
                {
                    pnVT2_PhuLucKeKhai.Visible = false;
                }
            }
            else
            {
                if (OptChinhthuc.Checked || "30,I5,K9,K1,M7,K6,K8,73,55,71,31".Contains(menuID))
                {
                    // elemList needs more than two elements before the panel is shown and its grid
                    // loaded.
                    if (elemList.Count > 2)
                    {
                        pnVT2_PhuLucKeKhai.Visible = true;
                        this.LoadPhuLucSpread();
                    }
                }
                else
                {
                    // When the radio turns unchecked for a menu outside the list, the first-column
                    // ticks are cleared and unlocked, except for kind 42.
                    if (strKieuKy != "42") this.axfpsPhuLucLockedSetAllValues(false);
                }
            }
            this.ArrangeVerticalPanel(this.pnVT1_4LanDauBoXung);
            isCheckOptions = true;
            this.UpdatePeriodByVerSion();
        }

        /// <summary>
        /// Clears and unlocks the first-column tick on each axfpsPhuLuc row and re-enables the
        /// select-all box. It acts only when value is false and the Validity node has more than two
        /// children. The row count is first cut to that child count, so 5 rows with 3 children
        /// leave 3 rows. Calling it with true changes nothing, and an error such as a missing
        /// Validity node is only logged.
        /// </summary>
        private void axfpsPhuLucLockedSetAllValues(bool value)
        {
            try
            {
                XmlNodeList nodes = xmlNode.SelectSingleNode("Validity").HasChildNodes ? xmlNode.SelectSingleNode("Validity").ChildNodes : null;
                if (!value && nodes != null && nodes.Count > 2)
                {
                    if (axfpsPhuLuc.Sheets[0].RowCount > nodes.Count) axfpsPhuLuc.Sheets[0].RowCount = nodes.Count;
                    for (int i = 0; i < axfpsPhuLuc.Sheets[0].RowCount; i++)
                    {
                        axfpsPhuLuc.Sheets[0].Cells[i, 0].Value = value;
                        axfpsPhuLuc.Sheets[0].Cells[i, 0].Locked = value;
                    }
                    chkChonPhuLucKeKhaiAll.Checked = value;
                    chkChonPhuLucKeKhaiAll.Enabled = !value;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Handles the OptBosung radio. It shows pnLan and pnNgayLap and decides whether
        /// pnVT2_PhuLucKeKhai shows. While the radio is checked it also reads the period info,
        /// fills txtLan from the earlier filing and fills the creation date with today. Menus G4,
        /// N5, H5 and O7 hide pnLan and skip both the filing lookup and the version update.
        /// </summary>
        private void OptBosung_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                pnLan.Visible = true;
                if (menuID == "G4" || menuID == "N5" || menuID == "H5" || menuID == "O7") pnLan.Visible = false;
                pnNgayLap.Visible = true;
                //81 : Ke khai tong hop thong tin can cu tinh thue TNDN
                if (strKieuKy == "5" || strKieuKy == "35" || "30,I5,K9,K1,M7,K6,K8,73,55,71,31".Contains(menuID) || strKieuKy == "42")
                {
                    pnVT2_PhuLucKeKhai.Visible = true;
                }
                else
                {
                    //If number of elements of Phuluc is > 3 show list phu luc ke khai
                    if (elemList != null && elemList.Count > 3)
                    {
                        // Kinds outside the list need more than three elements in elemList, one
                        // more than the OptChinhthuc handler requires.
                        pnVT2_PhuLucKeKhai.Visible = true;
                    }
                    else
                    {
                        pnVT2_PhuLucKeKhai.Visible = false;
                    }
                }
                // These two panels are stacked under pnQuyetToan_LienTuc, each one pixel below the
                // panel before it.
                pnRDLanDauBoXung.Location = new Point(pnRDLanDauBoXung.Location.X, pnQuyetToan_LienTuc.Location.Y + 1);
                pnNgayLap.Location = new Point(pnNgayLap.Location.X, pnRDLanDauBoXung.Location.Y + 1);
                this.ArrangeVerticalPanel(pnVT1_4LanDauBoXung);

                if (OptBosung.Checked)
                {
                    // The period info must be filled first, because the file-name extension and
                    // the data file path below are built from it.
                    this.GetPeriodInfo(WinSettings.TTPeriodInfo);
                    //Permit the read file Export_240  G4,N5,H5,O7,: Note    04-2/TAIN-GTGT, 5-2/TAIN-TNDN, 10-1/HT-HKD, 11-2/HT-HKD
                    if (menuID == "G4" || menuID == "N5" || menuID == "H5" || menuID == "O7") { }
                    else
                    {
                        strFileNameExtend = WinFnProcess.GetDataFileNameExtend(WinSettings.TTPeriodInfo);
                        // The earlier filing is looked up in a sub-folder of DATAFILES named by
                        // the header's mst value, and the count read from it fills txtLan.
                        fullNameDataFileToKhaiChinh = WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, strDataFileToKhaiChinh, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", strVersionXML);
                        txtLan.Text = WinFnProcess.GetSoLanKeKhai(fullNameDataFileToKhaiChinh, strFileNameExtend);
                    }
                    // Writes today's date as dd/MM/yyyy with day and month padded, so day 5 of
                    // month 3 gives 05/03/ followed by the year.
                    mskNgayLapKHBS.Text = DateTime.Now.Day.ToString().PadLeft(2, '0') + "/" + DateTime.Now.Month.ToString().PadLeft(2, '0') + "/" + DateTime.Now.Year;
                    // The kinds and menus listed here hide pnNgayLap; every other case shows it.
                    if (strKieuKy == "24" || strKieuKy == "25" || strKieuKy == "5" //89 : Tờ khai thuế TNDN dịch chuyển lợi nhuận giữa các đơn vị phụ thuộc với nhau hay trụ sở chính
                        || (strKieuKy == "12" && menuID != "77" && menuID != "87" && menuID != "88"
                        && this.menuID != "97")//02, 04, 57 , 17, 76,15/L,16/L; 18/KT-HĐ,19/KT-HĐ,57/KT-HĐ,58/KT-HĐ, Kyquyet;
                        || (strKieuKy == "2" || strKieuKy == "29" || strKieuKy == "30" || strKieuKy == "31" || strKieuKy == "35"
                        || menuID == "G4" || menuID == "N5" || menuID == "H5" || menuID == "O7" || menuID == "L6"//Tờ khai trung gian giảm nghĩa vụ thuế TNDN trong năm công ty đã được cấp giấy chứng nhận ưu đãi đầu tư
                        || strKieuKy == "37")
                        || strKieuKy == "42"
                        )
                    {
                        pnNgayLap.Visible = false;
                    }
                    else
                        pnNgayLap.Visible = true;
                    // The grid is reloaded only while OptBosung is checked.
                    this.LoadPhuLucSpread();
                }
                this.ArrangeVerticalPanel(pnVT1_4LanDauBoXung);
                isCheckOptions = true;
                if (menuID == "G4" || menuID == "N5" || menuID == "H5" || menuID == "O7") { }
                else
                {
                    this.UpdatePeriodByVerSion();
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }





        /// <summary>
        /// Reads one menu XML node. It copies ID, ParentID, PeriodTypeValue and KieuKy into fields
        /// and creates the instance named by the Class and VersionXML attributes. It then fills
        /// cboNganhKD from the catalogue file, sets up axfpsPhuLuc and finally collects every input
        /// control. A missing required attribute or file throws, and nothing in this method catches
        /// it.
        /// </summary>
        private void ControlInit(XmlNode _xmlNode)
        {
            XmlDocument doc = new XmlDocument();
            // Loading the node's outer XML into its own document lets the absolute paths below
            // start at /Menu.
            doc.LoadXml(_xmlNode.OuterXml);
            #region Get value of Class,.. attribute
            XmlNodeList node = doc.SelectNodes("/Menu");
            foreach (XmlNode item in node)
            {
                this.menuID = item.Attributes["ID"].Value;
                this.parentMenuID = item.Attributes["ParentID"].Value;
                this.periodTypeValue = item.Attributes["PeriodTypeValue"].Value;
                String strKieuKyTemp = item.Attributes["KieuKy"].Value;
                // InstanceCalss :get value of class attribute for instancing
                if (item.Attributes["Class"] != null && item.Attributes["VersionXML"] != null)
                {
                    // The class name is Class, then APP_PREFIX, then VersionXML with its dots
                    // removed, so a version of 2.1 gives the suffix 21.
                    var strClassName = item.Attributes["Class"].Value + HTKKConfig.APP_PREFIX + item.Attributes["VersionXML"].Value.Replace(".", "");
                    // Get Instance Object for svc obligate
                    if (strClassName.Length > 0) WinSettings.InstanceClass = WinDoWorkEvent.GetInstance(strClassName);
                }
                //SETTING
                WinSettings.TTPeriodInfo.KieuKy = strKieuKyTemp;

                // strKieuKy and TTPeriodInfo.KieuKy receive the same KieuKy value.
                strKieuKy = strKieuKyTemp;
            }
            //Start date: current method process getting default values
            node = doc.SelectNodes("/Menu/Validity");
            foreach (XmlNode item in node)
            {
                // A missing StartDate attribute leaves startDate as an empty string.
                this.startDate = item.Attributes["StartDate"] == null ? "" : item.Attributes["StartDate"].Value;
            }
            #endregion

            //Fill data of DM NN
            node = doc.SelectNodes("/Menu/Validity/Sheet");
            // Only the first Sheet is read. Its DataFile value selects which catalogue entries
            // belong to this form.
            XmlNode dataOfSheet = node[0];
            strDanhMucNgheFile = dataOfSheet.Attributes["DataFile"].Value;
            XmlDataDocument dataCatalog = new XmlDataDocument();
            if (menuID == "01" || menuID == "I5")
            {
                // These two menus match catalogue entries whose file name carries the _240 suffix.
                strDanhMucNgheFile += "_240";
            }
            FileStream cn = new FileStream(HTKKConfig.INTERFACE_INI + "\\Catalogue_DM_NNKD.xml", FileMode.Open, FileAccess.Read);
            dataCatalog.Load(cn);
            XmlNodeList tmp = dataCatalog.GetElementsByTagName("Item");
            Dictionary<string, string> customSource = new Dictionary<string, string>();
            foreach (XmlNode data in tmp)
            {
                // Kinds 26 and 38 ignore the catalogue contents and offer a fixed two-entry list.
                // That list is rebuilt once per catalogue item, so a catalogue with no Item
                // elements leaves it empty.
                if (strKieuKy == "26" || strKieuKy == "38")
                {
                    //dt : ke khai 02/KK-TH, 02/MBAI-TH, 05/KK-TH, 05/MBAI-TH
                    //kt : Loai kieu ky 26 va parenMenu_ID=dt => lblNganhkd nhan gia tri moi
                    lblNganhKD.Text = "Đơn vị tính";
                    customSource = new Dictionary<string, string>();
                    customSource.Add("VND", "Việt Nam Đồng");
                    customSource.Add("NT", "Ngoại tệ");
                }
                else
                {
                    // Each item value is split on ###: part 0 is the data-file name to match, part
                    // 1 the key and part 2 the display text. Items with fewer than three parts are
                    // skipped.
                    String[] strDataValue = Regex.Split(data.Attributes["Value"].Value, "###");
                    if (strDataValue.Length >= 3 && strDanhMucNgheFile.Equals(strDataValue[0]))
                    {
                        // Menus 40 and 08 keep only keys 1, 2 and 3 of the matching entries.
                        // Dictionary.Add throws on a repeated key, so a duplicate key in the
                        // catalogue aborts this method.
                        if (menuID == "40" || menuID == "08")
                        {
                            //DM Nganh Nghe NN: 08,40 Truong hop dac biet
                            var lstExclude = new List<string> { "1", "2", "3" };
                            if (lstExclude.Contains(strDataValue[1]))
                                customSource.Add(strDataValue[1], strDataValue[2]);
                        }
                        else
                        {
                            customSource.Add(strDataValue[1], strDataValue[2]);
                        }
                    }
                }
            }
            // The combo displays each entry's text and returns its key. When there are no entries
            // the combo is not rebound and keeps whatever source it had.
            if (customSource != null && customSource.Count > 0)
            {
                cboNganhKD.DataSource = new BindingSource(customSource, null);
                cboNganhKD.DisplayMember = "Value";
                cboNganhKD.ValueMember = "Key";
                cboNganhKD.Refresh();
            }
            //Init and setting is Grid Spread (axfpsPhuLuc) (Merge from plagin_Spread)
            axfpsPhuLuc.Sheets[0].Columns[0].Width = 400f;
            // The grid becomes a single flat column with no headers, no split box and no
            // horizontal scroll bar.
            axfpsPhuLuc.Sheets[0].Columns.Count = 1;
            WinSpreadProcess.WinSetupSpread(axfpsPhuLuc);
            GridLine lesLineStyle = new GridLine(GridLineType.Flat, Color.Empty);
            GridLine vesLineStyle = new GridLine(GridLineType.Flat, Color.Empty);
            axfpsPhuLuc.Sheets[0].HorizontalGridLine = lesLineStyle;
            axfpsPhuLuc.Sheets[0].VerticalGridLine = vesLineStyle;
            axfpsPhuLuc.Sheets[0].RowHeader.Visible = false;
            axfpsPhuLuc.Sheets[0].ColumnHeader.Visible = false;
            axfpsPhuLuc.BorderStyle = BorderStyle.FixedSingle;
            axfpsPhuLuc.RowSplitBoxPolicy = SplitBoxPolicy.Never;//Neu ko se tu dong them 1 dòng trống vào trong axfpsPhuLuc;
            axfpsPhuLuc.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Never;
            axfpsPhuLuc.Sheets[0].HorizontalGridLine = new GridLine();
            axfpsPhuLuc.FocusRenderer = null;
            // Collecting runs last, after every control above has been configured.
            GetAllControls(this);
        }

        /// <summary>
        /// Walks the control tree depth first and appends each MaskedTextBox, CheckBox, ComboBox
        /// and RadioButton to its list. A control's descendants are added before the control
        /// itself, and the lists are appended to rather than cleared.
        /// </summary>
        private void GetAllControls(Control container)
        {
            SetWidthNgayThangNam(pnVT1_2NgayThangQuyNam);
            foreach (Control item in container.Controls)
            {
                GetAllControls(item);
                if (item is MaskedTextBox)
                    listMaskedTextBox.Add((MaskedTextBox)item);
                else if (item is CheckBox)
                    listCheckBox.Add((CheckBox)item);
                else if (item is ComboBox)
                    listComboBox.Add((ComboBox)item);
                else if (item is RadioButton)
                    listRadioButton.Add((RadioButton)item);
            }
        }

        /// <summary>
        /// Gives pnVT1 and its sub-panels a fixed width of 360. With equal widths, the centring
        /// offset that Resize computes for the two inner panels starts at 0.
        /// </summary>
        private void FormInit()
        {
            /* Inital for controls, incase textbox object of control container*/
            this.pnVT1_1CheckBox.Size = new Size(360, this.pnVT1_1CheckBox.Size.Height);
            this.pnVT1_2NgayThangQuyNam.Size = new Size(360, this.pnVT1_1CheckBox.Size.Height);
            this.pnVT1_3TuNgayDenNgay.Size = new Size(360, this.pnVT1_3TuNgayDenNgay.Size.Height);
            this.pnVT1_5DanhMucNghe.Size = new Size(360, this.pnVT1_5DanhMucNghe.Size.Height);
            this.pnVT1_4LanDauBoXung.Size = new Size(360, this.pnVT1_4LanDauBoXung.Size.Height);
            this.pnVT1.Size = new Size(360, this.pnVT1.Size.Height);
            this.pnVT2_PhuLucKeKhai.Size = new Size(360, this.pnVT2_PhuLucKeKhai.Size.Height);
        }




        private int GetPanelHeight(Panel pn)
        {
            if (pn.Visible) return 0;
            return pn.Size.Height;
        }


        #endregion Custom implementations
    }
}
