/*
 * Keeps one reference cache per signed-in user and server, and maintains the caches from two
 * background threads. Callers get a cache through GetReferenceCache, keyed by user name and host,
 * then read or refresh references through it, with timings written into the caller's telemetry.
 * The save thread wakes every five minutes, or when pulsed, and writes caches flagged as modified.
 * The update thread wakes every ten minutes, or after a login notification, and refreshes the
 * caches of logged-in connections. Stop sets a shared flag and pulses both threads so they finish
 * their current pass and exit.
 */
#region Using Directives

using BridaNia.ObjectKeys;

using ServiceStudio.CrashAPI;
using BridaNia.Model.DependenciesProviders;
using ServiceStudio.PluginAPI;
using ServiceStudio.Presenter;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using ServiceStudio.Common.Observability;
using BridaNia.Communication.Identity.Login;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;

#endregion

namespace ServiceStudio.ServerCommunications.References
{
    public class ReferenceCacheManager
    {
        #region Private Members

        /// <summary>
        /// Guards the caches dictionary. It is held only briefly and never across a save or a
        /// refresh.
        /// </summary>
        static readonly object cachesLock = new object();
        /// <summary>
        /// Monitor objects the two worker threads wait on; a pulse on one wakes its thread early.
        /// </summary>
        static object saveLock = new object();
        static object updateLock = new object();
        static string cacheDirectory;

        static readonly IDictionary<string, ReferenceCache> caches = new Dictionary<string, ReferenceCache>();

        const string CacheExtension = ".cache";

        static Thread saveThread;
        static Thread updateThread;

        static readonly int updateInterval;
        static readonly int saveTimeout;
        /// <summary>
        /// Both threads read this after every wake-up. Once it is set, each thread completes the
        /// pass in progress and then leaves its loop.
        /// </summary>
        static bool stopRequested;

        #endregion

        #region Internal Properties

        /// <summary>
        /// Resolved on first use and then reused for every cache file path.
        /// </summary>
        internal static string CacheDirectory { get { return cacheDirectory ?? (cacheDirectory = Runtime.GetReferenceCacheDir()); } }

        #endregion

        #region Plubic Properties

        static ReferenceCacheManager instance;
        /// <summary>
        /// Created lazily on first use. The internal setter lets a replacement instance, for
        /// example one that overrides GetReferenceCache, stand in.
        /// </summary>
        public static ReferenceCacheManager Instance { get => instance ?? (instance = new ReferenceCacheManager()); internal set => instance = value; }

        #endregion

        #region Constructor
        static ReferenceCacheManager()
        {
            saveThread = null;
            updateThread = null;
            saveTimeout = 300_000; // 5 min
            updateInterval = 600_000; // 10 min
            stopRequested = false;
            // With the reference cache disabled no thread is started, so Stop and NotifyNewLogin
            // have nothing to wake.
            if (Settings.Instance.DisableReferenceCache) return;
            // Both threads are background threads, so they never keep the process alive at exit.
            saveThread = new Thread(SaveCachesThreadMethod)
            {
                Name = "References Cache save thread",
                IsBackground = true,
                Priority = ThreadPriority.Lowest
            };
            saveThread.Start();
            updateThread = new Thread(UpdateCachesThreadMethod)
            {
                Name = "References Cache update thread",
                IsBackground = true,
                Priority = ThreadPriority.Lowest
            };
            updateThread.Start();

        }
        #endregion
        #region Public

        /// <summary>
        ///     Returns the the app's references for a given Espace Key.
        /// </summary>
        /// <param name="commProvider">Server Communications provider.</param>
        /// <param name="espaceKey">The key of an Espace.</param>
        /// <param name="appKey">Default key.</param>
        /// <param name="telemetryParameters">Telemetry parameters.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Returns the the app's references for a given Espace Key.</returns>
        public List<ReferenceInfo> GetReferencesList(IReferencesService commProvider, ObjectKey espaceKey,
            ObjectKey appKey, TelemetryParameters telemetryParameters, CancellationToken cancellationToken = default)
        {
            // One stopwatch measures two spans: obtaining the cache and retrieving the list.
            var monitor = Stopwatch.StartNew();
            var cache = GetReferenceCache(commProvider);
            telemetryParameters[TelemetryAttributeName.CacheConfigurationMilliseconds] = monitor.Elapsed.TotalMilliseconds;
            monitor.Restart();
            // ToList runs the retrieval fully inside the timed span, so CacheRetrievalMilliseconds
            // covers all the work rather than a deferred query.
            var result = cache.GetReferenceList(commProvider, espaceKey, appKey, telemetryParameters, cancellationToken).ToList();
            monitor.Stop();
            telemetryParameters[TelemetryAttributeName.CacheRetrievalMilliseconds] = monitor.Elapsed.TotalMilliseconds;

            return result;
        }

