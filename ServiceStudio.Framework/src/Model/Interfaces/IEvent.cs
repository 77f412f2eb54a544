namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// An event of a widget or block. Events are what event-handler arguments bind to (IArgument&lt;ICustomEvent&gt;),
    /// so an event is an argument parameter.
    /// </summary>
    public interface IEvent : IArgumentParameter
    {
    }
}
