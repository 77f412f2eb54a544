namespace ServiceStudio.PluginAPI.DragDrop
{
    /// <summary>
    /// Marks what can be dragged in the IDE and handed to a drop handler.
    /// </summary>
    public interface IDraggableType
    {
    }
}
