/*
 * Holds toggles keyed by GetKey in a ConcurrentDictionary. It offers typed lookup, add-or-replace
 * and a shallow copy. FeaturesProvider builds merged sets with AddFeatureToggle and publishes them
 * through Clone, so later additions to the working set do not reach the published copy.
 */
using FeatureManagement;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace FeatureManagement
{
    public class FeatureToggleSet : ICloneable
    {
    
        ConcurrentDictionary<string, IFeatureToggle> threadSafeFeatureToggles;
        public IDictionary<string, IFeatureToggle> FeatureToggles
        {
            get
            {
                // Returns the live dictionary, not a copy, so writes through it change this set.
                return threadSafeFeatureToggles;
            }
        }

        public FeatureToggleSet(IEnumerable<IFeatureToggle> featureToggles)
        {
            InitFeatureToggleValues(featureToggles);
        }

        public FeatureToggleSet()
        {
            threadSafeFeatureToggles = new ConcurrentDictionary<string, IFeatureToggle>();
        }

        private void InitFeatureToggleValues(IEnumerable<IFeatureToggle> featureToggles)
        {
            // The dictionary constructor throws ArgumentException when two input toggles share a
            // key.
            threadSafeFeatureToggles = new ConcurrentDictionary<string, IFeatureToggle>(featureToggles.Select(ft => new KeyValuePair<string, IFeatureToggle>(ft.GetKey(), ft)));
        }

        /// <summary>
        /// A missing key, or a stored toggle of another type, returns default(T). For example,
        /// GetValue&lt;int&gt; on a FeatureToggle&lt;string&gt; gives 0.
        /// </summary>
        public T GetValue<T>(string featureToggleKey)
        {
            threadSafeFeatureToggles.TryGetValue(featureToggleKey, out IFeatureToggle featureToggle);
            var typedToggle = featureToggle as FeatureToggle<T>;
            if (typedToggle != null)
                return typedToggle.Value;
            return default(T);
        }

        public void AddFeatureToggle(IFeatureToggle featureToggle)
        {
            // A toggle with an existing key replaces the earlier one.
            threadSafeFeatureToggles.AddOrUpdate(featureToggle.GetKey(), featureToggle, (key, oldValue) => featureToggle);
        }

        /// <summary>
        /// Returns a plain FeatureToggleSet holding the same toggle objects. FeaturesProvider casts
        /// the result to its own set type, so a derived set type must override this to return an
        /// instance of itself.
        /// </summary>
        public virtual object Clone()
        {
            return new FeatureToggleSet(threadSafeFeatureToggles.Values);
        }
    }
}
