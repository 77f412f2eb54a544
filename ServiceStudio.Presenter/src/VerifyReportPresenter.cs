/*
 * Login check contracts: a validator that decides whether an environment is allowed for a user,
 * whether a user's trial eligibility changed and whether a trial day count is available for an
 * environment type, and a presenter that starts a login, holds the current environment and user,
 * refreshes environment info and raises trial events.
 */
using ServiceStudio.Presenter;
using LoginCheckEnvironment = ServiceStudio.Presenter.LoginCheckEnvironment;

internal interface ILoginCheckValidator
{
    bool IsEnvironmentAllowed(LoginCheckEnvironment.EnvironmentHost environment, LoginCheckEnvironment.EnvironmentHost[] allowedEnvironments, string userName);
    bool IsEnvironmentTrialEligibleUpdated(LoginCheckEnvironment.UserDetails user);
    bool IsTrialDaysCountAvailable(int value, BridaNia.Communication.Identity.HostInfo.EnvironmentType environmentType);
}
internal interface ILoginCheckPresenter
{
    LoginCheckEnvironment.EnvironmentHost CurrentEnvironment { get; }

    LoginCheckEnvironment.UserDetails CurrentUser { get; }

    event System.Action TrialStarted;

    event System.Action TrialEligibilityChanged;

    event System.Action TrialWarningRaised;

    void StartLogin(string? hostName, string userName, string source);

    /// <summary>
    /// Reads the environments of the given host again and raises the events their state calls for.
    /// </summary>
    void RefreshEnvironmentsInfo(string environmentUrl);

    void Logout();
}
