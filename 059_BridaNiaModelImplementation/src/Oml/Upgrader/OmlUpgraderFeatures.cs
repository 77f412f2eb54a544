using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace BridaNia.Model.Implementation.Oml.Upgrader
{
    /// <summary>
    /// One entry per upgrade step applied to older saved models. Steps are recorded by name, so
    /// existing names, misspellings included, must never be renamed or removed; add new steps at
    /// the end so they run after the current ones.
    /// </summary>
    public enum UpgraderFeatures
    {
        MergeLastModifiedBy,
        REST_WebServiceTimeout,
        ErrorLog_CompleteStackTrace,
        DataSet_ReplaceSimpleQueries_Joins,
        DataSet_ReplaceSimpleQueries_Filters,
        DataSet_ReplaceSimpleQueries_Structures,
        DataSet_ReplaceRightJoins,
        DataSet_ReplaceSimpleQueries_StaticOrderBy,
        DataSet_ReplaceSimpleQueries_DynamicOrderBy,
        DataSet_ReplaceSimpleQueries_Parameters,
        DataSet_ReplaceSimpleQueries_SearchParameters,
        DataSet_ReplaceSimpleQueries_Missing,
        DataSet_ArgumentTranslations,
        CustomWidgets_VisibleProperty_API,
        REST_NewDataTypes,
        JQuery_Deprecated_Warning,
        DataSet_IsDynamic,
        TypeSystem_RemoveDuplicateUniqueIds,
        DataSet_MinMaxEntityIdentifiers,
        WebReferences_TypifiedEnums,
        TypeSystem_TypeEditor,
        TypeSystem_TypeEditor_oml,
        EventImprovements_TriggerEvents,
        MaintenanceMisc_Issue_833058_ConvertOutputToVars,
        MaintenanceMist_Issue_785062_CleanInvalidWidgetUsages,
        MaintenanceMisc_Issue_687679_ReferenceNameClash,
        MaintenanceMisc_Issue_10221059_UniqueId,
        FeedbackMessage_EncodeHtml_Revert,
        MaintenanceMisc_Issue_1058340_ProcessInputNameClash,
        MaintenanceMisc_Issue_378105_ComboBoxVariableTypeValidation,
        LongIntegerSupport,
        LongIntegerQueryCount,
        ExceptionHandling_Rename,
        ExceptionHandling_NewNameProp,
        AuditSystemAction_Rename,
        DataSet_SQLParameterNames,
        ListCurrent_IterationInfoForCompiler,
        LogTablesUpgrade,
        FixResourcesExpressionScope,
        LightweightExpressions,
        IsAsyncInJavascriptNodes_v2,
        AsyncActions,
        AddedExecuteClientAction,
        LifecycleEventsAsProperties,
        PublicWebBlocksWithScreenDestination,
        SystemActions_RemoveNotSupportedInNewRuntime,
        DateTimeFunctions_ReplaceByFromatDateTime,
        DateTimeFunctions_MonthName,
        SessionVariables_ExceptionMessage,
        OnException_FlowLevel,
        SetGlobalErrorHandler,
        ScriptListFilterName,
        OfflineDataSync_RemoveUnregisterAPI,
        DeleteOldFragments_OnFirstRenderAction,
        UnusedVariablesAndParameters,
        MoveResourcesManagerToPublicAPI,
        MoveAppPublicAPIUsagesToFinalPublicAPI,
        MoveIsUpgradingVersionToProperty,
        LightweightCompoundReferenceElements,
        RecalculateNRModelObjectsSUs,
        OriginalNameInEntityAttributes,
        ListFilterSemantics,
        TypeConversionsForRecordTypesWithDifferentNamesInArguments,
        ModelAssignmentWarningOnRender,
        UpgradeMessages,
        ExcludeRuntimePathFromSignature,
        BlockEventsAndActionsNameClash,
        ListFilterDuplicateOutput,
        GroupByBinaryData,
        ForbidGridWithNegativeParameters,
        ForbidObjectTypedVariablesInDataSources,
        FixedEntityCompilationHashes,
        UpgraderRefreshInvalidTypeConversions,
        RemoveUnusedFragments,
        DontStoreTypesInHiddenBlocks,
        InvalidateSignatureOnUniqueIdChange,
        DontStoreTypesInHiddenBlocksParametersAndEvents,
        ClearUnusableTranslatedTextResources,
        RecalculateLifeCycleEventMessages,
        RecalculateLargeJSNodesMessages,
        RecalculateImageMessages,
        AddAnonymousStructuresToExternalDependencies,
        RemovedScreenReachedFromHistoryReferences,
        RecalculateClientEntitiesAttributesMessages,
        RemoveUnusedReferencesToZones,
        AddScreenNamesToCompatibilitySignature,
        FixClientEntityActionTypes,
        ResourcesDeployActionAndPathAreIncludedOnCompatibilitySignature,
        ForceIntegrationsSecurityOnMobile,
        InvalidatePlaceholdersString,
        AnonymousStructureAttributeAreNoLongerMandatory,
        AddStructureAndEntityNameToCompatibilitySignature,
        ClearCustomStyles,
        RenameServiceAPIMethod,
        MoveWidgetPropertyValuesToCustomStyle,
        RenameMarginAuto,
        LoggingDBSplit,
        RecalculateObjectsInFoldersSUs,
        UpdateExpressionsUnknownErrors,
        IsMobilePluginProperty,
        UpdateEventHandlerVerifyMessage,
        UnusedAggregatesWarning,
        BetterUnusedRecordLiteralFieldWarning,
        RecalculateTypesUniqueIds,
        ForceReferenceCompatibilityHashCalc,
        NoSMS,
        DisabledTypes,
        RemoveAllViewDataGroupBys,
        IncludeIsUnusedInCompilationHash,
        RevampSQLInjectionWarnings_v4,
        VerifySqlLiteralWarning,
        RemoveOnRenderJavaScript,
        ReparseReferenceOnRenderJavaScript,
        FixEntityActionParameterKeys,
        UnambiguousTypeNames,
        FixImplicitParameters,
        VerifyVariableTypeInComboBox,
        AddESpaceTypeToSignature,
        FillReferenceTypeInReference,
        RemoveSystemRolesOnLibrary,
        VerifyErrorWhenUsingRecordsInFilters,
        LibrariesAreNotSelfUserProvider,
        RestrictedEntitiesUpdatedMessages_v1,
        DisableDeployActionOnLibraries,
        ForceNameclashWithClientVariablesNamespace,
        RestrictedEntitiesUpdatedMessages_v2,
        FixThemeEditorGeneratedSecondaryColor,
        SecurityWarnings,
        InputsMissingInProcessSignature,
        SkipValidationInRefRichJavaScript,
        RenameCreateOrUpdateAll,
        FixStartIndexInRefreshQueryNodes,
        RemoveSEOPageNameClashValidationMessages,
        InvalidResourceFoldersNames,
        MigrateTitleAndTranslationsToTitleExpression,
        RecalculateUsagesToFixErrorInReferenceEntityActions,
        RecalculateUsagesForCustomToolNameOnLogin,
        RemoveVerifyErrorsInCSSComments,
        UpdateInlineRecordRequiredTypeToScopeType,
        RecalculateServiceActionsWithStaticEntityForDefaultValue,
        MakePublicResourcesPrivateInTraditionalWebModules,
        NameClashReferenceActions,
        VerifyJavascriptLiteralWarning,
        NameClashSystemEventClientActions,
        AnonymousAccessToReferencedServerActionsSecurityWarning,
        VerifyResourceUsagesWarning,
        InvalidateSignaturesToFixDeserializationErrors,
        InvalidateSitePropertyVerifyCache,
        FixIdAttributeInEntityActions
    }

    /// <summary>
    /// A second set of upgrade markers, also recorded by name; the _oml entries go with the
    /// matching entries that lack the suffix.
    /// </summary>
    public enum LuvlyFeatures
    {
        DAL_QueryDateTime_oml,
        DAL_DBMSAll_oml,

        DataSet_AnonymousTypes_oml,
        DataSet_AnonymousTypes,
        DataSet_QueryIndexes_oml,
        DataSet_RegenSignatures,
        DataSet_TypeUniqueIds,

        DataSet_HiddenPreviewAttributes,

        DataSet_AverageReturnsDecimal,

        Themes_FluidGrids_oml,
        Themes_FluidGrids,

        ComboBox_IdentifierAttributeParent,

        SecureInfo_FreeOfDeprecatedEncryptBuiltin,

        NotifyWidget_ServerSide,
        NotifyWidget_ServerSide_v2,

        ModelChanges_CustomCacheableCollections,
        ModelChanges_CallbacksFlows,
        DataActions,
        RuntimeKind,
        AppTemplate,
        BuiltInFunction_GetUserId,
        ModelChanges_RenameScreenActions,
        EspaceConfigurations,

        ResourcesContentRuntimeProperty,
        AggregateAttribute_TypeProperty,
        ListFirst_Removed,
        RemoveAllowInClientActions,
        NonPersistentRoles,
        ClientFunction_ForbidsAsyncJSNode,

        ImprovedReferences_ExcludeIndexFromCompatibility,

        RemovedTheNeedOfEqualTrueInAggregateFilters,

        EnumForEspaceType,
        RenameSegmentationKind,
        AddMandatoryToCompatibilitySignature,

        TypeSafeCustomObjects,

        ModelFolders
    }

    /// <summary>
    /// Steps that no longer run; they are kept so their names in saved models still resolve.
    /// </summary>
    public enum ObsoleteFeatures
    {
        AllowInClientActions_eSpace,
        AllowInClientActions_OML,
        AllowInClientActionFlows_eSpace,
        AllowInClientActionFlows_OML,
        AllowInClientActions,
        AllowInClientActions_Begone,
        AllowInClientActions_Reborn,
        AllowInClientActions_RebornAgain,
        AllowInClientActionFlows_RefreshSignatures,
        UpgradeLoginAndLogoutActionsUsages,
        ClientFunction_JSNodeAsync
    }

    /// <summary>
    /// Supplies what the upgrader cannot read from the model it is upgrading: database providers
    /// and whether a reference is a mobile plugin.
    /// </summary>
    public interface IInformationForESpaceUpgrade
    {
        DatabaseProviderKey ServerDatabaseProviderKey { get; }
        /// <summary>
        /// Returns the provider for one external entity, which may differ from the server database
        /// provider.
        /// </summary>
        DatabaseProviderKey GetExternalEntityDatabaseProvider(ObjectKey entityKey);
        /// <summary>
        /// The answer depends on the consuming module and app as well as on the reference, so all
        /// three keys are given.
        /// </summary>
        bool IsMobilePlugin(ObjectKey referenceKey, ObjectKey consumerModuleKey, ObjectKey consumerAppKey);
    }
}
