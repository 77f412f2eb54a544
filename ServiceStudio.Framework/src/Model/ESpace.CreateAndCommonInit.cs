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
        public void UpdateSignatures()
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

        /// <summary>
        /// Module read from a file (Load): the Oml already holds the header, and the key is the one
        /// read from it or the clone's new key. The loader fills in the content afterwards. A module
        /// whose header lists model features that isAvailable rejects is refused before anything
        /// is registered.
        /// </summary>
        private ESpace(BridaNia.Model.Implementation.Oml.Oml oml, ObjectKey key, bool isUnregisteredESpace,
            Predicate<ModelFeature> isAvailable, bool needsDeterministicKeys)
            : base(null, key, obj => ((ESpace)obj).SetUpBeforeKey(oml, needsDeterministicKeys, isAvailable), null)
        {
            ESpaceInstances.AddEspace(this, isUnregisteredESpace);
            CommonInit(false);
        }

        /// <summary>
        /// New module of the given type (Create, CreateUnregistered, CreateForSignatureCalculation);
        /// appKey, when given, becomes its key. The module used to calculate signatures gets no
        /// initial objects, as only the elements copied into it may count.
        /// </summary>
        private ESpace(bool isUnregisteredESpace, IInformationForESpaceUpgrade informationForUpgrader = null,
            SegmentationKind espaceType = default(SegmentationKind), bool isTemplatesBundleESpace = false, bool needsDeterministicKeys = false,
            PlatformServerVersion targetPlatform = default(PlatformServerVersion), ObjectKey appKey = null, bool isSignatureCalculationEspace = false)
            : base(null, appKey, obj => ((ESpace)obj).SetUpBeforeKey(new BridaNia.Model.Implementation.Oml.Oml(), needsDeterministicKeys, null), null)
        {
            // Written to the header directly: the ESpaceType setter recalculates model feature
            // usages, which needs the managers CommonInit creates.
            oml.Header.ESpaceType = espaceType;
            oml.Header.IsTemplatesBundle = isTemplatesBundleESpace;
            ESpaceInstances.AddEspace(this, isUnregisteredESpace);
            CommonInit(true, isSignatureCalculationEspace, targetPlatform);
        }

        /// <summary>
        /// New registered module created through the model API with the key the caller chose.
        /// </summary>
        private ESpace(ObjectKey key, BridaNia.Model.Enumerations.SegmentationKind eSpaceType, bool isTemplatesBundleESpace,
            bool needsDeterministicKeys, PlatformServerVersion targetPlatform)
            : this(false, null, (SegmentationKind)eSpaceType, isTemplatesBundleESpace, needsDeterministicKeys, targetPlatform, key)
        {
        }

        /// <summary>
        /// Runs inside the base constructor before the key is made and the object registered with
        /// undo, which already read the Oml (instance id) and the key mode.
        /// </summary>
        private void SetUpBeforeKey(BridaNia.Model.Implementation.Oml.Oml oml, bool needsDeterministicKeys, Predicate<ModelFeature> isAvailable)
        {
            if (isAvailable != null)
            {
                var unsupportedFeatures = oml.Header.GetUnsupportedFeatures(isAvailable).ToArray();
                if (unsupportedFeatures.Length > 0)
                {
                    throw new UnsupportedModelFeaturesException(oml.Header.Name, oml.Header.Version, unsupportedFeatures);
                }
            }

            this.oml = oml;
            this.needsDeterministicKeys = needsDeterministicKeys;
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
    }
}
