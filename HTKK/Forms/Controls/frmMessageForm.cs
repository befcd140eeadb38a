/*
 * Shows a message looked up by code above a read-only box of detail text; for type "5" it asks
 * Có/Không and records the answer in Yes.
 */
using System;
using System.Windows.Forms;

using TAX.HTKK.Utilities.Core;

namespace HTKK.Forms.Controls
{
    /// <summary>
    /// Thông báo kèm danh sách lỗi chi tiết: code = mã thông báo trong Message.xml, type "5" = câu hỏi (Có / Không),
    /// loại khác = chỉ nút Đóng; Yes = người dùng chọn Có.
    /// </summary>
    public class frmMessageForm : Form
    {
        public bool Yes = false;

        public frmMessageForm(string code, string type, string title, string detailText)
        {
            InitializeComponent();
            this.Text = title;
            lblMessage.Text = HTKKFile.GetMessage(code);
            // Converts "\r\n" to "\n" first so CRLF pairs are not doubled, then turns every "\n"
            // into NewLine, which a multiline TextBox needs to break lines; null becomes empty.
            txtDetail.Text = (detailText ?? "").Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
            bool hoi = type == "5";
            btnCo.Visible = hoi;
            btnKhong.Text = hoi ? "&Không" : "Đó&ng";
            // Enter picks Có for a question and the close button otherwise; Esc always runs
            // btnKhong_Click, leaving Yes false.
            this.AcceptButton = hoi ? btnCo : btnKhong;
        }

        private void btnCo_Click(object sender, EventArgs e)
        {
            Yes = true;
            this.Close();
        }

        private void btnKhong_Click(object sender, EventArgs e)
        {
            Yes = false;
            this.Close();
        }

        private Label lblMessage;
        private TextBox txtDetail;
        private Button btnCo;
        private Button btnKhong;

        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.txtDetail = new System.Windows.Forms.TextBox();
            this.btnCo = new System.Windows.Forms.Button();
            this.btnKhong = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(12, 9);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(560, 36);
            // 
            // txtDetail
            // 
            this.txtDetail.Location = new System.Drawing.Point(12, 48);
            this.txtDetail.Multiline = true;
            this.txtDetail.Name = "txtDetail";
            this.txtDetail.ReadOnly = true;
            this.txtDetail.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtDetail.Size = new System.Drawing.Size(560, 260);
            this.txtDetail.WordWrap = false;
            // 
            // btnCo
            // 
            this.btnCo.Location = new System.Drawing.Point(406, 318);
            this.btnCo.Name = "btnCo";
            this.btnCo.Size = new System.Drawing.Size(80, 25);
            this.btnCo.Text = "&Có";
            this.btnCo.UseVisualStyleBackColor = true;
            this.btnCo.Click += new System.EventHandler(this.btnCo_Click);
            // 
            // btnKhong
            // 
            this.btnKhong.Location = new System.Drawing.Point(492, 318);
            this.btnKhong.Name = "btnKhong";
            this.btnKhong.Size = new System.Drawing.Size(80, 25);
            this.btnKhong.UseVisualStyleBackColor = true;
            this.btnKhong.Click += new System.EventHandler(this.btnKhong_Click);
            // 
            // frmMessageForm
            // 
            this.CancelButton = this.btnKhong;
            this.ClientSize = new System.Drawing.Size(584, 352);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.txtDetail);
            this.Controls.Add(this.btnCo);
            this.Controls.Add(this.btnKhong);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMessageForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
