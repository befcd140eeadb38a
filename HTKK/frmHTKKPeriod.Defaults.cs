/*
 * Fills the period-selection form with its starting values. SetDataFile parses xmlNode and copies
 * the data-file and sheet-name attributes of the first and last Sheet elements, plus the XML
 * version, into form fields. SetDefaultValues runs LoadDefaultInfor, then SetDefaultView.
 * LoadDefaultInfor branches on periodTypeValue to write month, quarter, year and date-range text
 * based on the current date, then calls SetPeriodCustom. SetDefaultView pads the day and month
 * text and decides whether the date-range boxes can be edited, so it must run after the values are
 * loaded.
 */
namespace HTKK
{
    using FarPoint.Win.Spread;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Xml;
    using TAX.HTKK.Business;
    using TAX.HTKK.Utilities.Core;

    public partial class frmHTKKPeriod : Form
    {
        /// <summary>
        /// Reads the first and last Sheet elements of the menu XML. With a single Sheet, both field
        /// sets come from the same element.
        /// </summary>
        private void SetDataFile()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // Loading the node's outer XML into a fresh document means the tag search below
                // only covers this node and its descendants, in document order.
                doc.LoadXml(xmlNode.OuterXml);
                // The matches are kept in the elemList field, so other members of the form can see
                // the same list.
                elemList = doc.GetElementsByTagName("Sheet");
                // XmlNodeList returns null for an index past its end, so with no Sheet elements
                // the next line throws. The catch logs it, and the fields keep whatever they held
                // before.
                XmlNode sheet = elemList[0];
                // Any attribute that is absent becomes an empty string rather than null.
                strDataFileToKhaiChinh = sheet.Attributes["DataFile"] == null ? "" : sheet.Attributes["DataFile"].Value;
                // VersionXML is read from the sheet's grandparent element. If that element does
                // not exist, the lookup throws and is logged by the catch below.
                strVersionXML = sheet.ParentNode.ParentNode.Attributes["VersionXML"] == null ? "" : sheet.ParentNode.ParentNode.Attributes["VersionXML"].Value;
                strSheetNameHeader = sheet.Attributes["SheetName"] == null ? "" : sheet.Attributes["SheetName"].Value;
                // Count - 1 picks the last Sheet, which is the first one again when only one
                // exists.
                sheet = elemList[elemList.Count - 1];
                strDataFileToKHBS = sheet.Attributes["DataFile"] == null ? "" : sheet.Attributes["DataFile"].Value;
                strSheetNameKHBS = sheet.Attributes["SheetName"] == null ? "" : sheet.Attributes["SheetName"].Value;
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed here, so the form continues with partly filled
                // fields.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);

            }
        }

        private void SetDefaultValues()
        {
            // Order matters: SetDefaultView pads the mskDay and mskMonth text that
            // LoadDefaultInfor writes.
            LoadDefaultInfor();
            SetDefaultView();
        }

        /// <summary>
        /// Each periodTypeValue that is not listed leaves the controls as they are, and so does
        /// "14", whose branch is empty.
        /// </summary>
        private void LoadDefaultInfor()
        {
            try
            {
                // Today's date is captured once. The quarter branches below read
                // DateTime.Now.Month again instead of using these values.
                defaultDay = DateTime.Now.Day;
                defaultMonth = DateTime.Now.Month;
                defaultYear = DateTime.Now.Year;
                int ngay = defaultDay;
                int thang = defaultMonth;
                int nam = defaultYear;
                // Defaults to the previous month, wrapping January to December of the year before.
                // For example, January 2024 gives "12" and "2023", and March gives "02" with the
                // same year.
                if (periodTypeValue.Equals("1"))
                {
                    if (thang == 1)
                    {
                        thang = 12;
                        nam -= 1;
                    }
                    else thang -= 1;
                    mskMonth.Text = thang.ToString().PadLeft(2, '0');
                    mskYear.Text = nam.ToString();
                }
                else if (periodTypeValue.Equals("2"))
                {
                    // The four month ranges are disjoint and together cover 1 to 12, so exactly
                    // one of these blocks runs. Months 1 to 3 choose index 3 and the previous
                    // year. For example, November chooses index 2 with the current year.
                    if (DateTime.Now.Month <= 12 && DateTime.Now.Month > 9)
                    {
                        cbbQuy.SelectedIndex = 2;
                        mskYear.Text = defaultYear.ToString();
                    }
                    if (DateTime.Now.Month <= 9 && DateTime.Now.Month > 6)
                    {
                        cbbQuy.SelectedIndex = 1;
                        mskYear.Text = defaultYear.ToString();
                    }
                    if (DateTime.Now.Month <= 6 && DateTime.Now.Month > 3)
                    {
                        cbbQuy.SelectedIndex = 0;
                        mskYear.Text = defaultYear.ToString();
                    }
                    if (DateTime.Now.Month <= 3 && DateTime.Now.Month > 0)
                    {
                        cbbQuy.SelectedIndex = 3;
                        mskYear.Text = (defaultYear - 1).ToString();
                    }
                }
                else if (periodTypeValue.Equals("4"))
                {
                    if (DateTime.Now.Month <= 12 && DateTime.Now.Month > 9)
                    {
                        cbbQuy.SelectedIndex = 2;
                        mskYear.Text = defaultYear.ToString();
                    }
                    if (DateTime.Now.Month <= 9 && DateTime.Now.Month > 6)
                    {
                        cbbQuy.SelectedIndex = 1;
                        mskYear.Text = defaultYear.ToString();
                    }
                    if (DateTime.Now.Month <= 6 && DateTime.Now.Month > 3)
                    {
                        cbbQuy.SelectedIndex = 0;
                        mskYear.Text = defaultYear.ToString();
                    }

                    if (DateTime.Now.Month <= 3 && DateTime.Now.Month > 0)
                    {
                        cbbQuy.SelectedIndex = 3;
                        mskYear.Text = (defaultYear - 1).ToString();
                    }

                }
                else if (periodTypeValue.Equals("3"))
                {
                    // Menu "63" defaults to the current year, and every other menu with this
                    // period type defaults to the previous year.
                    if (menuID.Equals("63"))
                    {
                        mskYear.Text = defaultYear.ToString();
                    }
                    else
                        mskYear.Text = (defaultYear - 1).ToString();
                }
                else if (periodTypeValue.Equals("6"))
                {
                    int thangBatDau = 1;
                    int ngayBatDau = 1;
                    // The year from GetNamHienTai is reduced by one. The range then runs for
                    // twelve months minus a day, so 01/01/2023 plus 12 months is 01/01/2024, and
                    // one day back gives 31/12/2023.
                    nam = DateUtils.GetNamHienTai(thangBatDau, ngayBatDau);
                    nam = nam - 1;
                    DateTime dtTuNgay = new DateTime(nam, thangBatDau, ngayBatDau);
                    DateTime dtDenNgay = dtTuNgay.AddMonths(12);
                    dtDenNgay = dtDenNgay.AddDays(-1);
                    mskYear.Text = nam.ToString();
                    mskTuNgay.Text = dtTuNgay.ToString("dd/MM/yyyy");
                    mskDenNgay.Text = dtDenNgay.ToString("dd/MM/yyyy");
                }
                else if (periodTypeValue.Equals("7"))
                {
                    string ngayBatDauNamTaiChinh = WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh;
                    // When the header has no stored start date, "01/01" is used, which makes this
                    // branch give the same range as type "6".
                    if (string.IsNullOrEmpty(ngayBatDauNamTaiChinh))
                    {
                        ngayBatDauNamTaiChinh = "01/01";
                    }
                    string[] arr = ngayBatDauNamTaiChinh.Split('/');
                    // The two parts of the split string are parsed with short.Parse, which throws
                    // on text that is not numeric. The catch below logs and rethrows that error.
                    int thangBatDau = short.Parse(arr[0]);
                    int ngayBatDau = short.Parse(arr[1]);
                    nam = DateUtils.GetNamHienTai(thangBatDau, ngayBatDau);
                    nam = nam - 1;
                    DateTime dtTuNgay = new DateTime(nam, ngayBatDau, thangBatDau);
                    DateTime dtDenNgay = dtTuNgay.AddMonths(12);
                    dtDenNgay = dtDenNgay.AddDays(-1);
                    mskYear.Text = nam.ToString();
                    mskTuNgay.Text = dtTuNgay.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture);
                    mskDenNgay.Text = dtDenNgay.ToString("dd/MM/yyyy");
                }
                else if (periodTypeValue.Equals("5"))
                {

                    // Types "5" and "13" default to today's day, month and year, padded to two
                    // digits.
                    mskYear.Text = defaultYear.ToString();
                    mskMonth.Text = defaultMonth.ToString().PadLeft(2, '0');
                    mskDay.Text = defaultDay.ToString().PadLeft(2, '0');
                }
                else if (periodTypeValue.Equals("13"))
                {
                    mskYear.Text = defaultYear.ToString();
                    mskMonth.Text = defaultMonth.ToString().PadLeft(2, '0');
                    mskDay.Text = defaultDay.ToString().PadLeft(2, '0');
                }
                else if (periodTypeValue.Equals("14"))
                {
                }
                else if (periodTypeValue.Equals("8"))
                {
                    // Defaults to the whole previous year, as month text from "01/yyyy" to
                    // "12/yyyy".
                    nam = defaultYear;
                    nam = nam - 1;
                    mskYear.Text = nam.ToString();
                    mskTuThang.Text = "01/" + nam.ToString();
                    mskDenThang.Text = "12/" + nam.ToString();
                }
                else if (periodTypeValue.Equals("9"))
                {
                    mskYear.Text = (defaultYear - 1).ToString();
                    // Besides the previous year, the count field starts at "1".
                    txtLan.Text = "1";
                }
                else if (periodTypeValue.Equals("10"))
                {
                    if (DateTime.Now.Month <= 12 && DateTime.Now.Month > 9)
                    {
                        cbbQuy.SelectedIndex = 2;
                        mskYear.Text = defaultYear.ToString();
                    }
                    if (DateTime.Now.Month <= 9 && DateTime.Now.Month > 6)
                    {
                        cbbQuy.SelectedIndex = 1;
                        mskYear.Text = defaultYear.ToString();
                    }
                    if (DateTime.Now.Month <= 6 && DateTime.Now.Month > 3)
                    {
                        cbbQuy.SelectedIndex = 0;
                        mskYear.Text = defaultYear.ToString();
                    }
                    if (DateTime.Now.Month <= 3 && DateTime.Now.Month > 0)
                    {
                        cbbQuy.SelectedIndex = 3;
                        mskYear.Text = (defaultYear - 1).ToString();
                    }
                    // The chosen combo entry's text must parse as an integer, because it is used
                    // as the quarter number for the date lookups below.
                    int quy = int.Parse(cbbQuy.Text);
                    int nam1 = int.Parse(mskYear.Text);
                    DateTime fromDate = GeneralFunctions.GetNgayDauQuy(quy, nam1, 1, 1);
                    DateTime toDate = GeneralFunctions.GetNgayCuoiQuy(quy, nam1, 1, 1);
                    // Two-digit month and four-digit year are joined with no separator. For
                    // example, April 2024 gives "042024".
                    mskTuThang.Text = fromDate.Month.ToString().PadLeft(2, '0') + fromDate.Year.ToString();
                    mskDenThang.Text = toDate.Month.ToString().PadLeft(2, '0') + toDate.Year.ToString();


                }
                else if (periodTypeValue.Equals("11"))
                {
                    // A menu node with no ParentID attribute is treated as an empty string, so it
                    // takes the else branch.
                    string parentID = WinSettings.xmlMenuNode.Attributes["ParentID"] == null ? "" : WinSettings.xmlMenuNode.Attributes["ParentID"].Value;
                    if (parentID == "101_6")
                    {
                        string ngayBatDauNamTaiChinh = string.IsNullOrEmpty(WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh) ? "01/01" : WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh;
                        int ngayBatDau = ConvertHelpers.ConvertToInt(ngayBatDauNamTaiChinh.Split('/')[1], 0);
                        int thangBatDau = ConvertHelpers.ConvertToInt(ngayBatDauNamTaiChinh.Split('/')[0], 0);
                        // Goes back three months, wrapping to month 12. For example, May gives 2,
                        // and January gives -2, which becomes 12. In that case the defaultYear
                        // field itself is lowered by one, and later code that reads it sees the
                        // changed value.
                        int thangKy = DateTime.Now.Month - 3;
                        if (thangKy <= 0)
                        {
                            thangKy = 12;
                            defaultYear = defaultYear - 1;
                        }
                        // Index 1 and defaultYear act as a fallback. They stay in place only when
                        // GetQuyByNamTC returns an empty list.
                        cbbQuy.SelectedIndex = 1;
                        mskYear.Text = defaultYear.ToString();
                        List<string> lstValues = GeneralFunctions.GetQuyByNamTC(thangKy, defaultYear, ngayBatDauNamTaiChinh);
                        if (lstValues.Count > 0)
                        {
                            // The helper's first entry is used as the quarter text and its second
                            // entry as the year.
                            cbbQuy.Text = lstValues[0];
                            mskYear.Text = lstValues[1];
                        }

                        int quy = int.Parse(cbbQuy.Text);
                        int nam1 = int.Parse(mskYear.Text);
                        // The range is worked out from the stored fiscal start day and month, not
                        // from 1 January.
                        DateTime fromDate = GeneralFunctions.GetNgayDauQuy(quy, nam1, thangBatDau, ngayBatDau);
                        DateTime toDate = GeneralFunctions.GetNgayCuoiQuy(quy, nam1, thangBatDau, ngayBatDau);
                        mskTuNgay.Text = fromDate.ToString("dd/MM/yyyy");
                        mskDenNgay.Text = toDate.ToString("dd/MM/yyyy");
                    }
                    else
                    {
                        if (DateTime.Now.Month <= 12 && DateTime.Now.Month > 9)
                        {
                            cbbQuy.SelectedIndex = 2;
                            mskYear.Text = defaultYear.ToString();
                        }
                        if (DateTime.Now.Month <= 9 && DateTime.Now.Month > 6)
                        {
                            cbbQuy.SelectedIndex = 1;
                            mskYear.Text = defaultYear.ToString();
                        }
                        if (DateTime.Now.Month <= 6 && DateTime.Now.Month > 3)
                        {
                            cbbQuy.SelectedIndex = 0;
                            mskYear.Text = defaultYear.ToString();
                        }
                        if (DateTime.Now.Month <= 3 && DateTime.Now.Month > 0)
                        {
                            cbbQuy.SelectedIndex = 3;
                            mskYear.Text = (defaultYear - 1).ToString();
                        }
                        int quy = int.Parse(cbbQuy.Text);
                        int nam1 = int.Parse(mskYear.Text);
                        // For menu "13" with strKieuKy "7", cbbKy chooses a half year instead of a
                        // quarter. Index 1 ends on the last day of December, and index 0 ends on
                        // the last day of June.
                        if (WinSettings.MenuID == "13" && strKieuKy == "7")
                        {
                            if (cbbKy.SelectedIndex == 1)
                            {
                                mskTuNgay.Text = "01/07" + mskYear.Text;
                                // DaysInMonth gives the last day, which is 31 for December. If
                                // mskYear does not parse, the fallback 0 is not a valid year and
                                // DaysInMonth throws.
                                mskDenNgay.Text = DateTime.DaysInMonth(
                                    ConvertHelpers.ConvertToInt(mskYear.Text, 0), 12
                                    ).ToString() + "/12/" + mskYear.Text;
                            }
                            if (cbbKy.SelectedIndex == 0)
                            {
                                mskTuNgay.Text = "01/01" + mskYear.Text;
                                mskDenNgay.Text = DateTime.DaysInMonth(
                                    ConvertHelpers.ConvertToInt(mskYear.Text, 0), 6
                                    ).ToString() + "/06/" + mskYear.Text;
                            }

                        }
                        else
                        {
                            // The start day and month of 1 and 1 make the quarter boundaries
                            // follow the calendar year.
                            DateTime fromDate = GeneralFunctions.GetNgayDauQuy(quy, nam1, 1, 1);
                            DateTime toDate = GeneralFunctions.GetNgayCuoiQuy(quy, nam1, 1, 1);
                            mskTuNgay.Text = fromDate.ToString("dd/MM/yyyy");
                            mskDenNgay.Text = toDate.ToString("dd/MM/yyyy");
                        }
                    }
                }
                else if (periodTypeValue.Equals("12"))
                {
                    mskYear.Text = defaultYear.ToString();
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                // Rethrowing means SetPeriodCustom below runs only when every branch above
                // finishes without an error.
                throw ex;
            }
            // Runs after the defaults are written, so it can adjust or build on them.
            SetPeriodCustom();
        }

        private void SetDefaultView()
        {
            // Padding makes single-digit text two digits wide, so "5" becomes "05".
            mskDay.Text = mskDay.Text.PadLeft(2, '0');
            mskMonth.Text = mskMonth.Text.PadLeft(2, '0');
            // Only menus "65" and "13" change the date boxes. On every other menu they keep their
            // current Enabled state.
            if (menuID == "65" || menuID == "13")
            {
                if (mskTuNgay.Visible && mskDenNgay.Visible)
                {
                    // The boxes are locked only while the checkbox is both visible and checked. A
                    // hidden checkbox counts as unchecked, so the boxes stay editable.
                    if (chkTKKy.Visible && chkTKKy.Checked)
                    {
                        mskTuNgay.Enabled = false; mskDenNgay.Enabled = false;
                    }
                    else
                    {
                        mskTuNgay.Enabled = true; mskDenNgay.Enabled = true;
                    }
                }
            }

        }
    }
}
