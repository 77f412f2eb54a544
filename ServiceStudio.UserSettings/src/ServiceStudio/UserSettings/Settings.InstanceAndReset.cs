/*
 * Builds and resets the state of the Settings singleton. The private constructor hooks change
 * handlers onto two window-state objects and then calls ResetToDefaults. ResetToDefaults gives
 * each scalar setting its default, copies default geometry into those same window-state objects,
 * and finishes with InitializeCollections, which calls RaiseSettingsLoaded last. The Loaded event
 * and the static Overrides event store their handlers in SaveAction and SettingsSavedHandler
 * through lock-free compare-exchange loops. RemoveSensitiveInfo blanks proxy, server and feedback
 * identity values and empties the MRU lists and plugin settings.
 */
using BridaNia.Communication.Identity;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.UserSettings.MruServers;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Serialization;

namespace ServiceStudio.UserSettings
{
  /// <summary>
  /// Service Studio settings.
  /// </summary>
  public sealed partial class Settings : BindableObject
  {
    /// <summary>
    /// Per-instance defaults that ResetToDefaults copies into aggregatorWindowState through SetTo;
    /// this object itself is never handed out.
    /// </summary>
    private readonly WindowState AggregatorWindowStateDefaultValue = new WindowState(50, 50, 1366, 768, false);
    /// <summary>
    /// Created once and kept for the object's lifetime, because the constructor subscribes to its
    /// PropertyChanged. Resets copy values into it rather than replacing it, so the subscription
    /// stays attached.
    /// </summary>
    private WindowState aggregatorWindowState = new WindowState();

    /// <summary>
    /// Defaults for styleSheetEditorState, applied through SetTo for the same reason as the
    /// aggregator pair above.
    /// </summary>
    private readonly WindowState StyleSheetEditorStateDefaultValue = new WindowState(200, 200, 923, 611, false);
    private WindowState styleSheetEditorState = new WindowState();

    /// <summary>
    /// The lock objects below are readonly, so the object each one names keeps the same identity
    /// for the instance's lifetime.
    /// </summary>
    private readonly object settingsLock = new object();

    private readonly object saveCoordinatorLock = new object();

    private bool isHelpBoxEnabled = true;

    private readonly object entityAttributeTypesLock = new object();

    private readonly object entityAttributesLock = new object();

    /// <summary>
    /// Backing delegate for the Loaded event. It is read and written only through
    /// Interlocked.CompareExchange in the event accessors.
    /// </summary>
    private Action SaveAction;

    /// <summary>
    /// Static backing delegate for the Overrides event, so one handler list is shared by every
    /// Settings instance.
    /// </summary>
    private static Action<Settings> SettingsSavedHandler;

    #region Construction and Instance
    /// <summary>
    /// Initializes a new instance of the <see cref="Settings"/> class.
    /// </summary>
    private Settings()
    {
      // These subscriptions are made once, to these exact objects, before ResetToDefaults runs;
      // the reset relies on mutating them in place.
      aggregatorWindowState.PropertyChanged += OnAggregatorWindowStateChanged;
      styleSheetEditorState.PropertyChanged += OnStyleSheetEditorStateChanged;
      // Runs the full reset during construction, so a new instance already has its default values
      // and non-null collections before any caller gets it.
      ResetToDefaults();
    }

    /// <summary>
    /// Gets the singleton instance of the Settings.
    /// </summary>
    public static Settings Instance { get; private set; }
    #endregion

    /// <summary>
    /// XmlIgnore keeps XmlSerializer from writing or reading this property, so it never takes part
    /// in the serialized settings.
    /// </summary>
    [XmlIgnore]
    public GlobalSettings Global { get; set; }

