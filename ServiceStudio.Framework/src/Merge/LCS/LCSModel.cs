namespace ServiceStudio.Merge.LCS
{
    /// <summary>
    /// Type of differences between two sequences
    /// </summary>
    public enum LCSOperation
    {
        /// <summary>
        /// Indicates that the entry has to be initialized based on the neighbouring entries
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Indicates that elements from local and foreign are the same - can be atoms or sequences
        /// </summary>
        Equal = 1,

        /// <summary>
        /// Indicates that this atom is only present on the remote (foreign) sequence and thus was inserted by the remote user
        /// </summary>
        ForeignOnly = 2,

        /// <summary>
        /// Indicates that this atom is only present on the local sequence and thus was inserted by the local user
        /// </summary>
        LocalOnly = 3,
        // chosen: the tree holds no value for this
        Delete = 4,
        Insert = 5
    }

    /// <summary>
    /// Which of the two compared sequences an item comes from.
    /// </summary>
    public enum LCSSequenceSource
    {
        Left,
        Right
    }

    /// <summary>
    /// Stopping criteria for the diff algorithm
    /// </summary>
    public enum LCSStringMinimumDetailLevel
    {
        /// <summary>
        /// Unspecified means no stopping detail level has been chosen.
        /// </summary>
        Unspecified,

        Character,

        /// <summary>
        /// This corresponds to a semantic diff
        /// </summary>
        Word,

        /// <summary>
        /// Line is the coarsest level, Character the finest.
        /// </summary>
        Line,
        // Used by ServiceStudio.Framework and missing here; numbers past those in use.
        String = 4,
        // chosen: the tree holds no value for this
        FullTextNormalizedEntity = 5
    }
}
