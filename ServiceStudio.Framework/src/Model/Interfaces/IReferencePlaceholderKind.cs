/*
 * Exposes an enumerable of CollectionMetadata through the read-only CollectionsMetadata property.
 */
using System.Collections.Generic;

namespace ServiceStudio.Model.Interfaces
{
    public interface IReferencePlaceholderKind
    {
        IEnumerable<CollectionMetadata> CollectionsMetadata { get; }
    }
}
