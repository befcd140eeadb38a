/*
 * Drives a resumable download of a list of signed files from file servers that an admin server
 * hands out, reporting progress to a BackgroundWorker. DownloadNewVersion validates its inputs,
 * opens a BlockBuffer, inspects what is already buffered and starts a session. It then either
 * downloads every file from scratch through DownloadAllFiles or continues from a partly fetched
 * file through ResumeDonwload. Both call DownloadBlocks, which fetches, verifies and saves blocks
 * with retries; the blocks are then merged into a file and each file's signature is checked.
 * Failures set errno to an EN_ code, and shared counters feed the progress reports.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using Foundation.Base;
using Foundation.Utility;

namespace FileTransfer
{
    class GetVerFilesClient : BaseObject
    {
        /// <summary>
        /// Codes stored in errno to tell which step failed, while the failing method itself returns
        /// EN_ERROR.
        /// </summary>
        public const int EN_MAKE_BUFFER_FAILED = -1;
        public const int EN_MEMBERS_NULL = -2;
        private const int EN_PARAMS_NULL = -3;
        public const int EN_IND_NOT_IN_RANGE = -4;
        public const int EN_LAST_IND = -5;
        public const int EN_INF_LIST_NULL = -6;
        public const int EN_OPEN_BUFFER_FAILED = -7;
        public const int EN_FIND_DOWNLOADED_FAILED = -8;
        public const int EN_FILE_SIGN_NOT_VERIFIED = -9;
        public const int EN_COUNT_DOWNED_BLK_FAILED = -10;
        public const int EN_DONWLOAD_FILE_SERVER_FAILED = -11;
        public const int EN_MERGE_FILE_FAILED = -12;
        public const int EN_VERSION_CHANGED = -13;
        public const int EN_CANCELED_BY_USER = -14;
        public const int EN_LOOKUP_ADMIN_SERVER_FAILED = -15;
        public const int EN_COUNT_TOLTAL_FAILED = -16;
        public const int EN_NO_SESSION_ID = -17;
        public const int EN_BLOCK_SIGN_NOT_VERIFIED = -18;
        public const int EN_SAVE_BLOCK_FAILED = -19;
        public const int EN_GET_FRM_SERVER_FAILED = -20;
        public const int EN_BYTES_NULL = -21;

        /// <summary>
        /// Load-balancing modes reported when a session starts: SESSION looks up one file server
        /// for the whole run, FILE looks one up per file, and BLOCK passes a null URI down so
        /// DownloadBlocks looks one up per block.
        /// </summary>
        private const int BAL_MOD_BLOCK = 0;
        private const int BAL_MOD_FILE = 1;
        private const int BAL_MOD_SESSION = 2;

        private string admin_endpoint_uri;
        /// <summary>
        /// Each retry loop runs while count &lt;= retry_num, so it makes up to retry_num + 1
        /// attempts; CheckParamsAndMemnber rejects values &lt;= 0.
        /// </summary>
        private int retry_num;

        private int curr_file_ind = -1;
        /// <summary>
        /// Index of the block most recently attempted by DownloadBlocks, exposed through
        /// GetBlockInd.
        /// </summary>
        private int curr_block_ind = -1;

        private BlockBuffer block_buffer;
        private string buffer_folder;

        private string version_code;
        /// <summary>
        /// Set by DownloadNewVersion and read by CheckFileIdList and CountBlocksDownloaded, so
        /// those helpers depend on that assignment having happened first.
        /// </summary>
        private DownloadFileInfo[] dfile_info_list;
        private string public_key;

        /// <summary>
        /// An empty proxy_addr means no proxy, and an empty proxy_user means a proxy without
        /// credentials; every connector built in this class is given these settings.
        /// </summary>
        private string proxy_addr;
        private int proxy_port;
        private string proxy_user;
        private string proxy_passwd;

        /// <summary>
        /// CancellationPending is polled before each file and each block, and event_args.Cancel is
        /// set when a cancel is honoured.
        /// </summary>
        private BackgroundWorker worker;
        private DoWorkEventArgs event_args;

        /// <summary>
        /// total_blocks is the divisor of every percentage and downloaded_blocks_num the numerator;
        /// for example, 30 of 120 blocks reports 30 * 100 / 120 = 25.
        /// </summary>
        private int total_blocks = 0;
        private DownloadProgress down_prog = null;
        private int downloaded_blocks_num = 0;
        private int downloaded_size = 0;

        public GetVerFilesClient(string admin_endpoint_uri, int retry_num, string buffer_folder, BackgroundWorker worker, DoWorkEventArgs event_args)
        {
            this.admin_endpoint_uri = admin_endpoint_uri;
            this.buffer_folder = buffer_folder;
            this.retry_num = retry_num;
            this.worker = worker;
            this.event_args = event_args;
            // Empty strings and port -1 mark "no proxy" until SetProxy is called, because the
            // connector-building code tests proxy_addr != "".
            proxy_addr = "";
            proxy_port = -1;
            proxy_user = "";
            proxy_passwd = "";
        }

        /// <summary>
        /// Leaves any earlier user and password in place, so if proxy_user was set before, later
        /// connectors still use the credential overload.
        /// </summary>
        public void SetProxy(string proxy_addr, int proxy_port)
        {
            this.proxy_addr = proxy_addr;
            this.proxy_port = proxy_port;
        }

        public void SetProxy(string proxy_addr, int proxy_port, string user_name, string passwd)
        {
            this.proxy_addr = proxy_addr;
            this.proxy_port = proxy_port;
            proxy_user = user_name;
            proxy_passwd = passwd;
        }

        /// <summary>
        /// The stored key is used for both the per-block and the whole-file signature checks.
        /// </summary>
        public int SetPublicKey(string public_key)
        {
            if (public_key == null)
                return EN_ERROR;

            this.public_key = public_key;

            return RET_OK;
        }

        public int GetCurrFileInd()
        {
            return curr_file_ind;
        }

        public int GetBlockInd()
        {
            return curr_block_ind;
        }

        /// <summary>
        /// Returns EN_ERROR with errno EN_PARAMS_NULL for a null list, a null version code or any
        /// null element, and with EN_MEMBERS_NULL when the constructor left the admin URI or buffer
        /// folder null or retry_num not positive; an empty list passes.
        /// </summary>
        private int CheckParamsAndMemnber(string version_code, DownloadFileInfo[] dfile_info_list)
        {
            if (dfile_info_list == null || version_code == null)
            {
                errno = EN_PARAMS_NULL;
                return EN_ERROR;
            }

            int ret_val = RET_OK;

            for (int i = 0; i < dfile_info_list.Length; i++)
            {
                if (dfile_info_list[i] == null)
                {
                    errno = EN_PARAMS_NULL;
                    ret_val = EN_ERROR;
                    break;
                }
            }

            if (ret_val != RET_OK)
                return ret_val;

            if (admin_endpoint_uri == null || buffer_folder == null || retry_num <= 0)
            {
                errno = EN_MEMBERS_NULL;
                ret_val = EN_ERROR;
            }

            return ret_val;
        }

        /// <summary>
        /// Downloads every file in list order from block 0, after resetting the buffer and progress
        /// counters. For each file it checks for cancel, picks a server URI by balancing mode,
        /// fetches the blocks, merges them and reports progress; the first failure stops the loop.
        /// last_downloaded_ind ends as the index of the last fully merged file, or -1.
        /// </summary>
        private int DownloadAllFiles(string file_server_uri, int balacing_mode,
            string session_id, string clientGuid, string tax_code, int total_size, string curr_version,
            DownloadFileInfo[] dfile_info_list, out int last_downloaded_ind)
        {
            int ret_val = RET_OK;

            Debug.Print("No file and block downloaded");
            down_prog.SetPrevNumFiles(0);
            down_prog.SetPrevSize(0);
            down_prog.SetTotalNumFiles(dfile_info_list.Length);
            downloaded_blocks_num = 0;
            block_buffer.ClearBuffer(); // return to initial state
            worker.ReportProgress(downloaded_blocks_num * 100 / total_blocks, down_prog);
            bool leave_func = false;
            last_downloaded_ind = -1;
            for (int i = 0; i < dfile_info_list.Length; i++)
            {
                // Step 1. cancel check
                if (worker.CancellationPending)
                {
                    // A cancel here returns EN_ERROR without setting errno; the caller sees the
                    // cancel through event_args.Cancel.
                    event_args.Cancel = true;
                    ret_val = EN_ERROR;
                    break;
                } // end if cancellation

                // Step 2. initializing
                int num_blocks = dfile_info_list[i].GetNumBlocks();
                // The first-file and last-file flags are sent to the server with each block
                // request of this file.
                bool is_last_file = false;
                if (i == dfile_info_list.Length - 1)
                    is_last_file = true;
                
                bool is_first_file = false;
                if (i == 0)
                    is_first_file = true;

                // Step 3. look for file server
                bool lookup_failed = false;
                string _file_server_uri;
                // A null URI means the session did not fix one server: FILE mode looks one up for
                // this file, while BLOCK mode keeps null so DownloadBlocks looks one up before
                // each block.
                if (file_server_uri == null)
                {
					if (balacing_mode == BAL_MOD_FILE)
					{
						string version; // not used here
						TryingLookupServer(out _file_server_uri, out version);
						if (_file_server_uri == null)
							lookup_failed = true;
					}
					else
						_file_server_uri = null;
				}
				else
					_file_server_uri = file_server_uri;

                if (lookup_failed)
                {
                    errno = EN_LOOKUP_ADMIN_SERVER_FAILED;
                    ret_val = EN_ERROR;

                    leave_func = true;
                }
                else
                {
                    // step 4. downloading
                    Debug.Print("Number of blocks: " + num_blocks.ToString());
                    // BAL_MOD_BLOCK is passed as the begin_block_ind argument, so fetching starts
                    // at that value (0), and total_size is sent as the size.
                    if (DownloadBlocks(_file_server_uri, session_id, clientGuid, tax_code, total_size, curr_version,
                            is_last_file, is_first_file, dfile_info_list[i], num_blocks, BAL_MOD_BLOCK, retry_num) != 0)
                    {
                        ret_val = EN_ERROR;
                        leave_func = true;
                    }
                    else
                    {
                        // step 5. make file
                        if (block_buffer.MakeFileFromBlocks(dfile_info_list[i], dfile_info_list[i].GetNumBlocks()) != 0)
                        {
                            leave_func = true;
                            errno = EN_MERGE_FILE_FAILED;
                            err_msg = block_buffer.GetErrorMsg();
                            ret_val = EN_ERROR;
                        }
                        else
                        {
                            down_prog.IncreaseDownloadedNumFiles();
                            worker.ReportProgress(downloaded_blocks_num * 100 / total_blocks, down_prog);
                        }
                    }
                } // end if lookup_failed
                if (leave_func)
                    break;

                // Reached only after the file was merged, so the index always names a complete
                // file.
                last_downloaded_ind = i;
            } // end for
            return ret_val;
        } // end all

        /// <summary>
        /// Continues from the buffered state: files 0..last_files_list_index are merged, and the
        /// file at downloading_file_index has blocks 0..last_block_ind saved. It restores the
        /// counters, finishes that file (fetching from last_block_ind + 1 if any blocks remain),
        /// merges it, then downloads the remaining files from block 0.
        /// </summary>
        private int ResumeDonwload(string file_server_uri, int balancing_mode,
                string session_id, string clientGuid, string tax_code, int total_size, string curr_version,
                DownloadFileInfo[] dfile_info_list, int last_files_list_index, int downloading_file_index,
                int last_block_ind,
                out int last_downloaded_ind)
        {
            last_downloaded_ind = -1;
            last_downloaded_ind = -1;
            int ret_val = RET_OK;

            // The counts are written straight into the shared counters, so later block downloads
            // add to the restored totals; on failure the buffer is cleared so the next run starts
            // over.
            if (CountBlocksDownloaded(last_files_list_index, last_block_ind, out downloaded_blocks_num, out downloaded_size) != 0)
            {
                errno = EN_COUNT_DOWNED_BLK_FAILED;
                block_buffer.ClearBuffer(); // return to initial state
                return EN_ERROR;
            }

            down_prog.SetPrevSize(downloaded_size);
            down_prog.SetDownloadedSize(downloaded_size);
            down_prog.SetPrevNumFiles(last_files_list_index);
            down_prog.SetDownloadedNumFiles(last_files_list_index + 1);
            down_prog.SetTotalNumFiles(dfile_info_list.Length);
            worker.ReportProgress(downloaded_blocks_num * 100 / total_blocks, down_prog);

            // rest_size is sent as the size only for the blocks of the partly downloaded file; the
            // later files send total_size.
            int rest_size = total_size - downloaded_size;

            // 2. downloading blocks from last file
            int downloading_file_num_blocks;
            try
            {
                // An out-of-range downloading_file_index throws here and becomes -1, which the
                // next check rejects, as it does a file with zero blocks.
                downloading_file_num_blocks = dfile_info_list[downloading_file_index].GetNumBlocks();
            }
            catch (Exception ex)
            {
                err_msg = ex.Message;
                errno = EN_ERROR;
                downloading_file_num_blocks = -1;
            }

            if (downloading_file_num_blocks <= 0)
                return EN_ERROR;

            // When last_block_ind is already the file's last block (for example 10 blocks and
            // last_block_ind 9), nothing is fetched and the saved blocks are only merged.
            if (downloading_file_num_blocks - 1 <= last_block_ind)
            { // downloading file semua block sudah terdownload
                // make file
                if (block_buffer.MakeFileFromBlocks(dfile_info_list[downloading_file_index], downloading_file_num_blocks) != 0)
                {
                    errno = EN_MERGE_FILE_FAILED;
                    err_msg = block_buffer.GetErrorMsg();
                    ret_val = EN_ERROR;
                }
            }
            else
            { // # of blocks masih > last_block_ind
              // step 1. looking for file server
                bool is_last_file = false;
                if (downloading_file_index == dfile_info_list.Length - 1)
                    is_last_file = true;
                bool lookup_failed = false;
              string _file_server_uri;
              if (file_server_uri == null)
              {
                  if (balancing_mode == BAL_MOD_FILE)
                  {
                      string version;
                      TryingLookupServer(out _file_server_uri, out version);
                      if (_file_server_uri == null)
                          lookup_failed = true;
                  }
                  else
                      _file_server_uri = null;
              }
              else
                  _file_server_uri = file_server_uri;

              if (lookup_failed)
              {
                  errno = EN_LOOKUP_ADMIN_SERVER_FAILED;
                  ret_val = EN_ERROR;

                  return ret_val;
              }

                // step 2. downloading and making
                if (DownloadBlocks(_file_server_uri, session_id, clientGuid, tax_code, rest_size, curr_version,
                        is_last_file, true, dfile_info_list[downloading_file_index],
                        downloading_file_num_blocks, last_block_ind + 1, retry_num) != 0)
                {
                    ret_val = EN_ERROR;
                }
                else
                { // downloadblocks done

                    // masukkan ke file
                    if (block_buffer.MakeFileFromBlocks(dfile_info_list[downloading_file_index], downloading_file_num_blocks) != 0)
                    {
                        errno = EN_MERGE_FILE_FAILED;
                        err_msg = block_buffer.GetErrorMsg();
                        ret_val = EN_ERROR;
                    }
                }
            } // end if downloading file semua block sudah terdownload
            if (ret_val != RET_OK)
                return ret_val;

            // 3. all files downloaded
            down_prog.IncreaseDownloadedNumFiles();
            worker.ReportProgress(downloaded_blocks_num * 100 / total_blocks, down_prog);

            // 4. downloading the rest files
            bool leave_func = false;
            // The remaining files start two past last_files_list_index because the index right
            // after it was the partial file just finished; these are fetched from block 0 with
            // is_first_file false.
            for (int i = last_files_list_index + 2; i < dfile_info_list.Length; i++)
            {
                // 4.0 if cancelled
                if (worker.CancellationPending)
                {
                    event_args.Cancel = true;
                    leave_func = true;
                    ret_val = EN_ERROR;
                    break;
                } // end if cancelled

                // initializing
                bool is_last_file = false;
                if (i == dfile_info_list.Length - 1)
                    is_last_file = true;

                // 4.1. downloading blocks of every file
                Debug.Print("Downloading file number: " + i.ToString());
                int file_num_blocks = dfile_info_list[i].GetNumBlocks();

                // find http server
                bool lookup_failed = false;
                string _file_server_uri;
                if (file_server_uri == null)
                {
					if (balancing_mode == BAL_MOD_FILE)
					{
						string version;
						TryingLookupServer(out _file_server_uri, out version);
						if (_file_server_uri == null)
							lookup_failed = true;
					}
					else
						_file_server_uri = null;
				}
				else
					_file_server_uri = file_server_uri;
				
                if (lookup_failed)
                {
                    errno = EN_LOOKUP_ADMIN_SERVER_FAILED;
                    ret_val = EN_ERROR;
                    leave_func = true;
                }
                else
                {
                    // begin downloading
                    if (DownloadBlocks(_file_server_uri, session_id, clientGuid, tax_code, total_size, curr_version,
                            is_last_file, false, dfile_info_list[i], file_num_blocks, 0, retry_num) != 0)
                    {
                        ret_val = EN_ERROR;
                        leave_func = true;
                    }
                    else
                    { // all blocks downloaded
                        // 4.2. making file
                        if (block_buffer.MakeFileFromBlocks(dfile_info_list[i], file_num_blocks) != 0)
                        {
                            errno = EN_MERGE_FILE_FAILED;
                            err_msg = block_buffer.GetErrorMsg();
                            ret_val = EN_ERROR;
                            leave_func = true;
                        }
                        else
                        {
                            down_prog.IncreaseDownloadedNumFiles();
                            worker.ReportProgress(downloaded_blocks_num * 100 / total_blocks, down_prog);
                        }
                    }
                } // end if lookup_failed

                if (leave_func)
                    break;

                // last_downloaded_ind is set only by this loop, so it stays -1 when the partial
                // file was the last one.
                last_downloaded_ind = i;
            } // end for file

            return ret_val;
        } // end resume

        /// <summary>
        /// Looks up a file server through the admin server with retries, then reports the update
        /// outcome through a new FileServerConnector that uses the stored proxy settings. Returns
        /// EN_ERROR if no server was found, and otherwise the connector's result.
        /// </summary>
        public int SendUpdateResult(bool successfull, string session_id, string clientGuid, string tax_code, string client_version, int size)
        {
            string file_server_uri, version;
            TryingLookupServer(out file_server_uri, out version);
            if (file_server_uri == null)
                return EN_ERROR;

            FileServerConnector dwn_file = new FileServerConnector(file_server_uri);
            if (proxy_addr != "")
            {
                if (proxy_user != "")
                    dwn_file.SetProxy(proxy_addr, proxy_port, proxy_user, proxy_passwd);
                else
                    dwn_file.SetProxy(proxy_addr, proxy_port);
            }

            int res = dwn_file.SendUpdateResult(successfull, session_id, clientGuid, tax_code, client_version, size);
            return res;
        }

        /// <summary>
        /// The outputs are reset first, so every early return leaves null paths, an empty session
        /// id and a size of zero. On success, temp_file_paths comes from the buffer for the list's
        /// file ids, and each path has been checked against the signature of the list entry at the
        /// same index.
        /// </summary>
        public int DownloadNewVersion(string version_code, string curr_version, string clientGuid, string tax_code,
            DownloadFileInfo[] dfile_info_list,
            out string[] temp_file_paths, out string download_session_id, out int pack_size)
        {
            temp_file_paths = null;
            download_session_id = "";
            pack_size = 0;

            // Whatever errno CheckParamsAndMemnber set is replaced with EN_PARAMS_NULL here.
            if (CheckParamsAndMemnber(version_code, dfile_info_list) != 0)
            {
                errno = EN_PARAMS_NULL;
                return EN_ERROR;
            }

            // block_buffer must be open before any helper runs, because all of them read it or
            // write it.
            block_buffer = new BlockBuffer(buffer_folder, version_code);
            if (block_buffer.Open() != 0)
            {
                errno = EN_OPEN_BUFFER_FAILED;
                return EN_ERROR;
            }

            this.version_code = version_code;
            this.dfile_info_list = dfile_info_list;

            int buf_last_file_id;
            int[] last_file_id_list, blocks_downloaded_list;
            // Yields the id of the partly buffered file, the ids of the fully buffered files, and
            // a block list whose length is later used as the count of saved blocks of the partial
            // file.
            block_buffer.CheckExistingDownloaded(out buf_last_file_id, out last_file_id_list, out blocks_downloaded_list);
            // A value below EN_ERROR means the buffer scan failed; the buffer is then cleared so
            // the next run starts clean.
            if (buf_last_file_id < EN_ERROR)
            {
                errno = EN_FIND_DOWNLOADED_FAILED;
                block_buffer.ClearBuffer(); // return to initial state
                return EN_ERROR;
            }

            // count total blocks num
            total_blocks = 0;
            int total_size = 0;
            try
            {
                // Sums block counts and file sizes over the whole list; any exception, such as one
                // from GetNumBlocks, is reported as EN_COUNT_TOLTAL_FAILED.
                for (int i = 0; i < dfile_info_list.Length; i++)
                {
                    total_blocks += dfile_info_list[i].GetNumBlocks();
                    total_size += (int)dfile_info_list[i].GetFileSize();
                }
            }
            catch
            {
                total_blocks = -1;
            }

            if (total_blocks < 0)
            {
                errno = EN_COUNT_TOLTAL_FAILED;
                return EN_ERROR;
            }

            pack_size = total_size;
            down_prog = new DownloadProgress();
            down_prog.SetTotalSize(total_size);

            // step 2. local lookup & comparing
            if (last_file_id_list == null) // blm ada file sama sekali
                block_buffer.ClearFileBuffer();
            if (blocks_downloaded_list == null) // blm ada block sama sekali
                block_buffer.ClearBlockBuffer();

            int last_file_ind, downloading_file_ind;
            bool must_download_from_first_file = false;
            // Resuming is possible only if the buffered file ids match the head of the list in
            // order and the partial file is the entry right after them; otherwise, or when nothing
            // at all is buffered, everything is downloaded again.
            if (CheckFileIdList(last_file_id_list, buf_last_file_id, out last_file_ind, out downloading_file_ind) != 0)
                must_download_from_first_file = true;
            else
            {
                if (last_file_ind < 0 && blocks_downloaded_list == null) // tidak ada file, tidak ada block
                    must_download_from_first_file = true;
            }

            // balancing
            string file_server_uri;
            string version;

            int balancing_mode;
            string session_id;
            // This is a single StartSession attempt, and a null session id ends the download with
            // EN_NO_SESSION_ID.
            StartSession(out session_id, out balancing_mode);

            if (session_id == null)
            {
                errno = EN_NO_SESSION_ID;
                return EN_ERROR;
            }

            download_session_id = session_id;

            // prevent error respon
            switch (balancing_mode)
            {
                case BAL_MOD_BLOCK:
                case BAL_MOD_FILE:
                case BAL_MOD_SESSION:
                    break;
                // Any mode the server sends that is not one of the three falls back to a lookup
                // per file.
                default:
                    balancing_mode = BAL_MOD_FILE;
                    break;
            }

            file_server_uri = null;
				bool lookup_failed = false;
				// Only SESSION mode fixes one server for the whole run; in the other modes
				// file_server_uri stays null and lookups happen per file or per block further
				// down.
				if (balancing_mode == BAL_MOD_SESSION)
				{
					TryingLookupServer(out file_server_uri, out version);
					if (file_server_uri == null)
						lookup_failed = true;
				}
				
				if (lookup_failed)
				{
					errno = EN_LOOKUP_ADMIN_SERVER_FAILED;
					return EN_ERROR; 
				}
            
			int ret_val = RET_OK;
            int last_downloaded_ind = 0;

            if (must_download_from_first_file)
            {
                block_buffer.ClearBuffer(); // return to initial state
                ret_val = DownloadAllFiles(file_server_uri, balancing_mode,
                        session_id, clientGuid, tax_code, total_size, curr_version,
                        dfile_info_list, out last_downloaded_ind);
            }
            else
            {
                // Every file is already merged, so nothing is fetched, but the signature check
                // below still runs.
                if (last_file_ind == dfile_info_list.Length - 1)
                { // all files downloaded
                    Debug.Print("All files downloaded");
                    ret_val = RET_OK;
                }
                else
                { // ada file yg belum terdownload seluruhnya
                    int downloading_file_num_blocks;
                    // Example: 6 saved blocks give last_block_ind 5, so resuming fetches from
                    // block 6; with no saved blocks, -1 makes it start at block 0.
                    if (blocks_downloaded_list == null)
                        downloading_file_num_blocks = -1;
                    else
                        downloading_file_num_blocks = blocks_downloaded_list.Length - 1;

                    ret_val = ResumeDonwload(file_server_uri, balancing_mode,
                            session_id, clientGuid, tax_code, total_size, curr_version,
                            dfile_info_list, last_file_ind, downloading_file_ind, downloading_file_num_blocks,
                            out last_downloaded_ind);
                }
            }
            if (ret_val == RET_OK)
            {
                int[] ids = new int[dfile_info_list.Length];
                for (int i = 0; i < ids.Length; i++)
                    ids[i] = dfile_info_list[i].GetFileId();
                temp_file_paths = block_buffer.BufFilePaths(ids); // from the top tree of list to the bottom
                if (temp_file_paths == null)
                    ret_val = EN_ERROR;
                else
                {
                    // checking signature
                    if (CheckFileSignatures(dfile_info_list, temp_file_paths) != 0)
                    {
                        errno = EN_FILE_SIGN_NOT_VERIFIED;
                        block_buffer.ClearBuffer();
                        ret_val = EN_ERROR;
                    }
                }
            }

            return ret_val;
        }


        /// <summary>
        /// Matches the buffered state against dfile_info_list to find where to resume. id_list must
        /// equal the ids of the first id_list.Length entries, in order, and a partial file
        /// (downloading_id &gt;= 0) must be the entry right after them. Example: ids [7, 9]
        /// matching entries 0 and 1, with downloading_id equal to entry 2's id, give
        /// last_downloaded_index 1 and downloading_index 2. Any mismatch or exception returns
        /// EN_ERROR, which makes the caller restart from the first file.
        /// </summary>
        private int CheckFileIdList(int[] id_list, int downloading_id, out int last_downloaded_index, out int downloading_index)
        {
            last_downloaded_index = -1;
            downloading_index = 0;
            int ret_val = 0;

            if (id_list == null)
            { // no files downloaded

                // With no fully buffered files, a partial file is accepted only if it is the first
                // list entry.
                if (downloading_id >= 0)
                {// downloading block					
                    if (dfile_info_list[0] == null)
                        ret_val = EN_ERROR;
                    else
                    {
                        if (dfile_info_list[0].GetFileId() == downloading_id)
                        {
                            last_downloaded_index = -1;
                            downloading_index = 0;
                        }
                        else
                            ret_val = EN_ERROR;
                    }
                }
                else
                {
                    last_downloaded_index = -1;
                    downloading_index = 0;
                }
            }
            else
            { // there are files downloaded
                try
                {
                    int _last_file_ind = id_list.Length;
                    // More buffered ids than list entries cannot match the list, so the state is
                    // rejected.
                    if (_last_file_ind > dfile_info_list.Length)
                        ret_val = EN_ERROR;
                    else
                    {
                        for (int i = 0; i < _last_file_ind; i++)
                        {
                            if (dfile_info_list[i].GetFileId() != id_list[i])
                            {
                                ret_val = EN_ERROR;
                                break;
                            }
                        }
                        // downloading_file_id == -1 -> no downloaded blocks
                        // else -> downloading file_id < dfile_info_list length
                        if (ret_val == RET_OK)
                        {
                            if (downloading_id >= 0)
                            {
                                if (dfile_info_list[_last_file_ind].GetFileId() != downloading_id)
                                    ret_val = EN_ERROR;
                                else
                                {
                                    last_downloaded_index = _last_file_ind - 1;
                                    downloading_index = _last_file_ind;
                                }
                            }
                            else
                            {
                                last_downloaded_index = _last_file_ind - 1;
                                downloading_index = _last_file_ind;
                            }
                        }
                    }
                }
                catch
                {
                    ret_val = EN_ERROR;
                }
            }
            return ret_val;
        }

        /// <summary>
        /// Pairs paths and list entries by index and stops at the first path whose RSA file
        /// signature does not verify; exceptions, such as a path list longer than the info list,
        /// also give EN_ERROR.
        /// </summary>
        private int CheckFileSignatures(DownloadFileInfo[] dfile_info_list, string[] temp_file_paths)
        {
            int ret_val = 0;
            try
            {
                for (int i = 0; i < temp_file_paths.Length; i++)
                {
                    Byte[] signature = dfile_info_list[i].GetFileSignature();
                    if (!RSAUtil.VerifyFileSignature(temp_file_paths[i], signature, public_key))
                    {
                        ret_val = EN_ERROR;
                        break;
                    }
                }
            }
            catch
            {
                ret_val = EN_ERROR;
            }
            return ret_val;
        }

        /// <summary>
        /// Rebuilds progress for a resume: the whole block counts and file sizes of entries
        /// 0..last_file_list_ind, plus last_block_ind + 1 blocks of the next entry at its block
        /// length. Example: finished files of 4 and 6 blocks with sizes 400 and 600, and
        /// last_block_ind 2 with a block length of 100, give 13 blocks and 1300 bytes.
        /// </summary>
        private int CountBlocksDownloaded(int last_file_list_ind, int last_block_ind, out int num_blocks, out int blocks_size)
        {
            int _num_blocks = 0;
            int _blocks_size = 0;
            int ret_val = 0;
            try
            {
                for (int i = 0; i <= last_file_list_ind; i++)
                {
                    _num_blocks += dfile_info_list[i].GetNumBlocks();
                    _blocks_size += (int)dfile_info_list[i].GetFileSize();
                }
                _num_blocks += last_block_ind + 1;
                int blocks_size2;
                try
                {
                    // The inner catch makes a missing next entry add zero bytes instead of failing
                    // the whole count, while the block count has already been increased.
                    blocks_size2 = (last_block_ind + 1) * dfile_info_list[last_file_list_ind + 1].GetBlockLen();
                }
                catch
                {
                    blocks_size2 = 0;
                }
                _blocks_size += blocks_size2;
            }
            catch
            {
                _num_blocks = -1;
                _blocks_size = -1;
                ret_val = EN_ERROR;
            }
            num_blocks = _num_blocks;
            blocks_size = _blocks_size;
            return ret_val;
        }

        /// <summary>
        /// Fetches blocks begin_block_ind through file_num_blocks - 1 of one file and stops at the
        /// first cancel or failure. With a null file_server_uri a server is looked up before every
        /// block, and a block that still fails after TryingDownloadSingleBlock's retries ends the
        /// file with EN_ERROR.
        /// </summary>
        private int DownloadBlocks(string file_server_uri, string session_id, string clientGuid, string tax_code, int size, string curr_version,
            bool is_last_file, bool is_first_file,
            DownloadFileInfo file_info, int file_num_blocks, int begin_block_ind, int retry_num)
        {
            int ret_val = RET_OK;

            down_prog.SetDownFname(file_info.GetFileName());
            worker.ReportProgress(1, down_prog); // force ui update

            for (int i = begin_block_ind; i < file_num_blocks; i++)
            {
                if (worker.CancellationPending)
                {
                    errno = EN_CANCELED_BY_USER;
                    event_args.Cancel = true;
                    ret_val = EN_ERROR;
                    break;
                } // end if cancellation

                curr_block_ind = i;

                // step 1. looking for file server
				string _file_server_uri;
                if (file_server_uri == null)
                {
                    string version;
                    TryingLookupServer(out _file_server_uri, out version);
                }
				else
					_file_server_uri = file_server_uri;					
					
                if (_file_server_uri == null)
                {
                    errno = EN_LOOKUP_ADMIN_SERVER_FAILED;
                    ret_val = EN_ERROR;
                    break;
                }

                // step 3. downloading block
                bool is_first_block = false;
                // Only the first block fetched in this call is flagged as first, so a resumed file
                // marks its restart block rather than block 0.
                if (i == begin_block_ind)
                    is_first_block = true;
                if (TryingDownloadSingleBlock(session_id, clientGuid, tax_code, size, curr_version, _file_server_uri, file_info, i, is_last_file, is_first_block, is_first_file) != 0)
                {
                    ret_val = EN_ERROR;
                    break;
                }
            }
            return ret_val;
        }

        /// <summary>
        /// Calls StartSession until a session id comes back, making up to retry_num + 1 attempts;
        /// session_id is null if every attempt failed.
        /// </summary>
        private void TryStartSesseion(out string session_id, out int balancing_mode)
        {
            int count = 0;
            bool is_started = false;
            session_id = null;
            balancing_mode = -1;
            while (count <= retry_num && !is_started)
            {
                StartSession(out session_id, out balancing_mode);
                if (session_id != null)
                {
                    is_started = true;
                }
                else
                    count++;
            }
            if (!is_started)
                session_id = null;
        }

        /// <summary>
        /// Each call builds a new admin connector with the stored proxy and copies its error
        /// message into err_msg, even when the call succeeds.
        /// </summary>
        private void StartSession(out string session_id, out int balancing_mode)
        {
            AdminServerConnector admin_server = new AdminServerConnector(admin_endpoint_uri);
            if (proxy_addr != "")
            {
                if (proxy_user != "")
                    admin_server.SetProxy(proxy_addr, proxy_port, proxy_user, proxy_passwd);
                else
                    admin_server.SetProxy(proxy_addr, proxy_port);
            }
            session_id = admin_server.StartDownloadSession(out balancing_mode);
			err_msg = admin_server.GetErrorMsg();
        }

        /// <summary>
        /// Counts as found only when both the server URI and the latest version come back non-null;
        /// makes up to retry_num + 1 attempts and sets both outputs to null after a total failure.
        /// </summary>
        private void TryingLookupServer(out string  file_server_uri, out string lastest_version)
        {
            int count = 0;
            bool is_lookuped = false;
            file_server_uri = null;
            lastest_version = null;
            while (count <= retry_num && !is_lookuped)
            {
                LookupFileServer(out file_server_uri, out lastest_version);
                if (file_server_uri != null && lastest_version != null)
                    is_lookuped = true;
                else
                    count++;
            }
            if (!is_lookuped)
            {
                file_server_uri = null;
                lastest_version = null;
            }
        }

        private void LookupFileServer(out string file_server_uri, out string lastest_version)
        {
            Debug.Print("Lookup File server");  
            AdminServerConnector admin_server = new AdminServerConnector(admin_endpoint_uri);
            if (proxy_addr != "")
            {
                if (proxy_user != "")
                    admin_server.SetProxy(proxy_addr, proxy_port, proxy_user, proxy_passwd);
                else
                    admin_server.SetProxy(proxy_addr, proxy_port);
            }
            admin_server.LookupServer(out file_server_uri, out lastest_version);
            err_msg = admin_server.GetErrorMsg();
        }

        /// <summary>
        /// Retries one block until DownloadSingleBlock returns 0, up to retry_num + 1 attempts, so
        /// retry_num 2 allows three tries; errno keeps whatever the last failed attempt set.
        /// </summary>
        private int TryingDownloadSingleBlock(string session_id, string clientGuid, string tax_code, int size, string curr_version, string file_server_uri, DownloadFileInfo file_info, int block_ind,
            bool is_last_file, bool is_first_block, bool is_first_file)
        {
            int ret_val = 0;
            int count = 0;
            bool is_downloaded = false;
            while (count <= retry_num && !is_downloaded)
            {
                if (DownloadSingleBlock(session_id, clientGuid, tax_code, size, curr_version, file_server_uri, file_info, block_ind, is_last_file, is_first_block, is_first_file) == 0)
                    is_downloaded = true;
                else
                    count++;
            }
            if (!is_downloaded)
                ret_val = EN_ERROR;
            return ret_val;
        }

        /// <summary>
        /// Makes one attempt: fetches the bytes and block signature, verifies them with public_key,
        /// saves the block to the buffer, then advances the shared counters and reports progress.
        /// The counters move only after a successful save, so a retried block is counted once.
        /// </summary>
        private int DownloadSingleBlock(string session_id, string clientGuid, string tax_code, int size, string curr_version, string file_server_uri, DownloadFileInfo file_info, int block_ind,
            bool is_last_file, bool is_first_block, bool is_first_file)
        {
            int ret_val = 0;
            try
            {
                byte[] bytes;
                byte[] blk_sign;

                FileServerConnector dwn_file = new FileServerConnector(file_server_uri);
                if (proxy_addr != "")
                {
                    if (proxy_user != "")
                        dwn_file.SetProxy(proxy_addr, proxy_port, proxy_user, proxy_passwd);
                    else
                        dwn_file.SetProxy(proxy_addr, proxy_port);
                }

                int file_id = file_info.GetFileId();

                if (dwn_file.DownloadBlock(session_id, clientGuid, tax_code, size, curr_version, file_id, block_ind,
                        is_last_file, is_first_block, is_first_file,
                        out bytes, out blk_sign) != 0)
                {
                    err_msg = dwn_file.GetErrorMsg();
                    errno = EN_GET_FRM_SERVER_FAILED;
                    ret_val = EN_ERROR;
                }
                else
                {
                    if (bytes == null || blk_sign == null)
                    {
                        errno = EN_BYTES_NULL;
                        ret_val = EN_ERROR;
                    }
                    else
                    {
                        // Bytes that fail verification are never written to the buffer.
                        if (RSAUtil.VerifySignature(bytes, blk_sign, public_key))
                        {
                            if (block_buffer.SaveBlockIntoFile(bytes, file_id, block_ind) != 0)
                            {
                                errno = EN_SAVE_BLOCK_FAILED;
                                ret_val = EN_ERROR;
                            }
                            else
                            {
                                downloaded_blocks_num++;
                                downloaded_size += bytes.Length;
                                int progress_num = downloaded_blocks_num * 100 / total_blocks;
                                down_prog.SetDownloadedSize(downloaded_size);
                                worker.ReportProgress(progress_num, down_prog);
                            }
                        }
                        else
                        {
                            errno = EN_BLOCK_SIGN_NOT_VERIFIED;
                            ret_val = EN_ERROR;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception is only printed, and errno keeps whatever value it held before.
                Debug.Print(ex.Message);
                ret_val = EN_ERROR;
            }
            return ret_val;
        }
    }
}
