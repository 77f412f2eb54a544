/*
 * Defines the announcement module: it names the script file, module and native object to load, and
 * lists the one event name the script can raise. CreateNativeObject hands the script a Properties
 * object whose method raises the module's CloseButtonClicked event.
 */
using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
	/// <summary>
	/// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
	/// </summary>
	public interface IGuidedAssistanceAnnouncementViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IGuidedAssistanceAnnouncementViewModule
	{
	}

	public class GuidedAssistanceAnnouncementViewModule: ViewModuleContainer, IGuidedAssistanceAnnouncementViewModuleReact
	{
		#region Events declarations

		public virtual IGuidedAssistanceAnnouncementView View => GetViewAdapter("");

		private IGuidedAssistanceAnnouncementView view;

		/// <summary>
		/// Builds the adapter on the first call and caches it, so later calls return the same
		/// adapter even if they pass a different viewName; View passes an empty name.
		/// </summary>
		internal IGuidedAssistanceAnnouncementView GetViewAdapter(string viewName) => view ?? (view = new GuidedAssistanceAnnouncementViewAdapter(this, viewName));

		public event GuidedAssistanceAnnouncementViewCloseButtonClickedEventHandler CloseButtonClicked;

		#endregion

		#region ViewModule implementation

		protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/GuidedAssistanceAnnouncement.view.js";

		protected override string NativeObjectName => "GuidedAssistanceAnnouncement";

		protected override string ModuleName => "GuidedAssistanceAnnouncement.view";

		protected override object CreateNativeObject() => new Properties(this);

		/// <summary>
		/// The entry matches Properties.CloseButtonClicked in camel case.
		/// </summary>
		protected override string[] Events => new[]
		{
			"closeButtonClicked", 
		};

		#endregion

		#region Events handlers proxy implementation

		#nullable disable

		internal interface IProperties
		{
			void CloseButtonClicked();
		}

		private class Properties : IProperties
		{
			protected GuidedAssistanceAnnouncementViewModule Owner { get; }

			public Properties(GuidedAssistanceAnnouncementViewModule owner)
			{
				Owner = owner;
			}

			/// <summary>
			/// With no subscriber the call does nothing.
			/// </summary>
			public void CloseButtonClicked() => Owner.CloseButtonClicked?.Invoke();
		}

		#nullable restore

		#endregion
	}
}
