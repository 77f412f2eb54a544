// ServiceStudio.Presenter.Debugger.ThreadTreeNodeResources: the texts of the debugger's thread tree, read from ThreadTreeNodeResources.resx beside this file (embedded as
// "ServiceStudio.Presenter.Debugger.ThreadTreeNodeResources"), in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter.Debugger
{
    public static class ThreadTreeNodeResources
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(ThreadTreeNodeResources).FullName, typeof(ThreadTreeNodeResources).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string BreakpointToContinueTo => Get(nameof(BreakpointToContinueTo));
    }
}
