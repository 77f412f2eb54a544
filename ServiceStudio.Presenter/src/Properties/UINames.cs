// ServiceStudio.Presenter.UINames: texts the presenters show, read from UINames.resx beside this file (embedded as "ServiceStudio.Presenter.UINames"),
// in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter
{
    public static class UINames
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(UINames).FullName, typeof(UINames).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string ActionCancel => Get(nameof(ActionCancel));
        public static string ActionClose => Get(nameof(ActionClose));
        public static string ActionOK => Get(nameof(ActionOK));
        public static string StatusLoading => Get(nameof(StatusLoading));
    }
}
