/*
 * Splits and builds custom object tag names of the form base-concrete, joined by a single hyphen.
 */
using System;
using BridaNia.RuntimeCommon;

#nullable enable

namespace BridaNia.Model.Implementation {
	public static class TagNameExtensions {
		private const char TagFormatSeparator = '-';
		public static bool IsConcreteCustomObjectTag(this string tagName) => IsConcreteCustomObjectTag(tagName, out _, out _);
		/// <summary>
		/// Only an exactly two-part split counts: "A-B" gives base "A" and concrete "B". "A" or
		/// "A-B-C" return false with both outputs null.
		/// </summary>
		public static bool IsConcreteCustomObjectTag(this string tagName, out string?  baseCustomObjectClass, out string? concreteCustomObjectClass) {
			var parts = tagName.Split(TagFormatSeparator);
			concreteCustomObjectClass = null;
			if (parts.Length == 2) {
				baseCustomObjectClass = parts[0];
				concreteCustomObjectClass = parts[1];

				return true;
			} else {
				baseCustomObjectClass = null;
			}

			return false;
		}

		/// <summary>
		/// Tags that are not concrete come back unchanged.
		/// </summary>
		public static string GetBaseTag(this string tagName) {
			if (tagName.IsConcreteCustomObjectTag(out var baseTag, out _)) {
				tagName = baseTag!;
			}

			return tagName;
		}
		/// <summary>
		/// Inverse of the split. An empty concrete class returns the base alone. A base that
		/// already contains '-' produces a tag the split rejects.
		/// </summary>
		public static string FormatTagName(this string baseCustomObjectClass, string concreteCustomObjectClass) => StringUtils.IsEmpty(concreteCustomObjectClass) ? baseCustomObjectClass : $"{baseCustomObjectClass}{TagFormatSeparator}{concreteCustomObjectClass}";
	}
}
