namespace HTKK
{
    partial class frmHTKKPrintOption
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmHTKKPrintOption));
            this.cbbChonMayIn = new System.Windows.Forms.ComboBox();
            this.lblChonMayIn = new System.Windows.Forms.Label();
            this.lblTrangIn = new System.Windows.Forms.Label();
            this.lblSoBanIn = new System.Windows.Forms.Label();
            this.txtSoBanIn = new System.Windows.Forms.TextBox();
            this.txtTrangIn = new System.Windows.Forms.TextBox();
            this.pnPrintOption = new System.Windows.Forms.Panel();
            this.ckInThongTinDieuChinh = new System.Windows.Forms.CheckBox();
            this.btnIn = new System.Windows.Forms.Button();
            this.btnXemTruoc = new System.Windows.Forms.Button();
            this.btnDong = new System.Windows.Forms.Button();
            this.pnButton = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.pnPrintOption.SuspendLayout();
            this.pnButton.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbbChonMayIn
            // 
            this.cbbChonMayIn.FormattingEnabled = true;
            this.cbbChonMayIn.Location = new System.Drawing.Point(71, 4);
            this.cbbChonMayIn.Name = "cbbChonMayIn";
            this.cbbChonMayIn.Size = new System.Drawing.Size(289, 21);
            this.cbbChonMayIn.TabIndex = 0;
            // 
            // lblChonMayIn
            // 
            this.lblChonMayIn.AutoSize = true;
            this.lblChonMayIn.Location = new System.Drawing.Point(3, 7);
            this.lblChonMayIn.Name = "lblChonMayIn";
            this.lblChonMayIn.Size = new System.Drawing.Size(65, 13);
            this.lblChonMayIn.TabIndex = 1;
            this.lblChonMayIn.Text = "Chọn máy in";
            // 
            // lblTrangIn
            // 
            this.lblTrangIn.AutoSize = true;
            this.lblTrangIn.Location = new System.Drawing.Point(3, 56);
            this.lblTrangIn.Name = "lblTrangIn";
            this.lblTrangIn.Size = new System.Drawing.Size(46, 13);
            this.lblTrangIn.TabIndex = 2;
            this.lblTrangIn.Text = "Trang in";
            // 
            // lblSoBanIn
            // 
            this.lblSoBanIn.AutoSize = true;
            this.lblSoBanIn.Location = new System.Drawing.Point(3, 31);
            this.lblSoBanIn.Name = "lblSoBanIn";
            this.lblSoBanIn.Size = new System.Drawing.Size(52, 13);
            this.lblSoBanIn.TabIndex = 3;
            this.lblSoBanIn.Text = "Số bản in";
            // 
            // txtSoBanIn
            // 
            this.txtSoBanIn.Location = new System.Drawing.Point(71, 29);
            this.txtSoBanIn.Name = "txtSoBanIn";
            this.txtSoBanIn.Size = new System.Drawing.Size(289, 20);
            this.txtSoBanIn.TabIndex = 4;
            this.txtSoBanIn.TextChanged += new System.EventHandler(this.txtSoBanIn_TextChanged);
            // 
            // txtTrangIn
            // 
            this.txtTrangIn.Location = new System.Drawing.Point(72, 53);
            this.txtTrangIn.Name = "txtTrangIn";
            this.txtTrangIn.Size = new System.Drawing.Size(288, 20);
            this.txtTrangIn.TabIndex = 5;
            // 
            // pnPrintOption
            // 
            this.pnPrintOption.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnPrintOption.Controls.Add(this.ckInThongTinDieuChinh);
            this.pnPrintOption.Controls.Add(this.cbbChonMayIn);
            this.pnPrintOption.Controls.Add(this.txtTrangIn);
            this.pnPrintOption.Controls.Add(this.lblChonMayIn);
            this.pnPrintOption.Controls.Add(this.txtSoBanIn);
            this.pnPrintOption.Controls.Add(this.lblTrangIn);
            this.pnPrintOption.Controls.Add(this.lblSoBanIn);
            this.pnPrintOption.Location = new System.Drawing.Point(6, 29);
            this.pnPrintOption.Name = "pnPrintOption";
            this.pnPrintOption.Size = new System.Drawing.Size(369, 101);
            this.pnPrintOption.TabIndex = 6;
            // 
            // ckInThongTinDieuChinh
            // 
            this.ckInThongTinDieuChinh.AutoSize = true;
            this.ckInThongTinDieuChinh.Location = new System.Drawing.Point(76, 79);
            this.ckInThongTinDieuChinh.Name = "ckInThongTinDieuChinh";
            this.ckInThongTinDieuChinh.Size = new System.Drawing.Size(132, 17);
            this.ckInThongTinDieuChinh.TabIndex = 6;
            this.ckInThongTinDieuChinh.Text = "In thông tin điều chỉnh";
            this.ckInThongTinDieuChinh.UseVisualStyleBackColor = true;
            // 
            // btnIn
            // 
            this.btnIn.Location = new System.Drawing.Point(81, 4);
            this.btnIn.Name = "btnIn";
            this.btnIn.Size = new System.Drawing.Size(80, 25);
            this.btnIn.TabIndex = 7;
            this.btnIn.Text = "&In";
            this.btnIn.UseVisualStyleBackColor = true;
            this.btnIn.Click += new System.EventHandler(this.btnIn_Click);
            // 
            // btnXemTruoc
            // 
            this.btnXemTruoc.Location = new System.Drawing.Point(167, 4);
            this.btnXemTruoc.Name = "btnXemTruoc";
            this.btnXemTruoc.Size = new System.Drawing.Size(80, 25);
            this.btnXemTruoc.TabIndex = 8;
            this.btnXemTruoc.Text = "Xem t&rước";
            this.btnXemTruoc.UseVisualStyleBackColor = true;
            this.btnXemTruoc.Click += new System.EventHandler(this.btnXemTruoc_Click);
            // 
            // btnDong
            // 
            this.btnDong.Location = new System.Drawing.Point(252, 4);
            this.btnDong.Name = "btnDong";
            this.btnDong.Size = new System.Drawing.Size(80, 25);
            this.btnDong.TabIndex = 9;
            this.btnDong.Text = "Đó&ng";
            this.btnDong.UseVisualStyleBackColor = true;
            this.btnDong.Click += new System.EventHandler(this.btnDong_Click);
            // 
            // pnButton
            // 
            this.pnButton.Controls.Add(this.btnIn);
            this.pnButton.Controls.Add(this.btnDong);
            this.pnButton.Controls.Add(this.btnXemTruoc);
            this.pnButton.Location = new System.Drawing.Point(35, 133);
            this.pnButton.Name = "pnButton";
            this.pnButton.Size = new System.Drawing.Size(342, 34);
            this.pnButton.TabIndex = 10;
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
            this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel1.Controls.Add(this.label3);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(381, 21);
            this.panel1.TabIndex = 26;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(1, 3);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(61, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "In tờ khai";
            // 
            // frmHTKKPrintOption
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(381, 172);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pnButton);
            this.Controls.Add(this.pnPrintOption);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmHTKKPrintOption";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "In tờ khai";
            this.Load += new System.EventHandler(this.frmHTKKPrintOption_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmHTKKPrintOption_FormClosed);
            this.pnPrintOption.ResumeLayout(false);
            this.pnPrintOption.PerformLayout();
            this.pnButton.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion


    }
}
