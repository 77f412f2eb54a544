/*
 * Describes an expression widget that also has style and width. For each widget it reads the
 * expression and its value as text, sets that value, and gets or sets an example string.
 */
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors.Builtin
{
    public interface IExpressionWidgetDescriptor : IWidgetWithStyleDescriptor, IWidgetWithWidthDescriptor
    {
        IExpression GetExpression(ICustomWidget obj);

        string GetExpressionValue(ICustomWidget obj);

        void SetValue(ICustomWidget obj, string value);

        string GetExample(ICustomWidget obj);

        void SetExample(ICustomWidget obj, string example);
    }
}
