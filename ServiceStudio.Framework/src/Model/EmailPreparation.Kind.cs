/*
 * Reports, for the Kind of an email preparation flow, which collections and which
 * descriptor-metadata pairs it has, each through a lazy iterator. The collection metadata comes
 * from static members of AbstractFlow, which the activity callback kinds also return. The property
 * list holds only the session and audit entries. It has no Name or Description pair, unlike the
 * custom callback kind.
 */
namespace ServiceStudio.Model
{
    using BridaNia.ObjectKeys;
    using BridaNia.Model.UI.Web;
    using BridaNia.Model;
    using System.Collections.Generic;
    using BridaNia.Model.Concurrency;
    using PropertyDescriptors;

    public static partial class Flows
    {
        /// <summary>
        /// Preparations for electronic mails.
        /// </summary>
        public sealed partial class EmailPreparation : AbstractScreenPreparationFlow, IPreparation
        {
            public new sealed partial class Kind : AbstractScreenPreparationFlowKind<Kind>
            {
                /// <summary>
                /// Yields three collection metadata values: nodes shown in the eSpace tree, nodes
                /// not shown there, and the metadata collection. Unlike the activity callback
                /// kinds, it yields no local variables entry.
                /// </summary>
                public IEnumerable<CollectionMetadata> CollectionPropertiesMetadata()
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                }

                /// <summary>
                /// Yields six pairs in a fixed order: the read-only sessions entry first, then
                /// created by, last modified by and date, and last merged by and date. Enumerating
                /// again restarts from the first pair.
                /// </summary>
                public IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> CollectionProperties()
                {
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                }
            }
        }
    }
}
