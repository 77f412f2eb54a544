using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors.Builtin;

/// <summary>
/// Binds to "LinkWidget". Clicking is wired through the OnClick event and its handler target, and
/// the link's visible content sits in a placeholder.
/// </summary>
[WidgetDescriptor("LinkWidget")]
public interface ILinkWidgetDescriptor : IWidgetWithWidthDescriptor, IWidgetWithChildrenDescriptor
{
    /// <summary>
    /// Sets the OnClick Event Handler Target property value
    /// </summary>
    /// <param name="widget"></param>
    /// <param name="handler"></param>
    void SetOnClickHandlerTarget(ICustomWidget widget, IEventHandlerTarget handler);

    /// <summary>
    /// Gets the widget OnClick event
    /// </summary>
    Event OnClickEvent { get; }

    /// <summary>
    /// Gets the link widget's content placeholder
    /// </summary>
    Placeholder Content { get; }
}
