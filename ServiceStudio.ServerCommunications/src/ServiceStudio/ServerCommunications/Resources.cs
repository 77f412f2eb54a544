// ServiceStudio.ServerCommunications.Resources and .Strings: the plain strings of the assembly, read from Resources.resx
// beside this file (embedded as "ServiceStudio.ServerCommunications.Resources"), in the form a designer-generated
// resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.ServerCommunications
{
    internal static class Resources
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(Resources).FullName, typeof(Resources).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string UpdateErrorNotLoggedIn => Get(nameof(UpdateErrorNotLoggedIn));
    }

    internal static class Strings
    {
        public static string PTA => Resources.Get(nameof(PTA));
    }
}
