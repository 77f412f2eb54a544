/*
 * Connects the application list's script view to .NET code in three layers.
 * ApplicationListViewModule holds the values the script reads: the login flag, the invite
 * permission, the server name and address, and the new app key. It raises one .NET event for each
 * callback the script makes through its Properties native object, and it passes the Refresh and
 * ScrollToHome calls to the script by method name. ApplicationListViewAdapter offers the same
 * IApplicationListView surface over the Component from its ViewAdapter base. The module creates
 * that adapter lazily and then keeps it.
 */
using System.Collections.Generic;
using ReactViewControl;
using ServiceStudio.PluginAPI;
using ServiceStudio.WebViewImplementation.Framework;
using ServiceStudio.View;
using ServiceStudio.Common;

namespace ServiceStudio.WebViewImplementation
{
  /// <summary>
  /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
  /// </summary>
  public interface IApplicationListViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IApplicationListViewModule
  {
  }

  /// <summary>
  /// Module container for the application list script. It supplies its ViewModuleContainer base
  /// with the overridden script source, names, event list and property values below, and with the
  /// native object that script callbacks go into.
  /// </summary>
  public class ApplicationListViewModule : ReactViewControl.ViewModuleContainer, ServiceStudio.View.IApplicationListViewModule, IApplicationListViewModuleReact
  {

    /// <summary>
    /// Adapter cache, filled by the first GetViewAdapter call and reused after that.
    /// </summary>
    IApplicationListView view;
    public virtual IApplicationListView View { get { return GetViewAdapter(""); } }
    /// <summary>
    /// Returns this module's single adapter and creates it on first use. The viewName is only read
    /// on that first call. If GetViewAdapter("list") runs first, a later View call returns the
    /// adapter built with "list". If View runs first, the adapter keeps "" whatever name later
    /// calls pass.
    /// </summary>
    internal IApplicationListView GetViewAdapter(string viewName) {
      // Only a null cache builds a new adapter. The cast to IApplicationListViewModuleReact
      // selects the adapter constructor that takes a module and a view name.
      if (view == null)
        view = new ApplicationListViewAdapter((IApplicationListViewModuleReact)this, viewName);
      return view;
    }

    /// <summary>
    /// Properties raises these events when the script calls the native method of the same name, and
    /// each one pairs with a camelCase entry in Events. The five Get...Info events return the data
    /// the script asked for. With no handler attached, the script gets the default value of the
    /// state type, which is null for a reference type. With several handlers attached, the caller
    /// gets the return value of the last one, as with any multicast delegate.
    /// </summary>
    public event ApplicationListViewGetServerInfoEventHandler GetServerInfo;
    public event ApplicationListViewGetAppsInfoEventHandler GetAppsInfo;
    public event ApplicationListViewGetRecentModulesInfoEventHandler GetRecentModulesInfo;
    public event ApplicationListViewGetPTAModulesInfoEventHandler GetPTAModulesInfo;
    public event ApplicationListViewGetForgeUpdatesInfoEventHandler GetForgeUpdatesInfo;
    public event ApplicationListViewSearchModulesEventHandler SearchModules;
    public event ApplicationListViewInviteMembersEventHandler InviteMembers;
    public event ApplicationListViewShowEnvironmentDialogEventHandler ShowEnvironmentDialog;
    public event ApplicationListViewModuleSelectedEventHandler ModuleSelected;
    public event ApplicationListViewPersonalAreaModuleSelectedEventHandler PersonalAreaModuleSelected;
    public event ApplicationListViewPersonalAreaModuleRemovedEventHandler PersonalAreaModuleRemoved;
    public event ApplicationListViewBranchSelectedEventHandler BranchSelected;
    public event ApplicationListViewPersonalAreaHelpClickedEventHandler PersonalAreaHelpClicked;
    public event ApplicationListViewManagePersonalAreaClickedEventHandler ManagePersonalAreaClicked;
    public event ApplicationListViewApplicationSelectedEventHandler ApplicationSelected;
    public event ApplicationListViewForgeAppUpdateClickedEventHandler ForgeAppUpdateClicked;
    public event ApplicationListViewNotificationsBellClickedEventHandler NotificationsBellClicked;
    public event ApplicationListViewRetryClickedEventHandler RetryClicked;
    public event ApplicationListViewSearchChangedEventHandler SearchChanged;

