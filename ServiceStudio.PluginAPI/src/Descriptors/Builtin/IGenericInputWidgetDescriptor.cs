namespace ServiceStudio.PluginAPI.Descriptors.Builtin
{
    /// <summary>
    /// Marks the descriptors of widgets that take user input bound to a variable.
    /// </summary>
    public interface IGenericInputWidgetDescriptor : ICustomWidgetDescriptor
    {
    }
}
