/*
 * Holds the state and helpers of the application details page nested in the server page presenter,
 * along with part of the server page's top-level presenter members. The constructor records the
 * parent and the view, subscribes to the application operations' saving and update events, sets up
 * the application state, binds the view and, when cross-device support is available, loads the
 * template label in the background before the view loads. Saves go through RunSaveOperation, which
 * brackets the server edit with the refresh flag under applicationLockKey, and
 * ApplyApplicationChanges then adopts the saved info under the same lock. Dispose undoes the event
 * subscriptions made in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.Common.Observability;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.View;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Presenter.NativeApps;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.View;

namespace ServiceStudio.Presenter;

internal partial class ServerPagePresenter : IServerPagePresenter, ITopLevelPresenter, IContext, IBaseTopLevelPresenterWithPublishSupport, IBaseTopLevelPresenter, ICommandTarget, IBasePresenter, ICustomTelemetryProvider, IDisposable, ITelemetryInteractionProvider
{
    internal partial class ApplicationDetailsPresenter : IApplicationDetailsPresenter, IServerPageListPresenter, IBasePresenter, IDisposable
    {
        internal const string SupportedAppsEditMessage = "You can't edit supported apps.";
        private const string SavingApplicationMessage = "Saving Application...";
        private const string DeletingModuleMessage = "Deleting module...";
        private const string RefreshingDependenciesMessage = "Refreshing dependencies...";
        private const string FetchingDetailsMessage = "Fetching application details...";
        /// <summary>
        /// Format string with one placeholder, so it has to be filled with string.Format before it
        /// is shown.
        /// </summary>
        private const string ConvertingToServiceMessage = "Converting '{0}' to Service...";
        private const string NativeTargetName = "native";
        private const string DistributeTargetName = "distribute";

        private string presenterId;
        private IAggregatorWindow aggregatorWindow;
        private ITopLevelPresenter topLevelPresenter;
        private IServerPagePresenter serverPagePresenter;
        private readonly ApplicationOperations.IApplicationOperations applicationOperations;
        
        private readonly bool crossDeviceEnabled;
        /// <summary>
        /// Lock objects for the presenter's shared state; applicationLockKey is the one taken
        /// around BeginEdit, EndEdit and ApplyInfo, so the save bracketing and the info swap never
        /// interleave.
        /// </summary>
        private object familyLockKey = new object();
        private object versionLockKey = new object();
        private object applicationLockKey = new object();
        /// <summary>
        /// Starts true, so the first call to RefreshApplicationInfo only clears it and returns null
        /// without contacting the server.
        /// </summary>
        private bool retryConnection = true;
        /// <summary>
        /// Stays empty unless the application is Portable, because only InitializeApplication fills
        /// it and only for that kind.
        /// </summary>
        private string loginUrl = string.Empty;
        internal IApplicationDetailsView applicationDetailsView;
        private ApplicationOrModuleListEntry applicationEntry;
        protected IDictionary<string, ApplicationOrModuleListEntry> EntryIndex;
        private IDictionary<string, ApplicationOrModuleListEntry> allEntries;
        private string expectedSaveApplicationSuccessIfModuleAlreadyExists;
        private bool isCheckFamilyAvailable;
        private bool isApplicationDevicePolicySupported;
        private bool isHomePublished;
        private bool canOpenInBrowser;
        private bool allowAddDependency;
        private bool isConvertToService;
        private PwaStatus previousPwaStatus;
        private INativeAppsPresenter nativeAppsPresenter;
        private string nativeAppsServerID;
        /// <summary>
        /// Backing delegate for the explicit ApplicationListEntryChanged event; subscribers are
        /// added and removed through the interface accessors.
        /// </summary>
        private Action<ApplicationOrModuleListEntry> applicationListEntryChanged;
        private readonly Logger logger;

        /// <summary>
        /// True only if at least one module has an UploadDate other than default(DateTime); a null
        /// info, null Modules or an empty list all give false. For example, two modules where only
        /// one has an upload date still count as having modules.
        /// </summary>
        static bool HasModules(ApplicationInfo applicationInfo)
        {
            if (applicationInfo == null)
                return false;

            return applicationInfo.Modules?.Any(m => m.UploadDate != default(DateTime)) ?? false;
        }

        /// <summary>
        /// A null kind, and any kind not listed in the switch, both map to Service, so unrecognised
        /// segmentations fall back to Service rather than throwing.
        /// </summary>
        static ApplicationKind ToApplicationKind(SegmentationKind? segmentationKind)
        {
            if (!segmentationKind.HasValue)
                return ApplicationKind.Service;

            switch (segmentationKind.Value)
            {
                case SegmentationKind.Portable:
                    return ApplicationKind.Smartphones;
                case SegmentationKind.Tablet:
                    return ApplicationKind.Tablets;
                case SegmentationKind.Wearable:
                    return ApplicationKind.Watches;
                case SegmentationKind.Default:
                    return ApplicationKind.Web;
                case SegmentationKind.Extensions:
                    return ApplicationKind.Library;
            }

            return ApplicationKind.Service;
        }

        /// <summary>
        /// Prefers the front office module name and falls back to the back office name only when
        /// the front office name is empty.
        /// </summary>
        static string GetApplicationName(ApplicationInfo applicationInfo)
        {
            return !StringUtils.IsEmpty(applicationInfo.FrontOfficeESpaceName) ? applicationInfo.FrontOfficeESpaceName : applicationInfo.BackOfficeESpaceName;
        }

        [DoNotObfuscate]
        protected bool IsEditableApplication(ApplicationInfo a)
        {
            // The "others" application, reserved applications, tablet apps and extension apps are
            // never editable; any other application is editable only when every module is an
            // Espace, which an empty module list also satisfies.
            if (a.Key != Constants.OthersApplicationKey
                        && !SegmentationHelper.IsReservedApplication(a.Key, null)
                        && a.ApplicationKind.GetValueOrDefault() != SegmentationKind.Tablet
                        && a.ApplicationKind.GetValueOrDefault() != SegmentationKind.Extensions)
            {
                return a.Modules.All(m => m.Kind == ModuleKind.Espace);
            }

            return false;
        }

        private bool CanUseMobileScreens()
        {
            // Non-mobile or unset segmentation always allows mobile screens; only mobile apps are
            // gated by the model feature check.
            var segmentationKind = applicationEntry.SegmentationKind;
            if (segmentationKind != null && SegmentationUtil.IsMobile(segmentationKind.Value))
            {
                return ModelFeatures.ModelFeatures.MobilePublicNRScreens.CanBeUsedInServiceStudio(topLevelPresenter);
            }
            
            // not a mobile app - allow
            return true;
        }

        private MessageDefinition RunSaveOperation(ApplicationInfo applicationInfo)
        {
            var command = new EditApplicationCommand();
            command.Owner = this;
            command.Info = applicationInfo;
            try
            {
                // BeginEdit raises the refresh flag under the application lock before the slow
                // server call, and the finally block lowers it again even if the save throws, so
                // the saving state cannot stay stuck on.
                logger.LockWithTrace(StringResources.LookupString(95607), applicationLockKey, command.BeginEdit);
                // Returns null when the server accepted the edit, otherwise the message describing
                // why it did not.
                return Runtime.Instance.DoVerySlowOperation<MessageDefinition>(topLevelPresenter, StringResources.LookupString(95678), command.EditApplication3, VerySlowOperationId.RefreshingDependencies);
            }
            finally
            {
                logger.LockWithTrace(StringResources.LookupString(95680), applicationLockKey, command.EndEdit);
            }
        }

        private void ApplyApplicationChanges(ApplicationInfo applicationInfo, bool validateEntriesNow)
        {
            var applier = new ApplicationInfoApplier();
            applier.Owner = this;
            applier.Info = applicationInfo;
            // validateEntriesNow decides whether ApplyInfo rebuilds the module entries after a
            // successful save.
            applier.IsPublishedFlag = validateEntriesNow;

            var message = RunSaveOperation(applier.Info);
            // A null message means the save succeeded; only then does ApplyInfo replace
            // ApplicationInfo, so a failed save shows its message and leaves the current info
            // untouched.
            applier.IsHomeFlag = message == null;

            if (!applier.IsHomeFlag)
            {
                Runtime.Instance.ShowMessage(topLevelPresenter, message);
            }

            // Taken under the same lock as the save bracketing so the info swap cannot run while
            // BeginEdit or EndEdit holds the lock.
            logger.LockWithTrace(StringResources.LookupString(95244), applicationLockKey, applier.ApplyInfo);
        }

        private void ClearFrontOfficeSpace()
        {
            // The info is changed in place and then saved without rebuilding the module entries.
            var appInfo = ApplicationInfo;
            appInfo.FrontOfficeESpaceKey = null;
            appInfo.FrontOfficeESpaceName = string.Empty;

            ApplyApplicationChanges(appInfo, false);
        }

        private void SetBackOfficeSpace(ApplicationOrModuleListEntry selectedModule)
        {
            // Makes the selected module the front office module and clears any back office module,
            // then saves and rebuilds the module entries.
            var appInfo = ApplicationInfo;
            appInfo.FrontOfficeESpaceKey = selectedModule.Key;
            appInfo.FrontOfficeESpaceName = selectedModule.Name;
            if (appInfo.BackOfficeESpaceKey != null)
            {
                appInfo.BackOfficeESpaceKey = null;
                appInfo.BackOfficeESpaceName = string.Empty;
            }
            ApplyApplicationChanges(appInfo, true);
        }

        private ApplicationInfo RefreshApplicationInfo(ApplicationInfo newFamilyInfo)
        {
            // A pending retry is consumed without a server call: the first call returns null and
            // later calls fetch from the server.
            if (retryConnection)
            {
                retryConnection = false;
                return null;
            }

            var returnedInfo = serverPagePresenter.GetApplicationInfoFromServer(newFamilyInfo.Key, newFamilyInfo.Name, true);
            if (returnedInfo == null)
            {
                return null;
            }

            // The primary color is copied from the caller's info onto the fetched one, so the
            // server copy does not overwrite the locally held color.
            returnedInfo.PrimaryColor = newFamilyInfo.PrimaryColor;
            return returnedInfo;
        }
    
        protected bool IsNewSilverlightConversionEnabled
        {
            // True only when the connected installation kind is SaaS.
            get { return (ServerCommunicationsHub.Concrete().InstallationKind == InstallationKind.SaaS); }
        }

        protected INativeAppsPresenter NativeAppsPresenter
        {
            get { return nativeAppsPresenter; }
            private set { nativeAppsPresenter = value; }
        }

        protected string ServerID_NativeAppsTab
        {
            get { return nativeAppsServerID; }
            private set { nativeAppsServerID = value; }
        }

        string IBasePresenter.Id
        {
            get { return presenterId; }
        }
    
        public bool IsNew { get; private set; }

        public bool IsReadOnly
        {
            get; private set;
        }
        
        public bool IsCreatingModule { get; private set; }

        public string NewModuleName
        {
            get
            {
                return serverPagePresenter.NewModuleName;
            }
        }

        public ServerCommunications.API.ApplicationInfo ApplicationInfo { get; set; }

        event Action<ApplicationOrModuleListEntry> IServerPageListPresenter.ApplicationListEntryChanged
        {
            add { applicationListEntryChanged += value; }
            remove { applicationListEntryChanged -= value; }
        }

        IView IServerPageListPresenter.View
        {
            get { return applicationDetailsView; }
        }

        /// <summary>
        /// Resolved through the top-level presenter on each access rather than cached.
        /// </summary>
        private ServerCommunicationsProvider ServerCommunicationsHub
        {
            get { return topLevelPresenter.ServerCommunicationsProvider; }
        }

        public ApplicationDetailsPresenter(string anId, IServerPagePresenter parent, IApplicationDetailsView view, ApplicationInfo application, ApplicationOperations.IApplicationOperations applicationOperations, bool isNew, bool isApplicationDevicePolicySupported, bool isReadOnly = false)
        {
            // The label updater shares this presenter and view so the background template lookup
            // can write templateName and then notify the view.
            var labelUpdater = new ApplicationLabelUpdater();
            labelUpdater.View = view;
            labelUpdater.Owner = this;
            this.presenterId = anId;
            serverPagePresenter = parent;
            applicationDetailsView = labelUpdater.View;
            topLevelPresenter = parent.Concrete();
            this.applicationOperations = applicationOperations;

            // These subscriptions are removed in Dispose; disposing is required to stop the
            // operations object from calling back into this presenter.
            applicationOperations.SavingStateChanged += SetRefreshFlag;
            applicationOperations.ApplicationUpdated += ReplaceApplicationInfo;
            logger = new Logger(StringResources.LookupString(95288), Runtime.Instance);

            // The application state must be set before the view events are bound and before the
            // view loads, since RefreshView3 and the label task read that state.
            InitializeApplication(application, isNew, isApplicationDevicePolicySupported, isReadOnly);
            BindViewEvents();

            if (ModelFeatures.ModelFeatures.CrossDeviceKind.CanBeUsedInServiceStudio(topLevelPresenter))
            {
                crossDeviceEnabled = true;
                // The label is read on a background task, and the view is notified only if that
                // task ran to completion; a faulted or cancelled lookup leaves the label
                // unchanged.
                TaskRunnerProvider.Instance.Run(labelUpdater.UpdateLabel)
                    .ContinueWith(labelUpdater.OnApplicationTaskDone, TaskContinuationOptions.OnlyOnRanToCompletion);
            }

            // The view loads last, after state and bindings are in place, whether or not the
            // background label task has finished.
            labelUpdater.View.Load();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        public void Dispose()
        {
            var temp = applicationDetailsView;
            temp.Dispose();
            if (NativeAppsPresenter != null)
            {
                NativeAppsPresenter.Dispose();
                // The aggregator window handler is only detached when native apps were set up,
                // matching the case where NativeAppsPresenter exists.
                aggregatorWindow.SelectedTabChanged -= InitializeNativeApps;
            }
            
            applicationOperations.SavingStateChanged -= SetRefreshFlag;
            applicationOperations.ApplicationUpdated -= ReplaceApplicationInfo;
        }

        internal string GetEntryPointUrl()
        {
            var applicationInfo = ApplicationInfo;
            var moduleName = GetApplicationName(applicationInfo);
            // A missing application kind counts as not portable here.
            var isPortable = applicationInfo.ApplicationKind.GetValueOrDefault() == SegmentationKind.Portable;
            // Requires a logged-in session before asking the debugger service for the entry point.
            ServerCommunicationsHub.MustBeLoggedIn();
            return ServerCommunicationsHub.Concrete().DebuggerService.GetEntryPointUri(moduleName, isPortable, false, null, false, null, null, default).ToString();
        }

        public string EditApplication(string name, string description)
        {
            return null;
        }

        private void OnEnvironmentChanged(EnvironmentChangeType environmentChange)
        {
        }
    
        private void InitializeApplication(ApplicationInfo aplicationInfo, bool isNew, bool isApplicationDevicePolicySupported, bool isReadOnly)
        {
            IsNew = isNew;
            // A new application starts in module-creation mode, so both flags come from isNew.
            IsCreatingModule = isNew;
            this.isApplicationDevicePolicySupported = isApplicationDevicePolicySupported;
            isHomePublished = false;
            IsReadOnly = isReadOnly;
            ApplicationInfo = aplicationInfo;
            // The application can be opened in a browser when either a front office or a back
            // office module name is present.
            canOpenInBrowser = !StringUtils.IsEmpty(aplicationInfo.FrontOfficeESpaceName) || !StringUtils.IsEmpty(aplicationInfo.BackOfficeESpaceName);
            // Dependencies can be added only when the application's modules should be listed.
            allowAddDependency = ShouldListModules(aplicationInfo);

            if (ApplicationInfo.ApplicationKind.GetValueOrDefault() == SegmentationKind.Portable)
            {
                loginUrl = BuildLoginUrl(aplicationInfo.Name, ApplicationInfo.Key.DatabaseValue(), ServerCommunicationsHub.LoginInfo);
            }

            // The view refresh runs after every field above is set so it reads the complete state.
            RefreshView3();
        }

        private string templateName;

        /// <summary>
        /// The save of <see cref="RunSaveOperation"/>: BeginEdit and EndEdit bracket it with the
        /// presenter's saving state, and EditApplication3 sends the info to the server (null when it
        /// was saved, otherwise the message to show).
        /// </summary>
        private sealed class EditApplicationCommand
        {
            public ApplicationDetailsPresenter Owner;
            public ApplicationInfo Info;

            internal void BeginEdit() => Owner.SetRefreshFlag(true);

            internal MessageDefinition EditApplication3() => Commands.ApplicationCommands.EditApplication(Owner.topLevelPresenter, Info, out _, out _);

            internal void EndEdit() => Owner.SetRefreshFlag(false);
        }

        /// <summary>
        /// Applies the outcome of <see cref="ApplyApplicationChanges"/>: a saved info replaces the
        /// presenter's, and the module entries are rebuilt when the caller asked to validate them now.
        /// </summary>
        private sealed class ApplicationInfoApplier
        {
            public ApplicationDetailsPresenter Owner;
            public ApplicationInfo Info;
            public bool IsPublishedFlag;
            public bool IsHomeFlag;

            /// <summary>
            /// Does nothing after a failed save, so a rejected edit never replaces the presenter's
            /// info.
            /// </summary>
            internal void ApplyInfo()
            {
                if (!IsHomeFlag)
                {
                    return;
                }

                Owner.ApplicationInfo = Info;
                if (IsPublishedFlag)
                {
                    Owner.BuildModuleEntries();
                }
            }
        }

        /// <summary>
        /// Reads the label of the application's template in the background and shows it in the view
        /// when it arrives.
        /// </summary>
        private sealed class ApplicationLabelUpdater
        {
            public IApplicationDetailsView View;
            public ApplicationDetailsPresenter Owner;

            /// <summary>
            /// Runs on the background task started in the constructor; the result reaches the view
            /// only through OnApplicationTaskDone.
            /// </summary>
            internal void UpdateLabel() => Owner.templateName = Owner.GetTemplateLabel();

            internal void OnApplicationTaskDone(Task task) => View.ApplicationDetailsChanged();
        }
    }

    bool ITopLevelPresenter.CanHandleObjectKey(ObjectKey objectKey)
    {
        return false;
    }

    void ITopLevelPresenter.ResetServerSilentMode()
    {
        // Resetting to null makes ServerSilentMode read as false until it is set again.
        isFirstApplicationCustomized = null;
    }

    IPublishInfoProvider IBaseTopLevelPresenterWithPublishSupport.PublishInfoProvider
    {
        get { return presenterBridge; }
    }

    bool ITopLevelPresenter.IsFixed
    {
        get { return true; }
    }

    bool ITopLevelPresenter.ServerSilentMode
    {
        // An unset value reads as false.
        get { return isFirstApplicationCustomized.GetValueOrDefault(); }
        set { isFirstApplicationCustomized = value; }
    }

    IApplicationInformationService ITopLevelPresenter.ApplicationInformationService
    {
        get { return null; }
    }

    public Type WithFileDialogOpen<Type>(Func<Type> showDialog)
    {
        // Nested use is not expected: the assertion requires no dialog to be open, and the finally
        // block clears the flag even when showDialog throws.
        DebugExtensions.MustBeFalse(isFileDialogOpen);
        isFileDialogOpen = true;
        try
        {
            return showDialog();
        }
        finally
        {
            isFileDialogOpen = false;
        }
    }

    void ITopLevelPresenter.Activate()
    {
        serverPageView.Activate();
    }

    IAggregatorWindow ITopLevelPresenter.GetOwnerAggregatorWindow()
    {
        return aggregatorWindow;
    }

    ServerCommunicationsProvider ITopLevelPresenter.ServerCommunicationsProvider
    {
        get { return communicationsProvider; }
    }

    public (IDialogPresenter, IDialogView, ViewInterfaceType) CreateDialog<ViewInterfaceType>(string id, string windowTitle) where ViewInterfaceType : IWebView
    {
        var (dialogWindowView, dialogView, view) = ViewImplementationProvider.Instance.CreateDialogWindowView<ViewInterfaceType>(topLevelView, windowTitle, null);
        // This overload creates the dialog presenter with a null owner, while the ViewHost
        // overload below passes this presenter.
        return (PresenterFactory.Current.CreateDialogPresenter(dialogWindowView, null), dialogView, view);
    }

    (IGuidedTourDialogPresenter, IDialogView, IGuidedTourView) ITopLevelPresenter.CreateGuidedTourDialog2(string presenterId, string windowTitle, bool flag)
    {
        var (dialogWindowView, dialogView, guidedTourView) = ViewImplementationProvider.Instance.CreateGuidedTourDialogWindowView(topLevelView, windowTitle);
        return (new GuidedTourDialogPresenter(dialogWindowView, this, this), dialogView, guidedTourView);
    }

    public IDialogPresenter CreateDialog(ViewHost view, string id, string windowTitle)
    {
        var dialogWindowView = ViewImplementationProvider.Instance.CreateDialogWindowView(topLevelView, view, windowTitle, id);
        return PresenterFactory.Current.CreateDialogPresenter(dialogWindowView, this);
    }

    void ITopLevelPresenter.RefreshMainToolBar()
    {
        RefreshToolbar();
    }

    #region Server

    public bool ShouldBeHandledByNativeMenu(ShortcutKey shortcutKey)
    {
        return topPanePresenter.ShouldBeHandledByNativeMenu(shortcutKey);
    }
    #endregion

    bool ITopLevelPresenter.HandleCommandLineRequest(string[] args, bool executeSynchronously, bool forceExecution)
    {
        // Synchronous requests run immediately and always report handled.
        if (executeSynchronously)
        {
            PresenterExtensions2.RunCommandLine(this, args, false);
            return true;
        }

        // Asynchronous requests are raised only when forced or when no modal dialog is open;
        // otherwise the request is declined with false.
        if (forceExecution || topLevelView.GetModalDialogsOpened().IsEmpty())
        {
            topLevelView.RaiseCommandLineRequested(args);
            return true;
        }

        return false;
    }

    void ITopLevelPresenter.ExecuteInContext(Action action, bool executeSynchronously, bool executeWhenTopLevelIsIdle)
    {
        topLevelView.ExecuteInContext(action, executeSynchronously, executeWhenTopLevelIsIdle);
    }

    Task ITopLevelPresenter.ExecuteInContext(Action action, bool executeWhenTopLevelIsIdle)
    {
        return topLevelView.ExecuteInContext(action, executeWhenTopLevelIsIdle);
    }

    private void LoginIfNeeded()
    {
        // Nothing happens when already logged in or when the Login command cannot execute.
        if (communicationsProvider.IsLoggedIn)
        {
            return;
        }

        if (Commands.Login.CanExecute(this))
        {
            // The login runs on a background task and its result is not awaited, so the caller
            // returns before login completes.
            TaskRunnerProvider.Instance.Run<bool>(ExecuteLogin);
        }
    }

    private bool ExecuteLogin()
    {
        return Commands.Login.Execute(this, null);
    }

    private PackageOrchestrator CreatePackageOrchestrator()
    {
        return new PackageOrchestrator(this);
    }
}
