/*
 * Describes a show-record widget as a single-record table with three style strings. Its members
 * match IEditRecord's, though neither interface derives from the other.
 */
namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        public interface IShowRecord : ISingleRecordTable,
            ILegacyWidgetWithFormatting,
            IAbstractSingleRecordTable
        {
            string Style
            {
                get;
            }

            string DefaultCaptionStyle
            {
                get;
            }

            string DefaultValueStyle
            {
                get;
            }
        }
    }
}
