/*
 * Adds to the partial Settings class the flags, counters, strings and the date that track banners,
 * key moments, assistants, notifications, edition, trial and setup state. Every property here
 * follows one pattern. The getter returns a private backing field. The setter compares the
 * incoming value with that field and does nothing when they are equal; otherwise it stores the
 * value first and then calls NotifyAndSave with a lambda that selects the same property. No setter
 * validates or clamps its input, and only the prospect engagement field is declared, with an
 * initializer, in this part.
 */
using System;
using System.Linq.Expressions;
using ServiceStudio.Common;

namespace ServiceStudio.UserSettings
{
    public sealed partial class Settings : BindableObject
    {
        /// <summary>
        /// DateTime's != compares only Ticks, so a value that differs from the stored one only in
        /// Kind (Utc versus Local) counts as equal and is neither stored nor passed on to
        /// NotifyAndSave.
        /// </summary>
        public DateTime LastActiveDay
        {
            get { return lastActiveDay; }
            set
            {
                // Because of this guard, assigning the same day twice makes a single NotifyAndSave
                // call at most. Only a real change reaches the next two lines.
                if (lastActiveDay != value)
                {
                    lastActiveDay = value;
                    // The field is written before this call, so anything NotifyAndSave reads back
                    // through the getter already sees the new value. The lambda names the property
                    // by member access instead of a string, so renaming the property keeps this
                    // call in step.
                    NotifyAndSave(s => s.LastActiveDay);
                }
            }
        }

        /// <summary>
        /// Starts true on every new Settings instance, so the banner counts as enabled until some
        /// code assigns false through the setter below.
        /// </summary>
        private bool isProspectEngagementBannerEnabled = true; // chosen: the tree holds no value for this

        /// <summary>
        /// Whether the prospect engagement banner may still show; closing it, or using its button,
        /// turns it off for good.
        /// </summary>
        public bool IsProspectEngagementBannerEnabled
        {
            get { return isProspectEngagementBannerEnabled; }
            set
            {
                // Only a real flip between true and false passes this check. Assigning false when
                // the flag is already false is a no-op.
                if (isProspectEngagementBannerEnabled != value)
                {
                    isProspectEngagementBannerEnabled = value;
                    NotifyAndSave(s => s.IsProspectEngagementBannerEnabled);
                }
            }
        }

        public bool ShowForgeNotifications
        {
            get { return showForgeNotifications; }
            set
            {
                if (showForgeNotifications != value)
                {
                    showForgeNotifications = value;
                    NotifyAndSave(s => s.ShowForgeNotifications);
                }
            }
        }

        /// <summary>
        /// Same guarded store as the other flags: setting it to true repeatedly leads to one
        /// NotifyAndSave call, on the first change only.
        /// </summary>
        public bool PendingUpdates {
            get { return pendingUpdates; }
            set
            {
                if (pendingUpdates != value)
                {
                    pendingUpdates = value;
                    NotifyAndSave(s => s.PendingUpdates);
                }
            }
        }

        public bool ShowAjaxRefreshBanner
        {
            get { return showAjaxRefreshBanner; }
            set
            {
                if (showAjaxRefreshBanner != value)
                {
                    showAjaxRefreshBanner = value;
                    NotifyAndSave(s => s.ShowAjaxRefreshBanner);
                }
            }
        }

        public bool ShowAllApplications
        {
            get { return showAllApplications; }
            set
            {
                if (showAllApplications != value)
                {
                    showAllApplications = value;
                    NotifyAndSave(s => s.ShowAllApplications);
                }
            }
        }
        /// <summary>
        /// Nothing in this class ever resets this flag. It changes only through an explicit
        /// assignment, after which the guard suppresses any repeats of the same value.
        /// </summary>
        public bool HasAlreadyInstalledReadonlyApplication
        {
            get { return hasAlreadyInstalledReadonlyApplication; }
            set
            {
                if (hasAlreadyInstalledReadonlyApplication != value)
                {
                    hasAlreadyInstalledReadonlyApplication = value;
                    NotifyAndSave(s => s.HasAlreadyInstalledReadonlyApplication);
                }
            }
        }

