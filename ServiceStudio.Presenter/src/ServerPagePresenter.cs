/*
 * Runs the server page of a top-level window. The constructor wires the page view, top pane, login
 * events and tab selection to handlers, and builds helper objects that each receive this
 * presenter. Navigation swaps the current list presenter between the application list and an
 * application's details, and moves event subscriptions from the old presenter to the new one.
 * Modules created but not yet on the server are tracked in a pending registry, so opening one
 * again returns the aggregator that already holds it. Dispose unsubscribes these handlers and then
 * releases helpers, communications and observability registrations, with the tracer and logger
 * near the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BridaNia.Communication.Rest.Exceptions;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Model.DependenciesProviders;
using BridaNia.Model.Presenter;
using ServiceStudio;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.Observability;
using ServiceStudio.Framework;
using ServiceStudio.Framework.Messages;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.GuidanceSmartAssistant;
using ServiceStudio.Presenter.Login;
using ServiceStudio.Presenter.Notifications;
using ServiceStudio.Presenter.SeverPagePresenter.StandardEditionTrial;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.ServiceStudio.JSAutoCompleteService;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Presenter;
internal partial class ServerPagePresenter : IServerPagePresenter, ITopLevelPresenter, ServiceStudio.PluginAPI.Model.IContext, IBaseTopLevelPresenterWithPublishSupport, IBaseTopLevelPresenter, ICommandTarget, IBasePresenter, ICustomTelemetryProvider, IDisposable, ITelemetryInteractionProvider
{
	/// <summary>
	/// Created only when the OneConferenceBanner feature is on. It is null otherwise, and again
	/// after DisposeConferenceBanner.
	/// </summary>
	private IConferenceAnnouncementPresenter conferenceAnnouncementPresenter;

	/// <summary>
	/// Added to the telemetry parameters and used as the key for the notification subscription and
	/// both provider registrations. It is also returned as IBasePresenter.Id, and Dispose passes it
	/// to MarkOwnerClosed.
	/// </summary>
	private readonly string presenterId;

	private readonly IServerPageTopLevelView topLevelView;

	private readonly IAggregatorWindow aggregatorWindow;

	private readonly ServerCommunicationsProvider communicationsProvider;

	private readonly PresenterBridge presenterBridge;

	private readonly IServerPageView serverPageView;

	/// <summary>
	/// Built on communicationsProvider.RestService, so the constructor must create
	/// communicationsProvider first.
	/// </summary>
	private readonly ForgeApplicationsUpdateProvider forgeUpdates;

	/// <summary>
	/// Holds modules per application key and module key until they exist on the server. OpenESpace
	/// checks it to reuse an aggregator that already holds the module.
	/// </summary>
	private readonly PendingApplicationRegistry pendingModuleStore;

	private readonly ApplicationInstaller applicationInstaller;

	/// <summary>
	/// ShowApplicationList records each visit here and passes itself as the navigation callback.
	/// </summary>
	private readonly DialogCommandRunner commandRouter;

	/// <summary>
	/// Receives refresh requests through WakeRefreshThread. It is stopped before the list presenter
	/// is replaced.
	/// </summary>
	private readonly RefreshScheduler refreshScheduler;

	/// <summary>
	/// GetCachedApplication falls back to these entries. ShowApplicationList copies them into a
	/// newly built application list and then clears them.
	/// </summary>
	private readonly ApplicationListCache applicationListCache;

	private readonly ITopPanePresenter topPanePresenter;

	private readonly IStandardEditionTrialService standardEditionTrialService;

	/// <summary>
	/// This field and the next three hold subscriptions and registrations that Dispose releases.
	/// </summary>
	private readonly IDisposable telemetrySubscription;

	private readonly IDisposable notificationsSubscription;

	private readonly IDisposable loggersRegistration;

	private readonly IDisposable tracerRegistration;

	private void CreateConferenceBanner()
	{
		// This is the same flag the constructor passes to ShouldRenderConferenceAnnouncement.
		if (FeaturesProvider.Values.OneConferenceBanner)
		{
			conferenceAnnouncementPresenter = new ConferenceAnnouncementPresenter(this, serverPageView.ConferenceAnnouncement.View);
		}
	}

	private void DisposeConferenceBanner()
	{
		if (conferenceAnnouncementPresenter != null)
		{
			conferenceAnnouncementPresenter.Dispose();
			// Resetting to null makes a repeated call do nothing and lets CreateConferenceBanner
			// build a fresh banner.
			conferenceAnnouncementPresenter = null;
		}
	}


	/// <summary>
	/// Telemetry parameters for this presenter; the constructor stores presenterId in them.
	/// </summary>
	private readonly TelemetryParameters akei = new TelemetryParameters();

	private readonly ServiceStudio.Presenter.GuidanceSmartAssistant.IGuidedAssistanceProvider guidedAssistance;

	private readonly ServiceStudio.Common.Observability.ILogger logger;

	/// <summary>
	/// Set as the first step of Dispose and exposed through IsDisposed.
	/// </summary>
	private bool isDisposed;

	/// <summary>
	/// Set while a file dialog is open (WithFileDialogOpen), so that file dialogs never nest.
	/// </summary>
	private bool isFileDialogOpen;

	/// <summary>
	/// Backing value of IsLoadingSuppressed.
	/// </summary>
	private bool isLoadingSuppressed;

	/// <summary>
	/// The text shown while the page is loading; an empty argument keeps the previous one.
	/// </summary>
	private string loadingText;

	private bool isRefreshing;

	/// <summary>
	/// The constructor initialises this to an empty string, so it is not null unless a caller sets
	/// it to null.
	/// </summary>
	private string lastAppListSearch;

	/// <summary>
	/// Written together with forgeLastUpdateDate by SetForgeLastUpdate.
	/// </summary>
	private string forgeLastUpdateAppKey;

	private string serverCaption;

	private DateTime forgeLastUpdateDate;

	/// <summary>
	/// Built once by ShowApplicationCreationWizard through WrapAction and reused on later calls.
	/// </summary>
	private Action createApplicationAction;

	private ObjectKey selectedApplicationKey;

	/// <summary>
	/// The orchestrator is built on the first read of PackageOrchestrator, not in the constructor.
	/// </summary>
	private Lazy<PackageOrchestrator> packageOrchestrator;

	/// <summary>
	/// Change this only through the ServerListPresenter setter, which moves event subscriptions to
	/// the new value.
	/// </summary>
	private IServerPageListPresenter currentServerListPresenter;

	private IStatusBarPresenter statusBarPresenter;

	private string newModuleName;

	private ObjectKey scriptTestApplicationKey;

	private bool isApplicationListVisible;

	private bool? isFirstApplicationCustomized = false;

	private const string ApplicationListTitle = "Application List";
	private const string NotConnectedTitle = "Not Connected";
	private const string FetchingDetailsMessage = "Fetching application details...";

	/// <summary>
	/// Order matters here. serverPageView is read before telemetry and notifications subscribe to
	/// it, and communicationsProvider exists before forgeUpdates uses its REST service. The helper
	/// objects are constructed with this presenter as their owner.
	/// </summary>
	public ServerPagePresenter(string presenterId, IAggregatorWindow aggregatorWindow, IServerPageTopLevelView topLevelView)
	{
		this.presenterId = presenterId;
		this.topLevelView = topLevelView;
		serverPageView = topLevelView.ServerPageView;
		// Tags this presenter's telemetry with its id.
		akei[StringResources.LookupString(96787)] = presenterId;
		logger = new ServiceStudio.Common.Observability.Logger(StringResources.LookupString(96814), Runtime.Instance, null, this);
		// The returned subscriptions and registrations are kept in fields so Dispose can release
		// them.
		telemetrySubscription = ViewExtensions2.SubscribeTelemetry(serverPageView, GetCustomTelemetry);
		notificationsSubscription = NotificationExtensions2.SubscribeNotifications(serverPageView, presenterId, NotificationsManager.Instance);
		loggersRegistration = Providers.Instance.Register<ILoggersProvider>(ProvidersFactory.Default.CreateLoggersProvider(this), presenterId);
		tracerRegistration = Providers.Instance.Register<ITracerProvider>(ProvidersFactory.Default.CreateTracerProvider(this, logger), presenterId);
		this.aggregatorWindow = aggregatorWindow;
		// A new communications instance belongs to each presenter; Dispose disposes it.
		communicationsProvider = ServerCommunicationsProvider.GetNewInstance(this);
		presenterBridge = new PresenterBridge(this);
		serverPageView.Connect += LoginIfNeeded;
		serverPageView.GetServerPageInfo += BuildServerPageInfo;
		((IView)serverPageView).KeyPressed += HandleShortcutKey;
		((IView)serverPageView).ShouldBeHandledByNativeMenu += ShouldHandleNatively;
		serverPageView.ShouldRenderConferenceAnnouncement = FeaturesProvider.Values.OneConferenceBanner;
		topLevelView.ToolTipRequested += GetServerCaption;
		topLevelView.CommandLineRequested += ExecuteCommandsByName;
		// Start with empty strings, not null, for the search text and caption.
		lastAppListSearch = "";
		serverCaption = string.Empty;
		applicationListCache = new ApplicationListCache();
		packageOrchestrator = new Lazy<PackageOrchestrator>(CreatePackageOrchestrator);
		forgeUpdates = new ForgeApplicationsUpdateProvider(communicationsProvider.RestService);
		pendingModuleStore = new PendingApplicationRegistry(this);
		commandRouter = new DialogCommandRunner(this);
		applicationInstaller = new ApplicationInstaller(this);
		refreshScheduler = new RefreshScheduler(this);
		standardEditionTrialService = new StandardEditionTrialService(this);
		// The top pane asks this presenter for its menu items through GetApplicableInteractions.
		topPanePresenter = PresenterFactory.Current.CreateTopPanePresenter(this, serverPageView.TopPane.View, null);
		topPanePresenter.GetMenuItems += GetApplicableInteractions;
		// Whenever What's New content changes, the toolbar is rebuilt. Dispose removes this
		// handler.
		WhatsNewPresenter.Instance.ContentChanged += RefreshToolbar;
		CreateStatusBar();
		UpdateServerCaption();
		RefreshToolbar();
		// Dispose removes the login and tab-change handlers.
		communicationsProvider.LoginChanged += OnLoginChanged;
		communicationsProvider.LoggedOut += OnLoggedOut;
		// Switching tabs in the window requests a silent refresh.
		this.aggregatorWindow.SelectedTabChanged += RequestSilentRefresh;
		guidedAssistance = ServicesFactory.Instance.CreateGuidedAssistanceProvider(this, aggregatorWindow.GuidanceService);
	}

	public string ServerName
	{
		get
		{
			// Returns null when not logged in. With no licensing info, or when its server name is
			// the default, the login host name is used. Otherwise the licensed server name is
			// returned.
			if (communicationsProvider.IsLoggedIn)
			{
				if (communicationsProvider.ServerLicensingInfo == null || communicationsProvider.ServerLicensingInfo.Value.HasDefaultServerName)
				{
					return ((ILoginInfoBase)communicationsProvider.LoginInfo).HostInfo.HostName;
				}
				return communicationsProvider.ServerLicensingInfo.Value.ServerName;
			}
			return null;
		}
	}

	public bool IsDisposed => isDisposed;

	public bool IsUnattended => false;

	ESpace ICommandTarget.OwnerESpace => null;

	public string NewModuleName
	{
		get
		{
			return newModuleName;
		}
		set
		{
			newModuleName = value;
		}
	}

	public ServiceStudio.ServerCommunications.API.ApplicationInfo ActiveApplicationInfo
	{
		// Non-null only while an application details presenter is the current list presenter.
		get
		{
			if (ServerListPresenter is IApplicationDetailsPresenter applicationDetailsPresenter)
			{
				return applicationDetailsPresenter.ApplicationInfo;
			}
			return null;
		}
	}

	public ApplicationOrModuleListEntry GetCachedApplication(ObjectKey appKey)
	{
		// The live application list is checked first. If it is not shown, or has no matching
		// entry, the lookup falls back to the cache.
		if (ServerListPresenter is IApplicationListPresenter applicationList)
		{
			ApplicationOrModuleListEntry applicationOrModuleListEntry = applicationList.FindEntry(appKey);
			if (applicationOrModuleListEntry != null)
			{
				return applicationOrModuleListEntry;
			}
		}
		return applicationListCache.FindByKey(appKey);
	}

	public IServerPageListPresenter ServerListPresenter
	{
		get
		{
			return currentServerListPresenter;
		}
		// Unsubscribing before replacing keeps events from the outgoing presenter away from this
		// one.
		private set
		{
			UnsubscribeListEvents();
			currentServerListPresenter = value;
			SubscribeListEvents();
		}
	}

	string IBasePresenter.Id => presenterId;

	public string LastAppListSearch
	{
		get
		{
			return lastAppListSearch;
		}
		set
		{
			lastAppListSearch = value;
		}
	}

	public ObjectKey ScriptTestApplicationKey
	{
		get
		{
			return scriptTestApplicationKey;
		}
		set
		{
			scriptTestApplicationKey = value;
		}
	}

	public string ServerAddress
	{
		get
		{
			// Unlike ServerName, this always returns the login host name, and null when logged
			// out.
			if (communicationsProvider.IsLoggedIn)
			{
				return ((ILoginInfoBase)communicationsProvider.LoginInfo).HostInfo.HostName;
			}
			return null;
		}
	}

	/// <summary>
	/// True while the installer still has installs pending.
	/// </summary>
	public bool IsServerProcessActive => applicationInstaller.HasPendingInstalls();

	public IStandardEditionTrialService StandardEditionTrialService => standardEditionTrialService;

	public PackageOrchestrator PackageOrchestrator => packageOrchestrator.Value;
	public IEnumerable<ApplicationOrModuleListEntry> GetInstallingApplications()
	{
		return applicationInstaller.GetPendingInstalls();
	}
	public void ShowApplication(ObjectKey appKey, string appName)
	{
		ShowApplicationModules(appKey, appName, false);
	}

	public void ShowApplications()
	{
		ShowApplicationList();
	}
	/// <summary>
	/// Same teardown as ShowApplicationList, but it neither restores cached entries nor refreshes
	/// from the server.
	/// </summary>
	public void ClearApplications()
	{
		StopRefreshScheduler();
		DisposeListPresenter();
		CreateApplicationList();
	}
	public void SetForgeLastUpdate(string appKey, DateTime date)
	{
		forgeLastUpdateAppKey = appKey;
		forgeLastUpdateDate = date;
	}
	public void WakeRefreshThread(ServiceStudio.Presenter.RefreshMode mode)
	{
		// The mode is passed straight to the scheduler. OpenESpace, for example, requests
		// ForceSilentOffline after a successful open.
		refreshScheduler.RequestRefresh(mode);
	}

	public void RefreshView()
	{
		topLevelView.ServerPageView.Refresh();
	}

	/// <summary>
	/// The page's internal state is what its view shows, so it is refreshed with it.
	/// </summary>
	void ITopLevelPresenter.RefreshInternalState()
	{
		RefreshView();
	}

	/// <summary>
	/// Same as CreateDialog, with the views created asynchronously.
	/// </summary>
	public async Task<(ServiceStudio.Presenter.DialogWindows.IDialogPresenter, IDialogView, ViewInterfaceType)> CreateDialogAsync<ViewInterfaceType>(string id, string windowTitle) where ViewInterfaceType : IWebView
	{
		// The dialog window is created with the top-level view as its parent.
		var (dialogWindowView, dialogView, view) = await ViewImplementationProvider.Instance.CreateDialogWindowViewAsync<ViewInterfaceType>(topLevelView, windowTitle, null);
		return (PresenterFactory.Current.CreateDialogPresenter(dialogWindowView, null), dialogView, view);
	}

	BridaNia.Model.IModelServices ServiceStudio.PluginAPI.Model.IContext.ModelServices => Runtime.Instance.ModelServices;
	public void HandleCommunicationError(Action action)
	{
		// Only CommunicationException is caught here; any other exception propagates.
		try
		{
			action();
		}
		catch (CommunicationException ex)
		{
			// Nothing is shown when the failure wraps a ThreadInterruptedException or an
			// IdentityServiceException. Any other communication error is reported with the login
			// host info.
			if (!BridaNia.Communication.Rest.Exceptions.ExceptionExtensions.ContainsExceptionOfType<ThreadInterruptedException>(ex, out var _))
			{
				if (!BridaNia.Communication.Rest.Exceptions.ExceptionExtensions.ContainsExceptionOfType<IdentityServiceException>(ex, out var _))
				{
					RuntimeImplementation.Instance.ShowPlatformServerMessage(this, ex.ToMessageDefinition(((ILoginInfoBase)communicationsProvider.LoginInfo).HostInfo), null, null, null);
				}
			}
		}
	}

	public ServiceStudio.ServerCommunications.API.ApplicationInfo GetApplicationInfoFromServer(ObjectKey appKey, string appName, bool informUser)
	{
		ApplicationInfoRequest request = new ApplicationInfoRequest();
		request.owner = this;
		request.key = appKey;
		request.showMessage = informUser;
		request.applicationName = appName;
		request.applicationInfo = null;
		// If the request fails with a communication error, applicationInfo keeps its initial null
		// value, and that null is returned.
		HandleCommunicationError(request.Run);
		return request.applicationInfo;
	}

	public void ShowApplicationModules(ObjectKey appKey, string appName, bool isNew, bool showNativeTab = false)
	{
		OpenApplication(appKey, appName, isNew, showNativeTab);
	}

	public void ShowApplicationCreationWizard()
	{
		Action action = createApplicationAction;
		if (action == null)
		{
			// Wrapped once and cached, so later calls reuse the same wrapped delegate.
			createApplicationAction = action = WrapAction(LoginAndCreateApplication);
		}
		action();
	}

	private void LoginAndCreateApplication()
	{
		ServiceStudio.Common.IExtendedLoginInfo loginInfo = communicationsProvider.LoginInfo;
		// An existing session is reused; otherwise a login is attempted with the stored login info
		// before the dialog opens.
		if (communicationsProvider.IsLoggedIn || LoginService.TryLogin(this, loginInfo))
		{
			ShowNewApplicationDialog();
		}
		else
		{
			Runtime.Instance.ShowMessage(this, PresenterMessageId.CannotCreateApplicationNotConnected, new string[0]);
		}
	}

	public bool ShowLoginDialog()
	{
		return ((IIdentityLoginService)LoginService).ShowLoginDialog(this, null, null, null, default(ServiceStudio.Model.Icon));
	}

	public void ShowIdentityError(IdentityServiceException e)
	{
		IdentityServiceTelemetry.ReportIdentityServiceException(e);
		LoginService.ShowIdentityServiceErrorMessage(this, e);
	}

	public void ShowMobileApplicationWithNativeTab(ObjectKey appKey, string appName)
	{
		// When no key is given, it is looked up by name. If none is found, nothing happens.
		if (appKey is null)
		{
			appKey = FindApplicationKey(appName);
		}
		if (appKey != null)
		{
			OpenExistingApplication(appKey, appName);
		}
	}
	public IAggregatorPresenter OpenESpace(ApplicationOrModuleListEntry module, string ownerApplicationName)
	{
		// A module still installing gets a publishing message and null. A module neither
		// installing nor installed also yields null.
		if (module.IsInstalling)
		{
			Runtime.Instance.ShowMessage(this, PresenterMessageId.ServerPage_ApplicationPublishing, new string[1] { module.Name });
			return null;
		}
		if (module.IsInstalled)
		{
			return OpenESpace(module.Key, module.Name, module.OwnerApplicationKey, ownerApplicationName, module.OwnerApplicationIsIsolated, null, module.IsHome);
		}
		return null;
	}
	public IAggregatorPresenter OpenESpace(ObjectKey moduleKey, string moduleName, ObjectKey ownerApplicationKey, string ownerApplicationName, bool isIsolated, string targetPTA = null, bool isHomeModule = false)
	{
		// The state object carries keys and the aggregator into the callbacks run inside the
		// aggregator's context.
		OpenESpaceState state = new OpenESpaceState();
		state.openedEspaceKey = moduleKey;
		state.owner = this;
		state.selectedKey = ownerApplicationKey;
		// A pending module is already open somewhere, so the aggregator holding it is brought
		// forward instead of downloading again. When none matches, null is returned.
		if (IsPendingModule(state.selectedKey, state.openedEspaceKey))
		{
			IAggregatorPresenter firstOrDefault = RuntimeImplementation.Instance.Aggregators.Where(state.HasOpenedEspace).FirstOrDefault();
			if (firstOrDefault != null)
			{
				IAggregatorWindow aggregatorWindow = RuntimeImplementation.Instance.GetAggregatorWindow(firstOrDefault);
				aggregatorWindow.Activate();
				aggregatorWindow.SelectedTopLevelPresenter = firstOrDefault;
			}
			return firstOrDefault;
		}
		state.aggregator = null;
		try
		{
			// Opens the module in a new aggregator, with a caption built from two resource strings
			// around the module name.
			state.aggregator = DownloadAndOpen.ExecuteCreatingNewAggregatorAsync(this, StringResources.LookupString(96833) + moduleName + StringResources.LookupString(96851), ownerApplicationName, state.selectedKey, isIsolated, 0, state.openedEspaceKey, moduleName, null, false, false, ESpaceOpenedFromSource.FromEnvironment);
			// The customize-first-app step runs only for a home module, with both walkthrough
			// features on and the sample walkthrough already seen.
			if (FeaturesProvider.Values.PGE_CustomizeFirstApp && FeaturesProvider.Values.PGE_Walkthrough && ServiceStudio.UserSettings.Settings.Instance.HasSeenSampleAppWalkthrough && isHomeModule)
			{
				state.aggregator?.ExecuteInContext(state.OpenEspace, executeSynchronously: true, executeWhenTopLevelIsIdle: false);
			}
			// The feature announcement is skipped while the sample app tour is shown for an
			// application listed as sample based.
			if (!(FeaturesProvider.Values.PGE_Walkthrough && SampleAppTour.Instance.IsShown && ServiceStudio.UserSettings.Settings.Instance.SampleBasedApplicationsAppKeys.Contains(state.selectedKey.AsGuid.ToString())))
			{
				state.aggregator?.ExecuteInContext(state.ShowFeatureAnnouncement, executeSynchronously: true, executeWhenTopLevelIsIdle: false);
			}
		}
		catch (Exception ex)
		{
			AbortCommandHandler abortHandler = new AbortCommandHandler();
			abortHandler.state = state;
			// Only an AbortCommandException found anywhere in the exception chain is handled.
			// Anything else is rethrown with its original stack.
			abortHandler.exception = ex.GetFirstExceptionOfType<AbortCommandException>();
			if (abortHandler.exception == null)
			{
				throw;
			}
			// An abort carrying a command result forces a silent refresh and lets the aggregator
			// handle the abort. In every aborted case the aggregator, possibly null, is returned.
			if (abortHandler.exception.CommandResult != null)
			{
				WakeRefreshThread(ServiceStudio.Presenter.RefreshMode.ForceSilent);
				abortHandler.state.aggregator?.ExecuteInContext(abortHandler.HandleAbort, executeSynchronously: true, executeWhenTopLevelIsIdle: false);
			}
			return abortHandler.state.aggregator;
		}
		WakeRefreshThread(ServiceStudio.Presenter.RefreshMode.ForceSilentOffline);
		return state.aggregator;
	}

	public bool IsPendingModule(ObjectKey appKey, ObjectKey moduleKey)
	{
		return pendingModuleStore.HasPendingEspace(appKey, moduleKey);
	}

	public void RemovePendingModule(ObjectKey appKey, ObjectKey moduleKey)
	{
		pendingModuleStore.RemovePendingEspace(appKey, moduleKey);
	}

	public void MovePendingModule(ObjectKey originalAppKey, ObjectKey targetAppKey, string targetAppName, ObjectKey moduleKey)
	{
		pendingModuleStore.MoveEspace(originalAppKey, targetAppKey, targetAppName, moduleKey);
	}

	public void SetPendingFrontOfficeEspace(ObjectKey appKey, string appName, ESpace eSpace)
	{
		pendingModuleStore.SetFrontOfficeSpace(appKey, appName, eSpace);
	}

	public IPendingApplicationInfo GetPendingApplicationInfo(ObjectKey appKey)
	{
		return pendingModuleStore.FindPendingApplication(appKey);
	}
	public void CreateApplication(string applicationName, SegmentationKind kind, string applicationColor, byte[] appIcon, ObjectKey appTemplateKey)
	{
		// Tries to log in when not connected; if that fails, the user is told the application
		// cannot be created.
		if (!communicationsProvider.IsLoggedIn && !ServerOperations.Login(this))
		{
			Runtime.Instance.ShowMessage(this, PresenterMessageId.CannotCreateApplicationNotConnected, new string[0]);
		}
		else
		{
			ObjectKey createdKey = null;
			// A null message means success, and createdKey then holds the new application's key,
			// which is opened as new.
			MessageDefinition messageDefinition = ApplicationCommands.CreateApplicationFromDetails(this, kind, out createdKey, applicationName, string.Empty, appIcon, applicationColor, appTemplateKey);
			if (messageDefinition == null)
			{
				ShowApplicationModules(createdKey, applicationName, isNew: true);
			}
			else
			{
				Runtime.Instance.ShowMessage(this, messageDefinition, new IMessageRichContent[0]);
			}
		}
	}

	public void CreateApplicationModule(ServiceStudio.ServerCommunications.API.ApplicationInfo appInfo)
	{
		// The new module name defaults to the application name. The details presenter, if shown,
		// receives appInfo before the creation flow runs for the application's kind.
		NewModuleName = appInfo.Name;
		if (ServerListPresenter is IApplicationDetailsPresenter applicationDetailsPresenter)
		{
			applicationDetailsPresenter.ApplicationInfo = appInfo;
		}
		ApplicationCreationFlow.ExecuteForSegmentation(this, appInfo.ApplicationKind);
	}

	public IServerPageListPresenter GetServerListPresenter()
	{
		return ServerListPresenter;
	}

	public void HandleNewApplicationModule(ObjectKey appKey, string appName, ESpace eSpace)
	{
		pendingModuleStore.AddPendingSpace(appKey, appName, eSpace);
	}

	public void DisableCommandCompleteIn(Action action)
	{
		action();
	}

	public bool InstallApplication(byte[] solutionBinary, ApplicationInstallationSource installationSource, bool showDialog = true)
	{
		// This overload installs from a package binary; the next one installs a known application
		// by key.
		return applicationInstaller.InstallFromPackage(solutionBinary, installationSource, showDialog);
	}

	public bool InstallApplication(ObjectKey appKey, string appName, byte[] icon, PackageStructure packageStructure, ApplicationInstallationSource installationSource, ObjectKey headAppKey = null, string cacheName = null, Action<ServiceStudio.ServerCommunications.API.ApplicationInfo> onInstallFinished = null)
	{
		return applicationInstaller.InstallApplication2(appKey, appName, icon, packageStructure, installationSource, headAppKey, cacheName, onInstallFinished);
	}

	public Task InstallSampleAppFromForge(string appKey, string appName, string livePreviewUrl = null)
	{
		// Forge sample installation is delegated to the installer's RunAfterLogin.
		return applicationInstaller.RunAfterLogin(appKey, appName, livePreviewUrl);
	}
	/// <summary>
	/// Safe.Action wraps the handler, and any error it raises is reported silently as a local
	/// operation failure instead of surfacing to the user.
	/// </summary>
	private void ExecuteAggregatorActionSilently(IAggregatorPresenter aggregator, string script)
	{
		// The argument is the key of the application whose home module was opened: the customize
		// first app dialog is shown for it when the settings still ask for it.
		(Safe.Action(new CustomizeFirstAppHandler { appKey = script, aggregator = aggregator }.ApplyCustomizeFirstAppSetting))
			.ExecuteWithSilentErrorHandling(StringResources.LookupString(96853), ExceptionType.LOCAL_OPERATION_FAILED);
	}

	public void Dispose()
	{
		// Marked disposed before anything is torn down.
		isDisposed = true;
		NotificationsManager.Instance.MarkOwnerClosed(presenterId);
		// Event handlers are removed before the views and helpers they would touch are disposed.
		WhatsNewPresenter.Instance.ContentChanged -= RefreshToolbar;
		communicationsProvider.LoginChanged -= OnLoginChanged;
		communicationsProvider.LoggedOut -= OnLoggedOut;
		aggregatorWindow.SelectedTabChanged -= RequestSilentRefresh;
		((IView)serverPageView).ShouldBeHandledByNativeMenu -= ShouldHandleNatively;
		((IDisposable)topLevelView).Dispose();
		pendingModuleStore.Dispose();
		applicationInstaller.Dispose();
		statusBarPresenter.Dispose();
		// Resources are released before the refresh scheduler stops and communications are
		// disposed.
		DisposeResources();
		StopRefreshScheduler();
		communicationsProvider.Dispose();
		telemetrySubscription.Dispose();
		notificationsSubscription.Dispose();
		loggersRegistration.Dispose();
		((IDisposable)this.GetTracer()).Dispose();
		((IDisposable)logger).Dispose();
		tracerRegistration.Dispose();
	}

	private bool ShowApplicationList()
	{
		// The navigation is recorded on every call, even when the list is already shown.
		commandRouter.RecordNavigation(null, StringResources.LookupString(96904), ShowApplicationList);
		// The list is rebuilt only when another presenter is current. The toolbar is refreshed in
		// both cases, and the method always returns true.
		if (!(ServerListPresenter is IApplicationListPresenter))
		{
			StopRefreshScheduler();
			DisposeListPresenter();
			CreateApplicationList();
			IApplicationListPresenter applicationList = (IApplicationListPresenter)ServerListPresenter;
			// Cached entries are shown at once in the new list and then dropped, so they are used
			// only once.
			if (!applicationListCache.HasNoEntries())
			{
				applicationList.SetEntries(applicationListCache.GetEntries());
				applicationListCache.Clear2();
			}
			// Server data is not fetched while unit tests run.
			if (!Runtime.Instance.RunningUnitTests)
			{
				RefreshServerData();
			}
			serverPageView.Refresh();
		}
		RefreshToolbar();
		return true;
	}
}
