/*
 * Base for versioned AES-128 algorithms whose key comes from the subclass's GetSecretKey. The key
 * is fetched on the first encrypt or decrypt and kept on the instance, so later calls reuse it
 * until the cache is reset.
 */
using System;

using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.Cryptography;
using BridaNia.RuntimeCommon.Cryptography.VersionedAlgorithms;

internal abstract class SecretKeyAesAlgorithm<T> : SingletonVersionedEncryptAlgorithm<T>, VersionedCrypto.IResettableAlgorithm
    where T : SecretKeyAesAlgorithm<T>, new()
{
    private String cacheKey;
    private String CacheKey
    {
        get
        {
            if (cacheKey == null)
            {
                cacheKey = GetSecretKey();
            }
            return cacheKey;
        }
    }

    /// <summary>
    /// Clears the cached key, so the next InnerDecrypt or InnerApplyAlgorithm call asks
    /// GetSecretKey again.
    /// </summary>
    public void ResetDeployToolCachedKeyForTest()
    {
        cacheKey = null;
    }

    protected override string InnerDecrypt(String encryptedValue)
    {
        return SymmCryptHelper.DecryptWithAES128(CacheKey, encryptedValue);
    }

    protected override String InnerApplyAlgorithm(String value)
    {
        return SymmCryptHelper.EncryptWithAES128(CacheKey, value);
    }

    protected abstract string GetSecretKey();
}
