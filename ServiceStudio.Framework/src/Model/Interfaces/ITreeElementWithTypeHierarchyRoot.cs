/*
 * Marks the root of a typed tree element by adding command-target behaviour and a read-only flag
 * for screen data.
 */
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.Model.Interfaces
{
	public interface ITreeElementWithTypeHierarchyRoot:ITreeElementWithTypeHierarchy, IObjectCommandTarget
	{
		bool IsScreenData { get; }
	}
}
