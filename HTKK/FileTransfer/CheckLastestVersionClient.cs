/*
 * Asks the admin server, through AdminServerConnector, for the newest version code, the list of
 * files to download and a public key, passing the caller's identifying strings through unchanged.
 */
using Foundation.Utility;

namespace FileTransfer
{
    class CheckLastestVersionClient: Foundation.Base.BaseObject
    {
        public const int EN_URI_NULL = -1;
        public const int EN_CHECK_FROM_SERVER_FAILED = -2;
        private string admin_endpoint_uri;

        public CheckLastestVersionClient(string admin_endpoint_uri)
        {
            this.admin_endpoint_uri = admin_endpoint_uri;
        }
        
        /// <summary>
        /// A null URI returns -1 with the outputs null and errno left unchanged. A server failure
        /// sets errno to EN_CHECK_FROM_SERVER_FAILED and clears the version and file list, but
        /// public_key keeps whatever the connector wrote.
        /// </summary>
        public int DoCheck(string clientGuid, string maSoThue, string curr_version, string tenCQTCapCuc, string maCQTCapCuc, string tenCQTNoiNop, string maCQTNoiNop, out string lastest_version_code, out DownloadFileInfo[] down_file_info_list, out string public_key)
        {
            if (admin_endpoint_uri == null)
            {
                lastest_version_code = null;
                down_file_info_list = null;
                public_key = null;
                return -1;
            }

            AdminServerConnector admin_connector = new AdminServerConnector(this.admin_endpoint_uri);            
            if (admin_connector.GetLastestVersionInfo(clientGuid, maSoThue, curr_version, tenCQTCapCuc, maCQTCapCuc, tenCQTNoiNop, maCQTNoiNop, out down_file_info_list, out public_key, out lastest_version_code) != 0)
            {
                this.errno = EN_CHECK_FROM_SERVER_FAILED;
                lastest_version_code = null;
                down_file_info_list = null;
                return -1;
            }

            return 0;
        }
    }
}
