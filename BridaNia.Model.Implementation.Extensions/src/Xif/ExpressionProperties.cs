/*
 * Names of the attributes that carry expression data. AlternateAttributesNamesFromOldParser lists
 * alternate spellings for two of them: Value may also appear as value, feature, function, name or
 * argName, and Operator as operator.
 */
using System;
using System.Collections.Generic;

namespace BridaNia.Model.Implementation.Extensions.Xif {
	public static class ExpressionProperties {
		public static readonly string NameReference = "NameRef";
		public static readonly string ObjectReference = "Ref";
		public static readonly string Operator = "Operator";
		public static readonly string Value = "Value";
		public static readonly string Type = "Type";
		public static readonly string ElementType = "ElementType";
		public static readonly string ImplicitParameter = "ImplicitParameter";
		public static readonly string IsInsideIteration = "IsInsideIteration";

		public static readonly IDictionary<string, string[]> AlternateAttributesNamesFromOldParser = new Dictionary<string, string[]>() {
			{ Value, new[] {"value", "feature", "function", "name", "argName"}},
			{ Operator, new[]{ "operator"}}
		};
	}
}
