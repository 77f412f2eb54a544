using System;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Presenter.Experiment
{
    /// <summary>
    /// Picks one of two code paths from a string-valued feature flag.
    /// </summary>
    public class Experiment
    {
        private static readonly Experiment _instance = new Experiment();
        public static Experiment Instance => _instance;
        private const string _usedTrue = "2";

        /// <summary>
        /// Handy as an empty group when one side of an experiment has nothing to do.
        /// </summary>
        public static Action Noop = () => { };

        /// <param name="featureToggleKey">Feature Toggle Key.</param>
        /// <param name="controlGroup">The method that show to customers with FT off.</param>
        /// <param name="variationGroup">The method that show to customers with FT on.</param>
        public void Run(string featureToggleKey, Action controlGroup, Action variationGroup)
        {
            var result = FeaturesProvider.GetValue<string>(featureToggleKey);

            // A missing or empty flag value runs neither group, so callers must not rely on either
            // running.
            if (string.IsNullOrEmpty(result))
            {
                return;
            }

            // Only the exact value "2" selects the variation; any other non-empty value falls back
            // to the control group.
            if (result.Equals(_usedTrue))
            {
                variationGroup();
                return;
            }

            controlGroup();
        }
    }
}
