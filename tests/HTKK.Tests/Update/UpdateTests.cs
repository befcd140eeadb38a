using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using HTKK.Tests.Support;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using UpdateServer;
using Xunit;

namespace HTKK.Tests.Update
{
    /// <summary>
    /// The online update as the user runs it from the update settings (menu 100_11, frmConfigUpdate), against the
    /// update server stand-in serving a folder of version 4.0.1 (two files, one in a folder the program doesn't have
    /// yet; small blocks so that each file comes in several). Dialogs are answered by the test.
    /// </summary>
    public class UpdateTests
    {
        private const string Mst = "0100109106";
        /// <summary>
        /// The Vietnamese letters take more than one UTF-8 byte each, so the readme's size in bytes
        /// exceeds its Length; 100 more characters make it span several blocks.
        /// </summary>
        private static readonly string Readme = "Phiên bản 4.0.1: " + new string('x', 100);
        /// <summary>
        /// ASCII only: Length equals its size in bytes.
        /// </summary>
        private const string Template = "<Mau><Dong>1</Dong></Mau>";

        private static string VersionFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "htkk-ver-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Project"));
            // A folder the installed layout does not have, so the install must create it.
            Directory.CreateDirectory(Path.Combine(folder, "InterfaceTemplates", "Moi"));
            File.WriteAllText(Path.Combine(folder, "Project", "GhiChu.txt"), Readme);
            File.WriteAllText(Path.Combine(folder, "InterfaceTemplates", "Moi", "Mau.xml"), Template);
            return folder;
        }

        /// <summary>
        /// Types the server's address, presses "Kiểm tra cập nhật", answers each message with its first button (Có,
        /// Đồng ý) after calling <paramref name="onMessage"/>, and returns the texts of the messages shown, in order.
        /// </summary>
        private static string[] Check(string serverUrl, Action<string> onMessage = null)
        {
            // Sent as the tax code of the update result.
            WinSettings.HTKKHeaderInfo.mst = Mst;
            var shown = new System.Collections.Generic.List<string>();
            frmConfigUpdate form = null;
            Button check = null;
            ProgramRun.Run(() => form = new frmConfigUpdate(), () =>
            {
                // this thread's message only (a test that failed before may have left one open on its thread)
                frmMessage dialog = Application.OpenForms.OfType<frmMessage>().FirstOrDefault(f => f.Visible && f.Modal && !f.InvokeRequired);
                if (dialog != null)
                {
                    // A message's text is its labels joined by spaces, e.g. the text of 0904, then
                    // " 4.0.1".
                    shown.Add(string.Join(" ", ProgramRun.AllControls(dialog).OfType<Label>().Select(l => l.Text)));
                    onMessage?.Invoke(shown.Last());
                    ((Button)dialog.AcceptButton).PerformClick();
                    return false;
                }
                if (check == null)
                {
                    check = (Button)form.Controls.Find("btnKiemTra", true)[0];
                    ((TextBox)form.Controls.Find("txtDiaChi", true)[0]).Text = serverUrl;
                    // Posted so the check and the modal question it raises run outside this tick
                    // handler.
                    form.BeginInvoke((Action)check.PerformClick);
                    return false;
                }
                // done when a message other than the question was answered and the form is idle again
                return check.Enabled && shown.Count > 0 && !shown.Last().StartsWith(HTKKFile.GetMessage("0904"));
            });
            return shown.ToArray();
        }

        [Fact]
        public void CheckReportsTheNewVersionAndTheDownloadInstallsBothFiles()
        {
            string root = ProgramRun.NewLayout();
            var server = new VersionServer(VersionFolder(), "4.0.1", null, 16);
            server.Start();
            try
            {
                string[] shown = Check(server.BalancerUrl);

                // The question (0904), answered with Có, then the done message (0905).
                Assert.Equal(2, shown.Length);
                Assert.Equal(HTKKFile.GetMessage("0904") + " 4.0.1", shown[0]);
                Assert.Equal(HTKKFile.GetMessage("0905") + " 4.0.1", shown[1]);
                Assert.Equal(Readme, File.ReadAllText(Path.Combine(root, "Project", "GhiChu.txt")));
                Assert.Equal(Template, File.ReadAllText(Path.Combine(root, "InterfaceTemplates", "Moi", "Mau.xml")));
                Assert.Equal("4.0.1", File.ReadAllText(Path.Combine(root, "Project", "version.inf")));
                Assert.Contains(server.BalancerUrl, File.ReadAllText(Path.Combine(root, "Project", "Config.xml")));
                UpdateResult result = Assert.Single(server.Results);
                Assert.True(result.Successfull);
                Assert.Equal(Mst, result.TaxCode);
                Assert.Equal("4.0.1", result.ClientVersion);
                // The readme counts in UTF-8 bytes, the template in characters, which is the same
                // for ASCII.
                Assert.Equal(Encoding.UTF8.GetByteCount(Readme) + Template.Length, result.Size);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void ServingTheInstalledVersionReportsUpToDate()
        {
            string root = ProgramRun.NewLayout();
            // With version.inf already at 4.0.1, the server's version is not newer: nothing is
            // downloaded and no result is reported.
            File.WriteAllText(Path.Combine(root, "Project", "version.inf"), "4.0.1");
            var server = new VersionServer(VersionFolder(), "4.0.1");
            server.Start();
            try
            {
                string[] shown = Check(server.BalancerUrl);

                Assert.Equal(new[] { HTKKFile.GetMessage("0903") + " 4.0.1" }, shown);
                Assert.False(File.Exists(Path.Combine(root, "Project", "GhiChu.txt")));
                Assert.Empty(server.Results);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void ABlockSignedWithAnotherKeyIsRefused()
        {
            // The version is announced with one key; the blocks then come from a server with another key.
            string root = ProgramRun.NewLayout(), folder = VersionFolder();
            var announcing = new VersionServer(folder, "4.0.1", null, 16);
            announcing.Start();
            // The client has been given the announcing server's address, so the other server must
            // listen on the same port.
            int port = new Uri(announcing.BalancerUrl).Port;
            VersionServer other = null;
            try
            {
                string[] shown = Check(announcing.BalancerUrl, text =>
                {
                    // onMessage runs for every message; the server is swapped only on the first,
                    // the question.
                    if (other != null) return;
                    // The swap is done before the question is answered, so every block comes from
                    // the other key's server.
                    announcing.Stop();
                    other = new VersionServer(folder, "4.0.1", null, 16);
                    other.Start(port);
                });

                Assert.Equal(HTKKFile.GetMessage("0906"), shown.Last());
                Assert.False(File.Exists(Path.Combine(root, "Project", "GhiChu.txt")));
                // A refused block leaves nothing installed: no file, no new folder, no version.
                Assert.False(Directory.Exists(Path.Combine(root, "InterfaceTemplates", "Moi")));
                Assert.False(File.Exists(Path.Combine(root, "Project", "version.inf")));
                Assert.False(Assert.Single(other.Results).Successfull);
            }
            finally
            {
                // Only one of the two is running at this point.
                if (other != null) other.Stop(); else announcing.Stop();
            }
        }
    }
}
