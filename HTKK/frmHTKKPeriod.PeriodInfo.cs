/*
 * Builds the reporting-period record for a declaration by reading the period form's controls into
 * an `HTKKPeriodInfo` object that the caller passes in. A common section first copies each visible
 * field, blanking most hidden ones, and sets flags for amendment, agent filing and transfer type.
 * A switch on `strKieuKy` then derives `KieuKy`, the period key `kyKKhai` and the
 * `TuNgay`/`DenNgay` range for month, quarter, year, single-day or free-range periods. Several
 * menu IDs get their own handling inside this switch. Any exception is logged and swallowed, so
 * the caller may get a partly filled object.
 */
using System;
using System.Windows.Forms;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {

        /// <summary>
        /// Fills `periodInfo` in place from the form's current control values. It must run after
        /// the caller has set `menuID` and `strKieuKy` and laid out the visible controls, because
        /// nearly every branch depends on those values. Assignments happen in a fixed order and a
        /// later one overwrites an earlier one. Fields the switch does not touch keep the values
        /// from the common section, and fields neither part touches keep whatever the object
        /// already held. A null `periodInfo` throws on the first assignment, and the catch at the
        /// end logs it.
        /// </summary>
        private void GetPeriodInfo(HTKKPeriodInfo periodInfo)
        {
            // Every step below shares this one try block, so a parse, a null or a date failure
            // stops the remaining assignments at that point.
            try
            {
                // The menu ID is copied first because case "29" later tests `periodInfo.menuID`
                // rather than `this.menuID`.
                periodInfo.menuID = this.menuID;

                // `Nam` always comes from the year box, whether it is visible or not. Many quarter
                // branches below read it back instead of reading the box again.
                periodInfo.Nam = this.mskYear.Text.Trim();
                // Each optional date and month field follows the same rule. A visible box supplies
                // its trimmed text, and a hidden box yields an empty string rather than leaving
                // the field unchanged.
                if (this.mskTuNgay.Visible)
                    periodInfo.TuNgay = this.mskTuNgay.Text.Trim();
                else
                    periodInfo.TuNgay = "";

                if (this.mskDenNgay.Visible)
                    periodInfo.DenNgay = this.mskDenNgay.Text.Trim();
                else
                    periodInfo.DenNgay = "";

                if (this.mskTuThang.Visible)
                    periodInfo.TuThang = this.mskTuThang.Text.Trim();
                else
                    periodInfo.TuThang = "";

                if (this.mskDenThang.Visible)
                    periodInfo.DenThang = this.mskDenThang.Text.Trim();
                else
                    periodInfo.DenThang = "";

                if (this.mskMonth.Visible)
                    periodInfo.Thang = this.mskMonth.Text.Trim();
                else
                    periodInfo.Thang = "";

                // `Quy` comes from the quarter combo when it is visible, defaulting to "1" when
                // nothing is selected. Otherwise it comes from `cbbKy`, or it is empty. Later
                // cases such as "15", "7", "20" and "19" build keys or dates from this value, not
                // from the combo.
                if (this.cbbQuy.Visible)
                {
                    if (this.cbbQuy.SelectedItem != null)
                        periodInfo.Quy = this.cbbQuy.SelectedItem.ToString();
                    else
                        periodInfo.Quy = "1";
                }
                else if (this.cbbKy.Visible)
                {
                    // Unlike the quarter combo, `cbbKy` has no null check. A visible `cbbKy` with
                    // no selection throws here.
                    periodInfo.Quy = this.cbbKy.SelectedItem.ToString();

                }
                else
                    periodInfo.Quy = "";

                // The day text is taken untrimmed. Cases that use the day later re-read the box
                // and pad it themselves.
                if (this.mskDay.Visible)
                    periodInfo.Ngay = this.mskDay.Text.ToString();
                else
                    periodInfo.Ngay = "";



                // Three controls can write `MaHSDuAnDT`, and the last one to write wins: this
                // combo first, then `txtMst`, then `txtMaHSDNHT_DADT`. An empty combo leaves the
                // field as it was.
                if (this.cbMaHSDNHT_DADT.Visible)
                {
                    if (this.cbMaHSDNHT_DADT.Text.Trim().Length > 0)
                    {
                        periodInfo.MaHSDuAnDT = this.cbMaHSDNHT_DADT.Text.Trim();
                    }
                }
                if (this.pnMst.Visible)
                {
                    // The delimiters make this a whole-code match. For example, menu "O1" becomes
                    // "~O1~", which is found in the list. A code such as "O" becomes "~O~", which
                    // is not, so it cannot match by substring.
                    if ("~O1~O2~O3~O4~O5~".IndexOf("~" + menuID + "~") >= 0)
                    {
                        periodInfo.MaHSDuAnDT = this.txtMst.Text.Trim();
                    }
                }

                if (this.pnLoaiTien.Visible)
                {
                    // Currency code and name are copied only for the listed menus while the
                    // currency panel is shown. All other menus leave both fields unchanged.
                    if ("~K2~K3~J7~E6~E7~D7~".IndexOf("~" + menuID + "~") >= 0)
                    {
                        if (this.cboLoaiTien.SelectedItem != null)
                        {
                            // The guard checks `SelectedItem`, not `SelectedValue`. With a
                            // selected item but no value binding, this `ToString` call throws.
                            periodInfo.DonViTinhMa = this.cboLoaiTien.SelectedValue.ToString();
                            periodInfo.DonViTinhTen = this.cboLoaiTien.Text;
                        }
                    }
                }

                if (this.pnThongBao.Visible)
                {
                    // Notice number and date are copied raw, including any spaces or mask
                    // characters.
                    periodInfo.SoTB = this.txtSoTb.Text;
                    periodInfo.NgayTb = this.mskNgayTb.Text;
                }
                if (txtMaHSDNHT_DADT.Visible)
                {
                    if (txtMaHSDNHT_DADT.Text.Trim().Length > 0)
                    {
                        // This is the final writer of `MaHSDuAnDT` in this method, so a non-empty
                        // value here replaces the values from `cbMaHSDNHT_DADT` and `txtMst`.
                        periodInfo.MaHSDuAnDT = txtMaHSDNHT_DADT.Text.Trim();
                    }
                }
                // While the checkbox is hidden, `ThuHo` keeps its previous value instead of being
                // blanked.
                if (this.chkThuHo.Visible)
                {
                    if (this.chkThuHo.Checked)
                    {
                        periodInfo.ThuHo = "TH";
                    }
                    else
                        periodInfo.ThuHo = "";
                }

                if (this.cboTruongHopQT.Visible)
                {
                    // The settlement name is always taken from the combo text. The code is taken
                    // only when a value is bound, so a missing value leaves `MaQuyetToan`
                    // unchanged.
                    periodInfo.TenQuyetToan = cboTruongHopQT.Text.Trim();
                    if (cboTruongHopQT.SelectedValue != null)
                        periodInfo.MaQuyetToan = cboTruongHopQT.SelectedValue.ToString().Trim();
                }

                // The supplementary-declaration date is kept only when `OptBosung` is checked.
                // Otherwise it is cleared.
                if (this.OptBosung.Checked)
                    periodInfo.NgayLapKHBS = this.mskNgayLapKHBS.Text.ToString();
                else
                    periodInfo.NgayLapKHBS = "";
                // `SelectedText` is the highlighted part of the combo's edit box, not the chosen
                // item. This usually assigns nothing. Several cases below set `NganhNgheKinhDoanh`
                // from `cboNganhKD.Text` instead.
                if (!string.IsNullOrEmpty(cboNganhKD.SelectedText))
                {
                    periodInfo.NganhNgheKinhDoanh = this.cboNganhKD.SelectedText;
                }
                // CR Quyết toán HĐLT
                if (this.pnQuyetToan_LienTuc.Visible)
                {
                    // The two checks are independent, so when both are ticked the second
                    // assignment wins and the value is "KL". When the panel is visible but neither
                    // is ticked, the field keeps its earlier value.
                    if (this.chkQTTungNam_HoatDongLienTuc.Checked)
                        periodInfo.DoanhNghiepHoatDongLienTuc = "LT";
                    if (this.chkQTNamDau_KhongHoatDongLienTuc.Checked)
                        periodInfo.DoanhNghiepHoatDongLienTuc = "KL";
                }
                else
                {
                    periodInfo.DoanhNghiepHoatDongLienTuc = string.Empty;
                }
                // Cr Lan thu
                if (this.OptChinhthuc.Checked)
                {
                    // For an official declaration (`OptChinhthuc`), menu "95" keeps the attempt
                    // number from `txtLan` and other menus clear it. Either way `LoaiToKhai` is
                    // "C". Otherwise `LoaiToKhai` becomes "B" with the trimmed attempt number,
                    // though the menu check below and case "0" can replace it.
                    if (menuID.Equals("95"))
                    {
                        periodInfo.SoLan = this.txtLan.Text;
                        periodInfo.LoaiToKhai = "C";
                    }
                    else
                    {
                        periodInfo.SoLan = string.Empty;
                        periodInfo.LoaiToKhai = "C";
                    }
                }
                else
                {
                    periodInfo.SoLan = this.txtLan.Text.Trim();
                    periodInfo.LoaiToKhai = "B";

                }
                // CR Khai thay
                if (this.chkToChucKhaiThay.Checked)
                {
                    // `ToChucKhaiThay` is always written, as "1" or "0", so it never keeps a value
                    // from an earlier call.
                    periodInfo.ToChucKhaiThay = "1";
                }
                else
                {
                    periodInfo.ToChucKhaiThay = "0";
                }

                // CR CAN NHAN CHUYEN NHUONG VON
                if (this.pnChuyenNhuong.Visible)
                {
                    // The first checkbox takes priority: if both are ticked the result is 1, if
                    // only the second it is 2, and if neither it is 0. While the panel is hidden,
                    // the field is left unchanged.
                    periodInfo.ToChucCNDNVonChuyenNhuong = this.chkToChucCaNhanChuyenNhuong.Checked ? 1 : this.chkDoanhNghiepChuyenNhuong.Checked ? 2 : 0;
                }

                // For these four menus the non-official value becomes "T" instead of the "B" set
                // above. The official value stays "C".
                if (menuID.Equals("G4") ||
                    menuID.Equals("N5") ||
                    menuID.Equals("H5") ||
                    menuID.Equals("O7"))
                {
                    if (this.OptChinhthuc.Checked)
                    {
                        periodInfo.LoaiToKhai = "C";
                    }
                    else
                    {
                        periodInfo.LoaiToKhai = "T";
                    }
                }

                // `strKieuKy` selects how the period is derived. Each case sets `KieuKy` and
                // `kyKKhai` and usually the date range, overwriting values from the common
                // section. Dates built with `ToString("dd/MM/yyyy")` use the current culture's
                // date separator in place of '/'. Dates built by string concatenation always
                // contain '/'.
                switch (this.strKieuKy)
                {
                    case ("10"):
                        // In this case the period key is just the year text, for example "2023".
                        periodInfo.kyKKhai = periodInfo.Nam;
                        periodInfo.KieuKy = "Y";
                        // For menu "95" this sets `SoLan` to the untrimmed `txtLan` text whichever
                        // option is checked. That replaces the trimmed value set for non-official
                        // declarations.
                        if (menuID == "95")
                            periodInfo.SoLan = this.txtLan.Text;
                        if (menuID == "19" || menuID == "22" || menuID == "95")
                        {
                            periodInfo.kyKKhai = periodInfo.Nam;
                            // `int.Parse` throws on an empty or non-numeric year. The catch then
                            // logs it, leaving the earlier fields set.
                            int Year = int.Parse(periodInfo.Nam);
                            DateTime tuNgay = new DateTime(Year, 1, 1);
                            // Adding one year and stepping back one day gives the last day of the
                            // year. For example, 2023 gives 01/01/2023, then 01/01/2024, then
                            // 31/12/2023.
                            DateTime tempNgay = tuNgay.AddYears(1);
                            DateTime denNgay = tempNgay.AddDays(-1);

                            // Day and month are padded to two digits, so the range becomes
                            // "01/01/2023" to "31/12/2023".
                            periodInfo.TuNgay = tuNgay.Day.ToString().PadLeft(2, '0') + "/" + tuNgay.Month.ToString().PadLeft(2, '0') + "/" + tuNgay.Year;
                            periodInfo.DenNgay = denNgay.Day.ToString().PadLeft(2, '0') + "/" + denNgay.Month.ToString().PadLeft(2, '0') + "/" + denNgay.Year;
                        }
                        break;
                    case ("12"):
                        periodInfo.kyKKhai = periodInfo.Nam;
                        periodInfo.KieuKy = "Y";

                        // The month range is copied raw here, even if those boxes are hidden. That
                        // replaces the empty values set for hidden boxes in the common section.
                        periodInfo.TuThang = this.mskTuThang.Text;
                        periodInfo.DenThang = this.mskDenThang.Text;
                        break;
                    case ("24"):
                        periodInfo.kyKKhai = periodInfo.Nam;
                        // This is the same full-calendar-year derivation as case "10", but it
                        // applies to every menu in this case, not just three.
                        int Year02 = int.Parse(periodInfo.Nam);
                        DateTime tuNgay02 = new DateTime(Year02, 1, 1);
                        DateTime tempNgay02 = tuNgay02.AddYears(1);
                        DateTime denNgay02 = tempNgay02.AddDays(-1);

                        periodInfo.TuNgay = tuNgay02.Day.ToString().PadLeft(2, '0') + "/" + tuNgay02.Month.ToString().PadLeft(2, '0') + "/" + tuNgay02.Year;
                        periodInfo.DenNgay = denNgay02.Day.ToString().PadLeft(2, '0') + "/" + denNgay02.Month.ToString().PadLeft(2, '0') + "/" + denNgay02.Year;

                        periodInfo.KieuKy = "Y";
                        // Only these three menus carry the issue number from `txtLanXuatBan`.
                        if (menuID == "L9" || menuID == "I1" || menuID == "I2")
                        {
                            periodInfo.LanXuatBan = this.txtLanXuatBan.Text.Trim();
                        }
                        break;
                    case ("5"):
                        if (this.chkTkhaiThang.Checked)
                        {

                            periodInfo.KieuKy = "M";
                            // The value 0 is passed as the conversion default. When either year or
                            // month comes back as 0, the break below leaves `KieuKy` as "M" with
                            // no dates or key set.
                            int nam = ConvertHelpers.ConvertToInt(this.mskYear.Text.Trim(), 0);
                            int thang = ConvertHelpers.ConvertToInt(this.mskMonth.Text.Trim(), 0);
                            if (nam == 0 || thang == 0) break;
                            DateTime tuNgay = new DateTime(nam, thang, 1);
                            // Month end is the first of the next month minus one day. For example,
                            // year 2024 and month 2 gives 01/03/2024 minus one day, which is
                            // "29/02/2024".
                            DateTime denNgay = tuNgay.AddMonths(1).AddDays(-1);
                            periodInfo.TuNgay = tuNgay.Day.ToString().PadLeft(2, '0') + "/" + tuNgay.Month.ToString().PadLeft(2, '0') + "/" + tuNgay.Year;
                            periodInfo.DenNgay = denNgay.Day.ToString().PadLeft(2, '0') + "/" + denNgay.Month.ToString().PadLeft(2, '0') + "/" + denNgay.Year;
                            // The month is padded, so "3" with year "2024" gives the key
                            // "03/2024".
                            periodInfo.Thang = this.mskMonth.Text.Trim().PadLeft(2, '0');

                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Thang + "/" + periodInfo.Nam;

                        }
                        else if (this.chkTKQuy.Checked)
                        {
                            periodInfo.KieuKy = "Q";
                            // With no quarter selected or an empty year, the branch stops after
                            // setting `KieuKy`.
                            if (this.cbbQuy.SelectedItem == null || HTKKFormater.isNullString(this.mskYear.Text)) break;
                            periodInfo.Quy = this.cbbQuy.SelectedItem.ToString();
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Quy + "/" + periodInfo.Nam;

                            int year = ConvertHelpers.ConvertToInt(periodInfo.Nam, 0);
                            int quy = ConvertHelpers.ConvertToInt(periodInfo.Quy, 0);
                            // A quarter maps to months (3q−2) to 3q. For example, quarter 3 of
                            // 2023 gives July to September, so the range is "01/07/2023" to
                            // "30/09/2023".
                            int fromMonth = quy * 3 - 2;
                            int toMonth = quy * 3;
                            periodInfo.TuNgay = new DateTime(year, fromMonth, 1).ToString("dd/MM/yyyy");
                            // `DaysInMonth` supplies the last day of the quarter's final month,
                            // which handles 30- and 31-day months without a lookup.
                            periodInfo.DenNgay = new DateTime(year, toMonth, DateTime.DaysInMonth(year, toMonth)).ToString("dd/MM/yyyy");
                        }
                        break;
                    case ("19"):
                        if (this.chkTkhaiThang.Checked)
                        {

                            periodInfo.KieuKy = "M";
                            int nam = ConvertHelpers.ConvertToInt(this.mskYear.Text.Trim(), 0);
                            int thang = ConvertHelpers.ConvertToInt(this.mskMonth.Text.Trim(), 0);

                            // This is the same zero check as in case "5". When it holds, only
                            // `KieuKy` is set and nothing else.
                            if (nam == 0 || thang == 0) break;

                            DateTime tuNgay = new DateTime(nam, thang, 1);
                            DateTime denNgay = tuNgay.AddMonths(1).AddDays(-1);
                            periodInfo.TuNgay = tuNgay.Day.ToString().PadLeft(2, '0') + "/" + tuNgay.Month.ToString().PadLeft(2, '0') + "/" + tuNgay.Year;
                            periodInfo.DenNgay = denNgay.Day.ToString().PadLeft(2, '0') + "/" + denNgay.Month.ToString().PadLeft(2, '0') + "/" + denNgay.Year;

                            periodInfo.kyKKhai = this.mskMonth.Text.Trim().ToString().PadLeft(2, '0') + "/" + this.mskYear.Text.Trim();
                        }
                        else if (this.chkTKQuy.Checked)
                        {
                            periodInfo.KieuKy = "Q";
                            if (this.cbbQuy.SelectedItem == null || HTKKFormater.isNullString(this.mskYear.Text.Trim())) break;


                            // The key is built straight from the combo and the year box, for
                            // example "2/2024". The dates below, however, come from
                            // `periodInfo.Nam` and `periodInfo.Quy` as set in the common section.
                            periodInfo.kyKKhai = this.cbbQuy.SelectedItem.ToString() + "/" + this.mskYear.Text.Trim();

                            int year = ConvertHelpers.ConvertToInt(periodInfo.Nam, 0);
                            // If the quarter combo was hidden in the common section, `Quy` is
                            // empty or holds `cbbKy`'s item. An empty value converts to 0, which
                            // gives month −2, and the `DateTime` constructor throws.
                            int quy = ConvertHelpers.ConvertToInt(periodInfo.Quy, 0);
                            int fromMonth = quy * 3 - 2;
                            int toMonth = quy * 3;
                            periodInfo.TuNgay = new DateTime(year, fromMonth, 1).ToString("dd/MM/yyyy");
                            periodInfo.DenNgay = new DateTime(year, toMonth, DateTime.DaysInMonth(year, toMonth)).ToString("dd/MM/yyyy");
                        }

                        // The business line and its value are read for both branches of this case.
                        // They replace anything set from `SelectedText` above.
                        if (this.cboNganhKD.Visible)
                        {
                            periodInfo.NganhNgheKinhDoanh = this.cboNganhKD.Text;
                            periodInfo.TieuMucHachToanVal = this.cboNganhKD.SelectedValue != null ? this.cboNganhKD.SelectedValue.ToString() : "";

                        }
                        break;
                    case ("27"):
                        if (this.chkTkhaiThang.Checked)
                        {

                            periodInfo.KieuKy = "M";
                            int nam;
                            // A year of "0" is replaced by the current year for the dates only.
                            // The key below still uses the raw box text, so it can read "05/0".
                            if (mskYear.Text.Trim().Equals("0"))
                                nam = DateTime.Now.Year;
                            else
                                nam = int.Parse(mskYear.Text.Trim());

                            // `int.Parse` throws on an empty month box, unlike the zero-checked
                            // conversion in the other month branches.
                            int thang = int.Parse(this.mskMonth.Text.Trim());

                            DateTime tuNgay = new DateTime(nam, thang, 1);
                            DateTime denNgay = tuNgay.AddMonths(1).AddDays(-1);
                            periodInfo.TuNgay = tuNgay.Day.ToString().PadLeft(2, '0') + "/" + tuNgay.Month.ToString().PadLeft(2, '0') + "/" + tuNgay.Year;
                            periodInfo.DenNgay = denNgay.Day.ToString().PadLeft(2, '0') + "/" + denNgay.Month.ToString().PadLeft(2, '0') + "/" + denNgay.Year;

                            periodInfo.kyKKhai = this.mskMonth.Text.Trim().ToString().PadLeft(2, '0') + "/" + this.mskYear.Text.Trim();
                        }
                        else if (this.chkTKQuy.Checked)
                        {
                            periodInfo.KieuKy = "Q";

                            // With no quarter selected, the key is the bare string "1" rather than
                            // a "quarter/year" pair.
                            periodInfo.kyKKhai = this.cbbQuy.SelectedItem != null ? this.cbbQuy.SelectedItem.ToString() + "/" + this.mskYear.Text.Trim() : "1";

                            int year = ConvertHelpers.ConvertToInt(periodInfo.Nam, 0);
                            int quy = ConvertHelpers.ConvertToInt(periodInfo.Quy, 0);
                            int fromMonth = quy * 3 - 2;
                            periodInfo.TuNgay = new DateTime(year, fromMonth, 1).ToString("dd/MM/yyyy");
                            // The range end is the quarter start plus three months minus one day.
                            // For example, quarter 4 gives 01/01 of the next year minus one day,
                            // which is "31/12".
                            periodInfo.DenNgay = new DateTime(year, fromMonth, 1).AddMonths(3).AddDays(-1).ToString("dd/MM/yyyy");
                        }
                        break;
                    case ("11"):
                        // The key is the year text, and the business line is added only when its
                        // combo is visible.
                        periodInfo.kyKKhai = periodInfo.Nam;
                        periodInfo.KieuKy = "Y";
                        if (this.cboNganhKD.Visible)
                        {
                            periodInfo.NganhNgheKinhDoanh = this.cboNganhKD.Text;
                            periodInfo.TieuMucHachToanVal = this.cboNganhKD.SelectedValue != null ? this.cboNganhKD.SelectedValue.ToString() : "";

                        }
                        break;
                    case ("22"):
                        // For these menus the year comes from the third '/'-separated part of the
                        // end date. For example, "15/08/2023" gives "2023". Text without two
                        // slashes makes `[2]` throw.
                        if (this.menuID == "80" || this.menuID == "82" || this.menuID == "C9" || this.menuID == "D6")
                        {
                            periodInfo.Nam = this.mskDenNgay.Text.Trim().Split('/')[2];
                        }
                        periodInfo.kyKKhai = periodInfo.Nam;
                        // This case takes the free date range as typed, untrimmed, and uses the
                        // year as the key.
                        periodInfo.TuNgay = this.mskTuNgay.Text;
                        periodInfo.DenNgay = this.mskDenNgay.Text;
                        periodInfo.KieuKy = "D_D";


                        break;
                    case ("26"):
                        periodInfo.KieuKy = "Y";
                        // A year that converts to 0 stops the case after `KieuKy` is set, so the
                        // dates and key stay as the common section left them.
                        int nam02 = ConvertHelpers.ConvertToInt(this.mskYear.Text.Trim(), 0);
                        if (nam02 == 0)
                            break;
                        periodInfo.TuNgay = this.mskTuNgay.Text;
                        periodInfo.DenNgay = this.mskDenNgay.Text;
                        periodInfo.kyKKhai = periodInfo.Nam;
                        // In this case the combo fills the unit fields
                        // (`DonViTinhTen`/`DonViTinhMa`), not the business-line fields. The code
                        // is copied only when a value is bound.
                        periodInfo.DonViTinhTen = this.cboNganhKD.Text;
                        if (this.cboNganhKD.SelectedValue != null)
                            periodInfo.DonViTinhMa = this.cboNganhKD.SelectedValue.ToString();
                        break;
                    case ("25"):
                        periodInfo.kyKKhai = periodInfo.Nam;
                        // The month range is taken raw with the year as key. `KieuKy` is set last,
                        // which has no effect on the other fields.
                        periodInfo.TuThang = this.mskTuThang.Text;
                        periodInfo.DenThang = this.mskDenThang.Text;
                        periodInfo.KieuKy = "Y";

                        break;
                    case ("39"):
                        periodInfo.TuThang = this.mskTuThang.Text;
                        periodInfo.DenThang = this.mskDenThang.Text;

                        // `mskTuThang` is read as "part/year". For example, "04/2023" gives the
                        // key "04/2023", `Nam` "2023", and "04" as the quarter or the month. Text
                        // without a '/' makes `Split('/')[1]` throw.
                        periodInfo.kyKKhai = this.mskTuThang.Text;
                        periodInfo.Nam = this.mskTuThang.Text.Split('/')[1];
                        if (this.chkTuQuyDenQuy.Checked)
                        {
                            periodInfo.KieuKy = "Q";
                            // When `chkTuQuyDenQuy` is ticked, the first part is stored as the
                            // quarter. Otherwise it is stored as the month.
                            periodInfo.Quy = this.mskTuThang.Text.Split('/')[0];

                        }
                        else
                        {
                            periodInfo.KieuKy = "M";
                            periodInfo.Thang = this.mskTuThang.Text.Split('/')[0];

                        }
                        if (this.cboNganhKD.Visible)
                        {
                            periodInfo.NganhNgheKinhDoanh = this.cboNganhKD.Text;
                            periodInfo.TieuMucHachToanVal = this.cboNganhKD.SelectedValue != null ? this.cboNganhKD.SelectedValue.ToString() : "";

                        }
                        break;
                    case ("43"):
                        periodInfo.TuThang = this.mskTuThang.Text;
                        periodInfo.DenThang = this.mskDenThang.Text;

                        // This case keys on the end month, while the year comes from the start
                        // month. For example, "01/2023" to "03/2023" gives the key "03/2023" and
                        // `Nam` "2023".
                        periodInfo.kyKKhai = this.mskDenThang.Text;
                        periodInfo.Nam = this.mskTuThang.Text.Split('/')[1];
                        // The chosen value is stored as is. A null `SelectedValue` throws here.
                        String typeHoanThue = this.cboKieuKy.SelectedValue.ToString();
                        periodInfo.KieuKyHoanThue = typeHoanThue;
                        // Types "1" and "4" map to "M" with the end month's first part. Types "2"
                        // and "3" map to "Q" with the same part as the quarter. Any other value
                        // leaves `KieuKy` unchanged.
                        if (typeHoanThue == "1")
                        {
                            periodInfo.KieuKy = "M";
                            periodInfo.Thang = this.mskDenThang.Text.Split('/')[0];
                        }
                        else if (typeHoanThue == "2")
                        {
                            periodInfo.KieuKy = "Q";
                            periodInfo.Quy = this.mskDenThang.Text.Split('/')[0];
                        }
                        else if (typeHoanThue == "3")
                        {
                            periodInfo.KieuKy = "Q";
                            periodInfo.Quy = this.mskDenThang.Text.Split('/')[0];
                        }
                        else if (typeHoanThue == "4")
                        {
                            periodInfo.KieuKy = "M";
                            periodInfo.Thang = this.mskDenThang.Text.Split('/')[0];
                        }
                        if (this.cboNganhKD.Visible)
                        {
                            periodInfo.NganhNgheKinhDoanh = this.cboNganhKD.Text;
                            periodInfo.TieuMucHachToanVal = this.cboNganhKD.SelectedValue != null ? this.cboNganhKD.SelectedValue.ToString() : "";

                        }
                        break;
                    case ("6"):
                        if (this.chkTkhaiThang.Checked)
                        {

                            periodInfo.KieuKy = "M";
                            int nam = ConvertHelpers.ConvertToInt(this.mskYear.Text.Trim(), 0);
                            int thang = ConvertHelpers.ConvertToInt(this.mskMonth.Text.Trim(), 0);

                            // Month branch: this is the same zero check and month-end derivation
                            // as case "5".
                            if (nam == 0 || thang == 0) break;

                            DateTime tuNgay = new DateTime(nam, thang, 1);
                            DateTime denNgay = tuNgay.AddMonths(1).AddDays(-1);
                            periodInfo.TuNgay = tuNgay.Day.ToString().PadLeft(2, '0') + "/" + tuNgay.Month.ToString().PadLeft(2, '0') + "/" + tuNgay.Year;
                            periodInfo.DenNgay = denNgay.Day.ToString().PadLeft(2, '0') + "/" + denNgay.Month.ToString().PadLeft(2, '0') + "/" + denNgay.Year;

                            periodInfo.kyKKhai = this.mskMonth.Text.Trim().ToString().PadLeft(2, '0') + "/" + this.mskYear.Text.Trim();
                        }
                        else if (this.chkTKQuy.Checked)
                        {
                            periodInfo.KieuKy = "Q";


                            int year = ConvertHelpers.ConvertToInt(periodInfo.Nam, 0);
                            int quy = ConvertHelpers.ConvertToInt(periodInfo.Quy, 0);
                            int fromMonth = quy * 3 - 2;
                            // For menu "96" no range is computed, so `TuNgay`/`DenNgay` keep the
                            // box values or empty strings from the common section.
                            if (this.menuID != "96")
                            {
                                periodInfo.TuNgay = new DateTime(year, fromMonth, 1).ToString("dd/MM/yyyy");
                                // Three months after the quarter start, minus one day. For
                                // example, quarter 2 gives 01/07 minus one day, which is "30/06".
                                periodInfo.DenNgay = new DateTime(year, fromMonth, 1).AddMonths(3).AddDays(-1).ToString("dd/MM/yyyy");
                            }
                            // The key is set after the dates. A null selection throws here, with
                            // the dates already written.
                            periodInfo.kyKKhai = this.cbbQuy.SelectedItem.ToString() + "/" + this.mskYear.Text.Trim();
                        }
                        break;
                    case ("8"):
                        periodInfo.KieuKy = "D";
                        // For a single-day period, the day, month and year are padded and joined.
                        // For example, "5", "7" and "2023" give "05/07/2023", which serves as the
                        // key and both range ends.
                        periodInfo.Ngay = this.mskDay.Text.Trim().PadLeft(2, '0');
                        periodInfo.Thang = this.mskMonth.Text.Trim().PadLeft(2, '0');
                        periodInfo.Nam = this.mskYear.Text.Trim();
                        periodInfo.kyKKhai = periodInfo.Ngay + "/" + periodInfo.Thang + "/" + periodInfo.Nam;
                        periodInfo.TuNgay = periodInfo.kyKKhai;
                        periodInfo.DenNgay = periodInfo.kyKKhai;
                        // The flag is set to 1 in this single-day case. Cases "13" with
                        // `chkTKLanPS` and "9" with `chkTKhaiLanXB` also set it.
                        periodInfo.ToKhaiPhatSinh = 1;
                        if (menuID == "47" || menuID == "K7")
                        {
                            periodInfo.CTDC = cbxCTDC.Checked;
                            periodInfo.LNDC = cbxLNDC.Checked;
                            // Unlike `Ngay`/`Thang`, this date uses the raw, unpadded box text.
                            // For example, it could be "5/7/2023".
                            periodInfo.NgayChiaCTLN = this.mskDay.Text + "/" + this.mskMonth.Text + "/" + this.mskYear.Text;
                        }
                        if (this.cboNganhKD.Visible)
                        {
                            periodInfo.NganhNgheKinhDoanh = this.cboNganhKD.Text;
                            periodInfo.TieuMucHachToanVal = this.cboNganhKD.SelectedValue != null ? this.cboNganhKD.SelectedValue.ToString() : "";
                        }
                        break;
                    case ("13"):
                        // When `chkTKLanPS` is ticked, this case is a single day, built the same
                        // way as case "8". Otherwise it is a year.
                        if (this.chkTKLanPS.Checked)
                        {
                            periodInfo.KieuKy = "D";
                            periodInfo.Ngay = this.mskDay.Text.Trim().PadLeft(2, '0');
                            periodInfo.Thang = this.mskMonth.Text.Trim().PadLeft(2, '0');
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Ngay + "/" + periodInfo.Thang + "/" + periodInfo.Nam;
                            periodInfo.TuNgay = periodInfo.Ngay + "/" + periodInfo.Thang + "/" + periodInfo.Nam;
                            periodInfo.DenNgay = periodInfo.Ngay + "/" + periodInfo.Thang + "/" + periodInfo.Nam;
                            periodInfo.ToKhaiPhatSinh = 1;
                        }
                        else
                        {
                            if (this.menuID != "T5")
                            {
                                periodInfo.KieuKy = "Y";
                                // The year range is built as plain text, "01/01/" + `Nam` and
                                // "31/12/" + `Nam`, with no parsing. So an empty year yields
                                // "01/01/" and "31/12/" without throwing.
                                periodInfo.kyKKhai = periodInfo.Nam = periodInfo.Nam;
                                periodInfo.TuNgay = "01/01/" + periodInfo.Nam;
                                periodInfo.DenNgay = "31/12/" + periodInfo.Nam;
                            }
                            else
                            {
                                periodInfo.KieuKy = "Y";
                                // For menu "T5" only the key is set. The dates stay as the common
                                // section left them.
                                periodInfo.kyKKhai = this.mskYear.Text.Trim();
                            }
                        }
                        break;
                    case ("18"):
                        if (this.chkTKLanPS.Checked)
                        {
                            periodInfo.KieuKy = "D";

                            // This is the single-day branch again. The range ends are built from
                            // the boxes before `Ngay`/`Thang`/`Nam` are assigned, with the same
                            // padded result.
                            periodInfo.TuNgay = this.mskDay.Text.Trim().PadLeft(2, '0') + "/" + this.mskMonth.Text.Trim().PadLeft(2, '0') + "/" + this.mskYear.Text.Trim();
                            periodInfo.DenNgay = this.mskDay.Text.Trim().PadLeft(2, '0') + "/" + this.mskMonth.Text.Trim().PadLeft(2, '0') + "/" + this.mskYear.Text.Trim();

                            periodInfo.Ngay = this.mskDay.Text.Trim().PadLeft(2, '0');
                            periodInfo.Thang = this.mskMonth.Text.Trim().PadLeft(2, '0');
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Ngay + "/" + periodInfo.Thang + "/" + periodInfo.Nam;
                        }
                        else if (this.chkTkhaiThang.Checked)
                        {
                            periodInfo.KieuKy = "M";
                            int nam = ConvertHelpers.ConvertToInt(this.mskYear.Text.Trim(), 0);
                            int thang = ConvertHelpers.ConvertToInt(this.mskMonth.Text.Trim(), 0);

                            // If neither `chkTKLanPS` nor `chkTkhaiThang` is ticked, this case
                            // sets no period fields. Only the `G3` issue number below can still
                            // apply.
                            if (nam == 0 || thang == 0) break;

                            DateTime tuNgay = new DateTime(nam, thang, 1);
                            DateTime denNgay = tuNgay.AddMonths(1).AddDays(-1);
                            periodInfo.TuNgay = tuNgay.Day.ToString().PadLeft(2, '0') + "/" + tuNgay.Month.ToString().PadLeft(2, '0') + "/" + tuNgay.Year;
                            periodInfo.DenNgay = denNgay.Day.ToString().PadLeft(2, '0') + "/" + denNgay.Month.ToString().PadLeft(2, '0') + "/" + denNgay.Year;

                            periodInfo.Thang = this.mskMonth.Text.Trim().PadLeft(2, '0');
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Thang + "/" + periodInfo.Nam;

                        }
                        // For menu "G3", `LanXuatBan` is copied whichever branch ran, including
                        // none.
                        if (menuID == "G3")
                        {
                            periodInfo.LanXuatBan = this.txtLanXuatBan.Text.Trim();
                        }

                        break;
                    case ("21"):
                        if (this.chkTKLanPS.Checked)
                        {
                            periodInfo.KieuKy = "D";

                            periodInfo.TuNgay = this.mskDay.Text.Trim().PadLeft(2, '0') + "/" + this.mskMonth.Text.Trim().PadLeft(2, '0') + "/" + this.mskYear.Text.Trim();
                            periodInfo.DenNgay = this.mskDay.Text.Trim().PadLeft(2, '0') + "/" + this.mskMonth.Text.Trim().PadLeft(2, '0') + "/" + this.mskYear.Text.Trim();

                            periodInfo.Ngay = this.mskDay.Text.Trim().PadLeft(2, '0');
                            periodInfo.Thang = this.mskMonth.Text.Trim().PadLeft(2, '0');
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Ngay + "/" + periodInfo.Thang + "/" + periodInfo.Nam;
                        }
                        else if (this.chkTkhaiThang.Checked)
                        {
                            periodInfo.KieuKy = "M";
                            int nam = ConvertHelpers.ConvertToInt(this.mskYear.Text.Trim(), 0);
                            int thang = ConvertHelpers.ConvertToInt(this.mskMonth.Text.Trim(), 0);
                            if (nam == 0 || thang == 0) break;
                            DateTime tuNgay = new DateTime(nam, thang, 1);
                            DateTime denNgay = tuNgay.AddMonths(1).AddDays(-1);
                            periodInfo.TuNgay = tuNgay.Day.ToString().PadLeft(2, '0') + "/" + tuNgay.Month.ToString().PadLeft(2, '0') + "/" + tuNgay.Year;
                            periodInfo.DenNgay = denNgay.Day.ToString().PadLeft(2, '0') + "/" + denNgay.Month.ToString().PadLeft(2, '0') + "/" + denNgay.Year;


                            periodInfo.Thang = this.mskMonth.Text.Trim().PadLeft(2, '0');
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Thang + "/" + periodInfo.Nam;

                        }
                        else if (this.chkTKQuy.Checked)
                        {
                            periodInfo.KieuKy = "Q";

                            // The dates are computed from `periodInfo.Nam` and `periodInfo.Quy` as
                            // the common section set them. Only afterwards are `Quy` and `Nam`
                            // re-read from the combo and year box to build the key.
                            int year = ConvertHelpers.ConvertToInt(periodInfo.Nam, 0);
                            int quy = ConvertHelpers.ConvertToInt(periodInfo.Quy, 0);
                            int fromMonth = quy * 3 - 2;
                            // `fromMonth` + 2 equals quarter × 3. For example, quarter 1 gives
                            // months 1 to 3 and the range "01/01" to "31/03".
                            int toMonth = fromMonth + 2;
                            periodInfo.TuNgay = new DateTime(year, fromMonth, 1).ToString("dd/MM/yyyy");
                            periodInfo.DenNgay = new DateTime(year, toMonth, DateTime.DaysInMonth(year, toMonth)).ToString("dd/MM/yyyy");
                            periodInfo.Quy = cbbQuy.SelectedItem.ToString();
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Quy + "/" + periodInfo.Nam;
                        }
                        break;
                    case ("14"):
                        periodInfo.KieuKy = "Q";

                        // A null quarter selection throws before any field in this case is set.
                        periodInfo.Quy = this.cbbQuy.SelectedItem.ToString();
                        periodInfo.Nam = this.mskYear.Text.Trim();
                        int fromMonth01 = ConvertHelpers.ConvertToInt(periodInfo.Quy, 0) * 3 - 2;
                        int toMonth01 = fromMonth01 + 2;
                        // An empty year skips the range, so the dates keep their common-section
                        // values. A non-empty, non-numeric year converts to 0, and the `DateTime`
                        // constructor throws.
                        if (!string.IsNullOrEmpty(periodInfo.Nam))
                        {
                            periodInfo.TuNgay = new DateTime(ConvertHelpers.ConvertToInt(periodInfo.Nam, 0), fromMonth01, 1).ToString("dd/MM/yyyy");
                            periodInfo.DenNgay = new DateTime(ConvertHelpers.ConvertToInt(periodInfo.Nam, 0), toMonth01, DateTime.DaysInMonth(ConvertHelpers.ConvertToInt(periodInfo.Nam, 0), toMonth01)).ToString("dd/MM/yyyy");
                        }
                        periodInfo.kyKKhai = periodInfo.Quy + "/" + periodInfo.Nam;
                        if (this.cboNganhKD.Visible)
                        {
                            periodInfo.NganhNgheKinhDoanh = this.cboNganhKD.Text;
                            // There is no null check here, so a visible combo with no bound value
                            // throws and the catch logs it.
                            periodInfo.TieuMucHachToanVal = this.cboNganhKD.SelectedValue.ToString();
                        }
                        break;
                    case ("17"):
                        periodInfo.KieuKy = "M";
                        // Month period: for example, "7" and "2024" give the key "07/2024" and the
                        // range "01/07/2024" to "31/07/2024".
                        periodInfo.Thang = this.mskMonth.Text.Trim().PadLeft(2, '0');
                        periodInfo.Nam = this.mskYear.Text.Trim();
                        periodInfo.kyKKhai = periodInfo.Thang + "/" + periodInfo.Nam;
                        int thang01 = ConvertHelpers.ConvertToInt(periodInfo.Thang, 0);
                        int nam01 = ConvertHelpers.ConvertToInt(periodInfo.Nam, 0);
                        periodInfo.TuNgay = new DateTime(nam01, thang01, 1).ToString("dd/MM/yyyy");
                        periodInfo.DenNgay = new DateTime(nam01, thang01, DateTime.DaysInMonth(nam01, thang01)).ToString("dd/MM/yyyy");
                        break;
                    case ("9"):
                        if (this.chkTKhaiLanXB.Checked)
                        {
                            periodInfo.KieuKy = "D";
                            // Menus "J8" and "J7" leave `LanXuatBan` unchanged. All other menus
                            // take the trimmed issue number.
                            if (menuID == "J8" || menuID == "J7")
                            {

                            }
                            else
                            {
                                periodInfo.LanXuatBan = this.txtLanXuatBan.Text.Trim();
                            }
                            periodInfo.Ngay = this.mskDay.Text.Trim().PadLeft(2, '0');
                            periodInfo.Thang = this.mskMonth.Text.Trim().PadLeft(2, '0');
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Ngay + "/" + periodInfo.Thang + "/" + periodInfo.Nam;
                            periodInfo.TuNgay = periodInfo.kyKKhai;
                            periodInfo.DenNgay = periodInfo.kyKKhai;
                        }
                        else if (this.chkTkhaiThang.Checked)
                        {
                            periodInfo.KieuKy = "M";
                            // This month branch does not pad, so "3" gives the key "3/2024",
                            // unlike the other cases' "03/2024".
                            periodInfo.Thang = this.mskMonth.Text.Trim();
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Thang + "/" + periodInfo.Nam;
                            int thang = ConvertHelpers.ConvertToInt(periodInfo.Thang, 0);
                            int nam = ConvertHelpers.ConvertToInt(periodInfo.Nam, 0);
                            periodInfo.TuNgay = new DateTime(nam, thang, 1).ToString("dd/MM/yyyy");
                            periodInfo.DenNgay = new DateTime(nam, thang, DateTime.DaysInMonth(nam, thang)).ToString("dd/MM/yyyy");
                        }
                        // The business line is copied only when an item is selected, for either
                        // branch. A selected item without a bound value throws on `SelectedValue`.
                        if (this.cboNganhKD.SelectedItem != null)
                        {
                            periodInfo.NganhNgheKinhDoanh = this.cboNganhKD.Text;
                            periodInfo.TieuMucHachToanVal = this.cboNganhKD.SelectedValue.ToString();
                        }
                        break;
                    case ("28"):
                        // When `ckNam` is ticked the key is the year. Otherwise it is
                        // "quarter/year", or empty when no quarter is chosen. Both paths copy the
                        // raw month range and the business line.
                        if (this.ckNam.Checked)
                        {
                            periodInfo.kyKKhai = this.mskYear.Text.Trim();
                            periodInfo.TuThang = this.mskTuThang.Text;
                            periodInfo.DenThang = this.mskDenThang.Text;
                            periodInfo.KieuKy = "Y";
                            periodInfo.NganhNgheKinhDoanh = this.cboNganhKD.Text;
                            periodInfo.TieuMucHachToanVal = this.cboNganhKD.SelectedValue.ToString();
                        }
                        else
                        {
                            periodInfo.kyKKhai = cbbQuy.SelectedItem != null ? this.cbbQuy.SelectedItem.ToString()
                                + "/" + this.mskYear.Text.Trim() : string.Empty;
                            periodInfo.TuThang = this.mskTuThang.Text;
                            periodInfo.DenThang = this.mskDenThang.Text;
                            periodInfo.KieuKy = "Q";
                            periodInfo.NganhNgheKinhDoanh = this.cboNganhKD.Text;
                            periodInfo.TieuMucHachToanVal = this.cboNganhKD.SelectedValue.ToString();

                        }
                        break;
                    case ("30"):
                        periodInfo.KieuKy = "Q";
                        // The quarter is normalised through the numeric conversion, so "2" stays
                        // "2" and non-numeric text becomes "0". A null selection throws on
                        // `ToString`.
                        periodInfo.Quy = ConvertHelpers.ConvertToInt(this.cbbQuy.SelectedItem.ToString(), 0).ToString();
                        periodInfo.Nam = this.mskYear.Text.Trim();
                        periodInfo.kyKKhai = periodInfo.Quy + "/" + periodInfo.Nam;
                        int year01 = ConvertHelpers.ConvertToInt(periodInfo.Nam, 0);
                        int quy01 = ConvertHelpers.ConvertToInt(periodInfo.Quy, 0);
                        // When both month-range boxes are visible, the range comes from them. For
                        // example, "04/2023" and "06/2023" give "01/04/2023" and "30/06/2023".
                        // `DaysInMonth` takes its year from `Nam`, not from the end-month text.
                        if (mskTuThang.Visible && mskDenThang.Visible)
                        {
                            periodInfo.TuNgay = "01/" + this.mskTuThang.Text;
                            periodInfo.DenNgay = DateTime.DaysInMonth(ConvertHelpers.ConvertToInt(periodInfo.Nam, 0), ConvertHelpers.ConvertToInt(this.mskDenThang.Text.Split('/')[0], 0)) + "/" + this.mskDenThang.Text;
                            periodInfo.TuThang = this.mskTuThang.Text;
                            periodInfo.DenThang = this.mskDenThang.Text;
                        }
                        else
                        {
                            periodInfo.TuNgay = new DateTime(year01, quy01 * 3 - 2, 1).ToString("dd/MM/yyyy");
                            periodInfo.DenNgay = new DateTime(year01, quy01 * 3, DateTime.DaysInMonth(year01, quy01 * 3)).ToString("dd/MM/yyyy");
                            // Without those boxes, the range and the "MM/yyyy" month bounds are
                            // derived from the quarter. For example, quarter 2 of 2023 gives
                            // "04/2023" and "06/2023".
                            periodInfo.TuThang = new DateTime(year01, quy01 * 3 - 2, 1).ToString("MM/yyyy");
                            periodInfo.DenThang = new DateTime(year01, quy01 * 3, DateTime.DaysInMonth(year01, quy01 * 3)).ToString("MM/yyyy");
                        }

                        break;
                    case ("31"):
                        if (this.chkTkhaiThang.Checked)
                        {
                            periodInfo.KieuKy = "M";
                            periodInfo.Thang = this.mskMonth.Text.Trim().ToString().PadLeft(2, '0');
                            periodInfo.Nam = this.mskYear.Text.Trim().ToString();
                            periodInfo.kyKKhai = periodInfo.Thang + "/" + periodInfo.Nam;
                            // The start date is plain text. For the end date, a year that converts
                            // to 0 is replaced by the current year, but only in `DenNgay`.
                            periodInfo.TuNgay = "01/" + periodInfo.Thang + "/" + periodInfo.Nam;
                            int thang = ConvertHelpers.ConvertToInt(periodInfo.Thang, 0);
                            int nam = ConvertHelpers.ConvertToInt(periodInfo.Nam, 0) == 0 ? DateTime.Now.Year : ConvertHelpers.ConvertToInt(periodInfo.Nam, 0);
                            periodInfo.DenNgay = new DateTime(nam, thang, DateTime.DaysInMonth(nam, thang)).ToString("dd/MM/yyyy");
                        }
                        else if (this.chkTKQuy.Checked)
                        {
                            periodInfo.KieuKy = "Q";
                            // A missing quarter defaults to "1", the same fallback as in the
                            // common section.
                            periodInfo.Quy = this.cbbQuy.SelectedItem != null ? this.cbbQuy.SelectedItem.ToString() : "1";
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Quy + "/" + periodInfo.Nam;
                            int nam = ConvertHelpers.ConvertToInt(periodInfo.Nam, 0);
                            int quy = ConvertHelpers.ConvertToInt(periodInfo.Quy, 0);
                            periodInfo.TuNgay = new DateTime(nam, quy * 3 - 2, 1).ToString("dd/MM/yyyy");
                            periodInfo.DenNgay = new DateTime(nam, quy * 3, DateTime.DaysInMonth(nam, quy * 3)).ToString("dd/MM/yyyy");
                            // Menus "32" and "34" skip the "MM/yyyy" month bounds and keep the
                            // month-range values from the common section.
                            if (menuID != "32" && menuID != "34")
                            {
                                periodInfo.TuThang = new DateTime(nam, quy * 3 - 2, 1).ToString("MM/yyyy");
                                periodInfo.DenThang = new DateTime(nam, quy * 3, DateTime.DaysInMonth(nam, quy * 3)).ToString("MM/yyyy");
                            }
                        }
                        break;
                    case ("32"):
                        periodInfo.KieuKy = "Q";
                        periodInfo.Quy = this.cbbQuy.SelectedItem.ToString();
                        periodInfo.Nam = this.mskYear.Text.Trim();
                        periodInfo.kyKKhai = periodInfo.Quy + "/" + periodInfo.Nam;
                        periodInfo.TuNgay = this.mskTuNgay.Text.Trim();
                        periodInfo.DenNgay = this.mskDenNgay.Text.Trim();
                        break;
                    case ("33"):
                        if (this.chkTkhaiThang.Checked)
                        {
                            periodInfo.KieuKy = "M";
                            periodInfo.Thang = this.mskMonth.Text.Trim().ToString().PadLeft(2, '0');
                            // A year of "0" becomes "1900", so `DaysInMonth` gets a valid year.
                            // For example, `Thang` "02" and `Nam` "2024" give the key "02/2024"
                            // and the range "01/02/2024" to "29/02/2024".
                            periodInfo.Nam = this.mskYear.Text.Trim().ToString() == "0" ? "1900" : this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Thang + "/" + periodInfo.Nam;
                            periodInfo.TuNgay = "01/" + periodInfo.kyKKhai;
                            periodInfo.DenNgay = DateTime.DaysInMonth(ConvertHelpers.ConvertToInt(periodInfo.Nam, 0), ConvertHelpers.ConvertToInt(periodInfo.Thang, 0)) + "/" + periodInfo.kyKKhai;
                        }
                        else
                        {
                            periodInfo.KieuKy = "D";
                            periodInfo.Ngay = this.mskDay.Text.Trim().PadLeft(2, '0');
                            periodInfo.Thang = this.mskMonth.Text.Trim().PadLeft(2, '0');
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Ngay + "/" + periodInfo.Thang + "/" + periodInfo.Nam;
                            periodInfo.TuNgay = periodInfo.kyKKhai;
                            periodInfo.DenNgay = periodInfo.kyKKhai;
                        }
                        // Both branches always copy the business line. A null `SelectedValue`
                        // throws here, after the period fields are set.
                        periodInfo.NganhNgheKinhDoanh = this.cboNganhKD.Text;
                        periodInfo.TieuMucHachToanVal = this.cboNganhKD.SelectedValue.ToString();
                        break;
                    case ("20"):
                        if (this.chkTkhaiThang.Checked)
                        {
                            periodInfo.KieuKy = "M";
                            periodInfo.Thang = this.mskMonth.Text.Trim().ToString().PadLeft(2, '0');
                            periodInfo.Nam = this.mskYear.Text.Trim().ToString();
                            periodInfo.kyKKhai = periodInfo.Thang + "/" + periodInfo.Nam;
                            // Both branches of this case take the date range from the free date
                            // boxes, not from a derived month or quarter.
                            periodInfo.TuNgay = this.mskTuNgay.Text.Trim();
                            periodInfo.DenNgay = this.mskDenNgay.Text.Trim();
                            if (this.menuID == "M4")
                            {
                                periodInfo.LanXuatBan = this.txtLanXuatBan.Text.Trim();
                            }
                        }
                        else
                        {
                            periodInfo.KieuKy = "Q";
                            periodInfo.Ngay = this.mskDay.Text.Trim().PadLeft(2, '0');
                            periodInfo.Thang = this.mskMonth.Text.Trim().PadLeft(2, '0');
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.TuNgay = this.mskTuNgay.Text.Trim();
                            periodInfo.DenNgay = this.mskDenNgay.Text.Trim();
                            // The key uses `periodInfo.Quy` from the common section, because this
                            // branch never reads the quarter combo.
                            periodInfo.kyKKhai = periodInfo.Quy + "/" + periodInfo.Nam;
                            if (this.menuID == "M4")
                            {
                                periodInfo.LanXuatBan = this.txtLanXuatBan.Text.Trim();
                            }
                        }
                        break;
                    case ("34"):
                        // Year period with a raw month range. The business-line value has no null
                        // check, so a missing value throws.
                        periodInfo.KieuKy = "Y";
                        periodInfo.Nam = this.mskYear.Text.Trim();
                        periodInfo.TuThang = this.mskTuThang.Text.Trim();
                        periodInfo.DenThang = this.mskDenThang.Text.Trim();
                        periodInfo.kyKKhai = this.mskYear.Text.Trim();
                        periodInfo.NganhNgheKinhDoanh = this.cboNganhKD.Text;
                        periodInfo.TieuMucHachToanVal = this.cboNganhKD.SelectedValue.ToString();
                        break;
                    case ("36"):
                        periodInfo.KieuKy = "Y";
                        periodInfo.Nam = this.mskYear.Text.Trim();
                        periodInfo.kyKKhai = this.mskYear.Text.Trim();

                        // Only menu "63" gets an explicit range, "01/01/yyyy" to "31/12/yyyy".
                        // Other menus keep the common-section dates.
                        if (this.menuID == "63")
                        {
                            periodInfo.TuNgay = new DateTime(ConvertHelpers.ConvertToInt(periodInfo.Nam, 0), 1, 1).ToString("dd/MM/yyyy");
                            periodInfo.DenNgay = new DateTime(ConvertHelpers.ConvertToInt(periodInfo.Nam, 0), 12, 31).ToString("dd/MM/yyyy");
                        }

                        break;
                    case ("0"):
                        // `LoaiToKhai` is forced to "C", overriding the choice made from
                        // `OptChinhthuc` above.
                        periodInfo.LoaiToKhai = "C";
                        periodInfo.KieuKy = "D";
                        periodInfo.Ngay = DateTime.Now.Day.ToString().PadLeft(2, '0');
                        periodInfo.Thang = DateTime.Now.Month.ToString().PadLeft(2, '0');
                        periodInfo.Nam = DateTime.Now.Year.ToString();
                        // The chained assignment gives the key and both range ends the same padded
                        // current date, for example "09/03/2024".
                        periodInfo.kyKKhai = periodInfo.TuNgay = periodInfo.DenNgay = periodInfo.Ngay + "/" + periodInfo.Thang + "/" + periodInfo.Nam;
                        if (menuID == "10" || menuID == "67")
                        {
                            // Menus "10" and "67" switch to "Q" with the quarter text, and take
                            // both range ends from the raw day, month and year boxes. The key
                            // stays as the current date.
                            periodInfo.KieuKy = "Q";
                            periodInfo.Quy = cbbQuy.Text.Trim();
                            periodInfo.Nam = mskYear.Text.Trim();
                            periodInfo.TuNgay = (this.mskDay.Text + "/" + this.mskMonth.Text + "/" + this.mskYear.Text);
                            periodInfo.DenNgay = (this.mskDay.Text + "/" + this.mskMonth.Text + "/" + this.mskYear.Text);
                        }
                        break;
                    case ("35"):
                        if (this.chkTKLanPS.Checked)
                        {
                            // Each branch of this case returns early when the `isNullString` check
                            // holds for any box it needs. That leaves `KieuKy` and the key unset
                            // for this call.
                            if (HTKKFormater.isNullString(this.mskDay.Text) || HTKKFormater.isNullString(this.mskMonth.Text)
                                || HTKKFormater.isNullString(this.mskYear.Text))
                                return;
                            periodInfo.KieuKy = "D";
                            periodInfo.TuNgay = this.mskDay.Text.Trim().PadLeft(2, '0') + "/" + this.mskMonth.Text.Trim().PadLeft(2, '0') + "/" + this.mskYear.Text.Trim();
                            periodInfo.DenNgay = this.mskDay.Text.Trim().PadLeft(2, '0') + "/" + this.mskMonth.Text.Trim().PadLeft(2, '0') + "/" + this.mskYear.Text.Trim();
                            periodInfo.Ngay = this.mskDay.Text.Trim().PadLeft(2, '0');
                            periodInfo.Thang = this.mskMonth.Text.Trim().PadLeft(2, '0');
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Ngay + "/" + periodInfo.Thang + "/" + periodInfo.Nam;
                        }
                        else if (this.chkTkhaiThang.Checked)
                        {
                            if (HTKKFormater.isNullString(this.mskMonth.Text)
                                || HTKKFormater.isNullString(this.mskYear.Text))
                                return;
                            periodInfo.KieuKy = "M";

                            periodInfo.Thang = mskMonth.Text.Trim().PadLeft(2, '0');

                            periodInfo.Nam = mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Thang + "/" + periodInfo.Nam;
                            periodInfo.TuNgay = "01/" + periodInfo.kyKKhai;
                            // The month end is the day count joined to the key. For example,
                            // `Thang` "04" and `Nam` "2023" give "30/04/2023".
                            periodInfo.DenNgay = DateTime.DaysInMonth(ConvertHelpers.ConvertToInt(periodInfo.Nam, 0), ConvertHelpers.ConvertToInt(periodInfo.Thang, 0)) + "/" + periodInfo.kyKKhai;

                        }
                        else if (this.chkTKQuy.Checked)
                        {
                            if (HTKKFormater.isNullString(this.cbbQuy.Text)
                                || HTKKFormater.isNullString(this.mskYear.Text))
                                return;
                            periodInfo.KieuKy = "Q";
                            // `cbbQuy.Text` passed the check above, but `SelectedItem` can still
                            // be null and throw here.
                            periodInfo.Quy = this.cbbQuy.SelectedItem.ToString();
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Quy + "/" + periodInfo.Nam;
                            int year = ConvertHelpers.ConvertToInt(periodInfo.Nam, 0);
                            int quy = ConvertHelpers.ConvertToInt(periodInfo.Quy, 0);
                            periodInfo.TuNgay = new DateTime(year, quy * 3 - 2, 1).ToString("dd/MM/yyyy");
                            periodInfo.DenNgay = new DateTime(year, quy * 3, DateTime.DaysInMonth(year, quy * 3)).ToString("dd/MM/yyyy");

                        }
                        else if (this.ckNam.Checked)
                        {
                            // In the year branch, the year and both month-range boxes must be
                            // filled before any field is set.
                            if (HTKKFormater.isNullString(this.mskYear.Text)
                                || HTKKFormater.isNullString(this.mskTuThang.Text)
                                || HTKKFormater.isNullString(this.mskDenThang.Text))
                                return;
                            periodInfo.KieuKy = "Y";
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = this.mskYear.Text.Trim();
                            periodInfo.TuThang = this.mskTuThang.Text;
                            periodInfo.DenThang = this.mskDenThang.Text;
                        }
                        break;
                    case ("42"):
                        if (this.chkTKKy.Checked)
                        {

                            // The `chkTKKy` branch keeps the typed free range and uses the start
                            // date as the key.
                            periodInfo.KieuKy = "D_D";

                            periodInfo.TuNgay = this.mskTuNgay.Text.Trim();
                            periodInfo.DenNgay = this.mskDenNgay.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.TuNgay;
                            // The check strips '/' and '_' before testing, so a blank mask is
                            // treated as empty. The year is then characters 4 to 7 of the date
                            // without slashes. For example, "15/08/2023" becomes "15082023", which
                            // gives "2023".
                            if (!HTKKFormater.isNullString(this.mskTuNgay.Text.Trim().Replace("/", "").Replace("_", "")))
                                periodInfo.Nam = this.mskTuNgay.Text.Trim().Replace("/", "").Substring(4, 4);
                        }
                        else if (this.chkTkhaiThang.Checked)
                        {
                            if (HTKKFormater.isNullString(this.mskMonth.Text)
                                || HTKKFormater.isNullString(this.mskYear.Text))
                                return;
                            periodInfo.KieuKy = "M";
                            periodInfo.Thang = mskMonth.Text.Trim().PadLeft(2, '0');
                            periodInfo.Nam = mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Thang + "/" + periodInfo.Nam;
                            periodInfo.TuNgay = "01/" + periodInfo.kyKKhai;
                            periodInfo.DenNgay = DateTime.DaysInMonth(ConvertHelpers.ConvertToInt(periodInfo.Nam, 0), ConvertHelpers.ConvertToInt(periodInfo.Thang, 0)) + "/" + periodInfo.kyKKhai;
                        }
                        else if (this.chkTKQuy.Checked)
                        {
                            if (HTKKFormater.isNullString(this.cbbQuy.Text)
                                || HTKKFormater.isNullString(this.mskYear.Text))
                                return;
                            periodInfo.KieuKy = "Q";
                            periodInfo.Quy = this.cbbQuy.SelectedItem.ToString();
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Quy + "/" + periodInfo.Nam;
                            int year = ConvertHelpers.ConvertToInt(periodInfo.Nam, 0);
                            int quy = ConvertHelpers.ConvertToInt(periodInfo.Quy, 0);
                            periodInfo.TuNgay = new DateTime(year, quy * 3 - 2, 1).ToString("dd/MM/yyyy");
                            periodInfo.DenNgay = new DateTime(year, quy * 3, DateTime.DaysInMonth(year, quy * 3)).ToString("dd/MM/yyyy");

                            // Unlike case "35", the quarter branch here also copies the raw
                            // month-range boxes.
                            periodInfo.TuThang = mskTuThang.Text;
                            periodInfo.DenThang = mskDenThang.Text;
                        }
                        else if (this.ckNam.Checked)
                        {
                            if (HTKKFormater.isNullString(this.mskYear.Text)
                                || HTKKFormater.isNullString(this.mskTuThang.Text)
                                || HTKKFormater.isNullString(this.mskDenThang.Text))
                                return;
                            // In the year branch, only `KieuKy`, `Nam` and the key are set, after
                            // the same empty checks as case "35".
                            periodInfo.KieuKy = "Y";
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = this.mskYear.Text.Trim();
                        }
                        break;
                    case ("15"):
                        periodInfo.KieuKy = "Q";
                        periodInfo.Nam = this.mskYear.Text.Trim();
                        // This case takes the free range as typed and builds the key from the
                        // common-section `Quy`, which can be empty. In that case the key is
                        // "/2023".
                        periodInfo.TuNgay = this.mskTuNgay.Text.Trim();
                        periodInfo.DenNgay = this.mskDenNgay.Text.Trim();
                        periodInfo.kyKKhai = periodInfo.Quy + "/" + periodInfo.Nam;
                        break;
                    case ("29"):
                        if (this.chkTKQuy.Checked)
                        {
                            periodInfo.KieuKy = "Q";
                            // The selected item is converted directly. A missing selection
                            // presumably falls back to the default 0, giving `Quy` "0" and a key
                            // such as "0/2023".
                            periodInfo.Quy = ConvertHelpers.ConvertToInt(this.cbbQuy.SelectedItem, 0).ToString();
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Quy + "/" + periodInfo.Nam;
                            if (periodInfo.menuID == "46")
                            {
                                // For menu "46", a year of "0" becomes the current year before the
                                // helpers compute the quarter's first and last days.
                                if (periodInfo.Nam == "0") periodInfo.Nam = DateTime.Now.Year.ToString();
                                periodInfo.TuNgay = ConvertHelpers.GetNgayDauQuy(ConvertHelpers.ConvertToInt(this.cbbQuy.SelectedItem, 0), ConvertHelpers.ConvertToInt(periodInfo.Nam, 0), 01, 01).ToString("dd/MM/yyyy");
                                periodInfo.DenNgay = ConvertHelpers.GetNgayCuoiQuy(ConvertHelpers.ConvertToInt(this.cbbQuy.SelectedItem, 0), ConvertHelpers.ConvertToInt(periodInfo.Nam, 0), 01, 01).ToString("dd/MM/yyyy");

                            }
                        }
                        else
                        {
                            periodInfo.KieuKy = "Y";
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = this.mskYear.Text.Trim();
                            if (periodInfo.menuID == "46")
                            {
                                // This repeats the year substitution for the year branch, then
                                // gives the full calendar year range as in case "10".
                                if (periodInfo.Nam == "0")
                                    periodInfo.Nam = DateTime.Now.Year.ToString();

                                int Year = int.Parse(periodInfo.Nam);
                                DateTime tuNgay = new DateTime(Year, 1, 1);
                                DateTime tempNgay = tuNgay.AddYears(1);
                                DateTime denNgay = tempNgay.AddDays(-1);

                                periodInfo.TuNgay = tuNgay.Day.ToString().PadLeft(2, '0') + "/" + tuNgay.Month.ToString().PadLeft(2, '0') + "/" + tuNgay.Year;
                                periodInfo.DenNgay = denNgay.Day.ToString().PadLeft(2, '0') + "/" + denNgay.Month.ToString().PadLeft(2, '0') + "/" + denNgay.Year;
                            }
                        }
                        break;
                    case ("37"):
                        // The two checks are independent. If both `chkTKKy` and `ckNam` are
                        // ticked, the year branch runs second and its values replace the range,
                        // key and type.
                        if (this.chkTKKy.Checked)
                        {
                            periodInfo.KieuKy = "Q";
                            periodInfo.TuNgay = this.mskTuNgay.Text.Trim();
                            periodInfo.DenNgay = this.mskDenNgay.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.TuNgay;
                            if (!HTKKFormater.isNullString(this.mskTuNgay.Text.Trim().Replace("/", "").Replace("_", "")))
                                periodInfo.Nam = this.mskTuNgay.Text.Trim().Replace("/", "").Substring(4, 4);
                        }
                        if (this.ckNam.Checked)
                        {
                            periodInfo.KieuKy = "Y";
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Nam;
                            // `int.Parse` throws on an empty year box. The catch logs it, leaving
                            // the earlier fields as set.
                            int Year = int.Parse(periodInfo.Nam);
                            DateTime tuNgay = new DateTime(Year, 1, 1);
                            DateTime tempNgay = tuNgay.AddYears(1);
                            DateTime denNgay = tempNgay.AddDays(-1);

                            periodInfo.TuNgay = tuNgay.Day.ToString().PadLeft(2, '0') + "/" + tuNgay.Month.ToString().PadLeft(2, '0') + "/" + tuNgay.Year;
                            periodInfo.DenNgay = denNgay.Day.ToString().PadLeft(2, '0') + "/" + denNgay.Month.ToString().PadLeft(2, '0') + "/" + denNgay.Year;
                        }
                        break;
                    case ("7"):
                        // `chkTKKy` selects type "K", otherwise "Q". The range is typed, and the
                        // key uses the common-section `Quy`.
                        if (this.chkTKKy.Checked)
                            periodInfo.KieuKy = "K";
                        else
                            periodInfo.KieuKy = "Q";
                        periodInfo.Nam = this.mskYear.Text.Trim();
                        periodInfo.TuNgay = this.mskTuNgay.Text.Trim();
                        periodInfo.DenNgay = this.mskDenNgay.Text.Trim();
                        periodInfo.kyKKhai = periodInfo.Quy + "/" + periodInfo.Nam;
                        break;
                    case ("38"):
                        periodInfo.KieuKy = "Q";
                        // A null quarter selection throws before any other field in this case is
                        // set.
                        periodInfo.Quy = this.cbbQuy.SelectedItem.ToString();
                        periodInfo.Nam = this.mskYear.Text.Trim();
                        // Trimming spaces and then slashes leaves an empty string for a blank date
                        // such as "  /  /". In that case the common-section dates are kept.
                        if (!this.mskTuNgay.Text.Trim().Trim('/').Equals(string.Empty))
                        {
                            periodInfo.TuNgay = this.mskTuNgay.Text.Trim();
                            periodInfo.DenNgay = this.mskDenNgay.Text.Trim();
                        }
                        periodInfo.kyKKhai = periodInfo.Quy + "/" + periodInfo.Nam;
                        periodInfo.DonViTinhTen = this.cboNganhKD.Text;
                        // The unit fields come from `cboNganhKD` here. With no null check, a
                        // missing value throws.
                        periodInfo.DonViTinhMa = cboNganhKD.SelectedValue.ToString();

                        break;


                    // Other values of `strKieuKy` set no type, key or range. The object keeps only
                    // what the common section wrote.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with this method's name and swallowed. The caller
                // receives no signal, and fields written before the failure keep their new values.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
