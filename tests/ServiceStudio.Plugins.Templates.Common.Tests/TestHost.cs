/*
 * Registers a resources provider and a features provider with the plugin API's services registry
 * from its static constructor. EnsureStarted is empty, but calling it triggers that registration
 * once per test process, before template code asks for those services.
 */
using System.Reflection;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Features;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.Plugins.Templates.Common.Tests;

/// <summary>
/// Test double of the IDE host: registers the resources folder and the feature toggles the way the host
/// does at start (through the plugin API's internal ServicesRegistry), before any template code runs.
/// </summary>
internal static class TestHost
{
    public const string SqliteStorageToggle = "2d31ef08-c884-592d-b3aa-81fa07099295";

    /// <summary>
    /// A new temporary folder per test process, returned as the resources directory.
    /// </summary>
    public static readonly string ResourcesDirectory = Directory.CreateTempSubdirectory("templates-tests-").FullName;
    public static readonly HashSet<string> EnabledFeatures = new();

    static TestHost()
    {
        Register<IResourcesProvider>(new Resources());
        Register<IFeaturesProvider>(new Features());
    }

    public static void EnsureStarted() { }

    private static void Register<T>(T service)
    {
        // RegisterService is non-public, so it is found by reflection, closed over T and invoked
        // with the service and true. throwOnError makes a missing registry type throw at once
        // instead of returning null.
        typeof(WorkspaceProvider).Assembly.GetType("ServiceStudio.PluginAPI.Services.ServicesRegistry", throwOnError: true)
            .GetMethod("RegisterService", BindingFlags.Static | BindingFlags.NonPublic)!
            .MakeGenericMethod(typeof(T))
            .Invoke(null, new object[] { service, true });
    }

    private sealed class Resources : IResourcesProvider
    {
        public string GetResourcesDirectory() => ResourcesDirectory;
    }

    private sealed class Features : IFeaturesProvider
    {
        /// <summary>
        /// Only names added to EnabledFeatures, such as SqliteStorageToggle, are enabled. Every
        /// other feature query below answers with a permissive default or default(T).
        /// </summary>
        public bool IsFeatureEnabled(string featureName) => EnabledFeatures.Contains(featureName);
        public T GetValue<T>(string featureName) => default;
        public bool CanBeLoaded(ModelFeature feature) => true;
        public bool CanBeUsedInServiceStudio(ModelFeature feature, IContext context) => true;
        public bool CanBeUsedInServer(ModelFeature feature, IContext context) => true;
        public bool CanBeUsedInServerAndServiceStudio(ModelFeature feature, IContext context) => true;
        public event Action Initialized { add { } remove { } }
        public event Action ValuesUpdated { add { } remove { } }
    }
}
