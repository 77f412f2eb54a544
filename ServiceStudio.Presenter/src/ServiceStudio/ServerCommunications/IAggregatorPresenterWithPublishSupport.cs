namespace ServiceStudio.ServerCommunications
{
    /// <summary>
    /// A module tab (aggregator) that publishes through the server communications: the publish
    /// support of a top-level presenter, as the aggregator presenters declare it.
    /// </summary>
    public interface IAggregatorPresenterWithPublishSupport : IBaseTopLevelPresenterWithPublishSupport
    {
    }
}
