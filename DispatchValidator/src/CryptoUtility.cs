/*
 * Holds a credentials record and a symmetric text cipher built on Rfc2898DeriveBytes (PBKDF2).
 * Encrypt derives the key and IV from a password and salt supplied by the caller, encrypts the
 * value's UTF-16 bytes and returns Base64. Decrypt reverses this, but always derives from the
 * class's Key and Saltkey constants. It can therefore read only text that was encrypted with those
 * same two strings and the same algorithm type.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace DispatchValidator
{
    public class Credentials
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string DomainName { get; set; }
    }

    public class CipherUtility
    {
        private const string Key = "YOUR_ENCRYPTION_KEY";
        private const string Saltkey = "YOUR_SALT";

        public static String Encrypt<T>(string value, string password,string salt) where T : SymmetricAlgorithm, new()
        {

            DeriveBytes rgb = new Rfc2898DeriveBytes(password, Encoding.Unicode.GetBytes(salt));


            SymmetricAlgorithm algorithm = new T();


            // KeySize and BlockSize are in bits, and >> 3 divides by 8: a 256-bit key gives 32
            // bytes and a 128-bit block gives 16. The IV bytes follow the key bytes in the same
            // derived stream, so these two calls must stay in this order.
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
                // The buffer is read only after the writer and crypto stream are disposed, because
                // disposing them writes the final padded block.
                return Convert.ToBase64String(buffer.ToArray());
            }
        }

        public static String Decrypt<T>(String text) where T : SymmetricAlgorithm, new()
        {

            DeriveBytes rgb = new Rfc2898DeriveBytes(Key, Encoding.Unicode.GetBytes(Saltkey));


            SymmetricAlgorithm algorithm = new T();


            byte[] rgbKey = rgb.GetBytes(algorithm.KeySize >> 3);
            byte[] rgbIV = rgb.GetBytes(algorithm.BlockSize >> 3);

            // Decrypt must use the same algorithm type T as Encrypt. Otherwise the derived sizes
            // differ and the padding check fails with an exception.
            ICryptoTransform transform = algorithm.CreateDecryptor(rgbKey, rgbIV);


            // Text that is not valid Base64 throws here, before any decryption starts.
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
