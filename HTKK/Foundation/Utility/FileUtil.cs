/*
 * Wraps common System.IO file and directory operations as static methods that catch exceptions and
 * return 0 for success or -1 for failure, passing results back through out parameters.
 * CopyOverwriteIfExist and one SaveFileContent overload also map the caught exception type to an
 * EN_ code in err_no. The static methods share no state. CopyOverwriteIfExist calls CheckExist
 * first to choose between a plain and an overwriting copy. RSAUtil reads files for signing and
 * verification through the byte[] overload of LoadFileContent.
 */
using System;
using System.IO;

namespace Foundation.Utility
{
    class FileUtil : Foundation.Base.BaseObject
    {
        //Give error number to error id
        public const int EN_ACCESS_DENIED = -1;

        /// <summary>
        /// These error numbers are negative and distinct, so a caller can compare err_no against
        /// each one directly.
        /// </summary>
        public const int EN_FILE_NOT_FOUND = -2;

        public const int EN_DIR_NOT_FOUND = -3;

        public const int EN_DRIVE_NOT_FOUND = -4;

        public const int EN_PATH_TOO_LONG = -5;

        //**************************************************************
        public FileUtil()
        {
        }

        //**************************************************************
        public static int GetLastWriteTime(string f_path, out System.DateTime date_time)
        {
            // On failure, date_time is set to the current time, so callers must check for -1
            // before using it. A missing file does not throw, so it returns 0 with the fixed
            // default time that System.IO reports for absent files.
            int err_id;

            err_id = 0;
            try
            {
                date_time = System.IO.File.GetLastWriteTime(f_path);
            }
            catch
            {
                date_time = System.DateTime.Now;
                err_id = -1;
            }

            return err_id;
        }

        //**************************************************************
        public static int CreateDir(string dir_path)
        {
            // Directory.CreateDirectory also creates missing parent folders and does nothing if
            // the folder already exists, so both cases return 0.
            int err_id;
            err_id = 0;
            try
            {
                System.IO.Directory.CreateDirectory(dir_path);
            }
            catch
            {
                err_id = -1;
            }

            return err_id;
        }

        //**************************************************************
        public static int CreateDirIfNoExist(string dir_path)
        {
            // The folder is created only when Exists reports it absent. If a file already occupies
            // the path, CreateDirectory throws and this returns -1.
            int err_id;
            err_id = 0;
            try
            {
                if (!System.IO.Directory.Exists(dir_path))
                {
                    System.IO.Directory.CreateDirectory(dir_path);
                }
            }
            catch
            {
                err_id = -1;
            }

            return err_id;
        }

        //**************************************************************
        public static int GetFileSize(string f_path, out long f_size)
        {
            // FileInfo.Length throws for a missing file, so a missing path sets f_size to -1 and
            // also returns -1.
            int err_id;

            err_id = 0;
            try
            {
                System.IO.FileInfo f_info;
                f_info = new System.IO.FileInfo(f_path);
                f_size = f_info.Length;
            }
            catch (Exception)
            {
                f_size = -1;
                err_id = -1;
            }

            return err_id;
        }

        //**************************************************************
        public static int CheckDirExist(string dir_path, out bool exist)
        {
            // Directory.Exists returns false rather than throwing for invalid or inaccessible
            // paths. Those paths therefore usually come back as exist=false with status 0, not -1.
            int err_id;

            err_id = 0;

            try
            {
                if (System.IO.Directory.Exists(dir_path))
                {
                    exist = true;
                }
                else
                {
                    exist = false;
                }

            }
            catch
            {
                exist = false;
                err_id = -1;
            }

            return err_id;
        }

        //**************************************************************
        public static string[] GetFileListInDir(
            string dir_name,
            string s_pattern,
            int max_num_files)
        {
            // Collects up to max_num_files full paths that match s_pattern, then returns them in
            // an exact-size array. For example, 5 matches with a limit of 3 return the first 3. No
            // match, a missing folder or any error returns null rather than an empty array.
            int n_found;
            // The buffer is sized to the limit up front. With a limit of 0, the first match writes
            // out of range, and the catch turns that into null.
            string[] files_found = new string[max_num_files];
            string[] files_found2;

            n_found = 0;
            try
            {
                System.IO.DirectoryInfo dirs = new System.IO.DirectoryInfo(dir_name);

                foreach (System.IO.FileInfo file in dirs.GetFiles(s_pattern))
                {
                    string f_path = file.FullName;
                    files_found[n_found] = f_path;
                    n_found++;
                    // Stopping at the limit keeps the next store inside the buffer.
                    if (n_found >= max_num_files)
                    {
                        break;
                    }
                }
                if (n_found <= 0)//None found 
                {
                    files_found2 = null;
                }
                else
                {
                    // Copying into a new array drops the unused buffer slots, so the returned
                    // length equals the number of files found.
                    files_found2 = new string[n_found];
                    for (int i = 0; i < n_found; i++)
                    {
                        files_found2[i] = files_found[i];
                    }
                }
            }
            catch
            {
                files_found2 = null;
            }

            return files_found2;
        }

