/*
 * Describes which child collections a combine-sources table operation exposes, and defines the
 * kind descriptor and scope-building helpers of a group-by table operation. For CombineSources,
 * each generic query compares its type argument against a fixed list of types and lazily yields
 * the matching collection descriptors. A type not on the list yields nothing and is handed to a
 * check method. For GroupBy, the nested Kind builds instances and lists two scalar properties and
 * four child collections in a fixed order. The scope cache adds the group-by, aggregate and
 * details attributes after the base entries, skipping any collection it is told to avoid.
 */
namespace ServiceStudio.Model
{
    using global::System.Linq;
    using global::ServiceStudio.Scope;
    using global::ServiceStudio.Expressions;
    using global::ServiceStudio.UserSettings;
    using global::ServiceStudio.WeakReferences;
    using global::ServiceStudio.Import;
    using global::ServiceStudio.Undo;
    using global::ServiceStudio.Model.Interfaces;
    using global::System.Collections.Generic;
    using global::BridaNia.ObjectKeys;
    using global::BridaNia.Model;
    using global::BridaNia.Model.Implementation;
    using global::BridaNia.Model.Logic;
    using global::BridaNia.RuntimeCommon;
    using global::BridaNia.Model.Logic.Aggregates;
    using global::BridaNia.Model.Logic.Aggregates.Full;
    using global::System;
    using global::ServiceStudio.Model.PropertyDescriptors;
    using global::System.Collections.Generic;
    using global::System.Collections.ObjectModel;
    
    #region NestedClasses
    public static partial class DataSetOperations {
        #region CombineSources
        public sealed partial class CombineSources : AbstractTableOperation, global::BridaNia.Model.Logic.Aggregates.Full.ICombineSourcesOperation, Interfaces.IObjectWithWritableName {
            #region COLLECTION_METADATA
            /// <summary>
            /// An iterator, so no comparison runs until the result is enumerated. Matching uses
            /// exact type equality, so a subclass of Filter does not reach the Filter branch. For
            /// example, GetCollectionMetadata&lt;IIntermediateObject&gt;() yields six descriptors:
            /// the inherited metadata collection first, then sources, joins, calculated attributes,
            /// filters and sorts.
            /// </summary>
            public static IEnumerable<CollectionMetadata> GetCollectionMetadata<Type>() {
                if (typeof (Type) == typeof (AttributeReference)) {
                    yield return CalculatedAttributesCollectionMetadata;
                } else if (typeof (Type) == typeof (AttributeSort)) {
                    yield return  SortsCollectionMetadata;
                } else if (typeof (Type) == typeof (DataSource)) {
                    yield return  SourcesCollectionMetadata;
                } else if (typeof (Type) == typeof (Filter)) {
                    yield return  FiltersCollectionMetadata;
                } else if (typeof (Type) == typeof (IIntermediateObject)) {
                    yield return AbstractTableOperation.MetadataCollectionMetadata;
                    yield return SourcesCollectionMetadata;
                    yield return JoinsCollectionMetadata;
                    yield return CalculatedAttributesCollectionMetadata;
                    yield return FiltersCollectionMetadata;
                    yield return SortsCollectionMetadata;
                } else if (typeof (Type) == typeof (IObjectWithCalculatedName)) {
                    yield return SourcesCollectionMetadata;
                } else if (typeof (Type) == typeof (IObjectWithMetadata)) {
                    yield return SourcesCollectionMetadata;
                    yield return JoinsCollectionMetadata;
                    yield return CalculatedAttributesCollectionMetadata;
                    yield return FiltersCollectionMetadata;
                    yield return SortsCollectionMetadata;
                } else if (typeof (Type) == typeof (IObjectWithPropertiesReferedByName)) {
                    yield return JoinsCollectionMetadata;
                    yield return CalculatedAttributesCollectionMetadata;
                } else if (typeof (Type) == typeof (IObjectWithWritableName)) {
                    yield return SourcesCollectionMetadata;
                    yield return CalculatedAttributesCollectionMetadata;
                } else if (typeof (Type) == typeof (IReferedByName)) {
                    yield return SourcesCollectionMetadata;
                    yield return CalculatedAttributesCollectionMetadata;
                } else if (typeof (Type) == typeof (JoinCondition)) {
                    yield return  JoinsCollectionMetadata;
                } else {
                    // An unmatched type yields an empty sequence. Because the iterator body is
                    // deferred, this check runs only when a caller actually enumerates the result,
                    // not when the method is called.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof (Type));
                }
            }
            
            /// <summary>
            /// Same branches as GetCollectionMetadata except in two places. AttributeReference has
            /// no branch here, so it falls through to the check and yields nothing.
            /// IIntermediateObject yields only the inherited metadata collection instead of six
            /// descriptors.
            /// </summary>
            public static IEnumerable<CollectionMetadata> GetBasicCollectionMetadata<Type>() {
                if (typeof (Type) == typeof (AttributeSort)) {
                    yield return  SortsCollectionMetadata;
                } else if (typeof (Type) == typeof (DataSource)) {
                    yield return  SourcesCollectionMetadata;
                } else if (typeof (Type) == typeof (Filter)) {
                    yield return  FiltersCollectionMetadata;
                } else if (typeof (Type) == typeof (IIntermediateObject)) {
                    yield return  AbstractTableOperation.MetadataCollectionMetadata;
                } else if (typeof (Type) == typeof (IObjectWithCalculatedName)) {
                    yield return SourcesCollectionMetadata;
                } else if (typeof (Type) == typeof (IObjectWithMetadata)) {
                    yield return SourcesCollectionMetadata;
                    yield return JoinsCollectionMetadata;
                    yield return CalculatedAttributesCollectionMetadata;
                    yield return FiltersCollectionMetadata;
                    yield return SortsCollectionMetadata;
                } else if (typeof (Type) == typeof (IObjectWithPropertiesReferedByName)) {
                    yield return JoinsCollectionMetadata;
                    yield return CalculatedAttributesCollectionMetadata;
                } else if (typeof (Type) == typeof (IObjectWithWritableName)) {
                    yield return SourcesCollectionMetadata;
                    yield return CalculatedAttributesCollectionMetadata;
                } else if (typeof (Type) == typeof (IReferedByName)) {
                    yield return SourcesCollectionMetadata;
                    yield return CalculatedAttributesCollectionMetadata;
                } else if (typeof (Type) == typeof (JoinCondition)) {
                    yield return  JoinsCollectionMetadata;
                } else {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof (Type));
                }
            }
            
