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

        public void MarkESpaceMergedWith(ESpace foreign)
        {
            // Both the header hash and the freshly computed general hash of the foreign module are
            // recorded as base versions, with the foreign module's last-modified time.
            versionsManager.AddBasedOnVersion(foreign.Oml.Header.GeneralHash, foreign.Oml.Header.LastModifiedUTC, false);
            versionsManager.AddBasedOnVersion(foreign.GetHash(HashType.General), foreign.Oml.Header.LastModifiedUTC, false);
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

        public void StorePresenterState()
        {
            var aggregatorPresenter = Runtime.Instance.GetAggregator(this);
            // With no aggregator for this module the stored state becomes null.
            oml.Header.PresenterState = aggregatorPresenter?.GetPresenterState().SerializeToString();
        }

        private bool signatureRegenerationDuringLoadCompleted;

        private long globalGeneration = 0;
        public long GlobalGeneration
        {
            get { return globalGeneration; }
        }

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
                EndCommandCleanup(false);
                this.Verify();
                WasModifiedSinceLastSave = false;
            }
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
                return ESpace.Load(stream, initialLastSavePath, true, true, false, null, productKey, false, informationForUpgrader, isAvailable, false, isIsolated);
            }
        }
    }
}
