/*
 * A draggable local variable; like IInputParameter, it reports its type only as a TypeKind.
 */
using BridaNia.Model;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.PluginAPI.Model
{
    public interface ILocalVariable : IDraggableModelObject<ILocalVariable>
    {
        TypeKind Type { get; }
    }
}
