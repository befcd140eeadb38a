/*
 * Wraps RSACryptoServiceProvider for key generation, OAEP encryption and SHA-512 signatures,
 * passing keys around as the XML strings made by ToXmlString. GenerateKeys produces a public and a
 * private key. Encrypt and VerifySignature use the public key, while Decrypt and Sign use the
 * private one. SignFile and VerifyFileSignature read a file through FileUtil.LoadFileContent and
 * hand its bytes to Sign and VerifySignature. Errors are reported as null, false or -1 rather than
 * thrown.
 */
using System;
using System.Security.Cryptography;

namespace Foundation.Utility
{
    class RSAUtil : Foundation.Base.BaseObject
    {
        //Error type
        public const int ERR_NO_PARAMS_NULL = -1;

        public const int ERR_N = -2;

        //**************************************************************
        public static int GenerateKeys(out string public_key, out string private_key)
        {
            // A new provider generates a random key pair, which is exported twice. The private XML
            // also holds the public parameters, so it can be loaded for either role.
            int err_id;
            err_id = 0;

            private_key = null;

            public_key = null;

            try
            {
                using (RSACryptoServiceProvider RSA = new RSACryptoServiceProvider())
                {
                    public_key = RSA.ToXmlString(false);//get public key
                    private_key = RSA.ToXmlString(true);  //get private key
                }
            }
            catch
            {
                private_key = null;
                public_key = null;
                err_id = -1;
            }

            // Returns 0 only when both strings were exported.
            if (err_id != 0)
            {
                err_id = -1;
            }
            else//err_id==0
            {
                if ((public_key == null) || (private_key == null))
                {
                    return -1;
                }
                return 0;
            }
           return err_id;
        }

        //**************************************************************
        public static byte[] Encrypt(byte[] origin_data, string public_key)
        {
            // Passing true selects OAEP padding, which limits how much one call can encrypt; with
            // a 1024-bit key, at most 86 bytes fit. Decrypt must also use OAEP, and any error
            // leaves the result null.
            byte[] encrypted_data = null;

            try
            {
                RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
                RSA.FromXmlString(public_key);

                encrypted_data = RSA.Encrypt(origin_data, true);
            }
            catch
            {
                encrypted_data = null;
            }

            return encrypted_data;
        }

        //**************************************************************
        public static byte[] Decrypt(byte[] encrypted_data, string private_key)
        {
            // Leaves the result null when private_key lacks the private parameters, when the XML
            // is malformed, or when the data was not OAEP-encrypted under the matching public key.
            byte[] decrypted_data = null;

            try
            {
                RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
                RSA.FromXmlString(private_key);

                decrypted_data = RSA.Decrypt(encrypted_data, true);
            }
            catch
            {
            }
            return decrypted_data;
        }

        //**************************************************************
        public static byte[] Sign(byte[] origin_data, string private_key)
        {
            // SignData hashes origin_data with SHA-512 and signs that hash with the private key.
            // The signature length equals the key size in bytes, for example 128 for a 1024-bit
            // key.
            byte[] signature = null;

            try
            {
                RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
                RSA.FromXmlString(private_key);
                signature = RSA.SignData(origin_data, CryptoConfig.MapNameToOID("SHA512"));
            }
            catch
            {
                signature = null;
            }
            return signature;
        }

        //**************************************************************
        public static byte[] SignFile(string file_path, string private_key)
        {
            // Loads the whole file into memory and signs its bytes. A null argument or an
            // unreadable file returns null.
            if ((file_path == null) ||(private_key == null))
            {
                return null;
            }

            byte[] origin_content=null;
            byte[] signature = null;
            try
            {
                if (FileUtil.LoadFileContent(file_path, out origin_content) == 0)
                {
                    signature = Sign(origin_content, private_key);
                }
                else
                {
                    signature = null;
                }
            }
            catch
            {
                signature = null;
            }

            return signature;
        }

        //**************************************************************
        public static bool VerifySignature(byte[] origin_data, byte[] signature, string public_key)
        {
            // VerifyData recomputes the SHA-512 hash of origin_data and checks it against
            // signature, so changing even one byte of the data gives false. A malformed key or a
            // null argument lands in the catch and also gives false.
            bool result = false;
            using (RSACryptoServiceProvider RSA = new RSACryptoServiceProvider())
            {
                try
                {
                    RSA.FromXmlString(public_key);
                    result = RSA.VerifyData(origin_data, CryptoConfig.MapNameToOID("SHA512"), signature);
                }
                catch (Exception)
                {
                    result = false;
                }
            }

            return result;
        }

        //**************************************************************
        public static bool VerifyFileSignature(string file_path, byte[] signature, string public_key)
        {
            // A null argument or a file that cannot be read returns false, the same value as a
            // signature that does not match.
            if ((file_path == null) || (public_key == null) ||(signature==null))
            {
                return false;
            }

            byte[] origin_content = null;
            bool result = false;
            try
            {
                if (FileUtil.LoadFileContent(file_path, out origin_content) == 0)
                {
                    result = VerifySignature(origin_content, signature, public_key);
                }
                else
                {
                    result = false;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
    }
}
