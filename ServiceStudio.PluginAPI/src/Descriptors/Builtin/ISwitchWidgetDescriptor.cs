namespace ServiceStudio.PluginAPI.Descriptors.Builtin;

/// <summary>
/// Built-in switch widget descriptor; the widget plugin registers its switch descriptor under it.
/// </summary>
public interface ISwitchWidgetDescriptor : ICustomWidgetDescriptor
{
}
