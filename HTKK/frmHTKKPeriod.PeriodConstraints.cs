/*
 * Checks the tax period chosen on the period form against rules that depend on the declaration's
 * menu code. At the first rule broken it shows a numbered frmMessage dialog and returns false.
 * Each method reads its inputs as strings from an HTKKPeriodInfo: year, month, day, quarter,
 * period kind and from/to dates. It then runs independent blocks keyed on the menu code, so one
 * code can fall under several blocks in turn. Any exception is logged through HTKKFile.Log, and
 * the method then returns true, because flag is only set false just before an early return.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using TAX.HTKK.ComputeHash;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Business;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Entity;
namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {

        #region Form event



        /// <summary>
        /// Validates a period against the form's startDate field, the fiscal-year start held in
        /// WinSettings and the from/to range. If every rule for the menu code passes, the result is
        /// left to WinDoWorkEvent.CheckChonPlBctc with the given spread grid.
        /// </summary>
        private bool CheckPeriodBctc(HTKKPeriodInfo periodInfo, FpSpread winFpSpread)
        {
            // Starts true and is only turned false immediately before an early return, so reaching
            // the end means no rule here rejected the period.
            bool flag = true;
            try
            {

                string sNam = periodInfo.Nam;
                string sFromDay = periodInfo.TuNgay;
                // The from and to dates are split on '/' and element 2 is read as the year, so
                // they are expected in day/month/year order. A string with fewer than three parts
                // throws, and the catch below handles it.
                string[] arrFromDay = sFromDay.Split('/');
                string sToDay = periodInfo.DenNgay;
                string[] arrToDay = sToDay.Split('/');
                string sMenuID = periodInfo.menuID;
                string sStartDay = startDate;
                string sStartYear = WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh;
                // The fiscal-year start setting is split on '/'. With exactly two parts, the first
                // is taken as the month and the second as the day.
                string[] arr = sStartYear.Split('/');
                int iNgayBatDauNamTaiChinh;
                int iThangBatDauNamTaiChinh;

                if (arr.Length == 2)
                {
                    iThangBatDauNamTaiChinh = ConvertHelpers.ConvertToInt(arr[0]);
                    iNgayBatDauNamTaiChinh = ConvertHelpers.ConvertToInt(arr[1]);
                }
                else
                {
                    // Any other shape of the setting, including an empty string, falls back to day
                    // 1 of month 1.
                    iNgayBatDauNamTaiChinh = 1;
                    iThangBatDauNamTaiChinh = 1;
                }
                // Reference date for the new-company check, computed by
                // GeneralFunctions.NgayCuoiNamTaiChinh from the declared year and the fiscal-year
                // day and month worked out above.
                DateTime dCheckStartDate = GeneralFunctions.NgayCuoiNamTaiChinh(ConvertHelpers.ConvertToInt(sNam), iNgayBatDauNamTaiChinh, iThangBatDauNamTaiChinh);
                // Runs for the menu codes 78 and 58, matched by substring against "78,58".
                if ("78,58".Contains(sMenuID))
                {
                    #region kiểm tra kỳ tờ khai doanh nghiệp mới thành lập
                    // Rejects with message 0431 when the start date in startDate falls after the
                    // reference date for the declared year.
                    if (ConvertHelpers.ConvertToDateTime(sStartDay) > dCheckStartDate)
                    {
                        TAX.HTKK.Utilities.Control.frmMessage ms = new TAX.HTKK.Utilities.Control.frmMessage("0431", "3", "3");
                        ms.ShowDialog();
                        flag = false;
                        return flag;
                    }
                    #endregion
                    #region kiểm tra kỳ tờ khai quyết toán thuế TNDN hoặc giải thể
                    // The declared year must lie between the from-date year and the to-date year,
                    // both inclusive. For example, year 2021 with a range 01/10/2020 to 31/12/2021
                    // passes, and 2022 does not.
                    if (ConvertHelpers.ConvertToInt(sNam) < ConvertHelpers.ConvertToInt(arrFromDay[2]) || ConvertHelpers.ConvertToInt(sNam) > ConvertHelpers.ConvertToInt(arrToDay[2]))
                    {
                        TAX.HTKK.Utilities.Control.frmMessage ms = new TAX.HTKK.Utilities.Control.frmMessage("0396", "3", "3");
                        ms.ShowDialog();
                        flag = false;
                        return flag;
                    }
                    // The operating-status field must be exactly "LT" or "KL". Any other value,
                    // including an empty string, is rejected with 0397.
                    if (!periodInfo.DoanhNghiepHoatDongLienTuc.Equals("LT") && !periodInfo.DoanhNghiepHoatDongLienTuc.Equals("KL"))
                    {
                        TAX.HTKK.Utilities.Control.frmMessage ms = new TAX.HTKK.Utilities.Control.frmMessage("0397", "3", "3");
                        ms.ShowDialog();
                        flag = false;
                        return flag;
                    }
                    // Inclusive month count of the range. For 01/10/2020 to 31/12/2021 the result
                    // is (2021-2020)*12 + 12 - 10 + 1 = 15.
                    var monthDiff = ((ConvertHelpers.ConvertToDateTime(sToDay).Year - ConvertHelpers.ConvertToDateTime(sFromDay).Year) * 12) + ConvertHelpers.ConvertToDateTime(sToDay).Month - ConvertHelpers.ConvertToDateTime(sFromDay).Month + 1;
                    // Only a range of 13 to 15 months can fail here, and only if it starts in
                    // October. Such a range must then be declared for the start year plus one.
                    // With the example above, the year must be 2021, otherwise 0476 is shown. A
                    // long range starting in any other month passes this test.
                    if (monthDiff > 12 && monthDiff <= 15 ? ConvertHelpers.ConvertToDateTime(sFromDay).Month != 10 ? false : ConvertHelpers.ConvertToInt(sNam) != (ConvertHelpers.ConvertToDateTime(sFromDay).Year + 1) : false)
                    {
                        TAX.HTKK.Utilities.Control.frmMessage ms = new TAX.HTKK.Utilities.Control.frmMessage("0476", "3", "3");
                        ms.ShowDialog();
                        flag = false;
                        return flag;
                    }
                    // A range of 12 months or fewer must be declared for the year in which it
                    // starts, otherwise 0477 is shown.
                    if (monthDiff <= 12 && ConvertHelpers.ConvertToInt(sNam) != ConvertHelpers.ConvertToDateTime(sFromDay).Year)
                    {
                        TAX.HTKK.Utilities.Control.frmMessage ms = new TAX.HTKK.Utilities.Control.frmMessage("0477", "3", "3");
                        ms.ShowDialog();
                        flag = false;
                        return flag;
                    }
                    #endregion kiểm tra kỳ tờ khai quyết toán thuế TNDN hoặc giải thể
                }
                #region kiểm tra kỳ tờ khai sử dụng hóa đơn
                // Invoice-use codes C1 to C5, matched by substring. These codes are also in the
                // list of the next block, so they go through both checks in this order.
                if ("C1,C2,C3,C4,C5".Contains(sMenuID))
                {
                    // The period may not begin before the start date held in startDate.
                    if (ConvertHelpers.ConvertToDateTime(sStartDay).CompareTo(ConvertHelpers.ConvertToDateTime(sFromDay)) > 0)
                    {
                        // Reads the text of message 0441 from the XmlMessage document by XPath and
                        // appends the start date. The dialog then uses the text-taking frmMessage
                        // constructor with an empty ID.
                        string sThongBao = (WinSettings.XmlMessage.SelectNodes("/Message/Infor[@ID='0441']"))[0].Attributes["Msg"].Value;
                        TAX.HTKK.Utilities.Control.frmMessage ms = new TAX.HTKK.Utilities.Control.frmMessage("", sThongBao + " " + sStartDay, "3", "3");
                        ms.ShowDialog();
                        flag = false;
                        return flag;
                    }
                }
                #endregion kiểm tra kỳ tờ khai sử dụng hóa đơn

                #region kiểm tra kỳ tờ khai quyết toán thuế TNCN
                // Repeats the year-in-range and month-count rules of the 78/58 block for this list
                // of codes, without the status and start-date checks.
                if ("53,54,B3,B4,A2,A5,A6,A7,C1,C2,C3,C4,C5".Contains(sMenuID))
                {
                    if (ConvertHelpers.ConvertToInt(sNam) < ConvertHelpers.ConvertToInt(arrFromDay[2]) || ConvertHelpers.ConvertToInt(sNam) > ConvertHelpers.ConvertToInt(arrToDay[2]))
                    {
                        TAX.HTKK.Utilities.Control.frmMessage ms = new TAX.HTKK.Utilities.Control.frmMessage("0396", "3", "3");
                        ms.ShowDialog();
                        flag = false;
                        return flag;
                    }
                    var monthDiff = ((ConvertHelpers.ConvertToDateTime(sToDay).Year - ConvertHelpers.ConvertToDateTime(sFromDay).Year) * 12) + ConvertHelpers.ConvertToDateTime(sToDay).Month - ConvertHelpers.ConvertToDateTime(sFromDay).Month + 1;
                    if (monthDiff > 12 && monthDiff <= 15 ? ConvertHelpers.ConvertToDateTime(sFromDay).Month != 10 ? false : ConvertHelpers.ConvertToInt(sNam) != (ConvertHelpers.ConvertToDateTime(sFromDay).Year + 1) : false)
                    {
                        TAX.HTKK.Utilities.Control.frmMessage ms = new TAX.HTKK.Utilities.Control.frmMessage("0476", "3", "3");
                        ms.ShowDialog();
                        flag = false;
                        return flag;
                    }

                    if (monthDiff <= 12 && ConvertHelpers.ConvertToInt(sNam) != ConvertHelpers.ConvertToDateTime(sFromDay).Year)
                    {
                        TAX.HTKK.Utilities.Control.frmMessage ms = new TAX.HTKK.Utilities.Control.frmMessage("0477", "3", "3");
                        ms.ShowDialog();
                        flag = false;
                        return flag;
                    }
                }
                #endregion kiểm tra kỳ tờ khai quyết toán thuế TNCN

                #region kiểm tra năm của tờ khai sổ kế toán CNKD
                if (sMenuID.Equals("69"))
                {
                    // Code 69 is only accepted for years before 2015. A year of 2015 or later
                    // shows 0358.
                    if (!(ConvertHelpers.ConvertToInt(sNam) < 2015))
                    {
                        TAX.HTKK.Utilities.Control.frmMessage ms = new TAX.HTKK.Utilities.Control.frmMessage("0358", "3", "3");
                        ms.ShowDialog();
                        flag = false;
                        return flag;
                    }
                }
                #endregion kiểm tra năm của tờ khai sổ kế toán CNKD
                #region kiểm tra năm của tờ khai sổ kế toán, bảng kê, hóa đơn, chứng từ hàng hóa
                if (sMenuID.Equals("22"))
                {
                    // Code 22 is only accepted for years before 2016.
                    if (!(ConvertHelpers.ConvertToInt(sNam) < 2016))
                    {
                        TAX.HTKK.Utilities.Control.frmMessage ms = new TAX.HTKK.Utilities.Control.frmMessage("0494", "3", "3");
                        ms.ShowDialog();
                        flag = false;
                        return flag;
                    }
                }
                #endregion kiểm tra năm của tờ khai sổ kế toán, bảng kê, hóa đơn, chứng từ hàng hóa
                #region kiểm tra năm của tờ khai sổ kế toán ngành nghề kinh doanh khác
                if (sMenuID.Equals("19"))
                {
                    // Code 19 is only accepted for years before 2018.
                    if (!(ConvertHelpers.ConvertToInt(sNam) < 2018))
                    {
                        TAX.HTKK.Utilities.Control.frmMessage ms = new TAX.HTKK.Utilities.Control.frmMessage("0501", "3", "3");
                        ms.ShowDialog();
                        flag = false;
                        return flag;
                    }
                }
                #endregion kiểm tra năm của tờ khai sổ kế toán ngành nghề kinh doanh khác

                // Reached only when no rule above rejected the period. The final answer is
                // whatever CheckChonPlBctc returns.
                flag = WinDoWorkEvent.CheckChonPlBctc(periodInfo, winFpSpread);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            return flag;
        }


        /// <summary>
        /// kiểm tra ràng buộc kỳ tờ khai DKTT 36 37
        /// </summary>
        private bool CheckHLToKhaiDKTT36(HTKKPeriodInfo periodInfo)
        {

            // Enforces earliest allowed periods for codes 08, 40, 21, 44, 42 and 46. A period that
            // starts before the limit date of its code is rejected.
            bool flag = true;
            try
            {
                string sKieuKy = periodInfo.KieuKy;
                string sMenuID = periodInfo.menuID;
                string iYear = periodInfo.Nam;
                string iMonth = periodInfo.Thang;
                string iDay = periodInfo.Ngay;
                string strQuy = periodInfo.Quy;
                // kiểm tra ràng buộc kỳ khai thuế 36a hoặc 36b
                if (sMenuID.Equals("08") || sMenuID.Equals("40"))
                {
                    string formatDate = "01/01/2016";

                    // The limit is parsed with an explicit dd/MM/yyyy format, so this is 1 January
                    // 2016.
                    DateTime limitDate = ConvertHelpers.ConvertToDateTime(formatDate, "dd/MM/yyyy");

                    if (sKieuKy.Equals("M"))
                    {
                        // For a monthly period only the first day of the chosen month is compared.
                        // Any month before January 2016 shows 0424.
                        if (DateTime.Compare(limitDate, new DateTime(ConvertHelpers.ConvertToInt(iYear), ConvertHelpers.ConvertToInt(iMonth), 01)) > 0)
                        {
                            frmMessage errorMessage = new frmMessage("0424", "3", "3");
                            errorMessage.ShowDialog();
                            flag = false;
                            return flag;
                        }

                    }
                    else
                    {
                        // Every other period kind builds a full date from year, month and day. A
                        // month or day of 0 makes the DateTime constructor throw, and the catch
                        // below handles it.
                        if (limitDate.CompareTo(new DateTime(ConvertHelpers.ConvertToInt(iYear), ConvertHelpers.ConvertToInt(iMonth), ConvertHelpers.ConvertToInt(iDay))) > 0)
                        {
                            frmMessage errorMessage = new frmMessage("0423", "3", "3");
                            errorMessage.ShowDialog();
                            flag = false;
                            return flag;
                        }
                    }
                }

                if (sMenuID.Equals("21"))
                {
                    DateTime limitDate = ConvertHelpers.ConvertToDateTime("11/11/2016", "dd/MM/yyyy");
                    // Code 21 requires the chosen day to be on or after 11 November 2016,
                    // otherwise 0462 is shown.
                    if (limitDate.CompareTo(new DateTime(ConvertHelpers.ConvertToInt(iYear), ConvertHelpers.ConvertToInt(iMonth), ConvertHelpers.ConvertToInt(iDay))) > 0)
                    {
                        frmMessage errorMessage = new frmMessage("0462", "3", "3");
                        errorMessage.ShowDialog();
                        flag = false;
                        return flag;
                    }
                }

                // kiểm tra ràng buộc kỳ khai thuế GTGT theo tháng
                if (sMenuID.Equals("44"))
                {
                    DateTime limitDate = ConvertHelpers.ConvertToDateTime("01/01/2016", "dd/MM/yyyy");

                    // Code 44 compares only 1 January of the chosen year, so any year before 2016
                    // shows 0425.
                    if (limitDate.CompareTo(new DateTime(ConvertHelpers.ConvertToInt(iYear), 01, 01)) > 0)
                    {
                        frmMessage errorMessage = new frmMessage("0425", "3", "3");
                        errorMessage.ShowDialog();
                        flag = false;
                        return flag;
                    }
                }
                // kiểm tra ràng buộc kỳ khai thuế GTGT theo quý
                if (sMenuID.Equals("42") || sMenuID.Equals("46"))
                {

                    // For codes 42 and 46, a yearly period follows the same year rule as code 44.
                    if (sKieuKy.Equals("Y"))
                    {
                        DateTime limitDate = ConvertHelpers.ConvertToDateTime("01/01/2016", "dd/MM/yyyy");
                        if (limitDate.CompareTo(new DateTime(ConvertHelpers.ConvertToInt(iYear), 01, 01)) > 0)
                        {
                            frmMessage errorMessage = new frmMessage("0425", "3", "3");
                            errorMessage.ShowDialog();
                            flag = false;
                            return flag;
                        }
                    }
                    else
                    {
                        DateTime limitDate = ConvertHelpers.ConvertToDateTime("01/04/2016", "dd/MM/yyyy");
                        // Other period kinds are treated as quarterly: quarter q starts in month
                        // (q-1)*3+1. Quarter 1 of 2016 gives 1 January 2016, which is before the 1
                        // April 2016 limit and shows 0426. Quarter 2 gives 1 April and passes.
                        if (limitDate.CompareTo(new DateTime(ConvertHelpers.ConvertToInt(iYear), (ConvertHelpers.ConvertToInt(strQuy) - 1) * 3 + 1, 01)) > 0)
                        {
                            frmMessage errorMessage = new frmMessage("0426", "3", "3");
                            errorMessage.ShowDialog();
                            flag = false;
                            return flag;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            return flag;
        }

        /// <summary>
        /// Applies three menu-code lists. The first accepts only periods from 2022 (some cases from
        /// 2021). The second accepts only periods before 2022. The third rejects yearly or
        /// date-range periods on or after 1 January 2021.
        /// </summary>
        private bool CheckHLToKhaiTT80(HTKKPeriodInfo periodInfo)
        {
            bool flag = true;
            try
            {
                string sKieuKy = periodInfo.KieuKy;
                string sMenuID = periodInfo.menuID;
                string iYear = periodInfo.Nam;
                string iMonth = periodInfo.Thang;
                string iDay = periodInfo.Ngay;
                string strQuy = periodInfo.Quy;
                string strFromDay = periodInfo.TuNgay;
                string strToDay = periodInfo.DenNgay;
                string formatDate = "01/01/2022";
                string formatDate2021 = "01/01/2021";
                // Both limits are parsed with an explicit dd/MM/yyyy format: 1 January 2022 and 1
                // January 2021.
                DateTime limitDate = ConvertHelpers.ConvertToDateTime(formatDate, "dd/MM/yyyy");
                DateTime limitDate2021 = ConvertHelpers.ConvertToDateTime(formatDate2021, "dd/MM/yyyy");
                // Wrapping the code in '~' on both sides makes only whole codes in the
                // '~'-separated list match. For example, "~G5~" is found, while a partial code
                // such as "5" alone is not.
                if ("~G5~G6~G7~G8~G9~L1~L2~L3~L4~L5~L6~L7~L8~L9~T8~T9~H2~H4~D1~D2~D3~D4~D5~D6~T2~T3~T4~T5~T6~T7~I1~I2~I3~I4~I7~I8~I9~J1~J5~J6~J7~J8~J9~M8~M9~K2~K3~K4~K5~K7~N2~N8~B8~B9~C7~C9~C6~C8~J3~D7~D8~D9~E1~E2~E3~E4~E5~E6~E7~E8~J2~J4~E9~".Contains("~" + menuID + "~"))
                {
                    if (sKieuKy.Equals("M"))
                    {
                        // In this first list a monthly period whose first day is before 1 January
                        // 2022 shows 0577.
                        if (DateTime.Compare(limitDate, new DateTime(ConvertHelpers.ConvertToInt(iYear), ConvertHelpers.ConvertToInt(iMonth), 01)) > 0)
                        {
                            frmMessage errorMessage = new frmMessage("0577", "3", "3");
                            errorMessage.ShowDialog();
                            flag = false;
                            return flag;
                        }


                    }
                    else
                    if (sKieuKy.Equals("Q"))
                    {
                        if (limitDate.CompareTo(new DateTime(ConvertHelpers.ConvertToInt(iYear), ConvertHelpers.ConvertToInt(strQuy), 01)) > 0)
                        {
                            frmMessage errorMessage = new frmMessage("0579", "3", "3");
                            errorMessage.ShowDialog();
                            flag = false;
                            return flag;
                        }
                    }
                    else if (sKieuKy.Equals("Y"))
                    {
                        // Yearly periods for G5 and L1 must be 2022 or later (0621). For every
                        // other code in the list, limitDate.AddYears(-1) moves the limit back to 1
                        // January 2021 (0578).
                        if (menuID == "G5" || menuID == "L1")
                        {
                            if (limitDate.CompareTo(new DateTime(ConvertHelpers.ConvertToInt(iYear), 01, 01)) > 0)
                            {
                                frmMessage errorMessage = new frmMessage("0621", "3", "3");
                                errorMessage.ShowDialog();
                                flag = false;
                                return flag;
                            }
                        }
                        else
                        {
                            if (limitDate.AddYears(-1).CompareTo(new DateTime(ConvertHelpers.ConvertToInt(iYear), 01, 01)) > 0)
                            {
                                frmMessage errorMessage = new frmMessage("0578", "3", "3");
                                errorMessage.ShowDialog();
                                flag = false;
                                return flag;
                            }
                        }
                    }
                    else if (sKieuKy.Equals("D"))
                    {
                        // A single-day period must fall on or after 1 January 2022.
                        if (limitDate.CompareTo(new DateTime(ConvertHelpers.ConvertToInt(iYear), ConvertHelpers.ConvertToInt(iMonth), ConvertHelpers.ConvertToInt(iDay))) > 0)
                        {
                            frmMessage errorMessage = new frmMessage("0576", "3", "3");
                            errorMessage.ShowDialog();
                            flag = false;
                            return flag;
                        }
                    }
                    else if (sKieuKy.Equals("D_D"))
                    {
                        // For a date range, C9 and D6 only need the end date to be on or after 1
                        // January 2021 (0619). Other codes need the start date on or after 1
                        // January 2022 (0576).
                        if (menuID == "C9" || menuID == "D6")
                        {
                            if (limitDate.AddYears(-1).CompareTo(ConvertHelpers.ConvertToDateTime(strToDay)) > 0)
                            {
                                frmMessage errorMessage = new frmMessage("0619", "3", "3");
                                errorMessage.ShowDialog();
                                flag = false;
                                return flag;
                            }
                        }
                        else
                        {
                            if (limitDate.CompareTo(ConvertHelpers.ConvertToDateTime(strFromDay)) > 0)
                            {
                                frmMessage errorMessage = new frmMessage("0576", "3", "3");
                                errorMessage.ShowDialog();
                                flag = false;
                                return flag;
                            }
                        }
                    }
                }
                // The second list reverses the test: a period dated on or after 1 January 2022 is
                // rejected, so these codes accept only earlier periods.
                if ("~28~29~30~31~01~02~04~71~72~73~55~56~35~32~34~39~70~81~06~79~86~87~85~88~63~90~08~21~40~46~47~94~96~97~".Contains("~" + menuID + "~"))
                {
                    if (sKieuKy.Equals("M"))
                    {
                        // A monthly period for January 2022 or later shows 0581. December 2021
                        // passes.
                        if (DateTime.Compare(limitDate, new DateTime(ConvertHelpers.ConvertToInt(iYear), ConvertHelpers.ConvertToInt(iMonth), 01)) <= 0)
                        {
                            frmMessage errorMessage = new frmMessage("0581", "3", "3");
                            errorMessage.ShowDialog();
                            flag = false;
                            return flag;
                        }
                    }
                    else if (sKieuKy.Equals("Q"))
                    {
                        if (limitDate.CompareTo(new DateTime(ConvertHelpers.ConvertToInt(iYear), ConvertHelpers.ConvertToInt(strQuy), 01)) <= 0)
                        {
                            frmMessage errorMessage = new frmMessage("0583", "3", "3");
                            errorMessage.ShowDialog();
                            flag = false;
                            return flag;
                        }
                    }
                    else if (sKieuKy.Equals("Y"))
                    {
                        if (limitDate.CompareTo(new DateTime(ConvertHelpers.ConvertToInt(iYear), 01, 01)) <= 0)
                        {
                            frmMessage errorMessage = new frmMessage("0582", "3", "3");
                            errorMessage.ShowDialog();
                            flag = false;
                            return flag;
                        }
                    }
                    else if (sKieuKy.Equals("D"))
                    {
                        if (limitDate.CompareTo(new DateTime(ConvertHelpers.ConvertToInt(iYear), ConvertHelpers.ConvertToInt(iMonth), ConvertHelpers.ConvertToInt(iDay))) <= 0)
                        {
                            frmMessage errorMessage = new frmMessage("0580", "3", "3");
                            errorMessage.ShowDialog();
                            flag = false;
                            return flag;
                        }
                    }
                    else if (sKieuKy.Equals("D_D"))
                    {
                        // For a date range here the end date is tested, so a range that ends on or
                        // after 1 January 2022 is rejected even if it starts in 2021.
                        if (limitDate.CompareTo(ConvertHelpers.ConvertToDateTime(strToDay)) <= 0)
                        {
                            frmMessage errorMessage = new frmMessage("0580", "3", "3");
                            errorMessage.ShowDialog();
                            flag = false;
                            return flag;
                        }
                    }
                }
                // 87, 88 and 55 are in both this list and the previous one. After passing the
                // second block, their yearly and date-range periods must also pass this stricter
                // 2021 limit.
                if ("~03~37~33~80~82~77~44~42~83~87~88~55~".Contains("~" + menuID + "~"))
                {
                    if (sKieuKy.Equals("Y"))
                    {
                        // A yearly period for 2021 or later shows 0592, so only years up to 2020
                        // pass here.
                        if (limitDate2021.CompareTo(new DateTime(ConvertHelpers.ConvertToInt(iYear), 01, 01)) <= 0)
                        {
                            frmMessage errorMessage = new frmMessage("0592", "3", "3");
                            errorMessage.ShowDialog();
                            flag = false;
                            return flag;
                        }
                    }
                    else if (sKieuKy.Equals("D_D"))
                    {
                        // A date range that ends on or after 1 January 2021 also shows 0592.
                        if (limitDate2021.CompareTo(ConvertHelpers.ConvertToDateTime(strToDay)) <= 0)
                        {
                            frmMessage errorMessage = new frmMessage("0592", "3", "3");
                            errorMessage.ShowDialog();
                            flag = false;
                            return flag;
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            return flag;
        }


        /// <summary>
        /// kiểm tra ràng buộc kỳ tờ khai DKTT 61 66
        /// </summary>
        private bool CheckHLToKhaiDKTT61(HTKKPeriodInfo periodInfo)
        {
            // Enforces earliest allowed periods for codes 83 and 47. Both limits below are parsed
            // as dd/MM/yyyy.
            bool flag = true;
            try
            {
                string sKieuKy = periodInfo.KieuKy;
                string sMenuID = periodInfo.menuID;
                string iYear = periodInfo.Nam;
                string iMonth = periodInfo.Thang;
                string iDay = periodInfo.Ngay;
                string strQuy = periodInfo.Quy;
                string formatDate = "01/05/2016";
                string formatDate1 = "01/01/2016";
                string fromDate = periodInfo.TuNgay;

                // kiểm tra ràng buộc kỳ khai thuế doanh nghiệp chỉ sử dụng hóa đơn 66
                if (sMenuID.Equals("83"))
                {
                    DateTime limitDate = ConvertHelpers.ConvertToDateTime(formatDate1, "dd/MM/yyyy");
                    // Code 83 compares the period's from date, so a range starting before 1
                    // January 2016 shows 0412.
                    if (ConvertHelpers.ConvertToDateTime(fromDate) < limitDate)
                    {
                        frmMessage errorMessage = new frmMessage("0412", "3", "3");
                        errorMessage.ShowDialog();
                        flag = false;
                        return flag;
                    }

                }
                // kiểm tra ràng buộc kỳ khai thuế doanh nghiệp xuất khẩu không có hoạt động mua bán hàng hóa trong nước
                if (sMenuID.Equals("47"))
                {
                    DateTime limitDate = ConvertHelpers.ConvertToDateTime(formatDate, "dd/MM/yyyy");
                    // Code 47 builds a date from year, month and day, and rejects anything before
                    // 1 May 2016 with 0447. For example, 30 April 2016 fails and 1 May 2016
                    // passes.
                    if (limitDate > new DateTime(ConvertHelpers.ConvertToInt(iYear), ConvertHelpers.ConvertToInt(iMonth), ConvertHelpers.ConvertToInt(iDay)))
                    {
                        frmMessage errorMessage = new frmMessage("0447", "3", "3");
                        errorMessage.ShowDialog();
                        flag = false;
                        return flag;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            return flag;
        }

        #endregion
    }
}
