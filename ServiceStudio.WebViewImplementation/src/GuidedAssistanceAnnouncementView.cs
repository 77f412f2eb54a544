/*
 * Hosts the announcement module in a React view: the constructor creates the module, and the close
 * event's subscribers are stored on that module rather than on this view.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
	public class GuidedAssistanceAnnouncementView : ExtendedReactView, IGuidedAssistanceAnnouncementViewModule
	{
		/// <summary>
		/// Created lazily on first read and then reused.
		/// </summary>
		public IGuidedAssistanceAnnouncementView View => view ?? (view = new GuidedAssistanceAnnouncementViewAdapter(this));
		private IGuidedAssistanceAnnouncementView view;

		public GuidedAssistanceAnnouncementView() : base(new GuidedAssistanceAnnouncementViewModule()) {}

		protected new GuidedAssistanceAnnouncementViewModule MainModule => (GuidedAssistanceAnnouncementViewModule) base.MainModule;

		public event GuidedAssistanceAnnouncementViewCloseButtonClickedEventHandler CloseButtonClicked
		{
			add => MainModule.CloseButtonClicked += value;
			remove => MainModule.CloseButtonClicked -= value;
		}
	}
}
