/*
 * Limits the name clash of a resource to resources of the same eSpace that share its normalized
 * path.
 */
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model.NameClashing
{
    /// <summary>
    /// Handles name clash of Resources objects
    /// </summary>
    public sealed class ResourceHandler : UniqueObjectNameOfSameTypeAbstractHandler<ResourceHandler, Resource>
    {
        protected override IEnumerable<AbstractObject> GetAllObjectOfSameType(Resource clashAgainst, AbstractObject parent)
        {
            // Resources are grouped by NormalizedPath, so two resources with the same name under
            // different paths do not clash.
            return clashAgainst.OwnerESpace.Resources.Where(r => r.NormalizedPath == clashAgainst.NormalizedPath);
        }
    }
}
