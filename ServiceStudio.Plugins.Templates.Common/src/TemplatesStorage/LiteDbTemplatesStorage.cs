using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using LiteDB;
using ServiceStudio.Plugins.Templates.Common.Model;

namespace ServiceStudio.Plugins.Templates.Common.TemplatesStorage;

/// <summary>
/// Local store of template data in one LiteDB file, with servers keyed by lower-cased hostname and
/// bundles keyed by key and hash.
/// </summary>
internal class LiteDbTemplatesStorage : ITemplatesStorage, IDisposable
{
    private const string UpgradeMutexName = "Global\\systemWideMutexForLiteDBUpgrade";

    /// <summary>
    /// Static, so every instance in the process serializes its LiteDB calls through this one lock,
    /// not just calls on the same instance.
    /// </summary>
    private static readonly object LiteDBLock = new object();
    private readonly LiteDatabase database;

    private readonly ILiteCollection<ServerTemplates> serverCollection;
    private readonly ILiteCollection<TemplatesBundle> bundlesCollection;
    private readonly TemplateStorageLogger logger;

    private static Mutex? upgradeMutex;

    private bool disposed;

    /// <summary>
    /// Runs once per process, before any instance opens the database, so the upgrade happens ahead
    /// of every normal connection.
    /// </summary>
    static LiteDbTemplatesStorage()
    {
        if (ShouldRunDBUpgrade())
        {
            RunDBUpgrade();
        }
    }

    public LiteDbTemplatesStorage(TemplateStorageLogger logger, bool tryReadOnly = false)
        : this(logger, GetConnectionString(forUpgrade: false, tryReadOnly: tryReadOnly))
    {
    }

    protected LiteDbTemplatesStorage(TemplateStorageLogger logger, ConnectionString connectionString)
    {
        this.logger = logger;

        database = new LiteDatabase(connectionString);
        serverCollection = database.GetCollection<ServerTemplates>("servers");
        bundlesCollection = database.GetCollection<TemplatesBundle>("templates");
    }

    public ServerTemplates? GetServerTemplates(string hostname)
    {
        lock (LiteDBLock)
        {
            // Hostnames are stored lower-cased, so lookups must lower-case too or mixed-case names
            // would miss.
            return serverCollection.FindById(hostname.ToLowerInvariant());
        }
    }

    public void UpdateOrInsertServerTemplates(ServerTemplates serverTemplates)
    {
        lock (LiteDBLock)
        {
            serverCollection.Upsert(serverTemplates);
        }
    }

    public IList<TemplatesBundle> GetTemplateBundles(IEnumerable<TemplatesBundleKey> bundleKeys)
    {
        lock (LiteDBLock)
        {
            // Materialized once so the query predicate does not enumerate the caller's sequence
            // again for every bundle.
            var keysList = bundleKeys.ToList();
            return TemplatesHelper.SetParent(bundlesCollection
                .Query()
                .Where(bundle => keysList.Any(key => key == bundle.ComposedKey))
                .ToList());
        }
    }

    public void UpdateOrInsertTemplateBundles(IEnumerable<TemplatesBundle> bundles)
    {
        lock (LiteDBLock)
        {
            bundlesCollection.Upsert(bundles);
        }
    }

    public void UpdateOrInsertTemplateBundle(TemplatesBundle bundle)
    {
        lock (LiteDBLock)
        {
            bundlesCollection.Upsert(bundle);
        }
    }

    public void DeleteTemplateBundle(TemplatesBundleKey key)
    {
        lock (LiteDBLock)
        {
            bundlesCollection.Delete(BsonMapper.Global.ToDocument(key.GetType(), key));
        }
    }

