// BridaNia.Internal.Resources.Command: names the commands give to the elements they create, read from Command.resx beside this file (embedded as "BridaNia.Internal.Resources.Command"),
// in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace BridaNia.Internal.Resources
{
    public static class Command
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(Command).FullName, typeof(Command).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string SetCurrentLocale_LocaleInputName => Get(nameof(SetCurrentLocale_LocaleInputName));
    }
}
