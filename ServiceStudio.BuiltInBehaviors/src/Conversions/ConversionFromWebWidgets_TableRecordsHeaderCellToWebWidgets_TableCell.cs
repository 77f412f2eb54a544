/*
 * Maps the table records header cell kind, through AbstractTableRecordsCellKind, to the table cell
 * kind, through AbstractCellWithColumnAndRowSpanKind. It differs from the data cell conversion
 * only in its nested source Kind type.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgets_TableRecordsHeaderCellToWebWidgets_TableCell : AutoRegistryKindConversion<ConversionFromWebWidgets_TableRecordsHeaderCellToWebWidgets_TableCell>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractTableRecordsCellKind<TableRecordsHeaderCell.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractCellWithColumnAndRowSpanKind<TableCell.Kind>.Instance; }
        }

        public override int Order
        {
            // 822, one below the data cell conversion's 823.
            get { return 822; }
        }
    }
}
