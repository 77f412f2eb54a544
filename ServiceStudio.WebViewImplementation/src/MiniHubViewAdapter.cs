/*
 * Adapts the mini hub control or module to the mini hub view interface. Its three events are
 * forwarded to the Component held by the base adapter. The dialog settings used for the mini hub
 * are declared alongside.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;
using BridaNia.RuntimeCommon;
using System.Windows;

namespace ServiceStudio.WebViewImplementation
{
    class MiniHubViewDialogConfiguration : DialogConfiguration
    {
        /// <summary>
        /// Turns off the title bar for this dialog. All other settings keep their base defaults.
        /// </summary>
        public override bool ShowTitleBar => false;
    }
    internal class MiniHubViewAdapter : ViewAdapter<IMiniHubViewModuleReact>, IMiniHubView
    {
        public MiniHubViewAdapter(MiniHubView view) : base(view)
        {
        }
        public MiniHubViewAdapter(IMiniHubViewModuleReact module, string viewName = null) : base(module, viewName)
        {
        }

        public IMiniHubView View => this;
        public event MiniHubViewCloseButtonClickedEventHandler CloseButtonClicked { add => Component.CloseButtonClicked += value; remove => Component.CloseButtonClicked -= value; }
        public event MiniHubViewLinkClickedEventHandler LinkClicked { add => Component.LinkClicked += value; remove => Component.LinkClicked -= value; }
        public event MiniHubViewGetContentEventHandler GetContent { add => Component.GetContent += value; remove => Component.GetContent -= value; }

        string IWebView.ViewName { get { return this.ViewName; } }
    }
}
