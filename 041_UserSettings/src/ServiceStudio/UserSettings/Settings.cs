using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Threading;
using ServiceStudio.CrashAPI;
using BridaNia.ObjectKeys;
using BridaNia.Communication.Identity;
using ServiceStudio.Common;
using ServiceStudio.UserSettings.MruServers;
using ServiceStudio.Telemetry;
using BridaNia.Communication.Identity.Login;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;


namespace ServiceStudio.UserSettings
{
	[Serializable]
	[DoNotObfuscateType]
	public
		sealed

	partial class Settings : BindableObject
	{
		// Do not change the Order of the fields in the serializable file
		// There are not Forward or Backward compatible

		#region "Fields"

		private static readonly bool FirstRunDefaultValue = true;
		/// <summary>
		/// True by default, so a Settings object without a stored value counts as a first run.
		/// </summary>
		private bool firstRun;

		private static readonly WhatsNewSeenState WhatsNewSeenStateDefaultValue = new WhatsNewSeenState();
		private WhatsNewSeenState whatsNewSeenState;

		private static readonly bool HideWhatsNewOnStartupDefaultValue = false;
		private bool hideWhatsNewOnStartup;

		private static readonly string FirstRunVersionDefaultValue = string.Empty;
		private string firstRunVersion;

		/// <summary>
		/// This static instance is one object shared by every Settings. Any field that is given it
		/// directly shares it too, so mutating it through one Settings changes the default for all
		/// of them. The same holds for every reference-typed default here, such as
		/// WhatsNewSeenState, Password and the table operations.
		/// </summary>
		private static readonly SerializableDictionary<string, WindowState> DialogWindowStatesDefaultValue = new SerializableDictionary<string, WindowState>();
		private SerializableDictionary<string, WindowState> dialogWindowStates;

		private static readonly string DiffReportLeftTreeWidthDefaultValue = string.Empty;
		private string diffReportLeftTreeWidth;

		private static readonly string DiffReportRightTreeWidthDefaultValue = string.Empty;
		private string diffReportRightTreeWidth;

		private static readonly string DiffReportTreeHeightDefaultValue = string.Empty;
		private string diffReportTreeHeight;

		private static readonly string DiffReportPropertiesHeightDefaultValue = string.Empty;
		private string diffReportPropertiesHeight;

		private static readonly bool ShowGridDefaultValue = false;
		private bool showGrid;

		private static readonly string AdvancedQueryEditorLeftAreaWidthDefaultValue = string.Empty;
		private string advancedQueryEditorLeftAreaWidth;

		private static readonly string AdvancedQueryEditorRightAreaWidthDefaultValue = string.Empty;
		private string advancedQueryEditorRightAreaWidth;

		private static readonly string AdvancedQueryEditorTopAreaHeightDefaultValue = string.Empty;
		private string advancedQueryEditorTopAreaHeight;

		private static readonly string AdvancedQueryEditorBottomAreaHeightDefaultValue = string.Empty;
		private string advancedQueryEditorBottomAreaHeight;

		private static readonly string JSEditorLeftAreaWidthDefaultValue = string.Empty;
		private string jsEditorLeftAreaWidth;

		private static readonly string JSEditorRightAreaWidthDefaultValue = string.Empty;
		private string jsEditorRightAreaWidth;

		private static readonly string JSEditorTopAreaHeightDefaultValue = string.Empty;
		private string jsEditorTopAreaHeight;

		private static readonly string JSEditorBottomAreaHeightDefaultValue = string.Empty;
		private string jsEditorBottomAreaHeight;

		private static readonly string ExpressionEditorTopAreaHeightDefaultValue = string.Empty;
		private string expressionEditorTopAreaHeight;

		private static readonly string ExpressionEditorBottomAreaHeightDefaultValue = string.Empty;
		private string expressionEditorBottomAreaHeight;

		private static readonly string PropertiesLabelAreaWidthDefaultValue = string.Empty;
		private string propertiesLabelAreaWidth;

		private static readonly string PropertiesValueAreaWidthDefaultValue = string.Empty;
		private string propertiesValueAreaWidth;

		/// <summary>
		/// In seconds: 300 s is 5 minutes, meant for long server calls. The short timeout below is
		/// 20 s.
		/// </summary>
		private static readonly int ServerCommunicationLongTimeoutInSecondsDefaultValue = 300;
		private int serverCommunicationLongTimeoutInSeconds;

		private static readonly int ServerCommunicationShortTimeoutInSecondsDefaultValue = 20;
		private int serverCommunicationShortTimeoutInSeconds;

		/// <summary>
		/// In seconds: 600 s is 10 minutes, for both the read and the write timeout.
		/// </summary>
		private static readonly int McpOmlToolReadTimeoutInSecondsDefaultValue = 600;
		private int mcpOmlToolReadTimeoutInSeconds;

		private static readonly int McpOmlToolWriteTimeoutInSecondsDefaultValue = 600;
		private int mcpOmlToolWriteTimeoutInSeconds;

		/// <summary>
		/// Default port that the MCP server listens on.
		/// </summary>
		private static readonly int McpServerPortDefaultValue = 6379;
		private int mcpServerPort;

		private static readonly bool McpAutoStartEnabledDefaultValue = true;
		private bool mcpAutoStartEnabled;

		private static readonly bool McpAutoMergeAndPublishAllowedDefaultValue = false;
		private bool mcpAutoMergeAndPublishAllowed;

