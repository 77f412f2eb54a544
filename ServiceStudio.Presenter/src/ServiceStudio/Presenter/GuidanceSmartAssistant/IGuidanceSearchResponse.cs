namespace ServiceStudio.Presenter.GuidanceSmartAssistant
{
    /// <summary>
    /// The guidance service's answer to a search typed by the user.
    /// </summary>
    public interface IGuidanceSearchResponse : IGuidanceResponse
    {
    }

    /// <summary>
    /// The guidance service's suggestions for the element the user is working on.
    /// </summary>
    public interface IGuidanceSuggestionsResponse : IGuidanceResponse
    {
    }
}