        public bool ShowAIFlowAssistant {
            get { return showAIFlowAssistant; }
            set
            {
                if (showAIFlowAssistant != value)
                {
                    showAIFlowAssistant = value;
                    NotifyAndSave(s => s.ShowAIFlowAssistant);
                }
            }
        }
        public bool ShowDataManipulationAssistant {
            get { return showDataManipulationAssistant; }
            set
            {
                if (showDataManipulationAssistant != value)
                {
                    showDataManipulationAssistant = value;
                    NotifyAndSave(s => s.ShowDataManipulationAssistant);
                }
            }
        }
        public bool DataSetSmartAssistantStartsCollapsed {
            get { return dataSetSmartAssistantStartsCollapsed; }
            set
            {
                if (dataSetSmartAssistantStartsCollapsed != value)
                {
                    dataSetSmartAssistantStartsCollapsed = value;
                    NotifyAndSave(s => s.DataSetSmartAssistantStartsCollapsed);
                }
            }
        }
        public bool HasUsedSmartGuidance {
            get { return hasUsedSmartGuidance; }
            set
            {
                if (hasUsedSmartGuidance != value)
                {
                    hasUsedSmartGuidance = value;
                    NotifyAndSave(s => s.HasUsedSmartGuidance);
                }
            }
        }
        /// <summary>
        /// ThemeName values go through the same != check, so picking the theme that is already
        /// stored leads to no NotifyAndSave call.
        /// </summary>
        public ThemeName ThemeColor {
            get { return themeColor; }
            set
            {
                if (themeColor != value)
                {
                    themeColor = value;
                    NotifyAndSave(s => s.ThemeColor);
                }
            }
        }
        /// <summary>
        /// The sound and toast flags have separate fields and setters, so turning one off leaves
        /// the other as it was.
        /// </summary>
        public bool IsNotificationSoundEnabled {
            get { return isNotificationSoundEnabled; }
            set
            {
                if (isNotificationSoundEnabled != value)
                {
                    isNotificationSoundEnabled = value;
                    NotifyAndSave(s => s.IsNotificationSoundEnabled);
                }
            }
        }
        public bool IsToastNotificationEnabled {
            get { return isToastNotificationEnabled; }
            set
            {
                if (isToastNotificationEnabled != value)
                {
                    isToastNotificationEnabled = value;
                    NotifyAndSave(s => s.IsToastNotificationEnabled);
                }
            }
        }
        public bool ShowBuildForTheFutureHackathon2026Announcement {
            get { return showBuildForTheFutureHackathon2026Announcement; }
            set
            {
                if (showBuildForTheFutureHackathon2026Announcement != value)
                {
                    showBuildForTheFutureHackathon2026Announcement = value;
                    NotifyAndSave(s => s.ShowBuildForTheFutureHackathon2026Announcement);
                }
            }
        }

        public bool HasAlreadySentFeedback {
            get { return hasAlreadySentFeedback; }
            set
            {
                if (hasAlreadySentFeedback != value)
                {
                    hasAlreadySentFeedback = value;
                    NotifyAndSave(s => s.HasAlreadySentFeedback);
                }
            }
        }

        public bool HasAlreadyIntegratedWithExternalDb {
            get { return hasAlreadyIntegratedWithExternalDb; }
            set
            {
                if (hasAlreadyIntegratedWithExternalDb != value)
                {
                    hasAlreadyIntegratedWithExternalDb = value;
                    NotifyAndSave(s => s.HasAlreadyIntegratedWithExternalDb);
                }
            }
        }

        public bool IsFreeEdition {
            get { return isFreeEdition; }
            set
            {
                if (isFreeEdition != value)
                {
                    isFreeEdition = value;
                    NotifyAndSave(s => s.IsFreeEdition);
                }
            }
        }