		private static readonly string SystemDiagnosticsSwitchesDefaultValue = string.Empty;
		private string systemDiagnosticsSwitches;

		private static readonly string SystemDiagnosticsListenerFileDefaultValue = string.Empty;
		private string systemDiagnosticsListenerFile;

		private static readonly bool UseProxyAuthenticationDefaultValue = false;
		private bool useProxyAuthentication;

		private static readonly string ProxyUserNameDefaultValue = string.Empty;
		private string proxyUserName;

		/// <summary>
		/// The default Password instance is shared, like the other reference-typed defaults.
		/// </summary>
		private static readonly Password ProxyPasswordDefaultValue = new Password();
		private Password proxyPassword;

		private static readonly string LastServerDefaultValue = string.Empty;
		private string lastServer;

		private static readonly string LastServerUserNameDefaultValue = string.Empty;
		private string lastServerUserName;

		private static readonly int TestQueryReturnedRowsLimitDefaultValue = 200;
		private int testQueryReturnedRowsLimit;

		private static readonly bool BreakOnAllErrorsDefaultValue = false;
		private bool breakOnAllErrors;

		private static readonly bool IsAutomaticRefreshPreviewDataEnabledDefaultValue = false;
		private bool isAutomaticRefreshPreviewDataEnabled;

		private static readonly string FindStringDefaultValue = string.Empty;
		private string findString;

		private static readonly bool FindMatchCaseDefaultValue = false;
		private bool findMatchCase;

		private static readonly bool FindMatchWholeWordDefaultValue = false;
		private bool findMatchWholeWord;

		private static readonly bool FindLocalScopeDefaultValue = false;
		private bool findLocalScope;

		private static readonly string ReplaceStringDefaultValue = string.Empty;
		private string replaceString;

		private static readonly bool IsFindDefaultValue = false;
		private bool isFind;

		/// <summary>
		/// This equals DateTime.MinValue, the earliest value a DateTime can hold, so any real check
		/// date compares later than it.
		/// </summary>
		private static readonly DateTime LastNewVersionCheckDateDefaultValue = new DateTime(1, 1, 1);

		private DateTime lastNewVersionCheckDate;

		private static readonly string VersionToSkipDownloadStringDefaultValue = "0.0.0.0";
		private string versionToSkipDownloadString;

		private static readonly string SelectedLocaleDefaultValue = string.Empty;
		private string selectedLocale;

		private static readonly string SelectedBehaviorDefaultValue = string.Empty;
		private string selectedBehavior;

		private static readonly string LastOpenESpaceFolderDefaultValue = string.Empty;
		private string lastOpenESpaceFolder;

		private static readonly string LastSaveESpaceFolderDefaultValue = string.Empty;
		private string lastSaveESpaceFolder;

		private static readonly string LastOpenImageFolderDefaultValue = string.Empty;
		private string lastOpenImageFolder;

		private static readonly string LastSaveImageFolderDefaultValue = string.Empty;
		private string lastSaveImageFolder;

		private static readonly string LastOpenIconFolderDefaultValue = string.Empty;
		private string lastOpenIconFolder;

		private static readonly string LastSaveIconFolderDefaultValue = string.Empty;
		private string lastSaveIconFolder;

		private static readonly string LastOpenResourceFolderDefaultValue = string.Empty;
		private string lastOpenResourceFolder;

		private static readonly string BridaNiaUrlDefaultValue = string.Empty;
		private string bridaNiaUrl;

		private static readonly string LastSaveResourceFolderDefaultValue = string.Empty;
		private string lastSaveResourceFolder;

		private static readonly string LastOpenTextResourceFolderDefaultValue = string.Empty;
		private string lastOpenTextResourceFolder;

		private static readonly string LastSaveTextResourceFolderDefaultValue = string.Empty;
		private string lastSaveTextResourceFolder;

		private static readonly string LastImportExcelFolderDefaultValue = string.Empty;
		private string lastImportExcelFolder;

		private static readonly string LastExportExcelFolderDefaultValue = string.Empty;
		private string lastExportExcelFolder;

		private static readonly string LastOpenScriptFolderDefaultValue = string.Empty;
		private string lastOpenScriptFolder;

		private static readonly string LastSaveScriptFolderDefaultValue = string.Empty;
		private string lastSaveScriptFolder;

		private static readonly string LastImportOrganizationsFolderDefaultValue = string.Empty;
		private string lastImportOrganizationsFolder;

		private static readonly string LastExportOrganizationsFolderDefaultValue = string.Empty;
		private string lastExportOrganizationsFolder;

		private static readonly bool InstalledAppFromBridaNiaTabDefaultValue = false;
		private bool installedAppFromBridaNiaTab;

		private static readonly string PerformanceLogFileDefaultValue = string.Empty;
		private string performanceLogFile;

		private static readonly string BreakdownConnectionsDefaultValue = string.Empty;
		private string breakdownConnections;

		private static readonly string DisableFeedbackDefaultValue = string.Empty;
		private string disableFeedback;

		private static readonly TableMoveOperation LastTableMoveOperationDefaultValue = new TableMoveOperation();
		private TableMoveOperation lastTableMoveOperation;

		private static readonly TableInsertOperation LastTableInsertOperationDefaultValue = new TableInsertOperation();
		private TableInsertOperation lastTableInsertOperation;

