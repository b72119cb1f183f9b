using System;
using System.Security.Cryptography;
using System.Text;

namespace PrivoLor.Utils
{
    /// <summary>
    /// Protects the stored password with the current user's data protection key, so no key is
    /// kept in the code. An empty string stays empty.
    /// </summary>
    internal static class Cryptography
    {
        internal static string Encrypt(string plainText)
        {
            if (string.IsNullOrEmpty(plainText))
                return string.Empty;

            byte[] cipher = ProtectedData.Protect(Encoding.UTF8.GetBytes(plainText), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(cipher);
        }

        internal static string Decrypt(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText))
                return string.Empty;

            byte[] plain = ProtectedData.Unprotect(Convert.FromBase64String(cipherText), null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(plain);
        }
    }
}
