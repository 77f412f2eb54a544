/*
 * A view adapter for a plugin's React host. It records the plugin name that Plugin reports and
 * routes its KeyPressed event to the host's shortcut handler. Loading simply loads the component.
 */
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.WebViewImplementation.Framework
{
    internal class WebViewAdapterForPlugins : AbstractViewAdapter
    {
        private readonly string pluginName;

        public WebViewAdapterForPlugins(ReactViewHostForPlugins host, string pluginName) : base(host)
        {
            this.pluginName = pluginName;
            KeyPressed += host.OnShortcutKeyPressed;
        }

        protected override void Load()
        {
            Component.Load();
        }

        protected override string Plugin => pluginName;
    }
}
