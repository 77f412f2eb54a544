/*
 * Keeps server-to-bundle mappings and template bundles in a local SQLite file, each row holding an
 * object serialized as JSON under a string key: the lowercased hostname for servers, and Key|Hash
 * for bundles. The constructor compares a stored schema hash with one computed by reflection over
 * the model types. On a mismatch it deletes the database and its WAL and SHM files, then opens a
 * connection, switches to WAL journaling and creates the tables. Writes go through
 * ExecuteWithRetry, which retries busy or locked errors with a growing delay.
 * DeleteUnusedTemplates drops bundles that no server references, then removes module files that no
 * kept bundle names.
 */
#pragma warning disable

namespace ServiceStudio.Plugins.Templates.Common.TemplatesStorage
{
    using Model;

    using Newtonsoft.Json;

    using SQLite;

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Security.Cryptography;
    using System.Text;

    internal class SqliteTemplatesStorage : ITemplatesStorage, IDisposable
    {
        private const SQLiteOpenFlags CreateAndWriteFlags = SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create;
        private const SQLiteOpenFlags ReadOnlyFlags = SQLiteOpenFlags.ReadOnly;
        private const string WalFileSuffix = "-wal";
        private const string ShmFileSuffix = "-shm";

        /// <summary>
        /// These types' public properties feed the schema hash, so renaming or retyping one of them
        /// changes the hash and forces the database to be recreated. They also stop recursion: a
        /// property typed as one of them is listed but not expanded.
        /// </summary>
        private static readonly Type[] SchemaModelTypes =
        [
            typeof(ServerTemplates),
            typeof(TemplatesBundle),
            typeof(TemplatesBundleKey)
        ];

        private readonly TemplateStorageLogger logger;
        private bool disposed;

        /// <summary>
        /// One connection is opened in the constructor and shared by every query and write; Dispose
        /// closes it.
        /// </summary>
        private protected readonly SQLiteConnection db;

        private static string ModulesPath => Path.Combine(TemplateStorageFileHelper.GetTemplatesDirectory(), "Templates", "Modules");

        /// <summary>
        /// These are virtual so a derived class can tune the lock policy. With the defaults, a
        /// write is tried up to five times, sleeping 50, 100, 150 and 200 ms between tries.
        /// </summary>
        protected virtual int BusyTimeoutSeconds => 10;
        protected virtual int MaxRetries => 5;
        protected virtual int RetryDelayMs => 50;

        /// <summary>
        /// The default path is resolved first, which also creates the Templates/Modules folder
        /// under the resources directory.
        /// </summary>
        public SqliteTemplatesStorage(TemplateStorageLogger logger, bool tryReadOnly = false) : this(logger, GetDatabasePath(), tryReadOnly)
        {
        }

        protected SqliteTemplatesStorage(TemplateStorageLogger logger, string dbPath, bool tryReadOnly)
        {
            this.logger = logger;

            // True when the file already exists. It is cleared after a schema mismatch deletes the
            // file, so the connection then uses create-and-write flags; read-only flags apply only
            // when both tryReadOnly and this are true.
            var mustRecreate = File.Exists(dbPath);

            // Check if the database schema is valid
            if (mustRecreate && !tryReadOnly && !IsSchemaValid(dbPath))
            {
                // Only writable opens check the schema, since a read-only caller cannot delete and
                // rebuild the file.
                this.logger.Log("Schema hash mismatch (model properties changed), recreating database");
                // Rethrowing means a main file that cannot be deleted aborts construction instead
                // of leaving an old schema open.
                DeleteStorageFiles(dbPath, this.logger, rethrowOnFailure: true);
                mustRecreate = false;
            }

            // If try Read Only and the database exists use read only flags
            // otherwise use the ReadWriteCreate flags
            var flags = tryReadOnly && mustRecreate ? ReadOnlyFlags : CreateAndWriteFlags;

            // The SQLitePCL native provider must be initialized before the first connection is
            // created.
            SQLitePCL.Batteries_V2.Init();

            db = new SQLiteConnection(dbPath, flags, storeDateTimeAsTicks: true);

            // Set busy timeout for concurrency (wait if DB is locked)
            db.BusyTimeout = TimeSpan.FromSeconds(BusyTimeoutSeconds);

            // WAL setup is skipped whenever read-only was requested, even when the file was
            // missing and got opened writable.
            if (!tryReadOnly)
            {
                // Enable WAL mode for better concurrency (multiple reads + single write)
                EnsureWalModeEnabled();
            }

            // If we created a new database use the Create And Write Flags so we can insert and create tables
            if (flags == CreateAndWriteFlags) {
                // This runs on every writable open, not only for new files. Table creation repeats
                // harmlessly, and the schema row is written only when absent.
                CreateSchemaIfNotExists();
            }
            
        }

