namespace ServiceStudio.View
{
    /// <summary>
    /// Represents the mode as which the Reference List requirebox can be shown.
    /// </summary>
    public enum ReferenceListViewMode
    {
        /// <summary>
        /// Same members as ReferenceListMode, kept as a separate type.
        /// </summary>
        ShowAll,
        ShowOnlyUsed,
        // chosen: the tree holds no value for this
        All,
        StandAloneOnly
    }
}
