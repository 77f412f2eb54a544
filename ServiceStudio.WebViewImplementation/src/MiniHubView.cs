/*
 * Exposes the mini hub as a control. Its close, link and content events pass straight through to
 * the mini hub module made in its constructor. View wraps the control in an adapter that is built
 * on first use.
 */
using ServiceStudio.View;
using ReactViewControl;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation 
{
    public class MiniHubView : ExtendedReactView, IMiniHubViewModule
    {
		public IMiniHubView View => view ?? (view = new MiniHubViewAdapter(this));
		private IMiniHubView view;

		public MiniHubView() : base(new MiniHubViewModule()) { }
		/// <summary>
		/// Hides the base property with a typed cast, which holds because the constructor supplies
		/// a MiniHubViewModule.
		/// </summary>
		protected new MiniHubViewModule MainModule => (MiniHubViewModule) base.MainModule;

		public event MiniHubViewCloseButtonClickedEventHandler CloseButtonClicked
        {
            add => MainModule.CloseButtonClicked += value;
            remove => MainModule.CloseButtonClicked -= value;
        }
        public event MiniHubViewLinkClickedEventHandler LinkClicked
        {
            add => MainModule.LinkClicked += value;
            remove => MainModule.LinkClicked -= value;
        }
        public event MiniHubViewGetContentEventHandler GetContent
        {
            add => MainModule.GetContent += value;
            remove => MainModule.GetContent -= value;
        }
    }
}
