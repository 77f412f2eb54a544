using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reactive.Concurrency;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using ServiceStudio.Common;
using ServiceStudio.Common.Concurrency;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.Observability;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.WeakReferences;
using BridaNia.FrameworkExtensions;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.Implementation.Oml.Upgrader;
using BridaNia.Model.Presenter;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using IObject = ServiceStudio.Model.Interfaces.IObject;
using BridaNia.MetaModel.CompoundKeys;
using ServiceStudio.Framework;
using ServiceStudio.Framework.Model.CommonVersionServices;
using ServiceStudio.Presenter;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.Undo;
using BridaNia.Communication.Rest;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject, IEspace, ICompoundDataTypeProvider
    {
        private OmlLoader loader;
        private bool wasModifiedSinceLastSave;
        #region Extended AbstractObject '


        internal void EnterUpgradeableReadLock()
        {
            this.modelLock.EnterUpgradeableReadLock();
        }


        internal void ExitUpgradeableReadLock()
        {
            this.modelLock.ExitUpgradeableReadLock();
        }


        internal override void ExitWriteLock()
        {
            this.modelLock.ExitWriteLock();
        }


        internal override void EnterExclusiveOperation()
        {
            this.modelLock.EnterExclusiveOperation();
        }


        internal override void ExitExclusiveOperation()
        {
            this.modelLock.ExitExclusiveOperation();
        }


        internal void ExecuteWithCleanPermissions(Action action)
        {
            this.modelLock.ExecuteWithCleanPermissions(action);
        }

        #endregion !


        #region Make object access code paths more robust in presence of ESpace merge operations 

        // These methods serve to prevent OperationExceptions related with temporary changes in the model
        // (for Tab 7/31117, namely new Undo operation invalidation mechanisms, like 'OwnCutScope', manipulating
        // their Parent object). This logic can be used by users of the ESpace which are acceptable of outdated
        // values being returned in return of not being notified with exceptions in their current application.


        /// <summary>
        /// Runs the given action with support of read lock of this ESpace.
        /// </summary>
        public void DoReadOperation(Action action)
        {
            this.modelLock.DoReadOperation(action);
        }


        /// <summary>
        /// Runs the given function with support of read lock of this ESpace.
        /// </summary>
        public T DoReadOperation<T>(Func<T> func)
        {
            return this.modelLock.DoReadOperation(func);
        }


        /// <summary>
        /// Runs the given action with support of read lock of this ESpace in a new task which is awaited by the synchronous portion of the action.
        /// </summary>
        public void ExecuteInTaskWithSameModelPermissions(Action action, Action<Task> waitAction)
        {
            this.modelLock.ExecuteInTaskWithSamePermissions(action, waitAction);
        }

        /// <summary>
        /// Lazy loading runs the change directly without the scope iteration lock; any other change
        /// must hold that lock exclusively so scope caches are not iterated while the model changes
        /// underneath them.
        /// </summary>
        internal void DoModelChangeAffectingScopeCaches(bool isLazyLoading, Action action)
        {
            if (isLazyLoading)
            {
                action();
            }
            else
            {
                ScopeModelCollectionIterationLock.DoExclusiveOperation(action);
            }
        }

        /// <summary>
        /// A change made outside lazy loading.
        /// </summary>
        internal void DoModelChangeAffectingScopeCaches(Action action)
        {
            DoModelChangeAffectingScopeCaches(false, action);
        }

        /// <summary>
        /// Caches may be refreshed only outside read-only mode, and then either when the model lock
        /// is disabled and no verify-cache read lock is held on this thread, or when this thread
        /// holds the model write lock.
        /// </summary>
        internal bool CanRefreshCachePropertiesNow
        {
            get
            {
                return !ReadOnlyMode &&
                       ((!this.modelLock.Enabled && !this.VerifyCachesReaderWriterLock.HoldsReadLock) ||
                        this.modelLock.HoldsWriteLock);
            }
        }

        internal bool CanRefreshVerifyCacheNow
        {
            get
            {
                return !ReadOnlyMode &&
                       ((!this.modelLock.Enabled && !this.VerifyCachesReaderWriterLock.HoldsReadLock) ||
                        this.modelLock.HoldsWriteLock);
            }
        }

        internal bool ModelLockIsEnabled => this.modelLock.Enabled;

        internal bool HoldsModelWriteLock => this.modelLock.HoldsWriteLock;

        private void InitializeModelLock()
        {
            if (!ESpaceInstances.IsUnregisteredESpace(this))
            {
                // Enable the lock after loading the espace, only for Registered ESpaces, not for ESpaces on Loading state or unregistered (e.g. Dummy_ARR)
                this.scopeModelCollectionIterationLock.Enabled = true;
                // The model and verify-cache locks are switched on only under the new concurrency
                // mechanism; otherwise GetLocker hands out per-feature locks and these stay
                // disabled.
                if (FeaturesProvider.Values.NewModelConcurrencyMechanism)
                {
                    this.modelLock.Enabled = true;
                    this.verifyCacheLock.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Disables the model lock on every loaded module whose lock is on and returns exactly
        /// those modules, so ExitOnExceptionMode re-enables only them and leaves modules that were
        /// already unlocked as they were.
        /// </summary>
        public static IEnumerable<ESpace> EnterOnExceptionMode()
        {
			// The list is materialized before any lock is switched off; filtering lazily after
			// disabling would find no enabled locks and return an empty set.
			var unlockedESpaces = ESpaceInstances.LoadedESpaces
				.Where(e => e.modelLock.Enabled)
				.ToArray();

			unlockedESpaces
				.Apply(e => e.modelLock.Enabled = false);

            return unlockedESpaces;
        }

        public static void ExitOnExceptionMode(IEnumerable<ESpace> unlockedESpaces)
        {
            unlockedESpaces.
                Apply(e => e.modelLock.Enabled = true);
        }

        #endregion !

        #region Versioning

        /// <summary>
        /// Only the first 15 versions are serialized, which bounds the size of the debug log entry.
        /// </summary>
        private void LogVersionsTelemetry(IEnumerable<IVersion> versions, string message)
        {
            this.GetLoggers().MergeLogger.Log(LogLevel.Debug, message, () =>
            {
                TelemetryParameters parameters = new TelemetryParameters();
                parameters.Add("versions", System.Text.Json.JsonSerializer.Serialize(versions.Take(15)));
                return parameters;
            });
        }

        private void LogMergeVersionTelemetry(string message, Hash version, DateTime modifiedDate)
        {
            this.GetLoggers().MergeLogger.Log(LogLevel.Debug, message, () =>
            {
                TelemetryParameters parameters = new TelemetryParameters();
                parameters.Add("versionHash", version.ToString());
                parameters.Add("versionUUID", version.Value.ToString());
                parameters.Add("modifiedDate", modifiedDate.ToString(System.Globalization.CultureInfo.InvariantCulture));
                return parameters;
            });
        }

        public void AddVersion(Hash generalHash, DateTime modifiedDate)
        {
            this.versionsManager.AddBasedOnVersion(generalHash, modifiedDate, false);
        }

        #endregion !

        #region Signature manager access

        internal void OnNewTopLevelReferenceableElement(ITopLevelReferenceableElement topLevelReferenceableElement)
        {
            this.signatureManager.OnNewTopLevelReferenceableElement(topLevelReferenceableElement);
        }


        internal void OnTopLevelReferenceableElementRemoved(ITopLevelReferenceableElement topLevelReferenceableElement)
        {
            this.signatureManager.OnTopLevelReferenceableElementRemoved(topLevelReferenceableElement);
        }

        #endregion !

        #region ModificationStatus

        /// <summary>
        /// File the module was last loaded from or saved to; empty when it has never been on disk.
        /// </summary>
        public string LastSavePath { get; set; }

        /// <summary>
        /// True when the module was loaded from or saved to a file whose folder no longer exists
        /// (the folder was deleted while the module stayed open).
        /// </summary>
        public bool IsFolderDeleted => !string.IsNullOrEmpty(LastSavePath) && !Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(LastSavePath)));

        /// <summary>
        /// Write time of that file, or when the module was last marked as saved.
        /// </summary>
        public DateTime LastSaveDateTime { get; set; }

        /// <summary>
        /// Last modification time read from the file before the upgrader ran; cleared by the
        /// first change made after loading.
        /// </summary>
        public DateTime? LastModifiedUtcBeforeUpgrades { get; set; }

        /// <summary>
        /// While set, publishing treats the module as uploaded and unchanged; any change or save
        /// clears it.
        /// </summary>
        public bool SimulateUploadedAndNotModifed { get; set; }

        public bool WasModifiedSinceLastSave
        {
            get
            {
                return wasModifiedSinceLastSave;
            }
            // Clearing the flag resets the undo operation count, so later unsaved-change checks
            // compare against the operation count at this save.
            internal set
            {
                wasModifiedSinceLastSave = value;

                if (!this.wasModifiedSinceLastSave)
                {
                    // Reset the number of operations done on the UndoStack.
                    // This way we know the operation count in which we last saved,
                    // which is important to check if there are unsave changes.
                    IBaseAggregatorPresenter presenter = Runtime.Instance.GetAggregator(this);
                    if (presenter != null)
                    {
                        UndoManager.ResetOperationsCount(presenter);
                    }
                }
            }
        }
        /// <summary>
        /// Updates the bool of unsaved changes, it should only be used when the model is saved
        /// or extracted, because this method recalculate the operations count.
        /// </summary>
        public void UpdateSavedStatus()
        {
            IBaseAggregatorPresenter presenter = Runtime.Instance.GetAggregator(this);
            if (presenter != null)
            {
                this.WasModifiedSinceLastSave = !UndoManager.IsLatestSaveState(presenter);
            }
        }

        #endregion !

        #region Object in edition

        public AbstractObject ObjectInEdition
        {
            get
            {
                var key = this.oml.Header.ObjectInEdition;

                return key == null ?
                    null : CompoundKeyResolver.TryGetObject(key, this);
            }
            set
            {
                this.oml.Header.ObjectInEdition = CompoundKeyCreator.Create(value, this);
            }
        }

        public string PresenterState
        {
            get
            {
                return this.oml.Header.PresenterState;
            }
        }


        public void ClearPresenterState()
        {
            this.oml.Header.PresenterState = null;
        }

        #endregion !

        public bool SignatureRegenerationPhaseCompleted
        {
            get
            {
                return this.signatureRegenerationDuringLoadCompleted;
            }
            // This is a one-way latch: once it is true, any further assignment throws, including
            // an attempt to set it to true again.
            private set
            {
                if (this.signatureRegenerationDuringLoadCompleted)
                {
                    throw new InvalidOperationException(
                        $"The field {nameof(SignatureRegenerationPhaseCompleted)} cannot be set once its value is true.");
                }

                this.signatureRegenerationDuringLoadCompleted = value;
            }
        }

        /// <summary>
        /// Each modification advances the generation counter, clears the pre-upgrade hash and date,
        /// and resets the last editor. The hash and date no longer describe the model once it
        /// changes, so MarkESpaceMergedWith falls back to the header values.
        /// </summary>
        public void SetModified()
        {
            Operations.CreateInvalidateCache(this, Operations.CacheType.Modified, obj => obj.SetModified());

            this.globalGeneration++;

            this.WasModifiedSinceLastSave = true;
            this.oml.Header.LastModifiedUTC = DateTime.UtcNow;

            // The hash before upgrades is no longer what we had before saving, since everything has been saved now
            this.HashBeforeUpgrades = BridaNia.FrameworkExtensions.Hash.InvalidHash;

            // We no longer have in memory changes that are deserialized from the disk
            this.LastModifiedUtcBeforeUpgrades = null;

            this.LastChangedBy = string.Empty;

            this.InvalidateNeedsSignatureCaches();

            this.SimulateUploadedAndNotModifed = false;

            this.softwareUnitsManager.Invalidate();
        }

        /// <summary>
        /// Every collection update counts as a modification of the whole module.
        /// </summary>
        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.OnAfterCollectionUpdate(collection, reason);
            this.SetModified();
        }

        public Oml Oml => oml;

        public string ActivationCode
        {
            get
            {
                return oml.Header.ActivationCode ?? String.Empty;
            }
            // Null is stored as an empty string, and an unchanged value triggers no view refresh
            // and no modification.
            set
            {
                value = value ?? String.Empty;

                if (this.ActivationCode != value)
                {
                    oml.Header.ActivationCode = value;

                    IncreaseViewGeneration();
                    SetModified();
                }
            }
        }

        public string ProductId => this.oml.Header.ProductId ?? string.Empty;

        public string ProductName => this.oml.Header.ProductName ?? string.Empty;

        public bool IsOpenSource => this.oml.Header.IsOpenSourceProduct;

        public string GetProductKeyCache()
        {
            return this.oml.GetProductKeyCache();
        }

        public void SetProductData(string productId, string productName, string productKey, bool isOpenSource)
        {
            this.oml.SetProductData(productId, productName, productKey, isOpenSource);

            this.IncreaseViewGeneration();
            this.SetModified();
        }

        public IEnumerable<Pair<string, IEnumerable<CompoundKey>>> RebindManagerObjectsByReferenceName => this.rebindManager.ObjectsByReferenceName;

        /// <summary>
        /// An empty rebind set leaves the modified flag alone, so clearing it never marks the
        /// module dirty for nothing.
        /// </summary>
        public void ClearRebindManagerData()
        {
            if (!this.rebindManager.ObjectsByReferenceName.IsEmpty())
            {
                this.rebindManager.Clear();
                this.SetModified();
            }
        }

        public Guid InstanceId => this.oml.InstanceId;

        public static ESpace CreateForRefreshReferences(
            SegmentationKind eSpaceType,
            bool espaceIsIsolated)
        {
            // This ESpace is a dummy one used to calculate ARRs, at server side. It must never be added
            // to ESpacesForRefreshingReferences. Nobody should know about this class...
            var espace = CreateUnregistered("Dummy_ARR", eSpaceType);

            espace.IsInIsolated = espaceIsIsolated;

            return espace;
        }

        internal static ESpace CreateForSignatureCalculation(ESpace sourceESpace)
        {
            var espace = new ESpace(true, espaceType: sourceESpace.ESpaceType, isSignatureCalculationEspace: true);
            espace.SetName("Dummy_SignatureGen");

            return espace;
        }

        /// <summary>
        /// Unregistered modules never get their locks enabled, because InitializeModelLock is not
        /// called here.
        /// </summary>
        public static ESpace CreateUnregistered(string name, SegmentationKind espaceType = SegmentationKind.RegularModule, bool isTemplatesBundleESpace = false)
        {
            var espace = new ESpace(true, espaceType: espaceType, isTemplatesBundleESpace: isTemplatesBundleESpace);

            espace.SetName(name);

            return espace;
        }


        #region Serialization '

        [DebuggerNonUserCode]
        internal void LoadCacheableCollection(AbstractObject parent, CollectionIndex collectionIndex)
        {
            // During a full load, exceptions propagate as they are; lazy loads later wrap them in
            // LazyLoadException to identify the parent and collection that failed.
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
                catch (Exception ex)
                {
                    throw new LazyLoadException(this, parent, collectionIndex, ex);
                }
            }
        }

        [DebuggerNonUserCode]
        private void InnerLoadCacheableCollection(AbstractObject parent, CollectionIndex collectionIndex)
        {
            // Lazy loading fills collections even in read-only mode and is not recorded as a user
            // change.
            DisableReadOnlyModeIn(() =>
            {
                DoWithoutTrackingChanges(() =>
                {
                    loader.LazyLoadCollection(parent, collectionIndex);
                });
            });
        }
        #endregion !

        #region Load '
        public static ESpace Load(byte[] bytes, string productKey, IInformationForESpaceUpgrade informationForUpgrader, Predicate<ModelFeature> isAvailable = null, bool skipUpgradesForForge = false)
        {
            return Load(bytes, null, productKey, null, informationForUpgrader, isAvailable: isAvailable, skipUpgradesForForge: skipUpgradesForForge);
        }

        public static ESpace Load(byte[] bytes, string initialLastSavePath, string productKey, bool? forceModifiedFlag, IInformationForESpaceUpgrade informationForUpgrader, Predicate<ModelFeature> isAvailable = null, bool skipUpgradesForForge = false, bool? isIsolated = null, CancellationToken? cancellationToken = null)
        {
            using (var memoryStream = new MemoryStream(bytes))
            {
                var space = Load(memoryStream, initialLastSavePath, false, false, false /*#12440 - don't want to handle the TEsp upgrade this way*/, null, productKey, forceModifiedFlag, informationForUpgrader, isAvailable: isAvailable, skipUpgradesForForge: skipUpgradesForForge, isIsolated: isIsolated, cancellationToken: cancellationToken);

                // The exact source bytes are kept as the last full save of the loaded module.
                space.SetLastFullSave(bytes);

                return space;
            }
        }

        public static ESpace LoadUnregisteredAndReadOnly(byte[] bytes, string initialLastSavePath = null, string productKey = null, IInformationForESpaceUpgrade informationForUpgrader = null,
                            Predicate<ModelFeature> isAvailable = null, bool? isIsolated = null, CancellationToken? cancellationToken = null)
        {
            using (var memoryStream = new MemoryStream(bytes))
            {
                // Both flags are set here, so the result is read-only and not registered, and its
                // model lock is never enabled.
                var space = Load(memoryStream, initialLastSavePath, true, true, false, null, productKey, false, informationForUpgrader, isAvailable: isAvailable, isIsolated: isIsolated, cancellationToken: cancellationToken);
                return space;
            }
        }
        #endregion !
    }
}
