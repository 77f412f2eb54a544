using System.Collections.Generic;
using ServiceStudio.Commands;

namespace ServiceStudio.Model
{
    /// <summary>
    /// A named folder that groups collections and receives commands.
    /// </summary>
    public interface IFolder : ICommandTarget
    {
        string Name { get; }
        IEnumerable<CollectionMetadata> Collections { get; }
        /// <summary>
        /// The object the folder groups children of.
        /// </summary>
        AbstractObject Parent { get; }
    }
}