		private static readonly TableDeleteOperation LastTableDeleteOperationDefaultValue = new TableDeleteOperation();
		private TableDeleteOperation lastTableDeleteOperation;

		/// <summary>
		/// The tutorial starts in the CallMe state rather than being shown or hidden outright.
		/// </summary>
		private static readonly ShouldShow ShouldShowExternalWebPortalTutorialDefaultValue = ShouldShow.CallMe;
		private ShouldShow shouldShowExternalWebPortalTutorial;

		/* Piping Legacy category */

		private static readonly bool DisableAutoConnectToLastServerDefaultValue = false;
		private bool disableAutoConnectToLastServer;

		/// <summary>
		/// A zoom factor of 1.0 is 100%. A value of 2.0 would be 200%.
		/// </summary>
		private static readonly double LastFlowEditorZoomValueDefaultValue = 1.0;
		private double lastFlowEditorZoomValue;

		private static readonly double LastTextEditorZoomValueDefaultValue = 1.0;
		private double lastTextEditorZoomValue;

		private static readonly double LastDiagramEntityFlowEditorZoomValueDefaultValue = 1.0;
		private double lastDiagramEntityFlowEditorZoomValue;

		private static readonly bool ShowOnlyCommitsOfCurrentESpaceDefaultValue = false;
		private bool showOnlyCommitsOfCurrentESpace;

		/* Developer Activity Detector category */

		private static readonly int ActivityPaneRefreshIntervalInMinutesDefaultValue = 1;
		private int activityPaneRefreshIntervalInMinutes;

		private static readonly int DeveloperOperationsActivityThresholdInMinutesDefaultValue = 15;
		private int developerOperationsActivityThresholdInMinutes;

		private static readonly int DeveloperOperationsPingIntervalInMinuesDefaultValue = 5;
		private int developerOperationsPingIntervalInMinues;

		private static readonly int DeveloperOperationsFirstPingDelayInMinuesDefaultValue = 5;
		private int developerOperationsFirstPingDelayInMinues;

		/* AutoSave category */

		private static readonly bool AutoSaveEnabledDefaultValue = false;
		private bool autoSaveEnabled;

		/// <summary>
		/// Interval for auto save. Auto save itself is off by default.
		/// </summary>
		private static readonly int AutoSaveIntervalDefaultValue = 3;
		private int autoSaveInterval;

		/* ClientSideDebugger category */

		private static readonly bool UseShortRequestConnectionInDebuggerDefaultValue = false;
		private bool useShortRequestConnectionInDebugger;

		/// <summary>
		/// The default is a display string, not an address, so changing its wording changes the
		/// stored default.
		/// </summary>
		private static readonly string SelectedTargetForClientSideDebuggerDefaultValue = "Use all network interfaces local to this machine";
		private string selectedTargetForClientSideDebugger;

		/* Layout Dimensions category */

		private static readonly string PropertiesHeightWhenOpenDefaultValue = "400";
		private string propertiesHeightWhenOpen;


		private static readonly string EspaceTreeHeightDefaultValue = "400";
		private string espaceTreeHeight;

		private static readonly string DebuggerPaneLeftAreaWidthDefaultValue = "200";
		private string debuggerPaneLeftAreaWidth;

		private static readonly string DebuggerPaneRightAreaWidthDefaultValue = "200";
		private string debuggerPaneRightAreaWidth;

		private static readonly bool ToolbarExpandedDefaultValue = true;
		private bool toolbarExpanded;

		private static readonly string RightAreaWidthDefaultValue = string.Empty;
		private string rightAreaWidth;

		private static readonly string WorkspaceMultipleEditorPaneWidthDefaultValue = string.Empty;
		private string workspaceMultipleEditorPaneWidth;

		private static readonly string WorkspaceMultipleEditorPaneHeightDefaultValue = string.Empty;
		private string workspaceMultipleEditorPaneHeight;

		private static readonly string BottomPaneHeightWhenOpenDefaultValue = "200";
		private string bottomPaneHeightWhenOpen;

		private static readonly string AddRemoveReferencesTopAreaHeightDefaultValue = string.Empty;
		private string addRemoveReferencesTopAreaHeight;

		private static readonly string AddRemoveReferencesBottomAreaHeightDefaultValue = string.Empty;
		private string addRemoveReferencesBottomAreaHeight;

		private static readonly string AddRemoveReferencesLeftAreaWidthDefaultValue = string.Empty;
		private string addRemoveReferencesLeftAreaWidth;

		private static readonly string AddRemoveReferencesRightAreaWidthDefaultValue = string.Empty;
		private string addRemoveReferencesRightAreaWidth;

		private static readonly bool OpenInBrowserDefaultValue = false;
		private bool openInBrowser;

		private static readonly bool ShowAggregatesInPopupWindowDefaultValue = false;
		private bool showAggregatesInPopupWindow;

		/// <summary>
		/// The data set editor's default size is 700 high by 500 wide.
		/// </summary>
		private static readonly int DataSetEditorHeightDefaultValue = 700;
		private int dataSetEditorHeight;

		private static readonly int DataSetEditorWidthDefaultValue = 500;
		private int dataSetEditorWidth;


		    /* InsideOut category */

		private static readonly bool AcceptShareSubmitFeedbackDataDefaultValue = false;
		private bool acceptShareSubmitFeedbackData;

