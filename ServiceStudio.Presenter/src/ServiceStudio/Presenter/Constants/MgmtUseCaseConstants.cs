namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Keys of the management use-case tour parameters.
    /// </summary>
    public static class MgmtUseCaseConstants
    {
        // chosen: the tree holds no value for this
        public const string AppType = "AppType";
        public const string UseCase = "UseCase";
    }
}
