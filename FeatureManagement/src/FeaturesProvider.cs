/*
 * Merges toggle data from an ordered list of sources into two sets: LoadedValues holds everything
 * last loaded, and Values is what callers see. Loading walks the sources in order, with later keys
 * replacing earlier ones. Each step is published to Values until some source's Load task is still
 * running. From then on Values is frozen, and after loading only non-sticky features are copied
 * across. Temporary overrides are extra sources placed after the configured ones, and each add or
 * dispose rebuilds Values from all sources. Load and Save run one at a time behind a semaphore,
 * and source failures are reported through ExceptionOccurred rather than thrown.
 */
using FeatureManagement.Cryptography;
using FeatureManagement.Serializers;
using FeatureManagement.Sources;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace FeatureManagement
{
    public class FeaturesProvider<FeatureSet> : IFeaturesProvider<FeatureSet> where FeatureSet : FeatureToggleSet, new()
    {
        /// <summary>
        /// Starts empty; Values stays null until the first load publishes or an override is
        /// applied.
        /// </summary>
        public FeatureSet LoadedValues { get; private set; } = new FeatureSet();

        private const string TemporaryOverrideSourceName = "Temporary Override";
        private readonly List<IFeaturesSource> volatileSources;
        private readonly IFileSystem fileSystem;

        private readonly IEnumerable<IFeaturesSource> sources;

        /// <summary>
        /// Set once a source's Load task was not yet complete, and never cleared in this class.
        /// </summary>
        private bool freezed;

        private FeatureSet values;

        /// <summary>
        /// A single slot that serialises LoadCore and SaveCore; the override methods do not take
        /// it.
        /// </summary>
        private readonly SemaphoreSlim semaphore = new SemaphoreSlim(1, 1);

        public event Action ValuesChanged;
        public event Action LoadedValuesChanged;
        public event Action<Exception> ExceptionOccurred;

        public FeaturesProvider(IEnumerable<IFeaturesSource> sources, IEnumerable<IFeature> features = null)
            : this(sources, new FileSystem(), null)
        {
            // When null, every loaded key is accepted. Duplicate feature keys make ToDictionary
            // throw.
            Features = features == null ? null : features.ToDictionary(f => f.Key);
        }

        internal FeaturesProvider(IEnumerable<IFeaturesSource> sources, IFileSystem fileSystem, List<string> keys = null)
        {
            this.fileSystem = fileSystem;
            this.sources = sources;
            volatileSources = new List<IFeaturesSource>();
        }

        private Dictionary<string, IFeature> Features { get; }

        public FeatureSet Values
        {
            get => values;
            // Raises ValuesChanged on every assignment, even when the same set is assigned.
            private set
            {
                values = value;
                ValuesChanged?.Invoke();
            }
        }

        /// <summary>
        /// Configured sources come first, so a temporary override replaces a configured value for
        /// the same key.
        /// </summary>
        private IEnumerable<IFeaturesSource> Sources => sources.Concat(volatileSources);

        private async Task RunExclusively(Func<Task> action)
        {
            // The wait stays outside the try so Release runs only after the slot was acquired.
            await semaphore.WaitAsync();
            try
            {
                await action();
            }
            finally
            {
                semaphore.Release();
            }
        }

        public Task LoadAsync() => RunExclusively(LoadCore);

        public void Load() => RunExclusively(LoadCore).Wait();

        private async Task LoadCore()
        {
            try
            {
                var newValues = new FeatureSet();
                foreach (var source in Sources)
                {
                    try
                    {
                        var t = source.Load();
                        // A task that has already faulted is rethrown as its AggregateException
                        // and reported for this source only.
                        if (t.Exception != null)
                            throw t.Exception;
                        if (!t.IsCompleted)
                        {
                            // Freezing happens before the await, so this source and all later ones
                            // no longer update Values during the load.
                            freezed = true;
                            await t;
                        }

                        if (source.Data != null)
                        {
                            // A source whose data holds a toggle keyed "error" is reported and
                            // contributes nothing.
                            if (source.Data.FeatureToggles.ContainsKey("error"))
                                throw new InvalidDataException("Remote source returned invalid data.");

                            LoadValues(newValues, source.Data);
                            // While not frozen, Values is refreshed after each source, so two
                            // synchronous sources raise ValuesChanged twice.
                            if (!freezed)
                                Values = (FeatureSet)newValues.Clone();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Catching per source lets the remaining sources still load.
                        ExceptionOccurred?.Invoke(ex);
                    }
                }

                // Replaced as a whole, even when some sources failed.
                LoadedValues = newValues;
                LoadedValuesChanged?.Invoke();

                if (Features != null && freezed)
                {
                    ApplyNonStickyFeatureValues();
                }
            }
            catch (Exception ex)
            {
                ExceptionOccurred?.Invoke(ex);
            }
        }

        private void ApplyNonStickyFeatureValues()
        {
            // Features[ft.Key] cannot miss, because with a feature list LoadValues admits only
            // known keys. For example, with A sticky and B non-sticky, loaded A=1 and B=2 over
            // shown A=0 and B=0 yields A=0 and B=2.
            var mismatchingToggles = LoadedValues.FeatureToggles.Where(ft => !Features[ft.Key].IsSticky).ToArray();
            if (mismatchingToggles.Any())
            {
                var values = Values == null ? new FeatureSet() : (FeatureSet)Values.Clone();

                foreach (var ft in mismatchingToggles)
                    values.AddFeatureToggle(ft.Value);

                Values = values;
            }
        }

        /// <summary>
        /// Rebuilds Values from every source's current Data without calling Load, whether or not
        /// loading is frozen.
        /// </summary>
        private void ApplyValues()
        {
            var values = new FeatureSet();

            foreach (var source in Sources.Where(s => s.Data != null))
                LoadValues(values, source.Data);

            Values = values;
        }

        /// <summary>
        /// With a feature list, keys not in it are dropped; otherwise every toggle is copied. Later
        /// calls replace earlier values for the same key.
        /// </summary>
        private void LoadValues(FeatureSet values, FeatureToggleSet newValues)
        {
            if (Features != null)
            {
                foreach (var featureToggle in newValues.FeatureToggles)
                {
                    if (Features.ContainsKey(featureToggle.Key))
                    {
                        values.AddFeatureToggle(featureToggle.Value);
                    }
                }
            }
            else
            {
                foreach (var featureToggle in newValues.FeatureToggles)
                {
                    values.AddFeatureToggle(featureToggle.Value);
                }
            }
        }

        private void RemoveVolatileSource(IFeaturesSource source)
        {
            volatileSources.Remove(source);
            ApplyValues();
        }

        /// <summary>
        /// Disposing the returned object removes the source and rebuilds Values. Duplicate keys
        /// among the toggles make the set constructor throw.
        /// </summary>
        public IDisposable TemporarilyChangeValues(IEnumerable<IFeatureToggle> featureToggles)
        {
            var source = new VolatileSource(new FeatureToggleSet(featureToggles), RemoveVolatileSource);
            volatileSources.Add(source);
            ApplyValues();
            return source;
        }

        public IDisposable TemporarilyChangeValue<T>(string key, T value)
        {
            return TemporarilyChangeValues(new[] { new FeatureToggle<T>(key, value, TemporaryOverrideSourceName) });
        }

        public void Save(Stream stream)
        {
            // Writes LoadedValues as plain XML with no version. Disposing the StreamWriter also
            // closes the caller's stream.
            RunExclusively(() => SaveCore(stream)).Wait();
        }

        public void Save() => RunExclusively(SaveCore).Wait();

        private Task SaveCore(Stream stream)
        {
            using (var writer = new StreamWriter(stream))
            {
                Save(writer);
            }

            return Task.CompletedTask;
        }

        private Task SaveCore()
        {
            try
            {
                // Only writable sources receive LoadedValues; a failure in one is reported and the
                // rest still save.
                foreach (var source in Sources.Where(source => !source.IsReadonly))
                {
                    try
                    {
                        source.Save(LoadedValues);
                    }
                    catch (Exception ex)
                    {
                        ExceptionOccurred?.Invoke(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionOccurred?.Invoke(ex);
            }

            return Task.CompletedTask;
        }

        private Task Save(StreamWriter writer)
        {
            var str = XMLSerializer.Instance.Serialize(LoadedValues);
            writer.Write(str);
            return Task.CompletedTask;
        }
    }
}
