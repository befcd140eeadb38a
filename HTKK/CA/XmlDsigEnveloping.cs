using System;
using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;

namespace CA
{
    #region class XmlDsigEnveloping

    /// <summary>
    /// Summary description for XmlDsigEnveloped.
    /// </summary>

    public class XmlDsigEnveloping : BaseXmlDsig
    {
        #region Constructor
        /// <summary>
        /// When true, an enveloped-signature transform that keeps XML comments is added to the
        /// reference.
        /// </summary>
        bool c14;
        /// <summary>
        /// Class constructor for the XmlDsigEnveloping class.
        /// </summary>
        public XmlDsigEnveloping(bool c14)
        {
            this.c14 = c14;
        }
        #endregion

        #region Name
        public override string Name
        {
            get
            {
                // For example, new XmlDsigEnveloping(true).Name is "XmlDsigEnveloping with c14".
                return string.Format("XmlDsigEnveloping {0} c14", c14?"with":"without");
            }
        }
        #endregion

        #region SignXml

        public override string SignXml(XmlDocument Document,X509Certificate2 cer,string tagContaint)
        {
            SignedXml mySignedXml = new SignedXml(Document);
            #region Thong tin ve xu ly ky
            // Add the key to the SignedXml document.
            mySignedXml.SigningKey = cer.PrivateKey;
            KeyInfo myKeyInfo = new KeyInfo();
            // The cast throws InvalidCastException when the public key is not an
            // RSACryptoServiceProvider.
            RSACryptoServiceProvider key = (RSACryptoServiceProvider)cer.PublicKey.Key;
            RSAKeyValue rsaKey = new RSAKeyValue(key);
            myKeyInfo.AddClause(rsaKey);

            // This clause carries the certificate itself, which VerifyXmlFromStream reads back as
            // Certificates[0]. The subject name is an extra entry.
            KeyInfoX509Data myKeyInfoX509Data = new KeyInfoX509Data(cer);
            string subjectName = cer.SubjectName.Name;
            myKeyInfoX509Data.AddSubjectName(subjectName);
            myKeyInfo.AddClause(myKeyInfoX509Data);

            mySignedXml.KeyInfo = myKeyInfo;
            #endregion

            #region Thong tin vi tri ky tren node
            // Create a data object to hold the data to sign.
            DataObject myData = new DataObject();
            // Give an id name to object tag, sau nay node muon ky se duoc
            //  tham chieu toi day
            myData.Id = "NODE_TO_SIGN";

            // Create a reference to be signed.
            Reference myReference = new Reference();

            // Danh dau/so sanh valuh cua mot phan uri -> tham chieu toi noi ky
            myReference.Uri = "#_NODE_TO_SIGN";

            // Add an enveloped transformation to the reference.
            XmlDsigEnvelopedSignatureTransform myTransFormed;
            // The enveloped transform strips the Signature element from the referenced content
            // before digesting. Without it, a signature placed inside the signed node would change
            // its own digest.
            if (c14)
            {
                myTransFormed = new XmlDsigEnvelopedSignatureTransform(true);
                myReference.AddTransform(myTransFormed);
            }
            #endregion

            #region Tien hanh ky
            // Add the reference to the SignedXml object.
            mySignedXml.AddReference(myReference);
            // Needs SigningKey set and every reference URI resolvable in Document, otherwise it
            // throws CryptographicException.
            mySignedXml.ComputeSignature();
            #endregion

            #region Lay ket qua xu ly tra ve
            XmlElement xmlDigitalSignature = mySignedXml.GetXml();
            // Document is not modified; only the Signature markup is returned. tagContaint is
            // inserted unescaped as an element name, so "Sig" gives "<Sig><Signature
            // ...>...</Signature></Sig>".
            return string.IsNullOrEmpty(tagContaint) ? xmlDigitalSignature.OuterXml : string.Format("<{0}>{1}</{0}>", tagContaint, xmlDigitalSignature.OuterXml);
            #endregion
        }

        #endregion
    }
    #endregion
}
