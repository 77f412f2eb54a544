/*
 * Minimized variant shown with an engagement prompt, which carries the event type that triggered
 * it.
 */
using Avalonia.Controls;
using ServiceStudio.View.DriftChats;

namespace ServiceStudio.WebViewImplementation.DriftChats.DisplayMode;

internal class Engagement : Minimized
{
    public Engagement(EngagementEventType eventType)
    {
        EventType = eventType;
    }

    public EngagementEventType EventType { get; }

    /// <summary>
    /// Larger than the plain minimized mode (88 by 88) to fit the engagement panel, with the same
    /// -12 navbar offset.
    /// </summary>
    public override (double dimensionX, double dimensionY, int navbarYOffset) DetermineDimensions() =>
        (462, 330, -12);

    public override void SetVisible(Panel chatIconContainer, Border chatContainerBorder,
        StackPanel chatEngagementContainer)
    {
        chatIconContainer.IsVisible = true;
        chatContainerBorder.IsVisible = false;
        chatEngagementContainer.IsVisible = true;
    }
}
