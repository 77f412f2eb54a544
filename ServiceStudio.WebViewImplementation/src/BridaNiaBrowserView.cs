/*
 * Hosts a WebView tab whose page talks to the IDE through a registered native object. Construction
 * creates a contextual dispatcher and frame id. The first attach to the visual tree builds the
 * loading view and the WebView. The wrapper decorator's child then switches from the loading view
 * to the content on the first navigation, or to the not-found view when a load fails. Page calls
 * reach ForgeJsAPI, which raises the private delegate fields behind the IBridaNiaBrowserView
 * events, some directly and some posted through the dispatcher. RefreshBrowser and NavigateTo
 * rebuild or reuse the WebView on the UI thread.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using ContextualDispatcher;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Common;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.ContextualDispatcher;
using ServiceStudio.WebViewImplementation.Framework;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using WebViewControl;
using DragEventHandler = ServiceStudio.View.DragStartRequestedEventHandler;
using PresenterContext = ServiceStudio.Presenter.PresenterContext;

namespace ServiceStudio.WebViewImplementation;

/// <summary>
/// Browser tab that hosts the marketplace site in a WebView, swapping the wrapper's child between
/// loading, content and not-found views, and exposing a native object to the page whose calls are
/// forwarded to the events of IBridaNiaBrowserView.
/// </summary>
internal class BridaNiaBrowserView : AbstractExtendedTopLevelView, IBridaNiaBrowserView 
{
    private readonly bool isDebugMode;
    /// <summary>
    /// The native object is registered under _ForgeAPI, and the bootstrap script is called with
    /// both this name and ForgeAPI.
    /// </summary>
    private const string ForgeApiProxyObjectName = "ForgeAPI";
    private const string ForgeApiNativeObjectName = "_ForgeAPI";
    private Decorator viewWrapper;
    private BridaNiaBrowserLoadingView loadingView;
    private BridaNiaBrowserNotFoundView notFoundView;
    /// <summary>
    /// Together with isFirstLoading this decides which child the wrapper shows: only the first
    /// navigation with no prior load failure swaps the content in, and RefreshBrowser resets both
    /// flags.
    /// </summary>
    private bool isError = false;
    private bool isFirstLoading = true;
    /// <summary>
    /// Cache for the embedded bootstrap script, filled on the first read of BootstrapScript.
    /// </summary>
    private string bootstrapScript;
    /// <summary>
    /// Start address; its host also limits which navigations OnBeforeNavigate lets through.
    /// </summary>
    private readonly Uri address;
    /// <summary>
    /// Null until InitializePageContent runs, and set back to null by RefreshBrowser just before a
    /// new one is built.
    /// </summary>
    protected WebView ContentView;

    /// <summary>
    /// Loads no XAML and creates no dispatcher, so the dispatcher fields keep their default values.
    /// </summary>
    public BridaNiaBrowserView()
    {
    }

    public BridaNiaBrowserView(TabHeaderInfo tabHeaderInfo, Uri forgeAddress, bool debugMode = false)
    {
        // The XAML must be loaded first, because InitializeBrowser later looks up the
        // browserWrapper decorator in it.
        AvaloniaXamlLoader.Load(this);
        // The dispatcher and the frame id captured here are handed to the loading and not-found
        // views, and ForgeJsAPI uses them to post handler calls.
        contextualDispatcher = Factory.CreateDispatcher("bridaniabrowser", DispatcherProps.Instance);
        contextualDispatcherFrameId = contextualDispatcher.CurrentFrameId;
        address = forgeAddress;
        // The tooltip text comes from whatever handler is subscribed to ToolTipRequested when the
        // tab asks for it.
        tabHeaderInfo.SetToolTipRequestedHandler(() => toolTipRequested?.Invoke());
        isDebugMode = debugMode;

        // OnAttachedToVisualTree removes itself after its first run, while CleanNativeMenu stays
        // subscribed and clears the native menu on every attach.
        AttachedToVisualTree += OnAttachedToVisualTree;
        AttachedToVisualTree += CleanNativeMenu;
    }

    public void ReloadBridaNiaBrowser()
    {
        RefreshBrowser();
    }

    public bool HasAnyModalDialogOpen()
    {
        return DialogWindow.HasAnyModalDialogOpened(this);
    }

    #region Properties

    public override Icon Icon { set { } }

    public override string Caption {
        get => string.Empty;
        set { }
    }

    public override bool IsDisposed => false;

    /// <summary>
    /// Appends an argument list to the bootstrap text, producing the script followed by
    /// ("_ForgeAPI", "ForgeAPI"); so the script is called with both names.
    /// </summary>
    protected string RegisterForgeApiProxyScript =>
        $"{BootstrapScript}(\"{ForgeApiNativeObjectName}\", \"{ForgeApiProxyObjectName}\");";

    #endregion

    #region Event Handlers

    private void CleanNativeMenu(object sender, VisualTreeAttachmentEventArgs e)
    {
        // Looks up the native menu attached to the current visual root and clears its items.
        NativeMenu nativeMenu = NativeMenu.GetMenu((AvaloniaObject)GetVisualRoot());
        NativeMenuBuilder.Instance.ClearNativeMenuItems(nativeMenu, false);
    }

    private void OnAttachedToVisualTree(object sender, VisualTreeAttachmentEventArgs e)
    {
        // The key handler is attached to the root input element, so key presses anywhere under
        // that root reach OnKeyDown, not only presses inside this view.
        if (e.Root is IInputElement rootInputElement)
        {
            rootInputElement.KeyDown += OnKeyDown;
        }

        InitializeBrowser();
        AttachedToVisualTree -= OnAttachedToVisualTree;

        // On Windows the bottom margin goes to 1 and is set back to 0 at background priority, so
        // the layout changes twice right after attach.
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            Margin = new Avalonia.Thickness(0, 0, 0, 1);
            Dispatcher.UIThread.AsyncExecuteInUIThread(() => Margin = new Avalonia.Thickness(0), DispatcherPriority.Background);
        }
    }

    #endregion

    #region Private Methods

    protected void InitializeBrowser()
    {
        viewWrapper = this.FindControl<Decorator>("browserWrapper");

        // Both steps skip work that is already done, so a repeated InitializeBrowser builds a new
        // WebView only when ContentView is null.
        InitializeLoadingPage();
        InitializePageContent();
    }

    private void InitializeLoadingPage()
    {
        // Delay the instantiation of the loading view until the main view is being loaded
        if (loadingView == null)
        {
            loadingView = new BridaNiaBrowserLoadingView();
            loadingView.SetContextualDispatcher(contextualDispatcher, contextualDispatcherFrameId);
        }
    }

    private void InitializePageNotFound()
    {
        // Set before the swap so that a later OnNavigated will not replace the not-found view with
        // the content.
        isError = true;
        // Delay the instantiation of the page not found until needed to load the error page
        if (notFoundView == null)
        {
            notFoundView = new BridaNiaBrowserNotFoundView();
            notFoundView.SetContextualDispatcher(contextualDispatcher, contextualDispatcherFrameId);
            // The handler is subscribed only once, because the view is created only once and then
            // reused.
            notFoundView.RefreshButtonClicked += OnRefreshButtonClicked;
        }
        viewWrapper.Child = notFoundView;
    }

    private void SetWebViewProxyAuthentication()
    {
        bool useProxyAuthentication = Settings.Instance.UseProxyAuthentication;
        string proxyUserName        = Settings.Instance.ProxyUserName;
        global::BridaNia.Communication.Identity.Login.Password proxyPassword = Settings.Instance.ProxyPassword;

        // Nothing is set when proxy authentication is off or no user name is stored, even if a
        // password is stored.
        if (!useProxyAuthentication || StringUtils.IsEmpty(proxyUserName)) return;

        var proxyAuthentication = new ProxyAuthentication { UserName = proxyUserName, Password = proxyPassword.ToString() };
        ContentView.ProxyAuthentication = proxyAuthentication;

    }

    private void InitializePageContent()
    {
        if (ContentView is null)
        {
            ContentView = new WebView();
            var forgeAPI = new ForgeJsAPI(this);
            // The object is registered before the address is assigned, so it already exists when
            // the first page loads.
            ContentView.RegisterJavascriptObject(ForgeApiNativeObjectName, forgeAPI);
            // The proxy is installed only for the frame reported with an empty name; named frames
            // are left without it.
            ContentView.JavascriptContextCreated += (frameName) =>
            {
                if (StringUtils.IsEmpty(frameName))
                {
                    RegisterForgeApiProxy();
                }
            };

            if (isDebugMode) ContentView.AllowDeveloperTools = true;

            SetWebViewProxyAuthentication();

            // Assigning Address starts the first navigation, which passes through OnBeforeNavigate
            // and then OnNavigated.
            ContentView.Address = address.AbsoluteUri;
            ContentView.BeforeNavigate += OnBeforeNavigate;
            ContentView.Navigated += OnNavigated;
            ContentView.LoadFailed += OnLoadFailed;
            // The WebView goes into the wrapper at once; OnBeforeNavigate swaps the loading view
            // in while the first load runs.
            viewWrapper.Child = ContentView;
        }
    }

    /// <summary>
    /// May run off the UI thread. isError is set at once so that OnNavigated stops swapping the
    /// content in, and the view swap is posted to the UI thread.
    /// </summary>
    private void OnLoadFailed(string url, int errorCode, string frameName)
    {
        isError = true;
        Dispatcher.UIThread.AsyncExecuteInUIThread(() => { InitializePageNotFound(); });
    }

    private void OnKeyDown(object sender, KeyEventArgs e)
    {
        // This shortcut works only in support or debug runtime mode, separately from isDebugMode,
        // which only sets AllowDeveloperTools when the WebView is created.
        if (Runtime.Instance.SupportMode || Runtime.Instance.DebugMode)
        {
            if (IsShortcutKeyToOpenDeveloperTools(e))
            {
                ContentView.ShowDeveloperTools();
            }
        }
    }

    private static bool IsShortcutKeyToOpenDeveloperTools(KeyEventArgs e)
    {
        // Maps the key and its modifiers to a ShortcutKey and compares it with the current
        // mapping, so a remapped shortcut is honoured.
        return e.Key.GetShortcutKey(e.KeyModifiers) == ShortcutKeysMappings.Current.OpenDeveloperToolsShortcutKey;
    }

    #endregion

    #region Javascript bootstrapping

    private string BootstrapScript
    {
        get
        {
            // Lazily load the bootstrap script at first use
            if (bootstrapScript != null)
            {
                return bootstrapScript;
            }

            // The resource name is the class namespace plus folder and file, e.g.
            // ServiceStudio.WebViewImplementation.BridaNiaBrowser.BridaNiaBrowserBootstrap.ts.
            using var stream = new System.IO.StreamReader(EmbeddedResourcesProvider.GetResourceStream($"{typeof(BridaNiaBrowserView).Namespace}.BridaNiaBrowser.BridaNiaBrowserBootstrap.ts"));
            // Trailing whitespace is trimmed before RegisterForgeApiProxyScript appends the
            // argument list.
            bootstrapScript = stream.ReadToEnd().TrimEnd();

            return bootstrapScript;
        }
    }

    private void RegisterForgeApiProxy()
    {
        ContentView.ExecuteScript(RegisterForgeApiProxyScript);
    }

    #endregion

    protected string CurrentUriInView => ContentView.Address;

    #region Navigation methods

    private void OnBeforeNavigate(Request request)
    {
        // request.Url must parse as an absolute URI, otherwise the Uri constructor throws here.
        Uri uriFromRequest = new Uri(request.Url);

        // Hosts are compared without regard to case, so a request to another host is cancelled
        // while the same host in different case passes.
        if (!StringUtils.EqualsIgnoreCase(uriFromRequest.Host, address.Host))
        {
            request.Cancel();
        }

        // During the first load the loading view replaces the WebView; this runs for every request
        // before the first navigation completes, whether or not that request was cancelled.
        if (isFirstLoading)
        {
            Dispatcher.UIThread.AsyncExecuteInUIThread(() => { viewWrapper.Child = loadingView; });
        }
    }

    private void OnNavigated(string url, string filename)
    {
        // Only the first completed navigation with no load failure puts the WebView back; later
        // navigations leave the wrapper's child alone.
        if (!isFirstLoading || isError)
        {
            return;
        }

        Dispatcher.UIThread.AsyncExecuteInUIThread(() => { viewWrapper.Child = ContentView; });
        // Cleared at once on the calling thread, while the view swap runs later on the UI thread.
        isFirstLoading = false;
    }

    private void RefreshBrowser()
    {
        // The resets and the rebuild run together on the UI thread. The flags return to the
        // first-load state, and nulling ContentView makes InitializePageContent build a new
        // WebView that loads the start address again.
        Dispatcher.UIThread.AsyncExecuteInUIThread(() =>
        {
            isFirstLoading = true;
            isError = false;
            ContentView = null;

            InitializeBrowser();
        });
    }

    private void OnRefreshButtonClicked()
    {
        RefreshBrowser();
    }

    #endregion Navigation methods

    /// <summary>
    /// Registered as _ForgeAPI, so its public methods are what the page can call. The
    /// string-returning methods run the handler on the calling thread and return an empty string
    /// when no handler is subscribed. The Task-returning methods post the handler to the view's
    /// dispatcher frame and complete with its result.
    /// </summary>
    private class ForgeJsAPI
    {
        private readonly BridaNiaBrowserView bridaNiaPage;

        public ForgeJsAPI(BridaNiaBrowserView bridaNiaPage)
        {
            this.bridaNiaPage = bridaNiaPage;
        }

        public string GetEnvironmentInfo(string callbackName) // synchronous function
        {
            return bridaNiaPage.environmentInfoRequested?.Invoke() ?? "";
        }

        public string GetUserCredentials(string callbackName) // synchronous function
        {
            return bridaNiaPage.userCredentialsRequested?.Invoke() ?? "";
        }

        public string GetForgeUserCredentials(string callbackName) // synchronous function
        {
            return bridaNiaPage.forgeUserCredentialsRequested?.Invoke() ?? "";
        }

        /// <summary>
        /// Posted to the dispatcher frame without waiting, so nothing is returned to the page.
        /// </summary>
        public void InstallApplication(string applicationDataInstall)
        {
            bridaNiaPage.contextualDispatcher.Post(() => bridaNiaPage.installApplicationRequested?.Invoke(applicationDataInstall), bridaNiaPage.contextualDispatcherFrameId);
        }

        public void OpenModuleFromUrl(string url)
        {
            bridaNiaPage.contextualDispatcher.Post(() => bridaNiaPage.openModuleFromUrlRequested?.Invoke(url), bridaNiaPage.contextualDispatcherFrameId);
        }

        public void BackToApplicationList()
        {
            // Unlike InstallApplication and OpenModuleFromUrl, this raises the handler directly on
            // the calling thread instead of posting it.
            bridaNiaPage.navigateBackToApplicationListRequested?.Invoke();
        }

        public Task<string> GetApplicationStatus(string appKey, float version, string callbackName)
        {
            // Example: with no handler subscribed, the posted delegate yields an empty string, so
            // the task completes with an empty string.
            return bridaNiaPage.contextualDispatcher.Post(() => bridaNiaPage.applicationStatusRequested?.Invoke(appKey, version) ?? "", bridaNiaPage.contextualDispatcherFrameId);
        }

        public Task<string> GetDependencyStatus(string applicationData, string callbackName)
        {
            return bridaNiaPage.contextualDispatcher.Post(() => bridaNiaPage.dependencyStatusRequested?.Invoke(applicationData) ?? "", bridaNiaPage.contextualDispatcherFrameId);
        }

        public Task<string> DoSynchronization(string sync, string callbackName)
        {
            return bridaNiaPage.contextualDispatcher.Post(() => bridaNiaPage.synchronizationRequested?.Invoke(sync) ?? "", bridaNiaPage.contextualDispatcherFrameId);
        }
    }

    #region IView Members

    /// <summary>
    /// Only ToolTipRequested and CommandLineRequested keep their handlers; the empty accessors
    /// below drop every subscription, so those events never fire for this view.
    /// </summary>
    public override event Func<string> ToolTipRequested
    {
        add => toolTipRequested += value;
        remove => toolTipRequested -= value;
    }

    public override event Action<string[]> CommandLineRequested
    {
        add => commandLineRequested += value;
        remove => commandLineRequested -= value;
    }

    public override event Action Activated
    {
        add { }
        remove { }
    }

    public override event Func<BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey, bool> KeyPressed
    {
        add { }
        remove { }
    }

    public override event Func<BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey, bool> ShouldBeHandledByNativeMenu
    {
        add { }
        remove { }
    }

    public override event Func<IEnumerable<InteractionItem>> ContextMenuOpening
    {
        add { }
        remove { }
    }

    public override event Action ContextMenuOpened
    {
        add { }
        remove { }
    }

    public override event Action ContextMenuClosed
    {
        add { }
        remove { }
    }

    public override event Action TextSelectionStarted
    {
        add { }
        remove { }
    }

    public override event Action TextSelectionEnded
    {
        add { }
        remove { }
    }

    public override event DragEventHandler DragStartRequested
    {
        add { }
        remove { }
    }

    public override event DragDropRequestedEventHandler DragDropRequested
    {
        add { }
        remove { }
    }

    public override event Func<PresenterContext> PresenterContextRequested
    {
        add { }
        remove { }
    }

    public override event Action ViewStateChanged
    {
        add { }
        remove { }
    }

    /// <summary>
    /// These interface events are implemented explicitly and stored in the private delegate fields
    /// that ForgeJsAPI invokes.
    /// </summary>
    event Func<string> IBridaNiaBrowserView.EnvironmentInfoRequested
    {
        add => environmentInfoRequested += value;
        remove => environmentInfoRequested -= value;
    }

    event Func<string> IBridaNiaBrowserView.UserCredentialsRequested
    {
        add => userCredentialsRequested += value;
        remove => userCredentialsRequested -= value;
    }

    event Func<string> IBridaNiaBrowserView.ForgeUserCredentialsRequested
    {
        add => forgeUserCredentialsRequested += value;
        remove => forgeUserCredentialsRequested -= value;
    }

    event Action<string> IBridaNiaBrowserView.InstallApplicationRequested
    {
        add => installApplicationRequested += value;
        remove => installApplicationRequested -= value;
    }

    event Action<string> IBridaNiaBrowserView.OpenModuleFromUrlRequested
    {
        add => openModuleFromUrlRequested += value;
        remove => openModuleFromUrlRequested -= value;
    }

    event Action IBridaNiaBrowserView.NavigateBackToApplicationListRequested
    {
        add => navigateBackToApplicationListRequested += value;
        remove => navigateBackToApplicationListRequested -= value;
    }

    event Func<string, float, string> IBridaNiaBrowserView.ApplicationStatusRequested
    {
        add => applicationStatusRequested += value;
        remove => applicationStatusRequested -= value;
    }

    event Func<string, string> IBridaNiaBrowserView.DependencyStatusRequested
    {
        add => dependencyStatusRequested += value;
        remove => dependencyStatusRequested -= value;
    }

    event Func<string, string> IBridaNiaBrowserView.SynchronizationRequested
    {
        add => synchronizationRequested += value;
        remove => synchronizationRequested -= value;
    }

    void IBridaNiaBrowserView.NavigateTo(Uri uri)
    {
        // Runs on the UI thread. If the view has not been attached yet, InitializeBrowser builds
        // the WebView first so that the new address can be assigned over the start address.
        Dispatcher.UIThread.AsyncExecuteInUIThread(() => {
            if (ContentView is null) // Initialize browser in case it's not done already
            {
                InitializeBrowser();
            }
            ContentView.Address = uri.AbsoluteUri;
        });
    }

    private Func<string> toolTipRequested;
    private Action<string[]> commandLineRequested;
    private Func<string> environmentInfoRequested;
    private Func<string> userCredentialsRequested;
    private Func<string> forgeUserCredentialsRequested;
    private Action<string> installApplicationRequested;
    private Action<string> openModuleFromUrlRequested;
    private Action navigateBackToApplicationListRequested;
    private Func<string, float, string> applicationStatusRequested;
    private Func<string, string> dependencyStatusRequested;
    private Func<string, string> synchronizationRequested;
    /// <summary>
    /// Captured once in the constructor; every post from ForgeJsAPI targets this frame.
    /// </summary>
    private readonly Guid contextualDispatcherFrameId;
    private readonly IContextualDispatcher contextualDispatcher;

    public override void Activate()
    {
    }

    /// <summary>
    /// Only the WebView is disposed; IsDisposed still returns false afterwards.
    /// </summary>
    public override void Dispose()
    {
        ContentView?.Dispose();
    }

    public override IContextualDispatcher ContextualDispatcher => contextualDispatcher;

    public override void RaiseCommandLineRequested(string[] args)
    {
            // Uses the dispatcher's current frame id at call time, not the one captured in the
            // constructor.
            contextualDispatcher.Post(() => commandLineRequested?.Invoke(args), contextualDispatcher.CurrentFrameId);
    }

    public override void ExecuteInContext(Action action, bool executeSynchronously, bool executeWhenTopLevelIsIdle)
    {
            contextualDispatcher.ExecuteInContext(action, executeSynchronously, executeWhenTopLevelIsIdle);
    }

    public override Task ExecuteInContext(Action action, bool executeWhenTopLevelIsIdle)
    {
            return contextualDispatcher.ExecuteInContext(action, executeWhenTopLevelIsIdle);
    }

    public override bool IsGrayedOut { get; set; }

    /// <summary>
    /// The Forge page is a plain web page: it has no presenter context (PresenterContextRequested keeps no handler
    /// either) and none of the IDE's named UI elements, so these lookups find nothing.
    /// </summary>
    public override PresenterContext GetPresenterContext() => null;

    /// <summary>
    /// Like GetPresenterContext, these UI element lookups return null, and FocusUIElement does
    /// nothing.
    /// </summary>
    public override PointerTarget TryGetUIElementPointerTarget(string element, BridaNia.GuidedTour.Framework.PointerTargetType targetType) => null;

    public override string TryGetUIElementValue(string element) => null;

    public override void FocusUIElement(string element)
    {
    }

    #endregion
}
