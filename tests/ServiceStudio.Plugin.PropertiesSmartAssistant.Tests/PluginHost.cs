using System.Reflection;
using System.Runtime.CompilerServices;
using AIServices;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.DependenciesProviders;
using ServiceStudio.Common.Observability;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.CrashAPI;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Features;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Telemetry.Data;

// The tests of a plugin share its provider, the host's settings and one AI services stand-in, whose answers some tests change.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ServiceStudio.Plugin.AI.Tests;

/// <summary>
/// Test double of the IDE host for the AI plugins (shared by the three plugin test projects): starts the
/// model headless, registers the host services the plugins read through WorkspaceProvider, starts the
/// AI services stand-in (stubs/AIServices) on a free port, writes the plugin's settings file that points
/// its AI.Debug.CustomEndpoint at it, and discovers the plugin the way the host does, so that the plugin
/// registers its suggestions provider with PluginProvider.
/// </summary>
internal static class PluginHost
{
    private static readonly object gate = new object();
    private static AIServicesHost service;

    public static IESpaceServices ESpaces => ServicesProvider.Instance.GetService<IESpaceServices>();

    /// <summary>The AI services stand-in; a test that makes it answer otherwise puts it back with <see cref="ServiceAnswersNormally"/>.</summary>
    public static AIServicesHost Service => service;

    public static void ServiceAnswersNormally()
    {
        service.LivenessStatus = System.Net.HttpStatusCode.OK;
        service.PredictStatus = System.Net.HttpStatusCode.OK;
        service.PredictBody = null;
        service.PredictDelay = TimeSpan.Zero;
    }

    public static void Start(Assembly plugin, string settingsFolder, string settingsFile)
    {
        lock (gate)
        {
            if (service != null) return;
            Providers.Instance.Register<ILoggersProvider>(new Loggers());
            new HostRuntime();
            ServicesProvider.Instance.StandaloneInitialize(null);
            var resources = Directory.CreateTempSubdirectory("ai-plugin-tests-").FullName;
            Register<IResourcesProvider>(new Resources(resources));
            Register<IFeaturesProvider>(new Features());
            Register<ISettingsProvider>(new Settings());
            // As the IDE's start does (ServiceStudio.Presenter RuntimeImplementation): the task runner the engines ping on, and a
            // subscriber for the plugins' telemetry events (Telemetry.Event raises EventAdded unchecked).
            TaskRunnerProvider.SetInstance(() => new TaskRunnerImplementation());
            var eventAdded = typeof(ServiceStudio.PluginAPI.Telemetry.Telemetry).GetEvent("EventAdded", BindingFlags.Static | BindingFlags.NonPublic)!;
            eventAdded.GetAddMethod(nonPublic: true)!.Invoke(null, new object[] {
                Delegate.CreateDelegate(eventAdded.EventHandlerType!, typeof(PluginHost).GetMethod(nameof(TelemetryEvent), BindingFlags.Static | BindingFlags.NonPublic)!) });

            service = new AIServicesHost(AIServicesHost.FreePort());
            Directory.CreateDirectory(Path.Combine(resources, settingsFolder));
            File.WriteAllText(Path.Combine(resources, settingsFolder, settingsFile),
                $"<configuration><appSettings><add key=\"AI.Debug.CustomEndpoint\" value=\"{service.BaseAddress}\" /></appSettings></configuration>");

            foreach (var type in plugin.GetTypes().Where(t => PluginProvider.DiscoverableType.IsAssignableFrom(t) && !t.ContainsGenericParameters))
                for (var t = type; t != null; t = t.BaseType)
                    RuntimeHelpers.RunClassConstructor(t.TypeHandle);
        }
    }

    /// <summary>Waits, as the host's polling does, until the provider's engine reports the service live.</summary>
    public static bool WaitUntil(Func<bool> condition)
    {
        for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(100);
        return condition();
    }

    private static void TelemetryEvent(string pluginId, string eventName, string eventEmitter, ServiceStudio.PluginAPI.Telemetry.TelemetryParameters parameters) { }

    private static void Register<T>(T service) =>
        typeof(WorkspaceProvider).Assembly.GetType("ServiceStudio.PluginAPI.Services.ServicesRegistry", throwOnError: true)
            .GetMethod("RegisterService", BindingFlags.Static | BindingFlags.NonPublic)!
            .MakeGenericMethod(typeof(T)).Invoke(null, new object[] { service, true });

    private sealed class HostRuntime : Runtime.DummyImplementation
    {
        public HostRuntime() : base(Array.Empty<string>()) { }
    }

    private sealed class Resources(string directory) : IResourcesProvider
    {
        public string GetResourcesDirectory() => directory;
    }

    /// <summary>
    /// Sets a server-side feature toggle and tells the plugins, as the host's feature service does when it first
    /// knows the toggles (Initialized) or when they change (ValuesUpdated).
    /// </summary>
    public static void SetFeature(string featureName, bool enabled, bool firstValues)
    {
        var features = (Features)WorkspaceProvider.Features;
        if (enabled) features.Off.Remove(featureName); else features.Off.Add(featureName);
        (firstValues ? features.Initialized : features.ValuesUpdated)?.Invoke();
    }

    private sealed class Features : IFeaturesProvider
    {
        public readonly HashSet<string> Off = new();
        public bool IsFeatureEnabled(string featureName) => !Off.Contains(featureName);
        public T GetValue<T>(string featureName) => default;
        public bool CanBeLoaded(ModelFeature feature) => true;
        public bool CanBeUsedInServiceStudio(ModelFeature feature, IContext context) => true;
        public bool CanBeUsedInServer(ModelFeature feature, IContext context) => true;
        public bool CanBeUsedInServerAndServiceStudio(ModelFeature feature, IContext context) => true;
        public Action Initialized;
        public Action ValuesUpdated;
        event Action IFeaturesProvider.Initialized { add => Initialized += value; remove => Initialized -= value; }
        event Action IFeaturesProvider.ValuesUpdated { add => ValuesUpdated += value; remove => ValuesUpdated -= value; }
    }

    private sealed class Settings : ISettingsProvider
    {
        private readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> values = new();
        public void SetSetting(ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor owner, string name, string value) => values[owner + name] = value;
        public string GetSetting(ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor owner, string name) => values.GetValueOrDefault(owner + name);
        public void SetSetting(Guid owner, string name, string value) => values[owner + name] = value;
        public string GetSetting(Guid owner, string name) => values.GetValueOrDefault(owner + name);
        public bool DisabledCommunications => false;
        public bool IsFeedbackDisabled => true;
        public bool AllowProtectedModuleCommands => false;
        public int LongOperationsTimeoutInSeconds => 60;
        public System.Net.ICredentials ProxyCredentials => null;
    }

    private sealed class Loggers : ILoggersProvider, IGeneralLogger
    {
        public IGeneralLogger GeneralLogger => this;
        public ILogger MergeLogger => this;
        public ILogger ReferencesManagerLogger => this;
        public LogLevel Verbosity => LogLevel.None;
        public void Log(LogLevel logLevel, string message, Func<TelemetryParameters> getParameters = null) { }
        public void Log(LogLevel logLevel, string message, Exception exception, Func<TelemetryParameters> getParameters = null) { }
        public void LogException(Exception exception, string extraInfo = null, ExceptionType? exceptionType = null) { }
        public void ClearLog() { }
        public IEnumerable<ILogEntry> GetAllLogEntries() => Enumerable.Empty<ILogEntry>();
        public void LogBulkOperation(string title) { }
        public void LogOperation(string title, string description = null, Dictionary<string, object> extraLogInfo = null) { }
        public void Dispose() { }
    }
}
