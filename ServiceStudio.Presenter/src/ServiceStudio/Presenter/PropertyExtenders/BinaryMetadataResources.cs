// ServiceStudio.Presenter.PropertyExtenders.BinaryMetadataResources: the texts of the image binary properties, read from BinaryMetadataResources.resx beside this file (embedded as
// "ServiceStudio.Presenter.PropertyExtenders.BinaryMetadataResources"), in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter.PropertyExtenders
{
    public static class BinaryMetadataResources
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(BinaryMetadataResources).FullName, typeof(BinaryMetadataResources).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string ImageLocationPropertyDescriptor_Description => Get(nameof(ImageLocationPropertyDescriptor_Description));
        public static string ImageLocationPropertyDescriptor_DisplayName => Get(nameof(ImageLocationPropertyDescriptor_DisplayName));
        public static string ImagePropertyDescriptor_DisplayName => Get(nameof(ImagePropertyDescriptor_DisplayName));
    }
}
