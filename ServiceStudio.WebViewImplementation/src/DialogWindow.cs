/*
 * Hosts an inner web view in a dialog window that can be shown non-modal, standalone without an
 * owner, "fake modal" (a normal window shown while a contextual dispatcher frame runs) or truly
 * modal through ShowDialog. Every show path first applies dimensions, options and position, then
 * either shows at once or waits for the React view's layout. Two static tables, keyed by top-level
 * view, record the open modal and non-modal windows. As modals open and close, these tables decide
 * the owner and which sibling dialogs are greyed out, hidden or restored. Closing is first routed
 * to a closing handler posted on the contextual dispatcher, which may cancel it, and closed
 * callbacks are posted on the same frame.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using BridaNia.GuidedTour.Framework;
using ContextualDispatcher;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Common;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using BridaNia.Model.DependenciesProviders;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using ServiceStudio.PluginAPI.View;
using ServiceStudio.Presenter;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation;
using ServiceStudio.WebViewImplementation.Framework;
using ServiceStudio.WebViewImplementation.ContextualDispatcher;
using FrameProps = ContextualDispatcher.FrameProps;
using PointerTarget = ServiceStudio.View.PointerTarget;
using ImageFileType = ServiceStudio.View.ImageFileType;
 
namespace ServiceStudio.WebViewImplementation;

internal class DialogWindow : BaseWindow, IDialogWindowView, IStandaloneEditorView, IEditorView, IView, IDisposable, IScreenshotableView, IExportableToImageView
{
    
    /// <summary>
    /// Frame on which the Display callback and the closing and closed handlers are posted. The
    /// constructor sets it to the dispatcher's current frame, and DisplayModal replaces it with the
    /// frame it creates.
    /// </summary>
    private Guid contextualDispatcherFrameId;

    /// <summary>
    /// Keyed weakly, so an entry does not keep its top-level view alive. Each list is in opening
    /// order, so the last entry is the most recent modal, and GetOwnerWindows uses that entry as
    /// the owner.
    /// </summary>
    private static ConditionalWeakTable<ITopLevelView, List<Window>> ModalWindowsPerView = new();
    /// <summary>
    /// Non-modal dialogs per top-level view, added in SafeShow and removed on Closed. Opening a
    /// modal greys these out, and a true modal also hides them.
    /// </summary>
    private static ConditionalWeakTable<ITopLevelView, List<Window>> NonModalWindowsPerView = new();

    private Func<IEnumerable<TopMenu>> topMenusRequested;
    private Func<InteractionType, IEnumerable<InteractionItem>> menuItemsRequested;

    private readonly AbstractExtendedTopLevelView topLevelView;
    /// <summary>
    /// Set right before Show or ShowDialog. OnOpened asserts it, and SafeShow uses it so the modal
    /// and non-modal bookkeeping runs only on the first show.
    /// </summary>
    private protected bool showCalled;
    /// <summary>
    /// Set when SafeShow defers because the top-level view has no visual root. OnTopLevelViewShown
    /// then retries SafeShow.
    /// </summary>
    private protected bool isShowPending;
    private readonly IExtendedWebView innerView;
    private readonly IContextualDispatcher contextualDispatcher;
    private bool isDisposed;
    /// <summary>
    /// True while a close is in progress and after a close that was not cancelled. It is reset when
    /// the closing handler cancels.
    /// </summary>
    private bool isClosingOrClosed;
    private readonly IDialogConfiguration dialogConfiguration;
    private bool isHidden;
    /// <summary>
    /// True when the window was hidden by SafeHide(true), as a true modal does on opening.
    /// OnTopLevelViewShown leaves such windows hidden, so only HandleTrueModalWindowClose brings
    /// them back.
    /// </summary>
    private bool autoHidden;

    /// <summary>
    /// Owner remembered at hide time. SafeUnHide re-shows against it, and BelongsTo falls back to
    /// it when Owner is null.
    /// </summary>
    private protected Window ownerOnHide;
    private PixelPoint positionOnHide;
    /// <summary>
    /// Result that the fake-modal DisplayModal returns and that OnClosing passes to the closing
    /// handler. Only Close(bool) and CloseWithSuccess set it.
    /// </summary>
    private bool modalDialogResult;
    private Action closed;
    private Action<ClosingEventArgs> closing;
    private IDisposable interactionAreaSubscription;
    private IDisposable interactionAreaSubscriptionUserEvents;
    private IDisposable disposableShowEventHandler;
    private IDisposable disposableHideEventHandler;
    /// <summary>
    /// Set only by ShowModalWindow, meaning the window went through ShowDialog. The owner choice
    /// and the hide/unhide rules for sibling dialogs depend on it.
    /// </summary>
    private bool isTrueModal;
    public string Id { get; }
    public bool IsModal { get; private set; }
    /// <summary>
    /// Not supported here, and neither is GetPresenterContext; both throw.
    /// </summary>
    bool IDialogWindowView.IsViewLoaded => throw new NotSupportedException();

    int IDialogWindowView.Top
    {
        // Getters block until the UI thread returns the value. Setters are handed to
        // AsyncExecuteInUIThread without waiting, so the change is applied by the UI thread.
        get { return Dispatcher.UIThread.ExecuteInUIThread(() => Position.Y); }
        set { Dispatcher.UIThread.AsyncExecuteInUIThread(() => { Position = new PixelPoint(Position.X, value); }); }
    }
    int IDialogWindowView.Left
    {
        get { return Dispatcher.UIThread.ExecuteInUIThread(() => Position.X); }
        set { Dispatcher.UIThread.AsyncExecuteInUIThread(() => { Position = new PixelPoint(value, Position.Y); }); }
    }
    int IDialogWindowView.Width
    {
        get { return Dispatcher.UIThread.ExecuteInUIThread(() => (int)Width); }
        set { Dispatcher.UIThread.AsyncExecuteInUIThread(() => { Width = value; }); }
    }
    int IDialogWindowView.Height
    {
        get { return Dispatcher.UIThread.ExecuteInUIThread(() => (int)Height); }
        set { Dispatcher.UIThread.AsyncExecuteInUIThread(() => { Height = value; }); }
    }

    bool IDialogWindowView.IsTopmost
    {
        get { return Dispatcher.UIThread.ExecuteInUIThread(() => Topmost); }
        set { Dispatcher.UIThread.AsyncExecuteInUIThread(() => { Topmost = value; }); }
    }
    
    bool IDialogWindowView.IsClosingOrClosed => isClosingOrClosed;

    void IDialogWindowView.EnableClose()
    {
        Dispatcher.UIThread.AsyncExecuteInUIThread(() => { EnableClose = true; });
    }
    
    void IDialogWindowView.DisableClose()
    {
        Dispatcher.UIThread.AsyncExecuteInUIThread(() => { EnableClose = false; });
    }

    /// <summary>
    /// This window exposes fixed editor state: never read-only, no scrolling, zoom 1. Setters are
    /// ignored.
    /// </summary>
    bool IEditorView.ReadOnlyMode { get => false; set { } }

    double IEditorView.HorizontalScrollPosition { get => 0; set { } }

    double IEditorView.VerticalScrollPosition { get => 0; set { } }

    bool IEditorView.HasHorizontalScroll => false;

    bool IEditorView.HasVerticalScroll => false;
    double IEditorView.ZoomValue { get => 1; set { } }

    Icon IView.Icon
    {
        set
        {
            // An empty icon leaves the current window icon unchanged.
            if (value.IsEmpty())
                return;

            Dispatcher.UIThread.AsyncExecuteInUIThread(() =>
            {
                // Failures while loading the icon stream are handled silently under the given
                // label instead of propagating.
                Icon = Safe.Function(() =>
                {
                    var iconStream = Images.GetBinaryStream(value, ImageSize.Default);
                    return new WindowIcon(iconStream);
                }).ExecuteWithSilentErrorHandling("DialogWindow::Icon - GetBinaryStream");
            });
        }
    }

    string IView.Caption
    {
        // Read straight from the view model. Set updates both the window Title and the view model
        // title on the UI thread.
        get => viewModel.Title;
        set
        {
            Dispatcher.UIThread.AsyncExecuteInUIThread(() =>
            {
                Title = value;
                viewModel.Title = value;
            });
        }
    }
    
    bool IView.IsDisposed => isDisposed;

    /// <summary>
    /// Events with empty add/remove accept handlers but never raise them.
    /// </summary>
    event Action IDialogWindowView.ViewLoaded { add { } remove { } }

    event Action IStandaloneEditorView.Closed
    {
        add { closed += value; }
        remove { closed -= value; }
    }

    event Action<ClosingEventArgs> IStandaloneEditorView.Closing
    {
        add { closing += value; }
        remove { closing -= value; }
    }

    event Action IEditorView.ScrollPositionChanged { add { } remove { } }

    event Action IEditorView.ZoomInRequested { add { } remove { } }
    event Action IEditorView.ZoomOutRequested { add { } remove { } }

    event Action IView.Activated { add { } remove { } }
    event Func<ShortcutKey, bool> IView.KeyPressed { add { } remove { } }
    event Func<ShortcutKey, bool> IView.ShouldBeHandledByNativeMenu { add { } remove { } }
    event Func<IEnumerable<InteractionItem>> IView.ContextMenuOpening { add { } remove { } }
    event Action IView.ContextMenuOpened { add { } remove { } }
    event Action IView.ContextMenuClosed { add { } remove { } }
    event Action IView.TextSelectionStarted { add { } remove { } }
    event Action IView.TextSelectionEnded { add { } remove { } }

    event DragStartRequestedEventHandler IView.DragStartRequested
    {
        // Drag start is forwarded to the inner view, but drag drop is not.
        add => ((IView)innerView).DragStartRequested += value;
        remove => ((IView)innerView).DragStartRequested -= value;
    }

    event DragDropRequestedEventHandler IView.DragDropRequested
    {
        add { }
        remove { }
    }

    event Func<PresenterContext> IView.PresenterContextRequested { add { } remove { } }
    event Action IView.ViewStateChanged { add { } remove { } }
    event Func<IEnumerable<TopMenu>> IDialogWindowView.TopMenusRequested
    {
        add { topMenusRequested += value; }
        remove { topMenusRequested -= value; }
    }
    event Func<InteractionType, IEnumerable<InteractionItem>> IDialogWindowView.MenuItemsRequested
    {
        add { menuItemsRequested += value; }
        remove { menuItemsRequested -= value; }
    }
    event Action IDialogWindowView.PopInClicked
    {
        add => popInClicked += value;
        remove => popInClicked -= value;
    }

    void IView.Activate()
    {
        Dispatcher.UIThread.AsyncExecuteInUIThread(Activate);
    }

    void IStandaloneEditorView.Close()
    {
        // Waits for the close to run on the UI thread, unlike ForceClose, which only queues it.
        Dispatcher.UIThread.ExecuteInUIThread(Close);
    }

    void IStandaloneEditorView.Display(Action callback)
    {
        // Makes the React view use this dialog's dispatcher and frame before anything is shown.
        ReactView.SetInheritedContextualDispatcher(contextualDispatcher, contextualDispatcherFrameId);

        Dispatcher.UIThread.AsyncExecuteInUIThread(() =>
        {
            ShowWindow(false, () =>
            {
                if (callback != null)
                {
                    // The callback is posted on the dialog's frame rather than run directly on the
                    // UI thread after the show.
                    contextualDispatcher.Post(callback, contextualDispatcherFrameId, false, false);
                }
            });
        });
    }

    void IDialogWindowView.DisplayStandalone()
    {
        ReactView.SetInheritedContextualDispatcher(contextualDispatcher, contextualDispatcherFrameId);

        Dispatcher.UIThread.AsyncExecuteInUIThread(() =>
        {
            ShowWindow(true);
        });
    }

    bool IStandaloneEditorView.DisplayModal(bool isTrueModal, ExecutionBehavior behavior)
    {
        // DisplayModal must run off the UI thread (unit tests excepted) because starting the frame
        // below blocks it until the frame is stopped.
        if (!Runtime.Instance.RunningUnitTests)
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(Dispatcher.UIThread.CheckAccess(), "Cannot execute in UI thread");

        // Frame behaviour comes from the per-call behavior when given, otherwise from the dialog
        // configuration.
        var dispatcherFrame = contextualDispatcher.CreateFrame(new FrameProps(
            behavior?.PausesParentExecution ?? dialogConfiguration.PausesParentViewExecution,
            behavior?.FlushPendingOperations ?? dialogConfiguration.FlushPendingOperations));
        contextualDispatcherFrameId = dispatcherFrame.Id;
        innerView.ReactView.SetInheritedContextualDispatcher(contextualDispatcher, contextualDispatcherFrameId);

        // Stopping the frame on Closed is what lets Start return in both the true-modal and
        // fake-modal paths.
        void OnDialogClosed(object sender, EventArgs e) => dispatcherFrame.Stop();

        try
        {
            Closed += OnDialogClosed;
            // The last true-modal dialog already open for this top-level view, if any. When one
            // exists, this dialog is also shown through ShowDialog.
            var coupledHiddenWindow =
                GetModalDialogsOpened(topLevelView).LastOrDefault(window => window is DialogWindow { isTrueModal: true });

            //if it is a modal window already inside the vs
            if (isTrueModal || coupledHiddenWindow != null)
            {
                // ShowModalWindow only starts the dialog and returns its task. The result is read
                // after the frame stops on Closed.
                var task = Dispatcher.UIThread.ExecuteInUIThread(ShowModalWindow);
                dispatcherFrame.Start();

                return task.Result;
            }

            // Reset so a result left from an earlier run is not returned. Only Close(bool) or
            // CloseWithSuccess set it during this run.
            modalDialogResult = false;
            ShowFakeModal(dispatcherFrame, behavior);
            return modalDialogResult;
        }
        finally
        {
            // Runs even if showing throws, so a later close does not stop a frame that no longer
            // belongs to this call.
            Closed -= OnDialogClosed;
        }
    }

    /// <summary>
    /// Subscribes to frame pushes, then starts the frame. Start does not return until the frame
    /// stops, so the window must be shown from inside the push handler. The subscription has to
    /// come before Start for the same reason.
    /// </summary>
    private void ShowFakeModal(IFrame dispatcherFrame, ExecutionBehavior behavior = null)
    {
        void OnContextualDispatcherPush(IContextualDispatcher dispatcher)
        {
            // Only the push of this dialog's own frame on this dispatcher triggers the show. The
            // handler then removes itself so it fires once.
            if (ReferenceEquals(dispatcher, contextualDispatcher) &&
                dispatcherFrame.Id == dispatcher.CurrentFrameId)
            {
                Events.ContextualDispatcherFramePush -= OnContextualDispatcherPush;

                void DisplayFakeModal()
                {
                    // Shown with an owner and as modal, which applies the greying and auto-hide
                    // rules in HandleModalWindowOpen.
                    ShowWindow(false, true);
                }

                var displayDelay = behavior?.DisplayDelay;
                if (displayDelay != null)
                {
                    Dispatcher.UIThread.DelayedExecute(() =>
                    {
                        // A delayed show is skipped if the dialog started closing during the
                        // delay.
                        if (isClosingOrClosed)
                            return;
                        DisplayFakeModal();
                    }, displayDelay.Value);
                }
                else
                {
                    Dispatcher.UIThread.AsyncExecuteInUIThread(DisplayFakeModal);
                }
            }
        }
        Events.ContextualDispatcherFramePush += OnContextualDispatcherPush;
        dispatcherFrame.Start();
    }

    void System.IDisposable.Dispose()
    {
        // Only marks the view as disposed; no resources are released here.
        isDisposed = true;
    }

    void IStandaloneEditorView.ForceClose()
    {
        Dispatcher.UIThread.AsyncExecuteInUIThread(Close);
    }

    PresenterContext IView.GetPresenterContext()
    {
        throw new NotSupportedException();
    }

    void IStandaloneEditorView.Restore()
    {
        Dispatcher.UIThread.AsyncExecuteInUIThread(() =>
        {
            // Only a maximized window is changed; minimized or normal windows stay as they are.
            if (WindowState == WindowState.Maximized)
                WindowState = WindowState.Normal;
        });
    }
    void IStandaloneEditorView.Close(bool result)
    {
        Dispatcher.UIThread.AsyncExecuteInUIThread(() =>
        {
            // Stored before closing so OnClosing's ClosingEventArgs and DisplayModal see this
            // result.
            modalDialogResult = result;
            Close(result);
        });
    }

    void IStandaloneEditorView.CloseWithSuccess()
    {
        Dispatcher.UIThread.AsyncExecuteInUIThread(() =>
        {
            modalDialogResult = true;
            Close(true);
        });
    }

    /// <summary>
    /// Intentionally empty for dialogs.
    /// </summary>
    public void ExecuteEditionCommandInBrowser(ShortcutKey shortcutKey)
    {
    }
    PointerTarget IView.TryGetUIElementPointerTarget(string element, PointerTargetType targetType)
    {
        return ((IView)innerView).TryGetUIElementPointerTarget(element, targetType);
    }

    string IView.TryGetUIElementValue(string element)
    {
        return ((IView)innerView).TryGetUIElementValue(element);
    }

    void IView.FocusUIElement(string element)
    {
        ((IView)innerView).FocusUIElement(element);
    }

    void IExportableToImageView.RequestImage(ImageFileType imageFileType)
    {
        // Image export is delegated to the inner view when it supports screenshots. Otherwise the
        // request does nothing and TryGetImage returns null.
        if (innerView is IScreenshotableView screenshotableView)
        {
            ((IExportableToImageView)screenshotableView).RequestImage(imageFileType);
        }
    }

    string IExportableToImageView.TryGetImage()
    {
        if (innerView is IScreenshotableView screenshotableView)
        {
            return ((IExportableToImageView)screenshotableView).TryGetImage();
        }
        return null;
    }

    void IExportableToImageView.CancelImageRequest()
    {
        if (innerView is IScreenshotableView screenshotableView)
        {
            ((IExportableToImageView)screenshotableView).CancelImageRequest();
        }
    }

    private IDialogWindowViewModel viewModel;
    /// <summary>
    /// Set only by the plugin constructor. SetupWindowOptions combines it with the inner view's
    /// dialog type.
    /// </summary>
    private readonly bool isRecessed;
    /// <summary>
    /// Tracer performance measurements for this activity are resumed in OnClosed.
    /// </summary>
    private Activity parentActivity;
    private const string DialogIDPrefix = "Dialog: ";

    /// <summary>
    /// Only this constructor loads the XAML. The others go through the private base(windowState)
    /// constructor instead.
    /// </summary>
    public DialogWindow()
    {
        AvaloniaXamlLoader.Load(this);
    }

    private DialogWindow(ServiceStudio.UserSettings.WindowState windowState = null) : base(windowState) { }

    /// <summary>
    /// Only used for plugins!
    /// </summary>
    public DialogWindow(AbstractExtendedTopLevelView topLevelView, ViewHost viewHost, string windowTitle, string id, ServiceStudio.UserSettings.WindowState windowState = null, Activity parentActivity = null) : this(
        new WebViewAdapterForPlugins(new ReactViewHostForPlugins(viewHost), viewHost.GetPluginName()),
        topLevelView,
        windowTitle,
        id,
        new DialogConfiguration(viewHost.Width, viewHost.Height, viewHost.MinWidth, viewHost.MinHeight, false),
        windowState,
        parentActivity)
    {
        // Closing the plugin's view host closes this window on the UI thread.
        isRecessed = viewHost.IsRecessed;
        viewHost.Closed += () => Dispatcher.UIThread.AsyncExecuteInUIThread(Close);
    }

    public DialogWindow(IExtendedWebView innerView, AbstractExtendedTopLevelView topLevelView, string windowTitle, string id, IDialogConfiguration dialogConfiguration = null, ServiceStudio.UserSettings.WindowState windowState = null, Activity parentActivity = null)
        : this(innerView, topLevelView, windowTitle, id, 0, 0, dialogConfiguration, windowState, parentActivity) { }

    public DialogWindow(IExtendedWebView innerView, AbstractExtendedTopLevelView topLevelView, string windowTitle, string id, int left, int top, IDialogConfiguration dialogConfiguration = null, ServiceStudio.UserSettings.WindowState windowState = null, Activity parentActivity = null) : this(windowState)
    {
        // A null configuration falls back to default settings, so later code can read
        // dialogConfiguration without null checks.
        this.dialogConfiguration = dialogConfiguration ?? new DialogConfiguration();
        this.topLevelView = topLevelView;
        this.innerView = innerView;
        // Without a top-level view, the dialog gets its own dispatcher named "dialog" instead of
        // sharing the view's.
        contextualDispatcher = topLevelView?.ContextualDispatcher
            ?? global::ContextualDispatcher.Factory.CreateDispatcher("dialog", ContextualDispatcher.DispatcherProps.Instance);
        contextualDispatcherFrameId = contextualDispatcher.CurrentFrameId;

        Id = id;

        SetupWindowPosition(top, left);
        
        Title = windowTitle;

        viewModel = new DialogWindowContent.DialogWindowViewModel(ReactView, windowTitle);
        
        var isTitleBarVisible = this.dialogConfiguration.ShowTitleBar;
        // Title-bar visibility drives both the window chrome hints and the content's view model,
        // keeping the two in step.
        RefreshExtendClientAreaChromeHints(isTitleBarVisible);
        viewModel.IsTitleBarVisible = isTitleBarVisible;
        
        Content = new DialogWindowContent(viewModel);

        AllowMinimize = this.dialogConfiguration.AllowMinimize;
        ShowClose = this.dialogConfiguration.ShowClose;
        ShowPopIn = this.dialogConfiguration.ShowPopIn;
                
        SetTelemetryWindowName();

        this.parentActivity = parentActivity;
    }


    private void SetTelemetryWindowName()
    {
        var windowName = $"{DialogIDPrefix}{Id}";
        TelemetryProperties.SetWindowName(this, windowName);
    }

    public static bool HasAnyModalDialogOpened(ITopLevelView topLevelView)
    {
        // The list exists once any dialog was shown modal for the view, so this checks for entries
        // and not just for a list.
        return ModalWindowsPerView.TryGetValue(topLevelView, out var windows) && windows.Any();
    }

    public static bool HasAnyModalDialogOpened(DialogWindow dialogWindow)
    {
        return dialogWindow?.topLevelView is not null && HasAnyModalDialogOpened(dialogWindow.topLevelView);
    }

    public static IEnumerable<Window> GetModalDialogsOpened(ITopLevelView topLevelView)
    {
        if (topLevelView == null)
        {
            return Enumerable.Empty<Window>();
        }
        // Returns the live list, not a copy, so callers see windows added or removed later.
        ModalWindowsPerView.TryGetValue(topLevelView, out var windows);
        return windows ?? Enumerable.Empty<Window>();
    }

    public static IEnumerable<Window> GetNonModalDialogsOpened(ITopLevelView topLevelView)
    {
        if (topLevelView == null)
        {
            return Enumerable.Empty<Window>();
        }
        NonModalWindowsPerView.TryGetValue(topLevelView, out var windows);
        return windows ?? Enumerable.Empty<Window>();
    }
    
    public bool BelongsTo(Window w)
    {
        // While hidden, the window may have no Owner, so the owner saved at hide time is compared
        // instead.
        return Owner != null ? Owner.Equals(w) : ownerOnHide?.Equals(w) ?? false;
    }

    IWebView IDialogWindowView.InnerView => innerView;

    private bool IsTemporary => dialogConfiguration.IsTemporary;

    private AbstractExtendedReactView ReactView => innerView.ReactView;

    protected override void OnOpened(EventArgs e)
    {
        // Telemetry's window-opened event fires here unconditionally. The user-event counterpart
        // fires only once an interaction area is known.
        TelemetryTracker.TriggerWindowOpened(this, Id);

        var interactionArea = TelemetryProperties.GetInteractionArea(ReactView);

        // With no interaction area yet, the window listens for the React view's first value. Old
        // subscriptions are disposed first so reopening does not stack them.
        if (interactionArea.IsEmpty())
        {
            DisposeInteractionAreaSubscriptions();       // Dispose in case it is used more than one time
            interactionAreaSubscription = TelemetryProperties.InteractionAreaProperty.Changed.Subscribe(OnInteractionAreaChanged);
            interactionAreaSubscriptionUserEvents = UserEventProperties.InteractionAreaProperty.Changed.Subscribe(OnInteractionAreaChangedUserEvent);
        }
        else
        {
            TelemetryProperties.SetInteractionArea(this, interactionArea);
            SetInteractionAreaAndTriggerWindowOpenedUserEvents(interactionArea);
        }

        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(showCalled, $"Show or ShowDialog cannot be called directly");

        base.OnOpened(e);

        if (dialogConfiguration.ShouldCloseOnFocusLoss)
        {
            // The window closes itself the first time it is deactivated.
            Deactivated += OnDeactivatedCloseOnFocusLoss;
        }

        if (ShowActivated)
        {
            // This line is to make dev tools window receive focus
            // When opened, it was working as if we are using clickthrought the dialog and click on the neighbour window
            Dispatcher.UIThread.Post(() =>
            {
                // Posted at background priority so focus moves only after the window has finished
                // opening.
                ReactView.Focus();
            }, DispatcherPriority.Background);
        }
    }

    private void OnDeactivatedCloseOnFocusLoss(object sender, EventArgs e)
    {
        // Unsubscribes first so further deactivations during closing do not queue more Close
        // calls.
        Deactivated -= OnDeactivatedCloseOnFocusLoss;
        
        Dispatcher.UIThread.AsyncExecuteInUIThread(() => Close());
    }

    protected override void OnClosed(EventArgs e)
    {
        // Resumes the tracer measurements for the activity passed at construction.
        Providers.Instance.GetTracer(null).ResumePerformanceMeasurements(parentActivity);

        DisposeInteractionAreaSubscriptions();
        UnsubscribeTopLevelViewShowHideEvents();

        TelemetryTracker.TriggerWindowClosed(this, Id);
        UserEventTracker.TriggerWindowClosed(this, Id);

        if (closed != null)
        {
            // Closed handlers run on the dialog's contextual dispatcher frame, not inline on the
            // UI thread.
            contextualDispatcher.Post(closed, contextualDispatcherFrameId, false, false);
        }

        if (ownerOnHide != null)
        {
            // Drops the owner-closed hook added by SafeHide, so a hidden dialog's owner no longer
            // refers back to it.
            ownerOnHide.Closed -= OnOwnerClosed;
        }

        base.OnClosed(e);
    }

    private void DisposeInteractionAreaSubscriptions()
    {
        interactionAreaSubscription?.Dispose();
        interactionAreaSubscriptionUserEvents?.Dispose();

        // Nulling the fields lets repeated calls pass harmlessly and lets OnOpened subscribe
        // again.
        interactionAreaSubscription = interactionAreaSubscriptionUserEvents = null;
    }

    protected override void OnClosing(WindowClosingEventArgs e)
    {
        // Records whether a close was already under way, which marks the re-entrant Close from the
        // continuation below.
        var old = isClosingOrClosed;
        isClosingOrClosed = true;
        try
        {
            base.OnClosing(e);
        }
        finally
        {
            // After the base handlers run, the flag is true only if none of them cancelled.
            isClosingOrClosed = !e.Cancel;
        }

        // When the owner window is closing, the closing handler is not consulted and the close
        // proceeds.
        if (!e.Cancel && e.CloseReason == WindowCloseReason.OwnerWindowClosing)
        {
            isClosingOrClosed = false;
            return;
        }

        // First attempt with a handler: this close is cancelled, the window is disabled, and the
        // handler runs on the dialog's frame. When the handler does not cancel, the continuation
        // sets the flag true and calls Close again. That second OnClosing sees old as true, skips
        // the handler and lets the close finish.
        if (!e.Cancel && closing != null && !old)
        {
            e.Cancel = true;
            isClosingOrClosed = false;
            IsEnabled = false;
            var eventArgs = new ClosingEventArgs(false, modalDialogResult);
            contextualDispatcher.Post(() =>
            {
                closing(eventArgs);
            }, contextualDispatcherFrameId, false, false).ContinueWith(t =>
            {
                // Runs on the UI synchronization context captured here, so re-enabling the window
                // and calling Close happen on the UI thread.
                IsEnabled = true;
                isClosingOrClosed = !eventArgs.Cancel;
                if (t.IsFaulted || !isClosingOrClosed)
                {
                     return;
                }

                Close();

            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }

    private Task<bool> WhenLayoutReady()
    {
        var layoutReadyTask = new TaskCompletionSource<bool>();

        // Whichever of LayoutReady or Closing comes first decides the result, because TrySetResult
        // ignores later calls: true means ready, false means the window closed first.
        ReactView.LayoutReady += () => layoutReadyTask.TrySetResult(true);
        Closing += (_, _) => layoutReadyTask.TrySetResult(false);

        // Load is called after subscribing, so a LayoutReady raised during Load is still seen.
        ReactView.Load();

        return layoutReadyTask.Task;
    }

    private void ShowWindow(bool isStandalone = false, Action callback = null)
    {
        ShowWindow(isStandalone, false, callback);
    }

    private void OnTopLevelViewHidden()
    {
        // Follows the top-level view being hidden. This is not an auto-hide, so
        // OnTopLevelViewShown will restore the window.
        SafeHide(false);
    }

    private void OnOwnerClosed(object sender, EventArgs e)
    {
        Close();
    }

    private void OnTopLevelViewShown()
    {
        // Windows auto-hidden by a true modal stay hidden until that modal closes.
        if (autoHidden)
        {
            return;
        }

        if (isShowPending)
        {
            SafeShow();
        }
        else if (ownerOnHide != null)
        {
            SafeUnHide();
        }
    }

    private void SafeHide(bool autoHide)
    {
        // Already hidden or closing windows are ignored, so repeated hides are harmless.
        if (isClosingOrClosed || isHidden)
            return;

        // Owned dialogs are hidden first, as plain hides, so the top-level view being shown again
        // restores them. This loop runs even when this window has no owner.
        foreach (var w in OwnedWindows.ToArray())
        {
            if (w is DialogWindow dw)
            {
                dw.SafeHide(false);
            }
        }

        // Without an owner there is nothing to restore against later, so the window itself stays
        // visible.
        if (Owner is not Window owner)
            return;

        isHidden = true;
        autoHidden = autoHide;
        ownerOnHide = owner;
        // If the owner closes while this dialog is hidden, the dialog closes too.
        owner.Closed += OnOwnerClosed;
        positionOnHide = Position;



        Hide();
    }

    private void SafeUnHide()
    {
        // Only windows hidden by SafeHide are restored, which guarantees ownerOnHide is set below.
        if (isClosingOrClosed || !isHidden)
            return;

        // Re-shown against the parent dialog if that was the owner, otherwise against the
        // top-level view's root window.
        Window window = ownerOnHide is DialogWindow ? ownerOnHide : (Window)topLevelView?.GetVisualRoot();

        // A modal being restored greys the top-level view again in case something cleared it while
        // hidden.
        if (IsModal && topLevelView != null && !topLevelView.IsGrayedOut)
        {
            topLevelView.IsGrayedOut = true;
        }

        ownerOnHide.Closed -= OnOwnerClosed;
        ownerOnHide = null;
        isHidden = false;
        autoHidden = false;

        // showCalled is already true, so SafeShow skips the bookkeeping and just shows with this
        // owner. The saved position is restored after showing.
        SafeShow(window);
        Position = positionOnHide;
    }

    private void ShowWindow(bool isStandalone, bool showAsModal, Action callback = null)
    {
        SetupWindowDimensions();
        SetupWindowOptions();
        SetupWindowPosition();

        // Records whether this show is modal, which makes SafeShow run the modal bookkeeping.
        IsModal = showAsModal;

        // No need to wait for the load when the window is supposed to have fixed dimensions
        // Even if it is standalone, because it can be docked afterwards
        if (SizeToContent == SizeToContent.Manual || ReactView.IsLayoutReady)
        {
            if (isStandalone)
                SafeShowWithoutParent();
            else
                SafeShow();

            callback?.Invoke();
        }
        else
        {
            // Continues synchronously on the thread that completes the layout task. A false result
            // means the window closed before layout, so nothing is shown.
            WhenLayoutReady().ContinueWith(layoutReadyTask =>
            {
                if (!layoutReadyTask.Result)
                    return;
                if (((Window)this).PlatformImpl == null) // window was closed before even opening
                    return;
                if (isStandalone)
                    SafeShowWithoutParent();
                else
                    SafeShow();

                callback?.Invoke();
            }, TaskContinuationOptions.ExecuteSynchronously);
        }
    }

    /// <summary>
    /// Starts a true modal and returns the ShowDialog task, or a task that first waits for layout.
    /// That task yields false if the window closed before layout was ready.
    /// </summary>
    private Task<bool> ShowModalWindow()
    {
        isTrueModal = true;
        IsModal = true;
        SetupWindowDimensions();
        SetupWindowOptions();
        SetupWindowPosition();

        if (SizeToContent == SizeToContent.Manual || ReactView.IsLayoutReady)
        {
            return SafeShowModal<bool>();
        }
        // Runs the continuation on the UI context, where DisplayModal invokes this method. Unwrap
        // exposes the ShowDialog result directly.
        return WhenLayoutReady().ContinueWith(HandleShowModalAfterLayoutReady, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
    }

    private Task<bool> HandleShowModalAfterLayoutReady(Task<bool> layoutReadyTask)
    {
        if (!layoutReadyTask.Result)
        {
            return layoutReadyTask;
        }
        return SafeShowModal<bool>();
    }

    /// <summary>
    /// A true modal auto-hides every modal dialog that is not itself a true modal and every
    /// non-modal dialog of the view. ToArray fixes the set before any window is hidden.
    /// </summary>
    private static void HandleTrueModalWindowOpen(
        List<Window> viewModalOwnedWindows,
        List<Window> viewNonModalOwnedWindows)
    {
        var viewModalDialogWindows = viewModalOwnedWindows.OfType<DialogWindow>();
        var viewNonModalDialogWindows = viewNonModalOwnedWindows.OfType<DialogWindow>();

        var dialogWindows = viewModalDialogWindows.Where(d => !d.isTrueModal).Concat(viewNonModalDialogWindows).ToArray();

        dialogWindows.Apply(d => d.SafeHide(true));
    }

    /// <summary>
    /// Greys out the chosen owner, hides or greys siblings by modal kind, greys the top-level view
    /// and appends this window. Being last in the list makes it the owner of the next modal.
    /// </summary>
    private void HandleModalWindowOpen(
        List<Window> viewModalOwnedWindows,
        List<Window> viewNonModalOwnedWindows, Window visibleOwnerWindow, Window ownerWindow)
    {
        SetWindowGrayedOut(visibleOwnerWindow, true);

        if (isTrueModal)
        {
            HandleTrueModalWindowOpen(viewModalOwnedWindows, viewNonModalOwnedWindows);
        }
        else
        {
            // A fake modal hides its direct parent dialog only when that parent opted in through
            // AutoHideWhenChildModalDialogsShown.
            if (ownerWindow is DialogWindow { dialogConfiguration.AutoHideWhenChildModalDialogsShown: true } parentDialogWindow)
            {
                parentDialogWindow.SafeHide(true);
            }

            viewNonModalOwnedWindows.Apply(w => SetWindowGrayedOut(w, true));
        }

        if (topLevelView != null)
        {
            topLevelView.IsGrayedOut = true;
        }

        viewModalOwnedWindows.Add(this);
    }

    private void HandleTrueModalWindowClose(List<Window> viewModalOwnedWindows, List<Window> viewNonModalOwnedWindows, Window ownerWindow)
    {
        var viewModalDialogWindows = viewModalOwnedWindows.OfType<DialogWindow>();
        var viewNonModalDialogWindows = viewNonModalOwnedWindows.OfType<DialogWindow>();

        // While another true modal is still open, auto-hidden dialogs stay hidden.
        if (viewModalDialogWindows.Any(d => d.isTrueModal))
        {
            return;
        }

        // Restores modal dialogs that do not auto-hide for child modals, plus the direct owner
        // even if it does, and all non-modal dialogs. SafeUnHide ignores windows that are not
        // hidden.
        var dialogWindows = viewModalDialogWindows
            .Where(d => !d.dialogConfiguration.AutoHideWhenChildModalDialogsShown || d == ownerWindow)
            .Concat(viewNonModalDialogWindows);
        dialogWindows.Apply(d => d.SafeUnHide());
    }

    private void HandleModalWindowClose(
        List<Window> viewModalOwnedWindows,
        List<Window> viewNonModalOwnedWindows,
        Window visibleOwnerWindow, Window ownerWindow,
        IEnumerable<Window> nonModalWindowsToRemoveGrayedOut)
    {
        SetWindowGrayedOut(visibleOwnerWindow, false);
        // Removed first so the checks below see only the modals still open.
        viewModalOwnedWindows.Remove(this);

        if (isTrueModal)
        {
            HandleTrueModalWindowClose(viewModalOwnedWindows, viewNonModalOwnedWindows, ownerWindow);
        }
        else
        {
            if (ownerWindow is DialogWindow { dialogConfiguration.AutoHideWhenChildModalDialogsShown: true } parentDialogWindow)
            {
                parentDialogWindow.SafeUnHide();
            }

            (viewModalOwnedWindows.IsEmpty() ? viewNonModalOwnedWindows : nonModalWindowsToRemoveGrayedOut).Apply(w => SetWindowGrayedOut(w, false));
        }

        // The top-level view is un-greyed only when the last modal for it closes.
        if (topLevelView != null && viewModalOwnedWindows.IsEmpty())
        {
            topLevelView.IsGrayedOut = false;
        }
    }

    private protected virtual Window GetDefaultOwnerWindow()
    {
        // Prefers the top-level view's root window. Otherwise it takes the first visible,
        // non-temporary application window.
        if (topLevelView?.GetVisualRoot() is Window topLevelViewRoot && IsWindowValid(topLevelViewRoot))
        {
            return topLevelViewRoot;
        }

        return Application.Current.GetWindows().OfType<BaseWindow>().Where(IsWindowValid).FirstOrDefault();
    }

    private (Window, Window) GetOwnerWindows(List<Window> viewModalOwnedWindows, List<Window> viewNonModalOwnedWindows)
    {
        Window ownerWindow;
        // The first true modal for a view whose root is an aggregator window is owned by that
        // root. Otherwise the owner is the most recent valid modal, which may be null and later
        // fall back to the default owner.
        if (isTrueModal && viewModalOwnedWindows.OfType<DialogWindow>().All(w => !w.isTrueModal) && topLevelView.GetVisualRoot() is AggregatorWindow aggregatorWindow)
        {
            ownerWindow = aggregatorWindow;
        }
        else
        {
            ownerWindow = viewModalOwnedWindows.Where(IsWindowValid).LastOrDefault();
        }

        // The last modal regardless of visibility. It decides which parent dialog auto-hides and
        // gets restored.
        var directOwnerWindow = viewModalOwnedWindows.LastOrDefault();

        return (ownerWindow, directOwnerWindow);
    }

    private void SafeShowWithoutParent()
    {
        showCalled = true;
        isShowPending = false;

        // Centered on screen unless the inner view supplies its own top or left.
        if (!(innerView is IViewWithCustomPosition customPosition && (customPosition.Top.HasValue || customPosition.Left.HasValue)))
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        // Uses the configured value directly, without SetShowActivated's check for an active
        // window.
        ShowActivated = dialogConfiguration.ShowActivated;
        SafeShowCore();
    }

    private void SafeShow(Window ownerWindow = null)
    {
        // Sticky dialogs skip the visual-root check and show right away.
        if (!dialogConfiguration.IsSticky)
        {
            // verify if this window supports showing without a visual root
            if (topLevelView?.HasVisualRoot() == false)
            {
                // grab the parent window, but don't subscribe Hidden event (user may leave Service Studio unfocused for indefinite period of time)
                SubscribeTopLevelViewShowHideEvents(false);
                // only show the window as soon as it has a visual root
                isShowPending = true;
                return;
            }
        }

        // Bookkeeping runs only on the first show. Re-shows after unhide or a pending show reuse
        // the Closed handlers registered here.
        if (!showCalled)
        {
            if (IsModal)
            {
                if (topLevelView != null)
                {
                    var viewNonModalOwnedWindows = GetTopLevelViewOwnedWindows(NonModalWindowsPerView);
                    var viewModalOwnedWindows = GetTopLevelViewOwnedWindows(ModalWindowsPerView);
                    (ownerWindow, var directOwnerWindow) = GetOwnerWindows(viewModalOwnedWindows, viewNonModalOwnedWindows);
                    // Captured before this modal greys anything, so closing it un-greys only what
                    // it greyed.
                    var nonModalWindowsToRemoveGrayedOut = GetNonGrayedOutWindows(viewNonModalOwnedWindows);
                    HandleModalWindowOpen(viewModalOwnedWindows, viewNonModalOwnedWindows, ownerWindow, directOwnerWindow);
                    Closed += (a, c) =>
                    {
                        HandleModalWindowClose(viewModalOwnedWindows, viewNonModalOwnedWindows, ownerWindow, directOwnerWindow, nonModalWindowsToRemoveGrayedOut);
                    };
                }
            }
            else if (topLevelView != null)
            {
                var viewNonModalOwnedWindows = GetTopLevelViewOwnedWindows(NonModalWindowsPerView);
                viewNonModalOwnedWindows.Add(this);
                Closed += (a, c) =>
                {
                    viewNonModalOwnedWindows.Remove(this);
                };
            }

            SetupNativeTopMenuIfNeeded();
            // A default owner is looked up only on the first show. Later calls use the window
            // passed in, or show ownerless with null.
            ownerWindow ??= GetDefaultOwnerWindow();
        }

        showCalled = true;
        isShowPending = false;
        SetShowActivated();

        SafeShowCore(ownerWindow);
    }

    private void SafeShowCore(Window ownerWindow = null)
    {
        if (IsWindowValid(ownerWindow))
        {
            // Hide events are followed only when owned by an aggregator window. Shown events are
            // always followed, so the dialog tracks the top-level view.
            SubscribeTopLevelViewShowHideEvents(ownerWindow is AggregatorWindow);
            // Owned dialogs are kept out of the taskbar.
            ShowInTaskbar = false;
            Show(ownerWindow);
        }
        else
        {
            Show();
        }
    }

    private Task<T> SafeShowModal<T>()
    {
        Window ownerWindow = null;

        // A true modal can be shown only once, since the bookkeeping and the ShowDialog task are
        // one-shot.
        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(showCalled, "A true modal window must be called once.");

        if (topLevelView != null)
        {
            var viewNonModalOwnedWindows = GetTopLevelViewOwnedWindows(NonModalWindowsPerView);
            var viewModalOwnedWindows = GetTopLevelViewOwnedWindows(ModalWindowsPerView);
            (ownerWindow, var directOwnerWindow) = GetOwnerWindows(viewModalOwnedWindows, viewNonModalOwnedWindows);
            var nonModalWindowsToRemoveGrayedOut = GetNonGrayedOutWindows(viewNonModalOwnedWindows);
            HandleModalWindowOpen(viewModalOwnedWindows, viewNonModalOwnedWindows, ownerWindow, directOwnerWindow);
            Closed += (a, c) =>
            {
                HandleModalWindowClose(viewModalOwnedWindows, viewNonModalOwnedWindows, ownerWindow, directOwnerWindow, nonModalWindowsToRemoveGrayedOut);
            };
        }

        ownerWindow ??= GetDefaultOwnerWindow();

        showCalled = true;
        SetShowActivated();

        if (IsWindowValid(ownerWindow))
        {
            ShowInTaskbar = false;
            return ShowDialog<T>(ownerWindow);
        }
        return ShowDialog<T>(null);
    }

    private static bool IsWindowValid(Window window)
    {
        // A null, invisible or temporary dialog window cannot serve as owner.
        return window?.IsVisible == true && (window is not DialogWindow { IsTemporary: true });
    }

    private List<Window> GetTopLevelViewOwnedWindows(ConditionalWeakTable<ITopLevelView, List<Window>> windowsPerView)
    {
        if (topLevelView == null)
        {
            // With no top-level view, a fresh unregistered list is returned, so additions to it
            // are not tracked anywhere.
            return new List<Window>();
        }

        if (windowsPerView.TryGetValue(topLevelView, out var topLevelViewOwnedWindows))
        {
            return topLevelViewOwnedWindows;
        }

        topLevelViewOwnedWindows = new List<Window>();
        // Creates and registers the list on first use, so later calls for the same view share it.
        windowsPerView.Add(topLevelView, topLevelViewOwnedWindows);

        return topLevelViewOwnedWindows;
    }

    protected void SetupWindowDimensions()
    {
        var width = dialogConfiguration.Width;
        var height = dialogConfiguration.Height;
        var minWidth = dialogConfiguration.MinWidth;
        var minHeight = dialogConfiguration.MinHeight;

        // Size precedence rises from the configuration to the inner view's custom dimensions to
        // the saved window state. Each custom value replaces the configured one only when present.
        if (innerView is IViewWithCustomDimensions { Width: var customWidth, Height: var customHeight, MinWidth: var customMinWidth, MinHeight: var customMinHeight, IsMaximized: var isMaximized } customDimensions)
        {
            if (customWidth.HasValue)
            {
                width = customWidth.Value;
            }

            if (customHeight.HasValue)
            {
                height = customHeight.Value;
            }

            if (customMinWidth.HasValue)
            {
                minWidth = customMinWidth.Value;
            }

            if (customMinHeight.HasValue)
            {
                minHeight = customMinHeight.Value;
            }

            if (isMaximized.HasValue)
            {
                if (isMaximized.Value && CanResize)
                {
                    WindowState = WindowState.Maximized;
                }
            }

            CanResize = dialogConfiguration.IsResizable(customDimensions);
        }
        else
        {
            CanResize = dialogConfiguration.IsResizable();
        }

        if (windowState != null)
        {
            // Saved width and height both replace the current values once either is non-zero or
            // the state is maximized. Example: saved 800×0 gives a fixed width of 800 and a height
            // sized to content.
            if (windowState.Width != default || windowState.Height != default || windowState.IsMaximized)
            {
                width = (int)windowState.Width;
                height = (int)windowState.Height;
                WindowState = windowState.IsMaximized ? WindowState.Maximized : WindowState.Normal;
            }
        }

        AllowRestoreOrMaximize = CanResize;
        AllowMinimize = dialogConfiguration.AllowMinimize;

        // A zero dimension means sizing to content on that axis, and the React view is told the
        // same mode.
        SizeToContent = GetSizeToContent(width, height);
        ReactView.AdjustSizeToContent = SizeToContent;

        if (SizeToContent.HasFlag(SizeToContent.Width))
        {
            // Content sized to fit is anchored left and top instead of stretched.
            HorizontalContentAlignment = HorizontalAlignment.Left;
        }
        else
        {
            Width = width;
        }

        if (SizeToContent.HasFlag(SizeToContent.Height))
        {
            VerticalContentAlignment = VerticalAlignment.Top;
        }
        else
        {
            Height = height;
        }

        // Minimum sizes are applied only when positive; zero leaves the current minimum.
        if (minHeight > 0)
        {
            MinHeight = minHeight;
        }

        if (minWidth > 0)
        {
            MinWidth = minWidth;
        }
    }

    private void SetShowActivated()
    {
        // The dialog takes activation only if the configuration allows it and some application
        // window is active at the moment.
        ShowActivated = dialogConfiguration.ShowActivated &&
                        Application.Current.GetWindows().Any(window => window.IsActive);
    }

    private void SetupWindowOptions()
    {
        if (innerView is IViewWithExtendedControls options)
        {
            // The inner view's pop-in choice overrides the value set from the configuration in the
            // constructor.
            ShowPopIn = options.ShowPopIn;
        }

        viewModel.IsRecessed = isRecessed || (innerView is IDialogViewModule { Type: DialogType.Recessed });
    }

    private void SetupWindowPosition(int top = 0, int left = 0)
    {
        // A saved window state keeps its own position, so nothing here changes it.
        if(windowState?.IsSet == true)
            return;
        
        if(innerView is IViewWithCustomPosition { Top: var customTop, Left: var customLeft })
        {
            if(customTop.HasValue)
                top = customTop.Value;
            if(customLeft.HasValue)
                left = customLeft.Value;
        }

        // A (0,0) position counts as unset. It centers on the owner when there is a top-level
        // view, otherwise on the last activated window's screen.
        if (top == 0 && left == 0)
        {
            if (topLevelView != null)
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
                return;
            }

            SetWindowPositionToCenterOfActiveScreen();
        }
        else
        {
            Position = new PixelPoint(left, top);
            WindowStartupLocation = WindowStartupLocation.Manual;
        }
    }

    private void SetWindowPositionToCenterOfActiveScreen()
    {
        var aggregatorWindow = ServiceStudio.View.ViewImplementationProvider.Instance.LastActivatedWindow;
        if (aggregatorWindow != null)
        {
            var screen = ServiceStudio.View.ViewImplementationProvider.Instance.GetScreens()?.ScreenFromWindow((Window)aggregatorWindow);
            if (screen != null)
            {
                WindowStartupLocation = WindowStartupLocation.Manual;
                // Sets the position to the midpoint of the working area; for example, an area at
                // (0,0) sized 1920×1080 gives (960, 540).
                Position = new PixelPoint((screen.WorkingArea.X + (screen.WorkingArea.Width / 2)),
                    (screen.WorkingArea.Y + (screen.WorkingArea.Height / 2)));
            }
        }
    }

    private static SizeToContent GetSizeToContent(int width, int height)
    {
        // Example: width 0 and height 600 gives SizeToContent.Width only; both zero gives
        // WidthAndHeight.
        var sizeToContent = SizeToContent.Manual;

        if (width == 0)
        {
            sizeToContent |= SizeToContent.Width;
        }

        if (height == 0)
        {
            sizeToContent |= SizeToContent.Height;
        }

        return sizeToContent;
    }

    private void OnInteractionAreaChanged(AvaloniaPropertyChangedEventArgs<string> e)
    {
        // The property change stream covers every object, so only this window's React view counts.
        // Disposing after the first match applies just that value.
        if (e.Sender == ReactView)
        {
            interactionAreaSubscription.Dispose();
            TelemetryProperties.SetInteractionArea(this, e.NewValue.Value);
        }
    }

    private void OnInteractionAreaChangedUserEvent(AvaloniaPropertyChangedEventArgs<string> e)
    {
        if (e.Sender == ReactView)
        {
            interactionAreaSubscriptionUserEvents.Dispose();
            SetInteractionAreaAndTriggerWindowOpenedUserEvents(e.NewValue.Value);
        }
    }

    private void SetInteractionAreaAndTriggerWindowOpened(string interactionArea)
    {
        TelemetryProperties.SetInteractionArea(this, interactionArea);
        TelemetryTracker.TriggerWindowOpened(this, Id);
    }

    private void SetInteractionAreaAndTriggerWindowOpenedUserEvents(string interactionArea)
    {
        // Records the area for user events before firing the user-event window-opened
        // notification, so the event carries it.
        UserEventProperties.SetInteractionArea(this, interactionArea);
        UserEventTracker.TriggerWindowOpened(this, Id);
    }

    private protected void SubscribeTopLevelViewShowHideEvents(bool shouldSubscribeHideEvents = true)
    {
        // Sticky dialogs and dialogs without a top-level view never follow its show and hide
        // events.
        if (dialogConfiguration.IsSticky || topLevelView == null)
        {
            return;
        }

        // The ??= and null checks prevent duplicate handlers when the window is shown several
        // times.
        disposableShowEventHandler ??= topLevelView.AddShownEventHandler(new Action(OnTopLevelViewShown));

        if (shouldSubscribeHideEvents && disposableHideEventHandler == null)
        {
            disposableHideEventHandler = topLevelView.AddHiddenEventHandler(new Action(OnTopLevelViewHidden));
        }
    }

    private void UnsubscribeTopLevelViewShowHideEvents()
    {
        // Disposing the handles removes the handlers. Nulling them lets a later show subscribe
        // again.
        disposableShowEventHandler?.Dispose();
        disposableShowEventHandler = null;

        disposableHideEventHandler?.Dispose();
        disposableHideEventHandler = null;
    }

    private void SetupNativeTopMenuIfNeeded()
    {
        // On macOS, non-sticky dialogs get an empty native menu, set on the UI thread.
        if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX) && !dialogConfiguration.IsSticky)
        {
            Dispatcher.UIThread.AsyncExecuteInUIThread(() =>
            {
                NativeMenu.SetMenu(this, new NativeMenu());
            });
        }
    }

    private static void SetWindowGrayedOut(Window window, bool isGrayedOut)
    {
        // Only dialogs that allow greying out are affected. Their React view is greyed and the
        // window disabled together, and other windows are ignored.
        if (window is DialogWindow { dialogConfiguration.AllowsGreyOut: true } dw)
        {
            dw.ReactView.IsGrayedOut = isGrayedOut;
            window.IsEnabled = !isGrayedOut;
        }
    }

    private static IEnumerable<Window> GetNonGrayedOutWindows(IList<Window> windows)
    {
        // ToArray fixes the result, so greying that happens later does not change which windows
        // get un-greyed on close.
        return windows.Where(w => w is DialogWindow { ReactView: { IsGrayedOut: false } }).ToArray();
    }
}