        /// <summary>
        /// Uses the cache to retrieve a reference details.
        /// </summary>
        /// <param name="commProvider">Server Communications provider.</param>
        /// <param name="refInfo">The reference</param>
        /// <param name="logger" />        
        /// <param name="cancellationToken"></param>
        /// <returns>Indication if the retrieval successful</returns>
        public bool RefreshReferenceDetails(IReferencesService commProvider, ref ReferenceInfo refInfo,
            ILogger logger = null, CancellationToken cancellationToken = default)
        {
            // Cancellation is checked before and after the fetch. In both cases, and when the
            // fetch reports failure, refInfo is left unchanged.
            if (cancellationToken.IsCancellationRequested)
                return false;
            var cache = GetReferenceCache(commProvider);
            var result = cache.FetchReferenceInfo(commProvider, refInfo.Key, refInfo.ReferenceKind.ToString(),
                refInfo.SignatureHash, refInfo.Name, out var ret, logger, cancellationToken);
            if (!ret) return false;
            if (cancellationToken.IsCancellationRequested) return false;
            // An existing key is kept and only a missing one is taken from the fetched result;
            // every other field is overwritten.
            refInfo.Key ??= result.Key;
            refInfo.Name = result.Name;
            refInfo.Kind = result.Kind;
            refInfo.Description = result.Description;
            refInfo.SignatureHash = result.SignatureHash;
            refInfo.SignatureBinary = result.SignatureBinary;
            refInfo.Is_System = result.Is_System;
            refInfo.JQueryVersion = result.JQueryVersion;
            refInfo.Icon = result.Icon;
            refInfo.RuntimeKind = result.RuntimeKind;
            refInfo.ExtensibilityConfiguration = result.ExtensibilityConfiguration;
            refInfo.AppKey = result.AppKey;
            refInfo.IsOperationStatusOk = result.IsOperationStatusOk;

            return ret;
        }

        public static void NotifyNewLogin()
        {
            // Wakes the update thread early, so references for the new login are refreshed without
            // waiting up to ten minutes.
            NotifyThread(ref updateLock);
        }

        /// <summary>
        /// Stops the thread that writes the references cache file
        /// </summary>
        public static void Stop()
        {
            // The flag is set before pulsing so that woken threads see it. The save thread still
            // writes modified caches once before exiting.
            stopRequested = true;
            NotifyThread(ref saveLock);
            NotifyThread(ref updateLock);
        }
        #endregion
        #region Internal
        public virtual ReferenceCache GetReferenceCache(IReferencesService commProvider)
        {

            // The key is the user name, an at sign and the complete host name. The same user on
            // two servers therefore gets two caches, while connections with the same user and host
            // share one.
            string userKey = GetUserKey(commProvider.LoginInfo);
            string key = userKey;
            ReferenceCache ret = null;
            object lockQuery = cachesLock;
            lock (lockQuery)
            {
                // When the cache is disabled, each call returns a fresh cache with no file path
                // that is never stored, so nothing is shared or persisted.
                if (Settings.Instance.DisableReferenceCache) return new ReferenceCache(key, null);
                // The file name is the key passed through WithoutInvalidChars plus the .cache
                // extension, placed under CacheDirectory.
                if (!caches.ContainsKey(key)) caches.Add(key, new ReferenceCache(key, Path.Combine(CacheDirectory, key.WithoutInvalidChars() + CacheExtension)));
                ret = caches[key];
            }
            return ret;
        }
        #endregion
        #region Private
        private static string GetUserKey(ILoginInfoBase ci)
        {
            var sb = ci.UserName + "@" + ci.HostInfo.GetCompleteHostName();
            return sb;
        }
        #endregion

