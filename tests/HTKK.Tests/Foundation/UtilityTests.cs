/*
 * Exercises the file and crypto helpers: MD5 of a file, RSA key generation with file signing and
 * verifying and a byte round trip, merging and copying files with error codes, and the message id
 * counter. Each test instance works in its own temporary folder, which Dispose removes.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Foundation.Utility;
using Xunit;

namespace HTKK.Tests.Foundation
{
    public class UtilityTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "htkk-util-" + Guid.NewGuid().ToString("N"));

        public UtilityTests() { Directory.CreateDirectory(dir); }
        public void Dispose() { Directory.Delete(dir, true); }

        private string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void HashIsTheMd5OfTheFileAndNullForAMissingOne()
        {
            string path = Write("a.txt", "HTKK");
            using (MD5 md5 = MD5.Create())
                Assert.Equal(md5.ComputeHash(Encoding.UTF8.GetBytes("HTKK")), HashUtil.ComputeHash(path));
            // A missing file gives null, not an exception.
            Assert.Null(HashUtil.ComputeHash(Path.Combine(dir, "none.txt")));
        }

        [Fact]
        public void SignedFileVerifiesAndATamperedOneDoesNot()
        {
            Assert.Equal(0, RSAUtil.GenerateKeys(out string publicKey, out string privateKey));
            string path = Write("v.prg", "version 4.0.1");
            byte[] signature = RSAUtil.SignFile(path, privateKey);

            Assert.True(RSAUtil.VerifyFileSignature(path, signature, publicKey));
            // One appended byte changes the file, so the old signature no longer verifies.
            File.AppendAllText(path, "!");
            Assert.False(RSAUtil.VerifyFileSignature(path, signature, publicKey));

            byte[] secret = Encoding.UTF8.GetBytes("0100109106");
            Assert.Equal(secret, RSAUtil.Decrypt(RSAUtil.Encrypt(secret, publicKey), privateKey));
        }

        [Fact]
        public void MergeJoinsTheFilesInOrderAndCopyReportsAMissingSource()
        {
            string a = Write("a.blk", "AB"), b = Write("b.blk", "CD"), merged = Path.Combine(dir, "m.prg");
            Assert.Equal(0, FileUtil.MergeFiles(new[] { a, b }, merged, out string _));
            Assert.Equal("ABCD", File.ReadAllText(merged));

            // The existing merged file is overwritten, leaving only a.blk's text.
            Assert.Equal(0, FileUtil.CopyOverwriteIfExist(a, merged, out int _));
            Assert.Equal("AB", File.ReadAllText(merged));
            // A missing source returns nonzero and reports the reason through the out parameter.
            Assert.NotEqual(0, FileUtil.CopyOverwriteIfExist(Path.Combine(dir, "none"), merged, out int errNo));
            Assert.Equal(FileUtil.EN_FILE_NOT_FOUND, errNo);
        }

        [Fact]
        public void IdsArePaddedAndTheCounterWrapsAtItsMaximum()
        {
            var generator = new IdGenerator(10);
            var counts = new int[12];
            for (int i = 0; i < 12; i++)
            {
                // Each id starts with the counter padded to two digits, then one separator
                // character, then a Guid.
                Assert.Equal(0, generator.GenerateNewMsgId(out string id));
                counts[i] = int.Parse(id.Substring(0, 2));
                Assert.True(Guid.TryParse(id.Substring(3), out Guid _));
            }
            // With a maximum of 10, the counter runs 0 to 10 over eleven calls and the twelfth
            // call wraps it to 0.
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 0 }, counts);
        }
    }
}
