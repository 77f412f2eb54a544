using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using BridaNia.RuntimeCommon;
// We can create a new window, adorning an existing element, that is independent of the main window itself,
// enabling it to extend to the screen hosting it, regardless of where the main window is.
// Note that these windows are parented on the main window, which means they are placed above it.

// See:
// https://msdn.microsoft.com/in-us/library/ff768198.aspx

namespace ServiceStudio.WPFExtensions
{
    public class AdornerWindow
    {
        private System.Windows.Window ownerWindow;
        private Window adornerWindow;
        private HwndSource adornerWindowHwnd;
        private BindingExpression topBindingExpression;
        private BindingExpression leftBindingExpression;
        private BindingExpression widthBindingExpression;
        private BindingExpression heightBindingExpression;
        private string title;
        private int zOrder;
        private readonly bool CanHaveFocus;
        private Action loaded;
        private DispatcherTimer restoreTimer;
        private bool closing;

        public AdornerWindow(string title, FrameworkElement adornedElement, FrameworkElement child, int zOrder, bool canHaveFocus)
        {
            AdornedElement = adornedElement;
            Child = child;
            this.title = title;
            this.zOrder = zOrder;
            CanHaveFocus = canHaveFocus;
            if (!CanHaveFocus)
            {
                // A non-focusable overlay is never activated by clicks, so the owner is activated
                // before the press propagates.
                Child.PreviewMouseDown += (o, e) =>
                    {
                        if (!ownerWindow.IsActive)
                        {
                            // When we are about to be clicked we need to activate the window before we allow the event to propagate
                            ownerWindow.Activate();
                        }
                    };
            }

        }

        public FrameworkElement AdornedElement { get; private set; }
        public FrameworkElement Child { get; private set; }

        public event Action Loaded
        {
            add
            {
                // This is a lock-free add. If another thread changed loaded between the read and
                // the exchange, the loop retries with the newer delegate.
                Action current = loaded;
                Action previous;
                do
                {
                    previous = current;
                    current = Interlocked.CompareExchange(ref loaded, (Action) Delegate.Combine(previous, value), previous);
                } while (current != previous);
            }
            remove
            {
                Action current = loaded;
                Action previous;
                do
                {
                    previous = current;
                    current = Interlocked.CompareExchange(ref loaded, (Action) Delegate.Remove(previous, value), previous);
                } while (current != previous);
            }
        }

