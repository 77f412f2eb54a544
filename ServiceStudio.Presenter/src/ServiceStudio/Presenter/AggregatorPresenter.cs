using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using C5;
using BridaNia.Communication.Identity;
using BridaNia.GuidedTour.Framework;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common.Observability;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Presenter.CompoundDataTypes;
using ServiceStudio.Presenter.CrudWrappers;
using ServiceStudio.Presenter.FindAndReplace;
using ServiceStudio.Presenter.GuidanceSmartAssistant;
using ServiceStudio.Presenter.SerializedRunner;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using static ServiceStudio.Model.Flows;
#if !SingleESpaceApplication
#endif

namespace ServiceStudio.Presenter
{
    public partial class AggregatorPresenter : AbstractPresenter, IAggregatorDropTarget, IAggregatorPresenter, IAggregatorPresenterWithPublishSupport, ICustomTelemetryProvider, IContext, IEditorPresenterHost, ITelemetryInteractionProvider
    {
        private const double DefaultMaxSize = 1024.0 * 1024.0 * 1024.0;

        private static int nextInstanceId;
        private int nextMessagesPaneId;

        /// <summary>
        ///     The ESpace currently being edited.
        /// </summary>
        private ESpace ActiveESpace;

        private IAggregatorWindow aggregatorWindow;

        #region Private Fields
        private string cachedUserName;

        private bool hasClosed;
        private bool closing;
        private bool fileDialogOpen;
        private bool? serverSilentModeOverride = null;
        private bool isLoaded;
        private bool conflictCheckSkipped;

        private IApplicationInformationService appInfoService = null;

        // Various subcontainers.
        private IRightPanePresenter rightPaneHost;

        private ILeftPanePresenter leftPanePresenter;
        private ITreeNavigator commandBarHost;
        private IPropertiesPresenter propertiesPresenter;
        private IBottomPanePresenter bottomPanePresenter;
        private IMultipleEditorsPresenter multipleEditorsPresenter;
        private IToolsPresenter toolsPresenter;
        private ITopPanePresenter topPanePresenter;
        private HighlightingCacheManager extensionHost;
        private IStatusBarPresenter statusBarPresenter;

        // Non-Modal Presenters
        private readonly IDictionary<int, IServerMessagesPanePresenter> serverMessagePanes;
        
        private readonly ChangeNotifier changeNotifier;
        private readonly StandaloneEditorManager childPresenterManager;
        private readonly ESpaceCoordinator eSpaceLoader;
        private readonly ESpaceCloner eSpaceCloner;

        public string GeneratedErrorImportFilePath() => StringUtils.IsEmpty(eSpaceCloner?.SavedPath) ? null : System.IO.Path.GetFileName(eSpaceCloner.SavedPath);
        private readonly EnumerationScope undoRedoHandler;
        private readonly ESpaceStateManager eSpaceStateManager;
        private readonly CaptionUpdater refreshController;
        private readonly MainMenuManager mainMenuManager;
        private readonly ServiceStudio.ServerCommunications.ServerCommunicationsProvider serverCommunications;

        private readonly PresenterStateManager eSpaceInstanceContext;
        private readonly TestTenantsManager tenantsManager;
        private readonly ContextState contextState;
        private readonly ISearchService searchService;
        private readonly IAnimationsService animationsService;

        private ICompoundDataTypeTreeService compoundDataTypeTreeService;

        private readonly IDisposable editorSubscription;
        private readonly IDisposable secondDisposable;
        private readonly IDisposable commandSubscription;
        private readonly IDisposable fourthDisposable;

        private readonly ICrudWrappersService crudWrappersHost;

        private readonly ILogger logger2;

        private IGuidedAssistanceProvider guidedAssistanceHost = null;

        private readonly TelemetryParameters telemetryParameters;

        private EventHandler<OpenEditorRequestedEventArgs> openEditorRequestedHandlers;
        private Action objectInEditionResetHandlers;
        private Action<EnvironmentChangeType> environmentChangedHandler;

