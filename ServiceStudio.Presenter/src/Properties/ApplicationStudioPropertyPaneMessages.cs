// ServiceStudio.Presenter.ApplicationStudioPropertyPaneMessages: texts the presenters show, read from ApplicationStudioPropertyPaneMessages.resx beside this file (embedded as "ServiceStudio.Presenter.ApplicationStudioPropertyPaneMessages"),
// in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Each property reads, through Get, the resource whose name is the property's own name.
    /// </summary>
    public static class ApplicationStudioPropertyPaneMessages
    {
        private static ResourceManager resourceManager;

        /// <summary>
        /// Built on the first read and then kept in resourceManager. The base name is the class's
        /// full name, so the namespace and the embedded resource name must stay equal, or lookups
        /// fail with MissingManifestResourceException.
        /// </summary>
        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(ApplicationStudioPropertyPaneMessages).FullName, typeof(ApplicationStudioPropertyPaneMessages).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// GetString returns null for a name with no entry. When Culture is null it uses the
        /// current UI culture, falling back to the neutral resources when that culture has no
        /// entry.
        /// </summary>
        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        /// <summary>
        /// nameof makes the key equal the property name, so renaming a property without renaming
        /// its resx entry makes it return null.
        /// </summary>
        public static string PROPERTIES_PANE_AT_PROPERTIES_PANE => Get(nameof(PROPERTIES_PANE_AT_PROPERTIES_PANE));
        public static string PROPERTIES_PANE_AUTHOR_PROPERTIES_PANE => Get(nameof(PROPERTIES_PANE_AUTHOR_PROPERTIES_PANE));
        public static string PROPERTIES_PANE_ID_PROPERTY => Get(nameof(PROPERTIES_PANE_ID_PROPERTY));
        public static string PROPERTIES_PANE_ISOPENSOURCE_DESCRIPTION => Get(nameof(PROPERTIES_PANE_ISOPENSOURCE_DESCRIPTION));
        public static string PROPERTIES_PANE_ISOPENSOURCE_PROPERTY => Get(nameof(PROPERTIES_PANE_ISOPENSOURCE_PROPERTY));
        public static string PROPERTIES_PANE_LAST_RUN_DURATION_PROPERTY => Get(nameof(PROPERTIES_PANE_LAST_RUN_DURATION_PROPERTY));
        public static string PROPERTIES_PANE_LAST_RUN_PROPERTY => Get(nameof(PROPERTIES_PANE_LAST_RUN_PROPERTY));
        public static string PROPERTIES_PANE_LINK => Get(nameof(PROPERTIES_PANE_LINK));
        public static string PROPERTIES_PANE_MODIFIER_PROPERTIES_PANE => Get(nameof(PROPERTIES_PANE_MODIFIER_PROPERTIES_PANE));
        public static string PROPERTIES_PANE_NO_USER_AVAILABLE => Get(nameof(PROPERTIES_PANE_NO_USER_AVAILABLE));
        public static string PROPERTIES_PANE_PRODUCTNAME_PROPERTY => Get(nameof(PROPERTIES_PANE_PRODUCTNAME_PROPERTY));
        public static string PROPERTIES_PANE_TECHNICAL_DATA_GROUP => Get(nameof(PROPERTIES_PANE_TECHNICAL_DATA_GROUP));
        /// <summary>
        /// Lookups are case-sensitive by default, so each resx entry has to match these upper-case
        /// names exactly.
        /// </summary>
        public static string PROPERTIES_PANE_WORKING_VERSION_PROPERTIES_PANE => Get(nameof(PROPERTIES_PANE_WORKING_VERSION_PROPERTIES_PANE));
    }
}
