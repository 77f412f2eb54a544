/*
 * Declares the preferences module. The view reports each edited setting through its own event:
 * short and long timeouts, auto-connect, short request connection, proxy authentication, rows
 * limit, auto refresh, the CSAT subscription, feedback sharing, notification and update toggles,
 * the application list, assistant toggles, sound, toast and the requested theme. Apply, cancel and
 * restore buttons raise separate events, so a handler can tell confirming edits apart from
 * discarding or resetting them. GetInitialPreferencesInfo is the event for starting values, and
 * RefreshDefaultInfo is the only method the host calls on the module.
 */
namespace ServiceStudio.View;

public interface IPreferencesViewModule
{
    IPreferencesView View { get; }

    event PreferencesViewShortTimeoutChangedEventHandler ShortTimeoutChanged;
    event PreferencesViewLongTimeoutChangedEventHandler LongTimeoutChanged;
    event PreferencesViewAutoConnectToLastServerToggledEventHandler AutoConnectToLastServerToggled;
    event PreferencesViewUseShortRequestConnectionToggledEventHandler UseShortRequestConnectionToggled;
    event PreferencesViewUseProxyAuthenticationToggledEventHandler UseProxyAuthenticationToggled;
    /// <summary>
    /// Username and password arrive as separate change events, one for each field.
    /// </summary>
    event PreferencesViewUsernameChangedEventHandler UsernameChanged;
    event PreferencesViewPasswordChangedEventHandler PasswordChanged;
    event PreferencesViewRowsLimitChangedEventHandler RowsLimitChanged;
    event PreferencesViewAutoRefreshToggledEventHandler AutoRefreshToggled;
    event PreferencesViewUserIsSubscribedToCSATToggledEventHandler UserIsSubscribedToCSATToggled;
    event PreferencesViewAcceptShareSubmitFeedbackToggledEventHandler AcceptShareSubmitFeedbackToggled;
    event PreferencesViewForgeNotificationsToggledEventHandler ForgeNotificationsToggled;
    event PreferencesViewAutoUpdateToggledEventHandler AutoUpdateToggled;
    event PreferencesViewShowAllApplicationsToggledEventHandler ShowAllApplicationsToggled;
    event PreferencesViewShowAIFlowAssistantToggledEventHandler ShowAIFlowAssistantToggled;
    event PreferencesViewShowDataManipulationAssistantToggledEventHandler ShowDataManipulationAssistantToggled;
    event PreferencesViewNotificationSoundEnabledToggledEventHandler NotificationSoundEnabledToggled;
    event PreferencesViewToastNotificationEnabledToggledEventHandler ToastNotificationEnabledToggled;
    event PreferencesViewApplyButtonClickedEventHandler ApplyButtonClicked;
    event PreferencesViewCancelButtonClickedEventHandler CancelButtonClicked;
    event PreferencesViewRestoreButtonClickedEventHandler RestoreButtonClicked;
    event PreferencesViewRequestedThemeChangedEventHandler RequestedThemeChanged;
    event PreferencesViewGetInitialPreferencesInfoEventHandler GetInitialPreferencesInfo;

    void RefreshDefaultInfo();
}
