using System.Reflection;
using BridaNia.Model;
using BridaNia.Model.DependenciesProviders;
using ServiceStudio.Common.Observability;
using ServiceStudio.CrashAPI;
using ServiceStudio.PluginAPI;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.Plugin.Tests;

/// <summary>
/// Starts ServiceStudio.Framework headless, the way tests/ServiceStudio.Framework.Tests does, with the plugins under test handed to the
/// runtime through PluginProvider's plugin loaders (shared by the plugin test projects): the runtime's constructor loads it with the plugins of
/// Plugins/ServiceStudio and discovers its types, as the IDE does.
/// </summary>
internal static class Host
{
    private static readonly object gate = new object();
    private static bool started;

    public static void Start(params string[] plugins)
    {
        lock (gate)
        {
            if (started)
            {
                return;
            }
            Providers.Instance.Register<ILoggersProvider>(new Loggers());
            PluginProvider.RegisterPluginLoader(() => plugins.Select(Assembly.Load).ToArray());
            new TestRuntime();
            ServicesProvider.Instance.StandaloneInitialize(null);
            started = true;
        }
    }

    public static IESpace NewModule(string name) =>
        ServicesProvider.Instance.GetService<IESpaceServices>().CreateESpace(BridaNia.Model.Enumerations.SegmentationKind.WebResponsive, name, null, false, null);

    private sealed class TestRuntime : Runtime.DummyImplementation
    {
        public TestRuntime() : base(Array.Empty<string>()) { RunningUnitTests = true; }
    }

    /// <summary>The host's loggers: they drop what they are given.</summary>
    private sealed class Loggers : ILoggersProvider, IGeneralLogger
    {
        public IGeneralLogger GeneralLogger => this;
        public ILogger MergeLogger => this;
        public ILogger ReferencesManagerLogger => this;
        public LogLevel Verbosity => LogLevel.None;
        public void Log(LogLevel logLevel, string message, Func<TelemetryParameters>? getParameters = null) { }
        public void Log(LogLevel logLevel, string message, Exception? exception, Func<TelemetryParameters>? getParameters = null) { }
        public void LogException(Exception exception, string extraInfo = null, ExceptionType? exceptionType = null) { }
        public void ClearLog() { }
        public IEnumerable<ILogEntry> GetAllLogEntries() => Enumerable.Empty<ILogEntry>();
        public void LogBulkOperation(string title) { }
        public void LogOperation(string title, string description = null, Dictionary<string, object> extraLogInfo = null) { }
        public void Dispose() { }
    }
}
