/*
 * Bridges the mini hub script to .NET through a nested Properties object exposed as the native
 * object. Its methods turn the script's close and link calls into module events. They answer
 * content requests by raising GetContent. The overrides name the script bundle, the native object
 * and the three events.
 */
using ServiceStudio.View;
using ReactViewControl;
using BridaNia.Internal.Db;

namespace ServiceStudio.WebViewImplementation 
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IMiniHubViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IMiniHubViewModule
    {
    }

    public class MiniHubViewModule : ViewModuleContainer, IMiniHubViewModuleReact
    {
		internal interface IProperties
		{
			void CloseButtonClicked();
			void LinkClicked(string title, string url, string parentTitle);
			MiniHubStatusAndContent GetContent();
		}
		private class Properties : IProperties
		{
			protected MiniHubViewModule Owner { get; }

			public Properties(MiniHubViewModule owner) => this.Owner = owner;
			public void CloseButtonClicked() { Owner.CloseButtonClicked?.Invoke(); }
			/// <summary>
			/// Title, url and parentTitle pass through unchanged, null included. Nothing happens if
			/// there is no subscriber.
			/// </summary>
			public void LinkClicked(string title, string url, string parentTitle) { Owner.LinkClicked?.Invoke(title, url, parentTitle); }
			/// <summary>
			/// Returns default(MiniHubStatusAndContent) when nothing is subscribed. Otherwise the
			/// last handler's result is returned.
			/// </summary>
			public MiniHubStatusAndContent GetContent() => Owner.GetContent == null ? default(MiniHubStatusAndContent) : Owner.GetContent();
		}

        public virtual IMiniHubView View => GetViewAdapter("");
        private IMiniHubView view;
        /// <summary>
        /// The adapter is built once, so later calls ignore the viewName they pass.
        /// </summary>
        internal IMiniHubView GetViewAdapter(string viewName) => view ?? (view = new MiniHubViewAdapter(this, viewName));

        public event MiniHubViewCloseButtonClickedEventHandler CloseButtonClicked;
        public event MiniHubViewLinkClickedEventHandler LinkClicked;
        public event MiniHubViewGetContentEventHandler GetContent;

        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/MiniHub.view.js";
        protected override string NativeObjectName => "MiniHubView";
        protected override string ModuleName => "MiniHub.view";
        protected override object CreateNativeObject() => new Properties(this);
        protected override string[] Events => new [] {"closeButtonClicked", "linkClicked", "getContent"};
    }
}
