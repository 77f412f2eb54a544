using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

// --- Generative Types
//   ApplicationListView : IApplicationListViewModule

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// Application List
    /// </summary>
    public class ApplicationListView : ExtendedReactView, ServiceStudio.View.IApplicationListViewModule
    {
        /// <summary>
        /// Adapter cached on first request, so later calls get the same instance.
        /// </summary>
        private IApplicationListView view;

        public IApplicationListView View => this.view ?? (this.view = new ApplicationListViewAdapter(this));

        /// <summary>
        /// The main module is created here and kept by the base class; MainModule below casts it
        /// back to this type.
        /// </summary>
        public ApplicationListView() : base(new ApplicationListViewModule())
        {
        }

        #region Auxiliary Properties

        /// <summary>
        /// The cast holds because the constructor always passes an ApplicationListViewModule.
        /// </summary>
        new protected ApplicationListViewModule MainModule => (ApplicationListViewModule)base.MainModule;

        #endregion

        
        /// <summary> 
        /// Event raised to obtain the current server info.
        /// </summary> 
        public event ApplicationListViewGetServerInfoEventHandler GetServerInfo
        {
            // Events are stored on the main module, so handlers added before or after the script
            // loads end up in the same place.
            add     { this.MainModule.GetServerInfo += value; }
            remove  { this.MainModule.GetServerInfo -= value; }
        }
        
        /// <summary> 
        /// Event raised to obtain the new apps info.
        /// </summary> 
        public event ApplicationListViewGetAppsInfoEventHandler GetAppsInfo
        {
            add     { this.MainModule.GetAppsInfo += value; }
            remove  { this.MainModule.GetAppsInfo -= value; }
        }
        
        /// <summary> 
        /// Event raised to obtain the list of recent modules.
        /// </summary> 
        public event ApplicationListViewGetRecentModulesInfoEventHandler GetRecentModulesInfo
        {
            add     { this.MainModule.GetRecentModulesInfo += value; }
            remove  { this.MainModule.GetRecentModulesInfo -= value; }
        }
        
        /// <summary> 
        /// Event raised to obtain the list of Personal Area modules.
        /// </summary> 
        public event ApplicationListViewGetPTAModulesInfoEventHandler GetPTAModulesInfo
        {
            add     { this.MainModule.GetPTAModulesInfo += value; }
            remove  { this.MainModule.GetPTAModulesInfo -= value; }
        }
        
        /// <summary> 
        /// Event raised to obtain the list of New Forge Updates for all apps in the current environment.
        /// </summary> 
        public event ApplicationListViewGetForgeUpdatesInfoEventHandler GetForgeUpdatesInfo
        {
            add     { this.MainModule.GetForgeUpdatesInfo += value; }
            remove  { this.MainModule.GetForgeUpdatesInfo -= value; }
        }
        
        /// <summary> 
        /// Event raised when the user types in the search box.
        /// </summary> 
        public event ApplicationListViewSearchModulesEventHandler SearchModules
        {
            // SearchModules and SearchChanged are separate events, so handling one does not cover
            // the other.
            add     { this.MainModule.SearchModules += value; }
            remove  { this.MainModule.SearchModules -= value; }
        }
        
        /// <summary> 
        /// Event raised when the user clicks the invite members option.
        /// </summary> 
        public event ApplicationListViewInviteMembersEventHandler InviteMembers
        {
            add     { this.MainModule.InviteMembers += value; }
            remove  { this.MainModule.InviteMembers -= value; }
        }
        
        /// <summary> 
        /// Event raised when the user clicks the manage environment option.
        /// </summary> 
        public event ApplicationListViewShowEnvironmentDialogEventHandler ShowEnvironmentDialog
        {
            add     { this.MainModule.ShowEnvironmentDialog += value; }
            remove  { this.MainModule.ShowEnvironmentDialog -= value; }
        }
        
        /// <summary> 
        /// Event raised when the user clicks to open module.
        /// </summary> 
        public event ApplicationListViewModuleSelectedEventHandler ModuleSelected
        {
            add     { this.MainModule.ModuleSelected += value; }
            remove  { this.MainModule.ModuleSelected -= value; }
        }
        
        /// <summary> 
        /// Event raised when the user clicks to open a Personal Area module.
        /// </summary> 
        public event ApplicationListViewPersonalAreaModuleSelectedEventHandler PersonalAreaModuleSelected
        {
            add     { this.MainModule.PersonalAreaModuleSelected += value; }
            remove  { this.MainModule.PersonalAreaModuleSelected -= value; }
        }
        
        /// <summary> 
        /// Event raised when the user clicks to remove a Personal Area module.
        /// </summary> 
        public event ApplicationListViewPersonalAreaModuleRemovedEventHandler PersonalAreaModuleRemoved
        {
            add     { this.MainModule.PersonalAreaModuleRemoved += value; }
            remove  { this.MainModule.PersonalAreaModuleRemoved -= value; }
        }
        
        /// <summary> 
        /// Event raised when the user selects a different Personal Area Branch.
        /// </summary> 
        public event ApplicationListViewBranchSelectedEventHandler BranchSelected
        {
            add     { this.MainModule.BranchSelected += value; }
            remove  { this.MainModule.BranchSelected -= value; }
        }
        
        /// <summary> 
        /// Event raised when the user clicks the Personal Area Help icon.
        /// </summary> 
        public event ApplicationListViewPersonalAreaHelpClickedEventHandler PersonalAreaHelpClicked
        {
            add     { this.MainModule.PersonalAreaHelpClicked += value; }
            remove  { this.MainModule.PersonalAreaHelpClicked -= value; }
        }
        
        /// <summary> 
        /// Event raised when the user clicks the Personal Area Management icon.
        /// </summary> 
        public event ApplicationListViewManagePersonalAreaClickedEventHandler ManagePersonalAreaClicked
        {
            add     { this.MainModule.ManagePersonalAreaClicked += value; }
            remove  { this.MainModule.ManagePersonalAreaClicked -= value; }
        }
        
        /// <summary> 
        /// Event raised when the user clicks to open app.
        /// </summary> 
        public event ApplicationListViewApplicationSelectedEventHandler ApplicationSelected
        {
            add     { this.MainModule.ApplicationSelected += value; }
            remove  { this.MainModule.ApplicationSelected -= value; }
        }
        
        /// <summary> 
        /// Event raised when the user clicks to check in new Forge Updates.
        /// </summary> 
        public event ApplicationListViewForgeAppUpdateClickedEventHandler ForgeAppUpdateClicked
        {
            add     { this.MainModule.ForgeAppUpdateClicked += value; }
            remove  { this.MainModule.ForgeAppUpdateClicked -= value; }
        }
        
        /// <summary> 
        /// Event raised when the user clicked the notifications bell icon and available alerts are going to be shown.
        /// </summary> 
        public event ApplicationListViewNotificationsBellClickedEventHandler NotificationsBellClicked
        {
            add     { this.MainModule.NotificationsBellClicked += value; }
            remove  { this.MainModule.NotificationsBellClicked -= value; }
        }
        
        /// <summary> 
        /// Event raised when the user clicked retry button to re-attempt authentications.
        /// </summary> 
        public event ApplicationListViewRetryClickedEventHandler RetryClicked
        {
            add     { this.MainModule.RetryClicked += value; }
            remove  { this.MainModule.RetryClicked -= value; }
        }
        
        /// <summary> 
        /// Event raised when the user changed the search box text.
        /// </summary> 
        public event ApplicationListViewSearchChangedEventHandler SearchChanged
        {
            add     { this.MainModule.SearchChanged += value; }
            remove  { this.MainModule.SearchChanged -= value; }
        }

        /// <summary> 
        /// Determines whether the user is logged in to the selected server.
        /// </summary> 
        public bool IsLoggedIn
        {
            // Reads and writes go straight to the main module, so this view keeps no copy of its
            // own.
            get     { return this.MainModule.IsLoggedIn; }
            set     { this.MainModule.IsLoggedIn = value; }
        }

        /// <summary> 
        /// Determines whether the user can invite members.
        /// </summary> 
        public bool CanInviteMembers
        {
            get     { return this.MainModule.CanInviteMembers; }
            set     { this.MainModule.CanInviteMembers = value; }
        }

        /// <summary> 
        /// Name of the selected server.
        /// </summary> 
        public string ServerName
        {
            get     { return this.MainModule.ServerName; }
            set     { this.MainModule.ServerName = value; }
        }

        /// <summary> 
        /// URL of the selected server.
        /// </summary> 
        public string ServerAddress
        {
            get     { return this.MainModule.ServerAddress; }
            set     { this.MainModule.ServerAddress = value; }
        }

        /// <summary> 
        /// Key of a newly created application.
        /// </summary> 
        public string NewAppKey
        {
            // Set alongside RefreshApps when the list needs to pick out a newly created
            // application.
            get     { return this.MainModule.NewAppKey; }
            set     { this.MainModule.NewAppKey = value; }
        }

        /// <summary>
        /// Reloads the list of servers and current environment information.
        /// </summary>
        public void RefreshServerInfo()
        {
            this.MainModule.RefreshServerInfo();
        }

        /// <summary>
        /// Reloads the list of applications.
        /// </summary>
        public void RefreshApps()
        {
            this.MainModule.RefreshApps();
        }

        /// <summary>
        /// Reloads the list of recent modules.
        /// </summary>
        public void RefreshRecentModules()
        {
            this.MainModule.RefreshRecentModules();
        }

        /// <summary>
        /// Reloads the list of Personal Area modules.
        /// </summary>
        public void RefreshPTAModules()
        {
            this.MainModule.RefreshPTAModules();
        }

        /// <summary>
        /// Reloads the list of Forge Updates for all the apps in the current environment.
        /// </summary>
        public void RefreshForgeUpdates()
        {
            this.MainModule.RefreshForgeUpdates();
        }

        /// <summary>
        /// Change invite members capabilities.
        /// </summary>
        public void RefreshInviteMembersCapabilities(bool canInviteMembers)
        {
            // Passes the new value along as a call; the CanInviteMembers property above is a
            // separate setting and this call does not change it.
            this.MainModule.RefreshInviteMembersCapabilities(canInviteMembers);
        }

        /// <summary>
        /// Scroll the list of applications to Personal Area "home".
        /// </summary>
        public void ScrollToHome()
        {
            // Only passes the request on to the script; this view does no scrolling itself.
            this.MainModule.ScrollToHome();
        }
    }
}
