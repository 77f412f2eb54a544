/*
 * Names each switch that Service Studio accepts on its command line. The switches cover opening
 * and downloading modules, diff and merge variants, recovery, publishing, settings import and
 * export, tests and upgrades. Members have no explicit values, so each is numbered from 0 in
 * declaration order.
 */
namespace ServiceStudio.Presenter.Commands
{
    /// <summary>
    /// commands that are used for invoking Service Studio from the command line
    /// </summary>
    public enum CommandLineSwitch
    {
        /// <summary>
        /// Debug comes first, so it is 0 and is the default value of an unset CommandLineSwitch.
        /// </summary>
        Debug,
        OpenFromUrl,
        OpenModuleFromUrl,
        DownloadAndOpen,
        Auth,
        Support,
        Create,
        Recover,
        SilentRecover,
        RecoverCrash,
        Diff,
        StructuralDiff,
        DumpDiff,
        DumpStructuralDiff,
        Merge,
        AutomaticMerge,
        StructuralMerge,
        Info,
        Log,
        RemoveChangeTracking,
        DebugUpgradeVerify,
        DemoMode,
        LogPerf,
        StartGuidedTour,
        OpenApp,
        OpenPackageInForge,
        MergeModules,
        ShowApp,
        Login,
        InstallApplication,
        MergeUrlIntoPublished,
        Luv,
        Publish,
        Run,
        Partial,
        ExportClipboard,
        ImportClipboard,
        Refresh,
        RefreshSpecific,
        Cleanup,
        DebuggerTest,
        ImportCSSIntoActiveTheme,
        Clone,
        ImportResource,
        ImportSettings,
        ExportSettings,
        ResetSettings,
        RunTests,
        ExportLanguageResources,
        ImportLanguageResources,
        BuildNative,
        FinishIntegration,
        SetLastChangedBy,
        GetLastChangedBy,
        TestQuery,
        CheckUpgrade70,
        InstallSampleApp,
        RestoreQueryConditions,
        UpgradeUnattended,
        Upgrade,
        ValidateTutorialModules,
        // chosen: the tree holds no value for this
        DebugOutput,
        OPENDEFAULTBROWSER,
        /// <summary>
        /// Adding members after Subpath keeps every existing numeric value unchanged; inserting one
        /// earlier shifts all members after it.
        /// </summary>
        Subpath
    }
}
