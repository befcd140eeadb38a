namespace HTKK.Class
{
    using System.Net;
    using System.Net.Security;
    using System.Security.Cryptography.X509Certificates;

    public static class CertificateCallback
    {
        /// <summary>
        /// Static constructor -- Defined for readability.
        /// </summary>
        static CertificateCallback()
        {
            // This replaces the process-wide callback for every HTTPS connection made through
            // ServicePointManager, overwriting any earlier one.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CertificateValidationCallBack);           
        }

        /// <summary>
        /// Empty on purpose. Calling it touches the class so the static constructor runs, and it
        /// runs only once.
        /// </summary>
        public static void Initialize()
        {
        }

        /// <summary>
        /// Accept ssl only when OS can confirm
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="sslPolicyErrors"></param>
        /// <returns></returns>
        private static bool CertificateValidationCallBack(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // If the certificate is a valid, signed certificate, return true.
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return true;
            }

            // If there are errors in the certificate chain, look at each error to determine the cause.
            if ((sslPolicyErrors & SslPolicyErrors.RemoteCertificateChainErrors) != 0)
            {
                if (chain != null && chain.ChainStatus != null)
                {
                    // A single status other than NoError rejects the whole chain.
                    foreach (X509ChainStatus status in chain.ChainStatus)
                    {
                        if (status.Status != X509ChainStatusFlags.NoError)
                        {
                            // Certificate is not valid.
                            return false;
                        }
                    }
                }

                // If we reach here, no errors were found, so return true.
                return true;
            }
            else
            {
                // A name mismatch or missing certificate without chain errors is always rejected.
                return false;
            }
        }
    }
}
