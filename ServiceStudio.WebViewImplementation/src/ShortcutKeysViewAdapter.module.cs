/*
 * Constructors for the shortcut keys adapter: one takes a whole ShortcutKeysView, the other a
 * module with an optional view name.
 */
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    internal partial class ShortcutKeysViewAdapter
    {
        public ShortcutKeysViewAdapter(ShortcutKeysView view) : base(view)
        {
        }

        public ShortcutKeysViewAdapter(IShortcutKeysViewModuleReact module, string viewName = null) : base(module, viewName)
        {
        }
        /// <summary>
        /// Exposes the base ViewName through the IWebView contract.
        /// </summary>
        string IWebView.ViewName => ViewName;
    }
}
