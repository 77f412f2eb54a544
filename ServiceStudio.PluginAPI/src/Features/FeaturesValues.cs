/*
 * Holds a flat catalogue of public string constants, each pairing a name with a lowercase
 * GUID-formatted text value, so other code can refer to a value by name instead of repeating the
 * literal. Nothing here reads, compares or validates the values, and the class has no methods and
 * no instance state. Because the members are const, they are implicitly static and are read as
 * FeaturesValues.Name without creating an object. Blank lines split the list into runs of names,
 * but the compiler ignores that grouping, and declaration order has no effect on any value.
 */
namespace ServiceStudio.PluginAPI.Features {
    /// <summary>
    /// The class is public and non-static, so it can be instantiated, but an instance exposes
    /// nothing: const members are reachable only through the type name, and reaching one through an
    /// instance is a compile error.
    /// </summary>
    public class FeaturesValues {
        /// <summary>
        /// Each value follows the 8-4-4-4-12 hex layout. For this one the groups are 690c4136,
        /// e0cb, 5809, 85e6 and e9a1a29ec223, 36 characters in all, so Guid.Parse would accept it.
        /// Code that compares the text ordinally sees only this exact lowercase string: the
        /// uppercase form 690C4136-E0CB-... is not equal as a string, though both parse to the same
        /// Guid.
        /// </summary>
        public const string AI_NBX_ActionSuggestionKey = "690c4136-e0cb-5809-85e6-e9a1a29ec223";
        /// <summary>
        /// A const string is copied into every assembly compiled against it. A changed value
        /// therefore reaches a caller only after that caller is rebuilt, and a plugin built earlier
        /// keeps using the old text.
        /// </summary>
        public const string AI_NBX_PropertySuggestionsKey = "20cbe921-905c-5ee1-b4d6-5ee43a6de2d1";
        public const string AI_SmartGuidanceKey = "8c0e8a22-d99f-57cf-ae9d-fc23227a007b";
        public const string AI_NL2AggKey = "98d6f699-fd51-53c7-a825-bf4ec6aab72d";
        /// <summary>
        /// The compiler does not require the values to be distinct, so a new constant's value has
        /// to be checked against the whole list by hand. Two names sharing a value could not be
        /// told apart by any code that matches on the string.
        /// </summary>
        public const string PublishIndependentModuleToApplicationKey = "ecc2e883-eb7d-5b37-9f70-773115aedc9c";
        public const string NewPersonalAreaUXKey = "f17b651b-5326-5f22-ab28-cb3484db441e";
        public const string AllowRunInAllModuleKindsKey = "9f196393-5609-548a-adf3-091409c5376c";
        public const string ThemeEditorFontsAsLocalResourceKey = "7217c21f-9fcd-5f7b-bb11-1fb1be6b457d";
        public const string EnableOpenAPI3ImportKey = "f5fcaeed-f2d6-5003-a478-1f787df1776a";
        public const string TryToFixTreeNodeNotFoundCrashKey = "0c585479-58a0-5812-b7fe-cd8865588207";
        public const string TryToHideInsideViewCrashesKey = "af3f4527-cc99-5a51-b1ab-d566f73ea1ef";
        /// <summary>
        /// Renaming a constant breaks every caller at compile time while the value stays the same.
        /// Changing only the value compiles everywhere without warning, so a wrong value shows up
        /// only at run time.
        /// </summary>
        public const string AutomaticRemoveEmptyReferencesKey = "de17b1b1-46d4-5f36-950f-f3f1651a6f9d";
        public const string RenderDataGridInSearchInOtherModulesKey = "c0b76996-ca38-53b5-9cbe-0339296f8683";
        public const string PasteNamedRecordAsParameterKey = "8c160a48-fe4a-5f3b-9eb7-52e22eee1c15";
        /// <summary>
        /// ThreadSafeVerifyCachesKey through ThreadSafeCommandKey share a name prefix only. Each
        /// holds its own unrelated value, and nothing in this class links them or sets an order
        /// among them.
        /// </summary>
        public const string ThreadSafeVerifyCachesKey = "81ae981e-3a7d-5fdc-9e7a-2c54bc410318";
        public const string ThreadSafeEndCommandCleanupKey = "0be118ea-5ea0-58b0-9ca3-66df4b3a14ce";
        public const string ThreadSafeSignaturesManagerKey = "57f10846-5dce-54b9-b207-76279851de36";
        public const string ThreadSafeCommandKey = "73f78bf9-2f80-5ba9-93e8-907816ddb652";
        public const string CreateStructureFromVariableTypeKey = "bdc34939-962b-50db-81d8-4e0817f16a24";
        public const string EnableLibrariesAddingSystemEntitiesDependenciesFixKey = "7fe21780-bf44-50fd-bb5f-a70a5bfb3036";
        public const string TutorialBigButtonApplicationListKey = "c5be1934-f344-5d0c-be06-189b4b4df0ae";
        public const string ManageEnvironmentsKey = "d5cfe4c2-dfe4-5308-bd56-eef2b3e85414";
        public const string HiddenPluginsKey = "51bea581-fd1e-5158-871d-0dce44f9b267";
        public const string ShowIntegrationBuilderElementKey = "eb89f4a1-d615-5a46-a1a4-a841d3d41e7b";
        public const string NewModelConcurrencyMechanismKey = "64b4e254-19bd-571e-b85e-d89ff8a033a3";
        public const string SubmitSilentOMLsInPersonalsKey = "109dad2d-5090-597c-b3e5-d466c0ccb470";
        public const string ImageMetadataWithIgnoreColorProfileKey = "797e4acb-c19c-50d0-91c5-10e4dfdfb88d";
        public const string EnvironmentServerLogoutKey = "fded60b4-bb30-5822-8894-6355affb8c85";
        public const string EulaDialogKey = "939419fa-7484-559e-9af9-370c44d9a918";
        public const string AutomaticMergeNonMergeUnitObjectsKey = "420573e6-8c50-5e27-897a-486204ced4cd";
        /// <summary>
        /// This constant and AutomaticMergeNonMergeUnitObjectsKey just above differ in name only by
        /// the _Visual suffix, yet they hold different values (3595fd77-... against 420573e6-...).
        /// Code that picks one by name never gets the other's value.
        /// </summary>
        public const string AutomaticMergeNonMergeUnitObjects_VisualKey = "3595fd77-9a77-53df-837a-712f561271d1";
        public const string RestRefreshInRestConsumeKey = "65fe477a-c250-5f99-b252-ebeea6e2b8c4";
        public const string AdvQueryReadonlyValidationFixKey = "cd8b07fc-1f9e-553d-a079-e0ae9707c1b0";
        public const string MiniHub_GAKey = "4b58d5ba-41c5-5c2d-b859-4f69d4ff2edd";
        /// <summary>
        /// Despite the count-like name, the constant holds only this identifier text, not a number
        /// of days. Using it where an integer is expected is a compile error.
        /// </summary>
        public const string MinimumActiveDaysToAskForFeedbackKey = "93af7e15-cebe-57bb-a55c-4af60dd8803f";
        public const string DBSplit_NewBulkEntityActionsKey = "cd43ad4e-f268-5059-a4ca-cef832e5c6aa";
        public const string DBSplit_O12MissingSystemReferencesKey = "777615a1-2126-5d93-917d-93bed9056780";
        public const string WriteDebuggerLogsOnConsoleKey = "2413033a-3c91-5c1a-acae-671222441fc4";
        public const string HelpIconPropertiesPaneKey = "80efc595-1bbf-5483-ba27-e66c1d473228";
        public const string TraditionalWebKey = "2aff6889-4022-52c3-883f-265f7cd81912";
        public const string InteractionsRecorderKey = "57617f27-0c1e-5e8f-a014-46f5c3fe6def";
        public const string EnableDeadLockDetectionOnMacKey = "410fe46e-dfcd-5064-bfe9-2593f5b26294";
        /// <summary>
        /// EnableDeadLockDetectionOnMacKey above and this constant hold different values, and
        /// nothing in this class selects between them by operating system.
        /// </summary>
        public const string EnableDeadLockDetectionOnWindowsKey = "72404c48-fa96-50cd-bf02-5e284cf86c75";
        public const string RemoveFreezeFalsePositivesKey = "a8aceb3c-3be5-5d4f-9c4f-57fa3f2a4c1b";
        public const string EnableMemoryLeaksDetectionKey = "9cab8d41-9093-532e-88b4-4a426138eb24";
        public const string EnableHangsDetectionKey = "c981b876-309d-5ab1-9a1f-0332d3caf1ee";
        public const string HideNodePositionDifferencesKey = "6f428d71-938a-5de4-818e-f14d7bdd8fcb";
        public const string RunTimerInServiceCenterKey = "d5e8585b-110c-50d5-ad5c-137d37889bdd";
        public const string ExportExternalSchemasInSoapKey = "66200356-c8e3-525e-b1fb-0d11650d4e1d";
        public const string CSAT_ResearchProgramKey = "febd3774-ab5e-5f78-997a-f3f0d7ffeba2";
        public const string O11_BlockPhoenixESpacesKey = "7f339e73-e343-5a1c-9de4-993500c3cf0c";
        public const string AggregatesEditor_DetachAttachKey = "81f86b2a-9ad6-5cf3-9066-249418334017";
        public const string DownloadTemplatesInParallelKey = "bc369f0b-c615-541b-8f3c-29bd057e233b";
        public const string ServerMessagesPaneDelayMessagesKey = "432fda66-159b-5e25-8533-5d20ad07a9a0";
        public const string ShowManageDependenciesBeforePublishingKey = "0fa53e9b-0627-5377-91e9-c6f213d73122";
        public const string Model_ScreenFromTemplate_DeleteHiddenEntitiesLocalOnlyChildrenWhenMergingKey = "5a307457-9b2a-5ff9-b1b3-b30146e789da";
        public const string Model_CreateTopLevelReferenceElement_CreatesHiddenReferencesKey = "23caa2a3-5b9f-5fd1-a170-81bcf3794a13";
        public const string EnableSendAddRemoveReferencesCachesKey = "c2e31dbf-5539-5bf0-9913-36098ea09974";
        public const string CheckForServiceUpdatesInSoapKey = "04177ca4-8db9-5b0c-974b-ce53d4fcb680";
        public const string CheckParentForAnonymousStructureAttributeDataInLCSMergeKey = "e5537f3c-af2d-566c-a836-949e77ae5870";
        public const string RichTextEditorCommentsKey = "38ab63d6-9416-5d30-99a5-b4149e09fed2";
        public const string WebBlocks_ShowHidePlaceholdersWithIfValidationsKey = "a3965d78-bc65-524d-8a05-7269572558e2";
        public const string CheckDowngradeToHiddenWithoutRedundantChecksKey = "418f661b-d348-5215-a706-f5745ec1dd23";
        public const string AttachmentSystemStructureOnServiceModulesKey = "21969b90-b88d-587f-a5e0-6d1a6e372377";
        public const string IdentityServiceIntegration_EAPKey = "0aedbed2-ebc3-562d-9180-e109764f2a00";
        public const string MTSI_LoginDialogErrorMessages_GAKey = "33e8265c-5130-54b8-bdc4-d6ad6171b58a";
        public const string MTSI_SendUsernameToLoginPageKey = "7e65f914-147b-54d3-8584-f42b7a10447e";

