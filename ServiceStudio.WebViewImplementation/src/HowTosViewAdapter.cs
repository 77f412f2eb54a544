/*
 * Presents a how-tos module or control as IHowTosView. LinkClicked subscriptions and Groups reads
 * and writes go straight to the component, and the adapter keeps no state of its own.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    internal class HowTosViewAdapter : ViewAdapter<IHowTosViewModuleReact>, IHowTosView
    {
        public HowTosViewAdapter(HowTosView view) : base(view)
        {
        }

        public HowTosViewAdapter(IHowTosViewModuleReact module, string viewName = null) : base(module, viewName)
        {
        }

        public IHowTosView View => this;

        public event ServiceStudio.View.HowTosViewLinkClickedEventHandler LinkClicked
        {
            add => Component.LinkClicked += value;
            remove => Component.LinkClicked -= value;
        }

        public ServiceStudio.View.HowTosGroup[] Groups
        {
            get => Component.Groups;
            set => Component.Groups = value;
        }

         /// <summary>
         /// Explicit IWebView member that returns the base adapter's ViewName.
         /// </summary>
         string ServiceStudio.View.IWebView.ViewName => this.ViewName;
    }
}
