/*
 * Maps the table records data cell kind, read via AbstractTableRecordsCellKind, to the table cell
 * kind, read via AbstractCellWithColumnAndRowSpanKind.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgets_TableRecordsDataCellToWebWidgets_TableCell : AutoRegistryKindConversion<ConversionFromWebWidgets_TableRecordsDataCellToWebWidgets_TableCell>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractTableRecordsCellKind<TableRecordsDataCell.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractCellWithColumnAndRowSpanKind<TableCell.Kind>.Instance; }
        }

        public override int Order
        {
            // 823, one above the header cell conversion's 822; together they are the two table
            // records cell conversions.
            get { return 823; }
        }
    }
}
