/*
 * Lists, for three table operation kinds (adding a source, grouping and combining sources), the
 * custom attribute descriptors and collection metadata each kind exposes. Each nested Kind
 * overrides properties of its AbstractTableOperationKind base with iterator getters that yield
 * static descriptor and metadata members of the enclosing operation class. Each getter produces a
 * lazy sequence that runs again on every enumeration, and items come out in the order they are
 * yielded.
 */
using System.Collections.Generic;

using BridaNia.RuntimeCommon;

using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class DataSetOperations
    {
        public sealed partial class AddSource : AbstractTableOperation, BridaNia.Model.Logic.Aggregates.Full.IAddSourceOperation
        {
            public sealed partial class Kind : AbstractTableOperationKind<AddSource.Kind>
            {
                /// <summary>
                /// Yields two pairs, with the resulting type first and the source second;
                /// AddSource's Kind declares no collection metadata override here.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> CustomAttributeDescriptors
                {
                    get
                    {
                        // The cast makes Pair.Create infer PropertyDescriptor as its first type
                        // argument, so the pair matches the sequence's element type rather than
                        // the descriptor's own more specific type.
                        yield return Pair.Create((PropertyDescriptor)ResultingTypePropertyDescriptor, ResultingTypePropertyMetadata);
                        // The full qualification reaches the static source descriptor and metadata
                        // declared on AddSource itself; the first pair uses names resolved without
                        // qualification.
                        yield return Pair.Create((PropertyDescriptor)DataSetOperations.AddSource.SourcePropertyDescriptor, DataSetOperations.AddSource.SourcePropertyMetadata);
                    }
                } // CustomAttributeDescriptors
            } // Kind
        } // AddSource

        public sealed partial class GroupBy : AbstractTableOperation, BridaNia.Model.Logic.Aggregates.Full.IGroupByOperation, ITableOperationConsumer
        {
            public sealed partial class Kind : AbstractTableOperationKind<GroupBy.Kind>
            {
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> CustomAttributeDescriptors
                {
                    get
                    {
                        yield return Pair.Create((PropertyDescriptor)ResultingTypePropertyDescriptor, ResultingTypePropertyMetadata);
                        // Where AddSource yields a source descriptor, GroupBy yields a
                        // source-operation descriptor, in line with GroupBy implementing
                        // ITableOperationConsumer.
                        yield return Pair.Create((PropertyDescriptor)SourceOperationPropertyDescriptor, SourceOperationPropertyMetadata);
                    } // get
                } // CustomAttributeDescriptors

                /// <summary>
                /// Yields four collections in order: metadata, group-by attributes, aggregate
                /// attributes, then the details attribute.
                /// </summary>
                public override IEnumerable<CollectionMetadata> CustomCollectionMetadata
                {
                    get
                    {
                        yield return MetadataCollectionMetadata;
                        yield return GroupByAttributesCollectionMetadata;
                        yield return AggregateAttributesCollectionMetadata;
                        yield return DetailsAttributeCollectionMetadata;
                    } // get
                } // CustomCollectionMetadata
            } // Kind
        } // GroupBy

        public sealed partial class CombineSources : AbstractTableOperation, BridaNia.Model.Logic.Aggregates.Full.ICombineSourcesOperation, IObjectWithWritableName
        {
            private partial class CombineSourcesScopeCache : AbstractTableOperationScopeCache
            {
            } // CombineSourcesScopeCache

            public sealed partial class Kind : AbstractTableOperationKind<CombineSources.Kind>
            {
                /// <summary>
                /// CombineSources exposes a name descriptor, matching its IObjectWithWritableName
                /// interface, in place of a source descriptor.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> CustomAttributeDescriptors
                {
                    get
                    {
                        yield return Pair.Create((PropertyDescriptor)ResultingTypePropertyDescriptor, ResultingTypePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
                    } // get
                } // CustomAttributeDescriptors

                /// <summary>
                /// Yields six collections in this order: metadata, sources, joins, calculated
                /// attributes, filters, then sorts.
                /// </summary>
                public override IEnumerable<CollectionMetadata> CustomCollectionMetadata
                {
                    get
                    {
                        yield return MetadataCollectionMetadata;
                        yield return SourcesCollectionMetadata;
                        yield return JoinsCollectionMetadata;
                        yield return CalculatedAttributesCollectionMetadata;
                        yield return FiltersCollectionMetadata;
                        yield return SortsCollectionMetadata;
                    } // get
                } // CustomCollectionMetadata
            } // Kind
        } // CombineSources
    } // DataSetOperations
} // ServiceStudio.Model
