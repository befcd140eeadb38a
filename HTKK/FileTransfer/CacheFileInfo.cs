/*
 * Holds the block length, block count and byte size of one downloadable file, and turns them into
 * a three-field delimited string and back. For example, block length 65536, 3 blocks and size
 * 150000 with ',' become "65536,3,150000". LoadFromString parses the same layout, and
 * DownloadFileInfo.LoadFromStr passes it the leading part of each record.
 */
using System;

namespace FileTransfer
{
    public class CacheFileInfo: Foundation.Base.BaseObject
    {
        /// <summary>
        /// These codes are written to the errno output of LoadFromString.
        /// </summary>
        public const int EN_NULL_STR = -1;
        public const int EN_NUM_FIELDS_NOT_MATCH = -2;

        private int block_len;
        private int num_blocks;
        private long file_size;

        public CacheFileInfo()
        {
            this.block_len = 0;
            this.num_blocks = 0;
            this.file_size = 0;
            this.is_null = false;
        }

        public CacheFileInfo(int block_len, int num_blocks, long file_size)
        {
            this.block_len = block_len;
            this.num_blocks = num_blocks;
            this.file_size = file_size;
            this.is_null = false;
        }

        /// <summary>
        /// Copies the three numeric fields from another instance.
        /// </summary>
        public CacheFileInfo(CacheFileInfo cache_info)
        {
            this.block_len = cache_info.block_len;
            this.num_blocks = cache_info.num_blocks;
            this.file_size = cache_info.file_size;
        }


        public string SerializeToString(char delimiter)
        {
            string str = this.block_len.ToString()
                          + delimiter + this.num_blocks.ToString()
                          + delimiter + this.file_size.ToString();
            return str;
        }

        public long GetFileSize()
        {
            return this.file_size;
        }

        public int GetNumBlocks()
        {
            return num_blocks;
        }

        public int GetBlockLen()
        {
            return block_len;
        }

        /// <summary>
        /// A null string gives EN_NULL_STR, and a field count other than three gives
        /// EN_NUM_FIELDS_NOT_MATCH. A field that fails to convert returns null while errno is still
        /// set to 0, so callers must test the result for null.
        /// </summary>
        public static CacheFileInfo LoadFromString(string str, char delimiter, out int errno)
        {
            if (str == null)
            {
                errno = EN_NULL_STR;
                return null;
            }

            string[] strs = str.Split(new char[] { delimiter });
            if (strs.Length != 3)
            {
                errno = EN_NUM_FIELDS_NOT_MATCH;
                return null;
            }

            CacheFileInfo cache_info = null;
            try
            {				
                int block_len = Convert.ToInt32(strs[0]);
                int num_blocks = Convert.ToInt32(strs[1]);
                long file_size = Convert.ToInt64(strs[2]);
                cache_info = new CacheFileInfo(block_len, num_blocks, file_size);                
            }
            catch
            {
                cache_info = null;
            }

            errno = 0;
            return cache_info;
        }
    }
}
