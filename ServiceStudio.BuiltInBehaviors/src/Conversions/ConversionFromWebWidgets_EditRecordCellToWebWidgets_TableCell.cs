/*
 * Maps the edit record cell kind, read via AbstractSingleRecordCellKind, to the table cell kind,
 * read via AbstractCellWithColumnAndRowSpanKind. The same target expression is used for the show
 * record and table records cell conversions.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgets_EditRecordCellToWebWidgets_TableCell : AutoRegistryKindConversion<ConversionFromWebWidgets_EditRecordCellToWebWidgets_TableCell>
    {
        #region Public properties

        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSingleRecordCellKind<EditRecordCell.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractCellWithColumnAndRowSpanKind<TableCell.Kind>.Instance; }
        }

        public override int Order
        {
            // 818, the highest of the three edit record conversions (816 to 818).
            get { return 818; }
        }
    }
    #endregion
}
