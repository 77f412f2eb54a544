using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.PluginAPI
{
    /// <summary>
    /// A client variable of the module, as plugins see it (e.g. when a screen data element that is
    /// one is dropped); it can be dragged like the other model objects.
    /// </summary>
    public interface IClientVariable : IDraggableModelObject<IClientVariable>
    {
    }
}
