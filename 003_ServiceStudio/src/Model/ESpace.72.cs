using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Oml.Upgrader;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ObjectKeys;
using BridaNia.Model.Applications;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.Concurrency;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Hashes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace :
        AbstractObject,
        IModule,
        ICompoundDataTypeProvider
    {
        public IModelLock GetLocker(bool enabled, string featureToggleName)
        {
            if (FeaturesProvider.Values.NewModelConcurrencyMechanism)
            {
                return modelLock;
            }
            else
            {
                return readerWriterLockManager.GetLock(enabled, featureToggleName).WithTracking($"{featureToggleName}:{Key}");
            }
        }


        internal void EnterUpgradeableReadLock()
        {
            modelLock.EnterUpgradeableReadLock();
        }

        internal void ExitUpgradeableReadLock()
        {
            modelLock.ExitUpgradeableReadLock();
        }

        internal override void EnterWriteLock()
        {
            try
            {
                modelLock.EnterWriteLock();
            }
            catch (LockRecursionException lockRecursionException)
            {
                // LockRecursionException on entering the write lock is rethrown as
                // InvalidOperationException, so a write attempted outside an open command surfaces
                // as a usage error rather than a lock-recursion failure.
                throw new InvalidOperationException("No command is open. The model cannot be changed outside the scope of a command!", lockRecursionException);
            }
        }

        internal override void ExitWriteLock()
        {
            modelLock.ExitWriteLock();
        }

        internal override void EnterExclusiveOperation()
        {
            modelLock.EnterExclusiveOperation();
        }

        internal override void ExitExclusiveOperation()
        {
            modelLock.ExitExclusiveOperation();
        }

        internal void ExecuteWithCleanPermissions(Action action)
        {
            modelLock.ExecuteWithCleanPermissions(action);
        }

        public void DoReadOperation(Action action)
        {
            modelLock.DoReadOperation(action);
        }

        public T DoReadOperation<T>(Func<T> func)
        {
            return modelLock.DoReadOperation(func);
        }

        public void ExecuteInTaskWithSameModelPermissions(Action action, Action<Task> waitAction)
        {
            modelLock.ExecuteInTaskWithSamePermissions(action, waitAction);
        }

        internal void DoModelChangeAffectingScopeCaches(bool isLazyLoading, Action modelChangeAction)
        {
            // During lazy loading the change runs directly; otherwise it runs exclusively against
            // iteration over scope model collections.
            if (isLazyLoading)
            {
                modelChangeAction();
            }
            else
            {
                ScopeModelCollectionIterationLock.DoExclusiveOperation(modelChangeAction);
            }
        }

        /// <summary>
        /// Refreshing is allowed either when locking is off entirely or when this thread holds the
        /// write lock.
        /// </summary>
        internal bool CanRefreshCachePropertiesNow => !modelLock.Enabled || modelLock.HoldsWriteLock;

        internal bool CanRefreshVerifyCacheNow => !modelLock.Enabled || modelLock.HoldsWriteLock;

        internal bool ModelLockIsEnabled => modelLock.Enabled;

        internal bool HoldsModelWriteLock => modelLock.HoldsWriteLock;

        private void InitializeModelLock()
        {
            if (!ESpaceInstances.IsUnregisteredESpace(this))
            {
                // The scope iteration lock is enabled for every registered module, whichever
                // concurrency mechanism is in use.
                scopeModelCollectionIterationLock.Enabled = true;
                if (FeaturesProvider.Values.NewModelConcurrencyMechanism)
                {
                    modelLock.Enabled = true;
                    verifyCacheLock.Enabled = true;
                }
            }
        }

        public static IEnumerable<ESpace> EnterOnExceptionMode()
        {
            // Only modules whose lock is currently enabled are disabled and returned, so
            // ExitOnExceptionMode re-enables exactly those and leaves modules that were already
            // disabled as they were.
            var enabledESpaces = ESpaceInstances.LoadedESpaces.Where(e => e.modelLock.Enabled).ToArray();
            enabledESpaces.Apply(e => e.modelLock.Enabled = false);
            return enabledESpaces;
        }

        public static void ExitOnExceptionMode(IEnumerable<ESpace> unlockedESpaces)
        {
            unlockedESpaces.Apply(e => e.modelLock.Enabled = true);
        }

        public void MarkESpaceMergedWith(ESpace foreign)
        {
            // Both the header hash and the freshly computed general hash of the foreign module are
            // recorded as base versions, with the foreign module's last-modified time.
            versionsManager.AddBasedOnVersion(foreign.Oml.Header.GeneralHash, foreign.Oml.Header.LastModifiedUTC, false);
            versionsManager.AddBasedOnVersion(foreign.GetHash(HashType.General), foreign.Oml.Header.LastModifiedUTC, false);
        }
        internal void OnNewTopLevelReferenceableElement(ITopLevelReferenceableElement topLevelReferenceableElement)
        {
            signatureManager.OnNewTopLevelReferenceableElement(topLevelReferenceableElement);
        }

        internal void OnTopLevelReferenceableElementRemoved(ITopLevelReferenceableElement topLevelReferenceableElement)
        {
            signatureManager.OnTopLevelReferenceableElementRemoved(topLevelReferenceableElement);
        }

        public void OnTopLevelReferenceableElementChanged(ITopLevelReferenceableElement topLevelReferenceableElement, HashSet<ITopLevelReferenceableElement> invalidatedSignatures)
        {
            // Skipped entirely while the whole module still needs signature regeneration, or when
            // the element is a zombie, since its signature would be recomputed or discarded
            // anyway.
            if (!oml.NeedsSignatureRegeneration && !topLevelReferenceableElement.AsAbstractObject.IsZombie)
            {
                signatureManager.InvalidateSignature(topLevelReferenceableElement, invalidatedSignatures);

                // Invalidation walks up the parent chain recursively, so changing a nested element
                // also invalidates every enclosing top-level referenceable element; the shared set
                // collects all of them in one pass.
                if (topLevelReferenceableElement.AsAbstractObject.GetParent() is ITopLevelReferenceableElement parentTopLevelReferenceableElement)
                {
                    OnTopLevelReferenceableElementChanged(parentTopLevelReferenceableElement, invalidatedSignatures);
                }

                // Elements that live in model folders also invalidate every folder of the module,
                // not only the one holding the element.
                if (topLevelReferenceableElement is IObjectWithModelFolder)
                {
                    this.Folders.Apply(f => OnTopLevelReferenceableElementChanged(f, invalidatedSignatures));
                }
            }
        }
        internal void UpdateSignatures()
        {
            signatureManager.UpdateSignatures();
        }

        public AbstractObject ObjectInEdition
        {
            get
            {
                var key = oml.Header.ObjectInEdition;
                // A stored key that no longer resolves yields null rather than an exception.
                return key == null ? null : CompoundKeyResolver.TryGetObject(key, this);
            }
            set
            {
                oml.Header.ObjectInEdition = CompoundKeyCreator.Create(value, this);
            }
        }

        public string PresenterState => oml.Header.PresenterState;

        public void ClearPresenterState()
        {
            oml.Header.PresenterState = null;
        }

        public void StorePresenterState()
        {
            var aggregatorPresenter = Runtime.Instance.GetAggregator(this);
            // With no aggregator for this module the stored state becomes null.
            oml.Header.PresenterState = aggregatorPresenter?.GetPresenterState().SerializeToString();
        }

        private bool signatureRegenerationDuringLoadCompleted;
        public bool SignatureRegenerationPhaseCompleted
        {
            get => signatureRegenerationDuringLoadCompleted;
            private set
            {
                // One-way flag: once true it can never be set again, not even to true, so the
                // completion of signature regeneration during load is recorded exactly once.
                if (signatureRegenerationDuringLoadCompleted) throw new InvalidOperationException($"The field {nameof(SignatureRegenerationPhaseCompleted)} cannot be set once its value is true.");
                signatureRegenerationDuringLoadCompleted = value;
            }
        }

        private long globalGeneration = 0;
        public long GlobalGeneration
        {
            get { return globalGeneration; }
        }

        public void SetModified()
        {
            // The cache invalidation is registered before the state changes below, and it replays
            // SetModified on the same object.
            Operations.CreateInvalidateCache<ESpace>(this, Operations.CacheType.Modified, obj => obj.SetModified());
            // Generation is bumped on every modification, so readers can compare two values to
            // tell whether the model changed between them.
            globalGeneration++;
            WasModifiedSinceLastSave = true;
            oml.Header.LastModifiedUTC = DateTime.UtcNow;
            // Any edit means the module no longer matches the version it was directly upgraded
            // from, so that link is reset.
            oml.Header.DirectUpgradeFrom = BridaNia.FrameworkExtensions.Hash.InvalidHash;
            LastChangedBy = string.Empty;
            InvalidateNeedsSignatureCaches();
            SimulateUploadedAndNotModifed = false;
            softwareUnitsManager.Invalidate();
        }

        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.OnAfterCollectionUpdate(collection, reason);
            // Every collection change counts as a modification; the base handling runs first.
            SetModified();
        }

        public BridaNia.Model.Implementation.Oml.Oml Oml => oml;

        public string ActivationCode
        {
            get
            {
                // A missing code is exposed as an empty string, and the setter stores null as
                // empty, so null and empty compare equal and never trigger a change.
                return oml.Header.ActivationCode ?? string.Empty;
            }
            set
            {
                value = value ?? string.Empty;
                if (ActivationCode != value)
                {
                    oml.Header.ActivationCode = value;

                    // The activation code is compiled into the client, so compiling the new one won't reflect the new one
                    // if we don't regenerate the signature of the eSpace.
                    IncreaseViewGeneration();
                    SetModified();
                }
            }
        }

        public string ProductId => oml.Header.ProductId ?? string.Empty;
        public string ProductName => oml.Header.ProductName ?? string.Empty;
        public bool IsOpenSource => oml.Header.IsOpenSourceProduct;

        public string GetProductKeyCache() => oml.GetProductKeyCache();

        public void SetProductData(string productId, string productName, string productKey, bool isOpenSource)
        {
            oml.SetProductData(productId, productName, productKey, isOpenSource);
            // Product data changes also bump the view generation so that the client is regenerated
            // with the new data, as for the activation code.
            IncreaseViewGeneration();
            SetModified();
        }

        public IEnumerable<Pair<string, IEnumerable<CompoundKey>>> RebindManagerObjectsByReferenceName => rebindManager.ObjectsByReferenceName;

        public void ClearRebindManagerData()
        {
            // Marks the module modified only when there was data to clear, so clearing an empty
            // manager leaves the saved state untouched.
            if (!rebindManager.ObjectsByReferenceName.IsEmpty())
            {
                rebindManager.Clear();
                SetModified();
            }
        }

        public Guid InstanceId => oml.InstanceId;

        public static ESpace Create(
            string moduleName, IInformationForESpaceUpgrade informationForUpgrader, SegmentationKind espaceType = default(SegmentationKind), bool isTemplatesBundleESpace = false,
            Action<ESpace> afterCreateAction = null, PlatformServerVersion targetPlatform = default(PlatformServerVersion), ObjectKey appKey = null, string moduleDescription = "")
        {
            var space = new ESpace(false, informationForUpgrader, espaceType, isTemplatesBundleESpace, false, targetPlatform, appKey);
            // Name, description and the caller's setup run without change tracking, so creation
            // does not show up as user edits.
            space.DoWithoutTrackingChanges(() =>
            {
                space.SetName(moduleName);
                space.Description = moduleDescription;
                afterCreateAction?.Invoke(space);
            });
            // Verify runs before the model lock is enabled, so the initial verification is not
            // subject to locking.
            space.Verify();
            // Must come last: unregistered modules never get their locks enabled, and for
            // registered ones the new concurrency locks are enabled only when that feature is on.
            space.InitializeModelLock();
            return space;
        }
        public static ESpace CreateForRefreshReferences(BridaNia.MetaModel.Enumerations.SegmentationKind eSpaceType, bool espaceIsIsolated)
        {
            var espace = CreateUnregistered("Dummy_ARR", eSpaceType);
            espace.IsInIsolated = espaceIsIsolated;
            return espace;
        }
        /// <summary>
        /// Use this to create an ESpace not registered as session in the runtime and not registered as loaded espace on ESpaceInstances
        /// </summary>
        public static ESpace CreateUnregistered(string name, SegmentationKind espaceType = default(SegmentationKind), bool isTemplatesBundleESpace = false)
        {
            var newEspace = new ESpace(unregister: true, upgradeInformation: null, espaceType: espaceType, isTemplatesBundleESpace: isTemplatesBundleESpace);
            newEspace.SetName(name);
            return newEspace;
        }
        /// <summary>
        /// DO NOT use this unless you are creating an ESpace to be used internally in a method to support the calculation of signatures and hashes of an ESpace
        /// </summary>
        internal static ESpace CreateForSignatureCalculation(ESpace sourceESpace)
        {
            var espace = new ESpace(unregister: true, upgradeInformation: null, espaceType: sourceESpace.ESpaceType, isTemplatesBundleESpace: false, createForSignatureCalculation: true);
            espace.SetName("Dummy_SignatureGen");
            return espace;
        }

        private void CommonInit(bool isNew, bool skipInitialObjectsCreation = false, PlatformServerVersion targetPlatform = default(PlatformServerVersion))
        {
            //Set the object key on the OML since both are independently done
            oml.Header.Key = Key;

            // The module root is always marked live, because zombie status is used to skip
            // changed-element handling.
            IsZombie = false; //The eSpace is never considered a zombie

            referersManager = new ReferersManager<IReferer, AbstractObject>(this, false);
            referersForCompilerManager = new ReferersManager<AbstractObject, AbstractObject>(this, true);
            signatureManager = new SignatureManager(this, SignatureManagerReaderWriterLock);
            rebindManager = new RebindManager(this);
            lostTranslationsManager = new LostTranslationsManager(this);
            versionsManager = new VersionsManager(this);
            compilationUnitsManager = new CompilationUnitsManager();
            compilationUnitsManager.Add(this);
            softwareUnitsManager = new SoftwareUnitsManager(this);

            //System objects are created before the default values init so that we can initialize
            //default values that reference the system artefacts
            CreateSystemObjects();

            if (isNew)
            {
                SetName(null); //This will config the default name
                InitializeDefaultValues();
                OnAfterInit();
                if (!skipInitialObjectsCreation)
                {
                    CreateInitialObjects(targetPlatform);
                }
                // Cleanup runs without raising a changed event, and the modified flag is reset
                // after verification, so a brand-new module starts as unmodified.
                EndCommandCleanup(sendChangedEvent: false);
                this.Verify();
                WasModifiedSinceLastSave = false;
            }
        }

        [DebuggerNonUserCode]
        internal void LoadCacheableCollection(AbstractObject parent, CollectionIndex collectionIndex)
        {
            // While a full load is in progress exceptions propagate unwrapped; outside it they are
            // wrapped in LazyLoadException carrying the module, parent and collection.
            if (loader.Loading)
            {
                InnerLoadCacheableCollection(parent, collectionIndex);
            }
            else
            {
                try
                {
                    InnerLoadCacheableCollection(parent, collectionIndex);
                }
                catch (Exception e)
                {
                    throw new LazyLoadException(this, parent, collectionIndex, e);
                }
            }
        }

        [DebuggerNonUserCode]
        private void InnerLoadCacheableCollection(AbstractObject parent, CollectionIndex collectionIndex)
        {
            // Lazy loading writes into the model, so read-only mode is lifted and change tracking
            // is suppressed so that loading does not count as an edit.
            DisableReadOnlyModeIn(() =>
            DoWithoutTrackingChanges(() =>
                { loader.LazyLoadCollection(parent, collectionIndex); }));
        }

        static public ESpace Load(byte[] bytes, string productKey, IInformationForESpaceUpgrade informationForUpgrader, Predicate<ModelFeature> isAvailable = null, bool skipUpgradesForForge = false)
        {
            return ESpace.Load(bytes, null, productKey, null, informationForUpgrader, isAvailable, skipUpgradesForForge);
        }

        public static ESpace Load(byte[] bytes, string initialLastSavePath, string productKey, bool? forceModifiedFlag, IInformationForESpaceUpgrade informationForUpgrader, Predicate<ModelFeature> isAvailable = null, bool skipUpgradesForForge = false, bool? isIsolated = null)
        {
            using (var stream = new MemoryStream(bytes))
            {
                var espace = ESpace.Load(stream, initialLastSavePath, false, false, false, null, productKey, forceModifiedFlag, informationForUpgrader, isAvailable, skipUpgradesForForge, isIsolated);
                // The original bytes are kept as the last full save only after a successful load;
                // a failed load throws before this point.
                espace.SetLastFullSave(bytes);

                return espace;
            }
        }

        public static ESpace LoadUnregisteredAndReadOnly(byte[] bytes, string initialLastSavePath, string productKey, IInformationForESpaceUpgrade informationForUpgrader, Predicate<ModelFeature> isAvailable = null, bool? isIsolated = null)
        {
            using (var stream = new MemoryStream(bytes))
            {
                // Loads only the minimal structure, with the modified flag forced to false and no
                // skipping of upgrades.
                return ESpace.Load(stream, initialLastSavePath, loadOnlyMinimalStructure: true, true, false, null, productKey, false, informationForUpgrader, isAvailable, false, isIsolated);
            }
        }
    }
}
