using LiteDB;
using Newtonsoft.Json;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.Enumerations;
using BridaNia.Model.UI;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Telemetry;
using ServiceStudio.Plugins.Templates.Common.Model;
using ServiceStudio.Plugins.Templates.Common.TemplatesStorage;
using SQLite;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using Tasks = System.Threading.Tasks;

namespace ServiceStudio.Plugins.Templates.Common
{
    internal abstract class AbstractTemplatesManager
    {
        private const string TemplatesFolder = "Templates";
        private const string TemplatesModulesFolder = "Modules";
        private const string TemplatesDBName = "Templates.db";
        /// <summary>
        /// A named mutex shared by every process on the machine, so only one of them upgrades the
        /// LiteDB file at a time.
        /// </summary>
        private const string UpgradeMutexName = @"Global\systemWideMutexForLiteDBUpgrade"; //WM-35168:To avoid conflicts when upgrading the database
        private static readonly object StorageLock = new();
        private static readonly object UseCaseLock = new();

        // Feature toggles
        private const string OPTIMIZE_SQLITE_TEMPLATES_STORAGE = "2d31ef08-c884-592d-b3aa-81fa07099295";
        private const string OPTIMIZE_PARALLEL_TEMPLATES_STORAGE_SYNC = "b6d5775c-bd26-57b1-93f5-2efc03676289";
        private const string RELOAD_BUNDLES_ONLY_WHEN_CHANGED = "28d5a699-a59e-53f5-9f5e-8061472ab939";
        private const string ADAPTIVE_TEMPLATES_STORAGE_SYNC = "bc369f0b-c615-541b-8f3c-29bd057e233b";
        private const string DOWNLOAD_TEMPLATE_MODULES_MAX_CONCURRENT_REQUESTS = "3ec08acd-369b-5891-b201-ad24f77802e6";

        // Sync only operations - compare BundleKeys identity to avoid re-reading bundles from storage
        private static readonly ConcurrentDictionary<string, LoadedBundleKeys> BundleKeysByServer = new();

        // Hostnames with a templates update in flight, where disk bundles might not be the loaded ones
        private static readonly ConcurrentDictionary<string, int> UpdatesInFlight = new();

        private const int LiteDBRetryDelayMs = 100;
        private const int MaxLiteDBRetries = 5;

        private static Mutex upgradeMutex;
        /// <summary>
        /// One slot fewer than the processor count, but never below one. For example, 8 processors
        /// give 7 concurrent module upgrades, and 1 processor gives 1.
        /// </summary>
        private static readonly Lazy<IAsyncThrottler> DownloadThrottler = new(() => new AsyncThrottler(Math.Max(Environment.ProcessorCount - 1, 1)));
        private static readonly Lazy<IAsyncThrottler> SequentialThrottler = new(() => new AsyncThrottler(1));
        private static readonly Lazy<IAsyncThrottler> LiteDbSequentialThrottler = new(() => new AsyncThrottler(1));
        internal static ConcurrentDictionary<string, Task> PendingLoadingTasks { get; set; } = new();
        internal static ConcurrentDictionary<string, IList<TemplatesBundle>> LoadedTemplateBundles { get; set; } = new();
        internal ConcurrentDictionary<string, IESpace> LoadedModules { get; set; }
        internal TemplatesService Service { get; set; }
        protected Task ModulesLoadingTask = Task.CompletedTask;
        internal readonly string PluginId;
        protected static readonly Telemetry Telemetry = new(typeof(AbstractTemplatesManager).Assembly);

        // Loggers
        private static readonly TemplateStorageLogger LiteDbLogger = new("LiteDB Templates Storage");
        private static readonly TemplateStorageLogger SqliteLogger = new("SQLite Templates Storage");
        private static readonly TemplateStorageLogger ErrorLogger   = new("Templates Manager");

        private const string LOG_COMPONENT_NAME = "Templates Manager";

        /// <summary>
        /// Runs once per process, before any manager is created, so the LiteDB file is upgraded
        /// before the first storage is opened.
        /// </summary>
        static AbstractTemplatesManager()
        {
            if (ShouldRunDBUpgrade())
            {
                RunDBUpgrade();
            }
        }

        /// <summary>
        /// Only a Templates.db file that exists and is not empty needs upgrading. A missing or
        /// zero-length file means there is nothing to convert.
        /// </summary>
        private static bool ShouldRunDBUpgrade()
        {
            //WM-35168:Skip the startup upgrade when there is no target DB - real upgrades leave a non-empty Templates.db
            try
            {
                var dbFile = new FileInfo(ConnectionString(forUpgrade: true).Filename);
                // Building the connection string also creates the Templates/Modules folders, so a
                // first run leaves the folders behind even though this returns false.
                return dbFile.Exists && dbFile.Length > 0;
            }
            catch (Exception ex)
            {
                Telemetry.Event("Exception", "TemplatesManager", new TelemetryParameters
                {
                    {"exceptionMsg", ex.Message},
                    {"stackTrace", ex.StackTrace}
                });
                return false;
            }
        }

        /// <summary>
        /// Opens the LiteDB file once with Upgrade set, while holding the system-wide mutex, so
        /// concurrent processes never upgrade the same file together.
        /// </summary>
        private static void RunDBUpgrade()
        {
            try
            {
                upgradeMutex = CreateOrOpenMutex(UpgradeMutexName);
            }
            catch (Exception ex)
            {
                Telemetry.Event("Exception", "TemplatesManager", new TelemetryParameters
                    {
                        { "exceptionMsg", ex.Message },
                        { "stackTrace", ex.StackTrace}
                    }
                );
                // Without the mutex the upgrade is skipped entirely, and the first storage open
                // then has to deal with the file as it is.
                return;
            }

            bool dbUpgraded = false;
            int retryCount = 0;
            TimeSpan retryDelay = TimeSpan.FromSeconds(1);

            // Each wait lasts up to one second. A timeout sleeps another second and tries again
            // without counting as a failure. An exception ends the loop once more than
            // MaxLiteDBRetries attempts have been made.
            while (!dbUpgraded)
            {
                // The counter grows on every attempt, timeouts included, but it is checked only
                // after an exception.
                retryCount++;

                try
                {
                    if (upgradeMutex.WaitOne(retryDelay))
                    {
                        try
                        {
                            // Opening and disposing the database is enough to perform the upgrade,
                            // because the connection string sets Upgrade.
                            using var db = new LiteDatabase(ConnectionString(forUpgrade: true));

                            dbUpgraded = true;
                        }
                        finally
                        {
                            // Released in finally so a failed open never leaves the mutex held by
                            // this process.
                            upgradeMutex.ReleaseMutex();
                        }
                    }
                    else
                    {
                        Thread.Sleep(retryDelay);
                    }
                }
                catch (Exception)
                {
                    if (retryCount > MaxLiteDBRetries)
                    {
                        break;
                    }
                }
            }
        }

