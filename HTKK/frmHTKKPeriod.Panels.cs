/*
 * Lays out the period-selection area of the period form and keeps its date fields consistent as
 * the user edits them. The ShowDetail methods switch sub-panels, check boxes and combo boxes on or
 * off and set a rough left-to-right or top-to-bottom order by giving each control a coordinate one
 * pixel past its neighbour. ArrangeHorizonPanel and ArrangeVerticalPanel then turn that order into
 * final positions and panel sizes. ShowDetailpnVT1_1CheckBox sets numberColCheckBox, which
 * ArrangeHorizonPanel reads to space check boxes, so the ShowDetail call has to come before the
 * arrange call. The Leave handlers pad and rebuild day, month, year and date-range text, reload
 * the appendix grid when a value differs from WinSettings.TTPeriodInfo, and log any exception
 * instead of rethrowing it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.IO.Compression;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using System.Xml.XPath;
using System.Xml.Schema;
using FarPoint.Win.Spread.Model;
using TAX.HTKK.ComputeHash;
using Ionic.Zip;
using FarPoint.Excel;

namespace HTKK {
    public partial class frmHTKKPeriod : Form {
        /// <summary>
        /// Places the visible controls of a panel in one or more rows, keeping the left-to-right
        /// order they already have. Check boxes on the same Y line go into columns
        /// numberColCheckBox wide; other controls share the panel width equally. If nothing is
        /// visible the panel is hidden. Callers should set visibility and order first, for example
        /// through ShowDetailpnVT1_1CheckBox.
        /// </summary>
        private void ArrangeHorizonPanel(Panel pn) {
            FormProcess.BeginControlUpdate(pn);

            // Collects the name and original X/Y of each visible control so they can be sorted by
            // X and then looked up by name in the panel.
            List<ControlProperties> ctrls = new List<ControlProperties>();
            int numberVisibleCtrs = 0;
            // The summed widths of the visible controls, used below to size the panel before it is
            // laid out.
            int totalWidth = 0;
            ControlProperties objControlPro = new ControlProperties();

            foreach (Control ctr in pn.Controls) {
                if (ctr.Visible) {
                    objControlPro.Name = ctr.Name;
                    objControlPro.X = ctr.Location.X;
                    objControlPro.Y = ctr.Location.Y;

                    ctrls.Add(objControlPro);

                    numberVisibleCtrs++;
                    totalWidth += ctr.Width;
                }
            }

            if (numberVisibleCtrs == 0) {
                pn.Visible = false;
            }
            else {
                pn.Visible = true;
                // The panel is first sized to fit its visible controls plus the ckbPadL margin, so
                // hiding controls shrinks it.
                pn.Size = new Size(totalWidth + ckbPadL, pn.Height);

                // The check-box panel is then widened to its parent's full width, so its columns
                // are spread across the whole form instead of the packed width.
                if (pn.Name == pnVT1_1CheckBox.Name) {
                    int width = pn.Parent.Width;
                    pn.Width = width;
                }

                //Sắp xếp lại x panel ngang theo điều kiện visible
                for (int k = 0; k < ctrls.Count - 1; k++) {
                    for (int l = k + 1; l < ctrls.Count; l++)
                        if (ctrls[k].X > ctrls[l].X) {
                            objControlPro = ctrls[k];
                            ctrls[k] = ctrls[l];
                            ctrls[l] = objControlPro;
                        }
                }

                // Maps each Y line to the zero-based column index of the latest check box placed
                // on it. The first check box on a line gets 0, the next 1, and so on, so boxes on
                // different rows are numbered separately.
                Dictionary<int, int> report = new Dictionary<int, int>();
                // Column count chosen by ShowDetailpnVT1_1CheckBox: 2 or 3 in the branches shown.
                // It is the divisor for column width below.
                int columnNumberCheckBox = this.numberColCheckBox;

                //Thu tu tang dan, Visible false -> ko tinh
                for (int k = 0; k < ctrls.Count; k++) {
                    // Nested lookup by name maps each sorted entry back to its live control, so
                    // positions are written to the real controls in sorted order.
                    foreach (Control ctr in pn.Controls) {
                        if (ctr.Name == ctrls[k].Name) {
                            //check box
                            if (ctr is CheckBox) {
                                // When the line is already in the dictionary its counter is
                                // removed and added back one higher. A line seen for the first
                                // time starts at column 0.
                                if (report.Count != 0) {
                                    if (report.ContainsKey(ctrls[k].Y)) {
                                        int tmpLineNumber = report[ctrls[k].Y];

                                        report.Remove(ctrls[k].Y);
                                        report.Add(ctrls[k].Y, tmpLineNumber + 1);
                                    }
                                    else {
                                        report.Add(ctrls[k].Y, 0);
                                    }
                                }
                                else {
                                    report.Add(ctrls[k].Y, 0);
                                }

                                int lineNumber = report[ctrls[k].Y];

                                // The substitute-declarant check box is placed a quarter of the
                                // way across, whatever its column number.
                                if (ctr.Name == chkToChucKhaiThay.Name) {
                                    ctr.Location = new Point(pn.Width / 4, ctrls[k].Y);
                                }
                                else if (ctr.Name == "chkTuQuyDenQuy") {
                                    // Same column formula as the general case, shifted 50 pixels
                                    // right. Example: Width 620, ckbPadL 10, 3 columns gives (620
                                    // - 20) / 3 = 200, so column 1 is at 210, plus 50 gives 260.
                                    int locationX = lineNumber * ((pn.Width - 2 * ckbPadL) / columnNumberCheckBox) + ckbPadL;
                                    ctr.Location = new Point(locationX + 50, ctrls[k].Y);
                                }
                                else {// Radio button trong truong hop binh thuong
                                    // Column start = index * ((Width - 2*ckbPadL) / columns) +
                                    // ckbPadL, using integer division. Example: Width 620, ckbPadL
                                    // 10, 3 columns gives a column width of 200 and starts of 10,
                                    // 210 and 410 for indexes 0, 1 and 2.
                                    int locationX = lineNumber * ((pn.Width - 2 * ckbPadL) / columnNumberCheckBox) + ckbPadL;
                                    ctr.Location = new Point(locationX, ctrls[k].Y);
                                }
                            }
                            //other control
                            else {
                                // Non-check-box controls get equal slices based on their index
                                // among all visible controls. For example, Width 600 with 3
                                // visible controls gives X of 0, 200 and 400, and Y is kept.
                                ctr.Location = new Point(k * (pn.Width / numberVisibleCtrs), ctr.Location.Y);
                            }
                        }
                    }
                }

                FormProcess.EndControlUpdate(pn);
            }
        }

        /// <summary>
        /// Stacks the visible controls of a panel top to bottom in their current Y order, with
        /// ckbPadL between them, then sets the panel height to the total. The
        /// date/month/quarter/year panel is handled differently, as noted below.
        /// </summary>
        private void ArrangeVerticalPanel(Panel pn) {
            FormProcess.BeginControlUpdate(pn);

            List<ControlProperties> ctrls = new List<ControlProperties>();
            int numberVisibleCtrs = 0;
            ControlProperties objControlPro = new ControlProperties();

            foreach (Control ctr in pn.Controls) {
                if (ctr.Visible) {
                    objControlPro.Name = ctr.Name;
                    objControlPro.Y = ctr.Location.Y;

                    ctrls.Add(objControlPro);

                    numberVisibleCtrs++;
                }
            }

            // Exchange sort by Y, so stacking follows the controls' current vertical order.
            for (int k = 0; k < ctrls.Count - 1; k++) {
                for (int l = k + 1; l < ctrls.Count; l++)
                    if (ctrls[k].Y > ctrls[l].Y) {
                        objControlPro = ctrls[k];
                        ctrls[k] = ctrls[l];
                        ctrls[l] = objControlPro;
                    }
            }

            int total_Height = 0;

            // For pnVT1_2NgayThangQuyNam no control is moved. total_Height ends as the height of
            // the last visible control in Y order plus ckbPadL, which becomes the panel height.
            if (pn.Name == pnVT1_2NgayThangQuyNam.Name) {
                for (int k = 0; k < ctrls.Count; k++) {
                    foreach (Control ctr in pn.Controls) {
                        if (ctr.Name == ctrls[k].Name) {
                            total_Height = ctr.Height + ckbPadL;
                        }
                    }
                }
            }
            else {
                for (int k = 0; k < ctrls.Count; k++) {
                    foreach (Control ctr in pn.Controls) {
                        if (ctr.Name == ctrls[k].Name) {
                            // Each control keeps its X and is moved to the running height. The
                            // running height then grows by this control's height and the gap, so
                            // the next control goes directly below.
                            ctr.Location = new Point(ctr.Location.X, total_Height);

                            total_Height = total_Height + ctr.Height + ckbPadL;
                        }
                    }
                }
            }

            // Only the height changes; with no visible controls the panel height becomes 0.
            pn.Size = new Size(pn.Size.Width, total_Height);

            FormProcess.EndControlUpdate(pn);
        }

        ///<summary>
        /// Fomat panel VT1_1CheckBox
        ///</summary>
        ///<param name="chkTKhaiLanXBShow">true show checkbox, false hide</param>
        ///<param name="chkTkhaiThangShow">true show checkbox, false hide</param>
        ///<param name="chkTKKyShow">true show checkbox, false hide</param>
        ///<param name="chkTKQuyShow">true show checkbox, false hide</param>
        ///<param name="ckNamShow">true show checkbox, false hide</param>
        ///<param name="chkTuThangDenThangShow">true show checkbox, false hide</param>
        ///<param name="chkTKLanPSShow">true show checkbox, false hide</param>
        private void ShowDetailpnVT1_1CheckBox(bool chkTKhaiLanXBShow, bool chkTkhaiThangShow, bool chkTKKyShow, bool chkTKQuyShow, bool ckNamShow,
            bool chkTuThangDenThangShow, bool chkTKLanPSShow, bool chkTuQuyDenQuyShow) {
            // Beyond the visibility flags, one of three layouts is chosen and numberColCheckBox is
            // set, which ArrangeHorizonPanel later uses as the column count.
            try {
                //Hien thi
                chkTKhaiLanXB.Visible = chkTKhaiLanXBShow;
                chkTkhaiThang.Visible = chkTkhaiThangShow;
                chkTKKy.Visible = chkTKKyShow;
                chkTKQuy.Visible = chkTKQuyShow;
                ckNam.Visible = ckNamShow;
                chkTuThangDenThang.Visible = chkTuThangDenThangShow;
                chkTuQuyDenQuy.Visible = chkTuQuyDenQuyShow;
                chkTKLanPS.Visible = chkTKLanPSShow;

                ////Sap xep lai
                if (!chkTKhaiLanXBShow && !chkTkhaiThangShow && chkTKKyShow && !chkTKQuyShow && ckNamShow && !chkTuThangDenThangShow && !chkTKLanPSShow && !chkTuQuyDenQuyShow) {
                    ckNam.Location = new Point(chkTKhaiLanXB.Location.X, ckNam.Location.Y);
                    chkTKKy.Location = new Point(ckNam.Location.X + 1, ckNam.Location.Y);

                    numberColCheckBox = 2;
                }
                else if (chkTkhaiThangShow && chkTKQuyShow && ckNamShow && chkTKLanPSShow) {
                    //So cot trong form gridview
                    numberColCheckBox = 2;

                    //set Height cua pnVT1_1CheckBox                
                    Control parent = ckNam.Parent;
                    // The parent panel is grown to twice its height plus ctrPadR - 5 so the second
                    // row fits. Example: 30 high with ctrPadR 8 becomes 63.
                    parent.Height = parent.Height * 2 + ctrPadR - 5;

                    //Sap xep lai
                    ckNam.Location = new Point(chkTKhaiLanXB.Location.X, ckNam.Location.Y);
                    chkTKQuy.Location = new Point(ckNam.Location.X + 1, ckNam.Location.Y);
                    // Second row sits one check-box height plus ctrPadR - 3 below the first row.
                    chkTkhaiThang.Location = new Point(ckNam.Location.X, ckNam.Location.Y + chkTkhaiThang.Height + ctrPadR - 3);
                    chkTKLanPS.Location = new Point(ckNam.Location.X + 1, ckNam.Location.Y + chkTkhaiThang.Height + ctrPadR - 3);

                    // Period type 35 adds the substitute-declarant check box as a third row and
                    // makes it visible below the month box. Its height is counted in the new panel
                    // height.
                    if (strKieuKy == "35") {
                        //set Height cua pnVT1_1CheckBox                
                        this.pnVT1_1CheckBox.Height = parent.Height + this.chkToChucKhaiThay.Height + ctrPadR - 5;

                        //Sap xep lai
                        //Hien thi phan to chuc khai thay
                        this.pnVT1_1CheckBox.Controls.Add(this.chkToChucKhaiThay);
                        this.chkToChucKhaiThay.Visible = true;
                        this.chkToChucKhaiThay.Location = new Point(ckNam.Location.X, this.chkTkhaiThang.Location.Y + this.chkToChucKhaiThay.Height + ctrPadR - 3);
                    }
                    // Period type 42 also moves the substitute-declarant box into this panel and
                    // grows it. Visibility and position are left as they are here.
                    if (strKieuKy == "42") {
                        //set Height cua pnVT1_1CheckBox                
                        this.pnVT1_1CheckBox.Height = parent.Height + this.chkToChucKhaiThay.Height + ctrPadR - 5;
                        this.pnVT1_1CheckBox.Controls.Add(this.chkToChucKhaiThay);

                    }
                }
                else {
                    // So cot trong form gridview
                    numberColCheckBox = 3;

                    // Sap xep lai hien thi 
                    int y = chkTKhaiLanXB.Location.Y;
                    chkTkhaiThang.Location = new Point(chkTKhaiLanXB.Location.X + 1, y);
                    chkTKKy.Location = new Point(chkTkhaiThang.Location.X + 1, y);
                    chkTKQuy.Location = new Point(chkTKKy.Location.X + 1, y);
                    ckNam.Location = new Point(chkTKQuy.Location.X + 1, y);
                    chkTuThangDenThang.Location = new Point(ckNam.Location.X + 1, y);
                    chkTKLanPS.Location = new Point(chkTuThangDenThang.Location.X + 1, y);
                    chkTuQuyDenQuy.Location = new Point(chkTKLanPS.Location.X + 1, y);
                }
            }
            catch (Exception ex) {
                // Errors are logged under the method name and not rethrown, so a layout failure
                // leaves the panel as far as it got.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        ///<summary>
        /// Fomat panel VT1_2NgayThangQuyNam
        ///</summary>
        ///<param name="pnNgayShow">true show panel, false hide</param>
        ///<param name="pnThangShow">true show panel, false hide</param>
        ///<param name="pnKyShow">true show panel, false hide</param>
        ///<param name="pnQuyShow">true show panel, false hide</param>
        ///<param name="pnNamShow">true show panel, false hide</param>
        private void ShowDetailpnVT1_2NgayThangQuyNam(bool pnNgayShow, bool pnThangShow, bool pnKyShow, bool pnQuyShow, bool pnNamShow) {
            // Layout updates on the container are suspended until the matching EndControlUpdate
            // below, so the visibility and position changes are applied together.
            FormProcess.BeginControlUpdate(pnVT1_2NgayThangQuyNam);

            pnNam.Visible = pnNamShow;
            pnNgay.Visible = pnNgayShow;
            pnKy.Visible = pnKyShow;
            pnQuy.Visible = pnQuyShow;
            pnThang.Visible = pnThangShow;

            //Dặt lại vị trí nam khi ko check pn ngày hoặc pn tháng
            pnThang.Location = new Point(pnNgay.Location.X + 1, pnThang.Location.Y);
            pnKy.Location = new Point(pnThang.Location.X + 1, pnKy.Location.Y);
            pnQuy.Location = new Point(pnKy.Location.X + 1, pnQuy.Location.Y);
            pnNam.Location = new Point(pnQuy.Location.X + 1, pnNam.Location.Y);

            FormProcess.EndControlUpdate(pnVT1_2NgayThangQuyNam);
        }

        ///<summary>
        /// Fomat panel VT1_3TuNgayDenNgay
        ///</summary>
        ///<param name="pnLanXuatBanShow">true show panel, false hide</param>
        ///<param name="pnTuNgayShow">true show panel, false hide</param>
        ///<param name="pnDenNgayShow">true show panel, false hide</param>
        ///<param name="pnTuThangShow">true show panel, false hide</param>
        ///<param name="pnDenThangShow">true show panel, false hide</param>
        private void ShowDetailpnVT1_3TuNgayDenNgay(bool pnLanXuatBanShow, bool pnTuNgayShow, bool pnDenNgayShow, bool pnTuThangShow, bool pnDenThangShow) {
            // Here the update bracket is on WinSettings.myHTKKSystems, not on the panel being
            // changed.
            FormProcess.BeginControlUpdate(WinSettings.myHTKKSystems);

            pnLanXuatBan.Visible = pnLanXuatBanShow;
            pnTuNgay.Visible = pnTuNgayShow;
            pnDenNgay.Visible = pnDenNgayShow;
            pnTuThang.Visible = pnTuThangShow;
            pnDenThang.Visible = pnDenThangShow;

            //Dặt lại vị trí panel khi ko check pn từ tháng hoặc pn đến tháng
            pnTuNgay.Location = new Point(pnLanXuatBan.Location.X + 1, pnTuNgay.Location.Y);
            pnDenNgay.Location = new Point(pnTuNgay.Location.X + 1, pnDenNgay.Location.Y);
            pnTuThang.Location = new Point(pnDenNgay.Location.X + 1, pnTuThang.Location.Y);
            pnDenThang.Location = new Point(pnTuThang.Location.X + 1, pnDenThang.Location.Y);

            FormProcess.EndControlUpdate(WinSettings.myHTKKSystems);
        }

        ///<summary>
        /// Fomat panel VT1_5DanhMucNghe
        ///</summary>
        ///<param name="pnVT1_5DanhMucNgheShow">true show panel, false hide</param>
        private void ShowDetailpnVT1_5DanhMucNghe(bool pnVT1_5DanhMucNgheShow) {
            this.pnVT1_5DanhMucNghe.Visible = pnVT1_5DanhMucNgheShow;
        }

        /// <summary>
        /// Shows or hides the tax-code panel.
        /// </summary>
        private void ShowDetailpnMst(bool pnMst) {
            this.pnMst.Visible = pnMst;
        }
        /// <summary>
        /// Shows or hides the currency panel.
        /// </summary>
        private void ShowDetailpnLoaiTien(bool pnLoaiTien) {
            this.pnLoaiTien.Visible = pnLoaiTien;
        }

        /// <summary>
        /// The flag controls the pnMaHSDNHT panel.
        /// </summary>
        private void ShowDetailpnMaHSDADT(bool pnMaHSDADT) {
            pnMaHSDNHT.Visible = pnMaHSDADT;
        }

        /// <summary>
        /// The flag controls the pnThongBao notice panel.
        /// </summary>
        private void ShowDetailpnSoTb(bool pnSoTb) {
            pnThongBao.Visible = pnSoTb;
        }

        ///<summary>
        /// Fomat panel VT1_4LanDauBoXung
        ///</summary>
        ///<param name="pnQuyetToan_LienTuc">true show panel, false hide</param>
        ///<param name="pnRDLanDauBoXungShow">true show panel, false hide</param>
        ///<param name="pnNgayLapShow">true show panel, false hide</param>
        private void ShowDetailpnVT1_4LanDauBoXung(bool pnQuyetToan_LienTuc, bool pnRDLanDauBoXungShow, bool pnNgayLapShow) {
            this.pnQuyetToan_LienTuc.Visible = pnQuyetToan_LienTuc;
            // The issue/supplement radio panel is changed only when WinSettings.MenuID is not
            // found inside the text "N7~". Otherwise it keeps its current visibility.
            if ("N7~".IndexOf(WinSettings.MenuID) < 0) pnRDLanDauBoXung.Visible = pnRDLanDauBoXungShow;
            // For menus 47 and K7 the settlement panel is always shown, 20 pixels high, with only
            // the two combo boxes visible. This overrides the pnQuyetToan_LienTuc flag given
            // above.
            if (menuID == "47" || menuID == "K7") {
                this.pnQuyetToan_LienTuc.Height = 20;
                this.pnQuyetToan_LienTuc.Visible = true;
                this.cbxCTDC.Visible = true;
                this.cbxLNDC.Visible = true;
                this.chkQTTungNam_HoatDongLienTuc.Visible = false;
                this.chkQTNamDau_KhongHoatDongLienTuc.Visible = false;
            }
            pnNgayLap.Visible = pnNgayLapShow;
            // Each panel is given a Y one pixel below the previous panel's Y (settlement, then
            // issue/supplement, then report date), setting their vertical order.
            pnRDLanDauBoXung.Location = new Point(pnRDLanDauBoXung.Location.X, this.pnQuyetToan_LienTuc.Location.Y + 1);
            pnNgayLap.Location = new Point(pnNgayLap.Location.X, pnRDLanDauBoXung.Location.Y + 1);
        }

        ///<summary>
        /// Fomat panel VT1
        ///</summary>
        ///<param name="pnVT1_1CheckBoxShow">true show panel, false hide</param>
        ///<param name="pnVT1_2NgayThangQuyNamShow">true show panel, false hide</param>
        ///<param name="pnVT1_3TuNgayDenNgayShow">true show panel, false hide</param>
        ///<param name="pnVT1_5DanhMucNgheShow">true show panel, false hide</param>
        ///<param name="pnVT1_4LanDauBoXungShow">true show panel, false hide</param>
        private void ShowDetailpnVT1(bool pnVT1_1CheckBoxShow, bool pnVT1_2NgayThangQuyNamShow, bool pnVT1_3TuNgayDenNgayShow, bool pnVT1_5DanhMucNgheShow,
            bool pnVT1_4LanDauBoXungShow) {
            // Sets only the visibility of the five VT1 sub-panels; their contents and positions
            // are handled by the other ShowDetail methods.
            this.pnVT1_1CheckBox.Visible = pnVT1_1CheckBoxShow;
            this.pnVT1_2NgayThangQuyNam.Visible = pnVT1_2NgayThangQuyNamShow;
            this.pnVT1_3TuNgayDenNgay.Visible = pnVT1_3TuNgayDenNgayShow;
            this.pnVT1_5DanhMucNghe.Visible = pnVT1_5DanhMucNgheShow;
            this.pnVT1_4LanDauBoXung.Visible = pnVT1_4LanDauBoXungShow;
        }

        ///<summary>
        /// Fomat panel VT2_PhuLucKeKhai
        ///</summary>
        ///<param name="pnVT2_PhuLucKeKhaiShow">true show panel, false hide</param>
        private void ShowDetailpnVT2_PhuLucKeKhai(bool pnVT2_PhuLucKeKhaiShow) {
            pnVT2_PhuLucKeKhai.Visible = pnVT2_PhuLucKeKhaiShow;
            // The appendix panel takes VT1's X and a Y one past pnQuy's Y. The button panel takes
            // the appendix panel's X and a Y one past pnNam's Y.
            this.pnVT2_PhuLucKeKhai.Location = new Point(pnVT1.Location.X, pnQuy.Location.Y + 1);

            pnVT3Button.Location = new Point(pnVT2_PhuLucKeKhai.Location.X, pnNam.Location.Y + 1);
        }

        ///<summary>
        /// Fomat panel VT1 chuyen nhuong
        ///</summary>
        ///<param name="showChkToChucCaNhanChuyenNhuong">true show checkbox, false hide</param>
        ///<param name="showChkDoanhNghiepChuyenNhuong">true show checkbox, false hide</param>
        private void ShowDetailpnVonChuyenNhuong(bool showChkToChucCaNhanChuyenNhuong, bool showChkDoanhNghiepChuyenNhuong) {
            // With neither option requested the transfer panel is hidden and both boxes are
            // cleared, so no stale choice stays checked.
            if (!showChkToChucCaNhanChuyenNhuong && !showChkDoanhNghiepChuyenNhuong) {
                pnChuyenNhuong.Visible = false;
                chkToChucCaNhanChuyenNhuong.Checked = false;
                chkDoanhNghiepChuyenNhuong.Checked = false;
            }
            else {
                pnChuyenNhuong.Visible = true;

                // Exactly one box ends up checked and both stay enabled. If both flags are true,
                // the organisation/individual box is the one checked.
                if (showChkToChucCaNhanChuyenNhuong) {
                    this.chkToChucCaNhanChuyenNhuong.Checked = true;
                    this.chkToChucCaNhanChuyenNhuong.Enabled = true;

                    this.chkDoanhNghiepChuyenNhuong.Checked = false;
                    this.chkDoanhNghiepChuyenNhuong.Enabled = true;
                }
                else {
                    this.chkDoanhNghiepChuyenNhuong.Checked = true;
                    this.chkDoanhNghiepChuyenNhuong.Enabled = true;

                    this.chkToChucCaNhanChuyenNhuong.Checked = false;
                    this.chkToChucCaNhanChuyenNhuong.Enabled = true;
                }

                //Đặt lại vị trí panel chuyển nhượng
                pnChuyenNhuong.Location = new Point(pnVT1_2NgayThangQuyNam.Location.X, pnVT1_2NgayThangQuyNam.Location.Y - pnVT1_2NgayThangQuyNam.Height + ctrPadR - 3);
            }
        }

        ///<summary>
        /// Fomat panel Tinh_CQT
        ///</summary>
        ///<param name="cboTinhShow">true show control, false hide</param>
        ///<param name="cboCQTCucShow">true show control, false hide</param>
        ///<param name="cboCQTChiCucShow">true show control, false hide</param>
        private void ShowDetailpnTinhCQT(bool cboTinhShow, bool cboCQTCucShow, bool cboCQTChiCucShow, string typeNopCQT) {
            try {
                // The container is shown when at least one of the three selectors is requested.
                // Each label follows its combo box.
                if (cboTinhShow || cboCQTCucShow || cboCQTChiCucShow) pnTinhCQT.Visible = true; else pnTinhCQT.Visible = false;

                cboTinh.Visible = cboTinhShow;
                lblTinh.Visible = cboTinhShow;

                cboCQTCuc.Visible = cboCQTCucShow;
                lblCQTCuc.Visible = cboCQTCucShow;

                cboCQTChiCuc.Visible = cboCQTChiCucShow;
                lblCQTChiCuc.Visible = cboCQTChiCucShow;

                // Tax-office data is loaded and a default chosen only when one of the tax-office
                // combo boxes is shown.
                if (cboCQTCucShow || cboCQTChiCucShow) {
                    getCQTCapCuc();

                    defaultCQT();
                }

                if (cboTinhShow) {
                    // The province dictionary is copied, and both the saved pair list and the key
                    // list come from that one copy, so they share the same order. Combo index i (i
                    // >= 1) therefore matches dataCboTinh[i - 1], because index 0 is the "Chọn
                    // tỉnh" prompt.
                    Dictionary<string, string> dic = new Dictionary<string, string>(HTKKWinDictionaryDiaDanh.dicTinhTP);

                    dataCboTinh = dic.ToList();
                    List<string> dataTinh = new List<string>();
                    dataTinh.Add("Chọn tỉnh");
                    dataTinh.AddRange(dic.Keys.ToList());
                    cboTinh.DataSource = dataTinh;
                }

                // Submission type "2" moves the sub-department panel into the department panel's
                // place and the department panel into the province panel's place. The container
                // then shrinks by the province panel's height plus 10.
                if (typeNopCQT.Equals("2")) {
                    pnCCT.Location = new Point(pnCQTCuc.Location.X, pnCQTCuc.Location.Y);
                    pnCQTCuc.Location = new Point(pnTinh.Location.X, pnTinh.Location.Y);
                    pnTinhCQT.Height = pnTinhCQT.Height - pnTinh.Height - 10;
                }

                // Resize is called after all visibility and position changes so it sees the final
                // layout.
                Resize();
            }
            catch (Exception ex) {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Xử lý sự kiện check Radio button quyết toán tự động or quyết toán từng lần PS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckedQTChanged(object sender, EventArgs e) {
            try {
                // A new unchecked CheckBox with an empty name is used when the sender is not a
                // check box. ResetpnVT1_1CheckBox then gets that empty name and false.
                CheckBox cb = new CheckBox();

                if (sender is CheckBox) cb = (CheckBox)sender;


                ResetpnVT1_1CheckBox(cb.Name, cb.Checked, pnQuyetToan_LienTuc);
            }
            catch (Exception ex) {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void chkChonPhuLucKeKhaiAll_CheckedChanged(object sender, EventArgs e) {
        }

        /// <summary>
        /// Sets the select column (column 0) of the first sheet on every unlocked row. Locked rows
        /// keep their value. The select-all box is then set to match, whatever was locked.
        /// </summary>
        private void axfpsPhuLucSetAllValues(Boolean value) {
            for (int i = 0; i < axfpsPhuLuc.Sheets[0].RowCount; i++) {
                if (!axfpsPhuLuc.Sheets[0].Cells[i, 0].Locked)
                    axfpsPhuLuc.Sheets[0].Cells[i, 0].Value = value;
            }
            chkChonPhuLucKeKhaiAll.Checked = value;
        }
        /// <summary>
        /// Locks or unlocks column 0 on every row of the first sheet and disables the select-all
        /// box while locked, so the two always agree.
        /// </summary>
        private void axfpsPhuLucLockAllValues(Boolean value) {
            for (int i = 0; i < axfpsPhuLuc.Sheets[0].RowCount; i++) {
                axfpsPhuLuc.Sheets[0].Cells[i, 0].Locked = value;
            }
            chkChonPhuLucKeKhaiAll.Enabled = !value;
        }

        private void mskDay_Leave(object sender, EventArgs e) {
            try {
                // Pads to two digits first, so "5" becomes "05" and compares correctly with the
                // stored two-digit TTPeriodInfo.Ngay.
                mskDay.Text = mskDay.Text.PadLeft(2, '0');

                if (pnVT2_PhuLucKeKhai.Visible) {
                    // Load lai phu luc neu ngay bi thay doi
                    if (!mskDay.Text.Equals(WinSettings.TTPeriodInfo.Ngay)) {
                        LoadPhuLucSpread();
                    }
                }

                // The version-dependent period update runs on every leave, changed or not.
                UpdatePeriodByVerSion();
            }
            catch (Exception ex) {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void mskMonth_Leave(object sender, EventArgs e) {
            try {
                // Nothing happens for an empty month. Both branches pad to two digits before any
                // comparison.
                if (mskMonth.Text.Length > 0) {
                    if (pnVT2_PhuLucKeKhai.Visible) {
                        mskMonth.Text = mskMonth.Text.PadLeft(2, '0');

                        // Load lai phu luc neu thang bi thay doi
                        if (!mskMonth.Text.Equals(WinSettings.TTPeriodInfo.Thang)) {
                            LoadPhuLucSpread();
                        }
                    }
                    else {
                        mskMonth.Text = mskMonth.Text.PadLeft(2, '0');
                    }

                    // For period-type value "11" with the monthly box checked, the date range
                    // becomes the whole month. Example: month 02 in 2024 gives 01/02/2024, and 1
                    // March 2024 minus one day gives 29/02/2024.
                    if (periodTypeValue.Equals("11")) {
                        // int.Parse throws on a non-numeric year; the exception is caught and
                        // logged below.
                        int year = int.Parse(mskYear.Text);

                        if (chkTkhaiThang.Checked) {
                            int month = int.Parse(mskMonth.Text);
                            mskTuNgay.Text = "01/" + month.ToString().PadLeft(2, '0') + "/" + year.ToString();


                            DateTime denNgay = new DateTime(year, month, 1).AddMonths(1);
                            denNgay = denNgay.AddDays(-1);
                            mskDenNgay.Text = denNgay.ToString("dd/MM/yyyy");
                        }
                    }

                    // Load lai combobox can cu khi "thang" bi thay doi
                    if (!mskMonth.Text.Equals(WinSettings.TTPeriodInfo.Thang)) {
                        loadDMNN_01GTGT();
                    }

                    // Passes the grid and the control lists to the shared leave-event handler with
                    // the tag "mskMonth_Leave", then runs the version-dependent period update.
                    WinDoWorkEvent.event_Leave(axfpsPhuLuc, listCheckBox, listMaskedTextBox, listComboBox, listRadioButton, "mskMonth_Leave");
                    UpdatePeriodByVerSion();
                }
            }
            catch (Exception ex) {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void Period_31() {
            try {
            }
            catch (Exception ex) {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void mskYear_Leave(object sender, EventArgs e) {
            try {
                // All updates below depend on a non-empty year. They rewrite the from/to month and
                // from/to date fields in turn, so later blocks can overwrite earlier ones.
                if (mskYear.Text.Length > 0) {
                    string ngayBatDauTaiChinh = WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh;
                    if (!HTKKFormater.IsYear(mskYear.Text)) {
                    }
                    else {
                        // A valid year is converted to a date and back with the "YYYY" format to
                        // normalise its text.
                        DateUtils dateUtils = new DateUtils();
                        DateTime date = (DateTime)dateUtils.ToDate(mskYear.Text, "YYYY");
                        mskYear.Text = dateUtils.ToString(date, "YYYY");
                    }

                    if (menuID.Equals("31")) {
                        Period_31();
                    }

                    // Menu 28 with the year box checked sets the month range to 01 to 02 of the
                    // new year, but only when the year differs from the saved one.
                    if (menuID.Equals("28")) {
                        if (ckNam.Checked) {
                            if (!mskYear.Text.Equals(WinSettings.TTPeriodInfo.Nam)) {
                                mskTuThang.Text = "01/" + mskYear.Text;
                                mskDenThang.Text = "02/" + mskYear.Text;
                            }
                        }
                    }
                    else {
                        // Other menus set a January to December month range when year is checked,
                        // quarter is not, and both month fields are visible.
                        if (ckNam.Checked && !chkTKQuy.Checked && mskTuThang.Visible && mskDenThang.Visible) {
                            mskTuThang.Text = "01/" + mskYear.Text;
                            mskDenThang.Text = "12/" + mskYear.Text;
                        }
                    }

                    if (mskTuNgay.Visible && mskDenNgay.Visible) {
                        // Date ranges are filled only when both date fields are visible and a
                        // financial-year start is configured.
                        if (!ngayBatDauTaiChinh.Equals("")) {
                            // The menu lists are comma-separated text and String.Contains matches
                            // substrings, so any menuID appearing in that text takes this branch.
                            if ("03,78,58,53,54,A2,A5,A6,A7,B3,B4,C1,C2,C3,C4,C5,N8".Contains(menuID) || "N8,C6,C7,T5,H4".Contains(menuID)) {
                                // The start setting gives the day/month part of the from-date:
                                // with "01/04" and 2024 the from-date is "01/04/2024". Its second
                                // and first parts go to NgayCuoiNamTaiChinh as month and day.
                                string[] ngayBatDauTaiChinhArr = ngayBatDauTaiChinh.Split('/');
                                mskTuNgay.Text = ngayBatDauTaiChinh + "/" + mskYear.Text;
                                DateUtils dateUtils = new DateUtils();
                                mskDenNgay.Text = dateUtils.ToString(GeneralFunctions.NgayCuoiNamTaiChinh(
                                                   ConvertHelpers.ConvertToInt(mskYear.Text, 0),
                                                   ConvertHelpers.ConvertToInt(ngayBatDauTaiChinhArr[1], 0),
                                                   ConvertHelpers.ConvertToInt(ngayBatDauTaiChinhArr[0], 0)),
                                               "DDMMYYYY");
                            }
                            else if (strKieuKy.Equals("15")) {
                                // Period type 15 uses the selected quarter (index + 1) for the
                                // first and last month. The last day comes from DaysInMonth, so
                                // leap years are handled. A non-numeric year skips the update.
                                int fdMonth = GeneralFunctions.QuarterToFirstMonth(cbbQuy.SelectedIndex + 1);
                                int ldMonth = GeneralFunctions.QuarterToLastMonth(cbbQuy.SelectedIndex + 1);
                                int year;
                                if (int.TryParse(mskYear.Text.Trim(), out year)) {
                                    DateTime fd = new DateTime(year, fdMonth, 1);
                                    DateTime ld = new DateTime(year, ldMonth, DateTime.DaysInMonth(year, ldMonth));
                                    mskTuNgay.Text = fd.ToString("dd/MM/yyyy");
                                    mskDenNgay.Text = ld.ToString("dd/MM/yyyy");
                                }
                            }
                            else {
                                // Default range is the calendar year, 01/01 to 31/12.
                                mskTuNgay.Text = "01/01/" + mskYear.Text;
                                mskDenNgay.Text = "31/12/" + mskYear.Text;
                            }
                        }
                    }

                    // Set thang tu - thang den
                    if (mskTuThang.Visible && mskDenThang.Visible) {
                        // For a quarterly period kind the month range follows the selected
                        // quarter. Otherwise it covers the whole year. Months are padded to two
                        // digits before "/year".
                        if (WinSettings.TTPeriodInfo.KieuKy.Equals("Q")) {
                            mskTuThang.Text = GeneralFunctions.QuarterToFirstMonth(cbbQuy.SelectedIndex + 1).ToString().PadLeft(2, '0') + "/" + mskYear.Text;
                            mskDenThang.Text = GeneralFunctions.QuarterToLastMonth(cbbQuy.SelectedIndex + 1).ToString().PadLeft(2, '0') + "/" + mskYear.Text;
                        }
                        else {
                            mskTuThang.Text = "01/" + mskYear.Text;
                            mskDenThang.Text = "12/" + mskYear.Text;
                        }
                    }

                    // Loai ky khai hang thang -> set lai tu ngay - den ngay theo ky da chon
                    if (periodTypeValue.Equals("11")) {
                        int year = int.Parse(mskYear.Text);
                        if (strKieuKy == "38") {
                            // Period type 38 delegates to setQuyByNgayBatDauTC, only when the
                            // quarter text and year both parse to positive numbers.
                            if (ConvertHelpers.ConvertToInt(cbbQuy.Text, 0) > 0 && ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 0) setQuyByNgayBatDauTC(ConvertHelpers.ConvertToInt(cbbQuy.Text, 0), ConvertHelpers.ConvertToInt(mskYear.Text, 0));
                        }
                        else
                        if (chkTkhaiThang.Checked) {
                            int month = int.Parse(mskMonth.Text);
                            mskTuNgay.Text = "01/" + month.ToString().PadLeft(2, '0') + "/" + year.ToString();


                            DateTime denNgay = new DateTime(year, month, 1).AddMonths(1);
                            denNgay = denNgay.AddDays(-1);
                            mskDenNgay.Text = denNgay.ToString("dd/MM/yyyy");
                        }
                        else if (chkTKKy.Checked) {
                            // Period index 1 ends on the last day of December and index 0 on the
                            // last day of June, both found with DaysInMonth for the entered year.
                            if (cbbKy.SelectedIndex == 1) {
                                mskTuNgay.Text = "01/07" + mskYear.Text;
                                mskDenNgay.Text = DateTime.DaysInMonth(ConvertHelpers.ConvertToInt(mskYear.Text, 0), 12) + "/12/" + mskYear.Text;
                            }

                            if (cbbKy.SelectedIndex == 0) {
                                mskTuNgay.Text = "01/01" + mskYear.Text;
                                mskDenNgay.Text = DateTime.DaysInMonth(ConvertHelpers.ConvertToInt(mskYear.Text, 0), 6) + "/06/" + mskYear.Text;
                            }
                        }

                        else {
                            // int.Parse throws if the quarter text is not numeric, so the
                            // exception handler is reached and the range stays unchanged.
                            int quarter = int.Parse(cbbQuy.Text);
                            DateTime fdTime = GeneralFunctions.GetNgayDauQuy(quarter, year, 1, 1);
                            DateTime ldTime = GeneralFunctions.GetNgayCuoiQuy(quarter, year, 1, 1);
                            mskTuNgay.Text = fdTime.ToString("dd/MM/yyyy");
                            mskDenNgay.Text = ldTime.ToString("dd/MM/yyyy");
                        }
                    }

                    // As in the day and month handlers, the appendix grid reloads only when
                    // visible and the year differs from the saved period.
                    if (pnVT2_PhuLucKeKhai.Visible) {
                        if (!mskYear.Text.Equals(WinSettings.TTPeriodInfo.Nam)) {
                            LoadPhuLucSpread();
                        }
                    }

                    SetPeriodCustom();

                    UpdatePeriodByVerSion();

                    // Load lai combobox can cu khi "nam" bi thay doi
                    if (!mskYear.Text.Equals(WinSettings.TTPeriodInfo.Nam)) {
                        loadDMNN_01GTGT();
                    }

                    // The sponsor/project code fields apply only from 2021. For earlier years each
                    // visible field is disabled and cleared; from 2021 each visible field is
                    // enabled again. Hidden fields are not touched.
                    if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2021) {
                        if (cbMaHSDNHT_DADT.Visible) {
                            cbMaHSDNHT_DADT.Enabled = false;
                            cbMaHSDNHT_DADT.Text = "";
                        }
                    }
                    else {
                        if (cbMaHSDNHT_DADT.Visible) {
                            cbMaHSDNHT_DADT.Enabled = true;
                        }
                    }

                    if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2021) {
                        if (txtMaHSDNHT_DADT.Visible) {
                            txtMaHSDNHT_DADT.Enabled = false;
                            txtMaHSDNHT_DADT.Text = "";
                        }
                    }
                    else {
                        if (txtMaHSDNHT_DADT.Visible) {
                            txtMaHSDNHT_DADT.Enabled = true;
                        }
                    }
                }
            }
            catch (Exception ex) {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void mskTuNgay_Leave(object sender, EventArgs e) {
            try {
                bool valid;
                // The text is parsed first. Reformatting and the appendix reload happen only when
                // it is a valid date; otherwise the text is left as typed.
                DateTime date = HTKKFormater.ConvertToDateTime(mskTuNgay.Text, out valid);

                if (valid) {
                    mskTuNgay.Text = HTKKFormater.FormatDdmmyyyy(mskTuNgay.Text);

                    if (pnVT2_PhuLucKeKhai.Visible) {
                        if (!mskTuNgay.Text.Equals(WinSettings.TTPeriodInfo.TuNgay)) {
                            LoadPhuLucSpread();
                        }
                    }
                }

                // The period update runs whether or not the date was valid.
                UpdatePeriodByVerSion();

                //Check and set Đến tháng theo quyết toán
                CheckNextDenThangTheoQuyetToan();
            }
            catch (Exception ex) {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void mskDenNgay_Leave(object sender, EventArgs e) {
            try {
                bool valid;
                // Same flow as the from-date handler: parse, and only on a valid date reformat and
                // reload the appendix if it differs from the saved to-date.
                DateTime date = HTKKFormater.ConvertToDateTime(mskDenNgay.Text, out valid);

                if (valid) {
                    mskDenNgay.Text = HTKKFormater.FormatDdmmyyyy(mskDenNgay.Text);

                    if (pnVT2_PhuLucKeKhai.Visible) {
                        if (!mskDenNgay.Text.Equals(WinSettings.TTPeriodInfo.DenNgay)) {
                            LoadPhuLucSpread();
                        }
                    }
                }

                UpdatePeriodByVerSion();
            }
            catch (Exception ex) {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
