namespace ServiceStudio.View
{
    /// <summary>
    /// Where a documentation visit came from.
    /// </summary>
    public enum SearchEntryPoint
    {
        /// <summary>
        /// First page the user interacts with
        /// </summary>
        StartPage,

        /// <summary>
        /// Within the Table of Contents
        /// </summary>
        TOC,

        /// <summary>
        /// User clicked a suggestion
        /// </summary>
        Suggestion,

        /// <summary>
        /// User asked o search
        /// </summary>
        Search,

        /// <summary>
        /// User navigated through the browser
        /// </summary>
        Web,

        /// <summary>
        /// User clicked link with debug enabled
        /// </summary>
        Debug,

        /// <summary>
        /// Used when no other entry point applies.
        /// </summary>
        Other,

        /// <summary>
        /// User clicked link for contextual documentation of an End-User Setting
        /// </summary>
        Contextual,
        // chosen: the tree holds no value for this
        OmniSearch
    }
}
