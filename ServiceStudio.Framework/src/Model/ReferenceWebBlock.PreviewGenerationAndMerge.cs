/*
 * Keeps a referenced web block's preview state and merged properties consistent with the rest of
 * the model. Three counters record the undo command generation in which the block's own rendering,
 * its children's rendering and its child collections' rendering were last invalidated. The first
 * invalidation of each kind in a command stamps the counter, forwards the stamp to web block
 * instances that refer to this block, and registers a cache invalidation. Merging copies each
 * regular property from the matched foreign block unless the match skips it. After the merge,
 * update events are raised for exactly those properties, and import or merge refreshes add
 * dependent state and trigger re-rendering.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;

namespace ServiceStudio.Model
{
    public sealed partial class ReferenceWebBlock : AbstractReferenceWebBlock,
        BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IBlockSignature,
        BridaNia.Model.UI.IUIFlowNodeSignature, BridaNia.Model.UI.Web.IWebBlockSignature, BridaNia.Model.UI.Web.IWebFlowNodeSignature,
        IServerScreenFlowNode, IScreenFlowNode, IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable,
        ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable,
        ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget,
        ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType,
        ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
        ITopLevelReferenceElement, IUserVisibleReferenceElement, IReferenceElement, ISignatureVisibleReferenceElement,
        IObjectWithWritableOriginalName, IObjectWithOriginalName, IReadOnlyObjectWithMutableName, IObjectWithWritableName,
        IObjectWithDescription, IObjectWithChangeTracking, IServerWebBlock, IServerPlaceholdersProvider, IReferedByName, IWebBlock,
        IInputParametersProvider, IPlaceholdersProvider, IWebWidgetOwner, IWidgetOwner, ITopLevelWidgetParent, IContentObject,
        IObjectWithWebStyleSheet, ITopLevelWebWidgetParent, INodeWithFlowInNameUsedInReference, IReferenceParametersProvider,
        IObjectWithSizeProperties, ICustomEventsProvider, IBreakpointable, IObjectWithCustomizableIcon, IReferenceWebBlock, IArgumentParametersProvider<IServerPlaceholderWidget>, IInputOrReferenceParametersProvider<IReferenceParameter>
    {
        // Lazily built by Root on first access and kept for the object's lifetime; nothing here
        // resets it.
        private IHtmlElement rootHtmlElement;
        // Holds the UndoManager command generation in which the children rendering was last
        // invalidated, not a running count; the Children case and the default case of
        // InnerIncreasePreviewGeneration both write it.
        private long childrenPreviewGeneration;
        // Holds the command generation of the last Self invalidation, so a second Self change in
        // the same command is ignored.
        private long selfPreviewGeneration;
        // Written only when the change type is exactly ChildCollections, but compared for every
        // change type that reaches the default branch.
        private long childCollectionsPreviewGeneration;
        // Static, so the descriptor list is built once and shared by every ReferenceWebBlock
        // instance.
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        // Static cache of inherited plus specific descriptors after reordering; PropertyCollection
        // fills it under a lock on the type.
        private static List<IPropertyDescriptor> propertyCollection;
        IEnumerable<IReferenceParameter> IArgumentParametersProvider<IReferenceParameter>.Parameters
        {
            // Exposes the reference parameters through the generic provider interface without
            // copying them; the sequence is evaluated lazily on each enumeration.
            get { return ReferenceParameters.Cast<IReferenceParameter>(); }
        }
        
        bool IInputOrReferenceParametersProvider<IReferenceParameter>.MayAddNewParameter
        {
            // A new reference parameter may be added only when the block is writable and the
            // object kind allows importing a reference parameter here; the tag lookup passed in
            // returns null for every tag name.
            get { return IsReadOnly == false && AbstractObjectKind.AllowImportOf(this, Variables.ReferenceReferenceParameter.Kind.Instance, tagName => null); }
        }

        AbstractObjectKind IInputOrReferenceParametersProvider<IReferenceParameter>.ParametersKind { get { return Variables.ReferenceReferenceParameter.Kind.Instance; } }

        IReferenceParameter IInputOrReferenceParametersProvider<IReferenceParameter>.AddNewParameter(string name, AbstractType type)
        {
            // Every call throws and no parameter is created.
            throw new InvalidOperationException("Cannot add parameters because the object is readonly");
        }

        public global::System.Collections.Generic.IList<global::BridaNia.ObjectKeys.ObjectKey> UnavailableReferences { get; set; }
        public bool? PendingHiddenStatus { get; set; }
        public bool Unavailable
        {
            // Null and an empty list both count as available; only a non-empty list of unavailable
            // references marks the block unavailable.
            get { return UnavailableReferences != null && !UnavailableReferences.IsEmpty(); }
        }

        // Always true for this element type.
        bool ITopLevelReferenceElement.HiddenWhenIndirectlyReferenced { get { return true; } }

        public long SelfPreviewGeneration { get { return selfPreviewGeneration; } }
        public long ChildrenPreviewGeneration { get { return childrenPreviewGeneration; } }
        public long ChildCollectionsPreviewGeneration { get { return childCollectionsPreviewGeneration; } }

        /// <summary>
        /// Provides a way to know how many times we have rendered Preview or Final_RunTime view for the object or any of its children.
        /// </summary>
        public void IncreasePreviewGeneration(ContentObjectChangeType changeType)
        {
            // InnerIncreasePreviewGeneration returns false when this change type was already
            // recorded in the current command, so the cache invalidation below is registered at
            // most once per kind per command.
            if (InnerIncreasePreviewGeneration(changeType))
            {
                // Maps the change type to a cache kind: Self gives SelfRendering, Children gives
                // ChildrenRendering, and any other value, ChildCollections included, gives
                // ChildCollectionsRendering.
                Operations.CacheType cacheType = (changeType == ContentObjectChangeType.Self) ? Operations.CacheType.SelfRendering :
                            ((changeType == ContentObjectChangeType.Children) ? Operations.CacheType.ChildrenRendering : Operations.CacheType.ChildCollectionsRendering);
                // The callback passed to the invalidation repeats IncreasePreviewGeneration on the
                // object it receives with the same change type, so when it runs that object goes
                // through the same once-per-command check.
                Operations.CreateInvalidateCache(this, cacheType, obj => obj.IncreasePreviewGeneration(changeType));
            }
        }

        private void ExtraInnerIncreasePreviewGeneration(ContentObjectChangeType changeType)
        {
            // Forwards the stamp to every web block instance that refers to this block, so their
            // previews are invalidated in the same command. It calls their inner method directly,
            // so no further cache invalidations are registered for them.
            this.ReferersOfType<IWebBlockInstanceWidget>().Apply(webBlockInstance => webBlockInstance.InnerIncreasePreviewGeneration(changeType));
        }

        // Returns true only when the counter for this change type did not already hold
        // UndoManager.CurrentCommandGeneration. Example: with generation 7 and
        // selfPreviewGeneration 6, a Self change stores 7, notifies the referring instances and
        // returns true; a second Self change in generation 7 returns false and does nothing.
        public bool InnerIncreasePreviewGeneration(ContentObjectChangeType changeType)
        {
            switch (changeType)
            {
                case ContentObjectChangeType.Children:
                    if (childrenPreviewGeneration != UndoManager.CurrentCommandGeneration)
                    {
                        childrenPreviewGeneration = UndoManager.CurrentCommandGeneration;
                        ExtraInnerIncreasePreviewGeneration(changeType);
                        return true;
                    }
                    break;
                case ContentObjectChangeType.Self:
                    if (selfPreviewGeneration != UndoManager.CurrentCommandGeneration)
                    {
                        selfPreviewGeneration = UndoManager.CurrentCommandGeneration;
                        ExtraInnerIncreasePreviewGeneration(changeType);
                        return true;
                    }
                    break;
                // The default branch covers ChildCollections and any other change type. It stamps
                // the children counter too, because a change to a child collection also counts as
                // a change to the children.
                default:
                    if (childCollectionsPreviewGeneration != UndoManager.CurrentCommandGeneration)
                    {
                        childrenPreviewGeneration = UndoManager.CurrentCommandGeneration;
                        // For a change type other than ChildCollections,
                        // childCollectionsPreviewGeneration is left untouched, so the comparison
                        // above does not stop repeats of that type within one command.
                        if (changeType == ContentObjectChangeType.ChildCollections)
                        {
                            childCollectionsPreviewGeneration = UndoManager.CurrentCommandGeneration;
                        }
                        ExtraInnerIncreasePreviewGeneration(changeType);
                        return true;
                    }
                    break;
            }
            return false;
        }

        internal override void OnAfterChildMoved(AbstractObject child, int oldIndexInParent, int newIndexInParent)
        {
            base.OnAfterChildMoved(child, oldIndexInParent, newIndexInParent);
            // The grid layout tracks widget positions, but widgets that are themselves grid
            // children are left out of it, so only other widgets shift its indexes.
            if (child is IWidget && !(child is IGridChildWidget))
            {
                // Runs after the base handler so the grid layout sees the child already at its new
                // index.
                GridLayout.OnAfterChildWidgetMoved(oldIndexInParent, newIndexInParent);
            }
        }

        protected override void OnAfterChildRemoved(AbstractObject child, int oldIndexInParent)
        {
            base.OnAfterChildRemoved(child, oldIndexInParent);
            // Same filter as for moves: removing a grid child widget does not shift the grid
            // layout's indexes.
            if (child is IWidget && !(child is IGridChildWidget))
            {
                GridLayout.OnAfterChildWidgetRemoved(oldIndexInParent);
            }
        }

        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.InnerOnAfterCollectionUpdate(collection, reason);
            // Changes to the reference widgets collection go to the shared widget update handler
            // along with the update reason.
            if (collection == ReferenceWidgetsCollectionMetadata)
            {
                WidgetExtensions.OnWidgetCollectionUpdated(this, reason);
            }
            // Only a reordering of input parameters triggers this; adding or removing one does not
            // reach this branch.
            if (reason == UpdateReason.ChildMoved && collection == InputParametersCollectionMetadata)
            {
                // Every parsed expression that refers to this block is rebound so that it matches
                // the new parameter order.
                this.ReferersOfType<ParsedExpression>().Apply(expr => expr.Rebind());
            }
        }
        
        // Raises a property update for each property that the merge actually wrote. The properties
        // and their order mirror MergeRegularProperties, so a property added to one method must be
        // added to the other, or its merged value will change without an event.
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            // wasSet is true for properties the merge wrote and false for those recorded as
            // skipped.
            if (wasSet(NamePropertyMetadata))
            {
                OnPropertyUpdate(NamePropertyMetadata);
            }
            if (wasSet(DescriptionPropertyMetadata))
            {
                OnPropertyUpdate(DescriptionPropertyMetadata);
            }
            if (wasSet(CachePropertyMetadata))
            {
                OnPropertyUpdate(CachePropertyMetadata);
            }
            if (wasSet(HasValidationBehaviorPropertyMetadata))
            {
                OnPropertyUpdate(HasValidationBehaviorPropertyMetadata);
            }
            if (wasSet(ImagePropertyMetadata))
            {
                OnPropertyUpdate(ImagePropertyMetadata);
            }
            if (wasSet(CallsNotifyWidgetPropertyMetadata))
            {
                OnPropertyUpdate(CallsNotifyWidgetPropertyMetadata);
            }
            if (wasSet(ContainsInvalidEmailWidgetsPropertyMetadata))
            {
                OnPropertyUpdate(ContainsInvalidEmailWidgetsPropertyMetadata);
            }
            if (wasSet(HiddenPropertyMetadata))
            {
                OnPropertyUpdate(HiddenPropertyMetadata);
            }
            if (wasSet(IsNotAjaxSelfRefreshablePropertyMetadata))
            {
                OnPropertyUpdate(IsNotAjaxSelfRefreshablePropertyMetadata);
            }
            if (wasSet(IncludeRuntimeJavascriptPropertyMetadata))
            {
                OnPropertyUpdate(IncludeRuntimeJavascriptPropertyMetadata);
            }
            if (wasSet(CreatedByPropertyMetadata))
            {
                OnPropertyUpdate(CreatedByPropertyMetadata);
            }
            if (wasSet(LastModifiedByPropertyMetadata))
            {
                OnPropertyUpdate(LastModifiedByPropertyMetadata);
            }
            if (wasSet(LastModifiedDatePropertyMetadata))
            {
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            }
            if (wasSet(LastMergedByPropertyMetadata))
            {
                OnPropertyUpdate(LastMergedByPropertyMetadata);
            }
            if (wasSet(LastMergedDatePropertyMetadata))
            {
                OnPropertyUpdate(LastMergedDatePropertyMetadata);
            }
            if (wasSet(OriginalKeyPropertyMetadata))
            {
                OnPropertyUpdate(OriginalKeyPropertyMetadata);
            }
            if (wasSet(OriginalNamePropertyMetadata))
            {
                OnPropertyUpdate(OriginalNamePropertyMetadata);
            }
            if (wasSet(FullSignatureHashPropertyMetadata))
            {
                OnPropertyUpdate(FullSignatureHashPropertyMetadata);
            }
            if (wasSet(CompatibilitySignatureHashPropertyMetadata))
            {
                OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
            }
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            // The matched foreign object is cast directly to ReferenceWebBlock; a match against
            // any other type makes the cast throw InvalidCastException before any property is
            // copied.
            var foreignObj = (ReferenceWebBlock) Match.ForeignObject;
            // Each property follows the same pattern: if the match says to skip it, it is added to
            // skippedProperties so later steps know it kept its local value; otherwise the foreign
            // value is written with SetReason.Merge.
            if (Match.SkipProperty(NamePropertyMetadata))
            {
                skippedProperties.Add(NamePropertyMetadata);
            }
            else
            {
                // Passing SetReason.Merge marks these writes as coming from a merge; the update
                // events are raised separately by CallEventsForMergedProperties.
                SetName(foreignObj.Name, SetReason.Merge);
            }
            if (Match.SkipProperty(DescriptionPropertyMetadata))
            {
                skippedProperties.Add(DescriptionPropertyMetadata);
            }
            else
            {
                SetDescription(foreignObj.Description, SetReason.Merge);
            }
            if (Match.SkipProperty(CachePropertyMetadata))
            {
                skippedProperties.Add(CachePropertyMetadata);
            }
            else
            {
                SetCache(foreignObj.Cache, SetReason.Merge);
            }
            if (Match.SkipProperty(HasValidationBehaviorPropertyMetadata))
            {
                skippedProperties.Add(HasValidationBehaviorPropertyMetadata);
            }
            else
            {
                SetHasValidationBehavior(foreignObj.HasValidationBehavior, SetReason.Merge);
            }
            if (Match.SkipProperty(ImagePropertyMetadata))
            {
                skippedProperties.Add(ImagePropertyMetadata);
            }
            else
            {
                SetImage(foreignObj.Image, SetReason.Merge);
            }
            if (Match.SkipProperty(CallsNotifyWidgetPropertyMetadata))
            {
                skippedProperties.Add(CallsNotifyWidgetPropertyMetadata);
            }
            else
            {
                SetCallsNotifyWidget(foreignObj.CallsNotifyWidget, SetReason.Merge);
            }
            if (Match.SkipProperty(ContainsInvalidEmailWidgetsPropertyMetadata))
            {
                skippedProperties.Add(ContainsInvalidEmailWidgetsPropertyMetadata);
            }
            else
            {
                SetContainsInvalidEmailWidgets(foreignObj.ContainsInvalidEmailWidgets, SetReason.Merge);
            }
            if (Match.SkipProperty(HiddenPropertyMetadata))
            {
                skippedProperties.Add(HiddenPropertyMetadata);
            }
            else
            {
                SetHidden(foreignObj.Hidden, SetReason.Merge);
            }
            if (Match.SkipProperty(IsNotAjaxSelfRefreshablePropertyMetadata))
            {
                skippedProperties.Add(IsNotAjaxSelfRefreshablePropertyMetadata);
            }
            else
            {
                SetIsNotAjaxSelfRefreshable(foreignObj.IsNotAjaxSelfRefreshable, SetReason.Merge);
            }
            if (Match.SkipProperty(IncludeRuntimeJavascriptPropertyMetadata))
            {
                skippedProperties.Add(IncludeRuntimeJavascriptPropertyMetadata);
            }
            else
            {
                SetIncludeRuntimeJavascript(foreignObj.IncludeRuntimeJavascript, SetReason.Merge);
            }
            if (Match.SkipProperty(CreatedByPropertyMetadata))
            {
                skippedProperties.Add(CreatedByPropertyMetadata);
            }
            else
            {
                // Audit properties such as creator, modifier and merge dates are merged like any
                // other property, so unless the match skips them the foreign object's values
                // replace the local ones.
                SetCreatedBy(foreignObj.CreatedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(LastModifiedByPropertyMetadata))
            {
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            }
            else
            {
                SetLastModifiedBy(foreignObj.LastModifiedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
            {
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            }
            else
            {
                SetLastModifiedDate(foreignObj.LastModifiedDate, SetReason.Merge);
            }
            if (Match.SkipProperty(LastMergedByPropertyMetadata))
            {
                skippedProperties.Add(LastMergedByPropertyMetadata);
            }
            else
            {
                SetLastMergedBy(foreignObj.LastMergedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(LastMergedDatePropertyMetadata))
            {
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            }
            else
            {
                SetLastMergedDate(foreignObj.LastMergedDate, SetReason.Merge);
            }
            if (Match.SkipProperty(OriginalKeyPropertyMetadata))
            {
                skippedProperties.Add(OriginalKeyPropertyMetadata);
            }
            else
            {
                // Original key and name are copied from the foreign block as well, which keeps the
                // reference tied to the same source element after a merge.
                SetOriginalKey(foreignObj.OriginalKey, SetReason.Merge);
            }
            if (Match.SkipProperty(OriginalNamePropertyMetadata))
            {
                skippedProperties.Add(OriginalNamePropertyMetadata);
            }
            else
            {
                SetOriginalName(foreignObj.OriginalName, SetReason.Merge);
            }
            if (Match.SkipProperty(FullSignatureHashPropertyMetadata))
            {
                skippedProperties.Add(FullSignatureHashPropertyMetadata);
            }
            else
            {
                // Both signature hashes come from the foreign block rather than being recomputed,
                // so they describe the foreign signature after the merge.
                SetFullSignatureHash(foreignObj.FullSignatureHash, SetReason.Merge);
            }
            if (Match.SkipProperty(CompatibilitySignatureHashPropertyMetadata))
            {
                skippedProperties.Add(CompatibilitySignatureHashPropertyMetadata);
            }
            else
            {
                SetCompatibilitySignatureHash(foreignObj.CompatibilitySignatureHash, SetReason.Merge);
            }
        }

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Creates a new scope entry on every call; nothing here caches it.
            return new ReferenceWebBlockScopeEntry(parent, context, this);
        }

        // Supplies a cache type specific to reference web blocks for the top-level scope entries.
        protected override ScopeCache CreateTopLevelScopeEntriesCache() { return new ReferenceWebBlockScopeCache(this); }
        
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            if (reason == RefreshReason.ImportedObject)
            {
                // Import-specific refresh runs first, before the base refresh, so the base refresh
                // sees the state produced after import.
                this.RefreshStateAfterImport(additionalDataGetter);
            }
            // After import or merge, a missing on-render JavaScript element is created. The new
            // object is not stored here, so any attachment to this block comes from its
            // constructor, which receives this.
            if ((reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) && OnRenderJavascript == null)
            {
                new RichJavaScript(this);
            }
            // The base refresh runs between the structural additions above and the preview updates
            // below.
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            // When the merge or import changed IncludeRuntimeJavascript, both this block's own
            // preview and its referers' previews are invalidated, because the generated output
            // depends on that flag.
            if (wasSet(IncludeRuntimeJavascriptPropertyMetadata))
            {
                this.IncreasePreviewGeneration(ContentObjectChangeType.Self);
                IncreaseReferersPreviewGeneration();
            }
            if (wasSet(HiddenPropertyMetadata))
            {
                // A Hidden change only forces a view refresh; no preview generation is increased
                // for it.
                this.ForceViewRefresh();
            }
        }
        
        // A reference web block must always have a name.
        bool IObjectWithWritableName.NameIsOptional { get { return false; } }
        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor { get { return NamePropertyDescriptor; } }

        PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata { get { return DescriptionPropertyMetadata; } }
        // The complete description is just the block's own description, with nothing added.
        string IObjectWithDescription.CompleteDescription { get { return Description; } }

        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // The order of this list sets the order in which the specific properties are added
                // before CustomizePropertiesOrder runs. Collections are exposed as wrapper
                // descriptors keyed by their collection index and display name.
                return specificProperties ??= new List<IPropertyDescriptor>
                {
                    NamePropertyDescriptor,
                    DescriptionPropertyDescriptor,
                    CachePropertyDescriptor,
                    HasValidationBehaviorPropertyDescriptor,
                    ImagePropertyDescriptor,
                    CallsNotifyWidgetPropertyDescriptor,
                    ContainsInvalidEmailWidgetsPropertyDescriptor,
                    HiddenPropertyDescriptor,
                    IsNotAjaxSelfRefreshablePropertyDescriptor,
                    IncludeRuntimeJavascriptPropertyDescriptor,
                    new ChildrenWrapperPropertyDescriptor(CollectionIndex.StyleSheet, "StyleSheet"),
                    new ChildrenWrapperPropertyDescriptor(CollectionIndex.JavaScript, "JavaScript"),
                    CreatedByPropertyDescriptor,
                    LastModifiedByPropertyDescriptor,
                    LastModifiedDatePropertyDescriptor,
                    LastMergedByPropertyDescriptor,
                    LastMergedDatePropertyDescriptor,
                    OriginalKeyPropertyDescriptor,
                    OriginalNamePropertyDescriptor,
                    FullSignatureHashPropertyDescriptor,
                    CompatibilitySignatureHashPropertyDescriptor,
                    new ChildrenWrapperPropertyDescriptor(CollectionIndex.InputParameters, "InputParameters"),
                    new ChildrenWrapperPropertyDescriptor(CollectionIndex.ReferenceParameters, "ReferenceParameters"),
                    new ChildrenWrapperPropertyDescriptor(CollectionIndex.CustomRuntimeProperties, "CustomRuntimeProperties"),
                    new ChildrenWrapperPropertyDescriptor(CollectionIndex.ValidRuntimeProperty, "ValidRuntimeProperty"),
                    new ChildrenWrapperPropertyDescriptor(CollectionIndex.ReferenceWidgets, "ReferenceWidgets"),
                    new ChildrenWrapperPropertyDescriptor(CollectionIndex.CustomEvents, "CustomEvents"),
                    new ChildrenWrapperPropertyDescriptor(CollectionIndex.OnRenderJavascript, "OnRenderJavascript")
                };
            }
        }
        
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locks on the type because propertyCollection and inheritedProperties are static
                // and shared across all instances. SpecificPropertyCollection is also read inside
                // this lock when the combined list is first built.
                lock (typeof(ReferenceWebBlock))
                {
                    if (inheritedProperties == null)
                    {
                        // This class adds no inherited descriptors of its own, so the inherited
                        // list stays empty and the combined list starts with the specific
                        // descriptors.
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        // Reordering happens once, when the cached list is first built; later
                        // calls return the same list instance.
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
        {
            base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
            // The notify flag affects verification of the blocks that use this one, so the cached
            // verification results of those instances are cleared.
            if (metadata == CallsNotifyWidgetPropertyMetadata)
            {
                // Referers are filtered to instances whose source block is this one, so only
                // instances of this block lose their cached results.
                this.ReferersOfType<WebWidgets.WebBlockInstance>().
                    Where(e => e.SourceWebBlock == this).Apply(o => o.OnNotify.InvalidateSelfVerifyCache());

                // Email block instances clear their own verification cache, not an OnNotify
                // child's as the web block instances do above.
                this.ReferersOfType<WebWidgets.EmailWebBlockInstance>().
                    Where(e => e.SourceWebBlock == this).Apply(o => o.InvalidateSelfVerifyCache());
            }
            // The invalid email widgets flag only affects email block instances, so only their
            // verification caches are cleared.
            if (metadata == ContainsInvalidEmailWidgetsPropertyMetadata)
            {
                this.ReferersOfType<WebWidgets.EmailWebBlockInstance>().
                    Where(e => e.SourceWebBlock == this).Apply(o => o.InvalidateSelfVerifyCache());
            }
            if (metadata == NamePropertyMetadata)
            {
                // A rename invalidates the compilation interface hashes of direct child action
                // signatures, since those hashes depend on the block's name.
                this.GetDirectChildrenOfType<AbstractActionSignature>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
            }
        }

        // The server interface forwards to the IWebBlock implementation, so both return the same
        // sequence.
        IEnumerable<IInputOrReferenceParameter> IServerWebBlock.Parameters { get { return ((IWebBlock)this).Parameters; } }

        IEnumerable<IInputOrReferenceParameter> IWebBlock.Parameters
        {
            get
            {
                // Input parameters come first, followed by reference parameters; the result is a
                // lazy concatenation with no copy made.
                return InputParameters.Cast<IInputOrReferenceParameter>().Concat(
                    ReferenceParameters.Cast<IInputOrReferenceParameter>());
            }
        }
        
        // Placeholders act as the argument parameters for the server placeholder widget interface.
        IEnumerable<IServerPlaceholderWidget> IArgumentParametersProvider<IServerPlaceholderWidget>.Parameters { get { return Placeholders.Cast<IServerPlaceholderWidget>(); } }

        public void SynchronizePlaceholderProviderArguments()
        {
            // Delegates to the shared helper, which works through the placeholder parameters this
            // object exposes.
            ArgumentUtils.SynchronizeProviderArguments<IServerPlaceholderWidget>(this);
        }

        bool IObjectWithSizeProperties.ValidateSizeProperty(PropertyDescriptor property)
        {
            // Returns false for every size property.
            return false;
        }

        public IHtmlElement Root
        {
            get
            {
                // Created on first access and cached in rootHtmlElement; later calls return the
                // same element.
                if (rootHtmlElement == null) { rootHtmlElement = RootHtmlElement.Create(this); }
                return rootHtmlElement;
            }
        }
    }
}
