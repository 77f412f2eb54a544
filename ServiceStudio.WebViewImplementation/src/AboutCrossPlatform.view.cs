/*
 * Connects the AboutCrossPlatform script module to .NET code. AboutCrossPlatformView creates an
 * AboutCrossPlatformViewModule and forwards its event and both string properties to it. The module
 * sends those strings to the script under camelCase keys. When the script calls LicensesClick on
 * the module's Properties object, the module raises the C# LicensesClick event.
 * AboutCrossPlatformViewAdapter presents either the control or the module as
 * IAboutCrossPlatformView, and it too forwards everything to the module.
 */
using System.Collections.Generic;
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    // <view>

    public class AboutCrossPlatformView : ExtendedReactView, IAboutCrossPlatformViewModule
    {
        private IAboutCrossPlatformView view;
        /// <summary>
        /// The adapter is created on first read and cached, so every caller gets the same one, and
        /// it wraps this control rather than the module.
        /// </summary>
        public IAboutCrossPlatformView View => view ?? (view = new AboutCrossPlatformViewAdapter(this));

        public AboutCrossPlatformView() : base(new AboutCrossPlatformViewModule()) { }

        /// <summary>
        /// The cast relies on base.MainModule still being the AboutCrossPlatformViewModule passed
        /// in the constructor.
        /// </summary>
        protected AboutCrossPlatformViewModule MainModule => (AboutCrossPlatformViewModule)base.MainModule;

        /// <summary>
        /// Handlers are stored on the module, so they run when the script reaches
        /// Properties.LicensesClick.
        /// </summary>
        public event AboutCrossPlatformViewLicensesClickEventHandler LicensesClick { add => MainModule.LicensesClick += value; remove => MainModule.LicensesClick -= value; }

        /// <summary>
        /// The value is stored on the module and reaches the script only through PropertiesValues.
        /// </summary>
        public string ProductVersion { get => MainModule.ProductVersion; set => MainModule.ProductVersion = value; }

        public string ProductBuildId { get => MainModule.ProductBuildId; set => MainModule.ProductBuildId = value; }
    }

    // </view>
}

namespace ServiceStudio.WebViewImplementation
{
    // <view>

    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IAboutCrossPlatformViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IAboutCrossPlatformViewModule
    {
    }

    public class AboutCrossPlatformViewModule : ViewModuleContainer, IAboutCrossPlatformViewModuleReact, IAboutCrossPlatformViewModule
    {
        private IAboutCrossPlatformView? view;
        public virtual IAboutCrossPlatformView View => GetViewAdapter("");
        /// <summary>
        /// The first call creates and caches the adapter, and later calls return it whatever
        /// viewName they pass, so View yields whichever adapter was created first.
        /// </summary>
        internal IAboutCrossPlatformView GetViewAdapter(string? viewName) => view ?? (view = new AboutCrossPlatformViewAdapter(this, viewName));

        public event AboutCrossPlatformViewLicensesClickEventHandler? LicensesClick;

        public string ProductVersion { get; set; }

        public string ProductBuildId { get; set; }

        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/AboutCrossPlatform.view.js";

        /// <summary>
        /// The script uses this name to reach the object built by CreateNativeObject.
        /// </summary>
        protected override string NativeObjectName => "AboutCrossPlatform";

        protected override string ModuleName => "AboutCrossPlatform.view";

        protected override object CreateNativeObject() => new Properties(this);

        /// <summary>
        /// The single script event, matching Properties.LicensesClick.
        /// </summary>
        protected override string[] Events =>
        [
            "licensesClick"
        ];

        /// <summary>
        /// A new array is built on each read, so it carries the latest values set on the two
        /// properties.
        /// </summary>
        protected override KeyValuePair<string, object>[] PropertiesValues =>
        [
            new KeyValuePair<string, object>("productVersion", ProductVersion),
            new KeyValuePair<string, object>("productBuildId", ProductBuildId)
        ];
        private class Properties : IProperties
        {
            protected AboutCrossPlatformViewModule Owner { get; }

            public Properties(AboutCrossPlatformViewModule owner)
            {
                Owner = owner;
            }
            /// <summary>
            /// Nothing happens when no handler is attached.
            /// </summary>
            public void LicensesClick() => Owner.LicensesClick?.Invoke();
        }

        internal interface IProperties
        {
            void LicensesClick();
        }
    }

    internal class AboutCrossPlatformViewAdapter : ViewAdapter<IAboutCrossPlatformViewModuleReact>, IAboutCrossPlatformView
    {
        public AboutCrossPlatformViewAdapter(AboutCrossPlatformView view) : base(view) { }
        /// <summary>
        /// viewName goes to the base ViewAdapter and later surfaces through IWebView.ViewName.
        /// </summary>
        public AboutCrossPlatformViewAdapter(IAboutCrossPlatformViewModuleReact module, string? viewName = null) : base(module, viewName)
        { }

        public IAboutCrossPlatformView View => this;

        /// <summary>
        /// Component is the wrapped module, so the adapter and the control share one set of
        /// handlers and values.
        /// </summary>
        public event AboutCrossPlatformViewLicensesClickEventHandler LicensesClick { add => Component.LicensesClick += value; remove => Component.LicensesClick -= value; }

        public string ProductVersion { get => Component.ProductVersion; set => Component.ProductVersion = value; }

        public string ProductBuildId { get => Component.ProductBuildId; set => Component.ProductBuildId = value; }

        string IWebView.ViewName => ViewName;
    }
    // </view>

    /// <summary>
    /// Simple dialog configuration.
    /// </summary>
    internal class AboutCrossPlatformViewDialogConfiguration : Framework.DialogConfiguration { }
}