    /// <summary>
    /// These are plain auto-properties that PropertiesValues reads under camelCase keys. Setting
    /// one does nothing more than store the value.
    /// </summary>
    public bool IsLoggedIn { get; set; }

    public bool CanInviteMembers { get; set; }

    public string ServerName { get; set; }

    public string ServerAddress { get; set; }

    public string NewAppKey { get; set; }

    /// <summary>
    /// Each Refresh method and ScrollToHome passes this module and the script method's name as a
    /// string to ExecutionEngine. The compiler never checks that name against what the script
    /// exposes.
    /// </summary>
    public void RefreshServerInfo()
    {
      ExecutionEngine.ExecuteMethod(this, "refreshServerInfo");
    }
    public void RefreshApps()
    {
      ExecutionEngine.ExecuteMethod(this, "refreshApps");
    }
    public void RefreshRecentModules()
    {
      ExecutionEngine.ExecuteMethod(this, "refreshRecentModules");
    }
    public void RefreshPTAModules()
    {
      ExecutionEngine.ExecuteMethod(this, "refreshPTAModules");
    }
    public void RefreshForgeUpdates()
    {
      ExecutionEngine.ExecuteMethod(this, "refreshForgeUpdates");
    }
    /// <summary>
    /// Sends canInviteMembers as the argument of the script call. It does not assign the
    /// CanInviteMembers property, so that property keeps its old value unless it is set separately.
    /// </summary>
    public void RefreshInviteMembersCapabilities(bool canInviteMembers)
    {
      ExecutionEngine.ExecuteMethod(this, "refreshInviteMembersCapabilities", canInviteMembers);
    }
    public void ScrollToHome()
    {
      ExecutionEngine.ExecuteMethod(this, "scrollToHome");
    }

    /// <summary>
    /// Contract of the native object given to the script. It has one member for each entry of
    /// Events, in the same order, and each member turns a script call into the module event of the
    /// same name.
    /// </summary>
    internal interface IProperties
    {
      ApplicationListServerInfoState GetServerInfo();
      ApplicationListAppsState GetAppsInfo();
      ApplicationListRecentModulesState GetRecentModulesInfo();
      ApplicationListPTAModulesState GetPTAModulesInfo();
      ForgeUpdatesState GetForgeUpdatesInfo();
      void SearchModules();
      void InviteMembers();
      void ShowEnvironmentDialog();
      void ModuleSelected(string moduleKey, string moduleName, string applicationKey, string applicationName, bool isIsolated, double index);
      void PersonalAreaModuleSelected(string moduleKey, string moduleName, string applicationKey, string applicationName, bool isIsolated);
      void PersonalAreaModuleRemoved(string moduleKey, string moduleName);
      void BranchSelected(string branch);
      void PersonalAreaHelpClicked();
      void ManagePersonalAreaClicked();
      /// <summary>
      /// Carries the chosen application along with list height, scroll height and position, search
      /// text and app counts. All of these reach ApplicationSelected handlers unchanged.
      /// </summary>
      void ApplicationSelected(string key, string name, double index, double listHeight, double scrollHeight, double scrollPos, string searchChars, double visibleApps, double filteredApps);
      void ForgeAppUpdateClicked(string applicationKey);
      void NotificationsBellClicked(double numApps, double numAppsForge, double numAppsForgeOutdated);
      void RetryClicked();
      void SearchChanged(string currentSearch);
    }