		private static readonly bool ConsentedToSharePersonalDataDefaultValue = false;
		private bool consentedToSharePersonalData;

		private static readonly string LastSubmitFeedbackEmailDefaultValue = string.Empty;
		private string lastSubmitFeedbackEmail;

		private static readonly bool UserIsSubscribedToCSATRequestsDefaultValue = false;
		private bool userIsSubscribedToCSATRequests;

		/// <summary>
		/// DateTime.MinValue means no CSAT request has been made yet, so any real request date is
		/// later.
		/// </summary>
		private static readonly DateTime LastOverallCSATRequestDefaultValue = DateTime.MinValue;
		private DateTime lastOverallCSATRequest;

		/// <summary>
		/// Counts active days and starts at zero. LastActiveDay starts at DateTime.MinValue, so the
		/// first active day always compares later.
		/// </summary>
		private static readonly int UserActiveDaysDefaultValue = 0;
		private int userActiveDays;

		private static readonly DateTime LastActiveDayDefaultValue = DateTime.MinValue;
		private DateTime lastActiveDay;


		/* Debug Forge Packages category */

		private static readonly bool ShowForgeNotificationsDefaultValue = false;
		private bool showForgeNotifications;

		private static readonly bool PendingUpdatesDefaultValue = false;
		private bool pendingUpdates;

		private static readonly bool ShowAjaxRefreshBannerDefaultValue = false;
		private bool showAjaxRefreshBanner;

		private static readonly bool ShowAllApplicationsDefaultValue = false;
		private bool showAllApplications;

		private static readonly bool HasAlreadyInstalledReadonlyApplicationDefaultValue = false;
		private bool hasAlreadyInstalledReadonlyApplication;

		/* Demo Environment category */

		private static readonly bool ShowAIFlowAssistantDefaultValue = false;
		private bool showAIFlowAssistant;

		private static readonly bool ShowDataManipulationAssistantDefaultValue = false;
		private bool showDataManipulationAssistant;

		private static readonly bool DataSetSmartAssistantStartsCollapsedDefaultValue = false;
		private bool dataSetSmartAssistantStartsCollapsed;

		private static readonly bool HasUsedSmartGuidanceDefaultValue = false;
		private bool hasUsedSmartGuidance;

		/// <summary>
		/// Dark is the starting theme.
		/// </summary>
		private static readonly ThemeName ThemeColorDefaultValue = ThemeName.Dark;
		private ThemeName themeColor;

		/* Notification category */

		private static readonly bool IsNotificationSoundEnabledDefaultValue = true;
		private bool isNotificationSoundEnabled;

		private static readonly bool IsToastNotificationEnabledDefaultValue = true;
		private bool isToastNotificationEnabled;

		private static readonly bool ShowBuildForTheFutureHackathon2026AnnouncementDefaultValue = true;
		private bool showBuildForTheFutureHackathon2026Announcement;

		// Open MIC perspective - Piping

		private static readonly bool HasAlreadySentFeedbackDefaultValue = false;
		private bool hasAlreadySentFeedback;

		private static readonly bool HasAlreadyIntegratedWithExternalDbDefaultValue = false;
		private bool hasAlreadyIntegratedWithExternalDb;

		private static readonly bool IsFreeEditionDefaultValue = false;
		private bool isFreeEdition;

		/* Key Moments category */
		private static readonly long UserSuccessful1CPsDefaultValue = 0;
		private long userSuccessful1CPs;

		private static readonly bool HasSuccessful1CPKeyMomentBeenTriggeredDefaultValue = false;
		private bool hasSuccessful1CPKeyMomentBeenTriggered;

		private static readonly long CountOfConsecutiveUserFailed1CPsDefaultValue = 0;
		private long countOfConsecutiveUserFailed1CPs;

		private static readonly bool HasFailed1CPKeyMomentBeenTriggeredDefaultValue = false;
		private bool hasFailed1CPKeyMomentBeenTriggered;

		private static readonly long CountOfUserGenerateNativeAppsDefaultValue = 0;
		private long countOfUserGenerateNativeApps;

		private static readonly bool HasGenerateNativeAppKeyMomentBeenTriggeredDefaultValue = false;
		private bool hasGenerateNativeAppKeyMomentBeenTriggered;
		
		private static readonly long CountOfUserCreateEntityAttributesDefaultValue = 0;
		private long countOfUserCreateEntityAttributes;

		private static readonly bool HasCreateEntityAttributeKeyMomentBeenTriggeredDefaultValue = false;
		private bool hasCreateEntityAttributeKeyMomentBeenTriggered;

	/* Evaluation Phase category */

		private static readonly bool HasSeenSampleAppWalkthroughDefaultValue = false;
		private bool hasSeenSampleAppWalkthrough;

		private static readonly string EulaAcceptedVersionDefaultValue = string.Empty;
		private string eulaAcceptedVersion;

		/// <summary>
		/// int.MinValue cannot be confused with a real value of zero or more.
		/// </summary>
		private static readonly int ProductSurveyReactivation_MilisecondsDefaultValue = int.MinValue;
		private int productSurveyReactivation_Miliseconds;

		// Design-Time Tutorials: these are only needed in Piping as long as the Sample-based application is based on tutorials
		private static readonly string ApplicationUseCaseDefaultValue = "None";
		private string applicationUseCase;

