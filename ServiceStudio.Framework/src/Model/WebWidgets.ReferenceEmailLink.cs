/*
 * Models a reference email link widget in the web widget tree. It owns three kinds of data: a
 * Style string, a sequence of nested top-level reference widgets (ChildWidgets) and a sequence of
 * ReferenceExtendedProperty children. The static constructor builds the metadata and field
 * accessor delegates once. Undo recording, merging, loading, the IParent add and remove paths and
 * binary and XML serialization all use these to find the right collection. Both sequences start as
 * an empty placeholder and are swapped for a real sequence owned by this object when children are
 * first added or loaded.
 */
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceEmailLink : WebWidgets.AbstractReferenceTopLevelWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IEmailLink, ServiceStudio.Model.Interfaces.ILinkWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, IParent<ReferenceExtendedProperty>, IParent<WebWidgets.AbstractReferenceTopLevelWidget> {
            /// <summary>
            /// Starts as the empty placeholder sequence; AddChild and
            /// InitializeCollectionDuringLoad replace it with a sequence created for this object
            /// before anything is added.
            /// </summary>
            private ISSSequence<AbstractReferenceTopLevelWidget> _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
            private ISSSequence<ReferenceExtendedProperty> _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
            /// <summary>
            /// Static accessors that read or write the backing fields directly. The undo operation
            /// in the ChildWidgets and ExtendedProperties setters receives them so it can read the
            /// current value and later put it back.
            /// </summary>
            private static readonly System.Func<ReferenceEmailLink, string> _styleGetter;
            private static readonly System.Func<ReferenceEmailLink, ISSSequence<AbstractReferenceTopLevelWidget>> _childWidgetsGetter;
            private static readonly System.Func<ReferenceEmailLink, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesGetter;
            private static readonly System.Action<ReferenceEmailLink, string> _styleSetter;
            private static readonly System.Action<ReferenceEmailLink, ISSSequence<AbstractReferenceTopLevelWidget>> _childWidgetsSetter;
            private static readonly System.Action<ReferenceEmailLink, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesSetter;
            /// <summary>
            /// Assigned only in the static constructor; each CollectionMetadata instance is the key
            /// passed to OnCollectionUpdate, ShouldSerialize, ShouldSave and ShouldLoad for its
            /// collection.
            /// </summary>
            public static readonly PropertyMetadata StylePropertyMetadata;
            public static readonly CollectionMetadata ChildWidgetsCollectionMetadata;
            public static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata;
            /// <summary>
            /// Exposes Style to property editing through the Style property rather than the _style
            /// field; see the static constructor.
            /// </summary>
            public static readonly PropertyDescriptors.StylePropertyDescriptor<ReferenceEmailLink> StylePropertyDescriptor;
            /// <summary>
            /// Maps a queried element type to the collections of this widget that may hold such an
            /// element directly. The match is exact type equality, not assignability.
            /// IIntermediateObject yields only ExtendedProperties, IReferenceElement yields
            /// ChildWidgets and then ExtendedProperties, and every other listed type yields only
            /// ChildWidgets. For example, Type = IWidget yields one item,
            /// ChildWidgetsCollectionMetadata.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Extended properties are the only children reported for IIntermediateObject; the
                // widget collection is not included here.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // The only case that yields two collections, in the order ChildWidgets then
                // ExtendedProperties.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ReferenceImage)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ReferencePlaceholder)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Reached only when no listed type matched; the sequence then ends empty after
                // this check on the type.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            /// <summary>
            /// The setter is private; outside code changes the collection's contents through the
            /// IParent methods rather than replacing the sequence.
            /// </summary>
            public ISSSequence<WebWidgets.AbstractReferenceTopLevelWidget> ChildWidgets {
                get {
                    return _childWidgets;
                }
                private set {
                    // Casting to object forces reference comparison, so assigning the same
                    // sequence instance records no undo entry and changes nothing.
                    if ((object)_childWidgets != (object)value) {
                        // The undo change is created before the assignment so the getter still
                        // returns the old sequence for it to capture.
                        ServiceStudio.Undo.Operations.CreateChangeField<WebWidgets.ReferenceEmailLink, ISSSequence<WebWidgets.AbstractReferenceTopLevelWidget>>(this, _childWidgetsGetter, _childWidgetsSetter);
                        _childWidgets = value;
                    }
                }
            }
            /// <summary>
            /// Same pattern as ChildWidgets: private setter, undo recorded only when a different
            /// instance is assigned.
            /// </summary>
            public ISSSequence<ReferenceExtendedProperty> ExtendedProperties {
                get {
                    return _extendedProperties;
                }
                private set {
                    if ((object)_extendedProperties != (object)value) {
                        ServiceStudio.Undo.Operations.CreateChangeField<WebWidgets.ReferenceEmailLink, ISSSequence<ReferenceExtendedProperty>>(this, _extendedPropertiesGetter, _extendedPropertiesSetter);
                        _extendedProperties = value;
                    }
                }
            }
            /// <summary>
            /// Runs after the base merge step and reorders each child sequence to follow the
            /// foreign object's order. The foreign object is cast to this type, so the match must
            /// pair two ReferenceEmailLink objects. A ChildMoved update is raised for a collection
            /// only when MergeOrderWith returns true, and a collection is left alone when the match
            /// says to skip it.
            /// </summary>
            internal override void MergeSequencesOrder() {
                base.MergeSequencesOrder();
                WebWidgets.ReferenceEmailLink foreign = (WebWidgets.ReferenceEmailLink)Match.ForeignObject;
                // The null check and the skip test come first, so MergeOrderWith and the
                // notification happen only for a collection that exists and is not skipped.
                if (!Merge.MergeExtensions.SkipProperty(Match, BridaNia.Model.Implementation.CollectionIndex.ChildWidgets) && ChildWidgets != null && ChildWidgets.MergeOrderWith(foreign.ChildWidgets)) {
                    OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
                if (!Merge.MergeExtensions.SkipProperty(Match, BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties) && ExtendedProperties != null && ExtendedProperties.MergeOrderWith(foreign.ExtendedProperties)) {
                    OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
            }
            /// <summary>
            /// Yields the base's text resources first, then widgets, then extended properties.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return TextResourcesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                }
            }
            /// <summary>
            /// ExtendedProperties accepts only the single ReferenceExtendedProperty kind instance,
            /// compared by reference. ChildWidgets accepts any kind that is an
            /// AbstractReferenceTopLevelWidgetKind. In both cases the kind must also pass
            /// IsAllowedIn(this). Any other collection index is decided by the base class.
            /// </summary>
            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind) {
                if (collectionIndex != BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties) {
                    if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.ChildWidgets) {
                        return childKind is AbstractReferenceTopLevelWidgetKind && childKind.IsAllowedIn(this);
                    }
                } else {
                    return childKind == AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance && childKind.IsAllowedIn(this);
                }
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
            /// <summary>
            /// Returns the fields themselves, which may still be the empty placeholder.
            /// skipUnloadedObjects is only forwarded to the base for other indexes.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects) {
                if (collectionIndex != BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties) {
                    if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.ChildWidgets) {
                        return _childWidgets;
                    }
                } else {
                    return _extendedProperties;
                }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
            /// <summary>
            /// Prepares a collection before loaded children are added to it. The current sequence
            /// is expected to be the read-only placeholder, unless the feature flag allows a
            /// sequence that may already hold system objects. If it is empty, a new sequence sized
            /// to capacity replaces it. Otherwise every existing element must be
            /// FromSystemStructure; they are copied first into a new sequence, so loaded children
            /// land after them.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity) {
                if (collectionIndex != BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties) {
                    if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.ChildWidgets) {
                        // Without the feature flag only the read-only placeholder is valid here;
                        // with it, a writable sequence is also tolerated when the index may
                        // contain system objects.
                        if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly);
                        } else {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                        }
                        if (Collections.IsEmpty<WebWidgets.AbstractReferenceTopLevelWidget>((ISSCollection<WebWidgets.AbstractReferenceTopLevelWidget>)_childWidgets)) {
                            _childWidgets = Collections.CreateSSSequence<WebWidgets.AbstractReferenceTopLevelWidget>((AbstractObject)this, ChildWidgetsCollectionMetadata, new System.Nullable<int>(capacity));
                            return;
                        }
                        // Asserts that every element kept across the reload is a system element.
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(System.Linq.Enumerable.All<WebWidgets.AbstractReferenceTopLevelWidget>((System.Collections.Generic.IEnumerable<WebWidgets.AbstractReferenceTopLevelWidget>)_childWidgets, (System.Func<WebWidgets.AbstractReferenceTopLevelWidget, bool>)((WebWidgets.AbstractReferenceTopLevelWidget x) => x.FromSystemStructure)));
                        ISSSequence<WebWidgets.AbstractReferenceTopLevelWidget> baseElements = _childWidgets;
                        // Capacity covers both parts: with capacity 3 and 2 existing system
                        // elements the new sequence is created with room for 5, and the 2 elements
                        // are re-added at the front.
                        _childWidgets = Collections.CreateSSSequence<WebWidgets.AbstractReferenceTopLevelWidget>((AbstractObject)this, ChildWidgetsCollectionMetadata, new System.Nullable<int>(capacity + baseElements.Count));
                        ((C5.IExtensible<WebWidgets.AbstractReferenceTopLevelWidget>)_childWidgets).AddAll<WebWidgets.AbstractReferenceTopLevelWidget>((System.Collections.Generic.IEnumerable<WebWidgets.AbstractReferenceTopLevelWidget>)baseElements);
                        return;
                    }
                } else {
                    // Same steps as ChildWidgets above, applied to the extended properties
                    // sequence.
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly);
                    } else {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                    }
                    if (Collections.IsEmpty<ReferenceExtendedProperty>((ISSCollection<ReferenceExtendedProperty>)_extendedProperties)) {
                        _extendedProperties = Collections.CreateSSSequence<ReferenceExtendedProperty>((AbstractObject)this, ExtendedPropertiesCollectionMetadata, new System.Nullable<int>(capacity));
                        return;
                    }
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(System.Linq.Enumerable.All<ReferenceExtendedProperty>((System.Collections.Generic.IEnumerable<ReferenceExtendedProperty>)_extendedProperties, (System.Func<ReferenceExtendedProperty, bool>)((ReferenceExtendedProperty x) => x.FromSystemStructure)));
                    ISSSequence<ReferenceExtendedProperty> baseElements = _extendedProperties;
                    _extendedProperties = Collections.CreateSSSequence<ReferenceExtendedProperty>((AbstractObject)this, ExtendedPropertiesCollectionMetadata, new System.Nullable<int>(capacity + baseElements.Count));
                    ((C5.IExtensible<ReferenceExtendedProperty>)_extendedProperties).AddAll<ReferenceExtendedProperty>((System.Collections.Generic.IEnumerable<ReferenceExtendedProperty>)baseElements);
                    return;
                }
                // Indexes other than these two belong to the base class.
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
            /// <summary>
            /// Reads through the public properties, so the empty placeholder counts as empty.
            /// </summary>
            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
                if (collectionIndex != BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties) {
                    if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.ChildWidgets) {
                        return Collections.IsEmpty<WebWidgets.AbstractReferenceTopLevelWidget>((ISSCollection<WebWidgets.AbstractReferenceTopLevelWidget>)ChildWidgets);
                    }
                } else {
                    return Collections.IsEmpty<ReferenceExtendedProperty>((ISSCollection<ReferenceExtendedProperty>)ExtendedProperties);
                }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }
            /// <summary>
            /// Adds a child widget inside DoModelChangeAffectingScopeCaches, passing isLazyLoading
            /// through. Notifications follow only after that call returns: OnAfterChildAdded first,
            /// then a ChildCreated collection update.
            /// </summary>
            void IParent<WebWidgets.AbstractReferenceTopLevelWidget>.AddChild(WebWidgets.AbstractReferenceTopLevelWidget child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, (System.Action)delegate {
                    // Collections.Initialize may return a new owned sequence in place of the
                    // placeholder; assigning it through the property setter records the swap for
                    // undo when the instance changes.
                    ChildWidgets = Collections.Initialize<WebWidgets.AbstractReferenceTopLevelWidget>(ChildWidgets, (AbstractObject)this, ChildWidgetsCollectionMetadata, default(System.Nullable<int>));
                    // AndCheckResult checks the boolean returned by Add.
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.IList<WebWidgets.AbstractReferenceTopLevelWidget>)ChildWidgets).Add(child));
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated, (Metadata)null, (AbstractObject)null, false);
            }
            void IParent<WebWidgets.AbstractReferenceTopLevelWidget>.RemoveChild(WebWidgets.AbstractReferenceTopLevelWidget child) {
                // The index is found and checked before removal, because it is needed afterwards
                // for OnAfterChildRemoved to report where the child was.
                int indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.IList<WebWidgets.AbstractReferenceTopLevelWidget>)ChildWidgets).IndexOf(child));
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, (System.Action)delegate {
                    ((C5.IList<WebWidgets.AbstractReferenceTopLevelWidget>)ChildWidgets).RemoveAt(indexInParent);
                });
                // Removal notifies in the reverse order to AddChild: the collection update comes
                // first, then OnAfterChildRemoved.
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted, (Metadata)null, (AbstractObject)null, false);
                OnAfterChildRemoved(child, indexInParent);
            }
            /// <summary>
            /// Passes a child's change up as a ChildUpdated update on the widgets collection,
            /// keeping the original change metadata, owner and change-tracking flag, then calls
            /// OnAfterChildUpdated.
            /// </summary>
            void IParent<WebWidgets.AbstractReferenceTopLevelWidget>.OnChildUpdate(WebWidgets.AbstractReferenceTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            /// <summary>
            /// The child argument is not consulted; every widget child lives in ChildWidgets.
            /// </summary>
            CollectionMetadata IParent<WebWidgets.AbstractReferenceTopLevelWidget>.GetChildCollectionMetadata(WebWidgets.AbstractReferenceTopLevelWidget child) {
                return ChildWidgetsCollectionMetadata;
            }
            ISSCollection<WebWidgets.AbstractReferenceTopLevelWidget> IParent<WebWidgets.AbstractReferenceTopLevelWidget>.GetChildCollection(WebWidgets.AbstractReferenceTopLevelWidget child) {
                return ChildWidgets;
            }
            /// <summary>
            /// Same add sequence as for widgets: initialize or replace the placeholder through the
            /// setter, add with a checked result, then OnAfterChildAdded and a ChildCreated update.
            /// </summary>
            void IParent<ReferenceExtendedProperty>.AddChild(ReferenceExtendedProperty child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, (System.Action)delegate {
                    this.ExtendedProperties = Collections.Initialize<ReferenceExtendedProperty>(this.ExtendedProperties, (AbstractObject)this, ExtendedPropertiesCollectionMetadata, default(System.Nullable<int>));
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.IList<ReferenceExtendedProperty>)this.ExtendedProperties).Add(child));
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated, (Metadata)null, (AbstractObject)null, false);
            }
            /// <summary>
            /// Captures and checks the index before removing, then raises ChildDeleted before
            /// OnAfterChildRemoved, matching the widget removal order.
            /// </summary>
            void IParent<ReferenceExtendedProperty>.RemoveChild(ReferenceExtendedProperty child) {
                int indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.IList<ReferenceExtendedProperty>)this.ExtendedProperties).IndexOf(child));
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, (System.Action)delegate {
                    ((C5.IList<ReferenceExtendedProperty>)this.ExtendedProperties).RemoveAt(indexInParent);
                });
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted, (Metadata)null, (AbstractObject)null, false);
                OnAfterChildRemoved(child, indexInParent);
            }
            /// <summary>
            /// Passes an extended property's change up as ChildUpdated on the extended properties
            /// collection.
            /// </summary>
            void IParent<ReferenceExtendedProperty>.OnChildUpdate(ReferenceExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            CollectionMetadata IParent<ReferenceExtendedProperty>.GetChildCollectionMetadata(ReferenceExtendedProperty child) {
                return ExtendedPropertiesCollectionMetadata;
            }
            ISSCollection<ReferenceExtendedProperty> IParent<ReferenceExtendedProperty>.GetChildCollection(ReferenceExtendedProperty child) {
                return ExtendedProperties;
            }
            /// <summary>
            /// Uses the same rules as AcceptsKindInCollection: a type test for widget kinds, a
            /// reference comparison for the extended property kind, and the base class for anything
            /// else.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
                if (kind is AbstractReferenceTopLevelWidgetKind) {
                    return ChildWidgetsCollectionMetadata;
                }
                if (kind == AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance) {
                    return ExtendedPropertiesCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }
            /// <summary>
            /// The field delegates write the backing fields directly, so an undo restore through
            /// them does not go through the ChildWidgets or ExtendedProperties setters and their
            /// undo recording.
            /// </summary>
            static ReferenceEmailLink() {
                _styleGetter = ((WebWidgets.ReferenceEmailLink obj) => obj._style);
                _styleSetter = ((WebWidgets.ReferenceEmailLink obj, string val) => {
                    obj._style = val;
                });
                // Style's metadata carries string.Empty as its fourth argument.
                StylePropertyMetadata = new PropertyMetadata("Style", "Style", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                _childWidgetsGetter = ((WebWidgets.ReferenceEmailLink obj) => obj._childWidgets);
                _childWidgetsSetter = ((WebWidgets.ReferenceEmailLink obj, ISSSequence<WebWidgets.AbstractReferenceTopLevelWidget> val) => {
                    obj._childWidgets = val;
                });
                _extendedPropertiesGetter = ((WebWidgets.ReferenceEmailLink obj) => obj._extendedProperties);
                _extendedPropertiesSetter = ((WebWidgets.ReferenceEmailLink obj, ISSSequence<ReferenceExtendedProperty> val) => {
                    obj._extendedProperties = val;
                });
                // The collection index values set here (112 for ChildWidgets, 108 for
                // ExtendedProperties) are the ones InnerLoadChildren passes to LoadChildren, so
                // they must stay in step.
                ChildWidgetsCollectionMetadata = new CollectionMetadata((BridaNia.Model.Implementation.CollectionIndex)(ushort)112, "Widgets", false, false, true, false, false, true, false, null, "All", false, typeof(AbstractReferenceTopLevelWidgetKind), false, false, false, false, false, false, false, false, false, false);
                ExtendedPropertiesCollectionMetadata = new CollectionMetadata((BridaNia.Model.Implementation.CollectionIndex)(ushort)108, "ExtendedProperties", false, false, true, false, false, false, false, null, "All", false, typeof(ReferenceExtendedProperty.Kind), false, false, false, false, false, false, false, false, false, false);
                // Unlike the field delegates, the descriptor's getter and setter use the Style
                // property, and its metadata selector always returns StylePropertyMetadata.
                StylePropertyDescriptor = new Model.PropertyDescriptors.StylePropertyDescriptor<WebWidgets.ReferenceEmailLink>(new Model.PropertyDescriptors.PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType)(ushort)48, "Style", "Style Classes", null, null, false, false, false, true, false, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => {
                    return (object)null;
                } , (BridaNia.MetaModel.ModelFeatures.ModelFeature)null), (WebWidgets.ReferenceEmailLink o) => {
                    return WebWidgets.ReferenceEmailLink.StylePropertyMetadata;
                } , (WebWidgets.ReferenceEmailLink o) => {
                    return o.Style;
                } , (WebWidgets.ReferenceEmailLink o, string val) => {
                    o.Style = val;
                });
            }
            /// <summary>
            /// Each typed constructor casts its parent to
            /// IParent&lt;AbstractReferenceTopLevelWidget&gt; so the call resolves to the general
            /// constructor. For example, new ReferenceEmailLink(someIfBranch) ends in that
            /// constructor with the branch as parent.
            /// </summary>
            public ReferenceEmailLink(ReferenceWebBlock parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) {
            }
            public ReferenceEmailLink(ReferenceCustomPlaceholderWidget parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) {
            }
            public ReferenceEmailLink(AbstractReferenceCell parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) {
            }
            public ReferenceEmailLink(AbstractReferenceContainer parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) {
            }
            public ReferenceEmailLink(ReferenceIfBranch parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) {
            }
            public ReferenceEmailLink(ReferenceListRecords parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) {
            }
            public ReferenceEmailLink(ReferenceLink parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) {
            }
            /// <summary>
            /// An email link can itself be the parent, so links may nest inside ChildWidgets.
            /// </summary>
            public ReferenceEmailLink(ReferenceEmailLink parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) {
            }
            public ReferenceEmailLink(ReferencePlaceholder parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) {
            }
            public ReferenceEmailLink(ReferencePlaceholderArgument parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) {
            }
            /// <summary>
            /// Sets both collections to the empty placeholder, then runs OnAfterInit while holding
            /// the write lock. The finally block releases the lock even when OnAfterInit throws.
            /// </summary>
            public ReferenceEmailLink(IParent<AbstractReferenceTopLevelWidget> parent) : base((IParent<AbstractReferenceTopLevelWidget>)parent) {
                _childWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
                EnterWriteLock();
                try {
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// Used when only a key is known; unlike the parent constructors it does not run
            /// OnAfterInit or take the write lock.
            /// </summary>
            private ReferenceEmailLink(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
                _childWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
            }
            /// <summary>
            /// Takes both parent and key and, like the public parent constructor, runs OnAfterInit
            /// under the write lock.
            /// </summary>
            [ModelAPIConstructorAttribute]
            internal ReferenceEmailLink(IParent<AbstractReferenceTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent, key) {
                _childWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
                EnterWriteLock();
                try {
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// Rebuilds the object from an undo stream. Fields are read in the order Style,
            /// ChildWidgets, ExtendedProperties, the same order Serialize writes them.
            /// </summary>
            public ReferenceEmailLink(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
                _childWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
                ((ServiceStudio.Serialization.IBinaryDeserializer)reader).Read(out _style);
                ((ServiceStudio.Serialization.IBinaryDeserializer)reader).Read<ISSSequence<WebWidgets.AbstractReferenceTopLevelWidget>>(out _childWidgets);
                // A null sequence read from the stream becomes the empty placeholder, so other
                // members never see null.
                if (_childWidgets == null) {
                    _childWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();
                }
                ((ServiceStudio.Serialization.IBinaryDeserializer)reader).Read<ISSSequence<ReferenceExtendedProperty>>(out _extendedProperties);
                if (_extendedProperties == null) {
                    _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
                }
            }
            /// <summary>
            /// Writes after the base data, each part only when ShouldSerialize returns true for its
            /// metadata. The order must stay Style, widgets, extended properties to match the
            /// reading constructor.
            /// </summary>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
                base.Serialize(writer);
                if (writer.ShouldSerialize(StylePropertyMetadata)) {
                    writer.Write(_style);
                }
                if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata)) {
                    writer.Write<WebWidgets.AbstractReferenceTopLevelWidget>((ISSCollection<WebWidgets.AbstractReferenceTopLevelWidget>)ChildWidgets);
                }
                if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata)) {
                    writer.Write<ReferenceExtendedProperty>((ISSCollection<ReferenceExtendedProperty>)ExtendedProperties);
                }
            }
            /// <summary>
            /// Only Style is an attribute; both collections are loaded as children in
            /// InnerLoadChildren.
            /// </summary>
            public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);
                _style = loader.GetString(StylePropertyMetadata);
            }
            /// <summary>
            /// Writes Style as an attribute only when the saver decides it should be saved.
            /// </summary>
            public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave((AbstractObject)this, (BridaNia.MetaModel.IPropertyMetadata)StylePropertyMetadata)) {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)StylePropertyMetadata, _style);
                }
            }
            /// <summary>
            /// Loads base children first, then widgets and extended properties, each only when
            /// ShouldLoad allows it. LoadChildren leads to InitializeCollectionDuringLoad and
            /// AddChild for the given index.
            /// </summary>
            protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader) {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(ChildWidgetsCollectionMetadata)) {
                    loader.LoadChildren((AbstractObject)this, (BridaNia.Model.Implementation.CollectionIndex)(ushort)112);
                }
                if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata)) {
                    loader.LoadChildren((AbstractObject)this, (BridaNia.Model.Implementation.CollectionIndex)(ushort)108);
                }
            }
            /// <summary>
            /// Saves base children first, then each collection that ShouldSave allows, passing its
            /// element count along with the elements.
            /// </summary>
            public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver) {
                base.SaveChildren(saver);
                if (saver.ShouldSave((AbstractObject)this, ChildWidgetsCollectionMetadata)) {
                    saver.SaveChildren<WebWidgets.AbstractReferenceTopLevelWidget>((AbstractObject)this, ChildWidgetsCollectionMetadata, (System.Collections.Generic.IEnumerable<WebWidgets.AbstractReferenceTopLevelWidget>)ChildWidgets, ChildWidgets.Count);
                }
                if (saver.ShouldSave((AbstractObject)this, ExtendedPropertiesCollectionMetadata)) {
                    saver.SaveChildren<ReferenceExtendedProperty>((AbstractObject)this, ExtendedPropertiesCollectionMetadata, (System.Collections.Generic.IEnumerable<ReferenceExtendedProperty>)ExtendedProperties, ExtendedProperties.Count);
                }
            }
            /// <summary>
            /// Casting to IEmailLink makes the visitor's IEmailLink overload of Visit handle this
            /// widget.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor) {
                visitor.Visit((Interfaces.WebWidgetInterfaces.IEmailLink)this);
            }
        }
    }
}
