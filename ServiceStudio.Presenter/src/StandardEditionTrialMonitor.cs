/*
 * Singleton that keeps polling environment info while a trial-enabled login is active, and turns
 * the results into events and login-preference updates. StartLogin stores the URL, user name and
 * token. It refreshes at once if the cached info lacks that host, then starts the timer, whose
 * period is the configured interval in hours. Each tick refreshes again.
 * RefreshEnvironmentsInfo(url) reads the cached details and host, then asks the validator whether
 * to raise warning, eligibility and trial-started events. Logout detaches and closes the timer,
 * and every public entry point returns early when the feature flag is off.
 */
using System;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.LoginCheckEnvironment;
using ITimer = ServiceStudio.Presenter.StandardEditionTrialManager.ITimer;
using Timer = ServiceStudio.Presenter.StandardEditionTrialManager.Timer;

internal class StandardEditionTrialMonitor : ILoginCheckPresenter
{
    /// <summary>
    /// Lazy builds the default instance on first access to Instance and is thread-safe in its
    /// default mode.
    /// </summary>
    private static readonly Lazy<StandardEditionTrialMonitor> instance = new Lazy<StandardEditionTrialMonitor>(() => new StandardEditionTrialMonitor());

    /// <summary>
    /// These settings are read through delegates, so flag, notification text and interval values
    /// are fetched on each call rather than fixed at construction.
    /// </summary>
    private readonly Func<bool> isEnabled;
    private readonly Func<string> trialNotificationText;
    private readonly ITimer timerControl;
    private readonly Func<int> checkInterval;
    private readonly ILoginCheckValidator sharedTrialService;
    private readonly ILoginPreferences loginPreferences;
    private readonly ILoginCheckEnvironmentService environmentService;
    private string environmentUrl;
    private string environmentUsername;
    private string environmentToken;
    private UserDetails? cachedDetails;
    private EnvironmentHost? cachedHost;

    /// <summary>
    /// Each event starts with an empty handler, so it can be invoked without a null check.
    /// </summary>
    public event Action TrialStarted = () => { };
    public event Action TrialEligibilityChanged = () => { };
    public event Action TrialWarningRaised = () => { };

    public static ILoginCheckPresenter Instance => instance.Value;

    public UserDetails? CurrentUser
    {
        get => cachedDetails;
        private set => cachedDetails = value;
    }

    public EnvironmentHost? CurrentEnvironment
    {
        get => cachedHost;
        private set => cachedHost = value;
    }

    /// <summary>
    /// Default wiring uses feature flags, a real timer, and the shared settings and environment
    /// checker; the internal constructor lets each of these be supplied instead.
    /// </summary>
    private StandardEditionTrialMonitor() : this(
        () => FeaturesProvider.Values.PGE_SS_StandardEditionTrial,
        () => FeaturesProvider.Values.PGE_SS_StandardEditionTrialNotification,
        new Timer(),
        () => FeaturesProvider.Values.PGE_SS_StandardEditionTrialCheckInterval,
        new TrialEligibilityChecker(StandardEditionTrialSettings.Instance),
        StandardEditionTrialSettings.Instance,
        LoginEnvironmentChecker.SharedInstance)
    { } 
    
    internal StandardEditionTrialMonitor
    (
        Func<bool> isEnabled,
        Func<string> trialNotificationText,
        ITimer timerControl,
        Func<int> checkInterval,
        ILoginCheckValidator sharedTrialService,
        ILoginPreferences loginPreferences,
        ILoginCheckEnvironmentService environmentService
    )
    {
        this.isEnabled = isEnabled;
        this.trialNotificationText = trialNotificationText;
        this.timerControl = timerControl;
        this.checkInterval = checkInterval;
        this.sharedTrialService = sharedTrialService;
        this.loginPreferences = loginPreferences;
        this.environmentService = environmentService;
    }

