/*
 * Maps font family and spacing enum values to the strings and numbers the style sheet code needs.
 * The font methods each switch on the family and return a string resource looked up by number, or
 * a fixed fallback for families they do not list. The spacing helper converts between spacing
 * levels and row heights of 5, 8 and 10 in both directions.
 */
using static StyleSheetGenerator;
using FontFamily = StyleSheetGenerator.FontFamily;

internal static class FontFamilyExtensions
{
	internal static string ToDisplayName(this FontFamily fontFamily)
	{
		switch (fontFamily)
		{
			case FontFamily.SystemFont:
				return StringResources.LookupString(16810);
			case FontFamily.OpenSans:
				return StringResources.LookupString(16806);
			case FontFamily.PTSerif:
				return StringResources.LookupString(16828);
			default:
				// Families without a resource here show their enum member name as the display
				// name.
				return fontFamily.ToString();
		}
	}

	internal static string GetFallbackFamily(this FontFamily fontFamily)
	{
		switch (fontFamily)
		{
			case FontFamily.SystemFont:
				// SystemFont gets an empty fallback family; PTSerif gets its own resource, and
				// every other family shares the default one.
				return string.Empty;
			case FontFamily.PTSerif:
				return StringResources.LookupString(16843);
			default:
				return StringResources.LookupString(16845);
		}
	}

	internal static string GetWebFontName(this FontFamily fontFamily)
	{
		switch (fontFamily)
		{
			case FontFamily.OpenSans:
				return StringResources.LookupString(16858);
			case FontFamily.Roboto:
				return StringResources.LookupString(16384);
			case FontFamily.Lato:
				return StringResources.LookupString(16457);
			case FontFamily.PTSerif:
				return StringResources.LookupString(16508);
			case FontFamily.Ubuntu:
				return StringResources.LookupString(16571);
			default:
				// Families outside these five, such as SystemFont or Arial, have no web font name
				// and get an empty string.
				return string.Empty;
		}
	}

	internal static string GetFontVariantName(this FontFamily fontFamily, bool isWebFont)
	{
		switch (fontFamily)
		{
			case FontFamily.SystemFont:
				return isWebFont ? StringResources.LookupString(16608) : StringResources.LookupString(16620);
			case FontFamily.Arial:
			case FontFamily.Verdana:
			case FontFamily.TimesNewRoman:
			case FontFamily.CourierNew:
				// These four families share the web-font variant resource with SystemFont but use
				// a different resource when isWebFont is false; any other family gets an empty
				// string.
				return isWebFont ? StringResources.LookupString(16608) : StringResources.LookupString(16612);
			default:
				return string.Empty;
		}
	}

	internal static string GetFontFileName(this FontFamily fontFamily)
	{
		switch (fontFamily)
		{
			case FontFamily.OpenSans:
			case FontFamily.Roboto:
				// OpenSans and Roboto share one font file name resource.
				return StringResources.LookupString(16632);
			case FontFamily.Lato:
				return StringResources.LookupString(17085);
			case FontFamily.PTSerif:
				return StringResources.LookupString(15795);
			case FontFamily.Ubuntu:
				return StringResources.LookupString(16185);
			default:
				return string.Empty;
		}
	}
}

internal static class SpacingHelper
{
	private const double SpacingRowSmall = 5;
	private const double SpacingRowNormal = 8;
	private const double SpacingRowTall = 10;

	internal static string SpacingNameFromValue(double selectedRowHeight)
	{
		// The constant patterns compare doubles exactly: 8.0 gives Normal's name, while 7.5 or
		// 8.0000001 falls through to an empty string.
		return selectedRowHeight switch
		{
			SpacingRowSmall => Spacing.Smaller.ToString(),
			SpacingRowNormal => Spacing.Normal.ToString(),
			SpacingRowTall => Spacing.Larger.ToString(),
			_ => ""
		};
	}

	internal static double GetSpacingValue(this Spacing spacing)
	{
		return spacing switch
		{
			Spacing.Smaller => SpacingRowSmall,
			Spacing.Normal => SpacingRowNormal,
			Spacing.Larger => SpacingRowTall,
			_ => 0,
		};
	}
}
