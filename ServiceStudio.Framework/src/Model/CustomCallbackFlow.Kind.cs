/*
 * Lists, for the Kind of a custom callback flow, the property descriptors paired with their
 * property metadata, returned through one lazy iterator. Each pair joins a descriptor with the
 * metadata member of the same stem, so the two halves of an entry stay matched. The list starts
 * with the same six session and audit entries that the email preparation and activity callback
 * kinds return. It then adds three more, for nine in all.
 */
namespace ServiceStudio.Model
{
    using BridaNia.ObjectKeys;
    using BridaNia.Model.Logic.Integrations;
    using BridaNia.Model;
    using System.Collections.Generic;
    using PropertyDescriptors;

    public static partial class Flows
    {
        public partial class CustomCallbackFlow : AbstractCustomActionFlow, IPluginCallback
        {
            public new partial class Kind : AbstractCustomActionFlowKind<Kind>
            {
                /// <summary>
                /// Yields nine pairs in a fixed order. Because this is an iterator, nothing is
                /// built until enumeration starts. Each new enumeration yields the same nine pairs
                /// again from the start rather than a stored list.
                /// </summary>
                public IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> CollectionProperties()
                {
                    // The first six pairs run from read-only sessions to last-merged date, in the
                    // same order as the property lists of the other kinds here.
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    // Name, Description and CustomObjectImplKey come last, after the audit fields,
                    // so a consumer that reads by position finds them at indexes six to eight.
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomObjectImplKeyPropertyDescriptor, CustomObjectImplKeyPropertyMetadata);
                }
            }
        }
    }
}
