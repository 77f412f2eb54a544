using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors.Builtin;

/// <summary>
/// Binds to "RadioGroupWidget". New radio buttons are placed beside a given reference widget, left
/// or right; the group's variable is an expression.
/// </summary>
[WidgetDescriptor("RadioGroupWidget")]
public interface IRadioGroupWidgetDescriptor : IWidgetWithChildrenDescriptor
{
    /// <summary>
    /// Adds a new radio button, either to the right or to the left of the given reference widget
    /// </summary>
    /// <param name="widget"></param>
    /// <param name="elementForRelativePosition"></param>
    /// <param name="left"></param>
    /// <returns></returns>
    ICustomWidget AddNewItem(ICustomWidget widget, IWidget elementForRelativePosition, bool left);

    /// <summary>
    /// Gets the widget variable
    /// </summary>
    /// <param name="widget"></param>
    /// <returns></returns>
    IExpression GetVariable(ICustomWidget widget);
}
