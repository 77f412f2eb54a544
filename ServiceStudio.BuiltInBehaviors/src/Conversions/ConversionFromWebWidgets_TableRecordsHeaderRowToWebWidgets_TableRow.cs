/*
 * Maps the table records header row kind, through AbstractTableRecordsRowKind, to the table row
 * kind, through AbstractRowKind. Its shape is the same as the data row conversion, apart from the
 * nested source Kind.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgets_TableRecordsHeaderRowToWebWidgets_TableRow : AutoRegistryKindConversion<ConversionFromWebWidgets_TableRecordsHeaderRowToWebWidgets_TableRow>
    {
        #region Public properties

        public override AbstractObjectKind SourceKind
        {
            get { return AbstractTableRecordsRowKind<TableRecordsHeaderRow.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractRowKind<TableRow.Kind>.Instance; }
        }

        public override int Order
        {
            // 820, the lowest of the table records row and cell conversions (820 to 823).
            get { return 820; }
        }

        #endregion
    }
}
