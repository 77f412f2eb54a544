/*
 * Hashes text in two ways: an MD5 digest of the input plus a fixed suffix, returned as hex, and
 * HMAC-SHA1 extension methods that return Base64 over raw bytes or over formatted arguments.
 */
namespace BridaNia.RuntimeCommon.Security {
    using System;
    using System.Security.Cryptography;
    using System.Text;
    using System.Linq;

    public static class Cryptutils {
        public static string Encrypt(string s) {
            MD5CryptoServiceProvider md5 = null;

            try {
                md5 = new MD5CryptoServiceProvider();
                s += "SALT_PLACEHOLDER";
                // Hashes UTF-16 bytes; removing BitConverter's dashes leaves 32 uppercase hex
                // characters for the 16-byte digest.
                return BitConverter.ToString(md5.ComputeHash(new UnicodeEncoding().GetBytes(s))).Replace("-", null);
            }
            catch {
                // Any exception becomes an empty string rather than propagating.
                return string.Empty;
            }
            finally {
                if (md5 != null)
                    md5.Dispose();
            }
        }

        [ST(TransformWith = STTransformWith.TryCatchTransform, Args = new string[] { "return WrappedException.<String>wrapExceptionIfNeeded(e);" })]
        public static string ComputeHMAC(this HMACSHA1 hashAlgorithm, byte[] bytes) {
            return Convert.ToBase64String(hashAlgorithm.ComputeHash(bytes));
        }

        [ST(TransformWith = STTransformWith.TryCatchTransform, Args = new string[] { "return WrappedException.<String>wrapExceptionIfNeeded(e);" })]
        public static string ComputeHMAC(this HMACSHA1 hashAlgorithm, params object[] args) {
            // Null arguments become empty text, and invariant culture keeps numbers and dates
            // formatted the same on every machine locale.
            return Convert.ToBase64String(hashAlgorithm.ComputeHash(Encoding.UTF8.GetBytes(args.Select(o => o != null ? Convert.ToString(o, System.Globalization.CultureInfo.InvariantCulture) : "").StrCat("|"))));
        }
    }
}
