using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.REST.UI
{
    // NOTES:
    // - This class was generated from the platform file "View/ViewHost.ts".
    // - Any changes you make to this class will NOT be preserved.

    public partial class Messages
    {
        /// <summary>
        /// Calls from the JavaScript view into the plugin for the messages window.
        /// </summary>
        internal interface IProperties
        {
            void ContinueButtonClicked();
            Message[] GetMessages();
        }

        private class Properties : IProperties
        {
            protected Messages Owner { get; }

            public Properties(Messages owner)
            {
                Owner = owner;
            }

            public void ContinueButtonClicked()
            {
                // Ignored when no handler is attached.
                Owner.ContinueButtonClicked?.Invoke();
            }

            public Message[] GetMessages()
            {
                // Returns null when no handler is attached, so the window must handle having no
                // messages to show.
                var result = Owner.GetMessages?.Invoke();
                return result ?? null;
            }
        }
    }
}
