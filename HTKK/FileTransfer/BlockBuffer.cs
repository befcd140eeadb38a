/*
 * Keeps a scratch area on disk where downloaded blocks are stored as separate files and later
 * joined into whole files, so an interrupted download can resume. Open must succeed first, because
 * it builds the BLOCK and FILE folder paths under root\version and creates both folders, and every
 * other method uses those paths. SaveBlockIntoFile stores one block at a time, MakeFileFromBlocks
 * joins blocks 0..n-1 into a .prg file and deletes them, and CheckExistingDownloaded scans both
 * folders to find what is already on disk. The file names carry the ids, as
 * "<fileId>_<blockIndex>.blk" for blocks and "<fileId>.prg" for whole files, and the parsing
 * methods read the ids back from those names.
 */
using System;
using System.IO;
using Foundation.Utility;


namespace FileTransfer
{
    class BlockBuffer: Foundation.Base.BaseObject
    {

        /// <summary>
        /// Separates the file id from the block index in block file names; for example, file 7
        /// block 3 gives "7_3.blk". FindBlockIndexes splits on this same character.
        /// </summary>
        private const char FILE_BLOCK_DELIMITER = '_';
        private const string BLOCK_FOLDER = "BLOCK";
        private const string FILE_FOLDER = "FILE";
        private const string BLOCK_FILE_EXT = "blk";
        private const string FULL_FILE_EXT = "prg";
        private const string BLOCK_DOWNLOADING_EXT = "dwl";
        /// <summary>
        /// Caps how many paths one FindBufferedFiles scan collects.
        /// </summary>
        private const int MAX_FILES_NUM = 2000;
        private const int MAX_BLOCKS_NUM = 1000;
        /// <summary>
        /// Caps how many files one ClearFileBuffer or ClearBlockBuffer call lists for deletion.
        /// </summary>
        private const int MAX_CLEAR_FILES_NUM = 10000;
        private string version_code;
        private string temp_root_folder;
        /// <summary>
        /// Both folder paths stay null until Open succeeds.
        /// </summary>
        private string temp_block_folder;
        private string temp_file_folder;

        /// <summary>
        /// Only stores the values; nothing is checked or created until Open runs.
        /// </summary>
        public BlockBuffer(string temp_root_folder, string version_code)            
        {
            this.temp_root_folder = temp_root_folder;
            this.version_code = version_code;           
        }

        public int Open()
        {
            // A null or empty root or version is rejected before any path is built, so both
            // folders stay unset.
            if (version_code == null || version_code == "" || temp_root_folder == null || temp_root_folder == "")
            {
                return -1;				
            }

            // For example, root "C:\tmp" and version "2.1" give "C:\tmp\2.1\FILE" and
            // "C:\tmp\2.1\BLOCK".
            this.temp_file_folder = this.temp_root_folder + "\\" + version_code + "\\" + FILE_FOLDER;
            this.temp_block_folder = this.temp_root_folder + "\\" + version_code + "\\" + BLOCK_FOLDER;
            
            int ret = 0;
            // The || short-circuits, so if the block folder cannot be created, creating the file
            // folder is not attempted.
            if (FileUtil.CreateDirIfNoExist(this.temp_block_folder) != 0 ||
                FileUtil.CreateDirIfNoExist(this.temp_file_folder)  != 0)
            {
                ret = -1;
            }

            return ret;
        }

        public void ClearBuffer()
        {
            ClearFileBuffer();
            ClearBlockBuffer();
        }

        public void ClearFileBuffer()
        {
            // Only .prg files match, so any other files in the folder are left in place.
            string pattern = "*." + FULL_FILE_EXT;
            string[] fpath_list = FileUtil.GetFileListInDir(this.temp_file_folder, pattern, MAX_CLEAR_FILES_NUM);
            if (fpath_list != null)
            {
                for (int i = 0; i < fpath_list.Length; i++)
                {
                    FileUtil.RemoveFile(fpath_list[i]);
                }
            }
        }

        public void ClearBlockBuffer()
        {
            // Only .blk files match, so half-written .dwl files from SaveBlockIntoFile are not
            // removed here.
            string pattern = "*." + BLOCK_FILE_EXT;
            string[] fpath_list = FileUtil.GetFileListInDir(this.temp_block_folder, pattern, MAX_CLEAR_FILES_NUM);
            if (fpath_list != null)
            {
                for (int i = 0; i < fpath_list.Length; i++)
                {
                    FileUtil.RemoveFile(fpath_list[i]);
                }
            }
        }

