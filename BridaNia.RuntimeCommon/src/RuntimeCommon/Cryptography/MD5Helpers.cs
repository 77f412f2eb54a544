using System;
using System.Security.Cryptography;
using System.Text;

namespace BridaNia.RuntimeCommon.Cryptography.Insecure {

    /// <summary>
    /// MD5 digests turned into Guids, used for deterministic keys and content hashes (not for
    /// security). "Default encoding" is UTF-8.
    /// </summary>
    public static class MD5GuidHelper {

        public static Guid ToGuid(byte[] bytes) {
            using (var md5 = MD5.Create()) {
                return new Guid(md5.ComputeHash(bytes));
            }
        }

        /// <summary>
        /// The Guid of the parts' texts (ToString, null as empty) joined with '|'.
        /// </summary>
        public static Guid ToGuidUsingDefaultEncoding(System.Collections.Generic.IEnumerable<object> parts) {
            return ToGuidUsingDefaultEncoding(string.Join("|", System.Linq.Enumerable.Select(parts, p => p == null ? string.Empty : p.ToString())));
        }

        public static Guid ToGuidUsingDefaultEncoding(this string text) {
            return ToGuid(Encoding.UTF8.GetBytes(text ?? string.Empty));
        }
    }

    /// <summary>
    /// MD5 digests in the base64 Guid form (a valid object key text).
    /// </summary>
    public static class MD5HashHelper {

        public static string Hash(byte[] bytes) {
            return Base64.ToBase64(MD5GuidHelper.ToGuid(bytes));
        }

        public static string HashUsingDefaultEncoding(string text) {
            return Hash(Encoding.UTF8.GetBytes(text ?? string.Empty));
        }
    }

    public static class MD5PasswordHelper {

        /// <summary>
        /// Hex MD5 of the UTF-16 text of value plus salt (upper case, no separators).
        /// </summary>
        public static string HexDeriveUsingUTF16(string value, string salt) {
            using (var md5 = MD5.Create()) {
                return Convert.ToHexString(md5.ComputeHash(Encoding.Unicode.GetBytes((value ?? string.Empty) + salt)));
            }
        }
    }
}
