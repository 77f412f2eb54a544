namespace ServiceStudio.PluginAPI.Descriptors
{
    /// <summary>
    /// Marks the descriptors of widgets the user interacts with (buttons, links, inputs); such
    /// widgets are not allowed inside one another.
    /// </summary>
    public interface IInteractiveWidgetDescriptor : ICustomWidgetDescriptor
    {
    }
}
