using BridaNia.Model.Enumerations;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Telemetry;
using ServiceStudio.Plugins.Templates.Common.Model;
using ServiceStudio.Plugins.Templates.Common.TemplatesStorage;
using SQLite;

namespace ServiceStudio.Plugins.Templates.Common.Tests;

public class TemplatesCacheTests
{
    /// <summary>
    /// The manager under test, with every template module loadable and telemetry dropped, so only
    /// the cache logic decides each outcome.
    /// </summary>
    private sealed class TestManager : AbstractTemplatesManager
    {
        public TestManager(TemplatesService service) : base(service, "ServiceStudio.Plugin.ScreenTemplates") { }
        protected override bool CanLoadTemplateModule(TemplatesBundle templateBundle) => true;
        protected override void SendTelemetryEvent(string eventName, TelemetryParameters parameters = null) { }
    }

    /// <summary>The platform server's list of bundles, as the service hands it on.</summary>
    private sealed class ServerBundles : TemplatesService
    {
        public List<TemplatesBundleKey> Keys = new();
        /// <summary>
        /// Returns Keys whatever the connection or plugin id, so a test changes the server's answer
        /// by filling or replacing Keys.
        /// </summary>
        public override IEnumerable<TemplatesBundleKey> GetTemplatesBundlesList(ServerConnection connection, string pluginId) => Keys;
    }

    /// <summary>
    /// A busy timeout of 0 makes a locked database fail at once, and each retry wait calls Waiting
    /// before its 30 ms delay. This lets a test act between two attempts.
    /// </summary>
    private sealed class QuickRetrySqliteStorage : SqliteTemplatesStorage
    {
        /// <summary>Runs as a retry begins its wait.</summary>
        public Action Waiting = () => { };
        public QuickRetrySqliteStorage(string path) : base(new TemplateStorageLogger("test"), path, false) { }
        protected override int BusyTimeoutSeconds => 0;
        protected override int MaxRetries => 4;
        protected override int RetryDelayMs { get { Waiting(); return 30; } }
    }

    public TemplatesCacheTests() => TestHost.EnsureStarted();

    private static ServerConnection Server(string host) =>
        new(null, host, "https", "dev", new Version(11, 0), new Version(11, 0), TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(30), false, false);

    private static TemplatesBundleKey Key(string key, string hash) => new() { Key = key, Hash = hash };

    private static TemplatesBundle Bundle(string key, string hash) => new TemplatesBundle
    {
        Key = key,
        Hash = hash,
        ScreenTemplates = new List<ScreenTemplate>(),
    }.SetBundleKey();

    /// <summary>
    /// Runs once on the default storage and once on the SQLite storage, so both must round-trip the
    /// same data.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void CachedBundlesAndServerKeysReadBackFromANewStorage(bool sqlite)
    {
        // The toggle is process-wide. The finally removes it even when an assert fails, so later
        // tests get the default storage.
        if (sqlite) TestHost.EnabledFeatures.Add(TestHost.SqliteStorageToggle);
        try
        {
            var manager = new TestManager(new ServerBundles());
            // The key differs per run ("screens-False" or "screens-True"), so the two runs never
            // read each other's bundle.
            var bundle = Bundle("screens-" + sqlite, "h1");
            bundle.ESpace = new byte[] { 1, 2, 3 };
            bundle.FileName = "module1";
            bundle.RuntimeKind = SegmentationKind.Mobile;
            bundle.ScreenTemplates = new List<ScreenTemplate>
            {
                new() { Key = "s1", Title = "List", AcceleratorList = new[] { "a", "b" } }
            };
            bundle.SampleBlocks = new List<BlockTemplate> { new() { Key = "b1", ThemeCompatible = true } };

            using (var storage = manager.GetOrCreateStorage())
            {
                storage.UpdateOrInsertServerTemplates(new ServerTemplates { ServerHostname = "round.example", BundleKeys = new[] { bundle.ComposedKey } });
                storage.UpdateOrInsertTemplateBundles(new[] { bundle });
            }

            // A new storage, opened read-only, shows the data reached the store and was not just
            // held by the writing instance.
            using (var storage = manager.GetOrCreateStorage(tryReadOnly: true))
            {
                // The hostname is written as "round.example" and read as "Round.Example", so the
                // lookup ignores case.
                var keys = storage.GetServerTemplates("Round.Example").BundleKeys.ToList();
                Assert.Equal(new[] { bundle.ComposedKey }, keys);

                var read = Assert.Single(storage.GetTemplateBundles(keys));
                Assert.Equal(("module1", SegmentationKind.Mobile), (read.FileName, read.RuntimeKind));
                Assert.Null(read.ESpace); // the module itself lives in its file, not in the cache
                var screen = Assert.Single(read.ScreenTemplates);
                Assert.Equal(new[] { "a", "b" }, screen.AcceleratorList);
                // Reading a bundle back sets each screen template's Parent to the bundle it was
                // read with.
                Assert.Same(read, screen.Parent);
                Assert.True(Assert.Single(read.SampleBlocks).ThemeCompatible);

                // Another hash of the same key is another bundle.
                Assert.Empty(storage.GetTemplateBundles(new[] { Key(bundle.Key, "h2") }));
            }
        }
        finally
        {
            TestHost.EnabledFeatures.Remove(TestHost.SqliteStorageToggle);
        }
    }

