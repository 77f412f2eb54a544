/*
 * Adds presenter-layer names to the partial Constants class: file dialog descriptors and patterns,
 * names of dialogs, tabs and icons, fragments joined into messages, command captions, texts for
 * generated CRUD wrappers, package status messages and telemetry keys. Most members are `const`,
 * so C# copies their values into each calling assembly at build time, and a changed value reaches
 * a caller only after that caller is rebuilt. The only state is a private static set of entity
 * keys, read through IsEntityRequiringBusinessProcessAPI. The nested Urls and Debugger classes
 * group a few more names under Constants.Urls and Constants.Debugger.
 */
using System.Collections.Generic;
using BridaNia.ObjectKeys;

namespace BridaNia.RuntimeCommon {

    /// <summary>
    /// The rest of Constants: the names, file filters, captions and telemetry keys that the presenter layer (ServiceStudio.Presenter) reads
    /// through the same `Constants` name as the platform constants above.
    /// </summary>
    public static partial class Constants {
        // chosen: the tree holds no value for this (every member of this file)

        public static readonly ObjectKey Template_ExternalWebPortal = ObjectKey.Parse("3f0c9b1e-5d2a-4c7e-9a61-8b4d2e7f1c05");

        // File dialog filters: descriptors (shown) and patterns.
        public const string AllFilterDescriptor = "All Files (*.*)";
        /// <summary>
        /// Each descriptor quotes its pattern in parentheses, as "Modules (*.oml)" does with
        /// "*.oml", so a changed pattern needs its descriptor text changed with it.
        /// </summary>
        public const string AllFilter = "*.*";
        public const string After11EspaceFilterDescriptor = "Modules (*.oml)";
        public const string EspaceFilterDescriptor = "Modules (*.oml)";
        public const string EspaceFilter = "*.oml";
        /// <summary>
        /// Despite its name, this is the descriptor for FlowDiagramFilter on the next line.
        /// </summary>
        public const string OnlineResourcesFilterDescriptor = "Flow Diagrams (*.ofd)";
        public const string FlowDiagramFilter = "*.ofd";
        /// <summary>
        /// Names both module and flow diagram patterns in one descriptor, joined by a semicolon as
        /// in "*.oml;*.ofd".
        /// </summary>
        public const string EsxFilterDescriptor = "Modules and Flow Diagrams (*.oml;*.ofd)";
        public const string AISkillsFilterDescriptor = "AI Skill Descriptors (*.json)";
        public const string AIDescriptorFilter = "*.json";
        /// <summary>
        /// Unlike the descriptors above, these two quote no pattern in parentheses.
        /// </summary>
        public const string EsxOrAIDescriptorFilterDescriptor = "Modules or AI Skill Descriptors";
        public const string OsaiComponentDescriptorFilterDescriptor = "Component Descriptors";
        public const string InstalledExtensionsFilterDescriptor = "Extensions (*.xif)";
        public const string NetExtensionFilter = "*.xif";
        public const string RevisionFilterDescriptor = "Revisions (*.osr)";
        public const string RevisionFilter = "*.osr";
        public const string EnterpriseElementFilterDescriptor = "Enterprise Elements (*.oee)";
        public const string EnterpriseElementFilter = "*.oee";
        public const string FeedbackPackageFilterDescriptor = "Feedback Packages (*.zip)";
        public const string FeedbackPackageFilter = "*.zip";
        public const string TemplateFeedbackFilterDescriptor = "Templates";
        public const string JsonFilesFilterDescriptor = "JSON Files (*.json)";
        public const string JsonFilesFilter = "*.json";
        /// <summary>
        /// These extensions keep their leading dot, unlike the "*."-style patterns above, so they
        /// compare directly with what Path.GetExtension returns for a file name, such as ".dll" for
        /// "a.dll".
        /// </summary>
        public const string WindowsBinaryFilesExtension = ".dll";
        public const string WindowsExecutableFilesExtension = ".exe";
        public const string DEFAULT_EXTENSION_ESPACE_ZIP = ".zip";

