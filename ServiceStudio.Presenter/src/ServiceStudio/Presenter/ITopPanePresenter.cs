/*
 * Declares a disposable top pane presenter that raises GetMenuItems for its menu items. It takes
 * its ordinary and server toolbar items as separate sequences and can expand its search bar.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using ServiceStudio.Common;
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.Presenter
{
    public interface ITopPanePresenter : IDisposable
    {
        event GetMenuItemsHandler GetMenuItems;
        bool ShouldBeHandledByNativeMenu(ShortcutKey shortcutKey);
        void SetToolbarItems(IEnumerable<InteractionItem> items);
        void SetServerToolbarItems(IEnumerable<InteractionItem> items);
        void ExpandSearchBar();
    }
}
