/*
 * Contract for one chat display mode: its playbook, a size tuple, which of three containers are
 * visible and how the web view width is set.
 */
using Avalonia.Controls;
using ServiceStudio.View.DriftChats;
using WebViewControl;

namespace ServiceStudio.WebViewImplementation.DriftChats.DisplayMode;

internal interface IDisplayMode
{
    PlaybookId PlaybookId { get; }
    (double dimensionX, double dimensionY, int navbarYOffset) DetermineDimensions();

    void SetVisible(Panel chatIconContainer, Border chatContainerBorder, StackPanel chatEngagementContainer);

    void EnsureWebViewScalingUpdate(WebView webView);
}
