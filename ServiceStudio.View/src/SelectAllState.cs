namespace ServiceStudio.View
{
    /// <summary>
    /// Represents the state of Select All element
    /// </summary>
    public enum SelectAllState
    {
        /// <summary>
        /// None selects neither side, Local and Foreign select one merge side.
        /// </summary>
        None,
        Local,
        Foreign,
        // The select-all check box of the merge double view (ServiceStudio.Presenter MergeDoublePresenter); next free values.
        Checked,
        Partial,
        Unchecked
    }
}
