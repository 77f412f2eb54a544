using System.Linq;
using ServiceStudio.UserSettings;

namespace ServiceStudio.View {
	/// <summary>
	/// Represents the abstraction of an application list module.
	/// </summary>
	public interface IApplicationListViewModule {
		/// <summary>
		/// Gets the associated application list view.
		/// </summary>
		/// <value>The application list view.</value>
		IApplicationListView View { get; }

		/// <summary>
		/// Occurs when the list is initialized and the server data is requested.
		/// </summary>
		event ApplicationListViewGetServerInfoEventHandler GetServerInfo;

		/// <summary>
		/// Occurs when the list is initialized and the applications data is requested.
		/// </summary>
		event ApplicationListViewGetAppsInfoEventHandler GetAppsInfo;

		/// <summary>
		/// Occurs when the list is initialized and the recent modules info is requested.
		/// </summary>
		event ApplicationListViewGetRecentModulesInfoEventHandler GetRecentModulesInfo;

		/// <summary>
		/// Occurs when the list is initialized and the PTA modules info is requested.
		/// </summary>
		event ApplicationListViewGetPTAModulesInfoEventHandler GetPTAModulesInfo;

		/// <summary>
		/// Occurs when the list is initialized and the Forge Updates info is requested.
		/// </summary>
		event ApplicationListViewGetForgeUpdatesInfoEventHandler GetForgeUpdatesInfo;

		/// <summary>
        /// Occurs when the user searches for reactive and traditional web applications.
        /// </summary>
        event ApplicationListViewSearchModulesEventHandler SearchModules;

		/// <summary>
		/// Occurs when invite button from no environments card is pressed
		/// </summary>
		event ApplicationListViewInviteMembersEventHandler InviteMembers;

		/// <summary>
		/// Occurs when the user clicks ... button from no environments card or in front of connected with label
		/// </summary>
		event ApplicationListViewShowEnvironmentDialogEventHandler ShowEnvironmentDialog;

		/// <summary>
        /// Occurs when the user double clicks in an application.
        /// </summary>
        event ApplicationListViewModuleSelectedEventHandler ModuleSelected;

		/// <summary>
		/// Occurs when the user single-click in a personal area module.
		/// </summary>
		event ApplicationListViewPersonalAreaModuleSelectedEventHandler PersonalAreaModuleSelected;

		/// <summary>
		/// Occurs when the user removes a personal area module.
		/// </summary>
		event ApplicationListViewPersonalAreaModuleRemovedEventHandler PersonalAreaModuleRemoved;


		/// <summary>
		/// Occurs when the user clicks on a specific app branch.
		/// </summary>
		event ApplicationListViewBranchSelectedEventHandler BranchSelected;

		/// <summary>
		/// Occurs when the user clicks on the personal area help link.
		/// </summary>
		event ApplicationListViewPersonalAreaHelpClickedEventHandler PersonalAreaHelpClicked;

		/// <summary>
		/// Occurs when the user clicks on the manage personal area link.
		/// </summary>
		event ApplicationListViewManagePersonalAreaClickedEventHandler ManagePersonalAreaClicked;

		/// <summary>
		/// Occurs when the user single click on an application.
		/// </summary>
		event ApplicationListViewApplicationSelectedEventHandler ApplicationSelected;


		/// <summary>
		/// Occurs when the user clicks on the Forge app update button.
		/// </summary>
		event ApplicationListViewForgeAppUpdateClickedEventHandler ForgeAppUpdateClicked;


		/// <summary>
		/// Occurs when the user clicks on the bell.
		/// </summary>
		event ApplicationListViewNotificationsBellClickedEventHandler NotificationsBellClicked;

		/// <summary>
		/// Occurs when the user clicks on the 'Retry' button when server is not accessible
		/// </summary>
		event ApplicationListViewRetryClickedEventHandler RetryClicked;

		/// <summary>
		/// Occurs when user enters a search query on the list 'Search modules'
		/// </summary>
		event ApplicationListViewSearchChangedEventHandler SearchChanged;

		/// <summary>
		/// Gets or sets a value indicating whether the connection is logged in to this server.
		/// </summary>
		/// <value><c>true</c> if logged in; otherwise, <c>false</c>.</value>
		bool IsLoggedIn { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether user can invite members.
		/// </summary>
		/// <value><c>true</c> if can invite members; otherwise, <c>false</c>.</value>
		bool CanInviteMembers { get; set; }

		/// <summary>
		/// Gets or sets the server name.
		/// </summary>
		/// <value>The server name.</value>
		string ServerName { get; set; }

		/// <summary>
		/// Gets or sets the server address.
		/// </summary>
		/// <value>The server address.</value>
		string ServerAddress { get; set; }

		/// <summary>
		/// Gets or sets the new app key.
		/// </summary>
		/// <value>The new app key.</value>
		string NewAppKey { get; set; }

		/// <summary>
		/// Refreshes the server info section.
		/// </summary>
		void RefreshServerInfo();

		/// <summary>
		/// Refreshes the apps list.
		/// </summary>
		void RefreshApps();

		/// <summary>
		/// Refreshes the recent apps list.
		/// </summary>
		void RefreshRecentModules();

		/// <summary>
		/// Refreshes the PTA module list.
		/// </summary>
		void RefreshPTAModules();

		/// <summary>
		/// Refreshes Forge update info,
		/// </summary>
		void RefreshForgeUpdates();

		/// <summary>
		/// Refreshes the invite members capabilities.
		/// </summary>
		/// <param name="canInviteMembers">If true, user can invite members to apps on portal</param>
		void RefreshInviteMembersCapabilities(bool canInviteMembers);


		/// <summary>
		/// It clears search query and scrolls to home.
		/// </summary>
		void ScrollToHome();
	}
}
