// ServiceStudio.Presenter.Commands.AssemblyResources: menu texts of the presenter's commands, read from AssemblyResources.resx beside
// this file (embedded as "ServiceStudio.Presenter.Commands.AssemblyResources"), in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter.Commands
{
    public static class AssemblyResources
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(AssemblyResources).FullName, typeof(AssemblyResources).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string MenuDisable => Get(nameof(MenuDisable));
        public static string MenuEnable => Get(nameof(MenuEnable));
    }
}
