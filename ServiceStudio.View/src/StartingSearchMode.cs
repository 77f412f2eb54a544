namespace ServiceStudio.View
{
    /// <summary>
    /// Represents what is shown when a search starts.
    /// </summary>
    public enum StartingSearchMode
    {
        /// <summary>
        /// Chooses the content shown when a search starts.
        /// </summary>
        ShowIllustration,
        ShowHowTos,
        ShowHowTosWithIllustration,
        // chosen: the tree holds no value for this
        NewSearchStep
    }
}
