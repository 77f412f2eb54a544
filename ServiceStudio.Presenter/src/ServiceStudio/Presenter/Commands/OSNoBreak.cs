namespace ServiceStudio.Presenter.Commands
{
    /// <summary>
    /// Context names of failures that are reported silently and must not stop the operation that
    /// met them (ExecuteWithSilentErrorHandling).
    /// </summary>
    internal static class OSNoBreak
    {
        // chosen: the tree holds no value for this
        public const string Navigate_UnableToOpenPropertyHiddenInObject = "Navigate_UnableToOpenPropertyHiddenInObject";
    }
}