		private static readonly string TutorialAppTypeDefaultValue = "None";
		private string tutorialAppType;
		/* Developer Plan state / Trial expiration category */
		private static readonly int StandardEditionTrialLastNotificationDaysShownDefaultValue = -1;
		private int standardEditionTrialLastNotificationDaysShown;

		private static readonly bool StandardEditionTrialLastIsTrialElegibleDefaultValue = false;
		private bool standardEditionTrialLastIsTrialElegible;

		private static readonly bool LegacySettingsCopiedDefaultValue = false;
		private bool legacySettingsCopied;

		/// <summary>
		/// Default heights of 295 for the smaller download dialog and 545 for the regular one, both
		/// 500 wide.
		/// </summary>
		private static readonly int DownloadSmallerDialogHeightDefaultValue = 295;
		private int downloadSmallerDialogHeight;

		private static readonly int DownloadDialogHeightDefaultValue = 545;
		private int downloadDialogHeight;

		private static readonly int DownloadDialogWidthDefaultValue = 500;
		private int downloadDialogWidth;

		private static readonly bool HasSeenBookAMeetingAfter1CPDefaultValue = false;
		private bool hasSeenBookAMeetingAfter1CP;

		private static readonly bool HasSeenBookAMeetingAfterFailed1CPDefaultValue = false;
		private bool hasSeenBookAMeetingAfterFailed1CP;
		#endregion
		#region "Description Of Options"


		/// <summary>
		/// Show or Hide the Hidden properties in Properties panel
		/// </summary>
		public static readonly string ShowHiddenPropertiesName = "ShowHiddenProperties";
		private static readonly bool ShowHiddenPropertiesDefaultValue = false;
		/// <summary>
		/// ShowHiddenProperties
		/// </summary>
		private bool showHiddenProperties;

		/// <summary>
		/// Show or Hide the Hidden Elements in the ESpace Tree
		/// </summary>
		public static readonly string ShowHiddenElementsInTreeName = "ShowHiddenElementsInTree";
		private static readonly bool ShowHiddenElementsInTreeDefaultValue = false;
		/// <summary>
		/// ShowHiddenElementsInTree
		/// </summary>
		private bool showHiddenElementsInTree;

		/// <summary>
		/// Hide the Missing Dependency elements on Modules pane
		/// </summary>
		public static readonly string ToggleHideMissingDependencyName = "ToggleHideMissingDependency";
		private static readonly bool ToggleHideMissingDependencyDefaultValue = false;
		/// <summary>
		/// ToggleHideMissingDependency
		/// </summary>
		private bool toggleHideMissingDependency;

		/// <summary>
		/// Hide the Modified Dependency elements on Modules pane
		/// </summary>
		public static readonly string ToggleHideModifiedReferenceName = "ToggleHideModifiedReference";
		private static readonly bool ToggleHideModifiedReferenceDefaultValue = false;
		/// <summary>
		/// ToggleHideModifiedReference
		/// </summary>
		private bool toggleHideModifiedReference;

		/// <summary>
		/// Hide the Missing on reference elements on Modules pane
		/// </summary>
		public static readonly string ToggleHideMissingReferenceName = "ToggleHideMissingReference";
		private static readonly bool ToggleHideMissingReferenceDefaultValue = false;
		/// <summary>
		/// ToggleHideMissingReference
		/// </summary>
		private bool toggleHideMissingReference;

		/// <summary>
		/// Hide the Missing Entities elements on Modules pane
		/// </summary>
		public static readonly string ToggleHideMissingEntityName = "ToggleHideMissingEntity";
		private static readonly bool ToggleHideMissingEntityDefaultValue = false;
		/// <summary>
		/// ToggleHideMissingEntity
		/// </summary>
		private bool toggleHideMissingEntity;

		/// <summary>
		/// Hide the Missing Entity Attribute elements on Modules pane
		/// </summary>
		public static readonly string ToggleHideMissingEntityAssociationName = "ToggleHideMissingEntityAssociation";
		private static readonly bool ToggleHideMissingEntityAssociationDefaultValue = false;
		/// <summary>
		/// ToggleHideMissingEntityAssociation
		/// </summary>
		private bool toggleHideMissingEntityAssociation;

		/// <summary>
		/// Indicates if multiple ESpaces are allowed to be opened in the same instance.
		/// </summary>
		public static readonly string AllowMultipleESpacesName = "AllowMultipleESpaces";
		private static readonly bool AllowMultipleESpacesDefaultValue = false;
		/// <summary>
		/// Indicates if multiple ESpaces are allowed to be opened in the same instance.
		/// </summary>
		private bool allowMultipleESpaces;

		/// <summary>
		/// Indicates if dependencies are going to be shown in the esspace tree.
		/// </summary>
		public static readonly string ShowEverythingInESpaceTreeName = "ShowEverythingInESpaceTree";
		private static readonly bool ShowEverythingInESpaceTreeDefaultValue = false;
		/// <summary>
		/// Indicates if dependencies are going to be shown in the esspace tree.
		/// </summary>
		private bool showEverythingInESpaceTree;

		/// <summary>
		/// Indicates if reference cache is to be used during the serialization of any registered item
		/// </summary>
		public static readonly string DisableReferenceCacheName = "DisableReferenceCache";
		private static readonly bool DisableReferenceCacheDefaultValue = false;
		/// <summary>
		/// Indicates if reference cache is to be used during the serialization of any registered item
		/// </summary>
		private bool disableReferenceCache;

