using System;
using System.Security.Cryptography;
using System.Text;

namespace TAX.HTKK.ComputeHash
{
    /// <summary>
    /// Mã kiểm tra toàn vẹn của tờ khai kết xuất (TTinDVu/ttinNhaCCapDVu): HMAC-SHA256 của nội dung (UTF-8)
    /// với khóa key, viết dạng hex chữ hoa.
    /// </summary>
    public static class HashGenerator
    {
        public static string GenerateKey(string xml, string key)
        {
            if (xml == null || string.IsNullOrEmpty(key)) return "";
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
            {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(xml));
                StringBuilder sb = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash) sb.Append(b.ToString("X2"));
                return sb.ToString();
            }
        }
    }
}
