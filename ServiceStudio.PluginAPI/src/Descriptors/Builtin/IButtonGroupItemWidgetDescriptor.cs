/*
 * Describes a button group item widget. It sets the item's internal text, reads its value as a
 * string but sets it from any object, and reports the value's type.
 */
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors.Builtin
{
    public interface IButtonGroupItemWidgetDescriptor : IWidgetWithChildrenDescriptor
    {
        void SetInternalText(ICustomWidget widget, string internalText);

        string GetValue(ICustomWidget widget);

        void SetValue(ICustomWidget widget, object value);

        IType GetValueType(ICustomWidget widget);
    }
}