        /// <summary>
        /// The run starting here shares the AlwaysOn_ prefix. The prefix is only part of each name,
        /// so nothing in this class treats these constants differently from the rest.
        /// </summary>
        public const string AlwaysOn_TutorialScriptInterpreter_DisabledKey = "de74abdd-d07d-53ef-9dd3-53fc448320d4";
        public const string AlwaysOn_CheckIfPropertyIsReadOnlyBeforeSet_StrategyKey = "71f6e481-678f-5af1-9fe1-327eb2cc26a1";
        public const string AlwaysOn_MatchObjectsByKey_StrategyKey = "0ec36b91-4bee-5157-9875-aafd722751df";
        public const string AlwaysOn_ScriptInterpreter_ExecutionStackNotEmptyKey = "e37abbcd-2fe9-5a38-90fe-01aa7a31fc51";
        public const string AlwaysOn_ScriptInterpreter_MissingOutputOnTaskVariablesKey = "2f9d2a0e-3c20-5a27-9e9a-c3c1dde7edf8";
        public const string AlwaysOn_ThreadSafeCommitRefreshReferencesKey = "7eefbd44-a247-58b2-a67a-ca2e65fba752";
        public const string AlwaysOn_DeadLocks_DataSetEditor_BuildDetailsFilterKey = "15205479-9cb9-54c6-8a28-19c772ca093a";
        public const string AlwaysOn_DeadLocks_AutoSaverKey = "b1b416f8-0e01-5050-9166-628df1d08237";
        public const string AlwaysOn_Hangs_LogStateChangesKey = "1c800b8c-b7d2-5eae-ae28-3201e14ccaa9";
        public const string AlwaysOn_RecoverInconsistentReferersKey = "a26c179e-26ed-50cc-a5c4-216c4cb65cad";
        /// <summary>
        /// AlwaysOn_LogLevelKey and the AlwaysOn_LogLevel_ names after it are separate constants
        /// with separate values. The shorter name is not a parent or default of the longer ones in
        /// any way the compiler or this class enforces.
        /// </summary>
        public const string AlwaysOn_LogLevelKey = "c51145bd-413a-5a26-a359-5d8ac540844b";
        public const string AlwaysOn_LogLevel_CommandKey = "8c7ef629-c056-540d-b4d7-4e21699d71f5";
        public const string AlwaysOn_LogLevel_OperationKey = "24a90282-74e9-5157-8c35-7d58bbde2485";
        public const string AlwaysOn_LogLevel_McpKey = "1988dccb-cada-5e49-9e71-8aef9499ad9c";
        public const string AlwaysOn_LogLevel_VerifyMessageKey = "643b5013-c2e9-5a71-a639-afbe69953edf";
        public const string AlwaysOn_LogLevel_PropertyDescriptorKey = "3e53875f-ae4a-5a4a-b77d-9d427d2b840e";
        public const string AlwaysOn_LogLevel_ArgumentUtilsKey = "a7db127e-1b6e-5a91-b47e-f5de29aa70d4";
        public const string AlwaysOn_LogLevel_AbstractObjectKey = "30159110-c7d7-59e1-9022-0166c8349297";
        public const string AlwaysOn_LogLevel_MergeKey = "1a206a46-12e0-5ad0-8fbe-34b0a9a5766f";
        public const string AlwaysOn_LogLevel_UndoManagerKey = "475f3c70-4894-52b5-b378-de37ab14ecb2";
        public const string AlwaysOn_LogLevel_DebuggerCommunicationsKey = "16d8e169-a7c1-5bac-a58c-796295c6d36e";
        public const string AlwaysOn_LogLevel_ScriptInterpreterKey = "1f741947-36f7-5d7a-97e7-0557cb027f4a";
        public const string AlwaysOn_LogLevel_DropHandlerKey = "cd48e054-7d5e-594c-96ad-2c139c554412";
        public const string AlwaysOn_LogLevel_AggregatorOpenedESpacesKey = "e262dd62-e7de-5d38-a886-a96f3e401ea2";
        public const string AlwaysOn_LogLevel_ServerCommunicationsKey = "75c68068-b6cf-5275-ada0-adf89df4134e";
        public const string AlwaysOn_LogLevel_ContextualDispatcherKey = "bf44cced-9b2e-5163-80be-668f044f05b7";
        public const string AlwaysOn_LogLevel_ApplicationDetailsHangsKey = "42b89fea-9092-5dd1-9661-96825588081e";
        public const string AlwaysOn_LogLevel_PublishKey = "061e68c5-d3c6-559b-93f8-2607dabd5e65";
        public const string AlwaysOn_LogLevel_TreePresenterLoggerKey = "48d266e0-7bd4-5993-b35d-100582c78e69";
        public const string AlwaysOn_LogLevel_ReferencesManagerLoggerKey = "29a00134-ea5a-5213-b892-3b4a8dbd3636";
        public const string AlwaysOn_LogLevel_AddRemoveReferencesCommandsLoggerKey = "b82815b0-6d91-5365-8555-29d4a33307f6";
        /// <summary>
        /// This entry sits among the AlwaysOn_LogLevel_ names but lacks the LogLevel_ part.
        /// Declaration order has no effect, so its position implies nothing about it.
        /// </summary>
        public const string AlwaysOn_ModelFeatureUsagesKey = "d5ce1704-56dd-56e6-9436-c8b445401c8d";
        public const string AlwaysOn_LogLevel_ProgressProviderServiceKey = "4022d3ac-847b-5107-981a-0fcceed83d9a";
        public const string AlwaysOn_LogLevel_EmbeddedResourcesPathKey = "9d4455d7-67fe-50ed-a396-4a0eebf98bf2";
        public const string AlwaysOn_LogLevel_ClipboardOperationsKey = "cfc3aae3-3559-58ac-b4fa-686033503be7";

