/*
 * Parameterless delegate, so handlers receive no data about the change.
 */
namespace ServiceStudio.Presenter
{
    public delegate void ShowConferenceAnnouncementChangedHandler();
}
