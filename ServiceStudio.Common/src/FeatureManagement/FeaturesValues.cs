/*
 * Gives named, typed access to a set of feature toggles kept by the FeatureToggleSet base class.
 * Each toggle is found by a GUID-form string key. The read-only properties pass that key to the
 * base GetValue<T> every time they are read, with T set to bool, int or string. Two static
 * collections list the keys again: Features pairs each key with a boolean flag, and StableFeatures
 * holds a FeatureToggle<T> with a value for each key. Clone builds a new instance from the toggles
 * the base exposes, going through the private constructor. A new toggle needs its constant, a
 * property, a Features entry and a StableFeatures entry, like the keys around it.
 */
using System.Collections.Generic;
using FeatureManagement;
using System.Linq;


namespace ServiceStudio.Common.FeatureManagement
{
    /// <summary>
    /// Inherits toggle storage and GetValue&lt;T&gt; from FeatureToggleSet and adds only accessors,
    /// key constants and two static key listings. The class is not partial, so every member it adds
    /// is shown here.
    /// </summary>
    public class FeaturesValues : FeatureToggleSet
    {
        #region FeaturesKey

        /// <summary>
        /// Each constant is the lookup string for one toggle, written in GUID form, and the block
        /// comment after it gives the readable name. The properties, Features and StableFeatures
        /// all refer to the key through these names, so changing a value here changes the key that
        /// all three use. Two constants with the same value would make their properties pass the
        /// same string to GetValue and read the same toggle. Because they are const, the static
        /// initializers below see their values whatever the field order.
        /// </summary>
        public const string
            AI_NBX_ActionSuggestionKey = "690c4136-e0cb-5809-85e6-e9a1a29ec223" /* "AI_NBX_ActionSuggestion" */,
            AI_NBX_PropertySuggestionsKey = "20cbe921-905c-5ee1-b4d6-5ee43a6de2d1" /* "AI_NBX_PropertySuggestions" */,
            AI_SmartGuidanceKey = "8c0e8a22-d99f-57cf-ae9d-fc23227a007b" /* "AI_SmartGuidance" */,
            AI_NL2AggKey = "98d6f699-fd51-53c7-a825-bf4ec6aab72d" /* "AI_NL2Agg" */,
            PublishIndependentModuleToApplicationKey = "ecc2e883-eb7d-5b37-9f70-773115aedc9c" /* "PublishIndependentModuleToApplication" */,
            NewPersonalAreaUXKey = "f17b651b-5326-5f22-ab28-cb3484db441e" /* "NewPersonalAreaUX" */,
            AllowRunInAllModuleKindsKey = "9f196393-5609-548a-adf3-091409c5376c" /* "AllowRunInAllModuleKinds" */,
            ThemeEditorFontsAsLocalResourceKey = "7217c21f-9fcd-5f7b-bb11-1fb1be6b457d" /* "ThemeEditorFontsAsLocalResource" */,
            EnableOpenAPI3ImportKey = "f5fcaeed-f2d6-5003-a478-1f787df1776a" /* "EnableOpenAPI3Import" */,
            TryToFixTreeNodeNotFoundCrashKey = "0c585479-58a0-5812-b7fe-cd8865588207" /* "TryToFixTreeNodeNotFoundCrash" */,
            TryToHideInsideViewCrashesKey = "af3f4527-cc99-5a51-b1ab-d566f73ea1ef" /* "TryToHideInsideViewCrashes" */,
            AutomaticRemoveEmptyReferencesKey = "de17b1b1-46d4-5f36-950f-f3f1651a6f9d" /* "AutomaticRemoveEmptyReferences" */,
            RenderDataGridInSearchInOtherModulesKey = "c0b76996-ca38-53b5-9cbe-0339296f8683" /* "RenderDataGridInSearchInOtherModules" */,
            PasteNamedRecordAsParameterKey = "8c160a48-fe4a-5f3b-9eb7-52e22eee1c15" /* "PasteNamedRecordAsParameter" */,
            ThreadSafeVerifyCachesKey = "81ae981e-3a7d-5fdc-9e7a-2c54bc410318" /* "ThreadSafeVerifyCaches" */,
            ThreadSafeEndCommandCleanupKey = "0be118ea-5ea0-58b0-9ca3-66df4b3a14ce" /* "ThreadSafeEndCommandCleanup" */,
            ThreadSafeSignaturesManagerKey = "57f10846-5dce-54b9-b207-76279851de36" /* "ThreadSafeSignaturesManager" */,
            ThreadSafeCommandKey = "73f78bf9-2f80-5ba9-93e8-907816ddb652" /* "ThreadSafeCommand" */,
            CreateStructureFromVariableTypeKey = "bdc34939-962b-50db-81d8-4e0817f16a24" /* "CreateStructureFromVariableType" */,
            EnableLibrariesAddingSystemEntitiesDependenciesFixKey = "7fe21780-bf44-50fd-bb5f-a70a5bfb3036" /* "EnableLibrariesAddingSystemEntitiesDependenciesFix" */,
            TutorialBigButtonApplicationListKey = "c5be1934-f344-5d0c-be06-189b4b4df0ae" /* "TutorialBigButtonApplicationList" */,
            ManageEnvironmentsKey = "d5cfe4c2-dfe4-5308-bd56-eef2b3e85414" /* "ManageEnvironments" */,
            HiddenPluginsKey = "51bea581-fd1e-5158-871d-0dce44f9b267" /* "HiddenPlugins" */,
            ShowIntegrationBuilderElementKey = "eb89f4a1-d615-5a46-a1a4-a841d3d41e7b" /* "ShowIntegrationBuilderElement" */,
            NewModelConcurrencyMechanismKey = "64b4e254-19bd-571e-b85e-d89ff8a033a3" /* "NewModelConcurrencyMechanism" */,
            SubmitSilentOMLsInPersonalsKey = "109dad2d-5090-597c-b3e5-d466c0ccb470" /* "SubmitSilentOMLsInPersonals" */,
            ImageMetadataWithIgnoreColorProfileKey = "797e4acb-c19c-50d0-91c5-10e4dfdfb88d" /* "ImageMetadataWithIgnoreColorProfile" */,
            EnvironmentServerLogoutKey = "fded60b4-bb30-5822-8894-6355affb8c85" /* "EnvironmentServerLogout" */,
            EulaDialogKey = "939419fa-7484-559e-9af9-370c44d9a918" /* "EulaDialog" */,
            AutomaticMergeNonMergeUnitObjectsKey = "420573e6-8c50-5e27-897a-486204ced4cd" /* "AutomaticMergeNonMergeUnitObjects" */,
            AutomaticMergeNonMergeUnitObjects_VisualKey = "3595fd77-9a77-53df-837a-712f561271d1" /* "AutomaticMergeNonMergeUnitObjects_Visual" */,
            RestRefreshInRestConsumeKey = "65fe477a-c250-5f99-b252-ebeea6e2b8c4" /* "RestRefreshInRestConsume" */,
            AdvQueryReadonlyValidationFixKey = "cd8b07fc-1f9e-553d-a079-e0ae9707c1b0" /* "AdvQueryReadonlyValidationFix" */,
            MiniHub_GAKey = "4b58d5ba-41c5-5c2d-b859-4f69d4ff2edd" /* "MiniHub_GA" */,
            MinimumActiveDaysToAskForFeedbackKey = "93af7e15-cebe-57bb-a55c-4af60dd8803f" /* "MinimumActiveDaysToAskForFeedback" */,
            DBSplit_NewBulkEntityActionsKey = "cd43ad4e-f268-5059-a4ca-cef832e5c6aa" /* "DBSplit_NewBulkEntityActions" */,
            DBSplit_O12MissingSystemReferencesKey = "777615a1-2126-5d93-917d-93bed9056780" /* "DBSplit_O12MissingSystemReferences" */,
            WriteDebuggerLogsOnConsoleKey = "2413033a-3c91-5c1a-acae-671222441fc4" /* "WriteDebuggerLogsOnConsole" */,
            HelpIconPropertiesPaneKey = "80efc595-1bbf-5483-ba27-e66c1d473228" /* "HelpIconPropertiesPane" */,
            TraditionalWebKey = "2aff6889-4022-52c3-883f-265f7cd81912" /* "TraditionalWeb" */,
            InteractionsRecorderKey = "57617f27-0c1e-5e8f-a014-46f5c3fe6def" /* "InteractionsRecorder" */,
            EnableDeadLockDetectionOnMacKey = "410fe46e-dfcd-5064-bfe9-2593f5b26294" /* "EnableDeadLockDetectionOnMac" */,
            EnableDeadLockDetectionOnWindowsKey = "72404c48-fa96-50cd-bf02-5e284cf86c75" /* "EnableDeadLockDetectionOnWindows" */,
            RemoveFreezeFalsePositivesKey = "a8aceb3c-3be5-5d4f-9c4f-57fa3f2a4c1b" /* "RemoveFreezeFalsePositives" */,
            EnableMemoryLeaksDetectionKey = "9cab8d41-9093-532e-88b4-4a426138eb24" /* "EnableMemoryLeaksDetection" */,
            EnableHangsDetectionKey = "c981b876-309d-5ab1-9a1f-0332d3caf1ee" /* "EnableHangsDetection" */,
            HideNodePositionDifferencesKey = "6f428d71-938a-5de4-818e-f14d7bdd8fcb" /* "HideNodePositionDifferences" */,
            RunTimerInServiceCenterKey = "d5e8585b-110c-50d5-ad5c-137d37889bdd" /* "RunTimerInServiceCenter" */,
            ExportExternalSchemasInSoapKey = "66200356-c8e3-525e-b1fb-0d11650d4e1d" /* "ExportExternalSchemasInSoap" */,
            CSAT_ResearchProgramKey = "febd3774-ab5e-5f78-997a-f3f0d7ffeba2" /* "CSAT_ResearchProgram" */,
            O11_BlockPhoenixESpacesKey = "7f339e73-e343-5a1c-9de4-993500c3cf0c" /* "O11_BlockPhoenixESpaces" */,
            AggregatesEditor_DetachAttachKey = "81f86b2a-9ad6-5cf3-9066-249418334017" /* "AggregatesEditor_DetachAttach" */,
            DownloadTemplatesInParallelKey = "bc369f0b-c615-541b-8f3c-29bd057e233b" /* "DownloadTemplatesInParallel" */,
            ServerMessagesPaneDelayMessagesKey = "432fda66-159b-5e25-8533-5d20ad07a9a0" /* "ServerMessagesPaneDelayMessages" */,
            ShowManageDependenciesBeforePublishingKey = "0fa53e9b-0627-5377-91e9-c6f213d73122" /* "ShowManageDependenciesBeforePublishing" */,
            Model_ScreenFromTemplate_DeleteHiddenEntitiesLocalOnlyChildrenWhenMergingKey = "5a307457-9b2a-5ff9-b1b3-b30146e789da" /* "Model_ScreenFromTemplate_DeleteHiddenEntitiesLocalOnlyChildrenWhenMerging" */,
            Model_CreateTopLevelReferenceElement_CreatesHiddenReferencesKey = "23caa2a3-5b9f-5fd1-a170-81bcf3794a13" /* "Model_CreateTopLevelReferenceElement_CreatesHiddenReferences" */,
            EnableSendAddRemoveReferencesCachesKey = "c2e31dbf-5539-5bf0-9913-36098ea09974" /* "EnableSendAddRemoveReferencesCaches" */,
            CheckForServiceUpdatesInSoapKey = "04177ca4-8db9-5b0c-974b-ce53d4fcb680" /* "CheckForServiceUpdatesInSoap" */,
            CheckParentForAnonymousStructureAttributeDataInLCSMergeKey = "e5537f3c-af2d-566c-a836-949e77ae5870" /* "CheckParentForAnonymousStructureAttributeDataInLCSMerge" */,
            RichTextEditorCommentsKey = "38ab63d6-9416-5d30-99a5-b4149e09fed2" /* "RichTextEditorComments" */,
            WebBlocks_ShowHidePlaceholdersWithIfValidationsKey = "a3965d78-bc65-524d-8a05-7269572558e2" /* "WebBlocks_ShowHidePlaceholdersWithIfValidations" */,
            CheckDowngradeToHiddenWithoutRedundantChecksKey = "418f661b-d348-5215-a706-f5745ec1dd23" /* "CheckDowngradeToHiddenWithoutRedundantChecks" */,
            AttachmentSystemStructureOnServiceModulesKey = "21969b90-b88d-587f-a5e0-6d1a6e372377" /* "AttachmentSystemStructureOnServiceModules" */,
            IdentityServiceIntegration_EAPKey = "0aedbed2-ebc3-562d-9180-e109764f2a00" /* "IdentityServiceIntegration_EAP" */,
            MTSI_LoginDialogErrorMessages_GAKey = "33e8265c-5130-54b8-bdc4-d6ad6171b58a" /* "MTSI_LoginDialogErrorMessages_GA" */,
            MTSI_SendUsernameToLoginPageKey = "7e65f914-147b-54d3-8584-f42b7a10447e" /* "MTSI_SendUsernameToLoginPage" */,
            AlwaysOn_TutorialScriptInterpreter_DisabledKey = "de74abdd-d07d-53ef-9dd3-53fc448320d4" /* "AlwaysOn_TutorialScriptInterpreter_Disabled" */,
            AlwaysOn_CheckIfPropertyIsReadOnlyBeforeSet_StrategyKey = "71f6e481-678f-5af1-9fe1-327eb2cc26a1" /* "AlwaysOn_CheckIfPropertyIsReadOnlyBeforeSet_Strategy" */,
            AlwaysOn_MatchObjectsByKey_StrategyKey = "0ec36b91-4bee-5157-9875-aafd722751df" /* "AlwaysOn_MatchObjectsByKey_Strategy" */,
            AlwaysOn_ScriptInterpreter_ExecutionStackNotEmptyKey = "e37abbcd-2fe9-5a38-90fe-01aa7a31fc51" /* "AlwaysOn_ScriptInterpreter_ExecutionStackNotEmpty" */,
            AlwaysOn_ScriptInterpreter_MissingOutputOnTaskVariablesKey = "2f9d2a0e-3c20-5a27-9e9a-c3c1dde7edf8" /* "AlwaysOn_ScriptInterpreter_MissingOutputOnTaskVariables" */,
            AlwaysOn_ThreadSafeCommitRefreshReferencesKey = "7eefbd44-a247-58b2-a67a-ca2e65fba752" /* "AlwaysOn_ThreadSafeCommitRefreshReferences" */,
            AlwaysOn_DeadLocks_DataSetEditor_BuildDetailsFilterKey = "15205479-9cb9-54c6-8a28-19c772ca093a" /* "AlwaysOn_DeadLocks_DataSetEditor_BuildDetailsFilter" */,
            AlwaysOn_DeadLocks_AutoSaverKey = "b1b416f8-0e01-5050-9166-628df1d08237" /* "AlwaysOn_DeadLocks_AutoSaver" */,
            AlwaysOn_Hangs_LogStateChangesKey = "1c800b8c-b7d2-5eae-ae28-3201e14ccaa9" /* "AlwaysOn_Hangs_LogStateChanges" */,
            AlwaysOn_RecoverInconsistentReferersKey = "a26c179e-26ed-50cc-a5c4-216c4cb65cad" /* "AlwaysOn_RecoverInconsistentReferers" */,
            AlwaysOn_LogLevelKey = "c51145bd-413a-5a26-a359-5d8ac540844b" /* "AlwaysOn_LogLevel" */,
            AlwaysOn_LogLevel_CommandKey = "8c7ef629-c056-540d-b4d7-4e21699d71f5" /* "AlwaysOn_LogLevel_Command" */,
            AlwaysOn_LogLevel_OperationKey = "24a90282-74e9-5157-8c35-7d58bbde2485" /* "AlwaysOn_LogLevel_Operation" */,
            AlwaysOn_LogLevel_McpKey = "1988dccb-cada-5e49-9e71-8aef9499ad9c" /* "AlwaysOn_LogLevel_Mcp" */,
            AlwaysOn_LogLevel_VerifyMessageKey = "643b5013-c2e9-5a71-a639-afbe69953edf" /* "AlwaysOn_LogLevel_VerifyMessage" */,
            AlwaysOn_LogLevel_PropertyDescriptorKey = "3e53875f-ae4a-5a4a-b77d-9d427d2b840e" /* "AlwaysOn_LogLevel_PropertyDescriptor" */,
            AlwaysOn_LogLevel_ArgumentUtilsKey = "a7db127e-1b6e-5a91-b47e-f5de29aa70d4" /* "AlwaysOn_LogLevel_ArgumentUtils" */,
            AlwaysOn_LogLevel_AbstractObjectKey = "30159110-c7d7-59e1-9022-0166c8349297" /* "AlwaysOn_LogLevel_AbstractObject" */,
            AlwaysOn_LogLevel_MergeKey = "1a206a46-12e0-5ad0-8fbe-34b0a9a5766f" /* "AlwaysOn_LogLevel_Merge" */,
            AlwaysOn_LogLevel_UndoManagerKey = "475f3c70-4894-52b5-b378-de37ab14ecb2" /* "AlwaysOn_LogLevel_UndoManager" */,
            AlwaysOn_LogLevel_DebuggerCommunicationsKey = "16d8e169-a7c1-5bac-a58c-796295c6d36e" /* "AlwaysOn_LogLevel_DebuggerCommunications" */,
            AlwaysOn_LogLevel_ScriptInterpreterKey = "1f741947-36f7-5d7a-97e7-0557cb027f4a" /* "AlwaysOn_LogLevel_ScriptInterpreter" */,
            AlwaysOn_LogLevel_DropHandlerKey = "cd48e054-7d5e-594c-96ad-2c139c554412" /* "AlwaysOn_LogLevel_DropHandler" */,
            AlwaysOn_LogLevel_AggregatorOpenedESpacesKey = "e262dd62-e7de-5d38-a886-a96f3e401ea2" /* "AlwaysOn_LogLevel_AggregatorOpenedESpaces" */,
            AlwaysOn_LogLevel_ServerCommunicationsKey = "75c68068-b6cf-5275-ada0-adf89df4134e" /* "AlwaysOn_LogLevel_ServerCommunications" */,
            AlwaysOn_LogLevel_ContextualDispatcherKey = "bf44cced-9b2e-5163-80be-668f044f05b7" /* "AlwaysOn_LogLevel_ContextualDispatcher" */,
            AlwaysOn_LogLevel_ApplicationDetailsHangsKey = "42b89fea-9092-5dd1-9661-96825588081e" /* "AlwaysOn_LogLevel_ApplicationDetailsHangs" */,
            AlwaysOn_LogLevel_PublishKey = "061e68c5-d3c6-559b-93f8-2607dabd5e65" /* "AlwaysOn_LogLevel_Publish" */,
            AlwaysOn_LogLevel_TreePresenterLoggerKey = "48d266e0-7bd4-5993-b35d-100582c78e69" /* "AlwaysOn_LogLevel_TreePresenterLogger" */,
            AlwaysOn_LogLevel_ReferencesManagerLoggerKey = "29a00134-ea5a-5213-b892-3b4a8dbd3636" /* "AlwaysOn_LogLevel_ReferencesManagerLogger" */,
            AlwaysOn_LogLevel_AddRemoveReferencesCommandsLoggerKey = "b82815b0-6d91-5365-8555-29d4a33307f6" /* "AlwaysOn_LogLevel_AddRemoveReferencesCommandsLogger" */,
            AlwaysOn_ModelFeatureUsagesKey = "d5ce1704-56dd-56e6-9436-c8b445401c8d" /* "AlwaysOn_ModelFeatureUsages" */,
            AlwaysOn_LogLevel_ProgressProviderServiceKey = "4022d3ac-847b-5107-981a-0fcceed83d9a" /* "AlwaysOn_LogLevel_ProgressProviderService" */,
            AlwaysOn_LogLevel_EmbeddedResourcesPathKey = "9d4455d7-67fe-50ed-a396-4a0eebf98bf2" /* "AlwaysOn_LogLevel_EmbeddedResourcesPath" */,
            AlwaysOn_LogLevel_ClipboardOperationsKey = "cfc3aae3-3559-58ac-b4fa-686033503be7" /* "AlwaysOn_LogLevel_ClipboardOperations" */,
            PGE_ApplicationCreationExperienceKey = "de3651ba-9123-5d06-b88c-25ba6e56409d" /* "PGE_ApplicationCreationExperience" */,
            PGE_ApplicationCreationExperienceForNonPersonalsKey = "fc4c37fe-ff09-5389-b0cc-2bd03c07bea4" /* "PGE_ApplicationCreationExperienceForNonPersonals" */,
            PGE_SelectSampleAppDialogKey = "49d89c34-651d-5a89-82e9-b125aa927398" /* "PGE_SelectSampleAppDialog" */,
            PGE_CheckEnvironmentStatusOnServerOperationKey = "23f8a345-0f3d-5cc9-a494-401e54d7280b" /* "PGE_CheckEnvironmentStatusOnServerOperation" */,
            PGE_InstallationDialogKey = "34adcb55-f004-5b39-afd3-ada8ca113845" /* "PGE_InstallationDialog" */,
            PGE_CustomizeFirstAppKey = "5ed49a40-a8b7-54cc-9e33-0a2f7708e624" /* "PGE_CustomizeFirstApp" */,
            FixViewCustomPositionWhenMaximizedKey = "a23dcfbf-1036-5fb9-9581-e3f5ee9f0447" /* "FixViewCustomPositionWhenMaximized" */,
            PGE_WalkthroughKey = "56f9cae4-fa73-5ddf-ba3f-88d9e8a5a339" /* "PGE_Walkthrough" */,
            PGE_GuidedTourCustomizeFirstAppDialogAlwaysOnKey = "8cf121c4-6fed-5161-8025-461792c58539" /* "PGE_GuidedTourCustomizeFirstAppDialogAlwaysOn" */,
            PGE_SearchOtherModulesFromToolPanelKey = "b13bad5d-f405-5aaa-9888-c8e1ca3c4fa6" /* "PGE_SearchOtherModulesFromToolPanel" */,
            PGE_DisplayIBServerActionsUnderIntegrationsKey = "d774b364-1d0d-5afb-831a-220c5f90222e" /* "PGE_DisplayIBServerActionsUnderIntegrations" */,
            PGE_SS_ParallelScreenTemplatesKey = "b6d5775c-bd26-57b1-93f5-2efc03676289" /* "PGE_SS_ParallelScreenTemplates" */,
            PGE_SS_ParallelScreenTemplates_ConcurrencyKey = "3ec08acd-369b-5891-b201-ad24f77802e6" /* "PGE_SS_ParallelScreenTemplates_Concurrency" */,
            PGE_SS_KeyMoment_GenerateNativeAppKey = "c03ca918-eff8-5da0-8a32-3dba445995b4" /* "PGE_SS_KeyMoment_GenerateNativeApp" */,
            PGE_SS_KeyMoment_CreateEntityAttributeKey = "cba0a736-3d7e-5ed5-bcde-99187b4afb11" /* "PGE_SS_KeyMoment_CreateEntityAttribute" */,
            PGE_EditData_GAKey = "d3aa4b10-22c0-54e3-aeee-8243e3b55c57" /* "PGE_EditData_GA" */,
            DataSetEditorNewSelectionBehaviorKey = "8c8dd69f-39ce-5ae5-8832-687c81f7d140" /* "DataSetEditorNewSelectionBehavior" */,
            PGE_StartFromAppUseCaseKey = "aa1aa12b-8d51-5f64-a0ca-ba8c64656bdf" /* "PGE_StartFromAppUseCase" */,
            PGE_StartFromAppUseCase_PortalAPICallKey = "9ca8dcb3-76c0-5aa3-b08c-c8d256306c01" /* "PGE_StartFromAppUseCase_PortalAPICall" */,
            PGE_TemplateScreenIncludeInMenuKey = "5ff056cc-ecf1-5650-be72-f21b0e1db844" /* "PGE_TemplateScreenIncludeInMenu" */,
            PGE_StartFromAppUseCase_MetadataKey = "af9dc3a9-738f-5229-9471-e76ac841bfdb" /* "PGE_StartFromAppUseCase_Metadata" */,
            PGE_CreateDetailsScreenFromExistingDataSourceKey = "3e22b91d-d73f-5152-ac5a-df0ed9fd5aa4" /* "PGE_CreateDetailsScreenFromExistingDataSource" */,
            PGE_Enable_SAUCE_Tutorial_MacKey = "cfc05fab-70ab-50e5-ac11-a0fe72fc860f" /* "PGE_Enable_SAUCE_Tutorial_Mac" */,
            PGE_SAUCE_TutorialKey = "12baf950-becc-5f65-88bb-92bec7267ecd" /* "PGE_SAUCE_Tutorial" */,
            PGE_ShowTutorial_FirstSessionKey = "1f80721e-1253-5667-9a6e-4ff175d12a4f" /* "PGE_ShowTutorial_FirstSession" */,
            PGE_Onboarding_VideosKey = "facce09e-694b-5867-a404-c56623cba603" /* "PGE_Onboarding_Videos" */,
            PGE_GuidedTourArrowPointersDefaultKey = "811fed4d-1f93-5a66-87ef-53b9b9ce8b6b" /* "PGE_GuidedTourArrowPointersDefault" */,
            PGE_ScreenTemplatesCompositionKey = "d7cf1140-b8ab-5acd-847f-25ef66fbcd92" /* "PGE_ScreenTemplatesComposition" */,
            PGE_ScreenTemplatesUseSampleAppTemplatesKey = "86fbb0be-76d9-5daa-a0dc-f69848dd20d8" /* "PGE_ScreenTemplatesUseSampleAppTemplates" */,
            PGE_AppUseCaseTutorialsKey = "3b7ac28c-d1f8-5a4e-b6a3-c21d46d8dd8e" /* "PGE_AppUseCaseTutorials" */,
            PGE_AppUseCaseTutorials_ParametersKey = "cbafc1da-9484-5bed-9f70-f0e19bea7c8c" /* "PGE_AppUseCaseTutorials_Parameters" */,
            PGE_GuidedDataIntegrationKey = "eeb558ec-ee13-563b-be01-48fa868bc715" /* "PGE_GuidedDataIntegration" */,
            PGE_SelectData_ExternalSystemsKey = "142f256c-8655-5cd3-9bc6-75674fc87e49" /* "PGE_SelectData_ExternalSystems" */,
            PGE_GuidedDataIntegrationHelpDialogKey = "88f24f85-b8a8-518c-a2c7-5955e1573fc4" /* "PGE_GuidedDataIntegrationHelpDialog" */,
            PGE_SelectData_EntityAttributesKey = "b1cdc484-cdb5-5a20-99c8-13d2e10735c7" /* "PGE_SelectData_EntityAttributes" */,
            PGE_SelectData_FromDataSourceDragDropKey = "a7babe71-9961-563c-a4df-fba614119b7c" /* "PGE_SelectData_FromDataSourceDragDrop" */,
            PGE_SelectData_AcceleratorsProcessorKey = "67647c6b-fd91-5a91-abff-c99b7800122c" /* "PGE_SelectData_AcceleratorsProcessor" */,
            PGE_SelectData_ExtendedDialogKey = "89f4e729-0f67-58f6-8bb2-abf0489e671c" /* "PGE_SelectData_ExtendedDialog" */,
            PGE_AppUseCaseTutorials_ModulesKey = "d71e62b6-b917-5310-8ccf-c20c2d904e54" /* "PGE_AppUseCaseTutorials_Modules" */,
            PGE_SuppressDependencyIncompatibilityDialogKey = "5e54540a-1e20-52b6-886c-f5a2e5439a08" /* "PGE_SuppressDependencyIncompatibilityDialog" */,
            AllowDebuggerOnMacOSKey = "40ad0088-7eea-5657-9051-d99bd133295a" /* "AllowDebuggerOnMacOS" */,
            XPlat_AllowTopTabsDragDropKey = "c299c4aa-ced5-52f5-962a-58c3f9dd7bc9" /* "XPlat_AllowTopTabsDragDrop" */,
            J2C_FreeEditionDialogKey = "f7a00f5f-dc08-54d9-9aac-e693344c3608" /* "J2C_FreeEditionDialog" */,
            J2C_NumberOf1CPsToShowInviteTeamDialogKey = "4a1826d9-c4eb-539d-9932-fe0776fd6104" /* "J2C_NumberOf1CPsToShowInviteTeamDialog" */,
            J2C_NumberOf1CPsToShowDeployToProductionDialogKey = "b2870e4a-0425-522a-9f6f-a45c66418337" /* "J2C_NumberOf1CPsToShowDeployToProductionDialog" */,
            J2C_InviteFromServiceStudioKey = "365d76dd-656a-5dd6-bdac-1eeb5ab06ce8" /* "J2C_InviteFromServiceStudio" */,
            J2C_NewCreateAccountAPIKey = "5c8dc4d8-412d-55c8-ae93-8ecc0d583ddf" /* "J2C_NewCreateAccountAPI" */,
            Experiments_Test_Default_False_And_StickyKey = "bc0fbe38-42cb-5510-8a4f-4d0dba62ce92" /* "Experiments_Test_Default_False_And_Sticky" */,
            Login_HelpKey = "abb255c6-b990-5702-8ac7-9c566b48bf50" /* "Login_Help" */,
            PGE_ProductSurveyKey = "d2dab3bd-6c8d-5026-a1de-d9c04315ed96" /* "PGE_ProductSurvey" */,
            PGE_ProductSurvey_ActivationTime_MinutesKey = "744d1ab1-a159-53d9-b352-19ffebe7fcf2" /* "PGE_ProductSurvey_ActivationTime_Minutes" */,
            PGE_ProductSurvey_URLKey = "107c2c59-3f89-5fcf-af7b-502299b978b1" /* "PGE_ProductSurvey_URL" */,
            PGE_HelpBoxKey = "f8e6de85-76a5-5d11-9291-dad0a67489ee" /* "PGE_HelpBox" */,
            PGE_HelpBox_ActivationTime_SecondsKey = "2f11fe50-b159-5333-a439-f760bacb5410" /* "PGE_HelpBox_ActivationTime_Seconds" */,
            PGE_SS_DisplayLoginErrorDialogKey = "b944c83f-e2e3-5721-b5c4-6e222296f4a7" /* "PGE_SS_DisplayLoginErrorDialog" */,
            PGE_SS_MultipleInfrastructuresAPIKey = "fc4999df-32d6-5847-9e0d-504106e7769a" /* "PGE_SS_MultipleInfrastructuresAPI" */,
            PGE_SS_TryGetEnvironmentErrorTypeChangedKey = "d9694740-e140-5ed2-9070-bf220a6d834f" /* "PGE_SS_TryGetEnvironmentErrorTypeChanged" */,
            PGE_SS_StandardEditionTrialKey = "78a3b1b7-f259-5d30-b2b0-a5cd63800a92" /* "PGE_SS_StandardEditionTrial" */,
            PGE_SS_StandardEditionTrialNotificationKey = "72227d52-d541-586f-9ce9-16ed0b236a0f" /* "PGE_SS_StandardEditionTrialNotification" */,
            PGE_SS_StandardEditionTrialCheckIntervalKey = "bcb148c6-3a82-5e52-9fec-7c043ac17cd5" /* "PGE_SS_StandardEditionTrialCheckInterval" */,
            PGE_SS_EventHandlersForLoginChangedAndLoggedOutKey = "b01d743a-164b-565a-a6c4-2b1c287ef406" /* "PGE_SS_EventHandlersForLoginChangedAndLoggedOut" */,
            GuidedTour_AlwaysOnTopKey = "25ce31b4-5643-5f4d-9d91-9037923eaa64" /* "GuidedTour_AlwaysOnTop" */,
            AggrUX_AttrVisibilityKey = "a6d811e8-f984-54cd-940f-9ec42ef06c0c" /* "AggrUX_AttrVisibility" */,
            Aggregates_AvoidMoveOfAttributes_ForClipboardOperationsKey = "5adc1b48-2edc-5032-922c-c8cf9431dd1e" /* "Aggregates_AvoidMoveOfAttributes_ForClipboardOperations" */,
            DragDropConvertLabelKey = "30d7f3aa-8cf2-549e-8339-ac2fdea6181f" /* "DragDropConvertLabel" */,
            UseGlobalVisitorKey = "fa40efc4-e58d-5141-8d81-753b9012b3a8" /* "UseGlobalVisitor" */,
            HasCyclicRecordVisitor_skipVerifiedSTructuresKey = "9d062b7b-9289-57e2-a767-c0cb077f6a34" /* "HasCyclicRecordVisitor_skipVerifiedSTructures" */,
            WhatsNew_ShowOnStartupKey = "69bf3b42-d82d-5c20-93c7-23570e87fd79" /* "WhatsNew_ShowOnStartup" */,
            ConcurrencyManager_HandleAbortCommandExceptionKey = "8d5f9a90-e141-5e5b-9133-59b222fbcf8f" /* "ConcurrencyManager_HandleAbortCommandException" */,
            FeaturesOverrideValidationKey = "d137d12b-4625-5252-97b9-b23803e5d9f7" /* "FeaturesOverrideValidation" */,
            InvalidateExpressionsVerifyCacheOnRefreshStateKey = "e4286dfa-d557-53f1-9568-76110aa931e3" /* "InvalidateExpressionsVerifyCacheOnRefreshState" */,
            OneConferenceBannerKey = "4d6eb4d1-410a-5468-823c-1ea520754050" /* "OneConferenceBanner" */,
            Migrations_AllowConvertingServiceToLibraryKey = "6db4cfaf-b0f2-5a17-b9d3-20a88189901c" /* "Migrations_AllowConvertingServiceToLibrary" */,
            BookMeetingUrlKey = "d74c2e81-cdd2-58ee-9ff9-62df4cd77346" /* "BookMeetingUrl" */,
            ShowBookMeetingAfter1CPKey = "d587a3cf-6678-5712-8757-d83bd5983dab" /* "ShowBookMeetingAfter1CP" */,
            EnableDeployActionOnLibrariesForMigrationsKey = "cc5c853d-c7d8-5565-bc47-0d49acb346f1" /* "EnableDeployActionOnLibrariesForMigrations" */,
            ServiceModulesWithErrorOnFormerAggregateAccessKey = "135a48d2-5725-53c8-bfd2-3317a158581c" /* "ServiceModulesWithErrorOnFormerAggregateAccess" */,
            RemoveStaticRecordAttributeValuesFromDifferentParentEntityKey = "0c44941d-0d48-5164-9f27-0fb761f8cac9" /* "RemoveStaticRecordAttributeValuesFromDifferentParentEntity" */,
            ButtonGroupValidatesNullTypesExpressions2Key = "518a8456-7eb6-51f5-b835-11f537508856" /* "ButtonGroupValidatesNullTypesExpressions2" */,
            UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporterKey = "4a9a70b0-fcaf-541c-8021-c074874c8056" /* "UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter" */,
            ProtectSQLExpressionReplaceReferencesKey = "e50c8cbf-d9cc-5bff-be70-90600b9a514d" /* "ProtectSQLExpressionReplaceReferences" */,
            SetModelFieldIsLoadedOnAddKey = "8466ef17-7be2-5596-8412-f689676ac8b3" /* "SetModelFieldIsLoadedOnAdd" */,
            OptimizeSuggestionCalculationKey = "1d261bf4-315e-5e48-a9bb-6bd1d4e7702b" /* "OptimizeSuggestionCalculation" */,
            TypeComparerCaseForIntegerAndLongIdentifiersKey = "1e15d9dd-cca4-56f3-b8e1-3731372b0120" /* "TypeComparerCaseForIntegerAndLongIdentifiers" */,
            CollectionsContainingSystemObjectAreNotReadOnlyKey = "5803410e-94de-5e1d-9ace-555bcc39c5d4" /* "CollectionsContainingSystemObjectAreNotReadOnly" */,
            AvoidLoadingDuplicatedResourcesKey = "092a9530-de7b-5df7-adba-2c52b3908237" /* "AvoidLoadingDuplicatedResources" */,
            EnsureViewPluginsAreDisposedKey = "3f731fc3-03ed-5268-af52-bd29eef92f6f" /* "EnsureViewPluginsAreDisposed" */,
            ConsiderIsDisabledForDiffOnNodesKey = "412607f4-be2b-5efd-80b2-582c5d57b43a" /* "ConsiderIsDisabledForDiffOnNodes" */,
            CalculateUnusedDependenciesOnSaveKey = "75580c11-9806-5a6c-a639-53f600956055" /* "CalculateUnusedDependenciesOnSave" */,
            ShowInteroperabilityKey = "f891255b-ea72-5e52-95bd-873686b66732" /* "ShowInteroperability" */,
            Templates_UseSQLiteStorageKey = "2d31ef08-c884-592d-b3aa-81fa07099295" /* "Templates_UseSQLiteStorage" */,
            LogTelemetryCrashesKey = "32090dda-bc97-57f8-b3a1-3610cc51cd40" /* "LogTelemetryCrashes" */,
            UseWorkspaceOperationsProviderKey = "59deb58d-b672-5ef4-b194-547c9c85e365" /* "UseWorkspaceOperationsProvider" */,
            EnableTraditionalToReactiveMigrationKey = "1157b9b3-acaa-54f1-8d68-a2d17630de0a" /* "EnableTraditionalToReactiveMigration" */,
            EnableExtractToServerActionKey = "80a83d66-a439-51d6-a3a2-5ba8b25270fc" /* "EnableExtractToServerAction" */,
            EnableCreateExposedToClientSideActionsKey = "857456a7-59b7-5e5c-b03e-280d7b9d94dd" /* "EnableCreateExposedToClientSideActions" */,
            EnableExternalAIAgentAccessKey = "e1700eb7-1d61-5ff2-bcdb-04a8ef5f5540" /* "EnableExternalAIAgentAccess" */,
            FixEnsureClipboardCacheSyncKey = "44b47a74-d1c0-56d5-9923-b91d85584852" /* "FixEnsureClipboardCacheSync" */,
            FixHistoryClipboardKey = "e01c51f0-eb8e-5cc7-91f1-ff171180c60b" /* "FixHistoryClipboard" */,
            SkipHangDetectionOnCloseKey = "ec239416-4895-5002-a9dc-2e04d5da95f1" /* "SkipHangDetectionOnClose" */,
            FixCopyPasteLocalKeyOnConversionKey = "dbba674a-cbbb-5483-9757-d41de3b32824" /* "FixCopyPasteLocalKeyOnConversion" */,
            FixStaticRecordReferenceDefaultValueKey = "5fd36f8a-3d7d-595a-b7b5-46cea221cf78" /* "FixStaticRecordReferenceDefaultValue" */,
            FixMergeStackOverflowInLargeESpacesKey = "f0932d13-d249-51fa-92fb-b595cda413da" /* "FixMergeStackOverflowInLargeESpaces" */,
            PreserveReferenceChildKeysOnMergeKey = "4720a796-1fb9-52eb-b962-89c8457c6e65" /* "PreserveReferenceChildKeysOnMerge" */,
            WrapEditCommandsInDelayedVerySlowOperationsKey = "76ca0f45-9947-55f5-a30b-5f4644e0f0f9" /* "WrapEditCommandsInDelayedVerySlowOperations" */,
            FixConcurrentEventsInMergeAndRefreshOperationsKey = "555931dd-ab3d-5dd7-ad11-bb364ef9aa01" /* "FixConcurrentEventsInMergeAndRefreshOperations" */,
            FixShortcutsAfterTreeEditionKey = "60a594a8-9593-5198-b4b8-dd40f607817b" /* "FixShortcutsAfterTreeEdition" */,
            NoFlowsWithoutStartNodeKey = "c0374193-691a-539c-883a-2d2bdf2f2df1" /* "NoFlowsWithoutStartNode" */,
            HealDuplicateTypeConversionMappingsKey = "84125965-d20b-5954-a049-bbc179be3933" /* "HealDuplicateTypeConversionMappings" */,
            RaiseErrorForStaleTypeConversionsKey = "6d9433d3-ab0e-5919-af7d-759c1b088072" /* "RaiseErrorForStaleTypeConversions" */,
            RefreshTypeConversionsOnMergedParameterTypeChangeKey = "655c8b23-7437-5221-9cfc-18cc3b72d8ca" /* "RefreshTypeConversionsOnMergedParameterTypeChange" */,
            HardenTypeConversionCrashPathsKey = "e3cf003f-affa-5b87-9c44-aaababaaf332" /* "HardenTypeConversionCrashPaths" */,
            FixStaleMergeMatchesKey = "28f00e3a-7ef6-5013-aa11-88631a146d35" /* "FixStaleMergeMatches" */,
            OmlSaveMissingFragmentGuardKey = "a766f887-148c-5e41-88ab-a75f31856e6f" /* "OmlSaveMissingFragmentGuard" */,
            DetectMissingOmlFragmentsOnLoadKey = "90351677-9c3a-5482-a326-c0450d3a678a" /* "DetectMissingOmlFragmentsOnLoad" */,
            InvalidateSaveCachesOnMergeAbortKey = "3eb3c1eb-fbc1-5108-b104-42bb5e5ea050" /* "InvalidateSaveCachesOnMergeAbort" */,
            NewFindResultsKey = "480166cc-3b71-59cb-8537-ca542a50c799" /* "NewFindResults" */,
            IdeNotificationsKey = "41aab900-1019-5ee6-8c66-75419eb940c6" /* "IdeNotifications" */,
            FixCertificateValidationWhenRevocationStatusUnknownKey = "b7ff0804-6de0-5193-bf59-90bffb1963a6" /* "FixCertificateValidationWhenRevocationStatusUnknown" */,
            DisableMagickImplementationKey = "b164f06a-8d0f-55f3-b81c-c22235e3ced7" /* "DisableMagickImplementation" */,
            SanitizeOnlyUserEnteredPropertyValueKey = "f61205ef-9dde-5cc3-b9db-1a22dbd635d1" /* "SanitizeOnlyUserEnteredPropertyValue" */,
            Debugger_iOS26AttachFixKey = "e71d76d8-c464-50eb-99ef-cff31f4c8f3a" /* "Debugger_iOS26AttachFix" */,
            BypassProxyForLocalDebuggingEndpointKey = "f432087a-7816-5c54-b72e-aa217a8a032c" /* "BypassProxyForLocalDebuggingEndpoint" */,
            UIEditor_UseOccludedElementsDetectionKey = "90bd0d37-267e-5ef6-b406-2b6e52220450" /* "UIEditor_UseOccludedElementsDetection" */,
            UseNewSystemTrackedClipboardKey = "247b61bf-0289-57bc-b4ef-3b069708b037" /* "UseNewSystemTrackedClipboard" */,
            FixShortcutKeyReplayErrorHandlingKey = "ac12d94b-c6f5-54f6-a3ab-06ec2015f1d4" /* "FixShortcutKeyReplayErrorHandling" */,
            Merge_SelectAllKey = "7341d8ef-bc20-5228-a980-9ccb727d1fd4" /* "Merge_SelectAll" */,
            DeprecateServicePointManagerUsagesKey = "eb8109c6-1bed-5f77-b082-e2a1a9439690" /* "DeprecateServicePointManagerUsages" */,
            FixNestedRecordsMarkingModuleAsModifiedOnLoadKey = "6a3137b9-9fed-5db9-86d0-30dcc6cd8c89" /* "FixNestedRecordsMarkingModuleAsModifiedOnLoad" */,
            OpenMergeCommandResultsOnlyInMergeWindowKey = "6709ac1b-cb59-51ef-809a-4fa9aecd7dd3" /* "OpenMergeCommandResultsOnlyInMergeWindow" */,
            ReloadTemplateBundlesOnlyWhenChangedKey = "28d5a699-a59e-53f5-9f5e-8061472ab939" /* "ReloadTemplateBundlesOnlyWhenChanged" */,
            CacheSizePropertyValidationRegexesKey = "f8af556c-9c3e-552a-b662-d438a7a0ddcb" /* "CacheSizePropertyValidationRegexes" */,
            FixStackOverflowInTreeSiblingWalksKey = "20b94fbf-7dc1-526b-862d-d7d7b61597d7" /* "FixStackOverflowInTreeSiblingWalks" */,
            FixStackOverflowInSelectionOrderingKey = "642ff7e2-5d1d-5d47-83bb-92cdd117b6fe" /* "FixStackOverflowInSelectionOrdering" */,
            Merge_CalculateCommonVersionsConsideringDatesKey = "43fdc2fd-0389-4188-a938-5ee145d30e27" /* "Merge_CalculateCommonVersionsConsideringDates" */ /* chosen: the tree holds no value for this */,
            Merge_FixWrongBaseVersionCalculatedAfterRevertsKey = "a50249f2-5296-41b2-a6d1-cd6478627288" /* "Merge_FixWrongBaseVersionCalculatedAfterReverts" */ /* chosen: the tree holds no value for this */,
            OmlStorageReadProtectionKey = "8eb8639b-6bd6-4cd0-acf4-e00f248400c3" /* "OmlStorageReadProtection" */ /* chosen: the tree holds no value for this */,
            FixIdAttributeInEntityActionsKey = "4c56ea8b-1892-4956-a535-6b52ff79ad57" /* "FixIdAttributeInEntityActions" */ /* chosen: the tree holds no value for this */,
            DA_IPA_EnableProspectEngagementBannerKey = "03a71f60-0abe-44cb-b702-aaaeda0d5d67" /* "DA_IPA_EnableProspectEngagementBanner" */ /* chosen: the tree holds no value for this */,
            Merge_PreferenceToEnableZeroMergeKey = "713ac199-3f6f-4674-afca-57d6a0cba261" /* "Merge_PreferenceToEnableZeroMerge" */ /* chosen: the tree holds no value for this */,
            Merge_ZeroMergeKey = "340378e7-4dc2-44b4-879b-c6e07b49def5" /* "Merge_ZeroMerge" */ /* chosen: the tree holds no value for this */;
        #endregion

