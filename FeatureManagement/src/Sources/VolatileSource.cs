/*
 * In-memory source that passes itself to a callback when disposed; FeaturesProvider uses this to
 * drop a temporary override. The finalizer also calls Dispose, and SuppressFinalize keeps an
 * explicitly disposed source from running the callback twice.
 */
using System;

namespace FeatureManagement.Sources
{
    public class VolatileSource : InMemorySource, IDisposable
    {
        private Action<VolatileSource> onDestroy;

        public VolatileSource(FeatureToggleSet featureToggleSet, Action<VolatileSource> onDestroy) : base(featureToggleSet)
        {
            this.onDestroy = onDestroy;
        }

        public void Dispose()
        {
            onDestroy(this);
            GC.SuppressFinalize(this);
        }

        ~VolatileSource()
        {
            Dispose();
        }
    }
}
