/*
 * Holds the merge, scope, refresh, toolbar and verification behaviour of a reference web block,
 * plus its nested Kind, which says how such objects are created and where they may sit. During a
 * merge, MergeRegularProperties copies each regular property from the matched foreign object
 * unless the match says to skip it, and reports the skipped ones to the caller. After import or
 * merge, the refresh overrides create missing JavaScript children, and property updates keep the
 * owning module's widgets toolbar cache in line with name, image and hidden changes. Several
 * values are built lazily and cached: the style sheet, the root HTML element, the icons and the
 * property lists. The cache invalidation methods also register an undo callback that runs the same
 * invalidation again.
 */
using static global::ServiceStudio.Model.Variables;
using BridaNia;
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Scope;
using ServiceStudio.Verify;
using Reference = ServiceStudio.Model.Reference;
using global::System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model.NewRuntime
{
    public sealed partial class ReferenceWebBlock : AbstractReferenceWebBlock,
        IReferenceWebBlock,
        ITopLevelReferenceElement,
        IObjectWithWritableName,
        IObjectWithDescription,
        IClientWebBlock,
        IWebBlock,
        IPlaceholdersProvider,
        IWebWidgetOwner,
        IWidgetOwner,
        IObjectWithWebStyleSheet,
        IScreenFlowNode,
        INodeWithFlowInNameUsedInReference,
        IClientPlaceholdersProvider,
        ICustomEventsProvider,
        IObjectWithCustomizableIcon,
        IObjectWithJsMvc, IArgumentParametersProvider<IClientPlaceholderWidget>
    {
        /// <summary>
        /// Cached tree icon, kept apart from the inherited icon field so that Icon and IconForTree
        /// each have their own cache; it is reset to Icon.Empty whenever the image property
        /// changes.
        /// </summary>
        private Icon iconForTree;
        /// <summary>
        /// Static lists are shared by every instance and built at most once, so changing the
        /// descriptors here changes them for all reference web blocks.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Runs the base merge first, then handles fourteen properties in turn with the same
        /// pattern: if the match skips a property, its metadata goes into skippedProperties,
        /// otherwise the foreign value is copied with SetReason.Merge. A property added to this
        /// class needs its own branch here, or it is neither copied nor reported as skipped.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            // A direct cast, so a foreign object of another type throws InvalidCastException
            // before any property is touched.
            var referenceWebBlock = (ReferenceWebBlock) Match.ForeignObject;
            
            // Skipped properties are recorded, not silently ignored, so the caller can tell which
            // values still hold local data after the merge.
            if (Match.SkipProperty(NamePropertyMetadata))
            {
                skippedProperties.Add(NamePropertyMetadata);
            }
            else
            {
                this.SetName(referenceWebBlock.Name, SetReason.Merge);
            }
            
            if (Match.SkipProperty(DescriptionPropertyMetadata))
            {
                skippedProperties.Add(DescriptionPropertyMetadata);
            }
            else
            {
                this.SetDescription(referenceWebBlock.Description, SetReason.Merge);
            }
            
            if (Match.SkipProperty(ImagePropertyMetadata))
            {
                skippedProperties.Add(ImagePropertyMetadata);
            }
            else
            {
                this.SetImage(referenceWebBlock.Image, SetReason.Merge);
            }
            
            if (Match.SkipProperty(HiddenPropertyMetadata))
            {
                skippedProperties.Add(HiddenPropertyMetadata);
            }
            else
            {
                // Copying Hidden goes through InnerOnPropertyUpdate, which during a merge also
                // pushes the new value to the direct input parameter children.
                this.SetHidden(referenceWebBlock.Hidden, SetReason.Merge);
            }
            
            if (Match.SkipProperty(HasScreenDestinationPropertyMetadata))
            {
                skippedProperties.Add(HasScreenDestinationPropertyMetadata);
            }
            else
            {
                this.SetHasScreenDestination(referenceWebBlock.HasScreenDestination, SetReason.Merge);
            }
            
            if (Match.SkipProperty(CreatedByPropertyMetadata))
            {
                skippedProperties.Add(CreatedByPropertyMetadata);
            }
            else
            {
                this.SetCreatedBy(referenceWebBlock.CreatedBy, SetReason.Merge);
            }
            
            if (Match.SkipProperty(LastModifiedByPropertyMetadata))
            {
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            }
            else
            {
                this.SetLastModifiedBy(referenceWebBlock.LastModifiedBy, SetReason.Merge);
            }
            
            if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
            {
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            }
            else
            {
                this.SetLastModifiedDate(referenceWebBlock.LastModifiedDate, SetReason.Merge);
            }
            
            if (Match.SkipProperty(LastMergedByPropertyMetadata))
            {
                skippedProperties.Add(LastMergedByPropertyMetadata);
            }
            else
            {
                this.SetLastMergedBy(referenceWebBlock.LastMergedBy, SetReason.Merge);
            }
            
            if (Match.SkipProperty(LastMergedDatePropertyMetadata))
            {
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            }
            else
            {
                this.SetLastMergedDate(referenceWebBlock.LastMergedDate, SetReason.Merge);
            }
            
            if (Match.SkipProperty(OriginalKeyPropertyMetadata))
            {
                skippedProperties.Add(OriginalKeyPropertyMetadata);
            }
            else
            {
                // The original key and name are merged like any other property, so they follow the
                // foreign object unless the match skips them.
                this.SetOriginalKey(referenceWebBlock.OriginalKey, SetReason.Merge);
            }
            
            if (Match.SkipProperty(OriginalNamePropertyMetadata))
            {
                skippedProperties.Add(OriginalNamePropertyMetadata);
            }
            else
            {
                this.SetOriginalName(referenceWebBlock.OriginalName, SetReason.Merge);
            }
            
            if (Match.SkipProperty(FullSignatureHashPropertyMetadata))
            {
                skippedProperties.Add(FullSignatureHashPropertyMetadata);
            }
            else
            {
                // Both signature hashes are taken as stored on the foreign object; nothing here
                // recomputes them.
                this.SetFullSignatureHash(referenceWebBlock.FullSignatureHash, SetReason.Merge);
            }
            
            if (Match.SkipProperty(CompatibilitySignatureHashPropertyMetadata))
            {
                skippedProperties.Add(CompatibilitySignatureHashPropertyMetadata);
            }
            else
            {
                this.SetCompatibilitySignatureHash(referenceWebBlock.CompatibilitySignatureHash, SetReason.Merge);
            }
        }

        /// <summary>
        /// Each scope lookup gets a new entry tied to this block and the given parent and context;
        /// nothing is cached at this level.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new ReferenceWebBlockScopeEntry(parent, context, this);
        }

        /// <summary>
        /// The top-level scope cache is created here, while invalidating it for OnRenderJavascript
        /// happens in OnAfterCollectionUpdate.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ReferenceWebBlockScopeCache(this);
        }
        
        /// <summary>
        /// Order matters: import-specific refresh runs first, then missing script children are
        /// created, then the base refresh, and only after that the view refresh for a changed
        /// Hidden value. A merged object skips RefreshStateAfterImport but still gets its script
        /// children.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            if (reason == RefreshReason.ImportedObject)
            {
                this.RefreshStateAfterImport(additionalDataGetter);
            }
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // JavaScript is created only when the owning module's RuntimeKind shares at least
                // one flag with the mask in this test; the owner is passed to the constructor and
                // the new object is not kept in a local.
                if (JavaScript == null && (OwnerESpace.RuntimeKind & (RuntimeKind)123) != 0)
                {
                    new JavaScript(this);
                }
                // Unlike JavaScript, the on-render script is created whatever the module's runtime
                // kind.
                if (OnRenderJavascript == null)
                {
                    new RichJavaScript(this);
                }
            }
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            // The check runs after the base refresh, so the forced view refresh sees the fully
            // refreshed state.
            if (wasSet(HiddenPropertyMetadata))
            {
                ForceViewRefresh(true);
            }
        }

        #region IObjectWithWritableName members

        /// <summary>
        /// The name is required for this object, so it can never be left empty through the
        /// writable-name interface.
        /// </summary>
        bool IObjectWithWritableName.NameIsOptional
        {
            get {return false;}
        }
        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
        {
            get {return NamePropertyDescriptor;}
        }
        
        #endregion
        
        #region IObjectWithDescription

        PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata
        {
            get { return DescriptionPropertyMetadata; }
        }
        
        /// <summary>
        /// No extra text is added, so the complete description is exactly the Description property.
        /// </summary>
        string IObjectWithDescription.CompleteDescription
        {
            get { return Description; }
        }

        
        #endregion

        /// <summary>
        /// Built on the first read and then reused. The list order is the order in which
        /// descriptors are declared; CustomizePropertiesOrder later reorders only the combined copy
        /// built in PropertyCollection.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        NamePropertyDescriptor,
                        DescriptionPropertyDescriptor,
                        ImagePropertyDescriptor,
                        HiddenPropertyDescriptor,
                        HasScreenDestinationPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.StyleSheet, nameof(StyleSheet)),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.JavaScript, nameof(JavaScript)),
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        OriginalKeyPropertyDescriptor,
                        OriginalNamePropertyDescriptor,
                        FullSignatureHashPropertyDescriptor,
                        CompatibilitySignatureHashPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.InputParameters, nameof(InputParameters)),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ReferenceWidgets, nameof(ReferenceWidgets)),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.OnRenderJavascript, nameof(OnRenderJavascript)),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.CustomEvents, nameof(CustomEvents))
                    };
                }

                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locking on the type object makes the shared static lists get built by one thread
                // at a time, including the call into SpecificPropertyCollection below.
                lock (typeof(ReferenceWebBlock))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }
                    if (propertyCollection == null)
                    {
                        // A new list is filled from the other two, so the reordering below changes
                        // propertyCollection but leaves specificProperties in its declared order.
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);

                        // Moves OriginalName right after Name, on top of whatever order the base
                        // class applies.
                        CustomizePropertiesOrder(propertyCollection);

                    }
                    return propertyCollection;
                }
            }
        }

        /// <summary>
        /// A rename makes every direct child action signature drop its compilation interface
        /// hashes, because the block name takes part in them.
        /// </summary>
        protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
        {
            base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

            if (metadata == NamePropertyMetadata)
            {
                this.GetDirectChildrenOfType<AbstractActionSignature>()
                    .Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
            }
        }
        
        protected override void OnBeforeDelete()
        {
            base.OnBeforeDelete();
            // The block leaves the widgets toolbar after the base cleanup, so the cache holds no
            // entry for a deleted object.
            OwnerESpace.WidgetsToolbarCache.RemoveObjectFromToolbar(this);
        }

        IEnumerable<IInputOrReferenceParameter> IWebBlock.Parameters
        {
            get { return InputParameters; }
        }

        /// <summary>
        /// LINQ Cast throws InvalidCastException when enumerated if any placeholder does not
        /// implement IClientPlaceholderWidget.
        /// </summary>
        IEnumerable<IClientPlaceholderWidget> IArgumentParametersProvider<IClientPlaceholderWidget>.Parameters
        {
            get { return Placeholders.Cast<IClientPlaceholderWidget>(); }
        }

        /// <summary>
        /// Brings the arguments of this provider in line with its client placeholder parameters
        /// through the shared extension method.
        /// </summary>
        public void SynchronizePlaceholderProviderArguments()
        {
            this.SynchronizeProviderArguments<IClientPlaceholderWidget>();
        }

        #region On Demand

        /// <summary>
        /// Created on first use of Root and never reset in this class, so the same element is
        /// returned for the object's lifetime.
        /// </summary>
        private IHtmlElement rootHtmlElement;

        public IHtmlElement Root
        {
            get
            {
                if (rootHtmlElement == null)
                {
                    rootHtmlElement = RootHtmlElement.Create(this);
                }
                return rootHtmlElement;
            }
        }

        #endregion

        #region IWidgetOwner Members

        private VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
        {
            return visitor.OnEnter((IWidgetOwner) this);
        }

        private void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
        {
            visitor.OnExit((IWidgetOwner) this);
        }

        /// <summary>
        /// Visits in a fixed order: enter on the owner, each child through AcceptInChildren, then
        /// exit on the owner.
        /// </summary>
        public void Accept(RecursiveWidgetVisitor visitor)
        {
            CallOnEnterOfVisitor(visitor);
            WidgetExtensions.AcceptInChildren(this, visitor);
            CallOnExitOfVisitor(visitor);
        }
        #endregion

        internal override void OnAfterRefererRemoved(IReferer referer)
        {
            base.OnAfterRefererRemoved(referer);

            // The base handling runs first, then the block-specific handling for the removed
            // referer.
            this.OnBlockRefererRemoved(referer);
        }

        /// <summary>
        /// Counter that only grows; readers can compare it with a value they saw before to tell
        /// whether the widget count changed since then.
        /// </summary>
        private long widgetCountGeneration = 0;

        public long WidgetCountGeneration
        {
            get
            {
                return widgetCountGeneration;
            }
        }

        /// <summary>
        /// The undo callback registered first calls this same method, so undoing increments the
        /// counter again instead of restoring it: a change takes it from 4 to 5 and the undo from 5
        /// to 6, which still differs from every earlier value.
        /// </summary>
        public void IncreaseWidgetCountGeneration()
        {
            Undo.Operations.CreateInvalidateCache(this, Undo.Operations.CacheType.WidgetCountGeneration, (ReferenceWebBlock obj) => { obj.IncreaseWidgetCountGeneration(); });
            ++widgetCountGeneration;
        }

        /// <summary>
        /// The name used by a referer comes from the screen flow rules, so blocks and screens
        /// resolve names the same way.
        /// </summary>
        public override string GetNameUsedInReference(AbstractObject referer)
        {
            return Flows.AbstractScreenFlow.GetNameUsedInReference(this, referer);
        }

        public override string GetDisplayNameUsedInReference(AbstractObject referer)
        {
             return Flows.AbstractScreenFlow.GetDisplayNameUsedInReference((IReferedByName) this, referer);
        }

        #region ApplicableStyleSheet

        /// <summary>
        /// Clears the cached style sheet so the next read of ApplicableStyleSheet builds a new one;
        /// the undo callback runs the same clearing.
        /// </summary>
        public void InvalidateApplicableStyleSheetCache()
        {
            Undo.Operations.CreateInvalidateCache(this, Undo.Operations.CacheType.CombinedStyleSheet, (ReferenceWebBlock obj) => { obj.InvalidateApplicableStyleSheetCache(); });
            applicableStyleSheet = null;
        }

        private CombinedWebStyleSheet applicableStyleSheet = null;
        /// <summary>
        /// Built from this object as a web widget owner on the first read after creation or
        /// invalidation.
        /// </summary>
        public CombinedWebStyleSheet ApplicableStyleSheet
        {
            get
            {
                if (applicableStyleSheet == null)
                {
                    applicableStyleSheet = new CombinedWebStyleSheet((IWebWidgetOwner) this);
                }
                return applicableStyleSheet;
            }
        }

        /// <summary>
        /// Lets callers check the cache without the getter creating the style sheet as a side
        /// effect.
        /// </summary>
        public bool IsApplicableStyleSheetUndefined()
        {
            return this.applicableStyleSheet == null;
        }

        #endregion

        #region ITopLevelReferenceElement

        bool ITopLevelReferenceElement.Hidden
        {
            get { return Hidden; }
            // Hidden can be written through this interface, which goes through the normal property
            // update path.
            set { Hidden = value; }
        }

        #endregion

        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.OnAfterCollectionUpdate(collection, reason);

            // Changing the input parameters invalidates the on-render script's top-level scope
            // caches, since the parameters it can see have changed; without an on-render script
            // there is nothing to invalidate.
            if(collection == InputParametersCollectionMetadata
              && OnRenderJavascript != null)
               OnRenderJavascript.InvalidateTopLevelScopeEntriesCaches();
        }

        /// <summary>
        /// The base icon is the fallback, and the inherited icon field is the cache that
        /// GetEffectiveIcon reads and writes.
        /// </summary>
        public override Icon Icon
        {
            get
            {
                return this.GetEffectiveIcon(base.Icon, ref icon);
            }
        }

        public override Icon IconForTree
        {
            get
            {
                // Uses the same base icon as Icon but its own cache field, so the two values are
                // handled apart.
                return this.GetEffectiveIcon(base.Icon, ref iconForTree);
            }
        }

        #region IObjectWithWebStyleSheet Members

        AbstractStyleSheet IObjectWithWebStyleSheet.StyleSheet
        {
            get { return StyleSheet; }
        }

        #endregion

        #region IClientWebBlock Members

        bool IClientWebBlock.HasScreenData
        {
            // This block reports that it has no screen data.
            get { return false; }
        }

        #endregion
        #region IPlaceholderOwner Members
        public IEnumerable<IPlaceholderWidget> Placeholders
        {
            // Placeholders are searched only inside the reference widgets collection, at any depth
            // below it.
            get { return this.GetAllChildrenOfType<IPlaceholderWidget>(ReferenceWidgetsCollectionMetadata); }
        }
        #endregion
        /// <summary>
        /// Only the root folder, with an empty folderName, lists the placeholders; any named folder
        /// shows nothing.
        /// </summary>
        public override IEnumerable<AbstractObject> CustomViewChildren(bool groupByOwner, string folderName, MergeContext context)
        {
            if (StringUtils.IsEmpty(folderName))
            {
                return Placeholders.Cast<AbstractObject>();
            }

            return Enumerable.Empty<AbstractObject>();
        }

        public override IEnumerable<AbstractObject> GetChildCollectionForGlobalKey(CollectionIndex collectionIndex)
        {
            // Global keys for child widgets resolve against the placeholders, not against any
            // other children; other collection indexes use the base lookup.
            if (collectionIndex == CollectionIndex.ChildWidgets)
            {
                return Placeholders.Cast<AbstractObject>();
            }
            
            return base.GetChildCollectionForGlobalKey(collectionIndex);
        }

        protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
        {
            base.CustomizePropertiesOrder(properties);

            properties.MoveAfter(OriginalNamePropertyDescriptor, NamePropertyDescriptor);
        }

        #region ICustomEventsProvider

        /// <summary>
        /// Exposes custom events through the interface with a LINQ Cast, which throws when
        /// enumerated if an item does not implement ICustomEvent.
        /// </summary>
        IEnumerable<ICustomEvent> ICustomEventsProvider.CustomEvents { get { return this.CustomEvents.Cast<ICustomEvent>(); } }

        #endregion
        /// <summary>
        /// True once a design-time JavaScript child exists, which InnerRefreshState creates only
        /// for some runtime kinds.
        /// </summary>
        public bool HasDesigntimeJavascript => this.JavaScript != null;

        #region Refresh State

        /// <summary>
        /// After the base refresh, an imported block whose image was set is added to the toolbar
        /// cache only if it is also valid for the toolbar; merges and other reasons do not add it
        /// here.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);

            if (wasSet(ImagePropertyMetadata)
                && IsValidForToolbar()
                && reason == RefreshReason.ImportedObject)
            {
                OwnerESpace.WidgetsToolbarCache.AddOrUpdateObjectToToolbar(this);
            }
        }

        #endregion

        /// <summary>
        /// Name, image and hidden changes decide whether the block is shown in the toolbar: for
        /// example, setting Hidden so the block is no longer user visible fails IsValidForToolbar,
        /// and the block is removed from the toolbar cache.
        /// </summary>
        protected override void InnerOnPropertyUpdate(PropertyMetadata metadata)
        {
            base.InnerOnPropertyUpdate(metadata);

            if (metadata == NamePropertyMetadata
                || metadata == ImagePropertyMetadata
                || metadata == HiddenPropertyMetadata)
            {
                if (IsValidForToolbar())
                {
                    OwnerESpace.WidgetsToolbarCache.AddOrUpdateObjectToToolbar(this);
                }
                else
                {
                    OwnerESpace.WidgetsToolbarCache.RemoveObjectFromToolbar(this);
                }
            }
            
            // Only during a merge does a change to Hidden get copied to direct input parameter
            // children; edits outside a merge leave those parameters as they are.
            if (metadata == HiddenPropertyMetadata && IsMerging)
            {
                DirectChildren.OfType<ReferenceSerializableInputParameter>()
                    .Apply(c => c.Hidden = Hidden);
            }
            
            // A new image clears both cached icons, so stale values are not returned by Icon or
            // IconForTree.
            if (metadata == ImagePropertyMetadata)
            {
                icon = Icon.Empty;
                iconForTree = Icon.Empty;
            }
        }
        
        public override bool IsValidForToolbar()
        {
            // A block needs both to be user visible and to have an image to appear in the toolbar;
            // a null image alone keeps it out.
            return IsUserVisible && Image != null;
        }
        
        protected override bool IsHidden => Hidden;

        protected override IEnumerable<ReferenceSerializableInputParameter> GetInputParameters()
        {
            return InputParameters;
        }

        /// <summary>
        /// For a hidden block, after the base fix, the input parameters of each custom event have
        /// their non-basic types turned into text.
        /// </summary>
        public override void FixParameterTypes()
        {
            base.FixParameterTypes();

            if (IsHidden)
            {
                this.ConvertNonBasicTypesToText(CustomEvents.SelectMany(e => e.InputParameters));
            }
        }

        /// <summary>
        /// Hidden blocks get only the base verification messages; the checks below run for visible
        /// blocks only.
        /// </summary>
        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);

            if (IsHidden)
            {
                return;
            }

            if (this.OwnerESpace.IsReactiveEspace)
            {
                // When no Reference is found, the null-coalescing falls back to false and no
                // message is added.
                var parentRef = this.FindParentOrSelf<Reference>();
                if (parentRef?.IsMobileEspace ?? false)
                {
                    addMessage(new VerifyMessage(this, VerifyMessageId.InvalidReferenceInReactiveType, this.DisplayName));
                }
            }

            // A block from a mobile module that has a screen destination is flagged when its
            // parent Reference is reactive.
            if (this.OwnerESpace.IsMobileEspace && this.HasScreenDestination && this.FindParent<Reference>().IsReactiveEspace)
            {
                addMessage(new VerifyMessage(this, VerifyMessageId.InvalidNRBlockWithNavigations, this.DisplayName));
            }
        }

        public sealed partial class Kind : AbstractReferenceWebBlockKind<Kind>
        {
            private static readonly Icon _icon;
            /// <summary>
            /// The Kind describes these objects for loading, merging, the module tree and help,
            /// with fixed values for each setting.
            /// </summary>
            public override string TagName
            {
                get { return "NewRuntime.ReferenceWebBlock"; }
            }
            public override string DisplayName
            {
                get { return "Block"; }
            }
            public override Icon Icon
            {
                get { return _icon; }
            }
            /// <summary>
            /// Loading and merging build the same object type from the given key; property values
            /// are filled in afterwards by the caller.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceWebBlock(key);
            }
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceWebBlock(key);
            }
            public override string ESpaceTreeTab
            {
                get { return "Interface"; }
            }

            /// <summary>
            /// Every object of this kind goes to the same tab, whatever its own state.
            /// </summary>
            public override string GetESpaceTreeTabForObject(AbstractObject obj)
            {
                return ESpaceTreeTab;
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Both rules must hold: the base check and a parent of the reference web flow
                // kind; any other parent kind is refused.
                return base.BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<ReferenceWebFlow.Kind>.Instance;
            }

            public override bool IsShownInESpaceTree
            {
                get { return true; }
            }

            public override RuntimeKind RuntimeKind
            {
                get { return (RuntimeKind)58;}
            }
            public override bool IsCompilationUnit
            {
                get { return true; }
            }
            public override int PropertyHelpId
            {
                get { return 1006; }
            }
            public override int HelpId
            {
                get { return 17087; }
            }
            public override bool StoresTextResources
            {
                get { return false; }
            }
            public override string DocName
            {
                get { return "WebBlockReference"; }
            }
            public override bool CountReferers
            {
                get { return true; }
            }
            public override bool DocSummary
            {
                get { return true; }
            }
            public override bool IsTopLevelReferenceElement
            {
                get { return true; }
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get { return SoftwareUnitClass.WebWidgetEvents_AbstractSubmitWidgetOnClickEvent; }
            }
        }
    }
}
