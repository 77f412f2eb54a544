/*
 * Models a list-of-records widget that owns three expression slots (source record list, line
 * count, start index), scalar settings (name, type, master entity, empty message, line separator)
 * and a sequence of child top-level widgets. Every private setter follows one shape: compare with
 * the current value, take the write lock, record the change through Operations.CreateChangeField
 * while the field still holds the old value, assign, then raise OnPropertyUpdate before releasing
 * the lock. Expressions are stored as plain fields but exposed to the generic tree machinery as
 * one-element collections keyed by their property descriptor's collection index, so AddExpression
 * and RemoveExpression route through the same setters. Child widgets begin in the sequence from
 * Collections.EmptySequence and are replaced by a sequence owned by this widget on the first
 * AddChild or during load.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

namespace ServiceStudio.Model {

    public static partial class SMSWidgets {
        public sealed partial class ListRecords: AbstractTopLevelWidget, ITopLevelSMSWidgetParent, IRecordListCompositeWidget, IParent<AbstractTopLevelWidget> {
            /// <summary>
            /// Expression slot for the source record list; it is reached through
            /// SourceRecordListPropertyDescriptor.CollectionIndex in the collection and expression
            /// lookups below, and null means the slot is empty.
            /// </summary>
            private AbstractExpression _sourceRecordList;
            /// <summary>
            /// Expression slot for the line count; it follows the same storage and null-means-empty
            /// rule as the source record list.
            /// </summary>
            private AbstractExpression _lineCount;
            /// <summary>
            /// Expression slot for the start index; it follows the same storage and
            /// null-means-empty rule as the source record list.
            /// </summary>
            private AbstractExpression _startIndex;
            /// <summary>
            /// Referenced list type; SetType keeps this widget registered as a referer of whichever
            /// type is current.
            /// </summary>
            private ListType _type;
            /// <summary>
            /// Referenced entity; SetMasterEntity keeps this widget registered as a referer of
            /// whichever entity is current.
            /// </summary>
            private AbstractEntity _masterEntity;
            /// <summary>
            /// Begins as the sequence from Collections.EmptySequence; AddChild swaps it through
            /// Initialize and InitializeCollectionDuringLoad swaps it for one created for this
            /// widget.
            /// </summary>
            private ISSSequence<AbstractTopLevelWidget> _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
            private string _name;
            private string _emptyMessage;
            private global::BridaNia.Model.Implementation.Enumerations.SMSListRecordsLineSeparator _lineSeparator;
            /// <summary>
            /// Cache for Properties, filled on the first read and never rebuilt afterwards.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;


            public sealed override AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind => AbstractTopLevelWidgetKind<Kind>.Instance;



            /// <summary>
            /// The value is normalized before it is compared, so a value that differs only in line
            /// breaks or in empty-string form is a no-op and records no change. Only
            /// SetReason.PropertyChanged runs NameClash; other reasons store the normalized value
            /// as given.
            /// </summary>
            private void SetName(string value, SetReason reason) {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (reason == SetReason.PropertyChanged) {
                    value = NameClash(this, value);
                }
                if (_name != value) {
                    EnterWriteLock();
                    try {
                        // The callback gets the old Name and the new value, so it must run before
                        // _name is assigned; the owning eSpace can turn it off through
                        // SkipOnBeforeNameChange.
                        if (!OwnerESpace.SkipOnBeforeNameChange) {
                            CallOnBeforeNameChange(Name, value, reason);
                        }
                        // Called while _name still holds the old value, so whatever the change
                        // record reads through _nameGetter is the value being replaced.
                        Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        OnPropertyUpdate(NamePropertyMetadata);
                    } finally {
                        // Releasing in finally keeps the write lock balanced even when the
                        // callback, the change record or the notification throws.
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Expressions are compared by reference, so assigning an equal but distinct expression
            /// object still counts as a change. The reason argument is not read here.
            /// </summary>
            private void SetSourceRecordList(AbstractExpression value, SetReason reason) {
                if (_sourceRecordList != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _sourceRecordListGetter, _sourceRecordListSetter, SourceRecordListPropertyDescriptor.PropertyCSharpType);
                        _sourceRecordList = value;
                        // SkipPropertyUpdate decides, from the new value, only whether listeners
                        // are notified; the change record and the assignment happen either way.
                        if (!SkipPropertyUpdate(value)) {
                            OnPropertyUpdate(SourceRecordListPropertyMetadata);
                        }
                    } finally {
                        ExitWriteLock();
                    }
                }
            }


            /// <summary>
            /// Type changes notify in two stages: HandleTypeChange runs before the field changes
            /// and sees both the old and the new type, while the listeners it returns are run only
            /// after OnPropertyUpdate.
            /// </summary>
            private void SetType(ListType value, SetReason reason) {
                if (_type != value) {
                    EnterWriteLock();
                    try {
                        // HandleTypeChange runs before CreateChangeField and the assignment, so
                        // _type is still the old type here.
                        var listeners = AbstractType.HandleTypeChange(this, _type, value);
                        var previousValue = _type;

                        Operations.CreateChangeField(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
                        _type = value;
                        // The new type gains this referer before the old one loses it. For a
                        // change from type A to type B, B adds this widget and A drops it; a null
                        // on either side is skipped by ?., so setting from or to null touches only
                        // one type.
                        _type?.AddReferer(this);
                        previousValue?.RemoveReferer(this);
                        OnPropertyUpdate(TypePropertyMetadata);
                        // listeners may be null; when present, each one runs after the update
                        // notification and still inside the write lock.
                        listeners?.Apply(l => l());
                    } finally {
                        ExitWriteLock();
                    }
                }
            }


            /// <summary>
            /// Applies the same normalization as SetName before comparing, but never calls
            /// NameClash.
            /// </summary>
            private void SetEmptyMessage(string value, SetReason reason) {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_emptyMessage != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _emptyMessageGetter, _emptyMessageSetter, EmptyMessagePropertyDescriptor.PropertyCSharpType);
                        _emptyMessage = value;
                        OnPropertyUpdate(EmptyMessagePropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }


            /// <summary>
            /// Enum values compare by value, so setting the current separator again does nothing.
            /// </summary>
            private void SetLineSeparator(global::BridaNia.Model.Implementation.Enumerations.SMSListRecordsLineSeparator value, SetReason reason) {
                if (_lineSeparator != value) {
                    EnterWriteLock();
                    try {
                        // The type arguments are written out explicitly; the call has the same
                        // shape as in the other setters.
                        Operations.CreateChangeField<ListRecords, global::BridaNia.Model.Implementation.Enumerations.SMSListRecordsLineSeparator>(
                            this, _lineSeparatorGetter, _lineSeparatorSetter, LineSeparatorPropertyDescriptor.PropertyCSharpType);
                        _lineSeparator = value;
                        OnPropertyUpdate(LineSeparatorPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }


            /// <summary>
            /// Same flow as SetSourceRecordList, including the SkipPropertyUpdate gate on the
            /// notification.
            /// </summary>
            private void SetLineCount(AbstractExpression value, SetReason reason) {
                if (_lineCount != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _lineCountGetter, _lineCountSetter, LineCountPropertyDescriptor.PropertyCSharpType);
                        _lineCount = value;
                        if (!SkipPropertyUpdate(value)) {
                            OnPropertyUpdate(LineCountPropertyMetadata);
                        }
                    } finally {
                        ExitWriteLock();
                    }
                }
            }


            /// <summary>
            /// Same flow as SetSourceRecordList, including the SkipPropertyUpdate gate on the
            /// notification.
            /// </summary>
            private void SetStartIndex(AbstractExpression value, SetReason reason) {
                if (_startIndex != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _startIndexGetter, _startIndexSetter, StartIndexPropertyDescriptor.PropertyCSharpType);
                        _startIndex = value;
                        if (!SkipPropertyUpdate(value)) {
                            OnPropertyUpdate(StartIndexPropertyMetadata);
                        }
                    } finally {
                        ExitWriteLock();
                    }
                }
            }


            /// <summary>
            /// Same referer bookkeeping as SetType (the new entity is added before the previous one
            /// is removed), but there is no type-change hook and no listener stage.
            /// </summary>
            private void SetMasterEntity(AbstractEntity value, SetReason reason) {
                if (_masterEntity != value) {
                    EnterWriteLock();
                    try {
                        // Captured before the assignment so the entity being replaced can drop
                        // this referer afterwards.
                        var previousValue = _masterEntity;
                        Operations.CreateChangeField(this, _masterEntityGetter, _masterEntitySetter, MasterEntityPropertyDescriptor.PropertyCSharpType);
                        _masterEntity = value;
                        _masterEntity?.AddReferer(this);
                        previousValue?.RemoveReferer(this);
                        OnPropertyUpdate(MasterEntityPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// Read-only to callers; writes go through SetName(string), which always passes
            /// PropertyChanged and so always applies clash resolution.
            /// </summary>
            public sealed override string Name => _name;
            public void SetName(string value) {
                SetName(value, SetReason.PropertyChanged);
            }
            /// <summary>
            /// Assignments through these public setters always use SetReason.PropertyChanged.
            /// </summary>
            public ListType Type {
                get => _type;
                set => SetType(value, SetReason.PropertyChanged);
            }
            public string EmptyMessage {
                get => _emptyMessage;
                set => SetEmptyMessage(value, SetReason.PropertyChanged);
            }
            public global::BridaNia.Model.Implementation.Enumerations.SMSListRecordsLineSeparator LineSeparator {
                get => _lineSeparator;
                set => SetLineSeparator(value, SetReason.PropertyChanged);
            }
            public AbstractEntity MasterEntity {
                get => _masterEntity;
                set => SetMasterEntity(value, SetReason.PropertyChanged);
            }
            /// <summary>
            /// Double dispatch: the visitor receives the concrete ListRecords, not the base widget
            /// type.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) => visitor.Visit(this);
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(
                RecursiveVisitor visitor) => visitor.OnEnter(this);
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(
                RecursiveVisitor visitor) => visitor.OnExit(this);
            /// <summary>
            /// The base descriptors come first, followed by this widget's eight. ToArray
            /// materializes the Concat once, so later reads return the same array instead of
            /// enumerating base.Properties again.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties {
                get {
                    return properties ??= base.Properties.Concat(new PropertyDescriptor[] {
                        NamePropertyDescriptor,
                        SourceRecordListPropertyDescriptor,
                        TypePropertyDescriptor,
                        EmptyMessagePropertyDescriptor,
                        LineSeparatorPropertyDescriptor,
                        LineCountPropertyDescriptor,
                        StartIndexPropertyDescriptor,
                        MasterEntityPropertyDescriptor,
                    }).ToArray();
                }
            }

            /// <summary>
            /// Checks this widget's eight descriptors by exact string equality and otherwise defers
            /// to the base, so for a name both define, this widget's descriptor is returned.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name) {
                if (name == NamePropertyDescriptor.Name) {
                    return NamePropertyDescriptor;
                }
                if (name == SourceRecordListPropertyDescriptor.Name) {
                    return SourceRecordListPropertyDescriptor;
                }
                if (name == TypePropertyDescriptor.Name) {
                    return TypePropertyDescriptor;
                }
                if (name == EmptyMessagePropertyDescriptor.Name) {
                    return EmptyMessagePropertyDescriptor;
                }
                if (name == LineSeparatorPropertyDescriptor.Name) {
                    return LineSeparatorPropertyDescriptor;
                }
                if (name == LineCountPropertyDescriptor.Name) {
                    return LineCountPropertyDescriptor;
                }
                if (name == StartIndexPropertyDescriptor.Name) {
                    return StartIndexPropertyDescriptor;
                }
                if (name == MasterEntityPropertyDescriptor.Name) {
                    return MasterEntityPropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Beyond the base checks, only the three expression-backed properties are validated,
            /// and each adds its messages through the same callback.
            /// </summary>
            protected override void ValidateProperties(System.Action<VerifyMessage> addMessage) {
                base.ValidateProperties(addMessage);
                SourceRecordListPropertyDescriptor.Validate(this, addMessage);
                LineCountPropertyDescriptor.Validate(this, addMessage);
                StartIndexPropertyDescriptor.Validate(this, addMessage);
            }
            /// <summary>
            /// Maps a requested type to the collections that may hold objects of that type at any
            /// depth. IIntermediateObject yields both the base metadata collection and
            /// ChildWidgets; each other listed type yields only ChildWidgets; for any other type,
            /// CheckIfTypeIsInTypesForESpaceElementSelector is called and nothing is yielded.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata>
                    GetCollectionsThatMayHaveChildrenOfType<Type>() {
                if (typeof(Type) == typeof(AbstractWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) { yield return AbstractNonReferenceWidget.MetadataCollectionMetadata; yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            /// <summary>
            /// The direct-children variant of the method above. It leaves out ICompositeWidget,
            /// IRecordCompositeWidget and IRecordListCompositeWidget, and for IIntermediateObject
            /// it yields only the metadata collection, not ChildWidgets.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata>
                    GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                if (typeof(Type) == typeof(AbstractWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) { yield return AbstractNonReferenceWidget.MetadataCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// The setter is private; AddChild is its caller here. It records the change before
            /// replacing the sequence, and does nothing when the same instance is assigned.
            /// </summary>
            public ISSSequence<AbstractTopLevelWidget> ChildWidgets {
                get => _childWidgets;
                private set {
                    if (_childWidgets != value) {
                        Operations.CreateChangeField(this, _childWidgetsGetter, _childWidgetsSetter);
                        _childWidgets = value;
                    }
                }
            }

            /// <summary>
            /// After the base merge, the order of ChildWidgets is merged with the matched foreign
            /// ListRecords unless the match skips that collection. A ChildMoved update is raised
            /// only when MergeOrderWith reports that something moved. The cast expects
            /// Match.ForeignObject to be a ListRecords.
            /// </summary>
            internal override void MergeSequencesOrder() {
                base.MergeSequencesOrder();
                ListRecords match = (ListRecords) Match.ForeignObject;
                if (!Match.SkipProperty(CollectionIndex.ChildWidgets) && ChildWidgets != null && ChildWidgets.MergeOrderWith(
                        match.ChildWidgets)) {
                    OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved, null, null);
                }
            }

            /// <summary>
            /// Yields six collections: the text resources, the child widgets, the base metadata
            /// collection and the three single-expression slots.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return TextResourcesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return SourceRecordListCollectionMetadata;
                    yield return LineCountCollectionMetadata;
                    yield return StartIndexCollectionMetadata;
                }
            }

            /// <summary>
            /// The child-widget collection accepts only top-level widget kinds, and each expression
            /// slot accepts only expression kinds; in both cases childKind.IsAllowedIn(this) must
            /// also agree. Other indexes go to the base.
            /// </summary>
            public override bool AcceptsKindInCollection(
                    CollectionIndex collectionIndex, AbstractObjectKind childKind) {
                if (collectionIndex == CollectionIndex.ChildWidgets) {
                    return childKind is AbstractTopLevelWidgetKind && childKind.IsAllowedIn(this);
                }
                if (collectionIndex == SourceRecordListPropertyDescriptor.CollectionIndex) {
                    return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                }
                if (collectionIndex == LineCountPropertyDescriptor.CollectionIndex) {
                    return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                }
                if (collectionIndex == StartIndexPropertyDescriptor.CollectionIndex) {
                    return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                }
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// Expression slots are returned as sequences built by ToSSSequence from the current
            /// field values; skipUnloadedObjects is passed only to the base lookup.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(
                    CollectionIndex collectionIndex, bool skipUnloadedObjects) {
                if (collectionIndex == CollectionIndex.ChildWidgets) {
                    return _childWidgets;
                }
                if (collectionIndex == SourceRecordListPropertyDescriptor.CollectionIndex) {
                    return SourceRecordList.ToSSSequence();
                }
                if (collectionIndex == LineCountPropertyDescriptor.CollectionIndex) {
                    return LineCount.ToSSSequence();
                }
                if (collectionIndex == StartIndexPropertyDescriptor.CollectionIndex) {
                    return StartIndex.ToSSSequence();
                }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// When the current child sequence is empty, a new one is created with the requested
            /// capacity. Otherwise the existing entries are asserted to come from the system
            /// structure and are copied into a larger new sequence ahead of anything loaded later;
            /// for example, capacity 5 with 2 existing children gives capacity 7, and those 2 come
            /// first.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
                if (collectionIndex == CollectionIndex.ChildWidgets) {
                    // The debug assertion depends on the feature flag: with the flag off the
                    // current sequence must be read-only, and with it on it may instead be
                    // writable when ChildWidgets may contain system objects.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                        DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly);
                    } else {
                        DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }
                    if (_childWidgets.IsEmpty()) {
                        _childWidgets = Collections.CreateSSSequence<SMSWidgets.AbstractTopLevelWidget>(
                            this, ChildWidgetsCollectionMetadata, capacity);
                    } else {
                        DebugExtensions.MustBeTrue(_childWidgets.All(x => x.FromSystemStructure));
                        var recoveryChildren = _childWidgets;
                        _childWidgets = Collections.CreateSSSequence<SMSWidgets.AbstractTopLevelWidget>(
                            this, ChildWidgetsCollectionMetadata, capacity + recoveryChildren.Count);
                        _childWidgets.AddAll(recoveryChildren);
                    }
                } else {
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                }
            }


            /// <summary>
            /// An expression slot counts as empty when its field is null; child widgets use the
            /// sequence's own emptiness check.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
                if (collectionIndex == CollectionIndex.ChildWidgets) {
                    return ChildWidgets.IsEmpty();
                }
                if (collectionIndex == SourceRecordListPropertyDescriptor.CollectionIndex) {
                    return SourceRecordList == null;
                }
                if (collectionIndex == LineCountPropertyDescriptor.CollectionIndex) {
                    return LineCount == null;
                }
                if (collectionIndex == StartIndexPropertyDescriptor.CollectionIndex) {
                    return StartIndex == null;
                }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }


            /// <summary>
            /// Initialize is called before Add so the first child goes into a sequence created for
            /// this widget, and AndCheckResult checks the result of Add. Both run inside
            /// DoModelChangeAffectingScopeCaches, with isLazyLoading passed through, and the
            /// notifications follow once that block returns.
            /// </summary>
            void IParent<AbstractTopLevelWidget>.AddChild(
                    AbstractTopLevelWidget child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    ChildWidgets = ChildWidgets.Initialize(this, ChildWidgetsCollectionMetadata);
                    ChildWidgets.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated, null, null);
            }

            /// <summary>
            /// The index is looked up and checked before anything is removed, because
            /// OnAfterChildRemoved needs the child's former position. Here the collection update is
            /// raised before the after-removed hook, the reverse of AddChild's order.
            /// </summary>
            void IParent<AbstractTopLevelWidget>.RemoveChild(AbstractTopLevelWidget child) {
                var indexInParent = ChildWidgets.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                    ChildWidgets.RemoveAt(indexInParent);
                });
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted, null, null);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Passes a child's change upward as a ChildUpdated event on ChildWidgets, keeping the
            /// original metadata, owner and ignoreChangeTracking, and then calls the after-updated
            /// hook.
            /// </summary>
            void IParent<AbstractTopLevelWidget>.OnChildUpdate(
                    AbstractTopLevelWidget child, Metadata originalChangeMetadata,
                    AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(
                    ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata,
                    originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every top-level widget child belongs to ChildWidgets; the child argument is not
            /// examined.
            /// </summary>
            CollectionMetadata IParent<AbstractTopLevelWidget>.GetChildCollectionMetadata(
                    AbstractTopLevelWidget child) => ChildWidgetsCollectionMetadata;

            ISSCollection<AbstractTopLevelWidget> IParent<AbstractTopLevelWidget>.GetChildCollection(
                    AbstractTopLevelWidget child) => ChildWidgets;
            /// <summary>
            /// Any top-level widget kind maps to ChildWidgets; other kinds are resolved by the
            /// base.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(
                    AbstractObjectKind kind) => kind is AbstractTopLevelWidgetKind
                ? ChildWidgetsCollectionMetadata
                : base.GetChildCollectionMetadataForKind(kind);


            /// <summary>
            /// The string setter parses through AbstractExpression.SetExpression with this slot's
            /// descriptor, whereas the private two-argument overload stores an expression object
            /// that already exists.
            /// </summary>
            public AbstractExpression SourceRecordList => _sourceRecordList;
            public void SetSourceRecordList(string value) {
                AbstractExpression.SetExpression(this, SourceRecordListPropertyDescriptor, value);
            }
            public AbstractExpression LineCount => _lineCount;
            public void SetLineCount(string value) {
                AbstractExpression.SetExpression(this, LineCountPropertyDescriptor, value);
            }
            public AbstractExpression StartIndex => _startIndex;
            public void SetStartIndex(string value) {
                AbstractExpression.SetExpression(this, StartIndexPropertyDescriptor, value);
            }

            /// <summary>
            /// Yields the same three expression slots, in the same order, that close
            /// ChildCollections.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> Expressions {
                get {
                    yield return SourceRecordListCollectionMetadata;
                    yield return LineCountCollectionMetadata;
                    yield return StartIndexCollectionMetadata;
                }
            }
            /// <summary>
            /// Returns the expression stored for a slot, which may be null; unknown indexes go to
            /// the base.
            /// </summary>
            public sealed override AbstractExpression GetExpression(
                    CollectionIndex expressionIndex) {
                if (expressionIndex == SourceRecordListPropertyDescriptor.CollectionIndex) {
                    return SourceRecordList;
                }
                if (expressionIndex == LineCountPropertyDescriptor.CollectionIndex) {
                    return LineCount;
                }
                if (expressionIndex == StartIndexPropertyDescriptor.CollectionIndex) {
                    return StartIndex;
                }
                return base.GetExpression(expressionIndex);
            }
            /// <summary>
            /// Chooses the slot from the descriptor attached to the child expression. MustNotBeSet
            /// requires that slot to be empty first, and the after-added hook runs only once the
            /// setter has stored and announced the expression. Unmatched descriptors go to the
            /// base.
            /// </summary>
            protected sealed override void AddExpression(AbstractExpression child) {
                var property = child.AssociatedProperty.AsPropertyDescriptor;
                if (property == SourceRecordListPropertyDescriptor) {
                    SourceRecordList.MustNotBeSet();
                    SetSourceRecordList(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                if (property == LineCountPropertyDescriptor) {
                    LineCount.MustNotBeSet();
                    SetLineCount(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                if (property == StartIndexPropertyDescriptor) {
                    StartIndex.MustNotBeSet();
                    SetStartIndex(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                base.AddExpression(child);
            }
            /// <summary>
            /// Mirror of AddExpression: MustBeSet requires the slot to be filled, and the slot is
            /// then cleared through the same setter, so the change is recorded and the notification
            /// stays under the SkipPropertyUpdate gate.
            /// </summary>
            protected sealed override void RemoveExpression(AbstractExpression child) {
                var property = child.AssociatedProperty.AsPropertyDescriptor;
                if (property == SourceRecordListPropertyDescriptor) {
                    SourceRecordList.MustBeSet();
                    SetSourceRecordList((AbstractExpression) null, SetReason.PropertyChanged);
                    return;
                }
                if (property == LineCountPropertyDescriptor) {
                    LineCount.MustBeSet();
                    SetLineCount((AbstractExpression) null, SetReason.PropertyChanged);
                    return;
                }
                if (property == StartIndexPropertyDescriptor) {
                    StartIndex.MustBeSet();
                    SetStartIndex((AbstractExpression) null, SetReason.PropertyChanged);
                    return;
                }
                base.RemoveExpression(child);
            }
            /// <summary>
            /// Resolves a child expression to its slot's collection metadata through the same
            /// descriptor comparison that AddExpression and RemoveExpression use.
            /// </summary>
            protected sealed override CollectionMetadata GetExpressionCollectionId(
                    AbstractExpression child) {
                var property = child.AssociatedProperty.AsPropertyDescriptor;
                if (property == SourceRecordListPropertyDescriptor) {
                    return SourceRecordListCollectionMetadata;
                }
                if (property == LineCountPropertyDescriptor) {
                    return LineCountCollectionMetadata;
                }
                if (property == StartIndexPropertyDescriptor) {
                    return StartIndexCollectionMetadata;
                }
                return base.GetExpressionCollectionId(child);
            }
        }
    }
}
