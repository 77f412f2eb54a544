using BridaNia.ServiceStudio.ShortcutKeys;
using ReactViewControl;
using ServiceStudio.PluginAPI.View;
using System;

namespace ServiceStudio.WebViewImplementation.Framework
{
    /// <summary>
    /// Implementation of a react view specific for plugins. Plugins are only responsible for calling Navigate
    /// to the desired view. The rest is taking care of by this class.
    /// </summary>
    internal class ReactViewHostForPlugins : ExtendedReactView
    {
        public ReactViewHostForPlugins(IViewHost viewHost) : base(new ViewModuleProxy(viewHost))
        {
            // Binds the proxy to this host so the plugin's module can reach the view.
            MainModule.Bind(this);
        }

        private ViewModuleProxy MainModule => (ViewModuleProxy)base.MainModule;

        public event Func<ShortcutKey, bool>? KeyPressed;

        internal bool OnShortcutKeyPressed(ShortcutKey key)
        {
            // False when nobody subscribed, meaning the key is not handled. With several handlers,
            // only the last one's result counts.
            return KeyPressed?.Invoke(key) ?? false;
        }
    }
}
