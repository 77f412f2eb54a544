// ServiceStudio.Presenter.Resx: texts the presenters show, read from Resx.resx beside this file (embedded as "ServiceStudio.Presenter.Resx"),
// in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter
{
    public static class Resx
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(Resx).FullName, typeof(Resx).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string CommandLineHandlerMergeUrlIntoPublished_Description => Get(nameof(CommandLineHandlerMergeUrlIntoPublished_Description));
        public static string CommandLineHandlerOpenApp_Description => Get(nameof(CommandLineHandlerOpenApp_Description));
        public static string CommandLineHandlerOpenPackage_Description => Get(nameof(CommandLineHandlerOpenPackage_Description));
        public static string CommandLineHandlerPublish_Description => Get(nameof(CommandLineHandlerPublish_Description));
        public static string CommandLineHandlerVersionTests_Description => Get(nameof(CommandLineHandlerVersionTests_Description));
        public static string LocalNameURLSPecificFolder => Get(nameof(LocalNameURLSPecificFolder));
        public static string PresenterMessageId_DownloadAppFromAppPortal => Get(nameof(PresenterMessageId_DownloadAppFromAppPortal));
        public static string PresenterMessageId_DownloadURLSpecific => Get(nameof(PresenterMessageId_DownloadURLSpecific));
    }
}
