using System;
using System.Xml.Serialization;
using BridaNia.RuntimeCommon.Cryptography;

namespace BridaNia.RuntimeCommon {

    /// <summary>
    /// A secret kept encrypted (EncryptedValue) and read back decrypted (Value). A program sets
    /// <see cref="Encryptor"/>/<see cref="Decryptor"/> to the platform's encryption service (the one
    /// the IDE keeps its saved passwords with) so that values written by the IDE can be read;
    /// without them a key derived from the machine and user names is used.
    /// </summary>
    public sealed class Password {

        private static readonly Lazy<string> Key = new Lazy<string>(() =>
            PasswordHelper.DeriveKeyFromSecret(Environment.MachineName + "|" + Environment.UserName, 32));

        public static Func<string, string> Encryptor { get; set; }

        public static Func<string, string> Decryptor { get; set; }

        public Password() {
        }

        public Password(string value) {
            Value = value;
        }

        [XmlElement]
        public string EncryptedValue { get; set; }

        /// <summary>
        /// The decrypted text; empty when there is no value or it cannot be decrypted (the failure
        /// is logged).
        /// </summary>
        [XmlIgnore]
        public string Value {
            get {
                if (string.IsNullOrEmpty(EncryptedValue)) {
                    return string.Empty;
                }
                try {
                    return Decryptor != null ? Decryptor(EncryptedValue) : SymmCryptHelper.DecryptWithAES128(Key.Value, EncryptedValue);
                } catch (Exception e) {
                    OSTrace.Error("Decrypting password", e);
                    return string.Empty;
                }
            }
            set {
                if (string.IsNullOrEmpty(value)) {
                    EncryptedValue = string.Empty;
                } else {
                    EncryptedValue = Encryptor != null ? Encryptor(value) : SymmCryptHelper.EncryptWithAES128(Key.Value, value);
                }
            }
        }
    }
}
