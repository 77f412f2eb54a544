/*
 * Descriptor for a drop-handling custom widget whose width is set and read as an untyped object.
 */
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors.Builtin;

public interface IWidgetWithWidthDescriptor : ICustomWidgetDescriptor, IUIDropHandler
{
	void SetWidth(ICustomWidget widget, object width);

	object GetWidth(ICustomWidget widget);
}
