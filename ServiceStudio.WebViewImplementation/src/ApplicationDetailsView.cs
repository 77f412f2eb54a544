/*
 * Wraps ApplicationDetailsViewModule in an ExtendedReactView control and re-exposes its whole
 * surface: nineteen events, seven settable properties, two notification methods and the NativeApps
 * child. Every one of those members forwards to MainModule. Apart from the lazily built adapter
 * the control holds no state, so anything set or subscribed here is immediately visible on the
 * module. Callers that need the IApplicationDetailsView contract read View instead of using the
 * control directly.
 */
using ReactViewControl;
using ServiceStudio.WebViewImplementation.Framework;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
	public class ApplicationDetailsView : ExtendedReactView, IApplicationDetailsViewModule
	{
		private IApplicationDetailsView view;
		/// <summary>
		/// Built from this control on first read and then reused, so every caller shares one
		/// ApplicationDetailsViewAdapter.
		/// </summary>
		public IApplicationDetailsView View => view ?? (view = new ApplicationDetailsViewAdapter(this));
		
		/// <summary>
		/// The module is created here and passed to the base class; the typed MainModule below
		/// depends on receiving this instance back.
		/// </summary>
		public ApplicationDetailsView() : base(new ApplicationDetailsViewModule())
		{
			
		}
		
		/// <summary>
		/// Hides the base property with a cast to the concrete module type, giving the forwarding
		/// members access to the module's own events and properties.
		/// </summary>
		protected new ApplicationDetailsViewModule MainModule => (ApplicationDetailsViewModule)base.MainModule;
		
		/// <summary>
		/// Each accessor pair adds or removes on the module's event of the same name, so the
		/// handler list lives on the module and handlers attached before or after construction of
		/// the adapter are shared.
		/// </summary>
		public event ApplicationDetailsViewGetApplicationDetailsEventHandler GetApplicationDetails
		{
			add => MainModule.GetApplicationDetails += value;
			remove => MainModule.GetApplicationDetails -= value;
		}
		public event ApplicationDetailsViewModuleActionClickedEventHandler ModuleActionClicked
		{
			add => MainModule.ModuleActionClicked += value;
			remove => MainModule.ModuleActionClicked -= value;
		}
		public event ApplicationDetailsViewNotifyIsCreatingModuleChangedEventHandler NotifyIsCreatingModuleChanged
		{
			add => MainModule.NotifyIsCreatingModuleChanged += value;
			remove => MainModule.NotifyIsCreatingModuleChanged -= value;
		}
		public event ApplicationDetailsViewAddDependencyClickedEventHandler AddDependencyClicked
		{
			add => MainModule.AddDependencyClicked += value;
			remove => MainModule.AddDependencyClicked -= value;
		}
		public event ApplicationDetailsViewOpenDependencyClickedEventHandler OpenDependencyClicked
		{
			add => MainModule.OpenDependencyClicked += value;
			remove => MainModule.OpenDependencyClicked -= value;
		}
		public event ApplicationDetailsViewCreateModuleClickedEventHandler CreateModuleClicked
		{
			add => MainModule.CreateModuleClicked += value;
			remove => MainModule.CreateModuleClicked -= value;
		}
		public event ApplicationDetailsViewEditApplicationClickedEventHandler EditApplicationClicked
		{
			add => MainModule.EditApplicationClicked += value;
			remove => MainModule.EditApplicationClicked -= value;
		}
		public event ApplicationDetailsViewDeleteApplicationClickedEventHandler DeleteApplicationClicked
		{
			add => MainModule.DeleteApplicationClicked += value;
			remove => MainModule.DeleteApplicationClicked -= value;
		}
		public event ApplicationDetailsViewDownloadApplicationClickedEventHandler DownloadApplicationClicked
		{
			add => MainModule.DownloadApplicationClicked += value;
			remove => MainModule.DownloadApplicationClicked -= value;
		}
		public event ApplicationDetailsViewConvertToServiceClickedEventHandler ConvertToServiceClicked
		{
			add => MainModule.ConvertToServiceClicked += value;
			remove => MainModule.ConvertToServiceClicked -= value;
		}
		public event ApplicationDetailsViewOpenInBrowserClickedEventHandler OpenInBrowserClicked
		{
			add => MainModule.OpenInBrowserClicked += value;
			remove => MainModule.OpenInBrowserClicked -= value;
		}
		public event ApplicationDetailsViewHomeLinkClickedEventHandler HomeLinkClicked
		{
			add => MainModule.HomeLinkClicked += value;
			remove => MainModule.HomeLinkClicked -= value;
		}
		public event ApplicationDetailsViewHomeModuleBecameVisibleEventHandler HomeModuleBecameVisible
		{
			add => MainModule.HomeModuleBecameVisible += value;
			remove => MainModule.HomeModuleBecameVisible -= value;
		}
		public event ApplicationDetailsViewGetNativeAppBuilderUrlEventHandler GetNativeAppBuilderUrl
		{
			add => MainModule.GetNativeAppBuilderUrl += value;
			remove => MainModule.GetNativeAppBuilderUrl -= value;
		}
		public event ApplicationDetailsViewSelectedTabChangedEventHandler SelectedTabChanged
		{
			add => MainModule.SelectedTabChanged += value;
			remove => MainModule.SelectedTabChanged -= value;
		}
		public event ApplicationDetailsViewOpenAppEventHandler OpenApp
		{
			add => MainModule.OpenApp += value;
			remove => MainModule.OpenApp -= value;
		}
		public event ApplicationDetailsViewOpenDocEventHandler OpenDoc
		{
			add => MainModule.OpenDoc += value;
			remove => MainModule.OpenDoc -= value;
		}
		public event ApplicationDetailsViewTogglePWAEventHandler TogglePWA
		{
			add => MainModule.TogglePWA += value;
			remove => MainModule.TogglePWA -= value;
		}
		public event ApplicationDetailsViewGetPwaAppUrlEventHandler GetPwaAppUrl
		{
			add => MainModule.GetPwaAppUrl += value;
			remove => MainModule.GetPwaAppUrl -= value;
		}
		
		/// <summary>
		/// Getters read and setters write the module directly with no local copy, so a read after a
		/// set returns whatever value the module holds at that moment.
		/// </summary>
		public bool IsHomeLinkVisible { get => MainModule.IsHomeLinkVisible; set { MainModule.IsHomeLinkVisible = value; } }
		public bool IsReadOnly { get => MainModule.IsReadOnly; set { MainModule.IsReadOnly = value; } }
		public ApplicationKind ApplicationKind { get => MainModule.ApplicationKind; set { MainModule.ApplicationKind = value; } }
		public string NativeAppBuilderFrameName { get => MainModule.NativeAppBuilderFrameName; set { MainModule.NativeAppBuilderFrameName = value; } }
		public string ServerName { get => MainModule.ServerName; set { MainModule.ServerName = value; } }
		public bool IsDistributionPanelAvailable { get => MainModule.IsDistributionPanelAvailable; set { MainModule.IsDistributionPanelAvailable = value; } }
		public bool IsDistributionPanelSelected { get => MainModule.IsDistributionPanelSelected; set { MainModule.IsDistributionPanelSelected = value; } }
		
		/// <summary>
		/// Both calls pass straight through to the module; the control adds no checks or ordering
		/// of its own around them.
		/// </summary>
		public void ApplicationDetailsChanged() => MainModule.ApplicationDetailsChanged();
		public void ShowErrorOnNativeAppPanel() => MainModule.ShowErrorOnNativeAppPanel();
		
		/// <summary>
		/// Fetched from MainModule on every read rather than stored in the control.
		/// </summary>
		public INativeAppsViewModule NativeApps => MainModule.NativeApps;
	}
}
