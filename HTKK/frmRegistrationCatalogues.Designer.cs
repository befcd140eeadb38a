namespace HTKK
{
    partial class frmRegistrationCatalogues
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmRegistrationCatalogues));
            this.btnGhi = new System.Windows.Forms.Button();
            this.btnDong = new System.Windows.Forms.Button();
            this.pnWinSpread = new System.Windows.Forms.Panel();
            this.winFpSpread = new FarPoint.Win.Spread.FpSpread();
            this.winFpSpread_Sheet1 = new FarPoint.Win.Spread.SheetView();
            this.cbbHieuLuc = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtKeyword = new System.Windows.Forms.TextBox();
            this.btnSearch = new System.Windows.Forms.Button();
            this.pnWinSpread.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.winFpSpread)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.winFpSpread_Sheet1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnGhi
            // 
            this.btnGhi.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnGhi.Location = new System.Drawing.Point(976, 573);
            this.btnGhi.Name = "btnGhi";
            this.btnGhi.Size = new System.Drawing.Size(75, 23);
            this.btnGhi.TabIndex = 1;
            this.btnGhi.Text = "&Ghi";
            this.btnGhi.UseVisualStyleBackColor = true;
            this.btnGhi.Click += new System.EventHandler(this.btnGhi_Click);
            // 
            // btnDong
            // 
            this.btnDong.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDong.Location = new System.Drawing.Point(1067, 573);
            this.btnDong.Name = "btnDong";
            this.btnDong.Size = new System.Drawing.Size(75, 23);
            this.btnDong.TabIndex = 1;
            this.btnDong.Text = "Đó&ng";
            this.btnDong.UseVisualStyleBackColor = true;
            this.btnDong.Click += new System.EventHandler(this.btnDong_Click);
            // 
            // pnWinSpread
            // 
            this.pnWinSpread.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnWinSpread.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pnWinSpread.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnWinSpread.Controls.Add(this.winFpSpread);
            this.pnWinSpread.Location = new System.Drawing.Point(2, 41);
            this.pnWinSpread.Name = "pnWinSpread";
            this.pnWinSpread.Size = new System.Drawing.Size(1155, 521);
            this.pnWinSpread.TabIndex = 27;
            // 
            // winFpSpread
            // 
            this.winFpSpread.AccessibleDescription = "winFpSpread, Sheet1, Row 0, Column 0, ";
            this.winFpSpread.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.winFpSpread.BackColor = System.Drawing.SystemColors.Control;
            this.winFpSpread.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.winFpSpread.Location = new System.Drawing.Point(0, -2);
            this.winFpSpread.Name = "winFpSpread";
            this.winFpSpread.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.winFpSpread_Sheet1});
            this.winFpSpread.Size = new System.Drawing.Size(1140, 521);
            this.winFpSpread.TabIndex = 25;
            this.winFpSpread.TextTipPolicy = FarPoint.Win.Spread.TextTipPolicy.Floating;
            this.winFpSpread.SheetTabClick += new FarPoint.Win.Spread.SheetTabClickEventHandler(this.winFpSpread_SheetTabClick);
            this.winFpSpread.ButtonClicked += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.winFpSpread_ButtonClicked);
            // 
            // winFpSpread_Sheet1
            // 
            this.winFpSpread_Sheet1.Reset();
            this.winFpSpread_Sheet1.SheetName = "Sheet1";
            this.winFpSpread_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.winFpSpread_Sheet1.Cells.Get(0, 0).BackColor = System.Drawing.Color.White;
            this.winFpSpread_Sheet1.Cells.Get(0, 17).BackColor = System.Drawing.Color.White;
            this.winFpSpread_Sheet1.Cells.Get(10, 17).BackColor = System.Drawing.Color.White;
            this.winFpSpread_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.SystemColors.Control;
            this.winFpSpread_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.SystemColors.Control;
            this.winFpSpread_Sheet1.ColumnFooter.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.winFpSpread_Sheet1.ColumnFooter.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            this.winFpSpread_Sheet1.ColumnFooter.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.winFpSpread_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.SystemColors.Control;
            this.winFpSpread_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.winFpSpread_Sheet1.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.winFpSpread_Sheet1.ColumnFooterSheetCornerStyle.Parent = "CornerFooterDefaultEnhanced";
            this.winFpSpread_Sheet1.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.winFpSpread_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.winFpSpread_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.winFpSpread_Sheet1.ColumnHeader.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.winFpSpread_Sheet1.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            this.winFpSpread_Sheet1.ColumnHeader.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.winFpSpread_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.White;
            this.winFpSpread_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.winFpSpread_Sheet1.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.winFpSpread_Sheet1.DefaultStyle.Parent = "DataAreaDefault";
            this.winFpSpread_Sheet1.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.winFpSpread_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.winFpSpread_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.winFpSpread_Sheet1.FilterBar.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.winFpSpread_Sheet1.FilterBar.DefaultStyle.Parent = "FilterBarDefaultEnhanced";
            this.winFpSpread_Sheet1.FilterBar.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.winFpSpread_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
            this.winFpSpread_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
            this.winFpSpread_Sheet1.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.winFpSpread_Sheet1.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
            this.winFpSpread_Sheet1.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.winFpSpread_Sheet1.HorizontalGridLine = new FarPoint.Win.Spread.GridLine(FarPoint.Win.Spread.GridLineType.Flat, System.Drawing.Color.LightGray, System.Drawing.SystemColors.Control, System.Drawing.SystemColors.ControlDark);
            this.winFpSpread_Sheet1.LockBackColor = System.Drawing.SystemColors.Control;
            this.winFpSpread_Sheet1.LockForeColor = System.Drawing.SystemColors.Control;
            this.winFpSpread_Sheet1.NullBackColor = System.Drawing.SystemColors.Control;
            this.winFpSpread_Sheet1.NullForeColor = System.Drawing.SystemColors.Control;
            this.winFpSpread_Sheet1.RowHeader.Columns.Default.Resizable = false;
            this.winFpSpread_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.winFpSpread_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.winFpSpread_Sheet1.RowHeader.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.winFpSpread_Sheet1.RowHeader.DefaultStyle.Parent = "RowHeaderDefaultEnhanced";
            this.winFpSpread_Sheet1.RowHeader.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.winFpSpread_Sheet1.SelectionBackColor = System.Drawing.SystemColors.Control;
            this.winFpSpread_Sheet1.SelectionForeColor = System.Drawing.SystemColors.Control;
            this.winFpSpread_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.winFpSpread_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.winFpSpread_Sheet1.SheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.winFpSpread_Sheet1.SheetCornerStyle.Parent = "CornerDefaultEnhanced";
            this.winFpSpread_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.winFpSpread_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // cbbHieuLuc
            // 
            this.cbbHieuLuc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbHieuLuc.FormattingEnabled = true;
            this.cbbHieuLuc.Location = new System.Drawing.Point(110, 12);
            this.cbbHieuLuc.Name = "cbbHieuLuc";
            this.cbbHieuLuc.Size = new System.Drawing.Size(301, 21);
            this.cbbHieuLuc.TabIndex = 28;
            this.cbbHieuLuc.SelectedIndexChanged += new System.EventHandler(this.cbbHieuLuc_SelectedIndexChanged);
            this.cbbHieuLuc.Click += new System.EventHandler(this.cbbHieuLuc_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(59, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(49, 13);
            this.label1.TabIndex = 29;
            this.label1.Text = "Hiệu lực:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(443, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 13);
            this.label2.TabIndex = 30;
            this.label2.Text = "Tên:";
            // 
            // txtKeyword
            // 
            this.txtKeyword.Location = new System.Drawing.Point(490, 13);
            this.txtKeyword.Name = "txtKeyword";
            this.txtKeyword.Size = new System.Drawing.Size(186, 20);
            this.txtKeyword.TabIndex = 31;
            this.txtKeyword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtKeyword_KeyDown);
            // 
            // btnSearch
            // 
            this.btnSearch.Location = new System.Drawing.Point(685, 12);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(75, 23);
            this.btnSearch.TabIndex = 32;
            this.btnSearch.Text = "Tìm kiếm";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // frmRegistrationCatalogues
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1158, 603);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.txtKeyword);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbbHieuLuc);
            this.Controls.Add(this.pnWinSpread);
            this.Controls.Add(this.btnDong);
            this.Controls.Add(this.btnGhi);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmRegistrationCatalogues";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Đăng ký biểu thuế";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmRegistrationCatalogues_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmRegistrationCatalogues_FormClosed);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Resize += new System.EventHandler(this.frmRegistrationCatalogues_Resize);
            this.pnWinSpread.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.winFpSpread)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.winFpSpread_Sheet1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnGhi;
        private System.Windows.Forms.Button btnDong;
        private System.Windows.Forms.Panel pnWinSpread;
        private FarPoint.Win.Spread.FpSpread winFpSpread;
        private FarPoint.Win.Spread.SheetView winFpSpread_Sheet1;
        private System.Windows.Forms.ComboBox cbbHieuLuc;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtKeyword;
        private System.Windows.Forms.Button btnSearch;
    }
}
