using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors.Builtin;

/// <summary>
/// Binds to "RadioButtonWidget". GetValue returns text while SetValue takes any object, so set
/// values should suit the type GetValueType reports. Width is read and written as an untyped
/// object.
/// </summary>
[WidgetDescriptor("RadioButtonWidget")]
public interface IRadioButtonWidgetDescriptor : IWidgetWithChildrenDescriptor
{
    /// <summary>
    /// Sets the Internal Text property value on the widget
    /// </summary>
    /// <param name="widget"></param>
    /// <param name="internalText"></param>
    void SetInternalText(ICustomWidget widget, string internalText);

    /// <summary>
    /// Gets the widget value
    /// </summary>
    /// <param name="widget"></param>
    /// <returns></returns>
    string GetValue(ICustomWidget widget);

    /// <summary>
    /// Sets the widget value
    /// </summary>
    /// <param name="widget"></param>
    /// <param name="value"></param>
    void SetValue(ICustomWidget widget, object value);

    /// <summary>
    /// Gets the widget value type
    /// </summary>
    /// <param name="widget"></param>
    /// <returns></returns>
    IType GetValueType(ICustomWidget widget);

    /// <summary>
    /// Gets the widget width
    /// </summary>
    /// <param name="widget"></param>
    /// <returns></returns>
    object GetWidth(ICustomWidget widget);

    /// <summary>
    /// Sets the widget width
    /// </summary>
    /// <param name="widget"></param>
    /// <param name="value"></param>
    void SetWidth(ICustomWidget widget, object value);
}
