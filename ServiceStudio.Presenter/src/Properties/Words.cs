// ServiceStudio.Presenter.Words: texts the presenters show, read from Words.resx beside this file (embedded as "ServiceStudio.Presenter.Words"),
// in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter
{
    public static class Words
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(Words).FullName, typeof(Words).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string Expiring => Get(nameof(Expiring));
        public static string ExpiringInFuture => Get(nameof(ExpiringInFuture));
        public static string InvalidLicense => Get(nameof(InvalidLicense));
        public static string OpenBridaniaNow => Get(nameof(OpenBridaniaNow));
        public static string OpenPlans => Get(nameof(OpenPlans));
        public static string OpenServiceCenter => Get(nameof(OpenServiceCenter));
        public static string SU => Get(nameof(SU));
    }
}
