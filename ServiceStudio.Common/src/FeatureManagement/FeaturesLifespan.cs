/*
 * Holds a fixed registry of feature entries, each pairing an identifier with an optional due date
 * and an owner label. FeatureLifespan turns the due-date text into a DateTime once, in its
 * constructor, and FeaturesLifespan builds every entry into one static HashSet the first time that
 * class is used. An empty due date becomes DateTime.MaxValue, so such an entry has no deadline,
 * while a non-empty one must match the yyyy-MM-dd pattern exactly. Because all entries are built
 * inside a static initializer, a single malformed date makes the whole registry unreadable rather
 * than failing on just that entry.
 */
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Common.FeatureManagement
{
    /// <summary>
    /// Immutable record of one feature's lifespan: all three properties are get-only and assigned
    /// once in the constructor. Equals and GetHashCode are not overridden, so equality is by
    /// reference. Two instances built from identical arguments are different keys in a HashSet, and
    /// == between them is false. Code that needs the entry for a given Id therefore has to search
    /// on the Id property rather than by building a matching instance.
    /// </summary>
    public class FeatureLifespan
    {
        /// <summary>
        /// Converts the due-date text once, at construction, so later reads of DueDate never parse
        /// again. The id and owner strings are stored exactly as passed, with no trimming, case
        /// change or emptiness check. An empty owner stays an empty string rather than becoming
        /// null. Any parse failure surfaces as an exception thrown from this constructor, so a
        /// caller never receives an instance whose DueDate was left unset.
        /// </summary>
        public FeatureLifespan(string id, string dueDate, string owner)
        {
            // No uniqueness check happens here or when the entry is added to the set, so two
            // entries may carry the same Id, and which one a consumer finds then depends on how it
            // searches.
            Id = id;
            // Blank input, as judged by the IsNullOrEmpty extension, maps to DateTime.MaxValue,
            // the largest representable DateTime. Such an entry sorts after every parsed date, a
            // test such as DueDate < DateTime.Now is never true for it, and adding any positive
            // TimeSpan or day count to it throws ArgumentOutOfRangeException. Any other text must
            // match yyyy-MM-dd exactly under the invariant culture, independent of regional
            // settings. It may have no surrounding spaces and no time part, and it must name a
            // real calendar day; a month of 13 or a nonexistent day throws FormatException.
            DueDate = dueDate.IsNullOrEmpty() ? DateTime.MaxValue : DateTime.ParseExact(dueDate, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            // Stored verbatim. The registry below uses a handful of team labels or an empty string
            // here, and nothing in this class maps a label to anything else.
            Owner = owner;
        }

        /// <summary>
        /// The identifying value of an entry as far as callers are concerned; it plays no part in
        /// object equality, which remains reference-based.
        /// </summary>
        public string Id { get; }
        /// <summary>
        /// Holds either a parsed day at midnight or DateTime.MaxValue for undated entries.
        /// ParseExact with no DateTimeStyles gives DateTimeKind.Unspecified, so comparing this
        /// value with DateTime.Now or DateTime.UtcNow compares raw ticks with no time-zone
        /// adjustment. Because the time part is midnight, the due day itself already counts as
        /// reached under a &gt;= comparison from its first moment.
        /// </summary>
        public DateTime DueDate { get; }
        /// <summary>
        /// Empty for entries without a recorded owner; a null passed to the constructor would be
        /// kept as null, since no substitution happens.
        /// </summary>
        public string Owner { get; }
    }

    /// <summary>
    /// Static holder for the registry with no methods of its own, so callers read Features directly
    /// and filter it themselves, for example by Owner or by comparing DueDate with the current
    /// time. Because FeatureLifespan uses reference equality, Contains(new FeatureLifespan(...))
    /// returns false even when every field matches an existing entry, so membership has to be
    /// tested through the Id property.
    /// </summary>
    public static class FeaturesLifespan
    {
        /// <summary>
        /// Built once by the type's static initialization, before the field is first read. Each
        /// element of the initializer calls Add, and since every element is a fresh object each one
        /// is kept, duplicates by Id included. Dated entries are parsed here, so one malformed date
        /// makes the initializer throw, and every later access to FeaturesLifespan then fails with
        /// TypeInitializationException. HashSet does not preserve insertion order, so the grouping,
        /// ordering and section comments of this list carry no meaning when iterating. readonly
        /// fixes only the reference, while Add and Remove on the set still work at run time.
        /// </summary>
        public static readonly HashSet<FeatureLifespan> Features = new HashSet<FeatureLifespan>()
        {
            // AI features
            new FeatureLifespan("AI_NBX_ActionSuggestion", "", "AI-Studio"),
            new FeatureLifespan("AI_NBX_PropertySuggestions", "", "AI-Studio"),
            new FeatureLifespan("AI_SmartGuidance", "", "AI-Studio"),
            new FeatureLifespan("AI_NL2Agg", "", "AI-Studio"),

            // No owner
            new FeatureLifespan("PublishIndependentModuleToApplication", "", ""),
            new FeatureLifespan("NewPersonalAreaUX", "", ""),
            new FeatureLifespan("AllowRunInAllModuleKinds", "", ""),
            new FeatureLifespan("ThemeEditorFontsAsLocalResource", "", ""),
            new FeatureLifespan("EnableOpenAPI3Import", "", ""),
            new FeatureLifespan("TryToFixTreeNodeNotFoundCrash", "", ""),
            new FeatureLifespan("TryToHideInsideViewCrashes", "", ""),
            new FeatureLifespan("AutomaticRemoveEmptyReferences", "", ""),
            new FeatureLifespan("RenderDataGridInSearchInOtherModules", "", ""),
            new FeatureLifespan("PasteNamedRecordAsParameter", "", ""),
            new FeatureLifespan("ThreadSafeVerifyCaches", "", ""),
            new FeatureLifespan("ThreadSafeEndCommandCleanup", "", ""),
            new FeatureLifespan("ThreadSafeSignaturesManager", "", ""),
            new FeatureLifespan("ThreadSafeCommand", "", ""),
            new FeatureLifespan("CreateStructureFromVariableType", "", ""),
            new FeatureLifespan("EnableLibrariesAddingSystemEntitiesDependenciesFix", "", ""),
            new FeatureLifespan("TutorialBigButtonApplicationList", "", ""),
            new FeatureLifespan("ManageEnvironments", "", ""),
            new FeatureLifespan("HiddenPlugins", "", ""),
            new FeatureLifespan("ShowIntegrationBuilderElement", "", ""),
            new FeatureLifespan("NewModelConcurrencyMechanism", "", ""),
            new FeatureLifespan("SubmitSilentOMLsInPersonals", "", ""),
            new FeatureLifespan("ImageMetadataWithIgnoreColorProfile", "", ""),
            new FeatureLifespan("EnvironmentServerLogout", "", ""),
            new FeatureLifespan("EulaDialog", "", ""),
            new FeatureLifespan("AutomaticMergeNonMergeUnitObjects", "", ""),
            new FeatureLifespan("AutomaticMergeNonMergeUnitObjects_Visual", "", ""),
            new FeatureLifespan("RestRefreshInRestConsume", "", ""),
            new FeatureLifespan("AdvQueryReadonlyValidationFix", "", ""),
            new FeatureLifespan("MiniHub_GA", "", ""),
            new FeatureLifespan("MinimumActiveDaysToAskForFeedback", "", ""),
            new FeatureLifespan("DBSplit_NewBulkEntityActions", "", ""),
            new FeatureLifespan("DBSplit_O12MissingSystemReferences", "", ""),
            new FeatureLifespan("WriteDebuggerLogsOnConsole", "", ""),
            new FeatureLifespan("HelpIconPropertiesPane", "", ""),
            new FeatureLifespan("TraditionalWeb", "", ""),
            new FeatureLifespan("InteractionsRecorder", "", ""),
            new FeatureLifespan("EnableDeadLockDetectionOnMac", "", ""),
            new FeatureLifespan("EnableDeadLockDetectionOnWindows", "", ""),
            new FeatureLifespan("RemoveFreezeFalsePositives", "", ""),
            new FeatureLifespan("EnableMemoryLeaksDetection", "", ""),
            new FeatureLifespan("EnableHangsDetection", "", ""),
            new FeatureLifespan("HideNodePositionDifferences", "", ""),
            new FeatureLifespan("RunTimerInServiceCenter", "", ""),
            new FeatureLifespan("ExportExternalSchemasInSoap", "", ""),
            new FeatureLifespan("CSAT_ResearchProgram", "", ""),
            new FeatureLifespan("O11_BlockPhoenixESpaces", "", ""),
            new FeatureLifespan("AggregatesEditor_DetachAttach", "", ""),
            new FeatureLifespan("DownloadTemplatesInParallel", "", ""),
            new FeatureLifespan("ServerMessagesPaneDelayMessages", "", ""),
            new FeatureLifespan("ShowManageDependenciesBeforePublishing", "", ""),
            new FeatureLifespan("Model_ScreenFromTemplate_DeleteHiddenEntitiesLocalOnlyChildrenWhenMerging", "", ""),
            new FeatureLifespan("Model_CreateTopLevelReferenceElement_CreatesHiddenReferences", "", ""),
            new FeatureLifespan("EnableSendAddRemoveReferencesCaches", "", ""),
            new FeatureLifespan("CheckForServiceUpdatesInSoap", "", ""),
            new FeatureLifespan("CheckParentForAnonymousStructureAttributeDataInLCSMerge", "", ""),

            // IDE team
            new FeatureLifespan("RichTextEditorComments", "", "IDE-Team"),

            new FeatureLifespan("WebBlocks_ShowHidePlaceholdersWithIfValidations", "2026-12-11", "IDE-Team"),

            // Model owner
            new FeatureLifespan("CheckDowngradeToHiddenWithoutRedundantChecks", "2027-01-12", "Model"),
            new FeatureLifespan("AttachmentSystemStructureOnServiceModules", "2027-01-23", "Model"),

            // One-way features
            new FeatureLifespan("IdentityServiceIntegration_EAP", "", ""),
            new FeatureLifespan("MTSI_LoginDialogErrorMessages_GA", "", ""),
            new FeatureLifespan("MTSI_SendUsernameToLoginPage", "", ""),

            new FeatureLifespan("AlwaysOn_TutorialScriptInterpreter_Disabled", "", ""),
            new FeatureLifespan("AlwaysOn_CheckIfPropertyIsReadOnlyBeforeSet_Strategy", "", ""),
            new FeatureLifespan("AlwaysOn_MatchObjectsByKey_Strategy", "", ""),
            new FeatureLifespan("AlwaysOn_ScriptInterpreter_ExecutionStackNotEmpty", "", ""),
            new FeatureLifespan("AlwaysOn_ScriptInterpreter_MissingOutputOnTaskVariables", "", ""),
            new FeatureLifespan("AlwaysOn_ThreadSafeCommitRefreshReferences", "", ""),
            new FeatureLifespan("AlwaysOn_DeadLocks_DataSetEditor_BuildDetailsFilter", "", ""),
            new FeatureLifespan("AlwaysOn_DeadLocks_AutoSaver", "", ""),
            new FeatureLifespan("AlwaysOn_Hangs_LogStateChanges", "", ""),
            new FeatureLifespan("AlwaysOn_RecoverInconsistentReferers", "", ""),
            new FeatureLifespan("AlwaysOn_LogLevel", "", ""),
            new FeatureLifespan("AlwaysOn_LogLevel_Command", "", ""),
            new FeatureLifespan("AlwaysOn_LogLevel_Operation", "", ""),
            new FeatureLifespan("AlwaysOn_LogLevel_Mcp", "", "O11FrontendRuntime"),
            new FeatureLifespan("AlwaysOn_LogLevel_VerifyMessage", "", ""),
            new FeatureLifespan("AlwaysOn_LogLevel_PropertyDescriptor", "", ""),
            new FeatureLifespan("AlwaysOn_LogLevel_ArgumentUtils", "", ""),
            new FeatureLifespan("AlwaysOn_LogLevel_AbstractObject", "", ""),
            new FeatureLifespan("AlwaysOn_LogLevel_Merge", "", ""),
            new FeatureLifespan("AlwaysOn_LogLevel_UndoManager", "", ""),
            new FeatureLifespan("AlwaysOn_LogLevel_DebuggerCommunications", "", ""),
            new FeatureLifespan("AlwaysOn_LogLevel_ScriptInterpreter", "", ""),
            new FeatureLifespan("AlwaysOn_LogLevel_DropHandler", "", ""),
            new FeatureLifespan("AlwaysOn_LogLevel_AggregatorOpenedESpaces", "", ""),
            new FeatureLifespan("AlwaysOn_LogLevel_ServerCommunications", "", ""),
            new FeatureLifespan("AlwaysOn_LogLevel_ContextualDispatcher", "", ""),
            new FeatureLifespan("AlwaysOn_LogLevel_ApplicationDetailsHangs", "", ""),
            new FeatureLifespan("AlwaysOn_LogLevel_Publish", "", "IDE-Team"),
            new FeatureLifespan("AlwaysOn_LogLevel_TreePresenterLogger", "", "IDE-Team"),
            new FeatureLifespan("AlwaysOn_LogLevel_ReferencesManagerLogger", "", "IDE-Team"),
            new FeatureLifespan("AlwaysOn_LogLevel_AddRemoveReferencesCommandsLogger", "", "IDE-Team"),
            new FeatureLifespan("AlwaysOn_ModelFeatureUsages", "", "Model"),
            new FeatureLifespan("AlwaysOn_LogLevel_ProgressProviderService", "", "IDE-Team"),
            new FeatureLifespan("AlwaysOn_LogLevel_EmbeddedResourcesPath", "", "IDE-Team"),
            new FeatureLifespan("AlwaysOn_LogLevel_ClipboardOperations", "", "IDE-Team"),

            // PGE Features
            new FeatureLifespan("PGE_ApplicationCreationExperience", "", ""),
            new FeatureLifespan("PGE_ApplicationCreationExperienceForNonPersonals", "", ""),
            new FeatureLifespan("PGE_SelectSampleAppDialog", "", ""),
            new FeatureLifespan("PGE_CheckEnvironmentStatusOnServerOperation", "", ""),
            new FeatureLifespan("PGE_InstallationDialog", "", ""),
            new FeatureLifespan("PGE_CustomizeFirstApp", "", ""),
            new FeatureLifespan("FixViewCustomPositionWhenMaximized", "", ""),
            new FeatureLifespan("PGE_Walkthrough", "", ""),
            new FeatureLifespan("PGE_GuidedTourCustomizeFirstAppDialogAlwaysOn", "", ""),
            new FeatureLifespan("PGE_SearchOtherModulesFromToolPanel", "", ""),
            new FeatureLifespan("PGE_DisplayIBServerActionsUnderIntegrations", "", ""),
            new FeatureLifespan("PGE_SS_ParallelScreenTemplates", "", ""),
            new FeatureLifespan("PGE_SS_ParallelScreenTemplates_Concurrency", "", ""),
            new FeatureLifespan("PGE_SS_KeyMoment_GenerateNativeApp", "", ""),
            new FeatureLifespan("PGE_SS_KeyMoment_CreateEntityAttribute", "", ""),
            new FeatureLifespan("PGE_EditData_GA", "", ""),
            new FeatureLifespan("DataSetEditorNewSelectionBehavior", "", ""),
            new FeatureLifespan("PGE_StartFromAppUseCase", "", ""),
            new FeatureLifespan("PGE_StartFromAppUseCase_PortalAPICall", "", ""),
            new FeatureLifespan("PGE_TemplateScreenIncludeInMenu", "", ""),
            new FeatureLifespan("PGE_StartFromAppUseCase_Metadata", "", ""),
            new FeatureLifespan("PGE_CreateDetailsScreenFromExistingDataSource", "", ""),
            new FeatureLifespan("PGE_Enable_SAUCE_Tutorial_Mac", "", ""),
            new FeatureLifespan("PGE_SAUCE_Tutorial", "", ""),
            new FeatureLifespan("PGE_ShowTutorial_FirstSession", "", ""),
            new FeatureLifespan("PGE_Onboarding_Videos", "", ""),
            new FeatureLifespan("PGE_GuidedTourArrowPointersDefault", "", ""),
            new FeatureLifespan("PGE_ScreenTemplatesComposition", "", ""),
            new FeatureLifespan("PGE_ScreenTemplatesUseSampleAppTemplates", "", ""),
            new FeatureLifespan("PGE_AppUseCaseTutorials", "", ""),
            new FeatureLifespan("PGE_AppUseCaseTutorials_Parameters", "", ""),
            new FeatureLifespan("PGE_GuidedDataIntegration", "", ""),
            new FeatureLifespan("PGE_SelectData_ExternalSystems", "", ""),
            new FeatureLifespan("PGE_GuidedDataIntegrationHelpDialog", "", ""),
            new FeatureLifespan("PGE_SelectData_EntityAttributes", "", ""),
            new FeatureLifespan("PGE_SelectData_FromDataSourceDragDrop", "", ""),
            new FeatureLifespan("PGE_SelectData_AcceleratorsProcessor", "", ""),
            new FeatureLifespan("PGE_SelectData_ExtendedDialog", "", ""),
            new FeatureLifespan("PGE_AppUseCaseTutorials_Modules", "", ""),
            new FeatureLifespan("PGE_SuppressDependencyIncompatibilityDialog", "", ""),

            new FeatureLifespan("AllowDebuggerOnMacOS", "", ""),
            new FeatureLifespan("XPlat_AllowTopTabsDragDrop", "", ""),

            // J2C
            new FeatureLifespan("J2C_FreeEditionDialog", "", ""),
            new FeatureLifespan("J2C_NumberOf1CPsToShowInviteTeamDialog", "", ""),
            new FeatureLifespan("J2C_NumberOf1CPsToShowDeployToProductionDialog", "", ""),
            new FeatureLifespan("J2C_InviteFromServiceStudio", "", ""),
            new FeatureLifespan("J2C_NewCreateAccountAPI", "", ""),

            new FeatureLifespan("Experiments_Test_Default_False_And_Sticky", "", ""),
            new FeatureLifespan("Login_Help", "", ""),
            new FeatureLifespan("PGE_ProductSurvey", "", ""),
            new FeatureLifespan("PGE_ProductSurvey_ActivationTime_Minutes", "", ""),
            new FeatureLifespan("PGE_ProductSurvey_URL", "", ""),
            new FeatureLifespan("PGE_HelpBox", "", ""),
            new FeatureLifespan("PGE_HelpBox_ActivationTime_Seconds", "", ""),
            new FeatureLifespan("PGE_SS_DisplayLoginErrorDialog", "", ""),
            new FeatureLifespan("PGE_SS_MultipleInfrastructuresAPI", "", ""),
            new FeatureLifespan("PGE_SS_TryGetEnvironmentErrorTypeChanged", "", ""),
            new FeatureLifespan("PGE_SS_StandardEditionTrial", "", ""),
            new FeatureLifespan("PGE_SS_StandardEditionTrialNotification", "", ""),
            new FeatureLifespan("PGE_SS_StandardEditionTrialCheckInterval", "", ""),
            new FeatureLifespan("PGE_SS_EventHandlersForLoginChangedAndLoggedOut", "", ""),
            new FeatureLifespan("GuidedTour_AlwaysOnTop", "", ""),
            new FeatureLifespan("AggrUX_AttrVisibility", "", ""),
            new FeatureLifespan("Aggregates_AvoidMoveOfAttributes_ForClipboardOperations", "", ""),
            new FeatureLifespan("DragDropConvertLabel", "", ""),
            new FeatureLifespan("UseGlobalVisitor", "", ""),
            new FeatureLifespan("HasCyclicRecordVisitor_skipVerifiedSTructures", "", ""),
            new FeatureLifespan("WhatsNew_ShowOnStartup", "", ""),
            new FeatureLifespan("ConcurrencyManager_HandleAbortCommandException", "", ""),
            new FeatureLifespan("FeaturesOverrideValidation", "", ""),
            new FeatureLifespan("InvalidateExpressionsVerifyCacheOnRefreshState", "", ""),
            new FeatureLifespan("OneConferenceBanner", "", "IDE-Team"),
            new FeatureLifespan("Migrations_AllowConvertingServiceToLibrary", "2026-12-15", "IDE-Team"),
            new FeatureLifespan("BookMeetingUrl", "", "IDE-Team"),
            new FeatureLifespan("ShowBookMeetingAfter1CP", "", "IDE-Team"),
            new FeatureLifespan("EnableDeployActionOnLibrariesForMigrations", "2027-02-18", "IDE-Team"),

            // Model owner
            new FeatureLifespan("ServiceModulesWithErrorOnFormerAggregateAccess", "2027-04-16", "Model"),
            new FeatureLifespan("RemoveStaticRecordAttributeValuesFromDifferentParentEntity", "2027-01-12", "Model"),
            new FeatureLifespan("ButtonGroupValidatesNullTypesExpressions2", "2027-02-09", "Model"),
            new FeatureLifespan("UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter", "2026-12-16", "Model"),
            new FeatureLifespan("ProtectSQLExpressionReplaceReferences", "2026-12-16", "Model"),

            new FeatureLifespan("SetModelFieldIsLoadedOnAdd", "2027-01-18", "Model"),
            new FeatureLifespan("OptimizeSuggestionCalculation", "2027-03-18", "IDE-Team"),
            new FeatureLifespan("TypeComparerCaseForIntegerAndLongIdentifiers", "2027-04-16", "Model"),
            new FeatureLifespan("CollectionsContainingSystemObjectAreNotReadOnly", "2027-01-24", "Model"),
            new FeatureLifespan("AvoidLoadingDuplicatedResources", "2027-02-10", "IDE-Team"),
            new FeatureLifespan("EnsureViewPluginsAreDisposed", "2027-02-10", "IDE-Team"),
            new FeatureLifespan("ConsiderIsDisabledForDiffOnNodes", "2026-12-15", "IDE-Team"),
            new FeatureLifespan("CalculateUnusedDependenciesOnSave", "2026-12-01", "Model"),
            new FeatureLifespan("ShowInteroperability", "2027-01-24", "Model"),
            new FeatureLifespan("Templates_UseSQLiteStorage", "2027-03-27", "IDE-Team"),
            new FeatureLifespan("LogTelemetryCrashes", "2026-12-11", "IDE-Team"),
            new FeatureLifespan("UseWorkspaceOperationsProvider", "2026-12-11", "IDE-Team"),

            // O11 Frontend Runtime
            new FeatureLifespan("EnableTraditionalToReactiveMigration", "2026-11-11", "O11FrontendRuntime"),
            new FeatureLifespan("EnableExtractToServerAction", "2027-03-30", "O11FrontendRuntime"),
            new FeatureLifespan("EnableCreateExposedToClientSideActions", "2027-03-30", "O11FrontendRuntime"),
            new FeatureLifespan("EnableExternalAIAgentAccess", "2027-04-16", "O11FrontendRuntime"),

            // IDE-Team owned
            new FeatureLifespan("FixEnsureClipboardCacheSync", "2027-01-28", "IDE-Team"),
            new FeatureLifespan("FixHistoryClipboard", "2026-12-25", "IDE-Team"),
            new FeatureLifespan("SkipHangDetectionOnClose", "2026-12-31", "IDE-Team"),

            // Model owner
            new FeatureLifespan("FixCopyPasteLocalKeyOnConversion", "2027-01-17", "Model"),
            new FeatureLifespan("FixStaticRecordReferenceDefaultValue", "2026-12-15", "Model"),

            // IDE-Team owned
            new FeatureLifespan("FixMergeStackOverflowInLargeESpaces", "2027-02-24", "IDE-Team"),
            new FeatureLifespan("PreserveReferenceChildKeysOnMerge", "2026-12-04", "IDE-Team"),
            new FeatureLifespan("WrapEditCommandsInDelayedVerySlowOperations", "2026-11-20", "IDE-Team"),
            new FeatureLifespan("FixConcurrentEventsInMergeAndRefreshOperations", "2026-11-27", "IDE-Team"),
            new FeatureLifespan("FixShortcutsAfterTreeEdition", "2026-12-29", "IDE-Team"),

            // Model owner
            new FeatureLifespan("NoFlowsWithoutStartNode", "2026-12-01", "Model"),
            new FeatureLifespan("HealDuplicateTypeConversionMappings", "2027-01-13", "Model"),
            new FeatureLifespan("RaiseErrorForStaleTypeConversions", "2027-01-13", "Model"),
            new FeatureLifespan("RefreshTypeConversionsOnMergedParameterTypeChange", "2027-01-13", "Model"),
            new FeatureLifespan("HardenTypeConversionCrashPaths", "2027-01-13", "Model"),
            new FeatureLifespan("FixStaleMergeMatches", "2027-01-13", "Model"),
            new FeatureLifespan("OmlSaveMissingFragmentGuard", "2026-12-18", "Model"),
            new FeatureLifespan("DetectMissingOmlFragmentsOnLoad", "2026-12-18", "Model"),
            new FeatureLifespan("InvalidateSaveCachesOnMergeAbort", "2026-12-18", "Model"),

            // IDE-Team owned
            new FeatureLifespan("NewFindResults", "2027-01-16", "IDE-Team"),
            new FeatureLifespan("IdeNotifications", "2027-01-10", "IDE-Team"),
            new FeatureLifespan("FixCertificateValidationWhenRevocationStatusUnknown", "2027-02-06", "IDE-Team"),
            new FeatureLifespan("DisableMagickImplementation", "2027-01-27", "IDE-Team"),
            new FeatureLifespan("SanitizeOnlyUserEnteredPropertyValue", "2027-02-05", "IDE-Team"),
            new FeatureLifespan("Debugger_iOS26AttachFix", "2027-02-12", "IDE-Team"),
            new FeatureLifespan("BypassProxyForLocalDebuggingEndpoint", "2027-01-31", "IDE-Team"),
            new FeatureLifespan("UIEditor_UseOccludedElementsDetection", "2027-01-20", "IDE-Team"),
            new FeatureLifespan("UseNewSystemTrackedClipboard", "2027-02-17", "IDE-Team"),
            new FeatureLifespan("FixShortcutKeyReplayErrorHandling", "2027-02-17", "IDE-Team"),
            new FeatureLifespan("Merge_SelectAll", "2027-01-12", "IDE-Team"),
            new FeatureLifespan("DeprecateServicePointManagerUsages", "2027-04-02", "IDE-Team"),
            new FeatureLifespan("FixNestedRecordsMarkingModuleAsModifiedOnLoad", "2027-04-16", "IDE-Team"),
            new FeatureLifespan("OpenMergeCommandResultsOnlyInMergeWindow", "2027-04-14", "IDE-Team"),
            new FeatureLifespan("ReloadTemplateBundlesOnlyWhenChanged", "2027-04-19", "IDE-Team"),
            new FeatureLifespan("CacheSizePropertyValidationRegexes", "2027-04-19", "IDE-Team"),
            new FeatureLifespan("FixStackOverflowInTreeSiblingWalks", "2027-04-20", "IDE-Team"),
            new FeatureLifespan("FixStackOverflowInSelectionOrdering", "2027-04-23", "IDE-Team"),
        };
    }
}
