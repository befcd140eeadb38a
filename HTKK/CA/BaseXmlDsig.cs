using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace CA
{
    #region Abstract Base Class BaseXmlDsig

    /// <summary>
    /// Summary description for BaseXmlDsig.
    /// </summary>

    public abstract class BaseXmlDsig
    {
        /// <summary>
        /// Derived classes must have a "Name" property.
        /// </summary>
        public abstract string Name { get; }
        /// <summary>
        /// Derived classes must have a SignXml method the signs an xml document.
        /// </summary>
        public abstract string SignXml(XmlDocument Document, X509Certificate2 cer, string tagContaint);
        /// <summary>
        /// Function verifies the signature of a signed xml document.
        /// </summary>
        public bool VerifyXml(string SignedXmlDocumentString)
        {
            // The string is re-encoded as UTF-8 bytes so parsing goes through the same stream path
            // as VerifyXmlFromStream.
            byte[] ByteArray = System.Text.Encoding.UTF8.GetBytes(SignedXmlDocumentString);
            using (MemoryStream MS = new MemoryStream(ByteArray))
            {
                return VerifyXmlFromStream(MS);
            }
        }
        public bool VerifyXmlFromStream(Stream SignedXmlDocumentStream)
        {
            XmlDocument myXmlDocument = new XmlDocument();
            // Must be set before Load. Whitespace inside signed content is part of the digest, so
            // dropping it makes verification fail.
            myXmlDocument.PreserveWhitespace = true;
            myXmlDocument.Load(SignedXmlDocumentStream);
            SignedXml mySignedXml = new SignedXml(myXmlDocument);
            // Retrieve the value of the "Signature" element in the XML document.
            XmlNode SignatureNode = myXmlDocument.GetElementsByTagName("Signature")[0];
            mySignedXml.LoadXml((XmlElement)SignatureNode);
            X509Certificate2 myCert = null;
            // If several X509Data clauses carry certificates, the last one wins. With none, myCert
            // stays null.
            foreach (KeyInfoClause myClause in mySignedXml.KeyInfo)
            {
                if (myClause is KeyInfoX509Data)
                {
                    if (((KeyInfoX509Data)myClause).Certificates.Count > 0)
                    {
                        myCert = (X509Certificate2)((KeyInfoX509Data)myClause).Certificates[0];
                    }
                }
            }
            // Passing true checks the signature against the certificate's key only. Chain, expiry
            // and revocation are not checked.
            return mySignedXml.CheckSignature(myCert, true);
        }
    }
    #endregion
}