        /// <summary>
        /// The PGE_ run begins here. A few names without the prefix, such as
        /// FixViewCustomPositionWhenMaximizedKey and DataSetEditorNewSelectionBehaviorKey, sit
        /// inside it, and placement inside a run carries no meaning.
        /// </summary>
        public const string PGE_ApplicationCreationExperienceKey = "de3651ba-9123-5d06-b88c-25ba6e56409d";
        public const string PGE_ApplicationCreationExperienceForNonPersonalsKey = "fc4c37fe-ff09-5389-b0cc-2bd03c07bea4";
        public const string PGE_SelectSampleAppDialogKey = "49d89c34-651d-5a89-82e9-b125aa927398";
        public const string PGE_CheckEnvironmentStatusOnServerOperationKey = "23f8a345-0f3d-5cc9-a494-401e54d7280b";
        public const string PGE_InstallationDialogKey = "34adcb55-f004-5b39-afd3-ada8ca113845";
        public const string PGE_CustomizeFirstAppKey = "5ed49a40-a8b7-54cc-9e33-0a2f7708e624";
        public const string FixViewCustomPositionWhenMaximizedKey = "a23dcfbf-1036-5fb9-9581-e3f5ee9f0447";
        public const string PGE_WalkthroughKey = "56f9cae4-fa73-5ddf-ba3f-88d9e8a5a339";
        public const string PGE_GuidedTourCustomizeFirstAppDialogAlwaysOnKey = "8cf121c4-6fed-5161-8025-461792c58539";
        public const string PGE_SearchOtherModulesFromToolPanelKey = "b13bad5d-f405-5aaa-9888-c8e1ca3c4fa6";
        public const string PGE_DisplayIBServerActionsUnderIntegrationsKey = "d774b364-1d0d-5afb-831a-220c5f90222e";
        public const string PGE_SS_ParallelScreenTemplatesKey = "b6d5775c-bd26-57b1-93f5-2efc03676289";
        /// <summary>
        /// This name extends the one above with _Concurrency, but it holds a value of its own
        /// (3ec08acd-... against b6d5775c-...). Neither value is derived from the other.
        /// </summary>
        public const string PGE_SS_ParallelScreenTemplates_ConcurrencyKey = "3ec08acd-369b-5891-b201-ad24f77802e6";
        public const string PGE_SS_KeyMoment_GenerateNativeAppKey = "c03ca918-eff8-5da0-8a32-3dba445995b4";
        public const string PGE_SS_KeyMoment_CreateEntityAttributeKey = "cba0a736-3d7e-5ed5-bcde-99187b4afb11";
        public const string PGE_EditData_GAKey = "d3aa4b10-22c0-54e3-aeee-8243e3b55c57";
        public const string DataSetEditorNewSelectionBehaviorKey = "8c8dd69f-39ce-5ae5-8832-687c81f7d140";
        public const string PGE_StartFromAppUseCaseKey = "aa1aa12b-8d51-5f64-a0ca-ba8c64656bdf";
        public const string PGE_StartFromAppUseCase_PortalAPICallKey = "9ca8dcb3-76c0-5aa3-b08c-c8d256306c01";
        public const string PGE_TemplateScreenIncludeInMenuKey = "5ff056cc-ecf1-5650-be72-f21b0e1db844";
        public const string PGE_StartFromAppUseCase_MetadataKey = "af9dc3a9-738f-5229-9471-e76ac841bfdb";
        public const string PGE_CreateDetailsScreenFromExistingDataSourceKey = "3e22b91d-d73f-5152-ac5a-df0ed9fd5aa4";
        public const string PGE_Enable_SAUCE_Tutorial_MacKey = "cfc05fab-70ab-50e5-ac11-a0fe72fc860f";
        public const string PGE_SAUCE_TutorialKey = "12baf950-becc-5f65-88bb-92bec7267ecd";
        public const string PGE_ShowTutorial_FirstSessionKey = "1f80721e-1253-5667-9a6e-4ff175d12a4f";
        public const string PGE_Onboarding_VideosKey = "facce09e-694b-5867-a404-c56623cba603";
        public const string PGE_GuidedTourArrowPointersDefaultKey = "811fed4d-1f93-5a66-87ef-53b9b9ce8b6b";
        public const string PGE_ScreenTemplatesCompositionKey = "d7cf1140-b8ab-5acd-847f-25ef66fbcd92";
        public const string PGE_ScreenTemplatesUseSampleAppTemplatesKey = "86fbb0be-76d9-5daa-a0dc-f69848dd20d8";
        public const string PGE_AppUseCaseTutorialsKey = "3b7ac28c-d1f8-5a4e-b6a3-c21d46d8dd8e";
        public const string PGE_AppUseCaseTutorials_ParametersKey = "cbafc1da-9484-5bed-9f70-f0e19bea7c8c";
        public const string PGE_GuidedDataIntegrationKey = "eeb558ec-ee13-563b-be01-48fa868bc715";
        public const string PGE_SelectData_ExternalSystemsKey = "142f256c-8655-5cd3-9bc6-75674fc87e49";
        public const string PGE_GuidedDataIntegrationHelpDialogKey = "88f24f85-b8a8-518c-a2c7-5955e1573fc4";
        public const string PGE_SelectData_EntityAttributesKey = "b1cdc484-cdb5-5a20-99c8-13d2e10735c7";
        public const string PGE_SelectData_FromDataSourceDragDropKey = "a7babe71-9961-563c-a4df-fba614119b7c";
        public const string PGE_SelectData_AcceleratorsProcessorKey = "67647c6b-fd91-5a91-abff-c99b7800122c";
        public const string PGE_SelectData_ExtendedDialogKey = "89f4e729-0f67-58f6-8bb2-abf0489e671c";
        public const string PGE_AppUseCaseTutorials_ModulesKey = "d71e62b6-b917-5310-8ccf-c20c2d904e54";
        public const string PGE_SuppressDependencyIncompatibilityDialogKey = "5e54540a-1e20-52b6-886c-f5a2e5439a08";

