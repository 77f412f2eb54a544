/*
 * Declares which collection and property metadata each flow callback kind exposes, through
 * iterator overrides on each nested Kind class that yield static metadata objects owned by
 * AbstractFlow, AbstractActionFlow and AbstractStandaloneActionFlow. OnOpen, OnProcessStart and
 * OnReady yield the same four collections and the same six properties in the same order. OnClose
 * yields that property list but overrides no collection method, so it gets whatever its base kind
 * returns. Being iterators, these methods run only when enumerated, and each enumeration hands
 * back the same shared objects.
 */
namespace ServiceStudio.Model
{
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model.PropertyDescriptors;
    using System.Collections.Generic;

    public static partial class Flows
    {
        public sealed partial class OnClose : AbstractActivityCallback
        {
            public new sealed partial class Kind : AbstractActivityCallbackKind<OnClose.Kind>
            {
                /// <summary>
                /// Yields OnClose's property descriptors, each paired with its metadata, lazily and
                /// in the order written, so a consumer that depends on position sees the user
                /// read-only sessions entry first.
                /// </summary>
                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadata()
                {
                    // The cast makes Pair.Create infer PropertyDescriptor as its first type
                    // argument, so the created pair has exactly the Pair<PropertyDescriptor,
                    // PropertyMetadata> element type the method returns instead of a pair typed by
                    // the more specific descriptor.
                    yield return Pair.Create((PropertyDescriptor)AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                    // From here the pairs come from AbstractActionFlow rather than AbstractFlow;
                    // every kind that lists them reuses the same static descriptor and metadata
                    // objects instead of defining its own.
                    yield return Pair.Create((PropertyDescriptor)AbstractActionFlow.CreatedByPropertyDescriptor, AbstractActionFlow.CreatedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractActionFlow.LastModifiedByPropertyDescriptor, AbstractActionFlow.LastModifiedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractActionFlow.LastModifiedDatePropertyDescriptor, AbstractActionFlow.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractActionFlow.LastMergedByPropertyDescriptor, AbstractActionFlow.LastMergedByPropertyMetadata);
                    // Sixth and last pair: enumeration ends here, so OnClose reports exactly six
                    // properties.
                    yield return Pair.Create((PropertyDescriptor)AbstractActionFlow.LastMergedDatePropertyDescriptor, AbstractActionFlow.LastMergedDatePropertyMetadata);
                }
            }
        }

        public sealed partial class OnOpen : AbstractActivityCallback
        {
            public new sealed partial class Kind : AbstractActivityCallbackKind<OnOpen.Kind>
            {
                /// <summary>
                /// OnOpen's collection list; OnClose has no such override, so the two kinds can
                /// differ in collections while sharing properties.
                /// </summary>
                protected override IEnumerable<CollectionMetadata> GetCollectionsMetadata()
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    // Local variables come from AbstractStandaloneActionFlow, unlike the three
                    // AbstractFlow entries above it.
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }

                /// <summary>
                /// Same six pairs as OnClose.Kind, in the same order; a change meant for every
                /// callback kind has to be repeated in each copy.
                /// </summary>
                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadata()
                {
                    yield return Pair.Create((PropertyDescriptor)AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractActionFlow.CreatedByPropertyDescriptor, AbstractActionFlow.CreatedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractActionFlow.LastModifiedByPropertyDescriptor, AbstractActionFlow.LastModifiedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractActionFlow.LastModifiedDatePropertyDescriptor, AbstractActionFlow.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractActionFlow.LastMergedByPropertyDescriptor, AbstractActionFlow.LastMergedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractActionFlow.LastMergedDatePropertyDescriptor, AbstractActionFlow.LastMergedDatePropertyMetadata);
                }
            }
        }

        public sealed partial class OnProcessStart : AbstractProcessCallback
        {
            public new sealed partial class Kind : AbstractProcessCallbackKind<OnProcessStart.Kind>
            {
                /// <summary>
                /// OnProcessStart lists the same four collections as OnOpen even though its Kind
                /// derives from AbstractProcessCallbackKind rather than the activity callback base.
                /// </summary>
                protected override IEnumerable<CollectionMetadata> GetCollectionsMetadata()
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    // Fourth and final collection; nothing else is yielded for this kind.
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }

                /// <summary>
                /// Identical to the OnOpen and OnClose property lists; each pair again casts its
                /// descriptor so the pair matches the declared element type.
                /// </summary>
                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadata()
                {
                    yield return Pair.Create((PropertyDescriptor)AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractActionFlow.CreatedByPropertyDescriptor, AbstractActionFlow.CreatedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractActionFlow.LastModifiedByPropertyDescriptor, AbstractActionFlow.LastModifiedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractActionFlow.LastModifiedDatePropertyDescriptor, AbstractActionFlow.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractActionFlow.LastMergedByPropertyDescriptor, AbstractActionFlow.LastMergedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractActionFlow.LastMergedDatePropertyDescriptor, AbstractActionFlow.LastMergedDatePropertyMetadata);
                }
            }
        }

        public sealed partial class OnReady : AbstractActivityCallback
        {
            public new sealed partial class Kind : AbstractActivityCallbackKind<OnReady.Kind>
            {
                /// <summary>
                /// OnReady repeats OnOpen's four collections in the same order, both kinds deriving
                /// from AbstractActivityCallbackKind.
                /// </summary>
                protected override IEnumerable<CollectionMetadata> GetCollectionsMetadata()
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }

                /// <summary>
                /// Six pairs, matching the other kinds one for one, so any consumer comparing
                /// property lists across callback kinds finds the same entries at the same
                /// positions.
                /// </summary>
                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadata()
                {
                    yield return Pair.Create((PropertyDescriptor)AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractActionFlow.CreatedByPropertyDescriptor, AbstractActionFlow.CreatedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractActionFlow.LastModifiedByPropertyDescriptor, AbstractActionFlow.LastModifiedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractActionFlow.LastModifiedDatePropertyDescriptor, AbstractActionFlow.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractActionFlow.LastMergedByPropertyDescriptor, AbstractActionFlow.LastMergedByPropertyMetadata);
                    // Last pair of the last property list in this file; enumeration stops after
                    // it.
                    yield return Pair.Create((PropertyDescriptor)AbstractActionFlow.LastMergedDatePropertyDescriptor, AbstractActionFlow.LastMergedDatePropertyMetadata);
                }
            }
        }

        public sealed partial class OnSkip : AbstractActivityCallback
        {
            public new sealed partial class Kind : AbstractActivityCallbackKind<OnSkip.Kind>
            {
            }
        }
    }
}
