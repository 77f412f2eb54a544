/*
 * Holds the values of a preferences form in one flat struct. These are two timeout values, a row
 * limit, connection and proxy options with a username and password, and many on/off settings for
 * refresh, feedback, notifications, updates, application listing and assistants, plus the chosen
 * theme. All the fields are independent value fields with defaults of 0, false or null.
 */
namespace ServiceStudio.View
{
    public struct PreferencesInfo
    {
        public double shortTimeoutValue { get; set; }
        public double longTimeoutValue { get; set; }
        public bool autoConnectToLastServerChecked { get; set; }
        public bool useShortRequestConnectionChecked { get; set; }
        public bool useProxyAuthenticationChecked { get; set; }
        public string usernameValue { get; set; }
        public string passwordValue { get; set; }
        public double rowsLimitValue { get; set; }
        public bool autoRefreshChecked { get; set; }
        public bool userIsSubscribedToCSATChecked { get; set; }
        public bool acceptShareSubmitFeedbackChecked { get; set; }
        public bool forgeNotificationsChecked { get; set; }
        public bool autoUpdateChecked { get; set; }
        public bool showAllApplicationsChecked { get; set; }
        /// <summary>
        /// This flag and the two is…Available flags describe what is on offer, while the …Checked
        /// flags hold the user's choices. Nothing here links them, so a Checked flag can be true
        /// while its Available flag is false.
        /// </summary>
        public bool isPersonalEditions { get; set; }
        public bool isAIFlowAssistantAvailable { get; set; }
        public bool showAIFlowAssistantChecked { get; set; }
        public bool isDataManipulationAssistantAvailable { get; set; }
        public bool showDataManipulationAssistantChecked { get; set; }
        public bool notificationSoundEnabledChecked { get; set; }
        public bool toastNotificationEnabledChecked { get; set; }
        public bool isIdeNotificationsEnabled { get; set; }
        public RequestedThemeView theme { get; set; }
    }
}
