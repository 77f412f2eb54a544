/*
 * Binds the trial banner script module to .NET: the container loads the generated banner script
 * and exposes a Properties object as the native object named StandardEditionTrialBannerView. When
 * the script calls StartTrialClicked or CloseButtonClicked on that object, Properties raises the
 * matching event on this module. Traffic runs only from script to .NET, since the module declares
 * no methods that call into the script.
 */
using ReactViewControl;
using BridaNia.RuntimeCommon;
using ServiceStudio.View;
using BridaNia.GuidedTour.ViewImplementation;
using System.Runtime.CompilerServices;
using BridaNia.Communication;
using BridaNia.GuidedTour.Framework;

namespace ServiceStudio.WebViewImplementation
{
	/// <summary>
	/// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
	/// </summary>
	public interface IStandardEditionTrialBannerViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IStandardEditionTrialBannerViewModule
	{
	}

	public class StandardEditionTrialBannerViewModule :
		ReactViewControl.ViewModuleContainer,
		IStandardEditionTrialBannerViewModuleReact
	{
		#region ViewAdapter
		
		public virtual ServiceStudio.View.IStandardEditionTrialBannerView View
		{ 
			get { return GetViewAdapter(""); }
		}
		
		/// <summary>
		/// Caches the first adapter built; the viewName of later calls is ignored, and View always
		/// passes an empty name.
		/// </summary>
		internal ServiceStudio.View.IStandardEditionTrialBannerView GetViewAdapter(string viewName)
		{
			return view ?? (view = new StandardEditionTrialBannerViewAdapter(this, viewName));
		}
		ServiceStudio.View.IStandardEditionTrialBannerView view;
		
		#endregion
		
		#region Events
		
		public event StandardEditionTrialBannerViewStartTrialClickedEventHandler StartTrialClicked;
		public event StandardEditionTrialBannerViewCloseButtonClickedEventHandler CloseButtonClicked;
		
		#endregion
		
		#region Properties
		
		protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/StandardEditionTrialBanner.view.js";
		protected override string NativeObjectName => "StandardEditionTrialBannerView";
		protected override string ModuleName => "StandardEditionTrialBanner.view";
		protected override object CreateNativeObject() => new Properties(this);
		/// <summary>
		/// The event names handed to the container, one for each event declared on this module.
		/// </summary>
		protected override string[] Events => new[] { "startTrialClicked", "closeButtonClicked" };
		
		#endregion
		
		#region Native Object
		
		internal interface IProperties
		{
			void StartTrialClicked();
			void CloseButtonClicked();
		}
		
		class Properties : IProperties
		{
			protected StandardEditionTrialBannerViewModule Owner { get; }
			public Properties(StandardEditionTrialBannerViewModule owner)
			{
				Owner = owner;
			}
			
			public void StartTrialClicked()
			{
				// A click with no subscriber is ignored without error.
				Owner.StartTrialClicked?.Invoke();
			}
			
			public void CloseButtonClicked()
			{
				Owner.CloseButtonClicked?.Invoke();
			}
		}
		
		#endregion
	}
}
