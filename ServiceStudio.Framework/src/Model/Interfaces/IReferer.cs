/*
 * An IObject that lists its ReferedObjects, offers ReplaceReferences from a previous to a new
 * object, and CleanupReferences for a previous object.
 */
using System.Collections.Generic;

namespace ServiceStudio.Model.Interfaces
{
    public interface IReferer : IObject
    {
        IEnumerable<AbstractObject> ReferedObjects { get; }
        void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject);
        void CleanupReferences(AbstractObject previousObject);
    }
}
