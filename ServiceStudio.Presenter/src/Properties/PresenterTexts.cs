// ServiceStudio.Presenter.PresenterTexts: texts the presenters show, read from PresenterTexts.resx beside this file (embedded as "ServiceStudio.Presenter.PresenterTexts"),
// in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter
{
    public static class PresenterTexts
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(PresenterTexts).FullName, typeof(PresenterTexts).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string ESpaceOpen_NotUploadedToRepository => Get(nameof(ESpaceOpen_NotUploadedToRepository));
        public static string ESpaceOpen_UploadLastTime => Get(nameof(ESpaceOpen_UploadLastTime));
    }
}
