using ServiceStudio.PluginAPI.Descriptors;

namespace ServiceStudio.PluginAPI.Model.UI
{
    /// <summary>
    /// A widget descriptor whose commands are offered also when one of the widget's descendants is
    /// selected (the editor looks up the nearest ancestor that behaves as this descriptor).
    /// </summary>
    public interface IWidgetWithPropagatedCommands : ICustomWidgetDescriptor
    {
    }
}
