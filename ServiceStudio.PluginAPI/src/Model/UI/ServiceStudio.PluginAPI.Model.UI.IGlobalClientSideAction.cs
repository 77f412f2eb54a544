/*
 * A named, draggable client-side action that event handlers can target.
 */
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.PluginAPI.Model.UI
{
    public interface IGlobalClientSideAction : IModelObjectWithName, IEventHandlerTarget, IDraggableModelObject<IGlobalClientSideAction>
    {
        bool IsFunction { get; }
    }
}
