/*
 * Lets the user pick one certificate from the current user's personal store through a selection
 * dialog, tests whether a certificate's validity window covers a given moment, and pulls the text
 * following "MST:" out of a certificate's subject name. The three static methods do not share
 * state; the other two take a certificate such as the one GetCertificate returns.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace CA
{
    /// <summary>
    /// Class cac ham thao tac trên chứng thư số
    /// </summary>
    internal class CA_NORLELIO
    {
        /// <summary>
        /// Marker searched for in each comma-separated subject component; the text after it is
        /// returned.
        /// </summary>
        private static string LableOfMST = "MST:";
        public static X509Certificate2 GetCertificate()
        {
            #region chon ca
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);

            X509Certificate2Collection storecollection = (X509Certificate2Collection)store.Certificates;

            X509Certificate2 msttselected = null;

            // SingleSelection lets the user pick at most one certificate; cancelling yields an
            // empty collection, so the method returns null.
            X509Certificate2Collection scollection = X509Certificate2UI.SelectFromCollection(storecollection, "Danh sách chứng thư số", "Hãy chọn chứng thư số của bạn", X509SelectionFlag.SingleSelection);
            if (scollection.Count > 0)
            {
                X509Certificate2Enumerator enumerator = scollection.GetEnumerator();
                enumerator.MoveNext();
                msttselected = enumerator.Current;
            }
            // The store is closed before returning, whether or not a certificate was picked.
            store.Close();
            return msttselected;
            #endregion
        }

        /// <summary>
        /// Kiểm tra có sử dụng CA được trong thời điểm dtCheck hay ko
        /// </summary>
        /// <param name="cer"></param>
        /// <returns></returns>
        public static bool CheckValidDate(X509Certificate2 cer, DateTime dtCheck)
        {
            bool valid = false;
            try
            {
                // Both ends are inclusive, so a dtCheck equal to NotAfter still counts as valid;
                // NotBefore and NotAfter are local times, so dtCheck should be local too.
                valid = cer.NotBefore <= dtCheck && dtCheck <= cer.NotAfter;
                return valid;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Lấy mã số thuế của đăng ký sử dụng
        /// </summary>
        /// <param name="cer"></param>
        /// <returns></returns>
        public static string GetMaSoThueOfCA(X509Certificate2 cer)
        {
            string mst = "";
            string subjectName = cer.SubjectName.Name;
            // Splitting on commas also splits any component value that contains a comma.
            string[] certData = subjectName.Split(',');
            string subjectWithMstt = "";
            for (int i = 0; i < certData.Length; i++)
            {
                if (certData[i].IndexOf(LableOfMST) > -1)
                {
                    subjectWithMstt = certData[i];
                    int posMST = subjectWithMstt.IndexOf(LableOfMST);
                    // Takes everything after the marker to the end of the component:
                    // "OID=MST:12345" gives "12345". If no component holds the marker, the empty
                    // string is returned.
                    mst = subjectWithMstt.Substring(posMST + LableOfMST.Length);
                    break;
                }
            }
            return mst;
        }
    }
}
