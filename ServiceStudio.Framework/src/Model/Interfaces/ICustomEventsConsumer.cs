namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// An object whose handlers (CustomEventHandler) handle the custom events of its provider.
    /// </summary>
    public interface ICustomEventsConsumer : IArgumentParametersConsumer<ICustomEvent>
    {
    }
}
