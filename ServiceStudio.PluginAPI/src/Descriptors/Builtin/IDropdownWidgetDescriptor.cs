namespace ServiceStudio.PluginAPI.Descriptors.Builtin;

/// <summary>
/// Binds to the Dropdown widget, the default editor of an identifier or record value. Callers test
/// a custom widget's descriptor against it and ask the widget factory for the registered
/// implementation.
/// </summary>
public interface IDropdownWidgetDescriptor : ICustomWidgetDescriptor
{
}
