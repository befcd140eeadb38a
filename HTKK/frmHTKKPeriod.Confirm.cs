/*
 * Validates the period-selection form when its confirm button is clicked, and opens the
 * declaration through WinFnProcess.OpenToKhai only if no guard stops it first. btnDongY_Click runs
 * a fixed sequence of checks: typed dates, menu-specific rules on the appendix tick boxes in
 * column 0 of the first axfpsPhuLuc sheet, searches for clashing periods among XML files in the
 * taxpayer's data folder, and comparisons of tax-office codes. A failing guard shows a modal
 * frmMessage with a message code and returns at once. The shared WinSettings.TTPeriodInfo,
 * including its dicVar dictionary, is written early and read by later checks, and exceptions are
 * logged rather than rethrown.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Management;

using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Business;


namespace HTKK
{
    public partial class frmHTKKPeriod : System.Windows.Forms.Form
    {
        /// <summary>
        /// Every guard has the same shape: build a frmMessage from a message code, the argument
        /// "3", a third argument that is empty, "1" or "3", and the title, show it modally, usually
        /// focus the offending control, then return. Order matters for anyone adding a rule. Checks
        /// placed after the GetPeriodInfo call read TTPeriodInfo rather than the controls, and the
        /// duplicate-period checks depend on strDataFileToKhaiChinh and the file-name values
        /// computed in the middle of the method.
        /// </summary>
        private void btnDongY_Click(object sender, EventArgs e)
        {
            // Anything thrown below ends up in the catch at the bottom. That covers a failed
            // ParseExact, an unboxing cast of a null cell value, a DateTime built from impossible
            // parts, a missing data folder or a short Substring. The click then ends with a log
            // entry and without a message box or an opened declaration.
            try
            {
                // Moving focus to the button makes the control being edited lose focus first, so
                // its Leave handling runs before any of the values below are read.
                this.btnDongY.Focus();

                #region [xac nhan trong KH Bo sung]
                // When the supplementary option is chosen, the lập-date field mskNgayLapKHBS must
                // be filled and must not lie in the future. These checks run before anything is
                // written to TTPeriodInfo.
                if (this.OptBosung.Checked)
                {
                    // The mask's separators and prompt underscores are stripped before the
                    // emptiness test. An untouched "__/__/____" therefore reduces to an empty
                    // string and counts as missing, which gives message 0071.
                    if (HTKKFormater.isNullString(this.mskNgayLapKHBS.Text.Replace("/", "").Replace("_", "")))
                    {
                        frmMessage frm = new frmMessage("0071", "3", "", "Thông báo");
                        frm.ShowDialog();
                        this.mskNgayLapKHBS.Focus();
                        return;
                    }

                    // The parsed date has no time part, so it is midnight, while DateTime.Now
                    // includes the current time. A date equal to today is therefore never later
                    // than now and passes; only tomorrow or later triggers message 0224.
                    if ((ConvertHelpers.ConvertToDateTime(this.mskNgayLapKHBS.Text, "dd/MM/yyyy")) > (DateTime.Now))
                    {
                        frmMessage frm = new frmMessage("0224", "3", "", "Thông báo");
                        frm.ShowDialog();
                        this.mskNgayLapKHBS.Focus();
                        return;
                    }
                }
                #endregion
                #region [Td 01/B8-DK]
                // For MENU_ID_B8 the notice date is optional: an empty mask falls into the empty
                // branch and is accepted. A filled date is rejected with 0642 only when it lies
                // after the current moment.
                if (this.menuID == HTKKConstant.MENU_ID_B8)
                {
                    if (HTKKFormater.isNullString(this.mskNgayTb.Text.Replace("/", "").Replace("_", "")))
                    {
                    }
                    else
                    {
                        if ((ConvertHelpers.ConvertToDateTime(this.mskNgayTb.Text, "dd/MM/yyyy")) > (DateTime.Now))
                        {
                            frmMessage frm = new frmMessage("0642", "3", "", "Thông báo");
                            frm.ShowDialog();
                            this.mskNgayTb.Focus();
                            return;
                        }
                    }
                }
                #endregion
                // Both keys are removed before the checkbox is read. Each click rebuilds them from
                // scratch, the Add calls below never meet an existing key, and a cleared checkbox
                // leaves neither key behind.
                if (WinSettings.TTPeriodInfo.dicVar.ContainsKey("CoSoMoiThanhLap"))
                    WinSettings.TTPeriodInfo.dicVar.Remove("CoSoMoiThanhLap");
                if (WinSettings.TTPeriodInfo.dicVar.ContainsKey("NgayThanhLap"))
                    WinSettings.TTPeriodInfo.dicVar.Remove("NgayThanhLap");

                if (this.chk_CoSoThanhLap.Checked)
                {
                    // The flag is added before the date is validated. If one of the two date
                    // checks below returns, dicVar holds CoSoMoiThanhLap without NgayThanhLap
                    // until the next click clears both again.
                    WinSettings.TTPeriodInfo.dicVar.Add("CoSoMoiThanhLap", "true");

                    if (HTKKFormater.isNullString(this.mskNgayPS.Text.Replace("/", "").Replace("_", "")))
                    {
                        frmMessage frm = new frmMessage("0071", "3", "", "Thông báo");
                        frm.ShowDialog();
                        this.mskNgayPS.Focus();
                        return;
                    }
                    // The new-establishment date follows the same rule as the other date fields:
                    // it must be filled (0071) and not after now (0223). Only when both pass is
                    // the raw masked text stored under NgayThanhLap.
                    if ((ConvertHelpers.ConvertToDateTime(this.mskNgayPS.Text, "dd/MM/yyyy")) > (DateTime.Now))
                    {
                        frmMessage frm = new frmMessage("0223", "3", "", "Thông báo");
                        frm.ShowDialog();
                        this.mskNgayPS.Focus();
                        return;
                    }
                    WinSettings.TTPeriodInfo.dicVar.Add("NgayThanhLap", this.mskNgayPS.Text);
                }

                // For every period kind except HTKKConstant.KY0, ValidateBaseControl can veto the
                // click. It runs before the GetPeriodInfo call, so a failure here stops the method
                // before TTPeriodInfo receives the period values.
                if (!WinSettings.KieuKy.Equals(HTKKConstant.KY0))
                {
                    if (!this.ValidateBaseControl())
                        return;
                }

                // From this line on, many checks read TTPeriodInfo fields such as LoaiToKhai,
                // KieuKy, Nam, Thang, Ngay and the tax-office codes instead of the controls. Code
                // that moves a check above this call must switch it back to reading the controls.
                this.GetPeriodInfo(WinSettings.TTPeriodInfo);
                // This is a substring test on WinSettings.MenuID, not on this.menuID. Because
                // IndexOf of an empty string returns 0, an empty MenuID also enters this block.
                if ((HTKKConstant.MENU_ID_N7 + "~").IndexOf(WinSettings.MenuID) >= 0)
                {
                    #region [N7,C7]
                    WinSettings.TTPeriodInfo.NgayLapKHBS = this.mskNgayLapKHBS1.Text.Trim();
                    WinSettings.TTPeriodInfo.SoLan = this.txtLan1.Text.Trim();
                    // Maps the combo box position to a declaration type: index 0 gives
                    // HTKKConstant.CHINHTHUC_LC, index 1 gives "T", and any other index, including
                    // -1 when nothing is selected, gives an empty string.
                    WinSettings.TTPeriodInfo.LoaiToKhai = this.cboLoaiToKhai.SelectedIndex == 0 ? HTKKConstant.CHINHTHUC_LC : (this.cboLoaiToKhai.SelectedIndex == 1 ? "T" : "");

                    // The lập date is required whenever the type is not CHINHTHUC_LC and the field
                    // is shown. That includes the empty type produced by an unselected combo box,
                    // so such a case still reaches the 0071 and 0224 messages.
                    if (WinSettings.TTPeriodInfo.LoaiToKhai != HTKKConstant.CHINHTHUC_LC && this.mskNgayLapKHBS1.Visible)
                    {
                        if (HTKKFormater.isNullString(this.mskNgayLapKHBS1.Text.Replace("/", "").Replace("_", "")))
                        {
                            frmMessage frm = new frmMessage("0071", "3", "", "Thông báo");
                            frm.ShowDialog();
                            this.mskNgayLapKHBS1.Focus();
                            return;
                        }

                        if ((ConvertHelpers.ConvertToDateTime(this.mskNgayLapKHBS1.Text, "dd/MM/yyyy")) > (DateTime.Now))
                        {
                            frmMessage frm = new frmMessage("0224", "3", "", "Thông báo");
                            frm.ShowDialog();
                            this.mskNgayLapKHBS1.Focus();
                            return;
                        }
                    }

                    // The count in txtLan1 is only enforced while the box is visible. An empty
                    // value gives 0604.
                    if (this.txtLan1.Text.Trim().Length == 0 && this.txtLan1.Visible)
                    {
                        frmMessage frm = new frmMessage("0604", "3", "1", "Thông báo");
                        frm.ShowDialog();
                        this.txtLan.Focus();
                        return;
                    }

                    if (this.txtLan1.Text.Trim().Length > 0 && this.txtLan1.Visible)
                    {
                        // Rejects with 0605 any count that is not numeric or is numeric but not
                        // positive. For example "abc" and "0" are refused and "2" passes. Thanks
                        // to short-circuit evaluation, Convert.ToInt32 only runs on text that
                        // IsNumeric has already accepted.
                        if (!this.txtLan1.Text.Trim().IsNumeric() || (this.txtLan1.Text.Trim().IsNumeric() && Convert.ToInt32(this.txtLan1.Text.Trim()) <= 0))
                        {
                            frmMessage frm = new frmMessage("0605", "3", "1", "Thông báo");
                            frm.ShowDialog();
                            this.txtLan.Focus();
                            return;
                        }
                    }
                    #endregion
                }

                #region Check tin chung KD1
                // For MENU_ID_21 supplementary declarations, P_53 is read from the matching
                // 03_TNDN_DK XML file. The path is built from the tax code folder, kyKKhai with
                // its slashes removed and VersionXML with its dots removed, and GetValueInXml is
                // given the key P_53.
                if (this.menuID == HTKKConstant.MENU_ID_21 && WinSettings.TTPeriodInfo.LoaiToKhai == HTKKConstant.BOSUNG)
                {
                    var str_TINHTHUE_KD1 = GeneralFunctions.GetValueInXml("../DataFiles/" + WinSettings.HTKKHeaderInfo.mst + "/03_TNDN_DK_" + WinSettings.TTPeriodInfo.kyKKhai.Replace("/", "") + "_" + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "") + ".xml", "P_53");
                    int songaychamtrekhbs = 0;
                    DateTime dt_kythue;
                    DateTime dt_ngaylapkhbs;
                    // Inside a custom format string, "/" stands for the current culture's date
                    // separator, so these parses expect CurrentCulture to use "/". TryParseExact
                    // leaves DateTime.MinValue in the out variable when the text does not match,
                    // without throwing.
                    DateTime.TryParseExact(WinSettings.TTPeriodInfo.kyKKhai, "dd/MM/yyyy", System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out dt_kythue);
                    DateTime.TryParseExact(WinSettings.TTPeriodInfo.NgayLapKHBS, "dd/MM/yyyy", System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out dt_ngaylapkhbs);

                    if (str_TINHTHUE_KD1 == WinSettings.HTKKHeaderInfo.mst)
                    {
                        // When P_53 equals the taxpayer's own tax code, the allowance is the
                        // number of days from kyKKhai to six months later. That count depends on
                        // the starting month: from the first of January it is 31+28+31+30+31+30 =
                        // 181 in a non-leap year, and from the first of July it is 184. ParseExact
                        // throws on a malformed kyKKhai, and the catch below logs that.
                        WinSettings.TTPeriodInfo.SoNgayNopChamKHBS = songaychamtrekhbs = (int) (DateTime.ParseExact(WinSettings.TTPeriodInfo.kyKKhai, "dd/MM/yyyy", System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None).AddMonths(6) - DateTime.ParseExact(WinSettings.TTPeriodInfo.kyKKhai, "dd/MM/yyyy", System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None)).TotalDays;
                    }
                    else
                    {
                        // In every other case, including a missing P_53 value, the allowance is a
                        // fixed 10 days, stored in both the local variable and SoNgayNopChamKHBS.
                        WinSettings.TTPeriodInfo.SoNgayNopChamKHBS = songaychamtrekhbs = 10;
                    }
                    // The deadline is the period date plus the allowance. If it lands on a weekend
                    // it is pushed to the following Monday: a Saturday gains 2 days and a Sunday
                    // gains 1.
                    var ngayhethanbosung = (dt_kythue.AddDays(songaychamtrekhbs));

                    if (ngayhethanbosung.DayOfWeek == DayOfWeek.Saturday)
                    {
                        ngayhethanbosung = ngayhethanbosung.AddDays(2);
                    }
                    else if (ngayhethanbosung.DayOfWeek == DayOfWeek.Sunday)
                    {
                        ngayhethanbosung = ngayhethanbosung.AddDays(1);
                    }
                }
                #endregion

                #region Check du lieu to khai quyet toan
                // For MENU_ID_03 the financial-year start date from the header info is refreshed
                // in dicVar on every click. The checks that follow then allow each appendix row
                // only for certain years.
                if (this.menuID == HTKKConstant.MENU_ID_03)
                {
                    if (WinSettings.TTPeriodInfo.dicVar.ContainsKey("NGAY_BAT_DAU_NAM_TAI_CHINH"))
                        WinSettings.TTPeriodInfo.dicVar.Remove("NGAY_BAT_DAU_NAM_TAI_CHINH");

                    WinSettings.TTPeriodInfo.dicVar.Add("NGAY_BAT_DAU_NAM_TAI_CHINH", WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh);

                    // The year rules for MENU_ID_03 on rows of column 0 are these. Rows 15 to 18
                    // are allowed only for 2017 to 2019 (0482 below, 0515 above). Rows 19 to 22
                    // need 2019 or later (0506). Row 11 needs a year before 2017 (0483). Row 23 is
                    // allowed only in 2020 (0503), and row 24 needs 2019 or later (0528). For
                    // example, 2018 with row 16 ticked passes, while 2018 with row 20 ticked gives
                    // 0506.
                    if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2017)
                    {
                        // The (bool) cast unboxes the cell value. A null value throws rather than
                        // counting as unticked, and the exception is caught and logged at the end
                        // of the method.
                        if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[18, 0].Value
                            || (bool)this.axfpsPhuLuc.Sheets[0].Cells[15, 0].Value
                            || (bool)this.axfpsPhuLuc.Sheets[0].Cells[16, 0].Value
                            || (bool)this.axfpsPhuLuc.Sheets[0].Cells[17, 0].Value)
                        {
                            frmMessage frm1 = new frmMessage("0482", "3", "", "Thông báo");
                            frm1.ShowDialog();
                            return;
                        }

                    }

                    if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) > 2019)
                    {
                        if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[18, 0].Value
                            || (bool)this.axfpsPhuLuc.Sheets[0].Cells[15, 0].Value
                            || (bool)this.axfpsPhuLuc.Sheets[0].Cells[16, 0].Value
                            || (bool)this.axfpsPhuLuc.Sheets[0].Cells[17, 0].Value)
                        {
                            frmMessage frm1 = new frmMessage("0515", "3", "", "Thông báo");
                            frm1.ShowDialog();
                            return;
                        }
                    }

                    if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2019)
                    {
                        if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[19, 0].Value
                            || (bool)this.axfpsPhuLuc.Sheets[0].Cells[20, 0].Value
                            || (bool)this.axfpsPhuLuc.Sheets[0].Cells[21, 0].Value
                            || (bool)this.axfpsPhuLuc.Sheets[0].Cells[22, 0].Value)
                        {
                            frmMessage frm1 = new frmMessage("0506", "3", "", "Thông báo");
                            frm1.ShowDialog();
                            return;
                        }
                    }

                    if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) >= 2017)
                    {
                        if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[11, 0].Value)
                        {
                            frmMessage frm1 = new frmMessage("0483", "3", "", "Thông báo");
                            frm1.ShowDialog();
                            return;
                        }
                    }


                    // Testing "below 2020 or above 2020" is the same as testing "not 2020". The
                    // same two-sided pattern is used below with 2021 and 2022 to allow a tick in
                    // exactly one year.
                    if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2020 || ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) > 2020)
                    {
                        if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[23, 0].Value)
                        {
                            frmMessage frm1 = new frmMessage("0503", "3", "", "Thông báo");
                            frm1.ShowDialog();
                            return;
                        }
                    }

                    if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2019)
                    {
                        if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[24, 0].Value)
                        {
                            frmMessage frm1 = new frmMessage("0528", "3", "", "Thông báo");
                            frm1.ShowDialog();
                            return;
                        }
                    }
                }
                #endregion
                // When TTPeriodInfo carries a MaQuyetToan, CheckTruongHopQuyetToan gets a veto.
                // MaQuyetToan is read after GetPeriodInfo has been called.
                if (!string.IsNullOrEmpty(WinSettings.TTPeriodInfo.MaQuyetToan))
                {
                    if (!this.CheckTruongHopQuyetToan())
                        return;
                }


                //Td 02
                if (this.menuID == HTKKConstant.MENU_ID_71 || this.menuID == HTKKConstant.MENU_ID_D4)
                {
                    // For MENU_ID_71 and MENU_ID_D4, the ThuHo option cannot be combined with a
                    // year before 2021 (0516).
                    if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2021 && chkThuHo.Checked)
                    {
                        frmMessage frm = new frmMessage("0516", "3", "", "Thông báo");
                        frm.ShowDialog();
                        return;
                    }
                }
                if (this.menuID == HTKKConstant.MENU_ID_02)
                {
                    // For MENU_ID_02 the txtMaHSDNHT_DADT code is required from 2021 onward (0517)
                    // and must be empty before 2021 (0518). For any one year, at most one of the
                    // two messages can appear.
                    if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) >= 2021 && txtMaHSDNHT_DADT.Text.Trim().Equals(""))
                    {
                        frmMessage frm1 = new frmMessage("0517", "3", "", "Thông báo");
                        frm1.ShowDialog();
                        txtMaHSDNHT_DADT.Focus();
                        return;
                    }

                    if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2021 && !txtMaHSDNHT_DADT.Text.Trim().Equals(""))
                    {
                        frmMessage frm1 = new frmMessage("0518", "3", "", "Thông báo");
                        frm1.ShowDialog();
                        txtMaHSDNHT_DADT.Focus();
                        return;
                    }
                }
                if (this.menuID == HTKKConstant.MENU_ID_D2)
                {
                    // MENU_ID_D2 requires a selection in cbMaHSDNHT_DADT, judged by its trimmed
                    // text (0597).
                    if (cbMaHSDNHT_DADT.Text.Trim().Equals(""))
                    {
                        frmMessage frm1 = new frmMessage("0597", "3", "", "Thông báo");
                        frm1.ShowDialog();
                        cbMaHSDNHT_DADT.Focus();
                        return;
                    }
                }

                if (this.menuID == HTKKConstant.MENU_ID_D2 || this.menuID == HTKKConstant.MENU_ID_99)
                {
                    if (!cbMaHSDNHT_DADT.Text.Trim().Equals(""))
                    {
                        // For D2 and 99, a chosen code must map, through getMaCQTQuanLyDADT, to
                        // the same managing tax office as TTPeriodInfo.maCQTQuanLy. Otherwise
                        // message 0635 is shown.
                        if (!getMaCQTQuanLyDADT(cbMaHSDNHT_DADT.Text).Equals(WinSettings.TTPeriodInfo.maCQTQuanLy))
                        {
                            frmMessage frm1 = new frmMessage("0635", "3", "", "Thông báo");
                            frm1.ShowDialog();
                            cbMaHSDNHT_DADT.Focus();
                            return;
                        }
                    }
                }

                // Td 73
                if (this.menuID == HTKKConstant.MENU_ID_73 || this.menuID == HTKKConstant.MENU_ID_55)
                {
                    // For MENU_ID_73 and MENU_ID_55, row 0 may be ticked only in 2020 (0503) and
                    // row 1 only in 2021 (0541). In 2021, MENU_ID_55 with ckNam checked also
                    // refuses row 1, with 0542.
                    if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2020 || ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) > 2020)
                    {
                        if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                        {
                            frmMessage frm1 = new frmMessage("0503", "3", "", "Thông báo");
                            frm1.ShowDialog();
                            return;
                        }
                    }
                    if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) > 2021)
                    {
                        if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[1, 0].Value)
                        {
                            frmMessage frm1 = new frmMessage("0541", "3", "", "Thông báo");
                            frm1.ShowDialog();
                            return;
                        }
                    }
                    else
                    {
                        if (this.menuID == HTKKConstant.MENU_ID_55 && ckNam.Checked == true)
                        {
                            if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[1, 0].Value)
                            {
                                frmMessage frm1 = new frmMessage("0542", "3", "", "Thông báo");
                                frm1.ShowDialog();
                                return;
                            }
                        }
                    }
                }
                //Td T5
                if (this.menuID == HTKKConstant.MENU_ID_T5)
                {
                    // For MENU_ID_T5, row 0 is accepted only in 2021 and only when ckNam is not
                    // checked. Other years give 0541, and 2021 with ckNam checked gives 0616.
                    if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) > 2021)
                    {
                        if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                        {
                            frmMessage frm1 = new frmMessage("0541", "3", "", "Thông báo");
                            frm1.ShowDialog();
                            return;
                        }
                    }
                    else
                    {
                        if (this.ckNam.Checked == false)
                        {
                            if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                            {
                                frmMessage frm1 = new frmMessage("0616", "3", "", "Thông báo");
                                frm1.ShowDialog();
                                return;
                            }
                        }
                    }
                }

                //Td H6 le phi trien khai
                if (this.menuID == HTKKConstant.MENU_ID_H6)
                {
                    if (!String.IsNullOrEmpty(this.mskTuThang.Text))
                    {
                        // mskTuThang holds month/year. Prefixing "01/" turns it into a full
                        // dd/MM/yyyy date, so "05/2021" becomes the first day of that month with
                        // year 2021, which is below 2022 and gives 0577. Text that is non-empty
                        // but not a complete month/year makes ParseExact throw into the catch.
                        DateTime ngayphatsinh = DateTime.ParseExact("01/" + this.mskTuThang.Text, "dd/MM/yyyy", System.Globalization.CultureInfo.CurrentCulture);
                        if (ngayphatsinh.Year < 2022)
                        {
                            frmMessage frm1 = new frmMessage("0577", "3", "", "Thông báo");
                            frm1.ShowDialog();
                            mskTuThang.Focus();
                            return;
                        }
                    }
                }

                // For MENU_ID_28, row 1 is checked against the first checked period box in this
                // order: ckNam, chkTKQuy, chkTkhaiThang, chkTKLanPS. A yearly period always
                // refuses row 1 (0543). A quarterly period allows it only in 2021 from quarter 3,
                // so quarter 2 gives 0544 and quarter 3 passes.
                if (this.menuID == HTKKConstant.MENU_ID_28)
                {
                    if (this.ckNam.Checked)
                    {
                        if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[1, 0].Value)
                        {
                            frmMessage frm1 = new frmMessage("0543", "3", "", "Thông báo");
                            frm1.ShowDialog();
                            return;
                        }
                    }
                    else if (this.chkTKQuy.Checked)
                    {
                        if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) > 2021)
                        {
                            if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[1, 0].Value)
                            {
                                frmMessage frm1 = new frmMessage("0544", "3", "", "Thông báo");
                                frm1.ShowDialog();
                                return;
                            }
                        }
                        else
                        {
                            if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[1, 0].Value)
                            {
                                if (ConvertHelpers.ConvertToInt(this.cbbQuy.Text, 0) < 3)
                                {
                                    frmMessage frm1 = new frmMessage("0544", "3", "", "Thông báo");
                                    frm1.ShowDialog();
                                    return;
                                }
                            }
                        }
                    }
                    else if (this.chkTkhaiThang.Checked)
                    {
                        // A monthly period allows row 1 only in 2021 from month 7 on (0545). For
                        // example, month 6 of 2021 is refused and month 7 passes.
                        if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) > 2021)
                        {
                            if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[1, 0].Value)
                            {
                                frmMessage frm1 = new frmMessage("0545", "3", "", "Thông báo");
                                frm1.ShowDialog();
                                return;
                            }
                        }
                        else
                        {
                            if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[1, 0].Value)
                            {
                                if (ConvertHelpers.ConvertToInt(this.mskMonth.Text, 0) < 7)
                                {
                                    frmMessage frm1 = new frmMessage("0545", "3", "", "Thông báo");
                                    frm1.ShowDialog();
                                    return;
                                }
                            }
                        }
                    }
                    else if (this.chkTKLanPS.Checked)
                    {
                        if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) > 2021)
                        {
                            if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[1, 0].Value)
                            {
                                frmMessage frm1 = new frmMessage("0546", "3", "", "Thông báo");
                                frm1.ShowDialog();
                                return;
                            }
                        }
                        else
                        {
                            // A one-off period allows row 1 only when its date lies from
                            // 2021-07-01 through 2021-12-31, both ends included. The date is built
                            // before the cell is tested, so a day and month that do not form a
                            // real date throw even when row 1 is unticked.
                            DateTime fromDate = new DateTime(2021, 7, 1);
                            DateTime toDate = new DateTime(2021, 12, 31);
                            DateTime ttDate = new DateTime(ConvertHelpers.ConvertToInt(this.mskYear.Text, 0), ConvertHelpers.ConvertToInt(this.mskMonth.Text, 0), ConvertHelpers.ConvertToInt(this.mskDay.Text, 0));
                            if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[1, 0].Value)
                            {
                                if (ttDate < fromDate || ttDate > toDate)
                                {
                                    frmMessage frm1 = new frmMessage("0546", "3", "", "Thông báo");
                                    frm1.ShowDialog();
                                    return;
                                }
                            }
                        }
                    }
                }
                // For MENU_ID_71, row 0 is refused outright when chkThuHo is checked (0552).
                // Otherwise the rule depends on the period kind: a quarter needs 2021 quarter 4
                // (0549), a month needs 2021 month 11 or 12 (0550), and a one-off date must fall
                // in the last two months of 2021 (0551).
                if (this.menuID == HTKKConstant.MENU_ID_71)
                {
                    if (this.chkThuHo.Checked)
                    {
                        if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                        {
                            frmMessage frm1 = new frmMessage("0552", "3", "", "Thông báo");
                            frm1.ShowDialog();
                            return;
                        }
                    }
                    else
                    {
                        if (this.chkTKQuy.Checked)
                        {
                            if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) > 2021)
                            {
                                if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                                {
                                    frmMessage frm1 = new frmMessage("0549", "3", "", "Thông báo");
                                    frm1.ShowDialog();
                                    return;
                                }
                            }
                            else
                            {
                                if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                                {
                                    if (ConvertHelpers.ConvertToInt(this.cbbQuy.Text, 0) < 4)
                                    {
                                        frmMessage frm1 = new frmMessage("0549", "3", "", "Thông báo");
                                        frm1.ShowDialog();
                                        return;
                                    }
                                }
                            }
                        }
                        else if (this.chkTkhaiThang.Checked)
                        {
                            if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) > 2021)
                            {
                                if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                                {
                                    frmMessage frm1 = new frmMessage("0550", "3", "", "Thông báo");
                                    frm1.ShowDialog();
                                    return;
                                }
                            }
                            else
                            {
                                if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                                {
                                    if (ConvertHelpers.ConvertToInt(this.mskMonth.Text, 0) < 11)
                                    {
                                        frmMessage frm1 = new frmMessage("0550", "3", "", "Thông báo");
                                        frm1.ShowDialog();
                                        return;
                                    }
                                }
                            }
                        }
                        else if (this.chkTKLanPS.Checked)
                        {
                            if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) > 2021)
                            {
                                if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                                {
                                    frmMessage frm1 = new frmMessage("0551", "3", "", "Thông báo");
                                    frm1.ShowDialog();
                                    return;
                                }
                            }
                            else
                            {
                                DateTime fromDate = new DateTime(2021, 11, 1);
                                DateTime toDate = new DateTime(2021, 12, 31);
                                DateTime ttDate = new DateTime(ConvertHelpers.ConvertToInt(this.mskYear.Text, 0), ConvertHelpers.ConvertToInt(this.mskMonth.Text, 0), ConvertHelpers.ConvertToInt(this.mskDay.Text, 0));
                                if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                                {
                                    if (ttDate < fromDate || ttDate > toDate)
                                    {
                                        frmMessage frm1 = new frmMessage("0551", "3", "", "Thông báo");
                                        frm1.ShowDialog();
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
                // For MENU_ID_D4, row 0 is tied to 2022. Any quarter of 2022 is accepted (0599
                // otherwise), months must be 2 or later in 2022 (0600), and one-off dates must run
                // from 2022-02-01 to 2022-12-31 (0601). A yearly period is not checked here.
                if (this.menuID == HTKKConstant.MENU_ID_D4)
                {
                    if (this.chkTKQuy.Checked)
                    {
                        if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2022 || ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) > 2022)
                        {
                            if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                            {
                                frmMessage frm1 = new frmMessage("0599", "3", "", "Thông báo");
                                frm1.ShowDialog();
                                return;
                            }
                        }
                    }
                    else if (this.chkTkhaiThang.Checked)
                    {
                        if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2022 || ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) > 2022)
                        {
                            if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                            {
                                frmMessage frm1 = new frmMessage("0600", "3", "", "Thông báo");
                                frm1.ShowDialog();
                                return;
                            }
                        }
                        else
                        {
                            if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                            {
                                if (ConvertHelpers.ConvertToInt(this.mskMonth.Text, 0) < 2)
                                {
                                    frmMessage frm1 = new frmMessage("0600", "3", "", "Thông báo");
                                    frm1.ShowDialog();
                                    return;
                                }
                            }
                        }
                    }
                    else if (this.chkTKLanPS.Checked)
                    {
                        if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2022 || ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) > 2022)
                        {
                            if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                            {
                                frmMessage frm1 = new frmMessage("0601", "3", "", "Thông báo");
                                frm1.ShowDialog();
                                return;
                            }
                        }
                        else
                        {
                            DateTime fromDate = new DateTime(2022, 2, 1);
                            DateTime toDate = new DateTime(2022, 12, 31);
                            DateTime ttDate = new DateTime(ConvertHelpers.ConvertToInt(this.mskYear.Text, 0), ConvertHelpers.ConvertToInt(this.mskMonth.Text, 0), ConvertHelpers.ConvertToInt(this.mskDay.Text, 0));
                            if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                            {
                                if (ttDate < fromDate || ttDate > toDate)
                                {
                                    frmMessage frm1 = new frmMessage("0601", "3", "", "Thông báo");
                                    frm1.ShowDialog();
                                    return;
                                }
                            }
                        }
                    }
                }

                if (this.menuID == HTKKConstant.MENU_ID_01 || this.menuID == HTKKConstant.MENU_ID_I5)
                {
                    // SelectedValue is turned into a string and compared with the literals "07",
                    // "00" and "1701". Any other business line, including no selection, refuses
                    // row 5 outright (0553). The allowed lines then follow the 2021 quarter-4
                    // (0549) and month-11-onward (0550) rules; other period kinds pass this block.
                    if (!"07".Equals(ConvertHelpers.ConvertToString(this.cboNganhKD.SelectedValue)) &&
                        !"00".Equals(ConvertHelpers.ConvertToString(this.cboNganhKD.SelectedValue)) &&
                        !"1701".Equals(ConvertHelpers.ConvertToString(this.cboNganhKD.SelectedValue)))
                    {
                        if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[5, 0].Value)
                        {
                            frmMessage frm1 = new frmMessage("0553", "3", "", "Thông báo");
                            frm1.ShowDialog();
                            return;
                        }
                    }
                    else
                    {
                        if (this.chkTKQuy.Checked)
                        {
                            if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) > 2021)
                            {
                                if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[5, 0].Value)
                                {
                                    frmMessage frm1 = new frmMessage("0549", "3", "", "Thông báo");
                                    frm1.ShowDialog();
                                    return;
                                }
                            }
                            else
                            {
                                if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[5, 0].Value)
                                {
                                    if (ConvertHelpers.ConvertToInt(this.cbbQuy.Text, 0) < 4)
                                    {
                                        frmMessage frm1 = new frmMessage("0549", "3", "", "Thông báo");
                                        frm1.ShowDialog();
                                        return;
                                    }
                                }
                            }
                        }
                        else if (this.chkTkhaiThang.Checked)
                        {
                            if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) > 2021)
                            {
                                if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[5, 0].Value)
                                {
                                    frmMessage frm1 = new frmMessage("0550", "3", "", "Thông báo");
                                    frm1.ShowDialog();
                                    return;
                                }
                            }
                            else
                            {
                                if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[5, 0].Value)
                                {
                                    if (ConvertHelpers.ConvertToInt(this.mskMonth.Text, 0) < 11)
                                    {
                                        frmMessage frm1 = new frmMessage("0550", "3", "", "Thông báo");
                                        frm1.ShowDialog();
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
                if (this.menuID == HTKKConstant.MENU_ID_D1)
                {
                    // For MENU_ID_D1, row 4 is refused (0614) unless the business line value is
                    // "00", "06" or "05". Those lines then need year 2022 for a quarter (0599) and
                    // month 2 or later of 2022 for a month (0600).
                    if (!"00".Equals(ConvertHelpers.ConvertToString(this.cboNganhKD.SelectedValue)) &&
                        !"06".Equals(ConvertHelpers.ConvertToString(this.cboNganhKD.SelectedValue)) &&
                        !"05".Equals(ConvertHelpers.ConvertToString(this.cboNganhKD.SelectedValue)))
                    {
                        if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[4, 0].Value)
                        {
                            frmMessage frm1 = new frmMessage("0614", "3", "", "Thông báo");
                            frm1.ShowDialog();
                            return;
                        }
                    }
                    else
                    {
                        if (this.chkTKQuy.Checked)
                        {
                            if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2022 || ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) > 2022)
                            {
                                if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[4, 0].Value)
                                {
                                    frmMessage frm1 = new frmMessage("0599", "3", "", "Thông báo");
                                    frm1.ShowDialog();
                                    return;
                                }
                            }
                        }
                        else if (this.chkTkhaiThang.Checked)
                        {
                            if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2022 || ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) > 2022)
                            {
                                if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[4, 0].Value)
                                {
                                    frmMessage frm1 = new frmMessage("0600", "3", "", "Thông báo");
                                    frm1.ShowDialog();
                                    return;
                                }
                            }
                            else
                            {
                                if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[4, 0].Value)
                                {
                                    if (ConvertHelpers.ConvertToInt(this.mskMonth.Text, 0) < 2)
                                    {
                                        frmMessage frm1 = new frmMessage("0600", "3", "", "Thông báo");
                                        frm1.ShowDialog();
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
                //Td mau 38-DK
                if (this.menuID == HTKKConstant.MENU_ID_38)
                {
                    // For MENU_ID_38, row 0 is allowed only in 2021 from quarter 3 onward (0544).
                    // The quarter is read from cbbQuy regardless of which period checkbox is
                    // ticked.
                    if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) > 2021)
                    {
                        if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                        {
                            frmMessage frm1 = new frmMessage("0544", "3", "", "Thông báo");
                            frm1.ShowDialog();
                            return;
                        }
                    }
                    else
                    {
                        if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                        {
                            if (ConvertHelpers.ConvertToInt(this.cbbQuy.Text, 0) < 3)
                            {
                                frmMessage frm1 = new frmMessage("0544", "3", "", "Thông báo");
                                frm1.ShowDialog();
                                return;
                            }
                        }
                    }
                }
                //Td mau 31-DK
                if (this.menuID == HTKKConstant.MENU_ID_31)
                {

                    // MENU_ID_31 applies to row 1 the same quarter-3 and month-7 thresholds for
                    // 2021 that MENU_ID_28 uses, with messages 0544 and 0545. Yearly and one-off
                    // periods pass this block.
                    if (this.chkTKQuy.Checked)
                    {
                        if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) > 2021)
                        {
                            if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[1, 0].Value)
                            {
                                frmMessage frm1 = new frmMessage("0544", "3", "", "Thông báo");
                                frm1.ShowDialog();
                                return;
                            }
                        }
                        else
                        {
                            if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[1, 0].Value)
                            {
                                if (ConvertHelpers.ConvertToInt(this.cbbQuy.Text, 0) < 3)
                                {
                                    frmMessage frm1 = new frmMessage("0544", "3", "", "Thông báo");
                                    frm1.ShowDialog();
                                    return;
                                }
                            }
                        }
                    }
                    else if (this.chkTkhaiThang.Checked)
                    {
                        if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) > 2021)
                        {
                            if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[1, 0].Value)
                            {
                                frmMessage frm1 = new frmMessage("0545", "3", "", "Thông báo");
                                frm1.ShowDialog();
                                return;
                            }
                        }
                        else
                        {
                            if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[1, 0].Value)
                            {
                                if (ConvertHelpers.ConvertToInt(this.mskMonth.Text, 0) < 7)
                                {
                                    frmMessage frm1 = new frmMessage("0545", "3", "", "Thông báo");
                                    frm1.ShowDialog();
                                    return;
                                }
                            }
                        }
                    }
                }
                //Td mau 30-DK
                if (this.menuID == HTKKConstant.MENU_ID_30)
                {
                    // For MENU_ID_30, a yearly period allows row 1 only in 2021 (0548). A
                    // quarterly period allows it only if the range from mskTuNgay to mskDenNgay
                    // overlaps the second half of 2021. A range ending before July 2021, or one
                    // starting after December 2021, gives 0547.
                    if (this.ckNam.Checked)
                    {
                        if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) > 2021)
                        {
                            if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[1, 0].Value)
                            {
                                frmMessage frm1 = new frmMessage("0548", "3", "", "Thông báo");
                                frm1.ShowDialog();
                                return;
                            }
                        }
                    }
                    else if (this.chkTKQuy.Checked)
                    {
                        DateTime beginDate = ConvertHelpers.ConvertToDateTime(this.mskTuNgay.Text, "dd/MM/yyyy");
                        DateTime endDate = ConvertHelpers.ConvertToDateTime(this.mskDenNgay.Text, "dd/MM/yyyy");
                        DateTime fromDate = new DateTime(2021, 7, 1);
                        DateTime toDate = new DateTime(2021, 12, 31);
                        if (endDate < fromDate || beginDate > toDate)
                        {
                            if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[1, 0].Value)
                            {
                                frmMessage frm1 = new frmMessage("0547", "3", "", "Thông báo");
                                frm1.ShowDialog();
                                return;
                            }
                        }
                    }
                }

                //Td mau 29-DK
                if (this.menuID == HTKKConstant.MENU_ID_29)
                {
                    // For MENU_ID_29, row 0 may be ticked only when the year is 2021 (0548).
                    if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) > 2021)
                    {
                        if ((bool)this.axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                        {
                            frmMessage frm1 = new frmMessage("0548", "3", "", "Thông báo");
                            frm1.ShowDialog();
                            return;
                        }
                    }
                }


                // CheckPeriod is skipped for the HTKKConstant.KY0 period kind, matching the
                // ValidateBaseControl skip earlier.
                if (!WinSettings.KieuKy.Equals(HTKKConstant.KY0))
                {
                    if (!CheckPeriod(WinSettings.TTPeriodInfo))
                        return;
                }
                if (this.menuID == HTKKConstant.MENU_ID_G4 || this.menuID == HTKKConstant.MENU_ID_N5 || this.menuID == HTKKConstant.MENU_ID_H5 || this.menuID == HTKKConstant.MENU_ID_O7)
                {
                    // For G4, N5, H5 and O7, an official declaration is refused (0529) when
                    // isToKhaiLanDau reports true for the current period.
                    if (this.isToKhaiLanDau(WinSettings.TTPeriodInfo) && this.OptChinhthuc.Checked)
                    {
                        frmMessage frm1 = new frmMessage("0529", "3", "", "Thông báo");
                        frm1.ShowDialog();
                        return;
                    }

                    if (this.OptBosung.Checked)
                    {
                        // A supplementary declaration's period date, built from TTPeriodInfo Nam,
                        // Thang and Ngay, must not come before the date returned by
                        // getDateTKLanDau (0530). Parts that do not form a real date make the
                        // DateTime constructor throw into the catch.
                        DateTime timTuNgay2 = this.getDateTKLanDau();
                        DateTime timDenNgay2 = new DateTime(ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Nam, 0), ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0), ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Ngay, 0));

                        if (timDenNgay2 < timTuNgay2)
                        {
                            frmMessage frm1 = new frmMessage("0530", "3", "", "Thông báo");
                            frm1.ShowDialog();
                            return;
                        }
                    }
                }

                #region [Kiem tra ky khai TS]
                if (this.menuID == HTKKConstant.MENU_ID_M1)
                {
                    // The current month and day are placed in the declared year and compared with
                    // 1 February of that year. Any click on or after 1 February gives 0633,
                    // whatever year is declared; in February of a non-leap declared year, today's
                    // 29th makes the constructor throw. A declared year before the current one
                    // then gives 0638, so only a January click with the current or a later year
                    // gets through.
                    DateTime Ngaylocthongbao = new DateTime(ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Nam, 0), ConvertHelpers.ConvertToInt(DateTime.Now.Month, 0), ConvertHelpers.ConvertToInt(DateTime.Now.Day, 0));
                    DateTime Ngay1ThangThuHai = new DateTime(ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Nam, 0), ConvertHelpers.ConvertToInt("2", 0), ConvertHelpers.ConvertToInt("1", 0));
                    if (DateTime.Compare(Ngaylocthongbao, Ngay1ThangThuHai) >= 0)
                    {
                        frmMessage frm1 = new frmMessage("0633", "3", "", "Thông báo");
                        frm1.ShowDialog();
                        return;

                    }
                    if (ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Nam, 0) < DateTime.Now.Year)
                    {
                        frmMessage frm1 = new frmMessage("0638", "3", "", "Thông báo");
                        frm1.ShowDialog();
                        return;

                    }
                }
                #endregion

                #region[kiểm tra kỳ cho 09,10,11]
                // Wrapping both the list and menuID in "~" makes this a whole-token match, so an
                // ID only matches a complete entry. O6 is tested separately, which gives it this
                // date rule but not the tax-code check that follows.
                if (("~" + HTKKConstant.MENU_ID_O1 + "~" + HTKKConstant.MENU_ID_O2 + "~" + HTKKConstant.MENU_ID_O3 + "~" + HTKKConstant.MENU_ID_O4 + "~" + HTKKConstant.MENU_ID_O5 + "~").IndexOf("~" + this.menuID + "~") >= 0
                    || HTKKConstant.MENU_ID_O6.Equals(this.menuID))
                {
                    string kythue = WinSettings.TTPeriodInfo.Ngay + "/" + WinSettings.TTPeriodInfo.Thang + "/" + WinSettings.TTPeriodInfo.Nam;
                    // The period date must not be earlier than the literal 31/10/2022 (0637). The
                    // "dd" and "MM" parts of the exact format expect two-digit Ngay and Thang
                    // values.
                    DateTime ngaythang_kythue = DateTime.ParseExact(kythue, "dd/MM/yyyy", System.Globalization.CultureInfo.CurrentCulture);
                    DateTime kythue_tu = DateTime.ParseExact("31/10/2022", "dd/MM/yyyy", System.Globalization.CultureInfo.CurrentCulture);
                    if (DateTime.Compare(ngaythang_kythue, kythue_tu) < 0)
                    {
                        frmMessage frm1 = new frmMessage("0637", "3", "", "Thông báo");
                        frm1.ShowDialog();
                        this.mskDay.Focus();
                        return;
                    }



                }
                #endregion
                if (("~" + HTKKConstant.MENU_ID_O1 + "~" + HTKKConstant.MENU_ID_O2 + "~" + HTKKConstant.MENU_ID_O3 + "~" + HTKKConstant.MENU_ID_O4 + "~" + HTKKConstant.MENU_ID_O5 + "~").IndexOf("~" + this.menuID + "~") >= 0)
                {
                    #region [Kiem tra ma so thue]
                    // For O1 to O5 only, txtMst must be filled (0051) and must pass
                    // ValidateBase.CheckMaSoThue (0047).
                    if (HTKKFormater.isNullString(this.txtMst.Text))
                    {
                        frmMessage frm = new frmMessage("0051", "3", "1", "Thông báo");
                        frm.ShowDialog();
                        this.txtMst.Focus();
                        return;
                    }

                    if (!ValidateBase.CheckMaSoThue(this.txtMst.Text))
                    {
                        frmMessage frm = new frmMessage("0047", "3", "1", "Thông báo");
                        frm.ShowDialog();
                        this.txtMst.Focus();
                        return;
                    }
                    #endregion
                }
                #region [Lay thong tin va lay tinh huong]
                // These four steps prepare what the duplicate checks and OpenToKhai use.
                // strFileNameExtend has to be computed before GetPhuLucDaKeKhai receives it, and
                // the main data file name is resolved inside the DATAFILES folder of the
                // taxpayer's tax code.
                WinDoWorkEvent.event_Leave(this.axfpsPhuLuc, this.listCheckBox, this.listMaskedTextBox, this.listComboBox, this.listRadioButton, "btnDongY_Click");
                this.strFileNameExtend = WinFnProcess.GetDataFileNameExtend(WinSettings.TTPeriodInfo);
                WinSettings.DicSheet = WinFnProcess.GetPhuLucDaKeKhai(this.pnVT2_PhuLucKeKhai.Visible, this.strFileNameExtend);
                fullNameDataFileToKhaiChinh = WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, strDataFileToKhaiChinh, HTKKConfig.DATAFILES + @"\" + WinSettings.HTKKHeaderInfo.mst + @"\", strVersionXML);
                #endregion

                #region [Kiem tra xem da khai To khai Thang Quy trong thang nay hay chua ?]
                bool abc = false;


                // A monthly period is refused with 0126 when ExistTokhaiThangQuy, called with
                // true, finds the declaration already present. A quarterly period is refused with
                // 0125 when the call with false finds it, except for menus 10, 67, 42, A4, 99 and
                // H6, which are skipped here.
                if (WinSettings.TTPeriodInfo.KieuKy.Equals(HTKKConstant.MONTH_FREQUENCE))
                {
                    abc = this.ExistTokhaiThangQuy(this.strDataFileToKhaiChinh, true, WinSettings.TTPeriodInfo);
                    if (abc)
                    {
                        frmMessage frm = new frmMessage("0126", "3", "1", "Thông báo");
                        frm.ShowDialog();
                        return;
                    }
                }
                else
                    if (WinSettings.TTPeriodInfo.KieuKy.Equals(HTKKConstant.QUARTER_FREQUENCE))
                    {
                        if (!menuID.Equals(HTKKConstant.MENU_ID_10) && !menuID.Equals(HTKKConstant.MENU_ID_67) && !menuID.Equals(HTKKConstant.MENU_ID_42) && !menuID.Equals(HTKKConstant.MENU_ID_A4) && !menuID.Equals(HTKKConstant.MENU_ID_99) && !menuID.Equals(HTKKConstant.MENU_ID_H6))
                        {
                            abc = this.ExistTokhaiThangQuy(this.strDataFileToKhaiChinh, false, WinSettings.TTPeriodInfo);
                            if (abc)
                            {
                                frmMessage frm = new frmMessage("0125", "3", "1", "Thông báo");
                                frm.ShowDialog();
                                return;
                            }
                        }


                    }
                #endregion

                #region [Kiem tra xem tu quy den quy co bi trung voi khai tu thang den thang ko] & Kiem tra xem tu quy den quy co ton tai hay ko
                // A4, 99 and H6 cover ranges of periods. Each new range is checked against the
                // existing 01_DNHT (or, for H6, 01A_DNHT) files of the same project code so that
                // no two ranges overlap.
                if (menuID == HTKKConstant.MENU_ID_A4 || menuID == HTKKConstant.MENU_ID_99 || menuID == HTKKConstant.MENU_ID_H6)
                {
                    if (cboNganhKD.SelectedValue != null && cboNganhKD.SelectedValue.Equals("0039"))
                    {
                        // mskDenThang is split on "/", so "12/2021" gives ["12","2021"]. When the
                        // business line value is "0039" and that to-year is 2021 or later, a
                        // project code must be chosen (0517).
                        string[] str = this.mskDenThang.Text.Split('/');
                        if (str != null && str.Length > 1)
                        {
                            if (ConvertHelpers.ConvertToInt(str[1], 0) >= 2021 && cbMaHSDNHT_DADT.Text.Trim().Equals(""))
                            {
                                frmMessage frm1 = new frmMessage("0517", "3", "", "Thông báo");
                                frm1.ShowDialog();
                                cbMaHSDNHT_DADT.Focus();
                                return;
                            }
                        }
                    }


                    string strPathDataFiles = HTKKConfig.DATAFILES + @"\" + WinSettings.HTKKHeaderInfo.mst;
                    // Lists the existing files in the taxpayer's data folder. A missing folder
                    // makes Directory.GetFiles throw, and the catch logs it.
                    string[] filename = System.IO.Directory.GetFiles(strPathDataFiles, WinSettings.MenuID != HTKKConstant.MENU_ID_H6 ? "01_DNHT_*.xml" : "01A_DNHT_*.xml");

                    bool ktra = true;

                    #region [kiem tra tu quy den quy]
                    if (chkTuQuyDenQuy.Checked)
                    {
                        // In quarter-range mode the first part of each mask is a quarter number,
                        // not a month. For example "02/2021" gives tuThang "02" and tunam "2021".
                        string tuThang = this.mskTuThang.Text.Split('/')[0];
                        string tunam = this.mskTuThang.Text.Split('/')[1];
                        string denThang = this.mskDenThang.Text.Split('/')[0];
                        string denNam = this.mskDenThang.Text.Split('/')[1];
                        for (int i = 0; i < filename.Length; i++)
                        {
                            string filecheck = filename[i];
                            string tennganhang = "";
                            // Quarter-range files are recognised by a prefix ending in "_Q". When
                            // TTPeriodInfo.MaHSDuAnDT is set, it sits between "01_DNHT_" and "_Q",
                            // so files of other projects are not matched.
                            if (WinSettings.TTPeriodInfo.MaHSDuAnDT.Equals(""))
                            {
                                tennganhang = WinSettings.MenuID != HTKKConstant.MENU_ID_H6 ? "01_DNHT_Q" : "01A_DNHT_Q";
                            }
                            else
                            {
                                tennganhang = "01_DNHT_" + WinSettings.TTPeriodInfo.MaHSDuAnDT + "_Q";
                            }

                            if (filecheck.Contains(tennganhang))
                            {
                                // Replacing the prefix with "_" keeps an underscore where the
                                // prefix was. The code then takes the third-last and second-last
                                // underscore-separated parts as the from and to tokens; each token
                                // is two digits of period followed by four digits of year, so
                                // "022021" gives period "02" and year "2021".
                                filecheck = filecheck.Replace(tennganhang, "_");

                                string[] a = filecheck.Split('_');
                                string cday = a[a.Length - 3].Substring(0, 2);
                                string cnam = a[a.Length - 3].Substring(2, 4);
                                string hday = a[a.Length - 2].Substring(0, 2);
                                string hnam = a[a.Length - 2].Substring(2, 4);
                                // Year and period are concatenated into integers such as
                                // "2021"+"02" = 202102. A file with exactly the same range is
                                // skipped. Any other overlap gives 0466: for example Q2–Q3 2021
                                // (202102..202103) against a file for Q1–Q2 (202101..202102) meets
                                // both conditions.
                                if (ConvertHelpers.ConvertToInt(tunam + tuThang, 0) != ConvertHelpers.ConvertToInt(cnam + cday, 0) ||
                                    ConvertHelpers.ConvertToInt(denNam + denThang, 0) != ConvertHelpers.ConvertToInt(hnam + hday, 0))
                                {
                                    if (ConvertHelpers.ConvertToInt(tunam + tuThang, 0) <= ConvertHelpers.ConvertToInt(hnam + hday, 0)
                                        && ConvertHelpers.ConvertToInt(denNam + denThang, 0) >= ConvertHelpers.ConvertToInt(cnam + cday, 0))
                                    {
                                        ktra = false;
                                        frmMessage frm = new frmMessage("0466", "3", "1", "Thông báo");
                                        frm.ShowDialog();
                                        return;
                                    }

                                }

                            }

                            if (WinSettings.TTPeriodInfo.MaHSDuAnDT.Equals(""))
                            {
                                tennganhang = WinSettings.MenuID != HTKKConstant.MENU_ID_H6 ? "01_DNHT_" : "01A_DNHT_";
                            }
                            else
                            {
                                tennganhang = "01_DNHT_" + WinSettings.TTPeriodInfo.MaHSDuAnDT + "_";
                            }
                            // Month-range files share the prefix without "_Q". Names containing
                            // "Q" are left to the quarter test above.
                            if (filecheck.Contains(tennganhang) && !filecheck.Contains("Q"))
                            {
                                filecheck = filecheck.Replace(tennganhang, "_");

                                string[] a = filecheck.Split('_');
                                string thangcu = a[a.Length - 3].Substring(0, 2);
                                string namcu = a[a.Length - 3].Substring(2, 4);
                                string thangmoi = a[a.Length - 2].Substring(0, 2);
                                string nammoi = a[a.Length - 2].Substring(2, 4);
                                // Quarters are turned into months before the overlap test: the
                                // from-quarter q starts at month 3q−2 and the to-quarter ends at
                                // month 3q. For example Q2 2021 becomes 202104..202106 and
                                // overlaps a month file covering 202105..202107, giving 0468.
                                // PadLeft keeps month 4 as "04", so the integer is 202104 rather
                                // than 20214.
                                if (ConvertHelpers.ConvertToInt(tunam + (ConvertHelpers.ConvertToInt(tuThang, 0) * 3 - 2).ToString().PadLeft(2, '0'), 0) <= ConvertHelpers.ConvertToInt(nammoi + thangmoi, 0) &&
                                    ConvertHelpers.ConvertToInt(denNam + (ConvertHelpers.ConvertToInt(denThang, 0) * 3).ToString().PadLeft(2, '0'), 0) >= ConvertHelpers.ConvertToInt(namcu + thangcu, 0))
                                {
                                    ktra = false;
                                    frmMessage frm = new frmMessage("0468", "3", "1", "Thông báo");
                                    frm.ShowDialog();
                                    return;
                                }
                            }
                        }
                    }
                    #endregion
                    #region [kiem tra tu thang den thang]
                    else
                    {
                        // In month-range mode the masks hold real months, and the two file kinds
                        // are compared the other way round.
                        string tuThang = this.mskTuThang.Text.Split('/')[0];
                        string tunam = this.mskTuThang.Text.Split('/')[1];
                        string denThang = this.mskDenThang.Text.Split('/')[0];
                        string denNam = this.mskDenThang.Text.Split('/')[1];
                        for (int i = 0; i < filename.Length; i++)
                        {
                            string filecheck = filename[i];
                            string tennganhang = "";
                            if (WinSettings.TTPeriodInfo.MaHSDuAnDT.Equals(""))
                            {
                                tennganhang = WinSettings.MenuID != HTKKConstant.MENU_ID_H6 ? "01_DNHT_Q" : "01A_DNHT_Q";
                            }
                            else
                            {
                                tennganhang = "01_DNHT_" + WinSettings.TTPeriodInfo.MaHSDuAnDT + "_Q";
                            }
                            if (filecheck.Contains(tennganhang))
                            {
                                filecheck = filecheck.Replace(tennganhang, "_");

                                string[] a = filecheck.Split('_');
                                string cday = a[a.Length - 3].Substring(0, 2);
                                string cnam = a[a.Length - 3].Substring(2, 4);
                                string hday = a[a.Length - 2].Substring(0, 2);
                                string hnam = a[a.Length - 2].Substring(2, 4);
                                // Here the quarter file's tokens are widened to months. A file for
                                // Q1–Q2 2021 becomes 202101..202106, and any overlap with the new
                                // month range gives 0467. This test has no exemption for an
                                // identical range.
                                if (ConvertHelpers.ConvertToInt(tunam + tuThang, 0) <= ConvertHelpers.ConvertToInt(hnam + (ConvertHelpers.ConvertToInt(hday, 0) * 3).ToString().PadLeft(2, '0'), 0) &&
                                    ConvertHelpers.ConvertToInt(denNam + denThang, 0) >= ConvertHelpers.ConvertToInt(cnam + (ConvertHelpers.ConvertToInt(cday, 0) * 3 - 2).ToString().PadLeft(2, '0'), 0))
                                {
                                    ktra = false;
                                    frmMessage frm = new frmMessage("0467", "3", "1", "Thông báo");
                                    frm.ShowDialog();
                                    return;

                                }

                            }

                            if (WinSettings.TTPeriodInfo.MaHSDuAnDT.Equals(""))
                            {
                                tennganhang = WinSettings.MenuID != HTKKConstant.MENU_ID_H6 ? "01_DNHT_" : "01A_DNHT_";
                            }
                            else
                            {
                                tennganhang = "01_DNHT_" + WinSettings.TTPeriodInfo.MaHSDuAnDT + "_";
                            }
                            if (filecheck.Contains(tennganhang) && !filecheck.Contains("Q"))
                            {
                                filecheck = filecheck.Replace(tennganhang, "_");
                                //Td H6
                                if (menuID.Equals(HTKKConstant.MENU_ID_H6))
                                {
                                    // H6 month files carry "TT" in their names, and it is stripped
                                    // so the split yields the same two tokens as for other menus.
                                    filecheck = filecheck.Replace("TT", "");
                                }
                                string[] a = filecheck.Split('_');
                                string thangcu = a[a.Length - 3].Substring(0, 2);
                                string namcu = a[a.Length - 3].Substring(2, 4);
                                string thangmoi = a[a.Length - 2].Substring(0, 2);
                                string nammoi = a[a.Length - 2].Substring(2, 4);
                                // Month files with exactly the same from and to months are
                                // skipped. Any other overlap gives 0469; for example
                                // 202103..202105 against a file for 202105..202108 overlaps in
                                // month 5.
                                if (ConvertHelpers.ConvertToInt(tunam + tuThang, 0) != ConvertHelpers.ConvertToInt(namcu + thangcu, 0) ||
                                    ConvertHelpers.ConvertToInt(denNam + denThang, 0) != ConvertHelpers.ConvertToInt(nammoi + thangmoi, 0))
                                {
                                    if (ConvertHelpers.ConvertToInt(tunam + tuThang, 0) <= ConvertHelpers.ConvertToInt(nammoi + thangmoi, 0)
                                        && ConvertHelpers.ConvertToInt(denNam + denThang, 0) >= ConvertHelpers.ConvertToInt(namcu + thangcu, 0))
                                    {
                                        ktra = false;
                                        frmMessage frm = new frmMessage("0469", "3", "1", "Thông báo");
                                        frm.ShowDialog();
                                        return;
                                    }

                                }

                            }
                        }

                    }
                    #endregion

                    if (!ktra)
                    {
                        return;
                    }


                }
                #endregion

                #region[kiểm tra kỳ kê khai Qt-01/TS]
                if (menuID == HTKKConstant.MENU_ID_I3)
                {
                    // For I3, and H2 below, the first three characters of _maCQTCapCuc must not
                    // equal TTPeriodInfo.MaTinh (0574). A non-empty code shorter than three
                    // characters makes Substring throw.
                    if ((!String.IsNullOrEmpty(_maCQTCapCuc)) && (_maCQTCapCuc.Substring(0, 3) == WinSettings.TTPeriodInfo.MaTinh))
                    {
                        frmMessage frm1 = new frmMessage("0574", "3", "1", "Thông báo");
                        frm1.ShowDialog();
                        return;
                    }
                }
                #endregion
                #region[kiểm tra kỳ kê khai C7-TH]
                if (menuID == HTKKConstant.MENU_ID_H2)
                {
                    if ((!String.IsNullOrEmpty(_maCQTCapCuc)) && (_maCQTCapCuc.Substring(0, 3) == WinSettings.TTPeriodInfo.MaTinh))
                    {
                        frmMessage frm1 = new frmMessage("0574", "3", "1", "Thông báo");
                        frm1.ShowDialog();
                        return;
                    }
                }
                #endregion

                #region[kiểm tra kỳ kê khai Qt-N6/BĐS]
                if (menuID == HTKKConstant.MENU_ID_L9 || menuID == HTKKConstant.MENU_ID_I1 || menuID == HTKKConstant.MENU_ID_I2 || menuID == HTKKConstant.MENU_ID_G3)
                {
                    // For L9, I1, I2 and G3 the count in txtLanXuatBan is required (0604) and must
                    // be a positive number (0605). Since && binds tighter than ||, the second
                    // condition reads as "filled and non-numeric" or "filled, numeric and not
                    // above 0".
                    if (String.IsNullOrEmpty(txtLanXuatBan.Text))
                    {
                        frmMessage frm1 = new frmMessage("0604", "3", "1", "Thông báo");
                        frm1.ShowDialog();
                        return;
                    }
                    else if ((!String.IsNullOrEmpty(txtLanXuatBan.Text)) && (!txtLanXuatBan.Text.IsNumeric()) || (!String.IsNullOrEmpty(txtLanXuatBan.Text)) && (txtLanXuatBan.Text.IsNumeric()) && (Convert.ToInt32(txtLanXuatBan.Text) <= 0))
                    {
                        frmMessage frm1 = new frmMessage("0605", "3", "1", "Thông báo");
                        frm1.ShowDialog();
                        return;
                    }
                }
                #endregion

                #region[hieu chinh thu gon td - G1
                // When both the business-line combo and its panel are shown, a business line must
                // be chosen (0596). Visibility decides whether the rule applies at all.
                if (cboNganhKD.Visible && pnVT1_5DanhMucNghe.Visible)
                {
                    if (String.IsNullOrEmpty(cboNganhKD.Text))
                    {
                        frmMessage frm1 = new frmMessage("0596", "3", "1", "Thông báo");
                        frm1.ShowDialog();
                        cboNganhKD.Focus();
                        return;
                    }
                }
                #endregion

                #region[quyet toan TNCN- Td 80/05A/TNCN]
                // When the settlement-case panel and combo are shown, a case must be chosen, using
                // the same message 0596.
                if (pnTruongHopQT.Visible && cboTruongHopQT.Visible)
                {
                    if (String.IsNullOrEmpty(cboTruongHopQT.Text))
                    {
                        frmMessage frm1 = new frmMessage("0596", "3", "1", "Thông báo");
                        frm1.ShowDialog();
                        cboTruongHopQT.Focus();
                        return;
                    }
                }
                #endregion

                #region[th 08/XN-CNKD]
                if (menuID == HTKKConstant.MENU_ID_G6)
                {
                    // For G6, and G7 below, the managing office must differ from maCQTCapCuc in
                    // TTPeriodInfo (0571).
                    if (WinSettings.TTPeriodInfo.maCQTQuanLy == WinSettings.TTPeriodInfo.maCQTCapCuc)
                    {
                        frmMessage frm1 = new frmMessage("0571", "3", "1", "Thông báo");
                        frm1.ShowDialog();
                        return;
                    }
                }
                #endregion

                #region[th 07/XN-QLD]
                if (menuID == HTKKConstant.MENU_ID_G5)
                {
                    // Convert.ToBoolean returns false for a null value, so unlike the (bool) casts
                    // above, an empty cell counts as unticked here. Ticking rows 0 and 1 together
                    // gives 0532, and having none of the four period boxes checked gives 0062.
                    if (Convert.ToBoolean(axfpsPhuLuc.Sheets[0].Cells[0, 0].Value) &&
                        Convert.ToBoolean(axfpsPhuLuc.Sheets[0].Cells[1, 0].Value))
                    {
                        frmMessage frm1 = new frmMessage("0532", "3", "1", "Thông báo");
                        frm1.ShowDialog();
                        return;
                    }
                    else if (!ckNam.Checked && !chkTkhaiThang.Checked && !chkTKQuy.Checked && !chkTKLanPS.Checked)
                    {
                        frmMessage frm1 = new frmMessage("0062", "3", "1", "Thông báo");
                        frm1.ShowDialog();
                        return;
                    }
                }
                #endregion

                #region[th 08/XN-QLD]
                if (menuID == HTKKConstant.MENU_ID_G7)
                {
                    if (WinSettings.TTPeriodInfo.maCQTQuanLy == WinSettings.TTPeriodInfo.maCQTCapCuc)
                    {
                        frmMessage frm1 = new frmMessage("0571", "3", "1", "Thông báo");
                        frm1.ShowDialog();
                        return;
                    }
                    // G7 adds one rule: row 0 alone may not be used with a monthly or quarterly
                    // period (0570). Its period-box test also uses chkTKKy in place of chkTKLanPS.
                    if (Convert.ToBoolean(axfpsPhuLuc.Sheets[0].Cells[0, 0].Value) && Convert.ToBoolean(axfpsPhuLuc.Sheets[0].Cells[1, 0].Value))
                    {
                        frmMessage frm1 = new frmMessage("0532", "3", "1", "Thông báo");
                        frm1.ShowDialog();
                        return;
                    }
                    else if (Convert.ToBoolean(axfpsPhuLuc.Sheets[0].Cells[0, 0].Value) && (WinSettings.TTPeriodInfo.KieuKy == HTKKConstant.MONTH_FREQUENCE || WinSettings.TTPeriodInfo.KieuKy == HTKKConstant.QUARTER_FREQUENCE))
                    {
                        frmMessage frm1 = new frmMessage("0570", "3", "1", "Thông báo");
                        frm1.ShowDialog();
                        return;
                    }
                    else if (!ckNam.Checked && !chkTKKy.Checked && !chkTkhaiThang.Checked && !chkTKQuy.Checked)
                    {
                        frmMessage frm1 = new frmMessage("0062", "3", "1", "Thông báo");
                        frm1.ShowDialog();
                        return;
                    }
                }
                #endregion

                #region[th 09/XN-CNKD]
                if (menuID == HTKKConstant.MENU_ID_T8)
                {
                    // For T8, rows 0 to 2 are cleared whenever the period is not monthly. The
                    // later tests then see them as unticked, and the cleared sheet is what
                    // OpenToKhai finally receives.
                    if (WinSettings.TTPeriodInfo.KieuKy != HTKKConstant.MONTH_FREQUENCE)
                    {
                        axfpsPhuLuc.Sheets[0].Cells[0, 0].Value = false;
                        axfpsPhuLuc.Sheets[0].Cells[1, 0].Value = false;
                        axfpsPhuLuc.Sheets[0].Cells[2, 0].Value = false;
                    }
                    // SelectedValue.ToString() is called directly, so T8 expects a selected
                    // business line. Row 1 is allowed only with value "03" (0572), value "04"
                    // requires the managing office to equal _maCQTNoiNop (0630), and row 2 is
                    // allowed only with "04" (0631).
                    if (cboNganhKD.SelectedValue.ToString() != "03")
                    {
                        if (Convert.ToBoolean(axfpsPhuLuc.Sheets[0].Cells[1, 0].Value))
                        {
                            frmMessage frm1 = new frmMessage("0572", "3", "3", "Thông báo");
                            frm1.ShowDialog();
                            return;
                        }
                    }

                    //chk PL03 chỉ nộp ở cơ quan thuế nơi nộp
                    if (cboNganhKD.SelectedValue.ToString() == "04")
                    {
                        if (WinSettings.TTPeriodInfo.maCQTQuanLy != _maCQTNoiNop)
                        {
                            frmMessage frm1 = new frmMessage("0630", "3", "1", "Thông báo");
                            frm1.ShowDialog();
                            return;
                        }
                    }

                    //chk PL04 chỉ nộp ngành dầu khí
                    if (cboNganhKD.SelectedValue.ToString() != "04")
                    {
                        if (Convert.ToBoolean(axfpsPhuLuc.Sheets[0].Cells[2, 0].Value))
                        {
                            frmMessage frm1 = new frmMessage("0631", "3", "3", "Thông báo");
                            frm1.ShowDialog();
                            return;
                        }
                    }
                }
                #endregion
                #region[TD 24/T6]

                if (menuID == HTKKConstant.MENU_ID_T6)
                {
                    // For T6, hạch toán value "2" requires the managing office to equal
                    // _maCQTNoiNop (0584); other values pass.
                    if (WinSettings.TTPeriodInfo.TieuMucHachToanVal == "2")//Cấp chứng từ điện tử
                    {
                        if (WinSettings.TTPeriodInfo.maCQTQuanLy != _maCQTNoiNop)
                        {
                            frmMessage frm1 = new frmMessage("0584", "3", "1", "Thông báo");
                            frm1.ShowDialog();
                            return;
                        }
                    }
                }
                #endregion

                #region[TD D1/TTS]
                if (menuID == HTKKConstant.MENU_ID_D1)
                {
                    // For D1, hạch toán values "00", "01" and "05" require the managing office to
                    // equal _maCQTNoiNop, with messages 0611, 0612 and 0608.
                    if (WinSettings.TTPeriodInfo.TieuMucHachToanVal == "00")
                    {
                        if (WinSettings.TTPeriodInfo.maCQTQuanLy != _maCQTNoiNop)
                        {
                            frmMessage frm1 = new frmMessage("0611", "3", "1", "Thông báo");
                            frm1.ShowDialog();
                            return;
                        }
                    }
                    else if (WinSettings.TTPeriodInfo.TieuMucHachToanVal == "01")
                    {
                        if (WinSettings.TTPeriodInfo.maCQTQuanLy != _maCQTNoiNop)
                        {
                            frmMessage frm1 = new frmMessage("0612", "3", "1", "Thông báo");
                            frm1.ShowDialog();
                            return;
                        }
                    }
                    else if (WinSettings.TTPeriodInfo.TieuMucHachToanVal == "05")
                    {
                        if (WinSettings.TTPeriodInfo.maCQTQuanLy != _maCQTNoiNop)
                        {
                            frmMessage frm1 = new frmMessage("0608", "3", "1", "Thông báo");
                            frm1.ShowDialog();
                            return;
                        }
                    }
                    else if (WinSettings.TTPeriodInfo.TieuMucHachToanVal == "02")
                    {
                        // Values "02" and "06" instead forbid the same province prefix. The first
                        // three characters of maCQTQuanLy, or the MaTinh value, must not equal
                        // those of _maCQTNoiNop. For example "10100" against "10105" share "101"
                        // and give 0609 (0610 for "06"). The length tests, needing at least four
                        // characters, protect Substring.
                        if (WinSettings.TTPeriodInfo.maCQTQuanLy.Length > 3 && _maCQTNoiNop.Length > 3 && WinSettings.TTPeriodInfo.maCQTQuanLy.Substring(0, 3) == _maCQTNoiNop.Substring(0, 3)
                            || WinSettings.TTPeriodInfo.maCQTQuanLy.Length > 3 && _maCQTNoiNop.Length > 3 && WinSettings.TTPeriodInfo.MaTinh == _maCQTNoiNop.Substring(0, 3))
                        {
                            frmMessage frm1 = new frmMessage("0609", "3", "1", "Thông báo");
                            frm1.ShowDialog();
                            return;
                        }
                    }
                    else if (WinSettings.TTPeriodInfo.TieuMucHachToanVal == "06")
                    {
                        if (WinSettings.TTPeriodInfo.maCQTQuanLy.Length > 3 && _maCQTNoiNop.Length > 3 && WinSettings.TTPeriodInfo.maCQTQuanLy.Substring(0, 3) == _maCQTNoiNop.Substring(0, 3)
                            || WinSettings.TTPeriodInfo.maCQTQuanLy.Length > 3 && _maCQTNoiNop.Length > 3 && WinSettings.TTPeriodInfo.MaTinh == _maCQTNoiNop.Substring(0, 3))
                        {
                            frmMessage frm1 = new frmMessage("0610", "3", "1", "Thông báo");
                            frm1.ShowDialog();
                            return;
                        }
                    }
                }
                #endregion

                #region [Kiem tra xem thong tin 'Thong tin chung' ky vua khai co khai lan nao chua, neu khai roi thi ko cho phep ?]
                // For an official annual declaration, the period is checked against existing files
                // for the same period. Menus 93, 89, 44 and 42 add a suffix chosen by
                // TieuMucHachToanVal: "1" gives "_DT", "2" gives "_KTN" and "3" gives "_CD", while
                // any other value leaves a bare trailing "_".
                if (WinSettings.TTPeriodInfo.LoaiToKhai.Equals(HTKKConstant.CHINHTHUC_LC) && WinSettings.TTPeriodInfo.KieuKy.Equals(HTKKConstant.YEAR_FREQUENCE))
                {
                    if (WinSettings.TTPeriodInfo.menuID.Equals(HTKKConstant.MENU_ID_93) || WinSettings.TTPeriodInfo.menuID.Equals(HTKKConstant.MENU_ID_89) || WinSettings.TTPeriodInfo.menuID.Equals(HTKKConstant.MENU_ID_44) || WinSettings.TTPeriodInfo.menuID.Equals(HTKKConstant.MENU_ID_42))
                    {
                        string fileex = "";
                        if (WinSettings.TTPeriodInfo.TieuMucHachToanVal.Equals("1"))
                            fileex = "DT";
                        else if (WinSettings.TTPeriodInfo.TieuMucHachToanVal.Equals("2"))
                            fileex = "KTN";
                        else if (WinSettings.TTPeriodInfo.TieuMucHachToanVal.Equals("3"))
                            fileex = "CD";

                        if (CheckKyKKTrung(strDataFileToKhaiChinh + "_" + fileex, WinSettings.TTPeriodInfo))
                        {
                            frmMessage frm = new frmMessage("0340", "3", "1", "Thông báo");
                            frm.ShowDialog();
                            return;
                        }
                    }
                    else
                        if (WinSettings.TTPeriodInfo.menuID.Equals(HTKKConstant.MENU_ID_41) || WinSettings.TTPeriodInfo.menuID.Equals(HTKKConstant.MENU_ID_37) || WinSettings.TTPeriodInfo.menuID.Equals(HTKKConstant.MENU_ID_76))
                        {

                        }
                        else
                            if ((HTKKConstant.MENU_ID_03 + "," + HTKKConstant.MENU_ID_78 + "," + HTKKConstant.MENU_ID_58 + "," + HTKKConstant.MENU_ID_53 + "," + HTKKConstant.MENU_ID_54 + "," + HTKKConstant.MENU_ID_A1 + "," + HTKKConstant.MENU_ID_A3 + "," + HTKKConstant.MENU_ID_H1 + "," + HTKKConstant.MENU_ID_H3 + "," + HTKKConstant.MENU_ID_A8 + "," + HTKKConstant.MENU_ID_H8 + "," + HTKKConstant.MENU_ID_A2 + "," + HTKKConstant.MENU_ID_A5 + "," + HTKKConstant.MENU_ID_A6 + "," + HTKKConstant.MENU_ID_A7 + "," + HTKKConstant.MENU_ID_B3 + "," + HTKKConstant.MENU_ID_B4 + "," + HTKKConstant.MENU_ID_C1 + "," + HTKKConstant.MENU_ID_C2 + "," + HTKKConstant.MENU_ID_C3 + "," + HTKKConstant.MENU_ID_C4 + "," + HTKKConstant.MENU_ID_C5).Contains(WinSettings.TTPeriodInfo.menuID))
                            {
                                if (CheckKyKKTrungNgay(strDataFileToKhaiChinh, WinSettings.TTPeriodInfo))
                                {
                                    frmMessage frm = new frmMessage("0344", "3", "1", "Thông báo");
                                    frm.ShowDialog();
                                    return;
                                }
                            }
                            else
                                //Td 92/74
                                if ((HTKKConstant.MENU_ID_N8 + "," + HTKKConstant.MENU_ID_C6 + "," + HTKKConstant.MENU_ID_C7 + "," + HTKKConstant.MENU_ID_T5 + "," + HTKKConstant.MENU_ID_H4).Contains(WinSettings.TTPeriodInfo.menuID))
                                {
                                    if (CheckKyKKTrungNgay1(strDataFileToKhaiChinh, WinSettings.TTPeriodInfo))
                                    {
                                        frmMessage frm = new frmMessage("0344", "3", "1", "Thông báo");
                                        frm.ShowDialog();
                                        return;
                                    }
                                }
                                else
                                {
                                    if (CheckKyKKTrung(strDataFileToKhaiChinh, WinSettings.TTPeriodInfo) && !WinSettings.TTPeriodInfo.menuID.Equals("39"))
                                    {
                                        frmMessage frm = new frmMessage("0340", "3", "1", "Thông báo");
                                        frm.ShowDialog();
                                        return;
                                    }
                                }

                }
                else
                    if (WinSettings.TTPeriodInfo.LoaiToKhai.Equals(HTKKConstant.BOSUNG) && WinSettings.TTPeriodInfo.KieuKy.Equals(HTKKConstant.YEAR_FREQUENCE))
                    {
                        if (WinSettings.TTPeriodInfo.menuID.Equals(HTKKConstant.MENU_ID_93) || WinSettings.TTPeriodInfo.menuID.Equals(HTKKConstant.MENU_ID_89) || WinSettings.TTPeriodInfo.menuID.Equals(HTKKConstant.MENU_ID_44) || WinSettings.TTPeriodInfo.menuID.Equals(HTKKConstant.MENU_ID_42))
                        {
                            string fileex = "";
                            if (WinSettings.TTPeriodInfo.TieuMucHachToanVal.Equals("1"))
                                fileex = "DT";
                            else if (WinSettings.TTPeriodInfo.TieuMucHachToanVal.Equals("2"))
                                fileex = "KTN";
                            else if (WinSettings.TTPeriodInfo.TieuMucHachToanVal.Equals("3"))
                                fileex = "CD";

                            if (CheckKyKKTrung(("bs" + WinSettings.TTPeriodInfo.SoLan + strDataFileToKhaiChinh) + "_" + fileex, WinSettings.TTPeriodInfo))
                            {
                                frmMessage frm = new frmMessage("0340", "3", "1", "Thông báo");
                                frm.ShowDialog();
                                return;
                            }
                        }
                        else
                            if (WinSettings.TTPeriodInfo.menuID.Equals(HTKKConstant.MENU_ID_41) || WinSettings.TTPeriodInfo.menuID.Equals(HTKKConstant.MENU_ID_37) || WinSettings.TTPeriodInfo.menuID.Equals(HTKKConstant.MENU_ID_76))
                            {

                            }
                            else
                                if (WinSettings.TTPeriodInfo.menuID.Equals(HTKKConstant.MENU_ID_03) || WinSettings.TTPeriodInfo.menuID.Equals(HTKKConstant.MENU_ID_N8))
                                {
                                    if (CheckKyKKTrungNgay("bs" + WinSettings.TTPeriodInfo.SoLan + strDataFileToKhaiChinh, WinSettings.TTPeriodInfo))
                                    {
                                        frmMessage frm = new frmMessage("0344", "3", "1", "Thông báo");
                                        frm.ShowDialog();
                                        return;
                                    }
                                }
                                else
                                    if (WinSettings.TTPeriodInfo.menuID.Equals(HTKKConstant.MENU_ID_C6))
                                    {
                                        if (CheckKyKKTrungNgay("bs" + WinSettings.TTPeriodInfo.SoLan + strDataFileToKhaiChinh, WinSettings.TTPeriodInfo))
                                        {
                                            frmMessage frm = new frmMessage("0344", "3", "1", "Thông báo");
                                            frm.ShowDialog();
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        if (CheckKyKKTrung("bs" + WinSettings.TTPeriodInfo.SoLan + strDataFileToKhaiChinh, WinSettings.TTPeriodInfo) && !WinSettings.TTPeriodInfo.menuID.Equals("39"))
                                        {
                                            frmMessage frm = new frmMessage("0340", "3", "1", "Thông báo");
                                            frm.ShowDialog();
                                            return;
                                        }
                                    }
                    }
                #endregion

                //le phi truoc ba 61-LPTB
                if (!this.checkCqtNoiNop())
                {
                    return;
                }
                #region [Kiem tra Tu ky - den ky cua To khai]
                // Supplementary declarations outside the "~"-joined list get CheckPeriodKhbs
                // against the main data file. G4, N5, H5 and O7 are left out because their
                // supplementary date rule already ran near the CheckPeriod call.
                if (WinSettings.TTPeriodInfo.LoaiToKhai.Equals(HTKKConstant.BOSUNG) && (HTKKConstant.MENU_ID_I5 + "~" + HTKKConstant.MENU_ID_K1 + "~" + HTKKConstant.MENU_ID_K6 + "~" + HTKKConstant.MENU_ID_K8 + "~" + HTKKConstant.MENU_ID_K9 + "~" + HTKKConstant.MENU_ID_M7 + "~" + HTKKConstant.MENU_ID_N1 + "~" + HTKKConstant.MENU_ID_N9 + "~").IndexOf(WinSettings.MenuID) < 0)
                {
                    if (WinSettings.TTPeriodInfo.menuID.Equals(HTKKConstant.MENU_ID_G4) || WinSettings.TTPeriodInfo.menuID.Equals(HTKKConstant.MENU_ID_N5) || WinSettings.TTPeriodInfo.menuID.Equals(HTKKConstant.MENU_ID_H5)
                        || WinSettings.TTPeriodInfo.menuID.Equals(HTKKConstant.MENU_ID_O7))
                    {

                    }
                    else
                    {
                        if (!CheckPeriodKhbs(WinSettings.TTPeriodInfo, strDataFileToKhaiChinh))
                            return;
                    }
                }
                #endregion

                #region[Chuyen gia 06/CG-TNS ]
                if (menuID == HTKKConstant.MENU_ID_D5)
                {
                    // For D5 the header info is loaded with false as the second argument. Unless
                    // its maCQTCapCuc is the literal 82500, its first three characters must not
                    // equal those of MaTinh (0624). When MaTinh is empty they must not equal those
                    // of TTPeriodInfo.maCQTCapCuc (0625).
                    HTKKCMCTTinChungInfo b = GeneralFunctions.GetHeaderInfo(WinSettings.HTKKHeaderInfo.mst, false);
                    if (b.maCQTCapCuc != "82500")
                    {
                        if (!String.IsNullOrEmpty(WinSettings.TTPeriodInfo.MaTinh)
                            && b.maCQTCapCuc.Substring(0, 3) == WinSettings.TTPeriodInfo.MaTinh.Substring(0, 3))
                        {
                            frmMessage frm2 = new frmMessage("0624", "3", "", "Thông báo");
                            frm2.ShowDialog();
                            return;
                        }

                        if (String.IsNullOrEmpty(WinSettings.TTPeriodInfo.MaTinh)
                            && b.maCQTCapCuc.Substring(0, 3) == WinSettings.TTPeriodInfo.maCQTCapCuc.Substring(0, 3))
                        {
                            frmMessage frm2 = new frmMessage("0625", "3", "", "Thông báo");
                            frm2.ShowDialog();
                            return;
                        }
                    }
                }
                #endregion
                #region[td 02/TNDN-DK]
                if (menuID == HTKKConstant.MENU_ID_D4)
                {
                    // For D4, chkThuHo is refused for the DAUNAM_FREQUENCE period kind (0593).
                    // When it is checked, the managing office must equal maCQTNoiNop from the
                    // header info loaded with true (0594).
                    if (WinSettings.TTPeriodInfo.KieuKy == HTKKConstant.DAUNAM_FREQUENCE && chkThuHo.Checked)
                    {
                        frmMessage frm2 = new frmMessage("0593", "3", "", "Thông báo");
                        frm2.ShowDialog();
                        return;
                    }
                    HTKKCMCTTinChungInfo b = GeneralFunctions.GetHeaderInfo(WinSettings.HTKKHeaderInfo.mst, true);
                    if (chkThuHo.Checked && WinSettings.TTPeriodInfo.maCQTQuanLy != b.maCQTNoiNop)
                    {
                        frmMessage frm2 = new frmMessage("0594", "3", "", "Thông báo");
                        frm2.ShowDialog();
                        return;
                    }
                }
                #endregion
                #region[td QH-XPTB]
                if (menuID == HTKKConstant.MENU_ID_G9)
                {
                    // For G9, ticking row 0 or row 1 requires TTPeriodInfo.maCQTCapCuc to equal
                    // the one in the header info (0613).
                    HTKKCMCTTinChungInfo b = GeneralFunctions.GetHeaderInfo(WinSettings.HTKKHeaderInfo.mst, true);
                    if ((Convert.ToBoolean(axfpsPhuLuc.Sheets[0].Cells[0, 0].Value) || Convert.ToBoolean(axfpsPhuLuc.Sheets[0].Cells[1, 0].Value))
                        && WinSettings.TTPeriodInfo.maCQTCapCuc != b.maCQTCapCuc)
                    {
                        frmMessage frm2 = new frmMessage("0613", "3", "1", "Thông báo");
                        frm2.ShowDialog();
                        return;
                    }
                }
                #endregion

                #region [TD Qt-01/TNCN, Td09/TĐS CT Thue]

                if (menuID == HTKKConstant.MENU_ID_T8)
                {
                    // This second T8 block runs after the general checks. It repeats the province
                    // test with _maCQTCapCuc and MaTinh (0574) and the rule that row 1 belongs to
                    // business line "03" (0572).
                    if (!String.IsNullOrEmpty(_maCQTCapCuc) && _maCQTCapCuc.Substring(0, 3) == WinSettings.TTPeriodInfo.MaTinh)
                    {
                        frmMessage frm1 = new frmMessage("0574", "3", "1", "Thông báo");
                        frm1.ShowDialog();
                        return;
                    }
                    if (cboNganhKD.SelectedValue.ToString() != "03")
                    {
                        if (Convert.ToBoolean(axfpsPhuLuc.Sheets[0].Cells[1, 0].Value))
                        {
                            frmMessage frm1 = new frmMessage("0572", "3", "3", "Thông báo");
                            frm1.ShowDialog();
                            return;
                        }
                    }
                    //chỉ nộp PL 01 ở quý
                    if (WinSettings.TTPeriodInfo.KieuKy == HTKKConstant.DAUNAM_FREQUENCE && (cboNganhKD.SelectedValue.ToString() == "03" || cboNganhKD.SelectedValue.ToString() == "02"))
                    {
                        if (Convert.ToBoolean(axfpsPhuLuc.Sheets[0].Cells[1, 0].Value))
                        {
                            frmMessage frm1 = new frmMessage("0586", "3", "3", "Thông báo");
                            frm1.ShowDialog();
                            return;
                        }
                    }
                    HTKKCMCTTinChungInfo b = GeneralFunctions.GetHeaderInfo(WinSettings.HTKKHeaderInfo.mst, true);
                    // Lines "03" and "02" must share maCQTCapCuc with the header info, giving 0607
                    // and 0606 respectively.
                    if (cboNganhKD.SelectedValue.ToString() == "03" && WinSettings.TTPeriodInfo.maCQTCapCuc != b.maCQTCapCuc)
                    {
                        frmMessage frm1 = new frmMessage("0607", "3", "3", "Thông báo");
                        frm1.ShowDialog();
                        return;
                    }
                    if (cboNganhKD.SelectedValue.ToString() == "02" && WinSettings.TTPeriodInfo.maCQTCapCuc != b.maCQTCapCuc)
                    {
                        frmMessage frm1 = new frmMessage("0606", "3", "3", "Thông báo");
                        frm1.ShowDialog();
                        return;
                    }
                    // The business line text is copied into TTPeriodInfo only after every T8 check
                    // has passed, so a refused click leaves this field unchanged.
                    WinSettings.TTPeriodInfo.NganhNgheKinhDoanh = cboNganhKD.Text.Trim();
                }

                #endregion

                // Reached only when no guard returned. The form, the first appendix sheet with its
                // ticks (possibly modified above), the appendix panel's visibility and the filled
                // TTPeriodInfo are handed to OpenToKhai.
                WinFnProcess.OpenToKhai(this, this.axfpsPhuLuc.Sheets[0], this.pnVT2_PhuLucKeKhai.Visible, WinSettings.TTPeriodInfo);
            }
            catch (Exception exx)
            {
                // The exception is written to the log under the method's name, which is found
                // through reflection. No message box is shown for it.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, exx);
            }
        }
    }
}
