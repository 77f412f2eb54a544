using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.PluginAPI.DragDrop
{
    /// <summary>
    /// A dragged object that can become the data source of a widget (an entity, a structure, an
    /// action returning records).
    /// </summary>
    public interface ICustomizableDataSource : IDraggableType, IModelObject
    {
    }
}
