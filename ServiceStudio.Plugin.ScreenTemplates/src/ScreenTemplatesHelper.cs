/*
 * Supplies the screen template gallery with ready-made entries and display records. DefaultScreens
 * and MorePlaceholder each return a one-element array of placeholder templates whose preview
 * images were read from embedded PNG resources when the type was first initialized.
 * FilterAndConvertScreens turns templates into ScreenDescription records, computes the scaffolding
 * flag during conversion and then drops those entries, and fixes the display order.
 * GetMenuLinksContainer separately looks up a menu container widget in an eSpace.
 */
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Plugins.Templates.Common;
using ServiceStudio.Plugins.Templates.Common.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.Enumerations;

namespace ServiceStudio.Plugin.ScreenTemplates
{
    /// <summary>
    /// Builds the gallery entries shown for screen templates, including the blank and "More..."
    /// placeholders.
    /// </summary>
    static class ScreenTemplatesHelper
    {
        /// <summary>
        /// Used as the preview URL for templates that have no image. It is also the resource name
        /// behind DefaultPreviewImageBase64, so the URL and the image share one name.
        /// </summary>
        public const string DefaultPreviewImage = "no-preview";
        /// <summary>
        /// FilterAndConvertScreens uses this key to put the empty screen first.
        /// </summary>
        internal const string EmptyKey = "EMPTY_SCREEN";
        internal const string EmptyTitle = "Empty";
        internal const string EmptyDescription = "Empty screen";
        internal const string EmptyTags = "blank";

        /// <summary>
        /// These images are loaded from embedded resources when the class is first used, so a
        /// missing resource fails at that point.
        /// </summary>
        private static readonly string EmptyMobilePreview = GetEmbeddedImageBase64("mobile-blank");
        private static readonly string EmptyWebPreview = GetEmbeddedImageBase64("web-blank");
        private static readonly string MorePreview = GetEmbeddedImageBase64("more");
        /// <summary>
        /// Unlike the private previews above, this one is public, so other code can show the
        /// fallback image.
        /// </summary>
        public static string DefaultPreviewImageBase64 { get; } = GetEmbeddedImageBase64("no-preview");

        /// <summary>
        /// Only the Mobile, Traditional and Reactive kinds get a preview; any other kind leaves the
        /// preview null, which falls back to the default image.
        /// </summary>
        internal static ScreenTemplate[] DefaultScreens(SegmentationKind kind)
        {
            string preview = null;
            switch (kind)
            {
                case SegmentationKind.Mobile: preview = EmptyMobilePreview; break;
                // WebResponsive and CrossDevice share the web blank image, while Mobile gets the
                // mobile one.
                case SegmentationKind.WebResponsive:
                case SegmentationKind.CrossDevice:
                    preview = EmptyWebPreview; break;
            }
            // The entry is marked theme compatible, so the compatibility sort never ranks it below
            // other templates.
            return new[]
            {
                new ScreenTemplate()
                {
                    Title = EmptyTitle,
                    Category = "",
                    Description = EmptyDescription,
                    Key = EmptyKey,
                    Parent = null,
                    PreviewImageBase64 = preview,
                    Tags = EmptyTags,
                    ThemeCompatible = true
                }
            };
        }

        /// <summary>
        /// FilterAndConvertScreens uses this key to put the "More..." entry last.
        /// </summary>
        internal const string MoreKey = "GET_MORE";
        internal const string MoreTitle = "More...";
        /// <summary>
        /// Returns one "More..." entry with the embedded "more" image. Its category, description
        /// and tags are empty strings.
        /// </summary>
        internal static ScreenTemplate[] MorePlaceholder(SegmentationKind kind)
        {
            return new[]
            {
                new ScreenTemplate()
                {
                    Title = MoreTitle,
                    Category = "",
                    Description = "",
                    Key = MoreKey,
                    Parent = null,
                    PreviewImageBase64 = MorePreview,
                    Tags = "",
                    ThemeCompatible = true
                }
            };
        }

        /// <summary>
        /// Scaffolding templates are hidden from the gallery.
        /// </summary>
        internal static ScreenDescription[] FilterAndConvertScreens(this IEnumerable<ScreenTemplate> templates, int previewImageGeneration)
        {
            // Conversion happens before filtering because IsScaffolding is only known on the
            // converted record. Example: Empty, More, "beta" (compatible) and "Alpha"
            // (incompatible) sort as Empty, beta, Alpha, More. The key checks come first, then
            // compatible before incompatible, then lower-cased title.
            return templates.Select(
                template => ConvertToScreenDescription(template, previewImageGeneration))
                .Where(template => !template.IsScaffolding)
                .OrderBy(template => template.Key == EmptyKey ? -1 : 1)
                .ThenBy(template => template.Key == MoreKey ? 1 : -1)
                .ThenByDescending(template => template.IsThemeCompatible)
                .ThenBy(template => template.Title?.ToLower())
                .ToArray();
        }

