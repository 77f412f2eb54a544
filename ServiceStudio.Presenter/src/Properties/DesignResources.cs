// ServiceStudio.Presenter.DesignResources: texts the presenters show, read from DesignResources.resx beside this file (embedded as "ServiceStudio.Presenter.DesignResources"),
// in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter
{
    public static class DesignResources
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(DesignResources).FullName, typeof(DesignResources).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string CollapseComment => Get(nameof(CollapseComment));
        public static string ExpandComment => Get(nameof(ExpandComment));
    }
}
