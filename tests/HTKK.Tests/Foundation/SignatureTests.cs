/*
 * Builds a self-signed RSA certificate for a given tax code and validity window and checks two
 * things with it. First, an enveloped XML signature over the marked declaration node verifies, and
 * stops verifying once the node changes. Second, the tax code and the validity check are read from
 * the certificate. MakeCertificate is internal and static, so other test classes in the assembly
 * can call it.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using CA;
using Xunit;

namespace HTKK.Tests.Foundation
{
    public class SignatureTests
    {
        // Mono has no CertificateRequest: the test certificate is made with Mono.Security.
        // Mono's PKCS#12 import now and then leaves the private key out: such a certificate is made again.
        internal static X509Certificate2 MakeCertificate(string mst, DateTime from, DateTime to)
        {
            X509Certificate2 certificate;
            do certificate = MakeCertificateOnce(mst, from, to);
            while (certificate.PrivateKey == null);
            return certificate;
        }

        private static X509Certificate2 MakeCertificateOnce(string mst, DateTime from, DateTime to)
        {
            var rsa = new RSACryptoServiceProvider(2048);
            string subject = "CN=Cong ty A, OU=MST:" + mst;
            // Issuer and subject are the same name, and builder.Sign uses the subject's own key,
            // so the certificate is self-signed. The tax code sits in the OU part after "MST:".
            var builder = new Mono.Security.X509.X509CertificateBuilder(3)
            {
                SerialNumber = Guid.NewGuid().ToByteArray(),
                IssuerName = subject,
                SubjectName = subject,
                NotBefore = from,
                NotAfter = to,
                SubjectPublicKey = rsa,
                Hash = "SHA256"
            };
            var pfx = new Mono.Security.X509.PKCS12 { Password = "p" };
            pfx.AddCertificate(new Mono.Security.X509.X509Certificate(builder.Sign(rsa)));
            pfx.AddPkcs8ShroudedKeyBag(rsa);
            // The password must match the one set on the PKCS#12 bundle. Exportable lets the
            // private key be exported from the imported certificate.
            return new X509Certificate2(pfx.GetBytes(), "p", X509KeyStorageFlags.Exportable);
        }

        [Fact]
        public void EnvelopedSignatureOfTheMarkedNodeVerifies()
        {
            // The certificate is valid from yesterday until a year ahead, so it is in date when
            // the signing runs today.
            X509Certificate2 cert = MakeCertificate("0100109106", DateTime.Today.AddDays(-1), DateTime.Today.AddYears(1));
            var doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml("<HSoThueDTu><HSoKhaiThue id=\"_NODE_TO_SIGN\"><ct21>1000</ct21></HSoKhaiThue><CKyDTu/></HSoThueDTu>");

            // The signature comes back as XML text and is imported into the empty CKyDTu element,
            // inside the document it signs.
            string signature = new XmlDsigEnveloping(true).SignXml(doc, cert, "");
            var sigDoc = new XmlDocument { PreserveWhitespace = true };
            sigDoc.LoadXml(signature);
            doc.SelectSingleNode("//CKyDTu").AppendChild(doc.ImportNode(sigDoc.DocumentElement, true));

            var check = new SignedXml(doc);
            check.LoadXml((XmlElement)doc.GetElementsByTagName("Signature")[0]);
            // Passing true checks only the signature, without checking the certificate's chain or
            // trust.
            Assert.True(check.CheckSignature(cert, true));

            // ct21 lies inside the signed node, so changing it breaks the digest and verification
            // fails.
            doc.SelectSingleNode("//ct21").InnerText = "9999";
            check = new SignedXml(doc);
            check.LoadXml((XmlElement)doc.GetElementsByTagName("Signature")[0]);
            Assert.False(check.CheckSignature(cert, true));
        }

        [Fact]
        public void TaxCodeAndDatesAreReadFromTheCertificate()
        {
            X509Certificate2 cert = MakeCertificate("0100109106", new DateTime(2024, 1, 1), new DateTime(2025, 1, 1));
            Assert.Equal("0100109106", CA_NORLELIO.GetMaSoThueOfCA(cert));
            // The first date falls inside the validity window and the second after it ends.
            Assert.True(CA_NORLELIO.CheckValidDate(cert, new DateTime(2024, 6, 1)));
            Assert.False(CA_NORLELIO.CheckValidDate(cert, new DateTime(2025, 6, 1)));
        }
    }
}
