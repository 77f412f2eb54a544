/*
 * Models a table operation that combines data sources through join conditions and also holds
 * calculated attributes, filters and sorts, each in its own child collection whose replacement is
 * recorded for undo. When a source's entity extends another entity, the helper methods add inner
 * joins along that chain, and they derive a descriptive name for the combination from the join
 * type. Renames run under the write lock, can be checked for name clashes, record undo and raise a
 * property update. Type-to-collection lookups, load-time collection setup and the IParent
 * implementations connect this node to the model's navigation, loading, merge and
 * change-notification machinery; adds and removes run inside scope-cache-affecting model changes
 * and raise collection updates afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Logic.Aggregates.Full;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
    public static partial class DataSetOperations
    {
        public sealed partial class CombineSources : IParent<DataSource>, IParent<JoinCondition>
        {
            /// <summary>
            /// Each child collection starts as an empty placeholder. AddChild swaps it for an owned
            /// collection through Collections.Initialize before adding to it.
            /// InitializeCollectionDuringLoad asserts that the placeholder is read-only and then
            /// replaces it.
            /// </summary>
            private ISSCollection<DataSource> _sources = Collections.EmptyCollection<DataSource>();
            private ISSSequence<JoinCondition> _joins = Collections.EmptySequence<JoinCondition>();
            private ISSCollection<CalculatedAttribute> _calculatedAttributes = Collections.EmptyCollection<CalculatedAttribute>();
            private ISSSequence<Filter> _filters = Collections.EmptySequence<Filter>();
            private ISSSequence<AttributeSort> _sorts = Collections.EmptySequence<AttributeSort>();
            /// <summary>
            /// Backing field for Name; only SetName(string, SetReason) assigns it.
            /// </summary>
            private string _name;
            /// <summary>
            /// Lazily built cache for the Properties getter; it stays null until first read.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region Utility methods

            /// <summary>
            /// Follows the extension chain that starts at existingSource's entity. For each entity
            /// that extends another, it reuses a source of the extended entity or creates one,
            /// inner-joins the two on their identifiers, and then recurses from the extension
            /// source. visitedEntities holds every entity key already handled, so a cyclic or
            /// repeated chain stops instead of recursing forever.
            /// </summary>
            private void TryAddExtensionEntities(
                DataSource existingSource,
                HashSet<ObjectKey> visitedEntities = null)
            {
                // Only the outer call passes null. Recursive calls share the same set, so all
                // levels of the chain see one visited list.
                visitedEntities = visitedEntities ?? new HashSet<ObjectKey>();

                // Stops for sources whose element is not an AbstractEntity. HashSet.Add returns
                // false for a key that is already present, so it also stops when this entity was
                // already visited.
                if (!(existingSource.ElementType is AbstractEntity existingEntity)
                    || !visitedEntities.Add(existingEntity.Key))
                {
                    return;
                }

                // A null result means the entity extends nothing and the chain ends here.
                var extensionEntity = existingEntity.TryGetExtendedEntity();
                if (extensionEntity == null)
                {
                    return;
                }

                // Ordering the sources before taking the first match makes the choice not depend
                // on collection iteration order when several sources hold the same extended
                // entity.
                var extensionSource = Sources
                    .OrderBy(src => src)
                    .FirstOrDefault(src => src.ElementType == extensionEntity);

                // No source for the extended entity exists yet, so a new DataSource is built under
                // this combine, wrapping an AddSource operation for that entity.
                if (extensionSource == null)
                {
                    var newSourceOp = new DataSetOperations.AddSource(Parent, extensionEntity);
                    extensionSource = new DataSource(this, null)
                    {
                        SourceOperation = newSourceOp
                    };
                }

                // Joins the two identifiers by source name. For example, sources named Customer
                // and CustomerExt with identifiers Id and Id give "Customer.Id = CustomerExt.Id".
                var joinCondition = $"{existingSource.Name}.{existingEntity.GetIdentifier().Name} = {extensionSource.Name}.{extensionEntity.GetIdentifier().Name}";
                AddJoinCondition(existingSource, extensionSource, joinCondition, JoinType.Inner);

                // Recursing from the extension source handles an extended entity that itself
                // extends another entity.
                TryAddExtensionEntities(extensionSource, visitedEntities);
            }

            /// <summary>
            /// Renames the combination after a source is added. With no join, only a combination
            /// that still has its default name takes the new source's NameForDataSet, so
            /// user-chosen names are kept. With a join, the name is composed from the join type and
            /// the source on the other side of that join.
            /// </summary>
            private void UpdateName(ITableOperation newSourceOp, JoinCondition newJoin, bool joinedReferencesNew)
            {
                if (newJoin == null)
                {
                    if (this.HasDefaultName())
                    {
                        SetName(newSourceOp.NameForDataSet);
                    }
                }
                else
                {
                    UpdateName(newSourceOp, newJoin.JoinType, newJoin.GetOtherSourceOperation(newSourceOp), joinedReferencesNew);
                }
            }

            /// <summary>
            /// Composes the name only while the current name, with trailing digits removed, still
            /// equals the joined source's NameForDataSet; otherwise the name is taken to be
            /// customized and is left alone. Example: current name "Customer2" becomes "Customer".
            /// With a joined source "Customer" and a new source "Order", Inner gives
            /// "CustomerWithOrder" (or "OrderWithCustomer" when joinedReferencesNew), Left gives
            /// "CustomerWithOrWithoutOrder", Right gives "OrderWithOrWithoutCustomer" and Full
            /// gives "CustomerAndOrder". Any other join type leaves the name unchanged.
            /// </summary>
            private void UpdateName(ITableOperation newSourceOp, JoinType joinType, ITableOperation joinedSourceOp, bool joinedReferencesNew)
            {
                var newSourceName = newSourceOp.NameForDataSet;
                var currentName = Name.WithoutTrailingDigits();

                if (joinedSourceOp.NameForDataSet != currentName)
                {
                    return;
                }

                if (joinType == JoinType.Inner)
                {
                    // When the joined source references the new one, the new source's name goes
                    // first.
                    if (joinedReferencesNew)
                    {
                        // SetName(string) runs NameClash, so the stored name can differ from this
                        // composed string.
                        SetName(newSourceName + "With" + currentName);
                    }
                    else
                    {
                        SetName(currentName + "With" + newSourceName);
                    }
                }
                else if (joinType == JoinType.Left)
                {
                    SetName(currentName + "WithOrWithout" + newSourceName);
                }
                else if (joinType == JoinType.Right)
                {
                    SetName(newSourceName + "WithOrWithout" + currentName);
                }
                else if (joinType == JoinType.Full)
                {
                    SetName(currentName + "And" + newSourceName);
                }
            }

            /// <summary>
            /// Reports whether some join that involves ds already has a condition referring to both
            /// attributes. A null attribute gives false. Conditions that are not ParsedExpression
            /// are skipped by OfType and never count as a match.
            /// </summary>
            private bool HasJoinConditionWith(DataSource ds, AbstractAttribute attr1, AbstractAttribute attr2)
            {
                if (attr1 == null || attr2 == null)
                {
                    return false;
                }

                return Joins
                    .Where(jc => ds.IsOneOf(jc.LeftSource, jc.RightSource))
                    .Select(jc => jc.Condition)
                    .OfType<ParsedExpression>()
                    .Any(expr => expr.ReferedObjects.Contains(attr1) && expr.ReferedObjects.Contains(attr2));
            }

            #endregion

            #region AbstractTableOperation

            /// <summary>
            /// The second argument is 0 when this combine is its parent's RootOperation and 1
            /// otherwise, so the root combine and any other combine under the same parent get
            /// different merge identities.
            /// </summary>
            protected override MergeId InnerGetMergeId()
            {
                return new MergeId(this, (ReferenceEquals(this, Parent.RootOperation) ? 0 : 1));
            }

            public sealed override AbstractTableOperationKind AbstractTableOperationKind
            {
                get { return AbstractTableOperationKind<Kind>.Instance; }
            }

            #endregion Overrides of AbstractTableOperation

            #region Name

            /// <summary>
            /// Normalizes the value first. Only PropertyChanged renames are passed through
            /// NameClash; other reasons keep the value as given. When the result differs from the
            /// current name, the before-change callback, the undo record, the assignment and the
            /// property update all run inside the write lock.
            /// </summary>
            private void SetName(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();

                if (reason == SetReason.PropertyChanged)
                {
                    // In case we have a name clash
                    value = NameClash(this, value);
                }

                // The comparison is made after normalization and clash handling, so a rename to
                // the same effective name adds no undo entry and raises no notification.
                if (_name != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The owning eSpace can turn off before-change callbacks. Name is still
                        // the old value when the callback runs.
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                        {
                            CallOnBeforeNameChange(Name, value, reason);
                        }

                        // The undo record is created before _name is assigned, so the getter it
                        // receives still reads the old name at this point.
                        Undo.Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        // Releasing the lock in finally keeps it from staying held if the
                        // callback, the undo step or the notification throws.
                        ExitWriteLock();
                    }
                }
            }

            public sealed override string Name
            {
                get { return _name; }
            }

            /// <summary>
            /// Public renames always use PropertyChanged, so they are always clash-checked.
            /// </summary>
            public void SetName(string value)
            {
                SetName(value, SetReason.PropertyChanged);
            }

            #endregion

            public override bool IsUserVisible => false;

            #region Visitor

            /// <summary>
            /// Double dispatch: the visitor's overload for CombineSources is selected at compile
            /// time through this override.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion

            #region Property descriptors

            /// <summary>
            /// Built once on first read: base descriptors followed by NamePropertyDescriptor.
            /// ToArray materializes the result, so later reads return the same array without
            /// concatenating again.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(new PropertyDescriptor[] {
                            NamePropertyDescriptor
                        }).ToArray();
                    }

                    return properties;
                }
            }

            /// <summary>
            /// Name is resolved here because it is the only descriptor this class adds; every other
            /// name goes to the base lookup.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == NamePropertyDescriptor.Name)
                {
                    return NamePropertyDescriptor;
                }

                return base.GetPropertyByName(name);
            }

            #endregion

            #region Children's collections navigation

            /// <summary>
            /// Maps a requested child type to the collections whose contents, at any depth, may
            /// include that type. For example, AttributeReference maps to CalculatedAttributes even
            /// though that collection does not hold it directly, and IIntermediateObject maps to
            /// the base metadata collection plus all five own collections. An unrecognized type
            /// goes to the type check and yields nothing.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return CalculatedAttributesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AttributeSort))
                {
                    yield return SortsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(DataSource))
                {
                    yield return SourcesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Filter))
                {
                    yield return FiltersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractTableOperation.MetadataCollectionMetadata;
                    yield return SourcesCollectionMetadata;
                    yield return JoinsCollectionMetadata;
                    yield return CalculatedAttributesCollectionMetadata;
                    yield return FiltersCollectionMetadata;
                    yield return SortsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return SourcesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return SourcesCollectionMetadata;
                    yield return JoinsCollectionMetadata;
                    yield return CalculatedAttributesCollectionMetadata;
                    yield return FiltersCollectionMetadata;
                    yield return SortsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return JoinsCollectionMetadata;
                    yield return CalculatedAttributesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return SourcesCollectionMetadata;
                    yield return CalculatedAttributesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return SourcesCollectionMetadata;
                    yield return CalculatedAttributesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(JoinCondition))
                {
                    yield return JoinsCollectionMetadata;
                }
                else
                {
                    // This is an iterator, so the check runs only when the caller starts
                    // enumerating, not when the method is called.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                    yield break;
                }
            }

            /// <summary>
            /// Narrower than the method above: only collections that hold the type as direct
            /// children. There is no AttributeReference case, and IIntermediateObject maps only to
            /// the base metadata collection. Any change to the cases here must stay consistent with
            /// the non-direct version.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(AttributeSort))
                {
                    yield return SortsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(DataSource))
                {
                    yield return SourcesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Filter))
                {
                    yield return FiltersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractTableOperation.MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return SourcesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return SourcesCollectionMetadata;
                    yield return JoinsCollectionMetadata;
                    yield return CalculatedAttributesCollectionMetadata;
                    yield return FiltersCollectionMetadata;
                    yield return SortsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return JoinsCollectionMetadata;
                    yield return CalculatedAttributesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return SourcesCollectionMetadata;
                    yield return CalculatedAttributesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return SourcesCollectionMetadata;
                    yield return CalculatedAttributesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(JoinCondition))
                {
                    yield return JoinsCollectionMetadata;
                }
                else
                {
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                    yield break;
                }
            }

            #endregion

            #region Properties

            /// <summary>
            /// The private setters of all five collection properties record an undo field change
            /// only when the reference actually changes. Assigning the same instance again is a
            /// no-op. AddChild uses this when Collections.Initialize replaces a placeholder.
            /// </summary>
            public ISSCollection<DataSource> Sources
            {
                get
                {
                    return _sources;
                }
                private set
                {
                    if (_sources != value)
                    {
                        Undo.Operations.CreateChangeField(this, _sourcesGetter, _sourcesSetter);
                        _sources = value;
                    }
                }
            }
            
            /// <summary>
            /// Joins is an ordered ISSSequence, so MergeSequencesOrder reorders it and removal uses
            /// positions.
            /// </summary>
            public ISSSequence<JoinCondition> Joins
            {
                get
                {
                    return _joins;
                }
                private set
                {
                    if (_joins != value)
                    {
                        Undo.Operations.CreateChangeField(this, _joinsGetter, _joinsSetter);
                        _joins = value;
                    }
                }
            }
            
            /// <summary>
            /// Unordered like Sources; MergeSequencesOrder does not touch it.
            /// </summary>
            public ISSCollection<CalculatedAttribute> CalculatedAttributes
            {
                get
                {
                    return _calculatedAttributes;
                }
                private set
                {
                    if (_calculatedAttributes != value)
                    {
                        Undo.Operations.CreateChangeField(this, _calculatedAttributesGetter, _calculatedAttributesSetter);
                        _calculatedAttributes = value;
                    }
                }
            }
            
            /// <summary>
            /// Ordered sequence, reordered during merge.
            /// </summary>
            public ISSSequence<Filter> Filters
            {
                get
                {
                    return _filters;
                }
                private set
                {
                    if (_filters != value)
                    {
                        Undo.Operations.CreateChangeField(this, _filtersGetter, _filtersSetter);
                        _filters = value;
                    }
                }
            }
            
            /// <summary>
            /// Ordered sequence, reordered during merge.
            /// </summary>
            public ISSSequence<AttributeSort> Sorts
            {
                get
                {
                    return _sorts;
                }
                private set
                {
                    if (_sorts != value)
                    {
                        Undo.Operations.CreateChangeField(this, _sortsGetter, _sortsSetter);
                        _sorts = value;
                    }
                }
            }
            

            #endregion

            #region Initialization - CloneState and MergeSequencesOrder

            /// <summary>
            /// After the base merge, reorders Joins, Filters and Sorts to match the matched foreign
            /// CombineSources. ChildMoved is raised only for a sequence whose order actually
            /// changed. Sources and CalculatedAttributes are ISSCollection rather than ISSSequence
            /// and are not handled here.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();

                // The match must pair this node with another CombineSources. Debug builds assert
                // this, and the cast throws otherwise.
                Debug.Assert(Match.ForeignObject is CombineSources);
                var combine = (CombineSources)Match.ForeignObject;

                // The match can exclude a collection from merging, in which case its order is left
                // as it is.
                if (!Match.SkipProperty(CollectionIndex.Joins) && Joins != null)
                {
                    if (Joins.MergeOrderWith(combine.Joins))
                    {
                        OnCollectionUpdate(JoinsCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                    }
                }

                if (!Match.SkipProperty(CollectionIndex.Filters) && Filters != null)
                {
                    if (Filters.MergeOrderWith(combine.Filters))
                    {
                        OnCollectionUpdate(FiltersCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                    }
                }

                if (!Match.SkipProperty(CollectionIndex.Sorts) && Sorts != null)
                {
                    if (Sorts.MergeOrderWith(combine.Sorts))
                    {
                        OnCollectionUpdate(SortsCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                    }
                }
            }

            #endregion

            #region Children's collections iteration

            /// <summary>
            /// Order of iteration: text resources first, then the five own collections, then the
            /// base metadata collection last.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return SourcesCollectionMetadata;
                    yield return JoinsCollectionMetadata;
                    yield return CalculatedAttributesCollectionMetadata;
                    yield return FiltersCollectionMetadata;
                    yield return SortsCollectionMetadata;
                    yield return AbstractTableOperation.MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// Each own collection accepts exactly one child kind, and only if that kind reports it
            /// is allowed in this node. Indexes not owned here are decided by the base class.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Sources:
                        return childKind == AbstractObjectKind<DataSource.Kind>.Instance && childKind.IsAllowedIn(this);
                    case CollectionIndex.Joins:
                        return childKind == AbstractObjectKind<JoinCondition.Kind>.Instance && childKind.IsAllowedIn(this);
                    case CollectionIndex.CalculatedAttributes:
                        return childKind == AbstractObjectKind<CalculatedAttribute.Kind>.Instance && childKind.IsAllowedIn(this);
                    case CollectionIndex.Filters:
                        return childKind == AbstractObjectKind<Filter.Kind>.Instance && childKind.IsAllowedIn(this);
                    case CollectionIndex.Sorts:
                        return childKind == AbstractObjectKind<AttributeSort.Kind>.Instance && childKind.IsAllowedIn(this);
                    default:
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            /// <summary>
            /// Returns the fields themselves, which may still be the empty placeholders.
            /// skipUnloadedObjects only matters for collections handled by the base class.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Sources:
                        return _sources;
                    case CollectionIndex.Joins:
                        return _joins;
                    case CollectionIndex.CalculatedAttributes:
                        return _calculatedAttributes;
                    case CollectionIndex.Filters:
                        return _filters;
                    case CollectionIndex.Sorts:
                        return _sorts;
                    default:
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            /// <summary>
            /// Every case follows the same steps. It asserts that the current collection is a
            /// read-only placeholder; when the feature flag is on, a collection index that may
            /// contain system objects is also accepted. If the collection is empty, it becomes an
            /// owned collection of the requested capacity. Otherwise the existing items must all
            /// come from the system structure and are copied into a new collection sized capacity
            /// plus their count. Example: capacity 0 with 2 system sources gives a collection of
            /// capacity 2 holding those 2 sources.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Sources:
                        // The feature flag decides whether collections holding system objects may
                        // already be writable when loading starts.
                        if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            DebugExtensions.MustBeTrue(_sources.IsReadOnly);
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_sources.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }

                        if (_sources.IsEmpty())
                        {
                            // Instance was created receiving the serializedData structure; normal case.
                            _sources = Collections.CreateSSCollection<DataSource>(this, SourcesCollectionMetadata, capacity);
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_sources.All(x => x.FromSystemStructure));
                            // Instance was created due to the need for a change tracking route
                            // and received an empty serializedData structure.
                            // prepareForModificationsByUsers calls this method receiving 0 as the capacity.

                            // Sort of a hack, but it may not be a good idea to put the parameter
                            // initialCapacity with the current value +1 due to it being called with 0 from prepareForModificationsByUsers:

                            var existingCollection = _sources;
                            _sources = Collections.CreateSSCollection<DataSource>(this, SourcesCollectionMetadata, capacity + existingCollection.Count);
                            // The system-structure items are added first, so any children loaded
                            // afterwards come after them.
                            _sources.AddAll(existingCollection);
                        }
                        break;
                    // Same steps as Sources, using an ordered sequence.
                    case CollectionIndex.Joins:
                        if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            DebugExtensions.MustBeTrue(_joins.IsReadOnly);
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_joins.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }

                        if (_joins.IsEmpty())
                        {
                            // Instance was created receiving the serializedData structure; normal case.
                            _joins = Collections.CreateSSSequence<JoinCondition>(this, JoinsCollectionMetadata, capacity);
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_joins.All(x => x.FromSystemStructure));
                            // Instance was created due to the need for a change tracking route
                            // and received an empty serializedData structure.
                            // prepareForModificationsByUsers calls this method receiving 0 as the capacity.

                            // Sort of a hack, but it may not be a good idea to put the parameter
                            // initialCapacity with the current value +1 due to it being called with 0 from prepareForModificationsByUsers:

                            var existingCollection = _joins;
                            _joins = Collections.CreateSSSequence<JoinCondition>(this, JoinsCollectionMetadata, capacity + existingCollection.Count);
                            _joins.AddAll(existingCollection);
                        }
                        break;
                    // Same steps as Sources.
                    case CollectionIndex.CalculatedAttributes:
                        if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            DebugExtensions.MustBeTrue(_calculatedAttributes.IsReadOnly);
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_calculatedAttributes.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }

                        if (_calculatedAttributes.IsEmpty())
                        {
                            // Instance was created receiving the serializedData structure; normal case.
                            _calculatedAttributes = Collections.CreateSSCollection<CalculatedAttribute>(this, CalculatedAttributesCollectionMetadata, capacity);
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_calculatedAttributes.All(x => x.FromSystemStructure));
                            // Instance was created due to the need for a change tracking route
                            // and received an empty serializedData structure.
                            // prepareForModificationsByUsers calls this method receiving 0 as the capacity.

                            // Sort of a hack, but it may not be a good idea to put the parameter
                            // initialCapacity with the current value +1 due to it being called with 0 from prepareForModificationsByUsers:

                            var existingCollection = _calculatedAttributes;
                            _calculatedAttributes = Collections.CreateSSCollection<CalculatedAttribute>(this, CalculatedAttributesCollectionMetadata, capacity + existingCollection.Count);
                            _calculatedAttributes.AddAll(existingCollection);
                        }
                        break;
                    // Same steps as Sources, using an ordered sequence.
                    case CollectionIndex.Filters:
                        if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            DebugExtensions.MustBeTrue(_filters.IsReadOnly);
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_filters.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }

                        if (_filters.IsEmpty())
                        {
                            // Instance was created receiving the serializedData structure; normal case.
                            _filters = Collections.CreateSSSequence<Filter>(this, FiltersCollectionMetadata, capacity);
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_filters.All(x => x.FromSystemStructure));
                            // Instance was created due to the need for a change tracking route
                            // and received an empty serializedData structure.
                            // prepareForModificationsByUsers calls this method receiving 0 as the capacity.

                            // Sort of a hack, but it may not be a good idea to put the parameter
                            // initialCapacity with the current value +1 due to it being called with 0 from prepareForModificationsByUsers:

                            var existingCollection = _filters;
                            _filters = Collections.CreateSSSequence<Filter>(this, FiltersCollectionMetadata, capacity + existingCollection.Count);
                            _filters.AddAll(existingCollection);
                        }
                        break;
                    // Same steps as Sources, using an ordered sequence.
                    case CollectionIndex.Sorts:
                        if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            DebugExtensions.MustBeTrue(_sorts.IsReadOnly);
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_sorts.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }

                        if (_sorts.IsEmpty())
                        {
                            // Instance was created receiving the serializedData structure; normal case.
                            _sorts = Collections.CreateSSSequence<AttributeSort>(this, SortsCollectionMetadata, capacity);
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_sorts.All(x => x.FromSystemStructure));
                            // Instance was created due to the need for a change tracking route
                            // and received an empty serializedData structure.
                            // prepareForModificationsByUsers calls this method receiving 0 as the capacity.

                            // Sort of a hack, but it may not be a good idea to put the parameter
                            // initialCapacity with the current value +1 due to it being called with 0 from prepareForModificationsByUsers:

                            var existingCollection = _sorts;
                            _sorts = Collections.CreateSSSequence<AttributeSort>(this, SortsCollectionMetadata, capacity + existingCollection.Count);
                            _sorts.AddAll(existingCollection);
                        }
                        break;
                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }

            /// <summary>
            /// Reads the public properties, so a placeholder reports empty just like an owned
            /// collection with no children.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Sources:
                        return Sources.IsEmpty();
                    case CollectionIndex.Joins:
                        return Joins.IsEmpty();
                    case CollectionIndex.CalculatedAttributes:
                        return CalculatedAttributes.IsEmpty();
                    case CollectionIndex.Filters:
                        return Filters.IsEmpty();
                    case CollectionIndex.Sorts:
                        return Sorts.IsEmpty();
                    default:
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            #endregion

            #region ISSParent

            /// <summary>
            /// Inside the scope-cache-affecting change, the placeholder is replaced through the
            /// undo-tracked setter and the child is then added to the field, which at that point
            /// refers to the owned collection. AndCheckResult checks the Add result. The
            /// after-added hook and the ChildCreated update run only after the change block has
            /// finished.
            /// </summary>
            void IParent<DataSource>.AddChild(DataSource child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    Sources = Collections.Initialize(Sources, this, SourcesCollectionMetadata);
                    _sources.Add(child).AndCheckResult();
                });

                OnAfterChildAdded(child);
                OnCollectionUpdate(SourcesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            void IParent<DataSource>.RemoveChild(DataSource child)
            {
                // Sources are removed by value, so no position is computed and -1 is what
                // OnAfterChildRemoved receives.
                var indexInParent = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    _sources.Remove(child).AndCheckResult();
                });

                // On removal the collection update is raised before the after-removed hook, the
                // reverse of the order AddChild uses.
                OnCollectionUpdate(SourcesCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Passes a change inside a source upward as a ChildUpdated update on the Sources
            /// collection. The original metadata, its owner and the change-tracking flag are kept
            /// unchanged.
            /// </summary>
            void IParent<DataSource>.OnChildUpdate(DataSource child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(SourcesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every DataSource child belongs to the Sources collection, whichever child is passed.
            /// </summary>
            CollectionMetadata IParent<DataSource>.GetChildCollectionMetadata(DataSource child)
            {
                return SourcesCollectionMetadata;
            }

            ISSCollection<DataSource> IParent<DataSource>.GetChildCollection(DataSource child)
            {
                return Sources;
            }

            /// <summary>
            /// Same steps as adding a source: initialize the placeholder through the undo-tracked
            /// setter, add with a checked result, then notify.
            /// </summary>
            void IParent<JoinCondition>.AddChild(JoinCondition child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    Joins = Collections.Initialize(Joins, this, JoinsCollectionMetadata);
                    _joins.Add(child).AndCheckResult();
                });

                OnAfterChildAdded(child);
                OnCollectionUpdate(JoinsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            void IParent<JoinCondition>.RemoveChild(JoinCondition child)
            {
                // Joins is ordered, so the index is found and checked before the change block
                // runs. It is then used for the positional removal and passed to
                // OnAfterChildRemoved as the child's former position.
                var indexInParent = _joins.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    _joins.RemoveAt(indexInParent);
                });

                OnCollectionUpdate(JoinsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Passes a change inside a join upward as a ChildUpdated update on the Joins
            /// collection, keeping the original change details.
            /// </summary>
            void IParent<JoinCondition>.OnChildUpdate(JoinCondition child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(JoinsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            #endregion
        }
    }
}