        /// <summary>
        /// The counter is stored as a long and the setter accepts any value, including negatives or
        /// a reset to zero. Each distinct value assigned triggers its own NotifyAndSave call, so
        /// counting from 3 to 4 to 5 makes two calls.
        /// </summary>
        public long UserSuccessful1CPs {
            get { return userSuccessful1CPs; }
            set
            {
                if (userSuccessful1CPs != value)
                {
                    userSuccessful1CPs = value;
                    NotifyAndSave(s => s.UserSuccessful1CPs);
                }
            }
        }

        /// <summary>
        /// Stored next to UserSuccessful1CPs but not linked to it here. Raising the count never
        /// sets this flag by itself.
        /// </summary>
        public bool HasSuccessful1CPKeyMomentBeenTriggered {
            get { return hasSuccessful1CPKeyMomentBeenTriggered; }
            set
            {
                if (hasSuccessful1CPKeyMomentBeenTriggered != value)
                {
                    hasSuccessful1CPKeyMomentBeenTriggered = value;
                    NotifyAndSave(s => s.HasSuccessful1CPKeyMomentBeenTriggered);
                }
            }
        }

        /// <summary>
        /// Resetting this counter to 0 when it is already 0 is stopped by the guard, so no
        /// NotifyAndSave call follows.
        /// </summary>
        public long CountOfConsecutiveUserFailed1CPs {
            get { return countOfConsecutiveUserFailed1CPs; }
            set
            {
                if (countOfConsecutiveUserFailed1CPs != value)
                {
                    countOfConsecutiveUserFailed1CPs = value;
                    NotifyAndSave(s => s.CountOfConsecutiveUserFailed1CPs);
                }
            }
        }

        /// <summary>
        /// Kept separate from the consecutive-failure counter; each of the two makes its own
        /// NotifyAndSave call when it changes.
        /// </summary>
        public bool HasFailed1CPKeyMomentBeenTriggered {
            get { return hasFailed1CPKeyMomentBeenTriggered; }
            set
            {
                if (hasFailed1CPKeyMomentBeenTriggered != value)
                {
                    hasFailed1CPKeyMomentBeenTriggered = value;
                    NotifyAndSave(s => s.HasFailed1CPKeyMomentBeenTriggered);
                }
            }
        }

        /// <summary>
        /// As with the other counters, the setter checks only for inequality, so lowering the count
        /// is stored just like raising it.
        /// </summary>
        public long CountOfUserGenerateNativeApps {
            get { return countOfUserGenerateNativeApps; }
            set
            {
                if (countOfUserGenerateNativeApps != value)
                {
                    countOfUserGenerateNativeApps = value;
                    NotifyAndSave(s => s.CountOfUserGenerateNativeApps);
                }
            }
        }

        public bool HasGenerateNativeAppKeyMomentBeenTriggered {
            get { return hasGenerateNativeAppKeyMomentBeenTriggered; }
            set
            {
                if (hasGenerateNativeAppKeyMomentBeenTriggered != value)
                {
                    hasGenerateNativeAppKeyMomentBeenTriggered = value;
                    NotifyAndSave(s => s.HasGenerateNativeAppKeyMomentBeenTriggered);
                }
            }
        }

        /// <summary>
        /// This counter and its key moment flag below are set independently. Updating one never
        /// changes the other.
        /// </summary>
        public long CountOfUserCreateEntityAttributes {
            get { return countOfUserCreateEntityAttributes; }
            set
            {
                if (countOfUserCreateEntityAttributes != value)
                {
                    countOfUserCreateEntityAttributes = value;
                    NotifyAndSave(s => s.CountOfUserCreateEntityAttributes);
                }
            }
        }

        public bool HasCreateEntityAttributeKeyMomentBeenTriggered {
            get { return hasCreateEntityAttributeKeyMomentBeenTriggered; }
            set
            {
                if (hasCreateEntityAttributeKeyMomentBeenTriggered != value)
                {
                    hasCreateEntityAttributeKeyMomentBeenTriggered = value;
                    NotifyAndSave(s => s.HasCreateEntityAttributeKeyMomentBeenTriggered);
                }
            }
        }