        public void Attach()
        {
            DebugExtensions.MustBeFalse(IsAttached);

            //If the element hasn't been loaded we need to wait for it to be ready to get its window.
            if (!AdornedElement.IsLoaded)
            {
                // OnAdornedElementLoaded unsubscribes and calls Attach again, which then takes the
                // branch below.
                AdornedElement.Loaded += OnAdornedElementLoaded;
            }
            else
            {
                // Note that this only gets called when the element is rendered for the first time
                if (ownerWindow == null)
                {
                    // The owner is resolved only once and is reused if the adorner is attached
                    // again.
                    ownerWindow = DebugExtensions.AndCheckNotNull(Window.GetWindow(AdornedElement));
                    // Layout is forced so PointToScreen and the Actual sizes hold real values when
                    // the bindings first evaluate.
                    AdornedElement.UpdateLayout(); // Force layout in order to get proper values
                }

                // Create a new window adorning our element
                adornerWindow = new Window
                    {
                        Background = Brushes.Transparent,
                        WindowStyle = WindowStyle.None,
                        AllowsTransparency = true,
                        ShowActivated = false,
                        ShowInTaskbar = false,
                        Owner = ownerWindow, // Note that setting the owner means that the adorner window will be minimized together with the owner, and lies above the owner on the z-index,
                        Title = title,
                        Content = Child
                    };

                adornerWindow.SourceInitialized += OnSourceInitialized;
                adornerWindow.Closed += OnClosed;
                adornerWindow.Closing += (o, e) => closing = true;
                ownerWindow.StateChanged += OnOwnerWindowStateChanged;

                // Data Binding -> The position of the window is bound to the actual values on the target element
                var topBinding = new Binding("Top") {Source = ownerWindow};
                var leftBinding = new Binding("Left") {Source = ownerWindow};

                topBinding.Converter = new ValueConverter<double, double>(ownerTop =>
                    {
                        if (AdornedElement.IsVisible)
                        {
                            // In case the element is taken out of the visual tree, return ownerTop to avoid the window from being moved to the screen top-left corner
                            double y = AdornedElement.PointToScreen(new Point(0, 0)).Y;
                            // Subtracting the margin puts the window's top edge where the margin
                            // starts. The window then covers the same margin that the size
                            // converters add back.
                            return y - AdornedElement.Margin.Top;
                        }
                        return ownerTop;
                    });

                leftBinding.Converter = new ValueConverter<double, double>(ownerLeft =>
                    {
                        if (AdornedElement.IsVisible)
                        {
                            // In case the element is taken out of the visual tree, return ownerLeft to avoid the window from being moved to the screen top-left corner
                            double x = AdornedElement.PointToScreen(new Point(0, 0)).X;
                            return x - AdornedElement.Margin.Left;
                        }
                        return ownerLeft;
                    });
                adornerWindow.SetBinding(Window.TopProperty, topBinding);
                adornerWindow.SetBinding(Window.LeftProperty, leftBinding);

                topBindingExpression = BindingOperations.GetBindingExpression(adornerWindow, Window.TopProperty);
                leftBindingExpression = BindingOperations.GetBindingExpression(adornerWindow, Window.LeftProperty);

                // In order not to trigger a relayout on the adornee's parent caused by this binding
                // we set it on the adorner;
                var widthBinding = new Binding("ActualHeight") {Source = AdornedElement};

                // Add margins for the adorner direction chevrons to be properly rendered
                widthBinding.Converter = new ValueConverter<double, double>(
                    (actualHeight) =>
                    {
                        // While the owner is minimized the size is forced to 0. UpdateSizeBindings
                        // re-runs this converter on every state change so the size is recomputed
                        // on restore.
                        if (ownerWindow.WindowState == WindowState.Minimized)
                        {
                            return 0;
                        }
                        // An element under 2 units collapses the overlay to 0. Otherwise the
                        // margins are added back, e.g. ActualHeight 100 with Margin.Top 4 and
                        // Margin.Bottom 6 gives a window height of 110.
                        return actualHeight < 2 ? 0 : actualHeight + AdornedElement.Margin.Top + AdornedElement.Margin.Bottom;
                    });

                // TargetUpdated only fires because of this flag. The handler is attached in
                // OnSourceInitialized, after the bindings exist, so the first evaluation during
                // construction does not move the window.
                widthBinding.NotifyOnTargetUpdated = true;

                var heightBinding = new Binding("ActualWidth") {Source = AdornedElement};
                // Add margins for the adorner direction chevrons to be properly rendered
                heightBinding.Converter = new ValueConverter<double, double>(
                    (actualWidth) =>
                    {
                        if (ownerWindow.WindowState == WindowState.Minimized)
                        {
                            return 0;
                        }
                        return actualWidth < 2 ? 0 : actualWidth + AdornedElement.Margin.Left + AdornedElement.Margin.Right;
                    });

                heightBinding.NotifyOnTargetUpdated = true;

                // Our adorner does not follow the system maximize behaviour correctly, so we bind to our owner and we take into consideration that when maximized,
                // the window's sides get clipped outside the screen (its length is larger than the screen's).
                adornerWindow.SetBinding(FrameworkElement.WidthProperty, heightBinding); // Do not change this binding to widthBinding, otherwise the adorner stays in place when it should follow the adornee due to not triggering TargetUpdated
                // Height is fed from the ActualHeight source and Width from the ActualWidth
                // source, so the binding variable names are crossed. The expression fields below
                // follow the same crossing: widthBindingExpression holds the Height expression and
                // heightBindingExpression holds the Width expression. OnAdornerWindowTargetUpdated
                // keys on the target property, Height refreshing Top and Width refreshing Left, so
                // keep the field names and properties paired as they are.
                adornerWindow.SetBinding(FrameworkElement.HeightProperty, widthBinding); // Do not change this binding to heightBinding, otherwise the adorner stays in place when it should follow the adornee due to not triggering TargetUpdated
                widthBindingExpression = BindingOperations.GetBindingExpression(adornerWindow, FrameworkElement.HeightProperty);
                heightBindingExpression = BindingOperations.GetBindingExpression(adornerWindow, FrameworkElement.WidthProperty);


                adornerWindow.Show();

                // Loaded handlers run once per successful Attach and are then dropped. Handlers
                // added later wait for the next Attach.
                if (loaded != null)
                {
                    loaded();
                    loaded = null;
                }
            }
        }

