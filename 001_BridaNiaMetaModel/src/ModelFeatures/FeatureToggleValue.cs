namespace BridaNia.MetaModel.ModelFeatures
{
    public enum FeatureToggleValue
    {
        /// <summary>
        /// Zero is the default, so an unset toggle defers to the code default.
        /// </summary>
        UseCodeDefault = 0,
        Off = 1,
        On = 2
    }
}