        // Dialogs, editors, tabs and icons.
        public const string AboutDialogName = "About";
        public const string SelectComponentIdPrefix = "SelectComponent_";
        public const string StyleEditorName = "StyleEditor";
        public const string ElementIconClass = "Element";
        public const string ApplicationIcon = "Application";
        public const string IntegrationIcon = "Integration";
        public const string FolderExpandedIcon = "FolderExpanded";
        public const string ImportFolderIcon = "ImportFolder";
        /// <summary>
        /// WebTab and Screens hold the same text, "Interface", so any check that compares a tab
        /// caption against either one matches the same tab.
        /// </summary>
        public const string BackendTab = "Logic";
        public const string WebTab = "Interface";
        public const string Screens = "Interface";
        public const string ConnectTab = "Connections";
        public const string TestsTab = "Tests";
        public const string NoneText = "(None)";
        /// <summary>
        /// The leading space lets this text be appended straight after a name: "Name" becomes "Name
        /// (only on the server side)".
        /// </summary>
        public const string OnlyInServerSideText = " (only on the server side)";
        public const string SystemDatabaseName = "(System)";
        public const string TestFlowPrefix = "Test_";
        public const string ObjectTypeString = "Object";
        public const string PluralResourceId = "features";
        public const string SingularResourceId = "feature";
        /// <summary>
        /// A verbatim string, so each backslash stays a single literal backslash in the registry
        /// path; FrameworkValueName is the value read under that key.
        /// </summary>
        public const string FrameworkKeyPath = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\";
        public const string FrameworkValueName = "Release";

        // Texts joined into messages.
        public const string NewLine = "\n";
        /// <summary>
        /// A bare line feed, not the carriage return and line feed pair that Environment.NewLine
        /// gives on Windows.
        /// </summary>
        public const string DoubleBreakLine = "\n\n";
        public const string Dot = ".";
        public const string SubmitCaption = "Submit";
        public const string EmptyResponse = "";
        /// <summary>
        /// Leading spaces let these fragments follow a value directly; for example "12" +
        /// NamedUsersMiddle1 + "50" + NamedUsersMiddle2 gives "12 of 50 named users".
        /// </summary>
        public const string StringEdition = " Edition";
        public const string Consumption = "Consumption";
        public const string PercentagePrefix = "% of ";
        public const string SUSuffix = " used";
        public const string SUSuffixNotOAN = " used";
        public const string NamedUsersMiddle1 = " of ";
        public const string NamedUsersMiddle2 = " named users";
        /// <summary>
        /// .NET custom format strings: the first gives only the year, month and day, and the second
        /// adds the time on a 24-hour clock (HH), so their names are easy to swap by mistake.
        /// </summary>
        public const string DateTimeFormatString = "yyyy-MM-dd";
        public const string DateTimeStringFormat = "yyyy-MM-dd HH:mm:ss";
        public const string ServiceStudioAddReferencesToBPAPIEntities = "Add references to Business Process API entities";
        /// <summary>
        /// The trailing space separates the tag from the message text it is put in front of.
        /// </summary>
        public const string BackendEnvironmentExceptionTag = "[Backend] ";
        public const string BackendEnvironmentExceptionMessagePrefix = "Environment message ";
        /// <summary>
        /// Goes between a label and its value, so "Key" + ": " + "Value" reads "Key: Value".
        /// </summary>
        public const string SeparatorBetweenItemues = ": ";
        public const string CommandExecutedMessage = "Command executed";
        public const string CommandStopDebugQuickKey = "Stop debugging (quick key)";

        // Command names.
        public const string Command_LockModule = "Lock Module";
        /// <summary>
        /// Command_UnlockModule_Process_Msg is the confirmation text shown once this command
        /// completes.
        /// </summary>
        public const string Command_UnlockModule = "Unlock Module";
        public const string Command_UnlockModule_Process_Msg = "The module was unlocked.";
        /// <summary>The key that unlocks a protected module: the vendor key, a placeholder as in BridaNia.Model.Implementation's VendorSecretKey.</summary>
        public const string Command_Unlock_Code = "<VENDOR_SECRET_KEY>";
        public const string Command_CreateCrudWrappersForThisEntity = "Create CRUD Wrappers for This Entity";
        public const string Command_CreateOneEntityWrapper = "Create Entity Wrapper";
        public const string Command_CreateSelectedEntityActionWrappers = "Create Selected Entity Action Wrappers";
        public const string Command_CreateSelectedEntityWrappers = "Create Selected Entity Wrappers";

