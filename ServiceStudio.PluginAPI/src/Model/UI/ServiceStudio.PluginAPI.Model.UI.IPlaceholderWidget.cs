/*
 * A placeholder widget that holds child widgets and exposes its parent custom widget and its
 * descriptor.
 */
using ServiceStudio.PluginAPI.Descriptors;

namespace ServiceStudio.PluginAPI.Model.UI
{
    /// <summary>
    /// Placeholder widget
    /// </summary>
    public interface IPlaceholderWidget : IWidgetWithChildren, IObjectWithWidgets
    {
        ICustomWidget Parent { get; }

        Placeholder PlaceholderDescriptor { get; }
    }
}
