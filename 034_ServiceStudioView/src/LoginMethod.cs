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
        ShowLoginWithEnvironment
    }
}
