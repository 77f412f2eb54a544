/*
 * Maps the table records data row kind, read through AbstractTableRecordsRowKind, to the table row
 * kind, read through AbstractRowKind. It is the data counterpart of the header row conversion.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgets_TableRecordsDataRowToWebWidgets_TableRow : AutoRegistryKindConversion<ConversionFromWebWidgets_TableRecordsDataRowToWebWidgets_TableRow>
    {
        #region Public properties

        public override AbstractObjectKind SourceKind
        {
            get { return AbstractTableRecordsRowKind<TableRecordsDataRow.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractRowKind<TableRow.Kind>.Instance; }
        }

        public override int Order
        {
            // 821 here, against 820 for the header row.
            get { return 821; }
        }

        #endregion
    }
}
