using System.Collections.Generic;
using System.Linq.Expressions;

using BridaNia.RuntimeCommon;

using ServiceStudio.Model.DataTypes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Expressions;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class SimpleQuery
        {
            public sealed partial class Kind
            {
                /// <summary>
                /// Registers the children of a simple query: links and metadata, then the
                /// parameters, records, conditions and order items that make up the query, then the
                /// arguments. A part left out here is not registered for this node kind.
                /// </summary>
                protected override IEnumerable<CollectionMetadata> RegisterCollectionMetadata()
                {
                    yield return LinksCollectionMetadata;
                    // This is qualified with AbstractQuery, so the metadata collection comes from
                    // the query base rather than from a content node.
                    yield return AbstractQuery.MetadataCollectionMetadata;
                    yield return QueryParametersCollectionMetadata;
                    yield return QueryRecordsCollectionMetadata;
                    yield return QueryConditionsCollectionMetadata;
                    yield return QueryOrderItemsCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                }

                /// <summary>
                /// Only the position and the disabled flag are registered. The query's substance
                /// lives in the child collections above, not in scalar properties.
                /// </summary>
                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> RegisterProperties()
                {
                    yield return Pair.Create((PropertyDescriptor)XPropertyDescriptor, XPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)YPropertyDescriptor, YPropertyMetadata);

                    yield return Pair.Create((PropertyDescriptor)IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);

                }
            }
        }
    }
}
