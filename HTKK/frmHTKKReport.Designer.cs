namespace HTKK
{
    partial class frmHTKKReport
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmHTKKReport));
            this.winFpSpreadReport = new FarPoint.Win.Spread.FpSpread();
            this.winFpSpreadReport_Sheet1 = new FarPoint.Win.Spread.SheetView();
            ((System.ComponentModel.ISupportInitialize)(this.winFpSpreadReport)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.winFpSpreadReport_Sheet1)).BeginInit();
            this.SuspendLayout();
            // 
            // winFpSpreadReport
            // 
            this.winFpSpreadReport.AccessibleDescription = "";
            this.winFpSpreadReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.winFpSpreadReport.Location = new System.Drawing.Point(0, 0);
            this.winFpSpreadReport.Name = "winFpSpreadReport";
            this.winFpSpreadReport.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.winFpSpreadReport_Sheet1});
            this.winFpSpreadReport.Size = new System.Drawing.Size(1013, 634);
            this.winFpSpreadReport.TabIndex = 0;
            // 
            // winFpSpreadReport_Sheet1
            // 
            this.winFpSpreadReport_Sheet1.Reset();
            this.winFpSpreadReport_Sheet1.SheetName = "Sheet1";
            // 
            // frmHTKKReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1013, 634);
            this.Controls.Add(this.winFpSpreadReport);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmHTKKReport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frmHTKKReport";
            this.Load += new System.EventHandler(this.frmHTKKReport_Load);
            ((System.ComponentModel.ISupportInitialize)(this.winFpSpreadReport)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.winFpSpreadReport_Sheet1)).EndInit();
            this.ResumeLayout(false);
        }

        private FarPoint.Win.Spread.FpSpread winFpSpreadReport;
        private FarPoint.Win.Spread.SheetView winFpSpreadReport_Sheet1;
    }
}
