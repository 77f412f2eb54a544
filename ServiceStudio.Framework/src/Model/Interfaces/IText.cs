/*
 * Describes a text widget that exposes its Value and Style as read-only strings, along with
 * formatting and extended properties.
 */
namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        public interface IText : ITextWidget,
            ILegacyWidgetWithFormatting,
            IObjectWithExtendedProperties,
            IAbstractTopLevelWidget
        {
            string Value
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
