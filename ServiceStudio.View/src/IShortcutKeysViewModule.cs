/*
 * Contract for the shortcut keys module: besides its view it declares only events, raised to get
 * key groups, to close, and when a filter is applied.
 */
using ServiceStudio.Model;
using ServiceStudio.View;

namespace ServiceStudio.View
{
    public interface IShortcutKeysViewModule
    {
        IShortcutKeysView View { get; }

        // Events
        event ShortcutKeysViewGetGroupsEventHandler GetGroups;
        event ShortcutKeysViewCloseEventHandler Close;
        event ShortcutKeysViewFilterAppliedEventHandler FilterApplied;
    }
}