        /// <summary>
        /// Builds the expected paths for blocks 0..num_blocks-1 of this file id and merges them in
        /// that order into "&lt;id&gt;.prg". The blocks are deleted only after a successful merge,
        /// so a failed merge leaves them on disk for a retry.
        /// </summary>
        public int MakeFileFromBlocks(DownloadFileInfo file_info, int num_blocks)
        {
            string[] block_fpath_list = new string[num_blocks];
            int file_ind = file_info.GetFileId();

            for (int i = 0; i < block_fpath_list.Length; i++)
            {
                block_fpath_list[i] = this.GenerateBlockTempFPath(file_ind, i);
            }

            int ret = 0;
            string prog_fpath = this.GenerateTempProgFilePath(file_ind);
            // Removes any earlier .prg for this id before merging.
            FileUtil.RemoveFile(prog_fpath);
            if (FileUtil.MergeFiles(block_fpath_list, prog_fpath, out err_msg) != 0)
            {
                ret = -1;
            }
            else
            {
                for (int i = 0; i < block_fpath_list.Length; i++)
                {
                    FileUtil.RemoveFile(block_fpath_list[i]);
                }
                ret = 0;
            }

            if (ret != 0)
            {
                return -1;
            }
            return ret;
        }




        /// <summary>
        /// Whole-file ids come back sorted ascending. A downloading id and its block list come back
        /// only when every block file belongs to one file and the indexes run 0..k-1 with no gap;
        /// otherwise the id is -1 and the list is null.
        /// </summary>
        public void CheckExistingDownloaded(out int downloading_file_id, out int[] file_id_list, out int[] block_index_list)
        {
            block_index_list = null;
            CheckExistingFileIds(out file_id_list);
            CheckExistingBlockIndex(out downloading_file_id, out block_index_list);
        }

        /// <summary>
        /// Each failed or empty step returns early with -1 and null, so a partial or mixed set of
        /// blocks is reported as nothing to resume.
        /// </summary>
        private void CheckExistingBlockIndex(out int downloading_file_ind, out int[] blk_ind_list)
        {
            string s_pattern = "*." + BLOCK_FILE_EXT;
            downloading_file_ind = -1;
            blk_ind_list = null;
            string[] fpath_list;

            if (this.FindBufferedFiles(s_pattern, this.temp_block_folder, out fpath_list) != 0)
            {
                return;
            }

            if (fpath_list == null)
            {
                return;
            }

            int[] file_id_list;
            if (this.FindBlockIndexes(fpath_list, out blk_ind_list, out file_id_list) != 0)
            {
                return;
            }

            if (blk_ind_list == null || file_id_list == null)
            {
                return;
            }

            int file_id_tmp;
            // For example, blocks 5_0, 5_2 and 5_1 sort to 0,1,2 and give id 5. Blocks 5_0 and 5_2
            // leave a gap, so the list is dropped.
            if (CheckIndexdList(blk_ind_list, file_id_list, out file_id_tmp) == 0)
            {
                downloading_file_ind = file_id_tmp;
            }
            else
            {
                blk_ind_list = null;
                downloading_file_ind = -1;
            }
        }

        /// <summary>
        /// Collects the ids of the whole .prg files, sorts them ascending and returns a copy. The
        /// output is null when nothing parses.
        /// </summary>
        private void CheckExistingFileIds(out int[] id_list)
        {
            string s_pattern = "*." + FULL_FILE_EXT;
            id_list = null;
            string[] fpath_list;

            if (this.FindBufferedFiles(s_pattern, this.temp_file_folder, out fpath_list) != 0)
            {
                return;
            }
                        
            if (fpath_list == null)
            {
                return;
            }

            int[] id_tmp_list;
            if (this.FindFileInds(fpath_list, out id_tmp_list) != 0)
            {
                return;
            }
            if (id_tmp_list == null)
            {
                return;
            }            

            Foundation.Utility.ArrayUtil.Sort(id_tmp_list, true);			
            id_list = Foundation.Utility.ArrayUtil.Copy(id_tmp_list);
        }

