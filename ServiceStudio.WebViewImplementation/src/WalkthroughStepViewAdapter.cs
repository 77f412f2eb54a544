/*
 * Exposes a walkthrough step component as IWalkthroughStepView. On every member access it casts
 * the base Component to IWalkthroughStepViewModule and forwards the call. It is built over a
 * WalkthroughStepView control, from that control's View property, or over a
 * WalkthroughStepViewModule with a view name, from GetViewAdapter. It holds no state of its own,
 * so each read and write lands on the module's storage, and a handler added here is the one the
 * module raises.
 */
using System.Reactive.Subjects;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    class WalkthroughStepViewAdapter : ViewAdapter<IWalkthroughStepViewModuleReact>, IWalkthroughStepView
    {
        /// <summary>
        /// Wraps a hosted control; the base gets its view name from there.
        /// </summary>
        public WalkthroughStepViewAdapter(WalkthroughStepView view)
            : base(view) { }

        /// <summary>
        /// Wraps a module directly; viewName may be null, which the base receives as given.
        /// </summary>
        public WalkthroughStepViewAdapter(IWalkthroughStepViewModuleReact module, string viewName = null)
            : base(module, viewName) { }

        /// <summary>
        /// Returns the adapter itself, so callers that ask for View keep the same object.
        /// </summary>
        public IWalkthroughStepView View { get { return this; } }

        public event WalkthroughStepViewNextStepButtonClickedEventHandler NextStepButtonClicked
        {
            // The cast is repeated on each call, so a component without IWalkthroughStepViewModule
            // fails with InvalidCastException on first use, not when the adapter is built.
            add { ((IWalkthroughStepViewModule)this.Component).NextStepButtonClicked += value; }
            remove { ((IWalkthroughStepViewModule)this.Component).NextStepButtonClicked -= value; }
        }

        public event WalkthroughStepViewCloseButtonClickedEventHandler CloseButtonClicked
        {
            add { ((IWalkthroughStepViewModule)this.Component).CloseButtonClicked += value; }
            remove { ((IWalkthroughStepViewModule)this.Component).CloseButtonClicked -= value; }
        }

        public event WalkthroughStepViewUrlTextClickedEventHandler UrlTextClicked
        {
            add { ((IWalkthroughStepViewModule)this.Component).UrlTextClicked += value; }
            remove { ((IWalkthroughStepViewModule)this.Component).UrlTextClicked -= value; }
        }

        public string Description
        {
            get { return ((IWalkthroughStepViewModule)this.Component).Description; }
            set { ((IWalkthroughStepViewModule)this.Component).Description = value; }
        }

        public double TotalSteps
        {
            get { return ((IWalkthroughStepViewModule)this.Component).TotalSteps; }
            set { ((IWalkthroughStepViewModule)this.Component).TotalSteps = value; }
        }

        public double CurrentStep
        {
            get { return ((IWalkthroughStepViewModule)this.Component).CurrentStep; }
            set { ((IWalkthroughStepViewModule)this.Component).CurrentStep = value; }
        }

        public DialogPointerPosition PointTo
        {
            get { return ((IWalkthroughStepViewModule)this.Component).PointTo; }
            set { ((IWalkthroughStepViewModule)this.Component).PointTo = value; }
        }

        public UrlInfo UrlInfo
        {
            get { return ((IWalkthroughStepViewModule)this.Component).UrlInfo; }
            set { ((IWalkthroughStepViewModule)this.Component).UrlInfo = value; }
        }

        public IconInfo[] IconsInfo
        {
            get { return ((IWalkthroughStepViewModule)this.Component).IconsInfo; }
            set { ((IWalkthroughStepViewModule)this.Component).IconsInfo = value; }
        }

        /// <summary>
        /// Explicit implementation so that IWebView callers see the base ViewName.
        /// </summary>
        string IWebView.ViewName { get { return ViewName; } }
    }
}
