using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using System;
using System.Collections;
using System.Collections.Generic;

namespace ServiceStudio.UserSettings
{
    public sealed partial class Settings: BindableObject
    {
        public partial class LegacySettings
        {
            /// <summary>
            /// Setting used internaly by Bridania to store the last server connected to
            /// </summary>
            public string LastServer
            {
                // Every property in this class reads and writes its own backing field directly,
                // with no validation, change notification or default applied here.
                get { return this.lastServer2; }
                set { this.lastServer2 = value; }
            }

            /// <summary>
            /// Setting used internaly by Bridania to control the last user logged in
            /// </summary>
            public string LastServerUserName
            {
                get { return this.lastServerUserName2; }
                set { this.lastServerUserName2 = value; }
            }

            /// <summary>
            /// Setting used internaly by Bridania to control the limit of rows returned when testing a query
            /// </summary>
            public int TestQueryReturnedRowsLimit
            {
                // Any int is stored as given, including zero or negative values, with no range
                // check here.
                get { return this.testQueryReturnedRowsLimit2; }
                set { this.testQueryReturnedRowsLimit2 = value; }
            }

            /// <summary>
            /// Setting used internaly by Bridania to open the debugger at the exception and go to the source of the error
            /// </summary>
            public bool BreakOnAllErrors
            {
                get { return this.breakOnAllErrors2; }
                set { this.breakOnAllErrors2 = value; }
            }

            /// <summary>
            /// Setting used internaly by Bridania to control the automatic refresh of preview data
            /// </summary>
            public bool IsAutomaticRefreshPreviewDataEnabled
            {
                get { return this.isAutomaticRefreshPreviewDataEnabled2; }
                set { this.isAutomaticRefreshPreviewDataEnabled2 = value; }
            }

            /// <summary>
            /// Setting used internaly by Bridania, the last text searched using find
            /// </summary>
            public string FindString
            {
                get { return this.findString2; }
                set { this.findString2 = value; }
            }

            /// <summary>
            /// Setting used internaly by Bridania, last state of matchCase used in find
            /// </summary>
            public bool FindMatchCase
            {
                get { return this.findMatchCase2; }
                set { this.findMatchCase2 = value; }
            }

            /// <summary>
            /// Setting used internaly by Bridania, last state of matchWholeWord used in find
            /// </summary>
            public bool FindMatchWholeWord
            {
                get { return this.findMatchWholeWord2; }
                set { this.findMatchWholeWord2 = value; }
            }

            /// <summary>
            /// Setting used internaly by Bridania, last state of MatchOnlyNodes property used in find
            /// </summary>
            public bool FindLocalScope
            {
                get { return this.findLocalScope2; }
                set { this.findLocalScope2 = value; }
            }

            /// <summary>
            /// Setting used internaly by Bridania, last text replaced using find and replace
            /// </summary>
            public string ReplaceString
            {
                get { return this.replaceString2; }
                set { this.replaceString2 = value; }
            }

            /// <summary>
            /// Setting used internaly by Bridania, last state of find (true) or find and replace (false) used in find window
            /// </summary>
            public bool IsFind
            {
                // True means the window was last in find mode, false means find and replace.
                get { return this.isFind2; }
                set { this.isFind2 = value; }
            }

            /// <summary>
            /// Setting to save the current language used
            /// </summary>
            public string SelectedLocale
            {
                get { return this.selectedLocale2; }
                set { this.selectedLocale2 = value; }
            }

            /// <summary>
            /// Setting to save the last open ESpace folder your used in the last FileAction
            /// </summary>
            public string LastOpenESpaceFolder
            {
                get { return this.lastOpenESpaceFolder2; }
                set { this.lastOpenESpaceFolder2 = value; }
            }

            /// <summary>
            /// Setting to save the last save ESpace folder your used in the last FileAction
            /// </summary>
            public string LastSaveESpaceFolder
            {
                get { return this.lastSaveESpaceFolder2; }
                set { this.lastSaveESpaceFolder2 = value; }
            }

            /// <summary>
            /// Setting to save the last open Image folder your used
            /// </summary>
            public string LastOpenImageFolder
            {
                get { return this.lastOpenImageFolder2; }
                set { this.lastOpenImageFolder2 = value; }
            }

            /// <summary>
            /// Setting to save the last save Image folder your used
            /// </summary>
            public string LastSaveImageFolder
            {
                get { return this.lastSaveImageFolder2; }
                set { this.lastSaveImageFolder2 = value; }
            }

            /// <summary>
            /// Setting to save the last open Icon folder your used
            /// </summary>
            public string LastOpenIconFolder
            {
                get { return this.lastOpenIconFolder2; }
                set { this.lastOpenIconFolder2 = value; }
            }

