namespace ServiceStudio.Model {
    using BridaNia.RuntimeCommon;
    using BridaNia.Model.Implementation;

    /// <summary>
    /// Member of Nodes.Comment cut from Nodes.Comment.cs, of another generator design: a "WillRemove" hook on the Metadata
    /// collection that reads CollectionMetadata.GetList/UnlimitedRemove and AbstractMetadata.ContainsParent, which the
    /// built metadata classes do not have, and that nothing registers (left out of the build).
    /// </summary>
    public static partial class Nodes {
        public sealed partial class Comment {
            /// <summary>
            /// Same order as in AttachEmailContent: the matching link entry is dropped first, then
            /// the child at indexInParent. The index must still be valid for Metadata when RemoveAt
            /// runs.
            /// </summary>
            private static void Metadata_WillRemove(ISSSequence<AbstractMetadata> collection, int indexInParent, AbstractMetadata removedChild)
            {
                foreach (AbstractMetadata linkMetadata in Nodes.Comment.LinksCollectionMetadata.GetList((Nodes.Comment)collection.Parent))
                {
                    if (removedChild.ContainsParent(linkMetadata))
                    {
                        DebugExtensions.AndCheckResult(Nodes.Comment.LinksCollectionMetadata.UnlimitedRemove((Nodes.Comment)collection.Parent, linkMetadata));
                        break;
                    }
                }
                {
                    var parent = (Nodes.Comment)collection.Parent;
                    System.Action removeMetadata = () => ((C5.IList<AbstractMetadata>)parent.Metadata).RemoveAt(indexInParent);
                    removeMetadata();
                }
            }
        }
    }
}
