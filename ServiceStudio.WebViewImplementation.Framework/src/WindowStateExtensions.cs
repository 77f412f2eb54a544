/*
 * Copies a window's placement into a stored WindowState and later restores it onto a BaseWindow.
 * Saving records the maximized flag and, only when the window is not maximized, its position and
 * size, then persists the settings. Applying rejects a state with any positive-infinity value,
 * finds the screen matching the stored rectangle, and stops unless at least half the stored width
 * and half the stored height lie in that screen's working area. On macOS a stored size larger than
 * the working area is clamped and the window moves to the working area's top-left; elsewhere the
 * stored values are used as they are, and the maximized flag is applied last.
 */
using System;
using System.Runtime.InteropServices;
using Avalonia;
using Avalonia.Platform;
using ServiceStudio.UserSettings;

namespace ServiceStudio.WebViewImplementation.Framework
{
    public static class WindowStateExtensions
    {
        #region Save

        public static void SaveWindowState(this BaseWindow baseWindow, WindowState windowState)
        {
            // The maximized flag, and the position and size when not maximized, are written, and
            // settings are saved after the update so the stored state includes them.
            windowState.SuspendNotificationsIn(() => InnerSaveWindowState(baseWindow, windowState));
            Settings.Instance.Save(true);
        }

        private static void InnerSaveWindowState(BaseWindow baseWindow, WindowState windowState)
        {
            windowState.IsMaximized = baseWindow.WindowState == Avalonia.Controls.WindowState.Maximized;
            // When the window is maximized, the previously stored position and size are left
            // unchanged.
            if (!windowState.IsMaximized)
            {
                windowState.Left = baseWindow.Position.X;
                windowState.Top = baseWindow.Position.Y;
                windowState.Width = baseWindow.Width;
                windowState.Height = baseWindow.Height;
            }
        }

        #endregion

        #region Apply

        public static void ApplyWindowState(this BaseWindow baseWindow, WindowState windowState)
        {
            if (!IsStateValid(windowState))
            {
                return;
            }

            // The screen is chosen from the stored rectangle; if none matches, the window keeps
            // its current placement.
            var screen = baseWindow.Screens.ScreenFromBounds(windowState.ToPixelRect());

            if (screen == null || !IsWindowStateMostlyInsideScreen(windowState, screen))
            {
                return;
            }

            SetPositionAndSize(windowState, screen);
            return;

            bool IsStateValid(WindowState windowStateToValidate)
            {
                return !double.IsPositiveInfinity(windowStateToValidate.Left)
                       && !double.IsPositiveInfinity(windowStateToValidate.Top)
                       && !double.IsPositiveInfinity(windowStateToValidate.Width)
                       && !double.IsPositiveInfinity(windowStateToValidate.Height);
            }

            void SetPositionAndSize(WindowState windowStateToUse, Screen screen)
            {
                if (ShouldPreventWindowFromBeingBiggerThanScreen(windowStateToUse, screen))
                {
                    SetPositionAndSizeWithoutBeingBiggerThanScreen(baseWindow, windowState, screen);
                }
                else
                {
                    baseWindow.Position = new PixelPoint((int)windowStateToUse.Left, (int)windowStateToUse.Top);
                    baseWindow.Width = windowStateToUse.Width;
                    baseWindow.Height = windowStateToUse.Height;
                }

                // Set after the bounds, so the stored position and size are already on the window
                // when it is maximized.
                baseWindow.WindowState = windowStateToUse.IsMaximized ? Avalonia.Controls.WindowState.Maximized : Avalonia.Controls.WindowState.Normal;
            }
        }

        private static bool IsWindowStateMostlyInsideScreen(WindowState windowState, Screen screen)
        {
            var windowRect = windowState.ToPixelRect();
            var intersectionRect = screen.WorkingArea.Intersect(windowRect);
            var intersectsScreen = screen.WorkingArea.Intersects(windowRect);

            // Example: a stored width of 800 needs an intersection at least 400 pixels wide; 399
            // fails, as does a rectangle that does not touch the working area at all.
            if (!intersectsScreen || intersectionRect.Width < windowState.Width / 2 || intersectionRect.Height < windowState.Height / 2)
            {
                return false;
            }

            return true;
        }

        private static bool ShouldPreventWindowFromBeingBiggerThanScreen(WindowState windowState, Screen screen)
        {
            // Only macOS is limited; on other platforms a stored size larger than the working area
            // is applied unchanged.
            return RuntimeInformation.IsOSPlatform(OSPlatform.OSX)
                   && (windowState.Width > screen.WorkingArea.Width || windowState.Height > screen.WorkingArea.Height);
        }

        private static void SetPositionAndSizeWithoutBeingBiggerThanScreen(BaseWindow baseWindow, WindowState windowStateToUse, Screen screen)
        {
            baseWindow.Position = screen.WorkingArea.TopLeft;
            baseWindow.Width = Math.Min(windowStateToUse.Width, screen.WorkingArea.Width);
            baseWindow.Height = Math.Min(windowStateToUse.Height, screen.WorkingArea.Height);
        }

        private static PixelRect ToPixelRect(this WindowState windowState)
        {
            // The int casts truncate fractional coordinates and sizes toward zero; a null state
            // gives the default, empty rectangle.
            return windowState != null ? new PixelRect(new PixelPoint((int)windowState.Left, (int)windowState.Top), new PixelSize((int)windowState.Width, (int)windowState.Height)) : default;
        }

        #endregion
    }
}
