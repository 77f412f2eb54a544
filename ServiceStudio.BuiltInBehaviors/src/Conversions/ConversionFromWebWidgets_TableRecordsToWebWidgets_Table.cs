/*
 * Maps the table records kind to the plain table kind. Both are read through AbstractTableKind,
 * unlike the show and edit record tables, whose sources use AbstractSingleRecordTableKind.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgets_TableRecordsToWebWidgets_Table : AutoRegistryKindConversion<ConversionFromWebWidgets_TableRecordsToWebWidgets_Table>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractTableKind<TableRecords.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractTableKind<Table.Kind>.Instance; }
        }

        public override int Order
        {
            // 819 sits just below the table records row and cell conversions (820 to 823).
            get { return 819; }
        }
    }
}
