using Password = BridaNia.Communication.Identity.Login.Password;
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
	public
		sealed

	partial class Settings : BindableObject
	{
		// Do not change the Order of the fields in the serializable file
		// There are not Forward or Backward compatible

		#region "Fields"

		/// <summary>
		/// True by default, so a Settings object without a stored value counts as a first run.
		/// </summary>
		private bool firstRun;

		private WhatsNewSeenState whatsNewSeenState;

		private bool hideWhatsNewOnStartup;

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

		private int serverCommunicationLongTimeoutInSeconds;

		private int serverCommunicationShortTimeoutInSeconds;

		private int mcpOmlToolReadTimeoutInSeconds;

		private int mcpOmlToolWriteTimeoutInSeconds;

		private int mcpServerPort;

		private bool mcpAutoStartEnabled;

		private bool mcpAutoMergeAndPublishAllowed;

		private string systemDiagnosticsSwitches;

		private string systemDiagnosticsListenerFile;

		private bool useProxyAuthentication;

		private string proxyUserName;

		private Password proxyPassword;

		private string lastServer;

		private string lastServerUserName;

		private int testQueryReturnedRowsLimit;

		private bool breakOnAllErrors;

		private bool isAutomaticRefreshPreviewDataEnabled;

		private string findString;

		private bool findMatchCase;

		private bool findMatchWholeWord;

		private bool findLocalScope;

		private string replaceString;

		private bool isFind;


		private DateTime lastNewVersionCheckDate;

		private string versionToSkipDownloadString;

		private string selectedLocale;

		private string selectedBehavior;

		private string lastOpenESpaceFolder;

		private string lastSaveESpaceFolder;

		private string lastOpenImageFolder;

		private string lastSaveImageFolder;

		private string lastOpenIconFolder;

		private string lastSaveIconFolder;

		private string lastOpenResourceFolder;

		private string bridaNiaUrl;

		private string lastSaveResourceFolder;

		private string lastOpenTextResourceFolder;

		private string lastSaveTextResourceFolder;

		private string lastImportExcelFolder;

		private string lastExportExcelFolder;

		private string lastOpenScriptFolder;

		private string lastSaveScriptFolder;

		private string lastImportOrganizationsFolder;

		private string lastExportOrganizationsFolder;

		private bool installedAppFromBridaNiaTab;

		private static readonly string PerformanceLogFileDefaultValue = string.Empty;
		private string performanceLogFile;

		private static readonly string BreakdownConnectionsDefaultValue = string.Empty;
		private string breakdownConnections;

		private static readonly string DisableFeedbackDefaultValue = string.Empty;
		private string disableFeedback;

		private TableMoveOperation lastTableMoveOperation;

		private TableInsertOperation lastTableInsertOperation;

		private TableDeleteOperation lastTableDeleteOperation;

		private ShouldShow shouldShowExternalWebPortalTutorial;

		/* Piping Legacy category */

		private bool disableAutoConnectToLastServer;

		private double lastFlowEditorZoomValue;

		private double lastTextEditorZoomValue;

		private double lastDiagramEntityFlowEditorZoomValue;

		private bool showOnlyCommitsOfCurrentESpace;

		/* Developer Activity Detector category */

		private int activityPaneRefreshIntervalInMinutes;

		private int developerOperationsActivityThresholdInMinutes;

		private int developerOperationsPingIntervalInMinues;

		private int developerOperationsFirstPingDelayInMinues;

		/* AutoSave category */

		private bool autoSaveEnabled;

		private int autoSaveInterval;

		/* ClientSideDebugger category */

		private bool useShortRequestConnectionInDebugger;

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

		private bool openInBrowser;

		private bool showAggregatesInPopupWindow;

		private int dataSetEditorHeight;

		private int dataSetEditorWidth;


		    /* InsideOut category */

		private bool acceptShareSubmitFeedbackData;

		private bool consentedToSharePersonalData;

		private string lastSubmitFeedbackEmail;

		private bool userIsSubscribedToCSATRequests;

		private DateTime lastOverallCSATRequest;

		private int userActiveDays;

		private DateTime lastActiveDay;


		/* Debug Forge Packages category */

		private bool showForgeNotifications;

		private bool pendingUpdates;

		private bool showAjaxRefreshBanner;

		private bool showAllApplications;

		private bool hasAlreadyInstalledReadonlyApplication;

		/* Demo Environment category */

		private bool showAIFlowAssistant;

		private bool showDataManipulationAssistant;

		private bool dataSetSmartAssistantStartsCollapsed;

		private bool hasUsedSmartGuidance;

		private ThemeName themeColor;

		/* Notification category */

		private bool isNotificationSoundEnabled;

		private bool isToastNotificationEnabled;

		private bool showBuildForTheFutureHackathon2026Announcement;

		// Open MIC perspective - Piping

		private bool hasAlreadySentFeedback;

		private bool hasAlreadyIntegratedWithExternalDb;

		private bool isFreeEdition;

		/* Key Moments category */
		private long userSuccessful1CPs;

		private bool hasSuccessful1CPKeyMomentBeenTriggered;

		private long countOfConsecutiveUserFailed1CPs;

		private bool hasFailed1CPKeyMomentBeenTriggered;

		private long countOfUserGenerateNativeApps;

		private bool hasGenerateNativeAppKeyMomentBeenTriggered;
		
		private long countOfUserCreateEntityAttributes;

		private bool hasCreateEntityAttributeKeyMomentBeenTriggered;

	/* Evaluation Phase category */

		private bool hasSeenSampleAppWalkthrough;

		private static readonly string EulaAcceptedVersionDefaultValue = string.Empty;
		private string eulaAcceptedVersion;

		private int productSurveyReactivation_Miliseconds;

		// Design-Time Tutorials: these are only needed in Piping as long as the Sample-based application is based on tutorials
		private string applicationUseCase;

		private string tutorialAppType;
		/* Developer Plan state / Trial expiration category */
		private int standardEditionTrialLastNotificationDaysShown;

		private bool standardEditionTrialLastIsTrialElegible;

		private bool legacySettingsCopied;

		private int downloadSmallerDialogHeight;

		private int downloadDialogHeight;

		private int downloadDialogWidth;

		private bool hasSeenBookAMeetingAfter1CP;

		private bool hasSeenBookAMeetingAfterFailed1CP;
		#endregion
		#region "Description Of Options"


		/// <summary>
		/// Show or Hide the Hidden properties in Properties panel
		/// </summary>
		public static readonly string ShowHiddenPropertiesName = "ShowHiddenProperties";
		/// <summary>
		/// ShowHiddenProperties
		/// </summary>
		private bool showHiddenProperties;

		/// <summary>
		/// Show or Hide the Hidden Elements in the ESpace Tree
		/// </summary>
		public static readonly string ShowHiddenElementsInTreeName = "ShowHiddenElementsInTree";
		/// <summary>
		/// ShowHiddenElementsInTree
		/// </summary>
		private bool showHiddenElementsInTree;

		/// <summary>
		/// Hide the Missing Dependency elements on Modules pane
		/// </summary>
		public static readonly string ToggleHideMissingDependencyName = "ToggleHideMissingDependency";
		/// <summary>
		/// ToggleHideMissingDependency
		/// </summary>
		private bool toggleHideMissingDependency;

		/// <summary>
		/// Hide the Modified Dependency elements on Modules pane
		/// </summary>
		public static readonly string ToggleHideModifiedReferenceName = "ToggleHideModifiedReference";
		/// <summary>
		/// ToggleHideModifiedReference
		/// </summary>
		private bool toggleHideModifiedReference;

		/// <summary>
		/// Hide the Missing on reference elements on Modules pane
		/// </summary>
		public static readonly string ToggleHideMissingReferenceName = "ToggleHideMissingReference";
		/// <summary>
		/// ToggleHideMissingReference
		/// </summary>
		private bool toggleHideMissingReference;

		/// <summary>
		/// Hide the Missing Entities elements on Modules pane
		/// </summary>
		public static readonly string ToggleHideMissingEntityName = "ToggleHideMissingEntity";
		/// <summary>
		/// ToggleHideMissingEntity
		/// </summary>
		private bool toggleHideMissingEntity;

		/// <summary>
		/// Hide the Missing Entity Attribute elements on Modules pane
		/// </summary>
		public static readonly string ToggleHideMissingEntityAssociationName = "ToggleHideMissingEntityAssociation";
		/// <summary>
		/// ToggleHideMissingEntityAssociation
		/// </summary>
		private bool toggleHideMissingEntityAssociation;

		/// <summary>
		/// Indicates if multiple ESpaces are allowed to be opened in the same instance.
		/// </summary>
		public static readonly string AllowMultipleESpacesName = "AllowMultipleESpaces";
		/// <summary>
		/// Indicates if multiple ESpaces are allowed to be opened in the same instance.
		/// </summary>
		private bool allowMultipleESpaces;

		/// <summary>
		/// Indicates if dependencies are going to be shown in the esspace tree.
		/// </summary>
		public static readonly string ShowEverythingInESpaceTreeName = "ShowEverythingInESpaceTree";
		/// <summary>
		/// Indicates if dependencies are going to be shown in the esspace tree.
		/// </summary>
		private bool showEverythingInESpaceTree;

		/// <summary>
		/// Indicates if reference cache is to be used during the serialization of any registered item
		/// </summary>
		public static readonly string DisableReferenceCacheName = "DisableReferenceCache";
		/// <summary>
		/// Indicates if reference cache is to be used during the serialization of any registered item
		/// </summary>
		private bool disableReferenceCache;

		/// <summary>
		/// Indicates if decoration cache is to be used during the serialization of any registered item
		/// </summary>
		public static readonly string DisableDecorationCacheName = "DisableDecorationCache";
		/// <summary>
		/// Indicates if decoration cache is to be used during the serialization of any registered item
		/// </summary>
		private bool disableDecorationCache;

		/// <summary>
		/// Dump IEspService latest call WITF exceptions to a file
		/// </summary>
		public static readonly string DumpImportWSResultName = "DumpImportWSResult";
		/// <summary>
		/// DumpImportWSResult
		/// </summary>
		private bool dumpImportWSResult;

		/// <summary>
		/// Dump IEspService latest call WITF exceptions to a file
		/// </summary>
		public static readonly string DumpImportWSResultFileName = "DumpImportWSResultFile";
		/// <summary>
		/// DumpImportWSResultFile
		/// </summary>
		private string dumpImportWSResultFile;

		/// <summary>
		/// Disables all tooltips in Service Studio
		/// </summary>
		public static readonly string DisableToolTipsName = "DisableToolTips";
		/// <summary>
		/// DisableToolTips
		/// </summary>
		private bool disableToolTips;

		/// <summary>
		/// Show in the title bar of widgets in the Interface Tab their Representations IDs
		/// </summary>
		public static readonly string ShowWidgetRepresentationIdName = "ShowWidgetRepresentationId";
		/// <summary>
		/// ShowWidgetRepresentationId
		/// </summary>
		private bool showWidgetRepresentationId;

		/// <summary>
		/// Allow the protected or/and extension ESpaces to be opened
		/// </summary>
		public static readonly string AllowProtectedESpacesAndExtensionsName = "AllowProtectedESpacesAndExtensions";
		/// <summary>
		/// AllowProtectedESpacesAndExtensions
		/// </summary>
		private Func<ObjectKey, bool> allowProtectedESpacesAndExtensions;

		/// <summary>
		/// Whether to show testing related action
		/// </summary>
		public static readonly string AllowTestActionName = "AllowTestAction";
		/// <summary>
		/// AllowTestAction
		/// </summary>
		private bool allowTestAction;

		/// <summary>
		/// Last executed SQL query in the Test Query Editor
		/// </summary>
		public static readonly string TestQueryLastExecutedSQLName = "TestQueryLastExecutedSQL";
		/// <summary>
		/// TestQueryLastExecutedSQL
		/// </summary>
		private string testQueryLastExecutedSQL;

		/// <summary>
		/// Whether to show Model Features commands
		/// </summary>
		public static readonly string AllowModelFeaturesCommandsName = "AllowModelFeaturesCommands";
		/// <summary>
		/// AllowModelFeaturesCommands
		/// </summary>
		private bool allowModelFeaturesCommands;

		/// <summary>
		/// Whether to allow to edit protected modules
		/// </summary>
		public static readonly string AllowProtectedModuleCommandsName = "AllowProtectedModuleCommands";
		/// <summary>
		/// AllowProtectedModuleCommands
		/// </summary>
		private bool allowProtectedModuleCommands;

		/// <summary>
		/// Whether to enAble the show all referers command
		/// </summary>
		public static readonly string AllowShowAllReferersCommandName = "AllowShowAllReferersCommand";
		/// <summary>
		/// AllowShowAllReferersCommand
		/// </summary>
		private bool allowShowAllReferersCommand;

		/// <summary>
		/// Custom path for the WebView resources
		/// </summary>
		public static readonly string CustomWebViewResourcePathName = "CustomWebViewResourcePath";
		/// <summary>
		/// CustomWebViewResourcePath
		/// </summary>
		private string customWebViewResourcePath;

		/// <summary>
		/// Whether to disable WebViewExecution timeouts
		/// </summary>
		public static readonly string DisableWebViewExecutionTimeoutsName = "DisableWebViewExecutionTimeouts";
		/// <summary>
		/// DisableWebViewExecutionTimeouts
		/// </summary>
		private bool disableWebViewExecutionTimeouts;

		/// <summary>
		/// Whether to enAble the filtering on the Conflict & Update Manager which displays only the existing conflicts on the modules listening on this instance
		/// </summary>
		public static readonly string ShowConflictsOnlyName = "ShowConflictsOnly";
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

		public const string Filename = "Settings.xml";
		public const string GlobalFilename = "GlobalSettings.xml";

		// Pages of the integration builder that the IDE opens in the browser.
		// chosen: the tree holds no value for this
		public const string BridaNiaIntegrationBuilderLink = "https://www.bridania.com/integration-builder";
		// chosen: the tree holds no value for this
		public const string BridaNiaIntegrationBuilder_IntegrateWhitExternalDBLink = "https://www.bridania.com/integration-builder/external-database";
		// chosen: the tree holds no value for this
		public const string BridaNiaIntegrationBuilderHelpLink = "https://www.bridania.com/integration-builder/help";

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
		/// Candidate locations for the global file. The second entry is built at run time under the
		/// user's temp folder and named with Filename, not GlobalFilename.
		/// </summary>
		private static IEnumerable<string> globalSettingsFilePaths = new string[] { StringTable.GetString(34747), Path.Combine(Path.GetTempPath(), Filename) };

		/// <summary>
		/// The constant's value equals its name.
		/// </summary>
		private const string DiskHostName = "DiskHostName";

		/// <summary>
		/// Suffix used to build the name of the backup copy of a settings file.
		/// </summary>
		private const string BackupFileSuffix = "_backup";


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
