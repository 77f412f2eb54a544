// ServiceStudio.Presenter.PropertyTransformers.ResourceKeys: the texts of record literal field choices, read from ResourceKeys.resx beside this file (embedded as
// "ServiceStudio.Presenter.PropertyTransformers.ResourceKeys"), in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter.PropertyTransformers
{
    public static class ResourceKeys
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(ResourceKeys).FullName, typeof(ResourceKeys).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string KeepAttribute => Get(nameof(KeepAttribute));
        public static string Nothing => Get(nameof(Nothing));
        public static string PreviousAttribute => Get(nameof(PreviousAttribute));
        public static string RemoveAttribute => Get(nameof(RemoveAttribute));
    }
}
