/*
 * Describes the data row of a table-records widget, adding only a read-only IsEmpty flag.
 */
namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        public interface ITableRecordsDataRow : IAbstractTableRecordsRow
        {
            bool IsEmpty
            {
                get;
            }
        }
    }
}
