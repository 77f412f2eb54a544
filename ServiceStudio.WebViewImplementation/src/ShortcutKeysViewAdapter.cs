/*
 * Presents the shortcut keys module through IShortcutKeysView. Each of its three events is
 * forwarded to Component, so subscriptions live on the module, not on the adapter.
 */
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    internal partial class ShortcutKeysViewAdapter : ViewAdapter<IShortcutKeysViewModuleReact>, IShortcutKeysView
    {
        /// <summary>
        /// Returns the adapter itself through the view contract.
        /// </summary>
        public IShortcutKeysView View => this;

        /// <summary>
        /// Removing a handler works whichever path added it, because both paths edit the module's
        /// event.
        /// </summary>
        public event ShortcutKeysViewGetGroupsEventHandler GetGroups
        {
            add => Component.GetGroups += value;
            remove => Component.GetGroups -= value;
        }
        public event ShortcutKeysViewCloseEventHandler Close
        {
            add => Component.Close += value;
            remove => Component.Close -= value;
        }
        public event ShortcutKeysViewFilterAppliedEventHandler FilterApplied
        {
            add => Component.FilterApplied += value;
            remove => Component.FilterApplied -= value;
        }

    }
}
