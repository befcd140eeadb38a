/*
 * Shows a report in a spreadsheet control that fills the window: when the form loads, it reads the
 * templates from shared settings into the control, then displays the settings' sheet data in it.
 */
using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;

namespace HTKK
{
    public partial class frmHTKKReport : Form
    {
        public frmHTKKReport()
        {
            InitializeComponent();
        }
        private void frmHTKKReport_Load(object sender, EventArgs e)
        {
            bool result = WinFnProcess.WinLoadFromFile(this.winFpSpreadReport, WinSettings.ToKhaiInfo.ReportTemplates);
            WinSpreadProcess.fpSpDisplayReport(this.winFpSpreadReport, WinSettings.ToKhaiInfo.SheetInfos);
        }
        
    }
}
