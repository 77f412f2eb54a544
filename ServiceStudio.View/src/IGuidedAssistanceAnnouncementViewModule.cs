/*
 * Declares the contract for an announcement view with a View accessor and a close-button click
 * event.
 */
namespace ServiceStudio.View
{
    public interface IGuidedAssistanceAnnouncementViewModule
    {
        /*—————————————————————————————————————————————————————————————————————————*/
        /* PROPERTIES */
        /*—————————————————————————————————————————————————————————————————————————*/
        IGuidedAssistanceAnnouncementView View { get; }

        event GuidedAssistanceAnnouncementViewCloseButtonClickedEventHandler CloseButtonClicked;
    }
}
