/*
 * Draggable widget kind with a display name and an icon.
 */
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.PluginAPI.Model.UI
{
    public interface IWidgetKind : IDraggableType
    {
        string DisplayName { get; }

        string Icon { get; }
    }
}
