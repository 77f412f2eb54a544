/*
 * Pair of a module name and its URL, set once in the constructor, used as alias entries by view
 * hosts.
 */
namespace ServiceStudio.PluginAPI.View {

#pragma warning disable 1591

    public class ViewModule {

        public ViewModule(string name, string url) {
            Name = name;
            Url = url;
        }

        public string Name { get; private set; }

        public string Url { get; private set; }
    }

#pragma warning restore 1591
}