        // CRUD wrapper generation.
        public const string Entity = "Entity";
        /// <summary>
        /// Texts used in generated CRUD wrapper logic.
        /// </summary>
        public const string EntityIdentifier = "EntityId";
        /// <summary>
        /// TRUE_COND is the text of an always-true condition. LogicAnd is spaced on both sides, so
        /// conditions joined with it read "A and B".
        /// </summary>
        public const string TRUE_COND = "True";
        public const string LogicAnd = " and ";
        public const string DenToIdentifierUserString = "Identifier";
        /// <summary>
        /// The leading space lets the entity name go first: "Customer" + this text gives "Customer
        /// record to create or update".
        /// </summary>
        public const string BridaNiaFramework_Wrapper_InputParameterDescr_11_3 = " record to create or update";
        public const string BridaNiaFramework_Wrapper_OutputParameterDescr_11_3 = " identifier of the created or updated record";
        public const string GenerateUpdateAssignAuditDatesLabel = "Assign audit dates";
        public const string GenerateUpdateNonEntityAuditAssignLabel = "Assign audit attributes";
        public const string GenerateUpdate_Assign_node_label_2 = "Assign";
        public const string GenerateUpdate_if_entity_identifier = "Has identifier?";
        public const string GenerateUpdate_if_mandatory_conditions = "Mandatory attributes filled?";
        /// <summary>
        /// A message is built around the condition text, e.g. prefix + "X" +
        /// INVALID_MANDATORY_VALIDATION_CONDITION gives "Invalid mandatory validation: X is not a
        /// valid condition".
        /// </summary>
        public const string INVALID_MANDATORY_VALIDATION = "Invalid mandatory validation: ";
        public const string INVALID_MANDATORY_VALIDATION_CONDITION = " is not a valid condition";
        public const string VALIDATE_MANDATORY = "Validate mandatory attributes";
        /// <summary>
        /// Each exception name is paired with the message below it; the wrapper texts use the two
        /// together.
        /// </summary>
        public const string UserExceptionGen_Or_Upd_Entity = "InvalidEntity";
        public const string UserExceptionGen_Or_Upd_Entity_Message = "The record is not valid.";
        public const string UserExceptionGen_Or_Upd_Mandatory = "MandatoryAttributeMissing";
        public const string UserExceptionGen_Or_Upd_Mandatory_Message = "A mandatory attribute is empty.";
        public const string WrapperApiWasTooSmartForItself = "Create wrapper";

        // Package information details.
        public const string Info_AppBlocked = "The application is blocked.";
        /// <summary>
        /// Short status sentences, each ending with its own full stop, so callers need not add
        /// punctuation.
        /// </summary>
        public const string Info_AppDeactivated = "The application is deactivated.";
        public const string Info_AppOutdated = "The application is outdated.";
        public const string Info_DependencyNotInstalled_DateDiscovery = "A dependency is not installed.";
        public const string Info_DependencyNotInstalled_EULARefused = "A dependency is not installed: its terms were refused.";
        public const string Info_DependencyNotInstalled_MissingDependency = "A dependency is missing.";

