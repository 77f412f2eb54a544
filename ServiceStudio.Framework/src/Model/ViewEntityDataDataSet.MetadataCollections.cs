/*
 * Reports which metadata collections of an entity query dataset relate to a given model interface,
 * and lists every collection the dataset has. The lookup compares exact types and returns a fixed,
 * ordered set for the first match. For any other type it runs a selector type check and yields
 * nothing.
 */
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        /// <summary>
        /// An entity query using a specified dataset.
        /// </summary>
        public sealed partial class ViewEntityDataDataSet : AbstractDataSet
        {
            /// <summary>
            /// As an iterator, nothing here runs until the result is enumerated, not even the
            /// fallback check. For example, GetMetadataCollections&lt;IObjectWithMetadata&gt;()
            /// yields the links, table and implicit parameter collections in that order.
            /// </summary>
            public static IEnumerable<CollectionMetadata> GetMetadataCollections<Type>()
            {
                // Matching uses type equality, not assignability, so a type that merely implements
                // one of these interfaces matches no branch.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractQuery.MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return TableCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                    yield return TableCollectionMetadata;
                    yield return ImplicitParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return TableCollectionMetadata;
                    yield return ImplicitParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return TableCollectionMetadata;
                    yield break;
                }
                // Reached only for types that no branch matched, and the sequence then ends empty.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Yields seven collections; text resources, start index and max records appear here
            /// but in no type-specific branch.
            /// </summary>
            public static IEnumerable<CollectionMetadata> GetAllMetadataCollections()
            {
                yield return TextResourcesCollectionMetadata;
                yield return TableCollectionMetadata;
                yield return ImplicitParametersCollectionMetadata;
                yield return AbstractQuery.MetadataCollectionMetadata;
                yield return LinksCollectionMetadata;
                yield return StartIndexCollectionMetadata;
                yield return AbstractQuery.MaxRecordsCollectionMetadata;
            }
        }
    }
}
