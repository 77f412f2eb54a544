/*
 * Describes an edit record as a single-record table with three style strings. Its members are the
 * same as IShowRecord's, but neither interface derives from the other.
 */
namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        public interface IEditRecord : ISingleRecordTable,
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