        private void OnOwnerWindowStateChanged(object sender, EventArgs e)
        {
            // When minimizing and restoring, we must hide the window and unhide it again; otherwise the window will restore itself on a random location
            // (probably a left-over from a fullscreen frame)
            if (ownerWindow.WindowState == WindowState.Minimized)
            {
                // Don't wait for restore animations to stop
                if (restoreTimer != null)
                {
                    restoreTimer.Stop();
                    restoreTimer = null;
                }

                UpdateSizeBindings();
                adornerWindow.Visibility = Visibility.Hidden;
            }
            else
            {
                if (SystemParameters.MinimizeAnimation)
                {
                    // The window is shown again only after the minimize animation delay, once the
                    // owner has settled. The tick checks adornerWindow because the window may have
                    // closed in the meantime.
                    restoreTimer = new DispatcherTimer(MinimizeAnimationDuration, DispatcherPriority.Input, (o, ea) =>
                    {
                        if (restoreTimer != null)
                        {
                            restoreTimer.Stop();
                            if (adornerWindow == null) return;
                            UpdateSizeBindings();
                            adornerWindow.Visibility = Visibility.Visible;
                        }
                    }, adornerWindow.Dispatcher);

                    restoreTimer.Start();
                }
                else
                {
                    UpdateSizeBindings();
                    adornerWindow.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// This is the delay before re-showing the window after a restore when minimize animations
        /// are enabled.
        /// </summary>
        static readonly TimeSpan MinimizeAnimationDuration = TimeSpan.FromMilliseconds(250);

        private void BindingUpdateTarget(BindingExpression expression)
        {
            // Only active expressions are refreshed, so bindings that are detached or not yet
            // resolved are skipped.
            if (expression.Status == BindingStatus.Active)
            {
                expression.UpdateTarget();
            }
        }

        private void UpdateSizeBindings()
        {
            BindingUpdateTarget(widthBindingExpression);
            BindingUpdateTarget(heightBindingExpression);
        }

        private void OnAdornerWindowTargetUpdated(object sender, DataTransferEventArgs e)
        {
            if (!AdornedElement.IsVisible)
            {
                // Do not respond to layout changes in case the adorned element is not visible.
                // The window properties will be updated when the element is back in layout.
                return;
            }

            // Update Top and Left bindings in window
            if (e.Property == FrameworkElement.HeightProperty)
            {
                BindingUpdateTarget(topBindingExpression);
            }
            else if (e.Property == FrameworkElement.WidthProperty)
            {
                BindingUpdateTarget(leftBindingExpression);
            }
        }

        private void OnClosed(object sender, EventArgs e)
        {
            // Bindings are cleared first so the converters stop running against a window that is
            // being torn down.
            BindingOperations.ClearAllBindings(adornerWindow);
            previousOrder.Remove(adornerWindowHwnd.Handle);

            adornerWindowHwnd.RemoveHook(OnWindowMessageReceived);
            adornerWindow.SourceInitialized -= OnSourceInitialized;
            adornerWindow.Closed -= OnClosed;
            adornerWindow.TargetUpdated -= OnAdornerWindowTargetUpdated;
            ownerWindow.StateChanged -= OnOwnerWindowStateChanged;
            AdornedElement.Loaded -= OnAdornedElementLoaded;

            var ownerHandle = (HwndSource) PresentationSource.FromVisual(ownerWindow);

            // The entry must exist because OnSourceInitialized added this instance to it.
            List<AdornerWindow> windows = AdornerWindows.GetValueOrDefault(ownerHandle.Handle).AndCheckNotNull();
            windows.Remove(this);
            // The owner's entry is removed when its last adorner closes, and the next
            // OnSourceInitialized for that owner creates a fresh list.
            if (windows.IsEmpty())
            {
                AdornerWindows.Remove(ownerHandle.Handle);
            }

            // Attach and Detach might get called again, so avoid leaking the adorned element
            adornerWindow.Content = null;
            adornerWindow = null;
        }

        private void OnSourceInitialized(object sender, EventArgs e)
        {
            // The foreground window is captured before the style changes so the check below can
            // tell whether showing the overlay took activation from the owner.
            IntPtr activeWindowHandle = Win32.GetForegroundWindow();

            adornerWindowHwnd = (HwndSource) PresentationSource.FromVisual(adornerWindow);
            IntPtr ownerHandle = ((HwndSource) PresentationSource.FromVisual(ownerWindow)).Handle;

            // WPF has bugs when setting the WM_STYLE flags in the XAML and then calling SetWindowLong to clear them.
            // To avoid certain crashes we set the style directly in win32.
            DebugExtensions.AndCheckResult(Win32.SetWindowLong(adornerWindowHwnd.Handle, Win32.GWL.Style,
                new IntPtr(unchecked((int) (uint) (Win32.WindowStyles.WsPopup | Win32.WindowStyles.WsVisible | Win32.WindowStyles.WsClipSiblings | Win32.WindowStyles.WsClipChildren)))));
            // Set WS_EX_NOACTIVATE extended window style on adorner's window handle, this will cause the window to not get activated on any click.
            // This requires complex resizing functions when only one side of the window changes from inside (because of our autosizing windows, for example).
            DebugExtensions.AndCheckResult(Win32.SetWindowLong(adornerWindowHwnd.Handle, Win32.GWL.ExStyle,
                new IntPtr((int) (Win32.WindowStylesEx.WsExLayered
                    | Win32.WindowStylesEx.WsExToolWindow // Don't appear on the TaskBar
                    | (CanHaveFocus ? 0 : Win32.WindowStylesEx.WsExNoActivate)))
                ));

            // We know that since our window style does not have the WS_CAPTION flag, GetWindowRect == GetClientRect
            // and thus we don't need to calculate borders, which we know are not there


            DebugExtensions.AndCheckResult(Win32.SetWindowPos(adornerWindowHwnd.Handle, ownerHandle, 0, 0, 0, 0,
                (CanHaveFocus ? 0 : Win32.SWP.SWP_NOACTIVATE)
                | Win32.SWP.SWP_NOMOVE | Win32.SWP.SWP_NOSIZE // Do not change position, size also comes from owner due to binding, no point in sending this twice
                ));


            // This z-order ordering is only being done because every adorner only knows about its owner. This could be refactor if we kept a global list of windows.
            List<AdornerWindow> adornerWindowsOnOwner = AdornerWindows.GetValueOrDefault(ownerHandle);
            if (adornerWindowsOnOwner == null)
            {
                adornerWindowsOnOwner = new List<AdornerWindow>();
                AdornerWindows[ownerHandle] = adornerWindowsOnOwner;
            }

            if (adornerWindowsOnOwner.IsEmpty())
            {
                adornerWindowsOnOwner.Add(this);
            }
            else
            {
                // The insert keeps the list sorted by ascending zOrder, and equal values go after
                // existing ones. For zOrders [1,3,3,5], a new 3 is inserted at index 3, before the
                // 5.
                bool inserted = false;
                for (int i = 0; i < adornerWindowsOnOwner.Count; i++)
                {
                    if (adornerWindowsOnOwner[i].zOrder > zOrder)
                    {
                        adornerWindowsOnOwner.Insert(i, this);
                        inserted = true;
                        break;
                    }
                }
                if (!inserted)
                {
                    adornerWindowsOnOwner.Add(this);
                }
            }

            // Monitor messages sent to our window
            adornerWindowHwnd.AddHook(OnWindowMessageReceived);

            adornerWindow.TargetUpdated += OnAdornerWindowTargetUpdated;

            if (!CanHaveFocus)
            {
                IntPtr newActiveWindow = Win32.GetForegroundWindow();
                // If the overlay took the foreground from the owner, activation is given back to
                // the owner.
                if (newActiveWindow == adornerWindowHwnd.Handle && activeWindowHandle == ownerHandle)
                {
                    ownerWindow.Activate();
                }
            }
        }

        /// <summary>
        /// Returns false during Close, so the z-order loop skips a window that is closing.
        /// </summary>
        public bool IsAttached { get { return adornerWindow != null && !closing;} }

        public void Detach()
        {
            DebugExtensions.MustBeTrue(IsAttached);
            DebugExtensions.MustBeFalse(closing); // Make sure we are not closing, in case this was called from an event... In that case use Close directly

            // Must set this to true, in cases where Detach is called from the outside
            closing = true;
            try
            {
              adornerWindow.Close(); // This cleans up the members
            }
            finally
            {
                closing = false;
            }
        }

        #region Win32
        private void OnAdornedElementLoaded(object sender, RoutedEventArgs e)
        {
            AdornedElement.Loaded -= OnAdornedElementLoaded;
            Attach();
        }

        private IList<IntPtr> GetWindowsOrder()
        {
            var returnOrder = new List<IntPtr>();

            var windowOrder = new HashSet<IntPtr>();
            IntPtr ownerHwnd = ((HwndSource) PresentationSource.FromVisual(ownerWindow)).Handle;

            foreach (var adornedWindow in ownerWindow.OwnedWindows.OfType<Visual>())
            {
                var source = (HwndSource) PresentationSource.FromVisual(adornedWindow);
                if (source != null)
                {
                    IntPtr windowHandle = source.Handle;
                    windowOrder.Add(windowHandle);
                }
            }

            IntPtr prev = ownerHwnd;
            while (prev != IntPtr.Zero && !windowOrder.IsEmpty())
            {
                // GW.HwndPrev walks upward from the owner, so the result lists owned windows
                // bottom to top. The walk stops once every owned window is found or the chain ends
                // at zero. An owned window not above the owner never appears.
                IntPtr cur = Win32.GetWindow(prev, Win32.GW.HwndPrev);
                if (windowOrder.Contains(cur))
                {
                    windowOrder.Remove(cur);
                    returnOrder.Add(cur);
                }
                prev = cur;
            }

            return returnOrder;
        }

        private bool CompareOrder()
        {
            IList<IntPtr> currentOrder = GetWindowsOrder();

            if (previousOrder.Count == currentOrder.Count)
            {
                var currentOrderEnumerator = currentOrder.GetEnumerator();
                // The enumerator must be advanced once before Current is valid. Equal counts with
                // identical sequences return true, and two empty lists also count as equal.
                currentOrderEnumerator.MoveNext();
                foreach (IntPtr window in previousOrder)
                {
                    if (currentOrderEnumerator.Current != window)
                    {
                        return false;
                    }
                    currentOrderEnumerator.MoveNext();
                }
                return true;
            }

            return false;
        }


        /// <summary>
        /// Keyed by the owner's window handle. Each list holds that owner's adorners sorted by
        /// zOrder.
        /// </summary>
        private static readonly Dictionary<IntPtr, List<AdornerWindow>> AdornerWindows = new Dictionary<IntPtr, List<AdornerWindow>>();
        private static bool ignoreWindowChangeDueToZOrderChange = false;
        private static bool ignoreWindowActivate = false;
        private static IList<IntPtr> previousOrder = new List<IntPtr>();

        private IntPtr OnWindowMessageReceived(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (closing)
            {
                return IntPtr.Zero;
            }

            switch ((Win32.WM) msg)
            {
                case Win32.WM.Activate:
                case Win32.WM.MouseActivate:
                    if (!ignoreWindowActivate)
                    {
                        if (!CanHaveFocus && !ownerWindow.IsActive)
                        {
                            try
                            {
                                // Activating the owner can route activation messages back through
                                // adorner hooks, and this flag makes those nested calls skip the
                                // block.
                                ignoreWindowActivate = true;
                                ownerWindow.Activate();
                            }
                            finally
                            {
                                ignoreWindowActivate = false;
                            }
                        }
                        // Activation messages are answered with MA.NoActivate and marked
                        // handled only when the adorner cannot have focus.
                        if (!CanHaveFocus)
                        {
                            handled = true;
                            return new IntPtr((int) Win32.MA.NoActivate);
                        }
                    }
                    break;
                case Win32.WM.WindowPosChanged:
                    if (!ignoreWindowChangeDueToZOrderChange)
                    {
                        if (CompareOrder())
                        {
                            // An unchanged order leaves the switch without setting handled and
                            // returns zero. Every other path, including re-entrant calls made
                            // while the flag is set, is marked handled.
                            break;
                        }
                        try
                        {
                            // SetWindowPos below sends WM_WINDOWPOSCHANGED back into this hook
                            // synchronously. The static flag stops that from recursing, and the
                            // finally clears it even if a call throws.
                            ignoreWindowChangeDueToZOrderChange = true;
                            // We need to reorder the windows even if the owner window is brought to the front; this happens when dealing with multiple monitors
                            // Change order of all adorner windows pertaining to this owner
                            IntPtr ownerWindowHandle = ((HwndSource)PresentationSource.FromVisual(ownerWindow)).Handle;
                            IList<AdornerWindow> adornerWindows = AdornerWindows.GetValueOrDefault(ownerWindowHandle).AndCheckNotNull();
                            var orderedAdornerWindows = new HashSet<IntPtr>();
                            foreach (AdornerWindow adornerWindow in adornerWindows)
                            {
                                if (adornerWindow.IsAttached)
                                {
                                    // Passing handle 0 (HWND_TOP) raises each adorner in list
                                    // order. The list is sorted by ascending zOrder, so the
                                    // highest zOrder ends up topmost among them.
                                    DebugExtensions.AndCheckResult(Win32.SetWindowPos(adornerWindow.adornerWindowHwnd.Handle, new IntPtr(0), 0, 0, 0, 0,
                                        Win32.SWP.SWP_NOSENDCHANGING | Win32.SWP.SWP_NOMOVE | Win32.SWP.SWP_NOSIZE // Do not change position or size
                                        | Win32.SWP.SWP_NOACTIVATE // Do not activate anything when doing this ordering
                                        | Win32.SWP.SWP_FRAMECHANGED
                                        ));
                                    orderedAdornerWindows.Add(adornerWindow.adornerWindowHwnd.Handle);
                                }
                            }

                            // Owned windows that are not adorners are raised afterwards so they
                            // stay above every adorner.
                            foreach (IntPtr windowHandle in GetWindowsOrder())
                            {
                                if (!orderedAdornerWindows.Contains(windowHandle))
                                {
                                    DebugExtensions.AndCheckResult(Win32.SetWindowPos(windowHandle, new IntPtr(0), 0, 0, 0, 0,
                                        Win32.SWP.SWP_NOMOVE | Win32.SWP.SWP_NOSIZE // Do not change position or size
                                        | Win32.SWP.SWP_FRAMECHANGED | Win32.SWP.SWP_NOACTIVATE // Do not activate anything when doing this ordering
                                        ));
                                }
                            }
                            // This records the resulting order so the next WM_WINDOWPOSCHANGED can
                            // skip reordering when nothing moved. The list is static and shared by
                            // all owners.
                            previousOrder = GetWindowsOrder();

                        }
                        finally
                        {
                            ignoreWindowChangeDueToZOrderChange = false;
                        }

                    }
                    handled = true;
                    return new IntPtr((int) Win32.MA.NoActivate);

            }

            return IntPtr.Zero;
        }

        #endregion
        /// <summary>
        /// Inside AdornerWindow, the name Window resolves to this nested type. ownerWindow
        /// therefore uses the fully qualified WPF type, since the owner can be any window.
        /// </summary>
        public sealed class Window : System.Windows.Window
        {
            public Window()
            {
            }
        }
    }
}