            /// <summary>
            /// Setting to save the last save Icon folder your used
            /// </summary>
            public string LastSaveIconFolder
            {
                get { return this.lastSaveIconFolder2; }
                set { this.lastSaveIconFolder2 = value; }
            }

            /// <summary>
            /// Setting to save the last open Resource folder your used
            /// </summary>
            public string LastOpenResourceFolder
            {
                get { return this.lastOpenResourceFolder2; }
                set { this.lastOpenResourceFolder2 = value; }
            }

            /// <summary>
            /// Setting to save the last save Resource folder your used
            /// </summary>
            public string LastSaveResourceFolder
            {
                get { return this.lastSaveResourceFolder2; }
                set { this.lastSaveResourceFolder2 = value; }
            }

            /// <summary>
            /// Setting to save the last open TextResource folder your used
            /// </summary>
            public string LastOpenTextResourceFolder
            {
                get { return this.lastOpenTextResourceFolder2; }
                set { this.lastOpenTextResourceFolder2 = value; }
            }

            /// <summary>
            /// Setting to save the last save TextResource folder your used
            /// </summary>
            public string LastSaveTextResourceFolder
            {
                get { return this.lastSaveTextResourceFolder2; }
                set { this.lastSaveTextResourceFolder2 = value; }
            }

            /// <summary>
            /// Setting to save the last excel folder you used to import
            /// </summary>
            public string LastImportExcelFolder
            {
                get { return this.lastImportExcelFolder2; }
                set { this.lastImportExcelFolder2 = value; }
            }

            /// <summary>
            /// Setting to save the last excel folder you used to export
            /// </summary>
            public string LastExportExcelFolder
            {
                get { return this.lastExportExcelFolder2; }
                set { this.lastExportExcelFolder2 = value; }
            }

            /// <summary>
            /// Setting to save the last open script folder your used
            /// </summary>
            public string LastOpenScriptFolder
            {
                get { return this.lastOpenScriptFolder2; }
                set { this.lastOpenScriptFolder2 = value; }
            }

            /// <summary>
            /// Setting to save the last save script folder your used
            /// </summary>
            public string LastSaveScriptFolder
            {
                get { return this.lastSaveScriptFolder2; }
                set { this.lastSaveScriptFolder2 = value; }
            }

            /// <summary>
            /// Setting to manage the showing the external WebPortal tutorial
            /// </summary>
            public ShouldShow ShouldShowExternalWebPortalTutorial
            {
                // The stored value is a ShouldShow, not a bool, so it can hold more than a
                // shown/hidden pair.
                get { return this.shouldShowExternalWebPortalTutorial2; }
                set { this.shouldShowExternalWebPortalTutorial2 = value; }
            }

            /// <summary>
            /// Setting to manage the Auto Connect To Last Server upon starting Service Studio
            /// </summary>
            public bool DisableAutoConnectToLastServer
            {
                // True turns the automatic reconnect off, so the default false keeps auto-connect
                // on.
                get { return disableAutoConnectToLastServer2; }
                set { this.disableAutoConnectToLastServer2 = value; }
            }

            /// <summary>
            /// Setting to store the last zoom value for the logic flows
            /// </summary>
            public double LastFlowEditorZoomValue
            {
                // Each of the three zoom settings is kept separately, so a change to one editor's
                // zoom leaves the others as they were.
                get { return lastFlowEditorZoomValue2; }
                set { this.lastFlowEditorZoomValue2 = value; }
            }

            /// <summary>
            /// Setting to store the last zoom value for the SQL, xslt, uiFlow, Screen and wsdl/soap flow editors
            /// </summary>
            public double LastTextEditorZoomValue
            {
                get { return lastTextEditorZoomValue2; }
                set { this.lastTextEditorZoomValue2 = value; }
            }

            /// <summary>
            /// Setting to store the last zoom value for the entities diagram entity flow editor zoom
            /// </summary>
            public double LastDiagramEntityFlowEditorZoomValue
            {
                get { return lastDiagramEntityFlowEditorZoomValue2; }
                set { this.lastDiagramEntityFlowEditorZoomValue2 = value; }
            }

            /// <summary>
            /// Setting to save the last Environment selected at Target, for client side logic debugger
            /// </summary>
            public string SelectedTargetForClientSideDebugger
            {
                get { return this.selectedTargetForClientSideDebugger2; }
                set { this.selectedTargetForClientSideDebugger2 = value; }
            }

            /// <summary>
            /// Setting for Show query results as pop-up window, if true will show the results as pop-up window
            /// </summary>
            public bool ShowAggregatesInPopupWindow
            {
                get { return this.showAggregatesInPopupWindow2; }
                set { this.showAggregatesInPopupWindow2 = value; }
            }

