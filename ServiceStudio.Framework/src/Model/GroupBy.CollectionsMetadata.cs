/*
 * Enumerates the collections and child objects of a group-by table operation so that model-wide
 * code can walk it by type. The two generic methods map a requested element type to the metadata
 * of the collections that can hold such elements. The descendants variant covers deeper levels and
 * the children variant covers only direct members. GetAllCollectionsMetadata lists every
 * collection regardless of type, and GetChildren adds the source operation to the base class's
 * children. All methods are iterators, so no work, including integrity checks, happens until a
 * caller enumerates them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using C5;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model {
        public static partial class DataSetOperations {

		public sealed partial class GroupBy : AbstractTableOperation {

			#region Reference members

			#region Enumerations

				/// <summary>
				/// Yields the preview attributes of every group-by attribute first, then those of
				/// every aggregate attribute, so callers see them in that order.
				/// </summary>
				internal IEnumerable<AttributeReference> GetAttributesInPreview() {
					foreach(var item0 in this.GroupByAttributes) {
						// Runs lazily, just before each group-by attribute's previews are read;
						// aggregate attributes are read without this call.
						item0.VerifyIntegrityAndFixIfNecessary();
						foreach(var item1 in item0.PreviewAttributes) { yield return item1; }
					}

					foreach(var item0 in this.AggregateAttributes) {
						foreach(var item1 in item0.PreviewAttributes) { yield return item1; }
					}
				}

				[DebuggerNonUserCode]
				internal IEnumerable<CollectionMetadata> GetCollectionsMetadataWithDescendantsOfType<Type>() {
					// Only exact type matches count; a subtype or any other interface reaches the
					// final else and yields nothing.
					if (typeof(Type) == typeof(AttributeReference)) {
						yield return GroupByAttributesCollectionMetadata;
						yield return AggregateAttributesCollectionMetadata;
					} else if (typeof(Type) == typeof(IIntermediateObject)) {
						yield return AbstractTableOperation.MetadataCollectionMetadata;
						yield return GroupByAttributesCollectionMetadata;
						yield return AggregateAttributesCollectionMetadata;
						yield return DetailsAttributeCollectionMetadata;
					} else if (typeof(Type) == typeof(IObjectWithCalculatedName)) {
						yield return GroupByAttributesCollectionMetadata;
						yield return AggregateAttributesCollectionMetadata;
					} else if (typeof(Type) == typeof(IObjectWithMetadata)) {
						yield return GroupByAttributesCollectionMetadata;
						yield return AggregateAttributesCollectionMetadata;
						yield return DetailsAttributeCollectionMetadata;
					} else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
						yield return AggregateAttributesCollectionMetadata;
						yield return GroupByAttributesCollectionMetadata;
					} else if (typeof(Type) == typeof(IObjectWithWritableName)) {
						yield return GroupByAttributesCollectionMetadata;
						yield return AggregateAttributesCollectionMetadata;
					} else if (typeof(Type) == typeof(IReferedByName)) {
						yield return GroupByAttributesCollectionMetadata;
						yield return AggregateAttributesCollectionMetadata;
						yield return DetailsAttributeCollectionMetadata;
					} else {
						// Runs only when enumeration starts, because the method is an iterator.
						AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
					}
				}

				[DebuggerNonUserCode]
				internal IEnumerable<CollectionMetadata> GetCollectionsMetadataWithChildrenOfType<Type>() {
					// Narrower than the descendants variant: AttributeReference yields two
					// collections there but nothing here, and IObjectWithPropertiesReferedByName
					// yields only the aggregate collection.
					if (typeof(Type) == typeof(IIntermediateObject)) {
						yield return AbstractTableOperation.MetadataCollectionMetadata;
					} else if (typeof(Type) == typeof(IObjectWithCalculatedName)) {
						yield return GroupByAttributesCollectionMetadata;
						yield return AggregateAttributesCollectionMetadata;
					} else if (typeof(Type) == typeof(IObjectWithMetadata)) {
						yield return GroupByAttributesCollectionMetadata;
						yield return AggregateAttributesCollectionMetadata;
						yield return DetailsAttributeCollectionMetadata;
					} else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
						yield return AggregateAttributesCollectionMetadata;
					} else if (typeof(Type) == typeof(IObjectWithWritableName)) {
						yield return GroupByAttributesCollectionMetadata;
						yield return AggregateAttributesCollectionMetadata;
					} else if (typeof(Type) == typeof(IReferedByName)) {
						yield return GroupByAttributesCollectionMetadata;
						yield return AggregateAttributesCollectionMetadata;
						yield return DetailsAttributeCollectionMetadata;
					} else {
						AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
					}
				}

				/// <summary>
				/// Includes text resources, which neither typed variant yields.
				/// </summary>
				internal IEnumerable<CollectionMetadata> GetAllCollectionsMetadata() {
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return GroupByAttributesCollectionMetadata;
					yield return AggregateAttributesCollectionMetadata;
					yield return DetailsAttributeCollectionMetadata;
					yield return AbstractTableOperation.MetadataCollectionMetadata;
				}

				public override IEnumerable<AbstractObject> GetChildren() {
					foreach(var item0 in base.GetChildren()) { yield return item0; }

					// A null source operation is skipped, so the child count is the base count
					// plus zero or one.
					if (_sourceOperation != null) {
						yield return _sourceOperation.AsAbstractObject;
					}
				}

			#endregion

			#endregion
		}
                
        }
}
