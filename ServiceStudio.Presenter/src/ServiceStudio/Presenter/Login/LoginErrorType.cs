/*
 * Enumerates login error kinds; None is value zero, so a default LoginErrorType is None.
 */
namespace ServiceStudio.Presenter.Login
{
    public enum LoginErrorType
    {
        None,
        EnvironmentAsleep,
        EnvironmentBeingCreated,
        EnvironmentInMaintenance,
        EnvironmentStopped,
        EnvironmentEnded,
        InvalidUsernameForPersonalEnvironment,
        UnknownFailure,
        EnvironmentNotFound,
        /// <summary>
        /// Values are implicit, so reordering members changes their numbers.
        /// </summary>
        Unauthorized
    }
}