            /// <summary>
            /// Seven descriptors, including the text-resources collection from AbstractObject,
            /// which neither generic query returns. The sequence is rebuilt on each enumeration,
            /// and this order is the full collection order for the operation.
            /// </summary>
            public static IEnumerable<CollectionMetadata> AllCollectionsMetadata {
                get {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return SourcesCollectionMetadata;
                    yield return JoinsCollectionMetadata;
                    yield return CalculatedAttributesCollectionMetadata;
                    yield return FiltersCollectionMetadata;
                    yield return SortsCollectionMetadata;
                    yield return AbstractTableOperation.MetadataCollectionMetadata;
                }
            }
            #endregion
        }
        #endregion
        #region GroupBy
        public sealed partial class GroupBy : AbstractTableOperation, global::BridaNia.Model.Logic.Aggregates.Full.IGroupByOperation, Interfaces.ITableOperationConsumer, Interfaces.IReferer {
            #region Kind
            public sealed partial class Kind: AbstractTableOperationKind<Kind> {
                public override string TagName { get { return "DataSetOperations.GroupBy"; }}
                public override string DisplayName { get { return "Group By"; }}
                public override bool ExcludeFromAutoDoc { get { return true; }}
                /// <summary>
                /// The loader path and the merge path both construct the object the same way,
                /// directly from the given key.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new GroupBy(key);
                }
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new GroupBy(key);
                }
                public override string DocName { get { return "GroupBy"; }}
                public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.SU_APPLICATION_LOGIC; }}
                /// <summary>
                /// The explicit cast fixes the pair's first type argument to PropertyDescriptor, so
                /// both yielded pairs share one element type. The first pair is the resulting-type
                /// property inherited from AbstractTableOperation; the second is the
                /// source-operation property declared on GroupBy.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties { get { {
                    yield return Pair.Create((PropertyDescriptor) AbstractTableOperation.ResultingTypePropertyDescriptor, AbstractTableOperation.ResultingTypePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor) GroupBy.SourceOperationPropertyDescriptor, GroupBy.SourceOperationPropertyMetadata);
                }}}
                /// <summary>
                /// Group-by declares no runtime properties. This returns an empty sequence rather
                /// than null, so callers can enumerate the result without a null check.
                /// </summary>
                public override IEnumerable<Triplet<String, Boolean, String>> RuntimeProperties { get { {
                    return Enumerable.Empty<Triplet<String, Boolean, String>>();
                }}}
                /// <summary>
                /// Order is the inherited metadata collection, then group-by attributes, aggregate
                /// attributes and the details attribute. Unlike the combine-sources list, it has no
                /// text-resources entry.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return AbstractTableOperation.MetadataCollectionMetadata;
                        yield return GroupByAttributesCollectionMetadata;
                        yield return AggregateAttributesCollectionMetadata;
                        yield return DetailsAttributeCollectionMetadata;
                    }
                }
            }
            #endregion
            #region Helpers
            /// <summary>
            /// Owner casts the base class's owner field back to GroupBy. The constructor accepts
            /// only a GroupBy, so that cast cannot fail for instances made through it.
            /// </summary>
            private class GroupByScopeCache : AbstractTableOperationScopeCache {
                private ServiceStudio.Model.DataSetOperations.GroupBy Owner { get { return (ServiceStudio.Model.DataSetOperations.GroupBy) owner; }}
                public GroupByScopeCache(ServiceStudio.Model.DataSetOperations.GroupBy owner) : base(owner) {}
                /// <summary>
                /// The base entries are added first, then every group-by attribute, every aggregate
                /// attribute and finally the details attribute. Each collection is skipped when
                /// AvoidEntry returns true for its metadata. Unlike the two attribute collections,
                /// DetailsAttribute is a single object that can be null, so it is added only when
                /// it is present.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                    if (!AvoidEntry(GroupByAttributesCollectionMetadata)) {
                        Owner.GroupByAttributes.Apply((obj) => Add(obj));
                    }
                    if (!AvoidEntry(AggregateAttributesCollectionMetadata)) {
                        Owner.AggregateAttributes.Apply((obj) => Add(obj));
                    }
                    if (!AvoidEntry(DetailsAttributeCollectionMetadata) && Owner.DetailsAttribute != null) {
                        Add(Owner.DetailsAttribute);
                    }
                }
            }
            /// <summary>
            /// Passes its parent entry, context and owner unchanged to the base entry. The only
            /// thing it adds is Owner, a GroupBy-typed view of OwnerObject.
            /// </summary>
            private class GroupByScopeEntry : AbstractTableOperationScopeEntry {
                private ServiceStudio.Model.DataSetOperations.GroupBy Owner { get { return (ServiceStudio.Model.DataSetOperations.GroupBy) OwnerObject; }}
                public GroupByScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ServiceStudio.Model.DataSetOperations.GroupBy owner) : base(parent, context, owner) {}
            }
            #endregion
        }
        #endregion
    } // class DataSetOperations
    #endregion
}
