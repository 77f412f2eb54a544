/*
 * Registers the QueueSMS node kind's seven collection metadata entries and nineteen
 * descriptor/metadata pairs. Most entries are named through the abstract type that declares them:
 * AbstractNode, AbstractContentNode, AbstractSMSContentNode or AbstractQueueSMSContentNode. A few
 * are unqualified and come from Kind's own scope. Both methods are lazy iterators, so entries
 * appear in yield order only when enumerated, and again on every enumeration.
 */
using System.Collections.Generic;
using System.Reactive;

using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;

using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model

{
    public static partial class Nodes
    {
        public sealed partial class QueueSMS
        {
            public sealed partial class Kind
            {
                /// <summary>
                /// Compared with QueueInteractiveSMS, this list adds local variables, input
                /// parameters, widgets and preparation alongside links, metadata and arguments.
                /// </summary>
                protected override IEnumerable<CollectionMetadata> RegisterCollectionMetadata()
                {
                    // LinksCollectionMetadata is unqualified, so name lookup finds it in Kind or
                    // its bases rather than in one of the abstract node types named below.
                    yield return LinksCollectionMetadata;
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractContentNode.MetadataCollectionMetadata;
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
                }

                /// <summary>
                /// Yields nineteen pairs, each with its descriptor cast to PropertyDescriptor to
                /// fit the element type. A property not yielded here is not among this override's
                /// registrations.
                /// </summary>
                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> RegisterProperties () {
                    // The three properties from AbstractNode come first, followed by Name from
                    // AbstractContentNode.
                    yield return Pair.Create((PropertyDescriptor)AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractContentNode.NamePropertyDescriptor, AbstractContentNode.NamePropertyMetadata);
                    // Description and the CreatedBy, LastModified and LastMerged entries all come
                    // from AbstractSMSContentNode.
                    yield return Pair.Create((PropertyDescriptor)AbstractSMSContentNode.DescriptionPropertyDescriptor, AbstractSMSContentNode.DescriptionPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractSMSContentNode.CreatedByPropertyDescriptor, AbstractSMSContentNode.CreatedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractSMSContentNode.LastModifiedByPropertyDescriptor, AbstractSMSContentNode.LastModifiedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractSMSContentNode.LastModifiedDatePropertyDescriptor, AbstractSMSContentNode.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractSMSContentNode.LastMergedByPropertyDescriptor, AbstractSMSContentNode.LastMergedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractSMSContentNode.LastMergedDatePropertyDescriptor, AbstractSMSContentNode.LastMergedDatePropertyMetadata);
                    // MSISDN, DeliveryReport and Priority are unqualified, unlike the entries
                    // around them. They therefore resolve from Kind's own scope or inheritance
                    // chain rather than from a named abstract type.
                    yield return Pair.Create((PropertyDescriptor)MSISDNPropertyDescriptor, MSISDNPropertyMetadata);
                    // LargeAccount is the only property taken from AbstractQueueSMSContentNode.
                    // The entries below mix AbstractSMSContentNode ones with unqualified ones.
                    yield return Pair.Create((PropertyDescriptor)AbstractQueueSMSContentNode.LargeAccountPropertyDescriptor, AbstractQueueSMSContentNode.LargeAccountPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractSMSContentNode.EncodingPropertyDescriptor, AbstractSMSContentNode.EncodingPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractSMSContentNode.PhoneSlotPropertyDescriptor, AbstractSMSContentNode.PhoneSlotPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractSMSContentNode.BillingDescriptionPropertyDescriptor, AbstractSMSContentNode.BillingDescriptionPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractSMSContentNode.BillingCodePropertyDescriptor, AbstractSMSContentNode.BillingCodePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)DeliveryReportPropertyDescriptor, DeliveryReportPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractSMSContentNode.MaxLengthPropertyDescriptor, AbstractSMSContentNode.MaxLengthPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)PriorityPropertyDescriptor, PriorityPropertyMetadata);
                }
            }
        }
    }

}