        private readonly System.Collections.Generic.IList<string> pendingMessages;
        private AbstractEditorPresenter activeEditor;
        private bool isActiveESpaceOpened;
        private bool isDirty;
        private bool isDisposing;
        private bool isSelectionLocked;
        private ISerializedRunner serializedRunner;
        private Action<ESpace> eSpaceLoadedHandlers;

        private const string SaveModuleCaption = "Save Module";
        private const string EditionWaitMessage = "The {0} is being {1}.\nThis operation might take longer than usual, please wait...";

        #endregion Private Fields

        #region Delegates
        private event EventHandler<OpenEditorRequestedEventArgs> OpenEditorRequested2
        {
            add { openEditorRequestedHandlers += value; }
            remove { openEditorRequestedHandlers -= value; }
        }

        private event Action ObjectInEditionReset
        {
            add { objectInEditionResetHandlers += value; }
            remove { objectInEditionResetHandlers -= value; }
        }

        private event Action<EnvironmentChangeType> EnvironmentChanged2
        {
            add { environmentChangedHandler += value; }
            remove { environmentChangedHandler -= value; }
        }
        #endregion Delegates

        internal AbstractEditorPresenter ActiveEditor
        {
            get => activeEditor;
            private set => activeEditor = value;
        }

        internal WorkspacePanesInfo GetWorkspacePanesInfo()
        {
            var info = default(WorkspacePanesInfo);
            info.widths = new WorkspacePanesWidth
            {
                rightPaneWidth = Settings.Instance.RightAreaWidth,
                multipleEditorPaneWidth = Settings.Instance.WorkspaceMultipleEditorPaneWidth
            };
            info.heights = new WorkspacePanesHeight
            {
                bottomPaneHeight = Settings.Instance.BottomPaneHeightWhenOpen,
                multipleEditorPaneHeight = Settings.Instance.WorkspaceMultipleEditorPaneHeight
            };
            return info;
        }

        internal void ApplyWorkspacePanesInfo(WorkspacePanesInfo info)
        {
            if (info.isBottomPaneVisible)
            {
                Settings.Instance.BottomPaneHeightWhenOpen = info.heights.bottomPaneHeight;
                Settings.Instance.WorkspaceMultipleEditorPaneHeight = info.heights.multipleEditorPaneHeight;
            }

            Settings.Instance.RightAreaWidth = info.widths.rightPaneWidth;
            Settings.Instance.WorkspaceMultipleEditorPaneWidth = info.widths.multipleEditorPaneWidth;
        }

