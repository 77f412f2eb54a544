/*
 * Presents a license messages view or module as ILicenseMessagesView by forwarding each event
 * subscription and RefreshMessage to the base class's Component, so callers can hold the view
 * contract without the concrete control.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.ViewImplementation;
using ReactViewControl;
using ServiceStudio.WebViewImplementation.Framework;
using BridaNia.Communication;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
	class LicenseMessagesViewAdapter :
		ViewAdapter<ILicenseMessagesViewModuleReact>,
		ILicenseMessagesView
	{
		public LicenseMessagesViewAdapter(LicenseMessagesView view) : base(view) { }
		
		/// <summary>
		/// Used from the module side; viewName defaults to null and is passed to the base as given.
		/// </summary>
		public LicenseMessagesViewAdapter(ILicenseMessagesViewModuleReact module, string viewName = null) : base(module, viewName) { }
		
		public ILicenseMessagesView View => this;
		
		public event ServiceStudio.View.LicenseMessagesViewGetLicenseMessagesEventHandler GetLicenseMessages
		{
			add { Component.GetLicenseMessages += value; }
			remove { Component.GetLicenseMessages -= value; }
		}
		
		public event ServiceStudio.View.LicenseMessagesViewCallActionEventHandler CallAction
		{
			add { Component.CallAction += value; }
			remove { Component.CallAction -= value; }
		}

		public void RefreshMessage()
		{
			Component.RefreshMessage();
		}

		/// <summary>
		/// Explicit IWebView member that exposes the ViewName held by the base adapter.
		/// </summary>
		string IWebView.ViewName => ViewName;
	}
}
