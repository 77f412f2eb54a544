using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors.Builtin;

/// <summary>
/// Binds this descriptor to the built-in "ExtensibilityWidget" type; the string must match the
/// widget type name exactly. Set and get work on the same tag value of one widget.
/// </summary>
[WidgetDescriptor("ExtensibilityWidget")]
public interface IExtensibilityWidgetDescriptor : IWidgetWithChildrenDescriptor
{
    /// <summary>
    /// Sets the extensibility tag value of the widget
    /// </summary>
    /// <param name="widget"></param>
    /// <param name="tag"></param>
    /// <returns></returns>
    bool SetExtensibilityTag(ICustomWidget widget, string tag);

    /// <summary>
    /// Gets the extensibility tag value of the widget
    /// </summary>
    /// <param name="widget"></param>
    /// <returns></returns>
    string GetExtensibilityTag(ICustomWidget widget);
}
