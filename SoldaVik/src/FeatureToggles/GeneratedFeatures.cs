using FeatureManagement;
using System.Collections.Generic;
using System.Linq;

#nullable disable

namespace SoldaVik.FeatureToggles
{
    /// <summary>
    /// Default values for feature toggles, used whenever the provider is missing or still loading.
    /// </summary>
    internal sealed class GeneratedFeatures : FeatureToggleSet
    {
        /// <summary>
        /// Feature to determine if we should use live installer id for telemetry events or to use the DMG id.
        /// </summary>
        public const string UseLiveInstallerIdForTelemetryKey = "b82edb40-cf5c-5e5a-9bef-58429855b6c8";

        /// <summary>
        /// The registered default is false, which is used when no source provides a value.
        /// </summary>
        public static readonly IEnumerable<IFeature> Features = new List<IFeature>() {
            new Feature(UseLiveInstallerIdForTelemetryKey, false)
        };

        /// <summary>
        /// The stable value true is used as the in-memory source during Initialize, so it replaces
        /// the registered default.
        /// </summary>
        public static readonly IEnumerable<IFeatureToggle> StableFeatures = new IFeatureToggle[] {
            new FeatureToggle<bool>(UseLiveInstallerIdForTelemetryKey, true)
        };


        public GeneratedFeatures() :
            this(StableFeatures)
        {
        }

        private GeneratedFeatures(IEnumerable<IFeatureToggle> featureToggles) :
            base(featureToggles)
        {
        }

        public bool UseLiveInstallerIdForTelemetry => GetValue<bool>(UseLiveInstallerIdForTelemetryKey);

        /// <summary>
        /// Clones this instance
        /// </summary>
        public override object Clone() => new GeneratedFeatures(FeatureToggles.Select(ft => ft.Value));
    }
}
