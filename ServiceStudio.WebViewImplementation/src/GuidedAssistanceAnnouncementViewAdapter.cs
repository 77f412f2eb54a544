/*
 * Wraps either a whole announcement view or a bare module behind the view interface; the close
 * event's add and remove go straight to the wrapped Component, so handlers end up wherever
 * Component stores them.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
	#nullable disable

	internal class GuidedAssistanceAnnouncementViewAdapter : ViewAdapter<IGuidedAssistanceAnnouncementViewModuleReact>, IGuidedAssistanceAnnouncementView
	{
		public GuidedAssistanceAnnouncementViewAdapter(GuidedAssistanceAnnouncementView view) : base(view) { }

		public GuidedAssistanceAnnouncementViewAdapter(IGuidedAssistanceAnnouncementViewModuleReact module, string viewName = null) : base(module, viewName) {}

		public IGuidedAssistanceAnnouncementView View => this;

		public event GuidedAssistanceAnnouncementViewCloseButtonClickedEventHandler CloseButtonClicked
		{
			add => Component.CloseButtonClicked += value;
			remove => Component.CloseButtonClicked -= value;
		}

		/// <summary>
		/// Explicit implementation that returns the base class's ViewName.
		/// </summary>
		string IWebView.ViewName => ViewName;
	}

	#nullable restore
}