		/// <summary>
		/// Indicates if decoration cache is to be used during the serialization of any registered item
		/// </summary>
		public static readonly string DisableDecorationCacheName = "DisableDecorationCache";
		private static readonly bool DisableDecorationCacheDefaultValue = false;
		/// <summary>
		/// Indicates if decoration cache is to be used during the serialization of any registered item
		/// </summary>
		private bool disableDecorationCache;

		/// <summary>
		/// Dump IEspService latest call WITF exceptions to a file
		/// </summary>
		public static readonly string DumpImportWSResultName = "DumpImportWSResult";
		private static readonly bool DumpImportWSResultDefaultValue = false;
		/// <summary>
		/// DumpImportWSResult
		/// </summary>
		private bool dumpImportWSResult;

		/// <summary>
		/// Dump IEspService latest call WITF exceptions to a file
		/// </summary>
		public static readonly string DumpImportWSResultFileName = "DumpImportWSResultFile";
		private static readonly string DumpImportWSResultFileDefaultValue = string.Empty;
		/// <summary>
		/// DumpImportWSResultFile
		/// </summary>
		private string dumpImportWSResultFile;

		/// <summary>
		/// Disables all tooltips in Service Studio
		/// </summary>
		public static readonly string DisableToolTipsName = "DisableToolTips";
		private static readonly bool DisableToolTipsDefaultValue = false;
		/// <summary>
		/// DisableToolTips
		/// </summary>
		private bool disableToolTips;

		/// <summary>
		/// Show in the title bar of widgets in the Interface Tab their Representations IDs
		/// </summary>
		public static readonly string ShowWidgetRepresentationIdName = "ShowWidgetRepresentationId";
		private static readonly bool ShowWidgetRepresentationIdDefaultValue = false;
		/// <summary>
		/// ShowWidgetRepresentationId
		/// </summary>
		private bool showWidgetRepresentationId;

		/// <summary>
		/// Allow the protected or/and extension ESpaces to be opened
		/// </summary>
		public static readonly string AllowProtectedESpacesAndExtensionsName = "AllowProtectedESpacesAndExtensions";
		/// <summary>
		/// The default denies every key: any ObjectKey passed in yields false. This is a delegate,
		/// so it can hold logic rather than a stored flag.
		/// </summary>
		private static readonly Func<ObjectKey, bool> AllowProtectedESpacesAndExtensionsDefaultValue = key => false;
		/// <summary>
		/// AllowProtectedESpacesAndExtensions
		/// </summary>
		private Func<ObjectKey, bool> allowProtectedESpacesAndExtensions;

		/// <summary>
		/// Whether to show testing related action
		/// </summary>
		public static readonly string AllowTestActionName = "AllowTestAction";
		private static readonly bool AllowTestActionDefaultValue = false;
		/// <summary>
		/// AllowTestAction
		/// </summary>
		private bool allowTestAction;

		/// <summary>
		/// Last executed SQL query in the Test Query Editor
		/// </summary>
		public static readonly string TestQueryLastExecutedSQLName = "TestQueryLastExecutedSQL";
		/// <summary>
		/// The default query just selects a constant, so it runs without any table.
		/// </summary>
		private static readonly string TestQueryLastExecutedSQLDefaultValue = "SELECT 1";
		/// <summary>
		/// TestQueryLastExecutedSQL
		/// </summary>
		private string testQueryLastExecutedSQL;

		/// <summary>
		/// Whether to show Model Features commands
		/// </summary>
		public static readonly string AllowModelFeaturesCommandsName = "AllowModelFeaturesCommands";
		private static readonly bool AllowModelFeaturesCommandsDefaultValue = false;
		/// <summary>
		/// AllowModelFeaturesCommands
		/// </summary>
		private bool allowModelFeaturesCommands;

		/// <summary>
		/// Whether to allow to edit protected modules
		/// </summary>
		public static readonly string AllowProtectedModuleCommandsName = "AllowProtectedModuleCommands";
		private static readonly bool AllowProtectedModuleCommandsDefaultValue = false;
		/// <summary>
		/// AllowProtectedModuleCommands
		/// </summary>
		private bool allowProtectedModuleCommands;

		/// <summary>
		/// Whether to enAble the show all referers command
		/// </summary>
		public static readonly string AllowShowAllReferersCommandName = "AllowShowAllReferersCommand";
		private static readonly bool AllowShowAllReferersCommandDefaultValue = false;
		/// <summary>
		/// AllowShowAllReferersCommand
		/// </summary>
		private bool allowShowAllReferersCommand;

		/// <summary>
		/// Custom path for the WebView resources
		/// </summary>
		public static readonly string CustomWebViewResourcePathName = "CustomWebViewResourcePath";
		private static readonly string CustomWebViewResourcePathDefaultValue = string.Empty;
		/// <summary>
		/// CustomWebViewResourcePath
		/// </summary>
		private string customWebViewResourcePath;

		/// <summary>
		/// Whether to disable WebViewExecution timeouts
		/// </summary>
		public static readonly string DisableWebViewExecutionTimeoutsName = "DisableWebViewExecutionTimeouts";
		private static readonly bool DisableWebViewExecutionTimeoutsDefaultValue = false;
		/// <summary>
		/// DisableWebViewExecutionTimeouts
		/// </summary>
		private bool disableWebViewExecutionTimeouts;

