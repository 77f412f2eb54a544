/*
 * Gives the Kind of the activity open callback its collection metadata and its descriptor-metadata
 * pairs, each as a lazy iterator that builds nothing until it is enumerated. The entries and their
 * order are the same as for the activity close kind, so both callbacks report the same shape.
 */
namespace ServiceStudio.Model
{
    using BridaNia.ObjectKeys;
    using BridaNia.Model.Logic;
    using BridaNia.Model;
    using System.Collections.Generic;
    using ServiceStudio.Properties;
    using PropertyDescriptors;

    public static partial class Flows
    {
        public sealed partial class OnActivityOpen : AbstractProcessCallback, ICallback
        {
            public new sealed partial class Kind : AbstractProcessCallbackKind<Kind>
            {
                /// <summary>
                /// Yields four entries: nodes shown in the eSpace tree, nodes not shown, the
                /// metadata collection, and finally local variables. Local variables is the one
                /// entry taken from AbstractStandaloneActionFlow rather than AbstractFlow.
                /// </summary>
                public IEnumerable<CollectionMetadata> CollectionPropertiesMetadata()
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }

                /// <summary>
                /// Yields six pairs, read-only sessions first, then created by, last modified by
                /// and date, and last merged by and date. Among these kinds, only the custom
                /// callback kind adds Name and Description pairs.
                /// </summary>
                public IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> CollectionProperties()
                {
                    // Each Pair.Create call names both type arguments, so every element is typed
                    // as a pair of PropertyDescriptor and PropertyMetadata.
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
