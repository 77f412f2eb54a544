/*
 * Adapts the feature-management cryptography interface to a symmetric helper, with both methods
 * using one constant key.
 */
namespace ServiceStudio.Common.FeatureManagement
{
    public class CryptoAlgorithm : global::FeatureManagement.Cryptography.ICryptography
    {
        /// <summary>
        /// Encrypt and Decrypt must share this key for content to round-trip.
        /// </summary>
        private const string StorageEncryptionKey = "<STORAGE_ENCRYPTION_KEY>";
        public string Decrypt(string content)
        {
            return global::BridaNia.RuntimeCommon.Cryptography.SymmCryptHelper.DecryptWithAES256FixedIV(StorageEncryptionKey, content);
        }
        public string Encrypt(string content)
        {
            return global::BridaNia.RuntimeCommon.Cryptography.SymmCryptHelper.EncryptWithAES256FixedIV(StorageEncryptionKey, content);
        }
    }
}
