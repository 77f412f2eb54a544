namespace ServiceStudio.PluginAPI.Descriptors.Builtin;

/// <summary>
/// Built-in popup widget descriptor: a widget with popup behaviour.
/// </summary>
public interface IPopupWidgetDescriptor : IPopupBehaviourDescriptor
{
}
