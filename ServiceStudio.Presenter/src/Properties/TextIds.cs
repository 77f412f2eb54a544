// ServiceStudio.Presenter.TextIds: texts the presenters show, read from TextIds.resx beside this file (embedded as "ServiceStudio.Presenter.TextIds"),
// in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Each property below reads the resource whose key is the property's own name, via nameof, so
    /// renaming a property also changes its key; GetString returns null unless the .resx entry is
    /// renamed too.
    /// </summary>
    public static class TextIds
    {
        /// <summary>
        /// Stays null until ResourceManager is first read; the ??= then creates it and later reads
        /// reuse it.
        /// </summary>
        private static ResourceManager resourceManager;

        /// <summary>
        /// The base name is this type's full name, so it has to match the embedded resource's name
        /// for any lookup to succeed.
        /// </summary>
        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(TextIds).FullName, typeof(TextIds).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// A null Culture means the current UI culture is used. Missing entries fall back to the
        /// neutral resources, and a key found nowhere gives null.
        /// </summary>
        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        /// <summary>
        /// Nothing is cached here: every read calls Get again, so a changed Culture applies on the
        /// next access.
        /// </summary>
        public static string labelBackShortcut => Get(nameof(labelBackShortcut));
        public static string labelEditSourceCode => Get(nameof(labelEditSourceCode));
        public static string labelForwardShortcut => Get(nameof(labelForwardShortcut));
        public static string labelNewElementShortcut => Get(nameof(labelNewElementShortcut));
        public static string labelNewFolderShortcut => Get(nameof(labelNewFolderShortcut));
        public static string labelOpenElementShortcut => Get(nameof(labelOpenElementShortcut));
        public static string labelPreferencesShortcut => Get(nameof(labelPreferencesShortcut));
        public static string labelSecondaryActionShortcut => Get(nameof(labelSecondaryActionShortcut));
        public static string labelSelectAllElementsShortcut => Get(nameof(labelSelectAllElementsShortcut));
        public static string labelSelectBottomSideShortcut => Get(nameof(labelSelectBottomSideShortcut));
        public static string labelSelectChildrenShortcut => Get(nameof(labelSelectChildrenShortcut));
        public static string labelSelectLeftSideShortcut => Get(nameof(labelSelectLeftSideShortcut));
        public static string labelSelectRightSideShortcut => Get(nameof(labelSelectRightSideShortcut));
        public static string labelSelectUpperSideShortcut => Get(nameof(labelSelectUpperSideShortcut));
        public static string labelShortcutKeysTitle => Get(nameof(labelShortcutKeysTitle));
        public static string redoText => Get(nameof(redoText));
        public static string runMainModuleLabel => Get(nameof(runMainModuleLabel));
        public static string undoText => Get(nameof(undoText));
    }
}
