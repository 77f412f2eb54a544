/*
 * Connects the banner script to .NET. A nested Properties object is handed out as the native
 * object, and each of its methods raises the matching module event. The script asks for the
 * initial banner info and reports link, button and close clicks. The overrides name the script
 * bundle, the native object and the list of events.
 */
using ServiceStudio.View;
using ReactViewControl;
using BridaNia.Internal.Db;

namespace ServiceStudio.WebViewImplementation 
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IMessageBannerViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IMessageBannerViewModule
    {
    }

    public class MessageBannerViewModule : ViewModuleContainer, IMessageBannerViewModuleReact
    {
		internal interface IProperties
		{
			MessageBannerInfo GetInitialBannerMessageInfo();
			void LinkClicked();
			void ButtonClicked();
			void CloseIconClicked();
		}
		/// <summary>
		/// Properties is nested, so it can read each event's delegate directly, which outside code
		/// cannot.
		/// </summary>
		private class Properties : IProperties
		{
			protected MessageBannerViewModule Owner { get; }

			public Properties(MessageBannerViewModule owner) => this.Owner = owner;
			/// <summary>
			/// Returns default(MessageBannerInfo) when nothing is subscribed. With several
			/// handlers, C# returns the last handler's result.
			/// </summary>
			public MessageBannerInfo GetInitialBannerMessageInfo() => Owner.GetInitialBannerMessageInfo == null ? default(MessageBannerInfo) : Owner.GetInitialBannerMessageInfo();
			/// <summary>
			/// The call is null-conditional, so a click with no subscribers does nothing.
			/// </summary>
			public void LinkClicked() { Owner.LinkClicked?.Invoke(); }
			public void ButtonClicked() { Owner.ButtonClicked?.Invoke(); }
			public void CloseIconClicked() { Owner.CloseIconClicked?.Invoke(); }
		}

        public virtual IMessageBannerView View => GetViewAdapter("");
        private IMessageBannerView view;
        /// <summary>
        /// The viewName only counts on the first call. If View is read first, the cached adapter
        /// keeps the name "", and a later call with any other name returns that same adapter.
        /// </summary>
        internal IMessageBannerView GetViewAdapter(string viewName) => view ?? (view = new MessageBannerViewAdapter(this, viewName));

        public event MessageBannerViewGetInitialBannerMessageInfoEventHandler GetInitialBannerMessageInfo;
        public event MessageBannerViewLinkClickedEventHandler LinkClicked;
        public event MessageBannerViewButtonClickedEventHandler ButtonClicked;
        public event MessageBannerViewCloseIconClickedEventHandler CloseIconClicked;

        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/MessageBanner.view.js";
        protected override string NativeObjectName => "MessageBannerView";
        protected override string ModuleName => "MessageBanner.view";
        protected override object CreateNativeObject() => new Properties(this);
        /// <summary>
        /// The names are the camelCase forms of the Properties methods, in the same order.
        /// </summary>
        protected override string[] Events => new [] {"getInitialBannerMessageInfo", "linkClicked", "buttonClicked", "closeIconClicked"};
    }
}
