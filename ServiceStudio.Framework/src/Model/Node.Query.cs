/*
 * Holds the five child collections of a simple query node (parameters, records, conditions, order
 * items and arguments) and ties them into the model tree's generic collection machinery. The
 * fields start as empty placeholders, and a real collection replaces each one either while loading
 * (InitializeCollectionDuringLoad) or on the first AddChild (through Initialize). Each private
 * property setter records a field change with Operations.CreateChangeField before it swaps the
 * collection. The explicit IParent implementations change a collection inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches and then call OnCollectionUpdate with a reason, so
 * the parent hears of every add, remove, update and merge reorder.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Linq;
    using System.Collections.Generic;

    using C5;

    using BridaNia.Model.Implementation;

    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Merge;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;

    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Common.FeatureManagement;
    using BridaNia.RuntimeCommon;
    using static ServiceStudio.Model.Variables;

    public static partial class Nodes
    {
        public sealed partial class SimpleQuery : AbstractQuery, IInputParametersProvider, IParent<AbstractQueryOrderItem>, IParent<Argument>, IParent<QueryCondition>, IParent<SimpleQueryRecord>, IParent<Variables.SimpleQueryParameter>
        {
            /// <summary>
            /// Each field starts as a shared empty placeholder. When the feature flag is off, the
            /// load code asserts that the placeholder is read-only, so adding to it requires first
            /// replacing it through Initialize or InitializeCollectionDuringLoad.
            /// </summary>
            private ISSSequence<SimpleQueryParameter> _queryParameters = Collections.EmptySequence<SimpleQueryParameter>();
            private ISSSequence<SimpleQueryRecord> _queryRecords = Collections.EmptySequence<SimpleQueryRecord>();
            private ISSSequence<QueryCondition> _queryConditions = Collections.EmptySequence<QueryCondition>();
            private ISSSequence<AbstractQueryOrderItem> _queryOrderItems = Collections.EmptySequence<AbstractQueryOrderItem>();
            /// <summary>
            /// Arguments is an unordered ISSCollection rather than a sequence, so it is built with
            /// CreateSSCollection and has no step in MergeSequencesOrder.
            /// </summary>
            private ISSCollection<Argument> _arguments = Collections.EmptyCollection<Argument>();
            /// <summary>
            /// Maps a requested type to the metadata of the collections that may hold children of
            /// that type directly. The checks compare exact Type identity, so a subtype that is not
            /// listed matches nothing. The first matching check yields its collections and stops.
            /// Interface types can yield several collections; for example,
            /// IObjectWithChangeTracking yields parameters, records, conditions and order items, in
            /// that order.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() 
            { 
                if (typeof(Type) == typeof(AbstractQueryRecord)) { yield return QueryRecordsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(AbstractVariable)) { yield return QueryParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Argument)) { yield return ArgumentsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IInputOrOutputParameter)) { yield return QueryParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IInputParameter)) { yield return QueryParametersCollectionMetadata; yield break; }
                // Metadata is not one of this class's five fields; TryGetChildCollection passes
                // that index to the base class.
                if (typeof(Type) == typeof(IIntermediateObject)) { yield return MetadataCollectionMetadata; yield return ArgumentsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithCalculatedName)) { yield return QueryRecordsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithChangeTracking)) { yield return QueryParametersCollectionMetadata; yield return QueryRecordsCollectionMetadata; yield return QueryConditionsCollectionMetadata; yield return QueryOrderItemsCollectionMetadata; yield break; }
                // IObjectWithMetadata yields Links and then all five collections owned here, which
                // is the widest answer in the list.
                if (typeof(Type) == typeof(IObjectWithMetadata)) { yield return LinksCollectionMetadata; yield return QueryParametersCollectionMetadata; yield return QueryRecordsCollectionMetadata; yield return QueryConditionsCollectionMetadata; yield return QueryOrderItemsCollectionMetadata; yield return ArgumentsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return QueryParametersCollectionMetadata; yield return QueryRecordsCollectionMetadata; yield return QueryOrderItemsCollectionMetadata; yield return ArgumentsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithTypeConversions)) { yield return ArgumentsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithTypeProperty)) { yield return QueryParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithWritableName)) { yield return QueryParametersCollectionMetadata; yield return QueryRecordsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IParameter)) { yield return QueryParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IReferedByName)) { yield return QueryParametersCollectionMetadata; yield return QueryRecordsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IReferenceableElement)) { yield return ArgumentsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) { yield return QueryParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IWatchable)) { yield return QueryParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(SimpleQueryRecord)) { yield return QueryRecordsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Variables.AbstractQueryParameter)) { yield return QueryParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Variables.SimpleQueryParameter)) { yield return QueryParametersCollectionMetadata; yield break; }
                // When no type matched, the base check is called and the iterator ends without
                // yielding anything.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            /// <summary>
            /// The setter writes only when the new reference differs, so assigning the same
            /// instance records no change. Otherwise it registers the change before it overwrites
            /// the field.
            /// </summary>
            public ISSSequence<Variables.SimpleQueryParameter> QueryParameters
            {
                get { return _queryParameters; }
                private set
                {
                    if (_queryParameters != value)
                    {
                        // The call comes before the assignment, so at that moment the getter
                        // delegate still returns the old collection.
                        Operations.CreateChangeField(this, _queryParametersGetter, _queryParametersSetter);
                        _queryParameters = value;
                    }
                }
            }
            /// <summary>
            /// Same pattern as QueryParameters: a reference-inequality guard, then
            /// CreateChangeField, then the assignment.
            /// </summary>
            public ISSSequence<SimpleQueryRecord> QueryRecords
            {
                get { return _queryRecords; }
                private set
                {
                    if (_queryRecords != value)
                    {
                        Operations.CreateChangeField(this, _queryRecordsGetter, _queryRecordsSetter);
                        _queryRecords = value;
                    }
                }
            }
            /// <summary>
            /// Same guarded change recording as the other collection properties.
            /// </summary>
            public ISSSequence<QueryCondition> QueryConditions
            {
                get { return _queryConditions; }
                private set
                {
                    if (_queryConditions != value)
                    {
                        Operations.CreateChangeField(this, _queryConditionsGetter, _queryConditionsSetter);
                        _queryConditions = value;
                    }
                }
            }
            /// <summary>
            /// Same guarded change recording. The element type is abstract, so any
            /// AbstractQueryOrderItem subtype can be stored here.
            /// </summary>
            public ISSSequence<AbstractQueryOrderItem> QueryOrderItems
            {
                get { return _queryOrderItems; }
                private set
                {
                    if (_queryOrderItems != value)
                    {
                        Operations.CreateChangeField(this, _queryOrderItemsGetter, _queryOrderItemsSetter);
                        _queryOrderItems = value;
                    }
                }
            }
            /// <summary>
            /// Same guarded change recording, for the unordered arguments collection.
            /// </summary>
            public ISSCollection<Argument> Arguments
            {
                get { return _arguments; }
                private set
                {
                    if (_arguments != value)
                    {
                        Operations.CreateChangeField(this, _argumentsGetter, _argumentsSetter);
                        _arguments = value;
                    }
                }
            }

            /// <summary>
            /// Runs the base merge first and then aligns the order of each ordered sequence with
            /// the matched foreign query. The cast assumes that Match.ForeignObject is a
            /// SimpleQuery; any other type throws an InvalidCastException. Arguments is left out
            /// because it has no order to merge.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();

                SimpleQuery otherSimpleQuery = (SimpleQuery) Match.ForeignObject;
            
                // The short-circuit means MergeOrderWith is not called when the property is
                // skipped or the collection is null. A ChildMoved notification is raised only when
                // MergeOrderWith reports that the order actually changed.
                if (!Match.SkipProperty(CollectionIndex.QueryParameters) && (QueryParameters != null) && QueryParameters.MergeOrderWith(otherSimpleQuery.QueryParameters)) OnCollectionUpdate(QueryParametersCollectionMetadata, UpdateReason.ChildMoved);
                if (!Match.SkipProperty(CollectionIndex.QueryRecords) && (QueryRecords != null) && QueryRecords.MergeOrderWith(otherSimpleQuery.QueryRecords)) OnCollectionUpdate(QueryRecordsCollectionMetadata, UpdateReason.ChildMoved);
                if (!Match.SkipProperty(CollectionIndex.QueryConditions) && (QueryConditions != null) && QueryConditions.MergeOrderWith(otherSimpleQuery.QueryConditions)) OnCollectionUpdate(QueryConditionsCollectionMetadata, UpdateReason.ChildMoved);
                if (!Match.SkipProperty(CollectionIndex.QueryOrderItems) && (QueryOrderItems != null) && QueryOrderItems.MergeOrderWith(otherSimpleQuery.QueryOrderItems)) OnCollectionUpdate(QueryOrderItemsCollectionMetadata, UpdateReason.ChildMoved);
            }

            /// <summary>
            /// Lists all nine child collections in a fixed order, including four (TextResources,
            /// Metadata, Links and MaxRecords) that are not stored as fields in this class.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return QueryParametersCollectionMetadata;
                    yield return QueryRecordsCollectionMetadata;
                    yield return QueryConditionsCollectionMetadata;
                    yield return QueryOrderItemsCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                    yield return MaxRecordsCollectionMetadata;
                }
            }
            /// <summary>
            /// Parameters, records, conditions and arguments accept only their exact singleton kind
            /// instance, checked with ReferenceEquals, so a derived kind is rejected. Order items
            /// accept any AbstractQueryOrderItemKind. Every case also requires
            /// childKind.IsAllowedIn(this).
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.QueryParameters: return ReferenceEquals(childKind, Variables.AbstractQueryParameterKind<Variables.SimpleQueryParameter.Kind>.Instance) && childKind.IsAllowedIn(this);
                    case CollectionIndex.QueryRecords: return ReferenceEquals(childKind, AbstractQueryRecordKind<SimpleQueryRecord.Kind>.Instance) && childKind.IsAllowedIn(this);
                    case CollectionIndex.QueryConditions: return ReferenceEquals(childKind, AbstractObjectKind<QueryCondition.Kind>.Instance) && childKind.IsAllowedIn(this);
                    case CollectionIndex.QueryOrderItems: return childKind is AbstractQueryOrderItemKind && childKind.IsAllowedIn(this);
                    case CollectionIndex.Arguments: return ReferenceEquals(childKind, AbstractObjectKind<Argument.Kind>.Instance) && childKind.IsAllowedIn(this);
                    default: return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }
            /// <summary>
            /// Returns the raw field, which may still be the empty placeholder. The
            /// skipUnloadedObjects flag matters only to the base class.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.QueryParameters: return _queryParameters;
                    case CollectionIndex.QueryRecords: return _queryRecords;
                    case CollectionIndex.QueryConditions: return _queryConditions;
                    case CollectionIndex.QueryOrderItems: return _queryOrderItems;
                    case CollectionIndex.Arguments: return _arguments;
                    default: return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }
            /// <summary>
            /// Replaces a placeholder with a real collection sized for the loader. If the
            /// placeholder already holds objects, their count is added to the capacity and they are
            /// copied in first. For example, capacity 3 with 2 existing system parameters creates a
            /// collection of capacity 5 that holds those 2 and leaves room for 3 more.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.QueryParameters:
                    {
                        // With the feature flag on, a collection may already be writable when its
                        // index may contain system objects. With the flag off, the debug check
                        // requires it to still be the read-only placeholder.
                        if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_queryParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_queryParameters.IsReadOnly);
                        }
                        // The usual case: nothing was added before loading, so a fresh sequence of
                        // the requested capacity replaces the placeholder.
                        if (_queryParameters.IsEmpty())
                        {
                            _queryParameters = this.CreateSSSequence<Variables.SimpleQueryParameter>(QueryParametersCollectionMetadata, capacity);
                        }
                        else
                        {
                            // Only system-structure objects may exist before loading. The debug
                            // check enforces this before they are moved into the new sequence.
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_queryParameters.All(x => x.FromSystemStructure));
                            ISSSequence<Variables.SimpleQueryParameter> loadedCollection = _queryParameters;
                            // The new sequence's capacity covers both the loaded items and the
                            // items carried over. The carried items are added first, so they keep
                            // their positions at the front.
                            _queryParameters = this.CreateSSSequence<Variables.SimpleQueryParameter>(QueryParametersCollectionMetadata, capacity + loadedCollection.Count);
                            _queryParameters.AddAll(loadedCollection);
                        }
                        break;
                    }
                    // Same placeholder replacement for records, with the same debug checks and
                    // carry-over of system-structure items.
                    case CollectionIndex.QueryRecords:
                    {
                        if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_queryRecords.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_queryRecords.IsReadOnly);
                        }
                        if (_queryRecords.IsEmpty())
                        {
                            _queryRecords = this.CreateSSSequence<SimpleQueryRecord>(QueryRecordsCollectionMetadata, capacity);
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_queryRecords.All(x => x.FromSystemStructure));
                            ISSSequence<SimpleQueryRecord> loadedCollection = _queryRecords;
                            _queryRecords = this.CreateSSSequence<SimpleQueryRecord>(QueryRecordsCollectionMetadata, capacity + loadedCollection.Count);
                            _queryRecords.AddAll(loadedCollection);
                        }
                        break;
                    }
                    // Same placeholder replacement for conditions.
                    case CollectionIndex.QueryConditions:
                    {
                        if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_queryConditions.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_queryConditions.IsReadOnly);
                        }
                        if (_queryConditions.IsEmpty())
                        {
                            _queryConditions = this.CreateSSSequence<QueryCondition>(QueryConditionsCollectionMetadata, capacity);
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_queryConditions.All(x => x.FromSystemStructure));
                            ISSSequence<QueryCondition> loadedCollection = _queryConditions;
                            _queryConditions = this.CreateSSSequence<QueryCondition>(QueryConditionsCollectionMetadata, capacity + loadedCollection.Count);
                            _queryConditions.AddAll(loadedCollection);
                        }
                        break;
                    }
                    // Same placeholder replacement for order items.
                    case CollectionIndex.QueryOrderItems:
                    {
                        if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_queryOrderItems.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_queryOrderItems.IsReadOnly);
                        }
                        if (_queryOrderItems.IsEmpty())
                        {
                            _queryOrderItems = this.CreateSSSequence<AbstractQueryOrderItem>(QueryOrderItemsCollectionMetadata, capacity);
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_queryOrderItems.All(x => x.FromSystemStructure));
                            ISSSequence<AbstractQueryOrderItem> loadedCollection = _queryOrderItems;
                            _queryOrderItems = this.CreateSSSequence<AbstractQueryOrderItem>(QueryOrderItemsCollectionMetadata, capacity + loadedCollection.Count);
                            _queryOrderItems.AddAll(loadedCollection);
                        }
                        break;
                    }
                    // Same logic for arguments, but an unordered collection is created instead of
                    // a sequence.
                    case CollectionIndex.Arguments:
                    {
                        if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_arguments.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_arguments.IsReadOnly);
                        }
                        // This reads the Arguments property instead of the field, but the getter
                        // returns _arguments, so the result is the same.
                        if (Arguments.IsEmpty())
                        {
                            _arguments = this.CreateSSCollection<Argument>(ArgumentsCollectionMetadata, capacity);
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_arguments.All(x => x.FromSystemStructure));
                            ISSCollection<Argument> loadedCollection = _arguments;
                            _arguments = this.CreateSSCollection<Argument>(ArgumentsCollectionMetadata, capacity + loadedCollection.Count);
                            _arguments.AddAll(loadedCollection);
                        }
                        break;
                    }
                    // Any other index belongs to the base class.
                    default: base.InitializeCollectionDuringLoad(collectionIndex, capacity); break;
                }
            }
            /// <summary>
            /// IsEmpty also works on the placeholder, so this answers correctly before any load or
            /// add.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.QueryParameters: return QueryParameters.IsEmpty();
                    case CollectionIndex.QueryRecords: return QueryRecords.IsEmpty();
                    case CollectionIndex.QueryConditions: return QueryConditions.IsEmpty();
                    case CollectionIndex.QueryOrderItems: return QueryOrderItems.IsEmpty();
                    case CollectionIndex.Arguments: return Arguments.IsEmpty();
                    default: return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            #region Parent/Child interfaces implementation

            /// <summary>
            /// Adds inside a scope-cache-affecting model change and passes isLazyLoading through.
            /// Initialize runs on every add; the private setter records a change only when
            /// Initialize returns a new instance. AndCheckResult validates the boolean result of
            /// Add. OnAfterChildAdded and the ChildCreated notification run only after the
            /// collection has been changed.
            /// </summary>
            void IParent<Variables.SimpleQueryParameter>.AddChild(Variables.SimpleQueryParameter child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                    {
                        QueryParameters = QueryParameters.Initialize(this, QueryParametersCollectionMetadata, null);
                        QueryParameters.Add(child).AndCheckResult();
                    });
                OnAfterChildAdded(child);
                OnCollectionUpdate(QueryParametersCollectionMetadata, UpdateReason.ChildCreated);
            }
            /// <summary>
            /// The index is read before removal because OnAfterChildRemoved needs the child's
            /// former position. AndCheckResult validates the looked-up index. Unlike AddChild, the
            /// ChildDeleted notification is raised before the after-hook, and the change is always
            /// made with isLazyLoading false.
            /// </summary>
            void IParent<Variables.SimpleQueryParameter>.RemoveChild(Variables.SimpleQueryParameter child)
            {
                int indexInParent = QueryParameters.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => { QueryParameters.RemoveAt(indexInParent); });
                OnCollectionUpdate(QueryParametersCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }
            /// <summary>
            /// Passes a child's change up as ChildUpdated on this collection. The original
            /// metadata, its owner and the ignoreChangeTracking flag are forwarded unchanged, so
            /// ancestors can see where the change started.
            /// </summary>
            void IParent<Variables.SimpleQueryParameter>.OnChildUpdate(Variables.SimpleQueryParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(QueryParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            /// <summary>
            /// Every SimpleQueryParameter child lives in QueryParameters, so the child argument is
            /// not consulted.
            /// </summary>
            CollectionMetadata IParent<Variables.SimpleQueryParameter>.GetChildCollectionMetadata(Variables.SimpleQueryParameter child)
            {
                return QueryParametersCollectionMetadata;
            }
            /// <summary>
            /// Returns the current collection, which may be the placeholder when no child has been
            /// added yet.
            /// </summary>
            ISSCollection<Variables.SimpleQueryParameter> IParent<Variables.SimpleQueryParameter>.GetChildCollection(Variables.SimpleQueryParameter child)
            {
                return QueryParameters;
            }

            /// <summary>
            /// Same add sequence for records: initialize, add, checked result, after-hook, then
            /// ChildCreated.
            /// </summary>
            void IParent<SimpleQueryRecord>.AddChild(SimpleQueryRecord child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                    {
                        QueryRecords = QueryRecords.Initialize(this, QueryRecordsCollectionMetadata, null);
                        QueryRecords.Add(child).AndCheckResult();
                    });
                OnAfterChildAdded(child);
                OnCollectionUpdate(QueryRecordsCollectionMetadata, UpdateReason.ChildCreated);
            }
            /// <summary>
            /// Takes the index before removing, notifies ChildDeleted, then calls the after-hook
            /// with the old index.
            /// </summary>
            void IParent<SimpleQueryRecord>.RemoveChild(SimpleQueryRecord child)
            {
                int indexInParent = QueryRecords.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => { QueryRecords.RemoveAt(indexInParent); });
                OnCollectionUpdate(QueryRecordsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }
            /// <summary>
            /// Forwards a record's change upward as ChildUpdated with its original metadata and
            /// owner.
            /// </summary>
            void IParent<SimpleQueryRecord>.OnChildUpdate(SimpleQueryRecord child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(QueryRecordsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            /// <summary>
            /// Records have a single home collection, so the child argument is not consulted.
            /// </summary>
            CollectionMetadata IParent<SimpleQueryRecord>.GetChildCollectionMetadata(SimpleQueryRecord child)
            {
                return QueryRecordsCollectionMetadata;
            }
            /// <summary>
            /// Returns the records collection, which may still be the placeholder.
            /// </summary>
            ISSCollection<SimpleQueryRecord> IParent<SimpleQueryRecord>.GetChildCollection(SimpleQueryRecord child)
            {
                return QueryRecords;
            }

            /// <summary>
            /// Same add sequence for conditions.
            /// </summary>
            void IParent<QueryCondition>.AddChild(QueryCondition child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                    {
                        QueryConditions = QueryConditions.Initialize(this, QueryConditionsCollectionMetadata, null);
                        QueryConditions.Add(child).AndCheckResult();
                    });
                OnAfterChildAdded(child);
                OnCollectionUpdate(QueryConditionsCollectionMetadata, UpdateReason.ChildCreated);
            }
            /// <summary>
            /// Same removal order for conditions: look up the index, remove, send ChildDeleted,
            /// then call the after-hook.
            /// </summary>
            void IParent<QueryCondition>.RemoveChild(QueryCondition child)
            {
                int indexInParent = QueryConditions.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => { QueryConditions.RemoveAt(indexInParent); });
                OnCollectionUpdate(QueryConditionsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }
            /// <summary>
            /// Forwards a condition's change upward as ChildUpdated.
            /// </summary>
            void IParent<QueryCondition>.OnChildUpdate(QueryCondition child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(QueryConditionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            /// <summary>
            /// Conditions have a single home collection.
            /// </summary>
            CollectionMetadata IParent<QueryCondition>.GetChildCollectionMetadata(QueryCondition child)
            {
                return QueryConditionsCollectionMetadata;
            }
            /// <summary>
            /// Returns the conditions sequence, which may still be the placeholder.
            /// </summary>
            ISSCollection<QueryCondition> IParent<QueryCondition>.GetChildCollection(QueryCondition child)
            {
                return QueryConditions;
            }

            /// <summary>
            /// Same add sequence for order items. Any AbstractQueryOrderItem subtype is stored in
            /// the one sequence.
            /// </summary>
            void IParent<AbstractQueryOrderItem>.AddChild(AbstractQueryOrderItem child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                    {
                        QueryOrderItems = QueryOrderItems.Initialize(this, QueryOrderItemsCollectionMetadata, null);
                        QueryOrderItems.Add(child).AndCheckResult();
                    });
                OnAfterChildAdded(child);
                OnCollectionUpdate(QueryOrderItemsCollectionMetadata, UpdateReason.ChildCreated);
            }
            /// <summary>
            /// Same removal order for order items: look up the index, remove, send ChildDeleted,
            /// then call the after-hook.
            /// </summary>
            void IParent<AbstractQueryOrderItem>.RemoveChild(AbstractQueryOrderItem child)
            {
                int indexInParent = QueryOrderItems.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => { QueryOrderItems.RemoveAt(indexInParent); });
                OnCollectionUpdate(QueryOrderItemsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }
            /// <summary>
            /// Forwards an order item's change upward as ChildUpdated.
            /// </summary>
            void IParent<AbstractQueryOrderItem>.OnChildUpdate(AbstractQueryOrderItem child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(QueryOrderItemsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            /// <summary>
            /// All order item subtypes share QueryOrderItemsCollectionMetadata.
            /// </summary>
            CollectionMetadata IParent<AbstractQueryOrderItem>.GetChildCollectionMetadata(AbstractQueryOrderItem child)
            {
                return QueryOrderItemsCollectionMetadata;
            }
            /// <summary>
            /// Returns the order items sequence, which may still be the placeholder.
            /// </summary>
            ISSCollection<AbstractQueryOrderItem> IParent<AbstractQueryOrderItem>.GetChildCollection(AbstractQueryOrderItem child)
            {
                return QueryOrderItems;
            }

            /// <summary>
            /// Same add sequence for arguments. Add is called through
            /// C5.ICollection&lt;Argument&gt;, whose Add returns the boolean that AndCheckResult
            /// validates.
            /// </summary>
            void IParent<Argument>.AddChild(Argument child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                    {
                        Arguments = Arguments.Initialize(this, ArgumentsCollectionMetadata, null);
                        ((C5.ICollection<Argument>)Arguments).Add(child).AndCheckResult();
                    });
                // The after-hook and the ChildCreated notification run only after the argument is
                // in the collection.
                OnAfterChildAdded(child);
                OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildCreated);
            }

            #endregion
        }
    }
}
