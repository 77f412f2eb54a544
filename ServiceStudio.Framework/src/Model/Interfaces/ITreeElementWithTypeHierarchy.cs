/*
 * Describes a tree element that exposes its type, with two read-only flags saying whether its ad
 * hoc children are read-only or draggable.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model.Interfaces
{
	public interface ITreeElementWithTypeHierarchy:IObject
	{
		bool IsAdhocChildrenReadOnly { get; }
		bool IsAdhocChildrenDraggable { get; }
		AbstractType Type { get; }
	}
}
