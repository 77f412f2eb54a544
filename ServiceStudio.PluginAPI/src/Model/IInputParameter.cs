/*
 * A draggable input parameter whose type is reported as a TypeKind.
 */
using BridaNia.Model;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.PluginAPI.Model;

public interface IInputParameter : IDraggableModelObject<IInputParameter>
{
    TypeKind Type { get; }
}
