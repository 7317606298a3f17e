using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ToolRegister.Helpers
{
    /// <summary>
    /// Encrypts the access token that the tools PDF link carries: AES (CBC, PKCS7) with key and
    /// IV from PBKDF2 (HMAC-SHA1, 1000 rounds) of the pass phrase and salt below; the result is
    /// Base64, escaped for a query string. The web side decrypts it with the same values.
    /// </summary>
    public static class EncryptString
    {
        private const string PassPhrase = "ToolRegisterPdfLink";
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("ToolRegisterSalt");

        public static string Encrypt(string clearText)
        {
            byte[] clearBytes = Encoding.UTF8.GetBytes(clearText);
            using (var keyBytes = new Rfc2898DeriveBytes(PassPhrase, Salt, 1000))
            using (var aes = Aes.Create())
            {
                aes.Key = keyBytes.GetBytes(32);
                aes.IV = keyBytes.GetBytes(16);
                using (var memoryStream = new MemoryStream())
                {
                    using (var cryptoStream = new CryptoStream(memoryStream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(clearBytes, 0, clearBytes.Length);
                    }
                    return Uri.EscapeDataString(Convert.ToBase64String(memoryStream.ToArray()));
                }
            }
        }
    }
}
