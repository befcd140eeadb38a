namespace HTKK
{
    partial class frmHTKKSystems
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmHTKKSystems));
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusMST = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusUserName = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel5 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusTimeLogin = new System.Windows.Forms.ToolStripStatusLabel();
            this.txtVersion = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusfooter = new System.Windows.Forms.ToolStripStatusLabel();
            this.winSpMenu = new FarPoint.Win.Spread.FpSpread();
            this.winSpMenu_Sheet1 = new FarPoint.Win.Spread.SheetView();
            this.panelMenu = new System.Windows.Forms.Panel();
            this.panelPeriod = new System.Windows.Forms.Panel();
            this.lblTitle_Version_bg = new System.Windows.Forms.Label();
            this.statusStrip.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.winSpMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.winSpMenu_Sheet1)).BeginInit();
            this.panelMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "STT";
            this.columnHeader2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeader2.Width = 40;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Trạng thái";
            this.columnHeader5.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeader5.Width = 100;
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = "Tên đăng nhập";
            this.columnHeaderName.Width = 150;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Email";
            this.columnHeader4.Width = 150;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Điện thoại";
            this.columnHeader3.Width = 150;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Tên đầy đủ";
            this.columnHeader1.Width = 250;
            // 
            // statusStrip
            // 
            this.statusStrip.AutoSize = false;
            this.statusStrip.BackColor = System.Drawing.Color.Firebrick;
            this.statusStrip.Dock = System.Windows.Forms.DockStyle.Top;
            this.statusStrip.GripMargin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.statusStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusMST,
            this.toolStripStatusUserName,
            this.toolStripStatusLabel5,
            this.toolStripStatusTimeLogin,
            this.txtVersion});
            this.statusStrip.Location = new System.Drawing.Point(0, 0);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Padding = new System.Windows.Forms.Padding(1, 0, 19, 0);
            this.statusStrip.Size = new System.Drawing.Size(1434, 28);
            this.statusStrip.TabIndex = 27;
            this.statusStrip.Text = "statusStrip1";
            // 
            // toolStripStatusMST
            // 
            this.toolStripStatusMST.Name = "toolStripStatusMST";
            this.toolStripStatusMST.Size = new System.Drawing.Size(0, 23);
            // 
            // toolStripStatusUserName
            // 
            this.toolStripStatusUserName.Name = "toolStripStatusUserName";
            this.toolStripStatusUserName.Size = new System.Drawing.Size(0, 23);
            // 
            // toolStripStatusLabel5
            // 
            this.toolStripStatusLabel5.Name = "toolStripStatusLabel5";
            this.toolStripStatusLabel5.Size = new System.Drawing.Size(0, 23);
            // 
            // toolStripStatusTimeLogin
            // 
            this.toolStripStatusTimeLogin.Name = "toolStripStatusTimeLogin";
            this.toolStripStatusTimeLogin.Size = new System.Drawing.Size(0, 23);
            // 
            // txtVersion
            // 
            this.txtVersion.Name = "txtVersion";
            this.txtVersion.Size = new System.Drawing.Size(0, 23);
            // 
            // statusStrip1
            // 
            this.statusStrip1.AutoSize = false;
            this.statusStrip1.BackColor = System.Drawing.Color.Firebrick;
            this.statusStrip1.GripMargin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.statusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusfooter});
            this.statusStrip1.Location = new System.Drawing.Point(0, 670);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 19, 0);
            this.statusStrip1.Size = new System.Drawing.Size(1434, 91);
            this.statusStrip1.TabIndex = 34;
            this.statusStrip1.Text = "statusStrip1";
            this.statusStrip1.Resize += new System.EventHandler(this.statusStrip1_Resize);
            // 
            // toolStripStatusfooter
            // 
            this.toolStripStatusfooter.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripStatusfooter.ForeColor = System.Drawing.Color.White;
            this.toolStripStatusfooter.Margin = new System.Windows.Forms.Padding(10, 3, 0, 2);
            this.toolStripStatusfooter.Name = "toolStripStatusfooter";
            this.toolStripStatusfooter.Size = new System.Drawing.Size(513, 86);
            this.toolStripStatusfooter.Text = "Bản quyền thuộc Đơn vị Mẫu\nĐịa chỉ: 1 Đường Mẫu - Thành phố Mẫu, Website: http://www.vendor.example\nPhần mềm cung cấp miễn phí cho người nộp thuế";
            // 
            // winSpMenu
            // 
            this.winSpMenu.AccessibleDescription = "winSpMenu, Sheet1, Row 0, Column 0, ";
            this.winSpMenu.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.winSpMenu.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.winSpMenu.Dock = System.Windows.Forms.DockStyle.Fill;
            this.winSpMenu.Location = new System.Drawing.Point(0, 0);
            this.winSpMenu.Margin = new System.Windows.Forms.Padding(4);
            this.winSpMenu.Name = "winSpMenu";
            this.winSpMenu.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.winSpMenu_Sheet1});
            this.winSpMenu.Size = new System.Drawing.Size(616, 642);
            this.winSpMenu.TabIndex = 35;
            this.winSpMenu.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.winSpMenu_CellClick);
            this.winSpMenu.MouseDown += new System.Windows.Forms.MouseEventHandler(this.winSpMenu_MouseDown);
            this.winSpMenu.MouseHover += new System.EventHandler(this.winSpMenu_MouseHover);
            this.winSpMenu.MouseMove += new System.Windows.Forms.MouseEventHandler(this.winSpMenu_MouseMove);
            this.winSpMenu.SetViewportTopRow(0, 0, 216);
            // 
            // winSpMenu_Sheet1
            // 
            this.winSpMenu_Sheet1.Reset();
            this.winSpMenu_Sheet1.SheetName = "Sheet1";
            this.winSpMenu_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.winSpMenu_Sheet1.ColumnCount = 12;
            for (int row = 0; row < 199; row++)
            {
                for (int col = 1; col <= 4; col++)
                {
                    this.winSpMenu_Sheet1.Cells.Get(row, col).Font = new System.Drawing.Font("Tahoma", 8F);
                }
            }
            this.winSpMenu_Sheet1.ColumnFooter.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.winSpMenu_Sheet1.ColumnFooter.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.winSpMenu_Sheet1.ColumnFooter.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            this.winSpMenu_Sheet1.ColumnFooter.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.winSpMenu_Sheet1.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.winSpMenu_Sheet1.ColumnFooterSheetCornerStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.winSpMenu_Sheet1.ColumnFooterSheetCornerStyle.Parent = "CornerFooterDefaultEnhanced";
            this.winSpMenu_Sheet1.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.winSpMenu_Sheet1.ColumnHeader.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.winSpMenu_Sheet1.ColumnHeader.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.winSpMenu_Sheet1.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            this.winSpMenu_Sheet1.ColumnHeader.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.winSpMenu_Sheet1.ColumnHeader.Rows.Get(0).Height = 19F;
            this.winSpMenu_Sheet1.Columns.Get(0).Width = 11F;
            this.winSpMenu_Sheet1.Columns.Get(1).Width = 18F;
            this.winSpMenu_Sheet1.Columns.Get(2).Width = 18F;
            this.winSpMenu_Sheet1.Columns.Get(3).Width = 18F;
            this.winSpMenu_Sheet1.Columns.Get(4).Width = 351F;
            this.winSpMenu_Sheet1.Columns.Get(5).Visible = false;
            this.winSpMenu_Sheet1.Columns.Get(6).Visible = false;
            this.winSpMenu_Sheet1.Columns.Get(7).Visible = false;
            this.winSpMenu_Sheet1.Columns.Get(8).Visible = false;
            this.winSpMenu_Sheet1.Columns.Get(9).Visible = false;
            this.winSpMenu_Sheet1.Columns.Get(10).Visible = false;
            this.winSpMenu_Sheet1.Columns.Get(10).Width = 54F;
            this.winSpMenu_Sheet1.Columns.Get(11).Visible = false;
            this.winSpMenu_Sheet1.Columns.Get(11).Width = 72F;
            this.winSpMenu_Sheet1.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.winSpMenu_Sheet1.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.winSpMenu_Sheet1.DefaultStyle.Parent = "DataAreaDefault";
            this.winSpMenu_Sheet1.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.winSpMenu_Sheet1.FilterBar.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.winSpMenu_Sheet1.FilterBar.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.winSpMenu_Sheet1.FilterBar.DefaultStyle.Parent = "FilterBarDefaultEnhanced";
            this.winSpMenu_Sheet1.FilterBar.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.winSpMenu_Sheet1.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.winSpMenu_Sheet1.FilterBarHeaderStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.winSpMenu_Sheet1.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
            this.winSpMenu_Sheet1.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.winSpMenu_Sheet1.RowHeader.Columns.Default.Resizable = false;
            this.winSpMenu_Sheet1.RowHeader.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.winSpMenu_Sheet1.RowHeader.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.winSpMenu_Sheet1.RowHeader.DefaultStyle.Parent = "RowHeaderDefaultEnhanced";
            this.winSpMenu_Sheet1.RowHeader.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.winSpMenu_Sheet1.SheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.winSpMenu_Sheet1.SheetCornerStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.winSpMenu_Sheet1.SheetCornerStyle.Parent = "CornerDefaultEnhanced";
            this.winSpMenu_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.winSpMenu_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // panelMenu
            // 
            this.panelMenu.BackColor = System.Drawing.Color.Transparent;
            this.panelMenu.Controls.Add(this.winSpMenu);
            this.panelMenu.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelMenu.Location = new System.Drawing.Point(0, 28);
            this.panelMenu.Margin = new System.Windows.Forms.Padding(4);
            this.panelMenu.Name = "panelMenu";
            this.panelMenu.Size = new System.Drawing.Size(616, 642);
            this.panelMenu.TabIndex = 36;
            // 
            // panelPeriod
            // 
            this.panelPeriod.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelPeriod.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelPeriod.Location = new System.Drawing.Point(859, 734);
            this.panelPeriod.Margin = new System.Windows.Forms.Padding(4);
            this.panelPeriod.Name = "panelPeriod";
            this.panelPeriod.Size = new System.Drawing.Size(13, 12);
            this.panelPeriod.TabIndex = 37;
            this.panelPeriod.Visible = false;
            // 
            // lblTitle_Version_bg
            // 
            this.lblTitle_Version_bg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTitle_Version_bg.AutoSize = true;
            this.lblTitle_Version_bg.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle_Version_bg.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle_Version_bg.ForeColor = System.Drawing.Color.DarkRed;
            this.lblTitle_Version_bg.Location = new System.Drawing.Point(1268, 639);
            this.lblTitle_Version_bg.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTitle_Version_bg.Name = "lblTitle_Version_bg";
            this.lblTitle_Version_bg.Size = new System.Drawing.Size(144, 20);
            this.lblTitle_Version_bg.TabIndex = 38;
            this.lblTitle_Version_bg.Text = "Phiên bản: 4.0.0";
            // 
            // frmHTKKSystems
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(1434, 761);
            this.Controls.Add(this.lblTitle_Version_bg);
            this.Controls.Add(this.panelPeriod);
            this.Controls.Add(this.panelMenu);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.statusStrip);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MinimumSize = new System.Drawing.Size(1061, 727);
            this.Name = "frmHTKKSystems";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frmHTKKSystems";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmHTKKSystems_FormClosed);
            this.Load += new System.EventHandler(this.frmHTKKSystems_Load);
            this.Resize += new System.EventHandler(this.frmHTKKSystems_Resize);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.winSpMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.winSpMenu_Sheet1)).EndInit();
            this.panelMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        public System.Windows.Forms.StatusStrip statusStrip;
        public System.Windows.Forms.ToolStripStatusLabel toolStripStatusMST;
        public System.Windows.Forms.ToolStripStatusLabel toolStripStatusUserName;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel5;
        public System.Windows.Forms.ToolStripStatusLabel toolStripStatusTimeLogin;
        private System.Windows.Forms.ToolStripStatusLabel txtVersion;
        internal System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusfooter;
        private FarPoint.Win.Spread.FpSpread winSpMenu;
        private FarPoint.Win.Spread.SheetView winSpMenu_Sheet1;
        public System.Windows.Forms.Panel panelMenu;
        public System.Windows.Forms.Panel panelPeriod;
        private System.Windows.Forms.Label lblTitle_Version_bg;
    }
}
