using System.Drawing;
using System.Windows.Forms;

namespace HTKK
{
    /// <summary>
    /// Lần xuất bán của tờ khai dầu khí (menu 40, 402, 08, 082, 42, 44): frmTraCuuToKhai thêm nó dưới kỳ tra cứu và chỉ
    /// liệt kê các tờ khai có lần xuất bán bằng txtLanXuatBan (để trống: mọi lần).
    /// </summary>
    public class UcLanXuatBan : UserControl
    {
        private Label lblLanXuatBan;
        private TextBox txtLanXuatBan;

        public UcLanXuatBan()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblLanXuatBan = new Label();
            this.txtLanXuatBan = new TextBox();
            this.SuspendLayout();
            // 
            // lblLanXuatBan
            // 
            this.lblLanXuatBan.AutoSize = true;
            this.lblLanXuatBan.Location = new Point(12, 8);
            this.lblLanXuatBan.Name = "lblLanXuatBan";
            this.lblLanXuatBan.TabIndex = 0;
            this.lblLanXuatBan.Text = "Lần xuất bán:";
            // 
            // txtLanXuatBan
            // 
            this.txtLanXuatBan.Location = new Point(85, 4);
            this.txtLanXuatBan.MaxLength = 10;
            this.txtLanXuatBan.Name = "txtLanXuatBan";
            this.txtLanXuatBan.Size = new Size(80, 20);
            this.txtLanXuatBan.TabIndex = 1;
            // 
            // UcLanXuatBan
            // 
            this.Controls.Add(this.lblLanXuatBan);
            this.Controls.Add(this.txtLanXuatBan);
            this.Name = "UcLanXuatBan";
            this.Size = new Size(516, 28);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
