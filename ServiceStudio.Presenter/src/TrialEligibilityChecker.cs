/*
 * Decides whether a trial environment warrants a notification. It compares the environment's
 * remaining trial days against a JSON list of notification days and against the values stored in
 * ILoginPreferences, where RetryCount holds the last day count shown and IsAutoLoginEnabled the
 * last eligibility flag.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ServiceStudio.Presenter.LoginCheckEnvironment;
using BridaNia.Communication;
using BridaNia.Communication.Identity;

class TrialEligibilityChecker : ILoginCheckValidator
{
    private readonly ILoginPreferences _trialSettings;

    public TrialEligibilityChecker(ILoginPreferences standardEditionTrialSettings)
    {
        _trialSettings = standardEditionTrialSettings;
    }

    public bool IsEnvironmentTrialEligibleUpdated(UserDetails userDetails)
    {
        // True when the user's eligibility equals the stored flag; a null userDetails gives a null
        // left side, so the comparison is false.
        return (userDetails?.IsTrialEligible == _trialSettings.IsAutoLoginEnabled);
    }

    public bool IsEnvironmentAllowed(EnvironmentHost environmentHost, EnvironmentHost[] environmentHosts, string daysShownList)
    {
        bool hasPersonalEnv = environmentHosts != null &&
            environmentHosts.Any(e => EnvironmentHelper.IsPersonalEnvironment(e.EnvType));

        // Example: with a list of [30,7,1,0], a trial host with 7 days left passes this gate and
        // one with 5 days does not.
        if (environmentHost == null ||
            !EnvironmentHelper.IsTrialEnvironment(environmentHost.EnvType) ||
            !ShouldNotifyFromDaysShownList(environmentHost.TrialDaysRemaining, daysShownList))
        {
            return false;
        }

        // A count that differs from the stored one is enough to notify.
        if (DayChanged(environmentHost.TrialDaysRemaining))
        {
            return true;
        }

        // On an unchanged day, the popup still qualifies only for an ended trial when the user has
        // no personal environment.
        return !hasPersonalEnv && EnvironmentHelper.IsEnded(environmentHost.State);
    }

    public bool IsTrialDaysCountAvailable(int trialDaysRemaining, HostInfo.EnvironmentType environmentHostEnvType)
    {
        bool hasDayChanged = DayChanged(trialDaysRemaining);

        if (hasDayChanged && EnvironmentHelper.IsTrialEnvironment(environmentHostEnvType))
        {
            // A changed count of 0 returns false, so only nonzero days report a count.
            return !SeeCadenceInThisDay(trialDaysRemaining);
        }
        return false;
    }

    private bool DayChanged(int trialDaysRemaining)
    {
        return trialDaysRemaining != _trialSettings.RetryCount;
    }

    private static bool SeeCadenceInThisDay(int i)
    {
        return i != 0;
    }

    private static bool ShouldNotifyFromDaysShownList(int trialDaysRemaining, string daysShownList)
    {
        var list = JsonConvert.DeserializeObject<List<int>>(daysShownList);
        return list.Any(item => item == trialDaysRemaining);
    }
}
