/*
 * Sets which panels, check boxes and fields of frmHTKKPeriod are visible for the current menuID.
 * Nearly every SetLayout method calls the same chain of ShowDetail helpers in a fixed order:
 * option check boxes, date panel, range panel, first/supplement panel, industry list, appendix
 * panel. It then applies menuID-specific overrides and calls Resize. A later call or a direct
 * Visible assignment always overrides an earlier one, so the order of statements decides the final
 * layout. ResetpnVT1_2NgayThangQuyNam rebuilds the date panels from whichever option in
 * pnVT1_1CheckBox is checked and from strKieuKy, so layouts call it only after setting an option's
 * Checked. ResetpnVT1_1CheckBox keeps those options behaving as a mutually exclusive group.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using System.Text.RegularExpressions;
using System.Xml;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;


namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        #region CHIẾN LƯỢC THEO THÁNG

        #region Kịch bản ngày 

        /// <summary>
        /// Layout tờ khai NĂM - TỪ NGÀY ĐẾN NGÀY (Các tờ khai Báo cáo tài chính)
        /// </summary>
        private void SetLayoutToKhaiNamTuNgayDenNgayBCTC()
        {
            // All option check boxes are hidden; only the date and range arguments are turned on,
            // and the appendix panel is shown at the end.
            ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
            ShowDetailpnVT1_3TuNgayDenNgay(false, true/*mskTuNgay*/, true/*mskDenNgay*/, false, false);
            // This is a substring test on the literal "78,58", so menuID "78" or "58" takes this
            // branch; it is not an exact list match the way the "~"-delimited test further down
            // is.
            if (("78,58").Contains(menuID))
            {
                this.ShowDetailpnVT1_4LanDauBoXung(true, false, false);
                this.ShowDetailpnVT1_5DanhMucNghe(false);
            }
            else
            {
                this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
                this.ShowDetailpnVT1_5DanhMucNghe(false);
            }
            this.ShowDetailpnVT2_PhuLucKeKhai(true);
            this.Resize();

        }

        /// <summary>
        /// Layout tờ khai THÁNG - QUÝ - NĂM (Các tờ khai Báo cáo tài chính hằng quí)
        /// </summary>
        private void SetLayoutToKhaiQuyBCTC()
        {
            ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            // Identical to the year-range layout above except the fourth date argument is also
            // true and the first/supplement panel is always hidden, with no menuID branch.
            ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, true, true);
            ShowDetailpnVT1_3TuNgayDenNgay(false, true/*mskTuNgay*/, true/*mskDenNgay*/, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            this.ShowDetailpnVT2_PhuLucKeKhai(true);
            this.Resize();

        }

        /// <summary>
        /// Layout tờ khai Ngay thang nam dong na
        /// </summary>
        private void SetLayoutToKhaiDNHT()
        {
            // Unlike the other layouts, this one shows the sixth and eighth option check boxes and
            // no date panel; the period comes only from the last two range arguments.
            this.ShowDetailpnVT1_1CheckBox(false, false, false, false, false, true, false, true);
            this.ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, false);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
            this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);

            // For menuID "A4" or "99" the hidden code panel and the industry list are forced
            // visible after ShowDetailpnVT1_5DanhMucNghe(false) hid the list, so this block must
            // stay after that call.
            if ((menuID == "A4") || (menuID == "99"))
            {
                // BeginControlUpdate and EndControlUpdate bracket the visibility changes so the
                // form is redrawn once, not after each assignment.
                FormProcess.BeginControlUpdate(WinSettings.myHTKKSystems);
                pnMaHSDNHT.Visible = true;
                pnVT1_5DanhMucNghe.Visible = true;

                // The label text comes from message "0522" in Message.xml, located relative to the
                // working directory, so the label follows whatever that file holds.
                XMLMessage objXMLMsg = new XMLMessage("../Project/Message.xml");
                lblNganhKD.Text = objXMLMsg.GetMessage("0522");
                FormProcess.EndControlUpdate(WinSettings.myHTKKSystems);

            }

            this.ShowDetailpnVT2_PhuLucKeKhai(false);
            // The option is checked after all panels are configured, so it is the last state
            // change before Resize.
            chkTuThangDenThang.Checked = true;
            this.Resize();
        }

        /// <summary>
        /// Layout tờ khai 01-HT
        /// </summary>
        private void SetLayoutToKhai01HT()
        {
            ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, false);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
            this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            // pnLoaiKyHoan is made visible directly because no ShowDetail helper controls it; the
            // combo inside it is filled from DM_KIEU_KY_HT.xml below.
            pnLoaiKyHoan.Visible = true;
            //Load kỳ hoàn theo đến menuID tương ứng
            XmlDataDocument dl = new XmlDataDocument();
            // With XmlResolver set to null, the loader does not fetch external DTDs or entities
            // the file might reference.
            dl.XmlResolver = null;
            // The file is read from the folder given by HTKKConfig.INTERFACE_INI; if it is
            // missing, the FileStream constructor throws and the rest of this layout does not run.
            FileStream fsdl = new FileStream(HTKKConfig.INTERFACE_INI + "\\DM_KIEU_KY_HT.xml", System.IO.FileMode.Open, System.IO.FileAccess.Read);
            dl.Load(fsdl);

            // Every element named "Item" anywhere in the document becomes a candidate entry, in
            // document order.
            XmlNodeList nodessdl = dl.GetElementsByTagName("Item");
            Dictionary<String, String> dic = new Dictionary<String, String>();
            string strValue;
            string[] arrValue;
            foreach (XmlNode node in nodessdl)
            {
                // Each Item must carry a "Value" attribute; without one, the indexer returns null
                // and reading .Value throws.
                strValue = node.Attributes["Value"].Value;
                // The attribute is split on "###": "A###B" gives key "A" and display text "B", and
                // any pieces after the second are ignored.
                arrValue = Regex.Split(strValue, "###");
                // Values with no "###" yield a single piece and are skipped rather than added with
                // an empty display text.
                if (arrValue.Length < 2) continue;
                // For every menuID except "H6" all entries are kept; Dictionary.Add throws
                // ArgumentException if two Items share the same key.
                if (menuID != "H6")
                    dic.Add(arrValue[0], arrValue[1]);
                else
                {
                    // For "H6" only values whose raw text starts with "1" are kept, so "1###X" and
                    // "12###Y" both pass while "2###Z" does not.
                    if (strValue.StartsWith("1"))
                        dic.Add(arrValue[0], arrValue[1]);
                }
            }
            // dic is never null here; when no entry qualified, the combo keeps whatever data
            // source it already had.
            if (dic != null && dic.Count > 0)
            {
                // Binding a dictionary exposes KeyValuePair items, so DisplayMember "Value" shows
                // the text part and ValueMember "Key" makes SelectedValue return the key part.
                cboKieuKy.DataSource = new BindingSource(dic, null);
                cboKieuKy.DisplayMember = "Value";
                cboKieuKy.ValueMember = "Key";
                cboKieuKy.Refresh();
            }

            // Same "A4"/"99" override as in SetLayoutToKhaiDNHT, placed after the industry list
            // was hidden so it can reopen it.
            if ((menuID == "A4") || (menuID == "99"))
            {
                FormProcess.BeginControlUpdate(WinSettings.myHTKKSystems);
                pnMaHSDNHT.Visible = true;
                pnVT1_5DanhMucNghe.Visible = true;

                XMLMessage objXMLMsg = new XMLMessage("../Project/Message.xml");
                lblNganhKD.Text = objXMLMsg.GetMessage("0522");
                FormProcess.EndControlUpdate(WinSettings.myHTKKSystems);

            }

            // The appendix panel is hidden last, after the combo and the optional panels are set
            // up.
            this.ShowDetailpnVT2_PhuLucKeKhai(false);
            this.Resize();
        }

        /// <summary>
        /// Layout tờ khai NĂM - TỪ THÁNG ĐẾN THÁNG
        /// </summary>
        private void SetLayoutToKhaiNamTuThangDenThang()
        {
            // Base layout for year-plus-month-range declarations: year in the date panel, the
            // month range in the last two range arguments, and the supplement option on.
            ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            // Nếu là 97, H4, C8 thì hiển thị phụ lục kê khai
            if ((menuID == "97") || (menuID == "H4") || (menuID == "C8"))
                this.ShowDetailpnVT2_PhuLucKeKhai(true);
            else
                this.ShowDetailpnVT2_PhuLucKeKhai(false);
            
            // Tờ khai L9: không cần chọn kỳ tờ khai
            if (menuID == "L9")
            {

                // For "L9" the range panel set up three calls earlier is hidden again; this
                // overriding call has to stay after the first one.
                this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);

            }

            // Tờ khai B8: chỉ cho phép nhập số và ngày thông báo khi không phải tờ khai chính thức
            if (menuID == "B8")
            {
                // For "B8" the notice number and date can be edited only when OptChinhthuc is
                // unchecked; this is evaluated once when the layout is applied, not whenever that
                // option changes later.
                txtSoTb.Enabled = !OptChinhthuc.Checked;
                mskNgayTb.Enabled = !OptChinhthuc.Checked;
                // Clearing the fields when OptChinhthuc is checked means no leftover notice values
                // are carried into an official declaration.
                if (OptChinhthuc.Checked)
                {
                    txtSoTb.Text = "";
                    mskNgayTb.Text = "";
                }
            }
            this.Resize();
        }

        /// <summary>
        /// Layaout tờ khai NĂM - (QUÝ) - TỪ THÁNG ĐẾN THÁNG - DANH MỤC NGÀNH NGHỀ - PHỤ LỤC
        /// </summary>
        private void SetLayoutToKhaiNamQuy_BSTuThangDenThangDmnnPl()
        {
            // The fourth and fifth option check boxes are shown here, and ckNam is then checked so
            // the year option starts selected.
            ShowDetailpnVT1_1CheckBox(false, false, false, true, true, false, false, false);
            ckNam.Checked = true;
            this.ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(true);
            this.ShowDetailpnVT2_PhuLucKeKhai(true);
            this.Resize();
        }


        /// <summary>
        /// Layaout tờ khai NĂM - (QUÝ)
        /// </summary>
        private void SetLayoutToKhaiNamQuy()
        {
            // Same option setup as the layout above, but with no range, industry list or appendix
            // panels.
            ShowDetailpnVT1_1CheckBox(false, false, false, true, true, false, false, false);
            ckNam.Checked = true;
            this.ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            this.ShowDetailpnVT2_PhuLucKeKhai(false);
            this.Resize();
        }

        /// <summary>
        /// Layout THÁNG - QUÝ - NĂM - TỪ THÁNG ĐẾN THÁNG (Khai bổ sung)
        /// </summary>
        private void SetLayoutToKhaiQuyBSTuThangDenThang()
        {
            // Date panel takes the fourth and fifth arguments as in the quarterly layouts, plus
            // the month range and the supplement option.
            ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, true, true);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            this.ShowDetailpnVT2_PhuLucKeKhai(false);
            this.Resize();
        }

        /// <summary>
        /// Layout có ngày không có Ký - Form (kê khai không phải tờ khai)
        /// </summary>
        private void SetLayoutToKhaiKhongCoForm()
        {
            // This layout never calls Resize, unlike its neighbours, so the form keeps its
            // previous size after these visibility changes.
            ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            ShowDetailpnVT1_2NgayThangQuyNam(true, true, false, false, true);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            this.ShowDetailpnVT2_PhuLucKeKhai(false);
        }

        /// <summary>
        /// Layout THÁNG - QUÝ - NĂM - TỪ THÁNG ĐẾN THÁNG (Khai bổ sung)
        /// </summary>
        private void SetLayoutToKhaiQuyBSTuThangDenThangOnly()
        {
            ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, true, true);
            // Differs from SetLayoutToKhaiQuyBSTuThangDenThang only in using the day range (second
            // and third arguments) and hiding the first/supplement panel.
            ShowDetailpnVT1_3TuNgayDenNgay(false, true/*mskTuNgay*/, true/*mskDenNgay*/, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            this.ShowDetailpnVT2_PhuLucKeKhai(false);
            this.Resize();
        }

        /// <summary>
        /// Layout chiến lược THÁNG - (Lần phát sinh) - BS - DMNN - PL
        /// </summary>
        private void SetLayoutToKhaiThangLanPS_BS_DMNN_PL()
        {
            // Two option check boxes are shown and chkTkhaiThang is checked before the date panel
            // is configured with the month arguments.
            ShowDetailpnVT1_1CheckBox(false, true, false, false, false, false, true, false);
            chkTkhaiThang.Checked = true;
            this.ShowDetailpnVT1_2NgayThangQuyNam(false, true, false, false, true);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(true);
            this.ShowDetailpnVT2_PhuLucKeKhai(true);
            this.Resize();
        }


        /// <summary>
        /// Layaout tờ khai NĂM - TỪ THÁNG - ĐẾN THÁNG - BSUNG - DMNN - PHỤ LỤC
        /// </summary>
        private void SetLayoutToKhaiNam_BS_TuThang_DenThang_DMNN_PL()
        {
            // No option check box is shown, yet ckNam is still checked, so any code reading
            // ckNam.Checked treats this as a year declaration.
            ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            ckNam.Checked = true;
            this.ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(true);
            // Wrapping menuID in "~" makes this an exact match against the listed codes: "K2"
            // finds "~K2~" at index 0, while a partial code such as "K" finds nothing.
            if ("~K2~K3~J7~E6~E7~D7~".IndexOf("~" + menuID + "~") >= 0)
            {
                ShowDetailpnLoaiTien(true);
            }
            // "E3" is the only code in this layout that hides the appendix panel.
            if (menuID == "E3")
            {
                this.ShowDetailpnVT2_PhuLucKeKhai(false);
            }
            else
            {
                this.ShowDetailpnVT2_PhuLucKeKhai(true);
            }
            this.Resize();
        }

        // Tờ khai quyết toán thu nhập cá nhân  
        private void SetLayoutToKhaiQTTNCN()
        {
            // Only two panels are hidden here; any exception is written to the log under this
            // method's name and not rethrown, so the caller continues.
            try
            {
                pnVT1_1CheckBox.Visible = false;
                pnQuyetToan_LienTuc.Visible = false;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Layaout tờ khai NĂM - TỪ THÁNG - ĐẾN THÁNG - BSUNG
        /// </summary>
        private void SetLayoutToKhaiNamTuThangDenThangNone()
        {
            // The supplement option (second argument) is false here, which is the difference from
            // SetLayoutToKhaiNamTuThangDenThang apart from the menuID overrides.
            ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
            this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            this.ShowDetailpnVT2_PhuLucKeKhai(false);
            this.Resize();
        }

        /// <summary>
        /// Layout tờ khai NĂM - BỔ SUNG
        /// </summary>
        private void SetLayoutToKhaiNamNone()
        {
            ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            // "B2" and "M1" get no first/supplement options; every other code in this layout gets
            // the supplement option.
            if (menuID == "B2" || menuID == "M1")
            {
                this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
            }
            else
                this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);

            // Tờ khai 29 hiển thị thêm phụ lục bảng kê chi tiết
            if (menuID == "29")
            {
                this.ShowDetailpnVT2_PhuLucKeKhai(true);
            }
            else
            {
                this.ShowDetailpnVT2_PhuLucKeKhai(false);
            }

            // Tờ khai L9, I1, I2 hiển thị số lần nộp
            if (menuID == "L9" || menuID == "I1" || menuID == "I2")
            {
                // The range panel was hidden by the call before the if, so it is reopened here
                // showing only pnLanXuatBan, with its label changed to a submission-count caption.
                pnVT1_3TuNgayDenNgay.Visible = true;
                pnLanXuatBan.Visible = true;
                lblLanXuat.Text = "Số lần nộp";
            }
            this.Resize();
        }

        /// <summary>
        /// Layout tờ khai NĂM - Có ngày lập
        /// </summary>
        private void SetLayoutToKhaiNamCoNgayLapKHBS()
        {
            // No range fields are shown; the year comes from the date panel and the
            // first/supplement panel decides the rest.
            ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            // Tờ khai 63, L1: chỉ hiển thị lựa chọn cơ sở mới thành lập
            //chk_CoSoThanhLap: Cho thành lập mới trong năm (Đây là Đối tương KD mới thành lập)
            if (menuID == "63" || menuID == "L1")
            {
                // For "63" and "L1" the first argument is also true, and inside
                // pnQuyetToan_LienTuc only chk_CoSoThanhLap stays visible, unchecked by default.
                this.ShowDetailpnVT1_4LanDauBoXung(true, true, false);
                // The panel is shrunk to the one check box plus 10 pixels of margin, so the hidden
                // sibling boxes leave no empty gap.
                pnQuyetToan_LienTuc.Height = chk_CoSoThanhLap.Height + 10;
                chk_CoSoThanhLap.Visible = true;
                chk_CoSoThanhLap.Checked = false;
                chkQTNamDau_KhongHoatDongLienTuc.Visible = false;
                chkQTTungNam_HoatDongLienTuc.Visible = false;
                // Tờ khai L1: tiêu đề riêng cho đối tượng mới thành lập trong năm
                if (menuID == "L1")
                {
                    // Only "L1" changes the check box caption; "63" keeps its design-time text.
                    chk_CoSoThanhLap.Text = "Khai cho ĐĐKD mới thành lập trong năm";
                }
            }
            else
                this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);

            this.ShowDetailpnVT1_5DanhMucNghe(false);
            this.ShowDetailpnVT2_PhuLucKeKhai(false);
            this.Resize();
        }

        /// <summary>
        /// Layout tờ khai NĂM - LẦN PHÁT SINH
        /// </summary>
        private void SetLayoutToKhaiNamLanPhatSinh()
        {
            // ckNam must be checked before ResetpnVT1_2NgayThangQuyNam runs, because that method
            // builds the date panels from whichever option is checked.
            ShowDetailpnVT1_1CheckBox(false, false, false, false, true, false, true, false);
            ckNam.Checked = true;
            this.ResetpnVT1_2NgayThangQuyNam();
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            //form 55 và form T5 hiển thị phụ lục bổ sung
            if (menuID == "55" || menuID == "T5")
                this.ShowDetailpnVT2_PhuLucKeKhai(true);
            else
                this.ShowDetailpnVT2_PhuLucKeKhai(false);

            // Tờ khai T5 chọn từ ngày đến ngày
            if (menuID == "T5")
            {

                // "T5" reopens the day-range fields after the earlier call at the top of this
                // method hid them.
                ShowDetailpnVT1_3TuNgayDenNgay(false, true, true, false, false);

            }
            this.Resize();

        }

        /// <summary>
        /// Layaout tờ khai THÁNG - QUÝ
        /// </summary>
        private void SetLayoutToKhaiQuy()
        {
            // Base quarterly layout; the branches below decide the first/supplement, industry and
            // appendix panels by menuID.
            ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, true, true);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            // Nếu là mẫu tờ khai 66 hoặc B1
            // thì k có lần đầu/bổ sung, loại cống trình DMNN, Form trong phụ lục
            if (menuID == "66" || menuID == "B1")
            {
                this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
                this.ShowDetailpnVT1_5DanhMucNghe(false);
                this.ShowDetailpnVT2_PhuLucKeKhai(false);
            }
            else
            {
                this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
                // Nếu là tờ khai J2,K5,J4,N7 thì không có loại công trình
                if (menuID == "J2" || menuID == "K5" || menuID == "J4" || menuID == "N7")
                {
                    this.ShowDetailpnVT1_5DanhMucNghe(false);
                }
                else
                    this.ShowDetailpnVT1_5DanhMucNghe(true);
                // Nếu là tờ khai E9 và NQ_N7 thì không có form trong phụ lục V
                if (menuID == "E9" || menuID == "N7")
                {
                    this.ShowDetailpnVT2_PhuLucKeKhai(false);
                }
                else
                {
                    this.ShowDetailpnVT2_PhuLucKeKhai(true);
                }
            }
            this.Resize();
        }


        /// <summary>
        /// Layaout tờ khai THÁNG - QUÝ - Từ ngày đến ngày
        /// </summary>
        private void SetLayoutToKhaiQuyTuNgayDenNgay()
        {
            ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, true, true);
            ShowDetailpnVT1_3TuNgayDenNgay(false, true, true, false, false);
            // Only "38" shows the supplement option in this layout; every other code hides the
            // first/supplement panel.
            if ("38" == menuID)
            {
                this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            }
            else
            {
                this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
            }
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            // These four codes hide the appendix panel; "B1" also appears in SetLayoutToKhaiQuy
            // with the same result there.
            if (menuID == "13" || menuID == "14" || menuID=="B1" || menuID=="B7")
                this.ShowDetailpnVT2_PhuLucKeKhai(false);
            else
                this.ShowDetailpnVT2_PhuLucKeKhai(true);
            this.Resize();
        }

        /// <summary>
        /// Layaout tờ khai THÁNG - QUÝ - TỪ THÁNG ĐẾN THÁNG
        /// </summary>
        private void SetLayoutToKhaiQuyTuThangDenThang()
        {
            // The date panel is not configured here, and there is no Resize call; checking
            // chkTKQuy at the end is the last step.
            ShowDetailpnVT1_1CheckBox(false, false, false, true, false, true, false, false);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            this.ShowDetailpnVT2_PhuLucKeKhai(false);
            chkTKQuy.Checked = true;
        }

        /// <summary>
        /// Layaout tờ khai THÁNG
        /// </summary>
        private void SetLayoutToKhaiThang()
        {
            ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            ShowDetailpnVT1_2NgayThangQuyNam(false, true, false, false, true);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            // menuID + ";" is searched in "T3;", so "T3" matches and hides the first/supplement
            // panel; other codes show the supplement option.
            if ("T3;".Contains(menuID + ";"))
            {
                this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
            }
            else
            {
                this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            }
            this.ShowDetailpnVT1_5DanhMucNghe(false);

            if (menuID == "G9")
            {
                this.ShowDetailpnVT2_PhuLucKeKhai(true);
            }
            else
            {
                this.ShowDetailpnVT2_PhuLucKeKhai(false);
            }

            this.Resize();
        }

        /// <summary>
        /// Layaout tờ khai THÁNG - LẦN PHÁT SINH
        /// </summary>
        private void SetLayoutToKhaiThangLanPhatSinh()
        {
            // The date panel is not configured here either; chkTkhaiThang is checked after the
            // appendix decision below.
            ShowDetailpnVT1_1CheckBox(false, true, false, false, false, false, true, false);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);

            // Form 90 HQ_90 thì có loại phụ lục
            if (menuID == "90" || menuID == "N9")
                this.ShowDetailpnVT2_PhuLucKeKhai(true);
            else
                this.ShowDetailpnVT2_PhuLucKeKhai(false);
            chkTkhaiThang.Checked = true;

            // Tờ khai G3: đổi nhãn lựa chọn kỳ và hiển thị lần gửi
            if (menuID == "G3")
            {
                // For "G3" the two option captions are replaced and the first/supplement panel set
                // earlier is hidden again, so this block must run last.
                chkTKLanPS.Text = "Lần đầu";
                chkTkhaiThang.Text = "Định kỳ";
                this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
                // As in the other counter layouts, the range panel is reopened just to show
                // pnLanXuatBan with a caption for the send count.
                pnVT1_3TuNgayDenNgay.Visible = true;
                pnLanXuatBan.Visible = true;
                lblLanXuat.Text = "Lần gửi";
            }
        }

        /// <summary>
        /// Layaout tờ khai THÁNG - QUÝ - LẦN PHÁT SINH
        /// </summary>
        private void SetLayoutToKhaiThangQuy()
        {
            // chkTkhaiThang is checked first so the following ResetpnVT1_2NgayThangQuyNam takes
            // its branch and shows the month and year panels.
            ShowDetailpnVT1_1CheckBox(false, true, false, true, false, false, false, false);
            chkTkhaiThang.Checked = true;
            this.ResetpnVT1_2NgayThangQuyNam();
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            //Nếu là tờ khai L7, L8 không có danh mục ngành nghề
            if (menuID == "L7" || menuID == "L8")
            {
                this.ShowDetailpnVT1_5DanhMucNghe(false);
            }
            else
            {
                this.ShowDetailpnVT1_5DanhMucNghe(true);
            }
            this.ShowDetailpnVT2_PhuLucKeKhai(true);
            this.Resize();
        }
        /// <summary>
        /// Same sequence as SetLayoutToKhaiThangQuy, but the industry list is hidden for every
        /// menuID instead of only for "L7" and "L8".
        /// </summary>
        private void SetLayoutToKhaiThangQuyKhongDMNN()
        {
            ShowDetailpnVT1_1CheckBox(false, true, false, true, false, false, false, false);
            chkTkhaiThang.Checked = true;
            this.ResetpnVT1_2NgayThangQuyNam();
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            this.ShowDetailpnVT2_PhuLucKeKhai(true);
            this.Resize();
        }
        /// <summary>
        /// Layaout tờ khai THÁNG - QUÝ - TỪ NGÀY ĐẾN NGÀY
        /// </summary>
        private void SetLayoutToKhaiThangQuyTuNgayDenNgay()
        {
            // The date panel is not configured; only the range panel differs by menuID, and
            // chkTKQuy is checked at the end.
            ShowDetailpnVT1_1CheckBox(false, true, false, true, false, false, false, false);

            // Tờ khai M4 hiển thị số tờ khai thay cho từ ngày đến ngày
            if (menuID.Equals("M4"))
            {
                // For "M4" the range fields are hidden, then the range panel is reopened with only
                // pnLanXuatBan, captioned as a declaration number.
                ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
                pnVT1_3TuNgayDenNgay.Visible = true;
                pnLanXuatBan.Visible = true;
                lblLanXuat.Text = "Tờ khai số";

            }
            else
                ShowDetailpnVT1_3TuNgayDenNgay(false, true, true, false, false);

            this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            this.ShowDetailpnVT2_PhuLucKeKhai(true);
            chkTKQuy.Checked = true;
        }

        /// <summary>
        /// Layaout tờ khai THÁNG - QUÝ - LẦN PHÁT SINH
        /// </summary>
        private void SetLayoutToKhaiThangQuyLanPhatSinh()
        {
            // Three option check boxes are shown, the seventh argument adding one beyond the
            // month/quarter pair used by SetLayoutToKhaiThangQuy.
            ShowDetailpnVT1_1CheckBox(false, true, false, true, false, false, true, false);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            // Tờ khai 71, D4 hiển thị thêm phần thu hộ
            if (menuID == "71" || menuID == "D4")
            {
                // pnThuHo is only ever set visible here; nothing in this layout hides it for other
                // menuIDs.
                pnThuHo.Visible = true;
            }
            this.ShowDetailpnVT2_PhuLucKeKhai(false);
            chkTkhaiThang.Checked = true;
        }

        /// <summary>
        /// Layaout tờ khai Từ ngày - đến ngày
        /// </summary>
        private void SetLayoutToKhaiTuNgayDenNgay()
        {
            // The date panel is hidden entirely, and the period is entered only through the day
            // range.
            ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            this.ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, false);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, true, true, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            this.ShowDetailpnVT2_PhuLucKeKhai(true);
            this.Resize();
        }

        /// <summary>
        /// Layout chỉ có phụ lục
        /// </summary>
        private void SetLayoutThemPhuLuc()
        {
            // Every sub-panel is hidden and then the whole pnVT1 container is hidden, leaving only
            // the appendix panel.
            ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, false);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            this.pnVT1.Visible = false;
            this.ShowDetailpnVT2_PhuLucKeKhai(true);
            this.Resize();
        }

        #endregion

        #region Rerset giá trị control ngày tháng

        /// <summary>
        /// Reset layout control chọn kỳ kê khai (hiển thị cho PNVT1_1CheckBox)
        /// </summary>
        private void ResetpnVT1_1CheckBox(String nameControl, bool value, System.Windows.Forms.Panel pn)
        {
            Control ctrl;
            CheckBox chk;
            // With value true, every other check box in pn is unchecked, which makes the control
            // named nameControl the only selected option.
            if (value)
            {
                //Nếu value ="true" thì hủy tất cả các check box 
                foreach (Control cc in pn.Controls)
                {
                    ctrl = cc;
                    // Controls that are not CheckBox, and the control named nameControl itself,
                    // are left untouched.
                    if ((ctrl.Name != nameControl) && ctrl is CheckBox)
                    {
                        chk = (CheckBox)ctrl;
                        chk.Checked = false;
                    }
                }
            }
            if (!value)
            {
                // With value false, the method counts the check boxes in pn that are currently
                // visible; Visible also reads false when a parent container is hidden.
                int chkVisible = 0; //Nếu có nhiều hơn 2 check Box được hiển thị 
                foreach (Control cc in pn.Controls)
                {
                    ctrl = cc;
                    if (ctrl.Visible && ctrl is CheckBox)
                    {
                        chkVisible = chkVisible + 1;
                    }
                }
                // Only when exactly two check boxes are visible is the other one checked, so
                // unchecking one of a pair selects its partner; with one, three or more visible
                // boxes nothing is changed.
                if (chkVisible == 2)
                {
                    foreach (Control cc in pn.Controls)
                    {
                        ctrl = cc;
                        // Example: with chkTkhaiThang and chkTKQuy the only visible boxes and
                        // chkTkhaiThang as nameControl, chkTKQuy becomes checked.
                        if ((ctrl.Name != nameControl) & ctrl.Visible & ctrl is CheckBox)
                        {
                            chk = (CheckBox)ctrl;
                            chk.Checked = true;
                        }
                    }


                }
            }
        }


        /// <summary>
        /// Reset giá trị (Layout) của control ngày tháng
        /// </summary>
        private void ResetpnVT1_2NgayThangQuyNam()
        {
            // All changes below are batched between BeginControlUpdate and EndControlUpdate so the
            // form repaints once.
            FormProcess.BeginControlUpdate(WinSettings.myHTKKSystems);
            // Hiding every date sub-panel first means each branch below only has to turn on the
            // panels it needs.
            this.ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, false);
            // The foreach casts each child of pnVT1_1CheckBox to CheckBox, so any other control
            // type in that panel would throw InvalidCastException.
            foreach (System.Windows.Forms.CheckBox item in this.pnVT1_1CheckBox.Controls)
            {
                if (item.Checked)
                {
                    switch (item.Name)
                    {
                        // An issue-count option shows the day, month and year panels; strKieuKy
                        // then adjusts the range panel.
                        case "chkTKhaiLanXB":
                            if (!pnVT1_2NgayThangQuyNam.Visible)
                                pnVT1_2NgayThangQuyNam.Visible = true;
                            pnNgay.Visible = true;
                            pnThang.Visible = true;
                            pnNam.Visible = true;
                            // For strKieuKy "9" the range panel is opened, but pnLanXuatBan is
                            // shown only when menuID is neither "J8" nor "J7".
                            if (strKieuKy == "9")
                            {
                                if (menuID == "J8" || menuID == "J7")
                                {
                                    if (!pnVT1_3TuNgayDenNgay.Visible)
                                        pnVT1_3TuNgayDenNgay.Visible = true;
                                    pnLanXuatBan.Visible = false;

                                }
                                else
                                {
                                    if (!pnVT1_3TuNgayDenNgay.Visible)
                                        pnVT1_3TuNgayDenNgay.Visible = true;
                                    pnLanXuatBan.Visible = true;
                                }
                            }
                            // For strKieuKy "35" the range fields stay hidden, since every
                            // ShowDetailpnVT1_3TuNgayDenNgay argument is false.
                            if (strKieuKy == "35")
                            {
                                ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
                            }
                            break;
                        case "chkTkhaiThang":
                            if (!pnVT1_2NgayThangQuyNam.Visible)
                                pnVT1_2NgayThangQuyNam.Visible = true;
                            pnThang.Visible = true;
                            pnNam.Visible = true;
                            // A month option shows the month and year panels and, for kinds "9",
                            // "35" and "42", hides the range fields.
                            if (strKieuKy == "9" || strKieuKy == "35" || strKieuKy == "42")
                            {
                                ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
                            }
                            break;
                        case "chkTKKy":
                            if (!pnVT1_2NgayThangQuyNam.Visible)
                                pnVT1_2NgayThangQuyNam.Visible = true;
                            pnKy.Visible = true;
                            pnNam.Visible = true;
                            // For kind "37" the period panel shows no year; the day-range
                            // arguments used in the layouts above (second and third true) are
                            // turned on instead.
                            if (strKieuKy == "37")
                            {
                                pnNam.Visible = false;
                                pnVT1_2NgayThangQuyNam.Visible = true;
                                ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, false);
                                pnVT1_3TuNgayDenNgay.Visible = true;
                                ShowDetailpnVT1_3TuNgayDenNgay(false, true, true, false, false);
                            }
                            if (strKieuKy == "42")
                            {
                                pnNam.Visible = false;
                                pnVT1_2NgayThangQuyNam.Visible = true;
                                ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, false);
                                pnVT1_3TuNgayDenNgay.Visible = true;
                                ShowDetailpnVT1_3TuNgayDenNgay(false, true, true, false, false);
                                // Kind "42" does the same as "37" but also clears both range text
                                // boxes, so dates from an earlier selection are not kept.
                                mskTuNgay.Text = "";
                                mskDenNgay.Text = "";
                            }
                            break;
                        case "chkTKQuy":
                            if (!pnVT1_2NgayThangQuyNam.Visible)
                                pnVT1_2NgayThangQuyNam.Visible = true;
                            pnQuy.Visible = true;
                            pnNam.Visible = true;
                            // For kind "16" pnQuyetToan_LienTuc is hidden and the two panels below
                            // it are moved up into its place.
                            if (strKieuKy == "16")
                            {
                                ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
                                pnQuyetToan_LienTuc.Visible = false;
                                // Each moved panel is placed one pixel below the previous one: if
                                // pnQuyetToan_LienTuc is at Y 40, pnRDLanDauBoXung goes to 41 and
                                // pnNgayLap to 42.
                                pnRDLanDauBoXung.Location = new Point(pnRDLanDauBoXung.Location.X, pnQuyetToan_LienTuc.Location.Y + 1);
                                pnNgayLap.Location = new Point(pnNgayLap.Location.X, pnRDLanDauBoXung.Location.Y + 1);
                            }
                            if (strKieuKy == "35")
                            {
                                ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
                            }
                            if (strKieuKy == "42")
                            {
                                // For quarterly kind "42" the last two range arguments are
                                // enabled, the pair the month-range layouts above use.
                                ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
                            }
                            break;
                        case "ckNam":
                            if (!pnVT1_2NgayThangQuyNam.Visible)
                                pnVT1_2NgayThangQuyNam.Visible = true;
                            pnNam.Visible = true;
                            // For kind "35" a year option also shows the range panel with its last
                            // two arguments, which adds a month range under the year.
                            if (strKieuKy == "35")
                            {
                                pnVT1_3TuNgayDenNgay.Visible = true;
                                ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
                            }
                            // Kinds "42" and "37" under the year option undo the range-only layout
                            // their kind uses elsewhere: the year panel is shown and the range
                            // panel is hidden.
                            if (strKieuKy == "42")
                            {
                                pnNam.Visible = true;
                                pnVT1_2NgayThangQuyNam.Visible = true;
                                ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
                                pnVT1_3TuNgayDenNgay.Visible = false;
                                ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
                            }
                            if (strKieuKy == "37")
                            {
                                pnNam.Visible = true;
                                pnVT1_2NgayThangQuyNam.Visible = true;
                                ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
                                pnVT1_3TuNgayDenNgay.Visible = false;
                                ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
                            }
                            break;

                        case "chkTuThangDenThang":
                            if (!pnVT1_3TuNgayDenNgay.Visible)
                                pnVT1_3TuNgayDenNgay.Visible = true;
                            // The month-range option opens the range panel with only its from/to
                            // month sub-panels; it does not touch the date panel.
                            pnTuThang.Visible = true;
                            pnDenThang.Visible = true;
                            // For kind "16" this reverses the quarterly branch: the date panel is
                            // hidden and pnQuyetToan_LienTuc is shown again, though the moved
                            // panels are not moved back.
                            if (strKieuKy == "16")
                            {
                                ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, false);
                                pnQuyetToan_LienTuc.Visible = true;

                            }
                            break;
                        case "chkTKLanPS":
                            if (!pnVT1_2NgayThangQuyNam.Visible)
                                pnVT1_2NgayThangQuyNam.Visible = true;
                            // An occurrence option shows day, month and year, like the issue-count
                            // option, and for kind "35" the range fields are hidden.
                            pnNgay.Visible = true;
                            pnThang.Visible = true;
                            pnNam.Visible = true;
                            if (strKieuKy == "35")
                            {
                                ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
                            }
                            break;
                        default:
                            break;
                    }
                    // This break leaves the foreach, so only the first checked box in Controls
                    // order is applied; if none is checked, all date panels stay hidden.
                    break;
                }
            }
            FormProcess.EndControlUpdate(WinSettings.myHTKKSystems);
        }

        #endregion
    }
        #endregion
}
