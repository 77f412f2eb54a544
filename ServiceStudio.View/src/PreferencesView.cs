/*
 * Preferences dialog contract: the view pulls the initial preferences info, reports each edit as
 * its own callback, and ends with apply, cancel or restore. Toggled callbacks carry no value, so
 * the handler flips its own stored setting; changed callbacks carry the new value.
 */
namespace ServiceStudio.View
{
    // Enums ---------------------------------------------------------------------------------------

    /// <summary>
    /// Requested theme to in format that the view can display
    /// </summary>
    public enum RequestedThemeView
    {
        /// <summary>
        /// Default is value 0, so an unset RequestedThemeView reads as Default.
        /// </summary>
        Default,
        Dark,
        Light
    }

    // Handlers ------------------------------------------------------------------------------------

    public delegate PreferencesInfo PreferencesViewGetInitialPreferencesInfoEventHandler();

    public delegate void PreferencesViewUsernameChangedEventHandler(string userName);

    public delegate void PreferencesViewPasswordChangedEventHandler(string password);

    public delegate void PreferencesViewAutoConnectToLastServerToggledEventHandler();

    public delegate void PreferencesViewAutoUpdateToggledEventHandler();

    public delegate void PreferencesViewForgeNotificationsToggledEventHandler();

    public delegate void PreferencesViewAcceptShareSubmitFeedbackToggledEventHandler();

    public delegate void PreferencesViewAutoRefreshToggledEventHandler();

    /// <summary>
    /// The parameter named sec is a double, so a value such as 2.5 is representable.
    /// </summary>
    public delegate void PreferencesViewLongTimeoutChangedEventHandler(double sec);

    /// <summary>
    /// The row limit also arrives as a double rather than an integer type.
    /// </summary>
    public delegate void PreferencesViewRowsLimitChangedEventHandler(double number);

    public delegate void PreferencesViewShortTimeoutChangedEventHandler(double sec);

    public delegate void PreferencesViewToastNotificationEnabledToggledEventHandler();

    public delegate void PreferencesViewNotificationSoundEnabledToggledEventHandler();

    public delegate void PreferencesViewUseProxyAuthenticationToggledEventHandler();

    public delegate void PreferencesViewUseShortRequestConnectionToggledEventHandler();

    public delegate void PreferencesViewUserIsSubscribedToCSATToggledEventHandler();

    public delegate void PreferencesViewShowAllApplicationsToggledEventHandler();

    public delegate void PreferencesViewShowDataManipulationAssistantToggledEventHandler();

    public delegate void PreferencesViewShowAIFlowAssistantToggledEventHandler();

    /// <summary>
    /// Unlike the toggles, this carries the chosen theme.
    /// </summary>
    public delegate void PreferencesViewRequestedThemeChangedEventHandler(RequestedThemeView theme);

    /// <summary>
    /// Apply, cancel and restore carry no data.
    /// </summary>
    public delegate void PreferencesViewApplyButtonClickedEventHandler();

    public delegate void PreferencesViewCancelButtonClickedEventHandler();

    public delegate void PreferencesViewRestoreButtonClickedEventHandler();
}
