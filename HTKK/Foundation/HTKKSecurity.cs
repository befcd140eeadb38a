/*
 * Provides symmetric string encryption, Base64 text helpers and hardware identifiers read through
 * WMI. Encrypt and Decrypt are a matched pair: both derive the same 128-bit Triple DES key by
 * MD5-hashing one fixed passphrase, so text made by Encrypt can only be read back by Decrypt using
 * that same passphrase, mode and padding. ConvertToBase64 and ConvertFromBase64 pair up the same
 * way over UTF-16 bytes, and they log their failures through Log. The hardware readers query the
 * WMI classes for processors, logical disks, network adapters and the baseboard, and keep no state
 * between calls.
 */
using System;
using System.Management;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
namespace Foundation
{
    public class HTKKSecurity
    {
        /// <summary>
        /// Returns the Base64 form of the Triple DES ciphertext of the UTF-8 bytes of source. It
        /// returns an empty string if any step throws, for example when source is null.
        /// </summary>
        public static string Encrypt(string source)
        {
            try
            {
                byte[] keyArray;
                byte[] toEncryptArray = Encoding.UTF8.GetBytes(source);
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                // The MD5 digest is 16 bytes, which Triple DES accepts as a 128-bit key. Decrypt
                // derives its key from the identical passphrase, and any difference makes
                // decryption fail.
                keyArray = hashmd5.ComputeHash(Encoding.UTF8.GetBytes("INTEGRITY_KEY_PLACEHOLDER"));
                hashmd5.Clear();
                TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
                tdes.Key = keyArray;
                // PKCS7 padding always adds 1 to 8 bytes to reach a multiple of 8, so a 5-byte
                // input gives 8 bytes of ciphertext and an 8-byte input gives 16.
                tdes.Mode = CipherMode.ECB;
                tdes.Padding = PaddingMode.PKCS7;
                ICryptoTransform cTransform = tdes.CreateEncryptor();
                byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
                tdes.Clear();
                string str1 = Convert.ToBase64String(resultArray, 0, resultArray.Length);
                return str1;
            }
            catch (Exception)
            {
                // An empty result here always means failure, because even an empty source encrypts
                // to one full 8-byte padding block and so gives non-empty Base64.
                return string.Empty;
            }
        }

        /// <summary>
        /// Reverses Encrypt. It Base64-decodes source, decrypts it with the same derived key, mode
        /// and padding, and reads the plaintext bytes as UTF-8.
        /// </summary>
        public static string Decrypt(string source)
        {
            try
            {
                byte[] keyArray;
                byte[] toEncryptArray = Convert.FromBase64String(source);
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(Encoding.UTF8.GetBytes("INTEGRITY_KEY_PLACEHOLDER"));
                hashmd5.Clear();
                TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
                tdes.Key = keyArray;
                tdes.Mode = CipherMode.ECB;
                tdes.Padding = PaddingMode.PKCS7;
                ICryptoTransform cTransform = tdes.CreateDecryptor();
                byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
                tdes.Clear();

                return Encoding.UTF8.GetString(resultArray);
            }
            catch (Exception)
            {
                // Malformed Base64, a null source, or ciphertext made with another key all end
                // here, usually because the padding check fails. The empty string returned is the
                // same value that a genuinely empty plaintext gives.
                return string.Empty;
            }
        }

        /// <summary>
        /// Encodes the UTF-16 (Encoding.Unicode) bytes of strSource as Base64. For example, "AB"
        /// becomes the bytes 41 00 42 00 and then "QQBCAA==", so only a UTF-16 decoder such as
        /// ConvertFromBase64 reads it back correctly.
        /// </summary>
        public static string ConvertToBase64(string strSource)
        {
            try
            {
                byte[] encbuff = System.Text.Encoding.Unicode.GetBytes(strSource);
                var returnValue = Convert.ToBase64String(encbuff);
                return returnValue;
            }
            catch (Exception ex)
            {
                // A failure is logged under this method's name and then turned into an empty
                // string instead of being rethrown.
                Log.LogEvent(MethodBase.GetCurrentMethod().Name, ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Inverse of ConvertToBase64. Invalid Base64 or a null input is logged and yields an empty
        /// string.
        /// </summary>
        public static string ConvertFromBase64(string strSource)
        {
            try
            {
                byte[] decbuff = Convert.FromBase64String(strSource);
                return System.Text.Encoding.Unicode.GetString(decbuff);
            }
            catch (Exception ex)
            {
                Log.LogEvent(MethodBase.GetCurrentMethod().Name, ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the processorID of the first Win32_Processor instance only, because the loop
        /// breaks after the first one. When there are no instances, the result stays empty.
        /// </summary>
        public static string GetProcessorId()
        {
            ManagementClass managementClass = new ManagementClass("win32_processor");
            ManagementObjectCollection managementObjectCollection = managementClass.GetInstances();
            string st = string.Empty;
            foreach (ManagementObject managementObject in managementObjectCollection)
            {
                st = managementObject.Properties["processorID"].Value.ToString();
                break;
            }
            return st;
        }

        /// <summary>
        /// Concatenates the VolumeSerialNumber of every logical disk, with no separator, in the
        /// order WMI returns them. Drives without a serial add nothing, because Convert.ToString of
        /// null is empty, so the result changes as drives are added or removed.
        /// </summary>
        public static string GetHDDSerialNo()
        {
            ManagementClass managementClass = new ManagementClass("Win32_LogicalDisk");
            ManagementObjectCollection managementObjectCollection = managementClass.GetInstances();
            string st = "";
            foreach (ManagementObject managementObject in managementObjectCollection)
            {
                st += Convert.ToString(managementObject["VolumeSerialNumber"]);//return drive serial number  
            }
            return st;
        }

        /// <summary>
        /// Returns the MAC of the first adapter whose IPEnabled flag is true, with its colons
        /// stripped so that only the hex digits remain.
        /// </summary>
        public static string GetMACAddress()
        {
            ManagementClass managementClass = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection managementObjectCollection = managementClass.GetInstances();
            string st = string.Empty;
            foreach (ManagementObject managementObject in managementObjectCollection)
            {
                // The empty check lets the first IP-enabled adapter win; later adapters are
                // skipped but the loop still disposes each of them.
                if (st == string.Empty)
                {
                    if ((bool)managementObject["IPEnabled"]) st = managementObject["MacAddress"].ToString();
                }
                managementObject.Dispose();
            }
            // When no adapter is IP-enabled, st stays empty and an empty string is returned.
            st = st.Replace(":", "");
            return st;
        }


        /// <summary>
        /// Returns the Manufacturer of the first baseboard whose property reads without throwing.
        /// When every read fails or no board is listed, it returns the fixed text "Board Maker:
        /// Unknown" instead.
        /// </summary>
        public static string GetBoardMaker()
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_BaseBoard"))
            {
                foreach (ManagementObject wmi in searcher.Get())
                {
                    try
                    {
                        // A null property value makes ToString throw; the empty catch swallows
                        // that, so the loop moves on to the next board.
                        return wmi.GetPropertyValue("Manufacturer").ToString();
                    }
                    catch { }
                }
            }
            return "Board Maker: Unknown";
        }
        //Motherboard Product ID
        public static string GetBoardProductId()
        {
            // Same lookup as GetBoardMaker but for the Product property, falling back to "Product:
            // Unknown".
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_BaseBoard"))
            {
                foreach (ManagementObject wmi in searcher.Get())
                {
                    try
                    {
                        return wmi.GetPropertyValue("Product").ToString();
                    }
                    catch { }
                }
            }
            return "Product: Unknown";
        }
    }
}
