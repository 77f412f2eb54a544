namespace ServiceStudio.Model
{
    /// <summary>
    /// Small enum with id of Operation that are known to be slow.
    /// </summary>
    /// <remarks>
    /// When you open a process and launch save, the operations that are called
    /// are ProcessBeforeSave ProcessSave.
    /// When there is method without code, the 'ProcessBeforeSave' already take care of it,
    /// however, the 'fast' of 'slow' state of the hourglass should be defined by thw first operation 'ProcessBeforeSave'
    /// instead of the second 'ProcessSave' that in this case won't be 'slow'.
    /// </remarks>
    public enum VerySlowOperationId
    {
        /// <summary>
        /// Each trailing comment lists the places from which the operation is started.
        /// </summary>
        AddDependency,  //Dependencies, DependenciesMenu
        AppCanBeConvertedTo,  //Convert, ContextMenuOnModel
        CheckAgainstServerVersion,  //TroubleShooting, ContextMenuOnAggregate, GridGenericToolBar, MenuEditComponentLibrary
        CheckBeforeApplicationInstall,  //ApplicationDependencies, GridGenericToolBar
        CheckConsumers,  //ContextMenuOnAggregate
        CheckReferences,  //Design, MenuEditComponentLibrary
        Clone,  //ContextMenuOnApp, MasterDetail2
        CompareAndMerge,  //ContextMenuOnAggregate
        CompareWithAnotherRevisionOrFileFromMenu,  //OpenESpaceById, RevisionHistory, OpenESpaceByFile
        CompareWithPublishedVersion,  //RevisionHistory, MenuEditComponentLibrary
        ConvertAggregate,  //Convert, ContextMenuOnModel
        ConvertApp,  //Convert, ContextMenuOnApp
        ConvertApplicationToService,  //Convert, ContextMenuOnApp
        CopyCommand,  //ContextMenuOnAggregate
        CreateApp,  //CreateNewApp, MigrationInit
        CreateApplicationFromDetails,  //GridImportPage, CreateAppFromApplicationDetails
        Debug,  //ContextMenuOnAggregate, Debugger
        DeleteApp,  //CreateProfile, ContextMenuOnModel
        DeleteCommand,  //ContextMenuOnAggregate
        DeleteModule,  //ContextMenuOnModel
        DownloadAndLoadESpace,  //OpenESpaceById, ContextMenuOnAggregate, OpenESpaceByFile
        DownloadApplicationOperation,  //DownloadApplication, MenuEditComponentLibrary
        DownloadESpace,  //DownloadApplication, MenuEditComponentLibrary
        DownloadESpacesCompareAndMerge,  //RevisionHistory
        DownloadModulesInCompareBetweenEnvironments,  //CompareBetweenEnvironments
        DownloadOmlFromWeb,  //DownloadApplication, CompareBetweenEnvironments, MenuEditComponentLibrary
        EditDataApplyChanges,  //ApplyChanges
        ESpaceSave,  //ProcessSave
        ExportImage,  //RevisionHistory, MenuEditComponentLibrary
        FetchApplicationDetails,  //GridImportPage, ContextMenuOnApp, ApplicationOwnership, DownloadApplication
        FetchApplicationDetailsLabel,  //PublicationProgress, GridImportPage, DownloadApplication
        FetchCatalogs,  //MigrationInit, ApplicationDependencies
        FetchInstalledApplicationDetails,  //GridImportPage, ContextMenuOnApp
        FetchSampleDataEntities,  //ImportSampleDataPik, ImportSampleData
        ForgeGetApplicationStatus,  //GridImportPage, ContextMenuOnApp, ApplicationOwnership
        ForgeGetDependencyStatus,  //ApplicationDependencies, DependencyOwnership
        ForgeSyncApps,  //ReloadPrivateLibrary
        Find,  //FindAllRefactors, FindAllDialog, FindUsagesClickCallback, FindNameOccurrences
        FindUsages,  //ContextMenuOnAggregate
        GetEntryESpacesForDebugging,  //EvaluateExpression, Debugger
        GetOtherVersions,  //ContextMenuOnAggregate, GridGenericToolBar
        GetPossibleApplicationsToMoveTo,  //ContextMenuOnAggregate, MoveTo
        GetScreenshots,  //DownloadApplication, ApplicationOwnership
        LoadESpace,  //DownloadApplication
        Login,  //CreateProfile
        MergeInsideCommand,  //ContextMenuOnModel
        OpenServiceCenter,  //MenuView, LogicConfiguration, ServiceCenterIntegration
        PasteCommand,  //CopyElement, CutElement, PasteOption
        PickerElementSelected,  //PickerSelectRegion, PickerWebResources
        PluginOperation,  //PluginOperation
        PublishMigrationModule,  //MigrationPublish
        RefreshAllOpenConsumers,  //RefactorantScopeManager, WidgetsCustomizationsScopeManager
        RefreshAllReferences,  //FindAllRefactors, FindAllDialog
        RefreshReferences,  //FindUsagesClickCallback, FindNameOccurrences, PublicElementeSearch
        RefreshingDependencies,  //ArchitectureDependencies, Dependencies
        RemoveUnusedReferences,  //CommandMenuBtnRemoveUnusedReferences, ProcessResourcesTab
        SaveApplicationFromPresenter,  //SaveAppFromPresenterEvent, CreateProfile
        SaveOperation,  //ProfileRefactoring, ExportTextContentHandle, Refactoring
        SearchPublicElements,  //PublicElementeSearch
        SendFeedback,  //SendFeedbackMenu, FeedbackFromProfileLinkMenu
        StartDebugging,  //Debug
        Test,  //RestAPITestPanel
        TestQuery,  //TestQuery
        UploadApp,  //MigrationPublish, ContextMenuOnApp
        Undo,  //CommandEditUndoWithStatusLog
        Redo,  //CommandEditRedoWithStatusLog
        // chosen: the tree holds no value for this
        ApplyReferences,
        Backup1CP,
        CheckVersions,
        Command_NewApplicationModule,
        ConvertModule_FetchApplicationInfo,
        CustomDialog,
        DownloadApplicationFromWeb,
        DownloadForMerge,
        DownloadUrlFolder,
        EditApplication,
        ElementPicker,
        ExportObject,
        FetchPublicElements,
        FindingConsumers,
        LoadConsumers,
        LoadFindUsagesConsumers,
        LookingServerForInstalledESpace,
        Merge,
        MergeApply,
        OpenApplication,
        OpenESpaceOperation,
        PublishingAFullStack,
        RefreshESpaces,
        RefreshUsageManagementView,
        RetrieveFeedbackData,
        Run,
        SavingDataSet,
        SearchInOtherModule,
        ServerPage_ListAvailableApps,
        ShowWaitDialog,
        UpdateApplication,
        UpgradeBeforeSave,
        Upload
    }
}
