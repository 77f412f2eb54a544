namespace ServiceStudio.PluginAPI.Descriptors.Builtin;

/// <summary>
/// Built-in placeholder widget descriptor; the widget plugin registers its placeholder descriptor under it.
/// </summary>
public interface IPlaceholderDescriptor : ICustomWidgetDescriptor
{
}
