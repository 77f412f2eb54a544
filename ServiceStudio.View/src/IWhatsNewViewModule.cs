namespace ServiceStudio.View
{
    /// <summary>
    /// This interface wraps IView to make it easier to test the view module 
    /// </summary>
    public interface IWhatsNewViewModule
    {
        /// <summary>
        /// Exposes the underlying view so tests can replace it behind this wrapper.
        /// </summary>
        IWhatsNewView View { get; }
        event WhatsNewViewGetWhatsNewEventHandler GetWhatsNew;
        event WhatsNewViewToggleHideWhatsNewOnStartupEventHandler ToggleHideWhatsNewOnStartup;
        bool ShowHideWhatsNewOnStartupCheckbox { get; set; }
        bool HideWhatsNewOnStartup { get; set; }

        /// <summary>
        /// Re-reads content through GetWhatsNew, so subscribe to that event before calling this.
        /// </summary>
        void RefreshContent();
    }
}
