/*
 * Keeps SQL syntax highlighting definitions on disk, one file per definition hash, and fetches
 * missing ones from the server in the background. SqlHighlightingCache owns the cache directory.
 * On first use it compares the stored built-in default with a freshly serialized one and, if they
 * differ, wipes the directory and rewrites the default under Hash.InvalidHash.
 * HighlightingCacheManager runs a worker thread that takes queued spaces, asks the server for
 * per-entity, staged and production hashes, downloads definitions not yet on disk and raises
 * SpaceUpdated. Callers map an entity to a hash with GetHighlightingHash, then get bytes or a
 * parsed definition, falling back to default definitions when nothing is cached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BridaNia.Communication.ServiceCenter;
using BridaNia.FrameworkExtensions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.Model;
using ServiceStudio.Presenter.QueryEditors;
using ServiceStudio.ServerCommunications;
using ServiceStudio.View;

#region data serialization and deserialization

/// <summary>
/// All disk access is serialized on lock(typeof(SqlHighlightingCache)). Monitor locks are
/// reentrant, so Initialize can take the lock again while GetCachedDefinitionByHash already holds
/// it.
/// </summary>
static class SqlHighlightingCache
{
    #region Constants

    private const string CACHED_HIGHLIGHTING_DEFINITIONS_PATH = "SQLSyntaxHighlightingDefinitions";

    #endregion

    #region Private Fields

    /// <summary>
    /// Volatile flag for the double-checked Initialize; once true it is never reset, so the check
    /// runs once per process.
    /// </summary>
    private static volatile bool m_persistentCacheChecked = false;

    #endregion

    #region Private Methods

    private static byte[] SerializeHighlightingDefinition(SQLHighlightingDefinition definition)
    {
        return SQLSyntaxHighlightingSerializationService.SerializeServiceCenterServiceResponse(definition);
    }

    private static string HighlightingDefinitionsCachePath
    {
        get
        {
            // Recomputed on every access; every cache file lives directly in this directory.
            return Path.Combine(Runtime.Instance.GetResourcesDirectory(true), CACHED_HIGHLIGHTING_DEFINITIONS_PATH);
        }
    }

    private static SQLHighlightingDefinition DefaultSQLHighlightingDefinition
    {
        get
        {
            return new SQLHighlightingDefinition {
                DataTypes = GenericDMLSyntaxHighlightDefinitions.DATA_TYPES,
                Functions = GenericDMLSyntaxHighlightDefinitions.FUNCTIONS,
                Keywords = GenericDMLSyntaxHighlightDefinitions.KEYWORDS,
                Operators = GenericDMLSyntaxHighlightDefinitions.OPERATORS
            };
        }
    }

    /// <summary>
    /// Null bytes are skipped without writing. The directory is created on demand because
    /// Initialize may have deleted it, and any existing file for the hash is overwritten.
    /// </summary>
    private static void ResolveAndSaveToLocalCache(Hash definitionHash, byte[] definition)
    {
        if (definition != null)
        {
            if (!Directory.Exists(HighlightingDefinitionsCachePath))
            {
                Directory.CreateDirectory(HighlightingDefinitionsCachePath);
            }
            File.WriteAllBytes(DefinitionLocalFilename(definitionHash), definition);
        }
    }

    private static void ResolveAndSaveToLocalCache(Hash definitionHash, SQLHighlightingDefinition parseResult)
    {
        ResolveAndSaveToLocalCache(definitionHash, SerializeHighlightingDefinition(parseResult));
    }

    /// <summary>
    /// The file name is the hash's string form, so each hash maps to one file; GetMissingHashes and
    /// GetCachedDefinitionByHash rely on this same mapping.
    /// </summary>
    private static string DefinitionLocalFilename(Hash hash)
    {
        return Path.Combine(HighlightingDefinitionsCachePath, hash.SerializeToString());
    }

    #endregion

    #region Public Methods

    public static byte[] ReadCacheBytes(Hash definitionHash)
    {
        return GetCachedDefinitionByHash(definitionHash);
    }

    public static IEnumerable<Hash> GetMissingHashes(IEnumerable<Hash> hashes)
    {
        lock (typeof(SqlHighlightingCache))
        {
            // ToList runs the filter while the lock is held; a lazy Where would check File.Exists
            // later, outside the lock. Null hashes are dropped and never reported as missing.
            return hashes.Where(h => h != null && !File.Exists(DefinitionLocalFilename(h))).ToList();
        }
    }

    public static void WriteAllDefinitions(IDictionary<Hash, SQLHighlightingDefinition> definitions)
    {
        lock (typeof(SqlHighlightingCache))
        {
            // Each pair is serialized and written; a pair whose serialization gives null is
            // skipped by ResolveAndSaveToLocalCache.
            definitions.Apply(kv => ResolveAndSaveToLocalCache(kv.Key, kv.Value));
        }
    }

    /// <summary>
    /// The unlocked read of the volatile flag avoids locking after the first run; the locked
    /// re-read stops two threads from both rebuilding the cache.
    /// </summary>
    public static void Initialize()
    {
        if (!m_persistentCacheChecked)
        {
            lock (typeof(SqlHighlightingCache))
            {
                if (!m_persistentCacheChecked)
                {
                    // initCache false stops GetCachedDefinitionByHash from calling back into
                    // Initialize. The built-in default is stored under Hash.InvalidHash.
                    byte[] definition = GetCachedDefinitionByHash(Hash.InvalidHash, false);
                    byte[] justParsedDefinition = SerializeHighlightingDefinition(DefaultSQLHighlightingDefinition);
                    // If the built-in default changed or no copy is stored, the whole directory is
                    // deleted, so every downloaded definition must be fetched again; only the new
                    // default is written back. If serialization gave null, nothing is touched.
                    if (justParsedDefinition != null && (definition == null || !CollectionsExtensions.ArrayEquals(justParsedDefinition, definition)))
                    {
                        if (Directory.Exists(HighlightingDefinitionsCachePath))
                            Directory.Delete(HighlightingDefinitionsCachePath, true);
                        ResolveAndSaveToLocalCache(Hash.InvalidHash, justParsedDefinition);
                    }
                    // Set even when nothing was rewritten. An exception before this line leaves it
                    // false, so the next caller retries.
                    m_persistentCacheChecked = true;
                }
            }
        }
    }

    /// <summary>
    /// A null hash gives null without touching disk or running Initialize; a hash with no file also
    /// gives null.
    /// </summary>
    private static byte[] GetCachedDefinitionByHash(Hash definitionHash, bool initCache = true)
    {
        if (definitionHash == null)
            return null;
        string filename = DefinitionLocalFilename(definitionHash);
        lock (typeof(SqlHighlightingCache))
        {
            if (initCache)
                Initialize();
            if (File.Exists(filename))
                return File.ReadAllBytes(filename);
        }
        return null;
    }

    #endregion
}

#endregion

internal class HighlightingCacheManager : IDisposable
{
    #region Fields

    private readonly ServerCommunicationsProvider m_serverCommunicationsProvider;
    /// <summary>
    /// Pending work keyed by space. Queueing a space again before the worker takes it replaces its
    /// reference list instead of adding a second entry. Also the monitor the worker waits on.
    /// </summary>
    private readonly IDictionary<ESpace, IEnumerable<ObjectKey>> m_objectQueue = new Dictionary<ESpace, IEnumerable<ObjectKey>>();
    /// <summary>
    /// Per space key, maps module and entity pairs to definition hashes; filled by the worker and
    /// read by GetHighlightingHash.
    /// </summary>
    private readonly IDictionary<ObjectKey, IDictionary<ModuleKeyAndEntityKeyPair, Hash>> m_modulesToHashes = new Dictionary<ObjectKey, IDictionary<ModuleKeyAndEntityKeyPair, Hash>>();
    
    private volatile Hash m_stagedSyntaxHighlightDefinition;
    private volatile Hash m_productionSyntaxHighlightDefinition;
    private bool m_disposed; 
    private Action<HighlightingCacheManager, ESpace> m_newSyntaxHighlightingDefinition;

    #endregion

    #region Constructor

    public HighlightingCacheManager(ServerCommunicationsProvider serverCommunicationsProvider)
    {
        m_serverCommunicationsProvider = serverCommunicationsProvider;
        // A background thread, so it does not keep the process alive; it runs until woken with an
        // empty queue, as after Dispose.
        var t = new Thread(ObtainLogicalHashesAndDefinitions) { IsBackground = true };
        t.Start();
    } 

    #endregion

    private T SinceApi<T>(Func<T> function)
    {
        try
        {
            if (m_serverCommunicationsProvider.ServerLicensingInfo is ServerLicensingInfo licensingInfo && new Version(licensingInfo.Version.Split(' ')[0]) > new Version(9, 0, 0, 3))
            {
                return function();
            }
        }
        catch
        {
        }
        return default;
    }

    #region Event Handler

    /// <summary>
    /// This event is raised when an existent SQL Syntax definition was updated
    /// </summary>
    public event Action<HighlightingCacheManager, ESpace> SpaceUpdated
    {
        // Lock-free add: it rebuilds the combined delegate from the value read and retries if
        // another thread swapped the field in between, so no concurrent subscription is lost.
        add
        {
            var combination = m_newSyntaxHighlightingDefinition;
            Action<HighlightingCacheManager, ESpace> initialValue;
            do
            {
                initialValue = combination;
                combination = (Action<HighlightingCacheManager, ESpace>)Delegate.Combine(initialValue, value);
            } while (initialValue != Interlocked.CompareExchange(ref m_newSyntaxHighlightingDefinition, combination, initialValue));
        }
        remove
        {
            var combination = m_newSyntaxHighlightingDefinition;
            Action<HighlightingCacheManager, ESpace> initialValue;
            do
            {
                initialValue = combination;
                combination = (Action<HighlightingCacheManager, ESpace>)Delegate.Remove(initialValue, value);
            } while (initialValue != Interlocked.CompareExchange(ref m_newSyntaxHighlightingDefinition, combination, initialValue));
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// This method generates a queue to store a list of object keys that need a check for SQL Syntax Definition
    /// </summary>
    public void QueueSpace(ESpace objectsSpace)
    {
        lock (m_objectQueue)
        {
            if (m_disposed)
                return;
            // The reference keys are copied into a list now, so later changes to References do not
            // alter this request.
            m_objectQueue[objectsSpace] = objectsSpace.References.Select(r => r.ReferenceKey).ToList();
            // Wakes the worker if it is waiting in ObtainLogicalHashesAndDefinitions.
            Monitor.Pulse(m_objectQueue);
        }
    }

    #endregion

    #region Private Methods

    private void ObtainLogicalHashesAndDefinitions()
    {
        try
        {
            // The cache check runs on this thread; a failure is logged and the loop still starts.
            SqlHighlightingCache.Initialize();
        }
        catch (Exception ex)
        {
            OSTrace.Error("Some error occurred while trying to populate initial highlighting cache.", ex);
        }
        while (true)
        {
            try
            {
                KeyValuePair<ESpace, IEnumerable<ObjectKey>> modules;
                Hash stagedSQLSyntaxHighlightingDefinitionHash = null;
                Hash productionSQLSyntaxHighlightingDefinitionHash = null;
                lock (m_objectQueue)
                {
                    if (!m_objectQueue.IsEmpty())
                    {
                        // One space is taken per pass; which entry First returns is not defined by
                        // Dictionary.
                        modules = m_objectQueue.First();
                        m_objectQueue.Remove(modules.Key);
                    }
                    else
                    {
                        modules = default(KeyValuePair<ESpace, IEnumerable<ObjectKey>>);
                        if (m_disposed)
                            return;
                        // Wait releases the lock until QueueSpace or Dispose pulses. An empty
                        // queue after waking means Dispose cleared it, so the thread ends.
                        Monitor.Wait(m_objectQueue);
                        if (m_objectQueue.IsEmpty())
                            return;
                        modules = m_objectQueue.First();
                        m_objectQueue.Remove(modules.Key);
                    }
                }
                // When logged out, the dequeued space is dropped rather than requeued; a later
                // GetHighlightingHash call can queue it again.
                if (!m_serverCommunicationsProvider.IsLoggedIn)
                    continue;
                var definitionHashes = SinceApi(() => m_serverCommunicationsProvider.DataService.GetHighlightingHashesForEntities(modules.Value, out stagedSQLSyntaxHighlightingDefinitionHash, out productionSQLSyntaxHighlightingDefinitionHash));
                // Any missing piece, including the default from SinceApi on older servers, skips
                // the space without updating state or raising the event.
                if (definitionHashes == null || stagedSQLSyntaxHighlightingDefinitionHash == null || productionSQLSyntaxHighlightingDefinitionHash == null)
                    continue;
                m_stagedSyntaxHighlightDefinition = productionSQLSyntaxHighlightingDefinitionHash;
                m_productionSyntaxHighlightDefinition = stagedSQLSyntaxHighlightingDefinitionHash;
                lock (m_modulesToHashes)
                {
                    m_modulesToHashes[modules.Key.Key] = definitionHashes;
                }
                // Staged and production hashes are added so they download together with the entity
                // hashes. Distinct avoids asking twice, and only hashes with no file on disk are
                // requested.
                var concreteHashesThatNeedDownload = SqlHighlightingCache.GetMissingHashes(definitionHashes.Values.Concat(new[] { productionSQLSyntaxHighlightingDefinitionHash, stagedSQLSyntaxHighlightingDefinitionHash })
                    .Distinct());
                var missingDefinitions = SinceApi(() => m_serverCommunicationsProvider.DataService.GetHighlightingDefinitions(concreteHashesThatNeedDownload));
                if (missingDefinitions != null)
                    SqlHighlightingCache.WriteAllDefinitions(missingDefinitions);
                // Raised on the worker thread after the cache is written, so handlers can already
                // read the new definitions.
                if (m_newSyntaxHighlightingDefinition != null)
                    m_newSyntaxHighlightingDefinition(this, modules.Key);
            }
            catch (Exception ex)
            {
                // Errors are logged per item, and the loop moves on to the next queued space.
                OSTrace.Error("Some error occurred while trying to update syntax highlighting definitions: ", ex);
            }
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Uses the first ReferenceEntity dependant that has a logical database. With none, it returns
    /// the production default hash and queues the space while that hash is still unknown. Otherwise
    /// it looks up the dependant's module and entity pair. If the space was not fetched yet, it
    /// queues the space and returns null, which GetDefinitionBytes turns into the default
    /// definition.
    /// </summary>
    public Hash GetHighlightingHash<TReferedEntity>(ESpace entity, IEnumerable<TReferedEntity> dependants) where TReferedEntity : AbstractEntity
    {
        var dependant = dependants.OfType<ReferenceEntity>().FirstOrDefault(re => !string.IsNullOrEmpty(re.LogicalDatabase));
        if (dependant == null)
        {
            Hash defaultHash = m_productionSyntaxHighlightDefinition;
            if (defaultHash == null)
                QueueSpace(entity);
            return defaultHash;
        }
        var key = new ModuleKeyAndEntityKeyPair(dependant.Parent.ReferenceKey, dependant.OriginalKey);
        IDictionary<ModuleKeyAndEntityKeyPair, Hash> entityDependants;
        lock (m_modulesToHashes)
        {
            if (!m_modulesToHashes.TryGetValue(entity.Key, out entityDependants))
            {
                QueueSpace(entity);
                entityDependants = new Dictionary<ModuleKeyAndEntityKeyPair, Hash>();
            }
        }
        return entityDependants.GetValueOrDefault(key);
    }

    public byte[] GetDefinitionBytes(Hash hash)
    {
        // A null hash and a cache miss both fall back to the default bytes, which can themselves
        // be null when nothing is cached.
        return hash == null ? DefaultSyntaxHighlightingDefinition : SqlHighlightingCache.ReadCacheBytes(hash) ?? DefaultSyntaxHighlightingDefinition;
    }

    public BridaniaSQLHighlightingDefinition GetDefinition(Hash hash)
    {
        return SQLSyntaxHighlightingSerializationService.ParseFileContent(GetDefinitionBytes(hash));
    }

    private byte[] DefaultSyntaxHighlightingDefinition
    {
        get
        {
            // Prefers the cached file for the staged hash. If that hash is null or not downloaded,
            // it uses the built-in default written by SqlHighlightingCache.Initialize.
            return SqlHighlightingCache.ReadCacheBytes(m_stagedSyntaxHighlightDefinition) ?? SqlHighlightingCache.ReadCacheBytes(Hash.InvalidHash);
        }
    }
    #endregion

    #region IDisposable Members

    /// <summary>
    /// Clears pending work and pulses, so a waiting worker wakes, finds the queue empty and exits;
    /// QueueSpace ignores any later calls.
    /// </summary>
    public void Dispose()
    {
        lock (m_objectQueue)
        {
            m_disposed = true;
            m_objectQueue.Clear();
            Monitor.Pulse(m_objectQueue);
        }
    }

    #endregion
}
