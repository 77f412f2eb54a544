/*
 * Lists the property descriptor and metadata pairs that describe an exception handling flow, in a
 * fixed order, for the Kind nested in FlowExceptionHandlingFlow. The single getter reads each
 * descriptor and its matching metadata from static members of flow types. It hands them out one at
 * a time through an iterator, so nothing is built or cached until a caller enumerates. Pairs from
 * AbstractFlow, Flows.AbstractActionFlow, Flows.AbstractExceptionHandlingFlow and
 * NRFlows.AbstractClientExceptionHandlingFlow come first. The sequence ends with the Public pair
 * declared on FlowExceptionHandlingFlow itself.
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
using X = ServiceStudio.Model.Interfaces.IReferedByName;
using U = ServiceStudio.Model.Interfaces.IObject;
using Y = ServiceStudio.Model.Interfaces.IObjectWithDescription;
using Z = ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget;
using ST = ServiceStudio.Serialization.ISSSerializable;
using SS = ServiceStudio.Serialization.IXmlSerializable;
using SK = ServiceStudio.PluginAPI.Commands.ICustomCommandTarget;

namespace ServiceStudio.Model
{
    public static partial class NRFlows
    {                
        public sealed partial class FlowExceptionHandlingFlow : NRFlows.AbstractClientExceptionHandlingFlow, global::BridaNia.Model.UI.IOnExceptionAction, global::BridaNia.Model.UI.IOnExceptionActionSignature
        {
            public new sealed partial class Kind : NRFlows.AbstractClientExceptionHandlingFlowKind<NRFlows.FlowExceptionHandlingFlow.Kind>
            {
                #region Public IEnumerable properties
                /// <summary>
                /// Declared with new, so it hides any inherited PropertyPairs instead of overriding
                /// it. Which sequence a caller gets depends on the static type of its reference,
                /// and code holding this Kind through a base-typed reference does not reach this
                /// list. Each element keeps a descriptor together with the metadata from the same
                /// declaring type.
                /// </summary>
                public new IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> PropertyPairs
                {
                    // Iterator body: every enumeration restarts at the first yield and produces
                    // eleven pairs in source order. A caller that enumerates twice gets the same
                    // pairs again, and one that stops early never reads the later static members.
                    get
                    {
                        // First pair and the only one taken from AbstractFlow; the next five pairs
                        // all come from Flows.AbstractActionFlow.
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.CreatedByPropertyDescriptor, Flows.AbstractActionFlow.CreatedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
                        // Name and Description are read from Flows.AbstractExceptionHandlingFlow,
                        // not from the type that supplied the created and modified pairs above.
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractExceptionHandlingFlow.NamePropertyDescriptor, Flows.AbstractExceptionHandlingFlow.NamePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractExceptionHandlingFlow.DescriptionPropertyDescriptor, Flows.AbstractExceptionHandlingFlow.DescriptionPropertyMetadata);
                        // Both IsAsync pairs come from
                        // NRFlows.AbstractClientExceptionHandlingFlow, the class
                        // FlowExceptionHandlingFlow derives from, and IsAsync comes before its
                        // override entry.
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRFlows.AbstractClientExceptionHandlingFlow.IsAsyncPropertyDescriptor, NRFlows.AbstractClientExceptionHandlingFlow.IsAsyncPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRFlows.AbstractClientExceptionHandlingFlow.IsAsyncOverridePropertyDescriptor, NRFlows.AbstractClientExceptionHandlingFlow.IsAsyncOverridePropertyMetadata);
                        // Last in the sequence, at index ten, and the only pair whose descriptor
                        // is declared on FlowExceptionHandlingFlow itself.
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRFlows.FlowExceptionHandlingFlow.PublicPropertyDescriptor, NRFlows.FlowExceptionHandlingFlow.PublicPropertyMetadata);
                    }
                }
                #endregion
            }
        }
    }
}
