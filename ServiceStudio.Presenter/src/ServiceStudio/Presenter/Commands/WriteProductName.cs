namespace ServiceStudio.Presenter.Commands
{
    /// <summary>
    /// Endings appended to progress titles.
    /// </summary>
    internal static class WriteProductName
    {
        // chosen: the tree holds no value for this
        public const string Ellips = "...";
    }
}
