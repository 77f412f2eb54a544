// ServiceStudio.Presenter.PropertiesPaneMessages: texts the presenters show, read from PropertiesPaneMessages.resx beside this file (embedded as "ServiceStudio.Presenter.PropertiesPaneMessages"),
// in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter
{
    public static class PropertiesPaneMessages
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(PropertiesPaneMessages).FullName, typeof(PropertiesPaneMessages).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string ACTIVATION_CODE_DESCRIPTION => Get(nameof(ACTIVATION_CODE_DESCRIPTION));
        public static string ACTIVATION_CODE_DISPLAY_NAME => Get(nameof(ACTIVATION_CODE_DISPLAY_NAME));
        public static string FALSE => Get(nameof(FALSE));
        public static string TRUE => Get(nameof(TRUE));
    }
}
