/*
 * Backs a browser tab whose pages send requests through view events, and answers each one with a
 * string, usually JSON. The constructor subscribes the handlers. Each handler delegates to
 * PackageOrchestrator or to the aggregator window. Synchronization, dependency status and
 * application status run inside RuntimeImplementation.DoVerySlowOperation and pass their result
 * out through a captured local. When that work is cancelled or leaves no value, they fall back to
 * an empty string or NA. Navigation members fill ForgeUrls templates and bring the tab forward,
 * while most ITopLevelPresenter members return fixed answers, run the action directly, do nothing
 * or throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Common.Observability;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Presenter.Forge;
using ServiceStudio.Presenter.ForgeJSApi.Enum;
using ServiceStudio.Presenter.ForgeJSApi.Json;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.GuidanceSmartAssistant;
using ServiceStudio.Presenter.Login;
using ServiceStudio.PluginAPI.View;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using ServiceStudio.Properties;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Acts as a fixed top-level presenter that owns no views besides its browser view, and also
    /// supplies telemetry parameters.
    /// </summary>
    internal class BridaNiaBrowserPresenter : IBridaNiaBrowserPresenter, ICustomTelemetryProvider
    {
        /// <summary>
        /// Returned unchanged by IBasePresenter.Id.
        /// </summary>
        private readonly string id;
        /// <summary>
        /// Raises every request event wired in the constructor and receives all navigation, dialog
        /// ownership and context execution calls.
        /// </summary>
        private readonly IBridaNiaBrowserView view;
        /// <summary>
        /// Used to switch tabs and to borrow the login service, server communications and server
        /// page that this tab does not hold itself.
        /// </summary>
        private readonly IAggregatorWindow AggregatorWindow;
        private readonly PackageOrchestrator PackageOrchestrator;

        /// <summary>
        /// Appended to the invalid-URL error when the module URL is null or empty, so the message
        /// always ends with readable text.
        /// </summary>
        private const String NO_URL_PROVIDED = "No URL provided";

        private readonly GuidanceSmartAssistant.IGuidedAssistanceProvider guidedAssistanceProvider;

        /// <summary>
        /// Stores the collaborators and subscribes one handler per view event; the tooltip request
        /// is answered by a lambda with fixed text.
        /// </summary>
        public BridaNiaBrowserPresenter(
            string pID,
            IAggregatorWindow pAggregatorWindow,
            IBridaNiaBrowserView pView,
            PackageOrchestrator pPackageOrchestrator)
        {
            this.id = pID;
            this.view = pView;
            this.AggregatorWindow = pAggregatorWindow;
            this.PackageOrchestrator = pPackageOrchestrator;

            pView.EnvironmentInfoRequested += OnEnvironmentInfoRequested;
            pView.UserCredentialsRequested += OnUserCredentialsRequested;
            pView.ForgeUserCredentialsRequested += OnForgeUserCredentialsRequested;
            pView.InstallApplicationRequested += OnInstallApplicationRequested;
            pView.OpenModuleFromUrlRequested += OnOpenModuleFromUrlRequested;
            pView.NavigateBackToApplicationListRequested += OnNavigateBackToApplicationListRequested;
            pView.ApplicationStatusRequested += OnApplicationStatusRequested;
            pView.DependencyStatusRequested += OnDependencyStatusRequested;
            pView.SynchronizationRequested += OnSynchronizationRequested;
            pView.CommandLineRequested += OnCommandLineRequested;
            pView.ToolTipRequested += () => "Learn more about Forge";
        }

        /// <summary>
        /// Navigates first and switches tabs only when another top-level presenter is selected, so
        /// a call made while this tab is showing does not switch tabs again.
        /// </summary>
        private void NavigateTo(Uri url)
        {
            this.view.NavigateTo(url);
            if (this.AggregatorWindow.SelectedTopLevelPresenter != this)
                AggregatorWindow.ShowBridaNiaTab();
        }

        /// <summary>
        /// Parses the synchronization data, runs DoSynchronization with the operation's
        /// cancellation token and returns the report as JSON. If the lambda has not assigned a
        /// value by the time DoVerySlowOperation returns, the null local becomes an empty string.
        /// </summary>
        private string OnSynchronizationRequested(string pSynchronizationData)
        {
            string synchronizationReport = null;
            RuntimeImplementation.DoVerySlowOperation(this, new VerySlowOperation(VerySlowOperationId.ForgeSyncApps, Resources.SynchronizingHeader, (pCancellationToken, pReportProgress) =>
            {
                var report = PackageOrchestrator.DoSynchronization(Synchronization.Parse(pSynchronizationData), pCancellationToken);
                // Cancellation seen after DoSynchronization returns discards the report, so the
                // page gets an empty string rather than a partial result.
                synchronizationReport = pCancellationToken.IsCancellationRequested ? "" : report.ToJSon();
            }, canReturnImmediatelyIfCancelled: true));

            return synchronizationReport ?? "";
        }

        /// <summary>
        /// Runs the arguments through PresenterExtensions2.RunCommandLine with true as its third
        /// argument; this is where the asynchronous branch of HandleCommandLineRequest ends up.
        /// </summary>
        private void OnCommandLineRequested(string[] args)
        {
            PresenterExtensions2.RunCommandLine(this, args, true);
        }

        /// <summary>
        /// Returns the StatusResult list from CheckDependencyStatus serialized with Json.NET, or an
        /// empty string when cancelled or when no value was assigned.
        /// </summary>
        private string OnDependencyStatusRequested(string data)
        {
            string dependenciesStatus = null;
            RuntimeImplementation.DoVerySlowOperation(this, new VerySlowOperation(
                VerySlowOperationId.ForgeGetDependencyStatus,
                Resources.WaitDialogApplicationCheckUpdatesHeader,
                (pCancellationToken, pReportProgress) =>
                {
                    var applicationData = ApplicationData.Parse(data);
                    List<StatusResult> dependencies = PackageOrchestrator.CheckDependencyStatus(applicationData, pCancellationToken);
                    // Checked before serializing, so a cancelled run returns early and skips JSON
                    // work on a result that would be thrown away.
                    if (pCancellationToken.IsCancellationRequested)
                    {
                        dependenciesStatus = "";
                        return;
                    }
                    dependenciesStatus = JsonConvert.SerializeObject(dependencies);
                }, canReturnImmediatelyIfCancelled: true));

            return dependenciesStatus ?? "";
        }

        /// <summary>
        /// Returns the name of an eApplicationStatus value; NA stands for both a cancelled run and
        /// a run that left no value.
        /// </summary>
        private String OnApplicationStatusRequested(string applicationKey, float releaseVersion)
        {
            String status = null;
            RuntimeImplementation.DoVerySlowOperation(this, new VerySlowOperation(VerySlowOperationId.ForgeGetApplicationStatus, "Checking application status...", (pCancellationToken, pReportProgress) =>
            {
                // Converts the float through invariant-culture text, so the separator is "." both
                // when formatting and when parsing whatever the current culture is; for example
                // 2.5f becomes "2.5" and then 2.5m.
                decimal release = decimal.Parse(releaseVersion.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                eApplicationStatus applicationStatus = PackageOrchestrator.GetApplicationStatus(ObjectKey.Parse(applicationKey), release, pCancellationToken);
                status = pCancellationToken.IsCancellationRequested ? eApplicationStatus.NA.ToString() : applicationStatus.ToString();
            }, canReturnImmediatelyIfCancelled: true));

            return status ?? eApplicationStatus.NA.ToString();
        }

        private void OnNavigateBackToApplicationListRequested()
        {
            // NOTE: When running in unit test mode the main window may be destroyed,
            // so this method might break
            if (!Runtime.Instance.RunningUnitTests)
                AggregatorWindow.ShowServerTab();
        }

        /// <summary>
        /// Switches to the server tab, parses the install data and queues its dependency download
        /// as an installation whose source is FromForge.
        /// </summary>
        private void OnInstallApplicationRequested(String data)
        {
            if (!Runtime.Instance.RunningUnitTests)
            {
                // Done before parsing, so the server tab is shown even when the data turns out to
                // be invalid.
                AggregatorWindow.ShowServerTab();
            }

            ApplicationDataInstall applicationDataInstall = ApplicationDataInstall.Parse(data);

            // A null parse result throws only in unit tests; otherwise the null value is passed on
            // to QueueApplicationDependencies.
            if (applicationDataInstall == null)
            {
                if (Runtime.Instance.RunningUnitTests)
                {
                    throw new Exception(Resources.CommandLineErrorInvalidFormatArguments);
                }
            }

            // run in background, it may take time to download app dependencies
            PackageOrchestrator.QueueApplicationDependencies(applicationDataInstall, ApplicationInstallationSource.FromForge);
        }

        /// <summary>
        /// Takes the host name, user name and secret from the server page's current login info and
        /// opens the module named by the URL on that server page.
        /// </summary>
        private void OnOpenModuleFromUrlRequested(string moduleUrl)
        {
            var serverPage = AggregatorWindow.ServerPagePresenter;
            var hostName = serverPage.ServerCommunicationsProvider.LoginInfo.HostInfo.GetCompleteHostName();
            var userName = serverPage.ServerCommunicationsProvider.LoginInfo.UserName;
            var password = serverPage.ServerCommunicationsProvider.LoginInfo.Secret;
            string moduleName;
            string erroneousPart;

            // When no module name can be taken from the URL, it throws with the invalid-URL
            // message followed by the URL or the placeholder text.
            if (!CommandLineProcessor.CommandLineHelper.TryGetESpaceName(moduleUrl, out moduleName, out erroneousPart)) {
                String fallbackUrl = moduleUrl.IsNullOrEmpty() ? NO_URL_PROVIDED : moduleUrl;
                throw new Exception(Resources.Forge_ErrorInvalidUrl + fallbackUrl);
            }

            // If the URL does not include the connection information, we are using the one in login info
            CommandLineProcessor.CommandLineHelper.OpenStorageInPresenter(serverPage, moduleUrl, moduleName, hostName, userName, password, erroneousPart, false, ((ITopLevelPresenter)serverPage).ServerSilentMode);
        }

        /// <summary>
        /// Fills a UserCredentials object from GetForgeUserCredentials and returns it as JSON.
        /// </summary>
        private String OnForgeUserCredentialsRequested()
        {
            string username;
            string password;
            PackageOrchestrator.GetForgeUserCredentials(out username, out password);

            UserCredentials userCredentials = new UserCredentials()
            {
                Username = username,
                Password = password,
            };

            return userCredentials.ToJSon();
        }

        /// <summary>
        /// Same JSON shape as the other credentials handler; only the orchestrator method that
        /// fills the two values differs.
        /// </summary>
        private String OnUserCredentialsRequested()
        {
            string username;
            string password;
            PackageOrchestrator.GetUserCredentials(out username, out password);

            UserCredentials userCredentials = new UserCredentials()
            {
                Username = username,
                Password = password,
            };

            return userCredentials.ToJSon();
        }

        /// <summary>
        /// Gathers every environment value from GetEnvironmentInfo in one call and returns it to
        /// the page as a single JSON object.
        /// </summary>
        private String OnEnvironmentInfoRequested()
        {
            string hostname;
            string local_Info;
            string server_Info;
            string ss_Info;
            string osStack;
            DatabaseProviderKey databaseProviderKey;
            string envMode;
            string activationCode;
            PackageOrchestrator.GetEnvironmentInfo(out hostname, out local_Info, out server_Info, out ss_Info, out osStack, out databaseProviderKey, out envMode, out activationCode);
            // DBStack is an empty string when there is no database provider key, and both
            // capability sequences are materialized into arrays before serialization.
            var environmentInfo = new ForgeJSApi.Json.EnvironmentInfo()
            {
                Hostname = hostname,
                DBStack = databaseProviderKey == null ? String.Empty : databaseProviderKey.Serialize(),
                LUV_Info = local_Info,
                Server_Info = server_Info,
                OSStack = osStack,
                SS_Info = ss_Info,
                OpenModuleJsAPI = ForgeUrls.OpenModuleJsAPI,
                ActivationCode = activationCode,
                EnvironmentMode = envMode,
                SupportedCapabilities = PackageOrchestrator.GetSupportedCapabilitiesLegacy().ToArray(),
                SupportedCapabilitiesFullInfo = PackageOrchestrator.GetSupportedCapabilitiesFullInfo().ToArray()
            };
            return environmentInfo.ToJSon();
        }

        #region ITopLevelPresenter Members

        /// <summary>
        /// The browser view serves as this tab's top-level view.
        /// </summary>
        ITopLevelView ITopLevelPresenter.View
        {
            get { return view; }
        }

        /// <summary>
        /// Reported as fixed, unlike tabs opened per module.
        /// </summary>
        bool ITopLevelPresenter.IsFixed
        {
            get { return true; }
        }

        /// <summary>
        /// Delegated, so the login state always matches the aggregator window's.
        /// </summary>
        public Login.ILoginService LoginService => this.AggregatorWindow.LoginService;

        public GuidanceSmartAssistant.IGuidedAssistanceProvider GuidedAssistanceProvider => this.guidedAssistanceProvider;

        /// <summary>
        /// Always reports false, and any attempt to set it throws.
        /// </summary>
        bool ITopLevelPresenter.ServerSilentMode
        {
            get => false;
            set => throw new NotSupportedException();
        }

        // Right now BridaNiaBrowser does not have a ServerCommunications connection
        // but we can get the data from the active AggregatorWindow
        ServerCommunicationsProvider ITopLevelPresenter.ServerCommunicationsProvider
        {
            get
            {
                return this.AggregatorWindow.ServerCommunicationsProvider;
            }
        }

        /// <summary>
        /// The base interface gets the same aggregator-owned provider as the ITopLevelPresenter
        /// member above.
        /// </summary>
        IServerCommunicationsProvider IBaseTopLevelPresenter.ServerCommunicationsProvider
        {
            get
            {
                return AggregatorWindow.ServerCommunicationsProvider;
            }
        }

        /// <summary>
        /// Not available on this tab; any access throws.
        /// </summary>
        IApplicationInformationService ITopLevelPresenter.ApplicationInformationService
        {
            get { throw new NotSupportedException(); }
        }

        IPublishInfoProvider IBaseTopLevelPresenterWithPublishSupport.PublishInfoProvider
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Creates a dialog window owned by the browser view and pairs it with a new dialog
        /// presenter; presenterId is not used.
        /// </summary>
        public (IDialogPresenter, IDialogView, ViewInterfaceType) CreateDialog<ViewInterfaceType>(string presenterId, string windowTitle) where ViewInterfaceType : IWebView
        {
            (IDialogWindowView dialogWindow, IDialogView dialogView, ViewInterfaceType casted) = ViewImplementationProvider.Instance.CreateDialogWindowView<ViewInterfaceType>(view, windowTitle);
            return (PresenterFactory.Current.CreateDialogPresenter(dialogWindow, null), dialogView, casted);
        }

        /// <summary>
        /// Same as CreateDialog, except the window view is awaited before the presenter is created.
        /// </summary>
        public async Task<(IDialogPresenter, IDialogView, ViewInterfaceType)> CreateDialogAsync<ViewInterfaceType>(string presenterId, string windowTitle) where ViewInterfaceType : IWebView
        {
            (IDialogWindowView dialogWindow, IDialogView dialogView, ViewInterfaceType casted) = await ViewImplementationProvider.Instance.CreateDialogWindowViewAsync<ViewInterfaceType>(view, windowTitle);
            return (PresenterFactory.Current.CreateDialogPresenter(dialogWindow, null), dialogView, casted);
        }

        (IGuidedTourDialogPresenter, IDialogView, IGuidedTourView) ITopLevelPresenter.CreateGuidedTourDialog2(string windowTitle, string windowIconPath, bool isAutoPlay)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Activation is forwarded to the view through its IView interface.
        /// </summary>
        void ITopLevelPresenter.Activate()
        {
            ((IView)this.view).Activate();
        }

        /// <summary>
        /// Never claims an object key, so requests to handle keys are not routed to this tab.
        /// </summary>
        bool ITopLevelPresenter.CanHandleObjectKey(ObjectKey objectKey)
        {
            return false;
        }

        /// <summary>
        /// No module is associated with this tab's commands.
        /// </summary>
        ESpace ICommandTarget.OwnerESpace => null;

        /// <summary>
        /// This member and the two that follow have empty bodies, so refresh and reset requests
        /// leave this tab unchanged.
        /// </summary>
        void ITopLevelPresenter.RefreshMainToolBar()
        {
        }

        void ITopLevelPresenter.RefreshInternalState()
        {
        }

        void ITopLevelPresenter.ResetServerSilentMode()
        {
        }

        // We cannot disable updates in this page, because we must wait for it to fully load.
        public void DelayGlobalRefreshesIn(Action action)
        {
            action.Invoke();
        }

        /// <summary>
        /// Runs the action at once, with no suppression around it.
        /// </summary>
        void IBaseTopLevelPresenter.DisableCommandCompleteIn(Action action)
        {
            action.Invoke();
        }

        /// <summary>
        /// Runs the action directly; keyboard input is not blocked.
        /// </summary>
        public void DisableKeyboardInteractionsIn(Action action)
        {
            action.Invoke();
        }

        /// <summary>
        /// Asynchronous requests are raised on the view, which leads back to
        /// OnCommandLineRequested, and are refused with false while a modal dialog is open unless
        /// forceExecute is set. Synchronous requests run at once and always return true, whatever
        /// result RunCommandLine gives.
        /// </summary>
        bool ITopLevelPresenter.HandleCommandLineRequest(string[] args, bool executeSynchronously, bool forceExecute)
        {
            if (!executeSynchronously)
            {
                if (forceExecute || !view.HasAnyModalDialogOpen())
                {
                    view.RaiseCommandLineRequested(args);
                    return true;
                }
                return false;
            }

            CommandLineProcessor.Result commandLineResult = PresenterExtensions2.RunCommandLine(this, args, false);
            return true;
        }

        /// <summary>
        /// Both ExecuteInContext overloads hand the action and its flags to the view unchanged.
        /// </summary>
        void ITopLevelPresenter.ExecuteInContext(Action actionToExecute, bool executeSynchronously, bool executeWhenTopLevelIsIdle)
        {
            this.view.ExecuteInContext(actionToExecute, executeSynchronously, executeWhenTopLevelIsIdle);
        }

        Task ITopLevelPresenter.ExecuteInContext(Action action, bool executeWhenTopLevelIsIdle)
        {
            return this.view.ExecuteInContext(action, executeWhenTopLevelIsIdle);
        }

        #endregion

        #region IBaseTopLevelPresenter Members

        /// <summary>
        /// Always reported as attended.
        /// </summary>
        bool IBaseTopLevelPresenter.IsUnattended => false;

        public IDialogPresenter CreateDialog(ViewHost view, string id, string windowTitle)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Empty body, so identity errors reported to this tab are not shown.
        /// </summary>
        void IBaseTopLevelPresenter.ShowIdentityError(IdentityServiceException e)
        {
        }

        bool IBaseTopLevelPresenter.ShowLoginDialog()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Shows the dialog directly with no wrapping state and returns its result.
        /// </summary>
        public Type WithFileDialogOpen<Type>(Func<Type> showDialog) { return showDialog.Invoke(); }

        #endregion

        /// <summary>
        /// The search term and source are placed into the search template as given.
        /// </summary>
        void IBridaNiaBrowserPresenter.SearchForPackage(string searchTerm, OpenForgeFrom source)
        {
            this.NavigateTo(new Uri(StringUtils.F(ForgeUrls.WebForgeSearchAddress, searchTerm, source)));
        }

        void IBridaNiaBrowserPresenter.OpenSampleAppsPageInForge()
        {
            this.NavigateTo(new Uri(ForgeUrls.WebForgeSampleAppsAddress));
        }

        string IBasePresenter.Id => this.id;

        /// <summary>
        /// Reloads the page so that it reflects the new login; the null-conditional skips this when
        /// there is no view.
        /// </summary>
        void IBridaNiaBrowserPresenter.NotifyLoginChanged()
        {
            view?.ReloadBridaNiaBrowser();
        }

        void IBridaNiaBrowserPresenter.FilterForCategory(OpenForgeFrom source, string category, SegmentationKind applicationKind)
        {
            // Escapes the category for use in a URL, so "Data & Utils" becomes
            // "Data%20%26%20Utils"; a null category becomes an empty string.
            category = category != null ? Uri.EscapeDataString(category) : string.Empty;
            this.NavigateTo(new Uri(StringUtils.F(ForgeUrls.WebForgeFilterCategoryAndKindAddress, category, applicationKind.ToString(), source)));
        }

        void IBridaNiaBrowserPresenter.OpenUpdatingApp(string applicationKey)
        {
            // Only a non-empty key is escaped; null or empty keys go into the template unchanged,
            // and the source is always BellUpdateLink.
            if (!StringUtils.IsEmpty(applicationKey))
                applicationKey = Uri.EscapeDataString(applicationKey);
            this.NavigateTo(new Uri(StringUtils.F(ForgeUrls.WebForgeUpdateAppAddress, applicationKey, OpenForgeFrom.BellUpdateLink)));
        }

        void IBridaNiaBrowserPresenter.OpenPackageInForgeForInstallation(string packageKey, string revision)
        {
            // Only packageKey goes into the address, with ForgeTab as the source.
            this.NavigateTo(new Uri(StringUtils.F(ForgeUrls.WebForgeAppAddress, packageKey, OpenForgeFrom.ForgeTab)));
        }

        /// <summary>
        /// Reports no owned views, whatever includeAllDescendants is.
        /// </summary>
        IEnumerable<IView> ITopLevelPresenter.GetAllOwnedViews(bool includeAllDescendants)
        {
            return Enumerable.Empty<IView>();
        }

        IAggregatorWindow ITopLevelPresenter.GetOwnerAggregatorWindow()
        {
            return AggregatorWindow;
        }

        /// <summary>
        /// Shortcut keys are never handed to the native menu from this tab.
        /// </summary>
        public bool ShouldBeHandledByNativeMenu(ShortcutKey shortcutKey)
        {
            return false;
        }

        /// <summary>
        /// Supplies an empty parameter set, so this tab adds no custom telemetry.
        /// </summary>
        public TelemetryParameters GetCustomTelemetry()
        {
            return new TelemetryParameters();
        }

        /// <summary>
        /// Model services are not available here; reading this property throws.
        /// </summary>
        public BridaNia.Model.IModelServices ModelServices => throw new NotSupportedException();
    }
}
