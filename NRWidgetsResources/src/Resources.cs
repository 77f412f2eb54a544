/*
 * Builds fixed resource paths, rooted at a slash plus this class's namespace, for runtime and
 * design-time JavaScript and CSS files.
 */
namespace NRWidgetsResources
{
    public static class Resources
    {
        public const string ModuleNamePrefix = "BridaNia/ReactWidgets";

        /// <summary>
        /// Static initializers run in textual order, so this must stay above the fields that
        /// concatenate it.
        /// </summary>
        private static readonly string ResourcesNamespace = "/" + typeof(Resources).Namespace;
        /// <summary>
        /// The trailing slash lets file names append directly.
        /// </summary>
        private static readonly string ResourcesPath = ResourcesNamespace + "/node_modules/@bridania/client-runtime-widgets/output/";

        public static readonly string RuntimeJavascriptResourcePath = ResourcesPath + "BridaNiaReactWidgets.es6.js";
        public static readonly string RuntimeCssResourcePath = ResourcesPath + "BridaNiaReactWidgets.css";

        public static readonly string DesignTimeJavascriptResourcePath = ResourcesNamespace + "/dist/DesignTimeWidgets.js";
        public static readonly string DesignTimeCssResourcePath = ResourcesNamespace + "/Styles/DesignTimeStyles.css";
    }

}
