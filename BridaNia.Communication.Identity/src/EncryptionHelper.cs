using BridaNia.RuntimeCommon.Cryptography;
using BridaNia.RuntimeCommon.Cryptography.VersionedAlgorithms;

/// <summary>
/// Versioned encryption of the values the identity layer stores or exchanges (see
/// VersionedValueCodec): AES-128 under the settings literal, written with its algorithm version.
/// </summary>
internal static class EncryptionHelper {

	private static readonly VersionedEncryptAlgorithms Algorithms =
		new VersionedEncryptAlgorithms(new IVersionedEncryptAlgorithm[] { SingletonVersionedCryptographyAlgorithm<AesAlgorithm>.Instance });

	public static string ApplyAlgorithm(string value, IVersionedEncryptAlgorithm algorithm) {
		return Algorithms.ApplySpecificAlgorithm(value, algorithm);
	}

	public static string Decrypt(string encryptedValue) {
		return Algorithms.Decrypt(encryptedValue);
	}

	internal sealed class AesAlgorithm : SingletonVersionedEncryptAlgorithm<AesAlgorithm> {

		protected override string InnerApplyAlgorithm(string value) {
			return SymmCryptHelper.EncryptWithAES128(SettingsLiterals.GetLiteralC(), value);
		}

		protected override string InnerDecrypt(string encryptedValue) {
			return SymmCryptHelper.DecryptWithAES128(SettingsLiterals.GetLiteralC(), encryptedValue);
		}
	}
}
