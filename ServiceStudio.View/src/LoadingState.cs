namespace ServiceStudio.View
{
    /// <summary>
    /// Represents list of states a dialog can be in.
    /// </summary>
    public enum LoadingState
    {
        /// <summary>
        /// Each dialog is in exactly one of these states, and Error ends loading without reaching
        /// Ready.
        /// </summary>
        Loading,

        Ready,

        Error,
        // chosen: the tree holds no value for this
        Finished,
        Loaded,
        Nothing
    }
}