        /// <summary>
        /// One module tab of a window: it talks to the server through the window's connection, and
        /// its panes, editors and module helpers are built here before the view is wired to them.
        /// The subscriptions and registrations made here are the ones Dispose releases.
        /// </summary>
        public AggregatorPresenter(AggregatorWindowPresenter mainWindow, IAggregatorView view, ServerCommunicationsProvider serverCommunicationsProvider, bool isNullEditor = false)
            : base("AggregatorPresenter" + System.Threading.Interlocked.Increment(ref nextInstanceId), (AbstractPresenter)null, MergeContext.None, view) // chosen: the tree holds no value for this (id prefix)
        {
            aggregatorWindow = mainWindow;
            serverCommunications = serverCommunicationsProvider;
            telemetryParameters = new TelemetryParameters();
            pendingMessages = new System.Collections.Generic.List<string>();
            serverMessagePanes = new System.Collections.Generic.Dictionary<int, IServerMessagesPanePresenter>();

            logger2 = new Logger(Id, Runtime.Instance, null, this);
            // Telemetry and notifications of the tab go through its workspace, its main web view.
            editorSubscription = ViewExtensions2.SubscribeTelemetry(view.WorkspaceView, GetCustomTelemetry);
            secondDisposable = NotificationExtensions2.SubscribeNotifications(view.WorkspaceView, Id, ServiceStudio.Presenter.Notifications.NotificationsManager.Instance);
            commandSubscription = BridaNia.Model.DependenciesProviders.Providers.Instance.Register<BridaNia.Model.DependenciesProviders.ILoggersProvider>(ProvidersFactory.Default.CreateLoggersProvider(this), Id);
            fourthDisposable = BridaNia.Model.DependenciesProviders.Providers.Instance.Register<BridaNia.Model.DependenciesProviders.ITracerProvider>(ProvidersFactory.Default.CreateTracerProvider(this, logger2), Id);

            // The module helpers only keep this presenter; they read its panes when they run.
            changeNotifier = new EnvironmentChangeTracker();
            childPresenterManager = new StandaloneEditorManager(this);
            eSpaceLoader = new ESpaceCoordinator(this);
            eSpaceCloner = new ESpaceCloner(this);
            undoRedoHandler = new EnumerationScope(this);
            eSpaceStateManager = new ESpaceStateManager(this);
            refreshController = new CaptionUpdater(this);
            mainMenuManager = new MainMenuManager(this);
            contextState = new ContextState(this);
            tenantsManager = new TestTenantsManager(this);
            searchService = new OmniSearchService(this);
            animationsService = new AnimationsService();
            crudWrappersHost = new CrudWrappersService(this);
            extensionHost = new HighlightingCacheManager(serverCommunicationsProvider);
            eSpaceInstanceContext = new PresenterStateManager(this, eSpaceLoader, childPresenterManager, GetSelectedESpaceTree, SetEditedPresenter, RestoreState);

            // The top pane's search needs searchService, so the panes come after the helpers.
            InitializePanes();
            guidedAssistanceHost = ServicesFactory.Instance.CreateGuidedAssistanceProvider(this, mainWindow.GuidanceService);

            view.Closing += ProcessPendingChanges;
            view.BottomPaneVisibilityRequested += IsBottomPaneOpen;
            view.LeftPaneVisibilityRequested += GetLeftPaneState;
            view.PresenterDropTargetRequested += GetDropTarget;
            view.ToolTipRequested += GetWindowTitle;
            view.CommandLineRequested += ProcessCommandLine;
            Settings.Instance.PropertyChanged += OnViewPropertyChanged;
            serverCommunications.LoginChanged += OnServerCommunicationsChanged;
            ESpaceInstances.ESpaceUnload += OnESpaceUnloaded;
        }

        #region Public Methods

        public void SetParent(AggregatorWindowPresenter presenter)
        {
            // The window is a presenter of the tree only when it implements IPresenter.
            ParentPresenter = (presenter as IPresenter)?.AsPresenter();
            aggregatorWindow = presenter;
        }
        #endregion Public Methods

        private void InitializePanes()
        {
            CreateTopPane();
            CreateLeftPane();
            CreateRightPane();
            CreateBottomPane();
            CreateMultipleEditors();
            CreateStatusBar();
        }

