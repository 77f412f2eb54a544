/*
 * Compares each reference of the module being edited with a freshly loaded signature of the same
 * producer, so that checks and unchecks decide what the merge copies, keeps or removes.
 * Initialization reads the server's reference list into _references, creates a separate
 * ReferencesESpace, loads signatures into it and builds a MatchTree whose roots pair local and
 * loaded references by key. Check requests are queued in _pendingChecks and applied through
 * SetCheckedState, which sets merge actions recursively and pulls in dependencies. Some of those
 * dependencies are deferred into _pendingDestinationFixups and _referencedHiddenElements.
 * CommitRefreshReferences resolves the deferred items, updates hashes and runs the merge, after
 * which the tree is disposed. Static helpers create a short-lived manager to refresh outdated
 * references or to detect broken and incompatible ones.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Presenter;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.Concurrency;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.Observability;
using ServiceStudio.CrashAPI;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.ServerCommunications.References;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using ServiceStudio.Verify;
using ServiceStudio.View;
using ReferenceDecorationCache = ServiceStudio.Presenter.AddRemoveReferences.DecorationCache.ReferenceDecorationCache;

namespace ServiceStudio.Presenter.AddRemoveReferences
{
    /// <summary>
    /// An instance owns the MatchTree and the ReferencesESpace it creates, and Dispose releases
    /// both, which is why every static helper below wraps its manager in a using block.
    /// </summary>
    public class ReferencesManager : IDisposable
    {
        /// <summary>
        /// Default command description for CommitRefreshReferences when the caller passes no name
        /// of its own.
        /// </summary>
        public const string AddRemoveReferencesCommandName = "Manage Dependencies";
        /// <summary>
        /// Switch used by every StartOperation, EndOperation and WriteLine trace call made during a
        /// commit, so the commit steps can be timed in traces.
        /// </summary>
        private static readonly TraceSwitch ReferenceSwitch = new OSTraceSwitch(StringResources.LookupString(275332), string.Empty);

        #region Instance fields

        /// <summary>
        /// Filters the server's reference list in IsReferenceUsable, unless user settings allow the
        /// reference outright.
        /// </summary>
        private readonly ReferenceUsabilityChecker _usabilityChecker = new ReferenceUsabilityChecker();
        /// <summary>
        /// Deferred (owner, dependency) pairs that AnalyzeDependencies does not check at once;
        /// ResolvePendingDependencies checks the dependency at commit only if the owner is checked
        /// by then.
        /// </summary>
        private readonly IList<Pair<Match, Match>> _pendingDestinationFixups = new List<Pair<Match, Match>>();
        /// <summary>
        /// Matches that were unchecked while their element is HiddenWhenIndirectlyReferenced;
        /// ResolveHiddenElements checks again the ones still unchecked at commit, and
        /// IsRemovedAndNotHidden uses the list to keep them out of dependent-unit unchecking during
        /// a refresh.
        /// </summary>
        private readonly IList<Match> _referencedHiddenElements = new List<Match>();
        /// <summary>
        /// FIFO of check requests from SetIsChecked and Refresh, drained by ProcessPendingChecks;
        /// UncheckDependentReferenceUnits reads the pending unchecks so it does not ask about them
        /// twice.
        /// </summary>
        private readonly Queue<PendingCheck> _pendingChecks = new Queue<PendingCheck>();
        /// <summary>
        /// Server reference list keyed by module key; a local reference whose key is missing here
        /// is treated as broken or incompatible by RemoveBrokenReferences and
        /// HasIncompatibleReferences.
        /// </summary>
        private readonly IDictionary<ObjectKey, ReferenceInfo> _references = new Dictionary<ObjectKey, ReferenceInfo>();
        /// <summary>
        /// Keys reported by the signature deserializer through RecordKeyAndCount;
        /// GetMinimalReferenceCacheUsedInSession shrinks the reference cache to just these keys.
        /// </summary>
        private readonly HashSet<ObjectKey> _projectsWithKnownSignatures = new HashSet<ObjectKey>();
        /// <summary>
        /// Null until a full initialization builds the tree in InitializeSignatures; TryMerge
        /// disposes it at commit, and Dispose disposes it again if it is still set.
        /// </summary>
        private MatchTree _mergeTree;
        /// <summary>
        /// The loaded reference whose key equals the current module's key, found by
        /// GenerateRootMatchesForReferenceMerge; ExecuteRefresh unchecks its whole subtree before
        /// merging.
        /// </summary>
        private Reference _selfReference;
        private const string _totalChecks = "TotalChecks";
        private const string _totalUnchecks = "TotalUnchecks";
        /// <summary>
        /// Source of the presenter context, loggers, server communications and commands for
        /// everything this manager does.
        /// </summary>
        private readonly ITopLevelPresenter _topLevelPresenter;
        private IReferencesService _referencesProvider;
        /// <summary>
        /// The module being edited: the local side of the tree and the target of the merge.
        /// </summary>
        private readonly ESpace _currentESpace;
        /// <summary>
        /// Callback stored by InitializeReferences and invoked once the parameterless
        /// InitializeSignatures has built the tree.
        /// </summary>
        private Action _onCommitPerformed;
        /// <summary>
        /// True only while ResolveHiddenElements is running and the feature flag is on;
        /// AnalyzeHiddenDependencies then keeps visited matches instead of removing them on the way
        /// back.
        /// </summary>
        private bool _keepVisitedMatches;
        #endregion

        internal MatchTree CurrentMatchTree { get => _mergeTree; private set => _mergeTree = value; }
        /// <summary>
        /// Captured in UTC when the manager is created, since property initializers run before
        /// either constructor body.
        /// </summary>
        public DateTime InitializationInstant { get; } = DateTime.UtcNow;
        /// <summary>
        /// Telemetry bag filled during the session: the constructor adds the module's name and key,
        /// and the other methods add timings and counters.
        /// </summary>
        public TelemetryParameters TelemetryData { get; } = new TelemetryParameters();
        internal IApplicationInformationService ApplicationInformation { get; }
        /// <summary>
        /// Holds the loaded signatures, i.e. the foreign side of the tree; it stays null when
        /// InitializeReferences stops before creating it on cancellation or a communication
        /// failure.
        /// </summary>
        public ESpace ReferencesESpace { get; private set; }
        /// <summary>
        /// Set from the presenter's login info in the constructor, null when there is no login
        /// info, and overwritten from the references provider in InitializeReferences.
        /// </summary>
        public string Hostname { get; set; }
        /// <summary>
        /// Set by InitializeReferences, which falls back to a dummy cache, so later
        /// TryGetDecorationCache calls need no null check.
        /// </summary>
        public DecorationCache DecorationCache { get; private set; }
        /// <summary>
        /// With Ask the user is prompted about dependent units, with Uncheck they are unchecked
        /// without a prompt, and with any other value the triggering units are checked again
        /// instead.
        /// </summary>
        public UncheckBehavior UncheckBehavior { get; set; }
        /// <summary>
        /// Set by any cancellation check and also by a communication failure while reading the
        /// reference list, so callers treat both the same way and stop.
        /// </summary>
        public bool WasCancelled { get; private set; }

        /// <summary>
        /// Full constructor: the short constructor records the dependencies, then
        /// InitializeReferences loads everything; skipInitialization true leaves CurrentMatchTree
        /// null because no signatures are loaded.
        /// </summary>
        public ReferencesManager(ITopLevelPresenter aggregator, ESpace localESpace, bool skipInitialization,
            CancellationToken cancellationToken = default, IApplicationInformationService applicationInformationService = null,
            IReferencesService provider = null, DecorationCache decorationCache = null) : this(aggregator, localESpace,
            applicationInformationService)
        {
            // The usage report time is discarded; only InitializeReferences callers that pass
            // their own out variable get it.
            InitializeReferences(skipInitialization, cancellationToken, out _, decorationCache, provider: provider);
        }

        /// <summary>
        /// Records the dependencies only and contacts no server; InitializeReferences must run
        /// before any method that needs _references, ReferencesESpace or the tree.
        /// </summary>
        public ReferencesManager(ITopLevelPresenter topLevelPresenter, ESpace localESpace, IApplicationInformationService applicationInformationService = null)
        {
            _topLevelPresenter = topLevelPresenter;
            _currentESpace = localESpace;
            // The explicit service wins; otherwise the presenter's application information service
            // is used.
            ApplicationInformation = applicationInformationService ?? topLevelPresenter.ApplicationInformationService;
            Hostname = topLevelPresenter.ServerCommunicationsProvider.LoginInfo?.HostInfo.HostName;

            // A null module gives null telemetry values here instead of throwing.
            TelemetryData[StringResources.LookupString(276045)] = localESpace?.DisplayName;
            TelemetryData[StringResources.LookupString(276058)] = localESpace?.Key.ToString();
        }

        /// <summary>
        /// Example: calls (name, 0, true) and then (name, 3, false) leave the check counter at 1
        /// and the uncheck counter at 3.
        /// </summary>
        internal void AddTelemetryCounts(string referenceName, int numUnchecks, bool value)
        {
            if (value)
            {
                // The check counter is incremented only when value is true; unchecks are added on
                // every call.
                TelemetryData[StringResources.LookupString(276048)] = (int)CollectionsExtensions.GetValueOrDefault<string, object>(TelemetryData, StringResources.LookupString(276048), 0) + 1;
            }

            TelemetryData[StringResources.LookupString(276070)] = (int)CollectionsExtensions.GetValueOrDefault<string, object>(TelemetryData, StringResources.LookupString(276070), 0) + numUnchecks;
        }

        /// <summary>
        /// The double milliseconds are truncated by the int cast, so 1234.9 ms is recorded as 1234.
        /// </summary>
        private static int GetElapsedMilliseconds(DateTime before)
        {
            return (int)(DateTime.UtcNow - before).TotalMilliseconds;
        }

        /// <summary>
        /// Each await point checks the token and sets WasCancelled. On cancellation or a
        /// communication failure, ReferencesESpace may stay null and no tree is built.
        /// </summary>
        internal virtual void InitializeReferences(bool skipInitialization, CancellationToken cancellationToken,
            out TimeSpan? usageReportTime, DecorationCache decorationCache, Action<int, int> reportProgress = null,
            Action onCommitPerformed = null, IReferencesService provider = null)
        {
            // An explicit provider, as used by tests or helpers, replaces the server
            // communications service for the whole session.
            _referencesProvider = provider ?? _topLevelPresenter.ServerCommunicationsProvider.ReferencesService;
            Hostname = _referencesProvider.LoginInfo.HostInfo.HostName;
            // Without a cache every decoration lookup goes to the dummy cache, so references are
            // never treated as cached.
            DecorationCache = decorationCache ?? DecorationCacheFactory.GetDummyDecorationCache();
            IList<ReferenceInfo> productionEspaces = null;
            _onCommitPerformed = onCommitPerformed;
            try
            {
                // The same span is recorded twice: as the out TimeSpan for the caller and as whole
                // milliseconds in telemetry.
                DateTime startTime = DateTime.UtcNow;
                productionEspaces = GetReferencesList(cancellationToken);
                usageReportTime = DateTime.UtcNow - startTime;
                TelemetryData[StringResources.LookupString(276083)] = GetElapsedMilliseconds(startTime);
            }
            catch (CommunicationException communicationException)
            {
                // The failure is shown to the user, and then the manager is marked as cancelled so
                // the method returns before building anything.
                Runtime.Instance.ShowPlatformServerMessage(_topLevelPresenter, communicationException.ToMessageDefinition(_referencesProvider.LoginInfo.HostInfo), _currentESpace);
                usageReportTime = null;
                WasCancelled = true;
            }

            // productionEspaces is null only after the catch; on cancellation GetReferencesList
            // returns an empty list, which the token check also stops.
            if (WasCancelled || productionEspaces == null || cancellationToken.IsCancellationRequested)
            {
                return;
            }

            // Entries without a key cannot be indexed and are dropped; Dictionary.Add throws if
            // the server list holds the same key twice.
            productionEspaces
                .Where(info => info.Key != null)
                .Apply(info => _references.Add(info.Key, info));

            // A fresh module of the same type and isolation as the current one, so signatures are
            // deserialized under the same rules.
            ReferencesESpace = ESpace.CreateForRefreshReferences(_currentESpace.ESpaceType, _currentESpace.IsInIsolated);
            // The deserializer resolves requested keys through LoadReferenceInfos, reports each
            // key and its count to RecordKeyAndCount, and forwards progress and logging.
            ReferencesESpace.InitializeSignatureDeserializer(
                keys => LoadReferenceInfos(keys, cancellationToken), RecordKeyAndCount, reportProgress,
                _topLevelPresenter?.GetLoggers()?.ReferencesManagerLogger);

            if (cancellationToken.IsCancellationRequested)
            {
                WasCancelled = true;
                return;
            }

            // May contact the server: GetReferenceInfo fetches the details when the cached entry
            // has no signature binary yet.
            ReferenceInfo serviceCenterInfo = GetReferenceInfo(Constants.ServiceCenterESpaceKey, cancellationToken);

            if (cancellationToken.IsCancellationRequested)
            {
                WasCancelled = true;
                return;
            }

            // All loaded references are cleared only when Service Center is listed and has a
            // signature binary; otherwise the existing Service Center reference is kept.
            if (_references.ContainsKey(Constants.ServiceCenterESpaceKey) && serviceCenterInfo != null && !serviceCenterInfo.SignatureBinary.IsNullOrEmpty())
            {
                // ToArray takes a snapshot first, because deleting a reference while enumerating
                // References would change the collection during the loop.
                ReferencesESpace.References.ToArray().Apply(reference => reference.Delete());
            }
            else
            {
                ReferencesESpace.References.Where(reference => reference.ReferenceKey != Constants.ServiceCenterESpaceKey).ToArray().Apply(r => r.Delete());
            }

            if (cancellationToken.IsCancellationRequested)
            {
                WasCancelled = true;
                return;
            }

            // When initialization is skipped, the session ends with the reference list and an
            // empty ReferencesESpace, which is enough for the compatibility checks.
            if (!skipInitialization)
            {
                InitializeSignatures(cancellationToken);
            }
        }

        /// <summary>
        /// Example: for keys A, B and C where B is not in _references, the result is the infos of A
        /// and C. A cancellation discards any infos already gathered and returns an empty array.
        /// </summary>
        private IEnumerable<ReferenceInfo> LoadReferenceInfos(IEnumerable<ObjectKey> keys, CancellationToken cancellationToken)
        {
            var referenceInfos = new List<ReferenceInfo>();
            foreach (ObjectKey key in keys)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    WasCancelled = true;
                    return Array.Empty<ReferenceInfo>();
                }

                ReferenceInfo referenceInfo = GetReferenceInfo(key, cancellationToken);
                if (cancellationToken.IsCancellationRequested)
                {
                    WasCancelled = true;
                    return Array.Empty<ReferenceInfo>();
                }

                if (referenceInfo != null)
                {
                    referenceInfos.Add(referenceInfo);
                }
            }

            return referenceInfos;
        }

        /// <summary>
        /// Example: calls (A, 3) and (B, 2) add A and B to the known set and raise the counter by
        /// 5; a key added twice stays once in the set but its counts add up.
        /// </summary>
        private void RecordKeyAndCount(ObjectKey key, int count)
        {
            _projectsWithKnownSignatures.Add(key);
            TelemetryData[StringResources.LookupString(275095)] = (int)CollectionsExtensions.GetValueOrDefault<string, object>(TelemetryData, StringResources.LookupString(275095), 0) + count;
        }

        /// <summary>
        /// Falls back to the key's string form when the server list has no entry, so a name is
        /// always returned.
        /// </summary>
        internal string GetReferenceName(ObjectKey referenceKey)
        {
            ReferenceInfo referenceInfo = _references.GetValueOrDefault(referenceKey);
            return referenceInfo?.Name ?? referenceKey.ToString();
        }

        /// <summary>
        /// Returns null when the key is not in the server list.
        /// </summary>
        internal ReferenceInfo FindReferenceInfo(ObjectKey referenceKey)
        {
            _references.TryGetValue(referenceKey, out ReferenceInfo referenceInfo);
            return referenceInfo;
        }

        /// <summary>
        /// Fails when the key is not in the server list or the current module has no reference with
        /// that key; SingleOrDefault throws if two local references share the key.
        /// </summary>
        internal bool TryGetDecoration(ReferenceInfo referenceInfo, out Decoration decoration)
        {
            decoration = default;
            if (!_references.ContainsKey(referenceInfo.Key))
            {
                return false;
            }

            Reference reference = _currentESpace.References.SingleOrDefault(r => r.ReferenceKey == referenceInfo.Key);
            if (reference == null)
            {
                return false;
            }

            // The lookup is made with a snapshot built from the server info, the local reference
            // and the module's database name, so a change to any of them can miss the cached
            // entry.
            return DecorationCache.TryGetDecorationCache(_currentESpace.Key, referenceInfo.Key,
                ReferenceDecorationCache.CreateFromReference(referenceInfo, reference, ApplicationInformation.GetModuleDatabaseName(referenceInfo.Key)), out decoration);
        }

        /// <summary>
        /// Builds a new tree in which only the given keys are loaded; references already in
        /// ReferencesESpace are passed only as deleted references, so they just get
        /// tenant-identifier syncing, and no removal list is used.
        /// </summary>
        public void InitializeAddReferences(CancellationToken cancellationToken, IEnumerable<ObjectKey> references)
        {
            InitializeSignatures(new Reference[0], ReferencesESpace.References.ToArray(), references.ToArray(), cancellationToken);
        }

        private void InitializeSignatures(CancellationToken cancellationToken)
        {
            // Example: local references A (decoration cached), B (not cached) and C (an extension)
            // give A as a reference to remove and B as the only key to load.
            Reference[] referencesToRemove = _currentESpace.References.Where(IsReferenceInDecorationCache).ToArray();
            // Whatever ReferencesESpace still holds after the deletions in InitializeReferences.
            Reference[] deletedReferences = ReferencesESpace.References.ToArray();
            // Extensions are never loaded here, and keys that are cached or already present in
            // ReferencesESpace are excluded.
            ObjectKey[] referencesToLoad =
                _currentESpace.References.Where(r => r.ReferenceKind != ReferenceKind.Extension)
                                          .Select(r => r.ReferenceKey)
                                          .Except(referencesToRemove.Select(r => r.ReferenceKey))
                                          .Except(deletedReferences.Select(r => r.ReferenceKey))
                                          .ToArray();
            TelemetryData[StringResources.LookupString(276110)] = referencesToRemove.Count();
            TelemetryData[StringResources.LookupString(276122)] = referencesToLoad.Count();

            InitializeSignatures(referencesToRemove, deletedReferences, referencesToLoad, cancellationToken);

            // Runs only on this path; InitializeAddReferences calls the other overload directly
            // and does not invoke the callback.
            _onCommitPerformed?.Invoke();
        }

        /// <summary>
        /// The signatures are loaded first, then the tree is built from them; the two stopwatch
        /// readings go into separate telemetry entries (load time and tree build time).
        /// </summary>
        private void InitializeSignatures(Reference[] referencesToRemove, Reference[] deletedReferences, ObjectKey[] referencesToLoad, CancellationToken cancellationToken)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            // Loading honours the token; the loaded references are the only foreign roots this
            // call adds.
            IEnumerable<Reference> references = ReferencesESpace.LoadSignatures(_topLevelPresenter, referencesToLoad, cancellationToken);
            stopwatch.Stop();

            // The load-time entry is written before the restart, so the watch then measures only
            // the tree building.
            TelemetryData[StringResources.LookupString(276118)] = references.Count();
            TelemetryData[StringResources.LookupString(276130)] = stopwatch.ElapsedMilliseconds;
            stopwatch.Restart();

            // Local tenant-identifier flags are copied onto loaded and previously present
            // multitenant entities before the tree compares them.
            AddReflectedReferences(references.Concat(deletedReferences));
            // IsDiffVisible decides which property differences the tree counts as visible.
            CurrentMatchTree = new MatchTree(IsDiffVisible);
            // The self-reference overrides must be in place before SetESpaces and before any roots
            // are added.
            GenerateRootMatchesForReferenceMerge(references);
            CurrentMatchTree.SetESpaces(_currentESpace, ReferencesESpace, null);
            // Used only to find removed references whose signature did not load.
            var loadedKeys = new HashSet<ObjectKey>(references.Select(x => x.ReferenceKey));

            // removed references whose signature was not loaded keep their local version
            var referencesWithUnprotectedShadowKeys = referencesToRemove.Where(r => !loadedKeys.Contains(r.ReferenceKey));
            // Every local reference is paired with its loaded signature, except removed references
            // whose signature could not be loaded; those keep their local version and get no root.
            MarkReferencesAsToDelete(cancellationToken, references, _currentESpace.References.Except(referencesWithUnprotectedShadowKeys));

            TelemetryData[StringResources.LookupString(276185)] = stopwatch.ElapsedMilliseconds;
            stopwatch.Stop();
        }

        /// <summary>
        /// Only acts when the module's own key is among the given references; each pair from
        /// MapReferenceToNonReferenceObjects is passed to OverrideMatch with its value first,
        /// linking reference objects to the module's own objects.
        /// </summary>
        private void GenerateRootMatchesForReferenceMerge(IEnumerable<Reference> references)
        {
            if (references.Any(IsSelfReference))
            {
                // Searches all of ReferencesESpace rather than only the new batch; SingleOrDefault
                // throws if two references carry the module's key.
                _selfReference = ReferencesESpace.References.SingleOrDefault(IsSelfReference);
                if (_selfReference != null)
                {
                    _currentESpace.MapReferenceToNonReferenceObjects(_selfReference).Apply(pair => CurrentMatchTree.OverrideMatch(pair.Value, pair.Key));
                }
            }
        }

        /// <summary>
        /// Reloads signatures for references that have a non-default cached decoration and are not
        /// loaded yet, then adds them as roots paired with their local references.
        /// </summary>
        internal IEnumerable<Reference> CollectReferencesToLoad()
        {
            // Example: local references A and B both need a refresh and A is already loaded, so
            // only B is loaded.
            IEnumerable<ObjectKey> keysToLoad = _currentESpace.References
                .Where(NeedsDecorationRefresh)
                .Select(r => r.ReferenceKey)
                .Except(ReferencesESpace.References.Select(r => r.ReferenceKey));
            // The default token means this load cannot be cancelled.
            IEnumerable<Reference> references = ReferencesESpace.LoadSignatures(_topLevelPresenter, keysToLoad, default);
            AddReflectedReferences(references);
            GenerateRootMatchesForReferenceMerge(references);
            // Only local references with a partner in this batch are paired, so roots that already
            // exist for other references are left alone.
            MarkReferencesAsToDelete(default, references,
                _currentESpace.References.Where(local => references.Any(loaded => loaded.ReferenceKey == local.ReferenceKey)));
            return references;
        }

        /// <summary>
        /// True only when the server knows the key, the cache has an entry for the current
        /// snapshot, and that entry differs from the default decoration.
        /// </summary>
        private bool NeedsDecorationRefresh(Reference reference)
        {
            return _references.TryGetValue(reference.ReferenceKey, out ReferenceInfo referenceInfo)
                && DecorationCache.TryGetDecorationCache(_currentESpace.Key, reference.ReferenceKey,
                    ReferenceDecorationCache.CreateFromReference(referenceInfo, reference, ApplicationInformation.GetModuleDatabaseName(referenceInfo.Key)), out Decoration decoration)
                && decoration != default(Decoration);
        }

        /// <summary>
        /// Builds one root per key: local references are paired with the ReferencesESpace reference
        /// that has the same key, and loaded references with no local partner become foreign-only
        /// roots. A local reference with no loaded partner gets a root with a null foreign side.
        /// </summary>
        private void MarkReferencesAsToDelete(CancellationToken cancellationToken, IEnumerable<Reference> referencesToInclude, IEnumerable<Reference> referencesToExclude)
        {
            // Example: loaded {B', C'} and local {A, B}, where B' has B's key, give the pairs (A,
            // null), (B, B') and (null, C').
            List<Pair<Reference, Reference>> listPair = new List<Pair<Reference, Reference>>();
            HashSet<Reference> includeSet = new HashSet<Reference>(referencesToInclude);

            foreach (var reference in referencesToExclude)
            {
                // Looks in the whole ReferencesESpace, so a local reference can be paired with a
                // reference loaded earlier; SingleOrDefault throws on a duplicate key.
                Reference reference2 = ReferencesESpace.References.SingleOrDefault(r => r.ReferenceKey == reference.ReferenceKey);
                listPair.Add(Pair.Create(reference, reference2));
                if (reference2 != null)
                {
                    // Removing the paired foreign reference stops it from also being added as a
                    // foreign-only root in the second loop.
                    includeSet.Remove(reference2);
                }
            }

            foreach (var reference2 in includeSet)
            {
                listPair.Add(Pair.Create((Reference)null, reference2));
            }

            // Roots are added in the order of their non-null side, whichever side exists, so the
            // tree order does not depend on the order of the input collections.
            foreach (var reference in listPair.OrderBy(p => p.First ?? p.Second))
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                CurrentMatchTree.AddRoot(reference.First, reference.Second, null, true);
            }

            // Root resolution is skipped after a cancellation, because the tree may have only some
            // of its roots.
            if (!cancellationToken.IsCancellationRequested)
            {
                ResolveRootMatches(cancellationToken);
            }
        }

        /// <summary>
        /// Only multitenant entities of loaded references are visited, and only when the local
        /// entity with the same global compound key is also multitenant, so the flag does not show
        /// up as a difference.
        /// </summary>
        private void AddReflectedReferences(IEnumerable<Reference> references)
        {
            foreach (var referenceEntity in references.SelectMany(reference => reference.ReferenceEntities.Where(entity => entity.EffectiveIsMultitenant)))
            {
                var origEntity = GlobalCompoundKey.Create(referenceEntity).TryGetObject(_currentESpace) as ReferenceEntity;
                if (origEntity == null || !origEntity.EffectiveIsMultitenant)
                {
                    continue;
                }

                referenceEntity.ShowTenantIdentifier = origEntity.ShowTenantIdentifier;
            }
        }

        /// <summary>
        /// Two full passes: every root is downgraded before any extension content is unchecked,
        /// because the second pass reads the checked state of children that the first pass may have
        /// changed.
        /// </summary>
        private void ResolveRootMatches(CancellationToken cancellationToken)
        {
            // The roots are filtered and listed once, so both passes below visit the same roots
            // even if the tree changes.
            List<Match> rootMatches = CurrentMatchTree.Roots.Where(ShouldApplyRoot).ToList();

            Action resolveRoots = () =>
            {
                foreach (Match root in rootMatches)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }

                    // true marks the entry call as a root, which lets an unused root be unchecked
                    // at the end.
                    DowngradeUnusedMatches(root, true);
                }

                foreach (Match root in rootMatches)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    UncheckRedundantExtensionContent(root);
                }
            };

            // Inside a running command the work runs directly; otherwise it is wrapped in a
            // read-only command so changes to the check state go through the command
            // infrastructure.
            if (Command.IsInsideCommand(_topLevelPresenter))
            {
                resolveRoots();
                return;
            }

            // The two false arguments are passed to ExecuteReadOnly as they stand; the command
            // description is a lookup string.
            Command.ExecuteReadOnly(_topLevelPresenter.GetPresenterContext(), StringResources.LookupString(276209), resolveRoots, false, false);
        }

        /// <summary>
        /// Roots without children and without load errors have nothing to decide, and the root of
        /// the current module is always skipped.
        /// </summary>
        private bool ShouldApplyRoot(Match match)
        {
            try
            {
                // A root with load errors is always applied, even without children.
                if (!ReferenceUtils.IsReferenceWithLoadErrors(match) && match.Children.IsEmpty())
                {
                    return false;
                }

                // The cast assumes the root object is a Reference; a null along the way throws
                // NullReferenceException, which the catch below turns into a detailed error.
                return ((Reference)ReferenceUtils.GetObject(match)).ReferenceKey != _currentESpace.Key;
            }
            catch (NullReferenceException exception)
            {
                // Every value of the diagnostic message is read with null-conditional access, and
                // the original exception is kept as the inner exception.
                string matchState = match == null ? StringResources.LookupString(275131) : StringResources.LookupString(275116);
                string foreignName = match?.ForeignObject?.DisplayName ?? StringResources.LookupString(275131);
                string localName = match?.LocalObject?.DisplayName ?? StringResources.LookupString(275131);
                bool hasLoadErrors = ReferenceUtils.IsReferenceWithLoadErrors(match);
                string objectState = ReferenceUtils.GetObject(match) == null ? StringResources.LookupString(275131) : StringResources.LookupString(275116);
                string rootNames = string.Join(StringResources.LookupString(275134), CurrentMatchTree.Roots.Select(GetMatchDisplayName));
                throw new InvalidOperationException(
                    $"{StringResources.LookupString(275132)}{matchState}{StringResources.LookupString(275153)}{localName}{StringResources.LookupString(275170)}{foreignName}{StringResources.LookupString(275185)}{StringResources.LookupString(275191)}{rootNames}{StringResources.LookupString(273676)}{hasLoadErrors}{StringResources.LookupString(273694)}{objectState}",
                    exception);
            }
        }

        /// <summary>
        /// Roots without any object fall back to a fixed lookup string.
        /// </summary>
        private static string GetMatchDisplayName(Match match)
        {
            return match.AnyObject?.DisplayName ?? StringResources.LookupString(275371);
        }

        /// <summary>
        /// Returns whether the match counts as used. Actions, structures, screens and processes
        /// always count as used and are never unchecked. Hidden top-level elements and sentinels
        /// are unchecked. A root is unchecked only if none of its children is used.
        /// </summary>
        private bool DowngradeUnusedMatches(Match match, bool isRoot)
        {
            // Unchecked matches count as unused and are not touched, so a root that has only
            // unchecked children is unchecked by the last step.
            if (!ReferenceUtils.IsChecked(match))
            {
                return false;
            }

            // Starts as used; only the hidden, sentinel or empty-root cases below turn it to
            // false.
            bool isUsed = true;
            if (match.LocalObject is AbstractReferenceAction)
            {
                return isUsed;
            }

            if (match.LocalObject is ReferenceStructure || match.LocalObject is ReferenceWebScreen || match.LocalObject is ReferenceProcess)
            {
                return isUsed;
            }

            // A hidden element is unchecked, but its children are still visited unless its kind
            // returns below.
            if (match.LocalObject is ITopLevelReferenceElement element && element.Hidden)
            {
                SetCheckedState(match, false, false, true);
                isUsed = false;
            }

            // The sentinel child of a reference is unchecked and the reference itself counts as
            // unused; SingleOrDefault throws if there are two sentinels.
            if (match.LocalObject is Reference)
            {
                Match sentinel = match.Children.SingleOrDefault(child => ReferenceUtils.GetObject(child) is ReferenceSentinel);
                if (sentinel != null)
                {
                    SetCheckedState(sentinel, false, false, true);
                    isUsed = false;
                }
            }

            // These kinds return before their children are visited, so their subtrees are never
            // downgraded.
            if (match.LocalObject is ReferenceEntity
                || match.LocalObject is IReferenceWebBlock
                || match.LocalObject is ServiceStudio.Model.NewRuntime.ReferenceFlowExceptionHandlingFlow
                || match.LocalObject is AbstractTheme
                || match.LocalObject is ServiceStudio.Model.NewRuntime.AbstractTheme)
            {
                return isUsed;
            }

            // The children's results matter only for roots; a non-root match returns its own
            // isUsed whatever its children reported.
            bool anyChildUsed = false;
            foreach (Match child in match.Children)
            {
                anyChildUsed |= DowngradeUnusedMatches(child, false);
            }

            // Example: a root with children [hidden H, action X] stays checked because X counts as
            // used, while a root with only [hidden H] is unchecked.
            if (isRoot && !anyChildUsed)
            {
                SetCheckedState(match, false, false, true);
                isUsed = false;
            }

            return isUsed;
        }

        /// <summary>
        /// For a provider reference, the extension-content child is unchecked when any other child
        /// is checked, so it stays checked only when it is the only checked child.
        /// </summary>
        private void UncheckRedundantExtensionContent(Match match)
        {
            // A reference that exists only locally has no foreign provider content to compare.
            if (match.MatchType == MatchType.InLocalESpaceOnly)
            {
                return;
            }

            var reference = match.ForeignObject as Reference;
            if (reference == null || reference.ReferenceKind != ReferenceKind.Provider)
            {
                return;
            }

            // SingleOrDefault throws if a provider reference has more than one extension-content
            // child.
            Match extensionContent = match.Children.SingleOrDefault(child => ReferenceUtils.GetObject(child) is ReferenceExtensionContent);
            if (extensionContent == null || !ReferenceUtils.IsChecked(extensionContent))
            {
                return;
            }

            // Example: children [extension content, entity E] both checked leaves only E checked,
            // while extension content alone stays checked.
            if (match.Children.Any(child => ReferenceUtils.IsChecked(child) && !child.Equals(extensionContent)))
            {
                SetCheckedState(extensionContent, false, false, false);
            }
        }

        /// <summary>
        /// Each call starts its own SetCheckedState propagation and then repeats it for every
        /// child, so the whole subtree ends unchecked whatever an intermediate propagation did.
        /// </summary>
        private void UncheckRecursively(Match match)
        {
            SetCheckedState(match, false, false, false);
            foreach (Match child in match.Children)
            {
                UncheckRecursively(child);
            }
        }

        /// <summary>
        /// The matches are checked with the allowed check skipped; the returned list is extended
        /// later by ResolvePendingDependencies and deleted locally before the merge.
        /// </summary>
        private IList<Match> ResolveHiddenElements()
        {
            // The flag is read by AnalyzeHiddenDependencies while the hidden elements are checked,
            // and is always reset in the finally block so later checks go back to per-path
            // visiting.
            _keepVisitedMatches = FeaturesProvider.Values.CheckDowngradeToHiddenWithoutRedundantChecks;
            try
            {
                List<Match> resolvedElements = new List<Match>();
                // ToArray is needed because SetCheckedState can add to _referencedHiddenElements
                // while the loop runs; matches added then are not handled in this pass.
                foreach (Match match in _referencedHiddenElements.Where(m => !ReferenceUtils.IsChecked(m)).ToArray())
                {
                    SetCheckedState(match, true, false, true);
                    resolvedElements.Add(match);
                }

                return resolvedElements;
            }
            finally
            {
                _keepVisitedMatches = false;
            }
        }

        /// <summary>
        /// Repeats until a full pass checks nothing new: checking one element can add more fixup
        /// pairs, so a single pass could miss dependencies that appear along the way.
        /// </summary>
        private void ResolvePendingDependencies(IList<Match> resolvedHiddenElements)
        {
            // Example: the pair (A, B) checks B in pass one, checking B adds (B, C), pass two
            // checks C, and pass three finds nothing and ends the loop.
            bool needDequeue = true;
            while (needDequeue)
            {
                needDequeue = false;
                // The list is copied and cleared before the loop because SetCheckedState below can
                // add new pairs; those are picked up on the next pass.
                var pairsToFix = _pendingDestinationFixups.ToArray();
                _pendingDestinationFixups.Clear();
                foreach (var pair in pairsToFix)
                {
                    var firstElement = pair.First;
                    var secondElement = pair.Second;
                    // A pair (owner, dependency) is only acted on once the owner has ended up
                    // checked; if the owner stayed unchecked the dependency is left alone and the
                    // pair is dropped.
                    if (ReferenceUtils.IsChecked(firstElement) && !ReferenceUtils.IsChecked(secondElement))
                    {
                        SetCheckedState(secondElement, true, false, true);
                        // Added to the same list as the hidden elements, so DeleteHiddenElements
                        // also removes their local copies before the merge.
                        resolvedHiddenElements.Add(secondElement);
                        needDequeue = true;
                    }
                }
            }
        }

        /// <summary>
        /// Only loaded local objects that are top-level reference elements are deleted, and rebinds
        /// are held until every deletion is done.
        /// </summary>
        private void DeleteHiddenElements(IList<Match> matches)
        {
            _currentESpace.ExecuteWithDelayedRebinds(() =>
                matches.Select(match => match.LocalObject)
                    .Where(obj => obj != null && obj.IsLoaded)
                    .OfType<ITopLevelReferenceElement>()
                    .Apply(element => element.TryDelete(false)));
        }

        /// <summary>
        /// A copied top-level element takes the foreign name when the writable local name differs;
        /// recursion goes on only through objects that are top-level element parents.
        /// </summary>
        private void SyncElementName(Match match)
        {
            AbstractObject obj = ReferenceUtils.GetObject(match);
            if (obj is ITopLevelReferenceElement && match.MergeAction == MergeAction.CopyForeign)
            {
                if (match.LocalObject is IObjectWithWritableName writableName && writableName.AsAbstractObject.Name != match.ForeignObject.Name)
                {
                    writableName.SetName(match.ForeignObject.Name);
                }
            }

            if (obj is ITopLevelReferenceElementParent)
            {
                match.Children.Apply(SyncElementName);
            }
        }

        /// <summary>
        /// Each top-level call starts a new visited set; SetCheckedStateRec shares that set only
        /// within this one propagation.
        /// </summary>
        private void SetCheckedState(Match match, bool isChecked, bool isHidden, bool skipAllowedCheck)
        {
            // Visited tracking is per propagation, so two separate SetCheckedState calls can both
            // visit the same match.
            HashSet<Match> visitedMatches = new HashSet<Match>();
            SetCheckedStateRec(match, isChecked, isHidden, skipAllowedCheck, null, visitedMatches);
        }

        private void SetCheckedStateRec(Match match, bool isChecked, bool isHidden, bool skipAllowedCheck, Match origin, HashSet<Match> visitedMatches)
        {
            // Guards against cycles along the current recursion path only; the entry is removed in
            // the finally block, so a match reached again through a different branch is processed
            // again.
            if (visitedMatches.Contains(match))
            {
                return;
            }
            visitedMatches.Add(match);
            try
            {
                // Unavailable matches: an incompatible one is forced to unchecked when a hidden
                // check is requested, and left untouched when it exists only on the foreign side.
                // A compatible unavailable match ignores hidden requests.
                if (ReferenceUtils.IsUnavailable(match))
                {
                    if (ReferenceUtils.IsUnavailableAndIncompatible(match))
                    {
                        if (isHidden)
                        {
                            isChecked = false;
                            isHidden = false;
                        }
                        else if (match.MatchType == MatchType.InForeignESpaceOnly)
                        {
                            return;
                        }
                    }
                    else if (isHidden)
                    {
                        return;
                    }
                }

                // Unless skipAllowedCheck is set, a match that is not allowed for this application
                // is forced to unchecked and non-hidden.
                if (!skipAllowedCheck && !ReferenceUtils.IsAllowed(match, ApplicationInformation))
                {
                    isChecked = false;
                    isHidden = false;
                }

                // An object kind that is not allowed in the local module's runtime is never
                // checked, and no flag overrides this.
                if (!match.AnyObject.AbstractObjectKind.IsAllowedInRuntimeKind(match.Tree.LocalESpace))
                {
                    isChecked = false;
                }

                var element = match.LocalObject as ITopLevelReferenceElement;
                // Checking an element marked Hidden turns the request into a hidden check, unless
                // the element exists only locally; SetMergeAction then keeps it in the module as a
                // hidden element.
                if (!isHidden && isChecked && element != null && element.Hidden)
                {
                    isHidden = match.MatchType != MatchType.InLocalESpaceOnly;
                }
                else if (!isChecked && element != null && element.HiddenWhenIndirectlyReferenced)
                {
                    // Unchecked elements that are hidden when indirectly referenced are recorded
                    // here; at commit, ResolveHiddenElements checks again any of them that are
                    // still unchecked.
                    _referencedHiddenElements.Add(match);
                }

                // The merge action is set after all the adjustments above, so it reflects the
                // final checked and hidden values.
                SetMergeAction(match, isChecked, isHidden);

                if (isChecked)
                {
                    if (match.ForeignObject is IWebBlockInstanceWidget webBlockInstance
                        && webBlockInstance.AsAbstractObject.FindParent<IPlaceholderWidget>() != null
                        && webBlockInstance.SourceWebBlock != null)
                    {
                        // Checking a block instance placed inside a placeholder also checks its
                        // source block, with this match as the origin.
                        SetCheckedStateRec(webBlockInstance.SourceWebBlock.AsAbstractObject.Match, isChecked, isHidden, skipAllowedCheck, match, visitedMatches);
                    }
                }

                // children
                if (match.Children != null)
                {
                    // When the change came up from a descendant, only the non-top-level children
                    // follow it, so the parent being checked does not check its sibling top-level
                    // elements.
                    if (origin != null && origin.IsDescendantOf(match))
                    {
                        match.Children.Where(child => !(child.ForeignObject is ITopLevelReferenceElement)).Apply(child => SetCheckedStateRec(child, isChecked, isHidden, skipAllowedCheck, match, visitedMatches));
                    }
                    else if (isHidden)
                    {
                        // During a hidden check, top-level children that are already checked,
                        // equal and allowed are skipped, so the hidden pass does not change
                        // elements the user chose.
                        match.Children.Where(IsChildTouchable).Apply(child => SetCheckedStateRec(child, isChecked, isHidden, skipAllowedCheck, match, visitedMatches));
                    }
                    else
                    {
                        match.Children.Apply(child => SetCheckedStateRec(child, isChecked, isHidden, skipAllowedCheck, match, visitedMatches));
                    }
                }

                // properties
                if (match.Properties != null)
                {
                    match.Properties.Apply(pair => SetPropertyCheckedState(pair, isChecked, isHidden, skipAllowedCheck, match, visitedMatches));
                }

                // parent reference unit
                if (match.IsSurvivor && match.Parent != null && !match.Parent.IsSurvivor)
                {
                    // Example: when a child becomes a survivor under a parent that is not, the
                    // parent is checked as well, with the child as origin, so only the parent's
                    // non-top-level children follow.
                    SetCheckedStateRec(match.Parent, true, false, skipAllowedCheck, match, visitedMatches);
                }
                else if (!match.IsSurvivor && match.Parent != null && match.Parent.IsSurvivor && ReferenceUtils.IsContainerReferenceUnit(match))
                {
                    // When the last surviving child of a container unit is removed, the parent
                    // unit is unchecked as well.
                    if (match.Parent.Children.All(child => !child.IsSurvivor))
                    {
                        SetCheckedStateRec(match.Parent, false, false, skipAllowedCheck, match, visitedMatches);
                    }
                }

                // Every visited match refreshes its view, not only the one the request started
                // from.
                ReferenceUtils.ForceViewRefresh(match);
            }
            finally
            {
                // Removing the match here lets sibling branches revisit it; only re-entry while it
                // is still on the active path is blocked.
                visitedMatches.Remove(match);
            }
        }

        /// <summary>
        /// Returns true for anything that is not a top-level element. An unchecked top-level child
        /// is touched only if it is unavailable and incompatible. A checked one is touched if it
        /// has differences or conflicts, or if it is not allowed.
        /// </summary>
        private bool IsChildTouchable(Match child)
        {
            // Example: an unchecked top-level child that is unavailable and incompatible is
            // touched; a checked, equal, allowed and compatible one is not.
            if (!(ReferenceUtils.GetObject(child) is ITopLevelReferenceElement))
            {
                return true;
            }

            if (!ReferenceUtils.IsChecked(child))
            {
                return ReferenceUtils.IsUnavailableAndIncompatible(child);
            }

            if (child.VisibleDifference != DifferenceType.None || child.HasConflicts)
            {
                return true;
            }

            if (ReferenceUtils.IsAllowed(child, ApplicationInformation))
            {
                return ReferenceUtils.IsUnavailableAndIncompatible(child);
            }

            return true;
        }

        /// <summary>
        /// Pairs created by a property are never changed here.
        /// </summary>
        private void SetPropertyCheckedState(PropertyPair pair, bool isChecked, bool isHidden, bool skipAllowedCheck, Match owner, HashSet<Match> visitedMatches)
        {
            if (pair.IsCreatedByProperty)
            {
                return;
            }

            // A non-hidden request that matches the current state is skipped, which avoids
            // analysing the same dependencies again.
            if (!isHidden && ReferenceUtils.IsChecked(pair) == isChecked)
            {
                return;
            }

            // The merge action is set first, so the dependency analysis below reads the new state.
            SetMergeAction(pair, isChecked, isHidden);

            // Dependencies are followed only when the pair counts as checked after the merge
            // action is set.
            if (ReferenceUtils.IsChecked(pair))
            {
                AnalyzeDependencies(pair, skipAllowedCheck, owner, visitedMatches);
            }
        }

        /// <summary>
        /// Walks properties and children and analyses their dependencies without changing the merge
        /// action of the match itself, and uses the same visited set as the propagation that called
        /// it.
        /// </summary>
        private void AnalyzeHiddenDependencies(Match match, bool skipAllowedCheck, Match origin, HashSet<Match> visitedMatches)
        {
            if (visitedMatches.Contains(match))
            {
                return;
            }
            visitedMatches.Add(match);
            try
            {
                if (match.Properties != null)
                {
                    match.Properties.Apply(pair => AnalyzeDependencies(pair, skipAllowedCheck, match, visitedMatches));
                }

                if (match.Children != null)
                {
                    match.Children.Apply(child => AnalyzeHiddenDependencies(child, skipAllowedCheck, match, visitedMatches));
                }
            }
            finally
            {
                // When _keepVisitedMatches is set, visited matches stay in the set for the whole
                // traversal, so each hidden dependency is analysed at most once per call instead
                // of once per path.
                if (!_keepVisitedMatches)
                {
                    visitedMatches.Remove(match);
                }
            }
        }

        /// <summary>
        /// With skipAllowedCheck set, non-basic types of input parameters of blocks or custom
        /// events are not followed as dependencies.
        /// </summary>
        private IEnumerable<Match> GetDependencies(PropertyPair pair, bool skipAllowedCheck)
        {
            // The exclusion applies only to input parameters whose parent is a block or a custom
            // event and whose foreign type is not basic.
            if (skipAllowedCheck)
            {
                AbstractObject foreignObject = pair.Match.ForeignObject;
                AbstractObject parent = foreignObject?.GetParent();
                if (foreignObject is IInputParameter
                    && (parent is IWebBlock || parent is ICustomEvent)
                    && pair.ForeignValue is AbstractType type
                    && !type.AbstractTypeKind.IsBasicType)
                {
                    return Enumerable.Empty<Match>();
                }
            }

            return pair.GetDependencies();
        }

        private void AnalyzeDependencies(PropertyPair pair, bool skipAllowedCheck, Match owner, HashSet<Match> visitedMatches)
        {
            // Each dependency is handled by the first rule that applies, and the rule ends with
            // continue unless it is the final parent-unit check.
            foreach (Match referredMatch in GetDependencies(pair, skipAllowedCheck))
            {
                var topLevelElement = referredMatch.ForeignObject as ITopLevelReferenceElement;
                // An identifier type that belongs to a different entity is deferred: the entity is
                // checked at commit only if the owner is still checked then.
                if (referredMatch.ForeignObject is EntityIdentifierType)
                {
                    // Example: an attribute typed with another entity's identifier queues (owner,
                    // that entity); an identifier of its own entity falls through to the checks
                    // below.
                    if (referredMatch.Parent.ForeignObject != pair.Match.ForeignObject.FindParent<ReferenceEntity>())
                    {
                        _pendingDestinationFixups.Add(new Pair<Match, Match>(owner, referredMatch.Parent));
                        continue;
                    }
                }

                // Elements that are hidden when indirectly referenced are not checked now. They
                // are queued as fixups, and their own dependencies are analysed in advance with
                // skipAllowedCheck set.
                if (topLevelElement != null && topLevelElement.HiddenWhenIndirectlyReferenced
                    && !(owner.ForeignObject is IUserVisibleReferenceElement) && !(owner.ForeignObject is AnonymousStructureAttribute))
                {
                    _pendingDestinationFixups.Add(new Pair<Match, Match>(owner, referredMatch));
                    AnalyzeHiddenDependencies(referredMatch, true, owner, visitedMatches);
                    continue;
                }

                // A placeholder referenced from a placeholder argument defers its whole parent
                // reference unit; the same rule follows for the other widget model.
                if (referredMatch.ForeignObject is ServiceStudio.Model.WebWidgets.ReferencePlaceholder && owner.ForeignObject is ServiceStudio.Model.WebWidgets.ReferencePlaceholderArgument)
                {
                    Match parentReferenceUnit = ReferenceUtils.GetParentOrSelfReferenceUnit(referredMatch, ApplicationInformation);
                    _pendingDestinationFixups.Add(new Pair<Match, Match>(owner, parentReferenceUnit));
                    continue;
                }

                if (referredMatch.ForeignObject is ServiceStudio.Model.NRWebWidgets.ReferencePlaceholder && owner.ForeignObject is ServiceStudio.Model.NRWebWidgets.ReferencePlaceholderArgument)
                {
                    Match parentReferenceUnit = ReferenceUtils.GetParentOrSelfReferenceUnit(referredMatch, ApplicationInformation);
                    _pendingDestinationFixups.Add(new Pair<Match, Match>(owner, parentReferenceUnit));
                    continue;
                }

                var referredObject = ReferenceUtils.GetObject(referredMatch);
                // Objects in or inside an anonymous structure are checked directly instead of
                // through their parent reference unit.
                if (referredObject.IsOrIsInside<AnonymousStructure>())
                {
                    // don't mess with anonymous structures & related
                    SetCheckedStateRec(referredMatch, true, false, skipAllowedCheck, owner, visitedMatches);
                    continue;
                }

                // System objects, system structures and objects that already have a local
                // alternative need no reference to be added.
                if (referredObject.AbstractObjectKind.IsSystemObject ||
                    referredObject.FromSystemStructure ||
                    referredMatch.Tree.LocalHasAlternateForeign(referredObject))
                {
                    continue;
                }

                // A dependency that is not deferred checks its whole parent reference unit, unless
                // that unit is already checked.
                Match referredParentMatch = ReferenceUtils.GetParentOrSelfReferenceUnit(referredMatch, ApplicationInformation);
                if (!ReferenceUtils.IsChecked(referredParentMatch))
                {
                    SetCheckedStateRec(referredParentMatch, true, false, skipAllowedCheck, owner, visitedMatches);
                }
            }
        }

        /// <summary>
        /// A hidden request on an equal match that needs no merge action leaves it unchanged.
        /// Otherwise hidden maps Remove, CopyForeign or ModifyLocal by match type. Unchecked gives
        /// Leave or Remove, and checked gives CopyForeign or Leave.
        /// </summary>
        private static void SetMergeAction(MergeElement mergeElement, bool isChecked, bool isHidden)
        {
            // Example: a hidden request on an Exists match with a visible difference gives
            // ModifyLocal, while an unchecked InForeignESpaceOnly match gives Leave.
            if (isHidden)
            {
                if (mergeElement is Match match && match.VisibleDifference == DifferenceType.None && !match.MergeAction.NeedMergeAction())
                {
                    return;
                }

                switch (mergeElement.GetMatch().MatchType)
                {
                    case MatchType.InLocalESpaceOnly: mergeElement.MergeAction = MergeAction.Delete; return;
                    case MatchType.InForeignESpaceOnly: mergeElement.MergeAction = MergeAction.CopyForeign; return;
                    case MatchType.Exists: mergeElement.MergeAction = MergeAction.ModifyLocal; return;
                }

                // Any other match type cannot be mapped for a hidden request and throws.
                throw new InvalidOperationException(StringResources.LookupString(274761) + mergeElement.GetMatch().MatchType.ToString());
            }

            if (!isChecked)
            {
                mergeElement.MergeAction = mergeElement.GetMatch().MatchType == MatchType.InForeignESpaceOnly ? MergeAction.Leave : MergeAction.Delete;
            }
            else
            {
                mergeElement.MergeAction = mergeElement.GetMatch().MatchType == MatchType.InForeignESpaceOnly ? MergeAction.CopyForeign : MergeAction.Leave;
            }
        }

        /// <summary>
        /// All matches are queued before one drain, so dependent-unit prompts see the other pending
        /// unchecks; this overload does not update the check and uncheck counters.
        /// </summary>
        public void SetIsChecked(IEnumerable<Match> matches, bool value)
        {
            if (Runtime.Instance.Recorder.IsActive)
            {
                foreach (var match in matches)
                {
                    GetMatchPath(match, out var rootName, out var path);
                    Runtime.Instance.Recorder.RegisterReferenceCheck(rootName, path, value);
                }
            }

            matches.Apply(match => _pendingChecks.Enqueue(new PendingCheck
            {
                TargetMatch = match,
                CheckedValue = value,
                IsRefresh = false,
                IsForced = false,
            }));

            ProcessPendingChecks();
        }

        public void SetIsChecked(Match match, bool value)
        {
            if (Runtime.Instance.Recorder.IsActive)
            {
                GetMatchPath(match, out var rootName, out var path);
                Runtime.Instance.Recorder.RegisterReferenceCheck(rootName, path, value);
            }

            if (value)
            {
                // Counts each user check or uncheck separately for the session telemetry.
                TelemetryData[StringResources.LookupString(274786)] = (int)CollectionsExtensions.GetValueOrDefault<string, object>(TelemetryData, StringResources.LookupString(274786), 0) + 1;
            }
            else
            {
                TelemetryData[StringResources.LookupString(274814)] = (int)CollectionsExtensions.GetValueOrDefault<string, object>(TelemetryData, StringResources.LookupString(274814), 0) + 1;
            }

            // Flags the session when the checked element belongs to a module that holds runtime
            // definitions.
            if (match.AnyObject is ITopLevelReferenceElement element
                && Constants.IsEspaceContainingRuntimeDefinitions(element.AsAbstractObject.FindParent<Reference>().ReferenceKey))
            {
                TelemetryData[StringResources.LookupString(274824)] = true;
            }

            _pendingChecks.Enqueue(new PendingCheck
            {
                TargetMatch = match,
                CheckedValue = value,
                IsRefresh = false,
                IsForced = false,
            });

            ProcessPendingChecks();
        }

        /// <summary>
        /// The request checks the match when a foreign object exists and unchecks it otherwise, and
        /// it goes through ProcessPendingChecks as a hidden request.
        /// </summary>
        public void Refresh(Match match)
        {
            if (Runtime.Instance.Recorder.IsActive)
            {
                GetMatchPath(match, out var rootName, out var path);
                Runtime.Instance.Recorder.RegisterReferenceRefresh(rootName, path);
            }

            _pendingChecks.Enqueue(new PendingCheck
            {
                TargetMatch = match,
                CheckedValue = match.ForeignObject != null,
                IsRefresh = true,
                IsForced = false,
            });

            ProcessPendingChecks();
        }

        /// <summary>
        /// The queue can grow while it is being processed, because callers can enqueue more checks.
        /// Each check is applied, and then for non-hidable reference units the dependent units are
        /// offered for unchecking.
        /// </summary>
        public void ProcessPendingChecks()
        {
            // A check queued while this loop runs is handled in the same call.
            while (!_pendingChecks.IsEmpty())
            {
                var pendingCheck = _pendingChecks.Dequeue();

                var match = pendingCheck.TargetMatch;
                var value = pendingCheck.CheckedValue;
                var refresh = pendingCheck.IsRefresh;
                var forced = pendingCheck.IsForced;

                // IsRefresh is passed as the hidden flag and IsForced as skipAllowedCheck.
                SetCheckedState(match, value, refresh, forced);

                // Only reference units that cannot be hidden trigger the search for dependent
                // units.
                if (ReferenceUtils.IsReferenceUnit(match, ApplicationInformation) && !ReferenceUtils.IsHidableReferenceUnit(match))
                {
                    // A refresh forces Uncheck for this step only; the user's behaviour is
                    // restored afterwards so no prompt is shown during the refresh.
                    UncheckBehavior previousBehavior = UncheckBehavior;

                    if (refresh)
                    {
                        UncheckBehavior = UncheckBehavior.Uncheck;
                    }

                    // The match itself is included, so its own dependents are considered too.
                    IEnumerable<Match> referenceUnits = ReferenceUtils.GetChildReferenceUnits(match, ApplicationInformation).Concat(new[] { match });

                    if (refresh)
                    {
                        // On a refresh only units being deleted and not recorded as hidden count;
                        // otherwise any unit that is no longer a survivor counts.
                        referenceUnits = referenceUnits.Where(IsRemovedAndNotHidden);
                    }
                    else
                    {
                        referenceUnits = referenceUnits.Where(unit => !unit.IsSurvivor);
                    }

                    if (!referenceUnits.IsEmpty())
                    {
                        UncheckDependentReferenceUnits(referenceUnits);
                    }

                    if (refresh)
                    {
                        UncheckBehavior = previousBehavior;
                    }
                }

                ReferenceUtils.ForceViewRefresh(match);
            }
        }

        /// <summary>
        /// True for a match marked for deletion that is not one of the hidden elements to check
        /// again at commit.
        /// </summary>
        private bool IsRemovedAndNotHidden(Match match)
        {
            return match.MergeAction == MergeAction.Delete && !_referencedHiddenElements.Contains(match);
        }

        /// <summary>
        /// Collects all units that depend, directly or transitively, on the given ones, breadth
        /// first. Entities are excluded, and the set stops a unit from being added twice.
        /// </summary>
        private void UncheckDependentReferenceUnits(IEnumerable<Match> referenceUnits)
        {
            // Example: if B depends on A and C depends on B, starting from A collects {B, C}; a
            // starting unit that depends on another starting unit is collected as well.
            HashSet<Match> dependentUnits = new HashSet<Match>();
            Queue<Match> unitQueue = new Queue<Match>();
            referenceUnits.Apply(unit => unitQueue.Enqueue(unit));
            while (!unitQueue.IsEmpty())
            {
                foreach (Match dependentUnit in ReferenceUtils.GetDependentReferenceUnits(unitQueue.Dequeue(), ApplicationInformation)
                    .Where(unit => !(ReferenceUtils.GetObject(unit) is ReferenceEntity)))
                {
                    if (dependentUnits.Add(dependentUnit))
                    {
                        unitQueue.Enqueue(dependentUnit);
                    }
                }
            }

            // Units that already have a pending uncheck are left out, so the user is not asked
            // about them twice.
            IEnumerable<Match> unitsToUncheck = dependentUnits.Except(_pendingChecks.Where(check => !check.CheckedValue).Select(check => check.TargetMatch));

            // Nothing to ask or uncheck, so UncheckBehavior plays no part.
            if (unitsToUncheck.IsEmpty())
            {
                return;
            }

            bool uncheck;
            if (UncheckBehavior == UncheckBehavior.Ask)
            {
                // Units are sorted with the reference comparer and each is formatted as its kind
                // and foreign name before joining.
                string message = unitsToUncheck
                    .OrderBy(unit => unit, MatchComparer.ForAddRemoveReferences)
                    .Select(FormatMissingDependency)
                    .StrCat(StringResources.LookupString(274817));

                MessageDefinition messageDefinition = MessageDefinition.GetMessage(PresenterMessageId.ARR_MissingDependencies, message);
                uncheck = Runtime.Instance.ShowMessage(_topLevelPresenter, messageDefinition) == ShowMessageResult.Yes;

                // The user's answer and the full message are logged as one operation.
                _topLevelPresenter.GetGeneralLogger().LogOperation(StringResources.LookupString(274823), uncheck.ToString() + StringResources.LookupString(274862) + message);
            }
            else
            {
                uncheck = UncheckBehavior == UncheckBehavior.Uncheck;
            }

            if (uncheck)
            {
                unitsToUncheck.Apply(unit => SetCheckedState(unit, false, false, false));
                return;
            }

            // If the user declines, the triggering units are checked again, which reverts the
            // uncheck that caused the prompt.
            referenceUnits.Apply(unit => SetCheckedState(unit, true, false, false));
        }

        /// <summary>
        /// The kind's display name is read from the object and the name from the foreign object.
        /// </summary>
        private static string FormatMissingDependency(Match match)
        {
            return StringUtils.F(StringResources.LookupString(275372),
                ReferenceUtils.GetObject(match).AbstractObjectKind.GetDisplayName(ReferenceUtils.GetObject(match)),
                match.ForeignObject.DisplayName);
        }

        /// <summary>
        /// Refreshes the children before the match itself. The result is true only if this match
        /// was outdated or incompatible; the children's results are ignored.
        /// </summary>
        private bool RefreshIfOutdated(Match match, IAggregatorPresenter aggregator)
        {
            // Foreign-only matches have nothing local to refresh.
            if (match.MatchType == MatchType.InForeignESpaceOnly)
            {
                return false;
            }

            // Only matches decorated as incompatible or outdated are refreshed, and only then are
            // their children examined.
            if (!ReferenceUtils.Decorate((ITopLevelPresenter)aggregator, match, ApplicationInformation).IsOneOf(Decoration.IncompatibleReference, Decoration.Outdated))
            {
                return false;
            }

            // Children are queued for refresh before the parent, so their checks are applied
            // first; a child that needs refresh under an up-to-date parent is never reached.
            foreach (Match child in match.Children)
            {
                RefreshIfOutdated(child, aggregator);
            }

            Refresh(match);
            return true;
        }

        /// <summary>
        /// Runs in one command with a fully initialized manager, refreshes every outdated root the
        /// filter does not skip, and commits only when at least one root was refreshed; returns
        /// that outcome.
        /// </summary>
        public static bool RefreshAllReferences(IAggregatorPresenter aggregator, ESpace espace, IReferencesService referencesProvider = null,
            IApplicationInformationService applicationInformationService = null, Func<Reference, bool> skipProducer = null, CancellationToken cancellationToken = default)
        {
            bool checkResult = false;
            if (skipProducer == null)
            {
                // A null filter is replaced by one that skips nothing.
                skipProducer = reference => false;
            }

            Command.Execute(((IPresenter)aggregator).GetPresenterContext(), StringResources.LookupString(274860), () =>
            {
                using (ReferencesManager manager = new ReferencesManager((ITopLevelPresenter)aggregator, espace, false, cancellationToken, applicationInformationService, referencesProvider))
                {
                    if (manager.WasCancelled || cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    // Dependents are unchecked without prompting, because this refresh runs
                    // without the user.
                    manager.UncheckBehavior = UncheckBehavior.Uncheck;
                    // The cast assumes every root's object is a Reference.
                    foreach (var match in manager.CurrentMatchTree.Roots.Where(root => !skipProducer((Reference)root.AnyObject)))
                    {
                        checkResult |= manager.RefreshIfOutdated(match, aggregator);
                    }

                    if (checkResult)
                    {
                        manager.CommitRefreshReferences(StringResources.LookupString(273705));
                    }
                }
            });

            return checkResult;
        }

        /// <summary>
        /// Same flow as RefreshAllReferences, but the roots are chosen by local reference name, and
        /// roots without a local object are skipped.
        /// </summary>
        public static bool RefreshSpecificReferences(IAggregatorPresenter aggregator, ESpace espace, HashSet<string> referencesToRefresh)
        {
            bool checkResult = false;
            Command.Execute(((IPresenter)aggregator).GetPresenterContext(), StringResources.LookupString(274869), () =>
            {
                using (ReferencesManager manager = new ReferencesManager((ITopLevelPresenter)aggregator, espace, false))
                {
                    // No token is passed, so the manager is expected never to be cancelled here.
                    DebugExtensions.MustBeFalse(manager.WasCancelled);
                    manager.UncheckBehavior = UncheckBehavior.Uncheck;
                    foreach (Match match in manager.CurrentMatchTree.Roots.Where(root => root.LocalObject != null && referencesToRefresh.Contains(root.LocalObject.Name)))
                    {
                        checkResult |= manager.RefreshIfOutdated(match, aggregator);
                    }

                    if (checkResult)
                    {
                        manager.CommitRefreshReferences(StringResources.LookupString(273725));
                    }
                }
            });

            return checkResult;
        }

        /// <summary>
        /// The refresh runs inside the module's write lock; inside a running command only the
        /// command description changes, otherwise a new command is executed.
        /// </summary>
        public void CommitRefreshReferences(string commandName = AddRemoveReferencesCommandName)
        {
            DateTime startedAt = DateTime.UtcNow;
            TraceExtensions.StartOperation(ReferenceSwitch, StringResources.LookupString(274906));
            Action codeWrapper = () =>
                _currentESpace.GetLocker(FeaturesProvider.Values.AlwaysOn_ThreadSafeCommitRefreshReferences, StringResources.LookupString(273729))
                    .DoWriteOperation(() => ExecuteRefresh(startedAt));

            if (Command.IsInsideCommand(_topLevelPresenter))
            {
                Command.ChangeCurrentCommandDescription(_topLevelPresenter, commandName);
                codeWrapper();
            }
            else
            {
                Command.Execute(_topLevelPresenter.GetPresenterContext(), commandName, codeWrapper);
            }
            TraceExtensions.EndOperation(ReferenceSwitch, StringResources.LookupString(274906));
        }

        /// <summary>
        /// Order matters: hidden elements and their pending dependencies are resolved before any
        /// merge actions are registered, and hashes are updated before TryMerge, because the merge
        /// consumes the final checked state.
        /// </summary>
        private void ExecuteRefresh(DateTime startedAt)
        {
            // The hidden-element timing covers both ResolveHiddenElements and
            // ResolvePendingDependencies.
            DateTime stepStartedAt = DateTime.UtcNow;
            TraceExtensions.StartOperation(ReferenceSwitch, StringResources.LookupString(273790));
            IList<Match> resolvedHiddenElements = ResolveHiddenElements();
            TraceExtensions.EndOperation(ReferenceSwitch, StringResources.LookupString(273790));
            TraceExtensions.WriteLine(ReferenceSwitch, StringResources.LookupString(273799), resolvedHiddenElements.Count());

            TraceExtensions.StartOperation(ReferenceSwitch, StringResources.LookupString(273864));
            ResolvePendingDependencies(resolvedHiddenElements);
            TraceExtensions.EndOperation(ReferenceSwitch, StringResources.LookupString(273864));
            TimeSpan hiddenElementsTime = DateTime.UtcNow - stepStartedAt;

            TraceExtensions.StartOperation(ReferenceSwitch, StringResources.LookupString(273874));
            // Registered to run before the tree's refresh state, not run now; it deletes local
            // hidden elements that were resolved above so that the merge can recreate them from
            // the foreign signature.
            CurrentMatchTree.RegisterActionForBeforeRefreshState(() => DeleteHiddenElements(resolvedHiddenElements));
            TraceExtensions.EndOperation(ReferenceSwitch, StringResources.LookupString(273874));

            TraceExtensions.StartOperation(ReferenceSwitch, StringResources.LookupString(273891));
            // Names are synced on every root through an action registered for before the refresh
            // state.
            CurrentMatchTree.RegisterActionForBeforeRefreshState(() => CurrentMatchTree.Roots.Apply(SyncElementName));
            TraceExtensions.EndOperation(ReferenceSwitch, StringResources.LookupString(273891));

            if (_selfReference != null)
            {
                TraceExtensions.StartOperation(ReferenceSwitch, StringResources.LookupString(273904));
                // The self-reference is always unchecked in full at commit time, so the module
                // never ends up referencing itself.
                UncheckRecursively(_selfReference.Match);
                TraceExtensions.EndOperation(ReferenceSwitch, StringResources.LookupString(273904));
            }

            stepStartedAt = DateTime.UtcNow;
            TraceExtensions.StartOperation(ReferenceSwitch, StringResources.LookupString(273434));
            foreach (Match root in CurrentMatchTree.Roots)
            {
                // Only roots present on both sides whose decoration reports only a hash change get
                // the new hash copied, so the local reference is no longer shown as outdated
                // without running a merge on its content.
                if (root.MatchType == MatchType.Exists && ReferenceUtils.Decorate(_topLevelPresenter, root, ApplicationInformation) == Decoration.OnlyHashChanged)
                {
                    ((Reference)root.LocalObject).ReferenceHash = ((Reference)root.ForeignObject).ReferenceHash;
                }
            }
            TraceExtensions.EndOperation(ReferenceSwitch, StringResources.LookupString(273434));

            // The root count goes to the trace and to the final telemetry entry.
            int rootCount = CurrentMatchTree.Roots.Count();
            TraceExtensions.WriteLine(ReferenceSwitch, StringResources.LookupString(273428), rootCount);
            TimeSpan hashUpdateTime = DateTime.UtcNow - stepStartedAt;

            // Failures while showing the banner are reported without stopping the commit.
            ExecutionExtensions.ExecuteWithSilentErrorHandling(Safe.Action(() => ShowExternalDatabaseBanner(CurrentMatchTree.Roots)), StringResources.LookupString(273445), ExceptionType.Report);

            TraceExtensions.StartOperation(ReferenceSwitch, StringResources.LookupString(273547));
            // The tree is disposed inside TryMerge, so nothing after this line uses it.
            DebugExtensions.AndCheckResult(TryMerge(CurrentMatchTree, out TimeSpan mergeExecutionTime));
            TraceExtensions.EndOperation(ReferenceSwitch, StringResources.LookupString(273547));

            // ToArray materialises the folders before any are deleted, so the References
            // collection is not changed while it is being enumerated.
            _currentESpace.References
                .SelectMany(reference => reference.ReferenceFolders.Where(folder => folder.Entries.IsEmpty())).ToArray()
                .Apply(folder => folder.Delete());

            // For libraries with the feature on, reference entities not allowed in the runtime are
            // deleted, and the remaining library-entity verify errors are counted for telemetry.
            if (FeaturesProvider.Values.EnableLibrariesAddingSystemEntitiesDependenciesFix && _currentESpace.IsLibraryEspace)
            {
                _currentESpace.References.SelectMany(reference => reference.ReferenceEntities).ToArray().Where(IsEntityNotAllowedInRuntime).Apply(entity => entity.Delete());

                List<VerifyMessage> unsupportedLibraryEntitiesMessages = _currentESpace.Verify()
                    .Where(message => message.IsError && message.MessageId == VerifyMessageId.LibraryCannotReferenceEntities)
                    .ToList();
                SSTelemetry.Statistics.Generic(StringResources.LookupString(273557), new TelemetryParameters
                {
                    { StringResources.LookupString(273614), unsupportedLibraryEntitiesMessages.Count() }
                });
            }

            // Total time from the start of the commit plus the per-step timings measured above.
            SSTelemetry.Statistics.Generic(StringResources.LookupString(273622), new TelemetryParameters
            {
                { StringResources.LookupString(273661), GetElapsedMilliseconds(startedAt) },
                { StringResources.LookupString(274191), (int)hiddenElementsTime.TotalMilliseconds },
                { StringResources.LookupString(274207), (int)hashUpdateTime.TotalMilliseconds },
                { StringResources.LookupString(274196), (int)mergeExecutionTime.TotalMilliseconds },
                { StringResources.LookupString(274222), rootCount },
            });
        }

        /// <summary>
        /// Hidden entities are never selected for deletion; the others are checked against the
        /// current module and the owning reference's key.
        /// </summary>
        private bool IsEntityNotAllowedInRuntime(ReferenceEntity entity)
        {
            return !entity.Hidden && !entity.AbstractEntityKind.IsAllowedInRuntimeKind(_currentESpace, entity.IsStaticEntity, entity.IsClientEntity, entity.Parent.ReferenceKey);
        }

        /// <summary>
        /// TryMerge always returns true; a failing Merge throws. The tree is disposed here, so
        /// CurrentMatchTree must not be used after a commit.
        /// </summary>
        private bool TryMerge(MatchTree mergeTree, out TimeSpan mergeExecutionTime)
        {
            // Both flags are set before Merge runs, and the metrics context is used only when it
            // exists.
            DateTime mergeStartTime = DateTime.UtcNow;
            mergeTree.MergeMetricsContext?.StartMergeApply();
            mergeTree.TreatMergeAsModification = true;
            mergeTree.IsProgrammaticMerge = true;
            TraceExtensions.StartOperation(ReferenceSwitch, StringResources.LookupString(274917));
            mergeTree.Merge();
            TraceExtensions.EndOperation(ReferenceSwitch, StringResources.LookupString(274917));
            mergeTree.ClearCurrentMergeState();
            mergeTree.Dispose();
            mergeTree.MergeMetricsContext?.StopMergeApply();
            mergeExecutionTime = DateTime.UtcNow - mergeStartTime;
            return true;
        }

        /// <summary>
        /// True when an extension root has a child entity that is checked and set to be copied from
        /// the foreign side.
        /// </summary>
        private bool HasExtensionWithCheckedEntities(IEnumerable<Match> roots)
        {
            return roots
                .Where(root => ((Reference)root.AnyObject).IsExtensionReference)
                .Any(root => root.Children.Any(child => child.MergeAction == MergeAction.CopyForeign && ReferenceUtils.IsChecked(child) && ReferenceUtils.GetObject(child) is ReferenceEntity));
        }

        /// <summary>
        /// Each banner event is sent as one statistic with a fixed source and the given message.
        /// </summary>
        private void ReportBannerTelemetry(string message)
        {
            TelemetryParameters telemetryData = new TelemetryParameters();
            telemetryData.Add(StringResources.LookupString(274930), StringResources.LookupString(274443));
            telemetryData.Add(StringResources.LookupString(274457), message);

            SSTelemetry.Statistics.Generic(StringResources.LookupString(274451), telemetryData);
        }

        private void ShowExternalDatabaseBanner(IEnumerable<Match> roots)
        {
            ServerLicensingInfo? licensingInfo = _topLevelPresenter.ServerCommunicationsProvider?.ServerLicensingInfo;
            // A missing licensing info counts as not a personal edition.
            bool isPersonalEdition = licensingInfo.HasValue && licensingInfo.Value.IsPersonalEdition;
            bool alreadyIntegrated = Settings.Instance.HasAlreadyIntegratedWithExternalDb;
            // Shown only for personal editions that have not integrated yet, and only when an
            // extension with checked copied entities is present.
            if (!isPersonalEdition || alreadyIntegrated || !HasExtensionWithCheckedEntities(roots))
            {
                return;
            }

            var aggregator = _topLevelPresenter as IAggregatorPresenter;
            if (aggregator == null)
            {
                return;
            }

            // The secondary button gets text only when a silent login with the stored credentials
            // succeeds; otherwise its text is empty.
            bool canLoginSilently = false;
            IExtendedLoginInfo loginInfo = _topLevelPresenter.ServerCommunicationsProvider?.LoginInfo;
            if (loginInfo != null)
            {
                canLoginSilently = isPersonalEdition && LoginEnvironmentChecker.SharedInstance.SilentLogin(loginInfo.UserName, loginInfo.Secret);
            }

            string secondaryButtonText = canLoginSilently ? StringResources.LookupString(274470) : string.Empty;
            string activationCode = EnvironmentInfo.LastActivationCode;
            // The activation code is appended to both format strings, which are filled with the
            // base URL only when a button is pressed.
            string secondaryUrlFormat = StringResources.LookupString(274483) + activationCode;
            string primaryUrlFormat = StringResources.LookupString(274529) + activationCode;

            aggregator.DisplayMessageBanner(StringResources.LookupString(274602), MessageBannerType.Info, StringResources.LookupString(274685),
                () =>
                {
                    Runtime.Instance.Open((IBaseTopLevelPresenter)aggregator, new Uri(string.Format(primaryUrlFormat, CallHomeCommunications.BridaNiaBaseUrl)));
                    ReportBannerTelemetry(StringResources.LookupString(274234));
                },
                StringResources.LookupString(275205), secondaryButtonText,
                () =>
                {
                    Runtime.Instance.Open((IBaseTopLevelPresenter)aggregator, new Uri(string.Format(secondaryUrlFormat, CallHomeCommunications.BridaNiaBaseUrl)));
                    ReportBannerTelemetry(StringResources.LookupString(274229));
                });
            // The shown event is reported once, before any button can be pressed.
            ReportBannerTelemetry(StringResources.LookupString(275251));

            // The flag is set once the banner is shown, so it is shown at most once per install.
            Settings.Instance.HasAlreadyIntegratedWithExternalDb = true;
        }

        /// <summary>
        /// The tree may already have been disposed by a commit; ReferencesESpace is closed only
        /// when it was created and is loaded.
        /// </summary>
        public virtual void Dispose()
        {
            CurrentMatchTree?.Dispose();
            if (ReferencesESpace?.IsLoaded == true)
            {
                ReferencesESpace.Close();
            }
        }

        /// <summary>
        /// SingleOrDefault throws if two loaded references share a key.
        /// </summary>
        internal Reference FindReferenceByKey(ObjectKey key) => ReferencesESpace.References.SingleOrDefault(x => x.ReferenceKey == key);
        /// <summary>
        /// Searches the current module and takes the first match, so duplicate keys do not throw
        /// here.
        /// </summary>
        internal Reference FindFirstReferenceByKey(ObjectKey key) => _currentESpace.References.FirstOrDefault(x => x.ReferenceKey == key);
        internal bool HasReferenceWithKey(ObjectKey key) => _currentESpace.References.Any(x => x.ReferenceKey == key);

        /// <summary>
        /// Looks only in ReferencesESpace; true when a signature with the key is already loaded.
        /// </summary>
        internal bool TryGetReference(ObjectKey key, out Reference reference)
        {
            reference = FindReferenceByKey(key);
            return reference != null;
        }

        /// <summary>
        /// Returns the loaded signature if present; otherwise loads it without cancellation and
        /// adds its root paired with the local reference, which needs an existing tree.
        /// </summary>
        internal Reference LoadReferenceByKey(ObjectKey key)
        {
            if (TryGetReference(key, out Reference reference))
            {
                return reference;
            }

            IEnumerable<Reference> loadedReferences = ReferencesESpace.LoadSignatures(_topLevelPresenter, key.ToEnumerable(), default);
            AddReflectedReferences(loadedReferences);
            GenerateRootMatchesForReferenceMerge(loadedReferences);
            MarkReferencesAsToDelete(default, loadedReferences,
                _currentESpace.References.Where(local => loadedReferences.Any(loaded => loaded.ReferenceKey == local.ReferenceKey)));
            return loadedReferences.SingleOrDefault(r => r.ReferenceKey == key);
        }

        /// <summary>
        /// Loads every server key not loaded yet, without cancellation.
        /// </summary>
        public void LoadAllReferences()
        {
            var references = ReferencesESpace.LoadSignatures(
                _topLevelPresenter,
                _references.Keys.Except(ReferencesESpace.References.Select(r => r.ReferenceKey)),
                default);
            // New roots are added only if a tree exists; the signatures are loaded in either case.
            if (CurrentMatchTree != null)
            {
                // These roots are foreign-only, are not paired with local references, and get no
                // root resolution.
                references.Apply(reference => CurrentMatchTree.AddRoot(null, reference, null, false));
            }
        }

        /// <summary>
        /// Any known reference whose key is missing from the server list is deleted from the
        /// current module.
        /// </summary>
        public void RemoveBrokenReferences()
        {
            var brokenReferenceKeys = new HashSet<ObjectKey>();
            foreach (var reference in _currentESpace.References.Where(r => !r.IsUnknownReference))
            {
                // References without server info are counted as broken; unknown references are
                // never removed.
                _references.TryGetValue(reference.ReferenceKey, out ReferenceInfo referenceInfo);
                if (referenceInfo == null)
                {
                    brokenReferenceKeys.Add(reference.ReferenceKey);
                }
            }

            // ToArray takes a snapshot so the deletions do not change the collection during
            // enumeration.
            _currentESpace.References.ToArray().Where(r => brokenReferenceKeys.Contains(r.ReferenceKey)).Apply(r => r.Delete());
        }

        /// <summary>
        /// Stops at the first broken or incompatible reference unless saveBrokenReferences is set.
        /// In that case it goes through all of them, stores the keys on the module, and returns
        /// whether any were found. Timing and outcome are always logged in the finally block.
        /// </summary>
        public bool HasIncompatibleReferences(ESpace eSpace, bool wasInitialized, bool saveBrokenReferences, out bool operationCancelled, CancellationToken cancellationToken = default)
        {
            Exception exception = null;
            Stopwatch stopwatch = Stopwatch.StartNew();
            Stopwatch loadStopwatch = null;
            operationCancelled = false;
            HashSet<ObjectKey> missingReferences = new HashSet<ObjectKey>();
            // Collects the server infos of the reference keys that are found, both for the
            // signature load and for the logged names.
            Stack<ReferenceInfo> lstReferences = new Stack<ReferenceInfo>();
            try
            {
                if (WasCancelled || cancellationToken.IsCancellationRequested)
                {
                    operationCancelled = true;
                    return false;
                }

                // The check always runs on the manager's own module; eSpace is used only to store
                // the result.
                var eSpaceToCheck = _currentESpace;

                foreach (var reference in eSpaceToCheck.References.Where(r => !r.IsUnknownReference))
                {
                    if (WasCancelled || cancellationToken.IsCancellationRequested)
                    {
                        operationCancelled = true;
                        return false;
                    }

                    _references.TryGetValue(reference.ReferenceKey, out ReferenceInfo referenceInfo);

                    if (referenceInfo == null)
                    {
                        if (saveBrokenReferences)
                        {
                            missingReferences.Add(reference.ReferenceKey);
                            continue;
                        }

                        // Without saving, the first broken reference ends the check at once.
                        return true;
                    }
                    lstReferences.Push(referenceInfo);
                }

                // Signatures are loaded here only when the caller says initialization did not load
                // them.
                if (!wasInitialized)
                {
                    loadStopwatch = Stopwatch.StartNew();
                    // Service Center is always loaded as well; Distinct avoids loading it twice
                    // when the module already references it.
                    ReferencesESpace.LoadSignatures(_topLevelPresenter, lstReferences.Select(r => r.Key).Concat(new[] { Constants.ServiceCenterESpaceKey }).Distinct(), cancellationToken);
                    loadStopwatch.Stop();
                }

                // This loop also covers unknown references; any reference whose key is missing
                // from the server list is reported as incompatible.
                foreach (var reference in eSpaceToCheck.References)
                {
                    if (WasCancelled || cancellationToken.IsCancellationRequested)
                    {
                        operationCancelled = true;
                        return false;
                    }

                    if (IncompatibleDependenciesExist(reference))
                    {
                        if (saveBrokenReferences)
                        {
                            missingReferences.Add(reference.ReferenceKey);
                        }
                        else
                        {
                            return true;
                        }
                    }
                }

                if (saveBrokenReferences)
                {
                    eSpace.LastCheckedBrokenReferences = missingReferences;
                }

                // Example: with saving on, two broken keys are stored and true is returned; with
                // saving off and nothing found, the empty set gives false.
                return missingReferences.Any();
            }
            catch (Exception exp)
            {
                exception = exp;
                throw;
            }
            finally
            {
                stopwatch.Stop();
                ILogger logger = _topLevelPresenter.GetLoggers().ReferencesManagerLogger;
                // Copied into a local because a lambda cannot capture an out parameter.
                bool wasOperationCancelled = operationCancelled;
                // The telemetry is built by a delegate that reads the final stopwatch, set and
                // exception values.
                logger?.Log(LogLevel.Information, StringResources.LookupString(275275), () =>
                {
                    TelemetryParameters telemetryData = new TelemetryParameters();
                    telemetryData.Add(StringResources.LookupString(275384), stopwatch.ElapsedMilliseconds);
                    telemetryData.Add(StringResources.LookupString(275414), loadStopwatch?.ElapsedMilliseconds);
                    telemetryData.Add(StringResources.LookupString(274956), wasOperationCancelled);
                    telemetryData.Add(StringResources.LookupString(274975), missingReferences.Count);
                    telemetryData.Add(StringResources.LookupString(274977), string.Join(StringResources.LookupString(274992), missingReferences.Select(k => k.ToString())));
                    telemetryData.Add(StringResources.LookupString(274998), missingReferences.Count);
                    telemetryData.Add(StringResources.LookupString(275039), string.Join(StringResources.LookupString(274992), lstReferences.Select(r => r.Name)));
                    telemetryData.Add(StringResources.LookupString(275053), exception != null);
                    telemetryData.Add(StringResources.LookupString(275068), exception?.Message);
                    telemetryData.Add(StringResources.LookupString(275075), exception?.StackTrace);
                    return telemetryData;
                });
            }
        }

        /// <summary>
        /// A reference missing from the server list, or whose signature failed to load, counts as
        /// incompatible. A cached decoration, when present, decides the result without comparing
        /// elements.
        /// </summary>
        private bool IncompatibleDependenciesExist(Reference reference)
        {
            if (!_references.TryGetValue(reference.ReferenceKey, out ReferenceInfo referenceInfo))
            {
                return true; // unavailable
            }

            // References not visible to the user are never reported as incompatible.
            if (!reference.IsUserVisible)
            {
                return false;
            }

            if (DecorationCache.TryGetDecorationCache(_currentESpace.Key, reference.ReferenceKey,
                ReferenceDecorationCache.CreateFromReference(referenceInfo, reference, ApplicationInformation.GetModuleDatabaseName(referenceInfo.Key)), out Decoration decoration))
            {
                // A cached decoration decides at once: incompatible or needing upgrade means true.
                return decoration.IsOneOf(Decoration.IncompatibleReference, Decoration.NeedsUpgrade);
            }

            Reference loadedReference = FindReferenceByKey(reference.ReferenceKey);
            if (loadedReference == null || loadedReference.HasDeserializationErrors)
            {
                return true;
            }

            // Direct top-level elements are taken even if hidden, while those inside parents are
            // taken only if not hidden.
            var taggedReferenceElements = reference.GetDirectChildrenOfType<ITopLevelReferenceElement>()
                .Concat(reference.GetDirectChildrenOfType<ITopLevelReferenceElementParent>()
                    .SelectMany(p => p.AsAbstractObject.GetDirectChildrenOfType<ITopLevelReferenceElement>())
                    .Where(e => !e.Hidden));

            // Upstream elements are taken hidden or not, so a hidden local element can still find
            // its partner.
            var originalElements = loadedReference.GetDirectChildrenOfType<ITopLevelReferenceElement>()
                .Concat(loadedReference.GetDirectChildrenOfType<ITopLevelReferenceElementParent>()
                    .SelectMany(p => p.AsAbstractObject.GetDirectChildrenOfType<ITopLevelReferenceElement>()));

            foreach (var taggedRefElement in taggedReferenceElements)
            {
                // Elements are paired by original key, and a hidden upstream element pairs only
                // with a hidden local one; SingleOrDefault throws on two partners.
                var originalElement = originalElements
                    .Where(refElement => refElement.OriginalKey == taggedRefElement.OriginalKey && (taggedRefElement.Hidden || !refElement.Hidden))
                    .SingleOrDefault();

                if (originalElement == null)
                {
                    // A hidden element that is missing upstream is tolerated while only other
                    // reference elements refer to it.
                    if (taggedRefElement.Hidden && taggedRefElement.AsAbstractObject.Referers.All(referer => referer is IReferenceElement))
                    {
                        continue;
                    }

                    // Folders missing upstream never count as incompatible.
                    if (taggedRefElement is AbstractModelFolder)
                    {
                        continue;
                    }

                    return true;
                }

                // A partner is found, so the pair is compared under the application's rules.
                if (!ReferenceCompatibility.AreReferencesCompatible(taggedRefElement, originalElement, ApplicationInformation))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Silent mode runs on the calling thread without a token; otherwise the check runs as a
        /// cancellable slow operation that shows the host name.
        /// </summary>
        public static bool HasIncompatibleReferences(IAggregatorPresenter aggregator, ESpace eSpace, bool silent, bool saveBrokenReferences, out bool operationCancelled)
        {
            if (silent)
            {
                return CheckIncompatibleReferences(aggregator, eSpace, saveBrokenReferences, out operationCancelled);
            }

            bool hasIncompatibleReferences = false;
            bool wasCancelled = false;
            // The delegate records the result and the cancellation flag in locals, which are
            // copied out after the operation returns.
            RuntimeImplementation.DoVerySlowOperation((ITopLevelPresenter)aggregator,
                new VerySlowOperation(VerySlowOperationId.CheckReferences,
                    StringResources.LookupString(275281) + ((ITopLevelPresenter)aggregator).ServerCommunicationsProvider.LoginInfo?.HostInfo?.HostName,
                    new VerySlowOperation.CancellablePreOperationDelegate((token, reportProgress) =>
                    {
                        hasIncompatibleReferences = CheckIncompatibleReferences(aggregator, eSpace, saveBrokenReferences, out bool cancelled, token);
                        wasCancelled = cancelled;
                    }),
                    false, null, null, null, null, null, false, false),
                null);

            operationCancelled = wasCancelled;
            return hasIncompatibleReferences;
        }

        private static bool CheckIncompatibleReferences(IAggregatorPresenter aggregator, ESpace eSpace, bool saveBrokenReferences, out bool operationCancelled, CancellationToken cancellationToken = default)
        {
            // The manager skips initialization, so HasIncompatibleReferences is told to load the
            // signatures itself.
            using (ReferencesManager manager = new ReferencesManager((ITopLevelPresenter)aggregator, eSpace, true, cancellationToken))
            {
                bool result = manager.HasIncompatibleReferences(eSpace, false, saveBrokenReferences, out operationCancelled, cancellationToken);
                ((IBaseTopLevelPresenter)aggregator).GetLoggers().ReferencesManagerLogger.Log(LogLevel.Information, StringResources.LookupString(275320), () => manager.TelemetryData);
                return result;
            }
        }

        /// <summary>
        /// Example: a match C under B under root A gives rootName A and path B, separator, C.
        /// </summary>
        private static void GetMatchPath(Match match, out string rootName, out string path)
        {
            rootName = string.Empty;
            path = string.Empty;
            while (match != null)
            {
                // Builds the path from the leaf upwards. The topmost name becomes rootName, and
                // the other names are joined with a separator.
                string name = DebugExtensions.AndCheckNotNull(ReferenceUtils.GetMatchName(match));
                match = match.Parent;
                if (match == null)
                {
                    rootName = name;
                }
                else
                {
                    path = name + (StringUtils.IsEmpty(path) ? string.Empty : StringResources.LookupString(275334)) + path;
                }
            }
        }

        /// <summary>
        /// Example: module name M and path X/Y find root M, then its first child named X, then that
        /// child's first child named Y; any missing step returns null.
        /// </summary>
        internal Match FindMatchByPath(string eSpaceName, string path)
        {
            DebugExtensions.MustNotBeEmpty(path);
            // The first root whose name matches is taken.
            Match match = CurrentMatchTree.Roots.Where(m => ReferenceUtils.GetMatchName(m) == eSpaceName).FirstOrDefault();
            if (match == null)
            {
                return null;
            }

            // Path segments are separated by '/'. The first match with each name is taken, so
            // sibling names that are not unique resolve to the first one.
            string[] tokens = path.Split('/');
            for (int i = 0; i < tokens.Length; ++i)
            {
                string name = tokens[i];
                match = match.Children.Where(m => ReferenceUtils.GetMatchName(m) == name).FirstOrDefault();
                if (match == null)
                {
                    return null;
                }
            }

            return match;
        }

        /// <summary>
        /// Requires InitializeReferences to have set the provider; the cache is minimized to the
        /// keys seen by the deserializer.
        /// </summary>
        public ReferenceCache GetMinimalReferenceCacheUsedInSession()
        {
            return ReferenceCacheManager.Instance.GetReferenceCache(_referencesProvider).MinimizeReferenceCache(_projectsWithKnownSignatures);
        }

        /// <summary>
        /// Server entries other than the current module, followed by local non-extension references
        /// the server does not list, rebuilt from local data without a signature binary.
        /// </summary>
        public IEnumerable<ReferenceInfo> GetReferencesList()
        {
            return
                _references.Values.Where(reference => reference.Key != _currentESpace.Key).Concat(
                _currentESpace.References.Where(IsUncachedNonExtensionReference).Select(reference => new ReferenceInfo()
                    {
                        Name = reference.Name,
                        Description = reference.Description,
                        SignatureHash = reference.ReferenceHash,
                        Key = reference.ReferenceKey,
                        ReferenceKind = reference.ReferenceKind,
                        JQueryVersion = reference.JQueryVersion.ToString(),
                        Icon = reference.Image,
                        RuntimeKind = reference.ReferenceType,
                        SignatureBinary = null
                    }));
        }

        /// <summary>
        /// Returns the cached info as it is when it already has a signature binary. Otherwise it
        /// fetches the details, and returns null on cancellation or when no refresh happened.
        /// </summary>
        public ReferenceInfo GetReferenceInfo(ObjectKey referenceKey, CancellationToken cancellationToken = default)
        {
            // Returns null for a key not in _references, and the cached entry at once when it
            // already has a signature binary.
            ILogger logger = _topLevelPresenter.GetLoggers().ReferencesManagerLogger;
            _references.TryGetValue(referenceKey, out ReferenceInfo reference);
            if (reference == null || !reference.SignatureBinary.IsNullOrEmpty())
            {
                return reference;
            }

            try
            {
                var oldKey = reference.AppKey;
                // The reference passed by ref may be replaced, which is why the old AppKey is
                // saved first.
                bool refreshed = ReferenceCacheManager.Instance.RefreshReferenceDetails(_referencesProvider, ref reference, logger, cancellationToken);

                if (cancellationToken.IsCancellationRequested)
                {
                    WasCancelled = true;
                    return null;
                }

                if (!refreshed)
                {
                    return null;
                }

                // in case we are using an older runtime
                if (reference.AppKey == null)
                {
                    reference.AppKey = oldKey;
                }
            }
            catch (CommunicationException communicationException)
            {
                // After a communication failure the message is shown and the entry is still
                // returned without its details.
                Runtime.Instance.ShowPlatformServerMessage(_topLevelPresenter, communicationException.ToMessageDefinition(_referencesProvider.LoginInfo.HostInfo), _currentESpace);
            }
            return reference;
        }

        private IList<ReferenceInfo> GetReferencesList(CancellationToken cancellationToken)
        {
            // The active module's key and pending application key may be null when the presenter
            // is not an aggregator.
            ESpace esp = (_topLevelPresenter as IAggregatorPresenter)?.ActiveESpace;
            List<ReferenceInfo> references = ReferenceCacheManager.Instance.GetReferencesList(_referencesProvider, esp?.Key, esp?.PendingApplicationKey, TelemetryData, cancellationToken);

            if (cancellationToken.IsCancellationRequested)
            {
                WasCancelled = true;
                return new List<ReferenceInfo>();
            }

            // Only usable references are kept.
            references = references.Where(IsReferenceUsable).ToList();

            // After the usability filter, extensions are expected only under the unknown-module
            // key.
            references.Apply(reference =>
                DebugExtensions.MustBeTrue(reference.ReferenceKind != ReferenceKind.Extension || reference.Key == Constants.UnknownESpaceKey));

            // SingleOrDefault throws if the list holds the ServiceCenterESpaceKey entry twice.
            var serviceCenterInfo = references.SingleOrDefault(r => r.Key == Constants.ServiceCenterESpaceKey);
            if (serviceCenterInfo == null)
            {
                return references;
            }

            ObjectKey appKey = serviceCenterInfo.AppKey;
            Stopwatch stopwatch = Stopwatch.StartNew();
            // The refresh result is ignored; only cancellation and the AppKey fallback are
            // handled.
            ReferenceCacheManager.Instance.RefreshReferenceDetails(_referencesProvider, ref serviceCenterInfo, _topLevelPresenter?.GetLoggers()?.ReferencesManagerLogger, cancellationToken);
            stopwatch.Stop();
            TelemetryData[StringResources.LookupString(274704)] = stopwatch.ElapsedMilliseconds;

            if (cancellationToken.IsCancellationRequested)
            {
                WasCancelled = true;
                return new List<ReferenceInfo>();
            }

            // The previous AppKey is restored if the refreshed details have none.
            if (serviceCenterInfo.AppKey == null)
            {
                serviceCenterInfo.AppKey = appKey;
            }

            return references;
        }

        /// <summary>
        /// Example: a Name pair on an Exists match is visible only when the local element's
        /// original name differs from its current name.
        /// </summary>
        private bool IsDiffVisible(PropertyPair pair)
        {
            // Differences on matches that are not on both sides, or pairs without a property, fall
            // through to the hidden-flag test.
            if (pair.Match.MatchType == MatchType.Exists && pair.Property != null)
            {
                // The tenant identifier difference is hidden for hidden reference entities.
                if (pair.Property == AbstractEntity.ShowTenantIdentifierPropertyDescriptor)
                {
                    var referenceEntity = pair.Match.LocalObject as ReferenceEntity;
                    if (referenceEntity != null)
                    {
                        return !referenceEntity.Hidden;
                    }

                    return true;
                }

                // A name difference is shown only when the local element was renamed away from its
                // original name.
                if (pair.Property.PropertyType == BridaNia.MetaModel.Enumerations.PropertyType.Name)
                {
                    return pair.Match.LocalObject is IObjectWithOriginalName objectWithOriginalName
                        && objectWithOriginalName.OriginalName != pair.Match.LocalObject.Name;
                }

                // For provider references, a label difference counts when the local label differs
                // from the label derived from the name.
                if (pair.Match.LocalObject is ReferenceEntityAttribute referenceEntityAttributeMatch && pair.Property == AbstractEntityAttribute.LabelPropertyDescriptor && referenceEntityAttributeMatch.FindParent<Reference>().ReferenceKind == ReferenceKind.Provider)
                {
                    if (referenceEntityAttributeMatch.Label != StringUtils.ToLabel(referenceEntityAttributeMatch.Name))
                    {
                        return true;
                    }
                }

                if (pair.Match.LocalObject is ReferenceStructureAttribute referenceStructureAttributeMatch && pair.Property == AbstractStructureAttribute.LabelPropertyDescriptor && referenceStructureAttributeMatch.FindParent<Reference>().ReferenceKind == ReferenceKind.Provider)
                {
                    if (referenceStructureAttributeMatch.Label != StringUtils.ToLabel(referenceStructureAttributeMatch.Name))
                    {
                        return true;
                    }
                }

                // For provider entities, the label, order-by and pretty-name properties always
                // count as visible differences.
                if (pair.Match.LocalObject is ReferenceEntity localEntityMatch && localEntityMatch.Parent.ReferenceKind == ReferenceKind.Provider)
                {
                    var relevantPropertiesList =
                    new PropertyDescriptor[]
                    {
                        ReferenceEntity.LabelPropertyDescriptor,
                        ReferenceEntity.OrderByPropertyDescriptor,
                        ReferenceEntity.LabelPropertyDescriptor,
                        AbstractEntity.PrettyNamePropertyDescriptor,
                        AbstractEntity.PrettyNamePluralPropertyDescriptor
                    };

                    if (pair.Property.IsOneOfReferentially(relevantPropertiesList))
                    {
                        return true;
                    }
                }
            }

            // Any other difference is visible only for the hidden-flag pair.
            return pair is ServiceStudio.Framework.Merge.ReferenceElementHiddenPropertyPair;
        }

        /// <summary>
        /// True when the server knows the key and the cache holds any entry for the current
        /// snapshot, whatever the decoration.
        /// </summary>
        private bool IsReferenceInDecorationCache(Reference reference)
        {
            return _references.TryGetValue(reference.ReferenceKey, out ReferenceInfo referenceInfo)
                && DecorationCache.TryGetDecorationCache(_currentESpace.Key, reference.ReferenceKey,
                    ReferenceDecorationCache.CreateFromReference(referenceInfo, reference, ApplicationInformation.GetModuleDatabaseName(referenceInfo.Key)), out _);
        }

        private bool IsSelfReference(Reference reference)
        {
            return reference.ReferenceKey == _currentESpace.Key;
        }

        /// <summary>
        /// True for a local reference the server does not list, unless it is an extension.
        /// </summary>
        private bool IsUncachedNonExtensionReference(Reference reference)
        {
            return !_references.ContainsKey(reference.ReferenceKey) && reference.ReferenceKind != ReferenceKind.Extension;
        }

        /// <summary>
        /// Settings can allow a reference even when the usability checker rejects it against the
        /// server's applications.
        /// </summary>
        private bool IsReferenceUsable(ReferenceInfo referenceInfo)
        {
            return Settings.Instance.AllowProtectedESpacesAndExtensions(referenceInfo.Key)
                || _usabilityChecker.IsReferenceUsable(referenceInfo, _topLevelPresenter.ServerCommunicationsProvider.ServerApplicationsInfo);
        }

        /// <summary>
        /// One queued request: IsRefresh is passed to SetCheckedState as the hidden flag and
        /// IsForced as skipAllowedCheck.
        /// </summary>
        private class PendingCheck
        {
            public Match TargetMatch;
            public bool CheckedValue;
            public bool IsRefresh;
            public bool IsForced;
        }
    }
}