        /// <summary>
        /// Another run starts after the blank line. The XPlat_ and J2C_ prefixes, like the others,
        /// are only text in the names.
        /// </summary>
        public const string AllowDebuggerOnMacOSKey = "40ad0088-7eea-5657-9051-d99bd133295a";
        public const string XPlat_AllowTopTabsDragDropKey = "c299c4aa-ced5-52f5-962a-58c3f9dd7bc9";
        public const string J2C_FreeEditionDialogKey = "f7a00f5f-dc08-54d9-9aac-e693344c3608";
        /// <summary>
        /// Like other count-like names, this and the next constant hold GUID-formatted strings. The
        /// digit in the name is part of the identifier, and nothing here stores a threshold.
        /// </summary>
        public const string J2C_NumberOf1CPsToShowInviteTeamDialogKey = "4a1826d9-c4eb-539d-9932-fe0776fd6104";
        public const string J2C_NumberOf1CPsToShowDeployToProductionDialogKey = "b2870e4a-0425-522a-9f6f-a45c66418337";
        public const string J2C_InviteFromServiceStudioKey = "365d76dd-656a-5dd6-bdac-1eeb5ab06ce8";
        public const string J2C_NewCreateAccountAPIKey = "5c8dc4d8-412d-55c8-ae93-8ecc0d583ddf";

