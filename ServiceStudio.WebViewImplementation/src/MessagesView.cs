/*
 * Exposes the messages panel as a control. It forwards its initial-info event and its
 * TelemetryData property to the messages module created in its constructor.
 */
using ServiceStudio.View;
using ReactViewControl;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation 
{
    public class MessagesView : ExtendedReactView, IMessagesViewModule
    {
		public IMessagesView View => view ?? (view = new MessagesViewAdapter(this));
		private IMessagesView view;

		public MessagesView() : base(new MessagesViewModule()) { }
		/// <summary>
		/// The cast holds because the constructor passes a MessagesViewModule to the base.
		/// </summary>
		protected new MessagesViewModule MainModule => (MessagesViewModule) base.MainModule;

		public event MessagesViewGetInitialMessagesInfoEventHandler GetInitialMessagesInfo
        {
            add => MainModule.GetInitialMessagesInfo += value;
            remove => MainModule.GetInitialMessagesInfo -= value;
        }
		public TelemetryInfoLegacy TelemetryData
		{
			get => MainModule.TelemetryData;
			set => MainModule.TelemetryData = value;
		}
	}
}