            /// <summary>
            /// Setting to handle if the user gave consent previously to share information anonymously in feedback page
            /// </summary>
            public bool AcceptShareSubmitFeedbackData
            {
                // Consent to share anonymous data and consent to share personal data live in
                // separate flags, so one can be set without the other.
                get { return this.acceptShareSubmitFeedbackData2; }
                set { this.acceptShareSubmitFeedbackData2 = value; }
            }

            /// <summary>
            /// Setting to check if user has already consented to share personal data in feedback page
            /// </summary>
            public bool ConsentedToSharePersonalData
            {
                get { return this.consentedToSharePersonalData2; }
                set { this.consentedToSharePersonalData2 = value; }
            }

            /// <summary>
            /// Setting to save last submitted feedback email of the user
            /// </summary>
            public string LastSubmitFeedbackEmail
            {
                get { return this.lastSubmitFeedbackEmail2; }
                set { this.lastSubmitFeedbackEmail2 = value; }
            }

            /// <summary>
            /// Setting to check if the user has consented to receive CSAT (Customer Satisfaction) requests via email
            /// </summary>
            public bool UserIsSubscribedToCSATRequests
            {
                get { return userIsSubscribedToCSATRequests2; }
                set { userIsSubscribedToCSATRequests2 = value; }
            }

            /// <summary>
            /// Indicates when was the last time the user  was requested for a Overal CSAT survey
            /// </summary>
            public DateTime LastOverallCSATRequest
            {
                // Holds the time of the last overall survey request; an unset value is DateTime's
                // default, not null.
                get { return lastOverallCSATRequest2; }
                set { lastOverallCSATRequest2 = value; }
            }

            /// <summary>
            /// Number of days the user has had Service Studio actively running
            /// </summary>
            public int UserActiveDays
            {
                // The day count and the last active day are stored independently; nothing here
                // keeps them in step.
                get { return this.userActiveDays2; }
                set { this.userActiveDays2 = value; }
            }

            /// <summary>
            /// Last day when the user had Service Studio running actively (not on background)
            /// </summary>
            public DateTime LastActiveDay
            {
                get { return this.lastActiveDay2; }
                set { this.lastActiveDay2 = value; }
            }

            /// <summary>
            /// Setting used internaly by Bridania to control the visibility of Forge notifications
            /// </summary>
            public bool ShowForgeNotifications
            {
                get { return this.showForgeNotifications2; }
                set { this.showForgeNotifications2 = value; }
            }

            /// <summary>
            /// Indicates if the user has pending updates of Forge Components
            /// </summary>
            public bool PendingUpdates
            {
                get { return this.pendingUpdates2; }
                set { this.pendingUpdates2 = value; }
            }

            /// <summary>
            /// Setting to check if Show Conflits Only flag is set
            /// </summary>
            public bool ShowConflictsOnly
            {
                get { return this.showConflictsOnly2; }
                set { this.showConflictsOnly2 = value; }
            }

            /// <summary>
            /// Setting to check if Show All Applications flag is set
            /// </summary>
            public bool ShowAllApplications
            {
                get { return this.showAllApplications2; }
                set { this.showAllApplications2 = value; }
            }

            /// <summary>
            /// True if the user in the past installed an application that has read-only entities, otherwise false
            /// </summary>
            public bool HasAlreadyInstalledReadonlyApplication
            {
                get { return hasAlreadyInstalledReadonlyApplication2; }
                set { hasAlreadyInstalledReadonlyApplication2 = value; }
            }

            /// <summary>
            /// Setting used interally by Bridania to control if ai flow assistant is shown in start page
            /// </summary>
            public bool ShowAIFlowAssistant
            {
                get { return this.showAIFlowAssistant2; }
                set { this.showAIFlowAssistant2 = value; }
            }

            /// <summary>
            /// True if the user has already used the smart guidance at leat one time, meaning that was already clicked in the yes or
            /// no for a condition existance description suggested. Otherwise false
            /// </summary>
            public bool HasUsedSmartGuidance
            {
                get { return hasUsedSmartGuidance2; }
                set { hasUsedSmartGuidance2 = value; }
            }

            /// <summary>
            /// Setting used internaly by Bridania to control the style of the colour scheme
            /// </summary>
            public ThemeName ThemeColor
            {
                get { return this.themeColor2; }
                set { this.themeColor2 = value; }
            }

            /// <summary>
            /// Setting used internaly by Bridania to control the style of the temporary colour scheme (when no mouse <-> keyboard interaction)
            /// </summary>
            public ThemeName TemporaryThemeColor
            {
                // The public name says Temporary while the backing field says secondary; both
                // refer to the same stored value.
                get { return this.secondaryThemeColor; }
                set { this.secondaryThemeColor = value; }
            }

            /// <summary>
            /// True if the user has already acknowledged and sent feedback to any page of SS, otherwise false
            /// </summary>
            public bool HasAlreadySentFeedback
            {
                get => hasAlreadySentFeedback2;
                set => hasAlreadySentFeedback2 = value;
            }

