using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors.Builtin
{
    /// <summary>
    /// Binds to "LabelWidget". A label has text and may point at an input widget; the two arguments
    /// of SetInputWidget are the label first and the input second.
    /// </summary>
    [WidgetDescriptor("LabelWidget")]
    public interface ILabelWidgetDescriptor : IWidgetWithChildrenDescriptor
    {
        /// <summary>
        /// Sets the widget label text value
        /// </summary>
        /// <param name="widget"></param>
        /// <param name="text"></param>
        void SetText(ICustomWidget widget, string text);

        /// <summary>
        /// Gets the widget label text value
        /// </summary>
        /// <param name="widget"></param>
        /// <returns></returns>
        string GetText(ICustomWidget widget);

        /// <summary>
        /// Sets the input widget property value on the label
        /// </summary>
        /// <param name="labelWidget"></param>
        /// <param name="inputWidget"></param>
        void SetInputWidget(ICustomWidget labelWidget, ICustomWidget inputWidget);
    }
}