        public bool HasSeenSampleAppWalkthrough {
            get { return hasSeenSampleAppWalkthrough; }
            set
            {
                if (hasSeenSampleAppWalkthrough != value)
                {
                    hasSeenSampleAppWalkthrough = value;
                    NotifyAndSave(s => s.HasSeenSampleAppWalkthrough);
                }
            }
        }

        /// <summary>
        /// String != compares by value with ordinal, case-sensitive rules, so assigning the same
        /// text again does nothing. A change from null to any text, or from text back to null, is
        /// stored and passed to NotifyAndSave.
        /// </summary>
        public string EulaAcceptedVersion {
            get { return eulaAcceptedVersion; }
            set
            {
                if (eulaAcceptedVersion != value)
                {
                    eulaAcceptedVersion = value;
                    NotifyAndSave(s => s.EulaAcceptedVersion);
                }
            }
        }

        /// <summary>
        /// A plain int with no range check: zero or negative values are stored as given. The
        /// largest value it can hold is int.MaxValue milliseconds, 2,147,483,647 ms, which is about
        /// 24.8 days.
        /// </summary>
        public int ProductSurveyReactivation_Miliseconds {
            get { return productSurveyReactivation_Miliseconds; }
            set
            {
                if (productSurveyReactivation_Miliseconds != value)
                {
                    productSurveyReactivation_Miliseconds = value;
                    NotifyAndSave(s => s.ProductSurveyReactivation_Miliseconds);
                }
            }
        }

        /// <summary>
        /// The comparison is case-sensitive, so a value that differs only in letter case counts as
        /// a change and is stored.
        /// </summary>
        public string ApplicationUseCase {
            get { return applicationUseCase; }
            set
            {
                if (applicationUseCase != value)
                {
                    applicationUseCase = value;
                    NotifyAndSave(s => s.ApplicationUseCase);
                }
            }
        }

        /// <summary>
        /// Follows the same string rules as ApplicationUseCase: compared by value, case-sensitive,
        /// with null counted as a distinct value.
        /// </summary>
        public string TutorialAppType {
            get { return tutorialAppType; }
            set
            {
                if (tutorialAppType != value)
                {
                    tutorialAppType = value;
                    NotifyAndSave(s => s.TutorialAppType);
                }
            }
        }

        /// <summary>
        /// The day count is stored exactly as given, with no bounds check, just like the
        /// millisecond setting above.
        /// </summary>
        public int StandardEditionTrialLastNotificationDaysShown {
            get { return standardEditionTrialLastNotificationDaysShown; }
            set
            {
                if (standardEditionTrialLastNotificationDaysShown != value)
                {
                    standardEditionTrialLastNotificationDaysShown = value;
                    NotifyAndSave(s => s.StandardEditionTrialLastNotificationDaysShown);
                }
            }
        }

        /// <summary>
        /// Set independently of the day count above. A caller that updates both makes two separate
        /// NotifyAndSave calls, one per property that actually changes.
        /// </summary>
        public bool StandardEditionTrialLastIsTrialElegible {
            get { return standardEditionTrialLastIsTrialElegible; }
            set
            {
                if (standardEditionTrialLastIsTrialElegible != value)
                {
                    standardEditionTrialLastIsTrialElegible = value;
                    NotifyAndSave(s => s.StandardEditionTrialLastIsTrialElegible);
                }
            }
        }

        /// <summary>
        /// Because of the equality guard, callers can assign true every time without causing
        /// repeated NotifyAndSave calls; only the first change from false reaches it.
        /// </summary>
        public bool LegacySettingsCopied {
            get { return legacySettingsCopied; }
            set
            {
                if (legacySettingsCopied != value)
                {
                    legacySettingsCopied = value;
                    NotifyAndSave(s => s.LegacySettingsCopied);
                }
            }
        }
    }
}
