/*
 * Wraps the ServerBalancer proxy for the admin server so that each call reports failure through
 * its return value instead of throwing: exception messages are kept in err_msg and the out values
 * are reset. A null endpoint marks the object null, and each request method then returns -1 or
 * null without contacting the server. SetProxy changes the same proxy object that later requests
 * use. GetLastestVersionInfo parses the file list text into DownloadFileInfo records and gives
 * each record its own slice of the combined signature bytes.
 */
using System;
using System.Net;

namespace FileTransfer
{
    /// <summary>
    /// The admin (balancing) server, through the ServerBalancer proxy: the latest version and its file list,
    /// a download session, the file server to download from.
    /// </summary>
    class AdminServerConnector : Foundation.Base.BaseObject
    {
        // download_info_str: one line per file, fields block_len|num_blocks|file_size|file_id|dir_path|file_name|read_only
        public const char INFO_DELIM = '\n';
        public const char FIELD_DELIM = '|';

        /// <summary>
        /// Null only when the constructor got a null endpoint; each method checks it along with
        /// is_null.
        /// </summary>
        private ServerBalancer server_balancer = null;

        public AdminServerConnector(string admin_endpoint_uri)
        {
            if (admin_endpoint_uri == null)
            {
                is_null = true;
                server_balancer = null;
            }
            else
                server_balancer = new ServerBalancer(admin_endpoint_uri);
        }

        public int SetProxy(string proxy_addr, int proxy_port)
        {
            return SetProxy(proxy_addr, proxy_port, null, null);
        }

        public int SetProxy(string proxy_addr, int proxy_port, string user_name, string passwd)
        {
            if (server_balancer == null || is_null || proxy_addr == null)
                return -1;

            int ret_val = 0;
            try
            {
                IWebProxy proxy = new WebProxy(proxy_addr, proxy_port);
                // Credentials are attached only when both user name and password are non-null; any
                // exception while building or setting the proxy returns -1, and success returns 0.
                if (user_name != null && passwd != null)
                    proxy.Credentials = new NetworkCredential(user_name, passwd);
                server_balancer.Proxy = proxy;
            }
            catch
            {
                ret_val = -1;
            }

            return ret_val;
        }

        public string StartDownloadSession(out int balancing_mode)
        {
            balancing_mode = -1;
            // Returns the session id, or null when the object is null or the call throws;
            // balancing_mode stays -1 unless the server call fills it.
            if (is_null || server_balancer == null)
                return null;

            string session_id;
            try
            {
                session_id = server_balancer.StartDownloadSession(out balancing_mode);
            }
            catch (Exception ex)
            {
                err_msg = ex.Message;
                session_id = null;
            }

            return session_id;
        }

        public int LookupServer(out string file_server_uri, out string lastest_version)
        {
            file_server_uri = null;
            lastest_version = null;
            if (is_null || server_balancer == null)
                return -1;

            int ret_val;
            try
            {
                ret_val = server_balancer.FindServer(out file_server_uri, out lastest_version);
            }
            catch (Exception ex)
            {
                err_msg = ex.Message;
                ret_val = -1;
            }

            // Any result other than RET_OK clears both outputs, so a caller gets the server
            // address and the version together or neither.
            if (ret_val != RET_OK)
            {
                file_server_uri = null;
                lastest_version = null;
            }
            return ret_val;
        }

        /// <summary>
        /// Returns 0 with the file list, public key and version code, or -1 with all three null:
        /// this happens on a non-OK server reply, an unparsable list, a missing value, or a
        /// signature block of the wrong length.
        /// </summary>
        public int GetLastestVersionInfo(string clientGuid, string maSoThue, string curr_version, string tenCQTCapCuc, string maCQTCapCuc, string tenCQTNoiNop, string maCQTNoiNop,
            out DownloadFileInfo[] down_file_info_list, out string public_key, out string lastest_version_code)
        {
            down_file_info_list = null;
            public_key = null;
            lastest_version_code = null;
            if (is_null || server_balancer == null)
                return -1;

            int ret_val = 0;
            try
            {
                string download_info_str;
                byte[] signatures_list;
                int sign_len;
                if (server_balancer.GetLastestVersionCode(maSoThue, clientGuid, curr_version, tenCQTCapCuc, maCQTCapCuc, tenCQTNoiNop, maCQTNoiNop,
                        out lastest_version_code, out download_info_str, out public_key, out signatures_list, out sign_len) != RET_OK)
                {
                    ret_val = -1;
                }
                else
                {
                    // each file's signature: sign_len bytes, in the order of the list
                    DownloadFileInfo[] list = DownloadFileInfo.LoadListFromStr(download_info_str, INFO_DELIM, FIELD_DELIM, out errno);
                    // The signature block must hold exactly one sign_len-byte signature per file,
                    // in list order.
                    if (list == null || lastest_version_code == null || public_key == null || signatures_list == null
                        || sign_len <= 0 || signatures_list.Length != sign_len * list.Length)
                    {
                        ret_val = -1;
                    }
                    else
                    {
                        for (int i = 0; i < list.Length; i++)
                        {
                            // Each file gets its own copy: with 3 files and sign_len 128 the block
                            // must be 384 bytes, and file 2 takes bytes 256 to 383.
                            byte[] signature = new byte[sign_len];
                            Array.Copy(signatures_list, i * sign_len, signature, 0, sign_len);
                            list[i].SetFileSignature(signature);
                        }
                        down_file_info_list = list;
                    }
                }
            }
            catch (Exception ex)
            {
                err_msg = ex.Message;
                ret_val = -1;
            }

            // Clears outputs the server call may already have filled, so none are handed out with
            // a failure.
            if (ret_val != 0)
            {
                down_file_info_list = null;
                public_key = null;
                lastest_version_code = null;
            }
            return ret_val;
        }
    }
}
