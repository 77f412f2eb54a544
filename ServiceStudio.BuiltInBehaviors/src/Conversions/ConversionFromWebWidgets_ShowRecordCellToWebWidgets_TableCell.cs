/*
 * Maps the show record cell kind, read via AbstractSingleRecordCellKind, to the table cell kind,
 * read via AbstractCellWithColumnAndRowSpanKind. Its shape matches the edit record cell
 * conversion.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgets_ShowRecordCellToWebWidgets_TableCell : AutoRegistryKindConversion<ConversionFromWebWidgets_ShowRecordCellToWebWidgets_TableCell>
    {
        #region Public properties

        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSingleRecordCellKind<ShowRecordCell.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractCellWithColumnAndRowSpanKind<TableCell.Kind>.Instance; }
        }

        public override int Order
        {
            // 815, the highest of the three show record conversions (813 to 815).
            get { return 815; }
        }

        #endregion
    }
}