    public void DeleteUnusedTemplates()
    {
        lock (LiteDBLock)
        {
            logger.Log("Deleting unused templates");

            var storedLocalTemplates = bundlesCollection.FindAll().ToList();
            // Servers with no bundle keys are skipped so SelectMany never receives null.
            var referencedTemplateBundleKeys = serverCollection.FindAll().Where(st => st.BundleKeys != null)
                .SelectMany(st => st.BundleKeys).ToList();

            // A bundle is in use only when some server references both its key and its hash, so an
            // old hash of the same key counts as unused.
            var filesInUse = storedLocalTemplates.Where(lt =>
                    referencedTemplateBundleKeys.Any(tiu => tiu.Key == lt.Key && tiu.Hash == lt.Hash))
                .Select(bundle => bundle.FileName).ToList();

            var templatesToDelete = storedLocalTemplates
                .Where(lt => !referencedTemplateBundleKeys.Any(tiu => tiu.Key == lt.Key && tiu.Hash == lt.Hash))
                .ToList();

            if (templatesToDelete.Any())
            {
                foreach (var templateToDelete in templatesToDelete)
                {
                    // The module file is removed before the record, so a failed file delete still
                    // leaves a record pointing at the file.
                    RemoveTemplateModuleFromDisk(templateToDelete);
                    var deleteQuery = new TemplatesBundleKey
                    {
                        Key = templateToDelete.Key,
                        Hash = templateToDelete.Hash
                    };
                    bundlesCollection.Delete(BsonMapper.Global.ToDocument(deleteQuery.GetType(), deleteQuery));
                }
            }

            // Runs even when no bundle was deleted, to remove stray files in the modules folder
            // that no kept bundle names.
            CleanUnusedFiles(filesInUse);
        }
    }

    public IEnumerable<ServerTemplates> GetAllServers()
    {
        lock (LiteDBLock)
        {
            return serverCollection.FindAll().ToList();
        }
    }

    public IEnumerable<TemplatesBundle> GetAllTemplateBundles()
    {
        lock (LiteDBLock)
        {
            return bundlesCollection.FindAll().ToList();
        }
    }

    public void DeleteServerTemplates(string hostname)
    {
        lock (LiteDBLock)
        {
            // The cast selects the id-based Delete overload, and the id is lower-cased to match
            // how hostnames are looked up.
            serverCollection.Delete((BsonValue)hostname.ToLowerInvariant());
        }
    }

    /// <summary>
    /// Check if DB file exists before opening a connection
    /// Otherwise we will be creating a new DB file for nothing... and then Upgrade won't be executed, because there is a new file...
    /// </summary>
    private static bool ShouldRunDBUpgrade()
    {
        try
        {
            var dbfile = new FileInfo(GetConnectionString(forUpgrade: true, tryReadOnly: false).Filename);
            // An empty file is treated like a missing one, so no upgrade connection is opened on
            // it.
            return dbfile.Exists && dbfile.Length != 0;
        }
        catch
        {
            // Ignore. Something bad happened and we will silently skip the upgrade.
            return false;
        }
    }

    /// <summary>
    /// Run a raw DB connection with the upgrade flag (if needed) - multi-process startup safe
    /// As explained in https://github.com/mbdavid/LiteDB/wiki/Upgrade-DLL
    /// </summary>
    private static void RunDBUpgrade()
    {
        try
        {
            upgradeMutex = CreateOrOpenMutex(UpgradeMutexName);
        }
        catch
        {
            // Ignore. The upgrade is skipped when the mutex cannot be created
            return;
        }

        var dbUpgraded = false;
        // Counts passes, not real seconds; a failing pass can return faster than the one-second
        // wait.
        var secondsInLoop = 0;
        var waitTime = TimeSpan.FromSeconds(1.0);
        while (!dbUpgraded)
        {
            // Each pass waits up to one second for the mutex, then sleeps one more second if it
            // was not acquired.
            secondsInLoop++; // it always takes at least one iteration of the loop to upgrade the database
            try
            {
                // Only one process at a time opens the upgrade connection; others wait on the
                // machine-wide mutex.
                if (upgradeMutex.WaitOne(waitTime))
                {
                    try
                    {
                        // Opening the connection with Upgrade set performs the format upgrade; it
                        // is disposed at once because only the side effect is needed.
                        using var nonRODB = new LiteDatabase(GetConnectionString(forUpgrade: true, tryReadOnly: false));
                        dbUpgraded = true;
                    }
                    finally
                    {
                        // Released in finally so a failed upgrade attempt does not leave other
                        // processes blocked.
                        upgradeMutex.ReleaseMutex();
                    }
                }
                else
                {
                    // Mutex not acquired, sleep for a bit and try again
                    Thread.Sleep(waitTime);
                    if (secondsInLoop > 5)
                    {
                        // Give up on the upgrade rather than wait on the mutex forever
                        break;
                    }
                }
            }
            catch (Exception)
            {
                // The same limit applies after an exception as after a pass that times out on the
                // mutex.
                if (secondsInLoop > 5)
                {
                    // 5 seconds should be more than enough time, give up on the upgrade
                    break;
                }
            }
        }
    }

