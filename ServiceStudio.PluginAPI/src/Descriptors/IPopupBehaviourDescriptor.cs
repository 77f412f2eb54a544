namespace ServiceStudio.PluginAPI.Descriptors
{
    /// <summary>
    /// Marks the descriptors of widgets that behave as pop-ups (shown over the screen, such as a
    /// popover); such widgets are not allowed inside one another, and event handlers inside them
    /// get no screen transition.
    /// </summary>
    public interface IPopupBehaviourDescriptor : ICustomWidgetDescriptor
    {
    }
}
