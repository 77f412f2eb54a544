/*
 * Static front for one shared feature provider over FeaturesValues. Initialize builds it either
 * from a configuration's sources and features or from a single empty in-memory source. Values and
 * GetValue need Initialize to have run first. The configured path loads asynchronously, reports
 * how long the load took, saves the values back to the sources, then raises ValuesSaved followed
 * by InitializeAndLoad. Changes inside the provider are forwarded as ValuesChanged, with every
 * toggle read as a bool.
 */
using FeatureManagement;
using FeatureManagement.Sources;
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace ServiceStudio.Common.FeatureManagement
{
    public static class FeaturesProvider
    {
        public static event Action<Dictionary<string, bool>> ValuesChanged;
        public static event Action InitializeAndLoad;
        public static event Action ValuesSaved;
        public static event Action<TimeSpan> DurationGettingFeatures;

        private static IFeaturesProvider<FeaturesValues> provider;

        public static FeaturesValues Values
        {
            get
            {
                if (provider == null)
                {
                    throw new InvalidOperationException("Provider not initialized.");
                }
                return provider.Values;
            }
        }

        public static IDisposable TemporarilyChangeValue<T>(string key, T value)
        {
            return provider.TemporarilyChangeValue(key, value);
        }

        public static bool IsInitialized => provider != null;

        public static void Initialize(FeaturesProviderConfiguration configuration, Action<Exception> OnExceptionOccurred)
        {
            // Locking on the type serializes concurrent calls; a later call replaces the provider
            // built by an earlier one.
            lock (typeof(FeaturesProvider))
            {
                provider = new FeaturesProvider<FeaturesValues>(configuration.GetSources(), configuration.Features());
                provider.ValuesChanged += OnValuesChanged;
                provider.ExceptionOccurred += OnExceptionOccurred;
                // The task is not awaited, so Initialize returns before the values are loaded;
                // InitializeAndLoad signals completion.
                _ = ReloadAsync().ContinueWith(_ => InitializeAndLoad?.Invoke());
            }
        }

        public static void Initialize()
        {
            lock (typeof(FeaturesProvider))
            {
                var emptyFeatureToggleSet = new FeatureToggleSet();
                provider = new FeaturesProvider<FeaturesValues>(new List<IFeaturesSource> { new InMemorySource(emptyFeatureToggleSet) }, null);
                provider.Load();
            }
        }

        public static Task ReloadAsync()
        {
            var startGettingFeatureState = DateTime.UtcNow;
            // ContinueWith runs whether LoadAsync completed or faulted, so the timing report, the
            // save and ValuesSaved happen in both cases.
            return provider?.LoadAsync().ContinueWith(_ =>
            {
                DurationGettingFeatures?.Invoke(DateTime.UtcNow - startGettingFeatureState);
                provider.Save();
                ValuesSaved?.Invoke();
            });
        }

        /// <summary>
        /// Used to Save the current data's state to a stream
        /// </summary>
        public static void Save(Stream stream)
        {
            using (StreamWriter writer = new StreamWriter(stream))
            {
                // Written without encryption and without a version attribute; disposing the writer
                // also closes the given stream.
                var serializer = new CustomXMLSerializer(false);
                string serializedData = serializer.Serialize(FeaturesProvider.Values);
                writer.Write(serializedData);
            }
        }

        public static T GetValue<T>(string featureName)
        {
            return Values.GetValue<T>(featureName);
        }

        private static void OnValuesChanged()
        {
            ValuesChanged?.Invoke(provider.Values.FeatureToggles.ToDictionary(pair => pair.Key, pair => Values.GetValue<bool>(pair.Key)));
        }
    }
}