        // Telemetry names and keys.
        public const string CredibilityProductSurveyEvent = "CredibilityProductSurvey";
        /// <summary>
        /// These are the property keys recorded with CredibilityProductSurveyEvent.
        /// </summary>
        public const string CredibilityProductSurveyExposureTimeKey = "ExposureTime";
        public const string CredibilityProductSurveyModeKey = "Mode";
        public const string ShowProductSurveyEventName = "ShowProductSurvey";
        public const string DataSourceCreationResult = "DataSourceCreationResult";
        public const string ParameterDataSourcesFound = "DataSourcesFound";
        public const string TELEMETRY_CONTEXT = "Context";
        /// <summary>
        /// A prefix ending in an underscore, so prefix + "Name" gives "Tree_Name".
        /// </summary>
        public const string TELEMETRY_CONTEXT_PREFIX = "Tree_";
        public const string TELEMETRY_FEATURE = "Feature";
        public const string TELEMETRY_NAME = "Name";
        public const string TELEMETRY_SEARCH_IN_TREE = "SearchInTree";
        public const string TELEMETRY_SEARCH_IN_TREE_HAS_FILTERED_NODE_IN_SELECTION = "HasFilteredNodeInSelection";
        public const string TELEMETRY_SEARCH_IN_TREE_HAS_FILTERED_RESULTS = "HasFilteredResults";
        public const string TELEMETRY_SEARCH_IN_TREE_HAS_FILTER_TEXT = "HasFilterText";
        public const string TELEMETRY_SEARCH_IN_TREE_HAS_SELECTION = "HasSelection";
        public const string TAG_VERIFY = "Verify";
        /// <summary>
        /// Column names for the verification message grid; TELEMETRY_VERIFY_GRID_ICON names the
        /// icon column separately for telemetry.
        /// </summary>
        public const string ESPACE_VERIFY_GRID_COLUMN_IMAGE = "Image";
        public const string ESPACE_VERIFY_GRID_COLUMN_MESSAGE = "Message";
        public const string ESPACE_VERIFY_GRID_COLUMN_HELP = "Help";
        public const string TELEMETRY_VERIFY_GRID_ICON = "Icon";
        public const string TELEMETRY_VERIFY_MESSAGES_TABLE = "VerifyMessages";
        public const string TELEMETRY_VERIFY_MODEL_FEATURE_MESSAGE_ID = "MessageId";
        /// <summary>
        /// Same text as TELEMETRY_FEATURE ("Feature"), so the two keys cannot be told apart in the
        /// recorded data.
        /// </summary>
        public const string TELEMETRY_VERIFY_MODEL_FEATURE_OVER_FEATURE = "Feature";
        public const string TELEMETRY_VERIFY_MODEL_FEATURE_TYPE = "Type";
        public const string TEC_VERIFY_AGGREGATE_REMOVE_ACTION = "AggregateRemove";
        public const string TE_VERIFY_DELETED_ERROR = "VerifyDeletedError";
        public const string TE_VERIFY_NEW_ERROR = "VerifyNewError";
        public const string TE_VERIFY_MODEL_FEATURE_MESSAGE_OPENED = "VerifyModelFeatureMessageOpened";
        public const string TE_VERIFY_MODEL_FEATURE_MESSAGE_CLOSED = "VerifyModelFeatureMessageClosed";

        /// <summary>
        /// The keys of the entities that only a licence with the Business Process API may reference.
        /// </summary>
        private static readonly ISet<ObjectKey> EntitiesRequiringBusinessProcessAPI = new HashSet<ObjectKey>();

        /// <summary>
        /// A null key answers false before the set is consulted. Any other key is looked up with
        /// the HashSet's default comparer, which uses ObjectKey's Equals and GetHashCode.
        /// </summary>
        public static bool IsEntityRequiringBusinessProcessAPI(ObjectKey entityKey) =>
            entityKey != null && EntitiesRequiringBusinessProcessAPI.Contains(entityKey);

        /// <summary>
        /// Holds short view names rather than full addresses. The icon name is the dialog name with
        /// "Icon" appended.
        /// </summary>
        public static class Urls {
            // The IDE's own web views, named the way the other dialog views are.
            public const string NewVersionDialogURL = "NewVersionDialog";
            public const string NewVersionDialogIconURL = "NewVersionDialogIcon";
        }

        public static class Debugger {
            /// <summary>
            /// The name of the built-in variable that holds the current error while debugging.
            /// </summary>
            public const string ErrorTypeBultinVariableName = "Error";
        }
    }
}
