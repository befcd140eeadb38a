using System.Drawing;
using System.Windows.Forms;

namespace HTKK
{
    /// <summary>
    /// Kỳ tra cứu của màn hình tra cứu tờ khai: "Từ ... [txtBegin]  Đến ... [txtEnd]". frmTraCuuToKhai nạp các lớp con
    /// theo tên (FormProcess.LoadUserControl với WinSettings.DictMapCotrols), gán kỳ mặc định vào hai ô (MaskedTextBox),
    /// ẩn/hiện chúng và đọc Text của chúng theo kiểu kỳ: MM/yyyy, qq/yyyy, kk/yyyy, dd/MM/yyyy hoặc yyyy.
    /// </summary>
    public class UcKyTraCuu : UserControl
    {
        private Label lblBegin;
        private MaskedTextBox txtBegin;
        private Label lblEnd;
        private MaskedTextBox txtEnd;

        /// <summary>
        /// Protected, so only subclasses choose the labels and the single mask. Both boxes share
        /// that mask, so begin and end always use one format.
        /// </summary>
        protected UcKyTraCuu(string tu, string den, string mask)
        {
            InitializeComponent();
            lblBegin.Text = tu;
            lblEnd.Text = den;
            txtBegin.Mask = mask;
            txtEnd.Mask = mask;
        }

        private void InitializeComponent()
        {
            this.lblBegin = new Label();
            this.txtBegin = new MaskedTextBox();
            this.lblEnd = new Label();
            this.txtEnd = new MaskedTextBox();
            this.SuspendLayout();
            // 
            // lblBegin
            // 
            this.lblBegin.AutoSize = true;
            this.lblBegin.Location = new Point(12, 8);
            this.lblBegin.Name = "lblBegin";
            this.lblBegin.TabIndex = 0;
            // 
            // txtBegin
            // 
            this.txtBegin.Location = new Point(85, 4);
            this.txtBegin.Name = "txtBegin";
            this.txtBegin.Size = new Size(80, 20);
            this.txtBegin.TabIndex = 1;
            this.txtBegin.TextAlign = HorizontalAlignment.Center;
            // 
            // lblEnd
            // 
            this.lblEnd.AutoSize = true;
            this.lblEnd.Location = new Point(200, 8);
            this.lblEnd.Name = "lblEnd";
            this.lblEnd.TabIndex = 2;
            // 
            // txtEnd
            // 
            this.txtEnd.Location = new Point(273, 4);
            this.txtEnd.Name = "txtEnd";
            this.txtEnd.Size = new Size(80, 20);
            this.txtEnd.TabIndex = 3;
            this.txtEnd.TextAlign = HorizontalAlignment.Center;
            // 
            // UcKyTraCuu
            // 
            this.Controls.Add(this.lblBegin);
            this.Controls.Add(this.txtBegin);
            this.Controls.Add(this.lblEnd);
            this.Controls.Add(this.txtEnd);
            this.Name = "UcKyTraCuu";
            this.Size = new Size(516, 28);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
