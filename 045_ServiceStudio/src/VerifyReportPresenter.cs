using ServiceStudio.Presenter;

/// <summary>
/// Rules deciding whether a login may go ahead for a host, a user and an environment type.
/// </summary>
internal interface ILoginCheckValidator
{
    /// <summary>
    /// The user name is passed so the decision can depend on who is logging in, not only on the
    /// host.
    /// </summary>
    bool IsEnvironmentAllowed(LoginCheckEnvironment.EnvironmentHost environment, LoginCheckEnvironment.EnvironmentHost[] allowedEnvironments, string userName);
    bool IsUserAllowed(LoginCheckEnvironment.UserDetails user);
    bool IsEnvironmentTypeAllowed(int value, BridaNia.Communication.Identity.HostInfo.EnvironmentType environmentType);
}
/// <summary>
/// Drives a login and reports its outcome through exactly one of three events: succeeded, failed or
/// cancelled.
/// </summary>
internal interface ILoginCheckPresenter
{
    LoginCheckEnvironment.EnvironmentHost CurrentEnvironment { get; }

    LoginCheckEnvironment.UserDetails CurrentUser { get; }

    event System.Action LoginSucceeded;

    event System.Action LoginFailed;

    event System.Action LoginCancelled;

    /// <summary>
    /// hostName may be null; source records where the login was started from.
    /// </summary>
    void StartLogin(string? hostName, string userName, string source);

    /// <summary>
    /// Calling this without a host name retries against a host the implementation chooses.
    /// </summary>
    void RetryLogin(string? hostName = null);

    void Logout();
}
