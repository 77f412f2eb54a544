namespace ServiceStudio.PluginAPI.Descriptors.Builtin;

/// <summary>
/// Built-in text widget descriptor; the widget plugin registers its text descriptor under it.
/// </summary>
public interface ITextDescriptor : ICustomWidgetDescriptor
{
}
