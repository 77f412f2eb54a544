/*
 * Builds the control around a new DriftChat module and re-exposes the module's three button
 * events, so that subscribing on the control subscribes directly on the module.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
	public partial class DriftChatView : ExtendedReactView, IDriftChatViewModule
	{
		public DriftChatView() : base(new DriftChatViewModule())
		{
		}

		/// <summary>
		/// Hides the base property with a cast, because the constructor always passes a
		/// DriftChatViewModule.
		/// </summary>
		protected new DriftChatViewModule MainModule => (DriftChatViewModule)base.MainModule;
		public event DriftChatViewPrimaryButtonClickEventHandler PrimaryButtonClick
		{
			add => this.MainModule.PrimaryButtonClick += value;
			remove => this.MainModule.PrimaryButtonClick -= value;
		}
		public event DriftChatViewSecondaryButtonClickEventHandler SecondaryButtonClick
		{
			add => this.MainModule.SecondaryButtonClick += value;
			remove => this.MainModule.SecondaryButtonClick -= value;
		}
		public event DriftChatViewDismissClickEventHandler DismissClick
		{
			add => this.MainModule.DismissClick += value;
			remove => this.MainModule.DismissClick -= value;
		}
	}
}
