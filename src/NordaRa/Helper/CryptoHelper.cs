using System;
using System.Security.Cryptography;
using System.Text;

namespace NordaRa.Helper
{
    /// <summary>
    /// Encrypts a remembered password for the current Windows user (DPAPI).
    /// </summary>
    public static class CryptoHelper
    {
        /// <summary>
        /// Encrypts the text; null or empty gives an empty string.
        /// </summary>
        public static string Encrypt(string plainText)
        {
            if (string.IsNullOrEmpty(plainText))
            {
                return string.Empty;
            }
            byte[] encrypted = ProtectedData.Protect(Encoding.UTF8.GetBytes(plainText), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(encrypted);
        }

        /// <summary>
        /// Decrypts text that Encrypt gave; null or empty gives an empty string.
        /// </summary>
        public static string Decrypt(string encryptedText)
        {
            if (string.IsNullOrEmpty(encryptedText))
            {
                return string.Empty;
            }
            byte[] decrypted = ProtectedData.Unprotect(Convert.FromBase64String(encryptedText), null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(decrypted);
        }
    }
}
