/*
 * Models a generic input parameter that owns a test value expression, an unordered collection of
 * test attribute values and an ordered sequence of metadata children. Each collection field starts
 * as a shared empty placeholder and is replaced by a collection owned by this object, either on
 * the first AddChild through Initialize or when loading calls InitializeCollectionDuringLoad.
 * Field swaps go through private setters that record an undo operation using the static getter and
 * setter delegates. Additions and removals run inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches and only then raise child and collection
 * notifications. Generic model code reaches each collection by CollectionIndex, and any index not
 * handled here falls through to the base class.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using C5;

using BridaNia.Internal.Db;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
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
using ServiceStudio.Serialization;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model {

    public static partial class Variables {

        #region Generic Variables

        #region Input Parameters

        public sealed partial class GenericInputParameter : AbstractGenericInputParameter, IParent<AbstractMetadata>, IParent<TestAttributeValue> {
            /// <summary>
            /// Backing field for TestValue. It is null while no test value is set, and
            /// ChildCollectionIsEmpty treats null as an empty test value slot. AddExpression and
            /// RemoveExpression change it only through SetTestValue.
            /// </summary>
            private AbstractExpression _testValue;
            /// <summary>
            /// Starts as the shared empty collection. While the
            /// CollectionsContainingSystemObjectAreNotReadOnly feature is off,
            /// InitializeCollectionDuringLoad asserts this placeholder is read-only, so children
            /// are never added to it directly.
            /// </summary>
            private ISSCollection<TestAttributeValue> _testAttributeValues = Collections.EmptyCollection<TestAttributeValue>();
            /// <summary>
            /// Same placeholder pattern as the test attribute values, but this is a sequence, so
            /// positions matter for merging and for the index reported on removal.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

            #region Base Overrides

            [DebuggerNonUserCode]
            public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                // The method is an iterator, so neither the type checks nor the call below run
                // until the result is enumerated. For IIntermediateObject both child collections
                // are reported, while for IObjectWithMetadata only the test attribute values
                // collection is.
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return TestAttributeValuesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithMetadata)) {
                    yield return TestAttributeValuesCollectionMetadata;
                }
                else {
                    // Any other type yields an empty sequence. The type is handed to
                    // CheckIfTypeIsInTypesForESpaceElementSelector before enumeration ends.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <inheritdoc cref="IUserVisibleReferenceableElement.GetCollectionsThatMayHaveChildrenOfTypeDirectly"/>
            [DebuggerNonUserCode]
            public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                // Gives the same answers as GetCollectionsThatMayHaveChildrenOfType, because both
                // collections hold their children directly and there is no nesting to add here. A
                // maintainer who adds a collection must update both methods.
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return TestAttributeValuesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata)) {
                    yield return TestAttributeValuesCollectionMetadata;
                }
                else {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            #endregion

            #region Child Collections

            /// <summary>
            /// Public read, private write. AddChild replaces the placeholder through this setter so
            /// that the swap can be undone.
            /// </summary>
            public ISSCollection<TestAttributeValue> TestAttributeValues {
                get { return _testAttributeValues; }
                private set {
                    // Reference comparison: when Initialize returns the collection that is already
                    // stored, no undo entry is created.
                    if (_testAttributeValues != value) {
                        // Recorded before the assignment, while the getter delegate still returns
                        // the old collection.
                        Undo.Operations.CreateChangeField(this, _testAttributeValuesGetter, _testAttributeValuesSetter);
                        _testAttributeValues = value;
                    }
                }
            }
            /// <summary>
            /// Mirrors TestAttributeValues for the ordered metadata sequence, with its own getter
            /// and setter delegates for undo.
            /// </summary>
            public ISSSequence<AbstractMetadata> Metadata {
                get { return _metadata; }
                private set {
                    if (_metadata != value) {
                        Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }

            #region Ordering

            /// <summary>
            /// During a merge, reorders the metadata sequence to follow the matched foreign object.
            /// The cast assumes the match pairs this object with another GenericInputParameter.
            /// </summary>
            internal override void MergeSequencesOrder() {
                base.MergeSequencesOrder();
                var input = (GenericInputParameter)Match.ForeignObject;
                // The notification is raised only when the merge does not skip the Metadata
                // property and MergeOrderWith returns true. A merge that changes nothing therefore
                // raises no ChildMoved update.
                if (!Match.SkipProperty(CollectionIndex.Metadata) &&
                    Metadata != null && Metadata.MergeOrderWith(input.Metadata)) {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
            #endregion

            #region AbstractObject

            /// <summary>
            /// Lists every child collection this object exposes: the two collections declared here,
            /// the test value slot, and the text resources and default value slots from the base
            /// types.
            /// </summary>
            public override sealed IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return TextResourcesCollectionMetadata;
                    yield return TestAttributeValuesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return TestValueCollectionMetadata;
                    yield return AbstractScopedVariableWithDefaultValue.DefaultValueCollectionMetadata;
                }
            }

            /// <summary>
            /// Decides which child kinds may be placed in each collection. Test attribute values
            /// live under CollectionIndex.GenericInputValues, not under an index named after them.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
                switch (collectionIndex) {
                    case CollectionIndex.GenericInputValues: {
                            // The kind must be the TestAttributeValue singleton kind itself,
                            // compared by reference, and it must also allow this parent.
                            return childKind == AbstractExternalAttributeValueKind<TestAttributeValue.Kind>.Instance && childKind.IsAllowedIn(this);
                        }
                    case CollectionIndex.Metadata: {
                            return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                        }

                    default: {
                            // The test value index is read from a static descriptor field rather
                            // than a constant, so C# cannot use it as a case label. It is
                            // therefore tested inside default, before deferring to the base class.
                            if (collectionIndex == TestValuePropertyDescriptor.CollectionIndex) {
                                return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                            } else {
                                return base.AcceptsKindInCollection(collectionIndex, childKind);
                            }
                        }
                }
            }

            /// <summary>
            /// Returns the raw fields rather than the properties, so a placeholder that has not
            /// been initialized is returned as is. skipUnloadedObjects only matters to the base
            /// implementation.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
                switch (collectionIndex) {
                    case CollectionIndex.GenericInputValues: {
                            return _testAttributeValues;
                        }
                    case CollectionIndex.Metadata: {
                            return _metadata;
                        }
                    default: {
                            if (collectionIndex == TestValuePropertyDescriptor.CollectionIndex) {
                                // The single test value expression is wrapped in a sequence so
                                // callers can walk it like the other child collections.
                                return Collections.ToSSSequence(TestValue);
                            }
                            else {
                                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                            }
                        }
                }
            }

            /// <summary>
            /// Called by the loader before the children of a collection are added. It replaces the
            /// placeholder with an owned collection sized for the expected children.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
                switch (collectionIndex) {
                    case CollectionIndex.GenericInputValues: {
                            // While the feature flag is off, the field must still be the read-only
                            // placeholder. While it is on, it may also be a writable collection,
                            // but only for an index that may contain system objects.
                            if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                                DebugExtensions.MustBeTrue(_testAttributeValues.IsReadOnly);
                            } else {
                                DebugExtensions.MustBeTrue(_testAttributeValues.IsReadOnly || collectionIndex.MayContainSystemObjects());
                            }

                            // Empty case: a fresh owned collection is created with exactly the
                            // capacity the loader asked for.
                            if (_testAttributeValues.IsEmpty()) {
                                _testAttributeValues = Collections.CreateSSCollection<TestAttributeValue>(this, TestAttributeValuesCollectionMetadata, capacity);
                            } else {
                                // Only system-structure children may already be present at this
                                // point. They are carried over so that loading does not drop them.
                                // For example, 2 system children and a capacity of 5 give a new
                                // collection of capacity 7 holding those 2, and the loaded
                                // children are added after them.
                                DebugExtensions.MustBeTrue(_testAttributeValues.All(x => x.FromSystemStructure));

                                var content = _testAttributeValues;
                                _testAttributeValues = Collections.CreateSSCollection<TestAttributeValue>(this, TestAttributeValuesCollectionMetadata, capacity + content.Count);
                                _testAttributeValues.AddAll(content);
                            }
                            break;
                        }
                    case CollectionIndex.Metadata: {
                            // Same assertions and carry-over as the test attribute values case,
                            // applied to the metadata sequence, so any system metadata keeps its
                            // place at the front.
                            if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                                DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                            } else {
                                DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                            }

                            if (_metadata.IsEmpty()) {
                                _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                            } else {
                                DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));

                                var content = _metadata;
                                _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + content.Count);
                                _metadata.AddAll(content);
                            }
                            break;
                        }

                    default: {
                            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                            break;
                        }
                }
            }

            /// <summary>
            /// Reads through the properties, so a placeholder counts as empty. The test value slot
            /// is empty exactly when TestValue is null.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
                switch (collectionIndex) {
                    case CollectionIndex.GenericInputValues: {
                            return TestAttributeValues.IsEmpty();
                        }

                    case CollectionIndex.Metadata: {
                            return Metadata.IsEmpty();
                        }
                    default: {
                            if (collectionIndex == TestValuePropertyDescriptor.CollectionIndex) {
                                return TestValue == null;
                            } else {
                                return base.ChildCollectionIsEmpty(collectionIndex);
                            }
                        }
                }
            }
            #endregion

            #endregion
            #region TestAttributeValues

            /// <summary>
            /// The whole change runs inside DoModelChangeAffectingScopeCaches, with isLazyLoading
            /// passed through. Initialize lets the first added child replace the placeholder
            /// through the undo-recording setter before Add runs. AndCheckResult checks the result
            /// of Add.
            /// </summary>
            void IParent<TestAttributeValue>.AddChild(TestAttributeValue child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    TestAttributeValues = TestAttributeValues.Initialize(this, TestAttributeValuesCollectionMetadata);
                    TestAttributeValues.Add(child).AndCheckResult();
                });

                // Notifications are raised only after the wrapped change has finished: first the
                // per-child hook, then the ChildCreated collection update.
                OnAfterChildAdded(child);
                OnCollectionUpdate(TestAttributeValuesCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <summary>
            /// No position is looked up for the unordered test attribute values, so the index stays
            /// -1 and -1 is what OnAfterChildRemoved receives.
            /// </summary>
            void IParent<TestAttributeValue>.RemoveChild(TestAttributeValue child) {
                var indexInParent = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () => {
                    // AndCheckResult checks the result of Remove, so removing a child that is not
                    // in the collection fails that check.
                    TestAttributeValues.Remove(child).AndCheckResult();
                });
                OnCollectionUpdate(TestAttributeValuesCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Forwards the change metadata and the ignoreChangeTracking flag to the collection
            /// update, then runs the per-child hook.
            /// </summary>
            void IParent<TestAttributeValue>.OnChildUpdate(TestAttributeValue child,
                Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(TestAttributeValuesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// The child argument is ignored because every test attribute value belongs to the same
            /// single collection.
            /// </summary>
            CollectionMetadata IParent<TestAttributeValue>.GetChildCollectionMetadata(TestAttributeValue child) {
                return TestAttributeValuesCollectionMetadata;
            }

            /// <summary>
            /// Returns the property, which is the placeholder until the first child is added.
            /// </summary>
            ISSCollection<TestAttributeValue> IParent<TestAttributeValue>.GetChildCollection(TestAttributeValue child) {
                return TestAttributeValues;
            }
            #endregion

            #region Metadata

            /// <summary>
            /// Same flow as adding a test attribute value: initialize, then add inside the
            /// scope-cache wrapper, then notify.
            /// </summary>
            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                    Metadata.Add(child).AndCheckResult();
                });

                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
                // The index is taken and checked before removal, so the child must be present. The
                // same index is reported afterwards as its former position; for example, removing
                // the second of three metadata entries reports 1.
                var indexInParent = Metadata.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () => {
                    // RemoveAt uses the index found above instead of searching for the child a
                    // second time.
                    Metadata.RemoveAt(indexInParent);
                });
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child,
                Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
                return MetadataCollectionMetadata;
            }

            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
                return Metadata;
            }
            #endregion

            #region Common

            #region AbstractObject

            /// <summary>
            /// Maps a child kind to the collection that stores it. Expression kinds and any other
            /// kind fall through to the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
                if (kind == AbstractExternalAttributeValueKind<TestAttributeValue.Kind>.Instance) {
                    return TestAttributeValuesCollectionMetadata;
                }
                else if (kind is AbstractMetadataKind) {
                    return MetadataCollectionMetadata;
                }
                else {
                    return base.GetChildCollectionMetadataForKind(kind);
                }
            }
            #endregion

            #endregion

            #region Properties

            public AbstractExpression TestValue {
                get {
                    // Queries the runtime user state for the TestValue property before returning
                    // the field. The call's result is not used.
                    Runtime.Instance.GetUserState(this, TestValuePropertyMetadata.Name);
                    return _testValue;
                }
            }
            /// <summary>
            /// Sets the test value from text by passing it, together with the test value
            /// descriptor, to AbstractExpression.SetExpression.
            /// </summary>
            public void SetTestValue(string value) {
                AbstractExpression.SetExpression(this, TestValuePropertyDescriptor, value);
            }

            /// <summary>
            /// The two expression slots this object carries: the test value and the inherited
            /// default value.
            /// </summary>
            public override sealed IEnumerable<CollectionMetadata> Expressions {
                get {
                    yield return TestValueCollectionMetadata;
                    yield return AbstractScopedVariableWithDefaultValue.DefaultValueCollectionMetadata;
                }
            }

            /// <summary>
            /// Returns the test value for its own collection index and lets the base class resolve
            /// the default value and any other slot.
            /// </summary>
            public override sealed AbstractExpression GetExpression(CollectionIndex expressionIndex) {
                if (expressionIndex == TestValuePropertyDescriptor.CollectionIndex) {
                    return TestValue;
                } else {
                    return base.GetExpression(expressionIndex);
                }
            }

            /// <summary>
            /// Adding a test value expression requires the slot to be empty (MustNotBeSet) and
            /// stores it with SetReason.PropertyChanged. Other expressions go to the base class.
            /// </summary>
            protected override sealed void AddExpression(AbstractExpression child) {
                if(child.AssociatedProperty.AsPropertyDescriptor == TestValuePropertyDescriptor) {
                    TestValue.MustNotBeSet();
                    SetTestValue(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                } else {
                    base.AddExpression(child);
                }
            }

            protected override sealed void RemoveExpression(AbstractExpression child) {
                if(child.AssociatedProperty.AsPropertyDescriptor == TestValuePropertyDescriptor) {
                    // Removing requires a test value to be present. The null is cast so that the
                    // compiler picks the expression overload of SetTestValue instead of the one
                    // that takes a string.
                    TestValue.MustBeSet();
                    SetTestValue((AbstractExpression)null, SetReason.PropertyChanged);
                } else {
                    base.RemoveExpression(child);
                }
            }

            /// <summary>
            /// Tells expression handling which collection a child expression belongs to, based on
            /// its associated property descriptor.
            /// </summary>
            protected override sealed CollectionMetadata GetExpressionCollectionId(AbstractExpression child) {
                return child.AssociatedProperty.AsPropertyDescriptor == TestValuePropertyDescriptor ? TestValueCollectionMetadata : base.GetExpressionCollectionId(child);
            }

            public override sealed RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty) {
                // A test value expression must match this parameter's own Type. Other expression
                // properties get their types from the base class.
                return (exprProperty.AsPropertyDescriptor == TestValuePropertyDescriptor) ? new RequiredTypes(Type) : base.GetRequiredExpressionTypes(exprProperty);
            }
            #endregion

            #region Serialization

            #region PropertyMetadata

            /// <summary>
            /// Serialization metadata for the test value and the audit fields. The constructor
            /// takes many positional booleans, so any edit must keep their order. TestValue is the
            /// only one given an empty second argument.
            /// </summary>
            public static readonly PropertyMetadata TestValuePropertyMetadata = new PropertyMetadata("TestValue", "", false, string.Empty, true, false, false, false, true, false, true, false, true, false, true, false, false, true, null);
            public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            #endregion

            #region Properties backing field getters/setters

            /// <summary>
            /// Static delegates that let undo operations read and write the private fields of any
            /// instance without reflection. TestAttributeValues and Metadata pass these pairs to
            /// CreateChangeField.
            /// </summary>
            static readonly Func<GenericInputParameter, ISSCollection<TestAttributeValue>> _testAttributeValuesGetter = obj => obj._testAttributeValues;
            static readonly Action<GenericInputParameter, ISSCollection<TestAttributeValue>> _testAttributeValuesSetter = (obj, val) => obj._testAttributeValues = val;
            static readonly Func<GenericInputParameter, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
            static readonly Action<GenericInputParameter, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
            static readonly Func<GenericInputParameter, AbstractExpression> _testValueGetter = obj => obj._testValue;
            static readonly Action<GenericInputParameter, AbstractExpression> _testValueSetter = (obj, val) => obj._testValue = val;
            /// <summary>
            /// The audit fields and their properties are declared outside this file; these
            /// delegates only reach them by name.
            /// </summary>
            static readonly Func<GenericInputParameter, string> _createdByGetter = obj => obj._createdBy;
            static readonly Action<GenericInputParameter, string> _createdBySetter = (obj, val) => obj._createdBy = val;
            static readonly Func<GenericInputParameter, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
            static readonly Action<GenericInputParameter, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
            static readonly Func<GenericInputParameter, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
            static readonly Action<GenericInputParameter, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
            static readonly Func<GenericInputParameter, string> _lastMergedByGetter = obj => obj._lastMergedBy;
            static readonly Action<GenericInputParameter, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
            static readonly Func<GenericInputParameter, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
            static readonly Action<GenericInputParameter, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;
            #endregion

            #region CollectionMetadata

            /// <summary>
            /// The new modifier hides base members with the same name, so code that goes through a
            /// base type reference sees the base metadata, not this one. This collection is keyed
            /// by CollectionIndex.GenericInputValues and accepts TestAttributeValue.Kind.
            /// </summary>
            public static new readonly CollectionMetadata TestAttributeValuesCollectionMetadata = new CollectionMetadata(CollectionIndex.GenericInputValues, "", false, false, false, false, false, false, false, null, "All", false, typeof(TestAttributeValue.Kind), false, true, false, false, true, false, true, false, false, false);

            /// <summary>
            /// Metadata collection keyed by CollectionIndex.Metadata and accepting
            /// AbstractMetadataKind. AcceptsKindInCollection and GetChildCollectionMetadataForKind
            /// use the same kind.
            /// </summary>
            public static new readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

            /// <summary>
            /// Uses CollectionIndex.TestValue, the same index passed to TestValuePropertyDescriptor
            /// below. That shared index ties the descriptor checks to this collection.
            /// </summary>
            public static new readonly CollectionMetadata TestValueCollectionMetadata = new CollectionMetadata(CollectionIndex.TestValue, "", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, true, true, false, true, false, true, false, true, false);
            #endregion

            #region PropertyDescriptors

            /// <summary>
            /// Reads through TestValue and passes null where the other descriptors pass a setter
            /// lambda. Writes go through SetTestValue and AbstractExpression.SetExpression instead.
            /// </summary>
            public static readonly TestValuePropertyDescriptor<GenericInputParameter> TestValuePropertyDescriptor = new TestValuePropertyDescriptor<GenericInputParameter>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.TestValue, "TestValue", "Test Value", null, null, false, true, false, true, false, true, false, obj => null, null), o => TestValuePropertyMetadata, obj => obj.TestValue, null, null, CollectionIndex.TestValue, TestValuePropertyMetadata);
            /// <summary>
            /// The audit descriptors read and write through the public properties. The two DateTime
            /// descriptors use the default DateTime value as their default, and the string ones use
            /// null.
            /// </summary>
            public static new readonly StringPropertyDescriptor<GenericInputParameter> CreatedByPropertyDescriptor = new StringPropertyDescriptor<GenericInputParameter>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null), o => CreatedByPropertyMetadata, obj => obj.CreatedBy, (obj, val) => obj.CreatedBy = val, false);
            public static new readonly StringPropertyDescriptor<GenericInputParameter> LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<GenericInputParameter>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null), o => LastModifiedByPropertyMetadata, obj => obj.LastModifiedBy, (obj, val) => obj.LastModifiedBy = val, false);
            public static new readonly DateTimePropertyDescriptor<GenericInputParameter> LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<GenericInputParameter>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => new DateTime(), null), o => LastModifiedDatePropertyMetadata, obj => obj.LastModifiedDate, (obj, val) => obj.LastModifiedDate = val);
            public static new readonly StringPropertyDescriptor<GenericInputParameter> LastMergedByPropertyDescriptor = new StringPropertyDescriptor<GenericInputParameter>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null), o => LastMergedByPropertyMetadata, obj => obj.LastMergedBy, (obj, val) => obj.LastMergedBy = val, false);
            public static new readonly DateTimePropertyDescriptor<GenericInputParameter> LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<GenericInputParameter>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => new DateTime(), null), o => LastMergedDatePropertyMetadata, obj => obj.LastMergedDate, (obj, val) => obj.LastMergedDate = val);
            #endregion
            /// <inheritdoc cref="AbstractModelObject.InitializeUserState"/>
            protected override void InitializeUserState() {
                // Runs the base initialization first. After that, a parsed test value expression
                // is rebound with a null argument, while any other expression type is left as is.
                base.InitializeUserState();
                if (TestValue is ParsedExpression parsedTestValue) {
                    parsedTestValue.Rebind(null);
                }
            }
            #endregion

            #region Constructors and Destructors

            /// <summary>
            /// Both constructors cast their parent to IParent&lt;GenericInputParameter&gt; and
            /// chain to a shared constructor, so web block custom events and previous screens can
            /// both own input parameters.
            /// </summary>
            public GenericInputParameter(WebBlockCustomEvent parent, string name) : this((IParent<GenericInputParameter>)parent, name) { }
            public GenericInputParameter(PreviousScreen parent, string name) : this((IParent<GenericInputParameter>)parent, name) { }
            #endregion
        }
        #endregion
        #endregion
    }
}
