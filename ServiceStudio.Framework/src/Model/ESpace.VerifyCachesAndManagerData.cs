using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BridaNia.ObjectKeys;

using ServiceStudio.ExpressionParser;
using BridaNia.FrameworkExtensions;
using BridaNia.Model.Applications;
using BridaNia.Model.Presenter;
using BridaNia.RuntimeCommon;
using BridaNia.SOAP.Introspection;
using ServiceStudio.Common.Observability;
using ServiceStudio.CrashAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.Undo;
using BridaNia.Model.DependenciesProviders;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.DragDrop;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using Oml = BridaNia.Model.Implementation.Oml.Oml;



using CopyPaste = ServiceStudio.CopyPaste;
using BridaNia.Model.Concurrency;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Concurrency;
using BridaNia.Communication;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject, IModule, IDisposable, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, ServiceStudio.PluginAPI.Model.IEspace, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, IObjectWithDestinationProperty, IObjectWithPropertiesReferedByName, IReferer, ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, Import.IImportTarget, CopyPaste.IPasteTarget, DragDrop.IDropTarget, DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ICompoundDataTypeProvider, ITopLevelReferenceableElementParent, IObjectWithDescription, IObjectWithInvisibleWebStyleSheet, IObjectWithCustomizableIcon, IObjectWithTopLevelJsController, IObjectWithJsController, IObjectWithJsModule, IObjectWithTopLevelJsModel, IObjectWithJsModel, IObjectWithServerSideController, IObjectWithScriptDependencies, IObjectWithClientEntities, IObjectWithClientVariables, IObjectWithWritableName, IObjectWithEntities
    {
        private readonly HashSet<ParsedExpression> expressionsPendingRebind = new HashSet<ParsedExpression>();
        private readonly HashSet<AbstractObject> objectsWithOutdatedCacheProperties = new HashSet<AbstractObject>();
        private readonly Dictionary<ObjectKey, VerifyCache> verifyCaches = new Dictionary<ObjectKey, VerifyCache>();
        private readonly Dictionary<ObjectKey, VerifyCache> invalidVerifyCaches = new Dictionary<ObjectKey, VerifyCache>();
        private AbstractType[] basicTypeForUnderlyingType;
        private readonly object saveCacheInvalidationDeferralLock = new object();
        private int saveCacheInvalidationDeferralDepth;
        private HashSet<(AbstractObject, BridaNia.Model.Implementation.CollectionIndex)> deferredSaveCacheInvalidations;
        private UnusedDependenciesManager unusedDependenciesManager;
        private bool closed;

        /// <summary>
        /// Leaves one save cache-invalidation deferral scope.
        /// When the last scope exits, the deferredSaveCacheInvalidations queue is
        /// captured under saveCacheInvalidationDeferralLock, reset to null, and then
        /// each deferred (AbstractObject, CollectionIndex) pair is invalidated on the
        /// owner object.
        /// </summary>
        internal void ExitSaveCacheInvalidationDeferralScopeAndReplay()
        {
            // Scopes can nest. Only the outermost exit replays, so inner exits just decrement the
            // depth and return. The queue is taken and set to null while the lock is held, and the
            // replay runs outside the lock. Any invalidation raised during the replay therefore
            // sees a null queue instead of being added to the set being enumerated.
            HashSet<ValueTuple<AbstractObject, global::BridaNia.Model.Implementation.CollectionIndex>> toReplay;
            lock (saveCacheInvalidationDeferralLock)
            {
                saveCacheInvalidationDeferralDepth--;
                if (saveCacheInvalidationDeferralDepth > 0)
                {
                    return;
                }
                toReplay = deferredSaveCacheInvalidations;
                deferredSaveCacheInvalidations = null;
            }

            if (toReplay.Count > 0)
            {
                this.GetGeneralLogger().Log(LogLevel.Debug,
                    $"[SaveCacheDeferral]({Key}) {toReplay.Count} mid-save save-cache invalidation(s) deferred and " +
                    $"replayed during save of '{this.Name}' (edit-vs-save race handled): " +
                    $"{toReplay.Select(entry => $"{entry.Item2}#{entry.Item1.Key}").StrCat(", ")}");
            }

            // Replay runs after the depth has reached zero, so each owner applies its invalidation
            // immediately rather than deferring it again.
            foreach ((AbstractObject owner, global::BridaNia.Model.Implementation.CollectionIndex idx) in toReplay)
            {
                owner.ApplyDeferredSaveCacheInvalidation(idx);
            }
        }

        /// <summary>
        /// Get the bytes of the current model. This method might fail if any fragment fails to serialize.<br />
        /// Requires access to the caches of the nested VerifyCaches in case they already exist (read-only)
        /// </summary>
        /// <param name="filesInServer">The hashes of the files that the server has.</param>
        /// <param name="saveMode">The type of model to request bytes of.</param>
        /// <param name="skipSaveCachesUpdate">True to skip the update of objects' save caches.  WARNING: Only do this if you really know what you're doing.</param>
        /// <returns>The bytes of the whole model of the given type.</returns>
        public byte[] TryGetBytes(HashSet<Guid>? filesInServer = null, SaveMode saveMode = SaveMode.Full,
            bool skipSaveCachesUpdate = false)
        {
            // Unlike GetBytes, this waits at most 15 seconds for the model lock. The returned
            // success flag is discarded here.
            return InnerTryGetBytes(out var _, filesInServer, saveMode, skipSaveCachesUpdate,
                TimeSpan.FromSeconds(15));
        }

        public byte[] GetBytes(HashSet<Guid>? filesInServer = null, SaveMode saveMode = SaveMode.Full,
            bool skipSaveCachesUpdate = false, bool skipUpdateSignatures = false)
        {
            // A null timeout means WriteTo waits for the model lock without a limit.
            return InnerTryGetBytes(out var _, filesInServer, saveMode, skipSaveCachesUpdate, lockingTimeout: null,
                skipUpdateSignatures);
        }

        public byte[] GetBytes(out bool success, HashSet<Guid>? filesInServer = null, SaveMode saveMode = SaveMode.Full, bool skipSaveCachesUpdate = false, bool skipUpdateSignatures = false)
        {
            // When signature updates are skipped but the stored signature is outdated, no bytes
            // are produced. This returns null with success false rather than serializing a stale
            // signature.
            if (skipUpdateSignatures && signatureManager.NeedsSignatureUpdate)
            {
                success = false;
                return null;
            }

            return InnerTryGetBytes(out success, filesInServer, saveMode, skipSaveCachesUpdate, lockingTimeout: null, skipUpdateSignatures);
        }

        private byte[] InnerTryGetBytes(out bool success, HashSet<Guid>? filesInServer = null,
            SaveMode saveMode = SaveMode.Full,
            bool skipSaveCachesUpdate = false, TimeSpan? lockingTimeout = null, bool skipUpdateSignatures = false)
        {
            // The out value must be assigned before the try block, so it stays false if WriteTo
            // throws.
            success = false;

            // Registration is conditional, and the finally block checks the same flag. Removal
            // therefore only undoes an add made by this call.
            if (skipSaveCachesUpdate)
            {
                lock (ThreadsThatSkipSaveCachesUpdate)
                {
                    ThreadsThatSkipSaveCachesUpdate.Add(Thread.CurrentThread);
                }
            }

            try
            {
                using (var mem = new MemoryStream())
                {
                    // The bytes are returned even when WriteTo reports failure. Callers must check
                    // success before trusting them.
                    success = WriteTo(mem, filesInServer, saveMode, false, lockingTimeout, skipUpdateSignatures);
                    return mem.ToArray();
                }
            }
            finally
            {
                if (skipSaveCachesUpdate)
                {
                    lock (ThreadsThatSkipSaveCachesUpdate)
                    {
                        ThreadsThatSkipSaveCachesUpdate.Remove(Thread.CurrentThread);
                    }
                }
            }
        }

        public void MarkAsSaved(byte[] eSpaceBytes)
        {
            // Asserts that no local file path is recorded, so this path only applies to saves that
            // do not go to a file.
            LastSavePath.MustBeEmpty();
            WasModifiedSinceLastSave = false;
            LastSaveDateTime = DateTime.Now;
            // The given bytes become the reference for the last full save. They should be exactly
            // what was persisted.
            SetLastFullSave(eSpaceBytes);
            SimulateUploadedAndNotModifed = false;
        }

        public IEnumerable<Hash> GetVersionHashes()
        {
            return versionsManager.GetVersionHashes();
        }
        /// <summary>
        /// Gets the collection containing the saved caches from each object with one ore more messages
        /// </summary>
        internal IEnumerable<VerifyCache> AllVerifyCaches
        {
            get
            {
                // Returns a snapshot copied under the lock. Callers can enumerate it without
                // holding the lock while caches are added or removed concurrently.
                EnterLockESpace();
                try
                {
                    return verifyCaches.Values.ToArray();
                }
                finally
                {
                    ExitLockESpace();
                }
            }
        }

        /// <summary>
        /// Returns <c>true</c> if the ESpace contains a <see cref="VerifyCache"/> for the object with the given key.
        /// </summary>
        public bool ContainsVerifyCache(ObjectKey objectKey)
        {
            EnterLockESpace();
            try
            {
                return verifyCaches.ContainsKey(objectKey);
            }
            finally
            {
                ExitLockESpace();
            }
        }

        /// <summary>
        /// Returns the <see cref="VerifyCache"/> of the object with the given key.
        /// </summary>
        internal VerifyCache GetVerifyCache(ObjectKey objectKey)
        {
            EnterLockESpace();
            try
            {
                // The dictionary indexer throws when no cache exists for the key. Use
                // TryGetVerifyCache when absence is possible.
                return verifyCaches[objectKey];
            }
            finally
            {
                ExitLockESpace();
            }
        }

        internal VerifyCache TryGetVerifyCache(ObjectKey objectKey)
        {
            EnterLockESpace();
            try
            {
                // Returns null when the object has no verify cache.
                return verifyCaches.GetValueOrDefault(objectKey);
            }
            finally
            {
                ExitLockESpace();
            }
        }


        internal void AddVerifyCache(VerifyCache verifyCache)
        {
            EnterLockESpace();
            try
            {
                // Dictionary.Add throws if a cache is already registered for the same object key.
                verifyCaches.Add(verifyCache.ObjectKey, verifyCache);
            }
            finally
            {
                ExitLockESpace();
            }
        }

        internal void RemoveVerifyCache(VerifyCache verifyCache)
        {
            EnterLockESpace();
            try
            {
                // The cache must be registered, and the removal result is checked. Removal from
                // the invalid set is unconditional because the cache may not be there.
                verifyCaches.Remove(verifyCache.ObjectKey).AndCheckResult();
                invalidVerifyCaches.Remove(verifyCache.ObjectKey);
            }
            finally
            {
                ExitLockESpace();
            }
        }

        /// <summary>
        /// Gets the collection of objects with outdated cache properties.
        /// </summary>
        internal IEnumerable<AbstractObject> ObjectsWithOutdatedCacheProperties
        {
            get
            {
                // This is the live set, not a copy. Do not enumerate it while cache properties are
                // being refreshed.
                return objectsWithOutdatedCacheProperties;
            }
        }

        /// <summary>
        /// Signals that an object with outdated cache properties exists in the model.
        /// </summary>
        internal void OnCachePropertyInvalidation(AbstractObject obj)
        {
            objectsWithOutdatedCacheProperties.Add(obj);
        }

        /// <summary>
        /// Gets whether there are objects with outdated cache properties present in the model.
        /// </summary>
        internal bool HasOutdatedCacheProperties
        {
            get
            {
                return (!objectsWithOutdatedCacheProperties.IsEmpty());
            }
        }

        public AbstractType GetBasicTypeForUnderlyingType(TypeKind underlyingType)
        {
            // The table is built lazily once and indexed by the enum's numeric value. For example,
            // the entry for a kind with value 3 sits in slot 3. A value that two names share counts once.
            if (basicTypeForUnderlyingType == null)
            {
                var typeKinds = Enum.GetValues(typeof(TypeKind)).Cast<TypeKind>().Distinct().ToArray();
                basicTypeForUnderlyingType = new AbstractType[typeKinds.Length];
                for (int i = 0; i < typeKinds.Length; i++)
                {
                    var typeKind = (TypeKind)typeKinds.GetValue(i);
                    if (typeKind != TypeKind.ExtendedProperty)
                    {
                        ((int)typeKind == i).MustBeTrue();
                        // Undefined, and a kind that no basic type has, map to null. SingleOrDefault
                        // throws if two non-generic basic types have the given underlying type.
                        basicTypeForUnderlyingType[i] = (typeKind == TypeKind.Undefined) ? null : BasicTypes.SingleOrDefault((type => type.UnderlyingType == typeKind && !(type is AbstractGenericType)));
                    }
                }
            }
            return basicTypeForUnderlyingType[(int)underlyingType];
        }

        /// <summary>
        /// Gets whether the ESpace model has been closed and thus all resources have been disposed and it is invalid to call methods on this object.
        /// </summary>
        internal bool Closed
        {
            get
            {
                return closed;
            }
        }

        /// <summary>
        /// Whether the module is being shown in preview mode; closing the module ends it.
        /// </summary>
        public bool IsPreviewModeActive { get; set; }

        /// <summary>
        /// Whether this is the module a test host keeps open while the runtime closes the others.
        /// </summary>
        public bool IsMainESpace { get; set; }

        public void Close()
        {
            // Closing twice is a no-op. The flag is set first so that code reached during teardown
            // sees the model as closed.
            if (closed)
            {
                return;
            }

            closed = true;
            IsPreviewModeActive = false;
            ESpaceInstances.RemoveEspace(this);

            Oml.Dispose();
            ServiceStudio.Common.Storage.Cleanup(InstanceId);

            // The locks are disposed last, after the OML and storage have been released.
            modelLock.Dispose();
            scopeModelCollectionIterationLock.Dispose();
        }

        private void LoadRebindData(OmlLoader loader)
        {
            if (!oml.NeedsRebindDataRebuild)
            {
                try
                {
                    rebindManager.Load(loader);
                }
                catch (Exception exception)
                {
                    this.GetGeneralLogger().LogException(exception);
                    oml.SetErrorOccurredDuringRebindDataLoad();
                }
            }
        }

        private void LoadCompilationUnits()
        {
            if (!oml.NeedsCompilationUnitsListRebuild)
            {
                try
                {
                    using (var xml = oml.GetFragmentXmlReader("CompilationUnits"))
                        compilationUnitsManager.Load(xml);
                }
                catch (Exception exception)
                {
                    this.GetGeneralLogger().LogException(exception);
                    oml.SetErrorOccurredDuringCompilationUnitsListLoad();
                }
            }
        }

        private void LoadLicensedFeatures()
        {
            if (!oml.NeedsLicensedFeaturesListRebuild)
            {
                try
                {
                    using (var xml = oml.GetFragmentXmlReader("LicensedFeatures"))
                        licensedFeaturesManager.Load(xml);
                }
                catch (Exception exception)
                {
                    this.GetGeneralLogger().LogException(exception);
                    oml.SetErrorOccurredDuringLicensedFeaturesListLoad();
                }
            }
        }

        public void RebuildCompilationUnitsList()
        {
            DoWithoutTrackingChanges(() =>
            {
                compilationUnitsManager.Clear();
                this.DoForSelfAndAllChildren((obj) =>
                {
                    if (obj.AbstractObjectKind.IsCompilationUnit)
                        compilationUnitsManager.Add(obj);
                });
            });
            SetModified();
        }

        internal void InvalidateAllTypesUniqueIds()
        {
            this.GetAllChildrenOfType<AbstractType>().Apply((type) =>
            {
                type.InvalidateUniqueId();
            });
        }

        private void InvalidateAllTypesUndefinedUniqueIds()
        {
            AnonymousStructures.Apply((s) =>
            {
                s.InvalidateUniqueIdIfUndefined();
            });

            ListTypes.Apply((l) =>
            {
                l.InvalidateUniqueIdIfUndefined();
            });
        }

        private void LoadVersions(OmlLoader loader)
        {
            versionsManager.Load(loader);
        }

        private void SaveUnusedDependencies()
        {
            // The manager is created on first save if it does not exist yet.
            if (unusedDependenciesManager == null)
            {
                unusedDependenciesManager = new UnusedDependenciesManager(this);
            }
            using (var xml = oml.GetFragmentXmlWriter("UnusedDependencies"))
                unusedDependenciesManager.Save(xml);
        }

        private void SaveSignature(bool skipUpdateSignatures = false)
        {
            try
            {
                using (var xml = oml.GetFragmentXmlWriter("Signature"))
                {
                    signatureManager.Save(xml, skipUpdateSignatures);
                }
            }
            catch (Exception e)
            {
                // ignore exceptions when submitting feedback to avoid blocking users that are waiting on modal dialog
                if (Runtime.Instance.SubmittingFeedback)
                {
                    this.GetGeneralLogger().LogException(e);
                }
                else
                {
                    throw;
                }
            }
        }

        internal System.Xml.Linq.XElement GetSignature()
        {
            // signature is updated only when asked because it is expensive
            SaveSignature();
            return oml.GetSignature();
        }

        private void CopySignatureFromOML(Oml copyFrom)
        {
            // Copy the signature binary data directly, for efficiency;
            // Getting the signature serializing backwards it is unnecessary performance loss.
            try
            {
                oml.SetFragmentBinary("Signature",copyFrom.GetFragmentBinary("Signature"));
            }
            catch (Exception e)
            {
                // ignore exceptions when submitting feedback to avoid blocking users that are waiting on modal dialog
                if (Runtime.Instance.SubmittingFeedback)
                {
                    this.GetGeneralLogger().LogException(e);
                }
                else
                {
                    throw;
                }
            }
        }

        private void SaveRebindData(Saver saver)
        {
            rebindManager.Save(saver);
        }

        private void SaveLostTranslations(Saver saver)
        {
        }

        private void SaveVersions(Saver saver)
        {
            versionsManager.Save(saver);
        }

        public void OnSave()
        {
            this.versionsManager.OnSaveOrUpload();
        }

        public void OnUpload()
        {
            this.versionsManager.OnSaveOrUpload();
        }

        public void OnUpgrade(Hash fromHash, DateTime fromModifiedDate)
        {
            this.versionsManager.OnUpgrade(fromHash, fromModifiedDate);
        }

        public void OnEspaceChanged()
        {
            this.versionsManager.OnEspaceChanged();
        }

        public bool IsNewEspace { get => versionsManager.IsNewEspace; }

        /// <summary>
        /// Gets the collection of expressions whose rebind is pending.
        /// </summary>
        internal IEnumerable<AbstractObject> ExpressionsPendingRebind
        {
            get
            {
                return expressionsPendingRebind;
            }
        }

        /// <summary>
        /// Marks/unmarks an expression as having a pending rebind.<br />
        /// This occurs, for instance, when the expression becomes invalid due to a record added, removed or its name changed,
        /// so the rebind of the expression has to be deferred later.
        /// </summary>
        internal void SetRebindIsPending(ParsedExpression expr, bool value)
        {
            if (value)
            {
                // The result is checked: marking an expression that is already pending, or
                // unmarking one that is not, fails the check.
                expressionsPendingRebind.Add(expr).AndCheckResult();
            }
            else
            {
                expressionsPendingRebind.Remove(expr).AndCheckResult();
            }
        }

        /// <summary>
        /// Clears the rebind-is-pending flag of all the expressions in the collection.
        /// </summary>
        internal void ClearPendingExpressionRebinds()
        {
            if (expressionsPendingRebind.Any())
            {
                // Iterates over a copy, since clearing the flag is expected to remove the
                // expression from this set. The next line asserts that it did.
                expressionsPendingRebind.ToArray().Apply((expr) => expr.ClearRebindIsPendingFlag());
                expressionsPendingRebind.IsEmpty().MustBeTrue("Expected expressionsPendingRebind to be empty after calling ClearPendingExpressionRebinds()");
            }
        }

        /// <summary>
        /// Gets whether there are expressions whose rebind is pending.
        /// </summary>
        internal bool HasExpressionsWithPendingRebind
        {
            get
            {
                return !expressionsPendingRebind.IsEmpty();
            }
        }

        /// <summary>
        /// Gets whether there are non-UserState expressions whose rebind is pending
        /// </summary>
        internal bool HasNonUserStateExpressionsWithPendingRebind
        {
            get
            {
                // UserState expressions are ignored here. Pending rebinds that consist only of
                // those report false.
                return expressionsPendingRebind.Any(e => !e.IsUserStateExpression);
            }
        }

        public int OnReferedByNameNameChange(IReferedByName obj)
        {
               // Delegates to the rebind manager and returns its count unchanged.
               return this.rebindManager.OnNameChange(obj);

        }

    }
}