            /// <summary>
            /// True if the user has already integrated with external database at least once
            /// </summary>
            public bool HasAlreadyIntegratedWithExternalDb
            {
                get => hasAlreadyIntegratedWithExternalDb2;
                set => hasAlreadyIntegratedWithExternalDb2 = value;
            }

            /// <summary>
            /// Number of successful one click publish aggregated from NewrelicBehaviour
            /// </summary>
            public long UserSuccessful1CPs
            {
                // Stored as a long, so the running count will not overflow an int range.
                get => userSuccessful1CPs2;
                set => userSuccessful1CPs2 = value;
            }

            /// <summary>
            /// True if the user has already seen a sample app walkthrough, otherwise false
            /// </summary>
            public bool HasSeenSampleAppWalkthrough
            {
                get => hasSeenSampleAppWalkthrough2;
                set => hasSeenSampleAppWalkthrough2 = value;
            }

            /// <summary>
            /// Setting with the latest accepted version of EULA
            /// </summary>
            public string EulaAcceptedVersion
            {
                // Holds the accepted EULA version as free text; comparing it with a current
                // version happens elsewhere.
                get => eulaAcceptedVersion2;
                set => eulaAcceptedVersion2 = value;
            }
            /// <summary>
            /// Setting for the use case of the last Application user had kickstarted with Web or Mobile offline, Mobile on-line
            /// </summary>
            public string ApplicationUseCase
            {
                get => applicationUseCase2;
                set => applicationUseCase2 = value;
            }

            /// <summary>
            /// Has no summary; stores the raw string as given, with no check that it names a known
            /// app type.
            /// </summary>
            public string TutorialAppType
            {
                get => tutorialAppType2; 
                set => tutorialAppType2 = value;
            }
        }

        /// <summary>
        /// Records, per environment hostname, the set of module keys already synced; a module
        /// absent from the set, or a hostname with no entry, counts as pending.
        /// </summary>
        public class PTAModulesInfo : IEnumerable<DictionaryEntry<string, HashSet<string>>>
        {
            /// <summary>
            /// Keyed by hostname; each value is the set of synced module keys for that environment.
            /// A HashSet makes repeated marks of the same key harmless.
            /// </summary>
            SerializableDictionary<string, HashSet<string>> syncedPTAModulesPerEnvironment = null;

            public IEnumerator<DictionaryEntry<string, HashSet<string>>> GetEnumerator()
            {
                // Yields the stored entries in place, so changes made to a yielded set change the
                // stored data.
                return syncedPTAModulesPerEnvironment.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            /// <summary>
            /// Starts empty so the Mark and IsSynced methods never see a null dictionary.
            /// </summary>
            public PTAModulesInfo()
            {
                syncedPTAModulesPerEnvironment = new SerializableDictionary<string, HashSet<string>>();
            }

            /// <summary>
            /// Takes object so a serializer can add restored entries one at a time. The entry is
            /// cast with "as", so an object of any other type reaches the dictionary as null.
            /// </summary>
            public void Add(object obj)
            {
                syncedPTAModulesPerEnvironment.Add(obj as DictionaryEntry<string, HashSet<string>>);
            }


            /// <summary>
            /// Creates the hostname's set on first use, so the first mark for an environment needs
            /// no prior setup. Marking a key that is already synced leaves the set unchanged.
            /// </summary>
            public void MarkPTAModuleAsSynced(string hostname, string moduleKey)
            {
                // The "??" assigns a new set only when the hostname has no entry or maps to null,
                // so an existing set is reused and keeps its earlier keys.
                var moduleSyncedDict = syncedPTAModulesPerEnvironment.GetValueOrDefault(hostname) ??
                                       (syncedPTAModulesPerEnvironment[hostname] = new HashSet<string>());
                moduleSyncedDict.Add(moduleKey);
            }

            /// <summary>
            /// Does nothing for an unknown hostname or an unsynced key. The emptied set stays in
            /// the dictionary, so the hostname keeps its entry.
            /// </summary>
            public void MarkPTAModuleAsPending(string hostname, string moduleKey)
            {
                var moduleSyncedDict = syncedPTAModulesPerEnvironment.GetValueOrDefault(hostname);
                // The "?." skips the removal when the hostname was never marked.
                moduleSyncedDict?.Remove(moduleKey);
            }

            /// <summary>
            /// Reports false, rather than failing, for a hostname that was never marked, so every
            /// module of an unseen environment reads as pending.
            /// </summary>
            public bool IsSynced(string hostname, string moduleKey)
            {
                var moduleSyncedDict = syncedPTAModulesPerEnvironment.GetValueOrDefault(hostname);
                // With no set for the hostname, "?." gives null and "?? false" turns it into not
                // synced.
                return moduleSyncedDict?.Contains(moduleKey) ?? false;
            }
        }
    }
}
