/*
 * Lists the properties and child collections the QueueBulkSMS node kind exposes, through two
 * iterator overrides on its queue-based kind class. Every entry is a static descriptor or metadata
 * member declared on AbstractNode, AbstractContentNode, AbstractSMSContentNode,
 * AbstractQueueSMSContentNode or QueueBulkSMS, so the kind keeps no state. Unlike the interactive
 * SMS kind, the property order mixes base-class and own members. Recipient-list fields sit between
 * the audit fields and the shared SMS settings, and priority comes last. Both sequences are
 * produced lazily on each enumeration.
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
        public sealed partial class QueueBulkSMS : AbstractQueueSMSContentNode, IReferer, global::ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, IObjectSignature
        {
            public sealed partial class Kind : AbstractQueueSMSContentNodeKind<Kind>
            {
                /// <summary>
                /// Yields twenty-one descriptor and metadata pairs, with both halves of each pair
                /// taken from the same declaring class. Nothing here runs until the caller
                /// enumerates the result, and each enumeration yields the same static members
                /// again.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetKindPropertyDescriptorAndMetadataInfo()
                {
                    // Position and the disabled flag from AbstractNode lead, as in the interactive
                    // SMS kind.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                    // Name comes from AbstractContentNode. The description and the audit fields
                    // that follow come from AbstractSMSContentNode.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractContentNode.NamePropertyDescriptor, Nodes.AbstractContentNode.NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractSMSContentNode.DescriptionPropertyDescriptor, Nodes.AbstractSMSContentNode.DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractSMSContentNode.CreatedByPropertyDescriptor, Nodes.AbstractSMSContentNode.CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractSMSContentNode.LastModifiedByPropertyDescriptor, Nodes.AbstractSMSContentNode.LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractSMSContentNode.LastModifiedDatePropertyDescriptor, Nodes.AbstractSMSContentNode.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractSMSContentNode.LastMergedByPropertyDescriptor, Nodes.AbstractSMSContentNode.LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractSMSContentNode.LastMergedDatePropertyDescriptor, Nodes.AbstractSMSContentNode.LastMergedDatePropertyMetadata);
                    // Three recipient properties declared on QueueBulkSMS are a number list and a
                    // parent and attribute pair. In this sequence they come before the message
                    // settings rather than after them.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.QueueBulkSMS.MSISDNListPropertyDescriptor, Nodes.QueueBulkSMS.MSISDNListPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.QueueBulkSMS.MSISDNAttributeParentPropertyDescriptor, Nodes.QueueBulkSMS.MSISDNAttributeParentPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.QueueBulkSMS.MSISDNAttributePropertyDescriptor, Nodes.QueueBulkSMS.MSISDNAttributePropertyMetadata);
                    // LargeAccount is taken from AbstractQueueSMSContentNode, not from this class,
                    // unlike the interactive node, which declares its own.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractQueueSMSContentNode.LargeAccountPropertyDescriptor, Nodes.AbstractQueueSMSContentNode.LargeAccountPropertyMetadata);
                    // The shared SMS settings resume here. DeliveryReport, a QueueBulkSMS member,
                    // is placed between billing code and maximum length.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractSMSContentNode.EncodingPropertyDescriptor, Nodes.AbstractSMSContentNode.EncodingPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractSMSContentNode.PhoneSlotPropertyDescriptor, Nodes.AbstractSMSContentNode.PhoneSlotPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractSMSContentNode.BillingDescriptionPropertyDescriptor, Nodes.AbstractSMSContentNode.BillingDescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractSMSContentNode.BillingCodePropertyDescriptor, Nodes.AbstractSMSContentNode.BillingCodePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.QueueBulkSMS.DeliveryReportPropertyDescriptor, Nodes.QueueBulkSMS.DeliveryReportPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractSMSContentNode.MaxLengthPropertyDescriptor, Nodes.AbstractSMSContentNode.MaxLengthPropertyMetadata);
                    // Priority, declared on QueueBulkSMS, closes the sequence, whereas the
                    // interactive kind yields it before its delivery report.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.QueueBulkSMS.PriorityPropertyDescriptor, Nodes.QueueBulkSMS.PriorityPropertyMetadata);
                }

                /// <summary>
                /// Yields seven collection metadata entries, ordered from AbstractNode down to the
                /// queue base. None of them is declared on QueueBulkSMS itself.
                /// </summary>
                public override IEnumerable<CollectionMetadata> GetKindCollectionMetadata()
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractContentNode.MetadataCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    // Preparation and arguments both come from the queue-based base class. The
                    // interactive kind instead takes preparation from its non-queue base and adds
                    // screen actions and SMS patterns.
                    yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
                }
            }
        }
    }
}
