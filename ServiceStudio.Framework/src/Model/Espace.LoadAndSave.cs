/*
 * Loads an ESpace model from OML content and saves it back. The public Load overloads turn a path
 * or a byte array into a MemoryStream, and all of them end in the stream-based Load. That method
 * lets OmlLoader build the ESpace through a factory callback. It then runs a fixed sequence of
 * rebuild, reparse, upgrade, name-clash, signature and verify passes, each gated by a Needs flag
 * on the oml, and finally settles the modified state and the upgrade hashes. Saving serializes
 * through Saver into memory, writes to disk and keeps the bytes as the last full save in a
 * per-instance Storage file that GetLastFullSave reads back. The private WriteTo picks, from the
 * save mode, which embedded files Saver leaves out, and the deferral-scope methods collect
 * save-cache invalidations under a lock while a scope is open.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Threading;
using BridaNia.Model;
using BridaNia.Model.DependenciesProviders;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.Implementation.Oml.Upgrader;
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.WeakReferences;
using ServiceStudio.Expressions;
using ServiceStudio.Serialization;
using ServiceStudio.Hashes;
using ServiceStudio.Verify;
using ServiceStudio.Commands;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Common.Versioning;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Framework.Model;
using ICustomObject = ServiceStudio.Model.Interfaces.ICustomObject;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace: AbstractObject, IEspace
    {
        /// <summary>
        /// Temporary storage holding the bytes of the last OML loaded or saved. It is created
        /// lazily by SetLastFullSave and stays null until then, in which case GetLastFullSave
        /// returns null.
        /// </summary>
        private Storage lastFullSave;
        
        /// <summary>
        /// Core loader that every other Load overload reaches. The passes run in a set order:
        /// rebuilds and signature acknowledgement, then the high priority upgrade, reparses, name
        /// clashing, in-memory upgrades, type conversions, signature regeneration and verification.
        /// On failure the partly built instance is unregistered and the exception is rethrown. The
        /// model lock is initialized only when not cloning.
        /// </summary>
        private static ESpace Load(
            Stream stream,
            string initialLastSavePath,
            bool isUnregisteredESpace,
            bool readOnlyMode,
            bool recoverMode,
            ObjectKey newKeyForClone,
            string productKey,
            bool? forceModifiedFlag,
            IInformationForESpaceUpgrade informationForUpgrader,
            Predicate<BridaNia.MetaModel.ModelFeatures.ModelFeature> isAvailable = null,
            bool skipUpgradesForForge = false,
            bool? isIsolated = null,
            bool needsDeterministicKeys = false,
            CancellationToken? cancellationToken = null)
        {

            // Paired with EndOperation in the finally block, so the trace operation is closed even
            // when loading throws.
            loaderTraceSwitch.StartOperation("Load");

            // Declared outside the try so that catch and finally can reach the instance created by
            // the factory. It stays null if OmlLoader fails before calling the factory.
            ESpace espace = null;

            try
            {
                // Set inside the factory and read after all passes to choose between the OnUpgrade
                // path and the OnSave path.
                bool isUpgrade = false;

                OmlLoader.Load(
                    stream,
                    recoverMode,
                    newKeyForClone,
                    productKey,
                    informationForUpgrader,
                    (loader, oml, key) =>
                    {
                        // Factory callback invoked by OmlLoader with the parsed oml and the key to
                        // use. The ESpace it returns is also captured in the outer variable.
                        espace = new ESpace(oml, key, isUnregisteredESpace, isAvailable, needsDeterministicKeys);

                        // This has to happen before we set IsLoading to true (otherwise we computeUniqueIds and rebind properties
                        // and that will cause things like justifier to be nulled afterwards because object default value doesn't work in that case).
                        isUpgrade = oml.Header.HasMissingFeatures ||
                                    espace.oml.Header.Version != Common.Versioning.Version ||
                                    !espace.oml.Header.LastUpgradeVersion.IsEqualToLUV() ||
                                    espace.oml.Header.HashAlgorithmVersion != ModelConstants.HashAlgorithmVersion;

                        // isUpgrade is true when any one of the four header checks differs. For
                        // example, a file whose Version matches but whose HashAlgorithmVersion is
                        // older still counts as an upgrade. IsLoading and IsUpgrading stay set for
                        // every pass below and are reset in finally.
                        espace.IsLoading = true;
                        espace.loader = loader;
                        espace.IsUpgrading = isUpgrade;
                        // Comes from the caller and need not match the path actually read
                        // (read-only loads pass a different one). Byte-array loads pass null.
                        espace.LastSavePath = initialLastSavePath;

                        return espace;
                    },
                    readOnlyMode,
                    cancellationToken);

                // Captured before the passes so they cannot leave a different value. LastChangedBy
                // is written back near the end, and the old modified time becomes the pre-upgrade
                // timestamp.
                string oldLastChangedBy = espace.LastChangedBy;
                DateTime oldLastModifiedTime = espace.oml.Header.LastModifiedUTC;
                // When the stored plugin hashes differ from the current ones, custom properties
                // are synchronized twice: once before the in-memory upgrades without deleting, and
                // once after with deletion.
                bool pluginsVersionDiff = espace.oml.Header.PluginsVersionHashes != ExistingPluginHashes;
                // Skipping needs both the caller's request and the header's confirmation that all
                // model features allow it. If either is false, the full pass sequence runs.
                bool skipUpgradesForForge2 = skipUpgradesForForge &&
                                            espace.oml.Header.CanSkipUpgradesForForge(ModelFeatures.ModelFeatures.All);

                // In skip mode every gated pass except the referers rebuild and the type unique id
                // invalidation is marked done up front. The matching Needs checks below are
                // therefore false, and plugin synchronization is switched off.
                if (skipUpgradesForForge2)
                {
                    espace.oml.ExpressionsReparseDone();
                    espace.oml.RebindDataRebuildDone();
                    espace.oml.CompilationUnitsListRebuildDone();
                    if (skipUpgradesForForge2)
                    {
                        espace.oml.LicensedFeaturesListRebuildDone();
                    }

                    // need to call this so that the ESpace does not consider itself changed
                    espace.oml.SignatureRegenerationDone();
                    espace.oml.SQLExpressionsReparseDone();
                    espace.oml.GlobalNameClashingDone();
                    espace.oml.TypeConversionRefreshDone();
                    espace.oml.FullVerifyDone();

                    pluginsVersionDiff = false;
                }

                // Each RunCancellableOperation call gets a trace label, the work, the token and
                // the trace switch. Where present, the last argument is the oml Done method that
                // clears the matching Needs flag once the work completes.
                if (espace.oml.NeedsReferersRebuild)
                {
                    ESpaceUtils.RunCancellableOperation(
                        "Rebuilding referers",
                        espace.RebuildReferers,
                        cancellationToken,
                        loaderTraceSwitch,
                        espace.oml.ReferersRebuildDone);
                }

                if (espace.oml.NeedsRebindDataRebuild)
                {
                    ESpaceUtils.RunCancellableOperation(
                        "Rebuilding rebind data",
                        espace.RebuildRebindData,
                        cancellationToken,
                        loaderTraceSwitch,
                        espace.oml.RebindDataRebuildDone);
                }

                if (espace.oml.NeedsCompilationUnitsListRebuild)
                {
                    ESpaceUtils.RunCancellableOperation(
                        "Rebuilding compilation units list",
                        espace.RebuildCompilationUnitsList,
                        cancellationToken,
                        loaderTraceSwitch,
                        espace.oml.CompilationUnitsListRebuildDone);
                }

                if (espace.oml.NeedsLicensedFeaturesListRebuild)
                {
                    ESpaceUtils.RunCancellableOperation(
                        "Rebuilding licensed features list",
                        espace.RebuildLicensedFeaturesList,
                        cancellationToken,
                        loaderTraceSwitch,
                        espace.oml.LicensedFeaturesListRebuildDone);
                }

                // Runs before the high priority upgrade. No Done callback is passed, so
                // NeedsSignatureRegeneration stays set and the signatures are regenerated again
                // after the upgrader has run.
                if (espace.oml.NeedsSignatureRegeneration)
                {
                    ESpaceUtils.RunCancellableOperation("Acknowledging all top level referenceable elements", () =>
                    {
                        if (espace.oml.NeedsSignatureRegenerationWasSetAfterLoadingSignatures)
                        {
                            // signatures were loaded from Oml with newer version, but needs to be calculated again,
                            // so we need to invalidate loaded signatures and remove dependencies
                            espace.signatureManager.RevertLoad();
                        }

                        espace.signatureManager.AcknowledgeAllTopLevelReferenceableElements();
                    },
                        cancellationToken,
                        loaderTraceSwitch);
                }

                // in situations where instantiations need to be upgraded during high priority phase
                Upgrader.HighPriorityUpgrade(espace, recoverMode);

                // Placed after the high priority upgrade, so instantiations it changed are covered
                // by the invalidation.
                if (espace.oml.NeedsTypeUniqueIdsInvalidation)
                {
                    ESpaceUtils.RunCancellableOperation(
                        "Invalidating all types' unique identifier cache",
                        espace.InvalidateAllTypesUniqueIds,
                        cancellationToken,
                        loaderTraceSwitch,
                        espace.Oml.TypeUniqueIdsInvalidationDone);
                }

                if (espace.oml.NeedsExpressionsReparse)
                {
                    // The visitor reparses every expression in the whole tree. Duplicate scope
                    // entries are ignored for the duration of that walk.
                    espace.DoIgnoringDuplicateScopeEntries(() =>
                    {
                        ESpaceUtils.RunCancellableOperation(
                            "Reparsing all expressions",
                            () => espace.Accept(ExpressionsReparserVisitor.Instance),
                            cancellationToken,
                            loaderTraceSwitch,
                            espace.oml.ExpressionsReparseDone);
                    });
                }

                if (espace.oml.NeedsSQLExpressionsReparse)
                {
                    ESpaceUtils.RunCancellableOperation(
                        "Reparsing all SQL expressions",
                        espace.ReparseAllSQLExpressions,
                        cancellationToken,
                        loaderTraceSwitch,
                        espace.oml.SQLExpressionsReparseDone);
                }

                // These two passes run only when loading from a recovery save.
                if (recoverMode)
                {
                    ESpaceUtils.RunCancellableOperation(
                        "Refreshing calls notify widget property",
                        () =>
                        {
                           espace.GetAllChildrenOfType<Nodes.WebBlock>().Apply(webBlock =>
                            {
                                webBlock.InvalidateCallsNotifyWidget();
                                webBlock.RefreshCacheProperties();
                            });
                        },
                        cancellationToken,
                        loaderTraceSwitch);

                    ESpaceUtils.RunCancellableOperation(
                        "Deleting Invalid Arguments",
                        () =>
                        {
                            // ToArray takes a snapshot before any Delete changes the tree being
                            // walked. An argument is removed only when it is unused and also has
                            // no previous parameter value.
                            espace.GetAllChildrenOfType<Argument>().ToArray().Apply((arg) =>
                            {
                                if (arg.IsUnused && arg.PreviousParameterValue == null)
                                {
                                    arg.Delete();
                                }
                            });
                        },
                        cancellationToken,
                        loaderTraceSwitch);
                }

                // The completion callback runs in order: mark the pass done, run pending rebinds,
                // fix parsed expressions against the collected clashedNames, then drop
                // clashedNames.
                if (espace.oml.NeedsGlobalNameClashing)
                {
                    ESpaceUtils.RunCancellableOperation(
                        "NameClashing all objects",
                        () => espace.NameClashAllObjects(true),
                        cancellationToken,
                        loaderTraceSwitch,
                        () =>
                        {
                            espace.oml.GlobalNameClashingDone();
                            espace.RunPendingRebinds();
                            espace.DoForSelfAndAllChildren(obj =>
                            {
                                if (obj is ParsedExpression parsedExpr)
                                {
                                    parsedExpr.FixNameClashedElements(espace.clashedNames);
                                }
                            });
                            espace.clashedNames = null;
                        });
                }

                // First synchronization, passing false. It runs before the in-memory upgrades so
                // the upgrader sees the current plugin properties.
                if (pluginsVersionDiff)
                {
                    ESpaceUtils.RunCancellableOperation(
                        "Synchronize custom object's properties",
                        () => espace.GetAllChildrenOfType<ICustomObject>().Apply(obj => obj.SynchronizeCustomProperties(false)),
                        cancellationToken,
                        loaderTraceSwitch);
                }

                // Execute the in-memory upgrades
                if (!skipUpgradesForForge2)
                {
                    // Not run in skip mode. Because it comes after name clashing, the assertion
                    // below holds at that point.
                    ESpaceUtils.RunCancellableOperation("in-memory upgrades", () => Upgrader.Upgrade(espace, recoverMode, informationForUpgrader),
                        cancellationToken,
                        loaderTraceSwitch);
                }

                // Second synchronization, passing true. Per its label, it deletes properties that
                // are now missing after the upgrades.
                if (pluginsVersionDiff)
                {
                    ESpaceUtils.RunCancellableOperation(
                        "Delete Missing properties",
                        () => espace.GetAllChildrenOfType<ICustomObject>().Apply(obj => obj.SynchronizeCustomProperties(true)),
                        cancellationToken,
                        loaderTraceSwitch);
                }

                // Debug check that global name clashing has completed before cache refresh and
                // verification.
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(espace.oml.NeedsGlobalNameClashing);

                // Cache properties are refreshed and rebinds run before type conversions are
                // refreshed.
                if (espace.HasOutdatedCacheProperties)
                {
                    espace.RefreshAllOutdatedCacheProperties();
                    espace.RunPendingRebinds();
                }

                if (espace.oml.NeedsTypeConversionRefresh)
                {
                    // Every object with type conversions is refreshed, passing true. Completion
                    // clears the flag and marks the model modified.
                    ESpaceUtils.RunCancellableOperation("Refresh type conversions", () =>
                    {
                        foreach (var obj in espace.GetAllChildrenOfType<IObjectWithTypeConversions>())
                        {
                            obj.RefreshTypeConversions(true);
                        }

                    }, cancellationToken, loaderTraceSwitch, () =>
                    {
                        espace.oml.TypeConversionRefreshDone();
                        espace.SetModified();
                    });
                }

                // This flag is still set from the acknowledgement step, because that step had no
                // Done callback. The Done callback that clears it belongs to the signature update
                // below.
                if (espace.oml.NeedsSignatureRegeneration)
                {
                    // now that the upgrader is done (possibly renaming types), we need to recreate the
                    // signature hashes for any references there
                    ESpaceUtils.RunCancellableOperation(
                        "Regenerating signature hashes for reference elements",
                        espace.RegenerateAllReferenceElementsSignatureHashes,
                        cancellationToken,
                        loaderTraceSwitch);

                    ESpaceUtils.RunCancellableOperation(
                        "Updating signatures",
                        espace.RegenerateAllSignatures,
                        cancellationToken,
                        loaderTraceSwitch,
                        () =>
                        {
                            espace.oml.SignatureRegenerationDone();
                            espace.SetModified();
                        });
                }

                // Set whether or not regeneration ran, once the signature phase of loading is
                // over.
                espace.SignatureRegenerationPhaseCompleted = true;

                // Run after upgrades and signature regeneration. Pending rebinds and cache refresh
                // then follow, so they see the reduced set of anonymous types.
                espace.RemoveInvalidAnonymousTypes(false);

                espace.RunPendingRebinds();

                if (espace.HasOutdatedCacheProperties)
                {
                    espace.RefreshAllOutdatedCacheProperties();
                }

                // When a full verify is flagged, it runs as a tracked operation that clears the
                // flag and marks the model modified. Otherwise Verify runs directly.
                if (espace.oml.NeedsFullVerify)
                {
                    ESpaceUtils.RunCancellableOperation(
                        "Full verify",
                        () => espace.Verify(),
                        cancellationToken,
                        loaderTraceSwitch,
                        () =>
                        {
                            espace.oml.FullVerifyDone();
                            espace.SetModified();
                        });
                }
                else
                {
                    espace.Verify();
                }

                // Rebind manager data is cleared only when Verify returns no issues.
                if (espace.Verify().IsEmpty())
                {
                    espace.ClearRebindManagerData();
                }

                if (ModelFeatures.ModelFeatures.ModelFeaturesNeedToBeRecalculated(espace.oml.Header))
                {
                    ESpaceUtils.RunCancellableOperation(
                        "RecalculateModelFeaturesUsages",
                        espace.RecalculateModelFeaturesUsages,
                        cancellationToken,
                        loaderTraceSwitch);
                }

                // true forces the modified state. false clears it even if a pass above called
                // SetModified, for example the type conversion refresh. When no value is given,
                // the model is marked modified only if the oml needs a full save.
                if (forceModifiedFlag.HasValue)
                {
                    if (forceModifiedFlag.Value)
                    {
                        espace.SetModified();
                    }
                    else
                    {
                        espace.WasModifiedSinceLastSave = false;
                    }
                }
                else
                {
                    if (espace.oml.NeedsFullSave)
                    {
                        espace.SetModified();
                    }
                }

                // Restores the value captured before the passes.
                espace.LastChangedBy = oldLastChangedBy;
                // Applied only after every pass, so the passes above work on a writable model.
                espace.readOnlyMode = readOnlyMode;

                if (isUpgrade)
                {
                    // When starting a clone operation, HashBeforeUpgrades needs to be the same
                    // as in the original, regardless of what it is now (after the upgrade).
                    if (espace.oml.Header.GeneralHash.Equals(BridaNia.FrameworkExtensions.Hash.InvalidHash))
                    {
                        // Pre 9.0.0 models don't have a general hash version, so we need
                        // to compute the hash from the XML
                        espace.HashBeforeUpgrades = espace.versionsManager.GetLastVersionHash();

                        // no version -> can't determine the hash before upgrade, so we should have the same hash after upgrades.
                        if (espace.HashBeforeUpgrades.Equals(BridaNia.FrameworkExtensions.Hash.InvalidHash))
                        {
                            // Last fallback of the chain: header GeneralHash, then the last
                            // version hash from the versions manager, then the header ContentHash.
                            espace.HashBeforeUpgrades = espace.oml.Header.ContentHash;
                        }
                    }
                    else
                    {
                        espace.HashBeforeUpgrades = espace.oml.Header.GeneralHash;
                    }

                    // Keeps the header modified time read before any pass, not the current one.
                    espace.LastModifiedUtcBeforeUpgrades = oldLastModifiedTime;

                    // Called once with the pre-upgrade hash and time. Outside skip mode it is
                    // called a second time with the current general hash and the current header
                    // time.
                    espace.OnUpgrade(espace.HashBeforeUpgrades, oldLastModifiedTime);
                    if (!skipUpgradesForForge2)
                    {
                        espace.OnUpgrade(espace.GetHash(HashType.General), espace.oml.Header.LastModifiedUTC);
                    }
                }
                else
                {
                    // Without an upgrade the load is recorded as a save of the current state.
                    espace.OnSave();
                }

                // Unregistered ESpaces skip toolbar rebuilding, isolation and change tracking.
                if (!isUnregisteredESpace)
                {
                    // We need to rebuild the objects for toolbar cache
                    // since those objects are not serialized
                    espace.WidgetsToolbarCache.RebuildObjectsForToolbar();

                    // Isolation is applied only when the caller supplied a value; otherwise the
                    // current value is kept.
                    if (isIsolated.HasValue)
                    {
                        espace.IsInIsolated = isIsolated.Value;
                    }

                    // Turned on last, so none of the loading passes are tracked as changes.
                    espace.trackChanges = true;
                }
            }
            catch
            {
                // Only an instance already built by the factory is removed. If OmlLoader failed
                // earlier, there is nothing to remove.
                if (espace != null)
                {
                    // OIP-16431: Dispose ESpace when loading fails. This way, we fail cleanly without the need to restart the module.
                    ESpaceInstances.RemoveEspace(espace);
                }

                // Rethrows the original exception with its stack trace intact.
                throw;
            }
            finally
            {
                if (espace != null)
                {
                    // Reset even on failure, so an instance that survives has no stale loading or
                    // upgrading state.
                    espace.IsLoading = false;
                    espace.IsUpgrading = false;
                }

                loaderTraceSwitch.EndOperation("Load");
            }

            // Clones, loaded with a new key, skip model lock initialization.
            if (newKeyForClone == null)
            {
                espace.InitializeModelLock();
            }

            return espace;
        }


        /// <summary>
        /// Loads an ESpace from an xml file.
        /// </summary>
        /// <param name="path">File path</param>
        /// <param name="informationForUpgrader">Information for the upgrader</param>
        /// <param name="isAvailable">Optional predicate to filter features</param>
        /// <returns>The ESpace loaded</returns>
        public static ESpace Load(
            string path,
            string productKey,
            IInformationForESpaceUpgrade informationForUpgrader,
            Predicate<BridaNia.MetaModel.ModelFeatures.ModelFeature> isAvailable = null)
        {
            // Registered, writable, non-recovery load that uses the path both as the source and as
            // the last save path.
            return Load(path, false, false, false, path, productKey, null, informationForUpgrader, isAvailable);
        }

        /// <summary>
        /// Loads an ESpace from an xml file not connected to the IDE
        /// </summary>
        /// <param name="path">File path</param>
        /// <param name="informationForUpgrader">Information for the upgrader</param>
        /// <param name="isAvailable">Optional predicate to filter features</param>
        /// <returns>The ESpace loaded</returns>
        public static ESpace LoadUnregistered(
            string path,
            string productKey,
            IInformationForESpaceUpgrade informationForUpgrader,
            Predicate<BridaNia.MetaModel.ModelFeatures.ModelFeature> isAvailable = null)
        {
            // Same as the registered path load, except that the ESpace is not registered, so no
            // toolbar rebuild or change tracking happens.
            return Load(path, true, false, false, path, productKey, null, informationForUpgrader, isAvailable);
        }

        /// <summary>
        /// Loads an ESpace from an array of bytes not connected from the IDE
        /// </summary>
        /// <param name="bytes">File in byte[]</param>
        /// <param name="informationForUpgrader">Information for the upgrader</param>
        /// <param name="isAvailable">Optional predicate to filter features</param>
        /// <returns>The ESpace loaded</returns>
        public static ESpace LoadUnregistered(
            byte[] bytes,
            string productKey = null,
            IInformationForESpaceUpgrade informationForUpgrader = null,
            Predicate<BridaNia.MetaModel.ModelFeatures.ModelFeature> isAvailable = null,
            bool skipUpgradesForForge = false)
        {
            // Passes null as the last save path, so LastSaveDateTime stays at its default and
            // LastSavePath is null.
            return Load(bytes, true, false, false, null, productKey, null, informationForUpgrader, isAvailable, 
                        skipUpgradesForForge: skipUpgradesForForge);
        }

        /// <summary>
        /// Loads an ESpace as read only from an xml file not connected to the IDE. 
        /// The file is restored from <paramref name="path"/>, but the <paramref name="initialLastSavePath"/> is stored in the corresponding ESpace.
        /// </summary>
        /// <param name="path">File path</param>
        /// <param name="initialLastSavePath">The last save path of the ESpace which doesn't need to match to the current file path</param>
        /// <param name="informationForUpgrader">Information for the upgrader</param>
        /// <param name="isAvailable">Optional predicate to filter features</param>
        /// <returns>The ESpace loaded</returns>
        public static ESpace LoadUnregisteredAndReadOnly(
            string path,
            string initialLastSavePath,
            string productKey,
            IInformationForESpaceUpgrade informationForUpgrader,
            Predicate<BridaNia.MetaModel.ModelFeatures.ModelFeature> isAvailable = null,
            bool? isIsolated = null,
            CancellationToken? cancellationToken = null)
        {
            // Unregistered and read-only. Because of read-only mode, the path overload stores no
            // last full save.
            return Load(path, true, true, false, initialLastSavePath, productKey, null, informationForUpgrader, isAvailable, isIsolated, cancellationToken);
        }

        /// <summary>
        /// Loads an ESpace from an xml file in recovery mode
        /// </summary>
        /// <param name="path">File path</param>
        /// <param name="initialLastSavePath">Last save path</param>
        /// <param name="productKey">Product key</param>
        /// <param name="recoverMode">Recovery Mode (true if we want to load form last recovery)</param>
        /// <param name="informationForUpgrader">Information for the upgrader</param>
        /// <param name="isAvailable">Optional predicate to filter features</param>
        /// <returns>The ESpace loaded</returns>
        public static ESpace Load(
            string path,
            string initialLastSavePath,
            string productKey,
            bool recoverMode,
            bool? forceModifiedFlag,
            IInformationForESpaceUpgrade informationForUpgrader,
            Predicate<BridaNia.MetaModel.ModelFeatures.ModelFeature> isAvailable = null,
            bool? isIsolated = null,
            CancellationToken? cancellationToken = null)
        {
            // Registered, writable load whose recovery mode and modified flag come from the
            // caller.
            return Load(path, false, false, recoverMode, initialLastSavePath, productKey, forceModifiedFlag, informationForUpgrader, isAvailable,
                isIsolated, cancellationToken);
        }

        /// <summary>
        /// Sets the last OML save that was loaded/saved from this ESpace.
        /// </summary>
        /// <param name="file">The byte[] of the last OML saved.</param>
        public void SetLastFullSave(byte[] file)
        {
            // A new storage, named from InstanceId with an oml extension, is created when none
            // exists or when the directory of the current one has gone. Otherwise the existing
            // storage is reused.
            if (lastFullSave == null || !Directory.Exists(Path.GetDirectoryName(lastFullSave.Path)))
            {
                lastFullSave = Storage.NewStorageWithExtension(
                    InstanceId,
                    "oml");
            }

            // Writes the whole array. Each call replaces the previous content of the last full
            // save.
            lastFullSave.Write(s => s.Write(file, 0, file.Length));
        }

        public static ESpace LoadUnregisteredAndReadOnly(string path, string productKey = null, IInformationForESpaceUpgrade informationForUpgrader = null, Predicate<BridaNia.MetaModel.ModelFeatures.ModelFeature> isAvailable = null)
        {
            // Uses the path as both source and last save path. The trailing default leaves
            // isIsolated null.
            return LoadUnregisteredAndReadOnly(path, path, productKey, informationForUpgrader, isAvailable, default);
        }

        /// <summary>
        /// Returns a byte[] with the latest oml version loaded or saved to/loaded from disk.
        /// </summary>
        public byte[] GetLastFullSave()
        {
            // Nothing has been saved or loaded into storage yet, for example after a read-only
            // load.
            if (lastFullSave == null)
            {
                return null;
            }

            byte[] lastFullSaveBytes = null;
            // With read protection on, a missing temp directory or file is reported through
            // telemetry and null is returned. With it off, those exceptions reach the caller.
            if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.OmlStorageReadProtection)
            {
                try {
                    lastFullSave.Read(s => {
                        lastFullSaveBytes = new byte[s.Length];
                        // The whole stream is read in one call, with its length cast to int.
                        s.Read(lastFullSaveBytes, 0, (int)s.Length);
                    });
                }
                catch(Exception e) when (e is DirectoryNotFoundException || e is FileNotFoundException) {
                    // Records whether the temp directory exists and which files it holds, to
                    // explain why the storage file was not found.
                    var dirExists = Directory.Exists(Common.Storage.TempDir);
                    var dirFiles = dirExists ? string.Join(", ", Directory.GetFiles(Common.Storage.TempDir)) : string.Empty;
                    
                    ServiceStudio.Telemetry.SSTelemetry.SystemEvent.Generic(nameof(ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.OmlStorageReadProtection), parameters: new ServiceStudio.Telemetry.Data.TelemetryParameters
                    {
                        { "appKey", Key },
                        { "exceptionMessage", e.Message },
                        { "stackTrace", e.StackTrace },
                        { "tempDirectory", Common.Storage.TempDir },
                        { "tempDirectoryExists", dirExists },
                        { "tempDirectoryContents", dirFiles }
                    });
                }
            }
            else
            { 
                lastFullSave.Read(s => {
                    lastFullSaveBytes = new byte[s.Length];
                    s.Read(lastFullSaveBytes, 0, (int)s.Length);
                });
            }
            return lastFullSaveBytes;
        }

        /// <summary>
        /// Saves through Saver with a filter that skips any file named in either test-query skip
        /// list.
        /// </summary>
        private void WriteTo(Stream stream, IQueryInstanceProvider query, HashSet<AbstractObject> objsToSave)
        {
            BridaNia.Model.Implementation.Oml.Oml.FileFilter filter = (filename, guid) => filesToSkipForTestQuery.Contains(filename) || additionalFilesToSkipForTestQuery.Contains(filename);
            Saver.WriteTo(this, stream, filter, query, objsToSave, false);
        }

        private static ESpace Load(string path, bool isUnregisteredESpace, bool readOnlyMode,
            bool recoverMode, string initialLastSavePath, string productKey, bool? forceModifiedFlag, IInformationForESpaceUpgrade informationForUpgrader,
                Predicate<BridaNia.MetaModel.ModelFeatures.ModelFeature> isAvailable = null, bool? isIsolated = null, CancellationToken? cancellationToken = null)
        {
            // The whole file is read into memory first, so the same bytes feed the loader and the
            // last full save.
            byte[] bytes = File.ReadAllBytes(path);
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                ESpace espace = Load(
                    stream,
                    initialLastSavePath,
                    isUnregisteredESpace,
                    readOnlyMode,
                    recoverMode,
                    null,
                    productKey,
                    forceModifiedFlag,
                    informationForUpgrader,
                    isAvailable,
                    false,
                    isIsolated,
                    cancellationToken: cancellationToken
                );

                // The timestamp comes from the last save path, not from the read path. If that
                // file does not exist, for example because the path is null, the default value is
                // kept.
                espace.LastSaveDateTime = File.Exists(initialLastSavePath) ? File.GetLastWriteTime(initialLastSavePath) : default;

                // Read-only loads keep no copy of the bytes.
                if (!readOnlyMode)
                {
                    espace.SetLastFullSave(bytes);
                }

                return espace;
            }
        }

        private static ESpace Load(byte[] bytes, bool isUnregisteredESpace, bool readOnlyMode,
            bool recoverMode, string initialLastSavePath, string productKey, bool? forceModifiedFlag, IInformationForESpaceUpgrade informationForUpgrader,
            Predicate<BridaNia.MetaModel.ModelFeatures.ModelFeature> isAvailable = null, bool skipUpgradesForForge = false)
        {
            // Unlike the path variant, this overload passes neither an isolation value nor a
            // cancellation token, but it can request skipping upgrades.
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                var espace = Load(
                    stream,
                    initialLastSavePath,
                    isUnregisteredESpace,
                    readOnlyMode,
                    recoverMode,
                    null,
                    productKey,
                    forceModifiedFlag,
                    informationForUpgrader,
                    isAvailable,
                    skipUpgradesForForge);

                espace.LastSaveDateTime = File.Exists(initialLastSavePath) ? File.GetLastWriteTime(initialLastSavePath) : default;

                if (!readOnlyMode)
                {
                    espace.SetLastFullSave(bytes);
                }

                return espace;
            }
        }

        /// <summary>
        /// Saves the current ESpace to a memory stream
        /// </summary>
        /// <returns>Memory Stream</returns>
        public MemoryStream SaveToMemoryStream(bool isForClone = false)
        {
            // Full save mode with no server file set, so the filter excludes no file.
            MemoryStream memoryStream = new MemoryStream();

            WriteTo(memoryStream, null, SaveMode.Full, isForClone);

            // Rewound so that callers read the serialized model from the start.
            memoryStream.Position = 0;

            return memoryStream;
        }

        public byte[] Save(string path)
        {
            return Save(path, false);
        }

        public byte[] Save(string path, bool forceRecoverOnNextLoad)
        {
            if (forceRecoverOnNextLoad)
            {
                // Sets a marker in the oml so that the next load runs in recovery mode.
                oml.ForceRecoverModeOnNextLoad();
            }

            // The model is serialized fully in memory before the file is opened. FileMode.Create
            // then truncates any existing file.
            byte[] bytes = SaveToMemoryStream().ToArray();

            using (FileStream fileStream = new FileStream(path, FileMode.Create))
            {
                fileStream.Write(bytes, 0, bytes.Length);
            }

            // Save state is updated only after the write succeeds. The file time becomes
            // LastSaveDateTime, and the same bytes become the last full save.
            WasModifiedSinceLastSave = false;
            LastSavePath = path;
            LastSaveDateTime = File.GetLastWriteTime(path);
            SetLastFullSave(bytes);
            SimulateUploadedAndNotModifed = false;

            return bytes;
        }

        public void DocSave(string path, bool indent, bool addRefererCount, bool addGeneralHash, bool docSummary, bool includeActivationCode = false)
        {
            // Disposing the StreamWriter also disposes the FileStream it wraps.
            using (StreamWriter writer = new StreamWriter(new FileStream(path, FileMode.Create)))
            {
                DocSave(writer, indent, addRefererCount, addGeneralHash, docSummary, includeActivationCode);
            }
        }

        public void DocSave(TextWriter writer, bool indent, bool addRefererCount, bool addGeneralHash, bool docSummary, bool includeActivationCode = false)
        {
            DocSaver.WriteTo(this, writer, indent, addRefererCount, addGeneralHash, docSummary, includeActivationCode);
        }

        public void DocSave(TextWriter writer, bool indent, bool includeActivationCode = false)
        {
            // Documentation output with a summary but without referer counts or general hash.
            DocSaver.WriteTo(this, writer, indent, addReferers: false, addGeneralHash: false, docSummary: true, includeActivationCode: includeActivationCode);
        }

        /// <summary>
        /// Chooses which embedded files Saver leaves out. In TestQuery mode, files in the
        /// test-query skip lists are left out. With no server file set, the filter matches nothing.
        /// Otherwise, files whose guid is in filesInServer are left out, plus, in Run mode, files
        /// in the run skip lists. For example, Run mode with guid G in filesInServer skips G and
        /// every run-listed file.
        /// </summary>
        private bool WriteTo(Stream stream, HashSet<Guid> filesInServer, SaveMode saveMode,
            bool isForClone = false, TimeSpan? lockingTimeout = null, bool skipUpdateSignatures = false)
        {
            Oml.FileFilter fileFilter = null;

            if (filesInServer == null ||
                saveMode == SaveMode.TestQuery)
            {
                if (saveMode == SaveMode.TestQuery)
                {
                    fileFilter = (filename, guid) =>
                    {
                        return filesToSkipForTestQuery.Contains(filename) ||
                            additionalFilesToSkipForTestQuery.Contains(filename);
                    };
                }
                else
                {
                    fileFilter = (filename, guid) =>
                    {
                        return filesInServer?.Contains(guid) == true;
                    };
                }
            }
            else
            {
                fileFilter = (filename, guid) =>
                {
                    return filesInServer.Contains(guid) || (saveMode == SaveMode.Run &&
                        (filesToSkipForRun.Contains(filename) || additionalFilesToSkipForRun.Contains(filename)));
                };
            }

            // Returns whether Saver actually wrote. The undo command id is updated in either case.
            bool performedSave = Saver.WriteTo(this, stream, fileFilter, isForClone, lockingTimeout, skipUpdateSignatures);

            UndoManager.UpdateCurrentCommandId(this);
            return performedSave;
        }

        internal bool CanUpdateSaveCaches()
        {
            // A thread is excluded from updating save caches while it is present in the shared
            // set. The lock guards access to that set.
            lock (ThreadsThatSkipSaveCachesUpdate)
            {
                return !ThreadsThatSkipSaveCachesUpdate.Contains(Thread.CurrentThread);
            }
        }

        /// <summary>
        /// Counts nested scopes. Only the outermost entry, at depth 1, creates the set, so nested
        /// scopes add to the same collection.
        /// </summary>
        internal void EnterSaveCacheInvalidationDeferralScope()
        {
            lock (saveCacheInvalidationDeferralLock)
            {
                saveCacheInvalidationDeferralDepth++;
                if (saveCacheInvalidationDeferralDepth == 1)
                {
                    deferredSaveCacheInvalidations = new HashSet<(AbstractObject, CollectionIndex)>();
                }
            }
        }

        internal bool TryDeferSaveCacheInvalidation(AbstractObject owner, CollectionIndex collectionIndex)
        {
            lock (saveCacheInvalidationDeferralLock)
            {
                // No open scope: returns false so the caller invalidates immediately.
                if (deferredSaveCacheInvalidations == null)
                {
                    return false;
                }

                // Being a HashSet, repeated requests for the same owner and collection index are
                // recorded once.
                deferredSaveCacheInvalidations.Add((owner, collectionIndex));
            }

            // Tracing happens outside the lock. It records the fragment as
            // "collectionIndex#ownerKey" together with the current stack trace, and the traced
            // action itself does nothing.
            var tracer = Providers.Instance.GetTracer();
            tracer.DoWithContext(
                "ESpace.DeferSaveCacheInvalidation",
                () => { },
                false,
                "",
                new Dictionary<string, object>
                {
                    { "fragmentName", collectionIndex.ToString() + "#" + owner.Key?.ToString() },
                    { "stackTrace", Environment.StackTrace }
                });

            return true;
        }

    }
}
