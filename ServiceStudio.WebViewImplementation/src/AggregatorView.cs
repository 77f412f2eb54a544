/*
 * Hosts a single WorkspaceView, loaded from XAML, inside an Avalonia top-level view and presents
 * it through the aggregator, web-view, editor and drag/drop interfaces. Most events and calls are
 * forwarded to the WorkspaceViewAdapter taken from the hosted view. The workspace's
 * pane-visibility and pane-info requests go the other way: they are answered through delegate
 * fields that presenters fill by subscribing to the IAggregatorView events. Editor-style members
 * that do not apply return fixed values or ignore subscribers, and a few members throw
 * InvalidOperationException. Tab-header changes are marshalled to the Avalonia UI thread, while
 * command-line and context work go through the contextual dispatcher given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Threading.Tasks;
using ContextualDispatcher;
using BridaNia.GuidedTour.Framework;
using BridaNia.ServiceStudio.ShortcutKeys;
using ReactiveUI;
using ServiceStudio.Common;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.View;
using ServiceStudio.View.Notifications;
using ServiceStudio.WebViewImplementation.Framework;

using Avalonia.Controls;
using Avalonia.Threading;
using Avalonia.LogicalTree;
using Avalonia.Markup.Xaml;
using TextSelection = ServiceStudio.View.TextSelection;
using ImageFileType = ServiceStudio.View.ImageFileType;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// Wraps a workspace module and forwards each workspace event, call and pane property to
    /// Component cast to IWorkspaceViewModule. Every one of these members depends on that cast
    /// succeeding; if Component does not implement the interface, each access throws
    /// InvalidCastException.
    /// </summary>
    internal class WorkspaceViewAdapter : ViewAdapter<IWorkspaceViewModuleReact>, IWorkspaceView, IWorkspaceViewModule
    {
        public WorkspaceViewAdapter(WorkspaceView view) : base(view) { }

        public WorkspaceViewAdapter(IWorkspaceViewModuleReact module, string viewName = null) : base(module, viewName) { }

        /// <summary>
        /// Returns the adapter itself, so View and the adapter are one object. Subscribing through
        /// either one reaches the same forwarded events.
        /// </summary>
        public IWorkspaceView View => this;

        public event WorkspaceViewGetBottomPaneVisibilityEventHandler GetBottomPaneVisibility
        {
            add => ((IWorkspaceViewModule)Component).GetBottomPaneVisibility += value;
            remove => ((IWorkspaceViewModule)Component).GetBottomPaneVisibility -= value;
        }

        public event WorkspaceViewGetLeftPaneVisibilityEventHandler GetLeftPaneVisibility
        {
            add => ((IWorkspaceViewModule)Component).GetLeftPaneVisibility += value;
            remove => ((IWorkspaceViewModule)Component).GetLeftPaneVisibility -= value;
        }

        public event WorkspaceViewGetWorkspacePanesInfoEventHandler GetWorkspacePanesInfo
        {
            add => ((IWorkspaceViewModule)Component).GetWorkspacePanesInfo += value;
            remove => ((IWorkspaceViewModule)Component).GetWorkspacePanesInfo -= value;
        }

        public event WorkspaceViewWorkspacePanesInfoChangedEventHandler WorkspacePanesInfoChanged
        {
            add => ((IWorkspaceViewModule)Component).WorkspacePanesInfoChanged += value;
            remove => ((IWorkspaceViewModule)Component).WorkspacePanesInfoChanged -= value;
        }

        public void UpdateBottomPaneVisibility()
        {
            ((IWorkspaceViewModule)Component).UpdateBottomPaneVisibility();
        }

        public void UpdateLeftPaneVisibility()
        {
            ((IWorkspaceViewModule)Component).UpdateLeftPaneVisibility();
        }

        public void RefreshPanesInfo()
        {
            ((IWorkspaceViewModule)Component).RefreshPanesInfo();
        }

        public ILeftPaneViewModule LeftPane => ((IWorkspaceViewModule)Component).LeftPane;
        public IRightPaneViewModule RightPane => ((IWorkspaceViewModule)Component).RightPane;
        public ITopPaneViewModule TopPane => ((IWorkspaceViewModule)Component).TopPane;
        public IBottomPaneViewModule BottomPane => ((IWorkspaceViewModule)Component).BottomPane;
        public IMultipleEditorsViewModule EditorCanvas => ((IWorkspaceViewModule)Component).EditorCanvas;
        public IStatusBarViewModule StatusBar => ((IWorkspaceViewModule)Component).StatusBar;

        /// <summary>
        /// Exposes the base class ViewName through the explicit IWebView member.
        /// </summary>
        string IWebView.ViewName => ViewName;
    }

    /// <summary>
    /// Top-level view that only hosts the workspace: it supplies tab-header data, routes pane
    /// requests back to presenters, and passes UI interaction events through to the workspace
    /// adapter.
    /// </summary>
    internal class AggregatorView : AbstractExtendedTopLevelView, IAggregatorView, IWebView, IDragSourceSubject, IExportableToImageView
    {
        /// <summary>
        /// Assigned only in the three-argument constructor, so Caption and Icon need that
        /// constructor to have been used.
        /// </summary>
        public TabHeaderInfo TabHeader { get; }

        private readonly WorkspaceViewAdapter workspaceViewAdapter;
        private readonly WorkspaceView workspaceView;
        private readonly IContextualDispatcher contextualDispatcher;

        /// <summary>
        /// Backing delegates for the events declared below. The constructor's workspace and
        /// tab-header handlers call these at request time, so subscribers added after construction
        /// are still reached.
        /// </summary>
        private Func<string> toolTipRequested;
        private Action<string[]> commandLineRequested;
        private Func<bool> bottomPaneVisibilityRequested;
        private Func<LeftPaneState> leftPaneVisibilityRequested;
        private Func<WorkspacePanesInfo> workspacePanesInfoRequested;
        private Action<WorkspacePanesInfo> workspacePanesInfoChanged;
        private Action closing;

        /// <summary>
        /// Set by Dispose and reported through IsDisposed.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Loads no XAML and leaves every field null. Members that touch workspaceView,
        /// workspaceViewAdapter, contextualDispatcher or TabHeader need the other constructor.
        /// </summary>
        public AggregatorView()
        {
        }

        public AggregatorView(TabHeaderInfo tabHeaderInfo, IContextualDispatcher contextualDispatcher, Guid contextualDispatcherFrameId)
        {
            // Must run before FindControl: the named "workspaceView" control only exists once the
            // XAML has been loaded into this instance.
            AvaloniaXamlLoader.Load(this);

            workspaceView = this.FindControl<WorkspaceView>("workspaceView");
            // The view starts disabled the first time it enters a logical tree; see
            // OnAttachedToLogicalTree.
            AttachedToLogicalTree += OnAttachedToLogicalTree;

            this.contextualDispatcher = contextualDispatcher;
            // The dispatcher and frame id are handed to the workspace before any handler is wired.
            // The same dispatcher is kept here for RaiseCommandLineRequested, ExecuteInContext and
            // Dispose.
            workspaceView.SetContextualDispatcher(contextualDispatcher, contextualDispatcherFrameId);

            // Fallbacks apply when no presenter has subscribed yet: the bottom pane reports hidden
            // (false), the left pane Collapsed, and the panes info default. With several
            // subscribers, the multicast Func returns the last subscriber's result.
            workspaceView.GetBottomPaneVisibility += () => bottomPaneVisibilityRequested?.Invoke() ?? false;
            workspaceView.GetLeftPaneVisibility += () => leftPaneVisibilityRequested?.Invoke() ?? LeftPaneState.Collapsed;
            workspaceView.GetWorkspacePanesInfo += () => workspacePanesInfoRequested?.Invoke() ?? default;
            workspaceView.WorkspacePanesInfoChanged += info => workspacePanesInfoChanged?.Invoke(info);

            // The hard cast requires the hosted view's View to be a WorkspaceViewAdapter.
            // Otherwise construction fails here with InvalidCastException.
            workspaceViewAdapter = (WorkspaceViewAdapter)workspaceView.View;

            TabHeader = tabHeaderInfo;

            // Closing the tab does not invoke the Closing subscribers inline. CloseHandler is
            // handed to TaskRunnerProvider.Instance.Run instead.
            tabHeaderInfo.SetCloseHandler(() => ServiceStudio.Common.TaskRunner.TaskRunnerProvider.Instance.Run(CloseHandler));
            // Yields null to the tab header when nobody has subscribed to ToolTipRequested.
            tabHeaderInfo.SetToolTipRequestedHandler(() => toolTipRequested?.Invoke());
        }

        private void CloseHandler()
        {
            closing?.Invoke();
        }

        /// <summary>
        /// Disables the view on its first attachment, then unsubscribes so that later
        /// re-attachments do not disable it again. It is re-enabled through
        /// IAggregatorView.IsEnabled.
        /// </summary>
        private void OnAttachedToLogicalTree(object sender, LogicalTreeAttachmentEventArgs e)
        {
            IsEnabled = false;
            AttachedToLogicalTree -= OnAttachedToLogicalTree;
        }

        /// <summary>
        /// Has no view name of its own, while the component name is taken from the hosted workspace
        /// view.
        /// </summary>
        string IWebView.ViewName => null;

        string IWebView.ComponentName => ((IWebView)workspaceView.View).ComponentName;

        IBottomPaneView IAggregatorView.BottomPaneView => workspaceView.BottomPane.View;

        void IAggregatorView.UpdateBottomPaneVisibility()
        {
            workspaceView.UpdateBottomPaneVisibility();
        }

        void IAggregatorView.UpdateLeftPaneVisibility()
        {
            workspaceView.UpdateLeftPaneVisibility();
        }

        void IAggregatorView.RefreshPanesInfo()
        {
            workspaceView.RefreshPanesInfo();
        }

        IRightPaneView IAggregatorView.RightPaneView => workspaceView.RightPane.View;

        ILeftPaneView IAggregatorView.LeftPaneView => workspaceView.LeftPane.View;

        IMultipleEditorsView IAggregatorView.MultipleEditorsView => workspaceView.EditorCanvas.View;

        ITopPaneView IAggregatorView.TopPaneView => workspaceView.TopPane.View;

        IWorkspaceView IAggregatorView.WorkspaceView => workspaceView.View;

        IStatusBarView IAggregatorView.StatusBarView => workspaceView.StatusBar.View;

        /// <summary>
        /// No message banner view exists here, so any access throws.
        /// </summary>
        IMessageBannerView IAggregatorView.MessageBannerView => throw new InvalidOperationException("Not supposed to be called");

        /// <summary>
        /// The getter reads IsEnabled on the UI thread and returns the result. The setter uses
        /// AsyncExecuteInUIThread and does not wait, so a read right after a write may still see
        /// the previous value.
        /// </summary>
        bool IAggregatorView.IsEnabled
        {
            get => Dispatcher.UIThread.ExecuteInUIThread(() => IsEnabled);
            set => Dispatcher.UIThread.AsyncExecuteInUIThread(() => IsEnabled = value);
        }

        /// <summary>
        /// The setter queues work on the UI thread. An Empty icon hides the tab image; any other
        /// icon is turned into a bitmap at the default size. GetBitmap errors are handled silently
        /// under the "AggregatorView::Icon - GetBitmap" tag and do not reach the caller.
        /// </summary>
        public override global::ServiceStudio.Model.Icon Icon
        {
            set
            {
                Dispatcher.UIThread.AsyncExecuteInUIThread(() =>
                {
                    if (value != Model.Icon.Empty)
                    {
                        TabHeader.ImageSource = Safe.Function(() => Images.GetBitmap(value, ImageSize.Default)).ExecuteWithSilentErrorHandling(
                            "AggregatorView::Icon - GetBitmap", ExceptionType.UI);
                    }
                    else
                    {
                        TabHeader.ImageVisibility = false;
                    }
                });
            }
        }

        /// <summary>
        /// Reads the caption straight from TabHeader without switching threads, but writes it on
        /// the UI thread.
        /// </summary>
        public override string Caption
        {
            get => TabHeader.Caption;
            set => Dispatcher.UIThread.AsyncExecuteInUIThread(() => TabHeader.Caption = value);
        }

        public override bool IsDisposed => isDisposed;

        /// <summary>
        /// The aggregator has no selection, text selection or edited object. Getters return empty
        /// or null values, and setters discard what they receive.
        /// </summary>
        string[] IWebView.SelectedObjects
        {
            get => Array.Empty<string>();
            set { }
        }

        TextSelection IWebView.TextSelection
        {
            get => null;
            set { }
        }

        string IWebView.ObjectInEdition
        {
            get => null;
            set { }
        }

        /// <summary>
        /// Scroll and zoom are fixed: positions read as 0, scrollbars are reported absent, zoom
        /// reads as 1, and every assignment is ignored.
        /// </summary>
        double IEditorView.HorizontalScrollPosition
        {
            get => 0;
            set { }
        }

        double IEditorView.VerticalScrollPosition
        {
            get => 0;
            set { }
        }

        bool IEditorView.HasHorizontalScroll => false;

        bool IEditorView.HasVerticalScroll => false;

        double IEditorView.ZoomValue
        {
            get => 1;
            set { }
        }

        /// <summary>
        /// Subscribing or unsubscribing always throws; telemetry hooks belong on the workspace
        /// view.
        /// </summary>
        event Func<Telemetry.Data.TelemetryParameters> IWebView.CustomTelemetryRequested
        {
            add => throw new InvalidOperationException("This is an Avalonia UserControl and not a WebView component. Try the WorkspaceView instead.");
            remove => throw new InvalidOperationException("This is an Avalonia UserControl and not a WebView component. Try the WorkspaceView instead.");
        }

        /// <summary>
        /// Mirrors the workspace's readiness; the matching ViewLoaded event further down forwards
        /// to workspaceView.Ready.
        /// </summary>
        bool IWebView.IsViewLoaded => workspaceView.IsReady;

        bool IEditorView.ReadOnlyMode
        {
            get => false;
            set { }
        }

        /// <summary>
        /// Unlike Caption and IsEnabled, this passes straight to the workspace view on the calling
        /// thread.
        /// </summary>
        public override bool IsGrayedOut
        {
            get => workspaceView.IsGrayedOut;
            set => workspaceView.IsGrayedOut = value;
        }

        public override IContextualDispatcher ContextualDispatcher => contextualDispatcher;

        string IWebView.TelemetryInteractionArea => string.Empty;

        /// <summary>
        /// Stored locally and read by the tab header's tooltip handler set in the constructor.
        /// </summary>
        public override event Func<string> ToolTipRequested
        {
            add => toolTipRequested += value;
            remove => toolTipRequested -= value;
        }

        /// <summary>
        /// Stored locally and raised through RaiseCommandLineRequested via the contextual
        /// dispatcher.
        /// </summary>
        public override event Action<string[]> CommandLineRequested
        {
            add => commandLineRequested += value;
            remove => commandLineRequested -= value;
        }

        /// <summary>
        /// The presenter subscribing here answers the workspace's bottom-pane requests wired in the
        /// constructor; without a subscriber the answer is false.
        /// </summary>
        event Func<bool> IAggregatorView.BottomPaneVisibilityRequested
        {
            add => bottomPaneVisibilityRequested += value;
            remove => bottomPaneVisibilityRequested -= value;
        }

        event Func<LeftPaneState> IAggregatorView.LeftPaneVisibilityRequested
        {
            add => leftPaneVisibilityRequested += value;
            remove => leftPaneVisibilityRequested -= value;
        }

        event Func<WorkspacePanesInfo> IAggregatorView.WorkspacePanesInfoRequested
        {
            add => workspacePanesInfoRequested += value;
            remove => workspacePanesInfoRequested -= value;
        }

        event Action<WorkspacePanesInfo> IAggregatorView.WorkspacePanesInfoChanged
        {
            add => workspacePanesInfoChanged += value;
            remove => workspacePanesInfoChanged -= value;
        }

        /// <summary>
        /// Focus notifications are not raised by this view; subscriptions are accepted and dropped.
        /// </summary>
        event Action IWebView.ViewFocused
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Raised by CloseHandler after the tab header's close handler runs it through the task
        /// runner.
        /// </summary>
        event Action IAggregatorView.Closing
        {
            add => closing += value;
            remove => closing -= value;
        }

        /// <summary>
        /// Drag-drop state changes are not reported by this view; handlers are discarded.
        /// </summary>
        event Action IAggregatorView.DoingDragDropChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// From here on, most interaction events are forwarded to the workspace adapter, so
        /// handlers live on the adapter and not on this object.
        /// </summary>
        public override event Action Activated
        {
            add => workspaceViewAdapter.Activated += value;
            remove => workspaceViewAdapter.Activated -= value;
        }

        public override event Func<ShortcutKey, bool> KeyPressed
        {
            add => workspaceViewAdapter.KeyPressed += value;
            remove => workspaceViewAdapter.KeyPressed -= value;
        }

        /// <summary>
        /// Goes through the adapter's View, which is the adapter itself, so this is the same object
        /// as the other forwarded events.
        /// </summary>
        public override event Func<ShortcutKey, bool> ShouldBeHandledByNativeMenu
        {
            add => workspaceViewAdapter.View.ShouldBeHandledByNativeMenu += value;
            remove => workspaceViewAdapter.View.ShouldBeHandledByNativeMenu -= value;
        }

        public override event Func<IEnumerable<InteractionItem>> ContextMenuOpening
        {
            add => workspaceViewAdapter.ContextMenuOpening += value;
            remove => workspaceViewAdapter.ContextMenuOpening -= value;
        }

        public override event Action ContextMenuOpened
        {
            add => workspaceViewAdapter.ContextMenuOpened += value;
            remove => workspaceViewAdapter.ContextMenuOpened -= value;
        }

        public override event Action ContextMenuClosed
        {
            add => workspaceViewAdapter.ContextMenuClosed += value;
            remove => workspaceViewAdapter.ContextMenuClosed -= value;
        }

        public override event Action TextSelectionStarted
        {
            add => workspaceViewAdapter.TextSelectionStarted += value;
            remove => workspaceViewAdapter.TextSelectionStarted -= value;
        }

        public override event Action TextSelectionEnded
        {
            add => workspaceViewAdapter.TextSelectionEnded += value;
            remove => workspaceViewAdapter.TextSelectionEnded -= value;
        }

        public override event Func<PresenterContext> PresenterContextRequested
        {
            add => workspaceViewAdapter.PresenterContextRequested += value;
            remove => workspaceViewAdapter.PresenterContextRequested -= value;

        }

        public override event Action ViewStateChanged
        {
            add => workspaceViewAdapter.ViewStateChanged += value;
            remove => workspaceViewAdapter.ViewStateChanged -= value;
        }

        event CustomResourceRequestedHandler IWebView.CustomResourceRequested
        {
            add => workspaceViewAdapter.CustomResourceRequested += value;
            remove => workspaceViewAdapter.CustomResourceRequested -= value;
        }

        event DragSourceRequestedEventHandler IDragSourceSubject.DragSourceRequested
        {
            add => workspaceViewAdapter.DragSourceRequested += value;
            remove => workspaceViewAdapter.DragSourceRequested -= value;
        }

        /// <summary>
        /// The explicit IDragSourceSubject event and the public override below both attach to the
        /// same adapter event. A handler added through both is registered twice.
        /// </summary>
        event DragStartRequestedEventHandler IDragSourceSubject.DragStartRequested
        {
            add => workspaceViewAdapter.DragStartRequested += value;
            remove => workspaceViewAdapter.DragStartRequested -= value;
        }

        public override event DragStartRequestedEventHandler DragStartRequested
        {
            add => workspaceViewAdapter.DragStartRequested += value;
            remove => workspaceViewAdapter.DragStartRequested -= value;
        }

        event PresenterDropTargetRequestedEventHandler IDropTargetSubject.PresenterDropTargetRequested
        {
            add => workspaceViewAdapter.PresenterDropTargetRequested += value;
            remove => workspaceViewAdapter.PresenterDropTargetRequested -= value;
        }

        event ViewDropTargetRequestedEventHandler IDropTargetSubject.ViewDropTargetRequested
        {
            add => workspaceViewAdapter.ViewDropTargetRequested += value;
            remove => workspaceViewAdapter.ViewDropTargetRequested -= value;
        }

        event HighlightRequestedEventHandler IDropTargetSubject.HighlightRequested
        {
            add => workspaceViewAdapter.HighlightRequested += value;
            remove => workspaceViewAdapter.HighlightRequested -= value;
        }

        event DragLeaveRequestedEventHandler IDropTargetSubject.DragLeaveRequested
        {
            add => workspaceViewAdapter.DragLeaveRequested += value;
            remove => workspaceViewAdapter.DragLeaveRequested -= value;
        }

        event DropRequestedEventHandler IDropTargetSubject.DropRequested
        {
            add => workspaceViewAdapter.DropRequested += value;
            remove => workspaceViewAdapter.DropRequested -= value;
        }

        public override event DragDropRequestedEventHandler DragDropRequested
        {
            add => workspaceViewAdapter.DragDropRequested += value;
            remove => workspaceViewAdapter.DragDropRequested -= value;
        }

        /// <summary>
        /// Selection, edited-object, text-selection, scroll and zoom events never fire here;
        /// subscriptions are no-ops.
        /// </summary>
        event Action<string[]> IEditorWithSelectionView.SelectionChanged
        {
            add { }
            remove { }
        }

        event Action<string> IWebView.ObjectInEditionChanged
        {
            add { }
            remove { }
        }

        event Action<TextSelection> IWebView.TextSelectionChanged
        {
            add { }
            remove { }
        }

        event Action IEditorView.ScrollPositionChanged
        {
            add { }
            remove { }
        }

        event Action IEditorView.ZoomInRequested
        {
            add { }
            remove { }
        }

        event Action IEditorView.ZoomOutRequested
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Forwards to the workspace's Ready event, matching IsViewLoaded, which reads
        /// workspaceView.IsReady.
        /// </summary>
        event Action IWebView.ViewLoaded
        {
            add => workspaceView.Ready += value;
            remove => workspaceView.Ready -= value;
        }

        event Func<string, ViewTooltipData?> IWebView.TooltipRequested
        {
            add => workspaceViewAdapter.TooltipRequested += value;
            remove => workspaceViewAdapter.TooltipRequested -= value;
        }

        event Func<ServiceStudio.View.Notifications.Notification[]> IWebView.NotificationsRequested
        {
            add => workspaceViewAdapter.NotificationsRequested += value;
            remove => workspaceViewAdapter.NotificationsRequested -= value;
        }

        event Action<Guid> IWebView.NotificationDismissRequested
        {
            add => workspaceViewAdapter.NotificationDismissRequested += value;
            remove => workspaceViewAdapter.NotificationDismissRequested -= value;
        }

        event Action<Guid> IWebView.NotificationActionClicked
        {
            add => workspaceViewAdapter.NotificationActionClicked += value;
            remove => workspaceViewAdapter.NotificationActionClicked -= value;
        }

        /// <summary>
        /// Refreshes notifications through the adapter, the same object that serves the
        /// notification events above.
        /// </summary>
        void IWebView.RefreshNotifications()
        {
            workspaceViewAdapter.RefreshNotifications();
        }

        /// <summary>
        /// Activating the aggregator means giving keyboard focus to the hosted workspace view.
        /// </summary>
        public override void Activate()
        {
            workspaceView.Focus();
        }

        /// <summary>
        /// The flag is set before anything is torn down, so IsDisposed already reads true while the
        /// workspace and dispatcher are being disposed. The cast requires the injected dispatcher
        /// to implement IDisposable; otherwise it throws InvalidCastException after the workspace
        /// has already been disposed.
        /// </summary>
        public override void Dispose()
        {
            isDisposed = true;

            workspaceView.Dispose();
            ((IDisposable)contextualDispatcher).Dispose();
        }

        /// <summary>
        /// Presenter context is served by the workspace adapter through PresenterContextRequested,
        /// not by this view, so a direct call throws.
        /// </summary>
        public override PresenterContext GetPresenterContext()
        {
            throw new InvalidOperationException("Not supposed to be called");
        }

        /// <summary>
        /// UI element lookup and focus for pointer targets, values and focus are all resolved by
        /// the workspace adapter.
        /// </summary>
        public override PointerTarget TryGetUIElementPointerTarget(string element, PointerTargetType targetType)
        {
            return workspaceViewAdapter.TryGetUIElementPointerTarget(element, targetType);
        }

        public override string TryGetUIElementValue(string element)
        {
            return workspaceViewAdapter.TryGetUIElementValue(element);
        }

        public override void FocusUIElement(string element)
        {
            workspaceViewAdapter.FocusUIElement(element);
        }

        /// <summary>
        /// Context menus belong to the workspace; both ShowContextMenu overloads throw.
        /// </summary>
        void IWebView.ShowContextMenu(IEnumerable<InteractionItem> contextMenuItems)
        {
            throw new InvalidOperationException("Not supposed to be called");
        }

        /// <summary>
        /// The constructor has already loaded the XAML and workspace, so an explicit Load always
        /// throws.
        /// </summary>
        void IWebView.Load()
        {
            throw new InvalidOperationException("WorkspaceView is already loaded");
        }

        /// <summary>
        /// Binary content for an owner object is stored in, and resolved from, the hosted workspace
        /// view's binary store.
        /// </summary>
        void IWebView.SaveInBinaryStore<TOwner>(TOwner objId, byte[] binaryContent, string extension)
        {
            workspaceView.BinaryStore.StoreContent(objId, binaryContent, extension);
        }

        string IWebView.GetBinaryPath(byte[] binaryContent)
        {
            return workspaceView.BinaryStore.GetBinaryPath(binaryContent);
        }

        void IWebView.ShowContextMenu(IEnumerable<InteractionItem> contextMenuItems, double x, double y, double token)
        {
            throw new InvalidOperationException("Not supposed to be called");
        }

        /// <summary>
        /// Handlers do not run on the caller's stack. The invocation is posted to the contextual
        /// dispatcher for whatever frame is current at posting time, and args is captured by the
        /// lambda until then.
        /// </summary>
        public override void RaiseCommandLineRequested(string[] args)
        {
            contextualDispatcher.Post(() =>
            {
                commandLineRequested?.Invoke(args);
            }, contextualDispatcher.CurrentFrameId);
        }

        /// <summary>
        /// Both overloads pass straight to the contextual dispatcher; the synchronous and idle-time
        /// choices are decided there.
        /// </summary>
        public override void ExecuteInContext(Action action, bool executeSynchronously, bool executeWhenTopLevelIsIdle)
        {
            contextualDispatcher.ExecuteInContext(action, executeSynchronously, executeWhenTopLevelIsIdle);
        }

        public override Task ExecuteInContext(Action action, bool executeWhenTopLevelIsIdle)
        {
            return contextualDispatcher.ExecuteInContext(action, executeWhenTopLevelIsIdle);
        }

        /// <summary>
        /// Runs the action through the workspace adapter's view execution path and returns its
        /// task.
        /// </summary>
        Task IWebView.AsyncExecuteInView(Action action)
        {
            return workspaceViewAdapter.AsyncExecuteInView(action);
        }

        /// <summary>
        /// Has no browser to forward edition shortcuts to, so the call returns without acting.
        /// </summary>
        public void ExecuteEditionCommandInBrowser(ShortcutKey shortcutKey)
        {
        }

        /// <summary>
        /// Image export is handled by the hosted workspace view. Each of these three members casts
        /// its View to IExportableToImageView, and the cast throws if that view does not implement
        /// it.
        /// </summary>
        void IExportableToImageView.RequestImage(ImageFileType imageType)
        {
            ((IExportableToImageView)workspaceView.View).RequestImage(imageType);
        }

        string IExportableToImageView.TryGetImage()
        {
            return ((IExportableToImageView)workspaceView.View).TryGetImage();
        }

        void IExportableToImageView.CancelImageRequest()
        {
            ((IExportableToImageView)workspaceView.View).CancelImageRequest();
        }
    }
}
