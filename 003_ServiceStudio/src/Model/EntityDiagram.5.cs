using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.Properties;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {


        public sealed partial class EntityDiagram : global::ServiceStudio.Model.AbstractFlow, IObjectWithChangeTracking, IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, IObjectWithDescription, IObjectWithWritableName, IObjectWithModelFolder, IReferer
        {
#line default
#line hidden
            /// <summary>
            /// Describes which properties an entity diagram exposes. The base kind is parameterized
            /// by this nested type itself, so each flow kind supplies its own metadata lists.
            /// </summary>
            public sealed partial class Kind : AbstractFlowKind<Kind>
            {
#line default
#line hidden
                /// <summary>
                /// Lists each tracked property with its descriptor and metadata. Unlike the other
                /// flow kinds here, this one adds Name, Description and Folder, which fits the
                /// diagram implementing IObjectWithWritableName, IObjectWithDescription and
                /// IObjectWithModelFolder.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadata()
                {
                    // The descriptor is cast to the base PropertyDescriptor so every pair has the
                    // same Pair<PropertyDescriptor, PropertyMetadata> type as the method's return.
                    yield return Pair.Create((PropertyDescriptor)UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    // Folder comes last, after the merge details. Any caller that relies on the
                    // order in which properties are yielded will see this order.
                    yield return Pair.Create((PropertyDescriptor)FolderPropertyDescriptor, FolderPropertyMetadata);
                }
#line default
#line hidden
            }
#line default
#line hidden
        }


        /// <summary>
        /// Describes the child collections and tracked properties of an activity node.
        /// </summary>
        public sealed partial class Activity : AbstractActivityNodeAction
        {
#line default
#line hidden
            public sealed partial class Kind : AbstractActivityNodeActionKind<Kind>
            {
#line default
#line hidden
                /// <summary>
                /// Besides the node and metadata collections, an activity exposes local variables.
                /// The preparation flow below does not.
                /// </summary>
                public override IEnumerable<CollectionMetadata> GetCollectionsMetadata()
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                }
#line default
#line hidden
                /// <summary>
                /// Only change-tracking properties are listed here. An activity has no name,
                /// description or folder entries in this list.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadata()
                {
                    yield return Pair.Create((PropertyDescriptor)UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                }
#line default
#line hidden
            }
#line default
#line hidden
        }


        /// <summary>
        /// Describes a preparation flow for SMS that is not queued.
        /// </summary>
        public sealed partial class NonQueueSMSPreparation : Flows.AbstractSMSPreparationFlow
        {
#line default
#line hidden
            public sealed partial class Kind : AbstractSMSPreparationFlowKind<Kind>
            {
#line default
#line hidden
                /// <summary>
                /// Exposes the same node and metadata collections as an activity, but without local
                /// variables.
                /// </summary>
                public override IEnumerable<CollectionMetadata> GetCollectionsMetadata()
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
#line default
#line hidden
                /// <summary>
                /// Yields the same tracked properties as an activity, in the same order: read-only
                /// sessions, then the creation, modification and merge details.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadata()
                {
                    yield return Pair.Create((PropertyDescriptor)UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                }
#line default
#line hidden
            }
#line default
#line hidden
        }


        public sealed partial class OnSubmitAction : Flows.AbstractContentNodeActionFlow, IObjectWithDescription, IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature
        {
#line default
#line hidden
            /// <summary>
            /// For a submit action, only the collections are overridden here. The property list
            /// comes from AbstractContentNodeActionFlowKind, even though the class implements
            /// IObjectWithDescription.
            /// </summary>
            public sealed partial class Kind : AbstractContentNodeActionFlowKind<Kind>
            {
#line default
#line hidden
                /// <summary>
                /// The collections are the same four that an activity yields, with local variables
                /// last.
                /// </summary>
                public override IEnumerable<CollectionMetadata> GetCollectionsMetadata()
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                }
            }
#line default
#line hidden
        }
#line default
#line hidden
    }
}
