/*
 * Implements the shared behaviour of two abstract variable kinds: global client variables and
 * global variables. The client-variable part adds model-feature usage, makes the default value
 * read-only when the type forbids one, and clears or refreshes the default value after a state
 * refresh. The global-variable part holds audit fields (author, modifier, merger, dates), a
 * description, a DefaultValue expression and a Metadata child sequence. Every field change goes
 * through a Set method that takes the write lock, records an undo change, assigns the field and
 * raises an update notification. Child collections and the DefaultValue expression are reached by
 * CollectionIndex through paired overrides that must stay in step.
 */
using ServiceStudio.Expressions;
using ServiceStudio.Undo;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Merge;
using static ServiceStudio.Model.Metadata;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Model;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.RuntimeCommon;
using C5;
using ServiceStudio.Common;
using System.Runtime.CompilerServices;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Model {
    // ReSharper disable RedundantNameQualifier
    // ReSharper disable PartialTypeWithSinglePart
    public static partial class Variables {
    // ReSharper restore RedundantNameQualifier
    // ReSharper restore PartialTypeWithSinglePart

        /// <summary>
        ///   This is an artificial class that creates a diamondd: A global client variable does not inherit
        ///   from another global client variable, and it has properties inherited from both a variable and a global client element.
        /// </summary>
        public abstract partial class AbstractGlobalClientVariable : AbstractVariable, IObjectWithDefaultValue {

            /// <summary>
            /// The usage is added only when at least one Metadata child has a kind whose model
            /// feature is not ElementsMetadata, or has no feature at all. An empty Metadata
            /// sequence makes Any return false, so no usage is added then.
            /// </summary>
            protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage) {
                base.InnerAddModelFeaturesUsages(addUsage);
                // Adds usage of the ElementsMetadata model feature to all client variables created since the ModelFeature was enabled
                // However, if it's already set by being in a .oap that has such a model feature, there's no need to add it
                if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != global::ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata)) {
                    addUsage(global::ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }

            /// <summary>
            /// Any change to a global client variable can affect name lookup across the module, so
            /// the whole owning eSpace's top-level scope caches are dropped rather than those of
            /// individual referers.
            /// </summary>
            public sealed override void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers() {
                OwnerESpace.InvalidateTopLevelScopeEntriesCaches();
            }

            /// <summary>
            /// A property the base already locks stays read-only; otherwise only DefaultValue can
            /// be locked here, and only when the current variable type cannot hold a default value
            /// for this object kind.
            /// </summary>
            internal override bool PropertyIsReadOnly(PropertyDescriptor prop) {
                if (base.PropertyIsReadOnly(prop)) {
                    return true;
                }
                return prop == DefaultValuePropertyDescriptor && !VariableType.CanHaveDefaultValue(AbstractObjectKind);
            }

            /// <summary>
            /// Runs after the base refresh so that VariableType and the default value already
            /// reflect the new state before they are checked here.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
                base.RefreshState(reason, wasSet, additionalDataGetter);
                // Switching to a type that cannot have a default value would leave a stale
                // expression, so the default value is cleared whenever VariableType was among the
                // properties just set.
                if (wasSet(VariableTypePropertyMetadata) && !VariableType.CanHaveDefaultValue(AbstractObjectKind)) {
                    SetDefaultValue(null);
                }
                // Dependent expression previews are invalidated only for a change to the default
                // value in a registered eSpace that is not loading.
                if (!OwnerESpace.IsLoading && !ESpaceInstances.IsUnregisteredESpace(OwnerESpace) && wasSet(DefaultValuePropertyMetadata)) {
                    this.InvalidateDependentExpressionPreviews();
                }
            }

            /// <summary>
            /// Explicit interface member: code that sees this object only as
            /// IObjectWithDefaultValue gets VariableType as the type its default value must match.
            /// </summary>
            AbstractType IObjectWithDefaultValue.Type {
                get {
                    return VariableType;
                }
            }

            /// <summary>
            /// Maps an object from the other side of a merge to its local counterpart by going
            /// through the MatchTree.
            /// </summary>
            private AbstractObject ForeignToLocal(AbstractObject obj) {
                return MatchTree.ForeignToLocal(obj);
            }
        }

        /// <summary>
        ///   This is an artificial class that creates a diamondd: A global variable does not inherit
        ///   from another global variable, and it has properties inherited from both a variable and a model element.
        /// </summary>
        public abstract partial class AbstractGlobalVariable : AbstractVariable, IParent<AbstractMetadata> {
            /// <summary>
            /// Backing fields for the tracked properties; each is written only by its Set method
            /// below, so the undo record and the notification stay paired with the assignment.
            /// </summary>
            private string _description;
            private AbstractExpression _defaultValue;
            private string _createdBy;
            private string _lastModifiedBy;
            private DateTime _lastModifiedDate;
            private string _lastMergedBy;
            private DateTime _lastMergedDate;
            /// <summary>
            /// Starts as an empty sequence from Collections.EmptySequence, so reads never see null
            /// before any child is added. Loading or the first AddChild installs a sequence built
            /// for this object.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            /// <summary>
            /// Lazily built cache for Properties; stays null until the first read.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            public abstract AbstractGlobalVariableKind AbstractGlobalVariableKind { get; }

            /// <summary>
            /// Sealed, so every global variable reports its variable kind through
            /// AbstractGlobalVariableKind and subclasses cannot diverge.
            /// </summary>
            public sealed override AbstractVariableKind AbstractVariableKind {
                get {
                    return AbstractGlobalVariableKind;
                }
            }

            #region Change Tracking

            /// <summary>
            /// Shared pattern of the Set methods: normalise the value, return early if nothing
            /// changed, then under the write lock record the old value through CreateChangeField
            /// before assigning, and finally raise OnPropertyUpdate. Recording first lets undo
            /// restore the previous value. The early return keeps repeated assignments of the same
            /// value from adding undo entries or notifications.
            /// </summary>
            private void SetDescription(string value, SetReason reason) {
                // Description keeps its line breaks and only normalises them, while the name
                // fields below remove them.
                value = value.FixEmptyStringAndNormalizeNewLines();
                if (_description != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                        _description = value;
                        OnPropertyUpdate(DescriptionPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Unlike the text fields, the expression is compared by reference and is not
            /// normalised. Setting null removes the default value.
            /// </summary>
            private void SetDefaultValue(AbstractExpression value, SetReason reason) {
                if (_defaultValue != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _defaultValueGetter, _defaultValueSetter, DefaultValuePropertyDescriptor.PropertyCSharpType);
                        _defaultValue = value;
                        // SkipPropertyUpdate decides for this value whether the DefaultValue
                        // update notification is raised; the undo record and the assignment happen
                        // either way.
                        if (!SkipPropertyUpdate(value)) {
                            OnPropertyUpdate(DefaultValuePropertyMetadata);
                        }
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            private void SetCreatedBy(string value, SetReason reason) {
                // Empty input ends up stored as null, as the property summaries describe, and line
                // breaks are removed because the value is a user identifier.
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_createdBy != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                        _createdBy = value;
                        OnPropertyUpdate(CreatedByPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            private void SetLastModifiedBy(string value, SetReason reason) {
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_lastModifiedBy != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                        _lastModifiedBy = value;
                        OnPropertyUpdate(LastModifiedByPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Dates need no normalisation; the DateTime values are compared as they are, so the
            /// same instant given with a different Kind still counts as a change.
            /// </summary>
            private void SetLastModifiedDate(DateTime value, SetReason reason) {
                if (_lastModifiedDate != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                        _lastModifiedDate = value;
                        OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Same rules as SetCreatedBy and SetLastModifiedBy: empty input is stored as null and
            /// line breaks are removed.
            /// </summary>
            private void SetLastMergedBy(string value, SetReason reason) {
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_lastMergedBy != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                        _lastMergedBy = value;
                        OnPropertyUpdate(LastMergedByPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Same change-tracking pattern as SetLastModifiedDate, applied to the merge date.
            /// </summary>
            private void SetLastMergedDate(DateTime value, SetReason reason) {
                if (_lastMergedDate != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                        _lastMergedDate = value;
                        OnPropertyUpdate(LastMergedDatePropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            /// <summary>
            ///   The description of this object. If the value passed to the setter is considered 'empty', the value null will be set;
            ///   if the value contains new lines, they will be replaced by '\n' characters. The same rules apply when
            ///   setting a new attribute in the RawModel.
            /// </summary>
            public string Description {
                // Returns the value after normalisation, which can be null even if an empty string
                // was assigned.
                get {
                    return _description;
                }
                // Every public setter passes SetReason.PropertyChanged; the Set method does the
                // normalisation, locking, undo and notification.
                set {
                    SetDescription(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            ///   The identifier of the user that created this object. If the value passed to the setter is considered 'empty', the value null will be set.
            ///   The same rules apply when setting a new attribute in the RawModel.
            /// </summary>
            public string CreatedBy {
                get {
                    return _createdBy;
                }
                set {
                    SetCreatedBy(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            ///   The identifier of the user that last modified this object. If the value passed to the setter is considered 'empty', the value null will be set.
            ///   The same rules apply when setting a new attribute in the RawModel.
            /// </summary>
            public string LastModifiedBy {
                get {
                    return _lastModifiedBy;
                }
                set {
                    SetLastModifiedBy(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            ///   The date when this object was last modified. Please note that the date is not modified unless a semantic modification has taken place.
            ///   This means that for example moving a menu item to a new position will not modify the last modified date.
            /// </summary>
            public DateTime LastModifiedDate {
                get {
                    return _lastModifiedDate;
                }
                set {
                    SetLastModifiedDate(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            ///   The identifier of the user that last merged this object. If the value passed to the setter is considered 'empty', the value null will be set;
            ///   The same rules apply when setting a new attribute in the RawModel.
            /// </summary>
            public string LastMergedBy {
                get {
                    return _lastMergedBy;
                }
                set {
                    SetLastMergedBy(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            ///   The date when this object was last merged. Please note that the date is not modified unless a semantic modification has taken place.
            ///   This means that for example moving a menu item to a new position will not modify the last merged date.
            /// </summary>
            public DateTime LastMergedDate {
                get {
                    return _lastMergedDate;
                }
                set {
                    SetLastMergedDate(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Each global variable is handled as its own unit when merging, so its properties and
            /// children are matched and merged together.
            /// </summary>
            public override bool IsMergeUnit {
                get {
                    return true;
                }
            }

            /// <summary>
            /// The list is built once per instance and then reused. The base list comes first,
            /// followed by the seven properties declared here in a fixed order.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties {
                get {
                    if (properties == null) {
                        // ToArray fixes the result, so later reads do not rebuild the
                        // concatenation and the base list is read only once for this object.
                        properties = base.Properties.Concat(new PropertyDescriptor[] {
                                                               DescriptionPropertyDescriptor,
                                                               DefaultValuePropertyDescriptor,
                                                               CreatedByPropertyDescriptor,
                                                               LastModifiedByPropertyDescriptor,
                                                               LastModifiedDatePropertyDescriptor,
                                                               LastMergedByPropertyDescriptor,
                                                               LastMergedDatePropertyDescriptor
                                                           }).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Each name declared in this class is checked first; any other name, or one not found
            /// here, falls through to the base lookup, which handles inherited properties.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name) {
                if (name == DescriptionPropertyDescriptor.Name) {
                    return DescriptionPropertyDescriptor;
                } else if (name == DefaultValuePropertyDescriptor.Name) {
                    return DefaultValuePropertyDescriptor;
                } else if (name == CreatedByPropertyDescriptor.Name) {
                    return CreatedByPropertyDescriptor;
                } else if (name == LastModifiedByPropertyDescriptor.Name) {
                    return LastModifiedByPropertyDescriptor;
                } else if (name == LastModifiedDatePropertyDescriptor.Name) {
                    return LastModifiedDatePropertyDescriptor;
                } else if (name == LastMergedByPropertyDescriptor.Name) {
                    return LastMergedByPropertyDescriptor;
                } else if (name == LastMergedDatePropertyDescriptor.Name) {
                    return LastMergedDatePropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Base rules run first, then the description length limit and the validation of the
            /// default value expression; every finding is reported through addMessage.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
                base.ValidateProperties(addMessage);
                // A description longer than 2000 characters produces a verification message; the
                // value is not cut.
                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
                DefaultValuePropertyDescriptor.Validate(this, addMessage);
            }

            #region Child Metadata

            /// <value>
            ///   The metadata
            /// </value>
            public ISSSequence<AbstractMetadata> Metadata {
                get {
                    return _metadata;
                }
                // Private: children change only through the IParent members and loading. The
                // reference comparison avoids an undo record when the same sequence is assigned
                // again.
                private set {
                    if (_metadata != value) {
                        Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }
            #endregion
            /// <summary>
            /// Reorders the local Metadata children to follow the matched foreign variable after
            /// the base sequences are merged.
            /// </summary>
            internal override void MergeSequencesOrder() {
                base.MergeSequencesOrder();
                // The matched foreign object is cast directly, so a match to any other type throws
                // InvalidCastException here.
                AbstractGlobalVariable matchVariable = (AbstractGlobalVariable)Match.ForeignObject;
                // The reorder is skipped when the match excludes the Metadata collection. When
                // MergeOrderWith reports that the order changed, a ChildMoved update is raised.
                if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(matchVariable.Metadata)) {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }

            /// <summary>
            /// Metadata accepts only metadata kinds, and the DefaultValue slot only expression
            /// kinds; either kind must also be allowed in this object. Other indexes go to the
            /// base.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
                if (collectionIndex == CollectionIndex.Metadata) {
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                } else if (collectionIndex == DefaultValuePropertyDescriptor.CollectionIndex) {
                    return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                } else {
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            /// <summary>
            /// DefaultValue is not stored as a collection, so the single expression is wrapped as a
            /// sequence for callers that walk children by index. The Metadata sequence itself is
            /// returned, not a copy.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
                if (collectionIndex == CollectionIndex.Metadata) {
                    return _metadata!;
                } else if (collectionIndex == DefaultValuePropertyDescriptor.CollectionIndex) {
                    return DefaultValue.ToSSSequence();
                } else {
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            /// <summary>
            /// Runs during loading before children are read. The assertion depends on the feature
            /// flag: with it off the current sequence must be read-only, and with it on it may also
            /// be writable when the index can hold system objects.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
                if (collectionIndex == CollectionIndex.Metadata) {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                        _metadata.IsReadOnly.MustBeTrue();
                    }
                    else {
                        (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }
                    // With no existing children a sequence sized for the incoming count is
                    // created. Otherwise only system-structure children may already exist; they
                    // are copied first into a larger sequence. Example: capacity 3 with 2 system
                    // children gives capacity 5, holding the 2 system children first and room for
                    // the 3 loaded ones.
                    if (_metadata.IsEmpty()) {
                        _metadata = ServiceStudio.Model.Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    } else {
                        _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSSequence<AbstractMetadata> currentChildren = _metadata;
                        _metadata = ServiceStudio.Model.Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + currentChildren.Count);
                        _metadata.AddAll(currentChildren);
                    }
                } else {
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                }
            }

            // Only returns true if the child collection exists for this object and is empty.
            // Returns false otherwise (i.e. the object doesn't have the child collection or the child collection is non-empty)
            // Calls to this function should consider this semantic carefully.
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
                // For DefaultValue, "empty" means no expression is set; the base answers for
                // collections this class does not own.
                if (collectionIndex == CollectionIndex.Metadata) {
                    return Metadata.IsEmpty();
                } else if (collectionIndex == DefaultValuePropertyDescriptor.CollectionIndex) {
                    return DefaultValue == null;
                } else {
                    return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            #region Interface IParent<AbstractMetadata>

            /// <summary>
            /// The sequence is initialised and the child added inside
            /// DoModelChangeAffectingScopeCaches, so scope caches are handled around the change.
            /// AndCheckResult checks the result of the add. Notifications are raised only after the
            /// child is in the collection.
            /// </summary>
            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, Boolean isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    this.Metadata = Collections.Initialize(this.Metadata, this, MetadataCollectionMetadata);
                    this.Metadata.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <summary>
            /// The index is taken before removal, because afterwards the child can no longer be
            /// found; it is checked by AndCheckResult and passed to OnAfterChildRemoved. The
            /// collection notification is raised before the after-removal hook.
            /// </summary>
            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
                int indexInParent = Metadata.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => Metadata.RemoveAt(indexInParent));
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// A change inside a metadata child is reported as a ChildUpdated change of the whole
            /// Metadata collection, passing on the original change and its owner.
            /// </summary>
            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every metadata child lives in the single Metadata collection, so the child argument
            /// is not inspected.
            /// </summary>
            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
                return MetadataCollectionMetadata;
            }

            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
                return Metadata;
            }
            /// <summary>
            /// Any metadata kind maps to the Metadata collection; other kinds are resolved by the
            /// base.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
                if (kind is AbstractMetadataKind) {
                    return MetadataCollectionMetadata;
                } else {
                    return base.GetChildCollectionMetadataForKind(kind);
                }
            }
            #endregion

            #region Expressions

            /// <summary>
            ///   The new value for this property. May be <c>null</c>.
            /// </summary>
            public AbstractExpression DefaultValue {
                // Read-only from outside; it changes through SetDefaultValue(string) or the
                // Add/RemoveExpression overrides.
                get { return _defaultValue; }
            }

            /// <summary>
            /// Hands the expression text for the DefaultValue property to
            /// AbstractExpression.SetExpression.
            /// </summary>
            public void SetDefaultValue(string value) {
                AbstractExpression.SetExpression(this, DefaultValuePropertyDescriptor, value);
            }

            /// <summary>
            /// Yields only the DefaultValue collection and does not add base.Expressions, so this
            /// is the single expression slot listed for a global variable.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<CollectionMetadata> Expressions {
                get {
                    yield return DefaultValueCollectionMetadata;
                }
            }
            public override AbstractExpression GetExpression(CollectionIndex expressionIndex) {
                if (expressionIndex == DefaultValuePropertyDescriptor.CollectionIndex) {
                    return DefaultValue;
                } else {
                    return base.GetExpression(expressionIndex);
                }
            }

            /// <summary>
            /// The slot holds at most one expression: MustNotBeSet asserts it is empty, so an
            /// existing default value must be removed before another is added. The field is set
            /// first, then OnAfterChildAdded runs.
            /// </summary>
            protected override void AddExpression(AbstractExpression child) {
                if (child.AssociatedProperty.AsPropertyDescriptor == DefaultValuePropertyDescriptor) {
                    DefaultValue.MustNotBeSet();
                    SetDefaultValue(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                } else {
                    base.AddExpression(child);
                }
            }

            /// <summary>
            /// MustBeSet asserts a default value exists before it is cleared; clearing records undo
            /// and notifies like any other change.
            /// </summary>
            protected override void RemoveExpression(AbstractExpression child) {
                if (child.AssociatedProperty.AsPropertyDescriptor == DefaultValuePropertyDescriptor) {
                    DefaultValue.MustBeSet();
                    SetDefaultValue(null, SetReason.PropertyChanged);
                } else {
                    base.RemoveExpression(child);
                }
            }

            /// <summary>
            /// Maps an expression to its collection by the property it belongs to, matching the
            /// index used by GetExpression and TryGetChildCollection.
            /// </summary>
            protected override CollectionMetadata  GetExpressionCollectionId(AbstractExpression child) {
                if (child.AssociatedProperty.AsPropertyDescriptor == DefaultValuePropertyDescriptor) {
                    return DefaultValueCollectionMetadata;
                } else {
                    return base.GetExpressionCollectionId(child);
                }
            }

            /// <summary>
            /// Declaration of the partial hook; the implementation follows, and without one the
            /// call would be dropped.
            /// </summary>
            partial void GetRequiredExpressionTypesOverride(IExpressionPropertyDescriptor exprProperty, ref RequiredTypes result);

            /// <summary>
            /// Narrows the required types of the DefaultValue expression to the variable's own
            /// type.
            /// </summary>
            partial void GetRequiredExpressionTypesOverride(IExpressionPropertyDescriptor exprProperty, ref RequiredTypes result) {
                if (exprProperty.AsPropertyDescriptor == DefaultValuePropertyDescriptor) {
                    result = new RequiredTypes(new AbstractType[] { VariableType });
                }
            }

            /// <summary>
            /// The DefaultValue case starts from RequiredTypes.Any and is then narrowed by the
            /// hook. For a variable of type Integer the result holds only Integer; other properties
            /// keep what the base returns, since the hook changes only the DefaultValue case.
            /// </summary>
            public override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty) {
                RequiredTypes result;
                if (exprProperty.AsPropertyDescriptor == DefaultValuePropertyDescriptor) {
                    result = RequiredTypes.Any;
                } else {
                    result = base.GetRequiredExpressionTypes(exprProperty);
                }
                GetRequiredExpressionTypesOverride(exprProperty, ref result);
                return result;
            }
            #endregion
        }
    }
}
