/*
 * Hosts the Standard Edition trial banner web view as a control. The constructor gives the base a
 * new StandardEditionTrialBannerViewModule. StartTrialClicked and CloseButtonClicked subscriptions
 * pass straight through to that module's events, which the script side raises.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.Telemetry;
using System.Runtime.CompilerServices;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
	public class StandardEditionTrialBannerView : ExtendedReactView, IStandardEditionTrialBannerViewModule
	{
		public StandardEditionTrialBannerView() : base(new StandardEditionTrialBannerViewModule()) { }
		
		/// <summary>
		/// Created on first read and cached, so all callers share one adapter over this control.
		/// </summary>
		public IStandardEditionTrialBannerView View => view ?? (view = new StandardEditionTrialBannerViewAdapter(this));
		IStandardEditionTrialBannerView view;
		
		protected StandardEditionTrialBannerViewModule MainModule => (StandardEditionTrialBannerViewModule)base.MainModule;
		
		public event StandardEditionTrialBannerViewStartTrialClickedEventHandler StartTrialClicked
		{
			add { MainModule.StartTrialClicked += value; }
			remove { MainModule.StartTrialClicked -= value; }
		}
		
		public event StandardEditionTrialBannerViewCloseButtonClickedEventHandler CloseButtonClicked
		{
			add { MainModule.CloseButtonClicked += value; }
			remove { MainModule.CloseButtonClicked -= value; }
		}
	}
}
