// ServiceStudio.Presenter.TranslationsCommon: texts shared by several presenters, read from TranslationsCommon.resx beside this file
// (embedded as "ServiceStudio.Presenter.TranslationsCommon"), in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter
{
    public static class TranslationsCommon
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(TranslationsCommon).FullName, typeof(TranslationsCommon).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string ExecutingTestQuery => Get(nameof(ExecutingTestQuery));
    }
}
