/*
 * A reference model folder clashes only with the other folders of its reference that map to the
 * same eSpace tree folder.
 */
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model.NameClashing
{
    /// <summary>
    /// Handles name clash of Reference Model Folder objects
    /// </summary>
    public sealed class ReferenceModelFolderHandler : AutoRegistryNameClashHandler<ReferenceModelFolderHandler, ReferenceModelFolder, Reference>
    {
        public override IEnumerable<string> GetNamesToNameClash(ReferenceModelFolder clashAgainst, Reference parent)
        {
            // Folders mapped to a different ESpaceTreeFolder may share a name. The folder itself
            // is excluded by reference comparison.
            return from f in parent.ReferenceFolders
                   where f != clashAgainst && f.ESpaceTreeFolder == clashAgainst.ESpaceTreeFolder
                   select f.Name;
        }
    }
}
