namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Names of the feature toggles the presenters read.
    /// </summary>
    public static class FeatureToggleConstants
    {
        // chosen: the tree holds no value for this
        public const string EnableAuthorizationCode = "EnableAuthorizationCode";
    }
}