        /// <summary>
        /// The name mentions a default of false, but the constant is a string. Nothing declared in
        /// this class carries a boolean or a default value.
        /// </summary>
        public const string Experiments_Test_Default_False_And_StickyKey = "bc0fbe38-42cb-5510-8a4f-4d0dba62ce92";
        public const string Login_HelpKey = "abb255c6-b990-5702-8ac7-9c566b48bf50";
        public const string PGE_ProductSurveyKey = "d2dab3bd-6c8d-5026-a1de-d9c04315ed96";
        /// <summary>
        /// Minutes here, and Seconds in PGE_HelpBox_ActivationTime_SecondsKey below, are only words
        /// in the names. Both constants are identifier strings, so no unit or duration is stored at
        /// this level.
        /// </summary>
        public const string PGE_ProductSurvey_ActivationTime_MinutesKey = "744d1ab1-a159-53d9-b352-19ffebe7fcf2";
        /// <summary>
        /// The name mentions a URL, but the value is the GUID-formatted text below, not an address.
        /// It would not parse as an absolute URI.
        /// </summary>
        public const string PGE_ProductSurvey_URLKey = "107c2c59-3f89-5fcf-af7b-502299b978b1";
        public const string PGE_HelpBoxKey = "f8e6de85-76a5-5d11-9291-dad0a67489ee";
        public const string PGE_HelpBox_ActivationTime_SecondsKey = "2f11fe50-b159-5333-a439-f760bacb5410";
        public const string PGE_SS_DisplayLoginErrorDialogKey = "b944c83f-e2e3-5721-b5c4-6e222296f4a7";
        public const string PGE_SS_MultipleInfrastructuresAPIKey = "fc4999df-32d6-5847-9e0d-504106e7769a";
        public const string PGE_SS_TryGetEnvironmentErrorTypeChangedKey = "d9694740-e140-5ed2-9070-bf220a6d834f";
        public const string PGE_SS_StandardEditionTrialKey = "78a3b1b7-f259-5d30-b2b0-a5cd63800a92";
        public const string PGE_SS_StandardEditionTrialNotificationKey = "72227d52-d541-586f-9ce9-16ed0b236a0f";
        /// <summary>
        /// CheckInterval names no duration here: the value is a string identifier, and this class
        /// stores no interval.
        /// </summary>
        public const string PGE_SS_StandardEditionTrialCheckIntervalKey = "bcb148c6-3a82-5e52-9fec-7c043ac17cd5";
        public const string PGE_SS_EventHandlersForLoginChangedAndLoggedOutKey = "b01d743a-164b-565a-a6c4-2b1c287ef406";

