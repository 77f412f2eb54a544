using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.PluginAPI.DragDrop
{
    /// <summary>
    /// A model object that can be dragged, typed by the interface under which drop handlers
    /// receive it.
    /// </summary>
    public interface IDraggableModelObject<out T> : IDraggableType, IModelObject
    {
    }
}
