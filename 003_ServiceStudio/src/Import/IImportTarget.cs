using System.Collections.Generic;
using ServiceStudio.Model;

namespace ServiceStudio.Import
{
    /// <summary>
    /// Something that can receive imported elements into its collections.
    /// </summary>
    public interface IImportTarget
    {
        IEnumerable<CollectionMetadata> Collections { get; }
    }
}
