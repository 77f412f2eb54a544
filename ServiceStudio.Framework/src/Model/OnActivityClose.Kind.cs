/*
 * Reports, for the Kind of the activity close callback, its collection metadata and its
 * descriptor-metadata pairs through two lazy iterators. Both lists match those of the activity
 * open kind entry for entry and in the same order. The two kinds differ only in the class that
 * encloses them.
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
        public sealed partial class OnActivityClose : AbstractProcessCallback, ICallback
        {
            public new sealed partial class Kind : AbstractProcessCallbackKind<Kind>
            {
                /// <summary>
                /// Yields four collection metadata values. The first three are the flow collections
                /// from AbstractFlow. The last is LocalVariablesCollectionMetadata, taken from
                /// AbstractStandaloneActionFlow, which the email preparation kind does not return.
                /// </summary>
                public IEnumerable<CollectionMetadata> CollectionPropertiesMetadata()
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    // Local variables come last, so the three flow collections keep indexes zero
                    // to two, as in the email preparation kind.
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }

                /// <summary>
                /// Yields the same six session and audit pairs, in the same order, as the email
                /// preparation kind. Each pair keeps a descriptor beside its own metadata.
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
