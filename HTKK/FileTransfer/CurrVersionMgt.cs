/*
 * Manages the installed program version. It keeps the version code in version.inf and records a
 * failed download in download_rslt.inf, both under the version folder. CompareCurrWithLastest
 * checks each file in the server's list against the copy under the program root by verifying its
 * RSA signature, and returns the files that need downloading. UpdateVersion copies downloaded temp
 * files to their destinations, creating folders as needed, and writes version.inf only after every
 * copy succeeds. Failures return -1 and set errno to one of the EN_ codes.
 */
using System;
using Foundation.Utility;

namespace FileTransfer
{
    class CurrVersionMgt : Foundation.Base.BaseObject
    {
        private const string VERSION_CODE_FNAME = "version.inf";
        private const string DOWNLOAD_VERSION_RESULT_FNAME = "download_rslt.inf";
        public const int EN_ACCESS_DENIED = -1;
        public const int EN_PATH_TOO_LONG = -2;
        public const int EN_FILE_NOT_FOUND = -3;
        public const int EN_DIR_NOT_FOUND = -4;
        public const int EN_DRIVE_NOT_FOUND = -5;
        public const int EN_MAKE_DIR_FAILED = -6;
        private const int MAX_FOLDER_LEVEL = 20;

        private string root_prog_folder;
        private string version_folder;

        /// <summary>
        /// If either path is null, the object is marked null and both fields stay null. Methods
        /// that need version_folder then return -1 or null.
        /// </summary>
        public CurrVersionMgt(string root_prog_folder, string version_folder)
        {
            if (root_prog_folder == null || version_folder == null)
            {
                this.is_null = true;
            }
            else
            {
                this.is_null = false;
                this.root_prog_folder = root_prog_folder;
                this.version_folder = version_folder;
            }
        }

        /// <summary>
        /// The outputs are cleared first so that an early return leaves them null.
        /// </summary>
        public int CheckLastestVersion(
            string clientGuid,
            string tax_code, 
            string curr_version, 
            string tenCQTCapCuc,
            string maCQTCapCuc,
            string tenCQTNoiNop,
            string maCQTNoiNop,
            string admin_server_uri, 
            out string lastest_version_code,
            out DownloadFileInfo[] down_file_info_list,
            out string public_key)
        {            
            lastest_version_code = null;
            down_file_info_list = null;
            public_key = null;

            if (admin_server_uri == null)
            {
                return -1;
            }

            CheckLastestVersionClient checker = new CheckLastestVersionClient(admin_server_uri);
            int ret = checker.DoCheck(clientGuid, tax_code, curr_version, tenCQTCapCuc, maCQTCapCuc, tenCQTNoiNop, maCQTNoiNop, out lastest_version_code, out down_file_info_list, out public_key);
            return ret;
        }

        /// <summary>
        /// Returns the text of version.inf, or null when there is no version folder or the file
        /// cannot be loaded.
        /// </summary>
        public string GetCurrVersion()
        {
            if (version_folder == null)
            {
                return null;
            }

            string fpath = version_folder + "\\" + VERSION_CODE_FNAME;
            string version_code;
            if (FileUtil.LoadFileContent(fpath, out version_code) != 0)
            {
                return null;
            }
            return version_code;
        }

        /// <summary>
        /// Returns copies of only the entries whose local file is missing or fails signature
        /// checking. The result is null on any null entry or check error, and also when nothing
        /// needs downloading, so a null result alone does not tell "up to date" from "error".
        /// </summary>
        public DownloadFileInfo[] CompareCurrWithLastest(DownloadFileInfo[] down_file_info_list, string public_key)
        {
            if (down_file_info_list == null)
            {
                return null;
            }

            DownloadFileInfo[] changed_info_list = new DownloadFileInfo[down_file_info_list.Length];
            bool[] flags = new bool[down_file_info_list.Length];
            int num_modified_files = 0;
            bool err = false;

            for (int i = 0; i < down_file_info_list.Length; i++)
            {
                if (down_file_info_list[i] != null)
                {
                    bool b_ok;
                    if (CheckFileExisted(down_file_info_list[i], public_key, out b_ok) != 0)
                    {
                        err = true;
                    }
                    else
                    {
                        if (!b_ok)
                        {
                            changed_info_list[num_modified_files] = new DownloadFileInfo(down_file_info_list[i]);
                            num_modified_files++;
                        }
                    }
                }
                else
                {
                    // A null entry stops the scan at once. A failed check sets err but the loop
                    // continues, and the result is still null.
                    err = true;
                    break;
                }
            }

            if (err)
            {
                return null;
            }

            if (num_modified_files == 0)
            {
                return null;
            }

            DownloadFileInfo[] result = new DownloadFileInfo[num_modified_files];
            for (int i = 0; i < num_modified_files; i++)
            {
                result[i] = new DownloadFileInfo(changed_info_list[i]);
            }

            return result;
        }
        
