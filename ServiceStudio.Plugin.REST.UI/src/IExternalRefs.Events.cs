/*
 * Adds events to the external-references view: it pulls a string array of references from a
 * subscriber, and its continue and cancel events pass no data.
 */
namespace ServiceStudio.Plugin.REST.UI
{
    public partial interface IExternalRefs
    {
        event ExternalRefsContinueButtonClickedEventHandler ContinueButtonClicked;
        event ExternalRefsCancelButtonClickedEventHandler CancelButtonClicked;
        event ExternalRefsGetExternalRefsEventHandler GetExternalRefs;
    }

    public delegate void ExternalRefsContinueButtonClickedEventHandler();
    public delegate void ExternalRefsCancelButtonClickedEventHandler();
    /// <summary>
    /// RestClientWithExternalRefsCreator subscribes to this event with a handler that never returns
    /// null.
    /// </summary>
    public delegate string[] ExternalRefsGetExternalRefsEventHandler();
}
