namespace ServiceStudio.Model.Interfaces
{
    public interface IEventFiltersConsumer : IObject
    {
        /// <summary>
        /// The filters on the attributes of the entity whose event this object waits for.
        /// </summary>
        ISSCollection<EventFilter> EventFilters { get; }
    }
}
