/*
 * Models a group-by step in a table operation chain. It reads rows from one source operation and
 * holds three child sets: group-by attributes, aggregate attributes and at most one details
 * attribute. Their names and types become the fields of its resulting type. Every child change
 * runs inside OwnerESpace.DoModelChangeAffectingScopeCaches and then raises a collection update.
 * For the three attribute collections, that update invalidates the resulting type and notifies the
 * consumer. The source is swapped under a write lock with an undo record and referer bookkeeping,
 * and deleting the operation reroutes its consumers to the source.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;

using ServiceStudio.Model.API.V1;
using ServiceStudio.Common;
using ServiceStudio.Hashes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
    public static partial class DataSetOperations
    {
        public sealed partial class GroupBy : AbstractTableOperation, BridaNia.Model.Logic.Aggregates.Full.IGroupByOperation, ServiceStudio.Model.Interfaces.IParent<AggregateAttribute>, ServiceStudio.Model.Interfaces.IParent<DetailsAttribute>, ServiceStudio.Model.Interfaces.IParent<GroupByAttribute>
        {
            /// <summary>
            /// Operation whose output is grouped; null until assigned. It is changed only through
            /// SetSourceOperation, so the change record and the referer links on the old and new
            /// source stay in step with this field.
            /// </summary>
            private ITableOperation _sourceOperation;
            /// <summary>
            /// Starts as an empty placeholder. AddChild replaces it through Initialize with a
            /// collection owned by this object, and loading replaces it in
            /// InitializeCollectionDuringLoad.
            /// </summary>
            private ISSCollection<GroupByAttribute> _groupByAttributes = Collections.EmptyCollection<GroupByAttribute>();
            /// <summary>
            /// Same lifecycle as the group-by collection: an empty placeholder until AddChild or
            /// loading installs an owned collection.
            /// </summary>
            private ISSCollection<AggregateAttribute> _aggregateAttributes = Collections.EmptyCollection<AggregateAttribute>();
            /// <summary>
            /// A single slot rather than a collection; null means no details column. AddChild
            /// asserts the slot is empty and RemoveChild asserts it is filled.
            /// </summary>
            private DetailsAttribute _detailsAttribute;
            /// <summary>
            /// Cache for Properties. It is built on the first read and the same array is returned
            /// afterwards.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            #region Implementation of IGroupByOperation

            /// <summary>
            /// The getter casts the source to the interface's operation type. The setter converts
            /// the incoming value with TryCast, passing the property name, then goes through the
            /// public setter so the write lock, undo record and referer updates all apply.
            /// </summary>
            BridaNia.Model.Logic.Aggregates.Full.IOperation BridaNia.Model.Logic.Aggregates.Full.IGroupByOperation.SourceOperation { 
                get => (BridaNia.Model.Logic.Aggregates.Full.IOperation)SourceOperation;
                set => SourceOperation = this.TryCast<ServiceStudio.Model.Interfaces.ITableOperation>(value, nameof(SourceOperation));
            }
            /// <summary>
            /// OfType filters rather than casts, so an element that does not implement the
            /// interface is left out instead of throwing.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.Logic.Aggregates.IAggregateAttribute> BridaNia.Model.Logic.Aggregates.Full.IGroupByOperation.AggregateAttributes => AggregateAttributes.OfType<BridaNia.Model.Logic.Aggregates.IAggregateAttribute>();
            System.Collections.Generic.IEnumerable<BridaNia.Model.Logic.Aggregates.IGroupByAttribute> BridaNia.Model.Logic.Aggregates.Full.IGroupByOperation.GroupByAttributes => GroupByAttributes.OfType<BridaNia.Model.Logic.Aggregates.IGroupByAttribute>();
            /// <summary>
            /// The constructor gets this operation as owner, the key converted by ToObjectKey, and
            /// the name. The result is returned to the caller.
            /// </summary>
            BridaNia.Model.Logic.Aggregates.IAggregateAttribute BridaNia.Model.Logic.Aggregates.Full.IGroupByOperation.CreateAggregateAttribute(System.String name, IKey key)
            { 
                return new AggregateAttribute(this, ToObjectKey(key), name);
            }
            BridaNia.Model.Logic.Aggregates.IGroupByAttribute BridaNia.Model.Logic.Aggregates.Full.IGroupByOperation.CreateGroupByAttribute(System.String name, IKey key)
            { 
                return new GroupByAttribute(this, ToObjectKey(key), name);
            }
            #endregion

            /// <summary>
            /// Yields lazily: references of every group-by attribute first, then those of every
            /// aggregate attribute. Each group-by attribute is asked to verify and repair itself
            /// just before its references are read, so enumerating this sequence can trigger that
            /// check; aggregate attributes are read without it.
            /// </summary>
            public override IEnumerable<AttributeReference> PreviewAttributes
            {
                get
                {
                    foreach (var groupByAttribute in GroupByAttributes)
                    {
                        groupByAttribute.VerifyIntegrityAndFixIfNecessary();

                        foreach (var attributeReference in groupByAttribute.PreviewAttributes)
                        {
                            yield return attributeReference;
                        }
                    }
                    foreach (var aggregateAttribute in AggregateAttributes)
                    {
                        foreach (var attributeReference in aggregateAttribute.PreviewAttributes)
                        {
                            yield return attributeReference;
                        }
                    }
                }
            }

            #region Implementation of OnUpdate
            /// <summary>
            /// Reacts only to the three attribute collections; text resource or metadata changes
            /// reach the base call alone. The resulting type is invalidated because
            /// GetFieldsForType builds fields from these collections. childCollectionsChanged is
            /// false only for UpdateReason.ChildUpdated, so a created or deleted child reports true
            /// and an edit of an existing one reports false.
            /// </summary>
            protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                if (collection.Index.IsOneOf(CollectionIndex.GroupByAttributes,
                    CollectionIndex.AggregateAttributes,
                    CollectionIndex.DetailsAttribute))
                {
                    InvalidateResultingType();
                    NotifyConsumerOfViewUpdate(childCollectionsChanged: reason != UpdateReason.ChildUpdated);
                }
                // The base handling runs after the invalidation and the consumer notification, for
                // every collection.
                base.OnAfterCollectionUpdate(collection, reason);
            }

            /// <summary>
            /// Called when the source's view changes. It bumps this operation's view generation,
            /// then passes the same flag to its own consumer, so the change travels down the chain.
            /// </summary>
            public void OnSourceOperationViewUpdate(bool childCollectionsChanged)
            {
                IncreaseViewGeneration();
                NotifyConsumerOfViewUpdate(childCollectionsChanged);
            }
            #endregion

            #region Implementation of FieldsBasedOnResultingType
            /// <summary>
            /// Builds fields in a fixed order: group-by attributes, then aggregates, then details.
            /// Attributes with a null name are skipped. Example: group-bys named "City" and null
            /// plus one aggregate "Total" give City, Total, and then Details if the conditions
            /// below hold.
            /// </summary>
            public override IEnumerable<FieldInformation> GetFieldsForType()
            {
                List<FieldInformation> groupByFieldInformation = new List<FieldInformation>();

                foreach (GroupByAttribute groupByAttribute in GroupByAttributes)
                {
                    if (groupByAttribute.Name == null)
                    {
                        continue;
                    }
                    groupByFieldInformation.Add(new FieldInformation(groupByAttribute.Name,
                                                                     groupByAttribute.Type,
                                                                     groupByAttribute));
                }

                foreach (AggregateAttribute aggregateAttribute in AggregateAttributes)
                {
                    if (aggregateAttribute.Name == null)
                    {
                        continue;
                    }
                    groupByFieldInformation.Add(new FieldInformation(aggregateAttribute.Name,
                                                                     aggregateAttribute.Type,
                                                                     aggregateAttribute));
                }

                // The details field carries the source's whole resulting type. It is added only
                // when the details feature is enabled, a source exists and the details column is
                // there. If the details column has no name, it is called "Details".
                if (Nodes.AbstractDataSet.EnableDetailsInOutput && SourceOperation != null && DetailsAttribute != null)
                {
                    groupByFieldInformation.Add(new FieldInformation(DetailsAttribute.Name ?? "Details", SourceOperation.ResultingType, DetailsAttribute));
                }

                return groupByFieldInformation;
            }
            #endregion

            /// <summary>
            /// After the base step, removes this operation from the chain unless the parent is a
            /// zombie. With a consumer, that consumer is asserted to be a CombineSources that is
            /// the parent's root operation. Its internal consumers are pointed at this operation's
            /// source and the consumer is deleted too. Without one, this operation's own internal
            /// consumers are pointed at the source.
            /// </summary>
            protected override void OnStartingToDelete()
            {
                base.OnStartingToDelete();

                // A zombie parent gets no rewiring; the method returns right after the base step.
                if (Parent.IsZombie)
                    return;

                var consumerOp = GetConsumerOperation();
                if (consumerOp != null)
                {
                    DebugExtensions.MustBe<CombineSources>(consumerOp);
                    DebugExtensions.MustBeEqualTo<ServiceStudio.Model.Interfaces.ITableOperation>(consumerOp, Parent.RootOperation);

                    // Rewiring happens before Delete, so consumers already refer to the source
                    // when the consumer operation goes away.
                    DataTable.ReplaceInInternalConsumers(consumerOp, SourceOperation);
                    consumerOp.Delete();
                }
                else
                {
                    DataTable.ReplaceInInternalConsumers(this, SourceOperation);
                }
            }

            #region Implementation of GetMergeId
            /// <summary>
            /// Passes only this object and the constant 0. Neither the source nor the attributes
            /// influence the merge id.
            /// </summary>
            protected override MergeId InnerGetMergeId()
            {
                 return new MergeId(this, 0);
            }
            #endregion Implementation of GetMergeId

            /// <summary>
            /// Returns the shared kind singleton for GroupBy, so kind checks elsewhere can compare
            /// by reference.
            /// </summary>
            public sealed override AbstractTableOperationKind AbstractTableOperationKind { get { return AbstractTableOperationKind<GroupBy.Kind>.Instance; } }

            /// <summary>
            /// Does nothing when the same reference is assigned, so re-setting the current source
            /// records no change and raises no update.
            /// </summary>
            private void SetSourceOperation(ServiceStudio.Model.Interfaces.ITableOperation value, SetReason reason)
            {
                if (!ReferenceEquals(_sourceOperation, value))
                {
                    // The write lock covers the change record, the swap, both referer updates and
                    // the property update notification. The finally block releases it even if one
                    // of them throws.
                    EnterWriteLock();

                    try
                    {
                        ServiceStudio.Model.Interfaces.ITableOperation oldValue = _sourceOperation;
                        // Recorded before the field is assigned, so the change is captured while
                        // the field still holds the old source.
                        Operations.CreateChangeField(this, _sourceOperationGetter, _sourceOperationSetter, SourceOperationPropertyDescriptor.PropertyCSharpType);

                        _sourceOperation = value;

                        if (_sourceOperation != null)
                        {
                            // The new source gets this operation as a referer before the old
                            // source loses it. Null on either side skips that side. Example: null
                            // to A only adds; A to null only removes.
                            _sourceOperation.AsAbstractObject.AddReferer(this);
                        }
                        if (oldValue != null)
                        {
                            oldValue.AsAbstractObject.RemoveReferer(this);
                        }
                        
                        // Raised last, after both referer lists are consistent with the new value.
                        OnPropertyUpdate(SourceOperationPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Source operation of this table operation.
            /// </summary>
            /// <value> null if this has not been set yet.</value>
            public ServiceStudio.Model.Interfaces.ITableOperation SourceOperation {
                get {
                    return _sourceOperation;
                }
                set {
                    // The public setter always passes SetReason.PropertyChanged.
                    SetSourceOperation(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Hidden from users regardless of its state.
            /// </summary>
            public override bool IsUserVisible => false;

            [DebuggerNonUserCode]
            public override sealed void Accept(Visitor visitor) { visitor.Visit(this); }

            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }

            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

            /// <summary>List of properties of this object.</summary>           
            public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties 
            {
                get{
                    // Appends the SourceOperation descriptor after every base property and stores
                    // the array in the cache field. Later reads return that cached array.
                    return properties ?? (properties = base.Properties.Concat(
                        new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] { SourceOperationPropertyDescriptor })
                        .ToArray());
                }
            }

            /// <summary>
            /// An exact name match on SourceOperation returns its descriptor; any other name is
            /// resolved by the base.
            /// </summary>
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(String name)
            {
                if (name == SourceOperationPropertyDescriptor.Name)
                    return SourceOperationPropertyDescriptor;
                return base.GetPropertyByName(name);
            }

            #region Implementation of ValidateProperties
            /// <summary>
            /// Base checks run first. The source is then checked as mandatory, so an operation with
            /// no source produces a verify message.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                SourceOperationPropertyDescriptor.ValidateMandatory(this, addMessage);
            }
            #endregion

            /// <summary>
            /// Answers which child collections may hold objects of the given type at any depth, not
            /// only as direct children. AttributeReference, for example, is listed under the
            /// attribute collections here but not in the direct variant, because references sit
            /// inside attributes. An unlisted type goes to
            /// CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing.
            /// </summary>
            [DebuggerNonUserCode]
            public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return GroupByAttributesCollectionMetadata;
                    yield return AggregateAttributesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // For intermediate objects, the attribute collections appear here but only the
                    // metadata collection appears in the direct variant. The attributes themselves
                    // are not such objects but may hold them further down.
                    yield return AbstractTableOperation.MetadataCollectionMetadata;
                    yield return GroupByAttributesCollectionMetadata;
                    yield return AggregateAttributesCollectionMetadata;
                    yield return DetailsAttributeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return GroupByAttributesCollectionMetadata;
                    yield return AggregateAttributesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return GroupByAttributesCollectionMetadata;
                    yield return AggregateAttributesCollectionMetadata;
                    yield return DetailsAttributeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    // Aggregates come first here. In the direct variant only aggregates are
                    // listed, so group-by attributes hold such objects only deeper.
                    yield return AggregateAttributesCollectionMetadata;
                    yield return GroupByAttributesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return GroupByAttributesCollectionMetadata;
                    yield return AggregateAttributesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return GroupByAttributesCollectionMetadata;
                    yield return AggregateAttributesCollectionMetadata;
                    yield return DetailsAttributeCollectionMetadata;
                    yield break;
                }
                // Fallback for any type with no branch above. The iterator then ends empty.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof (Type));
                yield break;
            }

            /// <summary>
            /// Same questions as above, limited to objects sitting directly in each collection.
            /// Types absent here, such as AttributeReference, are never immediate children.
            /// </summary>
            [DebuggerNonUserCode]
            public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // Among direct children, only the metadata collection holds intermediate
                    // objects.
                    yield return AbstractTableOperation.MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return GroupByAttributesCollectionMetadata;
                    yield return AggregateAttributesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return GroupByAttributesCollectionMetadata;
                    yield return AggregateAttributesCollectionMetadata;
                    yield return DetailsAttributeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    // Only aggregate attributes hold these objects directly; group-by attributes
                    // do not.
                    yield return AggregateAttributesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return GroupByAttributesCollectionMetadata;
                    yield return AggregateAttributesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return GroupByAttributesCollectionMetadata;
                    yield return AggregateAttributesCollectionMetadata;
                    yield return DetailsAttributeCollectionMetadata;
                    yield break;
                }
                // Types not matched fall back to the same check as the recursive variant and
                // produce no collections.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof (Type));
                yield break;
            }

            /// <returns>collection of references to the 'GroupByAttributes'.</returns>
            public ISSCollection<GroupByAttribute> GroupByAttributes
            {
                // The getter returns either the shared empty placeholder or the owned collection.
                // The setter is private and used only when AddChild installs the owned collection.
                get { return _groupByAttributes; }
                private set
                {
                    
                    if (!ReferenceEquals(_groupByAttributes, value))
                    {
                        // Records the change before swapping the reference, and only when the
                        // reference actually differs.
                        Operations.CreateChangeField(this, _groupByAttributesGetter, _groupByAttributesSetter);
                        _groupByAttributes = value;
                    }
                }
            }

            /// <returns>collection of references to the 'AggregateAttributes'.</returns>
            public ISSCollection<AggregateAttribute> AggregateAttributes
            {
                get { return _aggregateAttributes; }
                private set
                {
                    
                    if (!ReferenceEquals(_aggregateAttributes, value))
                    {
                        // Records the change before swapping the reference, and only when the
                        // reference actually differs.
                        Operations.CreateChangeField(this, _aggregateAttributesGetter, _aggregateAttributesSetter);
                        _aggregateAttributes = value;
                    }
                }
            }

            /// <returns>reference to the 'DetailsAttribute'.</returns>
            public DetailsAttribute DetailsAttribute
            {
                get { return _detailsAttribute; }
                private set
                {
                    
                    if (!ReferenceEquals(_detailsAttribute, value))
                    {
                        // Recorded before assignment; AddChild and RemoveChild are the only places
                        // that set this.
                        Operations.CreateChangeField(this, _detailsAttributeGetter, _detailsAttributeSetter);
                        _detailsAttribute = value;
                    }
                }
            }

            /// <summary>
            /// Order of child collections: text resources, group-by, aggregates, details, then
            /// metadata.
            /// </summary>
            public sealed override IEnumerable<ServiceStudio.Model.CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return GroupByAttributesCollectionMetadata;
                    yield return AggregateAttributesCollectionMetadata;
                    yield return DetailsAttributeCollectionMetadata;
                    yield return AbstractTableOperation.MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// Each attribute collection accepts exactly one kind, compared by reference with that
            /// kind's singleton. The kind must also report it is allowed under this parent. Other
            /// collection indexes are decided by the base.
            /// </summary>
            public override Boolean AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, ServiceStudio.Model.AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    case BridaNia.Model.Implementation.CollectionIndex.GroupByAttributes:
                        return ReferenceEquals(childKind, ServiceStudio.Model.AbstractObjectKind<GroupByAttribute.Kind>.Instance) && childKind.IsAllowedIn(this);
                    case BridaNia.Model.Implementation.CollectionIndex.AggregateAttributes:
                        return ReferenceEquals(childKind, ServiceStudio.Model.AbstractObjectKind<AggregateAttribute.Kind>.Instance) && childKind.IsAllowedIn(this);
                    case BridaNia.Model.Implementation.CollectionIndex.DetailsAttribute:
                        return ReferenceEquals(childKind, ServiceStudio.Model.AbstractObjectKind<DetailsAttribute.Kind>.Instance) && childKind.IsAllowedIn(this);
                    default:
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }
            
            /// <summary>
            /// Returns the live collections for group-by and aggregate attributes. The single
            /// details attribute is wrapped as a sequence. skipUnloadedObjects only affects the
            /// base case.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, Boolean skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case BridaNia.Model.Implementation.CollectionIndex.GroupByAttributes:
                        return _groupByAttributes;
                    case BridaNia.Model.Implementation.CollectionIndex.AggregateAttributes:
                        return _aggregateAttributes;
                    case BridaNia.Model.Implementation.CollectionIndex.DetailsAttribute:
                        return _detailsAttribute.ToSSSequence();
                    default:
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            /// <summary>
            /// Runs while loading to replace the placeholder with an owned collection sized from
            /// capacity. The assertions check that the existing collection is read-only, or, when
            /// the feature flag is on, that this index may hold system objects. Details attributes
            /// are not handled here and go to the base.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, Int32 capacity)
            {
                switch (collectionIndex)
                {
                    case BridaNia.Model.Implementation.CollectionIndex.GroupByAttributes:
                        if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            //There shouldn't be any object with a parent in this collection
                            DebugExtensions.MustBeTrue(_groupByAttributes.IsReadOnly);
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_groupByAttributes.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        // An empty collection is simply replaced with an owned one of the given
                        // capacity.
                        if (_groupByAttributes.IsEmpty())
                        {
                            _groupByAttributes = Collections.CreateSSCollection<GroupByAttribute>(this, GroupByAttributesCollectionMetadata, capacity);
                        }
                        else
                        {
                            // Existing elements must all come from the system structure. They are
                            // copied into a larger collection. Example: 2 system attributes and
                            // capacity 3 give a new collection of capacity 5 holding those 2
                            // first.
                            DebugExtensions.MustBeTrue(_groupByAttributes.All(x => x.FromSystemStructure));
                            var currentElements = _groupByAttributes;
                            _groupByAttributes = Collections.CreateSSCollection<GroupByAttribute>(this, GroupByAttributesCollectionMetadata, capacity + currentElements.Count);
                            _groupByAttributes.AddAll(currentElements);
                        }
                        break;
                    case BridaNia.Model.Implementation.CollectionIndex.AggregateAttributes:
                        if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            //There shouldn't be any object with a parent in this collection
                            DebugExtensions.MustBeTrue(_aggregateAttributes.IsReadOnly);
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_aggregateAttributes.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        // An empty collection is simply replaced with an owned one of the given
                        // capacity.
                        if (_aggregateAttributes.IsEmpty())
                        {
                            _aggregateAttributes = Collections.CreateSSCollection<AggregateAttribute>(this, AggregateAttributesCollectionMetadata, capacity);
                        }
                        else
                        {
                            // Existing elements must all come from the system structure. They are
                            // copied into a new collection whose capacity is enlarged by their
                            // count, then the load adds the rest.
                            DebugExtensions.MustBeTrue(_aggregateAttributes.All(x => x.FromSystemStructure));
                            var currentElements = _aggregateAttributes;
                            _aggregateAttributes = Collections.CreateSSCollection<AggregateAttribute>(this, AggregateAttributesCollectionMetadata, capacity + currentElements.Count);
                            _aggregateAttributes.AddAll(currentElements);
                        }
                        break;
                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }

            

            public override Boolean ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case BridaNia.Model.Implementation.CollectionIndex.GroupByAttributes:
                        // Empty means the collection has no elements, whether it is the
                        // placeholder or the owned one.
                        return GroupByAttributes.IsEmpty();
                    case BridaNia.Model.Implementation.CollectionIndex.AggregateAttributes:
                        return AggregateAttributes.IsEmpty();
                    case BridaNia.Model.Implementation.CollectionIndex.DetailsAttribute:
                        // The details slot counts as empty exactly when it is null.
                        return DetailsAttribute == null;
                    default:
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            /// <summary>
            /// Inside the scope cache change, Initialize swaps the placeholder for an owned
            /// collection before the add, and a failed add is checked. The after-added hook runs
            /// next, and the collection update with ChildCreated comes last.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<GroupByAttribute>.AddChild(GroupByAttribute child, Boolean isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(
                    isLazyLoading,
                    () => 
                    {
                        GroupByAttributes = GroupByAttributes.Initialize(
                            this,
                            GroupByAttributesCollectionMetadata);
                        GroupByAttributes.Add(child).AndCheckResult();
                    });
                OnAfterChildAdded(child);
                OnCollectionUpdate(GroupByAttributesCollectionMetadata, UpdateReason.ChildCreated);
            }
            /// <summary>
            /// The removal is checked inside the scope cache change. The ChildDeleted collection
            /// update is raised before the after-removed hook, and the hook receives -1 as the
            /// previous index.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<GroupByAttribute>.RemoveChild(GroupByAttribute child)
            {
                var childPreviousIndex = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => GroupByAttributes.Remove(child).AndCheckResult());
                OnCollectionUpdate(GroupByAttributesCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, childPreviousIndex);
            }
            /// <summary>
            /// Forwards an edit of a child as a ChildUpdated collection update, carrying the
            /// original metadata and its owner. When that update reaches OnAfterCollectionUpdate,
            /// the consumer is notified with childCollectionsChanged set to false.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<GroupByAttribute>.OnChildUpdate(
                GroupByAttribute child,
                Metadata originalChangeMetadata,
                AbstractObject originalChangeMetadataOwner,
                Boolean ignoreChangeTracking)
            {
                OnCollectionUpdate(
                    GroupByAttributesCollectionMetadata,
                    UpdateReason.ChildUpdated,
                    originalChangeMetadata,
                    originalChangeMetadataOwner,
                    ignoreChangeTracking: ignoreChangeTracking
                );
                OnAfterChildUpdated(child);
            }
            /// <summary>
            /// Every group-by child belongs to the same collection, so the argument is not
            /// inspected.
            /// </summary>
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<GroupByAttribute>.GetChildCollectionMetadata(GroupByAttribute child)
            {
                return GroupByAttributesCollectionMetadata;
            }
            ISSCollection<GroupByAttribute> ServiceStudio.Model.Interfaces.IParent<GroupByAttribute>.GetChildCollection(GroupByAttribute child)
            {
                return GroupByAttributes;
            }

            /// <summary>
            /// Same sequence as for group-by children: the collection is initialized and the child
            /// added inside the scope cache change, then the after-added hook runs, then the
            /// ChildCreated update.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<AggregateAttribute>.AddChild(AggregateAttribute child, Boolean isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(
                    isLazyLoading,
                    () => 
                    {
                        AggregateAttributes = AggregateAttributes.Initialize(
                            this,
                            AggregateAttributesCollectionMetadata);
                        AggregateAttributes.Add(child).AndCheckResult();
                    });
                OnAfterChildAdded(child);
                OnCollectionUpdate(AggregateAttributesCollectionMetadata, UpdateReason.ChildCreated);
            }
            /// <summary>
            /// Checked removal, then the ChildDeleted update, then the after-removed hook with -1
            /// as the previous index.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<AggregateAttribute>.RemoveChild(AggregateAttribute child)
            {
                var childPreviousIndex = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => AggregateAttributes.Remove(child).AndCheckResult());
                OnCollectionUpdate(AggregateAttributesCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, childPreviousIndex);
            }
            /// <summary>
            /// Forwards the edit with ChildUpdated so the resulting type is rebuilt without
            /// reporting a structural change to consumers.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<AggregateAttribute>.OnChildUpdate(
                AggregateAttribute child,
                Metadata originalChangeMetadata,
                AbstractObject originalChangeMetadataOwner,
                Boolean ignoreChangeTracking)
            {
                OnCollectionUpdate(
                    AggregateAttributesCollectionMetadata,
                    UpdateReason.ChildUpdated,
                    originalChangeMetadata,
                    originalChangeMetadataOwner,
                    ignoreChangeTracking: ignoreChangeTracking
                );
                OnAfterChildUpdated(child);
            }
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AggregateAttribute>.GetChildCollectionMetadata(AggregateAttribute child)
            {
                return AggregateAttributesCollectionMetadata;
            }
            ISSCollection<AggregateAttribute> ServiceStudio.Model.Interfaces.IParent<AggregateAttribute>.GetChildCollection(AggregateAttribute child)
            {
                return AggregateAttributes;
            }

            /// <summary>
            /// There is only one slot. The assertion requires it to be empty before the child is
            /// stored, so a second details attribute is not expected.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<DetailsAttribute>.AddChild(DetailsAttribute child, Boolean isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(
                    isLazyLoading,
                    () => 
                    {
                        DebugExtensions.MustNotBeSet(DetailsAttribute);
                        DetailsAttribute = child;
                    });
                OnAfterChildAdded(child);
                OnCollectionUpdate(DetailsAttributeCollectionMetadata, UpdateReason.ChildCreated);
            }
            /// <summary>
            /// Asserts the slot holds an attribute, then clears it. The update and the hook follow
            /// in the same order as for the other collections.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<DetailsAttribute>.RemoveChild(DetailsAttribute child)
            {
                var childPreviousIndex = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false,
                    () => 
                    {
                        DebugExtensions.MustBeSet(DetailsAttribute);
                        DetailsAttribute = null;
                    });
                OnCollectionUpdate(DetailsAttributeCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, childPreviousIndex);
            }
            /// <summary>
            /// Same forwarding as the other child kinds, reporting against the details collection
            /// metadata.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<DetailsAttribute>.OnChildUpdate(
                DetailsAttribute child,
                Metadata originalChangeMetadata,
                AbstractObject originalChangeMetadataOwner,
                Boolean ignoreChangeTracking)
            {
                OnCollectionUpdate(
                    DetailsAttributeCollectionMetadata,
                    UpdateReason.ChildUpdated,
                    originalChangeMetadata,
                    originalChangeMetadataOwner,
                    ignoreChangeTracking: ignoreChangeTracking
                );
                OnAfterChildUpdated(child);
            }
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<DetailsAttribute>.GetChildCollectionMetadata(DetailsAttribute child)
            {
                return DetailsAttributeCollectionMetadata;
            }
            /// <summary>
            /// Callers get the single attribute wrapped as a sequence, matching the collection
            /// shape used for the other children.
            /// </summary>
            ISSCollection<DetailsAttribute> ServiceStudio.Model.Interfaces.IParent<DetailsAttribute>.GetChildCollection(DetailsAttribute child)
            {
                return DetailsAttribute.ToSSSequence();
            }
            
            /// <summary>
            /// Maps a child kind to its collection by reference equality with each kind singleton.
            /// Unknown kinds are resolved by the base.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (ReferenceEquals(kind, ServiceStudio.Model.AbstractObjectKind<GroupByAttribute.Kind>.Instance))
                {
                    return GroupByAttributesCollectionMetadata;
                }
                if (ReferenceEquals(kind, ServiceStudio.Model.AbstractObjectKind<AggregateAttribute.Kind>.Instance))
                {
                    return AggregateAttributesCollectionMetadata;
                }
                if (ReferenceEquals(kind, ServiceStudio.Model.AbstractObjectKind<DetailsAttribute.Kind>.Instance))
                {
                    return DetailsAttributeCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }
        }
    }
}
