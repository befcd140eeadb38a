/*
 * Computes the MD5 digest of a file by streaming its contents instead of loading the whole file. A
 * null path, a missing or unreadable file, or any hashing error returns null rather than throwing;
 * success yields 16 bytes.
 */
using System.IO;
using System.Security.Cryptography;

namespace Foundation.Utility
{
    public class HashUtil
    {
        public static byte[] ComputeHash(string file_path)
        {
            if (file_path == null)
            {
                return null;
            }

            byte[] hashed_bytes;
            try
            {
                using (MD5 md5Instance = MD5.Create())
                {
                    using (FileStream fStream = File.OpenRead(file_path))
                    {
                        hashed_bytes = md5Instance.ComputeHash(fStream);
                    }
                    
                }
            }
            catch
            {
                hashed_bytes = null;
            }

            return hashed_bytes;
        }
    }
}
