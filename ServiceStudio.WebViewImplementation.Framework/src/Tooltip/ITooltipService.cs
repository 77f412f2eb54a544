/*
 * Shows a tooltip for an Avalonia control at x, y from plain text or ViewTooltipData, undelayed
 * unless showDelayed is true, and HideTooltip takes no target.
 */
using System;

using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation.Framework.Tooltip
{
    public interface ITooltipService
    {
        void ShowTooltip(Avalonia.Controls.Control target, String tooltipText, double x, double y, bool showDelayed = false);
        void ShowTooltip(Avalonia.Controls.Control target, ViewTooltipData data, double x, double y, bool showDelayed = false);
        void HideTooltip();
    }
}
