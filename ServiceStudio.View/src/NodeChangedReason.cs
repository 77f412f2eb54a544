namespace ServiceStudio.View
{
    /// <summary>
    /// Indicates the state for a node.
    /// </summary>
    public enum NodeErrorState
    {
        /// <summary>
        /// The node is valid.
        /// </summary>
        Valid,

        /// <summary>
        /// The node has a warning.
        /// </summary>
        Warning,

        /// <summary>
        /// The node has an error.
        /// </summary>
        Error
    }

    /// <summary>
    /// Indicates the reason for the node change.
    /// </summary>
    public enum NodeChangedReason
    {
        /// <summary>
        /// Indicates that the node was not selected.
        /// </summary>
        Default,

        /// <summary>
        /// Indicates that the node was expanded or collapsed
        /// </summary>
        NodeExpandedOrCollapsed,
        // chosen: the tree holds no value for this
        None,
        PresenterAction,
        RefreshTree,
        Unknown,
        User
    }
}
