/*
 * Defines the metadata for the send-message queue node. Its Kind singleton supplies the tag name,
 * display label and icon, and builds new nodes when loading, merging or adding to a parent. It
 * also limits which parent kinds may hold the node, and lists the node's properties and child
 * collections in a fixed order. The nested scope cache and scope entry only give typed access to
 * the owning QueueSMS. The cache adds exactly the entries its base class adds.
 */
using System.Linq;
using System.Collections.Generic;
using ServiceStudio.Scope;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model.Interfaces;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.CopyPaste;
using ServiceStudio.Commands;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class QueueSMS : AbstractQueueSMSContentNode
        {
            public sealed new partial class Kind: AbstractQueueSMSContentNodeKind<QueueSMS.Kind>
            {
                /// <summary>
                /// The icon is loaded once when the Kind type is initialized and then shared, so
                /// Icon returns the same object on every call.
                /// </summary>
                private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/SMSScreen.ico");

                public override string TagName
                {
                    get
                    {
                        // This is the internal tag string, kept separate from the user-facing
                        // DisplayName below.
                        return "Nodes.QueueSMS";
                    }
                }

                public override string DisplayName
                {
                    get
                    {
                        return "Send Message";
                    }
                }

                public override Icon Icon
                {
                    get
                    {
                        return _icon;
                    }
                }

                /// <summary>
                /// Loading and merging both rebuild a node around an existing object key, so they
                /// share the same key constructor.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) => new QueueSMS(key);

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) => new QueueSMS(key);

                /// <summary>
                /// The null is cast to string so the compiler picks the string overload of the
                /// parent constructor, leaving that string argument empty for a node created under
                /// a parent.
                /// </summary>
                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
                {
                    return new QueueSMS(parent, (string)null);
                }

                /// <summary>
                /// Both conditions must hold. The base placement rules are checked first, then a
                /// parent whose kind is the email preparation flow singleton is rejected by
                /// reference comparison.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Not allowed in Email Preparation
                    return base.IsAllowedInKind(parentKind) && parentKind != Flows.EmailPreparation.Kind.Instance;
                }

                public override int AllowedNonCommentInLinks => -1;

                /// <summary>
                /// Only one outgoing link may leave this node.
                /// </summary>
                public override int AllowedOutLinks => 1;

                /// <summary>
                /// The two flags are combined with bitwise OR, so the node is accepted on both the
                /// on-premise and the cloud server runtime.
                /// </summary>
                public override RuntimeKind RuntimeKind => RuntimeKind.OnPremiseServer | RuntimeKind.CloudServer;

                public override int HelpId => 7008;

                public override bool IsSoftwareUnit => true;

                public override string DocName => "SendSMS";

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.QueueSMS;

                /// <summary>
                /// Consumers receive the pairs in this order. Position and disabled flag come
                /// first, then the shared name and SMS content fields. After those, the node's own
                /// recipient, account, delivery report and priority settings are interleaved with
                /// the inherited encoding, phone slot, billing and max length fields.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // Each descriptor is cast to the base PropertyDescriptor so that every
                        // Pair has the same element type as the declared sequence.
                        yield return Pair.Create((PropertyDescriptor)XPropertyDescriptor, XPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)YPropertyDescriptor, YPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)AbstractContentNode.NamePropertyDescriptor, AbstractContentNode.NamePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)AbstractSMSContentNode.DescriptionPropertyDescriptor, AbstractSMSContentNode.DescriptionPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)AbstractSMSContentNode.CreatedByPropertyDescriptor, AbstractSMSContentNode.CreatedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)AbstractSMSContentNode.LastModifiedByPropertyDescriptor, AbstractSMSContentNode.LastModifiedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)AbstractSMSContentNode.LastModifiedDatePropertyDescriptor, AbstractSMSContentNode.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)AbstractSMSContentNode.LastMergedByPropertyDescriptor, AbstractSMSContentNode.LastMergedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)AbstractSMSContentNode.LastMergedDatePropertyDescriptor, AbstractSMSContentNode.LastMergedDatePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)MSISDNPropertyDescriptor, MSISDNPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LargeAccountPropertyDescriptor, LargeAccountPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)AbstractSMSContentNode.EncodingPropertyDescriptor, AbstractSMSContentNode.EncodingPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)AbstractSMSContentNode.PhoneSlotPropertyDescriptor, AbstractSMSContentNode.PhoneSlotPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)AbstractSMSContentNode.BillingDescriptionPropertyDescriptor, AbstractSMSContentNode.BillingDescriptionPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)AbstractSMSContentNode.BillingCodePropertyDescriptor, AbstractSMSContentNode.BillingCodePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)DeliveryReportPropertyDescriptor, DeliveryReportPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)AbstractSMSContentNode.MaxLengthPropertyDescriptor, AbstractSMSContentNode.MaxLengthPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)PriorityPropertyDescriptor, PriorityPropertyMetadata);
                    }
                }

                /// <summary>
                /// No runtime properties are declared. An empty sequence is returned rather than
                /// null, so callers can enumerate it without a check.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

                /// <summary>
                /// This yields the seven child collection kinds this kind declares, lazily and in
                /// this order on each enumeration.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return LinksCollectionMetadata;
                        yield return LocalVariablesCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                        yield return InputParametersCollectionMetadata;
                        yield return WidgetsCollectionMetadata;
                        yield return PreparationCollectionMetadata;
                        yield return ArgumentsCollectionMetadata;

                    }
                }
            }

            /// <summary>
            /// The constructor only accepts a QueueSMS, which is what lets Owner cast the base's
            /// owner field to that type.
            /// </summary>
            private class QueueSMSScopeCache: AbstractQueueSMSContentNodeScopeCache
            {
                private QueueSMS Owner => (QueueSMS)owner;

                public QueueSMSScopeCache(QueueSMS owner): base(owner)
                {
                }

                /// <summary>
                /// This override adds no entries of its own. It only forwards to the base, so the
                /// scope holds what the base class adds.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            private partial class QueueSMSScopeEntry: AbstractQueueSMSContentNodeScopeEntry
            {
                /// <summary>
                /// The cast throws InvalidCastException if the entry's owner object is of any type
                /// other than QueueSMS.
                /// </summary>
                private QueueSMS Owner => (QueueSMS)OwnerObject;
            }
        }
    }
}
