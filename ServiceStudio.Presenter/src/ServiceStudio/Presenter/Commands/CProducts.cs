namespace ServiceStudio.Presenter.Commands
{
    /// <summary>
    /// Product ids that loggers are created with.
    /// </summary>
    internal static class CProducts
    {
        // chosen: the tree holds no value for this
        public const string ServiceStudio = "ServiceStudio";
    }
}
