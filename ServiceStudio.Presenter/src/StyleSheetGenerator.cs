/*
 * Turns a theme's style definition into generated stylesheet text by filling an embedded template
 * with a dictionary of values and rendering it with Nustache. ApplyThemeStyleSheet first calls
 * ApplyStyleForSegment, which writes derived fields (hover color, RGB string, contrast text color
 * and light/dark flags) onto the same StyleDefinition object. It then picks one of three renderers
 * by segmentation kind and stores the result on the theme. The basic and web renderers share
 * SetTemplateParameters, while the full renderer builds its own dictionary; an optional value is
 * added only alongside a true presence flag.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using Newtonsoft.Json;
using Nustache.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

internal class StyleSheetGenerator
{
    internal enum Spacing { NotDefined, Smaller, Normal, Larger };
    internal enum FontFamily { NotDefined, SystemFont, OpenSans, Roboto, Lato, PTSerif, Ubuntu, Arial, CourierNew, TimesNewRoman, Verdana /* chosen: the tree holds no value for this */ };
    internal enum Border { NotDefined, None, Soft, Rounded };

    /// <summary>
    /// A mutable bag of theme settings, where null, NotDefined or a size of zero or less marks a
    /// setting as absent. The hover, RGB, contrast and Is* fields are written by the Calc methods
    /// rather than by callers.
    /// </summary>
    internal class StyleDefinition
    {
        public string BaseColor { get; set; }
        public string SecondaryColor { get; set; }
        public string AccentColor { get; set; }
        public string AlternateColor { get; set; }
        public double ShadowSize { get; set; }
        public Spacing SpacingLevel { get; set; }
        public FontFamily FontSelection { get; set; }
        public double FontSize { get; set; }
        public string HoverColor { get; set; }
        public string RgbString { get; set; }
        public bool BaseIsDark { get; set; }
        public bool SecondaryIsDark { get; set; }
        public bool AlternateIsLight { get; set; }
        public bool AccentIsLight { get; set; }
        public bool TextIsDark { get; set; }
        public string ContrastTextColor { get; set; }
        public Border BorderKind { get; set; }
        public bool IsEnabled { get; set; }
        public string TextColor { get; set; }
        public string FontName { get; set; }
        public string FontStack { get; set; }
        public bool IsCustomized { get; set; }
        public bool UseFontVariants { get; set; }
        public string PrimaryFontVariant { get; set; }
        public string SecondaryFontVariant { get; set; }

        /// <summary>
        /// Copies by serializing to JSON and back, so the result shares no reference with the
        /// input, and every public get/set property survives the round trip. Null input gives null.
        /// </summary>
        internal static StyleDefinition DeepClone(StyleDefinition style)
        {
            if (style == null)
            {
                return null;
            }
            return JsonConvert.DeserializeObject<StyleDefinition>(JsonConvert.SerializeObject(style));
        }
    }

    public const string NoneText = "none";
    public const string NoneTextAlt = "none";

    /// <summary>
    /// Compared with ColorHelper.GetLuminosity: a luminosity below 0.7 makes ChooseFontIsLight
    /// true.
    /// </summary>
    private const double LuminosityThreshold = 0.7;
    /// <summary>
    /// Compared with ColorHelper.GetBrightness: a brightness below 125 makes IsColorBright true.
    /// </summary>
    private const int BrightnessThreshold = 125;

    public static readonly string LightCandidateColor = StringResources.LookupString(14043);
    public static readonly string DarkCandidateColor = StringResources.LookupString(14046);

    /// <summary>
    /// Only fills derived fields and renders nothing. Mobile without forms takes the forms-free
    /// path and returns at once. Otherwise web is tested before new runtime, and a kind matching
    /// neither leaves the theme unchanged.
    /// </summary>
    internal static void ApplyStyleForSegment(StyleDefinition theme, SegmentationKind kind, bool includeForm = true)
    {
        if (SegmentationUtil.IsMobile(kind) && !includeForm)
        {
            CalcThemeWithoutForms(theme);
            return;
        }

        if (SegmentationUtil.IsWeb(kind))
            CalcWebDefaults(theme);
        else if (SegmentationUtil.IsNewRuntime(kind))
            CalcNewRuntimeDefaults(theme);
    }

    /// <summary>
    /// Sets TextIsDark from the text color and then runs every web derivation, so new-runtime
    /// themes get a superset of what web themes get.
    /// </summary>
    private static void CalcNewRuntimeDefaults(StyleDefinition theme)
    {
        if (theme.TextColor != null)
        {
            theme.TextIsDark = ChooseFontIsLight(theme.TextColor);
        }
        CalcWebDefaults(theme);
    }

    /// <summary>
    /// Each derived field is written only when its source color is set. A null source leaves the
    /// field holding whatever value it had before.
    /// </summary>
    private static void CalcWebDefaults(StyleDefinition theme)
    {
        if (theme.BaseColor != null)
        {
            theme.HoverColor = ThemeUtils.AdjustHexLuminosity(theme.BaseColor, -0.25);

            int[] mainRGB = ColorHelper.HexToRGB(theme.BaseColor);
            // The format string comes from the resource table and receives the red, green and blue
            // channels of the base color, in that order.
            theme.RgbString = String.Format(StringResources.LookupString(16077), mainRGB[0], mainRGB[1], mainRGB[2]);
            // The light candidate wins only when both tests hold: IsColorBright is true
            // (brightness under 125), and the light candidate has the higher contrast ratio with
            // the base color. Every other case, including equal ratios, yields the dark candidate.
            theme.ContrastTextColor = IsColorBright(theme.BaseColor) && ColorHelper.GetContrastRatio(theme.BaseColor, LightCandidateColor) > ColorHelper.GetContrastRatio(theme.BaseColor, DarkCandidateColor) ? LightCandidateColor : DarkCandidateColor;
        }

        if (theme.AlternateColor != null)
        {
            theme.AlternateIsLight = IsColorBright(theme.AlternateColor);
        }

        if (theme.AccentColor != null)
        {
            theme.AccentIsLight = IsColorBright(theme.AccentColor);
        }
    }

    /// <summary>
    /// Used for mobile without forms. Every flag here comes from the luminosity test, whereas
    /// CalcWebDefaults sets AlternateIsLight from the brightness test. AccentColor is not examined
    /// on this path.
    /// </summary>
    private static void CalcThemeWithoutForms(StyleDefinition theme)
    {
        if (theme.BaseColor != null)
        {
            theme.BaseIsDark = ChooseFontIsLight(theme.BaseColor);
        }

        if (theme.SecondaryColor != null)
        {
            theme.SecondaryIsDark = ChooseFontIsLight(theme.SecondaryColor);
        }

        if (theme.AlternateColor != null)
        {
            theme.AlternateIsLight = ChooseFontIsLight(theme.AlternateColor);
        }

        if (theme.TextColor != null)
        {
            theme.TextIsDark = ChooseFontIsLight(theme.TextColor);
        }
    }

    /// <summary>
    /// True when the color's luminosity is below 0.7, so 0.5 gives true and 0.8 gives false. Each
    /// flag written on the forms-free path comes from this one test.
    /// </summary>
    private static bool ChooseFontIsLight(string mainColor)
    {
        return ColorHelper.GetLuminosity(mainColor) < LuminosityThreshold;
    }

    /// <summary>
    /// True when brightness is below 125; for example, 100 gives true and 200 gives false.
    /// </summary>
    private static bool IsColorBright(string mainColor)
    {
        return ColorHelper.GetBrightness(mainColor) < BrightnessThreshold;
    }

    /// <summary>
    /// Mutates themeGraph through ApplyStyleForSegment first, because the renderers read the
    /// derived fields it writes. Mobile without forms renders the full template, web renders the
    /// basic template, and new runtime renders the web template. A kind matching none of these
    /// leaves GeneratedEffectiveValue untouched.
    /// </summary>
    internal static void ApplyThemeStyleSheet(ITheme theme, StyleDefinition themeGraph, SegmentationKind segKind, bool includeForm = true)
    {
        StyleDefinition themeAux = themeGraph;
        SegmentationKind kind = segKind;
        bool includeFormAux = includeForm;

        ApplyStyleForSegment(themeAux, kind, includeFormAux);

        if (SegmentationUtil.IsMobile(segKind))
        {
            if (!includeForm)
            {
                theme.StyleSheet.GeneratedEffectiveValue = RenderFullStyleSheet(themeGraph);
                return;
            }
        }

        if (SegmentationUtil.IsWeb(segKind))
        {
            theme.StyleSheet.GeneratedEffectiveValue = RenderBasicStyleSheet(themeGraph);
            return;
        }

        if (SegmentationUtil.IsNewRuntime(segKind))
        {
            theme.StyleSheet.GeneratedEffectiveValue = RenderWebStyleSheet(themeGraph);
        }
    }

    /// <summary>
    /// Starts from the shared parameters, then adds a text-color entry. Only when no text color is
    /// set does it add alternate-color entries instead.
    /// </summary>
    internal static string RenderWebStyleSheet(StyleDefinition theme)
    {
        // The template resource must exist, because a null stream makes the StreamReader
        // constructor throw. Disposing the reader also closes the stream.
        Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(StringResources.LookupString(16084));
        Dictionary<string, object> values = SetTemplateParameters(theme);
        if (theme.TextColor != null)
        {
            values.Add(StringResources.LookupString(14626), theme.TextIsDark);
        }
        else if (theme.AlternateColor != null)
        {
            // The indexer sets the flag to true whether or not SetTemplateParameters already added
            // that key. The Add calls around it throw if their key is already present.
            values[StringResources.LookupString(14646)] = true;
            values.Add(StringResources.LookupString(14686), theme.AlternateColor);
            if (theme.AlternateIsLight)
            {
                values.Add(StringResources.LookupString(14626), true);
            }
        }
        using (var reader = new System.IO.StreamReader(stream))
        {
            return Render.StringToString(reader.ReadToEnd(), values);
        }
    }

    internal static string RenderBasicStyleSheet(StyleDefinition theme)
    {
        Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(StringResources.LookupString(14689));
        Dictionary<string, object> values = SetTemplateParameters(theme);
        using (var reader = new System.IO.StreamReader(stream))
        {
            return Render.StringToString(reader.ReadToEnd(), values);
        }
    }

    /// <summary>
    /// Builds its own dictionary rather than using SetTemplateParameters. It reads BaseIsDark and
    /// SecondaryIsDark, which only CalcThemeWithoutForms sets, and it passes no hover, RGB or
    /// contrast values.
    /// </summary>
    internal static string RenderFullStyleSheet(StyleDefinition theme)
    {
        Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(StringResources.LookupString(14759));
        Dictionary<string, object> values = new Dictionary<string, object>();

        bool hasMainColor = theme.BaseColor != null;
        values.Add(StringResources.LookupString(14835), hasMainColor);
        if (hasMainColor)
        {
            values.Add(StringResources.LookupString(14339), theme.BaseColor);
            values.Add(StringResources.LookupString(14366), theme.BaseIsDark);
        }

        bool hasSecondaryColor = theme.SecondaryColor != null;
        values.Add(StringResources.LookupString(14378), hasSecondaryColor);
        if (hasSecondaryColor)
        {
            values.Add(StringResources.LookupString(14392), theme.SecondaryColor);
            values.Add(StringResources.LookupString(14409), theme.SecondaryIsDark);
        }

        bool hasAlternateColor = theme.AlternateColor != null;
        values.Add(StringResources.LookupString(14427), hasAlternateColor);
        if (hasAlternateColor)
        {
            values.Add(StringResources.LookupString(14440), theme.AlternateColor);
        }
        // Both keys receive AlternateIsLight even when no alternate color is set. In that case the
        // flag keeps whatever value the definition already held.
        values.Add(StringResources.LookupString(14456), theme.AlternateIsLight);
        values.Add(StringResources.LookupString(14454), theme.AlternateIsLight);

        // Font entries appear only when a family is chosen. The first entry is false for
        // SystemFont and true for every other family.
        bool hasFont = theme.FontSelection != FontFamily.NotDefined;
        values.Add(StringResources.LookupString(14471), hasFont);
        if (hasFont)
        {
            values.Add(StringResources.LookupString(14495), theme.FontSelection != FontFamily.SystemFont);
            values.Add(StringResources.LookupString(14484), FontFamilyExtensions.ToDisplayName(theme.FontSelection));
            values.Add(StringResources.LookupString(14497), FontFamilyExtensions.GetFallbackFamily(theme.FontSelection));
            values.Add(StringResources.LookupString(14519), FontFamilyExtensions.GetWebFontName(theme.FontSelection));
            values.Add(StringResources.LookupString(14543), theme.UseFontVariants);
            // FontFamilyExtensions supplies names for the primary (true) and secondary (false)
            // variants, and each name is paired with the variant chosen on the definition.
            if (theme.UseFontVariants)
            {
                values.Add(StringResources.LookupString(14549), FontFamilyExtensions.GetFontVariantName(theme.FontSelection, true));
                values.Add(StringResources.LookupString(14589), theme.PrimaryFontVariant);
                values.Add(StringResources.LookupString(15131), FontFamilyExtensions.GetFontVariantName(theme.FontSelection, false));
                values.Add(StringResources.LookupString(15150), theme.SecondaryFontVariant);
                values.Add(StringResources.LookupString(15159), FontFamilyExtensions.GetFontFileName(theme.FontSelection));
            }
        }

        bool hasFontSize = theme.FontSize > 0;
        values.Add(StringResources.LookupString(15192), hasFontSize);
        if (hasFontSize)
            values.Add(StringResources.LookupString(15188), theme.FontSize);

        bool hasTextColor = theme.TextColor != null;
        values.Add(StringResources.LookupString(15203), hasTextColor);
        if (hasTextColor)
        {
            values.Add(StringResources.LookupString(15243), theme.TextIsDark);
            values.Add(StringResources.LookupString(15263), theme.TextColor);
        }

        // A font name equal to the looked-up resource string counts as null and leaves the flag
        // false.
        bool hasFontName = theme.FontName != null && theme.FontName != StringResources.LookupString(15266);
        values.Add(StringResources.LookupString(15269), hasFontName);
        if (hasFontName)
            values.Add(StringResources.LookupString(15298), theme.FontName);

        bool hasFontStack = theme.FontStack != null;
        values.Add(StringResources.LookupString(15338), hasFontStack);
        // WrapFontStack puts fixed prefix and suffix strings around the stack before it goes into
        // the template.
        if (hasFontStack)
            values.Add(StringResources.LookupString(15350), WrapFontStack(theme.FontStack));

        values.Add(StringResources.LookupString(14877), theme.IsCustomized);

        using (var reader = new System.IO.StreamReader(stream))
        {
            return Render.StringToString(reader.ReadToEnd(), values);
        }
    }

    /// <summary>
    /// Builds the values shared by the basic and web templates. Dictionary.Add throws on a repeated
    /// key, so each lookup here must return a distinct string.
    /// </summary>
    private static Dictionary<string, object> SetTemplateParameters(StyleDefinition theme)
    {
        Dictionary<string, object> values = new Dictionary<string, object>();

        bool hasMainColor = theme.BaseColor != null;
        values.Add(StringResources.LookupString(14880), hasMainColor);
        if (hasMainColor)
        {
            values.Add(StringResources.LookupString(14896), theme.BaseColor);
            // Only CalcWebDefaults fills HoverColor, RgbString and ContrastTextColor, so calling
            // this before it passes null for them.
            values.Add(StringResources.LookupString(14915), theme.HoverColor);
            values.Add(StringResources.LookupString(14942), theme.RgbString);
            values.Add(StringResources.LookupString(14958), theme.ContrastTextColor);
        }

        bool hasAlternateColor = theme.AlternateColor != null;
        values.Add(StringResources.LookupString(14948), hasAlternateColor);
        if (hasAlternateColor)
        {
            values.Add(StringResources.LookupString(14985), theme.AlternateColor);
            values.Add(StringResources.LookupString(15001), theme.AlternateIsLight);
            values.Add(StringResources.LookupString(14999), theme.AlternateIsLight);
        }

        bool hasTextColor = theme.TextColor != null;
        bool hasAccentColor = theme.AccentColor != null;
        values.Add(StringResources.LookupString(15008), hasAccentColor);
        if (hasAccentColor)
        {
            values.Add(StringResources.LookupString(15025), theme.AccentColor);
            values.Add(StringResources.LookupString(15053), theme.AccentIsLight);
        }

        // This combined flag is true when any of the base, alternate or accent colors is set.
        values.Add(StringResources.LookupString(15066), hasMainColor || hasAlternateColor || hasAccentColor);

        bool hasFont = theme.FontSelection != FontFamily.NotDefined;
        values.Add(StringResources.LookupString(15056), hasFont);
        if (hasFont)
        {
            values.Add(StringResources.LookupString(15080), theme.FontSelection != FontFamily.SystemFont);
            values.Add(StringResources.LookupString(15077), FontFamilyExtensions.ToDisplayName(theme.FontSelection));
            values.Add(StringResources.LookupString(15090), FontFamilyExtensions.GetFallbackFamily(theme.FontSelection));
            values.Add(StringResources.LookupString(13568), FontFamilyExtensions.GetWebFontName(theme.FontSelection));
            values.Add(StringResources.LookupString(13592), theme.UseFontVariants);
            if (theme.UseFontVariants)
            {
                values.Add(StringResources.LookupString(13606), FontFamilyExtensions.GetFontVariantName(theme.FontSelection, true));
                values.Add(StringResources.LookupString(13646), theme.PrimaryFontVariant);
                values.Add(StringResources.LookupString(13652), FontFamilyExtensions.GetFontVariantName(theme.FontSelection, false));
                values.Add(StringResources.LookupString(13695), theme.SecondaryFontVariant);
                values.Add(StringResources.LookupString(13696), FontFamilyExtensions.GetFontFileName(theme.FontSelection));
            }
        }

        bool hasFontSize = theme.FontSize > 0;
        values.Add(StringResources.LookupString(13737), hasFontSize);
        if (hasFontSize)
        {
            // Every size below is the base size plus a fixed offset. With FontSize 14, the first
            // group gives 14, 34, 30, 26, 24, 20, 18, 16, 14, 12 and 10.
            values.Add(StringResources.LookupString(13733), theme.FontSize);
            values.Add(StringResources.LookupString(13756), theme.FontSize + 20);
            values.Add(StringResources.LookupString(13772), theme.FontSize + 16);
            values.Add(StringResources.LookupString(13785), theme.FontSize + 12);
            values.Add(StringResources.LookupString(13782), theme.FontSize + 10);
            values.Add(StringResources.LookupString(13795), theme.FontSize + 6);
            values.Add(StringResources.LookupString(13816), theme.FontSize + 4);
            values.Add(StringResources.LookupString(13813), theme.FontSize + 2);
            values.Add(StringResources.LookupString(13314), theme.FontSize);
            values.Add(StringResources.LookupString(13341), theme.FontSize - 2);
            values.Add(StringResources.LookupString(13355), theme.FontSize - 4);
            // A second group runs from +18 down to +1, and a third from +16 down to +2, followed
            // by the base size again.
            values.Add(StringResources.LookupString(13344), theme.FontSize + 18);
            values.Add(StringResources.LookupString(13386), theme.FontSize + 14);
            values.Add(StringResources.LookupString(13401), theme.FontSize + 10);
            values.Add(StringResources.LookupString(13416), theme.FontSize + 8);
            values.Add(StringResources.LookupString(13439), theme.FontSize + 5);
            values.Add(StringResources.LookupString(13454), theme.FontSize + 3);
            values.Add(StringResources.LookupString(13469), theme.FontSize + 1);
            values.Add(StringResources.LookupString(13484), theme.FontSize + 16);
            values.Add(StringResources.LookupString(13495), theme.FontSize + 12);
            values.Add(StringResources.LookupString(13511), theme.FontSize + 8);
            values.Add(StringResources.LookupString(13527), theme.FontSize + 6);
            values.Add(StringResources.LookupString(13543), theme.FontSize + 4);
            values.Add(StringResources.LookupString(13559), theme.FontSize + 2);
            values.Add(StringResources.LookupString(14087), theme.FontSize);
        }

        bool hasShadowSize = theme.ShadowSize > 0;
        values.Add(StringResources.LookupString(14103), hasShadowSize);
        if (hasShadowSize)
        {
            values.Add(StringResources.LookupString(14113), theme.ShadowSize);
        }
        // True when any of the alternate, text or accent colors is set or the shadow size is
        // positive. The base color plays no part in this flag.
        values.Add(StringResources.LookupString(14142), hasAlternateColor || hasTextColor || hasAccentColor || hasShadowSize);

        bool hasSpacing = theme.SpacingLevel != Spacing.NotDefined;
        values.Add(StringResources.LookupString(14159), hasSpacing);
        if (hasSpacing)
        {
            double spacingBase = SpacingHelper.GetSpacingValue(theme.SpacingLevel);
            values.Add(StringResources.LookupString(14148), theme.SpacingLevel);
            // True for Smaller and Larger, false for Normal.
            values.Add(StringResources.LookupString(14172), CollectionsExtensions.IsOneOf(theme.SpacingLevel, new[] { Spacing.Smaller, Spacing.Larger }));
            // For Smaller the half step is fixed at 3.0; otherwise it is half the base. With a
            // base of 8 at Normal, this gives a half step of 4 and one to six steps of 8, 16, 24,
            // 32, 40 and 48.
            values.Add(StringResources.LookupString(14177), theme.SpacingLevel == Spacing.Smaller ? 3.0 : spacingBase / 2);
            values.Add(StringResources.LookupString(14207), spacingBase);
            values.Add(StringResources.LookupString(14198), spacingBase * 2);
            values.Add(StringResources.LookupString(14210), spacingBase * 3);
            values.Add(StringResources.LookupString(14233), spacingBase * 4);
            values.Add(StringResources.LookupString(14224), spacingBase * 5);
            values.Add(StringResources.LookupString(14254), spacingBase * 6);
            // Joins a resource prefix with a suffix picked by level: one resource string for
            // Smaller, another for Larger, and nothing for Normal.
            values.Add(StringResources.LookupString(14267), StringResources.LookupString(14260) + (theme.SpacingLevel == Spacing.Smaller ? StringResources.LookupString(14298) : theme.SpacingLevel == Spacing.Larger ? StringResources.LookupString(14281) : ""));
        }

        bool hasBorderStyle = theme.BorderKind != Border.NotDefined;
        values.Add(StringResources.LookupString(14313), hasBorderStyle);
        if (hasBorderStyle)
        {
            // The enum name in lower case, so Rounded becomes rounded.
            values.Add(StringResources.LookupString(14311), theme.BorderKind.ToString().ToLower());
            // True for None and Soft, false for Rounded.
            values.Add(StringResources.LookupString(14322), CollectionsExtensions.IsOneOf(theme.BorderKind, new[] { Border.None, Border.Soft }));
            values.Add(StringResources.LookupString(13825), theme.BorderKind == Border.None);
            values.Add(StringResources.LookupString(13854), theme.BorderKind == Border.Rounded);
        }

        values.Add(StringResources.LookupString(13864), hasTextColor);
        if (hasTextColor)
            values.Add(StringResources.LookupString(13872), theme.TextColor);

        bool hasFontName = theme.FontName != null && theme.FontName != StringResources.LookupString(13915);
        values.Add(StringResources.LookupString(13918), hasFontName);
        if (hasFontName)
            values.Add(StringResources.LookupString(13947), theme.FontName);

        // Excludes the same resource string as the font-name check above.
        bool hasFontStack = theme.FontStack != null && theme.FontStack != StringResources.LookupString(13915);
        values.Add(StringResources.LookupString(13955), hasFontStack);
        if (hasFontStack)
            values.Add(StringResources.LookupString(13999), WrapFontStack(theme.FontStack));

        values.Add(StringResources.LookupString(14006), theme.IsEnabled);

        return values;
    }

    /// <summary>
    /// Puts fixed prefix and suffix strings from the resource table around the stack. Both callers
    /// test for null first, so the stack passed in is never null.
    /// </summary>
    private static string WrapFontStack(string fontStack)
    {
        return StringResources.LookupString(14028) + fontStack + StringResources.LookupString(14022);
    }
}
