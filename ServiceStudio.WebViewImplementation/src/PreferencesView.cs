/*
 * Hosts the preferences screen as an ExtendedReactView built over a new PreferencesViewModule, and
 * makes that module's events and RefreshDefaultInfo available on the view. Each event accessor
 * adds handlers to MainModule or removes them from it, so subscriptions live on the module, which
 * raises them from its Properties object. RefreshDefaultInfo runs the other way, from host to
 * script. Besides the lazily built adapter behind View, the view keeps no state.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation;

public class PreferencesView : ExtendedReactView, IPreferencesViewModule
{
    /// <summary>
    /// Built on the first read of View and reused afterwards; it is separate from the module's own
    /// cached adapter.
    /// </summary>
    private IPreferencesView? view;
    public IPreferencesView View => view ??= new PreferencesViewAdapter(this);

    /// <summary>
    /// The module passed here is the only one MainModule can return, which is what lets its cast
    /// succeed.
    /// </summary>
    public PreferencesView()
        : base(new PreferencesViewModule())
    { }

    /// <summary>
    /// Hides base.MainModule with the concrete type so the accessors below can reach the module's
    /// events; the cast holds because the constructor always passes a PreferencesViewModule.
    /// </summary>
    protected new PreferencesViewModule MainModule => (PreferencesViewModule)base.MainModule;
    /// <summary>
    /// Timeout handlers receive a double: a value of 30 from the script side reaches them as 30.0,
    /// unchanged.
    /// </summary>
    public event PreferencesViewShortTimeoutChangedEventHandler ShortTimeoutChanged { add => MainModule.ShortTimeoutChanged += value; remove => MainModule.ShortTimeoutChanged -= value; }
    public event PreferencesViewLongTimeoutChangedEventHandler LongTimeoutChanged { add => MainModule.LongTimeoutChanged += value; remove => MainModule.LongTimeoutChanged -= value; }
    /// <summary>
    /// Toggle events carry no argument, so a handler learns that a switch changed but must track
    /// its new setting itself.
    /// </summary>
    public event PreferencesViewAutoConnectToLastServerToggledEventHandler AutoConnectToLastServerToggled { add => MainModule.AutoConnectToLastServerToggled += value; remove => MainModule.AutoConnectToLastServerToggled -= value; }
    public event PreferencesViewUseShortRequestConnectionToggledEventHandler UseShortRequestConnectionToggled { add => MainModule.UseShortRequestConnectionToggled += value; remove => MainModule.UseShortRequestConnectionToggled -= value; }
    public event PreferencesViewUseProxyAuthenticationToggledEventHandler UseProxyAuthenticationToggled { add => MainModule.UseProxyAuthenticationToggled += value; remove => MainModule.UseProxyAuthenticationToggled -= value; }
    /// <summary>
    /// Username and password changes reach handlers as the same strings that Properties received.
    /// </summary>
    public event PreferencesViewUsernameChangedEventHandler UsernameChanged { add => MainModule.UsernameChanged += value; remove => MainModule.UsernameChanged -= value; }
    public event PreferencesViewPasswordChangedEventHandler PasswordChanged { add => MainModule.PasswordChanged += value; remove => MainModule.PasswordChanged -= value; }
    /// <summary>
    /// The limit arrives as a double; a handler that needs a whole row count must convert it, for
    /// example 500.0 to 500.
    /// </summary>
    public event PreferencesViewRowsLimitChangedEventHandler RowsLimitChanged { add => MainModule.RowsLimitChanged += value; remove => MainModule.RowsLimitChanged -= value; }
    public event PreferencesViewAutoRefreshToggledEventHandler AutoRefreshToggled { add => MainModule.AutoRefreshToggled += value; remove => MainModule.AutoRefreshToggled -= value; }
    public event PreferencesViewUserIsSubscribedToCSATToggledEventHandler UserIsSubscribedToCSATToggled { add => MainModule.UserIsSubscribedToCSATToggled += value; remove => MainModule.UserIsSubscribedToCSATToggled -= value; }
    public event PreferencesViewAcceptShareSubmitFeedbackToggledEventHandler AcceptShareSubmitFeedbackToggled { add => MainModule.AcceptShareSubmitFeedbackToggled += value; remove => MainModule.AcceptShareSubmitFeedbackToggled -= value; }
    public event PreferencesViewForgeNotificationsToggledEventHandler ForgeNotificationsToggled { add => MainModule.ForgeNotificationsToggled += value; remove => MainModule.ForgeNotificationsToggled -= value; }
    public event PreferencesViewAutoUpdateToggledEventHandler AutoUpdateToggled { add => MainModule.AutoUpdateToggled += value; remove => MainModule.AutoUpdateToggled -= value; }
    public event PreferencesViewShowAllApplicationsToggledEventHandler ShowAllApplicationsToggled { add => MainModule.ShowAllApplicationsToggled += value; remove => MainModule.ShowAllApplicationsToggled -= value; }
    public event PreferencesViewShowAIFlowAssistantToggledEventHandler ShowAIFlowAssistantToggled { add => MainModule.ShowAIFlowAssistantToggled += value; remove => MainModule.ShowAIFlowAssistantToggled -= value; }
    public event PreferencesViewShowDataManipulationAssistantToggledEventHandler ShowDataManipulationAssistantToggled { add => MainModule.ShowDataManipulationAssistantToggled += value; remove => MainModule.ShowDataManipulationAssistantToggled -= value; }
    public event PreferencesViewNotificationSoundEnabledToggledEventHandler NotificationSoundEnabledToggled { add => MainModule.NotificationSoundEnabledToggled += value; remove => MainModule.NotificationSoundEnabledToggled -= value; }
    public event PreferencesViewToastNotificationEnabledToggledEventHandler ToastNotificationEnabledToggled { add => MainModule.ToastNotificationEnabledToggled += value; remove => MainModule.ToastNotificationEnabledToggled -= value; }
    /// <summary>
    /// Apply, Cancel and Restore are bare notifications; what each one does is left to the
    /// subscriber.
    /// </summary>
    public event PreferencesViewApplyButtonClickedEventHandler ApplyButtonClicked { add => MainModule.ApplyButtonClicked += value; remove => MainModule.ApplyButtonClicked -= value; }
    public event PreferencesViewCancelButtonClickedEventHandler CancelButtonClicked { add => MainModule.CancelButtonClicked += value; remove => MainModule.CancelButtonClicked -= value; }
    public event PreferencesViewRestoreButtonClickedEventHandler RestoreButtonClicked { add => MainModule.RestoreButtonClicked += value; remove => MainModule.RestoreButtonClicked -= value; }
    public event PreferencesViewRequestedThemeChangedEventHandler RequestedThemeChanged { add => MainModule.RequestedThemeChanged += value; remove => MainModule.RequestedThemeChanged -= value; }
    /// <summary>
    /// Unlike the other events, this one returns a value: the module hands the handler's
    /// PreferencesInfo back to the caller, or default(PreferencesInfo) when nothing is subscribed.
    /// </summary>
    public event PreferencesViewGetInitialPreferencesInfoEventHandler GetInitialPreferencesInfo { add => MainModule.GetInitialPreferencesInfo += value; remove => MainModule.GetInitialPreferencesInfo -= value; }
    // IPreferencesViewModule: forward all methods to main module
    public void RefreshDefaultInfo() => MainModule.RefreshDefaultInfo();
}
