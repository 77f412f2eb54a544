namespace ServiceStudio.PluginAPI.Descriptors.Builtin;

/// <summary>
/// Binds to the List widget, which presents a list of records. Callers test a custom widget's descriptor
/// against it and ask the widget factory for the registered implementation.
/// </summary>
public interface IListWidgetDescriptor : IWidgetWithChildrenDescriptor
{
}
