namespace ServiceStudio.PluginAPI.Model.UI
{
    /// <summary>
    /// A client action defined in a screen (dragged onto widgets to become their event handler).
    /// </summary>
    public interface IScreenClientSideAction : IReferenceableObject, IModelObjectWithName, IEventHandlerTarget
    {
    }
}
