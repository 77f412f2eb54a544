using ServiceStudio.DragDrop;
using ServiceStudio.UserSettings;

namespace ServiceStudio.View {
	/// <summary>
	/// Represents the abstraction of an application details module.
	/// </summary>
	public interface IApplicationDetailsViewModule {

		/// <summary>
		/// Gets the associated application details view.
		/// </summary>
		/// <value>The application details view.</value>
		IApplicationDetailsView View { get; }

		/// <summary>
		/// Child module for the native apps panel.
		/// </summary>
		INativeAppsViewModule NativeApps { get; }

		/// <summary>
		/// Occurs when application details are needed.
		/// </summary>
		event ApplicationDetailsViewGetApplicationDetailsEventHandler GetApplicationDetails;

		/// <summary>
		/// Occurs when a module action button is clicked.
		/// </summary>
		event ApplicationDetailsViewModuleActionClickedEventHandler ModuleActionClicked;

		/// <summary>
		/// Occurs when the "creating module" state changes.
		/// </summary>
		event ApplicationDetailsViewNotifyIsCreatingModuleChangedEventHandler NotifyIsCreatingModuleChanged;

		/// <summary>
		/// Occurs when the "add dependency" button is clicked.
		/// </summary>
		event ApplicationDetailsViewAddDependencyClickedEventHandler AddDependencyClicked;

		/// <summary>
		/// Occurs when the "open dependency" button is clicked.
		/// </summary>
		event ApplicationDetailsViewOpenDependencyClickedEventHandler OpenDependencyClicked;

		/// <summary>
		/// Occurs when the "create module" button is clicked.
		/// </summary>
		event ApplicationDetailsViewCreateModuleClickedEventHandler CreateModuleClicked;

		/// <summary>
		/// Occurs when the "edit application" button is clicked.
		/// </summary>
		event ApplicationDetailsViewEditApplicationClickedEventHandler EditApplicationClicked;

		/// <summary>
		/// Occurs when the "delete application" button is clicked.
		/// </summary>
		event ApplicationDetailsViewDeleteApplicationClickedEventHandler DeleteApplicationClicked;

		/// <summary>
		/// Occurs when the "download application" button is clicked.
		/// </summary>
		event ApplicationDetailsViewDownloadApplicationClickedEventHandler DownloadApplicationClicked;

		/// <summary>
		/// Occurs when the "convert to service" button is clicked.
		/// </summary>
		event ApplicationDetailsViewConvertToServiceClickedEventHandler ConvertToServiceClicked;

		/// <summary>
		/// Occurs when the "open in browser" button is clicked.
		/// </summary>
		event ApplicationDetailsViewOpenInBrowserClickedEventHandler OpenInBrowserClicked;

		/// <summary>
		/// Occurs when the "home link" is clicked.
		/// </summary>
		event ApplicationDetailsViewHomeLinkClickedEventHandler HomeLinkClicked;

		/// <summary>
		/// Occurs when the "home link" becomes visible.
		/// </summary>
		event ApplicationDetailsViewHomeModuleBecameVisibleEventHandler HomeModuleBecameVisible;

		/// <summary>
		/// Occurs when the application details are needed and need to get the native app builder URL.
		/// </summary>
		event ApplicationDetailsViewGetNativeAppBuilderUrlEventHandler GetNativeAppBuilderUrl;

		/// <summary>
		/// Occurs when the application details are needed and need to get the pwa url
		/// </summary>
		event ApplicationDetailsViewGetPwaAppUrlEventHandler GetPwaAppUrl;

		/// <summary>
		/// Occurs when the selected tab changes.
		/// </summary>
		event ApplicationDetailsViewSelectedTabChangedEventHandler SelectedTabChanged;

		/// <summary>
		/// Occurs when any module open app button is clicked
		/// </summary>
		event ApplicationDetailsViewOpenAppEventHandler OpenApp;

		/// <summary>
		/// Occurs when any module go to doc button is clicked
		/// </summary>
		event ApplicationDetailsViewOpenDocEventHandler OpenDoc;

		/// <summary>
		/// Occurs when a PWA section toggle button is clicked
		/// </summary>
		event ApplicationDetailsViewTogglePWAEventHandler TogglePWA;

		/// <summary>
		/// Gets or sets a value indicating whether the home link is visible.
		/// </summary>
		/// <value><c>true</c> if the home link is visible; otherwise, <c>false</c>.</value>
		bool IsHomeLinkVisible { get; set; }

		/// <summary>
		/// This property indicates if we are in read-only mode.
		/// </summary>
		/// <value><c>true</c> if we are in read-only mode; otherwise, <c>false</c>.</value>
		bool IsReadOnly { get; set; }

		/// <summary>
		/// Gets or sets the application kind.
		/// </summary>
		/// <value>The application kind.</value>
		ApplicationKind ApplicationKind { get; set; }

		/// <summary>
		/// This property indicates if the NativeStore Module URL will be updated
		/// </summary>
		string NativeAppBuilderFrameName { get; set; }

		/// <summary>
		/// Gets or sets the server name.
		/// </summary>
		/// <value>The server name.</value>
		string ServerName { get; set; }

		/// <summary>
		/// Availability and selection of the distribution panel are tracked separately, so the
		/// panel can be available but not selected.
		/// </summary>
		bool IsDistributionPanelAvailable { get; set; }
		bool IsDistributionPanelSelected { get; set; }

		/// <summary>
		/// This method is called when application details change and the view must be re-initialized.
		/// </summary>
		void ApplicationDetailsChanged();

		/// <summary>
		/// Method that updates the NativeApp view to show an error state
		/// </summary>
		void ShowErrorOnNativeAppPanel();
	}
}