        //**************************************************************
        public static int SetReadOnly(string f_path, bool is_read_only)
        {
            // Sets or clears the read-only attribute, but only on a file that exists. A null path,
            // a missing file or a failed change all return -1.
            if (f_path == null)
            {
                return -1;
            }

            int err_id;

            err_id = 0;
            try
            {
                System.IO.FileInfo f_info;
                f_info = new System.IO.FileInfo(f_path);

                if (f_info.Exists)
                {
                    f_info.IsReadOnly = is_read_only;
                }
                else//Not exist
                {
                    err_id = -1;
                }
            }
            catch
            {
                err_id = -1;
            }

            return err_id;
        }

        //**************************************************************
        public static int CheckReadOnly(string f_path, out bool read_only)
        {
            // read_only is set before the null check, so the out value is defined on every return
            // path.
            int err_id;

            err_id = 0;

            read_only = false;

            if (f_path == null)
            {
                return -1;
            }

            try
            {
                System.IO.FileInfo f_info;
                f_info = new System.IO.FileInfo(f_path);

                // A missing file is reported as not read-only with status 0; CheckExist tells a
                // missing file apart from a writable one.
                if (f_info.Exists)
                {
                    read_only = f_info.IsReadOnly;
                }
                else//Not exist
                {
                    read_only = false;
                }
            }
            catch
            {
                err_id = -1;
            }

            return err_id;
        }

        //**************************************************************
        public static int CheckExist(string f_path, out bool exist)
        {
            // A null path gives exist=false and -1. Otherwise File.Exists decides, and it returns
            // false rather than throwing for directories, invalid paths or inaccessible files, so
            // those report exist=false with status 0.
            int err_id;

            err_id = 0;

            try
            {
                if (f_path == null)
                {
                    exist = false;
                    err_id = -1;
                }
                else
                {
                    if (File.Exists(f_path))
                    {
                        exist = true;
                    }
                    else
                    {
                        exist = false;
                    }
                }
            }
            catch
            {
                exist = false;
                err_id = -1;
            }

            return err_id;
        }

        //**************************************************************
        public static int MergeFiles(string[] source_file_path_list, string dest_file_path, out string err_msg)
        {
            // Concatenates the source files byte for byte, in list order, into dest_file_path.
            // FileMode.Create creates that file or truncates it first. If a source cannot be read,
            // the destination keeps the files already written and err_msg carries the exception
            // text.
            int err_id;

            err_id = 0;
            err_msg = "";

            try
            {
                using (FileStream output_stream =
                    new FileStream(dest_file_path, FileMode.Create))
                {
                    for (int i = 0; i < source_file_path_list.Length; i++)
                    {
                        // Each source file is read fully into memory before it is written out.
                        byte[] buf =
                            System.IO.File.ReadAllBytes(source_file_path_list[i]);
                        output_stream.Write(buf, 0, buf.Length);
                    }

                    output_stream.Close();
                }
            }
            catch (Exception ex)
            {
                err_msg = ex.Message;
                err_id = -1;
            }

            return err_id;
        }

        //**************************************************************
        public static int RemoveFile(string f_path)
        {
            // File.Delete does not throw when the file is absent, so a missing file still returns
            // 0.
            int err_id;

            err_id = 0;

            try
            {
                System.IO.File.Delete(f_path);
            }
            catch
            {
                err_id = -1;
            }

            return err_id;
        }

        //**************************************************************
        public static int MoveFile(string old_path, string new_path)
        {
            // File.Move fails when new_path already exists or old_path is missing, and either case
            // returns -1.
            int err_id = 0;
            try
            {
                if ((old_path == null) || (new_path == null))
                {
                    err_id = -1;
                }
                else
                {
                    System.IO.File.Move(old_path, new_path);
                }
            }
            catch
            {
                err_id = -1;
            }

            return err_id;
        }

        //**************************************************************
        public static int Copy(string source, string dest)
        {
            // File.Copy without the overwrite flag fails when dest exists, so this returns -1
            // instead of replacing the file.
            int err_id = 0;
            try
            {
                if ((source == null) || (dest == null))
                {
                    err_id = -1;
                }
                else
                {
                    System.IO.File.Copy(source, dest); 
                }
            }
            catch (Exception)
            {
                err_id = -1;
            }

            return err_id;
        }