		/// <summary>
		/// Whether to enAble the filtering on the Conflict & Update Manager which displays only the existing conflicts on the modules listening on this instance
		/// </summary>
		public static readonly string ShowConflictsOnlyName = "ShowConflictsOnly";
		private static readonly bool ShowConflictsOnlyDefaultValue = false;
		/// <summary>
		/// Whether to show or hide the filtering from the Conflict & Update Manager which displays only the existing conflicts on the modules listening on this instance
		/// </summary>
		private bool showConflictsOnly;
		#endregion

		#region "General Settings"

		#region "Fields"

		/// <summary>
		/// Holds the cancellation for the pending delayed save. A newer change can cancel the older
		/// pending save, so a burst of changes ends up as one write.
		/// </summary>
		private CancellationTokenSource saveDebounceCts;
		/// <summary>
		/// Marks that a save is currently running.
		/// </summary>
		private bool isSaveRunning;
		/// <summary>
		/// The wait before a delayed save starts. It has no initializer here, so it holds
		/// TimeSpan.Zero unless it is set elsewhere before use.
		/// </summary>
		private static readonly TimeSpan SaveDebounceDelay;

		public const string Filename = "Settings.xml";
		public const string GlobalFilename = "GlobalSettings.xml";

		/// <summary>
		/// Caps on how many entries each most-recently-used list keeps. For example,
		/// MRUFindTextMaxLength of 10 keeps the ten latest search strings.
		/// </summary>
		private const int MRUServersMaxLength = 50;
		private const int MRURecentModulesMaxLength = 10;
		private const int MRUWsdlUrisMaxLength = 10;
		private const int MRUFindTextMaxLength = 10;
		private const int MRUTestQueryHiddenRecordAttributesMaxLength = 200;
		/// <summary>
		/// The user state dictionary may hold up to 500 entries, keyed by a Guid and two strings.
		/// </summary>
		private const int MRUUserStateMaxLength = 500;
		private const int MRUServerTypeCacheMaxLength = 200;
		/// <summary>
		/// Candidate locations for the per-user file, in this order. The strings come from the
		/// string table by id.
		/// </summary>
		private static IEnumerable<string> perUserSettingsFilePaths = new string[] { StringTable.GetString(34647), StringTable.GetString(34725) };
		/// <summary>
		/// XmlSerializer instances are costly to build because each one generates serialization
		/// code for the type. They are built once per type and reused for every load and save.
		/// </summary>
		private static readonly XmlSerializer perUserSettingsSerializer = new XmlSerializer(typeof(Settings));
		/// <summary>
		/// The extra types tell XmlSerializer about the table operation classes up front, so it can
		/// read files that store those objects as elements. Without them, reading those elements
		/// fails in this serializer.
		/// </summary>
		private static readonly XmlSerializer perUserLegacySettingsSerializer = new XmlSerializer(typeof(Settings), new Type[] {
																					typeof(TableMoveOperation),
																					typeof(TableInsertOperation),
																					typeof(TableDeleteOperation)
																					});
		/// <summary>
		/// Candidate locations for the global file. The second entry is built at run time under the
		/// user's temp folder and named with Filename, not GlobalFilename.
		/// </summary>
		private static IEnumerable<string> globalSettingsFilePaths = new string[] { StringTable.GetString(34747), Path.Combine(Path.GetTempPath(), Filename) };
		private static readonly XmlSerializer globalSettingsSerializer = new XmlSerializer(typeof(Settings));

		/// <summary>
		/// The constant's value equals its name.
		/// </summary>
		private const string DiskHostName = "DiskHostName";

		/// <summary>
		/// Suffix used to build the name of the backup copy of a settings file.
		/// </summary>
		private const string BackupFileSuffix = "_backup";

		/// <summary>
		/// Static, so it covers every Settings instance in the process, not just one.
		/// </summary>
		private static bool skipSave;
		/// <summary>
		/// Per-instance save action. It is distinct from the static handler that runs after a save.
		/// </summary>
		private Action SaveAction;
		/// <summary>
		/// Static, so one handler is shared by all instances. Assigning a new handler replaces the
		/// previous one for all of them.
		/// </summary>
		private static Action<Settings> SettingsSavedHandler;

		/// <summary>
		/// Completed tutorials are kept by Guid. A task is identified by a pair of Guids, and the
		/// HashSet stores a repeated pair only once.
		/// </summary>
		private SerializableDictionary<Guid, TutorialInfo> completedTutorials;
		private HashSet<Pair<Guid, Guid>> completedTutorialTasks;
		private HashSet<string> publishedTutorialBaselineSolutions;
		/// <summary>
		/// Recent modules are tracked per environment key, and each inner list is its own MRU list.
		/// </summary>
		private MRUDictionary<string, MRUList<RecentItemInfo>> modulesPerEnvironment;
		private SerializableDictionary<string, int> oneCPsPerEnvironment;

		private ServiceStudio.UserSettings.MruServers.MruServersList mruServers;
		private ServiceStudio.UserSettings.MruServers.MruTokenBasedServersList mruTokenBasedServers;
		private ServiceStudio.UserSettings.MruServers.MruPasswordBasedServersList mruPasswordBasedServers;