    #region Loading - Saving - Defaults
    /// <summary>
    /// Event that triggers when this object is loaded
    /// </summary>
    public event Action Loaded
    {
      // Lock-free add: read SaveAction, combine the new handler into that snapshot, then swap it
      // in only if SaveAction still holds the snapshot. For example, if threads adding A and B
      // both read null and A's swap lands first, B's CompareExchange returns A instead of null, so
      // B loops and combines onto A. This way neither handler is lost.
      add
      {
        Action current = SaveAction;
        Action original;
        do
        {
          original = current;
          Action combined = (Action)Delegate.Combine(original, value);
          // CompareExchange returns the value it found. The loop ends only when that equals the
          // snapshot, meaning this thread's delegate was stored.
          current = Interlocked.CompareExchange(ref SaveAction, combined, original);
        } while (current != original);
      }
      // Same compare-and-retry loop as add, but removing. Delegate.Remove returns the snapshot
      // unchanged when the handler is absent, and null when it was the only one.
      remove
      {
        Action current = SaveAction;
        Action original;
        do
        {
          original = current;
          // Removing the last registered handler leaves SaveAction null, just as it was before any
          // handler was added.
          Action reduced = (Action)Delegate.Remove(original, value);
          current = Interlocked.CompareExchange(ref SaveAction, reduced, original);
        } while (current != original);
      }
    }

