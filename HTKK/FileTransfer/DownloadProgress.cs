/*
 * Holds the state of one download run for reporting: file counts, sizes, the current file name, a
 * result code and an error message. These are set and read through plain accessors, and the class
 * has no logic beyond storing values. Sizes are held as int, unlike the long file sizes elsewhere.
 */
namespace FileTransfer
{
    class DownloadProgress
    {
        private int total_num_files;
        /// <summary>
        /// The prev_ fields hold counts and sizes from before this run, and the just_ fields hold
        /// those downloaded in this run.
        /// </summary>
        private int prev_num_downloaded_files;
        private int just_num_downloaded_files;

        private int total_size;
        private int just_downloaded_size;
        private int prev_just_downloaded_size;
        private string downloading_fname;
        private int progress_result;
        private string err_msg;

        /// <summary>
        /// Sets both strings to empty so their getters return a string before anything else is set.
        /// </summary>
        public DownloadProgress()	
        {
            this.err_msg = "";
            this.downloading_fname = "";
        }

        /// <summary>
        /// This constructor sets err_msg but leaves downloading_fname null until SetDownFname is
        /// called.
        /// </summary>
        public DownloadProgress(
            int total_num_files, 
            int prev_num_downloaded_files, 
            int just_num_downloaded_files, 
            int total_size, 
            int prev_just_downloaded_size, 
            int just_downloaded_size)
        {
            this.total_num_files = total_num_files;
            this.just_num_downloaded_files = just_num_downloaded_files;
            this.total_size = total_size;
            this.just_downloaded_size = just_downloaded_size;
            this.prev_just_downloaded_size = prev_just_downloaded_size;
            this.prev_num_downloaded_files = prev_num_downloaded_files;
            this.err_msg = "";
        }

        public void SetProgressReturn(int ret)
        {
            this.progress_result = ret;
        }

        public int GetProgressReturn()
        {
            return progress_result;
        }

        /// <summary>
        /// A null message is stored as "", so GetErrMsg never returns null after this call.
        /// </summary>
        public void SetErrMsg(string msg)
        {
            if (msg == null)
            {
                msg = "";
            }
            this.err_msg = msg;
        }

        public string GetErrMsg()
        {
            return this.err_msg;
        }

        public void SetDownFname(string fname)
        {
            this.downloading_fname = fname;
        }

        public string GetDownFname()
        {
            return this.downloading_fname;
        }

        public void SetTotalSize(int total_size)
        {
            this.total_size = total_size;
        }

        public int GetTotalSize()
        {
            return this.total_size;
        }

        public void SetTotalNumFiles(int total_num_files)
        {
            this.total_num_files = total_num_files;
        }

        public int GetTotalNumFiles()
        {
            return this.total_num_files;
        }

        public void SetPrevNumFiles(int prev_num_downloaded_files)
        {
            this.prev_num_downloaded_files = prev_num_downloaded_files;
        }

        public void SetPrevSize(int prev_just_downloaded_size)
        {
            this.prev_just_downloaded_size = prev_just_downloaded_size;
        }

        public int GetDownloadedSize()
        {
            return this.just_downloaded_size;
        }

        public void SetDownloadedSize(int just_downloaded_size)
        {
            this.just_downloaded_size = just_downloaded_size;
        }

        public void SetDownloadedNumFiles(int just_num_downloaded_files)
        {
            this.just_num_downloaded_files = just_num_downloaded_files;
        }

        public int GetDownloadedNumFiles()
        {
            return this.just_num_downloaded_files;
        }

        /// <summary>
        /// Adds one to the count of files downloaded in this run.
        /// </summary>
        public void IncreaseDownloadedNumFiles()
        {
            this.just_num_downloaded_files++;
        }

    }
}
