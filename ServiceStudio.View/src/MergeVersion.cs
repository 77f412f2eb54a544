namespace ServiceStudio.View
{
    /// <summary>
    /// Represents the options of a merge version
    /// </summary>
    public enum MergeVersion
    {
        /// <summary>
        /// This represents the local version
        /// </summary>
        Local,

        /// <summary>
        /// This represents the merged version
        /// </summary>
        Merged,
        // chosen: the tree holds no value for this
        Foreign
    }
}
