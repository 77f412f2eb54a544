/*
 * Describes a table row as an IAbstractRow with formatting and a Style string.
 */
namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        public interface ITableRow : ILegacyWidgetWithFormatting,
            IAbstractRow
        {
            string Style
            {
                get;
            }
        }
    }
}
