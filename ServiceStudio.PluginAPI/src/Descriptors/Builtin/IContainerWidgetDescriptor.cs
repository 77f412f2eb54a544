using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors.Builtin
{
    /// <summary>
    /// An enum indicating the alignment of a widget
    /// </summary>
    public enum Alignment
    {
        /// <summary>
        /// Default is the first member, so it is the value of an uninitialized Alignment.
        /// </summary>
        Default,
        Left,
        Center,
        Right
    }

    /// <summary>
    /// Built-in container descriptor. Its alignment is stored on the widget and read back through
    /// GetAlign.
    /// </summary>
    public interface IContainerWidgetDescriptor : IWidgetWithStyleDescriptor, IWidgetWithWidthDescriptor, IWidgetWithChildrenDescriptor
    {
        void SetAlign(ICustomWidget widget, Alignment align);

        Alignment GetAlign(ICustomWidget widget);
    }
}
