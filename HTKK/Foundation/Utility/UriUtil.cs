/*
 * Parses URI strings with System.Uri and pulls out host, port, path or user info for mail, FTP,
 * file, web service and JMS endpoints. Each Detect method returns 0 on success and -1 when parsing
 * throws, then filling its out values with empty strings, nulls or zero. ConvertFileUriToLocalPath
 * returns null on failure instead.
 */
using System;

using Foundation.Base;

namespace Foundation.Utility
{
	class UriUtil : BaseObject
	{
		public static int DetectSmtpMailAddr(string uri_str, out string mail_addr)
		{
			int ret = 0;
			try
			{
				Uri smtp_uri = new Uri(uri_str);
				string host = smtp_uri.Host;
				string user_info = smtp_uri.UserInfo;
				mail_addr = user_info + "@" + host;
			}
			catch
			{
				mail_addr = "";
				ret = -1;
			}
			return ret;
		}

		public static int DetectPop3HostInfo(string uri_str, out string pop3_host, out int pop3_port)
		{
			int ret = 0;
			try
			{
				Uri pop3_uri = new Uri(uri_str);
				pop3_host = pop3_uri.Host;
				pop3_port = pop3_uri.Port;
			}
			catch
			{
				pop3_host = "";
				pop3_port = 0;
				ret = -1;
			}
			return ret;
		}

		public static int DetectFtpHostInfo(string uri_str, out string ftp_host, out int ftp_port, out string ftp_folder)
		{
			int ret = 0;
			try
			{
				Uri ftp_uri = new Uri(uri_str);
				ftp_host = ftp_uri.Host;
				ftp_port = ftp_uri.Port;
				ftp_folder = ftp_uri.AbsolutePath;
			}
			catch
			{
				ftp_host = "";
				ftp_port = 0;
				ftp_folder = "";
				ret = -1;
			}
			return ret;
		}

		public static int DetectFileHostInfo(string uri_str, out string folder_path)
		{
			int ret = 0;
			try
			{
				Uri file_uri = new Uri(uri_str);
				folder_path = file_uri.LocalPath;
			}
			catch
			{
				folder_path = null;
				ret = -1;
			}
			return ret;
		}

		public static int DetectWebServiceHostInfo(string uri_str, out string box_name)
		{
			int ret = 0;
			try
			{
				Uri ws_uri = new Uri(uri_str);
				box_name = ws_uri.Host;
			}
			catch
			{
				box_name = null;
				ret = -1;
			}
			return ret;
		}

		/// <summary>
		/// For a scheme with no known default port, Port comes back as -1 when the string gives
		/// none.
		/// </summary>
		public static int DetectJmsHostInfo(string uri_str, out string jms_server, out int jms_port, out string queue_name)
		{
			int ret = 0;
			try
			{
				Uri jms_uri = new Uri(uri_str);
				jms_server = jms_uri.Host;
				jms_port = jms_uri.Port;
				queue_name = jms_uri.AbsolutePath;
			}
			catch
			{
				jms_server = null;
				queue_name = null;
				jms_port = 0;
				ret = -1;
			}
			return ret;
		}

		public static string ConvertFileUriToLocalPath(string uri_str)
		{
			try
			{
				Uri file_uri = new Uri(uri_str);
				return file_uri.LocalPath;
			}
			catch
			{
				return null;
			}
		}
	}
}
