/*
 * Adapts the messages control or module to the messages view interface. The event and
 * TelemetryData are forwarded to the base adapter's Component. Callers can also create a child
 * view inside a named placeholder. A dialog configuration that turns off cursor inheritance sits
 * beside it.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;
using System.Windows;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// Represents messages view dialog configuration.
    /// </summary>
    internal class MessagesViewDialogConfiguration : DialogConfiguration
    {
        // Indicates cursor should be inherited or not
        public override bool InheritsCursor => false;
    }

    internal class MessagesViewAdapter : ViewAdapter<IMessagesViewModuleReact>, IMessagesView
    {
        public MessagesViewAdapter(MessagesView view) : base(view)
        {
        }
        public MessagesViewAdapter(IMessagesViewModuleReact module, string viewName = null) : base(module, viewName)
        {
        }

        public IMessagesView View => this;
        public event MessagesViewGetInitialMessagesInfoEventHandler GetInitialMessagesInfo { add => Component.GetInitialMessagesInfo += value; remove => Component.GetInitialMessagesInfo -= value; }
        public TelemetryInfoLegacy TelemetryData { get => Component.TelemetryData; set => Component.TelemetryData = value; }

        /// <summary>
        /// The module name is the placeholder plus a fixed suffix, so "details" becomes
        /// "details-inner-view". The inner view is created against this adapter's Component.
        /// </summary>
        public T CreateInnerView<T>(string placeholder) where T : IWebView
        {
            return ViewRegistry.NewModule<T>(this.Component, placeholder + "-inner-view");
        }
        string IWebView.ViewName { get { return this.ViewName; } }
    }
}
