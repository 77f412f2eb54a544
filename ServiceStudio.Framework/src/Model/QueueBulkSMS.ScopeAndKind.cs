/*
 * Supplies the scope and kind metadata for the bulk SMS queue node, nested inside QueueBulkSMS.
 * The scope cache and scope entry subclasses pass their constructor arguments to the queue-SMS
 * base types and add nothing else, so scope lookups for this node behave like those of the base.
 * The Kind class supplies a static icon, the software unit class, the ordered editable properties
 * paired with their metadata, an empty set of runtime properties and the child collections the
 * node owns. Properties and Children are iterators, so each enumeration lazily yields a fresh
 * sequence.
 */
namespace ServiceStudio.Model
{
    using ServiceStudio.Undo;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Serialization;
    using System.Collections.Generic;
    using System.Linq;
    using ServiceStudio.Expressions;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model.PropertyDescriptors;
    using DragDrop;
    using System.Runtime.CompilerServices;
    using BridaNia.Model.Implementation.Enumerations;
    using ExpressionParser;
    using BridaNia.Model.Implementation;

    public static partial class Nodes
    {
        public sealed partial class QueueBulkSMS : Nodes.AbstractQueueSMSContentNode
        {
            #region ScopeCache

            /// <summary>
            /// Scope cache for a bulk SMS node; its only override calls the base, so the cached
            /// entries are exactly those the queue-SMS base cache registers.
            /// </summary>
            private class QueueBulkSMSScopeCache : AbstractQueueSMSContentNodeScopeCache
            {
                /// <summary>
                /// Typed view of the inherited owner field; the explicit cast throws if that field
                /// holds anything other than a QueueBulkSMS, which the constructor's parameter type
                /// guards against for caches built here.
                /// </summary>
                private Nodes.QueueBulkSMS Owner
                {
                    get
                    {
                        return (Nodes.QueueBulkSMS) owner;
                    }
                }

                public QueueBulkSMSScopeCache(Nodes.QueueBulkSMS owner)
                    : base(owner)
                {
                }

                /// <summary>
                /// Keeping the base call preserves the entries the queue-SMS base adds; removing it
                /// would leave this node's scope without them.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            #endregion

            #region ScopeEntry

            /// <summary>
            /// Scope entry linking a parent entry and a context object to a bulk SMS node; all of
            /// its behaviour comes from the queue-SMS base entry.
            /// </summary>
            private class QueueBulkSMSScopeEntry : AbstractQueueSMSContentNodeScopeEntry
            {
                /// <summary>
                /// Same typed-cast pattern as the cache, applied to OwnerObject, so it throws if
                /// the entry's owner is some other type.
                /// </summary>
                private Nodes.QueueBulkSMS Owner
                {
                    get
                    {
                        return (Nodes.QueueBulkSMS) OwnerObject;
                    }
                }

                public QueueBulkSMSScopeEntry(Scope.ScopeEntry parent, AbstractObject context, Nodes.QueueBulkSMS owner)
                    : base(parent, context, owner)
                {
                }
            }

            #endregion

            #region Kind

            public sealed partial class Kind : Nodes.AbstractQueueSMSContentNodeKind<Nodes.QueueBulkSMS.Kind>
            {
                /// <summary>
                /// Runs once, before Kind is first used, so every bulk SMS kind shares one icon
                /// loaded from the image path.
                /// </summary>
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/BulkSMS.ico");
                }

                /// <summary>
                /// Maps this kind to the QueueBulkSMS unit class, which identifies the node type
                /// apart from its sibling SMS kinds.
                /// </summary>
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.QueueBulkSMS;
                    }
                }

