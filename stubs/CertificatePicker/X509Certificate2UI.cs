// Stand-in for the Windows certificate picker, System.Security.Cryptography.X509Certificates.X509Certificate2UI
// (System.Security.dll), whose SelectFromCollection throws NotImplementedException under Mono. CA_NORLELIO.GetCertificate
// calls it by its bare name from namespace CA, so this class of namespace CA is the one bound: a plain dialog listing the
// certificates of the store (subject, issuer, valid dates) for the user to pick one.
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace CA
{
    internal static class X509Certificate2UI
    {
        /// <summary>
        /// The certificates of <paramref name="certificates"/> the user picks in a dialog titled <paramref name="title"/>,
        /// in a new collection; empty when the dialog is cancelled.
        /// </summary>
        public static X509Certificate2Collection SelectFromCollection(X509Certificate2Collection certificates, string title, string message, X509SelectionFlag selectionFlag)
        {
            X509Certificate2Collection selected = new X509Certificate2Collection();
            using (Form form = new Form())
            {
                ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = selectionFlag == X509SelectionFlag.MultiSelection };
                list.Columns.Add("Cấp cho", 300);
                list.Columns.Add("Cấp bởi", 200);
                list.Columns.Add("Hiệu lực từ", 85);
                list.Columns.Add("Đến", 85);
                foreach (X509Certificate2 certificate in certificates)
                {
                    list.Items.Add(new ListViewItem(new[] { certificate.Subject, certificate.Issuer, certificate.NotBefore.ToString("dd/MM/yyyy"), certificate.NotAfter.ToString("dd/MM/yyyy") }) { Tag = certificate });
                }
                if (list.Items.Count > 0)
                {
                    list.Items[0].Selected = true;
                }

                Button btnOK = new Button { Name = "btnOK", Text = "Đồng ý", DialogResult = DialogResult.OK, Location = new Point(510, 8) };
                Button btnCancel = new Button { Name = "btnCancel", Text = "Bỏ qua", DialogResult = DialogResult.Cancel, Location = new Point(600, 8) };
                Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 40 };
                buttons.Controls.AddRange(new Control[] { btnOK, btnCancel });
                list.DoubleClick += (s, e) => btnOK.PerformClick();

                form.Text = title;
                form.ClientSize = new Size(690, 260);
                form.StartPosition = FormStartPosition.CenterScreen;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MinimizeBox = form.MaximizeBox = form.ShowInTaskbar = false;
                form.AcceptButton = btnOK;
                form.CancelButton = btnCancel;
                form.Controls.AddRange(new Control[] { list, new Label { Dock = DockStyle.Top, Height = 28, Text = message, TextAlign = ContentAlignment.MiddleLeft }, buttons });

                if (form.ShowDialog() == DialogResult.OK)
                {
                    foreach (ListViewItem item in list.SelectedItems)
                    {
                        selected.Add((X509Certificate2)item.Tag);
                    }
                }
            }
            return selected;
        }
    }
}
