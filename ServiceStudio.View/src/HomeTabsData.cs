/*
 * Defines the plain data shapes for the home tabs: an application's details with its modules and
 * dependencies, the application list states (server info, apps, recent modules and branch-filtered
 * PTA modules), Forge update entries, and a telemetry system event. All of them are structs of
 * auto-properties with lower-camel-case names and no behavior. Any defaults or validation
 * therefore belong to the code that fills them in.
 */
using System;

namespace ServiceStudio.View
{
    public struct ApplicationModule
    {
        public string key { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public bool isHome { get; set; }
        public bool isPublished { get; set; }
        public string status { get; set; }
        public string extraInfo { get; set; }
        public ModuleState state { get; set; }
        public string stateMessage { get; set; }
        public ModuleType type { get; set; }
        /// <summary>
        /// The ActionType values offered for this module row.
        /// </summary>
        public ActionType[] actions { get; set; }
        public bool isReadOnly { get; set; }
    }

    /// <summary>
    /// One dependency of an application. appKey identifies the application depended on, and the
    /// icon fields describe its image.
    /// </summary>
    public struct ApplicationDependency
    {
        public string name { get; set; }
        public string description { get; set; }
        public ViewIcon icon { get; set; }
        public string appKey { get; set; }
        public ApplicationKind kind { get; set; }
        public string iconGeneration { get; set; }
        public bool hasIcon { get; set; }
    }

    /// <summary>
    /// Collects one application's full detail: its metadata, the modules and dependencies arrays,
    /// template and feature flags, the newModuleName and newModuleType pair, the database name and
    /// the PWA status.
    /// </summary>
    public struct ApplicationDetails
    {
        public string name { get; set; }
        public string appKey { get; set; }
        public string description { get; set; }
        public bool isDevelopmentPurpose { get; set; }
        public ApplicationKind kind { get; set; }
        public ApplicationModule[] modules { get; set; }
        public ApplicationDependency[] dependencies { get; set; }
        public string newModuleName { get; set; }
        public NewModuleType newModuleType { get; set; }
        public bool hasIcon { get; set; }
        public string iconGeneration { get; set; }  // used in the icon url as a cache buster parameter
        public ViewIcon icon { get; set; }
        public bool isReadOnly { get; set; }
        public bool hasTemplate { get; set; }
        public string templateName { get; set; }
        public bool canOpenInBrowser { get; set; }
        public bool appCanBeConvertedToService { get; set; }
        public bool isCustomServiceTemplate { get; set; }
        public bool isReactiveEnabled { get; set; }
        public bool isNew { get; set; }
        public bool allowAddDependency { get; set; }
        public bool isIndependentModulesApplication { get; set; }
        public bool isLibrariesAllowed { get; set; }
        public string databaseName { get; set; }
        public string tooltip { get; set; }
        public PwaStatus pwaStatus { get; set; }
        public bool isPWAEnabled { get; set; }        
    }

    /// <summary>
    /// A telemetry event described by label, source, target and context, with free-form string
    /// parameters.
    /// </summary>
    public struct TelemetrySystemEvent
    {
        public string label { get; set; }
        public string source { get; set; }
        public string target { get; set; }
        public string context { get; set; }
        public string[] parameters { get; set; }
    }

    /// <summary>
    /// Login and server details for the application list, with the search filter and two capability
    /// flags.
    /// </summary>
    public struct ApplicationListServerInfoState
    {
        public bool isLoggedIn { get; set; }
        public string serverName { get; set; }
        public string serverAddress { get; set; }
        public string searchFilter { get; set; }
        public bool isForgeUpdatesEnabled { get; set; }
        public bool canInviteMembers { get; set; }
    }

    public struct ApplicationListAppsState
    {
        public ApplicationItem[] applicationsList { get; set; }
    }

    public struct ApplicationListRecentModulesState
    {
        public ModuleItem[] recentModulesList { get; set; }
    }

    public struct BranchEntry
    {
        public string branchId { get; set; }
        public string branchLabel { get; set; }
    }

    /// <summary>
    /// PTA module list together with its versioning and sharing switches. selectedBranch is held as
    /// a string alongside the branchId and branchLabel pairs in branchList.
    /// </summary>
    public struct ApplicationListPTAModulesState
    {
        public bool isPTAVersioningEnabled { get; set; }
        public bool isPTASharingEnabled { get; set; }

        public string selectedBranch { get; set; }
        public BranchEntry[] branchList { get; set; }

        public ModuleItem[] ptaModulesList { get; set; }
    }

    /// <summary>
    /// Forge update entries, plus whether a communication error occurred.
    /// </summary>
    public struct ForgeUpdatesState
    {
        public AppForgeUpdateItem[] updatesList { get; set; }
        
        public bool hadCommunicationError { get; set; }
    }

    public struct ApplicationItem
    {
        public string name { get; set; }
        public string appKey { get; set; }
        public bool isVisible { get; set; }
        public bool isReadOnly { get; set; }
        public bool hasIcon { get; set; }
        public ViewIcon icon { get; set; }
        public string tooltip { get; set; }
        public ApplicationItemKind kind { get; set; }
        public bool isInstalling { get; set; }
        /// <summary>
        /// Installation progress is a double that accompanies isInstalling.
        /// </summary>
        public Double installationProgress { get; set; }
        public bool isApplication { get; set; }
        /// <summary>
        /// generation is a string here, whereas ModuleItem and AppForgeUpdateItem hold it as a
        /// double.
        /// </summary>
        public String generation { get; set; }

        public bool fromForge { get; set; }
        public double lastOpened { get; set; }
    }

    public struct ModuleItem
    {
        public string name { get; set; }
        public string key { get; set; }
        public string applicationName { get; set; }
        public string applicationKey { get; set; }
        public string applicationIcon { get; set; }
        public bool applicationIsIsolated { get; set; }
        public ApplicationItemKind kind { get; set; }
        public bool hasIcon { get; set; }
        public double generation { get; set; }
    }

    /// <summary>
    /// Holds only an action icon and tooltip; it carries none of ModuleItem's fields.
    /// </summary>
    public struct ExtendedModuleItem
    {
        public string actionIcon { get; set; }
        public string actionTooltip { get; set; }
    }

    /// <summary>
    /// A Forge update entry: the module and its application, icon data, install state and a version
    /// string.
    /// </summary>
    public struct AppForgeUpdateItem
    {
        public string name { get; set; }
        public string key { get; set; }
        public string applicationName { get; set; }
        public string applicationKey { get; set; }
        public string applicationIcon { get; set; }
        public ApplicationItemKind kind { get; set; }
        public bool hasIcon { get; set; }
        public Double generation { get; set; }
        public bool isInstalling { get; set; }
        public String version { get; set; }
    }
}
