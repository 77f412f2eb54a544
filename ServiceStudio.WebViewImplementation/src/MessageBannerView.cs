/*
 * Exposes a message banner as a control whose four events pass straight through to the banner
 * module that the constructor creates. Subscribing here adds the handler to the module's own
 * event, so both share one invocation list. Removing a handler needs the same delegate instance.
 * View wraps this control in an adapter.
 */
using ServiceStudio.View;
using ReactViewControl;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation 
{
    public class MessageBannerView : ExtendedReactView, IMessageBannerViewModule
    {
		/// <summary>
		/// The adapter is built on the first read and then reused for the life of the control.
		/// </summary>
		public IMessageBannerView View => view ?? (view = new MessageBannerViewAdapter(this));
		private IMessageBannerView view;

		public MessageBannerView() : base(new MessageBannerViewModule()) { }
		/// <summary>
		/// This hides the base property with a typed cast. The cast holds because the constructor
		/// passes a MessageBannerViewModule to the base.
		/// </summary>
		protected new MessageBannerViewModule MainModule => (MessageBannerViewModule) base.MainModule;

		public event MessageBannerViewGetInitialBannerMessageInfoEventHandler GetInitialBannerMessageInfo
        {
            add => MainModule.GetInitialBannerMessageInfo += value;
            remove => MainModule.GetInitialBannerMessageInfo -= value;
        }
        public event MessageBannerViewLinkClickedEventHandler LinkClicked
        {
            add => MainModule.LinkClicked += value;
            remove => MainModule.LinkClicked -= value;
        }
        public event MessageBannerViewButtonClickedEventHandler ButtonClicked
        {
            add => MainModule.ButtonClicked += value;
            remove => MainModule.ButtonClicked -= value;
        }
        public event MessageBannerViewCloseIconClickedEventHandler CloseIconClicked
        {
            add => MainModule.CloseIconClicked += value;
            remove => MainModule.CloseIconClicked -= value;
        }
    }
}
