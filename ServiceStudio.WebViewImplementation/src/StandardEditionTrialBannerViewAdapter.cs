/*
 * Wraps a trial banner view or module as IStandardEditionTrialBannerView, forwarding each event
 * subscription to the base class's Component. The banner contract has no methods, only the two
 * click events.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.ViewImplementation;
using ReactViewControl;
using ServiceStudio.WebViewImplementation.Framework;
using BridaNia.Communication;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
	class StandardEditionTrialBannerViewAdapter :
		ViewAdapter<IStandardEditionTrialBannerViewModuleReact>,
		IStandardEditionTrialBannerView
	{
		public StandardEditionTrialBannerViewAdapter(StandardEditionTrialBannerView view) : base(view) { }
		
		/// <summary>
		/// Module-side constructor; viewName defaults to null and is passed to the base as given.
		/// </summary>
		public StandardEditionTrialBannerViewAdapter(IStandardEditionTrialBannerViewModuleReact module, string viewName = null) : base(module, viewName) { }
		
		public IStandardEditionTrialBannerView View => this;
		
		public event ServiceStudio.View.StandardEditionTrialBannerViewStartTrialClickedEventHandler StartTrialClicked
		{
			add { Component.StartTrialClicked += value; }
			remove { Component.StartTrialClicked -= value; }
		}
		
		public event ServiceStudio.View.StandardEditionTrialBannerViewCloseButtonClickedEventHandler CloseButtonClicked
		{
			add { Component.CloseButtonClicked += value; }
			remove { Component.CloseButtonClicked -= value; }
		}

		/// <summary>
		/// Explicit IWebView member returning the name held by the base adapter.
		/// </summary>
		string IWebView.ViewName => ViewName;
	}
}
