/// <summary>
/// Holds the labels, colors, button and badge captions, column width ratios and the key formatter
/// used by the translation status UI. Caption and badge fields are static rather than const because
/// StringResources lookups run when the type is initialized, not at compile time.
/// </summary>
internal static class TranslationStatusDefaults
{
    internal const string TranslateLabel = "Translate";
    internal const string DontTranslateLabel = "Don't translate";
    internal const string ToDefineLabel = "To define";
    internal const string AllLabel = "All";
    internal const string GreenColor = "#60B21F";
    internal const string RedColor = "#CB371F";
    internal const string OrangeColor = "#FF9F0F";

    internal static string TranslateButtonCaption = StringResources.LookupString(181741);
    internal static string DontTranslateButtonCaption = StringResources.LookupString(181732);
    internal static string ToDefineButtonCaption = StringResources.LookupString(181759);
    internal static string TranslatedBadgeText = StringResources.LookupString(181259);
    internal static string TranslatedBadgeColor = StringResources.LookupString(181250);
    internal static string AllFilterCaption = StringResources.LookupString(181741);
    internal static string UntranslatedBadgeText = StringResources.LookupString(181279);
    internal static string ReviewBadgeText = StringResources.LookupString(181259);
    internal static string ReviewBadgeColor = StringResources.LookupString(181250);
    internal static string DefinedBadgeText = StringResources.LookupString(181289);
    internal static string DefinedBadgeColor = StringResources.LookupString(181297);
    internal static string MissingBadgeText = StringResources.LookupString(181318);
    internal static string MissingBadgeColor = StringResources.LookupString(181346);

    /// <summary>
    /// These ratios are fractions of the grid width. The behavior column takes 0.16 and the
    /// location column 0.28, leaving 0.56 for the remaining columns.
    /// </summary>
    internal static double SmallSpacingRatio = 0.16;
    internal static double MediumSpacingRatio = 0.28;
    internal static double LargeSpacingRatio = 0.28;
    internal static double ExtraLargeSpacingRatio = 0.28;

    /// <summary>
    /// The grid's behavior column takes the small share and its location column the extra-large
    /// one, so with the text and translation columns the four shares fill the width.
    /// </summary>
    internal static double ColumnWidthTranslationBehavior = SmallSpacingRatio;
    internal static double ColumnWidthTranslationLocation = ExtraLargeSpacingRatio;

    // chosen: the tree holds no value for this
    internal const string SelectedItemsNumber = "Selected items:";

    /// <summary>
    /// Read once at type initialization, like the captions above.
    /// </summary>
    internal static string AnalyticsId = StringResources.LookupString(181401);

    /// <summary>
    /// Prepends a looked-up prefix to the key, so "abc" becomes that prefix followed by "abc". A
    /// null key yields just the prefix, because string concatenation treats null as empty.
    /// </summary>
    internal static string FormatKey(string key)
    {
        return StringResources.LookupString(181725) + key;
    }
}