        /// <summary>
        /// existed becomes true only when the file exists under the root and its signature verifies
        /// with public_key; a missing signature counts as not existing. Returns -1 when the info is
        /// null, when GetFilePath gives null (including a path that leaves the root), or when the
        /// existence check fails.
        /// </summary>
        private int CheckFileExisted(DownloadFileInfo file_info, string public_key, out bool existed)
        {
            if (file_info == null)
            {
                existed = false;
                return -1;
            }

            string fpath = file_info.GetFilePath(this.root_prog_folder);
            if (fpath == null)
            {
                existed = false;
                return -1;
            }

            bool b_ok;
            if (FileUtil.CheckExist(fpath, out b_ok) != 0)
            {
                // something is wrong
                existed = false;
                return -1;
            }

            if (b_ok)
            {
                byte[] signature = file_info.GetFileSignature();
                if (signature == null)
                {
                    existed = false;
                }
                else
                {
                    if (RSAUtil.VerifyFileSignature(fpath, signature, public_key))
                    {
                        existed = true;
                    }
                    else
                    {
                        existed = false;
                    }
                }
            }
            else
            {
                existed = false;
            }

            return 0;
        }

        /// <summary>
        /// The presence of the result file means the previous download failed, and its content is
        /// the version code that was being downloaded. is_ok is false whenever the file exists,
        /// even if reading its content fails and -1 is returned.
        /// </summary>
        public int GetPrevDownloadResult(out bool is_ok, out string downloading_version_code)
        {
            is_ok = true;
            downloading_version_code = null;
            if (version_folder == null)
            {
                return -1;
            }

            string result_file_path = version_folder + "\\" + DOWNLOAD_VERSION_RESULT_FNAME;
            bool b_exist;
            if (FileUtil.CheckExist(result_file_path, out b_exist) != 0)
            {
                return -1;
            }

            int ret = 0;
            if (b_exist)
            {
                string content;
                if (FileUtil.LoadFileContent(result_file_path, out content) != 0)
                {
                    ret = -1;
                }
                else
                {
                    downloading_version_code = content;
                }
                is_ok = false;
            }
            else
            {
                is_ok = true;
            }

            return ret;
        }

        /// <summary>
        /// Pairs with GetPrevDownloadResult. A failure writes the version code to the result file,
        /// and a success deletes the file.
        /// </summary>
        public int SetDownloadResult(string downloading_version_code, bool failed)
        {
            if (this.version_folder == null || downloading_version_code == null)
            {
                return -1;
            }

            string result_file_path = this.version_folder + "\\" + DOWNLOAD_VERSION_RESULT_FNAME;
            int ret = 0;

            if (failed)
            {
                if (Foundation.Utility.FileUtil.SaveFileContent(result_file_path, downloading_version_code) != 0)
                {
                    ret = -1;
                }
            }
            else
            {
                Foundation.Utility.FileUtil.RemoveFile(result_file_path);
            }

            return ret;
        }

