
namespace ServiceStudio.Model.API.V1
{
    /// <summary>
    /// Object that owns an event trigger whose records can be narrowed by filters on the entity's attributes
    /// (process activities that wait for an entity event).
    /// </summary>
    internal interface ITriggerWithFiltersOwner : ITriggerOwner
    {
        ISSCollection<EventFilter> EventFilters { get; }
    }
}
