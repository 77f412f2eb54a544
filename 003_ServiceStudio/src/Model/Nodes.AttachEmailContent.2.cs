namespace ServiceStudio.Model {
    using BridaNia.RuntimeCommon;
    using BridaNia.Model.Implementation;

    /// <summary>
    /// Member of Nodes.AttachEmailContent cut from Nodes.AttachEmailContent.cs, of another generator design: a "WillRemove" hook on the Metadata
    /// collection that reads CollectionMetadata.GetList/UnlimitedRemove and AbstractMetadata.ContainsParent, which the
    /// built metadata classes do not have, and that nothing registers (left out of the build).
    /// </summary>
    public static partial class Nodes {
        public sealed partial class AttachEmailContent {
            /// <summary>
            /// Runs before a metadata child leaves Metadata. It first drops the link metadata entry
            /// that the child sits under, then removes the child itself. It stops after the first
            /// match, so at most one link entry is removed per call.
            /// </summary>
            private static void Metadata_WillRemove(ISSSequence<AbstractMetadata> collection, int indexInParent, AbstractMetadata removedChild)
            {
                foreach (AbstractMetadata linkMetadata in Nodes.AttachEmailContent.LinksCollectionMetadata.GetList((Nodes.AttachEmailContent)collection.Parent))
                {
                    if (removedChild.ContainsParent(linkMetadata))
                    {
                        DebugExtensions.AndCheckResult(Nodes.AttachEmailContent.LinksCollectionMetadata.UnlimitedRemove((Nodes.AttachEmailContent)collection.Parent, linkMetadata));
                        break;
                    }
                }

                // Removal is by position, so indexInParent must still point at removedChild in
                // parent.Metadata. The step above changes only the Links collection, not Metadata.
                var parent = (Nodes.AttachEmailContent)collection.Parent;
                System.Action removeMetadata = () => ((C5.IList<AbstractMetadata>)parent.Metadata).RemoveAt(indexInParent);
                removeMetadata();
            }
        }
    }
}
