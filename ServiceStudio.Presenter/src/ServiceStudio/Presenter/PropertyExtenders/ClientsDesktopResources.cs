// ServiceStudio.Presenter.PropertyExtenders.ClientsDesktopResources: the texts of loading an image from a file, read from ClientsDesktopResources.resx beside this file (embedded as
// "ServiceStudio.Presenter.PropertyExtenders.ClientsDesktopResources"), in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter.PropertyExtenders
{
    public static class ClientsDesktopResources
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(ClientsDesktopResources).FullName, typeof(ClientsDesktopResources).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string PropertyPanel_LoadImageFileFilter => Get(nameof(PropertyPanel_LoadImageFileFilter));
        public static string PropertyPanel_LoadImageFromFile => Get(nameof(PropertyPanel_LoadImageFromFile));
    }
}
