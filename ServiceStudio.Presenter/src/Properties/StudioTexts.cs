// ServiceStudio.Presenter.StudioTexts: texts the presenters show, read from StudioTexts.resx beside this file (embedded as "ServiceStudio.Presenter.StudioTexts"),
// in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter
{
    public static class StudioTexts
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(StudioTexts).FullName, typeof(StudioTexts).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string DownloadESpaceFromRepository_CMDArgument => Get(nameof(DownloadESpaceFromRepository_CMDArgument));
        public static string Mandatory_CapitalCase => Get(nameof(Mandatory_CapitalCase));
        public static string Optional_CapitalCase => Get(nameof(Optional_CapitalCase));
    }
}