        /// <summary>
        /// Returns 0 whenever the path list is non-null, even if no name parses; in that case both
        /// outputs are null. Both output arrays line up by position, and only the block index is
        /// checked to be non-negative.
        /// </summary>
        private int FindBlockIndexes(string[] fpath_list, out int[] blk_ind_list, out int[] file_id_list)
        {
            if (fpath_list == null)
            {
                blk_ind_list = null;
                file_id_list = null;
                return -1;
            }

            int[] blk_ind_tmp_list = new int[fpath_list.Length];
            int[] file_id_tmp_list = new int[fpath_list.Length];
            int ret = 0;
            int i = 0;
            int num_block = 0;			

            for (i = 0; i < fpath_list.Length; i++)
            {
                string fname = System.IO.Path.GetFileNameWithoutExtension(fpath_list[i]);
                // "12_4" splits into two parts and is kept. "12_4_1" gives three parts and is
                // skipped.
                string[] strs = fname.Split(new char[] { FILE_BLOCK_DELIMITER });
                if (strs.Length == 2)
                {
                    int file_id = -1;
                    int block_ind = -1;
                    bool b_str_conv = true;

                    // Convert.ToInt32 throws on text that is not a number or is out of int range,
                    // and such names are skipped.
                    try
                    {
                        file_id = Convert.ToInt32(strs[0]);
                        block_ind = Convert.ToInt32(strs[1]);
                    }
                    catch
                    {
                        b_str_conv = false;
                    }

                    if (b_str_conv && block_ind >= 0)
                    {
                        blk_ind_tmp_list[num_block] = block_ind;
                        file_id_tmp_list[num_block] = file_id;
                        num_block++;
                    }
                }
            }

            // Copies only the entries that parsed into arrays of exactly that length.
            if (num_block > 0)
            {
                blk_ind_list = new int[num_block];
                file_id_list = new int[num_block];
                
                for (i = 0; i < num_block; i++)
                {
                    blk_ind_list[i] = blk_ind_tmp_list[i];
                    file_id_list[i] = file_id_tmp_list[i];
                }
            }
            else
            {
                blk_ind_list = null;
                file_id_list = null;
            }

            return ret;
        }

        /// <summary>
        /// Keeps names that parse to a non-negative int. For example, "0007" gives 7, and "abc" or
        /// "-3" is skipped. Returns 0 for any non-null input, with null output when nothing parses.
        /// </summary>
        private int FindFileInds(string[] fpath_list, out int[] id_list)
        {
            if (fpath_list == null)
            {
                id_list = null;
                return -1;
            }

            int[] id_tmp_list = new int[fpath_list.Length];
            int num_id = 0;
            int ret = 0;

            for (int i = 0; i < fpath_list.Length; i++)
            {
                string fname = System.IO.Path.GetFileNameWithoutExtension(fpath_list[i]);
                bool b_str_conv = true;
                int id = -1;

                try
                {
                    id = Convert.ToInt32(fname);
                }
                catch
                {
                    b_str_conv = false;
                }

                if (b_str_conv && id >= 0)
                {
                    id_tmp_list[num_id] = id;
                    num_id++;
                }
            }

            if (num_id > 0)
            {
                id_list = new int[num_id];
                for (int i = 0; i < num_id; i++)
                {
                    id_list[i] = id_tmp_list[i];
                }
            }
            else
            {
                id_list = null;
            }

            return ret;
        }

        /// <summary>
        /// Returns -1 with a null list when GetFiles throws, for example on a missing folder. It
        /// returns 0 with a null list when nothing matches.
        /// </summary>
        private int FindBufferedFiles(string s_pattern, string folder, out string[] fpath_list)
        {
            System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(folder);
            int ret = 0;
            int num_id = 0;			
            string[] fpath_tmp_list = new string[MAX_FILES_NUM];			

            try
            {
                System.IO.FileInfo[] f_info_list = di.GetFiles(s_pattern);
                for (int i = 0; i < f_info_list.Length; i++)
                {
                    System.IO.FileInfo info = f_info_list[i];
                    fpath_tmp_list[num_id] = info.FullName;
                    // When the cap is reached, the loop breaks before incrementing, so num_id
                    // stops at MAX_FILES_NUM - 1 and at most that many paths are copied out.
                    if (num_id >= MAX_FILES_NUM - 1)
                    {
                        break;
                    }
                    num_id++;
                }
            }
            catch
            {
                ret = -1;
            }

            if (ret != 0)
            {
                fpath_list = null;
                return ret;
            }
            else
            {
                if (num_id == 0)
                {
                    fpath_list = null;
                }
                else
                {
                    fpath_list = new string[num_id];
                    for (int i = 0; i < num_id; i++)
                    {
                        fpath_list[i] = fpath_tmp_list[i];
                    }
                }
                return ret;
            }
        }
        
