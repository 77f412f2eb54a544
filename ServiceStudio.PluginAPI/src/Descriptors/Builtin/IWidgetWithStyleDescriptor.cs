/*
 * Descriptor contract for a custom widget that also handles UI drops and exposes its style as a
 * string to read and write.
 */
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors.Builtin
{
    public interface IWidgetWithStyleDescriptor : ServiceStudio.PluginAPI.Descriptors.ICustomWidgetDescriptor, ServiceStudio.PluginAPI.DragDrop.IUIDropHandler
    {
        void SetStyle(ICustomWidget widget, string style);
        string GetStyle(ICustomWidget widget);
    }
}