        //See WM-35432, exposing the mutex via MutexSecurity to be accessed by anyone.
        private static Mutex CreateOrOpenMutex(string mutexName)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                var fileSecurity = new MutexAccessRule(
                    new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                    MutexRights.FullControl,
                    AccessControlType.Allow);
                var security = new MutexSecurity();
                security.AddAccessRule(fileSecurity);
                // Creates the mutex or opens the existing one with the same name. Whether it was
                // created is not used.
                return MutexAcl.Create(false, mutexName, out bool created, security);
            }
            else
            {
                // Outside Windows no ACL applies. An existing named mutex is reused, otherwise a
                // new one is created without being owned.
                if (!Mutex.TryOpenExisting(mutexName, out var mutex))
                {
                    mutex = new(initiallyOwned: false, mutexName);
                }
                return mutex;
            }
        }

        /// <summary>
        /// Every manager instance subscribes to connection changes, and each change starts a
        /// background load for that workspace and connection.
        /// </summary>
        protected AbstractTemplatesManager(TemplatesService service, string pluginId)
        {
            Service = service;
            PluginId = pluginId;
            LoadedModules = new ConcurrentDictionary<string, IESpace>();
            //Subscribe event triggered when connection in use changes
            ServerConnection.ConnectionToServerChanged += (IWorkspace workspace, ServerConnection connection) =>
            {
                //WM-35501:Avoid blocking UI by doing this work in background
                Task.Run(() =>
                {
                    //Waiting for company details to be loaded so we can detect if we are inside IDE or something else
                    workspace.WaitForCompanyDetails();
                    LoadTemplatesOnBackground(workspace, connection);
                });
            };
        }

        protected abstract bool CanLoadTemplateModule(TemplatesBundle templateBundle);

        /// <summary>
        ///     Gets the instance of the templates storage. If tryReadOnly is true, it will try to open the storage in read-only mode,
        ///     which allows multiple instances to read at the same time. Our policy is to not re-try reading for read-only, since the first op
        ///     to write will also wait/handle lock for us, and that one will support a retry.
        /// </summary>
        /// <param name="tryReadOnly">When true, tries to open the storage in read-only; if the file does not exist, falls back to read/write.</param>
        /// <returns>The storage instance (LiteDB or SQLite, based on optimizations).</returns>
        internal virtual ITemplatesStorage GetOrCreateStorage(bool tryReadOnly = false)
        {
            // The toggle is read on every call, so successive storages may use different backends
            // if the toggle changes. Callers dispose each storage after use.
            return WorkspaceProvider.Features.IsFeatureEnabled(OPTIMIZE_SQLITE_TEMPLATES_STORAGE)
                ? new SqliteTemplatesStorage(SqliteLogger, tryReadOnly)
                : new LiteDbTemplatesStorage(LiteDbLogger, tryReadOnly);
        }

        /// <summary>
        /// UC3.2 -> Get the blocks and/or templates
        /// </summary>
        public virtual IEnumerable<TemplatesBundle> GetFilteredTemplatesBundlesList(IWorkspace? workspace, SegmentationKind kind)
        {
            // With no workspace or no connection, nothing is refreshed and the result is always
            // empty.
            ServerConnection? server = workspace?.ServerConnection;
            if (server != null)
            {
                // The refresh happens outside UseCaseLock. Only the read of the loaded list is
                // guarded.
                RefreshTemplateBundlesIfChanged(server);
            }
            lock (UseCaseLock)
            {
                return FilterTemplatesList(kind, server);
            }
        }

        internal virtual Task LoadTemplatesOnBackground(IWorkspace workspace, ServerConnection? server)
        {
            // Unattended workspaces never load templates, and the returned task is already
            // completed.
            if (workspace.IsUnattended)
            {
                Log("Templates won't be loaded. Unattended aggregator.");
                return Task.CompletedTask;
            }

            Log("Loading bundles data asynchronously");

            //Get use case (only bundles of that use case are going to be loaded at first)
            string useCase = workspace.GetAppUseCase() ?? string.Empty;

            // At most one load runs per use case. A workspace without a use case shares the
            // empty-string entry with other such workspaces.
            if (!PendingLoadingTasks.ContainsKey(useCase))
            {
                //Check for updates and raise event if exists new version of template bundles
                Task result = WorkspaceProvider.Features.IsFeatureEnabled(OPTIMIZE_PARALLEL_TEMPLATES_STORAGE_SYNC)
                    ? LoadTemplateBundlesAsync(server, useCase)
                    : Task.Run(() => LoadTemplateBundles(server, useCase));

                // A second caller that passes the ContainsKey check at the same moment still
                // starts its own load. Only the first task is registered.
                PendingLoadingTasks.TryAdd(useCase, result);
                // The entry is removed once the task ends, whether it succeeded, faulted or was
                // cancelled, so the next connection change can load again.
                result.ContinueWith(_ =>
                {
                    //The task has finished
                    return PendingLoadingTasks.TryRemove(useCase, out _);
                });
                return result;
            }

            return Task.CompletedTask;
        }

        [Obsolete("Please use async version")]
        internal virtual void LoadTemplateBundles(ServerConnection? server, string useCase)
        {
            //Compare existing and server metadata in order to cache only new and updated bundles
            IEnumerable<TemplatesBundleKey> missingBundles = CheckUpdatesTemplateBundles(server);
            // The returned list is the full server list whenever anything changed, and is empty
            // when nothing changed or the check failed.
            if (missingBundles.Any())
            {
                UpdateTemplateBundles(server, missingBundles, useCase);
            }
            //We need to refresh even if missingBundles.Count == 0 because a new client/server connection may have new IPackages
            RefreshTemplateBundlesIfChanged(server);
        }

        internal virtual async Task LoadTemplateBundlesAsync(ServerConnection? server, string useCase)
        {
            //Compare existing and server metadata in order to cache only new and updated bundles
            IEnumerable<TemplatesBundleKey> missingBundles = CheckUpdatesTemplateBundles(server);
            if (missingBundles.Any())
            {
                await UpdateTemplateBundlesAsync(server, missingBundles, useCase).ConfigureAwait(false);
            }
            //We need to refresh even if missingBundles.Count == 0 because a new client/server connection may have new IPackages
            RefreshTemplateBundlesIfChanged(server);
        }

        /// <summary>
        /// A null server short-circuits to an empty list before any storage access.
        /// </summary>
        internal virtual IEnumerable<TemplatesBundleKey> CheckUpdatesTemplateBundles(ServerConnection? server)
        {
            Log("Checking for new bundles information for server '" + (server?.HostName ?? "(null)") + "'");
            if (server == null)
            {
                return Enumerable.Empty<TemplatesBundleKey>();
            }

            // StorageLock is static, so checks and synchronous updates across all manager
            // instances are serialized.
            lock (StorageLock)
            {
                return InnerCheckUpdatesTemplateBundles(server);
            }
        }

        private IEnumerable<TemplatesBundleKey> InnerCheckUpdatesTemplateBundles(ServerConnection server)
        {
            try
            {
                using ITemplatesStorage storage = GetOrCreateStorage(tryReadOnly: true);
                // A server never cached before is treated as having no bundle keys, so every
                // server bundle counts as missing.
                var cachedBundles = storage.GetServerTemplates(server.HostName) ?? new ServerTemplates
                {
                    ServerHostname = server.HostName.ToLowerInvariant(),
                    BundleKeys = Enumerable.Empty<TemplatesBundleKey>()
                };
                // A null service, or a service returning null, means no bundles metadata. The
                // cache is then left untouched, and no bundle counts as deleted either.
                List<TemplatesBundleKey>? serverBundles = Service?.GetTemplatesBundlesList(server, PluginId)?.ToList();

                if (serverBundles == null) //There are no bundles metadata on server
                {
                    Log("No bundles metadata for server '" + server.HostName + "'");
                    return Enumerable.Empty<TemplatesBundleKey>();
                }

                IList<TemplatesBundle> existingBundles = storage.GetTemplateBundles(cachedBundles.BundleKeys);

                // A bundle is missing when no cached bundle has an equal ComposedKey, so a changed
                // hash makes a bundle missing even though its key is known.
                GetMissingTemplates(serverBundles, existingBundles, out var _, out var missingBundles);
                // A bundle is deleted when it is cached but no server entry equals its
                // ComposedKey.
                GetDeletedTemplates(serverBundles, existingBundles, out var deletedBundles);
                Log($"Found {missingBundles.Count} updated bundles for server '{server?.HostName ?? "(null)"}'");
                Log($"Found {deletedBundles.Count} deleted bundles for server '{server?.HostName ?? "(null)"}'");

                // The whole server list is returned, not only the missing bundles, because the
                // update stores it as the new set of bundle keys for the server.
                if (missingBundles.Any() || deletedBundles.Any())
                {
                    return serverBundles;
                }

            }
            catch (Exception ex) when (IsStorageException(ex) || IsJsonParsingException(ex))
            {
                //Self-heal: the cache is corrupted, delete it and surface as if we need to refresh (will re-fetch).
                DeleteTemplatesStorage(ex);
            }

            // Reached when nothing changed or after a self-heal. In both cases the caller skips
            // the update and only refreshes.
            return Enumerable.Empty<TemplatesBundleKey>();
        }

        [Obsolete("Please use async version")]
        internal virtual bool UpdateTemplateBundles(ServerConnection? server, IEnumerable<TemplatesBundleKey> templatesLists, string useCase)
        {
            Log("Updating bundles information for server '" + (server?.HostName ?? "(null)") + "'");
            if (server == null)
            {
                return false;
            }

            bool isReloadOnlyWhenChangedEnabled = WorkspaceProvider.Features.IsFeatureEnabled(RELOAD_BUNDLES_ONLY_WHEN_CHANGED);
            // Marks the host as updating until disposed, so reads that find bundles already loaded
            // keep them instead of reloading from a storage that is still changing.
            using var updateScope = new UpdateInFlightScope(server.HostName);

            Stopwatch stopwatch = Stopwatch.StartNew();
            TemplatesTelemetry.TemplateStatistics templateStatistics = new TemplatesTelemetry.TemplateStatistics();

            lock (StorageLock)
            {
                using ITemplatesStorage storage = GetOrCreateStorage();

                // A server never cached before starts from an empty record that is then filled and
                // inserted.
                var cachedBundles = storage.GetServerTemplates(server.HostName) ?? new ServerTemplates
                {
                    ServerHostname = server.HostName.ToLowerInvariant(),
                    BundleKeys = Enumerable.Empty<TemplatesBundleKey>()
                };

                // Only Key and Hash are kept in the server record. Other fields of the incoming
                // keys, such as UseCase, are not stored.
                cachedBundles.BundleKeys = templatesLists
                    .Select(ti => new TemplatesBundleKey
                    {
                        Hash = ti.Hash,
                        Key = ti.Key
                    })
                    .ToList();

                // The server metadata is written before any download, so the stored keys can name
                // bundles that are not stored yet. Those become the MissingKeys that later
                // refreshes look up.
                storage.UpdateOrInsertServerTemplates(cachedBundles);
                Log("Cache updated with bundles metadata for server '" + server.HostName + "'");

                // Bundles matching the new keys are read back, and the rest are downloaded below.
                IList<TemplatesBundle> existingBundles = storage.GetTemplateBundles(cachedBundles.BundleKeys);
                GetMissingTemplates(templatesLists, existingBundles, out var templates, out var missingBundles);
                IList<TemplatesBundleKey> bundleKeys = missingBundles;
                // Collects only the freshly downloaded bundles, for telemetry. templates holds the
                // existing bundles plus the downloads.
                BlockingCollection<TemplatesBundle> updatedTemplates = new BlockingCollection<TemplatesBundle>();
                // Any bundle with a null UseCase marks a polyml server, and then no use-case
                // bundles are downloaded first.
                if (!templatesLists.Any(t => t.UseCase == null)) //WM-34518: If use case is null it means there are bundles from polyml servers
                {
                    List<TemplatesBundleKey> useCaseBundles = new List<TemplatesBundleKey>();
                    // Without a use case the priority list stays empty, so every missing bundle
                    // goes to the second download.
                    if (!string.IsNullOrEmpty(useCase))
                    {
                        useCaseBundles = missingBundles.Where(b => b.UseCase == useCase).ToList();
                        // Bundles of the app's use case are downloaded first and the rest
                        // afterwards. Except removes exactly the use-case entries.
                        bundleKeys = missingBundles.Except(useCaseBundles).ToList(); //Store first missing bundles for use case app
                    }
                    // Held while the use-case bundles download and are published, so
                    // GetFilteredTemplatesBundlesList waits instead of reading a half-filled list.
                    lock (UseCaseLock)
                    {
                        // A false result means a bundle came back null from the server. The method
                        // returns at once, and the server keys already written stay in place.
                        if (!DownloadMissingTemplates(server, useCaseBundles, templates, updatedTemplates))
                        {
                            return false;
                        }
                        //LoadedTemplateBundles is only updated with the bundles of the use case, others are not loaded yet
                        LoadedTemplateBundles[server.HostName.ToLowerInvariant()] = templates.ToList();
                        Log($"Bundles of use case '{useCase}' are loaded first for server '{server.HostName}', the rest of bundles are still being cached...");
                        //Update statistics regarding use case
                        stopwatch.Stop();
                        templateStatistics.UpdateUseCaseCacheDuration = stopwatch.Elapsed;
                        // The stopwatch restarts here, so UpdateCacheDuration below is the
                        // use-case time plus the remaining time.
                        stopwatch.Restart();
                        templateStatistics.UseCase = useCase;
                        templateStatistics.UseCaseTemplateBundleCount = updatedTemplates.Count();
                        templateStatistics.UseCaseScreenTemplateCount = updatedTemplates.SelectMany(t => t.ScreenTemplates).Count();
                        templateStatistics.UseCaseEmailTemplateCount = updatedTemplates.SelectMany(t => t.EmailTemplates).Count();
                        templateStatistics.UseCaseAcceleratorCount = updatedTemplates.SelectMany(t => t.SampleBlocks).Count();
                    }
                }
                if (!DownloadMissingTemplates(server, bundleKeys, templates, updatedTemplates))
                {
                    return false;
                }
                // All bundles, old and new, are written back in one call after every download has
                // finished.
                storage.UpdateOrInsertTemplateBundles(templates);
                // The scope is disposed before the reload so the host no longer counts as updating
                // when the reload and later refreshes run. The using declaration disposing again
                // is a no-op.
                updateScope.Dispose();
                Log("Cache updated with Bundles information for server '" + server.HostName + "'");
                stopwatch.Stop();
                // For example, 2 s for the use-case bundles and 5 s for the rest give an
                // UpdateCacheDuration of 7 s.
                templateStatistics.UpdateCacheDuration = templateStatistics.UpdateUseCaseCacheDuration.Add(stopwatch.Elapsed);
                TemplatesTelemetry.SendTemplateTelemetry(templateStatistics, server.HostName, updatedTemplates.ToList());
                if (isReloadOnlyWhenChangedEnabled)
                {
                    ReloadUpdatedTemplateBundles(storage, server);
                }
                // missingBundles was computed before the downloads, so the event fires whenever
                // something was missing, even if some downloads failed.
                if (missingBundles.Any()) // NOT .Count = Extension on IEnumerable
                {
                    PluginProvider.RaiseTemplatesUpdated();
                }
                //WM-35039:Delete templates not used. For each server/useCase that we connect to the number of bundles are different of previous ones, so some old bundles will not be used anymore.
                storage.DeleteUnusedTemplates();
                return true;
            }
        }

        /// <summary>
        /// All async updates from every instance run one at a time through SequentialThrottler,
        /// instead of holding StorageLock.
        /// </summary>
        internal virtual async Task UpdateTemplateBundlesAsync(ServerConnection? server, IEnumerable<TemplatesBundleKey> templatesLists, string useCase)
        {
            Log("Updating bundles information for server '" + (server?.HostName ?? "(null)") + "'");
            if (server == null)
            {
                return;
            }

            bool isReloadOnlyWhenChangedEnabled = WorkspaceProvider.Features.IsFeatureEnabled(RELOAD_BUNDLES_ONLY_WHEN_CHANGED);

            Stopwatch stopwatch = Stopwatch.StartNew();
            TemplatesTelemetry.TemplateStatistics templateStatistics = new TemplatesTelemetry.TemplateStatistics();

            await SequentialThrottler.Value.RunCappedAsyncTask(async () =>
            {
                IList<TemplatesBundleKey> useCaseBundles = new List<TemplatesBundleKey>();
                BlockingCollection<TemplatesBundle> updatedTemplates = new BlockingCollection<TemplatesBundle>();

                bool isPolymlServer = templatesLists.Any(t => t.UseCase == null);

                using ITemplatesStorage storage = GetOrCreateStorage();

                var cachedBundles = storage.GetServerTemplates(server.HostName) ?? new ServerTemplates
                {
                    ServerHostname = server.HostName.ToLowerInvariant(),
                    BundleKeys = Enumerable.Empty<TemplatesBundleKey>()
                };

                cachedBundles.BundleKeys = templatesLists
                    .Select(ti => new TemplatesBundleKey
                    {
                        Hash = ti.Hash,
                        Key = ti.Key
                    })
                    .ToList();

                storage.UpdateOrInsertServerTemplates(cachedBundles);
                Log("Cache updated with bundles metadata for server '" + server.HostName + "'");
                // With the reload toggle, only bundles under the new server keys are read. Without
                // it, every stored bundle is read, so bundles from other servers are kept in
                // templates too.
                IList<TemplatesBundle> existingBundles = isReloadOnlyWhenChangedEnabled
                    ? storage.GetTemplateBundles(cachedBundles.BundleKeys)
                    : storage.GetAllTemplateBundles().ToList();
                GetMissingTemplates(templatesLists, existingBundles, out var templates, out var missingBundles);
                IList<TemplatesBundleKey> bundleKeys = missingBundles;

                // With a polyml server or no use case, the use-case download below runs on an
                // empty list and does nothing.
                if (!isPolymlServer && !string.IsNullOrEmpty(useCase)) //WM-34518: If use case is null it means there are bundles from polyml servers
                {
                    useCaseBundles = missingBundles.Where(b => b.UseCase == useCase).ToList();
                    bundleKeys = missingBundles.Except(useCaseBundles).ToList(); //Store first missing bundles for use case app
                }
                // The use-case bundles are downloaded and stored before the in-memory list is
                // published.
                await DownloadMissingTemplatesAsync(storage, server, useCaseBundles, templates, updatedTemplates).ConfigureAwait(false);
                // A polyml server publishes nothing here and relies on the reload at the end,
                // which runs only when the reload toggle is on.
                if (!isPolymlServer)
                {
                    lock (UseCaseLock)
                    {
                        string hostname = server.HostName.ToLowerInvariant();
                        List<TemplatesBundle> useCaseTemplates = templates.ToList();
                        //LoadedTemplateBundles is only updated with the bundles of the use case, others are not loaded yet
                        LoadedTemplateBundles[hostname] = useCaseTemplates;
                        if (isReloadOnlyWhenChangedEnabled)
                        {
                            // Recording the keys with the published list lets later refreshes see
                            // which keys are still missing and read just those.
                            RememberBundleKeys(hostname, useCaseTemplates, cachedBundles.BundleKeys.ToList());
                        }
                        Log($"Bundles of use case '{useCase}' are loaded first for server '{server.HostName}', the rest of bundles are still being cached...");
                        //Update statistics regarding use case
                        stopwatch.Stop();
                        templateStatistics.UpdateUseCaseCacheDuration = stopwatch.Elapsed;
                        stopwatch.Restart();
                        templateStatistics.UseCase = useCase;
                        templateStatistics.UseCaseTemplateBundleCount = updatedTemplates.Count();
                        templateStatistics.UseCaseScreenTemplateCount = updatedTemplates.SelectMany(t => t.ScreenTemplates).Count();
                        templateStatistics.UseCaseEmailTemplateCount = updatedTemplates.SelectMany(t => t.EmailTemplates).Count();
                        templateStatistics.UseCaseAcceleratorCount = updatedTemplates.SelectMany(t => t.SampleBlocks).Count();
                    }
                }
                // templates is shared with the first download, so it ends up holding the existing
                // bundles plus both download batches.
                await DownloadMissingTemplatesAsync(storage, server, bundleKeys, templates, updatedTemplates).ConfigureAwait(false);
                Log("Cache updated with Bundles information for server '" + server.HostName + "'");
                stopwatch.Stop();
                templateStatistics.UpdateCacheDuration = templateStatistics.UpdateUseCaseCacheDuration.Add(stopwatch.Elapsed);
                TemplatesTelemetry.SendTemplateTelemetry(templateStatistics, server.HostName, updatedTemplates.ToList());
                if (isReloadOnlyWhenChangedEnabled)
                {
                    ReloadUpdatedTemplateBundles(storage, server);
                }
                if (missingBundles.Any()) // NOT .Count = Extension on IEnumerable
                {
                    PluginProvider.RaiseTemplatesUpdated();
                }
                //WM-35039:Delete templates not used. For each server/useCase that we connect to the number of bundles are different of previous ones, so some old bundles will not be used anymore.
                storage.DeleteUnusedTemplates();
            });
        }

        /// <summary>
        /// A bundle that comes back null stops the loop and makes the method return false. An
        /// exception is only logged, and the loop goes on.
        /// </summary>
        [Obsolete("Please use async version")]
        private bool DownloadMissingTemplates(ServerConnection server, IEnumerable<TemplatesBundleKey> missingBundles, BlockingCollection<TemplatesBundle> templates, BlockingCollection<TemplatesBundle> updatedTemplates)
        {
            // Three concurrent downloads when adaptive sync is enabled, otherwise one at a time.
            int maxConcurrentDownloads = WorkspaceProvider.Features.IsFeatureEnabled(ADAPTIVE_TEMPLATES_STORAGE_SYNC)
                ? 3
                //WM-36345:Avoid parallel requests to the templates storage if adaptive sync is not enabled
                : 1;

            var parallelResult = Tasks.Parallel.ForEach(missingBundles,
                                                        new ParallelOptions { MaxDegreeOfParallelism = maxConcurrentDownloads },
                                                        (TemplatesBundleKey bundleInfo, ParallelLoopState state) =>
            {
                try
                {
                    TemplatesBundle? bundle = DownloadAndCacheMissingBundle(bundleInfo, server);
                    if (bundle == null)
                    {
                        state.Break();
                        return;
                    }
                    templates.Add(bundle);
                    updatedTemplates.Add(bundle);
                }
                catch (Exception ex)
                {
                    Log(ex, $"Exception updating local data for Bundle '{bundleInfo}'");
                }
            });

            // IsCompleted is false only when Break was called, meaning the server returned no
            // bundle.
            return parallelResult.IsCompleted;
        }

        private async Task DownloadMissingTemplatesAsync(ITemplatesStorage storage, ServerConnection server, IEnumerable<TemplatesBundleKey> missingBundles, BlockingCollection<TemplatesBundle> templates, BlockingCollection<TemplatesBundle> updatedTemplates)
        {
            // A new throttler is built on every call, capped by the feature value for the download
            // concurrency.
            await Task.WhenAll(new AsyncThrottler(WorkspaceProvider.Features.GetValue<int>(DOWNLOAD_TEMPLATE_MODULES_MAX_CONCURRENT_REQUESTS))
                                .SetupCappedAsyncTasks(missingBundles,
                                            bundleInfo => DownloadMissingBundleAsync(bundleInfo, server))
                                .Select(async bundleTask =>
                                            {
                                                try
                                                {
                                                    // A failed fetch yields null, and the dereferences
                                                    // that follow throw into the catch below, so that
                                                    // bundle is skipped and only logged.
                                                    TemplatesBundle? bundle = await bundleTask.ConfigureAwait(false);
                                                    // Module upgrades and the later processing share
                                                    // DownloadThrottler, so they never exceed the
                                                    // processor-based cap across all downloads.
                                                    TemplatesHelper.SetBundleKey(bundle);

                                                    //WM-35606:Parallelizing module upgrade and save to reduce the cache time of templates
                                                    (BridaNia.Model.IESpace upgradedModule, byte[] espace) = await DownloadThrottler.Value.RunCappedAsyncTask(bundle, UpgradeAndSaveModule).ConfigureAwait(false);

                                                    Log($"Saving Bundle '{bundle}' to disk");
                                                    // Only the file name is known when this returns. The
                                                    // file itself is written in the background, so it
                                                    // may not exist yet when the bundle is stored.
                                                    bundle.FileName = SaveTemplateModuleToDiskAsync(espace);

                                                    // Fills UseCase, RuntimeKind and the template lists
                                                    // from the upgraded module, before the bundle is
                                                    // added and stored.
                                                    await DownloadThrottler.Value.RunCappedAsyncTask((upgradedModule, bundle), t => FinishProcessingModule(upgradedModule, bundle)).ConfigureAwait(false);

                                                    // Closing the module is not awaited, so storing the
                                                    // bundle does not wait for it.
                                                    _ = DownloadThrottler.Value.RunCappedAsyncTask(upgradedModule, ti => Task.Run(ti.Close));

                                                    if (bundle != null)
                                                    {
                                                        templates.Add(bundle);
                                                        updatedTemplates.Add(bundle);
                                                    }

                                                    // Storage writes go through a throttler with a
                                                    // single slot, so concurrent downloads never write
                                                    // to the storage at the same time.
                                                    await LiteDbSequentialThrottler.Value.RunCappedAsyncTask(() =>
                                                        //WM-35593:Moving cache save to a single background task
                                                        Task.Run(() =>
                                                        {
                                                            storage.UpdateOrInsertTemplateBundle(bundle);
                                                        })
                                                    );
                                                }
                                                catch (Exception ex)
                                                {
                                                    Log(ex, $"Exception updating local data for Bundle");
                                                }
                                            })).ConfigureAwait(false);
        }

        [Obsolete("Please use async version")]
        private TemplatesBundle? DownloadAndCacheMissingBundle(TemplatesBundleKey bundleInfo, ServerConnection server)
        {
            Log($"Local data for Bundle '{bundleInfo}' is missing or outdated");
            // A null service or a missing module gives null, which the caller treats as a stopped
            // download.
            var bundle = Service?.GetTemplatesModule(server, bundleInfo.Key, PluginId);
            if (bundle == null)
            {
                return null;
            }
            TemplatesHelper.SetBundleKey(bundle);
            Log($"Saving Bundle '{bundleInfo}' to disk");
            // The module is loaded and saved again, so the cached file holds the upgraded format
            // rather than the bytes as downloaded.
            var upgradedModule = PluginProvider.ModelServices.LoadESpace(bundle.ESpace, null, null, null);
            try
            {
                bundle.FileName = SaveTemplateModuleToDisk(upgradedModule.Save(true));
                bundle.UseCase = TemplatesHelper.GetTemplateUseCase(upgradedModule);
                bundle.RuntimeKind = upgradedModule.Kind;
                bundle.ScreenTemplates = upgradedModule.GetAllDescendantsOfType<IScreen>()
                    .Select(obj => ScreenTemplatesCommonHelper.ConvertToScreenTemplate(obj, bundle))
                    .ToList();
                bundle.EmailTemplates = upgradedModule.GetAllDescendantsOfType<IEmail>()
                    .Select(obj => ScreenTemplatesCommonHelper.ConvertToScreenTemplate(obj, bundle))
                    .ToList();
                bundle.SampleBlocks = upgradedModule.GetAllDescendantsOfType<IBlock>()
                            .Where(obj => BlockTemplateHelper.GetMetadataIsAccelerator(obj))
                            .Select(obj => BlockTemplateHelper.ConvertToSampleBlock(obj, bundle))
                            .ToList();

            }
            finally
            {
                // The module is closed even if conversion fails. The exception still reaches the
                // caller, which only logs it.
                upgradedModule.Close();
            }
            return bundle;
        }

        private async Task<TemplatesBundle?> DownloadMissingBundleAsync(TemplatesBundleKey bundleInfo, ServerConnection server)
        {
            try
            {
                Log($"Local data for Bundle '{bundleInfo}' is missing or outdated");
                // When Service is null, the awaited task is null and throws, and the catch turns
                // that into a null bundle.
                return await (Service?.GetTemplatesModuleAsync(server, bundleInfo.Key, PluginId)).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log(ex, $"Exception fetching Bundle '{bundleInfo}' from server");
                return null;
            }
        }

        /// <summary>
        /// Returns the open module together with its saved bytes, and the caller has to close the
        /// module.
        /// </summary>
        private static Task<(BridaNia.Model.IESpace upgradedModule, byte[] espace)> UpgradeAndSaveModule(ServiceStudio.Plugins.Templates.Common.Model.TemplatesBundle bundle)
        {
            return Task.Run(() =>
            {
                var upgradedModule = PluginProvider.ModelServices.LoadESpace(bundle.ESpace, null, null, null);
                return (upgradedModule, upgradedModule.Save(true));
            });
        }

        private static Task FinishProcessingModule(BridaNia.Model.IESpace upgradedModule, TemplatesBundle bundle)
        {
            return Task.Run(() =>
            {
                bundle.UseCase = TemplatesHelper.GetTemplateUseCase(upgradedModule);
                bundle.RuntimeKind = upgradedModule.Kind;
                bundle.ScreenTemplates = upgradedModule.GetAllDescendantsOfType<IScreen>()
                .Select(obj => ScreenTemplatesCommonHelper.ConvertToScreenTemplate(obj, bundle))
                .ToList();
                bundle.EmailTemplates = upgradedModule.GetAllDescendantsOfType<IEmail>()
                .Select(obj => ScreenTemplatesCommonHelper.ConvertToScreenTemplate(obj, bundle))
                .ToList();
                bundle.SampleBlocks = upgradedModule.GetAllDescendantsOfType<IBlock>()
                            .Where(obj => BlockTemplateHelper.GetMetadataIsAccelerator(obj))
                            .Select(obj => BlockTemplateHelper.ConvertToSampleBlock(obj, bundle))
                            .ToList();
            });
        }


        /// <summary>
        /// Reloads the locally cached bundles of the server and, when a kind is given, loads their modules into memory
        /// </summary>
        internal virtual void RefreshTemplateBundles(ServerConnection? server, SegmentationKind? kind = null )
        {
            Log("Loading local bundles information for server '" + (server?.HostName ?? "(null)") + "'");
            if (server == null)
            {
                return;
            }

            try
            {
                using ITemplatesStorage storage = GetOrCreateStorage(tryReadOnly: true);
                ReloadTemplateBundles(storage, server);
                if (kind != null)
                {
                    // With a kind given, every matching module is reloaded from disk, replacing
                    // any already in memory.
                    LoadModules(server.HostName, (SegmentationKind)kind, true);
                }
            }
            catch (Exception ex) when (IsStorageException(ex) || IsJsonParsingException(ex))
            {
                //Self-heal: the cache is corrupted, delete it; LoadedTemplateBundles will remain empty until a refresh that succeeds.
                DeleteTemplatesStorage(ex);
            }
        }

        /// <summary>
        /// Without the reload toggle, every call re-reads all the bundles of the server from
        /// storage.
        /// </summary>
        private void RefreshTemplateBundlesIfChanged(ServerConnection? server)
        {
            if (!WorkspaceProvider.Features.IsFeatureEnabled(RELOAD_BUNDLES_ONLY_WHEN_CHANGED))
            {
                RefreshTemplateBundles(server);
                return;
            }

            if (server == null)
            {
                return;
            }

            string hostname = server.HostName.ToLowerInvariant();
            bool isAlreadyLoaded = LoadedTemplateBundles.TryGetValue(hostname, out var loadedTemplates);
            // Only a host that already has loaded bundles skips the read while updating. A host
            // loaded for the first time still reads what is stored.
            if (isAlreadyLoaded && IsUpdateInFlight(hostname))
            {
                //The bundles of the server are being updated, so reading them would keep reloading the in memory copy of the storage for nothing. They are reloaded once the update finishes, if the storage changed
                Log("Bundles of server '" + server.HostName + "' are being updated, keeping the loaded bundles");
                return;
            }

            try
            {
                using ITemplatesStorage storage = GetOrCreateStorage(tryReadOnly: true);
                List<TemplatesBundleKey> bundleKeys = GetCachedBundleKeys(storage, server);
                // A null result means the loaded list is still valid and nothing is replaced.
                IList<TemplatesBundle>? templates = isAlreadyLoaded
                    ? GetChangedTemplateBundles(storage, server, loadedTemplates!, bundleKeys)
                    : ReadTemplateBundles(storage, server, bundleKeys);
                if (templates == null)
                {
                    return;
                }
                // TryUpdate succeeds only if the list is still the same instance that was
                // compared, so a list published meanwhile by an update is not overwritten. Keys
                // are remembered only when the swap succeeds.
                if (isAlreadyLoaded ? LoadedTemplateBundles.TryUpdate(hostname, templates, loadedTemplates!) : LoadedTemplateBundles.TryAdd(hostname, templates))
                {
                    RememberBundleKeys(hostname, templates, bundleKeys);
                }
            }
            catch (Exception ex) when (IsStorageException(ex) || IsJsonParsingException(ex))
            {
                //Self-heal: the cache is corrupted, delete it; LoadedTemplateBundles will remain empty until a refresh that succeeds
                DeleteTemplatesStorage(ex);
            }
        }

        /// <summary>
        /// Returns null when the loaded list can stay. Otherwise returns a full re-read, or the
        /// loaded bundles plus the ones stored since.
        /// </summary>
        private static IList<TemplatesBundle>? GetChangedTemplateBundles(ITemplatesStorage storage, ServerConnection server, IList<TemplatesBundle> loadedTemplates, List<TemplatesBundleKey> bundleKeys)
        {
            // Matches compares the list by reference and the keys in order. Any other list
            // published for the host, or reordered keys, forces a full read.
            if (!BundleKeysByServer.TryGetValue(server.HostName.ToLowerInvariant(), out var loadedKeys) || !loadedKeys.Matches(loadedTemplates, bundleKeys))
            {
                //The in memory bundles don't match the cached keys, read all of them from the storage
                return ReadTemplateBundles(storage, server, bundleKeys);
            }
            if (loadedKeys.MissingKeys.Count == 0)
            {
                //All cached keys have their bundles loaded, so the loaded bundles are still valid
                return null;
            }
            //A missing bundle may have been stored later on, so check only those that were not stored
            IList<TemplatesBundle> storedBundles = storage.GetTemplateBundles(loadedKeys.MissingKeys);
            if (storedBundles.Count == 0)
            {
                return null;
            }
            Log($"Loading {storedBundles.Count} bundles stored meanwhile for server '{server.HostName}'");
            // The new bundles are appended to a new list, and the loaded list is never changed in
            // place.
            return loadedTemplates.Concat(storedBundles).ToList();
        }

        private static IList<TemplatesBundle> ReadTemplateBundles(ITemplatesStorage storage, ServerConnection server, List<TemplatesBundleKey> bundleKeys)
        {
            Log("Loading local bundles information for server '" + server.HostName + "'");
            return storage.GetTemplateBundles(bundleKeys);
        }

        /// <summary>
        /// Called after an update has written everything. A read failure is logged instead of
        /// deleting the storage.
        /// </summary>
        private static void ReloadUpdatedTemplateBundles(ITemplatesStorage storage, ServerConnection server)
        {
            try
            {
                ReloadTemplateBundles(storage, server);
            }
            catch (Exception ex) when (IsStorageException(ex) || IsJsonParsingException(ex))
            {
                //The update itself succeeded, only reading the bundles back failed, so keep them until the next refresh reads them again
                Log(ex, "Exception loading the updated bundles of server '" + server.HostName + "'");
                // Forgetting the keys makes the next refresh do a full read instead of trusting
                // the old list.
                BundleKeysByServer.TryRemove(server.HostName.ToLowerInvariant(), out _);
            }
        }

        private static void ReloadTemplateBundles(ITemplatesStorage storage, ServerConnection server)
        {
            var bundleKeys = GetCachedBundleKeys(storage, server);
            var bundles = storage.GetTemplateBundles(bundleKeys);
            string hostname = server.HostName.ToLowerInvariant();
            // This replaces the loaded list unconditionally, unlike the TryUpdate in
            // RefreshTemplateBundlesIfChanged.
            LoadedTemplateBundles[hostname] = bundles;
            RememberBundleKeys(hostname, bundles, bundleKeys);
        }

        private static List<TemplatesBundleKey> GetCachedBundleKeys(ITemplatesStorage storage, ServerConnection server)
        {
            var status = storage.GetServerTemplates(server.HostName) ?? new ServerTemplates
            {
                ServerHostname = server.HostName.ToLowerInvariant(),
                BundleKeys = Enumerable.Empty<TemplatesBundleKey>()
            };
            Log("Cached bundles metadata for server '" + server.HostName + "': " + string.Join(", ", status.BundleKeys));
            return status.BundleKeys.ToList();
        }

        private static void RememberBundleKeys(string hostname, IList<TemplatesBundle> templates, List<TemplatesBundleKey> bundleKeys)
        {
            // A key is missing when no loaded bundle has both its Key and its Hash. For example,
            // with keys A:1 and B:2 and only A:1 loaded, the missing keys are [B:2].
            var missingKeys = bundleKeys.Where(key => !templates.Any(bundle => bundle.Key == key.Key && bundle.Hash == key.Hash)).ToList();
            BundleKeysByServer[hostname] = new LoadedBundleKeys(templates, bundleKeys, missingKeys);
        }

        /// <summary>
        /// The keys used to load the bundles of a server, to detect when the local cache is outdated without re-reading the bundles from the storage
        /// </summary>
        private sealed record LoadedBundleKeys(IList<TemplatesBundle> Bundles, List<TemplatesBundleKey> Keys, List<TemplatesBundleKey> MissingKeys)
        {
            /// <summary>
            /// Bundles is compared by reference, so any replacement of the loaded list counts as a
            /// change, even if its contents are equal.
            /// </summary>
            public bool Matches(IList<TemplatesBundle> loadedBundles, List<TemplatesBundleKey> bundleKeys) => Bundles == loadedBundles && Keys.SequenceEqual(Enumerable.Cast<TemplatesBundleKey>(bundleKeys));
        }

        /// <summary>
        /// Marks a templates update as in flight, so that the loaded bundles are replaced only once the disk matches them
        /// </summary>
        private sealed class UpdateInFlightScope : IDisposable
        {
            private readonly string hostname;
            private bool isDisposed;

            public UpdateInFlightScope(string hostname)
            {
                this.hostname = hostname.ToLowerInvariant();
                // This is a counter, so overlapping updates of the same host keep it marked until
                // the last one ends.
                UpdatesInFlight.AddOrUpdate(this.hostname, 1, (_, count) => count + 1);
            }

            public void Dispose()
            {
                // Dispose can be called explicitly and again by using, and only the first call
                // decrements.
                if (isDisposed)
                {
                    return;
                }
                isDisposed = true;
                // An absent entry is added as 0 rather than decremented. Entries are never
                // removed, so a host stays in the dictionary at 0.
                UpdatesInFlight.AddOrUpdate(hostname, 0, (_, count) => count - 1);
            }
        }

        private static bool IsUpdateInFlight(string hostname) => UpdatesInFlight.TryGetValue(hostname, out var count) && count > 0;

        private static void GetMissingTemplates(
            IEnumerable<TemplatesBundleKey>? templatesLists,
            IList<TemplatesBundle>? existingBundles,
            out BlockingCollection<TemplatesBundle> templates,
            out IList<TemplatesBundleKey> missingBundles)
        {
            IList<TemplatesBundle>? templatesList = TemplatesHelper.SetParent(existingBundles);
            // The comparison is a linear scan per server key. Each server key is compared with the
            // ComposedKey of every cached bundle.
            missingBundles = templatesLists!.Where(bundle => templatesList.All(loadedBundle => loadedBundle.ComposedKey != bundle)).ToList();

            // templates starts with the cached bundles, and downloads are added to it, so it
            // always ends up as the complete set.
            templates = new BlockingCollection<TemplatesBundle>(new ConcurrentBag<TemplatesBundle>(templatesList));
        }

        private static void GetDeletedTemplates(IEnumerable<TemplatesBundleKey>? templatesLists, IList<TemplatesBundle>? existingBundles, out List<TemplatesBundleKey> deletedBundles)
        {
            IList<TemplatesBundle> templatesList = TemplatesHelper.SetParent(existingBundles);
            deletedBundles = templatesList
                .Where(bundle => templatesLists!.All(loadedBundle => loadedBundle != bundle.ComposedKey))
                .Select(templateKey => new TemplatesBundleKey
                {
                    Key = templateKey.Key,
                    Hash = templateKey.Hash
                })
                .ToList();
        }

        /// <summary>
        ///     Gets the loaded templates of the given server, filtered by kind
        /// </summary>
        private IEnumerable<TemplatesBundle> FilterTemplatesList(SegmentationKind kind, ServerConnection? serverConnection)
        {
            // Hostnames are stored in lower case, so lookups must lower-case as well.
            if (serverConnection != null && LoadedTemplateBundles.TryGetValue(serverConnection.HostName.ToLowerInvariant(), out IList<TemplatesBundle>? templatesBundle))
            {
                return ApplyFiltering(kind, templatesBundle).AsEnumerable();
            }
            else
            {
                Log("No Bundles metadata for '" + (serverConnection?.HostName ?? "(null)") + "'");
                return Enumerable.Empty<TemplatesBundle>();
            }
        }


        protected virtual IEnumerable<TemplatesBundle> ApplyFiltering(SegmentationKind kind, IList<TemplatesBundle> templatesBundle)
        {
            return templatesBundle.Where(template => template.RuntimeKind == kind); //Filter by target kind
        }

        protected IESpace? GetBundleModule(string key, IWorkspace workspace)
        {
            Log("Retrieving Bundle with key '" + key + "'");

            // A module already in memory is returned as is, without checking the disk or the
            // server.
            if (!LoadedModules.TryGetValue(key, out IESpace? module))
            {
                Stopwatch stopwatch = Stopwatch.StartNew();
                Log("Bundle with key '" + key + "' is not loaded");

                // The workspace must have a server connection here. A null one throws.
                string hostName = workspace.ServerConnection!.HostName.ToLowerInvariant();
                TemplatesBundle? bundle = null;
                if (LoadedTemplateBundles.TryGetValue(hostName, out IList<TemplatesBundle>? templateInfoList))
                {
                    // SingleOrDefault throws if two loaded bundles share the key.
                    bundle = templateInfoList.SingleOrDefault(lt => lt.Key == key);
                }
                string? filePath = bundle?.FileName;
                module = LoadTemplateModuleFromDisk(filePath);
                //The loaded bundle may have been renamed meanwhile, so use the file name stored, if it is newer
                if (module == null && bundle != null && TryGetStoredFileName(hostName, bundle, out string? storedFileName))
                {
                    filePath = storedFileName;
                    module = LoadTemplateModuleFromDisk(filePath);
                }
                if (module == null)
                {
                    Log("Bundle with key '" + key + "' is not cached locally");
                    // Last resort: the module is downloaded again when neither stored file name
                    // gives a readable module.
                    var newBundle = Service?.GetTemplatesModule(workspace.ServerConnection!, key, PluginId); //Download module from server
                    if (newBundle == null || string.IsNullOrEmpty(newBundle.Key))
                    {
                        Log("Bundle with key '" + key + "' received from server is invalid");
                        return null;
                    }
                    SaveTemplateModuleToDisk(newBundle.ESpace, filePath);
                    // The downloaded bytes are loaded as they are, without being upgraded and
                    // saved first.
                    module = LoadTemplateBundleToMemory(newBundle.ESpace, key); //Parse module and load it to memory;
                }
                else
                {
                    // Loading without force keeps a module another caller put in memory meanwhile.
                    // The returned value is the module held in memory.
                    module = LoadTemplateBundleToMemory(module, key); //Parse module and load it to memory;
                }
                stopwatch.Stop();
                SendTelemetryEvent("Time to get a template", new TelemetryParameters
                {
                    {"elapsedTimeMs", stopwatch.ElapsedMilliseconds.ToString()},
                    {"templateKey", key}
                });
            }

            return module;
        }

        /// <summary>
        ///     Reads the file name currently stored for the bundle in the server cache, so that the loaded bundle is not removed from memory if the file is no longer on disk (fall back only).
        /// </summary>
        private bool TryGetStoredFileName(string hostname, TemplatesBundle loadedBundle, out string? storedFileName)
        {
            // Only with the reload toggle is the stored file name looked up. Otherwise the loaded
            // bundle's name is the only one tried.
            if (!WorkspaceProvider.Features.IsFeatureEnabled(RELOAD_BUNDLES_ONLY_WHEN_CHANGED))
            {
                storedFileName = null;
                return false;
            }

            try
            {
                using ITemplatesStorage storage = GetOrCreateStorage(tryReadOnly: true);
                var bundleKey = new TemplatesBundleKey { Key = loadedBundle.Key, Hash = loadedBundle.Hash };
                // The lookup uses both Key and Hash, so a stored bundle with a different hash is
                // not found.
                storedFileName = storage.GetTemplateBundles(new[] { bundleKey }).FirstOrDefault()?.FileName;
            }
            catch (Exception ex) when (IsStorageException(ex) || IsJsonParsingException(ex))
            {
                Log(ex, "Exception reading the stored file name of Bundle '" + loadedBundle.Key + "'");
                storedFileName = null;
            }

            // An empty result or the same name gives nothing new to try.
            if (string.IsNullOrEmpty(storedFileName) || storedFileName == loadedBundle.FileName)
            {
                return false;
            }
            //A templates update is replacing the bundles file, re-read the server bundles once it finishes to load the new file
            BundleKeysByServer.TryRemove(hostname, out _);
            return true;
        }

        private void LoadModules(string serverHostname, SegmentationKind targetKind, bool forceLoad = false, CancellationToken cancellationToken = default)
        {
            Log("Loading Bundle modules to memory from '" + serverHostname + "'");
            if (!LoadedTemplateBundles.TryGetValue(serverHostname.ToLowerInvariant(), out IList<TemplatesBundle>? templateInfoList))
            {
                Log("There are no loaded module for '" + serverHostname + "'");
                return;
            }

            //WM-35587 - Only load ESpaces with the target SegmentationKind
            //Ignore bundles that the manager can't load
            foreach (var bundle in templateInfoList.ToList().Where(bundle => bundle.RuntimeKind == targetKind && CanLoadTemplateModule(bundle)))
            {
                // Cancellation is checked between bundles, so one module load already started
                // always finishes.
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                Log("Processing Bundle with key '" + bundle.Key + "'");

                IESpace? module = LoadTemplateModuleFromDisk(bundle.FileName);

                if (module != null)
                {
                    LoadTemplateBundleToMemory(module, bundle.Key, forceLoad);
                }
            }
        }

        public virtual Task LoadModulesAsync(ServerConnection? serverConnection, SegmentationKind targetKind, CancellationToken cancellationToken)
        {
            Log("Loading modules asynchronously");
            if (serverConnection != null)
            {
                lock (ModulesLoadingTask)
                {
                    // Each call is chained after the previous one, so loads and unloads run in the
                    // order they were requested.
                    ModulesLoadingTask = ModulesLoadingTask.ContinueWith(task =>
                    {
                        LoadModules(serverConnection.HostName.ToLowerInvariant(), targetKind, false, cancellationToken);
                    }, cancellationToken);
                    return ModulesLoadingTask;
                }
            }
            return Task.CompletedTask;
        }

        public virtual Task UnloadModulesAsync()
        {
            Log("Clearing loaded modules asynchronously");
            lock (ModulesLoadingTask)
            {
                ModulesLoadingTask = ModulesLoadingTask.ContinueWith(task =>
                {
                    UnloadModules();
                });
                return ModulesLoadingTask;
            }
        }

        private void UnloadModules()
        {
            Log("Clearing loaded modules");
            if (LoadedModules.IsEmpty)
            {
                return;
            }

            // Every loaded module is closed before the dictionary is cleared.
            foreach (KeyValuePair<string, IESpace> entry in LoadedModules)
            {
                entry.Value.Close();
            }
            LoadedModules.Clear();

            Log("Loaded modules cleared");
        }

        private IESpace LoadTemplateBundleToMemory(byte[] espaceBin, string key, bool forceLoad = false)
        {
            var newESpace = PluginProvider.ModelServices.LoadESpace(espaceBin, null, null, null);
            return LoadTemplateBundleToMemory(newESpace, key, forceLoad);
        }

        private IESpace LoadTemplateBundleToMemory(IESpace newESpace, string key, bool forceLoad = false)
        {
            IESpace? module;
            // The non-short-circuit | makes TryGetValue always run, so when forceLoad is set the
            // existing module is still found and closed before it is replaced.
            if (!LoadedModules.TryGetValue(key, out module) | forceLoad)
            {
                Log("Loading Bundle with key '" + key + "' into memory");
                if (module != null)
                {
                    module.Close();
                    LoadedModules.TryRemove(key, out _);
                }
                // The new module is stored and returned. The module passed in is closed on the
                // already-loaded path.
                LoadedModules[key] = module = newESpace;
            }
            else
            {
                Log("Bundle with key '" + key + "' is already loaded");
                if (!ReferenceEquals(newESpace, module))
                {
                    newESpace.Close();
                }
            }

            return module;
        }

        /// <summary>
        /// LiteDB exceptions are not serializable so Telemetry needs to catch the exception and deserialize it manually
        /// </summary>
        protected abstract void SendTelemetryEvent(string eventName, TelemetryParameters? parameters = null);

        /// <summary>
        /// Returns True if this exception signals a corrupted/unreadable cache (LiteDB or SQLite), indicating it is safe to delete and self-heal.
        /// </summary>
        private static bool IsStorageException(Exception e)
        {
            // Checks both the outer exception and down the whole InnerException chain (some wrappers, e.g. AlreadyOpenedException, hide the real cause).
            return e.ContainsExceptionOfType<LiteDB.LiteException>()
                || e.ContainsExceptionOfType<SQLiteException>();
        }

        /// <summary>
        /// Returns True if this failure looks like a corrupted SQLCipher blob we wrote, indicating it is safe to delete and self-heal.
        /// Gated so every caller keeps its upstream inert behaviour when the optimization is off.
        /// </summary>
        private static bool IsJsonParsingException(Exception e)
        {
            //WM-36325: An unreadable SQLCipher value can surface as a JSON parsing failure. That may be a corrupted cache or a missing cipher key, so self-heal only when the SQLite storage is enabled.
            return WorkspaceProvider.Features.IsFeatureEnabled(OPTIMIZE_SQLITE_TEMPLATES_STORAGE)
                && (e.ContainsExceptionOfType<FormatException>() || e.ContainsExceptionOfType<JsonReaderException>());
        }

        /// <summary>
        /// Deletes the templates storage (LiteDB or SQLite, based on optimizations) and clears the in-process bundle keys, so next reads rebuild the cache from the server/disk.
        /// WM-35026 - Self-heal a corrupted cache instead of throwing (e.g. SQLite "file is not a database" after a torn write)
        /// </summary>
        /// <param name="e">The storage exception that triggered the self-heal</param>
        private static void DeleteTemplatesStorage(Exception e)
        {
            //The storage file for the active backend (not always TemplatesDBName: SQLite uses Templates.sqlite)
            bool isSqlite = WorkspaceProvider.Features.IsFeatureEnabled(OPTIMIZE_SQLITE_TEMPLATES_STORAGE);
            // The path of the active backend: Templates.sqlite for SQLite, Templates.db for
            // LiteDB.
            string path = Path.Combine(WorkspaceProvider.Resources.GetResourcesDirectory(),
                TemplatesFolder,
                isSqlite ? "Templates.sqlite" : TemplatesDBName);
            ErrorLogger.Log(e, "Templates storage is corrupted, deleting cache to self-heal");
            if (isSqlite)
            {
                SqliteTemplatesStorage.DeleteStorageFiles(path, SqliteLogger, false);
            }
            else
            {
                LiteDbTemplatesStorage.DeleteStorageFiles(path, LiteDbLogger, false);
            }
            // Cleared so no host trusts its remembered keys against a storage that no longer
            // exists, and the next refresh reads in full.
            BundleKeysByServer.Clear();
        }

        /// <summary>
        /// Sets connection to the LiteDB file, based on the given parameters
        /// </summary>
        /// <param name="readOnly">When true AND the file already exists, opens the database in read-only mode allowing multiple processes to read simultaneously. The caller MUST always retry in read/write in case it needs to write.</param>
        private static ConnectionString ConnectionString(bool forUpgrade = false, bool readOnly = false)
        {
            // The folders are created before the path is used, so LiteDB can create its file there
            // on first run.
            CreateAppDataStructure();
            var filename = Path.Combine(WorkspaceProvider.Resources.GetResourcesDirectory(),
                                        TemplatesFolder,
                                        TemplatesDBName);
            //ReadOnly mode only makes sense if the file already exists; on first run we must open in write mode to create it
            bool fileExists = File.Exists(filename);
            // Read-only is applied only to an existing file, because a missing file has to be
            // opened for writing so it can be created.
            return new ConnectionString() { Filename = filename, Upgrade = forUpgrade, Connection = ConnectionType.Shared, ReadOnly = readOnly && fileExists };
        }

        #region Disk cached templates handling
        /// <summary>
        /// Gets the templates modules folder path
        /// </summary>
        internal static string ModulesPath => Path.Combine(WorkspaceProvider.Resources.GetResourcesDirectory(),
                                                            TemplatesFolder,
                                                            TemplatesModulesFolder);

        private static void CreateAppDataStructure()
        {
            string modulesPath = Path.Combine(WorkspaceProvider.Resources.GetResourcesDirectory(),
                                                TemplatesFolder,
                                                TemplatesModulesFolder);
            // If directory does not exist, create it
            if (Directory.Exists(modulesPath)) return;

            Directory.CreateDirectory(modulesPath);
        }

        /// <summary>
        /// Save the template module to disk and returns the file path
        /// </summary>
        /// <param name="espace">Template module binary format</param>
        /// <param name="filename">Filename to store, if null a random name is generated</param>
        /// <returns>Returns the unique filename generated</returns>
        private static string SaveTemplateModuleToDisk(byte[] espace, string? filename = null)
        {
            CreateAppDataStructure();

            // A null name gets a random one, so new bundles never overwrite each other's files.
            filename ??= Path.GetRandomFileName();

            Log("Saving module to file '" + filename + "'");
            // FileMode.Create truncates an existing file, so saving with a known name replaces it.
            using (var fileStream = new FileStream(Path.Combine(ModulesPath, filename), FileMode.Create))
            {
                fileStream.Write(espace, 0, espace.Length);
            }
            return filename;
        }

        //WM-35606:Avoid waiting for the file to be saved
        private static string SaveTemplateModuleToDiskAsync(byte[] espace)
        {
            // The name is chosen synchronously so it can be stored on the bundle before the write
            // finishes.
            var filename = Path.GetRandomFileName();
            Log("Saving module to file '" + filename + "'");
#pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed (WM-35606)
            // A failure in this write is never observed, and the bundle keeps a file name that may
            // have no file.
            Task.Run(async () =>
            {
                CreateAppDataStructure();
                using var fileStream = new FileStream(Path.Combine(ModulesPath, filename), FileMode.Create);
                await fileStream.WriteAsync(espace, 0, espace.Length).ConfigureAwait(false);
            });
#pragma warning restore CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed (WM-35606)
            return filename;
        }

        private static void RemoveTemplateModuleFromDisk(TemplatesBundle bundle)
        {
            Log("Removing local file for bundle '" + bundle.Key + "'");

            DeleteFileFromDisk(bundle.FileName);
        }

        private static void DeleteFileFromDisk(string filename)
        {
            var filePath = Path.Combine(ModulesPath, filename);

            Log("Deleting file '" + filePath + "'");

            if (File.Exists(filePath))
            {
                try
                {
                    File.Delete(filePath);
                }
                catch (Exception e)
                {
                    Log(e, "Exception deleting file");
                }
            }
        }

        private static IESpace? LoadTemplateModuleFromDisk(string filename)
        {
            // A bundle without a file name counts as not cached, and the caller falls back to
            // other sources.
            if (string.IsNullOrEmpty(filename))
            {
                return null;
            }
            var filePath = Path.Combine(ModulesPath, filename);

            Log("Loading templates bundle from path '" + filePath + "'");

            if (File.Exists(filePath))
            {
                try
                {
                    byte[] espace = File.ReadAllBytes(filePath);
                    IESpace module = PluginProvider.ModelServices.LoadESpace(espace, null, null, null); //Parse module binary format
                    // Each load from disk re-saves the module in place in its upgraded format.
                    espace = module.Save(true);
                    SaveTemplateModuleToDisk(espace, filename);
                    return module;
                }
                catch (Exception e)
                {
                    // A file that cannot be read or parsed is treated as not cached, so the caller
                    // downloads it again.
                    Log(e, "Exception loading module from path '" + filePath + "'");
                    return null;
                }
            }
            else
            {
                Log("File '" + filename + "' does not exist");
                return null;
            }
        }

        internal void DeleteServerInfo(string serverName)
        {
            using ITemplatesStorage storage = GetOrCreateStorage();
            storage.DeleteServerTemplates(serverName);
            // Bundles no longer referenced by any server are cleaned up after this server's record
            // is removed.
            storage.DeleteUnusedTemplates();
        }

        #endregion

        private static void Log(string message) => TemplatesHelper.Log(LOG_COMPONENT_NAME, message);
        private static void Log(Exception e, string message) => TemplatesHelper.Log(e, LOG_COMPONENT_NAME, message);
    }
}
