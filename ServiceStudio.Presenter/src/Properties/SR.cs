// ServiceStudio.Presenter.Commands.SR: texts of the guided assistance commands, read from SR.resx beside this file (embedded as
// "ServiceStudio.Presenter.Commands.SR"), in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter.Commands
{
    internal static class SR
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(SR).FullName, typeof(SR).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string GetGuidedAssistanceString(string name) => ResourceManager.GetString(name, Culture);
    }
}
