using System;
using System.Runtime.InteropServices;
using System.Security;

namespace NordaRa.Helper
{
    /// <summary>
    /// Converts passwords between string and SecureString.
    /// </summary>
    public static class SecureStringExtensions
    {
        /// <summary>
        /// Copies the text into a new SecureString.
        /// </summary>
        public static SecureString ConvertToSecureString(this string value)
        {
            SecureString secureString = new SecureString();
            foreach (char character in value)
            {
                secureString.AppendChar(character);
            }
            return secureString;
        }

        /// <summary>
        /// Returns the text of the SecureString; null gives an empty string.
        /// </summary>
        public static string ConvertToUnsecureString(this SecureString value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            IntPtr pointer = Marshal.SecureStringToGlobalAllocUnicode(value);
            try
            {
                return Marshal.PtrToStringUni(pointer);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(pointer);
            }
        }
    }
}
