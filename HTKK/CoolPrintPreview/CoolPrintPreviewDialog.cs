/*
 * Previews a PrintDocument in a window whose toolbar offers printing, zoom mode, previous and next
 * page, and closing. Each toolbar item calls one private method: zoom changes go through
 * SetZoomMode, and page moves go through GoToPage, which also keeps the page label in step.
 * OnShown starts every showing at full-page zoom on the first page.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace CoolPrintPreview
{
    /// <summary>
    /// Xem trước khi in (SpreadPrint2.PrintPreview): PrintPreviewControl với thanh công cụ In, chế độ thu phóng
    /// (ZoomMode), trang trước / trang sau và Đóng.
    /// </summary>
    public class CoolPrintPreviewDialog : Form
    {
        private PrintPreviewControl _preview;
        private ToolStrip _toolStrip;
        private ToolStripComboBox _cboZoom;
        private ToolStripLabel _lblPage;

        public CoolPrintPreviewDialog()
        {
            _preview = new PrintPreviewControl { Dock = DockStyle.Fill, UseAntiAlias = true };
            _cboZoom = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            _cboZoom.Items.AddRange(new object[] { "Kích thước thật", "Cả trang", "Vừa chiều rộng", "Hai trang" });
            // The item index is cast straight to ZoomMode, so the caption order must match the
            // enum's values.
            _cboZoom.SelectedIndexChanged += (s, e) => SetZoomMode((ZoomMode)_cboZoom.SelectedIndex);
            _lblPage = new ToolStripLabel();
            _toolStrip = new ToolStrip();
            _toolStrip.Items.Add(new ToolStripButton("In", null, (s, e) => PrintDocument()));
            _toolStrip.Items.Add(_cboZoom);
            _toolStrip.Items.Add(new ToolStripButton("Trang trước", null, (s, e) => GoToPage(_preview.StartPage - 1)));
            _toolStrip.Items.Add(_lblPage);
            _toolStrip.Items.Add(new ToolStripButton("Trang sau", null, (s, e) => GoToPage(_preview.StartPage + 1)));
            _toolStrip.Items.Add(new ToolStripButton("Đóng", null, (s, e) => Close()));
            // Docking lays out the last-added control first, so adding the fill control before the
            // toolbar lets the toolbar keep its top band and the preview fill the rest.
            Controls.Add(_preview);
            Controls.Add(_toolStrip);
            Text = "Xem trước khi in";
            Size = new Size(800, 600);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
        }

        public PrintDocument Document
        {
            get { return _preview.Document; }
            set { _preview.Document = value; }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Setting the index raises SelectedIndexChanged, which runs SetZoomMode; by this point
            // the window already has its handle and final size.
            _cboZoom.SelectedIndex = (int)ZoomMode.FullPage;
            GoToPage(0);
        }

        private void SetZoomMode(ZoomMode mode)
        {
            _preview.Columns = mode == ZoomMode.TwoPages ? 2 : 1;
            _preview.AutoZoom = mode == ZoomMode.FullPage || mode == ZoomMode.TwoPages;
            if (mode == ZoomMode.ActualSize)
                _preview.Zoom = 1.0;
            else if (mode == ZoomMode.PageWidth && Document != null)
            {
                float dpi;
                using (Graphics g = _preview.CreateGraphics()) dpi = g.DpiX;
                // Bounds is in hundredths of an inch, so dividing by 100 and multiplying by dpi
                // gives the page width in pixels, and a 40-pixel margin is kept: a width of 850 at
                // 96 dpi is 816 px, and a client width of 800 gives 760/816 ≈ 0.93.
                _preview.Zoom = (_preview.ClientSize.Width - 40) / (Document.DefaultPageSettings.Bounds.Width / 100.0 * dpi);
            }
        }

        private void GoToPage(int page)
        {
            // Negative pages clamp to 0, and the label shows the page 1-based.
            _preview.StartPage = Math.Max(0, page);
            _lblPage.Text = "Trang " + (_preview.StartPage + 1);
        }

        private void PrintDocument()
        {
            if (Document == null) return;
            using (PrintDialog dlg = new PrintDialog { Document = Document, UseEXDialog = true })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK) Document.Print();
            }
        }
    }
}
