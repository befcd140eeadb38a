/*
 * Picks the taxpayer code to work with: existing codes come from the folder names under
 * HTKKConfig.DATAFILES, and a new code gets its own folder. On confirm it loads the menu if
 * needed, builds the header info for the code, and either opens the main screen or reloads the one
 * that exists. The daChonMST flag tells FormClosed whether a code was chosen; if none was, it
 * returns to the main screen during a switch or exits the application.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK.Forms
{
    /// <summary>
    /// Màn hình bắt đầu: chọn mã số thuế đã có dữ liệu (thư mục trong DataFiles) hoặc nhập mã số thuế mới,
    /// nạp menu và thông tin người nộp thuế rồi mở màn hình chính. Từ menu 100_5 (chuyển MST khác) quay về màn hình chính.
    /// </summary>
    public class frmFormStart : Form
    {
        /// <summary>
        /// Set before any Close on the success path, so FormClosed neither exits nor reloads a
        /// second time.
        /// </summary>
        private bool daChonMST = false;

        public frmFormStart()
        {
            InitializeComponent();
        }

        private void frmFormStart_Load(object sender, EventArgs e)
        {
            try
            {
                cboMST.Items.Clear();
                if (Directory.Exists(HTKKConfig.DATAFILES))
                {
                    foreach (string folder in Directory.GetDirectories(HTKKConfig.DATAFILES))
                        cboMST.Items.Add(Path.GetFileName(folder));
                }
                if (cboMST.Items.Count > 0) cboMST.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void btnDongY_Click(object sender, EventArgs e)
        {
            try
            {
                string mst = cboMST.Text.Trim();
                // Empty or invalid input shows a message and returns, leaving the form open for
                // correction.
                if (HTKKFormater.isNullString(mst))
                {
                    new frmMessage("0051", "3", "1", "Thông báo").ShowDialog();
                    cboMST.Focus();
                    return;
                }
                if (!ValidateBase.CheckMaSoThue(mst))
                {
                    new frmMessage("0047", "3", "1", "Thông báo").ShowDialog();
                    cboMST.Focus();
                    return;
                }

                // A new code gets its folder here, so it appears in the list next time.
                if (!Directory.Exists(HTKKConfig.DATAFILES + "\\" + mst))
                    HTKKFile.Create_Folder(HTKKConfig.DATAFILES + "\\" + mst);

                WinSettings.VersionApp = HTKKConfig.VERSION;
                // The menu is loaded only while still empty, so switching codes reuses the loaded
                // one.
                if (WinSettings.xmlDocMenu.DocumentElement == null)
                    WinSettings.xmlDocMenu.Load("Menu.xml");
                WinSettings.HTKKHeaderInfo = new HTKKHeaderInfo();
                HTKKFactory.GetInstanceHTKKHeader().SetPropertyHeader(ref WinSettings.HTKKHeaderInfo, mst);
                daChonMST = true;

                // An existing main screen means this is a code switch: clear the switch flag,
                // close, and reload the main screen for the new code.
                if (WinSettings.myHTKKSystems != null)
                {
                    // Chuyển MST khác (100_5): quay về màn hình chính đang có
                    WinSettings.chuyenMSTKhac = false;
                    this.Close();
                    FormProcess.ReLoadfrmSystems();
                }
                else
                {
                    this.Hide();
                    new frmHTKKSystems().Show();
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void btnDong_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void frmFormStart_FormClosed(object sender, FormClosedEventArgs e)
        {
            // On closing without a code, a switch brings the existing main screen back; otherwise
            // the application ends.
            if (daChonMST) return;
            if (WinSettings.chuyenMSTKhac)
            {
                WinSettings.chuyenMSTKhac = false;
                FormProcess.ReLoadfrmSystems();
            }
            else
            {
                Application.Exit();
            }
        }

        #region Windows Form Designer generated code

        private Label lblMST;
        private Label lblHuongDan;
        private ComboBox cboMST;
        private Button btnDongY;
        private Button btnDong;

        private void InitializeComponent()
        {
            this.lblMST = new System.Windows.Forms.Label();
            this.lblHuongDan = new System.Windows.Forms.Label();
            this.cboMST = new System.Windows.Forms.ComboBox();
            this.btnDongY = new System.Windows.Forms.Button();
            this.btnDong = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblHuongDan
            // 
            this.lblHuongDan.AutoSize = true;
            this.lblHuongDan.Location = new System.Drawing.Point(12, 12);
            this.lblHuongDan.Name = "lblHuongDan";
            this.lblHuongDan.Text = "Chọn mã số thuế đã kê khai hoặc nhập mã số thuế mới";
            // 
            // lblMST
            // 
            this.lblMST.AutoSize = true;
            this.lblMST.Location = new System.Drawing.Point(12, 45);
            this.lblMST.Name = "lblMST";
            this.lblMST.Text = "Mã số thuế";
            // 
            // cboMST
            // 
            this.cboMST.Location = new System.Drawing.Point(100, 42);
            this.cboMST.MaxLength = 14;
            this.cboMST.Name = "cboMST";
            this.cboMST.Size = new System.Drawing.Size(220, 21);
            this.cboMST.TabIndex = 0;
            // 
            // btnDongY
            // 
            this.btnDongY.Location = new System.Drawing.Point(100, 80);
            this.btnDongY.Name = "btnDongY";
            this.btnDongY.Size = new System.Drawing.Size(100, 25);
            this.btnDongY.TabIndex = 1;
            this.btnDongY.Text = "Đồng ý";
            this.btnDongY.UseVisualStyleBackColor = true;
            this.btnDongY.Click += new System.EventHandler(this.btnDongY_Click);
            // 
            // btnDong
            // 
            this.btnDong.Location = new System.Drawing.Point(220, 80);
            this.btnDong.Name = "btnDong";
            this.btnDong.Size = new System.Drawing.Size(100, 25);
            this.btnDong.TabIndex = 2;
            this.btnDong.Text = "Đóng";
            this.btnDong.UseVisualStyleBackColor = true;
            this.btnDong.Click += new System.EventHandler(this.btnDong_Click);
            // 
            // frmFormStart
            // 
            this.AcceptButton = this.btnDongY;
            this.CancelButton = this.btnDong;
            this.ClientSize = new System.Drawing.Size(344, 120);
            this.Controls.Add(this.lblHuongDan);
            this.Controls.Add(this.lblMST);
            this.Controls.Add(this.cboMST);
            this.Controls.Add(this.btnDongY);
            this.Controls.Add(this.btnDong);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmFormStart";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Hỗ trợ kê khai thuế";
            this.Load += new System.EventHandler(this.frmFormStart_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmFormStart_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
