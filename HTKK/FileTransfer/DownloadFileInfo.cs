/*
 * Describes one file of a version: its numeric id, block layout (a CacheFileInfo), folder relative
 * to the client, name, read-only flag and signature. LoadListFromStr and LoadFromStr parse server
 * text in which each record is
 * "<block_len>D<num_blocks>D<file_size>D<file_id>D<dir>D<name>D<0|1>", with D as the field
 * delimiter. GetFilePath resolves the file under a program root and returns null for any path that
 * lands outside it.
 */
using System;

namespace FileTransfer
{
    public class DownloadFileInfo: Foundation.Base.BaseObject
    {
        public const int EN_NULL_STR = -1;
        public const int EN_NUM_FIELDS_NOT_MATCH = -2;
        public const int EN_SPLIT_FAILED = -3;

        private int file_id;
        private CacheFileInfo cache_file_info;
        private string dir_path_in_client;
        private string file_name;
        private bool is_read_only;
        private byte[] file_signature;



        /// <summary>
        /// If any reference is null, the object is marked null instead of being filled in. The
        /// signature is not set here and is added later through SetFileSignature.
        /// </summary>
        private DownloadFileInfo(int file_id, CacheFileInfo cache_file_info, string dir_file_path, string file_name, bool is_read_only)
        {
            if (cache_file_info == null || dir_file_path == null || file_name == null)
            {
                this.SetNull();
            }
            else
            {
                this.file_id = file_id;
                this.cache_file_info = new CacheFileInfo(cache_file_info);
                this.dir_path_in_client = dir_file_path;
                this.file_name = file_name;
                this.is_read_only = is_read_only;
            }
        }

        /// <summary>
        /// The copy shares the same CacheFileInfo instance but copies the signature bytes.
        /// </summary>
        public DownloadFileInfo(DownloadFileInfo df_info)
        {
            if (df_info == null)
            {
                this.SetNull();
            }
            else
            {
                this.file_id = df_info.file_id;
                this.dir_path_in_client = df_info.dir_path_in_client;
                this.file_name = df_info.file_name;
                this.cache_file_info = df_info.cache_file_info;
                this.file_signature = Foundation.Utility.ArrayUtil.Copy(df_info.file_signature);
                this.is_read_only = df_info.is_read_only;
            }
        }


        public long GetFileSize()
        {
            if (this.cache_file_info == null)
            {
                return -1;
            }

            return this.cache_file_info.GetFileSize();
        }

        /// <summary>
        /// Integer division truncates; for example, 1536 bytes give 1. A missing CacheFileInfo
        /// gives -1.
        /// </summary>
        public int GetFileSizeInKB()
        {
            if (this.cache_file_info == null)
            {
                return -1;
            }

            long size = this.cache_file_info.GetFileSize();
            int size_KB;
            try
            {
                size_KB = (int)(size / 1024);
            }
            catch
            {
                size_KB = -1;
            }
            return size_KB;
        }

        /// <summary>
        /// A null CacheFileInfo throws NullReferenceException, which is caught and turned into -1.
        /// GetBlockLen below does the same.
        /// </summary>
        public int GetNumBlocks()
        {
            int num;
            try
            {
                num = this.cache_file_info.GetNumBlocks();
            }
            catch
            {
                num = -1;
            }
            return num;
        }

        public int GetBlockLen()
        {
            int len;
            try
            {
                len = this.cache_file_info.GetBlockLen();
            }
            catch
            {
                len = -1;
            }
            return len;
        }

        public void SetFileSignature(byte[] bytes)
        {
            this.file_signature = Foundation.Utility.ArrayUtil.Copy(bytes);
        }

        public byte[] GetFileSignature()
        {
            return this.file_signature;
        }

        public int GetFileId()
        {
            return this.file_id;
        }

        public string GetDirPath()
        {
            return this.dir_path_in_client;
        }

        public string GetFileName()
        {
            return this.file_name;
        }

        public bool IsReadOnly()
        {
            return this.is_read_only;
        }

        /// <summary>
        /// Backslashes are trimmed from both ends of the folder so Path.Combine does not treat it
        /// as rooted, then converted to the platform separator. For example, root "C:\P", folder
        /// "\bin\" and name "a.dll" give "C:\P\bin\a.dll". A folder such as "..\x" resolves outside
        /// the root and gives null.
        /// </summary>
        public string GetFilePath(string root_prog_folder)
        {
            if (root_prog_folder == null || this.dir_path_in_client == null || this.file_name == null)
            {
                return null;
            }

            string fpath = System.IO.Path.Combine(root_prog_folder, this.dir_path_in_client.Trim('\\').Replace('\\', System.IO.Path.DirectorySeparatorChar), this.file_name);

            if (!IsInsideFolder(fpath, root_prog_folder))
            {
                return null;
            }

            return fpath;
        }

