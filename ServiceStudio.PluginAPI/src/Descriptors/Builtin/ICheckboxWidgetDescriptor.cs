namespace ServiceStudio.PluginAPI.Descriptors.Builtin;

/// <summary>
/// Binds to the Checkbox widget, the default editor of a Boolean value. The widget factory resolves
/// it to the registered implementation.
/// </summary>
public interface ICheckboxWidgetDescriptor : ICustomWidgetDescriptor
{
}