        /// <summary>
        /// Public constructor that supplies no toggles of its own. It relies on FeatureToggleSet's
        /// parameterless constructor for whatever starting state the base provides.
        /// </summary>
        public FeaturesValues()
        {
        }

        /// <summary>
        /// Passes the given toggle sequence straight to the base constructor. It is private and the
        /// class is not partial, so Clone is its only caller.
        /// </summary>
        private FeaturesValues(IEnumerable<IFeatureToggle> featureToggles)
            : base(featureToggles)
        {
        }

        /// <summary>
        /// Calls GetValue&lt;bool&gt; with the key on every read and caches nothing here.
        /// StableFeatures gives true, and Features also flags the key true.
        /// </summary>
        public bool AI_NBX_ActionSuggestion => GetValue<bool>(AI_NBX_ActionSuggestionKey);

        /// <summary>
        /// StableFeatures gives true, but Features flags the key false, which shows that the two
        /// listings carry independent values.
        /// </summary>
        public bool AI_NBX_PropertySuggestions => GetValue<bool>(AI_NBX_PropertySuggestionsKey);

        /// <summary>
        /// Like AI_NBX_PropertySuggestions, the StableFeatures value is true while the Features
        /// flag is false.
        /// </summary>
        public bool AI_SmartGuidance => GetValue<bool>(AI_SmartGuidanceKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool AI_NL2Agg => GetValue<bool>(AI_NL2AggKey);

        /// <summary>
        /// The reverse of the AI keys: Features flags true but StableFeatures gives false.
        /// </summary>
        public bool PublishIndependentModuleToApplication => GetValue<bool>(PublishIndependentModuleToApplicationKey);

        /// <summary>
        /// Features flags true and StableFeatures gives false.
        /// </summary>
        public bool NewPersonalAreaUX => GetValue<bool>(NewPersonalAreaUXKey);

        /// <summary>
        /// Features flags true and StableFeatures gives false.
        /// </summary>
        public bool AllowRunInAllModuleKinds => GetValue<bool>(AllowRunInAllModuleKindsKey);

        /// <summary>
        /// Features flags true and StableFeatures gives false.
        /// </summary>
        public bool ThemeEditorFontsAsLocalResource => GetValue<bool>(ThemeEditorFontsAsLocalResourceKey);

        /// <summary>
        /// Both listings agree on true for this key.
        /// </summary>
        public bool EnableOpenAPI3Import => GetValue<bool>(EnableOpenAPI3ImportKey);

        /// <summary>
        /// Both listings agree on true.
        /// </summary>
        public bool TryToFixTreeNodeNotFoundCrash => GetValue<bool>(TryToFixTreeNodeNotFoundCrashKey);

        /// <summary>
        /// Both listings agree on true.
        /// </summary>
        public bool TryToHideInsideViewCrashes => GetValue<bool>(TryToHideInsideViewCrashesKey);

        /// <summary>
        /// Features flags true but StableFeatures gives false.
        /// </summary>
        public bool AutomaticRemoveEmptyReferences => GetValue<bool>(AutomaticRemoveEmptyReferencesKey);

        /// <summary>
        /// Features flags true but StableFeatures gives false.
        /// </summary>
        public bool RenderDataGridInSearchInOtherModules => GetValue<bool>(RenderDataGridInSearchInOtherModulesKey);

        /// <summary>
        /// Both listings agree on true.
        /// </summary>
        public bool PasteNamedRecordAsParameter => GetValue<bool>(PasteNamedRecordAsParameterKey);

        /// <summary>
        /// Both listings give false. The same holds for the three ThreadSafe keys that follow.
        /// </summary>
        public bool ThreadSafeVerifyCaches => GetValue<bool>(ThreadSafeVerifyCachesKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool ThreadSafeEndCommandCleanup => GetValue<bool>(ThreadSafeEndCommandCleanupKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool ThreadSafeSignaturesManager => GetValue<bool>(ThreadSafeSignaturesManagerKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool ThreadSafeCommand => GetValue<bool>(ThreadSafeCommandKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool CreateStructureFromVariableType => GetValue<bool>(CreateStructureFromVariableTypeKey);

        /// <summary>
        /// Both listings agree on true.
        /// </summary>
        public bool EnableLibrariesAddingSystemEntitiesDependenciesFix => GetValue<bool>(EnableLibrariesAddingSystemEntitiesDependenciesFixKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool TutorialBigButtonApplicationList => GetValue<bool>(TutorialBigButtonApplicationListKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool ManageEnvironments => GetValue<bool>(ManageEnvironmentsKey);

        /// <summary>
        /// Both listings agree on true.
        /// </summary>
        public bool HiddenPlugins => GetValue<bool>(HiddenPluginsKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool ShowIntegrationBuilderElement => GetValue<bool>(ShowIntegrationBuilderElementKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool NewModelConcurrencyMechanism => GetValue<bool>(NewModelConcurrencyMechanismKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool SubmitSilentOMLsInPersonals => GetValue<bool>(SubmitSilentOMLsInPersonalsKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool ImageMetadataWithIgnoreColorProfile => GetValue<bool>(ImageMetadataWithIgnoreColorProfileKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool EnvironmentServerLogout => GetValue<bool>(EnvironmentServerLogoutKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool EulaDialog => GetValue<bool>(EulaDialogKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false. The _Visual key below has the same
        /// pair.
        /// </summary>
        public bool AutomaticMergeNonMergeUnitObjects => GetValue<bool>(AutomaticMergeNonMergeUnitObjectsKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool AutomaticMergeNonMergeUnitObjects_Visual => GetValue<bool>(AutomaticMergeNonMergeUnitObjects_VisualKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool RestRefreshInRestConsume => GetValue<bool>(RestRefreshInRestConsumeKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool AdvQueryReadonlyValidationFix => GetValue<bool>(AdvQueryReadonlyValidationFixKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool MiniHub_GA => GetValue<bool>(MiniHub_GAKey);

        /// <summary>
        /// One of the int toggles. StableFeatures builds it as FeatureToggle&lt;int&gt; with 7, and
        /// this reads it back with GetValue&lt;int&gt;, so the two type arguments match. Features
        /// still gives the key a boolean flag, false, so that flag is not the toggle's value.
        /// </summary>
        public int MinimumActiveDaysToAskForFeedback => GetValue<int>(MinimumActiveDaysToAskForFeedbackKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool DBSplit_NewBulkEntityActions => GetValue<bool>(DBSplit_NewBulkEntityActionsKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool DBSplit_O12MissingSystemReferences => GetValue<bool>(DBSplit_O12MissingSystemReferencesKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool WriteDebuggerLogsOnConsole => GetValue<bool>(WriteDebuggerLogsOnConsoleKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool HelpIconPropertiesPane => GetValue<bool>(HelpIconPropertiesPaneKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool TraditionalWeb => GetValue<bool>(TraditionalWebKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool InteractionsRecorder => GetValue<bool>(InteractionsRecorderKey);

        /// <summary>
        /// Both listings give false. The Windows key below has the same pair.
        /// </summary>
        public bool EnableDeadLockDetectionOnMac => GetValue<bool>(EnableDeadLockDetectionOnMacKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool EnableDeadLockDetectionOnWindows => GetValue<bool>(EnableDeadLockDetectionOnWindowsKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool RemoveFreezeFalsePositives => GetValue<bool>(RemoveFreezeFalsePositivesKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool EnableMemoryLeaksDetection => GetValue<bool>(EnableMemoryLeaksDetectionKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool EnableHangsDetection => GetValue<bool>(EnableHangsDetectionKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool HideNodePositionDifferences => GetValue<bool>(HideNodePositionDifferencesKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool RunTimerInServiceCenter => GetValue<bool>(RunTimerInServiceCenterKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool ExportExternalSchemasInSoap => GetValue<bool>(ExportExternalSchemasInSoapKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool CSAT_ResearchProgram => GetValue<bool>(CSAT_ResearchProgramKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool O11_BlockPhoenixESpaces => GetValue<bool>(O11_BlockPhoenixESpacesKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool AggregatesEditor_DetachAttach => GetValue<bool>(AggregatesEditor_DetachAttachKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool DownloadTemplatesInParallel => GetValue<bool>(DownloadTemplatesInParallelKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool ServerMessagesPaneDelayMessages => GetValue<bool>(ServerMessagesPaneDelayMessagesKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool ShowManageDependenciesBeforePublishing => GetValue<bool>(ShowManageDependenciesBeforePublishingKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool Model_ScreenFromTemplate_DeleteHiddenEntitiesLocalOnlyChildrenWhenMerging => GetValue<bool>(Model_ScreenFromTemplate_DeleteHiddenEntitiesLocalOnlyChildrenWhenMergingKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool Model_CreateTopLevelReferenceElement_CreatesHiddenReferences => GetValue<bool>(Model_CreateTopLevelReferenceElement_CreatesHiddenReferencesKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool EnableSendAddRemoveReferencesCaches => GetValue<bool>(EnableSendAddRemoveReferencesCachesKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool CheckForServiceUpdatesInSoap => GetValue<bool>(CheckForServiceUpdatesInSoapKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool CheckParentForAnonymousStructureAttributeDataInLCSMerge => GetValue<bool>(CheckParentForAnonymousStructureAttributeDataInLCSMergeKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool RichTextEditorComments => GetValue<bool>(RichTextEditorCommentsKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool WebBlocks_ShowHidePlaceholdersWithIfValidations => GetValue<bool>(WebBlocks_ShowHidePlaceholdersWithIfValidationsKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool CheckDowngradeToHiddenWithoutRedundantChecks => GetValue<bool>(CheckDowngradeToHiddenWithoutRedundantChecksKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool AttachmentSystemStructureOnServiceModules => GetValue<bool>(AttachmentSystemStructureOnServiceModulesKey);

        /// <summary>
        /// Both listings agree on true.
        /// </summary>
        public bool IdentityServiceIntegration_EAP => GetValue<bool>(IdentityServiceIntegration_EAPKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false. The next MTSI key has the same pair.
        /// </summary>
        public bool MTSI_LoginDialogErrorMessages_GA => GetValue<bool>(MTSI_LoginDialogErrorMessages_GAKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool MTSI_SendUsernameToLoginPage => GetValue<bool>(MTSI_SendUsernameToLoginPageKey);

        /// <summary>
        /// The AlwaysOn boolean keys from here to AlwaysOn_RecoverInconsistentReferers give false
        /// in both listings.
        /// </summary>
        public bool AlwaysOn_TutorialScriptInterpreter_Disabled => GetValue<bool>(AlwaysOn_TutorialScriptInterpreter_DisabledKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool AlwaysOn_CheckIfPropertyIsReadOnlyBeforeSet_Strategy => GetValue<bool>(AlwaysOn_CheckIfPropertyIsReadOnlyBeforeSet_StrategyKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool AlwaysOn_MatchObjectsByKey_Strategy => GetValue<bool>(AlwaysOn_MatchObjectsByKey_StrategyKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool AlwaysOn_ScriptInterpreter_ExecutionStackNotEmpty => GetValue<bool>(AlwaysOn_ScriptInterpreter_ExecutionStackNotEmptyKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool AlwaysOn_ScriptInterpreter_MissingOutputOnTaskVariables => GetValue<bool>(AlwaysOn_ScriptInterpreter_MissingOutputOnTaskVariablesKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool AlwaysOn_ThreadSafeCommitRefreshReferences => GetValue<bool>(AlwaysOn_ThreadSafeCommitRefreshReferencesKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool AlwaysOn_DeadLocks_DataSetEditor_BuildDetailsFilter => GetValue<bool>(AlwaysOn_DeadLocks_DataSetEditor_BuildDetailsFilterKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool AlwaysOn_DeadLocks_AutoSaver => GetValue<bool>(AlwaysOn_DeadLocks_AutoSaverKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool AlwaysOn_Hangs_LogStateChanges => GetValue<bool>(AlwaysOn_Hangs_LogStateChangesKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool AlwaysOn_RecoverInconsistentReferers => GetValue<bool>(AlwaysOn_RecoverInconsistentReferersKey);

        /// <summary>
        /// First of the string log-level toggles. GetValue&lt;string&gt; returns the raw text, and
        /// StableFeatures holds "Information", so turning the text into an actual level is up to
        /// the caller. Features flags the key false even though the value is a string.
        /// </summary>
        public string AlwaysOn_LogLevel => GetValue<string>(AlwaysOn_LogLevelKey);

        /// <summary>
        /// StableFeatures holds the string "Information", and the property returns it unparsed.
        /// </summary>
        public string AlwaysOn_LogLevel_Command => GetValue<string>(AlwaysOn_LogLevel_CommandKey);

        /// <summary>
        /// Returns the stored text unparsed. StableFeatures holds "Information".
        /// </summary>
        public string AlwaysOn_LogLevel_Operation => GetValue<string>(AlwaysOn_LogLevel_OperationKey);

        /// <summary>
        /// Returns the stored text unparsed. StableFeatures holds "Information".
        /// </summary>
        public string AlwaysOn_LogLevel_Mcp => GetValue<string>(AlwaysOn_LogLevel_McpKey);

        /// <summary>
        /// Returns the stored text unparsed. StableFeatures holds "Information".
        /// </summary>
        public string AlwaysOn_LogLevel_VerifyMessage => GetValue<string>(AlwaysOn_LogLevel_VerifyMessageKey);

        /// <summary>
        /// Returns the stored text unparsed. StableFeatures holds "Information".
        /// </summary>
        public string AlwaysOn_LogLevel_PropertyDescriptor => GetValue<string>(AlwaysOn_LogLevel_PropertyDescriptorKey);

        /// <summary>
        /// Returns the stored text unparsed. StableFeatures holds "Information".
        /// </summary>
        public string AlwaysOn_LogLevel_ArgumentUtils => GetValue<string>(AlwaysOn_LogLevel_ArgumentUtilsKey);

        /// <summary>
        /// Returns the stored text unparsed. StableFeatures holds "Information".
        /// </summary>
        public string AlwaysOn_LogLevel_AbstractObject => GetValue<string>(AlwaysOn_LogLevel_AbstractObjectKey);

        /// <summary>
        /// Returns the stored text unparsed. StableFeatures holds "Information".
        /// </summary>
        public string AlwaysOn_LogLevel_Merge => GetValue<string>(AlwaysOn_LogLevel_MergeKey);

        /// <summary>
        /// Returns the stored text unparsed. StableFeatures holds "Information".
        /// </summary>
        public string AlwaysOn_LogLevel_UndoManager => GetValue<string>(AlwaysOn_LogLevel_UndoManagerKey);

        /// <summary>
        /// Returns the stored text unparsed. StableFeatures holds "Information".
        /// </summary>
        public string AlwaysOn_LogLevel_DebuggerCommunications => GetValue<string>(AlwaysOn_LogLevel_DebuggerCommunicationsKey);

        /// <summary>
        /// Returns the stored text unparsed. StableFeatures holds "Information".
        /// </summary>
        public string AlwaysOn_LogLevel_ScriptInterpreter => GetValue<string>(AlwaysOn_LogLevel_ScriptInterpreterKey);

        /// <summary>
        /// Returns the stored text unparsed. StableFeatures holds "Information".
        /// </summary>
        public string AlwaysOn_LogLevel_DropHandler => GetValue<string>(AlwaysOn_LogLevel_DropHandlerKey);

        /// <summary>
        /// Returns the stored text unparsed. StableFeatures holds "Information".
        /// </summary>
        public string AlwaysOn_LogLevel_AggregatorOpenedESpaces => GetValue<string>(AlwaysOn_LogLevel_AggregatorOpenedESpacesKey);

        /// <summary>
        /// Returns the stored text unparsed. StableFeatures holds "Information".
        /// </summary>
        public string AlwaysOn_LogLevel_ServerCommunications => GetValue<string>(AlwaysOn_LogLevel_ServerCommunicationsKey);

        /// <summary>
        /// Returns the stored text unparsed. StableFeatures holds "Information".
        /// </summary>
        public string AlwaysOn_LogLevel_ContextualDispatcher => GetValue<string>(AlwaysOn_LogLevel_ContextualDispatcherKey);

        /// <summary>
        /// Returns the stored text unparsed. StableFeatures holds "Information".
        /// </summary>
        public string AlwaysOn_LogLevel_ApplicationDetailsHangs => GetValue<string>(AlwaysOn_LogLevel_ApplicationDetailsHangsKey);

        /// <summary>
        /// Returns the stored text unparsed. StableFeatures holds "Information".
        /// </summary>
        public string AlwaysOn_LogLevel_Publish => GetValue<string>(AlwaysOn_LogLevel_PublishKey);

        /// <summary>
        /// Returns the stored text unparsed. StableFeatures holds "Information".
        /// </summary>
        public string AlwaysOn_LogLevel_TreePresenterLogger => GetValue<string>(AlwaysOn_LogLevel_TreePresenterLoggerKey);

        /// <summary>
        /// Returns the stored text unparsed. StableFeatures holds "Information".
        /// </summary>
        public string AlwaysOn_LogLevel_ReferencesManagerLogger => GetValue<string>(AlwaysOn_LogLevel_ReferencesManagerLoggerKey);

        /// <summary>
        /// Returns the stored text unparsed. StableFeatures holds "Information".
        /// </summary>
        public string AlwaysOn_LogLevel_AddRemoveReferencesCommandsLogger => GetValue<string>(AlwaysOn_LogLevel_AddRemoveReferencesCommandsLoggerKey);

        /// <summary>
        /// A string toggle among the log levels that differs from its neighbours: StableFeatures
        /// holds "None" here, not "Information".
        /// </summary>
        public string AlwaysOn_ModelFeatureUsages => GetValue<string>(AlwaysOn_ModelFeatureUsagesKey);

        /// <summary>
        /// Returns the stored text unparsed. StableFeatures holds "Information".
        /// </summary>
        public string AlwaysOn_LogLevel_ProgressProviderService => GetValue<string>(AlwaysOn_LogLevel_ProgressProviderServiceKey);

        /// <summary>
        /// Returns the stored text unparsed. StableFeatures holds "Information".
        /// </summary>
        public string AlwaysOn_LogLevel_EmbeddedResourcesPath => GetValue<string>(AlwaysOn_LogLevel_EmbeddedResourcesPathKey);

        /// <summary>
        /// Returns the stored text unparsed. StableFeatures holds "Information".
        /// </summary>
        public string AlwaysOn_LogLevel_ClipboardOperations => GetValue<string>(AlwaysOn_LogLevel_ClipboardOperationsKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false. The next five PGE keys have the same
        /// pair.
        /// </summary>
        public bool PGE_ApplicationCreationExperience => GetValue<bool>(PGE_ApplicationCreationExperienceKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool PGE_ApplicationCreationExperienceForNonPersonals => GetValue<bool>(PGE_ApplicationCreationExperienceForNonPersonalsKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool PGE_SelectSampleAppDialog => GetValue<bool>(PGE_SelectSampleAppDialogKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool PGE_CheckEnvironmentStatusOnServerOperation => GetValue<bool>(PGE_CheckEnvironmentStatusOnServerOperationKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool PGE_InstallationDialog => GetValue<bool>(PGE_InstallationDialogKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool PGE_CustomizeFirstApp => GetValue<bool>(PGE_CustomizeFirstAppKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool FixViewCustomPositionWhenMaximized => GetValue<bool>(FixViewCustomPositionWhenMaximizedKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool PGE_Walkthrough => GetValue<bool>(PGE_WalkthroughKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_GuidedTourCustomizeFirstAppDialogAlwaysOn => GetValue<bool>(PGE_GuidedTourCustomizeFirstAppDialogAlwaysOnKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_SearchOtherModulesFromToolPanel => GetValue<bool>(PGE_SearchOtherModulesFromToolPanelKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_DisplayIBServerActionsUnderIntegrations => GetValue<bool>(PGE_DisplayIBServerActionsUnderIntegrationsKey);

        /// <summary>
        /// Both listings give false. The int key below is read separately and does not depend on
        /// this boolean.
        /// </summary>
        public bool PGE_SS_ParallelScreenTemplates => GetValue<bool>(PGE_SS_ParallelScreenTemplatesKey);

        /// <summary>
        /// An int toggle read with GetValue&lt;int&gt;. StableFeatures builds it as
        /// FeatureToggle&lt;int&gt; with 4, while Features gives it the boolean flag false.
        /// </summary>
        public int PGE_SS_ParallelScreenTemplates_Concurrency => GetValue<int>(PGE_SS_ParallelScreenTemplates_ConcurrencyKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_SS_KeyMoment_GenerateNativeApp => GetValue<bool>(PGE_SS_KeyMoment_GenerateNativeAppKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_SS_KeyMoment_CreateEntityAttribute => GetValue<bool>(PGE_SS_KeyMoment_CreateEntityAttributeKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool PGE_EditData_GA => GetValue<bool>(PGE_EditData_GAKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool DataSetEditorNewSelectionBehavior => GetValue<bool>(DataSetEditorNewSelectionBehaviorKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false. Its _PortalAPICall and _Metadata
        /// companions give false in both listings.
        /// </summary>
        public bool PGE_StartFromAppUseCase => GetValue<bool>(PGE_StartFromAppUseCaseKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_StartFromAppUseCase_PortalAPICall => GetValue<bool>(PGE_StartFromAppUseCase_PortalAPICallKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_TemplateScreenIncludeInMenu => GetValue<bool>(PGE_TemplateScreenIncludeInMenuKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_StartFromAppUseCase_Metadata => GetValue<bool>(PGE_StartFromAppUseCase_MetadataKey);

        /// <summary>
        /// Both listings agree on true.
        /// </summary>
        public bool PGE_CreateDetailsScreenFromExistingDataSource => GetValue<bool>(PGE_CreateDetailsScreenFromExistingDataSourceKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_Enable_SAUCE_Tutorial_Mac => GetValue<bool>(PGE_Enable_SAUCE_Tutorial_MacKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_SAUCE_Tutorial => GetValue<bool>(PGE_SAUCE_TutorialKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_ShowTutorial_FirstSession => GetValue<bool>(PGE_ShowTutorial_FirstSessionKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_Onboarding_Videos => GetValue<bool>(PGE_Onboarding_VideosKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_GuidedTourArrowPointersDefault => GetValue<bool>(PGE_GuidedTourArrowPointersDefaultKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_ScreenTemplatesComposition => GetValue<bool>(PGE_ScreenTemplatesCompositionKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_ScreenTemplatesUseSampleAppTemplates => GetValue<bool>(PGE_ScreenTemplatesUseSampleAppTemplatesKey);

        /// <summary>
        /// A string toggle whose StableFeatures value is two names joined by a pipe, "Retail
        /// Banking|External Web Portal". The whole string is returned, so splitting on '|' is left
        /// to the caller.
        /// </summary>
        public string PGE_AppUseCaseTutorials => GetValue<string>(PGE_AppUseCaseTutorialsKey);

        /// <summary>
        /// Returns the stored string as is, with no parsing here. Features flags the key false.
        /// </summary>
        public string PGE_AppUseCaseTutorials_Parameters => GetValue<string>(PGE_AppUseCaseTutorials_ParametersKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_GuidedDataIntegration => GetValue<bool>(PGE_GuidedDataIntegrationKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_SelectData_ExternalSystems => GetValue<bool>(PGE_SelectData_ExternalSystemsKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_GuidedDataIntegrationHelpDialog => GetValue<bool>(PGE_GuidedDataIntegrationHelpDialogKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_SelectData_EntityAttributes => GetValue<bool>(PGE_SelectData_EntityAttributesKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_SelectData_FromDataSourceDragDrop => GetValue<bool>(PGE_SelectData_FromDataSourceDragDropKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_SelectData_AcceleratorsProcessor => GetValue<bool>(PGE_SelectData_AcceleratorsProcessorKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_SelectData_ExtendedDialog => GetValue<bool>(PGE_SelectData_ExtendedDialogKey);

        /// <summary>
        /// Returns the stored string as is, with no parsing here. Features flags the key false.
        /// </summary>
        public string PGE_AppUseCaseTutorials_Modules => GetValue<string>(PGE_AppUseCaseTutorials_ModulesKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool PGE_SuppressDependencyIncompatibilityDialog => GetValue<bool>(PGE_SuppressDependencyIncompatibilityDialogKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool AllowDebuggerOnMacOS => GetValue<bool>(AllowDebuggerOnMacOSKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool XPlat_AllowTopTabsDragDrop => GetValue<bool>(XPlat_AllowTopTabsDragDropKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool J2C_FreeEditionDialog => GetValue<bool>(J2C_FreeEditionDialogKey);

        /// <summary>
        /// A count kept as text. StableFeatures stores the string "-1", not an int, so a caller
        /// that needs a number must parse it, for example int.Parse("-1") gives -1.
        /// </summary>
        public string J2C_NumberOf1CPsToShowInviteTeamDialog => GetValue<string>(J2C_NumberOf1CPsToShowInviteTeamDialogKey);

        /// <summary>
        /// Like the InviteTeam toggle, this is a count kept as the string "-1" and returned without
        /// parsing.
        /// </summary>
        public string J2C_NumberOf1CPsToShowDeployToProductionDialog => GetValue<string>(J2C_NumberOf1CPsToShowDeployToProductionDialogKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool J2C_InviteFromServiceStudio => GetValue<bool>(J2C_InviteFromServiceStudioKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool J2C_NewCreateAccountAPI => GetValue<bool>(J2C_NewCreateAccountAPIKey);

        /// <summary>
        /// Features flags true, but StableFeatures gives false.
        /// </summary>
        public bool Experiments_Test_Default_False_And_Sticky => GetValue<bool>(Experiments_Test_Default_False_And_StickyKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool Login_Help => GetValue<bool>(Login_HelpKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_ProductSurvey => GetValue<bool>(PGE_ProductSurveyKey);

        /// <summary>
        /// A time kept as text: StableFeatures stores "8" as a string, while
        /// PGE_HelpBox_ActivationTime_Seconds below is an int. Callers here must parse "8" into 8
        /// themselves.
        /// </summary>
        public string PGE_ProductSurvey_ActivationTime_Minutes => GetValue<string>(PGE_ProductSurvey_ActivationTime_MinutesKey);

        /// <summary>
        /// Returns the stored string with no check of its form. Features flags the key false.
        /// </summary>
        public string PGE_ProductSurvey_URL => GetValue<string>(PGE_ProductSurvey_URLKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_HelpBox => GetValue<bool>(PGE_HelpBoxKey);

        /// <summary>
        /// Read with GetValue&lt;int&gt; to match the FeatureToggle&lt;int&gt; entry holding 60.
        /// Keep both type arguments the same if the type changes.
        /// </summary>
        public int PGE_HelpBox_ActivationTime_Seconds => GetValue<int>(PGE_HelpBox_ActivationTime_SecondsKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_SS_DisplayLoginErrorDialog => GetValue<bool>(PGE_SS_DisplayLoginErrorDialogKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_SS_MultipleInfrastructuresAPI => GetValue<bool>(PGE_SS_MultipleInfrastructuresAPIKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_SS_TryGetEnvironmentErrorTypeChanged => GetValue<bool>(PGE_SS_TryGetEnvironmentErrorTypeChangedKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_SS_StandardEditionTrial => GetValue<bool>(PGE_SS_StandardEditionTrialKey);

        /// <summary>
        /// A list kept as text. StableFeatures stores "[0,1,2,3,15]", five integers in brackets,
        /// and callers must parse it into 0, 1, 2, 3 and 15 themselves.
        /// </summary>
        public string PGE_SS_StandardEditionTrialNotification => GetValue<string>(PGE_SS_StandardEditionTrialNotificationKey);

        /// <summary>
        /// An int toggle matching the FeatureToggle&lt;int&gt; entry holding 24 in StableFeatures.
        /// </summary>
        public int PGE_SS_StandardEditionTrialCheckInterval => GetValue<int>(PGE_SS_StandardEditionTrialCheckIntervalKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PGE_SS_EventHandlersForLoginChangedAndLoggedOut => GetValue<bool>(PGE_SS_EventHandlersForLoginChangedAndLoggedOutKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool GuidedTour_AlwaysOnTop => GetValue<bool>(GuidedTour_AlwaysOnTopKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool AggrUX_AttrVisibility => GetValue<bool>(AggrUX_AttrVisibilityKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool Aggregates_AvoidMoveOfAttributes_ForClipboardOperations => GetValue<bool>(Aggregates_AvoidMoveOfAttributes_ForClipboardOperationsKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool DragDropConvertLabel => GetValue<bool>(DragDropConvertLabelKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool UseGlobalVisitor => GetValue<bool>(UseGlobalVisitorKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false. The member name keeps the capital T
        /// in STructures, and renaming it would need a matching change at every caller.
        /// </summary>
        public bool HasCyclicRecordVisitor_skipVerifiedSTructures => GetValue<bool>(HasCyclicRecordVisitor_skipVerifiedSTructuresKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool WhatsNew_ShowOnStartup => GetValue<bool>(WhatsNew_ShowOnStartupKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool ConcurrencyManager_HandleAbortCommandException => GetValue<bool>(ConcurrencyManager_HandleAbortCommandExceptionKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool FeaturesOverrideValidation => GetValue<bool>(FeaturesOverrideValidationKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool InvalidateExpressionsVerifyCacheOnRefreshState => GetValue<bool>(InvalidateExpressionsVerifyCacheOnRefreshStateKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool OneConferenceBanner => GetValue<bool>(OneConferenceBannerKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool Migrations_AllowConvertingServiceToLibrary => GetValue<bool>(Migrations_AllowConvertingServiceToLibraryKey);

        /// <summary>
        /// Returns the stored string untouched, with no checks here. Features flags the key false.
        /// </summary>
        public string BookMeetingUrl => GetValue<string>(BookMeetingUrlKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool ShowBookMeetingAfter1CP => GetValue<bool>(ShowBookMeetingAfter1CPKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool EnableDeployActionOnLibrariesForMigrations => GetValue<bool>(EnableDeployActionOnLibrariesForMigrationsKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool ServiceModulesWithErrorOnFormerAggregateAccess => GetValue<bool>(ServiceModulesWithErrorOnFormerAggregateAccessKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool RemoveStaticRecordAttributeValuesFromDifferentParentEntity => GetValue<bool>(RemoveStaticRecordAttributeValuesFromDifferentParentEntityKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool ButtonGroupValidatesNullTypesExpressions2 => GetValue<bool>(ButtonGroupValidatesNullTypesExpressions2Key);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter => GetValue<bool>(UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporterKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool ProtectSQLExpressionReplaceReferences => GetValue<bool>(ProtectSQLExpressionReplaceReferencesKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool SetModelFieldIsLoadedOnAdd => GetValue<bool>(SetModelFieldIsLoadedOnAddKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool OptimizeSuggestionCalculation => GetValue<bool>(OptimizeSuggestionCalculationKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool TypeComparerCaseForIntegerAndLongIdentifiers => GetValue<bool>(TypeComparerCaseForIntegerAndLongIdentifiersKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool CollectionsContainingSystemObjectAreNotReadOnly => GetValue<bool>(CollectionsContainingSystemObjectAreNotReadOnlyKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false. The same pair holds for the next
        /// four keys.
        /// </summary>
        public bool AvoidLoadingDuplicatedResources => GetValue<bool>(AvoidLoadingDuplicatedResourcesKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool EnsureViewPluginsAreDisposed => GetValue<bool>(EnsureViewPluginsAreDisposedKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool ConsiderIsDisabledForDiffOnNodes => GetValue<bool>(ConsiderIsDisabledForDiffOnNodesKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool CalculateUnusedDependenciesOnSave => GetValue<bool>(CalculateUnusedDependenciesOnSaveKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool ShowInteroperability => GetValue<bool>(ShowInteroperabilityKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool Templates_UseSQLiteStorage => GetValue<bool>(Templates_UseSQLiteStorageKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool LogTelemetryCrashes => GetValue<bool>(LogTelemetryCrashesKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool UseWorkspaceOperationsProvider => GetValue<bool>(UseWorkspaceOperationsProviderKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool EnableTraditionalToReactiveMigration => GetValue<bool>(EnableTraditionalToReactiveMigrationKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool EnableExtractToServerAction => GetValue<bool>(EnableExtractToServerActionKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool EnableCreateExposedToClientSideActions => GetValue<bool>(EnableCreateExposedToClientSideActionsKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool EnableExternalAIAgentAccess => GetValue<bool>(EnableExternalAIAgentAccessKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool FixEnsureClipboardCacheSync => GetValue<bool>(FixEnsureClipboardCacheSyncKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool FixHistoryClipboard => GetValue<bool>(FixHistoryClipboardKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool SkipHangDetectionOnClose => GetValue<bool>(SkipHangDetectionOnCloseKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool FixCopyPasteLocalKeyOnConversion => GetValue<bool>(FixCopyPasteLocalKeyOnConversionKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool FixStaticRecordReferenceDefaultValue => GetValue<bool>(FixStaticRecordReferenceDefaultValueKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool FixMergeStackOverflowInLargeESpaces => GetValue<bool>(FixMergeStackOverflowInLargeESpacesKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool PreserveReferenceChildKeysOnMerge => GetValue<bool>(PreserveReferenceChildKeysOnMergeKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool WrapEditCommandsInDelayedVerySlowOperations => GetValue<bool>(WrapEditCommandsInDelayedVerySlowOperationsKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool FixConcurrentEventsInMergeAndRefreshOperations => GetValue<bool>(FixConcurrentEventsInMergeAndRefreshOperationsKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool FixShortcutsAfterTreeEdition => GetValue<bool>(FixShortcutsAfterTreeEditionKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool NoFlowsWithoutStartNode => GetValue<bool>(NoFlowsWithoutStartNodeKey);

        /// <summary>
        /// Both listings give false. The same holds for the other type-conversion keys that follow.
        /// </summary>
        public bool HealDuplicateTypeConversionMappings => GetValue<bool>(HealDuplicateTypeConversionMappingsKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool RaiseErrorForStaleTypeConversions => GetValue<bool>(RaiseErrorForStaleTypeConversionsKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool RefreshTypeConversionsOnMergedParameterTypeChange => GetValue<bool>(RefreshTypeConversionsOnMergedParameterTypeChangeKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool HardenTypeConversionCrashPaths => GetValue<bool>(HardenTypeConversionCrashPathsKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool FixStaleMergeMatches => GetValue<bool>(FixStaleMergeMatchesKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool OmlSaveMissingFragmentGuard => GetValue<bool>(OmlSaveMissingFragmentGuardKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool DetectMissingOmlFragmentsOnLoad => GetValue<bool>(DetectMissingOmlFragmentsOnLoadKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool InvalidateSaveCachesOnMergeAbort => GetValue<bool>(InvalidateSaveCachesOnMergeAbortKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool NewFindResults => GetValue<bool>(NewFindResultsKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool IdeNotifications => GetValue<bool>(IdeNotificationsKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool FixCertificateValidationWhenRevocationStatusUnknown => GetValue<bool>(FixCertificateValidationWhenRevocationStatusUnknownKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool DisableMagickImplementation => GetValue<bool>(DisableMagickImplementationKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool SanitizeOnlyUserEnteredPropertyValue => GetValue<bool>(SanitizeOnlyUserEnteredPropertyValueKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool Debugger_iOS26AttachFix => GetValue<bool>(Debugger_iOS26AttachFixKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool BypassProxyForLocalDebuggingEndpoint => GetValue<bool>(BypassProxyForLocalDebuggingEndpointKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool UIEditor_UseOccludedElementsDetection => GetValue<bool>(UIEditor_UseOccludedElementsDetectionKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool UseNewSystemTrackedClipboard => GetValue<bool>(UseNewSystemTrackedClipboardKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool FixShortcutKeyReplayErrorHandling => GetValue<bool>(FixShortcutKeyReplayErrorHandlingKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool Merge_SelectAll => GetValue<bool>(Merge_SelectAllKey);
        /// <summary>
        /// Both listings give false. This property sits next to Merge_SelectAll although its
        /// constant comes at the end of the key list, which does not matter because members are
        /// linked by name.
        /// </summary>
        public bool Merge_CalculateCommonVersionsConsideringDates => GetValue<bool>(Merge_CalculateCommonVersionsConsideringDatesKey);
        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool Merge_FixWrongBaseVersionCalculatedAfterReverts => GetValue<bool>(Merge_FixWrongBaseVersionCalculatedAfterRevertsKey);
        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool OmlStorageReadProtection => GetValue<bool>(OmlStorageReadProtectionKey);
        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool FixIdAttributeInEntityActions => GetValue<bool>(FixIdAttributeInEntityActionsKey);
        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool DA_IPA_EnableProspectEngagementBanner => GetValue<bool>(DA_IPA_EnableProspectEngagementBannerKey);
        /// <summary>
        /// Both listings give false. This is read separately from Merge_ZeroMerge, and nothing here
        /// ties the two values together.
        /// </summary>
        public bool Merge_PreferenceToEnableZeroMerge => GetValue<bool>(Merge_PreferenceToEnableZeroMergeKey);
        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool Merge_ZeroMerge => GetValue<bool>(Merge_ZeroMergeKey);

        /// <summary>
        /// Both listings give false.
        /// </summary>
        public bool DeprecateServicePointManagerUsages => GetValue<bool>(DeprecateServicePointManagerUsagesKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false. The same pair holds for each of the
        /// remaining properties.
        /// </summary>
        public bool FixNestedRecordsMarkingModuleAsModifiedOnLoad => GetValue<bool>(FixNestedRecordsMarkingModuleAsModifiedOnLoadKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool OpenMergeCommandResultsOnlyInMergeWindow => GetValue<bool>(OpenMergeCommandResultsOnlyInMergeWindowKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool ReloadTemplateBundlesOnlyWhenChanged => GetValue<bool>(ReloadTemplateBundlesOnlyWhenChangedKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool CacheSizePropertyValidationRegexes => GetValue<bool>(CacheSizePropertyValidationRegexesKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool FixStackOverflowInTreeSiblingWalks => GetValue<bool>(FixStackOverflowInTreeSiblingWalksKey);

        /// <summary>
        /// StableFeatures gives true and Features flags false.
        /// </summary>
        public bool FixStackOverflowInSelectionOrdering => GetValue<bool>(FixStackOverflowInSelectionOrderingKey);

        /// <summary>
        /// Pairs each key with a boolean flag that is separate from the toggle value. For example,
        /// PublishIndependentModuleToApplicationKey is flagged true here but holds false in
        /// StableFeatures, and MinimumActiveDaysToAskForFeedbackKey is flagged false even though
        /// its toggle is an int holding 7. The field is readonly, but the HashSet itself can still
        /// be changed with Add or Remove. Whether two entries with the same key collapse into one
        /// depends on how Feature defines equality.
        /// </summary>
        public static readonly HashSet<IFeature> Features = new HashSet<IFeature> {
            new Feature(AI_NBX_ActionSuggestionKey, true),
            new Feature(AI_NBX_PropertySuggestionsKey, false),
            new Feature(AI_SmartGuidanceKey, false),
            new Feature(AI_NL2AggKey, false),
            new Feature(PublishIndependentModuleToApplicationKey, true),
            new Feature(NewPersonalAreaUXKey, true),
            new Feature(AllowRunInAllModuleKindsKey, true),
            new Feature(ThemeEditorFontsAsLocalResourceKey, true),
            new Feature(EnableOpenAPI3ImportKey, true),
            new Feature(TryToFixTreeNodeNotFoundCrashKey, true),
            new Feature(TryToHideInsideViewCrashesKey, true),
            new Feature(AutomaticRemoveEmptyReferencesKey, true),
            new Feature(RenderDataGridInSearchInOtherModulesKey, true),
            new Feature(PasteNamedRecordAsParameterKey, true),
            new Feature(ThreadSafeVerifyCachesKey, false),
            new Feature(ThreadSafeEndCommandCleanupKey, false),
            new Feature(ThreadSafeSignaturesManagerKey, false),
            new Feature(ThreadSafeCommandKey, false),
            new Feature(CreateStructureFromVariableTypeKey, false),
            new Feature(EnableLibrariesAddingSystemEntitiesDependenciesFixKey, true),
            new Feature(TutorialBigButtonApplicationListKey, false),
            new Feature(ManageEnvironmentsKey, false),
            new Feature(HiddenPluginsKey, true),
            new Feature(ShowIntegrationBuilderElementKey, false),
            new Feature(NewModelConcurrencyMechanismKey, false),
            new Feature(SubmitSilentOMLsInPersonalsKey, false),
            new Feature(ImageMetadataWithIgnoreColorProfileKey, false),
            new Feature(EnvironmentServerLogoutKey, false),
            new Feature(EulaDialogKey, false),
            new Feature(AutomaticMergeNonMergeUnitObjectsKey, false),
            new Feature(AutomaticMergeNonMergeUnitObjects_VisualKey, false),
            new Feature(RestRefreshInRestConsumeKey, false),
            new Feature(AdvQueryReadonlyValidationFixKey, false),
            new Feature(MiniHub_GAKey, false),
            new Feature(MinimumActiveDaysToAskForFeedbackKey, false),
            new Feature(DBSplit_NewBulkEntityActionsKey, false),
            new Feature(DBSplit_O12MissingSystemReferencesKey, false),
            new Feature(WriteDebuggerLogsOnConsoleKey, false),
            new Feature(HelpIconPropertiesPaneKey, false),
            new Feature(TraditionalWebKey, false),
            new Feature(InteractionsRecorderKey, false),
            new Feature(EnableDeadLockDetectionOnMacKey, false),
            new Feature(EnableDeadLockDetectionOnWindowsKey, false),
            new Feature(RemoveFreezeFalsePositivesKey, false),
            new Feature(EnableMemoryLeaksDetectionKey, false),
            new Feature(EnableHangsDetectionKey, false),
            new Feature(HideNodePositionDifferencesKey, false),
            new Feature(RunTimerInServiceCenterKey, false),
            new Feature(ExportExternalSchemasInSoapKey, false),
            new Feature(CSAT_ResearchProgramKey, false),
            new Feature(O11_BlockPhoenixESpacesKey, false),
            new Feature(AggregatesEditor_DetachAttachKey, false),
            new Feature(DownloadTemplatesInParallelKey, false),
            new Feature(ServerMessagesPaneDelayMessagesKey, false),
            new Feature(ShowManageDependenciesBeforePublishingKey, false),
            new Feature(Model_ScreenFromTemplate_DeleteHiddenEntitiesLocalOnlyChildrenWhenMergingKey, false),
            new Feature(Model_CreateTopLevelReferenceElement_CreatesHiddenReferencesKey, false),
            new Feature(EnableSendAddRemoveReferencesCachesKey, false),
            new Feature(CheckForServiceUpdatesInSoapKey, false),
            new Feature(CheckParentForAnonymousStructureAttributeDataInLCSMergeKey, false),
            new Feature(RichTextEditorCommentsKey, false),
            new Feature(WebBlocks_ShowHidePlaceholdersWithIfValidationsKey, false),
            new Feature(CheckDowngradeToHiddenWithoutRedundantChecksKey, false),
            new Feature(AttachmentSystemStructureOnServiceModulesKey, false),
            new Feature(IdentityServiceIntegration_EAPKey, true),
            new Feature(MTSI_LoginDialogErrorMessages_GAKey, false),
            new Feature(MTSI_SendUsernameToLoginPageKey, false),
            new Feature(AlwaysOn_TutorialScriptInterpreter_DisabledKey, false),
            new Feature(AlwaysOn_CheckIfPropertyIsReadOnlyBeforeSet_StrategyKey, false),
            new Feature(AlwaysOn_MatchObjectsByKey_StrategyKey, false),
            new Feature(AlwaysOn_ScriptInterpreter_ExecutionStackNotEmptyKey, false),
            new Feature(AlwaysOn_ScriptInterpreter_MissingOutputOnTaskVariablesKey, false),
            new Feature(AlwaysOn_ThreadSafeCommitRefreshReferencesKey, false),
            new Feature(AlwaysOn_DeadLocks_DataSetEditor_BuildDetailsFilterKey, false),
            new Feature(AlwaysOn_DeadLocks_AutoSaverKey, false),
            new Feature(AlwaysOn_Hangs_LogStateChangesKey, false),
            new Feature(AlwaysOn_RecoverInconsistentReferersKey, false),
            new Feature(AlwaysOn_LogLevelKey, false),
            new Feature(AlwaysOn_LogLevel_CommandKey, false),
            new Feature(AlwaysOn_LogLevel_OperationKey, false),
            new Feature(AlwaysOn_LogLevel_McpKey, false),
            new Feature(AlwaysOn_LogLevel_VerifyMessageKey, false),
            new Feature(AlwaysOn_LogLevel_PropertyDescriptorKey, false),
            new Feature(AlwaysOn_LogLevel_ArgumentUtilsKey, false),
            new Feature(AlwaysOn_LogLevel_AbstractObjectKey, false),
            new Feature(AlwaysOn_LogLevel_MergeKey, false),
            new Feature(AlwaysOn_LogLevel_UndoManagerKey, false),
            new Feature(AlwaysOn_LogLevel_DebuggerCommunicationsKey, false),
            new Feature(AlwaysOn_LogLevel_ScriptInterpreterKey, false),
            new Feature(AlwaysOn_LogLevel_DropHandlerKey, false),
            new Feature(AlwaysOn_LogLevel_AggregatorOpenedESpacesKey, false),
            new Feature(AlwaysOn_LogLevel_ServerCommunicationsKey, false),
            new Feature(AlwaysOn_LogLevel_ContextualDispatcherKey, false),
            new Feature(AlwaysOn_LogLevel_ApplicationDetailsHangsKey, false),
            new Feature(AlwaysOn_LogLevel_PublishKey, false),
            new Feature(AlwaysOn_LogLevel_TreePresenterLoggerKey, false),
            new Feature(AlwaysOn_LogLevel_ReferencesManagerLoggerKey, false),
            new Feature(AlwaysOn_LogLevel_AddRemoveReferencesCommandsLoggerKey, false),
            new Feature(AlwaysOn_ModelFeatureUsagesKey, false),
            new Feature(AlwaysOn_LogLevel_ProgressProviderServiceKey, false),
            new Feature(AlwaysOn_LogLevel_EmbeddedResourcesPathKey, false),
            new Feature(AlwaysOn_LogLevel_ClipboardOperationsKey, false),
            new Feature(PGE_ApplicationCreationExperienceKey, false),
            new Feature(PGE_ApplicationCreationExperienceForNonPersonalsKey, false),
            new Feature(PGE_SelectSampleAppDialogKey, false),
            new Feature(PGE_CheckEnvironmentStatusOnServerOperationKey, false),
            new Feature(PGE_InstallationDialogKey, false),
            new Feature(PGE_CustomizeFirstAppKey, false),
            new Feature(FixViewCustomPositionWhenMaximizedKey, false),
            new Feature(PGE_WalkthroughKey, false),
            new Feature(PGE_GuidedTourCustomizeFirstAppDialogAlwaysOnKey, false),
            new Feature(PGE_SearchOtherModulesFromToolPanelKey, false),
            new Feature(PGE_DisplayIBServerActionsUnderIntegrationsKey, false),
            new Feature(PGE_SS_ParallelScreenTemplatesKey, false),
            new Feature(PGE_SS_ParallelScreenTemplates_ConcurrencyKey, false),
            new Feature(PGE_SS_KeyMoment_GenerateNativeAppKey, false),
            new Feature(PGE_SS_KeyMoment_CreateEntityAttributeKey, false),
            new Feature(PGE_EditData_GAKey, false),
            new Feature(DataSetEditorNewSelectionBehaviorKey, false),
            new Feature(PGE_StartFromAppUseCaseKey, false),
            new Feature(PGE_StartFromAppUseCase_PortalAPICallKey, false),
            new Feature(PGE_TemplateScreenIncludeInMenuKey, false),
            new Feature(PGE_StartFromAppUseCase_MetadataKey, false),
            new Feature(PGE_CreateDetailsScreenFromExistingDataSourceKey, true),
            new Feature(PGE_Enable_SAUCE_Tutorial_MacKey, false),
            new Feature(PGE_SAUCE_TutorialKey, false),
            new Feature(PGE_ShowTutorial_FirstSessionKey, false),
            new Feature(PGE_Onboarding_VideosKey, false),
            new Feature(PGE_GuidedTourArrowPointersDefaultKey, false),
            new Feature(PGE_ScreenTemplatesCompositionKey, false),
            new Feature(PGE_ScreenTemplatesUseSampleAppTemplatesKey, false),
            new Feature(PGE_AppUseCaseTutorialsKey, false),
            new Feature(PGE_AppUseCaseTutorials_ParametersKey, false),
            new Feature(PGE_GuidedDataIntegrationKey, false),
            new Feature(PGE_SelectData_ExternalSystemsKey, false),
            new Feature(PGE_GuidedDataIntegrationHelpDialogKey, false),
            new Feature(PGE_SelectData_EntityAttributesKey, false),
            new Feature(PGE_SelectData_FromDataSourceDragDropKey, false),
            new Feature(PGE_SelectData_AcceleratorsProcessorKey, false),
            new Feature(PGE_SelectData_ExtendedDialogKey, false),
            new Feature(PGE_AppUseCaseTutorials_ModulesKey, false),
            new Feature(PGE_SuppressDependencyIncompatibilityDialogKey, false),
            new Feature(AllowDebuggerOnMacOSKey, false),
            new Feature(XPlat_AllowTopTabsDragDropKey, false),
            new Feature(J2C_FreeEditionDialogKey, false),
            new Feature(J2C_NumberOf1CPsToShowInviteTeamDialogKey, false),
            new Feature(J2C_NumberOf1CPsToShowDeployToProductionDialogKey, false),
            new Feature(J2C_InviteFromServiceStudioKey, false),
            new Feature(J2C_NewCreateAccountAPIKey, false),
            new Feature(Experiments_Test_Default_False_And_StickyKey, true),
            new Feature(Login_HelpKey, false),
            new Feature(PGE_ProductSurveyKey, false),
            new Feature(PGE_ProductSurvey_ActivationTime_MinutesKey, false),
            new Feature(PGE_ProductSurvey_URLKey, false),
            new Feature(PGE_HelpBoxKey, false),
            new Feature(PGE_HelpBox_ActivationTime_SecondsKey, false),
            new Feature(PGE_SS_DisplayLoginErrorDialogKey, false),
            new Feature(PGE_SS_MultipleInfrastructuresAPIKey, false),
            new Feature(PGE_SS_TryGetEnvironmentErrorTypeChangedKey, false),
            new Feature(PGE_SS_StandardEditionTrialKey, false),
            new Feature(PGE_SS_StandardEditionTrialNotificationKey, false),
            new Feature(PGE_SS_StandardEditionTrialCheckIntervalKey, false),
            new Feature(PGE_SS_EventHandlersForLoginChangedAndLoggedOutKey, false),
            new Feature(GuidedTour_AlwaysOnTopKey, false),
            new Feature(AggrUX_AttrVisibilityKey, false),
            new Feature(Aggregates_AvoidMoveOfAttributes_ForClipboardOperationsKey, false),
            new Feature(DragDropConvertLabelKey, false),
            new Feature(UseGlobalVisitorKey, false),
            new Feature(HasCyclicRecordVisitor_skipVerifiedSTructuresKey, false),
            new Feature(WhatsNew_ShowOnStartupKey, false),
            new Feature(ConcurrencyManager_HandleAbortCommandExceptionKey, false),
            new Feature(FeaturesOverrideValidationKey, false),
            new Feature(InvalidateExpressionsVerifyCacheOnRefreshStateKey, false),
            new Feature(OneConferenceBannerKey, false),
            new Feature(Migrations_AllowConvertingServiceToLibraryKey, false),
            new Feature(BookMeetingUrlKey, false),
            new Feature(ShowBookMeetingAfter1CPKey, false),
            new Feature(EnableDeployActionOnLibrariesForMigrationsKey, false),
            new Feature(ServiceModulesWithErrorOnFormerAggregateAccessKey, false),
            new Feature(RemoveStaticRecordAttributeValuesFromDifferentParentEntityKey, false),
            new Feature(ButtonGroupValidatesNullTypesExpressions2Key, false),
            new Feature(UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporterKey, false),
            new Feature(ProtectSQLExpressionReplaceReferencesKey, false),
            new Feature(SetModelFieldIsLoadedOnAddKey, false),
            new Feature(OptimizeSuggestionCalculationKey, false),
            new Feature(TypeComparerCaseForIntegerAndLongIdentifiersKey, false),
            new Feature(CollectionsContainingSystemObjectAreNotReadOnlyKey, false),
            new Feature(AvoidLoadingDuplicatedResourcesKey, false),
            new Feature(EnsureViewPluginsAreDisposedKey, false),
            new Feature(ConsiderIsDisabledForDiffOnNodesKey, false),
            new Feature(CalculateUnusedDependenciesOnSaveKey, false),
            new Feature(ShowInteroperabilityKey, false),
            new Feature(Templates_UseSQLiteStorageKey, false),
            new Feature(LogTelemetryCrashesKey, false),
            new Feature(UseWorkspaceOperationsProviderKey, false),
            new Feature(EnableTraditionalToReactiveMigrationKey, false),
            new Feature(EnableExtractToServerActionKey, false),
            new Feature(EnableCreateExposedToClientSideActionsKey, false),
            new Feature(EnableExternalAIAgentAccessKey, false),
            new Feature(FixEnsureClipboardCacheSyncKey, false),
            new Feature(FixHistoryClipboardKey, false),
            new Feature(SkipHangDetectionOnCloseKey, false),
            new Feature(FixCopyPasteLocalKeyOnConversionKey, false),
            new Feature(FixStaticRecordReferenceDefaultValueKey, false),
            new Feature(FixMergeStackOverflowInLargeESpacesKey, false),
            new Feature(PreserveReferenceChildKeysOnMergeKey, false),
            new Feature(WrapEditCommandsInDelayedVerySlowOperationsKey, false),
            new Feature(FixConcurrentEventsInMergeAndRefreshOperationsKey, false),
            new Feature(FixShortcutsAfterTreeEditionKey, false),
            new Feature(NoFlowsWithoutStartNodeKey, false),
            new Feature(HealDuplicateTypeConversionMappingsKey, false),
            new Feature(RaiseErrorForStaleTypeConversionsKey, false),
            new Feature(RefreshTypeConversionsOnMergedParameterTypeChangeKey, false),
            new Feature(HardenTypeConversionCrashPathsKey, false),
            new Feature(FixStaleMergeMatchesKey, false),
            new Feature(OmlSaveMissingFragmentGuardKey, false),
            new Feature(DetectMissingOmlFragmentsOnLoadKey, false),
            new Feature(InvalidateSaveCachesOnMergeAbortKey, false),
            new Feature(NewFindResultsKey, false),
            new Feature(IdeNotificationsKey, false),
            new Feature(FixCertificateValidationWhenRevocationStatusUnknownKey, false),
            new Feature(DisableMagickImplementationKey, false),
            new Feature(SanitizeOnlyUserEnteredPropertyValueKey, false),
            new Feature(Debugger_iOS26AttachFixKey, false),
            new Feature(BypassProxyForLocalDebuggingEndpointKey, false),
            new Feature(UIEditor_UseOccludedElementsDetectionKey, false),
            new Feature(UseNewSystemTrackedClipboardKey, false),
            new Feature(FixShortcutKeyReplayErrorHandlingKey, false),
            new Feature(Merge_SelectAllKey, false),
            new Feature(Merge_CalculateCommonVersionsConsideringDatesKey, false),
            new Feature(Merge_FixWrongBaseVersionCalculatedAfterRevertsKey, false),
            new Feature(OmlStorageReadProtectionKey, false),
            new Feature(FixIdAttributeInEntityActionsKey, false),
            new Feature(DA_IPA_EnableProspectEngagementBannerKey, false),
            new Feature(Merge_PreferenceToEnableZeroMergeKey, false),
            new Feature(Merge_ZeroMergeKey, false),
            new Feature(DeprecateServicePointManagerUsagesKey, false),
            new Feature(FixNestedRecordsMarkingModuleAsModifiedOnLoadKey, false),
            new Feature(OpenMergeCommandResultsOnlyInMergeWindowKey, false),
            new Feature(ReloadTemplateBundlesOnlyWhenChangedKey, false),
            new Feature(CacheSizePropertyValidationRegexesKey, false),
            new Feature(FixStackOverflowInTreeSiblingWalksKey, false),
            new Feature(FixStackOverflowInSelectionOrderingKey, false)
        };

        /// <summary>
        /// Holds one typed FeatureToggle per key. Its type argument must match the
        /// GetValue&lt;T&gt; of the related property: int for MinimumActiveDaysToAskForFeedbackKey
        /// with 7, string for the log levels with "Information", bool for the rest. Values kept as
        /// strings, such as "8" or "-1", reach callers as text, not numbers. The third constructor
        /// argument is null throughout. The array is exposed only as
        /// IEnumerable&lt;IFeatureToggle&gt;.
        /// </summary>
        public static readonly IEnumerable<IFeatureToggle> StableFeatures = new IFeatureToggle[]
        {
            new FeatureToggle<bool>(AI_NBX_ActionSuggestionKey, true, null),
            new FeatureToggle<bool>(AI_NBX_PropertySuggestionsKey, true, null),
            new FeatureToggle<bool>(AI_SmartGuidanceKey, true, null),
            new FeatureToggle<bool>(AI_NL2AggKey, true, null),
            new FeatureToggle<bool>(PublishIndependentModuleToApplicationKey, false, null),
            new FeatureToggle<bool>(NewPersonalAreaUXKey, false, null),
            new FeatureToggle<bool>(AllowRunInAllModuleKindsKey, false, null),
            new FeatureToggle<bool>(ThemeEditorFontsAsLocalResourceKey, false, null),
            new FeatureToggle<bool>(EnableOpenAPI3ImportKey, true, null),
            new FeatureToggle<bool>(TryToFixTreeNodeNotFoundCrashKey, true, null),
            new FeatureToggle<bool>(TryToHideInsideViewCrashesKey, true, null),
            new FeatureToggle<bool>(AutomaticRemoveEmptyReferencesKey, false, null),
            new FeatureToggle<bool>(RenderDataGridInSearchInOtherModulesKey, false, null),
            new FeatureToggle<bool>(PasteNamedRecordAsParameterKey, true, null),
            new FeatureToggle<bool>(ThreadSafeVerifyCachesKey, false, null),
            new FeatureToggle<bool>(ThreadSafeEndCommandCleanupKey, false, null),
            new FeatureToggle<bool>(ThreadSafeSignaturesManagerKey, false, null),
            new FeatureToggle<bool>(ThreadSafeCommandKey, false, null),
            new FeatureToggle<bool>(CreateStructureFromVariableTypeKey, true, null),
            new FeatureToggle<bool>(EnableLibrariesAddingSystemEntitiesDependenciesFixKey, true, null),
            new FeatureToggle<bool>(TutorialBigButtonApplicationListKey, true, null),
            new FeatureToggle<bool>(ManageEnvironmentsKey, true, null),
            new FeatureToggle<bool>(HiddenPluginsKey, true, null),
            new FeatureToggle<bool>(ShowIntegrationBuilderElementKey, false, null),
            new FeatureToggle<bool>(NewModelConcurrencyMechanismKey, false, null),
            new FeatureToggle<bool>(SubmitSilentOMLsInPersonalsKey, false, null),
            new FeatureToggle<bool>(ImageMetadataWithIgnoreColorProfileKey, false, null),
            new FeatureToggle<bool>(EnvironmentServerLogoutKey, false, null),
            new FeatureToggle<bool>(EulaDialogKey, false, null),
            new FeatureToggle<bool>(AutomaticMergeNonMergeUnitObjectsKey, true, null),
            new FeatureToggle<bool>(AutomaticMergeNonMergeUnitObjects_VisualKey, true, null),
            new FeatureToggle<bool>(RestRefreshInRestConsumeKey, true, null),
            new FeatureToggle<bool>(AdvQueryReadonlyValidationFixKey, false, null),
            new FeatureToggle<bool>(MiniHub_GAKey, false, null),
            new FeatureToggle<int>(MinimumActiveDaysToAskForFeedbackKey, 7, null),
            new FeatureToggle<bool>(DBSplit_NewBulkEntityActionsKey, false, null),
            new FeatureToggle<bool>(DBSplit_O12MissingSystemReferencesKey, false, null),
            new FeatureToggle<bool>(WriteDebuggerLogsOnConsoleKey, false, null),
            new FeatureToggle<bool>(HelpIconPropertiesPaneKey, false, null),
            new FeatureToggle<bool>(TraditionalWebKey, true, null),
            new FeatureToggle<bool>(InteractionsRecorderKey, false, null),
            new FeatureToggle<bool>(EnableDeadLockDetectionOnMacKey, false, null),
            new FeatureToggle<bool>(EnableDeadLockDetectionOnWindowsKey, false, null),
            new FeatureToggle<bool>(RemoveFreezeFalsePositivesKey, true, null),
            new FeatureToggle<bool>(EnableMemoryLeaksDetectionKey, false, null),
            new FeatureToggle<bool>(EnableHangsDetectionKey, true, null),
            new FeatureToggle<bool>(HideNodePositionDifferencesKey, true, null),
            new FeatureToggle<bool>(RunTimerInServiceCenterKey, false, null),
            new FeatureToggle<bool>(ExportExternalSchemasInSoapKey, true, null),
            new FeatureToggle<bool>(CSAT_ResearchProgramKey, false, null),
            new FeatureToggle<bool>(O11_BlockPhoenixESpacesKey, false, null),
            new FeatureToggle<bool>(AggregatesEditor_DetachAttachKey, false, null),
            new FeatureToggle<bool>(DownloadTemplatesInParallelKey, false, null),
            new FeatureToggle<bool>(ServerMessagesPaneDelayMessagesKey, false, null),
            new FeatureToggle<bool>(ShowManageDependenciesBeforePublishingKey, true, null),
            new FeatureToggle<bool>(Model_ScreenFromTemplate_DeleteHiddenEntitiesLocalOnlyChildrenWhenMergingKey, true, null),
            new FeatureToggle<bool>(Model_CreateTopLevelReferenceElement_CreatesHiddenReferencesKey, true, null),
            new FeatureToggle<bool>(EnableSendAddRemoveReferencesCachesKey, false, null),
            new FeatureToggle<bool>(CheckForServiceUpdatesInSoapKey, true, null),
            new FeatureToggle<bool>(CheckParentForAnonymousStructureAttributeDataInLCSMergeKey, false, null),
            new FeatureToggle<bool>(RichTextEditorCommentsKey, false, null),
            new FeatureToggle<bool>(WebBlocks_ShowHidePlaceholdersWithIfValidationsKey, false, null),
            new FeatureToggle<bool>(CheckDowngradeToHiddenWithoutRedundantChecksKey, false, null),
            new FeatureToggle<bool>(AttachmentSystemStructureOnServiceModulesKey, true, null),
            new FeatureToggle<bool>(IdentityServiceIntegration_EAPKey, true, null),
            new FeatureToggle<bool>(MTSI_LoginDialogErrorMessages_GAKey, true, null),
            new FeatureToggle<bool>(MTSI_SendUsernameToLoginPageKey, true, null),
            new FeatureToggle<bool>(AlwaysOn_TutorialScriptInterpreter_DisabledKey, false, null),
            new FeatureToggle<bool>(AlwaysOn_CheckIfPropertyIsReadOnlyBeforeSet_StrategyKey, false, null),
            new FeatureToggle<bool>(AlwaysOn_MatchObjectsByKey_StrategyKey, false, null),
            new FeatureToggle<bool>(AlwaysOn_ScriptInterpreter_ExecutionStackNotEmptyKey, false, null),
            new FeatureToggle<bool>(AlwaysOn_ScriptInterpreter_MissingOutputOnTaskVariablesKey, false, null),
            new FeatureToggle<bool>(AlwaysOn_ThreadSafeCommitRefreshReferencesKey, false, null),
            new FeatureToggle<bool>(AlwaysOn_DeadLocks_DataSetEditor_BuildDetailsFilterKey, false, null),
            new FeatureToggle<bool>(AlwaysOn_DeadLocks_AutoSaverKey, false, null),
            new FeatureToggle<bool>(AlwaysOn_Hangs_LogStateChangesKey, false, null),
            new FeatureToggle<bool>(AlwaysOn_RecoverInconsistentReferersKey, false, null),
            new FeatureToggle<string>(AlwaysOn_LogLevelKey, "Information", null),
            new FeatureToggle<string>(AlwaysOn_LogLevel_CommandKey, "Information", null),
            new FeatureToggle<string>(AlwaysOn_LogLevel_OperationKey, "Information", null),
            new FeatureToggle<string>(AlwaysOn_LogLevel_McpKey, "Information", null),
            new FeatureToggle<string>(AlwaysOn_LogLevel_VerifyMessageKey, "Information", null),
            new FeatureToggle<string>(AlwaysOn_LogLevel_PropertyDescriptorKey, "Information", null),
            new FeatureToggle<string>(AlwaysOn_LogLevel_ArgumentUtilsKey, "Information", null),
            new FeatureToggle<string>(AlwaysOn_LogLevel_AbstractObjectKey, "Information", null),
            new FeatureToggle<string>(AlwaysOn_LogLevel_MergeKey, "Information", null),
            new FeatureToggle<string>(AlwaysOn_LogLevel_UndoManagerKey, "Information", null),
            new FeatureToggle<string>(AlwaysOn_LogLevel_DebuggerCommunicationsKey, "Information", null),
            new FeatureToggle<string>(AlwaysOn_LogLevel_ScriptInterpreterKey, "Information", null),
            new FeatureToggle<string>(AlwaysOn_LogLevel_DropHandlerKey, "Information", null),
            new FeatureToggle<string>(AlwaysOn_LogLevel_AggregatorOpenedESpacesKey, "Information", null),
            new FeatureToggle<string>(AlwaysOn_LogLevel_ServerCommunicationsKey, "Information", null),
            new FeatureToggle<string>(AlwaysOn_LogLevel_ContextualDispatcherKey, "Information", null),
            new FeatureToggle<string>(AlwaysOn_LogLevel_ApplicationDetailsHangsKey, "Information", null),
            new FeatureToggle<string>(AlwaysOn_LogLevel_PublishKey, "Information", null),
            new FeatureToggle<string>(AlwaysOn_LogLevel_TreePresenterLoggerKey, "Information", null),
            new FeatureToggle<string>(AlwaysOn_LogLevel_ReferencesManagerLoggerKey, "Information", null),
            new FeatureToggle<string>(AlwaysOn_LogLevel_AddRemoveReferencesCommandsLoggerKey, "Information", null),
            new FeatureToggle<string>(AlwaysOn_ModelFeatureUsagesKey, "None", null),
            new FeatureToggle<string>(AlwaysOn_LogLevel_ProgressProviderServiceKey, "Information", null),
            new FeatureToggle<string>(AlwaysOn_LogLevel_EmbeddedResourcesPathKey, "Information", null),
            new FeatureToggle<string>(AlwaysOn_LogLevel_ClipboardOperationsKey, "Information", null),
            new FeatureToggle<bool>(PGE_ApplicationCreationExperienceKey, true, null),
            new FeatureToggle<bool>(PGE_ApplicationCreationExperienceForNonPersonalsKey, true, null),
            new FeatureToggle<bool>(PGE_SelectSampleAppDialogKey, true, null),
            new FeatureToggle<bool>(PGE_CheckEnvironmentStatusOnServerOperationKey, true, null),
            new FeatureToggle<bool>(PGE_InstallationDialogKey, true, null),
            new FeatureToggle<bool>(PGE_CustomizeFirstAppKey, true, null),
            new FeatureToggle<bool>(FixViewCustomPositionWhenMaximizedKey, false, null),
            new FeatureToggle<bool>(PGE_WalkthroughKey, true, null),
            new FeatureToggle<bool>(PGE_GuidedTourCustomizeFirstAppDialogAlwaysOnKey, false, null),
            new FeatureToggle<bool>(PGE_SearchOtherModulesFromToolPanelKey, false, null),
            new FeatureToggle<bool>(PGE_DisplayIBServerActionsUnderIntegrationsKey, false, null),
            new FeatureToggle<bool>(PGE_SS_ParallelScreenTemplatesKey, false, null),
            new FeatureToggle<int>(PGE_SS_ParallelScreenTemplates_ConcurrencyKey, 4, null),
            new FeatureToggle<bool>(PGE_SS_KeyMoment_GenerateNativeAppKey, false, null),
            new FeatureToggle<bool>(PGE_SS_KeyMoment_CreateEntityAttributeKey, false, null),
            new FeatureToggle<bool>(PGE_EditData_GAKey, true, null),
            new FeatureToggle<bool>(DataSetEditorNewSelectionBehaviorKey, true, null),
            new FeatureToggle<bool>(PGE_StartFromAppUseCaseKey, true, null),
            new FeatureToggle<bool>(PGE_StartFromAppUseCase_PortalAPICallKey, false, null),
            new FeatureToggle<bool>(PGE_TemplateScreenIncludeInMenuKey, false, null),
            new FeatureToggle<bool>(PGE_StartFromAppUseCase_MetadataKey, false, null),
            new FeatureToggle<bool>(PGE_CreateDetailsScreenFromExistingDataSourceKey, true, null),
            new FeatureToggle<bool>(PGE_Enable_SAUCE_Tutorial_MacKey, false, null),
            new FeatureToggle<bool>(PGE_SAUCE_TutorialKey, false, null),
            new FeatureToggle<bool>(PGE_ShowTutorial_FirstSessionKey, false, null),
            new FeatureToggle<bool>(PGE_Onboarding_VideosKey, false, null),
            new FeatureToggle<bool>(PGE_GuidedTourArrowPointersDefaultKey, false, null),
            new FeatureToggle<bool>(PGE_ScreenTemplatesCompositionKey, false, null),
            new FeatureToggle<bool>(PGE_ScreenTemplatesUseSampleAppTemplatesKey, false, null),
            new FeatureToggle<string>(PGE_AppUseCaseTutorialsKey, "Retail Banking|External Web Portal", null),
            new FeatureToggle<string>(PGE_AppUseCaseTutorials_ParametersKey, "", null),
            new FeatureToggle<bool>(PGE_GuidedDataIntegrationKey, false, null),
            new FeatureToggle<bool>(PGE_SelectData_ExternalSystemsKey, false, null),
            new FeatureToggle<bool>(PGE_GuidedDataIntegrationHelpDialogKey, false, null),
            new FeatureToggle<bool>(PGE_SelectData_EntityAttributesKey, false, null),
            new FeatureToggle<bool>(PGE_SelectData_FromDataSourceDragDropKey, false, null),
            new FeatureToggle<bool>(PGE_SelectData_AcceleratorsProcessorKey, false, null),
            new FeatureToggle<bool>(PGE_SelectData_ExtendedDialogKey, false, null),
            new FeatureToggle<string>(PGE_AppUseCaseTutorials_ModulesKey, "", null),
            new FeatureToggle<bool>(PGE_SuppressDependencyIncompatibilityDialogKey, true, null),
            new FeatureToggle<bool>(AllowDebuggerOnMacOSKey, true, null),
            new FeatureToggle<bool>(XPlat_AllowTopTabsDragDropKey, false, null),
            new FeatureToggle<bool>(J2C_FreeEditionDialogKey, false, null),
            new FeatureToggle<string>(J2C_NumberOf1CPsToShowInviteTeamDialogKey, "-1", null),
            new FeatureToggle<string>(J2C_NumberOf1CPsToShowDeployToProductionDialogKey, "-1", null),
            new FeatureToggle<bool>(J2C_InviteFromServiceStudioKey, false, null),
            new FeatureToggle<bool>(J2C_NewCreateAccountAPIKey, false, null),
            new FeatureToggle<bool>(Experiments_Test_Default_False_And_StickyKey, false, null),
            new FeatureToggle<bool>(Login_HelpKey, false, null),
            new FeatureToggle<bool>(PGE_ProductSurveyKey, false, null),
            new FeatureToggle<string>(PGE_ProductSurvey_ActivationTime_MinutesKey, "8", null),
            new FeatureToggle<string>(PGE_ProductSurvey_URLKey, "https://survey.example/jfe/form/product-survey", null),
            new FeatureToggle<bool>(PGE_HelpBoxKey, false, null),
            new FeatureToggle<int>(PGE_HelpBox_ActivationTime_SecondsKey, 60, null),
            new FeatureToggle<bool>(PGE_SS_DisplayLoginErrorDialogKey, false, null),
            new FeatureToggle<bool>(PGE_SS_MultipleInfrastructuresAPIKey, false, null),
            new FeatureToggle<bool>(PGE_SS_TryGetEnvironmentErrorTypeChangedKey, false, null),
            new FeatureToggle<bool>(PGE_SS_StandardEditionTrialKey, false, null),
            new FeatureToggle<string>(PGE_SS_StandardEditionTrialNotificationKey, "[0,1,2,3,15]", null),
            new FeatureToggle<int>(PGE_SS_StandardEditionTrialCheckIntervalKey, 24, null),
            new FeatureToggle<bool>(PGE_SS_EventHandlersForLoginChangedAndLoggedOutKey, false, null),
            new FeatureToggle<bool>(GuidedTour_AlwaysOnTopKey, false, null),
            new FeatureToggle<bool>(AggrUX_AttrVisibilityKey, false, null),
            new FeatureToggle<bool>(Aggregates_AvoidMoveOfAttributes_ForClipboardOperationsKey, true, null),
            new FeatureToggle<bool>(DragDropConvertLabelKey, false, null),
            new FeatureToggle<bool>(UseGlobalVisitorKey, false, null),
            new FeatureToggle<bool>(HasCyclicRecordVisitor_skipVerifiedSTructuresKey, true, null),
            new FeatureToggle<bool>(WhatsNew_ShowOnStartupKey, false, null),
            new FeatureToggle<bool>(ConcurrencyManager_HandleAbortCommandExceptionKey, true, null),
            new FeatureToggle<bool>(FeaturesOverrideValidationKey, false, null),
            new FeatureToggle<bool>(InvalidateExpressionsVerifyCacheOnRefreshStateKey, true, null),
            new FeatureToggle<bool>(OneConferenceBannerKey, false, null),
            new FeatureToggle<bool>(Migrations_AllowConvertingServiceToLibraryKey, true, null),
            new FeatureToggle<string>(BookMeetingUrlKey, "jRD9QcE", null),
            new FeatureToggle<bool>(ShowBookMeetingAfter1CPKey, false, null),
            new FeatureToggle<bool>(EnableDeployActionOnLibrariesForMigrationsKey, false, null),
            new FeatureToggle<bool>(ServiceModulesWithErrorOnFormerAggregateAccessKey, false, null),
            new FeatureToggle<bool>(RemoveStaticRecordAttributeValuesFromDifferentParentEntityKey, false, null),
            new FeatureToggle<bool>(ButtonGroupValidatesNullTypesExpressions2Key, true, null),
            new FeatureToggle<bool>(UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporterKey, false, null),
            new FeatureToggle<bool>(ProtectSQLExpressionReplaceReferencesKey, false, null),
            new FeatureToggle<bool>(SetModelFieldIsLoadedOnAddKey, false, null),
            new FeatureToggle<bool>(OptimizeSuggestionCalculationKey, true, null),
            new FeatureToggle<bool>(TypeComparerCaseForIntegerAndLongIdentifiersKey, false, null),
            new FeatureToggle<bool>(CollectionsContainingSystemObjectAreNotReadOnlyKey, false, null),
            new FeatureToggle<bool>(AvoidLoadingDuplicatedResourcesKey, true, null),
            new FeatureToggle<bool>(EnsureViewPluginsAreDisposedKey, true, null),
            new FeatureToggle<bool>(ConsiderIsDisabledForDiffOnNodesKey, true, null),
            new FeatureToggle<bool>(CalculateUnusedDependenciesOnSaveKey, true, null),
            new FeatureToggle<bool>(ShowInteroperabilityKey, true, null),
            new FeatureToggle<bool>(Templates_UseSQLiteStorageKey, false, null),
            new FeatureToggle<bool>(LogTelemetryCrashesKey, true, null),
            new FeatureToggle<bool>(UseWorkspaceOperationsProviderKey, true, null),
            new FeatureToggle<bool>(EnableTraditionalToReactiveMigrationKey, true, null),
            new FeatureToggle<bool>(EnableExtractToServerActionKey, false, null),
            new FeatureToggle<bool>(EnableCreateExposedToClientSideActionsKey, false, null),
            new FeatureToggle<bool>(EnableExternalAIAgentAccessKey, true, null),
            new FeatureToggle<bool>(FixEnsureClipboardCacheSyncKey, true, null),
            new FeatureToggle<bool>(FixHistoryClipboardKey, true, null),
            new FeatureToggle<bool>(SkipHangDetectionOnCloseKey, true, null),
            new FeatureToggle<bool>(FixCopyPasteLocalKeyOnConversionKey, true, null),
            new FeatureToggle<bool>(FixStaticRecordReferenceDefaultValueKey, true, null),
            new FeatureToggle<bool>(FixMergeStackOverflowInLargeESpacesKey, true, null),
            new FeatureToggle<bool>(PreserveReferenceChildKeysOnMergeKey, false, null),
            new FeatureToggle<bool>(WrapEditCommandsInDelayedVerySlowOperationsKey, true, null),
            new FeatureToggle<bool>(FixConcurrentEventsInMergeAndRefreshOperationsKey, true, null),
            new FeatureToggle<bool>(FixShortcutsAfterTreeEditionKey, true, null),
            new FeatureToggle<bool>(NoFlowsWithoutStartNodeKey, false, null),
            new FeatureToggle<bool>(HealDuplicateTypeConversionMappingsKey, false, null),
            new FeatureToggle<bool>(RaiseErrorForStaleTypeConversionsKey, false, null),
            new FeatureToggle<bool>(RefreshTypeConversionsOnMergedParameterTypeChangeKey, false, null),
            new FeatureToggle<bool>(HardenTypeConversionCrashPathsKey, false, null),
            new FeatureToggle<bool>(FixStaleMergeMatchesKey, false, null),
            new FeatureToggle<bool>(OmlSaveMissingFragmentGuardKey, false, null),
            new FeatureToggle<bool>(DetectMissingOmlFragmentsOnLoadKey, false, null),
            new FeatureToggle<bool>(InvalidateSaveCachesOnMergeAbortKey, false, null),
            new FeatureToggle<bool>(NewFindResultsKey, true, null),
            new FeatureToggle<bool>(IdeNotificationsKey, true, null),
            new FeatureToggle<bool>(FixCertificateValidationWhenRevocationStatusUnknownKey, false, null),
            new FeatureToggle<bool>(DisableMagickImplementationKey, true, null),
            new FeatureToggle<bool>(SanitizeOnlyUserEnteredPropertyValueKey, true, null),
            new FeatureToggle<bool>(Debugger_iOS26AttachFixKey, false, null),
            new FeatureToggle<bool>(BypassProxyForLocalDebuggingEndpointKey, false, null),
            new FeatureToggle<bool>(UIEditor_UseOccludedElementsDetectionKey, false, null),
            new FeatureToggle<bool>(UseNewSystemTrackedClipboardKey, false, null),
            new FeatureToggle<bool>(FixShortcutKeyReplayErrorHandlingKey, false, null),
            new FeatureToggle<bool>(Merge_SelectAllKey, false, null),
            new FeatureToggle<bool>(Merge_CalculateCommonVersionsConsideringDatesKey, false, null),
            new FeatureToggle<bool>(Merge_FixWrongBaseVersionCalculatedAfterRevertsKey, false, null),
            new FeatureToggle<bool>(OmlStorageReadProtectionKey, false, null),
            new FeatureToggle<bool>(FixIdAttributeInEntityActionsKey, false, null),
            new FeatureToggle<bool>(DA_IPA_EnableProspectEngagementBannerKey, false, null),
            new FeatureToggle<bool>(Merge_PreferenceToEnableZeroMergeKey, false, null),
            new FeatureToggle<bool>(Merge_ZeroMergeKey, false, null),
            new FeatureToggle<bool>(DeprecateServicePointManagerUsagesKey, false, null),
            new FeatureToggle<bool>(FixNestedRecordsMarkingModuleAsModifiedOnLoadKey, true, null),
            new FeatureToggle<bool>(OpenMergeCommandResultsOnlyInMergeWindowKey, true, null),
            new FeatureToggle<bool>(ReloadTemplateBundlesOnlyWhenChangedKey, true, null),
            new FeatureToggle<bool>(CacheSizePropertyValidationRegexesKey, true, null),
            new FeatureToggle<bool>(FixStackOverflowInTreeSiblingWalksKey, true, null),
            new FeatureToggle<bool>(FixStackOverflowInSelectionOrderingKey, true, null)
        };

        /// <summary>
        /// Returns a new FeaturesValues built from the toggles this instance holds, typed as
        /// object, so callers must cast the result back to FeaturesValues.
        /// </summary>
        public override object Clone()
        {
            // Takes the Value of each element of the base FeatureToggles and passes the result to
            // the private constructor, so each Value must be an IFeatureToggle. Select is
            // deferred, so this projection runs only when the constructor or base class enumerates
            // the sequence.
            return new FeaturesValues(FeatureToggles.Select(ft => ft.Value));
        }
    }
}
