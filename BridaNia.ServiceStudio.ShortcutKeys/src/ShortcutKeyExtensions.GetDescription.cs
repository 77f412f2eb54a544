using BridaNia.RuntimeCommon;

namespace BridaNia.ServiceStudio.ShortcutKeys {
	/// <summary>
	/// Extension methods to the <see cref="ShortcutKey"/> enum
	/// </summary>
	public static partial class ShortcutKeyExtensions {
		/// <summary>Get key description</summary>
		/// <returns>Description string</returns>
		public static string GetDescription(this ShortcutKey key, ShortcutKeysMappings mappings = null) {
			// NoShortcut yields null rather than an empty string, so callers must handle null.
			if (key == ShortcutKey.NoShortcut) {
				return null; // No description
			}

			if (mappings == null) {
				mappings = ShortcutKeysMappings.Current;
			}

			string elementaryKey = GetElementaryKey(key);
			// The map entry replaces the key name only when it exists and is non-null; otherwise
			// the raw elementary key name is shown, so unmapped keys still get text.
			if (mappings.ElementaryKeyMap.ContainsKey(elementaryKey) && mappings.ElementaryKeyMap[elementaryKey] != null) {
				elementaryKey = mappings.ElementaryKeyMap[elementaryKey];
			}
			Modifiers modifiers = GetModifiers(key);

			if (modifiers == Modifiers.NoModifier) {
				return elementaryKey;
			} else {
				if (mappings == null) {
					mappings = ShortcutKeysMappings.Current;
				}
				// Produces text like "<platform modifiers>+<key>", where the modifier part comes
				// from the platform mappings.
				return mappings.MapModifierToPlatform(modifiers) + "+" + elementaryKey;
			}
		}

		/// <summary>
		/// Test if a given shortcut key is a known shortcut key for a standard edit command
		/// (Cut, Paste or Delete).
		/// </summary>
		public static bool IsEditCommandShortcut(this ShortcutKey key, ShortcutKeysMappings mappings = null) {
			if (mappings == null) {
				mappings = ShortcutKeysMappings.Current;
			}
			// Alternative shortcuts count as well, so either binding of each command matches.
			return key.IsOneOf(mappings.CutShortcutKey, mappings.CutAlternativeShortcutKey,
				mappings.PasteShortcutKey, mappings.PasteAlternativeShortcutKey,
				mappings.DeleteShortcutKey, mappings.DeleteAlternativeShortcutKey);
		}
	}
}
