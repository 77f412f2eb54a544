using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors.Builtin;

/// <summary>
/// Binds to "ListItemActionWidget", the action element of a list item; only its internal text is
/// exposed here.
/// </summary>
[WidgetDescriptor("ListItemActionWidget")]
public interface IListItemActionWidgetDescriptor : IWidgetWithStyleDescriptor, IWidgetWithChildrenDescriptor
{
    /// <summary>
    /// Sets the Internal Text property value on the widget
    /// </summary>
    /// <param name="widget"></param>
    /// <param name="internalText"></param>
    void SetInternalText(ICustomWidget widget, string internalText);
}