    /// <summary>
    /// .NET Core on windows does not yet support NamedMutex's instanitantion through the constructor. So we need to create them using
    /// System.Threading.MutexAcl Create method if on Windows. On non-windows OSes,
    /// See:
    /// https://github.com/dotnet/corert/issues/4042
    /// https://github.com/dotnet/runtime/issues/14214
    /// </summary>
    private static Mutex CreateOrOpenMutex(string mutexName)
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            var securitySettings = new MutexSecurity();
            // this is pretty much a whole permission (any user on the machine will be able to open the mutex and use it) for any possible Windows kernel object
            // (https://learn.microsoft.com/en-us/windows/win32/secauthz/standard-access-rights)
            var mutexAccessRule = new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), MutexRights.FullControl, AccessControlType.Allow);
            securitySettings.AddAccessRule(mutexAccessRule);

            // Creates the mutex or opens it if it exists, granting everyone full control so
            // processes running as other users can share it.
            return MutexAcl.Create(false, mutexName, out var _, securitySettings);
        }
        // Mac & Linux
        // Try to open the existing mutex first
        if (!Mutex.TryOpenExisting(mutexName, out var noWindowsMutex))
        {
            // If it doesn't exist, create a new one
            noWindowsMutex = new Mutex(false, mutexName);
        }

        return noWindowsMutex;
    }

    /// <param name="forUpgrade">Run a quick DB upgrade (with "Upgrade = true") before opening the DB</param>
    /// <param name="tryReadOnly">Open the DB in ReadOnly mode (for initial setup and cross-process DB read locking)</param>
    private static ConnectionString GetConnectionString(bool forUpgrade = false, bool tryReadOnly = false)
    {
        // The modules folder is made sure to exist first, which also creates the folder holding
        // the database file.
        CreateAppDataStructure();

        var dbFile = Path.Combine(TemplateStorageFileHelper.GetTemplatesDirectory(), "Templates", "Templates.db");
        var dbExists = File.Exists(dbFile);

        var cn = new ConnectionString
        {
            Filename = dbFile,
            Upgrade = forUpgrade,
            Connection = ConnectionType.Shared,
            ReadOnly = tryReadOnly && dbExists
        };
        return cn;
    }

    internal static string ModulesPath =>
        Path.Combine(TemplateStorageFileHelper.GetTemplatesDirectory(), "Templates", "Modules");

    public static void DeleteStorageFiles(string dbPath, TemplateStorageLogger logger, bool rethrowOnFailure = false)
    {
        if (TemplateStorageFileHelper.TryDeleteFile(dbPath, out var ex))
        {
            return;
        }

        logger.Log(ex, $"Unable to delete file '{dbPath}' (self-heal)");

        if (rethrowOnFailure)
        {
            // Preserves the stack trace
            ExceptionDispatchInfo.Capture(ex).Throw();
        }
    }

    private static void CreateAppDataStructure()
    {
        TemplateStorageFileHelper.CreateDirectoryIfNotExists(ModulesPath);
    }

    private void RemoveTemplateModuleFromDisk(TemplatesBundle bundle)
    {
        logger.Log($"Removing local file for bundle '{bundle.Key}'");

        // Bundles without a file name have nothing on disk, so only the log entry is written.
        if (string.IsNullOrEmpty(bundle.FileName)) return;

        var fileToBeRemoved = Path.Combine(ModulesPath, bundle.FileName);
        TemplateStorageFileHelper.DeleteModuleFile(fileToBeRemoved, logger);
    }

    private void CleanUnusedFiles(IEnumerable<string> filesInUse)
    {
        logger.Log("Cleaning unused files");
        // Empty names are dropped so they never match a real file name in the set difference.
        var filesInUseList = filesInUse.Where(f => !string.IsNullOrEmpty(f)).ToList();
        logger.Log("Files in use: " + string.Join(", ", filesInUseList));

        if (!Directory.Exists(ModulesPath))
        {
            return;
        }

        // Compared by file name only, since the bundles store names relative to the modules
        // folder.
        var unreferencedFiles = Directory.GetFiles(ModulesPath)
            .Select(Path.GetFileName)
            .Except(filesInUseList)
            .ToList();

        foreach (var unreferencedFile in unreferencedFiles)
        {
            TemplateStorageFileHelper.DeleteModuleFile(
                Path.Combine(ModulesPath, unreferencedFile),
                logger);
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                database?.Dispose();
            }

            disposed = true;
        }
    }
}
