/*
 * Checks the period a user picks on the declaration-period form and keeps the form's controls in
 * step as inputs change. CheckPeriodKhbs gates supplementary declarations (type "B"): the main
 * declaration's data file must exist, from round 2 on the previous round's file must exist too,
 * and the creation date must be neither in the future nor more than ten years past the computed
 * due date. CheckPeriodTncn runs CheckHieuLucTK for a fixed set of menu IDs and picks the message
 * to show when the chosen period starts before the effective date held in startDate. The event
 * handlers keep txtLan a whole number of at least 1, reload the appendix grid when the publication
 * round or business line changes, and enable or disable related checkboxes. The SetLayout methods
 * switch sub-panels through the ShowDetail helpers. Most members read the form-level menuID and
 * WinSettings.TTPeriodInfo, so both must be set before any check runs.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using TAX.HTKK.Utilities.Core;
using System.IO;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Entity;

using TAX.HTKK.Business;
using System.Drawing;

namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        #region check ky khac
        /// <summary>
        /// Shows a message and returns false when a supplementary declaration can't be made for
        /// this period; otherwise returns true, which includes every LoaiToKhai other than "B" and
        /// any exception, since exceptions are only logged. Each failing check returns at once, so
        /// the user sees at most one message.
        /// </summary>
        private bool CheckPeriodKhbs(HTKKPeriodInfo periodInfo, string strDataFileToKhaiChinh)
        {
            bool check = true;
            try
            {
                //check kỳ khai hai tờ khai có định dạng KH chứng từ
               string strToKhaiThucHien = "~02~04~71~72~11~12~73~03~70~80~81~82~06~77~05~86~87~88~90~94~96~97~98~99~93~92~89~85~55~56~A3~79~08~21~40~42~44~63~34~83~47~28~29~30~31~G5~G6~G7~G8~I5~K1~K6~K8~38~~L1~L2~L3~L4~L5~L6~L7~L8~L9~T2~T3~T4~T5~T6~T7~T8~T9~H2~D1~D2~D3~D4~D5~D6~D7~D8~D9~E1~E2~E3~E4~E5~E6~E7~E8~E9~I1~I2~I3~I4~I7~I8~I9~J1~J2~J3~J4~J5~J6~J7~J8~J9~M8~M9~K2~K3~K4~K5~K7~N8~B8~B9~C6~C7~C8~C9~N3~N4~G9~~O1~O2~O3~O4~O5~O6~";

                // Full path of the main declaration's data file in the DATAFILES folder for the
                // current tax code. The existence check and the previous-round file name below are
                // both built from this path.
                string strDataFileToKhaiChinh2 = WinDoWorkEvent.GetFileNameToKhaiCt(WinSettings.TTPeriodInfo, strDataFileToKhaiChinh, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", WinSettings.ToKhaiInfo.VersionXML);

                // Due date of the main declaration; it is the ten-year limit for every period type
                // except "D", which computes its own limit below.
                DateTime hanNopToKhai = GeneralFunctions.GetHanNopToKhai(WinSettings.TTPeriodInfo, WinSettings.HTKKHeaderInfo);

                //lay ngay lap ke khai bo sung
                DateTime ngayLapKHBS = DateTime.ParseExact(periodInfo.NgayLapKHBS, "d/M/yyyy", null);

                DateTime now = DateTime.Now;
                // A negative total means the entered creation date is later than the current
                // moment; the check further down rejects that case.
                TimeSpan tsDate = now - ngayLapKHBS;
              
                //check kieu tokhai bo sung
                if (periodInfo.LoaiToKhai.Equals("B") &&
                    (strToKhaiThucHien.IndexOf("~" + periodInfo.menuID + "~") > -1 || (periodInfo.menuID.Equals("01"))))
                {
                    //Check ton tai file to khai chinh
                    if (!File.Exists(strDataFileToKhaiChinh2))
                    {
                        // Reached when the main declaration's file does not exist; no
                        // supplementary declaration is allowed without it.
                        frmMessage obj = new frmMessage("0107", "3", "3", "Thông báo");
                        obj.ShowDialog();
                        check = false;
                        return check;
                    }
                    else
                    {
                        //Check ton tai file KHBS lan truoc
                        if (ConvertHelpers.ConvertToInt(periodInfo.SoLan, 0) > 1)
                        {
                            // The previous round's file sits in the same folder, with "bs" +
                            // (SoLan − 1) + "_" put in front of the main file's name: for SoLan 3
                            // and a main file abc.xml, the required file is bs2_abc.xml.
                            String tokhaiBS = strDataFileToKhaiChinh2;
                            string[] arr = tokhaiBS.Split('\\');
                            string neededPath = strDataFileToKhaiChinh2.Replace(arr[arr.Length - 1], "bs" + ConvertHelpers.ConvertToString((ConvertHelpers.ConvertToInt(periodInfo.SoLan, 0) - 1)) + "_" + arr[arr.Length - 1]);
                            // Only rounds above 1 reach this check; round 1 needs the main file
                            // alone.
                            if (!File.Exists(neededPath))
                            {
                                frmMessage obj = new frmMessage("0296", "3", "3", "Thông báo");
                                obj.ShowDialog();
                                check = false;
                                return check;
                            }
                        }
                    }

                    //check ngay khai bo sung
                    if (tsDate.TotalDays < 0)
                    {
                        // Creation date is later than now.
                        frmMessage obj = new frmMessage("0224", "3", "3", "Thông báo");
                        obj.ShowDialog();
                        return false;
                    }

                    //check ky
                    if (periodInfo.KieuKy.Equals("D"))
                    {
                        // For daily ("D") periods the limit is rebuilt from the period's own day:
                        // first a filing window that depends on the menu ID, then the holiday
                        // table, then the weekend shift, and only then the ten-year comparison.
                        DateTime date = new DateTime(int.Parse(periodInfo.Nam), int.Parse(periodInfo.Thang), int.Parse(periodInfo.Ngay));

                        // This group of menu IDs, read from the form's menuID field, gets a 35-day
                        // window: a period day of 1 May becomes 5 June.
                        if (menuID.Equals("98") || menuID.Equals("92") || menuID.Equals("08") || menuID.Equals("40") || menuID.Equals("K2") || menuID.Equals("K3")
                            || menuID.Equals("J9") || menuID.Equals("J8") || menuID.Equals("J7")
                            )
                        {
                            date = date.AddDays(35);
                        }
                        else if (menuID.Equals("47") || menuID == "K7")
                        {
                            // For these two IDs the window starts from NgayChiaCTLN instead of the
                            // period day. It must parse exactly as dd/MM/yyyy, or the exception
                            // goes to the catch block below.
                            date = DateTime.ParseExact(periodInfo.NgayChiaCTLN, "dd/MM/yyyy", System.Globalization.CultureInfo.CurrentCulture);
                            DateTime ctlnDate2020 = new DateTime(2020,12,5);
                            // Dates on or after the fixed cutoff get 10 days; earlier ones get 45.
                            if (date >= ctlnDate2020)
                            {
                                date = date.AddDays(10);
                            }
                            else
                            {
                                date = date.AddDays(45);
                            }

                        }
                        else
                        {
                            // Default window for all other daily menu IDs: the 1st becomes the
                            // 11th.
                            date = date.AddDays(10);
                        }

                        // The holiday table is loaded by a relative file name, so it resolves
                        // against the process's current directory.
                        string sNameFile = "DMNgayLe.xml";

                        XmlDocument oXmlDoc = new XmlDocument();
                        // A null resolver stops the XML loader from fetching external DTDs or
                        // entities while reading the file.
                        oXmlDoc.XmlResolver = null;
                        oXmlDoc.Load(sNameFile);
                        // Each child of the Root element carries the KieuKy, HanNop and GiaTri
                        // attributes that the loop below reads.
                        XmlNode node = oXmlDoc.SelectSingleNode("Root");

                        // The first row whose KieuKy equals the period type and whose HanNop
                        // equals the computed date replaces that date with its GiaTri. The break
                        // stops the search, so later matching rows are ignored.
                        foreach (XmlNode item in node)
                        {
                            string kieuky = item.Attributes["KieuKy"].Value;
                            string hannop = item.Attributes["HanNop"].Value;
                            string[] elHanNop = hannop.Split('/');
                            string giatri = item.Attributes["GiaTri"].Value;
                            string[] elGiaTri = giatri.Split('/');

                            // The split parts are read as day/month/year: index 2 is the year, 1
                            // the month, 0 the day. A missing attribute or a short part list
                            // throws and ends the whole check through the catch block.
                            DateTime giaTriNgay = new DateTime(ConvertHelpers.ConvertToInt(elHanNop[2], 0), ConvertHelpers.ConvertToInt(elHanNop[1], 0), ConvertHelpers.ConvertToInt(elHanNop[0], 0));
                            DateTime giaTriNgay2 = new DateTime(ConvertHelpers.ConvertToInt(elGiaTri[2], 0), ConvertHelpers.ConvertToInt(elGiaTri[1], 0), ConvertHelpers.ConvertToInt(elGiaTri[0], 0));

                            if (periodInfo.KieuKy.Equals("D") && kieuky.Equals("D"))
                            {
                                if (date == giaTriNgay)
                                {
                                    date = giaTriNgay2;
                                    break;
                                }
                            }
                            else if (periodInfo.KieuKy.Equals("Q") && kieuky.Equals("Q"))
                            {
                                if (date == giaTriNgay)
                                {
                                    date = giaTriNgay2;
                                    break;
                                }
                            }
                        }

                        // Runs after the holiday mapping, so a substitute date that lands on a
                        // weekend still moves: Saturday adds 2 days and Sunday adds 1, both
                        // landing on Monday.
                        if (date.DayOfWeek == DayOfWeek.Saturday)
                        {
                            date = date.AddDays(2);
                        }
                        else if (date.DayOfWeek == DayOfWeek.Sunday)
                        {
                            date = date.AddDays(1);
                        }
                        // The creation date may be at most ten years after the adjusted date;
                        // equal to it plus exactly ten years still passes.
                        if (ngayLapKHBS > date.AddYears(10))
                        {
                            frmMessage obj = new frmMessage("0507", "3", "3", "Thông báo");
                            obj.ShowDialog();
                            return false;
                        }
                    }
                    else
                    {
                        // All non-daily period types use the due date computed before the branch.
                        if (ngayLapKHBS > hanNopToKhai.AddYears(10))
                        {
                            frmMessage obj = new frmMessage("0507", "3", "3", "Thông báo");
                            obj.ShowDialog();
                            return false;
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                // Only logged; check keeps whatever value it had, and every rejection path has
                // already returned, so reaching here yields true.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            return check;
        }
        #endregion

        #region sự kiện text change

        /// <summary>
        /// Rewrites the entry as a plain integer, so "007" becomes "7". Text that fails to convert
        /// takes the fallback 0, and the TextChanged handler then turns that "0" into "1".
        /// </summary>
        private void txtLan_Leave(object sender, EventArgs e)
        {
            try
            {
                txtLan.Text = ConvertHelpers.ConvertToInt(txtLan.Text, 0) + "";
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Dam bao cho du lieu nhap vao la so lan >1
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtLan_TextChanged(object sender, EventArgs e)
        {
            try
            {

                // Assigning Text raises TextChanged once more; on that pass the text is "1" and
                // nothing changes, so the recursion stops after one step.
                if (txtLan.Text.Equals("0"))
                    txtLan.Text = "1";
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        private void txtLan_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {

                // Lets only digit keys and backspace (char 8) through; setting Handled to true
                // drops every other key.
                e.Handled = !(char.IsDigit(e.KeyChar) || e.KeyChar == 8);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }

        }
        #endregion

        #region Ket thuc  độ rộng và show panel từng tờ khai cụ thể
        private void txtLanXuatBan_Leave(object sender, EventArgs e)
        {
            try
            {
                // The appendix grid is reloaded only when its panel is visible and the typed round
                // differs from LanXuatBan held in TTPeriodInfo.
                if (pnVT2_PhuLucKeKhai.Visible)
                {
                    if (!txtLanXuatBan.Text.Equals(WinSettings.TTPeriodInfo.LanXuatBan))
                    {
                        LoadPhuLucSpread();
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void cboNganhKD_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (pnVT2_PhuLucKeKhai.Visible)
                {
                    // The reload happens only when the selected business line differs from
                    // DonViTinhMa in TTPeriodInfo. For menu D1 with the trade-list panel visible,
                    // the new value goes into TieuMucHachToanVal before LoadPhuLucSpread runs.
                    if (!cboNganhKD.SelectedValue.Equals(WinSettings.TTPeriodInfo.DonViTinhMa))
                    {
                        if (pnVT1_5DanhMucNghe.Visible && menuID == "D1")
                        {
                            WinSettings.TTPeriodInfo.TieuMucHachToanVal = cboNganhKD.SelectedValue.ToString();
                        }
                        LoadPhuLucSpread();
                    }
                }
                // For these menu IDs the choices are mutually exclusive. Value "2" forces the
                // monthly checkbox on and locks the publication-round one off. Any other value
                // enables publication round, moves a checked monthly choice over to it, and
                // disables monthly.
                if (menuID == "40" || menuID=="08" || menuID == "K2" || menuID == "K3"
                        || menuID == "J9" || menuID == "J8" || menuID == "J7"
                    )
                {
                    if (cboNganhKD.SelectedValue.ToString() == "2")
                    {
                        chkTKhaiLanXB.Enabled = false;
                        chkTKhaiLanXB.Checked = false;
                        chkTkhaiThang.Checked = true;
                        chkTkhaiThang.Enabled = true;
                    }
                    else
                    {
                        chkTKhaiLanXB.Enabled = true;
                        if (chkTkhaiThang.Checked)
                        {
                            chkTKhaiLanXB.Checked = true;
                            chkTkhaiThang.Checked = false;
                        }
                        chkTkhaiThang.Enabled = false;
                    }
                }
                // For A4 and 99, cbMaHSDNHT_DADT is enabled only for value "0039" with a year of
                // 2021 or later after the '/' in mskDenThang: "12/2020" disables and clears it,
                // "01/2021" enables it. When mskDenThang has no '/', the control is left as it
                // was.
                if (menuID == "A4" || menuID == "99")
                {
                    if (cboNganhKD.SelectedValue.ToString() == "0039")
                    {
                        string[] Dates = mskDenThang.Text.Split('/');
                        if (Dates != null && Dates.Length > 1)
                        {
                            if (ConvertHelpers.ConvertToInt(Dates[1], 0) >= 2021)
                            {
                                cbMaHSDNHT_DADT.Enabled = true;

                            }
                            else
                            {
                                cbMaHSDNHT_DADT.Enabled = false;
                                cbMaHSDNHT_DADT.Text = "";
                            }
                        }
                    }
                    else
                    {
                        cbMaHSDNHT_DADT.Enabled = false;
                        cbMaHSDNHT_DADT.Text = "";
                    }
                }
                // For T8 the first sheet's cell at row 1, column 0 of axfpsPhuLuc is read as a
                // boolean. With that cell true, any value other than "03" shows 0572. For daily
                // periods "02" or "03" shows 0586, so "02" on a daily period shows both messages
                // one after the other.
                if (menuID == "T8")
                {
                    if (cboNganhKD.SelectedValue.ToString() != "03")
                    {
                        if (Convert.ToBoolean(axfpsPhuLuc.Sheets[0].Cells[1, 0].Value))
                        {
                            frmMessage obj = new frmMessage("0572", "3", "3", "Thông báo");
                            obj.ShowDialog();
                        }
                    }
                    if (WinSettings.TTPeriodInfo.KieuKy == "D")
                        if (cboNganhKD.SelectedValue.ToString() == "03" || cboNganhKD.SelectedValue.ToString() == "02")
                        {
                            if (Convert.ToBoolean(axfpsPhuLuc.Sheets[0].Cells[1, 0].Value))
                            {
                                frmMessage obj = new frmMessage("0586", "3", "3", "Thông báo");
                                obj.ShowDialog();
                            }
                        }
                }
            }
            catch (Exception ex)
            {
                // Logged and not rethrown, so a selection change never stops the form.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion

        #region Set Layout Giao Diện Tờ Khai
        /// <summary>
        /// Applies one fixed visibility combination through the ShowDetail helpers, shows the
        /// appendix panel, and ticks ckNam as the default choice.
        /// </summary>
        private void SetLayoutToKhaiNamThangQuyLanPhatSinh()
        {
            ShowDetailpnVT1_1CheckBox(false, true, false, true, true, false, true, false);
            ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
            ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            ShowDetailpnVT1_5DanhMucNghe(false);

            ShowDetailpnVT2_PhuLucKeKhai(true);

            ckNam.Checked = true;
        }
        /// <summary>
        /// Same helper pattern with different flags. It then relabels chkTKKy, sizes the checkbox
        /// panel to 360×50 and lays the checkboxes out in two rows.
        /// </summary>
        private void SetLayoutToQDDSThueMSTToChucCaNhanNamThangQuy()
        {
            ShowDetailpnVT1_1CheckBox(false, true, true, true, true, false, false, false);
            ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
            ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            ShowDetailpnVT1_5DanhMucNghe(false);

            ShowDetailpnVT2_PhuLucKeKhai(true);

            // Thay đổi một chút giao diện
            chkTKKy.Text = "Tờ khai theo kỳ thanh toán";
            pnVT1_1CheckBox.Size = new System.Drawing.Size(360, 50);
            ckNam.Checked = true;

            // Thay đổi lại vị trí của các Checkbox
            this.ckNam.Location = new System.Drawing.Point(this.chkTKhaiLanXB.Location.X, this.ckNam.Location.Y);
            this.chkTKKy.Location = new System.Drawing.Point(this.ckNam.Location.X + 20, this.ckNam.Location.Y);
            // The second row's offset is chkTkhaiThang's height plus ctrPadR minus 3 pixels.
            this.chkTKQuy.Location = new System.Drawing.Point(this.ckNam.Location.X + 20, this.ckNam.Location.Y + this.chkTkhaiThang.Height + this.ctrPadR - 3);
            this.chkTkhaiThang.Location = new System.Drawing.Point(this.ckNam.Location.X, this.ckNam.Location.Y + this.chkTkhaiThang.Height + this.ctrPadR - 3);
            this.Resize();
        }
        #endregion

        #region Check hieu luc tk toi 2015
        /// <summary>
        /// Returns false when the period chosen on the form starts before the effective date in
        /// startDate. Menu IDs 33/37/39 compare the start month from mskTuThang, 35/38 the first
        /// day of the quarter, 29 only the year, and 79 and the rest by period type. Exceptions are
        /// logged and rethrown.
        /// </summary>
        private bool CheckHieuLucTK()
        {
            bool check = true;
            try
            {
                // startDate must hold a day/month/year string before this runs; index 2 is the
                // year. A null startDate throws here and is rethrown to the caller.
                String[] arrNgayRaQd = startDate.Split('/');
                string kieuky = WinSettings.TTPeriodInfo.KieuKy;
                if (menuID.Equals("33") || menuID.Equals("35") || menuID.Equals("37") || menuID.Equals("38") || menuID.Equals("39"))
                {
                    if (menuID.Equals("33") || menuID.Equals("37") || menuID.Equals("39"))
                    {
                        string[] arrTrangThaiLamViec = mskTuThang.Text.Split('/');
                        // mskTuThang is read as month/year: "03/2016" gives day 1 of month 3 of
                        // 2016.
                        DateTime ngayBatDau = new DateTime(ConvertHelpers.ConvertToInt(arrTrangThaiLamViec[1], 0), ConvertHelpers.ConvertToInt(arrTrangThaiLamViec[0], 0), 1);
                        DateTime ngayHetHieuLuc = new DateTime(ConvertHelpers.ConvertToInt(arrNgayRaQd[2], 0), ConvertHelpers.ConvertToInt(arrNgayRaQd[1], 0), ConvertHelpers.ConvertToInt(arrNgayRaQd[0], 0));
                        if (DateTime.Compare(ngayBatDau, ngayHetHieuLuc) < 0)
                        {
                            check = false;
                        }
                    }
                    else
                    {
                        // Start of the quarter comes from GetNgayDauQuy with cbbQuy's number and
                        // mskYear's year.
                        DateTime ngayBatDau = GeneralFunctions.GetNgayDauQuy(ConvertHelpers.ConvertToInt(this.cbbQuy.Text, 0),
                            ConvertHelpers.ConvertToInt(this.mskYear.Text, 0), 1, 1);
                        DateTime ngayHetHieuLuc = new DateTime(ConvertHelpers.ConvertToInt(arrNgayRaQd[2], 0), ConvertHelpers.ConvertToInt(arrNgayRaQd[1], 0), ConvertHelpers.ConvertToInt(arrNgayRaQd[0], 0));
                        if (DateTime.Compare(ngayBatDau, ngayHetHieuLuc) < 0)
                        {
                            check = false;
                        }
                    }
                }
                else if (menuID.Equals("29"))
                {
                    // Compares years only: a year equal to the effective year passes even if the
                    // effective day falls later in that year.
                    if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < ConvertHelpers.ConvertToInt(arrNgayRaQd[2], 0))
                    {
                        check = false;
                    }
                }
                else if (menuID.Equals("79"))
                {
                    if (kieuky.Equals("M"))
                    {
                        // When the year or month box is empty no comparison is made, and check
                        // stays true.
                        if (!HTKKFormater.isNullString(mskYear.Text) && !HTKKFormater.isNullString(mskMonth.Text))
                        {
                            DateTime ngayBatDau = new DateTime(ConvertHelpers.ConvertToInt(mskYear.Text, 0), ConvertHelpers.ConvertToInt(mskMonth.Text, 0), 1);
                            DateTime ngayHetHieuLuc = new DateTime(ConvertHelpers.ConvertToInt(arrNgayRaQd[2], 0), ConvertHelpers.ConvertToInt(arrNgayRaQd[1], 0), ConvertHelpers.ConvertToInt(arrNgayRaQd[0], 0));

                            if (DateTime.Compare(ngayBatDau, ngayHetHieuLuc) < 0)
                            {
                                check = false;
                            }
                        }
                    }
                    else if (kieuky.Equals("D"))
                    {
                        if (!HTKKFormater.isNullString(mskYear.Text) && !HTKKFormater.isNullString(mskMonth.Text) && !HTKKFormater.isNullString(mskDay.Text))
                        {
                            DateTime ngayBatDau = new DateTime(ConvertHelpers.ConvertToInt(mskYear.Text, 0), ConvertHelpers.ConvertToInt(mskMonth.Text, 0), ConvertHelpers.ConvertToInt(mskDay.Text, 0));
                            DateTime ngayHetHieuLuc = new DateTime(ConvertHelpers.ConvertToInt(arrNgayRaQd[2], 0), ConvertHelpers.ConvertToInt(arrNgayRaQd[1], 0), ConvertHelpers.ConvertToInt(arrNgayRaQd[0], 0));
                            if (DateTime.Compare(ngayBatDau, ngayHetHieuLuc) < 0)
                            {
                                check = false;
                            }
                        }

                    }
                }
                else
                {
                    // Yearly periods fail when the year is before the effective year. When both
                    // month boxes are visible and filled, the start month is also checked.
                    if (kieuky.Equals("Y"))
                    {
                        if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < ConvertHelpers.ConvertToInt(arrNgayRaQd[2], 0))
                        {
                            check = false;
                        }
                        if (mskTuThang.Visible && mskDenThang.Visible && !HTKKFormater.isNullString(mskTuThang.Text) && !HTKKFormater.isNullString(mskDenThang.Text))
                        {
                            string[] arrTrangThaiLamViec = mskTuThang.Text.Split('/');
                            DateTime ngayBatDau = new DateTime(ConvertHelpers.ConvertToInt(arrTrangThaiLamViec[1], 0), ConvertHelpers.ConvertToInt(arrTrangThaiLamViec[0], 0), 1);
                            // The effective date is cut to 1 January of its year, so any start
                            // month inside the effective year passes.
                            DateTime ngayHetHieuLuc = new DateTime(ConvertHelpers.ConvertToInt(arrNgayRaQd[2], 0), 1, 1);
                            if (DateTime.Compare(ngayBatDau, ngayHetHieuLuc) < 0)
                            {
                                check = false;
                            }
                        }
                    }
                    else if (kieuky.Equals("M"))
                    {
                        if (!HTKKFormater.isNullString(mskYear.Text) && !HTKKFormater.isNullString(mskMonth.Text))
                        {
                            DateTime ngayBatDau = new DateTime(ConvertHelpers.ConvertToInt(mskYear.Text, 0), ConvertHelpers.ConvertToInt(mskMonth.Text, 0), 1);
                            DateTime ngayHetHieuLuc = new DateTime(ConvertHelpers.ConvertToInt(arrNgayRaQd[2], 0), ConvertHelpers.ConvertToInt(arrNgayRaQd[1], 0), ConvertHelpers.ConvertToInt(arrNgayRaQd[0], 0));
                            if (DateTime.Compare(ngayBatDau, ngayHetHieuLuc) < 0)
                            {
                                check = false;
                            }
                        }
                    }
                    else if (kieuky.Equals("Q"))
                    {
                        if (!HTKKFormater.isNullString(mskYear.Text) && !HTKKFormater.isNullString(cbbQuy.Text))
                        {
                            DateTime ngayBatDau = GeneralFunctions.GetNgayDauQuy(ConvertHelpers.ConvertToInt(this.cbbQuy.Text, 0),
                                ConvertHelpers.ConvertToInt(this.mskYear.Text, 0), 1, 1);
                            DateTime ngayHetHieuLuc = new DateTime(ConvertHelpers.ConvertToInt(arrNgayRaQd[2], 0), ConvertHelpers.ConvertToInt(arrNgayRaQd[1], 0), ConvertHelpers.ConvertToInt(arrNgayRaQd[0], 0));
                            if (DateTime.Compare(ngayBatDau, ngayHetHieuLuc) < 0)
                            {
                                check = false;
                            }
                        }
                    }
                    else if (kieuky.Equals("D"))
                    {
                        if (!HTKKFormater.isNullString(mskYear.Text) && !HTKKFormater.isNullString(mskMonth.Text) && !HTKKFormater.isNullString(mskDay.Text))
                        {
                            DateTime ngayBatDau = new DateTime(ConvertHelpers.ConvertToInt(mskYear.Text, 0), ConvertHelpers.ConvertToInt(mskMonth.Text, 0), ConvertHelpers.ConvertToInt(mskDay.Text, 0));
                            DateTime ngayHetHieuLuc = new DateTime(ConvertHelpers.ConvertToInt(arrNgayRaQd[2], 0), ConvertHelpers.ConvertToInt(arrNgayRaQd[1], 0), ConvertHelpers.ConvertToInt(arrNgayRaQd[0], 0));
                            // Menu 28 with daily periods compares against a fixed date in the code
                            // instead of startDate.
                            if (menuID.Equals("28"))
                            {
                                if (DateTime.Compare(ngayBatDau, new DateTime(2016, 02, 01)) < 0)
                                {
                                    check = false;
                                }
                            }
                            else
                            {
                                if (DateTime.Compare(ngayBatDau, ngayHetHieuLuc) < 0)
                                {
                                    check = false;
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrown after logging, so CheckPeriodTncn's catch logs it again and passes it
                // on to its caller.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
            return check;
        }

        #endregion

        #region check KHAI ket qua tnc

        /// <summary>
        /// Only menu IDs in strMenuIDKQTNC are checked; every other ID returns true. periodInfo
        /// supplies only the period type, and the menu ID is the form's field.
        /// </summary>
        private bool CheckPeriodTncn(HTKKPeriodInfo periodInfo)
        {
            bool check = true;
            try
            {
                String kieuky = periodInfo.KieuKy;
                String strMenuIDKQTNC = "~28~29~30~31~32~33~34~35~37~38~39~";
                // The "~" delimiters make the match exact: "~3~" can't be found inside "~33~".
                if (strMenuIDKQTNC.IndexOf("~" + menuID + "~") > -1)
                {
                    //Check ngay lap
                    check = CheckHieuLucTK();
                    if (!check)
                    {
                        // IDs 33, 37, 29 and 39 share one message whatever the period type. For
                        // the rest the message depends on the type, with 28, and 38 for quarterly,
                        // getting their own.
                        if (menuID.Equals("33") || menuID.Equals("37") || menuID.Equals("29") || menuID.Equals("39"))
                        {
                            frmMessage objMessage = new frmMessage("0407", "3", "3", "Thông báo");
                            objMessage.ShowDialog();
                        }
                        else if (kieuky.Equals("M"))
                        {
                            if (menuID.Equals("28"))
                            {
                                frmMessage objMessage = new frmMessage("0409", "3", "3", "Thông báo");
                                objMessage.ShowDialog();
                            }
                            else
                            {
                                frmMessage objMessage = new frmMessage("0404", "3", "3", "Thông báo");
                                objMessage.ShowDialog();
                            }
                        }
                        else if (kieuky.Equals("Q"))
                        {
                            if (menuID.Equals("28") || menuID.Equals("38"))
                            {
                                frmMessage objMessage = new frmMessage("0410", "3", "3", "Thông báo");
                                objMessage.ShowDialog();
                            }
                            else
                            {
                                frmMessage objMessage = new frmMessage("0405", "3", "3", "Thông báo");
                                objMessage.ShowDialog();
                            }
                        }
                        else if (kieuky.Equals("D"))
                        {
                            if (menuID.Equals("28"))
                            {
                                frmMessage objMessage = new frmMessage("0442", "3", "3", "Thông báo");
                                objMessage.ShowDialog();
                            }
                            else
                            {
                                frmMessage objMessage = new frmMessage("0406", "3", "3", "Thông báo");
                                objMessage.ShowDialog();
                            }
                        }
                        else
                        {
                            // Covers "Y" and any other period type not matched above.
                            if (menuID.Equals("28"))
                            {
                                frmMessage objMessage = new frmMessage("0413", "3", "3", "Thông báo");
                                objMessage.ShowDialog();
                            }
                            else
                            {
                                frmMessage objMessage = new frmMessage("0371", "3", "3", "Thông báo");
                                objMessage.ShowDialog();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
            return check;
        }
        #endregion

        #region check ky khai cua tot khai hai quan
        /// <summary>
        /// Fixed panel combination: the first ShowDetailpnVT1_2NgayThangQuyNam flag is on and every
        /// TuNgayDenNgay flag is off. ckNam is ticked and chkTKKy gets the same label as in the
        /// tax-code layout.
        /// </summary>
        private void SetLayoutToKhaiNamKyTuNgayDenNgay()
        {
            ShowDetailpnVT1_1CheckBox(false, false, true, false, true, false, false, false);
            ShowDetailpnVT1_2NgayThangQuyNam(true, false, false, false, false);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            ShowDetailpnVT1_5DanhMucNghe(false);

            ShowDetailpnVT2_PhuLucKeKhai(true);

            ckNam.Checked = true;
            chkTKKy.Text = "Tờ khai theo kỳ thanh toán";
        }

        #endregion

        #region Quy chung
        /// <summary>
        /// Sự kiện khi thay đổi Kỳ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbbKy_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Only for strKieuKy "7". Index 0 fills the first half-year and index 1 the
                // second. The end day comes from DaysInMonth, so index 1 gives "31/12/" plus the
                // year.
                if (strKieuKy == "7")
                {
                    if (cbbKy.SelectedIndex == 1)//6 thang cuoi nam
                    {
                        mskTuNgay.Text = "01/07" + mskYear.Text;
                        // A year that converts to 0 makes DaysInMonth throw; the catch logs it and
                        // rethrows.
                        mskDenNgay.Text = System.DateTime.DaysInMonth(ConvertHelpers.ConvertToInt(mskYear.Text, 0), 12) + "/12/" + mskYear.Text;
                    }
                    if (cbbKy.SelectedIndex == 0)//6 thang dau nam
                    {
                        mskTuNgay.Text = "01/01" + mskYear.Text;
                        mskDenNgay.Text = System.DateTime.DaysInMonth(ConvertHelpers.ConvertToInt(mskYear.Text, 0), 6) + "/06/" + mskYear.Text;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }
        #endregion

        /// <summary>
        /// Shows or hides the establishment-date field. For L1 it also repositions the field and
        /// grows or shrinks pnQuyetToan_LienTuc before calling Resize. Both paths end in
        /// SetPeriodCustom.
        /// </summary>
        private void chk_CoSoThanhLap_CheckedChanged(object sender, EventArgs e)
        {
            if (chk_CoSoThanhLap.Checked == true)
            {
                lbNgayPS.Visible = true;
                mskNgayPS.Visible = true;
                if (menuID == "L1")
                {
                    lbNgayPS.Location = new Point(this.chk_CoSoThanhLap.Location.X + 90, this.chk_CoSoThanhLap.Location.Y + 30);
                    mskNgayPS.Location = new Point(this.chk_CoSoThanhLap.Location.X + 190, this.chk_CoSoThanhLap.Location.Y + 27);
                    pnQuyetToan_LienTuc.Height = this.chk_CoSoThanhLap.Height + 40;
                    this.Resize();
                }

                // Bổ sung 2 chỉ tiêu để biết tờ khai có cơ sở mới thành lập hay không và ngày QĐ thành lập
                if (WinSettings.TTPeriodInfo.dicVar.ContainsKey("CoSoMoiThanhLap")) WinSettings.TTPeriodInfo.dicVar.Remove("CoSoMoiThanhLap");
                WinSettings.TTPeriodInfo.dicVar.Add("CoSoMoiThanhLap", "true");

                if (WinSettings.TTPeriodInfo.dicVar.ContainsKey("NgayThanhLap")) WinSettings.TTPeriodInfo.dicVar.Remove("NgayThanhLap");
                // Stores the date text as it is at the moment of checking.
                WinSettings.TTPeriodInfo.dicVar.Add("NgayThanhLap", this.mskNgayPS.Text);
            }
            else
            {
                lbNgayPS.Visible = false;
                mskNgayPS.Visible = false;
                if (menuID == "L1")
                {
                    pnQuyetToan_LienTuc.Height = this.chk_CoSoThanhLap.Height + 10;
                    // For L1, unchecking also clears the date so a stale value is not kept in the
                    // hidden field.
                    mskNgayPS.Text = "";

                    this.Resize();
                }

            }

            SetPeriodCustom();
        }

        private void mskNgayPS_Leave(object sender, EventArgs e)
        {
            // Stripping '/' and '_' turns an untouched mask such as "__/__/____" into an empty
            // string, so an empty field is left as it is and not formatted.
            if (!HTKKFormater.isNullString(mskNgayPS.Text.Replace("/", "").Replace("_", "")))
            {
                string strValueReplace = HTKKFormater.FormatDdmmyyyy(mskNgayPS.Text);
                mskNgayPS.Text = strValueReplace;
            }
        }
        /// <summary>
        /// Effective-date text read by CheckHieuLucTK and split on '/' as day/month/year.
        /// </summary>
        private string startDate;

    }

}
