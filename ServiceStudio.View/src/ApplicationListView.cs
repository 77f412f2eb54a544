/*
 * Declares the item-kind enum and the callback signatures for an application list. Getters return
 * state snapshots for apps, forge updates, modules and server info, and void notifications report
 * selections, searches, clicks and removals.
 */
using System.Runtime.CompilerServices;


using ServiceStudio.Properties;
using ServiceStudio.ServerCommunications;
using System.Collections.Immutable;

namespace ServiceStudio.View
{
    // Model

    public enum ApplicationItemKind
    {
        /// <summary>
        /// Mobile is the zero value, so an uninitialized ApplicationItemKind reads as Mobile, not
        /// None.
        /// </summary>
        Mobile,
        WebResponsive,
        Service,
        None,
        Reactive,
        ReactiveLibrary,
        // chosen: the tree holds no value for this
        Consumer,
        EmbeddedComponents,
        Extension,
        ExtensionUI,
        WebApp
    }

    /// <summary>
    /// Passes the selection together with list geometry and search context. Every count and
    /// position is a double, so a caller supplying an index of 3 passes 3.0.
    /// </summary>
    public delegate void ApplicationListViewApplicationSelectedEventHandler(string key, string name, double index, double listHeight, double scrollHeight, double scrollPos, string searchChars, double visibleApps, double filteredApps);

    public delegate void ApplicationListViewBranchSelectedEventHandler(string branch);

    public delegate void ApplicationListViewForgeAppUpdateClickedEventHandler(string applicationKey);

    public delegate ApplicationListAppsState ApplicationListViewGetAppsInfoEventHandler();

    public delegate ForgeUpdatesState ApplicationListViewGetForgeUpdatesInfoEventHandler();

    public delegate ApplicationListPTAModulesState ApplicationListViewGetPTAModulesInfoEventHandler();

    public delegate ApplicationListRecentModulesState ApplicationListViewGetRecentModulesInfoEventHandler();

    public delegate ApplicationListServerInfoState ApplicationListViewGetServerInfoEventHandler();

    public delegate void ApplicationListViewInviteMembersEventHandler();

    public delegate void ApplicationListViewManagePersonalAreaClickedEventHandler();

    /// <summary>
    /// The four leading parameters are all strings, so swapping two of them compiles silently.
    /// Argument order must match the declaration exactly.
    /// </summary>
    public delegate void ApplicationListViewModuleSelectedEventHandler(string moduleKey, string moduleName, string applicationKey, string applicationName, bool isIsolated, double index);

    public delegate void ApplicationListViewNotificationsBellClickedEventHandler(double numApps, double numAppsForge, double numAppsForgeOutdated);

    public delegate void ApplicationListViewPersonalAreaHelpClickedEventHandler();

    public delegate void ApplicationListViewPersonalAreaModuleRemovedEventHandler(string moduleKey, string moduleName);

    /// <summary>
    /// Has the same string and bool parameters as the module-selected callback, but without the
    /// index.
    /// </summary>
    public delegate void ApplicationListViewPersonalAreaModuleSelectedEventHandler(string moduleKey, string moduleName, string applicationKey, string applicationName, bool isIsolated);

    public delegate void ApplicationListViewRetryClickedEventHandler();

    public delegate void ApplicationListViewSearchChangedEventHandler(string currentSearch);
    
    public delegate void ApplicationListViewSearchModulesEventHandler();

    public delegate void ApplicationListViewShowEnvironmentDialogEventHandler();
}
