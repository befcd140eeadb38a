/*
 * Wraps a DownloadVersion client bound to one file-server URI and turns its calls into integer
 * status codes: 0 on success, -1 on a null precondition or a caught exception. A caller constructs
 * it with the server URI, optionally calls SetProxy so the proxy is set on the wrapped client,
 * then calls DownloadBlock to fetch one block with its signature, or SendUpdateResult to report
 * the outcome. Exception text from a failed block fetch is kept in err_msg so the caller can read
 * it after a -1.
 */
using System;
using System.Net;

namespace FileTransfer
{
    class FileServerConnector: Foundation.Base.BaseObject
    {
        private DownloadVersion download_version = null;

        public FileServerConnector(string file_server_uri)
        {
            // A null URI leaves no wrapped client and sets is_null, so both SetProxy overloads and
            // DownloadBlock return -1 without calling through.
            if (file_server_uri == null)
            {
                is_null = true;
                download_version = null;
            }
            else
                download_version = new DownloadVersion(file_server_uri);
        }

        public int SetProxy(string proxy_addr, int proxy_port)
        {
            if (download_version == null || is_null || proxy_addr == null)
                return -1;

            int ret_val = 0;
            try
            {
                // The WebProxy constructor can throw for a host and port that do not form a valid
                // address; the catch turns that into -1, and because the assignment comes after
                // it, the previous proxy stays in place.
                IWebProxy proxy = new WebProxy(proxy_addr, proxy_port);
                download_version.Proxy = proxy;
            }
            catch
            {
                ret_val = -1;
            }

            return ret_val;
        }

        public int SetProxy(string proxy_addr, int proxy_port, string user_name, string passwd)
        {
            // All four strings must be non-null, and the credentials are attached to the proxy
            // before it is handed to the wrapped client.
            if (download_version == null || is_null || proxy_addr == null
                || user_name == null || passwd == null)
                return -1;

            int ret_val = 0;
            try
            {
                IWebProxy proxy = new WebProxy(proxy_addr, proxy_port);
                proxy.Credentials = new NetworkCredential(user_name, passwd);
                download_version.Proxy = proxy;
            }
            catch
            {
                ret_val = -1;
            }

            return ret_val;
        }


        public int DownloadBlock(string session_id, string clientGuid, string tax_code, int size, string curr_version, int file_ind,
                int block_ind, bool is_last_file, bool is_first_block, bool is_first_file,
                out byte[] bytes, out byte[] blk_sign)
        {
            if (is_null || download_version == null)
            {
                bytes = null;
                blk_sign = null;
                return -1;
            }

            int ret_val = 0;
            try
            {
                // GetBlock fills blk_sign and err_msg through out parameters, and any return
                // without an exception counts as success here even if bytes is null, so callers
                // still check the outputs for null.
                bytes = download_version.GetBlock(session_id, clientGuid, tax_code, size, curr_version, file_ind, block_ind,
                    is_last_file, is_first_block, is_first_file, out blk_sign, out err_msg);
            }
            catch (Exception ex)
            {
                bytes = null;
                err_msg = ex.Message;
                blk_sign = null;
                ret_val = -1;
            }

            return ret_val;
        }

        public int SendUpdateResult(bool successfull, string session_id, string clientGuid, string tax_code, string client_version, int size)
        {
            // Only session_id is checked; the server's own return value is passed back unless the
            // call throws.
            if (session_id == null)
                return -1;

            int ret_val = 0;
            try
            {
                ret_val = download_version.InformUpdateResult(successfull, session_id, clientGuid, tax_code, client_version, size);                
            }
            catch
            {
                ret_val = -1;
            }

            return ret_val;
        }
    }
}
