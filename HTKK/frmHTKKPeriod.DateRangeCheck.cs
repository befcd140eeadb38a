/*
 * Validates and normalises the period fields of this form. The leave handlers reformat typed
 * month, quarter and date text, then refresh dependent controls. Three boolean checks test from/to
 * dates, from/to months, and day/month/year entries. The menuID field, along with the checkbox and
 * combo values, picks which rules apply in the month handlers and the two range checks. Each check
 * stops at the first failing rule: it shows a frmMessage dialog with a message code, focuses the
 * offending box and returns false. Exceptions in every method are logged through HTKKFile.Log
 * rather than reaching the UI.
 */
using System;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Data.SqlClient;


using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Business;

namespace HTKK
{
    public partial class frmHTKKPeriod : System.Windows.Forms.Form
    {

        /// <summary>
        /// Two-character code compared throughout to choose which rules run. These methods only
        /// read it; nothing here assigns it.
        /// </summary>
        private string menuID;
        #region Events

        /// <summary>
        /// Normalises the start-period box when focus leaves it. It also re-evaluates whether
        /// cbMaHSDNHT_DADT is usable, then reloads dependent data.
        /// </summary>
        private void mskTuThang_Leave(object sender, EventArgs e)
        {
            try
            {
                // The box holds only month/year, so "01/" is prefixed to let the date formatter
                // work. For example, "5/2021" is passed as "01/5/2021".
                string strMaskedText = HTKKFormater.FormatDdmmyyyy("01/" + this.mskTuThang.Text);
                // Only a formatted result of full length 10 is written back; any other result
                // leaves the typed text untouched.
                if (strMaskedText.Length == 10)
                {
                    // Menus 99 and H6 choose the display width from the period-type combo instead
                    // of the quarter checkbox.
                    if(menuID == "99" || menuID == "H6")
                    {
                        // A null SelectedValue makes ToString throw; the catch below logs it and
                        // the box keeps its text.
                        string temp = cboKieuKy.SelectedValue.ToString();
                        if (temp == "1")
                        {
                            // Taking 7 characters from index 3 keeps "MM/yyyy", e.g. "01/05/2021"
                            // becomes "05/2021".
                            this.mskTuThang.Text = strMaskedText.Substring(3, 7);
                        }
                        if (temp == "2")
                        {
                            // Taking 6 characters from index 4 drops the month's leading digit,
                            // e.g. "01/03/2021" becomes "3/2021", a single-digit quarter form.
                            this.mskTuThang.Text = strMaskedText.Substring(4, 6);
                        }
                        if (temp == "3")
                        {
                            this.mskTuThang.Text = strMaskedText.Substring(3, 7);
                        }
                        if (temp == "4")
                        {
                            this.mskTuThang.Text = strMaskedText.Substring(4, 6);
                        }
                    }
                    else
                    {
                        // For other menus, a checked quarter box selects the one-digit form and an
                        // unchecked box selects "MM/yyyy".
                        if (this.chkTuQuyDenQuy.Checked)
                            this.mskTuThang.Text = strMaskedText.Substring(4, 6);
                        else
                            this.mskTuThang.Text = strMaskedText.Substring(3, 7);
                    }
                }
                // For menus A4 and 99, the code combo is enabled only for industry "0039" with a
                // year of 2021 or later.
                if (menuID == "A4" || menuID == "99")
                {
                    // The year is taken from the end-period box, so the combo state follows the
                    // end period even when leaving the start box.
                    string[] year = this.mskDenThang.Text.Split('/');
                    // Text without a "/" gives a one-element array, leaving the combo as it was.
                    if (year != null && year.Length > 1)
                    {
                        if (cboNganhKD.SelectedValue.Equals("0039"))
                        {
                            // The year part is parsed with 0 as the fallback argument. For
                            // example, "03/2021" gives "2021", which enables the combo.
                            if (ConvertHelpers.ConvertToInt(year[1], 0) >= 2021)
                            {
                                cbMaHSDNHT_DADT.Enabled = true;
                            }
                            else
                            {
                                // The text is cleared as well as disabled, so no code is kept for
                                // a period or industry it does not apply to.
                                cbMaHSDNHT_DADT.Enabled = false;
                                cbMaHSDNHT_DADT.Text = "";
                            }
                        }
                        else
                        {
                            cbMaHSDNHT_DADT.Enabled = false;
                            cbMaHSDNHT_DADT.Text = "";
                        }
                    }
                    
                }
                // These calls come after the text is rewritten, so they see the normalised value.
                // Only the start-box handler runs CheckNextDenThangTheoQuyetToan.
                LoadPhuLucSpread();
                CheckNextDenThangTheoQuyetToan();
            }
            catch (Exception ex)
            {
                // Ghi nhật ký truy vết
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// End-period counterpart of mskTuThang_Leave. It applies the same year/industry rule but
        /// does not call CheckNextDenThangTheoQuyetToan.
        /// </summary>
        private void mskDenThang_Leave(object sender, EventArgs e)
        {
            try
            {
                string strMaskedText = HTKKFormater.FormatDdmmyyyy("01/" + this.mskDenThang.Text);
                if (strMaskedText.Length == 10)
                {
                    // Period types 3 and 4 take the opposite width from the start box: type 3
                    // keeps one digit here and type 4 keeps "MM/yyyy".
                    if (menuID == "99" || menuID == "H6")
                    {
                        string temp = cboKieuKy.SelectedValue.ToString();
                        if (temp == "1")
                        {
                            this.mskDenThang.Text = strMaskedText.Substring(3, 7);
                        }
                        if (temp == "2")
                        {
                            this.mskDenThang.Text = strMaskedText.Substring(4, 6);
                        }
                        if (temp == "3")
                        {
                            this.mskDenThang.Text = strMaskedText.Substring(4, 6);
                        }
                        if (temp == "4")
                        {
                            this.mskDenThang.Text = strMaskedText.Substring(3, 7);
                        }
                    }
                    else
                    {
                        if (this.chkTuQuyDenQuy.Checked)
                            this.mskDenThang.Text = strMaskedText.Substring(4, 6);
                        else
                            this.mskDenThang.Text = strMaskedText.Substring(3, 7);
                    }
                }
                // Same enabling rule as on the start box, again reading the year from this
                // end-period box.
                if (menuID == "A4" || menuID == "99")
                {
                    string[] year = this.mskDenThang.Text.Split('/');
                    if (year != null && year.Length > 1)
                    {
                        if (cboNganhKD.SelectedValue.Equals("0039"))
                        {
                            if (ConvertHelpers.ConvertToInt(year[1], 0) >= 2021)
                            {
                                cbMaHSDNHT_DADT.Enabled = true;
                            }
                            else
                            {
                                cbMaHSDNHT_DADT.Enabled = false;
                                cbMaHSDNHT_DADT.Text = "";
                            }
                        }
                        else
                        {
                            cbMaHSDNHT_DADT.Enabled = false;
                            cbMaHSDNHT_DADT.Text = "";
                        }
                    }
                }
                // Refreshes dependent data using the rewritten end-period text.
                LoadPhuLucSpread();
            }
            catch (Exception ex)
            {
                // Ghi nhật ký truy vết
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Reformats the supplementary-declaration date only when something has been typed in it.
        /// </summary>
        private void mskNgayLapKHBS_Leave(object sender, EventArgs e)
        {
            try
            {
                // The mask's "/" separators and "_" placeholders are removed first, so an
                // untouched mask counts as empty and stays blank instead of being formatted.
                if (!HTKKFormater.isNullString(this.mskNgayLapKHBS.Text.Replace("/", "").Replace("_", "")))
                {
                    string strMaskedText = HTKKFormater.FormatDdmmyyyy(this.mskNgayLapKHBS.Text);
                    this.mskNgayLapKHBS.Text = strMaskedText;
                }
            }
            catch (Exception ex)
            {
                // Ghi nhật ký truy vết
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion

        #region BussinessFunctions
        /// <summary>
        /// Validates the from/to date pair. Returns true when both date panels are hidden or every
        /// applicable rule passes; otherwise shows the first failing message and returns false.
        /// </summary>
        private bool CheckTuNgayDenNgay()
        {
            bool boo = true;
            DateTime tuNgay, denNgay;
            string kieuKy;
            try
            {
                // Period kind comes from the shared settings object ("Q" or "M" are tested below),
                // not from a control on this form.
                kieuKy = WinSettings.TTPeriodInfo.KieuKy;

                // Both panels must be visible; if either is hidden, no rule runs and true is
                // returned.
                if (this.pnTuNgay.Visible & this.pnDenNgay.Visible)
                {
                    #region check valid date

                    // The out flag doubles as the result, so a failed parse returns false straight
                    // away after message 0071.
                    tuNgay = HTKKFormater.ConvertToDateTime(this.mskTuNgay.Text, out boo);
                    if (!boo)
                    {
                        // Báo lỗi
                        frmMessage obj = new frmMessage("0071", "3", "1", "Thông báo");
                        obj.ShowDialog();
                        this.mskTuNgay.Focus();
                        return boo;
                    }

                    denNgay = HTKKFormater.ConvertToDateTime(this.mskDenNgay.Text, out boo);
                    if (!boo)
                    {
                        // Báo lỗi
                        frmMessage obj = new frmMessage("0071", "3", "1", "Thông báo");
                        obj.ShowDialog();
                        this.mskDenNgay.Focus();
                        return boo;
                    }

                    #endregion

                    #region check tuNgay denNgay

                    // A start date after the end date is rejected before any span or period rule
                    // is tried.
                    if (tuNgay > denNgay)
                    {
                        // Báo lỗi
                        frmMessage obj = new frmMessage("0069", "3", "1", "Thông báo");
                        obj.ShowDialog();
                        this.mskDenNgay.Focus();
                        boo = false;
                        return boo;
                    }
                    else
                    {
                        // Splitting assumes "dd/MM/yyyy" text, so index 1 is the month and index 2
                        // the year.
                        string[] arrTuThang = mskTuNgay.Text.Split('/');
                        string[] arrDenThang = mskDenNgay.Text.Split('/');

                        // Builds "MMyyyy" keys for GetSoThang, padding single-digit months. For
                        // example, "5/3/2023" gives "032023". Its result plus one must not exceed
                        // 15.
                        if (DateUtils.GetSoThang(arrTuThang[1].PadLeft(2, '0') + arrTuThang[2], arrDenThang[1].PadLeft(2, '0') + arrDenThang[2]) + 1 > 15)
                        {
                            // These menus are exempt from the 15-month span limit.
                            if (menuID != "30" && menuID != "82" && menuID != "80" && menuID != "G7" && menuID != "C9" && menuID != "D6")
                            {
                                frmMessage obj = new frmMessage("0068", "3", "1", "Thông báo");
                                obj.ShowDialog();
                                this.mskDenNgay.Focus();
                                boo = false;
                                return boo;
                            }
                        }

                        if (menuID.Equals("03") || menuID.Equals("83"))
                        {
                            // For menus 03 and 83, the year in mskYear must lie inclusively
                            // between the start and end years. For example, 2022 fails for a range
                            // 01/01/2023–31/12/2023.
                            if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < ConvertHelpers.ConvertToInt(arrTuThang[2], 0) ||
                                ConvertHelpers.ConvertToInt(mskYear.Text, 0) > ConvertHelpers.ConvertToInt(arrDenThang[2], 0))
                            {
                                frmMessage obj = new frmMessage("0480", "3", "1", "Thông báo");
                                obj.ShowDialog();
                                this.mskDenNgay.Focus();
                                boo = false;
                                return boo;
                            }
                        }
                    }

                    #endregion

                    #region check tuNgay < now

                    // Compared against the current date and time. Menu G7 is allowed a future
                    // start date.
                    if (tuNgay > DateTime.Now)
                    {
                        if (menuID != "G7")
                        {
                            frmMessage obj = new frmMessage("0401", "3", "1", "Thông báo");
                            obj.ShowDialog();
                            this.mskDenNgay.Focus();
                            boo = false;
                            return boo;
                        }
                    }

                    #endregion

                    #region danh cho quy

                    DateTime tungayInput = new DateTime();
                    DateTime denngayInput = new DateTime();
                    DateTime tungayTest = new DateTime();
                    DateTime dengayTest = new DateTime();

                    // The period-bound checks apply only to these menus. Menu 65 qualifies only
                    // while the quarter combo is shown.
                    if (menuID.Equals("68") || menuID.Equals("14") || menuID.Equals("13") || (menuID.Equals("65") && cbbQuy.Visible) || menuID.Equals("18") || menuID.Equals("38") || menuID.Equals("62"))
                    {
                        if (kieuKy.Equals("Q"))
                        {
                            // A range entered for a quarterly period must stay inside the bounds
                            // that GetNgayDauQuy and GetNgayCuoiQuy give for the quarter in cbbQuy
                            // and the year in mskYear. The end bound is checked before the start
                            // bound.
                            if (this.mskTuNgay.Visible && this.mskDenNgay.Visible)
                            {
                                tungayInput = ConvertHelpers.ConvertToDateTime(this.mskTuNgay.Text, "dd/MM/yyyy");
                                denngayInput = ConvertHelpers.ConvertToDateTime(this.mskDenNgay.Text, "dd/MM/yyyy");
                                tungayTest = GeneralFunctions.GetNgayDauQuy(ConvertHelpers.ConvertToInt(cbbQuy.Text, 0), ConvertHelpers.ConvertToInt(mskYear.Text, 0), 1, 1);
                                dengayTest = GeneralFunctions.GetNgayCuoiQuy(ConvertHelpers.ConvertToInt(cbbQuy.Text, 0), ConvertHelpers.ConvertToInt(mskYear.Text, 0), 1, 1);
                                if (DateTime.Compare(denngayInput, dengayTest) > 0)
                                {
                                    // Báo lỗi
                                    frmMessage obj = new frmMessage("0255", "3", "1", "Thông báo");
                                    obj.ShowDialog();
                                    this.mskDenNgay.Focus();
                                    boo = false;
                                    return boo;
                                }
                                if (DateTime.Compare(tungayInput, tungayTest) < 0)
                                {
                                    // Báo lỗi
                                    frmMessage obj = new frmMessage("0256", "3", "1", "Thông báo");
                                    obj.ShowDialog();
                                    this.mskTuNgay.Focus();
                                    boo = false;
                                    return boo;
                                }
                                // After the quarter bounds, menu 62 requires a start on or after
                                // 01/01/2014; the other menus need 01/01/2011.
                                if (menuID.Equals("62"))
                                {
                                    if (DateTime.Compare(tungayInput, new DateTime(2014, 01, 01)) < 0)
                                    {
                                        // Báo lỗi
                                        frmMessage obj = new frmMessage("0416", "3", "1", "Thông báo");
                                        obj.ShowDialog();
                                        this.mskTuNgay.Focus();
                                        boo = false;
                                        return boo;
                                    }
                                }
                                else
                                {
                                    if (DateTime.Compare(tungayInput, new DateTime(2011, 01, 01)) < 0)
                                    {
                                        // Báo lỗi
                                        frmMessage obj = new frmMessage("0257", "3", "1", "Thông báo");
                                        obj.ShowDialog();
                                        this.mskTuNgay.Focus();
                                        boo = false;
                                        return boo;
                                    }
                                }
                            }
                        }

                        // A monthly period is bounded by the first and last day of the month in
                        // mskMonth/mskYear.
                        if (kieuKy.Equals("M"))
                        {
                            if (this.mskTuNgay.Visible && this.mskDenNgay.Visible)
                            {
                                tungayInput = ConvertHelpers.ConvertToDateTime(this.mskTuNgay.Text, "dd/MM/yyyy");
                                denngayInput = ConvertHelpers.ConvertToDateTime(this.mskDenNgay.Text, "dd/MM/yyyy");
                                // A month box that does not parse to 1–12 makes this constructor
                                // throw; the catch then logs it.
                                tungayTest = new DateTime(ConvertHelpers.ConvertToInt(this.mskYear.Text, 0), ConvertHelpers.ConvertToInt(this.mskMonth.Text, 0), 1);
                                // Moving forward one month and back one day gives the month's last
                                // day, e.g. February 2024 runs 01/03/2024 → 29/02/2024.
                                dengayTest = tungayTest.AddMonths(1);
                                dengayTest = dengayTest.AddDays(-1);

                                if (DateTime.Compare(denngayInput, dengayTest) > 0)
                                {
                                    // Báo lỗi
                                    frmMessage obj = new frmMessage("0319", "3", "1", "Thông báo");
                                    obj.ShowDialog();
                                    this.mskDenNgay.Focus();
                                    boo = false;
                                    return boo;
                                }
                                if (DateTime.Compare(tungayInput, tungayTest) < 0)
                                {
                                    // Báo lỗi
                                    frmMessage obj = new frmMessage("0318", "3", "1", "Thông báo");
                                    obj.ShowDialog();
                                    this.mskDenNgay.Focus();
                                    boo = false;
                                    return boo;
                                }
                            }
                        }
                    }

                    // For these menus, the end date may not fall in a month later than the current
                    // month.
                    if (menuID.Equals("80") || menuID.Equals("82") || menuID.Equals("03") || menuID.Equals("83") || menuID.Equals("C9") || menuID.Equals("D6"))
                    {
                        // Both sides are cut to the first of their month, so days are ignored. For
                        // example, with today 15/03/2024, an end of 31/03/2024 passes and
                        // 01/04/2024 fails.
                        DateTime GenDateFromInput = new DateTime(denNgay.Year, denNgay.Month, 1);
                        DateTime GenCurrentDateFromSystem = new DateTime(DateTime.Now.Year, DateTime.Now.Month,1);
                        if (DateTime.Compare(GenCurrentDateFromSystem, GenDateFromInput) < 0)
                        {
                            frmMessage obj1 = new frmMessage("0247", "3", "1", "Thông báo");
                            obj1.ShowDialog();
                            this.mskDenNgay.Focus();
                            boo = false;
                            return boo;
                        }
                    }
                    #endregion
                }
                // Reached only when no rule failed or the panels were hidden, so boo is still true
                // here.
                return boo;
            }
            catch (Exception err)
            {
                // Ghi nhật ký truy vết
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, err);
                return boo;
            }
        }

        /// <summary>
        /// Validates the from/to month pair. It runs only when both month panels are visible, the
        /// quarter box is unchecked and the menu is neither 99 nor H6. Otherwise it returns true.
        /// </summary>
        private bool CheckTuThangDenThang()
        {
            bool boo = true;
            try
            {
                if (this.pnTuThang.Visible && this.pnDenThang.Visible && !this.chkTuQuyDenQuy.Checked && menuID != "99" && menuID != "H6")
                {

                    #region check valid date
                    // Month boxes hold "MM/yyyy", so "01/" is prefixed to parse them as the first
                    // day of that month.
                    DateTime tuNgay = HTKKFormater.ConvertToDateTime("01/" + mskTuThang.Text, out boo);
                    if (!boo)
                    {
                        // Báo lỗi
                        frmMessage obj = new frmMessage("0018", "3", "1", "Thông báo");
                        obj.ShowDialog();
                        this.mskTuThang.Focus();
                        return boo;
                    }

                    DateTime denNgay = HTKKFormater.ConvertToDateTime("01/" + mskDenThang.Text, out boo);
                    if (!boo)
                    {
                        // Báo lỗi
                        frmMessage obj = new frmMessage("0018", "3", "1", "Thông báo");
                        obj.ShowDialog();
                        this.mskDenThang.Focus();
                        return boo;
                    }
                    #endregion

                    #region check tuNgay denNgay

                    // A start month after the end month is rejected with 0097 before any
                    // menu-specific rule.
                    if (tuNgay > denNgay)
                    {
                        // Báo lỗi
                        frmMessage obj = new frmMessage("0097", "3", "1", "Thông báo");
                        obj.ShowDialog();
                        this.mskDenThang.Focus();
                        boo = false;
                        return boo;
                    }

                    #region PL K04 QT
                    // Menu 44 runs its own year and span checks, then continues with the general
                    // rules below.
                    if (menuID == "44")
                    {
                        string tuThang = mskTuThang.Text;
                        string denThang = mskDenThang.Text;
                        string nam = mskYear.Text;
                        // This is a substring test. It passes when the year text appears anywhere
                        // in the start-month text, e.g. "2023" in "07/2023".
                        if (!tuThang.Contains(nam))
                        {
                            frmMessage obj2 = new frmMessage("0336", "3", "1", "Thông báo");
                            obj2.ShowDialog();
                            this.mskTuThang.Focus();
                            return false;
                        }

                        // Counts months inclusively. For example, 11/2023 to 01/2025 gives
                        // (2025-2023)*12 + 1 - 11 + 1 = 15, which passes, while 02/2025 gives 16
                        // and fails.
                        int n = (ConvertHelpers.ConvertToDateTime(denThang, "MM/yyyy").Year - ConvertHelpers.ConvertToDateTime(tuThang, "MM/yyyy").Year) * 12 + ConvertHelpers.ConvertToDateTime(denThang, "MM/yyyy").Month - ConvertHelpers.ConvertToDateTime(tuThang, "MM/yyyy").Month + 1;
                        if (n > 15)
                        {
                            frmMessage obj2 = new frmMessage("0335", "3", "1", "Thông báo");
                            obj2.ShowDialog();
                            this.mskDenThang.Focus();
                            return false;
                        }
                    }
                    #endregion
                    // String.Contains on the comma-joined list, so any menuID occurring within
                    // that text takes this branch.
                    if ("52,57,95,39,33,37,29".Contains(menuID))
                    {
                        // These menus allow at most 12 months, using GetSoThang's result plus one
                        // on "MMyyyy" keys.
                        if (DateUtils.GetSoThang(mskTuThang.Text.Replace("/", ""), mskDenThang.Text.Replace("/", "")) + 1 > 12)
                        {
                            // Báo lỗi
                            frmMessage obj = new frmMessage("0339", "3", "1", "Thông báo");
                            obj.ShowDialog();
                            this.mskDenThang.Focus();
                            boo = false;
                            return boo;
                        }
                        string[] splitTuThang = mskTuThang.Text.Split('/');

                        if (splitTuThang.Length == 2)
                        {
                            // The start month's year part must equal mskYear as text exactly.
                            if (!splitTuThang[1].Equals(mskYear.Text))
                            {
                                // Báo lỗi
                                frmMessage obj = new frmMessage("0336", "3", "1", "Thông báo");
                                obj.ShowDialog();
                                this.mskTuThang.Focus();
                                boo = false;
                                return boo;
                            }
                        }

                        if (menuID == "33")
                        {
                            // Menu 33 also requires the end month to fall in the mskYear year.
                            if (!denNgay.Year.ToString().Equals(mskYear.Text))
                            {
                                // Báo lỗi
                                frmMessage obj = new frmMessage("0435", "3", "1", "Thông báo");
                                obj.ShowDialog();
                                this.mskTuThang.Focus();
                                boo = false;
                                return boo;
                            }
                        }
                    }
                    else
                    {
                        if (this.mskTuThang.Visible && this.mskDenThang.Visible)
                        {
                            // For menu 35, the months must fit inside the
                            // GetNgayDauQuy/GetNgayCuoiQuy bounds for the quarter and year
                            // selected.
                            if (menuID.Equals("35"))
                            {
                                DateTime quynh = GeneralFunctions.GetNgayDauQuy(ConvertHelpers.ConvertToInt(cbbQuy.Text, 0), ConvertHelpers.ConvertToInt(mskYear.Text, 0), 1, 1);
                                DateTime quyc = GeneralFunctions.GetNgayCuoiQuy(ConvertHelpers.ConvertToInt(cbbQuy.Text, 0), ConvertHelpers.ConvertToInt(mskYear.Text, 0), 1, 1);
                                DateTime tungayInput = ConvertHelpers.ConvertToDateTime("01/" + this.mskTuThang.Text, "dd/MM/yyyy");
                                DateTime denngayInput = ConvertHelpers.ConvertToDateTime("01/" + this.mskDenThang.Text, "dd/MM/yyyy");
                                // The end month is widened to its last day so it can be compared
                                // with the quarter's end bound. For example, 09/2023 becomes
                                // 30/09/2023.
                                denngayInput = denngayInput.AddMonths(1);
                                denngayInput = denngayInput.AddDays(-1);
                                if (DateTime.Compare(tungayInput, quynh) < 0 || DateTime.Compare(denngayInput, quyc) > 0)
                                {
                                    // Báo lỗi
                                    frmMessage obj = new frmMessage("0365", "3", "1", "Thông báo");
                                    obj.ShowDialog();
                                    this.mskDenThang.Focus();
                                    boo = false;
                                    return boo;
                                }
                            }
                            else if (menuID != "A4" && menuID != "99" && menuID != "H6")
                            {
                                // For the remaining menus, the limit is 15 months and the start
                                // year must match mskYear. Menu A4 is excluded from these rules.
                                if (DateUtils.GetSoThang(mskTuThang.Text.Replace("/", ""), mskDenThang.Text.Replace("/", "")) + 1 > 15)
                                {
                                    // Báo lỗi
                                    frmMessage obj = new frmMessage("0335", "3", "1", "Thông báo");
                                    obj.ShowDialog();
                                    this.mskDenThang.Focus();
                                    boo = false;
                                    return boo;
                                }
                                string[] splitTuThang = mskTuThang.Text.Split('/');
                                if (splitTuThang.Length == 2)
                                {
                                    // The year match is enforced only when mskYear parses to a
                                    // positive number, so an empty year box skips it.
                                    if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 0)
                                        if (!splitTuThang[1].Equals(mskYear.Text))
                                        {
                                            // Báo lỗi
                                            frmMessage obj = new frmMessage("0336", "3", "1", "Thông báo");
                                            obj.ShowDialog();
                                            this.mskTuThang.Focus();
                                            boo = false;
                                            return boo;
                                        }
                                }
                            }
                        }
                    }

                    // Because each month is parsed as its first day, the current month passes.
                    // With today 15/03/2024, 03/2024 passes and 04/2024 fails.
                    if (tuNgay > DateTime.Today)
                    {
                        frmMessage obj = new frmMessage("0470", "3", "1", "Thông báo");
                        obj.ShowDialog();
                        this.mskTuThang.Focus();
                        boo = false;
                        return boo;
                    }

                    #endregion

                    #region check denNgay < now

                    // The same month-level comparison applies to the end month. Menus 28 and G5
                    // may end in a future month.
                    if (denNgay > DateTime.Today)
                    {
                        if (menuID != "28" && menuID != "G5")
                        {
                            frmMessage obj = new frmMessage("0471", "3", "1", "Thông báo");
                            obj.ShowDialog();
                            this.mskDenThang.Focus();
                            boo = false;
                            return boo;
                        }
                    }

                    #endregion

                }
                // Every rule passed, or none applied.
                return true;
            }
            catch (Exception err)
            {
                // Ghi nhật ký truy vết
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, err);
                return boo;
            }
        }

        /// <summary>
        /// Checks the single day/month/year entry when any of its panels is visible. It returns
        /// false at the first bad year, month or date.
        /// </summary>
        private bool CheckNgayThangNam()
        {
            bool boo = true;
            try
            {
                if (this.pnNgay.Visible | this.pnThang.Visible | this.pnNam.Visible)
                {
                    #region check min year
                    // Any year below 2000, including an empty or unparsable box passed with
                    // fallback 0, is rejected before the format checks.
                    if (ConvertHelpers.ConvertToInt(this.mskYear.Text, 0) < 2000)
                    {
                        // Báo lỗi    
                        frmMessage obj1 = new frmMessage("0067", "3", "3", "Thông báo");
                        obj1.ShowDialog();
                        this.mskYear.Focus();
                        return false;
                    }
                    #endregion

                    #region check valid date

                    // The month and year format checks run only on boxes that are visible and
                    // non-empty.
                    if (this.mskMonth.Text.Trim().Length > 0 && this.mskMonth.Visible)
                    {
                        if (!HTKKFormater.IsMonth(this.mskMonth.Text))
                        {
                            // Báo lỗi    
                            frmMessage obj1 = new frmMessage("0062", "3", "3", "Thông báo");
                            obj1.ShowDialog();
                            this.mskMonth.Focus();
                            return false;
                        }
                    }

                    if (this.mskYear.Text.Trim().Length > 0 && this.mskYear.Visible)
                    {
                        if (!HTKKFormater.IsYear(this.mskYear.Text))
                        {
                            // Báo lỗi    
                            frmMessage obj1 = new frmMessage("0062", "3", "3", "Thông báo");
                            obj1.ShowDialog();
                            this.mskYear.Focus();
                            return false;
                        }
                    }

                    // Hidden day or month panels default to "01", so a year-only entry of 2023 is
                    // checked as "01/01/2023".
                    string sNgay = "01";
                    string sThang = "01";
                    DateTime gOutPut;

                    if (this.pnNgay.Visible)
                        sNgay = this.mskDay.Text;

                    if (this.pnThang.Visible)
                        sThang = this.mskMonth.Text;

                    // Assembling the parts lets impossible combinations fail here, e.g. day 31
                    // with month 02.
                    gOutPut = HTKKFormater.ConvertToDateTime(sNgay + '/' + sThang + '/' + this.mskYear.Text, out boo);
                    // There is no early return here: the failed flag is left in boo and returned
                    // below after focusing the day box.
                    if (!boo)
                    {
                        // Báo lỗi
                        frmMessage obj = new frmMessage("0071", "3", "1", "Thông báo");
                        obj.ShowDialog();
                        this.mskDay.Focus();
                    }

                    #endregion
                }
                return boo;
            }
            catch (Exception err)
            {
                // Ghi nhật ký truy vết
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, err);
                return boo;
            }
        }

        #endregion
    }
}
