/*
 * Gives the Kind nested in WebFlow two fixed sequences: the property descriptor and metadata pairs
 * that describe a web flow, and the collection metadata for its child collections. Both getters
 * are iterators over static members, so each enumeration produces its sequence again, lazily and
 * in source order, with nothing cached. The property list takes one pair from AbstractFlow and
 * eight from Flows.AbstractScreenFlow, the class WebFlow derives from, then ends with WebFlow's
 * own Theme pair. The collection list takes three entries from AbstractFlow and ends with
 * WebFlow's own exception handler collection.
 */
using System.Collections;
using System.Collections.Generic;
using J = ServiceStudio.Model.Interfaces.IObject;
using A = ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement;
using S = ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement;
using T = ServiceStudio.Model.Interfaces.IObject;
using H = ServiceStudio.Undo.ITrackableObject;
using B = ServiceStudio.Undo.ITrackableObject;
using M = ServiceStudio.Serialization.ISSSerializable;
using K = ServiceStudio.WeakReferences.IObjectWithIdentifier;
using L = ServiceStudio.Serialization.IXmlSerializable;
using G = ServiceStudio.Commands.ICommandTarget;
using O = ServiceStudio.Import.IImportTarget;
using P = ServiceStudio.CopyPaste.IPasteTarget;
using I = ServiceStudio.DragDrop.IDropTarget;
using Q = ServiceStudio.DragDrop.IDraggableObject;
using R = ServiceStudio.DragDrop.IDraggableObject;
using E = ServiceStudio.PluginAPI.DragDrop.IDraggableType;
using F = ServiceStudio.PluginAPI.Commands.ICustomCommandTarget;
using C = ServiceStudio.Model.Interfaces.IObjectWithWritableName;
using V = ServiceStudio.Model.Interfaces.IReferedByName;
using U = ServiceStudio.Model.Interfaces.IObject;
using Y = ServiceStudio.Model.Interfaces.IObjectWithDescription;
using Z = ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget;
using X = BridaNia.Model.IFlow;
using D = BridaNia.Model.IObject;
using NT = BridaNia.Model.IObjectSignature;
using N = ServiceStudio.Model.Interfaces.IObjectWithChangeTracking;
using ST = ServiceStudio.Serialization.ISSSerializable;
using SS = ServiceStudio.Serialization.IXmlSerializable;
using SK = ServiceStudio.PluginAPI.Commands.ICustomCommandTarget;

namespace ServiceStudio.Model
{
    public static partial class NRFlows
    {                
        public sealed partial class WebFlow : Flows.AbstractScreenFlow, global::BridaNia.Model.IFlow, global::BridaNia.Model.IFlowSignature, global::BridaNia.Model.UI.IUIFlow, global::BridaNia.Model.UI.IUIFlowSignature, global::BridaNia.Model.UI.Mobile.IMobileFlow, global::BridaNia.Model.UI.Mobile.IMobileFlowSignature, ServiceStudio.Model.Interfaces.IPassiveTopLevelReferenceableElement, ServiceStudio.Model.Interfaces.IReferer
        {
            public new sealed partial class Kind : Flows.AbstractScreenFlowKind<NRFlows.WebFlow.Kind>
            {
                #region Public IEnumerable properties
                /// <summary>
                /// Hides any inherited PropertyPairs with new, so the result depends on the static
                /// type of the reference. A caller that sees this object as its base Kind gets the
                /// inherited sequence rather than this one.
                /// </summary>
                public new IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> PropertyPairs
                {
                    // Yields ten pairs in a fixed order, each joining a descriptor with the
                    // metadata from the same declaring type. Stopping enumeration early leaves the
                    // remaining static members unread.
                    get
                    {
                        // Same first pair as the property list of FlowExceptionHandlingFlow.Kind
                        // in this document; every pair after it comes from a different source
                        // type.
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                        // Unlike the exception handling flow's list, Name and Description come
                        // before the created, modified and merged pairs here, and all eight are
                        // drawn from Flows.AbstractScreenFlow.
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractScreenFlow.NamePropertyDescriptor, Flows.AbstractScreenFlow.NamePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractScreenFlow.DescriptionPropertyDescriptor, Flows.AbstractScreenFlow.DescriptionPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractScreenFlow.CreatedByPropertyDescriptor, Flows.AbstractScreenFlow.CreatedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractScreenFlow.LastModifiedByPropertyDescriptor, Flows.AbstractScreenFlow.LastModifiedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractScreenFlow.LastModifiedDatePropertyDescriptor, Flows.AbstractScreenFlow.LastModifiedDatePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractScreenFlow.LastMergedByPropertyDescriptor, Flows.AbstractScreenFlow.LastMergedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractScreenFlow.LastMergedDatePropertyDescriptor, Flows.AbstractScreenFlow.LastMergedDatePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractScreenFlow.FolderPropertyDescriptor, Flows.AbstractScreenFlow.FolderPropertyMetadata);
                        // Last pair, at index nine, and the only one declared on WebFlow.
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRFlows.WebFlow.ThemePropertyDescriptor, NRFlows.WebFlow.ThemePropertyMetadata);
                    }
                }
                /// <summary>
                /// Also declared with new, so the same static-type rule applies. Each enumeration
                /// yields four collection metadata entries again from the start, in the order
                /// below, with no pairing to other metadata.
                /// </summary>
                public new IEnumerable<CollectionMetadata> CollectionMetadataInclusiveNext
                {
                    get
                    {
                        // The two node collection entries come first; they and the metadata entry
                        // that follows are all read from AbstractFlow.
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.MetadataCollectionMetadata;
                        // Only entry declared on WebFlow and the one collection this Kind lists
                        // beyond the three from AbstractFlow; it sits last, at index three.
                        yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    }
                }
                #endregion
            }
        }
    }
}
