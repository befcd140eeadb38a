using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Windows.Forms;
using System.Xml;
using HTKK.Forms;
using HTKK.Tests.Support;
using Xunit;
using static HTKK.Tests.Declaration.Declaration01GTGTTests;

namespace HTKK.Tests.Signing
{
    /// <summary>
    /// Tra cứu → Ký điện tử tệp XML (menu 104_2, WinDoWorkEvent.WinDoWorkSignXml) as a user runs it from the main window: a
    /// certificate of the user's CurrentUser\My store picked in the picker, the XML exported from 01/GTGT chosen in the open
    /// dialog, "&lt;name&gt;_signed.xml" saved, then read back by "Nhập từ XML". The test's certificates are in the store for
    /// the run only. Dialogs are answered by the test's timer.
    /// </summary>
    public class SigningTests
    {
        private const string Picker = "Danh sách chứng thư số";

        [Fact]
        public void AnExported01GTGTIsSignedWithTheTaxpayersCertificateAndTheSignatureVerifies()
        {
            string root = NewLayoutWithHeader();
            string file = Exchange.ExchangeTests.ExportedDeclaration(root), signed = Path.Combine(root, "Temp", "tk_signed.xml");
            // Valid from yesterday until a year from now, so it is current on the day of the run.
            X509Certificate2 certificate = Foundation.SignatureTests.MakeCertificate(Mst, DateTime.Today.AddDays(-1), DateTime.Today.AddYears(1));
            string proposed = null, message = null;
            int step = 0;
            InStore(new[] { certificate }, () => RunMenu104_2(() =>
            {
                switch (step)
                {
                    // Each step advances only once its dialog has appeared and been answered:
                    // picker, open dialog, save dialog, then the result message.
                    case 0: if (Pick(certificate)) step++; break;
                    case 1: if (ProgramRun.AnswerFileDialog(file) != null) step++; break;
                    case 2: if ((proposed = ProgramRun.AnswerFileDialog(signed)) != null) step++; break;
                    case 3: if ((message = AnswerMessageBox()) != null) step++; break;
                    // The run ends once the message box, clicked asynchronously, has closed.
                    case 4: return !Application.OpenForms.Cast<Form>().Any(f => f.Visible && f.GetType().Name == "MessageBoxForm");
                }
                return false;
            }));

            Assert.Equal("tk_signed.xml", Path.GetFileName(proposed));
            Assert.Equal("Ký điện tử thành công.", message);
            // The file as it stands (whitespace kept), as the program's own verifier reads it (BaseXmlDsig.VerifyXmlFromStream).
            XmlDocument doc = new XmlDocument { PreserveWhitespace = true };
            doc.Load(signed);
            SignedXml signature = new SignedXml(doc);
            // Matching on local-name finds the signature whatever namespaces the file declares.
            signature.LoadXml((XmlElement)doc.SelectSingleNode("/*/*[local-name()='CKyDTu']/*[local-name()='Signature']"));
            // true checks only the signature against the certificate's key, without building a
            // chain.
            Assert.True(signature.CheckSignature(certificate, true));

            // The signed file read back by "Nhập từ XML" as the unsigned one.
            string imported = null, shown = null;
            RunDeclaration("06/2021", false, Exchange.ExchangeTests.Steps(Exchange.ExchangeTests.Import(signed, m => imported = m),
                Exchange.ExchangeTests.Do(s => shown = Text(s, 0, "F_23"))));
            Assert.Equal(TAX.HTKK.Utilities.Core.HTKKFile.GetMessage("0291"), imported);
            Assert.Equal("8.000.000", shown);
        }

