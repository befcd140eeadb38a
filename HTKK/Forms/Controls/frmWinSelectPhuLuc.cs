/*
 * Lets the user add appendix sheets to the open declaration, shown inside the main screen's child
 * panel. The constructor lists the menu's Sheet nodes that carry an Active attribute, are not KHBS
 * and are not reported by WinFnProcess.IsWorking. On Đồng ý, each checked sheet is built,
 * rendered, shown and activated on the spread, and registered in WinSettings.DicSheet. Closing by
 * either button hands control back to the main screen through FormProcess.ChildFormClosed.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

using FarPoint.Win.Spread;

using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK.Forms.Controls
{
    /// <summary>
    /// Thêm phụ lục (nút "Thêm phụ lục" của màn hình tờ khai, nhúng vào panelChild): liệt kê các phụ lục của tờ khai
    /// chưa có trên lưới, thêm những phụ lục được chọn (như AddFullPLImportXML) rồi đóng.
    /// </summary>
    public class frmWinSelectPhuLuc : Form
    {
        private FpSpread winFpSpread;
        private XmlNodeList sheetNodes;

        public frmWinSelectPhuLuc(FpSpread _winFpSpread)
        {
            InitializeComponent();
            winFpSpread = _winFpSpread;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(WinSettings.xmlMenuNode.OuterXml);
                sheetNodes = doc.GetElementsByTagName("Sheet");
                // Starts at 1, so the first Sheet node is never offered; i is kept because the
                // node's position is also the sheet's index on the spread and in SheetInfos.
                for (int i = 1; i < sheetNodes.Count; i++)
                {
                    string sheetName = sheetNodes[i].Attributes["SheetName"] == null ? "" : sheetNodes[i].Attributes["SheetName"].Value;
                    if (sheetNodes[i].Attributes["Active"] == null || sheetName.Contains("KHBS") || WinFnProcess.IsWorking(sheetName)) continue;
                    string caption = sheetNodes[i].Attributes["Caption"] == null ? sheetName : sheetNodes[i].Attributes["Caption"].Value;
                    lstPhuLuc.Items.Add(new PhuLucItem { Index = i, SheetName = sheetName, Caption = caption });
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private class PhuLucItem
        {
            public int Index;
            public string SheetName;
            public string Caption;
            /// <summary>
            /// ToString gives the text the checked list shows.
            /// </summary>
            public override string ToString() { return Caption; }
        }

        private void btnDongY_Click(object sender, EventArgs e)
        {
            try
            {
                // Each sheet's info is built from its menu node and stored at the same index, then
                // the sheet is rendered and made active. DicSheet.Add throws on a sheet name that
                // is already present; the catch then logs it and skips the rest of the checked
                // items.
                foreach (PhuLucItem item in lstPhuLuc.CheckedItems)
                {
                    HTKKCMCSheetInfo sheetPL = WinFnProcess.GetHTKKSheetInfo(WinSettings.ToKhaiInfo, sheetNodes, item.Index, true, WinSettings.TTPeriodInfo);
                    WinSettings.ToKhaiInfo.SheetInfos[item.Index] = sheetPL;
                    WinSpreadProcess.ProcessSheet(item.Index, winFpSpread, WinSettings.ToKhaiInfo.SheetInfos);
                    winFpSpread.Sheets[item.Index].Visible = true;
                    WinSettings.DicSheet.Add(item.SheetName, 2);
                    winFpSpread.ActiveSheetIndex = item.Index;
                    WinSettings.myWinToKhai.winFpSpread_SheetTabClick(winFpSpread, new SheetTabClickEventArgs(item.Index));
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            // The form closes whether the additions succeeded or not.
            this.Close();
        }

        private void btnDong_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void frmWinSelectPhuLuc_FormClosed(object sender, FormClosedEventArgs e)
        {
            FormProcess.ChildFormClosed(WinSettings.myWinToKhai, WinSettings.myWinToKhai.panelChild);
        }

        private CheckedListBox lstPhuLuc;
        private Button btnDongY;
        private Button btnDong;

        private void InitializeComponent()
        {
            this.lstPhuLuc = new System.Windows.Forms.CheckedListBox();
            this.btnDongY = new System.Windows.Forms.Button();
            this.btnDong = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lstPhuLuc
            // 
            this.lstPhuLuc.CheckOnClick = true;
            this.lstPhuLuc.Location = new System.Drawing.Point(5, 5);
            this.lstPhuLuc.Name = "lstPhuLuc";
            this.lstPhuLuc.Size = new System.Drawing.Size(400, 184);
            // 
            // btnDongY
            // 
            this.btnDongY.Location = new System.Drawing.Point(120, 196);
            this.btnDongY.Name = "btnDongY";
            this.btnDongY.Size = new System.Drawing.Size(80, 25);
            this.btnDongY.Text = "Đồng ý";
            this.btnDongY.UseVisualStyleBackColor = true;
            this.btnDongY.Click += new System.EventHandler(this.btnDongY_Click);
            // 
            // btnDong
            // 
            this.btnDong.Location = new System.Drawing.Point(210, 196);
            this.btnDong.Name = "btnDong";
            this.btnDong.Size = new System.Drawing.Size(80, 25);
            this.btnDong.Text = "Đó&ng";
            this.btnDong.UseVisualStyleBackColor = true;
            this.btnDong.Click += new System.EventHandler(this.btnDong_Click);
            // 
            // frmWinSelectPhuLuc
            // 
            this.ClientSize = new System.Drawing.Size(410, 228);
            this.Controls.Add(this.lstPhuLuc);
            this.Controls.Add(this.btnDongY);
            this.Controls.Add(this.btnDong);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmWinSelectPhuLuc";
            this.Text = "Thêm phụ lục";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmWinSelectPhuLuc_FormClosed);
            this.ResumeLayout(false);
        }
    }
}