        #region Thread's managment

        /// <summary>
        /// Cache save thread implementation
        /// </summary>
        static void SaveCachesThreadMethod()
        {
            Runtime.SetupCurrentThreadCulture();
            Runtime.AbortableSafeExecute(ExceptionType.Background, () =>
            {
                object specificLockCopy = saveLock;
                lock (specificLockCopy)
                {
                    while (true)
                    {
                        // Wait releases saveLock while sleeping, which is what lets NotifyThread
                        // acquire it and pulse. It returns after a pulse or after saveTimeout.
                        Monitor.Wait(saveLock, saveTimeout);

                        if (!Settings.Instance.DisableReferenceCache)
                        {
                            ReferenceCache[] cachesToSave;
                            lock (cachesLock)
                            {
                                // The modified caches are copied out under cachesLock, so saving
                                // runs without blocking callers of GetReferenceCache.
                                cachesToSave = caches.Values.Where(ck => ck.IsModified).ToArray();
                            }
                            foreach (var cache in cachesToSave)
                            {
                                try
                                {
                                    cache.Save();
                                }
                                catch (Exception e)
                                {
                                    // A failing cache is logged and skipped, so the rest are still
                                    // saved.
                                    Providers.Instance.GetGeneralLogger().LogException(e);
                                }
                            }
                            cachesToSave = null;
                        }
                        if (stopRequested) break;
                    }
                }
            }, null);

        }

        /// <summary>
        /// Cache update thread implementation
        /// </summary>
        static void UpdateCachesThreadMethod()
        {
            Runtime.SetupCurrentThreadCulture();
            Runtime.AbortableSafeExecute(ExceptionType.Background, () =>
            {
                object lockCopy = updateLock;
                lock (lockCopy)
                {
                    while (true)
                    {
                        Monitor.Wait(updateLock, updateInterval);
                        if (!Settings.Instance.DisableReferenceCache)
                        {
                            try
                            {
                                // Takes the server providers of all aggregators, read as top-level
                                // presenters, keeps the logged-in ones and removes duplicates by
                                // user key, so each cache is refreshed once per pass. ToArray
                                // fixes the list before any cache is looked up.
                                foreach (var e in Runtime.Instance.GetAllAggregators()
                                    .Select(cl => ServerCommunicationsExtensions.Concrete(((IBaseTopLevelPresenter)cl).ServerCommunicationsProvider))
                                    .Where(cm => cm != null && cm.IsLoggedIn)
                                    .Distinct(cn => GetUserKey(cn.LoginInfo))
                                    .ToArray()
                                    .Select(co => Pair.Create(co, Instance.GetReferenceCache(co.ReferencesService))))
                                {
                                    // After Stop, the remaining refreshes in this pass are
                                    // skipped.
                                    if (!stopRequested)
                                    {
                                        try
                                        {
                                            // Each refresh failure is logged on its own, so one
                                            // failing connection does not stop the others.
                                            e.Second.RefreshReferences(e.First, default);
                                        }
                                        catch (Exception exc)
                                        {
                                            Providers.Instance.GetGeneralLogger().LogException(exc);
                                        }
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                // A failure while building the list is logged, and the thread
                                // waits for the next interval.
                                Providers.Instance.GetGeneralLogger().LogException(e);
                            }
                        }
                        if (stopRequested) break;
                    }
                }
            }, null);
        }

        static void NotifyThread(ref object lockCopy)
        {
            object specificLockCopy = lockCopy;
            // TryEnter does not block. It succeeds while the worker sits in Monitor.Wait, which
            // has released the lock, but fails while the worker is in the middle of a pass. In
            // that case no pulse is sent and the worker wakes on its timer; a pending Stop is
            // still seen when that pass ends.
            if (Monitor.TryEnter(specificLockCopy))
            {
                try
                {
                    Monitor.Pulse(specificLockCopy);
                }
                finally
                {
                    Monitor.Exit(specificLockCopy);
                }
            }
        }


        #endregion

    }
}
