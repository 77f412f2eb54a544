/*
 * Reads one feature definition from the attributes of an XML element into readonly fields. id,
 * uuid and defaultValue must be present, since reading .Value on a missing attribute throws. kind
 * defaults to "bool" and isSticky defaults to true.
 */
using System;
using System.Globalization;
using System.Xml.Linq;

using static BridaNia.RuntimeCommon.StringUtils;
using static BridaNia.RuntimeCommon.CollectionsExtensions;

namespace CodeGeneration
{
	public sealed class FeatureDefinition
	{
		public readonly string Id;
		public readonly string Uuid;
		public readonly string Default;
		public readonly string BetaDefault;
		public readonly string Kind;
		public readonly bool IsSticky;
		public readonly string DueDate;
		public readonly string Owner;
		/// <summary>
		/// Computed once, when the type is first used, so the six-month limit is fixed for the life
		/// of the process.
		/// </summary>
		static readonly DateTime MaxAllowedDueDate = DateTime.Now.AddMonths(6);

		public FeatureDefinition(XElement elem)
		{
			Id = elem.Attribute("id").Value;
			Uuid = elem.Attribute("uuid").Value;
			Default = elem.Attribute("defaultValue").Value;
			var emlElement = elem.Attribute("betaDefaultValue");
			if (emlElement != null) {
				BetaDefault = emlElement.Value;
			}
			var emlKind = elem.Attribute("kind");
			if (emlKind != null) {
				Kind = emlKind.Value;
			}
			else {
				Kind = "bool";
			}
			var emlIsSticky = elem.Attribute("isSticky");
			if (emlIsSticky == null) {
				IsSticky = true;
			}
			else {
				// bool.Parse accepts only "true" or "false", in any letter case, and throws
				// otherwise.
				IsSticky = bool.Parse(emlIsSticky.Value);
			}
			var emlDueDate = elem.Attribute("dueDate");
			if (emlDueDate != null) {
				if (!emlDueDate.Value.IsNullOrEmpty()) {
					if (DateTime.TryParseExact(emlDueDate.Value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dueDate)) {
						// A date in yyyy-MM-dd format that falls even one day past the value
						// computed six months after first use is rejected.
						if (dueDate > MaxAllowedDueDate) {
							throw new ArgumentException($"In feature '{Id}', the 'DueDate' attribute exceeds the max allowed evaluation period (6 months).");
						}
					}
					else {
						throw new ArgumentException($"In feature '{Id}', the 'DueDate' attribute value ({emlDueDate.Value}) does not seem to be a valid datetime.");
					}
				}
				// An empty dueDate is kept as an empty string, while a missing dueDate leaves
				// DueDate null.
				DueDate = emlDueDate.Value;
			}
			var emlOwner = elem.Attribute("owner");
			if (emlOwner != null) {
				Owner = emlOwner.Value;
			}
		}

		public string DefaultValueName { get { return Id + "DefaultValue"; } }
		public string FieldName { get { return Id.DecapitalizeFirstWord(); } }
	}
}
