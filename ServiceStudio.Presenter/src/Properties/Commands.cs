// BridaNia.Internal.Resources.Commands: titles of the commands, read from Commands.resx beside this file (embedded as "BridaNia.Internal.Resources.Commands"),
// in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace BridaNia.Internal.Resources
{
    public static class Commands
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(Commands).FullName, typeof(Commands).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string AddLocale => Get(nameof(AddLocale));
        public static string COMPOUND_DATA_TYPE => Get(nameof(COMPOUND_DATA_TYPE));
    }
}
