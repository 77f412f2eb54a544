namespace BridaNia.MetaModel.ModelFeatures
{
    public enum FeatureToggleValue
    {
        /// <summary>
        /// Zero is the default, so an unset toggle defers to the code default.
        /// </summary>
        UseCodeDefault = 0,
        Off = 1,
        On = 2,
        /// <summary>
        /// The value model switches start with (ServiceStudio.Common's FeaturesProviderConfiguration).
        /// </summary>
        Disabled = 3
    }
}
