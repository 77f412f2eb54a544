/*
 * Holds one image's key, display name, raw bytes and search keywords.
 */
namespace ServiceStudio.PluginAPI.Dialogs
{
    public class ImageItem
    { 
        public string Key { get; set; }
        public string Name { get; set; }
        public byte[] Binary { get; set; }
        public string[] Keywords { get; set; }
    }
}
