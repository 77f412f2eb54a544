/*
 * Shared base for the collapsed modes, which hide the web view by setting its width to zero.
 */
using Avalonia.Controls;
using ServiceStudio.View.DriftChats;
using WebViewControl;

namespace ServiceStudio.WebViewImplementation.DriftChats.DisplayMode;

public abstract class Minimized : BaseDisplayMode
{
    public override void EnsureWebViewScalingUpdate(WebView webView)
    {
        webView.Width = 0;
    }
}
