using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// Cửa sổ chờ: chạy DoWork trên một BackgroundWorker (đối số Argument) trong khi hiện dòng chữ và thanh chạy.
    /// ShowDialog trả về OK khi xong, Cancel nếu DoWork đặt e.Cancel, Abort nếu có lỗi (lỗi trong Result.Error).
    /// </summary>
    public class ProgressForm : Form
    {
        public delegate void DoWorkEventHandler(ProgressForm sender, DoWorkEventArgs e);

        public event DoWorkEventHandler DoWork;

        private readonly BackgroundWorker _worker = new BackgroundWorker();
        private bool _running;
        private Label lblMessage;
        private ProgressBar progressBar;

        /// <summary>Đối số chuyển cho DoWork (e.Argument).</summary>
        public object Argument { get; set; }

        /// <summary>Kết quả khi DoWork kết thúc (Error, Cancelled, Result).</summary>
        public RunWorkerCompletedEventArgs Result { get; private set; }

        public BackgroundWorker Worker { get { return _worker; } }

        public ProgressForm(string text)
        {
            InitializeComponent(text);
            _worker.WorkerSupportsCancellation = true;
            _worker.DoWork += worker_DoWork;
            _worker.RunWorkerCompleted += worker_RunWorkerCompleted;
        }

        private void InitializeComponent(string text)
        {
            SuspendLayout();
            Font = new Font("Tahoma", 8.25F);
            Text = "Thông báo";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(340, 80);

            lblMessage = new Label();
            lblMessage.AutoSize = false;
            lblMessage.SetBounds(12, 12, 316, 20);
            lblMessage.Text = text;

            progressBar = new ProgressBar();
            progressBar.SetBounds(12, 40, 316, 20);
            progressBar.Style = ProgressBarStyle.Marquee;
            progressBar.MarqueeAnimationSpeed = 30;

            Controls.Add(lblMessage);
            Controls.Add(progressBar);
            ResumeLayout(false);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (_running) return;
            _running = true;
            _worker.RunWorkerAsync(Argument);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Không đóng khi công việc chưa xong
            if (_running) e.Cancel = true;
            base.OnFormClosing(e);
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (DoWork != null) DoWork(this, e);
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _running = false;
            Result = e;
            if (e.Error != null)
            {
                HTKKFile.Log(Text + " " + lblMessage.Text, e.Error);
                DialogResult = DialogResult.Abort;
            }
            else if (e.Cancelled)
                DialogResult = DialogResult.Cancel;
            else
                DialogResult = DialogResult.OK;
            Close();
        }
    }
}