		private MRUList<string> mruWsdlUris;
		private MRUList<string> mruFindText;
		private MRUList<string> mruReplaceText;
		private MRUList<ServerTypeCache> mruServerTypeCache;
		private MRUList<TestQueryHiddenRecordAttributesInfo> testQueryHiddenRecordAttributes;
		/// <summary>
		/// A Triplet key needs all three parts to match for a lookup to find an entry.
		/// </summary>
		private MRUDictionary<Triplet<Guid, string, string>, string> userState;
		private SerializableDictionary<Guid, string> omlEntryPointAssociations;
		private SerializableDictionary<Guid, int> omlTestTenantAssociations;
		private List<Pair<string, bool>> breakpoints;
		/// <summary>
		/// Static, so a single serializer is shared by all instances.
		/// </summary>
		private static XmlSerializer wrapperSerializer;
		private List<string> launchCustomizeFirstAppOnModuleOpenAppKeys;
		private List<string> sampleBasedApplicationsAppKeys;
		private List<string> telemetryMonitorFilterLambdas;

		/// <summary>
		/// Plugin settings are string pairs grouped per plugin Guid.
		/// </summary>
		private SerializableDictionary<Guid, SerializableDictionary<string, string>> pluginSettings;

		private PTAModulesInfo synchedPTAModules;

		private SerializableDictionary<Guid, AbstractJourney> journeys;
		private HashSet<string> internalFeatures;

		/// <summary>
		/// Null means no first login date has been stored yet.
		/// </summary>
		private DateTime? firstLoginDate;
		private bool hasProductSurveyProcessRun;
		/// <summary>
		/// Per app, then per diagram, a flag for whether attributes are shown. The next field holds
		/// the flag for whether they are hidden.
		/// </summary>
		private SerializableDictionary<string, SerializableDictionary<string, bool>> entityDiagramsDisplayingAttributesPerApp;
		private SerializableDictionary<string, SerializableDictionary<string, bool>> entityDiagramsHidingAttributesPerApp;
		/// <summary>
		/// Whether the user ran Service Studio before
		/// </summary>
		public bool FirstRun
		{
			get
			{
				return firstRun;
			}
			set
			{
				if (firstRun != value)
				{
					firstRun = value;
					// The lambda is passed as an expression, so the change notice takes the
					// property's name from the member it reads rather than from a string. Renaming
					// the property renames the notice, and bindings on the old name stop updating.
					// Every setter below follows this pattern: compare, store, then notify and
					// save, and only when the value differs.
					NotifyAndSave(item => item.FirstRun);
				}
			}
		}
		public WhatsNewSeenState WhatsNewSeenState
		{
			get
			{
				return whatsNewSeenState;
			}
			set
			{
				// Reference comparison: mutating the current WhatsNewSeenState in place changes
				// nothing here, so it raises no notice and starts no save. Only assigning a
				// different instance does. Assigning the same instance again is ignored.
				if (!ReferenceEquals(whatsNewSeenState, value))
				{
					whatsNewSeenState = value;
					NotifyAndSave(item => item.WhatsNewSeenState);
				}
			}
		}
		/// <summary>
		/// Whether whats new should be hidden on startup.
		/// </summary>
		public bool HideWhatsNewOnStartup
		{
			get
			{
				return hideWhatsNewOnStartup;
			}
			set
			{
				if (hideWhatsNewOnStartup != value)
				{
					hideWhatsNewOnStartup = value;
					NotifyAndSave(item => item.HideWhatsNewOnStartup);
				}
			}
		}
		/// <summary>
		/// The version of Service Studio that was run for the first time.
		/// </summary>
		public string FirstRunVersion
		{
			get
			{
				return firstRunVersion;
			}
			set
			{
				// String != compares contents ordinally, so assigning an equal string from another
				// source is not a change. A null and an empty string differ, so switching between
				// them does notify and save.
				if (firstRunVersion != value)
				{
					firstRunVersion = value;
					NotifyAndSave(item => item.FirstRunVersion);
				}
			}
		}
		/// <summary>
		/// A dictionary with WindowState collection per dialog identifier.
		/// </summary>
		public SerializableDictionary<string, WindowState> DialogWindowStates
		{
			get
			{
				return dialogWindowStates;
			}
			set
			{
				// Same rule as WhatsNewSeenState: adding, removing or changing entries in the
				// existing dictionary raises no notice and is not saved by this setter. Only a new
				// dictionary instance counts as a change.
				if (!ReferenceEquals(dialogWindowStates, value))
				{
					dialogWindowStates = value;
					NotifyAndSave(item => item.DialogWindowStates);
				}
			}
		}
		#region "Downloaded DiffReport"

		/// <summary>
		/// Last left tree size
		/// </summary>
		public string DiffReportLeftTreeWidth
		{
			get
			{
				return diffReportLeftTreeWidth;
			}
			set
			{
				if (diffReportLeftTreeWidth != value)
				{
					diffReportLeftTreeWidth = value;
					NotifyAndSave(item => item.DiffReportLeftTreeWidth);
				}
			}
		}

		/// <summary>
		/// Last right tree size
		/// </summary>
		public string DiffReportRightTreeWidth
		{
			get
			{
				return diffReportRightTreeWidth;
			}
			set
			{
				if (diffReportRightTreeWidth != value)
				{
					diffReportRightTreeWidth = value;
					NotifyAndSave(item => item.DiffReportRightTreeWidth);
				}
			}
		}
		#endregion
		#endregion

		#endregion

		}
}
