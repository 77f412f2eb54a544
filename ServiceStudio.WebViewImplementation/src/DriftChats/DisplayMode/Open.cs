/*
 * Expanded chat mode that shows the chat border, hides the icon and engagement panel, and carries
 * the playbook to open.
 */
using Avalonia.Controls;
using ServiceStudio.View.DriftChats;

namespace ServiceStudio.WebViewImplementation.DriftChats.DisplayMode;

internal class Open : BaseDisplayMode
{
    /// <summary>
    /// Opening with no playbook given uses the default playbook.
    /// </summary>
    public Open(PlaybookId playbookId = PlaybookId.Default)
    {
        PlaybookId = playbookId;
    }

    public override (double dimensionX, double dimensionY, int navbarYOffset) DetermineDimensions()
    {
        // The largest mode, at 400 by 628 with no navbar offset, unlike the -12 offset of the
        // collapsed modes.
        return (400, 628, 0);
    }

    public override void SetVisible(Panel chatIconContainer, Border chatContainerBorder,
        StackPanel chatEngagementContainer)
    {
        chatIconContainer.IsVisible = false;
        chatContainerBorder.IsVisible = true;
        chatEngagementContainer.IsVisible = false;
    }

    public override void EnsureWebViewScalingUpdate(WebViewControl.WebView webView)
    {
        // Sets a fixed width of 352, which replaces the zero width that the collapsed modes set.
        webView.Width = 352;
    }
}
