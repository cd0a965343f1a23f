using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace DispatcherShared
{
    /// <summary>
    /// The suite's one cipher (moved here from DispatcherLogBackup's CipherUtility): log lines and the secret values
    /// in dispatcher.config are AES text in Base64, keyed by Key and Saltkey.
    /// </summary>
    public class Crypto
    {
        private const string Key = "<encryption-key>";
        private const string Saltkey = "tlas";
        
        /// <summary>
        /// Encrypts one log line with the suite's key when isEncryptionRequired is set; otherwise
        /// the line is returned as it is. Decrypt&lt;AesManaged&gt; turns it back.
        /// </summary>
        public static string Encrypt(string value, bool isEncryptionRequired)
        {
            return isEncryptionRequired ? Encrypt<AesManaged>(value, Key, Saltkey) : value;
        }

        public static string Encrypt<T>(string value, string password, string salt) where T : SymmetricAlgorithm, new()
        {
            DeriveBytes rgb = new Rfc2898DeriveBytes(password, Encoding.Unicode.GetBytes(salt));

            SymmetricAlgorithm algorithm = new T();

            byte[] rgbKey = rgb.GetBytes(algorithm.KeySize >> 3);
            byte[] rgbIV = rgb.GetBytes(algorithm.BlockSize >> 3);

            ICryptoTransform transform = algorithm.CreateEncryptor(rgbKey, rgbIV);

            using (MemoryStream buffer = new MemoryStream())
            {
                using (CryptoStream stream = new CryptoStream(buffer, transform, CryptoStreamMode.Write))
                {
                    using (StreamWriter writer = new StreamWriter(stream, Encoding.Unicode))
                    {
                        writer.Write(value);
                    }
                }

                return Convert.ToBase64String(buffer.ToArray());
            }
        }

        public static string Decrypt<T>(string text) where T : SymmetricAlgorithm, new()
        {
            DeriveBytes rgb = new Rfc2898DeriveBytes(Key, Encoding.Unicode.GetBytes(Saltkey));

            SymmetricAlgorithm algorithm = new T();

            byte[] rgbKey = rgb.GetBytes(algorithm.KeySize >> 3);
            byte[] rgbIV = rgb.GetBytes(algorithm.BlockSize >> 3);

            ICryptoTransform transform = algorithm.CreateDecryptor(rgbKey, rgbIV);

            using (MemoryStream buffer = new MemoryStream(Convert.FromBase64String(text)))
            {
                using (CryptoStream stream = new CryptoStream(buffer, transform, CryptoStreamMode.Read))
                {
                    using (StreamReader reader = new StreamReader(stream, Encoding.Unicode))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
        }
    }
}
