/*
 * Defines the preferences module: the ViewModuleContainer subclass that names the Preferences
 * script bundle and native object and lists twenty-three events. Calls from the script side land
 * on the nested Properties object that CreateNativeObject creates. Each Properties method raises
 * the module event of the same name and passes its argument through unchanged. RefreshDefaultInfo
 * is the single call in the opposite direction, handed to ExecutionEngine by method name. Adapters
 * are built on demand by GetViewAdapter and cached in one field.
 */
using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation;

/// <summary>
/// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
/// </summary>
public interface IPreferencesViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IPreferencesViewModule
{
}

public class PreferencesViewModule : ViewModuleContainer, IPreferencesViewModuleReact
{
    private IPreferencesView? view;
    /// <summary>
    /// Always requests the name ""; if GetViewAdapter was called earlier with another name, that
    /// earlier adapter, with its name, is returned instead.
    /// </summary>
    public virtual IPreferencesView View => GetViewAdapter("");

    /// <summary>
    /// ??= builds the adapter only while the field is null, so the viewName of that first call
    /// sticks for the module's lifetime.
    /// </summary>
    internal IPreferencesView GetViewAdapter(string? viewName)
        => view ??= new PreferencesViewAdapter(this, viewName);
    public event PreferencesViewShortTimeoutChangedEventHandler? ShortTimeoutChanged;
    public event PreferencesViewLongTimeoutChangedEventHandler? LongTimeoutChanged;
    public event PreferencesViewAutoConnectToLastServerToggledEventHandler? AutoConnectToLastServerToggled;
    public event PreferencesViewUseShortRequestConnectionToggledEventHandler? UseShortRequestConnectionToggled;
    public event PreferencesViewUseProxyAuthenticationToggledEventHandler? UseProxyAuthenticationToggled;
    public event PreferencesViewUsernameChangedEventHandler? UsernameChanged;
    public event PreferencesViewPasswordChangedEventHandler? PasswordChanged;
    public event PreferencesViewRowsLimitChangedEventHandler? RowsLimitChanged;
    public event PreferencesViewAutoRefreshToggledEventHandler? AutoRefreshToggled;
    public event PreferencesViewUserIsSubscribedToCSATToggledEventHandler? UserIsSubscribedToCSATToggled;
    public event PreferencesViewAcceptShareSubmitFeedbackToggledEventHandler? AcceptShareSubmitFeedbackToggled;
    public event PreferencesViewForgeNotificationsToggledEventHandler? ForgeNotificationsToggled;
    public event PreferencesViewAutoUpdateToggledEventHandler? AutoUpdateToggled;
    public event PreferencesViewShowAllApplicationsToggledEventHandler? ShowAllApplicationsToggled;
    public event PreferencesViewShowAIFlowAssistantToggledEventHandler? ShowAIFlowAssistantToggled;
    public event PreferencesViewShowDataManipulationAssistantToggledEventHandler? ShowDataManipulationAssistantToggled;
    public event PreferencesViewNotificationSoundEnabledToggledEventHandler? NotificationSoundEnabledToggled;
    public event PreferencesViewToastNotificationEnabledToggledEventHandler? ToastNotificationEnabledToggled;
    public event PreferencesViewApplyButtonClickedEventHandler? ApplyButtonClicked;
    public event PreferencesViewCancelButtonClickedEventHandler? CancelButtonClicked;
    public event PreferencesViewRestoreButtonClickedEventHandler? RestoreButtonClicked;
    public event PreferencesViewRequestedThemeChangedEventHandler? RequestedThemeChanged;
    /// <summary>
    /// The only event whose handler returns a value, which Properties.GetInitialPreferencesInfo
    /// hands back to the script side.
    /// </summary>
    public event PreferencesViewGetInitialPreferencesInfoEventHandler? GetInitialPreferencesInfo;
    /// <summary>
    /// Runs in the opposite direction to the events: from host to script, identified by the
    /// camelCase name refreshDefaultInfo, with no arguments and no result.
    /// </summary>
    public void RefreshDefaultInfo() => ExecutionEngine.ExecuteMethod(this, "refreshDefaultInfo");

