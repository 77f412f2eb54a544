using System;

namespace ServiceStudio.View
{
    /// <summary>
    /// Represents the handler for OwnerChanged event observers.
    /// This event is raised when a placeholder changes his owner
    /// </summary>
    /// <param name="oldOwnerUniqueId">Unique id of the placeholder when it had the old owner</param>
    /// <param name="newOwnerUniqueId">Unique id of the placeholder with the new owner</param>
    public delegate void OwnerChangedEventHandler(Guid oldOwnerUniqueId, Guid newOwnerUniqueId);
}
