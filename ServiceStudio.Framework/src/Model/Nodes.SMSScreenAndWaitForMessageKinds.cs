/*
 * Lists, for the SMSScreen and WaitForMessage node kinds, which property descriptors (each paired
 * with its metadata) and which collections each kind declares. Each list is a static iterator
 * property, so nothing is cached: every enumeration reads the static descriptor and metadata
 * fields again and yields them in source order. The new modifiers hide same-named static members
 * of the base Kind types. Since static members are not virtual, which list a caller gets depends
 * on the type it names at the call site, not on any runtime object.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class SMSScreen
        {

            public sealed new partial class Kind
            {
                /// <summary>
                /// Yields 18 pairs in a fixed order. Shared position and disabled state come first
                /// from AbstractNode, then the name from AbstractContentNode. After that come SMS
                /// content fields from AbstractSMSContentNode, interleaved with the three
                /// SMSScreen-specific entries (frequent destination, delivery report, priority).
                /// The order here is the order any consumer of the sequence sees, so inserting a
                /// pair shifts every later position.
                /// </summary>
                public static new IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> RequiredTypeProperties {
                    get {
                        // Explicit type arguments fix each pair as Pair<PropertyDescriptor,
                        // PropertyMetadata> instead of inferring them from the arguments' static
                        // types, so every element matches the declared sequence type.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractContentNode.NamePropertyDescriptor, AbstractContentNode.NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.DescriptionPropertyDescriptor, AbstractSMSContentNode.DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.CreatedByPropertyDescriptor, AbstractSMSContentNode.CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.LastModifiedByPropertyDescriptor, AbstractSMSContentNode.LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.LastModifiedDatePropertyDescriptor, AbstractSMSContentNode.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.LastMergedByPropertyDescriptor, AbstractSMSContentNode.LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.LastMergedDatePropertyDescriptor, AbstractSMSContentNode.LastMergedDatePropertyMetadata);
                        // SMSScreen's own frequent-destination entry sits between the audit fields
                        // and the encoding entry, not grouped with the other SMSScreen entries
                        // further down.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SMSScreen.IsFrequentDestinationPropertyDescriptor, SMSScreen.IsFrequentDestinationPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.EncodingPropertyDescriptor, AbstractSMSContentNode.EncodingPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.PhoneSlotPropertyDescriptor, AbstractSMSContentNode.PhoneSlotPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.BillingDescriptionPropertyDescriptor, AbstractSMSContentNode.BillingDescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.BillingCodePropertyDescriptor, AbstractSMSContentNode.BillingCodePropertyMetadata);
                        // Delivery report is placed between the billing code and the max length
                        // entries. Priority, two lines below, is the last pair yielded.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SMSScreen.DeliveryReportPropertyDescriptor, SMSScreen.DeliveryReportPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.MaxLengthPropertyDescriptor, AbstractSMSContentNode.MaxLengthPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SMSScreen.PriorityPropertyDescriptor, SMSScreen.PriorityPropertyMetadata);
                    }
                }
            }
        }
        
        public sealed partial class WaitForMessage
        {

            public sealed new partial class Kind
            {
                /// <summary>
                /// Yields 11 pairs. It starts with the same three AbstractNode position and
                /// disabled entries as SMSScreen. It then yields name, description, frequent
                /// destination and the audit fields, all read through WaitForMessage itself rather
                /// than through the abstract bases SMSScreen uses. Unlike SMSScreen, frequent
                /// destination comes before the audit fields, and there are no encoding, phone
                /// slot, billing, length, delivery or priority entries.
                /// </summary>
                public static new IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> RequiredTypeProperties {
                    get {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        yield return Pair.Create(WaitForMessage.NamePropertyDescriptor, WaitForMessage.NamePropertyMetadata);
                        // Only this line in the WaitForMessage list spells out the type arguments;
                        // the other WaitForMessage-specific lines leave them to inference.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WaitForMessage.DescriptionPropertyDescriptor, WaitForMessage.DescriptionPropertyMetadata);
                        yield return Pair.Create(WaitForMessage.IsFrequentDestinationPropertyDescriptor, WaitForMessage.IsFrequentDestinationPropertyMetadata);
                        yield return Pair.Create(WaitForMessage.CreatedByPropertyDescriptor, WaitForMessage.CreatedByPropertyMetadata);
                        yield return Pair.Create(WaitForMessage.LastModifiedByPropertyDescriptor, WaitForMessage.LastModifiedByPropertyMetadata);
                        yield return Pair.Create(WaitForMessage.LastModifiedDatePropertyDescriptor, WaitForMessage.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create(WaitForMessage.LastMergedByPropertyDescriptor, WaitForMessage.LastMergedByPropertyMetadata);
                        yield return Pair.Create(WaitForMessage.LastMergedDatePropertyDescriptor, WaitForMessage.LastMergedDatePropertyMetadata);
                    }
                }

                /// <summary>
                /// Yields 8 collection metadata entries in a fixed order, starting with links taken
                /// explicitly from AbstractNode. The remaining names are unqualified and resolve
                /// through the scopes enclosing Kind. Like the property lists, this sequence is
                /// produced afresh on each enumeration, so enumerating it twice reads the static
                /// fields twice.
                /// </summary>
                public static new IEnumerable<CollectionMetadata> AllCollections {
                    get {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return InputParametersCollectionMetadata;
                        yield return LocalVariablesCollectionMetadata;
                        yield return PreparationCollectionMetadata;
                        yield return ScreenActionsCollectionMetadata;
                        // SMS patterns are listed after the screen-style collections (input
                        // parameters, local variables, preparation, screen actions) and before
                        // permissions and metadata.
                        yield return SMSPatternsCollectionMetadata;
                        yield return PermissionsCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }
            }
        }
    }
}
