using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;

namespace BridaNia.Model.Implementation.Crypto
{
    /// <summary>
    /// The protection of a locked module, kept in its header (OmlHeader.Lock/Unlock/IsAllowed):
    /// the protected operations and a salted hash of the secret key, never the key itself. A check
    /// value over both, keyed with the signing key, tells a header whose protection was edited
    /// (IsValid false).
    /// </summary>
    public sealed class SecretKey
    {
        private readonly string salt;
        private readonly string keyHash;
        private readonly string check;

        public SecretKey(ModuleOperations protectedOperations, string secretKey)
        {
            DebugExtensions.MustNotBeEmpty(secretKey);
            ProtectedOperations = protectedOperations;
            salt = Base64.ToBase64(Guid.NewGuid());
            keyHash = HashOf(secretKey, salt);
            check = CheckOf(protectedOperations, salt, keyHash);
        }

        private SecretKey(ModuleOperations protectedOperations, string salt, string keyHash, string check)
        {
            ProtectedOperations = protectedOperations;
            this.salt = salt;
            this.keyHash = keyHash;
            this.check = check;
        }

        public ModuleOperations ProtectedOperations { get; }

        public bool IsValid => check == CheckOf(ProtectedOperations, salt, keyHash);

        public bool Matches(string secretKey) => !StringUtils.IsEmpty(secretKey) && HashOf(secretKey, salt) == keyHash;

        public string Serialize(Func<IEnumerable<string>, string> serializeList)
        {
            string list = serializeList(new[] { ((ulong)ProtectedOperations).ToString(), salt, keyHash, check });
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(list));
        }

        public static SecretKey FromBase64String(string text, Func<string, IEnumerable<string>> deserializeList)
        {
            var parts = deserializeList(Encoding.UTF8.GetString(Convert.FromBase64String(text))).ToList();
            DebugExtensions.MustBeEqualTo(parts.Count, 4);
            return new SecretKey((ModuleOperations)ulong.Parse(parts[0]), parts[1], parts[2], parts[3]);
        }

        private static string HashOf(string secretKey, string salt) =>
            Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(salt + "|" + secretKey)));

        private static string CheckOf(ModuleOperations operations, string salt, string keyHash) =>
            Convert.ToBase64String(HMACSHA256.HashData(Encoding.UTF8.GetBytes(SignedOperations.GetPatch()),
                Encoding.UTF8.GetBytes((ulong)operations + "|" + salt + "|" + keyHash)));
    }

    /// <summary>
    /// The vendor's own key, which also unlocks a protected module (OmlHeader.Unlock) and marks a
    /// module as protected by the vendor. The real key is not in the tree: a placeholder stands in.
    /// </summary>
    internal static class VendorSecretKey
    {
        internal static string GetKey() => "<VENDOR_SECRET_KEY>";
    }
}
