/*
 * Keeps the three child collections of a reference web flow (its reference web screens, its
 * reference web blocks and a single flow exception handler) and answers the model's generic
 * questions about them, either by collection index or by requested child type. The two type-query
 * methods map a type to the metadata of the collections whose subtrees may hold it, and pass any
 * unlisted type to CheckIfTypeIsInTypesForESpaceElementSelector. The screen and block fields start
 * as empty collections; load code replaces them through InitializeCollectionDuringLoad, and the
 * IParent AddChild paths swap in a usable collection through Collections.Initialize before adding.
 * The property setters record an undo field change whenever the stored reference changes. Adds and
 * removes run inside the owner eSpace's DoModelChangeAffectingScopeCaches and then raise child and
 * collection notifications.
 */
namespace ServiceStudio.Model {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using C5;
    using ServiceStudio.Commands;
    using ServiceStudio.Common;
    using ServiceStudio.Common.FeatureManagement;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using ServiceStudio.Model.Interfaces;
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using static ServiceStudio.Model.Variables;
    using static ServiceStudio.Model.WebWidgets;
    using ServiceStudio.Properties;
    using static ServiceStudio.Runtime;
    using ServiceStudio.Serialization;
    using ServiceStudio.WeakReferences;
    using BridaNia.Model;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Web;
    using BridaNia.SOAP.Introspection;
    using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;
    using IParameter = ServiceStudio.Model.Interfaces.IParameter;
    using IWebBlock = ServiceStudio.Model.Interfaces.IWebBlock;
    using IWebScreen = ServiceStudio.Model.Interfaces.IWebScreen;
    using IWidget = ServiceStudio.Model.Interfaces.IWidget;
    
