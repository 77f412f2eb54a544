/*
 * Works out which colors a theme uses, suggests a short palette from them, and tells whether a
 * theme's CSS differs from the built-in defaults. Colors come first from the theme's stored style
 * values; primary hover and lightest shades are then derived by scaling the primary color's
 * channels, and any colors still missing are read from CSS variables in the theme's stylesheet and
 * its base themes. Default text colors fill out the result. Placeholder tables that map CSS
 * variable names to reference values are kept in static fields shared by all instances and rebuilt
 * when the segmentation kind or the legacy-mobile status changes. Per-instance caches are
 * refreshed whenever the stylesheet's generation number moves.
 */
using ServiceStudio.Framework.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.PluginAPI.Model;
using Avalonia.Platform;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter {
    /// <summary>
    /// Each instance is bound to one theme and segmentation kind, but the placeholder tables it
    /// builds are static, so instances with different settings invalidate each other's tables.
    /// </summary>
    public class ThemeUtils {
        // Colors used for Theme parsing and generating suggestions

        // Primary hover color is calculated by Primary color luminosity variation
        protected const double PrimaryHoverLuminosityVariation = -0.25;
        // Primary lighter color is calculated by Primary color luminosity variation
        protected const double PrimaryLightestLuminosityVariation = 0.40000000000000002;

        // Reflects the eSpaceType for the theme
        private readonly SegmentationKind eSpaceType;

        // Theme being updated
        private readonly ServiceStudio.Model.Interfaces.ITheme theme;

        //Defaults to assure the minimum standards are met

        // Text or Icon on top of Background colored widget/button
        private const string LightGray = "#f3f6f8";
        // Text or Icon on top of Primary colored widget/button
        private const string DarkGray = "#444444";
        // Text or Icon on top of Secondary colored widget/button
        private const string White = "#ffffff";
        // Text or Icon on top of Background like paragraph
        private const string Black = "#222222";


        /// <summary>
        /// Upper limit on how many colors GetColorSuggestions returns.
        /// </summary>
        internal const int MaxColorsToShow = 6;

        /// <summary>
        /// Maps a CSS variable prefix such as "--primary: " to the reference values searched for in
        /// the CSS. An empty key means the values are searched for as plain substrings of the whole
        /// CSS.
        /// </summary>
        private static Dictionary<string, IEnumerable<string>> colorCSVPlaceholderDependentDictionary;
        private static Dictionary<string, IEnumerable<string>> typographyCSVPlaceholderDependentDictionary;
        private static Dictionary<string, IEnumerable<string>> structureCSVPlaceholderDependentDictionary;
        private static Dictionary<string, IEnumerable<string>> logoCSVPlaceholderDependentDictionary;

        //Map containing the modifications to the colors (Taken by the value of ColorTag)
        private static Dictionary<string, Dictionary<ColorTag, string>> tagColorDependentDictionary;

        /// <summary>
        /// Segmentation kind the static tables were last built for; null until the first build,
        /// which forces a full rebuild on that first call.
        /// </summary>
        private static SegmentationKind? lastGeneratedPlaceholders = null;

        //Set of colors to include scanning in a specific order
        private readonly ColorTag[] orderedWebCSVarList = new ColorTag[] {
            ColorTag.LightGray,
            ColorTag.White,
            ColorTag.Black,
            ColorTag.DarkGray,
        };

        //Set of colors to include scanning in a specific order
        private readonly ColorTag[] orderedColorClassList = new ColorTag[] {
            ColorTag.Primary,
            ColorTag.PrimaryHover,
            ColorTag.PrimaryLightest,
            ColorTag.Secondary,
            ColorTag.Background,
        };

        //Set of colors to include scanning in a specific order for custom mobile themes
        private readonly ColorTag[] orderedMobileColorClassList = new ColorTag[] {
            ColorTag.Primary,
            ColorTag.PrimaryHover,
            ColorTag.PrimaryLightest,
            ColorTag.Background,
            ColorTag.Header,
        };


        /// <summary>
        /// Built-in text colors, created once per instance and appended after the parsed theme
        /// colors.
        /// </summary>
        private Dictionary<ColorTag, string> defaultColors;
        /// <summary>
        /// Combined theme and default colors, reused until the stylesheet generation changes.
        /// </summary>
        private Dictionary<ColorTag, string> cachedThemeColors;
        /// <summary>
        /// Last computed suggestions. GetThemeColors clears this so that it is rebuilt from fresh
        /// colors.
        /// </summary>
        private SortedDictionary<ColorTag, string> colorSuggestions;
        /// <summary>
        /// Stylesheet generation seen last; starts at 0, so the first check returns true unless the
        /// stylesheet's generation is also 0.
        /// </summary>
        private long styleSheetGeneration;

        /// <summary>
        /// Static and shared by all instances; it is reset only when InvalidatePlaceholderMapping
        /// runs, and the choice of which tables get built depends on it.
        /// </summary>
        protected static bool IsMobileLegacy { get; set; }

        public ThemeUtils(ServiceStudio.Model.Interfaces.ITheme theme, SegmentationKind eSpaceType)
        {
            this.eSpaceType = eSpaceType;
            this.theme = theme;
        }

        /// <summary>
        /// Recomputes only when the stylesheet generation changed or nothing is cached yet. The
        /// order matters: stored style values come first, Fallback derives hover and lightest from
        /// Primary, and ParseStyleSheet fills only the tags still missing. For example, a stored
        /// Primary of "#44c4c6" yields PrimaryHover "#339394" before any CSS is read.
        /// </summary>
        public Dictionary<ColorTag, string> GetThemeColors()
        {
            if (CheckAndUpdateStyleSheetGeneration() || cachedThemeColors == null)
            {
                colorSuggestions = null;
                var themeStyleColors = ParseThemeStyles();
                Fallback(themeStyleColors);
                ParseStyleSheet(themeStyleColors);
                // The default keys (LightGray, White, Black, DarkGray) are not among the tags the
                // steps above produce, which ToDictionary needs because it throws on duplicate
                // keys.
                if (defaultColors == null)
                {
                    defaultColors = GetDefaultColors();
                }
                cachedThemeColors = themeStyleColors.Concat(defaultColors)
                    .ToDictionary(kv => kv.Key, kv => kv.Value);
            }

            return cachedThemeColors;
        }

        /// <summary>
        /// When the generation moved, the check here has already stored the new generation, so the
        /// inner GetThemeColors call would see no change; clearing cachedThemeColors first forces
        /// it to recompute.
        /// </summary>
        public IEnumerable<string> GetColorSuggestions()
        {
            if (CheckAndUpdateStyleSheetGeneration() || colorSuggestions == null)
            {
                cachedThemeColors = null;
                var themeColors = GetThemeColors();
                colorSuggestions = GenerateColorsToSowDictionary(themeColors);
            }
            return colorSuggestions.Values;
        }

        /// <summary>
        /// True only when the generation differs, and in that case it also stores the new one. The
        /// assignment evaluates to the new value, which then equals the field, so the second
        /// operand is always true and only performs the update.
        /// </summary>
        private bool CheckAndUpdateStyleSheetGeneration()
            => (styleSheetGeneration != theme.StyleSheet.Generation) && (styleSheetGeneration = theme.StyleSheet.Generation) == styleSheetGeneration;

        /// <summary>
        /// Tables must be up to date before they are read. The second Fallback call recomputes
        /// hover and lightest from a Primary that the CSS may have supplied.
        /// </summary>
        private void ParseStyleSheet(IDictionary<ColorTag, string> placeholders)
        {
            GenerateAllPlaceholders();
            ParseTagSetWithPlaceholders(tagColorDependentDictionary, placeholders);
            Fallback(placeholders);
        }

        /// <summary>
        /// A tag is filled from the CSS only if it was missing before this call; the key snapshot
        /// keeps values set earlier from being replaced. Each stylesheet is searched in the order
        /// GetAllStyleSheets returns, and the first non-empty match wins, so the theme's own CSS
        /// takes priority over its base themes. A match is kept only when it is exactly seven
        /// characters long, as in "#rrggbb".
        /// </summary>
        private void ParseTagSetWithPlaceholders(Dictionary<string, Dictionary<ColorTag, string>> tagDictionary, IDictionary<ColorTag, string> placeholderMap)
        {
            ColorTag[] placeholderKeys = placeholderMap.Keys.ToArray();

            var styleSheets = GetAllStyleSheets();

            foreach (var tagGroup in tagDictionary)
            {
                foreach (var option in tagGroup.Value)
                {
                    if (OnlyAffects(placeholderKeys, option.Key))
                    {
                        var modifiedFont = GetVarInGroups(tagGroup.Key, option.Value, styleSheets.Where(style => !style.EffectiveValue.IsNullOrEmpty()).Select(style => style.EffectiveValue).ToList());
                        if (!StringUtils.IsEmpty(modifiedFont) && modifiedFont.Length == 7)
                        {
                            placeholderMap.Add(option.Key, modifiedFont);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites PrimaryHover and PrimaryLightest whenever Primary is present, so derived
        /// shades replace any value already stored for them. Nothing happens without a Primary.
        /// </summary>
        private void Fallback(IDictionary<ColorTag, string> placeholderMap)
        {
            string primaryColor;
            if (placeholderMap.TryGetValue(ColorTag.Primary, out primaryColor))
            {
                string primaryHoverColor = DarkenColor(primaryColor);
                UpdateValueIfValid(placeholderMap, ColorTag.PrimaryHover, primaryHoverColor);

                string primaryLightestColor = LightenColor(primaryColor);
                UpdateValueIfValid(placeholderMap, ColorTag.PrimaryLightest, primaryLightestColor);
            }
        }

        internal Dictionary<ColorTag, string> GetDefaultColors()
        {
            return new Dictionary<ColorTag, string>{
                { ColorTag.LightGray, LightGray },
                { ColorTag.White, White },
                { ColorTag.Black, Black },
                { ColorTag.DarkGray, DarkGray }
            };
        }

        // Only adds stylesheet variables value when it is valid, meaning it has a value of 7 characters
        private void UpdateValueIfValid(IDictionary<ColorTag, string> cssColorsDictionary, ColorTag key, string value)
        {
            // AdjustHexLuminosity returns either an empty string or "#" plus six hex digits, so
            // this length check drops the empty results.
            if (value.Length == 7)
            {
                cssColorsDictionary[key] = value;
            }
        }

        /// <summary>
        /// Collects the effective CSS of the affected non-empty stylesheets, then adds either the
        /// user's part of a generated stylesheet or the stylesheet's own non-empty effective value.
        /// Returns false when there is no CSS at all.
        /// </summary>
        public bool UserHasOverridenThemeStyles()
        {
            var situledStyleSheets = theme.GetAffectedNonEmptyStyleSheets().Select(x => x.EffectiveValue).ToList();
            if (theme.StyleSheet.IsGeneratedEffectiveValueInUse())
            {
                situledStyleSheets.Add(theme.StyleSheet.UserEffectiveValue);
            }
            else if (theme.StyleSheet?.EffectiveValue != null && !StringUtils.IsEmpty(theme.StyleSheet.EffectiveValue))
            {
                situledStyleSheets.Add(theme.StyleSheet.EffectiveValue);
            }

            return !situledStyleSheets.IsNullOrEmpty() && StyleSheetContainsChangedValue(situledStyleSheets);
        }

        // Verifies if any of the expressions in this stylesheet has changed from the default
        private bool StyleSheetContainsChangedValue(List<string> styleSheetExpressionList)
        {
            // Brings the static tables up to date, which also sets IsMobileLegacy, before the
            // checks below read it.
            GenerateAllPlaceholders();

            foreach (var css in styleSheetExpressionList)
            {
                // Stops at the first stylesheet with any match. The structure table is not built
                // in legacy mobile mode and would be null there, so it is skipped.
                if (FindChangedExpression(css, colorCSVPlaceholderDependentDictionary)
                        || FindChangedExpression(css, typographyCSVPlaceholderDependentDictionary)
                        || (!IsMobileLegacy && FindChangedExpression(css, structureCSVPlaceholderDependentDictionary))
                        || FindChangedExpression(css, logoCSVPlaceholderDependentDictionary))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds only the tables that are missing. Invalidation has to come first because it
        /// recomputes IsMobileLegacy, and every generator below branches on that flag.
        /// </summary>
        private void GenerateAllPlaceholders()
        {
            if (!ArePlaceholdersUpToDate())
            {
                InvalidatePlaceholderMapping();
            }

            // The tag table must exist before the color CSV table, which is built from its values.
            if (tagColorDependentDictionary == null)
            {
                GenerateColorPlaceholders();
            }

            if (colorCSVPlaceholderDependentDictionary == null)
            {
                colorCSVPlaceholderDependentDictionary = new Dictionary<string, IEnumerable<string>>();
                foreach (var tagGroup in tagColorDependentDictionary)
                {
                    var tagColors = tagGroup.Value.Values.ToArray();
                    colorCSVPlaceholderDependentDictionary.Add(tagGroup.Key, tagColors);
                }

                // In legacy mode the tag table already is the mobile placeholder set, so adding
                // those keys again would throw on duplicates.
                if (!IsMobileLegacy)
                {
                    foreach (var tagGroup in GetMobileColorPlaceholders())
                    {
                        var tagColors = tagGroup.Value.Values.ToArray();
                        colorCSVPlaceholderDependentDictionary.Add(tagGroup.Key, tagColors);
                    }
                }

                AddExtraDefaultWebStyleSheetPlaceholders(colorCSVPlaceholderDependentDictionary);
            }

            if (typographyCSVPlaceholderDependentDictionary == null)
            {
                GenerateTypographyPlaceholders();
            }

            if (!IsMobileLegacy && structureCSVPlaceholderDependentDictionary == null)
            {
                GenerateStructurePlaceholders();
            }

            if (logoCSVPlaceholderDependentDictionary == null || logoCSVPlaceholderDependentDictionary.IsNullOrEmpty())
            {
                GenerateLoginBackgroundPlaceholders();
            }

            // Recorded last, so a later call with the same segmentation and legacy status skips
            // invalidation.
            lastGeneratedPlaceholders = eSpaceType;
        }

        /// <summary>
        /// Up to date only after a previous build for the same segmentation kind, and only if this
        /// theme's legacy-mobile status matches the shared flag.
        /// </summary>
        private bool ArePlaceholdersUpToDate()
        {
            if (lastGeneratedPlaceholders.HasValue)
            {
                var oldIsMobile = IsMobileLegacy;
                if (eSpaceType == lastGeneratedPlaceholders && (oldIsMobile == CheckIsMobileLegacyTheme(eSpaceType, theme)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Clears every shared table and recomputes the shared legacy flag for this instance's
        /// theme and segmentation.
        /// </summary>
        private void InvalidatePlaceholderMapping()
        {
            tagColorDependentDictionary = null;
            colorCSVPlaceholderDependentDictionary = null;
            typographyCSVPlaceholderDependentDictionary = null;
            structureCSVPlaceholderDependentDictionary = null;
            logoCSVPlaceholderDependentDictionary = null;
            IsMobileLegacy = CheckIsMobileLegacyTheme(eSpaceType, theme);
        }

        /// <summary>
        /// True when the tag is not among the given keys, or when there are no keys.
        /// </summary>
        private bool OnlyAffects(ColorTag[] input, ColorTag varToCheck) => input == null || !input.Contains(varToCheck);

        /// <summary>
        /// A non-empty key counts as changed when the CSS variable lookup for that key and
        /// reference value returns anything.
        /// </summary>
        private bool FindChangedExpression(string css, Dictionary<string, IEnumerable<string>> replacementParameters)
        {
            foreach (var placeholder in replacementParameters)
            {
                foreach (var category in placeholder.Value)
                {
                    // An empty key means a plain substring search of the whole CSS for the value.
                    // Each value under that key is tested in turn.
                    if (StringUtils.IsEmpty(placeholder.Key))
                    {
                        if (ComputeChangedExpression(css, category))
                        {
                            return true;
                        }
                    }
                    else if (!GetVarInGroups(placeholder.Key, category, new string[] { css }).IsNullOrEmpty())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        // Retrieves the base value for a specific CSS Variable expression
        private string GetVarInGroups(string varName, string reference, IEnumerable<string> cssCode)
        {
            // Returns the value from the first CSS text that yields a non-empty result, or an
            // empty string when none does.
            foreach (var code in cssCode)
            {
                string value = CssVariables.GetCssVariableValue(code, varName, reference);
                if (!StringUtils.IsEmpty(value))
                {
                    return value;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Ordinal substring test; an empty search value always counts as found.
        /// </summary>
        private bool ComputeChangedExpression(string cssExpression, string isDefault)
        {
            if (cssExpression.Contains(isDefault))
            {
                return true;
            }
            return false;
        }

        private void AddExtraDefaultWebStyleSheetPlaceholders(Dictionary<string, IEnumerable<string>> placeholdersDictionary)
        {
            // Always added, so every color table also checks the light gray reference under
            // "--lightgray: ".
            placeholdersDictionary.Add("--lightgray: ", new string[] { "#f3f6f8" });

            if (BridaNia.MetaModel.Enumerations.SegmentationUtil.IsWeb(eSpaceType))
            {
                placeholdersDictionary.Add("--light-button-background-color: ", new string[] { "#f3f6f8" });
            }
        }

        /// <summary>
        /// Each of the five typography variables is checked against a single looked-up default
        /// value. Outside legacy mode, a font-family list is added and the method returns early.
        /// Legacy mode instead adds "16px" to three variables, merging it into any list already
        /// stored under the same key.
        /// </summary>
        public void GenerateTypographyPlaceholders()
        {
            typographyCSVPlaceholderDependentDictionary = new Dictionary<string, IEnumerable<string>>();

            string[] typographyVariables = new string[]
            {
                "--typescale-platform: ",
                "--os-font-size: ",
                "--typescale-step-dependent-modulo: ",
                "--ui-icons-font-modifier: ",
                "--ui-icons-size-modifier: "
            };
            string defaultTypographyValue = StringResources.LookupString(87880);

            foreach (var typographyVariable in typographyVariables)
            {
                typographyCSVPlaceholderDependentDictionary.Add(typographyVariable, new string[] { defaultTypographyValue });
            }

            if (!IsMobileLegacy)
            {
                typographyCSVPlaceholderDependentDictionary.Add(
                    "--os-font-family: ",
                    new string[]
                    {
                        "Roboto",
                        "Lato",
                        "Heebo",
                        "Verdana",
                        "Helvetica",
                        "sans-serif",
                        "Arial",
                        "serif",
                        "monospace"
                    }
                );
                return;
            }

            string[] legacyTypographyVariables = new string[]
            {
                "--typescale-platform: ",
                "--text-base-font-size-mobile: ",
                StringResources.LookupString(87901)
            };

            foreach (var typographyVariable in legacyTypographyVariables)
            {
                IEnumerable<string> existingValues;
                // "--typescale-platform: " is already present from the first loop, and the
                // looked-up name might be too, so existing values are merged with Union instead of
                // added, which would throw on the duplicate key.
                if (typographyCSVPlaceholderDependentDictionary.TryGetValue(typographyVariable, out existingValues))
                {
                    typographyCSVPlaceholderDependentDictionary[typographyVariable] = existingValues.Union(new string[] { "16px" });
                }
                else
                {
                    typographyCSVPlaceholderDependentDictionary.Add(typographyVariable, new string[] { "16px" });
                }
            }
        }

        /// <summary>
        /// The empty key makes "12" and "4" plain substring checks over the whole CSS. The list
        /// assembled below becomes the set of reference values for the tile-width variable.
        /// </summary>
        public void GenerateStructurePlaceholders()
        {
            structureCSVPlaceholderDependentDictionary = new Dictionary<string, IEnumerable<string>>();

            List<string> structureCSVList = new List<string>();

            structureCSVPlaceholderDependentDictionary.Add("", new string[] { "12", "4" });

            structureCSVList.AddRange(new string[]
                {
                    StringResources.LookupString(87557),
                    StringResources.LookupString(87557),
                    StringResources.LookupString(87570),
                    StringResources.LookupString(87592),
                    StringResources.LookupString(87611),
                    "12",
                    StringResources.LookupString(87601),
                    "4"
                }
            );
            structureCSVList.Add(StringResources.LookupString(87630));
            structureCSVList.AddRange(new string[]
                {
                    StringResources.LookupString(87640),
                    StringResources.LookupString(87651),
                    StringResources.LookupString(87670)
                }
            );
            structureCSVList.AddRange(new string[]
                {
                    StringResources.LookupString(87710),
                    StringResources.LookupString(87720)
                }
            );

            structureCSVPlaceholderDependentDictionary.Add("--layout-dependent-tile-width-columns-per-row: ", structureCSVList);
        }

        /// <summary>
        /// Replaces the login background table; both variables are checked against the white and
        /// light gray values.
        /// </summary>
        public void GenerateLoginBackgroundPlaceholders()
        {
            var dict = new Dictionary<string, IEnumerable<string>>();
            dict.Add("--login-background-color: ", new string[] { "#ffffff", "#f3f6f8" });
            dict.Add(
                "--fa-login_background-color: ",
                new string[] { "#ffffff", "#f3f6f8" });

            logoCSVPlaceholderDependentDictionary = dict;
        }

        /// <summary>
        /// Returns a new dictionary each call, so callers that store it never share the instance.
        /// Each header or background variable maps one tag to the reference value "inherit".
        /// </summary>
        private Dictionary<string, Dictionary<ColorTag, string>> GetMobileColorPlaceholders()
        {
            return new Dictionary<string, Dictionary<ColorTag, string>>
            {
                {
                    "--layout-header-color: ",
                    new Dictionary<ColorTag, string>
                    {
                        { ColorTag.Primary, "inherit" }
                    }
                },
                {
                    "--layout-header-background-color: ",
                    new Dictionary<ColorTag, string>
                    {
                        { ColorTag.Secondary, "inherit" }
                    }
                },
                {
                    "--layout-main-background-color: ",
                    new Dictionary<ColorTag, string>
                    {
                        { ColorTag.Background, "inherit" }
                    }
                }
            };
        }

        /// <summary>
        /// Legacy mobile themes use only the three layout variables. Other themes map six tags to
        /// distinct reference values under "--primary: ", and ParseTagSetWithPlaceholders passes
        /// each one to the CSS variable lookup.
        /// </summary>
        public void GenerateColorPlaceholders()
        {
            if (IsMobileLegacy)
            {
                tagColorDependentDictionary = GetMobileColorPlaceholders();
                return;
            }

            tagColorDependentDictionary = new Dictionary<string, Dictionary<ColorTag, string>>
            {
                {
                    "--primary: ",
                    new Dictionary<ColorTag, string>
                    {
                        { ColorTag.Primary, "#000001" },
                        { ColorTag.PrimaryHover, "#000002" },
                        { ColorTag.PrimaryLightest, "#000003" },
                        { ColorTag.Background, "#000004" },
                        { ColorTag.Header, "#000005" },
                        { ColorTag.LoginBackgroundColor, "#000006" }
                    }
                }
            };
        }

        // Regex pattern to extract the hex color value from a string that may have a prefix (e.g. "11px ")
        private static readonly Regex ColorRegex = new Regex("#[a-fA-F0-9]+", RegexOptions.Compiled);

        /// <summary>
        /// Scales each red, green and blue channel by (1 + lightenDifference) and clamps the result
        /// to 0..255. For example, with "#44c4c6" and -0.25, 68 becomes 51, 196 becomes 147, and
        /// 198 becomes 148.5, which Math.Round's to-even rounding turns into 148, giving "#339394".
        /// Returns an empty string for null, empty or no-hex input.
        /// </summary>
        internal static string AdjustHexLuminosity(string colorCode, double lightenDifference)
        {
            if (colorCode.IsNullOrEmpty())
            {
                return string.Empty;
            }

            // Extract just the hex color (e.g. "#44c4c6") in case there is a chance the colorCode has some preffix (e.g. "11px #44c4c6")
            var colorMatch = ColorRegex.Match(colorCode);
            colorCode = colorMatch.Value;

            if (StringUtils.IsEmpty(colorCode))
            {
                return string.Empty;
            }

            colorCode = colorCode.Replace("#", "");
            string transformedColor = "#";
            // Fewer than three hex digits cannot form a color.
            if (colorCode.Length < 3)
            {
                return string.Empty;
            }
            // pad the color if not full length
            if (colorCode.Length < 6)
            {
                string val = colorCode[0].ToString();
                string val2 = colorCode[1].ToString();
                string val3 = colorCode[2].ToString();
                colorCode = val + val + val2 + val2 + val3 + val3;
            }
            for (int i = 0; i < 3; ++i)
            {
                string value = colorCode.Substring(i * 2, 2);
                int decimalValue = Convert.ToInt32(value, 16);
                // control exceptions cases for lighten/darken
                int automaticLighten;
                // Zero channels darken to 25 and full channels lighten to 230 rather than staying
                // fixed. A zero channel that is lightened counts as 1, which with 0.4 gives 1.4
                // and rounds back to 1.
                if (decimalValue == 0 && lightenDifference < 0)
                    automaticLighten = 25;
                else if (decimalValue == 255 && lightenDifference > 0)
                    automaticLighten = 230;
                else
                {
                    if (decimalValue == 0 && lightenDifference > 0)
                        decimalValue = 1;
                    automaticLighten = Convert.ToInt32(Math.Round(Math.Min(Math.Max(0d, decimalValue + decimalValue * lightenDifference), 255d)));
                }
                // "X" formats in uppercase without padding; prefixing "00" and keeping the last
                // two characters pads, so "5" becomes "05".
                value = automaticLighten.ToString("X");
                transformedColor += ("00" + value).Substring(value.Length);
            }

            // Darken uses same letters for both ways
            if (colorCode == colorCode.ToLower())
            {
                return transformedColor.ToLower();
            }
            return transformedColor;
        }

        /// <summary>
        /// The theme's own stylesheet comes first, then each base theme's stylesheet in order up
        /// the chain. Visited keys stop the walk if a base theme repeats, so a cycle cannot loop
        /// forever.
        /// </summary>
        private IEnumerable<AbstractStyleSheet> GetAllStyleSheets()
        {
            var styleSheets = new List<AbstractStyleSheet>();
            styleSheets.Add(theme.StyleSheet);

            var baseTheme = GetTheme(theme.StyleSheet)?.BaseTheme;
            var usedBaseThemesKeys = new List<string>();
            while (baseTheme != null && !usedBaseThemesKeys.Contains(baseTheme.Key))
            {
                usedBaseThemesKeys.Add(baseTheme.Key);
                if (baseTheme.StyleSheet != null)
                {
                    styleSheets.Add(baseTheme.StyleSheet);
                }

                baseTheme = baseTheme.BaseTheme;
            }

            return styleSheets;
        }

        /// <summary>
        /// A stylesheet is replaced by its parent first. If that object is a theme, it is returned;
        /// otherwise the walk goes up the parents to the first web flow and returns the theme it
        /// uses, or null when there is none. Only the starting object is checked for being a theme.
        /// </summary>
        public static ITheme GetTheme(AbstractObject obj)
        {
            if (obj is AbstractStyleSheet)
            {
                obj = obj.GetParent();
            }

            if (obj is ITheme baseTheme)
            {
                return baseTheme;
            }

            while (obj != null)
            {
                if (obj is IWebFlow iWebFlow)
                {
                    return iWebFlow.GetThemeBeingUsed();
                }

                obj = obj.GetParent();
            }

            return null;
        }

        /// <summary>
        /// Multiplies each channel by 0.75.
        /// </summary>
        private string DarkenColor(string colorCode) => AdjustHexLuminosity(colorCode, PrimaryHoverLuminosityVariation);

        /// <summary>
        /// Multiplies each channel by 1.4, clamped at 255.
        /// </summary>
        private string LightenColor(string colorCode) => AdjustHexLuminosity(colorCode, PrimaryLightestLuminosityVariation);

        private static readonly ObjectKey MobileGlobalKey = BridaNia.RuntimeCommon.Constants.SilkMobile;

        // This method not only checks if spaceType is Mobile!!!
        private static bool CheckIsMobileLegacyTheme(SegmentationKind spaceType, ITheme theme)
            => BridaNia.MetaModel.Enumerations.SegmentationUtil.IsMobile(spaceType) && !InheritsDefaultTheme(theme);

        /// <summary>
        /// Only top-level reference elements can qualify, and then only when their enclosing
        /// reference has one of the two built-in keys.
        /// </summary>
        internal static bool IsBuiltInTheme(ITheme theme)
        {
            if (theme is ITopLevelReferenceElement)
            {
                var referenceKey = theme.AsAbstractObject.FindParent<Reference>().ReferenceKey;
                if (referenceKey == Constants.SilkMobile || referenceKey == Constants.OSWebPatterns)
                {
                    return true;
                }
            }
            return false;
        }

        //This is needed because themes can extend from other custom themes
        private static bool TryGetLegacyBaseTheme(ITheme theme, out ITheme baseTheme)
        {
            baseTheme = null;
            if (theme == null)
            {
                return false;
            }

            if (IsBuiltInTheme(theme))
            {
                return false;
            }

            var currentTheme = theme.BaseTheme;
            var baseThemes = new List<string>();
            while (currentTheme != null && !baseThemes.Contains(currentTheme.Key))
            {
                baseThemes.Add(currentTheme.Key);
                if (IsBuiltInTheme(currentTheme))
                {
                    baseTheme = currentTheme;
                    return true;
                }

                currentTheme = currentTheme.BaseTheme;
            }

            return false;
        }

        //This is needed because themes can extend from other custom themes
        internal static bool HasBuiltInBaseTheme(ITheme theme)
        {
            ITheme baseTheme;
            return TryGetLegacyBaseTheme(theme, out baseTheme);
        }

        //Checks if the theme is extended from ME by verifying if the reference is the last
        internal static bool InheritsDefaultTheme(ITheme theme)
        {
            ITheme baseTheme;
            if (!TryGetLegacyBaseTheme(theme, out baseTheme))
            {
                return false;
            }
            // The nearest built-in ancestor must have the mobile key; a theme whose nearest
            // built-in ancestor is the other built-in theme returns false.
            return baseTheme.AsAbstractObject().GetGlobalObjectKey().Key == MobileGlobalKey;
        }

        /// <summary>
        /// Colors that share a value keep only the first pair the dictionary enumerates. Take then
        /// runs over a SortedDictionary, so the six kept are those with the smallest ColorTag
        /// values, whatever order the tag lists give.
        /// </summary>
        private SortedDictionary<ColorTag, string> GenerateColorsToSowDictionary(IDictionary<ColorTag, string> colors)
        {
            var groupedColors = colors.GroupBy(kv => kv.Value).Select(kv => kv.First()).ToDictionary(kv => kv.Key, kv => kv.Value);

            var colorsToShow = GetCarefullyManagedTags(groupedColors).Take(MaxColorsToShow);
            return new SortedDictionary<ColorTag, string>(colorsToShow.ToDictionary());
        }

        private SortedDictionary<ColorTag, string> GetCarefullyManagedTags(IDictionary<ColorTag, string> valuesDictionary)
        {
            // Legacy themes draw from the list that includes Secondary; other themes draw from the
            // list with Header instead. Both lists also include the four default text colors.
            if (IsMobileLegacy)
            {
                return GetManagedColorTagsSafely(orderedColorClassList.Concat(orderedWebCSVarList).ToArray(), valuesDictionary);
            }

            return GetManagedColorTagsSafely(orderedMobileColorClassList.Concat(orderedWebCSVarList).ToArray(), valuesDictionary);
        }

        /// <summary>
        /// Tags without a value are skipped. The combined arrays hold no duplicate tag, which Add
        /// on the sorted dictionary needs.
        /// </summary>
        private SortedDictionary<ColorTag, string> GetManagedColorTagsSafely(ColorTag[] colorTags, IDictionary<ColorTag, string> valuesDictionary)
        {
            SortedDictionary<ColorTag, string> outDictionary = new SortedDictionary<ColorTag, string>();

            foreach (ColorTag color in colorTags)
            {
                string tryOut;
                var canAccess = valuesDictionary.TryGetValue(color, out tryOut);
                if (canAccess)
                {
                    outDictionary.Add(color, tryOut);
                }
            }

            return outDictionary;
        }

        /// <summary>
        /// Reads one entry per color property through FirstIfSingleOrDefault and keeps only those
        /// with a non-empty value. Values are stored as given, with no length check, and are placed
        /// ahead of anything parsed from the CSS.
        /// </summary>
        private Dictionary<ColorTag, string> ParseThemeStyles()
        {
            var primaryColors = theme.ThemeStyleValues.Where(prop => prop.PropertyName == ThemeProperty.PrimaryColor.ToString()).FirstIfSingleOrDefault();
            var secondaryColors = theme.ThemeStyleValues.Where(prop => prop.PropertyName == ThemeProperty.SecondaryColor.ToString()).FirstIfSingleOrDefault();
            var backgroundColors = theme.ThemeStyleValues.Where(prop => prop.PropertyName == ThemeProperty.BackgroundColor.ToString()).FirstIfSingleOrDefault();
            var headerColors = theme.ThemeStyleValues.Where(prop => prop.PropertyName == ThemeProperty.HeaderColor.ToString()).FirstIfSingleOrDefault();
            var loginBackgroundColors = theme.ThemeStyleValues.Where(prop => prop.PropertyName == ThemeProperty.LoginBackgroundColor.ToString()).FirstIfSingleOrDefault();

            Dictionary<ColorTag, string> cssPlaceholderDict = new Dictionary<ColorTag, string>();

            if (HasValidValue(primaryColors))
            {
                cssPlaceholderDict.Add(ColorTag.Primary, primaryColors.PropertyValue);
            }

            if (HasValidValue(secondaryColors))
            {
                cssPlaceholderDict.Add(ColorTag.Secondary, secondaryColors.PropertyValue);
            }

            if (HasValidValue(backgroundColors))
            {
                cssPlaceholderDict.Add(ColorTag.Background, backgroundColors.PropertyValue);
            }

            if (HasValidValue(headerColors))
            {
                cssPlaceholderDict.Add(ColorTag.Header, headerColors.PropertyValue);
            }

            if (HasValidValue(loginBackgroundColors))
            {
                cssPlaceholderDict.Add(ColorTag.LoginBackgroundColor, loginBackgroundColors.PropertyValue);
            }

            return cssPlaceholderDict;
        }

        private bool HasValidValue(AbstractThemeValues themeValue)
        {
            return themeValue != null && !themeValue.PropertyValue.IsNullOrEmpty();
        }
    }
}
