namespace ServiceStudio.PluginAPI.Descriptors.Builtin;

/// <summary>
/// Binds to the Form widget, which groups user inputs that share one validation context. Callers
/// test a custom widget's descriptor against it and ask the widget factory for the registered
/// implementation.
/// </summary>
public interface IFormWidgetDescriptor : IWidgetWithChildrenDescriptor
{
}