    public void StartLogin(string environmentUrl, string username, string token)
    {
        if (!isEnabled())
        {
            return;
        }
        // An empty URL, user name or token leaves the previously stored credentials and the timer
        // untouched.
        if (environmentUrl.IsNullOrEmpty() || username.IsNullOrEmpty() || token.IsNullOrEmpty())
        {
            return;
        }

        this.environmentUrl = environmentUrl;
        environmentUsername = username;
        environmentToken = token;

        // An immediate fetch happens only when there is no cached info or none of its
        // infrastructures has this host name; otherwise the cached info waits for the next tick.
        if (environmentService.LastEnvironmentsInfo == null || !environmentService.LastEnvironmentsInfo.Infrastructures.Any(s => s.Hostname == environmentUrl))
        {
            RefreshEnvironmentsInfo();
        }

        // A running timer is stopped and started again, keeping its earlier interval and not
        // subscribing HandleTimer a second time. Otherwise the interval is set from the configured
        // hours (e.g. 24 gives 86,400,000 ms) and the handler is attached.
        if (timerControl.Enabled)
        {
            timerControl.Stop();
        }
        else
        {
            timerControl.Interval = TimeSpan.FromHours(checkInterval()).TotalMilliseconds;
            timerControl.Elapsed += HandleTimer;
        }
        timerControl.Start();
    }

    public void Logout()
    {
        if (!isEnabled())
        {
            return;
        }

        // Removing the handler first keeps it from being attached twice when a later StartLogin
        // finds the timer not enabled and subscribes again.
        timerControl.Elapsed -= HandleTimer;
        timerControl.Stop();
        timerControl.Close();
    }

    private void HandleTimer(object? _, System.Timers.ElapsedEventArgs __)
    {
        RefreshEnvironmentsInfo();
    }

    /// <summary>
    /// Fetches fresh info using the credentials from the last accepted StartLogin, then applies it
    /// for that same URL.
    /// </summary>
    private void RefreshEnvironmentsInfo()
    {
        environmentService.RefreshEnvironmentsInfo(environmentUrl, environmentUsername, environmentToken);
        RefreshEnvironmentsInfo(environmentUrl);
    }

    public void RefreshEnvironmentsInfo(string environmentUrl)
    {
        if (!isEnabled())
        {
            return;
        }
        if (environmentUrl.IsNullOrEmpty())
        {
            return;
        }

        // Both the details and the infrastructure list must be present; if either is missing,
        // CurrentUser and CurrentEnvironment keep their previous values.
        UserDetails? details = environmentService.LastEnvironmentsInfo?.Details ?? null;
        EnvironmentHost[]? infraStructures = environmentService.LastEnvironmentsInfo?.Infrastructures ?? null;

        if (details == null || infraStructures == null)
        {
            return;
        }

        CurrentUser = details;
        // CurrentEnvironment becomes null when no infrastructure's host name matches the URL, and
        // then no event fires.
        CurrentEnvironment = infraStructures.FirstOrDefault(host => host.Hostname == environmentUrl);
        if (CurrentEnvironment != null && CurrentUser != null)
        {
            // The three checks are independent, so one refresh can raise several events; whether
            // each fires depends on the validator.
            if (sharedTrialService.IsTrialDaysCountAvailable(CurrentEnvironment.TrialDaysRemaining, CurrentEnvironment.EnvType))
            {
                TrialWarningRaised();
            }
            if (sharedTrialService.IsEnvironmentTrialEligibleUpdated(CurrentUser))
            {
                TrialEligibilityChanged();
                // Auto-login is switched to follow the user's current trial eligibility.
                loginPreferences.IsAutoLoginEnabled = CurrentUser.IsTrialEligible;
            }
            // The null-forgiving access rests on the earlier check that the infrastructure list
            // was non-null, and the notification text is read fresh on each call. When this check
            // passes, RetryCount takes the environment's remaining trial days.
            if (sharedTrialService.IsEnvironmentAllowed(CurrentEnvironment, environmentService.LastEnvironmentsInfo!.Infrastructures, trialNotificationText()))
            {
                TrialStarted();
                loginPreferences.RetryCount = CurrentEnvironment.TrialDaysRemaining;
            }
        }
    }
}
