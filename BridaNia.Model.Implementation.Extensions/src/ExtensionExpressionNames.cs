/*
 * Names used for default-value expressions; StructureAttribute also uses Default as an attribute
 * name.
 */
namespace BridaNia.Model.Implementation.Extensions {
	public static class ExtensionExpressionNames {
		public const string DefaultValue = "DefaultValue";
		public const string Decimals = "Decimals";
		public const string Length = "Length";
		public const string Default = "Default";
	}
}