    /// <summary>
    /// ModuleName below matches this bundle's file name without the .js extension.
    /// </summary>
    protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/Preferences.view.js";
    protected override string NativeObjectName => "PreferencesView";
    protected override string ModuleName => "Preferences.view";
    protected override object CreateNativeObject() => new Properties(this);
    /// <summary>
    /// Twenty-three camelCase names, each paired with the Properties and IProperties method of the
    /// same name in PascalCase; in the pattern shown, every event appears in all four places: this
    /// array, the module event, IProperties and Properties.
    /// </summary>
    protected override string[]? Events => new[] { "shortTimeoutChanged", "longTimeoutChanged", "autoConnectToLastServerToggled", "useShortRequestConnectionToggled", "useProxyAuthenticationToggled", "usernameChanged", "passwordChanged", "rowsLimitChanged", "autoRefreshToggled", "userIsSubscribedToCSATToggled", "acceptShareSubmitFeedbackToggled", "forgeNotificationsToggled", "autoUpdateToggled", "showAllApplicationsToggled", "showAIFlowAssistantToggled", "showDataManipulationAssistantToggled", "notificationSoundEnabledToggled", "toastNotificationEnabledToggled", "applyButtonClicked", "cancelButtonClicked", "restoreButtonClicked", "requestedThemeChanged", "getInitialPreferencesInfo" };
    /// <summary>
    /// Serves as the native object that CreateNativeObject returns; as a nested type it may invoke
    /// the outer class's events, which outside code can only subscribe to.
    /// </summary>
    private class Properties : IProperties
    {
        protected PreferencesViewModule Owner { get; }
        /// <summary>
        /// Keeps the owning module so that every call below reaches that module's events.
        /// </summary>
        public Properties(PreferencesViewModule owner) => Owner = owner;
        /// <summary>
        /// The value is forwarded unchanged as a double: 1.5 reaches handlers as 1.5.
        /// </summary>
        public void ShortTimeoutChanged(double sec) => Owner.ShortTimeoutChanged?.Invoke(sec);
        public void LongTimeoutChanged(double sec) => Owner.LongTimeoutChanged?.Invoke(sec);
        /// <summary>
        /// With no subscriber, ?.Invoke skips the call, so a toggle nobody listens to is silently
        /// ignored.
        /// </summary>
        public void AutoConnectToLastServerToggled() => Owner.AutoConnectToLastServerToggled?.Invoke();
        public void UseShortRequestConnectionToggled() => Owner.UseShortRequestConnectionToggled?.Invoke();
        public void UseProxyAuthenticationToggled() => Owner.UseProxyAuthenticationToggled?.Invoke();
        /// <summary>
        /// The string is passed on as received, including null or empty values.
        /// </summary>
        public void UsernameChanged(string userName) => Owner.UsernameChanged?.Invoke(userName);
        public void PasswordChanged(string password) => Owner.PasswordChanged?.Invoke(password);
        /// <summary>
        /// A limit of 200 arrives here as 200.0 and is handed on unchanged.
        /// </summary>
        public void RowsLimitChanged(double number) => Owner.RowsLimitChanged?.Invoke(number);
        public void AutoRefreshToggled() => Owner.AutoRefreshToggled?.Invoke();
        public void UserIsSubscribedToCSATToggled() => Owner.UserIsSubscribedToCSATToggled?.Invoke();
        public void AcceptShareSubmitFeedbackToggled() => Owner.AcceptShareSubmitFeedbackToggled?.Invoke();
        public void ForgeNotificationsToggled() => Owner.ForgeNotificationsToggled?.Invoke();
        public void AutoUpdateToggled() => Owner.AutoUpdateToggled?.Invoke();
        public void ShowAllApplicationsToggled() => Owner.ShowAllApplicationsToggled?.Invoke();
        public void ShowAIFlowAssistantToggled() => Owner.ShowAIFlowAssistantToggled?.Invoke();
        public void ShowDataManipulationAssistantToggled() => Owner.ShowDataManipulationAssistantToggled?.Invoke();
        public void NotificationSoundEnabledToggled() => Owner.NotificationSoundEnabledToggled?.Invoke();
        public void ToastNotificationEnabledToggled() => Owner.ToastNotificationEnabledToggled?.Invoke();
        public void ApplyButtonClicked() => Owner.ApplyButtonClicked?.Invoke();
        public void CancelButtonClicked() => Owner.CancelButtonClicked?.Invoke();
        public void RestoreButtonClicked() => Owner.RestoreButtonClicked?.Invoke();
        /// <summary>
        /// The theme value is passed through as given; no mapping happens here.
        /// </summary>
        public void RequestedThemeChanged(RequestedThemeView theme) => Owner.RequestedThemeChanged?.Invoke(theme);
        /// <summary>
        /// Invoking a multicast delegate returns the last handler's result, so with two subscribers
        /// only the second one's PreferencesInfo comes back; with none, ?? yields
        /// default(PreferencesInfo).
        /// </summary>
        public PreferencesInfo GetInitialPreferencesInfo() => Owner.GetInitialPreferencesInfo?.Invoke() ?? default;
    }
    /// <summary>
    /// Declares the shape of the native object, with one member per event name; Properties
    /// implements it.
    /// </summary>
    internal interface IProperties
    {
        void ShortTimeoutChanged(double sec);
        void LongTimeoutChanged(double sec);
        void AutoConnectToLastServerToggled();
        void UseShortRequestConnectionToggled();
        void UseProxyAuthenticationToggled();
        void UsernameChanged(string userName);
        void PasswordChanged(string password);
        void RowsLimitChanged(double number);
        void AutoRefreshToggled();
        void UserIsSubscribedToCSATToggled();
        void AcceptShareSubmitFeedbackToggled();
        void ForgeNotificationsToggled();
        void AutoUpdateToggled();
        void ShowAllApplicationsToggled();
        void ShowAIFlowAssistantToggled();
        void ShowDataManipulationAssistantToggled();
        void NotificationSoundEnabledToggled();
        void ToastNotificationEnabledToggled();
        void ApplyButtonClicked();
        void CancelButtonClicked();
        void RestoreButtonClicked();
        void RequestedThemeChanged(RequestedThemeView theme);
        PreferencesInfo GetInitialPreferencesInfo();
    }
}
