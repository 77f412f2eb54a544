namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Ids of the loggers that tag entries by category rather than by class.
    /// </summary>
    public static class LogTag
    {
        // chosen: the tree holds no value for this
        public const string UseInterfaceCategory = "UserInterface";
    }
}