        /// <summary>
        /// Both paths are normalised with GetFullPath, and a separator is appended to the root, so
        /// "C:\P2\x" does not count as inside "C:\P". The comparison ignores case, an empty root
        /// means the current directory, and any exception gives false.
        /// </summary>
        private static bool IsInsideFolder(string fpath, string root_folder)
        {
            try
            {
                string base_full = System.IO.Path.GetFullPath(root_folder.Length == 0 ? "." : root_folder).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
                string full = System.IO.Path.GetFullPath(fpath);
                return full.StartsWith(base_full, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Splits the text into records and parses each one. Any record that fails makes the whole
        /// result null, and errno holds the last record's value. Empty text gives one empty record,
        /// so it fails.
        /// </summary>
        public static DownloadFileInfo[] LoadListFromStr(string str, char info_delimiter, char field_delimiver, out int errno)
        {
            if (str == null)
            {
                errno = EN_NULL_STR;
                return null;
            }

            string[] strs = str.Split(new char[] { info_delimiter });
            DownloadFileInfo[] df_info_list = new DownloadFileInfo[strs.Length];
            bool b_failed = false;
            errno = 0;

            for (int i = 0; i < df_info_list.Length; i++)
            {
                df_info_list[i] = LoadFromStr(strs[i], field_delimiver, out errno);
                if (df_info_list[i] == null)
                {
                    b_failed = true;
                    break;
                }
            }

            if (b_failed)
            {
                return null;
            }

            return df_info_list;
        }

        /// <summary>
        /// The last four fields are taken from the end, and everything before them is passed to
        /// CacheFileInfo.LoadFromString, which needs exactly three fields, so a valid record has
        /// seven. Fewer than five parts end with EN_SPLIT_FAILED. A folder or name containing the
        /// delimiter shifts the fields. Past the split, errno is returned as 0 in every path, so
        /// callers must test the result for null.
        /// </summary>
        public static DownloadFileInfo LoadFromStr(string str, char delimiter, out int errno)
        {
            if (str == null)
            {
                errno = EN_NULL_STR;
                return null;
            }

            string[] strs;
            try
            {
                strs = str.Split(new char[] { delimiter });
                if (strs.Length < 5)
                {
                    errno = EN_NUM_FIELDS_NOT_MATCH;
                    strs = null;
                }
            }
            catch
            {
                strs = null;
            }

            if (strs == null)
            {
                errno = EN_SPLIT_FAILED;
                return null;
            }

            DownloadFileInfo df_info = null;
            try
            {
                string s_read_only      = strs[strs.Length - 1];
                string file_name        = strs[strs.Length - 2];
                string dir_path         = strs[strs.Length - 3];
                string s_file_id        = strs[strs.Length - 4];
                int file_id = System.Convert.ToInt32(s_file_id);
                // Negative ids are rejected.
                if (file_id < 0)
                {
                    df_info = null;
                }
                else
                {
                    bool is_read_only;
                    if (ConvertReadOnly(s_read_only, out is_read_only) != 0)
                    {
                        df_info = null;
                    }
                    else
                    {
                        // Subtracts the four trailing fields and their four delimiters, leaving
                        // the prefix without its trailing delimiter. For example,
                        // "65536,3,150000,7,bin,a.dll,1" has length 28: 28-1-3-5-1-4 = 14, which
                        // is the length of "65536,3,150000".
                        int position = str.Length - s_file_id.Length - dir_path.Length - file_name.Length - s_read_only.Length - 4;	// delimiver length = 4
                        string s_file_info = str.Substring(0, position);
                        int internal_errno;
                        CacheFileInfo cache_info = CacheFileInfo.LoadFromString(s_file_info, delimiter, out internal_errno);
                        if (cache_info == null)
                        {
                            df_info = null;
                        }
                        else
                        {
                            df_info = new DownloadFileInfo(file_id, cache_info, dir_path, file_name, is_read_only);
                        }
                    }
                }
            }
            catch
            {
                df_info = null;
            }

            if (df_info == null)
            {
                errno = EN_UNKNOWN;
            }
            errno = 0;
            return df_info;
        }


        /// <summary>
        /// Only the exact strings "1" and "0" are accepted; anything else returns -1.
        /// </summary>
        private static int ConvertReadOnly(string str, out bool is_read_only)
        {
            int ret = 0;
            if (str == "1" || str == "0")
            {
                if (str == "1")
                {
                    is_read_only = true;
                }
                else
                {
                    is_read_only = false;
                }
            }
            else
            {
                ret = -1;
                is_read_only = false;
            }

            return ret;
        }

        /// <summary>
        /// Clears the references and marks the object null, leaving file_id at 0.
        /// </summary>
        private void SetNull()
        {
            this.cache_file_info = null;
            this.dir_path_in_client = null;
            this.file_name = null;
            this.is_null = true;
        }


    }
}
