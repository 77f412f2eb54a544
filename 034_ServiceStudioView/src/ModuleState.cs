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
        Error
    }
}