    [Fact]
    public void ServerListIsFetchedAgainOnlyWhenABundleIsNewChangedOrGone()
    {
        var service = new ServerBundles { Keys = { Key("a", "1"), Key("b", "1") } };
        var manager = new TestManager(service);
        var server = Server("Refresh.Example");

        // Nothing is cached yet, so the whole server list comes back as needing a fetch.
        Assert.Equal(service.Keys, manager.CheckUpdatesTemplateBundles(server));

        using (var storage = manager.GetOrCreateStorage())
        {
            storage.UpdateOrInsertServerTemplates(new ServerTemplates { ServerHostname = "refresh.example", BundleKeys = service.Keys.ToList() });
            storage.UpdateOrInsertTemplateBundles(new[] { Bundle("a", "1"), Bundle("b", "1") });
        }
        // The cache now holds exactly the server's keys and bundles, so nothing is returned.
        Assert.Empty(manager.CheckUpdatesTemplateBundles(server));

        // Only b's hash changed, from 1 to 2, yet the whole current list is returned, not just b.
        service.Keys = new() { Key("a", "1"), Key("b", "2") };
        Assert.Equal(service.Keys, manager.CheckUpdatesTemplateBundles(server));

        // Dropping b from the server's list also counts as a change.
        service.Keys = new() { Key("a", "1") };
        Assert.Equal(service.Keys, manager.CheckUpdatesTemplateBundles(server));
    }

    [Fact]
    public void SqliteWritesRetryWhileTheDatabaseIsBusyAndGiveUpAfterTheLastAttempt()
    {
        var path = Path.Combine(TestHost.ResourcesDirectory, "retry.sqlite");
        using var storage = new QuickRetrySqliteStorage(path);
        using var otherProcess = new SQLiteConnection(path);
        var record = new ServerTemplates { ServerHostname = "busy.example", BundleKeys = new[] { Key("a", "1") } };

        // The second connection takes an exclusive lock, as another process writing the same file
        // would.
        otherProcess.Execute("BEGIN EXCLUSIVE");
        // Waiting does nothing here, so the lock lasts through every retry and the last attempt's
        // Busy error escapes.
        var busy = Assert.Throws<SQLiteException>(() => storage.UpdateOrInsertServerTemplates(record));
        Assert.Equal(SQLite3.Result.Busy, busy.Result);
        // The failed write left no record behind.
        Assert.Null(storage.GetServerTemplates("busy.example"));

        // Freed between two attempts: the write goes through.
        storage.Waiting = () => otherProcess.Execute("COMMIT");
        // Waiting now commits the other connection's transaction when the first retry wait starts,
        // so the next attempt finds the database free.
        storage.UpdateOrInsertServerTemplates(record);
        Assert.Equal("a", Assert.Single(storage.GetServerTemplates("busy.example").BundleKeys).Key);
    }
}
