/*
 * Builds fixed resource paths for a widgets module's runtime and design-time scripts and styles,
 * each rooted at "/" plus this class's namespace.
 */
namespace LegacyWidgetsResources
{
    public static class Resources
    {
        public const string ModuleNamePrefix = "BridaNia/LegacyWidgets";
        /// <summary>
        /// Yields "/LegacyWidgetsResources"; static initializers run in textual order, so this must
        /// stay above the fields built from it or they lose the prefix.
        /// </summary>
        static readonly string ResourcesNamespace = "/" + typeof(Resources).Namespace;
        // Note: regardless of the OS, the separator used is "/",
        //  as any other separator would break Resource Loading
        static readonly string ResourcesPath = ResourcesNamespace + "/dist/";
        public static readonly string RuntimeJavascriptResourcePath = ResourcesPath + "LegacyWidgets.js";
        public static readonly string RuntimeCssResourcePath = ResourcesPath + "LegacyDesignTimeStyles.css";
        public static readonly string DesignTimeJQueryResourcePath = ResourcesPath + "jquery.js";
        public static readonly string DesignTimeJavascriptResourcePath = ResourcesPath + "LegacyDesignTimeWidgets.js";
        /// <summary>
        /// Unlike the others, this path sits under "/Styles/", not "/dist/".
        /// </summary>
        public static readonly string DesignTimeCssResourcePath = ResourcesNamespace + "/Styles/LegacyDesignTimeStyles.css";
    }
}
