/*
 * Gives the product name, written with and without its space.
 */
namespace ServiceStudio.Common {
	public static class CommonNames {
		public const string ProductShortName = "Service Studio";
		public const string ProductShortNameNoSpacing = "ServiceStudio";
	}
}