    /// <summary>
    /// Path of the generated script bundle for this view.
    /// </summary>
    protected override string MainJsSource { get { return "/ServiceStudio.WebViewImplementation/Generated/ApplicationList.view.js"; } }
    /// <summary>
    /// Name used for the native object that CreateNativeObject returns. It differs from ModuleName.
    /// </summary>
    protected override string NativeObjectName { get { return "ApplicationList"; } }
    protected override string ModuleName { get { return "ApplicationList.view"; } }
    /// <summary>
    /// Builds a new Properties bound to this module on each call. The object holds only the owner
    /// reference, so all state stays on the module.
    /// </summary>
    protected override object CreateNativeObject() { return new Properties(this); }
    /// <summary>
    /// Names of the script callbacks in camelCase. Each one matches a Properties method and a
    /// module event, so adding a callback means changing all three, and the compiler does not check
    /// that they match. A new array is built on every read.
    /// </summary>
    protected override string[] Events { get { return new [] {"getServerInfo", "getAppsInfo", "getRecentModulesInfo", "getPTAModulesInfo", "getForgeUpdatesInfo", "searchModules", "inviteMembers", "showEnvironmentDialog", "moduleSelected", "personalAreaModuleSelected", "personalAreaModuleRemoved", "branchSelected", "personalAreaHelpClicked", "managePersonalAreaClicked", "applicationSelected", "forgeAppUpdateClicked", "notificationsBellClicked", "retryClicked", "searchChanged"}; } }
    /// <summary>
    /// Snapshot of the five script-visible values as name/value pairs, rebuilt on each read so it
    /// always reflects the current fields. ServerName, ServerAddress and NewAppKey stay null until
    /// they are set.
    /// </summary>
    protected override KeyValuePair<string, object>[] PropertiesValues { get { return new KeyValuePair<string, object>[] {new KeyValuePair<string, object>("isLoggedIn", IsLoggedIn), new KeyValuePair<string, object>("canInviteMembers", CanInviteMembers), new KeyValuePair<string, object>("serverName", ServerName), new KeyValuePair<string, object>("serverAddress", ServerAddress), new KeyValuePair<string, object>("newAppKey", NewAppKey)}; } }

    /// <summary>
    /// Native object the script calls. Each method checks whether the owner's event has handlers
    /// and, if so, invokes it. A callback with no listener does nothing, or returns a default
    /// value.
    /// </summary>
    private class Properties: IProperties
    {
      protected ApplicationListViewModule Owner { get; }
      public Properties(ApplicationListViewModule owner) { Owner = owner; }

      /// <summary>
      /// For example, with no GetServerInfo handler this returns
      /// default(ApplicationListServerInfoState) and does not throw.
      /// </summary>
      public ApplicationListServerInfoState GetServerInfo() { return Owner.GetServerInfo != null ? Owner.GetServerInfo() : default(ApplicationListServerInfoState); }
      public ApplicationListAppsState GetAppsInfo() { return Owner.GetAppsInfo != null ? Owner.GetAppsInfo() : default(ApplicationListAppsState); }
      public ApplicationListRecentModulesState GetRecentModulesInfo() { return Owner.GetRecentModulesInfo != null ? Owner.GetRecentModulesInfo() : default(ApplicationListRecentModulesState); }
      public ApplicationListPTAModulesState GetPTAModulesInfo() { return Owner.GetPTAModulesInfo != null ? Owner.GetPTAModulesInfo() : default(ApplicationListPTAModulesState); }
      public ForgeUpdatesState GetForgeUpdatesInfo() { return Owner.GetForgeUpdatesInfo != null ? Owner.GetForgeUpdatesInfo() : default(ForgeUpdatesState); }
      /// <summary>
      /// Void callbacks skip the invocation when no handler is attached, so script clicks with no
      /// listener are ignored.
      /// </summary>
      public void SearchModules() { if (Owner.SearchModules != null) Owner.SearchModules(); }
      public void InviteMembers() { if (Owner.InviteMembers != null) Owner.InviteMembers(); }
      public void ShowEnvironmentDialog() { if (Owner.ShowEnvironmentDialog != null) Owner.ShowEnvironmentDialog(); }
      public void ModuleSelected(string moduleKey, string moduleName, string applicationKey, string applicationName, bool isIsolated, double index) { if (Owner.ModuleSelected != null) Owner.ModuleSelected(moduleKey, moduleName, applicationKey, applicationName, isIsolated, index); }
      public void PersonalAreaModuleSelected(string moduleKey, string moduleName, string applicationKey, string applicationName, bool isIsolated) { if (Owner.PersonalAreaModuleSelected != null) Owner.PersonalAreaModuleSelected(moduleKey, moduleName, applicationKey, applicationName, isIsolated); }
      public void PersonalAreaModuleRemoved(string moduleKey, string moduleName) { if (Owner.PersonalAreaModuleRemoved != null) Owner.PersonalAreaModuleRemoved(moduleKey, moduleName); }
      public void BranchSelected(string branch) { if (Owner.BranchSelected != null) Owner.BranchSelected(branch); }
      public void PersonalAreaHelpClicked() { if (Owner.PersonalAreaHelpClicked != null) Owner.PersonalAreaHelpClicked(); }
      public void ManagePersonalAreaClicked() { if (Owner.ManagePersonalAreaClicked != null) Owner.ManagePersonalAreaClicked(); }
      public void ApplicationSelected(string key, string name, double index, double listHeight, double scrollHeight, double scrollPos, string searchChars, double visibleApps, double filteredApps) { if (Owner.ApplicationSelected != null) Owner.ApplicationSelected(key, name, index, listHeight, scrollHeight, scrollPos, searchChars, visibleApps, filteredApps); }
      public void ForgeAppUpdateClicked(string applicationKey) { if (Owner.ForgeAppUpdateClicked != null) Owner.ForgeAppUpdateClicked(applicationKey); }
      public void NotificationsBellClicked(double numApps, double numAppsForge, double numAppsForgeOutdated) { if (Owner.NotificationsBellClicked != null) Owner.NotificationsBellClicked(numApps, numAppsForge, numAppsForgeOutdated); }
      public void RetryClicked() { if (Owner.RetryClicked != null) Owner.RetryClicked(); }
      public void SearchChanged(string currentSearch) { if (Owner.SearchChanged != null) Owner.SearchChanged(currentSearch); }

    }

  }

