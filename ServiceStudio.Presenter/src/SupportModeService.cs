/*
 * Turns support mode on and off for the running session. EnableSupportMode checks the password
 * through ProtectedResourcesAccessController and, on success, allows every protected module and
 * extension through the settings predicate before setting the flag. The other methods clear or
 * read that flag, or build the access code for support mode.
 */
using System;
using BridaNia.Model;
using BridaNia.Model.Internal;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.Presenter;
using ServiceStudio.UserSettings;

internal class SupportModeService : Service, IInternalCommandServices
{
    private static readonly SupportModeService singleton = new SupportModeService();

    private bool supportModeEnabled;

    public void EnableSupportMode(string password)
    {
        // Under unit tests the password is not checked at all, and the flag is set directly.
        if (Runtime.Instance.RunningUnitTests)
        {
            supportModeEnabled = true;
            return;
        }

        if (password == null)
        {
            throw new ArgumentException(StringResources.LookupString(197239), StringResources.LookupString(197279));
        }

        ProtectedResourcesAccessController.AccessResult result = ProtectedResourcesAccessController.CheckAccess(ProtectedResourcesAccessController.Mode.Support, password, out string errorMessage);
        // Only Success sets the flag; two results throw, and any other result returns silently,
        // leaving the flag as it was.
        switch (result)
        {
            case ProtectedResourcesAccessController.AccessResult.Success:
                // The predicate returns true for every object passed to it.
                Settings.Instance.AllowProtectedESpacesAndExtensions = (o => true);
                break;
            case ProtectedResourcesAccessController.AccessResult.NoServicePresent:
                throw new InvalidOperationException(StringResources.LookupString(197270));
            case ProtectedResourcesAccessController.AccessResult.TitansKeyError:
                throw new InvalidOperationException(errorMessage);
            default:
                return;
        }
        supportModeEnabled = true;
    }

    public void DisableSupportMode()
    {
        // Only the flag is reset here.
        supportModeEnabled = false;
    }

    public bool SupportModeIsEnabled()
    {
        return supportModeEnabled;
    }

    public string GetSupportModeCode()
    {
        return ProtectedResourcesAccessController.BuildAccessKey(ProtectedResourcesAccessController.Mode.Support);
    }
}
