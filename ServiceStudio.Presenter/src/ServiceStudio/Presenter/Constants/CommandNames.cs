namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Names of the ad-hoc commands the presenters run.
    /// </summary>
    public static class CommandNames
    {
        // chosen: the tree holds no value for this
        public const string SaveESpace = "SaveESpace";
    }
}