    /// <summary>
    /// The order matters: scalar properties first, then window geometry copied into the existing
    /// window-state objects, and InitializeCollections last. That way the RaiseSettingsLoaded call
    /// at the end of InitializeCollections happens after everything else is reset.
    /// </summary>
    private void ResetToDefaults()
    {
      FirstRun = FirstRunDefaultValue;
      WhatsNewSeenState = WhatsNewSeenStateDefaultValue;
      HideWhatsNewOnStartup = HideWhatsNewOnStartupDefaultValue;
      FirstRunVersion = FirstRunVersionDefaultValue;
      DialogWindowStates = DialogWindowStatesDefaultValue;
      DiffReportLeftTreeWidth = DiffReportLeftTreeWidthDefaultValue;
      DiffReportRightTreeWidth = DiffReportRightTreeWidthDefaultValue;
      DiffReportTreeHeight = DiffReportTreeHeightDefaultValue;
      DiffReportPropertiesHeight = DiffReportPropertiesHeightDefaultValue;
      ShowGrid = ShowGridDefaultValue;
      AdvancedQueryEditorLeftAreaWidth = AdvancedQueryEditorLeftAreaWidthDefaultValue;
      AdvancedQueryEditorRightAreaWidth = AdvancedQueryEditorRightAreaWidthDefaultValue;
      AdvancedQueryEditorTopAreaHeight = AdvancedQueryEditorTopAreaHeightDefaultValue;
      AdvancedQueryEditorBottomAreaHeight = AdvancedQueryEditorBottomAreaHeightDefaultValue;
      JSEditorLeftAreaWidth = JSEditorLeftAreaWidthDefaultValue;
      JSEditorRightAreaWidth = JSEditorRightAreaWidthDefaultValue;
      JSEditorTopAreaHeight = JSEditorTopAreaHeightDefaultValue;
      JSEditorBottomAreaHeight = JSEditorBottomAreaHeightDefaultValue;
      ExpressionEditorTopAreaHeight = ExpressionEditorTopAreaHeightDefaultValue;
      ExpressionEditorBottomAreaHeight = ExpressionEditorBottomAreaHeightDefaultValue;
      PropertiesLabelAreaWidth = PropertiesLabelAreaWidthDefaultValue;
      PropertiesValueAreaWidth = PropertiesValueAreaWidthDefaultValue;
      ServerCommunicationLongTimeoutInSeconds = ServerCommunicationLongTimeoutInSecondsDefaultValue;
      ServerCommunicationShortTimeoutInSeconds = ServerCommunicationShortTimeoutInSecondsDefaultValue;
      McpOmlToolReadTimeoutInSeconds = McpOmlToolReadTimeoutInSecondsDefaultValue;
      McpOmlToolWriteTimeoutInSeconds = McpOmlToolWriteTimeoutInSecondsDefaultValue;
      McpServerPort = McpServerPortDefaultValue;
      McpAutoStartEnabled = McpAutoStartEnabledDefaultValue;
      McpAutoMergeAndPublishAllowed = McpAutoMergeAndPublishAllowedDefaultValue;
      SystemDiagnosticsSwitches = SystemDiagnosticsSwitchesDefaultValue;
      SystemDiagnosticsListenerFile = SystemDiagnosticsListenerFileDefaultValue;
      UseProxyAuthentication = UseProxyAuthenticationDefaultValue;
      ProxyUserName = ProxyUserNameDefaultValue;
      ProxyPassword = ProxyPasswordDefaultValue;
      LastServer = LastServerDefaultValue;
      LastServerUserName = LastServerUserNameDefaultValue;
      TestQueryReturnedRowsLimit = TestQueryReturnedRowsLimitDefaultValue;
      BreakOnAllErrors = BreakOnAllErrorsDefaultValue;
      IsAutomaticRefreshPreviewDataEnabled = IsAutomaticRefreshPreviewDataEnabledDefaultValue;
      FindString = FindStringDefaultValue;
      FindMatchCase = FindMatchCaseDefaultValue;
      FindMatchWholeWord = FindMatchWholeWordDefaultValue;
      FindLocalScope = FindLocalScopeDefaultValue;
      ReplaceString = ReplaceStringDefaultValue;
      IsFind = IsFindDefaultValue;
      LastNewVersionCheckDate = LastNewVersionCheckDateDefaultValue;
      VersionToSkipDownloadString = VersionToSkipDownloadStringDefaultValue;
      SelectedLocale = SelectedLocaleDefaultValue;
      SelectedBehavior = SelectedBehaviorDefaultValue;
      LastOpenESpaceFolder = LastOpenESpaceFolderDefaultValue;
      LastSaveESpaceFolder = LastSaveESpaceFolderDefaultValue;
      LastOpenImageFolder = LastOpenImageFolderDefaultValue;
      LastSaveImageFolder = LastSaveImageFolderDefaultValue;
      LastOpenIconFolder = LastOpenIconFolderDefaultValue;
      LastSaveIconFolder = LastSaveIconFolderDefaultValue;
      LastOpenResourceFolder = LastOpenResourceFolderDefaultValue;
      BridaNiaUrl = BridaNiaUrlDefaultValue;
      LastSaveResourceFolder = LastSaveResourceFolderDefaultValue;
      LastOpenTextResourceFolder = LastOpenTextResourceFolderDefaultValue;
      LastSaveTextResourceFolder = LastSaveTextResourceFolderDefaultValue;
      LastImportExcelFolder = LastImportExcelFolderDefaultValue;
      LastExportExcelFolder = LastExportExcelFolderDefaultValue;
      LastOpenScriptFolder = LastOpenScriptFolderDefaultValue;
      LastSaveScriptFolder = LastSaveScriptFolderDefaultValue;
      LastImportOrganizationsFolder = LastImportOrganizationsFolderDefaultValue;
      LastExportOrganizationsFolder = LastExportOrganizationsFolderDefaultValue;
      InstalledAppFromBridaNiaTab = InstalledAppFromBridaNiaTabDefaultValue;
      PerformanceLogFile = PerformanceLogFileDefaultValue;
      BreakdownConnections = BreakdownConnectionsDefaultValue;
      DisableFeedback = DisableFeedbackDefaultValue;
      LastTableMoveOperation = LastTableMoveOperationDefaultValue;
      LastTableInsertOperation = LastTableInsertOperationDefaultValue;
      LastTableDeleteOperation = LastTableDeleteOperationDefaultValue;
      ShouldShowExternalWebPortalTutorial = ShouldShowExternalWebPortalTutorialDefaultValue;
      DisableAutoConnectToLastServer = DisableAutoConnectToLastServerDefaultValue;
      LastFlowEditorZoomValue = LastFlowEditorZoomValueDefaultValue;
      LastTextEditorZoomValue = LastTextEditorZoomValueDefaultValue;
      LastDiagramEntityFlowEditorZoomValue = LastDiagramEntityFlowEditorZoomValueDefaultValue;
      ShowOnlyCommitsOfCurrentESpace = ShowOnlyCommitsOfCurrentESpaceDefaultValue;
      ActivityPaneRefreshIntervalInMinutes = ActivityPaneRefreshIntervalInMinutesDefaultValue;
      DeveloperOperationsActivityThresholdInMinutes = DeveloperOperationsActivityThresholdInMinutesDefaultValue;
      DeveloperOperationsPingIntervalInMinues = DeveloperOperationsPingIntervalInMinuesDefaultValue;
      DeveloperOperationsFirstPingDelayInMinues = DeveloperOperationsFirstPingDelayInMinuesDefaultValue;
      AutoSaveEnabled = AutoSaveEnabledDefaultValue;
      AutoSaveInterval = AutoSaveIntervalDefaultValue;
      UseShortRequestConnectionInDebugger = UseShortRequestConnectionInDebuggerDefaultValue;
      SelectedTargetForClientSideDebugger = SelectedTargetForClientSideDebuggerDefaultValue;
      PropertiesHeightWhenOpen = PropertiesHeightWhenOpenDefaultValue;
      EspaceTreeHeight = EspaceTreeHeightDefaultValue;
      DebuggerPaneLeftAreaWidth = DebuggerPaneLeftAreaWidthDefaultValue;
      DebuggerPaneRightAreaWidth = DebuggerPaneRightAreaWidthDefaultValue;
      ToolbarExpanded = ToolbarExpandedDefaultValue;
      RightAreaWidth = RightAreaWidthDefaultValue;
      WorkspaceMultipleEditorPaneWidth = WorkspaceMultipleEditorPaneWidthDefaultValue;
      WorkspaceMultipleEditorPaneHeight = WorkspaceMultipleEditorPaneHeightDefaultValue;
      BottomPaneHeightWhenOpen = BottomPaneHeightWhenOpenDefaultValue;
      AddRemoveReferencesTopAreaHeight = AddRemoveReferencesTopAreaHeightDefaultValue;
      AddRemoveReferencesBottomAreaHeight = AddRemoveReferencesBottomAreaHeightDefaultValue;
      AddRemoveReferencesLeftAreaWidth = AddRemoveReferencesLeftAreaWidthDefaultValue;
      AddRemoveReferencesRightAreaWidth = AddRemoveReferencesRightAreaWidthDefaultValue;
      OpenInBrowser = OpenInBrowserDefaultValue;
      ShowAggregatesInPopupWindow = ShowAggregatesInPopupWindowDefaultValue;
      DataSetEditorHeight = DataSetEditorHeightDefaultValue;
      DataSetEditorWidth = DataSetEditorWidthDefaultValue;
      AcceptShareSubmitFeedbackData = AcceptShareSubmitFeedbackDataDefaultValue;
      ConsentedToSharePersonalData = ConsentedToSharePersonalDataDefaultValue;
      LastSubmitFeedbackEmail = LastSubmitFeedbackEmailDefaultValue;
      UserIsSubscribedToCSATRequests = UserIsSubscribedToCSATRequestsDefaultValue;
      LastOverallCSATRequest = LastOverallCSATRequestDefaultValue;
      UserActiveDays = UserActiveDaysDefaultValue;
      LastActiveDay = LastActiveDayDefaultValue;
      ShowForgeNotifications = ShowForgeNotificationsDefaultValue;
      PendingUpdates = PendingUpdatesDefaultValue;
      ShowAjaxRefreshBanner = ShowAjaxRefreshBannerDefaultValue;
      ShowAllApplications = ShowAllApplicationsDefaultValue;
      HasAlreadyInstalledReadonlyApplication = HasAlreadyInstalledReadonlyApplicationDefaultValue;
      ShowAIFlowAssistant = ShowAIFlowAssistantDefaultValue;
      ShowDataManipulationAssistant = ShowDataManipulationAssistantDefaultValue;
      DataSetSmartAssistantStartsCollapsed = DataSetSmartAssistantStartsCollapsedDefaultValue;
      HasUsedSmartGuidance = HasUsedSmartGuidanceDefaultValue;
      ThemeColor = ThemeColorDefaultValue;
      IsNotificationSoundEnabled = IsNotificationSoundEnabledDefaultValue;
      IsToastNotificationEnabled = IsToastNotificationEnabledDefaultValue;
      ShowBuildForTheFutureHackathon2026Announcement = ShowBuildForTheFutureHackathon2026AnnouncementDefaultValue;
      HasAlreadySentFeedback = HasAlreadySentFeedbackDefaultValue;
      HasAlreadyIntegratedWithExternalDb = HasAlreadyIntegratedWithExternalDbDefaultValue;
      IsFreeEdition = IsFreeEditionDefaultValue;
      UserSuccessful1CPs = UserSuccessful1CPsDefaultValue;
      HasSuccessful1CPKeyMomentBeenTriggered = HasSuccessful1CPKeyMomentBeenTriggeredDefaultValue;
      CountOfConsecutiveUserFailed1CPs = CountOfConsecutiveUserFailed1CPsDefaultValue;
      HasFailed1CPKeyMomentBeenTriggered = HasFailed1CPKeyMomentBeenTriggeredDefaultValue;
      CountOfUserGenerateNativeApps = CountOfUserGenerateNativeAppsDefaultValue;
      HasGenerateNativeAppKeyMomentBeenTriggered = HasGenerateNativeAppKeyMomentBeenTriggeredDefaultValue;
      CountOfUserCreateEntityAttributes = CountOfUserCreateEntityAttributesDefaultValue;
      HasCreateEntityAttributeKeyMomentBeenTriggered = HasCreateEntityAttributeKeyMomentBeenTriggeredDefaultValue;
      HasSeenSampleAppWalkthrough = HasSeenSampleAppWalkthroughDefaultValue;
      EulaAcceptedVersion = EulaAcceptedVersionDefaultValue;
      ProductSurveyReactivation_Miliseconds = ProductSurveyReactivation_MilisecondsDefaultValue;
      ApplicationUseCase = ApplicationUseCaseDefaultValue;
      TutorialAppType = TutorialAppTypeDefaultValue;
      StandardEditionTrialLastNotificationDaysShown = StandardEditionTrialLastNotificationDaysShownDefaultValue;
      StandardEditionTrialLastIsTrialElegible = StandardEditionTrialLastIsTrialElegibleDefaultValue;
      LegacySettingsCopied = LegacySettingsCopiedDefaultValue;
      DownloadSmallerDialogHeight = DownloadSmallerDialogHeightDefaultValue;
      DownloadDialogHeight = DownloadDialogHeightDefaultValue;
      DownloadDialogWidth = DownloadDialogWidthDefaultValue;
      HasSeenBookAMeetingAfter1CP = HasSeenBookAMeetingAfter1CPDefaultValue;
      HasSeenBookAMeetingAfterFailed1CP = HasSeenBookAMeetingAfterFailed1CPDefaultValue;
      ShowHiddenProperties = ShowHiddenPropertiesDefaultValue;
      ShowHiddenElementsInTree = ShowHiddenElementsInTreeDefaultValue;
      ToggleHideMissingDependency = ToggleHideMissingDependencyDefaultValue;
      ToggleHideModifiedReference = ToggleHideModifiedReferenceDefaultValue;
      ToggleHideMissingReference = ToggleHideMissingReferenceDefaultValue;
      ToggleHideMissingEntity = ToggleHideMissingEntityDefaultValue;
      ToggleHideMissingEntityAssociation = ToggleHideMissingEntityAssociationDefaultValue;
      AllowMultipleESpaces = AllowMultipleESpacesDefaultValue;
      ShowEverythingInESpaceTree = ShowEverythingInESpaceTreeDefaultValue;
      DisableReferenceCache = DisableReferenceCacheDefaultValue;
      DisableDecorationCache = DisableDecorationCacheDefaultValue;
      DumpImportWSResult = DumpImportWSResultDefaultValue;
      DumpImportWSResultFile = DumpImportWSResultFileDefaultValue;
      DisableToolTips = DisableToolTipsDefaultValue;
      ShowWidgetRepresentationId = ShowWidgetRepresentationIdDefaultValue;
      AllowProtectedESpacesAndExtensions = AllowProtectedESpacesAndExtensionsDefaultValue;
      AllowTestAction = AllowTestActionDefaultValue;
      TestQueryLastExecutedSQL = TestQueryLastExecutedSQLDefaultValue;
      AllowModelFeaturesCommands = AllowModelFeaturesCommandsDefaultValue;
      AllowProtectedModuleCommands = AllowProtectedModuleCommandsDefaultValue;
      AllowShowAllReferersCommand = AllowShowAllReferersCommandDefaultValue;
      CustomWebViewResourcePath = CustomWebViewResourcePathDefaultValue;
      DisableWebViewExecutionTimeouts = DisableWebViewExecutionTimeoutsDefaultValue;
      ShowConflictsOnly = ShowConflictsOnlyDefaultValue;
      // SetTo copies the default values into the object the constructor subscribed to. Assigning a
      // new WindowState here would detach OnAggregatorWindowStateChanged.
      aggregatorWindowState.SetTo(AggregatorWindowStateDefaultValue);
      styleSheetEditorState.SetTo(StyleSheetEditorStateDefaultValue);
      // Must run after the scalar resets, because it ends by calling RaiseSettingsLoaded.
      InitializeCollections();
    }

