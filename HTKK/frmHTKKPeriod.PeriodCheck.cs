/*
 * Validates the period a user picked on this form and returns false once a rule fails, usually
 * after showing a message dialog and often moving focus to the offending box. It reads the period
 * fields from periodInfo and first runs three form-level range checks. It then branches on the
 * period type string and on the form field menuID, comparing against today's date and the masked
 * text boxes mskTuThang, mskDenThang, mskTuNgay and mskDenNgay. Failures inside the type branches
 * return at once. The shared checks after them only clear the flag, so later checks still run. A
 * final CheckHieuLuc lookup on the derived period date runs only if nothing failed; an exception
 * is logged and the flag returned as it stood.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using TAX.HTKK.Utilities.Core;

namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        /// <summary>
        /// Returns true only when every applicable rule passes. Besides the result, it can show
        /// several modal dialogs and move keyboard focus, so it is meant to run on the UI thread in
        /// response to user input. It reads menuID, chkTuQuyDenQuy and the masked boxes directly
        /// rather than from periodInfo, so their state at call time matters as much as the
        /// argument.
        /// </summary>
        private bool CheckPeriod(TAX.HTKK.Utilities.Entity.HTKKPeriodInfo periodInfo)
        {
            // Starts true so period types with no specific rules fall through as valid. The
            // branches set it false and return, while the shared checks near the end only set it
            // false, letting later checks add their own messages.
            bool valid = true;
            // Local copies of the period fields; thang can be replaced later for menuID "A4"
            // without touching periodInfo, whose own fields are re-read by the fixed-window checks
            // below.
            string ngay = periodInfo.Ngay;
            string thang = periodInfo.Thang;
            string quy = periodInfo.Quy;
            string nam = periodInfo.Nam;
            string kieuKy = periodInfo.KieuKy;

            // Representative date of the period as dd/MM/yyyy text, built differently per period
            // type and handed to CheckHieuLuc at the end. It stays empty for any type without its
            // own branch.
            string ngayKy = "";

            try
            {
                // Today at midnight, so comparisons against day-level dates ignore the time of
                // day.
                DateTime currentDate = System.DateTime.Today;

                // These three form-level checks run before any type-specific rule. When one
                // returns false the method stops without showing a dialog of its own.
                if (!CheckTuNgayDenNgay())
                {
                    return false;
                }

                if (!CheckTuThangDenThang())
                {
                    return false;
                }

                if (!CheckNgayThangNam())
                {
                    return false;
                }

                // Day period: the date built from nam, thang and ngay must not be later than
                // today. A day equal to today compares 0 and passes, while tomorrow compares
                // greater than 0 and is rejected. If any part converts to 0, the DateTime
                // constructor throws ArgumentOutOfRangeException, which the catch at the bottom
                // logs.
                if (kieuKy.Equals("D"))
                {
                    ngayKy = ngay + "/" + thang + "/" + nam;

                    if (DateTime.Compare(new DateTime(TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(nam, 0), TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(thang, 0), TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(ngay, 0)), currentDate) > 0)
                    {
                        TAX.HTKK.Utilities.Control.frmMessage msg = new TAX.HTKK.Utilities.Control.frmMessage("0223", "3", "3", "Thông báo");
                        msg.ShowDialog();
                        valid = false;
                        return valid;
                    }
                }

                else if (kieuKy.Equals("M"))
                {
                    // Month periods use the first day of the month as the representative date.
                    ngayKy = "01" + "/" + thang + "/" + nam;

                    // For menuIDs "99" and "H6" the future-month rule is skipped. Instead, the
                    // month or quarter range in mskTuThang and mskDenThang is validated according
                    // to periodInfo.KieuKyHoanThue.
                    if (menuID == "99" || menuID == "H6")
                    {
                        string kieuKyHoanThue = periodInfo.KieuKyHoanThue;
                        // Type "1": both boxes hold month/year text, and "01/" is prefixed so each
                        // parses as the first day of that month.
                        if (kieuKyHoanThue == "1")
                        {
                            // The out argument reports whether parsing succeeded, so valid is
                            // already false when this failure path returns it.
                            DateTime tuNgay = TAX.HTKK.Utilities.Core.HTKKFormater.ConvertToDateTime("01/" + mskTuThang.Text, out valid);
                            if (valid == false)
                            {
                                TAX.HTKK.Utilities.Control.frmMessage msg1 = new TAX.HTKK.Utilities.Control.frmMessage("0018", "3", "1", "Thông báo");
                                msg1.ShowDialog();
                                mskTuThang.Focus();
                                return valid;
                            }
                            DateTime denNgay = TAX.HTKK.Utilities.Core.HTKKFormater.ConvertToDateTime("01/" + mskDenThang.Text, out valid);
                            if (valid == false)
                            {
                                TAX.HTKK.Utilities.Control.frmMessage msg1 = new TAX.HTKK.Utilities.Control.frmMessage("0018", "3", "1", "Thông báo");
                                msg1.ShowDialog();
                                mskDenThang.Focus();
                                return valid;
                            }
                            // Equal start and end months pass; only a start later than the end is
                            // rejected.
                            if (tuNgay > denNgay)
                            {
                                TAX.HTKK.Utilities.Control.frmMessage msg1 = new TAX.HTKK.Utilities.Control.frmMessage("0097", "3", "1", "Thông báo");
                                msg1.ShowDialog();
                                mskDenThang.Focus();
                                valid = false;
                                return valid;
                            }
                            // For "H6" the end month may be at most the current month. For
                            // example, if the end box names next month, its first day is after
                            // toDate1 and the compare gives a negative result, so it is rejected.
                            if (menuID == "H6")
                            {
                                DateTime toDate1 = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                                if (DateTime.Compare(toDate1, denNgay) < 0)
                                {
                                    TAX.HTKK.Utilities.Control.frmMessage msg1 = new TAX.HTKK.Utilities.Control.frmMessage("0247", "3", "1", "Thông báo");
                                    msg1.ShowDialog();
                                    mskDenNgay.Focus();
                                    valid = false;
                                    return valid;
                                }
                            }
                        }
                        else if (kieuKyHoanThue == "4")
                        {
                            // Type "4": mskTuThang holds quarter/year text, and the part before
                            // the slash must be a quarter number from 1 to 4.
                            if (!(mskTuThang.Text.Split('/')[0].ConvertToInt(0) >= 1 && mskTuThang.Text.Split('/')[0].ConvertToInt(0) <= 4))
                            {
                                TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0018", "3", "3", "Thông báo");
                                frm.ShowDialog();
                                mskTuThang.Focus();
                                valid = false;
                                return valid;
                            }

                            // A one-digit quarter, a slash and a four-digit year make six
                            // characters, so shorter text is rejected before it is split for the
                            // year.
                            if (mskTuThang.Text.Length < 6)
                            {
                                TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0018", "3", "3", "Thông báo");
                                frm.ShowDialog();
                                mskTuThang.Focus();
                                valid = false;
                                return valid;
                            }

                            // Last date of the starting quarter, computed with day 1 and month 1
                            // as the start of the year. The first day of the end month may not
                            // fall before it.
                            DateTime ngayCuoiQuyTu = TAX.HTKK.Business.GeneralFunctions.GetNgayCuoiQuy(mskTuThang.Text.Split('/')[0].ConvertToInt(0), mskTuThang.Text.Split('/')[1].ConvertToInt(0), 1, 1);

                            // This parse reuses valid as its success flag, just like the type "1"
                            // parses above.
                            DateTime denNgay1 = TAX.HTKK.Utilities.Core.HTKKFormater.ConvertToDateTime("01/" + mskDenThang.Text, out valid);
                            if (valid == false)
                            {
                                TAX.HTKK.Utilities.Control.frmMessage msg1 = new TAX.HTKK.Utilities.Control.frmMessage("0018", "3", "1", "Thông báo");
                                msg1.ShowDialog();
                                mskDenThang.Focus();
                                return valid;
                            }
                            else if (DateTime.Compare(denNgay1, ngayCuoiQuyTu) < 0)
                            {
                                TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0589", "3", "3", "Thông báo");
                                frm.ShowDialog();
                                mskTuThang.Focus();
                                valid = false;
                                return valid;
                            }
                        }
                    }
                    else
                    {
                        // For all other menuIDs a month in the future is rejected. Under "A4" the
                        // month compared is taken from the end-month box instead of
                        // periodInfo.Thang, while the year still comes from nam.
                        if (menuID == "A4")
                        {
                            thang = mskDenThang.Text.Split('/')[0];
                        }

                        // The year is checked first and the month only when the year is the
                        // current one. For example, when today is in month 5, month 06 of the
                        // current year fails, 05 passes, and any month of an earlier year passes.
                        if (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(nam, 0) > currentDate.Year)
                        {
                            TAX.HTKK.Utilities.Control.frmMessage msg = new TAX.HTKK.Utilities.Control.frmMessage("0044", "3", "3", "Thông báo");
                            msg.ShowDialog();
                            valid = false;
                            return valid;
                        }
                        else if (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(nam, 0) == currentDate.Year)
                        {
                            if (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(thang, 0) > currentDate.Month)
                            {
                                TAX.HTKK.Utilities.Control.frmMessage msg = new TAX.HTKK.Utilities.Control.frmMessage("0044", "3", "3", "Thông báo");
                                msg.ShowDialog();
                                valid = false;
                                return valid;
                            }
                        }
                    }
                }


                else if (kieuKy.Equals("Q"))
                {
                    // Quarter periods: menuID "30" takes its representative date from
                    // periodInfo.TuNgay and rejects it if later than now. Every other menuID uses
                    // the first day of the quarter, with day 1 and month 1 as the year start.
                    if (menuID == "30")
                    {
                        ngayKy = periodInfo.TuNgay;
                        // The comparison is against DateTime.Now, including the time, so a TuNgay
                        // of today (midnight) is not treated as future.
                        if (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToDateTime(ngayKy, "dd/MM/yyyy") > System.DateTime.Now)
                        {
                            TAX.HTKK.Utilities.Control.frmMessage msg = new TAX.HTKK.Utilities.Control.frmMessage("0401", "3", "1", "Thông báo");
                            msg.ShowDialog();
                            valid = false;
                            return valid;
                        }
                    }
                    else
                        ngayKy = TAX.HTKK.Business.GeneralFunctions.GetNgayDauQuy(TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(quy, 0), TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(nam, 0), 1, 1).ToString("dd/MM/yyyy");

                    // Under a quarter period, menuID "13" is allowed only for years before a fixed
                    // cutoff. The "K" branch below applies the reverse rule for "13".
                    if (menuID.Equals("13"))
                    {
                        if (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(nam, 0) >= 2017)
                        {
                            TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0487", "3", "1", "Thông báo");
                            frm.ShowDialog();
                            valid = false;
                            return valid;
                        }
                    }

                    // For "65", && binds tighter than ||, so the test reads (fixed year and
                    // quarter below 3) or an earlier year. Quarter 3 of that fixed year is the
                    // first accepted. The "K" branch applies an opposite boundary for "65".
                    if (menuID.Equals("65"))
                    {
                        if (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(nam, 0) == 2014 && TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(quy, 0) < 3 || TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(nam, 0) < 2014)
                        {
                            TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0316", "3", "1", "Thông báo");
                            frm.ShowDialog();
                            valid = false;
                            return valid;
                        }

                        // A future year is rejected outright. In the current year, a quarter is
                        // rejected only when its first day is after today.
                        if (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(nam, 0) > DateTime.Today.Year)
                        {
                            TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0188", "3", "1", "Thông báo");
                            frm.ShowDialog();
                            valid = false;
                            return valid;
                        }
                        else if (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(nam, 0) == DateTime.Today.Year)
                        {
                            DateTime ngayBatDauKy = TAX.HTKK.Business.GeneralFunctions.GetNgayDauQuy(TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(quy, 0), TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(nam, 0), 1, 1);
                            if (DateTime.Compare(ngayBatDauKy, DateTime.Today) > 0)
                            {
                                TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0188", "3", "1", "Thông báo");
                                frm.ShowDialog();
                                valid = false;
                                return valid;
                            }
                        }
                    }
                    else if (!menuID.Equals("A1")
                            && !menuID.Equals("A4")
                            && !menuID.Equals("99")
                            && !menuID.Equals("H6")
                            && !menuID.Equals("A3")
                            && !menuID.Equals("46")
                            && !menuID.Equals("30")
                            && DateTime.Compare(TAX.HTKK.Business.GeneralFunctions.GetNgayDauQuy(TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(quy, 0), TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(nam, 0), 1, 1), currentDate) > 0)
                    {
                        // Reached for menuIDs other than "65" and the excluded list when the
                        // quarter's first day lies after today. For example, in month 5, quarter 3
                        // of the current year starts in month 7 and is rejected.
                        TAX.HTKK.Utilities.Control.frmMessage msg = new TAX.HTKK.Utilities.Control.frmMessage("0603", "3", "3", "Thông báo");
                        msg.ShowDialog();
                        valid = false;
                        return valid;
                    }

                    // For these menuIDs the quarter must be at or after the third quarter of a
                    // fixed year. The expression groups the same way as the "65" test above.
                    if (menuID.Equals("01") || menuID.Equals("02") || menuID.Equals("04") || menuID.Equals("71") || menuID.Equals("I5"))
                    {
                        if (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(nam, 0) == 2013 && TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(quy, 0) < 3 || TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(nam, 0) < 2013)
                        {
                            TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0272", "3", "3", "Thông báo");
                            frm.ShowDialog();
                            valid = false;
                            return valid;
                        }
                    }

                    // For "11" and "12" only quarters before the fourth quarter of a fixed year
                    // are accepted. Anything at or after it is rejected and focus goes to the
                    // quarter combo box.
                    if (menuID.Equals("11") || menuID.Equals("12"))
                    {
                        if ((TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(quy, 0) >= 4 && TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(nam, 0) == 2014) || TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(nam, 0) > 2014)
                        {
                            TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0341", "3", "3", "Thông báo");
                            frm.ShowDialog();
                            cbbQuy.Focus();
                            valid = false;
                            return valid;
                        }
                    }

                    // With both month boxes visible and the quarter-range box unchecked, the month
                    // range must lie inside the selected quarter for every menuID except "99" and
                    // "H6". Those two are validated by KieuKyHoanThue just below.
                    if (mskTuThang.Visible && mskDenThang.Visible)
                    {
                        if (!chkTuQuyDenQuy.Checked)
                        {
                            if (menuID == "99" || menuID == "H6")
                            {
                            }
                            else
                            {
                                DateTime ngayBatDauQuy = TAX.HTKK.Business.GeneralFunctions.GetNgayDauQuy(TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(quy, 0), TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(nam, 0), 1, 1);
                                DateTime ngayCuoiQuy = TAX.HTKK.Business.GeneralFunctions.GetNgayCuoiQuy(TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(quy, 0), TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(nam, 0), 1, 1);

                                DateTime tuThang = TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToDateTime("01/" + mskTuThang.Text, "dd/MM/yyyy");
                                DateTime denThang = TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToDateTime("01/" + mskDenThang.Text, "dd/MM/yyyy");
                                // Moves the end to the last day of its month: first of the month,
                                // plus one month, minus one day. This handles 28, 29, 30 or 31
                                // days; for example, the end box for February becomes the first of
                                // March and then the last day of February.
                                denThang = denThang.AddMonths(1);
                                denThang = denThang.AddDays(-1);

                                // The range is rejected if it starts before the quarter's first
                                // day or ends after the quarter's last day. For quarter 2, months
                                // 04 to 06 pass, while 03 to 05 fail the first comparison.
                                if (DateTime.Compare(ngayBatDauQuy, tuThang) > 0 || DateTime.Compare(ngayCuoiQuy, denThang) < 0)
                                {
                                    TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0365", "3", "3", "Thông báo");
                                    frm.ShowDialog();
                                    mskTuThang.Focus();
                                    valid = false;
                                    return valid;
                                }
                            }
                        }

                        // For "99" and "H6", type "2" treats both boxes as quarter/year. It checks
                        // quarter numbers, text length, that the end quarter is not before the
                        // start quarter, and that the end quarter is not after the current one.
                        if (menuID == "99" || menuID == "H6")
                        {
                            string kieuKyHoanThue = periodInfo.KieuKyHoanThue;
                            if (kieuKyHoanThue == "2")
                            {
                                if (!(mskTuThang.Text.Split('/')[0].ConvertToInt(0) >= 1 && mskTuThang.Text.Split('/')[0].ConvertToInt(0) <= 4 && mskDenThang.Text.Split('/')[0].ConvertToInt(0) >= 1 && mskDenThang.Text.Split('/')[0].ConvertToInt(0) <= 4))
                                {
                                    TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0018", "3", "3", "Thông báo");
                                    frm.ShowDialog();
                                    mskTuThang.Focus();
                                    valid = false;
                                    return valid;
                                }

                                if (mskTuThang.Text.Length < 6 || mskDenThang.Text.Length < 6)
                                {
                                    TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0018", "3", "3", "Thông báo");
                                    frm.ShowDialog();
                                    mskTuThang.Focus();
                                    valid = false;
                                    return valid;
                                }

                                DateTime ngayBatDauQuyTu = TAX.HTKK.Business.GeneralFunctions.GetNgayDauQuy(mskTuThang.Text.Split('/')[0].ConvertToInt(0), mskTuThang.Text.Split('/')[1].ConvertToInt(0), 1, 1);
                                DateTime ngayBatDauQuyDenNgay = TAX.HTKK.Business.GeneralFunctions.GetNgayDauQuy(mskDenThang.Text.Split('/')[0].ConvertToInt(0), mskDenThang.Text.Split('/')[1].ConvertToInt(0), 1, 1);
                                if (mskTuThang.Text.Split('/')[0].ConvertToInt(0) > 4 || mskDenThang.Text.Split('/')[0].ConvertToInt(0) > 4)
                                {
                                    TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0018", "3", "3", "Thông báo");
                                    frm.ShowDialog();
                                    mskTuThang.Focus();
                                    valid = false;
                                    return valid;
                                }

                                // Comparison is by each quarter's first day, so the same quarter
                                // in both boxes passes.
                                if (DateTime.Compare(ngayBatDauQuyDenNgay, ngayBatDauQuyTu) < 0)
                                {
                                    TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0463", "3", "3", "Thông báo");
                                    frm.ShowDialog();
                                    mskTuThang.Focus();
                                    valid = false;
                                    return valid;
                                }

                                // Maps the calendar month to a quarter: months 1 to 3 give 1, 4 to
                                // 6 give 2, 7 to 9 give 3, and 10 to 12 give 4. For example, month
                                // 8 gives 3. The current quarter itself is accepted as the end;
                                // only a later one fails.
                                int quyHienTai = DateTime.Now.Month < 4 ? 1 : DateTime.Now.Month < 7 ? 2 : DateTime.Now.Month < 10 ? 3 : 4;
                                DateTime ngayBatDauQuyHienTai = TAX.HTKK.Business.GeneralFunctions.GetNgayDauQuy(quyHienTai, DateTime.Now.Year, 1, 1);
                                if (DateTime.Compare(ngayBatDauQuyHienTai, ngayBatDauQuyDenNgay) < 0)
                                {
                                    TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0464", "3", "3", "Thông báo");
                                    frm.ShowDialog();
                                    mskDenThang.Focus();
                                    valid = false;
                                    return valid;
                                }
                            }
                            else if (kieuKyHoanThue == "3")
                            {
                                if (!(mskDenThang.Text.Split('/')[0].ConvertToInt(0) >= 1 && mskDenThang.Text.Split('/')[0].ConvertToInt(0) <= 4))
                                {
                                    TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0018", "3", "3", "Thông báo");
                                    frm.ShowDialog();
                                    mskTuThang.Focus();
                                    valid = false;
                                    return valid;
                                }

                                if (mskDenThang.Text.Length < 6)
                                {
                                    TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0018", "3", "3", "Thông báo");
                                    frm.ShowDialog();
                                    mskTuThang.Focus();
                                    valid = false;
                                    return valid;
                                }

                                DateTime ngayCuoiQuyDenNgay = TAX.HTKK.Business.GeneralFunctions.GetNgayCuoiQuy(mskDenThang.Text.Split('/')[0].ConvertToInt(0), mskDenThang.Text.Split('/')[1].ConvertToInt(0), 1, 1);
                                DateTime ngayBatDauQuyTu = TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToDateTime("01/" + mskTuThang.Text, "dd/MM/yyyy");
                                // Rejected when the end quarter's last day falls before the first
                                // day of the start month. A start month inside the end quarter
                                // passes.
                                if (DateTime.Compare(ngayCuoiQuyDenNgay, ngayBatDauQuyTu) < 0)
                                {
                                    TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0588", "3", "3", "Thông báo");
                                    frm.ShowDialog();
                                    mskTuThang.Focus();
                                    valid = false;
                                    return valid;
                                }
                            }
                        }
                    }

                    // When the quarter-range box is checked, the same quarter/year rules as type
                    // "2" apply to every menuID, not only "99" and "H6". These are: quarters 1 to
                    // 4, six-character text, end not before start, and end not after the current
                    // quarter.
                    if (mskTuThang.Visible && mskDenThang.Visible)
                    {
                        if (chkTuQuyDenQuy.Checked)
                        {
                            if (!(mskTuThang.Text.Split('/')[0].ConvertToInt(0) >= 1 && mskTuThang.Text.Split('/')[0].ConvertToInt(0) <= 4 && mskDenThang.Text.Split('/')[0].ConvertToInt(0) >= 1 && mskDenThang.Text.Split('/')[0].ConvertToInt(0) <= 4))
                            {
                                TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0018", "3", "3", "Thông báo");
                                frm.ShowDialog();
                                mskTuThang.Focus();
                                valid = false;
                                return valid;
                            }

                            if (mskTuThang.Text.Length < 6 || mskDenThang.Text.Length < 6)
                            {
                                TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0018", "3", "3", "Thông báo");
                                frm.ShowDialog();
                                mskTuThang.Focus();
                                valid = false;
                                return valid;
                            }

                            DateTime ngayBatDauQuyTu = TAX.HTKK.Business.GeneralFunctions.GetNgayDauQuy(mskTuThang.Text.Split('/')[0].ConvertToInt(0), mskTuThang.Text.Split('/')[1].ConvertToInt(0), 1, 1);
                            DateTime ngayBatDauQuyDenNgay = TAX.HTKK.Business.GeneralFunctions.GetNgayDauQuy(mskDenThang.Text.Split('/')[0].ConvertToInt(0), mskDenThang.Text.Split('/')[1].ConvertToInt(0), 1, 1);

                            if (!(mskTuThang.Text.Split('/')[0].ConvertToInt(0) <= 4 && mskDenThang.Text.Split('/')[0].ConvertToInt(0) <= 4))
                            {
                                TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0018", "3", "3", "Thông báo");
                                frm.ShowDialog();
                                mskTuThang.Focus();
                                valid = false;
                                return valid;
                            }

                            if (DateTime.Compare(ngayBatDauQuyDenNgay, ngayBatDauQuyTu) < 0)
                            {
                                TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0463", "3", "3", "Thông báo");
                                frm.ShowDialog();
                                mskTuThang.Focus();
                                valid = false;
                                return valid;
                            }

                            int quyHienTai = DateTime.Now.Month < 4 ? 1 : DateTime.Now.Month < 7 ? 2 : DateTime.Now.Month < 10 ? 3 : 4;
                            DateTime ngayBatDauQuyHienTai = TAX.HTKK.Business.GeneralFunctions.GetNgayDauQuy(quyHienTai, DateTime.Now.Year, 1, 1);
                            if (DateTime.Compare(ngayBatDauQuyHienTai, ngayBatDauQuyDenNgay) < 0)
                            {
                                TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0464", "3", "3", "Thông báo");
                                frm.ShowDialog();
                                mskDenThang.Focus();
                                valid = false;
                                return valid;
                            }
                        }
                    }

                    // When the day-range boxes are visible, the listed menuIDs get a day range
                    // checked against a quarter that follows the taxpayer's fiscal year. The test
                    // is a substring search over the comma-joined text rather than a list lookup.
                    if (mskTuNgay.Visible && mskDenNgay.Visible)
                    {
                        if ("A1,H1,A3,H3,A8,H8,A9,H9,B5".Contains(menuID))
                        {
                            // The fiscal year start comes from the header settings as day/month
                            // text, defaulting to "01/01" when empty. Its day and month are passed
                            // to the quarter helpers in place of the fixed 1 and 1 used elsewhere.
                            string ngayBatDauNamTaiChinh = string.IsNullOrEmpty(WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh) ? "01/01" : WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh;
                            int ngayBBatDauNamTC = ngayBatDauNamTaiChinh.Split('/')[0].ConvertToInt(0);
                            int thangBDNamTC = ngayBatDauNamTaiChinh.Split('/')[1].ConvertToInt(0);

                            DateTime ngayBatDauQuyTu = TAX.HTKK.Business.GeneralFunctions.GetNgayDauQuy(quy.ConvertToInt(0), nam.ConvertToInt(0), ngayBBatDauNamTC, thangBDNamTC);
                            DateTime ngayBatDauQuyDenNgay = TAX.HTKK.Business.GeneralFunctions.GetNgayCuoiQuy(quy.ConvertToInt(0), nam.ConvertToInt(0), ngayBBatDauNamTC, thangBDNamTC);

                            DateTime tuNgay = TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToDateTime(mskTuNgay.Text, "dd/MM/yyyy");
                            DateTime denNgay = TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToDateTime(mskDenNgay.Text, "dd/MM/yyyy");
                            // The day range must lie within the fiscal quarter, and its start must
                            // not be after the current moment.
                            if (DateTime.Compare(ngayBatDauQuyTu, tuNgay) > 0 || DateTime.Compare(ngayBatDauQuyDenNgay, denNgay) < 0)
                            {
                                TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0453", "3", "3", "Thông báo");
                                frm.ShowDialog();
                                valid = false;
                                return valid;
                            }

                            if (DateTime.Compare(DateTime.Now, tuNgay) < 0)
                            {
                                TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0401", "3", "3", "Thông báo");
                                frm.ShowDialog();
                                valid = false;
                                return valid;
                            }

                            // The overlap check reads the DataFile attribute of the first
                            // grandchild of the menu XML node. If either level has no children, or
                            // the attribute is missing or empty, the check is skipped.
                            System.Xml.XmlNode xmlParentNode = WinSettings.xmlMenuNode.HasChildNodes
                                                               ? WinSettings.xmlMenuNode.ChildNodes[0]
                                                               : null;

                            System.Xml.XmlNode xmlNode = xmlParentNode != null && xmlParentNode.HasChildNodes
                                                         ? xmlParentNode.ChildNodes[0]
                                                         : null;

                            if (xmlNode != null)
                            {
                                string DataFiles = xmlNode.Attributes["DataFile"] != null ? xmlNode.Attributes["DataFile"].Value : "";

                                if (!TAX.HTKK.Utilities.Core.HTKKFormater.isNullString(DataFiles))
                                {
                                    // Existing saved files are looked up in a per-taxpayer folder:
                                    // the data-file root joined with the tax code from the header
                                    // settings. A missing or empty folder skips the check.
                                    string duongDanChungTu = TAX.HTKK.Utilities.Core.HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;
                                    System.IO.DirectoryInfo dirChungTu = new System.IO.DirectoryInfo(duongDanChungTu);
                                    if (dirChungTu.Exists)
                                    {
                                        System.IO.FileInfo[] listChungTuInfos = dirChungTu.GetFiles();
                                        if (listChungTuInfos.Length > 0)
                                        {
                                            foreach (System.IO.FileInfo chungtu in listChungTuInfos)
                                            {
                                                if (chungtu.Name.Contains(DataFiles))
                                                {
                                                    // Strips the DataFile prefix with its underscore,
                                                    // then the underscore, version text without dots,
                                                    // and ".xml" suffix. For DataFile X and version text
                                                    // V, a file named X_p_f_t_V.xml leaves p_f_t.
                                                    // Splitting that on '_' gives f and t as the saved
                                                    // from and to dates.
                                                    string dateChungTu = chungtu.Name.Replace(DataFiles + "_", "").Replace("_" + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "") + ".xml", "");
                                                    // Names leaving fewer than two underscores cannot
                                                    // supply both dates and are skipped.
                                                    if (dateChungTu.Count<char>(f => f == '_') < 2)
                                                        continue;
                                                    else
                                                    {
                                                        string[] datesChungTu = dateChungTu.Split('_');

                                                        DateTime fromDateChungTu = TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToDateTime(TAX.HTKK.Utilities.Core.HTKKFormater.FormatStringToDate(datesChungTu[1]), "dd/MM/yyyy");
                                                        DateTime toDateChungTu = TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToDateTime(TAX.HTKK.Utilities.Core.HTKKFormater.FormatStringToDate(datesChungTu[2]), "dd/MM/yyyy");

                                                        // Rejected when a saved file's from-date or to-date
                                                        // falls strictly inside the new range. For example,
                                                        // a new range from the 1st to the 31st of a month
                                                        // clashes with a saved file dated the 10th to the
                                                        // 20th, because 10 lies between 1 and 31.
                                                        if ((DateTime.Compare(fromDateChungTu, tuNgay) > 0 && DateTime.Compare(denNgay, fromDateChungTu) > 0) ||
                                                            (DateTime.Compare(toDateChungTu, tuNgay) > 0 && DateTime.Compare(denNgay, toDateChungTu) > 0))
                                                        {
                                                            TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0344", "3", "3", "Thông báo");
                                                            frm.ShowDialog();
                                                            valid = false;
                                                            return valid;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                else if (kieuKy.Equals("Y"))
                {
                    // Year periods use the last day of December as the representative date.
                    ngayKy = "31" + "/" + "12" + "/" + nam;

                    // A future year is rejected except for menuIDs "46", "63" and "K4".
                    if (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(nam, 0) > currentDate.Year && !menuID.Equals("46") && menuID != "63" && menuID != "K4")
                    {
                        TAX.HTKK.Utilities.Control.frmMessage msg = new TAX.HTKK.Utilities.Control.frmMessage("0063", "3", "3", "Thông báo");
                        msg.ShowDialog();
                        valid = false;
                        return valid;
                    }

                    // For "63" and "L1", when dicVar has any entries both keys are read directly.
                    // If the flag "CoSoMoiThanhLap" is true, nam must equal the year of
                    // "NgayThanhLap".
                    if (menuID == "63" || menuID == "L1")
                    {
                        bool hiddenFisical = false;
                        string dateFishical = "";
                        if (periodInfo.dicVar.Count > 0)
                        {
                            hiddenFisical = Convert.ToBoolean(periodInfo.dicVar["CoSoMoiThanhLap"]);
                            dateFishical = (string)periodInfo.dicVar["NgayThanhLap"];
                            if (hiddenFisical && nam.Equals(TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToDateTime(dateFishical, "dd/MM/yyyy").ToString("yyyy")) == false)
                            {
                                TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0443", "3", "3", "Thông báo");
                                frm.ShowDialog();
                                valid = false;
                                return valid;
                            }
                        }
                    }

                    if (menuID == "63")
                    {
                        // For "63", years before a fixed cutoff are rejected. The test reads
                        // periodInfo.Nam directly rather than the local copy.
                        if (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(periodInfo.Nam, 0) < 2017)
                        {
                            TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0461", "3", "3", "Thông báo");
                            frm.ShowDialog();
                            valid = false;
                            return valid;
                        }
                    }
                }

                else if (kieuKy.Equals("D_D"))
                {
                    // Date-range periods have no checks of their own here; only the representative
                    // date is taken from periodInfo.TuNgay.
                    ngayKy = periodInfo.TuNgay;
                }

                else if (kieuKy.Equals("K"))
                {
                    // A quy value of 2 or more selects the first of June as the representative
                    // date; anything else selects the first of January.
                    if (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(quy, 0) >= 2)
                        ngayKy = "01" + "/" + "06" + "/" + nam;
                    else
                        ngayKy = "01" + "/" + "01" + "/" + nam;

                    // Under "K", "13" is accepted only from a fixed year onward, the reverse of
                    // its rule under quarter periods. A future year is rejected.
                    if (menuID.Equals("13"))
                    {
                        if (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(nam, 0) < 2017)
                        {
                            TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0488", "3", "3", "Thông báo");
                            frm.ShowDialog();
                            cbbQuy.Focus();
                            valid = false;
                            return valid;
                        }

                        if (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(nam, 0) > DateTime.Today.Year)
                        {
                            TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0188", "3", "1", "Thông báo");
                            frm.ShowDialog();
                            valid = false;
                            return valid;
                        }
                        else if (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(nam, 0) == DateTime.Today.Year)
                        {
                            if (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(quy, 0) == 1 && 1 > DateTime.Today.Month)
                            {
                                TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0188", "3", "1", "Thông báo");
                                frm.ShowDialog();
                                valid = false;
                                return valid;
                            }
                            // In the current year, quy 2 is rejected before month 7. For example,
                            // in month 6 it fails, and from month 7 it passes.
                            if (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(quy, 0) == 2 && 7 > DateTime.Today.Month)
                            {
                                TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0188", "3", "1", "Thông báo");
                                frm.ShowDialog();
                                valid = false;
                                return valid;
                            }
                        }
                    }

                    // For "65", from the second part of a fixed year onward is rejected, and the
                    // same future-year and current-year rules as "13" follow.
                    if (menuID.Equals("65"))
                    {
                        if ((TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(nam, 0) > 2014) || (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(nam, 0) == 2014 && TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(quy, 0) >= 2))
                        {
                            TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0315", "3", "3", "Thông báo");
                            frm.ShowDialog();
                            cbbQuy.Focus();
                            valid = false;
                            return valid;
                        }

                        if (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(nam, 0) > DateTime.Today.Year)
                        {
                            TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0188", "3", "1", "Thông báo");
                            frm.ShowDialog();
                            valid = false;
                            return valid;
                        }
                        else if (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(nam, 0) == DateTime.Today.Year)
                        {
                            if (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(quy, 0) == 1 && 1 > DateTime.Today.Month)
                            {
                                TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0188", "3", "1", "Thông báo");
                                frm.ShowDialog();
                                valid = false;
                                return valid;
                            }
                            if (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(quy, 0) == 2 && 7 > DateTime.Today.Month)
                            {
                                TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0188", "3", "1", "Thông báo");
                                frm.ShowDialog();
                                valid = false;
                                return valid;
                            }
                        }
                    }
                }

                else
                {
                    // Any other period type has no type-specific rule, and the representative date
                    // stays empty.
                    valid = true;
                }

                // Each shared check below runs for every period type that got this far and only
                // clears valid without returning. An earlier failure therefore does not stop later
                // checks from running.
                if (!CheckPeriodBctc(periodInfo, axfpsPhuLuc))
                {
                    valid = false;
                }

                if (!CheckHLToKhaiDKTT36(periodInfo))
                {
                    valid = false;
                }

                if (!CheckHLToKhaiDKTT61(periodInfo))
                {
                    valid = false;
                }

                if (!CheckPeriodTncn(periodInfo))
                {
                    valid = false;
                }

                if (!CheckHLToKhaiTT80(periodInfo))
                {
                    valid = false;
                }

                // For "N5", "H5" and "O7", the day built from periodInfo's day, month and year
                // must fall within a fixed window for that menuID. Both ends are inclusive, since
                // only dates after the end or before the start are rejected.
                if (menuID == "N5")
                {
                    string namNo = periodInfo.Nam;
                    string thangNo = periodInfo.Thang;
                    string ngayNo = periodInfo.Ngay;

                    DateTime tuNgay = TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToDateTime("01/01/2022", "dd/MM/yyyy");
                    DateTime denNgay = TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToDateTime("30/09/2022", "dd/MM/yyyy");
                    DateTime checkDate = TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToDateTime(ngayNo + "/" + thangNo + "/" + namNo, "dd/MM/yyyy");
                    if (checkDate > denNgay || checkDate < tuNgay)
                    {
                        TAX.HTKK.Utilities.Control.frmMessage msg = new TAX.HTKK.Utilities.Control.frmMessage("0622", "3", "3", "Thông báo");
                        msg.ShowDialog();
                        valid = false;
                    }
                }

                if (menuID == "H5")
                {
                    string namNo = periodInfo.Nam;
                    string thangNo = periodInfo.Thang;
                    string ngayNo = periodInfo.Ngay;

                    DateTime tuNgay = TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToDateTime("14/04/2023", "dd/MM/yyyy");
                    DateTime denNgay = TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToDateTime("30/09/2023", "dd/MM/yyyy");
                    DateTime checkDate = TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToDateTime(ngayNo + "/" + thangNo + "/" + namNo, "dd/MM/yyyy");
                    if (checkDate > denNgay || checkDate < tuNgay)
                    {
                        TAX.HTKK.Utilities.Control.frmMessage msg = new TAX.HTKK.Utilities.Control.frmMessage("0634", "3", "3", "Thông báo");
                        msg.ShowDialog();
                        valid = false;
                    }
                }

                if (menuID == "O7")
                {
                    string namNo = periodInfo.Nam;
                    string thangNo = periodInfo.Thang;
                    string ngayNo = periodInfo.Ngay;

                    DateTime tuNgay = TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToDateTime("17/06/2024", "dd/MM/yyyy");
                    DateTime denNgay = TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToDateTime("30/09/2024", "dd/MM/yyyy");
                    DateTime checkDate = TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToDateTime(ngayNo + "/" + thangNo + "/" + namNo, "dd/MM/yyyy");
                    if (checkDate > denNgay || checkDate < tuNgay)
                    {
                        TAX.HTKK.Utilities.Control.frmMessage msg = new TAX.HTKK.Utilities.Control.frmMessage("0646", "3", "3", "Thông báo");
                        msg.ShowDialog();
                        valid = false;
                    }
                }

                // Runs only when nothing has failed so far, so this message is never added on top
                // of earlier ones. A non-empty result from CheckHieuLuc counts as a failure, and
                // it is called twice, once to test and once to build the text.
                if (!TAX.HTKK.Utilities.Core.HTKKFormater.isNullString(CheckHieuLuc(ngayKy)) && valid == true)
                {
                    // The message text is read from the shared message XML by its ID, and the
                    // CheckHieuLuc result is appended to it.
                    string message = WinSettings.XmlMessage.SelectNodes("/Message/Infor[@ID='0441']")[0].Attributes["Msg"].Value;
                    TAX.HTKK.Utilities.Control.frmMessage msg = new TAX.HTKK.Utilities.Control.frmMessage("", message + " " + CheckHieuLuc(ngayKy), "3", "3", "Thông báo");
                    msg.ShowDialog();
                    valid = false;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged under this method's name with no dialog. The method then
                // returns valid as it stood when the exception was thrown.
                TAX.HTKK.Utilities.Core.HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            return valid;
        }
    }
}