                /// <summary>
                /// Yields 21 descriptor and metadata pairs, and consumers see them in yield order.
                /// The inherited ones come first: canvas position, disabled flag, name, description
                /// and the created, modified and merged audit fields. The bulk-specific ones
                /// follow, interleaved with inherited sending settings such as large account,
                /// encoding, phone slot, billing and max length.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create((PropertyDescriptor) ServiceStudio.Model.AbstractNode.XPropertyDescriptor, ServiceStudio.Model.AbstractNode.XPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) ServiceStudio.Model.AbstractNode.YPropertyDescriptor, ServiceStudio.Model.AbstractNode.YPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) ServiceStudio.Model.AbstractNode.IsDisabledPropertyDescriptor, ServiceStudio.Model.AbstractNode.IsDisabledPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) Nodes.AbstractContentNode.NamePropertyDescriptor, Nodes.AbstractContentNode.NamePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) Nodes.AbstractSMSContentNode.DescriptionPropertyDescriptor, Nodes.AbstractSMSContentNode.DescriptionPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) Nodes.AbstractSMSContentNode.CreatedByPropertyDescriptor, Nodes.AbstractSMSContentNode.CreatedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) Nodes.AbstractSMSContentNode.LastModifiedByPropertyDescriptor, Nodes.AbstractSMSContentNode.LastModifiedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) Nodes.AbstractSMSContentNode.LastModifiedDatePropertyDescriptor, Nodes.AbstractSMSContentNode.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) Nodes.AbstractSMSContentNode.LastMergedByPropertyDescriptor, Nodes.AbstractSMSContentNode.LastMergedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) Nodes.AbstractSMSContentNode.LastMergedDatePropertyDescriptor, Nodes.AbstractSMSContentNode.LastMergedDatePropertyMetadata);
                        // The three MSISDN properties, like DeliveryReport and Priority below, are
                        // declared on QueueBulkSMS itself; every other pair in this list comes
                        // from a base node type.
                        yield return Pair.Create((PropertyDescriptor) Nodes.QueueBulkSMS.MSISDNListPropertyDescriptor, Nodes.QueueBulkSMS.MSISDNListPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) Nodes.QueueBulkSMS.MSISDNAttributeParentPropertyDescriptor, Nodes.QueueBulkSMS.MSISDNAttributeParentPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) Nodes.QueueBulkSMS.MSISDNAttributePropertyDescriptor, Nodes.QueueBulkSMS.MSISDNAttributePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) Nodes.AbstractQueueSMSContentNode.LargeAccountPropertyDescriptor, Nodes.AbstractQueueSMSContentNode.LargeAccountPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) Nodes.AbstractSMSContentNode.EncodingPropertyDescriptor, Nodes.AbstractSMSContentNode.EncodingPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) Nodes.AbstractSMSContentNode.PhoneSlotPropertyDescriptor, Nodes.AbstractSMSContentNode.PhoneSlotPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) Nodes.AbstractSMSContentNode.BillingDescriptionPropertyDescriptor, Nodes.AbstractSMSContentNode.BillingDescriptionPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) Nodes.AbstractSMSContentNode.BillingCodePropertyDescriptor, Nodes.AbstractSMSContentNode.BillingCodePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) Nodes.QueueBulkSMS.DeliveryReportPropertyDescriptor, Nodes.QueueBulkSMS.DeliveryReportPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) Nodes.AbstractSMSContentNode.MaxLengthPropertyDescriptor, Nodes.AbstractSMSContentNode.MaxLengthPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) Nodes.QueueBulkSMS.PriorityPropertyDescriptor, Nodes.QueueBulkSMS.PriorityPropertyMetadata);
                    }
                }

                /// <summary>
                /// This kind exposes no runtime properties; an empty sequence rather than null lets
                /// callers enumerate it without a check.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Yields seven child collections, each from the base type that declares it: links
                /// from AbstractNode, local variables and metadata from the content node, input
                /// parameters and widgets from the SMS content node, and preparation and arguments
                /// from the queue-SMS node.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return ServiceStudio.Model.AbstractNode.LinksCollectionMetadata;
                        yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                        yield return Nodes.AbstractContentNode.MetadataCollectionMetadata;
                        yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                        yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                        yield return Nodes.AbstractQueueSMSContentNode.PreparationCollectionMetadata;
                        yield return Nodes.AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
                    }
                }
            }
            #endregion
        }
    }
}
