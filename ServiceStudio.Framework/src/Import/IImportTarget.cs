using System.Collections.Generic;
using ServiceStudio.Model;

namespace ServiceStudio.Import
{
    /// <summary>
    /// Something that can receive imported elements into its collections.
    /// </summary>
    public interface IImportTarget
    {
        /// <summary>
        /// The object that receives the imported elements.
        /// </summary>
        AbstractObject Object { get; }

        IEnumerable<CollectionMetadata> Collections { get; }
    }
}