        [Fact]
        public void ACertificateOfAnotherTaxCodeAndAnExpiredOneAreRefusedAndThePickerShownAgain()
        {
            NewLayoutWithHeader();
            // One certificate carries a different tax code. The other expired yesterday.
            X509Certificate2 other = Foundation.SignatureTests.MakeCertificate("0101234567", DateTime.Today.AddDays(-1), DateTime.Today.AddYears(1));
            X509Certificate2 expired = Foundation.SignatureTests.MakeCertificate(Mst, DateTime.Today.AddYears(-2), DateTime.Today.AddDays(-1));
            string[] messages = new string[2];
            bool fileDialog = false;
            int step = 0;
            InStore(new[] { other, expired }, () => RunMenu104_2(() =>
            {
                switch (step)
                {
                    case 0: if (Pick(other)) step++; break;
                    case 1: if ((messages[0] = AnswerMessageBox()) != null) step++; break;
                    case 2: if (Pick(expired)) step++; break;
                    case 3: if ((messages[1] = AnswerMessageBox()) != null) step++; break;
                    // "Bỏ qua" ends the picker. After that, no file dialog may open.
                    case 4: if (Pick(null)) step++; break;
                    default:
                        // Mono shows its file dialogs as forms of this nested type.
                        fileDialog = Application.OpenForms.Cast<Form>().Any(f => f.Visible && f.GetType().FullName == "System.Windows.Forms.CommonDialog+DialogForm");
                        return true;
                }
                return false;
            }));

            Assert.Equal(new[] { "Mã số thuế đăng nhập khác với mã số thuế của CA. Hãy kiểm tra lại.", "CA đã hết hiệu lực. Hãy kiểm tra lại." }, messages);
            Assert.False(fileDialog);
        }

        // The certificates put in CurrentUser\My with their private keys (Mono's own store keeps the key of a certificate
        // imported with one) while run() goes; certificates and keys taken out at its end.
        private static void InStore(X509Certificate2[] certificates, Action run)
        {
            // The private key is attached so the store imports it together with the certificate.
            Mono.Security.X509.X509Certificate[] stored = certificates.Select(c => new Mono.Security.X509.X509Certificate(c.RawData) { RSA = (RSA)c.PrivateKey }).ToArray();
            try
            {
                foreach (Mono.Security.X509.X509Certificate c in stored) Mono.Security.X509.X509StoreManager.CurrentUser.Personal.Import(c);
                run();
            }
            finally
            {
                foreach (Mono.Security.X509.X509Certificate c in stored)
                {
                    Mono.Security.X509.X509StoreManager.CurrentUser.Personal.Remove(c);
                    // This is the key container named by the certificate's hash in hex without
                    // dashes ("0A-1B" becomes "0A1B"). With PersistKeyInCsp false, Clear deletes
                    // it.
                    new RSACryptoServiceProvider(new CspParameters { KeyContainerName = BitConverter.ToString(c.Hash).Replace("-", "") }) { PersistKeyInCsp = false }.Clear();
                }
            }
        }

        // frmFormStart with the tax code, the main window's menu 104_2; then step() on every tick.
        private static void RunMenu104_2(Func<bool> step)
        {
            bool clicked = false;
            ProgramRun.RunMainWindow(Mst, main =>
            {
                // The first tick clicks the menu, and every later tick goes to step.
                if (clicked) return step();
                clicked = true;
                ClickMenu(main, "104_2");
                return false;
            });
        }

        // In the open picker, the certificate's row chosen and "Đồng ý" pressed (or "Bỏ qua" for null); false while none is open.
        private static bool Pick(X509Certificate2 certificate)
        {
            Form picker = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == Picker);
            if (picker == null) return false;
            ListView list = ProgramRun.AllControls(picker).OfType<ListView>().First();
            // Only the row whose certificate has the same thumbprint is selected. For null, no row
            // is selected.
            foreach (ListViewItem item in list.Items) item.Selected = certificate != null && ((X509Certificate2)item.Tag).Thumbprint == certificate.Thumbprint;
            if (certificate != null && list.SelectedItems.Count != 1) throw new Exception("the picker does not list " + certificate.Subject);
            ProgramRun.Press(picker, certificate == null ? "btnCancel" : "btnOK");
            return true;
        }

        // The open MessageBox answered; its text, or null while none is open.
        private static string AnswerMessageBox()
        {
            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
            if (box == null) return null;
            // Mono's message box keeps its text in this private field.
            string text = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
            // The click is queued, so it runs after this tick returns rather than inside the timer
            // handler.
            box.BeginInvoke((Action)ProgramRun.AllControls(box).OfType<Button>().First().PerformClick);
            return text;
        }
    }
}
