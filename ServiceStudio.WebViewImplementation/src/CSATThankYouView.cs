/*
 * Hosts the CSAT thank-you script module, whose only traffic is a close notification from script
 * to .NET. CSATThankYouView forwards subscriptions to its main module. The module's Properties
 * object raises Close when the script calls it, and the adapter exposes the same event as
 * ICSATThankYouView. The module overrides no PropertiesValues, so it sends no property values to
 * the script.
 */
using ServiceStudio.View;
using ReactViewControl;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public class CSATThankYouView : ExtendedReactView, ICSATThankYouViewModule
    {
        ICSATThankYouView? view;
        /// <summary>
        /// Created lazily around the control and cached for later reads.
        /// </summary>
        public ICSATThankYouView View => view ??= new CSATThankYouViewAdapter(this);

        public CSATThankYouView() 
        : base(new CSATThankYouViewModule())
        {
        }
        
        /// <summary>
        /// The cast is valid because the constructor hands the base a CSATThankYouViewModule.
        /// </summary>
        protected new CSATThankYouViewModule MainModule => (CSATThankYouViewModule)base.MainModule;

        public event CSATThankYouViewCloseEventHandler Close
        {
            add { MainModule.Close += value; }
            remove { MainModule.Close -= value; }
        }
    }

    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface ICSATThankYouViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.ICSATThankYouViewModule
    {
    }

    public class CSATThankYouViewModule : ViewModuleContainer, ICSATThankYouViewModuleReact
    {
        ICSATThankYouView? view;
        public virtual ICSATThankYouView View => GetViewAdapter("");
        /// <summary>
        /// Caches on the first call. A later call with a different viewName still gets the first
        /// adapter back.
        /// </summary>
        internal ICSATThankYouView GetViewAdapter(string viewName) => view ??= new CSATThankYouViewAdapter((ICSATThankYouViewModuleReact)this, viewName);

        public event CSATThankYouViewCloseEventHandler? Close;

        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/CSATThankYou.view.js";
        protected override string NativeObjectName => "CSATThankYou";
        protected override string ModuleName => "CSATThankYou.view";

        protected override object CreateNativeObject() => new Properties(this);
        /// <summary>
        /// The only script event, named as the camelCase form of IProperties.Close.
        /// </summary>
        protected override string[] Events => new[]
        {
            "close",
        };

        internal interface IProperties
        {
            void Close();
        }

        private class Properties : IProperties
        {
            protected CSATThankYouViewModule Owner { get; }

            public Properties(CSATThankYouViewModule owner)
            {
                Owner = owner;
            }

            /// <summary>
            /// Does nothing when no handler is subscribed.
            /// </summary>
            public void Close() => Owner.Close?.Invoke();
        }
    }
    
    /// <summary>
    /// Fixes both width and height; every other setting comes from the base class.
    /// </summary>
    class CSATThankYouViewDialogConfiguration : DialogConfiguration
    {
        public override int Width => 490;
        public override int Height => 110;
    }

    class CSATThankYouViewAdapter : ViewAdapter<ICSATThankYouViewModuleReact>, ICSATThankYouView
    {
        public CSATThankYouViewAdapter(CSATThankYouView view) : base(view) { }

        public CSATThankYouViewAdapter(ICSATThankYouViewModuleReact module, string? viewName = null) : base(module, viewName)
        {
        }

        public ICSATThankYouView View => this;
        public event CSATThankYouViewCloseEventHandler Close
        {
            add => Component.Close += value;
            remove => Component.Close -= value;
        }
        string IWebView.ViewName => ViewName;
    }
}
