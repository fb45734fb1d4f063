using System;
using System.Security.Cryptography;
using System.Text;

namespace ClassEncrypt
{
    /// <summary>
    /// DES (CBC, PKCS7) with the 8-character key as both key and IV; cipher text is Base64.
    /// </summary>
    public static class StringEncryption
    {
        public static string EncryptDES(string encryptString, string encryptKey)
        {
            using (DES des = DES.Create())
            {
                byte[] key = Encoding.UTF8.GetBytes(encryptKey);
                byte[] input = Encoding.UTF8.GetBytes(encryptString);
                return Convert.ToBase64String(des.CreateEncryptor(key, key).TransformFinalBlock(input, 0, input.Length));
            }
        }

        /// <summary>
        /// Empty text (no save yet) comes back as it is; text that is not valid cipher under this key
        /// gives an empty string.
        /// </summary>
        public static string DecryptDES(string decryptString, string decryptKey)
        {
            if (string.IsNullOrEmpty(decryptString))
            {
                return decryptString;
            }
            try
            {
                using (DES des = DES.Create())
                {
                    byte[] key = Encoding.UTF8.GetBytes(decryptKey);
                    byte[] input = Convert.FromBase64String(decryptString);
                    return Encoding.UTF8.GetString(des.CreateDecryptor(key, key).TransformFinalBlock(input, 0, input.Length));
                }
            }
            catch (Exception e) when (e is CryptographicException || e is FormatException)
            {
                return "";
            }
        }
    }
}
