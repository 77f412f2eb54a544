/*
 * Referer with properties referred by name that holds a destination property and checks whether a
 * destination is valid or disconnected.
 */
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithDestinationProperty : IObjectWithPropertiesReferedByName, IReferer
    {
        bool IsValidDestination(IDestination destination);
        bool IsDisconnected(IDestination destination);
        IDestinationPropertyDescriptor DestinationProperty { get; }
    }
}
