using System.Reflection;
using BridaNia.Model;
using BridaNia.Model.DependenciesProviders;
using ServiceStudio.Common.Observability;
using ServiceStudio.CrashAPI;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.Framework.Tests;

/// <summary>
/// Starts ServiceStudio.Framework headless: the host registers its loggers, then builds the one Runtime.Instance of the process
/// on ServiceStudio.Framework's Runtime.DummyImplementation (the runtime for running without the IDE) and initializes the model
/// services. (ModelAPIRuntimeImplementation.Init can't run yet: ServiceStudio.UserSettings's Settings needs its hidden string table.)
/// </summary>
internal static class Host
{
    private static readonly object gate = new object();
    private static bool started;

    public static void Start()
    {
        lock (gate)
        {
            if (started)
            {
                return;
            }
            Providers.Instance.Register<ILoggersProvider>(new Loggers());
            new TestRuntime();
            ServicesProvider.Instance.StandaloneInitialize(null);
            started = true;
        }
    }

    public static T Get<T>() where T : class => ServicesProvider.Instance.GetService<T>();

    /// <summary>The host's runtime: the clipboard is held in memory.</summary>
    private sealed class TestRuntime : Runtime.DummyImplementation
    {
        private byte[] omlData;
        private string textData;

        public TestRuntime() : base(Array.Empty<string>()) { RunningUnitTests = true; }

        public override void CopyToClipboard(byte[] omlData, string textData, string htmlData)
        {
            this.omlData = omlData;
            this.textData = textData;
        }
        public override byte[] GetClipboardOmlData() => omlData;
        public override byte[] PeekClipboardOmlData() => omlData;
        public override string GetClipboardTextData() => textData;
        public override bool HasClipboardTextData() => textData != null;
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
