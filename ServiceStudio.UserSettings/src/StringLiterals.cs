/*
 * Supplies the fixed key strings the crypto classes read, one static method per string.
 * VersionedCrypto passes Rc4Key to the RC4 helper and AesSecret to key derivation for the AES
 * algorithm.
 */
using BridaNia.RuntimeCommon;

internal sealed class StringLiterals
{
    /// <summary>
    /// NoInlining keeps each accessor a separate method that the JIT does not inline into its
    /// callers.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal static string Rc4Key() { return "<RC4_SECRET_KEY>"; }

    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal static string AesSecret() { return "<AES_SECRET>"; }

    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal static string DefaultSecretKey() { return "<DEFAULT_SECRET_KEY>"; }

    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal static string LegacyKeyText() { return "<LEGACY_KEY_TEXT>"; }

    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal static string CryptoFallbackKey() { return "<CRYPTO_FALLBACK_KEY>"; }

    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal static string CryptoSeedText() { return "<CRYPTO_SEED_TEXT>"; }
}
