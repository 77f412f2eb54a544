/*
 * Lets the user edit the shared user settings through a preferences view, writing each change
 * straight into UserSettings.Settings.Instance as the view raises its events. The constructor
 * clones the current settings before any edit, and that snapshot is what RollbackChanges restores
 * and what telemetry compares against. Every view event is wired in the constructor, and most
 * handlers pass their edit to ViewExtensions2.InvokeIfNotDisposed together with the view. The view
 * pulls its starting state through GetInitialPreferencesInfo. The Apply and Cancel buttons only
 * raise Confirmed with true or false, so what each outcome does is left to its subscribers.
 */
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using System;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Edits go to the global settings instance as they happen, not to a private copy, so any other
    /// code that reads settings while the view is open sees them before Apply or Cancel.
    /// </summary>
    class PreferencesPresenter : IPreferencesPresenter
    {
        /// <summary>
        /// Filled once by Clone in the constructor and never reassigned. RollbackChanges and
        /// TrackPreferencesChange both read it, so it keeps describing the settings as they were
        /// before this presenter existed, even after a Restore.
        /// </summary>
        private readonly UserSettings.Settings originalSettings;
        private readonly bool isPersonalEdition;
        private readonly IPreferencesView view;
        private readonly string id;

        public PreferencesPresenter(string id, IPreferencesView view, bool isPersonalEdition)
        {
            this.id = id;
            this.isPersonalEdition = isPersonalEdition;
            this.view = view;
            // The clone has to be taken before the view can raise events, because every handler
            // changes Settings.Instance in place and the snapshot must hold the state from before
            // those edits.
            originalSettings = UserSettings.Settings.Instance.Clone();

            view.ShortTimeoutChanged += OnShortTimeoutChanged;
            view.LongTimeoutChanged += OnLongTimeoutChanged;

            view.AutoConnectToLastServerToggled += OnAutoConnectToLastServerToggled;
            view.UseShortRequestConnectionToggled += OnUseShortRequestConnectionToggled;
            view.UseProxyAuthenticationToggled += OnUseProxyAuthenticationToggled;
            view.UsernameChanged += OnUsernameChanged;
            view.PasswordChanged += OnPasswordChanged;

            view.RowsLimitChanged += OnRowsLimitChanged;
            view.AutoRefreshToggled += OnAutoRefreshToggled;

            view.UserIsSubscribedToCSATToggled += OnUserIsSubscribedToCSATToggled;
            view.AcceptShareSubmitFeedbackToggled += OnAcceptShareSubmitFeedbackToggled;
            view.ForgeNotificationsToggled += OnForgeNotificationsToggled;

            view.AutoUpdateToggled += OnAutoUpdateToggled;

            view.ShowAllApplicationsToggled += OnShowAllApplicationsToggled;

            view.ShowAIFlowAssistantToggled += OnShowAIFlowAssistantToggled;

            view.ShowDataManipulationAssistantToggled += OnShowDataManipulationAssistantToggled;
            view.NotificationSoundEnabledToggled += OnNotificationSoundEnabledToggled;

            view.ToastNotificationEnabledToggled += OnToastNotificationEnabledToggled;

            view.ApplyButtonClicked += OnApplyButtonClicked;
            view.CancelButtonClicked += OnCancelButtonClicked;
            view.RestoreButtonClicked += OnRestoreButtonClicked;
            view.RequestedThemeChanged += OnRequestedThemeChanged;

            // This handler returns a value, so the view gets a PreferencesInfo built from the
            // settings as they stand when it asks.
            view.GetInitialPreferencesInfo += GetInitialPreferencesInfo;
        }

        public string Id
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// Raised with true by Apply and false by Cancel; neither path saves or rolls back here.
        /// </summary>
        public event Action<bool> Confirmed;

        /// <summary>
        /// Puts the singleton back to the constructor snapshot, undoing every edit made through
        /// this presenter, a Restore included; no Save call is made from here.
        /// </summary>
        public void RollbackChanges()
        {
            UserSettings.Settings.Instance.SetTo(originalSettings);
        }

        /// <summary>
        /// The view's theme is converted by member name through ToThemeName, and the telemetry sent
        /// afterwards includes the theme as a pair of snapshot and current names.
        /// </summary>
        private void OnRequestedThemeChanged(RequestedThemeView theme)
        {
            ViewExtensions2.InvokeIfNotDisposed(view, delegate
            {
                UserSettings.Settings.Instance.ThemeColor = ToThemeName(theme);
                TrackPreferencesChange(StringResources.LookupString(48780));
            });
        }

        /// <summary>
        /// Convert.ToInt32 rounds a double to the nearest integer, with ties going to the even one:
        /// 2.5 becomes 2 and 3.5 becomes 4. A value outside the int range throws OverflowException.
        /// Timeout edits send no telemetry.
        /// </summary>
        private void OnShortTimeoutChanged(double shortTimeoutSeconds)
        {
            ViewExtensions2.InvokeIfNotDisposed(view, delegate
            {
                UserSettings.Settings.Instance.ServerCommunicationShortTimeoutInSeconds = Convert.ToInt32(shortTimeoutSeconds);
            });
        }

        /// <summary>
        /// Same rounding and overflow behaviour as the short timeout.
        /// </summary>
        private void OnLongTimeoutChanged(double longTimeoutSeconds)
        {
            ViewExtensions2.InvokeIfNotDisposed(view, delegate
            {
                UserSettings.Settings.Instance.ServerCommunicationLongTimeoutInSeconds = Convert.ToInt32(longTimeoutSeconds);
            });
        }

        /// <summary>
        /// The view shows this as checked when DisableAutoConnectToLastServer is false (see
        /// GetInitialPreferencesInfo), so flipping the Disable flag keeps box and setting in step.
        /// Toggle events carry no value, so each toggle handler relies on the view and the settings
        /// starting out equal.
        /// </summary>
        private void OnAutoConnectToLastServerToggled()
        {
            ViewExtensions2.InvokeIfNotDisposed(view, delegate
            {
                UserSettings.Settings.Instance.DisableAutoConnectToLastServer = !UserSettings.Settings.Instance.DisableAutoConnectToLastServer;
            });
        }

        private void OnUseShortRequestConnectionToggled()
        {
            ViewExtensions2.InvokeIfNotDisposed(view, delegate
            {
                UserSettings.Settings.Instance.UseShortRequestConnectionInDebugger = !UserSettings.Settings.Instance.UseShortRequestConnectionInDebugger;
            });
        }

        private void OnUseProxyAuthenticationToggled()
        {
            ViewExtensions2.InvokeIfNotDisposed(view, delegate
            {
                UserSettings.Settings.Instance.UseProxyAuthentication = !UserSettings.Settings.Instance.UseProxyAuthentication;
            });
        }

        private void OnUsernameChanged(string username)
        {
            ViewExtensions2.InvokeIfNotDisposed(view, delegate
            {
                UserSettings.Settings.Instance.ProxyUserName = username;
            });
        }

        /// <summary>
        /// The plain text is wrapped in a Password object; GetInitialPreferencesInfo reads it back
        /// through its Value property.
        /// </summary>
        private void OnPasswordChanged(string password)
        {
            ViewExtensions2.InvokeIfNotDisposed(view, delegate
            {
                UserSettings.Settings.Instance.ProxyPassword = new BridaNia.Communication.Identity.Login.Password(password);
            });
        }

        /// <summary>
        /// Rounded like the timeouts, so 100.5 is stored as 100 and 101.5 as 102.
        /// </summary>
        private void OnRowsLimitChanged(double rowsLimit)
        {
            ViewExtensions2.InvokeIfNotDisposed(view, delegate
            {
                UserSettings.Settings.Instance.TestQueryReturnedRowsLimit = Convert.ToInt32(rowsLimit);
            });
        }

        private void OnAutoRefreshToggled()
        {
            ViewExtensions2.InvokeIfNotDisposed(view, delegate
            {
                UserSettings.Settings.Instance.IsAutomaticRefreshPreviewDataEnabled = !UserSettings.Settings.Instance.IsAutomaticRefreshPreviewDataEnabled;
            });
        }

        /// <summary>
        /// Unlike the inline toggles above, these handlers call the Toggle methods at the end of
        /// the class, which also record telemetry.
        /// </summary>
        private void OnUserIsSubscribedToCSATToggled()
        {
            ViewExtensions2.InvokeIfNotDisposed(view, ToggleUserIsSubscribedToCSAT);
        }

        private void OnAcceptShareSubmitFeedbackToggled()
        {
            ViewExtensions2.InvokeIfNotDisposed(view, ToggleAcceptShareSubmitFeedback);
        }

        private void OnForgeNotificationsToggled()
        {
            ViewExtensions2.InvokeIfNotDisposed(view, ToggleForgeNotifications);
        }

        private void OnAutoUpdateToggled()
        {
            ViewExtensions2.InvokeIfNotDisposed(view, ToggleAutoUpdate);
        }

        private void OnShowAllApplicationsToggled()
        {
            ViewExtensions2.InvokeIfNotDisposed(view, ToggleShowAllApplications);
        }

        private void OnShowAIFlowAssistantToggled()
        {
            ViewExtensions2.InvokeIfNotDisposed(view, ToggleShowAIFlowAssistant);
        }

        private void OnShowDataManipulationAssistantToggled()
        {
            ViewExtensions2.InvokeIfNotDisposed(view, ToggleShowDataManipulationAssistant);
        }

        private void OnNotificationSoundEnabledToggled()
        {
            ViewExtensions2.InvokeIfNotDisposed(view, ToggleNotificationSoundEnabled);
        }

        private void OnToastNotificationEnabledToggled()
        {
            ViewExtensions2.InvokeIfNotDisposed(view, ToggleToastNotificationEnabled);
        }

        /// <summary>
        /// Only reports the choice; the edits are already in Settings.Instance.
        /// </summary>
        private void OnApplyButtonClicked()
        {
            Confirmed(true);
        }

        private void OnCancelButtonClicked()
        {
            Confirmed(false);
        }

        /// <summary>
        /// Reads live values rather than the snapshot, so a call after edits or a Restore returns
        /// the current state. The three availability flags come from FeaturesProvider.Values rather
        /// than user settings, and the auto-connect box is the negation of the Disable flag.
        /// </summary>
        private PreferencesInfo GetInitialPreferencesInfo()
        {
            return new PreferencesInfo
            {
                shortTimeoutValue = UserSettings.Settings.Instance.ServerCommunicationShortTimeoutInSeconds,
                longTimeoutValue = UserSettings.Settings.Instance.ServerCommunicationLongTimeoutInSeconds,
                autoConnectToLastServerChecked = !UserSettings.Settings.Instance.DisableAutoConnectToLastServer,
                useShortRequestConnectionChecked = UserSettings.Settings.Instance.UseShortRequestConnectionInDebugger,
                useProxyAuthenticationChecked = UserSettings.Settings.Instance.UseProxyAuthentication,
                usernameValue = UserSettings.Settings.Instance.ProxyUserName,
                passwordValue = UserSettings.Settings.Instance.ProxyPassword.Value,
                rowsLimitValue = UserSettings.Settings.Instance.TestQueryReturnedRowsLimit,
                autoRefreshChecked = UserSettings.Settings.Instance.IsAutomaticRefreshPreviewDataEnabled,
                userIsSubscribedToCSATChecked = UserSettings.Settings.Instance.UserIsSubscribedToCSATRequests,
                acceptShareSubmitFeedbackChecked = UserSettings.Settings.Instance.AcceptShareSubmitFeedbackData,
                forgeNotificationsChecked = UserSettings.Settings.Instance.ShowForgeNotifications,
                autoUpdateChecked = UserSettings.Settings.Instance.Global.AutoUpdateEnabled,
                showAllApplicationsChecked = UserSettings.Settings.Instance.ShowAllApplications,
                isPersonalEditions = isPersonalEdition,
                isAIFlowAssistantAvailable = FeaturesProvider.Values.AI_NBX_ActionSuggestion,
                showAIFlowAssistantChecked = UserSettings.Settings.Instance.ShowAIFlowAssistant,
                isDataManipulationAssistantAvailable = FeaturesProvider.Values.AI_NL2Agg,
                showDataManipulationAssistantChecked = UserSettings.Settings.Instance.ShowDataManipulationAssistant,
                notificationSoundEnabledChecked = UserSettings.Settings.Instance.IsNotificationSoundEnabled,
                toastNotificationEnabledChecked = UserSettings.Settings.Instance.IsToastNotificationEnabled,
                isIdeNotificationsEnabled = FeaturesProvider.Values.IdeNotifications,
                theme = ToRequestedThemeView(UserSettings.Settings.Instance.ThemeColor)
            };
        }

        /// <summary>
        /// Resets every setting to its defaults while keeping a few that describe the user's
        /// environment and history.
        /// </summary>
        private void OnRestoreButtonClicked()
        {
            ViewExtensions2.InvokeIfNotDisposed(view, delegate
            {
                bool firstRun = UserSettings.Settings.Instance.FirstRun;
                // Captured before SetDefaults overwrites them, so they can be written back
                // afterwards.
                string lastServer = UserSettings.Settings.Instance.LastServer;
                string lastServerUserName = UserSettings.Settings.Instance.LastServerUserName;
                bool installedAppFromBridaNiaTab = UserSettings.Settings.Instance.InstalledAppFromBridaNiaTab;
                DateTime lastOverallCSATRequest = UserSettings.Settings.Instance.LastOverallCSATRequest;
                string eulaAcceptedVersion = UserSettings.Settings.Instance.EulaAcceptedVersion;
                UserSettings.Settings.Instance.SetDefaults();
                // Outside debug mode the captured values are written back and Save(true) is
                // called. In debug mode the defaults stay in place for all of them and no Save is
                // made from here.
                if (!Runtime.Instance.DebugMode)
                {
                    UserSettings.Settings.Instance.LastServer = lastServer;
                    UserSettings.Settings.Instance.LastServerUserName = lastServerUserName;
                    UserSettings.Settings.Instance.InstalledAppFromBridaNiaTab = installedAppFromBridaNiaTab;
                    UserSettings.Settings.Instance.LastOverallCSATRequest = lastOverallCSATRequest;
                    UserSettings.Settings.Instance.EulaAcceptedVersion = eulaAcceptedVersion;
                    UserSettings.Settings.Instance.Save(true);
                }

                // The telemetry pairs still compare against the constructor snapshot, so they show
                // the defaults next to the values from before the view opened.
                TrackPreferencesChange(StringResources.LookupString(48765));
                // Asks the view to redisplay, since many settings may have changed at once.
                view.RefreshDefaultInfo();
            });
        }

        /// <summary>
        /// Sends one generic telemetry event whose parameters hold, for seven settings, a
        /// two-element array with the snapshot value first and the current value second. Because
        /// the comparison is with the constructor snapshot rather than the previous value, turning
        /// auto-update off and on again from true records true, true. The caller's status text
        /// tells which change triggered the event.
        /// </summary>
        private void TrackPreferencesChange(string statusChange)
        {
            string elementId = StringResources.LookupString(49016);
            string elementText = statusChange;
            TelemetryParameters telemetryParameters = new TelemetryParameters();
            telemetryParameters[StringResources.LookupString(49037)] = new bool[2]
            {
                originalSettings.UserIsSubscribedToCSATRequests,
                UserSettings.Settings.Instance.UserIsSubscribedToCSATRequests
            };

            telemetryParameters[StringResources.LookupString(49044)] = new bool[2]
            {
                originalSettings.Global.AutoUpdateEnabled,
                UserSettings.Settings.Instance.Global.AutoUpdateEnabled
            };

            telemetryParameters[StringResources.LookupString(49057)] = new bool[2]
            {
                originalSettings.ShowForgeNotifications,
                UserSettings.Settings.Instance.ShowForgeNotifications
            };

            telemetryParameters[StringResources.LookupString(49078)] = new bool[2]
            {
                originalSettings.AcceptShareSubmitFeedbackData,
                UserSettings.Settings.Instance.AcceptShareSubmitFeedbackData
            };

            telemetryParameters[StringResources.LookupString(49116)] = new bool[2]
            {
                originalSettings.ShowAIFlowAssistant,
                UserSettings.Settings.Instance.ShowAIFlowAssistant
            };

            telemetryParameters[StringResources.LookupString(49132)] = new bool[2]
            {
                originalSettings.ShowAllApplications,
                UserSettings.Settings.Instance.ShowAllApplications
            };

            // Theme values are sent as strings from ToString, which gives the member name for a
            // defined enum value.
            telemetryParameters[StringResources.LookupString(49144)] = new string[2]
            {
                originalSettings.ThemeColor.ToString(),
                UserSettings.Settings.Instance.ThemeColor.ToString()
            };

            SSTelemetry.SystemEvent.Generic(elementId, elementText, null, null, telemetryParameters, false);
        }

        /// <summary>
        /// Maps between the two enums by member name. A ThemeName member whose name also exists in
        /// RequestedThemeView maps to that member. Any other falls back to default, the value 0.
        /// Enum.TryParse also accepts a numeric string, so an undefined value whose ToString is a
        /// number parses to that number.
        /// </summary>
        private static RequestedThemeView ToRequestedThemeView(ThemeName themeName)
        {
            RequestedThemeView theme;
            if (!Enum.TryParse(themeName.ToString(), out theme))
            {
                return default(RequestedThemeView);
            }
            return theme;
        }

        /// <summary>
        /// Inverse of ToRequestedThemeView, with the same name-based rules and the same fallback to
        /// the 0 value of ThemeName.
        /// </summary>
        private static ThemeName ToThemeName(RequestedThemeView theme)
        {
            ThemeName themeName;
            if (!Enum.TryParse(theme.ToString(), out themeName))
            {
                return default(ThemeName);
            }
            return themeName;
        }

        /// <summary>
        /// The flag is flipped before tracking, so the second element of its telemetry pair already
        /// holds the new value.
        /// </summary>
        private void ToggleUserIsSubscribedToCSAT()
        {
            UserSettings.Settings.Instance.UserIsSubscribedToCSATRequests = !UserSettings.Settings.Instance.UserIsSubscribedToCSATRequests;
            TrackPreferencesChange(StringResources.LookupString(49138));
        }

        private void ToggleAcceptShareSubmitFeedback()
        {
            UserSettings.Settings.Instance.AcceptShareSubmitFeedbackData = !UserSettings.Settings.Instance.AcceptShareSubmitFeedbackData;
            TrackPreferencesChange(StringResources.LookupString(48651));
        }

        private void ToggleForgeNotifications()
        {
            UserSettings.Settings.Instance.ShowForgeNotifications = !UserSettings.Settings.Instance.ShowForgeNotifications;
            TrackPreferencesChange(StringResources.LookupString(48652));
        }

        /// <summary>
        /// This flag lives under Settings.Global, and both GetInitialPreferencesInfo and the
        /// telemetry pair read it from there.
        /// </summary>
        private void ToggleAutoUpdate()
        {
            UserSettings.Settings.Instance.Global.AutoUpdateEnabled = !UserSettings.Settings.Instance.Global.AutoUpdateEnabled;
            TrackPreferencesChange(StringResources.LookupString(48645));
        }

        private void ToggleShowAllApplications()
        {
            UserSettings.Settings.Instance.ShowAllApplications = !UserSettings.Settings.Instance.ShowAllApplications;
            TrackPreferencesChange(StringResources.LookupString(48670));
        }

        private void ToggleShowAIFlowAssistant()
        {
            UserSettings.Settings.Instance.ShowAIFlowAssistant = !UserSettings.Settings.Instance.ShowAIFlowAssistant;
            TrackPreferencesChange(StringResources.LookupString(48663));
        }

        /// <summary>
        /// This flag is not among the telemetry pairs, so the event only marks, through its status
        /// text, that this toggle happened.
        /// </summary>
        private void ToggleShowDataManipulationAssistant()
        {
            UserSettings.Settings.Instance.ShowDataManipulationAssistant = !UserSettings.Settings.Instance.ShowDataManipulationAssistant;
            TrackPreferencesChange(StringResources.LookupString(48680));
        }

        /// <summary>
        /// Like the data manipulation assistant, not among the telemetry pairs; only the status
        /// text identifies the change.
        /// </summary>
        private void ToggleNotificationSoundEnabled()
        {
            UserSettings.Settings.Instance.IsNotificationSoundEnabled = !UserSettings.Settings.Instance.IsNotificationSoundEnabled;
            TrackPreferencesChange(StringResources.LookupString(48673));
        }

        /// <summary>
        /// Also outside the telemetry pairs; the view only reaches this handler through its toast
        /// toggle event.
        /// </summary>
        private void ToggleToastNotificationEnabled()
        {
            UserSettings.Settings.Instance.IsToastNotificationEnabled = !UserSettings.Settings.Instance.IsToastNotificationEnabled;
            TrackPreferencesChange(StringResources.LookupString(48731));
        }
    }
}
