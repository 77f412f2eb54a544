namespace ServiceStudio.PluginAPI.Commands
{
    /// <summary>
    /// Anything a plugin command can run on: a model object, a widget, a selection.
    /// </summary>
    public interface ICustomCommandTarget
    {
    }
}
