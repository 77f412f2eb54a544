/*
 * Builds the owning module's references from stored signatures. Load fetches signature info for
 * the requested keys, with the system module first. It then repeats rounds of LoadSignatures, each
 * followed by a fetch of the modules that the new signatures point to but that are not yet loaded,
 * until a fetch returns nothing. After the rounds it resolves the pending referred objects and
 * runs each loaded element's post-deserialization hook, shallowest first. It then rebuilds
 * referers, hides previously existing designs, assigns signature hashes, handles unavailable
 * objects and synchronizes web block placeholders. The rounds share state through deserializer
 * fields (referedButNotLoadedObjects, recentlyLoadedObject, originalKeysToKeysMappings,
 * referenceBeingLoaded), and each phase is timed through MeasureAndLogExecutionTime.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using C5;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.Concurrency;
using BridaNia.Model.DependenciesProviders;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common.Observability;
using ServiceStudio.CopyPaste;
using ServiceStudio.CrashAPI;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject, IModule, IEspace, IObjectWithDestinationProperty, IObjectWithPropertiesReferedByName,
        IReferer, ITrackableObject, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject,
        ICompoundDataTypeProvider, IDraggableType, ITopLevelReferenceableElementParent, IObjectWithDescription, IObjectWithInvisibleWebStyleSheet,
        IObjectWithCustomizableIcon, IObjectWithTopLevelJsController, IObjectWithJsController, IObjectWithJsModule, IObjectWithTopLevelJsModel,
        IObjectWithJsModel, IObjectWithServerSideController, IObjectWithScriptDependencies, IObjectWithClientEntities,
        IObjectWithClientVariables, IObjectWithWritableName, IObjectWithEntities
    {
        private partial class SignatureDeserializer : Loader<GlobalCompoundKey>
        {
            /// <summary>
            /// Returns every Reference created across all rounds, in creation order. If the token
            /// is cancelled at any of the checks, it returns an empty sequence instead of the
            /// partial list.
            /// </summary>
            public IEnumerable<Reference> Load(IEnumerable<ObjectKey> referencesToLoad, CancellationToken token = default)
            {
                // Holds, for each top-level element, whether a design for it already existed plus
                // its compatibility and full hashes. These values are applied only near the end,
                // after referers are rebuilt, because hiding an element inspects its referers.
                var valuesToSetAfterDeserialization = new Dictionary<ITopLevelReferenceElement, (bool existentDesign, Guid compatibilityHash, Guid fullHash)>();

                var references = new List<Reference>();

                IEnumerable<ReferenceInfo> referenceInfosToLoad = null;

                MeasureAndLogExecutionTime(() =>
                    {
                        // The system key sorts as 0 and all others as 1, so keys [A, System, B]
                        // become [System, A, B]; LINQ OrderBy is stable, so the rest keep their
                        // order. A null result becomes an empty sequence so the loop below can
                        // call Count and IsEmpty on it.
                        referenceInfosToLoad = loadSignatureInfo(
                            referencesToLoad.OrderBy(key => key == Constants.ServiceCenterESpaceKey ? 0 : 1)) ??
                                               Enumerable.Empty<ReferenceInfo>();
                    },
                    "LoadSignatureInfo",
                    () => new TelemetryParameters
                        {{ "referencesToLoadCount", referencesToLoad.Count() }});

                // Reused across rounds and cleared at the start of each round's key collection, so
                // it only ever holds keys discovered in the current round.
                var referenceKeysToLoad = new System.Collections.Generic.HashSet<ObjectKey>();

                // Runs at least once, even with no infos, so pending objects left by a previous
                // round are still considered. It ends when the follow-up fetch yields no infos,
                // for example when every needed module is already a reference of the owner.
                do
                {
                    if (token.IsCancellationRequested)
                    {
                        return Enumerable.Empty<Reference>();
                    }

                    bool loadSystem = false;

                    MeasureAndLogExecutionTime(() =>
                        {
                            // loadSystem is reported by the deserialization of this round's
                            // signatures; on cancellation inside LoadSignatures it comes back
                            // false.
                            LoadSignatures(valuesToSetAfterDeserialization, references, referenceInfosToLoad, token, out loadSystem);
                        },
                        "LoadSignatures",
                        () => new TelemetryParameters
                        {
                            {"referencesInfoToLoadCount", referenceInfosToLoad.Count()},
                            {"referencesCount", references.Count()}
                        });

                    referenceKeysToLoad.Clear();

                    // The system module is queued only when some signature asked for it and no
                    // Reference with its key was created in any round so far.
                    if (loadSystem)
                    {
                        if (references.Any(r => r.ReferenceKey == Constants.ServiceCenterESpaceKey) == false)
                        {
                            referenceKeysToLoad.Add(Constants.ServiceCenterESpaceKey);
                        }
                    }

                    MeasureAndLogExecutionTime(() =>
                        {
                            foreach (var referedButNotLoadedData in referedButNotLoadedObjects.Values)
                            {
                                // Pending anonymous types contribute no module key; every other
                                // pending object queues the key of its compound key's root.
                                if (referedButNotLoadedData.Item1 is IAnonymousType)
                                {
                                    continue;
                                }

                                // Only the root of the compound key matters. Any number of pending
                                // objects under the same top-level module collapse into one entry
                                // in the HashSet.
                                var gck = referedButNotLoadedData.CompoundKey.Root;
                                referenceKeysToLoad.Add(gck.GetObjectKey());
                            }
                        },
                        "IterateReferedButNotLoadedObjects",
                        () => new TelemetryParameters
                        {
                            {"referedButNotLoadedObjectsCount", referedButNotLoadedObjects.Values.Count()}
                        });

                    MeasureAndLogExecutionTime(() =>
                        {
                            // Keys of modules the owner already references are excluded before
                            // fetching, so the next round only loads new modules.
                            referenceInfosToLoad = loadSignatureInfo(
                                // we can't use an existing Reference here since currently that would break the Incremental Publish Diff Computation from Server
                                referenceKeysToLoad.Except(this.ownerESpace.References.Select(r => r.ReferenceKey)).Distinct()) ??
                                                   Enumerable.Empty<ReferenceInfo>();
                        },
                        "LoadSignatureInfo",
                        () => new TelemetryParameters {{"referencesToLoadCount", referencesToLoad.Count()}});
                } while (referenceInfosToLoad.IsEmpty() == false);

                // Checked again after the rounds, so a cancellation that arrives during the last
                // fetch stops before any pending objects are resolved.
                if (token.IsCancellationRequested)
                {
                    return Enumerable.Empty<Reference>();
                }

                MeasureAndLogExecutionTime(() =>
                    {
                        // Resolves the objects recorded as referred but not loaded, and may add
                        // entries to valuesToSetAfterDeserialization. The pending set is cleared
                        // afterwards so a later Load starts without these entries.
                        LoadReferedButNotLoadedObjects(valuesToSetAfterDeserialization);

                        referedButNotLoadedObjects.Clear();
                    },
                    "LoadAndClearReferedButNotLoadedObjects",
                    () => new TelemetryParameters
                    {
                        {"valuesToSetAfterDeserializationCount", valuesToSetAfterDeserialization.Values.Count}
                    });

                // Ascending ReferenceElementDepth, so an element's hook runs before those of
                // elements with a greater depth.
                var recentlyLoadedObjectsSorted = recentlyLoadedObject.OrderBy(o => o.ReferenceElementDepth).ToList();

                MeasureAndLogExecutionTime(() =>
                    {
                        foreach (var objWithIndex in recentlyLoadedObjectsSorted.Select((obj, index) => (obj, index)))
                        {
                            // Progress is 1-based. With 10 objects, the reporter receives (1, 10)
                            // through (10, 10).
                            objWithIndex.obj.OnAfterSignatureDeserialization();
                            progressReporter?.Invoke(objWithIndex.index + 1, recentlyLoadedObjectsSorted.Count);
                        }
                    },
                    "OnAfterSignatureDeserialization",
                    () => new TelemetryParameters {{"recentlyLoadedObjectsSortedCount", recentlyLoadedObjectsSorted.Count}});

                // RebuildReferers must run here. The hiding step below reads ReferersOfType, which
                // depends on the rebuilt referer data.
                MeasureAndLogExecutionTime(() =>
                    {
                        // must be done after everything has been deserialized (eg Table index have Attributes as parent).
                        ownerESpace.RebuildReferers();
                    },
                    "RebuildReferers",
                    () => new TelemetryParameters
                    {
                        {"eSpaceReferersCount", ownerESpace.Referers.Count()}
                    });

                // Entries with a null key are dropped. The sort key is 0 for elements that are not
                // ITopLevelReferenceElementParent and 1 for those that are, so non-parents are
                // processed first and parents after them.
                var valuesToSetAfterDeserializationOrderedByIsReferenceElementParentFirst = valuesToSetAfterDeserialization
                    .Where(o => o.Key != null)
                    .OrderBy(o => o.Key is ITopLevelReferenceElementParent ? 1 : 0).ToList();

                var count = 0;
                foreach (var keyValuePair in valuesToSetAfterDeserializationOrderedByIsReferenceElementParentFirst)
                {
                    if (token.IsCancellationRequested)
                    {
                        return Enumerable.Empty<Reference>();
                    }

                    var obj = keyValuePair.Key;
                    var (existentDesign, compatibilityHash, fullHash) = keyValuePair.Value;

                    // Only an element whose design existed before this load, and which is not
                    // hidden yet, is hidden. MustBeFalse asserts that the element has not become a
                    // zombie at this point.
                    if (existentDesign && !obj.Hidden)
                    {
                        obj.Hidden = true;
                        obj.AsAbstractObject.IsZombie.MustBeFalse();

                        // The owning Reference is found by walking up from the element (or the
                        // element itself). It is passed to MarkAsUnavailable so the dependent
                        // types are attributed to that reference.
                        var parentReference = obj.AsAbstractObject.FindParentOrSelf<Reference>();

                        // Several attributes of one anonymous structure can refer to the same
                        // element. Distinct makes each structure get marked once.
                        IEnumerable<AnonymousStructure> referedAnonStructs =
                            obj.AsAbstractObject.ReferersOfType<AnonymousStructureAttribute>().Select(attr => attr.Parent).Distinct();

                        MeasureAndLogExecutionTime(() =>
                            {
                                foreach (var anonStruct in referedAnonStructs)
                                {
                                    MarkAsUnavailable(anonStruct, parentReference);
                                }
                            },
                            "MarkAnonStructsAsUnavailable",
                            () => new TelemetryParameters());

                        MeasureAndLogExecutionTime(() =>
                            {
                                foreach (var listType in obj.AsAbstractObject.ReferersOfType<ListType>())
                                {
                                    MarkAsUnavailable(listType, parentReference);
                                }
                            },
                            "MarkListTypesAsUnavailable",
                            () => new TelemetryParameters());
                    }

                    // Hashes are assigned to every remaining entry, whether or not it was hidden
                    // above.
                    obj.CompatibilitySignatureHash = compatibilityHash;
                    obj.FullSignatureHash = fullHash;
                    // count += 1 passes the incremented value, so the reporter gets 1 through N
                    // for N entries.
                    progressReporter?.Invoke(count += 1, valuesToSetAfterDeserializationOrderedByIsReferenceElementParentFirst.Count);
                }

                // Runs once after all marks have been made, so it sees every anonymous structure
                // and list type flagged in the loop.
                MeasureAndLogExecutionTime(HandleUnavailableObjects, "HandleUnavailableObjects", () => new TelemetryParameters());

                // Skipped when the module has no Match.
                if (ownerESpace.Match != null)
                {
                    MeasureAndLogExecutionTime(() =>
                        {
                            // The module's anonymous structure and list type collections, as the
                            // operation's name says.
                            ownerESpace.Match.UnregisterCollectionSetup(ESpace.ListTypesCollectionMetadata.Index);
                            ownerESpace.Match.UnregisterCollectionSetup(ESpace.AnonymousStructuresCollectionMetadata.Index);
                        },
                        "UnregisterAnonStructsAndListTypes",
                        () => new TelemetryParameters());
                }

                MeasureAndLogExecutionTime(() =>
                    {
                        // Only recently loaded objects that are web block instances synchronize
                        // their placeholder arguments.
                        recentlyLoadedObject.OfType<IReferenceWebBlockInstance>().Apply(wbi => wbi.SynchronizePlaceholderArguments());
                    },
                    "SyncPlaceholderArguments",
                    () => new TelemetryParameters());

                // Cleared on normal completion so the next Load's hooks and sorting see only its
                // own objects.
                recentlyLoadedObject.Clear();

                return references;
            }

            /// <summary>
            /// Times the action with a Stopwatch and logs the elapsed milliseconds at Debug level
            /// under the event name. getTelemetryParameters is called only inside the lambda given
            /// to the logger, after the action has run, so any counts it reports reflect the
            /// action's results. If the action throws, nothing is logged.
            /// </summary>
            private void MeasureAndLogExecutionTime(Action action, string telemetryEvent,
                Func<TelemetryParameters> getTelemetryParameters)
            {
                var stopwatch = Stopwatch.StartNew();
                action.Invoke();
                stopwatch.Stop();

                logger?.Log(LogLevel.Debug,
                    telemetryEvent,
                    () =>
                    {
                        var telemetryParameters = getTelemetryParameters();
                        telemetryParameters.Add("TimeElapsed", stopwatch.ElapsedMilliseconds);

                        return telemetryParameters;
                    });
            }

            /// <summary>
            /// Creates one Reference per info that has a non-null key and deserializes its
            /// signature into it. Each created Reference is appended to references, even when
            /// deserialization failed or the binary was empty. loadSystem is the OR of every
            /// signature's request for system objects, and false if cancelled.
            /// </summary>
            private void LoadSignatures(Dictionary<ITopLevelReferenceElement, (bool existentDesign, Guid compatibilityHash, Guid fullHash)> valuesToSetAfterDeserialization, List<Reference> references,
                IEnumerable<ReferenceInfo> referenceInfos, CancellationToken token, out bool loadSystem)
            {
                // Materialized once, so the sequence is enumerated only once and Length gives the
                // progress total.
                var arrayReferenceInfos = referenceInfos.ToArray();
                var count = 0;
                var loadSystemTemp = false;

                foreach (var referenceInfo in arrayReferenceInfos)
                {
                    if (token.IsCancellationRequested)
                    {
                        loadSystem = false;
                        return;
                    }

                    // Start time for the per-reference duration sent to telemetryReporter in the
                    // finally block.
                    var referenceStart = DateTime.UtcNow;

                    if (referenceInfo.Key == null)
                    {
                        continue; // previous reference was deleted and the data layer returned null
                    }

                    // The system module always gets a fixed name and description, which replace
                    // whatever the info carried.
                    if (referenceInfo.Key == Constants.ServiceCenterESpaceKey)
                    {
                        referenceInfo.Name = "(System)";
                        referenceInfo.Description = "System Objects";
                    }

                    var reference = new Reference(ownerESpace, referenceInfo.Name)
                    {
                        ReferenceKey = referenceInfo.Key,
                        ReferenceKind = referenceInfo.ReferenceKind,
                        ReferenceHash = referenceInfo.SignatureHash,
                        Description = referenceInfo.Description,
                        JQueryVersion = BridaNia.RuntimeCommon.JQueryVersionUtils.ParseFromString(referenceInfo.JQueryVersion),
                        Image = referenceInfo.Icon,
                        EspaceType = BridaNia.MetaModel.Enumerations.SegmentationUtil.GetEspaceTypeFromReferenceType(referenceInfo.RuntimeKind),
                        ReferenceType = referenceInfo.RuntimeKind,
                        IsMobilePlugin = referenceInfo.IsMobilePlugin
                    };

                    // Exposes the reference under construction to the deserializer's other members
                    // while its signature is read. It is reset to null in the finally block.
                    this.referenceBeingLoaded = reference;

                    try
                    {
                        // HasDeserializationErrors becomes true when the binary is empty (logged
                        // as an error) or when any exception occurs (OnError yields true). It is
                        // false only when DeserializeSignature returns normally.
                        reference.HasDeserializationErrors = Safe.Function(() =>
                            {
                                if (referenceInfo.SignatureBinary.IsEmpty())
                                {
                                    Providers.Instance.GetGeneralLogger(null)?.Log(LogLevel.Error,
                                        "Deserialization failed - SignatureBinary is empty",
                                        () => new TelemetryParameters
                                        {
                                            {"ReferenceName", referenceInfo.Name},
                                            {"ReferenceKind", reference.ReferenceKind},
                                            {"ReferenceType", reference.ReferenceType},
                                            {"ReferenceHash", reference.ReferenceHash}
                                        });

                                    return true;
                                }

                                // Recorded before deserialization, mapping a key made of the
                                // reference key used as both parts to the new reference's own Key.
                                originalKeysToKeysMappings.Add(
                                    new GlobalObjectKey(reference.ReferenceKey, reference.ReferenceKey), reference.Key);

                                DeserializeSignature(referenceInfo, reference, valuesToSetAfterDeserialization, out var shouldLoadSystem);
                                // OR-accumulated, so one signature needing system objects is
                                // enough to set the final flag.
                                loadSystemTemp |= shouldLoadSystem;
                                return false;
                            }).OnError(e => true)
                            .ExecuteWithSilentErrorHandling("DeserializeSignatureError", ExceptionType.Unknown);
                    }
                    finally
                    {
                        // Runs on success and failure alike, so callers always get the Reference
                        // with its error flag set.
                        references.Add(reference);
                        this.referenceBeingLoaded = null;

                        // Reports the whole-millisecond duration for this reference, including the
                        // time spent on a failed deserialization.
                        this.telemetryReporter?.Invoke(referenceInfo.Key, (int)(DateTime.UtcNow - referenceStart).TotalMilliseconds);
                        progressReporter?.Invoke(count += 1, arrayReferenceInfos.Length);
                    }
                }

                // Assigned only when the loop completes; a cancellation returns earlier with
                // false.
                loadSystem = loadSystemTemp;
            }
        }
    }
}
