using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TorraNia.Utils
{
    /// <summary>
    /// Encrypts text with AES under a key derived from the given key text. The result is the
    /// random IV followed by the cipher text, in Base64, so it can be kept in the user settings.
    /// </summary>
    class StringEncryptor
    {
        public static string Encrypt(string text, string key)
        {
            using (Aes aes = CreateAes(key))
            using (MemoryStream output = new MemoryStream())
            {
                output.Write(aes.IV, 0, aes.IV.Length);
                using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(text);
                    crypto.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        /// <summary>
        /// The empty text, the settings' default, decrypts to the empty text.
        /// </summary>
        public static string Decrypt(string text, string key)
        {
            if (String.IsNullOrEmpty(text))
            {
                return "";
            }
            byte[] data = Convert.FromBase64String(text);
            using (Aes aes = CreateAes(key))
            {
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        private static Aes CreateAes(string key)
        {
            Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
            }
            return aes;
        }
    }
}
