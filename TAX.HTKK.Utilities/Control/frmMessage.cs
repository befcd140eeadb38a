using System;
using System.Drawing;
using System.Windows.Forms;
using TAX.HTKK.Utilities.Core;

namespace TAX.HTKK.Utilities.Control
{
    /// <summary>
    /// Hộp thông báo của chương trình. Nội dung lấy từ Message.xml theo mã (hoặc chữ truyền vào khi mã rỗng).
    /// Kiểu nút: "2" Đồng ý/Bỏ qua, "5" Có/Không, "6" Có/Không/Hủy bỏ, khác ("3", "1", "") chỉ nút Đồng ý.
    /// Biểu tượng: "1" thông tin, "2" câu hỏi, "3" lỗi, "4" cảnh báo, rỗng không có.
    /// Sau ShowDialog: Yes = đã chọn nút đồng ý/có, Cancel = đã chọn Hủy bỏ (hoặc đóng cửa sổ ở kiểu "6").
    /// </summary>
    public class frmMessage : Form
    {
        private readonly string _buttonType;
        private Label lblMessage;
        private PictureBox picIcon;
        private FlowLayoutPanel pnButton;
        private Button btnYes;
        private Button btnNo;
        private Button btnCancel;

        public bool Yes { get; private set; }
        public bool No { get; private set; }
        public bool Cancel { get; private set; }

        public frmMessage(string messageId, string buttonType, string iconType)
            : this(messageId, "", buttonType, iconType, "Thông báo")
        {
        }

        public frmMessage(string messageId, string buttonType, string iconType, string title)
            : this(messageId, "", buttonType, iconType, title)
        {
        }

        /// <summary>text: chữ hiển thị khi messageId rỗng, hoặc thêm vào sau nội dung của mã.</summary>
        public frmMessage(string messageId, string text, string buttonType, string iconType, string title)
        {
            _buttonType = buttonType ?? "";
            string message = string.IsNullOrEmpty(messageId) ? "" : HTKKFile.GetMessage(messageId);
            if (!string.IsNullOrEmpty(text)) message = string.IsNullOrEmpty(message) ? text : message + " " + text;
            if (string.IsNullOrEmpty(message)) message = messageId;
            InitializeComponent(message, iconType, title);
        }

        /// <summary>Đổi chữ trên nút (hộp Có/Không hỏi trước khi đóng tờ khai): "Đóng tờ khai" / "Quay lại".</summary>
        public void setLabelButton()
        {
            btnYes.Text = "Đóng tờ khai";
            if (btnNo != null) btnNo.Text = "Quay lại";
        }

        private void InitializeComponent(string message, string iconType, string title)
        {
            SuspendLayout();
            Font = new Font("Tahoma", 8.25F);
            Text = string.IsNullOrEmpty(title) ? "Thông báo" : title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Padding = new Padding(0, 0, 12, 12);
            BackColor = Color.White;

            TableLayoutPanel layout = new TableLayoutPanel();
            layout.AutoSize = true;
            layout.ColumnCount = 2;
            layout.RowCount = 2;
            layout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            layout.Location = new Point(12, 12);

            picIcon = new PictureBox();
            picIcon.Size = new Size(32, 32);
            picIcon.Margin = new Padding(0, 0, 12, 0);
            Icon icon = GetIcon(iconType);
            if (icon != null) picIcon.Image = icon.ToBitmap();
            picIcon.Visible = icon != null;

            lblMessage = new Label();
            lblMessage.AutoSize = true;
            lblMessage.MaximumSize = new Size(420, 0);
            lblMessage.MinimumSize = new Size(220, 32);
            lblMessage.TextAlign = ContentAlignment.MiddleLeft;
            lblMessage.Text = message;

            pnButton = new FlowLayoutPanel();
            pnButton.AutoSize = true;
            pnButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            pnButton.FlowDirection = FlowDirection.RightToLeft;
            pnButton.Anchor = AnchorStyles.Right;
            pnButton.Margin = new Padding(0, 12, 0, 0);

            switch (_buttonType)
            {
                case "2":
                    btnYes = CreateButton("btnYes", "Đồng ý");
                    btnNo = CreateButton("btnNo", "Bỏ qua");
                    break;
                case "5":
                    btnYes = CreateButton("btnYes", "Có");
                    btnNo = CreateButton("btnNo", "Không");
                    break;
                case "6":
                    btnYes = CreateButton("btnYes", "Có");
                    btnNo = CreateButton("btnNo", "Không");
                    btnCancel = CreateButton("btnCancel", "Hủy bỏ");
                    break;
                default:
                    btnYes = CreateButton("btnOK", "Đồng ý");
                    break;
            }
            // Các nút canh phải, nút đồng ý/có đứng đầu (FlowDirection RightToLeft nên thêm theo thứ tự ngược)
            foreach (Button btn in new[] { btnCancel, btnNo, btnYes })
                if (btn != null) pnButton.Controls.Add(btn);

            btnYes.Click += delegate { Yes = true; DialogResult = DialogResult.Yes; };
            if (btnNo != null) btnNo.Click += delegate { No = true; DialogResult = DialogResult.No; };
            if (btnCancel != null) btnCancel.Click += delegate { Cancel = true; DialogResult = DialogResult.Cancel; };
            AcceptButton = btnYes;
            CancelButton = btnCancel ?? btnNo ?? btnYes;

            layout.Controls.Add(picIcon, 0, 0);
            layout.Controls.Add(lblMessage, 1, 0);
            layout.Controls.Add(pnButton, 0, 1);
            layout.SetColumnSpan(pnButton, 2);
            Controls.Add(layout);
            FormClosing += frmMessage_FormClosing;
            ResumeLayout(true);
        }

        private void frmMessage_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Đóng cửa sổ không qua nút: coi như Hủy bỏ (kiểu "6") hoặc Không
            if (!Yes && !No && !Cancel)
            {
                if (btnCancel != null) Cancel = true;
                else if (btnNo != null) No = true;
            }
        }

        private static Button CreateButton(string name, string text)
        {
            Button btn = new Button();
            btn.Name = name;
            btn.Text = text;
            btn.AutoSize = true;
            btn.MinimumSize = new Size(80, 25);
            btn.UseVisualStyleBackColor = true;
            return btn;
        }

        private static Icon GetIcon(string iconType)
        {
            switch (iconType)
            {
                case "1": return SystemIcons.Information;
                case "2": return SystemIcons.Question;
                case "3": return SystemIcons.Error;
                case "4": return SystemIcons.Warning;
                default: return null;
            }
        }
    }
}
