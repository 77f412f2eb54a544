/*
 * Hosts the top-level views as tabs of one TabControl for presenters that call from other threads.
 * Most members marshal onto the Avalonia UI thread: synchronously when they return a value or must
 * finish first, and by posting otherwise. A tab is found by reference to its content view, so each
 * view has at most one tab. Module tabs are kept before the Forge tab. Closing is a two-pass
 * exchange guarded by closeAccepted and closeInProgress, with the Closing handlers run on a pool
 * thread between the passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Threading;
using BridaNia.GuidedTour.Framework;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;
using Factory = ContextualDispatcher.Factory;
using IContextualDispatcher = ContextualDispatcher.IContextualDispatcher;
using DispatcherProps = ServiceStudio.WebViewImplementation.ContextualDispatcher.DispatcherProps;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The IDE's main window: one tab per top-level view (the server page first, then the module tabs
    /// and the Forge browser). Module tabs run on the window's contextual dispatcher, or on one of
    /// their own when asked. Closing asks the presenter first (Closing, off the UI thread, so that it
    /// can close the module tabs); only a close it accepts goes through.
    /// </summary>
    internal class AggregatorWindow : BaseWindow, IAggregatorWindowView
    {
        private readonly TabControl tabs;
        private readonly IContextualDispatcher contextualDispatcher;
        /// <summary>
        /// Null until CreateBridaNiaBrowserView runs. Once set, InsertAggregator places module tabs
        /// no later than its index.
        /// </summary>
        private TabItem bridaNiaBrowserTab;
        /// <summary>
        /// Kept apart from the tab, so a visibility chosen before the tab exists is applied when
        /// CreateBridaNiaBrowserView creates it.
        /// </summary>
        private bool isBridaNiaBrowserTabHeaderVisible;
        /// <summary>
        /// Set only after every Closing handler has agreed. It lets the following Close pass
        /// through OnClosing instead of being cancelled again.
        /// </summary>
        private bool closeAccepted;
        /// <summary>
        /// True while the Closing handlers run, so close requests made meanwhile are cancelled
        /// without asking the handlers a second time.
        /// </summary>
        private bool closeInProgress;
        private bool isDisposed;

        public AggregatorWindow(ServiceStudio.UserSettings.WindowState windowState) : base(windowState)
        {
            // Shared by every module view created without a dispatcher of its own
            // (CreateAggregatorView with false).
            contextualDispatcher = Factory.CreateDispatcher("aggregator-window", DispatcherProps.Instance);
            tabs = new TabControl { TabStripPlacement = Dock.Top };
            tabs.SelectionChanged += (_, _) =>
            {
                // Only a tab whose content is an ITopLevelView raises SelectedViewChanged. A
                // cleared selection raises nothing.
                if (tabs.SelectedItem is TabItem { Content: ITopLevelView view })
                {
                    SelectedViewChanged?.Invoke(view);
                }
            };
            Content = tabs;
            RefreshExtendClientAreaChromeHints(true);
            Activated += (_, _) => activated?.Invoke();
        }

        #region Tabs

        public ITopLevelView SelectedView
        {
            // ExecuteInUIThread blocks a calling thread until the UI thread answers, so callers on
            // other threads read the current selection.
            get => Dispatcher.UIThread.ExecuteInUIThread(() => (tabs.SelectedItem as TabItem)?.Content as ITopLevelView);
            set => Dispatcher.UIThread.ExecuteInUIThread(() =>
            {
                // A view that has no tab, or null, leaves the selection unchanged.
                var tab = FindTab(value);
                if (tab != null)
                {
                    tabs.SelectedItem = tab;
                }
            });
        }

        public IAggregatorView CreateAggregatorView(bool createNewThreadForNewAggregator = false)
        {
            return Dispatcher.UIThread.ExecuteInUIThread(() =>
            {
                // Either each call gets a new dispatcher, or all calls share the window's
                // dispatcher. The view is not placed in a tab here; InsertAggregator does that.
                var dispatcher = createNewThreadForNewAggregator
                    ? Factory.CreateDispatcher("aggregator", DispatcherProps.Instance)
                    : contextualDispatcher;
                return (IAggregatorView)new AggregatorView(new TabHeaderInfo(), dispatcher, dispatcher.CurrentFrameId);
            });
        }

        public IServerPageTopLevelView CreateServerView()
        {
            return Dispatcher.UIThread.ExecuteInUIThread(() =>
            {
                var header = new TabHeaderInfo();
                var view = new ServerPageTopLevelView(header);
                // The server tab always goes to index 0 and is selected, which shifts the module
                // and Forge tabs one place right.
                tabs.Items.Insert(0, CreateTab(header, view));
                tabs.SelectedIndex = 0;
                return (IServerPageTopLevelView)view;
            });
        }

        public IBridaNiaBrowserView CreateBridaNiaBrowserView(Uri forgeAddress)
        {
            return Dispatcher.UIThread.ExecuteInUIThread(() =>
            {
                var header = new TabHeaderInfo();
                var view = new BridaNiaBrowserView(header, forgeAddress);
                bridaNiaBrowserTab = CreateTab(header, view);
                bridaNiaBrowserTab.IsVisible = isBridaNiaBrowserTabHeaderVisible;
                tabs.Items.Add(bridaNiaBrowserTab);
                return (IBridaNiaBrowserView)view;
            });
        }

        public bool IsBridaNiaBrowserTabHeaderVisible
        {
            get => isBridaNiaBrowserTabHeaderVisible;
            set
            {
                // The field is written at once on the calling thread, so the getter reflects the
                // new value before the posted update reaches the tab. If the tab does not exist
                // yet, only the field matters.
                isBridaNiaBrowserTabHeaderVisible = value;
                Dispatcher.UIThread.AsyncExecuteInUIThread(() =>
                {
                    if (bridaNiaBrowserTab != null)
                    {
                        bridaNiaBrowserTab.IsVisible = value;
                    }
                });
            }
        }

        public void RemoveAggregator(IAggregatorView aggregatorView)
        {
            Dispatcher.UIThread.ExecuteInUIThread(() =>
            {
                var tab = FindTab(aggregatorView);
                if (tab != null)
                {
                    tabs.Items.Remove(tab);
                    // Clearing Content detaches the view from the dropped TabItem, so a later
                    // InsertAggregator can host the same view in a fresh tab.
                    tab.Content = null;
                }
            });
        }

        /// <summary>
        /// A null index puts the tab after the other module tabs (before the Forge tab).
        /// </summary>
        public void InsertAggregator(IAggregatorView aggregatorView, int? index)
        {
            Dispatcher.UIThread.ExecuteInUIThread(() =>
            {
                // Inserting a view that already has a tab does nothing, not even selecting it.
                if (FindTab(aggregatorView) != null)
                {
                    return;
                }
                var view = (AggregatorView)aggregatorView;
                var tab = CreateTab(view.TabHeader, view);
                // With tabs [server, A, B, Forge], end is 3: a null index gives 3 (just before
                // Forge), 10 clamps to 3, and -1 clamps to 0, ahead of the server tab. Without a
                // Forge tab, end is the item count.
                var end = bridaNiaBrowserTab != null ? tabs.Items.IndexOf(bridaNiaBrowserTab) : tabs.Items.Count;
                tabs.Items.Insert(Math.Clamp(index ?? end, 0, end), tab);
                tabs.SelectedItem = tab;
            });
        }

        public void MoveAggregator(IAggregatorView aggregatorView, int targetIndex)
        {
            Dispatcher.UIThread.ExecuteInUIThread(() =>
            {
                var tab = FindTab(aggregatorView);
                if (tab == null)
                {
                    return;
                }
                // Removing the selected tab moves the selection elsewhere, so it is remembered and
                // restored after the reinsert.
                var wasSelected = ReferenceEquals(tabs.SelectedItem, tab);
                tabs.Items.Remove(tab);
                // The clamp uses the item count after removal and does not stop at the Forge tab.
                // With [server, A, Forge], moving A to 5 gives [server, Forge, A].
                tabs.Items.Insert(Math.Clamp(targetIndex, 0, tabs.Items.Count), tab);
                if (wasSelected)
                {
                    tabs.SelectedItem = tab;
                }
            });
        }

        public int GetTopLevelViewTabIndex(ITopLevelView view)
        {
            return Dispatcher.UIThread.ExecuteInUIThread(() =>
            {
                var tab = FindTab(view);
                // Returns -1 when the view has no tab.
                return tab != null ? tabs.Items.IndexOf(tab) : -1;
            });
        }

        private TabItem FindTab(ITopLevelView view)
        {
            return view == null ? null : tabs.Items.OfType<TabItem>().FirstOrDefault(t => ReferenceEquals(t.Content, view));
        }

        private static TabItem CreateTab(TabHeaderInfo header, Control view)
        {
            var caption = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
            // Each binding uses the header as its source, so caption, icon and icon visibility
            // follow changes to the TabHeaderInfo properties.
            caption.Bind(TextBlock.TextProperty, new Binding(nameof(TabHeaderInfo.Caption)) { Source = header });
            var icon = new Avalonia.Controls.Image { Width = 16, Height = 16, Margin = new Avalonia.Thickness(0, 0, 4, 0) };
            icon.Bind(Avalonia.Controls.Image.SourceProperty, new Binding(nameof(TabHeaderInfo.ImageSource)) { Source = header });
            icon.Bind(IsVisibleProperty, new Binding(nameof(TabHeaderInfo.ImageVisibility)) { Source = header });
            var close = new Button { Content = "×", Padding = new Avalonia.Thickness(4, 0), Margin = new Avalonia.Thickness(6, 0, 0, 0) };
            // The close button and pointer hover only call back into the header, which runs
            // whatever handlers the view registered; with none registered, nothing happens.
            close.Click += (_, _) => header.RequestClose();
            var panel = new StackPanel { Orientation = Orientation.Horizontal, Children = { icon, caption, close } };
            panel.PointerEntered += (_, _) => header.RequestToolTip();
            return new TabItem { Header = panel, Content = view };
        }

        #endregion

        #region Geometry

        /// <summary>
        /// Left and Top are in screen pixels (Position). Width and Height are Bounds in
        /// device-independent units, truncated to int; Scaling gives the ratio between the two.
        /// </summary>
        int IAggregatorWindowView.Left => Dispatcher.UIThread.ExecuteInUIThread(() => Position.X);

        int IAggregatorWindowView.Top => Dispatcher.UIThread.ExecuteInUIThread(() => Position.Y);

        int IAggregatorWindowView.Width => Dispatcher.UIThread.ExecuteInUIThread(() => (int)Bounds.Width);

        int IAggregatorWindowView.Height => Dispatcher.UIThread.ExecuteInUIThread(() => (int)Bounds.Height);

        public double Scaling => Dispatcher.UIThread.ExecuteInUIThread(() => RenderScaling);

        public bool IsMaximized => Dispatcher.UIThread.ExecuteInUIThread(() => WindowState == Avalonia.Controls.WindowState.Maximized);

        bool IAggregatorWindowView.IsActive => Dispatcher.UIThread.ExecuteInUIThread(() => IsActive);

        public void Restore()
        {
            Dispatcher.UIThread.AsyncExecuteInUIThread(() =>
            {
                // Only a minimized window is set back to Normal; a maximized one stays maximized
                // before activation.
                if (WindowState == Avalonia.Controls.WindowState.Minimized)
                {
                    WindowState = Avalonia.Controls.WindowState.Normal;
                }
                Activate();
            });
        }

        void IAggregatorWindowView.Show() => Dispatcher.UIThread.ExecuteInUIThread(Show);

        /// <summary>
        /// Posted, not waited for, so the caller does not block while OnClosing and the Closing
        /// handlers run.
        /// </summary>
        void IAggregatorWindowView.Close() => Dispatcher.UIThread.AsyncExecuteInUIThread(Close);

        #endregion

        #region Closing

        public event Action OpenNotificationsHubRequested;
        public event Action<ITopLevelView> SelectedViewChanged;
        public event Func<InteractionType, IEnumerable<InteractionItem>> GetMenuItems;
        /// <summary>
        /// Every handler must return true for the window to close; no handlers at all counts as
        /// consent.
        /// </summary>
        public event Func<CancellationToken, bool> Closing;
        public event Action ClosureCanceled;
        public event Action ShutdownRequested;
        public event Action ShutdownCancelled;

        /// <summary>
        /// The first close is refused and the presenter is asked off the UI thread; when it agrees the
        /// window closes for real, else ClosureCanceled and ShutdownCancelled are raised.
        /// </summary>
        protected override void OnClosing(WindowClosingEventArgs e)
        {
            // If the base handler already cancelled, nothing is asked. Once closeAccepted is set,
            // the close goes through untouched.
            base.OnClosing(e);
            if (e.Cancel || closeAccepted)
            {
                return;
            }
            // The first pass is always cancelled, including while an earlier check is still
            // running.
            e.Cancel = true;
            if (closeInProgress)
            {
                return;
            }
            closeInProgress = true;
            // The handlers are called one by one through GetInvocationList, because invoking a
            // multicast Func yields only the last result. All stops at the first false, so the
            // later handlers are never called.
            var handlers = Closing;
            // Running the handlers on a pool thread leaves the UI thread free to serve the
            // ExecuteInUIThread calls they make meanwhile.
            Task.Run(() => handlers == null || handlers.GetInvocationList().Cast<Func<CancellationToken, bool>>().All(h => h(CancellationToken.None)))
                .ContinueWith(task => Dispatcher.UIThread.Post(() =>
                {
                    closeInProgress = false;
                    // The result is read only on RanToCompletion. A faulted task counts as a
                    // refusal, and its first inner exception is passed on to the
                    // unhandled-exception handler.
                    if (task.Status == TaskStatus.RanToCompletion && task.Result)
                    {
                        closeAccepted = true;
                        // Close re-enters OnClosing with closeAccepted set, so this time it is not
                        // cancelled.
                        Close();
                    }
                    else
                    {
                        ClosureCanceled?.Invoke();
                        ShutdownCancelled?.Invoke();
                        if (task.Exception != null)
                        {
                            ServiceStudio.View.ViewImplementationProvider.TriggerUnhandledExceptionEventHandler(task.Exception.InnerException);
                        }
                    }
                }));
        }

        /// <summary>
        /// The tabs read the clipboard when they paste; nothing in the window itself depends on it.
        /// </summary>
        public void OnClipboardChanged()
        {
        }

        #endregion

        #region IView

        /// <summary>
        /// Holds the subscribers of IView.Activated; the constructor raises them from the window's
        /// Activated event.
        /// </summary>
        private Action activated;

        /// <summary>
        /// The icon setter ignores the value.
        /// </summary>
        Icon IView.Icon { set { } }

        string IView.Caption
        {
            get => Dispatcher.UIThread.ExecuteInUIThread(() => Title);
            set => Dispatcher.UIThread.AsyncExecuteInUIThread(() => Title = value);
        }

        void IView.Activate() => Dispatcher.UIThread.AsyncExecuteInUIThread(Activate);

        event Action IView.Activated { add => activated += value; remove => activated -= value; }
        /// <summary>
        /// These IView events accept and drop handlers, so their subscribers are never called.
        /// </summary>
        event Func<ShortcutKey, bool> IView.KeyPressed { add { } remove { } }
        event Func<ShortcutKey, bool> IView.ShouldBeHandledByNativeMenu { add { } remove { } }
        event Func<IEnumerable<InteractionItem>> IView.ContextMenuOpening { add { } remove { } }
        event Action IView.ContextMenuOpened { add { } remove { } }
        event Action IView.ContextMenuClosed { add { } remove { } }
        event Action IView.TextSelectionStarted { add { } remove { } }
        event Action IView.TextSelectionEnded { add { } remove { } }
        event DragStartRequestedEventHandler IView.DragStartRequested { add { } remove { } }
        event DragDropRequestedEventHandler IView.DragDropRequested { add { } remove { } }
        event Func<PresenterContext> IView.PresenterContextRequested { add { } remove { } }
        event Action IView.ViewStateChanged { add { } remove { } }

        /// <summary>
        /// Forwarded to the selected tab's view; null when no tab is selected or its view is not an
        /// IView.
        /// </summary>
        PresenterContext IView.GetPresenterContext() => (SelectedView as IView)?.GetPresenterContext();

        PointerTarget? IView.TryGetUIElementPointerTarget(string element, PointerTargetType targetType) =>
            SelectedView?.TryGetUIElementPointerTarget(element, targetType);

        string IView.TryGetUIElementValue(string element) => SelectedView?.TryGetUIElementValue(element);

        void IView.FocusUIElement(string element) => SelectedView?.FocusUIElement(element);

        /// <summary>
        /// True only after Dispose, which does nothing but set this flag.
        /// </summary>
        bool IView.IsDisposed => isDisposed;

        public void Dispose()
        {
            isDisposed = true;
        }

        #endregion
    }
}
