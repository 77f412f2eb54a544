/*
 * Hosts a web view in a guided-tour dialog that can point at a target element, and exposes that
 * window through the dialog, editor and standalone view interfaces the presenter layer calls. The
 * main constructor creates a separate contextual dispatcher, shares it with the inner React view,
 * and later posts the presenter's Closed and Closing handlers through that dispatcher on the frame
 * captured at construction. Closing takes two passes: the first close request is cancelled while
 * the Closing handlers run, and the window calls Close again only if no handler cancelled. Most
 * interface members queue their work on the Avalonia UI thread, and many members are empty or
 * throw NotSupportedException.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.ViewImplementation;
using BridaNia.GuidedTour.ViewImplementation.DialogWindow;
using ServiceStudio.Presenter;
using ServiceStudio.Common;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;
using ServiceStudio.CrashAPI;
using DispatcherProps = ServiceStudio.WebViewImplementation.ContextualDispatcher.DispatcherProps;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static Avalonia.Threading.Dispatcher;
using static BridaNia.GuidedTour.Framework.GuidedTourPointer;
using static ServiceStudio.CrashAPI.Safe;
using static ServiceStudio.CrashAPI.ExceptionType;
using static ServiceStudio.CrashAPI.ExecutionExtensions;

namespace ServiceStudio.WebViewImplementation;

internal class GuidedTourDialogWindow : BaseGuidedTourDialogWindow, IGuidedTourDialogWindowView
{
    private readonly AbstractExtendedTopLevelView parentView;
    private readonly AbstractExtendedTopLevelView topLevelView;
    private readonly IExtendedWebView innerView;
    /// <summary>
    /// Captured once at construction; every post to the contextual dispatcher targets this frame.
    /// </summary>
    private readonly Guid contextualDispatcherFrameId;
    private readonly global::ContextualDispatcher.IContextualDispatcher contextualDispatcher;
    private readonly IDialogConfiguration dialogConfiguration;


    /// <summary>
    /// Becomes true when a close attempt starts and stays true unless the attempt is cancelled. It
    /// is reported as both IsClosingOrClosed and IsDisposed, and it stops the Closing handlers from
    /// running again on the follow-up Close call.
    /// </summary>
    private bool isClosingOrClosed;
    /// <summary>
    /// Set by Close(bool) before the window closes and passed to Closing handlers through
    /// ClosingEventArgs.
    /// </summary>
    private bool dialogResult;
    private string caption = string.Empty;
    /// <summary>
    /// Backing delegates for the IStandaloneEditorView Closed and Closing events, which are added
    /// to and removed from through the explicit event accessors below.
    /// </summary>
    private Action closed;
    private Action<ClosingEventArgs> closing;
    private Func<IEnumerable<TopMenu>> topMenusRequested;
    private Func<InteractionType, IEnumerable<InteractionItem>> menuItemsRequested;

    public GuidedTourDialogWindow()
        : base() { }
    public GuidedTourDialogWindow(Window window)
        : base(window) { }

    public GuidedTourDialogWindow(Window owner, GuidedTourPointerType pointerType = GuidedTourPointerType.None)
        : base(owner, pointerType) { }

#pragma warning disable IDE0060 // Remove unused parameter
    /// <summary>
    /// The owner passed on is the first AggregatorWindow among topLevelView's logical ancestors, or
    /// null if there is none. A feature flag picks the pointer style: an arrow pointer with the
    /// dialog attached when the flag is set, a coach-mark pointer when it is not.
    /// </summary>
    public GuidedTourDialogWindow(IExtendedWebView dialogView, AbstractExtendedTopLevelView topLevelView, string windowTitle, IDialogConfiguration dialogConfiguration)
        : this(topLevelView.GetLogicalAncestors().OfType<AggregatorWindow>().FirstOrDefault(),
              ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.PGE_GuidedTourArrowPointersDefault ? GuidedTourPointerType.ArrowPointerWithDialogAttached : GuidedTourPointerType.CoachMarkDialogPointer)
#pragma warning restore IDE0060 // Remove unused parameter
    {
        parentView = topLevelView;
        innerView = dialogView;
        this.dialogConfiguration = dialogConfiguration;
        this.topLevelView = topLevelView;

        // The frame id is read straight after the dispatcher is created, so later posts go to the
        // dispatcher's starting frame.
        contextualDispatcher = global::ContextualDispatcher.Factory.CreateDispatcher("guided-tour-dialog", DispatcherProps.Instance);
        contextualDispatcherFrameId = contextualDispatcher.CurrentFrameId;

        // The inner React view inherits the same dispatcher and frame that this window uses to
        // raise its events.
        innerView.ReactView.SetInheritedContextualDispatcher(contextualDispatcher, contextualDispatcherFrameId);

        Title = windowTitle;
        Content = innerView.ReactView;
        // When the parent window starts closing, this dialog queues its own Close instead of
        // closing inside the parent's handler.
        ParentWindow.Closing += OnParentWindowClosing;
        ((IWebView)innerView).ViewLoaded += OnViewLoaded;

        // Copies the window's SizeToContent setting onto the React view.
        innerView.ReactView.AdjustSizeToContent = this.SizeToContent;

    }

    private void OnViewLoaded()
    {
        // Recomputes the pointer and dialog placement after the inner view reports that it has
        // loaded.
        UIThread.AsyncExecuteInUIThread(RefreshPointerAndDialogPosition);
    }

    private void OnParentWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        UIThread.AsyncExecuteInUIThread(Close);
    }

    protected override void OnOpened(EventArgs e)
    {
        base.OnOpened(e);

        // Focus is moved into the web view only when the window opens activated. It is posted at
        // Background priority, so it runs after queued work of higher priority.
        if (ShowActivated)
        {
            Dispatcher.UIThread.Post(() =>
            {
                innerView.ReactView.Focus(Avalonia.Input.NavigationMethod.Unspecified);
            }, DispatcherPriority.Background);
        }
    }

    protected override void OnClosed(EventArgs e)
    {
        if (closed != null)
        {
            // Closed handlers run on the contextual dispatcher's captured frame. Nothing is posted
            // when no handler is subscribed.
            contextualDispatcher.Post(closed, contextualDispatcherFrameId, false, false);
        }
        base.OnClosed(e);
    }

    protected override void OnClosing(WindowClosingEventArgs e)
    {
        // The flag is set before the base Closing logic runs, so code that checks it during that
        // logic sees a close in progress. Afterwards it holds true only if the base did not
        // cancel.
        var previouslyClosingOrClosed = isClosingOrClosed;
        isClosingOrClosed = true;
        try
        {
            base.OnClosing(e);
        }
        finally
        {
            isClosingOrClosed = !e.Cancel;
        }

        // Trace: on the first Close, previouslyClosingOrClosed is false and a handler exists, so
        // the close is cancelled and the handlers are posted. If no handler sets args.Cancel, the
        // continuation sets the flag to true and calls Close again. On that second pass
        // previouslyClosingOrClosed is true, the close is not intercepted, and the window closes.
        if (!(e.Cancel || closing == null) && !previouslyClosingOrClosed)
        {
            e.Cancel = true;

            // Disable the view so the user can't interact with it while it's closing
            IsEnabled = false;

            // Cancel starts as false. A Closing handler vetoes the close by setting args.Cancel.
            var args = new ClosingEventArgs(false, dialogResult);
            contextualDispatcher
                .Post(() => closing(args), contextualDispatcherFrameId, false, false)
                .ContinueWith(t =>
                {
                    // Runs on the synchronization context captured in OnClosing. The view is
                    // re-enabled whatever the outcome. If a handler faulted, the window stays open
                    // even when the flag ends up true.
                    IsEnabled = true;
                    isClosingOrClosed = !args.Cancel;
                    if (!t.IsFaulted && isClosingOrClosed)
                    {
                        Close();
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }

    #region Unused events
    /// <summary>
    /// Subscriptions are ignored, so this event never fires.
    /// </summary>
    public event Func<BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey, bool> ShouldBeHandledByNativeMenu { add { } remove { } }
#endregion

    #region IDialogWindowView

    bool IDialogWindowView.IsViewLoaded => throw new NotSupportedException();

    int IDialogWindowView.Top
    {
        // Getters return the result of ExecuteInUIThread, while setters are only queued. A read
        // made straight after a write may therefore still return the old value.
        get => UIThread.ExecuteInUIThread(() => this.Position.Y);
        // Only Y is replaced. X is read when the queued action runs, not when the setter is
        // called.
        set => UIThread.AsyncExecuteInUIThread(() => this.Position = new PixelPoint(this.Position.X, value));
    }

    int IDialogWindowView.Left
    {
        get => UIThread.ExecuteInUIThread(() => this.Position.X);
        set => UIThread.AsyncExecuteInUIThread(() => this.Position = new PixelPoint(value, this.Position.Y));
    }

    int IDialogWindowView.Width
    {
        // The cast truncates the fraction, so a width of 300.7 is reported as 300.
        get => UIThread.ExecuteInUIThread(() => (int)this.Width);
        set => UIThread.AsyncExecuteInUIThread(() => this.Width = value);
    }

    int IDialogWindowView.Height
    {
        get => UIThread.ExecuteInUIThread(() => (int)this.Height);
        set => UIThread.AsyncExecuteInUIThread(() => this.Height = value);
    }

    bool IDialogWindowView.IsTopmost
    {
        get => UIThread.ExecuteInUIThread(() => Topmost);
        set => UIThread.AsyncExecuteInUIThread(() => Topmost = value);
    }
    /// <summary>
    /// Read directly from the field, without going to the UI thread.
    /// </summary>
    bool IDialogWindowView.IsClosingOrClosed => isClosingOrClosed;
    public IWebView InnerView => innerView;

    void IDialogWindowView.EnableClose()
    {
        throw new NotSupportedException();
    }

    void IDialogWindowView.DisableClose()
    {
        throw new NotSupportedException();
    }

    #endregion

    #region IEditorView

    /// <summary>
    /// The editor state is fixed: no zoom, no scrolling and never read-only. Setters discard their
    /// values.
    /// </summary>
    bool IEditorView.ReadOnlyMode { get => false; set { } }
    double IEditorView.ZoomValue { get => 1.0; set { } }
    double IEditorView.HorizontalScrollPosition { get => 0; set { } }
    double IEditorView.VerticalScrollPosition { get => 0; set { } }
    bool IEditorView.HasHorizontalScroll => false;
    bool IEditorView.HasVerticalScroll => false;

    event Action IEditorView.ScrollPositionChanged { add { } remove { } }
    event Action IEditorView.ZoomInRequested { add { } remove { } }
    event Action IEditorView.ZoomOutRequested { add { } remove { } }

    #endregion

    #region IView
    ServiceStudio.Model.Icon IView.Icon
    {
        set
        {
            // Empty icons are skipped. An error while loading the large image is handled silently
            // under the UI exception type instead of being thrown.
            if (!value.IsEmpty())
            {
                UIThread.AsyncExecuteInUIThread(() =>
                    this.Icon = Safe
                        .Function(() => new WindowIcon(Images.GetBinaryStream(value, ImageSize.Large)))
                        .ExecuteWithSilentErrorHandling("GuidedTourDialogWindow::Icon - GetBinaryStream", UI)!
                );
            }
        }
    }

    string IView.Caption
    {
        get => caption;
        set
        {
            // The field is updated at once, so the getter returns the new caption even before the
            // queued Title change has run.
            caption = value;
            UIThread.AsyncExecuteInUIThread(() => Title = value);
        }
    }

    /// <summary>
    /// Reports disposed as soon as a close attempt has not been cancelled, not only after the
    /// window has actually closed.
    /// </summary>
    bool IView.IsDisposed => isClosingOrClosed;

    event Action IDialogWindowView.ViewLoaded { add { } remove { } }

    event Action IView.Activated { add { } remove { } }
    event Func<ShortcutKey, bool> IView.KeyPressed { add { } remove { } }
    event Func<IEnumerable<InteractionItem>> IView.ContextMenuOpening { add { } remove { } }
    event Action IView.ContextMenuOpened { add { } remove { } }
    event Action IView.ContextMenuClosed { add { } remove { } }
    event Action IView.TextSelectionStarted { add { } remove { } }
    event Action IView.TextSelectionEnded { add { } remove { } }
    event DragStartRequestedEventHandler IView.DragStartRequested { add { } remove { } }
    event DragDropRequestedEventHandler IView.DragDropRequested { add { } remove { } }
    event Func<PresenterContext> IView.PresenterContextRequested { add { } remove { } }
    event Action IView.ViewStateChanged { add { } remove { } }

    #endregion

    #region IStandaloneEditorView

    event Action IStandaloneEditorView.Closed
    {
        add => closed += value;
        remove => closed -= value;
    }
    event Action<ClosingEventArgs> IStandaloneEditorView.Closing
    {
        add => closing += value;
        remove => closing -= value;
    }

    void IView.Activate()
    {
        UIThread.AsyncExecuteInUIThread(() => Focus(Avalonia.Input.NavigationMethod.Unspecified));
    }

    void IStandaloneEditorView.Close()
    {
        UIThread.AsyncExecuteInUIThread(Close);
    }

    void IStandaloneEditorView.Display(Action callback)
    {
        // Shows the window through the base ShowWindow, queued on the UI thread.
        UIThread.AsyncExecuteInUIThread(ShowWindow);
    }

    bool IStandaloneEditorView.DisplayModal(bool isTrueModal, ExecutionBehavior behavior)
    {
        throw new NotSupportedException();
    }

    public void DisplayStandalone()
    {
        throw new NotSupportedException();
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Dispose, ForceClose and IStandaloneEditorView.Close all queue the same Close, so each of
    /// them still goes through the Closing handler interception in OnClosing.
    /// </summary>
    void IDisposable.Dispose()
    {
        UIThread.AsyncExecuteInUIThread(Close);
    }

    void IStandaloneEditorView.ForceClose()
    {
        UIThread.AsyncExecuteInUIThread(Close);
    }

    public void ExecuteEditionCommandInBrowser(ShortcutKey shortcutKey)
    {
    }

    PresenterContext IView.GetPresenterContext()
    {
        throw new NotSupportedException();
    }

    void IStandaloneEditorView.Restore()
    {
        UIThread.AsyncExecuteInUIThread(() =>
        {
            // Only a maximized window is returned to Normal. Minimized and normal windows are left
            // as they are.
            if (WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
            }
        });
    }

    void IStandaloneEditorView.Close(bool result)
    {
        UIThread.AsyncExecuteInUIThread(() =>
        {
            // dialogResult is stored before Close so that OnClosing can pass it to the handlers.
            // Avalonia's Close(object) also uses the bool as the window's dialog result.
            dialogResult = result;
            Close(result);
        });
    }

    /// <summary>
    /// Same as calling Close(true).
    /// </summary>
    void IStandaloneEditorView.CloseWithSuccess()
    {
        ((IStandaloneEditorView)this).Close(true);
    }

    #endregion

    #region IDialogWindowView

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

    event Action IDialogWindowView.PopInClicked { add { } remove { } }

    #endregion

    #region IView Members

    PointerTarget IView.TryGetUIElementPointerTarget(string element, PointerTargetType targetType)
    {
        throw new NotSupportedException();
    }

    string IView.TryGetUIElementValue(string element)
    {
        throw new NotSupportedException();
    }

    void IView.FocusUIElement(string element)
    {
        throw new NotSupportedException();
    }
    #endregion

    void IGuidedTourDialogWindowView.PointToTarget(PointerTarget target, GuidedTourPointer pointerInfo)
    {
        UIThread.AsyncExecuteInUIThread(() =>
             {
                 // Only UIPointerTarget instances are accepted, and any other type throws at the
                 // cast. A null target casts to null and returns without moving anything.
                 var webViewAvaloniaPointerTarget = (UIPointerTarget)target;
                 if (webViewAvaloniaPointerTarget is null || target is null)
                 {
                     return;
                 }

                 // Copies the offsets and edge centres into the framework's target type. The
                 // dialog and pointer are placed first and the pointer is shown afterwards, so it
                 // appears at its new position.
                 var guidedTourViewPointerTarget = new GuidedTourPointerTarget()
                 {
                     IsInitialized = webViewAvaloniaPointerTarget.IsInitialized,
                     LeftOffset = webViewAvaloniaPointerTarget.LeftOffset,
                     TopOffset = webViewAvaloniaPointerTarget.TopOffset,
                     CenterRight = webViewAvaloniaPointerTarget.CenterRight,
                     CenterLeft = webViewAvaloniaPointerTarget.CenterLeft,
                     CenterBottom = webViewAvaloniaPointerTarget.CenterBottom,
                     CenterTop = webViewAvaloniaPointerTarget.CenterTop
                 }; 
                SetDialogAndPointerPosition(pointerInfo, guidedTourViewPointerTarget);
                ShowActivePointer();
            });
    }

    void IGuidedTourDialogWindowView.SetDialogPosition(GuidedTourDialogPosition newDialogPosition)
    {
        UIThread.AsyncExecuteInUIThread(() =>
             {
                // Moves the dialog to the requested startup location on the UI thread.
                SetDialogStartupLocation(newDialogPosition);
            });
    }

    void IGuidedTourDialogWindowView.RefreshDialogAndPointerPosition()
    {
        UIThread.AsyncExecuteInUIThread(RefreshPointerAndDialogPosition);
    }

    /// <summary>
    /// Exposes the pointer that the base window currently has active.
    /// </summary>
    GuidedTourPointer IGuidedTourDialogWindowView.ActivePointer => base.ActivePointer;
}
