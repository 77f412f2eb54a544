using System;
using System.Xml.Serialization;
using BridaNia.RuntimeCommon.Cryptography;

namespace BridaNia.RuntimeCommon {

    /// <summary>
    /// A secret kept encrypted (EncryptedValue) and read back decrypted (Value). The key is derived
    /// from the machine and user names, so a value written by one program of the user on this
    /// machine (for example the IDE's proxy password) can be read by another (the updater).
    /// </summary>
    public sealed class Password {

        private static readonly Lazy<string> Key = new Lazy<string>(() =>
            PasswordHelper.DeriveKeyFromSecret(Environment.MachineName + "|" + Environment.UserName, 32));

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
                    return SymmCryptHelper.DecryptWithAES128(Key.Value, EncryptedValue);
                } catch (Exception e) {
                    OSTrace.Error("Decrypting password", e);
                    return string.Empty;
                }
            }
            set {
                EncryptedValue = string.IsNullOrEmpty(value) ? string.Empty : SymmCryptHelper.EncryptWithAES128(Key.Value, value);
            }
        }
    }
}
