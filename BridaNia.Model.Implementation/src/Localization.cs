using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace BridaNia.Model.Implementation {
	public class Localization {

		// NOTE: If you change any names of members of this class, you have to change the parser accordingly!

		//This namespace in the textresources embedded on the runtime. ([Package].Scripts.Texts.Resources)
		private const string ResourcesNamespace = "Scripts";//parsed with reflection

		/// <summary>
		/// Built on first use and then shared; the check in ParsingStaticMembers is not locked, so
		/// two threads may each build one, and either result works.
		/// </summary>
		private static Regex javaScriptLiteralsRegEx;  //Scripts have single or double quotes. This is the Regular Expression to find them. It must be lazy and support escape.
		private static void ParsingStaticMembers()
		{
			// Matches a single or double quote not preceded by a backslash, then as few characters
			// as possible up to the same unescaped quote.
			if (javaScriptLiteralsRegEx == null)
				javaScriptLiteralsRegEx = new Regex(@"((?<![\\])['""])((?:.(?!(?<![\\])\1))*.?)\1", RegexOptions.Compiled); //parsed with reflection
		}

		/// <summary>
		/// Provides access to the regular expression used to find all possible text literal in a JavaScript string.
		/// </summary>
		public static Regex JavaScriptLiteralsRegEx {
			get { ParsingStaticMembers(); return Localization.javaScriptLiteralsRegEx; }
		}

		/// <summary>
		/// Given a string it returns it's hash value. 
		/// Returns 0 for an empty string.
		/// </summary>
		public static int GetResourceHashCode(string s) {
			// A 31-based polynomial hash that overflows in unchecked int, e.g. "ab" gives 31*97+98
			// = 3105. Renaming literals changes nothing, but changing this formula changes every
			// generated resource name.
			int result = 0;
			if (!StringUtils.IsEmpty(s)) {

				for (int i = 0; i < s.Length; i++) {
					result = 31 * result + s[i];
				}

				}
			return result;
			}

		/// <summary>
		/// Given an object key and a resource name, builds the resource name considered a full in the context of the object key's module.
		/// </summary>
		/// <param name="objKey">Any object key belonging to the module containing the resource.</param>
		/// <param name="resourceName">The resource name.</param>
		public static string GetFullResourceName(ObjectKey objKey, string resourceName) {
			return objKey + ModelConstants.ResourceKeySeparator + resourceName;
		}

		/// <summary>
		/// Builds an expression text literal canonical name considering a module name, the literal's hash (not null-safe) and its suffix as automatically indexed.
		/// </summary>
		public static string GetExpressionTextLiteralResourceName(LocalKeyValue expressionIndex, string value, Dictionary<int, int> suffixes) {
			// Nil expression indexes pass null, which drops the marker and leaves the name as
			// hash.suffix.
			return GetTextLiteralResourceName(expressionIndex == LocalKeyValue.Nil ? null : expressionIndex.ToString(), value, suffixes);
		}

		/// <summary>
		/// Builds a full JavaScript string literal resource name considering the module name where the literal was used, the literal's hash (not null-safe) and its suffix as automatically indexed.
		/// </summary>
		public static string GetJavascriptTextLiteralResourceName(string value, Dictionary<int, int> suffixes) {
			return GetTextLiteralResourceName(ModelConstants.JScriptMarker, value, suffixes);
		}

		//Builds a rsource name formed by marker.hash.suffix. Uses the automatic suffix index to calculate each suffix.
		private static string GetTextLiteralResourceName(string expressionIdOrMarker, string value, Dictionary<int, int> suffixes) {
			int resourceHashCode = Localization.GetResourceHashCode(value);
			int suffixValue;
				// Suffixes count repeats of the same hash from 1, so the first and second "Yes" in
				// one script get suffixes 1 and 2. Equal hashes from different texts share one
				// counter.
				if (!suffixes.TryGetValue(resourceHashCode, out suffixValue))
				suffixValue = 1;
					suffixes[resourceHashCode] = suffixValue + 1;
			// With a marker the name is marker.hash.suffix; without one, hash.suffix, using
			// SuffixSeparator as the separator.
			return StringUtils.IsEmpty(expressionIdOrMarker) ? resourceHashCode + ModelConstants.SuffixSeparator + suffixValue : expressionIdOrMarker + ModelConstants.SuffixSeparator + resourceHashCode + ModelConstants.SuffixSeparator + suffixValue;
		}

		/// <summary>
		/// Given some JavaScript source code, calls an action for each javascript string literal found.
		///
		/// The string passed to action excludes the enclosing quotes.
		/// </summary>
		/// <param name="javascript">Javascript source code.</param>
		/// <param name="action">Code that is invoked for each string literal.</param>
		public static void CollectTextResourcesInJavascript(string javascript, VisitTextResource action)
		{
			if (StringUtils.IsEmpty(javascript))
			{
				return;
			}

			ParsingStaticMembers();
			MatchCollection matches = Localization.javaScriptLiteralsRegEx.Matches(javascript);
			// A fresh suffix map per script, so names depend on the order of literals within that
			// script alone.
			var suffixes = new Dictionary<int, int>(); //map hash -> suffix
			for (int i = 0; i < matches.Count; i++)
			{
				Match m = matches[i];
				// Matches starting with "#" are skipped, but they still leave no entry in
				// suffixes, so they do not shift later numbering.
				bool isComment = m.Value.StartsWith("#");
				if (isComment)
				{
					continue;
				}
					string literal = m.Value.Substring(1, m.Value.Length - 2); //removes the quotes
					// Blank literals get no name and so use no suffix; TranslateJavascript skips
					// them the same way, which keeps the numbering in step.
					if (literal.Trim().Length > 0) //if it's empty, leave it for runtime replacing
					{
						string resourceName = Localization.GetJavascriptTextLiteralResourceName(literal, suffixes);
						action(resourceName, TextResourceType.JavaScriptTextLiteral, literal);
					}
				}
			}

		/// <summary>
		/// Translates each JavaScript text literal present in the JavaScript source code. 
		/// 
		/// If the resource is found in the given resources it is used; otherwise the original value is kept.
		/// 
		/// Uses the same algorithm for suffixes as the parser, so must be used when the opt mode is ON.
		/// </summary>
		/// <param name="objectKey">Extracts the module hash and the identifier to get the full resource name. Can't be nil.</param>
		/// <param name="javascript">JavaScript with text an output comment.</param>
		/// <param name="resources">Dictionary with the resources to translate.</param>
		/// <returns>The JavaScript with translated resources.</returns>
		public static string TranslateJavascript(ObjectKey objectKey, string javascript, Dictionary<string, string> resources)
		{
			ParsingStaticMembers();
			MatchCollection matches = Localization.javaScriptLiteralsRegEx.Matches(javascript);
			return TranslateJavascript(matches, objectKey, javascript, resources);
		}

		/// <summary>
		/// Translates each JavaScript text literal present in the JavaScript source code.
		/// 
		/// If the resource is found in the given resources it is used; otherwise the original value is kept.
		/// 
		/// Uses the same algorithm for suffixes as the parser, so must be used when the opt mode is ON.
		/// </summary>
		/// <param name="matches">Matches from the RegEx in the JavaScript</param>
		/// <param name="objectKey">Extracts the module hash and the identifier to get the full resource name. Can't be nil.</param>
		/// <param name="javascript">JavaScript with text an output comment.</param>
		/// <param name="resources">Dictionary with the resources to translate.</param>
		/// <returns>The JavaScript with translated resources.</returns>
		public static string TranslateJavascript(MatchCollection matches, ObjectKey objectKey, string javascript, Dictionary<string, string> resources)
		{
			// Returns the input unchanged, so an empty resource set costs no regex work beyond the
			// match.
			if (resources == null || resources.Count == 0) return javascript;
			var suffixes = new Dictionary<int, int>();
			StringBuilder sb = null;
			Match lastMatch = null;
			for (int i = 0; i < matches.Count; i++)
			{
				Match m = matches[i];
				// Matches beginning with "/" are skipped here, whereas collection skips ones
				// starting with "#"; the two rules must pick the same literals for suffixes to
				// agree.
				if (m.Value?.Length > 0 && m.Value[0] != '/')
				{
					string literal = m.Value.Substring(1, m.Value.Length - 2); //removes the quotes
					if (!String.IsNullOrWhiteSpace(literal)) //if it's empty, leave it for runtime replacing
					{
						// The suffix is taken even when no translation exists, so numbering
						// matches CollectTextResourcesInJavascript.
						string resourceName = GetFullResourceName(objectKey, GetJavascriptTextLiteralResourceName(literal, suffixes));
						string translated = FindResourceInModuleElseValue(resources, resourceName, literal);
						if (literal != translated)
						{
							if (sb == null)
							{
								sb = new StringBuilder((int)(javascript.Length * 1.2));
							}
							if (lastMatch == null)
								sb.Append(javascript.Substring(0, m.Index + 1));
							else
								sb.Append(javascript.Substring(lastMatch.Index + lastMatch.Length - 1, m.Index - (lastMatch.Index + lastMatch.Length) + 2));
							sb.Append(translated);
							lastMatch = m;
						}
					}
}
			}
			// Nothing was translated, so the original string is returned without building a copy.
			if (sb == null)
			{
				return javascript;
			}
			// Appends from the last replaced literal's closing quote to the end.
			sb.Append(javascript.Substring(lastMatch.Index + lastMatch.Length - 1));
			return sb.ToString();
		}

		private static string FindResourceInModuleElseValue(Dictionary<string, string> resources, string resourceName, string fallbackValue) {
			string value;
			if (resources.TryGetValue(resourceName, out value)) {
				return value;
			}
			return fallbackValue;
		}
	
		/// <summary>
		/// Returns the name of a text resources file. Assumes it's stored in the Scripts namespace.
		/// </summary>
		/// <param name="compiled">True if looking for the compiled (.dll) version of the file. This file requires the PDB to read the resources.</param>
		public static string GetTextResourcesFilename(string eSpaceName, string cultureName, bool compiled) {
			return eSpaceName + ModelConstants.FilenameSeparator + (cultureName == null ? "" : cultureName + ModelConstants.CultureFileSuffix) + (compiled == true ? ModelConstants.ResourcesFileCompiledExtension : ModelConstants.ResourcesFileNotCompiledExtension);
		}
	}

}
