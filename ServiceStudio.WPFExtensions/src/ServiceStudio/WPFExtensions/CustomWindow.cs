/*
 * Extends a WPF Window with dependency properties that control its chrome: glass extension through
 * WindowChrome, removing the minimize box, hiding the icon and adding caption height. The
 * constructor loads the style, and OnApplyTemplate sets up WindowChrome when ExtendClientArea is
 * true. OnSourceInitialized caches the native handle, adds a message hook and edits the Win32
 * styles. The hook fits maximized borderless windows to the monitor's work area and keeps
 * IsWindowGlassEnabled in sync with DWM composition. CanMinimize and ExtendClientArea are locked
 * once the handle has been cached.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Microsoft.Windows.Shell;
using ServiceStudio.WPFExtensions.Externals;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.WPFExtensions
{
    public class CustomWindow : Window
    {
        public bool HideWindowIcon
        {
            get
            {
                return (bool)GetValue(HideWindowIconProperty);
            }

            set
            {
                SetValue(HideWindowIconProperty, value);
            }
        }

        public bool CanMinimize
        {
            get
            {
                return (bool)GetValue(CanMinimizeProperty);
            }

            set
            {
                SetValue(CanMinimizeProperty, value);
            }
        }

        public bool ExtendClientArea
        {
            get
            {
                return (bool)GetValue(ExtendClientAreaProperty);
            }

            set
            {
                SetValue(ExtendClientAreaProperty, value);
            }
        }

        public double ExtraCaptionHeight
        {
            get
            {
                return (double)GetValue(ExtraCaptionHeightProperty);
            }

            set
            {
                SetValue(ExtraCaptionHeightProperty, value);
            }
        }

        public bool IsWindowGlassEnabled
        {
            get
            {
                return (bool)GetValue(IsWindowGlassEnabledProperty);
            }

            private set
            {
                SetValue(IsWindowGlassEnabledPropertyKey, value);
            }
        }

        /// <summary>
        /// Stays zero until Handle is first read, which happens in OnSourceInitialized;
        /// OnPropertyChanged reads this field directly to tell whether the window is initialized.
        /// </summary>
        private IntPtr handle = IntPtr.Zero; 
        /// <remarks> 
        /// Get Window handle after window initialized.
        /// </remarks>
        private IntPtr Handle
        {
            get
            {
                if (handle == IntPtr.Zero)
                {
                    handle = this.GetHandle().AndCheckResult();
                }

                return handle;
            }
        }

        private HwndSource hwndSource;

        public CustomWindow()
        {
            // Sets the starting glass state here; WndProc updates it later on
            // WM_DWMCOMPOSITIONCHANGED.
            IsWindowGlassEnabled = DwmIsCompositionEnabled;

            this.AddResourcesDictionary("/ServiceStudio.WPFExtensions;component/Controls/CustomWindowStyles.xaml");
            // FindResource throws if no style is keyed by this type, so the resource dictionary
            // has to be added first.
            this.Style = (Style)FindResource(typeof(CustomWindow));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (ExtendClientArea)
            {
                var chrome = WindowChrome.GetWindowChrome(this);
                if (chrome == null)
                {
                    chrome = new WindowChrome();
                    WindowChrome.SetWindowChrome(this, chrome);
                }
                // A uniform thickness of -1 extends the glass frame over the whole window.
                chrome.GlassFrameThickness = new Thickness(-1);
                // With the default ExtraCaptionHeight, which equals the system caption height, the
                // caption is twice that height, e.g. 22 + 22 = 44.
                chrome.CaptionHeight = SystemParameters2.Current.WindowCaptionHeight + ExtraCaptionHeight;
                WindowChrome.SetIsHitTestVisibleInChrome(this, true);
                
                var margin = SystemParameters2.Current.WindowResizeBorderThickness;

                // Derives the window margin from the system non-client frame thickness and a -1
                // thickness on each side; the top edge also takes away the resize border's top
                // thickness.
                Margin = WpfExtensions.Sum(SystemParameters2.Current.WindowNonClientFrameThickness, new Thickness(-1, -margin.Top - 1, -1, -1));
                
                var root = (FrameworkElement)Template.FindName("RootElement", this);
                // Caption buttons are wired by hand only when the template root is tagged
                // "NonAero"; AddClickHandler expects each named part to exist and be a Button.
                if (root != null && object.Equals(root.Tag, "NonAero"))
                {
                    AddClickHandler("CloseButton", (param0, param1) => Close());
                    AddClickHandler("MinimizeButton", (param0, param1) => WindowState = WindowState.Minimized);
                    AddClickHandler("MaximizeButton", (param0, param1) => WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized);
                }
            }
            else
            {
                // Removes any chrome a style may have set, so the standard frame is used.
                WindowChrome.SetWindowChrome(this, null);
            }
        }

        private void AddClickHandler(string buttonName, RoutedEventHandler handler)
        {
            var closeButton = (Button)Template.FindName(buttonName, this);
            closeButton.Click += handler;
        }

        /// <summary>
        /// The base window has no overlay and returns null; derived windows can override this.
        /// </summary>
        public virtual Canvas OverlayCanvas { get { return null; } }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            
            // CanMinimize is applied only in OnSourceInitialized and ExtendClientArea only during
            // template application, so changing them after the handle is cached throws.
            if (e.Property.IsOneOf(CanMinimizeProperty, ExtendClientAreaProperty))
            {
                if (handle != IntPtr.Zero)
                {
                    throw new InvalidOperationException("Cannot change " + e.Property.Name + " after window initialized.");
                }
            }
            else if (e.Property == ExtraCaptionHeightProperty)
            {
                var chrome = WindowChrome.GetWindowChrome(this);
                if (chrome != null)
                {
                    // Updates an existing chrome right away; if there is none, the value takes
                    // effect at the next OnApplyTemplate.
                    chrome.CaptionHeight = SystemParameters2.Current.WindowCaptionHeight + ExtraCaptionHeight;
                }
            }
        }
        
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            
            // This first read of Handle caches it, and from here on the guarded properties can no
            // longer change.
            hwndSource = HwndSource.FromHwnd(Handle);
            hwndSource.AddHook(WndProc);

            if (!CanMinimize)
            {
                ModifyStyle(Win32.WS.WS_MINIMIZEBOX, 0);
            }

            if (HideWindowIcon)
            {
                // Turn off window icon.
                try
                {
                    // Adds WS_EX_DLGMODALFRAME and clears the small (0) and big (1) icons with
                    // WM_SETICON; any failure is ignored so the window still opens.
                    ModifyExtendedStyle(0, Win32.WS_EX.WS_EX_DLGMODALFRAME);
                    Win32.SendMessage(Handle, Win32.WM.WM_SETICON, (IntPtr)0, IntPtr.Zero);
                    Win32.SendMessage(Handle, Win32.WM.WM_SETICON, (IntPtr)1, IntPtr.Zero);
                }
                catch
                {
                }
            }
        }

        public bool IsClosing { get; private set; }

        /// <summary>
        /// Closing event handlers run inside base.OnClosing, so IsClosing becomes true only if none
        /// of them cancelled.
        /// </summary>
        protected sealed override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            
            if (!e.Cancel)
            {
                IsClosing = true;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            
            if (hwndSource != null)
            {
                // hwndSource stays null if the window closed before its source was initialized.
                hwndSource.RemoveHook(WndProc);
            }
        }

        private bool ModifyStyle(Win32.WS removeStyle, Win32.WS addStyle)
        {
            var style = (Win32.WS)Win32.GetWindowLong(Handle, Win32.GWL.GWL_STYLE).ToInt32();
            // Example: removing WS_MINIMIZEBOX from a style that has it gives a different value,
            // so the style is written back and true is returned; if the bit is already clear,
            // nothing is written and false is returned.
            var newStyle = (style & ~removeStyle) | addStyle;
            if (style == newStyle)
            {
                return false;
            }
            Win32.SetWindowLong(Handle, Win32.GWL.GWL_STYLE, new IntPtr((int)newStyle));
            return true;
        }

        private bool ModifyExtendedStyle(Win32.WS_EX removeStyle, Win32.WS_EX addStyle)
        {
            var style = (Win32.WS_EX)Win32.GetWindowLong(Handle, Win32.GWL.GWL_EXSTYLE).ToInt32();
            var newStyle = (style & ~removeStyle) | addStyle;
            if (style == newStyle)
            {
                return false;
            }
            Win32.SetWindowLong(Handle, Win32.GWL.GWL_EXSTYLE, new IntPtr((int)newStyle));
            return true;
        }

        private static bool DwmIsCompositionEnabled
        {
            get
            {
                // Versions below 6 return false without calling the native DWM function.
                if (Environment.OSVersion.Version.Major < 6)
                {
                    return false;
                }

                return Win32.DwmIsCompositionEnabled();
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Messages are left unhandled by default so WPF's own processing still runs;
            // composition changes are observed but not consumed.
            handled = false;
            switch ((Win32.WM)msg)
            {
                case Win32.WM.WM_GETMINMAXINFO:
                    /*
                     * Without this the maximized window will be large enough to fit the work area + all window borders off screen.
                     * When the window is un-maximized or alt-tabbed it will be much smaller then expected.
                     * Only needs to adjust maximized size because normal size uses the width&height specified by the window.
                     */
                    if (WindowStyle == WindowStyle.None)
                    {
                        WmGetMinMaxInfo(hwnd, lParam);
                        handled = true;
                    }
                    break;
                case Win32.WM.WM_DWMCOMPOSITIONCHANGED:
                    IsWindowGlassEnabled = DwmIsCompositionEnabled;
                    break;
            }

            return IntPtr.Zero;
        }

        private void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            // Reads MINMAXINFO from the pointer the system supplies, edits it and writes it back
            // at the end.
            var mmi = (Win32.MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(Win32.MINMAXINFO));
            // Adjust the maximized size and position to fit the work area of the correct monitor
            const uint MONITOR_DEFAULT_TO_NEAREST = 2;
            var monitor = Win32.MonitorFromWindow(hwnd, MONITOR_DEFAULT_TO_NEAREST);

            if (monitor != IntPtr.Zero)
            {
                var monitorInfo = Win32.GetMonitorInfo(monitor);
                var workArea = monitorInfo.rcWork;
                var monitorArea = monitorInfo.rcMonitor;

                // Position is relative to the monitor's origin. Example: on a 1080-pixel-high
                // monitor with a 40-pixel taskbar along the top, the work area Top is 40, so
                // ptMaxPosition.Y is 40 and ptMaxSize.Y is 1040.
                mmi.ptMaxPosition.X = Math.Abs(workArea.Left - monitorArea.Left);
                mmi.ptMaxPosition.Y = Math.Abs(workArea.Top - monitorArea.Top);
                mmi.ptMaxSize.X = Math.Abs(workArea.Right - workArea.Left);
                mmi.ptMaxSize.Y = Math.Abs(workArea.Bottom - workArea.Top);
                // Also set Min tracking size
                mmi.ptMinTrackSize.X = (int)MinWidth;
                mmi.ptMinTrackSize.Y = (int)MinHeight;
            }

            Marshal.StructureToPtr(mmi, lParam, true);
        }

        public static readonly DependencyProperty HideWindowIconProperty =
            DependencyProperty.Register("HideWindowIcon", typeof(bool), typeof(CustomWindow), new PropertyMetadata(false));

        public static readonly DependencyProperty CanMinimizeProperty =
            DependencyProperty.Register("CanMinimize", typeof(bool), typeof(CustomWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty ExtendClientAreaProperty =
            DependencyProperty.Register("ExtendClientArea", typeof(bool), typeof(CustomWindow), new PropertyMetadata(false));

        public static readonly DependencyProperty ExtraCaptionHeightProperty =
            DependencyProperty.Register("ExtraCaptionHeight", typeof(double), typeof(CustomWindow), new PropertyMetadata(SystemParameters2.Current.WindowCaptionHeight));

        /// <summary>
        /// Keeping the key private means only this class can set IsWindowGlassEnabled.
        /// </summary>
        private static readonly DependencyPropertyKey IsWindowGlassEnabledPropertyKey =
            DependencyProperty.RegisterReadOnly("IsWindowGlassEnabled", typeof(bool), typeof(CustomWindow), new PropertyMetadata(false));
        public static readonly DependencyProperty IsWindowGlassEnabledProperty = IsWindowGlassEnabledPropertyKey.DependencyProperty;
    }
}
