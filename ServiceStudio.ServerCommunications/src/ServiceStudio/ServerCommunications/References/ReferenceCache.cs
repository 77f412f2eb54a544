/*
 * Keeps a persisted, lockable map from module keys to reference details, so signature data fetched
 * from the references service can be reused while its signature hash still matches.
 * GetReferenceList rebuilds the whole map from the service's list and carries cached signature
 * binaries over. FetchReferenceInfoCore fills or evicts one entry on demand. RefreshReferences
 * combines the two to fetch each entry still lacking a binary. These methods read and replace the
 * shared cache field under lockObject and set isDirty to flag content for saving, while the
 * service calls themselves run outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using BridaNia.ObjectKeys;
using BridaNia.Model.DependenciesProviders;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.JsonConverters;
using ServiceStudio.Common.Observability;
using ServiceStudio.CrashAPI;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;

namespace ServiceStudio.ServerCommunications.References
{
    public sealed class ReferenceCache: AbstractPersistentCache<Dictionary<ReferenceCacheKey, ReferenceInfo>>
    {
        public ReferenceCache(string cacheId, string path) : base(cacheId, path)
        { }

        /// <summary>
        /// Wraps an already built dictionary. MinimizeReferenceCache uses it, and the dictionary is
        /// assigned as is rather than copied.
        /// </summary>
        public ReferenceCache(string cacheId, string path, Dictionary<ReferenceCacheKey, ReferenceInfo> cache) : this(cacheId, path)
        { this.cache = cache; }

        /// <summary>
        /// When this user setting is on, FetchReferenceInfoCore skips cache lookups but still
        /// stores fresh replies. GetReferenceList does not consult it.
        /// </summary>
        protected override bool IsDisabled { get { return Settings.Instance.DisableReferenceCache; } }

        /// <summary>
        /// Builds a separate cache holding only the entries whose module key is in
        /// referenceKeysToKeep. Keys absent from this cache are skipped, and a key listed twice
        /// just rewrites the same entry. Each lookup scans all cached keys, so the cost grows with
        /// both counts.
        /// </summary>
        public ReferenceCache MinimizeReferenceCache(IEnumerable<ObjectKey> referenceKeysToKeep)
        {
            var newReferenceCache = new Dictionary<ReferenceCacheKey, ReferenceInfo>();

            foreach (var referenceKeyToKeep in referenceKeysToKeep)
            {
                // Matches on ReferenceModuleKey alone, using ObjectKey's == operator; ForIsolated
                // is not compared.
                ReferenceCacheKey reference = cache.Keys.FirstOrDefault(reference => reference.ReferenceModuleKey == referenceKeyToKeep);
                if (reference != null)
                {
                    newReferenceCache[reference] = cache[reference];
                }
            }

            // The suffix on both id and path makes the smaller cache save to a different file from
            // this one.
            return new ReferenceCache(cacheId + "_minimized", path + "_minimized", newReferenceCache);
        }

        /// <summary>
        /// Executes base.OnAfterSave and additionally sets full permissions to everyone in the file.
        /// This means that users from other accounts/sessions/users are capable of clean this temporary file as well.
        /// </summary>
        protected override void OnAfterSave(string alternativePath = null)
        {
            // Base call must have the same, default parameters
            base.OnAfterSave(alternativePath);

            // Applies the permissions to whichever file was just written: the alternative path
            // when the base saved there, otherwise the cache's own path.
            FileSystemAccessControl.SetFilePermissionsToEveryone(alternativePath ?? path);
        }

        /// <summary>
        /// Returns the current dictionary instance itself, not a snapshot. Because GetReferenceList
        /// replaces the field with a new dictionary, a reference taken earlier keeps showing the
        /// old contents.
        /// </summary>
        public Dictionary<ReferenceCacheKey, ReferenceInfo> References { get { return cache; } }

        /// <summary>
        /// Sends failures reported by the base class to the general logger from the shared provider
        /// registry.
        /// </summary>
        protected override void LogException(Exception e)
        {
            BridaNia.Model.DependenciesProviders.Providers.Instance.GetGeneralLogger()
                .LogException(e);
        }

        /// <summary>
        /// Passes null for both the eSpace and the application key, and supplies no telemetry
        /// object.
        /// </summary>
        public List<ReferenceInfo> GetReferenceList(API.IReferencesService service, CancellationToken cancellationToken = default(CancellationToken))
        { return GetReferenceList(service, null, null, cancellationToken: cancellationToken); }

        /// <summary>
        /// Replaces the whole cache with the service's current list and returns that list. Example:
        /// the cache holds A (hash h1, with binary) and B, and the service returns A with h1 plus
        /// C. A gets its cached binary back and counts as kept. C counts as added and marks the
        /// cache dirty. B disappears, because only listed modules go into the new dictionary.
        /// </summary>
        public List<ReferenceInfo> GetReferenceList(API.IReferencesService service,
                                                    ObjectKey eSpaceKey,
                                                    ObjectKey appKey,
                                                    TelemetryParameters extraTelemetry = null,
                                                    CancellationToken cancellationToken = default(CancellationToken))
        {
            // Local helper so that the cancelled path and the completed path report the same
            // telemetry keys. The query time covers only the service call.
            static void attachTelemetry(TelemetryParameters telemetry, Stopwatch queryStopwatch, int keepCount, int addCount, int replaceCount, int removeCount, CancellationToken token)
            {
                telemetry["CacheReferenceListQueryMs"] = queryStopwatch.ElapsedMilliseconds;
                telemetry["KeptCount"] = keepCount;
                telemetry["AddCount"] = addCount;
                telemetry["CountReplaceItems"] = replaceCount;
                telemetry["RemoveCount"] = removeCount;
                telemetry["IsCancellationRequested"] = token.IsCancellationRequested;
            }

            bool shouldAttachExtraTelemetry = extraTelemetry != null;
            int CountKeepItems = 0,
                CountAddItems = 0,
                CountReplaceItems = 0,
                CountRemoveItems = 0;

            // The list is timed and fully enumerated by ToArray before the lock is taken, so the
            // service call never holds lockObject.
            Stopwatch stopwatch = Stopwatch.StartNew();
            var references = service
                .ListReferenceable(eSpaceKey, appKey, cancellationToken)
                .ToArray();
            stopwatch.Stop();

            // On cancellation the cache is left untouched and an empty list is returned. All
            // counters are still zero in the telemetry.
            if (cancellationToken.IsCancellationRequested)
            {
                if (shouldAttachExtraTelemetry)
                { attachTelemetry(extraTelemetry, stopwatch, CountKeepItems, CountAddItems, CountReplaceItems, CountRemoveItems, cancellationToken); }

                return new List<ReferenceInfo>();
            }

            lock (lockObject)
            {
                var newReferences = new Dictionary<ReferenceCacheKey, ReferenceInfo>();

                foreach (var r in references)
                {
                    ReferenceCacheKey referenceCacheKey = new ReferenceCacheKey() { ReferenceModuleKey = r.Key };

                    // An entry is reused only when the signature hash is unchanged. In that case
                    // the cached binary is copied onto the fresh item, so FetchReferenceInfoCore
                    // can later serve it from the cache.
                    if (cache.TryGetValue(referenceCacheKey, out ReferenceInfo cachedReference)
                        && r.SignatureHash == cachedReference.SignatureHash)
                    {
                        r.SignatureBinary = cachedReference.SignatureBinary;
                        CountKeepItems++;
                    }
                    else
                    {
                        // A new or changed module means the saved file no longer matches the
                        // contents.
                        isDirty = true;
                        CountAddItems++;
                    }

                    // newReferences starts empty, so Remove only succeeds when the service lists
                    // the same module twice. The later item then replaces the earlier one and
                    // counts as a replace, while each first occurrence counts under RemoveCount.
                    if (newReferences.Remove((referenceCacheKey)))
                    { CountReplaceItems++; }
                    else
                    { CountRemoveItems++; }
                    newReferences.Add(referenceCacheKey, r);
                }

                // Swapping the field drops every module that the service no longer lists.
                cache = newReferences;

                if (shouldAttachExtraTelemetry)
                { attachTelemetry(extraTelemetry, stopwatch, CountKeepItems, CountAddItems, CountReplaceItems, CountRemoveItems, cancellationToken); }

                return newReferences.Values.ToList();
            }
        }

        /// <summary>
        /// Overload taking a logger, for callers that want each load recorded at debug level.
        /// </summary>
        internal ReferenceInfo FetchReferenceInfo(API.IReferencesService service, ObjectKey moduleKey, string moduleExt, Guid moduleSignatureHash, string moduleName, out bool operationSucceeded, ILogger logger = null, CancellationToken cancellationToken = default(CancellationToken))
        { return FetchReferenceInfoCore(service, moduleKey, moduleExt, moduleSignatureHash, moduleName, out operationSucceeded, logger, cancellationToken); }

        /// <summary>
        /// Overload without a logger, so a token can follow the out parameter directly.
        /// RefreshReferences resolves to this one.
        /// </summary>
        internal ReferenceInfo FetchReferenceInfo(API.IReferencesService service, ObjectKey moduleKey, string moduleExt, Guid moduleSignatureHash, string moduleName, out bool operationSucceeded, CancellationToken cancellationToken = default(CancellationToken))
        { return FetchReferenceInfoCore(service, moduleKey, moduleExt, moduleSignatureHash, moduleName, out operationSucceeded, null, cancellationToken); }

        /// <summary>
        /// Returns the cached entry when the cache is enabled, the key exists, the stored hash
        /// equals moduleSignatureHash and a binary is stored. Otherwise it asks the service for
        /// fresh details. operationSucceeded is true for a cache hit and false on cancellation or
        /// on a null or not-OK reply. Exceptions are recorded for the log and then rethrown.
        /// </summary>
        internal ReferenceInfo FetchReferenceInfoCore(API.IReferencesService service, ObjectKey moduleKey, string moduleExt, Guid moduleSignatureHash, string moduleName, out bool operationSucceeded, ILogger logger = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            ObjectKey reqModuleKey = moduleKey;
            string loggerConnectorName = moduleName;
            Guid reqSignatureHash = moduleSignatureHash;
            string reqModuleExt = moduleExt;

            operationSucceeded = true;
            bool fromCache = false;
            bool loggerOperationStatus = operationSucceeded;
            Exception loggerException = null;
            Stopwatch loggerStopwatch = null;

            try
            {
                if (!IsDisabled)
                {
                    lock (lockObject)
                    {
                        ReferenceCacheKey key = new ReferenceCacheKey() { ReferenceModuleKey = reqModuleKey };
                        if (cache.TryGetValue(key, out ReferenceInfo r)
                            && r.SignatureHash == reqSignatureHash
                            && !r.SignatureBinary.IsNullOrEmpty())
                        {
                            fromCache = true;
                            return r;
                        }
                    }
                }

                loggerStopwatch = Stopwatch.StartNew();
                // The network call runs outside the lock and sends the module key in its database
                // form together with the extension.
                var reference = service.RefreshReferenceDetails(reqModuleKey.DatabaseValue(), reqModuleExt, cancellationToken);
                loggerStopwatch.Stop();

                // A cancelled call returns null without touching the cache, so any existing entry
                // survives.
                if (cancellationToken.IsCancellationRequested)
                {
                    operationSucceeded = false;
                    loggerOperationStatus = operationSucceeded;
                    return null;
                }

                lock (lockObject)
                {
                    ReferenceCacheKey key = new ReferenceCacheKey() { ReferenceModuleKey = reqModuleKey };
                    // Only an OK reply that carries a binary is stored; any other reply evicts the
                    // existing entry. Example: an entry stored with hash h1 is requested with h2
                    // and the service fails. The h1 entry is removed, and the failed reply is
                    // returned.
                    if (reference != null && reference.IsOperationStatusOk && !reference.SignatureBinary.IsNullOrEmpty())
                    {
                        cache[key] = reference;
                        isDirty = true;
                    }
                    else if (cache.ContainsKey(key))
                    {
                        cache.Remove(key);
                        isDirty = true;
                    }
                }

                // Cancellation is checked again because it may be requested after the earlier
                // check. A null reply counts as failure.
                operationSucceeded = !cancellationToken.IsCancellationRequested && (reference?.IsOperationStatusOk ?? false);
                loggerOperationStatus = operationSucceeded;

                return reference;
            }
            catch (Exception e)
            {
                loggerException = e;
                throw;
            }
            finally
            {
                // Runs on every exit path, including cache hits and exceptions. The elapsed time
                // stays null on a cache hit, since the stopwatch is never started. The parameters
                // are passed as a delegate, so when to build them is left to the logger.
                logger?.Log(LogLevel.Debug, "Load reference details", () => new TelemetryParameters
                {
                    { nameof(IsDisabled), IsDisabled },
                    { "emittedReference", fromCache },
                    { nameof(reqModuleKey), reqModuleKey.ToString() },
                    { nameof(reqModuleExt), loggerConnectorName },
                    { nameof(reqSignatureHash), reqSignatureHash },
                    { nameof(isDirty), isDirty },
                    { nameof(loggerOperationStatus), loggerOperationStatus },
                    { "IsError", loggerException != null },
                    { "ErrorMessage", loggerException?.Message },
                    { "ErrorStackTrace", loggerException?.StackTrace },
                    { "LoadReferenceDetailsElapsedMilliseconds", loggerStopwatch?.ElapsedMilliseconds },
                    { nameof(cancellationToken.IsCancellationRequested), cancellationToken.IsCancellationRequested }
                });
            }
        }

        /// <summary>
        /// Fills in signature binaries for every cached entry that lacks one, one service call at a
        /// time. Does nothing when signed out or already cancelled.
        /// </summary>
        internal void RefreshReferences(ServerCommunicationsProvider provider, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (!provider.IsLoggedIn || cancellationToken.IsCancellationRequested)
            { return; }

            ReferenceInfo[] references = null;

            // The snapshot is taken under the lock, so the fetches below, which lock on their own,
            // run without holding it.
            lock (lockObject)
            { references = cache.Values.Where(x => x.SignatureBinary.IsNullOrEmpty()).ToArray(); }

            // With nothing missing, the list is refreshed first so that new modules appear as
            // entries without binaries. Unchanged modules keep their binaries and are not fetched
            // again.
            if (references.IsEmpty())
            {
                GetReferenceList(provider.ReferencesService);

                if (cancellationToken.IsCancellationRequested)
                { return; }

                lock (lockObject)
                { references = cache.Values.Where(x => x.SignatureBinary.IsNullOrEmpty()).ToArray(); }
            }

            foreach (var reference in references)
            {
                // Checked before each fetch, so cancellation stops between modules and entries
                // already fetched stay cached.
                if (cancellationToken.IsCancellationRequested)
                { return; }

                // The result and status are discarded; the call is made for its effect of storing
                // or evicting the entry.
                this.FetchReferenceInfo(provider.ReferencesService, reference.Key, reference.Kind, reference.SignatureHash, reference.Name, out _, cancellationToken: cancellationToken);
            }
        }

        /// <summary>
        /// The same ObjectKeyConverter instance serves top-level values and is also handed to the
        /// dictionary converter for its contents.
        /// </summary>
        protected override IList<JsonConverter> GetConverters()
        {
            ObjectKeyConverter objectKeyConverter = new ObjectKeyConverter();
            return new List<JsonConverter>
            {
                objectKeyConverter,
                new DictionaryConverter<ReferenceCacheKey, ReferenceInfo>(new List<JsonConverter> { objectKeyConverter })
            };
        }
    }

    /// <summary>
    /// Dictionary key for the cache. Equality and hashing both use ReferenceModuleKey and
    /// ForIsolated, so two keys match only when both fields agree.
    /// </summary>
    [Serializable]
    public class ReferenceCacheKey: IEquatable<ReferenceCacheKey>
    {
        public ObjectKey ReferenceModuleKey { get; set; }

        /// <summary>
        /// Getter-only with no initializer, so it can only be set at construction. Every key this
        /// file builds leaves it false.
        /// </summary>
        public bool ForIsolated { get; }

        public override bool Equals(object obj)
        {
            // An object that is not a ReferenceCacheKey becomes null and compares unequal.
            return Equals(obj as ReferenceCacheKey);
        }

        public bool Equals(ReferenceCacheKey other)
        {
            return other != null &&
                   EqualityComparer<ObjectKey>.Default.Equals(ReferenceModuleKey, other.ReferenceModuleKey) &&
                   ForIsolated == other.ForIsolated;
        }

        public override int GetHashCode()
        {
            var hashCode = 1763181001;
            // Combines the same two fields that Equals compares, so equal keys always produce
            // equal hashes.
            hashCode = hashCode * -1521134295 + EqualityComparer<ObjectKey>.Default.GetHashCode(ReferenceModuleKey);
            hashCode = hashCode * -1521134295 + ForIsolated.GetHashCode();
            return hashCode;
        }
    }
}