    /// <summary>
    /// Collections come in two groups. Those checked for null are created only the first time, so a
    /// later reset keeps their contents. The rest are replaced on every call, which discards
    /// whatever they held.
    /// </summary>
    private void InitializeCollections()
    {
      // Because of this null check, a completedTutorials dictionary that already holds entries
      // keeps them across a second ResetToDefaults. The same is true for the five checks after it.
      if (completedTutorials == null)
      {
        completedTutorials = new SerializableDictionary<Guid, TutorialInfo>();
      }
      if (completedTutorialTasks == null)
      {
        completedTutorialTasks = new HashSet<Pair<Guid, Guid>>();
      }
      if (publishedTutorialBaselineSolutions == null)
      {
        publishedTutorialBaselineSolutions = new HashSet<string>();
      }
      if (launchCustomizeFirstAppOnModuleOpenAppKeys == null)
      {
        launchCustomizeFirstAppOnModuleOpenAppKeys = new List<string>();
      }
      if (sampleBasedApplicationsAppKeys == null)
      {
        sampleBasedApplicationsAppKeys = new List<string>();
      }
      if (telemetryMonitorFilterLambdas == null)
      {
        telemetryMonitorFilterLambdas = new List<string>();
      }
      // From here on, each field is replaced unconditionally, so any earlier entries in these
      // collections are dropped.
      synchedPTAModules = new PTAModulesInfo();
      // Bounded by MRUServersMaxLength, the same capacity given to both server lists below.
      modulesPerEnvironment = new MRUDictionary<string, MRUList<RecentItemInfo>>(MRUServersMaxLength);
      oneCPsPerEnvironment = new SerializableDictionary<string, int>();
      mruPasswordBasedServers = new MruPasswordBasedServersList(MRUServersMaxLength);
      mruTokenBasedServers = new MruTokenBasedServersList(MRUServersMaxLength);
      // Built over the two lists created on the previous two lines, so it must come after them.
      // Moving it earlier would pass in the previous instances, or null on first construction.
      mruServers = new MruServersList(mruPasswordBasedServers, mruTokenBasedServers);
      // Capacity 10. StringComparer.OrdinalIgnoreCase treats strings that differ only in letter
      // case, such as "Foo" and "FOO", as equal wherever this comparer is applied. The next two
      // lists use the same setup.
      mruWsdlUris = new MRUList<string>(10, StringComparer.OrdinalIgnoreCase);
      mruFindText = new MRUList<string>(10, StringComparer.OrdinalIgnoreCase);
      mruReplaceText = new MRUList<string>(10, StringComparer.OrdinalIgnoreCase);
      // Capacity 200 with no comparer, so entries are matched with the element type's default
      // equality.
      mruServerTypeCache = new MRUList<ServerTypeCache>(200);
      omlEntryPointAssociations = new SerializableDictionary<Guid, string>();
      omlTestTenantAssociations = new SerializableDictionary<Guid, int>();
      breakpoints = new List<Pair<string, bool>>();
      testQueryHiddenRecordAttributes = new MRUList<TestQueryHiddenRecordAttributesInfo>(200);
      // Keyed by a Triplet of a Guid and two strings, and bounded by MRUUserStateMaxLength.
      userState = new MRUDictionary<Triplet<Guid, string, string>, string>(MRUUserStateMaxLength);
      pluginSettings = new SerializableDictionary<Guid, SerializableDictionary<string, string>>();
      journeys = new SerializableDictionary<Guid, AbstractJourney>();
      internalFeatures = new HashSet<string>();
      dialogWindowStates = new SerializableDictionary<string, WindowState>();
      entityDiagramsDisplayingAttributesPerApp = new SerializableDictionary<string, SerializableDictionary<string, bool>>();
      entityDiagramsHidingAttributesPerApp = new SerializableDictionary<string, SerializableDictionary<string, bool>>();
      // Called only after every collection field above is assigned, so the object passed along
      // already has all of them in place. On the constructor path, this call happens while the
      // constructor is still running.
      RaiseSettingsLoaded(this);
    }

