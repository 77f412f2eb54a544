/*
 * Wraps the banner control or module in an adapter that meets the banner view interface. Each
 * event subscription is forwarded to the Component held by the base adapter. A dialog
 * configuration type for the banner sits beside it.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;
using System.Windows;

namespace ServiceStudio.WebViewImplementation
{
    class MessageBannerViewDialogConfiguration : DialogConfiguration
    {
        /// <summary>
        /// The constructor is empty, so every dialog setting keeps the base default.
        /// </summary>
        public MessageBannerViewDialogConfiguration()
        {
        }
    }

    internal class MessageBannerViewAdapter : ViewAdapter<IMessageBannerViewModuleReact>, IMessageBannerView
    {
        public MessageBannerViewAdapter(MessageBannerView view) : base(view)
        {
        }
        /// <summary>
        /// The module uses this constructor and passes its own view name. The name is optional and
        /// defaults to null.
        /// </summary>
        public MessageBannerViewAdapter(IMessageBannerViewModuleReact module, string viewName = null) : base(module, viewName)
        {
        }

        /// <summary>
        /// Returns the adapter itself as the view interface.
        /// </summary>
        public IMessageBannerView View => this;
        public event MessageBannerViewGetInitialBannerMessageInfoEventHandler GetInitialBannerMessageInfo { add => Component.GetInitialBannerMessageInfo += value; remove => Component.GetInitialBannerMessageInfo -= value; }
        public event MessageBannerViewLinkClickedEventHandler LinkClicked { add => Component.LinkClicked += value; remove => Component.LinkClicked -= value; }
        public event MessageBannerViewButtonClickedEventHandler ButtonClicked { add => Component.ButtonClicked += value; remove => Component.ButtonClicked -= value; }
        public event MessageBannerViewCloseIconClickedEventHandler CloseIconClicked { add => Component.CloseIconClicked += value; remove => Component.CloseIconClicked -= value; }

        /// <summary>
        /// This is an explicit interface member, so IWebView callers get the base adapter's
        /// ViewName.
        /// </summary>
        string IWebView.ViewName { get { return this.ViewName; } }
    }
}
