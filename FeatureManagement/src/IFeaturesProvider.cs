/*
 * Public contract of a provider that holds current and last-loaded toggle sets. It loads and saves
 * them, applies disposable temporary overrides, and raises events on changes and errors. The set
 * type must derive from FeatureToggleSet and have a parameterless constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace FeatureManagement
{
    public interface IFeaturesProvider<FeatureSet> where FeatureSet : FeatureToggleSet, new()
    {
        FeatureSet Values { get; }
        FeatureSet LoadedValues { get; }

        Task LoadAsync();
        void Load();
        IDisposable TemporarilyChangeValues(IEnumerable<IFeatureToggle> featureToggles);
        IDisposable TemporarilyChangeValue<T>(string key, T value);

        void Save();
        void Save(Stream stream);

        event Action ValuesChanged;
        event Action LoadedValuesChanged;
        event Action<Exception> ExceptionOccurred;
    }
}
