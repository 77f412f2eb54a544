// ServiceStudio.Presenter.I18NSR.Strings: texts of the status bar, style sheet categories and the structure-from-JSON dialog, read from Strings.resx beside this file (embedded as
// "ServiceStudio.Presenter.I18NSR.Strings"), in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter.I18NSR
{
    public static class Strings
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(Strings).FullName, typeof(Strings).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string Notifications_Status_Bar_Connection => Get(nameof(Notifications_Status_Bar_Connection));
        public static string BlockProperties_Categories_StyleSheets => Get(nameof(BlockProperties_Categories_StyleSheets));
        public static string Dialogs_StructureFromJsonEditor_Title => Get(nameof(Dialogs_StructureFromJsonEditor_Title));
    }
}
