// Stand-in for the publisher's MISCoreLibrary, which no registry serves: only the decryption ValmeRia calls.
// Text is Base64 of AES-CBC with PKCS7 padding; key and IV are the MD5 of the UTF-8 bytes of the key and IV strings.
using System;
using System.Security.Cryptography;
using System.Text;

namespace MISCoreLibrary
{
    public static class ClsDecrypt
    {
        public static string DecryptURL_CP(string text, string key, string iv)
        {
            using (MD5 md5 = MD5.Create())
            using (Aes aes = Aes.Create())
            {
                aes.Key = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
                aes.IV = md5.ComputeHash(Encoding.UTF8.GetBytes(iv));
                byte[] data = Convert.FromBase64String(text);
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
                }
            }
        }
    }
}
