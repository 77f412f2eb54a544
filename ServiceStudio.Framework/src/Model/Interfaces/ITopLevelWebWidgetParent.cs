/*
 * Narrows a top-level widget parent to web content by adding read-only access to a grid layout
 * helper. IWebBlock and IWebWidgetOwner both inherit it.
 */
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.Model.Interfaces
{
	public interface ITopLevelWebWidgetParent:ITopLevelWidgetParent
	{
		AbstractGridLayoutHelper GridLayout { get; }
	}
}