        private void OnViewPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.IsOneOf(new[]
                {
                    StringResources.LookupString(22788),
                    StringResources.LookupString(22819),
                    StringResources.LookupString(22849),
                    StringResources.LookupString(22866)
                }))
            {
                View.RefreshPanesInfo();
            }
        }

        private void CreateTopPane()
        {
            topPanePresenter = PresenterFactory.Current.CreateTopPanePresenter(this, View.TopPaneView, searchService);
            topPanePresenter.GetMenuItems += GetTopPaneMenuItems;
        }

        private IEnumerable<InteractionItem> GetTopPaneMenuItems(InteractionType interactionType)
        {
            var items = CommandExtensions.ApplicableInteractions(this, this, interactionType, true);
            if (interactionType == InteractionType.AllMainMenus)
            {
                if (ActiveEditor != null)
                {
                    items = items.Concat(CommandExtensions.ApplicableInteractions(ActiveEditor, ActiveCommandTarget, interactionType, false));
                }

                items = items.Concat(undoRedoHandler.GetOrderedItems(CommandsOrder.Undo, CommandsOrder.Redo, interactionType));
            }

            return items.InOrder();
        }

        private void CreateBottomPane()
        {
            bottomPanePresenter = PresenterFactory.Current.CreateBottomPanePresenter(StringResources.LookupString(22897), this, View.BottomPaneView);
            bottomPanePresenter.BottomPaneVisibilityChanged += UpdateBottomPane;
        }

        private void CreateMultipleEditors()
        {
            multipleEditorsPresenter = PresenterFactory.Current.CreateMultipleEditorsPresenter(StringResources.LookupString(22917), this, View.MultipleEditorsView);
            multipleEditorsPresenter.SelectedEditorActivated += OnEditorActivated;
            multipleEditorsPresenter.SelectedEditorCommandTargetChanged += ResetViewVisibility;
            multipleEditorsPresenter.SelectedEditorSelectionChangedByUser += OnSelectionChangedByUser;
            multipleEditorsPresenter.SelectedEditorChanged += OnSelectedEditorChanged;
        }

        private void CreateLeftPane()
        {
            leftPanePresenter = PresenterFactory.Current.CreateLeftPanePresenter(StringResources.LookupString(22956), this, View.LeftPaneView);
            toolsPresenter = PresenterFactory.Current.CreateToolsPresenter(StringResources.LookupString(22962), this, ((ILeftPaneViewModule)View.LeftPaneView).Tools.View);
            leftPanePresenter.LeftPaneStateChanged += UpdateLeftPane;
        }

        private void CreateRightPane()
        {
            var rightPaneView = View.RightPaneView;
            rightPaneHost = PresenterFactory.Current.CreateRightPanePresenter(StringResources.LookupString(22979), this, rightPaneView);
            commandBarHost = new AggregatorTreeController(this, ((IRightPaneViewModule)rightPaneView).TreeAggregator.View);
            UiEditorPresenter.DisposeTreeFor(commandBarHost);
            commandBarHost.EditorActivated += OnTreeEditorSelected;
            CreatePropertiesPresenter(rightPaneView);
        }

        private void CreateStatusBar()
        {
            statusBarPresenter?.Dispose();
            statusBarPresenter = PresenterFactory.Current.CreateStatusBarPresenter(this, View.StatusBarView, RuntimeImplementation.ProductVersion, true);
        }

        private void OnServerCommunicationsChanged(ServerCommunicationsProvider provider)
        {
            RequestLoginRefresh();
        }

        #region Protected Methods
        /// <summary>
        /// Gets the view associated with this presenter.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object", Justification = "Convention followed in all other presenters")]
        public new IAggregatorView View => (IAggregatorView)base.View;

        public override bool CanDisplayKind(AbstractObjectKind kind)
        {
            return kind == ESpace.Kind.Instance;
        }

        protected override AbstractPresenter RecreateChildPresenter(String childPresenterId)
        {
            if (Guid.TryParse(childPresenterId, out _))
            {
                return null;
            }
            else
            {
                return EditorRegistry.CreateEditorPresenter(childPresenterId, this, MergeContext);
            }
        }
        #endregion

        #region Private Properties
        private bool IsTestRunning
        {
            get
            {
                if (serverSilentModeOverride.HasValue == false)
                {
                    return Runtime.Instance.Playbacker.IsRunning || Runtime.Instance.RunningUnitTests;
                }

                return serverSilentModeOverride.Value;
            }

            set => serverSilentModeOverride = value;
        }

        private IEnumerable<IESpaceTreePresenter> TreePresenters => commandBarHost?.SpaceTreePresenters;

        private IEnumerable<ESpace> RootSpaces
        {
            get
            {
                var presenters = TreePresenters;
                if (presenters == null)
                {
                    logger.Log(LogLevel.Error, "AllESpaceInstances: TreePresenter is null.", null);
                    return Enumerable.Empty<ESpace>();
                }

                if (presenters.First() == null)
                {
                    logger.Log(LogLevel.Error, "AllESpaceInstances: First TreePresenter is null.", null);
                    return Enumerable.Empty<ESpace>();
                }

                var rootObjects = ((ITreeEditorPresenter<AbstractObject>)presenters.First()).RootObjects;
                if (rootObjects == null)
                {
                    logger.Log(LogLevel.Error, "AllESpaceInstances: RootObjects is null", null);
                    return Enumerable.Empty<ESpace>();
                }

                return rootObjects.Cast<ESpace>();
            }
        }

        private ICommandTarget ActiveCommandTarget
        {
            get
            {
                ICommandTarget eti = ActiveEditor?.CommandTarget;
                return eti ?? NoSelectionCommandTarget.Default;
            }
        }
        
        private IAggregatorWindow GetAggregatorWindow()
        {
            return RuntimeImplementation.Instance.GetAggregatorWindow(this);
        }

        private IESpaceTreePresenter SelectedTreePresenter => commandBarHost.SpaceTreePresenter;
        #endregion Private Properties

        #region Private Methods

        private IEnumerable<InteractionItem> GetShortcutInteractions()
        {
            return CommandExtensions.ApplicableInteractions(this, this, InteractionType.AggregatorWindow, false);
        }
        #endregion Private Methods

        #region Global Search strings properties

        private string CurrentUserName => cachedUserName ?? (serverCommunications.IsLoggedIn
            ? serverCommunications.LoginInfo.UserName
            : null);

        #endregion Global Search strings properties

        public override ICommandTarget CommandTarget => this;

        public override InteractionType ShortcutKeysInteractionType =>
            InteractionType.Global
            | InteractionType.AggregatorWindow
            | InteractionType.TopLevelWindow
            | mainMenuManager.InteractionKind;

        private void OnEditorActivated(bool activated)
        {
            childPresenterManager.RefreshEditorLater(null);
        }

        private void OnSelectionChangedByUser()
        {
            childPresenterManager.RefreshEditorLater(null);
        }

        private void OnSelectedEditorChanged()
        {
            var selectedEditor = multipleEditorsPresenter.SelectedEditor;
            if (selectedEditor == null)
            {
                leftPanePresenter.LeftPaneVisibility = LeftPaneState.Hidden;
                toolsPresenter.Object = null;

                var canvasEditor = ActiveEditor as AbstractCanvasEditorPresenter;
                bool isEditorDisposed = canvasEditor != null && canvasEditor.IsDisposed;
                if (GetAggregatorWindow().SelectedTopLevelPresenter == this && (ActiveEditor == null || isEditorDisposed))
                {
                    SelectedTreePresenter.Activate();
                }
                else if (isEditorDisposed)
                {
                    SetEditedPresenter(SelectedTreePresenter);
                }
            }

            refreshController.RefreshView2(null);
            mainMenuManager.UpdateToolbar();
            childPresenterManager.RefreshModifiedNodes();

            if (selectedEditor != null)
            {
                var objectInEdition = selectedEditor.ObjectInEdition;
                if (selectedEditor.PropertyInEdition == null)
                {
                    if (objectInEdition is ServiceStudio.Model.Interfaces.INodeWithFlow nodeWithFlow)
                    {
                        toolsPresenter.Object = nodeWithFlow.Flow;
                    }
                    else
                    {
                        toolsPresenter.Object = objectInEdition;
                    }
                }

                toolsPresenter.ReadOnlyMode = selectedEditor.IsObjectReadOnly;

                if (objectInEdition is EntityDiagram || objectInEdition is ServiceStudio.Model.Nodes.AbstractDataSet)
                {
                    leftPanePresenter.LeftPaneVisibility = LeftPaneState.Hidden;
                }
                else
                {
                    leftPanePresenter.LeftPaneVisibility = Settings.Instance.ToolbarExpanded ? LeftPaneState.Expanded : LeftPaneState.Collapsed;
                }
            }

            View.UpdateLeftPaneVisibility();
            OnEnvironmentChanged2(EnvironmentChangeType.OpenEditorsChanged);
        }

        private void OnTreeEditorSelected(ITreeEditorPresenter treeEditor)
        {
            var space = treeEditor.AsPresenter?.OwnerESpace;
            if (space != null)
            {
                SetCurrentSpace(space);
            }

            childPresenterManager.RefreshTreeLater(treeEditor);
        }

        private void SetCurrentSpace(ESpace space)
        {
            if (ActiveESpace == space)
            {
                return;
            }

            ActiveESpace = space;
            commandBarHost.Refresh();
            refreshController.RefreshView2(null);
            mainMenuManager.UpdateToolbar();
            mainMenuManager.UpdateServerToolbar();
            objectInEditionResetHandlers?.Invoke();
            HasMergeUndo = false;

            telemetryParameters[StringResources.LookupString(22685)] = space?.Key.ToString();
            telemetryParameters[StringResources.LookupString(22699)] = space?.Name;
            telemetryParameters[StringResources.LookupString(22688)] = space?.ESpaceType.ToString();
        }

        private void SetEditedPresenter(IPresenter presenter)
        {
            if (presenter != null && presenter.MergeContext.IsMerge())
            {
                return;
            }

            var editor = presenter as AbstractEditorPresenter;
            if (editor == null)
            {
                if (presenter == null)
                {
                    ActiveEditor = null;
                }

                return;
            }

            if (ActiveEditor == editor)
            {
                return;
            }

            if (ActiveEditor != null)
            {
                ActiveEditor.ObjectInEditionChanged -= OnObjectInEditionChanged;
                ActiveEditor.CommandTargetChanged -= OnCommandTargetChanged2;
            }

            ActiveEditor = editor;

            string editorPath = string.Empty;
            if (ActiveEditor != null)
            {
                editorPath = ActiveEditor.ObjectInEdition != null ? ActiveEditor.ObjectInEdition.FullPath(false, false) : string.Empty;
                if (StringUtils.IsEmpty(editorPath))
                {
                    editorPath = ActiveEditor.Id;
                }
                else
                {
                    editorPath = editorPath + StringResources.LookupString(22717) + ActiveEditor.Id + StringResources.LookupString(22706);
                }
            }

            BridaNia.Model.Presenter.FrameworkObjectExtensions.GetGeneralLogger(this).LogOperation(StringResources.LookupString(22704), editorPath, null);

            OnObjectInEditionChanged();
            OnCommandTargetChanged2();

            if (ActiveEditor == null)
            {
                return;
            }

            ActiveEditor.ObjectInEditionChanged += OnObjectInEditionChanged;
            ActiveEditor.CommandTargetChanged += OnCommandTargetChanged2;

            if (multipleEditorsPresenter != null && multipleEditorsPresenter.SelectedEditor == ActiveEditor)
            {
                childPresenterManager.RefreshEditorLater(null);
                return;
            }

            if (ActiveEditor is IESpaceTreePresenter treePresenter)
            {
                childPresenterManager.RefreshTreeLater(treePresenter);
            }
        }

        private void OnObjectInEditionChanged()
        {
            var space = ActiveEditor?.OwnerESpace;
            if (space != null)
            {
                SetCurrentSpace(space);
            }

            refreshController.RefreshView2(null);
        }

        private void OnCommandTargetChanged2()
        {
            if (multipleEditorsPresenter?.SelectedEditor != ActiveEditor)
            {
                mainMenuManager.UpdateToolbar();
            }
        }

        private void ClearApplicationInfo()
        {
            appInfoService = null;
        }

        private void RaiseOpenEditorRequested(AbstractObject obj, PropertyDescriptor property)
        {
            var args = new OpenEditorRequestedEventArgs(obj, property);
            RaiseOpenEditorRequested(args);
        }

        private void RaiseOpenEditorRequested(object obj)
        {
            var args = new OpenEditorRequestedEventArgs(obj);
            RaiseOpenEditorRequested(args);
        }

        private void RaiseOpenEditorRequested(OpenEditorRequestedEventArgs args)
        {
            openEditorRequestedHandlers?.Invoke(this, args);
        }

        private void NotifyEnvironmentChanged2(EnvironmentChangeType changeType)
        {
            DebugExtensions.MustNotBeEqualTo(changeType, EnvironmentChangeType.None);
            changeNotifier.OnEnvironmentChanged(changeType);
        }
    }
}
