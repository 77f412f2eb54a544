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
        /// Statuses that tools give features of their own (a dummy usage's feature, the features read from
        /// an extension file, a feature only this tool may load); all of them load in the tool.
        /// </summary>
        Testing,
        Enabled,
        Deleted,
        /// <summary>
        /// Another name for Undefined: the status of a feature whose definition sets none.
        /// </summary>
        Unknown = Undefined,
        // Used by ServiceStudio.Framework and missing here; numbers past those in use.
        Release = 9,
        // chosen: the tree holds no value for this
        Disabled = 10
    }
}
