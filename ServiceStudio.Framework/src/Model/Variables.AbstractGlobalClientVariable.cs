/*
 * Models a global client variable: a description, an optional default-value expression, creation,
 * modification and merge audit fields, and a child sequence of metadata objects, plus a base type
 * for custom runtime properties. Each scalar setter normalizes its input and returns early when
 * nothing changed. Otherwise it takes the write lock, records the change through
 * Operations.CreateChangeField, stores the value and raises a property update. Child access is
 * routed by CollectionIndex: one fixed index selects the metadata sequence, and the default value
 * descriptor's index exposes the default value as a one-item expression collection. Merge, load,
 * add and remove paths all act on the same _metadata field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public abstract partial class AbstractScopedVariableWithDefaultValue : AbstractScopedVariable, IObjectWithDefaultValue
        {
        /// <summary>
        /// The default yields no referenced types; derived classes override this to report the
        /// types they depend on.
        /// </summary>
        internal virtual global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.AbstractObject> YieldReferencedTypes() => global::System.Linq.Enumerable.Empty<global::ServiceStudio.Model.AbstractObject>();
        /// <summary>
        /// The default adds no extra serializable objects; overrides return the ones a subtype
        /// needs serialized.
        /// </summary>
        protected virtual global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.AbstractObject> OnGetAdditionalSerializableProperties() => global::System.Linq.Enumerable.Empty<global::ServiceStudio.Model.AbstractObject>();
            /// <summary>
            /// Delegates to MatchTree.ForeignToLocal, passing the object through unchanged and
            /// returning whatever that call maps it to.
            /// </summary>
            private AbstractObject MatchForeignToLocal(AbstractObject obj)
            {
                return MatchTree.ForeignToLocal(obj);
            }
        }

        /// <summary>
        /// A global client variable with an optional description, a default value
        /// and creation, modification and merge audit metadata.
        /// </summary>
        public abstract partial class AbstractGlobalClientVariable : AbstractVariable, IObjectWithChangeTracking, IObjectWithDefaultValue, IObjectWithDescription, IParent<AbstractMetadata>
        {
            /// <summary>
            /// A null value means the variable has no default value, and ChildCollectionIsEmpty
            /// then reports the default value collection as empty.
            /// </summary>
            private AbstractExpression? _defaultValue;
            /// <summary>
            /// Starts as an empty sequence that is not owned by this object; AddChild and
            /// InitializeCollectionDuringLoad replace it with a sequence created for this object
            /// before any item is stored.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            /// <summary>
            /// Stored after FixEmptyStringAndNormalizeNewLines, so line breaks are kept in
            /// normalized form, unlike the audit user names below.
            /// </summary>
            private string _description;
            /// <summary>
            /// The audit user names go through FixEmptyStringAndRemoveNewLines, so each one is
            /// stored as a single line.
            /// </summary>
            private string _createdBy;
            private string _lastModifiedBy;
            private DateTime _lastModifiedDate;
            private string _lastMergedBy;
            private DateTime _lastMergedDate;
            /// <summary>
            /// A lazily built cache of the property descriptor list; it stays null until Properties
            /// is first read.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// A fixed index that AcceptsKindInCollection, TryGetChildCollection,
            /// InitializeCollectionDuringLoad, ChildCollectionIsEmpty and MergeSequencesOrder
            /// compare against to pick out the metadata sequence.
            /// </summary>
            private static readonly CollectionIndex MetadataChildrenCollectionIndex = (CollectionIndex)(ushort)398;

            #region AbstractObject Members

            /// <summary>
            /// Defines the AbstractVariableKind of this object
            /// </summary>
            public abstract AbstractGlobalClientVariableKind AbstractGlobalClientVariableKind { get; }

            /// <summary>
            /// Sealed so that subclasses can only supply the more specific
            /// AbstractGlobalClientVariableKind, which is then returned here as the base kind.
            /// </summary>
            public sealed override AbstractVariableKind AbstractVariableKind
            {
                get
                {
                    return AbstractGlobalClientVariableKind;
                }
            }

            #endregion

            #region Properties

            /// <summary>
            /// Normalizes before comparing, so a new value that only differs from the stored one
            /// before normalization causes no change record and no update.
            /// </summary>
            private void SetDescription(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndNormalizeNewLines();

                if (_description != value)
                {
                    // CreateChangeField runs before the assignment, so the getter it receives
                    // still reads the old value when the change is recorded. The finally block
                    // releases the lock even if recording or notification throws.
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);

                        _description = value;

                        OnPropertyUpdate(DescriptionPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Compares expression references, not expression text, so assigning a different
            /// expression object with the same content still counts as a change.
            /// </summary>
            private void SetDefaultValue(AbstractExpression value, SetReason reason)
            {
                if (_defaultValue != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _defaultValueGetter, _defaultValueSetter, DefaultValuePropertyDescriptor.PropertyCSharpType);

                        _defaultValue = value;

                        // The change is recorded in every case; only the property-update
                        // notification depends on SkipPropertyUpdate for the new value.
                        if (!SkipPropertyUpdate(value))
                        {
                            OnPropertyUpdate(DefaultValuePropertyMetadata);
                        }
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Same lock, record, assign and notify order as SetDescription, but newlines are
            /// removed instead of normalized.
            /// </summary>
            private void SetCreatedBy(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();

                if (_createdBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);

                        _createdBy = value;

                        OnPropertyUpdate(CreatedByPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetLastModifiedBy(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();

                if (_lastModifiedBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);

                        _lastModifiedBy = value;

                        OnPropertyUpdate(LastModifiedByPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Dates are compared with DateTime equality and get no normalization, so any tick
            /// difference counts as a change.
            /// </summary>
            private void SetLastModifiedDate(DateTime value, SetReason reason)
            {
                if (_lastModifiedDate != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);

                        _lastModifiedDate = value;

                        OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetLastMergedBy(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();

                if (_lastMergedBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);

                        _lastMergedBy = value;

                        OnPropertyUpdate(LastMergedByPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Mirrors SetLastModifiedDate for the merge timestamp.
            /// </summary>
            private void SetLastMergedDate(DateTime value, SetReason reason)
            {
                if (_lastMergedDate != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);

                        _lastMergedDate = value;

                        OnPropertyUpdate(LastMergedDatePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Optional description of the variable.
            /// </summary>
            public string Description
            {
                get { return _description; }
                // Assignment goes through SetDescription, so normalization, change recording and
                // notification all apply to external writes.
                set { SetDescription(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// User that created the variable.
            /// </summary>
            public string CreatedBy
            {
                get { return _createdBy; }
                set { SetCreatedBy(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// User that last modified the variable.
            /// </summary>
            public string LastModifiedBy
            {
                get { return _lastModifiedBy; }
                set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Timestamp of the last modification of the variable.
            /// </summary>
            public DateTime LastModifiedDate
            {
                get { return _lastModifiedDate; }
                set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// User that last updated this concept while merging.
            /// </summary>
            public string LastMergedBy
            {
                get { return _lastMergedBy; }
                set { SetLastMergedBy(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Timestamp of the last merge that modified this concept.
            /// </summary>
            public DateTime LastMergedDate
            {
                get { return _lastMergedDate; }
                set { SetLastMergedDate(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Marks the variable as a unit of its own for merging.
            /// </summary>
            public override bool IsMergeUnit => true;

            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Built once: the base descriptors come first, followed by this class's seven,
                    // and the result is materialized to an array. Later reads return the same
                    // cached array.
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(
                            DescriptionPropertyDescriptor,
                            DefaultValuePropertyDescriptor,
                            CreatedByPropertyDescriptor,
                            LastModifiedByPropertyDescriptor,
                            LastModifiedDatePropertyDescriptor,
                            LastMergedByPropertyDescriptor,
                            LastMergedDatePropertyDescriptor).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Checks this class's seven descriptor names in turn and falls back to the base lookup
            /// for any other name, including base properties.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == DescriptionPropertyDescriptor.Name)
                {
                    return DescriptionPropertyDescriptor;
                }
                else if (name == DefaultValuePropertyDescriptor.Name)
                {
                    return DefaultValuePropertyDescriptor;
                }
                else if (name == CreatedByPropertyDescriptor.Name)
                {
                    return CreatedByPropertyDescriptor;
                }
                else if (name == LastModifiedByPropertyDescriptor.Name)
                {
                    return LastModifiedByPropertyDescriptor;
                }
                else if (name == LastModifiedDatePropertyDescriptor.Name)
                {
                    return LastModifiedDatePropertyDescriptor;
                }
                else if (name == LastMergedByPropertyDescriptor.Name)
                {
                    return LastMergedByPropertyDescriptor;
                }
                else if (name == LastMergedDatePropertyDescriptor.Name)
                {
                    return LastMergedDatePropertyDescriptor;
                }
                else
                {
                    return base.GetPropertyByName(name);
                }
            }

            /// <summary>
            /// Base validation runs first. Then the description is limited to 2000 characters, and
            /// the default value is checked by its own descriptor, with any messages passed to
            /// addMessage.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
                DefaultValuePropertyDescriptor.Validate(this, addMessage);
            }

            #endregion

            #region Children

            /// <summary>
            /// Metadata attached to the variable.
            /// </summary>
            public ISSSequence<AbstractMetadata> Metadata
            {
                get
                {
                    return _metadata;
                }
                // Unlike the scalar setters, this one takes no write lock and raises no update;
                // AddChild raises the collection update itself after calling it.
                private set
                {
                    if (_metadata != value)
                    {
                        Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);

                        _metadata = value;
                    }
                }
            }

            /// <summary>
            /// After the base reorders its own sequences, the metadata order is aligned with the
            /// matched foreign object's. Match is assumed set, and the foreign object is assumed to
            /// be the same class because of the cast.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();

                AbstractGlobalClientVariable otherProperty = (AbstractGlobalClientVariable)Match!.ForeignObject;

                if (!Match.SkipProperty(MetadataChildrenCollectionIndex) && Metadata != null)
                {
                    // ChildMoved is raised only when MergeOrderWith reports that the order
                    // actually changed.
                    if (Metadata.MergeOrderWith(otherProperty.Metadata))
                        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }

            /// <summary>
            /// Metadata children must have a metadata kind and default values an expression kind,
            /// and in both cases the kind must also allow this object as its parent. Other indexes
            /// defer to the base class.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == MetadataChildrenCollectionIndex)
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                if (collectionIndex == DefaultValuePropertyDescriptor.CollectionIndex)
                    return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// The metadata index returns the live sequence. The default value index wraps the
            /// single expression, or none, as a sequence.
            /// </summary>
            protected override ISSCollection? TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == MetadataChildrenCollectionIndex)
                    return _metadata;

                if (collectionIndex == DefaultValuePropertyDescriptor.CollectionIndex)
                    return DefaultValue.ToSSSequence();

                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == MetadataChildrenCollectionIndex)
                {
                    // Before loading, the existing sequence must be read-only. When the feature
                    // flag is on, it is also enough that this collection index may contain system
                    // objects.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _metadata!.IsReadOnly.MustBeTrue();
                    else
                        (_metadata!.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();

                    // An empty sequence is replaced by a new one sized to the incoming capacity.
                    if (_metadata.IsEmpty())
                    {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Anything already present must come from the system structure. It is kept
                        // at the front of a larger sequence; for example, 3 existing items and a
                        // load capacity of 5 give a capacity of 8 with those 3 items first.
                        _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                        var previous = _metadata;
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + previous.Count);
                        _metadata.AddAll(previous);
                    }
                }
                else
                {
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                }
            }

            /// <summary>
            /// The default value counts as an empty collection exactly when it is null.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == MetadataChildrenCollectionIndex)
                    return Metadata.IsEmpty();
                if (collectionIndex == DefaultValuePropertyDescriptor.CollectionIndex)
                    return DefaultValue == null;
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            /// <summary>
            /// Initialize replaces the shared empty sequence with one owned by this object before
            /// the add. Both steps run inside DoModelChangeAffectingScopeCaches, and the after-add
            /// hook and the ChildCreated update follow once that wrapped change has finished.
            /// </summary>
            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                    Metadata.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                // The index is captured before removal because OnAfterChildRemoved needs the
                // child's former position. AndCheckResult checks the IndexOf result before it is
                // used.
                var indexInParent = Metadata.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    Metadata.RemoveAt(indexInParent);
                });
                // Here the collection update comes before the after-removal hook, the reverse of
                // the order used in AddChild.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Forwards a child's change as a ChildUpdated collection update, passing the original
            /// change source and the ignore-tracking flag on unchanged.
            /// </summary>
            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata? originalChangeMetadata, AbstractObject? originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every metadata child belongs to the one metadata collection, so the child argument
            /// is not examined.
            /// </summary>
            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) => MetadataCollectionMetadata;
            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) => Metadata;

            /// <summary>
            /// Any metadata kind maps to the metadata collection; all other kinds are resolved by
            /// the base class.
            /// </summary>
            public override CollectionMetadata? GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind is AbstractMetadataKind)
                    return MetadataCollectionMetadata;
                return base.GetChildCollectionMetadataForKind(kind);
            }

            /// <summary>
            /// Default value expression of the variable. Must evaluate to the variable's type.
            /// </summary>
            public AbstractExpression? DefaultValue
            {
                get
                {
                    return _defaultValue;
                }
            }

            /// <summary>
            /// Routes the text through AbstractExpression.SetExpression with the default value
            /// descriptor instead of assigning _defaultValue directly.
            /// </summary>
            public void SetDefaultValue(string? value)
            {
                AbstractExpression.SetExpression(this, DefaultValuePropertyDescriptor, value);
            }

            /// <summary>
            /// Yields only the default value collection; no expression collections from the base
            /// class are included.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    yield return DefaultValueCollectionMetadata;
                }
            }

            public override AbstractExpression? GetExpression(CollectionIndex expressionIndex)
            {
                if (expressionIndex == DefaultValuePropertyDescriptor.CollectionIndex)
                    return DefaultValue;
                return base.GetExpression(expressionIndex);
            }

            /// <summary>
            /// MustNotBeSet requires that no default value is present yet, so adding a second
            /// default value without removing the first one fails.
            /// </summary>
            protected override void AddExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == DefaultValuePropertyDescriptor)
                {
                    DefaultValue.MustNotBeSet();
                    SetDefaultValue(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                }
                else
                {
                    base.AddExpression(child);
                }
            }

            /// <summary>
            /// MustBeSet requires a current default value, which is then cleared to null through
            /// the normal setter, so the change is recorded.
            /// </summary>
            protected override void RemoveExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == DefaultValuePropertyDescriptor)
                {
                    DefaultValue.MustBeSet();
                    SetDefaultValue((AbstractExpression)null, SetReason.PropertyChanged);
                }
                else
                {
                    base.RemoveExpression(child);
                }
            }

            protected override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == DefaultValuePropertyDescriptor)
                    return DefaultValueCollectionMetadata;
                return base.GetExpressionCollectionId(child);
            }

            /// <summary>
            /// This hook narrows the default value's required type to the variable's own type.
            /// </summary>
            private void GetRequiredExpressionTypesOverride(IExpressionPropertyDescriptor exprProperty, ref RequiredTypes result)
            {
                if (exprProperty.AsPropertyDescriptor == DefaultValuePropertyDescriptor)
                    result = new(VariableType);
            }

            /// <summary>
            /// For the default value the result starts as RequiredTypes.Any, and then the override
            /// hook replaces it with VariableType. The net requirement is therefore VariableType,
            /// while other expressions keep the base result.
            /// </summary>
            public override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                RequiredTypes result;
                if (exprProperty.AsPropertyDescriptor == DefaultValuePropertyDescriptor)
                    result = RequiredTypes.Any;
                else
                    result = base.GetRequiredExpressionTypes(exprProperty);
                GetRequiredExpressionTypesOverride(exprProperty, ref result);
                return result;
            }
            #endregion
        }

        /// <summary>
        /// Base type for user-defined custom runtime properties.
        /// </summary>
        public abstract partial class AbstractCustomRuntimeProperty : AbstractNonBuiltinRuntimeProperty
        {
            /// <summary>
            /// Passes parent, name and type to the base constructor, then takes and releases the
            /// write lock.
            /// </summary>
            protected AbstractCustomRuntimeProperty(AbstractObject parent, string name, AbstractConstantDBType type)
                : base(parent, name, type)
            {
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Creates an instance from an object key alone, passing it to the base constructor.
            /// </summary>
            protected AbstractCustomRuntimeProperty(ObjectKey key)
                : base(key)
            {
            }

            /// <summary>
            /// Like the parent, name and type constructor, but also takes an explicit object key.
            /// </summary>
            protected internal AbstractCustomRuntimeProperty(AbstractObject parent, ObjectKey key, string name, AbstractConstantDBType type)
                : base(parent, key, name, type)
            {
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Rebuilds an instance from an undo deserializer by delegating to the base
            /// constructor.
            /// </summary>
            protected AbstractCustomRuntimeProperty(IUndoDeserializer reader)
                : base(reader)
            {
            }

            #region AbstractObject Members

            /// <summary>
            /// Defines the AbstractNonBuiltinRuntimePropertyKind of this object
            /// </summary>
            public abstract AbstractCustomRuntimePropertyKind AbstractCustomRuntimePropertyKind { get; }

            /// <summary>
            /// Sealed so that subclasses provide only AbstractCustomRuntimePropertyKind, which is
            /// returned here as the broader kind.
            /// </summary>
            public sealed override AbstractNonBuiltinRuntimePropertyKind AbstractNonBuiltinRuntimePropertyKind
            {
                get
                {
                    return AbstractCustomRuntimePropertyKind;
                }
            }

            #endregion

            #region Properties
            /// <summary>
            /// Returns the given type unchanged.
            /// </summary>
            /// <param name="type"></param>
            /// <returns></returns>
            public AbstractType FilterValidType(AbstractType type)
            {
                // Hands back the same reference it receives, so every type passes through
                // unchanged.
                return type;
            }

            #endregion
        }
    }
}
