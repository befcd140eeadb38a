/*
 * Lets the user pick a reporting period and tax office on the period form, using values in the
 * shared WinSettings state (period info, header info, declaration info and the current menu XML
 * node) and writing results back into it. Some methods read saved declaration XML files in the
 * taxpayer's folder under DATAFILES (named by mst), either taking one cell by XPath or scanning
 * file names for a ddMMyyyy prefix. Other methods fill masked date boxes, decide whether the
 * appendix panel shows, and bind combo boxes for business categories and tax offices. Choosing a
 * tax office writes its code and name into both TTPeriodInfo and HTKKHeaderInfo, so the two stay
 * in step. Most methods catch exceptions, log them with HTKKFile.Log and continue.
 */
namespace HTKK
{
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.CellType;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Web.Services.Protocols;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Serialization;
    using TAX.HTKK.Business;
    using TAX.HTKK.Utilities.Core;
    using TAX.HTKK.Utilities.Entity;

    public partial class frmHTKKPeriod : Form
    {
        #region Function Local
        /// <summary>
        /// Refreshes TTPeriodInfo from the form and locates the saved declaration XML for this
        /// period. For menus "10" and "67" it fills the day, month and year boxes from the stored
        /// date, or from today's date when the file or the value is missing. It also enables the
        /// project-code combo for menu "D2" and the project-code text box for menu "02".
        /// </summary>
        private void SetPeriodCustom()
        {
            try
            {
                GetPeriodInfo(WinSettings.TTPeriodInfo);
                string strDataFileName = WinFnProcess.GetDataFileNameExtend(WinSettings.TTPeriodInfo);
                string vers = "";
                // A null or empty VersionXML leaves vers as "", and that empty string is what goes
                // to GetFileNameBySheet.
                if (WinSettings.TTPeriodInfo.VersionXML != null && WinSettings.TTPeriodInfo.VersionXML != "")
                    vers = WinSettings.TTPeriodInfo.VersionXML;

                // The folder passed is DATAFILES, then the subfolder named by the header's mst,
                // with a trailing backslash.
                string xmlFile = WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, strDataFileToKhaiChinh, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", vers);
                if (menuID == "10" || menuID=="67")
                {
                    if (System.IO.File.Exists(xmlFile))
                    {
                        string strNgayKy = TAX.HTKK.Utilities.Core.HTKKFile.GetValueByAttributes(xmlFile, "/Sections/Section/Cells/Cell[@Path='HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/ngayKy']");
                        // For menu "67" the ngayKy value read just above is discarded and replaced
                        // by the ngayBCao cell.
                        if (menuID == "67") strNgayKy = TAX.HTKK.Utilities.Core.HTKKFile.GetValueByAttributes(xmlFile, "/Sections/Section/Cells/Cell[@Path='HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/ngayBCao']");

                        if (!HTKKFormater.isNullString(strNgayKy))
                        {
                            // Slashes are removed so that "dd/MM/yyyy" becomes "ddMMyyyy", which
                            // is then cut at offsets 0, 2 and 4 into day, month and year. A value
                            // shorter than eight characters after this makes Substring throw, and
                            // the catch below logs it.
                            strNgayKy = strNgayKy.Replace("/", "");
                            mskDay.Text = strNgayKy.Substring(0, 2);
                            mskMonth.Text = strNgayKy.Substring(2, 2);
                            mskYear.Text = strNgayKy.Substring(4, 4);
                        }
                        else
                        {
                            // Day and month are padded to two digits to fit the masks, so day 7
                            // becomes "07".
                            mskDay.Text = DateTime.Now.Day.ToString().PadLeft(2, '0');
                            mskMonth.Text = DateTime.Now.Month.ToString().PadLeft(2, '0');
                            mskYear.Text = DateTime.Now.Year.ToString();
                        }
                    }
                    else
                    {
                        mskDay.Text = DateTime.Now.Day.ToString().PadLeft(2, '0');
                        mskMonth.Text = DateTime.Now.Month.ToString().PadLeft(2, '0');
                        mskYear.Text = DateTime.Now.Year.ToString();
                    }
                }
                if (menuID == "D2")
                {
                    cbMaHSDNHT_DADT.Enabled = true;
                }
                if (menuID == "02")
                {
                    txtMaHSDNHT_DADT.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

        }

        /// <summary>
        /// Parses ngayHlForm as dd/MM/yyyy and compares it with the StartDate attribute of the
        /// first child of the current menu node. It returns the raw StartDate text when the form
        /// date is earlier. It returns "" when the dates are equal or the form date is later, when
        /// there are no children or no attribute, when the start date cannot be formatted, or on
        /// any exception.
        /// </summary>
        private string CheckHieuLuc(string ngayHlForm)
        {
            string strNgayHieuLuc = "";
            try
            {
                DateTime dNgayHlForm = ConvertHelpers.ConvertToDateTime(ngayHlForm, "dd/MM/yyyy");
                if (WinSettings.xmlMenuNode.HasChildNodes)
                {
                    // Only ChildNodes[0] is examined.
                    XmlNode lastNode = WinSettings.xmlMenuNode.ChildNodes[0];
                    if (lastNode.Attributes["StartDate"] != null)
                    {
                        string strfmStartDate = HTKKFormater.toDateDDMMYYYY(lastNode.Attributes["StartDate"].Value, false);
                        if (HTKKFormater.isNullString(strfmStartDate)) return "";
                        DateTime dStartDate = ConvertHelpers.ConvertToDateTime(strfmStartDate, "dd/MM/yyyy");
                        // A negative day difference means the form date falls before StartDate.
                        // Equal dates give 0, so the result stays "".
                        if ((dNgayHlForm - dStartDate).TotalDays < 0)
                            strNgayHieuLuc = lastNode.Attributes["StartDate"].Value;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return strNgayHieuLuc;
        }
        
        /// <summary>
        /// Picks the declaration version that fits the current period and rebuilds the form if the
        /// version changed. It then shows or hides the appendix panel based on how many children
        /// the first child of the chosen menu node has. The order matters: version attributes are
        /// copied before the reload, so SetDataFile, ControlInit and FormInit see the new values.
        /// </summary>
        private void UpdatePeriodByVerSion()
        {
            try
            {
                XmlNode oldNode = WinSettings.xmlMenuNode;
                // Sets xmlMenuNode back to xmlNodeGoc before the check, so checkVersionDateEffect
                // starts from that node and not from one left by an earlier call.
                WinSettings.xmlMenuNode = xmlNodeGoc;
                GetPeriodInfo(WinSettings.TTPeriodInfo);

                // The node is passed by ref, so WinSettings.xmlMenuNode may point to a different
                // node afterwards. The returned flag says whether the form must be rebuilt.
                bool reload = GeneralFunctions.checkVersionDateEffect(ref WinSettings.xmlMenuNode, WinSettings.TTPeriodInfo, WinDoWorkEvent.getMenuNode(WinSettings.MenuID));

                xmlNode = WinSettings.xmlMenuNode;
                if (xmlNode != null)
                {
                    // A missing attribute becomes "" instead of null, so later string comparisons
                    // such as KieuKHBS != "3" and the isNullString checks work on a real string.
                    WinSettings.TTPeriodInfo.VersionXML = xmlNode.Attributes["VersionXML"] == null ? "" : xmlNode.Attributes["VersionXML"].Value.Trim();
                    WinSettings.ToKhaiInfo.VersionXML = xmlNode.Attributes["VersionXML"] == null ? "" : xmlNode.Attributes["VersionXML"].Value.Trim();
                    WinSettings.ToKhaiInfo.VersionKBSXML = xmlNode.Attributes["VersionKHBS"] == null ? "" : xmlNode.Attributes["VersionKHBS"].Value.Trim();
                    WinSettings.ToKhaiInfo.KieuKHBS = xmlNode.Attributes["KieuKHBS"] == null ? "" : xmlNode.Attributes["KieuKHBS"].Value.Trim();
                }
                if (reload)
                {
                    SetDataFile();
                    ControlInit(xmlNode);
                    FormInit();
                }
                // The XmlNodeList indexer returns null when the list is empty, so a menu node with
                // no children returns here and Resize is skipped.
                if (WinSettings.xmlMenuNode.ChildNodes[0] == null) return;
                // lstNode holds the entries of the first child, or null when that child has none.
                // Its Count is the threshold tested below.
                XmlNodeList lstNode = WinSettings.xmlMenuNode.ChildNodes[0].HasChildNodes ? WinSettings.xmlMenuNode.ChildNodes[0].ChildNodes : null;
                // For KieuKHBS "3" the panel needs more than three entries; for any other value it
                // needs more than two.
                if (WinSettings.ToKhaiInfo.KieuKHBS != "3")
                {

                    // The panel is hidden when there are at most two entries, or when the
                    // supplement option is checked and KieuKHBS is set. Menus "33" and "37" are
                    // exempt, and so is any menuID found in the comma-joined text. That test is a
                    // substring Contains on the whole string, not an exact match against each
                    // item.
                    if ((lstNode == null || lstNode.Count <= 2 || (OptBosung.Checked &&!HTKKFormater.isNullString(WinSettings.ToKhaiInfo.KieuKHBS))) && (WinSettings.MenuID != "33" && WinSettings.MenuID != "37") && !"30,I5,K9,K1,M7,K6,K8,73,55,71,31".Contains(menuID))
                        this.pnVT2_PhuLucKeKhai.Visible = false;
                    else if((WinSettings.MenuID =="79" && WinSettings.TTPeriodInfo.KieuKy =="D") || WinSettings.MenuID=="N7")
                    {
                        // Menu "79" with KieuKy "D", and menu "N7", always hide the panel in this
                        // branch.
                        this.pnVT2_PhuLucKeKhai.Visible = false;
                    }
                   
                    else
                    {
                        
                        // LoadPhuLucSpread runs only once the panel is shown. For menus "33" and
                        // "37" the spread is still loaded, but the panel is hidden again straight
                        // after.
                        this.pnVT2_PhuLucKeKhai.Visible = true;
                        LoadPhuLucSpread();
                        if (WinSettings.MenuID == "33" || WinSettings.MenuID == "37")
                            this.pnVT2_PhuLucKeKhai.Visible = false;

                    }

                }
                else
                {
                    // With KieuKHBS "3", at most three entries hide the panel.
                    if (lstNode == null || lstNode.Count <= 3)
                        this.pnVT2_PhuLucKeKhai.Visible = false;
                    else
                    {
                        if (WinSettings.MenuID == "T8" && WinSettings.TTPeriodInfo.KieuKy =="D")
                        {
                            // Menu "T8" with KieuKy "D" hides the panel without loading the
                            // spread.
                            pnVT2_PhuLucKeKhai.Visible = false;
                        }
                        else
                        {
                            this.pnVT2_PhuLucKeKhai.Visible = true;
                            LoadPhuLucSpread();
                            // Menus "B9" and "B8" load the spread, then hide the panel again.
                            if (WinSettings.MenuID == "B9" || WinSettings.MenuID == "B8")
                                this.pnVT2_PhuLucKeKhai.Visible = false;
                        }
                    }
                    // pnNgayLap is only ever made visible here, and only in the KieuKHBS "3"
                    // branch; this method never hides it.
                    if (OptBosung.Checked)
                        pnNgayLap.Visible = true;
                }
                // Runs after every visibility decision, so the layout reflects the final panel
                // state.
                Resize();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Gives every direct child of pCtl the same size in two passes. The first pass finds the
        /// largest width and the largest height, and the second applies both to each child. For
        /// example, children of 40x20 and 60x18 both become 60x20. An empty container is left
        /// unchanged, and nested children are not visited.
        /// </summary>
        public static void SetWidthNgayThangNam(Control pCtl)
        {
            try
            {
                int iMaxWidth = 0;
                int iMaxHeight = 0;
                Control ctl;
                foreach (object c in pCtl.Controls)
                {
                    ctl = (Control)c;
                    if (ctl.Width > iMaxWidth) iMaxWidth = ctl.Width;
                    if (ctl.Height > iMaxHeight) iMaxHeight = ctl.Height;
                }
                foreach (object c in pCtl.Controls)
                {
                    ctl = (Control)c;
                    ctl.Width = iMaxWidth;
                    ctl.Height = iMaxHeight;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

        }

        /// <summary>
        /// Fills the from and to date boxes with the first and last day of the given quarter,
        /// measured from the fiscal year start in the header, or "01/01" when none is set. The
        /// start text is split on '/' into day and month, each parsed with 0 as the fallback. Text
        /// without a '/' makes index [1] throw, and the catch logs it.
        /// </summary>
        private void setQuyByNgayBatDauTC(int quy, int nam)
        {
            try
            {
                String ngBatDauCK = string.IsNullOrEmpty(WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh) ? "01/01" : WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh;
                int ngayBDCK = ConvertHelpers.ConvertToInt(ngBatDauCK.Split('/')[0], 0);
                int thangBDCK = ConvertHelpers.ConvertToInt(ngBatDauCK.Split('/')[1], 0);
                DateTime ngayDauQuy = GeneralFunctions.GetNgayDauQuy(quy, nam, ngayBDCK, thangBDCK);
                DateTime ngayCuoiQuy = GeneralFunctions.GetNgayCuoiQuy(quy, nam, ngayBDCK, thangBDCK);
                mskTuNgay.Text = ngayDauQuy.ToString(@"dd/MM/yyyy");
                mskDenNgay.Text = ngayCuoiQuy.ToString(@"dd/MM/yyyy");
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

        }
        #endregion

       
        /// <summary>
        /// Marking KeyPress as handled drops typed characters, so the value changes only by
        /// selection. Arrow keys do not raise KeyPress and still move the selection.
        /// </summary>
        private void cboNganhKD_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Typed characters are discarded, as in cboNganhKD_KeyPress.
        /// </summary>
        private void cbbKy_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Typed characters are discarded, as in cboNganhKD_KeyPress.
        /// </summary>
        private void cbbQuy_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        private void frmHTKKPeriod_Shown(object sender, EventArgs e)
        {
            // When KieuKy is "0", or for menus "66" and "52", the form confirms itself right after
            // it first appears by running the OK button handler, with no user input.
            if ("0" == WinSettings.KieuKy || menuID == "66" || menuID =="52")
            {
                btnDongY_Click(sender, e);
            }
            
        }

        /// <summary>
        /// For menus "01" and "I5", reads Catalogue_DM_NNKD.xml from INTERFACE_INI and binds
        /// cboNganhKD to a code-to-name dictionary. Only Items whose first field is "01_GTGT_240"
        /// are used. Which codes are kept depends on the year in mskYear: before 2021, codes 7 and
        /// above; from 2021, codes below 7. The monthly and quarterly branches apply the same rule.
        /// This method has no catch, so any exception goes to the caller.
        /// </summary>
        private void loadDMNN_01GTGT()
        {
            if (menuID == "01" || menuID == "I5")
            {
                System.Xml.XmlDataDocument xmldoc = new System.Xml.XmlDataDocument();
                System.IO.FileStream fs = new System.IO.FileStream(HTKKConfig.INTERFACE_INI + "\\Catalogue_DM_NNKD.xml", System.IO.FileMode.Open, System.IO.FileAccess.Read);
                xmldoc.Load(fs);
                System.Xml.XmlNodeList lstNode = xmldoc.GetElementsByTagName("Item");
                Dictionary<string, string> dicCat = new Dictionary<string, string>();
                foreach (System.Xml.XmlNode node in lstNode)
                {
                    string value = node.Attributes["Value"].Value;
                    // "###" holds no regex metacharacters, so this is a plain split;
                    // "01_GTGT_240###3###name" gives three parts.
                    string[] strId = System.Text.RegularExpressions.Regex.Split(value, "###");
                    // Items with fewer than three parts are skipped, so strId[1] and strId[2]
                    // always exist below.
                    if (strId.Length < 3) continue;
                    if (strId[0].Equals("01_GTGT_240"))
                    {
                        if (chkTkhaiThang.Checked)
                        {
                            // The year is parsed with 0 as the fallback, so an empty or
                            // non-numeric year takes the before-2021 path. A non-numeric code also
                            // parses as 0.
                            if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2021)
                            {
                                if (ConvertHelpers.ConvertToInt(strId[1], 0) >= 7)
                                {
                                    // Dictionary.Add throws on a repeated code, and there is no
                                    // catch in this method.
                                    dicCat.Add(strId[1], strId[2]);
                                }
                            }
                            else
                            {
                                if (ConvertHelpers.ConvertToInt(strId[1], 0) < 7)
                                {
                                    dicCat.Add(strId[1], strId[2]);
                                }
                            }
                            
                        }
                        else
                        {
                            if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2021)
                            {
                                if (ConvertHelpers.ConvertToInt(strId[1], 0) >= 7)
                                {
                                    dicCat.Add(strId[1], strId[2]);
                                }
                            }
                            else
                            {
                                if (ConvertHelpers.ConvertToInt(strId[1], 0) < 7)
                                {
                                    dicCat.Add(strId[1], strId[2]);
                                }
                            }
                        }
                    }
                    else continue;
                }
                // When nothing matched, the combo keeps whatever data source it had before.
                if (dicCat != null && dicCat.Count > 0)
                {
                    // A BindingSource over a dictionary exposes KeyValuePair items, which is why
                    // the display member is "Value" (the name) and the value member is "Key" (the
                    // code).
                    cboNganhKD.DataSource = new BindingSource(dicCat, null);
                    cboNganhKD.DisplayMember = "Value";
                    cboNganhKD.ValueMember = "Key";
                    cboNganhKD.Refresh();
                }
            }
        }

        private void label3_Click(object sender, EventArgs e)
        {

        }

        private void setTenChuDADT(string fileName)
        {
            try
            {
                // Reads tenDuAn from DATAFILES, the mst subfolder and fileName + ".xml", and shows
                // it after a fixed label prefix. An empty fileName gives a path ending in "\.xml".
                string dirPath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;
                string xmlFile = dirPath + "\\" + fileName + ".xml";
                lblChuDADT.Text = "Tên dự án đầu tư: " + TAX.HTKK.Utilities.Core.HTKKFile.GetValueByAttributes(xmlFile, "/Sections/Section/Cells/Cell[@Path='HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/TTDuAnDauTu/tenDuAn']");
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private string maDuAnDT(string maToKhai)
        {
            try
            {
                string strMaDuAn = "";
                return strMaDuAn;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }

        /// <summary>
        /// Typed characters are discarded, so the project-code combo changes only by selection.
        /// </summary>
        private void cbMaHSDNHT_DADT_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                e.Handled = true;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void cbMaHSDNHT_DADT_TextChanged(object sender, EventArgs e)
        {
            try
            {

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Normalises the project code and builds the expected declaration file name for the
        /// current menu and period type. It then shows that file's project name through
        /// setTenChuDADT. A code that parses as 0 becomes "1"; any other code is passed through
        /// double, so "007" becomes "7".
        /// </summary>
        private void txtMaHSDNHT_DADT_Leave(object sender, EventArgs e)
        {
            try
            {
                string strFileDADT = "";
                if (!txtMaHSDNHT_DADT.Text.Equals(""))
                {
                    if (ConvertHelpers.ConvertToDouble(txtMaHSDNHT_DADT.Text) == 0)
                    {
                        txtMaHSDNHT_DADT.Text="1";
                    }
                    else
                        txtMaHSDNHT_DADT.Text = ConvertHelpers.ConvertToString(ConvertHelpers.ConvertToDouble(txtMaHSDNHT_DADT.Text));
                }
                if (WinSettings.MenuID == "A4")
                {
                    if (chkTuThangDenThang.Checked)
                    {
                        // For menu "A4" monthly ranges, slashes are removed from both month boxes
                        // and dots from the version, so version "2.5" becomes "25". If both period
                        // checkboxes are checked, the quarter name below overwrites this one.
                        strFileDADT = "01_DNHT_" + txtMaHSDNHT_DADT.Text + "_" + mskTuThang.Text.Replace("/", "") + "_" + mskDenThang.Text.Replace("/", "")
                    + "_" + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "");
                    }
                    if (chkTuQuyDenQuy.Checked)
                    {
                        // The quarter form puts "Q0" before the start value and "0" before the end
                        // value.
                        strFileDADT = "01_DNHT_" + txtMaHSDNHT_DADT.Text + "_Q0" + mskTuThang.Text.Replace("/", "") + "_0" + mskDenThang.Text.Replace("/", "")
                    + "_" + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "");
                    }
                }
                else if (WinSettings.MenuID == "99")
                {
                    // SelectedValue of null would throw on ToString; the catch below logs it.
                    // Kinds "1" to "4" select the tags TT, QQ, TQ and QT, and each boundary is
                    // padded to six characters. Any other kind leaves the name empty.
                    string kieuKy = cboKieuKy.SelectedValue.ToString();
                    if (kieuKy == "1")
                    {
                        strFileDADT = "01_DNHT_" + txtMaHSDNHT_DADT.Text + "_TT" + mskTuThang.Text.Replace("/", "").PadLeft(6, '0') + "_" + mskDenThang.Text.Replace("/", "").PadLeft(6, '0')
                      + "_" + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "");
                    }
                    else if (kieuKy == "2")
                    {
                        strFileDADT = "01_DNHT_" + txtMaHSDNHT_DADT.Text + "_QQ" + mskTuThang.Text.Replace("/", "").PadLeft(6, '0') + "_" + mskDenThang.Text.Replace("/", "").PadLeft(6, '0')
                      + "_" + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "");
                    }
                    else if (kieuKy == "3")
                    {
                        strFileDADT = "01_DNHT_" + txtMaHSDNHT_DADT.Text + "_TQ" + mskTuThang.Text.Replace("/", "").PadLeft(6, '0') + "_" + mskDenThang.Text.Replace("/", "").PadLeft(6, '0')
                      + "_" + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "");
                    }
                    else if (kieuKy == "4")
                    {
                        strFileDADT = "01_DNHT_" + txtMaHSDNHT_DADT.Text + "_QT" + mskTuThang.Text.Replace("/", "").PadLeft(6, '0') + "_" + mskDenThang.Text.Replace("/", "").PadLeft(6, '0')
                      + "_" + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "");
                    }
                }
                else if (WinSettings.MenuID == "02")
                {
                    if (txtMaHSDNHT_DADT.Text.Equals("0")) txtMaHSDNHT_DADT.Text = "1";

                    if (chkTkhaiThang.Checked)
                    {
                        // Monthly name pattern: code "3", month "MM" and year "yyyy" with version
                        // "2.5" give "02_GTGT_3_MMyyyy_25".
                        strFileDADT = "02_GTGT_" + txtMaHSDNHT_DADT.Text + "_" + mskMonth.Text + mskYear.Text + "_" + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "");
                    }
                    if (chkTKQuy.Checked)
                    {
                        // The quarter digit and the year are joined and then padded to six
                        // characters, so quarter "2" with a four-digit year gives "02" followed by
                        // the year, after "Q".
                        strFileDADT = "02_GTGT_" + txtMaHSDNHT_DADT.Text + "_Q" + (cbbQuy.Text + mskYear.Text).PadLeft(6, '0') + "_"
                            + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "");
                    }
                }
                else if (WinSettings.MenuID == "D2")
                {
                    if (txtMaHSDNHT_DADT.Text.Equals("0")) txtMaHSDNHT_DADT.Text = "1";
                    if (chkTkhaiThang.Checked)
                    {
                        // Same pattern as menu "02", with the prefix "02_GTGT_TT80_".
                        strFileDADT = "02_GTGT_TT80_" + txtMaHSDNHT_DADT.Text + "_" + mskMonth.Text + mskYear.Text + "_" + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "");
                    }
                    if (chkTKQuy.Checked)
                    {
                        strFileDADT = "02_GTGT_TT80_" + txtMaHSDNHT_DADT.Text + "_Q" + (cbbQuy.Text + mskYear.Text).PadLeft(6, '0') + "_"
                            + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "");
                    }
                }
                // On menus with no matching branch, or with no period checkbox checked, an empty
                // name is passed on.
                setTenChuDADT(strFileDADT);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            
        }

        private void txtMaHSDNHT_DADT_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                // Blocks every key except digits and backspace (character code 8). The
                // non-short-circuit & is harmless here because both operands are plain bool tests.
                e.Handled = (!char.IsDigit(e.KeyChar) & e.KeyChar != 8);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void txtMaHSDNHT_DADT_TextChanged(object sender, EventArgs e)
        {
            try
            {

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        #region kiem tra to khai xac dinh lan dau
        /// <summary>
        /// Selects a file prefix by menu: "Giay_GHNT_ND52" by default, with "N5", "H5" and "O7"
        /// switching to ND34, ND12 and ND64. It then lists matching XML files in the taxpayer
        /// folder and compares each file's first name segment with Ngay + Thang + Nam. It returns
        /// true as soon as one file's segment differs. It returns false when no file exists, when
        /// every file matches the period date, or on an exception such as a missing folder.
        /// </summary>
        private bool isToKhaiLanDau(HTKKPeriodInfo periodInfor)
        {
            try
            {
                bool isLanDau = false;
                DirectoryInfo dirInfo = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                string giayGhiNhanThanhLap = "Giay_GHNT_ND52";
                #region chuyen isdoi
                if (menuID == "N5")
                {
                    giayGhiNhanThanhLap = "Giay_GHNT_ND34";
                }
                if (menuID == "H5")
                {
                    giayGhiNhanThanhLap = "Giay_GHNT_ND12";
                }
                if (menuID == "O7")
                {
                    giayGhiNhanThanhLap = "Giay_GHNT_ND64";
                }
                #endregion
                FileInfo[] lstFile = dirInfo.GetFiles(giayGhiNhanThanhLap + "*.xml");
                for (int i = 0; i < lstFile.Length; i++)
                {
                    FileInfo fiToKhai = lstFile[i];
                    // Removing the prefix and its underscore and splitting on '_' leaves the date
                    // part first. For example, "Giay_GHNT_ND52_ddMMyyyy_x.xml" yields "ddMMyyyy".
                    string[] name = fiToKhai.Name.Replace(giayGhiNhanThanhLap + "_", "").Split('_');
                    if (name[0].Equals(periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam))
                        continue;
                    else
                    {
                        isLanDau = true;
                        break;
                    }

                }
                return isLanDau;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return false;
            }
        }

        /// <summary>
        /// Uses the same prefix choice and file listing as isToKhaiLanDau. For every file whose
        /// first segment has eight characters, it parses that segment as ddMMyyyy. The loop never
        /// breaks, so the last such file in GetFiles order wins; GetFiles does not guarantee any
        /// order. The method returns DateTime.MinValue when no file qualifies, and also when a
        /// segment holds a non-numeric part, because the parts then convert to 0 and the DateTime
        /// constructor throws into the catch.
        /// </summary>
        private DateTime getDateTKLanDau()
        {
            try
            {
                DateTime dTime = DateTime.MinValue;
                DirectoryInfo dirInfo = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                string giayGhiNhanThanhLap = "Giay_GHNT_ND52";
                #region chuyen isdoi
                if (menuID == "N5")
                {
                    giayGhiNhanThanhLap = "Giay_GHNT_ND34";
                }
                if (menuID == "H5")
                {
                    giayGhiNhanThanhLap = "Giay_GHNT_ND12";
                }
                if (menuID == "O7")
                {
                    giayGhiNhanThanhLap = "Giay_GHNT_ND64";
                }
                #endregion
                FileInfo[] lstFile = dirInfo.GetFiles(giayGhiNhanThanhLap + "*.xml");
                for (int i = 0; i < lstFile.Length; i++)
                {
                    FileInfo fiToKhai = lstFile[i];
                    string[] name = fiToKhai.Name.Replace(giayGhiNhanThanhLap + "_", "").Split('_');
                    string strFormatDate = name[0];
                    if (strFormatDate.Length == 8)
                    {
                        dTime = new DateTime(ConvertHelpers.ConvertToInt(strFormatDate.Substring(4, 4), 0), ConvertHelpers.ConvertToInt(strFormatDate.Substring(2, 2), 0), ConvertHelpers.ConvertToInt(strFormatDate.Substring(0, 2), 0));
                    }
                }
                return dTime;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return DateTime.MinValue;
            }
        }
        #endregion
        //Get cơ quan thuế cấp cục

        private void getCQTCapCuc()
        {
            // Saves the header's current cuc-level and submission-office codes and names into
            // fields. The selection handler later restores these values when the chi cuc box is
            // hidden. They are refreshed on every call, even when the early return below is taken.
            _maCQTCapCuc = WinSettings.HTKKHeaderInfo.maCQTCapCuc;
            _tenCQTCapCuc = WinSettings.HTKKHeaderInfo.tenCQTCapCuc;
            _maCQTNoiNop = WinSettings.HTKKHeaderInfo.maCQTNoiNop;
            _tenCQTNoiNop = WinSettings.HTKKHeaderInfo.tenCQTNoiNop;
            var cqtCap = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> item in TAX.HTKK.Utilities.Core.HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc)
            {
                // Keeps only keys whose " - " separator starts at index 3, that is, a
                // three-character code followed by " - " and a name.
                if (item.Key.IndexOf(" - ") == 3)
                {
                    TAX.HTKK.Utilities.Core.HTKKFile.AddOrUpdateDicStr(cqtCap, item.Key, item.Value);
                }
            }
            // The combo is bound only once; later calls leave its list and selection unchanged.
            if (cboCQTCuc.DataSource != null)
                return;
            Dictionary<string, string> copyCQTCapCuc = new Dictionary<string, string>(cqtCap);
            dataCboCQTCapCuc = copyCQTCapCuc.ToList();
            List<string> got = new List<string>();
            if (cboTinh.Visible)
                got.Add(@"Chọn cơ quan thuế cấp cục");
            got.AddRange(copyCQTCapCuc.Keys.ToList());
            cboCQTCuc.DataSource = got;
            if (WinSettings.ToKhaiInfo.NopTheoTinhCQT == "2")
            {
                // dataCboCQTCapCuc comes from the same dictionary as the combo's keys, so index x
                // matches the combo position, plus one when the placeholder is present.
                var x = dataCboCQTCapCuc.FindIndex(delegate(KeyValuePair<string, string> item) { return item.Value == WinSettings.HTKKHeaderInfo.maCQTCapCuc; });
                if (x >= 0)
                    cboCQTCuc.SelectedIndex = cboTinh.Visible ? x + 1 : x;
            }

        }

        /// <summary>
        /// Looks up the selected text as a key in CoQuanThueCapCuc. The placeholder, or any unknown
        /// text, gives a default pair with a null Value, so no settings change. On a match it
        /// resets the province-dependent state, stores the office in both settings objects, and
        /// either rebuilds the chi cuc list or clears the managing office and restores the saved
        /// submission office. It then reloads the appendix spread.
        /// </summary>
        private void cboCQTCuc_SelectedIndexChanged(object sender, EventArgs e)
        {
            string txt = cboCQTCuc.Text.Trim();
            var ret = TAX.HTKK.Utilities.Core.HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.FirstOrDefault(delegate (KeyValuePair<string, string> item) { return item.Key == txt; });
            if (!string.IsNullOrEmpty(ret.Value))
            {
                ResetCQTTinhToEmpty(true, true, true);
                var val = ret.Value;
                var key = ret.Key;
                WinSettings.TTPeriodInfo.tenCQTCapCuc = key;
                WinSettings.TTPeriodInfo.maCQTCapCuc = val;
                WinSettings.HTKKHeaderInfo.maCQTCapCuc = val;
                WinSettings.HTKKHeaderInfo.tenCQTCapCuc = key;
                if (cboCQTChiCuc.Visible)
                {
                    var dicChiCuc = new Dictionary<string, string>(TAX.HTKK.Utilities.Core.HTKKWinDictionaryDiaDanh.getCoQuanThueQuanLybyMaCoQuanThueCapCuc(val));
                    dataCboCQTChiCuc = dicChiCuc.ToList();
                    List<string> got = new List<string>();
                    if (cboTinh.Visible)
                        got.Add(@"Chọn chi cục thuế");
                    // The chi cuc combo shows names (the Value side), which is why its handler
                    // searches by Value.
                    got.AddRange(dataCboCQTChiCuc.Select(d => d.Value).ToList());
                    cboCQTChiCuc.DataSource = got;
                }
                else
                {
                    WinSettings.TTPeriodInfo.tenCQTQuanLy = "";
                    WinSettings.TTPeriodInfo.maCQTQuanLy = "";
                    WinSettings.HTKKHeaderInfo.maCQTNoiNop = _maCQTNoiNop;
                    WinSettings.HTKKHeaderInfo.tenCQTNoiNop = _tenCQTNoiNop;
                    
                }
                LoadPhuLucSpread();
            }
            if (cboTinh.Items.Count > 0)
            {
                // Choosing a real cuc office sets the province combo back to its first entry, so a
                // province and a cuc office are never both selected.
                if (cboCQTCuc.Text != "Chọn cơ quan thuế cấp cục")
                {
                    cboTinh.SelectedIndex = 0;
                }
                
            }
        }

        /// <summary>
        /// Finds the first managing office whose name equals the selected text, then stores its
        /// code and name as both the period's managing office and the header's submission office.
        /// The placeholder matches nothing and changes nothing. Exceptions here are swallowed
        /// without being logged.
        /// </summary>
        private void cboCQTChiCuc_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string txtCuc = cboCQTChiCuc.Text.Trim();
                var ret = TAX.HTKK.Utilities.Core.HTKKWinDictionaryDiaDanh.CoQuanThueQuanLy.FirstOrDefault(delegate (KeyValuePair<string, string> item) { return item.Value == txtCuc; });
                if (!string.IsNullOrEmpty(ret.Value))
                {
                    ResetCQTTinhToEmpty(true, false, true);
                    WinSettings.TTPeriodInfo.maCQTQuanLy = ret.Key;
                    WinSettings.TTPeriodInfo.tenCQTQuanLy = ret.Value;
                    WinSettings.HTKKHeaderInfo.maCQTNoiNop = ret.Key;
                    WinSettings.HTKKHeaderInfo.tenCQTNoiNop = ret.Value;

                    LoadPhuLucSpread();
                }
            
            }
            catch (Exception)
            {
            }
        }
    }
}
