/*
 * Holds a reference custom widget's three child collections (custom properties, child placeholders
 * and extended properties) and routes every generic tree operation to the right one. The generic
 * operations covered are lookups by type, by kind and by collection index, loading, merging and
 * child add, remove and update. The switches and kind checks all map the same collection indexes,
 * metadata objects and kind instances to the three fields, so a new collection needs a case in
 * each of them. Each field starts as an empty sequence and is replaced with a real one, either
 * when a child is first added through the IParent members or when InitializeCollectionDuringLoad
 * runs. Adds and removes run inside the owning eSpace's scope-cache change wrapper, then raise the
 * collection-update and after-child notifications.
 */
using System.Linq;
using ServiceStudio.Merge;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public partial class ReferenceCustomWidget : AbstractReferenceTopLevelWidget, CustomWidgetCommonBehaviors.ICustomWidgetCommon, ServiceStudio.Model.Interfaces.IParent<ReferenceCustomProperty>, ServiceStudio.Model.Interfaces.IParent<ReferenceExtendedProperty>, ServiceStudio.Model.Interfaces.IParent<WebWidgets.ReferenceCustomPlaceholderWidget> {
            /// <summary>
            /// Starts as the empty sequence; AddChild swaps it for an initialized one through the
            /// private property setter, and InitializeCollectionDuringLoad replaces it directly
            /// while loading.
            /// </summary>
            private ISSSequence<ReferenceCustomProperty> _customProperties = Collections.EmptySequence<ReferenceCustomProperty>();
            /// <summary>
            /// Same lifecycle as _customProperties; this is the only one of the three collections
            /// reported for most type queries below.
            /// </summary>
            private ISSSequence<ReferenceCustomPlaceholderWidget> _childPlaceholders = Collections.EmptySequence<ReferenceCustomPlaceholderWidget>();
            /// <summary>
            /// Same lifecycle as _customProperties; it is reported for fewer type queries than the
            /// other two.
            /// </summary>
            private ISSSequence<ReferenceExtendedProperty> _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
            /// <summary>
            /// Matches Type by exact equality, not assignability, so a subtype of a listed
            /// interface yields nothing unless it has its own branch. Because this is an iterator,
            /// nothing runs, including the final selector check, until a caller enumerates it.
            /// Compared with the Directly variant, most branches here add ChildPlaceholders, so
            /// broad searches still descend into the placeholders.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public override sealed System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                // Yields all three collections, with ChildPlaceholders last; the IReferenceElement
                // branch yields the same set but in a different order, so callers must not rely on
                // a fixed order across types.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement)) {
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                // Unlike the Directly variant, this branch also yields ChildPlaceholders; the
                // Directly variant gives only CustomProperties for this type.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject)) {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable)) {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ReferenceImage)) {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ReferencePlaceholder)) {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget)) {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.AbstractReferenceWebBlockInstance)) {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractWidget)) {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget)) {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget)) {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement)) {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement)) {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget)) {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                // Reached only when no branch matched; the enumeration then ends without yielding
                // anything, and this call gets the unmatched type for its check.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            
            /// <summary>
            /// A narrower list than GetCollectionsThatMayHaveChildrenOfType: only six types match,
            /// each mapped to the collections that can hold such objects as immediate children. For
            /// example, IIntermediateObject yields CustomProperties and ExtendedProperties here,
            /// but ChildPlaceholders is added only in the broader method.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public override sealed System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement)) {
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return CustomPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractWidget)) {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield break;
                }
                // Unmatched types yield an empty sequence after this check, just as in the broader
                // method.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            
            /// <summary>
            /// Public read, private write: outside code sees the sequence but can only change it
            /// through the IParent members, which go through the setter below.
            /// </summary>
            public ISSSequence<WebWidgets.ReferenceCustomPlaceholderWidget> ChildPlaceholders {
                get {
                    return _childPlaceholders;
                }
                private set {
                    // Compares references. Reassigning the same instance, which happens when
                    // Initialize returns the sequence it was called on, records nothing and leaves
                    // the field alone.
                    if (this._childPlaceholders != value) {
                        // Called while the field still holds the old sequence, so the change
                        // registered through the getter/setter pair starts from the prior value;
                        // moving this after the assignment would capture the new one.
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _childPlaceholdersGetter,
                                    _childPlaceholdersSetter);
                        this._childPlaceholders = value;
                    }
                }
            }
            
            public ISSSequence<ReferenceCustomProperty> CustomProperties {
                get {
                    return _customProperties;
                }
                // Same guarded pattern as ChildPlaceholders: a change is registered only when the
                // reference actually differs.
                private set {
                    if (this._customProperties != value) {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _customPropertiesGetter,
                                    _customPropertiesSetter);
                        this._customProperties = value;
                    }
                }
            }
            
            public ISSSequence<ReferenceExtendedProperty> ExtendedProperties {
                get {
                    return _extendedProperties;
                }
                // Same guarded pattern as the other two setters.
                private set {
                    if (this._extendedProperties != value) {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _extendedPropertiesGetter,
                                    _extendedPropertiesSetter);
                        this._extendedProperties = value;
                    }
                }
            }
            
            /// <summary>
            /// Runs the base merge first, then reorders each of the three collections to follow the
            /// matched foreign widget's order. The cast assumes the match's foreign object is also
            /// a ReferenceCustomWidget and throws otherwise.
            /// </summary>
            internal override void MergeSequencesOrder() {
                base.MergeSequencesOrder();
                ReferenceCustomWidget _foreignTyped = ((ReferenceCustomWidget)(this.Match.ForeignObject));
                // The && chain short-circuits: a collection whose index the match skips, or that
                // is null, never reaches MergeOrderWith. A ChildMoved update is raised only when
                // MergeOrderWith returns true.
                if (((!(this.Match.SkipProperty((BridaNia.Model.Implementation.CollectionIndex)(185))) && (this.CustomProperties != null)) && this.CustomProperties.
                            MergeOrderWith(_foreignTyped.CustomProperties))) {
                    this.OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildMoved);
                }
                // Uses the index the switches label ChildPlaceholders; the foreign widget's
                // collection is passed as it is, with no null check on that side.
                if (((!(this.Match.SkipProperty((BridaNia.Model.Implementation.CollectionIndex)(275))) && (this.ChildPlaceholders != null)) && this.ChildPlaceholders.
                            MergeOrderWith(_foreignTyped.ChildPlaceholders))) {
                    this.OnCollectionUpdate(ChildPlaceholdersCollectionMetadata, UpdateReason.ChildMoved);
                }
                // Same skip, null and notify rule, using the ExtendedProperties index.
                if (((!(this.Match.SkipProperty((BridaNia.Model.Implementation.CollectionIndex)(108))) && (this.ExtendedProperties != null)) && this.ExtendedProperties.
                            MergeOrderWith(_foreignTyped.ExtendedProperties))) {
                    this.OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
            
            /// <summary>
            /// Lists the text resources collection first, then the three collections held here, in
            /// the same order as the IReferenceElement type query.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return TextResourcesCollectionMetadata;
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                }
            }
            
            /// <summary>
            /// Accepts a kind only if it is the exact singleton kind instance for that collection,
            /// compared by reference through the object cast, and the kind itself also allows this
            /// widget as a parent. For example, the ReferenceCustomProperty kind offered for the
            /// ChildPlaceholders index returns false at the identity test before IsAllowedIn is
            /// called.
            /// </summary>
            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, 
                        AbstractObjectKind childKind) {
                switch (collectionIndex) {
                    /* ChildPlaceholders */
                    case ((BridaNia.Model.Implementation.CollectionIndex)(275)): {
                        return ((object)(childKind) == AbstractReferenceServerWebWidgetKind<ReferenceCustomPlaceholderWidget.
                                    Kind>.Instance) && childKind.IsAllowedIn(this);
                    }
                    /* CustomProperties */
                    case ((BridaNia.Model.Implementation.CollectionIndex)(185)): {
                        return ((object)(childKind) == ServiceStudio.Model.AbstractObjectKind<ReferenceCustomProperty.Kind>.
                                    Instance) && childKind.IsAllowedIn(this);
                    }
                    /* ExtendedProperties */
                    case ((BridaNia.Model.Implementation.CollectionIndex)(108)): {
                        return ((object)(childKind) == AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance) && 
                                childKind.IsAllowedIn(this);
                    }
                    // Indexes not handled here, such as the text resources collection, are
                    // answered by the base class.
                    default: {
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                    }
                }
            }
            
            /// <summary>
            /// Returns the raw fields, which may still be the empty sequence; skipUnloadedObjects
            /// has no effect for these three and is only passed on for other indexes.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, 
                        bool skipUnloadedObjects) {
                switch (collectionIndex) {
                    /* ChildPlaceholders */
                    case ((BridaNia.Model.Implementation.CollectionIndex)(275)): {
                        return _childPlaceholders;
                    }
                    /* CustomProperties */
                    case ((BridaNia.Model.Implementation.CollectionIndex)(185)): {
                        return _customProperties;
                    }
                    /* ExtendedProperties */
                    case ((BridaNia.Model.Implementation.CollectionIndex)(108)): {
                        return _extendedProperties;
                    }
                    default: {
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                    }
                }
            }
            
            /// <summary>
            /// Prepares a collection so loaded children can be added. The capacity is the expected
            /// number of loaded items. Only children marked FromSystemStructure may already be
            /// present; when there are some, they are carried into the new sequence ahead of the
            /// loaded ones.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, 
                        int capacity) {
                switch (collectionIndex) {
                    /* ChildPlaceholders */
                    case ((BridaNia.Model.Implementation.CollectionIndex)(275)): {
                        // With the feature off, the field must still be the read-only empty
                        // sequence. With it on, a writable one is also tolerated when the index
                        // may contain system objects.
                        if (!(ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly))
                             {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_childPlaceholders.IsReadOnly);
                        }
                        else {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue((_childPlaceholders.IsReadOnly || Model.
                                        ModelExtensions.MayContainSystemObjects(collectionIndex)));
                        }
                        // Usual case: nothing was added before loading, so a sequence of exactly
                        // the requested capacity replaces the empty one.
                        if (ServiceStudio.Model.Collections.IsEmpty(_childPlaceholders)) {
                            _childPlaceholders = ServiceStudio.Model.Collections.CreateSSSequence<ReferenceCustomPlaceholderWidget>(
                                        this, ChildPlaceholdersCollectionMetadata, capacity);
                        }
                        else {
                            // Anything already present must come from the system structure; a
                            // non-system child here fails this check.
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_childPlaceholders.All(x => (x.FromSystemStructure)
                                        ));
                            ISSSequence<ReferenceCustomPlaceholderWidget> oldChildPlaceholders = _childPlaceholders;
                            // Sized for the existing items plus the incoming ones. For example,
                            // capacity 4 with 2 system placeholders already present gives a
                            // sequence of capacity 6, with those 2 copied first.
                            _childPlaceholders = ServiceStudio.Model.Collections.CreateSSSequence<ReferenceCustomPlaceholderWidget>(
                                        this, ChildPlaceholdersCollectionMetadata, capacity+oldChildPlaceholders.Count);
                            _childPlaceholders.AddAll(oldChildPlaceholders);
                        }
                        // Assigns the field directly rather than through the property, so no
                        // change is registered during load.
                        break;
                    }
                    /* CustomProperties */
                    case ((BridaNia.Model.Implementation.CollectionIndex)(185)): {
                        // Same load invariant and rebuild as the ChildPlaceholders case, applied
                        // to custom properties.
                        if (!(ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly))
                             {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_customProperties.IsReadOnly);
                        }
                        else {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue((_customProperties.IsReadOnly || Model.ModelExtensions.
                                        MayContainSystemObjects(collectionIndex)));
                        }
                        if (ServiceStudio.Model.Collections.IsEmpty(_customProperties)) {
                            _customProperties = ServiceStudio.Model.Collections.CreateSSSequence<ReferenceCustomProperty>(this, 
                                        CustomPropertiesCollectionMetadata, capacity);
                        }
                        else {
                            // System-structure items are the only ones allowed before load; they
                            // keep their relative order when copied.
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_customProperties.All(x => (x.FromSystemStructure)));
                            ISSSequence<ReferenceCustomProperty> oldCustomProperties = _customProperties;
                            // Capacity is the requested size plus the items kept, for example 3 +
                            // 1 = 4.
                            _customProperties = ServiceStudio.Model.Collections.CreateSSSequence<ReferenceCustomProperty>(this, 
                                        CustomPropertiesCollectionMetadata, capacity+oldCustomProperties.Count);
                            _customProperties.AddAll(oldCustomProperties);
                        }
                        break;
                    }
                    /* ExtendedProperties */
                    case ((BridaNia.Model.Implementation.CollectionIndex)(108)): {
                        // Same load invariant and rebuild, applied to extended properties.
                        if (!(ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly))
                             {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly);
                        }
                        else {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue((_extendedProperties.IsReadOnly || Model.ModelExtensions.
                                        MayContainSystemObjects(collectionIndex)));
                        }
                        if (ServiceStudio.Model.Collections.IsEmpty(_extendedProperties)) {
                            _extendedProperties = ServiceStudio.Model.Collections.CreateSSSequence<ReferenceExtendedProperty>(this, 
                                        ExtendedPropertiesCollectionMetadata, capacity);
                        }
                        else {
                            // Same pre-existing-item rule as the other two collections.
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_extendedProperties.All(x => (x.FromSystemStructure)));
                            ISSSequence<ReferenceExtendedProperty> oldExtendedProperties = _extendedProperties;
                            // New capacity covers both the carried-over and the incoming items.
                            _extendedProperties = ServiceStudio.Model.Collections.CreateSSSequence<ReferenceExtendedProperty>(
                                        this, ExtendedPropertiesCollectionMetadata, capacity+oldExtendedProperties.Count);
                            _extendedProperties.AddAll(oldExtendedProperties);
                        }
                        break;
                    }
                    // Other indexes, including text resources, are initialized by the base class.
                    default: {
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                    }
                }
            }
            
            /// <summary>
            /// Reads through the public properties. A collection still holding the initial empty
            /// sequence reports empty.
            /// </summary>
            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
                switch (collectionIndex) {
                    /* ChildPlaceholders */
                    case ((BridaNia.Model.Implementation.CollectionIndex)(275)): {
                        return ChildPlaceholders.IsEmpty();
                    }
                    /* CustomProperties */
                    case ((BridaNia.Model.Implementation.CollectionIndex)(185)): {
                        return CustomProperties.IsEmpty();
                    }
                    /* ExtendedProperties */
                    case ((BridaNia.Model.Implementation.CollectionIndex)(108)): {
                        return ExtendedProperties.IsEmpty();
                    }
                    default: {
                        return base.ChildCollectionIsEmpty(collectionIndex);
                    }
                }
            }
            
            /// <summary>
            /// Initialize turns the current sequence into one bound to this widget and the
            /// ChildPlaceholders metadata, then the add happens, both inside the scope-cache change
            /// wrapper. isLazyLoading is passed to that wrapper unchanged.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<WebWidgets.ReferenceCustomPlaceholderWidget>.AddChild(WebWidgets.
                        ReferenceCustomPlaceholderWidget child, bool isLazyLoading) {
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    // Goes through the private setter, so a change is registered only when
                    // Initialize returns a different instance than the current one.
                    ChildPlaceholders = this.ChildPlaceholders.Initialize(this, ChildPlaceholdersCollectionMetadata);
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.ChildPlaceholders.Add(child));
                });
                // The notifications run after the wrapper returns, so listeners see the child
                // already in the collection.
                this.OnAfterChildAdded(child);
                this.OnCollectionUpdate(ChildPlaceholdersCollectionMetadata, UpdateReason.ChildCreated);
            }
            
            /// <summary>
            /// The index is taken before removal because it is needed afterwards for
            /// OnAfterChildRemoved, when the child is no longer in the sequence to look up.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<WebWidgets.ReferenceCustomPlaceholderWidget>.RemoveChild(WebWidgets.
                        ReferenceCustomPlaceholderWidget child) {
                int indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(ChildPlaceholders.IndexOf(child));
                // Removal always passes false as the lazy-loading flag, unlike AddChild, which
                // forwards its caller's flag.
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                    this.ChildPlaceholders.RemoveAt(indexInParent);
                });
                // The order is the reverse of AddChild: the collection update is raised before the
                // after-child callback.
                this.OnCollectionUpdate(ChildPlaceholdersCollectionMetadata, UpdateReason.ChildDeleted);
                this.OnAfterChildRemoved(child, indexInParent);
            }
            
            /// <summary>
            /// Passes the original change metadata, its owner and the tracking flag through
            /// unchanged, so the collection update carries the change that started it, not just a
            /// generic child change.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<WebWidgets.ReferenceCustomPlaceholderWidget>.OnChildUpdate(
                        WebWidgets.ReferenceCustomPlaceholderWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, 
                        bool ignoreChangeTracking) {
                this.OnCollectionUpdate(ChildPlaceholdersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, 
                            originalChangeMetadataOwner, ignoreChangeTracking);
                this.OnAfterChildUpdated(child);
            }
            
            /// <summary>
            /// Returns the ChildPlaceholders metadata for any placeholder passed in; membership is
            /// not checked.
            /// </summary>
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<WebWidgets.ReferenceCustomPlaceholderWidget>.GetChildCollectionMetadata(
                        WebWidgets.ReferenceCustomPlaceholderWidget child) {
                return ChildPlaceholdersCollectionMetadata;
            }
            
            /// <summary>
            /// Returns the live property value, which may still be the uninitialized empty sequence
            /// if nothing was added or loaded.
            /// </summary>
            ISSCollection<WebWidgets.ReferenceCustomPlaceholderWidget> ServiceStudio.Model.Interfaces.IParent<WebWidgets.
                        ReferenceCustomPlaceholderWidget>.GetChildCollection(WebWidgets.ReferenceCustomPlaceholderWidget child) {
                return ChildPlaceholders;
            }
            
            /// <summary>
            /// Same initialize-then-add pattern as the placeholder AddChild, bound to the
            /// CustomProperties metadata.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<ReferenceCustomProperty>.AddChild(ReferenceCustomProperty child, 
                        bool isLazyLoading) {
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    CustomProperties = this.CustomProperties.Initialize(this, CustomPropertiesCollectionMetadata);
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.CustomProperties.Add(child));
                });
                this.OnAfterChildAdded(child);
                this.OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildCreated);
            }
            
            /// <summary>
            /// The index is captured first, then removal happens in the wrapper, and the update
            /// fires before the after-removed callback that receives this index.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<ReferenceCustomProperty>.RemoveChild(ReferenceCustomProperty child) {
                int indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(CustomProperties.IndexOf(child));
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                    this.CustomProperties.RemoveAt(indexInParent);
                });
                this.OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
                this.OnAfterChildRemoved(child, indexInParent);
            }
            
            /// <summary>
            /// Forwards the original change details so the CustomProperties update is tied to the
            /// change on the child.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<ReferenceCustomProperty>.OnChildUpdate(ReferenceCustomProperty child, 
                        Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                this.OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, 
                            originalChangeMetadataOwner, ignoreChangeTracking);
                this.OnAfterChildUpdated(child);
            }
            
            /// <summary>
            /// A fixed answer that does not depend on the child argument.
            /// </summary>
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<ReferenceCustomProperty>.GetChildCollectionMetadata(
                        ReferenceCustomProperty child) {
                return CustomPropertiesCollectionMetadata;
            }
            
            ISSCollection<ReferenceCustomProperty> ServiceStudio.Model.Interfaces.IParent<ReferenceCustomProperty>.GetChildCollection(
                        ReferenceCustomProperty child) {
                return CustomProperties;
            }
            
            /// <summary>
            /// Same initialize-then-add pattern, bound to the ExtendedProperties metadata; the
            /// setter registers a change only if the sequence instance changes.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<ReferenceExtendedProperty>.AddChild(ReferenceExtendedProperty child, 
                        bool isLazyLoading) {
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    ExtendedProperties = this.ExtendedProperties.Initialize(this, ExtendedPropertiesCollectionMetadata);
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.ExtendedProperties.Add(child));
                });
                this.OnAfterChildAdded(child);
                this.OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated);
            }
            
            /// <summary>
            /// Same remove order as the other two collections: index lookup, removal inside the
            /// wrapper, collection update, then the after-removed callback.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<ReferenceExtendedProperty>.RemoveChild(ReferenceExtendedProperty 
                        child) {
                int indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(ExtendedProperties.IndexOf(child));
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                    this.ExtendedProperties.RemoveAt(indexInParent);
                });
                this.OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
                this.OnAfterChildRemoved(child, indexInParent);
            }
            
            /// <summary>
            /// Forwards the original change details into the ExtendedProperties collection update.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<ReferenceExtendedProperty>.OnChildUpdate(ReferenceExtendedProperty 
                        child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                this.OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, 
                            originalChangeMetadataOwner, ignoreChangeTracking);
                this.OnAfterChildUpdated(child);
            }
            
            /// <summary>
            /// Fixed metadata, regardless of which extended property is passed.
            /// </summary>
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<ReferenceExtendedProperty>.GetChildCollectionMetadata(
                        ReferenceExtendedProperty child) {
                return ExtendedPropertiesCollectionMetadata;
            }
            
            ISSCollection<ReferenceExtendedProperty> ServiceStudio.Model.Interfaces.IParent<ReferenceExtendedProperty>.
                        GetChildCollection(ReferenceExtendedProperty child) {
                return ExtendedProperties;
            }
            
            /// <summary>
            /// Uses the same kind-to-collection mapping as AcceptsKindInCollection, by reference
            /// identity of the singleton kind instances. There is no IsAllowedIn check here; kinds
            /// not matched are resolved by the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
                if ((object)(kind) == ServiceStudio.Model.AbstractObjectKind<ReferenceCustomProperty.Kind>.Instance)  {
                    return CustomPropertiesCollectionMetadata;
                }
                else if ((object)(kind) == ServiceStudio.Model.AbstractReferenceServerWebWidgetKind<ReferenceCustomPlaceholderWidget.
                            Kind>.Instance)  {
                    return ChildPlaceholdersCollectionMetadata;
                }
                else if ((object)(kind) == AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance)  {
                    return ExtendedPropertiesCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }
            
            /// <summary>
            /// A constant, not stored on the instance: Fill is returned every time.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidthDefaultValue {
                get {
                    return BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.Fill;
                }
            }
            
            /// <summary>
            /// A constant Zero, independent of any field on this widget.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeftDefaultValue {
                get {
                    return BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType.Zero;
                }
            }
        }
    }
}
