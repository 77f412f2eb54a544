/*
 * Bridges the messages script to .NET. The nested Properties object answers the script's request
 * for the initial messages by raising GetInitialMessagesInfo. TelemetryData is sent to the script
 * as its telemetryData property.
 */
using System.Collections.Generic;
using ServiceStudio.View;
using ReactViewControl;
using BridaNia.Internal.Db;

namespace ServiceStudio.WebViewImplementation 
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IMessagesViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IMessagesViewModule
    {
    }

    public class MessagesViewModule : ViewModuleContainer, IMessagesViewModuleReact
    {
		internal interface IProperties
		{
			MessagesInfo GetInitialMessagesInfo();
		}
		private class Properties : IProperties
		{
			protected MessagesViewModule Owner { get; }

			public Properties(MessagesViewModule owner) => this.Owner = owner;
			/// <summary>
			/// Returns default(MessagesInfo) when there is no handler. With several handlers, the
			/// last handler's result wins.
			/// </summary>
			public MessagesInfo GetInitialMessagesInfo() => Owner.GetInitialMessagesInfo == null ? default(MessagesInfo) : Owner.GetInitialMessagesInfo();
		}

        public virtual IMessagesView View => GetViewAdapter("");
        private IMessagesView view;
        /// <summary>
        /// Only one adapter is cached, and the name passed on the first call sticks for later
        /// calls.
        /// </summary>
        internal IMessagesView GetViewAdapter(string viewName) => view ?? (view = new MessagesViewAdapter(this, viewName));

        public event MessagesViewGetInitialMessagesInfoEventHandler GetInitialMessagesInfo;
		/// <summary>
		/// This is a plain auto-property that stays null until it is set.
		/// </summary>
		public TelemetryInfoLegacy TelemetryData { get; set; }
		
        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/Messages.view.js";
        protected override string NativeObjectName => "MessagesView";
        protected override string ModuleName => "Messages.view";
        protected override object CreateNativeObject() => new Properties(this);
        protected override string[] Events => new [] {"getInitialMessagesInfo"};
		/// <summary>
		/// A new one-entry array is built on each read, so it carries whatever TelemetryData holds
		/// at that moment.
		/// </summary>
		protected override KeyValuePair<string, object>[] PropertiesValues => new [] {new KeyValuePair<string, object>("telemetryData", this.TelemetryData)};
	}
}