        // Return -1 if the list is invalid for the missing of blocks 
        private int CheckIndexdList(int[] blk_ind_list, int[] file_id_list, out int downloading_file_id)
        {
            bool b_all_eq = true;
            downloading_file_id = -1;
            int cmp_id = file_id_list[0];
            for (int i = 1; i < file_id_list.Length; i++)
            {
                if (file_id_list[i] != cmp_id)
                {
                    b_all_eq = false;
                    break;
                }
            }

            if (!b_all_eq)
            {
                return -1;
            }

            Foundation.Utility.ArrayUtil.Sort(blk_ind_list, true);			
            bool b_ok = true;
            // Each sorted index must equal its position, so gaps and duplicates both fail. For
            // example, 0,1,1 fails at position 2.
            for (int i = 0; i < blk_ind_list.Length; i++)
            {
                if (blk_ind_list[i] != i)
                {
                    b_ok = false;
                    break;
                }
            }

            int ret = 0;			
            if (!b_ok)
            {
                ret = -1;
            }
            else
            {
                downloading_file_id = file_id_list[0];
            }	

            return ret;
        }

        /// <summary>
        /// Sorts id_list in place and returns its last, largest entry. A null list gives -1.
        /// </summary>
        private int CheckIdList(int[] id_list, out int lastest_id)
        {
            if (id_list == null)
            {
                lastest_id = -1;
                return -1;
            }

            Foundation.Utility.ArrayUtil.Sort(id_list, true);				
            bool b_eq = true;

            int ret = 0;
            if (!b_eq)
            {
                ret = -1;
            }

            lastest_id = id_list[id_list.Length - 1];
            return ret;
        }


        /// <summary>
        /// The block is written under the .dwl name first and then moved to the .blk name. The
        /// scans and the merge only look for .blk, so a write cut short leaves only a .dwl file,
        /// which they ignore.
        /// </summary>
        public int SaveBlockIntoFile(byte[] bytes, int file_id, int block_ind)
        {
            string dwl_fpath = this.GenerateBlockDownloadingFPath(file_id, block_ind);
            string temp_fpath = this.GenerateBlockTempFPath(file_id, block_ind);
            int ret = -1;

            Foundation.Utility.FileUtil.RemoveFile(dwl_fpath);
            if (Foundation.Utility.FileUtil.SaveFileContent(dwl_fpath, bytes) != 0)
            {
                return ret;
            }

            Foundation.Utility.FileUtil.RemoveFile(temp_fpath);
            // If the move fails, both paths are removed, so no partial block remains under either
            // name.
            if (Foundation.Utility.FileUtil.MoveFile(dwl_fpath, temp_fpath) != 0)
            {
                Foundation.Utility.FileUtil.RemoveFile(temp_fpath);
                Foundation.Utility.FileUtil.RemoveFile(dwl_fpath);
            }
            else
            {
                ret = 0;
            }

            return ret;
        }



        /// <summary>
        /// Maps ids to .prg paths in the same order without checking that the files exist. A null
        /// list gives null.
        /// </summary>
        public string[] BufFilePaths(int[] file_id_list)
        {
            if (file_id_list == null)
            {
                return null;
            }

            string[] path_list = new string[file_id_list.Length];
            for (int i = 0; i < file_id_list.Length; i++)
            {
                path_list[i] = GenerateTempProgFilePath(file_id_list[i]);
            }
            return path_list;
        }


        private string GenerateTempProgFilePath(int file_id)
        {
            string fname = file_id.ToString() + "." + FULL_FILE_EXT;
            string fpath = this.temp_file_folder + "\\" + fname;
            return fpath;
        }

        private string GenerateBlockDownloadingFPath(int file_id, int block_ind)
        {
            // For example, id 12 and block 3 give "<block folder>\12_3.dwl".
            string fname = file_id.ToString() + FILE_BLOCK_DELIMITER + block_ind.ToString() + "." + BLOCK_DOWNLOADING_EXT;
            string fpath = this.temp_block_folder + "\\" + fname;

            return fpath;
        }

        private string GenerateBlockTempFPath(int file_ind, int block_ind)
        {
            // For example, id 12 and block 3 give "<block folder>\12_3.blk". Scans read this name
            // back through FindBlockIndexes.
            string fname = file_ind.ToString() + FILE_BLOCK_DELIMITER + block_ind.ToString() + "." + BLOCK_FILE_EXT;
            string fpath = this.temp_block_folder + "\\" + fname;

            return fpath;
        }
        
    }
}
