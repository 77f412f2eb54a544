using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Web;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using System.Threading;
using System.Runtime.CompilerServices;

using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using BridaNia.MetaModel;
using BridaNia.Internal.Db;
using global::BridaNia.Extensibility;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using ServiceStudio.ModelFeatures;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Implementation.Oml;

using static ServiceStudio.Common.TraceExtensions;
using static BridaNia.Model.Implementation.ModelConstants;
using ServiceStudio.Import;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using BridaNia.FrameworkExtensions;
using BridaNia.Model.Implementation.Oml.Upgrader;
using ServiceStudio.Model.Exceptions;
using System.Security.Cryptography;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.Hashes;
using static ServiceStudio.Model.Nodes;
using BridaNia.MetaModel.Enumerations;
using JetBrains.Annotations;
using ServiceStudio.PluginAPI;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.DragDrop;
using DebugExtensions = BridaNia.RuntimeCommon.DebugExtensions;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace
    {
        // The caller is responsible to if (isUnregisteredESpace) remove it from the static ESpace instances.
        private static ESpace Load(Stream stream, string initialLastSavePath, bool isUnregisteredESpace, bool readOnlyMode, bool recoverMode, ObjectKey newKeyForClone, string productKey, bool? forceModifiedFlag, IInformationForESpaceUpgrade informationForUpgrader, Predicate<ModelFeature> isAvailable = null, bool skipUpgradesForForge = false, bool? isIsolated = null, bool needsDeterministicKeys = false)
        {
            // Loads a module from a stream, upgrading, rebuilding, reparsing and verifying it in a
            // fixed order. On failure a module that was already created is removed from the static
            // instances and the exception is rethrown. A module loaded as a clone (newKeyForClone
            // set) gets no model lock.
            loaderTraceSwitch.StartOperation("Load");

            ESpace espace = null;
            try
            {
                var isUpgrade = false;
                OmlLoader.Load(
                    stream,
                    recoverMode,
                    newKeyForClone,
                    productKey,
                    informationForUpgrader,
                    (loader, oml, key) =>
                    {
                        // The module is created inside the loader callback so that IsLoading,
                        // IsUpgrading and LastSavePath are set before the loader goes on reading
                        // into it.
                        espace = new ESpace(oml, key, isUnregisteredESpace, isAvailable, needsDeterministicKeys: needsDeterministicKeys);
                        // An upgrade is assumed when the header lacks features, its version or
                        // last upgrade version differs from the current one, or it was hashed with
                        // another hash algorithm version. Any one of these is enough.
                        isUpgrade = oml.Header.HasMissingFeatures
                                    || espace.oml.Header.Version != Common.Versioning.Version
                                    || !LUVUtils.IsEqualToLUV(espace.oml.Header.LastUpgradeVersion)
                                    || oml.Header.HashAlgorithmVersion != ModelConstants.HashAlgorithmVersion;
                        espace.IsLoading = true;
                        espace.loader = loader;
                        espace.IsUpgrading = isUpgrade;
                        espace.LastSavePath = initialLastSavePath;
                        return espace;
                    },
                    readOnlyMode);

                // LastChangedBy is captured before any step runs, because the steps below can mark
                // the module modified. It is restored near the end so the loaded module still
                // reports who last changed it.
                var lastChangedBy = espace.LastChangedBy;

                // Custom properties are resynchronized only when the plugin hashes stored in the
                // file differ from the plugins now present.
                var needToRefreshCustomProperties = espace.oml.Header.PluginsVersionHashes != ExistingPluginHashes;

                // Upgrades are skipped only when the caller asks for it and the header says every
                // model feature allows skipping. Otherwise they always run.
                var needToUpgrade = !(skipUpgradesForForge && espace.oml.Header.CanSkipUpgradesForForge(ModelFeatures.ModelFeatures.All));

                if (!needToUpgrade)
                {
                    // we effectively skip upgrades but we still have to mark all upgrades as done
                    espace.oml.ExpressionsReparseDone();
                    // Every rebuild flag is cleared so that none of the rebuild, reparse, name
                    // clashing or full verify steps below runs for a skipped upgrade.
                    espace.oml.RebindDataRebuildDone();
                    espace.oml.CompilationUnitsListRebuildDone();
                    espace.oml.LicensedFeaturesListRebuildDone();
                    espace.oml.SignatureRegenerationDone();
                    espace.oml.SQLExpressionsReparseDone();
                    espace.oml.GlobalNameClashingDone();
                    espace.oml.TypeConversionRefreshDone();
                    espace.oml.FullVerifyDone();
                    // The custom property sync is also skipped, since it belongs to the upgrade
                    // path.
                    needToRefreshCustomProperties = false;
                }

                // Rebuild data structures (1), has to be after all PreLoad's and self-verification
                if (espace.oml.NeedsReferersRebuild)
                {
                    loaderTraceSwitch.StartOperation("Rebuilding referers");
                    espace.RebuildReferers();
                    loaderTraceSwitch.EndOperation("Rebuilding referers");
                    espace.oml.ReferersRebuildDone();
                }

                // Rebuild data structures (2), has to be after all PostLoad's, before self-verification
                if (espace.oml.NeedsRebindDataRebuild)
                {
                    loaderTraceSwitch.StartOperation("Rebuilding rebind data");
                    espace.RebuildRebindData();
                    loaderTraceSwitch.EndOperation("Rebuilding rebind data");
                    espace.oml.RebindDataRebuildDone();
                }

                if (espace.oml.NeedsCompilationUnitsListRebuild)
                {
                    loaderTraceSwitch.StartOperation("Rebuilding compilation units list");
                    espace.RebuildCompilationUnitsList();
                    loaderTraceSwitch.EndOperation("Rebuilding compilation units list");
                    espace.oml.CompilationUnitsListRebuildDone();
                }

                if (espace.oml.NeedsLicensedFeaturesListRebuild)
                {
                    loaderTraceSwitch.StartOperation("Rebuilding licensed features list");
                    espace.RebuildLicensedFeaturesList();
                    loaderTraceSwitch.EndOperation("Rebuilding licensed features list");
                    espace.oml.LicensedFeaturesListRebuildDone();
                }

                if (espace.oml.NeedsSignatureRegeneration)
                {
                    loaderTraceSwitch.StartOperation("Acknowledging all top level referenceable elements");
                    // Signatures loaded before the flag was raised are stale, so that load is
                    // reverted before every top level element is acknowledged again.
                    if (espace.oml.NeedsSignatureRegenerationWasSetAfterLoadingSignatures)
                    {
                        espace.signatureManager.RevertLoad();
                    }

                    // Only acknowledgement happens here. The hashes are regenerated much later,
                    // after upgrades, and only then is the flag cleared. The flag therefore stays
                    // set through the check further down.
                    espace.signatureManager.AcknowledgeAllTopLevelReferenceableElements();
                    loaderTraceSwitch.EndOperation("Acknowledging all top level referenceable elements");
                }


                // High priority upgrades (needed by next steps)
                Upgrader.HighPriorityUpgrade(espace, recoverMode);

                // This must run after the high priority upgrades, which can change types, and
                // before expressions are reparsed against those types.
                if (espace.oml.NeedsTypeUniqueIdsInvalidation)
                {
                    loaderTraceSwitch.StartOperation("Invalidating all types' unique identifier cache");
                    espace.InvalidateAllTypesUniqueIds();
                    loaderTraceSwitch.EndOperation("Invalidating all types' unique identifier cache");
                    espace.Oml.TypeUniqueIdsInvalidationDone();
                }

                // Reparse expressions (doing this after rebind data rebuild is important, because SelfRef object will be
                // unable to know what the original oml type is while ESpace.Loading is true)
                // Don't rebind anonymous types during loading... do them later
                if (espace.oml.NeedsExpressionsReparse)
                {
                    // Reparsing can register the same scope entry twice while the model is half
                    // built, so duplicate scope entries are ignored for the duration.
                    espace.DoIgnoringDuplicateScopeEntries(() =>
                    {
                        loaderTraceSwitch.StartOperation("Reparsing all expressions");
                        espace.Accept(ExpressionsReparserVisitor.Instance);
                        loaderTraceSwitch.EndOperation("Reparsing all expressions");
                        espace.oml.ExpressionsReparseDone();
                    });
                }

                if (espace.oml.NeedsSQLExpressionsReparse)
                {
                    loaderTraceSwitch.StartOperation("Reparsing all SQL expressions");
                    espace.ReparseAllSQLExpressions();
                    loaderTraceSwitch.EndOperation("Reparsing all SQL expressions");
                    espace.oml.SQLExpressionsReparseDone();
                }

                // Reverify recovered objects and perform clean up
                if (recoverMode)
                {
                    /* At this point the attributes are ok according to FeatureManagement. So, we proceed with all
                     * updating of calls notify widget */
                    loaderTraceSwitch.StartOperation("Refreshing calls notify widget property");

                    // This only runs in recover mode. Each web block's notify flag is recomputed
                    // from the model, rather than trusting the persisted value, and its cached
                    // properties are refreshed.
                    espace.GetAllChildrenOfType<WebBlock>().Apply(webBlock =>
                    {
                        // Recover is deeper fix then the actual flag persisted too early
                        webBlock.InvalidateCallsNotifyWidget();
                        webBlock.RefreshCacheProperties();
                    });

                    loaderTraceSwitch.EndOperation("Refreshing calls notify widget property");

                    loaderTraceSwitch.StartOperation("Deleting Invalid Arguments");

                    // ToArray takes a snapshot, so deleting arguments does not change the sequence
                    // being walked. Only unused arguments that have no previous parameter value
                    // are deleted.
                    espace.GetAllChildrenOfType<Argument>().ToArray().Apply(arg =>
                    {
                        if (arg.IsUnused)
                        {
                            if (arg.PreviousParameterValue == null)
                            {
                                arg.Delete();
                            }
                        }
                    });
                    loaderTraceSwitch.EndOperation("Deleting Invalid Arguments");
                }

                // Global name clashing
                if (espace.oml.NeedsGlobalNameClashing)
                {
                    loaderTraceSwitch.StartOperation("NameClashing all objects");
                    // Clashing renames objects, which leaves rebinds pending. Those are run before
                    // expressions are fixed up with the recorded clashed names.
                    espace.NameClashAllObjects(true);
                    loaderTraceSwitch.EndOperation("NameClashing all objects");
                    espace.oml.GlobalNameClashingDone();
                    espace.RunPendingRebinds();

                    //we need to do this for all type of expression
                    espace.DoForSelfAndAllChildren(obj =>
                    {
                        if (obj is ParsedExpression expression)
                        {
                            expression.FixNameClashedElements(espace.clashedNames);
                        }
                    });
                    // The clashed names are only needed for this fix-up pass and are released
                    // right after it.
                    espace.clashedNames = null;
                }

                // Synchronize custom properties for plugins without ChangeModelOnOpen at start
                if (needToRefreshCustomProperties)
                {
                    // Plugins that do not change the model on open are synced before upgrades.
                    // Plugins that do (the true argument) are synced after upgrades, further down.
                    espace.GetAllChildrenOfType<ICustomObject>().Apply(obj => obj.SynchronizeCustomProperties(false));
                }

                if (needToUpgrade)
                {
                    // Upgrades in memory (e.g. upgrade ids from integers to ObjectKey and take care of ObjectIndex after that)
                    loaderTraceSwitch.StartOperation("in-memory upgrades");
                    Upgrader.Upgrade(espace, recoverMode, informationForUpgrader);
                    loaderTraceSwitch.EndOperation("in-memory upgrades");
                }
                
                // Synchronize custom properties for plugins with ChangeModelOnOpen at end, after in-memory upgrades have been executed
                if (needToRefreshCustomProperties)
                {
                    espace.GetAllChildrenOfType<ICustomObject>().Apply(obj => obj.SynchronizeCustomProperties(true));
                }

                // By this point name clashing must be done, whether it ran above or the upgrade
                // skip cleared it.
                DebugExtensions.MustBeFalse(espace.oml.NeedsGlobalNameClashing);

                // Recalculation of cache as it might be outdated if upgrades changed some underlying caches
                if (espace.HasOutdatedCacheProperties)
                {
                    espace.RefreshAllOutdatedCacheProperties();
                    // Refreshing outdated caches may invalidate data sources and leave rebinds
                    // pending. They are run here only when that feature is enabled.
                    if (FeaturesProvider.Values.AvertRecursiveRebinds)
                    {
                        //this is necessary because there can be pending data sources left because
                        //when cache properties were outdated, they could have been invalidated
                        espace.RunPendingRebinds();
                    }
                }

                if (espace.oml.NeedsTypeConversionRefresh)
                {
                    loaderTraceSwitch.StartOperation("Refresh type conversions");
                    foreach (var obj in espace.GetAllChildrenOfType<IObjectWithTypeConversions>())
                    {
                        obj.RefreshTypeConversions(true);
                    }
                    loaderTraceSwitch.EndOperation("Refresh type conversions");
                    espace.oml.TypeConversionRefreshDone();

                    // mark espace as Modified (save as later)
                    espace.SetModified();
                }

                // This regenerates the hashes that were acknowledged earlier. Running it after
                // upgrades and cache refreshes means the signatures reflect the final model.
                if (espace.oml.NeedsSignatureRegeneration)
                {
                    loaderTraceSwitch.StartOperation("Regenerating signature hashes for reference elements");
                    espace.RegenerateAllReferenceElementsSignatureHashes();
                    loaderTraceSwitch.EndOperation("Regenerating signature hashes for reference elements");
                    loaderTraceSwitch.StartOperation("Updating signatures");
                    espace.RegenerateAllSignatures();
                    loaderTraceSwitch.EndOperation("Updating signatures");
                    espace.oml.SignatureRegenerationDone();

                    // mark espace as Modified (save as later)
                    espace.SetModified();
                }

                // Marked complete even when no regeneration was needed, so later code can rely on
                // the phase being over.
                espace.SignatureRegenerationPhaseCompleted = true;

                espace.RemoveInvalidAnonymousTypes(false);

                // Clearing an invalid anonymous type turns it back into a plain instruction block.
                // Pending rebinds may still hold that block, so they are run now.
                if (FeaturesProvider.Values.AvertRecursiveRebinds)
                {
                    //this is necessary because clearing the dependencies of an anonymous type causes it to return to 
                    //being just an instruction block.
                    //but, it is not a given that the invalid anonymous type will get the pendingrebind called afterwards
                    //thus, the pending rebinds may contain this instruction block, which is not desired.
                    espace.RunPendingRebinds();
                }

                // Recalculation of cache as it might be outdated if upgrades changed some underlying caches
                if (espace.HasOutdatedCacheProperties)
                {
                    // Caches are refreshed a second time, because removing anonymous types and the
                    // rebinds above can leave them outdated again.
                    espace.RefreshAllOutdatedCacheProperties();
                }

                if (espace.oml.NeedsFullVerify)
                {
                    loaderTraceSwitch.StartOperation("Full verify");
                    // verification to update non-forced alerts (project problems)
                    espace.Verify();
                    // A full verify changes stored alerts, so the module is marked modified and
                    // will be saved again.
                    loaderTraceSwitch.EndOperation("Full verify");

                    // mark espace as Modified (save as later)
                    espace.oml.FullVerifyDone();
                    espace.SetModified();
                }
                else
                {
                    // full verify is not necessary, simulate a verify to load verify cache properties
                    espace.Verify();
                }

                // Free the rebind manager data
                if (espace.Verify().IsEmpty())
                {
                    espace.ClearRebindManagerData();
                }

                //Recalculation of feature usages because there was a change to calculation logic or because new features were used in the model
                if (ModelFeatures.ModelFeatures.ModelFeaturesNeedToBeRecalculated(espace.oml.Header))
                {
                    espace.RecalculateModelFeaturesUsages();
                }

                // When a caller passes a forced flag, it overrides every SetModified above,
                // including clearing the modified state. Without one, a pending full save marks
                // the module modified.
                if (forceModifiedFlag.HasValue)
                {
                    // force espace as Modified or not Modified (because its XML was upgraded in some way at a higher level)
                    if (forceModifiedFlag.Value)
                    {
                        espace.SetModified();
                    }
                    else
                    {
                        espace.WasModifiedSinceLastSave = false;
                    }
                }
                else if (espace.oml.NeedsFullSave)
                {
                    // this shouldn't happen
                    espace.SetModified();
                }

                espace.LastChangedBy = lastChangedBy;
                espace.readOnlyMode = readOnlyMode;

                if (isUpgrade)
                {
                    // DirectUpgradeFrom prefers the header's general hash. If that hash is
                    // invalid, it falls back to the last version hash, then to the content hash.
                    // The fallbacks are best effort and never fail the load.
                    if (espace.oml.Header.GeneralHash.Equals(Hash.InvalidHash))
                    {
                        // best effort, don't fail upgrade on this
                        espace.oml.Header.DirectUpgradeFrom = espace.versionsManager.GetLastVersionHash();
                        if (espace.oml.Header.DirectUpgradeFrom.Equals(Hash.InvalidHash))
                        {
                            espace.oml.Header.DirectUpgradeFrom = espace.oml.Header.ContentHash;
                        }
                    }
                    else
                    {
                        espace.oml.Header.DirectUpgradeFrom = espace.oml.Header.GeneralHash;
                    }

                    espace.OnUpgrade(espace.oml.Header.DirectUpgradeFrom, espace.oml.Header.LastModifiedUTC);
                    if (needToUpgrade)
                    {
                        // When upgrades actually ran, a second upgrade record is written with the
                        // hash of the upgraded model.
                        espace.OnUpgrade(espace.GetHash(HashType.General), espace.oml.Header.LastModifiedUTC);
                    }
                }
                else
                {
                    espace.OnSave();
                }
                
                // Unregistered modules get no toolbar cache, no isolation flag and no change
                // tracking.
                if (!isUnregisteredESpace)
                {
                    espace.WidgetsToolbarCache.RebuildObjectsForToolbar();
                    if (isIsolated != null)
                    {
                        espace.IsInIsolated = isIsolated.Value;
                    }
                    espace.trackChanges = true;
                }
            }
            catch
            {
                if (espace != null)
                {
                    ESpaceInstances.RemoveEspace(espace);
                }
                throw;
            }
            finally
            {
                if (espace != null)
                {
                    // The finally block always clears the loading and upgrading flags, even when
                    // the load throws.
                    espace.IsLoading = false;
                    espace.IsUpgrading = false;
                }

                loaderTraceSwitch.EndOperation("Load");
            }

            // Start listening for changes the moment Load ends.
            if (newKeyForClone == null)
            {
                espace.InitializeModelLock();
            }

            return espace;
        }

        public static ESpace LoadUnregisteredAndReadOnly(string path, string productKey, IInformationForESpaceUpgrade informationForUpgrader, Predicate<ModelFeature> isAvailable = null)
        {
            return LoadUnregisteredAndReadOnly(path, path, productKey, informationForUpgrader, isAvailable, default);
        }

        public static ESpace LoadUnregisteredAndReadOnly(string path, string initialLastSavePath, string productKey, IInformationForESpaceUpgrade informationForUpgrader, Predicate<ModelFeature> isAvailable = null, bool? isIsolated = null)
        {
            return Load(path, true, true, false, initialLastSavePath, productKey, null, informationForUpgrader, isAvailable, isIsolated);
        }

        public static ESpace Load(string path, string initialLastSavePath, string productKey, bool recoverMode, bool? forceModifiedFlag, IInformationForESpaceUpgrade informationForUpgrader, Predicate<ModelFeature> isAvailable = null, bool? isIsolated = null)
        {
            return Load(path, false, false, recoverMode, initialLastSavePath, productKey, forceModifiedFlag, informationForUpgrader, isAvailable, isIsolated);
        }

        /// <summary>
        /// Returns a byte[] with the latest oml version loaded or saved to/loaded from disk.
        /// </summary>
        public byte[] GetLastFullSave()
        {
            // Returns null when no full save was ever stored.
            if (lastFullSave == null)
            {
                return null;
            }

            byte[] lastFullSaveBytes = null;
            if (FeaturesProvider.Values.OmlStorageReadProtection)
            {
                // With read protection enabled, a missing temp file or directory is reported to
                // telemetry, along with the temp directory's contents, and the method returns null
                // instead of throwing.
                    
                    SSTelemetry.SystemEvent.Generic(nameof(FeaturesProvider.Values.OmlStorageReadProtection), additionalParameters: new TelemetryParameters
                    {
        }

        private static ESpace Load(string path, bool isUnregisteredESpace, bool readOnlyMode, bool recoverMode, string initialLastSavePath, string productKey, bool? forceModifiedFlag, IInformationForESpaceUpgrade informationForUpgrader, Predicate<ModelFeature> isAvailable = null, bool? isIsolated = null)
        {
            // The whole file is read into memory, so the same bytes can be kept as the last full
            // save without reading the file again.
            var bytes = File.ReadAllBytes(path);
            using (var stream = new MemoryStream(bytes))
            {
                var espace = Load(stream, initialLastSavePath, isUnregisteredESpace, readOnlyMode, recoverMode, null, productKey, forceModifiedFlag, informationForUpgrader, isAvailable, isIsolated: isIsolated);
                // A missing save path leaves the timestamp at default(DateTime).
                espace.LastSaveDateTime = File.Exists(initialLastSavePath) ? File.GetLastWriteTime(initialLastSavePath) : default;
                // Read-only modules never keep a last full save copy.
                if (!readOnlyMode)
                {
                    espace.SetLastFullSave(bytes);
                }

                return espace;
            }
        }

        private void WriteTo(Stream stream, HashSet<Guid> filesInServer, SaveMode saveMode, bool isForClone = false,
                             TimeSpan? lockingTimeout = null)
        {
            BridaNia.Model.Implementation.Oml.Oml.FileFilter filter = null;
            // TestQuery always skips the test query file lists, whatever is passed in
            // filesInServer. Without a server set, nothing is skipped. With one, files the server
            // already has are skipped, and Run also skips the run file lists.
            if (filesInServer == null || saveMode == SaveMode.TestQuery)
            {
                if (saveMode == SaveMode.TestQuery)
                {
                    filter = (filename, guid) =>
                        filesToSkipForTestQuery.Contains(filename) || additionalFilesToSkipForTestQuery.Contains(filename);
                }
                else
                {
                    filter = (filename, guid) => (filesInServer != null && filesInServer.Contains(guid));
                }
            }
            else
            {
                filter = (filename, guid) =>
                    filesInServer.Contains(guid) ||
                    (saveMode == SaveMode.Run &&
                     (filesToSkipForRun.Contains(filename) || additionalFilesToSkipForRun.Contains(filename)));
            }

            Saver.WriteTo(this, stream, filter, isForClone, lockingTimeout);
            // This runs after every serialization, so the undo manager records which command the
            // written bytes correspond to.
            UndoManager.UpdateCurrentCommandId(this);
        }

        private void WriteTo(Stream stream, IQueryInstanceProvider query, HashSet<AbstractObject> objsToSave)
        {
            BridaNia.Model.Implementation.Oml.Oml.FileFilter filter = (filename, guid) => filesToSkipForTestQuery.Contains(filename) || additionalFilesToSkipForTestQuery.Contains(filename);
            Saver.WriteTo(this, stream, filter, query, objsToSave, false);
        }

        public byte[] GetBytes(HashSet<Guid> filesInServer = null, SaveMode saveMode = SaveMode.Full, bool skipSaveCachesUpdate = false)
        {
            return InnerTryGetBytes(
                filesInServer,
                saveMode,
                skipSaveCachesUpdate);
        }
    }
}
