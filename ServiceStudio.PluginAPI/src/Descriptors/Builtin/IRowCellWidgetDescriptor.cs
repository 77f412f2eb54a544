using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors.Builtin;

/// <summary>
/// Binds to "RowCellWidget", the body cell that column move and delete operations accept alongside
/// header cells.
/// </summary>
[WidgetDescriptor("RowCellWidget")]
public interface IRowCellWidgetDescriptor : IWidgetWithChildrenDescriptor
{
    /// <summary>
    /// Gets the cell's content placeholder widget.
    /// </summary>
    Placeholder Content { get; }
}
