/*
 * Computes the SHA-1 digest of a byte array and returns it as a lowercase hexadecimal string of
 * two characters per byte (40 in all), so identical content always yields the same key.
 */
using System.Security.Cryptography;
using System.Text;

namespace ServiceStudio.WebViewImplementation.Framework
{
    internal static class BinaryExtensions
    {
        public static string GetHashKey(this byte[] content)
        {
            using SHA1 hasher = SHA1.Create();
            byte[] hashBytes = hasher.ComputeHash(content);
            StringBuilder stringBuilder = new StringBuilder(hashBytes.Length * 2);

            foreach (byte b in hashBytes)
            {
                stringBuilder.Append(b.ToString("x2"));
            }

            return stringBuilder.ToString();
        }
    }
}
