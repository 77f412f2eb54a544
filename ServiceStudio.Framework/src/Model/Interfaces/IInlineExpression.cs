/*
 * Describes an inline expression widget. On top of its formatting and top-level bases, it exposes
 * an Example string and a Style string, both read-only.
 */
namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        public interface IInlineExpression : IInlineExpressionWidget,
            ILegacyWidgetWithFormatting,
            IObjectWithExtendedProperties,
            IAbstractTopLevelWidget
        {
            string Example
            {
                get;
            }

            string Style
            {
                get;
            }
        }
    }
}
