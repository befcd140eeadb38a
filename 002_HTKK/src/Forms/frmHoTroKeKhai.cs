using System;
using System.Windows.Forms;

namespace HTKK.Forms
{
    /// <summary>
    /// Hỗ trợ kê khai (menu 104_1, mở bằng ShowDialog). Nội dung hỗ trợ đến với issue sau; nay là cửa sổ có nút Đóng.
    /// </summary>
    public class frmHoTroKeKhai : Form
    {
        private Button btnDong;

        public frmHoTroKeKhai()
        {
            InitializeComponent();
        }

        private void btnDong_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.btnDong = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnDong
            // 
            this.btnDong.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnDong.Location = new System.Drawing.Point(392, 330);
            this.btnDong.Name = "btnDong";
            this.btnDong.Size = new System.Drawing.Size(80, 25);
            this.btnDong.Text = "Đó&ng";
            this.btnDong.UseVisualStyleBackColor = true;
            this.btnDong.Click += new System.EventHandler(this.btnDong_Click);
            // 
            // frmHoTroKeKhai
            // 
            this.CancelButton = this.btnDong;
            this.ClientSize = new System.Drawing.Size(484, 367);
            this.Controls.Add(this.btnDong);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.Name = "frmHoTroKeKhai";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Hỗ trợ kê khai";
            this.ResumeLayout(false);
        }
    }
}