        //**************************************************************
        public static int CopyOverwriteIfExist(string source, string dest, out int err_no)
        {
            // err_no starts as EN_UNKNOWN and only the catch changes it. After a success, or a -1
            // from the null checks, it still reads EN_UNKNOWN, so callers should test the return
            // value first.
            err_no = EN_UNKNOWN;

            int err_id = 0;
            if ((source == null) || (dest == null))
            {
                return -1;
            }
            try
            {
                bool exist;
                // A nonzero result from CheckExist skips the copy and returns -1. Otherwise, exist
                // decides whether File.Copy is told to overwrite.
                if (CheckExist(dest, out exist) != 0)
                {
                    err_id = -1;
                }
                else
                {
                    if (exist)
                    {
                        System.IO.File.Copy(source, dest, true);
                    }
                    else
                    {
                        System.IO.File.Copy(source, dest);
                    }
                }

            }
            catch(Exception ex)
            {
                // Maps the exception type to an EN_ code. None of the five types tested derives
                // from another, so their order does not change the result. Any other exception,
                // such as an IOException for a file in use, gives EN_UNKNOWN.
                if(ex is UnauthorizedAccessException)
                {
                    err_no = EN_ACCESS_DENIED;
                }
                else
                {
                    if(ex is System.IO.FileNotFoundException)
                    {
                        err_no = EN_FILE_NOT_FOUND;
                    }
                    else
                    {
                        if(ex is System.IO.DirectoryNotFoundException)
                        {
                            err_no = EN_DIR_NOT_FOUND;
                        }
                        else
                        {
                            if(ex is System.IO.DriveNotFoundException)
                            {
                                err_no = EN_DRIVE_NOT_FOUND;
                            }
                            else
                            {
                                if(ex is System.IO.PathTooLongException)
                                {
                                    err_no = EN_PATH_TOO_LONG;
                                }
                                else
                                {
                                    err_no = EN_UNKNOWN;
                                }
                            }
                        }
                    }
                }
                err_id = -1; //Trao thanh -1 la k thanh cong
            }

            return err_id;
        }

        //**************************************************************
        public static int SaveFileContent(string file_path, byte[] file_content)
        {
            // Starts at -1 so that only a completed write sets it to 0. FileMode.CreateNew refuses
            // an existing path, so an existing file returns -1 and keeps its content.
            int err_id = -1;
            if (file_content == null)
                return err_id;
            try
            {
            using (FileStream input_stream =
                    new FileStream(file_path, FileMode.CreateNew))
                {
                    input_stream.Write(file_content, 0, file_content.Length);
                    input_stream.Close();
                }
                err_id = 0;
            }
            catch
            {
                err_id = -1;
            }

            return err_id;
        }

        //**************************************************************
        public static int SaveFileContent(string file_path, string file_content, out int err_no)
        {
            // StreamWriter(path) creates the file or overwrites it and writes UTF-8. A null
            // file_content returns -1 and leaves err_no at EN_UNKNOWN.
            int err_id = 0;
            err_no = EN_UNKNOWN; //Unkown error as default

            try
            {
                if (file_content == null)
                {
                    err_id = -1;
                }
                else
                {
                    using (StreamWriter outfile =
                        new StreamWriter(file_path))
                    {
                        outfile.Write(file_content);
                        outfile.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Only access-denied and file-not-found are told apart here; a missing folder, for
                // instance, gives EN_UNKNOWN.
                if (ex is UnauthorizedAccessException)
                {
                    err_no = EN_ACCESS_DENIED;
                }
                else
                {
                    if (ex is System.IO.FileNotFoundException)
                    {
                        err_no = EN_FILE_NOT_FOUND;
                    }
                    else
                    {
                        err_no = EN_UNKNOWN;
                    }
                }
                err_id = -1;
            }

            return err_id;
        }

        //*************************************************************
        public static int SaveFileContent(string file_path, string file_content)
        {
            // Same write as the overload above, but without the err_no mapping.
            int err_id = 0;
            try
            {
                if (file_content == null)
                {
                    err_id = -1;
                }
                else
                {
                    using (StreamWriter outfile =
                        new StreamWriter(file_path))
                    {
                        outfile.Write(file_content);
                        outfile.Close();
                    }
                }
            }
            catch (Exception)
            {
                err_id = -1;
            }

            return err_id;
        }

        //***************************************************************
        public static int LoadFileContent(string file_path, out string file_content)
        {
            // StreamReader honours a byte-order mark and otherwise reads UTF-8, matching what the
            // string SaveFileContent overloads write. On any failure, file_content is null and the
            // method returns -1.
            int err_id;
            err_id = 0;

            try
            {
                using(StreamReader sr = new StreamReader(file_path))
                {
                    file_content = sr.ReadToEnd();
                }
                
            }
            catch
            {
                file_content = null;
                err_id = -1;
            }
            return err_id;
        }

         public static int LoadFileContent(string file_path, out byte[] file_content)
         {
             // Reads the whole file as raw bytes. On any failure, file_content is null and the
             // method returns -1.
             int err_id;
             err_id = 0;

             try
             {
                 file_content = System.IO.File.ReadAllBytes(file_path);
             }
             catch
             {
                 file_content = null;
                 err_id = -1;
             }
             return err_id;
         }
    }
}
