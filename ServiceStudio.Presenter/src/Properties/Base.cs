// BridaNia.Internal.Resources.Base: names and descriptions of the built-in model elements the presenters create, read from Base.resx beside this file (embedded as "BridaNia.Internal.Resources.Base"),
// in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace BridaNia.Internal.Resources
{
    public static class Base
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(Base).FullName, typeof(Base).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string Model_ClientSide_SetCurrentLocale => Get(nameof(Model_ClientSide_SetCurrentLocale));
        public static string Model_ClientSide_SetCurrentLocale_Description => Get(nameof(Model_ClientSide_SetCurrentLocale_Description));
        public static string Model_ClientSide_SetCurrentLocale_Locale_Description => Get(nameof(Model_ClientSide_SetCurrentLocale_Locale_Description));
    }
}
