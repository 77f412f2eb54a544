/*
 * Binds the license messages script module to .NET: the container is pointed at the generated
 * script, and a Properties object is handed over as the native object named LicenseMessagesView.
 * Calls from the script land on Properties, which raises this module's GetLicenseMessages or
 * CallAction events. RefreshMessage goes the other way, asking the execution engine to run
 * refreshMessage on the script side. View and GetViewAdapter share one cached adapter.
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
	public interface ILicenseMessagesViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.ILicenseMessagesViewModule
	{
	}

	public class LicenseMessagesViewModule :
		ReactViewControl.ViewModuleContainer,
		ILicenseMessagesViewModuleReact
	{
		#region ViewAdapter
		
		public virtual ServiceStudio.View.ILicenseMessagesView View
		{ 
			get { return GetViewAdapter(""); }
		}
		
		/// <summary>
		/// The adapter is made once; a later call with another viewName still returns the first
		/// adapter and its name.
		/// </summary>
		internal ServiceStudio.View.ILicenseMessagesView GetViewAdapter(string viewName)
		{
			return view ?? (view = new LicenseMessagesViewAdapter(this, viewName));
		}
		ServiceStudio.View.ILicenseMessagesView view;
		
		#endregion
		
		#region Events
		
		public event LicenseMessagesViewGetLicenseMessagesEventHandler GetLicenseMessages;
		public event LicenseMessagesViewCallActionEventHandler CallAction;
		
		#endregion
		
		#region Methods
		
		public void RefreshMessage()
		{
			ExecutionEngine.ExecuteMethod(this, "refreshMessage");
		}
		
		#endregion
		
		#region Properties
		
		protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/LicenseMessages.view.js";
		protected override string NativeObjectName => "LicenseMessagesView";
		protected override string ModuleName => "LicenseMessages.view";
		protected override object CreateNativeObject() => new Properties(this);
		/// <summary>
		/// The event names handed to the container, one for each of the two events declared on this
		/// module.
		/// </summary>
		protected override string[] Events => new[] { "getLicenseMessages", "callAction" };
		
		#endregion
		
		#region Native Object
		
		internal interface IProperties
		{
			ViewLicenseMessage[] GetLicenseMessages();
			void CallAction(LicenseMessageSegmentType segmentType);
		}
		
		class Properties : IProperties
		{
			protected LicenseMessagesViewModule Owner { get; }
			public Properties(LicenseMessagesViewModule owner)
			{
				Owner = owner;
			}
			
			public ViewLicenseMessage[] GetLicenseMessages()
			{
				// Returns null when nobody has subscribed; with several handlers attached, only
				// the last handler's array comes back.
				return Owner.GetLicenseMessages?.Invoke();
			}
			
			public void CallAction(LicenseMessageSegmentType segmentType)
			{
				Owner.CallAction?.Invoke(segmentType);
			}
		}
		
		#endregion
	}
}
