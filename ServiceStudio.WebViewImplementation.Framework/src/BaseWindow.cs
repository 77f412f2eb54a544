using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Platform;

namespace ServiceStudio.WebViewImplementation.Framework
{
    /// <summary>
    /// Base of the IDE's own windows (dialogs, the main window). It restores the window's saved state when it opens and
    /// saves it when it closes, refuses a user's close while EnableClose is false, and holds the flags of its caption
    /// buttons for the chrome to show.
    /// </summary>
    public class BaseWindow : Window
    {
        public static readonly StyledProperty<bool> AllowMinimizeProperty = AvaloniaProperty.Register<BaseWindow, bool>(nameof(AllowMinimize), true);
        public static readonly StyledProperty<bool> AllowRestoreOrMaximizeProperty = AvaloniaProperty.Register<BaseWindow, bool>(nameof(AllowRestoreOrMaximize), true);
        public static readonly StyledProperty<bool> ShowCloseProperty = AvaloniaProperty.Register<BaseWindow, bool>(nameof(ShowClose), true);
        public static readonly StyledProperty<bool> ShowPopInProperty = AvaloniaProperty.Register<BaseWindow, bool>(nameof(ShowPopIn));

        /// <summary>The saved state restored on opening and updated on closing; null for none.</summary>
        protected readonly ServiceStudio.UserSettings.WindowState windowState;

        /// <summary>Raised when the user asks to dock this window back into the main one.</summary>
        protected Action popInClicked;

        public BaseWindow() : this(null)
        {
        }

        /// <param name="windowState">The saved state to restore on opening and to update on closing; null for none.</param>
        public BaseWindow(ServiceStudio.UserSettings.WindowState windowState)
        {
            this.windowState = windowState;
        }

        public bool AllowMinimize
        {
            get => GetValue(AllowMinimizeProperty);
            set => SetValue(AllowMinimizeProperty, value);
        }

        public bool AllowRestoreOrMaximize
        {
            get => GetValue(AllowRestoreOrMaximizeProperty);
            set => SetValue(AllowRestoreOrMaximizeProperty, value);
        }

        public bool ShowClose
        {
            get => GetValue(ShowCloseProperty);
            set => SetValue(ShowCloseProperty, value);
        }

        public bool ShowPopIn
        {
            get => GetValue(ShowPopInProperty);
            set => SetValue(ShowPopInProperty, value);
        }

        /// <summary>While false, a close the user asks for is refused; closing from code still works.</summary>
        public bool EnableClose { get; set; } = true;

        /// <summary>
        /// With a title bar the content extends under the caption and keeps the system's buttons over it; without one,
        /// the window has no caption at all.
        /// </summary>
        protected void RefreshExtendClientAreaChromeHints(bool isTitleBarVisible)
        {
            ExtendClientAreaToDecorationsHint = true;
            ExtendClientAreaChromeHints = isTitleBarVisible ? ExtendClientAreaChromeHints.PreferSystemChrome : ExtendClientAreaChromeHints.NoChrome;
            ExtendClientAreaTitleBarHeightHint = isTitleBarVisible ? -1 : 0;
        }

        protected void RaisePopInClicked()
        {
            popInClicked?.Invoke();
        }

        protected override void OnOpened(EventArgs e)
        {
            if (windowState != null)
            {
                this.ApplyWindowState(windowState);
            }
            base.OnOpened(e);
        }

        protected override void OnClosing(WindowClosingEventArgs e)
        {
            if (!EnableClose && !e.IsProgrammatic)
            {
                e.Cancel = true;
            }
            base.OnClosing(e);
            if (!e.Cancel && windowState != null)
            {
                this.SaveWindowState(windowState);
            }
        }
    }
}
