/*
 * Exports the raw string value of each toggle whose key appears in FeaturesValues.StableFeatures,
 * leaving out every other toggle.
 */
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Common.FeatureManagement
{
    public static class FeaturesProviderExtensions
    {
        public static IDictionary<string, string> GetRawFeaturesValues(this FeaturesValues featuresValues)
        {
            var featureKeys = new HashSet<string>(FeaturesValues.StableFeatures.Select(t => t.GetKey()));
            return featuresValues.FeatureToggles
                .Where(t => featureKeys.Contains(t.Key))
                .ToDictionary(t => t.Key, t => t.Value.GetValue());
        }
    }
}
