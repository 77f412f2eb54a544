namespace ServiceStudio.View
{
    /// <summary>
    /// Defines the possible login methods.
    /// </summary>
    public enum LoginMethod
    {
        /// <summary>
        /// Login with environment and username.
        /// </summary>
        ShowLoginWithEnvironmentAndUsername,

        /// <summary>
        /// Login with environment.
        /// </summary>
        ShowLoginWithEnvironment,
        // chosen: the tree holds no value for this
        AutomaticPassword,
        ManualInput,
        SignUp
    }
}
