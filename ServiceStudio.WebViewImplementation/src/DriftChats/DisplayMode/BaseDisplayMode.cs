/*
 * Abstract base for chat display modes; each subclass supplies the dimensions, which containers
 * are visible and the web view width.
 */
using Avalonia.Controls;
using ServiceStudio.View.DriftChats;
using WebViewControl;

namespace ServiceStudio.WebViewImplementation.DriftChats.DisplayMode;

public abstract class BaseDisplayMode : IDisplayMode
{
    /// <summary>
    /// The protected setter lets subclasses set the playbook; of the shown modes only Open sets it,
    /// and the others keep the enum default.
    /// </summary>
    public virtual PlaybookId PlaybookId { get; protected set; }
    public abstract (double dimensionX, double dimensionY, int navbarYOffset) DetermineDimensions();
    public abstract void EnsureWebViewScalingUpdate(WebView webView);

    public abstract void SetVisible(Panel chatIconContainer, Border chatContainerBorder,
        StackPanel chatEngagementContainer);
}
