/*
 * Persists two trial-notification values in the shared user Settings and saves after every write.
 * It exposes them through ILoginPreferences under other names: IsAutoLoginEnabled maps to the last
 * trial-eligibility flag, and RetryCount maps to the last notified day count.
 */
using System;
using ServiceStudio.UserSettings;

internal class StandardEditionTrialSettings : ILoginPreferences
{
    private static Lazy<StandardEditionTrialSettings> _instance =
        new Lazy<StandardEditionTrialSettings>(() => new StandardEditionTrialSettings());
    
    /// <summary>
    /// Initialized from _instance.Value when the type initializes, so the lazy instance is created
    /// at that point rather than on first use.
    /// </summary>
    internal static StandardEditionTrialSettings Instance = _instance.Value;

    public int LastNotificationDaysShown
    {
        get => Settings.Instance.StandardEditionTrialLastNotificationDaysShown;
        set
        {
            Settings.Instance.StandardEditionTrialLastNotificationDaysShown = value;
            Settings.Instance.Save();
        }
    }

    public bool LastIsTrialEligible
    {
        get => Settings.Instance.StandardEditionTrialLastIsTrialElegible;
        set
        {
            Settings.Instance.StandardEditionTrialLastIsTrialElegible = value;
            Settings.Instance.Save();
        }
    }

    bool ILoginPreferences.IsAutoLoginEnabled
    {
        get => LastIsTrialEligible;
        set => LastIsTrialEligible = value;
    }

    /// <summary>
    /// TrialEligibilityChecker reads this as the last day count shown when deciding whether the day
    /// has changed.
    /// </summary>
    int ILoginPreferences.RetryCount
    {
        get => LastNotificationDaysShown;
        set => LastNotificationDaysShown = value;
    }
}
