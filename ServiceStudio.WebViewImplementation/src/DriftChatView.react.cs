/*
 * Connects the DriftChat script module to .NET by naming its script source and module and by
 * exposing a native object that script calls for each button event. Calls to that native object
 * raise the matching .NET event on the module.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
	/// <summary>
	/// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
	/// </summary>
	public interface IDriftChatViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IDriftChatViewModule
	{
	}

	public class DriftChatViewModule : ViewModuleContainer, IDriftChatViewModuleReact
	{
		IDriftChatView view;
		public virtual IDriftChatView View
		{
			get
			{ 
				// Uses an empty view name; the adapter created first is cached and reused, so a
				// name passed on a later call to GetViewAdapter is ignored.
				return GetViewAdapter("");
			}
		}
		internal IDriftChatView GetViewAdapter(string viewName)
		{
			return view ??= new DriftChatViewAdapter(this, viewName);
		}

		public event DriftChatViewPrimaryButtonClickEventHandler PrimaryButtonClick;
		public event DriftChatViewSecondaryButtonClickEventHandler SecondaryButtonClick;
		public event DriftChatViewDismissClickEventHandler DismissClick;

		protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/DriftChat.view.js";
		protected override string NativeObjectName => "DriftChat";
		protected override string ModuleName => "DriftChat.view";
		
		protected override object CreateNativeObject()
		{
			return new Properties(this);
		}
		/// <summary>
		/// Event names on the script side, paired in order with the three methods of IProperties.
		/// </summary>
		protected override string[] Events => new []{"primaryButtonClick", "secondaryButtonClick", "dismissClick"};
		internal interface IProperties
		{
			void PrimaryButtonClick();
			void SecondaryButtonClick();
			void DismissClick();
		}
		/// <summary>
		/// Native object passed to script; each call re-raises the matching event on the owning
		/// module and does nothing when that event has no subscribers.
		/// </summary>
		class Properties: IProperties
		{
			protected DriftChatViewModule Owner { get; private set; }
			public Properties(DriftChatViewModule owner)
			{
				this.Owner = owner;
			}
			public void PrimaryButtonClick()
			{
				Owner.PrimaryButtonClick?.Invoke();
			}
			public void SecondaryButtonClick()
			{
				Owner.SecondaryButtonClick?.Invoke();
			}
			public void DismissClick()
			{
				Owner.DismissClick?.Invoke();
			}
		}
	}
}
