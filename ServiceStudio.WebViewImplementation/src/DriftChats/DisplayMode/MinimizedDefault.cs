/*
 * Plain collapsed mode that shows only the chat icon in an 88 by 88 area.
 */
using Avalonia.Controls;

namespace ServiceStudio.WebViewImplementation.DriftChats.DisplayMode;

internal class MinimizedDefault : Minimized
{
    public override (double dimensionX, double dimensionY, int navbarYOffset) DetermineDimensions() =>
        (88, 88, -12);

    public override void SetVisible(Panel chatIconContainer, Border chatContainerBorder,
        StackPanel chatEngagementContainer)
    {
        // Only the icon container is visible; the chat border and the engagement panel are both
        // hidden.
        chatIconContainer.IsVisible = true;
        chatContainerBorder.IsVisible = false;
        chatEngagementContainer.IsVisible = false;
    }
}
