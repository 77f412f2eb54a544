using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors.Builtin;

/// <summary>
/// Binds to "HeaderCellWidget", the header cell that table column operations return and accept; its
/// content lives in a placeholder.
/// </summary>
[WidgetDescriptor("HeaderCellWidget")]
public interface IHeaderCellWidgetDescriptor : IWidgetWithChildrenDescriptor
{
    /// <summary>
    /// Gets the header cell widget's content placeholder widget.
    /// </summary>
    Placeholder Content { get; }
}
