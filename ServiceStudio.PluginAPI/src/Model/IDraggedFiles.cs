/*
 * A draggable payload carrying the paths of the files being dragged.
 */
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.PluginAPI.Model;

public interface IDraggedFiles : IDraggableType
{
	IEnumerable<string> Paths { get; }
}
