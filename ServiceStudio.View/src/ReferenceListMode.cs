namespace ServiceStudio.View
{
    /// <summary>
    /// Reference List modes
    /// </summary>
    public enum ReferenceListMode
    {
        /// <summary>
        /// ShowAll lists every reference, ShowOnlyUsed only those in use.
        /// </summary>
        ShowAll,
        ShowOnlyUsed,
        // chosen: the tree holds no value for this
        /// <summary>Only the stand-alone references, as ReferenceListViewMode.StandAloneOnly.</summary>
        StandAloneOnly,
        // chosen: the tree holds no value for this
        InvalidOrIncompatible,
        LowRisk
    }
}
