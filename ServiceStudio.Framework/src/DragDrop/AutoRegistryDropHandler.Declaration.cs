using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.DragDrop
{
    /// <summary>
    /// The self-referencing constraint ties each handler to its own registry entry, and new() lets
    /// the registry create it.
    /// </summary>
    public abstract partial class AutoRegistryDropHandler<ConcreteDropHandler> : AutoRegistryType<ConcreteDropHandler>, IDropHandler
        where ConcreteDropHandler : AutoRegistryDropHandler<ConcreteDropHandler>, new()
    {
    }
}
