/*
 * Defines the kind descriptor and the scope types for the SMS screen node, which is shown to users
 * as "Send Message". The Kind object supplies the tag, icon, help and documentation metadata. It
 * builds SMSScreen instances on three paths: from a loader key, from a merge key, and under a
 * parent. It also lists, in a fixed order, the property descriptor and metadata pairs and the
 * child collections the node exposes. The scope cache and scope entry only forward construction to
 * their base classes and retype Owner as SMSScreen.
 */
using System.Linq;
using BridaNia.Model;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using ServiceStudio.Serialization;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using C5;
using ServiceStudio.UserSettings;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class SMSScreen : AbstractNonQueueSMSContentNode, ISMSDestinationWithUrl, IServerScreenFlowNode
        {
            /// <summary>
            /// Scope cache for an SMS screen node that gathers its entries entirely through the
            /// base class.
            /// </summary>
            private class SMSScreenScopeCache : AbstractNonQueueSMSContentNodeScopeCache
            {
                /// <summary>
                /// Hides the base Owner with a typed view. The cast assumes the stored owner is an
                /// SMSScreen, which the constructor's parameter type ensures for objects built
                /// here.
                /// </summary>
                private new SMSScreen Owner
                {
                    get { return (SMSScreen)owner; }
                }

                public SMSScreenScopeCache(SMSScreen owner)
                    : base(owner)
                { }

                /// <summary>
                /// Contributes no entries of its own. Keep the base call, or the inherited entries
                /// would no longer be added.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry whose owner object is typed as SMSScreen. Like the cache, it adds no
            /// behaviour of its own.
            /// </summary>
            private class SMSScreenScopeEntry : AbstractNonQueueSMSContentNodeScopeEntry
            {
                private new SMSScreen Owner
                {
                    // Casts the base OwnerObject, which the constructor receives as an SMSScreen.
                    get { return (SMSScreen)OwnerObject; }
                }

                public SMSScreenScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, SMSScreen owner)
                    : base(parent, context, owner)
                { }
            }
            
            public sealed partial class Kind : AbstractNonQueueSMSContentNodeKind<SMSScreen.Kind>
            {
                /// <summary>
                /// Loaded once by the static constructor and shared by every Kind instance.
                /// </summary>
                private static readonly Icon _icon;
                static Kind()
                {
                    // Converts the image resource at this path into the Icon returned by the Icon
                    // property.
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/SMSScreen.ico");
                }

                public Kind()
                { }

                /// <summary>
                /// Fixed tag string for this kind, kept separate from the user-facing DisplayName
                /// below.
                /// </summary>
                public override string TagName
                {
                    get { return "Nodes.SMSScreen"; }
                }

                public override string DisplayName
                {
                    get { return "Send Message"; }
                }

                public override Icon Icon
                {
                    get { return _icon; }
                }

                /// <summary>
                /// Used when an existing object is read back. It builds the node from its object
                /// key, like the merge path below.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new SMSScreen(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new SMSScreen(key);
                }

                /// <summary>
                /// Used when a new node is inserted under a parent, rather than rebuilt from a key.
                /// </summary>
                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
                {
                    // The null name is cast to string so that the compiler picks the constructor
                    // overload taking a parent and a string.
                    return new SMSScreen(parent, (string)null);
                }

                /// <summary>
                /// Fixed help topic identifier for this kind.
                /// </summary>
                public override int HelpId
                {
                    get { return 5002; }
                }

                /// <summary>
                /// Marks the node as a software unit. SoftwareUnitClass below says which class it
                /// belongs to.
                /// </summary>
                public override bool IsSoftwareUnit
                {
                    get { return true; }
                }

                public override string DocName
                {
                    get { return "SMSScreen"; }
                }

                /// <summary>
                /// Returns true for DocSummary, alongside the documentation name "SMSScreen" above.
                /// </summary>
                public override bool DocSummary
                {
                    get { return true; }
                }

                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get { return SoftwareUnitClass.SMSScreen; }
                }

                /// <summary>
                /// Pairs each property descriptor with its metadata, lazily and in a fixed order.
                /// Most pairs come from AbstractNode, AbstractContentNode and
                /// AbstractSMSContentNode. Three of them, IsFrequentDestination, DeliveryReport and
                /// Priority, are declared on SMSScreen itself.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // The X and Y positions and the disabled flag come first, taken from
                        // AbstractNode.
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        // Name comes from AbstractContentNode. The descriptive, authorship and
                        // merge-tracking properties that follow come from AbstractSMSContentNode.
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractContentNode.NamePropertyDescriptor, AbstractContentNode.NamePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.DescriptionPropertyDescriptor, AbstractSMSContentNode.DescriptionPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.CreatedByPropertyDescriptor, AbstractSMSContentNode.CreatedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.LastModifiedByPropertyDescriptor, AbstractSMSContentNode.LastModifiedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.LastModifiedDatePropertyDescriptor, AbstractSMSContentNode.LastModifiedDatePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.LastMergedByPropertyDescriptor, AbstractSMSContentNode.LastMergedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.LastMergedDatePropertyDescriptor, AbstractSMSContentNode.LastMergedDatePropertyMetadata);
                        // The first of the three properties declared on SMSScreen, placed between
                        // the authorship properties and Encoding.
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(SMSScreen.IsFrequentDestinationPropertyDescriptor, SMSScreen.IsFrequentDestinationPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.EncodingPropertyDescriptor, AbstractSMSContentNode.EncodingPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.PhoneSlotPropertyDescriptor, AbstractSMSContentNode.PhoneSlotPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.BillingDescriptionPropertyDescriptor, AbstractSMSContentNode.BillingDescriptionPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.BillingCodePropertyDescriptor, AbstractSMSContentNode.BillingCodePropertyMetadata);
                        // DeliveryReport is declared on SMSScreen, placed between the billing
                        // properties and MaxLength.
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(SMSScreen.DeliveryReportPropertyDescriptor, SMSScreen.DeliveryReportPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.MaxLengthPropertyDescriptor, AbstractSMSContentNode.MaxLengthPropertyMetadata);
						// Priority, also declared on SMSScreen, is yielded last.
						yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(SMSScreen.PriorityPropertyDescriptor, SMSScreen.PriorityPropertyMetadata);
                    }
                }

                /// <summary>
                /// Returns an empty sequence rather than null, so callers can enumerate it without
                /// a null check.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Yields the metadata of the child collections this node holds, in a fixed order
                /// of nine collections.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // Links, local variables and metadata come first, before the input
                        // parameters and widgets.
                        yield return LinksCollectionMetadata;
                        yield return LocalVariablesCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                        yield return InputParametersCollectionMetadata;
                        yield return WidgetsCollectionMetadata;
                        // Preparation and screen actions follow, then the SMS patterns and, last,
                        // the permissions.
                        yield return PreparationCollectionMetadata;
                        yield return ScreenActionsCollectionMetadata;
                        yield return SMSPatternsCollectionMetadata;
                        yield return PermissionsCollectionMetadata;
                    }
                }
            }
        }
    }
}
