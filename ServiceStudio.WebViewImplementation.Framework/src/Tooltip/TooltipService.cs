/*
 * Builds the tooltip view and its popup lazily, on the first Open, and reuses both for every later
 * tooltip. ShowTooltip and HideTooltip only queue work on the UI thread, so every field is read
 * and written there. A delayed show is a one-shot DispatcherTimer that a newer show or a hide
 * stops. currentData is stored before each refresh, so that the view's GetTooltip handler hands
 * back the data of the latest show.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Primitives.PopupPositioning;
using Avalonia.Threading;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation.Framework.Tooltip
{
    /// <summary>
    /// Shows one tooltip at a time: the tooltip view made by the given constructor (created on first use) is placed in
    /// a popup at (x, y) of the target and asked for its content, which it gets back through GetTooltip. A delayed
    /// tooltip waits the target's tooltip show delay first; hiding cancels a tooltip still waiting.
    /// </summary>
    internal sealed class TooltipService : ITooltipService
    {
        private readonly Func<ITooltip> createTooltip;
        private ITooltip tooltip;
        private Popup popup;
        /// <summary>
        /// The timer of a delayed show that has not fired yet, or null. At most one exists, because
        /// each show and each hide stops the previous one first.
        /// </summary>
        private DispatcherTimer pendingShow;
        private ViewTooltipData currentData;

        public TooltipService(Func<ITooltip> createTooltip)
        {
            this.createTooltip = createTooltip;
        }

        public void ShowTooltip(Control target, string tooltipText, double x, double y, bool showDelayed = false)
        {
            ShowTooltip(target, tooltipText.ConvertToViewTooltipData(), x, y, showDelayed);
        }

        public void ShowTooltip(Control target, ViewTooltipData data, double x, double y, bool showDelayed = false)
        {
            Dispatcher.UIThread.AsyncExecuteInUIThread(() =>
            {
                // A new request replaces a delayed show that is still waiting, so only the latest
                // request reaches the screen.
                CancelPendingShow();
                if (!showDelayed)
                {
                    Open(target, data, x, y);
                    return;
                }
                // The wait comes from the target's ToolTip.ShowDelay, in milliseconds; a delay of
                // 400 gives a 400 ms wait before Open.
                pendingShow = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(ToolTip.GetShowDelay(target)) };
                pendingShow.Tick += (_, _) =>
                {
                    // DispatcherTimer repeats until stopped, so stopping it in its own tick makes
                    // the show happen once.
                    CancelPendingShow();
                    Open(target, data, x, y);
                };
                pendingShow.Start();
            });
        }

        public void HideTooltip()
        {
            Dispatcher.UIThread.AsyncExecuteInUIThread(() =>
            {
                CancelPendingShow();
                if (popup != null)
                {
                    popup.IsOpen = false;
                }
            });
        }

        private void Open(Control target, ViewTooltipData data, double x, double y)
        {
            // Stored before the refresh, because the GetTooltip handler returns whatever this
            // field holds when the view asks for its content.
            currentData = data;
            EnsureTooltip();

            popup.PlacementTarget = target;
            // A 1×1 rectangle at (x, y) in the target's coordinates is the anchor point. With
            // BottomRight anchor and gravity, the popup opens below and to the right of it.
            popup.PlacementRect = new Rect(x, y, 1, 1);
            tooltip.RefreshTooltipContent();
            popup.IsOpen = true;
        }

        private void EnsureTooltip()
        {
            if (tooltip != null)
            {
                return;
            }
            tooltip = createTooltip();
            // Wired once. It reads the field at call time, so later shows get their data without
            // rewiring.
            tooltip.GetTooltip += () => currentData;
            popup = new Popup
            {
                Child = tooltip as Control,
                Placement = PlacementMode.AnchorAndGravity,
                PlacementAnchor = PopupAnchor.BottomRight,
                PlacementGravity = PopupGravity.BottomRight,
                IsLightDismissEnabled = false,
            };
            (tooltip as AbstractExtendedReactView)?.Load();
        }

        private void CancelPendingShow()
        {
            pendingShow?.Stop();
            pendingShow = null;
        }
    }
}