        private static ScreenDescription ConvertToScreenDescription(ScreenTemplate template, int previewImageGeneration)
        {
            // Category and Tags are single strings that TemplatesHelper.ExtractValues splits into
            // separate values.
            var categories = TemplatesHelper.ExtractValues(template.Category);
            // Scaffolding depends only on whether the key appears in ScaffoldingKeys, whatever the
            // template's other fields say.
            var isScaffolding = ScaffoldingKeys.Contains(template.Key);
            var isThemeCompatible = template.ThemeCompatible;
            var tags = TemplatesHelper.ExtractValues(template.Tags);
            // The preview URL is the template key when an image exists, otherwise the "no-preview"
            // image.
            var previewUrl = template.PreviewImageBase64 != null ? template.Key : DefaultPreviewImage;

            // PreviewGeneration is passed through unchanged from the caller for every description
            // in the same call.
            return new ScreenDescription()
            {
                Categories = categories,
                Description = template.Description,
                IsScaffolding = isScaffolding,
                IsThemeCompatible = isThemeCompatible,
                TargetThemeName = template.ThemeName,
                TargetThemeAppName = template.ThemeAppName,
                Key = template.Key,
                Tags = tags,
                Title = template.Title,
                PreviewURL = previewUrl,
                PreviewGeneration = previewImageGeneration,
                ScreenComposition = GetScreenComposition(template.ScreenCompositionElements)
            };
        }

        private static ScreenComposition GetScreenComposition(IEnumerable<TemplateScreenCompositionElement> screenCompositionElements)
        {
            // Stays default when there are no elements, so no composition is shown.
            ScreenComposition screenComposition = default;

            // Covers both a null and an empty sequence, so either leaves the composition at its
            // default.
            if (!screenCompositionElements.IsNullOrEmpty())
            {
                // Elements are filled in even when the feature flag turns Show off.
                screenComposition = new ScreenComposition
                {
                    Show = WorkspaceProvider.Features.IsFeatureEnabled("d7cf1140-b8ab-5acd-847f-25ef66fbcd92"),
                    ScreenCompositionElements = GetScreenCompositionElements(screenCompositionElements)
                };
            }

            return screenComposition;
        }

        private static ScreenCompositionElement[] GetScreenCompositionElements(IEnumerable<TemplateScreenCompositionElement> screenCompositionElements)
        {
            if (screenCompositionElements == null)
            {
                return null;
            }

            // Every element starts out selected.
            return screenCompositionElements.Select(element => new ScreenCompositionElement
            {
                Selected = true,
                InputParameterName = element.InputParameterName,
                TargetComponentLabel = element.TargetComponentLabel,
                TargetComponentName = element.TargetComponentName
            }).ToArray();
        }

        private static byte[] GetEmbeddedImage(string imageName)
        {
            // The executing assembly is the one holding this class, so the images must be embedded
            // in it.
            var assembly = Assembly.GetExecutingAssembly();
            // Resource name example: imageName "more" gives
            // "<namespace>.TemplatesDialog.img.more.png".
            var resourceName = typeof(ScreenTemplatesHelper).Namespace + ".TemplatesDialog.img." + imageName + ".png";
            return TemplatesHelper.GetEmbeddedResource(assembly, resourceName);
        }

        public static string GetEmbeddedImageBase64(string imageName)
        {
            byte[] image = GetEmbeddedImage(imageName);
            // The raw PNG bytes are Base64-encoded as they are, with no data-URI prefix added.
            return Convert.ToBase64String(image);
        }


        /// <summary>
        /// Returns null when the eSpace has no block named "Menu", or when that block has no
        /// matching container.
        /// </summary>
        public static ICustomWidget GetMenuLinksContainer(IESpace eSpace)
        {
            // When several blocks are named "Menu", only the first in descendant order is
            // searched, even if a later one holds the menu-links container.
            var menuBlock = eSpace.GetAllDescendantsOfType<IBlock>().FirstOrDefault(b => b.Name.Equals("Menu", StringComparison.InvariantCultureIgnoreCase));
            if (menuBlock == null) return null;

            // Returns the first container widget whose style contains "menu-links" inside the
            // first block named "Menu", ignoring case.
            return menuBlock.GetAllDescendantsOfType<ICustomWidget>().FirstOrDefault(w => w.CustomWidgetDescriptor is IContainerWidgetDescriptor descriptor && descriptor.GetStyle(w).Contains("menu-links"));
        }

        /// <summary>
        /// These are static fields, not constants. ScaffoldingKeys copies their values during type
        /// initialization, so assigning one of them later does not change that array.
        /// </summary>
        internal static string SimpleDetailKeyForReactive = "bp0W_Lj6JEeNYOvR09uZOw*YqpigxR3eEKjxNgoUXmK7w";
        internal static string SimpleListKeyForReactive = "bp0W_Lj6JEeNYOvR09uZOw*VIoekpWXnkGxNcrsReDqmA";
        internal static string SimpleDetailKeyForMobile = "FTrr_GKVvkiRM3ke7yQbcw*bYFSFHiGqk+fqfN_zzQ4dw";
        internal static string SimpleListKeyForMobile = "FTrr_GKVvkiRM3ke7yQbcw*kf1nBcuD+EqsIi3XcgiKtg";
        /// <summary>
        /// Templates with these keys are marked as scaffolding and left out of
        /// FilterAndConvertScreens.
        /// </summary>
        internal static string[] ScaffoldingKeys = { SimpleDetailKeyForReactive, SimpleListKeyForReactive, SimpleDetailKeyForMobile, SimpleListKeyForMobile };
    }
}
