// ServiceStudio.Presenter.DebuggerResources: texts the debugger presenters show, read from DebuggerResources.resx beside this file (embedded as
// "ServiceStudio.Presenter.DebuggerResources"), in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter
{
    public static class DebuggerResources
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(DebuggerResources).FullName, typeof(DebuggerResources).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string DebuggerButtonLoginErrorMessage => Get(nameof(DebuggerButtonLoginErrorMessage));
    }
}
