using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors.Builtin
{
    /// <summary>
    /// Binds to "IconWidget". Unlike most descriptors here it has no children, so it only sets the
    /// icon and its size together.
    /// </summary>
    [WidgetDescriptor("IconWidget")]
    public interface IIconWidgetDescriptor : ICustomWidgetDescriptor
    {
        /// <summary>
        /// Sets the icon property value on the widget
        /// </summary>
        /// <param name="icon"></param>
        /// <param name="size"></param>
        void SetIcon(ICustomWidget widget, string icon, int size);
    }
}
