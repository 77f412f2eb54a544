/*
 * Returns "an" when the text starts with any of the listed nouns and "a" otherwise. Empty text
 * gives an empty string, and any exception, such as a null list, gives "a".
 */
using System;
using System.Linq;

public static class TextExtensions {
	public static string IndefiniteArticlePrefix(this string text, string[] nonParticularNounsForAn) {
		if (string.IsNullOrEmpty(text)) {
			return string.Empty;
		}
		try {
			return nonParticularNounsForAn.Any(noun => text.StartsWith(noun)) ? "an" : "a";
		} catch (Exception) {
			return "a";
		}
	}
}
