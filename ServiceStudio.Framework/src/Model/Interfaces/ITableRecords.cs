/*
 * Describes a table-records widget. It exposes header and line styles, a typed header row and data
 * row, and read-only header and design-mode settings.
 */
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        public interface ITableRecords : ILegacyWidgetWithFormatting,
            IAbstractTable
        {
            bool ShowHeader
            {
                get;
            }

            string Style
            {
                get;
            }

            string HeaderStyle
            {
                get;
            }

            string OddLineStyle
            {
                get;
            }

            string EvenLineStyle
            {
                get;
            }

            DesignMode DesignMode
            {
                get;
            }

            ITableRecordsHeaderRow HeaderRow
            {
                get;
            }

            ITableRecordsDataRow DataRow
            {
                get;
            }

            /// <summary>
            /// Exposed beside ShowHeader; the interface gives both booleans and leaves how they
            /// relate to implementations.
            /// </summary>
            bool ShowHeaderEffectiveValue
            {
                get;
            }

            /// <summary>
            /// Offered beside the DesignMode property, as on IListRecords.
            /// </summary>
            DesignMode GetDesignMode();
        }
    }
}
