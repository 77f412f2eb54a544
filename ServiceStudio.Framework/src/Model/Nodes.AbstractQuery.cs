/*
 * Holds the shared model state of a query node: name, description, timeout, cache, record limits,
 * result type, authorship and merge stamps, a MaxRecords expression and a sequence of metadata
 * children. The scalar setters share one sequence: normalize the value, return early if unchanged,
 * take the model write lock, record the field change through Operations.CreateChangeField, assign,
 * raise a property update, and release the lock in a finally block. The Type setter also moves the
 * referer registration from the old type to the new one and runs follow-up actions that were
 * computed before the assignment. Metadata children enter through the IParent members or through
 * load-time initialization, which keeps system-structure items already present. MaxRecords is
 * exposed to the generic child and expression machinery as a collection of at most one expression
 * that must evaluate to an integer.
 */
using C5;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public abstract partial class AbstractQuery : AbstractNode, BridaNia.Model.IFlowNode, IDownloadAndOpenTarget, IQueryInstanceProvider, IReferedInScope, IReferedByName, IWatchable, ITestableObject, IInputParametersProvider, IObjectWithLicensedCache, IObjectWithChangeTracking, IObjectWithProfilerMetrics, ITypeSuggestionsProvider, IRefreshQueryTarget, IObjectWithTypeDependentOnRecordDefinition, IObjectWithDescription, IObjectWithWritableName, IReferer, IParent<AbstractMetadata>
        {
            private string _name;
            private string _description;
            private int? _timeout;
            private int? _cache;
            private int? _testMaxRecords;
            private AbstractType _type;
            private string _createdBy;
            private string _lastModifiedBy;
            private DateTime _lastModifiedDate;
            private string _lastMergedBy;
            private DateTime _lastMergedDate;
            private AbstractExpression _maxRecords;
            /// <summary>
            /// Starts as a shared empty sequence so readers never see null. It is replaced by a
            /// real sequence owned by this node either at load time
            /// (InitializeCollectionDuringLoad) or on the first added child (AddChild).
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            /// <summary>
            /// Lazily built cache for the Properties getter. It stays null until first read and is
            /// then reused for the lifetime of the node.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// The collection index that the child-collection overrides below compare against to
            /// route calls to the metadata sequence.
            /// </summary>
            private const CollectionIndex MetadataCollectionIndex = CollectionIndex.Metadata;

            void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // Converts the runtime culture enumeration to a CultureInfo so the flow-node
                // interface can reuse this node's own translation method.
                this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }

            public abstract AbstractQueryKind AbstractQueryKind { get; }

            /// <summary>
            /// Sealed so that every query subclass reports its node kind through AbstractQueryKind
            /// and cannot diverge from it.
            /// </summary>
            public sealed override AbstractNodeKind AbstractNodeKind { get { return AbstractQueryKind; } }

            #region Properties

            private void SetName(string value, SetReason reason)
            {
                // Normalization happens before the equality test, so a value that only differs by
                // newlines or empty-string form from the stored name counts as unchanged.
                value = value.FixEmptyStringAndRemoveNewLines();
                if (reason == SetReason.PropertyChanged)
                {
                    // Clash resolution runs only for interactive changes (PropertyChanged). Other
                    // reasons keep the value as given, and the stored name may then be a renamed
                    // variant of the requested one.
                    value = NameClash(this, value);
                }
                if (_name != value)
                {
                    EnterWriteLock(); // Ensure thread-safe changes to the model
                    try
                    {
                        // The before-change hook gets the old Name and the new value while _name
                        // still holds the old one. The owning space can turn it off through
                        // SkipOnBeforeNameChange.
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                        {
                            CallOnBeforeNameChange(Name, value, reason);
                        }
                        // Called before the assignment so that the getter still returns the
                        // previous value when the change is recorded.
                        Operations.CreateChangeField<AbstractQuery, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        
                        OnPropertyUpdate(NamePropertyMetadata);
                    } finally
                    {
                        // Released in finally so a throwing hook or notification cannot leave the
                        // model write lock held.
                        ExitWriteLock();
                    }
                }
            }

            public sealed override string Name => _name;
            public void SetName(string value)
            {
                this.SetName(value, SetReason.PropertyChanged);
            }

            private void SetDescription(string value, SetReason reason)
            {
                // Unlike names, descriptions keep their line breaks: newlines are normalized
                // rather than removed.
                value = value.FixEmptyStringAndNormalizeNewLines();
                if (_description != value)
                {
                    EnterWriteLock(); // Ensure thread-safe changes to the model
                    try
                    {
                        Operations.CreateChangeField<AbstractQuery, string>(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                        _description = value;
                        
                        OnPropertyUpdate(DescriptionPropertyMetadata);
                    } finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public string Description
            {
                get => _description;
                set => this.SetDescription(value, SetReason.PropertyChanged);
            }

            private void SetTimeout(int? value, SetReason reason)
            {
                // Nullable comparison: null to null is a no-op, while null to 0 counts as a change
                // and is recorded.
                if (_timeout != value)
                {
                    EnterWriteLock(); // Ensure thread-safe changes to the model
                    try
                    {
                        Operations.CreateChangeField<AbstractQuery, int?>(this, _timeoutGetter, _timeoutSetter, TimeoutPropertyDescriptor.PropertyCSharpType);
                        _timeout = value;
                        
                        OnPropertyUpdate(TimeoutPropertyMetadata);
                    } finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public int? Timeout
            {
                get => _timeout;
                set => this.SetTimeout(value, SetReason.PropertyChanged);
            }

            private void SetCache(int? value, SetReason reason)
            {
                if (_cache != value)
                {
                    EnterWriteLock(); // Ensure thread-safe changes to the model
                    try
                    {
                        Operations.CreateChangeField<AbstractQuery, int?>(this, _cacheGetter, _cacheSetter, CachePropertyDescriptor.PropertyCSharpType);
                        _cache = value;
                        
                        OnPropertyUpdate(CachePropertyMetadata);
                    } finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public int? Cache
            {
                get => _cache;
                set => this.SetCache(value, SetReason.PropertyChanged);
            }

            private void SetMaxRecords(AbstractExpression value, SetReason reason)
            {
                if (_maxRecords != value)
                {
                    EnterWriteLock(); // Ensure thread-safe changes to the model
                    try
                    {
                        Operations.CreateChangeField<AbstractQuery, AbstractExpression>(this, _maxRecordsGetter, _maxRecordsSetter, MaxRecordsPropertyDescriptor.PropertyCSharpType);
                        _maxRecords = value;
                        // SkipPropertyUpdate can suppress the notification for this expression
                        // value. The field change is still recorded and the field is still
                        // assigned either way.
                        if (!SkipPropertyUpdate(value))
                        {
                            OnPropertyUpdate(MaxRecordsPropertyMetadata);
                        }
                    } finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetTestMaxRecords(int? value, SetReason reason)
            {
                if (_testMaxRecords != value)
                {
                    EnterWriteLock(); // Ensure thread-safe changes to the model
                    try
                    {
                        Operations.CreateChangeField<AbstractQuery, int?>(this, _testMaxRecordsGetter, _testMaxRecordsSetter, TestMaxRecordsPropertyDescriptor.PropertyCSharpType);
                        _testMaxRecords = value;
                        
                        OnPropertyUpdate(TestMaxRecordsPropertyMetadata);
                    } finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public int? TestMaxRecords
            {
                get
                {
                    // The user-state lookup runs on every read, before the model field is
                    // returned.
                    Runtime.Instance.GetUserState(this, TestMaxRecordsPropertyMetadata.Name);
                    return _testMaxRecords;
                }
                set
                {
                    this.SetTestMaxRecords(value, SetReason.PropertyChanged);
                    // The value is mirrored into per-user runtime state as a string, for example
                    // 250 becomes "250" and null stays null. The model setter runs first, so the
                    // mirroring happens even when the model value was unchanged.
                    Runtime.Instance.SetUserState(this, TestMaxRecordsPropertyMetadata.Name, value == null ? null : value.ToString());
                }
            }

            private void SetType(AbstractType value, SetReason reason)
            {
                if (_type != value)
                {
                    EnterWriteLock(); // Ensure thread-safe changes to the model
                    try
                    {
                        // The follow-up actions are computed from the old and new types before
                        // _type is overwritten, because the handler needs both values as they are
                        // at this point.
                        IEnumerable<Action> updatedChanges = AbstractType.HandleTypeChange(this, _type, value);
                        AbstractType prevType = _type;
                        Operations.CreateChangeField<AbstractQuery, AbstractType>(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
                        _type = value;
                        // Registers this query as a referer of the new type before unregistering
                        // from the old one, so that a type held in both roles is never left
                        // without this referer in between.
                        if (_type != null)
                        {
                            _type.AddReferer(this);
                        }
                        if (prevType != null)
                        {
                            prevType.RemoveReferer(this);
                        }
                        
                        OnPropertyUpdate(TypePropertyMetadata);
                        // The deferred actions run after the property update notification, so they
                        // see the new type already in place.
                        if (updatedChanges != null)
                            updatedChanges.Apply(changeFunction => changeFunction());
                    } finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public AbstractType Type
            {
                get
                {
                    // Refresh the cached properties (e.g. output attributes) so that they reflect the most recent
                    // definition of the referred structure whenever the type is read.
                    if (OwnerESpace.CanRefreshCachePropertiesNow && Monitor.TryEnter(typeof(Command)))
                    {
                        try
                        {
                            RefreshCacheProperties();
                        }
                        finally
                        {
                            // Exits the monitor only on the path where TryEnter succeeded, because
                            // the try/finally lies inside the successful branch.
                            Monitor.Exit(typeof(Command));
                        }
                    }
                    return _type;
                }
                // The setter is protected, so outside code cannot change the result type directly;
                // subclasses can.
                protected set { this.SetType(value, SetReason.PropertyChanged); }
            }

            private void SetCreatedBy(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_createdBy != value)
                {
                    EnterWriteLock(); // Ensure thread-safe changes to the model
                    try
                    {
                        Operations.CreateChangeField<AbstractQuery, string>(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                        _createdBy = value;
                        
                        OnPropertyUpdate(CreatedByPropertyMetadata);
                    } finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public string CreatedBy
            {
                get => _createdBy;
                set => this.SetCreatedBy(value, SetReason.PropertyChanged);
            }

            private void SetLastModifiedBy(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_lastModifiedBy != value)
                {
                    EnterWriteLock(); // Ensure thread-safe changes to the model
                    try
                    {
                        Operations.CreateChangeField<AbstractQuery, string>(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                        _lastModifiedBy = value;
                        
                        OnPropertyUpdate(LastModifiedByPropertyMetadata);
                    } finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public string LastModifiedBy
            {
                get => _lastModifiedBy;
                set => this.SetLastModifiedBy(value, SetReason.PropertyChanged);
            }

            private void SetLastModifiedDate(DateTime value, SetReason reason)
            {
                if (_lastModifiedDate != value)
                {
                    EnterWriteLock(); // Ensure thread-safe changes to the model
                    try
                    {
                        Operations.CreateChangeField<AbstractQuery, DateTime>(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                        _lastModifiedDate = value;
                        
                        OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                    } finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public DateTime LastModifiedDate
            {
                get => _lastModifiedDate;
                set => this.SetLastModifiedDate(value, SetReason.PropertyChanged);
            }

            private void SetLastMergedBy(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_lastMergedBy != value)
                {
                    EnterWriteLock(); // Ensure thread-safe changes to the model
                    try
                    {
                        Operations.CreateChangeField<AbstractQuery, string>(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                        _lastMergedBy = value;
                        
                        OnPropertyUpdate(LastMergedByPropertyMetadata);
                    } finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public string LastMergedBy
            {
                get => _lastMergedBy;
                set => this.SetLastMergedBy(value, SetReason.PropertyChanged);
            }

            private void SetLastMergedDate(DateTime value, SetReason reason)
            {
                if (_lastMergedDate != value)
                {
                    EnterWriteLock(); // Ensure thread-safe changes to the model
                    try
                    {
                        Operations.CreateChangeField<AbstractQuery, DateTime>(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                        _lastMergedDate = value;
                        
                        OnPropertyUpdate(LastMergedDatePropertyMetadata);
                    } finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public DateTime LastMergedDate
            {
                get => _lastMergedDate;
                set => this.SetLastMergedDate(value, SetReason.PropertyChanged);
            }

            public override bool IsMergeUnit => false;

            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        // Base descriptors come first, followed by this class's twelve in a fixed
                        // order. ToArray freezes the result so the lazy Concat is not re-evaluated
                        // on each read.
                        properties = base.Properties.Concat(new PropertyDescriptor[] {
                            NamePropertyDescriptor, DescriptionPropertyDescriptor, TimeoutPropertyDescriptor, CachePropertyDescriptor, MaxRecordsPropertyDescriptor, TestMaxRecordsPropertyDescriptor, TypePropertyDescriptor, CreatedByPropertyDescriptor, LastModifiedByPropertyDescriptor, LastModifiedDatePropertyDescriptor, LastMergedByPropertyDescriptor, LastMergedDatePropertyDescriptor}).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Matches names with exact, case-sensitive string equality against each descriptor's
            /// Name. Any unmatched name, null included, goes to the base class.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == NamePropertyDescriptor.Name)
                    return NamePropertyDescriptor;
                if (name == DescriptionPropertyDescriptor.Name)
                    return DescriptionPropertyDescriptor;
                if (name == TimeoutPropertyDescriptor.Name)
                    return TimeoutPropertyDescriptor;
                if (name == CachePropertyDescriptor.Name)
                    return CachePropertyDescriptor;
                if (name == MaxRecordsPropertyDescriptor.Name)
                    return MaxRecordsPropertyDescriptor;
                if (name == TestMaxRecordsPropertyDescriptor.Name)
                    return TestMaxRecordsPropertyDescriptor;
                if (name == TypePropertyDescriptor.Name)
                    return TypePropertyDescriptor;
                if (name == CreatedByPropertyDescriptor.Name)
                    return CreatedByPropertyDescriptor;
                if (name == LastModifiedByPropertyDescriptor.Name)
                    return LastModifiedByPropertyDescriptor;
                if (name == LastModifiedDatePropertyDescriptor.Name)
                    return LastModifiedDatePropertyDescriptor;
                if (name == LastMergedByPropertyDescriptor.Name)
                    return LastMergedByPropertyDescriptor;
                if (name == LastMergedDatePropertyDescriptor.Name)
                    return LastMergedDatePropertyDescriptor;
                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                // Description is limited to 2000 characters, while Timeout and Cache must be at
                // least 0, so for example a Timeout of -1 yields a message. Null values of these
                // nullable fields are passed straight to the descriptor validators.
                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
                TimeoutPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
                CachePropertyDescriptor.ValidateMinValue(this, 0, addMessage);
                // MaxRecords is validated as an expression through its own descriptor rather than
                // with a numeric range.
                MaxRecordsPropertyDescriptor.Validate(this, addMessage);
            }

            #endregion Properties

            #region ChildTypes: Metadata

            /// <summary>
            /// Gets a collection of the children of type Metadata
            /// </summary>
            public ISSSequence<AbstractMetadata> Metadata
            {
                get { return _metadata; }
                // Private so that only the load and add paths can swap the sequence instance. The
                // change is recorded only when the reference actually differs.
                private set
                {
                    if (_metadata != value)
                    {
                        Operations.CreateChangeField<AbstractQuery, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }

            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                // The cast assumes that the matched foreign object is also a query; any other type
                // would throw an InvalidCastException.
                AbstractQuery foreignObject = (AbstractQuery)Match.ForeignObject;

                if (!(Match.SkipProperty(MetadataCollectionIndex)))
                {
                    // A ChildMoved notification is raised only when MergeOrderWith reports that
                    // the order changed, so merges that leave the order intact produce no update.
                    if (Metadata != null && Metadata.MergeOrderWith(foreignObject.Metadata))
                    {
                        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                    }
                }
            }

            #endregion ChildTypes: Metadata

            #region Child Properties Access

            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == MetadataCollectionIndex)
                {
                    // A kind is accepted only if it belongs to the right family for the collection
                    // and the kind itself allows this node as its parent.
                    return (childKind is AbstractMetadataKind && childKind.IsAllowedIn(this));
                }
                else if (collectionIndex == MaxRecordsPropertyDescriptor.CollectionIndex)
                {
                    return (childKind is AbstractExpressionKind && childKind.IsAllowedIn(this));
                }

                // Didn't match any collection, let our base class search deeper
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects = false)
            {
                if (collectionIndex == MetadataCollectionIndex)
                {
                    return _metadata;
                }
                else if (collectionIndex == MaxRecordsPropertyDescriptor.CollectionIndex)
                {
                    // MaxRecords has no stored collection, so the single expression (or none) is
                    // wrapped into a sequence on each call.
                    return MaxRecords.ToSSSequence();
                }

                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == MetadataCollectionIndex)
                {
                    // Precondition for load: the current metadata sequence must be read-only. When
                    // the feature flag is on, a collection index that may contain system objects
                    // is also allowed.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _metadata.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }

                    // With nothing present, a fresh sequence sized to the expected child count is
                    // created.
                    if (_metadata.IsEmpty())
                    {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Items already present must all come from the system structure. They are
                        // copied into a larger sequence so loaded children append after them, for
                        // example a capacity of 3 with 2 system items gives a sequence of capacity
                        // 5 that starts with those 2.
                        _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSSequence<AbstractMetadata> systemStructureMetadata = _metadata;
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + systemStructureMetadata.Count);
                        _metadata.AddAll(systemStructureMetadata);
                    }
                }
                else
                {
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                }
            }

            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == MetadataCollectionIndex)
                {
                    return this.Metadata.IsEmpty();
                }
                else if (collectionIndex == MaxRecordsPropertyDescriptor.CollectionIndex)
                {
                    // The MaxRecords collection counts as empty exactly when no expression is set.
                    return this.MaxRecords == null;
                }

                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            #endregion

            #region IParent<Metadata> Members

            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                // Initialize runs before Add so that the shared empty placeholder is replaced by a
                // sequence owned by this node before the child is inserted. Both steps run inside
                // the scope-cache wrapper, which receives the lazy-loading flag.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                    // AndCheckResult applies its check to the result of Add.
                    Metadata.Add(child).AndCheckResult();
                });
                // The after-added hook runs before the collection update notification, and both
                // run after the scope-cache wrapper has finished.
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                // The index is captured before removal because OnAfterChildRemoved receives it
                // afterward, when IndexOf would no longer find the child. AndCheckResult applies
                // its check to the index returned by IndexOf.
                int indexInParent = Metadata.IndexOf(child).AndCheckResult();
                // Removal never passes the lazy-loading flag to the scope-cache wrapper.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, action: () => Metadata.RemoveAt(indexInParent));
                // The collection update is raised before the after-removed hook, the opposite of
                // the order used in AddChild.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);

                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // Forwards the original change source and change-tracking flag unchanged, so the
                // update appears at this level as a collection update carrying the original
                // change.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                // Every metadata child belongs to the single metadata collection, so the child
                // argument is not inspected.
                return MetadataCollectionMetadata;
            }

            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                return this.Metadata;
            }

            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Matches the whole metadata kind family with a type test; any other kind is
                // resolved by the base class.
                if (kind is AbstractMetadataKind)
                    return MetadataCollectionMetadata;

                return base.GetChildCollectionMetadataForKind(kind);
            }

            #endregion IParent<Metadata> Members

            #region Expression: MaxRecords

            public AbstractExpression MaxRecords { get { return _maxRecords; } }

            /// <summary>
            /// Passes the text on to the shared expression helper for the MaxRecords descriptor
            /// instead of assigning _maxRecords directly.
            /// </summary>
            public void SetMaxRecords(string value)
            { AbstractExpression.SetExpression(this, MaxRecordsPropertyDescriptor, value); }

            public override IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    // MaxRecords is the only expression this class adds; the base class's
                    // expressions are not yielded here.
                    yield return MaxRecordsCollectionMetadata;
                }
            }

            public override AbstractExpression GetExpression(CollectionIndex expressionIndex)
            {
                if (expressionIndex == MaxRecordsPropertyDescriptor.CollectionIndex)
                    return MaxRecords;
                return base.GetExpression(expressionIndex);
            }

            protected override void AddExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == MaxRecordsPropertyDescriptor)
                {
                    // Adding requires that no MaxRecords expression is set yet, so a second add
                    // for this descriptor is rejected rather than replacing the first.
                    MaxRecords.MustNotBeSet();
                    SetMaxRecords(child, SetReason.PropertyChanged);
                    // OnAfterChildAdded takes care of notifying the expression owner that the structure changed
                    OnAfterChildAdded(child);
                }
                else
                {
                    base.AddExpression(child);
                }
            }

            protected override void RemoveExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == MaxRecordsPropertyDescriptor)
                {
                    MaxRecords.MustBeSet();
                    // Removal requires an existing expression and clears it through the normal
                    // setter, so the change is recorded and notified like any other property
                    // change.
                    SetMaxRecords(null, SetReason.PropertyChanged);
                }
                else
                {
                    base.RemoveExpression(child);
                }
            }

            protected override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
            {
                // Expressions are routed by the descriptor of their associated property, not by
                // their own type.
                if (child.AssociatedProperty.AsPropertyDescriptor == MaxRecordsPropertyDescriptor)
                    return MaxRecordsCollectionMetadata;

                return base.GetExpressionCollectionId(child);
            }

            public override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                if (exprProperty.AsPropertyDescriptor == MaxRecordsPropertyDescriptor)
                    return new RequiredTypes(OwnerESpace, BridaNia.RuntimeCommon.TypeKind.Integer);
                return base.GetRequiredExpressionTypes(exprProperty);
            }

            #endregion Expression: MaxRecords

            /// <summary>
            /// A fixed default of 100 used for TestMaxRecords. It is separate from the stored
            /// field, which may still be null.
            /// </summary>
            public int? TestMaxRecordsDefaultValue => 100;
        }
    }
}
