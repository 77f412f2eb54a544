namespace ServiceStudio.PluginAPI.Model.UI
{
    /// <summary>
    /// What an event handler can point at: a screen, an action, an external URL.
    /// </summary>
    public interface IEventHandlerTarget : IModelObject
    {
    }
}
