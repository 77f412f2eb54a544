using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.Model.DependenciesProviders;
using ServiceStudio;
using ServiceStudio.Common;
using ServiceStudio.Common.ExtendedLoginInfo;
using ServiceStudio.Common.Observability;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.Presenter;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.ServerCommunications.Tests;

/// <summary>
/// What the IDE's start sets up before a window logs in: the default loggers and tracer, the one Runtime of the
/// process (003's runtime for running without the IDE, with no plugins loaded), and a top-level presenter that
/// owns a WebServicesServerCommunicationsProvider, as the IDE's windows own theirs.
/// </summary>
internal static class IdeHost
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
            var loggers = new Loggers();
            Providers.Instance.Register<ILoggersProvider>(loggers);
            Providers.Instance.Register<ITracerProvider>(new Tracers(new Tracer(loggers, "ServiceStudio.ServerCommunications.Tests")));
            new HostRuntime();
            started = true;
        }
    }

    /// <summary>A new window's provider, logged out.</summary>
    public static WebServicesServerCommunicationsProvider NewProvider()
    {
        Start();
        return new TopLevelPresenter().Provider;
    }

    /// <summary>
    /// The login the IDE makes from its command line for a user and a secret that is already in the form
    /// the web service takes (the /Login switch with a token).
    /// </summary>
    public static IExtendedLoginInfo Login(PlatformServerFixture server, string secret) => new ExtendedLoginInfoWithPassword
    {
        HostInfo = HostInfo.GetHostInfo(server.Host),
        UserName = PlatformServerFixture.User,
        Password = new Password(secret),
        PasswordIsEncryptedForWebServiceRequest = true,
    };

    private sealed class HostRuntime : Runtime.DummyImplementation
    {
        public HostRuntime() : base(Array.Empty<string>()) { RunningUnitTests = true; }

        public override IWorkspace GetPluginWorkspace(IBaseTopLevelPresenter presenter) => null;
    }

    private sealed class TopLevelPresenter : IBaseTopLevelPresenterWithPublishSupport
    {
        public TopLevelPresenter() { Provider = new WebServicesServerCommunicationsProvider(this); }

        public WebServicesServerCommunicationsProvider Provider { get; }
        public string Id { get; } = Guid.NewGuid().ToString();
        public ESpace OwnerESpace => null;
        public bool IsUnattended => false;
        public IServerCommunicationsProvider ServerCommunicationsProvider => Provider;
        public IPublishInfoProvider PublishInfoProvider => null;
        public bool ShowLoginDialog() => false;
        public void DisableCommandCompleteIn(Action action) => action();
        public void ShowIdentityError(IdentityServiceException e) { }
        public TelemetryParameters GetCustomTelemetry() => new TelemetryParameters();
    }

    private sealed class Tracers(ITracer tracer) : ITracerProvider
    {
        public ITracer Default => tracer;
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
