/*
 * Switches one server page between an application list and a single application's details page,
 * and rebuilds the page when the login changes. Opening an application fetches its info through a
 * very slow operation and checks its kind and system-application rules. It then records the
 * navigation, copies the list entries into applicationListCache, disposes the list presenter and
 * creates a details presenter in its place. Login changes and logouts build a session-state object
 * that disposes resources, stops the refresh scheduler, invalidates the forge cache and attaches
 * to the top-level view, after which the object is detached and reset. The isDisposed field makes
 * late event handlers and refresh starts do nothing. Toolbar and shortcut interactions are
 * gathered through a temporary MockAggregatorPresenter and merged with the items from
 * commandRouter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BridaNia.Communication;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.Rest.Exceptions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.Observability;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Editors;
using ServiceStudio.Presenter.ApplicationOperations;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.GuidanceSmartAssistant;
using ServiceStudio.Presenter.Login;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using IContext = ServiceStudio.PluginAPI.Model.IContext;
using MessageDefinition = BridaNia.RuntimeCommon.MessageDefinition;
using ApplicationInfo = ServiceStudio.ServerCommunications.API.ApplicationInfo;
using IServerCommunicationsProvider = ServiceStudio.ServerCommunications.IServerCommunicationsProvider;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Handles services of a server by displaying the applications registered in it
    /// </summary>
    internal partial class ServerPagePresenter : IServerPagePresenter, ITopLevelPresenter, IContext, IBaseTopLevelPresenterWithPublishSupport, IBaseTopLevelPresenter, ICommandTarget, IBasePresenter, ICustomTelemetryProvider, IDisposable, ITelemetryInteractionProvider
    {
        /// <summary>
        /// Returns false and leaves the page unchanged when the fetch yields null, when details are
        /// asked for a non-mobile application, or when a system application may not be opened. Only
        /// after these checks pass is the list swapped for a details presenter and true returned.
        /// </summary>
        private bool OpenApplication(ObjectKey applicationKey, string applicationName, bool openModuleCreation, bool includeDetails = false)
        {
            // The loader is filled in before the slow operation so that its FetchApplicationInfo
            // delegate runs with the key, name and detail flag. Its SyncApplication is later
            // handed to the navigation record.
            var loader = new ApplicationInfoLoader();
            loader.owner = this;
            loader.applicationKey = applicationKey;
            loader.applicationName = applicationName;
            loader.includeDetails = includeDetails;

            ApplicationInfo appInfo = Runtime.Instance.DoVerySlowOperation<ApplicationInfo>(this, StringResources.LookupString(96927), loader.FetchApplicationInfo, VerySlowOperationId.OpenApplication);
            if (appInfo == null)
            {
                return false;
            }

            // ApplicationKind is read through GetValueOrDefault, so a missing kind is compared as
            // the enum's default value rather than throwing.
            if (loader.includeDetails && appInfo.ApplicationKind.GetValueOrDefault() != SegmentationKind.Mobile)
            {
                Runtime.Instance.ShowMessage(this, PresenterMessageId.CantGenerateNativeBuild, appInfo.Name);
                return false;
            }

            // The system-application gate applies only when the setting delegate returns false for
            // this key and the key is a system application. SegmentationHelper then decides
            // whether the application may still be opened.
            if (!Settings.Instance.AllowProtectedESpacesAndExtensions.Invoke(loader.applicationKey) && BridaNia.RuntimeCommon.Constants.IsSystemApplication(loader.applicationKey))
            {
                if (!SegmentationHelper.CanOpenSystemApplication(loader.applicationKey, null))
                {
                    Runtime.Instance.ShowMessage(this, PresenterMessageId.OpenErrorSystemApplication, appInfo.Name);
                    return false;
                }
            }

            // The navigation is recorded with SyncApplication as its action, before the page
            // content is switched.
            commandRouter.RecordNavigation(loader.applicationKey, loader.applicationName, loader.SyncApplication);

            // While the list is still shown, its entries are copied into applicationListCache. This has to happen
            // before DisposeListPresenter, because afterwards the list is gone and
            // FindApplicationKey and the entry updates fall back to applicationListCache.
            var listPresenter = ServerListPresenter as IApplicationListPresenter;
            if (listPresenter != null)
            {
                applicationListCache.SetEntries(((IServerPageListPresenter)listPresenter).GetItems().ToArray());
            }

            // The key is set before the list is disposed. The scheduler is stopped here and only
            // restarted by RefreshServerData once the details presenter exists.
            SetCurrentAppKey(appInfo.Key);
            StopRefreshScheduler();
            DisposeListPresenter();

            IApplicationDetailsView detailsView = serverPageView.CreateInnerView<IApplicationDetailsView>();
            IApplicationOperations applicationOperations = ServicesFactory.Instance.CreateApplicationOperations(this, OpenESpace);
            ServerLicensingInfo? serverLicensingInfo = aggregatorWindow.ServerCommunicationsProvider.ServerLicensingInfo;
            // The last argument is true only when licensing info is present and marks a free
            // edition; missing licensing info counts as not free.
            ServerListPresenter = PresenterFactory.Current.CreateApplicationDetailsPresenter(StringResources.LookupString(96959), this, detailsView, appInfo, applicationOperations, openModuleCreation, loader.includeDetails, serverLicensingInfo.HasValue && serverLicensingInfo.GetValueOrDefault().IsFreeEdition);
            ((IServerPageViewModule)serverPageView).Refresh();

            if (!Runtime.Instance.RunningUnitTests)
            {
                // Under unit tests the refresh scheduler is never started from here.
                RefreshServerData();
            }

            RefreshToolbar();
            return true;
        }

        /// <summary>
        /// Existing applications pass isNew false; both creation paths pass true.
        /// </summary>
        private void OpenExistingApplication(ObjectKey appKey, string appName)
        {
            ShowApplicationModules(appKey, appName, isNew: false);
        }

        /// <summary>
        /// The lookup tries the live list first, then the open details page, then the applicationListCache cache. A
        /// name missing from a live list shows a message and returns null.
        /// </summary>
        private ObjectKey FindApplicationKey(string appName)
        {
            var listPresenter = ServerListPresenter as IApplicationListPresenter;

            if (listPresenter != null)
            {
                ApplicationOrModuleListEntry entry = listPresenter.FindEntry(appName);
                if (entry == null)
                {
                    RuntimeImplementation.Instance.ShowPlatformServerMessage(this, MessageDefinition.GetMessage(PresenterMessageId.Apps_AppInViewIsGone, appName, ServerName), null);
                    return null;
                }
                return entry.Key;
            }

            var serverListPresenter = ServerListPresenter as IApplicationDetailsPresenter;

            if (serverListPresenter != null && serverListPresenter.ApplicationInfo.Name == appName)
            {
                return serverListPresenter.ApplicationInfo.Key;
            }

            // If the name isn't in applicationListCache, FindByName's result is dereferenced directly, so its
            // behaviour on a missing name decides what happens here.
            return applicationListCache.FindByName(appName).Key;
        }

        /// <summary>
        /// Used as the editor's callback. It returns the error text on failure and null on success.
        /// There are three outcomes: a message gives its Detail, a key means success and the page
        /// shows the new application's modules, and neither gives a fixed resource string.
        /// </summary>
        private string CreatePluginApplication(ServiceStudio.PluginAPI.Editors.ApplicationInfo applicationInfo)
        {
            ApplicationInfo applicationInfoClient = ApplicationCommands.ConvertToAPIApplicationInfo(applicationInfo);
            ObjectKey appKey;
            
            MessageDefinition messageDefinition = ApplicationCommands.CreateApplicationFromDetails(this, applicationInfoClient, out appKey);
            if (messageDefinition != null)
            {
                return messageDefinition.Detail;
            }
            else if (appKey != null)
            {
                applicationInfoClient.Key = appKey;
                // NewModuleName is set before ShowApplicationModules so the module view can pick
                // up the new application's name.
                NewModuleName = applicationInfoClient.Name;
                ShowApplicationModules(appKey, applicationInfoClient.Name, isNew: true);
            }
            else
            {
                return StringResources.LookupString(96986);
            }
            return null;
        }

        /// <summary>
        /// With an editor plugin, creation goes through the plugin dialog with
        /// CreatePluginApplication as its callback.
        /// </summary>
        private void ShowNewApplicationDialog()
        {
            var editor = PluginProvider.GetEditor<ServiceStudio.PluginAPI.Editors.ApplicationInfo, ApplicationInfoEditorContext>();

            if (editor != null)
            {
                editor.ShowDialog(Runtime.Instance.GetPluginWorkspace(this), null, CreatePluginApplication, null, null);
                return;
            }

            // Without a plugin, a message is shown and an application is then created directly
            // with fixed defaults: a Reactive kind, a dummy template, and a name and colour from
            // string resources. Any error text CreateApplication2 returns is discarded here.
            Runtime.Instance.ShowMessage(this, PresenterMessageId.NoPluginToCreateApplication);
            CreateApplication2(new ApplicationInfo
            {
                TemplateKey = ObjectKey.Dummy,
                ApplicationKind = SegmentationKind.Reactive,
                Name = StringResources.LookupString(97013),
                PrimaryColor = StringResources.LookupString(95497)
            });
        }

        /// <summary>
        /// Follows the same outcome scheme as CreatePluginApplication. ApplicationKind must hold a
        /// value, since .Value is read.
        /// </summary>
        private string CreateApplication2(ApplicationInfo applicationInfo)
        {
            // create the new ESpace
            ObjectKey eSpaceKey;

            MessageDefinition messageDefinition = ApplicationCommands.CreateApplicationFromDetails(this, applicationInfo.ApplicationKind.Value, out eSpaceKey, applicationInfo.Name, applicationInfo.Description, applicationInfo.Icon, applicationInfo.PrimaryColor, applicationInfo.TemplateKey);
            if (messageDefinition != null)
            {
                return messageDefinition.Detail;
            }
            else if (eSpaceKey != null)
            {
                NewModuleName = applicationInfo.Name;
                ShowApplicationModules(eSpaceKey, applicationInfo.Name, isNew: true);
            }
            else
            {
                return StringResources.LookupString(95489);
            }
            return null;
        }

        private void SelectListEntry(ApplicationOrModuleListEntry application)
        {
            // isDisposed is checked here and in the other handlers so that late events are ignored once
            // it is set.
            if (!isDisposed)
            {
                (ServerListPresenter as IApplicationListPresenter)?.AddEntry(application);
            }
        }

        /// <summary>
        /// Does nothing once the page is disposed or the installation dialog is closed. A null key
        /// is sent as an empty string, and a missing entry reports progress 1.0.
        /// </summary>
        private void UpdateInstallProgress(SampleAppInstallationProgressStage state, ObjectKey appKey = null, ApplicationOrModuleListEntry lastSelectedEntry = null)
        {
            var installationProvider = InstallationProvider.Instance;
            if (this.isDisposed || installationProvider.IsDialogClosed)
                return;
            installationProvider.UpdateProgress((appKey != null ? appKey.AsGuid.ToString() : null) ?? string.Empty, state, lastSelectedEntry?.InstallationProgress ?? 1.0);
        }

        /// <summary>
        /// The handlers are registered before FinishInstall, so they are in place when the install
        /// finishes.
        /// </summary>
        private void StartInstallation(Action onInstallationFinished, Action onInstallationNotFinished)
        {
            var installationProvider = InstallationProvider.Instance;
            if (this.isDisposed || installationProvider.IsDialogClosed)
                return;
            installationProvider.SetupHandlers(onInstallationFinished, onInstallationNotFinished);
            installationProvider.FinishInstall();
        }

        /// <summary>
        /// The session-state object is used once: it is applied (which attaches it), then detached
        /// and reset, and is not kept.
        /// </summary>
        private void ApplySessionState(IServerPageLifecycle sessionState)
        {
            ApplySessionStateChange(sessionState);
            sessionState.Detach();
            sessionState.Reset();
        }

        /// <summary>
        /// With the feature flag off, every login change rebuilds the session state. With it on,
        /// only a logged-in state does, and logouts go through OnLoggedOut instead.
        /// </summary>
        private void OnLoginChanged(ServerCommunicationsProvider serverCommunicationsProvider)
        {
            bool shouldAutoUpdate = FeaturesProvider.Values.PGE_SS_EventHandlersForLoginChangedAndLoggedOut;

            if (!shouldAutoUpdate || serverCommunicationsProvider.IsLoggedIn)
            {
                ApplySessionState(CreateSessionState(serverCommunicationsProvider));
            }
        }

        private void OnLoggedOut(ServerCommunicationsProvider serverCommunicationsProvider)
        {
            // Acts only with the feature flag on. CreateSessionState then picks the handler from
            // IsLoggedIn at this moment.
            if (FeaturesProvider.Values.PGE_SS_EventHandlersForLoginChangedAndLoggedOut)
            {
                ApplySessionState(CreateSessionState(serverCommunicationsProvider));
            }
        }

        /// <summary>
        /// Picks LoginServerHandler when logged in and FreeEditionLoginHandler otherwise; a new
        /// instance is created on each call.
        /// </summary>
        private IServerPageLifecycle CreateSessionState(ServerCommunicationsProvider serverCommunicationsProvider)
        {
            IServerPageLifecycle sessionState;
            if (serverCommunicationsProvider.IsLoggedIn)
            {
                sessionState = new LoginServerHandler(this, serverCommunicationsProvider);
            }
            else
            {
                sessionState = new FreeEditionLoginHandler(this, serverCommunicationsProvider);
            }

            return sessionState;
        }

        /// <summary>
        /// Silent refreshes are requested only while this page is the aggregator's selected
        /// top-level presenter.
        /// </summary>
        private void RequestSilentRefresh()
        {
            if (!this.IsSelected)
            {
                return;
            }
            this.WakeRefreshThread(RefreshMode.ForceSilent);
        }

        private void OnApplicationEntryChanged(ApplicationOrModuleListEntry application)
        {
            if (isDisposed)
            {
                return;
            }
            // The current key is reassigned only when the changed entry is the open application.
            // The applicationListCache cache is upserted for every change.
            if (selectedApplicationKey != null && selectedApplicationKey == application?.Key)
            {
                SetCurrentAppKey(application.Key);
            }
            applicationListCache.UpsertEntry(application);
        }

        /// <summary>
        /// UnsubscribeListEvents works on the same currentServerListPresenter, and
        /// DisposeListPresenter calls it before disposing the list presenter.
        /// </summary>
        private void SubscribeListEvents()
        {
            if (this.currentServerListPresenter != null)
            {
                this.currentServerListPresenter.ApplicationListEntryChanged += OnApplicationEntryChanged;
            }
        }

        private void UnsubscribeListEvents()
        {
            if (this.currentServerListPresenter != null)
            {
                this.currentServerListPresenter.ApplicationListEntryChanged -= OnApplicationEntryChanged;
            }
        }

        /// <summary>
        /// With no application open, currentAppKey is an empty string. isMenuBarVisible is always
        /// set to true.
        /// </summary>
        private ServerPageInfo BuildServerPageInfo()
        {
            var serverPageInfo = new ServerPageInfo
            {
                isLoggedIn = this.communicationsProvider.IsLoggedIn,
                currentAppKey = this.selectedApplicationKey?.ToString() ?? "",
                isMenuBarVisible = true
            };
            return serverPageInfo;
        }

        /// <summary>
        /// Handlers are removed before Dispose, and the property is cleared afterwards. Later calls
        /// then return early, and the lookups fall back to applicationListCache.
        /// </summary>
        private void DisposeListPresenter()
        {
            if (ServerListPresenter == null)
                return;
            UnsubscribeListEvents();
            ((IDisposable)ServerListPresenter).Dispose();
            ServerListPresenter = null;
        }

        /// <summary>
        /// The banner and list presenter are disposed first. topPanePresenter is disposed without a
        /// null check.
        /// </summary>
        private void DisposeResources()
        {
            DisposeConferenceBanner();
            DisposeListPresenter();
            topPanePresenter.Dispose();
        }

        private void StopRefreshScheduler()
        {
            refreshScheduler.Stop();
        }

        private void InvalidateApplicationsCache()
        {
            forgeUpdates.InvalidateCache();
        }

        /// <summary>
        /// Updates the caption (in case the login changed) and clears the entries of the application list.
        /// </summary>
        internal void UpdateServerCaption()
        {
            if (!IsDisposed)
            {
                bool isLogged = communicationsProvider.IsLoggedIn;
                ((IView)topLevelView).Caption = GetServerCaption();
                (ServerListPresenter as IApplicationListPresenter)?.ClearEntries();
                // The view is refreshed here only when logged out.
                if (!isLogged)
                {
                    ((IServerPageViewModule)this.serverPageView).Refresh();
                }
            }
        }

        /// <summary>
        /// Example: when logged in, and licensing info has a non-default server name, the caption
        /// is the server name, then a separator string from resources, then the host name.
        /// Otherwise it is the host name alone. When logged out, it is a fixed resource string.
        /// </summary>
        private string GetServerCaption()
        {
            if (communicationsProvider.IsLoggedIn)
            {
                Nullable<ServerLicensingInfo> serverLicensingInfo = communicationsProvider.ServerLicensingInfo;
                
                if (serverLicensingInfo.HasValue && !communicationsProvider.ServerLicensingInfo.Value.HasDefaultServerName)
                {
                    serverLicensingInfo = communicationsProvider.ServerLicensingInfo;
                    return serverLicensingInfo.Value.ServerName + StringResources.LookupString(95548) + ((ILoginInfoBase)communicationsProvider.LoginInfo).HostInfo.HostName;
                }
                else
                    return ((ILoginInfoBase)communicationsProvider.LoginInfo).HostInfo.HostName;
            }
            else
            {
                return StringResources.LookupString(95536);
            }
        }

        /// <summary>
        /// Records a navigation with a null key and ShowApplicationList as the action to run when
        /// it is revisited.
        /// </summary>
        private void ShowServerLoginPrompt()
        {
            commandRouter.RecordNavigation(null, StringResources.LookupString(95554), ShowApplicationList);
            RefreshToolbar();
        }

        /// <summary>
        /// Main-menu requests add the items enumerated from the page itself. Every result is
        /// ordered through InOrder.
        /// </summary>
        private IEnumerable<InteractionItem> GetApplicableInteractions(InteractionType interactionType)
        {
            IEnumerable<InteractionItem> interactions = GetInteractionsForType(interactionType, ShortcutKey.None, true);
            if (interactionType == InteractionType.AllMainMenus)
            {
                interactions = interactions.Concat(PresenterExtensions2.EnumerateInteractionItems(this, InteractionType.AllMainMenus));
            }
            return PresenterExtensions.InOrder(interactions);
        }

        private IEnumerable<InteractionItem> GetShortcutInteractions(InteractionType interactionType, ShortcutKey shortcutKey)
        {
            return GetInteractionsForType(interactionType, shortcutKey, false);
        }

        /// <summary>
        /// Interactions are resolved against a temporary MockAggregatorPresenter that is disposed
        /// when the using block ends. For Global, the mock is both context and target; for any
        /// other type, this page is the target.
        /// </summary>
        private IEnumerable<InteractionItem> GetInteractionsForType(InteractionType interactionType, ShortcutKey shortcutKey, bool includeAll)
        {
            ITopLevelPresenter topLevelPresenter = this;
            using (var mockPresenter = new MockAggregatorPresenter(null, communicationsProvider, false, aggregatorWindow, topLevelPresenter, true))
            {
                if (interactionType == InteractionType.Global)
                {
                    return CommandExtensions.ApplicableInteractions(mockPresenter, mockPresenter, interactionType, shortcutKey, includeAll);
                }
                return CommandExtensions.ApplicableInteractions(mockPresenter, this, interactionType, shortcutKey, includeAll);
            }
        }

        /// <summary>
        /// The toolbar is the Toolbar interactions, with no shortcut filter and includeAll off,
        /// followed by the commandRouter items, all put in order.
        /// </summary>
        private void RefreshToolbar()
        {
            topPanePresenter.SetToolbarItems(PresenterExtensions.InOrder(CollectToolbarItems()));
        }

        private IEnumerable<InteractionItem> CollectToolbarItems()
        {
            return GetShortcutInteractions(InteractionType.Toolbar, ShortcutKey.None).Concat(commandRouter.GetInteractionItems());
        }

        /// <summary>
        /// Created against the status bar view of serverPageView, so that view must already exist.
        /// </summary>
        private void CreateStatusBar()
        {
            statusBarPresenter = new StatusBarPresenter(this, ((IServerPageViewModule)serverPageView).StatusBar.View, RuntimeImplementation.ProductVersion, true);
        }

        private void SetCurrentAppKey(ObjectKey appKey)
        {
            selectedApplicationKey = appKey;
        }

        /// <summary>
        /// The current key is cleared because no application is open while the list is shown.
        /// </summary>
        private void CreateApplicationList()
        {
            SetCurrentAppKey(null);
            IApplicationListView applicationListView = serverPageView.CreateInnerView<IApplicationListView>();
            ServerListPresenter = PresenterFactory.Current.CreateApplicationListPresenter(StringResources.LookupString(95569), this, applicationListView, forgeUpdates);
            ServerListPresenter.Clear();
        }

        /// <summary>
        /// Refreshes the server listed in this ServerPage.
        /// </summary>
        private bool RefreshApplicationList(bool silent, bool doLoadApplication)
        {
            bool completed = false;
            try
            {
                // UpdateServerCaption also clears the list entries before they are reloaded.
                UpdateServerCaption();

                // Refresh ApplicationList
                if (!silent)
                {
                    ((IServerPageViewModule)serverPageView).StartLoading(StringResources.LookupString(95615));
                }

                // With no current list presenter, only the caption and the loading indicator are
                // touched.
                if (currentServerListPresenter != null)
                {
                    currentServerListPresenter.RefreshList(silent, doLoadApplication);
                }
            }
            catch (ThreadInterruptedException)
            {
                //Refresh was Interrupted, cant continue to refresh 
                completed = true;
            }
            finally
            {
                if (!completed)
                {
                    if (!silent)
                    {
                        ((IServerPageViewModule)serverPageView).StopLoading();
                    }
                }
            }

            return !completed;
        }

        private void StopLoadingIndicator()
        {
            ((IServerPageViewModule)serverPageView).StopLoading();
        }

        private bool IsSelected
        {
            // A null aggregatorWindow makes the page count as not selected.
            get { return aggregatorWindow?.SelectedTopLevelPresenter == this; }
        }

        private bool IsLoadingSuppressed
        {
            get { return isLoadingSuppressed; }
            set { isLoadingSuppressed = value; }
        }

        private void RefreshServerData()
        {
            // Once isDisposed is set, RefreshServerData never starts refreshes.
            if (isDisposed)
            {
                return;
            }
            // The scheduler is started only when logged in.
            if (communicationsProvider.IsLoggedIn)
            {
                refreshScheduler.Start();
            }
        }

        /// <summary>
        /// Order matters. The navigation is recorded first, then the banner and the list are
        /// created, and a foreground refresh runs with loading enabled.
        /// </summary>
        internal void InitializeView()
        {
            ShowServerLoginPrompt();
            CreateConferenceBanner();
            CreateApplicationList();
            RefreshApplicationList(false, true);

            // If the current presenter isn't an application list after the refresh,
            // ShowApplications is called and the scheduler isn't started here.
            if (!(currentServerListPresenter is IApplicationListPresenter))
            {
                ShowApplications();
                return;
            }

            if (!Runtime.Instance.RunningUnitTests)
            {
                RefreshServerData();
            }
        }

        private void ClearSearch()
        {
            LastAppListSearch = "";
        }

        /// <summary>
        /// The server's message output is discarded. A CommunicationException is shown to the user
        /// unless it contains a ThreadInterruptedException or an IdentityServiceException, in which
        /// case it is dropped silently. Other exception types propagate.
        /// </summary>
        private void SaveApplicationToServer(ObjectKey templateKey, string templateName)
        {
            try
            {
                IMessage message;
                communicationsProvider.ApplicationManagementService.CreateOrUpdateApplication(GetApplicationInfoFromServer(templateKey, templateName, true), out message);
            }
            catch (CommunicationException e)
            {
                ThreadInterruptedException exception;
                if (!ServiceStudio.PluginAPI.ExceptionExtensions.ContainsExceptionOfType(e, out exception))
                {
                    IdentityServiceException exception1;
                    if (!ServiceStudio.PluginAPI.ExceptionExtensions.ContainsExceptionOfType(e, out exception1))
                    {
                        var runtimeInterface = RuntimeImplementation.Instance;
                        var messageDefinition = e.ToMessageDefinition(((ILoginInfoBase)communicationsProvider.LoginInfo).HostInfo);
                        runtimeInterface.ShowPlatformServerMessage(this, messageDefinition, null);
                    }
                }
            }
        }

        /// <summary>
        /// The interaction types the page offers (the ones it reads its interactions with), which its
        /// shortcut keys are dispatched over.
        /// </summary>
        private const InteractionType ServerPageInteractionType = InteractionType.Global | InteractionType.Toolbar | InteractionType.AllMainMenus; // chosen: the tree holds no value for this

        /// <summary>
        /// commandRouter gets the shortcut first. Otherwise it is dispatched over each interaction
        /// type split from ServerPageInteractionType, using GetShortcutInteractions.
        /// </summary>
        private bool HandleShortcutKey(ShortcutKey shortcutKey)
        {
            if (commandRouter.HandleShortcut(shortcutKey)) return true;
            IEnumerable<InteractionType> interactionTypes = InteractionTypeExtensions.Split(ServerPageInteractionType);
            return ShortcutDispatcher.Dispatch(shortcutKey, interactionTypes, GetShortcutInteractions);
        }

        private void ExecuteCommandsByName(string[] commandNames)
        {
            // The command names run through PresenterExtensions2.RunCommandLine with this page as
            // the target.
            PresenterExtensions2.RunCommandLine(this, commandNames, true);
        }

        /// <summary>
        /// Teardown comes before attaching: resources are disposed, refreshes are stopped and the
        /// forge cache is invalidated before the session state attaches. The view refresh, search
        /// reset and toolbar rebuild then reflect the new state.
        /// </summary>
        private void ApplySessionStateChange(IServerPageLifecycle sessionState)
        {
            DisposeResources();
            StopRefreshScheduler();
            InvalidateApplicationsCache();
            sessionState.Attach(topLevelView);
            ((IServerPageViewModule)serverPageView).Refresh();
            ClearSearch();
            RefreshToolbar();
        }

        private void StartLoadingIndicator(string newValue = "")
        {
            // An empty argument keeps the previous loading text in loadingText. Suppression stops only
            // the display, not the text update.
            bool fieldIsEmpty = BridaNia.RuntimeCommon.StringUtils.IsEmpty(newValue);
            if (!fieldIsEmpty)
            {
                this.loadingText = newValue;
            }
            if (!this.IsLoadingSuppressed)
            {
                ((IServerPageViewModule)serverPageView).StartLoading(this.loadingText);
            }
        }

        /// <summary>
        /// Each call creates its own runner with isRunning false, so wrapped actions don't share
        /// running state.
        /// </summary>
        private static Action WrapAction(Action actionToConvert)
        {
            return new DispatchedActionRunner { action = actionToConvert, isRunning = false }.Run;
        }

        /// <summary>
        /// Passes the shortcut straight to ShouldBeHandledByNativeMenu.
        /// </summary>
        private bool ShouldHandleNatively(ShortcutKey shortcutKey)
        {
            return ShouldBeHandledByNativeMenu(shortcutKey);
        }

        #region Intermediaries

        IEnumerable<TopMenu> ITelemetryInteractionProvider.GetTopMenus()
        {
            // The top menus are built with the runtime's current debug and support modes.
            return TopPaneService.GetTopMenus(true, Runtime.Instance.DebugMode, Runtime.Instance.SupportMode);
        }

        IEnumerable<InteractionItem> ITelemetryInteractionProvider.GetInteractionItems(InteractionType interactionTypeMenuBarOnly)
        {
            return GetApplicableInteractions(interactionTypeMenuBarOnly);
        }

        public TelemetryParameters GetCustomTelemetry()
        {
            // The telemetry parameters come from the akei field, cast to a dictionary.
            return new TelemetryParameters((IDictionary<string, object>)this.akei);
        }

        IServerCommunicationsProvider IBaseTopLevelPresenter.ServerCommunicationsProvider
        {
            get { return communicationsProvider; }
        }

        ITopLevelView ITopLevelPresenter.View => topLevelView;

        public ILoginService LoginService => aggregatorWindow.LoginService;

        IGuidedAssistanceProvider ITopLevelPresenter.GuidedAssistanceProvider => guidedAssistance;

        void ITopLevelPresenter.ResetBusyCursor()
        {
            ((IServerPageViewModule)serverPageView).ResetBusyCursor();
        }

        /// <summary>
        /// Runs the action at once on the calling thread; this page adds no delay.
        /// </summary>
        public void DelayGlobalRefreshesIn(Action action)
        {
            action();
        }

        /// <summary>
        /// includeAllDescendants is not used. The order is the page view, the top pane, the
        /// conference banner when the flag is on, the list or details view, then modal and
        /// non-modal dialogs.
        /// </summary>
        IEnumerable<IView> ITopLevelPresenter.GetAllOwnedViews(bool includeAllDescendants)
        {
            List<IView> ownedViews = new List<IView>();
            ownedViews.Add(serverPageView);
            ownedViews.Add(((IServerPageViewModule)serverPageView).TopPane.View);
            if (FeaturesProvider.Values.OneConferenceBanner)
            {
                ownedViews.Add(((IServerPageViewModule)serverPageView).ConferenceAnnouncement.View);
            }

            if (ServerListPresenter != null)
            {
                ownedViews.Add(ServerListPresenter.View);
            }

            ownedViews.AddRange(topLevelView.GetModalDialogsOpened());
            ownedViews.AddRange(topLevelView.GetNonModalDialogsOpened());

            return ownedViews;
        }

        /// <summary>
        /// Runs the action at once; this page doesn't block keyboard input around it.
        /// </summary>
        public void DisableKeyboardInteractionsIn(Action action)
        {
            action();
        }
        #endregion
    }
}