        public const string GuidedTour_AlwaysOnTopKey = "25ce31b4-5643-5f4d-9d91-9037923eaa64";

        public const string AggrUX_AttrVisibilityKey = "a6d811e8-f984-54cd-940f-9ec42ef06c0c";
        public const string Aggregates_AvoidMoveOfAttributes_ForClipboardOperationsKey = "5adc1b48-2edc-5032-922c-c8cf9431dd1e";

        public const string DragDropConvertLabelKey = "30d7f3aa-8cf2-549e-8339-ac2fdea6181f";
        public const string UseGlobalVisitorKey = "fa40efc4-e58d-5141-8d81-753b9012b3a8";
        /// <summary>
        /// The irregular casing of STructures is part of the identifier, and C# names are
        /// case-sensitive. Callers must spell it exactly this way; a reference ending in
        /// StructuresKey would not compile.
        /// </summary>
        public const string HasCyclicRecordVisitor_skipVerifiedSTructuresKey = "9d062b7b-9289-57e2-a767-c0cb077f6a34";
        public const string WhatsNew_ShowOnStartupKey = "69bf3b42-d82d-5c20-93c7-23570e87fd79";

        public const string ConcurrencyManager_HandleAbortCommandExceptionKey = "8d5f9a90-e141-5e5b-9133-59b222fbcf8f";
        public const string FeaturesOverrideValidationKey = "d137d12b-4625-5252-97b9-b23803e5d9f7";
        public const string InvalidateExpressionsVerifyCacheOnRefreshStateKey = "e4286dfa-d557-53f1-9568-76110aa931e3";
        public const string OneConferenceBannerKey = "4d6eb4d1-410a-5468-823c-1ea520754050";