    /// <summary>
    /// Event that triggers when this object is overridden
    /// </summary>
    public static event Action<Settings> Overrides
    {
      // Same compare-exchange add loop as Loaded, applied to the static SettingsSavedHandler
      // field. A handler added through any instance's class is therefore seen by all instances.
      add
      {
        Action<Settings> current = SettingsSavedHandler;
        Action<Settings> original;
        do
        {
          original = current;
          Action<Settings> combined = (Action<Settings>)Delegate.Combine(original, value);
          // If another thread changed SettingsSavedHandler after the snapshot was read, this
          // returns that newer value and the loop retries with it.
          current = Interlocked.CompareExchange(ref SettingsSavedHandler, combined, original);
        } while (current != original);
      }
      // Lock-free remove on the static handler. Removing a handler that was never added leaves the
      // list unchanged.
      remove
      {
        Action<Settings> current = SettingsSavedHandler;
        Action<Settings> original;
        do
        {
          original = current;
          Action<Settings> reduced = (Action<Settings>)Delegate.Remove(original, value);
          current = Interlocked.CompareExchange(ref SettingsSavedHandler, reduced, original);
        } while (current != original);
      }
    }
    #endregion

    /// <summary>
    /// Removes the sensitive information kept in the settings.
    /// </summary>
    public void RemoveSensitiveInfo()
    {
      // Only these five values are cleared; any other fields are not changed here.
      ProxyUserName = null;
      // Unlike its neighbours, which are set to null, the password is set back to its declared
      // default value.
      ProxyPassword = ProxyPasswordDefaultValue;
      LastServer = null;
      LastServerUserName = null;
      LastSubmitFeedbackEmail = null;
      // Empties the server, server-type, WSDL, find and replace lists and the plugin settings.
      // Other collections, such as modulesPerEnvironment, userState and breakpoints, keep their
      // contents.
      ClearMruLists();
    }

    /// <summary>
    /// Calls Clear on the fields directly without null checks. This relies on InitializeCollections
    /// having assigned them, which the constructor guarantees for any instance.
    /// </summary>
    private void ClearMruLists()
    {
      // mruServers is the combined view built over the password-based and token-based server lists
      // in InitializeCollections.
      mruServers.Clear();
      mruServerTypeCache.Clear();
      mruWsdlUris.Clear();
      mruFindText.Clear();
      mruReplaceText.Clear();
      pluginSettings.Clear();
    }
  }
}
