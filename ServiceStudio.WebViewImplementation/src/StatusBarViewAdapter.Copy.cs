/*
 * Wraps a status bar module behind IStatusBarView. Each event subscription and each refresh or
 * save call passes straight on to Component, and the adapter adds no state of its own. It can be
 * built from the view control or from a module with an optional view name.
 */
namespace ServiceStudio.WebViewImplementation
{
    using ServiceStudio.View;
    using ServiceStudio.WebViewImplementation.Framework;
    using ReactViewControl;

    internal class StatusBarViewAdapter : ViewAdapter<IStatusBarViewModuleReact>, ServiceStudio.View.IStatusBarView
    {
        public StatusBarViewAdapter(StatusBarView view) : base(view) { }

        /// <summary>
        /// viewName defaults to null; the module container's View property passes an empty string
        /// instead.
        /// </summary>
        public StatusBarViewAdapter(IStatusBarViewModuleReact module, string viewName = null) : base(module, viewName) { }

        public ServiceStudio.View.IStatusBarView View
        {
            get
            {
                return this;
            }
        }

        #region IStatusBarViewModule

        /// <summary>
        /// Subscribing adds the handler to Component's event directly, so unsubscribing must pass
        /// the same delegate to take effect.
        /// </summary>
        public event StatusBarViewGetESpaceInfoEventHandler GetESpaceInfo
        {
            add { Component.GetESpaceInfo += value; }
            remove { Component.GetESpaceInfo -= value; }
        }
        public event StatusBarViewGetLoginInfoEventHandler GetLoginInfo
        {
            add { Component.GetLoginInfo += value; }
            remove { Component.GetLoginInfo -= value; }
        }
        public event StatusBarViewGetStatusMessageEventHandler GetStatusMessage
        {
            add { Component.GetStatusMessage += value; }
            remove { Component.GetStatusMessage -= value; }
        }
        public event StatusBarViewLoginInfoClickedEventHandler LoginInfoClicked
        {
            add { Component.LoginInfoClicked += value; }
            remove { Component.LoginInfoClicked -= value; }
        }

        /// <summary>
        /// Refresh and save calls each forward once, with no checks here.
        /// </summary>
        public void RefreshESpaceInfo()
        {
            Component.RefreshESpaceInfo();
        }

        public void RefreshLoginInfo()
        {
            Component.RefreshLoginInfo();
        }

        public void RefreshStatusMessage()
        {
            Component.RefreshStatusMessage();
        }

        public void SaveCompleted()
        {
            Component.SaveCompleted();
        }

        public void SaveStarted()
        {
            Component.SaveStarted();
        }

        /// <summary>
        /// Reports the base ViewName for the explicit IWebView member.
        /// </summary>
        string IWebView.ViewName => ViewName;

        #endregion
    }
}
