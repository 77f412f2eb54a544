/*
 * Gives the IDriftChatView contract over either the control or a bare module and forwards
 * subscriptions for the three click events to the wrapped component.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    class DriftChatViewAdapter : ViewAdapter<IDriftChatViewModuleReact>, IDriftChatView
    {
        public DriftChatViewAdapter(DriftChatView view) : base(view)
        {
        }

        public DriftChatViewAdapter(IDriftChatViewModuleReact module, string? viewName = null) : base(module, viewName)
        {
        }

        /// <summary>
        /// The adapter is its own view, so callers get back this same object.
        /// </summary>
        public IDriftChatView View => this;

        public event DriftChatViewPrimaryButtonClickEventHandler PrimaryButtonClick
        {
            add => ((IDriftChatViewModule)Component).PrimaryButtonClick += value;
            remove => ((IDriftChatViewModule)Component).PrimaryButtonClick -= value;
        }
        public event DriftChatViewSecondaryButtonClickEventHandler SecondaryButtonClick
        {
            add => ((IDriftChatViewModule)Component).SecondaryButtonClick += value;
            remove => ((IDriftChatViewModule)Component).SecondaryButtonClick -= value;
        }
        public event DriftChatViewDismissClickEventHandler DismissClick
        {
            add => ((IDriftChatViewModule)Component).DismissClick += value;
            remove => ((IDriftChatViewModule)Component).DismissClick -= value;
        }
        /// <summary>
        /// Explicit implementation that exposes the base ViewName through IWebView.
        /// </summary>
        string IWebView.ViewName => ViewName;
    }
}
