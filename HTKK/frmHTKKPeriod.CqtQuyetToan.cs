/*
 * Manages the tax-period form's province and tax-office pickers, the period-kind and
 * settlement-case choices, and the checks run before a declaration is opened. Every choice is
 * written into the shared WinSettings objects (TTPeriodInfo, HTKKHeaderInfo, TTinChung,
 * ToKhaiInfo), which other parts of the form and program then read. NopTheoTinhCQT reads the menu
 * XML node and stores mode "1" or "2"; defaultCQT and checkCqtNoiNop both branch on that mode, so
 * NopTheoTinhCQT must run before them. For settlement cases, TruongHopQuyetToan fills the case
 * combo, selecting a case sets MaQuyetToan, and CheckTruongHopQuyetToan checks the entered dates
 * against the XML node for that code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using System.Drawing;
using System.Drawing.Printing;
using System.Xml;
using FarPoint.Win.Spread;
using TAX.HTKK.Business;
using TAX.HTKK.ComputeHash;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;

namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        #region Event

        /// <summary>
        /// Maps the chosen province name to its code through dicTinhTP, a name-to-code dictionary.
        /// From that code it builds the department-level office code by appending "00": province
        /// code "ABC" gives "ABC00". It then copies that code and its name into both HTKKHeaderInfo
        /// and TTinChung. The placeholder "Chọn tỉnh" clears the province and returns before the
        /// two office combos are reset. Every exception is swallowed without logging.
        /// </summary>
        private void cboTinh_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string tenTinh = cboTinh.Text.Trim();
                if (tenTinh == "Chọn tỉnh")
                {
                    WinSettings.TTPeriodInfo.MaTinh = "";
                    WinSettings.TTPeriodInfo.TenTinh = "";
                    return;
                }

                // On a dictionary, FirstOrDefault with no match returns a default KeyValuePair
                // whose Value is null, so the next line's check skips an unknown name.
                var tinhTP = HTKKWinDictionaryDiaDanh.dicTinhTP.FirstOrDefault(x => x.Key == tenTinh);
                if (!string.IsNullOrEmpty(tinhTP.Value)) // Kiem tra code cua Tinh thanh
                {
                    // Clears the province, department and managing-office fields in TTPeriodInfo
                    // before the new province is stored. HTKKHeaderInfo and TTinChung are only
                    // overwritten below when a matching office is found, so they keep their old
                    // values otherwise.
                    ResetCQTTinhToEmpty(true, true, true);

                    WinSettings.TTPeriodInfo.MaTinh = tinhTP.Value;
                    WinSettings.TTPeriodInfo.TenTinh = tinhTP.Key;

                    string maCQTCapCuc = tinhTP.Value + "00";
                    // CoQuanThueCapCuc is keyed by office name with the code as value, so the
                    // search runs on values and the name is read back from the matching pair's
                    // Key.
                    if (HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.ContainsValue(maCQTCapCuc))
                    {
                        var cucCQT = HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.FirstOrDefault(x => x.Value == maCQTCapCuc);
                        if (!string.IsNullOrEmpty(cucCQT.Value))
                        {
                            WinSettings.HTKKHeaderInfo.maCQTCapCuc = maCQTCapCuc;
                            WinSettings.HTKKHeaderInfo.tenCQTCapCuc = cucCQT.Key;

                            WinSettings.TTinChung.maCQTCapCuc = maCQTCapCuc;
                            WinSettings.TTinChung.tenCQTCapCuc = cucCQT.Key;
                        }
                    }

                    string maCQTNoiNop = tinhTP.Value + "00";
                    // CoQuanThueQuanLy is keyed by code, so here a key lookup and the indexer give
                    // the office name directly.
                    if (HTKKWinDictionaryDiaDanh.CoQuanThueQuanLy.ContainsKey(maCQTNoiNop))
                    {
                        WinSettings.HTKKHeaderInfo.maCQTNoiNop = maCQTNoiNop;
                        WinSettings.HTKKHeaderInfo.tenCQTNoiNop = HTKKWinDictionaryDiaDanh.CoQuanThueQuanLy[maCQTNoiNop];

                        WinSettings.TTinChung.maCQTNoiNop = maCQTNoiNop;
                        WinSettings.TTinChung.tenCQTNoiNop = HTKKWinDictionaryDiaDanh.CoQuanThueQuanLy[maCQTNoiNop];
                    }
                    LoadPhuLucSpread();
                }

                // Reached for any province other than the placeholder, even one not found in the
                // dictionary; both office combos go back to their first item.
                if (cboCQTCuc.Items.Count > 0)
                    cboCQTCuc.SelectedIndex = 0;
                if (cboCQTChiCuc.Items.Count > 0)
                    cboCQTChiCuc.SelectedIndex = 0;
            }
            catch { }
        }

        /// <summary>
        /// Each flag clears one code/name pair in TTPeriodInfo only; HTKKHeaderInfo and TTinChung
        /// are left untouched.
        /// </summary>
        public void ResetCQTTinhToEmpty(bool resetTinh, bool resetCQTCapCuc, bool resetCQTQuanLy)
        {
            if (resetTinh)
            {
                WinSettings.TTPeriodInfo.MaTinh = "";
                WinSettings.TTPeriodInfo.TenTinh = "";
            }

            if (resetCQTCapCuc)
            {
                WinSettings.TTPeriodInfo.maCQTCapCuc = "";
                WinSettings.TTPeriodInfo.tenCQTCapCuc = "";
            }

            if (resetCQTQuanLy)
            {
                WinSettings.TTPeriodInfo.maCQTQuanLy = "";
                WinSettings.TTPeriodInfo.tenCQTQuanLy = "";
            }
        }

        /// <summary>
        /// Selects the combo items matching the stored department code (_maCQTCapCuc, matched on
        /// Value) and submission-office code (_maCQTNoiNop, matched on Key). In mode "2" the
        /// data-list index is used as is. In any other mode it is shifted by one, so the code
        /// expects the combo to hold one extra item before the data entries. An index past the end
        /// of the combo throws, and the exception is swallowed.
        /// </summary>
        private void defaultCQT()
        {
            try
            {
                if (!string.IsNullOrEmpty(WinSettings.HTKKHeaderInfo.tenCQTCapCuc) && dataCboCQTCapCuc != null)
                {
                    var index = dataCboCQTCapCuc.FindIndex(x => x.Value == _maCQTCapCuc);

                    if (WinSettings.ToKhaiInfo.NopTheoTinhCQT == "2")
                    {
                        if (index >= 0)
                            cboCQTCuc.SelectedIndex = index;
                    }
                    else
                    {
                        if (index >= 0)
                            cboCQTCuc.SelectedIndex = index + 1;
                    }
                }

                if (!string.IsNullOrEmpty(WinSettings.HTKKHeaderInfo.maCQTNoiNop) && dataCboCQTChiCuc != null)
                {
                    var indexchiCuc = dataCboCQTChiCuc.FindIndex(x => x.Key == _maCQTNoiNop);
                    if (WinSettings.ToKhaiInfo.NopTheoTinhCQT == "2")
                    {
                        if (indexchiCuc >= 0)
                            cboCQTChiCuc.SelectedIndex = indexchiCuc;

                    }
                    else
                    {
                        if (indexchiCuc >= 0)
                            cboCQTChiCuc.SelectedIndex = indexchiCuc + 1;
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Keeps the two tax-code checkboxes mutually exclusive. Unchecking the other box raises
        /// this handler again, but that call sees an unchecked sender and does nothing, so it does
        /// not loop. The sender must be a CheckBox because of the cast.
        /// </summary>
        private void chkMSTCaNhanToChuc_CheckedChanged(object sender, EventArgs e)
        {
            if (((CheckBox)sender).Name == "chkMSTCaNhan" && chkMSTCaNhan.Checked)
                chkMSTToChuc.Checked = false;

            if (((CheckBox)sender).Name == "chkMSTToChuc" && chkMSTToChuc.Checked)
                chkMSTCaNhan.Checked = false;
        }

        /// <summary>
        /// KieuKHBS is copied from the menu node, or set to empty when the attribute is missing. A
        /// missing NopTheoTinhCQT attribute sets the mode to empty and leaves the panel alone. A
        /// value other than "1" or "2" leaves the previous mode and panel unchanged.
        /// </summary>
        private void NopTheoTinhCQT()
        {
            WinSettings.ToKhaiInfo.KieuKHBS = WinSettings.xmlMenuNode.Attributes["KieuKHBS"] != null ? WinSettings.xmlMenuNode.Attributes["KieuKHBS"].Value : "";

            if (WinSettings.xmlMenuNode.Attributes["NopTheoTinhCQT"] == null)
            {
                WinSettings.ToKhaiInfo.NopTheoTinhCQT = "";
                return;
            }

            string NopTheoTinhCQT = WinSettings.xmlMenuNode.Attributes["NopTheoTinhCQT"].Value.ToString();
            switch (NopTheoTinhCQT)
            {
                case "1":
                    WinSettings.ToKhaiInfo.NopTheoTinhCQT = "1";
                    ShowDetailpnTinhCQT(true, true, true, NopTheoTinhCQT);
                    break;

                case "2":
                    WinSettings.ToKhaiInfo.NopTheoTinhCQT = "2";
                    // Mode "2" passes false as the first flag, while mode "1" shows all three
                    // parts.
                    ShowDetailpnTinhCQT(false, true, true, NopTheoTinhCQT);
                    break;
            }
        }

        /// <summary>
        /// Called directly rather than as an event handler. If both boxes are checked on entry, the
        /// first branch unchecks the business box, so the individual/organisation box wins.
        /// </summary>
        private void chkToChucCaNhanDoanhNghiepChuyenNhuong_CheckedChanged()
        {
            if (chkToChucCaNhanChuyenNhuong.Checked)
            {
                chkDoanhNghiepChuyenNhuong.Checked = false;
            }

            if (chkDoanhNghiepChuyenNhuong.Checked)
            {
                chkToChucCaNhanChuyenNhuong.Checked = false;
            }
        }

        /// <summary>
        /// First locks and unticks cell [0,0] of the appendix grid's first sheet and clears the
        /// select-all box. Then only specific menu and period combinations unlock that cell again.
        /// Month and quarter text go through ConvertToInt with default 0, so unparsable text falls
        /// outside every range and the cell stays locked.
        /// </summary>
        private void chkThuHo_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                SheetView objSheetView = axfpsPhuLuc.Sheets[0];
                objSheetView.Cells[0, 0].Value = false;
                objSheetView.Cells[0, 0].Locked = true;
                chkChonPhuLucKeKhaiAll.Checked = false;

                if (menuID == "71")
                {
                    if (!chkThuHo.Checked)
                    {
                        if (chkTKLanPS.Checked || chkTkhaiThang.Checked)
                        {
                            // Example: year "2021" with month "11" unlocks the cell, while month
                            // "10" keeps it locked.
                            if (mskYear.Text.Equals("2021") && (ConvertHelpers.ConvertToInt(mskMonth.Text, 0) >= 11 && ConvertHelpers.ConvertToInt(mskMonth.Text, 0) <= 12))
                            {
                                objSheetView.Cells[0, 0].Value = false;
                                objSheetView.Cells[0, 0].Locked = false;
                                chkChonPhuLucKeKhaiAll.Checked = false;
                            }
                        }
                        else if (chkTKQuy.Checked)
                        {
                            if (mskYear.Text.Equals("2021") && ConvertHelpers.ConvertToInt(cbbQuy.Text, 0) == 4)
                            {
                                objSheetView.Cells[0, 0].Value = false;
                                objSheetView.Cells[0, 0].Locked = false;
                                chkChonPhuLucKeKhaiAll.Checked = false;
                            }
                        }
                    }
                }
                else
                        if (menuID == "D4")//Bo sung 01/2022
                {
                    // For menu "D4" this runs whether or not chkThuHo is checked. Any 2022
                    // quarter, or months 2 to 12 of 2022, unlock the cell, and the appendix grid
                    // is reloaded only in this branch.
                    if (chkTKLanPS.Checked || chkTkhaiThang.Checked)
                    {
                        if (mskYear.Text.Equals("2022") && (ConvertHelpers.ConvertToInt(mskMonth.Text, 0) >= 2 && ConvertHelpers.ConvertToInt(mskMonth.Text, 0) <= 12))
                        {
                            objSheetView.Cells[0, 0].Value = false;
                            objSheetView.Cells[0, 0].Locked = false;
                            chkChonPhuLucKeKhaiAll.Checked = false;
                        }
                    }
                    else if (chkTKQuy.Checked)
                    {
                        if (mskYear.Text.Equals("2022"))
                        {
                            objSheetView.Cells[0, 0].Value = false;
                            objSheetView.Cells[0, 0].Locked = false;
                            chkChonPhuLucKeKhaiAll.Checked = false;
                        }
                    }
                    LoadPhuLucSpread();
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Returns false when any blocking message is shown. The checks do not stop at the first
        /// failure, so several dialogs can appear in a row. A mode other than "1" or "2" passes
        /// without checks, and any exception is logged and fails the check.
        /// </summary>
        private bool checkCqtNoiNop()
        {
            try
            {
                bool flg = true;
                if (WinSettings.ToKhaiInfo.NopTheoTinhCQT == "1")
                {
                    // Fails only when both the managing-office code and the province code are
                    // empty, or when both names are empty; either one being set is enough.
                    if (((string.IsNullOrEmpty(WinSettings.TTPeriodInfo.maCQTQuanLy) && string.IsNullOrEmpty(WinSettings.TTPeriodInfo.MaTinh))
                        || (string.IsNullOrEmpty(WinSettings.TTPeriodInfo.tenCQTQuanLy) && string.IsNullOrEmpty(WinSettings.TTPeriodInfo.TenTinh))))
                    {
                        frmMessage frmS = new frmMessage("0554", "3", "1", "Thông báo");
                        frmS.ShowDialog();
                        flg = false;
                    }

                    // Compares the first three characters of the department code with the province
                    // code. A department code shorter than three characters throws, and the catch
                    // then returns false.
                    if ((!string.IsNullOrEmpty(_maCQTCapCuc) && _maCQTCapCuc.Substring(0, 3).Equals(WinSettings.TTPeriodInfo.MaTinh))
                        )
                    {
                        frmMessage frmS = new frmMessage("0574", "3", "1", "Thông báo");
                        frmS.ShowDialog();
                        flg = false;
                    }

                    if (!string.IsNullOrEmpty(WinSettings.TTPeriodInfo.MaTinh))
                    {
                        // This message is shown whenever a province is set, but it does not clear
                        // flg, so it never blocks.
                        frmMessage frmS = new frmMessage("0590", "3", "1", "Thông báo");
                        frmS.ShowDialog();
                    }
                }
                else if (WinSettings.ToKhaiInfo.NopTheoTinhCQT == "2")
                {
                    if (string.IsNullOrEmpty(WinSettings.TTPeriodInfo.maCQTQuanLy) || string.IsNullOrEmpty(WinSettings.TTPeriodInfo.tenCQTQuanLy))
                    {
                        frmMessage frmS = new frmMessage("0536", "3", "1", "Thông báo");
                        frmS.ShowDialog();
                        flg = false;
                    }

                    if (menuID == "G5")
                    {
                        // For menu "G5" with a yearly period ("Y"), the managing office must be
                        // the same as the submission office.
                        if (WinSettings.TTPeriodInfo.KieuKy == "Y" && WinSettings.TTPeriodInfo.maCQTQuanLy != _maCQTNoiNop)
                        {
                            frmMessage frmS = new frmMessage("0567", "3", "1", "Thông báo");
                            frmS.ShowDialog();
                            flg = false;
                        }
                    }

                    if (menuID == "D2")
                    {
                        // For menu "D2", a five-character managing-office code whose last two
                        // characters are not "00" must equal _maCQTNoiNop. Example: "ABC12"
                        // against "ABC00" shows 0598. Codes ending in "00", such as those built
                        // from a province code, always pass this test.
                        if (WinSettings.TTPeriodInfo.maCQTQuanLy.Length == 5 && WinSettings.TTPeriodInfo.maCQTQuanLy.Substring(3, 2) != "00" && WinSettings.TTPeriodInfo.maCQTQuanLy != _maCQTNoiNop)
                        {
                            frmMessage frmS = new frmMessage("0598", "3", "1", "Thông báo");
                            frmS.ShowDialog();
                            flg = false;
                        }
                    }
                }

                return flg;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return false;
            }
        }

        /// <summary>
        /// Runs WinFnProcess conversions for groups of form names, separated by '~', from a source
        /// data version to "250". Each group goes through ConverDataVersion and
        /// ConverDataVersionKHBS; the first two groups give the KHBS call a list that also names
        /// the KHBS_ form. An exception in any call logs it and skips every conversion after it.
        /// </summary>
        private void convertDL_MGT_ND92()
        {
            try
            {
                string data = "";
                string cv = "";
                string cv250 = "";

                data = "01_GTGT~01_5_GTGT~01_6_GTGT~01_7_GTGT~01_1_TD_GTGT~01_2_TD_GTGT";
                cv = "240";
                cv250 = "250";
                
                WinFnProcess.ConverDataVersion(data, cv, cv250);

                data = "01_GTGT~01_5_GTGT~01_6_GTGT~01_7_GTGT~01_1_TD_GTGT~01_2_TD_GTGT~KHBS_01_GTGT";
                cv = "240";
                cv250 = "250";
                
                WinFnProcess.ConverDataVersionKHBS(data, cv, cv250);

                data = "04_GTGT";
                cv = "241";
                cv250 = "250";
                
                WinFnProcess.ConverDataVersion(data, cv, cv250);

                data = "04_GTGT~KHBS_04_GTGT";
                cv = "241";
                cv250 = "250";
                

                WinFnProcess.ConverDataVersionKHBS(data, cv, cv250);
                //Convert Tờ khai 01/CNKD
                data = "01_CNKD~01_1_CNKD";
                cv = "216";
                cv250 = "250";
                WinFnProcess.ConverDataVersion(data, cv, cv250);
                WinFnProcess.ConverDataVersionKHBS(data, cv, cv250);
                //Convert Phụ lục 01/BC_SDHD_CNKD
                data = "01BC_SDHD_CNKD";
                cv = "216";
                cv250 = "250";
                WinFnProcess.ConverDataVersion(data, cv, cv250);
                WinFnProcess.ConverDataVersionKHBS(data, cv, cv250);
                //Convert Tờ khai 01/XSBHDC
                data = "01_XSBHDC~01_1_XSBHDC";
                cv = "216";
                cv250 = "250";
                WinFnProcess.ConverDataVersion(data, cv, cv250);
                WinFnProcess.ConverDataVersionKHBS(data, cv, cv250);
                //Convert Tờ khai 01/TTS
                data = "01_TTS~01_1_TTS";
                cv = "216";
                cv250 = "250";
                WinFnProcess.ConverDataVersion(data, cv, cv250);
                WinFnProcess.ConverDataVersionKHBS(data, cv, cv250);
                //Convert Phụ lục 01/TKN_BHXSDC
                data = "01_TKN_BHXSDC";
                cv = "216";
                cv250 = "250";
                WinFnProcess.ConverDataVersion(data, cv, cv250);
                WinFnProcess.ConverDataVersionKHBS(data, cv, cv250);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }


        /// <summary>
        /// Marking every key as handled blocks typing, so this combo, like the others with such
        /// handlers, can only change through its drop-down list.
        /// </summary>
        private void cboCQTCuc_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        private void cboTinh_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }


        private void cboCQTChiCuc_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }
        #endregion

        #region QT-2012
        //Bo sung quyet toan thue 2012
        private void cboKieuKy_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                //Kiểu kỳ:
                //  1/ Kỳ Tháng
                //  2/ Kỳ Quý
                //  3/ Kỳ Tháng - Quý
                //  4/ Kỳ Quý - Tháng
                string kieuKy = cboKieuKy.SelectedValue.ToString();
                // SelectedValue is null when nothing is bound, which throws here and is logged.
                // KieuKyHoanThue stores the selected kind, while KieuKy follows the unit of the
                // end field. Kind "3" (month to quarter) becomes "Q" and kind "4" (quarter to
                // month) becomes "M". Any other value leaves both settings unchanged.
                if (kieuKy == "1")
                {
                    // Only the monthly kind clears the two fields. After switching to the other
                    // kinds, old text stays under the new mask.
                    mskTuThang.Text = ""; mskDenThang.Text = "";
                    lblTuThang.Text = "Từ tháng";
                    lblDenThang.Text = "Đến tháng";
                    // "00/0000" takes month/year such as "03/2012"; "0/0000" below takes
                    // quarter/year such as "2/2012".
                    mskTuThang.Mask = "00/0000";
                    mskDenThang.Mask = "00/0000";

                    WinSettings.TTPeriodInfo.KieuKyHoanThue = "1";
                    WinSettings.TTPeriodInfo.KieuKy = "M";
                }
                else
                    if (kieuKy == "2")
                    {
                        lblTuThang.Text = "Từ quý";
                        lblDenThang.Text = "Đến quý";
                        mskTuThang.Mask = "0/0000";
                        mskDenThang.Mask = "0/0000";

                        WinSettings.TTPeriodInfo.KieuKyHoanThue = "2";
                        WinSettings.TTPeriodInfo.KieuKy = "Q";
                    }
                    else
                        if (kieuKy == "3")
                        {
                            lblTuThang.Text = "Từ tháng";
                            lblDenThang.Text = "Đến quý";
                            mskTuThang.Mask = "00/0000";
                            mskDenThang.Mask = "0/0000";

                            WinSettings.TTPeriodInfo.KieuKyHoanThue = "3";
                            WinSettings.TTPeriodInfo.KieuKy = "Q";
                        }
                        else if (kieuKy == "4")
                        {
                            lblTuThang.Text = "Từ quý";
                            lblDenThang.Text = "Đến tháng";
                            mskTuThang.Mask = "0/0000";
                            mskDenThang.Mask = "00/0000";

                            WinSettings.TTPeriodInfo.KieuKyHoanThue = "4";
                            WinSettings.TTPeriodInfo.KieuKy = "M";
                        }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void cboKieuKy_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }
        #endregion

        private void cboTruongHopQT_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// For menus "M4" and "G3", only digits and backspace (char 8) are accepted.
        /// </summary>
        private void txtLanXuatBan_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (menuID == "M4" || menuID == "G3")
            {
                e.Handled = !(char.IsDigit(e.KeyChar) || e.KeyChar == 8);
            }
        }
        private void txtLanXuatBan_TextChanged(object sender, EventArgs e)
        {
            if (menuID == "M4" || menuID == "G3")
            {
                // A lone "0" is replaced by "1", so typing zero into the empty field gives 1.
                if (txtLanXuatBan.Text.Equals("0"))
                    txtLanXuatBan.Text = "1";
            }
        }

        #region Quyet Toan
        /// <summary>
        /// Clears the stored case first, so a case chosen on an earlier menu does not survive a
        /// menu without cases. The panel is shown and filled only when the menu node's
        /// TruongHopQuyetToan attribute is "1". It is then placed one pixel below pnTinhCQT's
        /// position and the layout is refreshed.
        /// </summary>
        private void TruongHopQuyetToan()
        {
            WinSettings.TTPeriodInfo.TenQuyetToan = "";
            WinSettings.TTPeriodInfo.MaQuyetToan = "";

            string truonnghopquyettoan = WinSettings.xmlMenuNode.Attributes["TruongHopQuyetToan"] != null ? WinSettings.xmlMenuNode.Attributes["TruongHopQuyetToan"].Value.Trim() : "";

            if (truonnghopquyettoan == "1")
            {
                pnTruongHopQT.Visible = true;
                SetDataTruongHopQuyetToan();
            }
            else
                pnTruongHopQT.Visible = false;

            pnTruongHopQT.Location = new Point(pnTinhCQT.Location.X, pnTinhCQT.Location.Y + 1);
            Resize();
        }

        private void SetDataTruongHopQuyetToan()
        {
            // With an empty dictionary the combo keeps whatever DataSource it had. Otherwise each
            // item is a KeyValuePair, so the combo shows Value and SelectedValue returns Key.
            Dictionary<string, string> listTruongHopQuyetToan = HTKKWinDictionaryDiaDanh.GetDataTruongHopQuyetToan(WinSettings.MenuID);
            if (listTruongHopQuyetToan.Count > 0)
            {
                cboTruongHopQT.DataSource = new BindingSource(listTruongHopQuyetToan, null);
                cboTruongHopQT.DisplayMember = "Value";
                cboTruongHopQT.ValueMember = "Key";
                cboTruongHopQT.Refresh();
            }
        }

        private void cboTruongHopQT_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string tenTruongHopQuyetToan = cboTruongHopQT.Text.Trim();
                // If SelectedValue is the whole pair rather than its Key, its ToString gives
                // "[key, name]". The Replace chain below removes the name, brackets, spaces and
                // commas. Example: "[01, Name]" becomes "01". A plain key passes through unchanged
                // unless it contains those characters.
                string maTruongHopQuyetToan = cboTruongHopQT.SelectedValue.ToString().Trim();

                if (!string.IsNullOrEmpty(maTruongHopQuyetToan) && !string.IsNullOrEmpty(tenTruongHopQuyetToan) && maTruongHopQuyetToan != tenTruongHopQuyetToan)
                {
                    string maQuyetToan = maTruongHopQuyetToan.Replace(tenTruongHopQuyetToan, "").Replace("[", "").Replace("]", "").Replace(" ", "").Replace(",", "");

                    WinSettings.TTPeriodInfo.TenQuyetToan = tenTruongHopQuyetToan;
                    WinSettings.TTPeriodInfo.MaQuyetToan = maQuyetToan;
                }

                // Runs on every selection, even when no new code was stored above.
                CheckDongDenThangTheoQuyetToan();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Runs four independent checks, and each one applies only when its two fields are filled
        /// and visible and a case code is set. The first failing check shows a message and returns
        /// false. Any exception is logged and the check passes (returns true).
        /// </summary>
        private bool CheckTruongHopQuyetToan()
        {
            try
            {
                if (!string.IsNullOrEmpty(mskTuThang.Text.Trim()) && !string.IsNullOrEmpty(mskDenThang.Text.Trim()) && !string.IsNullOrEmpty(WinSettings.TTPeriodInfo.MaQuyetToan) && mskTuThang.Visible && mskDenThang.Visible)
                {
                    // Adding "01/" turns the month field "MM/yyyy" into a full "dd/MM/yyyy" date,
                    // such as "01/03/2012".
                    DateTime tuThang = ConvertHelpers.ConvertToDateTime("01/" + mskTuThang.Text.Trim(), "dd/MM/yyyy");
                    DateTime denThang = ConvertHelpers.ConvertToDateTime("01/" + mskDenThang.Text.Trim(), "dd/MM/yyyy");

                    XmlNode nodeTHQT = GetNodeTruongHopQuyetToan(WinSettings.MenuID, WinSettings.TTPeriodInfo.MaQuyetToan);

                    //Thong tin chung
                    string namTaiChinh = nodeTHQT.Attributes["NamTaiChinh"] == null ? "0" : nodeTHQT.Attributes["NamTaiChinh"].Value.Trim();
                    if (namTaiChinh == "0")//0: Nằm trong năm dương lich || 1: không nằm trong năm dương lịch
                    {
                        // In the calendar-year case with TuDenPhaiThuocNamQT "1", the start and
                        // end must both fall in the year typed in mskYear.
                        if (nodeTHQT != null && nodeTHQT.Attributes["TuDenPhaiThuocNamQT"] != null)
                        {                       
                            string phaiThuocNamQT = nodeTHQT.Attributes["TuDenPhaiThuocNamQT"].Value.Trim();
                            if (phaiThuocNamQT == "1")
                            {
                                if (tuThang.Year != Convert.ToInt32(mskYear.Text) || denThang.Year != Convert.ToInt32(mskYear.Text))
                                {
                                    frmMessage frmS = new frmMessage("0617", "3", "", "Thông báo");
                                    frmS.ShowDialog();
                                    return false;
                                }
                            }
                        }
                    }
                    else//Không nằm trong năm hiện hành
                    {
                        //Tu thang phai bang nh va den thang < nh
                        if (tuThang.Year > Convert.ToInt32(mskYear.Text) || denThang.Year < Convert.ToInt32(mskYear.Text))
                        {
                            frmMessage frmS = new frmMessage("0617", "3", "", "Thông báo");
                            frmS.ShowDialog();
                            return false;
                        }
                    }
                }

                if (!string.IsNullOrEmpty(mskTuNgay.Text.Trim()) && !string.IsNullOrEmpty(mskDenNgay.Text.Trim()) && !string.IsNullOrEmpty(WinSettings.TTPeriodInfo.MaQuyetToan) && mskTuNgay.Visible && mskDenNgay.Visible)
                {
                    DateTime tuNgay = ConvertHelpers.ConvertToDateTime(mskTuNgay.Text.Trim(), "dd/MM/yyyy");
                    DateTime denNgay = ConvertHelpers.ConvertToDateTime(mskDenNgay.Text.Trim(), "dd/MM/yyyy");

                    XmlNode nodeTHQT = GetNodeTruongHopQuyetToan(WinSettings.MenuID, WinSettings.TTPeriodInfo.MaQuyetToan);                   

                    //Thong tin chung
                    string namTaiChinh = nodeTHQT.Attributes["NamTaiChinh"] == null ? "0" : nodeTHQT.Attributes["NamTaiChinh"].Value.Trim();
                    if (namTaiChinh == "0")//0: Nằm trong năm dương lich || 1: không nằm trong năm dương lịch
                    {
                        if (nodeTHQT != null && nodeTHQT.Attributes["TuDenPhaiThuocNamQT"] != null)
                        {
                            string phaiThuocNamQT = nodeTHQT.Attributes["TuDenPhaiThuocNamQT"].Value.Trim();
                            if (phaiThuocNamQT == "1")
                            {
                                if (tuNgay.Year != Convert.ToInt32(mskYear.Text) || denNgay.Year != Convert.ToInt32(mskYear.Text))
                                {
                                    frmMessage frmS = new frmMessage("0617", "3", "", "Thông báo");
                                    frmS.ShowDialog();        
                                    return false;
                                }
                            }
                        }
                    }
                    else//Không nằm trong năm hiện hành
                    {
                        //Tu thang phai bang nh va den thang < nh
                        if (tuNgay.Year > Convert.ToInt32(mskYear.Text) || denNgay.Year < Convert.ToInt32(mskYear.Text))
                        {
                            frmMessage frmS = new frmMessage("0617", "3", "", "Thông báo");
                            frmS.ShowDialog();                    
                            return false;
                        }
                    }
                }

                //Check SO THANG                
                if (!string.IsNullOrEmpty(mskTuThang.Text.Trim()) && !string.IsNullOrEmpty(mskDenThang.Text.Trim()) && !string.IsNullOrEmpty(WinSettings.TTPeriodInfo.MaQuyetToan) && mskTuThang.Visible && mskDenThang.Visible)
                {                
                    // Counts months inclusively. 01/2012 to 12/2012 gives 0*12+12-1+1 = 12, and
                    // 07/2011 to 06/2012 gives 12+6-7+1 = 12.
                    int sht = (ConvertHelpers.ConvertToDateTime(mskDenThang.Text.Trim(), "MM/yyyy").Year - ConvertHelpers.ConvertToDateTime(mskTuThang.Text.Trim(), "MM/yyyy").Year) * 12
                                 + ConvertHelpers.ConvertToDateTime(mskDenThang.Text.Trim(), "MM/yyyy").Month - ConvertHelpers.ConvertToDateTime(mskTuThang.Text.Trim(), "MM/yyyy").Month + 1;

                    XmlNode nodeTHQT = GetNodeTruongHopQuyetToan(WinSettings.MenuID, WinSettings.TTPeriodInfo.MaQuyetToan);
                    if (nodeTHQT != null && nodeTHQT.Attributes["KhongQuaSoThang"] != null)
                    {
                        int sothangToiDa = Convert.ToInt32(nodeTHQT.Attributes["KhongQuaSoThang"].Value.Trim());
                        if (sht > sothangToiDa)
                        {
                            // Message 0618 is read from Message.xml by a relative path, and the
                            // limit and "tháng" are appended to it.
                            XMLMessage xmlmsg = new XMLMessage("../Project/Message.xml");
                            string msgSoThangVuotQua = xmlmsg.GetMessage("0618");

                            frmMessage frmS = new frmMessage("", msgSoThangVuotQua + " " + sothangToiDa + " tháng" , "3", "", "Thông báo");
                            frmS.ShowDialog();
                            return false;    
                        }
                    }
                }
                //Check SO NGAY              
                if (!string.IsNullOrEmpty(mskTuNgay.Text.Trim()) && !string.IsNullOrEmpty(mskDenNgay.Text.Trim()) && !string.IsNullOrEmpty(WinSettings.TTPeriodInfo.MaQuyetToan) && mskTuNgay.Visible && mskDenNgay.Visible)
                {
                    DateTime tuNgay = ConvertHelpers.ConvertToDateTime(mskTuNgay.Text.Trim(), "dd/MM/yyyy");
                    DateTime denNgay = ConvertHelpers.ConvertToDateTime(mskDenNgay.Text.Trim(), "dd/MM/yyyy");

                    // Uses the same inclusive month count with the days ignored, so 15/01/2012 to
                    // 01/02/2012 counts as 2 months.
                    int sht = (denNgay.Year - tuNgay.Year) * 12 + denNgay.Month - tuNgay.Month + 1;

                    XmlNode nodeTHQT = GetNodeTruongHopQuyetToan(WinSettings.MenuID, WinSettings.TTPeriodInfo.MaQuyetToan);
                    if (nodeTHQT != null && nodeTHQT.Attributes["KhongQuaSoThang"] != null)
                    {
                        int sothangToiDa = Convert.ToInt32(nodeTHQT.Attributes["KhongQuaSoThang"].Value.Trim());
                        if (sht > sothangToiDa)
                        {
                            XMLMessage xmlmsg = new XMLMessage("../Project/Message.xml");
                            string msgSoThangVuotQua = xmlmsg.GetMessage("0618");

                            frmMessage frmS = new frmMessage("", msgSoThangVuotQua + " " + sothangToiDa + " tháng", "3", "", "Thông báo");
                            frmS.ShowDialog();
                            return false;
                        }
                    }
                }

                //Check nam     
                if (!string.IsNullOrEmpty(mskTuNgay.Text.Trim()) && !string.IsNullOrEmpty(mskDenNgay.Text.Trim()) && !string.IsNullOrEmpty(WinSettings.TTPeriodInfo.MaQuyetToan) && mskTuNgay.Visible && mskDenNgay.Visible)
                {
                    DateTime tuNgay = ConvertHelpers.ConvertToDateTime(mskTuNgay.Text.Trim(), "dd/MM/yyyy");
                    XmlNode nodeTHQT = GetNodeTruongHopQuyetToan(WinSettings.MenuID, WinSettings.TTPeriodInfo.MaQuyetToan);
                    //Thong tin chung
                    string namTaiChinh = nodeTHQT.Attributes["NamTaiChinh"] == null ? "0" : nodeTHQT.Attributes["NamTaiChinh"].Value.Trim();
                    // Except for menus "C9" and "D6", a calendar-year case also needs the start
                    // date's year to equal mskYear. An unparsable year throws, is caught, and lets
                    // the check pass.
                    if (menuID != "C9" && menuID != "D6" && namTaiChinh == "0")
                    {                        
                        if (tuNgay.Year != Convert.ToInt32(mskYear.Text))
                        {
                            frmMessage frmS = new frmMessage("0617", "3", "", "Thông báo");
                            frmS.ShowDialog();
                            return false;    
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return true;
            }
        }
        #endregion
    }
}
