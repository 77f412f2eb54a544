/*
 * Describes an e-mail link as a link widget with formatting, extended properties and a read-only
 * Style string.
 */
namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        public interface IEmailLink : ILinkWidget,
            ILegacyWidgetWithFormatting,
            IObjectWithExtendedProperties,
            IAbstractTopLevelWidget
        {
            string Style
            {
                get;
            }
        }
    }
}
