// Stand-in for OBRITIX.Framework.Common.CRYPTO, the maker's framework, which can't be had: a real reversible symmetric
// encryption (AES-256 with a key made from the setting CryptoKey; a random IV before the cipher text; Base64), so that
// the web site, holding the same key, can decrypt the values that the notification service puts in the mail's links.
using System;
using System.Configuration;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace OBRITIX.Framework.Common
{
    public static class CRYPTO
    {
        public static string Encrypt(string text)
        {
            using (Aes aes = Cipher())
            {
                byte[] plain = Encoding.UTF8.GetBytes(text ?? "");
                return Convert.ToBase64String(aes.IV.Concat(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length)).ToArray());
            }
        }

        public static string Decrypt(string text)
        {
            byte[] all = Convert.FromBase64String(text);
            using (Aes aes = Cipher())
            {
                aes.IV = all.Take(16).ToArray();
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(all, 16, all.Length - 16));
            }
        }

        private static Aes Cipher()
        {
            // Read from the file itself: on Mono, once System.Web is used, ConfigurationManager.AppSettings reads another source.
            string key = ConfigurationManager.OpenMappedExeConfiguration(
                new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile },
                ConfigurationUserLevel.None).AppSettings.Settings["CryptoKey"]?.Value;
            if (string.IsNullOrEmpty(key))
                throw new ConfigurationErrorsException("The setting CryptoKey is missing.");
            Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create())
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
            return aes;
        }
    }
}
