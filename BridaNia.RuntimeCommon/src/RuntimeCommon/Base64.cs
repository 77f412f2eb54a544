using System;
using System.Text;

namespace BridaNia.RuntimeCommon {

    /// <summary>
    /// The compact base64 forms used in model files: a Guid as 22 characters (no padding) and
    /// integers as their shortest string of base64 digits. The URL-safe alphabet ('-' and '_') is
    /// written; both it and the standard alphabet ('+' and '/') are read.
    /// </summary>
    public static class Base64 {

        private const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789-_";

        private static int DigitValue(char c) {
            if (c >= 'A' && c <= 'Z') return c - 'A';
            if (c >= 'a' && c <= 'z') return c - 'a' + 26;
            if (c >= '0' && c <= '9') return c - '0' + 52;
            if (c == '-' || c == '+') return 62;
            if (c == '_' || c == '/') return 63;
            throw new FormatException("Invalid base64 character '" + c + "'.");
        }

        public static string ToBase64(this Guid guid) {
            return ToBase64(guid.ToByteArray());
        }

        public static string StringFromGuid(Guid guid) {
            return ToBase64(guid);
        }

        /// <summary>
        /// The bytes in URL-safe base64 without padding.
        /// </summary>
        public static string ToBase64(byte[] bytes) {
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        public static byte[] BytesFromBase64(string text) {
            if (text == null) {
                throw new ArgumentNullException(nameof(text));
            }
            var sb = new StringBuilder(text.Trim());
            sb.Replace('-', '+').Replace('_', '/');
            while (sb.Length % 4 != 0) {
                sb.Append('=');
            }
            return Convert.FromBase64String(sb.ToString());
        }

        /// <summary>
        /// Reads a Guid written by ToBase64 (22 characters, or 24 with padding). Text of 32
        /// characters or more is taken as one of the hexadecimal Guid forms instead.
        /// </summary>
        public static Guid GuidFromBase64(string text) {
            if (text == null) {
                throw new ArgumentNullException(nameof(text));
            }
            if (text.Length >= 32) {
                return new Guid(text);
            }
            var bytes = BytesFromBase64(text);
            if (bytes.Length != 16) {
                throw new FormatException("'" + text + "' is not a base64 Guid.");
            }
            return new Guid(bytes);
        }

        public static string ToBase64(long value) {
            return ToBase64(unchecked((ulong)value));
        }

        public static string ToBase64(int value) {
            return ToBase64(unchecked((ulong)(uint)value));
        }

        /// <summary>
        /// The value as base64 digits, most significant first ("A" for zero).
        /// </summary>
        public static string ToBase64(ulong value) {
            if (value == 0) {
                return "A";
            }
            var chars = new char[11];
            int pos = chars.Length;
            while (value != 0) {
                chars[--pos] = Alphabet[(int)(value & 63)];
                value >>= 6;
            }
            return new string(chars, pos, chars.Length - pos);
        }

        public static ulong ULongFromBase64(string text) {
            if (string.IsNullOrEmpty(text) || text.Length > 11) {
                throw new FormatException("'" + text + "' is not a base64 number.");
            }
            ulong value = 0;
            foreach (char c in text) {
                value = (value << 6) | (uint)DigitValue(c);
            }
            return value;
        }

        public static long LongFromBase64(string text) {
            return unchecked((long)ULongFromBase64(text));
        }

        public static int IntFromBase64(string text) {
            return unchecked((int)(uint)ULongFromBase64(text));
        }
    }
}
