namespace ServiceStudio.PluginAPI.Descriptors.Builtin
{
    /// <summary>
    /// A built-in widget descriptor whose widgets hold child widgets.
    /// </summary>
    public interface IWidgetWithChildrenDescriptor : ICustomWidgetDescriptor
    {
    }
}
