/*
 * Describes which properties and child collections the InteractiveSMS node kind exposes, through
 * two iterator overrides on its kind class. Each method returns static descriptor and metadata
 * members declared on AbstractNode, AbstractContentNode, AbstractSMSContentNode,
 * AbstractNonQueueSMSContentNode and InteractiveSMS, so the kind keeps no state of its own. Both
 * sequences are built lazily and rebuilt on every enumeration. Both run in order from the most
 * general base class down to the node's own members.
 */
using System.Collections;
using System.Collections.Generic;

using BridaNia.Model;
using BridaNia.RuntimeCommon;

using ServiceStudio.CopyPaste;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.DragDrop;
using ServiceStudio.Undo;

using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;

using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class InteractiveSMS : AbstractNonQueueSMSContentNode, ISMSDestination, IDestination, IInputParametersProvider, IReferedByName, global::ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, IObjectSignature, IServerScreenFlowNodeWithLabeledNavigationLinks, IServerScreenFlowNode, IScreenFlowNode, IScreenFlowNodeWithLabeledNavigationLinks, IScreenFlowNodeWithNavigationLinks, INode, IObjectWithPropertiesReferedByName, IReferer
        {
            public sealed partial class Kind : AbstractNonQueueSMSContentNodeKind<Kind>
            {
                /// <summary>
                /// Yields eighteen pairs, each tying a property descriptor to its metadata. Both
                /// halves of every pair come from the same declaring class, so a descriptor is
                /// never matched with another property's metadata. Because this is an iterator,
                /// none of these lines run until the caller enumerates. A second enumeration yields
                /// the same static members again.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetKindPropertyDescriptorAndMetadataInfo()
                {
                    // Position and the disabled flag come first, taken from AbstractNode, the most
                    // general level.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                    // Name is inherited from AbstractContentNode rather than from an SMS-specific
                    // class.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractContentNode.NamePropertyDescriptor, Nodes.AbstractContentNode.NamePropertyMetadata);
                    // Text-message settings shared by SMS content nodes follow: description,
                    // encoding, phone slot, billing fields and maximum length.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractSMSContentNode.DescriptionPropertyDescriptor, Nodes.AbstractSMSContentNode.DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractSMSContentNode.EncodingPropertyDescriptor, Nodes.AbstractSMSContentNode.EncodingPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractSMSContentNode.PhoneSlotPropertyDescriptor, Nodes.AbstractSMSContentNode.PhoneSlotPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractSMSContentNode.BillingDescriptionPropertyDescriptor, Nodes.AbstractSMSContentNode.BillingDescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractSMSContentNode.BillingCodePropertyDescriptor, Nodes.AbstractSMSContentNode.BillingCodePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractSMSContentNode.MaxLengthPropertyDescriptor, Nodes.AbstractSMSContentNode.MaxLengthPropertyMetadata);
                    // Authorship and merge-tracking properties are also declared on
                    // AbstractSMSContentNode.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractSMSContentNode.CreatedByPropertyDescriptor, Nodes.AbstractSMSContentNode.CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractSMSContentNode.LastModifiedByPropertyDescriptor, Nodes.AbstractSMSContentNode.LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractSMSContentNode.LastModifiedDatePropertyDescriptor, Nodes.AbstractSMSContentNode.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractSMSContentNode.LastMergedByPropertyDescriptor, Nodes.AbstractSMSContentNode.LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractSMSContentNode.LastMergedDatePropertyDescriptor, Nodes.AbstractSMSContentNode.LastMergedDatePropertyMetadata);
                    // The last three properties are declared on InteractiveSMS itself.
                    // LargeAccount comes from this class here, whereas the queue-based bulk node's
                    // kind reads it from its queue base.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.InteractiveSMS.PriorityPropertyDescriptor, Nodes.InteractiveSMS.PriorityPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.InteractiveSMS.DeliveryReportPropertyDescriptor, Nodes.InteractiveSMS.DeliveryReportPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.InteractiveSMS.LargeAccountPropertyDescriptor, Nodes.InteractiveSMS.LargeAccountPropertyMetadata);
                }

                /// <summary>
                /// Yields eight collection metadata entries, ordered from AbstractNode down to the
                /// non-queue SMS base. None of them is declared on InteractiveSMS itself.
                /// </summary>
                public override IEnumerable<CollectionMetadata> GetKindCollectionMetadata()
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractContentNode.MetadataCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    // Preparation is the non-queue base's member here. Screen actions and SMS
                    // patterns also come from that base, and the queue-based bulk node's kind
                    // yields neither of them.
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                }
            }
        }
    }
}