  /// <summary>
  /// Dialog configuration for this view that adds nothing beyond DialogConfiguration.
  /// </summary>
  class ApplicationListViewDialogConfiguration : DialogConfiguration
  {

    public ApplicationListViewDialogConfiguration()
    {
    }

  }

  /// <summary>
  /// Implements IApplicationListView by forwarding every event, property and method to Component
  /// from the ViewAdapter base. It keeps no state of its own.
  /// </summary>
  class ApplicationListViewAdapter : ViewAdapter<IApplicationListViewModuleReact>, IApplicationListView
  {

    /// <summary>
    /// Wraps a whole ApplicationListView. The next constructor wraps a bare module with an optional
    /// view name, which is the form the module's GetViewAdapter uses.
    /// </summary>
    public ApplicationListViewAdapter(ApplicationListView view): base(view) {}
    public ApplicationListViewAdapter(IApplicationListViewModuleReact module, string viewName = null): base(module, viewName) {}

    /// <summary>
    /// Returns the adapter itself, because it already implements IApplicationListView.
    /// </summary>
    public IApplicationListView View { get { return this; } }
    /// <summary>
    /// Event accessors add and remove handlers directly on Component's event of the same name, so
    /// this class keeps no handler list.
    /// </summary>
    public event ApplicationListViewGetServerInfoEventHandler GetServerInfo { add { Component.GetServerInfo += value; } remove { Component.GetServerInfo -= value; } }
    public event ApplicationListViewGetAppsInfoEventHandler GetAppsInfo { add { Component.GetAppsInfo += value; } remove { Component.GetAppsInfo -= value; } }
    public event ApplicationListViewGetRecentModulesInfoEventHandler GetRecentModulesInfo { add { Component.GetRecentModulesInfo += value; } remove { Component.GetRecentModulesInfo -= value; } }
    public event ApplicationListViewGetPTAModulesInfoEventHandler GetPTAModulesInfo { add { Component.GetPTAModulesInfo += value; } remove { Component.GetPTAModulesInfo -= value; } }
    public event ApplicationListViewGetForgeUpdatesInfoEventHandler GetForgeUpdatesInfo { add { Component.GetForgeUpdatesInfo += value; } remove { Component.GetForgeUpdatesInfo -= value; } }
    public event ApplicationListViewSearchModulesEventHandler SearchModules { add { Component.SearchModules += value; } remove { Component.SearchModules -= value; } }
    public event ApplicationListViewInviteMembersEventHandler InviteMembers { add { Component.InviteMembers += value; } remove { Component.InviteMembers -= value; } }
    public event ApplicationListViewShowEnvironmentDialogEventHandler ShowEnvironmentDialog { add { Component.ShowEnvironmentDialog += value; } remove { Component.ShowEnvironmentDialog -= value; } }
    public event ApplicationListViewModuleSelectedEventHandler ModuleSelected { add { Component.ModuleSelected += value; } remove { Component.ModuleSelected -= value; } }
    public event ApplicationListViewPersonalAreaModuleSelectedEventHandler PersonalAreaModuleSelected { add { Component.PersonalAreaModuleSelected += value; } remove { Component.PersonalAreaModuleSelected -= value; } }
    public event ApplicationListViewPersonalAreaModuleRemovedEventHandler PersonalAreaModuleRemoved { add { Component.PersonalAreaModuleRemoved += value; } remove { Component.PersonalAreaModuleRemoved -= value; } }
    public event ApplicationListViewBranchSelectedEventHandler BranchSelected { add { Component.BranchSelected += value; } remove { Component.BranchSelected -= value; } }
    public event ApplicationListViewPersonalAreaHelpClickedEventHandler PersonalAreaHelpClicked { add { Component.PersonalAreaHelpClicked += value; } remove { Component.PersonalAreaHelpClicked -= value; } }
    public event ApplicationListViewManagePersonalAreaClickedEventHandler ManagePersonalAreaClicked { add { Component.ManagePersonalAreaClicked += value; } remove { Component.ManagePersonalAreaClicked -= value; } }
    public event ApplicationListViewApplicationSelectedEventHandler ApplicationSelected { add { Component.ApplicationSelected += value; } remove { Component.ApplicationSelected -= value; } }
    public event ApplicationListViewForgeAppUpdateClickedEventHandler ForgeAppUpdateClicked { add { Component.ForgeAppUpdateClicked += value; } remove { Component.ForgeAppUpdateClicked -= value; } }
    public event ApplicationListViewNotificationsBellClickedEventHandler NotificationsBellClicked { add { Component.NotificationsBellClicked += value; } remove { Component.NotificationsBellClicked -= value; } }
    public event ApplicationListViewRetryClickedEventHandler RetryClicked { add { Component.RetryClicked += value; } remove { Component.RetryClicked -= value; } }
    public event ApplicationListViewSearchChangedEventHandler SearchChanged { add { Component.SearchChanged += value; } remove { Component.SearchChanged -= value; } }

