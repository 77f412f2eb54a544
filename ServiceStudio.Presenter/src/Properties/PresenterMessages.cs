// ServiceStudio.Presenter.PresenterMessages: texts the presenters show, read from PresenterMessages.resx beside this file (embedded as "ServiceStudio.Presenter.PresenterMessages"),
// in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter
{
    public static class PresenterMessages
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(PresenterMessages).FullName, typeof(PresenterMessages).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string Unified_Title => Get(nameof(Unified_Title));
    }
}
