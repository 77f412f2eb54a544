/*
 * Read-only source over a set supplied at construction. Load completes immediately and Save always
 * throws InvalidOperationException. The set is held by reference, so changes to it show through
 * Data.
 */
using System;
using System.Threading.Tasks;

namespace FeatureManagement.Sources
{
    public class InMemorySource : IFeaturesSource
    {
        public InMemorySource(FeatureToggleSet featureToggleSet)
        {
            Data = featureToggleSet;
        }

        public FeatureToggleSet Data { get; private set; }

        public bool IsReadonly => true;

        public void Save(FeatureToggleSet values)
        {
            throw new InvalidOperationException("Cannot save values because the in-memory features source is readonly");
        }

        public Task Load() => Task.CompletedTask;
    }
}
