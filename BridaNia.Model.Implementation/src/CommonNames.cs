/*
 * Holds the fixed XML element and attribute names of module files as strings, grouped by the part
 * of the module XML they name.
 */
namespace BridaNia.Model.Implementation
{
    /// <summary>
    /// Element and attribute names of module XML that CompoundKeyXElementResolver,
    /// LicensedFeaturesHelper, SoftwareUnitsHelper and VersionHistoryHelper read and write.
    /// </summary>
    internal static class CommonAttributeName
    {
        /// <summary>
        /// These values are the names as they appear in module XML; changing one changes what is
        /// written, and files saved under the old name no longer match.
        /// </summary>
        public const string OslObjectKey = "Key";
        public const string OslLicenseFeatureClass = "Class";
        public const string OslUsage = "Usage";
    }

    internal static class CommonElementName
    {
        /// <summary>
        /// The spellings Licences and Licence are part of the stored names and must stay as
        /// written.
        /// </summary>
        public const string UsedLicences = "UsedLicences";
        public const string LicenceFeature = "LicenceFeature";
    }

    internal static class Names
    {
        /// <summary>
        /// Each group is one instance created with the class; its fields are readonly, so the names
        /// cannot change after construction.
        /// </summary>
        public static readonly SoftwareUnitsNames SoftwareUnits = new SoftwareUnitsNames();
        public static readonly VersionHistoryNames VersionHistory = new VersionHistoryNames();

        internal sealed class SoftwareUnitsNames
        {
            /// <summary>
            /// Taken from ModelTagNames, so this name stays equal to that tag without repeating the
            /// string.
            /// </summary>
            public readonly string SoftwareUnits = ModelTagNames.SoftwareUnits;
            public readonly string Bundle = "Bundle";
            public readonly string BundleType = "Type";
            public readonly string BundleSize = "Size";
        }

        internal sealed class VersionHistoryNames
        {
            public readonly string VersionTag = ModelTagNames.Version;
            public readonly string IdentifierAttribute = "Id";
        }
    }

    /// <summary>
    /// Tag names of the module objects that CollectionIndexExtensions maps to reference
    /// collections.
    /// </summary>
    internal static class ESpace
    {
        public const string ActivityTagName = "Activity";
        public const string ExceptionTagName = "Exception";
        public const string BusinessComponentTagName = "BusinessComponent";
        public const string TimerActivityTagName = "TimerActivity";
        public const string WidgetTagName = "Widget";
        public const string WebBlockTagName = "WebBlock";
        public const string ScreenTagName = "Screen";
        public const string SubscreenTagName = "Subscreen";
        public const string EntryScreenTagName = "EntryScreen";
    }
}
