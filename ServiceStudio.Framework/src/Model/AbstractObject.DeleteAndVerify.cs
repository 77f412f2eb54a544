/*
 * Handles deleting, verifying and view-refreshing model objects, and keeps their lists of referers
 * and their lazily loaded save caches. Delete checks the referers of the whole subtree and then
 * runs InnerDelete. InnerDelete marks the subtree as zombie, runs the delete hooks, and drops
 * references in both directions. It then deletes the children depth-first, unregisters the object
 * from its owner eSpace and detaches only the topmost deleted object from its parent. View
 * refreshes climb through parents and custom-view parents for as long as a view generation reports
 * a change. Save-cache indexes are changed only under the eSpace lock, and their fragments are
 * deleted from the Oml store, sometimes deferred by the eSpace.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.Observability;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.ModelEvents;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Presenter;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.Verify;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.ScriptNodes;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;

namespace ServiceStudio.Model
{
    public abstract partial class AbstractObject:
        global::BridaNia.Model.IObject,
        IObjectSignature,
        Interfaces.IObject,
        ITrackableObject,
        ISSSerializable,
        IObjectWithIdentifier,
        IXmlSerializable,
        ICommandTarget,
        IImportTarget,
        IPasteTarget,
        IDropTarget,
        IDraggableObject,
        PluginAPI.DragDrop.IDraggableType,
        PluginAPI.Commands.ICustomCommandTarget,
        IComparable,
        Framework.Recorder.IRecordable,
        ILoggable,
        IObjectWithProxyForTelemetry,
        Framework.Commands.IObjectCommandTarget
    {
        /// <summary>
        /// The viewGeneration value at which referers were last refreshed, so referers are
        /// refreshed at most once for each generation.
        /// </summary>
        private long viewGenerationOfLastReferersRefresh;
        /// <summary>
        /// Stops InnerDelete from running twice on the same object; it is reset to false if marking
        /// the subtree as zombie throws.
        /// </summary>
        private bool wasDeleted;
        /// <summary>
        /// Bumps this object's scope-entry children generation, then spreads the bump to objects
        /// whose scope entries are built from this one. The first four branches exclude each other.
        /// In the final else branch the data-source, type and record checks are independent, so an
        /// object matching several of them bumps each group of referers.
        /// </summary>
        private void InnerIncreaseScopeEntryChildrenGeneration()
        {
            scopeEntryChildrenGeneration++;

            if (this is IExecuteActionTarget)
            {
                var referers = ReferersOfType<global::ServiceStudio.Model.Nodes.AbstractExecuteAction>();

                referers.Apply(executeAction =>
                {
                    executeAction.InnerIncreaseScopeEntryChildrenGeneration();
                    // The referring action's own children changed, so the top-level scope-entry
                    // caches of objects that may refer to it are invalidated too.
                    executeAction.InvalidateTopLevelScopeEntriesCachesOfPossibleReferers();
                });
            }
            else if (this is IExecuteScriptActionTarget)
            {
                var referers = ReferersOfType<ScriptNodes.ExecuteScriptAction>();

                referers.Apply(executeAction =>
                {
                    executeAction.InnerIncreaseScopeEntryChildrenGeneration();
                    executeAction.InvalidateTopLevelScopeEntriesCachesOfPossibleReferers();
                });
            }
            else if (this is IProcess)
            {
                var referers = ReferersOfType<ProcessNodes.ExecuteProcess>();

                referers.Apply(executeProcess => executeProcess.InnerIncreaseScopeEntryChildrenGeneration());
            }
            else if (this is Variables.AbstractOutputParameter)
            {
                var action = parent as IAction;
                if (action == null && parent is INodeWithFlow nodeWithFlow && nodeWithFlow.Flow == this)
                {
                    action = nodeWithFlow.Flow as IAction;
                }
                if (action != null && action.IsFunction)
                {
                    parent.InnerIncreaseScopeEntryChildrenGeneration();
                }
                // Checked separately from the function test above, so a function parent that is
                // also TaskValidations would be bumped twice.
                if(parent is ScriptFlows.TaskValidations)
                {
                    parent.InnerIncreaseScopeEntryChildrenGeneration();
                }
            }
            else
            {
                if (this is IDataSource)
                {
                    // Two levels are bumped: each AddSource operation that refers to this data
                    // source, then each DataSource that refers to that operation.
                    var sourceOpReferers = ReferersOfType<DataSetOperations.AddSource>();
                    sourceOpReferers.Apply(sourceOp =>
                    {
                        sourceOp.InnerIncreaseScopeEntryChildrenGeneration();
                        sourceOp.ReferersOfType<DataSource>().Apply(src => src.InnerIncreaseScopeEntryChildrenGeneration());
                    });
                }

                if(this is AbstractType type)
                {
                    // Only referers whose type property affects scope children and whose current
                    // Type is exactly this type qualify; the IImportTarget cast reaches the
                    // AbstractObject that owns the property.
                    var typeRefereers = ReferersOfType<IObjectWithTypeProperty>().Where(obj => obj.TypePropertyMetadata.AffectsScopeChildren && obj.Type == type);

                    typeRefereers.Apply(obj => ((IImportTarget)obj).Object.InnerIncreaseScopeEntryChildrenGeneration());
                }

                if (this is AbstractNamedRecord)
                {
                    var queryRecordRefereers = ReferersOfType<AbstractQueryRecord>();

                    queryRecordRefereers.Apply(queryRecord => queryRecord.InnerIncreaseScopeEntryChildrenGeneration());
                }
                else if (this is ScriptNodes.Task task)
                {
                    task.InvalidateTopLevelScopeEntriesCachesOfPossibleReferers();
                }
                else if (this is ScriptFlows.TaskValidations)
                { 
                    // Uses the parent's IncreaseScopeEntryChildrenGeneration rather than the inner
                    // method used by the other branches.
                    parent.IncreaseScopeEntryChildrenGeneration();
                }
            }
        }

        /// <summary>
        /// Does nothing while the owner eSpace is loading or is unregistered. Refreshes its own
        /// view, treating visibility or order as possibly changed when this kind owns an eSpace
        /// tree group. Referers are refreshed only when viewGeneration differs from the stored
        /// value. For example, if two calls both leave viewGeneration at 7, the second finds 7
        /// stored and skips the referers.
        /// </summary>
        private void IncreaseViewGenerationAndRefreshReferers(bool refreshReferers)
        {
            if (OwnerESpace.IsLoading || ESpaceInstances.IsUnregisteredESpace(OwnerESpace))
            {
                return;
            }

            ForceViewRefresh(AbstractObjectKind.IsESpaceTreeGroupOwner);

            if (refreshReferers && viewGenerationOfLastReferersRefresh != viewGeneration)
            {
                viewGenerationOfLastReferersRefresh = viewGeneration;

                foreach (var referer in Referers)
                {
                    referer.ForceViewRefresh();
                }
            }
        }

        /// <summary>
        /// The common case, where visibility and order are unchanged.
        /// </summary>
        public bool ForceViewRefresh()
        {
            return ForceViewRefresh(false);
        }

        /// <summary>
        /// With the flag set, the parent and the custom-view parent first bump their
        /// child-collection generation. When that reports a change and the ancestor owns a tree
        /// group, the ancestor is refreshed with the flag too. Then this object's own generation is
        /// bumped. If that changed, plain refreshes climb through both ancestor chains and stop at
        /// the first ancestor whose IncreaseViewGeneration returns false. The return value tells
        /// whether this object's own generation changed.
        /// </summary>
        public bool ForceViewRefresh(bool visibilityOrOrderMightHaveChanged)
        {
            if(visibilityOrOrderMightHaveChanged)
            {
                var parent = this.parent;
                if(parent != null && parent.IncreaseChildCollectionsViewGeneration() && parent.AbstractObjectKind.IsESpaceTreeGroupOwner)
                {
                    parent.ForceViewRefresh(true);
                }

                var customViewParent = CustomViewParent;
                if(customViewParent != null && customViewParent.IncreaseChildCollectionsViewGeneration() && customViewParent.AbstractObjectKind.IsESpaceTreeGroupOwner)
                {
                    customViewParent.ForceViewRefresh(true);
                }
            }

            if(IncreaseViewGeneration())
            {
                var parent = this.parent;
                if(parent != null)
                {
                    parent.ForceViewRefresh();
                }

                var customViewParent = CustomViewParent;
                if(customViewParent != null)
                {
                    customViewParent.ForceViewRefresh();
                }

                return true;
            }
            else
            {
                return false;
            }            
        }

        /// <summary>
        /// Builds the identifier only once; InnerDelete calls this before it marks the subtree as
        /// zombie.
        /// </summary>
        private void CalculateIdIfNeeded()
        {
            if(id == null)
            {
                id = new AbstractObjectIdentifier(this);
            }
        }

        /// <summary>
        /// Zombie objects may not gain referers. A zombie referer under a TypeConversion is only
        /// logged and ignored instead of failing the assertion that follows. The eSpace-wide index
        /// is updated only for non-system objects that do not come from a system structure. During
        /// the two property-merge steps the change is recorded in MatchTree instead of raising the
        /// hook, and outside merging the hook is skipped while loading or importing.
        /// </summary>
        internal void AddReferer(Interfaces.IReferer referer)
        {
            DebugExtensions.MustBeFalse(IsZombie, "Trying to add a referer to a Zombie object");

            if (referer.AsAbstractObject.IsZombie && referer.AsAbstractObject.GetAncestorOfType<TypeConversion>() != null)
            {
                Logger.Log(LogLevel.Information, "IsZombie silent crash", () => new TelemetryParameters{{"object", this}});
                return;
            }

            DebugExtensions.MustBeFalse(referer.AsAbstractObject.IsZombie, "Trying to add a Zombie referer");

            if (!AbstractObjectKind.IsSystemObject && !FromSystemStructure)
            {
                OwnerESpace.AddReferer(this, referer);
            }

            if (MergeStep == Merge.MergeStep.MergeProperties || MergeStep == Merge.MergeStep.MergeMergeableProperties)
            {
                MatchTree.RegisterRefererAdded(this, referer);
            }
            else if (!IsLoadingOrImporting)
            {
                OnAfterRefererAdded(referer);
            }
        }

        /// <summary>
        /// Mirrors AddReferer, but with no zombie checks and no loading test, so
        /// OnAfterRefererRemoved also fires during loading or importing.
        /// </summary>
        internal void RemoveReferer(Interfaces.IReferer referer)
        {
            if (!AbstractObjectKind.IsSystemObject && !FromSystemStructure)
            {
                OwnerESpace.RemoveReferer(this, referer);
            }

            if (MergeStep == Merge.MergeStep.MergeProperties || MergeStep == Merge.MergeStep.MergeMergeableProperties)
            {
                MatchTree.RegisterRefererRemoved(this, referer);
            }
            else
            {
                OnAfterRefererRemoved(referer);
            }
        }

        /// <summary>
        /// By default a referer change only invalidates dependents; subclasses override these hooks
        /// to react to a specific referer.
        /// </summary>
        internal virtual void OnAfterRefererAdded(Interfaces.IReferer referer)
        {
            InvalidateDependentsOnRefererAddedOrRemoved();
        }

        internal virtual void OnAfterRefererRemoved(Interfaces.IReferer referer)
        {
            InvalidateDependentsOnRefererAddedOrRemoved();
        }

        /// <summary>
        /// Rebinds custom synchronizations for five parameter kinds. For server placeholder
        /// widgets, it also invalidates the self-verify cache of every Theme that refers to the
        /// provider.
        /// </summary>
        private void HandleRebindCustomSynchronizationsAfterNameChangeAndDelete()
        {
            ArgumentUtils.HandleRebindCustomSynchronizationsAfterNameChangeAndDeleteForParameter<IInputParameter>(this);
            ArgumentUtils.HandleRebindCustomSynchronizationsAfterNameChangeAndDeleteForParameter<IReferenceParameter>(this);
            ArgumentUtils.HandleRebindCustomSynchronizationsAfterNameChangeAndDeleteForParameter<ICustomEvent>(this);
            ArgumentUtils.HandleRebindCustomSynchronizationsAfterNameChangeAndDeleteForParameter<IServerPlaceholderWidget>(this, (provider) => provider.AsAbstractObject.ReferersOfType<Theme>().Apply(theme => theme.InvalidateSelfVerifyCache()));
            ArgumentUtils.HandleRebindCustomSynchronizationsAfterNameChangeAndDeleteForParameter<IClientPlaceholderWidget>(this);
        }

        /// <summary>
        /// InnerDelete calls OnBeforeDelete before the subtree is marked as zombie and this hook
        /// right after it, and both default to OnDeletePreparation.
        /// </summary>
        protected virtual void OnStartingToDelete()
        {
            OnDeletePreparation();
        }

        protected virtual void OnBeforeDelete()
        {
            OnDeletePreparation();
        }

        /// <summary>
        /// Rebinding runs at once when not merging or in one of the four listed merge steps. In any
        /// other merge step it is queued on MatchTree to run before the refresh-state step.
        /// Model-feature usages are cleared in either case.
        /// </summary>
        private void OnDeletePreparation()
        {
            if (MergeStep.IsOneOf(Merge.MergeStep.NotMerging, Merge.MergeStep.RefreshState, Merge.MergeStep.RefreshDataSetType, Merge.MergeStep.RaiseMergedObjectEvent))
            {
                HandleRebindCustomSynchronizationsAfterNameChangeAndDelete();
            }
            else
            {
                MatchTree.RegisterActionForBeforeRefreshState(() => HandleRebindCustomSynchronizationsAfterNameChangeAndDelete());
            }

            OwnerESpace.ModelFeaturesManager.ClearUsages(this);
        }

        /// <summary>
        /// The replacement is set only after Delete returns, so a failing delete leaves no
        /// replacement.
        /// </summary>
        public void DeleteAndSetReplacement(AbstractObject replacement)
        {
            Delete();
            SetReplacement(replacement);
        }

        /// <summary>
        /// Referers are checked once for the whole subtree here; the recursive InnerDelete calls on
        /// children do not check them again.
        /// </summary>
        public virtual void Delete()
        {
            AssertSelfAndAllChildrenValidReferers();
            InnerDelete();
        }

        private void InnerDelete()
        {
            DebugExtensions.MustBeFalse(this.AbstractObjectKind.IsSystemObject);

            // Read before any zombie marking. For children deleted recursively, this parent is
            // already a zombie, so only the topmost deleted object runs RemoveFromParentAction at
            // the end.
            var parentWasValid = !parent.IsZombie;

            if (wasDeleted)
            {
                return;
            }

            // Bumped directly, before any hook runs.
            viewGeneration++;

            ModelEventsHandler.DeletingObject(this);
            OnBeforeDelete();

            CalculateIdIfNeeded();

            // Records whether this call set the zombie flags, so a rollback undoes only its own
            // marking and leaves the subtree of an already-zombie object unchanged.
            bool localIsZombieSet = false;
            try
            {
                if (!IsZombie)
                {
                    localIsZombieSet = true;
                    // The whole subtree is marked at once, so each child's later InnerDelete finds
                    // itself already a zombie.
                    this.DoForSelfAndAllChildren(obj => obj.IsZombie = true);
                }

                wasDeleted = true;
                OnStartingToDelete();
            }
            catch
            {
                // The first phase can be rolled back: the flags are restored and the original
                // exception is rethrown.
                wasDeleted = false;

                if (localIsZombieSet)
                {
                    this.DoForSelfAndAllChildren(obj => obj.IsZombie = false);
                }

                throw;
            }

            try
            {
                // Undo is registered before any reference is cleared.
                UndoManager.OnDelete(this, OwnerESpace);

                this.ReplaceAllReferences(null);

                if (this is Interfaces.IReferer referer)
                {
                    // ToArray takes a snapshot because ReplaceReferences removes entries from
                    // ReferedObjects during the loop. System objects are skipped. A top-level
                    // element hidden when indirectly referenced is told about the change, with an
                    // empty set, before the reference is dropped.
                    foreach (var referedObject in referer.ReferedObjects.Where(referedObject => !referedObject.AbstractObjectKind.IsSystemObject).ToArray())
                    {
                        var topLevelParent = referedObject.FindParentOrSelf<ITopLevelReferenceableElement>();
                        if (topLevelParent != null && topLevelParent.HiddenWhenIndirectlyReferenced)
                        {
                            OwnerESpace.OnTopLevelReferenceableElementChanged(topLevelParent, new HashSet<ITopLevelReferenceableElement>());
                        }

                        referer.ReplaceReferences(referedObject, null);
                        DebugExtensions.MustBeFalse(referer.ReferedObjects.Contains(referedObject));
                    }
                }

                // Children are deleted depth-first, after this object's own references are gone.
                foreach (var _child in DirectChildren)
                {
                    _child.InnerDelete();
                }

                DeleteVerifyCache();

                OwnerESpace.UnregisterCompilationUnit(this);
                OwnerESpace.UnregisterLicensedFeature(this);

                // The custom-view parent is refreshed, and its child collections are refreshed too
                // when their generation changed and it owns a tree group.
                var customViewParent = CustomViewParent;
                if (customViewParent != null)
                {
                    customViewParent.ForceViewRefresh();
                    if (customViewParent.IncreaseChildCollectionsViewGeneration() && customViewParent.AbstractObjectKind.IsESpaceTreeGroupOwner)
                    {
                        customViewParent.ForceViewRefresh(true);
                    }
                }

                if (this is IReferedInScope referedInScope)
                {
                    referedInScope.InvalidateTopLevelScopeEntriesCachesOfPossibleReferers();
                }

                // Only objects with a non-empty aggregator scope entry invalidate that entry's
                // generation.
                if (!StringUtils.IsEmpty(ParentAggregatorScopeEntry))
                {
                    OwnerESpace.InvalidateAggregatorScopeEntryChildrenGeneration(ParentAggregatorScopeEntry);
                }

                if (this is ITopLevelReferenceableElement topLevelReferenceableElement)
                {
                    OwnerESpace.OnTopLevelReferenceableElementRemoved(topLevelReferenceableElement);
                }

                InvalidateAllSaveCaches();

                OwnerESpace.OnDelete(this);

                // Only the topmost deleted object detaches from its parent; this carries its
                // children along.
                if (parentWasValid)
                {
                    Execute(RemoveFromParentAction.Instance);
                }

                OnAfterDelete();
            }
            catch (UnrecoverableException)
            {
                throw;
            }
            catch (System.Exception ex)
            {
                throw new UnrecoverableException(ex, OwnerESpace.ToEnumerable());
            }
        }

        protected virtual void OnAfterDelete()
        {
            ModelEventsHandler.DeletedObject(this);
        }

        /// <summary>
        /// Invalidates every save-cache index under the eSpace lock; it does nothing when the
        /// eSpace does not allow save caches to be updated.
        /// </summary>
        public void InvalidateAllSaveCaches()
        {
            if (!OwnerESpace.CanUpdateSaveCaches())
            {
                return;
            }

            EnterLockESpace();
            try
            {
                // Iterates over a copy, so removals from the list do not affect the loop
                if (saveCaches != null)
                {
                    foreach(var index in saveCaches.ToArray())
                    {
                        InvalidateSaveCache(index);
                    }
                }
            }
            finally
            {
                ExitLockESpace();
            }
        }

        /// <summary>
        /// The undo operation is recorded first, even when the index is not cached. If the eSpace
        /// defers the invalidation, the index stays in saveCaches until
        /// ApplyDeferredSaveCacheInvalidation. Otherwise the fragment is deleted, and the list
        /// becomes null when its last entry goes. For example, {A, B} becomes {B} after
        /// invalidating A, then null after invalidating B.
        /// </summary>
        internal void InvalidateSaveCache(CollectionIndex collectionIndex)
        {
            if(!OwnerESpace.CanUpdateSaveCaches())
            {
                return;
            }

            EnterLockESpace();
            try
            {
                Undo.Operations.CreateInvalidateCache(this, Undo.Operations.CacheType.SaveCache, obj => obj.InvalidateSaveCache(collectionIndex), collectionIndex.ToString());

                if(saveCaches != null && saveCaches.Contains(collectionIndex))
                {
                    if (OwnerESpace.TryDeferSaveCacheInvalidation(this, collectionIndex))
                    {
                        return;
                    }

                    OwnerESpace.Oml.DeleteFragment(key, collectionIndex);
                    if (saveCaches.Count == 1)
                    {
                        saveCaches = null;
                    }
                    else
                    {
                        saveCaches.Remove(collectionIndex);
                    }
                }
            }
            finally
            {
                ExitLockESpace();
            }
        }

        /// <summary>
        /// Completes an invalidation that was deferred. It skips the CanUpdateSaveCaches check and
        /// the undo record, returns if the index is already gone, and deletes the fragment only if
        /// the Oml store still has it.
        /// </summary>
        internal void ApplyDeferredSaveCacheInvalidation(CollectionIndex collectionIndex)
        {
            EnterLockESpace();
            try
            {
                if (saveCaches == null || !saveCaches.Contains(collectionIndex))
                {
                    return;
                }

                if (OwnerESpace.Oml.HasFragment(key, collectionIndex))
                {
                    OwnerESpace.Oml.DeleteFragment(key, collectionIndex);
                }

                if (saveCaches.Count == 1)
                {
                    saveCaches = null;
                }
                else
                {
                    saveCaches.Remove(collectionIndex);
                }
            }
            finally
            {
                ExitLockESpace();
            }
        }

        IObjectIdentifier IObjectWithIdentifier.Id => Id;

        /// <summary>
        /// Adds no messages by default; subclasses report their own property errors here.
        /// </summary>
        protected virtual void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            #pragma warning disable D089 // Method with Empty Body
        }

        /// <summary>
        /// Property checks run first. Then, with the feature enabled in a service eSpace, a typed
        /// object whose Type uses the Attachment system structure gets an error when it, or only
        /// its direct parent, is a public top-level referenceable element.
        /// </summary>
        internal virtual void InnerVerify(Action<VerifyMessage> addMessage)
        {
            ValidateProperties(addMessage);

            if (FeaturesProvider.Values.AttachmentSystemStructureOnServiceModules)
            {
                if (this is IObjectWithTypeProperty objectWithTypeProperty && OwnerESpace.IsServiceEspace && objectWithTypeProperty.Type is not null && UsesSystemStructure(objectWithTypeProperty.Type, FixedKeys.Attachment))
                {
                    var isTopLevelReferenceableElementPublic = false;
                    if (this is ITopLevelReferenceableElement topLevelReferenceableElement)
                    {
                        isTopLevelReferenceableElementPublic = topLevelReferenceableElement.Public;
                    }
                    else if (GetParent() is ITopLevelReferenceableElement parent)
                    {
                        isTopLevelReferenceableElementPublic = parent.Public;
                    }

                    if (isTopLevelReferenceableElementPublic)
                    {
                        addMessage(new VerifyMessage(this, objectWithTypeProperty.TypePropertyDescriptor as Model.PropertyDescriptors.PropertyDescriptor, VerifyMessageId.InvalidPropertyValue_AttachmentNotAllowedInPublicElement));
                    }
                }
            }
        }

        /// <summary>
        /// Direct typed children are re-verified because InnerVerify reads a direct parent's Public
        /// flag.
        /// </summary>
        protected virtual void InvalidateChildrenWhenPublicChanges()
        {
            this.GetDirectChildrenOfType<IObjectWithTypeProperty>().Apply(child=> child.AsAbstractObject.RecursiveInvalidateVerifyCache());
        }

        /// <summary>
        /// These invalidation hooks are empty by default and are overridden by subclasses that have
        /// dependents to invalidate.
        /// </summary>
        protected virtual void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
        {
            #pragma warning disable D089 // Method with Empty Body
        }

        protected virtual void InvalidateDependentsOnRefererAddedOrRemoved()
        {
            #pragma warning disable D089 // Method with Empty Body
        }

        protected virtual void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
        {
            #pragma warning disable D089 // Method with Empty Body
        }

        protected virtual void InvalidateDependentsOnCompilationHashInvalidated()
        {
            #pragma warning disable D089 // Method with Empty Body
        }

        /// <summary>
        /// Walks up the ancestors. At each level it asks the parent whether the child collection
        /// holding this kind has SkipValidation set, and it returns true at the first level that
        /// does.
        /// </summary>
        protected bool IsInsideSkipValidationBranch()
        {
            if (parent == null)
            {
                return false;
            }

            var childMetadata = parent.GetChildCollectionMetadataForKind(AbstractObjectKind);
            if (childMetadata != null && childMetadata.SkipValidation)
            {
                return true;
            }

            return parent.IsInsideSkipValidationBranch();
        }

        /// <summary>
        /// Computing this refreshes the verify cache through Verify.
        /// </summary>
        public virtual bool IsValid => GetVerifyErrors().IsEmpty();

        public IEnumerable<VerifyMessage> GetVerifyErrors()
        {
            return Verify().Where(verifyMessage => verifyMessage.IsError);
        }

        /// <summary>
        /// Returns nothing when no cache is needed or none has been created yet; otherwise it
        /// refreshes the cache and drops messages the aggregator disregards.
        /// </summary>
        public virtual IEnumerable<VerifyMessage> Verify()
        {
            if (!NeedsVerifyCache || verifyCache == null)
            {
                return global::System.Linq.Enumerable.Empty<VerifyMessage>();
            }

            verifyCache.Refresh(this);

            return verifyCache.Messages.Where(msg => !msg.ShouldBeDisregarded(Runtime.Instance.GetAggregator(OwnerESpace)));
        }

        /// <summary>
        /// True when no cache is needed; false when a cache is needed but has not been created.
        /// </summary>
        protected bool IsVerified => !NeedsVerifyCache || verifyCache != null && verifyCache.IsVerified;

        /// <summary>
        /// Refreshes the cache of every object that can store messages for this one, then reads
        /// only this object's VerifyCache. It appends the warnings that have no cache, then keeps
        /// only messages that are visible, not disregarded and whose identifier equals this
        /// object's Id.
        /// </summary>
        public IEnumerable<VerifyMessage> GetVisibleSelfVerifyMessages(IBaseAggregatorPresenter aggregator)
        {
            var messages = global::System.Linq.Enumerable.Empty<VerifyMessage>();

            if(!GetObjectsThatCanStoreVerifyMessagesForThisObject().IsEmpty())
            {
                foreach (var storingObject in GetObjectsThatCanStoreVerifyMessagesForThisObject())
                {
                    storingObject.VerifyCache.Refresh(storingObject);
                }

                messages = messages.Concat(VerifyCache.Messages);
            }

            messages = messages.Concat(GetNondeterministicOperationWarnings(aggregator)); // This one doesn't have a verify cache
            messages = messages.Concat(ModelFeatures.ModelFeatures.GetModelFeaturesVerifyMessages(this, aggregator?.ServerCommunicationsProvider)); // This one doesn't have a verify cache

            return messages.Where(msg => !msg.IsHidden && !msg.ShouldBeDisregarded(aggregator) && msg.ObjectIdentifier.Equals(Id));
        }

        /// <summary>
        /// No warnings by default.
        /// </summary>
        internal virtual IEnumerable<VerifyMessage> GetNondeterministicOperationWarnings(IBaseAggregatorPresenter aggregator)
        {
            yield break;
        }

        /// <summary>
        /// Yields nothing when no cache is needed. Otherwise it yields this object, then the parent
        /// when this is an intermediate object. Last come the attributes that need a cache, taken
        /// from any anonymous structure referred to directly, through a record list's element type,
        /// or through one of its attributes.
        /// </summary>
        private IEnumerable<AbstractObject> GetObjectsThatCanStoreVerifyMessagesForThisObject()
        {
            if (!NeedsVerifyCache)
            {
                yield break;
            }

            yield return this;

            if (this is IIntermediateObject)
            {
                yield return parent;
            }

            // If this refers to an anonymous structure or one of its attributes, the messages can also be stored on the structure's attributes
            if (this is Interfaces.IReferer referer)
            {
                foreach(var refered in referer.ReferedObjects)
                {
                    var anonymousStructure = refered as AnonymousStructure
                                             ?? (refered as IRecordListType)?.ElementType as AnonymousStructure
                                             ?? (refered as AnonymousStructureAttribute)?.Parent;

                    if (anonymousStructure != null)
                    {
                        foreach (var attribute in anonymousStructure.Attributes)
                        {
                            if (attribute.NeedsVerifyCache)
                            {
                                yield return attribute;
                                
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports a child as present if it is loaded or if a save cache exists for its index,
        /// without loading it.
        /// </summary>
        protected internal bool CacheableChildExists(Func<AbstractObject> childGetter, CollectionIndex collectionIndex)
        {
            EnterLockESpace();
            try
            {
                return childGetter() != null || HasSaveCache(collectionIndex);
            }
            finally
            {
                ExitLockESpace();
            }
        }

        /// <summary>
        /// An empty collection still counts as having children when a save cache exists for its
        /// index.
        /// </summary>
        protected internal bool CacheableCollectionHasChildren<Type>(Func<IEnumerable<Type>> collectionGetter, CollectionIndex collectionIndex) where Type : Interfaces.IObject
        {
            EnterLockESpace();
            try
            {
                return collectionGetter().IsEmpty() ? HasSaveCache(collectionIndex) : true;
            }
            finally
            {
                ExitLockESpace();
            }
        }

        /// <summary>
        /// The unlocked fast check returns early, and the check is repeated under the lock. Loading
        /// happens only outside loading or importing, and only when a save cache exists.
        /// </summary>
        protected void EnsureCacheableChildIsLoaded(Func<AbstractObject> childGetter, CollectionIndex collectionIndex)
        {
            if(childGetter() != null)
            {
                return;
            }

            EnterLockESpace();
            try
            {
                if (!IsLoadingOrImporting && childGetter() == null && HasSaveCache(collectionIndex))
                {
                    OwnerESpace.LoadCacheableCollection(this, collectionIndex);
                }
            }
            finally
            {
                ExitLockESpace();
            }
        }

        /// <summary>
        /// A collection counts as unloaded when it is read-only, or, with the feature enabled, when
        /// its index may contain system objects. The ref flag is set only after a load actually
        /// happens, so later calls keep retrying until then.
        /// </summary>
        protected void EnsureCacheableCollectionIsLoaded(Func<ISSCollection> collectionGetter, CollectionIndex collectionIndex, ref bool collectionIsLoaded)
        {
            if(collectionIsLoaded)
            {
                return;
            }

            EnterLockESpace();
            try
            {
                var isReadOnlyCollection = FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly
                    ? collectionIndex.MayContainSystemObjects() || ((IKeyedCollection)collectionGetter()).IsReadOnly
                    : ((IKeyedCollection)collectionGetter()).IsReadOnly;
                if (!IsLoadingOrImporting && isReadOnlyCollection && HasSaveCache(collectionIndex))
                {
                    OwnerESpace.LoadCacheableCollection(this, collectionIndex);
                    collectionIsLoaded = true;
                }
            }
            finally
            {
                ExitLockESpace();
            }
        }

        /// <summary>
        /// Forwards the move to the child's own hook, which is empty by default.
        /// </summary>
        internal virtual void OnAfterChildMoved(AbstractObject child, int oldIndexInParent, int newIndexInParent)
        {
            child.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);
        }

        /// <summary>
        /// Forwards the removal to the child's own hook, which is empty by default.
        /// </summary>
        protected virtual void OnAfterChildRemoved(AbstractObject child, int oldIndexInParent)
        {
            child.OnAfterRemovedFromParent(oldIndexInParent);
        }

        protected virtual void OnAfterMovedInParent(int oldIndexInParent, int newIndexInParent)
        {
            #pragma warning disable D089 // Method with Empty Body
        }

        protected virtual void OnAfterRemovedFromParent(int oldIndexInParent)
        {
            #pragma warning disable D089 // Method with Empty Body
        }

        protected virtual void OnAfterChildUpdated(AbstractObject child)
        {
            #pragma warning disable D089 // Method with Empty Body
        }
    }
}
