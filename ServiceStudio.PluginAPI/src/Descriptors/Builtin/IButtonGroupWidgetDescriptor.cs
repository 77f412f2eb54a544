/*
 * Describes a button group widget. It adds a new item relative to a target widget, with a left
 * flag, and gets the group's variable as an expression.
 */
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors.Builtin
{
    public interface IButtonGroupWidgetDescriptor : IWidgetWithChildrenDescriptor
    {
        ICustomWidget AddNewItem(ICustomWidget widget, IWidget target, bool left);
        IExpression GetVariable(ICustomWidget widget);
    }
}