    public sealed partial class ReferenceWebFlow : AbstractObject, IPassiveTopLevelReferenceElement,
        IReferenceWebFlow, IObjectWithDescription, IObjectWithModelFolder {
        /// <summary>
        /// Starts as a shared empty collection, which load and add paths replace before storing
        /// anything; InitializeCollectionDuringLoad expects it to still be read-only at that point
        /// unless the feature flag allows system objects.
        /// </summary>
        private ISSCollection<ReferenceWebScreen> _referenceWebScreens = Collections.EmptyCollection<ReferenceWebScreen>();
        /// <summary>
        /// Same lifecycle as the screens field: empty at first, then replaced by a real collection
        /// on load or on the first added block.
        /// </summary>
        private ISSCollection<ReferenceWebBlock> _referenceWebBlocks = Collections.EmptyCollection<ReferenceWebBlock>();
        /// <summary>
        /// A single child rather than a collection; null means the flow has no exception handler,
        /// which is what ChildCollectionIsEmpty tests, and TryGetChildCollection wraps it as a
        /// sequence so callers can treat it like the other two.
        /// </summary>
        private ReferenceFlowExceptionHandlingFlow _flowExceptionHandler;
        
        /// <summary>
        /// Yields the metadata of each collection under which an object of the requested type may
        /// appear at any depth. Types are matched with exact typeof equality, not assignability, so
        /// a subtype that is not listed falls through to the final check. The first matching branch
        /// yields its collections in the fixed order screens, blocks, handler and then stops. For
        /// example, AbstractVariable yields screens then blocks, IExceptionHandler yields only the
        /// handler collection, and IObjectWithChangeTracking yields all three.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            if ((typeof(Type) == typeof(AbstractActionSignature))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(AbstractReferenceWebBlock))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(AbstractStyleSheet))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            // Variables can live under both screens and blocks, so both collections are yielded,
            // screens first.
            if ((typeof(Type) == typeof(AbstractVariable))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(AbstractWidget))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IAction))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(ICustomEvent))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(ICustomEventsProvider))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(ICustomObject))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IDestination))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield break;
            }
            // Only the exception handler collection can hold exception handlers, so web screens
            // and blocks are not searched for them.
            if ((typeof(Type) == typeof(IExceptionHandler))) {
                yield return FlowExceptionHandlerCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IHtmlElementWidget))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IIfWidget))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IInlineExpressionWidget))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IInputOrOutputParameter))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IInputParameter))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IInputParametersProvider))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IIntermediateObject))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IObjectThatMayContainJavaScript))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            // Change tracking, writable names and the reference-element interfaces are shared by
            // all three child kinds, so every collection is yielded for them.
            if ((typeof(Type) == typeof(IObjectWithChangeTracking))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield return FlowExceptionHandlerCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IObjectWithDefaultValue))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IObjectWithMetadata))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IObjectWithPropertiesReferedByName))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IObjectWithTypeProperty))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IObjectWithWritableName))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield return FlowExceptionHandlerCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IParameter))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IPlaceholderWidget))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IReferedByName))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield return FlowExceptionHandlerCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IReferenceElement))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield return FlowExceptionHandlerCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IReferenceParameter))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IReferenceParametersProvider))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IServerPlaceholderWidget))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IServerWebBlock))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IServerWebBlockInstanceWidget))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(ISignatureVisibleReferenceElement))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield return FlowExceptionHandlerCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(ITopLevelReferenceElement))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield return FlowExceptionHandlerCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IUserVisibleReferenceElement))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield return FlowExceptionHandlerCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IWatchable))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IWebBlock))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IWebBlockInstanceWidget))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IWebDestination))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IWebDestinationWithUrl))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IWebScreen))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IWidget))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            // The concrete child types match only their own collection: the handler type here and
            // ReferenceWebBlock just below.
            if ((typeof(Type) == typeof(ReferenceFlowExceptionHandlingFlow))) {
                yield return FlowExceptionHandlerCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(ReferenceWebBlock))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(AbstractInputParameter))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(ReferenceGenericInputParameter))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(ReferenceSerializableInputParameter))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IAbstractTable))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(AbstractReferenceWebBlockInstance))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(ReferenceImage))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(ReferencePlaceholder))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            // No listed type matched, so the method yields nothing itself; the type is handed to
            // CheckIfTypeIsInTypesForESpaceElementSelector.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
        
        /// <summary>
        /// Like GetCollectionsThatMayHaveChildrenOfType, but only for types the immediate children
        /// themselves can be, so the list is shorter. Types found only deeper inside screens or
        /// blocks, such as AbstractVariable or IWidget, are absent here and fall through to the
        /// final check, yielding nothing. Matching is again exact typeof equality, with the first
        /// match ending the sequence.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
            if ((typeof(Type) == typeof(AbstractReferenceWebBlock))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(ICustomEventsProvider))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IDestination))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IExceptionHandler))) {
                yield return FlowExceptionHandlerCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IInputParametersProvider))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            // Each of these interfaces is shared by screens, blocks and the handler, so a direct
            // child of any of the three collections can match.
            if ((typeof(Type) == typeof(IObjectWithChangeTracking))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield return FlowExceptionHandlerCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IObjectWithWritableName))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield return FlowExceptionHandlerCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IReferedByName))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield return FlowExceptionHandlerCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IReferenceElement))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield return FlowExceptionHandlerCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IReferenceParametersProvider))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IServerWebBlock))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(ISignatureVisibleReferenceElement))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield return FlowExceptionHandlerCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(ITopLevelReferenceElement))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield return FlowExceptionHandlerCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IUserVisibleReferenceElement))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield return FlowExceptionHandlerCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IWebBlock))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IWebDestination))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IWebDestinationWithUrl))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(IWebScreen))) {
                yield return ReferenceWebScreensCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(ReferenceFlowExceptionHandlingFlow))) {
                yield return FlowExceptionHandlerCollectionMetadata;
                yield break;
            }
            if ((typeof(Type) == typeof(ReferenceWebBlock))) {
                yield return ReferenceWebBlocksCollectionMetadata;
                yield break;
            }
            // Unlisted types yield no collections and go to the selector check instead.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
        
        /// <summary>
        /// The setter is private, so outside code changes the collection's contents rather than
        /// swapping the collection object.
        /// </summary>
        public ISSCollection<ReferenceWebScreen> ReferenceWebScreens {
            get {
                return _referenceWebScreens;
            }
            private set {
                // Reference comparison on the interface type; when a different collection is
                // assigned, an undo field change built from the getter and setter delegates is
                // recorded before the field is overwritten, so undo can restore the previous
                // collection.
                if ((_referenceWebScreens != value)) {
                    Undo.Operations.CreateChangeField<ReferenceWebFlow, ISSCollection<ReferenceWebScreen>>(this, _referenceWebScreensGetter, _referenceWebScreensSetter);
                    _referenceWebScreens = value;
                }
            }
        }
        
        /// <summary>
        /// Mirrors ReferenceWebScreens: public read, private replace with an undo record.
        /// </summary>
        public ISSCollection<ReferenceWebBlock> ReferenceWebBlocks {
            get {
                return _referenceWebBlocks;
            }
            private set {
                if ((_referenceWebBlocks != value)) {
                    Undo.Operations.CreateChangeField<ReferenceWebFlow, ISSCollection<ReferenceWebBlock>>(this, _referenceWebBlocksGetter, _referenceWebBlocksSetter);
                    _referenceWebBlocks = value;
                }
            }
        }
        
        /// <summary>
        /// The single exception handler child; null when the flow has none.
        /// </summary>
        public ReferenceFlowExceptionHandlingFlow FlowExceptionHandler {
            get {
                return _flowExceptionHandler;
            }
            private set {
                // Both sides are cast to object so the test is a plain reference comparison even
                // if the handler type defines its own equality operators; only a real change
                // records an undo entry.
                if (((object)_flowExceptionHandler != (object)value)) {
                    Undo.Operations.CreateChangeField<ReferenceWebFlow, ReferenceFlowExceptionHandlingFlow>(this, _flowExceptionHandlerGetter, _flowExceptionHandlerSetter);
                    _flowExceptionHandler = value;
                }
            }
        }
        
        /// <summary>
        /// Always yields all three collections in the fixed order screens, blocks, handler,
        /// including the handler collection when no handler is set.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections {
            get {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield return FlowExceptionHandlerCollectionMetadata;
            }
        }
        
        /// <summary>
        /// A kind is accepted only when it is the exact singleton kind instance for that collection
        /// (compared by reference) and its IsAllowedIn check approves this flow. For example,
        /// asking the screens index about the web block kind returns false without calling
        /// IsAllowedIn. Indexes this class does not own are answered by the base class.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            if ((collectionIndex == CollectionIndex.ReferenceWebScreens)) {
                return (((object)childKind == (object)AbstractObjectKind<ReferenceWebScreen.Kind>.Instance) 
                            && childKind.IsAllowedIn(this));
            }
            if ((collectionIndex == CollectionIndex.ReferenceWebBlocks)) {
                return (((object)childKind == (object)AbstractReferenceWebBlockKind<ReferenceWebBlock.Kind>.Instance) 
                            && childKind.IsAllowedIn(this));
            }
            if ((collectionIndex == CollectionIndex.FlowExceptionHandler)) {
                return (((object)childKind == (object)AbstractReferenceFlowExceptionHandlingFlowKind<ReferenceFlowExceptionHandlingFlow.Kind>.Instance) 
                            && childKind.IsAllowedIn(this));
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }
        
        /// <summary>
        /// Returns the fields directly rather than going through the properties.
        /// skipUnloadedObjects is only forwarded to the base class, as none of these three
        /// collections use it here.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            if ((collectionIndex == CollectionIndex.ReferenceWebScreens)) {
                return _referenceWebScreens;
            }
            if ((collectionIndex == CollectionIndex.ReferenceWebBlocks)) {
                return _referenceWebBlocks;
            }
            if ((collectionIndex == CollectionIndex.FlowExceptionHandler)) {
                // Wraps the single handler as a sequence so callers can enumerate it like the
                // other collections.
                return Collections.ToSSSequence(_flowExceptionHandler);
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }
        
        /// <summary>
        /// Prepares a collection to receive about capacity children during load. Only the screen
        /// and block indexes are handled here; the exception handler index and all others go to the
        /// base class. The fields are assigned directly, so no undo entry is recorded.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
            if ((collectionIndex == CollectionIndex.ReferenceWebBlocks)) {
                // With the feature flag on, the existing collection may already be writable if the
                // index may contain system objects; with it off, it must still be the read-only
                // initial collection.
                if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue((_referenceWebBlocks.IsReadOnly || collectionIndex.MayContainSystemObjects()));
                }
                else {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_referenceWebBlocks.IsReadOnly);
                }
                // Nothing loaded yet, so a fresh collection with exactly the requested capacity
                // replaces the placeholder.
                if (_referenceWebBlocks.IsEmpty()) {
                    _referenceWebBlocks = Collections.CreateSSCollection<ReferenceWebBlock>(this, ReferenceWebBlocksCollectionMetadata, capacity);
                    return;
                }
                // Any items already present must be system-structure objects; they are carried
                // into the new collection. For example, 2 system blocks and capacity 5 give a new
                // collection sized 7 holding those 2 blocks first.
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_referenceWebBlocks.All(((x) => 
                                x.FromSystemStructure)));
                ISSCollection<ReferenceWebBlock> oldCollection = _referenceWebBlocks;
                _referenceWebBlocks = Collections.CreateSSCollection<ReferenceWebBlock>(this, ReferenceWebBlocksCollectionMetadata, (capacity + oldCollection.Count));
                _referenceWebBlocks.AddAll(oldCollection);
                return;
            }
            // Same steps as for blocks: check the precondition, replace an empty collection, or
            // rebuild it sized to hold the existing system screens plus capacity.
            if ((collectionIndex == CollectionIndex.ReferenceWebScreens)) {
                if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue((_referenceWebScreens.IsReadOnly || collectionIndex.MayContainSystemObjects()));
                }
                else {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_referenceWebScreens.IsReadOnly);
                }
                if (_referenceWebScreens.IsEmpty()) {
                    _referenceWebScreens = Collections.CreateSSCollection<ReferenceWebScreen>(this, ReferenceWebScreensCollectionMetadata, capacity);
                    return;
                }
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_referenceWebScreens.All(((x) => 
                                x.FromSystemStructure)));
                ISSCollection<ReferenceWebScreen> oldCollection = _referenceWebScreens;
                _referenceWebScreens = Collections.CreateSSCollection<ReferenceWebScreen>(this, ReferenceWebScreensCollectionMetadata, (capacity + oldCollection.Count));
                _referenceWebScreens.AddAll(oldCollection);
                return;
            }
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }
        
        /// <summary>
        /// Reads through the properties; the handler collection counts as empty when no handler is
        /// set.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
            if ((collectionIndex == CollectionIndex.ReferenceWebScreens)) {
                return ReferenceWebScreens.IsEmpty();
            }
            if ((collectionIndex == CollectionIndex.ReferenceWebBlocks)) {
                return ReferenceWebBlocks.IsEmpty();
            }
            if ((collectionIndex == CollectionIndex.FlowExceptionHandler)) {
                return ((object)FlowExceptionHandler == null);
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }
        
        /// <summary>
        /// The collection is obtained from Collections.Initialize and assigned through the
        /// property, so a replaced collection gets an undo record before the child is added. The
        /// add runs inside DoModelChangeAffectingScopeCaches with isLazyLoading passed through, and
        /// Add's boolean result is handed to AndCheckResult. Notifications follow outside that
        /// call: first OnAfterChildAdded, then a ChildCreated collection update.
        /// </summary>
        void IParent<ReferenceWebScreen>.AddChild(ReferenceWebScreen child, bool isLazyLoading) {
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                this.ReferenceWebScreens = Collections.Initialize(this._referenceWebScreens, this, ReferenceWebScreensCollectionMetadata);
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.ReferenceWebScreens.Add(child));
            }
            );
            OnAfterChildAdded(child);
            OnCollectionUpdate(ReferenceWebScreensCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }
        
        /// <summary>
        /// oldPositionWithin is not computed and is passed on as -1. The remove runs inside
        /// DoModelChangeAffectingScopeCaches with isLazyLoading false, and its result goes to
        /// AndCheckResult. Unlike the add path, the collection update (ChildDeleted) is raised
        /// before OnAfterChildRemoved.
        /// </summary>
        void IParent<ReferenceWebScreen>.RemoveChild(ReferenceWebScreen child) {
            int oldPositionWithin = -1;
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.ReferenceWebScreens.Remove(child));
            }
            );
            OnCollectionUpdate(ReferenceWebScreensCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, oldPositionWithin);
        }
        
        /// <summary>
        /// Forwards the child's original change metadata, its owner and the change-tracking flag as
        /// a ChildUpdated collection update, then runs OnAfterChildUpdated for the child.
        /// </summary>
        void IParent<ReferenceWebScreen>.OnChildUpdate(ReferenceWebScreen child,  
                Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(ReferenceWebScreensCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        
        /// <summary>
        /// The child argument is not inspected; every web screen belongs to the same collection.
        /// </summary>
        CollectionMetadata IParent<ReferenceWebScreen>.GetChildCollectionMetadata(ReferenceWebScreen child) {
            return ReferenceWebScreensCollectionMetadata;
        }
        
        /// <summary>
        /// Returns the current collection through the property, whether or not it contains this
        /// child.
        /// </summary>
        ISSCollection<ReferenceWebScreen> IParent<ReferenceWebScreen>.GetChildCollection(ReferenceWebScreen child) {
            return ReferenceWebScreens;
        }
        
        /// <summary>
        /// Same sequence as adding a screen: initialize the block collection through the property
        /// (recording undo if it is replaced), add inside the scope-cache change, then
        /// OnAfterChildAdded and a ChildCreated update.
        /// </summary>
        void IParent<ReferenceWebBlock>.AddChild(ReferenceWebBlock child, bool isLazyLoading) {
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                this.ReferenceWebBlocks = Collections.Initialize(this._referenceWebBlocks, this, ReferenceWebBlocksCollectionMetadata);
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.ReferenceWebBlocks.Add(child));
            }
            );
            OnAfterChildAdded(child);
            OnCollectionUpdate(ReferenceWebBlocksCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }
        
        /// <summary>
        /// Same as removing a screen: -1 as the old position, remove inside the scope-cache change,
        /// then a ChildDeleted update before OnAfterChildRemoved.
        /// </summary>
        void IParent<ReferenceWebBlock>.RemoveChild(ReferenceWebBlock child) {
            int oldPositionWithin = -1;
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.ReferenceWebBlocks.Remove(child));
            }
            );
            OnCollectionUpdate(ReferenceWebBlocksCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, oldPositionWithin);
        }
        
        /// <summary>
        /// Raises the collection update first so listeners on the flow see the ChildUpdated change
        /// before the per-child hook runs.
        /// </summary>
        void IParent<ReferenceWebBlock>.OnChildUpdate(ReferenceWebBlock child,  
                Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(ReferenceWebBlocksCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        
        /// <summary>
        /// Every web block maps to the blocks collection; the child argument is not used.
        /// </summary>
        CollectionMetadata IParent<ReferenceWebBlock>.GetChildCollectionMetadata(ReferenceWebBlock child) {
            return ReferenceWebBlocksCollectionMetadata;
        }
        
        /// <summary>
        /// Returns the block collection through the property, regardless of which child is passed.
        /// </summary>
        ISSCollection<ReferenceWebBlock> IParent<ReferenceWebBlock>.GetChildCollection(ReferenceWebBlock child) {
            return ReferenceWebBlocks;
        }
    }
}
