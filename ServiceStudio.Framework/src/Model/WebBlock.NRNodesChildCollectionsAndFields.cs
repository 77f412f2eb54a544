/*
 * Defines the child slots, backing fields and constructors of a web block model node. It has three
 * single-child slots (JavaScript, OnRenderJavascript, OnParametersChanged), each stored in a plain
 * field, and one multi-child CustomEvents collection. Numeric collection indexes (134, 273, 302,
 * 166) route kind checks, collection lookups, emptiness tests and load-time setup to the right
 * slot, and the static CollectionMetadata objects carry the same indexes. The IParent<T>
 * implementations change a slot inside OwnerESpace.DoModelChangeAffectingScopeCaches and then
 * raise collection notifications. Constructors that take a parent run OnAfterInit under the write
 * lock to create default children, while the key-only and undo constructors skip it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using C5;
using ServiceStudio;
using ServiceStudio.Undo;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Plugins;
using ServiceStudio.Telemetry;
using Newtonsoft.Json;
namespace ServiceStudio.Model {
    public static partial class NRNodes {
        public sealed partial class WebBlock : AbstractWebInteractiveContentNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.UI.IUIFlowNode, BridaNia.Model.UI.IUIFlowNodeSignature, BridaNia.Model.UI.IBlock, BridaNia.Model.UI.IBlockSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.IBlock, BridaNia.Model.UI.IBlockSignature>, BridaNia.Model.IShareable, BridaNia.Model.UI.Mobile.IMobileFlowNode, BridaNia.Model.UI.Mobile.IMobileFlowNodeSignature, BridaNia.Model.UI.Mobile.IMobileBlock, BridaNia.Model.UI.Mobile.IMobileBlockSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.Mobile.IMobileBlock, BridaNia.Model.UI.Mobile.IMobileBlockSignature>, ServiceStudio.Model.Interfaces.IClientWebBlock, ServiceStudio.Model.Interfaces.IWebBlock, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IPlaceholdersProvider, ServiceStudio.Model.Interfaces.IWebWidgetOwner, ServiceStudio.Model.Interfaces.IWidgetOwner, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObjectWithWebStyleSheet, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference, ServiceStudio.Model.Interfaces.IClientPlaceholdersProvider, ServiceStudio.Model.Interfaces.ICustomEventsProvider, ServiceStudio.Model.Interfaces.IObjectWithJsController, ServiceStudio.Model.Interfaces.IObjectWithJsModule, ServiceStudio.Model.Interfaces.IObjectWithJsModel, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IObjectWithJsMvc, ServiceStudio.PluginAPI.Model.UI.IWebBlock, ServiceStudio.PluginAPI.Model.UI.IContentNode, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, ServiceStudio.PluginAPI.Model.IObjectWithInputParameters, ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<ServiceStudio.PluginAPI.Model.UI.IContentNode>, ServiceStudio.Model.Interfaces.IObjectWithUnusedParametersWarning, IParent<JavaScript>, IParent<NREvents.OnParametersChanged>, IParent<RichJavaScript>, IParent<WebBlockCustomEvent> {
            // Backing value for the block icon; every constructor shown sets it to Icon.Empty
            // before doing anything else.
            private Icon icon;
            // Accepts a child kind only for its own index: each of the four known indexes takes
            // exactly one kind, and only when that kind's IsAllowedIn(this) also agrees. For
            // example, a RichJavaScript kind offered to index 134 gets false, because 134 expects
            // the JavaScript kind. Any other index is decided by the base class.
            public override bool AcceptsKindInCollection(
                BridaNia.Model.Implementation.CollectionIndex collectionIndex,
                ServiceStudio.Model.AbstractObjectKind childKind
            ) {
                switch (collectionIndex) {
                    case ((BridaNia.Model.Implementation.CollectionIndex)(134)) /* JavaScript */ : {
                        // Both tests must pass: matching the kind alone is not enough if
                        // IsAllowedIn rejects this block.
                        return (childKind == (ServiceStudio.Model.AbstractObjectKind<JavaScript.Kind>.Instance)) && childKind.IsAllowedIn(this);
                    }
                    case ((BridaNia.Model.Implementation.CollectionIndex)(273)) /* OnRenderJavascript */ : {
                        return (childKind == (ServiceStudio.Model.AbstractObjectKind<RichJavaScript.Kind>.Instance)) && childKind.IsAllowedIn(this);
                    }
                    case ((BridaNia.Model.Implementation.CollectionIndex)(302)) /* OnParametersChanged */ : {
                        return (childKind == (NREvents.AbstractLifecycleEventKind<NREvents.OnParametersChanged.Kind>.Instance)) && childKind.IsAllowedIn(this);
                    }
                    case ((BridaNia.Model.Implementation.CollectionIndex)(166)) /* CustomEvents */ : {
                        return (childKind == (AbstractCustomEventKind<WebBlockCustomEvent.Kind>.Instance)) && childKind.IsAllowedIn(this);
                    }
                    default: {
                        // Indexes not declared here belong to the base node's collections.
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                    }
    
                }
            }

            // Returns the collection for an index. The single-child slots are wrapped with
            // Collections.ToSSSequence so callers always get a collection view, even when the slot
            // is null. CustomEvents is returned as stored. skipUnloadedObjects is only forwarded
            // for indexes handled by the base.
            protected override ISSCollection TryGetChildCollection(
                BridaNia.Model.Implementation.CollectionIndex collectionIndex,
                bool skipUnloadedObjects
            ) {
                switch (collectionIndex) {
                    case ((BridaNia.Model.Implementation.CollectionIndex)(134)) /* JavaScript */ : {
                        // The view is built from the current field value at call time, so it does
                        // not follow later reassignment of the slot.
                        return Collections.ToSSSequence(_javaScript);
                    }
                    case ((BridaNia.Model.Implementation.CollectionIndex)(273)) /* OnRenderJavascript */ : {
                        return Collections.ToSSSequence(_onRenderJavascript);
                    }
                    case ((BridaNia.Model.Implementation.CollectionIndex)(302)) /* OnParametersChanged */ : {
                        return Collections.ToSSSequence(_onParametersChanged);
                    }
                    case ((BridaNia.Model.Implementation.CollectionIndex)(166)) /* CustomEvents */ : {
                        // Never null in practice, because the field starts as an empty collection
                        // and the undo constructor restores an empty one when it reads null.
                        return _customEvents;
                    }
                    default: {
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                    }
    
                }
            }

            // Prepares the CustomEvents collection before a load fills it; every other index goes
            // to the base. The current collection must be read-only. When the feature flag is on,
            // a collection is also accepted if its index may contain system objects. An empty
            // collection is replaced with a fresh one of the requested capacity. A non-empty one
            // may only hold system-structure events, and these are carried over.
            internal override void InitializeCollectionDuringLoad(
                BridaNia.Model.Implementation.CollectionIndex collectionIndex,
                int capacity
            ) {
                if ((collectionIndex == (BridaNia.Model.Implementation.CollectionIndex)(166))) {
                    // Without the feature flag, the stricter assertion applies: the placeholder
                    // collection must be read-only.
                    if ((!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)) {
                        DebugExtensions.MustBeTrue(_customEvents.IsReadOnly);
                    }
                    else {
                        DebugExtensions.MustBeTrue((_customEvents.IsReadOnly || collectionIndex.MayContainSystemObjects()));
                    }
                    // Common case: nothing to keep, so the requested capacity is used as is.
                    if (Collections.IsEmpty(_customEvents)) {
                        _customEvents = Collections.CreateSSCollection<WebBlockCustomEvent>(this, CustomEventsCollectionMetadata, capacity);
                    }
                    else {
                        // Only system-structure entries may already be present at load time;
                        // anything else means the collection was populated out of order.
                        DebugExtensions.MustBeTrue(System.Linq.Enumerable.All(_customEvents, (WebBlockCustomEvent x) => (x.FromSystemStructure)));
                        ISSCollection<WebBlockCustomEvent> preservedChildren = _customEvents;
                        // Capacity covers both the incoming children and the kept ones. For
                        // example, a requested capacity of 3 with 2 system events gives 5.
                        _customEvents = Collections.CreateSSCollection<WebBlockCustomEvent>(this, CustomEventsCollectionMetadata, (capacity + preservedChildren.Count));
                        ((C5.IExtensible<WebBlockCustomEvent>)_customEvents).AddAll(preservedChildren);
                    }
                }
                else {
                    // Every index other than 166 keeps the base class loading behaviour.
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                }
            }

            // A single-child slot counts as empty when its property is null. CustomEvents is
            // tested for zero items instead.
            public override bool ChildCollectionIsEmpty(
                BridaNia.Model.Implementation.CollectionIndex collectionIndex
            ) {
                switch (collectionIndex) {
                    case ((BridaNia.Model.Implementation.CollectionIndex)(134)) /* JavaScript */ : {
                        return (this.JavaScript == null);
                    }
                    case ((BridaNia.Model.Implementation.CollectionIndex)(273)) /* OnRenderJavascript */ : {
                        return (this.OnRenderJavascript == null);
                    }
                    case ((BridaNia.Model.Implementation.CollectionIndex)(302)) /* OnParametersChanged */ : {
                        return (this.OnParametersChanged == null);
                    }
                    case ((BridaNia.Model.Implementation.CollectionIndex)(166)) /* CustomEvents */ : {
                        return Collections.IsEmpty(CustomEvents);
                    }
                    default: {
                        return base.ChildCollectionIsEmpty(collectionIndex);
                    }
    
                }
            }


            // Fills the single JavaScript slot. The assignment runs inside
            // DoModelChangeAffectingScopeCaches, with the lazy-loading flag passed through, so
            // scope caches see the change. MustNotBeSet asserts that the slot was empty, so a
            // second add without a remove breaks that rule. Only after the change does it run
            // OnAfterChildAdded and then raise ChildCreated.
            void IParent<JavaScript>.AddChild(JavaScript child, bool isLazyLoading) {
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(
                    isLazyLoading,
                    () => {
                        DebugExtensions.MustNotBeSet(this.JavaScript);
                        this.JavaScript = child;
                    }
                );
                OnAfterChildAdded(child);
                OnCollectionUpdate(JavaScriptCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            // Clears the JavaScript slot. childIndex is -1 because a single-child slot has no
            // position. Lazy loading is always false here. The ChildDeleted notification is raised
            // before OnAfterChildRemoved, which is the reverse of the order used by AddChild.
            void IParent<JavaScript>.RemoveChild(JavaScript child) {
                const int childIndex = -1;
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(
                    false,
                    () => {
                        // Asserts that there is something to remove, so removing twice trips the
                        // check.
                        DebugExtensions.MustBeSet(this.JavaScript);
                        this.JavaScript = null;
                    }
                );
                OnCollectionUpdate(JavaScriptCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, childIndex);
            }

            // Re-raises a change inside the JavaScript child as ChildUpdated on this block's
            // JavaScript collection, passing along the original metadata, owner and
            // change-tracking flag, then runs OnAfterChildUpdated.
            void IParent<JavaScript>.OnChildUpdate(JavaScript child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(JavaScriptCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<JavaScript>.GetChildCollectionMetadata(JavaScript child) {
                return JavaScriptCollectionMetadata;
            }

            // The child argument is not used; the result is a view of whatever the slot holds now.
            ISSCollection<JavaScript> IParent<JavaScript>.GetChildCollection(JavaScript child) {
                return Collections.ToSSSequence(this.JavaScript);
            }

            // Same add pattern as the JavaScript slot, but for the OnRenderJavascript slot (index
            // 273). The slot must be empty before the child is stored.
            void IParent<RichJavaScript>.AddChild(RichJavaScript child, bool isLazyLoading) {
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(
                    isLazyLoading,
                    () => {
                        DebugExtensions.MustNotBeSet(OnRenderJavascript);
                        OnRenderJavascript = child;
                    }
                );
                OnAfterChildAdded(child);
                OnCollectionUpdate(OnRenderJavascriptCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            // Same remove pattern: it asserts that the slot is set, clears it, and notifies before
            // running the removal hook, with index -1.
            void IParent<RichJavaScript>.RemoveChild(RichJavaScript child) {
                const int childIndex = -1;
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(
                    false,
                    () => {
                        DebugExtensions.MustBeSet(OnRenderJavascript);
                        OnRenderJavascript = null;
                    }
                );
                OnCollectionUpdate(OnRenderJavascriptCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, childIndex);
            }

            // Propagates changes in the OnRenderJavascript child as ChildUpdated on its collection
            // metadata.
            void IParent<RichJavaScript>.OnChildUpdate(RichJavaScript child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(OnRenderJavascriptCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<RichJavaScript>.GetChildCollectionMetadata(RichJavaScript child) {
                return OnRenderJavascriptCollectionMetadata;
            }

            // Wraps the current OnRenderJavascript value; the argument only selects the overload.
            ISSCollection<RichJavaScript> IParent<RichJavaScript>.GetChildCollection(RichJavaScript child) {
                return Collections.ToSSSequence(OnRenderJavascript);
            }

            // Same add pattern for the OnParametersChanged lifecycle event slot (index 302): it
            // asserts the slot is empty, assigns the child, then runs the hook and raises
            // ChildCreated.
            void IParent<NREvents.OnParametersChanged>.AddChild(NREvents.OnParametersChanged child, bool isLazyLoading) {
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(
                    isLazyLoading,
                    () => {
                        DebugExtensions.MustNotBeSet(OnParametersChanged);
                        OnParametersChanged = child;
                    }
                );
                OnAfterChildAdded(child);
                OnCollectionUpdate(OnParametersChangedCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            // Clears the OnParametersChanged slot and raises ChildDeleted before
            // OnAfterChildRemoved, using index -1.
            void IParent<NREvents.OnParametersChanged>.RemoveChild(NREvents.OnParametersChanged child) {
                const int childIndex = -1;
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(
                    false,
                    () => {
                        DebugExtensions.MustBeSet(OnParametersChanged);
                        OnParametersChanged = null;
                    }
                );
                OnCollectionUpdate(OnParametersChangedCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, childIndex);
            }

            // Forwards changes in the OnParametersChanged child as ChildUpdated on its collection
            // metadata.
            void IParent<NREvents.OnParametersChanged>.OnChildUpdate(NREvents.OnParametersChanged child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(OnParametersChangedCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<NREvents.OnParametersChanged>.GetChildCollectionMetadata(NREvents.OnParametersChanged child) {
                return OnParametersChangedCollectionMetadata;
            }

            ISSCollection<NREvents.OnParametersChanged> IParent<NREvents.OnParametersChanged>.GetChildCollection(NREvents.OnParametersChanged child) {
                return Collections.ToSSSequence(OnParametersChanged);
            }

            // Adds to the multi-child CustomEvents collection. CustomEvents is first reassigned
            // through Collections.Initialize, which receives this block and the collection
            // metadata, because the field starts as a shared empty collection. Add's boolean
            // result goes to AndCheckResult, so an add the collection rejects, such as a
            // duplicate, is flagged instead of being silently ignored.
            void IParent<WebBlockCustomEvent>.AddChild(WebBlockCustomEvent child, bool isLazyLoading) {
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(
                    isLazyLoading,
                    () => {
                        CustomEvents = Collections.Initialize(CustomEvents, this, CustomEventsCollectionMetadata, null);
                        DebugExtensions.AndCheckResult(((C5.ICollection<WebBlockCustomEvent>)CustomEvents).Add(child));
                    }
                );
                OnAfterChildAdded(child);
                OnCollectionUpdate(CustomEventsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            // Removes from CustomEvents without reinitializing it, and checks Remove's result so
            // that removing an event that is not present is flagged. childIndex stays -1 even
            // though this slot is a real collection.
            void IParent<WebBlockCustomEvent>.RemoveChild(WebBlockCustomEvent child) {
                const int childIndex = -1;
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(
                    false,
                    () => {
                        // Runs inside the scope-cache wrapper with lazy loading false, like the
                        // single-slot removals.
                        DebugExtensions.AndCheckResult(((C5.ICollection<WebBlockCustomEvent>)CustomEvents).Remove(child));
                    }
                );
                OnCollectionUpdate(CustomEventsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, childIndex);
            }

            // Forwards a custom event's change as ChildUpdated on the CustomEvents collection.
            void IParent<WebBlockCustomEvent>.OnChildUpdate(WebBlockCustomEvent child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(CustomEventsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<WebBlockCustomEvent>.GetChildCollectionMetadata(WebBlockCustomEvent child) {
                return CustomEventsCollectionMetadata;
            }

            // Returns the live collection itself, not a wrapper, so callers see later adds and
            // removals.
            ISSCollection<WebBlockCustomEvent> IParent<WebBlockCustomEvent>.GetChildCollection(WebBlockCustomEvent child) {
                return CustomEvents;
            }

            // Maps a child kind to its collection metadata using the same pairings as
            // AcceptsKindInCollection. Unlike that method, it does not consult IsAllowedIn.
            // Unknown kinds fall through to the base.
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
                if (kind == (ServiceStudio.Model.AbstractObjectKind<JavaScript.Kind>.Instance)) {
                    return JavaScriptCollectionMetadata;
                }
                else if (kind == (ServiceStudio.Model.AbstractObjectKind<RichJavaScript.Kind>.Instance)) {
                    return OnRenderJavascriptCollectionMetadata;
                }
                else if (kind == (NREvents.AbstractLifecycleEventKind<NREvents.OnParametersChanged.Kind>.Instance)) {
                    return OnParametersChangedCollectionMetadata;
                }
                else if (kind == (AbstractCustomEventKind<WebBlockCustomEvent.Kind>.Instance)) {
                    return CustomEventsCollectionMetadata;
                }
                else {
                    return base.GetChildCollectionMetadataForKind(kind);
                }
            }


            // Static accessor pairs read and write the backing field directly, without going
            // through the public Description property. The same pattern repeats for each stored
            // field below.
            static readonly System.Func<WebBlock, string> _descriptionGetter = (WebBlock obj) => obj._description;

            static readonly System.Action<WebBlock, string> _descriptionSetter = (WebBlock obj, string val) => obj._description = val;

            // Free-text description; its metadata default is string.Empty.
            private string _description;

            static readonly System.Func<WebBlock, byte[]> _imageGetter = (WebBlock obj) => obj._image;

            static readonly System.Action<WebBlock, byte[]> _imageSetter = (WebBlock obj, byte[] val) => obj._image = val;

            // Raw bytes of a custom icon image; the Image metadata shows it under the "Icon"
            // label.
            private byte[] _image;

            static readonly System.Func<WebBlock, bool> _hasScreenDestinationGetter = (WebBlock obj) => obj._hasScreenDestination;

            static readonly System.Action<WebBlock, bool> _hasScreenDestinationSetter = (WebBlock obj, bool val) => obj._hasScreenDestination = val;

            // Flag exposed through HasScreenDestination; its property descriptor gives it no
            // setter.
            private bool _hasScreenDestination;

            static readonly System.Func<WebBlock, bool> _publicGetter = (WebBlock obj) => obj._public;

            static readonly System.Action<WebBlock, bool> _publicSetter = (WebBlock obj, bool val) => obj._public = val;

            // Visibility flag exposed through the Public property.
            private bool _public;


            // Positional PropertyMetadata flags: the first string is the property name, the second
            // is its display label, and the default value is string.Empty.
            public static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

            public static readonly PropertyMetadata ImagePropertyMetadata = new PropertyMetadata("Image", "Icon", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

            // HasScreenDestination has an empty display label.
            public static readonly PropertyMetadata HasScreenDestinationPropertyMetadata = new PropertyMetadata("HasScreenDestination", "", false, string.Empty, true, false, false, false, false, true, false, true, false, false, false, false, false, true, null);

            // Metadata with a null label and no matching field in this class.
            public static readonly PropertyMetadata HasScreenDestinationWasSkippedPropertyMetadata = new PropertyMetadata("HasScreenDestinationWasSkipped", null, false, string.Empty, false, false, false, false, true, false, true, false, true, true, false, true, false, true, null);

            public static readonly PropertyMetadata PublicPropertyMetadata = new PropertyMetadata("Public", "Public", true, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);


            static readonly System.Func<WebBlock, JavaScript> _javaScriptGetter = (WebBlock obj) => obj._javaScript;

            static readonly System.Action<WebBlock, JavaScript> _javaScriptSetter = (WebBlock obj, JavaScript val) => obj._javaScript = val;

            // Single-child slot at index 134; null means the slot is empty.
            private JavaScript _javaScript;

            static readonly System.Func<WebBlock, RichJavaScript> _onRenderJavascriptGetter = (WebBlock obj) => obj._onRenderJavascript;

            static readonly System.Action<WebBlock, RichJavaScript> _onRenderJavascriptSetter = (WebBlock obj, RichJavaScript val) => obj._onRenderJavascript = val;

            // Single-child slot at index 273.
            private RichJavaScript _onRenderJavascript;

            static readonly System.Func<WebBlock, NREvents.OnParametersChanged> _onParametersChangedGetter = (WebBlock obj) => obj._onParametersChanged;

            static readonly System.Action<WebBlock, NREvents.OnParametersChanged> _onParametersChangedSetter = (WebBlock obj, NREvents.OnParametersChanged val) => obj._onParametersChanged = val;

            // Single-child slot at index 302, holding the parameters-changed lifecycle event.
            private NREvents.OnParametersChanged _onParametersChanged;

            static readonly System.Func<WebBlock, ISSCollection<WebBlockCustomEvent>> _customEventsGetter = (WebBlock obj) => obj._customEvents;

            static readonly System.Action<WebBlock, ISSCollection<WebBlockCustomEvent>> _customEventsSetter = (WebBlock obj, ISSCollection<WebBlockCustomEvent> val) => obj._customEvents = val;

            // Starts as an empty collection rather than null, so lookups and emptiness checks work
            // before any custom event is added.
            private ISSCollection<WebBlockCustomEvent> _customEvents = Collections.EmptyCollection<WebBlockCustomEvent>();


            // Each CollectionMetadata carries the same numeric index used in the switch statements
            // above, so these four values must stay in step with those cases. The JavaScript
            // collection is labelled "Interface".
            public static readonly CollectionMetadata JavaScriptCollectionMetadata = new CollectionMetadata(((BridaNia.Model.Implementation.CollectionIndex)(134)), "JavaScript", false, false, true, true, false, true, false, null, "Interface", false, typeof(JavaScript.Kind), false, true, false, false, false, false, false, false, false, false);

            // This collection has a null name, unlike the other three.
            public static readonly CollectionMetadata OnRenderJavascriptCollectionMetadata = new CollectionMetadata(((BridaNia.Model.Implementation.CollectionIndex)(273)), null, false, false, true, true, false, true, false, null, "All", false, typeof(RichJavaScript.Kind), false, true, false, false, false, false, false, false, false, false);

            public static readonly CollectionMetadata OnParametersChangedCollectionMetadata = new CollectionMetadata(((BridaNia.Model.Implementation.CollectionIndex)(302)), "OnParametersChanged", false, false, true, true, false, false, false, null, "All", false, typeof(NREvents.OnParametersChanged.Kind), false, false, false, false, true, false, false, false, false, false);

            // The custom events collection is named "WebBlockEvents", which differs from the
            // CustomEvents property name.
            public static readonly CollectionMetadata CustomEventsCollectionMetadata = new CollectionMetadata(((BridaNia.Model.Implementation.CollectionIndex)(166)), "WebBlockEvents", false, false, false, false, true, true, false, null, "All", false, typeof(WebBlockCustomEvent.Kind), false, false, false, true, false, true, false, false, false, false);


            static readonly System.Func<WebBlock, bool> _hasScreenDestinationValueIsValidGetter = (WebBlock obj) => obj._hasScreenDestinationValueIsValid;

            static readonly System.Action<WebBlock, bool> _hasScreenDestinationValueIsValidSetter = (WebBlock obj, bool val) => obj._hasScreenDestinationValueIsValid = val;

            // Companion flag for HasScreenDestination; the undo constructor reads it right after
            // that value.
            private bool _hasScreenDestinationValueIsValid;


            // Unlike the static field accessors, this descriptor reads and writes through the
            // Description property and takes its metadata from DescriptionPropertyMetadata.
            static readonly ServiceStudio.Model.PropertyDescriptors.DescriptionPropertyDescriptor<WebBlock> DescriptionPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DescriptionPropertyDescriptor<WebBlock>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, (obj => null), null), (o => DescriptionPropertyMetadata), obj => obj.Description, delegate (WebBlock obj, string val) { obj.Description = val; });

            // Icon descriptor over the Image property, with "Default Icon" and "Custom Icon" as
            // its two option labels.
            static readonly ServiceStudio.Model.PropertyDescriptors.IconPropertyDescriptor<WebBlock> ImagePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.IconPropertyDescriptor<WebBlock>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Icon, "Image", "Icon", null, null, false, false, false, true, true, false, false, (obj => null), null), (o => ImagePropertyMetadata), obj => obj.Image, delegate (WebBlock obj, byte[] val) { obj.Image = val; }, "Default Icon", "Custom Icon");

            // A null setter delegate means this descriptor can only read HasScreenDestination.
            static readonly ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<WebBlock> HasScreenDestinationPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<WebBlock>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "HasScreenDestination", "Has Screen Destination", null, null, true, false, true, false, false, false, false, (obj => false), null), (o => HasScreenDestinationPropertyMetadata), obj => obj.HasScreenDestination, null);

            // The Public descriptor carries the StrongDependency model feature, and its default
            // factory returns false.
            static readonly ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<WebBlock> PublicPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<WebBlock>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "Public", "Public", null, null, false, false, false, true, true, false, false, (obj => false), ServiceStudio.ModelFeatures.ModelFeatures.StrongDependency), (o => PublicPropertyMetadata), obj => obj.Public, delegate (WebBlock obj, bool val) { obj.Public = val; });


            // This overload and the two below only cast their typed parent to
            // IParent<AbstractNode> and delegate to the general parent constructor, so all three
            // run OnAfterInit.
            public WebBlock(
                AbstractEntity parent,
                string name
            )
            : this(
                ((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)(parent)),
                name
            )
            {
            }

            public WebBlock(
                AbstractFlow parent,
                string name
            )
            : this(
                ((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)(parent)),
                name
            )
            {
            }

            public WebBlock(
                AbstractWebInteractiveContentNode parent,
                string name
            )
            : this(
                ((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)(parent)),
                name
            )
            {
            }


            // General parent constructor. After the base constructor it resets the icon, then runs
            // OnAfterInit while holding the write lock. The finally block releases the lock even
            // if OnAfterInit throws.
            public WebBlock(
                ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent,
                string name
            )
            : base(parent, name)
            {
                icon = ServiceStudio.Model.Icon.Empty;
                EnterWriteLock();
                try {
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }

            // Runs the base initialization first, then creates the default children. JavaScript is
            // created only when OwnerESpace.RuntimeKind shares a bit with the mask; RichJavaScript
            // and OnParametersChanged are created unconditionally. Each new child is given this
            // block but is not kept here. Caches are invalidated last, so they are recomputed
            // after the children exist.
            public override void OnAfterInit() {
                base.OnAfterInit();
                if ((((((long)(OwnerESpace.RuntimeKind)) & ((long)(123))) != (0)))) {
                    new JavaScript(this);
                }
                new RichJavaScript(this);
                new NREvents.OnParametersChanged(this);
                InvalidateAllCacheProperties();
            }

            // Key-only constructor: it resets the icon but takes no lock and skips OnAfterInit, so
            // no default children are created.
            WebBlock(
                BridaNia.ObjectKeys.ObjectKey key
            )
            : base(key)
            {
                icon = ServiceStudio.Model.Icon.Empty;
            }

            // Like the general parent constructor but passes an explicit object key to the base,
            // and it also runs OnAfterInit under the write lock.
            [ModelAPIConstructor]
            internal WebBlock(
                ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent,
                BridaNia.ObjectKeys.ObjectKey key,
                string name
            )
            : base(parent, key, name)
            {
                icon = ServiceStudio.Model.Icon.Empty;
                EnterWriteLock();
                try {
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }

            // Rebuilds the block from an undo stream. Fields are read in a fixed order that must
            // match the order they were written. OnAfterInit is not called, so children come only
            // from the stream.
            public WebBlock(ServiceStudio.Undo.IUndoDeserializer reader)
                : base(reader) {
                icon = ServiceStudio.Model.Icon.Empty;
                reader.Read(out _description);
                reader.Read(out _image);
                reader.Read(out _hasScreenDestination);
                reader.Read(out _hasScreenDestinationValueIsValid);
                reader.Read(out _public);
                reader.Read(out _javaScript);
                reader.Read(out _onRenderJavascript);
                reader.Read(out _onParametersChanged);
                reader.Read(out _customEvents);
                // A stream may hold null for the collection; it is replaced with the empty
                // collection so the non-null rule kept elsewhere still holds.
                if ((_customEvents == null)) {
                    _customEvents = Collections.EmptyCollection<WebBlockCustomEvent>();
                }
            }

        }
    }
}