        /// <summary>
        /// Only a failure on the main file can be rethrown; a missing or undeletable -wal or -shm
        /// file is only logged.
        /// </summary>
        public static void DeleteStorageFiles(string dbPath, TemplateStorageLogger logger, bool rethrowOnFailure = false)
        {
            DeleteFileForSelfHeal(dbPath, logger, rethrowOnFailure);
            DeleteFileForSelfHeal(dbPath + WalFileSuffix, logger, rethrowOnFailure: false);
            DeleteFileForSelfHeal(dbPath + ShmFileSuffix, logger, rethrowOnFailure: false);
        }

        /// <summary>
        /// A missing file counts as deleted. On failure the error is logged and, if asked, rethrown
        /// through ExceptionDispatchInfo so its original stack trace is kept.
        /// </summary>
        private static void DeleteFileForSelfHeal(string filePath, TemplateStorageLogger logger, bool rethrowOnFailure)
        {
            if (TemplateStorageFileHelper.TryDeleteFile(filePath, out var exception)) {
                return;
            }
            
            logger.Log(exception, $"Unable to delete file '{filePath}' (self-heal)");

            if (rethrowOnFailure)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception).Throw();
            }
        }

        /// <summary>
        /// The lookup uses the lowercased hostname, so "Host.A" and "host.a" share one row. It
        /// returns null when there is no row or the row has no JSON.
        /// </summary>
        public ServerTemplates GetServerTemplates(string hostname)
        {
            var normalizedHostname = hostname.ToLowerInvariant();
            var doc = db.Find<ServerDocument>(normalizedHostname);
            if (doc?.JsonData == null)
            {
                return null;
            }

            return JsonConvert.DeserializeObject<ServerTemplates>(doc.JsonData);
        }

        /// <summary>
        /// The hostname is lowercased on the passed object too, before serializing, so the stored
        /// JSON agrees with the row key. InsertOrReplace overwrites any earlier row for that host.
        /// </summary>
        public void UpdateOrInsertServerTemplates(ServerTemplates serverTemplates)
        {
            ExecuteWithRetry("UpdateOrInsertServerTemplates", () =>
            {
                var normalizedHostname = serverTemplates.ServerHostname.ToLowerInvariant();
                serverTemplates.ServerHostname = normalizedHostname;

                var document = new ServerDocument
                {
                    Hostname = normalizedHostname,
                    JsonData = JsonConvert.SerializeObject(serverTemplates)
                };
                db.InsertOrReplace(document);
            });
        }

        /// <summary>
        /// Each key is looked up by its Key|Hash string, so UseCase plays no part. Keys with no
        /// stored row are skipped, so the list can be shorter than the input.
        /// </summary>
        public IList<TemplatesBundle> GetTemplateBundles(IEnumerable<TemplatesBundleKey> bundleKeys)
        {
            var bundlesDocuments = bundleKeys
                .Select(k => db.Find<BundleDocument>(GetComposedKey(k)))
                .Where(doc => doc?.JsonData != null);

            var bundles = bundlesDocuments
                .Select(doc => JsonConvert.DeserializeObject<TemplatesBundle>(doc.JsonData))
                .ToList();

            return TemplatesHelper.SetParent(bundles);
        }

        /// <summary>
        /// All bundles are written in one transaction, so a failure rolls back the whole batch, and
        /// a busy error retries all of it.
        /// </summary>
        public void UpdateOrInsertTemplateBundles(IEnumerable<TemplatesBundle> bundles)
        {
            ExecuteWithRetry("UpdateOrInsertTemplateBundles", () =>
            {
                db.RunInTransaction(() =>
                {
                    foreach (var bundle in bundles)
                    {
                        // The row key comes from Key and Hash only, so a second bundle with the
                        // same pair replaces the first.
                        var composedKey = GetComposedKey(new TemplatesBundleKey()
                        {
                            Key = bundle.Key,
                            Hash = bundle.Hash
                        });

                        var document = new BundleDocument
                        {
                            ComposedKey = composedKey,
                            JsonData = JsonConvert.SerializeObject(bundle)
                        };
                        db.InsertOrReplace(document);
                    }
                });
            });
        }

        public void UpdateOrInsertTemplateBundle(TemplatesBundle bundle)
        {
            // This retry log reuses the batch method's operation name, so entries from the two
            // look alike.
            ExecuteWithRetry("UpdateOrInsertTemplateBundles", () =>
            {
                db.RunInTransaction(() =>
                {
                    var composedKey = GetComposedKey(new TemplatesBundleKey()
                    {
                        Key = bundle.Key,
                        Hash = bundle.Hash
                    });

                    var document = new BundleDocument
                    {
                        ComposedKey = composedKey,
                        JsonData = JsonConvert.SerializeObject(bundle)
                    };
                    db.InsertOrReplace(document);
                });
            });
        }

        public void DeleteTemplateBundle(TemplatesBundleKey key)
        {
            ExecuteWithRetry("DeleteTemplateBundle", () =>
            {
                var composedKey = GetComposedKey(key);
                db.Delete<BundleDocument>(composedKey);
            });
        }

        /// <summary>
        /// A bundle is kept only if some server lists its exact Key and Hash. For example, bundle A
        /// with hash h2 is deleted when servers only reference A with h1. Unreferenced bundles lose
        /// their module file and row first; then every file in Modules not named by a kept bundle
        /// is removed.
        /// </summary>
        public void DeleteUnusedTemplates()
        {
            logger.Log("Deleting unused templates");
            var allBundleKeys = GetAllBundleKeysFromServers();
            var allBundles = GetAllTemplateBundles().ToList();

            var bundlesToKeep = allBundles
                .Where(b => allBundleKeys.Any(k => k.Key == b.Key && k.Hash == b.Hash))
                .Select(b=>b.FileName)
                .Where(f => !string.IsNullOrEmpty(f))
                .ToList();

            var bundlesToDelete = allBundles
                .Where(b => !allBundleKeys.Any(k => k.Key == b.Key && k.Hash == b.Hash))
                .ToList();

            foreach (var bundle in bundlesToDelete)
            {
                RemoveTemplateModuleFromDisk(bundle);
                DeleteTemplateBundle(new TemplatesBundleKey()
                {
                    Key = bundle.Key,
                    Hash = bundle.Hash
                });
            }

            CleanUnusedFiles(bundlesToKeep);
        }

        /// <summary>
        /// Servers whose BundleKeys is null contribute nothing instead of breaking SelectMany.
        /// </summary>
        private IEnumerable<TemplatesBundleKey> GetAllBundleKeysFromServers()
        {
            return GetAllServers()
                .Where(s => s.BundleKeys != null)
                .SelectMany(s => s.BundleKeys)
                .ToList();
        }

        /// <summary>
        /// ToList runs the SQL query, but JSON deserialization stays lazy and is repeated on each
        /// enumeration.
        /// </summary>
        public IEnumerable<ServerTemplates> GetAllServers()
        {
            return db.Table<ServerDocument>()
                .Where(doc => doc.JsonData != null)
                .ToList()
                .Select(doc => JsonConvert.DeserializeObject<ServerTemplates>(doc.JsonData));
        }

        public IEnumerable<TemplatesBundle> GetAllTemplateBundles()
        {
            return db.Table<BundleDocument>()
                .Where(doc => doc.JsonData != null)
                .ToList()
                .Select(doc => JsonConvert.DeserializeObject<TemplatesBundle>(doc.JsonData));
        }

        public void DeleteServerTemplates(string hostname)
        {
            ExecuteWithRetry("DeleteServerTemplates", () =>
            {
                db.Delete<ServerDocument>(hostname.ToLowerInvariant());
            });
        }

        /// <summary>
        /// Ensures WAL mode is enabled for better concurrency.
        /// Checks current mode first to avoid unnecessary PRAGMA execution.
        /// </summary>
        private void EnsureWalModeEnabled()
        {
            ExecuteWithRetry("EnsureWalModeEnabled", () =>
            {
                var currentMode = GetJournalMode();
                
                if (currentMode.Equals("wal", StringComparison.OrdinalIgnoreCase))
                {
                    logger.Log("WAL mode is enabled");
                    return;
                }

                logger.Log($"Enabling WAL mode (current mode: {currentMode})");
                db.EnableWriteAheadLogging();
                
                // Verify it was set
                currentMode = GetJournalMode();
                logger.Log($"Journal mode is now: {currentMode}");
            });
        }

        /// <summary>
        /// Gets the current journal mode from SQLite.
        /// </summary>
        private string GetJournalMode()
        {
            try
            {
                // A failure or a null result yields "unknown", which never equals "wal", so the
                // caller goes on to enable WAL.
                return db.ExecuteScalar<string>("PRAGMA journal_mode;") ?? "unknown";
            }
            catch
            {
                return "unknown";
            }
        }

        /// <summary>
        /// Only busy or locked errors are retried, and only before the last attempt. An exception
        /// on the final attempt, or any other exception, propagates at once. If MaxRetries is zero
        /// or less, the action never runs.
        /// </summary>
        private void ExecuteWithRetry(string operationName, Action action)
        {
            for (var attempt = 1; attempt <= MaxRetries; attempt++)
            {
                try
                {
                    action();
                    return;
                }
                catch (SQLiteException ex) when ((ex.Result == SQLite3.Result.Locked ||
                                                  ex.Result == SQLite3.Result.Busy) &&
                                                 attempt < MaxRetries)
                {
                    // Log and retry on busy/locked
                    logger.Log(ex, $"[{operationName}] - Database locked (attempt {attempt}/{MaxRetries})");
                    // With defaults the sleep is 50 ms after the first failure, rising to 200 ms
                    // after the fourth.
                    System.Threading.Thread.Sleep(RetryDelayMs * attempt); // Linear backoff
                }
            }
        }

        #region Creating AppData structure

        /// <summary>
        /// The directory tree is created as a side effect before the path to
        /// Templates/Templates.sqlite is returned.
        /// </summary>
        private static string GetDatabasePath()
        {
            CreateAppDataStructure();
            var templateDbPath =
                Path.Combine(TemplateStorageFileHelper.GetTemplatesDirectory(), "Templates", "Templates.sqlite");

            return templateDbPath;
        }

        private static void CreateAppDataStructure()
        {
            TemplateStorageFileHelper.CreateDirectoryIfNotExists(Path.Combine(TemplateStorageFileHelper.GetTemplatesDirectory(),
                "Templates", "Modules"));
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Key "abc" with hash "h1" becomes "abc|h1", the primary key of the bundle row.
        /// </summary>
        private static string GetComposedKey(TemplatesBundleKey key)
        {
            return key.Key + "|" + key.Hash;
        }

        private void RemoveTemplateModuleFromDisk(TemplatesBundle bundle)
        {
            logger.Log($"Removing local file for bundle '{bundle.Key}'");

            // A bundle with no file name is only logged; nothing on disk is touched.
            if (string.IsNullOrEmpty(bundle.FileName))
            {
                return;
            }

            TemplateStorageFileHelper.DeleteModuleFile(Path.Combine(ModulesPath, bundle.FileName), logger);
        }

        //remove from disk module files not used by any kept templates bundle
        private void CleanUnusedFiles(IEnumerable<string> filesInUse)
        {
            logger.Log("Cleaning unused files");
            var usedFileNames = filesInUse.Where(f => !string.IsNullOrEmpty(f)).ToList();

            if (!Directory.Exists(ModulesPath))
            {
                return;
            }

            // Bare file names are compared with ordinal, case-sensitive equality, so any file
            // directly in Modules whose exact name no kept bundle lists is deleted. Subfolders are
            // not visited.
            var existingFiles = Directory.GetFiles(ModulesPath).Select(Path.GetFileName)
                .Except(usedFileNames).ToList();
            foreach (var file in existingFiles)
            {
                TemplateStorageFileHelper.DeleteModuleFile(Path.Combine(ModulesPath, file), logger);
            }
        }

        /// <summary>
        /// Builds sorted "Type.Property:TypeName" strings, joins them with "|" and returns the
        /// Base64 SHA-256 of the UTF-8 bytes. Sorting makes the hash independent of reflection
        /// order; for example, TemplatesBundleKey contributes "TemplatesBundleKey.Hash:String".
        /// </summary>
        private static string GenerateSchemaHash()
        {
            // The visited set is shared across all roots, so a type already listed under one root
            // is not listed again under another.
            var allProperties = new HashSet<Type>();
            var signatures = SchemaModelTypes
                .SelectMany(t => GetPropertySignatures(t, string.Empty, allProperties))
                .OrderBy(s => s)
                .ToList();

            var combined = string.Join("|", signatures);
            return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(combined)));
        }

        private static IEnumerable<string> GetPropertySignatures(Type type, string prefix, HashSet<Type> visitedTypes)
        {
            // A type seen before yields nothing, which ends recursion on cyclic or repeated types.
            if (!visitedTypes.Add(type))
            {
                yield break;
            }

            // A root type uses its own name as prefix. A nested type gets the full property path,
            // as in "Outer.Prop.Inner:String".
            var currentPrefix = string.IsNullOrEmpty(prefix) ? type.Name : prefix;

            foreach (var prop in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var propType = prop.PropertyType;
                
                // Generate signature: FullPath:TypeName
                var typeName = GetTypeName(propType);
                yield return $"{currentPrefix}.{prop.Name}:{typeName}";

                // Recurse into complex types (exclude primitives, strings, and nested model types with cycles)
                if (IsComplexType(propType) && !SchemaModelTypes.Contains(propType))
                {
                    foreach (var nestedSig in GetPropertySignatures(propType, $"{currentPrefix}.{prop.Name}", visitedTypes))
                    {
                        yield return nestedSig;
                    }
                }
            }
        }

        /// <summary>
        /// A generic type prints its definition name with its arguments, recursively;
        /// IEnumerable&lt;TemplatesBundleKey&gt; becomes "IEnumerable`1&lt;TemplatesBundleKey&gt;".
        /// </summary>
        private static string GetTypeName(Type type)
        {
            if (type.IsGenericType)
            {
                var genericDef = type.GetGenericTypeDefinition().Name;
                var args = string.Join(",", type.GetGenericArguments().Select(GetTypeName));
                return $"{genericDef}<{args}>";
            }
            return type.Name;
        }

        /// <summary>
        /// True only for non-generic, non-array classes other than string. Enums such as
        /// SegmentationKind and all value types are not expanded.
        /// </summary>
        private static bool IsComplexType(Type type)
        {
            return type.IsClass && type != typeof(string) && !type.IsArray && !type.IsGenericType;
        }

        private void CreateSchemaIfNotExists()
        {
            ExecuteWithRetry("CreateSchemaIfNotExists", () =>
            {
                // Create tables first (CreateTable is safe to call multiple times)
                db.CreateTable<SchemaInfoEntity>();
                db.CreateTable<ServerDocument>();
                db.CreateTable<BundleDocument>();

                // Check if schema info already exists
                var existingSchema = db.Find<SchemaInfoEntity>(1);
                // An existing row with Id 1 is left as is, so its stored hash is never refreshed
                // here.
                if (existingSchema != null)
                {
                    return; // Already initialized by another connection
                }

                var schemaHash = GenerateSchemaHash();

                var schemaInfo = new SchemaInfoEntity
                {
                    Id = 1,
                    SchemaHash = schemaHash
                };

                db.InsertOrReplace(schemaInfo); // Use InsertOrReplace to handle potential race conditions
                logger?.Log($"SQLite schema created with hash: {schemaHash}");
            });
        }

        /// <summary>
        /// A missing schema table makes CreateTable fail on the read-only connection, which the
        /// general catch reports as invalid.
        /// </summary>
        private static bool IsSchemaValid(string dbPath)
        {
            try
            {
                // Open a temporary connection to check schema
                using var tempDb = new SQLiteConnection(dbPath, SQLiteOpenFlags.ReadOnly, storeDateTimeAsTicks: true);

                // Ensure table exists
                tempDb.CreateTable<SchemaInfoEntity>();

                var schemaInfo = tempDb.Find<SchemaInfoEntity>(1);
                var currentHash = GenerateSchemaHash();

                // A missing schema row gives null, which never equals the computed hash, so the
                // file is treated as outdated.
                return schemaInfo?.SchemaHash == currentHash;
            }
            catch (SQLiteException ex) when (ex.Result == SQLite3.Result.Busy || ex.Result == SQLite3.Result.Locked)
            {
                // A busy or locked file says nothing about its schema; keep the existing database
                return true;
            }
            catch
            {
                // If we can't read the schema info, assume it's invalid/old
                return false;
            }
        }

        #endregion

        #region IDisposable Implementation

        public void Dispose()
        {
            // The disposed flag ensures the connection is closed only once, however often Dispose
            // is called.
            if (!disposed)
            {
                db?.Close();
                db?.Dispose();
                disposed = true;
            }
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