    /// <summary>
    /// Property accessors read and write Component's values directly, with no caching.
    /// </summary>
    public bool IsLoggedIn { get { return Component.IsLoggedIn; } set { Component.IsLoggedIn = value; } }
    public bool CanInviteMembers { get { return Component.CanInviteMembers; } set { Component.CanInviteMembers = value; } }
    public string ServerName { get { return Component.ServerName; } set { Component.ServerName = value; } }
    public string ServerAddress { get { return Component.ServerAddress; } set { Component.ServerAddress = value; } }
    public string NewAppKey { get { return Component.NewAppKey; } set { Component.NewAppKey = value; } }

    /// <summary>
    /// Each method passes the call to Component unchanged.
    /// </summary>
    public void RefreshServerInfo()
    {
      Component.RefreshServerInfo();
    }
    public void RefreshApps()
    {
      Component.RefreshApps();
    }
    public void RefreshRecentModules()
    {
      Component.RefreshRecentModules();
    }
    public void RefreshPTAModules()
    {
      Component.RefreshPTAModules();
    }
    public void RefreshForgeUpdates()
    {
      Component.RefreshForgeUpdates();
    }
    public void RefreshInviteMembersCapabilities(bool canInviteMembers)
    {
      Component.RefreshInviteMembersCapabilities(canInviteMembers);
    }
    public void ScrollToHome()
    {
      Component.ScrollToHome();
    }
    /// <summary>
    /// Explicit IWebView member that returns the ViewName kept by the ViewAdapter base.
    /// </summary>
    string IWebView.ViewName { get { return this.ViewName; } }

  }
}
