namespace ServiceStudio.Model {
    using System.Collections.Generic;
    using ServiceStudio.Model.PropertyDescriptors;
    using BridaNia.RuntimeCommon;
    using BridaNia.Model.Implementation;

    /// <summary>
    /// Member of Nodes.AttachEmailContent cut from Nodes.AttachEmailContent.cs, of another generator design: a "WillRemove" hook on the Metadata
    /// collection that reads CollectionMetadata.GetList/UnlimitedRemove and AbstractMetadata.ContainsParent, which the
    /// built metadata classes do not have, and that nothing registers (left out of the build).
    /// </summary>
    public static partial class Nodes {
        /// <summary>
        /// The Kinds' property lists of Nodes.Assign and Nodes.AttachEmailContent in the same other generator design (cut from
        /// ServiceStudio.Model.Nodes.Assign.cs): GetPropertiesMetadata overrides that no base kind declares; the built kinds
        /// list the same properties in Properties (Assign.KindAndAttachEmailContent.cs).
        /// </summary>
        public sealed partial class Assign {
            public sealed partial class Kind {
            /// <summary>
            /// Assign contributes only its label after the shared position and disabled-state
            /// properties.
            /// </summary>
            protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadata()
            {
              yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
              yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
              yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
              yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Assign.LabelPropertyDescriptor, Assign.LabelPropertyMetadata);
            }
            }
        }

        public sealed partial class AttachEmailContent {
            public sealed partial class Kind {
            /// <summary>
            /// Name, file name, content and MIME type are listed in this sequence after the three
            /// shared AbstractNode properties.
            /// </summary>
            protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadata()
            {
              yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
              yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
              yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
              yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AttachEmailContent.NamePropertyDescriptor, AttachEmailContent.NamePropertyMetadata);
              yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AttachEmailContent.FilenamePropertyDescriptor, AttachEmailContent.FilenamePropertyMetadata);
              yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AttachEmailContent.ContentPropertyDescriptor, AttachEmailContent.ContentPropertyMetadata);
              yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AttachEmailContent.MimeTypePropertyDescriptor, AttachEmailContent.MimeTypePropertyMetadata);
            }
            }
        }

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
