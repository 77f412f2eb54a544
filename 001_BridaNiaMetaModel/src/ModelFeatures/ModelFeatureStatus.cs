namespace BridaNia.MetaModel.ModelFeatures
{
    /// <summary>
    /// Undefined is 0 and is the default, distinct from every lifecycle stage.
    /// </summary>
    public enum ModelFeatureStatus
    {
        Undefined,
        Removed,
        InDevelopment,
        EarlyAccess,
        Preview,
        Stable,
        /// <summary>
        /// Another name for Undefined: the status of a feature whose definition sets none.
        /// </summary>
        Unknown = Undefined
    }
}
