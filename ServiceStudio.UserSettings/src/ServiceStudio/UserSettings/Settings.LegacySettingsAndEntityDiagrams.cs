/*
 * Moves old per-user settings into a new Settings object once, reads one saved server login from
 * an XML node, and keeps per-app, per-diagram flags for entity diagrams. The two flag maps are
 * nested dictionaries keyed first by app key and then by diagram key, and each has its own lock.
 * The toggle methods store only true values: switching a true entry off deletes it, and an app
 * entry is dropped once it has no diagrams left. The sync method takes a snapshot of the stored
 * diagram keys under the lock, then calls the toggles for every key outside the given set. Every
 * change to the maps and the window-state events goes through NotifyAndSave.
 */
using ServiceStudio.Common;
using ServiceStudio.Common.ExtendedLoginInfo;
using ServiceStudio.Telemetry;
using ServiceStudio.UserSettings.MruServers;
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.Login;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace ServiceStudio.UserSettings {
    public sealed partial class Settings : BindableObject {

        // PerEntityDiagram
        [ElementName]
        public SerializableDictionary<string, SerializableDictionary<string, bool>> EntityDiagramsDisplayingAttributesPerApp => entityDiagramsDisplayingAttributesPerApp;
        /// <summary>
        /// App key to diagram key map for hiding attributes, the counterpart of the map above; a
        /// diagram counts as hiding only when its entry exists and is true.
        /// </summary>
        [ElementName]
        public SerializableDictionary<string, SerializableDictionary<string, bool>> EntityDiagramsHidingAttributesPerApp => entityDiagramsHidingAttributesPerApp;

        /// <summary>
        /// Runs before the new settings are in use: it parses the legacy text into a LegacySettings
        /// object, appends its server, module and breakpoint lists to the new lists, and then
        /// overwrites the scalar settings one by one.
        /// </summary>
        static void MigrateLegacySettings(Settings newSettings, IEnumerable<string> lines) {
            // A null lines argument returns before LegacySettingsCopied is set, so a later call
            // with real content can still migrate. Once the flag is set, the method does nothing.
            if (newSettings.LegacySettingsCopied || lines == null) return;

            try {
                // Each line gets its newline back, so the parser sees the text line for line.
                // Select is lazy, so this runs only when the loader enumerates it.
                IEnumerable<string> contentLines = lines.Select(l => l + Environment.NewLine);
                // If the loader returns some other type, the cast throws and the catch below
                // swallows it. A null result skips the copying but still marks the migration as
                // done.
                LegacySettings legacySettings = (LegacySettings) LoadFirstSettingsFile(perUserLegacySettingsSerializer, contentLines);
                if (legacySettings != null) {
                    // Add servers
                    if (legacySettings.MruTokenBasedServers != null) {
                        // Each token-based server is reset before it joins the new list, so only
                        // the reset entry is migrated.
                        foreach (ExtendedLoginInfoWithTokens server in legacySettings.MruTokenBasedServers) {
                            server.ResetSecret();
                            newSettings.MruTokenBasedServers.Add(server);
                        }
                    }
                    // The ?.Any() == true test treats a missing list and an empty list the same
                    // way.
                    if (legacySettings.MruPasswordBasedServers?.Any() == true) {
                        foreach (ExtendedLoginInfoWithPassword server in legacySettings.MruPasswordBasedServers) {
                            // A password object may be null here, so the reset call is guarded.
                            if (server.Password != null)
                                server.Password.Reset();

                            newSettings.MruPasswordBasedServers.Add(server);
                        }
                    }

                    // Module entries are added as whole key/value pairs to the new settings'
                    // dictionary.
                    if (legacySettings.ModulesPerEnvironment?.Any() == true) {
                        foreach (DictionaryEntry<string, MRUList<RecentItemInfo>> item in legacySettings.ModulesPerEnvironment)
                            newSettings.ModulesPerEnvironment.Add(item);
                    }

                    if (legacySettings.Breakpoints?.Any() == true) {
                        foreach (Pair<string, bool> breakpoint in legacySettings.Breakpoints)
                            newSettings.Breakpoints.Add(breakpoint);
                    }

                    // From here on, each value replaces whatever newSettings held, even when the
                    // legacy object only has its initial value for that field.
                    newSettings.FirstRun = legacySettings.FirstRun;
                    newSettings.ShowGrid = legacySettings.ShowGrid;
                    newSettings.ServerCommunicationLongTimeoutInSeconds = legacySettings.ServerCommunicationLongTimeoutInSeconds;
                    newSettings.ServerCommunicationShortTimeoutInSeconds = legacySettings.ServerCommunicationShortTimeoutInSeconds;
                    newSettings.UseShortRequestConnectionInDebugger = legacySettings.UseShortRequestConnectionInDebugger;
                    newSettings.LastServer = legacySettings.LastServer;
                    newSettings.LastServerUserName = legacySettings.LastServerUserName;
                    newSettings.TestQueryReturnedRowsLimit = legacySettings.TestQueryReturnedRowsLimit;
                    newSettings.BreakOnAllErrors = legacySettings.BreakOnAllErrors;
                    newSettings.IsAutomaticRefreshPreviewDataEnabled = legacySettings.IsAutomaticRefreshPreviewDataEnabled;
                    newSettings.FindString = legacySettings.FindString;
                    newSettings.FindMatchCase = legacySettings.FindMatchCase;
                    newSettings.FindMatchWholeWord = legacySettings.FindMatchWholeWord;
                    newSettings.FindLocalScope = legacySettings.FindLocalScope;
                    newSettings.ReplaceString = legacySettings.ReplaceString;
                    newSettings.IsFind = legacySettings.IsFind;
                    newSettings.SelectedLocale = legacySettings.SelectedLocale;
                    newSettings.LastOpenESpaceFolder = legacySettings.LastOpenESpaceFolder;
                    newSettings.LastSaveESpaceFolder = legacySettings.LastSaveESpaceFolder;
                    newSettings.LastOpenImageFolder = legacySettings.LastOpenImageFolder;
                    newSettings.LastSaveImageFolder = legacySettings.LastSaveImageFolder;
                    newSettings.LastOpenIconFolder = legacySettings.LastOpenIconFolder;
                    newSettings.LastSaveIconFolder = legacySettings.LastSaveIconFolder;
                    newSettings.LastOpenResourceFolder = legacySettings.LastOpenResourceFolder;
                    newSettings.LastSaveResourceFolder = legacySettings.LastSaveResourceFolder;
                    newSettings.LastOpenTextResourceFolder = legacySettings.LastOpenTextResourceFolder;
                    newSettings.LastSaveTextResourceFolder = legacySettings.LastSaveTextResourceFolder;
                    newSettings.LastImportExcelFolder = legacySettings.LastImportExcelFolder;
                    newSettings.LastExportExcelFolder = legacySettings.LastExportExcelFolder;
                    newSettings.LastOpenScriptFolder = legacySettings.LastOpenScriptFolder;
                    newSettings.LastSaveScriptFolder = legacySettings.LastSaveScriptFolder;
                    newSettings.ShouldShowExternalWebPortalTutorial = legacySettings.ShouldShowExternalWebPortalTutorial;
                    newSettings.DisableAutoConnectToLastServer = legacySettings.DisableAutoConnectToLastServer;
                    newSettings.LastFlowEditorZoomValue = legacySettings.LastFlowEditorZoomValue;
                    newSettings.LastTextEditorZoomValue = legacySettings.LastTextEditorZoomValue;
                    newSettings.LastDiagramEntityFlowEditorZoomValue = legacySettings.LastDiagramEntityFlowEditorZoomValue;
                    newSettings.SelectedTargetForClientSideDebugger = legacySettings.SelectedTargetForClientSideDebugger;
                    newSettings.ShowAggregatesInPopupWindow = legacySettings.ShowAggregatesInPopupWindow;
                    newSettings.AcceptShareSubmitFeedbackData = legacySettings.AcceptShareSubmitFeedbackData;
                    newSettings.ConsentedToSharePersonalData = legacySettings.ConsentedToSharePersonalData;
                    newSettings.LastSubmitFeedbackEmail = legacySettings.LastSubmitFeedbackEmail;
                    newSettings.UserIsSubscribedToCSATRequests = legacySettings.UserIsSubscribedToCSATRequests;
                    newSettings.LastOverallCSATRequest = legacySettings.LastOverallCSATRequest;
                    newSettings.UserActiveDays = legacySettings.UserActiveDays;
                    newSettings.LastActiveDay = legacySettings.LastActiveDay;
                    newSettings.ShowForgeNotifications = legacySettings.ShowForgeNotifications;
                    newSettings.PendingUpdates = legacySettings.PendingUpdates;
                    newSettings.ShowConflictsOnly = legacySettings.ShowConflictsOnly;
                    newSettings.ShowAllApplications = legacySettings.ShowAllApplications;
                    newSettings.HasAlreadyInstalledReadonlyApplication = legacySettings.HasAlreadyInstalledReadonlyApplication;
                    newSettings.ShowAIFlowAssistant = legacySettings.ShowAIFlowAssistant;
                    newSettings.HasUsedSmartGuidance = legacySettings.HasUsedSmartGuidance;
                    newSettings.ThemeColor = legacySettings.ThemeColor;
                    newSettings.HasAlreadySentFeedback = legacySettings.HasAlreadySentFeedback;
                    newSettings.HasAlreadyIntegratedWithExternalDb = legacySettings.HasAlreadyIntegratedWithExternalDb;
                    newSettings.UserSuccessful1CPs = legacySettings.UserSuccessful1CPs;
                    newSettings.HasSeenSampleAppWalkthrough = legacySettings.HasSeenSampleAppWalkthrough;
                    newSettings.EulaAcceptedVersion = legacySettings.EulaAcceptedVersion;
                    newSettings.ApplicationUseCase = legacySettings.ApplicationUseCase;
                    newSettings.TutorialAppType = legacySettings.TutorialAppType;
                }
            }
            catch (Exception) {
            }
            // Set after the try/catch, so a parse or cast failure still counts as a finished
            // migration and is not tried again.
            newSettings.LegacySettingsCopied = true;
        }

        /// <summary>
        /// Builds a password-based login from a server XML node. It returns null when the host-info
        /// child is missing. Every other child is optional, and a missing one leaves that property
        /// at its value in the new object.
        /// </summary>
        static ExtendedLoginInfoWithPassword ReadLoginInfo(XmlNode serverNode) {
            // The host-info child is required, and the host fields below are read from inside it
            // rather than from the server node.
            XmlNode hostInfoNode = serverNode.SelectSingleNode(StringTable.GetString(36070));
            // Callers must handle null, which means the node had no host info.
            if (hostInfoNode == null) return null;

            var loginInfo = new ExtendedLoginInfoWithPassword();

            // Host name, display name, port and environment type are looked up relative to
            // hostInfoNode.
            XmlNode hostNameNode = hostInfoNode.SelectSingleNode(StringTable.GetString(36079));
            if (hostNameNode != null)
                loginInfo.HostInfo.HostName = hostNameNode.InnerText;

            XmlNode displayNameNode = hostInfoNode.SelectSingleNode(StringTable.GetString(35608));
            if (displayNameNode != null)
                loginInfo.HostInfo.DisplayName = displayNameNode.InnerText;

            XmlNode portNumberNode = hostInfoNode.SelectSingleNode(StringTable.GetString(35588));
            if (portNumberNode != null)
                loginInfo.HostInfo.PortNumber = int.TryParse(portNumberNode.InnerText, out var portNumber) ? portNumber : (int?) null;

            XmlNode environmentTypeNode = hostInfoNode.SelectSingleNode(StringTable.GetString(35599));
            if (environmentTypeNode != null)
                loginInfo.HostInfo.HostEnvironmentType = Enum.TryParse(environmentTypeNode.InnerText, true, out HostInfo.EnvironmentType environmentType) ? environmentType : default(HostInfo.EnvironmentType);

            // User name, password, flags, custom name and last login are read from the server node
            // itself, not from the host-info child.
            XmlNode userNameNode = serverNode.SelectSingleNode(StringTable.GetString(35619));
            if (userNameNode != null)
                loginInfo.UserName = userNameNode.InnerText;

            XmlNode passwordNode = serverNode.SelectSingleNode(StringTable.GetString(35628));
            // The node text goes into EncryptedValue unchanged; nothing is decrypted here.
            if (passwordNode != null)
                loginInfo.Password.EncryptedValue = passwordNode.InnerText;

            XmlNode doNotSaveSecretNode = serverNode.SelectSingleNode(StringTable.GetString(35669));
            // bool.TryParse accepts "true" or "false" in any case. Any other text gives false, as
            // does "false" itself.
            if (doNotSaveSecretNode != null)
                loginInfo.DoNotSaveSecret = bool.TryParse(doNotSaveSecretNode.InnerText, out var doNotSaveSecret) && doNotSaveSecret;

            XmlNode passwordIsEncryptedNode = serverNode.SelectSingleNode(StringTable.GetString(35655));
            if (passwordIsEncryptedNode != null)
                loginInfo.PasswordIsEncryptedForWebServiceRequest = bool.TryParse(passwordIsEncryptedNode.InnerText, out var passwordIsEncrypted) && passwordIsEncrypted;

            XmlNode customNameNode = serverNode.SelectSingleNode(StringTable.GetString(35695));
            if (customNameNode != null)
                loginInfo.CustomName = customNameNode.InnerText;

            XmlNode lastLoginNode = serverNode.SelectSingleNode(StringTable.GetString(35738));
            // The date is parsed with the current culture. Text that fails to parse leaves
            // LastLogin as it was.
            if (lastLoginNode != null && DateTime.TryParse(lastLoginNode.InnerText, out var lastLogin))
                loginInfo.LastLogin = lastLogin;

            return loginInfo;
        }

        // PerEntityDiagram
        public bool ShouldDisplayEntityAttributeTypes(string appKey, string diagramKey) {
            // A null app or diagram key reads as "not displaying" without touching the map.
            if (appKey == null || diagramKey == null) return false;

            var settingValue = false;
            // Reads under the same lock as the toggle, so it never sees a half-finished toggle.
            lock (entityAttributeTypesLock) {
                // True only when both keys exist and the stored value is true. Because toggles
                // store only true, the presence of an entry normally means on.
                return
                    entityDiagramsDisplayingAttributesPerApp.TryGetValue(appKey, out var diagramsDisplayingAttributeTypes) &&
                    diagramsDisplayingAttributeTypes.TryGetValue(diagramKey, out settingValue) &&
                    settingValue;
            }
        }

        // PerEntityDiagram
        public void ToggleEntityAttributeTypesVisibilityInEntityDiagram(string appKey, string diagramKey) {
            // Null keys are ignored, and no notification or save happens.
            if (appKey == null || diagramKey == null) return;

            lock (entityAttributeTypesLock) {
                if (entityDiagramsDisplayingAttributesPerApp.TryGetValue(appKey, out var diagramsDisplayingAttributeTypes)) {
                    // An entry that is on is switched off by deleting it, not by storing false.
                    // Example: app "A" holds {"D1": true}. Toggling D1 deletes it, the inner map
                    // becomes empty, and "A" is removed. Toggling D1 again finds no "A" and adds
                    // {"D1": true}.
                    if (diagramsDisplayingAttributeTypes.TryGetValue(diagramKey, out var settingValue) && settingValue) {
                        diagramsDisplayingAttributeTypes.Remove(diagramKey);
                        // Pruning empty app entries keeps the saved settings free of apps with no
                        // flagged diagrams.
                        if (diagramsDisplayingAttributeTypes.IsEmpty())
                            entityDiagramsDisplayingAttributesPerApp.Remove(appKey);
                    }
                    else {
                        // Covers both a missing diagram and an entry stored as false, and switches
                        // either one on.
                        diagramsDisplayingAttributeTypes[diagramKey] = true;
                    }
                }
                else {
                    // The first flagged diagram for an app creates that app's inner map.
                    entityDiagramsDisplayingAttributesPerApp.Add(appKey, new SerializableDictionary<string, bool> {
                        new DictionaryEntry<string, bool>(diagramKey, true)
                    });
                }

                // Called while still holding the lock, so the notification and the save see the
                // map in the state just written.
                NotifyAndSave(s => s.EntityDiagramsDisplayingAttributesPerApp);
            }
        }

        // PerEntityDiagram
        public bool ShouldHideEntityAttributes(string appKey, string diagramKey) {
            // Same lookup as ShouldDisplayEntityAttributeTypes, but on the hiding map and under
            // its own lock, so the two settings never block each other.
            if (appKey == null || diagramKey == null) return false;

            var settingValue = false;
            lock (entityAttributesLock) {
                return
                    entityDiagramsHidingAttributesPerApp.TryGetValue(appKey, out var diagramsHidingAttributes) &&
                    diagramsHidingAttributes.TryGetValue(diagramKey, out settingValue) &&
                    settingValue;
            }
        }

        // PerEntityDiagram
        public void ToggleEntityAttributesVisibilityInEntityDiagram(string appKey, string diagramKey) {
            // Same remove-when-on and add-when-off rules as the attribute-types toggle, applied to
            // the hiding map.
            if (appKey == null || diagramKey == null) return;

            lock (entityAttributesLock) {
                if (entityDiagramsHidingAttributesPerApp.TryGetValue(appKey, out var diagramsHidingAttributes)) {
                    if (diagramsHidingAttributes.TryGetValue(diagramKey, out var settingValue) && settingValue) {
                        diagramsHidingAttributes.Remove(diagramKey);
                        if (diagramsHidingAttributes.IsEmpty())
                            entityDiagramsHidingAttributesPerApp.Remove(appKey);
                    }
                    else {
                        diagramsHidingAttributes[diagramKey] = true;
                    }
                }
                else {
                    entityDiagramsHidingAttributesPerApp.Add(appKey, new SerializableDictionary<string, bool> {
                        new DictionaryEntry<string, bool>(diagramKey, true)
                    });
                }

                // Saves and notifies through the hiding map's property, so listeners of the other
                // map are not triggered.
                NotifyAndSave(s => s.EntityDiagramsHidingAttributesPerApp);
            }
        }

        // PerEntityDiagram
        public void SyncDiagramsShowingAttributesAndAttributeTypes(string appKey, ISet<string> diagramKeys) {
            // Given the set of diagrams that currently exist for an app, clears the stored flags
            // of every diagram outside that set in both maps. Diagrams inside the set keep their
            // state. A null app key or null set does nothing.
            if (appKey == null || diagramKeys == null) return;

            // The two maps are handled one after the other. Each call takes only its own lock.
            ToggleAttributeTypesForDiagrams(appKey, diagramKeys);
            ToggleAttributesForDiagrams(appKey, diagramKeys);
        }

        // PerEntityDiagram
        private void ToggleAttributeTypesForDiagrams(string appKey, ISet<string> diagramKeys) {
            // The keys are copied into a list under the lock, and the toggles run after it is
            // released. The toggle removes entries from this same dictionary, so toggling while
            // enumerating it would break the enumeration.
            List<string> diagramsToStop;
            lock (entityAttributeTypesLock) {
                // An app with no entry has nothing to clear.
                if (!entityDiagramsDisplayingAttributesPerApp.TryGetValue(appKey, out var diagramsDisplayingAttributeTypes))
                    return;

                diagramsToStop = diagramsDisplayingAttributeTypes.Where(kvp => !diagramKeys.Contains(kvp.Key)).Select(kvp => kvp.Key).ToList();
            }
            foreach (var diagram in diagramsToStop) {
                ToggleEntityAttributeTypesVisibilityInEntityDiagram(appKey, diagram);
            }
        }

        // PerEntityDiagram
        private void ToggleAttributesForDiagrams(string appKey, ISet<string> diagramKeys) {
            // Same snapshot-then-toggle pattern as above, for the hiding map.
            List<string> diagramsToStop;
            lock (entityAttributesLock) {
                if (!entityDiagramsHidingAttributesPerApp.TryGetValue(appKey, out var diagramsHidingAttributes))
                    return;

                diagramsToStop = diagramsHidingAttributes.Where(kvp => !diagramKeys.Contains(kvp.Key)).Select(kvp => kvp.Key).ToList();
            }
            foreach (var diagram in diagramsToStop) {
                ToggleEntityAttributesVisibilityInEntityDiagram(appKey, diagram);
            }
        }

        /*
         * Save window state for settings [start]
         */
        void OnAggregatorWindowStateChanged(object _, System.ComponentModel.PropertyChangedEventArgs __) {
            // Both the sender and the event arguments are ignored. Any property change on the
            // window state saves the whole state object again.
            NotifyAndSave(s => s.AggregatorWindowState);
        }

        /// <summary>
        /// Same handling as above for the style sheet editor state.
        /// </summary>
        void OnStyleSheetEditorStateChanged(object _, System.ComponentModel.PropertyChangedEventArgs __) {
            NotifyAndSave(s => s.StyleSheetEditorState);
        }
        /*
         * Save window state for settings [end]
         */

        class ElementNameAttribute : XmlElementAttribute {
            /// <summary>
            /// Holds the name given to the string constructor. In this document the attribute is
            /// only used without arguments.
            /// </summary>
            string elementName;

            public ElementNameAttribute() {
            }

            /// <summary>
            /// Chains to the parameterless constructor, then stores the name in this class's own
            /// property.
            /// </summary>
            public ElementNameAttribute(string elementName) : this() {
                ElementName = elementName;
            }

            /// <summary>
            /// The new modifier hides XmlElementAttribute.ElementName instead of setting it, so
            /// code that reads the attribute as an XmlElementAttribute sees the base property and
            /// not this value.
            /// </summary>
            public new string ElementName {
                get => elementName;
                private set => elementName = value;
            }
        }

        [XmlType("Settings")]
        public partial class LegacySettings {
            MruPasswordBasedServersList mruPasswordBasedServers2;
            MruTokenBasedServersList mruTokenBasedServers2;
            MRUDictionary<string, MRUList<RecentItemInfo>> modulesPerEnvironment2;
            List<Pair<string, bool>> breakpoints2;
            bool firstRun2;
            bool showGrid2;
            int serverCommunicationLongTimeoutInSeconds2;
            int serverCommunicationShortTimeoutInSeconds2;
            bool useShortRequestConnectionInDebugger2;
            string lastServer2;
            string lastServerUserName2;
            int testQueryReturnedRowsLimit2;
            bool breakOnAllErrors2;
            bool isAutomaticRefreshPreviewDataEnabled2;
            string findString2;
            bool findMatchCase2;
            bool findMatchWholeWord2;
            bool findLocalScope2;
            string replaceString2;
            bool isFind2;
            string selectedLocale2;
            string lastOpenESpaceFolder2;
            string lastSaveESpaceFolder2;
            string lastOpenImageFolder2;
            string lastSaveImageFolder2;
            string lastOpenIconFolder2;
            string lastSaveIconFolder2;
            string lastOpenResourceFolder2;
            string lastSaveResourceFolder2;
            string lastOpenTextResourceFolder2;
            string lastSaveTextResourceFolder2;
            string lastImportExcelFolder2;
            string lastExportExcelFolder2;
            string lastOpenScriptFolder2;
            string lastSaveScriptFolder2;
            ShouldShow shouldShowExternalWebPortalTutorial2;
            bool disableAutoConnectToLastServer2;
            double lastFlowEditorZoomValue2;
            double lastTextEditorZoomValue2;
            double lastDiagramEntityFlowEditorZoomValue2;
            string selectedTargetForClientSideDebugger2;
            bool showAggregatesInPopupWindow2;
            bool acceptShareSubmitFeedbackData2;
            bool consentedToSharePersonalData2;
            string lastSubmitFeedbackEmail2;
            bool userIsSubscribedToCSATRequests2;
            DateTime lastOverallCSATRequest2;
            int userActiveDays2;
            DateTime lastActiveDay2;
            bool showForgeNotifications2;
            bool pendingUpdates2;
            bool showConflictsOnly2;
            bool showAllApplications2;
            bool hasAlreadyInstalledReadonlyApplication2;
            bool showAIFlowAssistant2;
            bool hasUsedSmartGuidance2;
            ThemeName themeColor2;
            /// <summary>
            /// Declared like the other fields, but it is neither read nor set anywhere in this
            /// document.
            /// </summary>
            ThemeName secondaryThemeColor;
            bool hasAlreadySentFeedback2;
            bool hasAlreadyIntegratedWithExternalDb2;
            long userSuccessful1CPs2;
            bool hasSeenSampleAppWalkthrough2;
            string eulaAcceptedVersion2;
            string applicationUseCase2;
            string tutorialAppType2;

            /// <summary>
            /// These collection properties are get-only, so the serializer fills the instances
            /// created in the constructor; without those instances there would be nothing to fill.
            /// </summary>
            [ElementName]
            public MruTokenBasedServersList MruTokenBasedServers => mruTokenBasedServers2;
            [ElementName]
            public MruPasswordBasedServersList MruPasswordBasedServers => mruPasswordBasedServers2;
            [ElementName]
            public MRUDictionary<string, MRUList<RecentItemInfo>> ModulesPerEnvironment => modulesPerEnvironment2;
            [ElementName]
            public List<Pair<string, bool>> Breakpoints => breakpoints2;
            /// <summary>
            /// Plain read/write properties over the fields above, for scalar values that migration
            /// copies directly.
            /// </summary>
            public bool FirstRun { get => firstRun2; set => firstRun2 = value; }
            public bool ShowGrid { get => showGrid2; set => showGrid2 = value; }
            public int ServerCommunicationLongTimeoutInSeconds { get => serverCommunicationLongTimeoutInSeconds2; set => serverCommunicationLongTimeoutInSeconds2 = value; }
            public int ServerCommunicationShortTimeoutInSeconds { get => serverCommunicationShortTimeoutInSeconds2; set => serverCommunicationShortTimeoutInSeconds2 = value; }
            public bool UseShortRequestConnectionInDebugger { get => useShortRequestConnectionInDebugger2; set => useShortRequestConnectionInDebugger2 = value; }

            /// <summary>
            /// Creates the four collections so the get-only properties are never null. The server
            /// lists and the module dictionary all take MRUServersMaxLength as their size argument;
            /// breakpoints are a plain list.
            /// </summary>
            public LegacySettings() {
                mruTokenBasedServers2 = new MruTokenBasedServersList(MRUServersMaxLength);
                mruPasswordBasedServers2 = new MruPasswordBasedServersList(MRUServersMaxLength);
                modulesPerEnvironment2 = new MRUDictionary<string, MRUList<RecentItemInfo>>(MRUServersMaxLength);
                breakpoints2 = new List<Pair<string, bool>>();
            }
        }
    }
}
