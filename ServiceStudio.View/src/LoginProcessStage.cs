namespace ServiceStudio.View
{
    /// <summary>
    /// Defines the possible login process stages
    /// </summary>
    public enum LoginProcessStage
    {
        /// <summary>
        /// None means no login activity is under way.
        /// </summary>
        None,

        /// <summary>
        /// Indicates that the inputs are being processed.
        /// </summary>
        ProcessingInputs,

        /// <summary>
        /// Indicates that the login has started.
        /// </summary>
        LoggingIn,

        /// <summary>
        /// Indicates that the environment is waiting for the browser login.
        /// </summary>
        WaitingBrowserLogin,
        // chosen: the tree holds no value for this
        CheckingEnvironment,
        ExternalAuthorization,
        Operational
    }
}
