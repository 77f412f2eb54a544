/*
 * Contract for a property descriptor that reports its event name as a string.
 */
namespace ServiceStudio.Model.PropertyDescriptors
{
    public interface ICustomEventHandlerWrapperPropertyDescriptor
    {
        string GetEventName();
    }
}
