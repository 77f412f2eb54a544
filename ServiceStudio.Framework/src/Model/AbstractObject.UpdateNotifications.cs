using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.ModelEvents;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{

    public abstract partial class AbstractObject : BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, IComparable, ServiceStudio.Framework.Recorder.IRecordable, ServiceStudio.Common.Observability.ILoggable, IObjectWithProxyForTelemetry, ServiceStudio.Framework.Commands.IObjectCommandTarget
    {
        protected AbstractObject parent;
        private HashSet<CollectionIndex> saveCaches;
        private bool nameClashPending;
        private bool insideOnBeforeNameChange;
        private bool isSettingName;
        private Guid lastModifiedByCommand;
        private CollectionMetadata _collectionMetadata;
        internal void OnCollectionUpdate(CollectionMetadata metadata, UpdateReason reason, Metadata originalChangeMetadata = null, AbstractObject originalChangeMetadataOwner = null, bool ignoreChangeTracking = false)
        {
            // Loading, importing, zombie and system objects, and objects built during system
            // structure creation, are never tracked.
            if (IsLoadingOrImporting || IsZombie || AbstractObjectKind.IsSystemObject || FromSystemStructure || OwnerESpace.IsCreatingSystemStructures) return;
            EnterWriteLock();
            try
            {
                // During the merge delete step, deletions are only registered in the match tree
                // and none of the cache or view updates below run.
                if (reason == UpdateReason.ChildDeleted && MergeStep == MergeStep.DeleteObjects)
                {
                    MatchTree.RegisterDeletion(this, metadata);
                    return;
                }

                // A ChildUpdated reason always carries both the originating metadata and its
                // owner. No other reason carries either. Property changes go through
                // OnPropertyUpdate instead.
                DebugExtensions.MustBeEqualTo((reason == UpdateReason.ChildUpdated), (originalChangeMetadata != null));
                DebugExtensions.MustBeEqualTo((reason == UpdateReason.ChildUpdated), (originalChangeMetadataOwner != null));
                DebugExtensions.MustNotBeEqualTo(reason, UpdateReason.PropertyChanged);
                if (metadata.IsCacheable)
                {
                    InvalidateSaveCache(metadata.Index);
                }
                // A child update does not change this object's own collections, so the verify
                // cache and the child view generation are left untouched.
                if (reason != UpdateReason.ChildUpdated)
                {
                    InvalidateSelfVerifyCache();
                    IncreaseChildCollectionsViewGeneration();
                    if (metadata.IsIncludedInParentScopeEntryChildren)
                    {
                        IncreaseScopeEntryChildrenGeneration();
                    }
                    // A flow is presented through its owning node, so the node's child views are
                    // refreshed as well.
                    INodeWithFlow nodeWithFlow = parent as INodeWithFlow;
                    if (nodeWithFlow != null && nodeWithFlow.Flow == this)
                    {
                        parent.IncreaseChildCollectionsViewGeneration();
                    }
                }
                InnerOnUpdate(metadata, reason, originalChangeMetadata, originalChangeMetadataOwner, () =>
                {
                    OnAfterCollectionUpdate(metadata, reason);
                }, ignoreChangeTracking);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        protected virtual IEnumerable<ParsedExpression> GetRefererExpressions()
        {
            return this.ReferersOfType<ParsedExpression>();
        }

        protected void RebindRefererExpressions(PropertyMetadata metadataThatTriggeredTheRebind)
        {
            // Iterates over a copy, because rebinding can alter the referer list while it is being
            // enumerated.
            foreach (var refererExpression in GetRefererExpressions().ToArray())
            {
                // only rebind if parent or the triggering PropertyMetadata is different. This is mostly to accommodate Scope Entry names calculation
                // when the children are namedObject with $NameParent property. Since multiple properties can be in the same expression we use the last metadata
                // that triggered the RebindRefererExpressions to compare
                if (refererExpression.GetParent() != this || refererExpression.AssociatedProperty.PropertyMetadata != metadataThatTriggeredTheRebind)
                {
                    refererExpression.Rebind(null);
                }
            }
        }

        protected virtual void InnerOnPropertyUpdate(PropertyMetadata metadata)
        {
        }

        protected internal void OnPropertyUpdate(PropertyMetadata metadata)
        {
            if (IsLoadingOrImporting || IsZombie || AbstractObjectKind.IsSystemObject || FromSystemStructure) return;
            EnterWriteLock();
            try
            {
                // Property objects, other than expression objects, are expected to be reference
                // expressions whose text changed. They take a shortened path and skip the rest of
                // this method.
                var propertyObject = this as IPropertyObject;
                if (propertyObject != null && !(this is AbstractObjectExpression))
                {
                    DebugExtensions.MustBe<ReferenceExpression>(this);
                    DebugExtensions.MustBe(metadata, ReferenceExpression.TextPropertyMetadata);
                    OnPropertyObjectUpdate(propertyObject);
                    return;
                }

                // During these merge steps, changes are only recorded for objects outside the
                // merge tree or without a pending merge action. Events are raised later, in
                // CallEventsForMergedProperties.
                if (MergeStep.IsOneOf(MergeStep.CreateObjects, MergeStep.MergeProperties, MergeStep.MergeMergeableProperties, MergeStep.DeleteObjects))
                {
                    if (match == null || !match.MergeAction.NeedMergeAction())
                    {
                        MatchTree.RegisterPropertyChangeOutsideMergeTree(this, metadata);
                    }
                    return;
                }

                if (metadata.AffectsValidation)
                {
                    InvalidateSelfVerifyCache();
                }

                if (metadata.AffectsReferersValidation)
                {
                    // Copied for the same reason: invalidating a referer can change Referers.
                    foreach (var referer in Referers.ToArray())
                    {
                        referer.InvalidateSelfVerifyCache();
                    }
                }

                if (metadata.AffectsRefererExpressionsTypes)
                {
                    RebindRefererExpressions(metadata);
                    if (this is AbstractOutputParameter)
                    {
                        // An output parameter of a function also changes the type of calls to that
                        // function, so expressions referring to the function are rebound too.
                        IAction action = parent as IAction;
                        if (action != null && action.IsFunction)
                            parent.RebindRefererExpressions(metadata);
                    }
                }

                if (metadata.AffectsScopeChildren)
                {
                    IncreaseScopeEntryChildrenGeneration();
                }

                if (metadata.IsNameProperty && !nameClashPending)
                {
                    OnAfterNameChange();
                    // DO NOT move this line inside OnBeforeNameChange
                    // OnBeforeNameChange is called by the setter when "allows" the name change but after merge the setter is not called
                    // preventing the merge tree to be updated in cases where the abstract object doesn't log .LogNameChange("name")
                    ModelEventsHandler.ChangingName(this);
                }

                InnerOnUpdate(metadata, UpdateReason.PropertyChanged, null, null, () =>
                {
                    // during merge, after merge properties, we'll try to refresh states
                    // again during merge clean
                    if (MergeStep != MergeStep.CallEventsForMergedProperties)
                    {
                        // During the CallEventsForMergedProperties step, state is refreshed later
                        // in the merge clean-up instead of here.
                        RefreshState(RefreshReason.ChangedProperty, p => p == metadata, null);
                    }
                }, false);

                InnerOnPropertyUpdate(metadata);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        protected void RegisterDelayedAction(Action action)
        {
            // An eSpace that is not registered has no delayed-action queue to drain, so the action
            // runs immediately.
            if (ESpaceInstances.IsUnregisteredESpace(OwnerESpace))
            {
                action();
                return;
            }
            OwnerESpace.AddDelayedAction(action);
        }

        protected void OnAfterNameChange()
        {
            RecursiveInvalidateVerifyCacheIfContainsMessage();

            BridaNia.MetaModel.CompoundKeys.CompoundKey[] referrerCompoundKeys = GetRefererCompoundKeys().ToArray();
            foreach (var refererCompoundKey in referrerCompoundKeys)
            {
                // Referers are only known by compound key here, so their verify messages are
                // invalidated by resolving each key against this object.
                OwnerESpace.InvalidateVerifyCacheIfContainsMessages(CompoundKeyResolver.GetObjectKey(refererCompoundKey, this));
            }

            var referedInScope = this as IReferedInScope;
            if (referedInScope != null) referedInScope.InvalidateTopLevelScopeEntriesCachesOfPossibleReferers();
            if (parent != null && CollectionMetadata.IsIncludedInParentScopeEntryChildren)
            {
                parent.IncreaseScopeEntryChildrenGeneration();
            }

            if (!StringUtils.IsEmpty(ParentAggregatorScopeEntry))
            {
                OwnerESpace.InvalidateAggregatorScopeEntryChildrenGeneration(ParentAggregatorScopeEntry);
            }

            if (!nameClashPending)
            {
                var referedByName = this as IReferedByName;
                if (referedByName != null)
                {
                    OwnerESpace.OnReferedByNameNameChange(referedByName);

                    // this doesn't need to be delayed because the enclosing if
                    // means that this is not being called while merging
                    foreach (var referer in Referers.ToArray())
                    {
                        referer.OnReferedObjectNameChangeWhenLoaded(this);
                    }
                }
                HandleRebindCustomSynchronizationsAfterNameChangeAndDelete();
            }

            if (parent != null && !CollectionMetadata.IsSequence)
            {
                parent.IncreaseChildCollectionsViewGeneration();
            }

            // Children whose names are built from this name are renamed implicitly, so they repeat
            // the whole after-rename processing and refresh their referers.
            ForEachNameUsedInReferenceDependentChildren(obj =>
                {
                    obj.OnAfterNameChange();
                    obj.IncreaseViewGenerationAndRefreshReferers(true);
                }
            );

            ((IEnumerable<ParsedExpression>)this.ReferersOfType<ParsedExpression>().ToArray()).Apply(exp => exp.Rebind(null));
        }
        protected static void OnPropertyObjectUpdate(IPropertyObject propertyObject)
        {
            AbstractObject aobj = propertyObject.AsAbstractObject;
            // The parent is checked for loading, since a property object's state follows its
            // owner.
            if (aobj.IsZombie || aobj.GetParent().IsLoadingOrImporting)
            {
                return;
            }
            if (aobj.verifyCache != null)
            {
                // invalidate self verify cache
                aobj.InvalidateSelfVerifyCache();
            }
            var metadata = propertyObject.AssociatedProperty.PropertyMetadata;
            if (aobj.hashAggregator != null)
            {
                aobj.hashAggregator.CheckHashesToInvalidate(metadata, aobj, null, null);
            }
            // The change is reported as originating from the property object itself, with change
            // tracking enabled.
            aobj.NotifyParentOfUpdate(metadata, aobj, false);
            aobj.TouchLastModifiedByCommand();
            aobj.OwnerESpace.ModelFeaturesManager.RecalculateUsages(aobj);
        }
        /// <summary>
        /// This is the command Id of the last command that modified this model element or one of its descendents.
        /// See <see cref="AbstractObject.TouchLastModifiedByCommand()"/>.
        /// </summary>
        public Guid LastModifiedByCommand
        {
            get { return lastModifiedByCommand; }
        }

        /// <summary>
        /// Updates the (affected part of the) model to reflect that this object has been
        /// modified, or one or more of it's descendent model objects. <br />
        /// When the model is modified this method should be called explicitly, with the exception
        /// of <see cref="OnCollectionUpdate"/> and <see cref="OnPropertyUpdate"/>. <see cref="OnCollectionUpdate"/> and
        /// <see cref="OnPropertyUpdate"/> will call this method as well.<br />
        /// This method is typically called automatically from <see cref="OnCollectionUpdate"/> and
        /// <see cref="OnPropertyUpdate"/>. When needed you can call these two methods explicitly in
        /// your code. <br />
        /// It is always safe to call this method.
        /// </summary>
        protected void TouchLastModifiedByCommand()
        {
            // Guid.Empty means no command is running, so nothing is recorded and ancestors keep
            // their previous ids.
            var commandId = UndoManager.GetCurrentCommandId(ownerESpace);
            if (commandId != Guid.Empty)
            {
                TouchLastModifiedByCommand(commandId);
            }
        }

        private void TouchLastModifiedByCommand(Guid commandId)
        {
            // Only merge units record the command id. Other objects simply pass the touch up to
            // their parent.
            if (IsMergeUnit)
            {
                if (commandId == lastModifiedByCommand)
                {
                    // An earlier touch for this command has already walked past this merge unit to
                    // its ancestors, so the walk stops here.
                    return;
                }
                TouchLastModifiedOperation.Touch(this, commandId);
            }

            var parent = GetParent();
            if (parent != null)
            {
                parent.TouchLastModifiedByCommand(commandId);
            }
        }

        /// <summary>
        /// This is a special use method that should be used in very specific situations.<br />
        /// It was created to support a special hack that was necessary to sucessfully run a
        /// database operation after the database configuration has changed and make the commit
        /// also work. Basically, the database operation that was added for the database name
        /// change was modifying the database environment, which the LastModifiedByCommand value.
        /// The commit command was ignoring this Content because its LastModifiedByCommand was different
        /// from the commit command id. In this specific case, after the database opreation had been completed
        /// this method is called to update the LastModifiedByCommand value with the command id of the
        /// commit command.
        /// </summary>
        public void UpgradeLastModifiedByCommand(Guid commandId)
        {
            lastModifiedByCommand = commandId;
        }


        private bool ShouldRefreshReferersViewGeneration(Metadata metadata, UpdateReason reason, Metadata originalChangeMetadataForChildUpdatedReason, AbstractObject originalChangeMetadataOwnerForChildUpdatedReason)
        {
            // Widgets only refresh their referers' view generation for changes that come up from
            // children, not for their own collection changes.
            if (this is AbstractWidget && reason != UpdateReason.ChildUpdated)
            {
                return false;
            }

            return true;
        }

        private void InnerOnUpdate(Metadata metadata, UpdateReason reason, Metadata originalChangeMetadataForChildUpdatedReason, AbstractObject originalChangeMetadataOwnerForChildUpdatedReason, Action beforeParentNotification, bool ignoreChangeTracking)
        {
            IncreaseViewGenerationAndRefreshReferers(ShouldRefreshReferersViewGeneration(metadata, reason, originalChangeMetadataForChildUpdatedReason, originalChangeMetadataOwnerForChildUpdatedReason));
            InvalidateDependentsOnPropertyOrCollectionChange(metadata);
            TouchLastModifiedByCommand();
            hashAggregator.CheckHashesToInvalidate(metadata, this, originalChangeMetadataForChildUpdatedReason, originalChangeMetadataOwnerForChildUpdatedReason);

            // Only changes included in the signature, for both this metadata and any originating
            // child metadata, notify the top-level element. Public properties and deletions in
            // passive elements notify it even when excluded.
            if (!metadata.ExcludeFromSignature &&
                (originalChangeMetadataForChildUpdatedReason == null || !originalChangeMetadataForChildUpdatedReason.ExcludeFromSignature))
            {
                if (this is ITopLevelReferenceableElement topLevelReferenceableElement)
                {
                    // Each notification starts from an empty visited set, so elements reached in a
                    // previous notification are processed again.
                    var visitedElementKeys = new HashSet<ITopLevelReferenceableElement>();
                    OwnerESpace.OnTopLevelReferenceableElementChanged(topLevelReferenceableElement, visitedElementKeys);
                }
            }
            else if ((metadata as PropertyMetadata) is { IsPublicProperty: true })
            {
                var processedElements = new HashSet<ITopLevelReferenceableElement>();
                // This cast assumes that any object with a public property excluded from the
                // signature is itself a top-level referenceable element.
                OwnerESpace.OnTopLevelReferenceableElementChanged((ITopLevelReferenceableElement)this, processedElements);
            }
            else if (reason == UpdateReason.ChildDeleted &&
                this is IPassiveTopLevelReferenceableElement passiveTopLevelReferenceableElement)
            {
                var processedElements = new HashSet<ITopLevelReferenceableElement>();
                OwnerESpace.OnTopLevelReferenceableElementChanged(passiveTopLevelReferenceableElement, processedElements);
            }

            // When changing X/Y from Screen is logged only when the screen is saved with the selection tool
            if (!ignoreChangeTracking &&
                !ReferenceEquals(AbstractNode.XPropertyMetadata, metadata) &&
                !ReferenceEquals(AbstractNode.YPropertyMetadata, metadata) &&
                !ReferenceEquals(AbstractNode.LinksCollectionMetadata, metadata) &&
                SetChangeTracking(false) &&
                AbstractObjectKind.IsShownInESpaceDiffTree)
            {
                ignoreChangeTracking = true;
            }

            // Runs the caller's step, such as the state refresh or OnAfterCollectionUpdate, after
            // the local caches are invalidated but before the parent hears of the change.
            beforeParentNotification();

            // we must always notify the parent of the "true" metadata (not the metadata associated to the child update)
            NotifyParentOfUpdate((originalChangeMetadataForChildUpdatedReason ?? metadata), (originalChangeMetadataOwnerForChildUpdatedReason ?? this), ignoreChangeTracking);
        }

        public void NotifyParentOfUpdate(Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            DebugExtensions.MustBeFalse(AbstractObjectKind.IsSystemObject);
            if (parent != null)
            {
                Execute(new NotifyParentOfUpdateAction(originalChangeMetadata.AndCheckNotNull(), originalChangeMetadataOwner.AndCheckNotNull(), ignoreChangeTracking));
            }
        }

        internal void AcknowledgeNewTopLevelReferenceableElementIfNeeded()
        {
            ITopLevelReferenceableElement element = this as ITopLevelReferenceableElement;
            if (element != null)
            {
                OwnerESpace.OnNewTopLevelReferenceableElement(element);
            }
        }

        public virtual void AcknowledgeNewChild(AbstractObject child, bool forImport)
        {
            IPropertyObject propObj = child as IPropertyObject;
            if (propObj != null)
            {
                OnPropertyObjectUpdate(propObj);
                return;
            }

            OnCollectionUpdate(child.CollectionMetadata, UpdateReason.ChildCreated, null, null, false);

            var customViewParent = child.CustomViewParent;
            if (customViewParent != null)
            {
                customViewParent.ForceViewRefresh();
                customViewParent.IncreaseChildCollectionsViewGeneration();
            }
        }

        internal void AcknowledgeDeletedChild(CollectionMetadata metadata)
        {
            OnCollectionUpdate(metadata, UpdateReason.ChildDeleted, null, null, false);
        }

        protected virtual void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            InnerOnAfterCollectionUpdate(collection, reason);
            OwnerESpace.ModelFeaturesManager.RecalculateUsages(this);
        }

        protected virtual void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            DebugExtensions.MustNotBeEqualTo(reason, UpdateReason.PropertyChanged);
        }


        internal bool NameClashPending => nameClashPending || (AbstractObjectKind.NameDependsOnParent && (parent).nameClashPending);

        private void DoPendingRefreshStateDuringMerge()
        {
            // this method is only registered to be executed when match.MergeStep == MergeStep.RefreshState but because of the way the RegisterActionForBeforeRefreshState works
            // this actions might be executed multiple times. In the code below we ignore the execution if its a zombie since the zombie it means that the refreshstate has already happen
            // in the case of the merged object, which is the case where this happens
            if (!IsZombie)
            {
                // The action can be queued several times for the same object. A zombie has already
                // been refreshed through its merged counterpart, so it is skipped. The wasSet
                // lambda reports every property as set.
                RefreshState(RefreshReason.MergedObject, _ => { return true; }, _ => null);
            }
        }

        internal void RemoveFromScopeUntilNextRefreshState()
        {
            if (!SkipNameClashing &&
                (this is IObjectWithWritableName || this is AbstractQueryRecord || this is AnonymousStructureAttribute))
            {
                bool registerForRefreshStateDuringMerge = false;
                // Registration is needed only when the parent is in a merge step outside this
                // list. At those steps the clash happens early, so a refresh must be queued to run
                // before the merge tree's own refresh state.
                if (parent != null && !parent.MergeStep.IsOneOf(MergeStep.NotMerging, MergeStep.RemoveObjectsFromScope, MergeStep.CreateObjects,
                    MergeStep.RefreshState, MergeStep.RefreshDataSetType))
                {
                    // during merge, we clash sooner, and then disable the clashing on the parent and expressions
                    // this change is problematic because the change happens earlier in the merge, which means that an expression that refers to a parent element might not be rebinded
                    // in the case of Expand all User Controls, the parameter is created before its renamed
                    // for instance App.MUC.param1 are at first created with the same name as App.MUC2.param1 it won't rebind because they still have the same name in the middle of the merge (the action will happen before the rename)
                    // In that situation, we record the object that has a pending name clash so we can then callback the RefreshState at the end of the process (in _mergeTreePatch.RefreshStateAfterMerge)
                    // this is for performance reason, not to call refresh state of the entire merge tree each time the action is executed
                    registerForRefreshStateDuringMerge = true;
                }

                // this is here for the benefit of OnReferedByNameNameChange (which is called on OnAfterNameChange),
                // see AbstractObject.MatchByName
                // This must be done in conjunction with nameClashPending on ALL child objects, otherwise
                // ForceNameClash will not propagate correctly.
                DebugExtensions.MustBeFalse(nameClashPending, $"Was not expecting pending name clashes in object {AbstractObjectKind.DisplayName}");
                // Set before the children are flagged, and set only when no clash is already
                // pending (asserted above). It is cleared again only in InnerForceNameClash. While
                // it is true, OnAfterNameChange skips the by-name referer notifications.
                nameClashPending = true;
                if (registerForRefreshStateDuringMerge)
                {
                    OwnerESpace.MatchTree.RegisterActionForBeforeRefreshState(DoPendingRefreshStateDuringMerge);
                }
                ForEachNameDependentChildren(child =>
                {
                    DebugExtensions.MustBeFalse(child.nameClashPending, $"Was not expecting pending name clashes in child object {child.AbstractObjectKind.DisplayName}");
                    child.nameClashPending = true;
                    if (registerForRefreshStateDuringMerge)
                    {
                        OwnerESpace.MatchTree.RegisterActionForBeforeRefreshState(child.DoPendingRefreshStateDuringMerge);
                    }
                });
            }
        }

        protected virtual void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            DebugExtensions.MustBeFalse(this.IsZombie, "Error on AbstractObject InnerRefreshState");

            // Same guard as in ForceNameClash. A clash deferred during a name update is resolved
            // at the next refresh once the update has finished.
            if (nameClashPending && !isSettingName && !insideOnBeforeNameChange)
            {
                // this code path should not happen during merge, because we should have cleared clashing before it gets here
                InnerForceNameClash(reason);
            }
        }

        internal virtual void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            InnerRefreshState(reason, wasSet, additionalDataGetter);

            // When the feature is on, a refresh that set any public property invalidates the
            // children.
            if (FeaturesProvider.Values.AttachmentSystemStructureOnServiceModules && wasSet != null && !IsZombie && !IsLoadingOrImporting)
            {
                var properties = Properties;
                if (properties != null && properties.Select(p => p?.GetMetadata(this)).Where(m => m != null && m.IsPublicProperty).Any(m => wasSet(m)))
                    InvalidateChildrenWhenPublicChanges();
            }
            OwnerESpace.ModelFeaturesManager.RecalculateUsages(this);
            ModelEventsHandler.RefreshedObjectState(this, reason, wasSet);
        }

        internal void ForceNameClash(RefreshReason reason, bool ignorePendingNameClash = false)
        {
            // sometimes we could be dealing with the same case after the call below and we would get into an infinite loop
            // this can be verified when we have multiple ScopeEntries without name (that is something that is possible) which happens to not have a name calculation
            // we would clash by default so the first one ends with .1 in the name but the second one will also want to clash but the same name will be verified
            // that's why the check below is needed so that nothing gets done if the object is already with the name clashing pending
            if (!nameClashPending || ignorePendingNameClash)
            {
                nameClashPending = true;
                // While the name is being set, or inside OnBeforeNameChange, the flag stays set
                // and the clash is resolved later by InnerRefreshState.
                if (!isSettingName && !insideOnBeforeNameChange)
                {
                    InnerForceNameClash(reason);
                }
            }
        }

        /// <remarks>
        /// When the InnerForceNameClash is called the RefreshState has already been called which means that the object cannot rely on the name in order to execute its logic
        /// In the case of the Actions an action that contains the $Name attribute might need to remove it from its reference because it happens to be declared in the widget when the widget
        /// is declared in the parent block this method is called but the action doesn't know yet if its a widget because the RefreshState is only done when the SetParent part is called
        /// which is done right after the logic gets the result of that the isSettingName or InsideOnBeforeNameChange being true
        /// </remarks>
        private void InnerForceNameClash(RefreshReason reason)
        {
            DebugExtensions.MustBeFalse(isSettingName);
            DebugExtensions.MustBeTrue(nameClashPending);
            // Marks a name update in progress. InnerRefreshState and ForceNameClash check this
            // flag and skip clashing, so the SetName calls below cannot re-enter
            // InnerForceNameClash on this object.
            isSettingName = true;
            try
            {
                // In RefreshState we clear the name to avoid clashing wrongly ages dfe0, 3be5,3f88, c618, etc; 
                // Now we put it back in place (i.e. restore it to the stored value; since it may have already been altered by ResolveNameClashing):
                var oldName = Name;
                IObjectWithWritableName namedObj = this as IObjectWithWritableName;
                if (namedObj != null)
                {
                    oldName = namedObj.AsAbstractObject.Name;
                    // For an imported object, the new name is computed by NameClash and applied in
                    // load/import mode. For any other reason, the stored name is simply written
                    // back.
                    if (reason == RefreshReason.ImportedObject)
                    {
                        // Use a "cached" version of RequiresClashing here because of CM14 upgrade job where a LocalResource is being added to DataTypes folder (Read comments at LocalResource.VerifyIfItRequiresClashing for more information)
                        var newName = NameClash(this, oldName);
                        ExecuteDuringLoadOrImport(() => namedObj.SetName(newName));
                    }
                    else
                    {
                        namedObj.SetName(oldName);
                    }
                }

                // This must be cleared before OnAfterNameChange. OnAfterNameChange only notifies
                // by-name referers and rebinds custom synchronizations when no clash is pending,
                // so clearing it later would skip those steps.
                nameClashPending = false; // clear before "On after name changed"
                // The name-dependent children were flagged together with this object in
                // RemoveFromScopeUntilNextRefreshState, so they are released together here.
                ForEachNameDependentChildren(child =>
                {
                    child.nameClashPending = false;
                });

                OnAfterNameChange();
                // A null metadata never equals a referer's property metadata, so every referer
                // whose parent differs from this object is rebound.
                RebindRefererExpressions(null); //Rebind only for parent expressions
                ForEachNameDependentChildren(child => child.RebindRefererExpressions(null)); //Rebind only for child atttribute name expressions
                // The parent is still flagged as pending, and its isSettingName is separate from
                // this object's, so the recursive call passes the parent's own assertions. The
                // recursion climbs until it reaches an ancestor that has no pending clash.
                if (AbstractObjectKind.NameDependsOnParent && (parent).nameClashPending)
                {
                    // trigger the parent to do the same, because the firstly triggered clash will clash with the parent
                    // this leads to an issue where the clashing will trigger the full rebind of the parent with messed up names in between
                    // because the same step of reverting back to the previous names does not happen between the reset of nameClash pending and calling the onaftername, for the parent
                    parent.InnerForceNameClash(reason);
                }
            }
            finally
            {
                // Reset in finally so that an exception during renaming does not leave the object
                // permanently blocked from clashing.
                isSettingName = false;
            }
        }

        internal void AcknowledgeDeletion(CollectionMetadata metadata)
        {
            OnCollectionUpdate(metadata, UpdateReason.ChildDeleted, null, null, false);
        }

        internal void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet, BridaNia.RuntimeCommon.Pair<string, string> nameChange)
        {
            if (nameChange != null)
            {
                DebugExtensions.MustBeFalse(insideOnBeforeNameChange);
                insideOnBeforeNameChange = true;
                try
                {
                    OnBeforeNameChange(nameChange.First, nameChange.Second, SetReason.Merge);
                }
                finally
                {
                    insideOnBeforeNameChange = false;
                }
            }

            CallEventsForMergedProperties(wasSet);
        }

        protected virtual void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            // we're invalidating the information for everything in case we merged the resource (with external resource we need always to recompute the path)
            // if we merge only one, we won't have the metadata of that particular property we need to recompute
            if (AbstractObjectKind.StoresTextResources && wasSet(TextResources.ResourcesPropertyData))
            {
                OnPropertyUpdate(TextResources.ResourcesPropertyData);
            }
        }
        internal void AcknowledgeSaveCache(CollectionIndex collectionIndex, bool isSaving)
        {
            // While saving, caches are not recorded unless the eSpace allows updating them.
            // Outside saving, they are always recorded.
            if (isSaving && !OwnerESpace.CanUpdateSaveCaches()) return;
            EnterLockESpace();
            try
            {
                if (saveCaches == null)
                {
                    saveCaches = new HashSet<CollectionIndex>();
                }
                // The index must not already be registered. A duplicate acknowledgement fails the
                // check.
                saveCaches.Add(collectionIndex).AndCheckResult();
            }
            finally
            {
                ExitLockESpace();
            }
        }

        internal bool HasSaveCache(CollectionIndex collectionIndex)
        {
            EnterLockESpace();
            try
            {
                return saveCaches != null && saveCaches.Contains(collectionIndex);
            }
            finally
            {
                ExitLockESpace();
            }

        }

        /// <summary>
        /// <inheritdoc cref="IObject.GetHashCode"/>
        /// <remarks>
        /// Sealed because it's an implementation detail that shouldn't be overridden.
        /// If you need to override this, please ask for help.
        /// </remarks>
        /// </summary>
        public sealed override int GetHashCode()
        {
            // The hash comes from the key while equality compares references. Two distinct objects
            // with the same key hash alike but are never equal.
            return key.GetHashCode();
        }
        /// <inheritdoc cref="IObject.Equals"/>
        public override bool Equals(object obj)
        {
            return this == obj;
        }
        public CollectionMetadata CollectionMetadata
        {
            get
            {
                // In fact, the parent has already been set at this point (in AddChildInternal)
                DebugExtensions.MustBeSet(parent);

                // Resolved once through the parent and cached, so it must not be read before the
                // parent is set.
                if (_collectionMetadata == null)
                {
                    DebugExtensions.MustBeFalse(AbstractObjectKind.IsSystemObject);
                    var action = new GetChildCollectionMetadataAction();
                    Execute(action);
                    _collectionMetadata = action.Result.AndCheckNotNull();
                }
                return _collectionMetadata;
            }
        }
        public virtual void InvalidateSelfVerifyCache()
        {
            if (!IsZombie && !SkipValidation && !ownerESpace.IsCreatingSystemStructures)
            {
                // Skipped for zombies, objects that skip validation, and objects built during
                // system structure creation. ResetVerifyCache applies only the zombie check.
                verifyCache.Invalidate(OwnerESpace);
                ForceViewRefresh();
            }
        }

        internal void ResetVerifyCache()
        {
            if (!IsZombie)
            {
                verifyCache.Invalidate(OwnerESpace);
                ForceViewRefresh();
            }
        }

        /// <summary>
        /// If the name of a model element has changed, we need to update it's (direct) verification
        /// messages. For this we need to update the MessagePrintInfo. If there are no verification
        /// messages we will avoid updating the verify cache.
        /// </summary>
        private void RecursiveInvalidateVerifyCacheIfContainsMessage()
        {
            // Only caches that already hold direct messages are invalidated, because their printed
            // text contains the old name.
            if (!SkipValidation && !OwnerESpace.IsCreatingSystemStructures)
            {
                foreach (var objectWithVerifyMessages in GetObjectsThatCanStoreVerifyMessagesForThisObject())
                {
                    // We only care if there are verification messages for this object, irrespective
                    // of hidden verification messages.
                    if (objectWithVerifyMessages.verifyCache.DirectMessages.Any())
                    {
                        objectWithVerifyMessages.InvalidateSelfVerifyCache();
                    }
                }

                // Without names in child messages, only intermediate children are descended into,
                // so that their own messages for this object are reached.
                if (AbstractObjectKind.NameMayBeUsedInChildVerifyMessages)
                {
                    // recursive part
                    foreach (var child in DirectChildren)
                    {
                        child.RecursiveInvalidateVerifyCacheIfContainsMessage();
                    }
                }
                else
                {
                    foreach (var child in this.GetDirectChildrenOfType<IIntermediateObject>())
                    {
                        child.AsAbstractObject.RecursiveInvalidateVerifyCacheIfContainsMessage();
                    }
                }
            }
        }

        public AbstractObject GetParent()
        {
            return parent;
        }

        /// <summary>
        /// <para>Returns the parent for the key retrieval. Children whose keys must have another parent (that is, where parentId is not 0)
        /// must redefine this. Example: action arguments have index-based keys having the action as their parent
        /// These are normal children too, so they are children of the action but being action arguments 
        /// they have to be children of the callable (flow or widget) rather than the action as in relative keys.</para>
        /// <para>This must start returning a null value at the most top-level parent, whether the object is still loaded or not.</para>
        /// </summary>
        public virtual AbstractObject GetParentForGlobalKey()
        {
            return GetParent();
        }

        /// <summary>
        /// Returns the child collection used for the global key retrieval. By default this is the
        /// collection of this object with the given index.
        /// </summary>
        public virtual IEnumerable<AbstractObject> GetChildCollectionForGlobalKey(CollectionIndex collectionIndex)
        {
            return GetChildCollection(collectionIndex).AsAbstractObjectEnumerable;
        }

        internal VerifyCache VerifyCache => verifyCache.AndCheckNotNull();

        public virtual void OnAfterSignatureDeserialization()
        {
        }

        internal virtual void OnAfterLoad()
        {
            // in merge the user state should not be initialized, this is called in Merge.PerformCleanUpMergeTasksActions
            // also, in macro execution we should not be initializing the UserState
            Runtime.Instance.SkipUserStateSaveIn(() => InitializeUserState());
            OwnerESpace.OnAfterLoad(this);
        }

        protected virtual void InitializeUserState()
        {
        }

        public virtual void OnAfterMerge() { }

        public virtual void OnAfterInit()
        {
            if (!IsZombie)
            {
                // The signature is still initializing so we don't want to infer the reason is because a specific property changed (and don't want to call OnPropertyChange())
                InnerRefreshState(RefreshReason.ChangedProperty, _ => false, null);

                ModelEventsHandler.OnAfterInit(this);
            }
        }

        internal void CallOnBeforeNameChange(string oldName, string newName, SetReason reason)
        {
            // During merge the rename is only recorded on the match. OnBeforeNameChange is called
            // later by CallEventsForMergedProperties.
            if (reason == SetReason.Merge)
            {
                // the object will exist in the merge tree or the parent would be a zombie
                match.RegisterNameChange(oldName, newName);
                return;
            }

            // Not re-entrant. The flag also makes ForceNameClash defer its work until this call
            // ends.
            DebugExtensions.MustBeFalse(insideOnBeforeNameChange);
            insideOnBeforeNameChange = true;
            try
            {
                OnBeforeNameChange(oldName, newName, reason);
            }
            finally
            {
                insideOnBeforeNameChange = false;
            }
        }
        protected virtual void OnBeforeNameChange(string oldName, string newName, SetReason reason)
        {
            InnerOnBeforeNameChange(oldName, newName, reason);

            // An empty new name is allowed only for calculated names or names marked optional.
            // Referring expressions are told that the name was removed.
            if (StringUtils.IsEmpty(newName))
            {
                if (!(this is IObjectWithCalculatedName))
                {
                    DebugExtensions.MustBeTrue(((IObjectWithWritableName)this).NameIsOptional);
                }
                foreach (var refererExpression in GetRefererExpressions().ToArray())
                {
                    refererExpression.OnReferedObjectNameRemove(this, oldName);
                }
            }
        }

        protected virtual void InnerOnBeforeNameChange(string oldName, string newName, SetReason reason)
        {
        }

        internal virtual void OnReferedObjectNameChangeWhenLoaded(AbstractObject referedObject)
        {
            ForceViewRefresh();
        }

        internal virtual void OnAfterExpressionTextChange(IExpressionPropertyDescriptor expressionProp) { }

        /// <summary>
        /// <para> Same as <see cref="!:GetChildren()"/>, for convenience. Note that the resulting IEnumerable may be shared!. </para>
        /// <para>The resulting <see cref="IEnumerable{T}"/> may be invalidated in case you modify the collection while enumerating it.</para>
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public IEnumerable<AbstractObject> DirectChildren => GetChildren(false);
        [System.Diagnostics.DebuggerNonUserCode]
        public IEnumerable<AbstractObject> DirectLoadedChildren => GetChildren(true);
        /// <summary>
        /// The children in all child collections, loaded or not. Classes that hold children
        /// outside their child collections override this to add them.
        /// </summary>
        public virtual IEnumerable<AbstractObject> GetChildren() => GetChildren(false);
        [System.Diagnostics.DebuggerNonUserCode]
        internal IEnumerable<AbstractObject> GetChildren(bool skipUnloadedObjects)
        {
            // This looks pretty much like a recursive method (for each type of collection,
            // do a loop with a recursive call), but it's not so easily recursive (it would be 
            // hard to write it using recursion/IL rewriting/callcc.)

            foreach (var collection in ChildCollections)
            {
                // Each collection is copied before yielding, so changes made by the caller during
                // enumeration do not affect the collection being iterated.
                var children = GetChildCollection(collection.Index, skipUnloadedObjects).AsAbstractObjectEnumerable.ToArray();
                foreach (var child in children)
                {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// Returns the collection of children of the given type. BEWARE, when using the skipUnloadedObjects, the returned collection might have a key count different than child
        /// count
        /// </summary>
        public ISSCollection GetChildCollection(CollectionIndex collectionIndex) => GetChildCollection(collectionIndex, false);

        public bool HasChildren
        {
            get
            {
                // Stops at the first non-empty collection and never enumerates the children
                // themselves.
                foreach (var col in ChildCollections)
                {
                    if (!col.CollectionIsEmpty(this))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