        public const string Migrations_AllowConvertingServiceToLibraryKey = "6db4cfaf-b0f2-5a17-b9d3-20a88189901c";
        /// <summary>
        /// The name mentions a URL, but the value is only identifier text. It shares no value with
        /// ShowBookMeetingAfter1CPKey below.
        /// </summary>
        public const string BookMeetingUrlKey = "d74c2e81-cdd2-58ee-9ff9-62df4cd77346";
        public const string ShowBookMeetingAfter1CPKey = "d587a3cf-6678-5712-8757-d83bd5983dab";

        public const string EnableDeployActionOnLibrariesForMigrationsKey = "cc5c853d-c7d8-5565-bc47-0d49acb346f1";
        public const string ServiceModulesWithErrorOnFormerAggregateAccessKey = "135a48d2-5725-53c8-bfd2-3317a158581c";
        public const string RemoveStaticRecordAttributeValuesFromDifferentParentEntityKey = "0c44941d-0d48-5164-9f27-0fb761f8cac9";

        /// <summary>
        /// The trailing 2 belongs to the name as it stands. This class has no constant with the
        /// same name minus the digit, so the 2 pairs this entry with nothing here.
        /// </summary>
        public const string ButtonGroupValidatesNullTypesExpressions2Key = "518a8456-7eb6-51f5-b835-11f537508856";
        public const string UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporterKey = "4a9a70b0-fcaf-541c-8021-c074874c8056";
        public const string ProtectSQLExpressionReplaceReferencesKey = "e50c8cbf-d9cc-5bff-be70-90600b9a514d";
        public const string SetModelFieldIsLoadedOnAddKey = "8466ef17-7be2-5596-8412-f689676ac8b3";
        public const string OptimizeSuggestionCalculationKey = "1d261bf4-315e-5e48-a9bb-6bd1d4e7702b";
        public const string TypeComparerCaseForIntegerAndLongIdentifiersKey = "1e15d9dd-cca4-56f3-b8e1-3731372b0120";
        public const string CollectionsContainingSystemObjectAreNotReadOnlyKey = "5803410e-94de-5e1d-9ace-555bcc39c5d4";
        public const string AvoidLoadingDuplicatedResourcesKey = "092a9530-de7b-5df7-adba-2c52b3908237";
        public const string EnsureViewPluginsAreDisposedKey = "3f731fc3-03ed-5268-af52-bd29eef92f6f";
        public const string ConsiderIsDisabledForDiffOnNodesKey = "412607f4-be2b-5efd-80b2-582c5d57b43a";
        public const string CalculateUnusedDependenciesOnSaveKey = "75580c11-9806-5a6c-a639-53f600956055";

