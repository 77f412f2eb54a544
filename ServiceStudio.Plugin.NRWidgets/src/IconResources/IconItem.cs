/*
 * Loads the icon catalogue embedded in this assembly as a JSON resource and deserializes it into
 * an array of IconItem records. Each record carries an icon's id, name, unicode text, and its
 * filter, alias and category lists.
 */
using Newtonsoft.Json;
using System.IO;
using System.Reflection;

namespace ServiceStudio.Plugin.NRWidgets.IconResources
{
    public class IconItem
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Unicode { get; set; }

        public string[] Filter { get; set; }
        public string[] Aliases { get; set; }

        public string[] Categories { get; set; }

        /// <summary>
        /// Reads and parses the whole resource on every call; nothing is cached between calls.
        /// </summary>
        public static IconItem[] GetIcons()
        {
            return JsonConvert.DeserializeObject<IconItem[]>(ReadIconsJSONFile());
        }

        private static string ReadIconsJSONFile()
        {
            Assembly _assembly = Assembly.GetExecutingAssembly();
            string jsonFileName = "ServiceStudio.Plugin.NRWidgets.IconResources.icons.json";
            Stream stream = _assembly.GetManifestResourceStream(jsonFileName);
            using (StreamReader reader = new StreamReader(stream))
            {
                string text = reader.ReadToEnd();
                return text;
            }
        }
    }
}
