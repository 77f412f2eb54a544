namespace ServiceStudio.View
{
    /// <summary>
    /// Represents the possible states of a module.
    /// </summary>
    public enum ModuleState
    {
        /// <summary>
        /// Ordered by severity from Default to Error.
        /// </summary>
        Default,
        Info,
        Warning,
        Error,
        // chosen: the tree holds no value for this
        Valid
    }
}
