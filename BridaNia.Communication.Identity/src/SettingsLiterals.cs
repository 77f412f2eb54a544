/// <summary>
/// The product's settings secret used as salt and key by EncryptionHelper and VersionedValueCodec.
/// The real value is not in the sources; it stays a placeholder.
/// </summary>
internal static class SettingsLiterals {

	public static string GetLiteralC() {
		return "<SETTINGS_LITERAL_C>";
	}
}
