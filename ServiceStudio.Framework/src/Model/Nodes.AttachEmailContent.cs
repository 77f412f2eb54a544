/*
 * Supplies the collection-metadata lists for the attach-email-content node, as seen through
 * different interfaces, plus two fixed lists of collections. The two generic methods pick their
 * output by comparing the type argument with two interface types. Any other type argument falls
 * through to `CheckIfTypeIsInTypesForESpaceElementSelector` and yields nothing. Every member is an
 * iterator, so none of the branches or the check runs until a caller enumerates the result.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using ServiceStudio.Properties;
    using BridaNia.RuntimeCommon;
    using BridaNia.Model;
    using BridaNia.Model.Logic;
    using BridaNia.Model.Logic.Nodes;
    using NodeSig = BridaNia.Model.Logic.Nodes.IAttachFileNode;
    using BridaNia.Model.Implementation;

    public static partial class Nodes
    {
        public sealed partial class AttachEmailContent : AbstractNode, IActionNode, NodeSig, IObjectWithWritableName
        {
            /// <summary>
            /// For `IIntermediateObject` it yields two entries, metadata and then links, and for
            /// `IObjectWithMetadata` it yields links alone. Because this is an iterator, the type
            /// check in the else branch runs on first enumeration, not when the method is called.
            /// </summary>
            private static IEnumerable<CollectionMetadata> AttachEmailContentMetadata<Type>()
                where Type : class
            {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return Nodes.AttachEmailContent.MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                }
                else
                {
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Differs from `AttachEmailContentMetadata` only in the `IIntermediateObject` case,
            /// which yields just the metadata collection and leaves out links.
            /// </summary>
            private static IEnumerable<CollectionMetadata> AttachEmailContentChildren<Type>()
                where Type : class
            {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return Nodes.AttachEmailContent.MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                }
                else
                {
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Each read returns a new iterator over six collections in fixed order. The last three
            /// entries are the same three that `AttachEmailContentFilename` yields.
            /// </summary>
            private static IEnumerable<CollectionMetadata> AttachEmailContentWritable
            {
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;

                    yield return MetadataCollectionMetadata;

                    yield return AbstractNode.LinksCollectionMetadata;

                    yield return FilenameCollectionMetadata;

                    yield return ContentCollectionMetadata;

                    yield return MimeTypeCollectionMetadata;
                }
            }

            /// <summary>
            /// The three attachment-specific collections only, in the same order as the tail of
            /// `AttachEmailContentWritable`.
            /// </summary>
            private static IEnumerable<CollectionMetadata> AttachEmailContentFilename
            {
                get
                {
                    yield return FilenameCollectionMetadata;

                    yield return ContentCollectionMetadata;

                    yield return MimeTypeCollectionMetadata;
                }
            }
        }
    }
}