        /// <summary>
        /// Copies temp_file_paths[i] to the destination of down_file_info_list[i], so the two
        /// arrays must match in length and order. The loop stops at the first failure, and files
        /// already copied stay in place. version.inf is written and the temp files are deleted only
        /// when every copy succeeds; if writing version.inf fails, the temp files are kept.
        /// </summary>
        public int UpdateVersion(string[] temp_file_paths, string version_code, DownloadFileInfo[] down_file_info_list)
        {
            if (down_file_info_list == null)
            {
                this.errno = EN_UNKNOWN;
                return -1;
            }

            if (temp_file_paths == null)
            {
                this.errno = EN_UNKNOWN;
                return -1;
            }

            if (temp_file_paths.Length != down_file_info_list.Length)
            {
                this.errno = EN_UNKNOWN;
                return -1;
            }

            int ret = 0;
            for (int i = 0; i < temp_file_paths.Length; i++)
            {
                if (down_file_info_list[i] == null)
                {
                    this.errno = EN_UNKNOWN;
                    ret = -1;
                    break;
                }


                string dest_path = down_file_info_list[i].GetFilePath(this.root_prog_folder);
                if (dest_path == null)
                {
                    this.errno = EN_UNKNOWN;
                    ret = -1;
                    break;
                }
                bool is_read_only = down_file_info_list[i].IsReadOnly();
                
                // A folder failure returns at once with EN_MAKE_DIR_FAILED instead of breaking out
                // of the loop.
                if (this.MakeFolderIfNotExist(dest_path) != 0)
                {
                    this.errno = EN_MAKE_DIR_FAILED;
                    return -1;
                }

                int internal_err;
                if (Foundation.Utility.FileUtil.CopyOverwriteIfExist(temp_file_paths[i], dest_path, out internal_err) != 0)
                {
                    // Translates FileUtil's error codes into this class's codes, which are
                    // numbered differently. For example, internal -5 becomes EN_PATH_TOO_LONG
                    // (-2), and internal -3 becomes EN_DIR_NOT_FOUND (-4).
                    switch (internal_err)
                    {
                        case -1:
                            this.errno = EN_ACCESS_DENIED;
                            break;
                        case -2:
                            this.errno = EN_FILE_NOT_FOUND;
                            break;
                        case -5:
                            this.errno = EN_PATH_TOO_LONG;
                            break;
                        case -3:
                            this.errno = EN_DIR_NOT_FOUND;
                            break;
                        case -4:
                            this.errno = EN_DRIVE_NOT_FOUND;
                            break;
                        default:
                            this.errno = EN_UNKNOWN;
                            break;
                    }
                    ret = -1;
                    break;
                }

                // The read-only flag is applied after the copy.
                if (is_read_only)
                {
                    Foundation.Utility.FileUtil.SetReadOnly(dest_path, true);
                }
            }

            if (ret != 0)
            {
                return ret;
            }

            if (SetCurrVersion(version_code) != 0)
            {
                ret = -1;
            }
            else
            {
                for (int i = 0; i < temp_file_paths.Length; i++)
                {
                    FileUtil.RemoveFile(temp_file_paths[i]);
                }
            }	

            return ret;
        }

        /// <summary>
        /// Walks up from the file path with GetDirectoryName, collecting ancestors until it reaches
        /// root_prog_folder by exact string match, reaches null, or hits 20 levels. It then creates
        /// the missing folders from the top down. For example, root "C:\P" and "C:\P\a\b\f.dll"
        /// collect "C:\P\a\b" and "C:\P\a", then create "C:\P\a" before "C:\P\a\b".
        /// </summary>
        private int MakeFolderIfNotExist(string dest_path)
        {
            int ret = 0;
            string[] dir_path_list = new string[MAX_FOLDER_LEVEL];
            int num_folders = 0;

            // scan to detect the level of folders
            try
            {
                string dir = dest_path;
                int ind = 0;
                while (dir != null && dir != this.root_prog_folder && ind < MAX_FOLDER_LEVEL)
                {
                    dir = System.IO.Path.GetDirectoryName(dir);
                    if (dir != this.root_prog_folder && dir != null)
                    {
                        dir_path_list[ind] = dir;
                        ind++;
                    }
                }

                num_folders = ind;
            }
            catch (Exception)
            {
                ret = -1;
            }

            if (ret != 0)
            {
                return -1;
            }

            // down scan to make the not existed folder
            bool b_ok = true;
            for (int i = num_folders - 1; i >= 0; i--)
            {
                bool b_created;
                // If the existence check itself fails for a folder, that folder is skipped rather
                // than created, and this does not count as a failure.
                if (Foundation.Utility.FileUtil.CheckDirExist(dir_path_list[i], out b_created) == 0)
                {
                    if (!b_created)
                    {
                        if (Foundation.Utility.FileUtil.CreateDir(dir_path_list[i]) != 0)
                        {
                            b_ok = false;
                            break;
                        }
                    }
                }
            }

            if (!b_ok)
            {
                ret = -1;
            }
            else
            {
                ret = 0;
            }

            return ret;
        }

        /// <summary>
        /// Writes version.inf and maps FileUtil's error codes, handling fewer cases than the copy
        /// in UpdateVersion. A null version folder gives EN_UNKNOWN.
        /// </summary>
        private int SetCurrVersion(string version_code)
        {
            if (this.version_folder == null)
            {
                this.errno = EN_UNKNOWN;
                return -1;
            }			

            int internal_err;
            int ret = 0;
            if (Foundation.Utility.FileUtil.SaveFileContent(this.version_folder + "\\" + VERSION_CODE_FNAME, version_code, out internal_err) != 0)
            {
                switch (internal_err)
                {
                    case -1:
                        this.errno = EN_ACCESS_DENIED;
                        break;
                    case -2:
                        this.errno = EN_FILE_NOT_FOUND;
                        break;
                    case -5:
                        this.errno = EN_PATH_TOO_LONG;
                        break;
                    default:
                        this.errno = EN_UNKNOWN;
                        break;
                }
                ret = -1;
            }

            return ret;
        }
    }
}
