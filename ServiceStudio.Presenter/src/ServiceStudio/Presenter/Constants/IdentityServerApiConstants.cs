namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Paths of the identity server pages the IDE opens.
    /// </summary>
    public static class IdentityServerApiConstants
    {
        // chosen: the tree holds no value for this
        public const string ForgotPasswordSubUrl = "/ForgotPassword?email=";
    }
}