        /// <summary>
        /// This last run is the longest. Adding an entry anywhere takes only a new const line,
        /// because no table, switch or array in this class lists the constants and none has to be
        /// kept in step.
        /// </summary>
        public const string ShowInteroperabilityKey = "f891255b-ea72-5e52-95bd-873686b66732";
        public const string Templates_UseSQLiteStorageKey = "2d31ef08-c884-592d-b3aa-81fa07099295";
        public const string LogTelemetryCrashesKey = "32090dda-bc97-57f8-b3a1-3610cc51cd40";
        public const string UseWorkspaceOperationsProviderKey = "59deb58d-b672-5ef4-b194-547c9c85e365";
        public const string EnableTraditionalToReactiveMigrationKey = "1157b9b3-acaa-54f1-8d68-a2d17630de0a";
        public const string EnableExtractToServerActionKey = "80a83d66-a439-51d6-a3a2-5ba8b25270fc";
        public const string EnableCreateExposedToClientSideActionsKey = "857456a7-59b7-5e5c-b03e-280d7b9d94dd";
        public const string EnableExternalAIAgentAccessKey = "e1700eb7-1d61-5ff2-bcdb-04a8ef5f5540";
        public const string FixEnsureClipboardCacheSyncKey = "44b47a74-d1c0-56d5-9923-b91d85584852";
        public const string FixHistoryClipboardKey = "e01c51f0-eb8e-5cc7-91f1-ff171180c60b";
        public const string SkipHangDetectionOnCloseKey = "ec239416-4895-5002-a9dc-2e04d5da95f1";
        public const string FixCopyPasteLocalKeyOnConversionKey = "dbba674a-cbbb-5483-9757-d41de3b32824";
        public const string FixStaticRecordReferenceDefaultValueKey = "5fd36f8a-3d7d-595a-b7b5-46cea221cf78";
        public const string FixMergeStackOverflowInLargeESpacesKey = "f0932d13-d249-51fa-92fb-b595cda413da";
        public const string PreserveReferenceChildKeysOnMergeKey = "4720a796-1fb9-52eb-b962-89c8457c6e65";
        public const string WrapEditCommandsInDelayedVerySlowOperationsKey = "76ca0f45-9947-55f5-a30b-5f4644e0f0f9";
        public const string FixConcurrentEventsInMergeAndRefreshOperationsKey = "555931dd-ab3d-5dd7-ad11-bb364ef9aa01";
        public const string FixShortcutsAfterTreeEditionKey = "60a594a8-9593-5198-b4b8-dd40f607817b";
        public const string NoFlowsWithoutStartNodeKey = "c0374193-691a-539c-883a-2d2bdf2f2df1";
        /// <summary>
        /// This name and the next three all mention type conversions, yet each is an independent
        /// constant. Removing one breaks only code that references that exact name.
        /// </summary>
        public const string HealDuplicateTypeConversionMappingsKey = "84125965-d20b-5954-a049-bbc179be3933";
        public const string RaiseErrorForStaleTypeConversionsKey = "6d9433d3-ab0e-5919-af7d-759c1b088072";
        public const string RefreshTypeConversionsOnMergedParameterTypeChangeKey = "655c8b23-7437-5221-9cfc-18cc3b72d8ca";
        public const string HardenTypeConversionCrashPathsKey = "e3cf003f-affa-5b87-9c44-aaababaaf332";
        public const string FixStaleMergeMatchesKey = "28f00e3a-7ef6-5013-aa11-88631a146d35";
        /// <summary>
        /// This name and DetectMissingOmlFragmentsOnLoadKey below put similar words in different
        /// orders. Lookups go by exact identifier, so a search for one spelling will not find the
        /// other.
        /// </summary>
        public const string OmlSaveMissingFragmentGuardKey = "a766f887-148c-5e41-88ab-a75f31856e6f";
        public const string DetectMissingOmlFragmentsOnLoadKey = "90351677-9c3a-5482-a326-c0450d3a678a";
        public const string InvalidateSaveCachesOnMergeAbortKey = "3eb3c1eb-fbc1-5108-b104-42bb5e5ea050";
        public const string NewFindResultsKey = "480166cc-3b71-59cb-8537-ca542a50c799";
        public const string IdeNotificationsKey = "41aab900-1019-5ee6-8c66-75419eb940c6";
        public const string FixCertificateValidationWhenRevocationStatusUnknownKey = "b7ff0804-6de0-5193-bf59-90bffb1963a6";
        public const string DisableMagickImplementationKey = "b164f06a-8d0f-55f3-b81c-c22235e3ced7";
        public const string SanitizeOnlyUserEnteredPropertyValueKey = "f61205ef-9dde-5cc3-b9db-1a22dbd635d1";
        public const string Debugger_iOS26AttachFixKey = "e71d76d8-c464-50eb-99ef-cff31f4c8f3a";
        public const string BypassProxyForLocalDebuggingEndpointKey = "f432087a-7816-5c54-b72e-aa217a8a032c";
        public const string UIEditor_UseOccludedElementsDetectionKey = "90bd0d37-267e-5ef6-b406-2b6e52220450";
        public const string UseNewSystemTrackedClipboardKey = "247b61bf-0289-57bc-b4ef-3b069708b037";
        public const string FixShortcutKeyReplayErrorHandlingKey = "ac12d94b-c6f5-54f6-a3ab-06ec2015f1d4";
        public const string Merge_SelectAllKey = "7341d8ef-bc20-5228-a980-9ccb727d1fd4";
        public const string DeprecateServicePointManagerUsagesKey = "eb8109c6-1bed-5f77-b082-e2a1a9439690";
        public const string FixNestedRecordsMarkingModuleAsModifiedOnLoadKey = "6a3137b9-9fed-5db9-86d0-30dcc6cd8c89";
        public const string OpenMergeCommandResultsOnlyInMergeWindowKey = "6709ac1b-cb59-51ef-809a-4fa9aecd7dd3";
        public const string ReloadTemplateBundlesOnlyWhenChangedKey = "28d5a699-a59e-53f5-9f5e-8061472ab939";
        public const string CacheSizePropertyValidationRegexesKey = "f8af556c-9c3e-552a-b662-d438a7a0ddcb";
        public const string FixStackOverflowInTreeSiblingWalksKey = "20b94fbf-7dc1-526b-862d-d7d7b61597d7";
        /// <summary>
        /// This value is lowercase too (642ff7e2-...). New values must use the same case, because
        /// code comparing them as ordinal strings treats a different case as a different value,
        /// even though a parsed Guid would be the same.
        /// </summary>
        public const string FixStackOverflowInSelectionOrderingKey = "642ff7e2-5d1d-5d47-83bb-92cdd117b6fe";
    }
}
