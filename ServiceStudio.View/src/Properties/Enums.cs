// ServiceStudio.Properties.Enums: the labels that ResourcesKeyAttribute points at with typeof(Enums), read from Enums.resx
// beside this file, in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Properties
{
    public static class Enums
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(Enums).FullName, typeof(Enums).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);
    }
}
