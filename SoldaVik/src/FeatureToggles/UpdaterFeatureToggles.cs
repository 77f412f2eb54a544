using FeatureManagement;
using FeatureManagement.Communication;
using FeatureManagement.Cryptography;
using FeatureManagement.Sources;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SoldaVik.FeatureToggles
{
    /// <summary>
    /// Class responsible for encapsulating the feature management logic,
    /// allowing to initialize and refresh the feature toggles, and to have access to the latest feature toggle values.
    /// </summary>
    internal static class UpdaterFeatureToggles
    {
        /// <summary>
        /// Loading waits at most three seconds; after that startup continues, and values still
        /// loading may only show up later.
        /// </summary>
        private static readonly TimeSpan LoadTimeout = TimeSpan.FromSeconds(3);
        private const string OverrideFilename = "UpdaterFeaturesOverride.xml";

        private static IFeaturesProvider<GeneratedFeatures> provider;

        /// <summary>
        /// Gets the value of each feature toggle (resorting to the configured features source for any non-default values)
        /// </summary>
        public static GeneratedFeatures Values => provider?.Values ?? new GeneratedFeatures();

        /// <summary>
        /// Temporarily changes the value of a feature toggle.
        /// </summary>
        public static IDisposable TemporarilyChangeValue<T>(string key, T value)
        {
            // Creates a provider with no sources, so temporary overrides work even when Initialize
            // was never called; this lazy creation is not thread-safe.
            if (provider is null)
            {
                // The testing scenario is a single threaded scenario (automated tests).
                var lazySources = new List<IFeaturesSource>();
                provider = new FeaturesProvider<GeneratedFeatures>(lazySources, GeneratedFeatures.Features);
            }

            return provider.TemporarilyChangeValue(key, value);
        }

        /// <summary>
        /// Initialize the feature toggle provider.
        /// </summary>
        public static void Initialize(ISettings settings, IFileSystemEnvironment fileSystemEnvironment,
            IProcessEnvironment processEnvironment, string userKey)
        {
            try
            {
                var overrideFilesPath = GetFeaturesOverrideDirectory(settings, fileSystemEnvironment, processEnvironment);
                // Sources are listed from lowest to highest priority, so a local override file can
                // replace remote values.
                var sources = new List<IFeaturesSource>
                {
                    new InMemorySource(new FeatureToggleSet(GeneratedFeatures.StableFeatures)),
                    new RemoteSource(FeatureToggleService.Instance, userKey, GetContext),
                    new FileSource(fileSystemEnvironment.CombinePaths(overrideFilesPath, OverrideFilename), true),
                };
                provider = new FeaturesProvider<GeneratedFeatures>(sources, GeneratedFeatures.Features);
                // Wait only stops waiting when the time runs out; it does not cancel the load.
                // Exceptions from loading are caught below.
                provider.LoadAsync().Wait(LoadTimeout);
            }
            catch
            {
                // Failure to read the features must not cause the app to crash.
                provider = null;
            }
        }

        private static string GetFeaturesOverrideDirectory(ISettings settings, IFileSystemEnvironment fileSystemEnvironment,
            IProcessEnvironment processEnvironment)
        {
            // An explicit setting takes precedence over all the derived locations.
            if (!string.IsNullOrEmpty(settings.FeaturesOverrideDirectory))
            {
                return settings.FeaturesOverrideDirectory;
            }

            // The app file name is preferred over the component name when building the shared data
            // path.
            var component = string.IsNullOrEmpty(settings.ComponentAppFileName)
                ? settings.Component : settings.ComponentAppFileName;

            if (!string.IsNullOrEmpty(component))
            {
                var commonApplicationDataDirectory = fileSystemEnvironment.GetCommonApplicationDataDirectory();
                if (!string.IsNullOrEmpty(commonApplicationDataDirectory))
                {
                    return fileSystemEnvironment.CombinePaths(commonApplicationDataDirectory, "BridaNia", component);
                }
            }

            // Final fallback: the directory that holds the running process.
            return fileSystemEnvironment.GetParentDirectory(processEnvironment.GetCurrentProcessLocation());
        }

        /// <summary>
        /// Sends only the operating system description as context for the remote feature
        /// evaluation.
        /// </summary>
        private static Dictionary<string, string> GetContext() =>
            new() { { "OS", RuntimeInformation.OSDescription } };
    }
}
